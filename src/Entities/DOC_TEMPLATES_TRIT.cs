using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Валидатор для справочника "Библиотека шаблонов"
	/// </summary>
	public class DOC_TEMPLATES_TRIT : ClassifTRIT<DOC_TEMPLATES_Entity>
	{
		public DOC_TEMPLATES_TRIT(DOC_TEMPLATES_Entity entity, DOC_TEMPLATES_Entity original)
			: base(entity, original)
		{
			// Устанавливаем по умолчанию в false, чтобы не было таких случаев, когда 
			// происходит удаление классификатора, но изменение состояния прав (EntityRightsTRIT)
			// было false, а удаление соответствующего права работает только с false.
			_useDeleteClassif = false;
		}

		/// <summary>
		/// Modified and deleted templates are checked against the original kind and department;
		/// added and modified ones against the new values. A modified record must pass both, so
		/// moving a template needs rights on both sides.
		/// </summary>
		protected override void VerifyRights()
		{
			base.VerifyRights();

			if (Classif.IsState(EntityStateEnum.Modified, EntityStateEnum.Deleted))
			{
				// Main library templates need the Templates tech right.
				if (ClassifOrig.KIND_TEMPLATE == (int)DOC_TEMPLATES_Entity.KindTemplate.PatternMainLibrary &&
					!ContextUser.Rights.HasTechRight(TechRight.Templates))
				{
					throw LogicTrace.Err("Нет права редактирования справочника \"Шаблоны\".");
				}
				// Department library templates need the Departments right for that template's
				// department.
				if (ClassifOrig.KIND_TEMPLATE == (int)DOC_TEMPLATES_Entity.KindTemplate.PatternDepartmentLibrary &&
					!ContextUser.Rights.HasTechRightFor(TechRight.Departments, ClassifOrig.DEPARTMENT_DUE))
				{
					throw LogicTrace.Err("Нет права редактирования соответствующего элемента справочника \"Подразделения\".");
				}
			}
			if (Classif.IsState(EntityStateEnum.Added, EntityStateEnum.Modified))
			{
				if (Classif.KIND_TEMPLATE == (int)DOC_TEMPLATES_Entity.KindTemplate.PatternMainLibrary &&
					!ContextUser.Rights.HasTechRight(TechRight.Templates))
				{
					throw LogicTrace.Err("Нет права редактирования справочника \"Шаблоны\".");
				}
				if (Classif.KIND_TEMPLATE == (int)DOC_TEMPLATES_Entity.KindTemplate.PatternDepartmentLibrary &&
					!ContextUser.Rights.HasTechRightFor(TechRight.Departments, Classif.DEPARTMENT_DUE))
				{
					throw LogicTrace.Err("Нет права редактирования соответствующего элемента справочника \"Подразделения\".");
				}
			}
		}

		public override void BeforeSave()
		{
			// Kind is required before the department check, which depends on it.
			ValidateValueRequired(Classif["KIND_TEMPLATE"], "Вид шаблона");
			if (Classif.KIND_TEMPLATE == (int)DOC_TEMPLATES_Entity.KindTemplate.PatternDepartmentLibrary)
				ValidateValueRequired(Classif.DEPARTMENT_DUE, "Подразделение/ДЛ");
			// Own checks run before the base checks.
			base.BeforeSave();
		}

		public override void Save()
		{
			// Contents are written only after the base save has run.
			base.Save();

			// Сохранение содержимого шаблона
			new DOC_TEMPLATES_Helper { Entity = Classif }.WriteContents();
		}

		protected override void Validate_CLASSIF_NAME()
		{
			// Может быть null - для такого типа шаблонов
			// названия не будет.
		}

		/// <summary>
		/// Uniqueness is checked only for named templates, so any number of unnamed ones may exist.
		/// </summary>
		protected override void CheckUnique_CLASSIF_NAME()
		{
			// Если название не задано, то проверки не делается.
			if (!string.IsNullOrEmpty(Classif.NAME_TEMPLATE))
				base.CheckUnique_CLASSIF_NAME();
		}
	}
}
