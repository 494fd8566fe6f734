/*
 * Carries a command string for one device together with the longest wait allowed, in milliseconds;
 * all three values are fixed by the constructor and exposed read-only, with no checks on null or
 * zero.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeviceCommandEventArgs : EventArgs
    {
        #region Member Variables

        private DeviceUID m_DeviceUID;
        /// <summary>
        /// The constructor always overwrites this 6000 initialiser, so the value never reaches a
        /// caller.
        /// </summary>
        private int m_nMaxWait_ms = 6000;
        private string m_sCommand = string.Empty;
        #endregion
        #region Constructors

        public DeviceCommandEventArgs(DeviceUID deviceUID, string sCommand, int nMaxWait_ms)
        {
            m_DeviceUID = deviceUID;
            m_sCommand = sCommand;
            m_nMaxWait_ms = nMaxWait_ms;
        }

        #endregion
        #region Properties
        public DeviceUID UID
        {
            get
            {
                return m_DeviceUID;
            }
        }

        public string Command
        {
            get
            {
                return m_sCommand;
            }
        }

        public int MaxWaitMilliSeconds
        {
            get
            {
                return m_nMaxWait_ms;
            }
        }

        #endregion
    }
}
