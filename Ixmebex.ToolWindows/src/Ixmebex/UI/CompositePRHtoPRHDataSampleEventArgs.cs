/*
 * Carries a paired snapshot from two VRUs in one event, each with its running observation count,
 * latest raw pitch and roll, and sample time. Values are set once by the constructor and read
 * through get-only properties, so a received instance never changes.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using System;

namespace Ixmebex.UI
{
    [Serializable()]
    public class CompositePRHtoPRHDataSampleEventArgs : EventArgs
    {
        #region Properties: Private
        private int m_nNumberVRUObs1;
        private double m_dVRUPitchRaw1;
        private double m_dVRURollRaw1;
        /// <summary>
        /// The MinValue initialisers are always replaced by the constructor, so an instance holds
        /// whatever time the sender passed, which may itself be MinValue.
        /// </summary>
        private InstrumentTime m_dtVRUTimeStamp1 = InstrumentTime.MinValue;

        private int m_nNumberVRUObs2;
        private double m_dVRUPitchRaw2;
        private double m_dVRURollRaw2;
        private InstrumentTime m_dtVRUTimeStamp2 = InstrumentTime.MinValue;
        #endregion Properties: Private

        #region Properties: Pulbic
        public int NumberVRUObservations1 { get { return m_nNumberVRUObs1; } }
        public double VRUCurrentPitch1 { get { return m_dVRUPitchRaw1; } }
        public double VRUCurrentRoll1 { get { return m_dVRURollRaw1; } }
        public InstrumentTime VRUTimeStamp1 { get { return m_dtVRUTimeStamp1; } }
        
        public int NumberVRUObservations2 { get { return m_nNumberVRUObs2; } }
        public double VRUCurrentPitch2 { get { return m_dVRUPitchRaw2; } }
        public double VRUCurrentRoll2 { get { return m_dVRURollRaw2; } }
        public InstrumentTime VRUTimeStamp2 { get { return m_dtVRUTimeStamp2; } }
        #endregion Properties: Pulbic

        /// <summary>
        /// Arguments come in two groups of four, first VRU then second, each ordered count, pitch,
        /// roll, time; swapping the groups silently swaps the devices.
        /// </summary>
        public CompositePRHtoPRHDataSampleEventArgs(int numVruObs1, double vruPitchRaw1, double vruRollRaw1, InstrumentTime vruTimeStamp1,
                                                    int numVruObs2, double vruPitchRaw2, double vruRollRaw2, InstrumentTime vruTimeStamp2)
        {
            m_nNumberVRUObs1 = numVruObs1;
            m_dVRUPitchRaw1 = vruPitchRaw1;
            m_dVRURollRaw1 = vruRollRaw1;
            m_dtVRUTimeStamp1 = vruTimeStamp1;

            m_nNumberVRUObs2 = numVruObs2;
            m_dVRUPitchRaw2 = vruPitchRaw2;
            m_dVRURollRaw2 = vruRollRaw2;
            m_dtVRUTimeStamp2 = vruTimeStamp2;
        }
    }
}
