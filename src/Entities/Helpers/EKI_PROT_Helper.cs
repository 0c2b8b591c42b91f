/*
 * Records an import session. StartSession stores the import file and a placeholder result file,
 * each in its own Changes that is saved at once, and keeps the fixed ISNs of both. LogEvent then
 * adds protocol rows that point to both files into the shared Changes, which is not saved here.
 * StartSession must run before LogEvent, because it creates Changes.
 */
using System;
using System.IO;
using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;
using Briraria.Delo.Model;
using System.Text;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class EKI_PROT_Helper
	{
		public Changes Changes { get; private set; }

		public long ISN_FILE_IMPORT { get; set; }

		public long ISN_FILE_PROT { get; set; }


		public void StartSession(string importFileName)
		{
			Changes = new Changes();
			var fileHelper = new EKI_FILE_Helper { Changes = new Changes() };
			var entity = fileHelper.Create(importFileName, 0);
			fileHelper.SetContent(importFileName);
			fileHelper.Changes.Save();
			// After Save, SequenceMap turns the temporary ISN into the one fixed in the database,
			// and the protocol rows need that fixed value.
			ISN_FILE_IMPORT = fileHelper.Changes.SequenceMap.GetFixed(entity.ISN_FILE);
			fileHelper = new EKI_FILE_Helper { Changes = new Changes() };
			entity = fileHelper.Create("Результат обработки " + Path.GetFileName(importFileName), 1);
			fileHelper.Entity.CONTENTS = Encoding.UTF8.GetBytes("<root>Идет обработка...</root>");
			fileHelper.Changes.Save();
			ISN_FILE_PROT = fileHelper.Changes.SequenceMap.GetFixed(entity.ISN_FILE);
		}

		public EKI_PROT_Entity LogEvent(int resultCode, string resultText, string cadreCode = null, int? cadreKind = null)
		{
			var entity = EntityUpdateHelper.CreateEmpty<EKI_PROT_Entity>();
			entity.ISN_PROT = Changes.CreateTempISN();
			entity.ISN_FILE_IMPORT = ISN_FILE_IMPORT;
			entity.ISN_FILE_PROT = ISN_FILE_PROT;
			entity.PROCESSING_TIME = DateTime.Now;
			entity.RESULT_CODE = resultCode;
			entity.RESULT_TEXT = resultText;
			entity.CADRE_CODE = cadreCode;
			entity.CADRE_KIND = cadreKind;
			Changes.Put(entity);
			return entity;
		}

	}
}
