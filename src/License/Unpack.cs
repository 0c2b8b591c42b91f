using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Briraria.Delo96.Api.License
{
    static class Unpack 
    {
        /// <summary>
        /// GetDate treats this date as an unfilled field and returns null for it.
        /// </summary>
        private static DateTime baseDate = new DateTime(2003, 1, 1);
        private const int StartPoint = 8;
        /// <summary>
        /// Nine 4-byte words per subsystem: Id, Users, Expired (3 words), Enabled (3 words) and
        /// Trial.
        /// </summary>
        private const int SsdSize = 36; //размер одной подсистемы в байтах

        /// <summary>
        /// Извлечение данных из кода лицензии.
        /// </summary>
        /// <param name="buffer">код лицензии</param>
        /// <param name="dbid">код базы</param>
        /// <param name="ver">номер версии</param>
        internal static List<SSD> GetSubSystemInfo(byte[] buffer, string dbid, int ver)
        {
          // проверка входного буфера - он должен быть кратен 4 байтам
          int len0 = buffer.Length;
          // Round the length up to a multiple of 4, e.g. 10 bytes becomes 12. The padding stays
          // zero, and the original length is passed on so the checksum skips it.
          int len1 = (buffer.Length / Marshal.SizeOf(typeof(UInt32))) * Marshal.SizeOf(typeof(UInt32));
          if (len1 < buffer.Length) len1 += Marshal.SizeOf(typeof(UInt32));
          byte[] buffer1 = new byte[len1];
          Array.Copy(buffer, 0, buffer1, 0, len0);
          return GetSubsystemsInfo(Encoding.UTF8.GetBytes(dbid), buffer1, len0, ver);
        }
        /// <summary>
        /// Декомпрессия ключей
        /// </summary>
        /// <param name="dbkey">уникальный код базы</param>
        /// <param name="lic">зашифрованная лицензия</param>
        /// <returns>Список ключей по диакритическим спискам</returns>
        private static List<SSD> GetSubsystemsInfo(byte[] dbkey, byte[] lic, int length, int ver)
        {
            // unpaked will be return parameter
            List<SSD> unpaked = new List<SSD>();
            //проверка битовой разрядности
            bitwise bw;
            // Chooses the native library that matches the process bitness.
            if (IntPtr.Size == 4)
                bw = new bitwise32();
            else
                bw = new bitwise64();
            // начало
            UInt32 startKey = 0;
            // первый key - от кода базы

            startKey = bw.Crc32(0, dbkey, (uint)dbkey.Length);
            // декомпрессия ключей
            byte[] lic1 = new byte[lic.Length];
            int count = lic.Length / sizeof(UInt32);

            for (int i = 0; i < count; i++)
            {
                // The key advances before each word, so word 0 already uses the second key. This
                // order must match the one used to encode.
                startKey = bw.Shiftbits(startKey);
                UInt32 ui = BitConverter.ToUInt32(lic, i * sizeof(UInt32));
                ui = ui ^ startKey;
                BitConverter.GetBytes(ui).CopyTo(lic1, i * sizeof(UInt32));
            }

            UInt32 send = 0, rcrc = 0;

            // Word 0 holds the checksum over the following length - 4 bytes. Word 1 is the
            // version, word 2 the subsystem count, and words from 3 on hold one offset per
            // subsystem.
            rcrc = BitConverter.ToUInt32(lic1, 0);

            byte[] slic = new byte[length - sizeof(UInt32)];
            Array.Copy(lic1, sizeof(UInt32), slic, 0, slic.Length);

            if (length >= 4)
            {
                try
                {
                    send = bw.Crc32(0, slic, (uint)(length - sizeof(UInt32)));
                }
                catch (Exception ex)
                {
                    throw new Exception(String.Concat("Ошибка вычиcления контрольной суммы. ", ex.Message));
                }
            }
            else
                throw new Exception("Лицензия повреждена");
            if (rcrc != send)
                throw new Exception("Лицензия повреждена. Несовпадение контрольных сумм.");

            if (ver != (long)BitConverter.ToUInt32(lic1, sizeof(UInt32)))
                throw new Exception("Неверный номер версии");

            int numSubsys = (int)BitConverter.ToUInt32(lic1, 2 * sizeof(UInt32));
            for (int i = 0; i < numSubsys; i++)
            {
                // The stored offset is moved on by one 4-byte word, e.g. 40 becomes byte 44 of
                // lic1.
                int numSsd = (int)offset(lic1, (i + 3)) + sizeof(UInt32);
              unpaked.Add
                (
                new SSD
                {
                  Id = GetValue(lic1, numSsd, 0),
                  Users = GetValue(lic1, numSsd, 1),
                  Expired = GetDate(lic1, numSsd, 2),
                  Enabled = GetDate(lic1, numSsd, 5),
                  Trial = GetValue(lic1, numSsd, 8)
                }
                );
            }
            return unpaked;
        }

        /// <summary>
        /// из зашифрованной лицензии извлекает число по смещению
        /// </summary>
        /// <param name="licEncr">Зашифрованная лицензия</param>
        /// <param name="i">Смещение</param>
        /// <returns></returns>
        private static uint offset(byte[] licEncr, int i)
        {
            return BitConverter.ToUInt32(licEncr, i * sizeof(UInt32));
        }


        /// <summary>
        /// Экстрактит значения полей ssd из зашифрованной лицензии
        /// </summary>
        /// <param name="licEncr">Зашифрованная лицензия</param>
        /// <param name="numSsd">Номер ssd в зашифрованной лицензии</param>
        /// <param name="offset">Смещение</param>
        /// <returns></returns>
        private static uint GetValue(byte[] licEncr, int numSsd, int offset)
        {
            return BitConverter.ToUInt32(licEncr, numSsd + offset * sizeof(UInt32));
        }
        /// <summary>
        /// Экстрактит значения полей  типа дата из ssd зашифрованной лицензии
        /// </summary>
        /// <param name="licEncr">Зашифрованная лицензия</param>
        /// <param name="numSsd">Номер ssd в зашифрованной лицензии</param>
        /// <param name="offset">Смещение</param>
        /// <returns></returns>
        private static DateTime? GetDate(byte[] licEncr, int numSsd, int offset)
        {
            // Day, month and year come from three consecutive words. DateTime throws
            // ArgumentOutOfRangeException for an invalid combination such as month 0.
            var ret = new DateTime(
                (int)GetValue(licEncr, numSsd, offset + 2), //год
                (int)GetValue(licEncr, numSsd, offset + 1), //месяц
                (int)GetValue(licEncr, numSsd, offset) //число
                );
            return ret == baseDate ? null : (DateTime?)ret; // 01.01.2003 - поле даты не заполнено
        }
    }
}
