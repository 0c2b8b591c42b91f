using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Readers for PARM_VALUE. Unlike the PRJ_DEFAULT_VALUE versions, the numeric readers have no
    /// default for null, so a null value fails the parse and throws.
    /// </summary>
    public static class USER_PARMS_Entity_ValueExtensions
    {
        /// <summary>
        /// Получить строковое значение как значение типа <see cref="System.Int64" />.
        /// В случае ошибки преобразования бросается исключение авторизации.
        /// </summary>
        public static long ValueAsLong(this USER_PARMS_Entity self)
        {
            long result;
            // TryParse returns false for null, so a missing value throws here instead of giving 0.
            if (long.TryParse(self.PARM_VALUE, out result))
            { return result; }
            throw AppTrace.Err("Недопустимое значение параметра (запрошено значение типа long): {0} = '{1}'", self.PARM_NAME, self.PARM_VALUE);
        }

        /// <summary>
        /// Получить строковое значение как значение типа <see cref="System.Boolean" />. Допустимые значения: &apos;Y&apos;, &apos;y&apos; или &apos;1&apos; (true) или все остальное (false).
        /// </summary>
        public static bool ValueAsBool(this USER_PARMS_Entity self)
        {
            // Null counts as false; a value counts as true only when its first character is 'Y',
            // 'y' or '1'.
            return (self.PARM_VALUE ?? "").IndexOfAny(new char[] { 'Y', 'y', '1' }) == 0; // NOTE для совместимости со старой библиотекой DOGCORE дополнительно проверяем на 'y'.
        }

        /// <summary>
        /// Получить строковое значение как значение типа <see cref="System.Int32" />.
        /// В случае ошибки преобразования бросается исключение авторизации.
        /// </summary>
        public static int ValueAsInt(this USER_PARMS_Entity self)
        {
            int result;
            // Values outside the Int32 range, such as "3000000000", fail the parse and throw even
            // though ValueAsLong would accept them.
            if (int.TryParse(self.PARM_VALUE, out result))
            { return result; }
            throw AppTrace.Err("Недопустимое значение параметра (запрошено значение типа int): {0} = '{1}'", self.PARM_NAME, self.PARM_VALUE);
        }
    }
}
