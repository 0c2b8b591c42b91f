using Briraria.Delo.Common;
using Briraria.Delo96.Api;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo96.Api.Entities.Helpers;
using Briraria.Delo96.Api.Update;
using System;

namespace Briraria.Delo.Wapi
{
    /// <summary>
    /// Временное решение для пакетных заданий (на случай показа) - синхронизация процессов между нодами кластера
    /// </summary>
    public class CustomStorageSyncHelper
    {
        private delegate bool DbTranDelegate();

        /// <summary>
        /// Запускает коллбек-функцию в транзакции
        /// </summary>
        /// <param name="callback"></param>
        private static void DbTran(DbTranDelegate callback)
        {
            // Runs the callback in a database transaction: commits when it returns true, rolls
            // back when it returns false or throws.
            var head = WorkContext.Current.Head;
            head.BeginDbTran();
            try
            {
                if (callback())
                {
                    head.Commit();
                }
                else
                {
                    head.Rollback();
                }
            }
            catch
            {
                head.Rollback();
                throw;
            }
        }

        private static void GetDBLock(string id)
        {
            WorkContext.Current.Head.GetDBLock(id);
        }

        /// <summary>
        /// Синхронизация для пакетных заданий
        /// </summary>
        /// <param name="key">Ключ для поиска в custom_storage</param>
        /// <param name="timeLimit">Через какое время снимать пользовательский процесс.
        /// нельзя слишком быстро, т.к. иначе будет перебивать другие процессы (перевод документов)
        /// нельзя слишком долго, т.к. если процесс не созданся из-за сбоя,
        /// то через указанное время попробует создаться снова.</param>
        public static bool IsNotLocked(string key, int timeLimit = 10)
        {
            return IsNotLocked(key, 0, null, timeLimit);
        }

        /// <summary>
        /// Синхронизация для пакетных заданий
        /// </summary>
        /// <param name="key">Ключ для поиска в custom_storage</param>
        /// <param name="timeLimit">Через какое время снимать пользовательский процесс.
        /// нельзя слишком быстро, т.к. иначе будет перебивать другие процессы (перевод документов)
        /// нельзя слишком долго, т.к. если процесс не созданся из-за сбоя,
        /// то через указанное время попробует создаться снова.</param>
        /// <param name="ownerKind">вид объекта, с которым связан процесс (нпр, KIND_INSURANCE_FUND)</param>
        /// <param name="ownerId">ихо связанного объекта</param>
        public static bool IsNotLocked(string key, int ownerKind, string ownerId, int timeLimit = 10)
        {
            var type = typeof(CustomStorageSyncHelper);
            // The key is prefixed with the class's full name, so one custom_storage row and one DB
            // lock stand for one job across all nodes.
            var fullKey = $"{type.FullName}.{key}";
            bool notLocked = true;
            
            DbTran(() =>
            {
                // The DB lock is taken before reading, so two nodes cannot both see the record as
                // absent or stale and both take the job.
                GetDBLock(fullKey);
                var value = CUSTOM_STORAGE_Helper.LoadSingle(fullKey);
                if (value != null)
                {
                    // если запись существует, и давно не обновлялась - считаем, что процесс был убит предыдущим экземпляром
                    if ((DbDateTime.Now - Convert.ToDateTime(value)).TotalMinutes > timeLimit)
                    {
                        CUSTOM_STORAGE_Helper.SaveSingle(fullKey, DbDateTime.Now.ToString(), ownerKind, ownerId);
                        return true;
                    }
                    else
                    {
                        // A fresh record means another process holds the job: the result is false,
                        // and the rollback leaves the record unchanged.
                        notLocked = false;
                        return false;
                    }
                }
                else
                {
                    // если запись не существует
                    CUSTOM_STORAGE_Helper.SaveSingle(fullKey, DbDateTime.Now.ToString(), ownerKind, ownerId);
                    return true;
                }
            });

            // Returns true when this caller now owns the job, false when it is busy.
            return notLocked;
        }
    }
}
