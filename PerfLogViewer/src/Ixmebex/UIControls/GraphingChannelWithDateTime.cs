/*
 * Holds one time-based channel: points with a DateTime X and numeric Y, plus the drawing settings
 * and date-time X scale used to plot them. Unlike the numeric channel it exposes its point list
 * directly through Data and can look a point up by its UID. Points get in by Add, AddRange or by
 * replacing Data; readers use the indexer with Count, or GetItem. The Actual X start and span sit
 * beside the preferred ones but are left for other code to fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ixmebex.UIControls
{
    public class GraphingChannelWithDateTime
    {
        #region Static Fields

        /// <summary>
        /// One counter for every instance of this class, advanced per construction, so channel UIDs
        /// follow creation order from 0; point UIDs are separate and come from callers.
        /// </summary>
        static int s_nUID;
        #endregion

        #region Enums
        public enum Content
        {
            Unknown,
            Data
        }

        public enum Style
        {
            Markers,
            Lines,
            LinesAndMarkers,
            Bars,
            Arrows,
            /// <summary>
            /// Adds bar, arrow and event styles to the three styles the numeric channel also has.
            /// </summary>
            Event
        }

        #endregion

        #region Properties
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

        public Scale_DateTime XScale { get; set; }

        public Scale_Base10 YScale { get; set; }

        public DateTime PreferredXStartUnits { get; set; }
        public TimeSpan PreferredXSpanUnits { get; set; }

        public double PreferredYStartUnits { get; set; }
        public double PreferredYSpanUnits { get; set; }

        public bool UsePreferredXUnits { get; set; }
        public bool UsePreferredYUnits { get; set; }

        /// <summary>
        /// Not set by the constructor, so these stay at DateTime.MinValue and TimeSpan.Zero until
        /// assigned.
        /// </summary>
        public DateTime ActualXStartUnits { get; set; }
        public TimeSpan ActualXSpanUnits { get; set; }

        public List<GraphingChannelItemWithDateTime> Data
        {
            // Returns the live list, not a copy, so edits made through it change the channel;
            // setting null makes Count, Add and the indexer throw.
            get { return m_Data; }
            set { m_Data = value; }
        }

        /// <summary>
        /// This allows direct access to the Data lookup by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GraphingChannelItemWithDateTime this[int index]
        {
            // Bounds follow the list: only 0 to Count-1 is valid.
            get { return m_Data[index]; }
            set { m_Data[index] = value; }
        }

        public int Count { get { return m_Data.Count; } }
        #endregion

        #region Public contract
        public void Add(GraphingChannelItemWithDateTime point)
        {
            m_Data.Add(point);
        }

        public void AddRange(List<GraphingChannelItemWithDateTime> points)
        {
            // Existing points are kept; the new ones follow in the order given.
            m_Data.AddRange(points);
        }

        public GraphingChannelItemWithDateTime GetItem(long uid)
        {
            // Returns the first point whose UID matches, or null when none does; with duplicate
            // UIDs the later ones are never found.
            return m_Data.Find(g => g.UID == uid);
        }

        #endregion

        #region Fields
        private List<GraphingChannelItemWithDateTime> m_Data = new List<GraphingChannelItemWithDateTime>();
        #endregion

        #region Construction
        /// <summary>
        /// labelColor comes before graphColor in this argument list, and the preferred X start and
        /// span are a DateTime and a TimeSpan rather than numbers.
        /// </summary>
        public GraphingChannelWithDateTime(Content channelContent, bool channelVisible, bool labelsVisible, bool gridVisible, bool forceX0GridLineVisible, bool forceY0GridLineVisible,
                               string name, float lineWidth, Color labelColor, Color graphColor, Color highlightGraphColor, float markerSize, Style channelStyle,
                               Scale_DateTime xScale, Scale_Base10 yScale, DateTime preferredXStartUnits, TimeSpan preferredXSpanUnits, double preferredYStartUnits, double preferredYSpanUnits, 
                               bool usePreferredXUnits, bool usePreferredYUnits)
        {
            UID                         = s_nUID++;
            ChannelContent              = channelContent;
            ChannelVisible              = channelVisible;
            LabelsVisible               = labelsVisible;
            GridVisible                 = gridVisible;
            ForceX0GridLineVisible      = forceX0GridLineVisible;
            ForceY0GridLineVisible      = forceY0GridLineVisible;
            Name                        = name;
            LineWidth                   = lineWidth;
            GraphColor                  = graphColor;
            HighlightGraphColor         = highlightGraphColor;
            LabelColor                  = labelColor;
            MarkerSize                  = markerSize;
            ChannelStyle                = channelStyle;
            XScale                      = xScale;
            YScale                      = yScale;
            PreferredXStartUnits        = preferredXStartUnits;
            PreferredXSpanUnits         = preferredXSpanUnits;
            PreferredYStartUnits        = preferredYStartUnits;
            PreferredYSpanUnits         = preferredYSpanUnits;
            UsePreferredXUnits          = usePreferredXUnits;
            UsePreferredYUnits          = usePreferredYUnits;
        }

        #endregion
    }
}
