namespace Briraria.Delo96.Api.Entities
{
    using Briraria.Delo.Common;

    /// <summary>
    /// Представляет триггер для сущности типа <see cref="ADDRESS_VID_CL_Entity"/>.
    /// </summary>
    public class ADDRESS_VID_CL_TRIT : ClassifTRIT<ADDRESS_VID_CL_Entity>
    {
        /// <summary>
        /// Конструктор триггера.
        /// </summary>
        /// <param name="entity">Сущность, над которой выполняется операция.</param>
        /// <param name="original">Копия объекта базы данных вида ADDRESS_VID_CL</param>
        public ADDRESS_VID_CL_TRIT(ADDRESS_VID_CL_Entity entity, ADDRESS_VID_CL_Entity original)
            : base(entity, original)
        {
        }

        /// <summary>
        /// Проверка прав на выполнение операции.
        /// </summary>
        protected override void VerifyRights()
        {
            // The base classifier checks run first; this adds the AddressVid tech right.
            base.VerifyRights();
            // Takes the user from ContextUser, whereas the categories trigger calls
            // Context.User().
            if (!this.ContextUser.Rights.HasTechRight(TechRight.AddressVid))
            {
                throw LogicTrace.Err("Нет права редактирования справочников \"Виды адресов\".");
            }
        }

    }
}
