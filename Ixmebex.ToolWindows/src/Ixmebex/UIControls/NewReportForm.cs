/*
 * Creates a new output report in a dialog. The user picks a report type from a hosted WPF combo,
 * and the form fills in a unique default name and that type's default serial settings. OK hands
 * the chosen type and the entered properties back to the caller. Initialize must supply the device
 * provider and transaction log before the form loads, since OnLoad fills the type list from the
 * provider and builds the initial properties. Change events from the properties control and from
 * the combo both go through one check, which enables OK only when a type is selected and the port
 * controls are valid.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Helpers;
using Ixmebex.UI.Interfaces;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Pairs a combo label with the report type it creates. ToString returns the label, which is
    /// what a combo without a display member shows.
    /// </summary>
    public class ReportNameTypeBinder
    {
        public string Name { get; set; }
        public Type Type { get; set; }

        public ReportNameTypeBinder(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public partial class NewReportForm : BaseForm
    {
        IDeviceProvider m_DeviceProvider;
        IUserTransactionLog m_UserTransactionLog;

        /// <summary>
        /// Gets the report properties control.
        /// </summary>
        public ReportPropertiesCtrl ReportPropertiesCtrl
        {
            get { return m_ReportPropertiesCtrl; }
        }

        /// <summary>
        /// Set only when OK is clicked with valid controls and cleared on Cancel; callers read it
        /// after the dialog closes to know which type to create.
        /// </summary>
        public ReportNameTypeBinder SelectedReportType { get; set; }
        /// <summary>
        /// True only when the control accepted the entered values at OK; a failed write-back leaves
        /// it false and the form open.
        /// </summary>
        public bool ReadyToCreate { get; set; }

        /// <summary>
        /// Created in OnLoad and shared with the control as Props; the selection handler overwrites
        /// its name and line settings for the chosen type.
        /// </summary>
        ReportUIProperties m_ReportUIProperties;


        /// <summary>
        /// Our constructor.
        /// </summary>
        public NewReportForm()
        {
            InitializeComponent();

            m_eAutoCloseCondition = AutoCloseWindowCondition.TimerOrMouseClickNotOnToolTip;

            //hide the advanced features (not supported by New Telegram box)
            m_ReportPropertiesCtrl.ShowAdvancedTab(false);
            // Both tabs are hidden, which is why AllControlsValidForCreatingReport checks the port
            // controls but not AdvancedControlsValid.
            m_ReportPropertiesCtrl.ShowDefaultsTab(false);

            //force these fields to be "modified"
            m_ReportPropertiesCtrl.ShowAllFieldsUserModified = true;

            //we want to monitor changes made to the child controls
            m_ReportPropertiesCtrl.UnitAwareControlChangeEvent += new UnitAwareControlChangeDelegate(UnitAwareControlChangeEventHandler);

            //we want to monitor changes made to the ReportType combo
            m_ReportTypeComboBox.UACChangeEvent += new UACChangeDelegate2(UACChangeEventHandler);
            // The two combo events do different jobs: UACChangeEvent only re-checks validity,
            // while SelectionChangedEvent fills in the name and port defaults.
            m_ReportTypeComboBox.SelectionChangedEvent += new System.Windows.Controls.SelectionChangedEventHandler(M_ReportTypeComboBox_SelectionChangedEvent);

            SettingDayTimeColorsChanged();

            //force the OK button to be disabled at the beginning. it should only be enabled once the user selects a report type
            m_OKButton.Enabled = false;
        }

        /// <summary>
        /// To fix SSP-19630, force windows hosted combos to mimic a WPF combo's colour scheme
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            UACHelper.SetProteusComboColours(this.Controls, Properties.Settings.Default.ColourScheme);
            base.SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Gets the default telgram name from an unused telegram name starting with the report type name
        /// e.g. "PSL0"
        /// </summary>
        /// <param name="sPrefix">The report type name</param>
        /// <returns>The report name</returns>
        string GetUniqueReportName(string sPrefix)
        {
            // Starts as the bare prefix, so a failure in the device lookup returns just the
            // prefix, for example PSONALL.
            string reportName = sPrefix;

            try
            {
                List<IDevice> listOfReports = m_DeviceProvider.GetDevicesByType(typeof(ReportDeviceUID));

                // Tries suffixes 1 to 49 in order and stops at the first free one. With PSONALL1
                // and psonall2 already defined, PSONALL3 is returned. If all 49 are taken, the
                // loop ends with PSONALL49 as the result.
                for (int i = 1; i < 50; i++)
                {
                    reportName = sPrefix + i.ToString();

                    bool nameInUse = false;

                    foreach (IDevice report in listOfReports)
                    {
                        // The comparison is ordinal and ignores case, so a name that differs only
                        // in letter case counts as taken.
                        if (String.Compare(report.Name, reportName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            nameInUse = true;
                            break;
                        }
                    }

                    if (nameInUse == false)
                    {
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception thrown mid-loop returns whichever candidate was built last.
                WindowsEvent.Log(ex);
            }
            return reportName;
        }



        /// <summary>
        /// Handles the SelectionChangedEvent event that's triggered by the report type combobox (mouse click).
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Arguments being passed with the event</param>
        private void M_ReportTypeComboBox_SelectionChangedEvent(Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                //get the selected item in the telegram type combo (elementHost1)
                ReportNameTypeBinder itemToAdd = m_ReportTypeComboBox.SelectedItem as ReportNameTypeBinder;
                // A null selection, such as after the list is cleared, makes itemToAdd.Type throw.
                // The catch logs it, and the properties keep their previous values.
                PortSettings serialPortSettings = global::Ixmebex.ReportHelpers.GetDefaultPortSettings(itemToAdd.Type);

                m_ReportPropertiesCtrl.Props.TelegramName = GetUniqueReportName(itemToAdd.Name);
                m_ReportPropertiesCtrl.Props.TelegramNameModified = false;
                m_ReportPropertiesCtrl.Props.BaudRate = serialPortSettings.BaudRate;
                m_ReportPropertiesCtrl.Props.DataParityStop = serialPortSettings.DataParityStop;
                // Pushes the new name and line settings from Props to the visible controls.
                m_ReportPropertiesCtrl.UpdateControlsFromProperties();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Initialises the form.
        /// </summary>
        /// <param name="idp">Interface to the device manager</param>
        /// <param name="log">Interface to the user transaction log</param>
        public void Initialize(IDeviceProvider idp, IUserTransactionLog log)
        {
            m_DeviceProvider = idp;
            // Only stores references; OnLoad reads the provider, so this must be called before the
            // form is shown.
            m_UserTransactionLog = log;
        }

        /// <summary>
        /// Loads the form and controls.
        /// </summary>
        /// <param name="e">System.EventArgs</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // The properties built below start with no report and no reference frame, -1 for the
            // numeric telegram settings, an empty port, 9600 baud and eight-none-one framing.
            // Choosing a type later replaces the name, baud rate and framing.
            try
            {
                //get the latest serial ports
                m_ReportPropertiesCtrl.AvailableSerialPorts = m_DeviceProvider.GetAvailableSerialPorts("Serial");

                //create an object for all the UI properties and give it to the control
                m_ReportUIProperties = new ReportUIProperties(
                    m_UserTransactionLog,
                    null,
                    null,
                    String.Empty,
                    -1,
                    -1,
                    -1,
                    -1,
                    false,
                    false,
                    false,
                    false,
                    String.Empty,
                    9600,
                    DataParityStop.EIGHT_NONE_ONE,
                    null,
                    ReportOrientation.HeadingPitchRoll,
                    ReportSource.Acoustic,
                    false);

                m_ReportPropertiesCtrl.Props = m_ReportUIProperties;
                m_ReportPropertiesCtrl.UpdateControlsFromProperties();

                //get the telegram types (Report_XXX)
                m_ReportTypeComboBox.Clear();

                if (m_DeviceProvider != null)
                {
                    foreach (Type iReportType in m_DeviceProvider.GetDeviceTypes(typeof(ReportDeviceUID)))
                    {
                        // The label is the type's full name uppercased, with REPORT_ removed. A
                        // type whose full name is Report_PSONALL gives PSONALL, while any
                        // namespace prefix stays, uppercased.
                        ReportNameTypeBinder binder = new ReportNameTypeBinder(iReportType.ToString().ToUpper().Replace("REPORT_", ""), iReportType);
                        m_ReportTypeComboBox.Add(binder);
                    }
                }

                m_ReportTypeComboBox.UserModified = true;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Gets a bool value the indicates if ALL of the controls and another other information exist for creating a report.
        /// </summary>
        /// <returns>true if a report can be created</returns>
        private bool AllControlsValidForCreatingReport()
        {
            bool reportPropertiesOK = true;

            // Unlike the edit dialog, no modified-field check is made, so OK depends only on valid
            // port controls and a selected type.
            if ((m_ReportPropertiesCtrl.PortControlsValid() == false) ||
                (m_ReportTypeComboBox.SelectedItem == null))
            {
                reportPropertiesOK = false;
            }

            return reportPropertiesOK;
        }

        /// <summary>
        /// Handles the UnitAwareControlChangeEvent event that's triggered by the UnitAwareControlChange form.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="args">Arguments being passed with the event</param>
        private void UnitAwareControlChangeEventHandler(Object sender, UnitAwareControlChangeEventArgs args)
        {
            // Forwards to the combo's handler, which ignores its arguments, so both event sources
            // share one validity check.
            UACChangeEventHandler(null, null);
        }

        /// <summary>
        /// Handles the UACChangeEvent event that's triggered by the Report Type combo.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="args">Arguments being passed with the event</param>
        private void UACChangeEventHandler(Object sender, UACChangeEventArgs2 args)
        {
            if (AllControlsValidForCreatingReport() == true)
            {
                m_OKButton.Enabled = true;
            }
            else
            {
                m_OKButton.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the OK button click event.
        /// </summary>
        /// <param name="sender">The object sending the event</param>
        /// <param name="e">Arguments being passed with the event</param>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // Reset first, so a failed check or write-back leaves the caller seeing false.
            ReadyToCreate = false;

            if (AllControlsValidForCreatingReport() == true)
            {
                try
                {
                    // Captured before the write-back, so a failed write-back still leaves the
                    // selected type set while the form stays open.
                    SelectedReportType = m_ReportTypeComboBox.SelectedItem as ReportNameTypeBinder;

                    ReadyToCreate = m_ReportPropertiesCtrl.UpdatePropertiesFromControls();
                }
                catch (System.Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                //if the report name is valid, then close the form
                if (ReadyToCreate == true)
                {
                    // Setting DialogResult before Close makes ShowDialog return OK to the caller.
                    DialogResult = DialogResult.OK;
                    this.Close();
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
            // Clears the properties field and the selected type, so a caller reading
            // SelectedReportType after Cancel gets null.
            m_ReportUIProperties = null;
            SelectedReportType = null;
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
