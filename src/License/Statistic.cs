/*
 * Computes license usage figures from database queries run through WorkContext.Current.Head.Fill.
 * Calculate sums user counts per system number from rights strings. GetSystems joins those sums
 * with the licensed options from ILicenseInfo, and GetUserCount reads the totals of all, unblocked
 * and admin-blocked users.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Briraria.Delo.Abstractions.DI;
using Briraria.Delo.Abstractions.License;
using Briraria.Delo.Common;
namespace Briraria.Delo96.Api.License
{
    public class Statistic
    {
        public static Dictionary<uint, int> Calculate()
        {

            Dictionary<uint, int> result = new Dictionary<uint, int>();


            WorkContext.Current.Head.Fill(" UserStat", delegate (DbDataReader r, string[] n)
            {
                while (r.Read())
                {
                    string rights = r.GetString(0) ?? "";
                    int count = Convert.ToInt32(r.GetValue(1));
                    for (uint systemId = 1u; systemId <= rights.Length; systemId++)
                    {
                        // Position n of the rights string stands for system n. For example, rights
                        // 1101 with count 5 adds 5 to systems 1 and 4, while system 2 is skipped
                        // because position 1 is also set.
                        if (rights[(int)systemId - 1] == '1' && (systemId != 2 || rights[0] != '1'))
                        {
                            if (!result.ContainsKey(systemId))
                            {
                                result[systemId] = count;
                            }
                            else
                            {
                                result[systemId] += count;
                            }
                        }
                    }
                }
            });
            return result;
        }
        /// <summary>
        /// Runs lazily as an iterator, so Calculate and the license lookup happen only when
        /// enumeration starts. Options with no computed count keep the default ActualUsers.
        /// </summary>
        public static IEnumerable<SSD> GetSystems()
        {
            var _calulate = Calculate();
            var _licenseInfo = StaticServiceProvider
                .GetService<ILicenseInfo>();
            var option = _licenseInfo.GetLicensedOptions();
            foreach (var info in option)
            {
                SSD si = new SSD
                {
                    Id = info.Id,
                    Expired = info.Expired,
                    Trial = info.Trial,
                    Users = info.Users
                };


                if (_calulate.TryGetValue(si.Id, out int value))
                {
                    si.ActualUsers = value;
                }

                yield return si;
            }
        }
        public static UserCount GetUserCount()
        {
            UserCount userCount = new UserCount();
            WorkContext.Current.Head.Fill(" UserCount", delegate (DbDataReader r, string[] n)
            {
                // Each row overwrites the previous values, so only the last row counts.
                while (r.Read())
                {
                    userCount.All = Convert.ToUInt32(r.GetValue(0));
                    userCount.NotBlocked = Convert.ToUInt32(r.GetValue(1));
                    userCount.BlockedByAdmin = Convert.ToUInt32(r.GetValue(2));
                    // The remainder is counted as blocked for bad passwords: All 10, NotBlocked 7
                    // and BlockedByAdmin 2 give 1.
                    userCount.BlockedBecauseOfBadPassword = userCount.All - (userCount.NotBlocked + userCount.BlockedByAdmin);
                }
            });
            return userCount;
        }


    }
}
