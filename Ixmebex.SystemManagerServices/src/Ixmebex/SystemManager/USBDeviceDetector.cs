/*
 * Rechecks the attached security key when Windows reports a device change. The owning form
 * forwards its window messages to WndProc, which reacts only to the device-change message and at
 * most once every two seconds.
 */
using System;
using System.Management;
using System.Windows.Forms;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    // USB device detector.
    public class USBDeviceDetector
    {
        #region Private variable

        private const int WM_DEVICECHANGE = 537;
        private ISystemManagerCore m_SystemManagerCore = null;
        private Form m_MainForm = null;
        private PCInstrumentTime m_LastUpdateTime = PCInstrumentTime.MinValue;
        #endregion

        #region Contructor public func

        public USBDeviceDetector( ISystemManagerCore sysCore, Form placeHolderMainForm )
        {
            m_SystemManagerCore = sysCore;
            m_MainForm = placeHolderMainForm;
        }

        #endregion
        #region Privare methods
        /// <summary>
        /// The timestamp is updated before the check, so the burst of messages from one plug-in
        /// triggers a single check. A failing check is swallowed but still counts toward the
        /// two-second gap.
        /// </summary>
        public void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == WM_DEVICECHANGE)
            {
                TimeSpan ts = PCInstrumentTime.Now - m_LastUpdateTime;
                if ( ts.TotalSeconds > 2)
                {
                    m_LastUpdateTime = PCInstrumentTime.Now;
                    try
                    {
                        if (null != m_SystemManagerCore)
                        {
                            Console.WriteLine("CheckAttachedSecurityKey " + m.WParam.ToString() + " " + m.LParam.ToString());
                            m_SystemManagerCore.CheckAttachedSecurityKey();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion
    }

}
