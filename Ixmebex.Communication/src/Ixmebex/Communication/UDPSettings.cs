/*
 * The parts of a UDP port name as EthernetHelpers writes and reads it: transmit mode, address and
 * port, receive mode, address and port, and the hub port that powers the device.
 */
namespace Ixmebex.Communication
{
    public class UDPSettings
    {
        public UDPTransferMode TransmitMode { get; set; }
        public string TransmitIPAddress { get; set; }
        public int TxPort { get; set; }
        public UDPTransferMode ReceiveMode { get; set; }
        public string ReceiveIPAddress { get; set; }
        public int RxPort { get; set; }
        public string NSHPowerPort { get; set; }
    }
}
