/*
 * Immutable result of one fix from PingerTracker.FromUSBLRangeObs: L and M are the horizontal
 * offsets in depth units, Elevation is in degrees, and SNR, dBV and Valid come from the
 * observation's diagnostics and JxJyValid flag.
 */
using PingerTracking;

namespace DeviceManager.Pinger_Tracking
{
    public class PingerTrackerPositionObs : IPingerTrackerPositionObs
    {
        private readonly double m_dElevation;
        private readonly double m_dl;
        private readonly double m_dm;
        private readonly double m_dSNR;
        private readonly double m_ddBV;
        private readonly bool m_bValid;

        /// <summary>
        /// The arguments go in the order L, M, elevation, SNR, dBV, valid, which is the order
        /// PingerTracker passes them.
        /// </summary>
        public PingerTrackerPositionObs(double dl, double dm, double dElevation, double dSNR, double ddBV, bool bValid)
        {
            m_dl = dl;
            m_dm = dm;
            m_dElevation = dElevation;
            m_dSNR = dSNR;
            m_ddBV = ddBV;
            m_bValid = bValid;
        }

        public double L => m_dl;

        public double M => m_dm;

        public double Elevation => m_dElevation;
        public double SNR => m_dSNR;

        public double dBV => m_ddBV;

        public bool Valid => m_bValid;
    }
}
