/*
 * Checks a calendar date record before and after it is saved. Before saving it checks rights when
 * the context requires them, then the key, a required date and a date type. After saving it checks
 * that no other record has the same date.
 */
using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
	internal class CALENDAR_CL_TRIT : Delo96ApiTRIT
	{
		public CALENDAR_CL_TRIT(CALENDAR_CL_Entity entity, CALENDAR_CL_Entity original)
		  : base((EntityBase)entity, (EntityBase)original)
		{

		}

		private CALENDAR_CL_Entity Calendar => (CALENDAR_CL_Entity)base.Entity;

		private CALENDAR_CL_Entity CalendarOrig => (CALENDAR_CL_Entity)base.Original;

		public override void BeforeSave()
		{
			base.BeforeSave();
			if (this.Context.VerifyRights)
			{
				if (!this.ContextUser.Rights.HasAdmin)
					throw LogicTrace.Err("Нет права \"Системный технолог\".", Array.Empty<object>());
				if (!this.ContextUser.Rights.HasTechRight(TechRight.CalendarSettings))
					throw LogicTrace.Err("Нет доступа к ведению справочника \"Ведение календаря\".", Array.Empty<object>());
			}
			this.ValidateChildKeys<CALENDAR_CL_Entity>((EntityBase)null, this.Calendar, "Основные сведения", "ISN_CALENDAR", (string[])null);
			EntityTRIT.ValidateValueRequired(this.Entity["DATE_CALENDAR"], "Дата", (string)null);

			EntityTRIT.ValidateValueRequired(this.Entity["DATE_TYPE"], "Тип даты", (string)null);

			// DATE_TYPE is limited to 1 to 5.
			EntityTRIT.ValidateValueEnum(this.Calendar.DATE_TYPE, "Тип даты", (string)null, 1, 2, 3, 4, 5);

		}

		public override void Save()
		{
			base.Save();
			// Only a changed date triggers the duplicate check. The date is matched as a
			// dd/MM/yyyy string and the count runs after base.Save. So one match passes, and two
			// or more raise the error.
			if (!this.IsFieldModified((EntityBase)this.Calendar, new string[] { "DATE_CALENDAR" }))
				return;
			Query<CALENDAR_CL_Entity> query = new Query<CALENDAR_CL_Entity>(LoadMode.CountOnly);
			query.SetCriterion<DateTime>((System.Linq.Expressions.Expression<Func<CALENDAR_CL_Entity, DateTime>>)(e => e.DATE_CALENDAR), (object)this.Calendar.DATE_CALENDAR.ToString("dd/MM/yyyy"));
			EntityHelper.Search<CALENDAR_CL_Entity>(query);
			if (query.SA.TotalRecords > 1)
				throw LogicTrace.Err("Запись с таким значением даты уже существует.", Array.Empty<object>());
		}
	}
}
