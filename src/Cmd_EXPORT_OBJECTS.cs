using System;
using System.Collections.Generic;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Класс, который обрабатывает команду Briraria.Delo96.Api/EXPORT_OBJECTS.
    /// </summary>
    internal class Cmd_EXPORT_OBJECTS : IClrCmd
    {
        /// <summary>
        /// Реализация команды выполняется через интерфейс IClrCmd.
        /// Этот метод должен быть описан в проекте БД следующим образом:
        /// <code>
        /// create procedure EOSDEV.EXPORT_OBJECTS(
        ///		@aObjectList [EOSDEV].[tEntityCollection] readonly, 
        ///		@aExportFileContents bit = 0,
        ///		@aAccessibleToWho int = null,
        ///		@aExportDir nvarchar(512) = N'')
        /// as
        /// external name API.Cmd_EXPORT_OBJECTS.Execute
        /// </code>
        /// </summary>
        /// <param name="head">
        /// Соединение с БД, для которой выполняется команда.
        /// В системе может быть открыто только одно соединение 
        /// и именно оно заведомо переедет сюда как <c>head</c>.
        /// </param>
        /// <param name="args">
        /// Аргументы команды. Структура аргументов SP не меняется.
        /// (коды аргументов см. ниже описание CmdArgs)
        /// </param>
        /// <returns>
        /// На момент завершения метода файлы выгрузки обязаны уже быть созданы!
        /// В случае ошибки следует кидать исключение. Если все хорошо -
        /// рекомендуется возвращать 1 - следует делать коммит транзакции 
        /// или ROLLBACK в противном случае.
        /// </returns>
        public int Execute(IHead head, IDictionary<string, object> args)
        {
            // The command only runs on the connection that WorkContext holds as current.
            if (head == null || head != WorkContext.Current.Head)
                throw AppTrace.Err("Метод Cmd_EXPORT_OBJECTS.Execute вызван без открытого текущего соединения с БД.");
            // With an empty object list the loop is skipped and Save still runs.
            List<EntityBaseRef> aObjectList = (List<EntityBaseRef>)args["aObjectList"];
            bool aExportFileContents = (bool)args["aExportFileContents"];
            int? aAccessibleToWho = (int?)args["aAccessibleToWho"];
            string aExportDir = (string)args["aExportDir"];

            // Это еще до добавления к аргументам была только версия v1
            int aExportVersion = 1;
            // Callers that do not pass aExportVersion get version 1, so the older argument set
            // keeps working.
            if (args.ContainsKey("aExportVersion"))
                aExportVersion = (int)args["aExportVersion"];

            Briraria.Delo.XSD.ExportInfo xmlExport = new Briraria.Delo.XSD.ExportInfo();
            xmlExport.Header.ResourceID = 0;
            // The header time is the server's local time.
            xmlExport.Header.Time = DateTime.Now;
            xmlExport.Header.Version = "1.0";

            // The builder must exist before the Sender header is filled, because the EDMS fields
            // are read from builder.DeloOwner.
            ExportBuilder builder = new ExportBuilder(xmlExport, "Export.xml", aExportVersion);
            xmlExport.Header.Sender = new Briraria.Delo.XSD.Sender()
            {
                EDMS = new Briraria.Delo.XSD.EDMS()
                {
                    UID = builder.DeloOwner.SYS_ID,
                    Name = builder.DeloOwner.SYS_NAME,
                    Version = builder.DeloOwner.SYS_VERSION
                }
            };
            
            // With an owner organization, the sender contact is built from it. Otherwise only a
            // short name from DeloOwner.NAME is filled.
            if (builder.OwnerOrganiz != null)
            {
                ORGANIZ_CL_Entity org = builder.OwnerOrganiz;
                xmlExport.Header.Sender.Contact = builder.CreateContact(null, org, org.SpecContact);
            }
            else
                xmlExport.Header.Sender.Contact = new Briraria.Delo.XSD.Contact()
                {
                    Organization = new Briraria.Delo.XSD.Organization()
                    {
                        ShortName = builder.DeloOwner.NAME
                    }
                };

            // AccessibleToWho is set explicitly, to null when absent, before any object is
            // exported.
            if (aAccessibleToWho.HasValue)
                builder.AccessibleToWho = new USER_CL_Ref(aAccessibleToWho.Value).Entity;
            else
                builder.AccessibleToWho = null;

            foreach (EntityBaseRef entity in aObjectList)
            {
                // Only document, resolution and project refs are exported. Any other type throws
                // before Save is reached.
                if (entity is DOC_RC_Ref)
                    builder.Export(((DOC_RC_Ref)entity).Entity);
                else if (entity is RESOLUTION_Ref)
                    builder.Export(((RESOLUTION_Ref)entity).Entity);
                else if (entity is PRJ_RC_Ref)
                    builder.Export(((PRJ_RC_Ref)entity).Entity);
                else
                    throw AppTrace.Err("Метод Cmd_EXPORT_OBJECTS.Execute не поддерживает выгрузку объектов типа '{0}'.", entity.GetType().FullName);
            }

            // File contents are exported only when requested, and always before Save.
            if (aExportFileContents)
                builder.ExportFileContents(aExportDir);
            builder.Save(aExportDir);
                
            // This returns 1 on success; no transaction is opened here.
            return 1;
        }
    }
}
