/*
 * Drives the beacon-address step of the add-beacon wizard. OnGainingFocus fills the address grid
 * with addresses already in use, including slots held by pulse-position beacons, and chooses which
 * tabs show. It then refreshes the get-parameters radio buttons and the advice text, both of which
 * read the active tab. Each grid selection replaces BeaconSetupInformation.SelectedBeaconAddresses
 * and tells the wizard through NextPageEvent whether Finish may be enabled. OnFinish picks single
 * or multiple beacon tracking, fills in per-address channels and responder ports, asks
 * ReferenceFrameManager to create the beacons, and saves the beacon and transducer type as most
 * recently used. BeaconSetupInformation and the injected providers are shared state the host must
 * set first, and errors are logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Ixmebex;
using Ixmebex.UI;
using Ixmebex.WpfControls;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.NReferenceFrame;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.DeviceInterfaces;
using System.Linq;

// General Usage advice to beacons :
// WSM responder mode is recommended for use in high noise environments
// Superior performance will be achieved using a Ixmebex Wideband2 6G beacon.
// For precise USBL tracking use Wideband 2 addresses 25XX-31XX or 57XX-63XX.
// For high angle tracking (>70D) use Wideband 2 addresses 20XX-24XX or Wideband 2+ addresses 52XX-56XX

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for Page_SelectBeaconAddress.xaml
    /// </summary>
    public partial class Page_SelectBeaconAddress : System.Windows.Controls.UserControl, IWizardPage
    {
        /// <summary>
        /// One settings store shared by every instance of the page and opened once when the type is
        /// first used. It supplies the HPR300 flag in the constructor and receives the
        /// most-recently-used beacon and transducer types in OnFinish.
        /// </summary>
        private static readonly ApplicationSerializer s_ApplicationSettings = ApplicationSerializer.Open( false );
        
        /// <summary>
        /// Raised with PageEnum.Finish when at least one address is selected and with PageEnum.None
        /// otherwise, so the wizard can enable or disable its Finish step; see
        /// CheckIfNextPageAllowed.
        /// </summary>
        public event NextPageDelegate NextPageEvent;

        /// <summary>
        /// Returned by AllowBack and changed only through SetAllowBack; starts true, so going back
        /// from this page is allowed by default.
        /// </summary>
        private bool m_bAllowBack = true;

        public Page_SelectBeaconAddress()
        {
            InitializeComponent();

            // Hooked here rather than in XAML because the tab control lives inside the address
            // selector. Every tab change reruns SetRadioButtonStates and ShowAdvice, which both
            // depend on the active tab's band.
            m_AddressSelector.TabControl.SelectionChanged += this.AddressTabControl_TabSelectionChanged;

            // if user wants lmf or lmf pro - then they may be wanting Hpr300 channel address in the Lmf WB4 (19XX)
            bool allowHpr300 = false;

            // A missing setting, or text that is not a boolean, makes TryParse fail and leaves
            // allowHpr300 false. HPR300 channel addresses are therefore off unless the setting
            // says true.
            bool.TryParse(s_ApplicationSettings.GetSettingsData("DeviceManager", "AllowHPR300Channels"), out allowHpr300);

            m_AddressSelector.AllowHPR300 = allowHpr300;
        }

        #region IWizardPage Members
        public PageEnum CurrentEnum
        {
            get { return PageEnum.SelectBeaconAddress; }
        }

        /// <summary>
        /// Same rule as CheckIfNextPageAllowed: Finish once any address is selected, and None when
        /// the list is null or empty, e.g. after the grid reports a null selection.
        /// </summary>
        public PageEnum NextEnum
        {
            get
            {
                if (BeaconSetupInformation.SelectedBeaconAddresses != null && BeaconSetupInformation.SelectedBeaconAddresses.Count > 0)
                {
                    return PageEnum.Finish;
                }
                return PageEnum.None;
            }

        }

        /// <summary>
        /// Shared wizard state that every method here reads or writes. Most of them dereference it
        /// without a null check, so the host must assign it before the page gains focus.
        /// </summary>
        public BeaconSetupInformation BeaconSetupInformation { get; set; }

        public Ixmebex.UI.IUserTransactionLog UserTransactionLog { get; set; }

        public IReferenceFrameManager ReferenceFrameManager { get; set; }

        public IDeviceProvider DeviceProvider { get; set; }

        public IAcousticConfigurationEngine AcousticConfigurationEngine { get; set; }
        #endregion

        /// <summary>
        /// Gets the interrogate channel type i.e. 'IIS' 'CIS' or 'Nav'
        /// from the acoustic channel enum description.
        /// </summary>
        /// <param name="sChannelEnum">Acoustic channel enum as a string</param>
        /// <returns>'IIS' 'CIS' or 'Nav', or empty string if none found</returns>
        private string GetBroadChannelType(string sChannelEnum)
        {
            string sChannelType = string.Empty;

            // Checked in this order, so a description containing both IIS and CIS is classed as
            // IIS. Matching is case-sensitive, so only an upper-case NAV counts, and the value
            // returned is "NAV".
            if (sChannelEnum.Contains("IIS"))
            {
                sChannelType =  "IIS";
            }
            else if (sChannelEnum.Contains("CIS"))
            {
                sChannelType = "CIS";
            }
            else if (sChannelEnum.Contains("NAV"))
            {
                sChannelType = "NAV";
            }
            else
            {
                sChannelEnum = "OTHER";
            }

            return sChannelType;
        }

        /// <summary>
        /// Finds the specific CIS interrogate channel most used by existing beacons, for OnFinish
        /// to force onto a new multi-beacon setup. It returns null whenever that channel should not
        /// be forced.
        /// </summary>
        private IChannel GetMajority_CIS_InterrogateChannelTypeOfAllBeacons()
        {
            // Keyed by the channel object itself, so counts merge only for channels that IChannel
            // equality treats as the same.
            Dictionary<IChannel, int> tally = new Dictionary<IChannel, int>();

            foreach (IDevice device in DeviceProvider.GetDeviceList())
            {
                if (device is IBeacon)
                {
                    // Each beacon's properties arrive as a copy. Anything that is not
                    // BeaconProperties, or has no interrogate channel, is skipped.
                    DeviceProperties baseDeviceProps = device.GetPropertiesCopy();
                    if (baseDeviceProps != null)
                    {
                        BeaconProperties beaconProperties = baseDeviceProps as BeaconProperties;
                        if (beaconProperties != null)
                        {
                            IChannel interrogateChannel = beaconProperties.InterrogateChannel;
                            if (interrogateChannel != null)
                            {
                                string sEnum = EnumSupport.GetDescriptionAttributeFromEnumValue(interrogateChannel.ChannelEnum);
                                string sChannelType = GetBroadChannelType(sEnum);

                                // Only CIS channels are counted here; IIS and NAV beacons have no
                                // influence on the choice.
                                if (sChannelType == "CIS")
                                {
                                    if (tally.ContainsKey(interrogateChannel))
                                    {
                                        tally[interrogateChannel]++;
                                    }
                                    else
                                    {
                                        tally.Add(interrogateChannel, 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            int mostTalliesFound = 0;
            IChannel winningChannel = null;
            foreach (IChannel channel in tally.Keys)
            {
                int count = tally[channel];
                // Using >= lets the later channel in enumeration order win a tie, e.g. two
                // channels with 3 beacons each resolve to whichever the dictionary yields last.
                // With an empty tally the result stays null.
                if (count >= mostTalliesFound)
                {
                    winningChannel = channel;
                    mostTalliesFound = count;
                }
            }

            // The winner is discarded in three cases: nothing is selected, any selection is on a
            // Wb1 quick-set tab, or its signal type differs from the type that the first selected
            // address's band translates to.
            if (BeaconSetupInformation.SelectedBeaconAddresses.Count > 0)
            {
                if (IsAtLeastOneSelectedBeaconsQuickSet())
                {
                    winningChannel = null;
                }
                else
                {
                    SignalType bt;
                    Frequency_Band fb;
                    // fb is required by the call's signature and is not used afterwards.
                    bt = Translator.TranslateBandType(BeaconSetupInformation.SelectedBeaconAddresses[0].BandType, out fb);

                    if (winningChannel != null)
                    {
                        if (winningChannel.SignalType != bt)
                        {
                            winningChannel = null;
                        }
                    }
                }
            }
            else
            {
                winningChannel = null;
            }

            return winningChannel;
        }

        /// <summary>
        /// Decides whether existing beacons mostly use CIS or IIS interrogation, for OnFinish's
        /// single-or-multiple choice on CIS-capable types. NAV and other channels are ignored.
        /// </summary>
        private string GetMajorityInterrogateChannelTypeOfAllBeacons()
        {
            Dictionary<string, int> tally = new Dictionary<string, int>();

            foreach (IDevice device in DeviceProvider.GetDeviceList())
            {
                if (device is IBeacon)
                {
                    DeviceProperties baseDeviceProps = device.GetPropertiesCopy();
                    if (baseDeviceProps != null)
                    {
                        BeaconProperties beaconProperties = baseDeviceProps as BeaconProperties;
                        if (beaconProperties != null)
                        {
                            IChannel interrogateChannel = beaconProperties.InterrogateChannel;
                            if (interrogateChannel != null)
                            {
                                string sEnum = EnumSupport.GetDescriptionAttributeFromEnumValue(interrogateChannel.ChannelEnum);
                                string sChannelType = GetBroadChannelType(sEnum);

                                if (sChannelType == "CIS" || sChannelType == "IIS")
                                {
                                    if (tally.ContainsKey(sChannelType))
                                    {
                                        tally[sChannelType]++;
                                    }
                                    else
                                    {
                                        tally.Add(sChannelType, 1);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            int mostTalliesFound = 0;
            // Defaults to IIS, so with no counted beacons the result is IIS and OnFinish picks
            // single beacon tracking.
            string winningChannelType = "IIS";
            foreach (string sChannelType in tally.Keys)
            {
                int count = tally[sChannelType];
                if (count > mostTalliesFound)
                {
                    winningChannelType = sChannelType;
                    mostTalliesFound = count;
                }
                else if (count == mostTalliesFound)
                {
                    // A tie goes to CIS whatever the enumeration order. With 3 IIS and 3 CIS, CIS
                    // either replaces IIS on the equal count, or, if counted first, stays because
                    // IIS cannot beat an equal count.
                    if (sChannelType.Equals("CIS"))
                    {
                        winningChannelType = sChannelType;
                        mostTalliesFound = count;
                    }
                }
            }
            return winningChannelType;
        }

        #region IWizardPage Members

        #region Methods

        /// <summary>
        /// Nothing is stored on leaving, because SelectedBeaconAddresses is already updated on
        /// every grid selection.
        /// </summary>
        public void OnLosingFocus()
        {
        }

        /// <summary>
        /// True only for the listed beacon types, and only when ProductSettings does not report a
        /// Ranger2 Micro product. OnFinish uses it both for the tracking scenario and for forcing a
        /// CIS channel.
        /// </summary>
        private bool CanDoCIS()
        {
            // can a beacon do CIS?
            bool bCanCIS = false;

            if (BeaconSetupInformation.BeaconType == typeof(Compatt6) || BeaconSetupInformation.BeaconType == typeof(DPT_6G) || 
                BeaconSetupInformation.BeaconType == typeof(DPTi_6G)  || BeaconSetupInformation.BeaconType == typeof(WSM6Plus) || 
                BeaconSetupInformation.BeaconType == typeof(WMT)      || BeaconSetupInformation.BeaconType == typeof(RovNav6) || 
                BeaconSetupInformation.BeaconType == typeof(Compatt5) || BeaconSetupInformation.BeaconType == typeof(DPT) || 
                BeaconSetupInformation.BeaconType == typeof(DPTi)     || BeaconSetupInformation.BeaconType == typeof(Compatt6Mega) ||
                BeaconSetupInformation.BeaconType == typeof(NanoTransponderV2) || BeaconSetupInformation.BeaconType == typeof(AvTrak6Nano))
            {
                // check the product is not a CIS micro (which can only do IIS)
                if (ProductSettings.IsRanger2Micro() == false)
                {
                    bCanCIS = true;
                }
            }
            return bCanCIS;
        }

        /// <summary>
        /// Runs when the user finishes the wizard. All steps share one try block, so any exception
        /// stops beacon creation and the settings save; it is logged and not passed to the caller.
        /// </summary>
        public void OnFinish()
        {
            // True means the None radio button is checked. It is passed to CreateBeacons, and it
            // also stops the Type or All mode from being set on the translated info.
            bool bWhatToGet = m_GetNoneRadioButton.IsChecked.HasValue && m_GetNoneRadioButton.IsChecked.Value;

            try
            {
                UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Beacon Options Page : Finishing : About to create beacons");

                bool bCanCIS = CanDoCIS();

                // SST6 addresses are rebuilt from the grid's group and cell selection instead of
                // the list kept by the selection event. Each becomes the two-digit group followed
                // by the cell address, marked narrowband with the Standard band.
                if (BeaconSetupInformation.BeaconType == typeof(SST6))
                {
                    // SST is really simple and requires unusual address handling...!
                    BeaconSetupInformation.SelectedBeaconAddresses.Clear();
                    foreach (SelectedGroupAndAddressCells sgac in m_AddressSelector.GetSelectedGroupsAndCells())
                    {
                        foreach (AddressCell ac in sgac.Cells)
                        {
                            BeaconAddressInfo bai = new BeaconAddressInfo(string.Format("{0:00}{1:00}", sgac.Group, ac.Address),
                                                                          string.Empty, string.Empty, BandType.NodalMember, Status.Selected, UiFrequencyBand.MF);
                            BeaconSetupInformation.SelectedBeaconAddresses.Add(bai);
                        }
                    }
                }

                // More than one address on a type outside this list means multiple beacon
                // tracking, except on a Ranger2 Micro product. The listed types, and any single
                // address, fall through to the CIS test below.
                if (BeaconSetupInformation.SelectedBeaconAddresses.Count > 1 &&
                    BeaconSetupInformation.BeaconType != typeof(LRT) &&
                    BeaconSetupInformation.BeaconType != typeof(OBC) &&
                    BeaconSetupInformation.BeaconType != typeof(HPR) &&
                    BeaconSetupInformation.BeaconType != typeof(WRT) &&
                    BeaconSetupInformation.BeaconType != typeof(PGT6) &&
                    BeaconSetupInformation.BeaconType != typeof(Marker6) &&
                    BeaconSetupInformation.BeaconType != typeof(SST6) &&
                    BeaconSetupInformation.BeaconType != typeof(RT_6) &&
                    BeaconSetupInformation.BeaconType != typeof(RT_6_6000) &&
                    BeaconSetupInformation.BeaconType != typeof(SixGOemModem)
                    )
                {
                    if (ProductSettings.IsRanger2Micro() == true)
                    {
                        BeaconSetupInformation.OperatingScenario = Scenario.SingleBeaconTracking;
                    }
                    else
                    {
                        BeaconSetupInformation.OperatingScenario = Scenario.MultipleBeaconTracking;
                    }
                }
                else if (bCanCIS)
                {
                    // are there existing CIS beacons?
                    if (BeaconSetupInformation.BeaconType != typeof(NanoTransponderV2) && BeaconSetupInformation.BeaconType != typeof(AvTrak6Nano))
                    {
                        // For other CIS-capable types the existing beacons decide. A CIS majority
                        // or a tie gives multiple tracking; an IIS majority, or no counted
                        // beacons, gives single tracking.
                        string sInterrogateChannelFreqType = GetMajorityInterrogateChannelTypeOfAllBeacons();
                        BeaconSetupInformation.OperatingScenario = (sInterrogateChannelFreqType == "IIS") ? Scenario.SingleBeaconTracking : Scenario.MultipleBeaconTracking;
                    }
                    else
                    {
                        // NanoTransponderV2 and AvTrak6Nano always get multiple beacon tracking
                        // once CIS is possible, without looking at existing beacons.
                        BeaconSetupInformation.OperatingScenario = Scenario.MultipleBeaconTracking;

                    }
                }
                else
                {
                    BeaconSetupInformation.OperatingScenario = Scenario.SingleBeaconTracking;
                }
                   
                // IsAttachedToVehicle simply follows whether a vehicle UID was chosen earlier in
                // the wizard.
                if (BeaconSetupInformation.VehicleUID != null)
                {
                    BeaconSetupInformation.IsAttachedToVehicle = true;
                    BeaconSetupInformation.VehicleUID = BeaconSetupInformation.VehicleUID;
                }
                else
                {
                    BeaconSetupInformation.IsAttachedToVehicle = false;
                    BeaconSetupInformation.VehicleUID = null;
                }

                // The loop index i is each address's position in the selection. It picks the i-th
                // channel, reply channel and trigger port, so beacons created together get
                // different ones where the lists are long enough.
                for (int i = 0; i < BeaconSetupInformation.SelectedBeaconAddresses.Count; i++)
                {
                    List<ChannelInformation> channels = null;

                    // set the channel of each beacon depending on type and add it to the struct
                    if (BeaconSetupInformation.BeaconType == typeof(WSM))
                    {
                        // The channel list comes from default WSM properties for the first
                        // selected address, parsed as a number. A non-numeric address leaves
                        // channels null, so no interrogate channel is set.
                        WidebandSubMiniProperties props = PropertyFactory.CreateDefaultProperties<WidebandSubMiniProperties>(null);
                        BeaconAddressInfo bai = BeaconSetupInformation.SelectedBeaconAddresses[0];

                        int address = 0;
                        if (int.TryParse(bai.Address, out address))
                        {
                            channels = props.GetChannelInfoForAddress(address, false);
                        }
                    }
                    else if (BeaconSetupInformation.BeaconType == typeof(WSM6))
                    {
                        WidebandSubMini6Properties props = PropertyFactory.CreateDefaultProperties<WidebandSubMini6Properties>(null);
                        BeaconAddressInfo bai = BeaconSetupInformation.SelectedBeaconAddresses[0];

                        int address = 0;
                        if (int.TryParse(bai.Address, out address))
                        {
                            channels = props.GetChannelInfoForAddress(address, false);
                        }
                    }
                    else if (BeaconSetupInformation.BeaconType == typeof(RT_6_6000))
                    {
                        BeaconSetupInformation.SelectedBeaconAddresses[i].FrequencyBand = UiFrequencyBand.LMF;
                    }

                    if (channels != null)
                    {
                        // The index is clamped to the last channel. With 3 channels, addresses at
                        // i = 0, 1 and 2 get channels 0, 1 and 2, and every later address shares
                        // channel 2.
                        int j = i;
                        if (j > channels.Count - 1)
                        {
                            j = channels.Count - 1;
                        }

                        BeaconSetupInformation.SelectedBeaconAddresses[i].InterrogateChannel = channels[j].ToString();
                    }

                    // Starts empty, so types other than SST, OBC and LRT leave the reply channel
                    // untouched.
                    List<IChannel> replyChannels = new List<IChannel>();
                    if (BeaconSetupInformation.BeaconType == typeof(SST))
                    {
                        replyChannels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(SSTReplyChannel) }, Frequency_Band.MF);
                    }
                    else if (BeaconSetupInformation.BeaconType == typeof(OBC) || BeaconSetupInformation.BeaconType == typeof(LRT))
                    {
                        replyChannels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(OBCReplyChannel) }, Frequency_Band.LF);
                    }

                    if (replyChannels.Count > 0)
                    {
                        // Same clamping as the interrogate channels: past the last reply channel,
                        // every address reuses the last one.
                        int j = i;
                        if (j > replyChannels.Count - 1)
                        {
                            j = replyChannels.Count - 1;
                        }

                        BeaconSetupInformation.SelectedBeaconAddresses[i].ReplyChannel = replyChannels[j].ToString();
                    }

                    // Set the Responder parameters appropriately
                    if (BeaconSetupInformation.BeaconType == typeof(NanoResponder))
                    {
                        // Each NanoResponder takes the trigger serial port at its own index, so n
                        // responders need at least n ports. A shorter list throws, and the outer
                        // catch abandons creation.
                        List<string> tempPorts = new List<string>(DeviceProvider.GetAvailableSerialPorts("Trigger"));
                        BeaconSetupInformation.SelectedBeaconAddresses[i].ResponderMode = true;
                        BeaconSetupInformation.SelectedBeaconAddresses[i].ResponderPort = tempPorts[i];
                    }
                }

                // Translated only after every per-address field is set, because the translated
                // copy is what CreateBeacons receives.
                DM_BeaconSetupInformation b = Translator.TranslateBeaconSetupInformation(BeaconSetupInformation);

                // When None is checked, the get mode is left at whatever the translator set;
                // otherwise the checked Type or All button chooses it.
                if (!bWhatToGet)
                {
                    if (m_GetTypeRadioButton.IsChecked.HasValue && m_GetTypeRadioButton.IsChecked.Value)
                    {
                        b.WhatToGetAfterBeaconCreation = CommandMode.CommandModeOnce;
                    }
                    else if (m_GetAllRadioButton.IsChecked.HasValue && m_GetAllRadioButton.IsChecked.Value)
                    {
                        b.WhatToGetAfterBeaconCreation = CommandMode.GetPropertiesOnce;
                    }
                }

                // A channel is forced only for multiple-tracking CIS setups. The helper may return
                // null, e.g. for quick-set selections or a signal-type mismatch.
                if (BeaconSetupInformation.OperatingScenario == Scenario.MultipleBeaconTracking && bCanCIS)
                {
                        b.ForcedInterrogateChannel = GetMajority_CIS_InterrogateChannelTypeOfAllBeacons();
                }

                // The UIDs of the new beacons are stored on the shared setup information.
                BeaconSetupInformation.CreatedBeaconUIDList = ReferenceFrameManager.CreateBeacons(b, bWhatToGet, Range_Power.Max, 0, false, null, null, -1, long.MaxValue, true, true, false);
                
                // Saved only after CreateBeacons returns, so a failed creation leaves the
                // most-recently-used types unchanged.
                s_ApplicationSettings.SaveSettingsData("Job", "MostRecentlyUsedBeaconType", BeaconSetupInformation.BeaconTypeName);
                s_ApplicationSettings.SaveSettingsData("Job", "MostRecentlyUsedTransducerType", BeaconSetupInformation.TransducerType.ToString());
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// True as soon as any selection is on the Wb1_CbmfSubTree or Wb1_W1CbmfSubTree band, the
        /// same two tabs that SetRadioButtonStates treats as no-telemetry. An empty list gives
        /// false.
        /// </summary>
        private bool IsAtLeastOneSelectedBeaconsQuickSet()
        {
            bool bRetVal = false;

            foreach (BeaconAddressInfo bai in BeaconSetupInformation.SelectedBeaconAddresses)
            {
                if (bai.BandType == BandType.QuickSetWB1 || bai.BandType == BandType.QuickSetWB2)
                {
                    bRetVal = true;
                    break;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Rebuilds the grid every time the page is shown. In-use addresses are fetched fresh, and
        /// the current selection is marked again from SelectedBeaconAddresses.
        /// </summary>
        public void OnGainingFocus()
        {
            try
            {
                var allMountedBeacons = ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID));
                int noOfMountedbeacons = allMountedBeacons.Count;

                // The room left is the product's maximum minus the beacons already mounted; e.g. a
                // maximum of 30 with 12 mounted lets 18 more be selected.
                m_AddressSelector.MaximumAllowedBeacons = (int)ProductSettings.MaximumNumberOfBeaconsSupported() - noOfMountedbeacons;

                // configure our active cell tab
                Frequency_Band requiredFrequencyBand = Frequency_Band.MF;
                // Only RT_6_6000 works in the Expanded band, and this band decides which in-use
                // addresses below count as taken.
                if (BeaconSetupInformation.BeaconType == typeof(RT_6_6000))
                {
                    requiredFrequencyBand = Frequency_Band.LMF;
                }
                
                // gives us all pre-existing addresses broken down into our 2 sets of tabs - (wb1Tab and wb2tab)
                BeaconSetupInformation.AlreadyUsedAddresses.Clear();
                // AlreadyUsedAddresses was cleared just before this, so gaining focus again does
                // not pile up duplicate entries.
                List<DM_BeaconAddressInfo> dmUsedAddresses = AcousticConfigurationEngine.GetAddressesInUse();

                m_AddressSelector.ShowTabsForBeaconType(BeaconSetupInformation.BeaconTypeName);
                m_AddressSelector.BeaconTypeName = BeaconSetupInformation.BeaconTypeName;

                // default state of all cells will always be unused at wizard start time
                m_AddressSelector.ClearAllCellsToUnused();

                foreach (DM_BeaconAddressInfo bai in dmUsedAddresses)
                {

                    // temporarily joining UI addresses (BeaconAddressInfo) with DM addresses (DM_BeaconAddressINfo)
                    BeaconAddressInfo tempInfoUI = Translator.TranslateBeaconAddressInfo(bai, DM_BeaconScenario.SingleBeaconTracking);

                    // now we have UI info.   First check the device under scope has same band as the test UI address (WB1&WB1E can be separate bands!)
                    if (tempInfoUI != null)
                    {
                        // Compares the underlying integers of UiFrequencyBand and Frequency_Band,
                        // so the two enums' numbering must line up for this filter to work.
                        if ((int)tempInfoUI.FrequencyBand == (int)requiredFrequencyBand)
                        {
                            BeaconSetupInformation.AlreadyUsedAddresses.Add(tempInfoUI);
                        }
                    }
                }

                // SST6 marks whole groups. The first two characters of each used address are the
                // group and the next two the cell, e.g. 0312 gives group 3 and cell 12. Short or
                // non-numeric addresses are skipped by the empty catch.
                if (BeaconSetupInformation.BeaconType == typeof(SST6))
                {
                    // SST handling is about 'group' information.  any find a SST in the group we turn the group icon to unavailable....
                    foreach (BeaconAddressInfo u in BeaconSetupInformation.AlreadyUsedAddresses)
                    {
                        try
                        {
                            int group = int.Parse(u.Address.Substring(0, 2));
                            string address = u.Address.Substring(2, 2);

                            m_AddressSelector.SetNodalCellState(group, address, Status.Used);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // additinal step here to look for the 'Transciever Pulse Position" addresses that are reserved.
                    BeaconSetupInformation.AlreadyUsedAddresses.AddRange(GetAddressesUsedForPulsePosition(BeaconSetupInformation.AlreadyUsedAddresses));

                    // WB2 Type4 REQUIRES that we use the wb1 band for USBL tracking - so hide the WB2 tab if this applies...
                    ITransceiver transceiver = DeviceProvider.GetDevice(BeaconSetupInformation.TransceiverUID) as ITransceiver;
                    // With no transceiver found, all tabs stay shown and LMFAddressRanges keeps
                    // its earlier value.
                    if (transceiver != null)
                    {
                        if (transceiver.GetType4DeviceInterface() == null)
                        {
                            // Without a Type4 interface the Wb2, Wb3 and Wb1_W1 tabs are hidden,
                            // which leaves the Wb1 tab for tracking.
                            m_AddressSelector.HideTab(BandType.WB2);
                            m_AddressSelector.HideTab(BandType.WB2_Plus);
                            m_AddressSelector.HideTab(BandType.QuickSetWB2);
                        }

                        // this is overkill here - LMF has same address range across the board - only LMFPro needs to be specifc by frequency band 
                        if (transceiver.GetCurrentSettings().FrequencyBand == Frequency_Band.LMF)
                        {
                            m_AddressSelector.LMFAddressRanges = true;
                        }
                        else
                        {
                            m_AddressSelector.LMFAddressRanges = false;
                        }
                    }

                    // Restricted address ranges get a warning whenever LMF ranges are off,
                    // including when no transceiver was found.
                    if (m_AddressSelector.LMFAddressRanges == false)
                    {
                        m_AddressSelector.WarnRestrictAddressRanges = true;
                    }

                    // pre-select cells which are already in use in the system (mounted or just added)
                    m_AddressSelector.PreSelectCells(BeaconSetupInformation.AlreadyUsedAddresses);
                    // The selection from this wizard run is marked too, so returning to the page
                    // shows the earlier picks on top of the in-use cells.
                    m_AddressSelector.PreSelectCells(BeaconSetupInformation.SelectedBeaconAddresses);

                    if (BeaconSetupInformation.BeaconType == typeof(DPT) ||
                        BeaconSetupInformation.BeaconType == typeof(DPTi) ||
                        BeaconSetupInformation.BeaconType == typeof(WSM))
                    {
                        // These types start on the Wb1 tab, selected after the cells are marked.
                        m_AddressSelector.SelectTab(BandType.QuickSetWB1);
                    }
                    else if (BeaconSetupInformation.BeaconType == typeof(WSM6))
                    {
                        // W1 is selected first and then replaced by the Type4 check. With no Type4
                        // interface that tab was hidden above, so Wb1 is chosen instead; with no
                        // transceiver the W1 choice stands.
                        m_AddressSelector.SelectTab(BandType.QuickSetWB2);

                        if (transceiver != null)
                        {
                            if (transceiver.GetType4DeviceInterface() == null)
                            {
                                m_AddressSelector.SelectTab(BandType.QuickSetWB1);
                            }
                            else
                            {
                                m_AddressSelector.SelectTab(BandType.QuickSetWB2);
                            }
                        }
                    }
                }
                // Run last, because both methods read the active tab chosen above.
                SetRadioButtonStates();
                ShowAdvice();
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// On Wb1 tabs, None is forced and Type and All are disabled. On other tabs, Type and All
        /// are enabled only if IsTelemetryPossible, and more than 10 selected addresses reset the
        /// choice to None. None is never disabled, and checking it here does not run the Type or
        /// All handlers.
        /// </summary>
        private void SetRadioButtonStates()
        {
            BandType bandType = m_AddressSelector.GetActiveTabBandType();
            if (bandType == BandType.QuickSetWB1 || bandType == BandType.QuickSetWB2)
            {
                m_GetNoneRadioButton.IsChecked = true;
                m_GetAllRadioButton.IsEnabled = false;
                m_GetTypeRadioButton.IsEnabled = false;
            }
            else
            {
                if (IsTelemetryPossible())
                {
                    m_GetAllRadioButton.IsEnabled = true;
                    m_GetTypeRadioButton.IsEnabled = true;

                    if (BeaconSetupInformation != null && BeaconSetupInformation.SelectedBeaconAddresses != null)
                    {

                        if (BeaconSetupInformation.SelectedBeaconAddresses.Count > 10)
                        {
                            m_GetNoneRadioButton.IsChecked = true;
                        }
                    }
                }
                else
                {
                    m_GetAllRadioButton.IsEnabled = false;
                    m_GetTypeRadioButton.IsEnabled = false;

                    m_GetNoneRadioButton.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Returns the extra addresses that pulse-position beacons occupy, as Quickset entries with
        /// the Standard band. It builds a new list instead of adding to its input, because the
        /// caller passes the very list it then AddRanges into, and adding to it during the foreach
        /// would throw.
        /// </summary>
        public List<BeaconAddressInfo> GetAddressesUsedForPulsePosition(List<BeaconAddressInfo> allUsedAddresses)
        {
            List<BeaconAddressInfo> pulsePositionUsedAddresses = new List<BeaconAddressInfo>();

            List<IDevice> mountedBeaconList = DeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID));

            foreach (BeaconAddressInfo bai in allUsedAddresses)
            {
                // Quickset entries are skipped, which also stops reserved slots already in the
                // list from being expanded again.
                if (bai.State != Status.UsedByPulsePositionMode)
                {
                    foreach  (IDevice dev in mountedBeaconList)
                    {
                        IBeacon beacon = dev as IBeacon;
                        if (beacon != null)
                        {
                            // Mounted beacon addresses are formatted to four digits to match the
                            // string form; e.g. 512 becomes 0512.
                            if (beacon.Address.Value.ToString("0000") == bai.Address)
                            {
                                BeaconProperties props = beacon.GetCurrentSettings();
                                if (props == null)
                                {
                                    // When the settings are not available, the search for this
                                    // address ends with nothing reserved.
                                    break;
                                }
                                // 'PULSE' beacon type
                                if (props.DataReplyType == CompattDataReplyType.PulsePosition)
                                {
                                    // A pulse-position beacon also holds the next address in its
                                    // group; see GenerateModulo14Address.
                                    string addString = Convert.ToString(GenerateModulo14Address(beacon.Address.Value, 1));
                                    pulsePositionUsedAddresses.Add(new BeaconAddressInfo(addString, "", "", bai.BandType, Status.UsedByPulsePositionMode, UiFrequencyBand.MF));
                                }
                                // 'MGT' beacon type
                                else if (props.DataReplyType == CompattDataReplyType.PulsePositionWithSecondaryEscapement)
                                {
                                    // A multiple-pulse-position beacon holds the next two slots;
                                    // e.g. 2513 reserves 2514 and 2501.
                                    int add1 = GenerateModulo14Address(beacon.Address.Value, 1);
                                    int add2 = GenerateModulo14Address(beacon.Address.Value, 2);

                                    string add1str = Convert.ToString(add1);
                                    string add2str = Convert.ToString(add2);

                                    pulsePositionUsedAddresses.Add(new BeaconAddressInfo(add1str, "", "", bai.BandType, Status.UsedByPulsePositionMode, UiFrequencyBand.MF));
                                    pulsePositionUsedAddresses.Add(new BeaconAddressInfo(add2str, "", "", bai.BandType, Status.UsedByPulsePositionMode, UiFrequencyBand.MF));
                                }

                                // Stop at the first mounted beacon with this address.
                                break;
                            }
                        }
                    }
                }
            }

            return pulsePositionUsedAddresses;
        }

        /// <summary>
        /// Moves reserveOffset places forward within a cycle of 14 addresses, XX = 1 to 14, keeping
        /// the group's hundreds. For 2513 with offset 1: groupBase is 2500 and ((13 - 1) + 1) % 14
        /// + 1 = 14, giving 2514. With offset 2, (12 + 2) % 14 + 1 = 1, which wraps to 2501.
        /// </summary>
        private int GenerateModulo14Address(int baseAddress, int reserveOffset)
        {
            // Convert from number 00XX to just XX
            int groupBase = (baseAddress / 100) * 100;
            int add = ((baseAddress - groupBase - 1) + reserveOffset) % 14 + 1;
            return (groupBase + add);
        }

        /// <summary>
        /// Keeps the radio buttons and the advice in step with the tab the user switches to.
        /// </summary>
        private void AddressTabControl_TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetRadioButtonStates();
            ShowAdvice();
        }

        /// <summary>
        /// Rebuilds the three labels from the beacon type, the active tab and every Type4
        /// transceiver. The sub-labels are blanked first so advice from an earlier tab or selection
        /// does not linger, and they are filled only when some advice applies.
        /// </summary>
        private void ShowAdvice()
        {
            try
            {
                BandType bandType = m_AddressSelector.GetActiveTabBandType();

                bool bUseWarningText = false;

                // Types that take one unique address get the "Select a unique" heading:
                // NanoResponder, SST, and WSM or WSM6 on the Wb1_WbWsm or Wb2_CbmfSubTree tabs.
                // All other cases invite several addresses.
                if (BeaconSetupInformation.BeaconType == typeof(NanoResponder) ||
                    BeaconSetupInformation.BeaconType == typeof(SST) ||
                    ((BeaconSetupInformation.BeaconType == typeof(WSM) || BeaconSetupInformation.BeaconType == typeof(WSM6)) && (bandType == BandType.WB1 || bandType == BandType.WB2)))
                {
                    bUseWarningText = true;
                }

                if (bUseWarningText)
                {
                    m_MainLabel.Text = "2. Select a unique " + BeaconSetupInformation.BeaconTypeName + " beacon address using the table below";
                }
                else
                {
                    m_MainLabel.Text = "2. You can add several  " + BeaconSetupInformation.BeaconTypeName + " beacons in one go by selecting address cells below.";
                }

                // only some beacons have advice
                m_SubLabel0.Text = "";
                m_SubLabel1.Text = "";

                string sAdvice = "";

                if (BeaconSetupInformation.BeaconType == typeof(WSM))
                {
                    sAdvice = "- WSM responder mode is recommended for use in high noise environments.\r\n";
                }
                else if (BeaconSetupInformation.BeaconType == typeof(WSM6))
                {
                    sAdvice = "- WSM6 responder mode is recommended for use in high noise environments. Use firmware V3.06 or later for best results.\r\n";
                }

                    // Added for every non-6G beacon type, and for 6G types when the Wb1_WbWsm or
                    // Wb1_CbmfSubTree tab is active. It follows any WSM responder line.
                    if (!AcousticConfigurationEngine.Is6GBeacon(BeaconSetupInformation.BeaconType) ||
                        bandType == BandType.WB1 || bandType == BandType.QuickSetWB1)
                    {
                        sAdvice += "- Superior performance will be achieved using a Ixmebex Wideband2 6G beacon.\r\n";
                    }

                // Both flags look at every transceiver with Type4 settings, not only the one
                // chosen for this beacon.
                List<ITransceiver> allTransceivers = DeviceProvider.GetDeviceListByType<ITransceiver>();
                bool has5ChannelType4 = false;
                bool hasMoreThan5ChannelType4 = false;
                for (int i = 0; i < allTransceivers.Count; i++)
                {
                    if (allTransceivers[i].GetCurrentSettings() is IType4Properties)
                    {
                        if (allTransceivers[i].GetCurrentSettings().NumberofElements == 5)
                        {
                            has5ChannelType4 = true;
                        }
                        if (allTransceivers[i].GetCurrentSettings().NumberofElements > 5)
                        {
                            hasMoreThan5ChannelType4 = true;
                        }
                    }
                }

                // The USBL address advice appears only when there is a five-element Type4
                // transceiver and the Wb2_Plus_WB4 tab is active.
                if (has5ChannelType4 && bandType == BandType.WB2LMF)
                {
                    sAdvice += "- For precise USBL tracking use Wideband 2 addresses 25XX-31XX or 57XX-63XX.\r\n";
                }

                // With more than five elements, the high-angle advice appears when any selected
                // address fails the high-elevation check for the active tab's signal type. Blank
                // addresses are skipped, and the first failure ends the scan.
                if (hasMoreThan5ChannelType4)
                {
                    bool bShowHighAngleTrackingWarning = false;
                    if (BeaconSetupInformation.SelectedBeaconAddresses != null)
                    {
                        foreach (BeaconAddressInfo bai in BeaconSetupInformation.SelectedBeaconAddresses)
                        {
                            if (!string.IsNullOrEmpty(bai.Address))
                            {
                                Frequency_Band eBand = Translator.TranslateFreqBandType(bai.FrequencyBand);
                                if (!FrequencyChart.IsHighElevationTrackingOK(GetFrequencybandFromType(bandType), bai.Address, eBand))
                                {
                                    bShowHighAngleTrackingWarning = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (bShowHighAngleTrackingWarning)
                    {
                        sAdvice += "- For high angle tracking (>70°) use Wideband 2 addresses 20XX-24XX or Wideband 2+ addresses 52XX-56XX.\r\n";
                    }
                }

                if (sAdvice.Length > 0)
                {
                    m_SubLabel0.Text = "Tracking Advice:";
                    m_SubLabel1.Text = sAdvice;
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Treats each event as the grid's whole selection, so the stored list is replaced every
        /// time. Each cell becomes a BeaconAddressInfo with the Standard band and the cell's own
        /// band type and state. A null selection empties the list, which the later checks treat
        /// as nothing selected.
        /// </summary>
        private void AddressSelector_SelectionMadeEvent(object sender, List<AddressCell> selection)
        {
            try
            {
                if (selection != null)
                {
                    string sTrans = string.Empty;
                    foreach (AddressCell ac in selection)
                    {
                        // Adds one "band address |" segment per cell to the transaction-log line.
                        sTrans = sTrans + ac.BandType.ToString() + " " + ac.Address + "   |   ";
                    }
                    UserTransactionLog.LogUserTransaction("Add Beacon Wizard : Address Selection Page :  New addresses selected : " + sTrans);

                    BeaconSetupInformation.SelectedBeaconAddresses.Clear();
                    foreach (AddressCell ac in selection)
                    {
                        BeaconAddressInfo bai = new BeaconAddressInfo(ac.Address,
                                                                      string.Empty, string.Empty, ac.BandType, ac.State, UiFrequencyBand.MF);
                        BeaconSetupInformation.SelectedBeaconAddresses.Add(bai);
                    }
                }
                else
                {
                    BeaconSetupInformation.SelectedBeaconAddresses.Clear();
                }

                // Order matters: the radio buttons and the advice read the new selection first,
                // and only then is the wizard told whether Finish is allowed.
                SetRadioButtonStates();

                ShowAdvice();

                CheckIfNextPageAllowed();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Only notifies the wizard and stores no state; with no subscriber attached, nothing
        /// happens.
        /// </summary>
        private void CheckIfNextPageAllowed()
        {
            try
            {
                if (BeaconSetupInformation.SelectedBeaconAddresses != null && BeaconSetupInformation.SelectedBeaconAddresses.Count > 0)
                {
                    // relay this back to our base to bring the next button to life
                    if (NextPageEvent != null)
                    {
                        NextPageEvent(this, PageEnum.Finish);
                    }
                }
                else
                {
                    if (NextPageEvent != null)
                    {
                        NextPageEvent(this, PageEnum.None);
                    }
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        #endregion

        /// <summary>
        /// Maps the active tab's band to the signal type that FrequencyChart expects. Unlisted
        /// bands give Wideband2, the same value as the Wb2 tab.
        /// </summary>
        private Ixmebex.Acoustics.Interfaces.SignalType GetFrequencybandFromType(BandType bandType)
        {
            Ixmebex.Acoustics.Interfaces.SignalType sigType =Ixmebex.Acoustics.Interfaces.SignalType.Wideband2;

            switch (bandType)
            {
                case BandType.WB1: 
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband1;
                    break;
                case BandType.WB2:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband2;
                    break;
                case BandType.WB2_Plus:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband2Plus;
                    break;
                case BandType.WB2LMF: 
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband2;
                    break;
                case BandType.QuickSetWB1:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband1Quickset;
                    break;
                case BandType.QuickSetWB2:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband2Quickset;
                    break;
                case BandType.QuickSetWB2LMF:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband2Quickset;
                    break;
                case BandType.HPR300_400:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.HPR;
                    break;
                case BandType.SST:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.SST;
                    break;
                default:
                    sigType = Ixmebex.Acoustics.Interfaces.SignalType.Wideband2;
                    break;
            }

            return sigType;
        }
        #region Methods

        public bool AllowBack()
        {
            return m_bAllowBack;
        }

        /// <summary>
        /// Lets the wizard host turn the Back step off for this page; nothing else here changes the
        /// flag.
        /// </summary>
        public void SetAllowBack(bool bValue)
        {
            m_bAllowBack = bValue;
        }

        /// <summary>
        /// With a Type4 interface, every type outside the first exclusion list qualifies. Without
        /// one, only Gen1 types listed in BeaconResources and outside the second list do. No
        /// transceiver, or a type missing from BeaconResources, gives false.
        /// </summary>
        private bool IsTelemetryPossible()
        {
            bool bIsPossible = false;

            ITransceiver transceiver = DeviceProvider.GetDevice(BeaconSetupInformation.TransceiverUID) as ITransceiver;
            if (transceiver != null)
            {
                if (transceiver.GetType4DeviceInterface() != null)
                {
                    if ((BeaconSetupInformation.BeaconType != typeof(HPR)) &&
                        (BeaconSetupInformation.BeaconType != typeof(PGT)) &&
                        (BeaconSetupInformation.BeaconType != typeof(NanoResponder)) &&
                        (BeaconSetupInformation.BeaconType != typeof(LRT)) &&
                        (BeaconSetupInformation.BeaconType != typeof(OBC)) &&
                        (BeaconSetupInformation.BeaconType != typeof(SST)) &&
                        (BeaconSetupInformation.BeaconType != typeof(AODC)) &&
                        (BeaconSetupInformation.BeaconType != typeof(AvTrak2)) &&
                        (BeaconSetupInformation.BeaconType != typeof(WSM6)) &&
                        (BeaconSetupInformation.BeaconType != typeof(WSM)))
                    {
                        bIsPossible = true;
                    }
                }
                else
                {
                    // check we are dealing with a early bootloader version of gen 1 beacon (there are a group of bootloaders which will NOT work with any telemetry at all!)
                    foreach (BeaconTypeItem bti in BeaconResources.BeaconTypeInformation)
                    {
                        if (bti.Type == BeaconSetupInformation.BeaconType)
                        {
                            if (bti.DeviceGen == DeviceGeneration.Five &&
                                (BeaconSetupInformation.BeaconType != typeof(HPR)) &&
                                (BeaconSetupInformation.BeaconType != typeof(PGT)) &&
                                (BeaconSetupInformation.BeaconType != typeof(LRT)) &&
                                (BeaconSetupInformation.BeaconType != typeof(OBC)) &&
                                (BeaconSetupInformation.BeaconType != typeof(NanoResponder)) &&
                                (BeaconSetupInformation.BeaconType != typeof(SST)) &&
                                (BeaconSetupInformation.BeaconType != typeof(AODC)) &&
                                (BeaconSetupInformation.BeaconType != typeof(WSM)) && 
                                (BeaconSetupInformation.BeaconType != typeof(PVT)))
                            {
                                bIsPossible = true;
                            }
                            // Stop at the first entry for this type, whether or not it qualified.
                            break;
                        }
                    }
                }
            }
            return bIsPossible;
        }

        #endregion

        #region Event Handlers
        private void m_GetTypeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CommonHandler();
        }

        private void m_GetAllRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CommonHandler();
        }

        /// <summary>
        /// Shared by the Type and All buttons. With more than 10 selected addresses the user must
        /// confirm, and cancelling switches back to None. Checking None does not come back here, so
        /// no loop arises.
        /// </summary>
        private void CommonHandler()
        {
            if (BeaconSetupInformation != null && BeaconSetupInformation.SelectedBeaconAddresses != null)
            {
                if (BeaconSetupInformation.SelectedBeaconAddresses.Count > 10)
                {
                    if (!WpfMessage.ShowDialog("Getting beacon parameters from more than 10 beacons may take a long time.\r\nAre you sure you want to keep this setting?", WpfMessageBoxStyle.AcceptCancel, Window.GetWindow(this), true))
                    {
                        m_GetNoneRadioButton.IsChecked = true;
                    }
                }
            }
        }
        #endregion

        #endregion
    }
}
