/*
 * Tab control whose headers are painted by a separate tab drawer (RoundedTabDrawer) in the
 * colours set here: active, inactive, border, highlight and shadow, with its own header font.
 * TabDock places the header strip on any side. Without a drawer the headers are drawn plainly.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.CASIUS.UIControls
{
    public class NavTabControl : TabControl
    {
        private Font m_TabFont;

        public NavTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            m_TabFont = Font;
        }

        public Color ActiveColor { get; set; } = SystemColors.Control;
        public Color InactiveColor { get; set; } = SystemColors.Control;
        public Color BorderColor { get; set; } = Color.DarkGray;
        public Color HighlightColor { get; set; } = Color.FromArgb(127, 127, 127);
        public Color ShadowColor { get; set; } = Color.FromArgb(160, 160, 160);
        public int ImageIndex { get; set; } = -1;
        public NavScrollButtonStyle ScrollButtonStyle { get; set; } = NavScrollButtonStyle.Auto;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RoundedTabDrawer TabDrawer { get; set; }

        public Font TabFont
        {
            get { return m_TabFont; }
            set { m_TabFont = value; Invalidate(); }
        }

        public DockStyle TabDock
        {
            get
            {
                switch (Alignment)
                {
                    case TabAlignment.Bottom: return DockStyle.Bottom;
                    case TabAlignment.Left: return DockStyle.Left;
                    case TabAlignment.Right: return DockStyle.Right;
                    default: return DockStyle.Top;
                }
            }
            set
            {
                switch (value)
                {
                    case DockStyle.Bottom: Alignment = TabAlignment.Bottom; break;
                    case DockStyle.Left: Alignment = TabAlignment.Left; break;
                    case DockStyle.Right: Alignment = TabAlignment.Right; break;
                    default: Alignment = TabAlignment.Top; break;
                }
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            TabPage page = TabPages[e.Index];
            bool bSelected = e.Index == SelectedIndex;
            if (TabDrawer != null)
            {
                TabDrawer.DrawTab(e.Graphics, GetTabRect(e.Index), page.Text, bSelected, this);
            }
            else
            {
                TextRenderer.DrawText(e.Graphics, page.Text, TabFont, e.Bounds, ForeColor);
            }
            base.OnDrawItem(e);
        }
    }
}
