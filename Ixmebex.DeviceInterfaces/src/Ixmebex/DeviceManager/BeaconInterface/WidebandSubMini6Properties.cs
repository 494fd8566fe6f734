/*
 * Keeps the settings of one beacon type and turns them into what the device layer needs:
 * interrogate and reply channel pairs with reply delays for an address, and device power values
 * and receive-gain counts for named levels, in both directions. Two power maps are built from
 * lists read from the device, SetRangePowerLevelList for Transmit_Power and SetPowerLevelList for
 * Telemetry_Power. Every power lookup searches those maps, so the set calls must come first or the
 * lookups fall back to fixed defaults. GetChannelInfoForAddress clears HasTelemetry, which
 * IsCompatible then reads. Clone goes through the copy constructor, which gives the copy its own
 * power maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// A derived class of DeviceProperties that is to be used to store the configuration/settings of specifically a Wideband SubMini
    /// or a STL SubMini devices.This class can be seen as a wrapper allowing the user of the DeviceManager
    /// communication layer to transparently send user configuration/settings information to the interrogation or beacon SDK layer.
    /// The class implements the DeviceProperties abstract class which is required to ensure that the device manger can uniformly handle
    /// any protocol regardless of the level of configuration.The parts of the class that are marked private are to be used by the SDK 
    /// layer to populate and extract the correct configuration / settings members.If the SDK code requires extra configuration / setting 
    /// information it is normally simpler to add the required members to the end of this class definition as this will simplify versioning
    /// and backward compatibility of the device manager so that new versions of the DeviceManager can still read the older serial
    /// extracted XML files.
    /// </summary>
    [Serializable]
    public class WidebandSubMini6Properties : BeaconProperties, IType4Properties
    {
        /// <summary>
        /// Used to set or get the setting that controls if the achieve of the fixed status message
        /// ends the operation
        /// </summary>
        private Boolean m_bFixedStatusFlag = false;

        /// <summary>
        /// Contains the list of receive gain values that will vary per-device.
        /// </summary>
        private List<int> m_ReceiveGains = new List<int>();

        /// <summary>
        /// Contains the dictionary of power levels for Wideband SubMini devices. Each entry
        /// has a power level in dB as the key and the corresponding Telemetry_Power in the
        /// value.
        /// </summary>
        private Dictionary<int, Telemetry_Power> m_TelemetryPowerLevels = new Dictionary<int, Telemetry_Power>();

        /// <summary>
        /// The base constructor - this must have the same name as the class and derives from the DeviceProperties class.
        /// </summary>
        public WidebandSubMini6Properties() 
            : base()
        {
        }

        /// <summary>
        /// Constructor that allows this object to be initialised with an existing object. This allows us to return
        /// copies of this class instance to the calling device manager blurring the boundaries of device manager and SDK layers
        /// </summary>
        /// <param name="wsmProperties">SubMini6 Properties</param>
        public WidebandSubMini6Properties(WidebandSubMini6Properties wsmProperties) 
            : base(wsmProperties)
        {
            // With a null source only the base copy runs, and the fields below keep their starting
            // values: an empty gain list, an empty telemetry map and a false flag.
            if (wsmProperties != null)
            {
                // The receive gains get a new list, so changing either object's gains leaves the
                // other alone.
                m_ReceiveGains = new List<int>(wsmProperties.m_ReceiveGains);
                m_TransmitPowerLevelList = new Dictionary<int, Transmit_Power>(wsmProperties.m_TransmitPowerLevelList);
                // Like the gains, the telemetry map is copied, so a later SetPowerLevelList on
                // either object leaves the other's map alone.
                m_TelemetryPowerLevels = new Dictionary<int, Telemetry_Power>(wsmProperties.m_TelemetryPowerLevels);
                m_bFixedStatusFlag = wsmProperties.m_bFixedStatusFlag;
            }
        }

        /// <summary>
        /// Create a new instance of this object - this is part of the DeviceProperties abstract class definition
        /// </summary>
        /// <returns>new instance</returns>
        public override DeviceProperties Clone()
        {
            // The clone is built by the copy constructor, so it carries this object's power maps
            // and fixed status flag as described there.
            return (new WidebandSubMini6Properties(this));
        }

        /// <summary>
        /// Returns the list of interrogation and reply channel configuration information for an input beacon address.
        /// </summary>
        /// <param name="nAddress">beacon address</param>
        /// <param name="bGetFullList">unused in xponders.</param>
        /// <returns>List of interrogate and reply channel pairs</returns>
        public override List<ChannelInformation> GetChannelInfoForAddress(int nAddress, Boolean bGetFullList = false)
        {
            // Addresses below 101 are treated as 101; for example 50 becomes 101, falls into the
            // first delay range below, and the reply channel lookup is made for 101.
            if (nAddress < 101)   //Make sure we don't try to access below the lowest frequency channel.
            {
                nAddress = 101;
            }

            // Reply delays depend only on the address range: 101 to 1514 gives 14 delays in steps
            // of 62.5 from 62.5 to 875, and 1701 and above gives 15 delays in steps of 40 from 80
            // to 640. Addresses 1515 to 1700 match neither branch, so every entry then carries an
            // empty delay array.
            List<double> turnAroundTimes = new List<double>();

            if ((nAddress >= 101) && (nAddress <= 1514))
            {
                turnAroundTimes.Add(62.5);
                turnAroundTimes.Add(125);
                turnAroundTimes.Add(187.5);
                turnAroundTimes.Add(250);
                turnAroundTimes.Add(312.5);
                turnAroundTimes.Add(375);
                turnAroundTimes.Add(437.5);
                turnAroundTimes.Add(500);
                turnAroundTimes.Add(562.5);
                turnAroundTimes.Add(625);
                turnAroundTimes.Add(687.5);
                turnAroundTimes.Add(750);
                turnAroundTimes.Add(812.5);
                turnAroundTimes.Add(875);
            }
            else if (nAddress >= 1701)
            {
                turnAroundTimes.Add(80);
                turnAroundTimes.Add(120);
                turnAroundTimes.Add(160);
                turnAroundTimes.Add(200);
                turnAroundTimes.Add(240);
                turnAroundTimes.Add(280);
                turnAroundTimes.Add(320);
                turnAroundTimes.Add(360);
                turnAroundTimes.Add(400);
                turnAroundTimes.Add(440);
                turnAroundTimes.Add(480);
                turnAroundTimes.Add(520);
                turnAroundTimes.Add(560);
                turnAroundTimes.Add(600);
                turnAroundTimes.Add(640);
            }

            List<ChannelInformation> channelInfoList = new List<ChannelInformation>();

            // One entry is built for each of the fifteen interrogate channels of the configured
            // band, whatever the address; bGetFullList plays no part.
            foreach (IChannel interrogateChannel in new List<IChannel>
            {
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S01_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S02_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S03_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S04_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S05_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S06_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S07_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S08_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S09_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S10_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S11_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S12_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S13_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S14_B1, FrequencyBand),
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Wb_S15_B1, FrequencyBand),
            })
            {
                ChannelInformation channelInfo = new ChannelInformation();
                // The reply lookup takes only the address and this object's FrequencyBand, not the
                // interrogate channel, so it is called with the same arguments on every pass; a
                // null result leaves that interrogate channel out of the list.
                List<IChannel> replyChannels = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), nAddress, FrequencyBand);

                if (replyChannels != null)
                {
                    channelInfo.InterrogateChannel = interrogateChannel;
                    channelInfo.ReplyChannels = replyChannels.ToArray();
                    // ToArray gives each entry its own copy of the delays, so changing one entry's
                    // array does not touch the others.
                    channelInfo.TurnAroundTimes = turnAroundTimes.ToArray();
                    channelInfoList.Add(channelInfo);
                }
            }
            // Clearing HasTelemetry is a side effect of asking for channels: once this has run,
            // IsCompatible returns false for any transceiver that reports settings.
            HasTelemetry = false;   //Wideband SubMini has no telemetry.
            return channelInfoList;
        }

        /// <summary>
        /// Returns if the properties are compatible with those of another device. Overridden
        /// to allow it to be compared against Type4 transceivers.
        /// </summary>
        /// <param name="iTransceiver">Device to test compatibility.</param>
        /// <returns>True if compatible.</returns>
        public override Boolean IsCompatible(ITransceiver iTransceiver)
        {
            // Starts true, so a null transceiver, or one whose GetCurrentSettings returns null,
            // counts as compatible.
            Boolean isCompatible = true;

            if (iTransceiver != null)
            {
                TransceiverProperties transceiverProperties = iTransceiver.GetCurrentSettings();

                if (transceiverProperties != null)
                {
                    //Only compatible with Type4 transceivers that have telemetry.
                    if (!(transceiverProperties is IType4Properties) || HasTelemetry == false)
                    {
                        // Both conditions must hold to stay compatible: the settings must
                        // implement IType4Properties and HasTelemetry must be true; for example a
                        // Type4 transceiver is still refused while HasTelemetry is false.
                        isCompatible = false;
                    }
                }
            }
            return isCompatible;
        }

        /// <summary>
        /// Returns the possible Range_Power enum values.
        /// </summary>
        /// <returns>List of Range_Power values.</returns>
        public List<Range_Power> GetNavRangePowerList()
        {
            // A new list on every call, always the same five levels from UltraLow to Max;
            // GetNavRangePowerFromEnum gives the same device value for each of them.
            return new List<Range_Power>
            {
                Range_Power.UltraLow, Range_Power.Low, Range_Power.Medium, Range_Power.High, Range_Power.Max
            };
        }

        /// <summary>
        /// Returns the device specific value for a specific navigation power setting.
        /// </summary>
        /// <param name="rangePower">navigation power enum</param>
        /// <returns>device specific power value</returns>
        public int GetNavRangePowerFromEnum(Range_Power rangePower)
        {
            // Wideband Sub Mini does not have a variable navigation transmit power, default to full power in this build.
            return 187;
        }

        /// <summary>
        /// Returns the linear gain associated with a Gain_Levels enum. The value returned is
        /// a threshold count (Counts = 20 * log10(linear)).
        /// </summary>
        /// <param name="telemetryGain">Gain.</param>
        /// <returns>Linear gain.</returns>
        public int GetTelemetryLinearGainFromEnum(Gain_Levels telemetryGain)
        {
            // Int32.MinValue is what comes back for any level outside the five cases, such as
            // Gain_Levels.Unknown, so callers can tell it apart from a real count.
            int linearGain = Int32.MinValue;

            // Setting taken from ReceiveGains in datagram.
            switch (telemetryGain)
            {
                // Each count is 20 * log10 of the base value in the comments, rounded: 20 *
                // log10(5) is about 13.98, giving 14; 20 * log10(20) gives 26; 20 * log10(50)
                // gives 34; and 20 * log10(100) gives 40. UltraLow's 0 equals 20 * log10(1).
                case Gain_Levels.UltraLow: linearGain = 0;
                    break;
                case Gain_Levels.Low: linearGain = 14;   // Base value (5)
                    break;
                case Gain_Levels.Medium: linearGain = 26;   // Base value (20)
                    break;
                case Gain_Levels.High: linearGain = 34;   // Base value (50)
                    break;
                case Gain_Levels.Max: linearGain = 40;   // Base value (100)
                    break;
            }
            return linearGain;
        }

        /// <summary>
        /// Returns the enum number associated with a Gain_Levels enum. The value
        /// input is the linear gain.
        /// </summary>
        /// <param name="nLinearGain">Linear gain</param>
        /// <returns>Gain.</returns>
        public Gain_Levels GetEnumFromTelemetryLinearGain(int nLinearGain)
        {
            // Unknown is only the starting value: the ranges below cover every int, so it is never
            // returned.
            Gain_Levels gain = Gain_Levels.Unknown;

            // The Low, Medium and High bands end exactly on the counts 14, 26 and 34 that
            // GetTelemetryLinearGainFromEnum returns, so every count from it maps back to its own
            // level; in between, 20 gives Medium and 30 gives High. Counts at or below 6 give
            // UltraLow, including negatives and Int32.MinValue.
            if (nLinearGain <= 6)
            {
                gain = Gain_Levels.UltraLow;
            }
            else if (nLinearGain > 6 && nLinearGain <= 14)
            {
                gain = Gain_Levels.Low;
            }
            else if (nLinearGain > 14 && nLinearGain <= 26)
            {
                gain = Gain_Levels.Medium;
            }
            else if (nLinearGain > 26 && nLinearGain <= 34)
            {
                gain = Gain_Levels.High;
            }
            else if (nLinearGain > 34)
            {
                gain = Gain_Levels.Max;
            }
            return gain;
        }

        /// <summary>
        /// Returns the device specific value for a specific navigation power setting (Transmit_Power). 
        /// The value returned is the number of dB in the lookup table starting from the minimum value.
        /// </summary>
        /// <param name="telemPower">Transmit power enum</param>
        /// <returns>Device specific power value (dB)</returns>
        public int GetRangePowerFromEnum(Transmit_Power telemPower)
        {
            // 166 is returned when no entry carries the requested level. That covers an empty map
            // before SetRangePowerLevelList has run, and levels the input list was too short to
            // reach; for example after [190, 180] only High and Low exist, so Max gives 166.
            int devicePower = 166;

            // Power levels are no longer hardcoded, a list is created when the device properties are extracted.

            // Iterate through the list until a match is found.
            foreach (var item in m_TransmitPowerLevelList)
            {
                // The first entry whose level matches wins, and its key, the value taken from the
                // input list, is the result.
                if (item.Value == telemPower)
                {
                    devicePower = item.Key;
                    break;
                }
            }
            return devicePower;
        }

        /// <summary>
        /// Returns the Range_Power enums for a list of power levels.
        /// </summary>
        /// <returns>List of the Transmit_Power (RangePower) enums.</returns>
        public override List<Transmit_Power> GetRangePowerList()
        {
            // The levels come out in the map's enumeration order, and the list is empty when
            // SetRangePowerLevelList has not run or was given no values.
            List<Transmit_Power> powerLevels = new List<Transmit_Power>();

            if (m_TransmitPowerLevelList.Count > 0)
            {
                foreach (var x in m_TransmitPowerLevelList)
                {
                    powerLevels.Add(x.Value);
                }
            }

            return powerLevels;
        }

        /// <summary>
        /// Returns the Transmit_Power value associated with the input power level in dB.
        /// </summary>
        /// <param name="nTransmitPower">Device specific power value (dB).</param>
        /// <returns>The associated Transmit_Power (Range_Power) value.</returns>
        public Transmit_Power GetEnumFromRangePower(int nTransmitPower)
        {
            // Transmit_Power.Low is returned for any value that is not a key in the map, the same
            // result a real Low entry gives.
            Transmit_Power telemPower = Transmit_Power.Low;

            // Power levels are no longer hardcoded, a list is created when the device properties are extracted.

            // Iterate through the list until a match is found.
            foreach (var item in m_TransmitPowerLevelList)
            {
                // Matching is exact on the integer key, so a value lying between two stored levels
                // finds nothing.
                if (item.Key == nTransmitPower)
                {
                    telemPower = item.Value;
                    break;
                }
            }
            return telemPower;
        }

        /// <summary>
        /// Sets the Transmit_Power list based on the power levels extracted from the part's flash memory.
        /// The list has, at most, five entries in it. At least one entry is assumed. A Transmit_Power enum is generated
        /// for every number in the ordered list. Preference is applied to the higher values.
        /// </summary>
        /// <param name="PowerLevelList">List of power levels.</param>
        public void SetRangePowerLevelList(List<int> PowerLevelList)
        {
            // Each call replaces the whole map rather than adding to it; a null list throws at the
            // Count read below, after the map has already been emptied.
            m_TransmitPowerLevelList.Clear();

            // An empty list matches no branch and leaves the map empty, so every lookup then
            // returns its default.
            int nCount = PowerLevelList.Count;

            // Levels are handed out from the end of the list backwards, so the last value always
            // gets the lowest level present and the first used value gets the highest, which suits
            // a list ordered from strongest to weakest. A single value becomes High.
            if (nCount == 1)
            {
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 1], Transmit_Power.High);
            }
            
            if (nCount == 2)
            {
                // Two values give only Low and High, so UltraLow, Med and Max have no entry and
                // GetRangePowerFromEnum returns 166 for them.
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 1], Transmit_Power.Low);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 2], Transmit_Power.High);
            }
            else if (nCount == 3)
            {
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 1], Transmit_Power.UltraLow);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 2], Transmit_Power.Low);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 3], Transmit_Power.High);
            }
            else if (nCount == 4)
            {
                // Four values leave Max without an entry, so Max then falls back to the default in
                // GetRangePowerFromEnum.
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 1], Transmit_Power.UltraLow);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 2], Transmit_Power.Low);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 3], Transmit_Power.Med);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 4], Transmit_Power.High);
            }
            else if (nCount >= 5)
            {
                // With five or more values only the last five are used: for example [193, 187,
                // 181, 175, 169, 163] gives 163 UltraLow, 169 Low, 175 Med, 181 High and 187 Max,
                // and 193 gets no level.
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 1], Transmit_Power.UltraLow);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 2], Transmit_Power.Low);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 3], Transmit_Power.Med);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 4], Transmit_Power.High);
                m_TransmitPowerLevelList.Add(PowerLevelList[nCount - 5], Transmit_Power.Max);
            }
        }
        
        /// <summary>
        /// Returns the device specific value for a specific Telemetry power setting.
        /// </summary>
        /// <param name="telemPower">Power enum</param>
        /// <returns>device specific power value in total counts</returns>
        public int GetTelemetryPowerFromEnum(Telemetry_Power telemPower)
        {
            int devicePower = m_TelemetryPowerLevels.FirstOrDefault().Key;

            // Iterate through the list until a match is found.
            foreach (var item in m_TelemetryPowerLevels)
            {
                if (item.Value == telemPower)
                {
                    devicePower = item.Key;
                    break;
                }
            }
            return devicePower;
        }
        
        /// <summary>
        /// Returns the Telemetry_Power value associated with the input power level in dB.
        /// </summary>
        /// <param name="nTelemetryPower">Device specific power value (dB).</param>
        /// <returns>The associated Telemetry_Power value.</returns>
        public Telemetry_Power GetEnumFromTelemetryPower(int nTelemetryPower)
        {
            // Telemetry_Power.Low is returned for any value that is not a key of the telemetry
            // map, including every value while the map is empty.
            Telemetry_Power telemPower = Telemetry_Power.Low;

            // Power levels are no longer hardcoded, a list is created when the device properties are extracted.

            // Iterate through the list until a match is found.
            foreach (var item in m_TelemetryPowerLevels)
            {
                if (item.Key == nTelemetryPower)
                {
                    telemPower = item.Value;
                    break;
                }
            }
            return telemPower;
        }

        /// <summary>
        /// List of power level enum objects in the appropriate order based on the extracted 
        /// Telemetry power levels. Returns a list the size
        /// of the number of power levels. Assumes that the Telemetry power level list is up to date.
        /// </summary>
        /// <returns>List of power levels.</returns>
        public List<Telemetry_Power> GetPowerLevelList()
        {
            // Returns the levels in the Dictionary's enumeration order; the map, and so the list,
            // stays empty until SetPowerLevelList has been given at least two values.
            List<Telemetry_Power> powerLevels = new List<Telemetry_Power>();

            if (m_TelemetryPowerLevels.Count > 0)
            {
                foreach (var x in m_TelemetryPowerLevels)
                {
                    powerLevels.Add(x.Value);
                }
            }

            return powerLevels;
        }

        /// <summary>
        /// List of power level strings in the appropriate order based on the Telemetry transmit power levels 
        /// extracted from the part's flash memory. Assumes that the Telemetry power level list is up to date.
        /// </summary>
        /// <returns>List of power level strings.</returns>
        public List<string> GetPowerLevelStringList()
        {
            // Same walk as GetPowerLevelList, but each level becomes its enum name through
            // ToString, so the strings keep the order of that list.
            List<string> powerLevels = new List<string>();

            if (m_TelemetryPowerLevels.Count > 0)
            {
                foreach (var x in m_TelemetryPowerLevels)
                {
                    powerLevels.Add(x.Value.ToString());
                }
            }

            return powerLevels;
        }

        /// <summary>
        /// Sets the Telemetry_Power list based on the power levels extracted from the part's flash memory.
        /// The list has, at most, five entries in it. A Telemetry_Power enum is generated for every number 
        /// in the list.
        /// </summary>
        /// <param name="PowerLevelList">List of power levels.</param>
        public void SetPowerLevelList(List<int> PowerLevelList)
        {
            // Clearing first makes each call replace every telemetry level instead of merging with
            // the old ones.
            m_TelemetryPowerLevels.Clear();

            // Unlike SetRangePowerLevelList there is no one-value case: zero or one values leave
            // the map empty, and the telemetry lookups then return their defaults.
            int nCount = PowerLevelList.Count;

            // As in SetRangePowerLevelList, values are read from the end backwards, so the last
            // value gets the lowest level; here the lowest level is VeryLow rather than UltraLow.
            if (nCount == 2)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 1], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 2], Telemetry_Power.High);
            }
            else if (nCount == 3)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 1], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 2], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 3], Telemetry_Power.High);
            }
            else if (nCount == 4)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 1], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 2], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 3], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 4], Telemetry_Power.High);
            }

            else if (nCount >= 5)
            {
                // Only the last five values are used and any earlier ones are ignored; duplicate
                // values among those used make Dictionary.Add throw ArgumentException, leaving the
                // entries added before it in place.
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 1], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 2], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 3], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 4], Telemetry_Power.High);
                m_TelemetryPowerLevels.Add(PowerLevelList[nCount - 5], Telemetry_Power.Max);
            }
        }

        /// <summary>
        /// Returns the battery life remaining in percent.
        /// </summary>
        /// <returns>Battery life remaining in percent.</returns>
        public override double GetBatteryLifeRemainingAsPercent()
        {
            // BatteryRemaining is handed back with no scaling, so the result is a percentage only
            // if BatteryRemaining already holds one.
            return this.BatteryRemaining;
        }

        /// <summary>
        /// Used to allow the user to configure the 'Fixed rate' DeltaT status messages to be received
        /// as a quasi single shot operation.The current operation of the Wideband SubMini is to send
        /// one status message only after the next successfully responded to ping.After this the transponder
        /// will remain on channel until the next triggered fixed rate DeltaT period.In previous versions of
        /// Deployment Planning Software and Interrogation API this has been seen as a confusing mode to 
        /// operate and extra configuration option has been implemented.If this configuration value is set
        /// via the API to be active, then as soon as the first successfully responded to ping status message is obtained,
        /// the API will terminate the operation and to the user this will give the appearance that
        /// receive ended ping cycle operation and allows the user to view the final received status message.
        /// </summary>
        /// <param name="bFixedStatusComplete">When set true, the operation will end after the first successful fixed status message.</param>
        public void SetFixedStatusCompleteFlag(Boolean bFixedStatusComplete)
        {
            // Only stores the choice; within this class it is read by GetFixedStatusCompleteFlag,
            // and the copy constructor carries it into clones.
            m_bFixedStatusFlag = bFixedStatusComplete;
        }

        /// <summary>
        /// see SetFixedStatusCompleteFlag above
        /// </summary>
        /// <returns>True if the operation ends after the first successful fixed status message.</returns>
        public Boolean GetFixedStatusCompleteFlag()
        {
            // Returns false until SetFixedStatusCompleteFlag(true) has been called, because the
            // field starts false.
            return m_bFixedStatusFlag;
        }
    }
}
