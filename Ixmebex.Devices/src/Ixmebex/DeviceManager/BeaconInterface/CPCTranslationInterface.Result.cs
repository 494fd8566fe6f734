/*
 * The result code of the codec calls that means the string was translated. Any other code,
 * including the 0 the wrappers return when the codec cannot be called, leaves the caller with its
 * untranslated string.
 */
namespace Ixmebex.DeviceManager.BeaconInterface
{
    public partial class CPCTranslationInterface
    {
        public static class Result
        {
            public const int SUCCESS = 1;
        }
    }
}
