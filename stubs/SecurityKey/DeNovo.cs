/*
 * Stand-in for the USB security-key library, which is not available here. DeNovo is the settings
 * record the library reads from an attached key. No key can be attached, so the only record there
 * is describes no key: no product, no key type, no expiry, a zero countdown and no status flags.
 */
namespace Ixmebex.Security
{
    public class DeNovo
    {
        public eDeNovoProductType DeNovoType { get; } = eDeNovoProductType.NONE;

        public eKeyType DeNovoKeyType { get; } = eKeyType.NoKey;

        public eProductMapType eType { get; } = eProductMapType.Legacy;

        public eExpiryType ExpiryType { get; } = eExpiryType.ExpiryTypeNOTSET;

        public uint ExpiryCountDown { get; }

        public int Status { get; }
    }
}
