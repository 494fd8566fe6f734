/*
 * Carries acoustic link quality readings (cross correlation, amplitude, signal to noise and
 * interference level), each with a matching link status. The values start at a sentinel meaning
 * not available, and the statuses start at the AcousticLinkStatus default. Everything is set
 * through plain properties with no checks.
 */
using System;
using Ixmebex.Observations;

namespace Ixmebex.Observations
{
    /// <summary>
    /// AcousticDiagnostics
    /// </summary>
    [Serializable()]
    public class AcousticDiagnostics : IDiagnostics
    {
        #region Class Members
        int m_XC = int.MinValue;
        int m_dBV = int.MinValue;
        /// <summary>
        /// This literal equals int.MinValue as a double, so the signal to noise value shares the
        /// not-available sentinel of the three integer readings even though it is a double.
        /// </summary>
        double m_SNR = -2147483648.0;
        int m_IFL = int.MinValue;

        /// <summary>
        /// No initialiser, so each status begins at the enum's default value until a producer
        /// assigns it. Values and statuses are independent, and setting one never updates the
        /// other.
        /// </summary>
        AcousticLinkStatus m_CrossCorrelationStatus;
        AcousticLinkStatus m_AmplitudeStatus;
        AcousticLinkStatus m_SignalToNoiseStatus;
        AcousticLinkStatus m_InterferenceLevelStatus;
        #endregion Class Members
       
        /// <summary>
        /// Class Constructor
        /// </summary>
        public AcousticDiagnostics()
        {
            // A return of int.MinValue, short.MinValue, -0x8000000 etc is considered out-of-range, or an underflow
            // or not available due to some form of acoustic link issue.
        }
               

        public int CrossCorrelationValue
        {
            get { return m_XC; }
            set { m_XC = value; }
        }

        public int AmplitudeValue
        {
            get { return m_dBV; }
            set
            {
                m_dBV = value;
            }
        }

        public double SignalToNoiseValue
        {
            get { return m_SNR; }
            set { m_SNR = value; }
        }

        public int InterferenceLevelValue
        {
            get { return m_IFL; }
            set { m_IFL = value; }
        }

        // Program signalling this data item will use this interface to 
        // provide acoustic link quality data/status to higher order applications
        // meaning J2k/AutoPipe etc can report -hey links dying..

        public AcousticLinkStatus CrossCorrelationStatus
        {
            get { return m_CrossCorrelationStatus; }
            set { m_CrossCorrelationStatus = value; }
        }

        public AcousticLinkStatus SignalToNoiseStatus
        {
            get { return m_SignalToNoiseStatus; }
            set { m_SignalToNoiseStatus = value; }
        }

        public AcousticLinkStatus AmplitudeStatus
        {
            get { return m_AmplitudeStatus; }
            set { m_AmplitudeStatus = value; }
        }

        public AcousticLinkStatus InterferenceLevelStatus
        {
            get { return m_InterferenceLevelStatus; }
            set { m_InterferenceLevelStatus = value; }
        }
    }
}
