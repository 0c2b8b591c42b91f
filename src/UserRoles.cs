using System;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

// ReSharper disable InconsistentNaming

namespace Briraria.Delo96.Api;

/// <summary>
/// 6 3 Техническое обеспечение ELO
/// </summary>
public enum TechRight
{
	/// <summary>
	/// 6 3 1 Пользователи
	/// </summary>
	Users = 1,

	/// <summary>
	/// 6 3 2 Текущий классификатор
	/// </summary>
	CurrOrganiz = 2,

	/// <summary>
	/// 6 3 3 Классификатор по орг-штам–партнерам
	/// </summary>
	OrganizList = 3,

	/// <summary>
	/// 6 3 4 Классификаторы: Категорий классификатора
	/// </summary>
	OrganizTypes = 4,

	/// <summary>
	/// 6 3 5 Классификаторы: Регионов
	/// </summary>
	Regions = 5,

	/// <summary>
	/// 6 3 6 Классификаторы: Категорий адресатов
	/// </summary>
	AdresatCategories = 6,

	/// <summary>
	/// 6 3 7 Классификаторы: Календарных настроек
	/// </summary>
	CalendarSettings = 7,

	/// <summary>
	/// 6 3 8 Классификаторы: Рубрик
	/// </summary>
	Rubrics = 8,

	/// <summary>
	/// 6 3 9 Классификаторы: Классификационной схемы
	/// </summary>
	Docgroups = 9,

	/// <summary>
	/// 6 3 10 Классификаторы: Подразделений
	/// </summary>
	Departments = 10,

	/// <summary>
	/// 6 3 11 Классификаторы: Видов доставки
	/// </summary>
	DeliveryTypes = 11,

	/// <summary>
	/// 6 3 12 Классификаторы: Типов реестров
	/// </summary>
	ReestrTypes = 12,

	/// <summary>
	/// 6 3 13 Классификаторы: Типов связи
	/// </summary>
	LinkTypes = 13,

	/// <summary>
	/// 6 3 14 Классификаторы: Номенклатура дел
	/// </summary>
	DeloNomenkl = 14,

	/// <summary>
	/// 6 3 15 Классификаторы: Грифов конфиденциальности
	/// </summary>
	SecurGrifs = 15,

	/// <summary>
	/// 6 3 16 НСИ: Физических лиц
	/// </summary>
	Citizens = 16,

	/// <summary>
	/// 6 3 17 НСИ: Статусов персоналий
	/// </summary>
	Citstatuses = 17,

	/// <summary>
	/// 6 3 18 Техподдержка: Кабинетов доступа к ядру ДЛ
	/// </summary>
	Cabinets = 18,

	/// <summary>
	/// 6 3 19 Техподдержка: Расширенных полей документов
	/// </summary>
	ArrDescripts = 19,

	/// <summary>
	/// 6 3 20 Техподдержка: Шаблонов документов
	/// </summary>
	Templates = 20,

	/// <summary>
	/// 6 3 21 Параметры системы: Протокол действий пользователя
	/// </summary>
	EditUserProtocol = 21,

	/// <summary>
	/// 6 3 22 Параметры системы: Управление сертификатами
	/// </summary>
	ManageCertificate = 22,

	/// <summary>
	/// 6 3 23 Параметры системы: Виды резолюций
	/// </summary>
	VisaTypes = 23,

	/// <summary>
	/// 6 3 24 Параметры системы: Технологические роли
	/// </summary>
	FigRoles = 24,

	/// <summary>
	/// 6 3 25 Параметры системы: Категорий резолюций
	/// </summary>
	ResCategories = 25,

	/// <summary>
	/// 6 3 26 Параметры системы: Общие параметры
	/// </summary>
	SystemParms = 26,

	/// <summary>
	/// 6 3 27 Параметры системы: Статусы исполнения
	/// </summary>
	ExecStatuses = 27,

	/// <summary>
	/// 6 3 28 Параметры системы: Статусов ответа
	/// </summary>
	ReplyStatuses = 28,

	/// <summary>
	/// 6 3 29 Параметры системы: Статусов отправки документов по реестрам передач
	/// </summary>
	ProcPeredachiDocs = 29,

	/// <summary>
	/// 6 3 30 Параметры системы: Просмотр параметров работы протокола
	/// </summary>
	ViewProtSettings = 30,

	/// <summary>
	/// 6 3 31 Параметры системы: Протокол выгрузки XML
	/// </summary>
	ProtVigruz = 31,

	/// <summary>
	/// 6 3 32 Параметры системы: Управление подпиской на события
	/// </summary>
	NotificationManage = 32,

	/// <summary>
	/// 6 3 33 Параметры системы: Настройки пакетной рассылки
	/// </summary>
	PartionPostSettings = 33,

	/// <summary>
	/// 6 3 34 Параметры системы: Классификационных обозначений ущерба
	/// </summary>
	SevCL = 34,

	/// <summary>
	/// 6 3 35 Параметры системы: Классификатор работы с буфером обмена
	/// </summary>
	BufCL = 35,

	/// <summary>
	/// 6 3 36 Параметры системы: Классификатор приоритетов резолюций
	/// </summary>
	ResPriority = 36,

	/// <summary>
	/// 6 3 37 Параметры системы: Категорий УКЭП
	/// </summary>
	EdsCategory = 37,

	/// <summary>
	/// 6 3 38 Параметры системы: Классификатор состояний надзорного производства
	/// </summary>
	NadzorCL = 38,

	/// <summary>
	/// 6 3 42 Параметры системы: Типов объектов
	/// </summary>
	NpObst = 39,

	/// <summary>
	/// 6 3 40 Параметры системы: Стадии проектов резолюций
	/// </summary>
	ResPrjStatus = 40,

	/// <summary>
	/// 6 3 41 Параметры системы: Прочии виды файлов
	/// </summary>
	FileTypes = 41,

	/// <summary>
	/// 6 3 1 Параметры системы: Параметры карточки документа, проекта и резолюции
	/// </summary>
	ExtendedTech = 42,

	/// <summary>
	/// The values from here on have no descriptions; the numbers jump from 52 to 57, and 53 to 56
	/// are unused.
	/// </summary>
	FileCategory = 43,

	PrjStage = 44,

	BpmProcRole = 45,

	BpmProcManage = 46,

	AddressVid = 47,

	BackgroundTasks = 48,

	FormatCl = 49,

	MedoCL = 50,

	DocVid = 51,

	CommonLists = 52,

	SrchGroup = 57,

	UsersSrchGroup = 58,

	ProlongationReasons = 59,

	DosStatusCl = 60,

	MtgDecisionType = 61
}

/// <summary>
/// 9 14 2 Нумеруемые объекты системы
/// </summary>
public enum AbsoluteRight
{
	/// <summary>
	/// 6 1 2 Разрешить выполнение операций администратора
	/// </summary>
	Admin = 1,

	/// <summary>
	/// 6 1 3 Разрешить расширенный поиск по всем журналам
	/// </summary>
	SearchInAllCards = 2,

	/// <summary>
	/// 6 1 5 Разрешать "РАССЫЛАТЬ РЕЕСТР"
	/// </summary>
	SendRegistry = 3,

	/// <summary>
	/// 6 1 6 Разрешать просматривать все резолюции
	/// </summary>
	ViewAllResolution = 4,

	/// <summary>
	/// 6 1 7 Разрешать создавать "СВОИ" резолюции
	/// </summary>
	AddResolution = 5,

	/// <summary>
	/// Placed out of numeric order; its value 52 lies outside the run from 1 to 39 used by the
	/// other members.
	/// </summary>
	AddResolutionAll = 52,

	/// <summary>
	/// 6 1 10 Разрешать "ИСПОЛНИТЬ" любые резолюции
	/// </summary>
	ExecResolution = 6,

	/// <summary>
	/// 6 1 11 Разрешать "ПОСТАВИТЬ НА КОНТРОЛЬ" любые резолюции
	/// </summary>
	ControlResolution = 7,

	/// <summary>
	/// 6 1 14 Разрешать редактировать классификаторы - ДЛ:Справочники
	/// </summary>
	AddOrganization = 8,

	/// <summary>
	/// 6 1 15 Разрешать редактировать классификаторы - ВТОРОЙ КЛАССИФИКАТОР
	/// </summary>
	EditOrganization = 9,

	/// <summary>
	/// 6 1 16 Редактирование текущего рег.№ (не боевых)
	/// </summary>
	EditFreeNum = 10,

	/// <summary>
	/// 6 1 21 Разрешить визирование проектов поручений
	/// </summary>
	VisaProject = 11,

	/// <summary>
	/// 6 1 22 Право подписывать проекты поручений
	/// </summary>
	SignProject = 12,

	/// <summary>
	/// 6 1 25 Разрешить создавать "СВОИ" дела
	/// </summary>
	AddDossier = 13,

	/// <summary>
	/// 6 1 25 Разрешать создавать "СВОИ" НС
	/// </summary>
	AddNP = 13,

	/// <summary>
	/// 6 1 26 Разрешить работу с "ЧУЖИМИ" делами
	/// </summary>
	WorkWithDossier = 14,

	/// <summary>
	/// 6 1 26 Разрешать работать с "ЧУЖИМИ" НС
	/// </summary>
	EditNP = 14,

	/// <summary>
	/// 6 1 27 Разрешить "ВЗЯТЬ НА КОНТРОЛЬ"
	/// </summary>
	OnControl = 15,

	/// <summary>
	/// 6 1 31 Разрешить выполнение "СИСТЕМНЫХ запросов"
	/// </summary>
	MakeSystemQuery = 16,

	/// <summary>
	/// 6 1 34 Разрешить работу с объектами
	/// </summary>
	AddObst = 17,

	/// <summary>
	/// 6 1 34 Разрешить работу с объектами контроля
	/// </summary>
	EditObst = 18,

	/// <summary>
	/// 6 1 30 Разрешить ГРУППОВЫЕ операции: УДАЛИТЬ карточки
	/// </summary>
	GroupDeleteDoc = 19,

	/// <summary>
	/// 6 1 35 Разрешить управлять подпиской на события
	/// </summary>
	ManageNotifications = 20,

	/// <summary>
	/// 6 1 40 Разрешить создавать "свои" персоналии
	/// </summary>
	AddCitizen = 21,

	/// <summary>
	/// 6 1 41 Разрешить редактировать персоналии
	/// </summary>
	EditCitizen = 22,

	/// <summary>
	/// 6 1 44 Разрешить создавать проекты поручений
	/// </summary>
	AddResolutionProject = 23,

	/// <summary>
	/// 6 1 46 Разрешать просмотр файлов из чужих карточек
	/// </summary>
	ReadFileInAllCards = 24,

	/// <summary>
	/// 6 1 47 Разрешить просмотр конфиденциальных карточек
	/// </summary>
	ViewConfidentionalRc = 25,

	/// <summary>
	/// 6 1 48 Разрешить просмотр файлов в конфиденциальных карточках
	/// </summary>
	ViewConfidentionalFile = 26,

	/// <summary>
	/// 6 1 52 Неограниченная доступность добавления из "поручений"
	/// </summary>
	AddResolutionIsUnlim = 27,

	/// <summary>
	/// 6 1 52 Неограниченная доступность добавления из "проектов"
	/// </summary>
	AddResolutionProjectIsUnlim = 28,

	/// <summary>
	/// 6 1 7 Разрешить создавать "СВОИ" проекты
	/// </summary>
	AddProject = 29,

	/// <summary>
	/// Радикальное ограничение доступа к незащищенной файловой системе
	/// </summary>
	SSTU = 30,

	/// <summary>
	/// Value 31 is unused; the numbers jump from 30 to 32.
	/// </summary>
	ExecProject = 32,

	/// <summary>
	/// Право доступа к проектам в режиме просмотра
	/// </summary>
	ViewProject = 33,

	/// <summary>
	/// Право на просмотр файлов открытого типа при ст. доступе
	/// </summary>
	ViewStrictAccessFile = 34,

	/// <summary>
	/// Право на просмотр журнала событий
	/// </summary>
	ViewEvents = 35,

	/// <summary>
	/// Право на редактирование событий
	/// </summary>
	EditEvents = 36,

	/// <summary>
	/// Право на использование группы полнотекстового поиска
	/// </summary>
	UseSrchGroup = 37,

	/// <summary>
	/// 6 1 30 Разрешить ГРУППОВЫЕ операции: ВОСТАНОВИТЬ карточки
	/// </summary>
	UndeleteRc = 38,

	/// <summary>
	/// Ограничение доступа к документам с глободальным признаком конфиденциальности "персонально"
	/// </summary>
	MIPA = 39
}

/// <summary>
/// Разрешения в отношении объектов системы 
/// 9 14 3
/// </summary>
public enum CardRight
{
	/// <summary>
	/// 9 4 From 12 До 16 - Работа в ДЛ разворачивает документ
	/// Для входящих документов  – Регистрация (формирование рег.номера)
	/// Для исх/внут документов  – Формирование
	/// </summary>
	REGDOC = 1,

	/// <summary>
	/// 9 4 From 21 До 25  - Исходные данные в КД недоступны для редактирования
	/// Допускаются исключения:
	///  – режим списания в дело (редактируется ул.конф., Исполнитель, Дата док-та, Примечание);
	///  – редактируется ул.конф. в регистр. и исх. док-тах (кроме рег.входящих)
	/// </summary>
	SEARCH = 2,

	/// <summary>
	/// 9 4 From 31 До 35 - Контрольные данные в КД недоступны для редактирования
	/// Допускаются исключения:
	///  – снять с контроля можно;
	///  – нормоконтроль, результаты снятия с контроля, срок эксп. хранения 
	/// </summary>
	EDITRC = 3,

	/// <summary>
	/// 9 4 From 41 До 45 - Файлы карточки недоступны
	/// </summary>
	DELRC = 4,

	/// <summary>
	/// 9 4 From 34 До 37 - Создание поручений
	/// </summary>
	FORWARDRC = 5,

	/// <summary>
	/// 9 4 From 51 До 55 - Полный контроль доступа на запись
	/// </summary>
	REPORTS = 6,

	/// <summary>
	/// 9 4 From 21 До 25 - Отработка карточки
	/// </summary>
	REMARKDOC = 7,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Делопроизводства" – досылка документа в Дело
	/// </summary>
	W_DELO = 8,

	/// <summary>
	/// 9 4 From 41 До 45 - Знакомство с документом
	/// </summary>
	ACQUAINTANCERC = 9,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Связи с библиотекой" - отправка по E-Mail
	/// </summary>
	E_MAIL = 10,

	/// <summary>
	/// 9 4 From 12 До 16 - Предусмотрена отправка – Отработать карточку по факту отправки
	/// На д.л. карточке можно пометить отправленной, хотя еще нет исполнения (отработки). Флаг "Отправлен" снимается только при снятии с контроля
	/// </summary>
	MARKSEND = 11,

	/// <summary>
	/// 9 4 From 12 До 16 - Отменено, заменено на EDITRC, но оставлено для совместимо 
	/// Добавить информацию о том, что РК впоследствии была депонирована
	/// </summary>
	DEPOSIT = 12,

	/// <summary>
	/// 9 4 From 41 До 45 - Присоединить файл к карточке
	/// 9 4 From 61 До 65 - Установлением этого флага пользователю/роли разрешаем читать собственные файлы открытого типа при установке ст. доступа
	/// </summary>
	ADDFILES = 13,

	/// <summary>
	/// 9 4 From 41 До 45 - //Открыть файл (не для редактирования), Получить (экспортировать) копию файла на диск
	/// </summary>
	READFILES = 14,

	/// <summary>
	/// 9 4 From 41 До 45 - Разрешить создание новой версии файла, замена файла
	/// </summary>
	UPDFILES = 15,

	/// <summary>
	/// 9 4 From 41 До 45 - Разрешить удалять файл из карточки
	/// </summary>
	DELFILES = 16,

	/// <summary>
	/// 9 4 From 12 До 16 - Карточке добавлены резолюции - Просматривать резолюции на карточке, добавлять собственные (в соответствии с правами глобальными и по группам)
	/// </summary>
	VIEWRESOL = 17,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Связи с внешними пользователями через СЭВ"
	/// </summary>
	SEVSEND = 18,

	/// <summary>
	/// 9 4 From 31 До 35 - Разрешить добавлять/удалять значения в справочнике "Рубрики документов"
	/// </summary>
	EDIT_AR_RC_VALUE = 19,

	/// <summary>
	/// 9 4 From None - Контроль доступа к строкам таблиц-справочников
	/// </summary>
	EDIT_REF_RUBRIC = 20,

	/// <summary>
	/// 9 4 From None - Контроль доступа к строкам таблиц-справочников
	/// </summary>
	EDIT_REF_LINK = 21,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка сообщений в СЭД через СДС"
	/// </summary>
	SDSSEND = 22,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка сообщений через МЭДО"
	/// </summary>
	MEDOSEND = 23,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка электронных сообщений в ОГИВ"
	/// </summary>
	SMEDOSEND = 24,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка сообщений через ОГИВ"
	/// </summary>
	OGIULSEND = 25,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка электронных сообщений через NPAS"
	/// </summary>
	NPASSEND = 26,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка электронных сообщений через VARCH"
	/// </summary>
	VARCHSEND = 27,

	/// <summary>
	/// 9 4 From 12 До 16 - Запуск "Отправка электронных сообщений через Diadoc"
	/// </summary>
	DIADOCSEND = 28,

	/// <summary>
	/// Права картотеки, которые копируются вместе с картотекой (UserRightsCopy)
	/// </summary>
	ChangeCard = 29,
	RemoveCard = 30,
	ChangeLayout = 31,
	SendTask = 32,
	SendDocument = 33,
	SendDossier = 34,
	EditDocGroup = 35,
	RemoveDocGroup = 36,
	EditFolder = 37,
	RemoveFolder = 38
}

/// <summary>
/// 6 15 1 Лицензионные опции ELO
/// </summary>
public enum DeloOption
{
	/// <summary>
	/// 6 15 5 Д.Л.
	/// </summary>
	DeloWeb = 2,

	/// <summary>
	/// 6 15 10 Формирование РК со сканирования
	/// </summary>
	Scan = 3,

	/// <summary>
	/// 6 15 11 Формирование РК со сканирования. ПОТОКОВОЕ (v.N.NN)
	/// </summary>
	StreamScan = 4,

	/// <summary>
	/// 6 15 13 Д.Л:УКЭП
	/// </summary>
	Eds = 6,

	/// <summary>
	/// 6 15 17 Д.Л.: Печать штрихкода
	/// </summary>
	PrintBarCode = 16,

	/// <summary>
	/// 6 15 15 Д.Л: УВЕДОМЛЕНИЯ чуд-я JAVA-прогр.
	/// </summary>
	Notification = 17,

	/// <summary>
	/// 6 15 38 ДЛ считывание штрихкода сканером (WEB)
	/// </summary>
	FindBarCode = 18,

	/// <summary>
	/// 6 15 36 Фоновый сервис
	/// </summary>
	BrirariaDesktopService = 22,

	/// <summary>
	/// 6 15 52 Д.Л:Мобильный кабинет
	/// </summary>
	MobileCabinet = 24,

	/// <summary>
	/// 6 15 48 Д.Л: Аналитические запросы
	/// </summary>
	ARM = 26,

	/// <summary>
	/// 6 15 51 Д.Л: Информер
	/// </summary>
	Informer = 27,

	/// <summary>
	/// 6 15 54 Деловые коммуникации
	/// </summary>
	Competitive = 28,

	/// <summary>
	/// 6 15 74 Д.Л: Радикальное ограничение доступа к незащищенной файловой системе.
	/// </summary>
	SSTU = 36,

	/// <summary>
	/// 6 15 67 Д.Л:Интеграция с медицинскими информационными системами
	/// </summary>
	MRCHART = 37,

	/// <summary>
	/// 6 15 72 Д.Л: Модуль пакетной рассылки
	/// </summary>
	MTG = 38,

	/// <summary>
	/// 6 15 86 Д.Л:Репликация подразделений
	/// </summary>
	DepRepl = 39,

	/// <summary>
	/// 6 15 89 Д.Л:Лицензия для Редактора МО
	/// </summary>
	EDITORMO = 42,

	/// <summary>
	/// 6 15 108 Есть лицензия DeloWeb.Ие.Как
	/// </summary>
	DeloEnterprise = 58
}

/// <summary>
/// 6 15 9 Лицензионные разрешения системы потокового сканирования 
/// </summary>
public enum StreamScanRight
{
	/// <summary>
	/// 6 15 20 Р: Запуск
	/// </summary>
	Run = 1,

	/// <summary>
	/// 6 15 14 Потоковое сканирование: Расширенный режим работы
	/// </summary>
	Adm = 2,

	/// <summary>
	/// 6 15 21 Р: Печать штрихкода
	/// </summary>
	PrintBarcode = 3
}

/// <summary>
/// Параметры ДЛ и ТОМОДЛЪ: 6 13 11 63
/// </summary>
public static class ParmName
{
	/// <summary>
	/// Значение параметра "Кому разрешено 'Править визы'"
	/// </summary>
	public const string EditVSSelfOnly = "VS_SELF";

	/// <summary>
	/// Разрешен отзыв визы и подписи
	/// 2 2 ПРОЕКТ Визирование
	/// </summary>
	public const string VisaSignProtected = "PRJ_VISA_PROTECTED";

	/// <summary>
	/// Материалы должны быть версионированы
	/// 2 4 СТАДИЯ ПРОЕКТА Материалы должны быть версионированы
	/// </summary>
	public const string PrjStageFileProtected = "PRJ_STAGE_FILE_PROTECTED";

	/// <summary>
	/// Разрешен отзыв визы 
	/// 2 4 СТАДИЯ ПРОЕКТА Разрешен отзыв визы
	/// </summary>
	public const string PrjStageVisaProtected = "PRJ_STAGE_VISA_PROTECTED";

	/// <summary>
	/// Разрешен отзыв подписи 
	/// 2 4 СТАДИЯ ПРОЕКТА Разрешен отзыв подписи
	/// </summary>
	public const string PrjStageSignProtected = "PRJ_STAGE_SIGN_PROTECTED";
}

/// <summary>
/// 6 13 21 Права доступа к объектам БД ДЛ
/// </summary>
[Flags]
public enum REF_FILE_Operation
{
	/// <summary>
	/// 6 13 23 Чтение файла
	/// </summary>
	Read = 0,

	/// <summary>
	/// 6 13 26 Редактирование файла
	/// </summary>
	Edit = 1,

	/// <summary>
	/// ОГИВ - необходимо прикладывать ЭП 
	/// </summary>
	EDSAdd = 2
}
