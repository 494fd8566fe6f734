/*
 * The transceiver settings a beacon reads from the transceiver that carries its telemetry: how
 * long the transceiver waits for a telemetry reply.
 */
namespace Ixmebex.DeviceManager.TransceiverInterface
{
    public interface ITransceiverProperties
    {
        Telemetry_Wait TelemetryWait { get; }
    }
}
