/*
 * Native checksum and key-stepping operations, implemented once per process bitness.
 */
using System;

namespace Briraria.Delo96.Api.License
{
  abstract class bitwise
  {
    internal abstract UInt32 Crc32(UInt32 start, byte[] blob, UInt32 nSize);

    internal abstract UInt32 Shiftbits(UInt32 aPrevKey);
  }
}
