/*
 * Managed copy of the product record that the native security-key library returns for a product
 * map: SimpleProduct says what kind of product the key holds and whether the calibration
 * processing is licensed on it.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct Product
{
    public SimpleProduct SimpleProduct;
}

[StructLayout(LayoutKind.Sequential)]
public struct SimpleProduct
{
    public eProductType eType;
    [MarshalAs(UnmanagedType.U1)]
    public bool Casius;
}
