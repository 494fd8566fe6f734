/*
 * Holds the editable output settings of one report, each paired with a Modified flag that starts
 * false. Each setter stores the new value, raises the matching flag and writes a "Change Report"
 * entry to the user transaction log. The numeric, text and link setters do this only on a real
 * change, while the boolean options and beacon defaults record every assignment. When the comms
 * port string holds UDP settings, the constructor decodes the transfer mode, address and transmit
 * port from it; otherwise fixed defaults apply. The flags are public and settable, so callers both
 * read them and decide when to clear them.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class ReportUIProperties
    {
        /// <summary>
        /// Every argument is stored as given, without checks. The transaction log must not be null,
        /// because every setter that records a change calls it.
        /// </summary>
        public ReportUIProperties(
            IUserTransactionLog userTransactionLog,
            IReferenceFrameManager referenceFrameManager,
            IReport report,
            string telegramName,
            int minTelegramSpacingMilliseconds,
            int telegramCount,
            double telegramOutputSDLimit_m,
            double sDScaleFactor,
            bool invertPitch,
            bool invertRoll,
            bool userdefinedIndexes,
            bool bAllowSsbOnSubseaVehicle,
            string commsPort,
            int baudRate,
            DataParityStop dataParityStop,
            ReferenceFrameUID beaconDefaultSelectedFrameOfReference,
            ReportOrientation beaconDefaultOrientation,
            ReportSource beaconDefaultSource,
            bool bSendZeroForBlankFields
            )
        {
            m_UserTransactionLog = userTransactionLog;
            m_bAllowSSBOnSubseaVehicle = bAllowSsbOnSubseaVehicle;
            m_bSendZeroForBlankFields = bSendZeroForBlankFields;
            m_bUserDefinedIndexes = userdefinedIndexes;
            m_TelegramName = telegramName;
            m_MinTelegramSpacingMilliseconds = minTelegramSpacingMilliseconds;
            m_TelegramCount = telegramCount;
            m_TelegramOutputSDLimit_m = telegramOutputSDLimit_m;
            m_SDScaleFactor = sDScaleFactor;
            m_InvertPitch = invertPitch;
            m_InvertRoll = invertRoll;
            m_CommsPort = commsPort;
            m_BaudRate = baudRate;
            m_DataParityStop = dataParityStop;
            m_beaconDefaultSelectedFrameOfReference = beaconDefaultSelectedFrameOfReference;
            m_beaconDefaultOrientation = beaconDefaultOrientation;
            m_beaconDefaultSource = beaconDefaultSource;
            m_referenceFrameManager = referenceFrameManager;
            m_report = report;
            if (EthernetHelpers.IsUDPSettings(commsPort))
            {
                var udpSettings = EthernetHelpers.DecodeUDPString(commsPort);
                m_UDPTransferMode = udpSettings.TransmitMode;
                m_IPAddress = udpSettings.TransmitIPAddress;
                m_TransmitPort = udpSettings.TxPort;
            }
            else
            {
                m_UDPTransferMode = UDPTransferMode.Unicast;
                m_IPAddress = "127.0.0.1";
                m_TransmitPort = 2804;
            }

            // The fields above were filled directly, so building the object raises no flag and
            // logs nothing. These flags, and the flags not named here, all start false.
            TelegramNameModified = false;
            MinTelegramSpacingMillisecondsModified = false;
            TelegramCountModified = false;
            TelegramOutputSDLimit_mModified = false;
            SDScaleFactorModified = false;
            InvertPitchModified = false;
            InvertRollModified = false;
            CommsPortModified = false;
            BaudRateModified = false;
            DataParityStopModified = false;
            UDPTransferModeModified = false;
            IPAddressModified = false;
            TransmitPortModified = false;
        }

        /// <summary>
        /// This property and Report are plain holders: setting them raises no Modified flag and
        /// writes no log entry.
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManager
        {
            get { return m_referenceFrameManager; }
            set
            {
                m_referenceFrameManager = value;
            }
        }

        public IReport Report
        {
            get { return m_report; }
            set
            {
                m_report = value;
            }
        }
        /// <summary>
        /// From here down to UserDefinedIndexes the setters have no equality check, so assigning
        /// the current value again still raises the flag and adds a log entry. Their log entries
        /// carry the telegram name, not the new value.
        /// </summary>
        public bool AllowSSBOnSubseaVehicle
        {
            get { return m_bAllowSSBOnSubseaVehicle; }
            set
            {
                m_bAllowSSBOnSubseaVehicle = value;
                SSBOnSubseaVehicleModified = true;
                // The log call comes after the field and flag are set, so if logging throws, the
                // change has already been stored and flagged.
                m_UserTransactionLog.LogUserTransaction("Change Report", "Allow SSB telegram on subsea vehicle", m_TelegramName);
            }
        }
        public bool SendZeroForBlankFields
        {
            get { return m_bSendZeroForBlankFields; }
            set
            {
                m_bSendZeroForBlankFields = value;
                SendZeroForBlankFieldsModified = true;
                m_UserTransactionLog.LogUserTransaction("Change Report", "Send Zero for Blank Fields", m_TelegramName);
            }
        }
        /// <summary>
        /// The reference frame UID is not written to the log; the entry holds only the fixed text
        /// and the telegram name.
        /// </summary>
        public ReferenceFrameUID BeaconDefaultSelectedFrameOfReference
        {
            get { return m_beaconDefaultSelectedFrameOfReference; }
            set
            {
                m_beaconDefaultSelectedFrameOfReference = value;
                BeaconDefaultSelectedFrameOfReferenceModified = true;
                m_UserTransactionLog.LogUserTransaction("Change Report", "Beacon default reference of frame", m_TelegramName);
            }
        }
        public ReportOrientation BeaconDefaultOrientation
        {
            get { return m_beaconDefaultOrientation; }
            set
            {
                m_beaconDefaultOrientation = value;
                BeaconDefaultOrientationModified = true;
                m_UserTransactionLog.LogUserTransaction("Change Report", "Beacon default orientation", m_TelegramName);
            }
        }
        public ReportSource BeaconDefaultSource
        {
            get { return m_beaconDefaultSource; }
            set
            {
                m_beaconDefaultSource = value;
                BeaconDefaultSourceModified = true;
                m_UserTransactionLog.LogUserTransaction("Change Report", "Beacon default source", m_TelegramName);
            }
        }

        public bool UserDefinedIndexes
        {
            get { return m_bUserDefinedIndexes; }
            set
            {
                m_bUserDefinedIndexes = value;
                UserDefinedIndexesModified = true;
                m_UserTransactionLog.LogUserTransaction("Change Report", "User defined indicies", m_TelegramName);
            }
        }

        /// <summary>
        /// Strings are compared with ordinal, case-sensitive equality, so renaming "Tel1" to "TEL1"
        /// counts as a change. The new name is logged, and later log entries from the boolean and
        /// beacon setters use it too.
        /// </summary>
        public string TelegramName
        {
            get { return m_TelegramName; }
            set
            {
                if (m_TelegramName != value)
                {
                    m_TelegramName = value;
                    TelegramNameModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "TelegramName", m_TelegramName);
                }
            }
        }

        /// <summary>
        /// This setter and the ones after it act only on a real change: setting the same value
        /// again neither raises the flag nor logs. Numbers are logged through ToString in the
        /// current culture.
        /// </summary>
        public int MinTelegramSpacingMilliseconds
        {
            get { return m_MinTelegramSpacingMilliseconds; }
            set
            {
                if (m_MinTelegramSpacingMilliseconds != value)
                {
                    m_MinTelegramSpacingMilliseconds = value;
                    MinTelegramSpacingMillisecondsModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "MinTelegramSpacingMilliseconds", m_MinTelegramSpacingMilliseconds.ToString());
                }
            }
        }

        /// <summary>
        /// No range is enforced here, so zero or negative counts are stored, flagged and logged
        /// like any other value.
        /// </summary>
        public int TelegramCount
        {
            get { return m_TelegramCount; }
            set
            {
                if (m_TelegramCount != value)
                {
                    m_TelegramCount = value;
                    TelegramCountModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "TelegramCount", m_TelegramCount.ToString());
                }
            }
        }

        /// <summary>
        /// Doubles are compared exactly, so any difference counts as a change, e.g. 0.1 + 0.2 set
        /// over 0.3. NaN never equals itself, so assigning NaN over NaN raises the flag and logs
        /// again each time.
        /// </summary>
        public double TelegramOutputSDLimit_m
        {
            get { return m_TelegramOutputSDLimit_m; }
            set
            {
                if (m_TelegramOutputSDLimit_m != value)
                {
                    m_TelegramOutputSDLimit_m = value;
                    TelegramOutputSDLimit_mModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "TelegramOutputSDLimit_m", m_TelegramOutputSDLimit_m.ToString());
                }
            }
        }

        public double SDScaleFactor
        {
            get { return m_SDScaleFactor; }
            set
            {
                if (m_SDScaleFactor != value)
                {
                    m_SDScaleFactor = value;
                    SDScaleFactorModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "SDScaleFactor", m_SDScaleFactor.ToString());
                }
            }
        }

        /// <summary>
        /// Booleans are logged as "True" or "False".
        /// </summary>
        public bool InvertPitch
        {
            get { return m_InvertPitch; }
            set
            {
                if (m_InvertPitch != value)
                {
                    m_InvertPitch = value;
                    InvertPitchModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "InvertPitch", m_InvertPitch.ToString());
                }
            }
        }

        public bool InvertRoll
        {
            get { return m_InvertRoll; }
            set
            {
                if (m_InvertRoll != value)
                {
                    m_InvertRoll = value;
                    InvertRollModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "InvertRoll", m_InvertRoll.ToString());
                }
            }
        }

        /// <summary>
        /// Only the string is stored here. The UDP mode, address and port decoded from it in the
        /// constructor are not updated, and setting those three properties does not change this
        /// string.
        /// </summary>
        public string CommsPort
        {
            get { return m_CommsPort; }
            set
            {
                if (m_CommsPort != value)
                {
                    m_CommsPort = value;
                    CommsPortModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "CommsPort", m_CommsPort);
                }
            }
        }

        public int BaudRate
        {
            get { return m_BaudRate; }
            set
            {
                if (m_BaudRate != value)
                {
                    m_BaudRate = value;
                    BaudRateModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "BaudRate", m_BaudRate.ToString());
                }
            }
        }

        /// <summary>
        /// The enum value is logged by its member name through ToString.
        /// </summary>
        public DataParityStop DataParityStop
        {
            get { return m_DataParityStop; }
            set
            {
                if (m_DataParityStop != value)
                {
                    m_DataParityStop = value;
                    DataParityStopModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "DataParityStop", m_DataParityStop.ToString());
                }
            }
        }

        /// <summary>
        /// Starts from the decoded comms port or the unicast default, and from then on is tracked
        /// apart from CommsPort.
        /// </summary>
        public UDPTransferMode UDPTransferMode
        {
            get { return m_UDPTransferMode; }
            set
            {
                if (m_UDPTransferMode != value)
                {
                    m_UDPTransferMode = value;
                    UDPTransferModeModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "UDPTransferMode", m_UDPTransferMode.ToString());
                }
            }
        }

        public string IPAddress
        {
            get { return m_IPAddress; }
            set
            {
                if (m_IPAddress != value)
                {
                    m_IPAddress = value;
                    IPAddressModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "IPAddress", m_IPAddress);
                }
            }
        }

        public int TransmitPort
        {
            get { return m_TransmitPort; }
            set
            {
                if (m_TransmitPort != value)
                {
                    m_TransmitPort = value;
                    TransmitPortModified = true;
                    m_UserTransactionLog.LogUserTransaction("Change Report", "TransmitPort", m_TransmitPort.ToString());
                }
            }
        }

        /// <summary>
        /// The setters in this class only ever raise these flags; clearing them is left to callers
        /// through these public setters.
        /// </summary>
        public bool SSBOnSubseaVehicleModified { get; set; }
        public bool SendZeroForBlankFieldsModified { get; set; }
        public bool UserDefinedIndexesModified { get; set; }

        public bool TelegramNameModified { get; set; }

        public bool MinTelegramSpacingMillisecondsModified { get; set; }

        public bool TelegramCountModified { get; set; }

        public bool TelegramOutputSDLimit_mModified { get; set; }

        public bool SDScaleFactorModified { get; set; }

        public bool InvertPitchModified { get; set; }

        public bool InvertRollModified { get; set; }

        public bool CommsPortModified { get; set; }

        public bool BaudRateModified { get; set; }

        public bool DataParityStopModified { get; set; }

        public bool UDPTransferModeModified { get; set; }

        public bool IPAddressModified { get; set; }

        public bool TransmitPortModified { get; set; }

        /// <summary>
        /// The three beacon flags, like the first three flags above, are not assigned in the
        /// constructor, so they start at the default false.
        /// </summary>
        public bool BeaconDefaultSelectedFrameOfReferenceModified { get; set;}

        public bool BeaconDefaultOrientationModified { get; set;}

        public bool BeaconDefaultSourceModified { get; set;}

        // Object members
        private IUserTransactionLog m_UserTransactionLog;
        /// <summary>
        /// Besides holding the name, this field supplies the third part of every log entry written
        /// by the boolean and beacon default setters.
        /// </summary>
        private string m_TelegramName;
        private int m_MinTelegramSpacingMilliseconds;
        private int m_TelegramCount;
        private double m_TelegramOutputSDLimit_m;
        private double m_SDScaleFactor;
        private bool m_InvertPitch;
        private bool m_InvertRoll;
        private string m_CommsPort;
        private int m_BaudRate;
        private DataParityStop m_DataParityStop;
        /// <summary>
        /// These three fields are filled only by the constructor's decode or defaults and by their
        /// own setters.
        /// </summary>
        private UDPTransferMode m_UDPTransferMode;
        private string m_IPAddress;
        private int m_TransmitPort;
        private bool m_bUserDefinedIndexes;
        private bool m_bAllowSSBOnSubseaVehicle;
        private bool m_bSendZeroForBlankFields;
        private ReferenceFrameUID m_beaconDefaultSelectedFrameOfReference;
        ReportOrientation m_beaconDefaultOrientation;
        ReportSource m_beaconDefaultSource;
        /// <summary>
        /// Neither the manager nor the report is read by this class; it only passes them through to
        /// callers.
        /// </summary>
        IReferenceFrameManager m_referenceFrameManager;
        IReport m_report;
    }
}
