/*
 * Holds the card, cabinet and official that the current user is viewing, and fills them in from
 * the user's home settings or from request parameters. Card and person are DUE strings, and the
 * cabinet is an ISN number where zero or less means none. The *Ref properties wrap these values
 * for loading entities. SetHomeCard always calls SetDefaultPerson, and InitFromRequest calls it
 * whenever no valid official was given. Folder checks read the user's cabinet record for the
 * current card and cabinet. DOC_RCSaveContext.Current returns the instance kept by the work
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;
using Briraria.Delo96.Api.Entities;

namespace Briraria.Delo96.Api.Update
{
    [Serializable]
    public class Context_Entity : EntityBase
    {
        internal Context_Entity()
        {
        }

        public override EntityBaseRef Ref { get { return new Context_Ref(); } }

        /// <summary>
        /// This ref is built even when CURRENT_CARD is null, unlike CabinetRef and PersonRef, which
        /// return null for an unset value.
        /// </summary>
        public DEPARTMENT_Ref CardRef { get { return new DEPARTMENT_Ref(this.CURRENT_CARD); } }

        public CABINET_Ref CabinetRef
        {
            get
            {
                // Zero, and any negative value, means no cabinet is selected.
                if (this.CURRENT_CAB <= 0)
                {
                    return null;
                }
                return new CABINET_Ref(this.CURRENT_CAB);
            }
        }

        public DEPARTMENT_Ref PersonRef
        {
            get
            {
                if (!string.IsNullOrEmpty(this.CURRENT_PERSON))
                {
                    return new DEPARTMENT_Ref(this.CURRENT_PERSON);
                }
                return null;
            }
        }

        public string CURRENT_CARD { get; set; }

        public long CURRENT_CAB { get; set; }

        public string CURRENT_PERSON { get; set; }

        /// <summary>Режим работы формы Просмотра карточек, для работы в нужном режиме (в избранном, в буфере)</summary>
        public string VCmode { get; set; }

        /// <summary>
        /// Query-string form of the context. For example, card 0.1., cabinet 5 and no person give
        /// card_id=0.1.&amp;cabinet_id=5&amp;current_dl=. Values are inserted exactly as they are.
        /// </summary>
        public string ToUrl
        {
            get
            {
                return string.Format("card_id={0}&cabinet_id={1}&current_dl={2}", this.CURRENT_CARD, this.CURRENT_CAB, this.CURRENT_PERSON ?? string.Empty);
            }
        }

        /// <summary>
        /// Установить в качестве текущих карточки и шкафа домашние
        /// </summary>
        public void SetHomeCard()
        {
            USER_CL_Entity user = UserContext.Current.USER_CL;

            // Sorting by HOME_CARD in descending order puts a card flagged as home first. The sort
            // is stable, so when no card is flagged the first card in the list is taken.
            USERCARD_Entity card = user.USERCARD_List.OrderByDescending(c => c.HOME_CARD).FirstOrDefault();
            if (card != null)
            {
                this.CURRENT_CARD = card.DUE;

                SetHomeCabinet(card);
            }
            else
            {
                // With no cards, the context uses the fixed card code "0." and no cabinet.
                this.CURRENT_CARD = "0.";
                this.CURRENT_CAB = 0;
            }

            // Runs even without cards, so the user's own official can still be set.
            SetDefaultPerson(this.CURRENT_CAB);
        }

        private void SetHomeCabinet(USERCARD_Entity card)
        {
            // Same pattern as the card: a cabinet flagged as home comes first, and no cabinet
            // record gives 0.
            USER_CABINET_Entity cabinet = card.USER_CABINET_List.OrderByDescending(c => c.HOME_CABINET).FirstOrDefault();

            this.CURRENT_CAB = cabinet == null ? 0 : cabinet.ISN_CABINET;
        }

        /// <summary>Устанавливает текущую должностную личность. По возможности - ту, что указана как ДЛ во входящем контексте</summary>
        private void SetDefaultPerson(long cabinet)
        {
            // Cleared first so that a person left over from an earlier card or cabinet does not
            // survive.
            this.CURRENT_PERSON = null;

            DEPARTMENT_Entity defaultPerson = UserContext.Current.USER_CL.DEP_Ref?.Entity;

            // Order of preference: the user's own official if seated in this cabinet, otherwise
            // the cabinet's first official by ORDER_NUM from the database, otherwise the user's
            // own official regardless of cabinet.
            if (cabinet > 0)
            {
                // Сначала попробуем найти ДЛ по умолчанию в шкафу
                if (defaultPerson != null && defaultPerson.ISN_CABINET == cabinet)
                {
                    this.CURRENT_PERSON = defaultPerson.DUE;
                }
                else
                {
                    // Не нашли, ищем в БД
                    Query<DEPARTMENT_Entity> query = new Query<DEPARTMENT_Entity>(LoadMode.RequestContextRefresh);
                    query.SetCriterion<long?>(e => e.ISN_CABINET, cabinet);

                    // A single row, first by ORDER_NUM, is fetched because only the top official
                    // is needed.
                    query.SA.OrderBy = "ORDER_NUM ASC";
                    query.SA.StartRowIndex = 0;
                    query.SA.RecordsPerPage = 1;
                    query.SA.SimplePaging = true;

                    DEPARTMENT_Entity person = EntityHelper.Search<DEPARTMENT_Entity>(query).FirstOrDefault();

                    if (person != null)
                    {
                        this.CURRENT_PERSON = person.DUE;
                    }
                }
            }

            // Не нашли - берем по умолчанию из пользователя
            if (string.IsNullOrEmpty(this.CURRENT_PERSON) && defaultPerson != null)
            {
                this.CURRENT_PERSON = defaultPerson.DUE;
            }
        }

        /// <summary>Проверяет, доступна ли папка с указанным типом в текущем шкафу</summary>
        /// <param name="folderKind">Тип папки - из перечисления FolderKind</param>
        public bool IsFolderAvailable(Int32 folderKind)
        {
            // When no cabinet is selected, no folder is available.
            if (CURRENT_CAB == 0)
                return false;

            // A folder counts only when its kind matches and its USER_COUNT is not zero.
            return this.CabinetRef.Entity.FOLDER_List.Exists(f => (f.FOLDER_KIND == folderKind && f.USER_COUNT != 0));
        }

        /// <summary>
        /// Returns the ISNs of folders in the current cabinet whose kind is both requested and
        /// listed in the user's FOLDERS_AVAILABLE for that cabinet, comparing kinds as strings. The
        /// result is a deferred LINQ query, evaluated when enumerated. If there is no user cabinet
        /// record, the result is an empty sequence.
        /// </summary>
        public IEnumerable<long> AvailableFolderIsns(params string[] folderKinds)
        {
            var ucab = UserCabinet();
            if (ucab == null)
            {
                return Enumerable.Empty<long>();
            }

            CABINET_Entity cab = CabinetRef.Entity;
            return cab.FOLDER_List.Where(f => folderKinds.Contains(f.FOLDER_KIND.ToString()) && ucab.FOLDERS_AVAILABLE.Contains(f.FOLDER_KIND.ToString())).Select(f => f.ISN_FOLDER);
        }

        /// <summary>
        /// Определить запись о доступе пользователя к шкафу в текущей карточке
        /// </summary>
        public USER_CABINET_Entity UserCabinet()
        {
            // Returns null when the current card is not one of the user's cards, or when that card
            // has no record for the current cabinet.
            USER_CL_Entity user = UserContext.Current.USER_CL;
            USERCARD_Entity card = user.USERCARD_List.FirstOrDefault(uc => uc.DUE == this.CURRENT_CARD);

            if (card == null)
            {
                return null;
            }

            return card.USER_CABINET_List.FirstOrDefault(uc => uc.ISN_CABINET == this.CURRENT_CAB);
        }
        public void InitFromRequest(string card_id, string cabinet_id)
        {
            InitFromRequest(card_id, cabinet_id, null);
        }

        public void InitFromRequest(string card_id, string cabinet_id, string person_id)
        {
            // When neither card nor cabinet is given, the context is left exactly as it was,
            // including the person.
            if (string.IsNullOrEmpty(card_id) && string.IsNullOrEmpty(cabinet_id))
            {
                return;
            }

            long rCab = 0;
            // An unparsable cabinet_id leaves rCab at 0.
            long.TryParse(cabinet_id, out rCab);

            USER_CL_Entity user = UserContext.Current.USER_CL;

            //Ищем карточку
            USERCARD_Entity card = string.IsNullOrEmpty(card_id)
              ? null
              : user.USERCARD_List.FirstOrDefault(c => c.DUE == card_id);

            //Ищем шкаф
            USER_CABINET_Entity cabinet = string.IsNullOrEmpty(cabinet_id)
                ? card != null
                    ? card.USER_CABINET_List.OrderByDescending(c => c.HOME_CABINET).FirstOrDefault()
                    : null
                : user.USERCARD_List.SelectMany(uc => uc.USER_CABINET_List).FirstOrDefault(c => c.ISN_CABINET == rCab);

            // Если шкаф принадлежит другой карточке, то сбрасываем шкаф
            if (cabinet != null && card != null && card.DUE != cabinet.DEPARTMENT_DUE)
            {
                cabinet = null;
            }

            if (card == null && cabinet != null)
            {
                // When a cabinet is given without a card, the card that owns the cabinet is taken
                // from the user's cards.
                card = user.USERCARD_List.First(c => c.DUE == cabinet.DEPARTMENT_DUE);
            }

            // An unknown card_id is still stored as given, and an empty card_id keeps the previous
            // card.
            this.CURRENT_CARD = card != null ? card.DUE : (string.IsNullOrEmpty(card_id) ? this.CURRENT_CARD : card_id);
            this.CURRENT_CAB = cabinet != null ? cabinet.ISN_CABINET : 0;
            // person_id is trimmed, and blank input counts as no person.
            this.CURRENT_PERSON = string.IsNullOrWhiteSpace(person_id) ? null : person_id.Trim();

            if (!string.IsNullOrEmpty(this.CURRENT_PERSON))
            {
                // Если должностная личность у пользователя допустимая (он сам либо в одном шкафу с ним)
                // то оставляем её как текущую
                if (user.DUE_DEP == this.CURRENT_PERSON)
                {
                    // Если она для пользователя - оставляем
                }
                else
                {
                    var person = new DEPARTMENT_Ref(this.CURRENT_PERSON).Entity;
                    if (person != null && this.CURRENT_CAB != 0 && person.ISN_CABINET == this.CURRENT_CAB)
                    {
                        // Если указана, и она в шкафу - оставляем её
                    }
                    else
                    {
                        // Иначе сбрасываем её
                        this.CURRENT_PERSON = null;
                    }
                }
            }

            // Если должностная личность не указана в контексте
            if (string.IsNullOrEmpty(this.CURRENT_PERSON))
            {
                // Ищем по умолчанию
                this.SetDefaultPerson(this.CURRENT_CAB);
            }
        }
    }

    public class DOC_RCSaveContext
    {
        public Context_Entity Params { get; set; }

        /// <summary>Текущий контекст просмотра</summary>
        public static Context_Entity Current
        {
            // Reads the view context held by the current WorkContext, not the Params property.
            get { return WorkContext.Current.ViewContext(); }
        }

    }

}
