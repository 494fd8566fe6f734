/*
 * Decides whether a device's next acoustic measurement is due, and keeps the timer that drives
 * that decision. The caller polls IsDueForMeasurement. When it returns true, the caller calls
 * RunAcoustics, which clears any reschedule, runs the overridable MakeMeasurement and restarts the
 * timer from GetUpdateRate. Subclasses can shorten the wait through ReScheduleNextMeasurement or
 * WindBackLastCollectionTime. A failed measurement or failed telemetry sets a retry flag that caps
 * the wait at RETRY_TIME. Alarm raising and clearing are empty hooks for subclasses, called from
 * the telemetry failure and success handlers.
 */
namespace Ixmebex.Scheduler
{
    using Ixmebex;
    using Ixmebex.Helpers;
    using Ixmebex.UID;
    using System;

    /// <summary>
    /// SimpleCollector - a simple DataCollector, does not have any heave or attitude support.
    /// </summary>
    public class SimpleCollector : ISimpleCollector
    {
        /// <summary>
        /// Constructor: Simple collector that has no heving or attitude sensor support.
        /// </summary>
        /// <param name="pISystem">System interface.</param>
        /// <param name="pDevice">UID of device to control.</param>
        /// <param name="pTimeline">The acoustic timeline to use.</param>
        public SimpleCollector ( ISystemInterface pISystem,
            DeviceUID pDevice, AcousticTimeline pTimeline )
        {
            m_DeviceUID = pDevice;
            m_ISystem = pISystem;
            m_AcousticTimeline = pTimeline;
        }

        /// <summary>
        /// Make an acoustic measurement, abstract.
        /// </summary>
        /// <returns></returns>
        public virtual bool MakeMeasurement()
        {
            // The base returns false, so without an override every run counts as a failed
            // measurement and sets the retry flag.
            return false;
        }

        /// <summary>
        /// Raise an alarm, Abstract.
        /// </summary>
        protected virtual void RaiseAlarm()
        {
        }

        /// <summary>
        /// Clear an alarm, Abstract.
        /// </summary>
        public virtual void ClearAlarm()
        {
        }

        public DeviceUID UID => m_DeviceUID;
        /// <summary>
        /// Check to see if the device is due for measurement. If so, run acoustic's.
        /// The call is non-blocking, so the calling application is resposible for calling this method
        /// in a suitable time frame.
        /// </summary>
        /// <returns>Bool.</returns>
        public bool IsDueForMeasurement()
        {
            bool res = false;
            TimeSpan interval = m_NextInterval;
            bool bRescheduled = false;
            // A pending reschedule only wins when it is shorter than the normal interval, and when
            // it wins the retry cap below is skipped. Example: an interval of 300 s and a
            // reschedule of 25 s gives 25 s.
            if (m_bReSchedule)
            {
                if (m_ReSchedule < interval)
                {
                    interval = m_ReSchedule;
                    bRescheduled = true;
                }
            }

            // A retry after a failure caps the wait at RETRY_TIME. Example: an interval of 300 s
            // with m_bRetry set gives 60 s, while an interval of 30 s stays 30 s because it is
            // already shorter.
            if (m_bRetry && !bRescheduled)
            {
                if (RETRY_TIME < interval)
                {
                    interval = RETRY_TIME;
                }
            }

            // The device is due once the time since m_LastUpdateTime reaches the chosen interval.
            // This method only reports; it never starts a measurement or changes state.
            if (PCInstrumentTime.Now >= m_LastUpdateTime + interval)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// Run the acoustics associated with the device, depending on the value
        /// in the acoustic scheduler, will be UpdateRate, warm-up time, etc.
        /// </summary>
        public void RunAcoustics()
        {
            bool bMeasurement = false;
            // The reschedule is cleared before measuring so that it applies to one cycle only.
            m_bReSchedule = false;
            bMeasurement = MakeMeasurement();

            SetNextUpdateRate(bMeasurement);
        }

        /// <summary>
        /// Work out the next interval.
        /// </summary>
        private void SetNextUpdateRate(bool bMeasurement)
        {
            m_NextInterval = GetUpdateRate();
            // The timer restarts from now whether or not the measurement succeeded.
            m_LastUpdateTime = PCInstrumentTime.Now;

            // A negative rate is logged and replaced with 1000 days. On this path the retry flag
            // keeps its previous value. A rate of zero is accepted as valid.
            if (m_NextInterval < TimeSpan.Zero)
            {
                WindowsEvent.Log("SimpleCollector has invalid tracker update rate",
                    31034 );
                m_NextInterval = TimeSpan.FromDays(1000);
            }
            else
            {
                m_bRetry = false;
                // If the measurement failed, then fall through to set-up a provisional
                // retry
                if (bMeasurement == false)
                {
                    m_bRetry = true;
                }
            }

        }

        /// <summary>
        /// To re-schedule the next measurement.
        /// </summary>
        /// <param name="warmUpTime"></param>
        protected void ReScheduleNextMeasurement( TimeSpan warmUpTime )
        {
            // Only the latest warm-up is kept. It takes effect through IsDueForMeasurement and is
            // dropped on the next RunAcoustics.
            m_ReSchedule = warmUpTime;
            m_bReSchedule = true;
        }

        /// <summary>
        /// To soliciit a new tracker measurement, it may be necessary to wind-back the internal
        /// clock.
        /// </summary>
        /// <param name="warmUpTime"></param>
        protected void WindBackLastCollectionTime( TimeSpan warmUpTime )
        {
            // Moving the last update time back brings the next due time forward by warmUpTime.
            // Example: an interval of 30 s and a warm-up of 10 s makes the device due 20 s after
            // the last measurement. A warm-up equal to or longer than the interval is ignored.
            if (warmUpTime < m_NextInterval)
                m_LastUpdateTime -= warmUpTime;
        }

        /// <summary>
        /// Implemented by child classes to define the update rate.
        /// </summary>
        /// <returns>TimeSpan.</returns>
        protected virtual TimeSpan GetUpdateRate()
        {
            // The default of 30 s matches the initial m_NextInterval.
            return TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// Handle a tracker network failure. Applications shoudl usually call this
        /// when a Tracker acoustic comms failure is detected.
        /// </summary>
        public virtual void TelemetryCollectionFailed()
        {
            // For now to 3 retries.
            ++m_nRetries;
            // The first and second failures restart the timer with the retry flag set. The third
            // resets the counter without rescheduling, so the count starts over. The alarm is
            // raised on every failure.
            if (m_nRetries < c_MaxRetries)
            {
                SetNextUpdateRate(false);
            }
            else
            {
                m_nRetries = 0;
            }
            RaiseAlarm();
        }

        /// <summary>
        /// Applications should call this when telemetry is successfully collected.
        /// </summary>
        public virtual void TelemetryCollectionSuccess()
        {
            // Resetting the count means the next failure starts again from one.
            m_nRetries = 0;
            ClearAlarm();
        }


        protected ISystemInterface m_ISystem;
        protected DeviceUID m_DeviceUID;
        protected AcousticTimeline m_AcousticTimeline;
        /// <summary>
        /// Normal schedule, the next time to make a measurement.
        /// </summary>
        protected TimeSpan m_NextInterval = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Last time a measurement was made.
        /// </summary>
        PCInstrumentTime m_LastUpdateTime = PCInstrumentTime.MinValue;
        protected DataObjectUID m_oAlarmUID;
        /// <summary>
        /// Has the next measurement been reschedeled, e.g. becasue the tracker didn't provide a 
        /// warm-up time.
        /// </summary>
        bool m_bReSchedule = false;
        /// <summary>
        /// The warm-up time.
        /// </summary>
        TimeSpan m_ReSchedule = TimeSpan.FromSeconds(25);
        /// <summary>
        /// If the tracker network failed, let's make sure we retry.
        /// </summary>
        int m_nRetries = 0;
        /// <summary>
        /// If a retry is scheduled.
        /// </summary>
        bool m_bRetry = false;
        /// <summary>
        /// How many timres to retry for, currently 3.
        /// </summary>
        readonly int c_MaxRetries = 3;
        /// <summary>
        /// Do a retry after this period.
        /// </summary>
        readonly TimeSpan RETRY_TIME = TimeSpan.FromSeconds( 60 );
    }
}
