/*
 * Makes DELO_BLOB records insert-only: after the base checks, any record in the Deleted or
 * Modified state is rejected.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;
public class DELO_BLOB_TRIT : Delo96ApiTRIT
{
    public DELO_BLOB_TRIT(DELO_BLOB_Entity entity, DELO_BLOB_Entity original) : base(entity, original) { }

    public override void BeforeSave()
    {
        base.BeforeSave();
        if (Entity.IsState(EntityStateEnum.Deleted, EntityStateEnum.Modified))
            throw LogicTrace.Err("Данные таблицы \"Файлы объектов Дело\" не должны удаляться или модифицироваться.");
    }

}
