/*
 * Adjusts, for certain entity types, which properties the base metadata registrator reports as
 * relations and as primitive columns, and publishes a set of named service operations with typed
 * parameters. For the AR_*_VALUE entities, fixed columns are hidden and replaced by dynamic
 * properties built from AR_DESCRIPT rows, selected by an owner code. GetServiceOperations lazily
 * yields stubs, each pairing a name with a lambda that receives a context and an args array
 * ordered like its declared key/type pairs. Init registers this registrator, the ExtProt builder
 * and the search context criteria callback.
 */
using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.App;
using Briraria.Delo.Common;
using Briraria.Delo.ExtProt;
using Briraria.Delo.Model;
using Briraria.Delo.Utils;

using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.ServiceOperations;
using Briraria.Platform.AppCache;
using Briraria.Platform.Fdulz.Abstractions.Model;
using Briraria.Platform.Logging;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;



namespace Briraria.Delo96.Api
{
    /// <summary>
    /// Регистрация типов сущностей.
    /// </summary>
    public class MetadataRegistrator : Briraria.Delo.Model.MetadataRegistrator
    {
        /// <summary>
        /// Свойства навигации.
        /// </summary>
        /// <param name="entityType">Тип объекта.</param>
        /// <returns>Перечень свойств.</returns>
        public override IEnumerable<PropertyInfo> RelationProperties(Type entityType)
        {
            // The base navigation list is kept as is; only ORGANIZ_CL_Entity additionally exposes
            // SpecContact, and Union drops it if the base list already contains it.
            var result = base.RelationProperties(entityType);
            if (entityType == typeof(ORGANIZ_CL_Entity))
                return result.Union(new[] { entityType.GetProperty("SpecContact") });

            return result;
        }

        /// <summary>
        /// Примитивные свойства.
        /// </summary>
        /// <param name="entityType">Тип сущности.</param>
        /// <returns>Перечень свойств.</returns>
        public override IEnumerable<PropertyInfo> PrimitiveProperties(Type entityType)
        {
            // Materialized once, so each branch below filters an array instead of re-running the
            // base enumeration.
            var result = base.PrimitiveProperties(entityType).ToArray();
            // RC and PRJ value entities share owner code "R": their RC_KIND, REAL_ISN_RC and
            // REAL_ISN_PRJ columns are hidden and the AR_DESCRIPT-defined properties are appended
            // instead.
            if (entityType == typeof(AR_RC_VALUE_Entity) || entityType == typeof(AR_PRJ_VALUE_Entity))
                return result.Where(p => p.Name != "RC_KIND" && p.Name != "REAL_ISN_RC" && p.Name != "REAL_ISN_PRJ").Union(FromArDescript("R"));
            // Rubric values hide REAL_ISN_REF_RUBRIC and take the descriptor properties of owner
            // "T".
            if (entityType == typeof(AR_RUBRIC_VALUE_Entity))
                return result.AsEnumerable().Where(p => p.Name != "REAL_ISN_REF_RUBRIC").Union(FromArDescript("T"));
            // Organization values hide REAL_ISN_NODE and take owner "O" descriptors.
            if (entityType == typeof(AR_ORGANIZ_VALUE_Entity))
                return result.AsEnumerable().Where(p => p.Name != "REAL_ISN_NODE").Union(FromArDescript("O"));
            // Citizen values hide REAL_ISN_CITIZEN and take owner "C" descriptors.
            if (entityType == typeof(AR_CITIZEN_VALUE_Entity))
                return result.AsEnumerable().Where(p => p.Name != "REAL_ISN_CITIZEN").Union(FromArDescript("C"));

            // UPD_DATE is added alongside _more_json, a string property built with
            // CustomPropertyInfo rather than read from the class.
            if (entityType == typeof(REF_FILE_Entity))
                return result.Union(new PropertyInfo[] { entityType.GetProperty("UPD_DATE"), new CustomPropertyInfo("_more_json", typeof(string)) });
            if (entityType == typeof(REF_FILE_EDS_Entity))
                return result.Union(new PropertyInfo[] { new CustomPropertyInfo("_more_json", typeof(string)) });

            // Resolutions additionally expose ISN_REPEAT_RES and INS_WHO as primitive columns.
            if (entityType == typeof(RESOLUTION_Entity))
                return result.Union(new PropertyInfo[] { entityType.GetProperty("ISN_REPEAT_RES"), entityType.GetProperty("INS_WHO") });

            if (entityType == typeof(READ_PROT_Entity))
                return result.Union(new PropertyInfo[] { entityType.GetProperty("TIME_STAMP") });

            // SID is removed from the primitive list of sessions; any type not matched above gets
            // the base list unchanged.
            if (entityType == typeof(WAPI_SESSION_Entity))
                return result.AsEnumerable().Where(p => p.Name != "SID");

            return result;
        }

        /// <summary>
        /// Основной код.
        /// </summary>
        /// <param name="filt">Фильтр.</param>
        /// <returns>Перечень свойств.</returns>
        private IEnumerable<PropertyInfo> FromArDescript(string filt)
        {
            // Being an iterator, this body runs only when the caller enumerates the result, for
            // example through the Union above. If there is no session head at that point, a
            // temporary one is opened for the query and dropped afterwards. An existing session is
            // reused and left open.
            var opensSession = WorkContext.Current.Head == null;
            if (opensSession)
                Facade.Open(string.Empty);

            // All AR_DESCRIPT rows are requested; the OWNER filter is applied to the returned list
            // after the temporary session is dropped.
            var list = EntityHelper.Search(new Query<AR_DESCRIPT_Entity>());

            if (opensSession)
                WorkContext.DropCurrent();

            // Each matching row becomes a property named API_NAME of type AR_TYPE; if no row
            // matches, the entity just loses its hidden columns.
            foreach (var r in list.Where(r => r.OWNER == filt))
                yield return new CustomPropertyInfo(r.API_NAME, r.AR_TYPE);
        }

        /// <summary>
        /// Список регистрации методов API.
        /// </summary>
        /// <returns>Операции API.</returns>
        public override IEnumerable<ServiceOperationStub> GetServiceOperations()
        {
            // POST operation; args[0..2] arrive in the declared order FILES, SIGNATURES, MODE and
            // are passed on as strings.
            yield return new ServiceOperationStub<string>("UploadFromFdulz", (context, args) => UploadTempFile.UploadFromFdulz(context, (string)args[0], (string)args[1], (string)args[2]),
                new KeyValuePair<string, Type>("FILES", typeof(string)),
                new KeyValuePair<string, Type>("SIGNATURES", typeof(string)),
                new KeyValuePair<string, Type>("MODE", typeof(string))
            )
            { Method = "POST" }; ; ;

            // The file operations are yielded in between, so they appear in the list in this
            // position.
            foreach (var s in FileOperations.Registration())
                yield return s;

            yield return new ServiceOperationStub<DOC_RC_Entity>
                ("API_Build_DOC_RC",
                    (context, args) =>
                    {
                        // args[0] is the JSON form of RegParams; its DUE_DOCGROUP and the card_id
                        // in args[1] are checked with CanRegister before anything is built, and a
                        // failed check throws.
                        var reg = JsonConverter.Deserialize<DOC_RC_Builder.RegParams>((string)args[0]);
                        var docgroup = reg.DUE_DOCGROUP;
                        var department = (string)args[1];

                        var helper = new DOC_RC_Helper(context, null);
                        if (!helper.CanRegister(new DOCGROUP_CL_Ref(docgroup), new DEPARTMENT_Ref(department)))
                            throw LogicTrace.Err("Нет прав регистрировать РК данной группы в данной картотеке.");

                        return DOC_RC_Builder.Create(context, reg);
                    },
                    new KeyValuePair<string, Type>("regParams", typeof(string)),
                    new KeyValuePair<string, Type>("card_id", typeof(string)));

            yield return new ServiceOperationStub<PRJ_RC_Entity>
                ("API_Build_PRJ_RC",
                    (context, args) =>
                    {
                        var reg = JsonConverter.Deserialize<PRJ_RC_Builder.RegParams>((string)args[0]);
                        // The document group must exist and have PRJ_NUM_FLAG equal to 1; a
                        // missing group fails the same check as an unflagged one.
                        var docgroup = new DOCGROUP_CL_Ref(reg.DUE_DOCGROUP).Entity;

                        if (docgroup == null || docgroup.PRJ_NUM_FLAG != 1)
                            throw LogicTrace.Err("Значение поля \"Группа документов\" должно указывать на запись с отмеченным флагом \"Проекты документов\".");

                        // The rights check uses the DUE of the loaded group, so it runs only after
                        // the group has passed the flag check.
                        if (!context.User().Rights.HasAddProjectForDocgroup(docgroup.DUE))
                            throw LogicTrace.Err("Нет права \"Создание РКПД\" для данной группы документов.");

                        return PRJ_RC_Builder.Create(context, reg, null);
                    },
                    new KeyValuePair<string, Type>("regParams", typeof(string)));

            yield return new ServiceOperationStub<decimal>("EvntFirst",
                (context, args) =>
                {
                    // Runs on the current session head rather than on the passed context; a null
                    // or DBNull result becomes 0, so an empty event table reads as 0.
                    var res = WorkContext.Current.Head.FetchScalar(@"first_ISL_EVENT");
                    return (res != null) && (res != DBNull.Value) ? Convert.ToDecimal(res) : 0M;
                });

            yield return new ServiceOperationStub<decimal>("EvntLast",
                (context, args) =>
                {
                    var res = WorkContext.Current.Head.FetchScalar("last_ISL_EVENT");
                    return (res != null) && (res != DBNull.Value) ? Convert.ToDecimal(res) : 0M;
                });

            // Returns 1 when the finder gives a non-empty string for the name, and 0 for null or
            // empty.
            yield return new ServiceOperationStub<int>("DirectoryUserFind",
                (context, args) => (string.IsNullOrEmpty(DirectoryUserFinder.Find((string)args[0]))) ? 0 : 1,
                new KeyValuePair<string, Type>("name", typeof(string)));

            yield return new ServiceOperationStub<string>("ClearCache", (context, args) =>
            {
                // The context is used only to decide success: the "$ALL" key is written with a
                // null value for one minute into the cache of WorkContext.Current, and the call
                // returns "ok" or a message that no WorkContext is set.
                var ctx = context as Briraria.Delo.Common.WorkContext ?? Briraria.Delo.Common.WorkContext.Current;
                if (ctx != null)
                {
                    Briraria.Delo.Common.WorkContext.Current.Cache.Insert("$ALL", null, TimeSpan.FromMinutes(1));
                    return "ok";
                }
                return "Не определён WorkContext";
            });

            yield return new ServiceOperationStub<Tuple<string, EVNT_FEED_Entity, DateTime>>("CacheHistory",
                (context, args) =>
                {
                    // Newest entries come first after Reverse. Item2 is cast with "as", so
                    // non-feed items become null. If History returns null, the whole chain
                    // short-circuits and null is returned.
                    var res = Briraria.Delo.Common.Pulse.History()?.Reverse()
                        .Select(e => new Tuple<string, EVNT_FEED_Entity, DateTime>(e.Item1, e.Item2 as EVNT_FEED_Entity, e.Item3))
                        .ToArray();
                    return res;
                });

            yield return new ServiceOperationStub<Tuple<string, object, DateTime>>("CacheStates",
                (context, args) =>
                {
                    // A null state is replaced by an empty list, so the caller always gets an
                    // array.
                    var res = Briraria.Delo.Common.Pulse.State() ?? new List<Tuple<string, object, DateTime>>(0);
                    return res.ToArray();
                });

            yield return new ServiceOperationStub<int>("ExtProtVerifyEDS", (context, args) =>
            {
                // Without ExtProt, nothing is done and 0 is returned.
                if (context.ExtProt != null)
                {
                    var isn = (long)args[0];
                    var error = (string)args[1];

                    try
                    {
                        var entity = EntityHelper.Load(new REF_FILE_EDS_Ref(isn));
                        // -1 signals that no REF_FILE_EDS record exists for the given isn.
                        if (entity == null)
                            return -1;

                        var buffer = new ExtProtBuffer();
                        buffer.Add(entity, Briraria.Delo.Abstractions.ExtProt.ExtProtOperation.Create);

                        // A non-empty error text is wrapped in an Exception and written with the
                        // Create entry; an empty one writes it with no error.
                        var ex = string.IsNullOrEmpty(error) ? null : new Exception(error);

                        buffer.Write(context.ExtProt, ex);
                    }
                    catch (Exception)
                    {
                        // Any failure while loading or writing is logged with the isn and
                        // swallowed, so the call still returns 0.
                        AppTrace.Info("проверка не сохраненной эп {0}", isn);
                    }

                }
                return 0;
            },
            new KeyValuePair<string, Type>("isn_ref_file_eds", typeof(long)),
            new KeyValuePair<string, Type>("error", typeof(string))
            )
            { Method = "POST" };

            yield return new ServiceOperationStub<int>("ExtProtCreateEds", (context, args) =>
            {
                if (context.ExtProt != null)
                {
                    var isn = (long)args[0];
                    var error = (string)args[1];
                }
                return 0;
            },
            new KeyValuePair<string, Type>("isn_ref_file_eds", typeof(long)),
            new KeyValuePair<string, Type>("error", typeof(string))
            )
            { Method = "POST" };
  
            yield return new ServiceOperationStub<string>("ClassifChangeWeight", (context, args) =>
            {
                // Null becomes empty and the type is upper-cased, so "citizen" is matched as
                // "CITIZEN".
                var type = ((string)args[0] ?? string.Empty).ToUpper();

                var rights = context.User().Rights;

                // Admins may change any type; otherwise ORGANIZ_CL requires the organization edit
                // right and CITIZEN the citizen edit right, and every other type throws.
                if (!(rights.HasAdmin || 
                    (type == "ORGANIZ_CL" && rights.HasEditOrganization) ||
                    (type == "CITIZEN" && rights.HasEditCitizen)))
                    throw AppTrace.Err("Не хватает прав для изменения веса");

                // swapMode is the nullable fifth argument: null is passed on as true, otherwise
                // only 1 means true. The up argument likewise means true only for 1.
                if (args[4] == null)
                    ClassifHelper.ChangeWeight(type, (string)args[1], ((int)args[2] == 1), (string)args[3], true);
                else
                    ClassifHelper.ChangeWeight(type, (string)args[1], ((int)args[2] == 1), (string)args[3], (int)args[4] == 1);
                return string.Empty;
            }
            , new KeyValuePair<string, Type>("type", typeof(string))
            , new KeyValuePair<string, Type>("list", typeof(string))
            , new KeyValuePair<string, Type>("up", typeof(int))
            , new KeyValuePair<string, Type>("point", typeof(string))
            , new KeyValuePair<string, Type>("swapMode", typeof(int?))
            );

            yield return new ServiceOperationStub<int>("EXISTS_LIB_FILELINK", (context, args) =>
            {
                var isn_library = (long)args[0];
                // TotalRecords mode is used for counting; the result is 1 if at least one
                // LIB_FILELINK row has this ISN_LIBRARY, else 0.
                var q = new Briraria.Delo.Common.Query<LIB_FILELINK_Entity>(LoadMode.TotalRecords);
                q.SetCriterion(e => e.ISN_LIBRARY, isn_library);

                EntityHelper.Search(q);
                return q.SA.TotalRecords > 0 ? 1 : 0;
            }
            , new KeyValuePair<string, Type>("isn_libarary", typeof(long))
            );

            yield return new ServiceOperationStub<PRJ_RC_Entity>
                ("Build_PRJ_Copy",
                    (context, args) =>
                    {
                        // Same RegParams JSON as API_Build_PRJ_RC, handed straight to
                        // CreatePrjCopy.
                        var reg = JsonConverter.Deserialize<PRJ_RC_Builder.RegParams>((string)args[0]);
                        return PRJ_RC_Builder.CreatePrjCopy(context, reg);
                    }
                    , new KeyValuePair<string, Type>("regParams", typeof(string))
                );
        }

        /// <summary>
        /// Глобальная инициализация API.
        /// </summary>
        public static void Init()
        {
            // Registers a new instance of this class with MetaDataRegistrators, the ExtProt
            // builder with ExtProtBuffer, and Srch_Helper.SetContextCriteria as the
            // SearchArguments context criteria callback.
            MetaDataRegistrators.AddMetadataRegistrator(new MetadataRegistrator());
            ExtProtBuffer.Register(new ExtProtBuilder());
            SearchArguments.SetContextCriteria = Briraria.Delo96.Api.Entities.Helpers.Srch_Helper.SetContextCriteria;
        }
    }
}
