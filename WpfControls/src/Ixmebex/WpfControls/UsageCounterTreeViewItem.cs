/*
 * Builds and styles the nodes of a usage-counter tree: a root category node, event-type or
 * alarm-severity group nodes under it, and leaf nodes for single event or device counters. Each
 * Create method fills an item that already exists with a horizontal StackPanel header holding an
 * icon and a TextBlock, sets Counter, ParentItem and IsDrive, and derives FullPath by adding the
 * item's name and a backslash to its parent's path. Icons, brushes, font size and row height are
 * static and built once in the static constructor, so every item shares them. Text, IsSelected and
 * the focus overrides then read or recolour that header, and the static GotMouseFocusEvent reports
 * FullPath to listeners whenever any item gains focus. A Create method must finish before the item
 * is shown, selected or focused, because those members assume the header panel exists.
 */
using Ixmebex.UsageCounters;

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;

using Ixmebex.Helpers;

namespace Ixmebex.WpfControls {
   /// <summary>
   /// Created empty with only padding set, then filled by one of the Create methods; every instance
   /// draws on the same static icons, brushes and sizes.
   /// </summary>
   public class UsageCounterTreeViewItem : TreeViewItem {
      /// <summary>
      /// Signature for GotMouseFocusEvent; it receives the FullPath of the item that gained focus,
      /// which is null if no Create method got as far as setting it.
      /// </summary>
      public delegate void GotMouseFocusDelegate (string fullPath);

      /// <summary>
      /// Assembly file name without its extension, used as the assembly short name inside the pack
      /// URI, so the image resources resolve only when the two agree.
      /// </summary>
      private static string s_ModuleName;
      private static string s_ImageURIbase;

      /// <summary>
      /// One decoded icon per counter category, event type or alarm severity, shared by all items;
      /// each stays null if CreateResources fails before reaching it.
      /// </summary>
      private static BitmapImage s_AcousticCyclesImage;
      private static BitmapImage s_AcousticCyclesFailedImage;
      private static BitmapImage s_LostConnectionsImage;
      private static BitmapImage s_ReconnectionsImage;
      private static BitmapImage s_TelemetryImage;
      private static BitmapImage s_TelemetryFailedImage;
      private static BitmapImage s_TransceiverResetsImage;
      private static BitmapImage s_TransceiverDBVImage;

      private static BitmapImage s_AlarmImage;
      private static BitmapImage s_EventImage;
      private static BitmapImage s_GlobalExceptionsImage;
      private static BitmapImage s_InformationImage;
      private static BitmapImage s_RunTimeClockImage;
      private static BitmapImage s_ShutdownImage;
      private static BitmapImage s_StartupImage;
      private static BitmapImage s_TrackingTimeClockImage;
      private static BitmapImage s_UserTransactionImage;
      private static BitmapImage s_WarningImage;

      private static BitmapImage s_AlarmCriticalImage;
      private static BitmapImage s_AlarmHighImage;
      private static BitmapImage s_AlarmLowImage;

      private static BitmapImage s_LeafImage;
      private static BitmapImage s_DefaultImage;

      /// <summary>
      /// Header backgrounds for three states: selected without focus, selected with focus, and not
      /// selected. The not-selected brush is black, matching the background every Create method
      /// gives a new panel.
      /// </summary>
      private static SolidColorBrush s_SelectedItemBrush;
      private static SolidColorBrush s_SelectedFocusedItemBrush;
      private static SolidColorBrush s_DeSelectedItemBrush;

      /// <summary>
      /// Label point size and fixed row height, both in WPF device-independent units, so rows line
      /// up at the same spacing whatever size the icon is.
      /// </summary>
      private static int s_FontSize;
      private static int s_LeafSpacing;

      /// <summary>
      /// Runs once, before the first item is created or any static member is used. Brushes and
      /// sizes are assigned before CreateResources, so they are valid even when image loading fails
      /// partway.
      /// </summary>
      static UsageCounterTreeViewItem () {
         GotMouseFocusEvent = null;
         s_ModuleName = Path.GetFileNameWithoutExtension (Assembly.GetExecutingAssembly ().Location);
         s_ImageURIbase = @"pack://application:,,,/" + s_ModuleName + @";component/Images/";

         s_AcousticCyclesImage = null;
         s_AcousticCyclesFailedImage = null;
         s_LostConnectionsImage = null;
         s_ReconnectionsImage = null;
         s_TelemetryImage = null;
         s_TelemetryFailedImage = null;
         s_TransceiverResetsImage = null;
         s_TransceiverDBVImage = null;

         s_AlarmImage = null;
         s_EventImage = null;
         s_GlobalExceptionsImage = null;
         s_InformationImage = null;
         s_RunTimeClockImage = null;
         s_ShutdownImage = null;
         s_StartupImage = null;
         s_TrackingTimeClockImage = null;
         s_UserTransactionImage = null;
         s_WarningImage = null;
         s_AlarmCriticalImage = null;
         s_AlarmHighImage = null;
         s_AlarmLowImage = null;

         s_LeafImage = null;
         s_DefaultImage = null;

         // A dark blue tint marks selected-and-focused, a near-black grey marks plain selection;
         // both stay close to the black rows.
         s_SelectedItemBrush = new SolidColorBrush (Color.FromRgb (20, 20, 20));
         s_SelectedFocusedItemBrush = new SolidColorBrush (Color.FromRgb (26, 26, 80));
         s_DeSelectedItemBrush = Brushes.Black;

         s_FontSize = 14;
         s_LeafSpacing = 30;
         CreateResources ();
      }

      /// <summary>
      /// Only padding is set here; Header, FullPath and the rest come later from a Create method.
      /// </summary>
      public UsageCounterTreeViewItem () {
         Padding = new Thickness (2);
      }


      /// <summary>
      /// Loads every icon from embedded resources under s_ImageURIbase. All loads share one try
      /// block, so the first failure stops the rest: that image and every one listed after it stay
      /// null, and the failure is logged once. An Image whose Source is null draws nothing, so
      /// items using a missing icon show none, and the order of this list decides which icons
      /// survive a failure.
      /// </summary>
      private static void CreateResources () {
         try {
            s_AcousticCyclesImage = new BitmapImage ();
            // A BitmapImage accepts UriSource only between BeginInit and EndInit; setting it
            // afterwards throws InvalidOperationException.
            s_AcousticCyclesImage.BeginInit ();
            s_AcousticCyclesImage.UriSource = new Uri (s_ImageURIbase + "AcousticCycles24x24.png");
            s_AcousticCyclesImage.EndInit ();

            s_AcousticCyclesFailedImage = new BitmapImage ();
            s_AcousticCyclesFailedImage.BeginInit ();
            s_AcousticCyclesFailedImage.UriSource = new Uri (s_ImageURIbase + "AcousticCyclesFailed24x24.png");
            s_AcousticCyclesFailedImage.EndInit ();

            s_LostConnectionsImage = new BitmapImage ();
            s_LostConnectionsImage.BeginInit ();
            s_LostConnectionsImage.UriSource = new Uri (s_ImageURIbase + "LostConnections24x24.png");
            s_LostConnectionsImage.EndInit ();

            s_ReconnectionsImage = new BitmapImage ();
            s_ReconnectionsImage.BeginInit ();
            s_ReconnectionsImage.UriSource = new Uri (s_ImageURIbase + "ReConnections24x24.png");
            s_ReconnectionsImage.EndInit ();

            s_TelemetryImage = new BitmapImage ();
            s_TelemetryImage.BeginInit ();
            s_TelemetryImage.UriSource = new Uri (s_ImageURIbase + "Telemetry24x24.png");
            s_TelemetryImage.EndInit ();

            s_TelemetryFailedImage = new BitmapImage ();
            s_TelemetryFailedImage.BeginInit ();
            s_TelemetryFailedImage.UriSource = new Uri (s_ImageURIbase + "TelemetryFail24x24.png");
            s_TelemetryFailedImage.EndInit ();

            s_TransceiverResetsImage = new BitmapImage ();
            s_TransceiverResetsImage.BeginInit ();
            s_TransceiverResetsImage.UriSource = new Uri (s_ImageURIbase + "TransceiverResets24x24.png");
            s_TransceiverResetsImage.EndInit ();

            s_TransceiverDBVImage = new BitmapImage ();
            s_TransceiverDBVImage.BeginInit ();
            s_TransceiverDBVImage.UriSource = new Uri (s_ImageURIbase + "TransceiverDBVspan24x24.png");
            s_TransceiverDBVImage.EndInit ();

            s_AlarmImage = new BitmapImage ();
            s_AlarmImage.BeginInit ();
            s_AlarmImage.UriSource = new Uri (s_ImageURIbase + "Alarm24x24.png");
            s_AlarmImage.EndInit ();

            s_EventImage = new BitmapImage ();
            s_EventImage.BeginInit ();
            s_EventImage.UriSource = new Uri (s_ImageURIbase + "Events24x24.png");
            s_EventImage.EndInit ();

            s_GlobalExceptionsImage = new BitmapImage ();
            s_GlobalExceptionsImage.BeginInit ();
            s_GlobalExceptionsImage.UriSource = new Uri (s_ImageURIbase + "GlobalExceptions24x24.png");
            s_GlobalExceptionsImage.EndInit ();

            s_InformationImage = new BitmapImage ();
            s_InformationImage.BeginInit ();
            s_InformationImage.UriSource = new Uri (s_ImageURIbase + "Information24x24.png");
            s_InformationImage.EndInit ();

            s_RunTimeClockImage = new BitmapImage ();
            s_RunTimeClockImage.BeginInit ();
            s_RunTimeClockImage.UriSource = new Uri (s_ImageURIbase + "RunTimeClock24x24.png");
            s_RunTimeClockImage.EndInit ();

            s_ShutdownImage = new BitmapImage ();
            s_ShutdownImage.BeginInit ();
            s_ShutdownImage.UriSource = new Uri (s_ImageURIbase + "Shutdown24x24.png");
            s_ShutdownImage.EndInit ();

            s_StartupImage = new BitmapImage ();
            s_StartupImage.BeginInit ();
            s_StartupImage.UriSource = new Uri (s_ImageURIbase + "Startup24x24.png");
            s_StartupImage.EndInit ();

            s_TrackingTimeClockImage = new BitmapImage ();
            s_TrackingTimeClockImage.BeginInit ();
            s_TrackingTimeClockImage.UriSource = new Uri (s_ImageURIbase + "TrackingTimeClock24x24.png");
            s_TrackingTimeClockImage.EndInit ();

            s_UserTransactionImage = new BitmapImage ();
            s_UserTransactionImage.BeginInit ();
            s_UserTransactionImage.UriSource = new Uri (s_ImageURIbase + "UserTransaction24x24.png");
            s_UserTransactionImage.EndInit ();

            s_WarningImage = new BitmapImage ();
            s_WarningImage.BeginInit ();
            s_WarningImage.UriSource = new Uri (s_ImageURIbase + "Warning24x24.png");
            s_WarningImage.EndInit ();

            s_AlarmCriticalImage = new BitmapImage ();
            s_AlarmCriticalImage.BeginInit ();
            s_AlarmCriticalImage.UriSource = new Uri (s_ImageURIbase + "AlarmCritical24x24.png");
            s_AlarmCriticalImage.EndInit ();

            s_AlarmHighImage = new BitmapImage ();
            s_AlarmHighImage.BeginInit ();
            s_AlarmHighImage.UriSource = new Uri (s_ImageURIbase + "AlarmHigh24x24.png");
            s_AlarmHighImage.EndInit ();

            s_AlarmLowImage = new BitmapImage ();
            s_AlarmLowImage.BeginInit ();
            s_AlarmLowImage.UriSource = new Uri (s_ImageURIbase + "AlarmLow24x24.png");
            s_AlarmLowImage.EndInit ();



            // The leaf icon is 16x16 while the others are 24x24; with Stretch.None each is drawn
            // at its own size inside the fixed-height row.
            s_LeafImage = new BitmapImage ();
            s_LeafImage.BeginInit ();
            s_LeafImage.UriSource = new Uri (s_ImageURIbase + "Leaf16x16.png");
            s_LeafImage.EndInit ();

            // Fallback icon that all three GetBitmapImageFrom methods return for any value they do
            // not list.
            s_DefaultImage = new BitmapImage ();
            s_DefaultImage.BeginInit ();
            s_DefaultImage.UriSource = new Uri (s_ImageURIbase + "BrowserFolderClosedIcon24x24.png");
            s_DefaultImage.EndInit ();

         } catch (Exception e) {
            WindowsEvent.Log (e, "UsageCounterTreeViewItem failed to create bitmap image from resources");
         }
      }


      /// <summary>
      /// Backslash-terminated chain of names from the root down: a root is its name plus a
      /// backslash and every child adds its own name and a backslash to the parent's path, e.g. A\
      /// then A\B\. Null until a Create method reaches that step.
      /// </summary>
      public string FullPath { get; set; }


      /// <summary>
      /// Null for category root nodes; the other Create methods set it to the parent they were
      /// given.
      /// </summary>
      public UsageCounterTreeViewItem ParentItem { get; set; }

      /// <summary>
      /// The counter behind this item: set for event and device leaves, set on a category node only
      /// when its list holds exactly one counter, otherwise null.
      /// </summary>
      public Counter Counter { get; set; }

      /// <summary>
      /// True only for nodes built by a CreateCategoryNode overload.
      /// </summary>
      public bool IsDrive { get; set; }




      /// <summary>
      /// Reads or replaces the whole label in the header's second child, which holds the bracketed
      /// count as well as the name, e.g. [   42]  Name, so setting it drops the count unless the
      /// new value includes one. The getter returns an empty string and the setter does nothing
      /// unless the header has exactly two children and the second is a TextBlock. A header that is
      /// not a StackPanel, including one never set, makes sp null and throws
      /// NullReferenceException.
      /// </summary>
      public string Text {
         get {
            string sIdentifier = string.Empty;

            StackPanel sp = Header as StackPanel;
            if (sp.Children.Count == 2) {
               TextBlock tb = sp.Children[1] as TextBlock;
               if (tb != null) {
                  sIdentifier = tb.Text;
               }
            }
            return (sIdentifier);
         }

         set {
            StackPanel sp = Header as StackPanel;
            if (sp.Children.Count == 2) {
               TextBlock tb = sp.Children[1] as TextBlock;
               if (tb != null) {
                  tb.Text = value;
               }
            }
         }
      }


      /// <summary>
      /// Passes straight through to the base property, so it behaves the same whichever reference
      /// type is used.
      /// </summary>
      public new bool IsExpanded {
         get {
            return (base.IsExpanded);
         }
         set {
            base.IsExpanded = value;
         }
      }

      /// <summary>
      /// Because this hides the base property with new, the repaint below runs only when the
      /// property is set through a UsageCounterTreeViewItem reference. Selection changed through a
      /// TreeViewItem reference or by the TreeView itself skips it, and the background then follows
      /// the focus overrides and OnUnselected.
      /// </summary>
      public new bool IsSelected {
         get {
            return (base.IsSelected);
         }
         set {
            base.IsSelected = value;

            StackPanel sp = Header as StackPanel;

            if (base.IsSelected) {
               // Chooses the focused brush when the item already holds focus at the moment it is
               // selected in code, so it looks the same as an item selected by a click.
               if (IsFocused) {
                  sp.Background = s_SelectedFocusedItemBrush;
               } else {
                  sp.Background = s_SelectedItemBrush;
               }
            } else {
               sp.Background = s_DeSelectedItemBrush;
            }
         }
      }

      /// <summary>
      /// Runs the base handler, which selects the item, then repaints, then notifies listeners.
      /// Despite the event's name, it fires for keyboard focus as well as mouse clicks.
      /// </summary>
      protected override void OnGotFocus (RoutedEventArgs e) {
         base.OnGotFocus (e);

         StackPanel sp = Header as StackPanel;

         // Reads base.IsSelected directly; a focused item that is not selected keeps the plain
         // black background.
         if (base.IsSelected) {
            sp.Background = s_SelectedFocusedItemBrush;
         } else {
            sp.Background = s_DeSelectedItemBrush;
         }

         // Null when nothing has subscribed; listeners receive FullPath, which is null for an item
         // whose Create method never reached that step.
         if (GotMouseFocusEvent != null) {
            GotMouseFocusEvent (FullPath);
         }
      }

      /// <summary>
      /// A selected item drops from the focused brush to the plain selected brush when focus leaves
      /// it.
      /// </summary>
      protected override void OnLostFocus (RoutedEventArgs e) {
         StackPanel sp = Header as StackPanel;

         if (base.IsSelected) {
            sp.Background = s_SelectedItemBrush;
         } else {
            sp.Background = s_DeSelectedItemBrush;
         }

         base.OnLostFocus (e);
      }

      /// <summary>
      /// Returns the header to the unselected colour whenever the base deselects the item.
      /// </summary>
      protected override void OnUnselected (RoutedEventArgs e) {
         StackPanel sp = Header as StackPanel;
         sp.Background = s_DeSelectedItemBrush;

         base.OnUnselected (e);
      }

      /// <summary>
      /// Returns the full label including the count, so anything that shows or searches items by
      /// ToString sees the bracketed number too.
      /// </summary>
      public override string ToString () {
         return (Text);
      }


      /// <summary>
      /// Static, so one subscription hears focus changes from every item in every tree; subscribers
      /// stay referenced until they are removed.
      /// </summary>
      public static event GotMouseFocusDelegate GotMouseFocusEvent;

      /// <summary>
      /// Builds a leaf for one event counter: it reads the Message and EventID values, strips a
      /// severity prefix, and shows the count, an optional numeric ID and the message. The cleaned
      /// message is also the name added to the parent's FullPath. Any exception is logged and
      /// swallowed; the item's properties are assigned only after the panel is complete, so an
      /// early failure leaves it without a header, counter or path.
      /// </summary>
      public void CreateEventLeafNode (UsageCounterTreeViewItem parentItem, Counter counter) {
         try {
            string message = counter.GetValue ("Message");
            string ecode = counter.GetValue ("EventID");
            // The first six characters are removed without checking the match length; a message
            // shorter than six throws ArgumentOutOfRangeException, which the catch below logs.
            if (CounterComparer.SeverityMatcher.Match (message).Success) {
               // Remove the severity prefix off the front of the event message.
               message = message.Remove (0, 6);
            }

            string sCounterName = message;

            // Create Panel
            StackPanel sp = new StackPanel ();
            sp.Orientation = Orientation.Horizontal;
            sp.Background = Brushes.Black;
            sp.VerticalAlignment = VerticalAlignment.Center;

            sp.SnapsToDevicePixels = true;
            // Height is fixed at s_LeafSpacing; a Width of NaN means Auto, so the panel sizes to
            // its content.
            sp.Height = s_LeafSpacing;
            sp.Width = double.NaN;


            // Add leaf image
            Image image = new Image ();
            image.Source = s_LeafImage;
            // Stretch.None draws the bitmap at its own pixel size; together with aliased edges and
            // nearest-neighbour scaling this keeps the small icon crisp.
            image.Stretch = Stretch.None;
            image.SetValue (RenderOptions.EdgeModeProperty, EdgeMode.Aliased); // Gives sharp pixels, Remove for smooth image
            image.SetValue (RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock tb = new TextBlock ();
            tb.Foreground = Brushes.SteelBlue;
            tb.FontSize = s_FontSize;
            tb.Height = double.NaN;
            tb.Width = double.NaN;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Center;
            // Seven units on each side keep the label apart from the icon and from the row's right
            // edge.
            tb.Margin = new Thickness (7, 0, 7, 0);

            // Add counter value and name
            tb.Text = "[" + string.Format ("{0,5:#####}", counter.Count) + "]";
            if (ecode != null) {
               // EventID must be an integer string; anything else makes int.Parse throw
               // FormatException, which the catch logs, leaving the item unbuilt. Parsing also
               // drops leading zeros, so 0042 shows as ID=   42.
               int ecodeValue = int.Parse (ecode);
               tb.Text += " ID=" + string.Format ("{0,5:#####}", ecodeValue);
            }

            tb.Text += "  " + sCounterName;

            sp.Children.Add (image);
            sp.Children.Add (tb);
            sp.Margin = new Thickness (-1, 0, 0, 0);

            IsDrive = false;
            Counter = counter;
            ParentItem = parentItem;
            Header = sp;
            // The visible text colour comes from the TextBlock's own SteelBlue value, which takes
            // precedence over this inherited black.
            Foreground = Brushes.Black;
            string prefix = parentItem.FullPath;
            // A parent path A\ and the message Disk full give A\Disk full\; two events with the
            // same cleaned message under one parent get the same path.
            FullPath = prefix + sCounterName + @"\";

         } catch (Exception e) {
            WindowsEvent.Log (e);
         }
      }

      /// <summary>
      /// Same layout as the event leaf, but the name is the counter's Device value and there is no
      /// ID column. A null Device value gives an empty name, and FullPath then becomes the parent
      /// path followed by one more backslash.
      /// </summary>
      public void CreateDeviceLeafNode (UsageCounterTreeViewItem parentItem, Counter counter) {
         try {
            string sCounterName = counter.GetValue ("Device");

            // Create Panel
            StackPanel sp = new StackPanel ();
            sp.Orientation = Orientation.Horizontal;
            sp.Background = Brushes.Black;
            sp.VerticalAlignment = VerticalAlignment.Center;

            sp.SnapsToDevicePixels = true;
            sp.Height = s_LeafSpacing;
            sp.Width = double.NaN;


            // Add leaf image
            Image image = new Image ();
            image.Source = s_LeafImage;
            image.Stretch = Stretch.None;
            image.SetValue (RenderOptions.EdgeModeProperty, EdgeMode.Aliased); // Gives sharp pixels, Remove for smooth image
            image.SetValue (RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock tb = new TextBlock ();
            tb.Foreground = Brushes.SteelBlue;
            tb.FontSize = s_FontSize;
            tb.Height = double.NaN;
            tb.Width = double.NaN;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = new Thickness (7, 0, 7, 0);

            // Add counter value and name
            tb.Text = "[" + string.Format ("{0,5:#####}", counter.Count) + "]";
            tb.Text += "  " + sCounterName;

            sp.Children.Add (image);
            sp.Children.Add (tb);
            sp.Margin = new Thickness (-1, 0, 0, 0);

            IsDrive = false;
            Counter = counter;
            ParentItem = parentItem;
            Header = sp;
            Foreground = Brushes.Black;
            string prefix = parentItem.FullPath;
            FullPath = prefix + sCounterName + @"\";

         } catch (Exception e) {
            WindowsEvent.Log (e);
         }
      }

      /// <summary>
      /// Builds the group node for one event type under a parent. It shows a total the caller
      /// passes in rather than a single counter's count, so Counter stays null, and the icon comes
      /// from an exact string match in GetBitmapImageFromEventType.
      /// </summary>
      public void CreateEventTypeNode (UsageCounterTreeViewItem parentItem, string sEventType, int nCumulativeCount) {
         try {
            string sCounterName = sEventType;

            StackPanel sp = new StackPanel ();
            sp.Orientation = Orientation.Horizontal;
            sp.Background = Brushes.Black;
            sp.VerticalAlignment = VerticalAlignment.Center;
            sp.SnapsToDevicePixels = true;
            sp.Height = s_LeafSpacing;
            sp.Width = double.NaN;

            Image image = new Image ();
            image.Source = GetBitmapImageFromEventType (sEventType);
            image.Stretch = Stretch.None;
            image.SetValue (RenderOptions.EdgeModeProperty, EdgeMode.Aliased); // Gives sharp pixels, Remove for smooth image
            image.SetValue (RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock tb = new TextBlock ();
            tb.Foreground = Brushes.SteelBlue;
            tb.FontSize = s_FontSize;
            tb.Height = double.NaN;
            tb.Width = double.NaN;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = new Thickness (7, 0, 7, 0);

            // Zero is written out because the # pattern prints nothing for zero. Otherwise the
            // number is right-aligned in five characters with two spaces after it, e.g. 42 gives [
            // 42  ], the same width as the zero text; a six-digit total widens the bracket.
            if (nCumulativeCount == 0) {
               tb.Text = "[    0  ]";
            } else {
               tb.Text = "[" + string.Format ("{0,5:######}", nCumulativeCount) + "  ]";
            }
            tb.Text += "  " + sCounterName;

            sp.Children.Add (image);
            sp.Children.Add (tb);
            sp.Margin = new Thickness (-1, 0, 0, 0);

            IsDrive = false;
            Counter = null;
            ParentItem = parentItem;
            Header = sp;
            Foreground = Brushes.Black;
            string prefix = parentItem.FullPath;
            FullPath = prefix + sCounterName + @"\";

         } catch (Exception e) {
            WindowsEvent.Log (e);
         }
      }

      /// <summary>
      /// Same as the event-type node, but the name is the severity's enum name and the icon is
      /// chosen by severity.
      /// </summary>
      public void CreateAlarmSeverityNode (UsageCounterTreeViewItem parentItem, Ixmebex.UsageCounters.eSeverity severity,
         int nCumulativeCount) {
         try {
            // The enum name is both the label and the path segment, e.g. eSeverity.Critical adds
            // Critical\ to the parent's path.
            string sCounterName = severity.ToString ();

            StackPanel sp = new StackPanel ();
            sp.Orientation = Orientation.Horizontal;
            sp.Background = Brushes.Black;
            sp.VerticalAlignment = VerticalAlignment.Center;
            sp.SnapsToDevicePixels = true;
            sp.Height = s_LeafSpacing;
            sp.Width = double.NaN;

            Image image = new Image ();
            image.Source = GetBitmapImageFromAlarmSeverity (severity);
            image.Stretch = Stretch.None;
            image.SetValue (RenderOptions.EdgeModeProperty, EdgeMode.Aliased); // Gives sharp pixels, Remove for smooth image
            image.SetValue (RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock tb = new TextBlock ();
            tb.Foreground = Brushes.SteelBlue;
            tb.FontSize = s_FontSize;
            tb.Height = double.NaN;
            tb.Width = double.NaN;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = new Thickness (7, 0, 7, 0);

            if (nCumulativeCount == 0) {
               tb.Text = "[    0  ]";
            } else {
               tb.Text = "[" + string.Format ("{0,5:######}", nCumulativeCount) + "  ]";
            }
            tb.Text += "  " + sCounterName;

            sp.Children.Add (image);
            sp.Children.Add (tb);
            sp.Margin = new Thickness (-1, 0, 0, 0);

            IsDrive = false;
            Counter = null;
            ParentItem = parentItem;
            Header = sp;
            Foreground = Brushes.Black;
            string prefix = parentItem.FullPath;
            FullPath = prefix + sCounterName + @"\";

         } catch (Exception e) {
            WindowsEvent.Log (e);
         }
      }


      /// <summary>
      /// Builds a root node: ParentItem is null and FullPath is just the name plus a backslash, so
      /// every path beneath starts from it. counters must not be null; its Count is read after the
      /// panel is built but before Header is assigned, so a null list leaves the item without a
      /// header.
      /// </summary>
      public void CreateCategoryNode (Category category, string sName, List<Counter> counters, int nCumulativeCount) {
         try {
            StackPanel sp = new StackPanel ();
            sp.Orientation = Orientation.Horizontal;
            sp.Background = Brushes.Black;
            sp.VerticalAlignment = VerticalAlignment.Center;
            sp.SnapsToDevicePixels = true;
            sp.Height = s_LeafSpacing;
            sp.Width = double.NaN;


            Image image = new Image ();
            image.Source = GetBitmapImageFromCategory (category);
            image.Stretch = Stretch.None;
            image.SetValue (RenderOptions.EdgeModeProperty, EdgeMode.Aliased); // Gives sharp pixels, Remove for smooth image
            image.SetValue (RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock tb = new TextBlock ();
            tb.Foreground = Brushes.SteelBlue;
            tb.FontSize = s_FontSize;
            tb.Height = double.NaN;
            tb.Width = double.NaN;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = new Thickness (7, 0, 7, 0);

            if (nCumulativeCount == 0) {
               tb.Text = "[    0  ]";
            } else {
               tb.Text = "[" + string.Format ("{0,5:######}", nCumulativeCount) + "  ]";
            }
            tb.Text += "  " + sName;

            sp.Children.Add (image);
            sp.Children.Add (tb);
            sp.Margin = new Thickness (-1, 0, 0, 0);

            IsDrive = true;
            Counter = null;
            // An empty list or one with several counters leaves Counter null, so the root then
            // carries only the total.
            if (counters.Count == 1) {
               // For drive with only one counter we attach that counter to the head node of the drive 
               Counter = counters[0];
            }
            ParentItem = null;
            Header = sp;
            Foreground = Brushes.Black;
            FullPath = sName + @"\";

         } catch (Exception e) {
            WindowsEvent.Log (e);
         }
      }

      /// <summary>
      /// Overload for fractional totals, picked when the caller passes a double; the count column
      /// shows one decimal place, and everything else matches the int overload.
      /// </summary>
      public void CreateCategoryNode (Category category, string sName, List<Counter> counters, double dCumulativeCount) {
         try {
            StackPanel sp = new StackPanel ();
            sp.Orientation = Orientation.Horizontal;
             sp.Background = Brushes.Black;
             sp.VerticalAlignment = VerticalAlignment.Center;
            sp.SnapsToDevicePixels = true;
            sp.Height = s_LeafSpacing;
            sp.Width = double.NaN;

            Image image = new Image ();
            image.Source = GetBitmapImageFromCategory (category);
            image.Stretch = Stretch.None;
            image.SetValue (RenderOptions.EdgeModeProperty, EdgeMode.Aliased); // Gives sharp pixels, Remove for smooth image
            image.SetValue (RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock tb = new TextBlock ();
            tb.Foreground = Brushes.SteelBlue;
            tb.FontSize = s_FontSize;
            tb.Height = double.NaN;
            tb.Width = double.NaN;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = new Thickness (7, 0, 7, 0);

            // Anything under 0.1, negatives included, shows as [    0.0]; zero would otherwise
            // format as .0 because # prints no leading digit. Otherwise {0,7:#####.0} right-aligns
            // in seven characters with one decimal: 12.34 gives [   12.3], and 0.5 gives [
            // .5].
            if (dCumulativeCount < 0.1) {
               tb.Text = "[    0.0]";
            } else {
               tb.Text = "[" + string.Format ("{0,7:#####.0}", dCumulativeCount) + "]";
            }
            tb.Text += "  " + sName;

            sp.Children.Add (image);
            sp.Children.Add (tb);
            sp.Margin = new Thickness (-1, 0, 0, 0);

            IsDrive = true;
            Counter = null;
            if (counters.Count == 1) {
               // For drive with only one counter we attach that counter to the head node of the drive 
               Counter = counters[0];
            }
            ParentItem = null;
            Header = sp;
            Foreground = Brushes.Black;
            FullPath = sName + @"\";

         } catch (Exception e) {
            WindowsEvent.Log (e);
         }
      }

      /// <summary>
      /// Maps a category to its icon; the five transmit categories and five transmit-failure
      /// categories share the general telemetry and telemetry-failure icons. Any other value gets
      /// the default folder icon, and the result is null if CreateResources failed before loading
      /// that icon.
      /// </summary>
      private BitmapImage GetBitmapImageFromCategory (Category category) {
         BitmapImage bitmap = null;

         switch (category) {
         case Category.CounterAcousticCycle:
            bitmap = s_AcousticCyclesImage;
            break;
         case Category.CounterAcousticCycleFailed:
            bitmap = s_AcousticCyclesFailedImage;
            break;
         case Category.CounterAcousticConnectionFailed:
            bitmap = s_LostConnectionsImage;
            break;
         case Category.CounterAcousticReconnection:
            bitmap = s_ReconnectionsImage;
            break;
         case Category.CounterTelemetrySuccessCount:
            bitmap = s_TelemetryImage;
            break;
         case Category.CounterTelemetryFailure:
            bitmap = s_TelemetryFailedImage;
            break;
         case Category.CounterTransceiverReset:
            bitmap = s_TransceiverResetsImage;
            break;
         case Category.CounterTransceiverDBV:
            bitmap = s_TransceiverDBVImage;
            break;
         case Category.CounterEventCount:
            bitmap = s_EventImage;
            break;
         case Category.CounterExceptionCount:
            bitmap = s_GlobalExceptionsImage;
            break;
         case Category.CounterStartupCount:
            bitmap = s_StartupImage;
            break;
         case Category.CounterShutdownCount:
            bitmap = s_ShutdownImage;
            break;
         case Category.CounterRuntimeHours:
            bitmap = s_RunTimeClockImage;
            break;
         case Category.CounterTrackingTime:
            bitmap = s_TrackingTimeClockImage;
            break;
         case Category.CounterTelemetryXmitEFA:
         case Category.CounterTelemetryXmitES:
         case Category.CounterTelemetryXmitER:
         case Category.CounterTelemetryXmitEC:
         case Category.CounterTelemetryXmitQ:
            bitmap = s_TelemetryImage;
            break;
         case Category.CounterTelemetryXmitFailEFA:
         case Category.CounterTelemetryXmitFailES:
         case Category.CounterTelemetryXmitFailER:
         case Category.CounterTelemetryXmitFailEC:
         case Category.CounterTelemetryXmitFailQ:
            bitmap = s_TelemetryFailedImage;
            break;

         default:
            bitmap = s_DefaultImage;
            break;
         }
         return (bitmap);
      }


      /// <summary>
      /// Exact, case-sensitive match on the caller's label; any other spelling, or null, falls to
      /// the default icon.
      /// </summary>
      private BitmapImage GetBitmapImageFromEventType (string sEventType) {
         BitmapImage bitmap = null;

         switch (sEventType) {
         case "System Alarms":
            bitmap = s_AlarmImage;
            break;
         case "System Warnings":
            bitmap = s_WarningImage;
            break;
         case "System Informations":
            bitmap = s_InformationImage;
            break;
         case "User Transactions":
            bitmap = s_UserTransactionImage;
            break;
         default:
            bitmap = s_DefaultImage;
            break;
         }
         return (bitmap);
      }

      /// <summary>
      /// Critical, High and Low each have their own icon; any other severity value gets the
      /// default.
      /// </summary>
      private BitmapImage GetBitmapImageFromAlarmSeverity (eSeverity severity) {
         BitmapImage bitmap = null;

         switch (severity) {
         case eSeverity.Critical:
            bitmap = s_AlarmCriticalImage;
            break;
         case eSeverity.High:
            bitmap = s_AlarmHighImage;
            break;
         case eSeverity.Low:
            bitmap = s_AlarmLowImage;
            break;

         default:
            bitmap = s_DefaultImage;
            break;
         }
         return (bitmap);
      }
   }
}
