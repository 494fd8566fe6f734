/*
 * Timer with the System.Timers.Timer interface whose Elapsed handlers never overlap: a tick that
 * arrives while the previous tick's handlers are still running is skipped rather than run on a
 * second pool thread. Handlers receive this timer as sender. Exceptions from handlers are logged so
 * that the timer keeps running.
 */
using System;
using System.Threading;
using System.Timers;

namespace Ixmebex.Helpers
{
    public class NonReEntrantTimer
    {
        private readonly System.Timers.Timer m_Timer;
        private int m_nInElapsed;

        public event ElapsedEventHandler Elapsed;

        public NonReEntrantTimer()
        {
            m_Timer = new System.Timers.Timer();
            m_Timer.Elapsed += OnTimerElapsed;
        }

        public NonReEntrantTimer(double interval)
            : this()
        {
            m_Timer.Interval = interval;
        }

        /// <summary>
        /// Period in milliseconds.
        /// </summary>
        public double Interval
        {
            get { return m_Timer.Interval; }
            set { m_Timer.Interval = value; }
        }

        /// <summary>
        /// When false the timer fires once per Start.
        /// </summary>
        public bool AutoReset
        {
            get { return m_Timer.AutoReset; }
            set { m_Timer.AutoReset = value; }
        }

        public bool IsEnabled
        {
            get { return m_Timer.Enabled; }
        }

        public void Start()
        {
            m_Timer.Start();
        }

        public void Stop()
        {
            m_Timer.Stop();
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (Interlocked.CompareExchange(ref m_nInElapsed, 1, 0) != 0)
            {
                return;
            }
            try
            {
                ElapsedEventHandler handler = Elapsed;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                Interlocked.Exchange(ref m_nInElapsed, 0);
            }
        }
    }
}
