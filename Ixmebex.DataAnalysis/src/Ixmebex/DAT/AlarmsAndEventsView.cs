/*
 * Time plot of logged events and alarms for the alarms-and-events screen. Events are drawn as
 * markers at their event type's level (information 0 to acoustic 5) and alarms at their severity
 * (INFO 1 to Critical 4) on one time axis; hovering a marker shows its time, kind and message, an
 * alarm with the name of its originating frame. The host sets the load text, the earliest and
 * latest data times and the cancel button, feeds records through PlotEventsAndAlarmsViewer and
 * fits the view with UpdateScale. A record list flagged as new decimated data replaces what is
 * plotted; otherwise it is added. CancelDataRetrieve reports the cancel button and DataRePlotted
 * every change of the visible time window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UIControls;

namespace Ixmebex.DAT
{
    public class AlarmsAndEventsView : UserControl
    {
        public delegate void CancelDataRetrieveEventHandler(object sender, EventArgs e);
        public delegate void DataRePlottedEventHandler(object sender, EventArgs e);

        public event CancelDataRetrieveEventHandler CancelDataRetrieve;
        public event DataRePlottedEventHandler DataRePlotted;

        private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private ITimeProvider m_TimeProvider;
        private DateTime m_EarliestData;
        private DateTime m_LatestData;

        private readonly TextBox m_EarliestText = NewTextBox(90, 180);
        private readonly TextBox m_LatestText = NewTextBox(355, 180);
        private readonly TextBox m_LoadText = NewTextBox(545, 200);
        private readonly Button m_CancelButton = new Button();
        private readonly Label m_InfoLabel = new Label();
        private readonly ViewPortWithDateTime m_ViewPort = new ViewPortWithDateTime();
        private readonly Scale_DateTime m_XScale = new Scale_DateTime();
        private readonly Scale_Base10 m_YScale = new Scale_Base10();
        private readonly GraphingChannelWithDateTime m_Events;
        private readonly GraphingChannelWithDateTime m_Alarms;

        public AlarmsAndEventsView()
        {
            Size = new Size(1000, 500);
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;

            m_CancelButton.Text = "Cancel";
            m_CancelButton.SetBounds(755, 4, 75, 23);
            m_CancelButton.Click += (s, e) => CancelDataRetrieve?.Invoke(this, e);
            m_InfoLabel.SetBounds(840, 8, 150, 20);
            m_InfoLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            m_YScale.ScaleOrientation = Orientation.Vertical;
            m_YScale.ReverseScale = true;
            m_YScale.Label = "Type / severity";
            m_YScale.MinSpanUnits = 1;
            m_YScale.SetBounds(0, 34, 80, 400);
            m_YScale.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            m_XScale.ScaleOrientation = Orientation.Horizontal;
            m_XScale.SetBounds(80, 434, 920, 60);
            m_XScale.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_ViewPort.SetBounds(80, 34, 920, 400);
            m_ViewPort.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_ViewPort.HitTestEvents = false;
            m_ViewPort.HitTestInformation = true;
            m_ViewPort.HitTestCompatiblityMode = false;

            m_Events = NewChannel("Events", Color.Yellow);
            m_Alarms = NewChannel("Alarms", Color.Red);
            m_ViewPort.AddChannel(m_Events);
            m_ViewPort.AddChannel(m_Alarms);

            m_ViewPort.HitTestExtraInfoEvent += (x, y, descr, chname) => m_InfoLabel.Text = x + " " + descr;
            m_ViewPort.ViewChangedEvent += (s, e) => DataRePlotted?.Invoke(this, e);
            m_XScale.ScaleChangedEvent += (s, e) => DataRePlotted?.Invoke(this, EventArgs.Empty);
            Resize += (s, e) =>
            {
                m_ViewPort.AlignScaleToSide(m_XScale, AnchorStyles.Bottom);
                m_ViewPort.AlignScaleToSide(m_YScale, AnchorStyles.Left);
            };

            Controls.AddRange(new Control[] { NewLabel("Earliest data:", 4), m_EarliestText, NewLabel("Latest data:", 275), m_LatestText, m_LoadText, m_CancelButton, m_InfoLabel, m_YScale, m_ViewPort, m_XScale });
        }

        public List<IEvent> EventsPlottedList { get; set; }

        public List<IAlarm> AlarmsPlottedList { get; set; }

        public bool AllDataLoaded { get; set; }

        public bool NewDecimatedEventData { get; set; }

        public bool NewDecimatedAlarmData { get; set; }

        /// <summary>
        /// Names alarm originators in the hover text; without it the frame is left out.
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManager { get; set; }

        public DateTime EarliestDataTextBox
        {
            get { return m_EarliestData; }
            set { m_EarliestData = value; m_EarliestText.Text = TimeText(value); }
        }

        public DateTime LatestDataTextBox
        {
            get { return m_LatestData; }
            set { m_LatestData = value; m_LatestText.Text = TimeText(value); }
        }

        public string LoadTextBox
        {
            get { return m_LoadText.Text; }
            set { m_LoadText.Text = value; }
        }

        public bool EnableCancelDataRetrievalButton
        {
            get { return m_CancelButton.Enabled; }
            set { m_CancelButton.Enabled = value; }
        }

        /// <summary>
        /// Start and end of the visible time window.
        /// </summary>
        public DateTime EarliestTime
        {
            get { return m_XScale.StartUnits; }
        }

        public DateTime LatestTime
        {
            get { return m_XScale.StartUnits + m_XScale.SpanUnits; }
        }

        /// <summary>
        /// Empties the plot for a new load; records are placed in time through the given provider.
        /// </summary>
        public void Initialise(ITimeProvider timeProvider)
        {
            m_TimeProvider = timeProvider;
            m_Events.Clear();
            m_Alarms.Clear();
            EventsPlottedList = new List<IEvent>();
            AlarmsPlottedList = new List<IAlarm>();
            m_InfoLabel.Text = string.Empty;
            m_ViewPort.Invalidate();
        }

        public void PlotEventsAndAlarmsViewer(List<IEvent> events, List<IAlarm> alarms)
        {
            EventsPlottedList = Plot(m_Events, EventsPlottedList, events, NewDecimatedEventData,
                e => (double)e.EventType, e => e.EventType + " " + e.EventID + ": " + e.Message);
            AlarmsPlottedList = Plot(m_Alarms, AlarmsPlottedList, alarms, NewDecimatedAlarmData,
                a => (double)a.Severity, a => a.Severity + " " + a.AlarmTypeID + ": " + a.Summary + OriginatorText(a));
            NewDecimatedEventData = false;
            NewDecimatedAlarmData = false;
            m_ViewPort.Invalidate();
        }

        /// <summary>
        /// Fits both axes to everything plotted; the new window is reported through DataRePlotted.
        /// </summary>
        public void UpdateScale()
        {
            m_ViewPort.ZoomToFit(true, true);
        }

        private List<T> Plot<T>(GraphingChannelWithDateTime channel, List<T> plotted, List<T> records, bool replace,
            Func<T, double> level, Func<T, string> text) where T : IDataItem
        {
            if (replace || plotted == null)
            {
                channel.Clear();
                plotted = new List<T>();
            }
            foreach (T record in records)
            {
                DateTime time = m_TimeProvider.ConvertToCommonTime(record.TimeStamp).DateTime;
                channel.Add(new GraphingChannelItemWithDateTime(null, channel.Name, time, level(record), text(record)));
            }
            channel.Sort();
            plotted.AddRange(records);
            return plotted;
        }

        private string OriginatorText(IAlarm alarm)
        {
            IReferenceFrame frame = (ReferenceFrameManager != null && alarm.Originator != null) ? ReferenceFrameManager.GetReferenceFrame(alarm.Originator) : null;
            return frame != null ? " (" + frame.GetName() + ")" : string.Empty;
        }

        private GraphingChannelWithDateTime NewChannel(string name, Color colour)
        {
            return new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true,
                name, 1F, colour, colour, colour, 5F, GraphingChannelWithDateTime.Style.Markers, Orientation.Vertical, 2,
                false, 0, 0, m_XScale, m_YScale);
        }

        private static string TimeText(DateTime time)
        {
            return time.Ticks == 0 ? string.Empty : time.ToString(TIME_FORMAT);
        }

        private static TextBox NewTextBox(int x, int width)
        {
            TextBox box = new TextBox { ReadOnly = true, BackColor = Color.Black, ForeColor = Color.SteelBlue };
            box.SetBounds(x, 5, width, 20);
            return box;
        }

        private static Label NewLabel(string text, int x)
        {
            Label label = new Label { Text = text, AutoSize = true };
            label.Location = new Point(x, 8);
            return label;
        }
    }
}
