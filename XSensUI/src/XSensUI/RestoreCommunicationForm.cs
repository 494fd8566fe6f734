/*
 * Runs a port-selection and wake-up handshake over an MTComms link that the caller supplies. The
 * constructor fills the port combo, and user picks are stored in m_sPort. Connect opens that port
 * at 115200 baud and, once it is open, restarts the periodic timer. Every tick writes one byte until the
 * form closes. WakeUpReceived acknowledges the unit and queues RequestMTSettings on the form's
 * thread. The update methods then fill the version panel, and the firmware update also reports
 * success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using System.Windows;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.UI.Controls.Simple;
using System.Threading;

namespace XSensUI
{
    public partial class RestoreCommunicationForm : BaseForm
    {
        /// <summary>
        /// Set once in the constructor and shared by every handler; only WakeUpReceived checks it
        /// for null before use.
        /// </summary>
        XSensMTComms.MTComms m_MTComms;

        const int DEFAULT_BAUDRATE = 115200;

        private delegate void RequestRequestMTSettingsDelegate();

        /// <summary>
        /// Starts empty, so the constructor preselects nothing and Connect gets an empty name until
        /// the user picks a port.
        /// </summary>
        string m_sPort = "";

        /// <summary>
        /// Constructor for RestoreCommunicationForm
        /// </summary>
        public RestoreCommunicationForm(XSensMTComms.MTComms mtComms)
        {
            try
            {
                InitializeComponent();

                m_PortCombo.SelectionChangedEvent += M_PortCombo_SelectionChangedEvent;

                m_MTComms = mtComms;
                //get initials port variables.
                List<string> serailPortList = m_MTComms.GetAvailablePorts();

                PopulatePrimaryPortComboBoxAndSetSelection(m_sPort, serailPortList, m_PortCombo);

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }


        public void WakeUpReceived()
        {
            try
            {
                if (m_MTComms != null)
                {
                    m_MTComms.SendWakeUpAck();

                    // Blocks the calling thread for 200 ms between the acknowledgement and queuing
                    // the settings requests.
                    Thread.Sleep(200);

                    // BeginInvoke returns at once; RequestMTSettings runs later on the thread that
                    // owns the form.
                    this.BeginInvoke(new RequestRequestMTSettingsDelegate(RequestMTSettings));


                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        private void RequestMTSettings()
        {
            try
            {
                string sDeviceID = string.Empty;

                m_MTComms.ReqDID(out sDeviceID);

                m_MTComms.ReqProductCode(out sDeviceID);

                m_MTComms.ReqFWRev(out sDeviceID);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

       public void UpdateDeviceIDTextBox(string sValue)
        {

            try
            {

                m_MTVersionInfo.UpdateDeviceIDTextBox(sValue);

            }

            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        public void UpdateFirmwareVersionTextBox(string sValue)
        {

            try
            {
                m_MTVersionInfo.UpdateFirmwareVersionTextBox(sValue);

                // The firmware revision is the last item RequestMTSettings asks for, so its
                // arrival is where the modal success message is shown; this call blocks until OK
                // is pressed.
                MessageForm.ShowDialog("Connection restored", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

            }

            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            try
            {

                this.Close();

            }

            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }



        private void RestoreCommunicationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Halts the periodic byte writes so no tick fires after the dialog closes.
            m_Timer.Stop();
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                //need to send 0xDE (222) to unit.

                byte[] AckBytes = new byte[] { 0xDE };

                m_MTComms.Write(AckBytes);


            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }



        /// <summary>
        /// Clears and refills the combo, selecting sPort only when it is non-empty.
        /// </summary>
        protected virtual void PopulatePrimaryPortComboBoxAndSetSelection(string sPort, List<string> serialPortList, ProteusCombo portCombo)
        {
            try
            {

                portCombo.Clear();

                portCombo.AddRange(serialPortList.ToArray());

                if (!string.IsNullOrEmpty(sPort))
                {
                    portCombo.SelectedItem = sPort;
                }


            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }



        private void M_PortCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {

                // Only selections flagged as user-made change m_sPort; programmatic changes are
                // ignored.
                if (m_PortCombo.UserModified)
                {
                    object selectedObject = m_PortCombo.SelectedItem;

                    if (selectedObject != null)
                    {

                        m_sPort = selectedObject.ToString();
                    }
                }



            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_ConnectBtn_Click(object sender, EventArgs e)
        {
            try
            {

                // Resets the flag, so a later selection updates m_sPort only if the control flags
                // it as user-made again.
                m_PortCombo.UserModified = false;

                // Stopping before starting means repeated Connect clicks leave one running
                // periodic schedule.
                m_Timer.Stop();

                // ConnectToSerial logs its own failure and returns false, so the user is told here.
                if (m_MTComms.ConnectToSerial(m_sPort, DEFAULT_BAUDRATE))
                {
                    m_Timer.Start();
                }
                else
                {
                    MessageForm.ShowDialog("Unable to open the selected port", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                }



            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void RestoreCommunicationForm_Load(object sender, EventArgs e)
        {

        }

        private void elementHost1_ChildChanged(object sender, ChildChangedEventArgs e)
        {

        }
    }
}
