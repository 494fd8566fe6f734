/*
 * The simple part of a security-key product record: the product map type and the calibration
 * processing licence flag, laid out as the native library writes them.
 */
using System.Runtime.InteropServices;

namespace Ixmebex.Security
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SimpleProduct
    {
        public eProductMapType eType;
        [MarshalAs(UnmanagedType.U1)]
        public bool Casius2;
    }
}
