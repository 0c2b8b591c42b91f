/*
 * Entity helper for BUF_FOLDER records that decides whether the context user may view a folder and
 * attaches child rule and user-link records to it. A folder is viewable only if its KIND_FOLDER is
 * 1 or 2 or its NAME is one of three fixed names. The user then also needs either the BufCL tech
 * right or a BUF_USER_FOLDER row carrying their ISN_LCLASSIF.
 */
using System.Linq;
using Briraria.Delo;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class BUF_FOLDER_Helper : TypedHelper<BUF_FOLDER_Entity>
	{
		public override bool BeforeSave()
		{
			return true;
		}

		public BUF_FOLDER_Helper() { }
		public BUF_FOLDER_Helper(RequestContextBase context, BUF_FOLDER_Entity entity = null)
			: base(context, entity) { }

		public override bool CanView()
		{
			if (Folder.KIND_FOLDER != 1 && Folder.KIND_FOLDER != 2
				&& Folder.NAME != "МЭДО входящие"
				&& Folder.NAME != "СМДО"
				&& Folder.NAME != "АКОРД Входящие")
				return false;

			if (User.Rights.HasTechRight(TechRight.BufCL)) return true;
			if (Folder.BUF_USER_FOLDER_List.Any(u => u.ISN_USER == User.ISN_LCLASSIF)) return true;
			return false;
		}

		public static Briraria.Delo.Model.IEntityHelper CreateHelper(BUF_FOLDER_Entity entity, Briraria.Delo.Common.RequestContextBase context)
		{
			return new BUF_FOLDER_Helper() {Context = context, Entity = entity};
		}

		public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
		{
			return false;
		}

		public BUF_FOLDER_Entity Folder
		{
			get { return Entity; }
			set { Entity = value; }
		}

		public BUF_RULE_Entity AddChild(BUF_RULE_Entity result)
		{
			Folder.BUF_RULE_List.Add(result);
			// A new rule gets a fresh key from the SEQ_BUF sequence plus the folder key; a user
			// link below only gets the folder key and keeps its own ISN_USER.
			result.ISN_BUF_RULE = CreateISN("SEQ_BUF");
			result.ISN_FOLDER = Folder.ISN_FOLDER;
			return result;
		}

		public BUF_USER_FOLDER_Entity AddChild(BUF_USER_FOLDER_Entity result)
		{
			Folder.BUF_USER_FOLDER_List.Add(result);
			result.ISN_FOLDER = Folder.ISN_FOLDER;
			return result;
		}
	}
}
