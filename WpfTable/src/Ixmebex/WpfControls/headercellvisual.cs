/*
 * Renders one table header cell as retained drawing content on a DrawingVisual. The static
 * constructor loads the icon bitmaps from pack URIs once and freezes them, so every cell draws the
 * same shared instances. The constructor stores the grid and cell state and draws right away.
 * Update redraws everything from HeaderCellState, choosing a label, tristate checkbox, or
 * checkbox-plus-dropdown layout by UIControlType. While WpfTable.SuspendVisualUpdates is set, a
 * cell keeps its previous drawing until Update runs again.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;
using Ixmebex.Helpers;
using System.Linq;
using System.Reflection;
using System.IO;


namespace Ixmebex.WpfControls
{
	/// <summary>
	/// Table header rendering
	/// </summary>
	public class HeaderCellVisual : DrawingVisual, IVisual
	{
		/// <summary>
		/// Update writes a "Row=.. Column=.." string here that identifies the cell; nothing in this
		/// class reads it back.
		/// </summary>
		public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(string), typeof(HeaderCellVisual));

		/// <summary>
		/// Name of application module which we need to construct path from URI prefixes.
		/// </summary>
		private static string s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);

		/// <summary>
		/// Module URI prefix.
		/// </summary>
		private static string s_ImageURIbase = "pack://application:,,,/" + s_ModuleName + ";component/Images/";

		/// <summary>
		/// Holds the bounds, text, control type, sort and selection state that Update reads;
		/// changes to it show only after the next Update call.
		/// </summary>
		private HeaderCellState HeaderCellState { get; set; }

		private static BitmapImage s_ComboBoxDropDownButtonImage = null;

		private static BitmapImage s_CheckboxUnCheckedImage = null;
		private static BitmapImage s_CheckboxCheckedImage = null;
		private static BitmapImage s_CheckboxSemiCheckedImage = null;

		private static BitmapImage s_LockStatusImage = null;
		private static BitmapImage s_UnLockStatusImage = null;
		private static BitmapImage s_SemiLockStatusImage = null;

		/// <summary>
		/// The chevrons are drawn at their natural pixel size, centred horizontally near the top
		/// edge of a sortable label cell.
		/// </summary>
		private static BitmapImage s_ChevronAscendingImage = null;
		private static BitmapImage s_ChevronDescendingImage = null;

		private GridState m_GridState;

		/// <summary>
		/// Runs once before the first instance is created. Each image needs the BeginInit,
		/// UriSource, EndInit sequence because UriSource can only be set inside an init block.
		/// </summary>
		static HeaderCellVisual()
		{
			s_ChevronAscendingImage = new BitmapImage();
			s_ChevronAscendingImage.BeginInit();
			s_ChevronAscendingImage.UriSource = new Uri(s_ImageURIbase + "SortChevronAscending12x6.png");
			s_ChevronAscendingImage.EndInit();

			s_ChevronDescendingImage = new BitmapImage();
			s_ChevronDescendingImage.BeginInit();
			s_ChevronDescendingImage.UriSource = new Uri(s_ImageURIbase + "SortChevronDescending12x6.png");
			s_ChevronDescendingImage.EndInit();

			s_ComboBoxDropDownButtonImage = new BitmapImage();
			s_ComboBoxDropDownButtonImage.BeginInit();
			s_ComboBoxDropDownButtonImage.UriSource = new Uri(s_ImageURIbase + "ComboImage16x24.png");
			s_ComboBoxDropDownButtonImage.EndInit();

			s_CheckboxUnCheckedImage = new BitmapImage();
			s_CheckboxUnCheckedImage.BeginInit();
			s_CheckboxUnCheckedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_UnChecked18x18.png");
			s_CheckboxUnCheckedImage.EndInit();

			s_CheckboxCheckedImage = new BitmapImage();
			s_CheckboxCheckedImage.BeginInit();
			s_CheckboxCheckedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_Checked18x18.png");
			s_CheckboxCheckedImage.EndInit();

			s_CheckboxSemiCheckedImage = new BitmapImage();
			s_CheckboxSemiCheckedImage.BeginInit();
			s_CheckboxSemiCheckedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_SemiChecked18x18.png");
			s_CheckboxSemiCheckedImage.EndInit();

			s_LockStatusImage = new BitmapImage();
			s_LockStatusImage.BeginInit();
			s_LockStatusImage.UriSource = new Uri(s_ImageURIbase + "FullLocked20x20.png");
			s_LockStatusImage.EndInit();

			s_UnLockStatusImage = new BitmapImage();
			s_UnLockStatusImage.BeginInit();
			s_UnLockStatusImage.UriSource = new Uri(s_ImageURIbase + "FullUnlocked20x20.png");
			s_UnLockStatusImage.EndInit();

			s_SemiLockStatusImage = new BitmapImage();
			s_SemiLockStatusImage.BeginInit();
			s_SemiLockStatusImage.UriSource = new Uri(s_ImageURIbase + "SemiLocked20x20.png");
			s_SemiLockStatusImage.EndInit();

			// Freezing makes each bitmap read-only, so one instance can be shared by every cell.
			// It has to come after EndInit, once the source is fixed.
			s_ChevronAscendingImage.Freeze();
			s_ChevronDescendingImage.Freeze();
			s_ComboBoxDropDownButtonImage.Freeze();
			s_CheckboxUnCheckedImage.Freeze();
			s_CheckboxCheckedImage.Freeze();
			s_CheckboxSemiCheckedImage.Freeze();
			s_LockStatusImage.Freeze();
			s_UnLockStatusImage.Freeze();
			s_SemiLockStatusImage.Freeze();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public HeaderCellVisual(GridState gridState, HeaderCellState hcs)
		{
			m_GridState = gridState;
			HeaderCellState = hcs;
			// Drawing in the constructor gives a new cell content at once, unless updates are
			// suspended.
			Update();
		}

		/// <summary>
		/// Header cells are static, so both animation members do nothing.
		/// </summary>
		public void ShowNextAnimationFrame()
		{
		}

		public void ResetAnimation()
		{
		}

		public void Update()
		{
			// Returning early leaves whatever the visual last rendered on screen.
			if (WpfTable.SuspendVisualUpdates)
				return;

			DrawingContext drawingContext = null;
			try
			{
				this.SetValue(ContentProperty, "Row=" + HeaderCellState.RowIndex.ToString() + " Column=" + HeaderCellState.ColumnIndex.ToString());
				// RenderOpen discards all previous content, so every branch below must redraw the
				// whole cell.
				drawingContext = RenderOpen();

				Rect bounds = HeaderCellState.Bounds;

				Rect clip = bounds;
				// The clip is twice the cell height, so the second label line, which is centred on
				// the bottom edge, can spill below the cell. For example, a height of 20 gives a
				// clip of 40.
				clip.Height += bounds.Height;
				RectangleGeometry clipgeom = new RectangleGeometry(clip);
				clipgeom.Freeze();
				drawingContext.PushClip(clipgeom);

				if (HeaderCellState.UIControlType == UIControlType.Label)
				{
					string text0 = HeaderCellState.Text;
					string text1 = "";

					// If the label comprises two lines of text then split at the newline 
					if (HeaderCellState.Text.Contains('\n'))
					{
						// Only a split into exactly two parts is used. Text such as "a\nb\nc"
						// falls back to drawing the whole string, newlines included, as text0.
						string[] sa = HeaderCellState.Text.Split('\n');
						if (sa != null && sa.Length == 2)
						{
							text0 = sa[0];
							text1 = sa[1];
						}
					}

					if (!string.IsNullOrEmpty(text0))
					{
						// Small-font cells use size 11 with ultra-condensed stretch; all others
						// use size 12.
						FormattedText formattedText = new FormattedText(text0, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Verdana"), HeaderCellState.IsSmallFont() ? 11 : 12, Brushes.SteelBlue, VisualTreeHelper.GetDpi(this).PixelsPerDip);
						if (HeaderCellState.IsSmallFont())
							formattedText.SetFontStretch(FontStretches.UltraCondensed);

						// The text size is converted from device-independent units to pixels
						// before centring. For example, Left 0, width 100 and a text width of 40
						// give x = 30.
						Size pixelSize = WinformUtils.ConvertDIUToPixels(new Size(formattedText.Width, formattedText.Height));
						// The top line is centred vertically in the cell, then nudged down by 2.
						Point location = new Point(bounds.Left + (bounds.Width - pixelSize.Width) / 2.0, 2.0 + bounds.Top + (bounds.Height - pixelSize.Height) / 2);
						drawingContext.DrawText(formattedText, location);
					}

					if (!string.IsNullOrEmpty(text1))
					{
						FormattedText formattedText = new FormattedText(text1, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Verdana"), HeaderCellState.IsSmallFont() ? 11 : 12, Brushes.SteelBlue, VisualTreeHelper.GetDpi(this).PixelsPerDip);
						if (HeaderCellState.IsSmallFont())
							formattedText.SetFontStretch(FontStretches.UltraCondensed);

						Size pixelSize = WinformUtils.ConvertDIUToPixels(new Size(formattedText.Width, formattedText.Height));
						// The second line's top sits at Bottom - height/2 + 2, so roughly half of
						// it lies below the cell. That is why the clip was doubled.
						Point location = new Point(bounds.Left + (bounds.Width - pixelSize.Width) / 2.0, 2.0 + bounds.Bottom - pixelSize.Height / 2);
						drawingContext.DrawText(formattedText, location);
					}

					// Both conditions are required. A SortDirection other than Ascending or
					// Descending draws no chevron.
					if (HeaderCellState.IsSortable() && HeaderCellState.SortType != SortType.None)
					{
						if (HeaderCellState.SortDirection == SortDirection.Ascending)
						{
							Rect br = bounds;
							// Centres the chevron and places it 2 units below the top, so it can
							// overlap the upper label line.
							br.X += (br.Width - s_ChevronAscendingImage.PixelWidth) / 2.0;
							br.Width = s_ChevronAscendingImage.PixelWidth;
							br.Y += 2.0;
							br.Height = s_ChevronAscendingImage.PixelHeight;
							drawingContext.DrawImage(s_ChevronAscendingImage, br);
						}
						else if (HeaderCellState.SortDirection == SortDirection.Descending)
						{
							Rect br = bounds;
							br.X += (br.Width - s_ChevronDescendingImage.PixelWidth) / 2.0;
							br.Width = s_ChevronDescendingImage.PixelWidth;
							br.Y += 2.0;
							br.Height = s_ChevronDescendingImage.PixelHeight;
							drawingContext.DrawImage(s_ChevronDescendingImage, br);
						}
					}
				}
				else if (HeaderCellState.UIControlType == UIControlType.CheckBoxTristate)
				{
					Rect imagerect = bounds;
					// The margins are truncated to whole numbers. For example, a width of 25 with
					// an 18-pixel image gives 3.5, which becomes 3, keeping the image on a whole
					// offset.
					int xmargin = (int)((imagerect.Width - s_CheckboxCheckedImage.PixelWidth) / 2);
					int ymargin = (int)((imagerect.Height - s_CheckboxCheckedImage.PixelHeight) / 2);
					imagerect.X += xmargin;
					imagerect.Width = s_CheckboxCheckedImage.PixelWidth;
					imagerect.Y += ymargin;
					imagerect.Height = s_CheckboxCheckedImage.PixelHeight;
					// Any other SelectionState value leaves the checkbox undrawn.
					if (HeaderCellState.SelectionState == SelectionState.All)
						drawingContext.DrawImage(s_CheckboxCheckedImage, imagerect);
					else if (HeaderCellState.SelectionState == SelectionState.AtLeastOne)
						drawingContext.DrawImage(s_CheckboxSemiCheckedImage, imagerect);
					else if (HeaderCellState.SelectionState == SelectionState.None)
						drawingContext.DrawImage(s_CheckboxUnCheckedImage, imagerect);

				}
				else if (HeaderCellState.UIControlType == UIControlType.CheckBoxCombo)
				{
					Rect imagerect = bounds;
					// The vertical margin is reused for X, so the checkbox sits as far from the
					// left edge as from the top instead of being centred.
					int ymargin = (int)((imagerect.Height - s_CheckboxCheckedImage.PixelHeight) / 2);
					imagerect.X += ymargin;
					imagerect.Width = s_CheckboxCheckedImage.PixelWidth;
					imagerect.Y += ymargin;
					imagerect.Height = s_CheckboxCheckedImage.PixelHeight;
					if (HeaderCellState.SelectionState == SelectionState.All)
						drawingContext.DrawImage(s_CheckboxCheckedImage, imagerect);
					else if (HeaderCellState.SelectionState == SelectionState.AtLeastOne)
						drawingContext.DrawImage(s_CheckboxSemiCheckedImage, imagerect);
					else if (HeaderCellState.SelectionState == SelectionState.None)
						drawingContext.DrawImage(s_CheckboxUnCheckedImage, imagerect);

					// Draw the combo-box button
					Rect buttonrect = bounds;
					// The drop-down button is right-aligned with a 0.5 inset and placed 1 unit
					// below the top, independent of the checkbox position.
					buttonrect.X = buttonrect.Right - s_ComboBoxDropDownButtonImage.PixelWidth - 0.5;
					buttonrect.Width = s_ComboBoxDropDownButtonImage.PixelWidth;
					buttonrect.Y += 1;
					buttonrect.Height = s_ComboBoxDropDownButtonImage.PixelHeight;
					drawingContext.DrawImage(s_ComboBoxDropDownButtonImage, buttonrect);
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and not rethrown, so a failing cell can end up with
				// partial content.
				WindowsEvent.Log(ex);
			}
			finally
			{
				if (drawingContext != null)
				{
					// Pop removes the clip pushed earlier, and Close commits the recorded drawing
					// to the visual.
					drawingContext.Pop();
					drawingContext.Close();
				}
			}

		}
	}
}
