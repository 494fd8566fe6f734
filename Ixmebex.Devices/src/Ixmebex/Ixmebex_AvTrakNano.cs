/*
 * Models two acoustic beacon types and the text commands used to configure and query the
 * transponder. AvTrak6Nano reuses its WSM6Plus base and, in its constructor, corrects the
 * inherited flags, sensors, observables and capabilities. CompattProperties holds the
 * transponder's settings and lists which interrogate and reply channel pairs can be used for a
 * given address. Each command class builds a text string from the beacon's address plus a value
 * fixed at construction, decodes the reply, and writes any confirmed value into CurrentSettings.
 * Each also publishes an event describing the request, based on DesiredSettings. Batch_Command
 * joins several commands into one line and passes the whole reply to each of them.
 */
using System;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Observations;
using Ixmebex.Communication;

using Ixmebex.DeviceManager.Sensors;

using System.Linq;
using Ixmebex.Time;

using Ixmebex.Generic;

using System.Xml.Serialization;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;


using System.ComponentModel;
using System.Net.Sockets;
using Ixmebex.Environmental;
using Ixmebex.UID;


namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace BeaconInterface
        {
                /// <summary>
                /// A WSM6Plus device reconfigured as a nano transponder: it runs the base
                /// constructor and then overrides settings and capabilities, so everything set here
                /// wins over the base defaults.
                /// </summary>
                public class AvTrak6Nano : WSM6Plus
                {
                    /// <summary>
                    /// A plain auto-property overriding the base member, so any value stored here
                    /// is held only by this instance and is not computed.
                    /// </summary>
                    public override int NanoTranponderBadRangeCountInPpm
                    {
                        get; set;
                    }

                    /// <summary>
                    /// All arguments go straight to the WSM6Plus constructor, and the corrections
                    /// below run after it has finished.
                    /// </summary>
                    public AvTrak6Nano(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
                            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                            SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
                        : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                        operationalStatusChangedDelegate, itp)
                    {
                        // Replaces, rather than adds to, whatever capability flags the base set:
                        // only time sync, sounding velocity and orientation angles are reported.
                        m_telemetryCapabilities = TelemetryCapabilities.SupportsTimeSync | TelemetryCapabilities.SupportsSoundingVelocity |
                            TelemetryCapabilities.SupportsOrientationAngles;

                        // set some default current settings - will be overwritten during the poll command
                        CurrentSettings.IsNanoTransponder = true;
                        // Both Current and Desired copies are set together for each flag, so a
                        // comparison between them does not report a false pending change before
                        // the first poll.
                        DesiredSettings.IsNanoTransponder = true;

                        // Telemetry is marked present on both copies so telemetry-dependent paths
                        // in the base are not skipped.
                        CurrentSettings.HasTelemetry = true;
                        DesiredSettings.HasTelemetry = true;

                        // Cleared so code that checks IsWSM6Plus treats this device as a nano and
                        // not as its base type.
                        CurrentSettings.IsWSM6Plus = false;
                        DesiredSettings.IsWSM6Plus = false;

                        // As this class is derived from WSM6+ class it needs to know it has compass and pressure sensor
                        CurrentSettings.Functionality.AddRange(new List<Functionality>() { Functionality.Compass, Functionality.PressureTemperature });
                        // Compass and pressure/temperature are appended to the existing lists, so
                        // any functionality the base already added stays in place.
                        DesiredSettings.Functionality.AddRange(new List<Functionality>() { Functionality.Compass, Functionality.PressureTemperature });

                        CurrentSettings.Sensors.Clear(); //WSM6Plus adds the same sensors before we make corrections
                        // After the clear, compass heading is the only sensor in CurrentSettings,
                        // even though pressure/temperature functionality was declared above.
                        CurrentSettings.Sensors.Add(new SensorData(SensorType.Compass));

                        // Removes the pitch/roll observable the base registered, so no pitch/roll
                        // observations are offered for this device.
                        RemoveDeviceObservables(typeof(IPitchRollObs));

                        // As Avtrak 6 Nano can be completly turned off we need the spatial offset Fixed Capability
                        // so we asume its there until it tells us otherwise
                        this.SetDeviceCapabilityAndStatus(DeviceCapability.FixedSpatialOffset, CapabilityStatus.Uninitialised);
                        // Battery monitoring is marked Present straight away, while the fixed
                        // spatial offset stays Uninitialised until the device reports it.
                        this.SetDeviceCapabilityAndStatus(DeviceCapability.BatteryMonitoring, CapabilityStatus.Good);

                        // Runs last so the default power and gain are applied to the
                        // already-corrected CurrentSettings, for a second-generation CIS
                        // transducer.
                        CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Omni);
                    }
                }

                /// <summary>
                /// Adds no behaviour of its own: everything comes from DPT, and the Description
                /// attribute only supplies the display name.
                /// </summary>
                [Serializable]
                [Description("Compatt Mk5")]
                public class Compatt5 : DPT
                {
                    public Compatt5(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
                            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                            SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
                        : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                            operationalStatusChangedDelegate, itp)
                    {
                    }
                }


            /// <summary>
            /// Transponder settings held on top of BeaconProperties; each property is a plain
            /// get/set over a backing field, with no validation or change notification.
            /// </summary>
            [Serializable]
            public class CompattProperties : BeaconProperties
            {
                // for VALSRS
                string m_sFirmwareversion = String.Empty;
                /// <summary>
                /// Enum fields start at Unknown, so a reader can tell a value not yet reported from
                /// a real one.
                /// </summary>
                Reply_Mode m_ReplyMode = Reply_Mode.Unknown;
                Power_Levels m_TotalPowerLevel = Power_Levels.Unknown;
                Power_Levels m_LBLPowerLevel = Power_Levels.Unknown;
                Power_Levels m_USBLPowerLevel = Power_Levels.Unknown;
                Power_Levels m_StartPowerLevel = Power_Levels.Unknown;
                Power_Levels m_JitterSupressionPowerLevel = Power_Levels.Unknown;
                bool m_bEightChannelReceiverFitted = false;
                bool m_bJitterSupressionEnabled = false;
                bool m_bLowPowerTransmit = false;


                /// <summary>
                /// The wait times start at double.MinValue and keep that value until something
                /// assigns them.
                /// </summary>
                double m_dWaitBeforeTransmission = double.MinValue;
                double m_dWaitDuringReception = double.MinValue;
                double m_dWaitDuringCycle = double.MinValue;

                /// <summary>
                /// These three receiver states are exposed as CIFReceiverEnabled,
                /// IIFReceiverEnabled and HPRReceiverEnabled, despite the b prefix on their field
                /// names.
                /// </summary>
                Receiver_Mode m_bCommonInterrogateReceiverEnabled = Receiver_Mode.Unknown;
                Receiver_Mode m_bIndividualInterrogateReceiverEnabled = Receiver_Mode.Unknown;
                Receiver_Mode m_bHPRReceiverEnabled = Receiver_Mode.Unknown;

                public CompattProperties()
                {
                }


                /// <summary>
                /// Delegates the copy to Cloning.CloneHelper, typed to CompattProperties so the
                /// result keeps the derived type and all its fields.
                /// </summary>
                public override DeviceProperties Clone()
                {
                    return Cloning.CloneHelper<CompattProperties>.Clone(this);
                }

                public Receiver_Mode CIFReceiverEnabled
                {
                    get
                    {
                        return m_bCommonInterrogateReceiverEnabled;
                    }
                    set
                    {
                        m_bCommonInterrogateReceiverEnabled = value;
                    }
                }

                public Receiver_Mode IIFReceiverEnabled
                {
                    get
                    {
                        return m_bIndividualInterrogateReceiverEnabled;
                    }
                    set
                    {
                        m_bIndividualInterrogateReceiverEnabled = value;
                    }
                }

                public Receiver_Mode HPRReceiverEnabled
                {
                    get
                    {
                        return m_bHPRReceiverEnabled;
                    }
                    set
                    {
                        m_bHPRReceiverEnabled = value;
                    }
                }

                /// <summary>
                /// The setter assigns only when the value changes; the getter returns
                /// double.MinValue until the first assignment.
                /// </summary>
                public double WaitBeforeTransmission
                {
                    get
                    {
                        return m_dWaitBeforeTransmission;
                    }
                    set
                    {

                        if (m_dWaitBeforeTransmission != value)
                        {

                            m_dWaitBeforeTransmission = value;
                        }
                    }
                }

                public double WaitDuringReception
                {
                    get
                    {
                        return m_dWaitDuringReception;
                    }
                    set
                    {

                        m_dWaitDuringReception = value;
                    }
                }

                public double WaitDuringCycle
                {
                    get
                    {
                        return m_dWaitDuringCycle;
                    }
                    set
                    {

                        m_dWaitDuringCycle = value;
                    }
                }

                public bool EightChannelReceiver
                {
                    get
                    {
                        return m_bEightChannelReceiverFitted;
                    }
                    set
                    {
                        m_bEightChannelReceiverFitted = value;
                    }
                }

                public bool JitterSupression
                {
                    get
                    {
                        return m_bJitterSupressionEnabled;
                    }
                    set
                    {
                        m_bJitterSupressionEnabled = value;
                    }
                }

                public bool LowPowerTransmit
                {
                    get
                    {
                        return m_bLowPowerTransmit;
                    }
                    set
                    {
                        m_bLowPowerTransmit = value;
                    }
                }

                public Power_Levels TotalPower
                {
                    get
                    {
                        return m_TotalPowerLevel;
                    }
                    set
                    {
                        m_TotalPowerLevel = value;
                    }
                }

                public Power_Levels LBLPower
                {
                    get
                    {
                        return m_LBLPowerLevel;
                    }
                    set
                    {
                        m_LBLPowerLevel = value;
                    }
                }

                public Power_Levels USBLPower
                {
                    get
                    {
                        return m_USBLPowerLevel;
                    }
                    set
                    {
                        m_USBLPowerLevel = value;
                    }
                }

                public Power_Levels StartPower
                {
                    get
                    {
                        return m_StartPowerLevel;
                    }
                    set
                    {
                        m_StartPowerLevel = value;
                    }
                }

                public Power_Levels JitterSupressionPower
                {
                    get
                    {
                        return m_JitterSupressionPowerLevel;
                    }
                    set
                    {
                        m_JitterSupressionPowerLevel = value;
                    }
                }

                public Reply_Mode Replymode
                {
                    get
                    {
                        return m_ReplyMode;
                    }
                    set
                    {
                        m_ReplyMode = value;
                    }
                }

                /// <summary>
                /// Return a List of ChannelInformation for address
                /// The List is of ALL possible ICs that are turn-around compatible
                /// with the address passed
                /// </summary>
                /// <param name="nAddress">Desired beacon address</param>
                public override List<ChannelInformation> GetChannelInfoForAddress(int nAddress, bool bGetFullList = false)
                {
                    // lowest address is 101
                    if (nAddress < 101)
                    {
                        // Clamps low input: an address of 50, 0 or a negative number is treated as
                        // 101 for every lookup below.
                        nAddress = 101;
                    }

                    // build the list of available turnaround times
                    List<double> AvailableTurnAroundTimes = new List<double>();
                    // Fourteen turnaround times in equal steps of 62.5, from 62.5 up to 875; every
                    // entry in the output gets this same set.
                    AvailableTurnAroundTimes.Add(62.5);
                    AvailableTurnAroundTimes.Add(125);
                    AvailableTurnAroundTimes.Add(187.5);
                    AvailableTurnAroundTimes.Add(250);
                    AvailableTurnAroundTimes.Add(312.5);
                    AvailableTurnAroundTimes.Add(375);
                    AvailableTurnAroundTimes.Add(437.5);
                    AvailableTurnAroundTimes.Add(500);
                    AvailableTurnAroundTimes.Add(562.5);
                    AvailableTurnAroundTimes.Add(625);
                    AvailableTurnAroundTimes.Add(687.5);
                    AvailableTurnAroundTimes.Add(750);
                    AvailableTurnAroundTimes.Add(812.5);
                    AvailableTurnAroundTimes.Add(875);

                    // build the output list of channelinformation
                    List<ChannelInformation> lOutList = new List<ChannelInformation>();

                    // get the list of Common Interrogate channels
                    List<IChannel> lCommonInterrogate = FrequencyChart.GetChannelsOfType(new[] { typeof(WidebandCommonInterrogateChannel) }, FrequencyBand);
                    // First pass: each common interrogate channel in this beacon's band is paired
                    // with the individual reply channels for the address.
                    foreach (IChannel interrogate in lCommonInterrogate)
                    {
                        // get the individual reply channels associated with this turn-around address
                        {
                            ChannelInformation ci = new ChannelInformation();
                            // The lookup does not depend on the loop variable, so every common
                            // interrogate channel gets the same reply list.
                            List<IChannel> lReplyChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), nAddress, FrequencyBand);
                            // When the lookup returns null, that interrogate channel is left out
                            // of the list entirely.
                            if (lReplyChannels != null)
                            {
                                ci.InterrogateChannel = interrogate;

                                ci.ReplyChannels = lReplyChannels.ToArray();
                                // ToArray gives each entry its own array, so changing one entry's
                                // times or replies does not affect the others.
                                ci.TurnAroundTimes = AvailableTurnAroundTimes.ToArray();
                                lOutList.Add(ci);
                            }
                        }
                    }


                    // get the list of Individual Interrogate channels
                    List<IChannel> lIndividualInterrogate = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualInterrogateChannel), nAddress, FrequencyBand);
                    // Second pass: each individual interrogate channel for the address is paired
                    // with common reply channels. These entries always follow all of the
                    // first-pass entries in the list.
                    foreach (IChannel interrogate in lIndividualInterrogate ?? new List<IChannel>())
                    {
                        // get the common reply channels associated with this turn-around address
                        {
                            ChannelInformation ci = new ChannelInformation();
                            // Common reply channels are looked up by family, with nAddress passed
                            // as the family argument, and always in the LegacyWideband band rather
                            // than this beacon's FrequencyBand.
                            List<IChannel> lReplyChannels = FrequencyChart.GetChannelsOfTypeAndFamily(typeof(WidebandCommonReplyChannel), nAddress, Frequency_Band.FB_V);
                            if (lReplyChannels != null)
                            {
                                ci.InterrogateChannel = interrogate;

                                ci.ReplyChannels = lReplyChannels.ToArray();
                                ci.TurnAroundTimes = AvailableTurnAroundTimes.ToArray();
                                lOutList.Add(ci);
                            }
                        }
                    }

                    // With three common interrogate channels and two individual ones, and no null
                    // reply lookups, the list holds five entries; with none found, it is empty.
                    return lOutList;
                }
            }
        }
    }
}


namespace Ixmebex
{
    namespace DeviceManager
    {
        namespace BeaconInterface
        {
                /// <summary>
                /// Sets or polls the transponder's interrogation channel and, when the reply
                /// confirms it, copies the channel into CurrentSettings.
                /// </summary>
                internal class ACIF_Command : Compatt_Command
                {
                    /// <summary>
                    /// Of the named groups, only Channel is read by DecodeReply: the digits after
                    /// an F that is followed by optional spaces and a T.
                    /// </summary>
                    private static Regex ACIFParser = new Regex("(?<Command>ACIF)\\d*,?(?<RepliedAddress>\\d*)\\s*C:(?<Part1Address>\\d*).*E:\\s*(?<Part1Error>\\d*)\\s*C:(?<Part2Address>\\d*)\\s.*F(?<Channel>\\d*)\\s*T",
                        RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase
                        | RegexOptions.IgnorePatternWhitespace);

                    /// <summary>
                    /// Null means a poll (single-argument constructor); non-null is the channel
                    /// requested by a set.
                    /// </summary>
                    private IChannel m_ACIFChannel;

                    public ACIF_Command(Beacon_Base compatt) : base(compatt) { m_ACIFChannel = null; }

                    /// <summary>
                    /// Publishes nothing unless a beacon, its desired settings and a desired
                    /// interrogate channel all exist.
                    /// </summary>
                    protected override void PublishCommandInformation()
                    {
                        IBeacon iB = GetBeacon();
                        if (iB != null && iB.GetDesiredSettings() != null && iB.GetDesiredSettings().InterrogateChannel != null)
                        {
                            // The wideband individual channel type gets its own event with no
                            // text; every other channel type is reported as "CIS" plus its channel
                            // ID.
                            if (iB.GetDesiredSettings().InterrogateChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
                            {
                                PublishCommandEvent(DeviceEvents.Set128khzIndividualInterrogateChannelRequested, "");
                            }
                            else
                            {
                                PublishCommandEvent(DeviceEvents.SetIndividualInterrogateChannelRequested, string.Format("CIS {0}", iB.GetDesiredSettings().InterrogateChannel.ChannelID));
                            }
                        }
                    }

                    /// <summary>
                    /// The set form: it fixes the channel that CreateCommand sends and that
                    /// DecodeReply expects to see echoed back.
                    /// </summary>
                    public ACIF_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon, IChannel Channel) : base(iTelemetryDevice, iBeacon)
                    {
                        m_ACIFChannel = Channel;
                    }

                    override internal string CreateCommand()
                    {
                        string sCommand = string.Empty;
                        // Reads m_ACIFChannel directly, so this works only for an instance built
                        // with a channel. Channel 14 and address 101 give "ACIF14,101".
                        return string.Format("ACIF{0},{1}", m_ACIFChannel.ChannelID, GetBeacon().Address.Value);
                    }

                    /// <summary>
                    /// Returns true only when the reply matches, a beacon exists, the channel
                    /// digits parse, and the channel agrees with the one sent or with a stored
                    /// setting.
                    /// </summary>
                    internal override bool DecodeReply(string sReply)
                    {
                        bool bSuccess = false;

                        if (ACIFParser.IsMatch(sReply))
                        {
                            Match match = ACIFParser.Match(sReply);
                            Beacon_Base b = GetBeacon();
                            if (b != null)
                            {
                                int ichannel = -1;
                                // An empty Channel group fails TryParse and the decode returns
                                // false without changing any setting.
                                if (Int32.TryParse(match.Groups["Channel"].ToString(), out ichannel))
                                {



                                    // Set case: CurrentSettings changes only when the echoed
                                    // channel equals the requested one; a different channel leaves
                                    // it as it was and returns false.
                                    if (m_ACIFChannel != null)
                                    {
                                        // The comparison uses the channel ID only, so this works
                                        // whichever channel type the requested channel has.
                                        if (ichannel == m_ACIFChannel.ChannelID)
                                        {
                                            b.CurrentSettings.InterrogateChannel = m_ACIFChannel;
                                            bSuccess = true;
                                        }
                                    }
                                    else
                                    {
                                        // calling command was a poll - desired settings may have differing values due to user request
                                        if (ichannel == b.DesiredSettings.InterrogateChannel.ChannelID)
                                        {
                                            // Poll case: the desired channel is checked first, and
                                            // a match copies it into CurrentSettings so the two
                                            // compare equal afterwards.
                                            b.CurrentSettings.InterrogateChannel = b.DesiredSettings.InterrogateChannel;
                                            bSuccess = true;
                                        }
                                        else if (ichannel == b.CurrentSettings.InterrogateChannel.ChannelID)
                                        {
                                            // calling command was a set - these are the same in this version of the code
                                            bSuccess = true;
                                        }
                                    }
                                }
                            }
                        }

                        // False on any mismatch or parse failure, and no setting is written in
                        // that case.
                        return bSuccess;
                    }

                    public override string ToString()
                    {
                        return "";
                    }
                }

                /// <summary>
                /// Composite Command that executes a series of DPT commands
                /// </summary>
                internal class Batch_Command : Compatt_Command
                {
                    /// <summary>
                    /// Sub-commands are run in list order; both CreateCommand and DecodeReply walk
                    /// this same list.
                    /// </summary>
                    private List<Command> m_CommandsToBatch;

                    /// <summary>
                    /// The list is stored as given, not copied, so the caller should not change it
                    /// once the batch has been built.
                    /// </summary>
                    public Batch_Command(ITransceiver iTelemetryDevice, DPT iBeacon, List<Command> commandsTobatch)
                        : base(iTelemetryDevice, iBeacon)
                    {
                        m_CommandsToBatch = commandsTobatch;
                    }

                    /// <summary>
                    /// Entries that are not Compatt_Command add no text to the command line.
                    /// </summary>
                    override internal string CreateCommand()
                    {
                        int iCount = 0;
                        string sCommand = string.Empty;

                        foreach (Command command in m_CommandsToBatch)
                        {

                            Compatt_Command dc = command as Compatt_Command;
                            if (dc != null)
                            {
                                // Each sub-command builds its own text, so its address and value
                                // come from that sub-command's own state.
                                sCommand += (dc.CreateCommand());
                                // Puts a semicolon between entries, so three commands A, B and C
                                // give "A;B;C".
                                if (++iCount != m_CommandsToBatch.Count)
                                {
                                    sCommand += ";";
                                }
                            }
                        }
                        return sCommand;
                    }

                    /// <summary>
                    /// The same full reply string is passed to every sub-command, and each one's
                    /// regex or text check picks out its own part.
                    /// </summary>
                    internal override bool DecodeReply(string sReply)
                    {
                        bool bSuccess = true;

                        // One slot per list entry. Slots for entries that are not Compatt_Command
                        // are never written and stay false.
                        bool[] bResults = new bool[m_CommandsToBatch.Count];

                        int i = 0;
                        foreach (Command command in m_CommandsToBatch)
                        {

                            Compatt_Command dc = command as Compatt_Command;
                            if (dc != null)
                            {
                                // Every sub-command is decoded even after one fails, so the
                                // successful ones still update CurrentSettings.
                                bResults[i++] = dc.DecodeReply(sReply);
                            }
                        }
                        // bResult[i-1] is the last set/poll command - the ones before this are query commands
                        for (int i2 = 0; i2 < bResults.Length; i2++)
                        {
                            // The batch succeeds only if every slot is true; one failed or skipped
                            // entry makes the whole batch return false.
                            if (bResults[i2] == false)
                                bSuccess = false;
                        }

                        return bSuccess;
                    }



                    public override string ToString()
                    {
                        return string.Format("");
                    }
                }

                internal class BC_Command : Compatt_Command
                {
                    /// <summary>
                    /// A reply must echo BC, a C: address, BC= with a count, V= with a voltage and
                    /// E: with an error code, matched in that order.
                    /// </summary>
                    private static Regex BCReplyParser = new Regex("(?<Command>BC)\\d*\\s*C:\\s?(?<Address>\\d*)\\sBC=\\s*(?<BatteryCount>\\d*)\\s*V=\\s*(?<Voltage>[0-9]*.?[0-9]+)\\sE:\\s*(?<Error>\\d*)",
                        RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.Multiline | RegexOptions.IgnoreCase |
                        RegexOptions.IgnorePatternWhitespace);

                    public BC_Command(Beacon_Base compatt)
                        : base(compatt)
                    {
                    }

                    public BC_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon) : base(iTelemetryDevice, iBeacon) { }

                    /// <summary>
                    /// Publishes the battery event only when a desired interrogate channel exists,
                    /// even though the command text does not use it.
                    /// </summary>
                    protected override void PublishCommandInformation()
                    {
                        IBeacon iB = GetBeacon();
                        if (iB != null && iB.GetDesiredSettings() != null && iB.GetDesiredSettings().InterrogateChannel != null)
                        {
                            PublishCommandEvent(DeviceEvents.GetBatteryLifeRequested, "");
                        }
                    }

                    override internal string CreateCommand()
                    {
                        string sCommand = string.Empty;

                        // Only the address is sent, so address 101 gives "BC101".
                        return string.Format("BC{0}", GetBeacon().Address.Value);
                    }

                    /// <summary>
                    /// Overrides the default run to pass a fixed timeout of 6000 and the stored
                    /// retry count to the base Execute overload.
                    /// </summary>
                    public override bool Execute()
                    {
                        int timeout = 6000;
                        return Execute(m_nRetries, false, false, InstrumentTime.MinValue, true, timeout);
                    }

                    /// <summary>
                    /// Returns true only when the reply matches, the address agrees with
                    /// CurrentSettings, and a transceiver is present.
                    /// </summary>
                    internal override bool DecodeReply(string sReply)
                    {
                        bool bSuccess = false;
                        // Cleared first so a second decode does not broadcast observations left
                        // over from an earlier reply.
                        CommandResultList.Clear();

                        if (BCReplyParser.IsMatch(sReply))
                        {
                            Match match = BCReplyParser.Match(sReply);
                            Beacon_Base b = GetBeacon();
                            // A reply for another address is ignored, so an answer from a
                            // different beacon cannot overwrite this one's values.
                            if (b != null && b.CurrentSettings.Address.Value == int.Parse(match.Groups["Address"].ToString()))
                            {
                                // For "BC101 C:101 BC= 42 V=12.5 E:0", the count becomes 42 and
                                // the voltage 12.5 when the address is 101.
                                b.CurrentSettings.BatteryCount = int.Parse(match.Groups["BatteryCount"].ToString());
                                // Parsed with the invariant culture, so the decimal point is read
                                // the same way under any regional setting.
                                b.CurrentSettings.BatteryVoltage = double.Parse(match.Groups["Voltage"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                                // Without a transceiver, the battery values above are still stored
                                // but no observation is sent and the method returns false.
                                if (GetTransceiver() != null)
                                {
                                    Beacon_Base beacon = GetBeacon();

                                    // The observation carries only the battery count; the voltage
                                    // stays in CurrentSettings and is not broadcast.
                                    IBatteryObs obs = new BatteryObs()
                                    {
                                        Count = b.CurrentSettings.BatteryCount,
                                        CountValid = true,
                                        TimeStamp = PCInstrumentTime.Now,
                                        SourceUID = beacon.GetDeviceInstanceUID()
                                    };


                                    CommandResultList.Add(obs);

                                    // Broadcasts the whole result list, which after the clear
                                    // above holds just this one observation.
                                    beacon.BroadcastObservations(new DeviceObservationEventArgs(CommandResultList));
                                    bSuccess = true;
                                }


                            }
                        }

                        return bSuccess;
                    }

                    public override string ToString()
                    {
                        return string.Format("getting battery status");
                    }
                }

                /// <summary>
                /// Asks the transponder to enable release mode; success depends only on marker text
                /// in the reply.
                /// </summary>
                internal class BX_Command : Compatt_Command
                {
                    public BX_Command(Beacon_Base compatt) : base(compatt) { }
                    /// <summary>
                    /// Only this constructor passes the legacy-support flag through to the base,
                    /// and it takes a PGT beacon.
                    /// </summary>
                    public BX_Command(ITransceiver iTelemetryDevice, PGT iBeacon, bool bLegacySupport) : base(iTelemetryDevice, iBeacon, bLegacySupport) { }

                    protected override void PublishCommandInformation()
                    {
                        IBeacon iB = GetBeacon();
                        if (iB != null && iB.GetDesiredSettings() != null)
                        {
                            PublishCommandEvent(DeviceEvents.EnableReleaseModeRequested, "");
                        }
                    }

                    override internal string CreateCommand()
                    {
                        string sCommand = string.Empty;

                        // Uses CommandAddress rather than Address, so the target can differ from
                        // the address other commands use.
                        return string.Format("BX{0}", GetBeacon().CommandAddress.Value);
                    }

                    /// <summary>
                    /// "NO REPLY" is checked first and wins. Otherwise only a reply containing
                    /// "RESET" counts as success, and anything else returns false.
                    /// </summary>
                    internal override bool DecodeReply(string sReply)
                    {
                        bool bSuccess = false;
                        if (sReply.Contains("NO REPLY"))
                        {
                            bSuccess = false;
                        }
                        else if (sReply.Contains("RESET"))
                        {
                            bSuccess = true;
                        }

                        return bSuccess;

                    }
                    public override string ToString()
                    {
                        return string.Format("enabling release");
                    }

                }
                /// <summary>
                /// Sets the transponder's data reply type and, when the beacon answers, records
                /// that type in CurrentSettings.
                /// </summary>
                internal class CDP_Command : Compatt_Command
                {
                    /// <summary>
                    /// Stays Unknown when the single-argument constructor is used; otherwise it
                    /// holds the requested type.
                    /// </summary>
                    CompattDataReplyType m_CompattDataReplyType = CompattDataReplyType.Unknown;

                    public CDP_Command(DPT compatt) : base(compatt) { }

                    public CDP_Command(ITransceiver iTelemetryDevice, DPT iBeacon, CompattDataReplyType cdrp) : base(iTelemetryDevice, iBeacon)
                    {
                        m_CompattDataReplyType = cdrp;
                    }

                    /// <summary>
                    /// Only the DepthsOnly, FullSensorData and Disable types publish an event; the
                    /// other types publish nothing.
                    /// </summary>
                    protected override void PublishCommandInformation()
                    {
                        IBeacon iB = GetBeacon();
                        if (iB != null && iB.GetDesiredSettings() != null)
                        {
                            if (iB.GetDesiredSettings().DataReplyType == CompattDataReplyType.EnablePulsePositionDepth)
                            {
                                PublishCommandEvent(DeviceEvents.SetDataReplyTypeToDepthsOnly, "");
                            }
                            if (iB.GetDesiredSettings().DataReplyType == CompattDataReplyType.FullSensorData)
                            {
                                PublishCommandEvent(DeviceEvents.SetDataReplyTypeToFullSensorData, "");
                            }
                            if (iB.GetDesiredSettings().DataReplyType == CompattDataReplyType.DisablePPReplies)
                            {
                                PublishCommandEvent(DeviceEvents.SetDataReplyTypeOff, "");
                            }
                        }
                    }

                    override internal string CreateCommand()
                    {
                        // The type's enum number comes first and the address second, taken from
                        // GetCurrentSettings().Address itself rather than its Value.
                        return string.Format("CDP{0},{1}", (int)m_CompattDataReplyType, GetBeacon().GetCurrentSettings().Address);
                    }

                    /// <summary>
                    /// Success unless the reply contains "NO REPLY". Any other reply, even an empty
                    /// one, stores the requested type as current.
                    /// </summary>
                    internal override bool DecodeReply(string sReply)
                    {
                        bool bSuccess = true;
                        // The reply content is not parsed, so CurrentSettings shows the value that
                        // was requested, not one read back from the device.
                        if (!(sReply.Contains("NO REPLY")))
                        {
                            GetBeacon().GetCurrentSettings().DataReplyType = m_CompattDataReplyType;
                        }
                        else
                        {
                            bSuccess = false;
                        }

                        return bSuccess;
                    }

                    public override string ToString()
                    {
                        string sOut = string.Empty;

                        switch (m_CompattDataReplyType)
                        {
                            case CompattDataReplyType.DisablePPReplies:
                                sOut = string.Format("disabling data reply mode");
                                break;

                            case CompattDataReplyType.DepthXYPPTSPosAngles:
                                sOut = string.Format("enabling pulse position angles");
                                break;

                            case CompattDataReplyType.DepthOverTemperatureXYPPTSPosAngles:
                                sOut = string.Format("enabling pulse position angles");
                                break;

                            case CompattDataReplyType.DepthOverTemperatureXYPosAngles:
                                sOut = string.Format("enabling pulse position angles");
                                break;

                            case CompattDataReplyType.FullSensorData:
                                sOut = string.Format("enabling pulse position angles");
                                break;

                            case CompattDataReplyType.DepthOnlyAveragedAngles:
                                sOut = string.Format("enabling pulse position angles");
                                break;

                            case CompattDataReplyType.DepthOnlyPPAngles:
                                sOut = string.Format("enabling pulse position angles");
                                break;

                            case CompattDataReplyType.EnablePulsePositionDepth:
                                sOut = string.Format("enabling pulse position depth");
                                break;
                        }
                        return sOut;
                    }
                }

                internal class CG_Command : Compatt_Command
                {
                    /// <summary>
                    /// Expects CG on its own line, a one-digit power level, the address, then a
                    /// PWR: block of L, S, T, J, U and G values and an E: error code, all separated
                    /// by CRLF.
                    /// </summary>
                    private static Regex CPAReplyParser = new Regex("(?<Command>CG)\r\n(?<PowerLevel>\\d{1}),?\r\n" +
                                   "(?<Address>\\d*)\\s*.*\r\nPWR:\r\nL(?<LBLReplyPower>\\d+)\\s*\r\nS(?<FirstTelemetryPulsePower>\\d+)\\s*\r\n" +
                                    "T(?<TelemetryPower>\\d+)\\s*\r\n" +
                                   "J(?<JitterSupressionPower>\\d+)\\s*\r\nU(?<USBLPower>\\d+)\\s*\r\nG(?<GainLevel>\\d+)\\s*\r\nE:\\s*(?<ErrorValue>\\d*)\r\n.*",
                                        RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    /// <summary>
                    /// The requested gain; CreateCommand sends its enum number.
                    /// </summary>
                    private Gain_Levels m_eGain;

                    public CG_Command(DPT compatt) : base(compatt) { }

                    public CG_Command(ITransceiver iTelemetryDevice, DPT iBeacon, Gain_Levels eGain) : base(iTelemetryDevice, iBeacon)
                    {
                        m_eGain = eGain;
                    }

                    protected override void PublishCommandInformation()
                    {
                        IBeacon iB = GetBeacon();
                        if (iB != null && iB.GetDesiredSettings() != null)
                        {
                            PublishCommandEvent(DeviceEvents.SetBeaconEnvelopeGain, EnumSupport.GetDescriptionAttributeFromEnumValue(iB.GetDesiredSettings().BeaconReceiveGain));
                        }
                    }

                    /// <summary>
                    /// Chooses CLG instead of CG only when the gain is Min and the transceiver is
                    /// not a GDT type; every other case sends CG.
                    /// </summary>
                    override internal string CreateCommand()
                    {
                        string sCommand = string.Empty;
                        if (!Compatt_Command.IsGDTTransceiver(GetTransceiver()) && (m_eGain == Gain_Levels.UltraLow))
                        {
                            sCommand = string.Format("CLG{0},{1}", (int)m_eGain, GetBeacon().Address.Value);
                        }
                        else
                        {
                            sCommand = string.Format("CG{0},{1}", (int)m_eGain, GetBeacon().Address.Value);
                        }

                        return sCommand;
                    }

                    /// <summary>
                    /// Returns true as soon as the reply matches the pattern; the error value is
                    /// not checked.
                    /// </summary>
                    internal override bool DecodeReply(string sReply)
                    {
                        bool bSuccess = false;
                        if (CPAReplyParser.IsMatch(sReply))
                        {
                            Match match = CPAReplyParser.Match(sReply);
                            // Only the G line is read; the power levels in the reply are not
                            // stored.
                            int iPower = int.Parse(match.Groups["GainLevel"].ToString());
                            // The number is cast to Gain_Levels without a range check, so
                            // CurrentSettings takes whatever gain the device reports, which may
                            // differ from the one requested.
                            GetBeacon().CurrentSettings.BeaconReceiveGain = (Gain_Levels)iPower;
                            bSuccess = true;
                        }
                        return bSuccess;
                    }

                    /// <summary>
                    /// Builds the progress text shown while the command runs; Low, Medium, High and
                    /// Max are mapped to words.
                    /// </summary>
                    public override string ToString()
                    {
                        string sGain = string.Empty;
                        switch (m_eGain)
                        {
                            case Gain_Levels.Low:
                                sGain = "low";
                                break;
                            case Gain_Levels.Medium:
                                sGain = "medium";
                                break;
                            case Gain_Levels.High:
                                sGain = "high";
                                break;
                            case Gain_Levels.Max:
                                sGain = "maximum";
                                break;
                        }
                        return string.Format("setting gain to {0}", sGain);
                    }
                }

        }
    }
}
