/*
 * Wraps a FORUM_THEME entity with permissive rules: saving and viewing are always allowed, and no
 * view criteria are added to searches.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class FORUM_THEME_Helper : TypedHelper<FORUM_THEME_Entity>
	{
		public FORUM_THEME_Entity Forum
		{
			get
			{
				return Entity;
			}
			set
			{
				Entity = value;
			}
		}

		public override bool BeforeSave()
		{
			return true;
		}

		public override bool CanView()
		{
			return true;
		}

		public static Briraria.Delo.Model.IEntityHelper CreateHelper(FORUM_THEME_Entity entity, RequestContextBase context)
		{
			return new FORUM_THEME_Helper() { Context = context, Entity = entity };
		}

		/// <summary>
		/// Leaves searchArguments untouched and returns false.
		/// </summary>
		public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
		{
			return false;
		}
	}
}
