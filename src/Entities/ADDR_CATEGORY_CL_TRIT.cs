using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Представляет триггер для сущности типа <see cref="ADDR_CATEGORY_CL_Entity"/>.
    /// </summary>
    public class ADDR_CATEGORY_CL_TRIT : ClassifTRIT<ADDR_CATEGORY_CL_Entity>
    {
        /// <summary>
        /// Конструктор триггера.
        /// </summary>
        public ADDR_CATEGORY_CL_TRIT(ADDR_CATEGORY_CL_Entity entity, ADDR_CATEGORY_CL_Entity original)
            : base(entity, original)
        {

        }

        /// <summary>
        /// Проверка прав на выполнение операции.
        /// </summary>
        protected override void VerifyRights()
        {
            // The base checks run first, so their errors come before the category-right check.
            base.VerifyRights();
            // Editing the address categories book needs the AdresatCategories tech right on top of
            // the common classifier rights.
            if (!this.Context.User().Rights.HasTechRight(TechRight.AdresatCategories))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Категории адресатов\".");
            }
        }

    }
}
