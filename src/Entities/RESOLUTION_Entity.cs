using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Platform.Storage;
using SR = System.ComponentModel;

namespace Briraria.Delo96.Api.Entities
{
  // ============================================================

  [Serializable]
  [EntityMeta(Table = "RESOLUTION")]
  [SR::Description("Резолюция поручения")]
  [StaticClass(typeof(Store.RESOLUTION))]
  public class RESOLUTION_Entity : EntityBase
  {
    public override EntityBaseRef Ref
    {
      get { return new RESOLUTION_Ref(this.ISN_RESOLUTION); }
    }

    public RESOLUTION_Ref PARENT_RESOLUTION_Ref
    {
      // Returns null when there is no parent, so top-level resolutions give no parent ref.
      get { return (ISN_PARENT_RESOLUTION.HasValue ? new RESOLUTION_Ref(this.ISN_PARENT_RESOLUTION.Value) : null); }
    }

    public DOC_RC_Ref DOC_Ref
    {
      get { return new DOC_RC_Ref(this.ISN_REF_DOC); }
    }

    public RESOLUTION_CATEGORY_CL_Ref CATEGORY_Ref
    {
      get { return (ISN_CATEGORY.HasValue ? new RESOLUTION_CATEGORY_CL_Ref(this.ISN_CATEGORY.Value) : null); }
    }

    public DEPARTMENT_Ref CONTROLLER_Ref
    {
      // DUE_CONTROLLER is a string code; a null code gives no controller ref rather than an empty
      // one.
      get { return (DUE_CONTROLLER != null ? new DEPARTMENT_Ref(DUE_CONTROLLER) : null); }
    }

    public STATUS_EXEC_CL_Ref STATUS_EXEC_Ref
    {
      get { return (ISN_STATUS_EXEC.HasValue ? new STATUS_EXEC_CL_Ref(ISN_STATUS_EXEC.Value) : null); }
    }

    public RESPRJ_PRIORITY_CL_Ref RESPRJ_PRIORITY_Ref
    {
      get { return (ISN_RESPRJ_PRIORITY.HasValue ? new RESPRJ_PRIORITY_CL_Ref(ISN_RESPRJ_PRIORITY.Value) : null); }
    }

    public RESPRJ_STATUS_CL_Ref RESPRJ_STATUS_Ref
    {
      get { return (RESPRJ_STATUS.HasValue ? new RESPRJ_STATUS_CL_Ref(RESPRJ_STATUS.Value) : null); }
    }

    public DEPARTMENT_Ref AUTHOR_Ref
    {
      // The author is taken from DUE, the same code the DUE property holds.
      get { return (DUE != null ? new DEPARTMENT_Ref(DUE) : null); }
    }

    public USER_CL_Ref WHO_CREATED_Ref
    {
      get { return (INS_WHO.HasValue ? new USER_CL_Ref(INS_WHO.Value) : null); }
    }

    public override EntityBaseRef OwnerRef
    {
      // A resolution has no owner entity here even though it refers to a document through
      // ISN_REF_DOC.
      get { return null; }
    }

    private enum Fld
    {
      // внутренний системный идентификатор резолюции^I;^C
      [EntityProperty(Name = "ISN_RESOLUTION", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Key)]
      ISN_RESOLUTION = 2,
      // ссылка на внутренний системный идентификатор родительской резолюции (если есть)^I;^C
      [EntityProperty(Name = "ISN_PARENT_RESOLUTION", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_PARENT_RESOLUTION,
      // ссылка на внутренний идентификатор документа^I;^C
      [EntityProperty(Name = "ISN_REF_DOC", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_REF_DOC,
      // признак вида документа (входящий/исходящий)^I;^S^P^N 0 ^I;^N Служебный документ ^N 1 ^I;^N Входящий документ ^N 2 ^I;^N Исходящий документ ^S^C
      [EntityProperty(Name = "KIND_DOC", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      KIND_DOC,
      // 1-ая цифра резолюции  Nr.2.1.2)^I;^C
      [EntityProperty(Name = "LAYER", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      LAYER,
      // идентификатор контролируемого поручения в ведомственном подразделении,пользователе или шаблонном поручении^I;^C
      [EntityProperty(Name = "DUE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      DUE,
      // дата регистрации отправки резолюции^I;^S^P^N Примечание:^N В интерфейсе резолюции называется "Дата резолюции". ^S^C
      [EntityProperty(Name = "RESOLUTION_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      RESOLUTION_DATE,
      // дата отправки контролируемого поручения^I;^S^P^N Примечание:^N В интерфейсе поручения называется "Начало". ^S^C
      [EntityProperty(Name = "SEND_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      SEND_DATE,
      // плановая дата исполнения контролируемого поручения^I;^S^P^N Примечание:^N В интерфейсе поручения называется "Срок". ^S^C
      [EntityProperty(Name = "PLAN_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      PLAN_DATE,
      // промежуточный срок^I;^S^P^N Обеспечивает дополнительную временную отметку выполнения поручения (промежуточный шаг). При заполнении накладываются ограничения:  значение интервала не более срока;  выбирается срок так, чтобы дата была не менее текущей даты. Если срок задан через смещение, то значение вычисляется и записывается в поле. При изменении даты этого поля его значение вычисляется и записывается в поле срока (в данном случае в этом поле значение не будет записываться). Примечание: В интерфейсе называется "Промежуточный". ^S^C
      [EntityProperty(Name = "INTERIM_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      INTERIM_DATE,
      // дата фактического исполнения^I;^S^P^N Примечание:^N В интерфейсе называется "Исполнено"^S^C
      [EntityProperty(Name = "FACT_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      FACT_DATE,
      // Разница между сроком исполнения и датой фактического исполнения в днях.^I;^C
      [EntityProperty(Name = "DELTA_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      DELTA_DATE,
      // код категории резолюции^I;^C
      [EntityProperty(Name = "ISN_CATEGORY", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_CATEGORY,
      // признак, что данный документ является резолюцией или поручением^I;^S^P^N 1 ^I;^N резолюция ^N 2 ^I;^N поручение ^S^C
      [EntityProperty(Name = "KIND_RESOLUTION", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      KIND_RESOLUTION,
      // 2-3-я цифра резолюции  Nr.2.1.2)^I;^S^P^N Номер поручения для резолюции^S^C
      [EntityProperty(Name = "ITEM_NUMBER", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ITEM_NUMBER,
      // ссылка на ведомственное подразделение-контролер^I;^C
      [EntityProperty(Name = "DUE_CONTROLLER", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      DUE_CONTROLLER,
      // признак подтверждения полномочий установки статуса контроля^I;^S^P^N 0 ^I;^N Не подтверждены полномочия ^D^Ts.UserName == null^U^N 1 ^I;^N Подтверждены полномочия ^D^Ts.UserName != null^U^N 2 ^I;^N Частичное подтверждение полномочий (в цепочке есть подтвержденные полномочия) ^DОпределяется по наличию резолюций с установленным признаком контроля.^U^S^C
      [EntityProperty(Name = "ACCEPT_CONTROL", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ACCEPT_CONTROL,
      // состояние контроля^I;^S^P^N 0 ^I;^N Не на контроле ^I;^N Отрицательное значение - поручение снято с контроля ^N 1 ^I;^N На контроле (в соответствии со сроком исполнения) ^N 2 ^I;^N Просрочено ^N 3 ^I;^N Исполнено ^S^C
      [EntityProperty(Name = "CONTROL_STATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CONTROL_STATE,
      // признак конфиденциального документа^I;^S^P^N 0 ^I;^N Не конфиденциальный документ ^N 1 ^I;^N Конфиденциальный документ ^S^C
      [EntityProperty(Name = "CONFIDENTIONAL", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CONFIDENTIONAL,
      // признак "Контролировать исполнение всех подпоручений"^I;^S^P^N 0 ^I;^N Автоматически установить статус по подчиненным поручениям ^N 1 ^I;^N Контролировать исполнение всех подпоручений ^S^C
      [EntityProperty(Name = "CASCADE_CONTROL", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CASCADE_CONTROL,
      // стадия исполнения поручения ^I;^S^P^N Примечание: В интерфейсе называется "Статус исполнения"^S^C
      [EntityProperty(Name = "ISN_STATUS_EXEC", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_STATUS_EXEC,
      // важная информация^I;^C
      [EntityProperty(Name = "NOTE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      NOTE,
      // признак подтверждения резолюции (визирование)^I;^S^P^N 0 ^I;^N Не подтверждено ^I;^N Отрицательное значение: дата отказа от подтверждения ^N 1 ^I;^N Подтверждено ^S^C
      [EntityProperty(Name = "APPROVED", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      APPROVED,
      // текст резолюции или тек поручения^I;^C
      [EntityProperty(Name = "RESOLUTION_TEXT", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      RESOLUTION_TEXT,
      // краткое содержание поручения^I;^S^P^N Примечание:^N В интерфейсе называется "Содержание исполнения". ^S^C
      [EntityProperty(Name = "SUMMARY", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      SUMMARY,
      // исполнитель поручения^I;^S^P^N Примечание:^N В интерфейсе называется "Ответственный исполнитель". ^S^C
      [EntityProperty(Name = "RESUME", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      RESUME,
      // ссылка на приоритет проекта поручения^I;^C
      [EntityProperty(Name = "ISN_RESPRJ_PRIORITY", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_RESPRJ_PRIORITY,
      // ссылка на состояние проекта поручения^I;^C
      [EntityProperty(Name = "RESPRJ_STATUS", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      RESPRJ_STATUS,
      // дата создания поручения^I;^C
      [EntityProperty(Name = "INS_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      INS_DATE,
      // Пользователь создавший документ^I;^C
      [EntityProperty(Name = "INS_WHO", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      INS_WHO,
      // Дата последней редакции документа^I;^C
      [EntityProperty(Name = "UPD_DATE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      UPD_DATE,
      // вес сообщения^I;^C
      [EntityProperty(Name = "WEIGHT", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      WEIGHT,
      // цикл обработки документа ^I;^C
      [EntityProperty(Name = "CYCLE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CYCLE,
      // Поле показывает, что для документа требуется резолюция  Если выбран один из вариантов - "Нужно" или "Желательно", то при " нажатии " Рассылка" резолюция наличествует обязательно. Остальные сочетания роли не играют.^I;^C
      [EntityProperty(Name = "LEFT_REZOLUTION", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      LEFT_REZOLUTION,
      [EntityProperty(Name = "NOTIFY_AUTHOR", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      NOTIFY_AUTHOR,
      [EntityProperty(Name = "CONTROL_DUTY_FLAG", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CONTROL_DUTY_FLAG,
      // ссылка на исходную резолюцию^I;^C
      [EntityProperty(Name = "ISN_REPEAT_RES", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_REPEAT_RES,
      // признак, что контролируемые действия(продление, снятие, возврат) распространяются на все подчиненные поручения^I;^C
      [EntityProperty(Name = "CASCADE_EXTENSION", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CASCADE_EXTENSION,
      // признак принадлежности к мультизадаче^I;^S^P^N 1 ^I;^N удалено из резолюции в мультизадачи ^N 2 ^I;^N удалено резолюцией из мультизадачи ^N 3 ^I;^N удалено резолюцией полностью ^S^C
      [EntityProperty(Name = "DELETED", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      DELETED,
      // Ведомственная принадлежность контроля^I;^C
      [EntityProperty(
        Name = "RESOLUTION_CARD_List",
        SourceType = SourceTypes.NotStored,
        RefType = typeof(RESOLUTION_CARD_Entity),
        RefKinds = RefKinds.List)]
      RESOLUTION_CARD_List,
      // Связь с ответами^I;^C
      [EntityProperty(
        Name = "REPLY_List",
        SourceType = SourceTypes.NotStored,
        RefType = typeof(REPLY_Entity),
        RefKinds = RefKinds.List)]
      REPLY_List,
      // Репликация контрольного поручения^I;^C
      [EntityProperty(
        Name = "REPEAT_RES_List",
        SourceType = SourceTypes.NotStored,
        RefType = typeof(REPEAT_RES_Entity),
        RefKinds = RefKinds.List)]
      REPEAT_RES_List,
      // Список ссылок на файлы^I;^C
      [EntityProperty(
        Name = "REF_FILE_List",
        SourceType = SourceTypes.NotStored,
        RefType = typeof(REF_FILE_Entity),
        RefKinds = RefKinds.List)]
      REF_FILE_List,
      // Продления срока поручения^I;^C
      [EntityProperty(
        Name = "PROLONGATION_List",
        SourceType = SourceTypes.NotStored,
        RefType = typeof(PROLONGATION_Entity),
        RefKinds = RefKinds.List)]
      PROLONGATION_List,
    }

    /// <summary>
    /// Возвращает, является ли текущая резолюция резолюцией (не поручением).
    /// </summary>
    public bool IsResolution
    {
      // A KIND_RESOLUTION of 1 counts as a resolution only once SEND_DATE is set; the same kind
      // with no SEND_DATE is a project (see IsResProject). A row with kind 1 is always exactly one
      // of the two.
      get { return KIND_RESOLUTION == 1 && this.SEND_DATE.HasValue; }
    }

    /// <summary>
    /// Возвращает, является ли текущая резолюция поручением.
    /// </summary>
    public bool IsItem
    {
      // Items are recognised by kind alone; SEND_DATE plays no part here, unlike for kind 1.
      get { return KIND_RESOLUTION == 2; }
    }

    /// <summary>
    /// Возвращает, является ли текущая резолюция проектом резолюции.
    /// </summary>
    public bool IsResProject
    {
      // Complement of IsResolution for kind 1: an unsent resolution is a project. Setting
      // SEND_DATE moves the row from project to resolution.
      get { return KIND_RESOLUTION == 1 && !this.SEND_DATE.HasValue; }
    }
    #region Свойства

    /// <summary>
    /// уникальный идентификатор резолюции
    /// </summary>
    public long ISN_RESOLUTION
    {
      // Slot indexes in _values must match the Fld enum values: Fld starts at 2, so ISN_RESOLUTION
      // is slot 2 and each following member takes the next slot. Inserting or reordering a Fld
      // member shifts every getter below.
      get { return (long)_values[2]; }
      set { SetVal((int)Fld.ISN_RESOLUTION, value); }
    }

    /// <summary>
    /// ссылка на внутренний системный идентификатор родительской резолюции (если есть)
    /// </summary>
    public long? ISN_PARENT_RESOLUTION
    {
      get { return (long?)_values[3]; }
      set { SetVal((int)Fld.ISN_PARENT_RESOLUTION, value); }
    }

    /// <summary>
    /// ссылка на внутренний идентификатор документа
    /// </summary>
    public long ISN_REF_DOC
    {
      get { return (long)_values[4]; }
      set { SetVal((int)Fld.ISN_REF_DOC, value); }
    }

    /// <summary>
    /// признак вида документа (входящий/исходящий)
    /// </summary>
    public KIND_DOC KIND_DOC
    {
      // Unboxing cast: the stored slot must already hold a KIND_DOC value; a raw int or null in
      // this slot throws InvalidCastException.
      get { return (KIND_DOC)_values[5]; }
      set { SetVal((int)Fld.KIND_DOC, value); }
    }

    /// <summary>
    /// 1-ая цифра резолюции  Nr.2.1.2)
    /// </summary>
    public int LAYER
    {
      // Non-nullable unboxing: a null in this slot throws NullReferenceException, so LAYER,
      // KIND_RESOLUTION, CONFIDENTIONAL, LEFT_REZOLUTION, NOTIFY_AUTHOR, CONTROL_DUTY_FLAG and
      // CASCADE_EXTENSION need a value once loaded.
      get { return (int)_values[6]; }
      set { SetVal((int)Fld.LAYER, value); }
    }

    /// <summary>
    /// идентификатор контролируемого поручения (резолюции) в ведомственном подразделении,пользователе или шаблонном поручении
    /// </summary>
    public string DUE
    {
      get { return (string)_values[7]; }
      set { SetVal((int)Fld.DUE, value); }
    }

    /// <summary>
    /// дата регистрации отправки резолюции.
    /// Примечание:
    /// В интерфейсе резолюции называется "Дата резолюции". 
    /// </summary>
    public DateTime? RESOLUTION_DATE
    {
      get { return (DateTime?)_values[8]; }
      set { SetVal((int)Fld.RESOLUTION_DATE, value); }
    }

    /// <summary>
    /// дата отправки контролируемого поручения.
    /// Примечание:
    /// В интерфейсе поручения называется "Начало". 
    /// </summary>
    public DateTime? SEND_DATE
    {
      get { return (DateTime?)_values[9]; }
      set { SetVal((int)Fld.SEND_DATE, value); }
    }

    /// <summary>
    /// плановая дата исполнения контролируемого поручения.
    /// Примечание:
    /// В интерфейсе поручения называется "Срок". 
    /// </summary>
    public DateTime? PLAN_DATE
    {
      get { return (DateTime?)_values[10]; }
      set { SetVal((int)Fld.PLAN_DATE, value); }
    }

    /// <summary>
    /// промежуточный срок
    /// Обеспечивает дополнительную временную отметку выполнения поручения (промежуточный шаг). 
    /// При заполнении накладываются ограничения:
    /// - значение интервала не более срока;
    /// - выбирается срок так, чтобы дата была не менее текущей даты. 
    /// Если срок задан через смещение, то значение вычисляется и записывается в поле. 
    /// При изменении даты этого поля его значение вычисляется и записывается в поле срока 
    /// (в данном случае в этом поле значение не будет записываться).
    /// Примечание: В интерфейсе называется "Промежуточный". 
    /// </summary>
    public DateTime? INTERIM_DATE
    {
      get { return (DateTime?)_values[11]; }
      set { SetVal((int)Fld.INTERIM_DATE, value); }
    }

    /// <summary>
    /// дата фактического исполнения
    /// Примечание:
    /// В интерфейсе называется "Исполнено"
    /// </summary>
    public DateTime? FACT_DATE
    {
      get { return (DateTime?)_values[12]; }
      set { SetVal((int)Fld.FACT_DATE, value); }
    }

    /// <summary>
    /// Разница между сроком исполнения и датой фактического исполнения в днях.
    /// </summary>
    public int? DELTA_DATE
    {
      // Read-only here: DELTA_DATE has no setter, so the day difference between PLAN_DATE and
      // FACT_DATE is never written through this entity. With PLAN_DATE on the 10th and FACT_DATE
      // on the 12th it holds a difference of 2 days.
      get { return (int?)_values[13]; }
    }

    /// <summary>
    /// код категории резолюции
    /// </summary>
    public long? ISN_CATEGORY
    {
      get { return (long?)_values[14]; }
      set { SetVal((int)Fld.ISN_CATEGORY, value); }
    }

    /// <summary>
    /// признак, что данный документ является резолюцией или поручением
    /// 
    /// 1 - резолюция
    /// 2 - поручение
    /// </summary>
    public int KIND_RESOLUTION
    {
      get { return (int)_values[15]; }
      set { SetVal((int)Fld.KIND_RESOLUTION, value); }
    }

    /// <summary>
    /// 2-3-я цифра резолюции  Nr.2.1.2)
    /// 
    /// Номер поручения для резолюции
    /// </summary>
    public string ITEM_NUMBER
    {
      get { return (string)_values[16]; }
      set { SetVal((int)Fld.ITEM_NUMBER, value); }
    }

    /// <summary>
    /// ссылка на ведомственное подразделение-контролер
    /// </summary>
    public string DUE_CONTROLLER
    {
      get { return (string)_values[17]; }
      set { SetVal((int)Fld.DUE_CONTROLLER, value); }
    }

    /// <summary>
    /// признак подтверждения полномочий установки статуса контроля
    /// 
    /// 0 - Не подтверждены полномочия (s.UserName == null)
    /// 1 - Подтверждены полномочия (s.UserName != null)
    /// 2 - Частичное подтверждение полномочий (в цепочке есть подтвержденные полномочия)
    /// 
    /// Определяется по наличию резолюций с установленным признаком контроля.
    /// </summary>
    public int? ACCEPT_CONTROL
    {
      get { return (int?)_values[18]; }
      set { SetVal((int)Fld.ACCEPT_CONTROL, value); }
    }

    /// <summary>
    /// состояние контроля
    /// 
    /// 0 - Не на контроле
    ///     Отрицательное значение - поручение снято с контроля
    ///     1 - На контроле (в соответствии со сроком исполнения)
    ///     2 - Просрочено
    ///     3 - Исполнено
    /// </summary>
    public int? CONTROL_STATE
    {
      // Zero means not on control; a negative value marks an item taken off control, so checks for
      // "on control" must test for 1 or 2, not just for non-zero.
      get { return (int?)_values[19]; }
      set { SetVal((int)Fld.CONTROL_STATE, value); }
    }

    /// <summary>
    /// признак конфиденциального документа
    /// 
    /// 0 - Не конфиденциальный документ
    /// 1 - Конфиденциальный документ
    /// </summary>
    public int CONFIDENTIONAL
    {
      get { return (int)_values[20]; }
      set { SetVal((int)Fld.CONFIDENTIONAL, value); }
    }

    /// <summary>
    /// признак "Контролировать исполнение всех подпоручений"
    /// 0 - Автоматически установить статус по подчиненным поручениям
    /// 1 - Контролировать исполнение всех подпоручений
    /// </summary>
    public int? CASCADE_CONTROL
    {
      get { return (int?)_values[21]; }
      set { SetVal((int)Fld.CASCADE_CONTROL, value); }
    }

    /// <summary>
    /// стадия исполнения поручения 
    /// Примечание: В интерфейсе называется "Статус исполнения"
    /// </summary>
    public long? ISN_STATUS_EXEC
    {
      get { return (long?)_values[22]; }
      set { SetVal((int)Fld.ISN_STATUS_EXEC, value); }
    }

    /// <summary>
    /// важная информация
    /// </summary>
    public string NOTE
    {
      get { return (string)_values[23]; }
      set { SetVal((int)Fld.NOTE, value); }
    }

    /// <summary>
    /// признак подтверждения резолюции (визирование)
    /// 
    /// 0 - Не подтверждено 
    ///     Отрицательное значение: дата отказа от подтверждения
    /// 1 - Подтверждено
    /// </summary>
    public int? APPROVED
    {
      // A negative value here is a refusal date rather than a flag, so only 1 means approved.
      get { return (int?)_values[24]; }
      set { SetVal((int)Fld.APPROVED, value); }
    }

    /// <summary>
    /// текст резолюции или тек поручения
    /// </summary>
    public string RESOLUTION_TEXT
    {
      get { return (string)_values[25]; }
      set { SetVal((int)Fld.RESOLUTION_TEXT, value); }
    }

    /// <summary>
    /// краткое содержание поручения.
    /// Примечание:
    /// В интерфейсе называется "Содержание исполнения". 
    /// </summary>
    public string SUMMARY
    {
      get { return (string)_values[26]; }
      set { SetVal((int)Fld.SUMMARY, value); }
    }

    /// <summary>
    /// исполнитель поручения.
    /// Примечание:
    /// В интерфейсе называется "Ответственный исполнитель". 
    /// </summary>
    public string RESUME
    {
      get { return (string)_values[27]; }
      set { SetVal((int)Fld.RESUME, value); }
    }

    /// <summary>
    /// ссылка на приоритет проекта поручения
    /// </summary>
    public long? ISN_RESPRJ_PRIORITY
    {
      get { return (long?)_values[28]; }
      set { SetVal((int)Fld.ISN_RESPRJ_PRIORITY, value); }
    }

    /// <summary>
    /// ссылка на состояние проекта поручения
    /// </summary>
    public long? RESPRJ_STATUS
    {
      get { return (long?)_values[29]; }
      set { SetVal((int)Fld.RESPRJ_STATUS, value); }
    }

    /// <summary>
    /// дата создания поручения
    /// </summary>
    public DateTime? INS_DATE
    {
      // INS_DATE, INS_WHO and UPD_DATE have no setters, so these audit fields are only read
      // through this entity.
      get { return (DateTime?)_values[30]; }
    }

    /// <summary>
    /// пользователь создавший документ
    /// </summary>
    public long? INS_WHO
    {
      get { return (long?)_values[31]; }
    }

    /// <summary>
    /// дата последней редакции документа
    /// </summary>
    public DateTime? UPD_DATE
    {
      get { return (DateTime?)_values[32]; }
    }

    /// <summary>
    /// вес сообщения
    /// </summary>
    public long? WEIGHT
    {
      get { return (long?)_values[33]; }
      set { SetVal((int)Fld.WEIGHT, value); }
    }

    /// <summary>
    /// цикл обработки документа 
    /// </summary>
    public string CYCLE
    {
      get { return (string)_values[34]; }
      set { SetVal((int)Fld.CYCLE, value); }
    }

    /// <summary>
    /// Поле показывает, что для документа требуется резолюция
    /// Если выбран один из вариантов - "Нужно" или "Желательно", то при " нажатии " Рассылка" резолюция наличествует обязательно.
    ///  Остальные сочетания роли не играют.
    /// </summary>
    public int LEFT_REZOLUTION
    {
      get { return (int)_values[35]; }
      set { SetVal((int)Fld.LEFT_REZOLUTION, value); }
    }

    public int NOTIFY_AUTHOR
    {
      get { return (int)_values[36]; }
      set { SetVal((int)Fld.NOTIFY_AUTHOR, value); }
    }

    public int CONTROL_DUTY_FLAG
    {
      get { return (int)_values[37]; }
      set { SetVal((int)Fld.CONTROL_DUTY_FLAG, value); }
    }

    /// <summary>
    /// ссылка на исходную резолюцию
    /// </summary>
    public long? ISN_REPEAT_RES
    {
      // Read-only here; the link to the source resolution is not set through this property.
      get { return (long?)_values[38]; }
    }

    /// <summary>
    /// признак, что контролируемые действия(продление, снятие, возврат) распространяются на все подчиненные поручения
    /// </summary>
    public int CASCADE_EXTENSION
    {
      get { return (int)_values[39]; }
      set { SetVal((int)Fld.CASCADE_EXTENSION, value); }
    }

    /// <summary>
    /// Удалено. Реализовано на клиенте
    /// Признак принадлежности к мультизадаче
    /// 
    /// 1 - удалено из резолюции в мультизадачи 
    /// 2 - удалено резолюцией из мультизадачи 
    /// 3 - удалено резолюцией полностью 
    /// </summary>
    public int? DELETED
    {
      // The setter does nothing, so any value assigned is discarded and the getter keeps returning
      // what was loaded.
      get { return (int?)_values[40]; }
      private set { }
    }

    /// <summary>
    /// ведомственная принадлежность контроля
    /// </summary>
    public List<RESOLUTION_CARD_Entity> RESOLUTION_CARD_List
    {
      // The lists below are NotStored in Fld and are read through the base indexer by the Fld
      // member name, so the enum name and the attribute Name must stay equal.
      get { return ((List<RESOLUTION_CARD_Entity>)base[Fld.RESOLUTION_CARD_List.ToString()]); }
    }
    /// <summary>
    /// RESOLUTION_Ent<BR/>
    /// Ответы
    /// </summary>
    public List<REPLY_Entity> REPLY_List
    {
      get { return ((List<REPLY_Entity>)base[Fld.REPLY_List.ToString()]); }
    }
    /// <summary>
    /// RESOLUTION_Ent<BR/>
    /// Репликация контроля
    /// </summary>
    public List<REPEAT_RES_Entity> REPEAT_RES_List
    {
      get { return ((List<REPEAT_RES_Entity>)base[Fld.REPEAT_RES_List.ToString()]); }
    }
    /// <summary>
    /// RESOLUTION_Ent<BR/>
    /// Ссылки на файлы
    /// </summary>
    public List<REF_FILE_Entity> REF_FILE_List
    {
      get { return ((List<REF_FILE_Entity>)base[Fld.REF_FILE_List.ToString()]); }
    }
    /// <summary>
    /// RESOLUTION_Ent<BR/>
    /// Продление поручения
    /// </summary>
    public List<PROLONGATION_Entity> PROLONGATION_List
    {
      get { return ((List<PROLONGATION_Entity>)base[Fld.PROLONGATION_List.ToString()]); }
    }
    #endregion Свойства
  }

  // ============================================================

  [Serializable]
  public class RESOLUTION_CARD_Ref : CompositePKEntityBaseRef
  {
    #region Конструкторы
    /// <summary>
    /// Конструктор типовой ссылки
    /// </summary>
    /// <param name="ISN_RESOLUTION">уникальный идентификатор резолюции</param>
    /// <param name="DUE">ведомственное подразделение</param>
    public RESOLUTION_CARD_Ref(long ISN_RESOLUTION, string DUE)
    {
      // Keys stored here must match the names RESOLUTION_CARD_Entity uses for its key fields,
      // ISN_RESOLUTION and DUE.
      this["ISN_RESOLUTION"] = ISN_RESOLUTION;
      this["DUE"] = DUE;
    }
    #endregion
    #region Свойства
    /// <summary>
    /// Уникальный идентификатор резолюции
    /// </summary>
    public long ISN_RESOLUTION
    {
      get { return ((long)this["ISN_RESOLUTION"]); }
    }
    /// <summary>
    /// Ведомственное подразделение
    /// </summary>
    public string DUE
    {
      get { return ((string)this["DUE"]); }
    }
    #endregion Свойства
    //-----------------------------------------------------------------
    #region IObjectIdentity Members
    /// <summary>
    /// Конструктор ссылки по строковому представлению составного первичного ключа объекта
    /// </summary>
    /// <param name="compositePrimaryKey">строковое представление составного первичного ключа объекта</param>
    public RESOLUTION_CARD_Ref(string compositePrimaryKey) : base(compositePrimaryKey) { }
    public RESOLUTION_CARD_Entity Entity { get { return base.LoadEntity<global::Briraria.Delo96.Api.Entities.RESOLUTION_CARD_Entity>(); } }
    #endregion
  }

  [Serializable]
  [EntityMeta(Table = "RESOLUTION_CARD")]
  [SR::Description("Ведомственная принадлежность контроля")]
  [StaticClass(typeof(Store.RESOLUTION_CARD))]
  [Briraria.Platform.Storage.Arm(ArmType.AdminArm, Conditions = "DUE=41@SENDER_ID;")]
  public class RESOLUTION_CARD_Entity : EntityBase
  {
    #region Конструкторы
    public override EntityBaseRef Ref
    {
      // The card key is the pair of resolution id and department code, so one resolution can hold
      // one card per department.
      get { return new RESOLUTION_CARD_Ref(ISN_RESOLUTION, DUE); }
    }

    public RESOLUTION_Ref RESOLUTION_Ref
    {
      get { return new RESOLUTION_Ref(this.ISN_RESOLUTION); }
    }

    public DEPARTMENT_Ref CARD_Ref
    {
      get { return (DUE != null ? new DEPARTMENT_Ref(DUE) : null); }
    }

    public override EntityBaseRef OwnerRef
    {
      // The card is owned by its resolution, so it belongs to the resolution's graph rather than
      // standing alone.
      get { return this.RESOLUTION_Ref; }
    }

    private enum Fld
    {
      // внутренний системный идентификатор резолюции^I;^C
      [EntityProperty(Name = "ISN_RESOLUTION", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Key)]
      ISN_RESOLUTION = 2,
      // ведомственное подразделение^I;^C
      [EntityProperty(Name = "DUE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Key)]
      DUE,
    }
    #endregion Конструкторы
    #region Свойства
    /// <summary>
    /// уникальный идентификатор резолюции
    /// </summary>
    public long ISN_RESOLUTION
    {
      // Slots 2 and 3 follow the Fld values ISN_RESOLUTION = 2 and DUE.
      get { return (long)_values[2]; }
      set { SetVal((int)Fld.ISN_RESOLUTION, value); }
    }

    /// <summary>
    /// ведомственное подразделение
    /// </summary>
    public string DUE
    {
      get { return (string)_values[3]; }
      set { SetVal((int)Fld.DUE, value); }
    }
    #endregion Свойства
  }
  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.RESOLUTION_CATEGORY_CL))]
  public class RESOLUTION_CATEGORY_CL_Ref : EntityLongRef<RESOLUTION_CATEGORY_CL_Entity>
  {
    public RESOLUTION_CATEGORY_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF) { }
    public long ISN_LCLASSIF { get { return Value; } }
  }

  [Serializable]
  [EntityMeta(Table = "RESOLUTION_CATEGORY_CL")]
  [SR::Description("Категории резолюций")]
  [StaticClass(typeof(Store.RESOLUTION_CATEGORY_CL))]
  public class RESOLUTION_CATEGORY_CL_Entity : ClassifEntity
  {
    public override EntityBaseRef Ref
    {
      get { return new RESOLUTION_CATEGORY_CL_Ref(this.ISN_LCLASSIF); }
    }

    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }

    private enum Fld
    {
      // признак учитывается при формировании сводного плана исполнительской дисциплины^I;^S^P^N 0 ^I;^N Не учитывается ^I;^N Не учитывается ^N 1 ^I;^N Учитывается ^I;^N При формировании отчета учитывается измеритель поручения. ^S^C
      [EntityProperty(Name = "PLAN_COUNT_FLAG", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      PLAN_COUNT_FLAG = 8,
      // количество дней исполнения по умолчанию для поручения данной категории^I;^C
      [EntityProperty(Name = "PLAN_DAY_COUNT", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      PLAN_DAY_COUNT,
      // тип дней исполнения^I;^S^P^N 0 ^I;^N Рабочие дни ^N 1 ^I;^N Календарные дни ^S^C
      [EntityProperty(Name = "PLAN_DAY_TYPE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      PLAN_DAY_TYPE,
      // признак защиты значения  поля количество дней исполнения^I;^S^P^N 0 ^I;^N Без защиты ^N 1 ^I;^N С защитой ^S^C
      [EntityProperty(Name = "PLAN_PROTECTED", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      PLAN_PROTECTED,
    }

    #region Свойства
    public int PLAN_COUNT_FLAG
    {
      // These fields are flagged Nullable, yet the getters unbox to int, so a null stored value
      // throws NullReferenceException.
      get { return (int)_values[8]; }
      set { SetVal((int)Fld.PLAN_COUNT_FLAG, value); }
    }

    public int PLAN_DAY_COUNT
    {
      get { return (int)_values[9]; }
      set { SetVal((int)Fld.PLAN_DAY_COUNT, value); }
    }

    public int PLAN_DAY_TYPE
    {
      get { return (int)_values[10]; }
      set { SetVal((int)Fld.PLAN_DAY_TYPE, value); }
    }

    public int PLAN_PROTECTED
    {
      get { return (int)_values[11]; }
      set { SetVal((int)Fld.PLAN_PROTECTED, value); }
    }
    #endregion Свойства
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.RESPRJ_PRIORITY_CL))]
  public class RESPRJ_PRIORITY_CL_Ref : EntityLongRef<RESPRJ_PRIORITY_CL_Entity>
  {
    public RESPRJ_PRIORITY_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF) { }
    public long ISN_LCLASSIF { get { return Value; } }
  }

  [Serializable]
  [EntityMeta(Table = "RESPRJ_PRIORITY_CL")]
  [SR::Description("Приоритеты проектов резолюций")]
  [StaticClass(typeof(Store.RESPRJ_PRIORITY_CL))]
  public class RESPRJ_PRIORITY_CL_Entity : ClassifEntity
  {
    public override EntityBaseRef Ref
    {
      get { return new RESPRJ_PRIORITY_CL_Ref(this.ISN_LCLASSIF); }
    }

    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.RESPRJ_STATUS_CL))]
  public class RESPRJ_STATUS_CL_Ref : EntityLongRef<RESPRJ_STATUS_CL_Entity>
  {
    public RESPRJ_STATUS_CL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF) { }
    public long ISN_LCLASSIF { get { return Value; } }
  }

  [Serializable]
  [EntityMeta(Table = "RESPRJ_STATUS_CL")]
  [SR::Description("Состояния проектов резолюций")]
  [StaticClass(typeof(Store.RESPRJ_STATUS_CL))]
  public class RESPRJ_STATUS_CL_Entity : ClassifEntity
  {
    public override EntityBaseRef Ref
    {
      get { return new RESPRJ_STATUS_CL_Ref(this.ISN_LCLASSIF); }
    }

    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.RUBRIC_CL))]
  public class RUBRIC_CL_Ref : EntityDueRef<RUBRIC_CL_Entity> { public RUBRIC_CL_Ref(string DUE) : base(DUE) { } public string DUE { get { return Value; } } }

  [Serializable]
  [EntityMeta(Table = "RUBRIC_CL")]
  [SR::Description("Рубрики номенклатуры дел")]
  [StaticClass(typeof(Store.RUBRIC_CL))]
  public class RUBRIC_CL_Entity : ClassifTree
  {
    public override EntityBaseRef Ref
    {
      get { return new RUBRIC_CL_Ref(this.DUE); }
    }

    public override EntityBaseRef ParentRef
    {
      // A null PARENT_DUE marks a root rubric; it then has no parent ref.
      get { return (PARENT_DUE != null ? new RUBRIC_CL_Ref(PARENT_DUE) : null); }
    }

    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }

    private enum Fld
    {
      // Индекс раздела, подразделения делопроизводства, рубрики в номенклатуре дел^I;^S^P^N Примечание: На момент разработки задачи "Нормализовать номенклатуру дел на первом и втором уровне". ^S^C
      [EntityProperty(Name = "RUBRIC_CODE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Index)]
      RUBRIC_CODE = 13,
      [EntityProperty(Name = "CODE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      CODE,
      [EntityProperty(Name = "FULLNAME", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      FULLNAME,
      [EntityProperty(Name = "CLASSIF_ITEM_TAG_List", SourceType = SourceTypes.NotStored, RefType = typeof(CLASSIF_ITEM_TAG_Entity), RefKinds = RefKinds.List)]
      CLASSIF_ITEM_TAG_List,
    }

    #region Свойства

    public string RUBRIC_CODE
    {
      get { return (string)_values[13]; }
      set { SetVal((int)Fld.RUBRIC_CODE, value); }
    }

    public string CODE
    {
      get { return (string)_values[14]; }
      set { SetVal((int)Fld.CODE, value); }
    }

    public string FULLNAME
    {
      get { return (string)_values[15]; }
      set { SetVal((int)Fld.FULLNAME, value); }
    }
    /// <summary>
    /// RUBRIC_CL_Ent<BR/>
    /// Привязки к группам
    /// </summary>
    public List<CLASSIF_ITEM_TAG_Entity> CLASSIF_ITEM_TAG_List
    {
      get { return ((List<CLASSIF_ITEM_TAG_Entity>)base[Fld.CLASSIF_ITEM_TAG_List.ToString()]); }
    }
    #endregion Свойства
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.SECURITY_CL))]
  public class SECURITY_CL_Ref : EntityLongRef<SECURITY_CL_Entity>
  {
    public SECURITY_CL_Ref(long SECURLEVEL) : base(SECURLEVEL) { }
    public long SECURLEVEL { get { return Value; } }
  }

  [Serializable]
  [EntityMeta(Table = "SECURITY_CL")]
  [SR::Description("Грифы классификатора")]
  [StaticClass(typeof(Store.SECURITY_CL))]
  public class SECURITY_CL_Entity : ClassifEntity
  {
    public override EntityBaseRef Ref
    {
      get { return new SECURITY_CL_Ref(this.SECURLEVEL); }
    }
    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }

    private enum Fld
    {
      // Идентификатор грифа^I;^C
      [EntityProperty(
        Name = "ISN_LCLASSIF",
        SourceType = SourceTypes.Substitute,
        SubstituteFieldName = "SECURLEVEL",
        Flags = EntityPropertyFlags.Key | EntityPropertyFlags.DataLazy | EntityPropertyFlags.F4SearchKey)]
      SECURLEVEL = 8,
      // Полное наименование грифа (основное значение)^I;^C
      [EntityProperty(
        Name = "CLASSIF_NAME",
        SourceType = SourceTypes.Substitute,
        SubstituteFieldName = "GRIF_NAME",
        Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Required)]
      GRIF_NAME,
      // Признак проставления подписи-штампа^I;^S^P^N 0 ^I;^N Подпись не требуется ^N 1 ^I;^N Подпись-штамп ^N 2 ^I;^N Подпись с печатью ^S^C
      [EntityProperty(Name = "EDS_FLAG", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      EDS_FLAG,
      // Зашифровать документ при отправке на виртуальный диск^I;^S^P^N 0 ^I;^N Не шифровать ^N 1 ^I;^N Шифровать ^S^C
      [EntityProperty(Name = "ENCRYPT_FLAG", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      ENCRYPT_FLAG,
      // предопределенный индекс грифа^I;^C
      [EntityProperty(Name = "SEC_INDEX", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      SEC_INDEX,
      // Признак конфиденциальности грифа^I;^S^P^N 0 ^I;^N Неконфиденциальный гриф ^N 1 ^I;^N Конфиденциальный гриф ^S^C
      [EntityProperty(Name = "CONFIDENTIONAL", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      CONFIDENTIONAL,
      // дата создания записи^I;^C
      [EntityProperty(Name = "INS_DATE", UsingForCompare = false, SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      INS_DATE,
      // дата последнего изменения записи^I;^C
      [EntityProperty(Name = "UPD_DATE", UsingForCompare = false, SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      UPD_DATE,
      // пользователь, создавший запись^I;^C
      [EntityProperty(Name = "INS_WHO", UsingForCompare = false, SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      INS_WHO,
      // пользователь, последним изменивший запись^I;^C
      [EntityProperty(Name = "UPD_WHO", UsingForCompare = false, SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      UPD_WHO,
    }
    #region Свойства
    /// <summary>
    /// Гриф
    /// </summary>
    public long SECURLEVEL
    {
      get { return (long)_values[8]; }
      set { SetVal((int)Fld.SECURLEVEL, value); }
    }
    
    /// <summary>
    /// Полное наименование грифа (основное значение)
    /// </summary>
    public string GRIF_NAME
    {
      get { return (string)_values[9]; }
      set { SetVal((int)Fld.GRIF_NAME, value); }
    }

    /// <summary>
    /// признак проставления подписи-штампа
    /// 
    /// 0 - подпись не требуется
    /// 1 - подпись-штамп
    /// 2 - подпись с печатью
    /// </summary>
    public int? EDS_FLAG
    {
      get { return (int?)_values[10]; }
      set { SetVal((int)Fld.EDS_FLAG, value); }
    }

    /// <summary>
    /// зашифровать документ при отправке на виртуальный диск
    /// </summary>
    public int? ENCRYPT_FLAG
    {
      get { return (int?)_values[11]; }
      set { SetVal((int)Fld.ENCRYPT_FLAG, value); }
    }

    /// <summary>
    /// предопределенный индекс грифа
    /// </summary>
    public string SEC_INDEX
    {
      get { return (string)_values[12]; }
      set { SetVal((int)Fld.SEC_INDEX, value); }
    }

    /// <summary>
    /// признак конфиденциальности грифа
    /// 
    /// 0 - неконфиденциальный гриф
    /// 1 - конфиденциальный гриф
    /// </summary>
    public int CONFIDENTIONAL
    {
      // CONFIDENTIONAL is flagged Nullable; a null stored value reads as 0.
      get { return ((int?)_values[13]).GetValueOrDefault(); }
      set { SetVal((int)Fld.CONFIDENTIONAL, value); }
    }

    /// <summary>
    /// дата создания записи
    /// </summary>
    public DateTime? INS_DATE
    {
      get { return (DateTime?)_values[14]; }
    }

    /// <summary>
    /// дата последнего изменения записи
    /// </summary>
    public DateTime? UPD_DATE
    {
      get { return (DateTime?)_values[15]; }
    }

    /// <summary>
    /// пользователь, создавший запись
    /// </summary>
    public long? INS_WHO
    {
      get { return (long?)_values[16]; }
    }

    /// <summary>
    /// пользователь, последним изменивший запись
    /// </summary>
    public long? UPD_WHO
    {
      get { return (long?)_values[17]; }
    }

    /// <summary>
    /// Routes the base key to SECURLEVEL so both names read and write the same slot.
    /// </summary>
    public override long ISN_LCLASSIF
    {
      get { return this.SECURLEVEL; }
      set { this.SECURLEVEL = value; }
    }

    /// <summary>
    /// Routes the base name to GRIF_NAME, keeping CLASSIF_NAME and GRIF_NAME in one slot.
    /// </summary>
    public override string CLASSIF_NAME
    {
      get { return this.GRIF_NAME; }
      set { this.GRIF_NAME = value; }
    }

    #endregion Свойства
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.SEND_PACKAGE))]
  public class SEND_PACKAGE_Ref : EntityLongRef<SEND_PACKAGE_Entity>
  {
    public SEND_PACKAGE_Ref(long ISN_PACKAGE) : base(ISN_PACKAGE) { }
    public long ISN_PACKAGE { get { return Value; } }
  }

  [Serializable]
  [EntityMeta(Table = "SEND_PACKAGE")]
  [SR::Description("РКЦ. Пакет документов")]
  [StaticClass(typeof(Store.SEND_PACKAGE))]
  public class SEND_PACKAGE_Entity : EntityBase
  {
    public override EntityBaseRef Ref
    {
      get { return new SEND_PACKAGE_Ref(this.ISN_PACKAGE); }
    }

    public REESTR_NEW_Ref REESTR_NEW_Ref
    {
      // ISN_REESTR is not nullable, so every package yields a registry ref and is owned by that
      // registry.
      get { return new REESTR_NEW_Ref(this.ISN_REESTR); }
    }

    public CITIZEN_Ref CITIZEN_Ref
    {
      // A recipient may be a private person, an organisation, or neither; each ref is null when
      // its id is absent.
      get { return (ISN_CITIZEN.HasValue ? new CITIZEN_Ref(ISN_CITIZEN.Value) : null); }
    }

    public ORGANIZ_CL_Ref ORGANIZ_Ref
    {
      get { return (DUE_ORGANIZ != null ? new ORGANIZ_CL_Ref(DUE_ORGANIZ) : null); }
    }

    public override EntityBaseRef OwnerRef
    {
      // A package belongs to its registry; ORDER_NUM gives its position within it.
      get { return this.REESTR_NEW_Ref; }
    }

    private enum Fld
    {
      // Внутренний системный идентификатор пакета^I;^C
      [EntityProperty(Name = "ISN_PACKAGE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Key | EntityPropertyFlags.DataLazy)]
      ISN_PACKAGE = 2,
      // Ссылка на внутренний системный идентификатор реестра^I;^C
      [EntityProperty(Name = "ISN_REESTR", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_REESTR,
      // Порядковый номер документа в реестре^I;^C
      [EntityProperty(Name = "ORDER_NUM", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ORDER_NUM,
      // ссылка на внутренний системный иденетификатор частного лица получателя документа^I;^C
      [EntityProperty(Name = "ISN_CITIZEN", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_CITIZEN,
      // ссылка на организацию-получателя^I;^C
      [EntityProperty(Name = "DUE_ORGANIZ", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      DUE_ORGANIZ,
      // ФИО получателя^I;^C
      [EntityProperty(Name = "SEND_PERSON", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      SEND_PERSON,
      // уровень важности^I;^S^P^N 0 ^I;^N Повышенные требования ^N 1 ^I;^N Обычный документ ^S^C
      [EntityProperty(Name = "IMPOTANCE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      IMPOTANCE,
      // признак срочности^I;^S^P^N 0 ^I;^N Срочно ^N 1 ^I;^N В обычном порядке ^S^C
      [EntityProperty(Name = "EMERGENCY", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      EMERGENCY,
      // ссылка на доп .адрес для этого пакета^I;^C
      [EntityProperty(Name = "ISN_DOPADDR", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_DOPADDR,
      // штриход-код на пакет^I;^C
      [EntityProperty(Name = "BAR_CODE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      BAR_CODE,
      // примечание^I;^C
      [EntityProperty(Name = "NOTE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      NOTE,
      // ссылка на внутренний системный иденетификатор адреса получателя^I;^C
      [EntityProperty(Name = "ISN_ADDRESS", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      ISN_ADDRESS,
      // Содержимое пакета^I;^C
      [EntityProperty(
        Name = "PACK_ITEMS_List",
        SourceType = SourceTypes.NotStored,
        RefType = typeof(PACK_ITEMS_Entity),
        RefKinds = RefKinds.List)]
      PACK_ITEMS_List,
    }

    #region Свойства
    public long ISN_PACKAGE
    {
      get { return (long)_values[2]; }
      set { SetVal((int)Fld.ISN_PACKAGE, value); }
    }

    public long ISN_REESTR
    {
      get { return (long)_values[3]; }
      set { SetVal((int)Fld.ISN_REESTR, value); }
    }

    public int? ORDER_NUM
    {
      get { return (int?)_values[4]; }
      set { SetVal((int)Fld.ORDER_NUM, value); }
    }

    public long? ISN_CITIZEN
    {
      get { return (long?)_values[5]; }
      set { SetVal((int)Fld.ISN_CITIZEN, value); }
    }

    public string DUE_ORGANIZ
    {
      get { return (string)_values[6]; }
      set { SetVal((int)Fld.DUE_ORGANIZ, value); }
    }

    public string SEND_PERSON
    {
      get { return (string)_values[7]; }
      set { SetVal((int)Fld.SEND_PERSON, value); }
    }

    /// <summary>
    /// IMPOTANCE and EMERGENCY are strings holding the codes listed in Fld: 0 for raised or urgent,
    /// 1 for ordinary.
    /// </summary>
    public string IMPOTANCE
    {
      get { return (string)_values[8]; }
      set { SetVal((int)Fld.IMPOTANCE, value); }
    }

    public string EMERGENCY
    {
      get { return (string)_values[9]; }
      set { SetVal((int)Fld.EMERGENCY, value); }
    }

    public long? ISN_DOPADDR
    {
      get { return (long?)_values[10]; }
      set { SetVal((int)Fld.ISN_DOPADDR, value); }
    }

    public string BAR_CODE
    {
      get { return (string)_values[11]; }
      set { SetVal((int)Fld.BAR_CODE, value); }
    }

    public string NOTE
    {
      get { return (string)_values[12]; }
      set { SetVal((int)Fld.NOTE, value); }
    }

    public long ISN_ADDRESS
    {
      // Non-nullable unboxing: a package with no address id throws NullReferenceException here.
      get { return (long)_values[13]; }
      set { SetVal((int)Fld.ISN_ADDRESS, value); }
    }
    /// <summary>
    /// SEND_PACKAGE_Ent<BR/>
    /// Содержимое пакета (документы, вложения)
    /// </summary>
    public List<PACK_ITEMS_Entity> PACK_ITEMS_List
    {
      get { return ((List<PACK_ITEMS_Entity>)base[Fld.PACK_ITEMS_List.ToString()]); }
    }
    #endregion Свойства
  }

  // ============================================================

  [Serializable]
  public class SEV_ASSOCIATION_Ref : CompositePKEntityBaseRef
  {
    #region Конструкторы
    /// <summary>
    /// Конструктор типовой ссылки
    /// </summary>
    /// <param name="OBJECT_ID">идентификатор объекта</param>
    /// <param name="OBJECT_NAME">имя таблицы объекта</param>
    public SEV_ASSOCIATION_Ref(string OBJECT_ID, string OBJECT_NAME)
    {
      this["OBJECT_ID"] = OBJECT_ID;
      this["OBJECT_NAME"] = OBJECT_NAME;
    }
    #endregion
    #region Свойства
    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public string OBJECT_ID
    {
      get { return ((string)this["OBJECT_ID"]); }
    }
    /// <summary>
    /// Имя таблицы объекта
    /// </summary>
    public string OBJECT_NAME
    {
      get { return ((string)this["OBJECT_NAME"]); }
    }
    #endregion Свойства
    //-----------------------------------------------------------------
    #region IObjectIdentity Members
    /// <summary>
    /// Конструктор ссылки по строковому представлению составного первичного ключа объекта
    /// </summary>
    /// <param name="compositePrimaryKey">строковое представление составного первичного ключа объекта</param>
    public SEV_ASSOCIATION_Ref(string compositePrimaryKey) : base(compositePrimaryKey) { }
    public SEV_ASSOCIATION_Entity Entity { get { return base.LoadEntity<global::Briraria.Delo96.Api.Entities.SEV_ASSOCIATION_Entity>(); } }
    #endregion
  }

  [Serializable]
  [EntityMeta(Table = "SEV_ASSOCIATION")]
  [SR::Description("Соответствия идентификаторов")]
  [StaticClass(typeof(Store.SEV_ASSOCIATION))]
  public class SEV_ASSOCIATION_Entity : EntityBase
  {
    public override EntityBaseRef Ref
    {
      // The key is the pair of object id and table name, so the same id may appear once per table.
      get { return new SEV_ASSOCIATION_Ref(this.OBJECT_ID, this.OBJECT_NAME); }
    }
    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }

    private enum Fld
    {
      [EntityProperty(Name = "OBJECT_ID", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Key)]
      OBJECT_ID = 2,
      [EntityProperty(Name = "OBJECT_NAME", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy | EntityPropertyFlags.Key)]
      OBJECT_NAME,
      [EntityProperty(Name = "GLOBAL_ID", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      GLOBAL_ID,
      [EntityProperty(Name = "OWNER_ID", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      OWNER_ID,
      [EntityProperty(Name = "SENDER_ID", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.DataLazy)]
      SENDER_ID,
    }

    #region Свойства
    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    public string OBJECT_ID
    {
      get { return (string)_values[2]; }
      set { SetVal((int)Fld.OBJECT_ID, value); }
    }
    /// <summary>
    /// Имя таблицы объекта
    /// </summary>
    public string OBJECT_NAME
    {
      get { return (string)_values[3]; }
      set { SetVal((int)Fld.OBJECT_NAME, value); }
    }
    /// <summary>
    /// GUID объекта
    /// </summary>
    public string GLOBAL_ID
    {
      get { return (string)_values[4]; }
      set { SetVal((int)Fld.GLOBAL_ID, value); }
    }
    /// <summary>
    /// Ведомство получателя (внешней системы или тек системы)
    /// </summary>
    public string OWNER_ID
    {
      get { return (string)_values[5]; }
      set { SetVal((int)Fld.OWNER_ID, value); }
    }
    /// <summary>
    /// Ведомство отправителя
    /// </summary>
    public string SENDER_ID
    {
      get { return (string)_values[6]; }
      set { SetVal((int)Fld.SENDER_ID, value); }
    }
    #endregion Свойства
    #region Составной первичный ключ
    public string CompositePrimaryKey
    {
      // Builds the key as OBJECT_ID and OBJECT_NAME joined by one space, for example "123 DOC_RC";
      // the setter below relies on exactly this layout to split it back.
      get { return string.Format("{0} {1}", this.OBJECT_ID, this.OBJECT_NAME); }
      set
      {
        // Splits on the first space only by position: an OBJECT_ID or OBJECT_NAME containing a
        // space shifts the parts, and a value with no space throws IndexOutOfRangeException on
        // parts[1]. The format must stay in step with the getter above, "{0} {1}".
        string[] parts = value.Split(' ');
        this.SetVal("OBJECT_ID", parts[0]);
        this.SetVal("OBJECT_NAME", parts[1]);
      }
    }
    #endregion Составной первичный ключ
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.SEV_CHANNEL))]
  public class SEV_CHANNEL_Ref : EntityLongRef<SEV_CHANNEL_Entity> { public SEV_CHANNEL_Ref(long ISN_LCLASSIF) : base(ISN_LCLASSIF) { } public long ISN_LCLASSIF { get { return Value; } } }

  [Serializable]
  [EntityMeta(Table = "SEV_CHANNEL")]
  [SR::Description("Каналы связи (SEV)")]
  [StaticClass(typeof(Store.SEV_CHANNEL))]
  public class SEV_CHANNEL_Entity : ClassifEntity
  {
    public override EntityBaseRef Ref
    {
      get { return new SEV_CHANNEL_Ref(this.ISN_LCLASSIF); }
    }
    public override EntityBaseRef OwnerRef
    {
      get { return null; }
    }

    private enum Fld
    {
      [EntityProperty(Name = "EMAIL_PROFILE", SourceType = SourceTypes.Direct, Flags = EntityPropertyFlags.Nullable | EntityPropertyFlags.DataLazy)]
      EMAIL_PROFILE = 8,
    }

    #region Свойства
    public string EMAIL_PROFILE
    {
      // EMAIL_PROFILE is the only channel field with a fixed slot, slot 8 after the base
      // classifier fields.
      get { return (string)_values[8]; }
      set { SetVal((int)Fld.EMAIL_PROFILE, value); }
    }
    public string CHANNEL_TYPE
    {
      // CHANNEL_TYPE and PARAMS are not in Fld and go through the name-based indexer and SetVal
      // instead of fixed slots.
      get { return (string)base["CHANNEL_TYPE"]; }
      set { SetVal("CHANNEL_TYPE", value); }
    }
    public string PARAMS
    {
      get { return (string)base["PARAMS"]; }
      set { SetVal("PARAMS", value); }
    }
    #endregion Свойства
  }

  // ============================================================

  [Serializable]
  [EntityMeta(RefOnly = true)]
  [StaticClass(typeof(Store.SEV_COLLISION))]
  public class SEV_COLLISION_Ref : EntityLongRef<SEV_COLLISION_Entity>
  {
    public SEV_COLLISION_Ref(long COLLISION_CODE) : base(COLLISION_CODE) { }
    public long COLLISION_CODE { get { return Value; } }
  }
}
