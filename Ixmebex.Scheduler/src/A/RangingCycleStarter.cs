/*
 * Starts one instrument's ranging cycle at a scheduled time and records whether it started,
 * whether it was aborted, and when it actually began. The requested start is moved earlier by the
 * system's minimum transmit delay, and by a further 30 ms for non-responders. That shifted time is
 * passed by reference to the system interface, which may change it. On success the same offsets
 * are added back to give StartedTime. A failure that leaves the time at PCInstrumentTime.MinValue
 * marks the cycle aborted.
 */
using Ixmebex.Helpers;
using Ixmebex.Time;
using System;

namespace A
{
    class RangingCycleStarter
    {
        private PCInstrumentTime m_StartedTime = PCInstrumentTime.MinValue;
        private PCInstrumentTime m_ScheduledTime = PCInstrumentTime.MinValue;
        private Ixmebex.Scheduler.ISystemInterface m_iSystem;
        private Ixmebex.Scheduler.AcousticInstrument m_inst;
        private int m_nEvent;
        private int m_nThread;
        private bool m_bStarted = false;
        private bool m_bAborted = false;
        /// <summary>
        /// Passed unchanged to SystemInterface.ExecuteTransmissionDelay together with the shifted
        /// start time.
        /// </summary>
        private int m_nDelayIndex = int.MinValue;

        public RangingCycleStarter(Ixmebex.Scheduler.ISystemInterface _iSystem, Ixmebex.Scheduler.AcousticInstrument _inst, 
                  PCInstrumentTime scheduledTime, 
                  int _nEvent, 
                  int _nThread,
                  int delayIndex)
        {
		    m_iSystem = _iSystem;
		    m_inst = _inst;
		    m_ScheduledTime = scheduledTime;
		    m_nEvent = _nEvent;
		    m_nThread = _nThread;
            m_nDelayIndex = delayIndex;
        }

        public int DelayIndex { get { return m_nDelayIndex; } }
        public Ixmebex.Scheduler.AcousticInstrument Instrument { get { return m_inst; } }
        public bool Started { get { return m_bStarted; }} // Started!
        public bool Aborted { get { return m_bAborted; }} // Aborted!
        public PCInstrumentTime StartedTime { get { return m_StartedTime; } }


        public void StartRangingCycle(ITimeConverter _converter) // Start RANGE_CYC
        {
            try
            {
                // For example, with a 20 ms minimum transmit delay and a scheduled time of
                // 12:00:00.500, a non-responder gets delta 12:00:00.450 and a responder gets
                // 12:00:00.480.
                PCInstrumentTime delta = m_ScheduledTime;
                if (m_iSystem.IsResponder(Instrument.InstrumentUID))
                {
                    delta = m_ScheduledTime - m_iSystem.GetMinimumTxDelay();
                }
                else
                {
                    delta = m_ScheduledTime - TimeSpan.FromMilliseconds(30) - m_iSystem.GetMinimumTxDelay();
                }

                Ixmebex.Scheduler.SystemInterface.ExecuteTransmissionDelay(delta, PCInstrumentTime.Now, DelayIndex);

                // Start is passed by reference, so afterwards delta holds the time the system
                // reports rather than the one requested, and StartedTime is rebuilt from it by
                // adding back the offsets subtracted above.
                if (m_iSystem.StartRangingCycle(ref delta, m_nEvent, m_nThread, m_inst.InstrumentUID, m_inst.IsTransmitter, _converter))
                {
                    if (m_iSystem.IsResponder(Instrument.InstrumentUID))
                    {
                        m_StartedTime = delta + m_iSystem.GetMinimumTxDelay();
                    }
                    else
                    {
                        m_StartedTime = delta + TimeSpan.FromMilliseconds(30) + m_iSystem.GetMinimumTxDelay();
                    }

                    m_bStarted = true;
                }
                else
                {
                    // Only the MinValue sentinel separates an abort from a plain failure. Any
                    // other unsuccessful return leaves the cycle neither started nor aborted, and
                    // an exception leaves both flags unchanged.
                    if (delta == PCInstrumentTime.MinValue)
                    {
                        m_bAborted = true;
                    }
                    m_bStarted = false;
                }
            } catch (Exception ex) { WindowsEvent.Log(ex); }
        }

    }
}
