/*
 * The command-set features that depend on the transceiver's protocol version. The command base
 * class lists which version brought in each one and checks a command's option against the version
 * the transceiver reports; All passes on every version.
 */
namespace TypeIVCommandSet
{
    public enum ProtocolOptions
    {
        All,
        Time,
        CommandTagging,
        PVTTelemetryParameter,
        SXCPerChannelParameter,
        HPTInternalAttitudeCapability,
        SMS,
        TTF,
        ExtendedDoppler,
        TS9,
        DiscoveryJxJy,
        BeaconPosition
    }
}
