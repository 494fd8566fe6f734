/*
 * Holds one transponder's settings on top of BeaconProperties. Load and Save read and write its
 * attributes and a PowerLevels child list. Two power tables back the conversions: the range table
 * maps device power numbers to Transmit_Power steps and is filled from that XML or from
 * SetRangePowerLevelList, while the telemetry table does the same for Telemetry_Power and is
 * filled only by SetPowerLevelList. The gain conversions use fixed thresholds that differ for nano
 * transponders and, at Medium, by transducer and operating range. GetChannelInfoForAddress asks
 * FrequencyChart for the interrogate channels, reply channels and turnaround times that apply to
 * one address.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

using Ixmebex.Acoustics;
using Ixmebex.Helpers;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    /// <summary>
    /// Implements IType4Properties, the interface that IsCompatible requires of a transceiver's
    /// current settings.
    /// </summary>
    [Serializable]
    public class LPTBeaconProperties : BeaconProperties, IType4Properties
    {
        /// <summary>
        /// Copies this class's fields after the base copy; a null source leaves the defaults. The
        /// two power dictionaries are copied, so a Set call on one leaves the other alone, while
        /// m_ReceiveGains is assigned by reference and shared.
        /// </summary>
        public LPTBeaconProperties(LPTBeaconProperties lptBeaconProperties) : base(lptBeaconProperties)
        {
            if (lptBeaconProperties != null)
            {
                m_TransmitPowerLevelList = new Dictionary<int, Transmit_Power>(lptBeaconProperties.m_TransmitPowerLevelList);
                m_ReceiveGains = lptBeaconProperties.m_ReceiveGains;
                m_TelemetryPowerLevels = new Dictionary<int, Telemetry_Power>(lptBeaconProperties.m_TelemetryPowerLevels);
                m_iXPTTransducerType = lptBeaconProperties.m_iXPTTransducerType;
                m_nDepthRatingMeters = lptBeaconProperties.m_nDepthRatingMeters;
                m_bFixedStatusFlag = lptBeaconProperties.m_bFixedStatusFlag;
                m_sBeaconType = lptBeaconProperties.m_sBeaconType;
                m_LastUpdateFromiWAND = lptBeaconProperties.m_LastUpdateFromiWAND;
                m_sBeaconType = lptBeaconProperties.m_sBeaconType;
                m_SerialNumber = lptBeaconProperties.m_SerialNumber;
            }
        }

        /// <summary>
        /// Builds the copy through the copy constructor, so the clone shares the receive gains in
        /// the way that constructor does.
        /// </summary>
        public override DeviceProperties Clone()
        {
            return new LPTBeaconProperties(this);
        }

        public LPTBeaconProperties()
        {
        }

        #region BEACON ACCESSORS

        private List<int> m_ReceiveGains = new List<int>();
        /// <summary>
        /// Telemetry power table, keyed by the device power number with a Telemetry_Power step as
        /// the value. SetPowerLevelList fills it, Load empties it, and the telemetry conversions
        /// and lists read it.
        /// </summary>
        private Dictionary<int, Telemetry_Power> m_TelemetryPowerLevels = new Dictionary<int, Telemetry_Power>();
        private string m_SerialNumber = string.Empty;
        /// <summary>
        /// Written and read only through SetFixedStatusCompleteFlag and GetFixedStatusCompleteFlag.
        /// </summary>
        private bool m_bFixedStatusFlag = false;
        /// <summary>
        /// Load fills this from the DepthRatingMeters attribute, or from FrequencyBand when that
        /// attribute holds a value above 10.
        /// </summary>
        private int m_nDepthRatingMeters = 0;
        private int m_iXPTTransducerType = 0;        
        private BeaconMaterial m_eBeaconMaterial = BeaconMaterial.Unknown;
        /// <summary>
        /// Null until BeaconTypeString is set; neither Load nor Save touches it.
        /// </summary>
        private string m_sBeaconType;
        /// <summary>
        /// Holds CommonTime.MinValue until LastUpdateFromIWand is set.
        /// </summary>
        private CommonTime m_LastUpdateFromiWAND = CommonTime.MinValue;

        public string BeaconTypeString
        {
            get { return m_sBeaconType; }
            set { m_sBeaconType = value; }
        }
        #endregion

        #region IDeviceProperties Members

        /// <summary>
        /// Load all beacon settings from the supplied XML configuration
        /// </summary>
        /// <param name="xmlSettings">XML tree containing beacon settings</param>
        public override Boolean Load(XmlElement xmlSettings)
        {
            // Stays false unless a PowerLevels element with a child list is found. The attributes
            // read below are applied either way, so a false result has still changed the object.
            Boolean rtn = false;

            // GetElementsByTagName searches all descendants, not just direct children, and only
            // the first match is used.
            XmlNodeList TransmitPowerLevels = xmlSettings.GetElementsByTagName("PowerLevels");

            BeaconMaterial = XMLHelper.LoadEnumAttribute<BeaconMaterial>(xmlSettings, "BeaconMaterial", BeaconMaterial.Unknown);
            XPTTransducerType = XMLHelper.LoadAttribute(xmlSettings, "XPTTransducerType", 0);
            SerialNumber = XMLHelper.LoadAttribute(xmlSettings, "SerialNumber", String.Empty);

            // -1 marks an absent attribute. A value above 10 is taken as a depth rating:
            // FrequencyBand 1000 gives DepthRatingMeters 1000 and band Low, and any
            // DepthRatingMeters attribute is ignored. A value of 1 is cast to Frequency_Band 1,
            // and the depth then comes from DepthRatingMeters, default 0.
            int RawBand = XMLHelper.LoadAttribute(xmlSettings, "FrequencyBand", -1);
            if (RawBand > 10)
            {
                // XPT Depth rating stored in "FrequencyBand" attribute
                DepthRatingMeters = RawBand;
                FrequencyBand = Frequency_Band.Low;
            }
            else
            {
                // "FrequencyBand" attribute is valid, so load proper DepthRating
                DepthRatingMeters = XMLHelper.LoadAttribute(xmlSettings, "DepthRatingMeters", 0);

                if (RawBand != -1)
                    FrequencyBand = (Frequency_Band)RawBand;
                else
                    FrequencyBand = Frequency_Band.Low;
            }
            BatteryRemaining = XMLHelper.LoadAttribute(xmlSettings, "BatteryRemaining", (double)0);

            if (TransmitPowerLevels.Count > 0)
            {
                XmlElement Node = TransmitPowerLevels[0] as XmlElement;
                if (Node != null)
                {
                    XmlNodeList PowerLevels = Node.ChildNodes;
                    if (PowerLevels != null)
                    {
                        // Both tables are emptied only once a PowerLevels list exists. Nothing
                        // here refills the telemetry table, so SetPowerLevelList has to run after
                        // Load before the telemetry conversions can find entries.
                        m_TelemetryPowerLevels.Clear();
                        m_TransmitPowerLevelList.Clear();

                        foreach (XmlElement element in PowerLevels)
                        {
                            if (element.Name == "PowerLevel")
                            {
                                Transmit_Power alias = XMLHelper.LoadEnumAttribute<Transmit_Power>(element, "Alias", Transmit_Power.Unknown);
                                int Level = XMLHelper.LoadAttribute(element, "Level", 0);

                                // Entries whose alias reads as Unknown are dropped, and a repeated
                                // Level keeps its first alias. Two entries with Level 180, Med
                                // then Low, store 180 as Med.
                                if (alias != Transmit_Power.Unknown && !m_TransmitPowerLevelList.ContainsKey(Level))
                                    m_TransmitPowerLevelList.Add(Level, alias);
                            }
                        }

                        //Jump TechTurbIII from Av6 to Av6HP
                        if (this.IsAvTrak6 && m_TransmitPowerLevelList.Count > 3)
                        {
                            this.IsAvTrak6 = false;
                            this.IsAvTrak6HP = true;
                        }
                        
                        rtn = true;
                    }
                }
            }

            return rtn;
        }

        /// <summary>
        /// Save current instrument settings to XML document.
        /// </summary>
        /// <param name="doc">XML document to save to.</param>
        /// <param name="SettingsElement">Reference to XML element which will store the settings.</param>
        public override Boolean Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            XmlElement node;
            // Writes the range table as a PowerLevels child holding one PowerLevel per entry, then
            // the attributes on SettingsElement. The telemetry table, the fixed-status flag and
            // BeaconTypeString are not written.
            XmlElement transmitpowerLevels = doc.CreateElement("PowerLevels");
            SettingsElement.AppendChild(transmitpowerLevels);

            foreach(var kvp in m_TransmitPowerLevelList)
            {
                node = doc.CreateElement("PowerLevel");                
                XMLHelper.SaveEnumAttribute<Transmit_Power>(ref doc, ref node, "Alias", kvp.Value);
                XMLHelper.SaveAttribute(ref doc, ref node, "Level", kvp.Key);
                transmitpowerLevels.AppendChild(node);
            }

            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BatteryRemaining", BatteryRemaining);
            XMLHelper.SaveEnumAttribute<BeaconMaterial>(ref doc, ref SettingsElement, "BeaconMaterial", BeaconMaterial);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "XPTTransducerType", XPTTransducerType);
            // Stored as the enum's integer, with DepthRatingMeters written separately, so on
            // reload a band value of 10 or less takes Load's normal branch.
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "FrequencyBand", (int)FrequencyBand);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "DepthRatingMeters", DepthRatingMeters);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SerialNumber", this.SerialNumber);

            return true;
        }

        #endregion

        /// <summary>
        /// Returns the supported telemetry power schemes as a list of string
        /// </summary>
        /// <returns></returns>
        public override string[] GetTransmitTelemetrySchemes(bool bAddTelemetryTrackingSpeeds, Boolean bOverrideForWidebandE = false)
        {
            // Returns the strings EnumSupport gives for each scheme, in a fixed order. The
            // override returns only Scheme9. Otherwise the list is Scheme0 to Scheme3, plus
            // Scheme6 and Scheme7 when tracking speeds are requested, so (true, false) yields six
            // strings.
            List<string> Schemes = new List<string>();

            // The override takes precedence, and bAddTelemetryTrackingSpeeds is then ignored.
            if (bOverrideForWidebandE)
            {
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme9));
            }
            else
            {
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme0));
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme1));
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme2));
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme3));

                if (bAddTelemetryTrackingSpeeds)
                {
                    Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme6));
                    Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Scheme7));
                }
            }

            return Schemes.ToArray();
        }

        /// <summary>
        /// Returns the supported receive telemetry schemes as a list of strings
        /// </summary>
        /// <returns></returns>
        public override string[] GetReceiveTelemetrySchemes(bool bAddTelemetryTrackingSpeeds, Boolean bOverrideForWidebandE = false)
        {
            // Without the override the order is Scheme0 to Scheme3, then Scheme4 and Scheme6 with
            // tracking speeds, then always Scheme5, then Scheme7 with tracking speeds. So (false,
            // false) gives five strings and (true, false) gives eight.
            List<string> Schemes = new List<string>();

            if (bOverrideForWidebandE)
            {
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme9));
            }
            else
            {
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme0));
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme1));
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme2));
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme3));

                if (bAddTelemetryTrackingSpeeds)
                {
                    Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme4));
                    Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme6));
                }
                // Scheme5 sits between the two tracking groups, so its position is index 4 without
                // tracking speeds and index 6 with them.
                Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme5));

                if (bAddTelemetryTrackingSpeeds)
                {
                    Schemes.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Scheme7));
                }
            }

            return Schemes.ToArray();
        }

        /// <summary>
        /// Converts and enum gain level to a linear gain value 
        /// </summary>
        /// <param name="telemetryGain">Gain to convert</param>
        /// <returns>Converted gain value</returns>
        public Int32 GetTelemetryLinearGainFromEnum(Gain_Levels telemetryGain)
        {
            // Int32.MinValue is returned for any level without a case, such as Unknown or
            // OperatingRange.
            Int32 GainValue = Int32.MinValue;

            switch (telemetryGain)
            {
                case Gain_Levels.UltraLow: GainValue = 6; break;
                case Gain_Levels.Low: GainValue = 14; break;
                // A nano unit gives 20. A non-WMT unit gives 20 only for a directional transducer
                // up to 2000 m or an omni one up to 1000 m, otherwise 26. A WMT unit gives 26.
                // Example: omni at 1500 m gives 26, while directional at 1500 m gives 20.
                case Gain_Levels.Medium:
                    {
                        if (IsNanoTransponder)
                            GainValue = 20;
                        else if (!IsWMT)
                        {
                            if (this.TransducerType == TransducerType.Directional && OperatingRangeMetres <= 2000.0)
                                GainValue = 20;
                            else if (this.TransducerType == TransducerType.Omni && OperatingRangeMetres <= 1000.0)
                                GainValue = 20;
                            else
                                GainValue = 26;
                        }
                        else
                            GainValue = 26;
                    }
                    break;
                // High and Max give 26 and 30 on nano units and 34 and 40 otherwise. These values
                // fall inside the reverse mapping's bands, so each one converts back to its own
                // level; for example, 20 and 26 both give Medium on a non-nano unit.
                case Gain_Levels.High:
                    {
                        if (IsNanoTransponder)
                            GainValue = 26;
                        else
                            GainValue = 34;
                    }
                    break;
                case Gain_Levels.Max:
                    {
                        if (IsNanoTransponder)
                            GainValue = 30;
                        else
                            GainValue = 40;
                    }
                    break;
            }

            return GainValue;
        }
 
        /// <summary>
        /// Converts a linear gain value into the telemetry gain enum
        /// </summary>
        /// <param name="nLinearGain">Linear gain</param>
        /// <returns>Converted gain enum</returns>
        public Gain_Levels GetEnumFromTelemetryLinearGain(Int32 nLinearGain)
        {
            // On a non-nano unit, Unknown comes back only for -1, and -2 is the OperatingRange
            // marker. Every other value at or below 6, negatives included, counts as UltraLow.
            Gain_Levels gl = Gain_Levels.Unknown;

            // Nano units skip the -2 and -1 markers, so -2 yields UltraLow there.
            if (IsNanoTransponder)
                gl = GetNanoEnumFromTelemetryLinearGain(nLinearGain);
            else
            {
                if (nLinearGain == -2)
                    gl = Gain_Levels.OperatingRange;
                else if (nLinearGain == -1)
                    gl = Gain_Levels.Unknown;
                else if (nLinearGain <= 6)
                    gl = Gain_Levels.UltraLow;
                else if (nLinearGain > 6 && nLinearGain <= 14)
                    gl = Gain_Levels.Low;
                else if (nLinearGain > 14 && nLinearGain <= 26)
                    gl = Gain_Levels.Medium;
                else if (nLinearGain > 26 && nLinearGain <= 34)
                    gl = Gain_Levels.High;
                else if (nLinearGain > 34)
                    gl = Gain_Levels.Max;
            }

            return gl;
        }

        /// <summary>
        /// Nano bands: up to 6 UltraLow, 7 to 14 Low, 15 to 20 Medium, 21 to 26 High, above 26 Max.
        /// For example, 24 gives High here, where a non-nano unit gives Medium.
        /// </summary>
        private static Gain_Levels GetNanoEnumFromTelemetryLinearGain(Int32 nLinearGain)
        {
            Gain_Levels gl;

            if (nLinearGain <= 6)
                gl = Gain_Levels.UltraLow;
            else if (nLinearGain > 6 && nLinearGain <= 14)
                gl = Gain_Levels.Low;
            else if (nLinearGain > 14 && nLinearGain <= 20)
                gl = Gain_Levels.Medium;
            else if (nLinearGain > 20 && nLinearGain <= 26)
                gl = Gain_Levels.High;
            else
                gl = Gain_Levels.Max;

            return gl;
        }

        /// <summary>
        /// Converts an enum Transmit_Power level to a linear power value
        /// </summary>
        /// <param name="telemPower">Transmit_Power input</param>
        /// <returns>Converted linear value</returns>
        public Int32 GetRangePowerFromEnum(Transmit_Power telemPower)
        {
            // To safeguard against communication problems occuring during emulator sessions
            // we need to return a valid result. Instruments set to High should work ok. There is
            // no reasons for expecting this to throw an error, because of the following:

            // UI drop down list is only available when transceiver connected.
            // In the case of having an emulator connection the dropdown list we return when the app restarts
            // is actually defined by the real hardware. The list MicroXT >> will always be the same.
            // so using 'High' as the default should be safe.
            Int32 nPower = 166;

            // Returns the first level whose alias matches. With no match, or an empty table, the
            // default above is returned.
            foreach (KeyValuePair<Int32, Transmit_Power> kvp in m_TransmitPowerLevelList)
            {
                if (kvp.Value == telemPower)
                {
                    nPower = kvp.Key;
                    break;
                }
            }

            return nPower;
        }

        /// <summary>
        /// Lists one alias per stored level in the table's enumeration order, so the list is empty
        /// until Load or SetRangePowerLevelList has filled the table.
        /// </summary>
        public override List<Transmit_Power> GetRangePowerList()
        {
            List<Transmit_Power> RangePowerList = new List<Transmit_Power>();
            
            if (m_TransmitPowerLevelList.Count > 0)
            {
                foreach (KeyValuePair<Int32, Transmit_Power> kvp in m_TransmitPowerLevelList)
                    RangePowerList.Add(kvp.Value);
            }

            return RangePowerList;
        }


        /// <summary>
        /// Converts a linear power value to an enumerated power
        /// </summary>
        /// <param name="nTransmitPower">Power to convert</param>
        /// <returns>Converted power enum</returns>
        public Transmit_Power GetEnumFromRangePower(Int32 nTransmitPower)
        {
            // Starting at Low means Low comes back when nothing qualifies, including for an empty
            // table.
            Transmit_Power power = Transmit_Power.Low;

            // An exact key match returns its alias, even over one chosen earlier. Otherwise the
            // result becomes the alias of a level below the requested number when that alias is
            // not UltraLow and ranks above the current result in Transmit_Power order. Example
            // with {200 High, 190 Med, 180 Low, 170 UltraLow}: 190 gives Med, and 175 gives Low
            // because 170 is UltraLow.
            foreach (KeyValuePair<Int32, Transmit_Power> kvp in m_TransmitPowerLevelList)
            {
                if (kvp.Key == nTransmitPower)
                {
                    power = kvp.Value;
                    break;
                }

                //find the next closest power to what we need
                if (nTransmitPower > kvp.Key && kvp.Value != Transmit_Power.UltraLow && kvp.Value > power)
                    power = kvp.Value;
            }

            return power;
        }

        /// <summary>
        /// Sets the transmit power levels implemented by the beacon
        /// </summary>
        /// <param name="PowerLevelList">Power levels</param>
        public void SetRangePowerLevelList(List<Int32> PowerLevelList)
        {
            try
            {
                // The table is cleared first, so an empty list leaves it empty, and a failure
                // leaves only the entries added before it.
                m_TransmitPowerLevelList.Clear();

                // Can be a list of three/four power levels
                // 3 - High, Med, UltraLow
                // 4 - High, Med, Low, UltraLow
                Int32 p = PowerLevelList.Count;
                // The list is read highest power first, so the last element is the lowest step
                // once there are three or more. Example: [200,190,180,170] gives 200 High, 190
                // Med, 180 Low and 170 UltraLow, while [200,190,180] gives High, Med and UltraLow
                // with no Low.
                switch (p)
                {
                    case 1:
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 1], Transmit_Power.High);
                        break;
                    case 2:
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 1], Transmit_Power.Low);
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 2], Transmit_Power.High);
                        break;
                    case 3:
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 1], Transmit_Power.UltraLow);
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 2], Transmit_Power.Med);
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 3], Transmit_Power.High);
                        break;
                    case 4:
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 1], Transmit_Power.UltraLow);
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 2], Transmit_Power.Low);
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 3], Transmit_Power.Med);
                        m_TransmitPowerLevelList.Add(PowerLevelList[p - 4], Transmit_Power.High);
                        break;
                    default:
                        // Beyond five elements only the last five are used and the leading ones
                        // are dropped: [210,205,200,190,180,170] maps 205 to Max and ignores 210.
                        if (p >= 5)
                        {
                            m_TransmitPowerLevelList.Add(PowerLevelList[p - 1], Transmit_Power.UltraLow);
                            m_TransmitPowerLevelList.Add(PowerLevelList[p - 2], Transmit_Power.Low);
                            m_TransmitPowerLevelList.Add(PowerLevelList[p - 3], Transmit_Power.Med);
                            m_TransmitPowerLevelList.Add(PowerLevelList[p - 4], Transmit_Power.High);
                            m_TransmitPowerLevelList.Add(PowerLevelList[p - 5], Transmit_Power.Max);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                // A null list, or a repeated power number hitting Dictionary.Add, throws here. The
                // exception is only logged, so the caller gets no signal and the table may be
                // partly filled.
                WindowsEvent.Log(ex.Message);
            }
        }

        /// <summary>
        /// Converts the enumerated power value into an integer Power level
        /// </summary>
        /// <param name="telemPower">Value to convert</param>
        public Int32 GetTelemetryPowerFromEnum(Telemetry_Power telemPower)
        {
            // To safeguard against communication problems occuring during emulator sessions
            // we need to return a valid result. Instruments set to High should work ok. There is
            // no reasons for expecting this to throw an error, because of the following:

            // UI drop down list is only available when transceiver connected.
            // In the case of having an emulator connection the dropdown list we return when the app restarts
            // is actually defined by the real hardware. The list MicroXT >> will always be the same.
            // so using 'High' as the default should be safe.
            Int32 nPower = 166;

            // On a matching alias this returns that level's number; with an empty telemetry table
            // the default above stays.
            foreach (KeyValuePair<Int32, Telemetry_Power> kvp in m_TelemetryPowerLevels)
            {
                nPower = kvp.Key;
                if (kvp.Value == telemPower)
                {
                    nPower = kvp.Key;
                    break;
                }
            }

            return nPower;
        }

        /// <summary>
        /// Converts an integer power level into a Telemetry_Power enum value
        /// </summary>
        /// <param name="nTelemetryPower">Value to convert to enum</param>
        /// <returns>The converted enum Telemetry_Power level</returns>
        public Telemetry_Power GetEnumFromTelemetryPower(Int32 nTelemetryPower)
        {
            // Exact lookup only, unlike GetEnumFromRangePower: an unlisted number, or an empty
            // table, gives Low.
            Telemetry_Power power = Telemetry_Power.Low;

            foreach (KeyValuePair<Int32, Telemetry_Power> kvp in m_TelemetryPowerLevels)
            {
                if (kvp.Key == nTelemetryPower)
                {
                    power = kvp.Value;
                    break;
                }
            }

            return power;
        }

        /// <summary>
        /// Gets the supported telemetry power levels as a list of Telemetry_Power
        /// </summary>
        /// <returns>List of Telemetry_Power levels</returns>
        public List<Telemetry_Power> GetPowerLevelList()
        {
            // Aliases in the table's enumeration order; the list is empty until SetPowerLevelList
            // has run.
            List<Telemetry_Power> TelemetryPowerLevelList = new List<Telemetry_Power>();
            if (m_TelemetryPowerLevels.Count > 0)
            {
                foreach (KeyValuePair<Int32, Telemetry_Power> kvp in m_TelemetryPowerLevels)
                    TelemetryPowerLevelList.Add(kvp.Value);
            }

            return TelemetryPowerLevelList;
        }
        /// <summary>
        /// Same order as GetPowerLevelList, but as enum names from ToString.
        /// </summary>
        public List<String> GetPowerLevelStringList()
        {
            List<String> TelemetryPowerLevelList = new List<string>();
            if (m_TelemetryPowerLevels.Count > 0)
            {
                foreach (KeyValuePair<Int32, Telemetry_Power> kvp in m_TelemetryPowerLevels)
                    TelemetryPowerLevelList.Add(kvp.Value.ToString());
            }

            return TelemetryPowerLevelList;
        }

        /// <summary>
        /// Sets the telemetry power levels implemented by the current beacon
        /// </summary>
        /// <param name="PowerLevelList">Power levels</param>
        public void SetPowerLevelList(List<Int32> PowerLevelList)
        {
            // There is no exception handling here, so a null list or a repeated number throws to
            // the caller after the clear, leaving the table empty or partly filled.
            m_TelemetryPowerLevels.Clear();

            // Can be a list of three/four power levels
            // 3 - High, Med, VeryLow
            // 4 - High, Low, VeryLow, Medium
            Int32 p = PowerLevelList.Count;
            // Uses the same highest-first reading as SetRangePowerLevelList, with VeryLow as the
            // lowest step. One element falls through the later checks without adding more, and
            // zero elements add nothing. Example: [200,190,180] gives 200 High, 190 Med and 180
            // VeryLow.
            if (p == 1)
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 1], Telemetry_Power.High);
            if (p == 2)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 1], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 2], Telemetry_Power.High);
                return;
            }
            if (p == 3)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 1], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 2], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 3], Telemetry_Power.High);
                return;
            }
            if (p == 4)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 1], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 2], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 3], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 4], Telemetry_Power.High);
                return;
            }
            // Beyond five elements the leading extras are ignored, as in SetRangePowerLevelList.
            if (p >= 5)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 1], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 2], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 3], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 4], Telemetry_Power.High);
                m_TelemetryPowerLevels.Add(PowerLevelList[p - 5], Telemetry_Power.Max);
                return;
            }
        }

        /// <summary>
        /// Returns the remaining life for the instruments batteries
        /// </summary>
        /// <returns>Calculated life remaining</returns>
        public override Double GetBatteryLifeRemainingAsPercent()
        {
            // Returns BatteryRemaining as loaded from XML or as set elsewhere; nothing is computed
            // here.
            return BatteryRemaining;
        }

        /// <summary>
        /// Sets whether a fixed status request using the current navigation power setting has occured.
        /// </summary>
        /// <param name="bFixedStatusComplete">Whether a fixed status reply has occured</param>
        public void SetFixedStatusCompleteFlag(Boolean bFixedStatusComplete)
        {
            // Only stores the flag; within this class, only GetFixedStatusCompleteFlag reads it.
            m_bFixedStatusFlag = bFixedStatusComplete;
        }

        /// <summary>
        /// Indicates whether a fixed status reply was received at the current navigation power setting.
        /// </summary>
        /// <returns>Has a fixed status reply been received at the current nav power.</returns>
        public Boolean GetFixedStatusCompleteFlag()
        {
            return m_bFixedStatusFlag;
        }

        // We need the ability to align power level values when a fixed status request is received
        // NavPowerAsEnum will arrive as Ultra,Low,Med etc..(via instrument files or fixed repsonse)
        // These then need to be mapped to Tele/Nav/Surf power which are stored as an integer
        // We do this here

        /// <summary>
        /// Gets and validates the nav power using the supplied enumerated power
        /// </summary>
        /// <param name="eNPL">enumerated power</param>
        /// <param name="nNavPower">Nav power to be validated</param>
        /// <param name="nSPL">Surface power to be validated</param>
        /// <param name="nTPL">Telemetry power to be validated</param>
        public override void AlignPowerLevels(Transmit_Power eNPL, ref Int32 nNavPower, ref Int32 nSPL, ref Int32 nTPL)
        {
            // Nav, surface and telemetry power all start at the number the range table holds for
            // eNPL.
            nNavPower = GetRangePowerFromEnum(eNPL);
            nSPL = nNavPower;
            nTPL = nNavPower;


            // When using a MicroXT in High power, the SPL automatically adopts the newly applied value
            // This does not happen with older firmware versions if the user sets the nav power to "High"
            // via the Utilities window => On a Tech Turb III MicroXT, surface power will remain wherever
            // it happens to have been set => Either "Low","Med" OR "Max" => Max and High share the same
            // power level so we need to be careful not to use "Max" for the surface

            if (eNPL == Transmit_Power.Max || eNPL == Transmit_Power.High)
            {
                // Telemetry power moves down only for High or Max when the table does not hold
                // exactly one level, and surface power always keeps the nav value. Four or five
                // levels pick Med; two or three pick Med on a nano unit and Low otherwise; zero
                // picks Unknown, an alias that neither Load nor the setters ever store.
                if (m_TransmitPowerLevelList.Count != 1)
                {
                    Int32 key = 0;

                    Transmit_Power newLevel = Transmit_Power.Unknown;

                    if (m_TransmitPowerLevelList.Count == 4 || m_TransmitPowerLevelList.Count == 5)
                    {
                        newLevel = Transmit_Power.Med;
                    }
                    else if (m_TransmitPowerLevelList.Count == 2 || m_TransmitPowerLevelList.Count == 3)
                    {
                        if (IsNanoTransponder)
                            newLevel = Transmit_Power.Med;
                        else
                            newLevel = Transmit_Power.Low;
                    }

                    // Finds the first level with the chosen alias. A key of 0 also means not
                    // found, so a level numbered 0 is never chosen.
                    foreach (KeyValuePair<Int32, Transmit_Power> kvp in m_TransmitPowerLevelList)
                    {
                        if (kvp.Value == newLevel)
                        {
                            key = kvp.Key;
                            break;
                        }
                    }

                    // Example: with {200 High, 190 Med, 180 Low, 170 UltraLow} and eNPL High, nav
                    // is 200, surface is 200 and telemetry is 190. With the three-entry table from
                    // SetRangePowerLevelList, which has no Low, a non-nano unit finds nothing and
                    // telemetry stays 200.
                    if (key != 0)
                    {
                        // Looking the alias up again gives back the same key, unless an earlier
                        // level shares that alias.
                        nTPL = GetRangePowerFromEnum(m_TransmitPowerLevelList[key]);
                    }
                    // nTPL is 0 only when the range lookup itself returned 0. The fallback then
                    // takes the telemetry table's number for the current TelemetryPower.
                    if (nTPL == 0)
                    {
                        nTPL = GetTelemetryPowerFromEnum(this.TelemetryPower);// set to current telemetry power just to safeguard against returning 0
                    }
                }
            }
        }

        /// <summary>
        /// Gets the correct telemetry scheme, record schemes and turnaround times that apply to a specified channel 
        /// and address.
        /// </summary>
        /// <param name="nAddress">Address to use</param>
        /// <param name="bGetFullList">Whether to use all nav interrogate channels</param>
        /// <returns>List of Channel information containing correct interrogate channel and v3 telemetry scheme</returns>
        public override List<ChannelInformation> GetChannelInfoForAddress(Int32 nAddress, bool bGetFullList = false)
        {
            // Results are built in three passes. The first pairs basic or full nav interrogate
            // channels with the shared wideband nav reply channels. The second pairs common
            // interrogates for the address with its individual reply channels and is skipped for
            // IsAvTrak2. The third pairs its individual interrogates with the family's common
            // replies and a single 320 turnaround time.
            List<ChannelInformation> Results = new List<ChannelInformation>();

            // Turnaround times run from start to end inclusive. 80 to 640 in steps of 40 gives 15
            // values (80, 120, ..., 640); the UsingExtra6GTurnAroundTimes set, 120 to 680 in steps
            // of 80, gives 8 values.
            List<Double> UTA = new List<Double>();

            // Incoming address may be <100;
            double ddStart = 80;
            double ddEnd = 640;
            double ddIncrement = 40;

            if (UsingExtra6GTurnAroundTimes)
            {
                ddStart = 120;
                ddEnd = 680;
                ddIncrement = 80;
            }

            // The bounds and steps are whole numbers, so the double additions reach the end value
            // exactly and it is included.
            for (double ddUTA = ddStart; ddUTA <= ddEnd; ddUTA += ddIncrement)
            {
                UTA.Add(ddUTA);
            }


            List<IChannel> AvailableInterrogates = new List<IChannel>();
            // A full list takes every nav interrogate channel for both signal types; otherwise
            // only the basic ones for the Low band are used, whatever FrequencyBand holds.
            if (bGetFullList)
            {
                AvailableInterrogates.AddRange(FrequencyChart.GetAllNavInterrogateChannels(SignalType.Tracking));
                AvailableInterrogates.AddRange(FrequencyChart.GetAllNavInterrogateChannels(SignalType.Positioning));
            }
            else
            {
                AvailableInterrogates.AddRange(FrequencyChart.GetBasicNavInterrogateChannels(SignalType.Tracking, Frequency_Band.Low));
                AvailableInterrogates.AddRange(FrequencyChart.GetBasicNavInterrogateChannels(SignalType.Positioning, Frequency_Band.Low));
            }
            // The reply set for this pass is every WidebandNavigationChannel in the Low band, and
            // the same array goes into every entry.
            List<IChannel> ReplyChannels = FrequencyChart.GetChannelsOfType(new Type[] 
            {
                typeof(WidebandNavigationChannel)
            }, Frequency_Band.Low);


            foreach (IChannel ic in AvailableInterrogates)
            {
                ChannelInformation ci = new ChannelInformation();

                // The check uses only the address and FrequencyBand, not ic, so either every
                // interrogate channel is added or none is.
                if (FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), nAddress, FrequencyBand) != null)
                {
                    ci.InterrogateChannel = ic;
                    ci.ReplyChannels = ReplyChannels.ToArray();
                    ci.TurnAroundTimes = UTA.ToArray();
                    Results.Add(ci);
                }
            }

            // The address is raised to at least 101 for the two later passes only, and the first
            // pass used the caller's value. Example: 50 is looked up as 101.
            if (nAddress < 101)
                nAddress = 101;

            var UTA2 = new List<Double>();

            // Rebuilt with the same rules, so UTA2 holds the same values as UTA.
            ddStart = 80;
            ddEnd = 640;
            ddIncrement = 40;

            if (UsingExtra6GTurnAroundTimes)
            {
                ddStart = 120;
                ddEnd = 680;
                ddIncrement = 80;
            }

            for (double ddUTA = ddStart; ddUTA <= ddEnd; ddUTA += ddIncrement)
            {
                UTA2.Add(ddUTA);
            }

            if (!IsAvTrak2)
            {
                List<IChannel> AvailableInterrogates2;
                // IsDmb units take the SST6 common interrogates for the address; other units take
                // the common interrogate for the address and FrequencyBand.
                if (IsDmb)
                    AvailableInterrogates2 = FrequencyChart.GetSST6CommonInterrogatesForAddress(nAddress);
                else
                    AvailableInterrogates2 = FrequencyChart.GetCommonInterrogateForAddress(nAddress, FrequencyBand);

                foreach (IChannel ic in AvailableInterrogates2)
                {
                    ChannelInformation ci = new ChannelInformation();

                    // The reply lookup does not depend on ic, so every interrogate gets the same
                    // individual reply channels, or nothing is added when the lookup returns null.
                    List<IChannel> ReplyChannels2 = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), nAddress, FrequencyBand);
                    if (ReplyChannels2 != null)
                    {
                        ci.InterrogateChannel = ic;
                        ci.ReplyChannels = ReplyChannels2.ToArray();
                        ci.TurnAroundTimes = UTA2.ToArray();
                        Results.Add(ci);
                    }
                }
            }

            // Each individual interrogate channel for the address is paired with the
            // WidebandCommonReplyChannel set that the family lookup returns for that address.
            List<IChannel> AvailableInterrogates3 = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualInterrogateChannel), nAddress, FrequencyBand);
            foreach (IChannel ic3 in AvailableInterrogates3)
            {
                ChannelInformation ci = new ChannelInformation();

                List<IChannel> ReplyChannels3 = FrequencyChart.GetChannelsOfTypeAndFamily(typeof(WidebandCommonReplyChannel), nAddress, FrequencyBand);
                if (ReplyChannels3 != null)
                {
                    ci.InterrogateChannel = ic3;
                    ci.ReplyChannels = ReplyChannels3.ToArray();
                    ci.TurnAroundTimes = new Double[] { 320 };
                    Results.Add(ci);
                }
            }
        
            return Results;
        }

        public override Boolean IsCompatible(ITransceiver iTransceiver)
        {
            // Starting true means a null transceiver, or one with no current settings, counts as
            // compatible. Otherwise its settings must implement IType4Properties and this unit
            // must have HasTelemetry set.
            Boolean bResult = true;

            if (iTransceiver != null)
            {
                var TransceiverProperties = iTransceiver.GetCurrentSettings();

                if (TransceiverProperties != null)
                {
                    if (!(TransceiverProperties is IType4Properties) || HasTelemetry == false)
                        bResult = false;
                }
            }

            return bResult;
        }


        /// <summary>
        /// Serial number for the instrument
        /// </summary>
        public String SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }

        /// <summary>
        /// Depth rating in meters for the instrument
        /// </summary>
        public Int32 DepthRatingMeters
        {
            get { return m_nDepthRatingMeters; }
            set { m_nDepthRatingMeters = value; }
        }

        /// <summary>
        /// Instrument material
        /// </summary>
        public BeaconMaterial BeaconMaterial
        {
            // Load sets this with Unknown as the default value and Save writes it back as the
            // BeaconMaterial attribute.
            get { return m_eBeaconMaterial; }
            set { m_eBeaconMaterial = value; }
        }

        /// <summary>
        /// Transducer type
        /// </summary>
        public Int32 XPTTransducerType
        {
            // Saved and loaded as the integer XPTTransducerType attribute, default 0.
            get { return m_iXPTTransducerType; }
            set { m_iXPTTransducerType = value; }
        }

        /// <summary>
        /// Time last updated from iWAND.
        /// </summary>
        public CommonTime LastUpdateFromIWand
        {
            // Neither Save nor Load writes or reads this value.
            get { return m_LastUpdateFromiWAND; }
            set { m_LastUpdateFromiWAND = value; }
        }

        /// <summary>
        /// A fixed list of all five Range_Power steps, independent of the range table.
        /// </summary>
        public List<Range_Power> GetNavRangePowerList()
        {
            return new List<Range_Power>() { Range_Power.UltraLow, Range_Power.Low, Range_Power.Medium, Range_Power.High, Range_Power.Max };
        }

        public Int32 GetNavRangePowerFromEnum(Range_Power rangePower)
        {
            return 187;
        }

    }
}
