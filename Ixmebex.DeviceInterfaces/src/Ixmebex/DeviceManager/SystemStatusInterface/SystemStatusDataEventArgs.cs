/*
 * Carries one received system status observation to event subscribers; the data is set once in the
 * constructor and can only be read afterwards.
 */
using System;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.SystemStatusInterface
{
    /// <summary>
    /// Implements EventArgs to pass SystemStatus Observations to subscribers
    /// (used by OnDataReceived event)
    /// </summary>
    [Serializable]
    public class SystemStatusDataEventArgs : EventArgs
    {
        /// <summary>
        /// System status data passed with event
        /// </summary>
        private ISystemStatusData m_Data;
        /// <summary>
        /// There is no setter, so the carried data cannot be swapped once the event is raised.
        /// </summary>
        public ISystemStatusData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        ///Constructor
        /// </summary>
        /// <param name="data">The System status data passed to the subscribers</param>
        public SystemStatusDataEventArgs(ISystemStatusData data)
        {
            // Stored as given with no null check, so subscribers can see a null Data.
            m_Data = data;
        }
    }
}
