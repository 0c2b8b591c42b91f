using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Abstractions.License;
using Briraria.Delo.Common;



/// <summary>
/// Инфомация о лицензиях лицензируемых компонентов ДЕЛО
/// </summary>
namespace Briraria.Delo96.Api.License
{
  public static class LicenseHelper
  {
    /// <summary>
    /// Проверка доступности подсистемы пользователю
    /// </summary>
    /// <param name="deloSubSystem">Подсистемя</param>
    /// <returns></returns>
    public static bool IsSystemAvailable(DeloSubSystem deloSubSystem)
    {
      // Any error from the last license check makes every subsystem unavailable.
      ILicenseInfo liceneseInfo = StaticServiceProvider.GetService<ILicenseInfo>();

      string error = liceneseInfo.LastCheckError();
      if (!string.IsNullOrEmpty(error))
      {
        return false;
      }

      // Доступность лицензии на подсистему.
      LicensedOption option = liceneseInfo.GetLicensedOptions().SingleOrDefault(p => p.Id == (uint)deloSubSystem);
      if (option == null)
      {
        return false;
      }

      // Нет лицензии.
      if (option.Users == 0 || (option.Expired.HasValue && DateTime.Today >= option.Expired.Value))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Проверка доступности подсистемы пользователю
    /// </summary>
    /// <returns></returns>
    public static bool IsSystemAvailableByName(string subSystemName)
    {
      DeloSubSystem deloSubSystem;
      // The name is parsed as an enum member name or a numeric string; a number outside the enum
      // still parses and is then looked up by Id.
      if (!Enum.TryParse(subSystemName, out deloSubSystem))
        return false;

      return IsSystemAvailable(deloSubSystem);
    }

    /// <summary>
    /// Сообщение об ошибке, или строка нуль-length, если лицензия валидна
    /// </summary>
    public static string LicenseError
    {
      get { return StaticServiceProvider.GetService<ILicenseInfo>().LastCheckError(); }
    }

    /// <summary>
    /// Сколько пользователей разрешено ограничений по лицензии на подсистему
    /// </summary>
    /// <param name="deloSubSystem">Подсистема, которую сравнивать</param>
    /// <returns></returns>
    public static int LicenseUsers(DeloSubSystem deloSubSystem)
    {
      // A missing or expired license yields 0; an unlimited option casts UInt32.MaxValue to int
      // and gives -1.
      LicensedOption ssd = SubSystemLicense(deloSubSystem);
      return ssd == null ? 0 : (int) ssd.Users;
    }

    /// <summary>
    /// Лицензия на подсистему
    /// </summary>
    /// <param name="deloSubSystem">подсистема</param>
    /// <returns>null - нет лицензии</returns>
    private static LicensedOption SubSystemLicense(DeloSubSystem deloSubSystem)
    {
      ILicenseInfo liceneseInfo = StaticServiceProvider.GetService<ILicenseInfo>();

      LicensedOption[] ssd = liceneseInfo.GetLicensedOptions();

      LicensedOption result = ssd.FirstOrDefault(o => o.Id == (uint)deloSubSystem);

      // Unlike IsSystemAvailable, an option expiring today still counts here; only dates strictly
      // before today are dropped, and no Expired value never drops it.
      if (result?.Expired < DbDateTime.Now.Date)
      {
        return null;
      }

      return result;
    }

    /// <summary>
    /// Кого лицензировали для использования
    /// </summary>
    /// <returns>null - никого не лицензировали</returns>
    public static IEnumerable<int> Licensed()
    {
      ILicenseInfo liceneseInfo = StaticServiceProvider.GetService<ILicenseInfo>();

      // A license error is only logged here; the options are still listed.
      string e = liceneseInfo.LastCheckError();
      if (!string.IsNullOrEmpty(e))
        AppTrace.Err(e);

      LicensedOption[] ssd = liceneseInfo.GetLicensedOptions();
      if (ssd != null)
      {
        foreach (LicensedOption user in ssd)
        {
          // Options expiring today are left out, the same edge as in IsSystemAvailable.
          if (user.Expired.HasValue && user.Expired.Value <= DbDateTime.Now.Date)
            continue;
          yield return (int)user.Id;
        }
      }
    }
  }

  /// <summary>
  /// Информация об именованных подсистемах
  /// 
  /// Класс описывает всю подсистему. В лицензии мономожет прийти только информация об
  /// отдельных сервисах из состава подсистемы!!!
  /// </summary>
  public class SSD
  {
    /// <summary>
    /// Наименования подсистем устанавливаются в static конструкторе!!!
    /// </summary>
    private static string[] Names;

    /// <summary>
    /// Идентификатор подсистемы, по которой идет, например, поиск лицензии
    /// </summary>
    public uint Id { get; internal set; }

    /// <summary>
    /// Число пользователей, которые могут использовать (по лицензии)
    /// 
    /// UInt32.MaxValue - нет ограничения, число неограничено
    /// </summary>
    public uint Users { get; internal set; }

    /// <summary>
    /// Триальная - лицензированная на определённое число пользователей,
    /// работающая определённое время
    /// </summary>
    public uint Trial { get; internal set; }

    /// <summary>
    /// Дата окончания действия тримальной подсистемы
    /// </summary>
    public DateTime? Expired { get; internal set; }

    /// <summary>
    /// Дата, с которой подсистема доступна
    /// </summary>
    public DateTime? Enabled { get; internal set; }

    /// <summary>
    /// Число пользователей, которые использовали подсистему
    /// </summary>
    public int ActualUsers { get; internal set; }

    internal SSD()
    {
      // A new record starts unlimited until a license value sets Users.
      Users = UInt32.MaxValue; // нет ограничений
    }

    /// <summary>
    /// Описание записи для отладки
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return "id=" + Id + ",users=" + Users + ",expired=" + Expired + ",trial=" + Trial;
    }

    /// <summary>
    /// Безусловное имя подсистемы (без лицензии)
    /// </summary>
    public string Name()
    {
      // Ids past the array or without a name fall back to the enum name, and ids outside the enum
      // to the raw number.
      if (Names.Length > Id && !String.IsNullOrEmpty(Names[Id]))
        return Names[Id];
      if (Enum.IsDefined(typeof(DeloSubSystem), Id))
        return "Система без названия " + (DeloSubSystem)Id;
      return "Неизвеcтная система " + Id;
    }

    static SSD()
    {
      Array values = Enum.GetValues(typeof(DeloSubSystem));
      // The array is sized by the largest enum value so every member can be indexed; negative
      // values would fail the assignments below.
      int maxValue = 0;
      foreach (DeloSubSystem value in values)
      {
        if (maxValue < (int) value)
        {
          maxValue = (int) value;
        }
      }
      // Example: a largest value of 40 gives 41 slots, and unnamed slots stay null.
      Names = new string[ maxValue + 1 ];

      Names[(int)DeloSubSystem.DELOWEB_LGO] = "ДЕЛО-WEB (ЛГО)";
      Names[(int)DeloSubSystem.MAIL_NOTIFY] = "Оповещения и уведомления";
      Names[(int)DeloSubSystem.MOB_CABINET] = "Мобильный кабинет";
      Names[(int)DeloSubSystem.SEV] = "СЭВ";
      Names[(int)DeloSubSystem.SCAN] = "Сканирование";
      Names[(int)DeloSubSystem.BATCHSCAN] = "Поточное сканирование";
      Names[(int)DeloSubSystem.EDS] = "ЭП и шифрование";
      Names[(int)DeloSubSystem.BARCODE] = "Печать штрих-кода";
      Names[(int)DeloSubSystem.BARCODE_SRH] = "Поиск по штрих-коду";
      Names[(int)DeloSubSystem.MAIL_INTEGR] = "Партионная почта";
      Names[(int)DeloSubSystem.DESKTOP] = "Desktop Service";
      Names[(int)DeloSubSystem.MEDO] = "Модуль сопряжения с МЭДО";
      Names[(int)DeloSubSystem.DOCLAND] = "АРМ руководителя";
      Names[(int)DeloSubSystem.INFORMER] = "Информер";
      Names[(int)DeloSubSystem.DELOWEB_BRIRARIA] = "ДЕЛО-WEB (КЛ)";
      Names[(int)DeloSubSystem.INET_RECEPTION] = "Модуль интеграции с интернет-приемной";
      Names[(int)DeloSubSystem.SEP_OG] = "Модуль взаимодействия с АС ОГ";
      Names[(int)DeloSubSystem.PROCS] = "Подсистема \"Управление процессами\"";
      Names[(int)DeloSubSystem.WEB_SRV] = "Сервер ДЕЛО-WEB";
      Names[(int)DeloSubSystem.SIGN_SRV] = "Сервер удаленной проверки ЭП";
      Names[(int)DeloSubSystem.PUBLISH_OG] = "Опубликование результатов работы с ОГ";
      Names[(int)DeloSubSystem.MEDO_EXT] = "Модуль взаимодействия с МЭДО. Расширенный";
      Names[(int)DeloSubSystem.OLAP_DIAGRAMS] = "Аналитические диаграммы";
      Names[(int)DeloSubSystem.MEETINGS] = "Управление совещаниями";
      Names[(int)DeloSubSystem.VACANCY] = "Замещение должностей";
      Names[(int)DeloSubSystem.POS] = "Модуль интеграции с ПОС";
      Names[(int)DeloSubSystem.EDO] = "Модуль интеграции с ЭДО";
      Names[(int)DeloSubSystem.FILE_EDITOR] = "Редактор файлов МО";
      Names[(int)DeloSubSystem.ENTERPRISE] = "Дело Enterprise";
    }
  }

  [Serializable]
  public class UserCount
  {
    public uint All { get; internal set; }
    public uint NotBlocked { get; internal set; }
    public uint BlockedByAdmin { get; internal set; }
    public uint BlockedBecauseOfBadPassword { get; internal set; }
  }
}
