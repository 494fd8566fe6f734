/*
 * Where the time provider's common time currently comes from. Internal is the PC's own clock and
 * the state before any source is set; the others name external time-of-day inputs (serial
 * sentences, external interrupt, the NSH/ESH hubs with or without their PPS, network time, PC
 * serial ports timestamping sentence and pulse, or a time-of-day receiver).
 */
namespace Ixmebex.Time
{
    public enum ETimeSource
    {
        Internal,
        Serial,
        ExternalInterrupt,
        NSH,
        NSH_PPS,
        ESH_PPS,
        Network,
        PCSerialPortTimestamped,
        TODSynchronised
    }
}
