/*
 * Carries one received periodic report observation, as IALRData, to event subscribers; the data is
 * fixed at construction and can only be read afterwards.
 */
using System;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.ALRInterface
{
    /// <summary>
    /// Implements EventArgs to pass ALR Observations to subscribers
    /// (used by OnDataReceived event)
    /// </summary>
    [Serializable]
    public class ALRDataEventArgs : EventArgs
    {
        /// <summary>
        /// ALR data passed with event
        /// </summary>
        private IALRData m_Data;
        public IALRData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        ///Constructor
        /// </summary>
        /// <param name="data">The ALR data passed to the subscribers</param>
        public ALRDataEventArgs(IALRData data)
        {
            // Stored with no null check, so Data can be null.
            m_Data = data;
        }
    }
}
