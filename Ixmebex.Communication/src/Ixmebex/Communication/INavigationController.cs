/*
 * A navigation sensor hub as seen by its ports and by the rest of the suite: its UID, which stamps
 * the times of the bytes it delivers and of the sends it schedules, whether its ports must stay
 * powered, its time synchronisation, its name, its management connection (address, port, status)
 * with the requests that refresh its network settings, firmware version, clock and power supply
 * states, the states and readings of its supplies, and a notification when any of these change.
 * Save writes its settings as a child of the given element and Update reads them back.
 */
namespace Ixmebex.Communication
{
    using System.Net;
    using System.Xml;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.UID;

    public interface INavigationController : ICommunicationsController, ITimeSync
    {
        NavControllerDeviceUID UID { get; }

        bool RequiresPermanentPower { get; set; }

        string Name { get; }
        void SetName(string sName);

        void SetSyncOffset(int nOffsetMs);

        void Connect(IPAddress ipAddress, int nMgmtPort);
        void UnInitialise();
        void Update(XmlElement element);
        void Save(XmlDocument doc, XmlElement parent);
        ControllerStatus.State GetStatus();

        string GetIPAddress();
        int GetMgmtPort();
        string GetFirmware();

        void RequestNetworkSettings();
        void RequestVersionInfo();
        void RequestDate();
        void RequestTime();
        void RequestPSUStatus();

        PSUStatus Get48VoltsPSUStatus();
        PSUStatus Get24VoltsPSUStatus();
        PSUStatus Get5VoltsPSUStatus();
        PSUStatus Get3v3VoltsPSUStatus();
        PSUStatus GetTempPSUStatus();
        PSUStatus GetTcvr3PSUStatus();
        PSUStatus GetTcvr4PSUStatus();
        PSUStatus GetTcvr5PSUStatus();
        double GetTcvr3Voltage();
        double GetTcvr4Voltage();
        double GetTcvr5Voltage();
        double GetTcvr3Current();
        double GetTcvr4Current();
        double GetTcvr5Current();

        void SubscribeTo_NavControllerPropertyChanged(BaseSuperDelegate del, long nMaxNotifyRateMs = 0);
        void UnSubscribeTo_NavControllerPropertyChanged(BaseSuperDelegate del);
        void UnSubscribeTo_CommunicationState(BaseSuperDelegate del);
    }
}
