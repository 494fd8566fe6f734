/*
 * Paints a small tool window listing each group colour beside its number, plus the hover text the
 * status scroller sends. Setting MouseOverText invalidates the window so the text is redrawn at
 * once.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Policy;
using System.Windows.Forms;

namespace Ixmebex.UI
{
	public partial class Legend : Ixmebex.UIControls.BaseForm
	{
		// All measurements in pixels.
		private int m_FinalBlobWidth = 17;
		private readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
		private int m_BlobHeight = 6;
		private string m_mouseOverText;

		public Legend()
		{
			InitializeComponent();
			// Double buffering keeps the frequent hover repaints from flickering.
			DoubleBuffered = true;
		}

		/// <summary>
		/// Must hold at least 16 colours before the first paint, since OnPaint reads indices 0 to
		/// 15.
		/// </summary>
		public Color[] Colors { get; set; }

        public string MouseOverText
        {
			get => m_mouseOverText;
			set
			{
				m_mouseOverText = value;
				Invalidate();
			}
        }

        protected override void OnPaint(PaintEventArgs e)
        {
			int startX = 10;
			int startY = 20;
			int colorRefIndex = 0;
			using (Font fontForLabels = new Font(FontFamily.GenericSansSerif, 7.0f))
			using (Brush brushForLabels = new SolidBrush(Color.SteelBlue))
            {
				// Draw the word "interrogate"
				e.Graphics.DrawString("Group Interrogate Number", fontForLabels, brushForLabels, startX, startY - 15);
				// Swatches fill column by column: column 0 holds groups 0 to 3, column 1 holds 4
				// to 7, and so on, columns 57 pixels apart.
				for (int GX = 0; GX < 4; GX++)
				{
					int x = startX + GX * (m_FinalBlobWidth + 40);
					for (int J = 0; J < 4; J++)
					{
						int y = startY + J * (m_BlobHeight + 5);
						Rectangle rect = new Rectangle(x, y, m_FinalBlobWidth, m_BlobHeight);
						Color c = Colors[colorRefIndex];
						using (var brushReply = new SolidBrush(Color.FromArgb(255, c.R, c.G, c.B)))
						{
							e.Graphics.FillRectangle(brushReply, rect);
						}
						e.Graphics.DrawString(colorRefIndex.ToString(), fontForLabels, brushForLabels, x + m_FinalBlobWidth + 3, y - 2);
						colorRefIndex++;
					}
				}

				if (!string.IsNullOrEmpty(MouseOverText))
                {
					using(var f= new Font(FontFamily.GenericSansSerif, 9.0f))
                    {
						// Hover text sits right of the swatch grid, at x = 10 + 4 * 57 + 15 = 253.
						e.Graphics.DrawString(MouseOverText, f, brushForLabels, startX + 4 * (m_FinalBlobWidth + 40) + 15, startY);
					}
				}
			}

			base.OnPaint(e);
        }
    }
}
