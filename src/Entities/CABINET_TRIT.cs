/*
 * Enforces save rules for a cabinet record. BeforeSave checks the user's rights when the context
 * asks for it, validates the key and required fields, and keeps the unit code fixed. It also makes
 * sure the cabinet holds a folder of each kind from 1 to 9 before the folders are validated. Save
 * hands cabinets that are not deleted to the base save. Deletions go through the DELETE_CLASSIF
 * command instead, and a refusal becomes an exception that carries the command's answer and text.
 */
using Briraria.Delo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo96.Api.Entities
{
	internal class CABINET_TRIT : Delo96ApiTRIT
	{
		public CABINET_TRIT(CABINET_Entity entity, CABINET_Entity original)
		  : base((EntityBase)entity, (EntityBase)original)
		{
		}

		public CABINET_Entity Cabinet => (CABINET_Entity)base.Entity;

		public CABINET_Entity CabinetOrig => (CABINET_Entity)base.Original;

		public override void BeforeSave()
		{
			base.BeforeSave();
			if (this.Context.VerifyRights)
				this.VerifyRights();
			this.ValidateChildKeys<CABINET_Entity>((EntityBase)null, this.Cabinet, "Основные сведения", "ISN_CABINET", (string[])null);
			EntityTRIT.ValidateValueRequired(this.Cabinet["DUE"], "Внутренний код DUE подразделения", "Основные сведения");
			this.ValidateValueNotChanged((EntityBase)this.Cabinet, "DUE", "Внутренний код DUE подразделения", "Основные сведения");
			EntityTRIT.ValidateValueRequired(this.Cabinet["CABINET_NAME"], "Краткое наименование кабинета", "Основные сведения");
			// This runs after the cabinet's own checks, so folders appended here get the same key
			// validation and defaults as existing ones.
			this.AdjustFOLDER();
			if (!this.Context.VerifyRights)
				return;
			this.VerifyRightsAfterAdjusts();

		}

		private void VerifyRights()
		{
			if (!this.ContextUser.Rights.HasAdmin)
				throw LogicTrace.Err("Нет права \"Системный технолог\".", Array.Empty<object>());
			if (!this.ContextUser.Rights.HasTechRight(TechRight.Cabinets))
				throw LogicTrace.Err("Нет права редактирования справочника \"Кабинеты\".", Array.Empty<object>());
			string itemId;
			// A new cabinet has only its current DUE. For an existing one the stored DUE is
			// checked, so the right is judged by where the record is now, not by an edited value.
			if (this.Cabinet._State == EntityStateEnum.New)
			{
				itemId = (string)this.Cabinet["DUE"];
			}
			else
			{
				itemId = this.CabinetOrig.DUE;
			}
			if (!this.ContextUser.Rights.HasTechRightFor(TechRight.Cabinets, itemId))
				throw LogicTrace.Err("Нет права редактирования данного элемента справочника \"Кабинеты\".", Array.Empty<object>());

		}

		protected void VerifyRightsAfterAdjusts()
		{

		}

		private void AdjustFOLDER()
		{
			int num = 1;
			FOLDER_Entity folderEntity;
			int num1;
			// Walks kinds 1 through 9 and stops at 10. If the list holds kinds 1, 2 and 5, then
			// kinds 3, 4, 6, 7, 8 and 9 are appended. Folders that already share a kind are left
			// as they are.
			while (num != 10)
			{
				folderEntity = (
					from f in this.Cabinet.FOLDER_List
					where f.FOLDER_KIND == num
					select f).FirstOrDefault<FOLDER_Entity>();
				if (folderEntity == null)
				{
					folderEntity = this.Cabinet.AppendChild<FOLDER_Entity>();
					folderEntity.FOLDER_KIND = num;
				}
				num1 = num;
				num = num1 + 1;
			}
			foreach (FOLDER_Entity fOLDERList in this.Cabinet.FOLDER_List)
			{
				this.ValidateChildKeys<FOLDER_Entity>(this.Cabinet, fOLDERList, "Папки кабинета", "ISN_FOLDER", new string[] { "ISN_CABINET" });
				// Every folder, whether old or newly appended, gets a default USER_COUNT of 0.
				EntityTRIT.SetDefaultVal<FOLDER_Entity>(fOLDERList, "USER_COUNT", 0, false);
			}

		}

		public override void Save()
		{
			if (this.Cabinet._State != EntityStateEnum.Deleted)
			{
				base.Save();
				return;
			}
			CmdArguments cmdArgument = new CmdArguments(Array.Empty<object>());
			((Dictionary<string, object>)cmdArgument).Add("aTable", "CABINET");
			((Dictionary<string, object>)cmdArgument).Add("aIsn_Node", this.Cabinet.ISN_CABINET.ToString());
			((Dictionary<string, object>)cmdArgument).Add("aDirect", "ISN,SD,MSG");
			((Dictionary<string, object>)cmdArgument).Add("aAnswer", null);
			((Dictionary<string, object>)cmdArgument).Add("aText", null);
			WorkContext.Current.Head.Execute("DELETE_CLASSIF", (IDictionary<string, object>)cmdArgument);
			// An answer without "del_abort" counts as success. Otherwise the exception's Data
			// holds ErrorKind, Answer and Text for the caller.
			if (((string)((Dictionary<string, object>)cmdArgument)["aAnswer"]).IndexOf("del_abort") <= -1)
				return;
			Exception exception = LogicTrace.Err("Кабинет не может быть удалён.", Array.Empty<object>());
			exception.Data.Add((object)"ErrorKind", (object)"DeleteClassif");
			exception.Data.Add((object)"Answer", (object)(string)((Dictionary<string, object>)cmdArgument)["aAnswer"]);
			exception.Data.Add((object)"Text", (object)(string)((Dictionary<string, object>)cmdArgument)["aText"]);
			throw exception;

		}
	}
}
