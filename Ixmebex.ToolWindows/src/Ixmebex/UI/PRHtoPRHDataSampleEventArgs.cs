/*
 * Carries one attitude reading from a single sensor: device type, pitch, roll, heading, whether
 * the heading is valid, a timestamp and how many observations have been made. Every value is fixed
 * by the constructor and exposed read-only, so no handler can change the sample that other
 * handlers see.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    [Serializable]
    public class PRHtoPRHDataSampleEventArgs : EventArgs
    {
        private PRHDeviceType m_DeviceType;
        private double m_Pitch;
        private double m_Roll;
        private double m_Heading;
        private int m_NumberObservationsMade;
        private bool m_bHeadingValid;
        /// <summary>
        /// The MinValue start is always replaced by the constructor's timestamp.
        /// </summary>
        private InstrumentTime m_TimeStamp = InstrumentTime.MinValue;
      
        public PRHDeviceType DeviceType
        {
            get{return m_DeviceType;}
        }
        public double Pitch
        {
            get{return m_Pitch;}
        }
        public double Roll
        {
            get { return m_Roll; }
        }
        public double Heading
        {
            get { return m_Heading; }
        }
        public InstrumentTime TimeStamp
        {
            get { return m_TimeStamp; }
        }
        public int NumberObservationsMade
        {
            get{return m_NumberObservationsMade;}
        }
        public bool HeadingValid
        {
            get { return m_bHeadingValid; }
        }
        /// <summary>
        /// The arguments come as pitch, roll, heading, then the validity flag, the timestamp and,
        /// last, the observation count.
        /// </summary>
        public PRHtoPRHDataSampleEventArgs(PRHDeviceType t, double p, double r, double h, bool bHeadingValid, InstrumentTime ts, int nObs)
        {
            m_DeviceType = t;
            m_Pitch = p;
            m_Roll = r;
            m_Heading = h;
            m_bHeadingValid = bHeadingValid;
            m_TimeStamp = ts;
            m_NumberObservationsMade = nObs;
        }
    }
}
