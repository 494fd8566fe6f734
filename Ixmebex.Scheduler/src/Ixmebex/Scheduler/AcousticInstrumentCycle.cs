/*
 * Starts one instrument of an acoustic cycle: it asks the system to execute the instrument's
 * programmed pulses at the cycle start and keeps what happened. A device that accepted the start
 * "did something" and reports the time its timer was started (a transceiver may bring it forward
 * by its latency); a device that refused with no time (the start was too close or already past)
 * started late. Until a start is reported the timer start is the cycle start, so no correction.
 */
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.Scheduler
{
    internal class AcousticInstrumentCycle
    {
        private readonly ISystemInterface m_ISystem;
        private readonly int m_nEventNumber;
        private readonly int m_nCycleNumber;

        internal readonly AcousticInstrument m_Instrument;
        internal PCInstrumentTime m_TimerStartTime;
        internal bool m_bDoneSomething;
        internal bool m_bStartedLate;

        public AcousticInstrumentCycle(ISystemInterface pISystem, AcousticInstrument pInstrument, PCInstrumentTime oCycleStartTime,
            int nEventNumber, int nCycleNumber, int nTotalTxDelayMs)
        {
            m_ISystem = pISystem;
            m_Instrument = pInstrument;
            m_TimerStartTime = oCycleStartTime;
            m_nEventNumber = nEventNumber;
            m_nCycleNumber = nCycleNumber;
        }

        public void StartRanging(ITimeConverter converter)
        {
            PCInstrumentTime oStart = m_TimerStartTime;
            m_bDoneSomething = m_ISystem.StartRangingCycle(ref oStart, m_nEventNumber, m_nCycleNumber,
                m_Instrument.InstrumentUID, m_Instrument.IsTransmitter, converter);
            if (m_bDoneSomething)
            {
                m_TimerStartTime = oStart;
            }
            else
            {
                m_bStartedLate = oStart == PCInstrumentTime.MinValue;
            }
        }
    }
}
