/*
 * Keeps the folder access records of one user and folder in memory and records changes to them in
 * Changes. The list is searched once, on first use, with the User and Ufolder values set at that
 * moment. Insert, Append, Subtract and Clear then work on that cached list, and Save writes the
 * collected changes. Deleted records stay in the list with their state set to Remove.
 */
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Model;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
    public class UFOLDER_ACCESS_Helper : TypedHelper<UFOLDER_ACCESS_Entity>
    {
        #region Поля

        /// <summary>
        /// Null means the search has not run yet.
        /// </summary>
        List<UFOLDER_ACCESS_Entity> _UFOLDER_ACCESS_List;

        #endregion
        #region Свойства

        public int User { get; set; }
        public int Ufolder { get; set; }
        /// <summary>
        /// This auto-property hides the inherited Changes, so it is not filled from a request
        /// context. It must be assigned before Insert, Subtract, Clear or Save.
        /// </summary>
        public Changes Changes { get; set; }

        #endregion

        #region Методы 

        /// <summary>
        /// Возвращает список записей, удовлетворяющих USER и Ufolder. 
        /// Список загружается при первом обращении.
        /// </summary>
        public List<UFOLDER_ACCESS_Entity> UFOLDER_ACCESS_List
        {
            get
            {
                if (_UFOLDER_ACCESS_List == null)
                {
                    Query<UFOLDER_ACCESS_Entity> q = new Query<UFOLDER_ACCESS_Entity>(LoadMode.All);
                    // Once the list is loaded, later changes to User or Ufolder do not reload it.
                    q.SetCriterion(rc => rc.ISN_USER, User);
                    q.SetCriterion(rc => rc.ISN_UFOLDER, Ufolder);

                    _UFOLDER_ACCESS_List = EntityHelper.Search<UFOLDER_ACCESS_Entity>(q);
                }
                return _UFOLDER_ACCESS_List;
            }
        }

        /// <summary>
        /// Создает новую запись и помечает ее на вставку
        /// </summary>
        /// <param name="Grantee"></param>
        /// <returns></returns>
        public UFOLDER_ACCESS_Entity Insert(int Grantee)
        {
            UFOLDER_ACCESS_Entity result = EntityUpdateHelper.CreateEmpty<UFOLDER_ACCESS_Entity>();

            // A new record gets a temporary ISN and read-only access: CAN_READ is 1 and the other
            // flags are 0.
            result.ISN_UFOLDER_ACCESS = Changes.CreateTempISN();
            result.ISN_GRANTEE = Grantee;
            result.ISN_UFOLDER = Ufolder;
            result.CAN_ADMIN = 0;
            result.CAN_DELETE = 0;
            result.CAN_READ = 1;
            result.CAN_UPDATE = 0; 

            // Reading UFOLDER_ACCESS_List loads it, if that has not happened yet, before the
            // record is added.
            UFOLDER_ACCESS_List.Add(result);
            Changes.Put(result);

            return result;
        }

        /// <summary>
        /// Добавит новую запись, если ее еще нет, так чтобы у пользователя
        /// Grantee появился доступ к папке
        /// </summary>
        /// <param name="Grantee"></param>
        public UFOLDER_ACCESS_Entity Append(int Grantee)
        {
            // Returns null, and adds nothing, when the grantee already has a record in the list,
            // including one already marked Remove.
            var item = UFOLDER_ACCESS_List.FirstOrDefault(ruf => ruf.ISN_GRANTEE == Grantee);

            return (item == null) ? Insert(Grantee) : null;
        }

        /// <summary>
        /// Удалит записи так, чтобы у пользователя Grantee
        /// пропал доступ к папке
        /// </summary>
        /// <param name="Grantee"></param>
        public void Subtract(int Grantee)
        {
            // ToList copies the matches before Delete runs on each one.
            UFOLDER_ACCESS_List
                .Where(ruf => ruf.ISN_GRANTEE == Grantee)
                .ToList()
                .ForEach(Delete);
        }

        public void Clear()
        {
            UFOLDER_ACCESS_List.ForEach(Delete);
        }

        private void Delete<T>(T ruf) where T : UFOLDER_ACCESS_Entity
        {
            // A pending copy of the same record in Changes is dropped first. The record is then
            // put back with state Remove, so only the removal remains.
            UFOLDER_ACCESS_Entity ins = Changes.GetMerged<UFOLDER_ACCESS_Entity>(ruf.Ref);
            if (ins != null)
                Changes.Remove(ins);

            ruf._State = EntityStateEnum.Remove;
            Changes.Put(ruf);      
        }

        #endregion

        #region Служебные методы
        public override bool BeforeSave()
        {
            return true;
        }
        public static IEntityHelper CreateHelper(UFOLDER_ACCESS_Entity entity, RequestContextBase context)
        {
            return new UFOLDER_ACCESS_Helper() { Context = context, Entity = entity };
        }
        /// <summary>
        /// Returns false without touching searchArguments.
        /// </summary>
        public static bool AppendUserCanViewCritery(SearchArguments searchArguments, RequestContextBase requestContextBase)
        {
            return false;
        }
        #endregion
        #region Временное

        public void Save()
        {
            Changes.Save();
        }

        #endregion
    }
}
