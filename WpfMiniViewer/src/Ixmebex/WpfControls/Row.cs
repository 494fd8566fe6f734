/*
 * Holds the state of one message row and redraws its visual whenever a property that affects
 * drawing actually changes. MiniViewerElement creates it, assigns Visual and Bounds, and sets
 * Opacity, Throb and Highlight. Each setter compares before storing, so repeated assignments from
 * the fade timer or the highlight loops cause no redraw.
 */
using System.Windows;

namespace Ixmebex.WpfControls
{
    //======================================
    // Class Row
    // Holds information for a visible row
    //======================================
    public class Row
    {
        private long            m_ID             = -1;
        /// <summary>
        /// Starts fully opaque at 255; the fade timer lowers it.
        /// </summary>
        private byte            m_Opacity        = 0xFF;
        private string          m_Text           = "";
        private EventType       m_EventType      = EventType.None;
        private RowType         m_RowType        = RowType.Normal;
        private MiniViewerElement m_MiniViewerElement = null;
        /// <summary>
        /// Starts at 1, which counts the first arrival.
        /// </summary>
        private int             m_RowRepeatCount = 1;
        private bool            m_bThrob = false;
        private bool            m_bHighlight = false;
        private bool            m_bPotentiallyUsedForCommandInteraction = false;

        /// <summary>
        /// Null until MiniViewerElement assigns the RowVisual after construction, so Update does
        /// nothing before then.
        /// </summary>
        public IVisual          Visual { get; set; }
        /// <summary>
        /// Set by RecalculateRowBounds and used both for drawing and for hit testing.
        /// </summary>
        public Rect             Bounds { get; set; }
        public byte Opacity
        {
            get 
            { 
                return m_Opacity; 
            } 
            set
            {
                if (m_Opacity != value)
                {
                    m_Opacity = value;
                    Update();
                }
            }
        }
        public void IncrementRowRepeatCount()
        {
            m_RowRepeatCount++;
            // Setting 255 restarts the fade. The explicit Update below still redraws when opacity
            // was already 255: the setter skips unchanged values, but the count shown in the text
            // has changed.
            Opacity = 255;
            Update();
        }
        public int RowRepeatCount { get { return m_RowRepeatCount; } }
        public bool UsedForCommandInteraction
        {
            get
            {
                return m_bPotentiallyUsedForCommandInteraction;
            }
            // Setting this does not redraw; the change appears at the row's next Update.
            set
            {
                m_bPotentiallyUsedForCommandInteraction = value;
            }
        }

        public long UID 
        { 
            get { return m_ID; } 
        }
        public string Text 
        { 
            get { return m_Text; }
            set
            {
                if (m_Text != value)
                {
                    // A new text keeps the existing repeat count.
                    m_Text = value;
                    Update();
                }
            }
        }
        public string TextWithRepeatCount 
        { 
            get 
            {
                string s = Text;
                // Example: text "Disk low" with a count of 3 gives "Disk low  [Repeated 3 times]";
                // a count of 1 leaves the text unchanged.
                if (RowRepeatCount > 1)
                    s = s + "  [Repeated " + RowRepeatCount.ToString() + " times]";
                return s;
            }
        }

        public EventType EventType
        {
            get
            {
                return m_EventType;
            }
            set
            {
                if (m_EventType != value)
                {
                    m_EventType = value;
                    Update();
                }
            }
        }
        public RowType RowType
        {
            get
            {
                return m_RowType;
            }
            set
            {
                if (m_RowType != value)
                {
                    m_RowType = value;
                    Update();
                }
            }
        }

        public Row(MiniViewerElement elem, long id, string text, EventType eventType, RowType rowType = RowType.Normal)
        {
            m_ID = id;
            m_Text = text;
            m_RowType = rowType;
            m_MiniViewerElement = elem;
            m_EventType = eventType;
        }
        public void Update()
        {
            if (Visual != null)
                Visual.Update();

        }

        public bool Throb
        {
            get
            {
                return m_bThrob;
            }
            set
            {
                if (m_bThrob != value)
                {
                    m_bThrob = value;
                    Update();
                }
            }
        }
        public bool Highlight
        {
            get
            {
                return m_bHighlight;
            }
            set
            {
                if (m_bHighlight != value)
                {
                    m_bHighlight = value;
                    Update();
                }
            }
        }
        /// <summary>
        /// Redraws only while throbbing; other rows are left as they are.
        /// </summary>
        public void PerformThrobUpdate()
        {
            if (Throb)
                Update();
        }
    }
}
