/*
 * Base for typed access to a shared list of user parameter rows found by PARM_NAME. ParmAs reads a
 * value as string, bool, int, long or their nullable forms. SetVal and SetYesNoVal write values
 * back as text. Every path runs a subclass check first, uses only the first row with the name, and
 * changes the entity without saving it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public abstract class XXX_PARMS_Helper
	{
		/// <summary>
		/// The list passed to the constructor is stored as is, so writes change rows the caller
		/// also holds.
		/// </summary>
		protected readonly List<USER_PARMS_Entity> _parms;

		public XXX_PARMS_Helper(List<USER_PARMS_Entity> parms)
		{
			_parms = parms;
		}

		protected abstract void TestUserParmForRead(USER_PARMS_Entity userParm, string parmName);
		protected abstract void TestUserParmForWrite(USER_PARMS_Entity userParm, string parmName);

		protected T ParmAs<T>(string parmName)
		{
			USER_PARMS_Entity userParm = (from up in _parms where up.PARM_NAME == parmName select up).FirstOrDefault();
			// userParm is null when no row matches and is dereferenced afterwards, so the read
			// check must reject a missing row.
			TestUserParmForRead(userParm, parmName);
            if (typeof(T) == typeof(string))
            {
                return (T)(object)userParm.PARM_VALUE;
            }
            else if (typeof(T) == typeof(bool))
            {
                return (T)(object)userParm.ValueAsBool();
            }
            else if (typeof(T) == typeof(int))
			{
				return (T)(object)userParm.ValueAsInt();
			}
			else if (typeof(T) == typeof(int?))
			{
				int val;
				// Text that does not parse gives null instead of throwing. For example, "" becomes
				// null and "42" becomes 42.
				return (T)(object)(int.TryParse(userParm.PARM_VALUE, out val) ? val : (int?)null);
			}
			else if (typeof(T) == typeof(long))
			{
				return (T)(object)userParm.ValueAsLong();
			}
            else if (typeof(T) == typeof(long?))
			{
				long val;
				return (T)(object)(long.TryParse(userParm.PARM_VALUE, out val) ? val : (long?)null);
			}
			else
			{
				throw AppTrace.Err("Преобразование параметра к данному типу не возможно. Тип: {0}", typeof(T).Name);
			}
		}

		protected void SetVal<T>(string parmName, T val)
		{
			USER_PARMS_Entity userParm = (from up in _parms where up.PARM_NAME == parmName select up).FirstOrDefault();
			TestUserParmForWrite(userParm, parmName);

			if (typeof(T) == typeof(int) || typeof(T) == typeof(int?) || typeof(T) == typeof(long) || typeof(T) == typeof(long?))
			{
				// A null int? or long? is stored as "", because Convert.ToString returns an empty
				// string for null.
				userParm.PARM_VALUE = Convert.ToString(val);
			}

            if (typeof(T) == typeof(bool))
            {
                // Keeps the stored spelling. With "Y" stored, true writes "Y"; with "NO" stored,
                // true writes "YES". This also runs the read check.
                string pt = ParmAs<string>(parmName);
                bool v = Convert.ToBoolean(val);

                if (pt == "1" || pt == "0")             // по умолчанию
                {
                    userParm.PARM_VALUE = v ? "1" : "0";
                }
                else if (pt == "YES" || pt == "NO")     // по умолчанию для No1
                {
                    userParm.PARM_VALUE = v ? "YES" : "NO";
                }
                else if (pt == "Y" || pt == "N")
                {
                    userParm.PARM_VALUE = v ? "Y" : "N";
                }
                else if (pt == "Yes" || pt == "No")
                {
                    userParm.PARM_VALUE = v ? "Yes" : "No";
                }
                else
                {
                    throw AppTrace.Err(
                        $"Приведение строки '{pt} ' к типу bool не предусмотрено.");
                }
            }

            // The type tests are exclusive, so at most one write happens. Any other T leaves the
            // value unchanged without error.
            if (typeof(T) == typeof(string))
			{
				userParm.PARM_VALUE = Convert.ToString(val);
			}
		}

		/// <summary>
		/// Always writes YES or NO, whatever spelling is stored, unlike SetVal for bool.
		/// </summary>
		protected void SetYesNoVal(string parmName, bool val)
		{
			USER_PARMS_Entity userParm = (from up in _parms where up.PARM_NAME == parmName select up).FirstOrDefault();
			TestUserParmForWrite(userParm, parmName);
			userParm.PARM_VALUE = val ? "YES" : "NO";
		}
	}
}
