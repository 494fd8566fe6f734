/*
 * Holds one chart item's identity, display name, position in metres relative to the chart's global
 * offset and depth, and links it to an optional IVisual that draws it. MiniChartElement creates
 * these objects, keeps them in its list, finds them by UID with a linear search and edits their
 * name and location through them. A name change calls Update, which passes the redraw on to the
 * attached visual. Neither constructor sets Visual, so it must be assigned afterwards for Update
 * to have any effect.
 */
using System.Windows;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// This object defines an object on the chart (and one which may optionally have the IVisual interface).
    /// This object must have a unique identifier.
    /// </summary>
    public class MiniChartObject
    {
        /// <summary>
        /// Fixed at construction and exposed read-only through UID. MiniChartElement's lookups stop
        /// at the first match, so a repeated ID hides every later object that has it.
        /// </summary>
        long m_ID = -1; // Generally this should be the same as the object's ObjectID.
        string m_Text = ""; // This will be set as a property of the visual and optionally rendered on screen.
        MiniChartElement m_MiniChartElement;
        /// <summary>
        /// Plain storage: setting it does not call Update.
        /// MiniChartElement.SetObjectLocationRelToGlobalOffset redraws all visuals after setting
        /// it.
        /// </summary>
        Point m_LocationRelToGlobalOffsetMetres = new Point(0.0, 0.0);
        double m_dDepthMetres;

        public IVisual Visual { get; set; } // If an IVisual is provided, this will be the primary method of rendering the object.

        public bool IsSelected { get; set; } = false;

        public Rect Bounds { get; set; } = new Rect();

        /// <summary>
        /// The location of this object relative to the "GlobalOffset" of the mini chart.
        /// </summary>
        public Point LocationRelToGlobalOffsetMetres
        {
            get { return m_LocationRelToGlobalOffsetMetres; }
            set { m_LocationRelToGlobalOffsetMetres = value; }
        }

        public long UID
        {
            get { return m_ID; }
        }

        public string Name
        {
            get { return m_Text; }
            set
            {
                // The equality check skips a redraw when the same name is set again.
                if (m_Text != value)
                {
                    m_Text = value;
                    Update();
                }
            }
        }

        public double DepthMetres
        {
            get { return m_dDepthMetres; }
            set { m_dDepthMetres = value; }
        }

        public MiniChartObject(MiniChartElement elem, long id, string text, Point locationRelToGlobalOffsetMetres)
        {
            m_MiniChartElement = elem;
            m_ID = id;
            m_Text = text;
            m_LocationRelToGlobalOffsetMetres = locationRelToGlobalOffsetMetres;
        }
        /// <summary>
        /// Same as the first constructor but also sets depth; the other constructor leaves depth at
        /// 0.0.
        /// </summary>
        public MiniChartObject(MiniChartElement elem, long id, string text, Point locationRelToGlobalOffsetMetres, double dDepthMetres)
        {
            m_MiniChartElement = elem;
            m_ID = id;
            m_Text = text;
            m_LocationRelToGlobalOffsetMetres = locationRelToGlobalOffsetMetres;
            m_dDepthMetres = dDepthMetres;
        }

        public void Update()
        {
            if (Visual != null)
            {
                Visual.Update();
            }
        }
    }
}
