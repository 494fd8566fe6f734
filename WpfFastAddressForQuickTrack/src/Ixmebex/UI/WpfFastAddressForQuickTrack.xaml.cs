/*
 * Wraps eleven FastAddressGridElement grids, one per frequency band, in one TabControl and makes
 * them act as one address picker. A shared option is copied into every grid it concerns, and its
 * getter reads back one grid. Those copies only stay equal when the option is always set through
 * these setters. Tabs are shown and hidden by inserting and removing fixed TabItem objects in the
 * TabControl's Items, and the band-to-tab list built in the constructor fixes their left-to-right
 * order. A beacon type name picks the tabs through GetFrequencyBandsFromBeaconType, and used
 * addresses are marked through SetCellState. The selection events of every grid pass through two
 * handlers, which store the latest selection and raise it again with this control as sender.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    /// <summary>
    /// Interaction logic for WpfFastAddressForQuickTrack.xaml
    /// </summary>
    public partial class WpfFastAddressForQuickTrack : UserControl
    {
        /// <summary>
        /// Pairs each band with its TabItem in the same left-to-right order as the XAML. ShowTab
        /// walks this list to work out where each tab is inserted, so a new band must be added here
        /// at its display position or its tab lands in the wrong place.
        /// </summary>
        private List<Tuple<BandType, TabItem>> m_BandTypeTabAssociation;

        // List of all the selected cells
        private List<AddressCell> m_SelectedCells = new List<AddressCell>();

        /// <summary>
        /// Exposes the inner TabControl itself. Changes made through it bypass HideTab and ShowTab,
        /// whose index arithmetic expects Items to hold only the TabItems declared here, in their
        /// declared order.
        /// </summary>
        public TabControl TabControl
        {
            get
            {
                return m_TabControl;
            }
        }

        /// <summary>
        /// Holds only the selection list most recently passed in by whichever grid reported last,
        /// replaced wholesale by the two selection handlers. It is not a union across bands;
        /// GetAllSelectedCells gathers every grid's selection at once.
        /// </summary>
        public List<AddressCell> SelectedCells
        {
            get
            {
                return m_SelectedCells;
            }
            set
            {
                m_SelectedCells = value;
            }
        }

        /// <summary>
        /// The limit lives in each grid. The getter reads WB1 only, which matches the rest as long
        /// as the limit is set through this setter, since the setter writes the same value into all
        /// eleven grids.
        /// </summary>
        public int MaximumAllowedBeacons
        {
            get
            {
                return m_WpfFastAddressForQuickTrackWB1.MaximumAllowedBeacons;
            }
            set
            {
                m_WpfFastAddressForQuickTrackWB1.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackWB2.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackWB2LMF.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackHPR400.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackQuicksetWB1.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2LMF.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackAODC.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackSST.MaximumAllowedBeacons = value;
                m_WpfFastAddressForQuickTrackVLCT.MaximumAllowedBeacons = value;
                // Passes true only for a zero limit; any positive value passes false to the same
                // handler the grids' shared warning event uses.
                FastAddressGridElement_BeaconLimitWarningEvent(value == 0);
            }
        }

        /// <summary>
        /// Write-only. Pushes the enabled state into every grid, hidden tabs included, because it
        /// goes through the fields rather than the TabControl's Items.
        /// </summary>
        public bool Enabled
        {
            set
            {
                m_WpfFastAddressForQuickTrackWB1.Enabled = value;
                m_WpfFastAddressForQuickTrackWB2.Enabled = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.Enabled = value;
                m_WpfFastAddressForQuickTrackWB2LMF.Enabled = value;
                m_WpfFastAddressForQuickTrackHPR400.Enabled = value;
                m_WpfFastAddressForQuickTrackQuicksetWB1.Enabled = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2.Enabled = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2LMF.Enabled = value;
                m_WpfFastAddressForQuickTrackAODC.Enabled = value;
                m_WpfFastAddressForQuickTrackSST.Enabled = value;
                m_WpfFastAddressForQuickTrackVLCT.Enabled = value;
            }
        }

        /// <summary>
        /// Stored in every grid, and the getter reads WB1, which holds the same value as the rest
        /// when set only through here. It does not change which tabs are visible;
        /// ShowTabsForBeaconType does that.
        /// </summary>
        public string BeaconTypeName
        {
            get
            {
                return m_WpfFastAddressForQuickTrackWB1.BeaconTypeName;
            }
            set
            {
                m_WpfFastAddressForQuickTrackWB1.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackWB2.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackWB2LMF.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackHPR400.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackQuicksetWB1.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2LMF.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackAODC.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackSST.BeaconTypeName = value;
                m_WpfFastAddressForQuickTrackVLCT.BeaconTypeName = value;
            }
        }

        /// <summary>
        /// Same copy-to-all pattern as the other shared options. Whether one or several cells can
        /// be chosen at a time is handled inside each grid.
        /// </summary>
        public bool Multiselect
        {
            get
            {
                return m_WpfFastAddressForQuickTrackWB1.Multiselect;
            }
            set
            {
                m_WpfFastAddressForQuickTrackWB1.Multiselect = value;
                m_WpfFastAddressForQuickTrackWB2.Multiselect = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.Multiselect = value;
                m_WpfFastAddressForQuickTrackWB2LMF.Multiselect = value;
                m_WpfFastAddressForQuickTrackHPR400.Multiselect = value;
                m_WpfFastAddressForQuickTrackQuicksetWB1.Multiselect = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2.Multiselect = value;
                m_WpfFastAddressForQuickTrackQuicksetWB2LMF.Multiselect = value;
                m_WpfFastAddressForQuickTrackAODC.Multiselect = value;
                m_WpfFastAddressForQuickTrackSST.Multiselect = value;
                m_WpfFastAddressForQuickTrackVLCT.Multiselect = value;
            }
        }

        /// <summary>
        /// Maps a band to its grid so a caller can work with one band directly. Returns null for
        /// BandType.None or any value without a case, so the result must be checked before use.
        /// HPR300_400 maps to the grid on the HPR400 tab.
        /// </summary>
        public FastAddressGridElement GetAddressSelectorForBand(BandType bandType)
        {
            FastAddressGridElement addressSelector = null;
            switch (bandType)
            {
                case BandType.WB1:
                    addressSelector = m_WpfFastAddressForQuickTrackWB1;
                    break;
                case BandType.WB2:
                    addressSelector = m_WpfFastAddressForQuickTrackWB2;
                    break;
                case BandType.WB2_Plus:
                    addressSelector = m_WpfFastAddressForQuickTrackWB2_Plus;
                    break;
                case BandType.WB2LMF:
                    addressSelector = m_WpfFastAddressForQuickTrackWB2LMF;
                    break;
                case BandType.HPR300_400:
                    addressSelector = m_WpfFastAddressForQuickTrackHPR400;
                    break;
                case BandType.QuickSetWB1:
                    addressSelector = m_WpfFastAddressForQuickTrackQuicksetWB1;
                    break;
                case BandType.QuickSetWB2:
                    addressSelector = m_WpfFastAddressForQuickTrackQuicksetWB2;
                    break;
                case BandType.QuickSetWB2LMF:
                    addressSelector = m_WpfFastAddressForQuickTrackQuicksetWB2LMF;
                    break;
                case BandType.AODC:
                    addressSelector = m_WpfFastAddressForQuickTrackAODC;
                    break;
                case BandType.SST:
                    addressSelector = m_WpfFastAddressForQuickTrackSST;
                    break;
                case BandType.VLCT:
                    addressSelector = m_WpfFastAddressForQuickTrackVLCT;
                    break;
                default:
                    break;
            }

            return addressSelector;
        }

        /// <summary>
        /// Only the HPR400 grid takes this option, so it is read from and written to that grid
        /// alone.
        /// </summary>
        public bool AllowHPR300
        {
            get
            {
                return m_WpfFastAddressForQuickTrackHPR400.AllowHPR300;
            }
            set
            {
                m_WpfFastAddressForQuickTrackHPR400.AllowHPR300 = value;
            }
        }

        /// <summary>
        /// Applies only to the WB2 and WB2+ grids. The getter reports WB2's value, which equals
        /// WB2+'s when set through here.
        /// </summary>
        public bool RestrictAddressRanges
        {
            get
            {
                return m_WpfFastAddressForQuickTrackWB2.RestrictAddressRanges;
            }
            set
            {
                m_WpfFastAddressForQuickTrackWB2.RestrictAddressRanges = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.RestrictAddressRanges = value;
            }
        }

        /// <summary>
        /// Uses the same pairing as RestrictAddressRanges: written to WB2 and WB2+, and read back
        /// from WB2.
        /// </summary>
        public bool WarnRestrictAddressRanges
        {
            get
            {
                return m_WpfFastAddressForQuickTrackWB2.WarnRestrictAddressRanges;
            }
            set
            {
                m_WpfFastAddressForQuickTrackWB2.WarnRestrictAddressRanges = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.WarnRestrictAddressRanges = value;
            }
        }

        /// <summary>
        /// Written to WB1, WB2 and WB2+ but read from WB2, so the value reaches those three grids
        /// only and not the LMF tabs.
        /// </summary>
        public bool LMFAddressRanges
        {
            get
            {
                return m_WpfFastAddressForQuickTrackWB2.LMFAddressRanges;
            }
            set
            {
                m_WpfFastAddressForQuickTrackWB1.LMFAddressRanges = value;
                m_WpfFastAddressForQuickTrackWB2.LMFAddressRanges = value;
                m_WpfFastAddressForQuickTrackWB2_Plus.LMFAddressRanges = value;
            }
        }

        /// <summary>
        /// Raised when any grid reports a final selection, and also by m_ClearButton_Click after
        /// clearing. The sender is always this control, never the grid.
        /// </summary>
        public event SelectionMadeDelegate SelectionMadeEvent;
        /// <summary>
        /// Raised on every ordinary selection change a grid reports, with this control as sender.
        /// </summary>
        public event SelectionMadeDelegate SelectionClickEvent;

        /// <summary>
        /// Shared signature for both events. The list is the selection that one band's grid
        /// reported.
        /// </summary>
        public delegate void SelectionMadeDelegate(object sender, List<AddressCell> selection);

        /// <summary>
        /// Builds the control with four tabs showing, WB2, WB2+, WB2 LMF and HPR400, because the
        /// other seven are removed at the end.
        /// </summary>
        public WpfFastAddressForQuickTrack()
        {
            // Must run first, because it creates the named TabItems and grids that every later
            // line dereferences.
            InitializeComponent();

            // Subscribes through the type name, so this handler hears the shared limit warning
            // from every FastAddressGridElement, not only the eleven owned here.
            FastAddressGridElement.BeaconLimitWarningEvent += FastAddressGridElement_BeaconLimitWarningEvent;
            // The subscription is dropped while unloaded and taken again on the next load, so the
            // static event does not keep a discarded control alive.
            Loaded += (s, e) =>
            {
                FastAddressGridElement.BeaconLimitWarningEvent -= FastAddressGridElement_BeaconLimitWarningEvent;
                FastAddressGridElement.BeaconLimitWarningEvent += FastAddressGridElement_BeaconLimitWarningEvent;
            };
            Unloaded += (s, e) => FastAddressGridElement.BeaconLimitWarningEvent -= FastAddressGridElement_BeaconLimitWarningEvent;

            // Every grid reports ordinary selection changes to one handler, which is why
            // SelectedCells reflects whichever band changed last.
            m_WpfFastAddressForQuickTrackWB1.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackWB2.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackWB2_Plus.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackWB2LMF.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackHPR400.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackQuicksetWB1.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackQuicksetWB2.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackQuicksetWB2LMF.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackAODC.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackSST.SelectionChangedEvent += SelectionChangedEventHandler;
            m_WpfFastAddressForQuickTrackVLCT.SelectionChangedEvent += SelectionChangedEventHandler;

            // Final selections from every grid likewise go to one handler, which raises
            // SelectionMadeEvent again.
            m_WpfFastAddressForQuickTrackWB1.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackWB2.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackWB2_Plus.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackWB2LMF.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackHPR400.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackQuicksetWB1.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackQuicksetWB2.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackQuicksetWB2LMF.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackAODC.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackSST.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;
            m_WpfFastAddressForQuickTrackVLCT.FinalSelectionMadeEvent += FinalSelectionMadeEventHandler;

            // Built after InitializeComponent because the tuples capture the TabItem references it
            // created. The order here is the display order ShowTab relies on.
            m_BandTypeTabAssociation = new List<Tuple<BandType, TabItem>>();
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.WB1, m_WB1TAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.WB2, m_WB2TAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.WB2_Plus, m_WB2_PlusTAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.WB2LMF, m_WB2_LmfTAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.HPR300_400, m_HPR400TAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.QuickSetWB1, m_Quickset1TAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.QuickSetWB2, m_Quickset2TAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.QuickSetWB2LMF, m_Quickset2LmfTAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.AODC, m_AODCTAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.SST, m_SSTTAB));
            m_BandTypeTabAssociation.Add(new Tuple<BandType, TabItem>(BandType.VLCT, m_VLCTTAB));

            // The removed TabItems stay in the fields and in the association list, so ShowTab and
            // ShowIndividualTab can put them back later.
            HideTab(BandType.WB1);
            HideTab(BandType.VLCT);
            HideTab(BandType.SST);
            HideTab(BandType.AODC);
            HideTab(BandType.QuickSetWB1);
            HideTab(BandType.QuickSetWB2);
            HideTab(BandType.QuickSetWB2LMF);
        }

        /// <summary>
        /// Receives the shared limit warning from every grid, and also from MaximumAllowedBeacons
        /// when a limit is set. It takes no action.
        /// </summary>
        private void FastAddressGridElement_BeaconLimitWarningEvent(bool bLimitReached)
        {
        }

        /// <summary>
        /// Applies each entry's State to its Address in the grid for that entry's own BandType,
        /// through SetCellState. A null list is ignored, and an entry whose band has no grid
        /// changes nothing.
        /// </summary>
        public void PreSelectCells(List<BeaconAddressInfo> alreadyUsedCells)
        {
            if (alreadyUsedCells != null)
            {
                foreach (BeaconAddressInfo beaconAddressInfo in alreadyUsedCells)
                {
                    SetCellState(beaconAddressInfo.Address, beaconAddressInfo.State, beaconAddressInfo.BandType);
                }
            }
        }

        /// <summary>
        /// Applies one state to many addresses, always in the WB2 grid, whichever tabs are showing.
        /// The list must not be null, since it is enumerated without a check.
        /// </summary>
        public void PreSelectCellsIdentical(List<string> addresses, Status state)
        {
            foreach (string address in addresses)
            {
                SetCellState(address, state, BandType.WB2);
            }
        }

        /// <summary>
        /// Removes every TabItem from the TabControl without destroying it. The grids and their
        /// cells stay reachable through the fields, so the shared setters and SetCellState still
        /// reach them and the tabs can be shown again.
        /// </summary>
        public void HideAllTabs()
        {
            m_TabControl.Items.Clear();
        }

        /// <summary>
        /// Removes one band's tab if it is showing. The grid keeps its cells while hidden, and
        /// bands without a case fall to default and change nothing.
        /// </summary>
        public void HideTab(BandType tabToRemove)
        {
            if (IsTabVisible(tabToRemove) == false)
                return;

            switch (tabToRemove)
            {
                case BandType.WB1:
                    m_TabControl.Items.Remove(m_WB1TAB);
                    break;
                case BandType.WB2:
                    m_TabControl.Items.Remove(m_WB2TAB);
                    break;
                case BandType.WB2_Plus:
                    m_TabControl.Items.Remove(m_WB2_PlusTAB);
                    break;
                case BandType.WB2LMF:
                    m_TabControl.Items.Remove(m_WB2_LmfTAB);
                    break;
                case BandType.HPR300_400:
                    m_TabControl.Items.Remove(m_HPR400TAB);
                    break;
                case BandType.QuickSetWB1:
                    m_TabControl.Items.Remove(m_Quickset1TAB);
                    break;
                case BandType.QuickSetWB2:
                    m_TabControl.Items.Remove(m_Quickset2TAB);
                    break;
                case BandType.QuickSetWB2LMF:
                    m_TabControl.Items.Remove(m_Quickset2LmfTAB);
                    break;
                case BandType.AODC:
                    m_TabControl.Items.Remove(m_AODCTAB);
                    break;
                case BandType.SST:
                    m_TabControl.Items.Remove(m_SSTTAB);
                    break;
                case BandType.VLCT:
                    m_TabControl.Items.Remove(m_VLCTTAB);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Inserts every hidden tab whose band passes the HasFlag test, keeping declared order, and
        /// leaves the selected tab unchanged. tabCount counts the tabs already in place as the list
        /// is walked, so it is always the index where the next missing tab belongs. Example: with
        /// WB1 and HPR400 showing, ShowTab(WB2) counts WB1 (1), inserts WB2 at 1 (2), skips WB2+
        /// and WB2 LMF, then counts HPR400, giving WB1, WB2, HPR400.
        /// </summary>
        public void ShowTab(BandType tabs)
        {
            int tabCount = 0;

            foreach (Tuple<BandType, TabItem> bandTypeTabItem in m_BandTypeTabAssociation)
            {
                // Tabs already present are counted but not touched, so calling ShowTab again never
                // adds a tab twice.
                if (IsTabVisible(bandTypeTabItem.Item1))
                {
                    ++tabCount;
                    continue;
                }

                // HasFlag is true when every bit of this band's value is also set in tabs.
                if (tabs.HasFlag(bandTypeTabItem.Item1))
                {
                    // Inserts and then increments, so a run of hidden tabs being shown lands in
                    // order, each right after the one before it.
                    m_TabControl.Items.Insert(tabCount++, bandTypeTabItem.Item2);
                }
            }
        }

        /// <summary>
        /// Shows one band's tab at a position worked out from which earlier tabs are visible, then
        /// selects the leftmost tab.
        /// </summary>
        public void ShowIndividualTab(BandType tabToShow)
        {
            // Returning here also skips the selection reset at the end, so asking for a tab that
            // is already visible leaves the current selection alone.
            if (IsTabVisible(tabToShow) == true)
                return;

            switch (tabToShow)
            {
                case BandType.WB1:
                    m_TabControl.Items.Insert(0, m_WB1TAB);     // Always add WB1 to the start of the tab control
                    break;
                case BandType.WB2:
                    // The index is the number of visible tabs that come before WB2, which here is
                    // just WB1.
                    if (IsTabVisible(BandType.WB1) == true)
                        m_TabControl.Items.Insert(1, m_WB2TAB);
                    else
                        m_TabControl.Items.Insert(0, m_WB2TAB);

                    break;
                case BandType.WB2_Plus:
                    // The index counts visible WB1 and WB2 tabs: 2 when both show, 1 when one
                    // does, 0 when neither does. Each else pairs with the nearest unmatched if,
                    // whatever the indentation suggests.
                    if (IsTabVisible(BandType.WB1) == true)
                        if (IsTabVisible(BandType.WB2) == true)
                            m_TabControl.Items.Insert(2, m_WB2_PlusTAB);
                        else
                            m_TabControl.Items.Insert(1, m_WB2_PlusTAB);
                    else
                        if (IsTabVisible(BandType.WB2) == true)
                        m_TabControl.Items.Insert(1, m_WB2_PlusTAB);
                    else
                        m_TabControl.Items.Insert(0, m_WB2_PlusTAB);

                    break;
                case BandType.HPR300_400:
                case BandType.QuickSetWB1:
                case BandType.QuickSetWB2:
                case BandType.WB2LMF:
                case BandType.QuickSetWB2LMF:
                    // ShowTab inserts the tab after the visible tabs declared before it. Example: with
                    // WB1 and WB2+ showing and the others hidden, HPR400 is inserted at 2.
                    ShowTab(tabToShow);
                    break;
                // AODC, SST and VLCT are always appended at the end, whatever else is showing.
                case BandType.AODC:
                    m_TabControl.Items.Add(m_AODCTAB);
                    break;
                case BandType.SST:
                    m_TabControl.Items.Add(m_SSTTAB);
                    break;
                case BandType.VLCT:
                    m_TabControl.Items.Add(m_VLCTTAB);
                    break;
                default:
                    break;
            }
            // Selects the leftmost tab, not the one just shown. The count check avoids setting an
            // index on an empty control.
            if (m_TabControl.Items.Count > 0)
            m_TabControl.SelectedIndex = 0;
        }

        /// <summary>
        /// A tab counts as visible only when it is in the TabControl's Items, since hiding here
        /// always means removal. Bands without a case report false.
        /// </summary>
        public bool IsTabVisible(BandType tabType)
        {
            bool isVisible = false;

            switch (tabType)
            {
                case BandType.WB1:
                    isVisible = m_TabControl.Items.Contains(m_WB1TAB);
                    break;
                case BandType.WB2:
                    isVisible = m_TabControl.Items.Contains(m_WB2TAB);
                    break;
                case BandType.WB2_Plus:
                    isVisible = m_TabControl.Items.Contains(m_WB2_PlusTAB);
                    break;
                case BandType.WB2LMF:
                    isVisible = m_TabControl.Items.Contains(m_WB2_LmfTAB);
                    break;
                case BandType.HPR300_400:
                    isVisible = m_TabControl.Items.Contains(m_HPR400TAB);
                    break;
                case BandType.QuickSetWB1:
                    isVisible = m_TabControl.Items.Contains(m_Quickset1TAB);
                    break;
                case BandType.QuickSetWB2:
                    isVisible = m_TabControl.Items.Contains(m_Quickset2TAB);
                    break;
                case BandType.QuickSetWB2LMF:
                    isVisible = m_TabControl.Items.Contains(m_Quickset2LmfTAB);
                    break;
                case BandType.AODC:
                    isVisible = m_TabControl.Items.Contains(m_AODCTAB);
                    break;
                case BandType.SST:
                    isVisible = m_TabControl.Items.Contains(m_SSTTAB);
                    break;
                case BandType.VLCT:
                    isVisible = m_TabControl.Items.Contains(m_VLCTTAB);
                    break;
                default:
                    break;
            }

            return isVisible;
        }

        /// <summary>
        /// Maps the selected TabItem back to its band by reference. Returns BandType.None when
        /// nothing is selected, as happens when every tab is hidden.
        /// </summary>
        public BandType GetActiveTabBandType()
        {
            BandType bandType = BandType.None;

            TabItem selectedTabItem = m_TabControl.SelectedItem as TabItem;
            if (selectedTabItem == m_WB1TAB)
            {
                bandType = BandType.WB1;
            }
            else if (selectedTabItem == m_WB2TAB)
            {
                bandType = BandType.WB2;
            }
            else if (selectedTabItem == m_WB2_PlusTAB)
            {
                bandType = BandType.WB2_Plus;
            }
            else if (selectedTabItem == m_WB2_LmfTAB)
            {
                bandType = BandType.WB2LMF;
            }
            else if (selectedTabItem == m_HPR400TAB)
            {
                bandType = BandType.HPR300_400;
            }
            else if (selectedTabItem == m_Quickset1TAB)
            {
                bandType = BandType.QuickSetWB1;
            }
            else if (selectedTabItem == m_Quickset2TAB)
            {
                bandType = BandType.QuickSetWB2;
            }
            else if (selectedTabItem == m_Quickset2LmfTAB)
            {
                bandType = BandType.QuickSetWB2LMF;
            }
            else if (selectedTabItem == m_AODCTAB)
            {
                bandType = BandType.AODC;
            }
            else if (selectedTabItem == m_SSTTAB)
            {
                bandType = BandType.SST;
            }
            else if (selectedTabItem == m_VLCTTAB)
            {
                bandType = BandType.VLCT;
            }

            return bandType;
        }

        /// <summary>
        /// Resets the cells in all eleven grids, hidden tabs included, since it reaches them
        /// through the fields.
        /// </summary>
        public void ClearAllCellsToUnused()
        {
            m_WpfFastAddressForQuickTrackAODC.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackSST.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackQuicksetWB1.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackQuicksetWB2.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackQuicksetWB2LMF.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackWB2LMF.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackWB2_Plus.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackWB2.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackWB1.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackHPR400.ClearAllCellsToUnused();
            m_WpfFastAddressForQuickTrackVLCT.ClearAllCellsToUnused();
        }

        /// <summary>
        /// Clears the selection in every grid but neither touches SelectedCells nor raises any
        /// event; m_ClearButton_Click adds the notification.
        /// </summary>
        public void ClearSelectedCells()
        {
            m_WpfFastAddressForQuickTrackAODC.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackSST.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackQuicksetWB1.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackQuicksetWB2.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackQuicksetWB2LMF.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackWB2LMF.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackWB2_Plus.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackWB2.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackWB1.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackHPR400.ClearSelectedCells();
            m_WpfFastAddressForQuickTrackVLCT.ClearSelectedCells();
        }

        /// <summary>
        /// Routes the change to the one grid for bandtype. The checks are independent ifs and at
        /// most one can match. A band with no grid updates nothing, but the TabControl is still
        /// invalidated.
        /// </summary>
        public void SetCellState(string address, Status state, BandType bandtype)
        {
            if (bandtype == BandType.AODC)
                m_WpfFastAddressForQuickTrackAODC.SetCellState(address, state);
            if (bandtype == BandType.SST)
                m_WpfFastAddressForQuickTrackSST.SetCellState(address, state);
            if (bandtype == BandType.QuickSetWB1)
                m_WpfFastAddressForQuickTrackQuicksetWB1.SetCellState(address, state);
            if (bandtype == BandType.QuickSetWB2)
                m_WpfFastAddressForQuickTrackQuicksetWB2.SetCellState(address, state);
            if (bandtype == BandType.QuickSetWB2LMF)
                m_WpfFastAddressForQuickTrackQuicksetWB2LMF.SetCellState(address, state);
            if (bandtype == BandType.HPR300_400)
                m_WpfFastAddressForQuickTrackHPR400.SetCellState(address, state);
            if (bandtype == BandType.WB2LMF)
                m_WpfFastAddressForQuickTrackWB2LMF.SetCellState(address, state);
            if (bandtype == BandType.WB2_Plus)
                m_WpfFastAddressForQuickTrackWB2_Plus.SetCellState(address, state);
            if (bandtype == BandType.WB2)
                m_WpfFastAddressForQuickTrackWB2.SetCellState(address, state);
            if (bandtype == BandType.WB1)
                m_WpfFastAddressForQuickTrackWB1.SetCellState(address, state);
            if (bandtype == BandType.VLCT)
                m_WpfFastAddressForQuickTrackVLCT.SetCellState(address, state);

            m_TabControl.InvalidateVisual();
        }

        /// <summary>
        /// Stores the reporting grid's final selection and raises it again, so subscribers see this
        /// control, not the grid, as sender.
        /// </summary>
        private void FinalSelectionMadeEventHandler(object sender, List<AddressCell> selection)
        {
            m_SelectedCells = selection;
            if (SelectionMadeEvent != null)
            {
                SelectionMadeEvent(this, m_SelectedCells);
            }
        }

        /// <summary>
        /// Works the same way as the final-selection handler but for ordinary changes, raised again
        /// as SelectionClickEvent. The SelectedCells it passes is the list stored on the line
        /// before.
        /// </summary>
        private void SelectionChangedEventHandler(object sender, List<AddressCell> selection)
        {
            m_SelectedCells = selection;
            if (SelectionClickEvent != null)
            {
                SelectionClickEvent(this, SelectedCells);
            }
        }

        /// <summary>
        /// Builds a new list joining the current selection of every grid in declared tab order,
        /// hidden tabs included. Unlike SelectedCells, it is not limited to the last grid that
        /// reported. Each grid's SelectedCells must be non-null, since AddRange throws on null.
        /// </summary>
        public List<AddressCell> GetAllSelectedCells()
        {
            var allSelectedCells = new List<AddressCell>();
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackWB1.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackWB2.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackWB2_Plus.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackWB2LMF.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackHPR400.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackQuicksetWB1.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackQuicksetWB2.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackQuicksetWB2LMF.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackAODC.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackSST.SelectedCells);
            allSelectedCells.AddRange(m_WpfFastAddressForQuickTrackVLCT.SelectedCells);
            return allSelectedCells;
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the Beacon cell group as the initial focus to ensure arrow controls work
            m_WpfFastAddressForQuickTrackWB1.Focus();
            // Keyboard.Focus runs last and directs keyboard input to this control; the later of
            // the two calls decides which element holds keyboard focus.
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Replaces the visible tabs with exactly the bands the beacon type supports, then selects
        /// WB2 if present, otherwise the first tab. Example: "WSM" when none of its ProductSettings
        /// checks hold yields only the Quickset WB1 tab. An unknown name yields an empty list and
        /// no tabs.
        /// </summary>
        public void ShowTabsForBeaconType(string beaconTypeName)
        {
            List<BandType> bands = GetFrequencyBandsFromBeaconType(beaconTypeName);
            // Hiding first makes ShowTab's indexes start from zero, so the new tabs take positions
            // 0, 1, 2 and on in declared order, whatever order the band list has.
            HideAllTabs();
            foreach (BandType band in bands)
            {
                ShowTab(band);
            }
            // Tested on the band list rather than on visibility; with every tab hidden first, the
            // two agree.
            if (bands.Contains(BandType.WB2) == true)
            {
                m_TabControl.SelectedItem = m_WB2TAB;
            }
            else
            {
                m_TabControl.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selects a band's tab by setting SelectedItem, and bands without a case, including None,
        /// fall back to the WB1 tab. It does not insert the tab; ShowTab or ShowIndividualTab must
        /// have made it visible.
        /// </summary>
        public void SelectTab(BandType bandType)
        {
            TabItem tabToSelect = m_WB1TAB;

            switch (bandType)
            {
                case BandType.WB1:
                    tabToSelect = m_WB1TAB;
                    break;
                case BandType.WB2:
                    tabToSelect = m_WB2TAB;
                    break;
                case BandType.WB2_Plus:
                    tabToSelect = m_WB2_PlusTAB;
                    break;
                case BandType.WB2LMF:
                    tabToSelect = m_WB2_LmfTAB;
                    break;
                case BandType.HPR300_400:
                    tabToSelect = m_HPR400TAB;
                    break;
                case BandType.QuickSetWB1:
                    tabToSelect = m_Quickset1TAB;
                    break;
                case BandType.QuickSetWB2:
                    tabToSelect = m_Quickset2TAB;
                    break;
                case BandType.QuickSetWB2LMF:
                    tabToSelect = m_Quickset2LmfTAB;
                    break;
                case BandType.AODC:
                    tabToSelect = m_AODCTAB;
                    break;
                case BandType.SST:
                    tabToSelect = m_SSTTAB;
                    break;
                case BandType.VLCT:
                    tabToSelect = m_VLCTTAB;
                    break;
                default:
                    break;
            }
            m_TabControl.SelectedItem = tabToSelect;
        }

        /// <summary>
        /// Static lookup from beacon type name to the bands it can use, matched exactly and
        /// case-sensitively against the literal names below. Unknown names and null reach default
        /// and give an empty list.
        /// </summary>
        public static List<BandType> GetFrequencyBandsFromBeaconType(string typeName)
        {
            List<BandType> frequencyBands = new List<BandType>();

            switch (typeName)
            {
                case ("Compatt 6"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("Compatt 5"):
                    frequencyBands.AddRange(new[] { BandType.WB1 });
                    break;
                case ("DPT 6G"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("DPTi 6G"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("DPT"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.QuickSetWB1 });
                    break;
                case ("DPTi"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.QuickSetWB1 });
                    break;
                case ("WMT"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("WSM 6"):
                    // For WSM 6 the band set depends on the running product. When either
                    // ProductSettings check holds, WB1 and WB2 are offered alongside both Quickset
                    // bands; otherwise only the two Quickset bands are offered.
                    if (ProductSettings.IsRanger2Pro() || ProductSettings.IsMarksman())
                        frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.QuickSetWB1, BandType.QuickSetWB2 });
                    else
                        frequencyBands.AddRange(new[] { BandType.QuickSetWB1, BandType.QuickSetWB2 });
                    break;
                case ("WSM 6+"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("WSM"):
                    // Likewise for WSM, three ProductSettings checks decide whether WB1 is offered
                    // in addition to Quickset WB1.
                    if (ProductSettings.IsRanger2Pro() || ProductSettings.IsRanger2Survey() || ProductSettings.IsMarksman())
                        frequencyBands.AddRange(new[] { BandType.WB1, BandType.QuickSetWB1 });
                    else
                        frequencyBands.AddRange(new[] { BandType.QuickSetWB1 });
                        break;
                case ("GyroCompatt 6"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("GyroCompatt 5"):
                    frequencyBands.AddRange(new[] { BandType.WB1 });
                    break;
                case ("RovNav 6"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("NanoResponder"):
                    frequencyBands.AddRange(new[] { BandType.QuickSetWB1 });
                    break;
                case ("AvTrak 6"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                case ("AvTrak 2"):
                    frequencyBands.AddRange(new[] { BandType.WB1 });
                    break;
                case ("HPR"):
                    frequencyBands.AddRange(new[] { BandType.HPR300_400 });
                    break;
                case ("PGT"):
                    frequencyBands.AddRange(new[] { BandType.HPR300_400 });
                    break;
                case ("AODC"):
                    frequencyBands.AddRange(new[] { BandType.AODC });
                    break;
                case ("SST"):
                    frequencyBands.AddRange(new[] { BandType.SST });
                    break;
                case ("PVT"):
                    frequencyBands.AddRange(new[] { BandType.WB1, BandType.WB2, BandType.WB2_Plus });
                    break;
                // OBC and LRT share one case, and both map to the VLCT band alone.
                case ("OBC"):
                case ("LRT"):
                    frequencyBands.AddRange(new[] { BandType.VLCT });
                    break;
                default:
                    break;
            }

            return frequencyBands;
        }

        /// <summary>
        /// Clears every grid's selection, then raises SelectionMadeEvent with the list last stored
        /// in SelectedCells, which this method does not replace.
        /// </summary>
        private void m_ClearButton_Click(object sender, EventArgs e)
        {
            ClearSelectedCells();

            if (SelectionMadeEvent != null)
            {
                SelectionMadeEvent(this, SelectedCells);
            }
        }
    }
}
