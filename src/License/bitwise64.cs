/*
 * Implements the same two operations for 64-bit processes against a separate native library;
 * Unpack chooses this class whenever IntPtr.Size is not 4.
 */
using System;
using System.Runtime.InteropServices;

namespace Briraria.Delo96.Api.License
{
  class bitwise64 : bitwise
  {
    /// <summary>
    /// Undecorated export name, since 64-bit exports carry no stdcall suffix and the declared
    /// calling convention is ignored there.
    /// </summary>
    [DllImport("bitwise64.dll", EntryPoint = "crc32", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern UInt32 crc32([MarshalAs(UnmanagedType.U4)] UInt32 aStart, Byte[] blob, [MarshalAs(UnmanagedType.U4)] UInt32 nSize);

    [DllImport("bitwise64.dll", EntryPoint = "shiftbits", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern UInt32 shiftbits([MarshalAs(UnmanagedType.U4)] UInt32 aPrevKey);

    internal override UInt32 Crc32(uint start, byte[] blob, uint nSize)
    {
      return crc32(start, blob, nSize);
    }

    internal override UInt32 Shiftbits(uint aPrevKey)
    {
      return shiftbits(aPrevKey);
    }
  }
}
