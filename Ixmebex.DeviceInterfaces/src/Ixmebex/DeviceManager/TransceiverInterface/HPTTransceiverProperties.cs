/*
 * Holds per-device settings and acoustic link diagnostics for a transceiver, on top of
 * TransceiverProperties. Three tables keyed by device level map levels to aliases: the inherited
 * telemetry and navigation-ranging tables, and a transmit table kept here. The tables are filled
 * from a raw list of levels by SetPowerLevelList and SetRangePowerLevelList, or from the
 * PowerLevels and NavPowerLevels XML sections in Load. Save and SaveDeviceTemplateData write them
 * back, always after the base class has handled its own part. Lookups go both ways between a level
 * and its alias, with fixed defaults and caps when an alias is missing, and the diagnostic setters
 * keep a matching link status in step with each value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    [Serializable]
    public class HPTTransceiverProperties : TransceiverProperties, IType4Properties, IExtendedDiagnostics
    {
        /// <summary>
        /// Set and read only through SetFixedStatusCompleteFlag and GetFixedStatusCompleteFlag, and
        /// copied by the copy constructor. It is never written to or read from XML.
        /// </summary>
        private bool m_bFixedStatusFlag;

        #region IType4Properties - From Observations to provide a Correlation line in LIRT
        /// <summary>
        /// These flags are plain stored values with no logic of their own; nothing in this class
        /// reads them.
        /// </summary>
        public bool CorrelationScore { get; set; }
        public bool SignalToNoiseLevel { get; set; }
        public bool SignalRelativeToFullScale { get; set; }
        public bool DopplerEstimate { get; set; }
        public bool ChannelPlotDetectionEstimate { get; set; }
        public bool TelemetryReceived { get; set; }
        public bool TelemetryErrors { get; set; }
        public bool ChirpDetectionDiagnostics { get; set; }
        public bool DetectionElement { get; set; }
        public bool SpatialCorrelationResults { get; set; }
        public bool MultiChannelDiagnostics { get; set; }
        public bool InterferenceLevel { get; set; }
        public bool SignalInBandNoise { get; set; }
        public bool SignalLevel { get; set; }
        public bool TrueTimeOfFlight { get; set; }


        /// <summary>
        /// Stored exactly as given; unlike the diagnostic values below, it has no derived status.
        /// </summary>
        public int DetectionElementValue { get; set; }
        int m_iCrossCorrelationValue;
        /// <summary>
        /// Each of the four diagnostic values below pairs with a read-only status. The setter is
        /// the only place the status is recomputed, so assigning a backing field directly leaves
        /// value and status out of step.
        /// </summary>
        public int CrossCorrelationValue
        {
            get
            {
                return m_iCrossCorrelationValue;
            }
            set
            {
                m_iCrossCorrelationValue = value;
                m_CrossCorrelationStatus = DiagnosticUtils.GetCrossCorrelationStatusfromValue(m_iCrossCorrelationValue);
            }
        }
        AcousticLinkStatus m_CrossCorrelationStatus;
        /// <summary>
        /// There is no setter. The status changes only when CrossCorrelationValue is set, or when
        /// the copy constructor copies it.
        /// </summary>
        public AcousticLinkStatus CrossCorrelationStatus { get { return m_CrossCorrelationStatus; } }

        double m_iSignalToNoiseValue;
        public double SignalToNoiseValue
        {
            get
            {
                return m_iSignalToNoiseValue;
            }
            set
            {
                m_iSignalToNoiseValue = value;
                m_SignalToNoiseStatus = DiagnosticUtils.GetSignalToNoiseStatusfromValue(m_iSignalToNoiseValue);
            }
        }
        AcousticLinkStatus m_SignalToNoiseStatus;
        /// <summary>
        /// Read-only, like the other statuses; it follows SignalToNoiseValue through that
        /// property's setter.
        /// </summary>
        public AcousticLinkStatus SignalToNoiseStatus { get { return m_SignalToNoiseStatus; } }


        int m_iAmplitudeValue;
        public int AmplitudeValue
        {
            get
            {
                return m_iAmplitudeValue;
            }
            set
            {
                m_iAmplitudeValue = value;
                m_AmplitudeStatus = DiagnosticUtils.GetAmplitudeStatusfromValue(m_iAmplitudeValue);
            }
        }
        AcousticLinkStatus m_AmplitudeStatus;
        public AcousticLinkStatus AmplitudeStatus { get { return m_AmplitudeStatus; } }

        int m_iInterferenceLevelValue;
        public int InterferenceLevelValue
        {
            get
            {
                return m_iInterferenceLevelValue;
            }
            set
            {
                m_iInterferenceLevelValue = value;
                m_InterferenceLevelStatus = DiagnosticUtils.GetInterferenceLevelStatusfromValue(m_iInterferenceLevelValue);
            }
        }

        AcousticLinkStatus m_InterferenceLevelStatus;
        public AcousticLinkStatus InterferenceLevelStatus { get { return m_InterferenceLevelStatus; } }

        int m_iForwardErrorCorrectionValue;
        /// <summary>
        /// Unlike the other diagnostic values, this one has no derived status, and its setter only
        /// stores it.
        /// </summary>
        public int ForwardErrorCorrectionValue
        {
            get
            {
                return m_iForwardErrorCorrectionValue;
            }
            set
            {
                m_iForwardErrorCorrectionValue = value;
            }
        }
        #endregion

        /// <summary>
        /// Alias table for transmit levels, keyed by device level. It starts empty and is filled
        /// only by SetPowerLevelList, so until then GetRangePowerFromEnum returns its default.
        /// </summary>
        Dictionary<int, Transmit_Power> m_TransmitPowerList = new Dictionary<int, Transmit_Power>();

        /// <summary>
        /// Property Constructor
        /// </summary>
        public HPTTransceiverProperties()
            : base()
        {
            //add default power settings
            this.TelemetryPower = Telemetry_Power.Unknown;
            // Default navigation ranging table, used until Load or SetRangePowerLevelList replaces
            // it. Keys are device levels, so alias lookups give 166 for UltraLow through 202 for
            // Max.
            m_NavRangingPowerLevels.Add(166, Range_Power.UltraLow);
            m_NavRangingPowerLevels.Add(175, Range_Power.Low);
            m_NavRangingPowerLevels.Add(181, Range_Power.Medium);
			m_NavRangingPowerLevels.Add(196, Range_Power.High);
            m_NavRangingPowerLevels.Add(202, Range_Power.Max);
        }

        /// <summary>
        /// Copies from an existing instance. A null source leaves every field declared here at its
        /// default.
        /// </summary>
        public HPTTransceiverProperties(HPTTransceiverProperties hptTransceiverProperties)
            : base((TransceiverProperties)hptTransceiverProperties)
        {
            if (hptTransceiverProperties != null)
            {
                // Backing fields are copied directly rather than through the setters. The statuses
                // are taken as they were, and DiagnosticUtils is not called again.
                m_iCrossCorrelationValue = hptTransceiverProperties.m_iCrossCorrelationValue;
                m_CrossCorrelationStatus = hptTransceiverProperties.m_CrossCorrelationStatus;
                m_iSignalToNoiseValue = hptTransceiverProperties.m_iSignalToNoiseValue;
                m_SignalToNoiseStatus = hptTransceiverProperties.m_SignalToNoiseStatus;
                m_iAmplitudeValue = hptTransceiverProperties.m_iAmplitudeValue;
                m_AmplitudeStatus = hptTransceiverProperties.m_AmplitudeStatus;
                m_iInterferenceLevelValue = hptTransceiverProperties.m_iInterferenceLevelValue;
                m_InterferenceLevelStatus = hptTransceiverProperties.m_InterferenceLevelStatus;
                m_iForwardErrorCorrectionValue = hptTransceiverProperties.m_iForwardErrorCorrectionValue;


                m_bFixedStatusFlag = hptTransceiverProperties.m_bFixedStatusFlag;

                CorrelationScore = hptTransceiverProperties.CorrelationScore;
                SignalToNoiseLevel = hptTransceiverProperties.SignalToNoiseLevel;
                SignalRelativeToFullScale = hptTransceiverProperties.SignalRelativeToFullScale;
                DopplerEstimate = hptTransceiverProperties.DopplerEstimate;
                ChannelPlotDetectionEstimate = hptTransceiverProperties.ChannelPlotDetectionEstimate;
                TelemetryReceived = hptTransceiverProperties.TelemetryReceived;
                TelemetryErrors = hptTransceiverProperties.TelemetryErrors;
                ChirpDetectionDiagnostics = hptTransceiverProperties.ChirpDetectionDiagnostics;
                DetectionElement = hptTransceiverProperties.DetectionElement;
                SpatialCorrelationResults = hptTransceiverProperties.SpatialCorrelationResults;
                MultiChannelDiagnostics = hptTransceiverProperties.MultiChannelDiagnostics;
                InterferenceLevel = hptTransceiverProperties.InterferenceLevel;
                SignalInBandNoise = hptTransceiverProperties.SignalInBandNoise;
                SignalLevel = hptTransceiverProperties.SignalLevel;
                TrueTimeOfFlight = hptTransceiverProperties.TrueTimeOfFlight;
                DetectionElementValue = hptTransceiverProperties.DetectionElementValue;

                m_TxRxMode = hptTransceiverProperties.TxRxMode;
                m_TransmitPowerList = new Dictionary<int, Transmit_Power>(hptTransceiverProperties.m_TransmitPowerList);
            }
        }

        public override Ixmebex.DeviceManager.Interface.DeviceProperties Clone()
        {
            // Returns a new instance built by the copy constructor, typed as the base
            // DeviceProperties.
            return new HPTTransceiverProperties(this);
        }

        #region Public Methods
        /// <summary>
        /// load information from xml
        /// </summary>
        /// <param name="xmlSettings">the xml element holding the settings</param>
        /// <returns></returns>
        public override bool Load(XmlElement xmlSettings)
        {
            // Starts false. It becomes true only when the base load succeeds and at least one of
            // the PowerLevels or NavPowerLevels sections is found.
            bool bRes = false;

            if (base.Load(xmlSettings))
            {
                // GetElementsByTagName searches all descendants. The first PowerLevels element in
                // document order is used even if it is nested deeper, and any later ones are
                // ignored.
                XmlNodeList PowerLevelsSetup = xmlSettings.GetElementsByTagName("PowerLevels");
                if (PowerLevelsSetup.Count > 0)
                {
                    XmlElement PowerLevelsElem = PowerLevelsSetup[0] as XmlElement;

                    if (PowerLevelsElem != null)
                    {
                        XmlNodeList PowerLevelNodes = PowerLevelsElem.ChildNodes;

                        if (PowerLevelNodes != null)
                        {
                            // The telemetry table is cleared only when a PowerLevels section
                            // exists; without one, the table keeps what it held before.
                            m_TelemetryPowerLevels.Clear();
                            // The foreach casts every child to XmlElement, so the section must
                            // contain only element children.
                            foreach (XmlElement CurrentPowerLevelElmement in PowerLevelNodes)
                            {
                                if (CurrentPowerLevelElmement.Name == "PowerLevel")
                                {
                                    // A missing or unrecognised alias gives Unknown and the entry
                                    // is skipped; a missing Level reads as 0.
                                    Telemetry_Power Alias = XMLHelper.LoadEnumAttribute<Telemetry_Power>(CurrentPowerLevelElmement, "Alias", Telemetry_Power.Unknown);
                                    int iLevel = XMLHelper.LoadAttribute(CurrentPowerLevelElmement, "Level", 0);

                                    if (Alias != Telemetry_Power.Unknown)
                                    {
                                        // When two entries share a level, the first one read wins
                                        // and later ones are dropped without notice.
                                        if (!m_TelemetryPowerLevels.ContainsKey(iLevel))
                                            m_TelemetryPowerLevels.Add(iLevel, Alias);
                                    }
                                }
                            }
                            bRes = true;
                        }
                    }
                }

              
                XmlNodeList NavPowerLevelsSetup = xmlSettings.GetElementsByTagName("NavPowerLevels");
                // Like the telemetry table, the ranging table is cleared only when a
                // NavPowerLevels section exists; without one, the table keeps what it held before.
                if (NavPowerLevelsSetup.Count > 0)
                {
                    XmlElement NavPowerLevelsElem = NavPowerLevelsSetup[0] as XmlElement;

                    if (NavPowerLevelsElem != null)
                    {
                        XmlNodeList PowerLevelNodes = NavPowerLevelsElem.ChildNodes;

                        if (PowerLevelNodes != null)
                        {
                            m_NavRangingPowerLevels.Clear();
                            foreach (XmlElement CurrentPowerLevelElmement in PowerLevelNodes)
                            {
                                if (CurrentPowerLevelElmement.Name == "NavPowerLevel")
                                {
                                    // Same rules as the telemetry entries: Unknown aliases are
                                    // skipped, missing levels read as 0, and duplicates keep the
                                    // first entry.
                                    Range_Power Alias = XMLHelper.LoadEnumAttribute<Range_Power>(CurrentPowerLevelElmement, "Alias", Range_Power.Unknown);
                                    int iLevel = XMLHelper.LoadAttribute(CurrentPowerLevelElmement, "Level", 0);

                                    if (Alias != Range_Power.Unknown)
                                    {
                                        if (!m_NavRangingPowerLevels.ContainsKey(iLevel))
                                            m_NavRangingPowerLevels.Add(iLevel, Alias);
                                    }
                                }
                            }
                            bRes = true;
                        }
                    }
                }
            }
            // Example: the base load succeeds, PowerLevels is absent and NavPowerLevels is
            // present. The telemetry table is kept, the ranging table is replaced and the result
            // is true.
            return bRes;
        }

        /// <summary>
        /// save transceiver information to xml
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="SettingsElement"></param>
        /// <returns></returns>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bRes = false;

            // Writes the base settings first. If that fails, nothing is appended and false is
            // returned.
            if (base.Save(doc, ref SettingsElement))
            {
                // Writes the same element and attribute names that Load reads back: PowerLevel
                // children with Alias and Level, then the NavPowerLevels section, each in its
                // table's enumeration order.
                XmlElement PowerLevelsSetup = doc.CreateElement("PowerLevels");
                SettingsElement.AppendChild(PowerLevelsSetup);

                foreach (KeyValuePair<int, Telemetry_Power> PowerLevel in m_TelemetryPowerLevels)
                {
                    XmlElement PowerLevelElem = doc.CreateElement("PowerLevel");
                    XMLHelper.SaveEnumAttribute<Telemetry_Power>(ref doc, ref PowerLevelElem, "Alias", PowerLevel.Value);
                    XMLHelper.SaveAttribute(ref doc, ref PowerLevelElem, "Level", PowerLevel.Key);
                    PowerLevelsSetup.AppendChild(PowerLevelElem);
                }


                // An empty ranging table still writes an empty NavPowerLevels element, which Load
                // turns back into an empty table.
                XmlElement NavPowerLevelsSetup = doc.CreateElement("NavPowerLevels");
                SettingsElement.AppendChild(NavPowerLevelsSetup);

                foreach (KeyValuePair<int, Range_Power> PowerLevel in m_NavRangingPowerLevels)
                {
                    XmlElement PowerLevelElem = doc.CreateElement("NavPowerLevel");
                    XMLHelper.SaveEnumAttribute<Range_Power>(ref doc, ref PowerLevelElem, "Alias", PowerLevel.Value);
                    XMLHelper.SaveAttribute(ref doc, ref PowerLevelElem, "Level", PowerLevel.Key);
                    NavPowerLevelsSetup.AppendChild(PowerLevelElem);
                }


                // True once both sections are appended, even when either table is empty.
                bRes = true;
            }

            return bRes;
        }

        /// <summary>
        /// save transceiver TDT information to xml
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="SettingsElement"></param>
        /// <returns></returns>
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bRes = false;

            // Writes the same two power sections as Save, but after the base template data instead
            // of the base settings.
            if (base.SaveDeviceTemplateData(doc, ref SettingsElement))
            {
                XmlElement PowerLevelsSetup = doc.CreateElement("PowerLevels");
                SettingsElement.AppendChild(PowerLevelsSetup);

                foreach (KeyValuePair<int, Telemetry_Power> PowerLevel in m_TelemetryPowerLevels)
                {
                    XmlElement PowerLevelElem = doc.CreateElement("PowerLevel");
                    XMLHelper.SaveEnumAttribute<Telemetry_Power>(ref doc, ref PowerLevelElem, "Alias", PowerLevel.Value);
                    XMLHelper.SaveAttribute(ref doc, ref PowerLevelElem, "Level", PowerLevel.Key);
                    PowerLevelsSetup.AppendChild(PowerLevelElem);
                }


                XmlElement NavPowerLevelsSetup = doc.CreateElement("NavPowerLevels");
                SettingsElement.AppendChild(NavPowerLevelsSetup);

                foreach (KeyValuePair<int, Range_Power> PowerLevel in m_NavRangingPowerLevels)
                {
                    XmlElement PowerLevelElem = doc.CreateElement("NavPowerLevel");
                    XMLHelper.SaveEnumAttribute<Range_Power>(ref doc, ref PowerLevelElem, "Alias", PowerLevel.Value);
                    XMLHelper.SaveAttribute(ref doc, ref PowerLevelElem, "Level", PowerLevel.Key);
                    NavPowerLevelsSetup.AppendChild(PowerLevelElem);
                }

                bRes = true;
            }

            return bRes;
        }

        public Transmit_Power GetEnumFromRangePower(int nTelemetryPower)
        {
            return Transmit_Power.Unknown;
        }


        /// <summary>
        /// set the power level list
        /// </summary>
        /// <param name="PowerLevelList">List of power levels</param>
        public void SetRangePowerLevelList(List<int> PowerLevelList)
        {
            // The list is read from its end: the last entry gets the lowest alias and each earlier
            // entry the next alias up. Only the last five entries are used, and an empty list
            // leaves the table empty.
            m_NavRangingPowerLevels.Clear();

            // A null list throws here after the table has already been cleared. Repeated levels
            // make Dictionary.Add throw, which leaves the table partly filled.
            int iNumLevels = PowerLevelList.Count;

            // With a single entry, it becomes High and no other alias exists.
            if (iNumLevels == 1)
            {
                //just the high level
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Range_Power.High);
            }
            if (iNumLevels == 2)
            {
                //just the low and high levels
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Range_Power.Low);
                // With two entries, the last is Low and the first is High. Lookups for UltraLow,
                // Medium or Max then find nothing and fall back to the default.
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Range_Power.High);
            }
            else if (iNumLevels == 3)
            {
                //ultralow, low and high levels
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Range_Power.UltraLow);
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Range_Power.Low);
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 3)], Range_Power.High);
            }
			else if (iNumLevels == 4)
			{
				//ultralow, low, medium and high levels
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Range_Power.UltraLow);
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Range_Power.Low);
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 3)], Range_Power.Medium);
                m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 4)], Range_Power.High);
			}
            else if (iNumLevels >= 5)
            {
				// Example: [202, 196, 181, 175, 166] gives 166 UltraLow, 175 Low, 181 Medium, 196
				// High and 202 Max, matching the constructor defaults. A sixth leading entry would
				// be ignored.
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Range_Power.UltraLow);
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Range_Power.Low);
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 3)], Range_Power.Medium);
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 4)], Range_Power.High);
				m_NavRangingPowerLevels.Add(PowerLevelList[(iNumLevels - 5)], Range_Power.Max);
            }
        }

        /// <summary>
        /// Gets the nav range power from enum.
        /// </summary>
        /// <param name="rangePower">The range power.</param>
        /// <returns></returns>
        public int GetNavRangePowerFromEnum(Range_Power rangePower)
        {
            //default
            int iRes = 187;

            // Linear search for the first level carrying the alias; if none matches, the default
            // 187 is kept.
            foreach (KeyValuePair<int, Range_Power> entry in m_NavRangingPowerLevels)
            {
                if (entry.Value == rangePower)
                {
                    iRes = entry.Key;
                    break;
                }
            }

            // Example with the constructor defaults: Max maps to 202, and outside MRT and the
            // Mf105khz band the method returns 199. If Max is not in the table, the default 187
            // becomes 184.
            if (rangePower == Range_Power.Max)
                if (!IsMRT())   // if MRT use the high power value for the max range setting
                    if (FrequencyBand != Frequency_Band.Mf105khz) // For now TX level for MF1.05 Max RangePower and power fixed..hence not apply reduced Tx power
                        //here we reduce the mux power by 3 units ( -6dB) if the RangePower is Max. This is to fix the problem with Cavitation at shallow depth for HPT6K/15k/C20k/C7/DCXO
                        iRes = iRes - 3;

            return iRes;
        }


        /// <summary>
        /// gets the power level from an enum
        /// </summary>
        /// <param name="telemetryGain">gain enum</param>
        /// <returns></returns>
        public virtual int GetTelemetryLinearGainFromEnum(Gain_Levels telemetryGain)
        {
            // Fixed table that does not use the device tables. Unknown, or any value not listed,
            // falls through and returns Int32.MinValue.
            int iRes = Int32.MinValue;

            switch (telemetryGain)
            {
                case Gain_Levels.UltraLow:
                    {
                        iRes = 0;
                        break;
                    }
                case Gain_Levels.Low:
                    {
                        iRes = 20;
                        break;
                    }
                case Gain_Levels.Medium:
                    {
                        iRes = 40;
                        break;
                    }
                case Gain_Levels.High:
                    {
                        iRes = 60;
                        break;
                    }
                case Gain_Levels.Max:
                    {
                        iRes = 70;
                        break;
                    }
            }

            return iRes;
        }

        /// <summary>
        /// gets the power level enum from a level
        /// </summary>
        /// <param name="nLinearGain">the level</param>
        /// <returns></returns>
        public Gain_Levels GetEnumFromTelemetryLinearGain(int nLinearGain)
        {
            Gain_Levels enumRes = Gain_Levels.Unknown;

            // The bands cover every integer, so Unknown is never returned: up to 10 (including
            // negatives) is UltraLow, 11–30 Low, 31–50 Medium, 51–60 High, and above 60 Max. The
            // gains 0, 20, 40, 60 and 70 from GetTelemetryLinearGainFromEnum each map back to
            // their own level.
            if (nLinearGain <= 10)
            {
                enumRes = Gain_Levels.UltraLow;
            }
            else if ((nLinearGain > 10) && (nLinearGain <= 30))
            {
                enumRes = Gain_Levels.Low;
            }
            else if ((nLinearGain > 30) && (nLinearGain <= 50))
            {
                enumRes = Gain_Levels.Medium;
            }
            else if ((nLinearGain > 50) && (nLinearGain <= 60))
            {
                enumRes = Gain_Levels.High;
            }
            else if (nLinearGain > 60)
            {
                enumRes = Gain_Levels.Max;
            }

            return enumRes;
        }

        /// <summary>
        /// gets the power level from an enum
        /// </summary>
        /// <param name="telemPower">power enum</param>
        /// <returns></returns>
        public int GetTelemetryPowerFromEnum(Telemetry_Power telemPower)
        {
            // Returns the first level whose alias matches; if the alias is absent, 166 is
            // returned.
            int iRes = 166; //default

            foreach (KeyValuePair<int, Telemetry_Power> entry in m_TelemetryPowerLevels)
            {
                if (entry.Value == telemPower)
                {
                    iRes = entry.Key;
                    break;
                }
            }

            // if this device is not listed then choose a value that is kind of in the middle of what is actually available
            if (iRes == int.MinValue)
            {
                int nEntryCount = m_TelemetryPowerLevels.Count;

                if (nEntryCount > 0)
                {
                    int n = 0;
                    int nSelectedEntry = (int)Math.Ceiling((double)nEntryCount / 2);
                    foreach (int nTelemetryPower in m_TelemetryPowerLevels.Keys)
                    {
                        if (n == nSelectedEntry)
                        {
                            iRes = nTelemetryPower;
                            break;
                        }
                        n++;
                    }
                }
            }

            // if value has been determined in NVT that power should be fixed to max of HPT C-7
            if (iRes > 190)
                iRes = 190;

            // Any level above 190 has been lowered to 190 by here. A Max stored at 202 comes back
            // as 190, while 166 and other lower levels pass through unchanged.
            return iRes;
        }

        /// <summary>
        /// gets the power level enum from a level
        /// </summary>
        /// <param name="nTelemetryPower">the level</param>
        /// <returns></returns>
        public Telemetry_Power GetEnumFromTelemetryPower(int nTelemetryPower)
        {
            // Exact match on the level only. Any level not in the table returns Low rather than
            // Unknown.
            Telemetry_Power enumRes = Telemetry_Power.Low;

            foreach (KeyValuePair<int, Telemetry_Power> entry in m_TelemetryPowerLevels)
            {
                if (entry.Key == nTelemetryPower)
                {
                    enumRes = entry.Value;
                    break;
                }
            }

            return enumRes;
        }

        /// <summary>
        /// gets the power level list
        /// </summary>
        /// <returns>list of telemetry power</returns>
        public override List<Telemetry_Power> GetTelemetryPowerLevelList()
        {
            // Aliases come back in the table's enumeration order, without their levels; an empty
            // table gives an empty list.
            List<Telemetry_Power> PowerLevelList = new List<Telemetry_Power>();

            foreach (KeyValuePair<int, Telemetry_Power> entry in m_TelemetryPowerLevels)
            {
                PowerLevelList.Add(entry.Value);
            }

            return PowerLevelList;
        }

        private void SetTransmitPowerLevelList(List<int> PowerLevelList)
        {
            // Same end-first mapping as SetRangePowerLevelList, but using Transmit_Power aliases
            // and the transmit table. Levels are stored unchanged, including the fifth-from-end
            // one as Max.
            m_TransmitPowerList.Clear();

            int iNumLevels = PowerLevelList.Count;

            if (iNumLevels == 1)
            {
                //just the high level
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 1)], Transmit_Power.High);
            }
            if (iNumLevels == 2)
            {
                //just the low and high levels
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 1)], Transmit_Power.Low);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 2)], Transmit_Power.High);
            }
            else if (iNumLevels == 3)
            {
                //ultralow, low and high levels
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 1)], Transmit_Power.UltraLow);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 2)], Transmit_Power.Low);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 3)], Transmit_Power.High);
            }
            else if (iNumLevels == 4)
            {
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 1)], Transmit_Power.UltraLow);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 2)], Transmit_Power.Low);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 3)], Transmit_Power.Med);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 4)], Transmit_Power.High);
            }
            else if (iNumLevels >= 5)
            {
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 1)], Transmit_Power.UltraLow);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 2)], Transmit_Power.Low);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 3)], Transmit_Power.Med);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 4)], Transmit_Power.High);
                m_TransmitPowerList.Add(PowerLevelList[(iNumLevels - 5)], Transmit_Power.Max);
            }
        }

        /// <summary>
        /// set the power level list
        /// </summary>
        /// <param name="PowerLevelList">List of power levels</param>
        public void SetPowerLevelList(List<int> PowerLevelList)
        {
            // key is the power
            // value is the enumerated power
            SetTransmitPowerLevelList(PowerLevelList);

            // Runs after the transmit table has been rebuilt from the same list. A repeated level
            // throws there first, so the telemetry table is left as it was.
            m_TelemetryPowerLevels.Clear();

            int iNumLevels = PowerLevelList.Count;

            if (iNumLevels == 1)
            {
                //just the high level
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Telemetry_Power.High);
            }
            if (iNumLevels == 2)
            {
                //just the low and high levels
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Telemetry_Power.High);
            }
            else if (iNumLevels == 3)
            {
                //verylow, low and high levels
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 3)], Telemetry_Power.High);
            }
            else if (iNumLevels == 4)
            {
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 3)], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 4)], Telemetry_Power.High);
            }
            else if (iNumLevels >= 5)
            {
                // Example: [210, 185, 170, 160, 150] gives 150 VeryLow, 160 Low, 170 Med, 185 High
                // and 190 Max. The telemetry table uses VeryLow where the other tables use
                // UltraLow.
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 1)], Telemetry_Power.VeryLow);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 2)], Telemetry_Power.Low);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 3)], Telemetry_Power.Med);
                m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 4)], Telemetry_Power.High);

                // The fifth-from-end level is stored as Max when below 190; from 190 up, Max is
                // stored under 190. If that key is already used by a lower alias, no Max entry is
                // added at all.
                int iHPTC7Max = 190;

                // If MD NVT value exceeds the max value of 190 into the Telemetry Power Alias dictionary
                if (PowerLevelList[(iNumLevels - 5)] >= iHPTC7Max)
                {
                    if (!m_TelemetryPowerLevels.ContainsKey(iHPTC7Max))
                        m_TelemetryPowerLevels.Add(iHPTC7Max, Telemetry_Power.Max);
                }
                else if (!m_TelemetryPowerLevels.ContainsKey(PowerLevelList[(iNumLevels - 5)]))
                    m_TelemetryPowerLevels.Add(PowerLevelList[(iNumLevels - 5)], Telemetry_Power.Max);
            }
        }

        /// <summary>
        /// gets the power level list
        /// </summary>
        /// <returns>the power level list</returns>
        public List<Telemetry_Power> GetPowerLevelList()
        {
            // Gives the same result as GetTelemetryPowerLevelList; the Count check only skips an
            // empty loop.
            List<Telemetry_Power> PowerLevelList = new List<Telemetry_Power>();

            if (m_TelemetryPowerLevels.Count > 0)
            {
                foreach (KeyValuePair<int, Telemetry_Power> entry in m_TelemetryPowerLevels)
                {
                    PowerLevelList.Add(entry.Value);
                }
            }

            return PowerLevelList;
        }

        public void SetFixedStatusCompleteFlag(bool bFixedStatusComplete)
        {
            // Plain setter for the flag; nothing in this class acts on it.
            m_bFixedStatusFlag = bFixedStatusComplete;
        }

        public bool GetFixedStatusCompleteFlag()
        {
            return m_bFixedStatusFlag;
        }
        
        /// <summary>
        /// gets the range power list
        /// </summary>
        /// <returns>list of Range power</returns>
        public List<Range_Power> GetNavRangePowerList()
        {
            // Aliases of the ranging table in enumeration order, with the levels dropped.
            List<Range_Power> PowerLevelList = new List<Range_Power>();

            foreach (KeyValuePair<int, Range_Power> entry in m_NavRangingPowerLevels)
            {
                PowerLevelList.Add(entry.Value);
            }

            return PowerLevelList;
        }

        public int GetRangePowerFromEnum(Transmit_Power rangePower)
        {
            //default
            int iRes = 187;

            // Searches the transmit table, which is separate from the ranging table used by
            // GetNavRangePowerFromEnum, and applies no Max reduction. Returns 187 while the table
            // is empty or lacks the alias.
            foreach (KeyValuePair<int, Transmit_Power> entry in m_TransmitPowerList)
            {
                if (entry.Value == rangePower)
                {
                    iRes = entry.Key;
                    break;
                }
            }

            return iRes;
        }
        #endregion
    }
}
