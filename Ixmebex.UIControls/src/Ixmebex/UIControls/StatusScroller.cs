/*
 * Animates a row of coloured markers for one NavTextGroup. AddStatusBlob appends a marker one
 * pixel wide and starts a 30 ms Windows Forms timer. Each tick widens the marker by a shrinking
 * step until it reaches 21 pixels and asks the parent to refresh. Painting runs newest to oldest
 * leftwards from the right edge of Bounds, fading each older marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
	public class StatusScroller
	{
		private StatusBlob m_CurrentlyExpandingBlob;
		private int m_InitialBlobWidth = 1;
		private int m_FinalBlobWidth = 21;

		private Timer m_Timer = new Timer();
		private int m_BlobHeight = 7;
		private int m_MaxScrollerWidth = 240;
		private List<StatusBlob> m_StatusBlobList = new List<StatusBlob>();

		// Create an image of Red gradient that can be used as the background image to blob with a particular opacity
		private Image m_Red = ImageProvider.GetRedGradient();
		private Image m_Orange = ImageProvider.GetOrangeGradient();
		private Image m_Green = ImageProvider.GetGreenGradient();

		private int m_DeltaWidth = 3;

		public StatusScroller(NavTextGroup parent)
		{
			Parent = parent;
			m_Timer.Tick += new EventHandler(m_Timer_Tick);
			m_Timer.Interval = 30; /* ms */
			m_DeltaWidth = 3;
		}

		public void StatusScroller_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Paint each rectangle starting from the RHS of the bounds
			int pos = this.Bounds.Right;
			// Centres the marker vertically; e.g. a Bounds 20 pixels tall gives (20 - 7) / 2 = 6
			// with integer division.
			int baselineY = (Bounds.Height - m_BlobHeight) / 2;

			// Work out how far the gradient needs to be drawn
			int maximumRectanglesPossible = GetMaxNumberOfRectanglesPossible();

			int counter = 1;

			for (int i = m_StatusBlobList.Count - 1; i >= 0; i--)
			{
				StatusBlob blob = m_StatusBlobList[i];

				int x = pos - blob.Width;
				
				// The newest marker (counter 1) gets 1.0 and the twelfth gets 0.1, in even steps
				// of 0.9 / 11; a thirteenth would get about 0.018.
				float opacity = 0.1f + (0.9f * (maximumRectanglesPossible - counter)) / (maximumRectanglesPossible-1);

				// Overshot when we pass too many blobs in, must be due to a round function somewhere
				if (opacity > 1.0f)
				{
					opacity = 1.0f;
				}
				else if (opacity < 0.0f)
				{
					opacity = 0.0f;
				}
				
				counter++;

				// also, need to prevent from going off name - this doesn't work when the number of Rectangles gets very large 
				if (x <= Bounds.Right - m_MaxScrollerWidth)
				{
					break;
				}

				Rectangle r = new Rectangle(x, Bounds.Top + baselineY, blob.Width, m_BlobHeight);
				// Colours other than Red, Orange and Lime are not drawn but still take up their
				// width, because pos moves left regardless.
				if (blob.Color == Color.Red)
				{
					// SetImageOpacity returns a new bitmap, which the using block disposes after
					// drawing.
					using (Image image = SetImageOpacity(m_Red, opacity))
					{
						g.DrawImage(image, r);
					}
				}
				else if (blob.Color == Color.Orange)
				{
					using (Image image = SetImageOpacity(m_Orange, opacity))
					{
						g.DrawImage(image, r);
					}
				}
				else if (blob.Color == Color.Lime)
				{
					using (Image image = SetImageOpacity(m_Green, opacity))
					{
						g.DrawImage(image, r);
					}
				}

				pos = r.Left;
			}
		}

		/// <summary>
		/// Copies the image into a new Bitmap with its alpha scaled by opacity through Matrix33; 0
		/// is transparent and 1 leaves it unchanged. The caller owns the result. Any exception is
		/// shown in a MessageBox and null is returned.
		/// </summary>
		public Image SetImageOpacity(Image image, float opacity)
		{
			try
			{
				//create a Bitmap the size of the image provided  
				Bitmap bmp = new Bitmap(image.Width, image.Height);

				//create a graphics object from the image  
				using (Graphics gfx = Graphics.FromImage(bmp))
				{
					//create a color matrix object
					ColorMatrix matrix = new ColorMatrix();

					//set the opacity
					matrix.Matrix33 = opacity;

					//create image attributes  
					ImageAttributes attributes = new ImageAttributes();

					//set the color(opacity) of the image  
					attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

					//now draw the image  
					gfx.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height),
						0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
					attributes.Dispose();
				}
				return bmp;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// This gets called every time we change a colour or positional offset for any blob.
		/// We need a repaint to animate the position motion.
		/// </summary>
		private void m_Timer_Tick(object sender, EventArgs e)
		{
			try
			{
				if (m_CurrentlyExpandingBlob != null)
				{
					// Step up the width of the growing blob
					if (m_CurrentlyExpandingBlob.Width < m_FinalBlobWidth)
					{
						m_CurrentlyExpandingBlob.Width += m_DeltaWidth;
						// The step shrinks as the marker nears full width. From width 1 it goes to
						// 4, 7 and 10 with step 3, then 13 drops the step to 2 and 15 drops it to
						// 1. Single pixels follow up to 21, so the timer stops after twelve ticks,
						// about 360 ms.
						m_DeltaWidth -= (int)Math.Round((double)m_CurrentlyExpandingBlob.Width / m_FinalBlobWidth);
						if (m_DeltaWidth < 1)
						{
							m_DeltaWidth = 1;
						}
					}
					else
					{
						// Clamped in case a step overshoots, then the timer stops and the step
						// resets for the next marker.
						m_CurrentlyExpandingBlob.Width = m_FinalBlobWidth;

						if (m_Timer != null)
						{
							m_Timer.Stop();
						}
						m_CurrentlyExpandingBlob = null;
						m_DeltaWidth = 3;
					}

					if (Parent != null)
					{
						Parent.StatusScrollerRefreshRequired();
					}
				}
			}
			catch
			{
				// This catch fixes rare issue where m_CurrentlyExpandingBlob was null even after checking Null which should be a solid test.
				// If caught in the catch and no coding solution, just ignore it - not a big issue, and will fix itself up.

			}
		}

		private int GetMaxNumberOfRectanglesPossible()
		{
			// With 240 and 21 this is ceil(11.43) = 12.
			return (int)Math.Ceiling((double)m_MaxScrollerWidth / m_FinalBlobWidth);
		}

		public void AddStatusBlob(Color c)
		{
			// Trimming happens before the add, so the list can hold one more than the maximum: 13
			// becomes 12, then 13 again.
			int maximumRectanglesPossible = GetMaxNumberOfRectanglesPossible();

			// if too many items, stop straight away the oldest blob
			while (m_StatusBlobList.Count > maximumRectanglesPossible)
			{
				m_StatusBlobList.RemoveAt(0);
			}

			// Stop the currently existing blob just on the off-chance that we have lots of quick fire invalid events
			if (m_CurrentlyExpandingBlob != null)
			{
				m_Timer.Stop();
				// A marker still growing is snapped to full width, so only one marker animates at
				// a time.
				m_CurrentlyExpandingBlob.Width = m_FinalBlobWidth;
				m_CurrentlyExpandingBlob = null;
			}
			
			// Create and add the new blob
			m_CurrentlyExpandingBlob = new StatusBlob(c);
			m_CurrentlyExpandingBlob.Width = m_InitialBlobWidth;
			m_StatusBlobList.Add(m_CurrentlyExpandingBlob);

			// Start off the growing
			m_DeltaWidth = 3;
			m_Timer.Start();
		}

		public void Clear()
		{
			m_StatusBlobList.Clear();

			// Force a repaint
			if (Parent != null)
			{
				Parent.StatusScrollerRefreshRequired();
			}
		}

		public Rectangle Bounds { get; set; }
		public NavTextGroup Parent { get; set; }
	}
}
