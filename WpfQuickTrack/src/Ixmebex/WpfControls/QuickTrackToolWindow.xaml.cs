/*
 * Drives a tool window where the operator clicks beacon addresses on a fast-address grid to create
 * or delete temporary "quick track" beacons through the reference frame manager and device
 * provider. Initialize must run before the window is shown, because it supplies the manager,
 * provider and log and loads the saved options; the Loaded handler then hides unsupported tabs,
 * subscribes to device events and paints the grid. Each grid selection is compared with the
 * existing beacons: new cells become beacons, built from the option fields, and missing cells
 * delete their quick-track beacons. Device events redraw the grid on the dispatcher. Unloaded
 * unsubscribes and applies the chosen close action, and Closed saves the options.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using Ixmebex.Acoustics.Interfaces;

using Ixmebex.BeaconSetup;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.RCDInterface;

using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;

using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.UID;

using Uid = Ixmebex.UID;
using DeviceTypeInformation = global::DeviceManager.Interface.DeviceTypeInformation;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Ixmebex.WpfControls;
public partial class QuickTrackToolWindow : BaseWindow
{
    #region Declarations

    public const string WSM6Plus = "WSM 6+";
    /// <summary>
    /// Display-name fragment matched with Contains against the selected beacon name when the
    /// options dialog opens, to force a minimum wake-up tone.
    /// </summary>
    public const string OEMModem = "OEM Modem";
    public const string LowPowerCompatt = "Low Power Compatt";

    /// <summary>
    /// Text that appears first in the gain list offered to the options dialog, and is compared in
    /// CreateBeacon to decide whether an explicit gain is written to the new beacon.
    /// </summary>
    const string GAIN_AUTO = "Auto";
    const string GAIN_DEFAULT = "Auto";
    /// <summary>
    /// Description text, not an enum name: CreateBeacon turns m_sPower back into a Telemetry_Power
    /// value through its description attribute, so this must match one of those descriptions.
    /// </summary>
    const string POWER_DEFAULT = "High";

    /// <summary>
    /// Beacon type for the non-LMF tabs, stored as its display name rather than a Type;
    /// GetBeaconType resolves it through GetBeaconTypeFromName each time a beacon is created.
    /// </summary>
    string m_sSelectedBeaconType = string.Empty;
    /// <summary>
    /// Same as the field above, but used whenever the band is LMF_CW or LMF_Std, so each band
    /// family keeps its own choice.
    /// </summary>
    string m_sSelectedLMFBeaconType = string.Empty;
    string m_sPower = POWER_DEFAULT;
    string m_sGain = GAIN_AUTO;
    /// <summary>
    /// Wake-up tone written into each new beacon; None also makes CreateBeacon set an activity time
    /// of 14 instead of 0.
    /// </summary>
    WakeUpTones m_eWakeUp = WakeUpTones.None;
    /// <summary>
    /// Seconds between updates passed to SetUpdateRateSeconds on each new beacon's reference frame;
    /// persisted with one decimal place.
    /// </summary>
    double m_dUpdateRate = 2.0;
    /// <summary>
    /// The three services below stay null until Initialize assigns them, and nearly every method
    /// here dereferences them.
    /// </summary>
    IReferenceFrameManager m_ReferenceFrameManager;
    IDeviceProvider m_DeviceProvider;
    IUserTransactionLog m_UserTransactionLog;
    /// <summary>
    /// Chosen in the options dialog and acted on in the Unloaded handler; LoadApplicationSettings
    /// defaults it to LeaveAsQuickTrack when nothing is stored.
    /// </summary>
    ActionOnToolClose m_eActionOnToolClose;

	/// <summary>
	/// Holds the one open terminology window, so repeated clicks reuse it; null whenever no such
	/// window is open.
	/// </summary>
	TerminologyWindow m_TerminologyWindow = null;

    #endregion Declarations

    #region Constructors

    public QuickTrackToolWindow( )
    {
        // Must come first so the named controls exist before any handler below touches them.
        InitializeComponent();

        ProductType = ProductSettings.GetProductName();
        HideMinimizeButton = true;

        // The Loaded handler reads m_DeviceProvider and m_ReferenceFrameManager, so Initialize has
        // to be called before the window is shown; otherwise the first dereference throws and the
        // exception is only logged.
        Loaded += QuickTrackToolWindow_Loaded;
        Unloaded += QuickTrackToolWindow_Unloaded;
    }
    #endregion

    #region Event Handlers

    private void m_TerminologyButton_Click(object sender, EventArgs e)
	{
        // Logged on every press, whether a new window is opened or the existing one is reused.
        m_UserTransactionLog.LogUserTransaction("Quick Track Tool: Help Button pressed.");
		if(m_TerminologyWindow == null)
		{
			m_TerminologyWindow = new TerminologyWindow();
			// The Closed handler resets the field to null, which lets the next click create a
			// fresh window instead of touching a closed one.
			m_TerminologyWindow.Closed += m_TerminologyWindow_Closed;
			m_TerminologyWindow.Show();
		}
		else
		{
			m_TerminologyWindow.Activate();
		}
	}

    private void m_OptionsButton_Click(object sender, EventArgs e)
    {
        // Builds a modal options dialog owned by this window, fills it from the current fields and
        // copies the edited values back once it closes.
        m_UserTransactionLog.LogUserTransaction("Quick Track Tool: Options Button pressed.");

        QuickTrackOptionsWindow window = new QuickTrackOptionsWindow
        {
            Owner = this
        };

        List<object> supportedPowerList = new();
        // Power choices are every description of Range_Power except the one named "Unknown".
        supportedPowerList.AddRange( EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted( typeof( Range_Power ), "Unknown" ) );

        var supportedRxGainList = GetAllTransceiverRxGains( );

        window.UserTransactionLog = m_UserTransactionLog;
        // The active tab decides which of the two beacon type fields is edited and which band's
        // beacon names are offered.
        BandType activeTab = m_WpfFastAddressForQuickTrack.GetActiveTabBandType();
        List<string> supportedBeaconNames = GetSupportedBeaconNames(activeTab);

        string sBeaconSelected = m_sSelectedBeaconType;

        if (activeTab == BandType.QuickSetWB2LMF || activeTab == BandType.WB2LMF) {
            sBeaconSelected = m_sSelectedLMFBeaconType;
        }

        // An OEM modem beacon needs a wake-up tone of at least W5, so a lower tone, including
        // None, is raised before the dialog sees it. This relies on the WakeUpTones values being
        // ordered, so a tone below W5 compares as less.
        if (sBeaconSelected.Contains(OEMModem) && m_eWakeUp < WakeUpTones.W5) {
            m_eWakeUp = WakeUpTones.W5; // WSMBD-4395.
        }

        window.Initialise(supportedBeaconNames, supportedPowerList, supportedRxGainList, m_eActionOnToolClose, sBeaconSelected, m_sPower, m_sGain, m_eWakeUp, m_dUpdateRate);

        // Blocks until the dialog closes; the values below are read back however the dialog was
        // closed.
        window.ShowDialog();
        m_eActionOnToolClose = window.ActionOnToolClose;

        // Writes the chosen type back to the same field it was read from at the top of this
        // method, keyed on the same active tab.
        if (activeTab == BandType.QuickSetWB2LMF || activeTab == BandType.WB2LMF) {
            m_sSelectedLMFBeaconType = window.SelectedBeaconType;
        }
        else {
            m_sSelectedBeaconType = window.SelectedBeaconType;
        }

        m_sPower = EnumSupport.GetDescriptionAttributeFromEnumValue(m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverPower());
        m_sGain = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverGain().ToString();

        // These take effect only for beacons created after this point; beacons that already exist
        // keep their update rate and wake-up tone.
        m_dUpdateRate = window.BeaconUpdateRate;
        m_eWakeUp = window.WakeUpTone;
    }
    private void m_TerminologyWindow_Closed(object sender, EventArgs e)
	{  
		// Clearing the reference lets the next terminology click open a new window.
		m_TerminologyWindow = null;  
	}

	#endregion
	
	#region Methods

	private void QuickTrackToolWindow_Loaded( object sender, RoutedEventArgs e )
    {
        // One try covers the whole setup, so an exception part way through leaves the later tabs,
        // subscriptions and grid state unset and is only logged.
        try
        {
			//ReadOnly
			m_WpfFastAddressForQuickTrack.HideTab(BandType.SST); //Smart transponder area
			// Receive, reference and transmit tabs are never offered by this tool.
			m_WpfFastAddressForQuickTrack.HideTab(BandType.AODC);
			m_WpfFastAddressForQuickTrack.HideTab(BandType.VLCT);
			m_WpfFastAddressForQuickTrack.HideTab(BandType.WB1);

			//Only show 6g if beacon supported
			if (GetSupported6GBeaconTypes(m_DeviceProvider,BandType.WB2).Count == 0)
            {
                // With no supported 6G beacon type, both 6G tabs are removed together.
                m_WpfFastAddressForQuickTrack.HideTab(BandType.WB2);
                m_WpfFastAddressForQuickTrack.HideTab(BandType.WB2_Plus);
            }
            if (GetSupported6GBeaconTypes(m_DeviceProvider,BandType.WB2LMF).Count == 0) //Only show 6g LMF if beacon supported
            {
                m_WpfFastAddressForQuickTrack.HideTab(BandType.WB2LMF);
            }

            //Hide tabs that are not supported by the product
            if (!ProductSettings.SupportsPGTBeacons)
                m_WpfFastAddressForQuickTrack.HideTab(BandType.HPR300_400);

            //Setup event now we are visible
            m_DeviceProvider.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0);
            // Together with the subscription above, these are undone in the Unloaded handler. Each
            // handler queues its work on the dispatcher, so the grid is only touched on the UI
            // thread.
            m_DeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
            m_DeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);

            //Allow a grid of 20*20 instead of default 10*10.
            m_WpfFastAddressForQuickTrack.MaximumAllowedBeacons = 400;

            // Looks for the first transceiver whose reference frame is not cloaked; only that one
            // decides whether the grid uses LMF address ranges. If none is found, LMFAddressRanges
            // keeps its previous value.
            var list = m_DeviceProvider.GetDevicesByType( typeof(TransceiverDeviceUID) );
            ITransceiver pTransceiver = null;
            ITransceiver pAvailableTransceiver = null;

            if (list.Count > 0)
            {
                foreach (var device in list)
                {
                    pTransceiver = device as ITransceiver;

                    if (pTransceiver != null)
                    {
                        if (!m_ReferenceFrameManager.GetReferenceFrame(pTransceiver.GetCurrentSettings().DeviceUID).GetCloak())
                        {
                            pAvailableTransceiver = pTransceiver;
                            break;
                        }
                    }
                }
                if (pAvailableTransceiver != null)
                {
                    // An LMF transceiver switches the grid to LMF address ranges, and any other
                    // band switches it back.
                    if (pAvailableTransceiver.GetCurrentSettings().FrequencyBand == Frequency_Band.LMF)
                    {
                        m_WpfFastAddressForQuickTrack.LMFAddressRanges = true;
                        // pTransceiver still refers to the chosen transceiver here, because the
                        // loop broke on it. The type name is compared case-insensitively.
                        if (String.Compare(((IDevice)pTransceiver).DeviceType.Name, "Transceiver_HPT", true)== 0)
                        {
                            //HPT with type only supporting std address ranges
                            m_WpfFastAddressForQuickTrack.HideTab(BandType.WB2LMF);
                        }
                    }
                    else
                    {
                        m_WpfFastAddressForQuickTrack.LMFAddressRanges = false;
                    }
                }
            }
            // Painted after the tabs are settled, so the cells for existing beacons land on the
            // visible tabs.
            UpdateBeaconGrid();

            // While a remote-control device claims exclusive control the grid is read-only;
            // DevicePropertyChangedHandler keeps this up to date afterwards.
            m_WpfFastAddressForQuickTrack.Enabled = !IsRemoteControlEnabled();
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private void QuickTrackToolWindow_Unloaded( object sender, RoutedEventArgs e )
    {
        try
        {
            // Mirrors the subscriptions made in the Loaded handler so that no device event reaches
            // this window after it is unloaded.
            m_UserTransactionLog.LogUserTransaction("Quick Track Tool: Close Button pressed.");

            //Unsubscribe from events
            m_DeviceProvider.UnSubscribeTo_DeviceInstanceReady( DeviceInstanceReadyHandler );
            m_DeviceProvider.UnSubscribeTo_DeviceInstanceRemoved( DeviceInstanceRemovedHandler );
            m_DeviceProvider.UnSubscribeTo_DevicePropertyChanged( DevicePropertyChangedHandler );

            // ConvertToPerm keeps the beacons but relabels them as ordinary ones. Remove deletes
            // every quick-track beacon. LeaveAsQuickTrack falls through both branches and changes
            // nothing.
            if ( m_eActionOnToolClose == ActionOnToolClose.ConvertToPerm )
            {
                ConvertToNonQuickTrack();
                // The notice appears only when the grid still has selected cells, meaning there
                // were beacons to convert.
                if ( m_WpfFastAddressForQuickTrack.SelectedCells.Count > 0 )
                {
                    MessageForm.ShowDialog( "Quick Track beacons have been added to the Beacon Table with default settings.\r\n\r\nSelect the relevant beacons, and press \"Get All\" button to see actual settings.", System.Windows.Forms.MessageBoxButtons.OK, true, System.Windows.Forms.FormStartPosition.CenterScreen );
                }                
            }
            else if ( m_eActionOnToolClose == ActionOnToolClose.Remove )
            {
                DeleteAllQuickTrackBeacons();
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private void UpdateBeaconGrid()
    {
        try
        {
            // Reads the current beacons first, then wipes every cell and re-marks only those, so
            // cells for beacons that no longer exist are cleared.
            var addressInUse = GetAddressesInUse();
            m_WpfFastAddressForQuickTrack.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrack.PreSelectCells( addressInUse );
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }


    private void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
    {
        try
        {
            // The whole batch becomes one dispatcher item at Render priority, and the grid is
            // redrawn at most once however many beacons arrived in it.
            Dispatcher.BeginInvoke((Action<object,IList<EventArgs>>)((s,_eaList)=>
            {
                bool bUpdate = false;
                foreach( object o in _eaList )
                {
                    var args = o as DeviceInstanceReadyEventArgs;

                    if (args != null)
                    {
                        // Only beacon instances matter here; a batch containing just transceivers
                        // or other devices causes no redraw.
                        if ((args.InstanceUID as BeaconDeviceUID) != null)
                        {
                            bUpdate = true;
                        }
                    }
                }
                if (bUpdate)
                {
                    UpdateBeaconGrid();
                }
            }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private void DeviceInstanceRemovedHandler(object sender, IList<EventArgs> eaList)
    {
        // Unlike the ready handler, this queues one dispatcher item per event, so a batch removing
        // three beacons redraws the grid three times.
        foreach(EventArgs e in eaList)
        {
            try
            {
                Dispatcher.BeginInvoke((Action<object,EventArgs>)((_sender, _ea)=> {
                    var removedArgs = _ea as DeviceInstanceRemovedEventArgs;

                    if (removedArgs != null)
                    {
                        if ((removedArgs.UID as BeaconDeviceUID) != null)
                        {
                            UpdateBeaconGrid();
                        }
                    }
                }), System.Windows.Threading.DispatcherPriority.Render, sender, e);
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
        }
    }
    bool IsRemoteControlEnabled()
    {
        // True only when exactly one remote-control device exists and its properties report
        // exclusive behaviour; zero devices, several devices or missing properties all give false.
        bool bEnabled = false;

        var list = m_DeviceProvider.GetDevicesByType( typeof( RCDDeviceUID ) );
        if (list.Count == 1)
        {
            var pRCD = list[0] as IRCD;
            if (pRCD != null)
            {
                RCDProperties props = pRCD.GetRCDProperties();
                if (props != null)
                {
                    bEnabled = props.RCDExclusiveBehaviour;
                }
            }
        }
        return bEnabled;
    }

    private void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
    {
        try
        {
            // Each remote-control property update in the batch sets the grid's enabled state, so
            // the last such update in the list decides it.
            Dispatcher.BeginInvoke((Action<object,IList<EventArgs>>)((s,_eaList)=>
            {
                foreach( object o in _eaList )
                {
                    var args = o as DevicePropertyUpdateEventArgs;

                    if (args != null)
                    {
                        RCDDeviceUID deviceUID = args.UpdatedDeviceUID as RCDDeviceUID;
                        if (deviceUID != null)
                        {
                            var pRCD = m_DeviceProvider.GetDevice(deviceUID) as IRCD;
                            if (pRCD != null)
                            {
                                RCDProperties props = pRCD.GetRCDProperties();
                                if (props != null)
                                {
                                    m_WpfFastAddressForQuickTrack.Enabled = !props.RCDExclusiveBehaviour;
                                }
                            }
                        }
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }
    /// <summary>
    /// Populate grid with addresss
    /// </summary>
    List<BeaconAddressInfo> GetAddressesInUse()
    {
        // Both lists are fetched before the try; the resulting list is passed to PreSelectCells.
        List<BeaconAddressInfo> addressLabelList = new List<BeaconAddressInfo>();
        var beaconList = m_DeviceProvider.GetDeviceListByType<IBeacon>();
        var transceiverList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();

        try
        {
            ITransceiver transceiver = null;
            if (transceiverList?.Count > 0)
            {
                // Only the first transceiver is used as the band reference; with none, every
                // beacon is treated as the standard band.
                transceiver = transceiverList[0];
            }

            foreach (var beacon in beaconList)
            {
                if (beacon.Address != null)
                {
                    string sLabel = GetAddressLabel(beacon);
                    // A beacon on the transceiver's own band is drawn on the standard tab, and one
                    // on any other band keeps that band, so the pair maps to the tab the grid
                    // shows it on. For example, an LMF beacon with an LMF transceiver translates
                    // as Standard.
                    Frequency_Band tcvrBand = beacon.Address.ChannelInformation.Band;
                    if (transceiver == null || beacon.Address.ChannelInformation.Band == transceiver.TransceiverBand)
                    {
                        tcvrBand = Frequency_Band.MF;
                    }

                    BandType bandType = Translator.TranslateBandType(beacon.Address.ChannelInformation.SignalType, tcvrBand);
                    ReferenceFrameUID deviceUid = (beacon as IDevice)?.UID;

                    // Quick-track beacons are marked Defined and all other beacons Configured, so
                    // the grid shows which cells this tool may remove.
                    if (IsQuickTrackBeacon(deviceUid))
                    {
                        addressLabelList.Add(new BeaconAddressInfo(sLabel, string.Empty, string.Empty, bandType, Status.Selected));
                    }
                    else
                    {
                        addressLabelList.Add(new BeaconAddressInfo(sLabel, string.Empty, string.Empty, bandType, Status.Used));
                    }
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return addressLabelList;
    }
    /// <summary>
    /// Needs to be different for WRT and RT6
    /// For WRT needs to be address.ToString, for RT needs to be Label.
    /// </summary>
    private static string GetAddressLabel(IBeacon iBeacon)
    {
        // Six-G and One-G beacons use their label as the cell text; SixGLMF builds it as "B" plus
        // the numeric value, so value 12 gives "B12". Any other signal type gives an empty string.
        string sAddressValue = string.Empty;
        if (iBeacon != null)
        {
            switch (iBeacon.Address.ChannelInformation.SignalType)
            {
                case SignalType.Wideband2:
                case SignalType.HPR:
                    sAddressValue = iBeacon.Address.Label;
                    break;
                case SignalType.Wideband2Plus:  //WRT
                    sAddressValue = $"B{iBeacon.Address.Value}";
                    break;
            }
        }
        return sAddressValue;
    }
    private List<DeviceTypeInformation> GetBeaconInformation(BandType band = BandType.AllBands)
    {
        // Keeps only the provider's beacon types that are also supported for the band, in the
        // provider's order, so names and types come from one filtered list.
        List<Type> allSupportedTypes = GetAllSupportedBeaconTypes(m_DeviceProvider, band);

        List<DeviceTypeInformation> list = m_DeviceProvider.GetAvailableDeviceForType( typeof( Uid.BeaconDeviceUID ) );

        return ( list.FindAll( o => allSupportedTypes.Contains( o.Type ) ) );
    }
    private List<string> GetSupportedBeaconNames(BandType band = BandType.AllBands)
    {
        // Names come out in the provider's order; this list feeds the options dialog and the
        // saved-setting check.
        List<string> beaconList = new List<string>();
        var list = GetBeaconInformation(band);

        foreach ( var beacon in list )
        {
            beaconList.Add( beacon.Name );
        }

        return beaconList;
    }

    public string GetBeaconNameFromType(Type type, BandType band = BandType.AllBands)
    {
        // Returns the first matching name, or an empty string when the type is not available for
        // the band.
        string sName = string.Empty;
        var list = GetBeaconInformation(band);

        foreach ( var beacon in list )
        {
            if ( beacon.Type == type )
            {
                sName = beacon.Name;
                break;
            }
        }
        return sName;
    }

    public Type GetBeaconTypeFromName(string sName, BandType band = BandType.AllBands)
    {
        // Returns null when no available beacon for the band has exactly this name, which is
        // compared case-sensitively.
        Type type = null;
        var list = GetBeaconInformation(band);

        foreach ( var beacon in list )
        {
            if ( beacon.Name == sName )
            {
                type = beacon.Type;
                break;
            }
        }
        return type;
    }

    private bool IsQuickTrackBeacon(ReferenceFrameUID uid)
    {
        // A beacon counts as quick-track only by its reference frame's UI category; a missing
        // frame gives false.
        bool bIsQuickTrack = false;
        var referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
        if (referenceFrame != null)
        {
            if ( referenceFrame.GetUICategory() == ReferenceFrameData.UICategoryQuickTrack)
            bIsQuickTrack = true;
        }
        return bIsQuickTrack;
    }


    public void Initialize( IReferenceFrameManager iRFM, IDeviceProvider iDP, IUserTransactionLog iLog )
    {
        try
        {
            // The services are stored before LoadApplicationSettings runs, because the default
            // beacon names it computes go through m_DeviceProvider.
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_UserTransactionLog = iLog;
            LoadApplicationSettings();
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private bool IsBandTypeSuported(BandType bandType)
    {
        // Only the listed bands can ever be supported; any other value, LMF_CW included, gives
        // false. The 6G bands need at least one supported type and One-G depends on the product
        // setting.
        bool isSupported = false;
        switch (bandType)
        {
            case BandType.WB2:
            case BandType.WB2_Plus:
            case BandType.WB2LMF:
            if (GetSupported6GBeaconTypes(m_DeviceProvider, bandType).Count > 0)
            {
                isSupported = true;
            }
            break;
            case BandType.HPR300_400:
                isSupported = ProductSettings.SupportsPGTBeacons;
                break;
        }
        return isSupported;
    }


    /// <summary>
    /// New Quick Track beacons are created and Quick Track beacons which
    /// have been deselected are deleted.
    /// 
    /// WSMBD-4076
    /// </summary>
    private void m_WpfFastAddressForQuickTrack_SelectionMadeEvent( object sender, List<AddressCell> selection )
    {
        try
        {
            // Checked again here, in addition to the disabled grid, because the selection can
            // arrive while remote control is exclusive.
            if (IsRemoteControlEnabled())
            {
                WpfMessage.ShowDialog("This function is not available when Remote Control is enabled.\r\n\r\nTo disable Remote Control, go to the Remote Control page in the \r\n System Setup dialog, un-tick the Enable checkbox and press Apply.", WpfMessageBoxStyle.MessageBoxOk, Window.GetWindow(this));
                return;
            }
            // The full current selection is compared against the live beacon list: cells without a
            // matching beacon are new, and quick-track beacons without a matching cell were
            // deselected.
            List<AddressCell> allCells = m_WpfFastAddressForQuickTrack.GetAllSelectedCells();
            List<AddressCell> beaconList = GetNewlySelectedBeacons( ref allCells );
            List<ReferenceFrameUID> deSelectedBeacons = GetDeselectedBeacons( ref allCells );

            // Creation takes precedence, so when one event both adds and removes cells only the
            // additions are handled here.
            if ( beaconList.Count > 0 )
            {
                //Create beacons.
                bool bIsCreatePermitted = true;
                // Every check runs even after one fails, so each failing reason is shown in its
                // own dialog before creation is refused.
                DeviceUID pTransceiverUID = GetHPTTransceiverUID(m_DeviceProvider);
                if (pTransceiverUID == null)
                {
                    WpfMessage.ShowDialog("Unable to add beacon!\r\n\r\nThe Quick Track Tool requires an HPT transceiver.", WpfMessageBoxStyle.MessageBoxOk, Window.GetWindow(this));
                    bIsCreatePermitted = false;
                }

                // The band of the first cell in the event's selection is checked for the whole
                // batch.
                if (!IsBandTypeSuported(selection[0].BandType))
                {
                    WpfMessage.ShowDialog("Unable to add beacon!" + Environment.NewLine + Environment.NewLine + "The required beacon type is not supported.", WpfMessageBoxStyle.MessageBoxOk, Window.GetWindow(this));
                    bIsCreatePermitted = false;
                }

                // A true result means the beacon limit has been reached.
                if (m_DeviceProvider.CheckMaxNbOfBeacons(false))
                {
                    WpfMessage.ShowDialog("Unable to add beacon!" + Environment.NewLine + Environment.NewLine + 
                        "The application is limited to a maximum of " + ProductSettings.MaximumNumberOfBeaconsSupported().ToString() + " beacons.",
                        WpfMessageBoxStyle.MessageBoxOk, Window.GetWindow(this));
                    bIsCreatePermitted = false;
                }

                if (bIsCreatePermitted)
                {
                    List<DeviceProperties> newDevicePropsList = new List<DeviceProperties>();
                    foreach (AddressCell cell in beaconList)
                    {
                        m_UserTransactionLog.LogUserTransaction("Quick Track Tool: beacon created.");
                        // Each beacon is created and started immediately; its properties are
                        // collected so all of them are pushed to devices in one update below.
                        newDevicePropsList.Add((DeviceProperties)CreateBeacon(cell.Address, cell.BandType, pTransceiverUID));
                    }

                    if (newDevicePropsList.Count > 0)
                    {
                        m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(newDevicePropsList);
                    }
                }
                else
                {
                    // The refused click has already changed the grid, so it is repainted from the
                    // real beacon list to undo it.
                    UpdateBeaconGrid();
                }
            }
            else if ( deSelectedBeacons.Count > 0 )
            {
                //Delete beacons
                foreach ( ReferenceFrameUID refUID in deSelectedBeacons )
                {
                    m_UserTransactionLog.LogUserTransaction("Quick Track Tool: beacon deleted.");
                    // Deleting recursively also removes whatever the reference frame manager holds
                    // beneath each beacon's frame.
                    m_ReferenceFrameManager.DeleteRecursive( refUID );
                }
            }

        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private Type GetDefault6GBeaconType(BandType band = BandType.AllBands)
    {
        // The default is the first type in GetSupported6GBeaconTypes, so the order of the checks
        // there decides it; with no supported types the result is null.
        Type type = null;
        List<Type> supported6GbeaconTypes = GetSupported6GBeaconTypes(m_DeviceProvider, band);
        if ( supported6GbeaconTypes.Count > 0 )
        {
            type = supported6GbeaconTypes[0];
        }
        return type;
    }
    private string GetDefault6GBeaconName(BandType band = BandType.AllBands)
    {
        Type type = GetDefault6GBeaconType(band);
        // Empty when no default type exists or the type is not among the provider's available
        // beacons for the band.
        string sName = string.Empty;
        if ( type != null )
        {
            sName = GetBeaconNameFromType(type, band);
        }
        return sName;
    }


    /// <summary>
    /// Returns a list of 6G (and SixGLMF if  band flag set) beacons if supported by the product and
    /// the HPT transceiver.
    /// 
    /// WSMBD-2879 - provide more future proof list of types
    ///            - WSMBD-4076.
    /// </summary>
    public static List<Type> GetSupported6GBeaconTypes(IDeviceProvider iDeviceProvider,  BandType band = BandType.AllBands)
    {
        // A fresh list is built on every call. HasFlag lets a combined band value such as the
        // default select every group whose flag it contains, and the order of the additions
        // decides the default beacon type.
        var beaconList = new List<Type>();

        if(band.HasFlag(BandType.WB2) || band.HasFlag(BandType.WB2_Plus))
        {
            if (ProductSettings.SupportsWSM6PlusBeacons)
            {
                beaconList.Add(typeof(global::WSM6Plus));
            }

            if (ProductSettings.SupportsCompatt6Beacons)
            {
                beaconList.Add(typeof(global::Compatt6));
            }

            if (ProductSettings.SupportsDPT6Beacons)
            {
                beaconList.Add(typeof(global::DPT_6G));
            }

            if (ProductSettings.SupportsPGT6Beacons)
            {
                beaconList.Add(typeof(global::PGT6));
            }

            if (ProductSettings.SupportsWMTBeacons)
            {
                beaconList.Add(typeof(global::WMT));
            }

            if (ProductSettings.SupportsAvTrak6Beacons)
            {
                beaconList.Add(typeof(global::AvTrak6));
            }

            if (ProductSettings.SupportsDMBBeacons)
            {
                beaconList.Add(typeof(global::Marker6));
            }

            if (ProductSettings.SupportsRT6Beacons)
            {
                beaconList.Add(typeof(global::RT_6));
            }

            if (ProductSettings.SupportsDPT6iBeacons)
            {
                beaconList.Add(typeof(global::DPTi_6G));
            }

            if (ProductSettings.SupportsGyroCompatt6( ) )
            {
                beaconList.Add( typeof( global::GyroCompatt6 ) );
            }

            if (ProductSettings.SupportsRovNav6Beacon )
            {
                beaconList.Add( typeof( global::RovNav6Beacon ) );
            }

            if (ProductSettings.SupportsPVTBeacons)
            {
                beaconList.Add( typeof( global::PVT) );
            }

            if (ProductSettings.SupportsWRTBeacons)
            {
                beaconList.Add(typeof(global::WRT));
            }

            if (ProductSettings.SupportsC6MegaBeacons)
            {
                beaconList.Add( typeof( global::Compatt6Mega ) );
            }

            if (ProductSettings.SupportsNano6Beacons)
            {
                beaconList.Add(typeof(global::NanoTransponderV2));
            }

            if (ProductSettings.SupportsAvtrak6NanoBeacons)
            {
                beaconList.Add( typeof( global::Ixmebex.DeviceManager.BeaconInterface.AvTrak6Nano ) );
            }

            if (ProductSettings.Supports6GOemModemBeacons)
            {
                beaconList.Add(typeof(global::Ixmebex.DeviceManager.BeaconInterface.SixGOemModem));
            }
        }

        //LMF
        if (band.HasFlag(BandType.WB2LMF) || band.HasFlag(BandType.QuickSetWB2LMF))
        {
            // The LMF type is offered only when the product supports it and an HPT-capable
            // transceiver is present.
            if (ProductSettings.SupportsRT6Beacons && GetHPTTransceiverUID(iDeviceProvider) != null)
            {
                beaconList.Add(typeof(global::RT_6_6000));
            }
        }
        return beaconList;
    }
    /// <summary>
    /// Even though this is not actually a beacon type, its presence means Quicktrack is available.
    /// 
    /// WSMBD-2879
    /// </summary>
    private static List<Type> GetAllSupportedBeaconTypes(IDeviceProvider iDeviceProvider, BandType band = BandType.AllBands)
    {
        // Adds PGT support to the 6G list; that list is new on every call, so adding here changes
        // nothing shared.
        var beaconList = GetSupported6GBeaconTypes(iDeviceProvider, band);

        if (ProductSettings.SupportsPGTBeacons)
        {
            beaconList.Add( typeof( global::PGT ) );
        }

        return beaconList;
    }
    public static bool IsQuickTrackToolAvailable(IDeviceProvider iDeviceProvider)
    {
        // The tool is offered only when an HPT-capable transceiver exists and at least one beacon
        // type of any band is supported.
        bool bIsAvaialble = false;

        if ( GetHPTTransceiverUID(iDeviceProvider) != null )
        {
            if ( GetAllSupportedBeaconTypes(iDeviceProvider) .Count > 0 )
            {
                bIsAvaialble = true;
            }
        }

        return bIsAvaialble;
    }

    

    private static DeviceUID GetHPTTransceiverUID(IDeviceProvider iDeviceProvider)
    {
        // A transceiver counts here when it exposes a Type4 device interface; the first such
        // device is returned. A null provider, no match or a thrown exception all give null.
        DeviceUID pUID = null;

        try
        {
            if (iDeviceProvider != null)
            {
                List<IDevice> deviceList = iDeviceProvider.GetDevicesByType(typeof(TransceiverDeviceUID));

                foreach (IDevice iDevice in deviceList)
                {
                    ITransceiver pTransceiver = iDevice as ITransceiver;

                    if (pTransceiver != null)
                    {
                        if (pTransceiver.GetType4DeviceInterface() != null)
                        {
                            pUID = iDevice.UID;
                            break;
                        }
                    }
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return pUID;
    }


    private Type GetBeaconType(BandType bandType)
    {
        // The band picks which saved name is used, and the name is resolved among the types
        // available for that band.
        string sBeaconTypeString = m_sSelectedBeaconType;

        if (bandType == BandType.QuickSetWB2LMF || bandType == BandType.WB2LMF)
        {
            sBeaconTypeString = m_sSelectedLMFBeaconType;
        }

        Type type = GetBeaconTypeFromName(sBeaconTypeString, bandType);

        // One-G cells always create a PGT beacon, whatever type is selected in the options.
        if (bandType == BandType.HPR300_400)
        {
            type = typeof( global::PGT );
        }
        return type;
    }


	/// <summary>
	/// Create a Quick Track beacon
	/// </summary>
	private BeaconProperties CreateBeacon( string sAddress, BandType bandType, DeviceUID transceiverUID )
    {
        // Returns null when creation fails or no device appears; otherwise returns the new
        // beacon's properties for the caller to push to the device.
        BeaconProperties createdDeviceProperties = null;
        try
        {
            // Enable multiple changes and single DP errors
            using (new SuperDelegateTransaction( ) )
            {
                // Each call describes exactly one address, marked Defined, with a directional
                // transducer and the HPT transceiver chosen by the caller.
                BeaconAddressInfo address = new BeaconAddressInfo(sAddress, string.Empty, string.Empty, bandType, Status.Selected);

                BeaconSetupInformation bsi = new BeaconSetupInformation();
                bsi.SelectedBeaconAddresses.Add( address );
                bsi.BeaconType = GetBeaconType(bandType);
                bsi.OperatingRange = GetOperatingRange();
                bsi.TransducerType = BeaconSetup.TransducerType.Directional;
                bsi.TransceiverUID = transceiverUID;

                DM_BeaconSetupInformation dmBsi = Translator.TranslateBeaconSetupInformation(bsi);

                double timeout = -1;
                // The quick-track UI category given here is what IsQuickTrackBeacon,
                // GetDeselectedBeacons and the close actions later use to recognise the beacon.
                bsi.CreatedBeaconUIDList = m_ReferenceFrameManager.CreateBeacons( dmBsi,
                                                                                  true,
                                                                                  Range_Power.Unknown,
                                                                                  -1,
                                                                                  false,
                                                                                  null,
                                                                                  null,
                                                                                  timeout,
                                                                                  ReferenceFrameData.UICategoryQuickTrack );
                
                // Only the first created UID is used, since just one address was requested.
                if ( bsi.CreatedBeaconUIDList.Count > 0 )
                {
                    ReferenceFrameUID createdReferenceFrameUID = bsi.CreatedBeaconUIDList[0];

                    // ESM RFMLib local copy is now up to date, look up the reference frame it created.
                    IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame( createdReferenceFrameUID );

                    if ( referenceFrame != null )
                    {
						// The update rate is set before tracking starts, so tracking begins at the
						// chosen rate.
						referenceFrame.SetUpdateRateSeconds(m_dUpdateRate);
                        referenceFrame.StartTracking( true );

                        // 0.72 - WSMBD-1314 - have the createdBeaconUIDList raise DIRs
                        var device = m_DeviceProvider.GetDevice( createdReferenceFrameUID as DeviceUID );
                        var beacon = device as IBeacon;

                        if ( device != null && beacon != null )
                        {
                            // Starts from the device's default properties and overrides only the
                            // fields below.
                            createdDeviceProperties = device.GetDefaultProperties<BeaconProperties>();

                            //WSMBD-1011
                            createdDeviceProperties.InterrogateMode = InterrogateMode.STANDARD;
                            
                            // Zero unless no wake-up tone is selected, in which case it becomes
                            // 14.
                            createdDeviceProperties.ActivityTime = 0;
                            
                            int iSelectedWakeupTone = (int)m_eWakeUp;
                            //WSMBD-2792
                            if (m_eWakeUp == WakeUpTones.None)
                            {
                                createdDeviceProperties.ActivityTime = 14;
                            }
                            createdDeviceProperties.WakeupTone = iSelectedWakeupTone;

                            // With Auto, gain fields stay at their defaults. Otherwise the text is
                            // parsed, and a text that is not an integer leaves iGain at 0 because
                            // TryParse writes 0 on failure.
                            int iGain = int.MinValue;
                            if (m_sGain == GAIN_AUTO)
                            {
                                //WSMBD-3009
                                //If Auto,  the beacon is using the transceiver's RxGain (telemetry gain would be Auto for a transceiver).
                                iGain = int.MinValue;   // -2147483648. Beacon CGI will translate this to the default Rx gain
                                createdDeviceProperties.TransceiverGain = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverGain();
                            }
                            else
                            {
                                int.TryParse(m_sGain, out iGain);
                                //WSMBD-2939
                                createdDeviceProperties.TelemetryGain = iGain;
                                createdDeviceProperties.TransceiverGain = iGain;
                            }

                            // m_sPower holds a description such as "High", converted back to its
                            // enum value through the description attribute.
                            var tPower = (Telemetry_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Power), m_sPower); 
                            createdDeviceProperties.TransceiverRangingPower = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverPower();   
                            createdDeviceProperties.TelemetryPower = tPower;


                            //DPTi:WSMBD - 816 (not DPT - as HPT now does the telemetry)
                            createdDeviceProperties.TransmitTelemetrySpeed = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverTxTelemetry();
                            createdDeviceProperties.ReceiveTelemetrySpeed = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverRxTelemetry();
                            createdDeviceProperties.TelemetryWait = m_DeviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverTelemetryWait();

                            // Asks for these settings to be applied even where they match what the
                            // device reports.
                            createdDeviceProperties.ForceSettings = true;
                        }
                    }
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return createdDeviceProperties;
    }

    private static bool IsBeaconPresent(string sAddress1, string sAddress2)
    {
        // Two empty or null addresses never count as the same beacon, so blank addresses cannot
        // match each other.
        bool bPresent = false;
        if (!string.IsNullOrEmpty(sAddress1) && !string.IsNullOrEmpty(sAddress2) && sAddress1 == sAddress2)
        {
            bPresent = true;
        }
        return bPresent;
    }

    private static bool IsBeaconBandType( SignalType beaconSignalType, Frequency_Band beaconBand, BandType bandType )
    {
        bool bMatchingBand = false;
        // An Undefined signal type never matches any band; otherwise the signal type and band are
        // translated to a grid tab and compared with the cell's tab.
        if ( beaconSignalType != SignalType.None)
        {
            var beaconBandType = Translator.TranslateBandType(beaconSignalType, beaconBand);  //Translated to BandType e.g. 1G, 6G etc

            if ( beaconBandType == bandType )
            {
                bMatchingBand = true;
            }
        }
        return bMatchingBand;
    }

    /// <summary>
    /// Default operating range for a new beacon.
    /// The setting is raised to the minimum operating range possible if it is smaller.
    /// </summary>
    private static double GetOperatingRange()
    {
        // Zero is returned when the settings store cannot be opened, or when the job setting is
        // missing or not a number, since double.Parse then throws and the exception is only
        // logged.
        double dRangeMetres = 0;

        try
        {
            var appSettings = ApplicationSettings.ApplicationSerializer.Open();
            if (appSettings != null)
            {
                // Parsed with the invariant culture, so the stored value uses a dot as decimal
                // separator whatever the machine locale.
                double dts = double.Parse(appSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"), System.Globalization.CultureInfo.InvariantCulture);

                // Values below the product minimum are raised to it: a setting of 5 with a minimum
                // of 10 gives 10.
                if (dts < ProductSettings.GetMinimumOperatingRangePossible())
                {
                    dts = ProductSettings.GetMinimumOperatingRangePossible();
                }

                dRangeMetres = dts;
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return dRangeMetres;
    }

    private List<AddressCell> GetNewlySelectedBeacons( ref List<AddressCell> selection )
    {
        List<AddressCell> newBeacons = new List<AddressCell>();

        try
        {
            List<IBeacon> existingBeacons = m_DeviceProvider.GetDeviceListByType<IBeacon>();

            var transceiverList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();
            ITransceiver pTransceiver = null;
            // Without a transceiver the reference band is Standard.
            Frequency_Band tcvrBand = Frequency_Band.MF;
            if ( transceiverList != null && transceiverList.Count > 0 )
            {
                pTransceiver = transceiverList[0];
                tcvrBand = pTransceiver.TransceiverBand;
            }

            foreach ( AddressCell cell in selection )
            {
                string sAddress = AddressFromAddressCell(cell);
                BandType bandType = cell.BandType;

                // A cell is new unless some beacon has the same address text and lands on the same
                // tab. A beacon on the transceiver's band is treated as Standard, matching how
                // GetAddressesInUse places it, so an LMF beacon with an LMF transceiver matches a
                // Standard-tab cell.
                if (!existingBeacons.Exists(e => IsBeaconPresent(e.Address.ToString(), sAddress) &&
                                                 IsBeaconBandType(e.Address.ChannelInformation.SignalType,
                                                                  tcvrBand != e.Address.ChannelInformation.Band ? e.Address.ChannelInformation.Band : Frequency_Band.MF,
                                                                  bandType)))
                {
                    newBeacons.Add( cell );
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return newBeacons;
    }

    /// <summary>
    /// 618 WSMBD - 936 - 1G Beacons do not appear in the Beacon Table, and 6G beacons should be just numeric, like 1
    /// </summary>
    ///<returns> string address</returns>
    private string AddressFromAddressCell(AddressCell cell)
    {
        // One-G cells drop every "B", so "B12" becomes "12", to match how those beacon addresses
        // are written; other bands keep the cell text as is.
        string sAddress = cell.Address;
        if (cell.BandType == BandType.HPR300_400)
        {
            sAddress = sAddress.Replace("B", "");
        }
        return sAddress;
    }
    private List<ReferenceFrameUID> GetDeselectedBeacons(ref List<AddressCell> selection)
    {
        List<ReferenceFrameUID> deSelectedBeacons = new List<ReferenceFrameUID>();
        // Unlike the method above, these lookups sit outside the try, so failures here reach the
        // caller's own try.
        List<IBeacon> existingBeacons = m_DeviceProvider.GetDeviceListByType<IBeacon>();
        
        var transceiverList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();
        ITransceiver pTransceiver = null;
        Frequency_Band tcvrBand = Frequency_Band.MF;
        if ( transceiverList != null && transceiverList.Count > 0 )
        {
            pTransceiver = transceiverList[0];
            tcvrBand = pTransceiver.TransceiverBand;
        }

        try
        {
            foreach ( IBeacon iBeacon in existingBeacons )
            {
                ReferenceFrameUID beaconUID = (iBeacon as IDevice)?.UID;

                // Only quick-track beacons are candidates, so configured beacons are never deleted
                // from the grid.
                if ( IsQuickTrackBeacon( beaconUID ) )
                {
                    // Applies the same address and band test as GetNewlySelectedBeacons from the
                    // beacon's side; a quick-track beacon with no matching selected cell is
                    // returned for deletion.
                    if ( !selection.Exists( e => IsBeaconPresent( iBeacon.Address.ToString(),AddressFromAddressCell(e)
                                                               )  && IsBeaconBandType( iBeacon.Address.ChannelInformation.SignalType,
                                                                tcvrBand != iBeacon.Address.ChannelInformation.Band ? iBeacon.Address.ChannelInformation.Band : Frequency_Band.MF,
                                                                e.BandType)) )
                    {
                        deSelectedBeacons.Add( (iBeacon as IDevice)?.UID );
                    }
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return deSelectedBeacons;
    }

    /// <summary>
    /// Set the reference frames UI category as not Quick Track
    /// </summary>
    private void ConvertToNonQuickTrack()
    {
        // Every beacon frame is visited: only quick-track frames are relabelled, but telemetry
        // skipping is switched off for every beacon with a frame.
        List<ReferenceFrameUID> currentUIDList = m_ReferenceFrameManager.GetReferenceFramesByType( typeof( BeaconDeviceUID ) );

        try
        {
            foreach ( ReferenceFrameUID uid in currentUIDList )
            {
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame( uid );

                if ( referenceFrame != null )
                {
                    if ( referenceFrame.GetUICategory() == ReferenceFrameData.UICategoryQuickTrack )
                    {
                        // Once relabelled, these beacons are no longer treated as quick-track, so
                        // the grid can no longer delete them.
                        referenceFrame.SetUICategory(ReferenceFrameData.UICategoryDefinedByDeployment);
                    }

                    SetSkipTelemetryOff( uid as BeaconDeviceUID );
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private void SetSkipTelemetryOff(BeaconDeviceUID uid)
    {
        try
        {
            // A UID that is not a beacon device, or a device that is not an IBeacon, is ignored.
            IBeacon beacon = m_DeviceProvider.GetDevice( uid ) as IBeacon;
            if ( beacon != null )
            {
                beacon.SkipTelemetry = false;
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    /// <summary>
    /// Delete all Quick Track beacons
    /// WSMBD-3979
    /// </summary>
    private void DeleteAllQuickTrackBeacons()
    {
        // Matches by UI category only, so beacons created some other way are left alone.
        List<ReferenceFrameUID> currentUIDList = m_ReferenceFrameManager.GetReferenceFramesByType( typeof( BeaconDeviceUID ) );

        try
        {
            foreach ( ReferenceFrameUID uid in currentUIDList )
            {
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame( uid );

                if ( referenceFrame != null )
                {
                    if ( referenceFrame.GetUICategory() == ReferenceFrameData.UICategoryQuickTrack )
                    {
                        m_ReferenceFrameManager.DeleteRecursive( uid );
                    }
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }


        private List<object> GetAllTransceiverRxGains()
    {
        // Auto is always first, followed by every receive gain of a default beacon, as text; if
        // default properties cannot be made the list is empty.
        List<object> supportedGain = new();

        try
        {
            BeaconProperties props = PropertyFactory.CreateDefaultProperties<BeaconProperties>(null);
            if (props != null)  //WSMBD-2829 - make always available
            {
                supportedGain.Add(GAIN_AUTO);
                foreach (var gain in props.ReceiveGainList)
                {
                    supportedGain.Add(gain.ToString());
                }
            }
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
        return supportedGain;
    }

    private void SaveApplicationSettings()
    {
        try
        {
            // Power and gain are not stored; the other options go under the QuickTrackTool
            // section. Update rate uses one decimal place, so 2.0 is stored as "2.0".
            var appSettings = ApplicationSettings.ApplicationSerializer.Open();
            appSettings.SaveSettingsData("QuickTrackTool", "ActionOnClose", m_eActionOnToolClose.ToString());
            appSettings.SaveSettingsData("QuickTrackTool", "BeaconType", m_sSelectedBeaconType);
            appSettings.SaveSettingsData("QuickTrackTool", "LMFBeaconType", m_sSelectedLMFBeaconType);
            appSettings.SaveSettingsData("QuickTrackTool", "WakeUp", m_eWakeUp.ToString());
            appSettings.SaveSettingsData("QuickTrackTool", "UpdateRate", m_dUpdateRate.ToString("F1"));
        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    private void LoadApplicationSettings()
    {
        try
        {
            var appSettings = ApplicationSettings.ApplicationSerializer.Open();

            string sToolCloseOption = appSettings.GetSettingsData("QuickTrackTool", "ActionOnClose");
            if (!string.IsNullOrEmpty(sToolCloseOption))
            {
                // A stored name that is not a value of the enum makes Enum.Parse throw; the catch
                // then leaves every later setting at its field default.
                m_eActionOnToolClose = (ActionOnToolClose)Enum.Parse(typeof(ActionOnToolClose), sToolCloseOption);
            }
            else
            {   
                m_eActionOnToolClose = ActionOnToolClose.LeaveAsQuickTrack;
            }

            if (string.IsNullOrEmpty(m_sPower))
            {
                m_sPower =  POWER_DEFAULT;
            }
            if (string.IsNullOrEmpty(m_sGain))
            {
                m_sGain = GAIN_AUTO;
            }

            string sWakeUp = appSettings.GetSettingsData("QuickTrackTool", "WakeUp");
            if (!string.IsNullOrEmpty(sWakeUp))
            {
                // Same parsing rule as the close action: an unknown name throws and stops the rest
                // of the load.
                m_eWakeUp = (WakeUpTones)Enum.Parse(typeof(WakeUpTones), sWakeUp);
            }
            else
            {
                m_eWakeUp = WakeUpTones.None;
            }

            // A missing value yields the "2.0" default; unparsable text also falls back to 2.0.
            if ( !double.TryParse( appSettings.GetSettingsData( "QuickTrackTool", "UpdateRate", "2.0" ), out m_dUpdateRate ) )
            {
                m_dUpdateRate = 2.0;
            }

            //WSMBD-1967
            string sDefaultBeacon = GetDefault6GBeaconName(); 
            // The saved name is used only when it is non-empty and still among the supported
            // beacon names; otherwise the first supported 6G type's name is used.
            m_sSelectedBeaconType = appSettings.GetSettingsData("QuickTrackTool", "BeaconType", sDefaultBeacon);
            if ( string.IsNullOrEmpty( m_sSelectedBeaconType ) )
            {
                m_sSelectedBeaconType = sDefaultBeacon;
            }

            if (!GetSupportedBeaconNames().Contains(m_sSelectedBeaconType))
            {
                m_sSelectedBeaconType = sDefaultBeacon;
            }

            // The LMF default comes from the LMF_Std group only, so it is the LMF type when that
            // type is supported.
            sDefaultBeacon = GetDefault6GBeaconName(BandType.WB2LMF); //Setting the band type filter
            m_sSelectedLMFBeaconType = appSettings.GetSettingsData("QuickTrackTool", "LMFBeaconType", sDefaultBeacon);
            if ( string.IsNullOrEmpty( m_sSelectedLMFBeaconType ) )
            {
                m_sSelectedLMFBeaconType = sDefaultBeacon;
            }

            // Validated against the names for all bands, as the 6G choice was above.
            if (!GetSupportedBeaconNames().Contains(m_sSelectedLMFBeaconType))
            {
                m_sSelectedLMFBeaconType = sDefaultBeacon;
            }

        }
        catch ( Exception exception )
        {
            WindowsEvent.Log( exception );
        }
    }

    /// <summary>
    /// Options are saved when the window closes, so edits made in the dialog persist to the next
    /// session.
    /// </summary>
    private void QuickTrackTool_Closed( object sender, EventArgs e )
    {
        //WSMBD-3586
        SaveApplicationSettings();
    }

    #region Persistence


    public override void SaveXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement formElement, bool bRestoreOnStartup)
    {
        // A null form element saves nothing; otherwise saving is left to the base window.
        if (formElement == null)
        {
            return;
        }

        base.SaveXML(ref doc, ref formElement, bRestoreOnStartup);
    }

    public override void LoadXML( System.Xml.XmlElement formElement )
    {
        // A null form element is ignored; otherwise restoring is left to the base window.
        if (formElement == null)
        {
            return;
        }

        base.LoadXML( formElement );
    }
    #endregion
    #endregion
}
