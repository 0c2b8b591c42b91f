using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    internal class SEV_ASSOCIATION_TRIT : Delo96ApiTRIT
    {
        public SEV_ASSOCIATION_Entity Assoc
        {
            get { return (SEV_ASSOCIATION_Entity)Entity; }
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
        /// <param name="original">Оригинальная сущность</param>
        public SEV_ASSOCIATION_TRIT(SEV_ASSOCIATION_Entity entity,
          SEV_ASSOCIATION_Entity original)
          : base(entity, original) { }

    /// <summary>
    /// Функция генерирует значение для поля OrderKey, по которому упорядочиваются записи в операциях сливания и репликации
    /// </summary>
    public override string OrderKey
    {
      // The sort key is "Z" followed by OBJECT_ID; for example, OBJECT_ID "ISN#15" gives
      // "ZISN#15".
      get { return "Z" + Assoc.OBJECT_ID; }
    }

    /// <summary>
    /// Сливание и репликация
    /// </summary>
    public override void FixForeignKeys(EntityBase entity, SequenceMap map)
    {
      object idOldVal;

      // An OBJECT_ID of the form "ISN#<number>" is mapped by its numeric part; any other value is
      // mapped as the whole string.
      if (Assoc.OBJECT_ID.StartsWith("ISN#"))
      {
        idOldVal = Int64.Parse(Assoc.OBJECT_ID.Substring(4));
      }
      else
      {
        idOldVal = Assoc.OBJECT_ID;
      }

      // Only temporary ids are remapped; a permanent id leaves OBJECT_ID unchanged.
      if (!map.IsTemp(idOldVal))
        return;

      // получаем новое значение
      idOldVal = map.GetFixed(idOldVal);

      // The ISN# prefix is put back after remapping; for example, "ISN#15" mapped to 2040 becomes
      // "ISN#2040".
      if (Assoc.OBJECT_ID.StartsWith("ISN#"))
      {
        Assoc.OBJECT_ID = "ISN#" + idOldVal.ToString();
      }
      else
      {
        Assoc.OBJECT_ID = idOldVal.ToString();
      }

    }
  }
}
