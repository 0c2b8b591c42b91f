using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Briraria.Delo.Wapi
{
    /// <summary>
    /// Автоматизация механизма EntityCache - сравнение объектов кэша со списком объектов, измененных в последнее время
    /// </summary>
    [Obsolete("Перейти на TableInvalidator")]
    public class EntityCache_EvtFeedFilter : IEvtFeedFilter
    {
        /// <summary>
        /// For timings and logging
        /// </summary>
        public string TraceKey { get; private set; }

        /// <summary>
        /// KIND_OBJECT_... for databased objects
        /// </summary>
        public int[] ObjKinds { get; private set; }

        /// <summary>
        /// Only Change should be selected
        /// </summary>
        public EVNT_QUEUE_KIND[] EventKinds { get; private set; }

        /// <summary>
        /// Если какие-то флаги совпали - чистим кэш целиком
        /// </summary>
        public string[] Flags { get; private set; }

        /// <summary>We are not interested in Docgroups at all</summary>
        public string[] Docgroups { get; private set; }

        /// <summary>
        /// Whether or not method OnInit must be called before processing messages
        /// </summary>
        public bool NeedInitialization { get; private set; }

        private IMemCache Cache;

        private bool IsStopped;

        public EntityCache_EvtFeedFilter()
        {
            this.EventKinds = new EVNT_QUEUE_KIND[] { EVNT_QUEUE_KIND.Change };
            this.ObjKinds = new int[0];
            this.Flags = new string[0];
            this.Docgroups = new string[0];
            this.TraceKey = this.GetType().Name;
            this.NeedInitialization = true;
            this.IsStopped = false;
        }


        /// <summary>
        /// Таблица соответствия Id объектов из статьи и isn объектов в БД
        /// </summary>
        Dictionary<int, string> _brirariaObjectMap = null;

        /// <summary>
        /// Initialize method for InitBrirariaObjectMap
        /// </summary>
        private void InitBrirariaObjectMap()
        {
            if (this._brirariaObjectMap == null)
            {
                this._brirariaObjectMap = new Dictionary<int, string>();
                // Loaded once: the map of object kind numbers to entity names is not reloaded by a
                // later OnInit.
                WorkContext.Current.Head.Fill("briraria_objects_map", (rdr, names) =>
                {
                    while (rdr.Read())
                    {
                        this._brirariaObjectMap.Add(Convert.ToInt32(rdr.GetValue(0)), rdr.GetString(1));
                    }
                });
            }
        }

        static int KIND_OBJECT_SYSTEM_EVNT = 746;
        const int KIND_OBJECT_USER_CL = 125;
        static int KIND_OBJECT_DELO_OWNER = 520;
        static int KIND_OBJECT_SEV_ASSOCIATION = 682;

        int[] MapNameToObjectIsn(string name)
        {
            return this._brirariaObjectMap.Where(kv => kv.Value == name).Select(kv => kv.Key).ToArray();
        }

        string MapObjectIsnToName(int isn)
        {
            // Throws for a kind that is not in the map.
            return this._brirariaObjectMap[isn];
        }

        void ClearCache()
        {
            if (this.Cache != null)
            {
                this.Cache.ClearAll();
            }
        }

        EntityBaseRef MakeEntityRefFromEvent(Briraria.Delo96.Api.Entities.EVNT_FEED_Entity arg)
        {
            // "ISN#-99" is the event for the current user's settings, which is turned into the
            // SYS_PARMS reference.
            if (arg.KIND_OBJECT == KIND_OBJECT_USER_CL && arg.OBJECT_ID == "ISN#-99")
            {
                // USER_PARMS for CURRENT USER
                // Clearing all cache since it depends on CURRENT USER. The other variant is to reset combo caches
                // only and this part would contain code to drop particular cache entry for SYS_PARMS
                return new SYS_PARMS_Ref();
            }
            else if (arg.KIND_OBJECT == KIND_OBJECT_SYSTEM_EVNT && arg.FLAGS.Contains("MODE_WITHOUT_EVNT"))
            {
                // If any mode was added - cache should be cleared for avoiding substituting of the original data
                ClearCache();
                return new SYS_PARMS_Ref();
            }
            else if (arg.KIND_OBJECT == KIND_OBJECT_DELO_OWNER)
            {
                // Tht cache for DELO_OWNER shoud be reset
                return new DELO_OWNER_Ref();                
            }
            else if (arg.KIND_OBJECT == KIND_OBJECT_SEV_ASSOCIATION)
            {
                // The cache for SEV_ASSOCIATION_Entity's should rebuilded on awakening
                string entityType = string.IsNullOrEmpty(arg.DATA_S1) ? "ORGANIZ_CL" : arg.DATA_S1;
                return new SEV_ASSOCIATION_Ref(arg.OBJECT_ID, entityType);
            }


            var entityName = MapObjectIsnToName(arg.KIND_OBJECT);
            // Ids of the form "ISN#<n>" become a numeric key, e.g. "ISN#42" gives 42; any other id
            // is used as a string key.
            object entityPk = arg.OBJECT_ID.StartsWith("ISN#")
                ? (object)Int64.Parse(arg.OBJECT_ID.Substring(4))
                : (object)arg.OBJECT_ID
                ;

            var ref_ = EntityHelper.RefFromPK(EntitiesFactory.GetEntityType(entityName), entityPk);

            return ref_;
        }




        /// <summary>
        /// Инициализация: обновляем таблицу соответствия ID и ISN, определяем отслеживаемые виды объектов и очищаем кэш
        /// </summary>
        public void OnInit()
        {
            Pulse.MarkState("EntityCache", "InitFeedFilter");
            // The flag is cleared first; if an exception follows, it is set again only through
            // OnError.
            this.NeedInitialization = false;
            this.Cache = (IMemCache)WorkContext.Current.Cache;
            this.InitBrirariaObjectMap();

            // Rules look like "name:Entity1,Entity2" separated by ';'. Each entity name maps to
            // its object kinds, and rules starting with '$' are timer-driven and skipped.
            var kinds = EntitiesFactory.GetCacheRules().Split(';')
                .Where(entry => !entry.StartsWith("$"))  // не берем сущности, которые обновляются по таймеру, нпр "$15:PREF_CL"
                .SelectMany(entry => entry.Split(':')[1].Split(','))
                .SelectMany(entryName => MapNameToObjectIsn( entryName ));

            // The system event kind is added only when some entity is tracked, so an empty list
            // still means nothing is tracked and stops the filter.
            this.ObjKinds = (kinds.Any() ? kinds.Append(KIND_OBJECT_SYSTEM_EVNT) : kinds).ToArray();

            if (this.ObjKinds.Count() == 0)
            {
                this.IsStopped = true;
                AppTrace.Info("Задание автоматической очистки кэша данных сущностей остановлено, т.к. нет правил для кэширования сущностей, или они все фиксированы по времени.");
                return;
            }

            // Clears everything so entries cached before tracking began cannot go stale unseen.
            this.Cache.ClearAll();
        }


        /// <summary>
        /// Хэндлер ошибки: требуется повторная инициализация
        /// </summary>
        public void OnError()
        {
            Pulse.MarkState("EntityCache", "OnError");
            this.NeedInitialization = true;
        }


        /// <summary>
        /// Хэндлер паузы: требуется повторная инициализация
        /// </summary>
        public void OnPause()
        {
            OnError();
        }


        /// <summary>
        /// Удаляем из кэша записи объектов, измененных согласно списку событий (по последнему событию для каждого объекта)
        /// </summary>
        public void ProcessInMem(EVNT_FEED_Entity[] evntList)
        {
            if (this.ObjKinds.Length == 0) return;
            if (IsStopped) return;

            // Events are grouped by kind and object id, so each object is dropped once, using its
            // last event.
            var refs = evntList
                .GroupBy(e => string.Format("{0}|{1}", e.KIND_OBJECT, e.OBJECT_ID))
                .ToDictionary(e => e.Key, e => this.MakeEntityRefFromEvent(e.Last()))
                .Values
                .ToArray()
                ;
            foreach (var ref2del in refs)
            {
                this.Cache.Remove( ref2del);
                Pulse.AddHistory("EntityCache.Remove", ref2del);
            }
        }
    }
}
