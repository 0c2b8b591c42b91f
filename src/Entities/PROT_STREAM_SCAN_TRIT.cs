/*
 * Save logic for a PROT_STREAM_SCAN_Entity and its PROT_FILE_SSCAN_List children. When the context
 * asks for rights checks, BeforeSave checks options and rights first. It then fills defaults on
 * insert, validates the required, unchanged and enumerated fields, and finally numbers and checks
 * each child file. FixForeignKeys replaces a temporary ISN_RC with its fixed key before the base
 * class handles the remaining keys.
 */
using System;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities.Helpers;

namespace Briraria.Delo96.Api.Entities;

internal class PROT_STREAM_SCAN_TRIT : Delo96ApiTRIT
{
	private PROT_STREAM_SCAN_Entity ProtStreamScan => (PROT_STREAM_SCAN_Entity)base.Entity;

	/// <summary>
	/// Built as Z followed by ISN_PROT, so ISN_PROT 42 gives Z42.
	/// </summary>
	public override string OrderKey => "Z" + ProtStreamScan.ISN_PROT;

	public PROT_STREAM_SCAN_TRIT(PROT_STREAM_SCAN_Entity entity, PROT_STREAM_SCAN_Entity original)
		: base(entity, original)
	{
	}

	public override void BeforeSave()
	{
		base.BeforeSave();
		if (base.Context.VerifyRights)
		{
			USER_Rights_Helper rights = base.Context.User().Rights;
			// An insert, an update or a change to the file list needs either the bar-code printing
			// option, or the stream-scan option together with the stream-scan run right.
			if ((ProtStreamScan._State == EntityStateEnum.INSERTED || ProtStreamScan._State == EntityStateEnum.MODIFIED || HasChanged(ProtStreamScan.PROT_FILE_SSCAN_List)) && !(rights.HasPrintBarCodeOption || (rights.HasStreamScanOption && rights.HasStreamScanRun)))
			{
				throw LogicTrace.Err("Для выполнения запрошенной операции необходима опция \"Печать штрих - кода\" или \"Поточное сканирование\" с правом \"Сканирование и запись в БД\".");
			}
			// A delete needs both the admin right and the ProtVigruz tech right, checked in that
			// order.
			if (ProtStreamScan._State == EntityStateEnum.DELETED)
			{
				if (!rights.HasAdmin)
				{
					throw LogicTrace.Err("Нет права \"Системный технолог\".");
				}
				if (!rights.HasTechRight(TechRight.ProtVigruz))
				{
					throw LogicTrace.Err("Нет права \"Выгрузка протоколов\".");
				}
			}
		}
		// Defaults fill only the fields the caller has not marked dirty: the lock flag from the
		// user's parameters, CLOSE_PROT as 0, the current user as printer, and the current time.
		if (ProtStreamScan._State == EntityStateEnum.INSERTED)
		{
			if (!ProtStreamScan.IsDirty("LOCK_FLAG"))
			{
				ProtStreamScan.LOCK_FLAG = base.Context.User().Parms.DisableEditingOfAttachedFile;
			}
			if (!ProtStreamScan.IsDirty("CLOSE_PROT"))
			{
				ProtStreamScan.CLOSE_PROT = 0;
			}
			if (!ProtStreamScan.IsDirty("ISN_USER_BARCODE"))
			{
				ProtStreamScan.ISN_USER_BARCODE = base.Context.User().ISN_LCLASSIF;
			}
			if (!ProtStreamScan.IsDirty("DATE_PRINT"))
			{
				ProtStreamScan.DATE_PRINT = DateTime.Now;
			}
		}
		ValidateChildKeys((EntityBase)null, ProtStreamScan, "Основные сведения", "ISN_PROT");
		if (ProtStreamScan.IsState(new EntityStateEnum[2]
		{
			EntityStateEnum.INSERTED,
			EntityStateEnum.MODIFIED
		}))
		{
			// ISN_RC, ISN_USER_BARCODE and DATE_PRINT must be present and must not change from the
			// original; the insert defaults above run first, so a new record can pass these
			// checks.
			ValidateValueNotChanged(ProtStreamScan, "ISN_RC", "Внутренний код РК");
			EntityTRIT.ValidateValueRequired(ProtStreamScan.ISN_RC, "Внутренний код РК", (string)null, new object[0]);
			ValidateValueNotChanged(ProtStreamScan, "ISN_USER_BARCODE", "Внутренний код пользователя, напечатавшего штрих-код");
			EntityTRIT.ValidateValueRequired(ProtStreamScan.ISN_USER_BARCODE, "Внутренний код пользователя, напечатавшего штрих-код", (string)null, new object[0]);
			ValidateValueNotChanged(ProtStreamScan, "DATE_PRINT", "Дата и время печати штрих-кода");
			EntityTRIT.ValidateValueRequired(ProtStreamScan.DATE_PRINT, "Дата и время печати штрих-кода", (string)null, new object[0]);
			EntityTRIT.ValidateValueEnum(ProtStreamScan.LOCK_FLAG, "Признак защиты от редактирования", null, (object)0, (object)1);
			EntityTRIT.ValidateValueEnum(ProtStreamScan.CLOSE_PROT, "Признак закрытия протокольной записи", null, (object)0, (object)1);
		}
		EntityTRIT.AdjustOrdernumNull(ProtStreamScan.PROT_FILE_SSCAN_List, "NUM_PP");
		foreach (PROT_FILE_SSCAN_Entity protFileSscanEntity in ProtStreamScan.PROT_FILE_SSCAN_List)
		{
			ValidateChildKeys((EntityBase)ProtStreamScan, protFileSscanEntity, "Файлы протокола", "ISN_PROT", "ISN_PROT");
			EntityTRIT.ValidateValueRequired(protFileSscanEntity.NUM_PP, "Номер п/п файла в протоколе", "Файлы протокола", new object[0]);
			// STATUS_FILE must be one of 1 through 10, passed as boxed ints from
			// Enumerable.Range(1, 10).
			EntityTRIT.ValidateValueEnum(protFileSscanEntity.STATUS_FILE, "Статус файла", "Файлы протокола", Enumerable.Cast<object>(Enumerable.Range(1, 10)).ToArray());
		}
	}

	public override void FixForeignKeys(EntityBase entity, SequenceMap map)
	{
		// Only ISN_RC on the PROT_STREAM_SCAN entity is remapped here, and only when the map marks
		// it as temporary; the base call handles everything else.
		if (entity is PROT_STREAM_SCAN_Entity && map.IsTemp(entity["ISN_RC"]))
		{
			entity.SetVal("ISN_RC", (object)map.GetFixed(entity["ISN_RC"]));
		}
		base.FixForeignKeys(entity, map);
	}
}
