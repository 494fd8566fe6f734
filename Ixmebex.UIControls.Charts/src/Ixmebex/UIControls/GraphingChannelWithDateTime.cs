/*
 * Holds one plottable channel of time-stamped values, with the same drawing settings as the X/Y
 * channel but a date-time X scale and a preferred X range given as a start time and a span. Points
 * are appended in arrival order, and Sort reorders them by timestamp through the item's CompareTo.
 * When RingBufferSize is set, Add and AddRange drop points from the front of the list to keep it
 * within that size, which suits live data fed in time order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
	public class GraphingChannelItemWithDateTime : IComparable
	{
		public DateTime X { get; set; }
		public double Y { get; set; }
    public bool Highlighed { get; set; }
    public String Status { get; set; }

    /// <summary>
    /// Orders by timestamp only, so Y, Name and Status play no part. The argument must be another
    /// GraphingChannelItemWithDateTime, because any other object or null leaves that null and the
    /// comparison throws NullReferenceException.
    /// </summary>
    public int CompareTo(Object obj)
    {
      GraphingChannelItemWithDateTime that = obj as GraphingChannelItemWithDateTime;
      return X.CompareTo(that.X);
    }

    public ReferenceFrameUID UID { get; set; }
    public String Name { get; set; }

    public GraphingChannelItemWithDateTime(ReferenceFrameUID uid, String name, DateTime x, double y, String status = "")
		{
      UID = uid;
      Name = name;
      X = x;
      Y = y;
      Highlighed = false;
      Status = status;
    }

    public override string ToString()
    {
      return X.ToString() + ", " + Y.ToString();
    }
  }

	public class GraphingChannelWithDateTime
	{
    private Scale_DateTime m_xScale;
		private Scale_Base10 m_yScale;
		/// <summary>
		/// Trimming always removes from index 0. That point is the oldest only when points arrive
		/// in time order or Sort has run.
		/// </summary>
		private List<GraphingChannelItemWithDateTime> m_Data = new List<GraphingChannelItemWithDateTime>();
		
    public enum Content
		{
			Tilt,
			Roll,
			Pitch,
			Heading,
			Depth,
			SoundSpeed,
			Jx,
			Jy, 
			Jz,
			RT,
			Unknown,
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
			Diamond,
			None
		}

    /// <summary>
    /// List.Sort is not stable, so points with equal timestamps may change their relative order.
    /// </summary>
    public void Sort()
    {
      m_Data.Sort();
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
    public Scale_DateTime XScale { get { return m_xScale; } }
    public Scale_Base10 YScale { get { return m_yScale; } }
    public DateTime PreferredXStartUnits { get; set; }
    public TimeSpan PreferredXSpanUnits { get; set; }
    public double PreferredYStartUnits { get; set; }
    public double PreferredYSpanUnits { get; set; }
    public bool UsePreferredXUnits { get; set; }
    public bool UsePreferredYUnits { get; set; }
    public MarkerShape MarkerStyle { get; set; }
    /// <summary>
    /// Maximum number of points kept. The constructor sets it to 0, which means no limit. It is
    /// applied only when points are added, so lowering it does not shrink the list until the next
    /// Add or AddRange.
    /// </summary>
    public int RingBufferSize { get; set; }

    public GraphingChannelItemWithDateTime this[int index]
		{
			get { return m_Data[index]; }
			set { m_Data[index] = value; }
		}

    public int Count { get { return m_Data.Count; } }

    /// <summary>
    /// Shared by all instances of this class and separate from GraphingChannelXY's counter, so UIDs
    /// here also start at 0.
    /// </summary>
    static int s_nUID = 0;

    public GraphingChannelWithDateTime(Content channelContent, bool channelVisible, bool labelsVisible, bool gridVisible, bool forceX0GridLineVisible, bool forceY0GridLineVisible, String name, float lineWidth, Color labelColor, Color graphColor, Color highlightGraphColor, float markerSize, Style channelStyle, Orientation barOrientation, int barThickness, bool alarmThresholdsVisible, float alarmThresholdUpper, float alarmThresholdLower, Scale_DateTime xScale, Scale_Base10 yScale, DateTime preferredXStartUnits = default(DateTime), TimeSpan preferredXSpanUnits = default(TimeSpan), double preferredYStartUnits = 0, double preferredYSpanUnits = 0, bool usePreferredXUnits = false, bool usePreferredYUnits = false)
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
      RingBufferSize = 0;
    }

    /// <summary>
    /// With any nonzero size, at most one point is removed per call. For example, size 3 holding a,
    /// b, c becomes b, c, d after adding d. A list already above the limit keeps its length rather
    /// than shrinking.
    /// </summary>
    public void Add(GraphingChannelItemWithDateTime point)
		{
			m_Data.Add(point);

      if ((RingBufferSize != 0) && (m_Data.Count > RingBufferSize))
      {
        m_Data.RemoveAt(0);
      }

    }

    /// <summary>
    /// RingBufferSize and all display settings are left unchanged.
    /// </summary>
    public void Clear()
    {
      m_Data.Clear();
    }

    public void AddRange(List<GraphingChannelItemWithDateTime> points)
		{
			m_Data.AddRange(points);

      // Only a positive size trims here, and the whole excess goes in one step. For example, size
      // 5 holding 4 points gets 3 more, making 7, so the first 2 are removed.
      if ((RingBufferSize > 0) && (m_Data.Count > RingBufferSize))
      {
        m_Data.RemoveRange(0, m_Data.Count - RingBufferSize);
      }
    }

    /// <summary>
    /// First point with a matching UID after casting both sides to BaseUID, or null if there is
    /// none.
    /// </summary>
    public GraphingChannelItemWithDateTime GetItem(ReferenceFrameUID uid)
		{
      return m_Data.Find(g => (BaseUID)g.UID == (BaseUID)uid);
    }
 	}
}
