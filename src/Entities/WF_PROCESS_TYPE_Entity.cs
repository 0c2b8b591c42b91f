	using Briraria.Delo.Common;
	using System;
using System.Collections.Generic;
using System.Xml;

namespace Briraria.Delo96.Api.Entities
{

	/// <summary>
	/// Ссылка на запись из справочника типов бизнес-процессов.
	/// </summary>
	[Serializable]
	public class WF_PROCESS_TYPE_Ref : EntityIntRef<WF_PROCESS_TYPE_Entity>
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public WF_PROCESS_TYPE_Ref(Int32 ISN_PROCESS_TYPE)
			: base(ISN_PROCESS_TYPE)
		{
		}

		/// <summary>
		/// Идентификатор типа бизнес-процесса.
		/// </summary>
		public Int32 ISN_PROCESS_TYPE { get { return this.Value; } }
	}


	/// <summary>
	/// Запись из справочника типов бизнес-процессов.
	/// </summary>
	[Serializable]
	public class WF_PROCESS_TYPE_Entity : EntityBase
	{
		/// <summary>
		/// Ссылка на текущий экземпляр объекта.
		/// </summary>
		public override Briraria.Delo.Common.EntityBaseRef Ref
		{
			// A process type is keyed by ISN_PROCESS_TYPE alone; its owner is the library given by
			// ISN_LIBRARY.
			get
			{
				return new WF_PROCESS_TYPE_Ref(this.ISN_PROCESS_TYPE);
			}
		}

		/// <summary>
		/// Верхний уровень, для не вложенных объектов возвращает <see cref="Entity.Ref" />, в остальных случаях - вышестоящий объект.
		/// </summary>
		public override Briraria.Delo.Common.EntityBaseRef OwnerRef { get { return this.WF_LIBRARY_Ref; } }

		/// <summary>
		/// Ссылка на сборку. 
		/// </summary>
		public WF_LIBRARY_Ref WF_LIBRARY_Ref { get { return new WF_LIBRARY_Ref(this.ISN_LIBRARY); } }

		/// <summary>
		/// Идентификатор типа бизнес-процесса.
		/// </summary>
		public Int32 ISN_PROCESS_TYPE { get { return (Int32)this["ISN_PROCESS_TYPE"]; } set { SetVal("ISN_PROCESS_TYPE", value); } }

		/// <summary>
		/// ISN сборки бизнес-процесса.
		/// </summary>
		public Int32 ISN_LIBRARY { get { return (Int32)this["ISN_LIBRARY"]; } set { SetVal("ISN_LIBRARY", value); } }

		/// <summary>
		/// Имя типа бизнес-процесса.
		/// </summary>
		public string PROCESS_TYPE_NAME { get { return (String)this["PROCESS_TYPE_NAME"]; } set { SetVal("PROCESS_TYPE_NAME", value); } }

		/// <summary>
		/// Описание бизнес-процесса
		/// </summary>
		public string PROCESS_TYPE_DESCRIPTION { get { return (String)this["PROCESS_TYPE_DESCRIPTION"]; } set { SetVal("PROCESS_TYPE_DESCRIPTION", value); } }

		/// <summary>
		/// Флаг удаления данных о выполненном бизнес-процессе при его завершении.
		/// </summary>
		public Int32? DELETE_COMPLETED { get { return (Int32?)this["DELETE_COMPLETED"]; } set { SetVal("DELETE_COMPLETED", value); } }

		/// <summary>
		/// Тип ограничения количества запущенных экземпляров бизнес-процесса.
		/// </summary>
		public Int32? INSTANCE_LIMIT_TYPE { get { return (Int32?)this["INSTANCE_LIMIT_TYPE"]; } set { SetVal("INSTANCE_LIMIT_TYPE", value); } }

		/// <summary>
		/// Тип объектов, с которыми работает бизнес-процесс.
		/// </summary>
		public string KIND_OBJECT { get { return (String)this["KIND_OBJECT"]; } set { SetVal("KIND_OBJECT", value); } }

		/// <summary>
		/// Удален
		/// </summary>
		public Int32 DELETED { get { return (Int32)this["DELETED"]; } set { SetVal("DELETED", value); } }

		/// <summary>
		/// Примечание о версии.
		/// </summary>
		public string NOTE { get { return (String)this["NOTE"]; } set { SetVal("NOTE", value); } }

		/// <summary>
		/// Метаданные бизнес-процесса.
		/// </summary>
		public string META { get { return (String)this["META_DATA"]; } set { SetVal("META_DATA", value); } }

		/// <summary>
		/// Форма запуска
		/// </summary>
		public string START_FORM { get { return (String)this["START_FORM"]; } set { SetVal("START_FORM", value); } }


		/// <summary>
		/// Конфигурация бизнес-процесса (список).
		/// </summary>
		public List<WF_PROCESS_CONFIG_Entity> WF_PROCESS_CONFIG_List { get { return (List<WF_PROCESS_CONFIG_Entity>)this["WF_PROCESS_CONFIG_List"]; } }

		/// <summary>
		/// Returns null for null, empty or whitespace-only text. Any other text must be well-formed
		/// XML, or LoadXml throws XmlException.
		/// </summary>
		static XmlDocument GetXmlDocument(string xml)
		{
			var ret = (XmlDocument)null;
			// The IsNullOrEmpty test must come first, because Trim on a null string would throw.
			if (!string.IsNullOrEmpty(xml) && xml.Trim().Length > 0)
			{
				ret = new XmlDocument();
				ret.LoadXml(xml);
			}
			return ret;
		}



		/// <summary>
		/// Функция возвращает значение указанного узла метаданных.
		/// </summary>
		/// <param name="metaXml">Метаданные процесса</param>
		/// <param name="path">Путь к данным</param>
		public static string GetMetaNode(string metaXml, string path)
		{
			var Meta = (XmlDocument)null;
			var node = (XmlNode)null;
			var ret = (string)null;
			// Only the missing cases give null; malformed XML still throws from GetXmlDocument.
			if (!string.IsNullOrEmpty(metaXml))
			{
				Meta = GetXmlDocument(metaXml);
			}
			if (Meta != null && !string.IsNullOrEmpty(path))
			{
				// The path is relative to a root element named Meta, so "Description" selects
				// Meta/Description. Only the first match is used, and a malformed path throws an
				// XPathException.
				node = Meta.SelectSingleNode(string.Format("Meta/{0}", path));
			}
			if (node != null)
			{
				// InnerText joins the text of all child nodes; a node that exists but is empty
				// gives "", not null.
				ret = node.InnerText;
			}
			return ret;
		}

		/// <summary>
		/// Прочитать описание из метаданных
		/// </summary>
		/// <param name="metaXml">Метаданные процесса</param>
		public static string GetMetaDescription(string metaXml)
		{
			// Null when the metadata is empty or has no Meta/Description node.
			return GetMetaNode(metaXml, "Description");
		}
		/// <param name="metaXml">Метаданные процесса</param>
		public static string GetMetaDeleteCompleted(string metaXml)
		{
			// Returns the raw text; turning it into the integer DELETE_COMPLETED is left to the
			// caller.
			return GetMetaNode(metaXml, "DeleteCompleted");
		}
		/// <param name="metaXml">Метаданные процесса</param>
		public static string GetMetaInstanceLimitType(string metaXml)
		{
			// Returns the raw text of Meta/InstanceLimitType, or null when the node is absent.
			return GetMetaNode(metaXml, "InstanceLimitType");
		}
		/// <param name="metaXml">Метаданные процесса</param>
		public static string GetMetaStartForm(string metaXml)
		{
			return GetMetaNode(metaXml, "StartForm");
		}
		/// <param name="metaXml">Метаданные процесса</param>
		public static string GetMetaKindObject(string metaXml)
		{
			return GetMetaNode(metaXml, "KindObject");
		}
	}
}
