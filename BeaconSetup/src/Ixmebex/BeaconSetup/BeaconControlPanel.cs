/*
 * Finds, updates, adds, renames and removes per-category tables across seven beacon tabs. Each tab
 * is a ScrollingTreeView whose top-level CustomTreeViewItems carry a Label header, with the
 * category ID in Tag and the name in Content, and one child TreeViewItem whose Grid header holds a
 * single WpfTable. Cell updates run from SetCell through GetCell and GetWpfTables(tab) to
 * GetTreeView, searching that tab's tables in tree order. Creation and removal share that layout
 * and the same handler list for Subscribe and UnSubscribe. Expanding or collapsing a category is
 * copied to the other tabs by matching header names, and two image clicks drive a four-state panel
 * collapse and expand that a timer carries out.
 */
#region Using directives

using Ixmebex;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.Filters;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Scheduler;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

#endregion //Using directives

namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel : UserControl
    {
        #region Public Methods

        /// <summary>
        /// Sets the image, the data and the swatch of one cell in three steps that share
        /// requiredModification. The swatch is reset to Transparent, so a color set earlier by the
        /// Color overload does not stay under the new content. If no table on the tab holds the row
        /// and column, nothing changes, and any exception is logged rather than passed to the
        /// caller.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, BitmapImage image, object data, ModificationState requiredModification, string toolTipText = null)
        {
            try
            {
                // GetCell catches its own errors and returns null, so this null check is the only
                // not-found path here.
                DataCellState cell = GetCell(tabType, id, columnIdentifier);
                if (cell != null)
                {
                    cell.SetBitmapImage(image, BitmapField.Left, requiredModification, toolTipText);
                    cell.SetData(data, requiredModification, toolTipText);
                    cell.SetSwatchColor(Colors.Transparent, requiredModification);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Changes only the swatch and leaves the image, data and tooltip as they are. An unknown
        /// row or column makes this call do nothing.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, Color sw, ModificationState requiredModification)
        {
            try
            {
                DataCellState cell = GetCell(tabType, id, columnIdentifier);
                if (cell != null)
                {
                    cell.SetSwatchColor(sw, requiredModification);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Sets only the checked state. As with the other overloads, a missing cell is ignored and
        /// exceptions are logged.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, bool bChecked, ModificationState requiredModification)
        {
            try
            {
                DataCellState cell = GetCell(tabType, id, columnIdentifier);
                if (cell != null)
                {
                    cell.SetChecked(bChecked, requiredModification);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Searches the tables of one tab in tree order and returns the first cell whose row id and
        /// column identifier match, so if two tables on the tab held the same id, the one earlier
        /// in the tree wins. Returns null when no table matches, when the tab has no tables, or
        /// when the search throws.
        /// </summary>
        public DataCellState GetCell(BeaconTab tabType, long id, string columnIdentifier)
        {
            DataCellState foundDataState = null;
            try
            {
                List<WpfTable> tableList = GetWpfTables(tabType);

                for (int i = 0; i < tableList.Count; i++)
                {
                    DataCellState foundCell = tableList[i].GetCell(id, columnIdentifier);
                    if (foundCell != null)
                    {
                        foundDataState = foundCell;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return foundDataState;
        }
        /// <summary>
        /// Collects tables from every tab in the tab control, in tab order and then tree order,
        /// rather than from a single BeaconTab. Tabs whose content is not a ScrollingTreeView add
        /// nothing. If an item in the tab control is not a TabItem, the cast throws, the error is
        /// logged and the tables gathered up to that point are returned.
        /// </summary>
        public List<WpfTable> GetWpfTables()
        {
            List<WpfTable> wpfTable = new List<WpfTable>();
            try
            {
                foreach (object tabObj in m_TabControl.Items)
                {
                    TabItem tab = (TabItem)tabObj;
                    ScrollingTreeView scrollingTreeView = tab.Content as ScrollingTreeView;
                    if (scrollingTreeView != null)
                    {
                        TreeView treeView = scrollingTreeView.TreeView;
                        wpfTable.AddRange(WpfTableHelper.GetTablesInTree(treeView));
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return wpfTable;
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Maps each BeaconTab to the TreeView inside its named ScrollingTreeView field. A value
        /// not listed in the switch returns null, and callers that use the result directly then
        /// throw into their own catch blocks.
        /// </summary>
        private TreeView GetTreeView(BeaconTab tabType)
        {
            TreeView returnValue = null;
            try
            {
                switch (tabType)
                {
                    case BeaconTab.Main:
                        returnValue = m_ScrollingTreeViewMain.TreeView;
                        break;
                    case BeaconTab.Tracking:
                        returnValue = m_ScrollingTreeViewTracking.TreeView;
                        break;
                    case BeaconTab.Advanced:
                        returnValue = m_ScrollingTreeViewAdvanced.TreeView;
                        break;
                    case BeaconTab.SensorsConfig:
                        returnValue = m_ScrollingTreeViewSensorsConfig.TreeView;
                        break;
                    case BeaconTab.HardwareStatus:
                        returnValue = m_ScrollingTreeViewHardwareStatus.TreeView;
                        break;
                    case BeaconTab.AdditionalStatus:
                        returnValue = m_ScrollingTreeViewAdditionalStatus.TreeView;
                        break;
                    case BeaconTab.SensorData:
                        returnValue = m_ScrollingTreeViewSensorData.TreeView;
                        break;                    
                }
            }
            catch(Exception e)
            {
                WindowsEvent.Log(e);
            }
            return returnValue;
        }
        /// <summary>
        /// Gives the header definition resource name for a tab, which CreateBeaconTableTreeItem
        /// joins into the pack URI of a new table; for example, Main gives
        /// MainHeaderDefinition.xml. A value not listed returns string.Empty.
        /// </summary>
        private string GetXMLTableFileName(BeaconTab tabType)
        {
            string tableDefinitionFile = string.Empty;
            try
            {
                switch (tabType)
                {
                    case BeaconTab.Main:
                        tableDefinitionFile = "MainHeaderDefinition.xml";
                        break;
                    case BeaconTab.Tracking:
                        tableDefinitionFile = "TrackingHeaderDefinition.xml";
                        break;
                    case BeaconTab.Advanced:
                        tableDefinitionFile = "AdvancedHeaderDefinition.xml";
                        break;
                    case BeaconTab.SensorsConfig:
                        tableDefinitionFile = "SensorsConfigHeaderDefinition.xml";
                        break;
                    case BeaconTab.HardwareStatus:
                        tableDefinitionFile = "HardwareStatusHeaderDefinition.xml";
                        break;
                    case BeaconTab.AdditionalStatus:
                        tableDefinitionFile = "AdditionalStatusHeaderDefinition.xml";
                        break;
                    case BeaconTab.SensorData:
                        tableDefinitionFile = "SensorDataHeaderDefinition.xml";
                        break;                    
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);                
            }
            return tableDefinitionFile;
        }
        /// <summary>
        /// Unlike the private GetWpfTables(BeaconTab), this has no catch, so an unmapped tab or a
        /// helper failure reaches the caller.
        /// </summary>
        public List<WpfTable> GetTablesInTree(BeaconTab tab)
        {
            return WpfTableHelper.GetTablesInTree(GetTreeView(tab));
        }
        /// <summary>
        /// Consults only the Main tab, so the answer reflects Main alone. It matches by the ID in
        /// the header Label's Tag, not by name, so a renamed category is still found. Every
        /// top-level item must be a CustomTreeViewItem with a Label header; otherwise a cast or
        /// member access throws, the error is logged and false is returned.
        /// </summary>
        private bool CategoryExists(NameIDPair category)
        {
            bool returnValue = false;
            try
            {
                foreach (var item in GetTreeView(BeaconTab.Main).Items)
                {
                    CustomTreeViewItem treeItem = item as CustomTreeViewItem;
                    Label label = (Label)((HeaderedItemsControl)treeItem).Header;
                    // Unboxing succeeds only if the Tag holds a boxed long, as set from
                    // category.ID when the item is created.
                    long id = (long)label.Tag;
                    if (id == category.ID)
                    {
                        returnValue = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return returnValue;
        }
        /// <summary>
        /// Collapses the first Main tab item whose Tag ID equals
        /// ReferenceFrameData.UICategoryQuickTrack. Only the Main tab item is changed here, and
        /// setting IsExpanded to false raises that item's Collapsed routed event if it was
        /// expanded.
        /// </summary>
        private void CollapseQuickTrackCategory()
        {
            try
            {
                foreach (var item in GetTreeView(BeaconTab.Main).Items)
                {
                    CustomTreeViewItem treeItem = item as CustomTreeViewItem;
                    Label label = (Label)((HeaderedItemsControl)treeItem).Header;
                    long id = (long)label.Tag;
                    if (id == ReferenceFrameData.UICategoryQuickTrack)
                    {
                        treeItem.IsExpanded = false;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Finds one category's table on one tab by walking the layout CreateBeaconTableTreeItem
        /// builds: the category item by Tag ID, then its first child TreeViewItem, then that
        /// child's Grid header, then the Grid's first child. Items with no children are skipped,
        /// and if a matching item's first child is not a WpfTable, the search goes on to later
        /// items. Returns null when nothing fits or when the walk throws.
        /// </summary>
        private WpfTable GetSpecificWpfTable(BeaconTab tabType, NameIDPair category)
        {
            WpfTable returnValue = null;
            try
            {
                foreach (var item in GetTreeView(tabType).Items)
                {
                    CustomTreeViewItem treeItem = item as CustomTreeViewItem;
                    Label label = (Label)((HeaderedItemsControl)treeItem).Header;
                    long id = (long)label.Tag;
                    if (id == category.ID && treeItem.Items.Count > 0)
                    {
                        TreeViewItem tvi = treeItem.Items[0] as TreeViewItem;
                        if (tvi != null && tvi.Header != null)
                        {
                            Grid grid = tvi.Header as Grid;
                            if (grid != null)
                            {
                                // Children[0] throws on an empty Grid; the exception is logged and
                                // null is returned.
                                returnValue = grid.Children[0] as WpfTable;
                                if (returnValue != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return returnValue;
        }
        /// <summary>
        /// Wraps the helper so that a failure is logged and the caller gets the empty list created
        /// above instead of an exception.
        /// </summary>
        private List<WpfTable> GetWpfTables(BeaconTab tabType)
        {
            List<WpfTable> foundTables = new List<WpfTable>();
            try
            {
                foundTables = WpfTableHelper.GetTablesInTree(GetTreeView(tabType));
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return foundTables;
        }
        /// <summary>
        /// Rereads the user-defined categories from m_ReferenceFrameManager and rewrites each one's
        /// header on all seven tabs. A category with no tree item on a tab is passed over there. No
        /// items are created or removed, so a new or deleted category needs
        /// CreateBeaconTableTreeItem or RemoveBeaconTableTreeItem.
        /// </summary>
        private void UpdateAllUserDefinedCategoryNames()
        {
            List<NameIDPair> categories = UICategoryHelper.GetUserDefinedCategoryNameUIDList(m_ReferenceFrameManager);
            foreach (NameIDPair category in categories)
            {
                UpdateAllTableTreeItemHeader(category);
            }
        }
        /// <summary>
        /// All seven tabs are updated together because expand and collapse mirroring matches items
        /// by header text. A tab left with the old name would stop following the others for that
        /// category.
        /// </summary>
        private void UpdateAllTableTreeItemHeader(NameIDPair category)
        {            
            UpdateTableTreeItemHeader(BeaconTab.Main, category);
            UpdateTableTreeItemHeader(BeaconTab.Tracking, category);
            UpdateTableTreeItemHeader(BeaconTab.HardwareStatus, category);
            UpdateTableTreeItemHeader(BeaconTab.Advanced, category);
            UpdateTableTreeItemHeader(BeaconTab.SensorsConfig, category);
            UpdateTableTreeItemHeader(BeaconTab.AdditionalStatus, category);
            UpdateTableTreeItemHeader(BeaconTab.SensorData, category);
        }

        /// <summary>
        /// Renames the first top-level item on the tab whose Tag ID matches, setting both the
        /// visible Label text and the SortField. The Mobile category gets the fixed key "! Mobile"
        /// instead of its name, the same rule used at creation, so created and renamed items get
        /// the same key. Under an ordinal comparison the leading ! orders ahead of names that begin
        /// with a letter or a digit.
        /// </summary>
        private void UpdateTableTreeItemHeader(BeaconTab beaconTab, NameIDPair category)
        {
            try
            {
                string xmlFileName = GetXMLTableFileName(beaconTab);
                foreach (var item in GetTreeView(beaconTab).Items)
                {
                    CustomTreeViewItem treeItem = item as CustomTreeViewItem;
                    Label label = (Label)((HeaderedItemsControl)treeItem).Header;
                    long id = (long)label.Tag;
                    if (id == category.ID)
                    {
                        label.Content = category.Name;
                        if (category.Name == MobileCategory.Name)
                        {
                            treeItem.SortField = "! Mobile";
                        }
                        else
                        {
                            treeItem.SortField = category.Name;
                        }
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Create a Beacon table within the TreeView structure which are configurable by the users
        /// </summary>
        private void CreateBeaconTableTreeItem(BeaconTab beaconTab, NameIDPair category)
        {
            // Builds one category item on the given tab: a CustomTreeViewItem whose Label header
            // stores the category ID in Tag and the name in Content, holding one child
            // TreeViewItem whose Grid header holds a new WpfTable. The lookup, rename and remove
            // methods read back the Tag and the Grid.Children[0] position, so a change to this
            // layout must be matched in them. Nothing here checks for an existing item with the
            // same ID, so calling it twice for one category adds two items.
            try
            {
                string xmlFileName = GetXMLTableFileName(beaconTab);
                // An unmapped tab yields a null tree; the Add below then throws before anything is
                // attached, and the error is logged.
                TreeView treeView = GetTreeView(beaconTab);
                
                CustomTreeViewItem categoryTableTreeItem = new CustomTreeViewItem();
                categoryTableTreeItem.Foreground = Brushes.SteelBlue;
                if (category.Name == MobileCategory.Name)
                {
                    categoryTableTreeItem.SortField = "! Mobile";
                }
                else
                {
                    categoryTableTreeItem.SortField = category.Name;
                }

                //Setup up the TreeViewItem header
                Label header = new Label();
                // The ID goes in Tag so that lookups match by ID, which does not change on rename.
                // Content holds the name that is shown and that the expand and collapse mirroring
                // matches on.
                header.Tag = category.ID;
                header.Content = category.Name;
                header.Foreground = Brushes.SteelBlue;
                categoryTableTreeItem.Header = header;
                // The category item joins the tree before its child is built; the Items.Refresh at
                // the end makes the tree re-read its collection once the item is complete.
                treeView.Items.Add(categoryTableTreeItem);

                //Set up the TreeViewItem child which will hold the table.
                TreeViewItem childItem = new TreeViewItem();
                childItem.Foreground = Brushes.SteelBlue;
                WpfTable table = new WpfTable();
                // The name combines the tab and the category; for example, the Main tab and
                // category "Alpha" give "tableMain_" followed by the result of
                // GetSafeName("Alpha"). WPF rejects a Name that is not a valid
                // identifier, so the raw category text is not used directly.
                table.Name = "table" + beaconTab.ToString() + "_" + GetSafeName(category.Name);
                table.Category = category;
                // TabID stores the enum as an int so that RemoveBeaconTableTreeItem(WpfTable) can
                // cast it back and find the tab that holds the table.
                table.TabID = (int)beaconTab;
                // The pack URI points at the definition file in the BeaconSetup assembly's Tables
                // folder. For Main it ends in Tables/MainHeaderDefinition.xml.
                table.HeaderUri = "pack://application:,,,/BeaconSetup;component/Tables/" + xmlFileName;
                table.SnapsToDevicePixels = true;
                // This handler list must match the UnSubscribe call in RemoveBeaconTableTreeItem
                // exactly, or removing a table leaves some of the panel's handlers attached to it.
                table.Subscribe(IsStateDependentReadOnlyHandler, IsUILockedHandler, SelectorComboBoxEnumerationHandler,
                GeneralComboBoxEnumerationHandler, GeneralMenuEnumerationHandler, CustomSelectionHandler,
                ColumnSortChangedHandler, DataRowStateSelectionChangedHandler, CellStateChangedHandler,
                NumericBoxChangedHandler, DegreesMinutesSecondsBoxChangedHandler, 
                TextBoxChangedHandler, ButtonPressedHandler);

                Grid grid = new Grid();
                // The negative left margin shifts the table 15 device-independent units to the
                // left inside the child item.
                grid.Margin = new Thickness(-15,0,0,0);
                grid.Children.Add(table);
                childItem.Header = grid;
                // sort the equipment by address
                table.SortOnField("Address");
                categoryTableTreeItem.Items.Add(childItem);
                // The QuickTrack category starts collapsed and every other category starts
                // expanded; CollapseQuickTrackCategory applies the same collapsed state to an
                // existing Main tab item.
                if (category.ID == ReferenceFrameData.UICategoryQuickTrack)
                {
                    categoryTableTreeItem.IsExpanded = false;
                }
                else
                {
                    categoryTableTreeItem.IsExpanded = true;
                }

                treeView.Items.Refresh();
            }
            catch(Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
        {
        }

        /// <summary>
        /// Remove the table from the tree.
        /// </summary>
        private void RemoveBeaconTableTreeItem(WpfTable table)
        {
            // Removes a table's category item from the tab recorded in its TabID, using the
            // Category set when the table was created, so the caller need not know which tree
            // holds it.
            try
            {
                RemoveBeaconTableTreeItem((BeaconTab)table.TabID, table.Category);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Removes the first top-level item on the tab whose Tag ID matches, after detaching the
        /// panel's handlers from its table. Other tabs are untouched, so removing a category from
        /// every tab takes one call per tab. Items whose header Label has null Content are skipped
        /// even when their Tag matches.
        /// </summary>
        private void RemoveBeaconTableTreeItem(BeaconTab tabType, NameIDPair category)
        {
            try
            {
                TreeView treeView = this.GetTreeView(tabType);
                for (int i = 0; i < treeView.Items.Count; i++)
                {
                    CustomTreeViewItem treeItem = treeView.Items[i] as CustomTreeViewItem;
                    if (treeItem.Header != null)
                    {
                        Label label = treeItem.Header as Label;
                        if (label != null && label.Content != null)
                        {
                            string treeItemCategoryName = label.Content as string;
                            long treeItemCategoryId = (long)label.Tag;
                            if(treeItemCategoryId == category.ID)
                            {
                                // Item 0 is the child built at creation. If the category item has
                                // no children, this throws, the error is logged and nothing is
                                // removed.
                                Grid grid = ((TreeViewItem)treeItem.Items[0]).Header as Grid;
                                if (grid != null)
                                {                                   
                                    WpfTable wpfTable = grid.Children[0] as WpfTable;
                                    if (wpfTable != null)
                                    {
                                        // Unsubscribing before the item leaves the tree drops the
                                        // table's references to this panel's handlers. The list
                                        // matches the Subscribe call in CreateBeaconTableTreeItem.
                                        wpfTable.UnSubscribe(IsStateDependentReadOnlyHandler, IsUILockedHandler, SelectorComboBoxEnumerationHandler,
                                       GeneralComboBoxEnumerationHandler, GeneralMenuEnumerationHandler, CustomSelectionHandler,
                                       ColumnSortChangedHandler, DataRowStateSelectionChangedHandler, CellStateChangedHandler,
                                       NumericBoxChangedHandler, DegreesMinutesSecondsBoxChangedHandler, 
                                       TextBoxChangedHandler, ButtonPressedHandler);
                                    }
                                }
                                // Removing from Items inside an index loop is harmless here
                                // because the loop breaks right after.
                                this.GetTreeView(tabType).Items.Remove(treeItem);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Handles expand or collapse of a category on the Main tab and gives the item with the
        /// same header text on the six other tabs the same state. The header is read from
        /// OriginalSource, the item that actually changed, not from the sender, and the Label
        /// header is a ContentControl whose Content is the category name. Matching is by name, so
        /// when two categories share a name, each other tab changes only its first match.
        /// </summary>
        private void MainTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                // Setting an item to the state it already has raises no Expanded or Collapsed
                // event, so a mirrored change that returns to an item already in that state goes
                // no further.
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewTracking, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewHardwareStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdvanced, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorsConfig, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdditionalStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorData, categoryName, targetTreeViewItem.IsExpanded);
                // Marking the event handled keeps this bubbling Expanded or Collapsed event from
                // reaching the handlers of ancestor elements.
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Applies the same mirroring as the Main handler, starting from the Advanced tab and
        /// updating the six other tabs.
        /// </summary>
        private void AdvancedTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewMain, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewTracking, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewHardwareStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorsConfig, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdditionalStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorData, categoryName, targetTreeViewItem.IsExpanded);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Applies the same mirroring, starting from the Hardware Status tab and updating the six
        /// other tabs.
        /// </summary>
        private void HardwareStatusTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewMain, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewTracking, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdvanced, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorsConfig, categoryName, targetTreeViewItem.IsExpanded);                
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdditionalStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorData, categoryName, targetTreeViewItem.IsExpanded);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Applies the same mirroring, starting from the Tracking tab and updating the six other
        /// tabs.
        /// </summary>
        private void TrackingTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewMain, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewHardwareStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdvanced, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorsConfig, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdditionalStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorData, categoryName, targetTreeViewItem.IsExpanded);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Applies the same mirroring, starting from the Sensors Config tab and updating the six
        /// other tabs.
        /// </summary>
        private void SensorsConfigTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewMain, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewTracking, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewHardwareStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdvanced, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdditionalStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorData, categoryName, targetTreeViewItem.IsExpanded);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Applies the same mirroring, starting from the Additional Status tab and updating the six
        /// other tabs.
        /// </summary>
        private void AdditionalStatusTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewMain, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewTracking, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewHardwareStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdvanced, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorsConfig, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorData, categoryName, targetTreeViewItem.IsExpanded);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Applies the same mirroring, starting from the Sensor Data tab and updating the six other
        /// tabs.
        /// </summary>
        private void SensorDataTreeViewItemExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                ContentControl contentControl = ((HeaderedItemsControl)e.OriginalSource).Header as ContentControl;
                TreeViewItem targetTreeViewItem = e.OriginalSource as TreeViewItem;
                string categoryName = contentControl.Content as string;
                bool bIsExpanded = targetTreeViewItem.IsExpanded;

                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewMain, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewTracking, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewHardwareStatus, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdvanced, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewSensorsConfig, categoryName, targetTreeViewItem.IsExpanded);
                SetTreeViewItemExpandedCollapsed(m_ScrollingTreeViewAdditionalStatus, categoryName, targetTreeViewItem.IsExpanded);
                e.Handled = true;
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Sets IsExpanded on the first top-level item of the given tree whose header Content
        /// equals the name, using the ordinal, case-sensitive string equality. Items with a header
        /// that is not a ContentControl, or with null Content, are left alone. If a top-level item
        /// is not a HeaderedItemsControl, the foreach cast throws and the error is logged, leaving
        /// the rest of the tree unchanged.
        /// </summary>
        private void SetTreeViewItemExpandedCollapsed(ScrollingTreeView scrollingTree, string matchingNodeName, bool bIsExpanded)
        {
            try
            {
                foreach (HeaderedItemsControl treeViewItem in scrollingTree.TreeView.Items)
                {
                    if (treeViewItem != null && treeViewItem.Header != null)
                    {
                        ContentControl contentControl = treeViewItem.Header as ContentControl;
                        if (contentControl != null)
                        {
                            if (contentControl.Content != null && (contentControl.Content as string) == matchingNodeName)
                            {
                                TreeViewItem matchingTreeItem = treeViewItem as TreeViewItem;
                                if (matchingTreeItem != null)
                                {
                                    matchingTreeItem.IsExpanded = bIsExpanded;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Starts collapsing the panel only from the Expanded state, by switching to Collapsing and
        /// starting m_ExpandCollapseTimer. Clicks while Collapsed or during a transition are
        /// ignored, so a transition already under way is not started again. Unlike the expand path,
        /// this handler leaves the image visibility as it is.
        /// </summary>
        private void m_CollapseImage_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                switch (m_ExpandCollapseState)
                {
                    case ExpandCollapseState.Expanded:
                        m_ExpandCollapseState = ExpandCollapseState.Collapsing;
                        m_ExpandCollapseTimer.Start();
                        break;
                    case ExpandCollapseState.Collapsed:
                        break;
                    case ExpandCollapseState.Expanding:
                    case ExpandCollapseState.Collapsing:
                        break;                    
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }
        /// <summary>
        /// Starts expanding only from Collapsed: the state becomes Expanding, the timer starts, and
        /// the collapse image replaces the expand image at once. Any other state ignores the click,
        /// so while the panel is Expanding, clicks on the newly shown collapse image also do
        /// nothing until the state reaches Expanded.
        /// </summary>
        private void m_ExpandImage_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                switch (m_ExpandCollapseState)
                {
                    case ExpandCollapseState.Expanded:
                        break;
                    case ExpandCollapseState.Collapsed:
                        m_ExpandCollapseState = ExpandCollapseState.Expanding;
                        m_ExpandCollapseTimer.Start();
                        m_CollapseImage.Visibility = Visibility.Visible;
                        m_ExpandImage.Visibility = Visibility.Collapsed;
                        break;
                    case ExpandCollapseState.Expanding:
                    case ExpandCollapseState.Collapsing:
                        break;
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        #endregion //Private Methods
    }
}
