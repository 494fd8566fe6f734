/*
 * The extra settings of a PC serial port: flow control and the combined data, parity and stop
 * setting, plus the network identity the device behind it may report, and the switch that makes
 * a trigger input's line changes reach the port's subscribers.
 */
namespace Ixmebex.Communication
{
    using System.IO.Ports;
    using System.Net;

    public interface IStandardSerial
    {
        Handshake FlowControl { get; set; }
        DataParityStop DataParityStop { get; set; }
        IPAddress IpAddress { get; set; }
        long MacAddress { get; set; }

        void EnableTriggerPortEvents();
    }
}
