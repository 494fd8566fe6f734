/*
 * Stand-in for the USB security-key library: how a key's licence expires. The names are those the
 * callers test; ExpiryTypeNOTSET, the value of a record with no key, comes first.
 */
namespace Ixmebex.Security
{
    public enum eExpiryType
    {
        ExpiryTypeNOTSET,
        ExpiryTypeDaysAfterActivation,
        ExpiryTypeDaysAfterFirstPower,
        ExpiryTypePermanentActivationOn,
        standard,
        expiryDate,
        Calendar,
        Date,
        Days
    }
}
