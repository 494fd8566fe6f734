/*
 * Shows the device and firmware values in two text boxes through two public update methods. A call
 * from another thread is posted to the UI thread, where the same method runs again and sets the
 * text. Any exception while setting the text is logged, not thrown.
 */
using System;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace XSensUI
{
    public partial class MTFirmwareVersion : Ixmebex.UIControls.BaseUserControl
    {
        /// <summary>
        /// Matches the update method's signature so the method can post itself back through
        /// BeginInvoke.
        /// </summary>
        private delegate void UpdateFirmwareVersionTextBoxDelegate(string sValue);
        private delegate void UpdateDeviceIDTextboxDelegate(string sValue);
        public MTFirmwareVersion()
        {
            InitializeComponent();
        }

        public void UpdateFirmwareVersionTextBox(string sValue)
        {
            if (InvokeRequired)
            {
                // Posts without waiting, so the caller returns before the text changes; the
                // repeated call then takes the else branch.
                BeginInvoke(new UpdateFirmwareVersionTextBoxDelegate(UpdateFirmwareVersionTextBox), new object[] { sValue });

            }
            else
            {
                try
                {
                    m_FirmWareVersionTextBox.Text = sValue;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        public void UpdateDeviceIDTextBox(string sValue)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateDeviceIDTextboxDelegate(UpdateDeviceIDTextBox), new object[] { sValue });

            }
            else
            {
                try
                {
                    m_DeviceIDTextBox.Text = sValue;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
    }
}
