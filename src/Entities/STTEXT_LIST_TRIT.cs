/*
 * Controls saving of standard text lists. With rights checking on, a common list (ALL_FLAG not 0)
 * needs admin and the CommonLists tech right whenever its state is not Normal or its text entries
 * changed. Another user's personal list needs admin and the Users tech right. Whether or not
 * rights are checked, an existing list may not change ISN_USER or ALL_FLAG.
 */
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
    internal class STTEXT_LIST_TRIT : Delo96ApiTRIT
    {
      /// <summary>
      /// Конструктор класса.
      /// </summary>
      /// <param name="entity">Сущность, для которой поведение будет переопределено.</param>
      /// <param name="original">Оригинальная сущность</param>
      public STTEXT_LIST_TRIT(STTEXT_LIST_Entity entity, STTEXT_LIST_Entity original)
        : base(entity, original) { }

    STTEXT_LIST_Entity SttList
    {
      get { return (STTEXT_LIST_Entity)Entity; }
    }

    STTEXT_LIST_Entity SttListOrig
    {
      get { return (STTEXT_LIST_Entity)Original; }
    }

    public override void BeforeSave()
    {
      if (Context.VerifyRights)
      {
        if (SttList.ALL_FLAG != 0)
        {
          // A common list in Normal state with unchanged entries needs no rights here.
          if (
            (SttList._State != EntityStateEnum.Normal)
              ||
            HasChanged(SttList.STTEXT_List))
            VerifyUserHasTechRight_Users();
        }

        // A personal list owned by the current user needs no special right.
        if (SttList.ALL_FLAG == 0 &&
            Context.User().ISN_LCLASSIF != SttList.ISN_USER)
        {
          if (!Context.User().Rights.HasDeloRight(AbsoluteRight.Admin))
            throw LogicTrace.Err(
              "Нет абсолютного права \"Системный технолог\" для редактирования списка стандартных текстов другого пользователя.");

          if (!Context.User().Rights.HasTechRight(TechRight.Users))
            throw LogicTrace.Err(
              "Нет доступа к ведению справочника \"Пользователи\" для редактирования списка стандартных текстов другого пользователя.");
        }
      }


      // Запретить менять ISN_USER
      if (SttListOrig != null)
      {
        // This runs outside the rights block, so it applies even when rights checking is off.
        if (SttListOrig.ISN_USER != SttList.ISN_USER)
          throw AppTrace.Err("Изменять значение поля \"Код пользователя\" нельзя.");
      }

      // Запретить менять ALL_FLAG
      if (SttListOrig != null)
      {
        // For example, resaving an existing list with ALL_FLAG changed from 0 to 1 throws here,
        // after any rights error above.
        if (SttListOrig.ALL_FLAG != SttList.ALL_FLAG)
          throw AppTrace.Err("Изменять значение поля \"Признак общего списка\" нельзя.");
      }
    }

    private void VerifyUserHasTechRight_Users()
    {
      if (!Context.User().Rights.HasDeloRight(AbsoluteRight.Admin))
        throw LogicTrace.Err("Нет абсолютного права \"Системный технолог\".");

      if (!ContextUser.Rights.HasTechRight(TechRight.CommonLists))
        throw LogicTrace.Err("Нет доступа к ведению общих стандарных текстов.");
    }
  }
}
