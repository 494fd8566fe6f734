/*
 * A flat owner-drawn button: a border in the normal or pressed colour, an image and a label laid
 * out by TextImageRelation inside the border margin, and a small shift of the content while the
 * mouse is held down. A toggle button flips Checked on each click and keeps its pressed look while
 * checked. Click is raised on a left-button release over the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class SimpleButton : Control
    {
        public delegate void SimpleButtonDelegate(object sender, EventArgs e);

        public new event SimpleButtonDelegate Click;

        private bool m_Pressed;
        private bool m_Checked;
        private int m_BorderWidth = 1;
        private string m_Label = string.Empty;
        private Image m_Image;

        public SimpleButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public int BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; Invalidate(); }
        }

        public bool Checked
        {
            get { return m_Checked; }
            set { m_Checked = value; Invalidate(); }
        }

        public string Label
        {
            get { return m_Label; }
            set { m_Label = value ?? string.Empty; Invalidate(); }
        }

        public Image Image
        {
            get { return m_Image; }
            set { m_Image = value; Invalidate(); }
        }

        public Color ButtonNormalBorderColour { get; set; } = Color.LightSkyBlue;
        public Color ButtonPressedBorderColour { get; set; } = Color.Lime;
        public bool UseButtonPressedBorderColour { get; set; } = true;
        public bool HideImageWhenDisabled { get; set; }
        public int HorizontalImageOverlapWithText { get; set; }
        public int VerticalTextShift { get; set; }
        public int InsideBorderMargin { get; set; } = 2;
        public int PressShift { get; set; } = 2;
        public bool Toggle { get; set; }
        public ContentAlignment ImageAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public TextImageRelation TextImageRelation { get; set; } = TextImageRelation.ImageBeforeText;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                m_Pressed = true;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && m_Pressed)
            {
                m_Pressed = false;
                Invalidate();
                if (ClientRectangle.Contains(e.Location))
                {
                    PerformClick();
                }
            }
        }

        /// <summary>
        /// Flips a toggle button before raising Click, so handlers read the new Checked state.
        /// </summary>
        public void PerformClick()
        {
            if (!Enabled)
            {
                return;
            }
            if (Toggle)
            {
                Checked = !Checked;
            }
            Click?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            bool down = m_Pressed || (Toggle && m_Checked);
            Color border = down && UseButtonPressedBorderColour ? ButtonPressedBorderColour : ButtonNormalBorderColour;
            Color text = Enabled ? ForeColor : SystemColors.GrayText;

            if (m_BorderWidth > 0)
            {
                using (Pen pen = new Pen(Enabled ? border : SystemColors.GrayText, m_BorderWidth))
                {
                    int half = m_BorderWidth / 2;
                    g.DrawRectangle(pen, half, half, Width - m_BorderWidth, Height - m_BorderWidth);
                }
            }

            Rectangle inner = ClientRectangle;
            inner.Inflate(-(m_BorderWidth + InsideBorderMargin), -(m_BorderWidth + InsideBorderMargin));
            if (m_Pressed)
            {
                inner.Offset(PressShift, PressShift);
            }

            Image image = (!Enabled && HideImageWhenDisabled) ? null : m_Image;
            Size textSize = TextRenderer.MeasureText(g, m_Label, Font);
            Rectangle imageRect = Rectangle.Empty;
            Rectangle textRect = inner;

            if (image != null)
            {
                Size imageSize = image.Size;
                switch (TextImageRelation)
                {
                    case TextImageRelation.ImageBeforeText:
                    {
                        int total = imageSize.Width + textSize.Width - HorizontalImageOverlapWithText;
                        int x = inner.X + Math.Max(0, (inner.Width - total) / 2);
                        imageRect = new Rectangle(x, inner.Y + (inner.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                        textRect = new Rectangle(imageRect.Right - HorizontalImageOverlapWithText, inner.Y, inner.Right - imageRect.Right + HorizontalImageOverlapWithText, inner.Height);
                        break;
                    }
                    case TextImageRelation.TextBeforeImage:
                    {
                        int total = imageSize.Width + textSize.Width - HorizontalImageOverlapWithText;
                        int x = inner.X + Math.Max(0, (inner.Width - total) / 2);
                        textRect = new Rectangle(x, inner.Y, textSize.Width, inner.Height);
                        imageRect = new Rectangle(textRect.Right - HorizontalImageOverlapWithText, inner.Y + (inner.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
                        break;
                    }
                    case TextImageRelation.ImageAboveText:
                    {
                        imageRect = new Rectangle(inner.X + (inner.Width - imageSize.Width) / 2, inner.Y, imageSize.Width, imageSize.Height);
                        textRect = new Rectangle(inner.X, imageRect.Bottom, inner.Width, inner.Bottom - imageRect.Bottom);
                        break;
                    }
                    case TextImageRelation.TextAboveImage:
                    {
                        imageRect = new Rectangle(inner.X + (inner.Width - imageSize.Width) / 2, inner.Bottom - imageSize.Height, imageSize.Width, imageSize.Height);
                        textRect = new Rectangle(inner.X, inner.Y, inner.Width, imageRect.Y - inner.Y);
                        break;
                    }
                    default:
                    {
                        imageRect = Align(inner, imageSize, ImageAlignment);
                        break;
                    }
                }
                g.DrawImage(image, imageRect);
            }

            textRect.Offset(0, VerticalTextShift);
            TextRenderer.DrawText(g, m_Label, Font, textRect, text, Flags(image != null && TextImageRelation != TextImageRelation.Overlay ? ContentAlignment.MiddleCenter : TextAlignment));
        }

        private static Rectangle Align(Rectangle area, Size size, ContentAlignment alignment)
        {
            int x = area.X + (area.Width - size.Width) / 2;
            int y = area.Y + (area.Height - size.Height) / 2;
            if ((alignment & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
            {
                x = area.X;
            }
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                x = area.Right - size.Width;
            }
            if ((alignment & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0)
            {
                y = area.Y;
            }
            else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
            {
                y = area.Bottom - size.Height;
            }
            return new Rectangle(new Point(x, y), size);
        }

        private static TextFormatFlags Flags(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
            if ((alignment & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0)
            {
                flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
            }
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
            }
            return flags;
        }
    }
}
