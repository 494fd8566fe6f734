/*
 * Carries a disk-space threshold event and the drive it concerns to event handlers. Both values
 * are fixed in the constructor and only read afterwards, so one handler cannot change what the
 * others see.
 */
using System;

namespace Ixmebex.NLogger.Admin
{
    #region Event Arguments

    [System.Serializable]
	public class MonitoredDiskEventArgs : System.EventArgs
	{
        private eMonitoredDiskEvent m_MonitoredDiskEvent;
        private string m_MonitoredDiskDrive;

		public MonitoredDiskEventArgs(eMonitoredDiskEvent DiskEvent, string Drive)
		{
            m_MonitoredDiskEvent = DiskEvent;
            m_MonitoredDiskDrive = Drive;
		}

		public eMonitoredDiskEvent MonitoredDiskEvent
		{
            get { return m_MonitoredDiskEvent; }
        }

		public string MonitoredDiskDrive
		{
            get { return m_MonitoredDiskDrive; }
        }
	}
    #endregion
}
