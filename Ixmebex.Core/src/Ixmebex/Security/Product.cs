/*
 * Managed copy of the product record that the native security-key library (CallGetProduct)
 * returns for a product map; its SimpleProduct part says which map type the key holds and whether
 * the calibration processing is licensed on it.
 */
using System.Runtime.InteropServices;

namespace Ixmebex.Security
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Product
    {
        public SimpleProduct SimpleProduct;
    }
}
