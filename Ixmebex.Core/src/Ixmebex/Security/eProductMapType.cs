/*
 * The layout of the product map held on a security key, also passed to the calibration library
 * when a product description is requested. NoSys marks a key map with no system on it.
 */
namespace Ixmebex.Security
{
    public enum eProductMapType
    {
        Legacy,
        eSimple,
        ASV,
        NoSys
    }
}
