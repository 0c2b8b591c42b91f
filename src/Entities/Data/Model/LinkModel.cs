using System.Collections.Generic;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Data.Model;

/// <summary>
/// Модель связок документов так, как её видят правила удаления РК: тип связки, признак
/// инициирующей записи, порядок записей (REC_SORT) и связанный объект. Значения, которых нет среди
/// полей сущности (INITIATION, REC_SORT, KIND_ASG), читаются как атрибуты записи по имени: они
/// есть, когда их даёт таблица; нет значения - нет и признака.
/// </summary>
public static class LinkModel
{
	extension(REF_LINK_Entity link)
	{
		/// <summary>Тип связки (LINK_CL).</summary>
		public LINK_CL_Ref LINK_Ref => link.CLLINK_Ref;

		/// <summary>1 - запись создана при установке связки на этой РК.</summary>
		public int INITIATION => link["INITIATION"] is object v ? System.Convert.ToInt32(v) : 0;

		/// <summary>Порядок записи связки.</summary>
		public int? REC_SORT => link["REC_SORT"] is object v ? System.Convert.ToInt32(v) : null;

		/// <summary>ISN связанного объекта.</summary>
		public long? ISN_SOURCE => link.ISN_LINKED_DOC;

		/// <summary>Связанный объект (РК или РКПД).</summary>
		public LinkedObjectRef Link2_Ref => new LinkedObjectRef(link);
	}

	extension(DOC_RC_Entity doc)
	{
		/// <summary>Порядок РК среди связанных записей.</summary>
		public int? REC_SORT => doc["REC_SORT"] is object v ? System.Convert.ToInt32(v) : null;
	}

	extension(LINK_CL_Entity linkCl)
	{
		/// <summary>ISN типа связки.</summary>
		public long ISN_LINK => linkCl.ISN_LCLASSIF;
	}

	extension(LINK_CL_Ref linkClRef)
	{
		/// <summary>Ключевые атрибуты ссылки на тип связки: ISN_LINK.</summary>
		public IReadOnlyList<IReadOnlyDictionary<string, object>> Attributes =>
			new[] { new Dictionary<string, object> { ["ISN_LINK"] = linkClRef.ISN_LCLASSIF } };
	}

	extension(PRJ_RC_Entity prj)
	{
		/// <summary>ISN РКПД как документа связки.</summary>
		public long ISN_DOC => prj.ISN_PRJ;
	}

	extension(REF_LETTER_Entity letter)
	{
		/// <summary>Вид записи о письме гражданина.</summary>
		public int? KIND_ASG => letter["KIND_ASG"] is object v ? System.Convert.ToInt32(v) : null;
	}
}

/// <summary>
/// Ссылка на объект, связанный записью связки.
/// </summary>
public class LinkedObjectRef
{
	private readonly REF_LINK_Entity _link;

	public LinkedObjectRef(REF_LINK_Entity link)
	{
		_link = link;
	}

	public LinkedObject Entity => new LinkedObject((int?)_link.KIND_LINKED_DOC ?? 0);
}

/// <summary>
/// Связанный объект: вид документа.
/// </summary>
public class LinkedObject
{
	public LinkedObject(int kindDoc)
	{
		KIND_DOC = kindDoc;
	}

	public int KIND_DOC { get; }
}
