/*
 * Hosts the add-beacon pages in one window and moves between them, with a single
 * BeaconSetupInformation object that every page reads and writes. The constructor builds that
 * object from the acoustic configuration engine, sets its operating range from the Job settings,
 * hands it and the services to each page, and shows the first page. Pages raise NextPageEvent to
 * name their follower, which the wizard resolves into m_NextPage. Next pushes the current page
 * onto a history stack, and Back pops it. Every move calls OnLosingFocus on the outgoing page
 * first, swaps the control in the content grid, then calls OnGainingFocus, and Finish runs the
 * current page's OnFinish and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Wizard for Adding a Beacon to the Project.
    /// </summary>
    public partial class AddBeaconWizard : BaseWindow
    {
        /// <summary>
        /// All Pages used during the Add Beacon Wizard
        /// </summary>
        private readonly List<IWizardPage> m_AllPages;

        /// <summary>
        /// The page shown in m_ContentGrid, which holds only this one control.
        /// </summary>
        private IWizardPage m_CurrentPage;
        
        private readonly IUserTransactionLog m_UserTransactionLog;


        /// <summary>
        /// Pages left by Next, with the most recent on top. An empty stack keeps Back disabled.
        /// </summary>
        private readonly Stack<IWizardPage> m_PageHistory = new Stack<IWizardPage>();

        /// <summary>
        /// Target of the Next button, resolved from a PageEnum. While it is null, Next is disabled.
        /// </summary>
        private IWizardPage m_NextPage;
        /// <summary>
        /// A class instance shared by every page, so values one page writes are visible to the
        /// wizard and the other pages. It stays null when no device provider is passed.
        /// </summary>
        private BeaconSetupInformation m_BeaconSetupInformation;
        public BeaconSetupInformation BeaconSetupInformation
        {
            get { return m_BeaconSetupInformation; }
            set { m_BeaconSetupInformation = value; }
        }

        private readonly IAcousticConfigurationEngine m_AcousticConfigurationEngine;
        private readonly IDeviceProvider m_DeviceProvider;

        /// <summary>
        /// At most one help window exists. The field is reset to null when that window closes.
        /// </summary>
        private TerminologyWindow m_TerminologyWindow = null;
        
        public AddBeaconWizard(IReferenceFrameManager iRFM, IDeviceProvider iDP, 
            IUserTransactionLog iTransactionLog, ReferenceFrameUID suggestedParent)
        {
            InitializeComponent();
            
            try
            {
                HideMinimizeButton = true;
                ProductType = ProductSettings.GetProductName();

                // After closing, the page lists, history and grid are emptied, so none of them
                // keeps a page referenced.
                Closed += (sender, e) =>
                {
                    try
                    {
                        m_AllPages.Clear();
                        m_PageHistory.Clear();
                        m_ContentGrid.Children.Clear();
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                };

                Closing += AddBeaconWizard_Closing;

                Title = "Add Beacon Wizard";
                m_eAutoCloseCondition = AutoCloseWindowCondition.WizardShouldAutoClose;

                // The first entry is the page shown first.
                var allPages = new List<IWizardPage>(new IWizardPage[]
                {
                    new Page_SelectBeaconType(),
                    new Page_SelectBeaconAddress(),
                });

                m_DeviceProvider = iDP;
                m_UserTransactionLog = iTransactionLog;

                // With a null provider, the setup information and the configuration engine stay
                // null, and the pages receive nulls.
                if (m_DeviceProvider != null)
                {
                    m_AcousticConfigurationEngine = m_DeviceProvider.GetAcousticConfigurationEngine(); 
                    m_BeaconSetupInformation =
                        Translator.TranslateBeaconSetupInformation(m_AcousticConfigurationEngine.GetBeaconSetupInformation());
                    // A non-null suggested parent marks the beacon as attached to that vehicle.
                    m_BeaconSetupInformation.IsAttachedToVehicle = suggestedParent != null;
                    m_BeaconSetupInformation.VehicleUID = suggestedParent;

                    ApplicationSerializer oSerializer = ApplicationSerializer.Open(false);
                    if (oSerializer != null)
                    {
                        // Parsed with the invariant culture, so a stored "25.5" reads the same
                        // under any regional setting. A value below the product minimum is raised
                        // to that minimum; for example, a stored 0 becomes the minimum.
                        double fDefaultOperatingRange;
                        if (double.TryParse(
                            oSerializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), 
                            System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                            System.Globalization.CultureInfo.InvariantCulture, out fDefaultOperatingRange))
                        {
                            if (fDefaultOperatingRange < ProductSettings.GetMinimumOperatingRangePossible())
                                fDefaultOperatingRange = ProductSettings.GetMinimumOperatingRangePossible();

                            m_BeaconSetupInformation.OperatingRange = fDefaultOperatingRange;
                        }
                    }
                }

                m_AllPages = new List<IWizardPage>();
                foreach (IWizardPage eachPage in allPages)
                {
                    eachPage.BeaconSetupInformation = m_BeaconSetupInformation;
                    eachPage.AcousticConfigurationEngine = m_AcousticConfigurationEngine;
                    eachPage.DeviceProvider = m_DeviceProvider;
                    eachPage.ReferenceFrameManager = iRFM;
                    eachPage.UserTransactionLog = m_UserTransactionLog;
                    // All pages report through one handler, which checks the current page before
                    // auto-advancing.
                    eachPage.NextPageEvent += AddBeaconWizard_NextPageEvent;
                    m_AllPages.Add(eachPage);
                }

                // The first page is shown with no history entry, so Back starts disabled.
                m_CurrentPage = m_AllPages[0];
                m_PageHistory.Clear();
                m_ContentGrid.Children.Clear();
                m_ContentGrid.Children.Add((UserControl) m_CurrentPage);

                // Next is enabled at once if the setup information already names a beacon type,
                // because the type page's NextEnum depends on it.
                m_NextPage = GetPageFromEnum(m_CurrentPage.NextEnum);
                m_CurrentPage.OnGainingFocus();
                UpdateButtons();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles the case where the user closed the main window, close the help window.
        /// </summary>
        private void AddBeaconWizard_Closing(object sender, CancelEventArgs e)
        {
            m_TerminologyWindow?.Close();
        }

        /// <summary>
        /// Event handler for pages notifying us that their circumstances have changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="next"></param>
        private void AddBeaconWizard_NextPageEvent(object sender, PageEnum next)
        {
            try
            {
                // The target is refreshed first, so the simulated Next below moves to the page
                // just named.
                m_NextPage = GetPageFromEnum(next);
                UpdateButtons();
                // Auto-advance happens only on the type page and only when one real choice exists.
                // The next page is then barred from Back, and Next is pressed in code, which also
                // runs OnLosingFocus and the transceiver check.
                if (m_CurrentPage.CurrentEnum == PageEnum.SelectBeaconType)
                {
                    bool bSeperatorFound = false;
                    var pageBeaconType = m_CurrentPage as Page_SelectBeaconType;
                    if (pageBeaconType != null)
                    {
                        foreach (var btsItem in pageBeaconType.BeaconTypeSelector.Items)
                        {
                            if (btsItem as BeaconTypeSelectorSeparator != null)
                            {
                                bSeperatorFound = true;
                                break;
                            }
                        }

                        // there are 3 items when there is a MRU, otherwise 1
                        bool bAutoAdvanceAllowed = false;
                        if (bSeperatorFound && pageBeaconType.BeaconTypeSelector.Items.Count == 3)
                        {
                            bAutoAdvanceAllowed = true;
                        }
                        else if (pageBeaconType.BeaconTypeSelector.Items.Count == 1)
                        {
                            bAutoAdvanceAllowed = true;
                        }

                        if (bAutoAdvanceAllowed)
                        {
                            m_NextPage.SetAllowBack(false);
                            m_NextButton_Click(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Retrieves the Page given by the Enum
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private IWizardPage GetPageFromEnum(PageEnum page)
        {
            // Returns the first page whose CurrentEnum equals the request, or null when none
            // matches.
            IWizardPage pageWanted = null;
            try
            {
                foreach (var eachPage in m_AllPages)
                {
                    if (eachPage.CurrentEnum == page)
                    {
                        pageWanted = eachPage;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return pageWanted;
        }

        /// <summary>
        /// Moves back to a previously viewed page in the history
        /// </summary>
        private void m_BackButton_Click(object sender, EventArgs e)
        {
            // On the first page there is nothing to return to.
            if (m_PageHistory.Count == 0) return;

            try
            {
                // The page may refuse. Nothing then changes, and its data is not collected.
                if (m_CurrentPage.AllowBack())
                {
                    m_UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Back Button pressed on page " +
                                                            m_CurrentPage.CurrentEnum);
                    m_CurrentPage.OnLosingFocus();

                    // If it's okay to go back, then backwards history is needed
                    m_CurrentPage = m_PageHistory.Pop();
                    // NextEnum is read again because the restored page's own state decides its
                    // follower.
                    m_NextPage = GetPageFromEnum(m_CurrentPage.NextEnum);

                    // (IMO) It's cleanest to remove the page from the screen between navigation, so that it can be refreshed
                    m_ContentGrid.Children.RemoveAt(0);
                    // Removing the old control raises its Unloaded event and adding this one
                    // raises Loaded, so pages rebuild their lists on each visit.
                    m_ContentGrid.Children.Add((UserControl) m_CurrentPage);

                    m_CurrentPage.OnGainingFocus();
                    UpdateButtons();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_NextButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Stays true unless the transceiver check below rejects the move.
                bool bSetPageToNextPage = true;

                m_UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Next Button pressed on page " +
                                                        m_CurrentPage.CurrentEnum);
                // Runs before the check, so TransceiverUID and BeaconType hold the operator's
                // final choices.
                m_CurrentPage.OnLosingFocus();

                if (m_CurrentPage.CurrentEnum == PageEnum.SelectBeaconType)
                {
                    // NanoTransponderV2 and AvTrak6Nano need a transceiver with a Type4 interface.
                    // With any other transceiver a message is shown and the wizard stays put. When
                    // no device is found, the check is skipped.
                    var iChosenTransceiver = (ITransceiver)m_DeviceProvider.GetDevice(BeaconSetupInformation.TransceiverUID);
                    if (iChosenTransceiver != null)
                    {
                        var iTransceiver4Device = iChosenTransceiver.GetType4DeviceInterface();
                        if (BeaconSetupInformation.BeaconType == typeof(NanoTransponderV2) ||
                            BeaconSetupInformation.BeaconType == typeof(Ixmebex.DeviceManager.BeaconInterface.AvTrak6Nano))
                        {
                            if (iTransceiver4Device == null)
                            {
                                WpfMessage.ShowDialog(
                                    BeaconSetupInformation.BeaconTypeName + " beacons are not compatible with the current transceiver.",
                                    WpfMessageBoxStyle.RTV, Window.GetWindow(this), true);
                                bSetPageToNextPage = false;
                            }
                        }
                    }
                }

                if (bSetPageToNextPage)
                {
                    // Pushed before the swap so Back can return to this page.
                    m_PageHistory.Push(m_CurrentPage);
                    m_CurrentPage = m_NextPage;
                    m_NextPage = GetPageFromEnum(m_CurrentPage.NextEnum);

                    // (IMO) It's cleanest to remove the page from the screen between navigation, so that it can be refreshed
                    m_ContentGrid.Children.RemoveRange(0, m_ContentGrid.Children.Count);
                    // Every child is removed first, so only the new page remains on screen.
                    m_ContentGrid.Children.Add((UserControl) m_CurrentPage);
                    UpdateButtons();

                    m_CurrentPage.OnGainingFocus();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Called when the Finish button is pressed, perform all actions.
        /// </summary>
        private void m_FinishButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Finish Button pressed on page " +
                                                        m_CurrentPage.CurrentEnum);
                // Collects the page's last edits before OnFinish acts on them.
                m_CurrentPage.OnLosingFocus();
                
                this.Cursor = System.Windows.Input.Cursors.Wait; // Turn the mouse cursor into the hour glass! Hopefully its not too time consuming!
                m_CurrentPage.OnFinish();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // Sits outside the try, so the window closes even when the steps above throw. The wait
            // cursor is not restored because the window goes away.
            Close();
        }

        /// <summary>
        /// Updates the button states depending on current page.
        /// </summary>
        private void UpdateButtons()
        {
            try
            {
                // Back needs both a history entry and the page's permission. Finish is enabled
                // only when the current page's NextEnum is Finish.
                m_BackButton.IsEnabled = (m_PageHistory.Count != 0) && m_CurrentPage.AllowBack();
                m_NextButton.IsEnabled = (m_NextPage != null);
                m_FinishButton.IsEnabled = (m_CurrentPage.NextEnum == PageEnum.Finish);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Cancels the configuration
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            m_UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Close Button pressed on page " +
                                                    m_CurrentPage.CurrentEnum);
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Returns a fresh list each time, so callers can change its membership without touching
        /// m_AllPages. The page objects in it are the same ones the wizard uses.
        /// </summary>
        public List<IWizardPage> ConfigurationComponents
        {
            get
            {
                List<IWizardPage> cfgComponents = new List<IWizardPage>();
                for (int ii = 0; ii < m_AllPages.Count; ii++)
                {
                    cfgComponents.Add(m_AllPages[ii]);
                }

                return cfgComponents;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Event handler for the terminology button click.
        /// </summary>
        private void m_TerminologyButton_Click(object sender, EventArgs e)
        {
            m_UserTransactionLog.LogUserTransaction("Beacon Table : Help Button pressed.");

            // A second Help click reuses the existing window instead of opening another.
            if (m_TerminologyWindow == null)
            {
                m_TerminologyWindow = new TerminologyWindow();
                m_TerminologyWindow.Closed += m_TerminologyWindow_Closed;
                m_TerminologyWindow.Show();
            }
            else
            {
                m_TerminologyWindow.Activate();
            }
        }

        /// <summary>
        /// Event handler for Terminology Window close.
        /// </summary>
        private void m_TerminologyWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field lets the next Help click create a new window, and keeps the
            // wizard's Closing handler from closing a window that has already closed.
            m_TerminologyWindow = null;
        }
    }
}
