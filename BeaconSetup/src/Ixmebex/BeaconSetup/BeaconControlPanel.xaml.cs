/*
 * Defines a WPF panel for configuring and monitoring beacons, and keeps the state its rows and
 * buttons draw on. Image, animation, category and layout fields are static, so every open panel
 * shares them. Service references are per instance. Two handlers take batched change events from
 * other threads and queue each event onto the UI dispatcher before touching any rows. A
 * frame-of-reference change swaps the filter manager subscription from the old frame to the new
 * one, then refreshes the header rows.
 */
#region Using Directives

using System;
using System.Windows;
using System.Drawing;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

using Ixmebex;
using Ixmebex.UI;
using Ixmebex.Helpers;
using Ixmebex.Geodesy;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Filters;
using Ixmebex.Scheduler;
using Ixmebex.UIControls;
using Ixmebex.FilterMgr;
using Ixmebex.WpfControls;
using Ixmebex.ApplicationSettings;
using Ixmebex.NReferenceFrame;
using Ixmebex.TrackerObservations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;

using WpfShaderEffectLibrary;

#endregion

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// BeaconControlPanel class
    /// </summary>
    public partial class BeaconControlPanel : System.Windows.Controls.UserControl
    {

        #region Local Variables

        // General
        protected ReferenceFrameUID m_CurrentFrameOfReference;
        private static string s_ModuleName;
        private static string s_ImageURIbase;
        private UnitValue m_CurrentPositionDisplayFormat;


        /// <summary>
        /// Status and expand/collapse bitmaps are static, so one copy of each is shared by every
        /// panel instance rather than loaded per panel.
        /// </summary>
        private static BitmapImage s_CollapseImage;
        private static BitmapImage s_ExpandImage;
        private static BitmapImage s_RedStatusImage;
        private static BitmapImage s_OrangeStatusImage;
        private static BitmapImage s_GreenStatusImage;

        private static BitmapImage s_Cal00Image;
        private static BitmapImage s_Cal01Image;
        private static BitmapImage s_Cal02Image;
        private static BitmapImage s_Cal03Image;

        private static BitmapImage s_Ref00Image;

        private static BitmapImage s_Mob00Image;


		// Battery Images
		private static BitmapImage s_BatteryStatusBad_1;
		private static BitmapImage s_BatteryStatusBad_2;
		private static BitmapImage s_BatteryStatusBad_3;
		private static BitmapImage s_BatteryStatusBad_4;
		private static BitmapImage s_BatteryStatusBad_5;
		private static BitmapImage s_BatteryStatusBad_6;
		private static BitmapImage s_BatteryStatusBad_7;

		private static BitmapImage s_BatteryStatusGood_1;
		private static BitmapImage s_BatteryStatusGood_2;
		private static BitmapImage s_BatteryStatusGood_3;
		private static BitmapImage s_BatteryStatusGood_4;
		private static BitmapImage s_BatteryStatusGood_5;
		private static BitmapImage s_BatteryStatusGood_6;
		private static BitmapImage s_BatteryStatusGood_7;

		private static BitmapImage s_BatteryStatusUnknown;
		private static BitmapImage s_BatteryStatusOverridden;

		
		/// <summary>
		/// These arrays hold BitmapImage references, so each panel can pick a battery image by
		/// position instead of naming one of the individual fields.
		/// </summary>
		private static BitmapImage[] s_BatteryStatusBad;
		private static BitmapImage[] s_BatteryStatusGood;


		// Warning Images
		private static BitmapImage s_Warning24x24_0;
		private static BitmapImage s_Warning24x24_1;
		private static BitmapImage s_Warning24x24_2;
		private static BitmapImage s_Warning24x24_3;
		private static BitmapImage s_Warning24x24_4;
		private static BitmapImage s_Warning24x24_5;
		private static BitmapImage s_Warning24x24_6;
		private static BitmapImage s_Warning24x24_7;
		private static BitmapImage s_Warning24x24_8;
		private static BitmapImage s_Warning24x24_9;
		private static BitmapImage s_Warning24x24_10;


		// Collapse/Resize related
		private ExpandCollapseState m_ExpandCollapseState;
        /// <summary>
        /// Being static readonly, these sizing and timing values can only be assigned in a static
        /// initializer or static constructor, and all panels animate with the same values.
        /// </summary>
        private static readonly double m_TargetCollapsedHeight;
        private static readonly double m_TargetExpandedHeight;
        private static readonly int m_TransitionSteps;
        private static readonly double m_TransitionTime;
        private static readonly double m_Delta;

        //
        // Animation images
        //
        private static BitmapImage[] s_CalAnimation;
        private static BitmapImage[] s_RefAnimation;
        private static BitmapImage[] s_MobAnimation;
        private static BitmapImage[] s_EnableAnimation;
        private static BitmapImage[] s_DisableAnimation;
        private static BitmapImage[] s_WarningAnimation;



        // Category Drop-downs
        public static NameIDPair MobileCategory;
        public static NameIDPair CalibratingCategory;
        public static NameIDPair FixedCategory;
        public static NameIDPair NewArrayCategory;
        public static NameIDPair NewUserCategory;
        public static NameIDPair AttachedCategory;

        // Application Settings & Persistence
        private ApplicationSerializer m_AppSerializer;

        // Text / Table Output
        // ----------------------------------------------------------------------
        private static readonly ApplicationSerializer s__ApplicationSettings;
        private static readonly int s__nSystemIndex;
        // Default Responder Prefix
        private static string s_ResponderPrefix;

        #endregion

        #region Private Variables

        // Terminology Window
        private TerminologyWindow m_TerminologyWindow = null;

        // Table Animation
        private static readonly Invert m_InvertFilter = new Invert();  // Quick Colour Invert

        /// <summary>
        /// Static, so the list of property names is shared by all panels.
        /// </summary>
        private static List<string> s_propertiesRequiringTelemetry;

        #endregion

        #region Public Delegates

        // Update the Main state when filtered level 1/2 positioning has changed
        public void PositioningTreeChangesHandler(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {
            // Each event in the batch is queued as its own dispatcher item at Render priority, so
            // the work runs later on the UI thread. The lambda captures the loop variable ea and
            // never reads its own s and e parameters. Because C# 5 and later give foreach a fresh
            // variable on each pass, every queued item sees its own event.
            foreach (EventArgs ea in eaList)
            {
                Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                {
                    try
                    {
                        // Only positioning-tree events trigger a refresh; other event types end
                        // just their own queued item. Every matching event in a batch repeats the
                        // full refresh, so a batch of three matching events clears every row three
                        // times.
                        if (!(ea is PositioningTreeChangedEventArgs)) 
                            return;

                        // For every row in the main tab, the easting, northing, depth and quality
                        // values are cleared first. The row's ID is then wrapped in a DeviceUID so
                        // the text and tracking checkboxes for that beacon can be shown or hidden
                        // again.
                        foreach (DataRowState drs in this.GetAllRowsInMainTab())
                        {
                            this.ClearEastingsNorthingDepthQuality(drs.ID);

                            DeviceUID deviceUID = new DeviceUID(drs.ID);
                            ShowHide_TextAndTrackingCheckboxesForBeacon(deviceUID);
                        }

                    } catch (Exception exc) {
                        // Exceptions are logged and swallowed here. Without this, an exception
                        // inside the queued item would surface on the dispatcher thread.
                        WindowsEvent.Log(exc);
                    }
                }),
                System.Windows.Threading.DispatcherPriority.Render,
                                   sender, ea);
            }
        }

        // Frame of Reference - Call if it has changed
        private void FrameOfReferenceSelectionChanged(ReferenceFrameUID uid)
        {
            // Unlike the batched handlers, this runs at once on the caller's thread and is not
            // routed through the dispatcher.
            try
            {
                // Set the value
                if (uid != null)
                {
                    // Unregister previous frame of reference
                    if (m_CurrentFrameOfReference != null)
                        m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedHandler, null, m_CurrentFrameOfReference);

                    m_CurrentFrameOfReference = uid;
                    // Register for Position Information
                    m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedHandler, 0, null, uid, "BeaconControlPanel.ReferenceFramePositionChangedHandler");

                    // Update the header rows, as the point of reference has changed.
                    UpdateHeaderRowsWithCurrentUnits();
                }
            } catch (Exception exc) {
                WindowsEvent.Log(exc);
            }
        }

        #endregion

        #region Private Delegates

        /// <summary>
        /// SchedulerConfigChangedHandler
        /// </summary>
        public void SchedulerConfigChangedHandler(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {
            // Batches are handled the same way as positioning changes: each event is queued on the
            // dispatcher at Render priority, and its lambda captures ea.
            foreach (EventArgs ea in eaList)
            {
                Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                {
                    try
                    {
                        // The as cast yields null for any other event type, so those events pass
                        // through without an exception.
                        SchedulerConfigChangedEventArgs schedulerConfigChangedEventArgs = ea as SchedulerConfigChangedEventArgs;
                        if (schedulerConfigChangedEventArgs != null)
                        {
                        }
                        
                    } catch (Exception exc) {
                        WindowsEvent.Log(exc);
                    }
                }),
                System.Windows.Threading.DispatcherPriority.Render,
                           sender, ea);
            }
        }

        #endregion

        /// <summary>
        /// These internal fields hold the panel's named layout elements and are reachable from
        /// anywhere in the assembly.
        /// </summary>
        internal System.Windows.Controls.Grid m_TopLevelGrid;
        internal System.Windows.Controls.TabControl m_TabControl;
        /// <summary>
        /// The seven tabs each pair a CustomTabItem with the ScrollingTreeView that holds that
        /// tab's rows. The main tab's tree is the one the positioning refresh walks.
        /// </summary>
        internal CustomTabItem m_MainTab;
        internal ScrollingTreeView m_ScrollingTreeViewMain;
        internal CustomTabItem m_TrackingTab;
        internal ScrollingTreeView m_ScrollingTreeViewTracking;
        internal CustomTabItem m_AdvancedTab;
        internal ScrollingTreeView m_ScrollingTreeViewAdvanced;
        internal CustomTabItem m_SensorsConfigTab;
        internal ScrollingTreeView m_ScrollingTreeViewSensorsConfig;
        internal CustomTabItem m_SensorDataStatusTab;
        internal ScrollingTreeView m_ScrollingTreeViewSensorData;
        internal CustomTabItem m_HardwareStatusTab;
        internal ScrollingTreeView m_ScrollingTreeViewHardwareStatus;
        internal CustomTabItem m_AdditionalStatusTab;
        internal ScrollingTreeView m_ScrollingTreeViewAdditionalStatus;
        internal Ixmebex.WpfControls.WpfStandardButton m_TerminologyButton;
        internal System.Windows.Controls.Grid m_HidableGrid;
        internal System.Windows.Controls.Grid m_ControlGrid;
        /// <summary>
        /// These Image elements show the collapse and expand state in the control grid. They are
        /// separate from the static s_CollapseImage and s_ExpandImage bitmaps of the same names.
        /// </summary>
        internal System.Windows.Controls.Image m_CollapseImage;
        internal System.Windows.Controls.Image m_ExpandImage;
        internal Ixmebex.WpfControls.WpfStandardButton m_CloseButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_PrintButton;
        /// <summary>
        /// The add and remove buttons, including discovery and import, sit in a group box with a
        /// separator line.
        /// </summary>
        internal System.Windows.Controls.GroupBox m_AddRemoveBeaconGroup;
        internal System.Windows.Shapes.Line m_AddRemoveLine;
        internal Ixmebex.WpfControls.WpfStandardButton m_AddBeaconsButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_DeleteButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_DiscoveryButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_iWandButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_ImportBeaconsButton;
        /// <summary>
        /// Buttons that act on the selected beacons are grouped here, covering status, battery,
        /// link, release, enable, disable, sensor, export and category changes.
        /// </summary>
        internal System.Windows.Controls.GroupBox m_SelectedItemOperationsGroup;
        internal System.Windows.Shapes.Line m_SelectedOperationsLine;
        internal Ixmebex.WpfControls.WpfStandardButton m_GetStatusButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_GetBatteryButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_ChangeUICategoryButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_SpecialPropertiesButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_ExportBeaconsButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_GetLinkButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_SetStatusButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_ReleaseButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_DisableButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_EnableButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_GetSensor;
        /// <summary>
        /// Apply, undo and synchronise buttons sit in a group box of their own, with a separator
        /// line.
        /// </summary>
        internal System.Windows.Controls.GroupBox m_ApplyUndoGroup;
        internal System.Windows.Shapes.Line m_ApplyUndoLine;
        internal Ixmebex.WpfControls.WpfStandardButton m_ApplyChangesButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_UndoChangesButton;
        internal Ixmebex.WpfControls.WpfStandardButton m_SynchroniseButton;
        /// <summary>
        /// The manage-category button follows the apply and undo buttons and ends the named
        /// elements.
        /// </summary>
        internal Ixmebex.WpfControls.WpfStandardButton m_ManageUICategoryButton;
    }
}
