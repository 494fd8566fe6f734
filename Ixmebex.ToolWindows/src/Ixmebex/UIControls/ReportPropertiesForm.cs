/*
 * Edits an existing output report's serial port and advanced settings in a dialog. The caller must
 * call Initialize before showing the form, because OnLoad uses the provider and UID to look up the
 * report. OnLoad then reads the report's stored Port1 settings, falls back to the report's
 * defaults for unset values, and hands a ReportUIProperties object to the embedded properties
 * control. Every change event from that control re-checks whether OK is enabled, and while the UI
 * is locked a one-shot timer reverts the change and shows the lock message. OK writes the controls
 * back and closes only when that write succeeds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UI;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Helpers;
using Ixmebex.UI.Interfaces;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public partial class ReportPropertiesForm : BaseForm
    {
        /// <summary>
        /// Gets or sets a value indicating whether we should force the advanced tab to the front (i.e., even if the IReport says we shouldn't).
        /// </summary>
        public bool ForceAdvancedTabPageToForeground { get; set; }

        /// <summary>
        /// Forwards to the embedded control's flag; the constructor sets it to false, so only
        /// fields the user actually edits count as modified.
        /// </summary>
        public bool ShowAdvancedFieldsUserModified
        {
            get { return m_ReportPropertiesCtrl.ShowAdvancedFieldsUserModified; }
            set { m_ReportPropertiesCtrl.ShowAdvancedFieldsUserModified = value; }
        }

        public bool ShowAllFieldsUserModified
        {
            get { return m_ReportPropertiesCtrl.ShowAllFieldsUserModified; }
            set { m_ReportPropertiesCtrl.ShowAllFieldsUserModified = value; }
        }

        /// <summary>
        /// Reset to false at each OK click and set true only when the control accepts the edited
        /// values. Callers read it after the dialog closes; Cancel leaves it unchanged.
        /// </summary>
        public bool PropertiesAreOK { get; set; }
        
        /// <summary>
        /// The four fields below are set only by Initialize and read only in OnLoad. A null
        /// provider makes OnLoad throw inside its try block, which is logged, and the control stays
        /// unpopulated.
        /// </summary>
        private IDeviceProvider m_DeviceProvider;
        private IUserTransactionLog m_UserTransactionLog;
        private IReferenceFrameManager m_iReferenceFrameManager;
        /// <summary>
        /// Built in OnLoad from the report's current values and shared with the control through its
        /// Props property.
        /// </summary>
        ReportUIProperties m_ReportUIProperties;
        Ixmebex.UID.ReportDeviceUID m_ReportUID;
        /// <summary>
        /// Defers the undo of edits made while the UI is locked; its Tick handler stops it first,
        /// so each Start produces a single undo.
        /// </summary>
        System.Windows.Forms.Timer m_UndoUserModifictationTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Constructor
        /// </summary>
        public ReportPropertiesForm()
        {
            InitializeComponent();

            //Control the show all fields "user modified" flags from the form itself rather than the control
            m_ReportPropertiesCtrl.ShowAllFieldsUserModified = false;
            m_ReportPropertiesCtrl.ShowAdvancedFieldsUserModified = false;

            //we want to monitor changes made to the child controls
            m_ReportPropertiesCtrl.UnitAwareControlChangeEvent += new UnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);

            // Called once here so the hosted combos get the current colour scheme before the form
            // is first shown.
            SettingDayTimeColorsChanged();

            //added to fix SSP-12428: tidy up the form when an attempt was made to modify the form when the UI was locked 
            m_UndoUserModifictationTimer.Tick += new System.EventHandler(m_UndoUserModifictationTimer_Tick);
            // With a 20 ms interval, the undo runs from a later timer message, after the control's
            // change notification has returned rather than from inside it.
            m_UndoUserModifictationTimer.Interval = 20;
        }

        /// <summary>
        /// To fix SSP-19630, force windows hosted combos to mimic a WPF combo's colour scheme
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            // Recolours the hosted combos first, then lets the base class apply its own colours.
            UACHelper.SetProteusComboColours(this.Controls, Properties.Settings.Default.ColourScheme);
            base.SettingDayTimeColorsChanged();
        }
        
        /// <summary>
        /// Initialises the form.
        /// </summary>
        /// <param name="iRef">Interface to the reference frame manager</param>
        /// <param name="idp">Interface to the device manager</param>
        /// <param name="log">Interface to the user transaction log</param>
        /// <param name="reportUID">UID of the report being edited</param>
        public void Initialize(IReferenceFrameManager iRef, IDeviceProvider idp, IUserTransactionLog log, ReportDeviceUID reportUID)
        {
            m_iReferenceFrameManager = iRef;
            m_DeviceProvider = idp;
            m_UserTransactionLog = log;
            // Only stores references; nothing is read until OnLoad, so this must run before the
            // form is shown.
            m_ReportUID = reportUID;
        }

        /// <summary>
        /// Loads the form and controls.
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                //get the latest serial ports
                m_ReportPropertiesCtrl.AvailableSerialPorts = m_DeviceProvider.GetAvailableSerialPorts("Serial");

                // The UID lookup yields a general device. Only a device that also implements
                // IReport gets the tabs, port settings and properties set up below.
                IDevice report = m_DeviceProvider.GetDevice(m_ReportUID);

                DeviceManager.ReportsInterface.IReport iReport = report as DeviceManager.ReportsInterface.IReport;

                if (iReport != null)
                {
                    // The advanced tab appears only for reports that support the common
                    // properties. ForceAdvancedTabPageToForeground is read only here, so it must
                    // be set before the form loads.
                    m_ReportPropertiesCtrl.ShowAdvancedTab(iReport.SupportsCommonProperties);

                    //for certain functionality such as the SW "Send Wave Height Reports" user might want to switch to the Advanced tab
                    m_ReportPropertiesCtrl.ForceAdvancedTabToFront(ForceAdvancedTabPageToForeground);

                    // Each listed report type switches on at most one extra option in the control;
                    // all other types get neither.
                    if (report.DeviceType == typeof(CATNET.Implementations.OutputDevices.Report_SSB__LBP))
                    {
                        m_ReportPropertiesCtrl.ShowAllowSSBOnSubseaVehicle(true);
                    }
                    else if (report.DeviceType == typeof(Ixmebex.Reports.Report_PSONALL))
                    {
                        m_ReportPropertiesCtrl.ShowSendZeroForBlankFields(true);
                    }


                    // Only Port1 is read. A null result means no port is allocated, which the else
                    // branch handles with an empty port name.
                    Communication.ICommunicationDevice commDevice = m_DeviceProvider.GetDataPortSettings(m_ReportUID, PortAllocation.Primary);
                    string serialPort = String.Empty;
                    int baudRate = 0;
                    Communication.DataParityStop dataParityStop = Communication.DataParityStop.NONE;

                    if (commDevice != null)
                    {
                        //a port has been configured
                        serialPort = commDevice.GetName();

                        // A baud rate of 0 and DataParityStop.NONE count as unset and are replaced
                        // from the report's default config. For example, a stored rate of 0 shows
                        // the default, while a stored 4800 is kept.
                        if (commDevice.BaudRate == 0)
                        {
                            baudRate = iReport.GetDefaultPortConfig().BaudRate;
                        }
                        else
                        {
                            baudRate = commDevice.BaudRate;
                        }

                        if (commDevice.DataParityStop == Communication.DataParityStop.NONE)
                        {
                            dataParityStop = iReport.GetDefaultPortConfig().DataParityStop;
                        }
                        else
                        {
                            dataParityStop = commDevice.DataParityStop;
                        }
                    }
                    else
                    {
                        //no port has been configured
                        serialPort = String.Empty;
                        // With no port allocated, both line settings come from the report's
                        // defaults and the port selection stays empty.
                        baudRate = iReport.GetDefaultPortConfig().BaudRate;
                        dataParityStop = iReport.GetDefaultPortConfig().DataParityStop;
                    }

                    //create an object for all the UI properties and give it to the control
                    m_ReportUIProperties = new ReportUIProperties(
                        m_UserTransactionLog,
                        m_iReferenceFrameManager,
                        iReport,
                        report.Name,
                        iReport.MinTelegramSpacingMilliseconds,
                        iReport.TelegramCount,
                        iReport.TelegramOutputSDLimit_m,
                        iReport.SDScaleFactor,
                        iReport.InvertPitch,
                        iReport.InvertRoll,
                        iReport.AllowMultipleIndexes,
                        iReport.AllowSSBOnSubseaVehicle,
                        serialPort,
                        baudRate,
                        dataParityStop,
                        iReport.BeaconDefaultSelectedFrameOfReference,
                        iReport.BeaconDefaultOrientation,
                        iReport.BeaconDefaultSource,
                        iReport.SendZeroForBlankFields);

                    // Props must be assigned before the two calls below, which work from the
                    // current properties.
                    m_ReportPropertiesCtrl.Props = m_ReportUIProperties;

                    m_ReportPropertiesCtrl.SetBeaconDefaultProperties();
                    m_ReportPropertiesCtrl.UpdateControlsFromProperties();

                    // Runs the change handler once with null arguments, so the OK button's
                    // starting state reflects the freshly loaded fields.
                    UnitAwareControlChangeHandler(null, null);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while loading is logged, and the dialog stays open with whatever was
                // populated so far.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles the UnitAwareControlChangeHandler event.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="args">Arguments being passed with the event</param>
        private void UnitAwareControlChangeHandler(Object sender, UnitAwareControlChangeEventArgs args)
        {
            //Enable the OK button, when at least one field has changed and there are zero verify errors
            if ((m_ReportPropertiesCtrl.AtLeastOneFieldModified() == true) &&
                (m_ReportPropertiesCtrl.PortControlsValid() == true) &&
                (m_ReportPropertiesCtrl.AdvancedControlsValid() == true))
            {
                // OK needs at least one change plus valid port and advanced controls; the click
                // handler repeats this same test before writing anything back.
                m_OKButton.Enabled = true;
            }
            else
            {
                m_OKButton.Enabled = false;
            }

            //added to fix SSP-12428: tidy up the form when an attempt was made to modify the form when the UI was locked 
            if (m_ReportPropertiesCtrl.AtLeastOneFieldModified() && UILockState.IsUILocked())
            {
                // An edit made while the UI is locked is not reverted here; the timer defers the
                // undo until this handler has returned.
                m_UndoUserModifictationTimer.Start();
            }
        }

        /// <summary>
        /// added to fix SSP-12428: tidy up the form when an attempt was made to modify the form when the UI was locked 
        /// </summary>
        private void m_UndoUserModifictationTimer_Tick(Object sender, EventArgs e)
        {
            // Stopping first keeps this a single shot per Start, even though the message dialog
            // below blocks until dismissed.
            m_UndoUserModifictationTimer.Stop();

            //revert what has been changed
            Helpers.UndoModifictation_ForChildren(this.Controls);

            // The lock message is shown after the children have been reverted, placed with
            // CenterScreen and an empty Point and Size.
            MessageForm.ShowDialog(UILockState.GetLockMessage(),
                                   MessageBoxButtons.OK,
                                   false,
                                   FormStartPosition.CenterScreen,
                                   new Point(),
                                   new System.Drawing.Size());

        }

        /// <summary>
        /// Shows the lock message when the UI is locked
        /// </summary>
        /// <returns>true if the UI is locked</returns>
        private bool DoesStatePreventAction()
        {
            // Shows the lock message as a side effect when it returns true, so callers must not
            // show it again.
            bool preventAction = false;

            if (UILockState.IsUILocked())
            {
                preventAction = true;

                MessageForm.ShowDialog(UILockState.GetLockMessage(),
                                       MessageBoxButtons.OK,
                                       false,
                                       FormStartPosition.CenterScreen,
                                       new Point(),
                                       new System.Drawing.Size());
            }

            return preventAction;
        }

        //Gets the report properties control.
        public ReportPropertiesCtrl ReportPropertiesCtrl
        {
            get
            {
                return m_ReportPropertiesCtrl;
            }
        }

        /// <summary>
        /// Handles the OK button click event.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Arguments being passed with the event</param>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // Cleared first, so a click that fails any check leaves the caller seeing false.
            PropertiesAreOK = false;

            //We don't want to close the dialog when the UI is locked e.g. running a download or display echo test
            if (!DoesStatePreventAction())
            {
                // Exceptions from validation or from the write-back are logged, and the dialog
                // stays open.
                try
                {
                    //At least one field has changed and there are zero verify errors
                    if ((m_ReportPropertiesCtrl.AtLeastOneFieldModified() == true) &&
                        (m_ReportPropertiesCtrl.PortControlsValid() == true) &&
                        (m_ReportPropertiesCtrl.AdvancedControlsValid() == true))
                    {
                        // The control's write-back can still reject the values; in that case the
                        // form stays open with PropertiesAreOK false.
                        PropertiesAreOK = m_ReportPropertiesCtrl.UpdatePropertiesFromControls();

                        if (PropertiesAreOK)
                        {
                            DialogResult = DialogResult.OK;
                            // DialogResult is set before Close, so a ShowDialog caller receives
                            // OK.
                            this.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Handles the Cancel button click event.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Arguments being passed with the event</param>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            // Closes without touching PropertiesAreOK or the properties object.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
