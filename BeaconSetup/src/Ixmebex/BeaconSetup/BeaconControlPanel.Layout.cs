/*
 * Builds the panel's whole layout in code. A two-column grid holds, in its wide left column, a tab
 * control with seven scrolling tree views and a terminology button. Its auto-sized right column
 * holds a side bar of buttons stacked in three group boxes. InitializeComponent runs once only,
 * because _contentLoaded is checked. CreateTab and CreateButton each make a control, attach it to
 * its parent and return it to be kept in a field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Devices;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// The main user control for the Beacon Setup tool.
    /// </summary>
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Builds the panel's layout and hooks up its event handlers.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            Loaded += UserControl_Loaded;

            m_TopLevelGrid = new Grid();
            m_TopLevelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            m_TopLevelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Content = m_TopLevelGrid;

            m_TabControl = new TabControl();
            m_TabControl.SelectionChanged += m_TabControl_SelectionChanged;
            Grid.SetColumn(m_TabControl, 0);
            m_TopLevelGrid.Children.Add(m_TabControl);

            m_ScrollingTreeViewMain = new ScrollingTreeView();
            m_MainTab = CreateTab(m_ScrollingTreeViewMain);

            m_ScrollingTreeViewTracking = new ScrollingTreeView();
            m_TrackingTab = CreateTab(m_ScrollingTreeViewTracking);

            m_ScrollingTreeViewAdvanced = new ScrollingTreeView();
            m_AdvancedTab = CreateTab(m_ScrollingTreeViewAdvanced);

            m_ScrollingTreeViewSensorsConfig = new ScrollingTreeView();
            m_SensorsConfigTab = CreateTab(m_ScrollingTreeViewSensorsConfig);

            m_ScrollingTreeViewSensorData = new ScrollingTreeView();
            m_SensorDataStatusTab = CreateTab(m_ScrollingTreeViewSensorData);

            m_ScrollingTreeViewHardwareStatus = new ScrollingTreeView();
            m_HardwareStatusTab = CreateTab(m_ScrollingTreeViewHardwareStatus);

            m_ScrollingTreeViewAdditionalStatus = new ScrollingTreeView();
            m_AdditionalStatusTab = CreateTab(m_ScrollingTreeViewAdditionalStatus);

            m_TerminologyButton = new WpfStandardButton
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };
            m_TerminologyButton.Click += m_TerminologyButton_Click;
            Grid.SetColumn(m_TerminologyButton, 0);
            m_TopLevelGrid.Children.Add(m_TerminologyButton);

            m_HidableGrid = new Grid();
            Grid.SetColumn(m_HidableGrid, 1);
            m_TopLevelGrid.Children.Add(m_HidableGrid);

            m_ControlGrid = new Grid();
            m_HidableGrid.Children.Add(m_ControlGrid);

            var controlPanel = new StackPanel();
            m_ControlGrid.Children.Add(controlPanel);

            var imagePanel = new StackPanel { Orientation = Orientation.Horizontal };
            controlPanel.Children.Add(imagePanel);

            m_CollapseImage = new Image();
            m_CollapseImage.PreviewMouseDown += m_CollapseImage_PreviewMouseDown;
            imagePanel.Children.Add(m_CollapseImage);

            m_ExpandImage = new Image();
            m_ExpandImage.PreviewMouseDown += m_ExpandImage_PreviewMouseDown;
            imagePanel.Children.Add(m_ExpandImage);

            m_CloseButton = CreateButton(controlPanel, m_CloseButton_Click);
            m_PrintButton = CreateButton(controlPanel, m_PrintButton_Click);

            var addRemovePanel = new StackPanel();
            m_AddRemoveBeaconGroup = new GroupBox { Content = addRemovePanel };
            controlPanel.Children.Add(m_AddRemoveBeaconGroup);
            m_AddRemoveLine = new Line();
            addRemovePanel.Children.Add(m_AddRemoveLine);
            m_AddBeaconsButton = CreateButton(addRemovePanel, m_AddBeaconsButton_Click);
            m_DeleteButton = CreateButton(addRemovePanel, m_DeleteButton_Click);
            m_DiscoveryButton = CreateButton(addRemovePanel, m_DiscoveryButton_Click);
            m_iWandButton = CreateButton(addRemovePanel, m_iWandButton_Click);
            m_ImportBeaconsButton = CreateButton(addRemovePanel, m_ImportBeaconsButton_Click);

            var selectedOperationsPanel = new StackPanel();
            m_SelectedItemOperationsGroup = new GroupBox { Content = selectedOperationsPanel };
            controlPanel.Children.Add(m_SelectedItemOperationsGroup);
            m_SelectedOperationsLine = new Line();
            selectedOperationsPanel.Children.Add(m_SelectedOperationsLine);
            m_GetStatusButton = CreateButton(selectedOperationsPanel, m_GetStatusButton_Click);
            m_GetBatteryButton = CreateButton(selectedOperationsPanel, m_GetBatteryButton_Click);
            m_ChangeUICategoryButton = CreateButton(selectedOperationsPanel, m_ChangeUICategoryButton_Click);
            m_SpecialPropertiesButton = CreateButton(selectedOperationsPanel, m_SpecialPropertiesButton_Click);
            m_ExportBeaconsButton = CreateButton(selectedOperationsPanel, m_ExportBeaconsButton_Click);
            m_GetLinkButton = CreateButton(selectedOperationsPanel, m_GetLinkButton_Click);
            m_SetStatusButton = CreateButton(selectedOperationsPanel, m_SetStatusButton_Click);
            m_ReleaseButton = CreateButton(selectedOperationsPanel, m_ReleaseButton_Click);
            m_DisableButton = CreateButton(selectedOperationsPanel, m_DisableButton_Click);
            m_EnableButton = CreateButton(selectedOperationsPanel, m_EnableButton_Click);
            m_GetSensor = CreateButton(selectedOperationsPanel, m_GetSensors_Click);

            var applyUndoPanel = new StackPanel();
            m_ApplyUndoGroup = new GroupBox { Content = applyUndoPanel };
            controlPanel.Children.Add(m_ApplyUndoGroup);
            m_ApplyUndoLine = new Line();
            applyUndoPanel.Children.Add(m_ApplyUndoLine);
            m_ApplyChangesButton = CreateButton(applyUndoPanel, m_ApplyChangesButton_Click);
            m_UndoChangesButton = CreateButton(applyUndoPanel, m_UndoChangesButton_Click);
            m_SynchroniseButton = CreateButton(applyUndoPanel, m_SynchroniseButton_Click);

            m_ManageUICategoryButton = CreateButton(controlPanel, m_ManageUICategoryButton_Click);
        }

        /// <summary>
        /// Tabs are added in call order, so the order of CreateTab calls sets the tab order, and
        /// m_TabControl must already exist.
        /// </summary>
        private CustomTabItem CreateTab(ScrollingTreeView treeView)
        {
            var tab = new CustomTabItem { Content = treeView };
            m_TabControl.Items.Add(tab);
            return tab;
        }

        private static WpfStandardButton CreateButton(Panel parent, EventHandler clickHandler)
        {
            var button = new WpfStandardButton();
            button.Click += clickHandler;
            parent.Children.Add(button);
            return button;
        }
    }
}
