using Briraria.Delo.Common;
using System;

namespace Briraria.Delo96.Api.Entities
{
    /// <summary>
    /// Readers for the parameter VALUE string. A null VALUE reads as false or as zero, never as an
    /// error.
    /// </summary>
    public static class PRJ_DEFAULT_VALUE_Entity_ValueExtensions
    {
        /// <summary>
        /// Получить строковое значение как значение типа <see cref="System.Boolean" />. Допустимые значения: &apos;Y&apos;, &apos;y&apos; или &apos;1&apos; (true) или все остальное (false).
        /// </summary>
        public static bool ValueAsBool(this PRJ_DEFAULT_VALUE_Entity self)
        {
            // Only the first character matters: "Yes", "yes" and "10" give true, while " Y", "N"
            // and the empty string give false.
            return (self.VALUE ?? "").IndexOfAny(new char[] { 'Y', 'y', '1' }) == 0; // NOTE для совместимости со старой библиотекой DOGCORE дополнительно проверяем на 'y'.
        }

        /// <summary>
        /// Получить строковое значение как значение типа <see cref="System.Int32" />.
        /// В случае ошибки преобразования бросается исключение авторизации.
        /// </summary>
        public static int ValueAsInt(this PRJ_DEFAULT_VALUE_Entity self)
        {
            int result;
            // A null VALUE is parsed as "0" and returns 0. The empty string, whitespace or
            // out-of-range text such as "3000000000" fails the parse and throws.
            if (int.TryParse(self.VALUE ?? "0", out result))
            { return result; }
            throw AppTrace.Err("Недопустимое значение параметра (запрошено значение типа int): {0} = '{1}'", self.DEFAULT_ID, self.VALUE);
        }

        /// <summary>
        /// Получить строковое значение как значение типа <see cref="System.Int64" />.
        /// В случае ошибки преобразования бросается исключение авторизации.
        /// </summary>
        public static long ValueAsLong(this PRJ_DEFAULT_VALUE_Entity self)
        {
            long result;
            // As with the int version, null gives 0 and unparsable text throws, naming DEFAULT_ID
            // in the message.
            if (long.TryParse(self.VALUE ?? "0", out result))
            { return result; }
            throw AppTrace.Err("Недопустимое значение параметра (запрошено значение типа long): {0} = '{1}'", self.DEFAULT_ID, self.VALUE);
        }
    }
}
