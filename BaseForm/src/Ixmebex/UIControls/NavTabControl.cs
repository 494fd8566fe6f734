/*
 * A tab control for the dark, touch-friendly screens. Its pages (NavTabPage) are its child
 * controls; a strip along the TabDock side shows one tab per page, drawn by the TabDrawer in the
 * control's colours and TabFont, and clicking a tab shows its page and raises TabChanged. When the
 * tabs do not fit the strip, arrow buttons scroll them, as ScrollButtonStyle says. Pages can be
 * added and removed at run time and sorted by caption; SetColours takes the colours of the
 * current day/night scheme.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public class NavTabControl : Control
    {
        private const int c_nTabPadding = 16;
        private const int c_nMinTabLength = 40;

        private NavTabDrawerBase m_TabDrawer;
        private readonly RoundedTabDrawer m_DefaultDrawer = new RoundedTabDrawer();
        private Color m_ActiveColor = Color.Black;
        private Color m_InactiveColor = Color.FromArgb(15, 25, 80);
        private Color m_HighlightColor = Color.FromArgb(127, 127, 127);
        private Color m_ShadowColor = Color.FromArgb(80, 80, 80);
        private Color m_BorderColor = Color.FromArgb(169, 169, 169);
        private Font m_TabFont;
        private DockStyle m_TabDock = DockStyle.Top;
        private NavScrollButtonStyle m_ScrollButtonStyle = NavScrollButtonStyle.Auto;
        private ImageList m_ImageList;
        private int m_nImageIndex = -1;
        private int m_nSelectedIndex = -1;
        private int m_nFirstVisibleTab;

        public NavTabControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.ContainerControl, true);
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
        }

        /// <summary>
        /// Raised when another page has been brought to the front.
        /// </summary>
        public event EventHandler TabChanged;

        public Color ActiveColor
        {
            get { return m_ActiveColor; }
            set { m_ActiveColor = value; Invalidate(); }
        }

        public Color InactiveColor
        {
            get { return m_InactiveColor; }
            set { m_InactiveColor = value; Invalidate(); }
        }

        public Color HighlightColor
        {
            get { return m_HighlightColor; }
            set { m_HighlightColor = value; Invalidate(); }
        }

        public Color ShadowColor
        {
            get { return m_ShadowColor; }
            set { m_ShadowColor = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        public Font TabFont
        {
            get { return m_TabFont ?? Font; }
            set { m_TabFont = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>
        /// The side the tabs are on.
        /// </summary>
        public DockStyle TabDock
        {
            get { return m_TabDock; }
            set
            {
                m_TabDock = (value == DockStyle.Fill || value == DockStyle.None) ? DockStyle.Top : value;
                PerformLayout();
                Invalidate();
            }
        }

        public NavTabDrawerBase TabDrawer
        {
            get { return m_TabDrawer; }
            set { m_TabDrawer = value; Invalidate(); }
        }

        public NavScrollButtonStyle ScrollButtonStyle
        {
            get { return m_ScrollButtonStyle; }
            set { m_ScrollButtonStyle = value; Invalidate(); }
        }

        public ImageList ImageList
        {
            get { return m_ImageList; }
            set { m_ImageList = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>
        /// The picture shown on the tabs of pages that have none of their own.
        /// </summary>
        public int ImageIndex
        {
            get { return m_nImageIndex; }
            set { m_nImageIndex = value; Invalidate(); }
        }

        /// <summary>
        /// The pages, in tab order; a copy, so pages can be removed while walking it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<NavTabPage> TabPages
        {
            get
            {
                List<NavTabPage> pages = new List<NavTabPage>();
                foreach (Control control in Controls)
                {
                    NavTabPage page = control as NavTabPage;
                    if (page != null)
                    {
                        pages.Add(page);
                    }
                }
                return pages;
            }
        }

        [Browsable(false)]
        public int SelectedIndex
        {
            get { return m_nSelectedIndex; }
            set { SelectPage(value); }
        }

        [Browsable(false)]
        public NavTabPage SelectedTab
        {
            get
            {
                List<NavTabPage> pages = TabPages;
                return (m_nSelectedIndex >= 0 && m_nSelectedIndex < pages.Count) ? pages[m_nSelectedIndex] : null;
            }
            set { SelectPage((value != null) ? TabPages.IndexOf(value) : -1); }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle area = ClientRectangle;
                int strip = StripThickness();
                switch (m_TabDock)
                {
                    case DockStyle.Bottom:
                        area.Height -= strip;
                        break;
                    case DockStyle.Left:
                        area.X += strip;
                        area.Width -= strip;
                        break;
                    case DockStyle.Right:
                        area.Width -= strip;
                        break;
                    default:
                        area.Y += strip;
                        area.Height -= strip;
                        break;
                }
                area.Inflate(-1, -1);
                return area;
            }
        }

        public void AddPage(NavTabPage page)
        {
            Controls.Add(page);
        }

        public void RemovePage(NavTabPage page)
        {
            Controls.Remove(page);
        }

        /// <summary>
        /// Puts the pages in order of their captions, keeping the selected page selected.
        /// </summary>
        public void Sort()
        {
            NavTabPage selected = SelectedTab;
            List<NavTabPage> pages = TabPages;
            pages.Sort((x, y) => String.Compare(x.Text, y.Text));
            for (int i = 0; i < pages.Count; i++)
            {
                Controls.SetChildIndex(pages[i], i);
            }
            m_nSelectedIndex = (selected != null) ? TabPages.IndexOf(selected) : -1;
            Invalidate();
        }

        /// <summary>
        /// Takes the colours of the current day/night scheme.
        /// </summary>
        public void SetColours()
        {
            SchemeColours scheme = ApplicationColours.Scheme;
            BackColor = scheme.MainBackColor;
            ForeColor = scheme.ForeColor;
            m_ActiveColor = scheme.MainBackColor;
            m_InactiveColor = scheme.ButtonBorderNormalColor;
            m_HighlightColor = scheme.BorderColor;
            m_ShadowColor = scheme.GridColor;
            m_BorderColor = scheme.BorderColor;
            Invalidate();
        }

        internal Image GetTabImage(NavTabPage page)
        {
            int index = (page.ImageIndex >= 0) ? page.ImageIndex : m_nImageIndex;
            return (m_ImageList != null && index >= 0 && index < m_ImageList.Images.Count) ? m_ImageList.Images[index] : null;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is NavTabPage)
            {
                e.Control.Visible = false;
                if (m_nSelectedIndex < 0)
                {
                    SelectPage(0);
                }
                else
                {
                    NavTabPage selected = SelectedTab;
                    if (selected != null)
                    {
                        selected.Visible = true;
                    }
                }
                PerformLayout();
                Invalidate();
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            NavTabPage page = e.Control as NavTabPage;
            if (page == null)
            {
                return;
            }

            int count = TabPages.Count;
            m_nFirstVisibleTab = Math.Max(0, Math.Min(m_nFirstVisibleTab, count - 1));
            if (count == 0)
            {
                m_nSelectedIndex = -1;
                OnTabChanged();
            }
            else
            {
                int index = Math.Min(Math.Max(0, m_nSelectedIndex), count - 1);
                m_nSelectedIndex = -1;
                SelectPage(index);
            }
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            Rectangle display = DisplayRectangle;
            foreach (NavTabPage page in TabPages)
            {
                if (page.Dock == DockStyle.None)
                {
                    page.Bounds = display;
                }
            }
            base.OnLayout(levent);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            PerformLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(BackColor))
            {
                g.FillRectangle(back, ClientRectangle);
            }

            NavTabDrawerBase drawer = m_TabDrawer ?? m_DefaultDrawer;
            List<NavTabPage> pages = TabPages;
            Rectangle[] tabs = TabRectangles(pages);
            Rectangle strip = StripRectangle();
            Region clip = g.Clip;
            g.SetClip(TabArea());
            for (int i = 0; i < pages.Count; i++)
            {
                if (i != m_nSelectedIndex && tabs[i].IntersectsWith(strip))
                {
                    drawer.DrawTab(g, tabs[i], pages[i], false, this);
                }
            }
            if (m_nSelectedIndex >= 0 && m_nSelectedIndex < pages.Count)
            {
                drawer.DrawTab(g, tabs[m_nSelectedIndex], pages[m_nSelectedIndex], true, this);
            }
            g.Clip = clip;

            Rectangle frame = DisplayRectangle;
            frame.Inflate(1, 1);
            frame.Width -= 1;
            frame.Height -= 1;
            using (Pen border = new Pen(m_BorderColor))
            {
                g.DrawRectangle(border, frame);
            }

            if (ScrollButtonsShown(tabs, strip))
            {
                Rectangle back, forward;
                ScrollButtonRectangles(out back, out forward);
                DrawScrollButton(g, back, true, m_nFirstVisibleTab > 0);
                DrawScrollButton(g, forward, false, m_nFirstVisibleTab < pages.Count - 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            List<NavTabPage> pages = TabPages;
            Rectangle[] tabs = TabRectangles(pages);
            if (ScrollButtonsShown(tabs, StripRectangle()))
            {
                Rectangle back, forward;
                ScrollButtonRectangles(out back, out forward);
                if (back.Contains(e.Location))
                {
                    m_nFirstVisibleTab = Math.Max(0, m_nFirstVisibleTab - 1);
                    Invalidate();
                    return;
                }
                if (forward.Contains(e.Location))
                {
                    m_nFirstVisibleTab = Math.Min(Math.Max(0, pages.Count - 1), m_nFirstVisibleTab + 1);
                    Invalidate();
                    return;
                }
            }

            if (!TabArea().Contains(e.Location))
            {
                return;
            }
            for (int i = 0; i < tabs.Length; i++)
            {
                if (tabs[i].Contains(e.Location))
                {
                    SelectPage(i);
                    break;
                }
            }
        }

        protected virtual void OnTabChanged()
        {
            EventHandler handler = TabChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void SelectPage(int index)
        {
            List<NavTabPage> pages = TabPages;
            if (index < -1 || index >= pages.Count)
            {
                index = -1;
            }

            bool bChanged = index != m_nSelectedIndex;
            m_nSelectedIndex = index;
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Visible = i == index;
            }
            if (index >= 0)
            {
                EnsureTabVisible(index);
            }
            Invalidate();

            if (bChanged)
            {
                OnTabChanged();
            }
        }

        private bool Horizontal
        {
            get { return m_TabDock == DockStyle.Top || m_TabDock == DockStyle.Bottom; }
        }

        private int ImageHeight
        {
            get { return (m_ImageList != null && m_ImageList.Images.Count > 0) ? m_ImageList.ImageSize.Height : 0; }
        }

        private int StripThickness()
        {
            if (Horizontal)
            {
                return Math.Max(TabFont.Height, ImageHeight) + 10;
            }
            int widest = c_nMinTabLength;
            foreach (NavTabPage page in TabPages)
            {
                widest = Math.Max(widest, TabLength(page));
            }
            return Math.Min(widest, Math.Max(c_nMinTabLength, Width / 3));
        }

        private Rectangle StripRectangle()
        {
            int strip = StripThickness();
            switch (m_TabDock)
            {
                case DockStyle.Bottom:
                    return new Rectangle(0, ClientSize.Height - strip, ClientSize.Width, strip);
                case DockStyle.Left:
                    return new Rectangle(0, 0, strip, ClientSize.Height);
                case DockStyle.Right:
                    return new Rectangle(ClientSize.Width - strip, 0, strip, ClientSize.Height);
                default:
                    return new Rectangle(0, 0, ClientSize.Width, strip);
            }
        }

        /// <summary>
        /// The part of the strip the tabs may use: all of it, less the arrow buttons when shown.
        /// </summary>
        private Rectangle TabArea()
        {
            Rectangle strip = StripRectangle();
            if (!ScrollButtonsShown(TabRectangles(TabPages), strip))
            {
                return strip;
            }

            int buttons = 2 * ScrollButtonSize() + (m_ScrollButtonStyle == NavScrollButtonStyle.Detached ? 6 : 0);
            if (Horizontal)
            {
                return (m_ScrollButtonStyle == NavScrollButtonStyle.ArrowButtonsLeft)
                    ? new Rectangle(strip.X + buttons, strip.Y, strip.Width - buttons, strip.Height)
                    : new Rectangle(strip.X, strip.Y, strip.Width - buttons, strip.Height);
            }
            return (m_ScrollButtonStyle == NavScrollButtonStyle.ArrowButtonsLeft)
                ? new Rectangle(strip.X, strip.Y + buttons, strip.Width, strip.Height - buttons)
                : new Rectangle(strip.X, strip.Y, strip.Width, strip.Height - buttons);
        }

        private int TabLength(NavTabPage page)
        {
            int length = TextRenderer.MeasureText(page.Text ?? String.Empty, TabFont).Width + c_nTabPadding;
            Image image = GetTabImage(page);
            if (image != null)
            {
                length += image.Width + 2;
            }
            return Math.Max(c_nMinTabLength, length);
        }

        private Rectangle[] TabRectangles(List<NavTabPage> pages)
        {
            Rectangle strip = StripRectangle();
            bool bLeftButtons = m_ScrollButtonStyle == NavScrollButtonStyle.ArrowButtonsLeft && NeedsScrolling(pages, strip);
            int start = bLeftButtons ? (2 * ScrollButtonSize()) + (m_ScrollButtonStyle == NavScrollButtonStyle.Detached ? 6 : 0) : 0;

            Rectangle[] tabs = new Rectangle[pages.Count];
            int position = Horizontal ? strip.X + start : strip.Y + start;
            for (int i = 0; i < m_nFirstVisibleTab && i < pages.Count; i++)
            {
                position -= Horizontal ? TabLength(pages[i]) : TabFont.Height + 10;
            }
            for (int i = 0; i < pages.Count; i++)
            {
                if (Horizontal)
                {
                    int length = TabLength(pages[i]);
                    tabs[i] = new Rectangle(position, strip.Y + 2, length, strip.Height - 2);
                    position += length;
                }
                else
                {
                    int length = TabFont.Height + 10;
                    tabs[i] = new Rectangle(strip.X + 2, position, strip.Width - 2, length);
                    position += length;
                }
            }
            return tabs;
        }

        private bool NeedsScrolling(List<NavTabPage> pages, Rectangle strip)
        {
            int total = 0;
            foreach (NavTabPage page in pages)
            {
                total += Horizontal ? TabLength(page) : TabFont.Height + 10;
            }
            return total > (Horizontal ? strip.Width : strip.Height) || m_nFirstVisibleTab > 0;
        }

        private bool ScrollButtonsShown(Rectangle[] tabs, Rectangle strip)
        {
            switch (m_ScrollButtonStyle)
            {
                case NavScrollButtonStyle.Never:
                    return false;
                case NavScrollButtonStyle.Always:
                    return true;
                default:
                    return NeedsScrolling(TabPages, strip);
            }
        }

        private int ScrollButtonSize()
        {
            int size = Math.Max(12, StripThickness() - 6);
            return (m_ScrollButtonStyle == NavScrollButtonStyle.Small) ? (2 * size) / 3 : Math.Min(size, 24);
        }

        private void ScrollButtonRectangles(out Rectangle back, out Rectangle forward)
        {
            Rectangle strip = StripRectangle();
            int size = ScrollButtonSize();
            bool bLeft = m_ScrollButtonStyle == NavScrollButtonStyle.ArrowButtonsLeft;
            if (Horizontal)
            {
                int y = strip.Y + ((strip.Height - size) / 2);
                int x = bLeft ? strip.X : strip.Right - (2 * size);
                back = new Rectangle(x, y, size, size);
                forward = new Rectangle(x + size, y, size, size);
            }
            else
            {
                int x = strip.X + ((strip.Width - size) / 2);
                int y = bLeft ? strip.Y : strip.Bottom - (2 * size);
                back = new Rectangle(x, y, size, size);
                forward = new Rectangle(x, y + size, size, size);
            }
        }

        private void DrawScrollButton(Graphics g, Rectangle r, bool bBack, bool bCanScroll)
        {
            Color colour = (bCanScroll || m_ScrollButtonStyle != NavScrollButtonStyle.Clamped) ? ForeColor : DrawingHelper.Blend(ForeColor, BackColor, 0.6);
            Rectangle button = Rectangle.Inflate(r, -1, -1);
            using (Pen pen = new Pen(colour))
            {
                if (m_ScrollButtonStyle == NavScrollButtonStyle.RoundedRect)
                {
                    using (System.Drawing.Drawing2D.GraphicsPath path = DrawingHelper.RoundedRectangle(button, 3))
                    {
                        g.DrawPath(pen, path);
                    }
                }
                else
                {
                    g.DrawRectangle(pen, button);
                }
            }

            Rectangle a = Rectangle.Inflate(button, -button.Width / 4, -button.Height / 4);
            Point[] arrow;
            if (Horizontal)
            {
                arrow = bBack
                    ? new[] { new Point(a.Right, a.Top), new Point(a.Left, a.Top + (a.Height / 2)), new Point(a.Right, a.Bottom) }
                    : new[] { new Point(a.Left, a.Top), new Point(a.Right, a.Top + (a.Height / 2)), new Point(a.Left, a.Bottom) };
            }
            else
            {
                arrow = bBack
                    ? new[] { new Point(a.Left, a.Bottom), new Point(a.Left + (a.Width / 2), a.Top), new Point(a.Right, a.Bottom) }
                    : new[] { new Point(a.Left, a.Top), new Point(a.Left + (a.Width / 2), a.Bottom), new Point(a.Right, a.Top) };
            }
            using (SolidBrush brush = new SolidBrush(colour))
            {
                g.FillPolygon(brush, arrow);
            }
        }

        private void EnsureTabVisible(int index)
        {
            if (index < m_nFirstVisibleTab)
            {
                m_nFirstVisibleTab = index;
                return;
            }

            Rectangle area = TabArea();
            List<NavTabPage> pages = TabPages;
            while (m_nFirstVisibleTab < index)
            {
                Rectangle tab = TabRectangles(pages)[index];
                if (Horizontal ? tab.Right <= area.Right : tab.Bottom <= area.Bottom)
                {
                    break;
                }
                m_nFirstVisibleTab++;
            }
        }
    }
}
