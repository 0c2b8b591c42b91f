using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	/// <summary>
	/// Хелпер сущности реестра "региональной почты",
	/// возможны следующие вызовы в одной транзакции:
	/// * включить/исключить оригинал документа в/из реестра
	/// * включить/исключить запись о доставке в/из реестра
	/// </summary>
	public class REESTR_NEW_Helper : TypedHelper<REESTR_NEW_Entity>
	{
		/// <summary>
		/// Cached addressee. Once set, it is not reloaded for a different aisn_rs, and ToReestr
		/// swaps it for the instance inside the editable card.
		/// </summary>
		public REF_SEND_Entity rs;	// Направление (адресат)

		public REESTR_NEW_Helper() 
		{
		}

		public REESTR_NEW_Helper(RequestContextBase context, REESTR_NEW_Entity entity = null) : base(context, entity)
		{
		}

		/// <summary>
		/// Объект реестра, подлежащий сохранению.
		/// </summary>
		public REESTR_NEW_Entity Ree { get { return Entity; } set { Entity = value; } }

		/// <summary>
		/// Проверяет права на редактирование реестра.
		/// То есть можно разрешить исключать из реестра адресата
		/// с меткой документа.
		/// </summary>
		/// <returns></returns>
		public Boolean CheckReeRight()
		{
		    // если не задана метка выдачи, то нельзя
		    if (string.IsNullOrEmpty(User.DUE_DEP))
		        return false;
		    // если есть право "почтовая отправка" для выдачи документа, то можно
		    if (User.Rights.HasCardRight(CardRight.MARKSEND, ViewContext.CURRENT_CARD))
		        return true;
		    return false;
		}

		//////////////////////////////////////////////////////////////////////////////
		//REESTR_NEW_Entity
		//////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Создает новый документ "реестр регионаотправлений"
		/// </summary>
		/// <returns></returns>
		private REESTR_NEW_Entity Create()
		{
			Changes = new Changes();

			Ree = EntityUpdateHelper.CreateEmpty<REESTR_NEW_Entity>();
			// This is a temporary ISN. GetReestr maps it to the saved one through
			// SequenceMap.GetFixed.
			Ree.ISN_REESTR = Changes.CreateTempISN();
			if (User != null)
			{
				Ree.ISN_USER = User.ISN_LCLASSIF;
				Ree.DUE_EXPEDITION = GetExpDep(User);
			}
			Ree.REESTR_YEAR = DateTime.Today.Year;
			// STATUS 1 is the "open" status that GetReestr and GetReesters search for, so a
			// created reestr can be reused later.
			Ree.STATUS = 1;	// = new документ

			Changes.Put(Ree);

			return Ree;
		}

		/// <summary>
		/// Включает в реестр запись о доставке документа адресату.
		/// </summary>
		/// <param name="aisn_rs"></param>
		/// <param name="aisn_reestr"></param>
		/// <param name="isn_delivery"></param>
		/// <param name="isn_reetype"></param>
		/// <returns></returns>
		public Int64 ReestrIncludeAddr(Int64 aisn_rs, Int64? aisn_reestr, Int64? isn_delivery, Int64? isn_reetype)
		{
			//шаг 1. включить записть доставки документа адресату в реестр
			// загружаем направление адресата
			if (rs == null)
				rs = EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(aisn_rs));

		    // если документ адресату уже в реестре, то плюнуть и выйти
		    if (rs.ISN_REESTR != 0)
		        return 0;

		    // проверяем тип реестра
		    if (isn_reetype != null)
		    {
		        String userExpDep = GetExpDep(User);
                // получаем список типов реестров для выбранной метки выдачи
		        List<REESTRTYPE_CL_Entity> reetype = ReeTypeListByDep(userExpDep);
		        // ищем среди них совпадение по типу
		        if (!reetype.Any(x => x.ISN_LCLASSIF == isn_reetype))
		            throw AppTrace.Err("Тип реестра не соответствует подразделению отправки.");
                }

		    // Negative ids are treated as "not given": no explicit reestr and no explicit delivery
		    // method.
		    if (aisn_reestr < 0)
				    aisn_reestr = null;
			if (isn_delivery < 0)
				    isn_delivery = null;

		    // определяем тип реестра
		    Int64 rey_type = isn_reetype ?? GetReestrType(aisn_rs, isn_delivery);
		    // определяем номер реестра
		    Int64 ree_isn = aisn_reestr == null ? GetReestr(aisn_rs, rey_type) : aisn_reestr.Value;
            // устанавливаем параметры сохранения реестра
            InitRee(ree_isn);
		    // подготовка к обновлению адреса реестра для карточки направления
		    DOC_RC_Entity rc = ToReestr(aisn_rs, ree_isn);
            // добавляем карточку к сохранению
            Changes.Put(rc);
            // добавляем к сохранению реестр
            Changes.Put((SaveRule)new REE_TRule { ObjectRef = Ree.Ref, pi_mode = "IncludeAddr" });
		    // добавляем к сохранению карточку
		    Changes.Put((SaveRule)new DOC_RC_TRule { ObjectRef = rc.Ref, rc_save_mode = "reestr" });

            // извлекаем или добавляем пакет для адреса
		    SEND_PACKAGE_Entity sp = GetPackage(aisn_rs, "ref_send");
            // добавляем к пакету запись про адреса для отправки
		    Append_PACK_ITEMS(aisn_rs, sp, "ref_send");
            // записываем все изменения
			Changes.Save();

			// After Save this is the permanent ISN, because Ree was loaded by InitRee rather than
			// created with a temp ISN.
			return Ree.ISN_REESTR;
		}

		/// <summary>
		/// Исключает из реестра(ов) пакет.
		/// </summary>
		/// <param name="aisn_sp"></param>
		/// <returns></returns>
		public Int32 ReestrExcludeSP(Int64 aisn_sp)
		{
			SEND_PACKAGE_Entity sp = EntityHelper.LoadForEdit<SEND_PACKAGE_Entity>(new SEND_PACKAGE_Ref(aisn_sp));
			InitRee(sp.ISN_REESTR);
			Ree.SEND_PACKAGE_List.RemoveAll(s => s.ISN_PACKAGE == aisn_sp);
			Changes.Save();

			return 0;
		}

		/// <summary>
		/// Исключает из пакета запись.
		/// </summary>
		/// <param name="aisn_pi"></param>
		/// <returns></returns>
		public Int64 ReestrExcludePI(Int64 aisn_pi)
		{
			PACK_ITEMS_Entity pi = EntityHelper.LoadForEdit<PACK_ITEMS_Entity>(new PACK_ITEMS_Ref(aisn_pi));
			SEND_PACKAGE_Entity sp = EntityHelper.LoadForEdit<SEND_PACKAGE_Entity>(new SEND_PACKAGE_Ref(pi.ISN_PACKAGE));
			InitRee(sp.ISN_REESTR);
			// Single throws if the package is not in the loaded reestr's list.
			Ree.SEND_PACKAGE_List.Single(s => s.ISN_PACKAGE == pi.ISN_PACKAGE).PACK_ITEMS_List.RemoveAll(s => s.ISN_PACKITEM == aisn_pi);
			Changes.Save();

			return 0;
		}

		/// <summary>
		/// Формирование штрих-кода
		/// </summary>
		/// <param name="aisn_reestr"></param>
		/// <returns></returns>
		public String FillSendPackageBarCode(Int64 aisn_reestr)
		{
			// установить запись сохраняемого реестра
			InitRee(aisn_reestr);
			// подсчитать количество посылок в реестре
			Int32 cnt = Ree.SEND_PACKAGE_List.Count();
			// если посылок в реестре нет то выходим
			if (cnt == 0)
				return "ok";

			// a_max_number is an output. PBAR_GET_PACKS fills it, and it is read back below as the
			// key of the post range.
			CmdArguments ca = new CmdArguments
			{{"a_due_dep", Ree.DUE_EXPEDITION}, {"a_cnt", cnt}, {"a_max_number", 0}};

			try
			{
				WorkContext.Current.Head.Execute("PBAR_GET_PACKS", ca);
			}
			catch (Exception ex)
			{
				// If the procedure fails, its message goes back to the caller in place of "ok",
				// and nothing is saved.
				return ex.Message;
			}

            // ищем диапазон для текущей депшы
			Int32 range = Convert.ToInt32(ca["a_max_number"]);
			POST_RANGE_Entity post_range = EntityHelper.LoadForEdit<POST_RANGE_Entity>(new POST_RANGE_Ref(range));
			// первоначальное значение порядкового номера (счетщик)
			Int32? pak_num = post_range.CURR_NUMBER;

			// The walk runs from the end of the list while the counter counts down from
			// CURR_NUMBER. The last package gets CURR_NUMBER and earlier ones get lower numbers.
			// Packages that already have a code keep it and use up no number.
			for (Int32 i = Ree.SEND_PACKAGE_List.Count-1; i >= 0; i--) 
			{
				SEND_PACKAGE_Entity sp = Ree.SEND_PACKAGE_List[i];
				// только для пока не сформированных штрих-кодов
				if (sp.BAR_CODE == null)
				{
					// начало формирования штрих-кода
					String barCode = post_range.POST_INDEX + string.Format("{0:d2}", post_range.SERIAL) + string.Format("{0:d5}", pak_num);
					// декремент счетчика номера посылки
					pak_num--;
					// подсчет контрольной цифры
					Int64 num = 0;
					// Check digit: digits at even positions (0, 2, 4…) are weighted 3 and the rest
					// 1. Every character must be a digit, or Convert.ToUInt32 throws. Example:
					// "123" gives 1*3 + 2*1 + 3*3 = 14, and 10 - 4 = 6, so the code becomes
					// "1236".
					for (Int32 n = 0; n < barCode.Length; n++)
						num = num + (Convert.ToUInt32(barCode[n].ToString()) * (1 + (2 * ((n + 1) % 2))));
					num = 10 - (num % 10);
					// A sum that is a multiple of 10 would give 10, which is not a single digit,
					// so it maps to 0.
					if (num == 10)
						num = 0;
					// запись штрих-кода
					sp.BAR_CODE = barCode + num.ToString();
				}
			}
			// Set even when every package already had a code.
			Ree.TAKE_CODES = 1;//1 Пометка "штрихкоды выресены"
			Changes.Save();

			return "ok";
		}

		/// <summary>
		/// Возврат штрих-кодов
		/// </summary>
		/// <param name="aisn_reestr"></param>
		/// <returns></returns>
		public String ReturnSendPackageBarCode(Int64 aisn_reestr)
		{
			// установить запись сохраняемого реестра
			InitRee(aisn_reestr);
			// подсчитать общее количество посылок в реестре
			int cnt = Ree.SEND_PACKAGE_List.Count();
			// удаление штрих-кодов у посылок
			Int32 range = 0;
			Int32 cnt_cur = 0;
			for (Int32 i = Ree.SEND_PACKAGE_List.Count-1; i >= 0; i--) 
			{
				SEND_PACKAGE_Entity sp = Ree.SEND_PACKAGE_List[i];
				if (sp.BAR_CODE != null)
				{
					// Recovers the 5-digit counter from each existing code. The highest counter
					// and the number of coded packages are what PBAR_RETURN_PACKS receives.
					range = Math.Max(range, Convert.ToInt32(sp.BAR_CODE.Substring(8, 5)));
					cnt_cur++;
				}
			}

			String ret = "Удаленные номера можно использовать повторно.";
			CmdArguments ca = new CmdArguments
			{{"a_due_dep", Ree.DUE_EXPEDITION}, {"a_cnt", cnt_cur}, {"a_max_number", range}, {"a_updated", 0}};
			try
			{
				WorkContext.Current.Head.Execute("PBAR_RETURN_PACKS", ca);
			}
			catch (Exception ex)
			{
				ret = ex.Message;
			}
			// Codes are cleared and TAKE_CODES reset even when the procedure threw. In that case
			// the caller gets the exception text instead of the reuse message.
			foreach(var item in Ree.SEND_PACKAGE_List)
				item.BAR_CODE = null;
			Ree.TAKE_CODES = 0;
			Changes.Save();

			return ret;
		}

		/// <summary>
		/// Включение или исключение оригинала документа из реестра.
		/// Должно выполняться, когда реестр переведен в статус "отправлен"
		/// </summary>
		public void SendReestr()
		{
            Query<REF_SEND_Entity> q = new Query<REF_SEND_Entity>();
            q.SetCriterion(s => s.ISN_REESTR, Ree.ISN_REESTR);
			List<REF_SEND_Entity> rsl = EntityHelper.Search(q).ToList();

			Changes changes = new Changes();

			// группируем по карточкам 
			var rsGroupList = rsl.GroupBy(s => s.ISN_REF_DOC, s => s );

			foreach (var rsg in rsGroupList)
			{
				// загружаем для редактирвоания карточку с вложенными адресами
				DOC_RC_Entity rc = EntityHelper.LoadForEdit<DOC_RC_Entity>(new DOC_RC_Ref(rsg.ElementAt(0).ISN_REF_DOC));
				// устанавливаем след.статус для всех наших адресатов карточки
				var rals = rc.REF_SEND_List.Where(s => s.ISN_REESTR == Ree.ISN_REESTR);
				foreach (var ral in rals)
				{
					Int64? isn_address = GetReeAddress(ral.ISN_REF_SEND);
					if (isn_address == null)
						throw AppTrace.Err("Не найден адрес пакета для адресата {0}.", ral.ISN_REF_SEND);
					ral.ISN_ADDRESS = isn_address;
					// Without a reestr send date, the current time is used.
					ral.SEND_DATE = Ree.SEND_DATE == null ? DateTime.Now : Ree.SEND_DATE;
					ral.ISN_DELIVERY = Ree.ISN_DELIVERY;
				}
				changes.Put(rc);
				changes.Put((SaveRule)new DOC_RC_TRule() { ObjectRef = rc.Ref, rc_save_mode = "reestr" });
			}
			changes.Save();
		}

        /// <summary>
        /// Возвращает адрес пакета реестра, в который включен адресат.
        /// </summary>
        private Int64? GetReeAddress(Int64 aisn_rs)
		{
	      return Ree.SEND_PACKAGE_List.FirstOrDefault(s => s.PACK_ITEMS_List.Exists(pi => pi.ISN_REF_SEND == aisn_rs))?.ISN_ADDRESS;
		}

		/// <summary>
		/// Обновление адреса документа в карточке "регион отправлений"
        /// Устанавливает адреса и способы доставки
		/// </summary>
        /// <param name="aisn_rs"></param>
        /// <param name="isn_ree"></param>
        public void UpdAddr(Int64 aisn_rs, Int64? isn_ree)
		{
		    // подготовка к обновлению адреса реестра для карточки направления
		    DOC_RC_Entity rc = ToReestr(aisn_rs, isn_ree);
            // организуем сохранение таким образом, чтобы обеспечить целостность данных
            Changes cgs = new Changes();
            // добавляем карточку к сохранению
            cgs.Put(rc);
            // добавляем к сохранению карточку
            cgs.Put((SaveRule)new DOC_RC_TRule { ObjectRef = rc.Ref, rc_save_mode = "reestr" });
            // выполняем сохранение изменений
            cgs.Save();
        }

        /// <summary>
        /// Устанавливает способ доставки типа реестра для всех неотправленных реестров этого типа.
        /// </summary>
        /// <param name="rt"></param>
        public void CheckReeDelivery(REESTRTYPE_CL_Entity rt)
		{
		    Query<REESTR_NEW_Entity> q = new Query<REESTR_NEW_Entity>();
		    q.SetCriterion(r => r.ISN_REESTR_TYPE, rt.ISN_LCLASSIF);
			List<REESTR_NEW_Entity> rees = EntityHelper.Search(q).ToList();
		    
			Changes changes = new Changes();
			foreach (REESTR_NEW_Entity r in rees)
			{
			    // Reestrs with STATUS 3 keep their delivery method.
			    if (r.STATUS != 3) 
                {
                    r.ISN_DELIVERY = rt.ISN_DELIVERY;
                    changes.Put(r);
                }
			}
			changes.Save();
		}

        /// <summary>
        /// Устанавливает параметры изменения реестра
        /// </summary>
        /// <param name="aisn_ree"></param>
        private void InitRee(Int64 aisn_ree)
        {
            // Starting a new Changes drops anything queued before, so every save sequence that
            // needs the reestr must begin here.
            Changes = new Changes();
            Ree = EntityHelper.LoadForEdit<REESTR_NEW_Entity>(new REESTR_NEW_Ref(aisn_ree));
            Changes.Put(Ree);
        }

        /// <summary>
        /// Получает список типов реестров для указанного адресата
        /// </summary>
        /// <param name="aisn_rs">направление документа</param>
        private List<REESTRTYPE_CL_Entity> GetReetypeList(Int64 aisn_rs)
		{
		    // Как бы не получилось, что для пакета отличается подразделение отправки.
            // проверить это можно только попав сюда.
            String userExpDep = GetExpDep(User);
            List<REESTRTYPE_CL_Entity> deput_list = ReeTypeListByDep(userExpDep);
            
            if (rs is null)
                rs = EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(aisn_rs));

            // The category comes from the citizen when one is set, otherwise from the
            // organization. A null category is treated as 0.
            Int64? ISN_ADDR_CATEGORY = rs.ISN_CITIZEN != null ?
				           new CITIZEN_Ref(rs.ISN_CITIZEN.Value).Entity.ISN_ADDR_CATEGORY
				           : new ORGANIZ_CL_Ref(rs.DUE_ORGANIZ).Entity.ISN_ADDR_CATEGORY;

		    if (ISN_ADDR_CATEGORY == null)
		        ISN_ADDR_CATEGORY = 0;
            Query<REESTRTYPE_CL_Entity> criteria = new Query<REESTRTYPE_CL_Entity>();
		    {
		        if (ISN_ADDR_CATEGORY > 0)
                {
                    criteria.SetCriterion(rt => rt.ISN_ADDR_CATEGORY, ISN_ADDR_CATEGORY);
                }
                else
                {
                    // Without a positive category, the search uses -2 for an organization
                    // addressee and -1 for a citizen.
                    ISN_ADDR_CATEGORY = rs.ISN_CITIZEN == null ? -2 : -1;   //// тип адреса для организации или гражданина
                    criteria.SetCriterion(rt => rt.ISN_ADDR_CATEGORY, ISN_ADDR_CATEGORY | 0L);   //// побитовое ИЛИ, т.к. тип адреса как флаг может быть длиной 64 бита
                }
		    }

            criteria.SetCriterion(rt => rt.DELETED, 0);

			List<REESTRTYPE_CL_Entity> ret = EntityHelper.Search(criteria).ToList();
		    // The result is limited to types linked to the user's expedition department.
		    ret = ret.Intersect(deput_list).ToList();
		    return ret;
		}

        /// <summary>
        /// Проверяет право на выбор типа реестра для адресата
        /// </summary>
        /// <param name="aisn_rs">направление документа</param>
        /// <param name="isn_reetype">ISN_LCLASSIF выбранного типа реестра</param>
        /// <param name="isn_delivery">указанный способ доставки</param>
        /// <returns></returns>
        public Boolean CheckReestrType(Int64 aisn_rs, Int64 isn_reetype, Int64? isn_delivery = null)
		{
		    List<REESTRTYPE_CL_Entity> reetype_list = GetReetypeList(aisn_rs);

            // A negative delivery id means "any". An empty type list always yields false.
            if (isn_delivery < 0)
			    isn_delivery = null;
			if (!reetype_list.Any())
				return false;
			
	        if (isn_delivery == null)
			    return reetype_list.Any(rt => rt.ISN_LCLASSIF == isn_reetype);
			return reetype_list.Any(
				    rt => rt.ISN_LCLASSIF == isn_reetype && rt.ISN_DELIVERY == isn_delivery);
		}

		/// <summary>
        /// Выбор подходящего реестра для отправки
        /// </summary>
        /// <param name="aisn_rs"></param>
        /// <param name="isn_delivery"></param>
        /// <returns></returns>
        private Int64 GetReestrType(Int64 aisn_rs, Int64? isn_delivery)
		{
			// получаем список перечня доступных к отправке типов реестров
			List<REESTRTYPE_CL_Entity> reetype_list = GetReetypeList(aisn_rs);

            // The error text reads rs, which GetReetypeList has just loaded.
            if (reetype_list.Count == 0)
                throw AppTrace.Err("Не найден тип реестра для адресата {0}.", rs.ISN_REF_SEND);

			// определяем тип реестра по направлению и способу отправки 
			if (isn_delivery == null)	// если способ доставки не определен
			{
			    // Priority: the type matching the given delivery method, then the one matching the
			    // addressee's own delivery method, then the first type found.
			    if (rs.ISN_DELIVERY != null)
			    {
			        REESTRTYPE_CL_Entity temp_rt = reetype_list.FirstOrDefault(r => r.ISN_DELIVERY == rs.ISN_DELIVERY);
			        if (temp_rt != null)
			            return temp_rt.ISN_LCLASSIF;
			    }
			}
			else // иначе возвращаем тот тип, что подходит для выбранного типа доставки из репорта
			{
			    REESTRTYPE_CL_Entity rr = reetype_list.FirstOrDefault(r => r.ISN_DELIVERY == isn_delivery);
              if (rr != null)
                return rr.ISN_LCLASSIF;
			}
			return reetype_list[0].ISN_LCLASSIF;
		}

		/// <summary>
		/// Получить номер реестра
		/// </summary>
		/// <param name="aisn_reetype"></param>
		/// <param name="year"></param>
		/// <param name="num"></param>
		/// <param name="aflag"></param>
		/// <returns></returns>
		public String GetReeNum(Int64 aisn_reetype, Int32 year, String num, Int32? aflag)
		{

			REESTRTYPE_CL_Entity ree = EntityHelper.Load<REESTRTYPE_CL_Entity>(new REESTRTYPE_CL_Ref(aisn_reetype));
            //отправка документов по реестрам из ДЕЛО — меткам выдачи.
            // получить метку выдачи пользователя.
		    String dep_due = GetExpDep(User);

            //извлечь все реестры для данного типа реестра за текущий год
            Query<REESTR_NEW_Entity> q = new Query<REESTR_NEW_Entity>();
            q.SetCriterion(r => r.ISN_REESTR_TYPE, aisn_reetype);
		    q.SetCriterion(r => r.REESTR_YEAR, year);
			List<REESTR_NEW_Entity> rsl = EntityHelper.Search(q).ToList();

			// если необходимо вывести строку только с порядковым номером
			// то сформируем его по реестрам в базе
			if (aflag == 1)
			{
			    // With flag 1 the result is the largest all-digit FREE_NUM among this year's
			    // reestrs of the type in the user's expedition department, plus 1. Example: "3",
			    // "7" and "7a" give "8". With none, the result is "1".
			    int cur_num = 0;
				// по ТЗ присутсвует формирование согласно доступным подразделениям
                var qwe = rsl.Where(x => x.DUE_EXPEDITION == dep_due);

                foreach (REESTR_NEW_Entity r in qwe)
                {
                    if (String.IsNullOrEmpty(r.FREE_NUM))
                        continue;
                    if (r.FREE_NUM.All(char.IsDigit) && Convert.ToInt32(r.FREE_NUM) > cur_num)
                        cur_num = Convert.ToInt32(r.FREE_NUM);
                }
					
                cur_num++;
				return cur_num.ToString();
			}

			// в противном случае формируем номер на основе переданного номера
			if (rsl.Count(r => r.FREE_NUM == num) == 0)
				return num;

			// When num is already taken, the first free suffix is used. Example: with "15" and
			// "15/1" present, the result is "15/2". Matching uses Contains, so "15/12" also
			// occupies suffix 1.
			Int32 i = 1;
			while (rsl.Count(r => r.FREE_NUM.Contains(num+"/" + i)) != 0)
				i++;

		    return num + "/" + i;
		}

        /// <summary>
        /// Извлекает или создает реестр
        /// </summary>
        /// <param name="aisn_rs"></param>
        /// <param name="aisn_reetype"></param>
        /// <returns></returns>
        private Int64 GetReestr(Int64 aisn_rs, Int64 aisn_reetype)
		{
            // в первоночальном варианте(дип 90-х) было условие неизменности адреса доставки реестра в течении дня.. но это услолвие сейчас упразднено

            Query<REESTR_NEW_Entity> q = new Query<REESTR_NEW_Entity>();
            q.SetCriterion(r => r.ISN_REESTR_TYPE, aisn_reetype);
		    q.SetCriterion(r => r.STATUS, 1);  //new document (текущий в обработке)
            q.SetCriterion(r => r.ISN_USER, User.ISN_LCLASSIF);

            // Отправка по меткам почтовой отправки.
            List<REESTR_NEW_Entity> rsl = EntityHelper.Search(q).ToList();
            // Reuses the first open reestr of this type owned by the current user. A new one is
            // created only when there is none.
            if (rsl.Count > 0)
				    return rsl[0].ISN_REESTR;

            // create new document (создаем и инициализируем реестр)
            Create();

            Ree.ISN_REESTR_TYPE = aisn_reetype;

			if (rs == null)
				rs = EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(aisn_rs));
		    // если нам нельзя получить информацию о реестре(тип), то всё....
		    REESTRTYPE_CL_Entity reetype = EntityHelper.Load<REESTRTYPE_CL_Entity>(new REESTRTYPE_CL_Ref(aisn_reetype));
            Ree.ISN_DELIVERY = reetype.ISN_DELIVERY;//Способ доставки
            Int32 ? flag = reetype.FLAG_TYPE;
            // The type's FLAG_TYPE decides the numbering. With 1, the reestr gets the next
            // sequential number. Otherwise the number is built from the document's FREE_NUM.
            Ree.FREE_NUM = GetReeNum(aisn_reetype, DateTime.Today.Year, rs.DOC_Ref.Entity.FREE_NUM, flag);//Номер реестра
            
			Changes.Save();
			// Create assigned a temporary ISN. The fixed value is known only after Save.
			return Changes.SequenceMap.GetFixed(Ree.ISN_REESTR);
		}

		/// <summary>
		/// Подготовка атрибутов для обновления адреса в карточке "регион отправлений"
		/// </summary>
		/// <param name="aisn_rs"></param>
		/// <param name="aisn_ree"></param>
		/// <returns></returns>
		private DOC_RC_Entity ToReestr(Int64 aisn_rs, Int64? aisn_ree)
		{
		    if (rs == null)
				rs = EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(aisn_rs));
			DOC_RC_Entity rc = EntityHelper.LoadForEdit<DOC_RC_Entity>(new DOC_RC_Ref(rs.ISN_REF_DOC));

		    // Replaces rs with the instance held by the editable card, so the edits below are
		    // saved together with rc.
		    rs = rc.REF_SEND_List.Find(r => r.ISN_REF_SEND == aisn_rs);
		    // A null reestr clears both the reestr link and the delivery method. A non-null one
		    // takes delivery from Ree, so Ree must already be loaded.
		    rs.ISN_REESTR = aisn_ree ?? 0;
		    rs.ISN_DELIVERY = aisn_ree == null ? null : Ree.ISN_DELIVERY;

		    return rc;
		}

		/// <summary>
		/// Извлекает или создает новый пакет.
		/// </summary>
		/// <param name="aisn_rs"></param>
		/// <param name="asMode"></param>
		/// <returns></returns>
		private SEND_PACKAGE_Entity GetPackage(Int64 aisn_rs, String asMode)
		{
            if (rs == null)
                rs = EntityHelper.LoadForEdit<REF_SEND_Entity>(new REF_SEND_Ref(aisn_rs));
			// Empty SEND_PERSON becomes null, so it matches packages whose SEND_PERSON is null.
			String vsp = string.IsNullOrEmpty(rs.SEND_PERSON) ? null : rs.SEND_PERSON;

			if (asMode.Equals("ref_send"))
			{
				SEND_PACKAGE_Entity ret = null;
				if (rs.ISN_CITIZEN != null)
				{
					// For a citizen, the citizen's surname replaces SEND_PERSON when packages are
					// matched and created.
					vsp = EntityHelper.Load<CITIZEN_Entity>(new CITIZEN_Ref(Convert.ToInt64(rs.ISN_CITIZEN))).CITIZEN_SURNAME;
					if (Ree.SEND_PACKAGE_List.Count > 0)
					{
						ret = Ree.SEND_PACKAGE_List.FirstOrDefault(sp => sp.ISN_CITIZEN == rs.ISN_CITIZEN && sp.SEND_PERSON == vsp);
						if (rs.ISN_ADDRESS != null)
							ret = Ree.SEND_PACKAGE_List.FirstOrDefault(sp => sp.ISN_CITIZEN == rs.ISN_CITIZEN && sp.SEND_PERSON == vsp && sp.ISN_ADDRESS == rs.ISN_ADDRESS);
						else
							ret = Ree.SEND_PACKAGE_List.FirstOrDefault(sp => sp.ISN_CITIZEN == rs.ISN_CITIZEN && sp.SEND_PERSON == vsp);
					}
				}
				else if (Ree.SEND_PACKAGE_List.Count > 0)
				{
					ret = Ree.SEND_PACKAGE_List.FirstOrDefault(sp => sp.DUE_ORGANIZ == rs.DUE_ORGANIZ && sp.SEND_PERSON == vsp);
					// A package is reused only for the same recipient and person, and also the
					// same address when the addressee has one. Otherwise a new package is created
					// below.
					if (rs.ISN_ADDRESS != null)
						ret = Ree.SEND_PACKAGE_List.FirstOrDefault(sp => sp.DUE_ORGANIZ == rs.DUE_ORGANIZ && sp.SEND_PERSON == vsp && sp.ISN_ADDRESS == rs.ISN_ADDRESS);
					else
						ret = Ree.SEND_PACKAGE_List.FirstOrDefault(sp => sp.DUE_ORGANIZ == rs.DUE_ORGANIZ && sp.SEND_PERSON == vsp);
				}
				if (ret != null)
					return ret;
			}

			REESTRTYPE_CL_Entity reeType = EntityHelper.Load<REESTRTYPE_CL_Entity>(new REESTRTYPE_CL_Ref(Ree.ISN_REESTR_TYPE.Value));
			SEND_PACKAGE_Entity sp = EntityUpdateHelper.CreateEmpty<SEND_PACKAGE_Entity>();
			sp.ISN_PACKAGE = Changes.CreateTempISN();
			sp.ISN_REESTR = rs.ISN_REESTR;
			sp.ISN_CITIZEN = rs.ISN_CITIZEN;
            sp.DUE_ORGANIZ = rs.DUE_ORGANIZ;
		    sp.SEND_PERSON = vsp;
		    // Address falls back to the organization's first address, then the citizen's first
		    // address, then 0.
		    sp.ISN_ADDRESS = rs.ISN_ADDRESS ?? (rs.ORGANIZ_Ref != null
                ? rs.ORGANIZ_Ref.Entity.ADDRESS_List.FirstOrDefault()?.ISN_ADDRESS
                : rs.CITIZEN_Ref.Entity.ADDRESS_List.FirstOrDefault()?.ISN_ADDRESS) ?? 0;

		    sp.IMPOTANCE = reeType.IMPOTANCE;
			sp.EMERGENCY = reeType.EMERGENCY;
			sp.NOTE = reeType.NOTE;

			Ree.SEND_PACKAGE_List.Add(sp);
			Changes.Put(Ree);

			return sp;
		}

        /// <summary>
        /// Добавляет запись в состав документа
        /// </summary>
        /// <param name="aisn_rs"></param>
        /// <param name="sp"></param>
        /// <param name="asMode"></param>
        private void Append_PACK_ITEMS(Int64 aisn_rs, SEND_PACKAGE_Entity sp, String asMode)
		{
			// An addressee already in the package is not added twice.
			if (sp.PACK_ITEMS_List.Count(p => p.ISN_REF_SEND == aisn_rs) > 0) return;

			PACK_ITEMS_Entity pi = EntityUpdateHelper.CreateEmpty<PACK_ITEMS_Entity>();

			switch (asMode)
			{
			    case "ref_send":
			        if (rs == null) rs = EntityHelper.Load<REF_SEND_Entity>(new REF_SEND_Ref(aisn_rs));
			        pi.ISN_REF_SEND = aisn_rs;
			        pi.ISN_PACKAGE = sp.ISN_PACKAGE;
			        pi.ISN_DOC = rs.ISN_REF_DOC;
			        pi.KIND_DOC = Convert.ToInt32(rs.KIND_DOC);
			        pi.CONSISTS = rs.CONSISTS;
			        pi.DOC_NAME = rs.DOC_Ref.Entity.FREE_NUM;
			        break;
			    case "pack_item":
			        PACK_ITEMS_Entity pis = EntityHelper.Load<PACK_ITEMS_Entity>(new PACK_ITEMS_Ref(aisn_rs));
			        pi.ISN_REF_SEND = pis.ISN_REF_SEND;
			        pi.ISN_PACKAGE = sp.ISN_PACKAGE;
			        pi.ISN_DOC = pis.ISN_DOC;
			        pi.KIND_DOC = pis.KIND_DOC;
			        pi.CONSISTS = pis.CONSISTS;
			        pi.DOC_NAME = pis.DOC_NAME;
			        break;
			    case "move_item":
			        {
			            PACK_ITEMS_Entity mpis = EntityHelper.Load<PACK_ITEMS_Entity>(new PACK_ITEMS_Ref(aisn_rs));
			            long spn = Convert.ToInt64(mpis.ISN_PACKAGE);
			            var sps = EntityHelper.Load<SEND_PACKAGE_Entity>(new SEND_PACKAGE_Ref(spn));
			            pi.ISN_REF_SEND = mpis.ISN_REF_SEND;
			            pi.ISN_PACKAGE = sp.ISN_PACKAGE;
			            pi.ISN_DOC = mpis.ISN_DOC;
			            pi.KIND_DOC = mpis.KIND_DOC;
			            pi.CONSISTS = mpis.CONSISTS;
			            pi.DOC_NAME = mpis.DOC_NAME;
			            sps.PACK_ITEMS_List.RemoveAll(p => p.ISN_PACKITEM == aisn_rs);
			            break;
			        }
			    default:
			        break;
			}

		    sp.PACK_ITEMS_List.Add(pi);
		}

		/// <summary>
		/// Получает подразделение-отправителя REESTR_NEW_Entity.DUE_EXPEDITION для указанного пользователя
		/// !!!NOTICE!!! извлекает родительский департамент, чего быть не должно, исправлено ниже
		/// </summary>
		/// <param name="usr">Пользователь</param>
		/// <returns></returns>
	    [Obsolete("Используйте GetExpDep")]
		public string GetExpeditionDep(USER_CL_Entity usr)
		{
			String sDue = usr.DUE_DEP;
			String sDduePar = !string.IsNullOrEmpty(sDue) 
									? new DEPARTMENT_Ref(sDue).Entity.PARENT_DUE 
									: string.Empty;

			if (!string.IsNullOrEmpty(sDduePar))
			{
			    // Unlike GetExpDep, this falls back to the parent itself and returns "0." when
			    // there is no parent.
			    string res = GetExpDue(sDduePar);
                if (res == "")
					res = sDduePar;
			    return res;
			}
		    return "0.";
		}

    /// <summary>
    /// Извлекает подходящее подразделение, ответственное за формирование реестров.
    /// * поднимается по иерархии вверх, пока не наткнется на требуемый департамент
    /// * хотя, если честно, лучше это явно указывать при конфигурации пользователей
    /// </summary>
    /// <param name="usr">Пользователь</param>
    /// <returns></returns>
    public string GetExpDep(USER_CL_Entity usr)
    {
        // The search starts at the parent of the user's department and climbs to the first
        // department with EXPEDITION_FLAG 1. It throws if there is no DUE_DEP or no such
        // department.
        string sDue = usr.DUE_DEP;

        string sDduePar = !string.IsNullOrEmpty(sDue)
            ? new DEPARTMENT_Ref(sDue).Entity.PARENT_DUE
            : string.Empty;

        if (!string.IsNullOrEmpty(sDduePar))
            sDduePar = GetExpDue(sDduePar);

        if (string.IsNullOrEmpty(sDduePar))
            throw AppTrace.Err("Не найдено подразделение для отправки документов по реестрам");

        return sDduePar;
    }

    /// <summary>
    /// Извлекает подразделение из иерархии
    /// </summary>
    /// <param name="user_due"></param>
    /// <returns></returns>
    private string GetExpDue(string user_due)
    {
        var dep_obj = new DEPARTMENT_Ref(user_due).Entity;
        // A department without a parent is never returned, even when it has the flag, so the top
        // of the tree cannot be an expedition department.
        if (string.IsNullOrEmpty(dep_obj.PARENT_DUE))
            return "";
        return dep_obj.EXPEDITION_FLAG == 1 ? dep_obj.DUE : GetExpDue(dep_obj.PARENT_DUE);
    }

    /// <summary>
    /// Проверка только для типа реестра
    /// </summary>
    /// <param name="list">список ISN_LCLASSIF</param>
    /// <param name="isn_rt">ISN_LCLASSIF проверяемого типа реестра</param>
    /// <returns>Возможен ли такой тип реестра</returns>
    public bool IsUniqReeType(List<long> list, long isn_rt)
    {
        List<REESTRTYPE_CL_Entity> rt_list = new List<REESTRTYPE_CL_Entity>();
        list.ForEach(rt => rt_list.Add(new REESTRTYPE_CL_Ref(rt).Entity));
        return IsUniqReeType(rt_list, isn_rt);
    }

    /// <summary>
    /// Проверяет можно ли установить в списке такой тип реестра.
    /// </summary>
    /// <param name="rt_list">список ISN_LCLASSIF</param>
    /// <param name="isn_rt">ISN_LCLASSIF проверяемого типа реестра</param>
    /// <returns>Возможен ли такой тип реестра</returns>
    public bool IsUniqReeType(List<REESTRTYPE_CL_Entity> rt_list, long isn_rt)
    {
        // Conflicts count only between types with the same delivery method, excluding the checked
        // type itself. A positive category clashes with the same category, 0 clashes with -1 or
        // -2, and a negative category clashes with 0.
        REESTRTYPE_CL_Entity reetype = new REESTRTYPE_CL_Ref(isn_rt).Entity;
        if (reetype.ISN_ADDR_CATEGORY > 0)
            return
                !rt_list.Where(rt => rt.ISN_LCLASSIF != isn_rt)
                    .Any(
                        rt =>
                        (rt.ISN_ADDR_CATEGORY == reetype.ISN_ADDR_CATEGORY) &&
                        (rt.ISN_DELIVERY == reetype.ISN_DELIVERY));
        if (reetype.ISN_ADDR_CATEGORY == 0)
            return
                !rt_list.Where(rt => rt.ISN_LCLASSIF != isn_rt)
                       .Any(
                        rt =>
                        (rt.ISN_ADDR_CATEGORY == -1 || rt.ISN_ADDR_CATEGORY == -2) &&
                        (rt.ISN_DELIVERY == reetype.ISN_DELIVERY));
        if (reetype.ISN_ADDR_CATEGORY < 0)
            return
                !rt_list.Where(rt => rt.ISN_LCLASSIF != isn_rt)
                    .Any(
                        rt =>
                        (rt.ISN_ADDR_CATEGORY == 0) &&
                        (rt.ISN_DELIVERY == reetype.ISN_DELIVERY));
        // A type whose category passes none of the three checks is rejected.
        return false;
    }

    /// <summary>
    /// Проверка на уникальность типа реестра. Проверка выполняется только для типа реестров, начиная с метки исполнения
    /// </summary>
    /// <param name="due_dep">Выбранная для акутальной роли метка исполнения</param>
    /// <param name="isn_rt">ISN_LCLASSIF проверяемого типа реестра</param>
    /// <returns>Возможен ли такой тип реестра</returns>
    public bool IsUniqReeType(string due_dep, long isn_rt)
    {
        List<REESTRTYPE_CL_Entity> reetype_list = ReeTypeListByDep(due_dep);
        return IsUniqReeType(reetype_list, isn_rt);
    }

    /// <summary>
    /// Получает список из перечня доступных в профиле пользователя для указанного подразделения.
    /// Проверка на уникальность типа реестра.
    /// Выполняется только для типа реестров, начиная с метки исполнения
    /// </summary>
    /// <param name="isn_user">ISN_LCLASSIF пользователя для проверки</param>
    /// <param name="isn_rt">ISN_LCLASSIF проверяемого типа реестра</param>
    public bool IsUniqReeType(long isn_user, long isn_rt)
    {
        String due_dep = new USER_CL_Ref(isn_user).Entity.DUE_DEP;
        return IsUniqReeType(due_dep, isn_rt);
	}

    /// <summary>
    /// Получает список типов реестров для указанного подразделения
    /// </summary>
    /// <param name="due_dep">план исполнения в разрезе метки исполнения</param> 
    public List<REESTRTYPE_CL_Entity> ReeTypeListByDep(String due_dep)
    {
        List<REESTRTYPE_CL_Entity> rt_list = new List<REESTRTYPE_CL_Entity>();

        Query<DEP_REESTR_TYPE_Entity> q = new Query<DEP_REESTR_TYPE_Entity>();
        q.SetCriterion(s => s.DUE_DEP, due_dep);
        List<DEP_REESTR_TYPE_Entity> ll = EntityHelper.Search(q).ToList();

        ll.ForEach(x => rt_list.Add(new REESTRTYPE_CL_Ref(x.ISN_REESTR_TYPE).Entity));

        return rt_list;
    }

    /// <summary>
    /// Метод получения списка допустимых типов реестров через ";" для текущего подразделения
    /// </summary>
    /// <param name="due_dep">Метка исполнения выбранной роли на рабочем столе</param>
    /// <returns>Возвращаем строку с листом через ;</returns>
    public String GetReeTypes(String due_dep)
    {
        List<REESTRTYPE_CL_Entity> rt_list = ReeTypeListByDep(due_dep);

        List<string> sList = new List<string>();
        rt_list.ForEach(x => sList.Add(x.ISN_LCLASSIF.ToString()));
        return string.Join(";", sList);
    }

    /// <summary>
    /// Метод получения списка доступных реестров через ";" для текущего пользователя
    /// </summary>
    /// <param name="aisn_reetype">Выбранный тип реестра, должен быть обязательно заполнен на момент вызова метода</param>
    /// <returns></returns>
    public string GetReesters(long aisn_reetype)
    {
        List<string> reestrs = new List<string>();

        Query<REESTR_NEW_Entity> q = new Query<REESTR_NEW_Entity>();
        q.SetCriterion(d => d.ISN_REESTR_TYPE, aisn_reetype);// Тип реестра
        q.SetCriterion(d => d.STATUS, 1);// Статус = создан
        String due_dep = GetExpDep(User);
        q.SetCriterion(d => d.DUE_EXPEDITION, due_dep); //Дополнительная метка выдачи - тоже пользователь может только свою
        q.SetCriterion(d => d.ISN_USER, User.ISN_LCLASSIF);// Создатель - только сам пользователь

        List<REESTR_NEW_Entity> res = EntityHelper.Search(q);

        // The result has the form "isn:num;isn:num", or an empty string when the user has no open
        // reestr of this type.
        res.ForEach(r => reestrs.Add(r.ISN_REESTR + ":" + r.FREE_NUM));

        return string.Join(";", reestrs);
    }
}
}
