using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Ключ записи в PRJ_EXEC
	/// </summary>
	[Serializable]
	public class PRJ_EXEC_Ref : EntityLongRef< PRJ_EXEC_Entity >
	{
		/// <summary>
		/// Numeric key of an executor record.
		/// </summary>
		public PRJ_EXEC_Ref(long ISN_PRJ_EXEC) : base(ISN_PRJ_EXEC) {}

		/// <summary>
		/// кэш записи Исполнителя
		/// </summary>
		public long ISN_PRJ_EXEC { get { return Value; } }
	}
}
