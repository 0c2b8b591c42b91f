using System;

namespace Briraria.Delo96.Api.Entities.Helpers;

/// <summary>Класс представляет собой коллекцию параметров, описывающих настройки мобильного кабинета.</summary>
[Serializable]
public class MobileCabinetSetting
{
    /// <summary>true, если возможность использования мобильного кабинета включена.</summary>
    public bool Enabled { get; set; }

    /// <summary>E-Mail адрес, на который будут отправляться сообщения.</summary>
    public string EmailAddress { get; set; }

    /// <summary>Формат сообщений, отправляемых по действиям.</summary>
    public EmailFormat EmailFormat { get; set; }

    /// <summary>true, указывает, что необходимо отсылать сообщения при действии 'Перенаправить'</summary>
    public bool ActionForward { get; set; }

    /// <summary>true, указывает, что необходимо отсылать сообщения при действии 'Резолюция'</summary>
    public bool ActionResolution { get; set; }

    /// <summary>true, указывает, что необходимо отсылать сообщения при действии 'Резолюция по проекту'</summary>
    public bool ActionResProject { get; set; }

    /// <summary>true, указывает, что необходимо отсылать сообщения при действии 'Визировать'</summary>
    public bool ActionVisa { get; set; }

    /// <summary>true, указывает, что необходимо отсылать сообщения при действии 'Подписать'</summary>
    public bool ActionSign { get; set; }

    /// <summary>
    /// true, указывает, что необходимо включать документы подписания, визирования в состав прилагаемых документов.
    /// </summary>
    public bool VisaSignAttach { get; set; }

    /// <summary>Тип перенаправления, перенаправления в список.</summary>
    public int ListForward { get; set; }

    /// <summary>Тип перенаправления, ознакомления в список.</summary>
    public int ListReply { get; set; }

    /// <summary>Тип контроля для отправки в кабинет</summary>
    public int ListController { get; set; }

    /// <summary>Возвращает настройки мобильного кабинета для текущего пользователя.</summary>
    public static MobileCabinetSetting GetSetting(USER_PARMS_Helper parms)
    {
        // The object is created before the try so that a failure partway through still returns an
        // instance; fields read before the failure keep their values, later ones stay at defaults.
        MobileCabinetSetting setting = new MobileCabinetSetting();
        try
        {
            setting.Enabled = parms.MobileCabinetEnabled;
            setting.EmailAddress = parms.MobileCabinetEmailAddress;
            // The stored integer is cast without a range check, so a value with no named
            // EmailFormat member passes through as is; SetSetting writes the same integer back.
            setting.EmailFormat = (EmailFormat)parms.MobileCabinetEmailFormat;
            setting.ActionForward = parms.MobileCabinetActionForward;
            setting.ActionResolution = parms.MobileCabinetActionResolution;
            setting.ActionResProject = parms.MobileCabinetActionResProject;
            setting.ActionVisa = parms.MobileCabinetActionVisa;
            setting.ActionSign = parms.MobileCabinetActionSign;
            setting.ListForward = parms.MobileCabinetListForward;
            setting.ListReply = parms.MobileCabinetListReply;
            setting.ListController = parms.MobileCabinetListController;
            // The property name on parms is spelled MobileCabine without the final t; it must
            // match USER_PARMS_Helper exactly, here and in SetSetting.
            setting.VisaSignAttach = parms.MobileCabineVisaSignAttachFigurantFiles;
        }
        catch
        {
            // Any exception while reading, with a null parms among them, is swallowed and reported
            // only as a disabled cabinet, so callers cannot tell a read failure from a user who
            // turned it off.
            setting.Enabled = false;
        }
        return setting;
    }

    /// <summary>
    /// Устанавливает полученные настройки в SQL-таблицу USER_PARMS
    /// </summary>
    public void SetSetting(USER_PARMS_Helper parms)
    {
        // Nothing is validated or caught here: every field, a null EmailAddress included, is
        // copied onto parms as is, and an exception from a setter reaches the caller.
        parms.MobileCabinetEnabled = Enabled;
        parms.MobileCabinetEmailAddress = EmailAddress;
        parms.MobileCabinetEmailFormat = (int)EmailFormat;
        parms.MobileCabinetActionForward = ActionForward;
        parms.MobileCabinetActionResolution = ActionResolution;
        parms.MobileCabinetActionResProject = ActionResProject;
        parms.MobileCabinetActionVisa = ActionVisa;
        parms.MobileCabinetActionSign = ActionSign;
        parms.MobileCabineVisaSignAttachFigurantFiles = VisaSignAttach;
        parms.MobileCabinetListForward = ListForward;
        parms.MobileCabinetListReply = ListReply;
        parms.MobileCabinetListController = ListController;
    }
}
