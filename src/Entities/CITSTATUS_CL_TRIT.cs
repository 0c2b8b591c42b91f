using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities
{
    internal class CITSTATUS_CL_TRIT : ClassifTreeTRIT<CITSTATUS_CL_Entity>
    {
        public CITSTATUS_CL_TRIT(CITSTATUS_CL_Entity entity, CITSTATUS_CL_Entity original) : base(entity, original)
        {
        }

        /// <summary>
        /// Проверка прав пользователя для операции трансформации.
        /// </summary>
        /// <exception cref="LogicException">если недостаточно прав для выполнения текущей операции трансформации</exception>
        protected override void VerifyRights()
        {
            // Base rights are checked first; the Citstatuses technical right is also required for
            // any change to this directory.
            base.VerifyRights();

            if (!ContextUser.Rights.HasTechRight(TechRight.Citstatuses))
            {
                throw LogicTrace.Err("Нет права редактирования справочника \"Статус заявителя\".");
            }
        }
    }
}
