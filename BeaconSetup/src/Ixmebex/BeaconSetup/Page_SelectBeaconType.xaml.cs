/*
 * Builds the first wizard page, where the operator picks a beacon type, a transceiver and a name
 * prefix, and records these choices on the shared BeaconSetupInformation object. On load, the most
 * recently used type saved in the Job settings is placed at the top with a separator. The beacon
 * types of two device generations follow, in an order set by the first connected transceiver, with
 * high-power types only when a high-power transceiver is present. Picking a type writes it to the
 * setup information and raises NextPageEvent, so the hosting wizard can enable Next or press it
 * automatically. OnGainingFocus preselects a transceiver, and OnLosingFocus copies the prefix,
 * transceiver and transducer kind back before the wizard leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;


namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for Page_SelectBeaconType.xaml
    /// </summary>
    public partial class Page_SelectBeaconType : UserControl, IWizardPage
    {
        /// <summary>
        /// Raised with the page that should follow: SelectBeaconAddress once a type is chosen, or
        /// None when the chosen type is null. The wizard resolves this to its Next target and may
        /// advance on its own.
        /// </summary>
        public event NextPageDelegate NextPageEvent;

        #region Data Members

        /// <summary>
        /// The wizard assigns the same instance to every page. It must be set before the page
        /// loads, because every handler dereferences it.
        /// </summary>
        public BeaconSetupInformation BeaconSetupInformation { get; set; }
        public IUserTransactionLog UserTransactionLog { get; set; }
        public IReferenceFrameManager ReferenceFrameManager { get; set; }
        public IDeviceProvider DeviceProvider { get; set; }
        public IAcousticConfigurationEngine AcousticConfigurationEngine { get; set; }

        /// <summary>
        /// Exposed so the wizard can count the items and look for the separator when it decides
        /// whether to skip this page.
        /// </summary>
        public BeaconTypeSelector BeaconTypeSelector
        {
            get { return m_BeaconTypeSelector; }
        }

        /// <summary>
        /// Label of the last used beacon type, read once in the constructor. It stays empty when
        /// the settings store does not open, and then no recent-type entry is shown.
        /// </summary>
        private readonly String m_sMostRecentlyUsedBeaconTypeName = "";

        #endregion

        #region Constructor, Event Handling

        public Page_SelectBeaconType()
        {
            InitializeComponent();
            try
            {
                Loaded += Page_SelectBeaconType_Loaded;
                Unloaded += Page_SelectBeaconType_Unloaded;

                m_TransceiverComboBox.ContentEnumerationEvent +=
                    m_TransceiverComboBox_ContentEnumerationEvent;
                
                m_BeaconNamePrefixTextBox.Text = "";
                m_NoTcvrAvailableMessage.Visibility = System.Windows.Visibility.Hidden;

                ApplicationSerializer oSerializer = ApplicationSerializer.Open(false);
                if (oSerializer != null)
                {
                    m_sMostRecentlyUsedBeaconTypeName = oSerializer.GetSettingsData("Job", "MostRecentlyUsedBeaconType");
                }

                m_BeaconTypeSelector.BeaconSelectedEvent += m_BeaconTypeSelector_BeaconSelectedEvent;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Rebuilds the type list each time the page enters the visual tree. The Unloaded handler
        /// empties it again, so a revisit does not duplicate entries. The order is: recent entry
        /// and separator, then two generation groups, then automatic selection when only one real
        /// choice exists.
        /// </summary>
        private void Page_SelectBeaconType_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                bool bMRUShow = false;

                if (!String.IsNullOrEmpty(m_sMostRecentlyUsedBeaconTypeName))
                {
                    // Matching is by exact label. If the saved label matches no known type,
                    // neither a recent entry nor a separator is added.
                    foreach (BeaconTypeItem btItem in BeaconResources.BeaconTypeInformation)
                    {
                        if (btItem.Label == m_sMostRecentlyUsedBeaconTypeName)
                        {
                            // A separate item is built so the type appears both here and in its
                            // generation group below. Its generation is
                            // DeviceGeneration_Undefined.
                            BeaconTypeItem newItem = new BeaconTypeItem(btItem.Label, btItem.OmniImageSource,
                                                                        btItem.DirectionalImageSource, btItem.Type,
                                                                        btItem.BeaconTransducerSupport, true,
                                                                        DeviceGeneration.Unknown,
                                                                        true, btItem.FrequencyBand);
                            m_BeaconTypeSelector.AddItem(newItem);
                            m_BeaconTypeSelector.AddSeparator();
                            m_BeaconTypeSelector.SelectedItem = newItem;

                            // Passed by ref below, so the generation groups keep this selection
                            // instead of replacing it.
                            bMRUShow = true;
                            break;
                        }
                    }
                }

                // Only the first transceiver decides the order. If it lacks a Type4 interface,
                // generation 1 is listed first. With no transceivers, or with a Type4-capable
                // first one, generation 2 comes first.
                List<ITransceiver> tcvrList = DeviceProvider.GetDeviceListByType<ITransceiver>();

                bool bShowGenITBeaconsFirst = false;

                if (tcvrList.Count > 0 && tcvrList[0].GetType4DeviceInterface() == null)
                {
                    bShowGenITBeaconsFirst = true;
                }

                if (bShowGenITBeaconsFirst)
                {
                    AddBeaconsByGeneration(DeviceGeneration.Five, ref bMRUShow);
                    AddBeaconsByGeneration(DeviceGeneration.Six, ref bMRUShow);
                }
                else
                {
                    AddBeaconsByGeneration(DeviceGeneration.Six, ref bMRUShow);
                    AddBeaconsByGeneration(DeviceGeneration.Five, ref bMRUShow);
                }

                m_BeaconTypeSelector.ShowOmni(false);

                // Writes the recent type into the setup information and raises NextPageEvent at
                // once, so Next is enabled without a click. The wizard's handler may auto-advance
                // at this point.
                if (bMRUShow)
                {
                    m_BeaconTypeSelector_BeaconSelectedEvent(
                        m_BeaconTypeSelector,
                        m_BeaconTypeSelector.SelectedItem.Type,
                        m_BeaconTypeSelector.SelectedItem.Label,
                        m_BeaconTypeSelector.SelectedItem.BeaconTransducerSupport);
                }

                // Three items means the recent entry, the separator and exactly one generation
                // item, and the recent entry is then reselected and announced again. One item
                // means there is no recent entry and a single type, which is selected
                // automatically.
                if (bMRUShow && BeaconTypeSelector.Items.Count == 3)
                {
                    m_BeaconTypeSelector.SelectedItem = m_BeaconTypeSelector.Items[0] as BeaconTypeItem;
                    if (m_BeaconTypeSelector.SelectedItem != null)
                        m_BeaconTypeSelector_BeaconSelectedEvent(
                            m_BeaconTypeSelector,
                            m_BeaconTypeSelector.SelectedItem.Type,
                            m_BeaconTypeSelector.SelectedItem.Label,
                            m_BeaconTypeSelector.SelectedItem.BeaconTransducerSupport);
                }
                else if (BeaconTypeSelector.Items.Count == 1)
                {
                    m_BeaconTypeSelector.SelectedItem = m_BeaconTypeSelector.Items[0] as BeaconTypeItem;
                    if (m_BeaconTypeSelector.SelectedItem != null)
                        m_BeaconTypeSelector_BeaconSelectedEvent(
                            m_BeaconTypeSelector,
                            m_BeaconTypeSelector.SelectedItem.Type,
                            m_BeaconTypeSelector.SelectedItem.Label,
                            m_BeaconTypeSelector.SelectedItem.BeaconTransducerSupport);
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Appends every beacon type of the given generation. Types in the high-power transceiver
        /// band are skipped unless some connected transceiver's device type name is in hptTypes.
        /// The first appended item whose Type equals the type already in BeaconSetupInformation is
        /// selected, but only while bSelectionReMade is false. The flag is then set true, so later
        /// calls and an earlier recent-type choice are not overridden.
        /// </summary>
        private void AddBeaconsByGeneration(DeviceGeneration eDeviceGeneration, ref bool bSelectionReMade)
        {
            var tcvrList = DeviceProvider.GetDeviceListByType<ITransceiver>();
            bool bIncludeHPT = false;
            var hptTypes = new List<string>()
            {
                "Transceiver_HPT",
                "GyroHPT",
                "HPT3000"
            };

            if (tcvrList.Count > 0)
            {
                foreach (var tcvr in tcvrList)
                {
                    // A transceiver that is not an IDevice, or has no DeviceType, yields null. The
                    // list holds no null, so such a transceiver never enables high-power types.
                    string tcvrType = (tcvr as IDevice)?.DeviceType?.Name;
                    if (hptTypes.Contains(tcvrType))
                    {
                        bIncludeHPT = true;
                        break;
                    }
                }
            }
            
            foreach (BeaconTypeItem item in BeaconResources.BeaconTypeInformation)
            {
                if (item.DeviceGen == eDeviceGeneration)
                {
                    if ((item.FrequencyBand != Acoustics.Interfaces.Frequency_Band.LMF) || bIncludeHPT)
                    {
                        m_BeaconTypeSelector.AddItem(item);
                        if (item.Type == BeaconSetupInformation.BeaconType && !bSelectionReMade)
                        {
                            m_BeaconTypeSelector.SelectedItem = item;
                            bSelectionReMade = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs with the rebuild in the Loaded handler. The wizard removes the page from its grid
        /// on navigation, and that raises Unloaded.
        /// </summary>
        private void Page_SelectBeaconType_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                m_BeaconTypeSelector.Clear();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region IWizardPage Members

        public PageEnum CurrentEnum
        {
            get { return PageEnum.SelectBeaconType; }
        }

        /// <summary>
        /// Without a chosen type the page reports None, and the wizard then finds no follower
        /// unless some page reports None as its own, so Next stays disabled.
        /// </summary>
        public PageEnum NextEnum
        {
            get
            {
                if (this.BeaconSetupInformation.BeaconType != null)
                    return PageEnum.SelectBeaconAddress;
                else
                    return PageEnum.None;
            }
        }

        public void OnFinish()
        {
            // Not relevent on this page
        }

        /// <summary>
        /// Called by the wizard before leaving the page. This way the transceiver compatibility
        /// check on Next reads the operator's final transceiver and type.
        /// </summary>
        public void OnLosingFocus()
        {
            try
            {
                this.BeaconSetupInformation.BeaconNamePrefix =
                    m_BeaconNamePrefixTextBox.Text;
                // If nothing is selected, or the UID is not a DeviceUID, TransceiverUID becomes
                // null.
                if (m_TransceiverComboBox.SelectedItem is IReferenceFrame suggestedParent)
                {
                    this.BeaconSetupInformation.TransceiverUID = suggestedParent.GetUID() as DeviceUID;
                }
                else
                {
                    this.BeaconSetupInformation.TransceiverUID = null;
                }

                // Overrides the Directional default set when the type was picked. These five types
                // get Omni, and every other type gets Directional.
                if (this.BeaconSetupInformation.BeaconType == typeof(GyroCompatt5) ||
                    this.BeaconSetupInformation.BeaconType == typeof(GyroCompatt6) ||
                    this.BeaconSetupInformation.BeaconType == typeof(WRT) ||
                    this.BeaconSetupInformation.BeaconType == typeof(NanoTransponderV2) ||
                    this.BeaconSetupInformation.BeaconType == typeof(Ixmebex.DeviceManager.BeaconInterface.AvTrak6Nano))
                    this.BeaconSetupInformation.TransducerType = TransducerType.Omni;
                else
                    this.BeaconSetupInformation.TransducerType = TransducerType.Directional;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Clears any earlier choice, then preselects the first transceiver frame in the order the
        /// reference frame manager returns them. The red warning is shown only when there is none.
        /// </summary>
        public void OnGainingFocus()
        {
            try
            {
                m_TransceiverComboBox.SelectedItem = null;

                var dashFrames = ReferenceFrameManager.GetAllUncloakedReferenceFrames();
                foreach (ReferenceFrameUID dashFrameUid in dashFrames)
                {
                    if (dashFrameUid is TransceiverDeviceUID)
                    {
                        IReferenceFrame ifrm = ReferenceFrameManager.GetReferenceFrame(dashFrameUid);
                        m_TransceiverComboBox.SelectedItem = ifrm;
                        break;
                    }
                }
                if (m_TransceiverComboBox.SelectedItem == null)
                {
                    m_NoTcvrAvailableMessage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    m_NoTcvrAvailableMessage.Visibility = System.Windows.Visibility.Hidden;
                }
                
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Fills the combo on demand with every uncloaked transceiver frame. If the enumeration
        /// throws, the frames gathered so far are still sorted and returned.
        /// </summary>
        private List<object> m_TransceiverComboBox_ContentEnumerationEvent(object sender)
        {
            List<object> parents = new List<object>();

            try
            {
                UserTransactionLog.LogUserTransaction(
                    "Add Beacon Wizard : Beacon Selection Page : Transceiver ComboBox clicked");

                var dashFrames = ReferenceFrameManager.GetAllUncloakedReferenceFrames();
                foreach (ReferenceFrameUID dashFrameUid in dashFrames)
                {
                    if (dashFrameUid is TransceiverDeviceUID)
                    {
                        IReferenceFrame ifrm = ReferenceFrameManager.GetReferenceFrame(dashFrameUid);
                        parents.Add(ifrm);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            parents.Sort(new ObjectSorter());

            return parents;
        }

        /// <summary>
        /// Shared by operator clicks and by the automatic selections in the Loaded handler. It
        /// resets the transducer kind to Directional, because the final kind is set in
        /// OnLosingFocus.
        /// </summary>
        private void m_BeaconTypeSelector_BeaconSelectedEvent(
            object sender, Type selectedType, string name, BeaconTransducerSupport bts)
        {
            try
            {
                this.BeaconSetupInformation.BeaconType = selectedType;
                this.BeaconSetupInformation.BeaconTypeName = name;
                this.BeaconSetupInformation.TransducerType = TransducerType.Directional;

                if (this.BeaconSetupInformation.BeaconType != null)
                {
                    UserTransactionLog.LogUserTransaction(
                        "Add Beacon Wizard : Beacon Selection Page : Beacon selected : " + name);
                    if (NextPageEvent != null)
                        NextPageEvent(this, PageEnum.SelectBeaconAddress);
                }
                else
                {
                    if (NextPageEvent != null)
                        NextPageEvent(this, PageEnum.None);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion // IWizardPage members
        #region IWizardPage Members

        /// <summary>
        /// Back is never offered from this page, so SetAllowBack has nothing to store.
        /// </summary>
        public bool AllowBack()
        {
            return false;
        }

        public void SetAllowBack(bool bValue)
        {
            return;
        }

        #endregion
        #region beacon name prefix input

        /// <summary>
        /// Filters keystrokes before the TextBox sees them, and setting Handled true drops the key.
        /// Backspace, Delete, Home, End, Left and Right pass, as do letters with or without Shift,
        /// number-row digits without Shift, and keypad digits. For example, Shift+D5 reaches the
        /// final else and is dropped, while NumPad5 passes.
        /// </summary>
        private void m_BeaconNamePrefixTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                bool bShiftFlag = ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0);
                switch (e.Key)
                {
                    case System.Windows.Input.Key.Back:
                        e.Handled = false;
                        break;
                    case System.Windows.Input.Key.End:
                        e.Handled = false;
                        break;
                    case System.Windows.Input.Key.Home:
                        e.Handled = false;
                        break;
                    case System.Windows.Input.Key.Left:
                        e.Handled = false;
                        break;
                    case System.Windows.Input.Key.Right:
                        e.Handled = false;
                        break;
                    case System.Windows.Input.Key.Delete:
                        e.Handled = false;
                        break;
                    case System.Windows.Input.Key.Space:
                        e.Handled = true; // no spaces in a NameID
                        break;
                    default:
                        // The Key enum lists A to Z, D0 to D9 and NumPad0 to NumPad9 as contiguous
                        // runs, so each range test admits exactly those keys.
                        if (((int)e.Key >= (int)System.Windows.Input.Key.A) &&
                            ((int)e.Key <= (int)System.Windows.Input.Key.Z))
                        {
                            e.Handled = false;
                        }
                        else if (((int)e.Key >= (int)System.Windows.Input.Key.D0) &&
                            ((int)e.Key <= (int)System.Windows.Input.Key.D9) && 
                            !bShiftFlag)
                        {
                            e.Handled = false;
                        }
                        else if (((int)e.Key >= (int)System.Windows.Input.Key.NumPad0) &&
                            ((int)e.Key <= (int)System.Windows.Input.Key.NumPad9))
                        {
                            e.Handled = false;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                        break;
                }

                // Only accepted keys are logged, and only when a log has been supplied.
                if (e.Handled == false && UserTransactionLog != null)
                {
                    UserTransactionLog.LogUserTransaction(
                        "Add Beacon Wizard : Beacon Selection Page : Typed Prefix Character : " + e.Key);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only logs the choice. The selected value itself is read later in OnLosingFocus.
        /// </summary>
        private void m_TransceiverComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            var newParent = m_TransceiverComboBox.SelectedItem as IReferenceFrame;
            if (newParent != null)
            {
                if (UserTransactionLog != null)
                    UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Beacon Selection Page : Transceiver " +
                                                          newParent.GetName() + " Selected");
            }
            else
            {
                if (UserTransactionLog != null)
                    UserTransactionLog.LogUserTransaction(
                        "Add Beacon Wizard : Beacon Selection Page : Transceiver <null> Selected");
            }
        }

        #endregion
    }

    /// <summary>
    /// Orders objects by an ordinal, case-sensitive comparison of their ToString text. For example,
    /// "Tcvr10" sorts before "Tcvr2", and "Z" sorts before "a". When either argument is null the
    /// result is -1.
    /// </summary>
    public class ObjectSorter : IComparer<Object>
    {
        /// <summary>
        /// Sorting function - for sorting two objects by comparing their ToString values.
        /// </summary>
        public int Compare(Object a, Object b)
        {
            if (a != null && b != null)
                return string.CompareOrdinal(a.ToString(), b.ToString());
            else
                return -1;
        }
    }
}
