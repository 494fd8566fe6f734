/*
 * Hosts a searchable event list beside a collapsible search panel, with a separate top-most
 * play/pause window kept over the list's lower-right corner. Initialize must supply the hub,
 * system manager and time provider before the form loads, because Load calls Subscribe, which does
 * nothing without a system manager. Subscribe registers LiveEventHandler for six event types,
 * builds the database proxy and runs the first queries. After that, the search panel's
 * StartEventQuery reruns the query with its selections. Live events may arrive on any thread and
 * are marshalled to the UI thread before the list and count label change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ixmebex.SystemManager;
using Ixmebex.UIControls;
using Ixmebex.Time;
using Ixmebex.EventModel;
using Ixmebex.NLogger.Repository;
using Ixmebex.Helpers;
using Ixmebex.UI;
using static Ixmebex.UIControls.AnimatedPanelControl;

namespace Ixmebex.UITools
{
    public partial class EventsViewerForm : PrintableForm
    {
        private ISystemManagerCore m_SystemManager;
        private ITimeProvider m_TimeProvider;
        private IEventUI m_EventUI;
        /// <summary>
        /// Created in Subscribe from the event manager UI and null until then; every query hands it
        /// to the list view.
        /// </summary>
        private IDataBaseProxy m_DB;

        /// <summary>
        /// A separate top-level window owned by the form rather than a child control, so it is
        /// placed in screen coordinates and repositioned on every Move and Resize.
        /// </summary>
        private PlayPauseButton m_PlayPauseButton;

        private UISubscriptionHub m_UISubscriptionHub;
        /// <summary>
        /// Filled in Subscribe with the six types passed to the live-event subscription.
        /// </summary>
        List<eEventType> m_AllEventTypes;


        public EventsViewerForm()
        {
            InitializeComponent();

            m_SidePanel.PanelAnimationFrame += new PanelAnimationHandler(m_SearchOptionsAnimatedPanel_PanelAnimationFrame);
            m_SidePanel.StartEventQuery += new EventHandler(m_SearchOptionsAnimatedPanel_StartEventQuery);

            m_PlayPauseButton = new PlayPauseButton();
            m_PlayPauseButton.TopMost = true;
            m_PlayPauseButton.Owner = this;
            m_PlayPauseButton.Click += new EventHandler(m_PlayPauseButton_Click);

            // The list view raises this when its live-update state changes; the handler reacts
            // only once live events are off.
            m_EventsListView.PausePlayEvent += new EventHandler(m_EventsListView_PausePlayEvent);

            SettingDayTimeColorsChanged();
        }

        private void SetPlayPauseButtonLocation()
        {
            // Auto-scaling inside InitializeComponent (any display that is not 96 DPI) raises
            // Resize before the constructor has created the button.
            if (m_PlayPauseButton == null)
            {
                return;
            }
            Rectangle formBounds = this.Bounds;
            Rectangle eventsListViewBounds = m_EventsListView.Bounds;
            // The button is its own window, so the list view's client-relative bounds must be
            // turned into screen coordinates.
            Rectangle eventsListViewBoundsInGlobalCoord = this.RectangleToScreen(eventsListViewBounds);
            m_PlayPauseButton.Size = new Size(48, 48);
            // Sits 8 pixels inside the list's bottom-right corner, clear of both scroll bars; with
            // a list ending at screen (1000, 700) and 17-pixel scroll bars, X = 1000-48-17-8 = 927
            // and Y = 700-48-17-8 = 627.
            m_PlayPauseButton.Location = new Point(
                eventsListViewBoundsInGlobalCoord.Right - m_PlayPauseButton.Size.Width - SystemInformation.VerticalScrollBarWidth - 8,
                eventsListViewBoundsInGlobalCoord.Bottom - m_PlayPauseButton.Size.Height - SystemInformation.HorizontalScrollBarHeight - 8);
            m_Tip.SetToolTip(m_PlayPauseButton, "Resume Live Events");
        }

        private void EventsViewerForm_Load(object sender, EventArgs e)
        {
            // Runs before the button is shown and placed, so the first queries are already
            // requested when the form appears.
            Subscribe();
            m_PlayPauseButton.Show();
            SetPlayPauseButtonLocation();

            // Starts in the Off state because live events are allowed by default.
            m_PlayPauseButton.State = PlayPauseButton.ImageState.Off;
        }

        private void EventsViewerForm_Move(object sender, EventArgs e)
        {
            SetPlayPauseButtonLocation();
        }

        private void EventsViewerForm_Resize(object sender, EventArgs e)
        {
            // The form's constructor can raise Resize during InitializeComponent, before the side
            // panel exists.
            if (m_SidePanel != null)
            {
                int searchPanelMargin = m_SidePanel.Margin.Horizontal;
                int searchPanelTop = 20;
                int eventListViewMargin = m_EventsListView.Margin.Horizontal;
                int eventListViewTop = 20;

                // 22 pixels of room are kept around the close button row.
                int heightOfButtonsArea = m_CloseButton.Height + 22;
                int minimumHeight = m_SidePanel.Location.Y + m_SidePanel.TimeGroupBox.Location.Y + m_SidePanel.TimeGroupBox.Height + heightOfButtonsArea;
                // True when the client area is taller than minimumHeight, and only then are the
                // count label and the print and close buttons shown.
                bool tooSmallForButtonsArea = (ClientSize.Height > minimumHeight);

                int minimumHeightWithoutButtons = searchPanelTop + m_SidePanel.TimeGroupBox.Location.Y + m_SidePanel.TimeGroupBox.Height;
                int minimumHeightWithoutButtonsAndDatePicker = searchPanelTop + m_SidePanel.TextMatchGroupBox.Location.Y + m_SidePanel.TextMatchGroupBox.Height;
                int minimumHeightWithoutButtonsAndDatePickerAndTextBoxAndHours = searchPanelTop + m_SidePanel.EventTypesGroupBox.Location.Y + m_SidePanel.EventTypesGroupBox.Height;

                if (ClientSize.Height > minimumHeightWithoutButtons)
                {
                    m_SidePanel.TimeGroupBox.Visible = true;
                }
                else
                {
                    m_SidePanel.TimeGroupBox.Visible = false;
                }

                if (ClientSize.Height > minimumHeightWithoutButtonsAndDatePicker)
                {
                    m_SidePanel.TextMatchGroupBox.Visible = true;
                }
                else
                {
                    m_SidePanel.TextMatchGroupBox.Visible = false;
                }

                if (ClientSize.Height > minimumHeightWithoutButtonsAndDatePickerAndTextBoxAndHours)
                {
                    m_SidePanel.EventTypesGroupBox.Visible = true;
                }
                else
                {
                    m_SidePanel.EventTypesGroupBox.Visible = false;
                }

                m_NumberOfEventsLabel.Visible = tooSmallForButtonsArea;
                m_PrintButton.Visible = tooSmallForButtonsArea;
                m_CloseButton.Visible = tooSmallForButtonsArea;

                int height;
                // With the buttons shown, the list and panel stop above the buttons row; otherwise
                // they use the height below the top offset.
                if (tooSmallForButtonsArea)
                {
                    height = ClientSize.Height - m_SidePanel.Location.Y - heightOfButtonsArea;
                }
                else
                {
                    height = ClientSize.Height - eventListViewTop;
                }

                if (m_SidePanel.IsExpanded())
                {
                    // Example with margins of 6 and the designer panel width of 278: 6 + 278 + 100
                    // + 600 + 6 = 990, so at the designer client width of 842 an expanded panel is
                    // hidden.
                    int width = searchPanelMargin + m_SidePanel.Width + 100 + 600 + eventListViewMargin; // 100 is the viewers event text field and we need at least 600 to show at least 3 fields

                    if (ClientSize.Width < width || ClientSize.Height < minimumHeightWithoutButtonsAndDatePickerAndTextBoxAndHours)
                    {
                        // When the panel is hidden, the list spans the full width, inset by half
                        // its margin on each side.
                        m_SidePanel.Visible = false;
                        m_EventsListView.Location = new Point(eventListViewMargin / 2, eventListViewTop / 2);
                        m_EventsListView.Size = new Size(ClientSize.Width - eventListViewMargin, height);
                    }
                    else
                    {
                        m_SidePanel.Visible = true;
                        // The list starts half a margin to the right of the panel's right edge and
                        // stretches to the client's right edge.
                        int controlsRight = m_SidePanel.Location.X + m_SidePanel.Width + searchPanelMargin / 2;
                        m_EventsListView.Location = new Point(controlsRight + eventListViewMargin / 2, eventListViewTop / 2);
                        m_EventsListView.Size = new Size(ClientRectangle.Width - m_EventsListView.Location.X - eventListViewMargin / 2, height);
                    }
                    m_SidePanel.Size = new Size(m_SidePanel.Width, height);
                    
                }
                else
                {
                    // When the panel is collapsed, only the heights change; the widths stay as the
                    // last animation frame left them.
                    m_SidePanel.Size = new Size(m_SidePanel.Width, height);

                    m_EventsListView.Size = new Size(m_EventsListView.Width, height);
                }

            }

            SetPlayPauseButtonLocation();
        }

        private void EventsViewerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void EventsViewerForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void m_EventsListView_PausePlayEvent(object sender, EventArgs e)
        {
            // Only a switch to paused lights the Play image; resuming is handled by the button's
            // click.
            if (!m_EventsListView.AllowLiveEvents)
            {
                m_PlayPauseButton.State = PlayPauseButton.ImageState.Play;
            }
        }

        private void m_PlayPauseButton_Click(object sender, EventArgs e)
        {
            // Turns the button off and resumes live updates in one step. Focus then returns to the
            // form, because the button is a separate window.
            m_PlayPauseButton.State = PlayPauseButton.ImageState.Off;
            m_EventsListView.AllowLiveEvents = true;
            this.Focus();
        }

        private void m_SearchOptionsAnimatedPanel_StartEventQuery(object sender, EventArgs e)
        {
            // The query runs synchronously on the UI thread, so the wait cursor covers its whole
            // duration.
            UseWaitCursor = true;
            Cursor = Cursors.WaitCursor;

            m_EventsListView.SetCurrentQuery(m_DB, m_TimeProvider, m_SidePanel.GetSelectedEventTypes(), m_SidePanel.GetKeyword());
            // The label shows the count for the new query, not the number of rows drawn.
            int events_in_list = m_EventsListView.GetEventCountForCurrentQuery();
            m_NumberOfEventsLabel.Text = "Events in List:   " + events_in_list.ToString();

            Cursor = Cursors.Arrow;
            UseWaitCursor = false;
        }

        private void m_SearchOptionsAnimatedPanel_PanelAnimationFrame(int requestedXOffset, int requestedWidth)
        {
            // Each frame moves the panel by the requested offset and sets its width.
            m_SidePanel.Location = new Point(m_SidePanel.Location.X + requestedXOffset, m_SidePanel.Location.Y);
            m_SidePanel.Width = requestedWidth;
            // The list then follows the panel with a gap equal to the panel's left inset. With the
            // panel at X 3 and width 278, the list goes to X 284 and its width is 842 - 284 - 3 =
            // 555.
            m_EventsListView.Location = new Point(m_SidePanel.Location.X + m_SidePanel.Width + m_SidePanel.Location.X, m_EventsListView.Location.Y);
            m_EventsListView.Width = ClientRectangle.Width - m_EventsListView.Location.X - m_SidePanel.Location.X;
        }

        public void LiveEventHandler(object sender, IList<EventArgs> eaList)
        {
            // Subscriptions call back on other threads, so the call is re-posted to the UI thread
            // with the same arguments.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new Generic.DataTypes.Primitives.BaseSuperDelegate(LiveEventHandler), sender, eaList);
                return;
            }

            foreach (EventArgs e in eaList)
            {
                // Each EventArgs is treated as a ReceivedLoggerDataEventArgs whose Data items
                // carry IEvent objects.
                var ea = e as ReceivedLoggerDataEventArgs; // the Observation Decoder packages the Event Manager's EventArgs up in presentation container
                foreach (var rawLoggerItem in ea.Data)
                {
                    IEvent evtItem = (IEvent)rawLoggerItem.DataItem;
                    m_EventsListView.AddLiveEvent(evtItem);
                    // The count label is refreshed after every single event, not once per batch.
                    int events_in_list = m_EventsListView.GetEventCountForCurrentQuery();
                    m_NumberOfEventsLabel.Text = "Events in List:   " + events_in_list.ToString();
                }
            }
        }


        public void Initialize(UISubscriptionHub hub, ISystemManagerCore ism, ITimeProvider itp)
        {
            m_UISubscriptionHub = hub;
            m_SystemManager = ism;
            m_TimeProvider = itp;
        }

        public delegate void DelegateWithNoArgs();
        public void Subscribe()
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new DelegateWithNoArgs(this.Subscribe));
                return;
            }

            // Without Initialize having run, nothing is subscribed and m_DB stays null.
            if (m_SystemManager == null)
            {
                return;
            }

            m_EventUI = m_SystemManager.GetEventManagerUI();
            if (m_EventUI != null)
            {
                m_AllEventTypes = new List<eEventType>();
                m_AllEventTypes.Add(eEventType.Unknown);
                m_AllEventTypes.Add(eEventType.information);
                m_AllEventTypes.Add(eEventType.transaction);
                m_AllEventTypes.Add(eEventType.alarm);
                m_AllEventTypes.Add(eEventType.warning);
                m_AllEventTypes.Add(eEventType.trace);
                // LiveEventHandler receives live events of these six types from now on.
                m_UISubscriptionHub.SubscribeTo_EventManagerRxEvents(m_AllEventTypes, new Generic.DataTypes.Primitives.BaseSuperDelegate(LiveEventHandler));

                m_DB = new DataBaseProxy(m_EventUI);

                Cursor = Cursors.WaitCursor;
                // A first query runs at once with an empty type list and an empty keyword.
                m_EventsListView.SetCurrentQuery(m_DB, m_TimeProvider, new List<eEventType>(), "");
                Cursor = Cursors.Arrow;

                // The timer then repeats the query with the side panel's current selections.
                m_OneShotStartupQueryTimer.Interval = 200; // do a search after a hard wait (waiting for the main EventsViewer to load)
                m_OneShotStartupQueryTimer.Start();
                m_OneShotStartupQueryTimer.Enabled = true;
            }
        }

        private void m_OneShotStartupQueryTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once.
            m_OneShotStartupQueryTimer.Stop();
            m_OneShotStartupQueryTimer.Enabled = false;

            Cursor = Cursors.WaitCursor;
            m_EventsListView.SetCurrentQuery(m_DB, m_TimeProvider, m_SidePanel.GetSelectedEventTypes(), m_SidePanel.GetKeyword());
            Cursor = Cursors.Arrow;
        }

        public void ThreadSafeClose()
        {
            // Closing must happen on the UI thread, so calls from other threads are re-posted.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new DelegateWithNoArgs(ThreadSafeClose));
                return;
            }

            // first destroy PlayPauseButton
            m_PlayPauseButton.Close();
            // The form closes only after its owned button window has been closed.
            Close();
        }
    }
}
