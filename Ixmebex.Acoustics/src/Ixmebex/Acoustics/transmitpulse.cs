/*
 * Holds transmit-side settings for one acoustic pulse: power level, delay time, frequency band and
 * signal type, all fixed when the pulse is built, plus a wake-up tone list. CompareTo orders
 * pulses by delay time, with the shorter delay first.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
    [Serializable]
	public class TransmitPulse : AcousticPulse, ITransmitPulse
    {
        private Int32 m_nPowerLevel;
        private double m_nDelayTime;
        /// <summary>
        /// Each TransmitPulse holds its own list.
        /// </summary>
        private List<int> m_WakeupToneList = new List<int>();
        /// <summary>
        /// Stays -1 only with the parameterless constructor; the channel constructor defaults the
        /// band to 0.
        /// </summary>
        Int32 m_nFrequencyBand = -1;
        SignalType m_signalType = SignalType.TransmitloNF;

        public TransmitPulse()
            : base()
        {
        }

        public TransmitPulse(IChannel iChannel, int nPowerLevel, double nDelayTime, int freqBand = 0)
            : base(iChannel)
        {
            m_nPowerLevel = nPowerLevel;
            m_nDelayTime = nDelayTime;
			m_nFrequencyBand = freqBand;
            // A null channel sets enum value 0 in place of the TransmitloNF default.
            m_signalType = iChannel != null ? iChannel.SignalType : 0;
        }

        public virtual int PowerLevel
        {
            get { return m_nPowerLevel; }
        }

        public virtual double DelayTime
        {
            get { return m_nDelayTime; }
        }

		public virtual Int32 FrequencyBand
		{
			get { return m_nFrequencyBand; }
		}

		public virtual SignalType SignalType
		{
			get { return m_signalType; }
		}

        public List<Int32> WakeupTones
        {
            get { return m_WakeupToneList; }
            // Changes this pulse's list in place. A null value
            // throws from AddRange after the list has already been cleared.
            set
            {
                m_WakeupToneList.Clear();
                m_WakeupToneList.AddRange(value);
            }
        }

        /// <summary>
        /// Must compare to another transmit pulse based on the delay time
        /// -1 for less than, 1 for greater than
        /// an easier way to do this might be with operator overloads
        /// </summary>
        /// <param name="CompareObject">TransmitPulse we are comparing to</param>
        /// <returns>-1, 0 or 1, see description</returns>
        virtual public int CompareTo(Object CompareObject)
        {
            // CompareObject must be a non-null TransmitPulse, otherwise the next access throws
            // NullReferenceException.
            TransmitPulse compPulse = CompareObject as TransmitPulse;

            if (compPulse.DelayTime < this.DelayTime)
                return 1;
            else if (compPulse.DelayTime == this.DelayTime)
                return 0;
            else
                return -1;
        }
    }
}
