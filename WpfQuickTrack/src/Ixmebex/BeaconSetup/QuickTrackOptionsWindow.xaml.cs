/*
 * Shows and edits the quick-track options: action on tool close, beacon type, wake-up tone and
 * update rate. The caller calls Initialise, which copies the given values into fields and fills
 * the three combos and the numeric box. After the window closes, the caller reads the results back
 * from the properties. OK copies the controls' selections into the fields before closing, while
 * Cancel closes without doing so. Change events from all four controls set whether OK is enabled,
 * and a beacon type change also rebuilds or locks the wake-up list to suit that type.
 */
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for QuickTrackOptionsWindow.xaml
    /// </summary>
    public partial class QuickTrackOptionsWindow : BaseWindow
    {
        #region Local Members
        /// <summary>
        /// Optional; when null, the OK and Cancel clicks skip logging.
        /// </summary>
        IUserTransactionLog m_UserTransactionLog;
        /// <summary>
        /// Power and gain are only stored and handed back through their properties; no control
        /// shows them.
        /// </summary>
        string m_sPower = String.Empty, m_sGain = String.Empty;
        /// <summary>
        /// Returned by BeaconUpdateRate if Initialise is never called; Initialise and OK overwrite
        /// it.
        /// </summary>
        double m_dUpdateRate = 2.0;
        string m_sSelectedBeaconType;
        ActionOnToolClose m_ActionOnToolClose;
        WakeUpTones m_eWakeUpTone = WakeUpTones.None;
        /// <summary>
        /// Beacon type names that get the wideband tones (W5 and up), matched by exact string
        /// against the beacon combo's selected item.
        /// </summary>
        private List<string> m_WidebandWakeupBeacons = new List<string>() { "OEM Modem", "Low Power Compatt" };
        #endregion

        #region Constructor
        public QuickTrackOptionsWindow()
        {
            InitializeComponent();

            this.ProductType = ProductSettings.GetProductName();
            this.HideMinimizeButton = true;
      
            // The action-on-exit and wake-up combos only affect the OK button, so they share one
            // handler. The beacon type combo has its own handler because a type change also
            // reshapes the wake-up list.
            m_ActionOnExitComboBox.UACChangeEvent += new UACChangeDelegate(ComboBox_UACChangeEvent);
            m_BeaconTypeComboBox.UACChangeEvent += new UACChangeDelegate(BeaconTypeComboBox_UACChangeEvent);
            m_WakeUpComboBox.UACChangeEvent += new UACChangeDelegate(ComboBox_UACChangeEvent);
            m_UpdateRate.UnitAwareControlChangeEvent += UnitAwareControlChangeEvent;
            m_UpdateRate.IsReadOnly = false;
            
        }
        private void BeaconTypeComboBox_UACChangeEvent(object sender, UACChangeEventArgs args)
        {
            UpdateWakeUpComboState();
            UpdateApplyBtnEnabledState();
        }

        /// <summary>
        /// Keeps the wake-up list in line with the chosen beacon type. The wideband checks read
        /// m_eWakeUpTone, the tone last stored by Initialise, OK or this method, not the combo's
        /// current pick. Example: with a wideband beacon selected and W1 stored, the tone becomes
        /// W5 and the list is rebuilt as the wideband set with W5 selected. Switching to another
        /// type with W5 stored sets W1 and rebuilds the narrowband set.
        /// </summary>
        private void UpdateWakeUpComboState()
        {
            //disable the WakeUpCombo if the beacon type is WSM 6+
            string beaconType = m_BeaconTypeComboBox.SelectedItem as string;
            m_WakeUpComboBox.IsEnabled = true;
            // For this one type the combo is set to None and locked, while m_eWakeUpTone keeps its
            // stored value.
            if(beaconType == "WSM 6+")
            {
                // Set the wakeUp tone to 'none'
                int index = m_WakeUpComboBox.FindString(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.None));
                if (index != -1)
                {
                    m_WakeUpComboBox.SelectedIndex = index;
                }
                m_WakeUpComboBox.IsEnabled = false;
            }
            // need to specify wider band tones for the listed beacons
            else if (m_WidebandWakeupBeacons.Contains(beaconType) && m_eWakeUpTone < WakeUpTones.W5)
            {
                m_eWakeUpTone = WakeUpTones.W5;
                PopulateWakeUpComboBox(m_eWakeUpTone);
            }
            // do NOT use wider band tones for the listed beacons
            else if (!m_WidebandWakeupBeacons.Contains(beaconType) && m_eWakeUpTone >= WakeUpTones.W5)
            {
                m_eWakeUpTone = WakeUpTones.W1;
                PopulateWakeUpComboBox(m_eWakeUpTone);
            }
            
        }
        void ComboBox_UACChangeEvent(object sender, UACChangeEventArgs args)
        {
            UpdateApplyBtnEnabledState();
        }
        void UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            UpdateApplyBtnEnabledState();
        }
        #endregion
        
        #region Public functions
        /// <summary>
        /// Initialise Options window
        /// </summary>
        public void Initialise(List<string> supported6GBeacons, List<object> tcvrPwrs, List<object> tcrvGains, ActionOnToolClose selectedActionOnExit, string sSelectedBeaconType, string sPower, string sGain, WakeUpTones eWakeUp, double dUpdateRate)
        {
            // The fields are set before any populate call because PopulateWakeUpComboBox and
            // UpdateWakeUpComboState work from m_eWakeUpTone. Beacon types are filled before
            // UpdateWakeUpComboState, which reads the selected type. The OK state is computed
            // last, once every control holds its starting value. An exception is logged and stops
            // the remaining steps.
            try
            {
                //Set Power/Gain
                m_sPower = sPower;
                m_sGain = sGain;
                //Populate the actionOnToolClose combo and set to selected member var
                m_ActionOnToolClose = selectedActionOnExit;
                //Set update rate
                m_dUpdateRate = dUpdateRate;
                //Populate the comboBox
                m_sSelectedBeaconType = sSelectedBeaconType;
                m_eWakeUpTone = eWakeUp;
                PopulateActionOnExitComboBox(selectedActionOnExit);
                PopulateBeaconTypes(supported6GBeacons, sSelectedBeaconType);
                PopulateWakeUpComboBox(m_eWakeUpTone);
                m_UpdateRate.Value = dUpdateRate;
                //disable the WakeUpCombo if the beacon type is WSM 6+
                UpdateWakeUpComboState();
                //Update the Apply Button state
                UpdateApplyBtnEnabledState();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        #endregion
        #region Private functions


        /// <summary>
        /// Rebuilds the list as one of two fixed sets of four. Tones below W5 get None, W1, W2 and
        /// W1W2; W5 and above get None, W5, W6 and W5W6. Index 0 (None) is selected first as a
        /// fallback, then the entry whose description matches eWakeUp replaces it. Example: W2
        /// lands on index 2.
        /// </summary>
        private void PopulateWakeUpComboBox(WakeUpTones eWakeUp)
        {            
            try
            {
                m_WakeUpComboBox.Clear();
                //narrowband options
                if (eWakeUp < WakeUpTones.W5)
                {
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.None), (int)WakeUpTones.None));
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.W1), (int)WakeUpTones.W1));
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.W2), (int)WakeUpTones.W2));
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.W1W2), (int)WakeUpTones.W1W2));
                }
                //wideband options
                else if (eWakeUp >= WakeUpTones.W5)
                {
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.None), (int)WakeUpTones.None));
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.W5), (int)WakeUpTones.W5));
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.W6), (int)WakeUpTones.W6));
                    m_WakeUpComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(WakeUpTones.W5W6), (int)WakeUpTones.W5W6));
                }                

                m_WakeUpComboBox.SelectedIndex = 0;
                // Matching is by description text, so the tones within one set need distinct
                // descriptions for the right entry to be found.
                var index = m_WakeUpComboBox.FindString(EnumSupport.GetDescriptionAttributeFromEnumValue(eWakeUp));
                if (index != -1)
                {
                    m_WakeUpComboBox.SelectedIndex = index;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same pattern as the wake-up list: three fixed entries, index 0 as the fallback, then the
        /// entry whose description matches selectedActionOnExit.
        /// </summary>
        private void PopulateActionOnExitComboBox(ActionOnToolClose selectedActionOnExit)
        {
            m_ActionOnExitComboBox.Clear();
            m_ActionOnExitComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(ActionOnToolClose.LeaveAsQuickTrack), (int)ActionOnToolClose.LeaveAsQuickTrack));
            m_ActionOnExitComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(ActionOnToolClose.ConvertToPerm), (int)ActionOnToolClose.ConvertToPerm));
            m_ActionOnExitComboBox.Add(new NameIDPair(EnumSupport.GetDescriptionAttributeFromEnumValue(ActionOnToolClose.Remove), (int)ActionOnToolClose.Remove));
            m_ActionOnExitComboBox.SelectedIndex = 0;
            var index = m_ActionOnExitComboBox.FindString(EnumSupport.GetDescriptionAttributeFromEnumValue(selectedActionOnExit));
            if (index != -1)
            {
                m_ActionOnExitComboBox.SelectedIndex = index;
            }
        }
        /// <summary>
        /// An empty list leaves the combo empty with nothing selected. UpdateWakeUpComboState then
        /// sees a null type, which matches neither the locked type nor the wideband list.
        /// </summary>
        private void PopulateBeaconTypes(List<string> supported6GBeacons, string sSelectedType)
        {
            try
            {
                m_BeaconTypeComboBox.Clear();
                if (supported6GBeacons.Count > 0)
                {
                    // If any 6G beacons are connected, they will be listed in this drop down list
                    foreach (string sBeaconName in supported6GBeacons)
                    {
                        m_BeaconTypeComboBox.Add(sBeaconName);
                    }

                    // Choose which beacon type to initially display
                    if (supported6GBeacons.Contains(sSelectedType))
                    {
                        // Display the beacon type that was being tracked when the Quick Track Options window was last used
                        m_BeaconTypeComboBox.SelectedItem = sSelectedType;
                    }
                    else
                    {
                        // Otherwise, display the first beacon type in the list of available 6G beacons
                        m_BeaconTypeComboBox.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Updates the applyBtn state based on any changes to the data fields
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateApplyBtnEnabledState();
        }

        /// <summary>
        /// enables or disables the button based on any changes to the combobox
        /// </summary>
        private void UpdateApplyBtnEnabledState()
        {
            // OK stays disabled until at least one of the four controls reports UserModified.
            m_OKButton.IsEnabled = m_ActionOnExitComboBox.UserModified || m_BeaconTypeComboBox.UserModified || m_WakeUpComboBox.UserModified || m_UpdateRate.UserModified;
        }

        /// <summary>
        /// Copies each control's selection into its field so the caller can read it from the
        /// properties after Close. The two combos' items are cast to NameIDPair and their IDs cast
        /// back to the enums; the beacon type is the plain string item.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_UserTransactionLog != null)
                    m_UserTransactionLog.LogUserTransaction("Quick Track Tool Options form: OK Button pressed.");

                NameIDPair nameIdPair = m_ActionOnExitComboBox.SelectedItem as NameIDPair;
                m_ActionOnToolClose = (ActionOnToolClose)nameIdPair.ID;

                m_sSelectedBeaconType = m_BeaconTypeComboBox.SelectedItem as string;

                NameIDPair wakeUpIdPair = m_WakeUpComboBox.SelectedItem as NameIDPair;
                m_eWakeUpTone = (WakeUpTones)wakeUpIdPair.ID;

                // If the text does not parse, TryParse writes 0 into m_dUpdateRate, so
                // BeaconUpdateRate then returns 0.
                double.TryParse(m_UpdateRate.Text, out m_dUpdateRate);

                this.Close();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        
        /// <summary>
        /// Leaves the fields as they stood. These may already differ from what Initialise received,
        /// because UpdateWakeUpComboState rewrites m_eWakeUpTone when the beacon type calls for it.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            if (m_UserTransactionLog != null)
                m_UserTransactionLog.LogUserTransaction("Quick Track Tool Options form: Cancel Button pressed.");
            this.Close();
        }
        #endregion
        #region Properties
        public IUserTransactionLog UserTransactionLog
        {
            set { m_UserTransactionLog = value; }
            get { return m_UserTransactionLog; }
        }
        /// <summary>
        /// Get-Set power
        /// </summary>
        public string Power
        {
            get { return m_sPower; }
            set { m_sPower = value; }
        }

        /// <summary>
        /// Get-Set gain
        /// </summary>
        public string Gain
        {
            get { return m_sGain; }
            set { m_sGain = value; }
        }

        /// <summary>
        /// Get-Set beacon type
        /// </summary>
        public string SelectedBeaconType
        {
            // Like the other setters, this writes only the field. The controls keep what
            // Initialise put in them, and OK replaces the value with the combo's selection.
            get { return m_sSelectedBeaconType; }
            set { m_sSelectedBeaconType = value; }
        }
        /// <summary>
        /// Get-Set the beacon update rate
        /// </summary>
        public double BeaconUpdateRate
        {
            get => m_dUpdateRate;
            set => m_dUpdateRate = value;
        }

        /// <summary>
        /// Get-Set the Action On Tool Close
        /// </summary>
        public ActionOnToolClose ActionOnToolClose
        {
            get { return m_ActionOnToolClose; }
            set { m_ActionOnToolClose = value; }
        }

        /// <summary>
        /// Get-Set the Wake Up Tones
        /// </summary>
        public WakeUpTones WakeUpTone
        {
            get { return m_eWakeUpTone; }
            set { m_eWakeUpTone = value; }
        }
        #endregion
    }
}
