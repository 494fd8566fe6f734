/*
 * Stand-in for the USB security-key library: the status bits callers test in DeNovo.Status. A
 * record with no key has none of them set.
 */
namespace Ixmebex.Security
{
    [System.Flags]
    public enum eStatusFlags
    {
        StatusFlag_HasExpired = 1,
        StatusFlag_CarrierFailure = 2,
        StatusFlag_NoCarrier = 4
    }
}
