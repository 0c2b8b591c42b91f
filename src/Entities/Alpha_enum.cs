using System;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using Briraria.Delo.Platform.Storage.Model;
using Briraria.Platform.Identity;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities;
/// <summary>
/// The values are stored codes, not a sequence: 5 and 6 are unused, and DOSSIER is 1082.
/// </summary>
[Serializable]
public enum KIND_DOC
{
	INP = 1,
	LET = 2,
	OUT = 3,
	RES = 4,
	PRJ = 7,
	/// <summary>
	/// Far outside the range of the other kinds, so code that expects small kind values must not
	/// assume a dense range.
	/// </summary>
	DOSSIER = 1082, //KIND_DOC_dossier

	// The same stored codes under the names other callers give them.
	Incoming = INP, RC = INP, DocRC = INP,
	// DOG and DOC_FROM_OWN, with RC and PRJ, are the kinds a project's link accepts
	// (PRJ_RC_TRIT.Validate_REF_LINK): a linked card is internal, outgoing or incoming.
	DOC = LET, INT = LET, File = LET, EMail = LET, DOG = LET,
	Outgoing = OUT, BufEIO = OUT, DOC_FROM_OWN = OUT,
	RESOLUTION = RES, DIARY = RES, Personal = RES,
	PROJECT = PRJ,
	// Codes of the other owners of files and links.
	USERAUDIT = 587,
	TEMP_RC = 701, TEMP = TEMP_RC, DOC_TEMP_RC = TEMP_RC,
	BUF_EMAIL = 702,
	MEETING = 750,
	REF_FILE_VERSION = 798,
}

/// <summary>
/// Вид события в таблице SEV_EVENT
/// </summary>
public enum SevEventIsn : long
{
	/// <summary>
	/// Отправка СЭВ-сообщения
	/// </summary>
	Send = 1,

	/// <summary>
	/// Ошибка отправки СЭВ-сообщения 
	/// </summary>
	SendErr = 2,

	/// <summary>
	/// Получено СЭВ-сообщение 
	/// </summary>
	Reception = 3,

	/// <summary>
	/// Получено извещение о невозможности доставки
	/// </summary>
	Failure = 4,

	/// <summary>
	/// Получено извещение о доставке
	/// </summary>
	ReportReception = 5,

	/// <summary>
	/// Сообщение поставлено в очередь на передачу на СЭВ-шлюз
	/// </summary>
	MessagePrepareToSend = 6,

	/// <summary>
	/// Сообщение передано на СЭВ-шлюз
	/// </summary>
	MessageSended = 7,

	/// <summary>
	/// Получена ошибка передачи сообщения на СЭВ-шлюз. Дальнейшие действия с сообщением невозможны
	/// </summary>
	MessageSendError = 8,

	/// <summary>
	/// Получена ошибка передачи сообщения на СЭВ-шлюз. Будут произведены повторные попытки отправки сообщения, позже
	/// </summary>
	MessageSendTempError = 9,


#region События СЭД

	/// <summary>
	/// Регистрация
	/// </summary>
	Registration = 100,

	/// <summary>
	/// Рассмотрение
	/// </summary>
	Consideration = 101,

	/// <summary>
	/// Отработка
	/// </summary>
	ExecutorReport = 102,

	/// <summary>
	/// Переадресация
	/// </summary>
	Forwarding = 103,

	/// <summary>
	/// Ответ
	/// </summary>
	Answer = 104,

	/// <summary>
	/// Нарочная доставка входящего документа
	/// </summary>
	Redirection = 105,

	/// <summary>
	/// Нарочная доставка исходящего документа
	/// </summary>
	Direction = 106,

	/// <summary>
	/// Визирование
	/// </summary>
	Visa = 107,

	/// <summary>
	/// Подписание
	/// </summary>
	Sign = 108,

	/// <summary>
	/// Редактирование карточки
	/// </summary>
	Editing = 109,

	/// <summary>
	/// Регистрация проекта
	/// </summary>
	ProjectRegistration = 111,

#endregion
}

/// <summary>
/// Состояния БЙЛ
/// </summary>
public enum WF_LIBRARY_STATE
{
	/// <summary>
	/// В БЙЛ есть процессы, не требующие обновления, а также неактивные процессы (процессы без версии). Запуск и обновление процессов БЙЛ в этом случае невозможно.
	/// </summary>
	None = 0x00,

	/// <summary>
	/// Начато обновление процессов БЙЛ. 
	/// </summary>
	Upgrading = 0x01,

	/// <summary>
	/// Запущено удаление БЙЛ, поэтому выполнение операций с процессами БЙЛ невозможно.
	/// </summary>
	Deleting = 0x02
}

/// <summary>
/// 9 14 360 Операции:№ трассы + Вид события - вошедшие в связку REF_TRACE
/// формируются на основании 9 14 355 Вид события (WF_TRACE_TYPE_ID)
/// </summary>
public enum EVNT_QUEUE_KIND
{
	/// <summary>
	/// 9 14 354 Создание  - CREATE
	/// </summary>
	Create = 1,
	/// <summary>
	/// 9 14 353 Перечень измененных полей  - CHANGE
	/// </summary>
	Change = 2,
	/// <summary>
	/// 9 14 359 Просмотр (сохраняется информация об одном из 20-ти последних просмотров) - VIEW
	/// </summary>
	View = 3
}

/// <summary>
/// Stored audit codes; renumbering them changes the meaning of existing records.
/// </summary>
public enum UserAuditEventKindEnum
{
	LOGICAL_DELETE = 1,             //Пометка пользователя на удаление
	LOGICAL_UNDELETE = 2,           //Возврат в работу удаленного пользователя
	USER_CREATE = 3,                //Создание пользователя
	USER_LOGIN_CHANGE = 4,          //Изменение логина
	USER_DELO_CHANGE = 5,           //Изменение свойств пользователя
	USER_STREAM_SCAN_CHANGE = 6,    //Изменение свойств пользователя потокового сканирования
	USER_ARCHIVE_CHANGE = 7,   //Изменение свойств пользователя в сущности Архив
	/// <summary>
	/// Carries no description, unlike the other members.
	/// </summary>
	PHYSICAL_DELETE = 8,
}
