/*
 * The 64-bit value filled in by the Windows performance counter calls.
 */
namespace Ixmebex.Communication
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential)]
    public struct LARGE_INTEGER
    {
        public long QuadPart;
    }
}
