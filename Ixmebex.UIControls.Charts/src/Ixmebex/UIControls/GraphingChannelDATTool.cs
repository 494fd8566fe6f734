/*
 * Pairs a point type with a channel type: each point carries a timestamp, a value, a status text,
 * a highlight flag and the reference-frame and observation identifiers it came from, while each
 * channel bundles display settings, its two scales, preferred axis ranges and an ordered list of
 * such points. Every channel receives a sequential integer UID from a counter shared by all
 * instances when it is built. Points are appended singly or in bulk, read or replaced by position,
 * and found by reference frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class GraphingChannelItemDATTool
    {
        public ReferenceFrameUID UID { get; set; }

        public string Name { get; set; }

        public DateTime X { get; set; }

        public double Y { get; set; }

        public bool Highlighed { get; set; }

        public string Status { get; set; }

        public DataObjectUID ObsUID { get; set; }

        /// <summary>
        /// Every new point starts unhighlighted, whatever else is passed in; the flag can only
        /// change later through the Highlighed setter.
        /// </summary>
        public GraphingChannelItemDATTool(ReferenceFrameUID uid, string name, DateTime x, double y, string status, DataObjectUID obsUID)
        {
            UID = uid;
            Name = name;
            X = x;
            Y = y;
            Highlighed = false;
            Status = status;
            ObsUID = obsUID;
        }
    }

    public class GraphingChannelDATTool
    {
        public enum Content
        {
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

        public int UID { get; set; }

        public Content ChannelContent { get; set; }

        public bool ChannelVisible { get; set; }

        public bool LabelsVisible { get; set; }

        public bool GridVisible { get; set; }

        public bool ForceX0GridLineVisible { get; set; }

        public bool ForceY0GridLineVisible { get; set; }

        public string Name { get; set; }

        public float LineWidth { get; set; }

        public Color GraphColor { get; set; }

        public Color HighlightGraphColor { get; set; }

        public Color LabelColor { get; set; }

        public float MarkerSize { get; set; }

        public Style ChannelStyle { get; set; }

        public Orientation BarOrientation { get; set; }

        public int BarThickness { get; set; }

        public bool AlarmThresholdsVisible { get; set; }

        public float AlarmThresholdUpper { get; set; }

        public float AlarmThresholdLower { get; set; }

        /// <summary>
        /// The two scales are set only by the constructor and have no setters, so the properties
        /// below always return the same objects and changes made through them affect this channel
        /// directly.
        /// </summary>
        Scale_DateTime m_xScale;

        Scale_Base10Legend m_yScale;

        /// <summary>
        /// Shared by every channel and never reset, so identifiers keep rising for the life of the
        /// process: the first channel built gets 0, the next 1, and so on.
        /// </summary>
        static int s_nUID = 0;

        public Scale_DateTime XScale
        {
            get { return m_xScale; }
        }

        public Scale_Base10Legend YScale
        {
            get { return m_yScale; }
        }

        /// <summary>
        /// The preferred ranges are each stored as a start plus a span, next to the
        /// UsePreferredXUnits and UsePreferredYUnits flags; this class only holds them and never
        /// reads them itself.
        /// </summary>
        public DateTime PreferredXStartUnits { get; set; }

        public TimeSpan PreferredXSpanUnits{ get; set; }

        public double PreferredYStartUnits { get; set; }

        public double PreferredYSpanUnits { get; set; }

        public bool UsePreferredXUnits { get; set; }

        public bool UsePreferredYUnits { get; set; }

        List<GraphingChannelItemDATTool> m_Data = new List<GraphingChannelItemDATTool>();

        public GraphingChannelDATTool(Content channelContent, bool channelVisible, bool labelsVisible, bool gridVisible,bool forceX0GridLineVisible,
            bool forceY0GridLineVisible,string name, float lineWidth, Color labelColor, Color graphColor, Color highlightGraphColor ,
            float markerSize, Style channelStyle, Orientation barOrientation, int barThickness,
            bool alarmThresholdsVisible, float alarmThresholdUpper, float alarmThresholdLower,
            Scale_DateTime xScale, Scale_Base10Legend yScale,
            DateTime preferredXStartUnits, TimeSpan preferredXSpanUnits, double preferredYStartUnits, double preferredYSpanUnits, bool usePreferredXUnits, bool usePreferredYUnits)
        {
            // The post-increment gives this channel the counter's current value and then advances
            // the counter for the next channel.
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
        /// Passes straight to the list, so an index outside 0 to Count minus 1 throws
        /// ArgumentOutOfRangeException, and assigning replaces the point in place without changing
        /// Count.
        /// </summary>
        public GraphingChannelItemDATTool this[int index]
        {
            get { return m_Data[index]; }
            set { m_Data[index] = value; }
        }

        public int Count
        {
            get { return m_Data.Count; }
        }

        /// <summary>
        /// No check is made for duplicates or time order, so points stay in insertion order rather
        /// than being sorted by X.
        /// </summary>
        public void Add(GraphingChannelItemDATTool point)
        {
            m_Data.Add(point);
        }

        /// <summary>
        /// Appends all given points after the existing ones in their list order; a null list throws
        /// ArgumentNullException.
        /// </summary>
        public void AddRange(List<GraphingChannelItemDATTool> points)
        {
            m_Data.AddRange(points);
        }

        public GraphingChannelItemDATTool GetItem(ReferenceFrameUID uid)
        {
            // Returns the first matching point in insertion order, or null if none matches.
            // Casting both sides to BaseUID makes the comparison use the equality operator chosen
            // for BaseUID, which is reference equality if BaseUID defines none.
            return m_Data.Find(g => (BaseUID)g.UID == (BaseUID)uid);
        }
    };
}
