/*
 * Keeps one running set of phase calibration values per frequency and persists it as an XML
 * attribute pair, alongside a tracking transceiver model that fixes its startup settings. Each
 * incoming value set is screened by its spread (largest minus smallest value). An accepted set
 * bumps a shared counter, capped at 36, and is averaged into the stored values with weight
 * 1/count. Save writes a PhaseCalDataItem child element, and Load reads such an element back, so
 * Load must be given the item element itself rather than its parent.
 */
using System;
using System.Xml;
using Ixmebex.Acoustics;
using System.Xml.Schema;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Helpers;
using System.Timers;
using System.Security.Policy;
using static Transceiver_GDT;


namespace Everyone.Ixmebex.Devices
{
    #region PhaseCalibrationData
    /// <summary>
    /// Class will hold a complete set of phase calibration data for a single frequency, I needs to be able to be 
    /// State-fullable.
    /// </summary>
    [Serializable]
    public class PhaseCalibrationData : IPhaseCalibrationData
    {
        private Double[] m_PhaseCalibrationData;
        /// <summary>
        /// Double.MinValue marks an unset frequency, matching the default Load passes when the
        /// attribute is absent.
        /// </summary>
        private Double m_dFrequency = Double.MinValue;

        /// <summary>
        /// Number of accepted sets so far, used as the averaging divisor; raised only inside
        /// IsGoodCalibrationData.
        /// </summary>
        private int m_nCalibrationCount = 0;
        private const Double _MAX_SPAN = 28.0;
        /// <summary>
        /// Once the count reaches this cap, each new set moves every value a fixed 1/36 of the way
        /// toward it instead of forming a true mean.
        /// </summary>
        private const int _MAX_CALIBRATIONS = 36;

        public PhaseCalibrationData(XmlElement e)
        {
            Load(e);
        }

        public PhaseCalibrationData(Double dFrequency, Double[] dPhaseCalibrationData)
        {
            m_dFrequency = dFrequency;
            // Acceptance here also raises the count from 0 to 1, so the first set counts as one
            // sample.
            if (IsGoodCalibrationData(dPhaseCalibrationData))
            {
                // Keeps the caller's array reference, so later averaging writes into that same
                // array.
                m_PhaseCalibrationData = dPhaseCalibrationData;
            }
            else
            {
                // A rejected set leaves the count at 0, so the next accepted set through
                // AddPhaseCalibrationData fully replaces these zeros (divisor 1).
                m_PhaseCalibrationData = new Double[dPhaseCalibrationData.Length];
                for (int i = 0;
                    i < m_PhaseCalibrationData.Length;
                    i++)
                {
                    m_PhaseCalibrationData[i] = 0;
                }
            }

        }

        public Double Frequency
        {
            get
            {
                return m_dFrequency;
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the set's spread is 30 or more. The input must
        /// have at least as many elements as the stored array, since the loop runs over the stored
        /// length.
        /// </summary>
        public bool AddPhaseCalibrationData(Double[] PhaseCalibrationData)
        {
            bool bRes = false;
            bRes = IsGoodCalibrationData(PhaseCalibrationData);
            if (bRes)
            {
                for (int i = 0;
                    i != m_PhaseCalibrationData.Length;
                    i++)
                {
                    // Incremental mean, for example stored 10 with count now 2 and new 20 gives 10
                    // + (20 - 10) / 2 = 15. After Load the count is 0, so the first accepted set
                    // replaces the loaded values.
                    m_PhaseCalibrationData[i] = m_PhaseCalibrationData[i] +
                        ((PhaseCalibrationData[i] - m_PhaseCalibrationData[i]) / m_nCalibrationCount);
                }
            }

            return bRes;
        }

        public Double[] GetPhaseCalibrationData()
        {
            return m_PhaseCalibrationData;
        }

        /// <summary>
        /// Returns max minus min, for example {-10, 5, 12} gives 22. An empty array gives MinValue
        /// minus MaxValue, which is negative infinity.
        /// </summary>
        public Double PhaseCalSpread(Double[] dPhaseCalibraionArray)
        {
            Double dMax = Double.MinValue;
            Double dMin = Double.MaxValue;

            foreach (Double dVal in dPhaseCalibraionArray)
            {
                if (dVal > dMax)
                {
                    dMax = dVal;
                }
            }

            foreach (Double dVal in dPhaseCalibraionArray)
            {
                if (dVal < dMin)
                {
                    dMin = dVal;
                }
            }

            return (dMax - dMin);

        }

        /// <summary>
        /// Not a pure check, because an accepted set also increments the shared count before any
        /// averaging uses it.
        /// </summary>
        private bool IsGoodCalibrationData(Double[] dPhaseCalibraionArray)
        {
            bool bRes = false;
            Double dMax = Double.MinValue;
            Double dMin = Double.MaxValue;

            foreach (Double dVal in dPhaseCalibraionArray)
            {
                if (dVal > dMax)
                {
                    dMax = dVal;
                }
            }

            foreach (Double dVal in dPhaseCalibraionArray)
            {
                if (dVal < dMin)
                {
                    dMin = dVal;
                }
            }

            // For example, a spread of 22 passes and {0, 31} fails. An empty array passes, since
            // its spread is negative infinity.
            if ((dMax - dMin) < 30.0)
            {
                bRes = true;
                if (m_nCalibrationCount < _MAX_CALIBRATIONS)
                {
                    m_nCalibrationCount++;
                }
                else
                {
                    m_nCalibrationCount = _MAX_CALIBRATIONS;
                }
            }

            return bRes;
        }

        /// <summary>
        /// Leaves every field unchanged when the frequency attribute is missing or Values holds no
        /// entries.
        /// </summary>
        public void Load(XmlElement e)
        {
            Double dFrequency = XMLHelper.LoadAttribute(e, "CalibrationFrequency", Double.MinValue);

            string sValues = XMLHelper.LoadAttribute(e, "Values", string.Empty);
            string[] separator = { " " };
            string[] sSplitValues = sValues.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (dFrequency != Double.MinValue)
            {
                if (sSplitValues.Length > 0)
                {
                    m_dFrequency = dFrequency;
                    m_PhaseCalibrationData = new Double[sSplitValues.Length];
                    for (int i = 0; i < sSplitValues.Length; i++)
                    {
                        // An entry that fails to parse is stored as 0. Parsing uses the current
                        // culture, as Save's ToString does.
                        Double.TryParse(sSplitValues[i], out m_PhaseCalibrationData[i]);
                    }
                }
            }
        }

        public void Save(ref XmlDocument doc, ref XmlElement e)
        {
            XmlElement node = doc.CreateElement("PhaseCalDataItem");
            e.AppendChild(node);

            XMLHelper.SaveAttribute(ref doc, ref node, "CalibrationFrequency", m_dFrequency);
            string sValues = string.Empty;
            foreach (double d in m_PhaseCalibrationData)
            {
                // Leaves a trailing space, which Load's RemoveEmptyEntries discards.
                sValues += string.Format("{0} ", d.ToString());
            }
            XMLHelper.SaveAttribute(ref doc, ref node, "Values", sValues);
        }
    }
    #endregion

    #region Scout_GDT

    /// <summary>
    /// Transceiver model whose constructor forces AHRS capability, transceiver mode both current
    /// and requested, and the extended frequency band after the base setup runs.
    /// </summary>
    [Serializable()]
    public class Scout_GDT : Transceiver_GDT, IManualCommand
    {
        public Scout_GDT(Device device,
            DeviceUID DeviceUID,
            ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp
            ) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate,
                 commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            this.GetCurrentSettings().IsAHRSCapable = true;
            this.GetCurrentSettings().OperationalMode = OperatingMode.Transceiver;
            this.GetCurrentSettings().RequestedOperationalMode = OperatingMode.Transceiver;
            this.GetCurrentSettings().FrequencyBand = global::Ixmebex.Acoustics.Interfaces.Frequency_Band.Extended;
        }

        public override string ToString()
        {
            // Fixed display name, independent of any device state.
            return string.Format("SCOUT USBL 5G");
        }

    }
    #endregion
}
