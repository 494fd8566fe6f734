/*
 * The suite's push button: a rounded outline on the window background, an optional image and a
 * label laid out as TextImageRelation says. While pressed (and while Checked) the outline takes
 * the pressed colour and the content moves down-right by PressShift pixels; a Toggle button flips
 * Checked on each click. When disabled the outline and label are dimmed and the image is greyed,
 * or hidden if HideImageWhenDisabled. Click fires on a completed click (mouse, keyboard or
 * PerformClick) and ClickDown as soon as the mouse button goes down. OrangeLook marks a button
 * that the colour schemes paint in the highlight colour (Apply buttons and the like).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardButton : Button
    {
        public delegate void StandardButtonDelegate(object sender, EventArgs e);

        private int m_nBorderWidth = 2;
        private Color m_ButtonNormalBorderColour = Color.FromArgb(15, 25, 80);
        private Color m_ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
        private bool m_bUseButtonPressedBorderColour = true;
        private bool m_bChecked;
        private bool m_bHideImageWhenDisabled;
        private int m_nHorizontalImageOverlapWithText;
        private ContentAlignment m_ImageAlignment = ContentAlignment.MiddleCenter;
        private ContentAlignment m_TextAlignment = ContentAlignment.MiddleCenter;
        private int m_nInsideBorderMargin = 2;
        private int m_nPressShift = 2;
        private int m_nVerticalTextShift;
        private BorderStyle m_BorderStyle = BorderStyle.FixedSingle;
        private bool m_bPressed;

        public StandardButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            ForeColor = Color.SteelBlue;
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        public new event StandardButtonDelegate Click;

        public event StandardButtonDelegate ClickDown;

        public int BorderWidth
        {
            get { return m_nBorderWidth; }
            set { m_nBorderWidth = Math.Max(0, value); Invalidate(); }
        }

        public Color ButtonNormalBorderColour
        {
            get { return m_ButtonNormalBorderColour; }
            set { m_ButtonNormalBorderColour = value; Invalidate(); }
        }

        public Color ButtonPressedBorderColour
        {
            get { return m_ButtonPressedBorderColour; }
            set { m_ButtonPressedBorderColour = value; Invalidate(); }
        }

        /// <summary>
        /// When false the outline keeps the normal colour while pressed or checked.
        /// </summary>
        public bool UseButtonPressedBorderColour
        {
            get { return m_bUseButtonPressedBorderColour; }
            set { m_bUseButtonPressedBorderColour = value; Invalidate(); }
        }

        /// <summary>
        /// The latched state of a toggle button; drawn like a held-down button.
        /// </summary>
        public bool Checked
        {
            get { return m_bChecked; }
            set { m_bChecked = value; Invalidate(); }
        }

        /// <summary>
        /// A toggle button flips Checked on every click.
        /// </summary>
        public bool Toggle { get; set; }

        public bool HideImageWhenDisabled
        {
            get { return m_bHideImageWhenDisabled; }
            set { m_bHideImageWhenDisabled = value; Invalidate(); }
        }

        /// <summary>
        /// How many pixels the label may run over the image beside it.
        /// </summary>
        public int HorizontalImageOverlapWithText
        {
            get { return m_nHorizontalImageOverlapWithText; }
            set { m_nHorizontalImageOverlapWithText = value; Invalidate(); }
        }

        public ContentAlignment ImageAlignment
        {
            get { return m_ImageAlignment; }
            set { m_ImageAlignment = value; Invalidate(); }
        }

        public ContentAlignment TextAlignment
        {
            get { return m_TextAlignment; }
            set { m_TextAlignment = value; Invalidate(); }
        }

        /// <summary>
        /// Space in pixels between the outline and the image and label.
        /// </summary>
        public int InsideBorderMargin
        {
            get { return m_nInsideBorderMargin; }
            set { m_nInsideBorderMargin = Math.Max(0, value); Invalidate(); }
        }

        /// <summary>
        /// The button's caption (the same as Text).
        /// </summary>
        public string Label
        {
            get { return Text; }
            set { Text = value; }
        }

        public bool OrangeLook { get; set; }

        /// <summary>
        /// How far in pixels the image and label move down and right while the button is pressed.
        /// </summary>
        public int PressShift
        {
            get { return m_nPressShift; }
            set { m_nPressShift = value; Invalidate(); }
        }

        public int VerticalTextShift
        {
            get { return m_nVerticalTextShift; }
            set { m_nVerticalTextShift = value; Invalidate(); }
        }

        /// <summary>
        /// None draws no outline.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; Invalidate(); }
        }

        protected override void OnClick(EventArgs e)
        {
            if (Toggle)
            {
                Checked = !Checked;
            }
            base.OnClick(e);
            StandardButtonDelegate handler = Click;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            if (mevent.Button == MouseButtons.Left)
            {
                m_bPressed = true;
                Invalidate();
                StandardButtonDelegate handler = ClickDown;
                if (handler != null)
                {
                    handler(this, mevent);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            m_bPressed = false;
            Invalidate();
            base.OnMouseUp(mevent);
        }

        protected override void OnKeyDown(KeyEventArgs kevent)
        {
            if (kevent.KeyCode == Keys.Space)
            {
                m_bPressed = true;
                Invalidate();
            }
            base.OnKeyDown(kevent);
        }

        protected override void OnKeyUp(KeyEventArgs kevent)
        {
            m_bPressed = false;
            Invalidate();
            base.OnKeyUp(kevent);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            m_bPressed = false;
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            bool bPressed = m_bPressed;
            bool bDown = bPressed || m_bChecked;
            Color background = (BackColor.A == 0 && Parent != null) ? Parent.BackColor : BackColor;

            Color border = (bDown && m_bUseButtonPressedBorderColour) ? m_ButtonPressedBorderColour : m_ButtonNormalBorderColour;
            Color text = ForeColor;
            if (!Enabled)
            {
                border = DrawingHelper.Blend(border, background, 0.5);
                text = DrawingHelper.Blend(text, background, 0.5);
            }

            Rectangle outline = ClientRectangle;
            outline.Width -= 1;
            outline.Height -= 1;
            outline.Inflate(-m_nBorderWidth / 2, -m_nBorderWidth / 2);

            if (m_bChecked)
            {
                using (GraphicsPath path = DrawingHelper.RoundedRectangle(outline, 4))
                using (SolidBrush fill = new SolidBrush(Color.FromArgb(60, border)))
                {
                    g.FillPath(fill, path);
                }
            }

            if (m_BorderStyle != BorderStyle.None && m_nBorderWidth > 0)
            {
                using (GraphicsPath path = DrawingHelper.RoundedRectangle(outline, 4))
                using (Pen pen = new Pen(border, m_nBorderWidth))
                {
                    g.DrawPath(pen, path);
                }
            }

            int shift = bPressed ? m_nPressShift : 0;
            Rectangle content = ClientRectangle;
            content.Inflate(-(m_nBorderWidth + m_nInsideBorderMargin), -(m_nBorderWidth + m_nInsideBorderMargin));
            content.Offset(shift, shift);

            Image image = (Enabled || !m_bHideImageWhenDisabled) ? Image : null;
            Rectangle textArea = content;
            if (image != null)
            {
                Rectangle imageArea = PlaceImage(content, image.Size, ref textArea);
                if (Enabled)
                {
                    g.DrawImage(image, imageArea);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(g, image, imageArea.X, imageArea.Y, background);
                }
            }

            if (!String.IsNullOrEmpty(Text))
            {
                textArea.Offset(0, m_nVerticalTextShift);
                using (StringFormat format = DrawingHelper.ToStringFormat(m_TextAlignment))
                using (SolidBrush brush = new SolidBrush(text))
                {
                    g.DrawString(Text, Font, brush, textArea, format);
                }
            }

            if (Focused && ShowFocusCues && TabStop)
            {
                Rectangle focus = outline;
                focus.Inflate(-3, -3);
                using (Pen pen = new Pen(Color.FromArgb(128, border)))
                {
                    pen.DashStyle = DashStyle.Dot;
                    g.DrawRectangle(pen, focus);
                }
            }
        }

        /// <summary>
        /// Places the image in the content area by the text/image relation and the image alignment,
        /// and narrows the text area to the part beside, above or below the image.
        /// </summary>
        private Rectangle PlaceImage(Rectangle content, Size imageSize, ref Rectangle textArea)
        {
            Rectangle imageArea;
            switch (TextImageRelation)
            {
                case TextImageRelation.ImageBeforeText:
                    imageArea = DrawingHelper.Align(new Rectangle(content.Left, content.Top, imageSize.Width, content.Height), imageSize, m_ImageAlignment);
                    imageArea.X = content.Left;
                    if (!String.IsNullOrEmpty(Text))
                    {
                        int left = imageArea.Right - m_nHorizontalImageOverlapWithText;
                        textArea = new Rectangle(left, content.Top, content.Right - left, content.Height);
                    }
                    else
                    {
                        imageArea = DrawingHelper.Align(content, imageSize, m_ImageAlignment);
                    }
                    break;
                case TextImageRelation.TextBeforeImage:
                    imageArea = DrawingHelper.Align(new Rectangle(content.Right - imageSize.Width, content.Top, imageSize.Width, content.Height), imageSize, m_ImageAlignment);
                    imageArea.X = content.Right - imageSize.Width;
                    if (!String.IsNullOrEmpty(Text))
                    {
                        textArea = new Rectangle(content.Left, content.Top, imageArea.Left + m_nHorizontalImageOverlapWithText - content.Left, content.Height);
                    }
                    else
                    {
                        imageArea = DrawingHelper.Align(content, imageSize, m_ImageAlignment);
                    }
                    break;
                case TextImageRelation.ImageAboveText:
                    imageArea = DrawingHelper.Align(content, imageSize, ContentAlignment.TopCenter);
                    textArea = new Rectangle(content.Left, imageArea.Bottom, content.Width, content.Bottom - imageArea.Bottom);
                    break;
                case TextImageRelation.TextAboveImage:
                    imageArea = DrawingHelper.Align(content, imageSize, ContentAlignment.BottomCenter);
                    textArea = new Rectangle(content.Left, content.Top, content.Width, imageArea.Top - content.Top);
                    break;
                default:
                    imageArea = DrawingHelper.Align(content, imageSize, m_ImageAlignment);
                    break;
            }
            return imageArea;
        }
    }
}
