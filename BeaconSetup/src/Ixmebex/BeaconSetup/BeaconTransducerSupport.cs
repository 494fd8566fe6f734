/*
 * Lists which transducer types a beacon supports; OmniAndDirectional's 3 equals OmniOnly plus
 * DirectionalOnly.
 */
namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Transducer types supported by a beacon
    /// </summary>
    public enum BeaconTransducerSupport
    {
        None = 0,
        OmniOnly = 1,
        DirectionalOnly = 2,
        OmniAndDirectional = 3,
    }
}
