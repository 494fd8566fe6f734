/*
 * A drop-down list of frames of reference built on a menu, so that each entry can carry a picture
 * and entries can be grouped with separators. The closed combo shows the selected entry inside a
 * rounded border; opening it lists the entries, and picking one selects it and raises Click with
 * its UID. Derived combos fill it (Clear, AddItem, AddSeparator) from the system's frames and
 * react to picks by overriding MenuComboClick.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class MenuCombo : BaseUserControl
    {
        public delegate void FrameOfReferenceChangedDelegate(ReferenceFrameUID uid);

        protected ToolStripMenuItem m_TopLevelMenuItem;

        private readonly MenuStrip m_MenuStrip = new MenuStrip();
        private ReferenceFrameUID m_SelectedItemUID;
        private ComboSize m_ComboSize = ComboSize.Small;
        private int m_nBorderWidth = 2;
        private Color m_ButtonNormalBorderColour = Color.SteelBlue;

        public MenuCombo()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;

            m_TopLevelMenuItem = new ToolStripMenuItem();
            m_TopLevelMenuItem.ImageScaling = ToolStripItemImageScaling.None;
            m_TopLevelMenuItem.TextAlign = ContentAlignment.MiddleLeft;

            m_MenuStrip.Dock = DockStyle.Fill;
            m_MenuStrip.GripStyle = ToolStripGripStyle.Hidden;
            m_MenuStrip.Padding = new Padding(0);
            m_MenuStrip.BackColor = BackColor;
            m_MenuStrip.ForeColor = ForeColor;
            m_MenuStrip.Items.Add(m_TopLevelMenuItem);
            Controls.Add(m_MenuStrip);
            UpdatePadding();
        }

        public new event FrameOfReferenceChangedDelegate Click;

        /// <summary>
        /// The UID of the selected entry, or null when none is selected. Setting a UID that is not
        /// in the list clears the selection.
        /// </summary>
        public ReferenceFrameUID SelectedItemUID
        {
            get { return m_SelectedItemUID; }
            set
            {
                m_SelectedItemUID = null;
                m_TopLevelMenuItem.Text = String.Empty;
                m_TopLevelMenuItem.Image = null;
                if (value == null)
                {
                    return;
                }

                foreach (ToolStripItem item in m_TopLevelMenuItem.DropDownItems)
                {
                    ReferenceFrameUID uid = item.Tag as ReferenceFrameUID;
                    if (uid != null && uid.Equals(value))
                    {
                        m_SelectedItemUID = uid;
                        m_TopLevelMenuItem.Text = item.Text;
                        m_TopLevelMenuItem.Image = item.Image;
                        break;
                    }
                }
            }
        }

        public ComboSize ComboSize
        {
            get { return m_ComboSize; }
            set { m_ComboSize = value; }
        }

        public int BorderWidth
        {
            get { return m_nBorderWidth; }
            set { m_nBorderWidth = Math.Max(0, value); UpdatePadding(); Invalidate(); }
        }

        public Color ButtonNormalBorderColour
        {
            get { return m_ButtonNormalBorderColour; }
            set { m_ButtonNormalBorderColour = value; Invalidate(); }
        }

        /// <summary>
        /// Empties the list and clears the selection.
        /// </summary>
        public void Clear()
        {
            m_TopLevelMenuItem.DropDownItems.Clear();
            SelectedItemUID = null;
        }

        public void AddItem(ReferenceFrameUID uid, string name, Image image)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(name, image);
            item.Tag = uid;
            item.ImageScaling = ToolStripItemImageScaling.None;
            item.BackColor = BackColor;
            item.ForeColor = ForeColor;
            item.Click += MenuComboClick;
            m_TopLevelMenuItem.DropDownItems.Add(item);
        }

        public void AddSeparator()
        {
            m_TopLevelMenuItem.DropDownItems.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Selects the entry that was picked and raises Click with its UID.
        /// </summary>
        protected virtual void MenuComboClick(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item == null)
            {
                return;
            }

            SelectedItemUID = item.Tag as ReferenceFrameUID;
            FrameOfReferenceChangedDelegate handler = Click;
            if (handler != null)
            {
                handler(m_SelectedItemUID);
            }
        }

        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            m_MenuStrip.BackColor = BackColor;
            m_MenuStrip.ForeColor = ForeColor;
            foreach (ToolStripItem item in m_TopLevelMenuItem.DropDownItems)
            {
                item.BackColor = BackColor;
                item.ForeColor = ForeColor;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_nBorderWidth <= 0)
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle outline = new Rectangle(0, 0, Width - 1, Height - 1);
            outline.Inflate(-m_nBorderWidth / 2, -m_nBorderWidth / 2);
            const int d = 8;
            using (GraphicsPath path = new GraphicsPath())
            using (Pen pen = new Pen(Enabled ? m_ButtonNormalBorderColour : ControlPaint.Dark(m_ButtonNormalBorderColour, 0.5f), m_nBorderWidth))
            {
                path.AddArc(outline.Left, outline.Top, d, d, 180, 90);
                path.AddArc(outline.Right - d, outline.Top, d, d, 270, 90);
                path.AddArc(outline.Right - d, outline.Bottom - d, d, d, 0, 90);
                path.AddArc(outline.Left, outline.Bottom - d, d, d, 90, 90);
                path.CloseFigure();
                e.Graphics.DrawPath(pen, path);
            }
        }

        private void UpdatePadding()
        {
            Padding = new Padding(m_nBorderWidth + 1);
        }
    }
}
