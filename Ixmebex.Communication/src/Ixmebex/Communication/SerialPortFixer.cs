/*
 * Clears the "abort on error" flag of a Windows serial port before it is opened. With that flag
 * set, one line error makes the driver fail every later read and write until the error is
 * cleared, which the .NET port never does. Execute opens the device, reads its DCB, clears the
 * flag and writes it back. Off Windows the native calls are missing and Execute throws, which its
 * caller ignores.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Microsoft.Win32.SafeHandles;

    public static class SerialPortFixer
    {
        private const uint GENERIC_READ_WRITE = 0xC0000000;
        private const uint OPEN_EXISTING = 3;
        private const int DCB_FLAGS_OFFSET = 8;
        private const int ABORT_ON_ERROR_BIT = 14;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, IntPtr securityAttrs, uint dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetCommState(SafeFileHandle hFile, byte[] lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetCommState(SafeFileHandle hFile, byte[] lpDCB);

        public static void Execute(string sPortName)
        {
            using (SafeFileHandle handle = CreateFile(@"\\.\" + sPortName, GENERIC_READ_WRITE, 0, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
            {
                if (handle.IsInvalid)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                // The DCB is 28 bytes: DCBlength, BaudRate, then the 32-bit flag word.
                byte[] dcb = new byte[28];
                BitConverter.GetBytes(dcb.Length).CopyTo(dcb, 0);
                if (!GetCommState(handle, dcb))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                uint flags = BitConverter.ToUInt32(dcb, DCB_FLAGS_OFFSET) & ~(1u << ABORT_ON_ERROR_BIT);
                BitConverter.GetBytes(flags).CopyTo(dcb, DCB_FLAGS_OFFSET);
                if (!SetCommState(handle, dcb))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
        }
    }
}
