/*
 * Menu handlers here open tool windows from the main form, mostly as single instances. Each
 * handler looks up an existing child form by type and, only when none is found, creates one
 * through CreateChildForm, which registers it in m_ChildForms under the type name, hooks its
 * closing, sets this form as owner and loads its settings. The handler then hands the new form the
 * core services through Subscribe and shows it modeless. Firmware, logging and data-export tools
 * are instead built fresh, shown as blocking dialogs and disposed afterwards. Archive and
 * housekeeping completions are re-posted to the UI thread before a message appears, and the
 * tracking helpers stop every tracking vehicle and beacon and later restart just those.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using Ixmebex.Time;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.UITools;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region Tool Menu Handlers
        /// <summary>
        /// Opens the transceiver-to-ship calibration tool only when GetActiveTransceiverToShipForm
        /// finds no such form in m_ChildForms; otherwise the user gets a dialog and no form is
        /// shown.
        /// </summary>
        private void transceiverToShipCalibrationToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Transceiver To Ship Calibration Tool Opened");

            // The wait cursor covers form creation and subscription and is reset at the end of the
            // method.
            Cursor = Cursors.WaitCursor;

            if (GetActiveTransceiverToShipForm() == null)
            {
                // Don't have one so go ahead and create it.
                TransceiverToShipForm activeForm = (TransceiverToShipForm)GetChildForm(typeof(TransceiverToShipForm));

                if (activeForm == null)
                {
                    activeForm = (TransceiverToShipForm)CreateChildForm(typeof(TransceiverToShipForm));
                    // Subscribe runs only for a newly created form, so a form that already exists
                    // keeps the services it was given when it was first created.
                    activeForm.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, m_MainUICore.LoggerCore, this.TimeProvider, this);
                }

                activeForm.ShowModeless();
            }
            else
            {
                // This branch is reached only when a TransceiverToShipForm is already registered.
                MessageForm.ShowDialog("Please Close Vru to Vru Dialog first",
                    MessageBoxButtons.OK,
                    false,
                    FormStartPosition.CenterScreen,
                    new Point(),
                    new Size()
                    );
            }

            Cursor = Cursors.Default;

        }

        /// <summary>
        /// Follows the same single-instance pattern without the extra registry check. An existing
        /// PRHtoPRHCalibrationForm is shown again as is, and only a new one is subscribed, here
        /// also to the system manager core.
        /// </summary>
        private void attitudeHeadingCalibrationToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Attitude/Heading Calibration Tool Opened");

            Cursor = Cursors.WaitCursor;

            PRHtoPRHCalibrationForm activeForm = (PRHtoPRHCalibrationForm)GetChildForm(typeof(PRHtoPRHCalibrationForm));

            if (activeForm == null)
            {
                activeForm = (PRHtoPRHCalibrationForm)CreateChildForm(typeof(PRHtoPRHCalibrationForm));
                activeForm.Subscribe(m_MainUICore.SystemManagerCore, m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, m_MainUICore.LoggerCore, this.TimeProvider, this);
            }

            activeForm.ShowModeless();

            Cursor = Cursors.Default;
        }

        private void TransceiverAdmittanceTestToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Transceiver Admittance Test Tool Opened");

            Cursor = Cursors.WaitCursor;

            UITools.TcvrAdmittanceTestForm activeForm = (UITools.TcvrAdmittanceTestForm)GetChildForm(typeof(UITools.TcvrAdmittanceTestForm));

            if (activeForm == null)
            {
                activeForm = (UITools.TcvrAdmittanceTestForm)CreateChildForm(typeof(UITools.TcvrAdmittanceTestForm));
                // The admittance test form receives only the reference frame manager, the device
                // provider and this host, with no logger or time provider.
                activeForm.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this);
            }


            activeForm.ShowModeless();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// The firmware download tool is never kept as a child form. A new instance is created on
        /// each click, and ShowDialog blocks this handler until the user closes it.
        /// </summary>
        private void TransceiverFirmwareDownloadToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Transceiver Firmware Download Tool Opened");

            UITools.TcvrFirmwareDownloadForm form = new UITools.TcvrFirmwareDownloadForm();
            form.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this);
            form.ShowDialog();
            // UnSubscribe runs after the dialog returns, so the form is detached from the cores
            // before it is disposed.
            form.UnSubscribe();

            LogUserTransaction("Transceiver Firmware Download Tool Closed");

            // Any exception from Dispose is swallowed, so closing the tool never surfaces an error
            // to the user.
            try
            {
                form.Dispose();
            }
            catch
            {
                ; // Ignore
            }
        }

        /// <summary>
        /// Opens the web page of the first navigation controller found. Its IP address is put into
        /// an http URL and passed to Process.Start, which hands the URL to the system's default
        /// handler.
        /// </summary>
        private void ESHSupportToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("ESH Support Tool Opened");

            // Get a list of the available ESH

            List<NavControllerDeviceUID> eshUIDs = m_MainUICore.DeviceProviderCore.GetNavControllerDeviceUIDs();

            // Every UID is resolved and added to the list, but only the first entry is used below.
            // With two controllers, the second is ignored.
            List<Communication.INavigationController> eshs = new List<Communication.INavigationController>();

            foreach (NavControllerDeviceUID deviceUID in eshUIDs)
            {
                eshs.Add(m_MainUICore.DeviceProviderCore.GetNavigationController(deviceUID));
            }


            // With no controllers at all, the user is told that no ESH was found.
            if (eshs.Count > 0)
            {
                try
                {
                    string s = string.Empty;
                    s = string.Format("http://{0}/", eshs[0].GetIPAddress());

                    if (s != string.Empty)
                    {
                        // A failure to read the address or to start the process is swallowed, so
                        // the click then does nothing visible.
                        Process.Start(s);
                    }
                }
                catch
                {
                    ; // Ignore
                }
            }
            else
            {
                MessageForm.ShowDialog("The ESH Support Download Tool could not find an ESH",
                    MessageBoxButtons.OK,
                    false,
                    FormStartPosition.CenterScreen,
                    new Point(),
                    new Size()
                    );
            }
        }

        /// <summary>
        /// Collects every navigation controller the device provider can resolve and passes the
        /// whole list to a modal NSH firmware download form.
        /// </summary>
        private void NSHFirmwareDownloadToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("NSH Firmware Download Tool Opened");

            // Get a list of the available NSH

            List<NavControllerDeviceUID> eshUIDs = m_MainUICore.DeviceProviderCore.GetNavControllerDeviceUIDs();

            List<Communication.INavigationController> nshList = new List<Communication.INavigationController>();

            foreach (NavControllerDeviceUID deviceUID in eshUIDs)
            {
                Communication.INavigationController esh = m_MainUICore.DeviceProviderCore.GetNavigationController(deviceUID);

                // Null results are skipped, so the list and the count tested below hold only
                // resolved controllers. For example, with three UIDs of which one resolves to
                // null, the form receives two.
                if (esh != null)
                {
                    Communication.INavigationController nsh = esh as Communication.INavigationController;
                    nshList.Add(nsh);
                }
            }

            if (nshList.Count > 0)
            {
                try
                {
                    // A new form is built on each click and disposed after ShowDialog returns. Any
                    // exception while building, showing or disposing it is swallowed, and the
                    // closing transaction is then logged only if the failure came after that line.
                    UITools.NSHFirmwareDownloadForm form = new UITools.NSHFirmwareDownloadForm(nshList);
                    form.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this);
                    form.ShowDialog();

                    LogUserTransaction("NSH Firmware Download Tool Closed");
                    form.Dispose();
                }
                catch
                {
                    ; // Ignore
                }
            }

            else
            {
                MessageForm.ShowDialog("The NSH Firmware Download Tool could not find an NSH",
                    MessageBoxButtons.OK,
                    false,
                    FormStartPosition.CenterScreen,
                    new Point(),
                    new Size()
                   );
            }
        }

        /// <summary>
        /// Single-instance acoustic signal analysis tool. A new form subscribes to the tracker
        /// interface and the scheduler as well as the reference frame manager and device provider.
        /// </summary>
        private void acousticSignalAnalysisToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Acoustic Signal Analysis Tool Opened");

            Cursor = Cursors.WaitCursor;

            UITools.AcousticSignalAnalysisForm activeForm = (UITools.AcousticSignalAnalysisForm)GetChildForm(typeof(UITools.AcousticSignalAnalysisForm));

            if (activeForm == null)
            {
                activeForm = (UITools.AcousticSignalAnalysisForm)CreateChildForm(typeof(UITools.AcousticSignalAnalysisForm));
                activeForm.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.TrackerCore.TrackerInterface,
                                     m_MainUICore.SchedulerCore, m_MainUICore.DeviceProviderCore);
            }

            activeForm.ShowModeless();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Single-instance noise plot tool, subscribed to the reference frame manager and device
        /// provider.
        /// </summary>
        private void noisePlotToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Noise Plot Tool Opened");

            Cursor = Cursors.WaitCursor;

            NoisePlotForm activeForm = (NoisePlotForm)GetChildForm(typeof(NoisePlotForm));

            if (activeForm == null)
            {
                activeForm = (NoisePlotForm)CreateChildForm(typeof(NoisePlotForm));
                activeForm.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore);
            }

            activeForm.ShowModeless();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Single-instance live graph tool. Unlike the other tools, it subscribes to
        /// m_LiveGraphSubscriptionProxy rather than to the cores, and no wait cursor is shown.
        /// </summary>
        private void liveGraphToolMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Graph Tool Opened");

            LiveGraphTool liveGraphTool = (LiveGraphTool)GetChildForm(typeof(LiveGraphTool));

            if (liveGraphTool == null)
            {
                liveGraphTool = (LiveGraphTool)CreateChildForm(typeof(LiveGraphTool));
                liveGraphTool.Subscribe(m_LiveGraphSubscriptionProxy);
            }
            liveGraphTool.ShowModeless();
        }

        /// <summary>
        /// Single-instance MRAMS window, fed from m_UISubscriptionHub together with the cores, the
        /// time provider, the scheduler and this host.
        /// </summary>
        private void MRAMsMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("MRAMS Window Opened");

            MRAMS mrams = (MRAMS)GetChildForm(typeof(MRAMS));

            if (mrams == null)
            {
                mrams = (MRAMS)CreateChildForm(typeof(MRAMS));
                mrams.Subscribe(m_UISubscriptionHub, m_MainUICore.ReferenceFrameManager,
                                m_MainUICore.DeviceProviderCore, this.TimeProvider,
                                m_MainUICore.SchedulerCore, this);
            }

            mrams.ShowModeless();
        }

        /// <summary>
        /// Prepares the devices and the connection for the MagFieldMapperForm, then shows it. The
        /// steps run in order: create or reuse the form, take exclusive control of the transceivers
        /// when IsRanger2MiniOrMicro is true, switch every AHRS into calibrating, build the MTComms
        /// link, then attach the closing handler that undoes these device changes.
        /// </summary>
        private void XSENSCalibrationMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("XSENS Calibration tool Window Opened");

            XSensUI.MagFieldMapperForm mfmForm = (XSensUI.MagFieldMapperForm)GetChildForm(typeof(XSensUI.MagFieldMapperForm));

            if(mfmForm == null)
            {
                mfmForm = (XSensUI.MagFieldMapperForm)CreateChildForm(typeof(XSensUI.MagFieldMapperForm));

                if(mfmForm != null)
                {
                    // Handing the form this method lets it write its own entries into the user
                    // transaction log.
                    mfmForm.UserTransactionAction = this.LogUserTransaction;
                }
            }

            if(ProductSettings.IsRanger2MiniOrMicro())
            {
                // Ranger2 Mini or Micro do not have multiple transceivers.  There is only one, 
                // but the MFM tool requires a list of frequency upstream of the comms layer...
                // Therefore we simply add the default transceiver to the list here...
                List<DeviceManager.TransceiverInterface.ITransceiver> deviceList = m_MainUICore.DeviceProviderCore.GetDeviceListByType<DeviceManager.TransceiverInterface.ITransceiver>();
                // m_mfmTransceiverList is replaced on each pass through here, so it holds the
                // transceivers acquired for the latest opening. MFMClosing_Handler later releases
                // exactly these.
                m_mfmTransceiverList = new List<DeviceManager.TransceiverInterface.ITransceiver>();
                foreach(DeviceManager.TransceiverInterface.ITransceiver device in deviceList)
                {
                    if(device != null)
                    {
                        // Only transceivers whose AcquireExclusiveMode returns true are recorded,
                        // so a transceiver that refused is never released later. For example, of
                        // two transceivers where one refuses, the list holds one.
                        if (device.AcquireExclusiveMode())
                        {
                            m_mfmTransceiverList.Add(device);
                        }
                    }
                }
            }

            // Tell all Xsens AHRS modules to not output data, otherwise Logger numbers get randomly corrupted when we use ReadMeasurement
            foreach (DeviceInterfaces.IScoutAhrs curModem in m_MainUICore.DeviceProviderCore.GetDeviceListByType<DeviceInterfaces.IScoutAhrs>())
            {
                // The flag is set before MTComms is created and before the form is shown, so the
                // AHRS modules are already quiet when the tool starts reading.
                curModem.Calibrating = true;
            }

             // The link settings are filled in by ConfigureMFMCommsByProductType and then handed
             // to the form through MtComms.
             XSensMTComms.MTComms comms = new XSensMTComms.MTComms();

             ConfigureMFMCommsByProductType(ref comms);  // Implement IP Address Etc... 

             if(mfmForm != null)
             {
                 mfmForm.MtComms = comms;
                 mfmForm.OpenedByRanger2 = true;

                 // Subscribe to the MFM FormClosing Event so that when it closes we remove the transceiver mode in the ComplexCommandReceiver
                 mfmForm.SubscribeTo_MFMFormClosing(MFMClosing_Handler);
                 mfmForm.ShowModeless();
             }
        }

        /// <summary>
        /// Runs when the MagFieldMapperForm closes and reverses the changes made on opening. It
        /// releases each transceiver's exclusive mode, empties and drops the list, detaches itself
        /// from the form and tells every AHRS to stop calibrating.
        /// </summary>
        private void MFMClosing_Handler(object sender, EventArgs e)
        {
            if(m_mfmTransceiverList != null)
            {
                // Releasing transceivers runs only when at least one transceiver was acquired
                // for the latest opening.
                if(m_mfmTransceiverList.Count > 0)
                {
                    foreach(DeviceManager.TransceiverInterface.ITransceiver transceiver in m_mfmTransceiverList)
                    {
                        transceiver.ReleaseExclusiveMode();
                    }

                    m_mfmTransceiverList.Clear();
                    // Once the field is null, a second closing notification finds nothing to
                    // release.
                    m_mfmTransceiverList = null;
                }
            }

            // The sender is tested with as, so a notification from any other source skips
            // the unsubscribe instead of throwing.
            XSensUI.MagFieldMapperForm closingForm = sender as XSensUI.MagFieldMapperForm;
            if (closingForm != null)
            {
                closingForm.UnSubscribeTo_FormClosing(MFMClosing_Handler);
            }

            // Tell all Xsens AHRS modules to resume output of data
            foreach (DeviceInterfaces.IScoutAhrs curModem in m_MainUICore.DeviceProviderCore.GetDeviceListByType<DeviceInterfaces.IScoutAhrs>())
            {
                curModem.Calibrating = false;
            }
        }

        /// <summary>
        /// Fills in the Ethernet link for the MagFieldMapperForm by product. When IsRanger2Micro is
        /// true the address is replaced; every other product keeps the default. Both cases use the
        /// same fixed port with Ethernet enabled.
        /// </summary>
        private void ConfigureMFMCommsByProductType(ref XSensMTComms.MTComms commsSettings)
        {
            // Default to R2 Full Size
            string ipAddress = "192.168.179.150";

            if (ProductSettings.IsRanger2Micro())
            {
                ipAddress = "192.168.179.120";
            }

            commsSettings.IPAddressString = ipAddress;
            commsSettings.EthernetPort = 4004;
            commsSettings.UsingEthernetConnection = true;
        }

        /// <summary>
        /// Single-instance beacon sensor monitoring window. The engineering support flag from
        /// ProductSettings is passed in when the window is first created.
        /// </summary>
        private void BSMMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Beacon Sensor Monitoring Window Opened");

            BSMMainForm bsmForm = (BSMMainForm)GetChildForm(typeof(BSMMainForm));

            if (bsmForm == null)
            {
                bsmForm = (BSMMainForm)CreateChildForm(typeof(BSMMainForm));
                bsmForm.Subscribe(m_UISubscriptionHub, m_MainUICore.ReferenceFrameManager,
                                  m_MainUICore.DeviceProviderCore, m_MainUICore.SchedulerCore,
                                  this.TimeProvider, ProductSettings.SupportsEngineering, this);
            }
            

            bsmForm.ShowModeless();
        }

        /// <summary>
        /// Single-instance riser profiling window, subscribed with the same arguments as the beacon
        /// sensor monitoring window.
        /// </summary>
        private void RPSMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Riser Profiling Window Opened");

            RPSMainForm rpsForm = (RPSMainForm)GetChildForm(typeof(RPSMainForm));

            if (rpsForm == null)
            {
                rpsForm = (RPSMainForm)CreateChildForm(typeof(RPSMainForm));
                rpsForm.Subscribe(m_UISubscriptionHub, m_MainUICore.ReferenceFrameManager, 
                                  m_MainUICore.DeviceProviderCore, m_MainUICore.SchedulerCore, 
                                  this.TimeProvider, ProductSettings.SupportsEngineering, this);
            }

            rpsForm.ShowModeless();
        }

        /// <summary>
        /// Opens the pinger locator only if the device provider lists at least one transceiver;
        /// otherwise a dialog explains the requirement.
        /// </summary>
        private void PingerLocatorMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Pinger Locator Window Opened");

            List<DeviceManager.TransceiverInterface.ITransceiver> transceiverList = m_MainUICore.DeviceProviderCore.GetDeviceListByType<DeviceManager.TransceiverInterface.ITransceiver>();

            if (transceiverList.Count > 0)
            {
                // The pattern match both tests and casts. The block runs only when no
                // PingerToolForm is found, so an existing one is shown again as is.
                if (!(GetChildForm(typeof(PingerTrackingTool.PingerToolForm)) is PingerTrackingTool.PingerToolForm pingerLocatorForm))
                {
                    pingerLocatorForm = (PingerTrackingTool.PingerToolForm)CreateChildForm(typeof(PingerTrackingTool.PingerToolForm));
                    pingerLocatorForm.Subscribe(m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, m_TimeProvider);
                    pingerLocatorForm.ShowModeless();

                    LogUserTransaction("Pinger Locator Window Closed");
                }
                else
                {
                    pingerLocatorForm.ShowModeless();
                }
            }
            else
            {
                MessageForm.ShowDialog("The pinger locator requires a transceiver",
                    MessageBoxButtons.OK,
                    false,
                    FormStartPosition.CenterScreen,
                    new Point(),
                    new Size());
            }
        }

        /// <summary>
        /// Single-instance CASIUS window. Before a new one is created, this form subscribes to the
        /// job file manager's archive-complete event, so CasiusDataArchiveComplete is called when
        /// an archive run finishes.
        /// </summary>
        private void viewCASIUSMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("CASIUS Tool Opened");

            // Ensure that we have a single instance of the chart
            CASIUS_MainForm casiusForm = (CASIUS_MainForm)GetChildForm(typeof(CASIUS_MainForm));

            if (casiusForm == null)
            {
                SystemManager.IJobFileManager jobFileManaget = m_MainUICore.SystemManagerCore.GetJobFileManager();
                // Without a job file manager no subscription is made, and the null manager is
                // still passed to Subscribe below.
                if (jobFileManaget != null)
                {
                    jobFileManaget.SubscribeTo_CasiusDataArchiveComplete(this.CasiusDataArchiveComplete);
                }

                casiusForm = (CASIUS_MainForm)CreateChildForm(typeof(CASIUS_MainForm));
                casiusForm.ComponentSrcUID = m_MainUICore.ComponentUID;
                casiusForm.Subscribe(this.GetLoggerInterface(), m_MainUICore.EventMgrInterface,
                                          m_MainUICore.DeviceProviderCore, m_MainUICore.ReferenceFrameManager,
                                          m_MainUICore.TrackerCore.TrackerInterface,
                                          m_MainUICore.ObservationManager, this.TimeProvider,
                                          m_DeviceStatusPanel, this, this, jobFileManaget);
            }

            casiusForm.ShowModeless();
        }

        /// <summary>
        /// Identify whether an admin requstd casius data archive has completed successfully or not.
        /// </summary>
        public void CasiusDataArchiveComplete(object sender, IList<EventArgs> eaList)
        {
            // Reports the outcome of an archive run. Off the UI thread, the call is posted back to
            // this same method with BeginInvoke and returns at once. On the UI thread, every
            // CasiusDataArchiveCompleteEventArgs in the list produces one message, and other event
            // types are ignored.
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(CasiusDataArchiveComplete), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        SystemManager.CasiusDataArchiveCompleteEventArgs eventArgs = ea as SystemManager.CasiusDataArchiveCompleteEventArgs;
                        if (eventArgs != null)
                        {
                            // The handler detaches from the job file manager when it meets the
                            // first matching event. A new subscription is made only when a new
                            // CASIUS window is created.
                            m_MainUICore.SystemManagerCore.GetJobFileManager().UnSubscribeTo_CasiusDataArchiveComplete();

                            string sIncompleteArchive = string.Empty;
                            // The incomplete-archive notice is built once and appended to either
                            // the success or the failure message.
                            if (eventArgs.IncompleteArchive)
                            {
                                sIncompleteArchive = Environment.NewLine + Environment.NewLine + "Not everything archived successfully.  Please retry using the Admin account.";
                            }

                            // A success with an incomplete archive shows only the notice, while a
                            // fully complete success names the file and the folder. For an
                            // ArchiveFilePath of D:\Archive\job1.zip, the message shows job1.zip
                            // and the folder D:\Archive.
                            if (eventArgs.Success)
                            {
                                string sMsg = "Your CASIUS Data Archive has completed";
                                if (!string.IsNullOrEmpty(sIncompleteArchive))
                                {
                                    sMsg += sIncompleteArchive;
                                }
                                else
                                {
                                    string sFileName = Path.GetFileName(eventArgs.ArchiveFilePath);
                                    string sFilePath = Path.GetDirectoryName(eventArgs.ArchiveFilePath);

                                    sMsg += string.Format("\n\nArchive file '{0}' can be found in the folder:-\n\n{1}",
                                                            sFileName,
                                                            sFilePath);
                                }

                                MessageForm.ShowDialog(sMsg,
                                                       MessageBoxButtons.OK,
                                                       false,
                                                       FormStartPosition.CenterScreen,
                                                       new Point(),
                                                       new Size()
                                                       );
                            }
                            else
                            {
                                string sMsg = "CASIUS Data Archive failed";
                                if (!string.IsNullOrEmpty(sIncompleteArchive))
                                {
                                    sMsg += sIncompleteArchive;
                                }

                                MessageForm.ShowDialog(sMsg,
                                                      MessageBoxButtons.OK,
                                                      false,
                                                      FormStartPosition.CenterScreen,
                                                      new Point(),
                                                      new Size()
                                                      );
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including any from showing the dialog, go to the Windows event log
                // instead of propagating to the caller.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Single-instance average fix tool. VerificationToolAddWaypointEventHandler is passed in,
        /// so fix points sent back by the tool become chart waypoints.
        /// </summary>
        private void averageFixToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Average Fix Tool Opened");

            // Ensure that we have a single instance of the chart
            UITools.VerificationToolForm averageFixForm = (UITools.VerificationToolForm)GetChildForm(typeof(UITools.VerificationToolForm));

            if (averageFixForm == null)
            {
                averageFixForm = (UITools.VerificationToolForm)CreateChildForm(typeof(UITools.VerificationToolForm));
                averageFixForm.ComponentSrcUID = m_MainUICore.ComponentUID;
                averageFixForm.Subscribe(this.GetLoggerInterface(),
                                            m_MainUICore.EventMgrInterface,
                                            m_MainUICore.DeviceProviderCore,
                                            m_MainUICore.ReferenceFrameManager,
                                            m_MainUICore.TrackerCore.TrackerInterface,
                                            m_MainUICore.FilterManager,
                                            m_MainUICore.GeodesyManager,
                                            this.TimeProvider,
                                            m_DeviceStatusPanel,
                                            this,
                                            this,
                                            VerificationToolAddWaypointEventHandler);
            }

            averageFixForm.ShowModeless();
        }

        private void VerificationToolAddWaypointEventHandler(UITools.FixPoint fp)
            {
                // A fix point becomes a waypoint by calling the chart's object-created handler
                // with ObjectType.Waypoint at the point's X and Y.
                m_W7Chart_ChartCore_ObjectCreatedEvent(ObjectType.Waypoint, new Point2D(fp.X, fp.Y));
            }

        /// <summary>
        /// Single-instance acoustic travel time plot, fed through m_UISubscriptionHub together with
        /// the tracker interface.
        /// </summary>
        private void acousticTravelTimesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Acoustic Travel Time Tool Opened");

            // Ensure that we have a single instance of the chart
            UITools.TimeSeriesPlotForm travelTimesForm = (UITools.TimeSeriesPlotForm)GetChildForm(typeof(UITools.TimeSeriesPlotForm));

            if (travelTimesForm == null)
            {
                travelTimesForm = (UITools.TimeSeriesPlotForm)CreateChildForm(typeof(UITools.TimeSeriesPlotForm));
                travelTimesForm.Subscribe(m_UISubscriptionHub, m_MainUICore.ReferenceFrameManager,
                                              m_MainUICore.DeviceProviderCore, m_MainUICore.TrackerCore.TrackerInterface,
                                              this.TimeProvider);
            }

            travelTimesForm.ShowModeless();
        }

        /// <summary>
        /// Opens the logger maintenance dialog modally, with a new form each time. The event
        /// manager comes from the system manager core and stays null when that core is missing.
        /// </summary>
        private void loggingMaintenanceMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Logging dialog Opened");

            // GetLoggerInterface returns null rather than throwing when the logger cannot be
            // reached, so the form may be subscribed with a null logger.
            NLogger.ILogger loggerInterface = GetLoggerInterface();
            EventModel.IEventManager eventManager = null;
            if (m_MainUICore.SystemManagerCore != null)
            {
                eventManager = m_MainUICore.SystemManagerCore.GetEventManager();
            }
            
            LoggerUI.LoggerMainForm form = new LoggerUI.LoggerMainForm();
            form.Subscribe(loggerInterface, eventManager, this.TimeProvider, this);

            form.ShowDialog();

            LogUserTransaction("Logging dialog Closed");

            try
            {
                form.Dispose();
            }
            catch
            {
                ; // Ignore
            }
        }

        /// <summary>
        /// Shows the housekeeping-complete message on the UI thread. A call from another thread is
        /// re-posted with BeginInvoke and returns straight away, and the event list is never
        /// inspected.
        /// </summary>
        public void loggingMaintenanceHousekeepingComplete(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate(loggingMaintenanceHousekeepingComplete), new object[] { sender, eaList });
                }
                else
                {
                    MessageForm.ShowDialog("Log file house keeping has completed.",
                        MessageBoxButtons.OK,
                        false,
                        FormStartPosition.CenterScreen,
                        new Point(),
                        new Size());
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        /// <summary>
        /// Launches the explorer program from the shared common files folder under Program Files,
        /// and does nothing when the folder or the executable is missing.
        /// </summary>
        private void explorerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Ixmebex Explorer Opened");

            try
            {

                string ixmebexCommonFilesDirectory = string.Empty;

                string x86ProgramFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                string x64ProgramFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                // The 32-bit Program Files folder is tried first, and the native one only when the
                // first does not exist. If neither exists, the method returns without logging
                // anything.
                if (Directory.Exists(x86ProgramFilesDir))
                {
                    ixmebexCommonFilesDirectory = x86ProgramFilesDir;
                }
                else if (Directory.Exists(x64ProgramFilesDir))
                {
                    ixmebexCommonFilesDirectory = x64ProgramFilesDir;
                }
                else
                {
                    // Unable to find meaningful ixmebex folders
                    return;
                }

                // With a base of C:\Program Files (x86), the executable is looked for two folders
                // below that base.
                ixmebexCommonFilesDirectory = Path.Combine(ixmebexCommonFilesDirectory, "Ixmebex\\Common Files");

                if (Directory.Exists(ixmebexCommonFilesDirectory))
                {
                    string exp = Path.Combine(ixmebexCommonFilesDirectory, "IxmebexExplorer.exe");

                    if (File.Exists(exp))
                    {
                        Process.Start(exp);
                    }
                }
                
                
            }
            catch (Exception ex)
            {
                // Any failure, such as Process.Start being refused, is logged and not shown to the
                // user.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Opens the data export dialog modally, but only while the system is not tracking
        /// acoustically. With no reference frame manager the click does nothing, and neither
        /// refused case logs a user transaction.
        /// </summary>
        private void DataExportMaintenanceMenuItem_Click(object sender, EventArgs e)
        {
            NReferenceFrame.IReferenceFrameManager rfm = m_MainUICore.ReferenceFrameManager;
            if (rfm != null)
            {
                if (rfm.IsSystemTrackingAcoustically())
                {
                    MessageForm.ShowDialog("To perform a Data Export you must turn off acoustic tracking",
                        MessageBoxButtons.OK,
                        false,
                        FormStartPosition.CenterScreen,
                        new Point(),
                        new Size());
                }
                else
                {
                    LogUserTransaction("Data Export dialog Opened");

                    LoggerUI.DataExportForm form = new LoggerUI.DataExportForm();
                    form.Subscribe(m_MainUICore.LoggerCore.LoggerInterface, m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, this.TimeProvider, this);
                    form.ShowDialog();

                    LogUserTransaction("Data Export dialog Closed");

                    try
                    {
                        form.Dispose();
                    }
                    catch
                    {
                        ; // Ignore
                    }
                }
            }
        }
        #endregion

        #region Private Helpers

        private NavJobEditorForm GetActiveJobEditor()
        {
            // Looks up the job editor through the same child-form lookup the menu handlers use.
            return (NavJobEditorForm)GetChildForm(typeof(NavJobEditorForm));
        }

        private TransceiverToShipForm GetActiveTransceiverToShipForm()
        {
            // Reads m_ChildForms directly under the same Type.ToString() key that CreateChildForm
            // stores under. It returns null when the key is absent or the stored form is not a
            // TransceiverToShipForm.
            TransceiverToShipForm transceiverToShipForm = null;

            string key = typeof(TransceiverToShipForm).ToString();
            if (m_ChildForms.ContainsKey(key))
            {
                transceiverToShipForm = m_ChildForms[key] as TransceiverToShipForm;
            }

            return transceiverToShipForm;
        }

        /// <summary>
        /// Protected Function to get the Logger Controller for the Main UI;
        /// It will spit out a message to the event log if it fails to do so.
        /// It the LoggerCore references can't be resolved, no logging can be supported, so that feature would have to be culled from the UI.
        /// It is all but impossible that the core's references wil be unresolved, but if that proves to be the case then the logging
        /// maintenance needs to be removed from the GUI.
        /// </summary>
        /// <returns>The Logger instance from the core for the Main UI</returns>
        private NLogger.ILogger GetLoggerInterface()
        {
            // A missing logger core yields null. Reading ComponentUID makes a null or failing
            // logger interface throw into the catch, which writes the error to the event log and
            // also returns null.
            NLogger.ILogger loggerInterface = null;
            try
            {
                if (m_MainUICore.LoggerCore != null)
                {
                    loggerInterface = m_MainUICore.LoggerCore.LoggerInterface;
                    Ixmebex.UID.ComponentUID UID = loggerInterface.ComponentUID;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                loggerInterface = null;
            }
            return loggerInterface;
        }

        /// <summary>
        /// Stop tracking all the vehicles and beacons. Store the ones still being tracked.
        /// </summary>
        private List<ReferenceFrameUID> StopAllTracking()
        {
            // Returns the UIDs of the frames it stopped, which StartTrackingWhatWasStopped needs
            // in order to restart them. An empty list comes back when the core, scheduler or
            // reference frame manager is missing.
            List<ReferenceFrameUID> tracking = new List<ReferenceFrameUID>();
            if (m_MainUICore == null || m_MainUICore.SchedulerCore == null || m_MainUICore.ReferenceFrameManager == null)
            {
                return tracking;
            }

            NReferenceFrame.IReferenceFrameManager rfm = m_MainUICore.ReferenceFrameManager;
            List<ReferenceFrameUID> list = rfm.GetAllReferenceFrames();
            foreach (ReferenceFrameUID uid in list)
            {
                // Only vehicle and beacon frames are considered, and of those only frames in state
                // Tracking are stopped and recorded.
                if ((uid is VehicleReferenceFrameUID) || (uid is BeaconDeviceUID))
                {
                    NReferenceFrame.IReferenceFrame rf = rfm.GetReferenceFrame(uid);
                    if (rf.GetState() == Tracking.State.Tracking)
                    {
                        tracking.Add(uid);
                        rf.StopTracking();
                        // The 100 ms pause follows each stop, so stopping three frames blocks the
                        // calling thread for at least 300 ms.
                        Thread.Sleep(100);
                    }
                }
            }

            return tracking;
        }

        /// <summary>
        /// Start tracking the vehicles and beacons that are still being tracked.
        /// </summary>
        /// <param name="whatWasStopped">The reference frames that were not tracking</param>
        private void StartTrackingWhatWasStopped(List<ReferenceFrameUID> whatWasStopped)
        {
            // Uses the same guards as StopAllTracking, so a list obtained from it can be handed
            // straight back.
            if (m_MainUICore == null || m_MainUICore.SchedulerCore == null || m_MainUICore.ReferenceFrameManager == null)
            {
                return;
            }

            NReferenceFrame.IReferenceFrameManager rfm = m_MainUICore.ReferenceFrameManager;
            List<ReferenceFrameUID> list = rfm.GetAllReferenceFrames();
            foreach (ReferenceFrameUID uid in list)
            {
                if ((uid is VehicleReferenceFrameUID) || (uid is BeaconDeviceUID))
                {
                    NReferenceFrame.IReferenceFrame rf = rfm.GetReferenceFrame(uid);
                    // A frame restarts only if it is both in the stopped list and now NotTracking.
                    // A stopped frame found in any other state is left as is, and frames no longer
                    // returned by GetAllReferenceFrames are skipped.
                    if (rf.GetState() == Tracking.State.NotTracking && whatWasStopped.Contains(uid))
                    {
                        rf.StartTracking(true);
                        // As when stopping, each restart is followed by a 100 ms pause on the
                        // calling thread.
                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// Create an instance of a form. This method is preferred as it will automatically calback into teh main UI to store the new form and handle destruction
        /// </summary>
        /// <param name="formType">The type of the form to create, typically a N that derives from BaseForm</param>
        /// <returns>A valid BaseForm derived object</returns>
        private BaseForm CreateChildForm(Type formType)
        {
            // Registration happens before the form is returned, so a second call for the same type
            // throws ApplicationException; handlers call this only after a lookup found nothing.
            // The key is the type's full name, the same key GetActiveTransceiverToShipForm builds
            // for TransceiverToShipForm.
            BaseForm form = null;

            string key = formType.ToString();
            if (m_ChildForms.ContainsKey(key))
            {
                throw new ApplicationException("MainUIForm.CreateChildForm attempting to create a duplicate form: " + key);
            }

            form = Activator.CreateInstance(formType) as BaseForm;
            m_ChildForms.Add(key, form);
            // Hooking ChildForm_FormClosing routes every child's closing back through this form.
            form.FormClosing += ChildForm_FormClosing;

            // With this form as Owner, the tool window stays in front of the main window and is
            // minimized and closed along with it.
            form.Owner = this;

            // Saved settings are applied after ownership is set and before the caller subscribes
            // to or shows the form.
            LoadChildFormSettings(form);

            return form;
        }

        /// <summary>
        /// Create an instance of a window. This method is preferred as it will automatically calback into teh main UI to store the new form and handle destruction
        /// </summary>
        /// <param name="formType">The type of the window to create, typically a N that derives from BaseWindow</param>
        /// <returns>A valid BaseWindow derived object</returns>
        private BaseWindow CreateChildWpfWindow(Type windowType)
        {
            // WPF counterpart of CreateChildForm, using m_ChildWpfWindows with the same
            // duplicate-key rule.
            BaseWindow window = null;

            string key = windowType.ToString();
            if (m_ChildWpfWindows.ContainsKey(key))
            {
                throw new ApplicationException("MainUIForm.CreateChildForm attempting to create a duplicate form: " + key);
            }

            window = Activator.CreateInstance(windowType) as BaseWindow;
            // Without EnableModelessKeyboardInterop, a WPF window shown modelessly from a Windows
            // Forms message loop does not receive keyboard input correctly.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(window);

            // Ownership is set before the window is registered and before its closing handler is
            // hooked.
            SetOwner(this, window);
            m_ChildWpfWindows.Add(key, window);
            window.Closing += ChildForm_WpfWindowClosing;

            LoadChildWpfWindowSettings(window);

            return window;
        }

        #endregion
    }
}
