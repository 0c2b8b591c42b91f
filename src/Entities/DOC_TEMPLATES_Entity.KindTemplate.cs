namespace Briraria.Delo96.Api.Entities
{
	public partial class DOC_TEMPLATES_Entity
	{
		/// <summary>
		/// Вид шаблона (KIND_TEMPLATE): 0 — шаблон документа; остальные — шаблоны библиотек.
		/// </summary>
		public enum KindTemplate
		{
			/// <summary> Шаблон документа </summary>
			Pattern = 0,
			/// <summary> Шаблон общей библиотеки (право "Шаблоны") </summary>
			PatternMainLibrary = 1,
			/// <summary> Шаблон библиотеки подразделения (DEPARTMENT_DUE) </summary>
			PatternDepartmentLibrary = 2,
		}
	}
}
