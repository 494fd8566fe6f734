/*
 * Holds one chart series: a list of PointF values plus drawing settings, which the constructor
 * fills with defaults and a number taken from a counter shared by every channel. Points go in
 * through Add, AddRange or the indexer and are read back by index below Count. SwapXYs rebuilds
 * the whole list with each point's coordinates exchanged.
 */
using System.Drawing;
using System.Collections.Generic;

namespace Ixmebex.UIControls
{
    public class GraphingChannel
    {
        /// <summary>
        /// Counter used to give each channel its own UID
        /// </summary>
        private static int s_nUID = 0;
        #region Public Properties
        /// <summary>
        /// Identifier of the channel, used in its default name
        /// </summary>
		public int UID { get; set; }
        public bool ChannelVisible { get; set; }
        /// <summary>
        /// Name that identifies the channel
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Width of lines connecting points
        /// </summary>
        public float Width { get; set; }
        /// <summary>
        /// Colour of lines connecting points and marker.
        /// </summary>
        public Color Colour { get; set; }
        /// <summary>
        /// Markers are circles
        /// </summary>
        public bool MarkersVisible { get; set; }
        /// <summary>
        /// Diameter of the markers
        /// </summary>
        public float MarkerSize { get; set; }
        /// <summary>
        /// Accesses the individual points in the internal List&lt;PointF&gt;
        /// </summary>
        /// <param name="index">Index of the point to access</param>
        public PointF this[int index]
        {
            get
            {
                // List indexing throws ArgumentOutOfRangeException unless 0 <= index < Count; the
                // same holds for the setter.
                return m_Data[index];
            }
            set
            {
                m_Data[index] = value;
            }
        }
        public int Count
        {
            get
            {
                return m_Data.Count;
            }
        }
		#endregion
		#region Internal Fields
        /// <summary>
        /// SwapXYs replaces this list with a new one rather than editing it.
        /// </summary>
        private List<PointF> m_Data = new List<PointF>();
		#endregion
		#region Constructor
        public GraphingChannel()
        {
            // Post-increment hands out the counter's current value: the first channel gets 0 and
            // is named "Untitled 0", the next gets 1. The name is built once here, so later
            // changes to UID do not rename the channel.
            UID = s_nUID++;
            Name = "Untitled " + UID.ToString();
            Colour = Color.Black;
            Width = 1.0F;
            MarkersVisible = false;
            MarkerSize = 4;
            ChannelVisible = true;
        }
		#endregion
        #region Methods
        /// <summary>
        /// Wrapper for List&lt;PointF&gt; Add method.
        /// </summary>
        /// <param name="point">The point object to add</param>
        public void Add(PointF point)
        {
            m_Data.Add(point);
        }
		/// <summary>
		/// Wrapper for List&lt;PointF&gt; AddRange method.
		/// </summary>
		/// <param name="points">List of PointF objects to add</param>
        public void AddRange(List<PointF> points)
		{
			// Points are appended in order after any existing ones; a null list throws
			// ArgumentNullException.
			m_Data.AddRange(points);
        }
        /// <summary>
        /// Swaps the X and Y for every point in the channel. Rather brutal.
        /// </summary>
        public void SwapXYs()
		{
            // Elements met in foreach cannot be changed in place, so swapped copies go to a new
            // list: (2, 5) becomes (5, 2), and a second call restores the original.
            List<PointF> points = new List<PointF>();
            foreach (PointF point in m_Data)
            {
                points.Add(new PointF(point.Y, point.X));
            }
            m_Data = points;
        }
        #endregion
    }
}
