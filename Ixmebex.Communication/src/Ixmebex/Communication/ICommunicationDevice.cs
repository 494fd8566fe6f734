/*
 * A port that device drivers talk through: a PC serial port, a UDP or SNTP socket, a hub port or a
 * device that passes data on. Drivers send bytes at once or at a scheduled instrument time,
 * subscribe to received packets and connection changes, and set the line settings, trigger
 * behaviour and supply voltage where the port supports them.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.IO.Ports;
    using System.Net;
    using Ixmebex.Helpers;
    using Ixmebex.Time;

    public delegate void ReceiveData(object sender, ReceivedDataEventArgs e);

    public delegate void ReceiveDiscoveredData(object sender, EventArgs e);

    public delegate void Connected(object sender, EventArgs e);

    public interface ICommunicationDevice
    {
        long TimestampOriginatorUID { get; }
        ITimeSync TimeSync { get; }
        void SyncToTimeMessageNow();

        bool Close();
        void Flush();
        void Reconnect();
        string GetName();
        string GetPortType();

        bool SendBreak(int nBreakLengthMs);
        void SetBreakState(bool bOn);
        bool Transmit(byte[] bData);
        bool Transmit(byte[] bData, InstrumentTime TransmitTime);
        bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime);
        bool SubscribeForReception(ReceiveData RXDataHandler);
        bool UnSubscribeForReception(ReceiveData RXDataHandler);
        void SubscribeForIsConnected(Connected ConnectedHandler);
        void UnSubscribeForIsConnected(Connected ConnectedHandler);
        bool CanSchedule();

        void SetHandshaking(Handshake eHandShake);
        void SetPortFunction(PortFunction ePortFunction);
        bool SetTriggerType(bool bPositive);
        bool SetTriggerLength(int nLengthMicroseconds);
        bool SetTriggerPortAssociation(string sName);
        bool SetPortVoltage(Voltages eVoltage);

        int ReferenceCount { get; set; }
        int BaudRate { get; set; }
        int Databits { get; set; }
        Parity Parity { get; set; }
        StopBits Stopbits { get; set; }
        Handshake FlowControl { get; set; }
        DataParityStop DataParityStop { get; set; }
        IPAddress IpAddress { get; set; }
        long MacAddress { get; set; }
    }
}
