/*
 * Implements both operations for 32-bit processes by forwarding straight to exports of a native
 * library resolved by name on first call; the wrappers add no checks of their own.
 */
using System;
using System.Runtime.InteropServices;

namespace Briraria.Delo96.Api.License
{
  class bitwise32 : bitwise
  {

    /// <summary>
    /// The entry point is the decorated stdcall export name, whose suffix is the byte count of the
    /// three 4-byte arguments.
    /// </summary>
    [DllImport("bitwise.dll", EntryPoint = "_crc32@12", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern UInt32 crc32([MarshalAs(UnmanagedType.U4)] UInt32 aStart, Byte[] blob, [MarshalAs(UnmanagedType.U4)] UInt32 nSize);

    [DllImport("bitwise.dll", EntryPoint = "shiftbits", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern UInt32 shiftbits([MarshalAs(UnmanagedType.U4)] UInt32 aPrevKey);

    internal override UInt32 Crc32(UInt32 start, byte[] blob, UInt32 nSize)
    {
      return crc32(start, blob, nSize);
    }

    internal override UInt32 Shiftbits(UInt32 aPrevKey)
    {
      return shiftbits(aPrevKey);
    }
  }
}
