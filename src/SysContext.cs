using Briraria.Delo.Common;
using Briraria.Delo.DB;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.SearchEngine.Dictionary;

namespace Briraria.Delo96.Api {
	/// <summary>
	/// Инкапсулирует ссылки на различные строки таблицы SYS_PARMS, в том числе, которые 
	/// используются часто и грузятся при старте системы без таких строк работать нельзя
	/// </summary>
	public class SysContext {
		/// <summary>
		/// Each access builds a new reference and reads its entity; this class keeps no copy.
		/// </summary>
		public SYS_PARMS_Entity SYS_PARMS { get { return new SYS_PARMS_Ref().Entity; } }


		/// <summary>
		/// One instance per current work context, not per process.
		/// </summary>
		public static SysContext Current { get { return WorkContext.Current.Get<SysContext>(); } }
		public SysContext() {
		}
	}
}
