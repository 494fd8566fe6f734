/*
 * Loads the panel's shared images once per process, then wires each panel instance to its seven
 * tabbed tree views so that expand and collapse events and the apply button's enabled state reach
 * their handlers. Categories are added to or removed from all seven tabs together. Cell updates
 * are routed by tab, row id and column identifier to the DataCellState that GetCell finds, and
 * they can carry plain data, a colour, a single bitmap or a frame array. The static images and
 * frame arrays are shared by every instance and are frozen, so they can be read from any thread.
 * Every public entry point catches and logs its own exceptions: callers never see a failure, and
 * the steps after the failing one in that call are skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixmebex.ApplicationSettings;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel
    {
        /// <summary>
        /// Steps the expand and collapse transition. The constructor sets its interval from the
        /// transition time and step count, and each tick is handled by m_ExpandCollapseTimer_Tick.
        /// </summary>
        private DispatcherTimer m_ExpandCollapseTimer = new DispatcherTimer();
        private readonly string s_sESHTriggerPortName = "ESH Trigger";
        /// <summary>
        /// Sub menu widths in device-independent units; the second level is 20 units wider than the
        /// first.
        /// </summary>
        private readonly double FirstLevelSubMenuWidth = 150;
        private readonly double SecondLevelSubMenuWidth = 170;
        /// <summary>
        /// Interrogate/reply channel tuples as last modified by the user. It starts as an empty
        /// list, not null.
        /// </summary>
        private List<UIDInterrogateReplyChannelTuple> m_LastUserModifiedInterrogateReplyList = new List<UIDInterrogateReplyChannelTuple>();
        /// <summary>
        /// Groups beacon device UIDs under a reference frame UID, one list per frame key. It starts
        /// with no entries.
        /// </summary>
        private Dictionary<ReferenceFrameUID, List<BeaconDeviceUID>> m_ReparentingInfo = new Dictionary<ReferenceFrameUID, List<BeaconDeviceUID>>();

        /// <summary>
        /// Runs once, before the first instance or static member is used, and fills the shared
        /// image fields and frame arrays. Everything sits in one try block, so a failed load is
        /// logged instead of escaping as a type initialisation error. Every field after the failing
        /// one stays unset.
        /// </summary>
        static BeaconControlPanel() 
        {
            try
            {
                // Every image follows the same pattern: BeginInit, set UriSource to s_ImageURIbase
                // plus the file name, then EndInit. EndInit requires a source to have been set
                // between the two calls, and it is the point at which the bitmap is initialised.
                s_RedStatusImage = new BitmapImage();
                s_RedStatusImage.BeginInit();
                s_RedStatusImage.UriSource = new Uri(s_ImageURIbase + "RedStatus.png");
                s_RedStatusImage.EndInit();

                s_OrangeStatusImage = new BitmapImage();
                s_OrangeStatusImage.BeginInit();
                s_OrangeStatusImage.UriSource = new Uri(s_ImageURIbase + "OrangeStatus.png");
                s_OrangeStatusImage.EndInit();

                s_GreenStatusImage = new BitmapImage();
                s_GreenStatusImage.BeginInit();
                s_GreenStatusImage.UriSource = new Uri(s_ImageURIbase + "GreenStatus.png");
                s_GreenStatusImage.EndInit();

                s_GreyStatusImage = new BitmapImage();
                s_GreyStatusImage.BeginInit();
                s_GreyStatusImage.UriSource = new Uri(s_ImageURIbase + "GreyStatus.png");
                s_GreyStatusImage.EndInit();


                s_CollapseImage = new BitmapImage();
                s_CollapseImage.BeginInit();
                s_CollapseImage.UriSource = new Uri(s_ImageURIbase + "Collapse.png");
                s_CollapseImage.EndInit();

                s_ExpandImage = new BitmapImage();
                s_ExpandImage.BeginInit();
                s_ExpandImage.UriSource = new Uri(s_ImageURIbase + "Expand.png");
                s_ExpandImage.EndInit();

                // Four calibration images, placed into s_CalAnimation further down.
                s_Cal00Image = new BitmapImage();
                s_Cal00Image.BeginInit();
                s_Cal00Image.UriSource = new Uri(s_ImageURIbase + "BeaconCal00.png");
                s_Cal00Image.EndInit();

                s_Cal01Image = new BitmapImage();
                s_Cal01Image.BeginInit();
                s_Cal01Image.UriSource = new Uri(s_ImageURIbase + "BeaconCal01.png");
                s_Cal01Image.EndInit();

                s_Cal02Image = new BitmapImage();
                s_Cal02Image.BeginInit();
                s_Cal02Image.UriSource = new Uri(s_ImageURIbase + "BeaconCal02.png");
                s_Cal02Image.EndInit();

                s_Cal03Image = new BitmapImage();
                s_Cal03Image.BeginInit();
                s_Cal03Image.UriSource = new Uri(s_ImageURIbase + "BeaconCal03.png");
                s_Cal03Image.EndInit();

                // Single images that become the only frame of s_RefAnimation and s_MobAnimation
                // further down.
                s_Ref00Image = new BitmapImage();
                s_Ref00Image.BeginInit();
                s_Ref00Image.UriSource = new Uri(s_ImageURIbase + "BeaconRef00.png");
                s_Ref00Image.EndInit();

                s_Mob00Image = new BitmapImage();
                s_Mob00Image.BeginInit();
                s_Mob00Image.UriSource = new Uri(s_ImageURIbase + "BeaconMob00.png");
                s_Mob00Image.EndInit();

                // Seven numbered images each for the bad and good battery states. They fill
                // indexes 1 to 7 of the two lookup arrays below.
                s_BatteryStatusBad_1 = new BitmapImage();
                s_BatteryStatusBad_1.BeginInit();
                s_BatteryStatusBad_1.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad1.png");
                s_BatteryStatusBad_1.EndInit();

                s_BatteryStatusBad_2 = new BitmapImage();
                s_BatteryStatusBad_2.BeginInit();
                s_BatteryStatusBad_2.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad2.png");
                s_BatteryStatusBad_2.EndInit();

                s_BatteryStatusBad_3 = new BitmapImage();
                s_BatteryStatusBad_3.BeginInit();
                s_BatteryStatusBad_3.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad3.png");
                s_BatteryStatusBad_3.EndInit();

                s_BatteryStatusBad_4 = new BitmapImage();
                s_BatteryStatusBad_4.BeginInit();
                s_BatteryStatusBad_4.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad4.png");
                s_BatteryStatusBad_4.EndInit();

                s_BatteryStatusBad_5 = new BitmapImage();
                s_BatteryStatusBad_5.BeginInit();
                s_BatteryStatusBad_5.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad5.png");
                s_BatteryStatusBad_5.EndInit();

                s_BatteryStatusBad_6 = new BitmapImage();
                s_BatteryStatusBad_6.BeginInit();
                s_BatteryStatusBad_6.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad6.png");
                s_BatteryStatusBad_6.EndInit();

                s_BatteryStatusBad_7 = new BitmapImage();
                s_BatteryStatusBad_7.BeginInit();
                s_BatteryStatusBad_7.UriSource = new Uri(s_ImageURIbase + "BatteryStatusBad7.png");
                s_BatteryStatusBad_7.EndInit();

                s_BatteryStatusGood_1 = new BitmapImage();
                s_BatteryStatusGood_1.BeginInit();
                s_BatteryStatusGood_1.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood1.png");
                s_BatteryStatusGood_1.EndInit();

                s_BatteryStatusGood_2 = new BitmapImage();
                s_BatteryStatusGood_2.BeginInit();
                s_BatteryStatusGood_2.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood2.png");
                s_BatteryStatusGood_2.EndInit();

                s_BatteryStatusGood_3 = new BitmapImage();
                s_BatteryStatusGood_3.BeginInit();
                s_BatteryStatusGood_3.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood3.png");
                s_BatteryStatusGood_3.EndInit();

                s_BatteryStatusGood_4 = new BitmapImage();
                s_BatteryStatusGood_4.BeginInit();
                s_BatteryStatusGood_4.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood4.png");
                s_BatteryStatusGood_4.EndInit();

                s_BatteryStatusGood_5 = new BitmapImage();
                s_BatteryStatusGood_5.BeginInit();
                s_BatteryStatusGood_5.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood5.png");
                s_BatteryStatusGood_5.EndInit();

                s_BatteryStatusGood_6 = new BitmapImage();
                s_BatteryStatusGood_6.BeginInit();
                s_BatteryStatusGood_6.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood6.png");
                s_BatteryStatusGood_6.EndInit();

                s_BatteryStatusGood_7 = new BitmapImage();
                s_BatteryStatusGood_7.BeginInit();
                s_BatteryStatusGood_7.UriSource = new Uri(s_ImageURIbase + "BatteryStatusGood7.png");
                s_BatteryStatusGood_7.EndInit();

                // Unknown and overridden stand apart from the numbered sets. Unknown also fills
                // slot 0 of both lookup arrays; overridden is in neither.
                s_BatteryStatusUnknown = new BitmapImage();
                s_BatteryStatusUnknown.BeginInit();
                s_BatteryStatusUnknown.UriSource = new Uri(s_ImageURIbase + "BatteryStatusUnknown.png");
                s_BatteryStatusUnknown.EndInit();

                s_BatteryStatusOverridden = new BitmapImage();
                s_BatteryStatusOverridden.BeginInit();
                s_BatteryStatusOverridden.UriSource = new Uri(s_ImageURIbase + "BatteryStatusOverridden.png");
                s_BatteryStatusOverridden.EndInit();

                // Index 0 of both arrays is the unknown image, whichever array is used, and
                // indexes 1 to 7 map to the matching numbered image. For example,
                // s_BatteryStatusGood[3] is BatteryStatusGood3.png. Both arrays need at least
                // eight slots; otherwise the first out-of-range store throws, is logged, and ends
                // the initialiser.
                s_BatteryStatusBad[0] = s_BatteryStatusUnknown;
                s_BatteryStatusBad[1] = s_BatteryStatusBad_1;
                s_BatteryStatusBad[2] = s_BatteryStatusBad_2;
                s_BatteryStatusBad[3] = s_BatteryStatusBad_3;
                s_BatteryStatusBad[4] = s_BatteryStatusBad_4;
                s_BatteryStatusBad[5] = s_BatteryStatusBad_5;
                s_BatteryStatusBad[6] = s_BatteryStatusBad_6;
                s_BatteryStatusBad[7] = s_BatteryStatusBad_7;

                s_BatteryStatusGood[0] = s_BatteryStatusUnknown;
                s_BatteryStatusGood[1] = s_BatteryStatusGood_1;
                s_BatteryStatusGood[2] = s_BatteryStatusGood_2;
                s_BatteryStatusGood[3] = s_BatteryStatusGood_3;
                s_BatteryStatusGood[4] = s_BatteryStatusGood_4;
                s_BatteryStatusGood[5] = s_BatteryStatusGood_5;
                s_BatteryStatusGood[6] = s_BatteryStatusGood_6;
                s_BatteryStatusGood[7] = s_BatteryStatusGood_7;

                // Eleven numbered warning images, 0 to 10, loaded the same way.
                s_Warning24x24_0 = new BitmapImage();
                s_Warning24x24_0.BeginInit();
                s_Warning24x24_0.UriSource = new Uri(s_ImageURIbase + "Warning24x24_0.png");
                s_Warning24x24_0.EndInit();

                s_Warning24x24_1 = new BitmapImage();
                s_Warning24x24_1.BeginInit();
                s_Warning24x24_1.UriSource = new Uri(s_ImageURIbase + "Warning24x24_1.png");
                s_Warning24x24_1.EndInit();

                s_Warning24x24_2 = new BitmapImage();
                s_Warning24x24_2.BeginInit();
                s_Warning24x24_2.UriSource = new Uri(s_ImageURIbase + "Warning24x24_2.png");
                s_Warning24x24_2.EndInit();

                s_Warning24x24_3 = new BitmapImage();
                s_Warning24x24_3.BeginInit();
                s_Warning24x24_3.UriSource = new Uri(s_ImageURIbase + "Warning24x24_3.png");
                s_Warning24x24_3.EndInit();

                s_Warning24x24_4 = new BitmapImage();
                s_Warning24x24_4.BeginInit();
                s_Warning24x24_4.UriSource = new Uri(s_ImageURIbase + "Warning24x24_4.png");
                s_Warning24x24_4.EndInit();

                s_Warning24x24_5 = new BitmapImage();
                s_Warning24x24_5.BeginInit();
                s_Warning24x24_5.UriSource = new Uri(s_ImageURIbase + "Warning24x24_5.png");
                s_Warning24x24_5.EndInit();

                s_Warning24x24_6 = new BitmapImage();
                s_Warning24x24_6.BeginInit();
                s_Warning24x24_6.UriSource = new Uri(s_ImageURIbase + "Warning24x24_6.png");
                s_Warning24x24_6.EndInit();

                s_Warning24x24_7 = new BitmapImage();
                s_Warning24x24_7.BeginInit();
                s_Warning24x24_7.UriSource = new Uri(s_ImageURIbase + "Warning24x24_7.png");
                s_Warning24x24_7.EndInit();

                s_Warning24x24_8 = new BitmapImage();
                s_Warning24x24_8.BeginInit();
                s_Warning24x24_8.UriSource = new Uri(s_ImageURIbase + "Warning24x24_8.png");
                s_Warning24x24_8.EndInit();

                s_Warning24x24_9 = new BitmapImage();
                s_Warning24x24_9.BeginInit();
                s_Warning24x24_9.UriSource = new Uri(s_ImageURIbase + "Warning24x24_9.png");
                s_Warning24x24_9.EndInit();

                s_Warning24x24_10 = new BitmapImage();
                s_Warning24x24_10.BeginInit();
                s_Warning24x24_10.UriSource = new Uri(s_ImageURIbase + "Warning24x24_10.png");
                s_Warning24x24_10.EndInit();

                // Each calibration image fills two adjacent slots, so an eight-frame cycle passes
                // through all four images in order with each image held for two frames. For
                // example, frame 5 shows BeaconCal02.png and frame 6 shows BeaconCal03.png.
                s_CalAnimation[0] = s_Cal00Image;
                s_CalAnimation[1] = s_Cal00Image;
                s_CalAnimation[2] = s_Cal01Image;
                s_CalAnimation[3] = s_Cal01Image;
                s_CalAnimation[4] = s_Cal02Image;
                s_CalAnimation[5] = s_Cal02Image;
                s_CalAnimation[6] = s_Cal03Image;
                s_CalAnimation[7] = s_Cal03Image;

                // One-element arrays let a still image go through the same frame-array path as the
                // animated ones.
                s_RefAnimation[0] = s_Ref00Image;
                s_MobAnimation[0] = s_Mob00Image;

                // The enable and disable arrays hold one frame each, the green and red status
                // images.
                s_EnableAnimation[0] = s_GreenStatusImage;
                s_DisableAnimation[0] = s_RedStatusImage;
                // The warning frames rise from image 0 to 6 and fall back to 0, then hold image 0
                // for two more slots, making 15 frames. Frame 6 is the peak, and frames 5 and 7
                // both show image 5. When the cycle wraps, slots 12, 13, 14 and 0 show image 0
                // four frames in a row.
                s_WarningAnimation[0] = s_Warning24x24_0;
                s_WarningAnimation[1] = s_Warning24x24_1;
                s_WarningAnimation[2] = s_Warning24x24_2;
                s_WarningAnimation[3] = s_Warning24x24_3;
                s_WarningAnimation[4] = s_Warning24x24_4;
                s_WarningAnimation[5] = s_Warning24x24_5;
                s_WarningAnimation[6] = s_Warning24x24_6;
                s_WarningAnimation[7] = s_Warning24x24_5;
                s_WarningAnimation[8] = s_Warning24x24_4;
                s_WarningAnimation[9] = s_Warning24x24_3;
                s_WarningAnimation[10] = s_Warning24x24_2;
                s_WarningAnimation[11] = s_Warning24x24_1;
                s_WarningAnimation[12] = s_Warning24x24_0;
                s_WarningAnimation[13] = s_Warning24x24_0;
                s_WarningAnimation[14] = s_Warning24x24_0;

                // Freezing makes each bitmap read-only. A frozen Freezable can be shared by many
                // elements and read from threads other than the one that created it.
                s_CollapseImage.Freeze();
                s_ExpandImage.Freeze();

                s_RedStatusImage.Freeze();
                s_OrangeStatusImage.Freeze();
                s_GreenStatusImage.Freeze();
                s_GreyStatusImage.Freeze();

                s_Cal00Image.Freeze();
                s_Cal01Image.Freeze();
                s_Cal02Image.Freeze();
                s_Cal03Image.Freeze();

                s_Ref00Image.Freeze();
                s_Mob00Image.Freeze();

                s_BatteryStatusUnknown.Freeze();
                s_BatteryStatusOverridden.Freeze();

                s_BatteryStatusBad_1.Freeze();
                s_BatteryStatusBad_2.Freeze();
                s_BatteryStatusBad_3.Freeze();
                s_BatteryStatusBad_4.Freeze();
                s_BatteryStatusBad_5.Freeze();
                s_BatteryStatusBad_6.Freeze();
                s_BatteryStatusBad_7.Freeze();

                s_BatteryStatusGood_1.Freeze();
                s_BatteryStatusGood_2.Freeze();
                s_BatteryStatusGood_3.Freeze();
                s_BatteryStatusGood_4.Freeze();
                s_BatteryStatusGood_5.Freeze();
                s_BatteryStatusGood_6.Freeze();
                s_BatteryStatusGood_7.Freeze();

                s_Warning24x24_0.Freeze();
                s_Warning24x24_1.Freeze();
                s_Warning24x24_2.Freeze();
                s_Warning24x24_3.Freeze();
                s_Warning24x24_4.Freeze();
                s_Warning24x24_5.Freeze();
                s_Warning24x24_6.Freeze();
                s_Warning24x24_7.Freeze();
                s_Warning24x24_8.Freeze();
                s_Warning24x24_9.Freeze();
                s_Warning24x24_10.Freeze();


                // These slots hold the same objects as s_Cal00Image and s_Cal01Image, which were
                // frozen above.
                s_CalAnimation[0].Freeze();
                s_CalAnimation[1].Freeze();
                s_CalAnimation[2].Freeze();
                s_CalAnimation[3].Freeze();

                s_RefAnimation[0].Freeze();
                s_MobAnimation[0].Freeze();

            }
            catch (Exception ex)
            {
                // Logged and swallowed so the class still loads. Static fields from the failing
                // image onward stay null.
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Builds one panel. The XAML elements are created first, then the handlers, the timer and
        /// the starting visibility are set up.
        /// </summary>
        public BeaconControlPanel()
        {
            // Must come first, because every named element used below is created here and is null
            // before this call. It sits outside the try, so a failure here still propagates to the
            // caller.
            InitializeComponent();

            try
            {
                // Caches the current world-frame position display format from DisplayUnits as it
                // is when the panel is constructed.
                m_CurrentPositionDisplayFormat = DisplayUnits.CurrentWorldFramePositionDisplayFormat;

                // Lets the panel close its terminology window when the panel is unloaded.
                this.Unloaded += new RoutedEventHandler(BeaconControlPanel_Unloaded);

                // The expand image starts hidden. Hidden still reserves its layout space, unlike
                // Collapsed.
                m_ExpandImage.Visibility = System.Windows.Visibility.Hidden;
                // Opens the application serializer and keeps it in m_AppSerializer for this panel.
                m_AppSerializer = ApplicationSerializer.Open(false);

                // The handlers go on each tab's TreeView, not on each item. TreeViewItem.Expanded
                // is a bubbling routed event, so one handler per tree catches it from any item,
                // including items added after construction.
                m_ScrollingTreeViewMain.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(MainTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewTracking.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TrackingTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewHardwareStatus.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(HardwareStatusTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewAdvanced.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(AdvancedTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewSensorsConfig.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(SensorsConfigTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewAdditionalStatus.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(AdditionalStatusTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewSensorData.TreeView.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(SensorDataTreeViewItemExpandedCollapsed));

                // The same handler is registered for Collapsed, so each tab's single handler runs
                // in both cases. It can tell them apart only from the event args or the item's
                // state.
                m_ScrollingTreeViewMain.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(MainTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewTracking.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(TrackingTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewHardwareStatus.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(HardwareStatusTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewAdvanced.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(AdvancedTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewSensorsConfig.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(SensorsConfigTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewAdditionalStatus.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(AdditionalStatusTreeViewItemExpandedCollapsed));
                m_ScrollingTreeViewSensorData.TreeView.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(SensorDataTreeViewItemExpandedCollapsed));

                m_ExpandCollapseTimer.Tick += m_ExpandCollapseTimer_Tick;
                // The interval in milliseconds is the total transition time spread over the steps.
                // For example, 0.5 seconds over 10 steps gives 1000*0.5/10 = 50 ms. The int cast
                // truncates, so 0.3 seconds over 7 steps gives 42 ms, not 42.86.
                m_ExpandCollapseTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)((1000 * m_TransitionTime) / m_TransitionSteps));

                // Raised whenever the apply button switches between enabled and disabled.
                m_ApplyChangesButton.IsEnabledChanged += m_ApplyChangesButton_IsEnabledChanged;

                // Forces these controls visible whatever their XAML defaults are.
                m_SensorsConfigTab.Visibility = Visibility.Visible;

                m_ChangeUICategoryButton.Visibility = System.Windows.Visibility.Visible;
                m_ManageUICategoryButton.Visibility = System.Windows.Visibility.Visible;
                m_GetStatusButton.Visibility = System.Windows.Visibility.Visible;

                // The synchronise button is collapsed, taking no layout space, only when
                // IsRanger2MiniWithESH is true and IsRanger2Robotics is false. In every other
                // combination it keeps its XAML visibility.
                if (ProductSettings.IsRanger2MiniWithESH() && !ProductSettings.IsRanger2Robotics())
                {
                    this.m_SynchroniseButton.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                // Any failure after InitializeComponent is logged, and the panel is left built but
                // possibly only partly wired, for example with some tabs missing their expand
                // handlers.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Closes the terminology window, if one was opened, so it does not outlive the panel.
        /// </summary>
        private void BeaconControlPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_TerminologyWindow != null)
            {
                m_TerminologyWindow.Close();
            }
        }

        /// <summary>
        /// Adds the category as a tree item to all seven tabs in a fixed order, so every tab lists
        /// the same categories. One try block covers all seven calls: if one throws, the tabs after
        /// it are skipped and the tabs already done keep the new item.
        /// </summary>
        public void AddBeaconTableCategory(NameIDPair category)
        {
            try
            {
                CreateBeaconTableTreeItem(BeaconTab.Main, category);
                CreateBeaconTableTreeItem(BeaconTab.Tracking, category);
                CreateBeaconTableTreeItem(BeaconTab.HardwareStatus, category);
                CreateBeaconTableTreeItem(BeaconTab.Advanced, category);
                CreateBeaconTableTreeItem(BeaconTab.SensorsConfig, category);
                CreateBeaconTableTreeItem(BeaconTab.AdditionalStatus, category);
                CreateBeaconTableTreeItem(BeaconTab.SensorData, category);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Mirrors AddBeaconTableCategory across the same seven tabs in the same order. A throw
        /// part way through leaves the category removed from the earlier tabs but still present in
        /// the later ones.
        /// </summary>
        public void RemoveTableCategory(NameIDPair category)
        {
            try
            {
                RemoveBeaconTableTreeItem(BeaconTab.Main, category);
                RemoveBeaconTableTreeItem(BeaconTab.Tracking, category);
                RemoveBeaconTableTreeItem(BeaconTab.HardwareStatus, category);
                RemoveBeaconTableTreeItem(BeaconTab.Advanced, category);
                RemoveBeaconTableTreeItem(BeaconTab.SensorsConfig, category);
                RemoveBeaconTableTreeItem(BeaconTab.AdditionalStatus, category);
                RemoveBeaconTableTreeItem(BeaconTab.SensorData, category);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Looks up the cell by tab, row id and column identifier, then applies colour, data and
        /// the required modification state, with an optional tooltip. If GetCell returns null, the
        /// call changes nothing and reports nothing to the caller.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, Color color, object data, ModificationState requiredModification, String toolTipText = null)
        {
            try
            {
                DataCellState state = GetCell(tabType, id, columnIdentifier);

                if (state != null)
                {
                    state.SetData(color, data, requiredModification, toolTipText);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same lookup as the colour overload, but passes only data, modification state and
        /// tooltip, so the cell's colour is whatever this SetData overload leaves it.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, object data, ModificationState requiredModification, String toolTipText = null)
        {
            try
            {
                DataCellState state = GetCell(tabType, id, columnIdentifier);

                if (state != null)
                {
                    state.SetData(data, requiredModification, toolTipText);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Puts one bitmap into the named BitmapField of the cell. Passing one of the frozen static
        /// images means the cells share a single instance.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, BitmapImage image, BitmapField field, ModificationState requiredModification, String toolTipText = null)
        {
            try
            {
                DataCellState state = GetCell(tabType, id, columnIdentifier);

                if (state != null)
                {
                    state.SetBitmapImage(image, field, requiredModification, toolTipText);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Hands a whole frame array to the cell, which suits the static arrays built in the static
        /// constructor, such as s_WarningAnimation's 15 frames or the one-frame s_EnableAnimation.
        /// Repeated images in an array stay on screen for more than one frame.
        /// </summary>
        public void SetCell(BeaconTab tabType, long id, string columnIdentifier, BitmapImage[] animation, ModificationState requiredModification, String toolTipText = null)
        {
            try
            {
                DataCellState state = GetCell(tabType, id, columnIdentifier);

                if (state != null)
                {
                    state.SetAnimationImages(animation, requiredModification, toolTipText);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
