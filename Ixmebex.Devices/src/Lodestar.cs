/*
 * Drives an inertial navigation unit over a framed serial link. Received chunks pass from
 * DecodeReceiveStream to ParseLodestarData. That method checks each frame's XOR checksum, strips
 * the header and hands the payload to per-message decoders, which publish observations, alarms,
 * events and text lines. Outgoing data leaves through the Transmit overloads, which prefix a
 * 10-bit message ID and byte-stuff it. A valid PSONTMS telegram sets m_bHadValidTMSMessage, which
 * gates attitude, navigation and aiding output, while PIC status flags (DPINS) decide which
 * decoders run. Timers drive ZDA output, staleness checks, aiding alarms and startup, and
 * background threads run startup, reset, shutdown and configuration transfer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Multimedia;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DataLogger;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS;
using Ixmebex.INS.Interface;
using Ixmebex.INS.LodestarStatus;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Time;
using Timer = Multimedia.Timer;
using Ixmebex;

public partial class Lodestar : Device_Communicable, Ixmebex.INS.Interface.IINS, Ixmebex.DeviceManager.AttitudeInterface.IAttitude, ICommunicationDevice, IManualCommand
{
    #region Private Member Data
    private Dictionary<SourceType, ComparisonData> m_ComparisonData = new Dictionary<SourceType, ComparisonData>();
    private bool m_bAHRSFunctional = true;
    private bool m_bINSFunctional = true;
    private bool m_bInitialSetup = true;
    /// <summary>
    /// Set by ParseForPICStatus on the receive path when a PIC status line is decoded, and waited
    /// on by GetLodestarPICStatus. Being auto-reset, one Set releases one wait. A Set made while
    /// nobody is waiting stays latched, so the next wait returns at once.
    /// </summary>
    private readonly AutoResetEvent m_PICStatusReceived = new AutoResetEvent(false);
    /// <summary>
    /// Feature flags collected from PIC status replies. Bits are only ever ORed in, never cleared.
    /// The DPINS bit gates the navigation, quality and MUSBL decoders, the aiding alarms and the 30
    /// s staleness checks.
    /// </summary>
    private LodestarPICStatus m_LodestarPICStatus;
    /// <summary>
    /// Last instrument-to-common time pair from a valid PSONTMS telegram, set back to null when a
    /// telegram reports itself invalid. RequestTimeOffsetDelegate hands it out together with the
    /// arrival time held in the next field.
    /// </summary>
    private TMSResponse m_LastTMSResponse;
    private InstrumentTime m_LastTMSResponseTimeOfArrial = InstrumentTime.MinValue;
    /// <summary>
    /// Signalled whenever a message-0 text reply contains the lowercase substring "ok".
    /// </summary>
    private AutoResetEvent m_CommandResponseReceived = new AutoResetEvent(false);
    /// <summary>
    /// Validity times of the last GGA, GLL and VTG messages forwarded by the filtering Transmit
    /// overload. That overload uses them to drop repeats within 950 ms, and ZDAOutputTimerElapsed
    /// uses them to line up the next ZDA send with the position messages.
    /// </summary>
    private InstrumentTime m_LastGGAValidityTime = InstrumentTime.MinValue;
    private InstrumentTime m_LastGLLValidityTime = InstrumentTime.MinValue;
    private InstrumentTime m_LastVTGValidityTime = InstrumentTime.MinValue;
    /// <summary>
    /// Value last written through the BaudRate property; the getter returns it and never reads the
    /// rate back from the unit.
    /// </summary>
    private int m_nBaudRate = 38400;
    /// <summary>
    /// Number of one-second startup timer ticks allowed before startup is reported as failed;
    /// m_nStartupSeconds counts those ticks.
    /// </summary>
    private const int MAX_STARTUP_TIME = 120;
    private int m_nStartupSeconds;
    /// <summary>
    /// True while a startup sequence runs. It blocks a second concurrent start and keeps PingDevice
    /// from forcing the port back to 115200 baud during the 9600-baud step.
    /// </summary>
    private bool m_bStarting;
    private int m_nLastTimeSource;
    /// <summary>
    /// Candidate rates for the first handshake. m_LastBaudRate indexes this list, and PingDevice
    /// advances it after each PIC status request that gets no reply, wrapping to 0.
    /// </summary>
    private readonly List<int> m_BaudRates = new List<int> { 115200, 9600, 19200, 38400, 57600 };
    private int m_LastBaudRate;
    /// <summary>
    /// Stays empty unless the constructor finds both the archive folder setting and a private
    /// folder path.
    /// </summary>
    private string m_sPathToLodestarConfig = "";
    private bool m_bAHRSTelegramUnsettled;
    /// <summary>
    /// While true, every text reply is appended to m_sTempBuffer. UploadConfigurationAsync keeps it
    /// raised for a fixed 5 s window and then writes the buffer out.
    /// </summary>
    private bool m_bExpectingFileUpload;
    /// <summary>
    /// Built by CheckAndDecodeBIST from the four version words; empty until the first BIST
    /// telegram.
    /// </summary>
    private string m_LodestarFirmwareVersion = "";
    /// <summary>
    /// Newest and previous navigation quality observations. Navigation state observations carry the
    /// previous one, and while the newest is null their integrity is forced to 0.
    /// </summary>
    private INavigationQualityObs m_LastNavQualObs;
    private INavigationQualityObs m_LastButOneNavQualObs;
    private const int CHECKSUMLENGTH = 1;
    private INSDeviceUID m_InertialSolutionDeviceUID;
    /// <summary>
    /// True after a PSONTMS telegram marked 'A'. It is cleared by a 'V' telegram, or by
    /// UpdateStatus after 5 s without time sync telegrams. CheckTimeSyncStatus returns it, so it
    /// gates attitude, navigation and MUSBL output.
    /// </summary>
    private bool m_bHadValidTMSMessage;
    /// <summary>
    /// Ticks of the Unix epoch, set in the constructor. Added to the PSONTMS UTC seconds to build a
    /// CommonTime.
    /// </summary>
    private long m_PTPTimeZero;
    /// <summary>
    /// Replaced as a whole by SetAvailableBeacons; searched when telegrams for beacons are built.
    /// </summary>
    private List<IBeacon> m_BeaconList = new List<IBeacon>();
    /// <summary>
    /// One-shot multimedia timer that its own handler re-arms with a computed period, giving
    /// roughly one ZDA message per second.
    /// </summary>
    private Timer m_ZDAOutputTimer;
    private NonReEntrantTimer m_CurrentStatus;
    private NonReEntrantTimer m_PSonLvrTimer;
    private NonReEntrantTimer m_NoMUSBLTimer;
    private NonReEntrantTimer m_AidingRejectedTimer;
    private NonReEntrantTimer m_StartupTimer;
    /// <summary>
    /// Timer intervals in seconds.
    /// </summary>
    private const int m_ZDAOUtputTimerInterval = 1;
    private const int m_PSonLvrTimerIntervalS = 60;
    private const int m_NoMUSBLTimerIntervalS = 30;
    private const int m_MUSBLRejectTimerIntervalS = 35;
    /// <summary>
    /// Instrument time of the last MUSBL telegram with no rejection bits. It only moves forward and
    /// is the reference for the Age of navigation observations.
    /// </summary>
    private PCInstrumentTime m_LastUOBSTime = PCInstrumentTime.MinValue;
    /// <summary>
    /// Root-sum-square horizontal error from the last navigation quality telegram, reported as
    /// HorizontalPositionSD. It stays at 1000.0 until the first quality telegram is decoded.
    /// </summary>
    private double m_dLast1DRMS = 1000.0;
    /// <summary>
    /// Taken for writing by SetProperties; other members here read and write CurrentSettings
    /// without it.
    /// </summary>
    private LevelledReaderWriterLockSlim CurrentSettingsLock = new LevelledReaderWriterLockSlim(1.01, "CurrentSettings");
    private LodestarStatus m_LodestarStatus;
    private ApplicationSerializer m_AppSettings = ApplicationSerializer.Open(false);
    /// <summary>
    /// Edge flags, so each alarm is raised or cancelled once per transition rather than on every
    /// packet or timer tick.
    /// </summary>
    private bool m_bUTCAlarmRaised;
    private bool m_bNoAidingAlarmRaised;
    private bool m_bAidingRejectedAlarmRaised;
    /// <summary>
    /// Records that the aiding-rejected timer fired in DPINS mode even if the no-aiding alarm then
    /// blocked the raise. A later accepted MUSBL telegram uses it to decide whether a cancel is
    /// due.
    /// </summary>
    private bool m_bAidingRejectedAlarmDesired;
    /// <summary>
    /// Set for the length of a configuration download; most decoders skip their payloads while it
    /// is true.
    /// </summary>
    private bool m_bResetting;
    /// <summary>
    /// Stays null when the job folder setting or public folder path is empty.
    /// </summary>
    private Logger m_INSDataLogger;
    /// <summary>
    /// Last status letter handled by UpdateState; an event goes out only when a different letter
    /// arrives.
    /// </summary>
    private string m_sCurrentStatus = "";
    private DataFormatters m_DF = new DataFormatters();
    /// <summary>
    /// Handlers added by SubscribeForReception. They receive PSON_LVR and TERN_RESPONSE payloads
    /// re-wrapped as DataPackets.
    /// </summary>
    private ReceiveData m_ReceiveDataEvent;
    /// <summary>
    /// Filled with text replies only while m_bExpectingFileUpload is set; reset to empty at the
    /// start of each upload.
    /// </summary>
    private string m_sTempBuffer = "";
    /// <summary>
    /// Arrival times per telegram group, stamped by UpdateTelegramStatus. UpdateStatus compares
    /// them with the PC clock to mark groups as not received.
    /// </summary>
    private PCInstrumentTime m_LastReceived_TimeSync = PCInstrumentTime.MinValue;
    private PCInstrumentTime m_LastReceived_Attitude = PCInstrumentTime.MinValue;
    private PCInstrumentTime m_LastReceived_Augmented = PCInstrumentTime.MinValue;
    private PCInstrumentTime m_LastReceived_UOBS = PCInstrumentTime.MinValue;
    private PCInstrumentTime m_LastReceived_MUSBL = PCInstrumentTime.MinValue;
    private const int TIMEOFFSET = 6;
    #endregion
    
    #region Constructor
    /// <summary>
    /// Sets up defaults, file paths, logging, observables and timers. Every periodic timer except
    /// the startup timer starts here, so ZDA output, status checks and aiding alarms begin before
    /// Load runs. The startup timer only starts in StartINSSystemProc.
    /// </summary>
    public Lodestar(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
        SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
        SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
        : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
    {
        // Unix epoch in ticks, used to turn PSONTMS seconds-since-epoch into CommonTime ticks.
        m_PTPTimeZero = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        // Update to what is really set on the device.
        CurrentSettings = PropertyFactory.CreateDefaultProperties<LodestarProperties>(m_DeviceInstanceUID);

        m_bLogToDiskOverride = true;

        SetRequiredUpdateRateHz(10.0);
        // Limits the number of recent telegrams the base class averages its rate over.
        MaxNumberOfTelegramsInAveragingWindow = 3;
        m_InertialSolutionDeviceUID = new INSDeviceUID();

        string sPathName = m_AppSettings.GetSettingsData("Paths", "ArchiveFolder");
        string sSubFolder = m_AppSettings.GetSettingsData("Paths", "ConfigFolder");

        // The config path needs both the archive folder setting and a private folder path. It
        // joins the private path, the config subfolder, a backslash and the file name, and adds no
        // separator after the private path.
        if (!string.IsNullOrEmpty(sPathName))
        {
            string PrivatePath = FolderHelper.GetPrivateFolderPath();
            if (!string.IsNullOrEmpty(PrivatePath))
            {
                string PathToConfig = PrivatePath + sSubFolder + @"\";
                string Filepath = @"INSConfig.txt";
                if (!string.IsNullOrEmpty(PathToConfig))
                {
                    m_sPathToLodestarConfig = PathToConfig + Filepath;
                }
            }
        }

        sPathName = m_AppSettings.GetSettingsData("Paths", "JobFolder");
        if (!string.IsNullOrEmpty(sPathName))
        {
            string PublicPath = FolderHelper.GetPublicFolderPath();
            if (!string.IsNullOrEmpty(PublicPath))
            {
                // Logs go under the public folder, the job folder, the current job name and
                // INSLogs. The format call yields the name "INSLog.bin", because the argument is
                // empty.
                string DirectoryName = PublicPath + sPathName + @"\" + Ixmebex.JobInfo.JobName + @"\INSLogs\";
                string sFile = string.Format("INSLog{0}.bin", "");
                if (!string.IsNullOrEmpty(DirectoryName))
                {
                    int nMaxNumberOfFiles;
                    if (!int.TryParse(m_AppSettings.GetSettingsData("DeviceManager", "INSDataLoggingNumberOfFiles"), out nMaxNumberOfFiles))
                    {
                        nMaxNumberOfFiles = 4464;
                    }
                    // A time-based rolling file logger whose file count comes from the application
                    // settings. ParseLodestarData writes every raw received chunk to it before
                    // decoding.
                    m_INSDataLogger = new Logger(DirectoryName, sFile, LoggingMethod.File, LoggingType.Time, 600, nMaxNumberOfFiles, true, TimeProvider, ".bin");
                }
            }
        }

        // Heading and pitch/roll start unavailable. CheckAndDecodeSON2 promotes them once settled
        // attitude telegrams arrive.
        SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
        SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.Bad);

        // Position and attitude observables are registered up front. ParseForPICStatus and the
        // UseHeading setter later add or remove individual types.
        AddDeviceObservables(new HashSet<Type> { typeof(ILatLongObs), typeof(IPitchRollObs), typeof(IPitchRollHeadingObs) }, true);

        m_LodestarStatus = new LodestarStatus(DeviceUID, this);

        // Auto-resetting 2 s status check; see UpdateStatus for the 5 s and 30 s staleness rules.
        m_CurrentStatus = new NonReEntrantTimer();
        m_CurrentStatus.Elapsed += UpdateStatus;
        m_CurrentStatus.AutoReset = true;
        m_CurrentStatus.Interval = 2000;
        m_CurrentStatus.Start();

        // First ZDA send happens about 1 s after construction. From then on the handler sets the
        // period itself.
        m_ZDAOutputTimer = new Timer();
        m_ZDAOutputTimer.Mode = TimerMode.OneShot;
        m_ZDAOutputTimer.Period = 1000;
        m_ZDAOutputTimer.Tick += ZDAOutputTimerElapsed;
        m_ZDAOutputTimer.Start();

        // The next three timers are one-shot, and each is restarted by the code that sees the
        // awaited traffic. Firing therefore means 60, 30 or 35 s passed without that traffic.
        m_PSonLvrTimer = new NonReEntrantTimer();
        m_PSonLvrTimer.Elapsed += PSonLvrBcnTimerElapsed;
        m_PSonLvrTimer.AutoReset = false;
        m_PSonLvrTimer.Interval = 1000 * m_PSonLvrTimerIntervalS;
        m_PSonLvrTimer.Start();

        m_NoMUSBLTimer = new NonReEntrantTimer();
        m_NoMUSBLTimer.Elapsed += NoMUSBLTimerElapsed;
        m_NoMUSBLTimer.AutoReset = false;
        m_NoMUSBLTimer.Interval = 1000 * m_NoMUSBLTimerIntervalS;
        m_NoMUSBLTimer.Start();

        m_AidingRejectedTimer = new NonReEntrantTimer();
        m_AidingRejectedTimer.Elapsed += AidingRejectedTimerElapsed;
        m_AidingRejectedTimer.AutoReset = false;
        m_AidingRejectedTimer.Interval = 1000 * m_MUSBLRejectTimerIntervalS;
        m_AidingRejectedTimer.Start();

        // Created here but not started; StartINSSystemProc starts it and m_StartupTimer_Elapsed
        // counts its 1 s ticks.
        m_StartupTimer = new NonReEntrantTimer();
        m_StartupTimer.Elapsed += m_StartupTimer_Elapsed;
        m_StartupTimer.Interval = 1000; // one second

        if (itp != null)
        {
            // Registers this device as a time originator, so the time provider can pull offsets
            // through RequestTimeOffsetDelegate; Close deregisters it.
            itp.RegisterTimeOriginator(DeviceUID.Value, RequestTimeOffsetDelegate);
        }
    }
#endregion

    /// <summary>
    /// Called by the time provider. Hands over the last valid PSONTMS instrument/common time pair
    /// and the arrival time of that telegram. Does nothing before the first valid PSONTMS, or after
    /// a 'V' telegram has nulled the pair.
    /// </summary>
    public void RequestTimeOffsetDelegate()
    {
        try
        {
            var tmsResponse = m_LastTMSResponse;  // protect us from a nulled m_LastTMSResponse
            if (tmsResponse != null)
            {
                TimeProvider.NewTimeOffsetHandler(m_DeviceInstanceUID.Value, tmsResponse.instrumentTime, tmsResponse.commonTime, m_LastTMSResponseTimeOfArrial, false, null);
            }
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    /// <summary>
    /// Immutable pair linking a unit instrument time to common time. It is replaced as a whole, so
    /// a reader holding one reference always sees a matching pair.
    /// </summary>
    private class TMSResponse
    {
        public CommonTime commonTime { get; private set; }
        public InstrumentTime instrumentTime { get; private set; }

        public TMSResponse(InstrumentTime instrTime, CommonTime commTime)
        {
            instrumentTime = instrTime;
            commonTime = commTime;
        }
    }
   
    #region IDevice Overrides
    /// <summary>
    /// Restores settings from XML. Loads the inertial solution UID, ship corrections defaulting to
    /// 0, standard deviations defaulting to 0.1, the flags and then the aiding UID list. After that
    /// it broadcasts the properties and pushes beacon and lever-arm telegrams to the unit. Any
    /// exception is logged and the remaining steps are skipped.
    /// </summary>
    public override bool Load(XmlElement SettingsElement)
    {
        bool bXMLLoadedOK = false;

        try
        {
            // The 'as' cast gives null for a UID of another type as well as for a missing one, and
            // both cases get a new empty INSDeviceUID.
            m_InertialSolutionDeviceUID = BaseUID.LoadUIDFromXML(SettingsElement, "InertialSolutionDeviceUID") as INSDeviceUID;
            if (m_InertialSolutionDeviceUID == null)
            {
                m_InertialSolutionDeviceUID = new INSDeviceUID();
            }

            CurrentSettings.LodestarToShipPitchCorrection = XMLHelper.LoadAttribute(SettingsElement, "LodestarToShipPitchCorrection", 0.0);
            CurrentSettings.LodestarToShipRollCorrection = XMLHelper.LoadAttribute(SettingsElement, "LodestarToShipRollCorrection", 0.0);
            CurrentSettings.LodestarToShipHeadingCorrection = XMLHelper.LoadAttribute(SettingsElement, "LodestarToShipHeadingCorrection", 0.0);

            CurrentSettings.IsStandalone = XMLHelper.LoadAttribute(SettingsElement, "IsStandalone", false);
            CurrentSettings.AttitudeSD = XMLHelper.LoadAttribute(SettingsElement, "AttitudeSD", 0.1d);
            CurrentSettings.HeadingSD = XMLHelper.LoadAttribute(SettingsElement, "HeadingSD", 0.1d);
            CurrentSettings.UseHeading = XMLHelper.LoadAttribute(SettingsElement, "UseHeading", true);
            CurrentSettings.UseHeadingFlag = XMLHelper.LoadAttribute(SettingsElement, "UseHeadingFlag", true);
            CurrentSettings.UseMessageTime = XMLHelper.LoadAttribute(SettingsElement, "UseMessageTime", false);
            CurrentSettings.MessageContainsUtcTime = XMLHelper.LoadAttribute(SettingsElement, "MessageContainsUtcTime", false);

            // XmlNodeList's indexer returns null when no element of that name exists, so a missing
            // list is skipped. Each child is cast to XmlElement, and a non-element child throws
            // into the outer catch.
            XmlElement AidingDeviceList = SettingsElement.GetElementsByTagName(DevicePropertyEnum.AidingDeviceUIDList.ToString())[0] as XmlElement;

            if (AidingDeviceList != null)
            {
                foreach (var node in AidingDeviceList.ChildNodes)
                {
                    DeviceUID cUID = BaseUID.LoadUIDFromXML((XmlElement)node, DevicePropertyEnum.AidingDeviceUID.ToString()) as DeviceUID;
                    // UIDs are appended to whatever the settings already hold.
                    CurrentSettings.AddAidingDeviceUID(cUID);
                }
            }

            // Published once all fields are set, so listeners get the loaded state in a single
            // update.
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_DeviceInstanceUID, GetPropertiesCopy()));

            // Sends beacon and lever-arm telegrams built from the loaded settings, and restarts
            // the 60 s PSonLvr timer.
            FirePSonLvrAndPSonBcn();
            bXMLLoadedOK = true;
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
            bXMLLoadedOK = false;
        }

        return bXMLLoadedOK;
    }

    /// <summary>
    /// Writes the attributes Load reads, plus an AidingDeviceUIDList element. That element holds
    /// one AidingDevice child per aiding UID, each with an AidingDeviceUID entry. Load reads the
    /// list back through these same names. Exceptions are logged and stop the write partway.
    /// </summary>
    public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
    {
        bool bXMLSavedOK = false;

        try
        {
            BaseUID.SaveUIDToXML(ref doc, ref SettingsElement, DevicePropertyEnum.InertialSolutionDeviceUID.ToString(), m_InertialSolutionDeviceUID);

			XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.LodestarToShipPitchCorrection.ToString(), CurrentSettings.LodestarToShipPitchCorrection);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.LodestarToShipRollCorrection.ToString(), CurrentSettings.LodestarToShipRollCorrection);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.LodestarToShipHeadingCorrection.ToString(), CurrentSettings.LodestarToShipHeadingCorrection);

            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.IsStandalone.ToString(), CurrentSettings.IsStandalone);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.AttitudeSD.ToString(), CurrentSettings.AttitudeSD);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.HeadingSD.ToString(), CurrentSettings.HeadingSD);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.UseHeading.ToString(), CurrentSettings.UseHeading);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.UseHeadingFlag.ToString(), CurrentSettings.UseHeadingFlag);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.UseMessageTime.ToString(), CurrentSettings.UseMessageTime);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, DevicePropertyEnum.MessageContainsUtcTime.ToString(), CurrentSettings.MessageContainsUtcTime);

            // The list element is written even when there are no aiding devices, so Load finds it
            // and loops over zero children.
            XmlElement lodestarAidingDevices = doc.CreateElement(DevicePropertyEnum.AidingDeviceUIDList.ToString());
            SettingsElement.AppendChild(lodestarAidingDevices);

            foreach (var lad in CurrentSettings.GetAidingDeviceUIDList())
            {
                XmlElement lodestarAidingDevice = doc.CreateElement("AidingDevice");
                lodestarAidingDevices.AppendChild(lodestarAidingDevice);

                BaseUID.SaveUIDToXML(ref doc, ref lodestarAidingDevice, DevicePropertyEnum.AidingDeviceUID.ToString(), lad);
            }
            bXMLSavedOK = true;
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
            bXMLSavedOK = false;
        }

        return bXMLSavedOK;
    }

    /// <summary>
    /// Template data is the same as the normal settings output.
    /// </summary>
    public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
    {
        return Save(doc, ref SettingsElement);
    }

    /// <summary>
    /// Builds and schedules one $GPZDA time message, then re-arms the one-shot timer so the next
    /// send lands on a chosen millisecond of the second. If there is no time provider, it returns
    /// after stopping the timer and does not re-arm it.
    /// </summary>
    private void ZDAOutputTimerElapsed(Object sender, EventArgs e)
    {
        try
        {
            double UOB_LATENCY_INTO_PAST = 400; // (ms) Freeze the provided common time in the UOB message to the inst clock at this number of ms prior to transmission. Temp fix for getting the latency done properly will happen when the USBL stack gets a interrupt driven packet deliver.
            double AUGMENTED_POSITION_DELAY_TIME_OFFSET = 450; // (ms) The ZDA offset to be added to get time 0.

            m_ZDAOutputTimer.Stop();

            if (TimeProvider == null)
            {
                return;
            }

            // The time written into the message is 400 ms ahead of the clock. The message is
            // scheduled for that same moment, so the clock value it carries matches the moment it
            // leaves.
            CommonTime InstTime = TimeProvider.GetApproximateCommonTime() + TimeSpan.FromMilliseconds(UOB_LATENCY_INTO_PAST);
            long roundingUnits = 0;

            // 100000 ticks is 10 ms. DivRem drops the remainder, so 12:00:00.4567891 becomes
            // 12:00:00.4500000, which the "ff" format prints as 45.
            roundingUnits = 100000; // truncates to a multiple of 10 ms.

            long remainder;
            long numberOfMs = Math.DivRem(InstTime.Ticks, roundingUnits, out remainder);

            InstTime = new CommonTime(numberOfMs * roundingUnits);

            // Produces the ZDA time, day, month and year fields. The two trailing 00 fields added
            // next are the NMEA local-zone hours and minutes.
            string sTime = InstTime.ToString("HHmmss.ff,dd,MM,yyyy");

            string sZDAString = @"$GPZDA," + sTime + @",00,00";
            sZDAString += DataFormatters.GetNMEAChecksumString(sZDAString);
            sZDAString += "\r\n";

            // Transmit it at the correct time
            if (m_ICommunicationDevice != null && CanSchedule())
            {
                ICommunicationDevice iDevice = GetCommunicationsInterface(PortAllocation.Primary);

                if (iDevice != null)
                {
                    // use TX decoding to convert latency values in to correct InstrumentTime
                    long txorigin = iDevice.TimestampOriginatorUID;
                    // The schedule time is converted into the transmitting port's own clock; if
                    // conversion yields MinValue the send is skipped.
                    InstrumentTime transmittime = TimeProvider.ConvertToInstrumentTime(InstTime, txorigin);

                    if (transmittime != InstrumentTime.MinValue)
                    {
                        // Goes out through the escape-prefixed sender with the ZDA ID, so only a
                        // 10 ms pause follows the escape byte.
                        SendMultiplexedLodestarCommand(sZDAString, transmittime, LodestarMessages.ZDA);
                    }
                }
            }

            // The target millisecond for the next send starts as the millisecond of the time just
            // sent. It is replaced by the millisecond of the latest position validity time plus
            // 450 ms whenever such a time exists.
            int uncompensatedMS = InstTime.Millisecond;

            // Latest of the GGA and GLL validity times; MinValue when neither has been forwarded.
            var validity = InstrumentTime.Max(m_LastGGAValidityTime, m_LastGLLValidityTime);
            if (m_LastVTGValidityTime != InstrumentTime.MinValue && validity != InstrumentTime.MinValue)
            {
                // TimeSpan.Milliseconds lies in -999..999, and adding 1000 then taking % 1000
                // folds it into 0..999. VTG 200 ms after GGA/GLL gives 200, so VTG timing is used.
                // VTG 300 ms before gives 700, so GGA/GLL timing is used.
                if ((((m_LastVTGValidityTime - validity).Milliseconds + 1000) % 1000) < 500)
                {
                    // If the VTG time and GGA & GLL time are in the same second use the VTG time for timing.
                    uncompensatedMS = TimeProvider.ConvertToCommonTime(m_LastVTGValidityTime).Millisecond + (int)AUGMENTED_POSITION_DELAY_TIME_OFFSET;
                }
                else
                {
                    // If the VTG time and GGA & GLL time are in different seconds use the GGA & GLL time for timing.
                    uncompensatedMS = TimeProvider.ConvertToCommonTime(validity).Millisecond + (int)AUGMENTED_POSITION_DELAY_TIME_OFFSET;
                }
            }
            else if (m_LastVTGValidityTime != InstrumentTime.MinValue)
            {
                uncompensatedMS = TimeProvider.ConvertToCommonTime(m_LastVTGValidityTime).Millisecond + (int)AUGMENTED_POSITION_DELAY_TIME_OFFSET;
            }
            else if (validity != InstrumentTime.MinValue)
            {
                uncompensatedMS = TimeProvider.ConvertToCommonTime(validity).Millisecond + (int)AUGMENTED_POSITION_DELAY_TIME_OFFSET;
            }

            // Removes the 400 ms lead added to the message time, so the target refers to the real
            // clock; the result can be negative.
            uncompensatedMS -= (int)UOB_LATENCY_INTO_PAST;

            int instUTCms = TimeProvider.GetApproximateCommonTime().Millisecond;

            // Milliseconds until the clock next reaches the target, kept within 500..1499 so sends
            // stay about one second apart. Example: target 300 with the clock at 820 gives (300 -
            // 820 + 2000) % 1000 = 480, which is below 500, so 1480 ms. The smallest possible
            // dividend is -400 - 999 + 2000 = 601, so the modulus is never negative.
            int timerPeriod = (uncompensatedMS - instUTCms + 2000) % 1000;
            if (timerPeriod < 500)
            {
                timerPeriod += 1000;
            }

            m_ZDAOutputTimer.Period = timerPeriod;
            m_ZDAOutputTimer.Start();
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Runs the base shutdown first, then stops every timer so no handler sends or raises alarms
    /// afterwards. Finally it cancels the aiding, UTC and PIC-settings alarms this device can hold.
    /// </summary>
    public override void ShutDown()
    {
        base.ShutDown();
        m_ZDAOutputTimer.Stop();
        m_NoMUSBLTimer.Stop();
        m_PSonLvrTimer.Stop();
        m_AidingRejectedTimer.Stop();
        m_StartupTimer.Stop();
        m_CurrentStatus.Stop();

        PublishAlarm(DeviceAlarms.LodestarAidingRejected, DeviceAlarmState.Cancel);
        PublishAlarm(DeviceAlarms.LodestarNoAidingData, DeviceAlarmState.Cancel);
        PublishAlarm(DeviceAlarms.LodestarNoUTCTime, DeviceAlarmState.Cancel);
        PublishAlarm(DeviceAlarms.LodestarPICSettingsIncorrectPhysodata, DeviceAlarmState.Cancel);
    }
    /// <summary>
    /// Runs every 2 s. If no time sync telegram arrived for over 5 s, everything is marked
    /// NotReceived and the valid-time flag is dropped, so the next CheckTimeSyncStatus raises the
    /// no-UTC alarm. Otherwise attitude and augmented replies go stale after 5 s. In DPINS mode
    /// only, aiding acknowledgements and MUSBL go stale after 30 s; outside DPINS those two are set
    /// to Unknown.
    /// </summary>
    private void UpdateStatus(object sender, System.Timers.ElapsedEventArgs e)
    {
        try
        {
            PCInstrumentTime Now = PCInstrumentTime.Now;

            LodestarProperties _prevCfg = CurrentSettings;

            // Example: the last time sync telegram arrived 6 s ago, so all five groups go to
            // NotReceived, whatever their own arrival times.
            if ((Now - m_LastReceived_TimeSync).TotalSeconds > 5.0)
            {
                m_bHadValidTMSMessage = false;

                CurrentSettings.TimeSynchronised = TelegramStatus.NotReceived;
                CurrentSettings.AHRSOK = TelegramStatus.NotReceived;
                CurrentSettings.AugmentedReplies = TelegramStatus.NotReceived;
                CurrentSettings.AidingDataAcknowledged = TelegramStatus.NotReceived;
                CurrentSettings.MUSBLDataReceived = TelegramStatus.NotReceived;
            }
            else
            {
                if ((Now - m_LastReceived_Attitude).TotalSeconds > 5.0)
                {
                    CurrentSettings.AHRSOK = TelegramStatus.NotReceived;
                }

                if ((Now - m_LastReceived_Augmented).TotalSeconds > 5.0)
                {
                    CurrentSettings.AugmentedReplies = TelegramStatus.NotReceived;
                }

                if ((Now - m_LastReceived_UOBS).TotalSeconds > 30.0 && (m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
                {
                    CurrentSettings.AidingDataAcknowledged = TelegramStatus.NotReceived;
                }
                else if ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) == 0)
                {
                    CurrentSettings.AidingDataAcknowledged = TelegramStatus.Unknown;
                }

                if ((Now - m_LastReceived_MUSBL).TotalSeconds > 30.0 && (m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
                {
                    CurrentSettings.MUSBLDataReceived = TelegramStatus.NotReceived;
                }
                else if ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) == 0)
                {
                    CurrentSettings.MUSBLDataReceived = TelegramStatus.Unknown;
                }
            }

            // Compares object identity, not content: a broadcast follows only if CurrentSettings
            // refers to a different object than at the start of this tick.
            if (!ReferenceEquals(_prevCfg, CurrentSettings))
            {
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_DeviceInstanceUID, GetPropertiesCopy()));
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }
    }

    private void PSonLvrBcnTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
    {
    }

    /// <summary>
    /// Fires when 30 s pass without a MUSBL telegram restarting this one-shot timer. In DPINS mode
    /// it raises the no-aiding alarm once and marks the MUSBL stream unavailable. It also withdraws
    /// any aiding-rejected alarm, so the two aiding alarms are never up together.
    /// </summary>
    private void NoMUSBLTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
    {
        try
        {
            if ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0 && !m_bNoAidingAlarmRaised)
            {
                m_bNoAidingAlarmRaised = true;
                PublishAlarm(DeviceAlarms.LodestarNoAidingData, DeviceAlarmState.Raise);
                UpdateTelegramStatus(LodestarMessages.MUSBL, TelegramStatus.Unavailable);
                if (m_bAidingRejectedAlarmRaised)
                {
                    m_bAidingRejectedAlarmRaised = false;
                    PublishAlarm(DeviceAlarms.LodestarAidingRejected, DeviceAlarmState.Cancel);
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Fires when 35 s pass without an accepted MUSBL telegram, or a recovery from no aiding,
    /// restarting it. In DPINS mode it records that the rejected alarm is wanted. It raises that
    /// alarm only when neither aiding alarm is already up.
    /// </summary>
    private void AidingRejectedTimerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
    {
        try
        {
            if ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
            {
                m_bAidingRejectedAlarmDesired = true;
                if (!m_bNoAidingAlarmRaised && !m_bAidingRejectedAlarmRaised)
                {
                    m_bAidingRejectedAlarmRaised = true;
                    PublishAlarm(DeviceAlarms.LodestarAidingRejected, DeviceAlarmState.Raise);
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Writes this fixed four-byte sequence straight to the port, outside the framed message
    /// protocol.
    /// </summary>
    private void TransmitCtrlPCMD()
    {
        byte[] TXData = new byte[] { 0x10, 0x63, 0x6d, 0x64 };
        SendNonMultiplexedData(TXData);
    }

    /// <summary>
    /// Sends the single ASCII escape byte, unframed; the three-argument command sender and
    /// ConfigureForINSOperation emit it ahead of commands.
    /// </summary>
    private void TransmitEscape()
    {
        byte[] TXData = new byte[] { 27 };
        SendNonMultiplexedData(TXData);
    }

    /// <summary>
    /// Raw write with no message header or byte stuffing; does nothing when no port is attached.
    /// </summary>
    private void SendNonMultiplexedData(byte[] bytes)
    {
        if (m_ICommunicationDevice != null)
        {
            m_ICommunicationDevice.Transmit(bytes);
        }
    }

    private void InitialiseLodestar(bool bReset)
    {
        // Set the correct Baud Rate
        m_ICommunicationDevice.BaudRate = 115200;
    }

    /// <summary>
    /// Health check called by the base class. It keeps the port at 115200 baud unless a startup is
    /// in progress. Until the first PIC status reply, it sends ENG LIST and waits up to 5 s; a
    /// timeout advances the baud candidate index and reports failure. After setup it marks AHRS and
    /// INS functional again and rebroadcasts the properties when none is flagged as modified.
    /// Without a time provider only the baud check runs.
    /// </summary>
    protected override bool PingDevice()
    {
        bool returnValue = true;

        if (m_ICommunicationDevice != null && m_ICommunicationDevice.BaudRate != 115200 && !m_bStarting)
        {
            m_ICommunicationDevice.BaudRate = 115200;
        }


        if (TimeProvider != null)
        {

            // Do we still need to do the Initial Setup?
            if (m_bInitialSetup)
            {
                // Blocks this thread for up to 5 s while the receive path parses the reply.
                if (GetLodestarPICStatus())
                {
                    m_bInitialSetup = false;
                }
                else // Baud rate must be incorrect. Try another.
                {
                    // Round-robin over the five candidates: index 4 steps to 5, which wraps to 0.
                    ++m_LastBaudRate;
                    if (m_LastBaudRate >= m_BaudRates.Count)
                    {
                        m_LastBaudRate = 0;
                    }
                    returnValue = false;
                }
            }

            if (!m_bInitialSetup)
            {
                // Is Attitude functional?
                if (!m_bAHRSFunctional)
                {
                    m_bAHRSFunctional = true;
                }

                // Is INS functional?
                if (!m_bINSFunctional)
                {
                    m_bINSFunctional = true;
                }
            }

            if (!CurrentSettings.AreAnyPropertiesModified())
            {
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_DeviceInstanceUID, GetPropertiesCopy()));
            }
        }


        return returnValue;
    }

    /// <summary>
    /// Both commands go through the single-argument sender. Each one therefore follows a 100 ms
    /// pause, carries message ID 0 and has CR LF appended.
    /// </summary>
    private void ConfigureForAHRSOperation()
    {
        SendMultiplexedLodestarCommand("IN 0 MSG + GPS");
        SendMultiplexedLodestarCommand("OP 0 MSG + SON2 15.0");
    }

    /// <summary>
    /// Sends a text command framed with the given message ID, preceded by an unframed escape byte.
    /// After the escape it sleeps 500 ms for UNKNOWN and 10 ms for any other ID. The calling thread
    /// is blocked for that time, which includes the ZDA timer thread and SendCommand callers.
    /// </summary>
    private void SendMultiplexedLodestarCommand(string sCommand, InstrumentTime txTime, LodestarMessages messageID)
    {
        TransmitEscape();

        if (messageID == LodestarMessages.Command)
        {
            // SAND-1967: need a longer wait between the escape characters so the two are processed separately and do not get merged in the firmware FIFO
            Thread.Sleep(500); // ms
        }
        else
        {
            // Need a delay between the escape chracter and pushing the message in to the transmit buffer so the escpe character is processed before the message
            Thread.Sleep(10); // ms
        }

        // SAND-1967: the checksum is not required for a text command. The firmware algorithm
        //  also needs to parse the character 0x0D or 0x0A. The CRLF is appended at the end
        //  to make the transmitted command legible if ever looking at stream presented in a
        //  terminal.
        Transmit(Encoding.Default.GetBytes(sCommand + "\r\n"), txTime, (int)messageID);
    }

    /// <summary>
    /// Variant without an escape byte. It waits 100 ms, then sends the command plus CR LF as
    /// message ID 0 with no schedule time, so Transmit reports false for it.
    /// </summary>
    private void SendMultiplexedLodestarCommand(string sCommand)
    {
        // Need a delay between the escape chracter and pushing the message in to the transmit buffer so the escpe character is processed before the message
        Thread.Sleep(100); // ms

        Transmit(Encoding.Default.GetBytes(sCommand + "\r\n"), InstrumentTime.MinValue, 0);
    }

    /// <summary>
    /// One escape byte, then a fixed series of commands, each through the 100 ms single-argument
    /// sender. Replies are not checked here; any that arrive are handled as message-0 text in
    /// ParseLodestarData.
    /// </summary>
    private void ConfigureForINSOperation()
    {
        TransmitEscape();
        SendMultiplexedLodestarCommand("GC SETTLE 50");

        SendMultiplexedLodestarCommand("LOG 0 MSG + NAVCAL NAVQUAL PMAT DXMAT MUSBL CMD BIST");

        SendMultiplexedLodestarCommand("OP 0 MSG + NAV 5.000 SRC 1");
        SendMultiplexedLodestarCommand("IN 0 MSG + PSONBCN");

        SendMultiplexedLodestarCommand("IN 3 MSG USBL");
        SendMultiplexedLodestarCommand("OP 3 BAUD 38400");
        SendMultiplexedLodestarCommand("OP 3 PROT 485H");
        SendMultiplexedLodestarCommand("USBL DUALRED 1 0");
    }
    #endregion

    /// <summary>
    /// Requests the PIC status with ENG LIST and waits up to 5000 ms for ParseForPICStatus to
    /// signal. If a status line arrived earlier with nobody waiting, the event is still set, and
    /// this returns true without a new reply.
    /// </summary>
    public bool GetLodestarPICStatus()
    {
        bool returnValue = false;
        SendMultiplexedLodestarCommand("ENG LIST");

        if (m_PICStatusReceived.WaitOne(5000, false))
        {
            returnValue = true;
        }

        return returnValue;
    }


    #region IDevice Retry 
    
    public override void Ignore()
    {
        m_IgnoreRetryCancel.Ignore();
    }

    public override void Retry()
    {
        m_IgnoreRetryCancel.Retry();
    }

    /// <summary>
    /// Fail maps to the helper's Cancel.
    /// </summary>
    public override void Fail()
    {
        m_IgnoreRetryCancel.Cancel();
    }
    #endregion IDevice Retry

    public override bool Apply()
    {
        return true;
    }

    /// <summary>
    /// Always builds LodestarProperties for the current device UID, whatever T is; the 'as T' cast
    /// gives null when T is not compatible.
    /// </summary>
    public override T GetDefaultProperties<T>()
    {
        return PropertyFactory.CreateDefaultProperties<LodestarProperties>(m_CurrentDeviceProperties.DeviceUID) as T;
    }

    /// <summary>
    /// Applies incoming properties under the settings write lock. Lever arms and beacons are
    /// replaced when the incoming lists are non-null. Ship corrections change only when their
    /// modified flag is set. Any of these changes resends beacon and lever-arm telegrams.
    /// Properties of another type, or a null current settings object, change nothing.
    /// </summary>
    public override void SetProperties(DeviceProperties deviceProperties)
    {
        using (CurrentSettingsLock.EnterWrite(33000))
        {
            LodestarProperties settings = deviceProperties as LodestarProperties;

            if (settings != null && CurrentSettings != null)
            {
                // If lever arms or beacons change then we send the new config to the INS
                bool bNeedUpdate = false;

                //
                // Step 1: Change any read/write properties.
                //
                if (settings.LodestarLeverArms != null)
                {
                    CurrentSettings.SetLodestarLeverArms(settings.LodestarLeverArms);
                    bNeedUpdate = true;
                }

                if (settings.LodestarBeacons != null)
                {
                    // Going from a non-empty beacon list to an empty one also starts an INS reset
                    // on a background thread. The empty list is still stored below.
                    if (CurrentSettings.LodestarBeacons?.Count > 0)
                    {
                        if (settings.LodestarBeacons?.Count == 0)
                        {
                            ResetINS();
                        }
                    }
                    // A copy is stored, so later changes to the caller's list do not alter the
                    // settings.
                    CurrentSettings.SetLodestarBeacons(new List<LodestarBeacon>(settings.LodestarBeacons));
                    bNeedUpdate = true;
                }

                // Checked on the modified flag rather than on values, so all three corrections are
                // copied together.
                if (deviceProperties.ArePropertiesModified(LodestarPropertyModified.Corrections))
                {
                    CurrentSettings.LodestarToShipPitchCorrection = settings.LodestarToShipPitchCorrection;
                    CurrentSettings.LodestarToShipRollCorrection = settings.LodestarToShipRollCorrection;
                    CurrentSettings.LodestarToShipHeadingCorrection = settings.LodestarToShipHeadingCorrection;
                    bNeedUpdate = true;
                }

                // The telegrams go out while the write lock is still held.
                if (bNeedUpdate)
                {
                    FirePSonLvrAndPSonBcn();
                }
            }
        }
    }

    #region Lodestar Data Parsing Helper Methods
    /// <summary>
    /// SAND-2029: BIST packets contain the firmware version and is sent once at boot.
    /// </summary>
    /// <param name="dataPacket"></param>
    /// <param name="DecodedReplies"></param>
    protected void CheckAndDecodeBIST(
     byte[] dataPacket,
     ref SortedList<InstrumentTime, string> DecodedReplies
    )
    {
        if ((dataPacket != null) && (m_LodestarStatus != null))
        {
            ushort IntFirmwareVersion = BitConverter.ToUInt16(dataPacket, 6);
            ushort IntFirmwareStep = BitConverter.ToUInt16(dataPacket, 8);
            ushort IntFirmwareMinor = BitConverter.ToUInt16(dataPacket, 10);
            ushort IntFirmwareMajor = BitConverter.ToUInt16(dataPacket, 12);

            string NewVersion = string.Format( "{0:d}.{1:d2}.{2:d2}.{3}", IntFirmwareMajor, IntFirmwareMinor, IntFirmwareStep, IntFirmwareVersion);
            // Case-insensitive compare, so only a changed version string leads to a broadcast. The
            // broadcast carries freshly built default properties, not CurrentSettings.
            if (string.Compare(NewVersion, m_LodestarFirmwareVersion, true) != 0)
            {
                // new revision, send PropertyChanged event
                this.m_LodestarFirmwareVersion = NewVersion;
                var newProperties = GetDefaultProperties<LodestarProperties>();
                this.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_DeviceInstanceUID, newProperties));
            }

            // Everything from offset 6 to the end, version words included, goes to the status
            // block checker.
            int nStatusBlockLen = dataPacket.Length - 6;
            byte[] statusBlockBytes = new byte[nStatusBlockLen];
            Array.Copy(dataPacket, 6, statusBlockBytes, 0, nStatusBlockLen);

            m_LodestarStatus.CheckStatusBlockMessage(statusBlockBytes);
        }
    }

    /// <summary>
    /// SAND-2029: Lodestar navigation quality packets provide accuracy information about
    /// the INS solution and its integrity.
    /// </summary>
    /// <param name="dataPacket"></param>
    /// <param name="DecodedReplies"></param>
    protected void CheckAndDecodeNavigationQuality(
        byte[] dataPacket,
        ref SortedList<InstrumentTime, string> DecodedReplies
       )
    {
        string sDecodedBist = "BIST";
        // Accepts only 50-byte payloads: a 6-byte timestamp followed by eleven 4-byte floats (6 +
        // 44). Other lengths are ignored without logging.
        if ((dataPacket != null) && (dataPacket.Length == 50))
        {
            InstrumentTime txTime = ExtractTimestamp(dataPacket, 0);

            if (txTime == InstrumentTime.MinValue)
            {
                return; // dont process observation if we cant convert to instrument time
            }


            float error1dRms = BitConverter.ToSingle( dataPacket,  6);
            float errorMinRms = BitConverter.ToSingle( dataPacket, 10);
            float errorMajorDeg = BitConverter.ToSingle( dataPacket, 14);
            float depthErrorM = BitConverter.ToSingle( dataPacket, 18);
            float northErrorDeg = BitConverter.ToSingle( dataPacket, 22);
            float eastErrorDeg = BitConverter.ToSingle( dataPacket, 26);
            float headingErrorDeg = BitConverter.ToSingle( dataPacket, 30);
            float velocityMajorErrorMetersPerSec = BitConverter.ToSingle( dataPacket, 34);
            float velocityMinorErrorMetersPerSec = BitConverter.ToSingle( dataPacket, 38);
            float velocityMajorDegree = BitConverter.ToSingle(dataPacket, 42);
            float velocityDownError = BitConverter.ToSingle(dataPacket, 46);


            // Root-sum-square of the major and minor errors: 0.3 and 0.4 give 0.5. Later
            // navigation observations report it as their horizontal SD.
            m_dLast1DRMS = Math.Sqrt(error1dRms * error1dRms + errorMinRms * errorMinRms);

            sDecodedBist = string.Format("NavQual, {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}",
                  error1dRms,
                  errorMinRms,
                  errorMajorDeg,
                  depthErrorM,
                  northErrorDeg,
                  eastErrorDeg,
                  headingErrorDeg,
                  velocityMajorErrorMetersPerSec,
                  velocityMinorErrorMetersPerSec,
                  velocityMajorDegree,
                  velocityDownError);


            // The decoded line is added even though the observation below is only published on the
            // Navigation subscription.
            UpdateDecodedData(txTime, sDecodedBist, ref DecodedReplies);

            List<IDataItem> iDataItemList = new List<IDataItem>();

            NavigationQualityObs devObs = new NavigationQualityObs();
            devObs.SourceUID = m_DeviceInstanceUID;
            devObs.TimeStamp = txTime;
            devObs.PositionErrorMajor = error1dRms;
            devObs.PositionErrorMinor = errorMinRms;
            devObs.PositionErrorDirectionMajor = errorMajorDeg;
            devObs.DepthError = depthErrorM;
            devObs.NorthLevelError = northErrorDeg;
            devObs.EastLevelError = eastErrorDeg;
            devObs.HeadingError = headingErrorDeg;
            devObs.VelocityErrorMajor = velocityMajorErrorMetersPerSec;
            devObs.VelocityErrorMinor = velocityMinorErrorMetersPerSec;
            devObs.VelocityErrorDirectionMajor = velocityMajorDegree;
            devObs.VelocityDownError = velocityDownError;

            // Shifts the two-deep history before storing the new observation; navigation state
            // observations read the older entry.
            m_LastButOneNavQualObs = m_LastNavQualObs;
            m_LastNavQualObs = devObs;

            iDataItemList.Add(devObs);

            BroadcastObservations(
                new DeviceObservationEventArgs(iDataItemList),
                    DeviceSubscriptionTypes.Navigation
            );
        }
    }

    private void CheckAndPublishNavigationQualityAlarms(List<IDataItem> iDataItemList)
    {
    }

    /// <summary>
    /// SAND-2029: DXMatrix telegram outputs gyro and accelerometer bias estimates.
    /// </summary>
    /// <param name="dataPacket"></param>
    /// <param name="DecodedReplies"></param>
    protected void CheckAndDecodeDXMatrix(
        byte[] dataPacket,
        ref SortedList<InstrumentTime, string> DecodedReplies
       )
    {
        // Reads six doubles from offsets 78 to 125, so the payload must be at least 126 bytes; a
        // shorter one throws into the caller's catch. Bytes 6 to 77 are not decoded here.
        if (dataPacket != null)
        {
            InstrumentTime txTime = ExtractTimestamp(dataPacket,0);

            if (txTime == InstrumentTime.MinValue)
            {
                return; // dont process observation if we cant convert to instrument time
            }

            double xbiasGyro = BitConverter.ToDouble(dataPacket, 78);          // X axis bias gyro (rad/sec)
            double ybiasGyro = BitConverter.ToDouble(dataPacket, 86);          // Y axis bias gyro (rad/sec)
            double zbiasGyro = BitConverter.ToDouble(dataPacket, 94);          // Z axis bias gyro (rad/sec)
            double xbiasAccel = BitConverter.ToDouble(dataPacket, 102);        // X axis bias accel (m/sec^2)
            double ybiasAccel = BitConverter.ToDouble(dataPacket, 110);        // Y axis bias accel (m/sec^2)
            double zbiasAccel = BitConverter.ToDouble(dataPacket, 118);        // Z axis bias accel (m/sec^2)

            string sDecodedAUGMENTED = string.Format("DXMatrix, {0}, {1}, {2}, {3}, {4}, {5}",
               xbiasGyro,
               ybiasGyro,
               zbiasGyro,
               xbiasAccel,
               ybiasAccel,
               zbiasAccel);

            UpdateDecodedData(txTime, sDecodedAUGMENTED, ref DecodedReplies);

            // New SAND-3000: Cretae new obs and publish
            List<IDataItem> dataItemList = new List<IDataItem>();

            DXMatrixObs devObs = new DXMatrixObs();

            devObs.SourceUID = m_DeviceInstanceUID;
            devObs.TimeStamp = txTime;
            devObs.BiasGyroX = xbiasGyro;
            devObs.BiasGyroY = ybiasGyro;
            devObs.BiasGyroZ = zbiasGyro;
            devObs.BiasAccelX = xbiasAccel;
            devObs.BiasAccelY = ybiasAccel;
            devObs.BiasAccelZ = zbiasAccel;

            dataItemList.Add(devObs);

            // Published on the Logging subscription only.
            BroadcastObservations(
                new DeviceObservationEventArgs(dataItemList),
                    DeviceSubscriptionTypes.Logging
            );
        }
    }

    /// <summary>
    /// Decodes a 126-byte MUSBL payload and restarts the aiding watchdog timers. Rejection bits
    /// become events and alarms, and an MUSBLObs is published on the Aiding subscription. Payloads
    /// of any other length are ignored.
    /// </summary>
    protected void CheckAndDecodeMUSBL(
    byte[] dataPacket,
    ref SortedList<InstrumentTime, string> DecodedReplies
    )
    {
        if ((dataPacket != null) && (dataPacket.Length == 126))
        {
            InstrumentTime txTime = ExtractTimestamp(dataPacket, 0);

            if (txTime == InstrumentTime.MinValue)
            {
                return; // dont process observation if we cant convert to instrument time
            }

            // Every MUSBL telegram of the right length and time, accepted or not, restarts the 30
            // s no-aiding watchdog.
            m_NoMUSBLTimer.Stop();
            m_NoMUSBLTimer.Interval = 1000 * m_NoMUSBLTimerIntervalS;
            m_NoMUSBLTimer.Start();
            // Recovering from no aiding cancels that alarm, restarts the 35 s rejected timer from
            // now, and cancels a rejected alarm that is still up.
            if (m_bNoAidingAlarmRaised)
            {
                m_bNoAidingAlarmRaised = false;
                PublishAlarm(DeviceAlarms.LodestarNoAidingData, DeviceAlarmState.Cancel);
                m_AidingRejectedTimer.Stop();
                m_AidingRejectedTimer.Interval = 1000 * m_MUSBLRejectTimerIntervalS;
                m_AidingRejectedTimer.Start();
                if (m_bAidingRejectedAlarmDesired)
                {
                    m_bAidingRejectedAlarmDesired = false;
                    if (m_bAidingRejectedAlarmRaised)
                    {
                        m_bAidingRejectedAlarmRaised = false;
                        PublishAlarm(DeviceAlarms.LodestarAidingRejected, DeviceAlarmState.Cancel);
                    }
                }
            }

            // Beacon address at offset 6, acoustic reject flag from the single byte at 41 (any
            // non-zero byte reads true), rejection bit mask at 124.
            ushort nBeaconAddr = BitConverter.ToUInt16(dataPacket, 6);
            bool nAcousticReject = BitConverter.ToBoolean(dataPacket, 41);
            ushort nRejections = BitConverter.ToUInt16(dataPacket, 124);
            ProcessINSRejectionCodes(nRejections, nBeaconAddr);

            // A mask of 0 means the telegram was accepted. It restarts the rejected-aiding timer,
            // clears a pending rejected alarm and marks the stream available.
            if (nRejections == 0)
            {
                m_AidingRejectedTimer.Stop();
                m_AidingRejectedTimer.Interval = 1000 * m_MUSBLRejectTimerIntervalS;
                m_AidingRejectedTimer.Start();
                if (m_bAidingRejectedAlarmDesired)
                {
                    m_bAidingRejectedAlarmDesired = false;
                    if (m_bAidingRejectedAlarmRaised)
                    {
                        m_bAidingRejectedAlarmRaised = false;
                        PublishAlarm(DeviceAlarms.LodestarAidingRejected, DeviceAlarmState.Cancel);
                    }
                }
                UpdateTelegramStatus(LodestarMessages.MUSBL, TelegramStatus.Good);
            }

            // The decoded line reports the mask and whether it is non-zero; the acoustic reject
            // byte is not in it.
            string strRejectType = string.Format("MUSBL, Address={0}, Reject={1}, Code={2}", nBeaconAddr, nRejections != 0, nRejections);
            OutputMUSBLEvents(nRejections);

            var pcitTime = TimeProvider.ConvertToPCInstrumentTime(txTime);

            // The forward-only test means an older telegram arriving late cannot pull the
            // reference back and lengthen the Age of navigation observations.
            if (nRejections == 0 && pcitTime.IsValid && pcitTime > m_LastUOBSTime)
            {
                // only update UOB time when MUSBL telegram holds an accepted fix.
                // update PC instrument time reference for UOB freshness.
                m_LastUOBSTime = pcitTime;
            }

            UpdateDecodedData(txTime, strRejectType, ref DecodedReplies);

            List<IDataItem> iDataItemList = new List<IDataItem>();

            MUSBLObs devObs = new MUSBLObs();
            devObs.SourceUID = m_DeviceInstanceUID;
            devObs.TimeStamp = txTime;
            devObs.BeaconAddr = nBeaconAddr;
            devObs.RejectAcoustic = nAcousticReject;
            m_LastReceived_MUSBL = PCInstrumentTime.MaxValue;
            devObs.RejectCode = nRejections;

            iDataItemList.Add(devObs);

            BroadcastObservations(
                new DeviceObservationEventArgs(iDataItemList),
                    DeviceSubscriptionTypes.Aiding
            );
        }
    }

    /// <summary>
    /// Expands the 16-bit mask into bits and matches each bit index against INSRejectionCode; bit 0
    /// is the least significant bit of the low byte. Beacon rejection bits publish an event only
    /// when set. The three STWD bits raise their alarm when set and cancel it when clear, so every
    /// MUSBL telegram refreshes those alarms. Example: mask 0x0005 sets bits 0 and 2.
    /// </summary>
    private void ProcessINSRejectionCodes(ushort nRejectCodes, ushort beaconAddr)
    {
        BitArray bits = new BitArray(BitConverter.GetBytes(nRejectCodes));

        for (int i = 0; i != bits.Count; i++)
        {
            switch ((INSRejectionCode)i)
            {
                case INSRejectionCode.NotProvidedToKalman:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarBeaconAidingRejected, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.RejectAcoustics:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarBeaconRangeRejected, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.KalmanSigmaTest:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarCustomBeaconRangeRejectedAsUntrusted, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.GoodsampleCount:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarCustomTooFewBeaconSignalsRejected, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.NoBeaconsUsed:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarCustomBeaconRangeRejectedAsNoBeaconsUsed, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.TooFewBeaconRangesUsed:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarCustomTooFewBeaconRangesRejected, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.STWDFail0:
                    if (bits[i])
                    {
                        PublishAlarm(DeviceAlarms.LodestarSTWDPFail0, DeviceAlarmState.Raise);
                    }
                    else
                    {
                        PublishAlarm(DeviceAlarms.LodestarSTWDPFail0, DeviceAlarmState.Cancel);
                    }
                    break;
                case INSRejectionCode.STWDFail1:
                    if (bits[i])
                    {
                        PublishAlarm(DeviceAlarms.LodestarSTWDPFail1, DeviceAlarmState.Raise);
                    }
                    else
                    {
                        PublishAlarm(DeviceAlarms.LodestarSTWDPFail1, DeviceAlarmState.Cancel);
                    }
                    break;
                case INSRejectionCode.STWDFail2:
                    if (bits[i])
                    {
                        PublishAlarm(DeviceAlarms.LodestarSTWDPFail, DeviceAlarmState.Raise);
                    }
                    else
                    {
                        PublishAlarm(DeviceAlarms.LodestarSTWDPFail, DeviceAlarmState.Cancel);
                    }
                    break;
                case INSRejectionCode.BeaconAge:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarBeaconRangeRejectedAsOld, new List<string> { beaconAddr.ToString() });
                    }
                    break;
                case INSRejectionCode.MaxHorizDist:
                    if (bits[i])
                    {
                        PublishEvent(DeviceEvents.LodestarBeaconRejectedTooManyMaxOffsetOutliers, new List<string> { beaconAddr.ToString() });
                    }
                    break;
            }
        }
    }

    private void OutputMUSBLEvents(ushort nDiagnostics)
    {
        BitArray bits = new BitArray(BitConverter.GetBytes(nDiagnostics));
    }

    /// <summary>
    /// Parse out the Lodestar Navigation Telegram
    /// </summary>
    /// <param name="dataPacket"></param>
    /// <param name="DecodedReplies"></param>
    protected void CheckAndDecodeNavigationState(
    byte[] dataPacket,
    ref SortedList<InstrumentTime, string> DecodedReplies
   )
    {
        string s = Encoding.Default.GetString(dataPacket);
        // Expects a 46-byte payload: a 6-byte timestamp, scaled integers up to offset 43, and two
        // flag bytes at 44 and 45. Any other length is logged as a mismatch.
        if ((dataPacket != null) && (dataPacket.Length == 46))
        {
            InstrumentTime txTime = ExtractTimestamp(dataPacket, 0);

            if (txTime == InstrumentTime.MinValue)
            {
                return; // dont process observation if we cant convert to instrument time
            }

            // Angles use binary scaling over the full integer range. Latitude 2^30 gives 0.5 × 90
            // = 45°, longitude 2^30 gives 90°, and heading or pitch 16384 gives 90°. Roll is
            // unsigned over 0..360°, so 32768 gives 180°.
            double latval = BitConverter.ToInt32(dataPacket, 6) * Math.Pow(2, -31) * 90;
            double lonval = BitConverter.ToInt32(dataPacket, 10) * Math.Pow(2, -31) * 180;
            // Linear scalings: a raw 12345 becomes 12.345 for altitude, the next field takes 0.01
            // per count, and the body velocities take 0.001 per count.
            double altitude = BitConverter.ToInt32(dataPacket, 14) * 0.001;
            double hpa = BitConverter.ToUInt16(dataPacket, 18) * 0.01;
            double heading = BitConverter.ToInt16(dataPacket, 20) * Math.Pow(2, -15) * 180;
            double pitch = BitConverter.ToInt16(dataPacket, 22) * Math.Pow(2, -15) * 180;
            double Roll = BitConverter.ToUInt16(dataPacket, 24) * Math.Pow(2, -16) * 360;
            double velforward = BitConverter.ToInt16(dataPacket, 26) * 0.001;
            double velright = BitConverter.ToInt16(dataPacket, 28) * 0.001;
            // Down components are negated on decode, so a raw +500 becomes -0.5.
            double veldown = -(double)BitConverter.ToInt16(dataPacket, 30) * 0.001;

            // N, E, D and VN, VE, VD only appear in the decoded text line, not in the
            // observations.
            double N = BitConverter.ToInt16(dataPacket, 32) * 0.01;
            double E = BitConverter.ToInt16(dataPacket, 34) * 0.01;
            double D = -(double)BitConverter.ToInt16(dataPacket, 36) * 0.01;
            double VN = BitConverter.ToInt16(dataPacket, 38) * 0.001;
            double VE = BitConverter.ToInt16(dataPacket, 40) * 0.001;
            double VD = -(double)BitConverter.ToInt16(dataPacket, 42) * 0.001;


            // BitArray numbers bits from the least significant bit of byte 44: bit 0 is byte 44's
            // lowest bit, and bit 15 is byte 45's highest bit.
            BitArray bits = new BitArray(new[] { dataPacket[44], dataPacket[45] });

            // the INS returns latitude valid and longitude valid flags - assume latitude valid also indicates an INS integrity
            bool latval_bv = bits.Get(15);
            bool initialised_bv = bits.Get(0);

            // Horizontal position capability follows bit 0 alone: set gives Available, clear gives
            // TechnicalFailure.
            CapabilityStatus posStatus = CapabilityStatus.Bad;
            if (initialised_bv)
            {
                posStatus = CapabilityStatus.Good;
            }

            SetDeviceCapabilityAndStatus(DeviceCapability.Position, posStatus);

            AssociationUID assocUID = new AssociationUID();

            // Observations are built and published only while bit 15 is clear. With it set,
            // nothing is published and no decoded line is added for this telegram.
            if (!latval_bv)
            {
                List<IDataItem> dataItemList = new List<IDataItem>();

                // Altitude goes into the observation negated.
                IINSLatLongObs latLonObs = new INSLatLongObs(new GPSLatLongObsUID(), m_DeviceInstanceUID, null, assocUID, txTime, latval, true, lonval, true, -altitude, true);

                // Integrity comes from the status block checker, but is forced to 0 before bit 0
                // is set or before any navigation quality telegram has arrived.
                var integrity = m_LodestarStatus.Integrity;
                if (!initialised_bv)
                {
                    integrity = 0;
                    latLonObs.LatitudeValid = false;
                    latLonObs.LongitudeValid = false;
                    latLonObs.AltitudeValid = false;
                }
                if (m_LastNavQualObs == null)
                {
                    integrity = 0;
                }
                latLonObs.Integrity = (int)integrity;

                latLonObs.Initialised = initialised_bv;

                // Carries the older of the two stored quality observations, not the newest.
                latLonObs.NavigationQuality = m_LastButOneNavQualObs;

                // Age is the number of seconds since the last accepted MUSBL telegram, floored at
                // 0; a telegram time that cannot be converted gives 0.
                var pcitTime = TimeProvider.ConvertToPCInstrumentTime(txTime);
                if (pcitTime.IsValid)
                {
                    latLonObs.Age = (pcitTime - m_LastUOBSTime).TotalSeconds;
                    if (latLonObs.Age < 0.0)
                    {
                        latLonObs.Age = 0.0;
                    }
                }
                else
                {
                    latLonObs.Age = 0.0;
                }

                // Reuses the root-sum-square from the last quality telegram, or 1000.0 if none has
                // arrived.
                latLonObs.HorizontalPositionSD = m_dLast1DRMS;

                // Pitch, heading and roll share the telegram time and one AssociationUID with the
                // position and velocity observations, which ties the three together for consumers.
                PitchRollHeadingObs pitchRollHeadingObs = new PitchRollHeadingObs(new PitchRollHeadingObsUID(), m_DeviceInstanceUID, null, assocUID, txTime, pitch, true, Roll, true, heading, true);
                pitchRollHeadingObs.AttitudeType = AttitudeType.MotionReferenceUnit;

                if (!initialised_bv)
                {
                    pitchRollHeadingObs.PitchValid = false;
                    pitchRollHeadingObs.RollValid = false;
                    pitchRollHeadingObs.HeadingValid = false;
                }

                pitchRollHeadingObs.HeadingType = HeadingType.True;
                latLonObs.PitchRollHeading = pitchRollHeadingObs;

                // The velocity arguments are right, forward and down, in that order.
                VelocityObs velocityObs = new VelocityObs(new VelocityObsUID(), m_DeviceInstanceUID, null, assocUID, txTime, velright, true, velforward, true, veldown, true);

                latLonObs.Velocity = velocityObs;

                dataItemList.Add(latLonObs);
                dataItemList.Add(pitchRollHeadingObs);
                dataItemList.Add(velocityObs);

                string sDecodedNavState = string.Format("Nav Status, {0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}",
                                                         latval,
                                                         lonval,
                                                         altitude,
                                                         hpa,
                                                         heading,
                                                         pitch,
                                                         Roll,
                                                         velright,
                                                         velforward,
                                                         veldown,
                                                         E,
                                                         N,
                                                         D,
                                                         VE,
                                                         VN,
                                                         VD,
                                                         latval_bv,
                                                         initialised_bv
                                                       );

                UpdateDecodedData(txTime, sDecodedNavState, ref DecodedReplies);

                // fire normal observation
                BroadcastObservations(
                    new DeviceObservationEventArgs(dataItemList),
                        DeviceSubscriptionTypes.Position
                );
 
                return;
            }
        }
        else
        {
            WindowsEvent.Log("INS Nav Status packet mis-match!");

        }
    }
    #endregion Lodestar Data Parsing Helper Methods

    /// <summary>
    /// After the base stores the port, the port is switched to RS485 levels; a null port is only
    /// passed to the base.
    /// </summary>
    public override void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
    {
        base.SetCommunicationsInterface(iCommsInterface, ePortAlloc);

        if (iCommsInterface != null)
        {
            iCommsInterface.SetPortVoltage(Voltages.RS485);
        }
    }

    /// <summary>
    /// Returns m_bHadValidTMSMessage and raises or cancels the no-UTC alarm only when that state
    /// changes, using m_bUTCAlarmRaised as the edge flag. Most incoming telegrams call it, so the
    /// alarm follows the time state within one packet.
    /// </summary>
    public bool CheckTimeSyncStatus()
    {
        bool bTimeGPSDerived = true;

        if (m_bHadValidTMSMessage)
        {
            if (m_bUTCAlarmRaised)
            {
                PublishAlarm(DeviceAlarms.LodestarNoUTCTime, DeviceAlarmState.Cancel);
                m_bUTCAlarmRaised = false;
            }

            bTimeGPSDerived = true;
        }
        else
        {
            if (!m_bUTCAlarmRaised)
            {
                PublishAlarm(DeviceAlarms.LodestarNoUTCTime, DeviceAlarmState.Raise);
                m_bUTCAlarmRaised = true;
            }

            bTimeGPSDerived = false;
        }

        return bTimeGPSDerived;
    }

    private void UpdateDecodedData(InstrumentTime rxTime, string sData, ref SortedList<InstrumentTime, string> DecodedReplies)
    {
        // find a RxTime key that is unique for this sorted list so the data doesn't drop off after 1 second
        while (DecodedReplies.ContainsKey(rxTime))
        {
            // Example: two lines stamped T are stored at T and T + 1 tick.
            rxTime += TimeSpan.FromTicks(1);
        }

        DecodedReplies.Add(rxTime, sData);
    }

    /// <summary>
    /// Takes a OSRP packet, interprets the six bytes at a given offset as a
    /// long and returns the node timestamp of the packet.
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    private InstrumentTime ExtractTimestamp(byte[] bytes, int nIndex = 0)
    {
        // The six bytes are copied into an 8-byte buffer whose top two bytes stay 0, so the value
        // is an unsigned 48-bit little-endian count. It is multiplied by 10 and tagged with this
        // device's UID. Example: bytes 01 00 00 00 00 00 give 1, stored as 10.
        byte[] uPackLongBytes = new byte[8];

        // Copy the off board time bytes to a local array and decode the long long out
        Array.Copy(bytes, nIndex, uPackLongBytes, 0, 6);

        long offBoardTimeInTenthsMs = (long)BitConverter.ToUInt64(uPackLongBytes, 0) * 10;

        return new InstrumentTime(offBoardTimeInTenthsMs, GetDeviceInstanceUID().Value);
    }

    /// <summary>
    /// For each received chunk: logs the raw bytes, un-stuffs the frames, verifies each checksum,
    /// strips the header and dispatches by message ID. Most decoder calls have their own catch, so
    /// one bad telegram leaves the rest of the chunk alone. An exception outside those catches, in
    /// framing or in the text-reply path, abandons the remaining frames.
    /// </summary>
    private void ParseLodestarData(DataPacket data, ref SortedList<InstrumentTime, string> DecodedReplies)
    {
        try
        {
            //Log the data to disk
            m_INSDataLogger?.Write(data.GetBytes());

            //UnByte Stuff the received data.
            DataByte[][] databytepackets = m_DF.UnByteStuffEx(data.RawData.ToArray());

            //Go through the UnByte Stuffed buffer
            foreach (DataByte[] dataBytes in databytepackets)
            {
                byte checksum = 0;

                // The XOR of every byte except the last must equal the last byte. Example: 0x01
                // 0x05 0x41 XOR to 0x45, so that frame must end in 0x45. A frame that fails is
                // only logged.
                for (int i = 0; i < dataBytes.Length - 1; i++)
                {
                    checksum ^= dataBytes[i].Data;
                }

                if (checksum == dataBytes[dataBytes.Length - 1].Data)
                {
                    byte[] bPacket = new byte[dataBytes.Length];
                    for (int i = 0; i < dataBytes.Length; i++)
                    {
                        bPacket[i] = dataBytes[i].Data;
                    }

                    // Header: bit 7 of the first byte flags a following 6-byte timestamp. The low
                    // two bits of the first byte and the whole second byte form a 10-bit message
                    // ID. Example: 0x81 0x05 means a timestamp is present and the ID is (1 << 8) +
                    // 5 = 261.
                    bool bTimestampPresent = ((bPacket[0] & 0x80) > 0);

                    LodestarMessages eMessageID = (LodestarMessages)(((bPacket[0] & 0x03) << 8) + bPacket[1]); // low 10-bits hold message type

                    ushort nPacketOffset = 2; // start index of message after whatever header is present

                    if (bTimestampPresent)
                    {
                        // Every ID takes the default branch and adds the same 6 bytes.
                        switch (eMessageID)
                        {
                            default:
                                nPacketOffset += 6; // timestamp 6 bytes
                                break;
                        }
                    }

                    // The payload excludes the header, the optional timestamp and the trailing
                    // checksum: a 20-byte frame with a timestamp gives 20 - 1 - 8 = 11 bytes.
                    byte[] packet = new byte[bPacket.Length - 1 - nPacketOffset];

                    Array.Copy(bPacket, nPacketOffset, packet, 0, packet.Length);

                    bool bHandled = false;
                    // Every frame that passes the checksum counts toward the telegram rate,
                    // whatever its type.
                    UpdateTelegramRate(PCInstrumentTime.Now);

                    switch (eMessageID)
                    {
                        case LodestarMessages.DXMatrix:
                            // During a configuration download the bias telegram is dropped, but it
                            // still counts as handled, so no generic line is logged.
                            if (!m_bResetting)
                            {
                                try
                                {
                                    CheckAndDecodeDXMatrix(packet, ref DecodedReplies);
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log("CheckAndDecodeDXMatrix Error " + e.ToString());
                                }
                            }

                            bHandled = true;
                            break;

                        case LodestarMessages.MUSBL:
                            if (!m_bResetting)
                            {
                                try
                                {
                                    // MUSBL is decoded only with valid time sync and in DPINS
                                    // mode; otherwise the stream is marked unavailable.
                                    if (CheckTimeSyncStatus() && (m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
                                    {
                                        CheckAndDecodeMUSBL(packet, ref DecodedReplies);
                                        UpdateTelegramStatus(LodestarMessages.MUSBL, TelegramStatus.Good);
                                    }
                                    else
                                    {
                                        UpdateTelegramStatus(LodestarMessages.MUSBL, TelegramStatus.Unavailable);
                                    }
                                }
                                catch (Exception e)
                                {
                                    WindowsEvent.Log("CheckAndDecodeMUSBL Error" + e.ToString());
                                }
                            }

                            bHandled = true;
                            break;

                        case LodestarMessages.NavStatus:
                            try
                            {
                                // Decoded only with time sync, outside a download and in DPINS
                                // mode. Skipped frames still count as handled, so they add no
                                // decoded line.
                                if (CheckTimeSyncStatus() && !m_bResetting && (m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
                                {
                                    CheckAndDecodeNavigationState(packet, ref DecodedReplies);
                                }
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log("CheckAndDecodeNavigationState Error" + e.ToString());
                            }

                            bHandled = true;
                            break;

                        case LodestarMessages.TimeSys:
                            try
                            {
                                // While resetting, bHandled stays false, so the frame falls
                                // through to the generic message-ID line.
                                if (!m_bResetting)
                                {
                                    // The arrival time of the frame's first byte becomes the time
                                    // of arrival used for the clock offset.
                                    InstrumentTime toa = dataBytes[0].TimeStamp;
                                    CheckAndDecodePSONTMS(toa,packet, ref DecodedReplies);

                                    bHandled = true;
                                }
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log("CheckAndDecodePSONTMS Error" + e.ToString());
                            }
                            break;

                        case LodestarMessages.AHRS_ATTITUDE:

                            try
                            {
                                if (!m_bResetting)
                                {
                                    // The first byte's arrival time is the fallback timestamp when
                                    // the time provider is not UTC-synchronised.
                                    InstrumentTime nshPacketTime = dataBytes[0].TimeStamp;
                                    CheckAndDecodeSON2(packet, ref DecodedReplies, nshPacketTime);
                                    bHandled = true;
                                }
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log("CheckAndDecodeSON2 Error" + e.ToString());
                            }
                            break;
                        case LodestarMessages.NavQual:

                            try
                            {
                                // Quality telegrams are used only in DPINS mode and outside a
                                // download.
                                if (!m_bResetting && ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0))
                                {
                                    CheckAndDecodeNavigationQuality(packet, ref DecodedReplies);
                                }
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log("CheckAndDecodeSON2 Error" + e.ToString());
                            }

                            bHandled = true;
                            break;
                        case LodestarMessages.BIST:

                            try
                            {
                                // BIST is decoded even during a configuration download.
                                CheckAndDecodeBIST(packet, ref DecodedReplies);
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log("CheckAndDecodeBIST Error" + e.ToString());
                            }

                            bHandled = true;
                            break;

                        case LodestarMessages.PSONLVR:
                        case LodestarMessages.TERN_RESPONSE:
                            {
                                // Marks augmented replies as received, then downgrades them to
                                // unavailable when time sync is missing.
                                m_LastReceived_Augmented = PCInstrumentTime.Now;

                                CurrentSettings.AugmentedReplies = TelegramStatus.Good;
                                if (!CheckTimeSyncStatus())
                                {
                                    CurrentSettings.AugmentedReplies = TelegramStatus.Unavailable;
                                }

                                // Reads the header timestamp from the full frame at offset 2,
                                // which relies on the timestamp bit having been set.
                                InstrumentTime timestamp = ExtractTimestamp(bPacket, 2);

                                if( timestamp != InstrumentTime.MinValue)
                                {
                                    if (!m_bResetting)
                                    {
                                        // Each payload byte is tagged with that header time before
                                        // being handed to reception subscribers; this is skipped
                                        // while resetting.
                                        List<DataByte> bytes = new List<DataByte>();
                                        for (int i = 0; i < packet.Length; i++)
                                        {
                                            bytes.Add(new DataByte(packet[i], timestamp));
                                        }

                                        PassThroughTransceiverComms(new DataPacket(bytes));
                                    }

                                    UpdateDecodedData(timestamp, Encoding.Default.GetString(packet), ref DecodedReplies);

                                    bHandled = true;
                                }
                                
                            }
                            break;

                        case LodestarMessages.Command:  // Message 0 is a response to a command from the SCU
                            {
                                // Message 0 carries text replies to commands. Each reply is
                                // checked for a PIC status line, logged, collected during uploads,
                                // tested for "ok" and passed to the manual-command delegate.
                                string reply = Encoding.Default.GetString(packet);

                                if (!string.IsNullOrEmpty(reply))
                                {
                                    ParseForPICStatus(reply);

                                    PCInstrumentTime now = PCInstrumentTime.Now;
                                    // Text replies carry no timestamp, so the current PC time,
                                    // converted to this device's clock, keys the decoded line.
                                    InstrumentTime rxTime = TimeProvider.ConvertToInstrumentTime(now, m_DeviceInstanceUID.Value);

                                    UpdateDecodedData(rxTime, reply, ref DecodedReplies);

                                    if (m_bExpectingFileUpload)
                                    {
                                        m_sTempBuffer += reply;
                                    }

                                    bHandled = true;

                                    bool bOkReply;
                                    // Case-sensitive substring test, so any reply containing "ok"
                                    // anywhere counts as an acknowledgement.
                                    if (reply.Contains("ok"))
                                    {
                                        bOkReply = true;
                                        m_CommandResponseReceived.Set();
                                    }
                                    else
                                    {
                                        bOkReply = false;
                                    }

                                    if (m_ManualCommandDelegate != null)
                                    {
                                        m_ManualCommandDelegate.Fire(this, new ManualCommandReplyEventArgs(reply, PCInstrumentTime.Now, bOkReply));
                                    }
                                }
                                
                            }
                            break;

                        case LodestarMessages.DEBUG:
                            {
                                PCInstrumentTime now = PCInstrumentTime.Now;
                                InstrumentTime rxTime = TimeProvider.ConvertToInstrumentTime(now,m_DeviceInstanceUID.Value);
                                // Debug text is logged with a prefix and keyed by the current
                                // time.
                                UpdateDecodedData(rxTime, "DEBUG: " + Encoding.Default.GetString(packet), ref DecodedReplies);
                                bHandled = true;
                            }
                            break;

                        case LodestarMessages.NO_BACKUP_STROBE: 
                        case LodestarMessages.NO_BACKUP_STROBE2:
                        case LodestarMessages.BACKUP_STROBE:
                            // Strobe messages are accepted without further processing.
                            bHandled = true;
                            break;
                        case LodestarMessages.USBL_STREAM1:
                            {
                                // USBL stream 1 telegrams only refresh the acknowledgement time
                                // and status; their content is not decoded.
                                if (CheckTimeSyncStatus())
                                {
                                    m_LastReceived_UOBS = PCInstrumentTime.Now;

                                    UpdateTelegramStatus(LodestarMessages.USBL_STREAM1, TelegramStatus.Good);
                                }
                                else
                                {
                                    UpdateTelegramStatus(LodestarMessages.USBL_STREAM1, TelegramStatus.Unavailable);
                                }
                            }                         
                            break;
                    }


                    // Unlisted IDs, and telegrams a decoder declined, become a line naming the ID,
                    // stamped with the current time.
                    if (!bHandled)
                    {
                        PCInstrumentTime now = PCInstrumentTime.Now;
                        InstrumentTime rxTime = TimeProvider.ConvertToInstrumentTime(now, m_DeviceInstanceUID.Value);
                        UpdateDecodedData(rxTime, "Message ID2 = " + eMessageID.ToString(), ref DecodedReplies);
                    }
                }
                else
                {
                    WindowsEvent.Log("INS Data Checksum ERROR!");
                }
            }
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    /// <summary>
    /// Text command replies do forward an indicator for the PIC Engine state bits.
    /// In essence this is a global INS marker which corresponds to device mode.
    /// </summary>
    /// <param name="sData"></param>
    private void ParseForPICStatus(string sData)
    {
        // Each space-separated feature name is parsed with case-sensitive Enum.Parse and ORed into
        // the flags. An unknown name throws before the mode update and before the Set. A waiting
        // GetLodestarPICStatus then times out, and ParseLodestarData's outer catch drops the rest
        // of the chunk.
        if (!string.IsNullOrEmpty(sData))
        {
            sData.Contains("PIC");
            if (PICRegex.IsMatch(sData))
            {
                var Features = PICRegex.Match(sData).Groups["Features"].Value.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                
                foreach (var item in Features)
                {
                    m_LodestarPICStatus |= (LodestarPICStatus)Enum.Parse(typeof(LodestarPICStatus), item);
                }

                try
                {
                    // DPINS selects Inertial mode and adds the position observable; without it, AHRS
                    // mode removes that observable. Observables change only when a device
                    // container is attached.
                    if ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
                    {
                        CurrentSettings.Mode = LodestarMode.Inertial;

                        if (m_DeviceContainer != null)
                        {
                            AddDeviceObservables(typeof(ILatLongObs));
                        }
                    }
                    else
                    {
                        CurrentSettings.Mode = LodestarMode.AHRS;

                        if (m_DeviceContainer != null)
                        {
                            RemoveDeviceObservables(typeof(ILatLongObs));
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e.Message, EventLogEntryType.Warning);
                }

                // Signalled even when the mode update failed, because it comes after the inner
                // catch.
                m_PICStatusReceived.Set();
            }
        }
    }
    
    private void PulblishAlarms()
    {
    }

    /// <summary>
    /// Invokes the subscribers with this device's UID as the source; with no subscribers the data
    /// is dropped.
    /// </summary>
    private void PassThroughTransceiverComms(DataPacket TransceiverComms)
    {
        if (m_ReceiveDataEvent != null)
        {
            // Pass the original packet as there is no prefixed timestamp in the following packet.
            m_ReceiveDataEvent(this, new ReceivedDataEventArgs(TransceiverComms, GetDeviceInstanceUID()));
        }
    }

    /// <summary>
    /// Entry point from the base receive path. It returns the decoded text lines keyed by unique
    /// times, and always reports success.
    /// </summary>
    protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
    {
        SortedList<InstrumentTime, string> DecodedReplies = new SortedList<InstrumentTime, string>();

        ParseLodestarData(receivedData.DataPkt, ref DecodedReplies);
        //We always treat this call as being successful.
        bDecodedOk = true;

        return DecodedReplies;
    }

    /// <summary>
    /// Turns acoustic range observations into PSONLVR, PSONBCN and PSONUOBS telegrams for the unit.
    /// An observation qualifies when its node chain is not three long or starts and ends on the
    /// same node, and its last node is a transceiver in the aiding list. It also needs a known
    /// beacon node in the chain and external attitude. Example: chains [T, B, T] and [B, T] pass
    /// the length test, [T, X, B] does not.
    /// </summary>
    public void PublishAcousticObservations(IReadOnlyCollection<IDataItem> iAcousticObservations)
    {
        bool bBroadcastOBS = false;
        bool bResetPSonLvrDueToOBS = false;

        if (iAcousticObservations != null)
        {
            // SAND-2763: Keep track of the latest beacon and lever arm update times so we can do an update in PSonBcn and PSonLvr.
            UpdateBeaconBeaconAndLeverArmUpdateTimes(iAcousticObservations);

            // SAND-2763: Get the current attitude source list and don't do any special attitude external processing on observations that don't come from an external port.
            // Its not needed for such observations and we want to avoid doing the processing for such observations.
            List<DeviceUID> _externalAttitudeSources = CurrentSettings.GetAidingDeviceUIDList();

            foreach (var obs in iAcousticObservations)
            {
                IUSBLRangeObs uObs = obs as IUSBLRangeObs;

                if (uObs != null)
                {
                    if (uObs.Nodes.Count != 3 || uObs.Nodes[0].NodeID == uObs.Nodes[2].NodeID)
                    {
                        // The last node is taken as the receiving transceiver.
                        DeviceUID sourceUID = uObs.Nodes[uObs.Nodes.Count - 1].NodeID;

                        //SAND-2861 Check to see if this is a IOnTransceiver
                        if (sourceUID is TransceiverDeviceUID && _externalAttitudeSources.Contains(sourceUID))
                        {
                            LodestarBeacon lodestarBeacon = null;
                            IBeacon beacon = null;
                            BeaconDeviceUID beaconSourceUID = null;

                            //SAND-2861 Since this packet has come from a IOnTransceiver, lets find out which beaconID has it heard. There should be only 1.
                            //SAND-2861 There were some in the field that had an emulated wowbox in the middle, inbetween the IOnTransceiver and USBLRangeObs. Although this was invalid, we still want to be able to use the lodestar
                            foreach (var n in uObs.Nodes)
                            {
                                if ((n.NodeID as BeaconDeviceUID) != null)
                                {
                                    beaconSourceUID = n.NodeID as BeaconDeviceUID;
                                    break;
                                }
                            }

                            if (beaconSourceUID != null)
                            {
                                OutputHelper.FindBeacon(beaconSourceUID, CurrentSettings.LodestarBeacons, m_BeaconList, out lodestarBeacon, out beacon);
                                if (beacon != null)
                                {
                                    IUSBLRangeObsExternalAttitude attobs = uObs as IUSBLRangeObsExternalAttitude;

                                    if (attobs != null)
                                    {
                                        // The periodic PSonLvr timer is stopped while these
                                        // telegrams go out, and restarted at 60 s after the loop.
                                        m_PSonLvrTimer.Stop();
                                        bResetPSonLvrDueToOBS = true;
                                        // All three telegrams carry the observation's INS time.
                                        double dTime = attobs.INSTime;


                                        Transmit(Encoding.Default.GetBytes(PSONLVR.GeneratePSONLVR(CurrentSettings, dTime)),
                                            InstrumentTime.MinValue, (int)LodestarMessages.PSON_LVR_IN);

                                        bBroadcastOBS = true;

                                        // Only transmit the PSONBCN if the beacon is configured
                                        if (lodestarBeacon != null)
                                        {
                                            Transmit(Encoding.Default.GetBytes(PSONBCN.GeneratePSONBCN(lodestarBeacon, beacon, dTime)),
                                                InstrumentTime.MinValue, (int)LodestarMessages.PSON_BCN_IN);
                                        }

                                        // The last argument tells the generator whether a
                                        // configured beacon entry was found.
                                        byte[] uobsbytes = Encoding.Default.GetBytes(PSONUOBS.GeneratePSONUOBS(uObs, m_BeaconList, uObs.SurfaceSV, uObs.ColumnSV, dTime, lodestarBeacon != null));

                                        Transmit(uobsbytes, InstrumentTime.MinValue, (int)LodestarMessages.USBL_STREAM1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // When no observation produced telegrams, a PSONLVR with time 0.0 is still sent, so
            // each non-null call sends at least one lever-arm telegram.
            if (!bBroadcastOBS)
            {
                Transmit(Encoding.Default.GetBytes(PSONLVR.GeneratePSONLVR(CurrentSettings, 0.0)),
                                InstrumentTime.MinValue, (int)LodestarMessages.PSON_LVR_IN);
            }

            if (bResetPSonLvrDueToOBS)
            {
                m_PSonLvrTimer.Interval = 1000 * m_PSonLvrTimerIntervalS;
                m_PSonLvrTimer.Start();
            }
        }
    }
    /// <summary>
    /// Sends a PSONBCN for every known beacon device that has a configured entry, then one PSONLVR,
    /// and restarts the 60 s timer. The PSONLVR time is the update time of the last matched beacon
    /// in list order, not the latest: beacons at 12.5 then 10.0 give 10.0. With no match it is 0.0.
    /// </summary>
    private void FirePSonLvrAndPSonBcn()
    {
        // Stop the timer so a timer transmit doesnt interfere with a OBS transmit
        m_PSonLvrTimer.Stop();

        double txTime = 0.0;

        foreach (IBeacon iBeaconItem in m_BeaconList)
        {
            IDevice iDevice = iBeaconItem as IDevice;
            if (iDevice != null)
            {
                LodestarBeacon beacon = null;
                IBeacon ibeacon = null;

                if (OutputHelper.FindBeacon(iDevice.UID, CurrentSettings.LodestarBeacons, m_BeaconList, out beacon, out ibeacon))
                {
                    txTime = beacon.LastUpdateTime;

                    Transmit(Encoding.Default.GetBytes(PSONBCN.GeneratePSONBCN(beacon, ibeacon, txTime)),
                        InstrumentTime.MinValue, (int)LodestarMessages.PSON_BCN_IN);
                }
            }
        }

        Transmit(Encoding.Default.GetBytes(PSONLVR.GeneratePSONLVR(CurrentSettings, txTime)), InstrumentTime.MinValue, (int)LodestarMessages.PSON_LVR_IN);


        m_PSonLvrTimer.Interval = 1000 * m_PSonLvrTimerIntervalS;
        m_PSonLvrTimer.Start();
    }

    /// <summary>
    /// Stamps configured beacons and lever arms with the INS time of external-attitude
    /// observations. The beacon is looked up from the second-to-last node, and a matching
    /// configured beacon takes the observation's INS time. If any time above 0 was seen, every
    /// lever arm gets the last such time. Null chains and chains shorter than two nodes are only
    /// logged.
    /// </summary>
    private void UpdateBeaconBeaconAndLeverArmUpdateTimes(IReadOnlyCollection<IDataItem> iAcousticObservations)
    {
        //SAND-2763 - Keep track of when the beacon is updated, although this may not be used
        try
        {
            double dTime = 0.0;

            foreach (var obs in iAcousticObservations)
            {
                IUSBLRangeObs uObs = obs as IUSBLRangeObs;

                if (uObs != null)
                {
                    if (uObs.Nodes != null && uObs.Nodes.Count >= 2 )
                    {
                        var beacon = OutputHelper.FindBeacon(m_BeaconList, uObs.Nodes[uObs.Nodes.Count - 2].NodeID);
                        if (beacon != null && CurrentSettings.LodestarBeacons!=null)
                        {
                            foreach (var CurrentLodestarBeacon in CurrentSettings.LodestarBeacons)
                            {
                                IDevice iBeacon = beacon as IDevice;

                                if (iBeacon != null && iBeacon.UID == CurrentLodestarBeacon.UID)
                                {
                                    IUSBLRangeObsExternalAttitude attobs = uObs as IUSBLRangeObsExternalAttitude;
                                    if (attobs != null)
                                    {
                                        CurrentLodestarBeacon.LastUpdateTime = attobs.INSTime;
                                        dTime = CurrentLodestarBeacon.LastUpdateTime;
                                    }
                                }
                            }
                        }
                    }
                    else if (uObs.Nodes == null)
                    {
                        WindowsEvent.Log("USBL Nodelist == NULL.");
                    }
                    else
                    {
                        WindowsEvent.Log($"USBL Nodelist count = {uObs.Nodes.Count}");
                    }
                }
            }

            // If we found an OBS that had an attitude, then update the time of all lever arms.
            if (dTime > 0)
            {
                foreach(var leverArm in CurrentSettings.LodestarLeverArms)
                {
                    leverArm.INSTime = dTime;
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }
    }

    /// <summary>
    /// Replaces the contents in place, keeping the same list object that the telegram builders
    /// iterate.
    /// </summary>
    public void SetAvailableBeacons(List<IBeacon> iBeaconList)
    {
        m_BeaconList.Clear();
        m_BeaconList.AddRange(iBeaconList);
    }

    /// <summary>
    /// Parses a PSONTMS text telegram. An 'A' telegram yields an instrument/common time pair and
    /// sets the sync flag; a 'V' telegram clears both. The raw text is always added to the decoded
    /// lines, whether it matched or not.
    /// </summary>
    protected void CheckAndDecodePSONTMS(InstrumentTime toa, byte[] dataPacket, ref SortedList<InstrumentTime, string> DecodedReplies)
    {
        if (dataPacket != null)
        {
            string OurInstrumentTime = Encoding.Default.GetString(dataPacket);
            Match matchOurInstrumentTime = m_PSONTMS.Match(OurInstrumentTime);

            PCInstrumentTime now = PCInstrumentTime.Now;
            if (matchOurInstrumentTime.Length > 0)
            {
                // Both times are in seconds, and multiplying by 10^7 gives 100 ns ticks. Example:
                // unit time 2.5 s gives 25,000,000 ticks, and UTC 1.5 s gives 15,000,000 ticks
                // after the epoch. The invariant culture fixes '.' as the decimal separator.
                double lodestarTime = Double.Parse(matchOurInstrumentTime.Groups["LodestarTime"].Value, System.Globalization.CultureInfo.InvariantCulture);   // Lodestar time since power on
                double utcTime = Double.Parse(matchOurInstrumentTime.Groups["UTCTime"].Value, System.Globalization.CultureInfo.InvariantCulture);        // Seconds since 00:00:00 on 1st Jan 1970 UTC time.
                int timeSource = Int32.Parse(matchOurInstrumentTime.Groups["TimeSource"].Value);                          // The source of the time 0 = not set, >0 the aiding device used to sync.

                if (matchOurInstrumentTime.Groups["Validity"].Value == "A")
                {
                    BaseUID baseUid = GetDeviceInstanceUID();

                    InstrumentTime lodestarInstrumentTime = new InstrumentTime((long)(lodestarTime * 10000000), baseUid.Value);
                    CommonTime lodestarCommonTime = new CommonTime((long)(utcTime * 10000000) + m_PTPTimeZero);
                    // Write the offset to the Time Provider
                    var tp = TimeProvider;
                    // When channel A cannot schedule, the offset is also written as an override
                    // for the receiving port at the arrival time.
                    var channelA = GetCommunicationsInterface(PortAllocation.Primary);

                    // If the device is able to schedule then we dont need to Override the time offset for the message as the subscribers are clever enough to use the InstrumentTime
                    if (!channelA.CanSchedule())
                    {
                        // Write in the OverridenOffset of the time to the EU that Received This.
                        tp.OverrideCommonTime(toa, baseUid.Value, lodestarInstrumentTime, lodestarCommonTime);
                    }

                    // store the Lodestar to CommonTime relationship
                    TMSResponse tmsResponse = new TMSResponse(lodestarInstrumentTime, lodestarCommonTime);
                    m_LastTMSResponse = tmsResponse;
                    m_LastTMSResponseTimeOfArrial = toa;

                    // Process the Messages
                    m_bHadValidTMSMessage = true;

                    // Also stamps the time sync arrival time, which UpdateStatus checks against
                    // its 5 s limit.
                    UpdateTelegramStatus(LodestarMessages.TimeSys, TelegramStatus.Good);

                }
                else
                {
                    // A 'V' telegram still refreshes the time sync arrival time, so UpdateStatus
                    // sees traffic while sync is reported unavailable.
                    UpdateTelegramStatus(LodestarMessages.TimeSys, TelegramStatus.Unavailable);

                    // Lodestar is not synchronised
                    m_LastTMSResponse = null;
                    m_LastTMSResponseTimeOfArrial = InstrumentTime.MinValue;
                    m_bHadValidTMSMessage = false;
                }
                // Recorded whatever the validity letter.
                m_nLastTimeSource = timeSource;
            }

            InstrumentTime rxTime = TimeProvider.ConvertToInstrumentTime(now, m_DeviceInstanceUID.Value);

            UpdateDecodedData(rxTime, OurInstrumentTime, ref DecodedReplies);
        }
    }

    /// <summary>
    /// Method to deal with output of an alarm event when the Lodestar has no GrdSpd.
    /// </summary>
    /// <param name="bRaise"></param>
    protected void RaiseNoGPSAidingAlarm(bool bRaise)
    {
        // Publishes on every call; callers limit repeats.
        if (bRaise)
        {
            PublishAlarm(DeviceAlarms.LodestarNoGPSAiding, DeviceAlarmState.Raise);
        }
        else
        {
            PublishAlarm(DeviceAlarms.LodestarNoGPSAiding, DeviceAlarmState.Cancel);
        }
    }

    /// <summary>
    /// Method to deal with updating the current state.
    /// & raising events/alarms as appropriate.
    /// </summary>
    /// <param name="sState">'G', 'V', 'A' are settled (GGA, VTG, and then AVTG aiding),
    /// 'g', 'v', 'a' are unsettled (GGA, VTG, and then AVTG aiding),
    /// else no aiding</param>
    private void UpdateState(string sState)
    {
        // Subsea units never hold the no-GPS alarm, and it is cancelled on every call.
        if (m_CurrentDeviceProperties.IsSubsea)
        {
            RaiseNoGPSAidingAlarm(false);
        }
        else
        {
            if (m_sCurrentStatus != sState)
            {
                // A letter equal to its own upper-case form takes the settled branch. Example: 'v'
                // gives "VTG - Gyros currently settling." and raises the alarm, while 'G' gives
                // "GGA - Gyros settled." and cancels it. Letters other than A, G, V and U leave
                // the alarm unchanged and publish only the suffix.
                string sNewState = sState.ToUpper();
                string sText = "";

                if (string.Compare(sNewState, sState, StringComparison.Ordinal) == 0)
                {
                    // Settled
                    if (sState == "A")
                    {
                        sText = string.Format("VTG and GGA");
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "V")
                    {
                        sText = string.Format("VTG");
                        RaiseNoGPSAidingAlarm(true);
                    }
                    else if (sState == "G")
                    {
                        sText = string.Format("GGA");
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "U")
                    {
                        sText = string.Format("unsettled");
                        RaiseNoGPSAidingAlarm(true);
                    }

                    sText += string.Format(" - Gyros settled.");
                }
                else
                {
                    if (sState == "a")
                    {
                        sText = string.Format("VTG and GGA");
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "v")
                    {
                        sText = string.Format("VTG");
                        RaiseNoGPSAidingAlarm(true);
                    }
                    else if (sState == "g")
                    {
                        sText = string.Format("GGA");
                        RaiseNoGPSAidingAlarm(false);
                    }
                    else if (sState == "u")
                    {
                        sText = string.Format("unsettled");
                        RaiseNoGPSAidingAlarm(true);
                    }

                    sText += string.Format(" - Gyros currently settling.");
                }

                // Stored before publishing, so the same letter on the next telegram publishes
                // nothing.
                m_sCurrentStatus = sState;

                PublishEvent(DeviceEvents.LodestarStateChange, sText);
            }
        }
    }

    /// <summary>
    /// Decodes the text attitude telegram and sets attitude and heading capability from the case of
    /// the status letter. It records the settle state and queues a pitch/roll/heading observation,
    /// but only after a valid time sync telegram. Text that does not match is ignored until the
    /// next telegram.
    /// </summary>
    protected void CheckAndDecodeSON2(byte[] dataPacket, ref SortedList<InstrumentTime, string> DecodedReplies, InstrumentTime NSHPacketTime)
    {
        List<IDataItem> dataItemList = new List<IDataItem>();

        if (dataPacket != null)
        {
            string OurPositions = Encoding.Default.GetString(dataPacket);
            Match match = m_SON2Parser.Match(OurPositions);

            if (match.Length > 0)
            {
                // Contains similar data to a TSS2 message
                double dPitch = Double.Parse(match.Groups["Pitch"].Value, System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
                // Fields are integers in thousandths: "-012500" becomes -12.5, and " 001234"
                // becomes 1.234, since Double.Parse allows the leading space.
                double dRoll = Double.Parse(match.Groups["Roll"].Value, System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
                double dHeading = Double.Parse(match.Groups["Heading"].Value, System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
                double dEstimatedVariance = Double.Parse(match.Groups["EstimatedVariance"].Value, System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
                string status = match.Groups["Status"].Value;

                CapabilityStatus AttPos = CapabilityStatus.Bad;
                CapabilityStatus HeadPos = CapabilityStatus.Bad;

                // A lower-case letter means unsettled: the telegram is unavailable, the first one
                // triggers an AHRS-not-OK event, and both capabilities become TechnicalFailure. An
                // upper-case letter reverses these, with an AHRS-OK event on recovery. Any other
                // letter leaves both capabilities Unavailable.
                if (status == "g" || status == "u" || status == "v" || status == "a")
                {
                    UpdateTelegramStatus(LodestarMessages.AHRS_ATTITUDE, TelegramStatus.Unavailable);

                    if (!m_bAHRSTelegramUnsettled)
                    {
                        m_bAHRSTelegramUnsettled = true;
                        PublishEvent(DeviceEvents.LodestarAHRSNotOK);
                    }

                    AttPos = CapabilityStatus.Bad;
                    HeadPos = CapabilityStatus.Bad;
                }

                if (status == "G" || status == "U" || status == "V" || status == "A")
                {
                    UpdateTelegramStatus(LodestarMessages.AHRS_ATTITUDE, TelegramStatus.Good);

                    if (m_bAHRSTelegramUnsettled)
                    {
                        m_bAHRSTelegramUnsettled = false;
                        PublishEvent(DeviceEvents.LodestarAHRSOK);
                    }

                    AttPos = CapabilityStatus.Good;
                    HeadPos = CapabilityStatus.Good;
                }

                UpdateState(status);

                // Without time sync the telegram is marked unavailable, even when settled.
                if (!CheckTimeSyncStatus())
                {
                    UpdateTelegramStatus(LodestarMessages.AHRS_ATTITUDE, TelegramStatus.Unavailable);
                }

                SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, HeadPos);

                // With UseHeading off, heading capability is Unavailable and HeadingValid is
                // cleared below.
                if (UseHeading)
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, AttPos);
                }
                else
                {
                    SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Bad);
                }

                PitchRollHeadingObs obsPitchRollHeading = new PitchRollHeadingObs();
                obsPitchRollHeading.SourceUID = GetDeviceInstanceUID();

                // Pitch and Roll are in the ship reference frame
                obsPitchRollHeading.AttitudeType = AttitudeType.GyroCompassed; // This packet contains the data of the TSS equivalent packet and should be of AttitudeType Settled

                // The regex guarantees digits in these groups, so the integer parses succeed for
                // any match.
                int nHours = int.Parse(match.Groups["Hours"].Value);
                int nMinutes = int.Parse(match.Groups["Minutes"].Value);
                int nSeconds = int.Parse(match.Groups["Seconds"].Value);
                double rawMilliseconds = Double.Parse(match.Groups["Milliseconds"].Value, System.Globalization.CultureInfo.InvariantCulture);
                long longticks = TimeSpan.TicksPerMillisecond;
                // The three-digit millisecond field is scaled to ticks: "250" gives 2,500,000.
                long clippedMs = (long)(rawMilliseconds * longticks);

                // The telegram carries only a time of day, so the date is the one that puts the
                // result within 12 h of now. At 00:00:05 with a telegram time of 23:59:59, now
                // minus the time of day plus 12 h lands near noon of the previous day, so that
                // day's date is used.
                TimeSpan timeOfDay = new TimeSpan(nHours, nMinutes, nSeconds) + TimeSpan.FromTicks(clippedMs);
                CommonTime zeroday = (TimeProvider.GetApproximateCommonTime() - timeOfDay + TimeSpan.FromHours(12)).Date;

                //
                // SAND-2857 The handling of the timestamp from the NSH is problematic in that when the water system
                // is decommissioned the timestamp value becomes misaligned on the next power on (e.g. 23:59:59:999)
                // with the the system clock resulting in zero-day estimate errors. Issues were observed with
                // receiving position updates to the INS fusion engine before system time was derived.
                //
                if (TimeProvider.IsUTCSynchronised())
                {
                    // The computed UTC time is used only when the time provider reports UTC sync;
                    // originator 0 is passed as given.
                    InstrumentTime calculatedTime = new InstrumentTime((zeroday.Ticks + timeOfDay.Ticks), 0);
                    obsPitchRollHeading.TimeStamp = calculatedTime;
                }
                else
                {
                    // time not synchronised, use the packet time.
                    obsPitchRollHeading.TimeStamp = NSHPacketTime;
                }

                UpdateTelegramRate(PCInstrumentTime.Now); // count this extra location and don't request more data.

                obsPitchRollHeading.Pitch = dPitch;
                obsPitchRollHeading.Roll = dRoll;
                obsPitchRollHeading.AttitudeSD = AttitudeSD;

                obsPitchRollHeading.Heading = dHeading;
                obsPitchRollHeading.HeadingType = HeadingType.True;
                obsPitchRollHeading.HeadingSD = HeadingSD;

                if (AttPos != CapabilityStatus.Good)
                {
                    obsPitchRollHeading.PitchValid = false;
                    obsPitchRollHeading.RollValid = false;
                }

                if (HeadPos != CapabilityStatus.Good || !UseHeading)
                {
                    obsPitchRollHeading.HeadingValid = false;
                }

                dataItemList.Add(obsPitchRollHeading);
                
                            PCInstrumentTime now = PCInstrumentTime.Now;
                // The decoded line is keyed by the current time, not by the telegram's own time.
                InstrumentTime rxTime = TimeProvider.ConvertToInstrumentTime(now, m_DeviceInstanceUID.Value);

                UpdateDecodedData(rxTime, OurPositions, ref DecodedReplies);

                // Queued only after a valid PSONTMS has been seen; at this point the list always
                // holds exactly one item.
                if (dataItemList.Count > 0 && m_bHadValidTMSMessage)
                {
                    // Raise a position observation - broadcasts to Device Containers that subscribe
                    AddDeviceObservation(dataItemList, DeviceSubscriptionTypes.Attitude);
                }
            }
            //else wait for the next message
        }
    }

    private void ResetProc(object o)
    {
        // (NOT SUPPORTED)
    }

    public DeviceProperties Reset()
    {
        SimpleThread.Start(ResetProc, this, true);
        return null;
    }

    #region ICommunicationDevice
    public void Flush()
    {
        // (NOT SUPPORTED)
    }

    public string GetName()
    {
        return "Lodetstar";
    }

    public string GetPortType()
    {
        return "Lodestar";
    }

    public bool SendBreak(int nBreakLengthMs)
    {
        return false; // (NOT SUPPORTED)
    }

    public void SetBreakState(bool bOn)
    {
        // (NOT SUPPORTED)
    }

    /// <summary>
    /// Filters NMEA position messages before sending. GGA and VTG pass when there is no validity
    /// time, no previous one, a different originator, or more than 950 ms since the previous one of
    /// the same type. GLL must pass that test against the last GLL and also be over 5000 ms from
    /// the last GGA. Example: GGA at 10.0 s sends, 10.4 s is dropped, 11.0 s sends; a GLL at 11.2 s
    /// is dropped. Other IDs go straight through.
    /// </summary>
    public bool Transmit(byte[] TXData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime)
    {
        const int MAX_GGA_TO_GLL_DIFF_MS = 950;//SAND-2945
        const int MIN_GGA_TO_OTHER_DIFF_MS = 5000;
        
        TimeSpan realTimeWindowForPacketOverlap = TimeSpan.FromMilliseconds(MAX_GGA_TO_GLL_DIFF_MS);
        TimeSpan realTimeWindowForOutsideGGA = TimeSpan.FromMilliseconds(MIN_GGA_TO_OTHER_DIFF_MS);

        // Stays false for a dropped message.
        bool returnValue = false;

        // Because of the priority queue some Transmits from the Lodestar combined with all the rest.
        // If we ever don't care about the scheduling, perhaps if we want to make sure some packet got through irrespective of schedule conflicts then would bypass the priority queue.
        if (nMessageID == (int)LodestarMessages.GGA)
        {
            // Test for inside the same packet
            if (ValidityTime == InstrumentTime.MinValue || m_LastGGAValidityTime == InstrumentTime.MinValue || ValidityTime.Originator != m_LastGGAValidityTime.Originator ||
                Math.Abs((ValidityTime - m_LastGGAValidityTime).TotalMilliseconds) > realTimeWindowForPacketOverlap.TotalMilliseconds)
            {
                // A message without a validity time is sent, but leaves the stored time unchanged.
                if (ValidityTime != InstrumentTime.MinValue)
                {
                    m_LastGGAValidityTime = ValidityTime;
                }
                returnValue = Transmit(TXData, TransmitTime, nMessageID);
            }
        }
        else if (nMessageID == (int)LodestarMessages.GLL)
        {
            if (ValidityTime == InstrumentTime.MinValue || m_LastGLLValidityTime == InstrumentTime.MinValue || ValidityTime.Originator != m_LastGLLValidityTime.Originator ||
                Math.Abs((ValidityTime - m_LastGLLValidityTime).TotalMilliseconds) > realTimeWindowForPacketOverlap.TotalMilliseconds)
            {
                // Second test: a GLL within 5 s of the last GGA from the same originator is
                // suppressed, so GLL only flows once GGA has stopped.
                if (m_LastGGAValidityTime == InstrumentTime.MinValue || ValidityTime.Originator != m_LastGGAValidityTime.Originator ||
                    Math.Abs((ValidityTime - m_LastGGAValidityTime).TotalMilliseconds) > realTimeWindowForOutsideGGA.TotalMilliseconds)
                {
                    if (ValidityTime != InstrumentTime.MinValue)
                    {
                        m_LastGLLValidityTime = ValidityTime;
                    }
                    returnValue = Transmit(TXData, TransmitTime, nMessageID);
                }
            }
        }
        else if (nMessageID == (int)LodestarMessages.VTG)
        {
            // Test for inside the same packet
            if (ValidityTime == InstrumentTime.MinValue || m_LastVTGValidityTime == InstrumentTime.MinValue || ValidityTime.Originator != m_LastVTGValidityTime.Originator ||
                Math.Abs((ValidityTime - m_LastVTGValidityTime).TotalMilliseconds) > realTimeWindowForPacketOverlap.TotalMilliseconds)
            {
                if (ValidityTime != InstrumentTime.MinValue)
                {
                    m_LastVTGValidityTime = ValidityTime;
                }
                returnValue = Transmit(TXData, TransmitTime, nMessageID);
            }
        }
        else
        {
            returnValue = Transmit(TXData, TransmitTime, nMessageID);
        }

        return returnValue;
    }

    /// <summary>
    /// Frames data as a message. It records the data in the comms buffer at the given time or at
    /// now, prefixes the two ID bytes, byte-stuffs the result and sends it scheduled at
    /// TransmitTime. Nothing is sent without a time provider. For ID 0 the result is reported as
    /// false even after a send.
    /// </summary>
    public bool Transmit(byte[] TXData, InstrumentTime TransmitTime, int nMessageID)
    {
        bool transmitted = false;

        if(TimeProvider != null)
        {
            if (TransmitTime == InstrumentTime.MinValue)
            {
                // With no schedule time, the buffer entry is stamped with the current PC time.
                InstrumentTime now = PCInstrumentTime.Now;
                AppendDataCommsToBuffer(TXData, now);
            }
            else
            {
                AppendDataCommsToBuffer(TXData, TransmitTime);
            }

            byte[] MessageBytes = new byte[2];
            // Mirror of the receive header: ID 261 becomes 0x01 0x05. Bits above bit 9 are
            // dropped, and the timestamp flag is never set.
            MessageBytes[0] = (byte)((nMessageID & 0x300) >> 8);
            MessageBytes[1] = (byte)(nMessageID & 0xFF);

            List<byte> ByteArray = new List<byte>();
            ByteArray.AddRange(MessageBytes);
            ByteArray.AddRange(TXData);

            // Header and data are stuffed together by the formatter.
            var bytesToTransmit = m_DF.ByteStuffNoCrLf(ByteArray, true).ToArray();

            transmitted = Transmit(bytesToTransmit, TransmitTime);
            if (nMessageID == 0)
            {
                transmitted = false;
            }
        }        
        return transmitted;
    }

    /// <summary>
    /// Passes the bytes to the port unchanged, with the schedule time; returns false when no port
    /// is attached.
    /// </summary>
    public bool Transmit(byte[] TXData, InstrumentTime TransmitTime)
    {
        bool bTransmitted = false;

        if (m_ICommunicationDevice != null)
        {
            bTransmitted = m_ICommunicationDevice.Transmit(TXData, TransmitTime);
        }
        
        return bTransmitted;
    }

    public bool Transmit(byte[] TXData)
    {
        return Transmit(TXData, InstrumentTime.MinValue);
    }

    public bool SubscribeForReception(ReceiveData RXDataHandler)
    {
        // Delegate.Combine accepts a null starting delegate, so the first subscription works.
        m_ReceiveDataEvent = (ReceiveData)Delegate.Combine(m_ReceiveDataEvent, RXDataHandler);
        return true;
    }

    public bool UnSubscribeForReception(ReceiveData RXDataHandler)
    {
        // Delegate.Remove returns null once the last handler is removed, which
        // PassThroughTransceiverComms treats as no subscribers.
        m_ReceiveDataEvent = (ReceiveData)Delegate.Remove(m_ReceiveDataEvent, RXDataHandler);
        return true;
    }

    public bool Close()
    {
        // Removes the registration made in the constructor, so the time provider stops calling
        // RequestTimeOffsetDelegate.
        TimeProvider.DeregisterTimeOriginator(m_DeviceInstanceUID.Value);
        return false; //nothing to close at the moment
    }

    public void SetPortFunction(PortFunction ePortFunction)
    {
    }

    public bool SetTriggerType(bool bPositive)
    {
        return false; // (NOT SUPPORTED)
    }

    public bool SetTriggerLength(int nLengthMicroseconds)
    {
        return false; // (NOT SUPPORTED)
    }

    #region IsConnected
    public void SubscribeForIsConnected(Connected ConnectedHandler)
    {
        // this device is always connected
    }

    public void UnSubscribeForIsConnected(Connected ConnectedHandler)
    {
        // this device is always connected
    }
    #endregion IsConnected

    /// <summary>
    /// Sends a text switch command with flag 1 for any voltage other than RS232 and 0 for RS232. It
    /// goes out as message ID 0, so the return is false.
    /// </summary>
    public bool SetPortVoltage(Voltages eVoltage)
    {
        bool returnValue = false;
        byte[] buffer = null;

        if (eVoltage != Voltages.RS232)
        {
            
            buffer = Encoding.Default.GetBytes("sys tcvr1 1\r\n");
        }
        else
        {
            buffer = Encoding.Default.GetBytes("sys tcvr1 0\r\n");
        }

        if(buffer !=null)
            returnValue = Transmit(buffer, InstrumentTime.MinValue, 0);

        return returnValue;
    }



    //not supporting pacling/remote triggering
    public bool SetTriggerPortAssociation(string sName)
    {
        return false; // (NOT SUPPORTED)
    }
    #endregion ICommunicationDevice

    #region IPortSettings
    public int ReferenceCount
    {
        get
        {
            return -1;
        }
        set
        {
            // (NOT SUPPORTED)
        }
    }
    
    /// <summary>
    /// The getter returns the last value set here (38400 at first), not a rate read from the unit.
    /// The setter sends an 'op 3 baud' text command with the value and records it, whether or not
    /// the send succeeded.
    /// </summary>
    public int BaudRate
    {
        get
        {
            return m_nBaudRate;
        }
        set
        {
            byte[] b = Encoding.Default.GetBytes(string.Format("op 3 baud {0}\r\n", value));
            Transmit(b, InstrumentTime.MinValue, 0);
            m_nBaudRate = value;
        }
    }

    public int Databits
    {
        get
        {
            return -1;
        }
        set
        {
            // (NOT SUPPORTED)
        }
    }

    public Parity Parity
    {
        get
        {
            return Parity.None;
        }
        set
        {
            // (NOT SUPPORTED)
        }
    }

    public StopBits Stopbits
    {
        get 
        { 
            return StopBits.One;
        }
        set
        {
            //Should come in the form of the native serial port
            // (NOT SUPPORTED)
        }
    }

    public Handshake FlowControl
    {
        get
        {
            return Handshake.None;
        }
        set
        {
            // (NOT SUPPORTED)
        }
    }

    public void SetHandshaking(Handshake eHandShake)
    {
        // (NOT SUPPORTED)
    }
    #endregion IPortSettings

    public void Reconnect()
    {
        // (NOT SUPPORTED)
    }

    #region IDataProvider
    public void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeOut)
    {
        //
        // SAND-3181: PICorrect -> no aiding source alarm caused by background scheduler and the resulting cross-buffer
        // binding during refresh rate updates. Fixed by utilising the enum version.
        //
        SendMultiplexedLodestarCommand(sCommand, InstrumentTime.MinValue, LodestarMessages.Command);
    }
    #endregion IDataProvider

    #region IDevice 

    /// <summary>
    /// Runs on a background thread. It publishes Active, sends the reset command without waiting
    /// for a reply, then reports Success.
    /// </summary>
    private void ResetSystemProc(object o)
    {
        try
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "System Resetting");
            SendMultiplexedLodestarCommand("sys rst\r\n");
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    public bool ResetSystem()
    {
        // Returns true as soon as the thread starts; the outcome arrives through command sequence
        // events.
        SimpleThread.Start(ResetSystemProc, this, true);

        return true;
    }

    private void ResetINSSystemProc(object o)
    {
        try
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Navigation Resetting");
            // Sent without an escape byte, through the 100 ms single-argument sender.
            SendMultiplexedLodestarCommand("ins rst");
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    public bool ResetINS()
    {
        // SetProperties also calls this when the beacon list is emptied.
        SimpleThread.Start(ResetINSSystemProc, this, true);

        return true;
    }

    /// <summary>
    /// Startup sequence, ignored while one is already running. It cycles the port voltage, RS232
    /// then RS485, with 5 s and 2 s pauses. It drops to 9600 baud to send UNLK, returns to 115200
    /// and starts the 1 s startup timer, which reports the outcome. About 7.6 s pass before that
    /// timer starts.
    /// </summary>
    private void StartINSSystemProc(object o)
    {
        try
        {
            if (!m_bStarting)
            {
                m_bStarting = true;

                m_StartupTimer.Stop();
                m_nStartupSeconds = 0;

                PublishCommandSequenceEvent(CommandSequenceState.Executing, "Lodestar is starting");

                if (m_ICommunicationDevice != null)
                {
                    m_ICommunicationDevice.SetPortVoltage(Voltages.RS232);
                    Thread.Sleep(5000);

                    m_ICommunicationDevice.SetPortVoltage(Voltages.RS485);
                    Thread.Sleep(2000);

                    m_ICommunicationDevice.BaudRate = 9600;
                    Thread.Sleep(200);
                    
                    Transmit(Encoding.ASCII.GetBytes(@"UNLK"+"\r\n"), InstrumentTime.MinValue);
                    Thread.Sleep(200);
                    
                    m_ICommunicationDevice.BaudRate = 115200;
                    Thread.Sleep(200);

                    m_StartupTimer.Start();
                    PublishCommandSequenceEvent(CommandSequenceState.Executing, "Lodestar startup will complete in approximately 2 minutes");
                }
                else if (m_ICommunicationDevice == null)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Lodestar failed to start. No communication port selected");
                    m_bStarting = false;
                }
                else if (ReceivingData)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Lodestar running");
                    m_bStarting = false;
                }
            }
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    /// <summary>
    /// Each 1 s tick with no data received adds one second. Every 10 s it publishes a dot string
    /// one longer than the count: 1 dot at 0 s, 11 at 10 s, 111 at 110 s. Once data arrives or 120
    /// ticks pass, the timer stops, success or failure is reported and m_bStarting is cleared.
    /// </summary>
    private void m_StartupTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        try
        {
            if (m_nStartupSeconds < MAX_STARTUP_TIME && !ReceivingData)
            {
                if ((m_nStartupSeconds % 10) == 0)
                {
                    string sDisplay = "";
                    sDisplay = sDisplay.PadRight(m_nStartupSeconds + 1, '.');
                    PublishCommandSequenceEvent(CommandSequenceState.Executing, sDisplay);
                }

                ++m_nStartupSeconds;
            }
            else
            {
                m_StartupTimer.Stop();
                if (ReceivingData)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    m_bStarting = false;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Lodestar startup failed");
                    m_bStarting = false;
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
    }

    /// <summary>
    /// Sends the shutdown command three times. Each send waits 100 ms inside the sender, and 50 ms
    /// separate the sends. Success is reported without any reply.
    /// </summary>
    private void ShutdownINSSystemProc(object o)
    {
        try
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Shutting down...");
            SendMultiplexedLodestarCommand("sys shutdown 1\r\n");
            Thread.Sleep(50);
            SendMultiplexedLodestarCommand("sys shutdown 1\r\n");
            Thread.Sleep(50);
            SendMultiplexedLodestarCommand("sys shutdown 1\r\n");
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    /// <summary>
    /// Sends each setup line from the stream as a message-0 text command, 10 ms apart. m_bResetting
    /// stays true for the whole send, so decoders skip telegrams that arrive meanwhile. A
    /// non-stream argument fails the sequence.
    /// </summary>
    private void DownloadConfigurationAsync(object o)
    {
        try
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Start lodestar configuration download");

            if (o != null && o is Stream)
            {
                string[] sSetupCommands = LodestarSetupHelper.GetSetupStringsFromFile(o as Stream);

                PublishCommandSequenceEvent(CommandSequenceState.Executing, "Sending initialisation sequence");

                m_bResetting = true;

                // Go through the file and send the packets as they are found.
                foreach (string line in sSetupCommands)
                {
                    Transmit(Encoding.Default.GetBytes(string.Format("{0}", line) + "\r\n"), InstrumentTime.MinValue, 0);
                    Thread.Sleep(10);
                }

                m_bResetting = false;

                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to download Lodestar configuration. No file selected");
            }
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    public void ShutdownINS()
    {
        SimpleThread.Start(ShutdownINSSystemProc, this, true);
    }

    public void StartINS()
    {
        SimpleThread.Start(StartINSSystemProc, this, true);
    }

    public void DownloadConfiguration(Stream ConfigurationFile)
    {
        SimpleThread.Start(DownloadConfigurationAsync, ConfigurationFile, true);
    }

    /// <summary>
    /// Captures the unit's command list. It raises m_bExpectingFileUpload so ParseLodestarData
    /// appends every text reply to m_sTempBuffer, requests the list, waits a fixed 5 s, then writes
    /// the buffer to the stream. Replies arriving after that window are not captured. Closing the
    /// StreamWriter also closes the caller's stream.
    /// </summary>
    private void UploadConfigurationAsync(object o)
    {
        try
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Starting Lodestar configuration upload");
            if (o is Stream)
            {
                m_bExpectingFileUpload = true;
                m_sTempBuffer = "";

                Transmit(Encoding.Default.GetBytes(@"sys cmds list" + "\r\n"), InstrumentTime.MinValue, 0);
                Thread.Sleep(5000);
                m_bExpectingFileUpload = false;

                StreamWriter sw = new StreamWriter(o as Stream);
                sw.Write(m_sTempBuffer);
                sw.Close();

                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to upload Lodestar configuration. ");
            }
        }
        catch (Exception e)
        {
            WindowsEvent.Log(e);
        }
    }

    public void UploadConfiguration(Stream ConfigurationFile)
    {
        SimpleThread.Start(UploadConfigurationAsync, ConfigurationFile, true);
    }

    #endregion IDevice 

    #region INSProvider

    /// <summary>
    /// Expose a UI switch, toggle connection port between basic USBL-500 telegrams and Lodestar messages.
    /// </summary>
    public bool IsStandalone
    {
        get
        {
            return CurrentSettings.IsStandalone;
        }
        set
        {
            CurrentSettings.IsStandalone = value;
        }
    }

    /// <summary>
    /// Later tests override earlier ones, so the last listed flag that is set wins: OPTIUSBL, then
    /// METROLOGY, ESGM, GPSINS, DPINS. Example: DPINS and ESGM together give "SUBSEA-INS". No flags
    /// gives "AHRS", and flags none of these tests cover give "Unknown".
    /// </summary>
    public string LodestarConfiguration
    {
        get
        {
            string s = "Unknown";

            if (m_LodestarPICStatus == LodestarPICStatus.AHRS)
            {
                s = "AHRS";
            }
            if ((m_LodestarPICStatus & LodestarPICStatus.DP_INS) != 0)
            {
                s = "DP-INS";
            }
            if ((m_LodestarPICStatus & LodestarPICStatus.GPS_INS) != 0)
            {
                s = "GPS-INS";
            }
            if ((m_LodestarPICStatus & LodestarPICStatus.SUBSEA_INS) != 0)
            {
                s = "SUBSEA-INS";
            }
            if ((m_LodestarPICStatus & LodestarPICStatus.METROLOGY) != 0)
            {
                s = "METROLOGY";
            }
            if ((m_LodestarPICStatus & LodestarPICStatus.OPTIMISED_USBL) != 0)
            {
                s = "OPTIMISED USBL";
            }

            return s;
        }
    }
    #endregion INSProvider

    #region IINSPropertyProvider
    public string LodestarFirmwareVersion
    {
        get
        {
            return m_LodestarFirmwareVersion;
        }
    }
    #endregion IINSPropertyProvider

    #region IINSValueProvider
    /// <summary>
    /// Subscribed in AddAidingDevice. Only acoustic observation event args are forwarded; all
    /// others are ignored.
    /// </summary>
    public void AidingObservationsHandler(object sender, IList<EventArgs> eaList)
	{
		foreach (EventArgs ea in eaList)
		{
		    if (ea is AcousticObservationEventArgs deviceObservationEventArgs)
		    {
		        PublishAcousticObservations(deviceObservationEventArgs.DeviceObservations);
		    }
		}
	}
    #endregion INSValueProvider

    #region Comparison Data
    private void OutputData(SourceType eSource, IUSBLRangeObsExternalAttitude iObs)
    {
        // (NOT SUPPORTED)
    }
    #endregion Comparison Data

    #region TelegramStatus
    /// <summary>
    /// Stamps the arrival time for the telegram group and stores its status; UpdateStatus later
    /// ages these times. BIST, UNKNOWN and all other IDs change nothing.
    /// </summary>
    private void UpdateTelegramStatus(LodestarMessages eMessage, TelegramStatus eStatus)
    {
        switch (eMessage)
        {
            case LodestarMessages.TimeSys:
                m_LastReceived_TimeSync = PCInstrumentTime.Now;
                CurrentSettings.TimeSynchronised = eStatus;
                break;
            case LodestarMessages.AHRS_ATTITUDE:
                m_LastReceived_Attitude = PCInstrumentTime.Now;
                CurrentSettings.AHRSOK = eStatus;
                break;
            case LodestarMessages.PSONLVR:
            case LodestarMessages.TERN_RESPONSE:
                m_LastReceived_Augmented = PCInstrumentTime.Now;
                CurrentSettings.AugmentedReplies = eStatus;
                break;
            case LodestarMessages.BIST:
                break;
            case LodestarMessages.USBL_STREAM1:
                m_LastReceived_UOBS = PCInstrumentTime.Now;
                CurrentSettings.AidingDataAcknowledged = eStatus;
                break;
            case LodestarMessages.MUSBL:
                m_LastReceived_MUSBL = PCInstrumentTime.Now;
                CurrentSettings.MUSBLDataReceived = eStatus;
                break;
            case LodestarMessages.Command:
                break;
            default:
                break;
        }
    }
    #endregion TelegramStatus

    /// <summary>
    /// Subscribes to the device's observations so acoustic data reaches
    /// PublishAcousticObservations, and records its UID, which later qualifies that device's
    /// transceiver observations.
    /// </summary>
    public override void AddAidingDevice(IDevice iDevice)
    {
        if (iDevice != null)
        {
            base.AddAidingDevice(iDevice);

            iDevice.SubscribeTo_DeviceObservations(AidingObservationsHandler, 0);
            CurrentSettings.AddAidingDeviceUID(iDevice.UID);
        }
    }

    /// <summary>
    /// Typed view of the base properties; null when they hold another type.
    /// </summary>
    private LodestarProperties CurrentSettings
    {
        get
        {
            return m_CurrentDeviceProperties as LodestarProperties;
        }
        set
        {
            m_CurrentDeviceProperties = value;
        }
    }

    /// <summary>
    /// False when no port is attached; otherwise the port decides.
    /// </summary>
    public bool CanSchedule()
    {
        bool bCanSchedule = false;

        if (m_ICommunicationDevice != null)
        {
            bCanSchedule = m_ICommunicationDevice.CanSchedule();
        }

        return bCanSchedule;
    }

    public DataParityStop DataParityStop
    {
        get
        {
            return DataParityStop.None;
        }
        set
        {
            // (NOT SUPPORTED)
        }
    }

    public IPAddress IpAddress { get; set; }

    public long MacAddress { get; set; }

    public Ixmebex.Communication.ITimeSync TimeSync
    {
        get { return null; }
    }

    public void SyncToTimeMessageNow()
    {
    }

    #region IAttitude Implementation
    public double AttitudeSD
    {
        get
        {
            return CurrentSettings.AttitudeSD;
        }
        set
        {
            CurrentSettings.AttitudeSD = value;
        }
    }

    public double HeadingSD
    {
        get
        {
            return CurrentSettings.HeadingSD;
        }
        set
        {
            CurrentSettings.HeadingSD = value;
        }
    }

    public bool HasHeading
    {
        get
        {
            return CurrentSettings.HasHeading;
        }
    }

    public bool UseHeading
    {
        get
        {
            return CurrentSettings.UseHeading;
        }
        // Adds or removes the pitch/roll/heading observable to match, then broadcasts a copy of
        // the properties.
        set
        {
            CurrentSettings.UseHeading = value;

            if (value)
            {
                AddDeviceObservables(typeof(IPitchRollHeadingObs));
            }
            else
            {
                RemoveDeviceObservables(typeof(IPitchRollHeadingObs));
            }

            m_CurrentDeviceProperties.SetModifiedProperties(DevicePropertyModified.DeviceName);

            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(m_DeviceInstanceUID, GetPropertiesCopy()));
        }
    }

    public bool UseHeadingFlag
    {
        get
        {
            return CurrentSettings.UseHeadingFlag;
        }
        set
        {
            CurrentSettings.UseHeadingFlag = value;
        }
    }

    public bool UseMessageTime
    {
        get
        {
            return CurrentSettings.UseMessageTime;
        }
        set
        {
            CurrentSettings.UseMessageTime = value;
        }
    }

    public bool MessageContainsUtcTime
    {
        get
        {
            return CurrentSettings.MessageContainsUtcTime;
        }
        set
        {
            CurrentSettings.MessageContainsUtcTime = value;
        }
    }
    #endregion IAttitude Implementation
}
