/*
 * Sends the "<FS:" fixed-status request and turns the reply text into settings objects through
 * static regular expressions, each pulling out one field such as unique ID, functionality bits,
 * protocol version, transducer band and power levels, sensors or release types. DecodeReply takes
 * one of three paths. A remote reply fills the beacon's current settings and then aligns its
 * desired settings and observables with them. A remote reply with no beacon fills a new object
 * read back through IdentifiedBeaconProperties. A local reply fills the transceiver's current and
 * desired settings, then sets or clears the protocol-version alarm.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Ixmebex.AssetConversion;
using Ixmebex.Acoustics;
using Ixmebex.Communication;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Helpers;
using Ixmebex.Environmental;
using Ixmebex.Observations;

namespace TypeIVCommandSet
{
    public class FS_Command : _TypeIV_Command
    {
        #region Constants

        /// <summary>
        /// Minimum protocol version a transceiver must report. CheckFirmwareVersion compares each
        /// dot-separated part as a number, so "1.9" counts as older than this value while "1.10"
        /// and "2.0" do not.
        /// </summary>
        private static readonly string m_sHPTProtocolVersionRequired = "1.10";

        #region ArrayTypes
        /// <summary>
        /// Array-type tokens that GetNumberOfElements and GetHeadSize search for anywhere in the
        /// reply text. Some tokens contain others (every reply holding "PA75" also holds "PA7"), so
        /// the order of the checks in those methods decides which one wins.
        /// </summary>
        private static readonly string s__5ElementVerticalLineArray = "VLA5";
        private static readonly string s__5ElementPlanarArray = "PA5";
        private static readonly string s__7ElementPlanarArray = "PA7";
        private static readonly string s__75ElementPlanarArray = "PA75";
        private static readonly string s__10ElementPlanarArray = "PA10";
        private static readonly string s__13ElementPlanarArray = "PA13";
        private static readonly string s__Small5ElementArray = "SA5";
        private static readonly string s__Volumetric4ElementArray = "VA4";
        private static readonly string s__Volumetric5ElementArray = "VA5";



        #endregion
        #endregion

        #region RegExExpressions
        /// <summary>
        /// IgnorePatternWhitespace makes the engine skip literal spaces and line breaks inside
        /// every pattern below, which is what lets the sensor pattern run over several source
        /// lines. Compiled pays a start-up cost once, because these static instances are shared by
        /// every command object and reused for each reply.
        /// </summary>
        private static RegexOptions s__RegexOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;

        /// <summary>
        /// Takes the hex digits after the first "U" in the reply that is followed by a hex digit.
        /// In the first sample reply that is "0368" from ",U0368"; the transceiver path stores it
        /// as TransceiverID.
        /// </summary>
        public static Regex s__TrcvUIDParser = new Regex(@"U(?<UID>[0-9a-fA-F]+)",
                                                                            s__RegexOptions);

       /// <summary>
       /// Unlike the transceiver pattern, this one needs the leading comma. Match returns only the
       /// first hit, so for ",U0B01,U000" in the second sample the beacon ID becomes "0B01" and the
       /// trailing entry is ignored.
       /// </summary>
       public static Regex s__BeaconUIDParser = new Regex(@",U(?<UID>[0-9a-fA-F]+)",
                                                                         s__RegexOptions);

        /// <summary>
        /// Captures exactly four hex digits after "FL". From "FL0008007000000000000000" only "0008"
        /// reaches GetFunctionalityList, and the remaining digits are never read.
        /// </summary>
        public static Regex s__FunctionalityParser = new Regex(@"FL(?<FuntionalityLevel>[0-9a-fA-F]{4})",
                                                                              s__RegexOptions);


        //The TR band cannot be parsed without a complicated regex statement, as it does not essentially have a range
        //It is either a /number or /number/number and so being one or another captures...  There would be too many
        //combinations. TR Band is not used for acoustics, so do not parse

        //Old Fixed Status will always show the whole 4 enries for the Tdcr. Newer versions (3.8.4.0 and newer)
        //will show some of the entries, depending on the array type
        //Unless a TELEM status is returned by iWand (as opposed to Transceiver), then 3.8.4.0 or later will show

        public static Regex s__TdcrInfromationParser = new Regex(@"TDR;(?<Band>MF|LMF|HMF|HF);?(?<AcousticSensor>OMNI|DIR|DIR_TI|DIR_H|PA5|PA7S|PA7|PA10|VLA5|SA5|VA4|VA5);?(?<PowerLevels>\d+(?:;)?)+",
                                                                           s__RegexOptions);

        /// <summary>
        /// Matches two three-digit numbers joined by a dash, such as "120-200", giving Min 120 and
        /// Max 200. Wherever it matches in the reply, it takes over from the TDR power list in
        /// DecodeReply and in both Populate methods.
        /// </summary>
        public static Regex s__ClassDPowerParser = new Regex(@"(?<ClassDPower>(?<Min>\d{3})-(?<Max>\d{3}))", s__RegexOptions);

        /// <summary>
        /// From "PV1.00" in the second sample this yields "1.00". The pattern admits only digits on
        /// either side of a single dot, so the captured value splits cleanly into numeric parts for
        /// CompareFirmwareVersion.
        /// </summary>
        public static Regex s__ProtocolversionParser = new Regex(@"PV(?<ProtocolVersion>[0-9]+\.[0-9]+)",
                                                                              s__RegexOptions);
        //This would have been better to handle sets of three (Max until the string has been consumed)
        //But as numbers and text is a problem because no commas, it is not possbile to capture on
        //Symbols alone current issue is if ACx is present, it is being captured in HRP if only one
        //wants to capture ACx for PR and Incline, the match does not work
        public static Regex s__ReleaseTypeParser = new Regex(@"RL;?(?<ReleaseType>STD|SCR|CCL|BURN)?",
                                                                           s__RegexOptions);
        /// <summary>
        /// Alternatives are tried left to right, so "HRP;INT" is taken whole before plain "HRP" can
        /// match. A token may carry a range and accuracy suffix such as "T-5;35;AC0.5" (minimum -5,
        /// maximum 35, accuracy 0.5); without the suffix, its groups are empty. The lookahead after
        /// "T" keeps fields such as "T120", "TR" and "TDR" from matching. T, INC, SV and HUM share
        /// the SensorMinimum, SensorMaximum and SensorAccuracy names, so GetSensorDataList reads
        /// them all the same way.
        /// </summary>
        public static Regex s__SensorParser = new Regex(@"(?<Sensor>HRP;INT)|(?<Sensor>ADOP)|((?<Sensor>HRP)((?<RollPitchMinimum>[-+]?\d+\.?\d*);(?<RollPitchMaximum>[-+]?\d+\.?\d*);AC(?<HeadingAccuracy>[0-9]+\.[0-9]+)\/(?<RollPitchAccuracy>[0-9]+\.[0-9]+))?)|
                                                                                                (?<Sensor>PR)((?<PressureMaximum>\d+)((;(?<PressureType>(SG)|(DQZ)))?;AC(?<PressureAccuracy>[0-9]+\.[0-9]+)))?|
                                                                                                ((?<Sensor>T(?!\w)|INC|SV)((?<SensorMinimum>[-+]?\d+\.?\d*);(?<SensorMaximum>[-+]?\d+\.?\d*);AC(?<SensorAccuracy>[0-9]+\.[0-9]+))?)|
                                                                                                ((?<Sensor>HUM)((?<SensorMinimum>[-+]?\d+\.?\d*);(?<SensorMaximum>[-+]?\d+\.?\d*);AC(?<SensorAccuracy>[0-9]+\.[0-9]+))?)",
                                                                           s__RegexOptions);
        #endregion

        /// <summary>
        /// Result of CompareFirmwareVersion, expressing the first argument relative to the second.
        /// </summary>
        private enum ComparisonResult
        {
            LessThan,
            GreaterThan,
            Equal
        }

        #region Members

        /// <summary>
        /// Written only when a remote reply is decoded without a beacon attached; the other paths
        /// never assign or clear it.
        /// </summary>
        private LPTBeaconProperties m_identifiedBeaconProperties;
        #endregion
        #region Constructors
        /// <summary>
        /// Caller picks the retry count and an overridden timeout, where -1 is the value passed
        /// when none is given. A call with only the first three arguments binds to the next
        /// constructor instead, because C# prefers an overload that needs no omitted optional
        /// parameters.
        /// </summary>
        public FS_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, int nRetries = 3, int nOverridenTimeout = -1)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined)
        {
            m_nRetries = nRetries;
            m_bCheckAddress = false;
            m_nOveriddnTimeout = nOverridenTimeout;
        }

        /// <summary>
        /// Fixed at three retries. It leaves the overridden timeout at whatever value the base
        /// class gives it; like the other constructors, it clears the address-check flag.
        /// </summary>
        public FS_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined)
        {
            m_nRetries = 3;
            m_bCheckAddress = false;
        }

        //Constructor to handle the REMOTE Event reply on first boot up after Battery Change
        public FS_Command(ITransceiver iTransceiver, bool bIsLocal, string sAddress)
            : base(iTransceiver, bIsLocal, sAddress, Frequency_Band.MF)
        {
            // Built from an address string with the MF band passed to the base class, and given a
            // single retry.
            m_nRetries = 1;
            m_bCheckAddress = false;

            //Disable the Db's TimedOut event
            OverrideTelemetryWait = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Holds the result of the no-beacon path in DecodeReply, so read it after DecodeReply has
        /// returned true. Because the other paths leave it untouched, it can still hold an earlier
        /// reply's values.
        /// </summary>
        public LPTBeaconProperties IdentifiedBeaconProperties
        {
            get
            {
                return m_identifiedBeaconProperties;
            }
        }

        #endregion

        #region Input
        protected override string GetCommandMnemonic()
        {
            // Base request text. CreateCommand hands it to the local and wake-up formatting before
            // it is sent.
            return "<FS:";
        }

        #endregion

        #region Methods

        #region Publish

        protected override void PublishCommandInformation()
        {
            // Announces the request with an empty payload string.
            PublishCommandEvent(DeviceEvents.FixedStatusSent, "");
        }


        #endregion

        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // The string is passed by reference so the base-class formatting can rewrite it in
            // place before it is returned.
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            return sCommand;
        }


        #region Output


        //<FSOK,ID
        //:00
        //,AA
        //,T120
        //,VLS19.6
        //,HD0.055
        //,MCC22.6
        //,MDC3.9
        //,E5
        //,F000
        //,U0368
        //,FL0008007000000000000000
        //,TR/57/71
        //,TDR;LMF;VA4;200;140
        //,PG-255
        //057E/3C9B]

        //<FSOK,ID
        //:00
        //,BM
        //,T120
        //,VLS19.0
        //,HD0.048
        //,MCC49.4
        //,MDC3.4
        //,E6
        //,F000
        //,U0B01,U000
        //,FL0008007000000000000000
        //,PV1.00
        //,TR/57/69
        //,TDR;LMF;SA5;200;140;200;140;200;140;200;140;200;140
        //,PG-255
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // Stays false on every path that cannot update settings. That covers a rejected reply,
            // current settings that are not LPT properties, missing transceiver settings, a null
            // transceiver and any exception, so callers can treat false as not handled.
            bool bReplyComplete = false;

            try
            {
                // The base-class decode must accept the reply first. Only then is the text checked
                // for "FS" and a good payload, and the FS-specific fields parsed.
                if (base.DecodeReply(sReply, TimeStamp))
                {
                    if (sReply.Contains("FS") && CheckReplyPayload(sReply) == PayloadContent.Ok)
                    {
                        // Remote commands carry a beacon's status; local ones describe the
                        // transceiver this command was sent through.
                        if (IsLocalCommand == false)
                        {
                            //Check Current Settings are Lpt Type.
                            if (Beacon != null)
                            {
                                // If the current settings are not LPT properties, the cast yields
                                // null. Nothing is then changed and the method returns false.
                                LPTBeaconProperties beaconProperties = Beacon.GetCurrentSettings() as LPTBeaconProperties;

                                if (beaconProperties != null)
                                {
                                    // Current settings are filled first because the desired
                                    // settings below copy the band, depth offset and channel bands
                                    // from them.
                                    PopulateBeaconProperties(sReply, ref beaconProperties, Beacon);

                                    LPTBeaconProperties theDBPs = Beacon.GetDesiredSettings() as LPTBeaconProperties;

                                    if (theDBPs != null)
                                    {
                                        #region Populate power list

                                        int nPowerLevelCount = 0;

                                        // A Class D range always produces five levels, so
                                        // nPowerLevelCount becomes 5. Otherwise the count is the
                                        // number of TDR values: two for "TDR;LMF;VA4;200;140" and
                                        // ten for the SA5 sample.
                                        if (s__ClassDPowerParser.IsMatch(sReply))
                                        {
                                            List<int> nClassDPowerLevel = GetClassDPowerLevel(sReply);
                                            nPowerLevelCount = nClassDPowerLevel.Count;
                                            ((IType4Properties)theDBPs).SetPowerLevelList(nClassDPowerLevel);
                                            ((IType4Properties)theDBPs).SetRangePowerLevelList(nClassDPowerLevel);
                                        }
                                        else
                                        {
                                            List<int> nTDRPowerLevel = GetPowerLevels(sReply);
                                            nPowerLevelCount = nTDRPowerLevel.Count;
                                            ((IType4Properties)theDBPs).SetRangePowerLevelList(nTDRPowerLevel);
                                            ((IType4Properties)theDBPs).SetPowerLevelList(nTDRPowerLevel);
                                        }
                                        #endregion

                                        #region Update Depth Sensor Offset
                                        // PopulateBeaconProperties has just set this offset from
                                        // the transducer type and beacon style, so the desired
                                        // copy follows the reported hardware.
                                        theDBPs.DepthSensorOffset = beaconProperties.DepthSensorOffset;

                                        #endregion

                                        #region Ensure the Beacon Properties have not be overriden because a user has updated the interrogate channel and not yet sent a "SetProperties" command.

                                        string sDbPropertiesErrorMsg = string.Empty;

                                        // Message and severity are overwritten by whichever
                                        // fallback branch runs below. They are then logged once
                                        // per channel block that could not be rebuilt.
                                        EventLogEntryType EventType = EventLogEntryType.Error;

                                        // When both address channels exist, the desired channel
                                        // keeps its own type and ID but is looked up again in the
                                        // band the beacon just reported. A band change in the
                                        // reply therefore carries over without losing the user's
                                        // chosen channel.
                                        if (theDBPs.Address != null && theDBPs.Address.ChannelInformation != null && beaconProperties.Address != null && beaconProperties.Address.ChannelInformation != null)
                                        {
                                            theDBPs.Address.ChannelInformation = FrequencyChart.GetChannelFromTypeAndAddress(theDBPs.Address.ChannelInformation.ChannelType, theDBPs.Address.ChannelInformation.ChannelID, beaconProperties.Address.ChannelInformation.Band);
                                        }
                                        else
                                        {
                                            // Fallback order for a missing address is current
                                            // settings first, then the beacon object. The desired
                                            // address is replaced by a new Beacon_Address built
                                            // from whichever one is found.
                                            if (theDBPs.Address == null || beaconProperties.Address == null)
                                            {

                                                if (beaconProperties.Address != null || Beacon.Address != null)
                                                {
                                                    Beacon_Address sAddress = beaconProperties.Address != null ? beaconProperties.Address : Beacon.Address;
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() reset beaconproperties Address, after either DesiredBp/bp Address was found to be null";
                                                    EventType = EventLogEntryType.Warning;

                                                    theDBPs.Address = new Beacon_Address(sAddress);
                                                }
                                                else
                                                {
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() unable to reset beaconproperties Address info's signal type, because bp/Beacon.Address is null";
                                                    EventType = EventLogEntryType.Error;
                                                }
                                            }
                                            else if (theDBPs.Address.ChannelInformation == null || beaconProperties.Address.ChannelInformation == null)
                                            {
                                                if (beaconProperties.Address.ChannelInformation != null || Beacon.Address.ChannelInformation != null)
                                                {
                                                    IChannel Channel = beaconProperties.Address.ChannelInformation != null? beaconProperties.Address.ChannelInformation : Beacon.Address.ChannelInformation;
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() reset beaconproperties Address ChannelInformation, after DesiredBp/bp Address ChannelInformation was found to be null";
                                                    EventType = EventLogEntryType.Warning;

                                                    theDBPs.Address.ChannelInformation = Channel;
                                                }
                                                else
                                                {
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() unable to reset beaconproperties Address ChannelInformation, because bp/Beacon.Address.ChannelInformation is null";
                                                    EventType = EventLogEntryType.Error;
                                                }
                                            }

                                            // Reached only when the rebuild above could not run.
                                            // It logs a warning when a fallback filled the gap and
                                            // an error when nothing could.
                                            WindowsEvent.Log(sDbPropertiesErrorMsg, EventType);
                                        }

                                        // Same rebuild for the interrogate channel. The band here
                                        // is taken from the current address channel rather than
                                        // from the current interrogate channel.
                                        if (theDBPs.InterrogateChannel != null && beaconProperties.InterrogateChannel != null)
                                        {
                                            theDBPs.InterrogateChannel = FrequencyChart.GetChannelFromTypeAndAddress(theDBPs.InterrogateChannel.ChannelType, theDBPs.InterrogateChannel.ChannelID, beaconProperties.Address.ChannelInformation.Band);
                                        }
                                        else
                                        {
                                            // A missing desired interrogate channel is copied from
                                            // current settings or the beacon. When only the
                                            // current one is missing, the beacon's channel just
                                            // decides which message is logged.
                                            if (theDBPs.InterrogateChannel == null)
                                            {

                                                if (beaconProperties.InterrogateChannel != null || Beacon.InterrogateChannel != null)
                                                {
                                                    IChannel Channel = beaconProperties.InterrogateChannel != null ? beaconProperties.InterrogateChannel : Beacon.InterrogateChannel;
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() reset beaconproperties InterrogateChannel, after either DesiredBp/bp InterrogateChannel was found to be null";
                                                    EventType = EventLogEntryType.Warning;
                                                    theDBPs.InterrogateChannel = Channel;
                                                }
                                                else
                                                {
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() unable to reset beaconproperties InterrogateChannel, after bp/Beacon.InterrogateChannel was found to be null";
                                                    EventType = EventLogEntryType.Error;
                                                }
                                            }
                                            else if (Beacon.InterrogateChannel != null)
                                            {
                                                sDbPropertiesErrorMsg = "FS_Command.DecodeReply() reset beaconproperties InterrogateChannel SignalType, using Beacon InterrogateChannel SignalType when bp was found to be null";
                                                EventType = EventLogEntryType.Error;
                                            }
                                            else
                                            {
                                                sDbPropertiesErrorMsg = "FS_Command.DecodeReply() unable to reset beaconproperties InterrogateChannel SignalType, with bp/Beacon.InterrogateChannel being null";
                                                EventType = EventLogEntryType.Error;
                                            }

                                            WindowsEvent.Log(sDbPropertiesErrorMsg, EventType);
                                        }

                                        // The reply channel follows the same pattern, but takes
                                        // the band from the current reply channel itself.
                                        if (theDBPs.ReplyChannel != null && beaconProperties.ReplyChannel != null)
                                        {
                                            theDBPs.ReplyChannel = FrequencyChart.GetChannelFromTypeAndAddress(theDBPs.ReplyChannel.ChannelType, theDBPs.ReplyChannel.ChannelID, beaconProperties.ReplyChannel.Band);
                                        }
                                        else
                                        {
                                            if (theDBPs.ReplyChannel == null)
                                            {
                                                if (beaconProperties.ReplyChannel != null || Beacon.ReplyChannel != null)
                                                {
                                                    IChannel Channel = beaconProperties.ReplyChannel != null ? beaconProperties.ReplyChannel : Beacon.ReplyChannel;
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() reset beaconproperties ReplyChannel, after DesiredBp ReplyChannel was found to be null";
                                                    EventType = EventLogEntryType.Warning;
                                                    theDBPs.ReplyChannel = Channel;
                                                }
                                                else
                                                {
                                                    sDbPropertiesErrorMsg = "FS_Command.DecodeReply() unable to reset beaconproperties ReplyChannel, after bp/Beacon.ReplyChannel was found to be null";
                                                    EventType = EventLogEntryType.Error;
                                                }
                                            }
                                            else if (Beacon.ReplyChannel != null)
                                            {
                                                sDbPropertiesErrorMsg = "FS_Command.DecodeReply() reset beaconproperties ReplyChannel SignalType, using Beacon ReplyChannel SignalType when bp was found to be null";
                                                EventType = EventLogEntryType.Warning;
                                                theDBPs.ReplyChannel = Beacon.ReplyChannel;
                                            }
                                            else
                                            {
                                                sDbPropertiesErrorMsg = "FS_Command.DecodeReply() unable to reset beaconproperties ReplyChannel SignalType, with bp/Beacon.ReplyChannel being null";
                                                EventType = EventLogEntryType.Error;
                                            }

                                            WindowsEvent.Log(sDbPropertiesErrorMsg, EventType);
                                        }

                                         // Copied after the channel work so the desired band
                                         // matches the reply even when no channel could be
                                         // rebuilt.
                                         theDBPs.FrequencyBand = beaconProperties.FrequencyBand;
                                        #endregion

                                        #region Determine whether If the Beacon is an Iwand 6G, If AvTrak and if can be upgraded to iSPTHP.

                                        // A beacon flagged IsAvTrak6 that reports more than three
                                        // power levels is reclassified as the HP variant in both
                                        // current and desired settings. Any Class D range meets
                                        // this test, since it always yields five levels.
                                        if (beaconProperties.IsAvTrak6 && (nPowerLevelCount > 3))
                                        {
                                            beaconProperties.IsAvTrak6 = false;
                                            beaconProperties.IsAvTrak6HP = true;
                                            theDBPs.IsAvTrak6 = false;
                                            theDBPs.IsAvTrak6HP = true;
                                        }
                                        #endregion
                                    }

                                    #region Update the observables
                                    // Observable types from every reported sensor are merged
                                    // without duplicates and then added to the device. The depth
                                    // observable is removed first when no sensor offers it, so a
                                    // beacon whose reply lacks a depth-capable sensor stops
                                    // exposing depth.
                                    HashSet<Type> observables = new HashSet<Type>();
                                    bool hasDepthObservable = false;

                                    if (beaconProperties.Sensors != null)
                                    {
                                        foreach (SensorData theSensorData in beaconProperties.Sensors)
                                        {
                                            if (theSensorData.Observables != null)
                                            {
                                                observables.UnionWith(theSensorData.Observables);

                                                if (theSensorData.Observables.Contains(typeof(IDepthObs)))
                                                {
                                                    hasDepthObservable = true;
                                                }
                                            }
                                        }
                                    }

                                    // The cast requires the beacon to derive from Device_Base. Any
                                    // other implementation throws here; the catch below logs it
                                    // and the method returns false after current settings were
                                    // already updated.
                                    if (!hasDepthObservable)
                                    {
                                        ((Device_Base)Beacon).RemoveDeviceObservables(typeof(IDepthObs));
                                    }

                                    ((Device_Base)Beacon).AddDeviceObservables(observables);

                                    #endregion

                                    bReplyComplete = true;
                                }
                            }
                            else //No beacon means no idea of bt type
                            {
                                // With no beacon attached, a default LPT object keyed by the
                                // reply's UID is created and filled. Passing the null Beacon makes
                                // PopulateBeaconProperties also build the address from the reply.
                                m_identifiedBeaconProperties = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(GetDeviceUID());

                                PopulateBeaconProperties(sReply, ref m_identifiedBeaconProperties, Beacon);

                                bReplyComplete = true;
                            }
                        }
                        else if(Transceiver != null)
                        {
                            // Local path: the transceiver's current settings object is filled in
                            // place, then its desired settings are aligned to it.
                            TransceiverProperties CurrentTpsToUpdate = Transceiver.GetCurrentSettings();

                            if (CurrentTpsToUpdate != null)
                            {
                                PopulateTransceiverProperties(sReply, ref CurrentTpsToUpdate);

                                TransceiverProperties DesiredTpsToUpdate = Transceiver.GetDesiredSettings();

                                if (DesiredTpsToUpdate != null)
                                {
                                    // MRT transceivers take their desired power list from the TDR
                                    // field; others take it from the Class D range. When the reply
                                    // has no range, GetClassDPowerLevel returns an empty list.
                                    if (Transceiver.GetCurrentSettings().IsMRT())
                                    {
                                        ((IType4Properties)DesiredTpsToUpdate).SetRangePowerLevelList(GetPowerLevels(sReply));
                                        ((IType4Properties)DesiredTpsToUpdate).SetPowerLevelList(GetPowerLevels(sReply));
                                    }
                                    else
                                    {
                                        List<int> nTransceiversPowerLevels = GetClassDPowerLevel(sReply);

                                        ((IType4Properties)DesiredTpsToUpdate).SetRangePowerLevelList(nTransceiversPowerLevels);
                                        ((IType4Properties)DesiredTpsToUpdate).SetPowerLevelList(nTransceiversPowerLevels);
                                    }

                                    // Desired band is copied from the current settings, which
                                    // PopulateTransceiverProperties just set when a TDR field was
                                    // present.
                                    DesiredTpsToUpdate.FrequencyBand = CurrentTpsToUpdate.FrequencyBand;
                                }

                                // Runs on every local reply that reaches this point, so the
                                // mismatch alarm is set or cleared each time rather than only when
                                // the version changes.
                                CheckFirmwareVersion(CurrentTpsToUpdate, Transceiver);

                                bReplyComplete = true;
                            }
                        }
                        else
                        {
                            //Should never have a Null Transceiver Set. As a safeguard against a crash, put it here.
                            string sErrorMsg = "FS_Command.DecodeReply() reset transceiverproperties settings cannot be updated with null Transceiver";

                            EventLogEntryType EvntType = EventLogEntryType.Warning;

                            WindowsEvent.Log(sErrorMsg, EvntType);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during parsing or updating is logged and the method returns false.
                // Settings changed before the exception keep their new values.
                WindowsEvent.Log(ex);
            }

            return bReplyComplete;
        }
        #endregion

        #region Static Methods


        /// <summary>
        /// Raises the mismatch alarm, naming "Transceiver" and the required version, when the
        /// reported version is older than required, except for the two excluded transceiver types.
        /// Those types, and any transceiver whose version is null or empty (which compares Equal),
        /// get the alarm cleared.
        /// </summary>
        public static void CheckFirmwareVersion(TransceiverProperties tp, ITransceiver Transceiver)
        {
            if (CompareFirmwareVersion(tp.ProtocolVersion, m_sHPTProtocolVersionRequired) == ComparisonResult.LessThan && !(Transceiver is RovNav6) && !(Transceiver is iWAND))
            {
                Transceiver.PublishAlarm(DeviceAlarms.HptProtocolMismatch, DeviceAlarmState.Set, new List<string> { "Transceiver", m_sHPTProtocolVersionRequired});
            }
            else
            {
                Transceiver.PublishAlarm(DeviceAlarms.HptProtocolMismatch, DeviceAlarmState.Cleared);
            }
        }
        #endregion

        #region Utility Functions

        public override string ToString()
        {
            // Progress text describing the action this command performs.
            return string.Format("getting fixed status");
        }

        #region - Populate Data from Response -
        /// <summary>
        /// Each field is written only when its pattern matches, so values missing from the reply
        /// keep their previous content. HeadSize, ArrayType and NumberofElements are the exception:
        /// they are always overwritten, falling back to 0 or None.
        /// </summary>
        public static void PopulateTransceiverProperties(string sReply, ref TransceiverProperties properties)
        {

            if (s__AddressParser.IsMatch(sReply))
            {
                // The address pattern belongs to the base class; Convert.ToInt32 turns the
                // captured text into the numeric address.
                properties.Address = Convert.ToInt32(s__AddressParser.Match(sReply).Groups["Address"].Value);  
            }
        if (s__TrcvUIDParser.IsMatch(sReply))
        {
            properties.TransceiverID = s__TrcvUIDParser.Match(sReply).Groups["UID"].Value; 
        }

        if (s__FunctionalityParser.IsMatch(sReply))
        {
            // The old list is emptied before the new one replaces it, so any code still holding
            // the old list sees it empty.
            properties.Functionality.Clear();

            properties.Functionality = GetFunctionalityList(s__FunctionalityParser.Match(sReply).Groups["FuntionalityLevel"].Value);
        }

        if (s__FirmwareVersionParser.IsMatch(sReply))
        {
            properties.FirmwareVersion = s__FirmwareVersionParser.Match(sReply).Groups["FirmwareVersion"].Value;
        }

        if (s__ProtocolversionParser.IsMatch(sReply))
        {
            properties.ProtocolVersion = s__ProtocolversionParser.Match(sReply).Groups["ProtocolVersion"].Value; // string - assign directly
        }

        if (s__TdcrInfromationParser.IsMatch(sReply))
        {
            // Band and power levels both come from the first TDR field in the reply.
            properties.FrequencyBand = GetFrequencyBand(sReply);
            ((IType4Properties)properties).SetRangePowerLevelList(GetPowerLevels(sReply));

            ((IType4Properties)properties).SetPowerLevelList(GetPowerLevels(sReply));
        }

        if (s__SensorParser.IsMatch(sReply))
        {
            properties.Sensors = GetSensorDataList(sReply);
        }

        // Runs after the TDR block, so a Class D range replaces TDR power levels when a reply
        // contains both.
        if (s__ClassDPowerParser.IsMatch(sReply))
        {
            ((IType4Properties)properties).SetPowerLevelList(GetClassDPowerLevel(sReply));
            ((IType4Properties)properties).SetRangePowerLevelList(GetClassDPowerLevel(sReply));
        }

        // These three helpers search the whole reply text, not just the TDR field.
        properties.HeadSize = GetHeadSize(sReply); // double - assign directly
        // GetTransducerType receives the whole reply here, so the first of its tokens found
        // anywhere in the text decides the type.
        properties.ArrayType = GetTransducerType(sReply); // TransducerType - assign directly
        properties.NumberofElements = GetNumberOfElements(sReply); // int - assign directly

    }

    /// <summary>
    /// Fills an LPT beacon object from the reply and leaves a null object untouched. A null iBeacon
    /// marks an identification call: the address is then built from the reply, and untyped release
    /// entries are read without consulting telemetry settings.
    /// </summary>
    public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties, IBeacon iBeacon = null)
    {
        //If properties is null, we cannot populate it hence this null check
        if (properties!=null)
        {
         
        if (s__BeaconUIDParser.IsMatch(sReply))
        {
            properties.BeaconID = s__BeaconUIDParser.Match(sReply).Groups["UID"].Value;
        }

   
        //Beacon Style is set by the constructor for each LPT Beacon
        if (s__TdcrInfromationParser.IsMatch(sReply))
        {
            properties.FrequencyBand = GetFrequencyBand(sReply);
            // Only the TDR array token is passed here, so other fields in the reply cannot
            // influence the transducer type.
            properties.TransducerType = GetTransducerType(s__TdcrInfromationParser.Match(sReply).Groups["AcousticSensor"].Value);
            // Offsets change only for TransponderLPT-style beacons that are not
            // GyroCompatt6Properties. Omni and Directional transducers get their standard offsets,
            // WMT beacons get zero, and any other transducer type keeps its previous offset.
            if (!(properties is GyroCompatt6Properties) && properties.BeaconStyle == BeaconStyle.Standard)//GyroCampatt6's depth sensor offset is not dependant on transducer type.
            {
                //Set Default Depth sensor offsets otherwise the tpose will use incorrect beacon depth sensor offsets
                if (!properties.IsWMT)
                {
                        if (properties.TransducerType == TransducerType.Omni)
                            properties.DepthSensorOffset = BeaconDepthSensorOffsets.XPTStandardOmniDepthSensorOffset_METERS;
                        else if (properties.TransducerType == TransducerType.Directional)
                            properties.DepthSensorOffset = BeaconDepthSensorOffsets.XPTStandardDirectionalDepthSensorOffset_METERS;
                }
                else //WMt has no pressure sensor (and hence no offset) due to being externally powered. 
                {
                    properties.DepthSensorOffset = BeaconDepthSensorOffsets.ZeroDepthSensorOffset_METERS;
                }
            }


                ((IType4Properties)properties).SetRangePowerLevelList(GetPowerLevels(sReply));
                ((IType4Properties)properties).SetPowerLevelList(GetPowerLevels(sReply));
            }

        if (s__FunctionalityParser.IsMatch(sReply))
        {
            properties.Functionality = GetFunctionalityList(s__FunctionalityParser.Match(sReply).Groups["FuntionalityLevel"].Value);
            // An empty functionality list counts as transceiver-capable. Base channels are
            // therefore derived from the address only when FL is present, decodes to at least one
            // flag and lacks Trcv1 (bit 4). For example, "0008" sets only bit 3, so the channels
            // are derived.
            bool bHasTransceiverFunctionality = (properties.Functionality.Count == 0) || properties.Functionality.Contains(Functionality.Transceiver);

                if (s__AddressParser.IsMatch(sReply))
                {
                    int nAddress = Convert.ToInt32(s__AddressParser.Match(sReply).Groups["Address"].Value);

                    if (!bHasTransceiverFunctionality)
                    {
                        // Uses the FrequencyBand set by the TDR block above, so that block must
                        // run first; without a TDR field the band is whatever the object already
                        // held. The reply channel is derived from this interrogate channel and the
                        // same address.
                        properties.BaseInterrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(nAddress, properties.FrequencyBand);
                        properties.BaseReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(properties.BaseInterrogateChannel, nAddress);
                    }



                }
        }

        if (s__FirmwareVersionParser.IsMatch(sReply))
        {
            properties.FirmwareVersion = s__FirmwareVersionParser.Match(sReply).Groups["FirmwareVersion"].Value;
        }
        if (s__ProtocolversionParser.IsMatch(sReply))
        {
            properties.ProtocolVersion = s__ProtocolversionParser.Match(sReply).Groups["ProtocolVersion"].Value; // string - assign directly
        }

        //If being invoked from an Add Transceiver THEN there is no beacon, so no action required BUT for an Add Beacon there is a Beacon and hence need to check settings
        if (s__AddressParser.IsMatch(sReply) && iBeacon == null)
        {
            // Reached only for identification calls. The address gets the default wideband signal
            // type for its number and the band taken from TDR earlier in this method.
            int nAddress = Convert.ToInt32(s__AddressParser.Match(sReply).Groups["Address"].Value);

            SignalType sSignaltype = AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(nAddress);

            properties.Address = new Beacon_Address(nAddress, sSignaltype, properties.FrequencyBand);
        }

        if (s__SensorParser.IsMatch(sReply))
        {
            // The sensor list is replaced as a whole, so sensors absent from this reply are
            // dropped.
            properties.Sensors = GetSensorDataList(sReply);
        }

        // Every "RL" in the reply yields one match. The ReleaseType group is empty when no known
        // code follows, and that maps to None.
        MatchCollection releaseMatches = s__ReleaseTypeParser.Matches(sReply);

        if (releaseMatches.Count > 0)
        {
            // Accumulates release flags across all matches and is then stored as ReleaseFitted.
            ReleaseType bIsInfoSignal = ReleaseType.None;

            foreach (Match releaseMatch in releaseMatches)
            {
                ReleaseType isReleaseType = GetReleaseTypeFromString(releaseMatch.Groups["ReleaseType"].Value);
                // An untyped release on a beacon set to report release status only is treated as
                // Standard. It ends the loop and replaces any flags already gathered.
                if (isReleaseType == ReleaseType.None && iBeacon != null)//null handling when trancvr
                {
                    if (iBeacon.GetCurrentSettings().TransmitTelemetrySpeed == Transmit_Telemetry.ReleaseStatusInformationOnly)
                    {
                        bIsInfoSignal = ReleaseType.Standard;
                        break; //if true, break out of loop because we have all the information.
                    }
                }


                //Shift the release list by 4, then bitwise operator with the new Enum bit. Any older releases will be shifted by 4, allowing for 
                //parsing of two lists
                if (bIsInfoSignal.HasFlag(isReleaseType))
                {
                    // A type already present is added again shifted four bits up, marking a second
                    // release of that type. Two "RL;STD" entries give Standard plus Standard
                    // shifted by four. HasFlag(None) is always true and None shifted stays zero,
                    // so untyped entries add nothing.
                    int nReleaseTypeInt = (int)isReleaseType << (int)4; // Shift operator is quicker at doing <<4 than multiplying by 16
                    bIsInfoSignal = bIsInfoSignal | (ReleaseType)nReleaseTypeInt; ;
                }
                else
                {
                    bIsInfoSignal = bIsInfoSignal | isReleaseType;
                }
            }

            properties.ReleaseFitted = bIsInfoSignal;

        }
        else
        {
            // With no "RL" entry, any earlier release setting on the object is reset.
            properties.ReleaseFitted = ReleaseType.None;
        }


        //This is needed for 6G telemetry retrieve batch testing
        if (s__ClassDPowerParser.IsMatch(sReply))
        {
            ((IType4Properties)properties).SetPowerLevelList(GetClassDPowerLevel(sReply));
            ((IType4Properties)properties).SetRangePowerLevelList(GetClassDPowerLevel(sReply));
        }


        // Derived from the whole reply by the conversion helper. It runs last and only depends on
        // sReply, so the fields set above do not affect it.
        properties.BeaconTypeString = _6GAssetConversion.GetBeaconTypeFrom6GCommandReplies(sReply);


    }

}




        #endregion


        #region comparison

        /// <summary>
        /// Compares versions part by part as integers. Null or empty input on either side returns
        /// Equal. The shorter list is padded with zeros, so "1.1" equals "1.1.0". For "1.00"
        /// against "1.10" the parts are [1,0] and [1,10]; the second part decides, giving LessThan.
        /// </summary>
        private static ComparisonResult CompareFirmwareVersion(string sVersionA, string sVersionB)
        {
            ComparisonResult eComparisonResult = ComparisonResult.Equal;

            if (string.IsNullOrEmpty(sVersionA) || string.IsNullOrEmpty(sVersionB))
            {

                return eComparisonResult;
            }

            List<int> listA = sVersionA.Split('.').Select(int.Parse).ToList();
            List<int> listB = sVersionB.Split('.').Select(int.Parse).ToList();

            // Padding both lists to the same length lets the loop index both without a bounds
            // check.
            while (listA.Count < listB.Count)
            {
                listA.Add(0);
            }

            while (listB.Count < listA.Count)
            {
                listB.Add(0);
            }

            // The first unequal part decides the result and stops the loop; if every part matches,
            // the result stays Equal.
            for (int i = 0; i < listA.Count; i++)
            {

                if (listA[i] > listB[i])
                {
                    eComparisonResult = ComparisonResult.GreaterThan;
                    break;
                }
                else
                {
                    if (listB[i] > listA[i])
                    {
                        eComparisonResult = ComparisonResult.LessThan;
                        break;
                    }
                }
            }

            return eComparisonResult;
        }

        #endregion
        #region Convert

        /// <summary>
        /// Maps the release codes captured by the release pattern; an empty or unrecognised code
        /// gives None.
        /// </summary>
        private static ReleaseType GetReleaseTypeFromString(string sReleaseType)
        {
            ReleaseType releaseType = ReleaseType.None;

            if (!string.IsNullOrEmpty(sReleaseType))
            {
                if (sReleaseType == "STD")
                {
                    releaseType = ReleaseType.Standard;
                }
                else if (sReleaseType == "SCR")
                {
                    releaseType = ReleaseType.Screw;
                }
                else if (sReleaseType == "BURN")
                {
                    releaseType = ReleaseType.Burn;
                }
                else if (sReleaseType == "CCL")
                {
                    releaseType = ReleaseType.ContactClose;
                }
            }

            return releaseType;
        }

        /// <summary>
        /// Reads hex pairs from the right end, so byte 0 holds the least significant pair and
        /// BitArray index 0 is the lowest bit of the hex number. "0008" gives {0x08, 0x00}. An odd
        /// length is padded on the left, so "ABC" becomes "0ABC" and gives {0xBC, 0x0A}.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {

            if (hex.Length % 2 == 1)
            {
                hex = "0" + hex;
            }

            byte[] arr = new byte[hex.Length >> 1];

            for (int i = 0; i < hex.Length; i += 2)
            {
                // For i = 0 the substring starts two characters from the end; each step of 2 moves
                // one pair further left and one byte further up the array.
                arr[i >> 1] = Convert.ToByte(hex.Substring(hex.Length - 2 - (i), 2), 16);
            }

            return arr;

        }


        #endregion

        #region Get

        /// <summary>
        /// Converts a captured sensor token to its type. "HRP;INT" contains "HRP", so it maps to
        /// heading, roll and pitch like plain "HRP"; any other text gives None.
        /// </summary>
        private static SensorType GetSensorTypeFromString(string sSensor)
        {
            SensorType sensorType = SensorType.Unknown;

            if (!string.IsNullOrEmpty(sSensor))
            {
                if (sSensor == "T")
                {
                    sensorType = SensorType.Temperature;
                }
                else if (sSensor == "PR")
                {
                    sensorType = SensorType.Pressure;
                }
                else if (sSensor == "INC")
                {
                    sensorType = SensorType.RollPitch;
                }
                else if (sSensor == "SV")
                {
                    sensorType = SensorType.SoundVelocity;
                }
                else if (sSensor.Contains("HRP"))
                {
                    sensorType = SensorType.HeadingRollPitch;
                }
                else if (sSensor == "ADOP")
                {
                    sensorType = SensorType.Altimeter;
                }
                else if (sSensor == "HUM")
                {
                    sensorType = SensorType.Humidity;
                }
            }

            return sensorType;
        }

        /// <summary>
        /// Uses the first TDR match. For "TDR;LMF;VA4;200;140" the groups are Band "LMF",
        /// AcousticSensor "VA4" and power captures 200 and 140. The sensor alternation tries "DIR"
        /// before "DIR_TI", then backtracks when digits do not follow. The result is None only when
        /// the reply has no TDR field.
        /// </summary>
        private static Frequency_Band GetFrequencyBand(string sReply)
        {
             Frequency_Band Band = Frequency_Band.Unknown;

            if (s__TdcrInfromationParser.IsMatch(sReply))
            {
                Match mFind = s__TdcrInfromationParser.Match(sReply);
                string sFindBand = mFind.Groups["Band"].Value;
                string sArrayType = mFind.Groups["AcousticSensor"].Value;

                if (sFindBand.Equals("MF"))
                {
                    Band = Frequency_Band.MF;
                }
                else if (sFindBand.Equals("LMF"))
                {
                    Band = Frequency_Band.LMF;
                }
                else if (sFindBand.Equals("HMF"))
                {
                    Band = Frequency_Band.HMF;
                }
                else if (sFindBand.Equals("HF"))
                {
                    Band = Frequency_Band.HF;
                }
            }

            return Band;
        }

        /// <summary>
        /// Adds one entry per sensor match, in reply order. A match whose type has no case in the
        /// switch adds nothing.
        /// </summary>
        public static List<SensorData> GetSensorDataList(string sReply)
        {
            List<SensorData> SensorList = new List<SensorData>();

            MatchCollection sensorData = s__SensorParser.Matches(sReply);

            foreach (Match sensorDatum in sensorData)
            {
                string sSensor = sensorDatum.Groups["Sensor"].Value;
                SensorType sensorType = GetSensorTypeFromString(sSensor);

                        switch (sensorType)
                {
                    // Altimeter tokens carry no range, so only the type is stored.
                    case SensorType.Altimeter:
                        {
                                 SensorList.Add(new SensorData(sensorType));
                                break;
                        }
                    // Inclination, sound velocity and temperature all read the shared
                    // SensorMinimum, SensorMaximum and SensorAccuracy groups filled by the T, INC
                    // and SV alternatives.
                    case SensorType.RollPitch:
                        {
                                double dMin = 0.0;
                                double dMax = 180.0;
                                double dAccuracy = 0.1;
                                double.TryParse(sensorDatum.Groups["SensorMinimum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMin);
                                double.TryParse(sensorDatum.Groups["SensorMaximum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMax);
                                double.TryParse(sensorDatum.Groups["SensorAccuracy"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dAccuracy);

                                SensorList.Add(new SensorData(sensorType, dMin, dMax, dAccuracy));

                                break;
                        }
                    case SensorType.SoundVelocity:
                        {
                                double dMin = 0.0;
                                double dMax = 180.0;
                                double dAccuracy = 0.1;
                                double.TryParse(sensorDatum.Groups["SensorMinimum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMin);
                                double.TryParse(sensorDatum.Groups["SensorMaximum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMax);
                                double.TryParse(sensorDatum.Groups["SensorAccuracy"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dAccuracy);

                                SensorList.Add(new SensorData(sensorType, dMin, dMax, dAccuracy));

                                break;
                        }
                    case SensorType.Temperature:
                            {
                                double dMin = 0.0;
                                double dMax = 180.0;
                                double dAccuracy = 0.1;
                                double.TryParse(sensorDatum.Groups["SensorMinimum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMin);
                                double.TryParse(sensorDatum.Groups["SensorMaximum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMax);
                                double.TryParse(sensorDatum.Groups["SensorAccuracy"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dAccuracy);

                                SensorList.Add(new SensorData(sensorType, dMin, dMax, dAccuracy));

                                break;
                        }
                    // The reply gives maximum and accuracy in absolute bar. Both values, and a
                    // minimum of zero bar, pass through Converters to depth before being stored,
                    // so the pressure sensor's range is held as depth.
                    case SensorType.Pressure:
                        {
                                double dMin = Converters.ConvertPressureToDepth(0.0, Converters.PressureUnit.Bar,true);
                                double dMax = 10000.0;
                                double dAccuracy = 0.1;
                                double.TryParse(sensorDatum.Groups["PressureMaximum"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dMax);
                                double.TryParse(sensorDatum.Groups["PressureAccuracy"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dAccuracy);
                                dMax = Converters.ConvertPressureToDepth(dMax, Converters.PressureUnit.Bar, true);
                                dAccuracy = Converters.ConvertPressureToDepth(dAccuracy, Converters.PressureUnit.Bar, true);
                                string sPressureType = sensorDatum.Groups["PressureType"].Value;

                                SensorList.Add(new SensorData(sensorType, dMin, dMax, dAccuracy));

                                break;
                        }
                    case SensorType.HeadingRollPitch:
                        {
                                // These defaults apply when the token has no suffix, as for
                                // "HRP;INT". Each value is replaced only when its group captured
                                // text.
                                double dRollPitchMinimum = 0.01;
                                double dRollPitchMaximum = 0.01;
                                double dRollPitchAccuracy = 0.01;
                                double dHeadingAccuracy = 0.01;

                                //These are directly taken from the parser as these are from an LPT Standards' point of view and hence cannot use the helper values as these are only applicable to the RR type sensors.
                                if (!string.IsNullOrEmpty(sensorDatum.Groups["RollPitchMinimum"].Value))
                                {
                                    dRollPitchMinimum = Convert.ToDouble(sensorDatum.Groups["RollPitchMinimum"].Value);
                                }
                                if (!string.IsNullOrEmpty(sensorDatum.Groups["RollPitchMaximum"].Value))
                                {
                                    dRollPitchMaximum = Convert.ToDouble(sensorDatum.Groups["RollPitchMaximum"].Value);
                                }
                                if (!string.IsNullOrEmpty(sensorDatum.Groups["RollPitchAccuracy"].Value))                               
                                {
                                    dRollPitchAccuracy = Convert.ToDouble(sensorDatum.Groups["RollPitchAccuracy"].Value);
                                }

                                if (!string.IsNullOrEmpty(sensorDatum.Groups["HeadingAccuracy"].Value))
                                {
                                    dHeadingAccuracy = Convert.ToDouble(sensorDatum.Groups["HeadingAccuracy"].Value);
                                }

                                SensorList.Add(new SensorData(sensorType, dRollPitchMinimum, dRollPitchMaximum, dRollPitchAccuracy, dHeadingAccuracy));

                                break;
                        }
                }
            }

            return  SensorList;
        }

        /// <summary>
        /// Builds five power levels from a Class D range, in this order: maximum, three
        /// intermediate values, minimum. The list is empty when the reply holds no range.
        /// </summary>
        private static List<int> GetClassDPowerLevel(string sReply)
        {
            List<int> nPowerValuesList = new List<int>();

            if (s__ClassDPowerParser.IsMatch(sReply) && s__ClassDPowerParser.IsMatch(sReply))
            {
                int nMin = Convert.ToInt32(s__ClassDPowerParser.Match(sReply).Groups["Min"].Value);
                int nMax = Convert.ToInt32(s__ClassDPowerParser.Match(sReply).Groups["Max"].Value);

                double dDifference = (nMax - nMin) / 5.0;

                //ClassD isn't just Max, min and 3 intervals in between as it is power controlled. Hence have to build our own array.
                int nMaxPowerLevel = nMax;

                nPowerValuesList.Add(nMaxPowerLevel);

                for (int i = 3; i > 0; i--)
                {
                    // Each middle value is the minimum plus difference×i, rounded to the nearest
                    // multiple of 3 with halves going up. For "120-200" the difference is 16; i=3
                    // gives 120+3·floor(49.5/3)=168, i=2 gives 153, i=1 gives 135. The full list
                    // is 200, 168, 153, 135, 120.
                    int nClassDPower = (int)(nMin + 3 * Math.Floor(((dDifference * i) + 1.5) / 3));

                    nPowerValuesList.Add(nClassDPower);
                }

                nPowerValuesList.Add(nMin);
            }


            return nPowerValuesList;
        }

        /// <summary>
        /// Each repetition of the PowerLevels group leaves one capture, such as "200;" or "140", so
        /// the trailing semicolon is cut before parsing. Without a TDR match the capture collection
        /// is empty and so is the list; the SA5 sample yields ten values.
        /// </summary>
        private static List<int> GetPowerLevels(string sReply)
        {
            List<int> nPowerValuesList = new List<int>();

            Match mFind = s__TdcrInfromationParser.Match(sReply);

            foreach (Capture capPower in mFind.Groups["PowerLevels"].Captures)
            {
                string sPower = capPower.Value;

                if(sPower.Contains(";"))
                {
                    sPower = sPower.Remove(sPower.IndexOf(';', 0));
                }

                nPowerValuesList.Add(Convert.ToInt32(sPower));
            }

            return nPowerValuesList;
        }

        /// <summary>
        /// Checks run in order and the first substring found decides. Planar "PA" tokens count as
        /// directional and "VA" tokens as volumetric; a string matching none gives None.
        /// </summary>
        private static TransducerType GetTransducerType(string sReply)
        {
            TransducerType eTransducerType = TransducerType.Unknown;

            if (sReply.Contains("OMNI"))
            {
                eTransducerType = TransducerType.Omni;
            }
            else if (sReply.Contains("DIR_TI"))
            {
                eTransducerType = TransducerType.TiDirectional;
            }
            else if (sReply.Contains("DIR"))
            {
                eTransducerType = TransducerType.Directional;
            }
            else if (sReply.Contains("PA"))
            {
                eTransducerType = TransducerType.Directional;
            }
            else if (sReply.Contains("VA"))
            {
                eTransducerType = TransducerType.Volumetric;
            }

            return eTransducerType;
        }

        /// <summary>
        /// The first token found decides. "VLA5", "PA5" and "SA5" give 5, "PA7" and "PA75" both
        /// give 7, and 0 is returned when no array token appears.
        /// </summary>
        private static int GetNumberOfElements(string sReply)
        {
            int nNumberOfElements = 0;

            if (sReply.Contains(s__Volumetric4ElementArray))
            {
                nNumberOfElements = 5;
            }
            else if (sReply.Contains(s__Volumetric5ElementArray))
            {
                nNumberOfElements = 5;
            }
            else if (sReply.Contains(s__5ElementPlanarArray) || sReply.Contains(s__5ElementVerticalLineArray) || sReply.Contains(s__Small5ElementArray))
            {
                nNumberOfElements = 5;
            }
            else if (sReply.Contains(s__7ElementPlanarArray))
            {
                nNumberOfElements = 7;
            }
            else if (sReply.Contains(s__75ElementPlanarArray))
            {
                nNumberOfElements = 7;
            }
            else if (sReply.Contains(s__10ElementPlanarArray))
            {
                nNumberOfElements = 10;
            }
            else if (sReply.Contains(s__13ElementPlanarArray))
            {
                nNumberOfElements = 13;
            }

            return nNumberOfElements;
        }

        /// <summary>
        /// "PA75" also contains "PA7", so the PA7 test excludes it explicitly to let the PA75
        /// branch be reached; 0 is returned when no array token appears.
        /// </summary>
        private static double GetHeadSize(string sReply)
        {
            double dHeadSize = 0;

            if (sReply.Contains(s__5ElementPlanarArray) || sReply.Contains(s__5ElementVerticalLineArray))
            {
                dHeadSize = 0.0555;
            }
            else if (sReply.Contains(s__Small5ElementArray))
            {
                dHeadSize = 0.048;
            }
            else if (sReply.Contains(s__7ElementPlanarArray) && !sReply.Contains(s__75ElementPlanarArray))
            {
                dHeadSize = 0.092;
            }
            else if (sReply.Contains(s__75ElementPlanarArray))
            {
                dHeadSize = 0.082;
            }
            else if (sReply.Contains(s__10ElementPlanarArray))
            {
                dHeadSize = 0.11;
            }
            else if (sReply.Contains(s__13ElementPlanarArray))
            {
                dHeadSize = 0.163;
            }
            else if (sReply.Contains(s__Volumetric4ElementArray))
            {
                dHeadSize = 0.0125;
            }
            else if (sReply.Contains(s__Volumetric5ElementArray))
            {
                dHeadSize = 0.0125;
            }

            return dHeadSize;
        }

        /// <summary>
        /// Maps selected bits of the FL value to flags; bits 7 and 13 to 15 are never checked. List
        /// order follows the checks, not bit order. "0008" gives Bcon1 only. "0810" becomes {0x10,
        /// 0x08}, setting bits 4 and 11, and gives Trcv2 then Trcv1.
        /// </summary>
        private static List<Functionality> GetFunctionalityList(string sFunctionaliy)
        {
            List<Functionality> funcList = new List<Functionality>();

            BitArray myBA = new BitArray(StringToByteArray(sFunctionaliy));

         

            // Four hex digits always give 16 bits. The count is zero only for an empty string,
            // which then yields an empty list that PopulateBeaconProperties treats as
            // transceiver-capable.
            if (myBA.Count > 0)
            {
                //Bit 11 Acoustic Transceiver functionality |
                if (myBA.Get(11))
                {
                    funcList.Add(Functionality.Trcv2);
                }
                //Bit 12 Transceiver capable of backwards compatible protocol emulation on Port 1 (Drag chain software compatibility) |
                if (myBA.Get(12))
                {
                    funcList.Add(Functionality.Trcv3);
                }

                //Bit 1 Network device (iGPS) |
                if (myBA.Get(1))
                {
                    funcList.Add(Functionality.Isys2Device);
                }
                //Bit 3 Beacon receives position from IGPS |
                if (myBA.Get(3))
                {
                    funcList.Add(Functionality.Bcon1);
                }
                //Bit 4 Beacon is also a Transceiver (e.g. MST, XST, SST) |
                if (myBA.Get(4))
                {
                    funcList.Add( Functionality.Transceiver);
                }
                //Bit 8 Transceiver used for 1m DTS |
                if (myBA.Get(8))
                {
                    funcList.Add(Functionality.Trcv4);
                }
                //Bit 9 Transceiver used for range/bearing |
                if (myBA.Get(9))
                {
                    funcList.Add(Functionality.Trcv5);
                }
                //Bit 2 Network device (legacy acoustics) |
                if (myBA.Get(2))
                {
                    funcList.Add(Functionality.LegacyDevice);
                }
                //Bit 0 Network device (6G) |
                if (myBA.Get(0))
                {
                    funcList.Add(Functionality.Beacon6GDevice);
                }
                //Bit 5 AvTrak enabled |
                if (myBA.Get(5))
                {
                    funcList.Add(Functionality.Bcon2);
                }
                //Bit 6 AvTrak ISP |
                if (myBA.Get(6))
                {
                    funcList.Add(Functionality.Bcon3);
                }
                //Bit 10 Transceiver acts as USBL Head |
                if (myBA.Get(10))
                {
                    funcList.Add(Functionality.USBLFunctionality);
                }
            }

            return funcList;
        }
        #endregion


        #endregion
    }
}
#endregion
