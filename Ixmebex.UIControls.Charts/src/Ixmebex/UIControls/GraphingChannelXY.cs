/*
 * Holds one plottable channel of numeric X/Y points along with how it is drawn: colours, line and
 * marker sizes, chart style, bar layout, alarm thresholds, two Base-10 axis scales and optional
 * preferred axis ranges. Each point carries its own reference-frame identifier, name, status,
 * alarm state, highlight and visibility flags, so a display can find a point with GetItem and
 * change its flags in place. Points stay in insertion order, and nothing here sorts, trims or
 * validates them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
	public class GraphingChannelItemXY
	{
    /// <summary>
    /// Point without a timestamp: Time is set to DateTime.MinValue. Every point starts visible, not
    /// highlighted and in the Normal state.
    /// </summary>
    public GraphingChannelItemXY (ReferenceFrameUID uid, string name, double x, double y, string status)
    {
      UID = uid;
      Name = name;
      X = x;
      Y = y;
      Highlighed = false;
      Status = status;
      ItemState = State.Normal;
      Time = DateTime.MinValue;
      Visible = true;
    }

    /// <summary>
    /// Same defaults as the other constructor, but keeps the supplied timestamp.
    /// </summary>
    public GraphingChannelItemXY(ReferenceFrameUID uid, string name, DateTime time, double x, double y, string status)
    {
      UID = uid;
      Name = name;
      Time = time;
      X = x;
      Y = y;
      Highlighed = false;
      Status = status;
      ItemState = State.Normal;
      Visible = true;
    }

		/// <summary>
		/// Nothing in this class sets Alarm; callers assign it through ItemState.
		/// </summary>
		public enum State
		{
      Normal, Alarm
		}

    public ReferenceFrameUID UID { get; set; }
    public String Name { get; set; }
    public DateTime Time { get; set; }
    public double X { get; set; }
    public double Y { get; set; }
    public State ItemState { get; set; }
    public bool Highlighed { get; set; }
    public String Status { get; set; }
    public bool Visible { get; set; }
	}

	public class GraphingChannelXY
	{
		private Scale_Base10 m_xScale;
		private Scale_Base10 m_yScale;
		/// <summary>
		/// Add and AddRange append to this list, and the indexer reads or overwrites by position.
		/// </summary>
		private List<GraphingChannelItemXY> m_Data = new List<GraphingChannelItemXY>();

		public enum Content
		{
      Unknown,
      ProfileP,
      ProfileQ,
      AttitudeP,
      AttitudeQ,
      WaterCurrentP,
      WaterCurrentQ,
			Temperature,
			EventType0,
			EventType1,
			EventType2,
			EventType3,
			EventType4,
			AlarmSeverity0,
			AlarmSeverity1,
			AlarmSeverity2
		}

		public enum Style
		{
			Markers,
			Lines,
			LinesAndMarkers,
			Bars,
			Arrows
		}

		public enum MarkerShape
		{
			Cross,
			Circle,
			Square,
			Asterisk,
			K,
			L,
			S,
			I,
			X,
			Y,
			Z,
			UpTriangle,
			DownTriangle,
			Diamond
		}

    public int UID { get; set; }
    public Content ChannelContent { get; set; }
    public bool ChannelVisible { get; set; }
    public bool LabelsVisible { get; set; }
    public bool GridVisible { get; set; }
    public bool ForceX0GridLineVisible { get; set; }
    public bool ForceY0GridLineVisible { get; set; }
    public String Name { get; set; }
    public float LineWidth { get; set; }
    public Color GraphColor { get; set; }
    public Color HighlightGraphColor { get; set; }
    public Color LabelColor { get; set; }
    public float MarkerSize { get; set; }
    public Style ChannelStyle { get; set; }
    public System.Windows.Forms.Orientation BarOrientation { get; set; }
    public int BarThickness { get; set; }
    public bool AlarmThresholdsVisible { get; set; }
    public float AlarmThresholdUpper { get; set; }
    public float AlarmThresholdLower { get; set; }
    public Scale_Base10 XScale { get { return m_xScale; } }
    public Scale_Base10 YScale { get { return m_yScale; } }
    public double PreferredXStartUnits { get; set; }
    public double PreferredXSpanUnits { get; set; }
    public double PreferredYStartUnits { get; set; }
    public double PreferredYSpanUnits { get; set; }
    public bool UsePreferredXUnits { get; set; }
    public bool UsePreferredYUnits { get; set; }
    public MarkerShape MarkerStyle { get; set; }
    /// <summary>
    /// Positional access into the list; an index outside 0 to Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public GraphingChannelItemXY this[int index]
		{
			get { return m_Data[index]; }
			set { m_Data[index] = value; }
		}

    public int Count { get { return m_Data.Count; } }

    /// <summary>
    /// Shared by every GraphingChannelXY in the process, so the first channel gets UID 0, the next
    /// 1, and so on. The time-stamped channel class has its own counter, so UIDs can repeat across
    /// the two classes.
    /// </summary>
    static int s_nUID = 0;

		/// <summary>
		/// labelColor comes before graphColor and highlightGraphColor in the parameters, unlike the
		/// property order. All three are Color, so swapped arguments still compile.
		/// </summary>
		public GraphingChannelXY(Content channelContent, bool channelVisible, bool labelsVisible, bool gridVisible, bool forceX0GridLineVisible, bool forceY0GridLineVisible, String name, float lineWidth, Color labelColor, Color graphColor, Color highlightGraphColor, float markerSize, Style channelStyle, Orientation barOrientation, int barThickness, bool alarmThresholdsVisible, float alarmThresholdUpper, float alarmThresholdLower, Scale_Base10 xScale, Scale_Base10 yScale, double preferredXStartUnits, double preferredXSpanUnits, double preferredYStartUnits, double preferredYSpanUnits, bool usePreferredXUnits, bool usePreferredYUnits)
		{
      UID = s_nUID++;
			ChannelContent = channelContent;
			ChannelVisible = channelVisible;
			LabelsVisible = labelsVisible;
			GridVisible = gridVisible;
			ForceX0GridLineVisible = forceX0GridLineVisible;
			ForceY0GridLineVisible = forceY0GridLineVisible;
			Name = name;
			LineWidth = lineWidth;
			GraphColor = graphColor;
      HighlightGraphColor = highlightGraphColor;
			LabelColor = labelColor;
			MarkerSize = markerSize;
			ChannelStyle = channelStyle;
			BarOrientation = barOrientation;
			BarThickness = barThickness;
			AlarmThresholdsVisible = alarmThresholdsVisible;
			AlarmThresholdUpper = alarmThresholdUpper;
			AlarmThresholdLower = alarmThresholdLower;
			m_xScale = xScale;
			m_yScale = yScale;
			PreferredXStartUnits = preferredXStartUnits;
			PreferredXSpanUnits = preferredXSpanUnits;
			PreferredYStartUnits = preferredYStartUnits;
			PreferredYSpanUnits = preferredYSpanUnits;
			UsePreferredXUnits = usePreferredXUnits;
			UsePreferredYUnits = usePreferredYUnits;
		}

    /// <summary>
    /// Duplicates are not checked, so two points may share a UID, and GetItem then returns the
    /// earlier one.
    /// </summary>
    public void Add(GraphingChannelItemXY point)
		{
			m_Data.Add(point);
		}

    public void AddRange(List<GraphingChannelItemXY> points)
		{
			m_Data.AddRange(points);
		}

		/// <summary>
		/// Returns the first point with a matching UID, or null if there is none. Both sides are
		/// cast to BaseUID, so the == chosen at compile time is the one for BaseUID.
		/// </summary>
		public GraphingChannelItemXY GetItem(ReferenceFrameUID uid)
		{
			return m_Data.Find(g => (BaseUID)g.UID == (BaseUID)uid);
		}

		/// <summary>
		/// Rebuilds each point with X and Y exchanged, so (2, 5) becomes (5, 2), and keeps UID,
		/// Name, Status, Time, Highlighed, ItemState and Visible. The
		/// list is then replaced, which leaves earlier point objects detached from the channel.
		/// </summary>
		public void SwapXYs()
		{
			List<GraphingChannelItemXY> tempList = new List<GraphingChannelItemXY>();

      foreach (GraphingChannelItemXY xy in m_Data)
      {
        GraphingChannelItemXY graphChannelItemXY = new GraphingChannelItemXY(xy.UID, xy.Name, xy.Time, xy.Y, xy.X, xy.Status);
        graphChannelItemXY.Highlighed = xy.Highlighed;
        graphChannelItemXY.ItemState = xy.ItemState;
        graphChannelItemXY.Visible = xy.Visible;
        tempList.Add(graphChannelItemXY);
      }

			m_Data = tempList;
		}
	}
}
