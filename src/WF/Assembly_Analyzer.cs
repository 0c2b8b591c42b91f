using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Workflow.Activities;

using Briraria.Delo.App;
using Briraria.Delo.Common;
using Briraria.Delo.Common.Config;
using Briraria.Delo.WF;
using Briraria.Delo96.Api.Entities;


namespace Briraria.Delo96.Api.WF
{
    /// <summary>
    /// Анализ методанных библиотеки
    /// </summary>
	public class AssemblyAnalyzer : MarshalByRefObject
	{
        /// <summary>
        /// Библиотека
        /// </summary>
		private Assembly _asm;

        /// <summary>
        /// Cached rows of the "briraria_object" query; ValidateKindObject checks metadata
        /// kind-object names against the OBJECT_NAME column of this table.
        /// </summary>
        private DataTable _dtBRIRARIAObject;

		/// <summary>
		/// Runs once per analyzer instance: opens the configured database alias, caches object
		/// types, loads every stored library and hooks AssemblyResolve, then drops the work context
		/// even if any step throws.
		/// </summary>
		public AssemblyAnalyzer()
		{
            CustomAppSettings settings = (CustomAppSettings)ConfigurationManager.GetSection("CustomAppSettings");
            string dbAlias = settings.GetConfigValue("DeloWF.Alias");
            // Absent or empty means libraries load from the database only, without debug symbols.
            string debugLibraryDir = settings.GetConfigValue("DeloWF.DebugLibraryDir", null);

            Facade.Open(dbAlias);
            try
            {
                _dtBRIRARIAObject = new DataTable();
                WorkContext.Current.Head.Fill(
                            "briraria_object",
                            new DataTableFillHelper(_dtBRIRARIAObject).TakeResult
                    );
                // Must run while the work context is still open, because the resolver reads all
                // libraries through WorkContext.Current.
                new WFAssemblyResolver(debugLibraryDir).Initialize();
            }
            finally
            {
                // Runs in finally so the context opened above is released on success and on
                // failure alike.
                WorkContext.DropCurrent();
            }
        }

        /// <summary>
        /// Strong-named libraries are keyed by full name, unsigned ones by short name;
        /// OnAssemblyResolve builds the same key, so both must stay in step.
        /// </summary>
        private string GetLibraryName()
        {
            AssemblyName assemblyName = _asm.GetName();
            byte[] publicKey = assemblyName.GetPublicKeyToken();
            string name = (publicKey == null || publicKey.Length == 0) ? assemblyName.Name : assemblyName.FullName;
            return name;
        }

        /// <summary>
        /// Returns null for missing or "*" metadata, "None" as is, otherwise the trimmed names
        /// joined by ';' (for example " A ; B;" gives "A;B"). Throws if any name is not a known
        /// object type.
        /// </summary>
        private string ValidateKindObject(string kindObject, string process_type_name)
        {
            if (kindObject == null)
                return null;
            if (kindObject == "*")
                return null;
            if (kindObject == "None")
                return kindObject;
            string[] kindObjects = kindObject.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string[] kindObjectNames = kindObjects.Select(name => name.Trim()).ToArray();

            // Single quotes are doubled so a name cannot break the IN filter expression.
            DataRow[] dataRow = _dtBRIRARIAObject.Select(string.Format("OBJECT_NAME IN ('{0}')", string.Join("','", kindObjectNames.Select(name => name.Replace("'", "''")))));
            // A count mismatch means an unknown name; a name listed twice also fails, because
            // Select returns each matching row only once.
            if (dataRow.Length != kindObjectNames.Length)
                throw AppTrace.Err(
                                "Анализ метаданных типа процесса \"{0}\".{1}Неверный формат метаданных типов объектов БД.{1}Допустимые значения: \"None\", \"*\", список типов объектов БД через разделитель - ';'.",
                                process_type_name, Environment.NewLine
                    );
            return string.Join(";", kindObjectNames);
        }

        /// <summary>
        /// Builds one row per sequential or state-machine workflow type in the loaded library;
        /// other types are skipped.
        /// </summary>
        private DataTable GetWFTypes()
        {
		    DataTable wfTypes = new DataTable();

            wfTypes.Columns.Add("process_type_name", typeof(string));
            wfTypes.Columns.Add("process_type_description", typeof(string));
            wfTypes.Columns.Add("delete_completed", typeof(string));
            wfTypes.Columns.Add("instance_limit_type", typeof(string));
            wfTypes.Columns.Add("kind_object", typeof(string));
            wfTypes.Columns.Add("meta_data", typeof(string));
            wfTypes.Columns.Add("start_form", typeof(string));

			Type[] types = _asm.GetTypes();
			foreach (Type type in types)
			{
                // IsSubclassOf also matches indirect descendants, so workflows derived from custom
                // base activities are included.
                if (type.IsSubclassOf(typeof(SequentialWorkflowActivity)) || type.IsSubclassOf(typeof(StateMachineWorkflowActivity)))
                {
					// Метаданные
					string metaData = null;
                    string startForm = null;

                    string metaDescription = null;
                    string metaDeleteCompleted = null;
                    string metaInstanceLimitType = null;
                    string metaKindObject = null;

					// Metadata is read from an embedded resource named after the type's full name
					// plus ".Meta.xml"; a type without it still gets a row with null metadata.
					using (Stream str = _asm.GetManifestResourceStream(string.Format(@"{0}.Meta.xml", type.FullName)))
					{
                        if (str != null)
                        {
                            // Метаданные
                            using (StreamReader reader = new StreamReader(str))
                                metaData = reader.ReadToEnd();

                            // Аттрибуты рабочего процесса
                            metaDescription = WF_PROCESS_TYPE_Entity.GetMetaDescription(metaData);
                            metaDeleteCompleted = WF_PROCESS_TYPE_Entity.GetMetaDeleteCompleted(metaData);
                            metaInstanceLimitType = WF_PROCESS_TYPE_Entity.GetMetaInstanceLimitType(metaData);
                            // Can throw, which aborts analysis of the whole library rather than
                            // just this type.
                            metaKindObject = ValidateKindObject(WF_PROCESS_TYPE_Entity.GetMetaKindObject(metaData), type.FullName); 

                            // Форма запуска
                            string startFormName = WF_PROCESS_TYPE_Entity.GetMetaStartForm(metaData);
                            if (!string.IsNullOrEmpty(startFormName))
                            {
                                // A start form named in metadata but missing from the resources
                                // leaves startForm null silently.
                                using (Stream strStartForm = _asm.GetManifestResourceStream(startFormName))
                                {
                                    if (strStartForm != null)
                                    {
                                        using (StreamReader reader = new StreamReader(strStartForm))
                                            startForm = reader.ReadToEnd();
                                    }
                                }                                
                            }

                        }
                    }

                    // Value order must match the column order added above; the description falls
                    // back to the type name when metadata gives none.
                    wfTypes.Rows.Add(
                                        type.FullName, 
                                        string.IsNullOrEmpty(metaDescription) ? type.FullName : metaDescription, 
                                        metaDeleteCompleted,
                                        metaInstanceLimitType,
                                        metaKindObject,
                                        metaData, 
                                        startForm
                        );
				}
			}

            return wfTypes;
		}
		/// <summary>
		/// Считывание информации о библиотеке
		/// </summary>
		public AssemblyResult GetLibraryInfo(byte[] rawAssembly)
		{
            // Each call replaces the analyzed library; the loaded assembly stays in the current
            // domain.
            _asm = Assembly.Load(rawAssembly);
			
            return new AssemblyResult(GetLibraryName(), GetWFTypes());
		}
		
		/// <summary>
		/// Returning null keeps a remoted instance alive indefinitely instead of letting its lease
		/// expire.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}


    /// <summary>
    /// Описание метаданных сборки.
    /// </summary>
    [Serializable]
	public class AssemblyResult
	{
        /// <summary>
        /// Имя библиотеки
        /// </summary>
		private string _assemblyName;

        /// <summary>
        /// Описание типоы ВП
        /// </summary>
        private DataTable _workflowTypes = new DataTable();

        /// <summary>
		///  библиотеки.
		/// </summary>
		public AssemblyResult(string assemblyName, DataTable workflowTypes)
		{
			_assemblyName = assemblyName;
			_workflowTypes = workflowTypes;
		}

        /// <summary>
        /// Метаданные ВП
        /// </summary>		
        public DataTable WorkflowTypes
		{
			get { return _workflowTypes; }
		}

        /// <summary>
        /// Имя библиотеки
        /// </summary>
		public string AssemblyName
		{
			get { return _assemblyName; }
		}

	}


    /// <summary>
    /// Фильтр событий
    /// </summary>
    [Serializable]
    public class DeloEventFilter : Dictionary<string, string>
    {
        private const string KIND_EVENT_KEY  = "KIND_EVENT";
        private const string KIND_OBJECT_KEY = "KIND_OBJECT";
        private const string OBJECT_ID_KEY   = "OBJECT_ID";
        private const string DUE_DOCGROUP_KEY = "DUE_DOCGROUP";
        private const string FLAG_KEY        = "FLAG";

        // Сериализация
        /// <summary>
        /// Инициализация объекта <see cref="DeloEventFilter"/>
        /// </summary>
        /// <param name="info"><see cref="System.Runtime.Serialization.SerializationInfo"/></param>
        /// <param name="context"><see cref="System.Runtime.Serialization.StreamingContext"/></param>
        protected DeloEventFilter( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) 
            : base(info, context)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public DeloEventFilter()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="source">Коллекция описывающая фильтр.</param>
        public DeloEventFilter(IDictionary<string, string> source)
        {
            // Инициализация коллеции известными полями фильтра
            InitKey(source, KIND_EVENT_KEY);
            InitKey(source, KIND_OBJECT_KEY);
            InitKey(source, OBJECT_ID_KEY);
            InitKey(source, DUE_DOCGROUP_KEY);
            InitKey(source, FLAG_KEY);   
        }

        /// <summary>
        /// Добавить элемент массива в фильтр
        /// </summary>
        /// <param name="source">Источник данных</param>
        /// <param name="key">Ключ.</param>
        private void InitKey(IDictionary<string, string> source, string key)
        {
            if (source.ContainsKey(key)) this[key] = source[key];
        }

        /// <summary>
        /// Получить значение ключа фильтра
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <returns>Значение по ключу. NULL - если ключа нет в фильтре.</returns>
        private string GetValue(string key)
        {
            return ContainsKey(key) ? this[key] : null;
        }

        /// <summary>
        /// Установить значение ключа фильтра.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <param name="value">Значение.</param>
        private void SetValue(string key, string value)
        {
            // Null or empty values remove the key, so the filter never stores empty entries.
            if (!String.IsNullOrEmpty(value)) this[key] = value;
            else Remove(key);
        }

        /// <summary>
        /// Проверить фильтр на null для указанного ключа.
        /// </summary>
        /// <param name="key">Ключ.</param>
        /// <value>True - значение ключа пустое, иначе False.</value>
        private bool IsKeyNull(string key)
        {
            return String.IsNullOrEmpty( GetValue(key) );
        }

        /// <summary>
        /// Тип события.
        /// </summary>
        public string KindEvent
        {
            get { return GetValue(KIND_EVENT_KEY); }
            set { SetValue(KIND_EVENT_KEY, value); }
        }

        /// <summary>
        /// Проверить является ли тип события пустым.
        /// </summary>
        public bool IsKindEventNull
        {
            get { return IsKeyNull(KIND_EVENT_KEY); }
        }

        /// <summary>
        /// Тип объекта базы данных.
        /// </summary>
        public string KindObject
        {
            get { return GetValue(KIND_OBJECT_KEY); }
            set { SetValue(KIND_OBJECT_KEY, value); }
        }

        /// <summary>
        /// Проверить является ли тип объекта базы данных пустым.
        /// </summary>
        public bool IsKindObjectNull
        {
            get { return IsKeyNull(KIND_OBJECT_KEY); }
        }

        /// <summary>
        /// Идентификатор отчислляемого объекта.
        /// </summary>
        public string ObjectId
        {
            get { return GetValue(OBJECT_ID_KEY); }
            set { SetValue(OBJECT_ID_KEY, value); }
        }

        /// <summary>
        /// Проверить является ли идентификатор объекта пустым.
        /// </summary>
        public bool IsObjectIdNull
        {
            get { return IsKeyNull(OBJECT_ID_KEY); }
        }

        /// <summary>
        /// Тип регистрационного журнала документа в учетном документе.
        /// </summary>
        public string DueDocgroup
        {
            get { return GetValue(DUE_DOCGROUP_KEY); }
            set { SetValue(DUE_DOCGROUP_KEY, value); }
        }

        /// <summary>
        /// Проверить является ли тип группы документов пустым.
        /// </summary>
        public bool IsDueDocgroupNull
        {
            get { return IsKeyNull(DUE_DOCGROUP_KEY); }
        }

        /// <summary>
        /// Флаг обнаружения события.
        /// </summary>
        public string Flag
        {
            get { return GetValue(FLAG_KEY); }
            set { SetValue(FLAG_KEY, value); }
        }

        /// <summary>
        /// Флаг обнаружения события.
        /// </summary>
        public bool IsFlagNotNull
        {
            // Returns true when the flag is missing or empty, despite the property name.
            get { return IsKeyNull(FLAG_KEY); }
        }

    }


    /// <summary>
    /// Описывает данные об объекте возникновения события
    /// </summary>
    [Serializable]
    public class DeloObjectEventArgs : ObjectEventArgs
    {
        WF_SUBSCRIPTION_EVENT_Entity[] _eventList;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="instanceId">Идентификатор рабочего процесса</param>
        /// <param name="subscriptionId">Идентификатор подписки</param>        
        /// <param name="eventList">Список событий, обработанных на подписке</param>
        public DeloObjectEventArgs(Guid instanceId, string subscriptionId, IEnumerable<WF_SUBSCRIPTION_EVENT_Entity> eventList )
            : base( instanceId, subscriptionId )
        {
            // Copies the sequence once so later changes to the source do not affect the event
            // data; a null list throws here.
            _eventList = eventList.ToArray();
        }

        /// <summary>
        /// Список событий, обработанных на подписке
        /// </summary>
        public WF_SUBSCRIPTION_EVENT_Entity[] EventList
        {
            get { return _eventList; }
        }
    }

    /// <summary>
    /// Определение зависимости рабочего процесса на внешнюю библиотеку
    /// </summary>
    public class WFAssemblyResolver
    {
        private string _debugLibraryDir;

        /// <param name="debugLibraryDir">Директория для загрузки библиотек в отладочном режиме выполнения
        /// (для загрузки берутся файлы с расширением .pdb и .dll, если .dll совпадает с библиотекой в базе данных); 
        /// NULL/"" - загружаются библиотеки из базы данных</param>
        public WFAssemblyResolver(string debugLibraryDir)
        {
            _debugLibraryDir = debugLibraryDir;
        }

        /// <summary>
        /// Инициализация обработки события AssemblyResolve в Domain Application.
        /// </summary>
        public void Initialize()
        {
            // Libraries are loaded before the handler is attached so requests can be answered from
            // the cache.
            LoadWorkflowLibraries(_debugLibraryDir);
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        
        /// <summary>
        /// Static and shared across resolver instances; a second Initialize in the same domain
        /// would add duplicate names and throw on Add.
        /// </summary>
        private static Dictionary<string, Assembly> _wfAssemblies = new Dictionary<string,Assembly>();

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Загрузка библиотек по имени
            Assembly asm = null;
            AssemblyName aName = new AssemblyName(args.Name);
            byte[] publicKey = aName.GetPublicKeyToken();
            string name = (publicKey == null || publicKey.Length == 0) ? aName.Name : aName.FullName;
            // Returning null lets the runtime continue its normal failure path for names not
            // loaded from the database.
            if (_wfAssemblies.TryGetValue(name, out asm))
                return asm;

            return null;
        }

        private void LoadWorkflowLibraries( string debugLibraryDir )
        {
            // Раскладываем библиотеки в DomainApplication
            WorkContext.Current.Head.Fill(
                    "wf_get_all_libraries",
                    (reader, resultNames) =>
                        {
                            while (reader.Read())
                            {
                                Assembly asm = null;

                                // Column 0 holds the library name in the key format used by
                                // OnAssemblyResolve; column 1 holds the binary image.
                                string name = reader.GetString(0);
                                byte[] assembly = ((byte[])reader.GetValue(1));
                                byte[] symbols = null;

                                // Проверка отладочной библиотеки
                                // Поиск исходного файла
                                // Проверятся наличие файлов на диске и совпадение .dll с библиотекой из базы данных.
                                // Если совпадает, то загружается отладочный листинг.
                                string pdbFileName = null, dllFileName = null;
                                // Debug files are looked up by short name, for example "Lib.dll"
                                // and "Lib.pdb" in the debug directory.
                                if (!string.IsNullOrEmpty(debugLibraryDir))
                                {
                                    AssemblyName asmName = new AssemblyName(name);
                                    string filesPathNoExt = Path.Combine(debugLibraryDir, asmName.Name);
                                    pdbFileName = filesPathNoExt + ".pdb";
                                    dllFileName = filesPathNoExt + ".dll";
                                }
                                // File.Exists returns false for null, so without a debug directory
                                // this branch is skipped.
                                if (File.Exists(pdbFileName) && File.Exists(dllFileName))
                                {
                                    byte[] fileBin = ReadFile(dllFileName);
                                    // Symbols are loaded only when the .dll on disk is
                                    // byte-for-byte identical to the stored image; otherwise a
                                    // warning is logged and the stored image loads alone.
                                    bool compareResult = assembly.SequenceEqual(fileBin);
                                    if (compareResult)
                                        symbols = ReadFile(pdbFileName);
                                    else
                                        AppTrace.Warn("Версии библиотеки в отладочной папке и в БД не совпадают. Name: {0}. DebugDllDir: '{1}'.", name, debugLibraryDir);
                                }

                                // Из буффера (двоичного образа + отладочного листинга.)
                                asm = Assembly.Load(assembly, symbols);
                                _wfAssemblies.Add(name, asm);
                            }
                        }
                );
        }


        /// <summary>
        /// Reads the whole file into memory using a single Read call.
        /// </summary>
        private byte[] ReadFile(string path)
        {
            using (FileStream sourceStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] buffer = new byte[sourceStream.Length];
                sourceStream.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }  
    }
}
