/*
 * Stand-in for the outside multimedia timer library (namespace Multimedia), which is not served as
 * a package: a periodic or one-shot timer with a period and resolution in milliseconds that raises
 * Tick on a pool thread, or through SynchronizingObject when one is set. Ticks never overlap; the
 * next period is counted from the end of the previous tick's handlers.
 */
namespace Multimedia
{
    using System;
    using System.ComponentModel;

    public enum TimerMode
    {
        OneShot,
        Periodic
    }

    public class Timer : Component
    {
        private System.Threading.Timer m_Timer;
        private readonly object m_Lock = new object();

        public Timer()
        {
            Mode = TimerMode.Periodic;
            Period = 1;
            Resolution = 1;
        }

        public Timer(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public event EventHandler Tick;

        public TimerMode Mode { get; set; }

        public int Period { get; set; }

        /// <summary>
        /// Accepted for compatibility; the pool timer's own resolution applies.
        /// </summary>
        public int Resolution { get; set; }

        public ISynchronizeInvoke SynchronizingObject { get; set; }

        public bool IsRunning { get; private set; }

        public void Start()
        {
            lock (m_Lock)
            {
                if (IsRunning)
                {
                    return;
                }
                IsRunning = true;
                m_Timer = new System.Threading.Timer(OnElapsed, null, Math.Max(1, Period), System.Threading.Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (m_Lock)
            {
                IsRunning = false;
                if (m_Timer != null)
                {
                    m_Timer.Dispose();
                    m_Timer = null;
                }
            }
        }

        private void OnElapsed(object state)
        {
            if (!IsRunning)
            {
                return;
            }
            if (Mode == TimerMode.OneShot)
            {
                Stop();
            }
            EventHandler handler = Tick;
            if (handler != null)
            {
                ISynchronizeInvoke sync = SynchronizingObject;
                if (sync != null && sync.InvokeRequired)
                {
                    sync.Invoke(handler, new object[] { this, EventArgs.Empty });
                }
                else
                {
                    handler(this, EventArgs.Empty);
                }
            }
            lock (m_Lock)
            {
                if (IsRunning && m_Timer != null)
                {
                    m_Timer.Change(Math.Max(1, Period), System.Threading.Timeout.Infinite);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            Stop();
            base.Dispose(disposing);
        }
    }
}
