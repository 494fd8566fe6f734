/*
 * Holds one plotted numeric channel: a list of points plus the display settings a graph needs to
 * draw it. Points arrive through Add or AddRange and are read back by index with Count as the
 * bound, so callers walk 0 to Count-1. Every setting is fixed by the constructor but stays
 * writable afterwards. SwapXYs replaces the whole point list, so any item a caller got from the
 * indexer before a swap is no longer part of the channel.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Ixmebex.UIControls
{
    public class GraphingChannel
    {
        #region Static Fields

        /// <summary>
        /// One counter for every channel of this class, advanced once per construction, so UIDs run
        /// 0, 1, 2 in creation order; the date-time channel keeps its own counter, so the two types
        /// can hand out the same UID.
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
            LinesAndMarkers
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

        public Scale_Base10 XScale { get; set; }

        public Scale_Base10 YScale { get; set; }

        /// <summary>
        /// Stored only; nothing in this class reads the preferred start and span values or their
        /// Use flags.
        /// </summary>
        public double PreferredXStartUnits { get; set; }
        public double PreferredXSpanUnits { get; set; }

        public double PreferredYStartUnits { get; set; }
        public double PreferredYSpanUnits { get; set; }

        public bool UsePreferredXUnits { get; set; }
        public bool UsePreferredYUnits { get; set; }

        /// <summary>
        /// This allows direct access to the Data lookup by index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public GraphingChannelItem this[int index]
        {
            // Indexes straight into the list, so an index below 0 or at or above Count throws
            // ArgumentOutOfRangeException.
            get { return m_Data[index]; }
            set { m_Data[index] = value; }
        }

        public int Count { get { return m_Data.Count; } }
        #endregion

        #region Public contract
        public void Add(GraphingChannelItem point)
        {
            // Stores the reference given, so later changes to that point object show up in the
            // channel.
            m_Data.Add(point);
        }

        public void AddRange(List<GraphingChannelItem> points)
        {
            // New points follow the existing ones in the order given; a null list throws
            // ArgumentNullException.
            m_Data.AddRange(points);
        }

        /// <summary>
        /// Intention here is to allow x and y to take on each others values
        /// </summary>
        public void SwapXYs()
        {
            List<GraphingChannelItem> pCopy = new List<GraphingChannelItem>();
            foreach (GraphingChannelItem g in m_Data)
            {
                // Builds a fresh item rather than editing g, so a point (2, 5) becomes a new point
                // (5, 2) and the old object is left unchanged.
                pCopy.Add(new GraphingChannelItem(g.Y, g.X));
            }

            m_Data = pCopy;
        }
        #endregion

        #region Fields
        private List<GraphingChannelItem> m_Data = new List<GraphingChannelItem>();
        #endregion

        #region Construction
        /// <summary>
        /// labelColor comes before graphColor and highlightGraphColor in this argument list, unlike
        /// the property order, so positional calls must follow this order.
        /// </summary>
        public GraphingChannel(Content channelContent, bool channelVisible, bool labelsVisible, bool gridVisible, bool forceX0GridLineVisible, bool forceY0GridLineVisible,
                               string name, float lineWidth, Color labelColor, Color graphColor, Color highlightGraphColor, float markerSize, Style channelStyle,
                               Scale_Base10 xScale, Scale_Base10 yScale, double preferredXStartUnits, double preferredXSpanUnits, double preferredYStartUnits, double preferredYSpanUnits,
                               bool usePreferredXUnits, bool usePreferredYUnits)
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
            XScale = xScale;
            YScale = yScale;
            PreferredXStartUnits = preferredXStartUnits;
            PreferredXSpanUnits = preferredXSpanUnits;
            PreferredYStartUnits = preferredYStartUnits;
            PreferredYSpanUnits = preferredYSpanUnits;
            UsePreferredXUnits = usePreferredXUnits;
            UsePreferredYUnits = usePreferredYUnits;
        }
        #endregion
    }
}
