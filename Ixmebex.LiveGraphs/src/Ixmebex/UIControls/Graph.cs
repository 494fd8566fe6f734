/*
 * Hosts a plot and its toolbar as a live time-series graph. Each subscribed observation source
 * gets a trace channel, usually on its own Y axis stacked vertically with the others, and all
 * channels share one time-based X axis. Incoming observations arrive through ObservationsHandler,
 * which moves them onto the UI thread, forces their timestamps to keep increasing, converts them
 * to display units and appends them to the matching channel. m_ChannelAssignment ties each
 * GraphObservation to its channel and drives subscribing, removal, saving and data routing, while
 * names link observations to channels and channels to Y axes. A proxy must come through Subscribe
 * before channels are added, and a loaded layout only receives data once Subscribe is called after
 * LoadXML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Delegates;
using Ixmebex.UID;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using System.Xml;

namespace Ixmebex.UIControls
{
    public partial class Graph : Ixmebex.UIControls.PrintableUserControl
    {
        #region Fields
        /// <summary>
        /// The hash of the UID created here becomes the control's Name in the constructor, and
        /// GetHashCode always returns the hash of whatever UID is current.
        /// </summary>
        private Ixmebex.UID.DataObjectUID  m_UID        = new DataObjectUID();
        private String                       m_Name       = String.Empty;
        private GraphType                    m_GraphType;
        /// <summary>
        /// Number of points each channel and observation keeps, 24 * 3600 = 86,400 by default. The
        /// RingBufferSize setter pushes changes to existing channels and observations, and new
        /// channels copy this field when they are created.
        /// </summary>
        private int                          m_RingBufferSize = 24 * 3600; // One per second for 24 hours...
        private double                       m_dMaxObservationDataRateHertz = 50.0; // Since UIProxyDispatcher limited to 50Hz, significant performance saving over 1000Hz.  We could make this configurable if we needed to...

        // General graph setup
        private bool                         m_bExplicitlyPaused;

        // Version 1 - As of October 2017 it was just graphing instrument time-series observations....
        private Dictionary<GraphObservation, PlotChannelBase> m_ChannelAssignment = new Dictionary<GraphObservation, PlotChannelBase>();


        /// <summary>
        /// Null until Subscribe is called. AddTimeChannelToNewStackingYAxis returns without doing
        /// anything while it is null, and every other subscribe or unsubscribe call here uses it
        /// directly.
        /// </summary>
        private IUISubscriptionProxy m_IUISubscriptionProxy;
        #endregion


        #region Time-Series Min-Max-Gap Variables.
        /// <summary>
        /// Lower and upper bounds, in seconds, of the slider mapping: 10 s maps to slider position
        /// 0 and 604,800 s to 1, matching the first and last spans in the interval table.
        /// </summary>
        private static double     MinTimeSpan           = 10.0;              // 10 Seconds min, see interval info, smallest = 10 second
        private static double     MaxTimeSpan           = 7 * 24 * 3600.0;   // 1 week max
        /// <summary>
        /// 10,000 ticks of 100 ns make 1 ms. ObservationsHandler keeps each plotted timestamp at
        /// least this far after the previous one on the same observation.
        /// </summary>
        private static TimeSpan   MinTimeDelta          = TimeSpan.FromTicks(10000);
        /// <summary>
        /// Each entry pairs a visible time span in seconds with a label format and with candidate
        /// (major gap, minor gap) pairs, listed from most to fewest major gaps. xAxis_BoundsChanged
        /// picks the entry whose span is nearest the axis span, then the first pair whose major gap
        /// count fits the axis width, so the densest labelling that fits wins. For the one-week
        /// entry, MMG(7, 2) gives 8 major ticks with 1 minor tick between each.
        /// </summary>
        private static IntervalInfo[] m_IntervalInfo = new IntervalInfo[]
		{
			new IntervalInfo(   10, "HH:mm:ss.fff", new MMG[] { new MMG(10, 1), new MMG( 5, 2), new MMG( 2, 5), new MMG( 1, 5) }),	// 10 Seconds
			new IntervalInfo(   20, "HH:mm:ss.fff", new MMG[] { new MMG(10, 1), new MMG( 4, 5), new MMG( 2, 5), new MMG( 1, 4) }),	// 20 Seconds
			new IntervalInfo(   30, "HH:mm:ss.fff", new MMG[] { new MMG(10, 1), new MMG( 6, 5), new MMG( 5, 6), new MMG( 3, 5), new MMG( 2, 3), new MMG( 1, 6) }),	// 30 Seconds
			new IntervalInfo(   60, "HH:mm:ss.fff", new MMG[] { new MMG(12, 1), new MMG( 6, 5), new MMG( 4, 3), new MMG( 3, 4), new MMG( 2, 6), new MMG( 1, 6) }),	// 60 Seconds = 1 minute
			new IntervalInfo(  120, "HH:mm:ss"    , new MMG[] { new MMG(12, 1), new MMG( 8, 3), new MMG( 4, 6), new MMG( 2, 4), new MMG( 1, 2) }),						// 120 Seconds = 2 minutes
			new IntervalInfo(  300, "HH:mm:ss"    , new MMG[] { new MMG(10, 1), new MMG( 5, 4), new MMG( 1, 5) }),														                // 300 Seconds = 5 minutes
			new IntervalInfo(  600, "HH:mm:ss"    , new MMG[] { new MMG(10, 1), new MMG( 5, 2), new MMG( 2, 5), new MMG( 1, 5) }),															// 600 Seconds = 10 minutes
			new IntervalInfo( 1200, "HH:mm:ss"    , new MMG[] { new MMG(10, 1), new MMG( 4, 5), new MMG( 2, 5), new MMG( 1, 4) }),															// 1200 Seconds = 20 minutes
			new IntervalInfo( 1800, "HH:mm:ss"    , new MMG[] { new MMG(10, 1), new MMG( 6, 5), new MMG( 5, 6), new MMG( 3, 5), new MMG( 2, 3), new MMG( 1, 6) }),			// 1800 Seconds = 30 minutes
			new IntervalInfo( 3600, "HH:mm:ss"    , new MMG[] { new MMG(12, 1), new MMG( 6, 5), new MMG( 4, 3), new MMG( 3, 4), new MMG( 2, 6), new MMG( 1, 6) }),			// 3600 Seconds = 1 hour
			new IntervalInfo( 7200, "HH:mm:ss"    , new MMG[] { new MMG(12, 1), new MMG( 8, 3), new MMG( 4, 6), new MMG( 2, 4), new MMG( 1, 2) }),							// 7200 Seconds = 2 hours
			new IntervalInfo(18000, "HH:mm:ss"    , new MMG[] { new MMG(10, 1), new MMG( 5, 4), new MMG( 1, 5) }),															// & so on...
			new IntervalInfo(36000, "HH:mm:ss"    , new MMG[] { new MMG(10, 1), new MMG( 5, 2), new MMG( 2, 5), new MMG( 1, 5) }),
			new IntervalInfo(86400, "dd/MM,HH:mm" , new MMG[] { new MMG(12, 2), new MMG( 6, 4), new MMG( 4, 6), new MMG( 3, 8), new MMG( 2, 6), new MMG( 1, 4) }),		// 86400 Seconds = 24 hours
			new IntervalInfo(172800,"dd/MM,HH:mm" , new MMG[] { new MMG(12, 4), new MMG( 8, 3), new MMG( 6, 8), new MMG( 4, 6), new MMG( 3, 4), new MMG( 2, 6), new MMG( 1, 6) }), // 172800 Seconds = 48 hours
			new IntervalInfo(604800,"dd/MM,HH:mm" , new MMG[] { new MMG( 7, 2), new MMG( 1, 7) }),																	            // 604800 Seconds = 1 week
		};
        #endregion

        #region Public Properties

        public Ixmebex.UID.DataObjectUID UID        { get { return m_UID; }  set { m_UID = value; } }
        public String GraphName                       { get { return m_Name;} set {m_Name = value;} }

        /// <summary>
        /// Only the two time-series types count. ObservationsHandler plots nothing for other types,
        /// and the X-axis span and min setters return early for them.
        /// </summary>
        public bool IsTimeSeries                    { get { return m_GraphType == GraphType.SideBySideTimeSeries || m_GraphType == GraphType.StackedTimeSeries; } }
        public GraphType GraphType                  { get { return m_GraphType; } }
        /// <summary>
        /// Setting the size reaches every channel already in the plot and every tracked
        /// observation. Channels created later copy the field in CreateEmptyTimeChannel, which is
        /// why LoadXML sets it before rebuilding channels.
        /// </summary>
        public int RingBufferSize                   { get { return m_RingBufferSize; } set { m_RingBufferSize = value; foreach (PlotChannelBase c in m_Plot.Channels) c.RingBufferCount = m_RingBufferSize; foreach (GraphObservation go in m_ChannelAssignment.Keys) go.RingBufferSize = m_RingBufferSize; } }


        public Plot                                 Plot         { get { return m_Plot; } }
        public PlotChannelBaseCollection            Channels     { get { return m_Plot.Channels; } }
        public PlotXAxisCollection                  XAxes        { get { return m_Plot.XAxes; } }
        public PlotYAxisCollection                  YAxes        { get { return m_Plot.YAxes; } }

		#endregion


		#region Delegates & Delegate Events

		// CustomToolBarButtonClickDelegate
		// --------------------------------
	    public delegate void CustomToolBarButtonClickDelegate(string buttonName, bool bPushed);
		/// <summary>
		/// Raised by the toolbar click handler for every button, after its own handling and before
		/// X tracking is reapplied. It passes the button's Name and its pushed state.
		/// </summary>
		public event CustomToolBarButtonClickDelegate CustomToolBarButtonClick;

        #endregion

        #region Constructor

        // Graph()
        // -------
        public Graph()
        {
            // Designer setup must run first so the plot, toolbar buttons, data cursor and legend
            // exist for the lines below.
            InitializeComponent();

            // Set print & Cancel hidden..!!!
            m_PrintButton.Visible = false;
            m_CloseButton.Visible = false;

            // The control name is the hash of the freshly created UID, the same value GetHashCode
            // returns until the UID is replaced.
            Name = m_UID.GetHashCode().ToString();
            // Start with no channels and no Y axes, so every channel and Y axis in the plot is one
            // this class adds and tracks.
            m_Plot.Channels.Clear();
            m_Plot.YAxes.Clear();
            
            // Initial plot cursor setup...
            PlotDataCursorChannel pdcc = m_Plot.DataCursors[0] as PlotDataCursorChannel;
            // The designer adds a PlotDataCursorChannel as the first cursor. If the first cursor
            // were another type, the as-cast would give null and this line would throw.
            pdcc.Style = PlotDataCursorMultipleStyle.PointerHorizVert;

            // Set XAxis setting of the Graph..
            AddXAxis();
            
            // ... And show markers & grid-lines...
            MarkersButton.Pushed = true;
            // Markers and grid start visible and the legend starts hidden. With no channels yet,
            // SetMarkersVisibility touches nothing now, and later channels take their marker state
            // from MarkersButton.
            SetMarkersVisibility(true);
            GridButton.Pushed = true;
            SetGridLineVisibility(true);
            // The designer leaves LegendButton pushed; this unpushes it to match the hidden
            // legend.
            LegendButton.Pushed = false;
			m_Plot.Legends[0].Visible = false;
        }
        #endregion

        #region Infinite Lifetime Service

        // InitializeLifetimeService()
        // ---------------------------
        // http://stackoverflow.com/questions/11989575/initializelifetimeservice-never-gets-called
        // Returning null gives the object an infinite lifetime.
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion


        // GetHashCode()
        // -------------
        // Graphs are recognised via their GetHashCode, so it follows the UID.

        public override int GetHashCode()
        {
            // Returns the UID's hash, so the value changes whenever UID is replaced, for example
            // by LoadXML.
            return m_UID.GetHashCode();
        }
        
        // SettingDayTimeColorsChanged()
        // ----------------------------
        protected override void SettingDayTimeColorsChanged()
        {
            // Base colours are applied first, then the current scheme is pushed onto the plot,
            // every legend and every existing axis and its grid lines. Invalidate makes the
            // control repaint with them.
            base.SettingDayTimeColorsChanged();

            m_Plot.BackColor = ApplicationColours.Scheme.MainBackColor;
            m_Plot.ForeColor = ApplicationColours.Scheme.ForeColor;
            m_Plot.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
            m_Plot.Border.Style = BorderStyleControl.None;
            for (int k = 0; k < m_Plot.Legends.Count; k++)
                m_Plot.Legends[k].ForeColor = ApplicationColours.Scheme.ForeColor;
            for (int k = 0; k < m_Plot.XAxes.Count; k++)
            {
                m_Plot.XAxes[k].Color = ApplicationColours.Scheme.ForeColor;
                m_Plot.XAxes[k].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            for (int k = 0; k < m_Plot.YAxes.Count; k++)
            {
                m_Plot.YAxes[k].Color = ApplicationColours.Scheme.ForeColor;
                m_Plot.YAxes[k].GridLines.Color = ApplicationColours.Scheme.GridColor;
            }
            Invalidate();
        }


		// GetNearestIntervalInfo()
		// ------------------------
		public static IntervalInfo GetNearestIntervalInfo(double currentTimeSpanSeconds)
		{
			// Linear scan of the interval table that keeps the entry with the smallest absolute
			// difference in seconds. The strict less-than keeps the first of two equally near
			// entries: 900 s is 300 s from both 600 and 1200, so the 600 s entry is returned.
			IntervalInfo iir = null;
			double dNearestTimeSpanSeconds = double.MaxValue;

			for (int i = 0; i < m_IntervalInfo.Length; i++)
			{
				IntervalInfo ii = m_IntervalInfo[i];
				double d = Math.Abs(ii.TimeSpanSeconds - currentTimeSpanSeconds);
				if (d < dNearestTimeSpanSeconds)
				{
					iir = ii;
					dNearestTimeSpanSeconds = d;
				}
			}
			return iir;
		}

		public static string GetTimeSpanString(double timeSpanSeconds)
		{
            // Builds the label from whole days, hours, minutes and seconds, skipping zero parts
            // and ignoring milliseconds. 3725 s gives "1 Hrs 2 Min 5 Sec", 86400 s gives "1 Days",
            // and anything under one second gives an empty string.
            TimeSpan t = TimeSpan.FromSeconds(timeSpanSeconds);

			string str = string.Empty;
			if( t.Days > 0)
				str += t.Days + " Days ";
			if( t.Hours > 0)
                str += t.Hours + " Hrs ";
			if( t.Minutes > 0)
				str += t.Minutes + " Min ";
			if( t.Seconds > 0 )
				str += t.Seconds + " Sec ";

			// Each part ends with a space, so the trim drops the last one.
			str = str.Trim();
			return str;
		}


		// ConvertNormalizedSliderPositionToTimeSpanSeconds()
		// --------------------------------------------------
		public static double ConvertNormalizedSliderPositionToTimeSpanSeconds(double dSliderPos)
		{
			double dMinSliderPos = 0;
			double dMaxSliderPos = 1; 
            // Maps a slider position from 0 to 1 onto a logarithmic time scale between the min and
            // max spans. With a 1-unit range the offset works out to 604800 / 60480 = 10 s and the
            // exponent to log10(60480) ≈ 4.78, so the result is 10 * 60480^pos. Position 0 gives
            // 10 s, 1 gives 604,800 s and 0.5 gives about 2,459 s. Positions outside 0 to 1 are
            // not clamped.
            double dTimeRatio = MaxTimeSpan / MinTimeSpan;
            double dSliderRange = dMaxSliderPos - dMinSliderPos;
            double dOffset = MaxTimeSpan / Math.Pow(dTimeRatio, dMaxSliderPos / dSliderRange);
			double dExp = Math.Log10(dTimeRatio) / dSliderRange;
			double d = dOffset * Math.Pow(10, dExp * dSliderPos);
			return d;
		}
		// ConvertTimeSpanSecondsToNormalizedSliderPosition()
		// --------------------------------------------------
		public static double ConvertTimeSpanSecondsToNormalizedSliderPosition(double dTimeSpanSeconds)
		{
			double dMinSliderPos = 0;
			double dMaxSliderPos = 1;
			// Inverse of the slider mapping, log10(t / 10) / log10(60480): 2,459 s returns about
			// 0.5.
			double dTimeRatio = MaxTimeSpan / MinTimeSpan;
			double dSliderRange = dMaxSliderPos - dMinSliderPos;
            double dOffset = MaxTimeSpan / Math.Pow(dTimeRatio, dMaxSliderPos / dSliderRange);
			double dExp = Math.Log10(dTimeRatio) / dSliderRange;
			double d = Math.Log10(dTimeSpanSeconds / dOffset) / dExp;
			// Clamping keeps the result a valid slider position. Spans under 10 s give negative
			// values that become 0, spans over one week become 1, and a zero span gives log10(0),
			// negative infinity, which also lands on 0.
			if( d < 0.0 )
				d = 0.0;
			else if( d > 1.0 )
				d = 1.0;
			return d;
		}

		// Subscribe()
		// -----------
		public void Subscribe(IUISubscriptionProxy iSP)
		{
			// Stores the proxy and subscribes every observation already in m_ChannelAssignment.
			// This is how channels restored by LoadXML start receiving data, since LoadXML itself
			// subscribes nothing.
			m_IUISubscriptionProxy = iSP;
            foreach (GraphObservation go in m_ChannelAssignment.Keys)
                m_IUISubscriptionProxy.SubscribeTo_Observation(ObservationsHandler, go.Source, m_dMaxObservationDataRateHertz);
		}

        public override void UnSubscribe()
        {
            // RemoveAllChannels unsubscribes each observation from the proxy and deletes its
            // channel and any emptied Y axis before the base class unsubscribes.
            RemoveAllChannels();
            base.UnSubscribe();
        }
 

        // SaveXML()
        // ---------
        public void SaveXML(ref XmlDocument doc, ref XmlElement graphElement)
        {
            // Writes child elements in the order Y axes, X axis, channels, graph observations,
            // toolbar buttons; with no element nothing is written. Names form the links: each
            // channel records its Y axis name and each observation its channel name, which LoadXML
            // resolves by rebuilding in the same order.
            if (graphElement == null) return;

            // Save the UID...
            Ixmebex.UID.BaseUID.SaveUIDToXML(ref doc, ref graphElement, "UID", this.UID);

            XMLHelper.SaveAttribute(ref doc, ref graphElement, "Name", this.GraphName);
            XMLHelper.SaveEnumAttribute(ref doc, ref graphElement, "Type", this.GraphType);
            XMLHelper.SaveAttribute(ref doc, ref graphElement, "RingBufferSize", this.RingBufferSize);

            // Save the Y-Axis/Axes config..!!!
            XmlElement yAxesElement = doc.CreateElement("YAxes");
            graphElement.AppendChild(yAxesElement);
            foreach (PlotYAxis yAxis in m_Plot.YAxes)
            {
                XmlElement yAxisElement = doc.CreateElement("YAxis");
                yAxesElement.AppendChild(yAxisElement);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "Name", yAxis.Name);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "Title", yAxis.Title.Text);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "Min", yAxis.Min);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "Span", yAxis.Span);
                // Dock settings are written per axis; LoadXML applies each set to its axis
                // straight after that axis is created.
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "DockOrder", yAxis.DockOrder);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "DockMargin", yAxis.DockMargin);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "DockPercentStart", yAxis.DockPercentStart);
                XMLHelper.SaveAttribute(ref doc, ref yAxisElement, "DockPercentStop", yAxis.DockPercentStop);
            }

            XmlElement xAxesElement = doc.CreateElement("XAxes");
            graphElement.AppendChild(xAxesElement);
            XmlElement xAxisElement = doc.CreateElement("XAxis");
            xAxesElement.AppendChild(xAxisElement);
            // Only the first X axis is saved. AddXAxis, called once from the constructor, is the
            // only place here that adds an X axis.
            PlotXAxis xAxis = m_Plot.XAxes[0];
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Name", xAxis.Name);
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Title", xAxis.Title.Text);
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Min", xAxis.Min);
            XMLHelper.SaveAttribute(ref doc, ref xAxisElement, "Span", xAxis.Span);

            // Save the Channels & Y-Axes assignment..
            XmlElement channelsElement = doc.CreateElement("Channels");
            graphElement.AppendChild(channelsElement);
            foreach (PlotChannelBase c in m_Plot.Channels)
            {
                XmlElement channelElement = doc.CreateElement("Channel");
                channelsElement.AppendChild(channelElement);
                XMLHelper.SaveAttribute(ref doc, ref channelElement, "Name", c.Name);
                XMLHelper.SaveAttribute(ref doc, ref channelElement, "AssignedYAxisName", c.YAxisName);
                XMLHelper.SaveAttribute(ref doc, ref channelElement, "Title", c.TitleText);
                XMLHelper.SaveColor(ref doc, ref channelElement, "Color", c.Color);
            }

            // Save the Observations & Channel assignment...

            XmlElement observationsElement = doc.CreateElement("GraphObservations");
            graphElement.AppendChild(observationsElement);
            foreach (GraphObservation go in m_ChannelAssignment.Keys)
            {
                XmlElement goElement = doc.CreateElement("GraphObservation");
                observationsElement.AppendChild(goElement);
                // The owning channel's name is stored on each observation element so LoadXML can
                // look the channel up by name.
                XMLHelper.SaveAttribute(ref doc, ref goElement, "AssignedChannelName", m_ChannelAssignment[go].Name);

                // GraphObservation writes its own details into the same element.
                go.SaveXML(ref doc, ref goElement);
            }


            // Save the Button Settings....
            XmlElement buttonsElement = doc.CreateElement("ToolbarButtons");
            graphElement.AppendChild(buttonsElement);
            // Every toolbar button is written in toolbar order, separators included.
            List<ButtonState> bsList = GetButtonStates();
            foreach (ButtonState bs in bsList)
            {
                XmlElement buttonElement = doc.CreateElement("Button");
                buttonsElement.AppendChild(buttonElement);
                XMLHelper.SaveAttribute(ref doc, ref buttonElement, "Name", bs.Name);
                XMLHelper.SaveAttribute(ref doc, ref buttonElement, "Pushed", bs.Pushed);
            }

        }

        // LoadXML()
        // ---------
        public void LoadXML(XmlElement graphElement)
        {
            // Rebuild order matters. RingBufferSize is set before channels are created so they
            // pick up the loaded size, Y axes exist before channels name them, and channels exist
            // before observations look them up by name. Observations are only mapped to channels
            // here; Subscribe must be called afterwards for data to arrive.
            if (graphElement == null) return;

            // Load the UID..
            this.UID = BaseUID.LoadUIDFromXML(graphElement, "UID") as DataObjectUID;

            // Load the Graph Name..
            this.GraphName = XMLHelper.LoadAttribute(graphElement, "Name", string.Empty);
            // Now set the proper view...
            GraphType eGraphType = XMLHelper.LoadEnumAttribute<GraphType>(graphElement, "Type", GraphType.StackedTimeSeries);
            // Only StackedTimeSeries configures the X axis, and SetXAxisTimeBased is also what
            // sets m_GraphType. For the other types m_GraphType is left as it was.
            switch (eGraphType)
            {
                case GraphType.StackedTimeSeries:
                    SetXAxisTimeBased();
                    break;
                case GraphType.SideBySideTimeSeries:
                    break;
                case GraphType.TravelTime:
                    break;
                case GraphType.XYScatter:
                    break;
            }
            // Load the Ring-buffer size...
            this.RingBufferSize = XMLHelper.LoadAttribute(graphElement, "RingBufferSize", 10000);

            // Now load & apply the X-Axis config...
            XmlElement xAxisElement = graphElement.SelectSingleNode("XAxes").SelectSingleNode("XAxis") as XmlElement;
            // These values replace the Min and Span that SetXAxisTimeBased just set. X values are
            // OLE Automation dates counted in days, so a missing Min falls back to the current UTC
            // time.
            PlotXAxis xAxis = m_Plot.XAxes[0];
            xAxis.Name = XMLHelper.LoadAttribute(xAxisElement, "Name", string.Empty);
            xAxis.Title.Text = XMLHelper.LoadAttribute(xAxisElement, "Title", string.Empty);
            xAxis.Min = XMLHelper.LoadAttribute(xAxisElement, "Min", DateTime.UtcNow.ToOADate());
            xAxis.Span = XMLHelper.LoadAttribute(xAxisElement, "Span", 0.16687737041719342);

            // ....
            XmlElement yAxesElement = graphElement.SelectSingleNode("YAxes") as XmlElement;
            foreach (XmlElement yAxisElement in yAxesElement.ChildNodes)
            {
                if (yAxisElement.Name == "YAxis")
                {
                    // CreateEmptyStackingYAxis restacks every axis evenly each time it adds one,
                    // and the saved dock values are then applied to the newly created axis only.
                    PlotYAxis yAxis = this.CreateEmptyStackingYAxis();
                    yAxis.Name = XMLHelper.LoadAttribute(yAxisElement, "Name", string.Empty);
                    yAxis.Title.Text = XMLHelper.LoadAttribute(yAxisElement, "Title", string.Empty);
                    yAxis.Min = XMLHelper.LoadAttribute(yAxisElement, "Min", 0.0);
                    yAxis.Span = XMLHelper.LoadAttribute(yAxisElement, "Span", 1.0);
                    yAxis.DockOrder = XMLHelper.LoadAttribute(yAxisElement, "DockOrder", 0);
                    yAxis.DockMargin = XMLHelper.LoadAttribute(yAxisElement, "DockMargin", 0);
                    yAxis.DockPercentStart = XMLHelper.LoadAttribute(yAxisElement, "DockPercentStart", 0.0);
                    yAxis.DockPercentStop = XMLHelper.LoadAttribute(yAxisElement, "DockPercentStop", 1.0);
                }
            }

            XmlElement channelsElement = graphElement.SelectSingleNode("Channels") as XmlElement;
            foreach (XmlElement channelElement in channelsElement.ChildNodes)
            {
                if (channelElement.Name == "Channel")
                {
                    // Each channel gets the loaded ring buffer size and the current marker state
                    // from CreateEmptyTimeChannel; a missing colour falls back to white.
                    PlotChannelTrace c = this.CreateEmptyTimeChannel();
                    c.Name = XMLHelper.LoadAttribute(channelElement, "Name", string.Empty);
                    c.YAxisName = XMLHelper.LoadAttribute(channelElement, "AssignedYAxisName", string.Empty);
                    c.TitleText = XMLHelper.LoadAttribute(channelElement, "Title", string.Empty);
                    c.Color = XMLHelper.LoadColor(channelElement, "Color", Color.White);
                }
            }

            XmlElement observationsElement = graphElement.SelectSingleNode("GraphObservations") as XmlElement;
            foreach (XmlElement graphObsElement in observationsElement.ChildNodes)
            {
                if (graphObsElement.Name == "GraphObservation")
                {
                    GraphObservation go = new GraphObservation();
                    go.LoadXML(graphObsElement);
                    string channelName = XMLHelper.LoadAttribute(graphObsElement, "AssignedChannelName", string.Empty);
                    // The channel is found by the name SaveXML stored on the element; no
                    // subscription is made here.
                    PlotChannelBase channel = m_Plot.Channels[channelName];
                    m_ChannelAssignment.Add(go, channel);
                }
            }

            // Finally do the buttons..!!!
            XmlElement buttonsElement = graphElement.SelectSingleNode("ToolbarButtons") as XmlElement;
            List<ButtonState> list = new List<ButtonState>();
            foreach (XmlElement buttonElement in buttonsElement.ChildNodes)
            {
                if (buttonElement.Name == "Button")
                {
                    ButtonState bs = new ButtonState(string.Empty, false);
                    bs.Name = XMLHelper.LoadAttribute(buttonElement, "Name", string.Empty);
                    bs.Pushed = XMLHelper.LoadAttribute(buttonElement, "Pushed", false);
                    list.Add(bs);
                }
            }
            // Button states are applied last, after channels and axes exist, so the marker and
            // grid toggles reach the restored channels and axes.
            SetButtonStates(list);
        }

        #region Time Series Channels

        #region Add Channel & Y-Axis
        // AddTimeChannelToNewStackingYAxis()
        // ---------------------------------
        public void AddTimeChannelToNewStackingYAxis(ObservationSubscriptionSource oss)
        {
            // Does nothing until Subscribe has supplied a proxy. The proxy is needed both for the
            // descriptions and for the subscription below.
            if (m_IUISubscriptionProxy == null)
                return; // TAR6607		
			
            GraphObservation go = new GraphObservation(oss, this.RingBufferSize);
            // Update some of the default labels......
            go.UpdateDescriptions(m_IUISubscriptionProxy);

            // Random names keep axes and channels apart, since lookups, saving and removal all go
            // through names.
            string yAxisName = GetUniqueYAxisName();
            string channelName = GetUniqueChannelName();

            // The Y-Axis...
            this.AddStackingYAxis(yAxisName, go.GetAxisDescription(), -100, 200);
            // The Channel....
            PlotChannelTrace c = AddTimeChannelToYAxis(yAxisName, channelName, go.GetChannelDescription(), GraphColours.GetColour());

            // Save the association...
            m_ChannelAssignment.Add(go, c);

            // And now subscribe using the Primer / Time Source & value...
            m_IUISubscriptionProxy.SubscribeTo_Observation(ObservationsHandler, go.Source, m_dMaxObservationDataRateHertz);
        }

        // AddTimeChannelToExistingYAxis()
        // -------------------------------
        public void AddTimeChannelToExistingYAxis(ObservationSubscriptionSource oss, string yAxisName)
        {
            // Works like AddTimeChannelToNewStackingYAxis, but no Y axis is created: the channel
            // is placed on the named axis and shares it with any channels already there.
            GraphObservation go = new GraphObservation(oss, this.RingBufferSize);
            // Update some of the default labels......
            go.UpdateDescriptions(m_IUISubscriptionProxy);

            string channelName = GetUniqueChannelName();
            
            // The Channel....
            PlotChannelTrace c = AddTimeChannelToYAxis(yAxisName, channelName, go.GetChannelDescription(), GraphColours.GetColour());

            // Save the association...
            m_ChannelAssignment.Add(go, c);

            // And now subscribe using the Primer / Time Source & value...
            m_IUISubscriptionProxy.SubscribeTo_Observation(ObservationsHandler, go.Source, m_dMaxObservationDataRateHertz);
        }
        #endregion

        #region Remove Channel & Y-Axis
        // Removes specified channel from the graph...
        public bool RemoveChannel(GraphObservation graphObs)
        {
            // Unsubscribes first so no more data arrives for this source, reads the axis name
            // before the channel goes, then drops the mapping. If no remaining observation uses
            // that axis, the axis is removed too and true is returned. The dictionary indexer
            // throws KeyNotFoundException for an observation not in the graph.
            bool bYAxisRemoved = false;
            m_IUISubscriptionProxy.UnSubscribeTo_Observation(ObservationsHandler, graphObs.Source);
            var c = m_ChannelAssignment[graphObs];
            string axisName = c.YAxisName;
            this.RemoveChannel(c);
            m_ChannelAssignment.Remove(graphObs);
            // The count is taken after the mapping is removed, so the observation just removed is
            // not included. With two channels on an axis, the first removal keeps the axis and the
            // second removes it.
            if (GetGraphObservationsForYAxis(axisName).Count == 0)
            {
                bYAxisRemoved = true;
                this.RemoveYAxis(axisName);
            }
            return bYAxisRemoved;
        }
        // RemoveAllChannels(string yAxisName)
        // -----------------------------------
        public void RemoveAllChannels(string yAxisName)
        {
            // GetGraphObservationsForYAxis returns a new list, so RemoveChannel can change the
            // dictionary while this loop runs; the axis itself goes when its last channel does.
            foreach (var graphObs in GetGraphObservationsForYAxis(yAxisName))
            {
                RemoveChannel(graphObs);
            }
        }
        // RemoveAllChannels()
        // -------------------
        public void RemoveAllChannels()
        {
            // Keys are copied into an array first because RemoveChannel removes dictionary
            // entries, and changing the dictionary while enumerating Keys would throw
            // InvalidOperationException.
            GraphObservation[] goArray = new GraphObservation[m_ChannelAssignment.Keys.Count];
            m_ChannelAssignment.Keys.CopyTo(goArray, 0);
            foreach (var graphObs in goArray)
            {
                RemoveChannel(graphObs);
            }
        }
        #endregion
        #region Finders
        // GetGraphObservationsForYAxis(string yAxisName)
        // ---------------------------------------------
        public List<GraphObservation> GetGraphObservationsForYAxis(string yAxisName)
        {
            // Linear scan over all mappings, comparing each channel's Y axis name; returns an
            // empty list when none match.
            List<GraphObservation> grList = new List<GraphObservation>();
            foreach (var go in m_ChannelAssignment.Keys)
            {
                if (m_ChannelAssignment[go].YAxisName == yAxisName)
                    grList.Add(go);
            }
            return grList;
        }
        #endregion

        // SetXAxisTimeBased()
        // ------------------
        public void SetXAxisTimeBased()
        {
            // Setting up the time axis is also what marks the graph as stacked time-series, which
            // makes IsTimeSeries true.
            m_GraphType = GraphType.StackedTimeSeries;

            PlotXAxis xAxis = m_Plot.XAxes[0];
			m_Plot.ToolBarAdapter.DoButtonClickAxesScroll();
			xAxis.ContextMenuEnabled = false;
			xAxis.ControlKeyToggleEnabled = false;
			xAxis.ScaleDisplay.Margin = 0;
			xAxis.ScaleDisplay.TextFormatting.Style = TextFormatDoubleStyle.DateTime;
			xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
			xAxis.ScaleDisplay.TextFormatting.Precision = 0;
			xAxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.ByPrecisionValue;
			xAxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.KeepValue;
			// Moving-window tracking keeps the axis following new data while tracking is enabled.
			// AddXY and the toolbar handler switch tracking off while the graph is explicitly
			// paused.
			xAxis.Tracking.Style = PlotTrackingStyle.MovingWindow;
			xAxis.Tracking.RestoreValuesOnResume = false;
			xAxis.Tracking.Enabled = true;
            xAxis.ScaleDisplay.GeneratorStyle = ScaleGeneratorStyle.Fixed;
			// Five major ticks to start; xAxis_BoundsChanged replaces this count whenever the axis
			// bounds change.
			xAxis.ScaleDisplay.GeneratorFixed.MajorCount = 5;

			// Set the time span to 10 minutes (in days)
			double dDaysMargin = 10.0 / (24.0 * 60.0); // 10 mins 

            // X values are OLE Automation dates in days, so the 10-minute window is 10 / 1440 ≈
            // 0.00694 days, starting at the local current time.
            xAxis.Min = DateTime.Now.ToOADate();
            xAxis.Span = dDaysMargin;
        }

		// SetXAxisTimeSpanSeconds()
		// -------------------------
		public void SetXAxisTimeSpanSeconds(double timeSpanSeconds)
		{
			// Converts seconds to the axis's day units, so 3600 s becomes 3600 / 86400 ≈ 0.0417
			// days. Nothing happens unless the graph is time-series and has exactly one X axis.
			if( ! IsTimeSeries )
				return;

			if( m_Plot.XAxes.Count == 1 )
				((PlotXAxis)m_Plot.XAxes[0]).ScaleRange.Span = timeSpanSeconds / (24 * 3600);
		}

		// SetXAxisTimeMin()
		// -----------------
		public void SetXAxisTimeMin(double timeMinDays)
		{
			// The value must already be in days as an OLE Automation date, as produced by
			// DateTime.ToOADate. The same guards apply as in the span setter.
			if( ! IsTimeSeries )
				return;

			if( m_Plot.XAxes.Count == 1 )
				((PlotXAxis)m_Plot.XAxes[0]).ScaleRange.Min = timeMinDays;
		}


		#endregion

		// ClearAllData()
		// --------------
		public void ClearAllData()
		{
			// Clears the plot's channel data only. The plotted-point lists kept by each
			// GraphObservation are not touched here, so the timestamp check in ObservationsHandler
			// still compares against their last point.
			m_Plot.ClearAllData();
		}


        #region Y-Axis
        // CreateEmptyStackingYAxis()
        // --------------------------
        public PlotYAxis CreateEmptyStackingYAxis()
        {
            // Builds a Y axis docked in the first data view and adds it to the plot, leaving name,
            // title and range to the caller. Grid visibility and line styles are copied from the X
            // axis, so a new axis matches the current grid toggle.
            PlotYAxis yAxis = new PlotYAxis();
            yAxis.DockOrder = 0;
            yAxis.DockDataViewName = m_Plot.DataViews[0].Name;
            yAxis.DockMargin = 0;
            yAxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.ByPrecisionValue;
            yAxis.ScaleDisplay.Margin = 0;
            yAxis.ScaleDisplay.TextRotation = TextRotation.Horizontal;
            yAxis.Title.MarginSpacing = 0;
            yAxis.Title.Visible = true;
            yAxis.GridLines.Visible = m_Plot.XAxes[0].GridLines.Visible;
            yAxis.GridLines.Minor.Style = m_Plot.XAxes[0].GridLines.Minor.Style;
            yAxis.GridLines.Mid.Style = m_Plot.XAxes[0].GridLines.Mid.Style;
            yAxis.GridLines.Major.Style = m_Plot.XAxes[0].GridLines.Major.Style;
            yAxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.KeepValue;
			yAxis.Tracking.RestoreValuesOnResume = false;
			yAxis.Tracking.Enabled = true;
            yAxis.Tracking.Style = PlotTrackingStyle.Wrapping;
            yAxis.Tracking.ZoomToFitInView();

            // Not used for now...
            yAxis.UserCanEdit = false;
            yAxis.CanFocus = false;

            m_Plot.YAxes.Add(yAxis);
            // Every addition restacks all Y axes into equal horizontal bands, overwriting their
            // dock settings.
            EnforceVerticalYAxisStacking();
            return yAxis;
        }


        // AddStackingYAxis()
        // ------------------
        public PlotYAxis AddStackingYAxis(string yAxisName, string yAxisTitle, double yAxisMin, double yAxisSpan)
        {
            // Fills in the empty axis. Min and Span are set after creation, so the restacking
            // inside CreateEmptyStackingYAxis does not affect the value range.
            PlotYAxis yAxis = this.CreateEmptyStackingYAxis();
            yAxis.Name = yAxisName;
            yAxis.Title.Text = yAxisTitle;
            yAxis.Min = yAxisMin;
            yAxis.Span = yAxisSpan;
            return yAxis;
        }

        // RemoveYAxis...
        public void RemoveYAxis(string yAxisName)
        {
            // The null check covers a lookup that finds no axis. After a removal, the remaining
            // axes are restacked into equal bands; with none left there is nothing to stack.
            PlotYAxis yAxis = m_Plot.YAxes[yAxisName];

            if (yAxis != null)
            {
                m_Plot.YAxes.Remove(yAxis);
                if (m_Plot.YAxes.Count > 0)
                    this.EnforceVerticalYAxisStacking();
            }
        }
        #endregion

        #region Channels
        // CreateEmptyTimeChannel()
        // -----------------------
        public PlotChannelTrace CreateEmptyTimeChannel()
        {
            // Builds a trace channel on the first X axis and adds it to the plot, leaving name, Y
            // axis, title and colour to the caller. Markers follow MarkersButton and the ring
            // buffer follows the current RingBufferSize, so new channels match the graph's current
            // settings.
            PlotChannelTrace c = new PlotChannelTrace();
			c.ContextMenuEnabled = true;

            c.Markers.Size = 2;
			c.Markers.Style = PlotMarkerStyle.Circle;
            c.Markers.Visible = MarkersButton.Pushed;

            c.RingBufferCount = this.m_RingBufferSize;
            c.Visible = true;
			c.UserCanEdit = false;
			c.UserCanMoveDataPoints = false;
            c.SendXAxisTrackingData = true;
            c.SendYAxisTrackingData = true;
            c.Trace.Style = PlotPenStyle.Solid;
            c.Trace.Visible = true;
            c.XAxisName = m_Plot.XAxes[0].Name;

            m_Plot.Channels.Add(c);
            return c;
        }

        // TITLE:  AddTimeChannelToYAxis()
        // -------------------------------
        public PlotChannelTrace AddTimeChannelToYAxis(string yAxisName, string channelName, string channelTitle, Color colour)
        {
            // The blank channel is tied to its Y axis by name only.
            PlotChannelTrace c = CreateEmptyTimeChannel();
            c.YAxisName = yAxisName;
            c.Name = channelName;
            c.TitleText = channelTitle;
            c.Color = colour;
            return c;
        }

        // RemoveChannel...
        public void RemoveChannel(PlotChannelBase channel)
        {
            // Removes only the plot channel. m_ChannelAssignment and the subscription are handled
            // by RemoveChannel(GraphObservation).
            m_Plot.Channels.Remove(channel);
        }

        // AddXY()
        // -------
        // If the graph is paused, we don't follow the incoming time values (ie, we lag behind, creating a stall effect)...
        public int AddXY(PlotChannelBase channel, DateTime utcTimeStamp, double value)
        {
            // Appends through the channel, then re-enables X tracking unless the graph is
            // explicitly paused, so while not paused the axis resumes following new data after
            // each point.
            int idx = channel.AddXY(utcTimeStamp, value);
            
            m_Plot.XAxes[0].Tracking.Enabled = ! m_bExplicitlyPaused;
            return idx;
            
        }
        #endregion


        #region Getters/Setters

        public List<ButtonState> GetButtonStates()
        {
            List<ButtonState> list = new List<ButtonState>();
            // Separators are included; this list is what SaveXML stores.
            foreach (ToolBarButton button in m_StandardToolBar.Buttons)
            {
                ButtonState bs = new ButtonState(button.Name, button.Pushed);
                list.Add(bs);
            }
            return list;
        }
        public void SetButtonStates(List<ButtonState> value)
        {
            // Ensure the data is played..
            ResumeButton.Pushed = true;
            m_Plot.ToolBarAdapter.DoButtonClickTrackingResumeAll();
            foreach (ButtonState state in value)
            {

                // Only the cursor, grid, marker and legend entries restore anything here. Each
                // sets both the button and the plot element it controls, and unknown names are
                // ignored.
                switch (state.Name)
                {
                    case "CursorButton":
                        CursorButton.Pushed = state.Pushed;
                        m_Plot.DataCursors[0].Visible = state.Pushed;
                        break;
                    case "GridButton":
                        GridButton.Pushed = state.Pushed;
                        SetGridLineVisibility(state.Pushed);
                        break;
                    case "MarkersButton":
                        MarkersButton.Pushed = state.Pushed;
                        SetMarkersVisibility(state.Pushed);
                        break;
                    case "LegendButton":
                        LegendButton.Pushed = state.Pushed;
                        m_Plot.Legends[0].Visible = state.Pushed;
                        break;
                    case "ResumeButton":
                        break;
                    case "PauseButton":
                        break;
                    case "ZoomOutButton":
                        break;
                    case "ZoomInButton":
                        break;
                    case "ZoomSelectionButton":
                        break;
                    case "PrinterButton":
                        break;
                }

            }
        }

        #endregion


        #region Event Handling

        // m_Plot_Resize()
        // ---------------
        private void m_Plot_Resize(object sender, EventArgs e)
        {
        }

        // xAxis_BoundsChanged()
        // --------------------
        // - Called when the bottom AXIS has its bounds change...or in other words resizes...!
        // - We do a rough check of the bounds-width, so no bottom text is cut off...
        // - We want to use the proper Time Interval as well
        private void xAxis_BoundsChanged(object sender, BoundsEventArgs e)
        {

			try
			{
				if( m_Plot.XAxes.Count == 0 )
					return;

				PlotXAxis xAxis = m_Plot.XAxes[0];

				int iMinLabelWidthOnBottomAxis = 80; // Arbitrary. Gives a reasonable visibility bias at least.
				// Allows one label per 80 px. A 400 px axis fits 5 major gaps, and an axis under
				// 80 px fits none.
				int iGapsThatFit = xAxis.Bounds.Width / iMinLabelWidthOnBottomAxis;

				// The span is in days, so 0.00694 days × 86400 ≈ 600 s, which selects the
				// 10-minute entry and its "HH:mm:ss" format.
				double timeSpanSeconds = xAxis.ScaleRange.Span  * (24*3600);
				IntervalInfo ii = GetNearestIntervalInfo(timeSpanSeconds);
                xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = ii.DateTimeFormat;
				
				MMG mmg = null;
				// Pairs run from most to fewest major gaps, so the first that fits is the densest.
				// For 600 s on a 400 px axis, (10, 1) is skipped and (5, 2) fits, giving 6 major
				// ticks and 1 minor tick between each. If none fits, the loop ends on the last
				// pair, which is then used anyway: (1, 5) gives 2 major ticks and 4 minor.
				for( int i = 0; i < ii.AvailableIntervals.Length; i++ )
				{
					mmg = ii.AvailableIntervals[i];
					if( mmg.MajorGap <= iGapsThatFit )
						break;
				}

				if( mmg != null )
				{
					xAxis.ScaleDisplay.GeneratorFixed.MajorCount = mmg.MajorGap + 1;
					xAxis.ScaleDisplay.GeneratorFixed.MinorCount = mmg.MinorGap - 1;
				}
            }
            catch( Exception exception )
			{
                // Any failure here is logged rather than thrown out of the event.
                WindowsEvent.Log(exception); 
			}
		}

        private void GraphingCtrl_Load(object sender, EventArgs e)
        {
        }

        // m_StandardToolBar_ButtonClick()
        // -------------------------------
        private void m_StandardToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {

			try
			{
				// Grid, markers, zoom-to-fit, legend and printer are applied here. Pause and
				// ZoomSelection set the pause flag and Resume clears it; the flag decides X
				// tracking at the end of the handler.
				if( e.Button.Name == "GridButton" )
				{
					SetGridLineVisibility(e.Button.Pushed);
				}
				else if( e.Button.Name == "MarkersButton" )
				{
					SetMarkersVisibility(e.Button.Pushed);
				}
				else if( e.Button.Name == "ZoomToFitButton" )
				{
					SetZoomToFit();
				}
				else if( e.Button.Name == "LegendButton" )
				{
					m_Plot.Legends[0].Visible = e.Button.Pushed;
				}
                else if (e.Button.Name == "PrinterButton")
                {
                    // Uses the click handler of the hidden m_PrintButton, passing no sender or
                    // arguments.
                    m_PrintButton_Click(null, null);
                }
                else if( e.Button.Name == "PauseButton" || e.Button.Name == "ZoomSelectionButton")
				{
					// Pause on add point....!!!!! ---  pauses without using the resume button...
					m_bExplicitlyPaused = true;
				}
				else if( e.Button.Name == "ResumeButton" )
				{
					// Pause on add point...
					m_bExplicitlyPaused = false;
				}

				// Custom button events...
				if( CustomToolBarButtonClick != null )
					CustomToolBarButtonClick(e.Button.Name, e.Button.Pushed );

				// Either the button was already removed OR the Resume button was kept in pushed state...
				m_Plot.XAxes[0].Tracking.Enabled = ! m_bExplicitlyPaused;
			}
			catch( Exception exception )
			{
                // Exceptions from any button branch or from a CustomToolBarButtonClick subscriber
                // are logged, not rethrown.
                WindowsEvent.Log(exception);       
			}
		}

        public void ObservationsHandler(Object sender, ObservationDataEventArgs ea)
        {
            // Transition onto our UI thread...
            if (FormHelper.InvokeRequired(this))
            {
                // keep the original sender...
                FormHelper.BeginInvoke(this, new ObservationDataDelegate(ObservationsHandler), new Object[] { sender, ea });
                // When called off the UI thread, the same call is queued with the original sender
                // and args and this call returns. Everything below therefore runs on the UI thread
                // and can touch the plot and m_ChannelAssignment.
                return;
            }
			
            // Declared outside the try so the catch can report the observation being processed
            // when the failure occurred.
            GraphObservation go = null;
			try
			{
                // Every observation whose Source matches the event's source gets the point, so a
                // source plotted twice feeds both channels.
                foreach (GraphObservation loopGraphObservation in m_ChannelAssignment.Keys)
                {
                    go = loopGraphObservation;
                    if (ea.Source == loopGraphObservation.Source)
                    {
                        if( IsTimeSeries )
                        {
                            PlotChannelTrace tc = m_ChannelAssignment[loopGraphObservation] as PlotChannelTrace;
                            CommonTime currentTimeStamp = ea.TimeStamp;
                            CommonTime lastStoredTimeStamp = (go.PlottedPoints.Count > 0) ? (CommonTime)go.PlottedPoints[go.PlottedPoints.Count - 1].DateTime : CommonTime.MinValue;
                            // Keeps each observation's timestamps increasing by at least 1 ms. If
                            // the last plotted point is at 12:00:00.000 and a reading arrives at
                            // 12:00:00.000 or at 11:59:59.900, it is plotted at 12:00:00.001. The
                            // first point is compared against MinValue and passes unchanged.
                            if( currentTimeStamp.Ticks - lastStoredTimeStamp.Ticks <= MinTimeDelta.Ticks )
                                currentTimeStamp = lastStoredTimeStamp + MinTimeDelta;

							// Only the first value in the event is plotted, converted from
							// internal to display units using the unit type for the observation
							// type.
							double y = DisplayUnits.ConvertInternalToDisplayValue(GetUnitTypeForObservationType(go.Source.ObservationType, go.Source.ObservationSubType), ea.Values[0]);

                            TimePlotPoint tpp = new TimePlotPoint(currentTimeStamp, y);
                            // The observation's list keeps the adjusted timestamp, so the next
                            // comparison uses what was actually plotted.
                            loopGraphObservation.AddPoint(tpp); // A list to avoid duplicate timestamps.
							tc.AddXY(currentTimeStamp.DateTime, y);
                        }
                    }
                }
			}
			catch( Exception e)
			{
                // The log message carries the channel description and up to the last three plotted
                // points of the observation being processed.
                string lastPointsString = go.GetChannelDescription() + "\n";
                int pointCount = go.PlottedPoints.Count;
                int firstSelectedPoint = pointCount - 3;
                if (firstSelectedPoint < 0)
                    firstSelectedPoint = 0;
                for (int i = firstSelectedPoint; i < pointCount; i++)
                {
                    PlotPoint pp = go.PlottedPoints[i];
                    lastPointsString += pp.ToString() + "\n";
                }
                WindowsEvent.Log(e, lastPointsString);            
            }
        }

        // GetUnitTypeForObservationType()
        // -------------------------------
        private UnitType GetUnitTypeForObservationType(EObservationType eObservationType, EObservationSubType eObservationSubType)
        {
            // Position, distance and velocity types use length units, pressure and temperature use
            // their own, and any other type stays unitless.
            UnitType eUnitType = UnitType.Unitless;
            switch (eObservationType)
            {
                case EObservationType.position:
                case EObservationType.raw_position:
                case EObservationType.tx_position:
                case EObservationType.distance:
                case EObservationType.velocity:
                case EObservationType.velocity2:
                    eUnitType = UnitType.Length;
                    break;
                case EObservationType.pressure:
                    eUnitType = UnitType.Pressure;
                    break;
                case EObservationType.temperature:
                    eUnitType = UnitType.Temperature;
                    break;
            }
            return eUnitType;
        }
        #endregion



        #region Private Methods

        private void AddXAxis()
		{
			// This is the single time axis that every channel and Y axis here refers to as
			// XAxes[0]. It starts with dotted grid lines, which new Y axes copy.
			PlotXAxis xAxis = new PlotXAxis();
			xAxis.CanFocus = false;
			xAxis.ContextMenuEnabled = true;
			xAxis.ControlKeyToggleEnabled = true;
			xAxis.UserCanEdit = false;
			xAxis.DockOrder = 0;
			xAxis.GridLines.Minor.Style = PlotPenStyle.Dot;
			xAxis.GridLines.Mid.Style = PlotPenStyle.Dot;
			xAxis.GridLines.Major.Style = PlotPenStyle.Dot;
			xAxis.Name = @"X-Axis 1";
			xAxis.Title.Text = xAxis.Name;
			// After adding the axis, BoundsChanged is hooked so tick counts and label format
			// follow the axis size and span.
			m_Plot.XAxes.Add(xAxis);

			// Pipe the event so we can set our interval
			xAxis.BoundsChanged += xAxis_BoundsChanged;
		}

		private void SetZoomToFit()
		{
			// Only Y axes are zoomed; the X time window is left alone.
			for( int i = 0; i < m_Plot.YAxes.Count; i++ )
			{
				m_Plot.YAxes[i].Tracking.ZoomToFitInView();
			}
		}	

		private void SetMarkersVisibility(bool value)
		{
			// Sets marker visibility on every existing trace channel; channels added later read
			// MarkersButton instead.
			for( int i = 0; i < m_Plot.Channels.Count; i++ )
			{
				if( m_Plot.Channels[i] is PlotChannelTraceXY )
				{
					m_Plot.Channels.TraceXY[i].Markers.Visible = value;
				}
				else if( m_Plot.Channels[i] is PlotChannelTrace )
				{
					m_Plot.Channels.Trace[i].Markers.Visible = value;
				}
			}
		}	

		private void SetGridLineVisibility(bool value)
		{
			// The grid toggle also shows or hides each data view's inside fill and its fill pen.
			for( int i = 0; i < m_Plot.XAxes.Count; i++ )
			{
				m_Plot.XAxes[i].GridLines.Visible = value;
			}
			for( int i = 0; i < m_Plot.YAxes.Count; i++ )
			{
				m_Plot.YAxes[i].GridLines.Visible = value;
			}
			for( int i = 0; i < m_Plot.DataViews.Count; i++ )
			{
				m_Plot.DataViews[i].FillInside.Visible = value;
				m_Plot.DataViews[i].FillInside.Pen.Visible = value;
			}
		}	

		// Stack up the y-axes if we have a stacked graph..
		private void EnforceVerticalYAxisStacking()
		{
			// Splits the vertical space into equal bands from the top, with axis 0 highest.
			if( m_Plot.YAxes.Count == 0 )
				return;

			// A single axis takes the whole height.
			if( m_Plot.YAxes.Count == 1 )
			{
				// std..
				m_Plot.YAxes[0].DockOrder = 0;
				m_Plot.YAxes[0].DockMargin = 0;
				m_Plot.YAxes[0].DockPercentStart = 0.0;
				m_Plot.YAxes[0].DockPercentStop = 1.0; 
                return;

			}

			// With three axes the step is 1/3, so axis 0 spans 0.667 to 1.0, axis 1 spans 0.333 to
			// 0.667 and axis 2 spans 0.0 to 0.333.
			double dStep = (1.0) / m_Plot.YAxes.Count;
			double dStart = 1.0; // Start from top...

			for( int i = 0; i < m_Plot.YAxes.Count; i++ )
			{
				// Stack downwards....
				m_Plot.YAxes[i].DockOrder = 0;
				m_Plot.YAxes[i].DockMargin = 0;
				m_Plot.YAxes[i].DockPercentStop = dStart;
				dStart -= dStep;
                // The last axis starts at exactly 0.0, so repeated subtraction cannot leave a
                // rounding gap at the bottom.
                if (i < m_Plot.YAxes.Count - 1)
				    m_Plot.YAxes[i].DockPercentStart = dStart;
                else 
                    m_Plot.YAxes[i].DockPercentStart = 0.0;         
			}
		}

        private string GetUniqueYAxisName()
        {
            // A random 64-bit number in base-64 text makes a clash with an existing name very
            // unlikely; the name is the key for all later axis lookups.
            string s64 = RandomNumberSingleton.ToBase64(RandomNumberSingleton.NewInt64);
            return "YAxis<" + s64 + ">";
        }
        private string GetUniqueChannelName()
        {
            // Same scheme for channels; channel names are what observations are linked by in
            // SaveXML and LoadXML.
            string s64 = RandomNumberSingleton.ToBase64(RandomNumberSingleton.NewInt64);
            return "Channel<" + s64 + ">";
        }

	    #endregion Private Methods


    }
}
