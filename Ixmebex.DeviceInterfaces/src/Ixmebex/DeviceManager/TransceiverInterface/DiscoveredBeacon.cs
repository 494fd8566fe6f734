/*
 * Data carriers for transceiver work: pinger tracking requests, a fixed SMS event id offset,
 * details of discovered beacons, and progress events for discovery, firmware download and
 * admittance tests. DiscoveredBeacon starts with placeholder values such as -1, Unknown and
 * MinValue for anything not yet learned, and its Clone copies every property while giving the copy
 * its own Functionality and SensorsFitted lists. Both lists belong to the beacon: their setters
 * replace contents in place, so a reference taken from a getter stays live. The event argument
 * classes are filled at construction, apart from the Complete flags, which start false and are set
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Immutable once built; a default-constructed instance is a stop request, as Stop shows.
    /// </summary>
    public class PingerTrackingInfo
    {
        public PingerTrackingInfo(IChannel channel = null,
                                  int nFrequency = int.MinValue,
                                  int nDuration = int.MinValue)
        {
            Channel = channel;
            Frequency = nFrequency;
            Duration = nDuration;
        }

        /// <summary>
        /// Null when none was given, which together with the other two defaults counts as a stop.
        /// </summary>
        public IChannel Channel { get; }

        public int Frequency { get; }

        public int Duration { get; }

        public bool Stop
        {
            get
            {
                // Stop needs all three values at their defaults: new PingerTrackingInfo() gives
                // true, while a channel with default frequency and duration gives false.
                return Channel == null && Frequency == int.MinValue && Duration == int.MinValue;
            }
        }
    }

    /// <summary>
    /// Holds the offset applied to SMS event Ids
    /// </summary>
    public static class SmsEventIdOffset
    {
        /// <summary>
        /// Declared static readonly rather than const, so other assemblies read the value at run
        /// time instead of copying it in at compile time.
        /// </summary>
        public static readonly ushort Offset = 9900;
    }


    /// <summary>
    /// A class to hold a list of details about a discovered beacon
    /// </summary>
    [Serializable]
    public class DiscoveredBeacon
    {
        /// <summary>
        /// Initialises a new instance of the DiscoveredBeacon class
        /// </summary>
        public DiscoveredBeacon()
        {
            // Clone builds on this constructor and then overwrites every property, so these values
            // only matter for beacons that are not copies.
            Handle = -1;
            BeaconPrefixName = string.Empty;
            Address = -1;
            // UID and FirmwareVersion start as Unknown, whereas ProtocolVersion below starts
            // empty, so the two kinds of value need different checks for an unset state.
            UID = "Unknown";
            InterrogateChannel = null;
            ReplyChannel = null;
            TurnAroundTimeMS = 0.0;
            BeaconType = null;
            BeaconTypeId = -1;
            FirmwareVersion = "Unknown";
            // TransducerType starts as the concrete value Directional, while ReleaseType and
            // BatteryType start as Unknown.
            TransducerType = BeaconInterface.TransducerType.Directional;
            ReleaseType = BeaconInterface.ReleaseType.Unknown;
            State = DiscoveredBeaconState.New;
            // Replaces the empty list the field initializer already made with another empty one.
            m_SensorsFitted = new List<Sensors.SensorData>();
            //! Jx - part of BOP compensation
            Jx = 0.0;
            //! Jy - part of BOP compensation
            Jy = 0.0;
            //! QJSum - part of BOP compensation
            QJSum = 0.0;
            Supported = DiscoveredBeaconSupported.Unknown;
            IsIdentified = false;
            ImportAsDefaultBeacon = true;
            // Starting at -1, a non-positive value, means a new beacon reads as unable to report
            // battery stats under the rule in that property's summary.
            BatteryVoltage = -1.0;
            BatteryRemaining = 0.0;
            // Matches the unsupported value that the property's summary gives.
            BatteryCount = -1;
            BatteryLow = false;
            BatteryTiltFlagOverride = false;
            BatteryType = BeaconInterface.Battery_Type.Unknown;
            // Goes through the Functionality setter, which copies the items of this new empty list
            // into the existing field list, so the field keeps its original list.
            Functionality = new List<Functionality>();
            UICategory= 0;
            LastUpdate = CommonTime.MinValue;
            //! ActivityTime
            ActivityTime = int.MinValue;
            //! Gain
            Gain = int.MinValue;
            IsGainEnum = false;
            //! BeaconRangingPower
            BeaconRangingPower = Transmit_Power.Unknown;
            IsCsvImportData = false;
            // A new beacon is taken as low frequency band, with standard signals in both
            // directions, until these are set.
            FrequencyBand = Acoustics.Interfaces.Frequency_Band.Low;
            InterrogateSignalType = Acoustics.Interfaces.SignalType.Standard;
            ReplySignalType = Acoustics.Interfaces.SignalType.Standard;
            ProtocolVersion = "";
        }

        /// <summary>
        /// Clones this instance of DiscoveredBeacon class
        /// </summary>
        public DiscoveredBeacon Clone()
        {
            // Starts from a fresh instance so the clone gets its own Functionality and
            // SensorsFitted lists; every property is then copied from this one.
            DiscoveredBeacon clonedBeacon = new DiscoveredBeacon();
            clonedBeacon.Handle = Handle;
            clonedBeacon.BeaconPrefixName = BeaconPrefixName;
            clonedBeacon.Address = Address;
            clonedBeacon.UID = UID;
            // Channels are copied by reference, so the clone and the original share the same
            // IChannel objects.
            clonedBeacon.InterrogateChannel = InterrogateChannel;
            clonedBeacon.ReplyChannel = ReplyChannel;
            clonedBeacon.TurnAroundTimeMS = TurnAroundTimeMS;
            clonedBeacon.BeaconType = BeaconType;
            clonedBeacon.BeaconTypeId = BeaconTypeId;
            clonedBeacon.TransducerType = TransducerType;
            clonedBeacon.FirmwareVersion = FirmwareVersion;
            clonedBeacon.ReleaseType = ReleaseType;
            clonedBeacon.State = State;
            clonedBeacon.Jx = Jx;
            clonedBeacon.Jy = Jy;
            clonedBeacon.QJSum = QJSum;
            clonedBeacon.Supported = Supported;
            clonedBeacon.IsIdentified = IsIdentified;
            clonedBeacon.ImportAsDefaultBeacon = ImportAsDefaultBeacon;
            clonedBeacon.BatteryVoltage = BatteryVoltage;
            clonedBeacon.BatteryRemaining = BatteryRemaining;
            clonedBeacon.BatteryCount = BatteryCount;
            clonedBeacon.BatteryLow = BatteryLow;
            clonedBeacon.BatteryTiltFlagOverride = BatteryTiltFlagOverride ;
            clonedBeacon.BatteryType = BatteryType ;
            clonedBeacon.UICategory = UICategory;
            // IsTS9Capable is not set by the constructor, so it would stay false on the clone
            // without this line.
            clonedBeacon.IsTS9Capable = IsTS9Capable;
            clonedBeacon.SensorsFitted.Clear();
            // The setter copies the items into the clone's own list, so adding or removing
            // features on one beacon does not change the other, though the items themselves are
            // shared.
            clonedBeacon.Functionality = Functionality;
            //! ProtocolVersion
            clonedBeacon.ProtocolVersion = ProtocolVersion;
            //! Sensors
            foreach (Sensors.SensorData sensor in m_SensorsFitted)
            {
                // Each sensor is added as the result of its own Clone, not as the original object.
                clonedBeacon.SensorsFitted.Add(sensor.Clone());
            }

            clonedBeacon.ActivityTime = this.ActivityTime;
            clonedBeacon.Gain = Gain;
            clonedBeacon.IsGainEnum = IsGainEnum;
            clonedBeacon.BeaconRangingPower = BeaconRangingPower;
            clonedBeacon.IsCsvImportData = IsCsvImportData;
            clonedBeacon.FrequencyBand = FrequencyBand;
            clonedBeacon.InterrogateSignalType = InterrogateSignalType;
            clonedBeacon.ReplySignalType = ReplySignalType;
            clonedBeacon.LastUpdate = LastUpdate;

            return clonedBeacon;
        }

        /// <summary>
        /// A beacons assigned handle (DB ID, valid from 0 upwards, -1 until allocated)
        /// </summary>
        public long Handle { get; set; }

        /// <summary>
        /// A beacons assigned Address (Address on one transponder, valid from 1 upwards, -1 until allocated)
        /// </summary>
        public int Address { get; set; }

        /// <summary>
        /// A beacons unique ID
        /// </summary>
        public string UID { get; set; }

        /// <summary>
        /// A beacons interrogation channel
        /// </summary>
        public IChannel InterrogateChannel { get; set; }

        /// <summary>
        /// A beacons reply channel
        /// </summary>
        public IChannel ReplyChannel { get; set; }

        /// <summary>
        /// A beacons turn around time
        /// </summary>
        public double TurnAroundTimeMS { get; set; }

        /// <summary>
        /// A beacons type
        /// </summary>
        public string BeaconType { get; set; }

        /// <summary>
        /// A beacons type ID
        /// </summary>
        public int BeaconTypeId { get; set; }

        /// <summary>
        /// A name prefix that can be added to the generated name when a beacon is setup later
        /// </summary>
        public string BeaconPrefixName { get; set; }

        /// <summary>
        /// A beacons transducer type
        /// </summary>
        public BeaconInterface.TransducerType TransducerType { get; set; }

        /// <summary>
        /// A beacons release type
        /// </summary>
        public BeaconInterface.ReleaseType ReleaseType { get; set; }

        /// <summary>
        /// The beacons connected firmware version
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        ///! Jx - part of BOP compensation.
        /// </summary>
        public double Jx { get; set; }

        /// <summary>
        ///! Jy - part of BOP compensation.
        /// </summary>
        public double Jy { get; set; }

        /// <summary>
        ///! QJSum - part of BOP compensation.
        /// </summary>
        public double QJSum { get; set; }

        /// <summary>
        /// Whether or not this beacon has been identified.
        /// </summary>
        public bool IsIdentified { get; set; }

        /// <summary>
        /// Whether or not this beacon is currently supported by this aplication.
        /// </summary>
        public DiscoveredBeaconSupported Supported { get; set; }

        /// <summary>
        ///! State.
        /// </summary>
        public DiscoveredBeaconState State { get; set; }

        /// <summary>
        ///! Whether or not this beacon is capable of being a TS9 beacon.
        /// </summary>
        public bool IsTS9Capable { get; set; }

        /// <summary>
        /// The battery voltage - positive value signifies that the beacon can report battery stats.
        /// </summary>
        public double BatteryVoltage { get; set; }

        /// <summary>
        /// The battery remaining (Hours).
        /// </summary>
        public double BatteryRemaining { get; set; }

        /// <summary>
        /// The number of batteries fitted in the beacon, -1 for unsupported.
        /// </summary>
        public int BatteryCount { get; set; }

        /// <summary>
        /// Whether or not the battery is low.
        /// </summary>
        public bool BatteryLow { get; set; }

        /// <summary>
        ///! Override in spec for battery tilt flags.
        /// </summary>
        public bool BatteryTiltFlagOverride { get; set; }

        /// <summary>
        /// The type of battery connected.
        /// </summary>
        public BeaconInterface.Battery_Type BatteryType { get; set; }

        /// <summary>
        /// The UI Category with which to display.
        /// (Supported here and only used by view for discovered beacons)
        /// </summary>
        public long UICategory { get; set; }

        /// <summary>
        /// Last time this beacon updated its info.
        /// </summary>
        public CommonTime LastUpdate { get; set; }

        /// <summary>
        /// Activity time
        /// </summary>
        public int ActivityTime { get; set; }

        /// <summary>
        ///! Gain
        /// </summary>
        public int Gain { get; set; }

        /// <summary>
        /// true if Gain is enum, false if real
        /// </summary>
        public Boolean IsGainEnum { get; set; }

        /// <summary>
        ///! BeaconRangingPower
        /// </summary>
        public Transmit_Power BeaconRangingPower { get; set; }

        /// <summary>
        ///! True if from a previous CSV import, false otherwise
        /// </summary>
        public Boolean IsCsvImportData { get; set; }

        /// <summary>
        ///! Determin what frequency band we are in.
        /// </summary>
        public Frequency_Band FrequencyBand { get; set; }

        /// <summary>
        ///! The type of interrogate signal
        /// </summary>
        public SignalType InterrogateSignalType { get; set; }

        /// <summary>
        ///! The type of reply signal
        /// </summary>
        public SignalType ReplySignalType { get; set; }

        /// <summary>
        ///! The discovered beacons protocol version.
        /// </summary>
        public string ProtocolVersion { get; set; }

        /// <summary>
        /// Features supported by beacon
        /// </summary>
        public List<Functionality> Functionality {
            // Returns the live list rather than a copy, so callers can also edit the features
            // directly through it.
            get { return m_Functionality; }
            set {
                // A null value is ignored and the current features stay; any other list replaces
                // the contents of the existing one, keeping the reference that callers already
                // hold.
                if(value != null && !ReferenceEquals(value, m_Functionality))
                {
                    m_Functionality.Clear();
                    m_Functionality.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Sensors fitted to transponder
        /// </summary>
        public List<Sensors.SensorData> SensorsFitted {
            get { return m_SensorsFitted; }
            set {
                // Unlike Functionality, a null value here empties the list instead of being
                // ignored.
                if (ReferenceEquals(value, m_SensorsFitted)) value = new List<Sensors.SensorData>(value);
                m_SensorsFitted.Clear();

                if (value != null)
                {
                    foreach (Sensors.SensorData sensor in value)
                    {
                        // Adds each sensor's Clone, as Clone does, rather than the caller's
                        // object.
                        m_SensorsFitted.Add(sensor.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Should the action of Import As Default add this Discovered Beacon to the port or the default beacon list.
        /// </summary>
        public bool ImportAsDefaultBeacon { get; set; }

        /// <summary>
        /// Created with the object and never reassigned; the Functionality setter changes only its
        /// contents.
        /// </summary>
        private List<Functionality> m_Functionality = new List<Functionality>();

        private List<Sensors.SensorData> m_SensorsFitted = new List<Sensors.SensorData>();
    }

    [Serializable]
    public class DiscoveryStatus : EventArgs
    {
        /// <summary>
        /// Unknown is the first member, so it is this enum's default value.
        /// </summary>
        public enum DiscoveryStatusEnum
        {
            Unknown, Started, Discovering, Finished
        }

        /// <summary>
        /// Set only by the constructor, so a status object never changes after it is built.
        /// </summary>
        private DiscoveryStatusEnum m_eDiscoveryStatus;

        public DiscoveryStatus(DiscoveryStatusEnum discoveryEnum)
        {
            m_eDiscoveryStatus = discoveryEnum;
        }

        public DiscoveryStatusEnum Status
        {
            get { return m_eDiscoveryStatus; }
        }
    }

    [Serializable]
    public class DiscoveredBeaconsEventArgs : EventArgs
    {
        /// <summary>
        ///Discovered beacons
        /// </summary>
        public List<DiscoveredBeacon> DiscoveredBeacons { get { return m_DiscoveredBeacons; } }

        /// <summary>
        /// Add a discovered beacon to the list
        /// </summary>
        /// <param name="db">The discovered beacon</param>
        public void AddBeacon(DiscoveredBeacon db) { m_DiscoveredBeacons.Add(db); }

        /// <summary>
        /// Starts empty and is handed out live by DiscoveredBeacons; AddBeacon appends the
        /// reference given, without rejecting null or duplicates, so an event with no beacons added
        /// carries an empty list, never null.
        /// </summary>
        private List<DiscoveredBeacon> m_DiscoveredBeacons = new List<DiscoveredBeacon>();
    }

    /// <summary>
    /// Encapsulates the Dowmload firmware state of a transceiver including percentage complete and a status string.
    /// </summary>
    [Serializable]
    public class FirmwareDownloadStateEventArgs : EventArgs
    {
        private double m_dfPercentComplete;
        private string m_sCurrentAction;
        /// <summary>
        /// Not set by the constructor, so Complete reads false until its setter is used.
        /// </summary>
        private bool m_bDownloadComplete;
        /// <summary>
        /// The percentage complete 0-100
        /// </summary>
        public double PercentComplete
        {
            get { return m_dfPercentComplete; }
        }

        /// <summary>
        /// The current download action, "Erasing" or "Programming"
        /// </summary>
        public string CurrentAction
        {
            // Any text, including null, comes through, since the constructor stores it unchanged.
            get { return m_sCurrentAction; }
        }

        /// <summary>
        /// Whether or not the download operation has completed or not
        /// </summary>
        public bool Complete
        {
            get { return m_bDownloadComplete; }
            set { m_bDownloadComplete = value; }
        }

        /// <summary>
        /// firmware download status
        /// </summary>
        /// <param name="dfPercentComplete"></param>
        /// <param name="sCurrentAction"></param>
        public FirmwareDownloadStateEventArgs(double dfPercentComplete, string sCurrentAction)
        {
            // Stored as given; the 0-100 range is not checked here.
            m_dfPercentComplete = dfPercentComplete;
            m_sCurrentAction = sCurrentAction;
        }
    }

    /// <summary>
    /// Encapsulates the admittance test state of a transceiver including percentage complete and a status string.
    /// </summary>
    [Serializable]
    public class AdmittanceTestStateEventArgs : EventArgs
    {
        private double m_dfPercentComplete;
        private string m_sCurrentAction;
        /// <summary>
        /// Same pattern as the firmware event: Complete starts false and is set separately from the
        /// progress values.
        /// </summary>
        private bool m_bDownloadComplete;
        /// <summary>
        /// The percentage complete 0-100
        /// </summary>
        public double PercentComplete
        {
            get { return m_dfPercentComplete; }
        }

        /// <summary>
        /// The current test action, e.g. "Checking admittance"
        /// </summary>
        public string CurrentAction
        {
            // Any text, including null, comes through unchanged from the constructor.
            get { return m_sCurrentAction; }
        }

        /// <summary>
        /// Whether or not the admittance test has completed or not
        /// </summary>
        public bool Complete
        {
            get { return m_bDownloadComplete; }
            // Settable after construction, unlike PercentComplete and CurrentAction.
            set { m_bDownloadComplete = value; }
        }

        /// <summary>
        /// admittance test status
        /// </summary>
        /// <param name="dfPercentComplete"></param>
        /// <param name="sCurrentAction"></param>
        public AdmittanceTestStateEventArgs(double dfPercentComplete, string sCurrentAction)
        {
            // Stored as given with no range check, so values outside 0-100 pass through.
            m_dfPercentComplete = dfPercentComplete;
            m_sCurrentAction = sCurrentAction;
        }
    }
}
