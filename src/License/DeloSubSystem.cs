namespace Briraria.Delo96.Api.License
{
    /// <summary>
    /// Module codes are fixed numbers, so values must never be renumbered or reused. Gaps between
    /// codes are intentional, and the uint base keeps every code non-negative.
    /// </summary>
    public enum DeloSubSystem : uint
    {
        DeloWeb = 2,
        Scan = 3,
        FlowScan = 4, //Поток документов
        Eds = 6, //ЭЦП
        BarCodePrint = 16, //Штриход печать
        Notification = 17, //Уведомления
        BarCodeSearch = 18, //Штриход сканирование
        PartialPost = 21, //Частичная почта
        BrirariaDesktopService = 22, //Сервис рабочего стола
        Sev = 23, //СЭВ
        Mobile = 24, //Мобильный
        MEDO = 25, //МЭДО интеграции, реализованные в платформе
        ARM = 26, //АРМ
        Informer = 27, //Ядро
        Competitive = 28, //Конкурсное управление
        IReception = 29, //Центр обращений
        CitRequest = 30, //Письмо от граждан
        WorkFlow = 31, //Сценарии
        DeloWebSrv = 32, //Сервер приложений DeloWeb
        RemoutEds = 33, //Удаленная подпись МДЛ
        KremlinRu = 34, //kremlin.ru
        /// <summary>
        /// [Устарело] Переименовано в "MEDOEXT"
        /// </summary>
        MEDO27 = 35, //MEDO2.7
        /// <summary>
        /// Shares code 35 with MEDO27, so both names compare equal. Parsing or ToString on 35
        /// cannot tell them apart.
        /// </summary>
        MEDOEXT = 35, //Внешняя интеграция МЭДО. 2.7
        RROCCTU = 36, //Интеграция с ЦСИ
        MRCHART = 37, //Маршаутный лист
        MTG = 38, //Приемная на сайте (Marathon)
        DepRepl = 39, //DepRepl - Коммуникационная среда по обмену информацией между геоорганами
        POSINTEGRATION = 40,
        DIADOK = 41, //МЭДО.Диадок интеграция DD-023
        EDITORMO = 42, //МЭДО. Встроенный редактор

        /// <summary>
        /// Sits apart from the consecutive codes 2 to 42 at its own fixed value.
        /// </summary>
        DeloEnterprise = 58, //Корпоративная версия

        // The same codes under the names the subsystem list gives them.
        DELOWEB_LGO = DeloWeb, SCAN = Scan, BATCHSCAN = FlowScan, EDS = Eds, BARCODE = BarCodePrint,
        MAIL_NOTIFY = Notification, BARCODE_SRH = BarCodeSearch, MAIL_INTEGR = PartialPost,
        DESKTOP = BrirariaDesktopService, SEV = Sev, MOB_CABINET = Mobile, DOCLAND = ARM,
        INFORMER = Informer, DELOWEB_BRIRARIA = Competitive, INET_RECEPTION = IReception,
        SEP_OG = CitRequest, PROCS = WorkFlow, WEB_SRV = DeloWebSrv, SIGN_SRV = RemoutEds,
        PUBLISH_OG = KremlinRu, MEDO_EXT = MEDOEXT, OLAP_DIAGRAMS = MRCHART, MEETINGS = MTG,
        VACANCY = DepRepl, POS = POSINTEGRATION, EDO = DIADOK, FILE_EDITOR = EDITORMO,
        ENTERPRISE = DeloEnterprise,
    }
}
