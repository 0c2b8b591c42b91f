/*
 * Guards a root certificate entry under a signature category. BeforeSave checks rights, then calls
 * the base and requires the serial, subject and category key. Whenever the serial or subject
 * changed, AfterSave rejects a second entry in the same category with the same serial and subject.
 */
using System;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	public class CA_CATEGORY_TRIT : Delo96ApiTRIT
	{
		public CA_CATEGORY_TRIT(CA_CATEGORY_Entity entity, CA_CATEGORY_Entity original)
		  : base((EntityBase)entity, (EntityBase)original)
		{
		}

		private CA_CATEGORY_Entity Category => (CA_CATEGORY_Entity)base.Entity;

		private CA_CATEGORY_Entity CategoryOrig => (CA_CATEGORY_Entity)base.Original;

		public override void BeforeSave()
		{
			// Rights are checked before base.BeforeSave here, so a user without them fails before
			// any base validation runs.
			if (this.Context.VerifyRights)
			{
				if (!this.ContextUser.Rights.HasAdmin)
					throw LogicTrace.Err("Нет права \"Системный технолог\".", Array.Empty<object>());
				if (!this.Context.User().Rights.HasTechRight(TechRight.EdsCategory))
					throw LogicTrace.Err("Нет права редактирования справочника \"Категории ЭП\".", Array.Empty<object>());
			}
			base.BeforeSave();
			this.ValidateChildKeys<CA_CATEGORY_Entity>((EntityBase)null, this.Category, "Корневые сертификаты УЦ", "ISN_CA_CATEGORY", (string[])null);
			EntityTRIT.ValidateValueRequired(this.Category["CA_SERIAL"], "Серийный номер", "Корневые сертификаты УЦ");
			EntityTRIT.ValidateValueRequired(this.Category["CA_SUBJECT"], "Описание", "Корневые сертификаты УЦ");

			EntityTRIT.ValidateValueRequired(this.Category["ISN_EDS_CATEGORY"], "Внутренний код категории ЭП", "Корневые сертификаты УЦ");
		}

		public override void AfterSave()
		{
			base.AfterSave();
			if (!this.IsFieldModified((EntityBase)this.Category, new string[] { "CA_SERIAL", "CA_SUBJECT" }))
				return;
			Query<CA_CATEGORY_Entity> query = new Query<CA_CATEGORY_Entity>(LoadMode.Full);
			query.SetCriterion<long>((System.Linq.Expressions.Expression<Func<CA_CATEGORY_Entity, long>>)(e => e.ISN_EDS_CATEGORY), (object)this.Category.ISN_EDS_CATEGORY);
			// Besides the category key, the query carries this record's own key with a "^" prefix.
			query.SetCriterion<long>((System.Linq.Expressions.Expression<Func<CA_CATEGORY_Entity, long>>)(e => e.ISN_CA_CATEGORY), (object)("^" + this.Category.ISN_CA_CATEGORY.ToString()));
			// The search criteria take at most the first 1024 characters, so a 1500-character
			// serial is cut to 1024. The Exists check below then compares the full strings, so
			// entries that match only in their first 1024 characters are not counted.
			query.SA.AppendCriterion("CA_SERIAL_1024", this.Category.CA_SERIAL.Length > 1024 ? this.Category.CA_SERIAL.Substring(0, 1024) : this.Category.CA_SERIAL);
			query.SA.AppendCriterion("CA_SUBJECT_1024", this.Category.CA_SUBJECT.Length > 1024 ? this.Category.CA_SUBJECT.Substring(0, 1024) : this.Category.CA_SUBJECT);

			if (EntityHelper.Search<CA_CATEGORY_Entity>(query).Exists((Predicate<CA_CATEGORY_Entity>)(e => e.CA_SERIAL == this.Category.CA_SERIAL && e.CA_SUBJECT == this.Category.CA_SUBJECT)))
				throw LogicTrace.Err("Сертификат для данной категории уже зарегистрирован.", Array.Empty<object>());
		}
	}
}
