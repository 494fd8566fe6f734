/*
 * Holds receive-side settings for one acoustic pulse: attenuation, detection and validation
 * thresholds, window start and stop times in seconds, telemetry and spatial-correlation flags, and
 * the band copied from the channel. Unset numbers are marked with Int32.MinValue or NaN rather
 * than null. CompareTo orders pulses by window start time.
 */
using System;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
    [Serializable]
	public class ReceivePulse : AcousticPulse, IReceivePulse
    {
		private int m_nAttenuation;
		private double m_dDetectionThreshold;
		private double m_dValidationThreshold;
		private double m_dAcousticWindowStartTime_Secs;
		private double m_dAcousticWindowStopTime_Secs;

        private bool m_bHasTelemetry;
		private bool m_bSpatialCorrelation;
		private Int32 m_nFrequencyBand;

		/// <summary>
		/// Marks every setting unset: attenuation is Int32.MinValue and the thresholds and window
		/// times are NaN. The band and both flags keep their defaults of 0 and false.
		/// </summary>
		public ReceivePulse()
			: base()
		{
			m_nAttenuation = Int32.MinValue;
			m_dDetectionThreshold = Double.NaN;
			m_dValidationThreshold = Double.NaN;
			m_dAcousticWindowStartTime_Secs = Double.NaN;
			m_dAcousticWindowStopTime_Secs = Double.NaN;
		}

        /// <summary>
        /// Starts with attenuation 10 and NaN thresholds and window times. The band is copied only
        /// when a channel is given and otherwise stays 0.
        /// </summary>
        public ReceivePulse(IChannel iChannel)
            : base(iChannel)
        {
            m_nAttenuation = 10;
            m_dDetectionThreshold = Double.NaN;
            m_dValidationThreshold = Double.NaN;
            m_dAcousticWindowStartTime_Secs = Double.NaN;
            m_dAcousticWindowStopTime_Secs = Double.NaN;
			if (iChannel != null)
				m_nFrequencyBand = (Int32)iChannel.Band;
        }

		public ReceivePulse(IChannel iChannel, int eAttenuation,
			double dDetectionThreshold, double dValidationThreshold,
			double nAcousticWindowStartTime, double nAcousticWindowStopTime, int nEnable, bool bHasTelemetry = false, bool bSpatialCorrelation = false)
			: base(iChannel)
		{
            m_bHasTelemetry = bHasTelemetry;
			m_bSpatialCorrelation = bSpatialCorrelation;

			m_nAttenuation = eAttenuation;
			m_dDetectionThreshold = dDetectionThreshold;
			m_dValidationThreshold = dValidationThreshold;
			m_dAcousticWindowStartTime_Secs = nAcousticWindowStartTime;
			m_dAcousticWindowStopTime_Secs = nAcousticWindowStopTime;

			if (iChannel != null)
				m_nFrequencyBand = (Int32)iChannel.Band;
		}

		/// <summary>
		/// Reads and writes the attenuation field, the same value the constructors set.
		/// </summary>
		public virtual int Gain
		{
			get { return m_nAttenuation; }
			set { m_nAttenuation = value; }
		}

		public virtual double DetectionThreshold
		{
			get { return m_dDetectionThreshold; }
			set { m_dDetectionThreshold = value; }
		}

		public virtual double ValidationThreshold
		{
			get { return m_dValidationThreshold; }
			set { m_dValidationThreshold = value; }
		}

		public virtual double AcousticWindowStartTime
		{
			get { return m_dAcousticWindowStartTime_Secs; }
			set { m_dAcousticWindowStartTime_Secs = value; }
		}

		public virtual double AcousticWindowStopTime
		{
			get { return m_dAcousticWindowStopTime_Secs; }
			set { m_dAcousticWindowStopTime_Secs = value; }
		}

        public bool HasTelemetry
        {
            get { return m_bHasTelemetry; }
        }

		public virtual Int32 FrequencyBand
		{
			get { return m_nFrequencyBand; }
			set { m_nFrequencyBand = value; }
		}

		/// <summary>
		/// Must compare to another receive pulse based on the acoustic window start time
		/// -1 for earlier, 1 for later
		/// an easier way to do this might be with operator overloads
		/// </summary>
		/// <param name="CompareObject">ReceivePulse we are comparing to</param>
		/// <returns>-1, 0 or 1, see description</returns>
		virtual public int CompareTo(Object CompareObject)
		{
            // CompareObject must be a non-null ReceivePulse, otherwise compPulse is null and the
            // next access throws NullReferenceException. An earlier start gives -1, an equal start
            // 0 and a later start 1. If either start is NaN, neither test holds, so the result is
            // -1.
            ReceivePulse compPulse = CompareObject as ReceivePulse;

            if (compPulse.AcousticWindowStartTime < this.AcousticWindowStartTime)
                return 1;
            else if (compPulse.AcousticWindowStartTime == this.AcousticWindowStartTime)
                return 0;
            else
                return -1;
		}

		public bool SpatialCorrelation
		{
			get
			{
				return m_bSpatialCorrelation;
			}
		}
	}
}
