namespace Briraria.Delo96.Api.Entities
{
	public partial class REF_FILE_Entity
	{
		/// <summary>
		/// Имена полей файла (для IsDirty, SetVal и т.п.).
		/// </summary>
		public static class Names
		{
			public const string LOCK_FLAG = nameof(REF_FILE_Entity.LOCK_FLAG);
			public const string IS_HIDDEN = nameof(REF_FILE_Entity.IS_HIDDEN);
			public const string APPLY_EDS = nameof(REF_FILE_Entity.APPLY_EDS);
			public const string SEND_ENABLED = nameof(REF_FILE_Entity.SEND_ENABLED);
		}
	}
}
