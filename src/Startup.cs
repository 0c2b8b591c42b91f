/*
 * Runs once at startup to configure the API. It loads command description fragments and the search
 * criteria dictionary from embedded resources, then registers this assembly's entities, their
 * searchable columns and default sort orders. It also hooks a post-change action that sends
 * changed CITIZEN and CONTACT records to the search index, and registers the DAPI reference and
 * PAPI property resolvers.
 */
using System;
using System.Linq;
using System.Reflection;
using Briraria.Delo.Common;
using Briraria.Delo.DB;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.SearchEngine.Dictionary;
using Briraria.Delo.Abstractions.DI;
using Briraria.Platform.AppCache;
using Briraria.Platform.Search.Indexer.Services.Components;
using Briraria.Delo.Platform.Storage.Model;
using Microsoft.Extensions.DependencyInjection;

namespace Briraria.Delo96.Api {
	public class Startup {
		public static void Init() {
		// The shared command dictionary is addressed by an assembly-qualified resource name, so it
		// comes from the common library rather than from this assembly. It is loaded before this
		// assembly's own fragments.
		Briraria.Delo.DB.CmdDescManager.LoadFragmentRes("Briraria.Delo.Dictionary.Cmd.xml, Briraria.Delo.Common", "default", new string[] { "defsimple" });

		Assembly assembly = typeof(FacadeSpecificDelo).Assembly;
			CmdDescManager.LoadFragmentRes(assembly, "Dictionary.Cmd.xml", "default", new string[] { "defsimple" });
			CmdDescManager.LoadFragmentRes(assembly, "Dictionary.EapiCmd.xml", "default", new string[] { "defsimple" });
			CmdDescManager.LoadFragmentRes(assembly, "Dictionary.EapiUpdateCmd.xml", "default", new string[] { "defsimple" });
			// The procedure and ActiveDb fragments go only to "default", and SimpleDb goes only to
			// "defsimple". The fragments above go to both.
			CmdDescManager.LoadFragmentRes(assembly, "Dictionary.EapiProcCmd.xml", "default");
			CmdDescManager.LoadFragmentRes(assembly, "Dictionary.ActiveDbCmd.xml", "default");
			CmdDescManager.LoadFragmentRes(assembly, "Dictionary.SimpleDbCmd.xml", "defsimple");

			// The same dictionary resource is read again below by RegisterColums.
			CriteriesManager.LoadFragmentRes(assembly, "Dictionary.briraria_delo_dict.v2.xml", "default");

			//регистрация федеральных сущностей 
			EntitiesFactory.RegisterAll(assembly);

			//загрузка способов получения колонок для формирования сложного поиска
			EntitiesFactory.RegisterColums(assembly, "Dictionary.briraria_delo_dict.v2.xml");

			// Сортировка по умолчанию для некоторых таблиц
			EntitiesFactory.RegisterDefaultOrderBy(typeof(FORWARD_Entity), "SEND_DATE|ISN_FORWARD");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(JOURNAL_Entity), "SEND_DATE|ISN_JOURNAL");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(REF_FILE_EDS_Entity), "SIGNING_DATE|ISN_REF_FILE_EDS");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(PRJ_VERSION_Entity), "PRJ_VERSION");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(REPLY_Entity), "ORDER_EXEC");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(REMINDER_Entity), "READ_DATE|ISN_REMINDER");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(USERCARD_Entity), "HOME_CARD DESC|DUE");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(USER_CABINET_Entity), "HOME_CABINET DESC|ISN_CABINET");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(USER_PARMS_Entity), "PARM_NAME");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(USER_TECH_Entity), "DUE");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(USER_AUDIT_Entity), "EVENT_DATE|ISN_EVENT");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(BANK_RECVISIT_Entity), "CLASSIF_NAME|ISN_BANK_RECV");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(AR_DESCRIPT_Entity), "TAB_ORDER");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(SRCH_REQ_DESC_Entity), "TAB_ORDER");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(SEND_PACKAGE_Entity), "ORDER_NUM");
			EntitiesFactory.RegisterDefaultOrderBy(typeof(PACK_ITEMS_Entity), "ORDER_NUM");

			// The handler is keyed by this assembly's full name and receives the context and the
			// changed entities.
			PostChangeActions.Register(assembly.FullName,
				async (ctx, ents) =>
				{
					try
					{
						// A scope is created per call, so scoped services such as the index pusher
						// are disposed when the handler ends.
						using var scope = StaticServiceProvider.ServiceProvider.CreateScope();
						var svc = scope.ServiceProvider.GetService<IPushObjectToIndexService>();
						{	// Реагируем на изменениия в CITIZEN
							// Only references with a positive ISN_CITIZEN are kept. Distinct makes
							// each id pushed once even if several changed entities point at it.
							// The ids are boxed to object for TryPushAsync.
							var citIds = ents.OfType<CITIZEN_Ref>()
								.Where(r => r.ISN_CITIZEN > 0)
								.Select(r => (object)r.ISN_CITIZEN).Distinct().ToArray();

							// The cached database model is fetched only when there is something to
							// push.
							if (citIds.Length > 0)
							{
								var cachingSvc = StaticServiceProvider.GetService<DbModelCachingService<IDataContext>>();
								var dbModel = await cachingSvc.GetOrAddAsync();
								// The table interface is looked up by name in the cached model,
								// and the ids are pushed against it.
								var tableType = dbModel.GetTableInterfaceByName("CITIZEN");
								await svc.TryPushAsync(tableType, citIds);
							}
						}

						{	// Реагируем на изменениия в CONTACT
							// This is the same flow as the CITIZEN block, for CONTACT references.
							var cntIds = ents.OfType<CONTACT_Ref>()
								.Where(r => r.ISN_CONTACT > 0)
								.Select(r => (object)r.ISN_CONTACT).Distinct().ToArray();

							if (cntIds.Length > 0)
							{
								var cachingSvc = StaticServiceProvider.GetService<DbModelCachingService<IDataContext>>();
								var dbModel = await cachingSvc.GetOrAddAsync();
								var tableType = dbModel.GetTableInterfaceByName("CONTACT");
								await svc.TryPushAsync(tableType, cntIds);
							}
						}

					}
					catch (Exception e)
					{
						// Any failure is logged as a warning with just the message and does not
						// propagate out of the handler.
						AppTrace.Warn("При регистрации изменений для Elastic произошла ошибка: {0}", e.Message);
					}
				});

			// DAPI (если она используется)
			// Определения отображения ссылок для DAPI
			PapiHeadResover.RegisterDapiRefs(PapiHeadResovers.GetDapiRefs());

			// DAPI (если она используется)
			// Определения свойств для PAPI
			PapiHeadResover.RegisterPapies(PapiHeadResovers.GetPapies());
		}
	}
}
