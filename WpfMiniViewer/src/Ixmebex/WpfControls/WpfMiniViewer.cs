/*
 * Hosts a MiniViewerElement of event rows above a strip holding the status text, a spinning wait
 * image and Retry, Ignore and Cancel buttons. ProcessItem adds each message as a row. For command
 * sequence events it also records the sequence's state in a queue keyed by UID.
 * ProcessCommandInteractionQueue then drops finished or uncancellable entries from the oldest end
 * and shows the buttons for the first entry that still needs the operator. A button click marks
 * that entry Finished, reprocesses the queue and then raises the matching event with its UID. A 50
 * ms dispatcher timer, started on Loaded, drives the row pulse and the spinner frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    /// <summary> Interaction logic for WpfMiniViewer.xaml </summary>
    public partial class WpfMiniViewer : UserControl
    {
        /// <summary>
        /// Signature of the Retry, Ignore and Cancel events; the argument is the UID of the oldest
        /// queued entry, whose prompt was showing when the button was clicked.
        /// </summary>
        public delegate void ButtonEventDelegate(long uid);

        /// <summary>
        /// Raised only on a left-button double-click over the row element, and only when a handler
        /// is attached.
        /// </summary>
        public event System.Action LaunchEventViewerEvent;
        public event ButtonEventDelegate RetryButtonEvent;
        public event ButtonEventDelegate IgnoreButtonEvent;
        public event ButtonEventDelegate CancelButtonEvent;

        /// <summary>
        /// Lifecycle of a command sequence entry. UpdateCommandInteractionQueue copies only
        /// StartedWithCancel, StartedWithoutCancel, Finished and Finished_RetryIgnoreRequired onto
        /// an existing entry, so an Executing or Unknown event keeps the earlier state and replaces
        /// only the text.
        /// </summary>
        public enum State
        {
            Unknown,
            StartedWithCancel,
            StartedWithoutCancel,
            Executing,
            Finished,
            Finished_RetryIgnoreRequired,
            Integration,
            Deployment,
            Deployed,
            Recovery,
            Recovered
        }

        /// <summary>
        /// One command sequence entry in the interaction queue, matched by UID; its State and Text
        /// are overwritten in place when a later event for the same UID arrives.
        /// </summary>
        public class StateItem
        {
            public StateItem(long uid, string text, State state)
            {
                UID = uid;
                Text = text;
                State = state;
            }

            public long UID { get; set; }
            public State State { get; set; }
            public string Text { get; set; }
        }

        #region Public Data Members

        /// <summary>
        /// Pending command sequences, newest first: unseen UIDs are added with AddFirst, so Last is
        /// the oldest entry and the only one whose prompt is shown. UpdateCommandInteractionQueue
        /// adds a UID only when it is not already present.
        /// </summary>
        public LinkedList<StateItem> m_CommandInteractionQueue = new LinkedList<StateItem>();

        #endregion Public Data Members

        #region Private Data Members

        /// <summary>
        /// Assembly file name without extension, used as the assembly name in the pack URI so the
        /// wait images resolve from this assembly's resources.
        /// </summary>
        private static string s_ModuleName = System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
        private static string s_ImageURIbase = "pack://application:,,,/" + s_ModuleName + ";component/Images/";

        /// <summary>
        /// True only while a Retry/Ignore/Cancel prompt is shown; while it is set, each timer tick
        /// pulses the flagged row.
        /// </summary>
        private bool m_bThrobRequired = false;

        /// <summary>
        /// Static, so the 24 frames and the current frame index are shared by every viewer, and
        /// each visible viewer's tick advances the same index.
        /// </summary>
        private static BitmapImage[] m_WaitImages = new BitmapImage[24];
        private static int m_nWaitIndex = 0;

        /// <summary>
        /// The interval is set to 50 ms and the timer is started in UserControl_Loaded, not here.
        /// </summary>
        private DispatcherTimer m_DispatcherTimer = new DispatcherTimer();
        private int m_ColorScheme = 0; // Light is default.
        /// <summary>
        /// A single reusable tooltip, opened by hand from MouseMove over the status text and closed
        /// on MouseLeave.
        /// </summary>
        private ToolTip m_Tooltip = new ToolTip();

        #endregion Private Data Members

        #region Visual elements

        public static Color HighlightTextColor = Colors.PowderBlue;
        public static Color AlarmTextColor = Colors.Red;
        public static Color WarningTextColor = Colors.Orange;
        public static Color NormalTextColor = Colors.PowderBlue;
        public static Color LineColor = Colors.DimGray;
        public static Color BorderColor = Colors.PowderBlue;

        public static int Indent = 15;

        #endregion Visualelements

        /// <summary>
        /// Pulse range and speed: the opacity moves by (255 - 140) / 3 = 38 per step, because
        /// integer division truncates 38.33.
        /// </summary>
        private static readonly byte MinThrobOpacity = 140;
        private static readonly byte MaxThrobOpacity = 255;
        private static readonly int ThrobSteps = 3;

        /// <summary>
        /// Shared pulse state: -1 while fading down, 1 while rising. ThrobOpacity holds the current
        /// value and starts at the maximum.
        /// </summary>
        private static int ThrobDirection = -1;
        public static byte ThrobOpacity = WpfMiniViewer.MaxThrobOpacity;

        /// <summary>
        /// One gamma effect shared by all instances, so setting ColorScheme on any viewer changes
        /// the gamma for every viewer that uses it.
        /// </summary>
        private static WpfShaderEffectLibrary.Gamma m_GammaFilter = new WpfShaderEffectLibrary.Gamma();

        #region Public Constructor

        /// <summary>
        /// Builds the 24 spinner frames, one per 15 degrees. Frame i loads Wait followed by i*15
        /// written as three digits, so i = 1 gives Wait015.png and i = 23 gives Wait345.png. An
        /// exception is logged and leaves that slot and all later ones null.
        /// </summary>
        static WpfMiniViewer()
        {
            try
            {
                for (int i = 0; i < m_WaitImages.Length; i++)
                {
                    int angle = i * 15;
                    string angleText = angle.ToString("D3");

                    var image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(s_ImageURIbase + "Wait" + angleText + ".png");
                    image.EndInit();

                    m_WaitImages[i] = image;
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Wires the row element back to this control, hooks the size, timer and tooltip handlers,
        /// and styles the tooltip. At run time every prompt element starts hidden; in the designer
        /// they stay visible.
        /// </summary>
        public WpfMiniViewer()
        {
            InitializeComponent();

            Unloaded += WpfMiniViewer_Unloaded;

            try
            {
                // Applies the shared gamma effect; WpfMiniViewer_Unloaded detaches it again.
                this.Effect = m_GammaFilter;

                var borderBrush = new SolidColorBrush(BorderColor);

                var brush = new SolidColorBrush(HighlightTextColor);
                m_StatusText.Foreground = brush;

                // Gives the row element a back reference to this control.
                m_MiniViewerElement.WpfMiniViewer = this;

                SizeChanged += SizeChangedHandler;

                m_DispatcherTimer.Tick += new EventHandler(m_DispatcherTimer_Tick);

                m_StatusText.MouseMove += m_StatusText_MouseMove;
                m_StatusText.MouseLeave += m_StatusText_MouseLeave;

                if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                {
                    m_CancelButton.Visibility = System.Windows.Visibility.Hidden;
                    m_IgnoreButton.Visibility = System.Windows.Visibility.Hidden;
                    m_RetryButton.Visibility = System.Windows.Visibility.Hidden;
                    m_WaitImage.Visibility = System.Windows.Visibility.Hidden;
                    m_Rectangle.Stop();
                    m_StatusText.Visibility = System.Windows.Visibility.Hidden;
                    m_StatusText.Text = "";
                }

                m_Tooltip.HasDropShadow = true;
                m_Tooltip.FontSize = 14;
                m_Tooltip.FontFamily = new FontFamily("Segoe UI");
                m_Tooltip.Background = new SolidColorBrush(Color.FromRgb(30, 30, 30));
                m_Tooltip.Foreground = Brushes.Yellow;
                m_Tooltip.CustomPopupPlacementCallback = CustomPlacementHandler;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Detaches the shared static gamma effect when this control is unloaded.
        /// </summary>
        private void WpfMiniViewer_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Effect = null;
            m_DispatcherTimer.Stop();
        }

        private void m_StatusText_MouseLeave(object sender, MouseEventArgs e)
        {
            m_Tooltip.IsOpen = false;
        }

        /// <summary>
        /// Opens the tooltip once per hover, and only when there is status text. The content is the
        /// text at the moment of opening, so a change made while the tooltip is open shows only
        /// after the mouse leaves and returns.
        /// </summary>
        private void m_StatusText_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(m_StatusText.Text))
                {
                    if (!m_Tooltip.IsOpen)
                    {
                        m_Tooltip.IsOpen = true;
                        m_Tooltip.PlacementTarget = m_StatusText;
                        m_Tooltip.Placement = PlacementMode.Custom;

                        m_Tooltip.Content = m_StatusText.Text;
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Puts the tooltip's top-left corner one pixel left of the status text's top-left corner.
        /// Vertical is named as the axis along which WPF may move it if it would run off screen.
        /// </summary>
        private CustomPopupPlacement[] CustomPlacementHandler(Size popupSize, Size targetSize, Point offset)
        {
            var m_CustomPopupPlacement = new CustomPopupPlacement(new Point(-1, 0), PopupPrimaryAxis.Vertical);

            return new[] { m_CustomPopupPlacement };
        }

        /// <summary>
        /// Row positions depend on the control size, so the bounds are recomputed before redrawing.
        /// </summary>
        private void SizeChangedHandler(object sender, SizeChangedEventArgs e)
        {
            try
            {
                m_MiniViewerElement.RecalculateRowBounds();
                m_MiniViewerElement.UpdateVisuals();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region Public Visual Properties

        /// <summary>
        /// Exposes the background canvas that carries the Clear context menu.
        /// </summary>
        public Canvas Canvas { get { return m_Canvas; } }

        /// <summary>
        /// These pass straight through to the row element; no value checks are done here.
        /// </summary>
        public int FadeIntervalMS { get { return m_MiniViewerElement.FadeIntervalMS; } set { m_MiniViewerElement.FadeIntervalMS = value; } }
        public bool DeleteRowWhenBelowOpacityThreshold { get { return m_MiniViewerElement.DeleteRowWhenBelowOpacityThreshold; } set { m_MiniViewerElement.DeleteRowWhenBelowOpacityThreshold = value; } }
        public int OpacityThreshold { get { return m_MiniViewerElement.OpacityThreshold; } set { m_MiniViewerElement.OpacityThreshold = value; } }

        /// <summary>
        /// Picks the gamma for the shared filter: 0 gives 0.6, 1 gives 0.8, 3 gives 1.2, and any
        /// other value, including 2, gives 1.0. The number is stored whether or not it matches a
        /// case.
        /// </summary>
        public int ColorScheme
        {
            get { return m_ColorScheme; }
            set
            {
                try
                {
                    m_ColorScheme = value;

                    switch (m_ColorScheme)
                    {
                        case 0: // Light theme.
                            m_GammaFilter.GammaValue = 0.6f; // Rebalance.
                            break;
                        case 1: // Dark theme.
                            m_GammaFilter.GammaValue = 0.8f; // Rebalance.
                            break;
                        default: // Night theme.
                            m_GammaFilter.GammaValue = 1.0f;
                            break;
                        case 3: // Slight tint.
                            m_GammaFilter.GammaValue = 1.2f; // Rebalance.
                            break;
                    }
                }
                catch (System.Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Advances the shared pulse one step and reverses at either bound. Going down from 255 it
        /// gives 217, 179, 141, then 103 is clamped to 140 and the direction flips. Going up it
        /// gives 178, 216, 254, then 292 is clamped to 255. A full cycle is eight calls, 400 ms at
        /// 50 ms. Every viewer's tick calls it, so with several viewers loaded the pulse advances
        /// once per tick of each.
        /// </summary>
        public static void UpdateThrobOpacity()
        {
            try
            {
                // Computed as int: on the way down, -1 * 115 / 3 gives -38.
                var difference = WpfMiniViewer.ThrobDirection * (WpfMiniViewer.MaxThrobOpacity - WpfMiniViewer.MinThrobOpacity) / WpfMiniViewer.ThrobSteps;

                int nNextThrobOpacity = WpfMiniViewer.ThrobOpacity;

                nNextThrobOpacity += difference;

                if (WpfMiniViewer.ThrobDirection == 1 && nNextThrobOpacity >= WpfMiniViewer.MaxThrobOpacity)
                {
                    nNextThrobOpacity = WpfMiniViewer.MaxThrobOpacity;
                    WpfMiniViewer.ThrobDirection = -1;
                }
                else if (WpfMiniViewer.ThrobDirection == -1 && nNextThrobOpacity <= WpfMiniViewer.MinThrobOpacity)
                {
                    nNextThrobOpacity = WpfMiniViewer.MinThrobOpacity;
                    WpfMiniViewer.ThrobDirection = 1;
                }

                // The clamps above keep the value within 140..255 before the byte cast.
                WpfMiniViewer.ThrobOpacity = (byte)nNextThrobOpacity;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Row visuals are initialised only once the control is loaded; the 50 ms timer then starts
        /// driving the pulse and the spinner.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                m_MiniViewerElement.InitializeVisuals();

                this.Effect = m_GammaFilter;

                m_DispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
                m_DispatcherTimer.Start();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Entry point for each message. Trailing periods, commas, spaces, colons and bars are
        /// trimmed, so "Done.. " becomes "Done". Non-sequence messages become Information rows with
        /// UID -1, whatever eventType was passed. Sequence messages keep their event type, get an
        /// EndOfSequence row when Finished, and then update and reprocess the queue. A null message
        /// throws inside the try and is only logged.
        /// </summary>
        public void ProcessItem(EventType eventType, string message, bool bIsCommandSequenceEvent, long uid, State state)
        {
            try
            {
                char[] trimChars = { '.', ',', ' ', ':', '|' };
                string text = message.TrimEnd(trimChars);

                RowType rowType = RowType.Normal;

                if (bIsCommandSequenceEvent)
                {
                    if (state == State.Finished)
                    {
                        rowType = RowType.EndOfSequence;
                    }

                    // The row is added before the queue is processed so that
                    // HighlightFirstRowWithUID and the row flagging below can find it.
                    AddRow(uid, text, eventType, rowType);

                    UpdateCommandInteractionQueue(new StateItem(uid, text, state));
                    ProcessCommandInteractionQueue();
                }
                else
                {
                    AddRow(-1, text, EventType.Information, rowType);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Merges an event into the queue. An existing UID gets the new text and, unless the state
        /// is Unknown or Executing, the new state. A UID not yet present is added at the front, so
        /// older entries stay ahead of it at the end.
        /// </summary>
        private void UpdateCommandInteractionQueue(StateItem newStateItem)
        {
            try
            {
                bool bFoundExistingItem = false;

                foreach (var item in m_CommandInteractionQueue)
                {
                    if (item.UID == newStateItem.UID)
                    {
                        switch (newStateItem.State)
                        {
                            case State.StartedWithCancel: item.State = newStateItem.State; break;
                            case State.StartedWithoutCancel: item.State = newStateItem.State; break;
                            case State.Finished: item.State = newStateItem.State; break;
                            case State.Finished_RetryIgnoreRequired: item.State = newStateItem.State; break;
                            case State.Unknown: break;
                        }

                        item.Text = newStateItem.Text;
                        bFoundExistingItem = true;
                        break;
                    }
                }

                if (!bFoundExistingItem)
                {
                    m_CommandInteractionQueue.AddFirst(newStateItem);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Resolves the queue from its oldest end. An oldest entry that is Finished or
        /// StartedWithoutCancel is removed and the loop checks the next oldest. StartedWithCancel
        /// shows Cancel, Finished_RetryIgnoreRequired shows all three buttons, and Unknown or
        /// Executing stops without touching the prompt. For example, if A is Finished with B
        /// StartedWithCancel behind it, A is removed and B's Cancel prompt appears. An empty queue
        /// hides everything.
        /// </summary>
        private void ProcessCommandInteractionQueue()
        {
            try
            {
                bool bRecheck;

                do // Keep recalculating queue until no more items can be cleaned up with logic below.
                {
                    if (m_CommandInteractionQueue.Count > 0)
                    {
                        var item = m_CommandInteractionQueue.Last.Value;

                        if (item.State == State.StartedWithoutCancel)
                        {
                            CloseCommandInteractionUI();
                            bRecheck = true;
                        }
                        else if (item.State == State.Finished)
                        {
                            CloseCommandInteractionUI();
                            bRecheck = true;
                        }
                        else
                        {
                            if (item.State == State.StartedWithCancel)
                            {
                                ShowCancelButton(item.Text, item.UID);
                                bRecheck = false;
                            }
                            else if (item.State == State.Finished_RetryIgnoreRequired)
                            {
                                ShowRetryIgnoreCancelButtons(item.Text, item.UID);
                                bRecheck = false;
                            }
                            else
                            {
                                bRecheck = false;
                            }
                        }
                    }
                    else
                    {
                        CloseCommandInteractionUI();
                        bRecheck = false;
                    }
                }
                while (bRecheck);

                // Rebuilds the row flags from scratch. For each queued UID only the first matching
                // row in Rows is flagged, because the inner loop stops at the first match.
                foreach (Row row in m_MiniViewerElement.Rows)
                {
                    row.UsedForCommandInteraction = false;
                }

                foreach (var item in m_CommandInteractionQueue)
                {
                    foreach (Row row in m_MiniViewerElement.Rows)
                    {
                        if (item.UID == row.UID)
                        {
                            row.UsedForCommandInteraction = true;
                            break;
                        }
                    }
                }

                // Redraws once, after all flags are set.
                m_MiniViewerElement.UpdateVisuals();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes the oldest entry, if any, and resets the buttons, pulse and highlight. It treats
        /// the Last entry as the one being closed, which is how ProcessCommandInteractionQueue
        /// calls it.
        /// </summary>
        private void CloseCommandInteractionUI()
        {
            try
            {
                if (m_CommandInteractionQueue.Count > 0)
                {
                    m_CommandInteractionQueue.RemoveLast();
                }

                HideAllButtons();
                ThrobOff();
                HighlightOff();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_MiniViewerElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((e.ChangedButton == MouseButton.Left) && e.ClickCount == 2 && LaunchEventViewerEvent != null)
                {
                    LaunchEventViewerEvent();
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Cancel always applies to the oldest queued entry, the one whose prompt is shown. That
        /// entry is marked Finished with empty text and the queue is reprocessed before
        /// CancelButtonEvent fires, so the next prompt, if any, is already on screen when handlers
        /// run.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                long uid = m_CommandInteractionQueue.Last.Value.UID;

                UpdateCommandInteractionQueue(new StateItem(uid, "", State.Finished));
                ProcessCommandInteractionQueue();

                if (CancelButtonEvent != null)
                {
                    CancelButtonEvent(uid);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same sequence as Cancel: the oldest entry is finished and the queue reprocessed before
        /// IgnoreButtonEvent is raised with its UID.
        /// </summary>
        private void m_IgnoreButton_Click(object sender, EventArgs e)
        {
            try
            {
                long uid = m_CommandInteractionQueue.Last.Value.UID;

                UpdateCommandInteractionQueue(new StateItem(uid, "", State.Finished));
                ProcessCommandInteractionQueue();

                if (IgnoreButtonEvent != null)
                {
                    IgnoreButtonEvent(uid);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same sequence as Cancel: the oldest entry is finished and the queue reprocessed before
        /// RetryButtonEvent is raised with its UID.
        /// </summary>
        private void m_RetryButton_Click(object sender, EventArgs e)
        {
            try
            {
                long uid = m_CommandInteractionQueue.Last.Value.UID;

                UpdateCommandInteractionQueue(new StateItem(uid, "", State.Finished));
                ProcessCommandInteractionQueue();

                if (RetryButtonEvent != null)
                {
                    RetryButtonEvent(uid);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        /// <summary>
        /// A thin wrapper; exceptions from the row element are logged rather than passed to the
        /// caller.
        /// </summary>
        public void AddRow(long uid, string text, EventType eventType, RowType type)
        {
            try
            {
                m_MiniViewerElement.AddRow(uid, text, eventType, type);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Stops the row pulse and clears the flag so the timer no longer calls PerformThrobUpdate.
        /// </summary>
        public void ThrobOff()
        {
            try
            {
                this.m_MiniViewerElement.ThrobOff();

                m_bThrobRequired = false;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void HighlightOff()
        {
            try
            {
                m_MiniViewerElement.HighlightOff();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes rows by id in the row element only; the interaction queue is left unchanged.
        /// </summary>
        public void RemoveRow(long id)
        {
            try
            {
                m_MiniViewerElement.RemoveRow(id);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Full reset of the rows, prompt strip, pulse flag and interaction queue. Unlike the
        /// context menu Clear, pending command sequences are dropped too, and no button events are
        /// raised for them.
        /// </summary>
        public void Clear()
        {
            try
            {
                m_MiniViewerElement.Clear();
                m_CancelButton.Visibility = System.Windows.Visibility.Hidden;
                m_IgnoreButton.Visibility = System.Windows.Visibility.Hidden;
                m_RetryButton.Visibility = System.Windows.Visibility.Hidden;
                m_WaitImage.Visibility = System.Windows.Visibility.Hidden;
                m_Rectangle.Stop();
                m_StatusText.Visibility = System.Windows.Visibility.Hidden;
                m_StatusText.Text = "";
                m_bThrobRequired = false;
                m_CommandInteractionQueue.Clear();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Runs every 50 ms. Advances the shared pulse value and pulses the flagged row while a
        /// Retry/Ignore prompt is showing. While the spinner is visible it steps one frame (15
        /// degrees), wrapping from frame 23 back to 0.
        /// </summary>
        private void m_DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                WpfMiniViewer.UpdateThrobOpacity();

                if (m_bThrobRequired)
                {
                    m_MiniViewerElement.PerformThrobUpdate();

                    // Rebuilds the status text brush at full alpha while keeping its RGB.
                    var existingBrush = m_StatusText.Foreground as SolidColorBrush;
                    var existingColor = existingBrush.Color;

                    byte throbOpacity = 255;

                    var color = Color.FromArgb(throbOpacity, existingColor.R, existingColor.G, existingColor.B);
                    var brush = new SolidColorBrush(color);
                    m_StatusText.Foreground = brush;
                }

                if (m_WaitImage.Visibility == System.Windows.Visibility.Visible)
                {
                    m_WaitImage.Source = m_WaitImages[m_nWaitIndex];

                    m_nWaitIndex++;

                    if (m_nWaitIndex >= m_WaitImages.Length)
                    {
                        m_nWaitIndex = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Prompt for a cancellable running sequence. Highlights the first row with the UID without
        /// pulsing it and shows the status text in that row's event colour. All three buttons are
        /// shown but only Cancel is enabled, inside a transparent rectangle with a steel blue
        /// border.
        /// </summary>
        public void ShowCancelButton(string status, long uid)
        {
            try
            {
                m_MiniViewerElement.HighlightFirstRowWithUID(uid);
                m_MiniViewerElement.ThrobOff();
                // Read after HighlightFirstRowWithUID, so the colour comes from the row just
                // highlighted.
                var highlightColor = RowVisual.GetTextColorForEventType(m_MiniViewerElement.GetHighlightedRowType());
                m_bThrobRequired = false;

                m_Rectangle.Start();
                m_Rectangle.Color = Colors.Transparent;
                m_Rectangle.OuterBorderBrush = Brushes.SteelBlue;

                m_StatusText.Visibility = System.Windows.Visibility.Visible;
                m_StatusText.Text = status;
                m_StatusText.Foreground = new SolidColorBrush(highlightColor);

                m_RetryButton.Visibility = System.Windows.Visibility.Visible;
                m_IgnoreButton.Visibility = System.Windows.Visibility.Visible;
                m_CancelButton.Visibility = System.Windows.Visibility.Visible;
                m_WaitImage.Visibility = System.Windows.Visibility.Visible;

                m_RetryButton.IsEnabled = false;
                m_IgnoreButton.IsEnabled = false;
                m_CancelButton.IsEnabled = true;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Prompt for a sequence that needs an operator decision. The row is highlighted and
        /// pulsed, the rectangle turns orange, the text takes the warning colour, and Retry, Ignore
        /// and Cancel are all enabled.
        /// </summary>
        public void ShowRetryIgnoreCancelButtons(string status, long uid)
        {
            try
            {
                m_MiniViewerElement.HighlightFirstRowWithUID(uid);
                m_MiniViewerElement.ThrobFirstRowWithUID(uid);
                m_bThrobRequired = true;
                var highlightColor = RowVisual.GetTextColorForEventType(m_MiniViewerElement.GetHighlightedRowType());

                m_Rectangle.Start();
                m_Rectangle.Color = Colors.Orange;
                m_Rectangle.OuterBorderBrush = Brushes.Orange;

                m_StatusText.Visibility = System.Windows.Visibility.Visible;
                m_StatusText.Text = status;
                m_StatusText.Foreground = new SolidColorBrush(WpfMiniViewer.WarningTextColor);

                m_RetryButton.Visibility = System.Windows.Visibility.Visible;
                m_IgnoreButton.Visibility = System.Windows.Visibility.Visible;
                m_CancelButton.Visibility = System.Windows.Visibility.Visible;
                m_WaitImage.Visibility = System.Windows.Visibility.Visible;

                m_RetryButton.IsEnabled = true;
                m_IgnoreButton.IsEnabled = true;
                m_CancelButton.IsEnabled = true;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Hides the prompt strip, stops the rectangle and clears the status text. Row highlight
        /// and pulse are left to the caller, as CloseCommandInteractionUI does.
        /// </summary>
        public void HideAllButtons()
        {
            try
            {
                m_Rectangle.Stop();
                m_StatusText.Visibility = System.Windows.Visibility.Hidden;
                m_StatusText.Text = "";

                m_RetryButton.Visibility = System.Windows.Visibility.Hidden;
                m_IgnoreButton.Visibility = System.Windows.Visibility.Hidden;
                m_CancelButton.Visibility = System.Windows.Visibility.Hidden;
                m_WaitImage.Visibility = System.Windows.Visibility.Hidden;

                m_RetryButton.IsEnabled = false;
                m_IgnoreButton.IsEnabled = false;
                m_CancelButton.IsEnabled = true;
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #region Event handlers

        /// <summary>
        /// The context menu Clear empties only the rows; the interaction queue, buttons and status
        /// text are untouched.
        /// </summary>
        private void ClearMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_MiniViewerElement.Clear();
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion Event handlers
    }
}
