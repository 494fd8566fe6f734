/*
 * Loads a text log into a rich text box and colours each line by the first match of a key pattern,
 * so lines sharing a key share a colour. Opening a file fills m_Lines, and PopulateRichTextBox
 * rebuilds the whole display from that list. The rebuild reruns whenever the key pattern or the
 * background theme changes, since colours depend on both. A modeless find dialog shares its search
 * text with this form through event handlers, and F3 or Find Next continues from just past the
 * last match. Scroll position is read and set through Win32 calls so a theme change can restore
 * the view.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace CommsHighlight
{
	using System;
	using System.Runtime.InteropServices;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.Drawing;

	using Ixmebex.UIControls;

	public partial class Form1 : Form
    {
        /// <summary>
        /// The bar argument 1 selects the vertical scroll bar.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int GetScrollPos(IntPtr hWnd, int nBar);
        /// <summary>
        /// Used to send a vertical scroll command to the text box.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Maps each key taken from a line to the colour it was given; cleared on every rebuild so
        /// colours are handed out again from the start of the palette.
        /// </summary>
        private Dictionary<string, RtfColor> m_ColorMap = new Dictionary<string, RtfColor>();
        /// <summary>
        /// Handed out in order to new keys and reused cyclically once all eight are taken.
        /// </summary>
        RtfColor[] m_AvailableColors = new RtfColor[]{RtfColor.Yellow,
                                                      RtfColor.Lime, 
                                                      RtfColor.Red, 
                                                      RtfColor.Orchid, 
                                                      RtfColor.Cyan,
                                                      RtfColor.Orange,
                                                      RtfColor.Turquoise,
                                                      RtfColor.Blue};
        /// <summary>
        /// Wraps modulo the palette length, so the ninth distinct key gets index 8 % 8 = 0, which
        /// is Yellow again.
        /// </summary>
        private int m_nNextAvailableColourIndex = 0;

        /// <summary>
        /// Non-empty lines of the last opened file; every rebuild reads from this list.
        /// </summary>
        List<string> m_Lines = new List<string>();
        /// <summary>
        /// Null when no find dialog is open; FormClosing sets it back to null.
        /// </summary>
        FindForm m_FindForm;
        string m_SearchText = string.Empty;
        /// <summary>
        /// -10000 marks that the find dialog has never been placed; the first open replaces it with
        /// a screen-centre point.
        /// </summary>
        Point m_FindFormLocation = new Point(-10000, -10000);
        /// <summary>
        /// Empty until a file is chosen, and the open dialog then falls back to a default folder.
        /// </summary>
        private string m_InitialFolder = string.Empty;
        private Font m_BoldFont;
        private Font m_NormalFont;
        /// <summary>
        /// Selection and scroll position are saved before a theme change rebuilds the text, then
        /// restored afterwards.
        /// </summary>
        private int m_SelectionStart = -1;
        private int m_SelectionLength = -1;
        private int m_VerticalScrollPosition = -1;
        /// <summary>
        /// Character index where the next search starts: one past the last match, or 0 after a
        /// miss.
        /// </summary>
        int m_nLastFindStartPosition = 0;

        public Form1()
        {
            InitializeComponent();
            // A bold 10 point face for FAILED lines; the normal font is the text box's designer
            // font.
            m_BoldFont = new Font(m_RichTextBox.Font.FontFamily, 10, FontStyle.Bold, GraphicsUnit.Point);
            m_NormalFont = m_RichTextBox.Font;
            BackColor = Color.Black;
            ForeColor = Color.LightSkyBlue;
            m_OpenFileButton.BackColor = Color.Black;
            m_OpenFileButton.ForeColor = Color.LightSkyBlue;
            m_RichTextBox.BackColor = Color.Black;
        }

		/// <summary>
		/// Lets the user pick a log, reads its lines into m_Lines and redraws; any read or display
		/// error is shown in a message box.
		/// </summary>
		private void m_OpenFileButton_Click(object sender, EventArgs e)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.DefaultExt = "txt";
			openFileDialog.Multiselect = false;
			openFileDialog.ReadOnlyChecked = true;
			openFileDialog.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
            
            // The first open starts in a Jobs folder under the shared documents path if it exists,
            // else the drive root; later opens start in the last file's folder.
            if (string.IsNullOrEmpty(m_InitialFolder))
            {
                string strBaseFolder = Ixmebex.Helpers.FolderHelper.GetPublicFolderPath();
                strBaseFolder += "\\Ixmebex\\Marksman\\Jobs";
                if (System.IO.Directory.Exists(strBaseFolder))
                {
                    openFileDialog.InitialDirectory = strBaseFolder;
                }
                else
                {
                    openFileDialog.InitialDirectory = @"C:\";
                }
            }
            else
            {
                openFileDialog.InitialDirectory = m_InitialFolder;
            }

			if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The folder is remembered even if reading the file then fails.
                m_InitialFolder = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
			    try
				{
					this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
					string strFileName = openFileDialog.FileName;

					m_Lines.Clear();
					// ReadWrite sharing lets the file open while another process still has it open
					// for writing.
					using (System.IO.FileStream file = new System.IO.FileStream(
						strFileName,
						System.IO.FileMode.Open,
						System.IO.FileAccess.Read,
						System.IO.FileShare.ReadWrite))
						{
						using (System.IO.StreamReader streamReader = new System.IO.StreamReader(file))
						{
							// Empty lines are skipped here and in the loop; the final ReadLine
							// returns null, which the IsNullOrEmpty check also filters out.
							string strLine = streamReader.ReadLine();
							if (!string.IsNullOrEmpty(strLine))
							{
								m_Lines.Add(strLine);
							}
							while (strLine != null)
							{
								strLine = streamReader.ReadLine();
								if (!string.IsNullOrEmpty(strLine))
								{
									m_Lines.Add(strLine);
								}
							}
						}
					}

					// Reached only when the whole file was read; on an error m_Lines keeps the
					// lines read so far and the display is not rebuilt.
					PopulateRichTextBox();
				}
				catch (Exception ex)
				{
					this.Cursor = System.Windows.Forms.Cursors.Arrow;
					TellUser(ex);
				}
				finally
				{
					this.Cursor = System.Windows.Forms.Cursors.Arrow;
				}
			}
        }

        private void TellUser(Exception ex)
        {
            MessageBox.Show(ex.ToString());
        }

        /// <summary>
        /// Clears and refills the text box from m_Lines, choosing for each line a colour, font and
        /// highlight from the current BackColor and the GDT box. It returns at once when no lines
        /// are loaded, so the previous text stays. The box is hidden while lines are appended and
        /// shown again in finally, even after an error.
        /// </summary>
        private void PopulateRichTextBox()
		{
			if (m_Lines == null || m_Lines.Count == 0)
			{
				return;
			}

			try
			{
				m_RichTextBox.Hide();

                // With GDT checked the key is A, a digit, Z and a digit (for example A3Z7);
                // otherwise it is EVT followed by digits (for example EVT12). Only the first match
                // in a line counts.
                Regex rmatch = new Regex((m_GDTCheckBox.Checked ? "(A[0-9]Z[0-9])" : "(EVT[0-9]+)"));

				m_RichTextBox.Clear();
                // Resetting the index and the map makes colours depend only on the order in which
                // keys first appear, so a rebuild gives the same colours.
                m_nNextAvailableColourIndex = 0;
                m_ColorMap.Clear();
								
                foreach (string strLine in m_Lines)
				{
                    Match mEVT = rmatch.Match(strLine);
                    // The default text colour contrasts with the background: white on black, black
                    // on white.
                    RtfColor colorText = BackColor == System.Drawing.Color.Black ? RtfColor.White : RtfColor.Black;
					if (mEVT.Success)
					{
						// The captured key; every line with the same key gets the same colour.
						string strEVT = mEVT.Groups[1].Value;

						if (!m_ColorMap.ContainsKey(strEVT))
						{
                            // A key seen for the first time takes the next palette colour and
                            // advances the cyclic index.
                            colorText = m_AvailableColors[m_nNextAvailableColourIndex];
                            m_nNextAvailableColourIndex++;
                            m_nNextAvailableColourIndex %= m_AvailableColors.Length;
							m_ColorMap[strEVT] = colorText;
						}
						else
						{
							colorText = m_ColorMap[strEVT];
						}
					}
                    // On a white background, Yellow is drawn as black instead.
                    if ((BackColor == System.Drawing.Color.White) && (colorText == RtfColor.Yellow))
                    {
                        colorText = RtfColor.Black;
                    }

                    RtfColor colorFocusText = colorText;
                    // Normal lines get a highlight equal to the background, so only the text
                    // colour stands out.
                    RtfColor colorHighlight = BackColor == System.Drawing.Color.Black ? RtfColor.Black : RtfColor.White;
                    Font fontNormal = m_NormalFont;
					// FAILED lines are inverted: bold, with the contrast colour as highlight and
					// the background colour as text, e.g. black on white in the dark theme. Their
					// key colour is not shown.
					if (strLine.Contains("FAILED"))
					{
                        fontNormal = m_BoldFont;
                        colorHighlight = BackColor == System.Drawing.Color.Black ? RtfColor.White : RtfColor.Black;
                        colorFocusText = BackColor == System.Drawing.Color.Black ? RtfColor.Black : RtfColor.White;
					}


                    // Each line is appended with its own font, text colour and highlight; the CRLF
                    // puts back the line break that ReadLine removed.
                    m_RichTextBox.AppendTextAsRtf(strLine + "\r\n", fontNormal, colorFocusText, colorHighlight);
				}
                // A rebuild always returns to the top; the theme handler restores its saved
                // position afterwards.
                SetScrollPosition(0);
            }
            catch (Exception ex)
			{
				TellUser(ex);
			}
			finally
			{
				m_RichTextBox.Show();
			}
		}



        /// <summary>
        /// Switches between the black and white themes when the White Background box changes.
        /// BackColor must be set before PopulateRichTextBox runs, because that method picks text
        /// and highlight colours from it. The selection and scroll position are saved first because
        /// the rebuild clears the text and scrolls to the top.
        /// </summary>
        private void m_BlackBackgroundCheckBox_CheckedChanged(object sender, EventArgs e)
		{
            try
            {
                m_SelectionStart = m_RichTextBox.SelectionStart;
                m_SelectionLength = m_RichTextBox.SelectionLength;
                m_VerticalScrollPosition = GetScrollPosition();

			    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				System.Drawing.Color colBackground = System.Drawing.Color.Black;
				System.Drawing.Color colForeground = System.Drawing.Color.LightSkyBlue;

                // The white theme uses navy text on controls; the black theme uses light sky blue.
                if (m_WhiteBackgroundCheckBox.Checked)
                {
                    colBackground = System.Drawing.Color.White;
                    colForeground = System.Drawing.Color.Navy;
                }
                else
                {
                    colBackground = System.Drawing.Color.Black;
                    colForeground = System.Drawing.Color.LightSkyBlue;
                }

                BackColor = colBackground;
                ForeColor = colForeground;
				m_OpenFileButton.BackColor = colBackground;
                m_OpenFileButton.ForeColor = colForeground;
                m_WhiteBackgroundCheckBox.BackColor = colBackground;
                m_WhiteBackgroundCheckBox.ForeColor = colForeground;
                m_FindButton.BackColor = colBackground;
                m_FindButton.ForeColor = colForeground;
                m_FindNextButton.BackColor = colBackground;
                m_FindNextButton.ForeColor = colForeground;
				m_RichTextBox.BackColor = colBackground;

				this.Refresh();
				m_OpenFileButton.Refresh();
				m_WhiteBackgroundCheckBox.Refresh();
                m_FindButton.Refresh();
                m_FindNextButton.Refresh();
                m_RichTextBox.Refresh();

				PopulateRichTextBox();

				// Restoring by character index works because the rebuild appends the same lines,
				// so offsets are unchanged.
				m_RichTextBox.SelectionStart = m_SelectionStart;
				m_RichTextBox.SelectionLength = m_SelectionLength;

                // Done after the selection is set, since moving the selection can scroll the box.
                SetScrollPosition(m_VerticalScrollPosition);
			    this.Cursor = System.Windows.Forms.Cursors.Arrow;
            }
            catch (Exception ex)
            {
                TellUser(ex);
            }
        }

        /// <summary>
        /// The key pattern depends on this box, so every colour is reassigned by a full rebuild.
        /// </summary>
        private void m_GDTCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            PopulateRichTextBox();
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }


        private int GetScrollPosition()
        {
            return Form1.GetScrollPos(m_RichTextBox.Handle, 1);
        }

        /// <summary>
        /// Sends WM_VSCROLL with SB_THUMBPOSITION (4) in the low word and the target in the high
        /// word. For pos 3, wParam is (3 &lt;&lt; 16) | 4 = 0x30004. This packing limits the
        /// position to 16 bits.
        /// </summary>
        private void SetScrollPosition(int pos)
        {
            uint WM_VSCROLL = 0x115;

            uint v = (uint)(pos << 16);
            uint wParam = 4 | v;

            Form1.SendMessage(m_RichTextBox.Handle, WM_VSCROLL, new IntPtr(wParam), new IntPtr(0));
        }

        /// <summary>
        /// F3 runs find-next and Ctrl+F opens or focuses the find dialog; both report the key as
        /// handled, and other keys return false.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool bProcessed = false;
            if (keyData == Keys.F3)
            {
                bProcessed = true;
                FindSearchText();
            }
            else if (keyData == (Keys.F | Keys.Control))
            {
                bProcessed = true;
                m_FindButton_Click(null, null);
            }

            return bProcessed;
        }

        /// <summary>
        /// Creates the find dialog on first use, seeds it with the last search text and wires it to
        /// this form's handlers, or brings the existing one forward. Setting Owner keeps the dialog
        /// above this form.
        /// </summary>
        private void m_FindButton_Click(object sender, EventArgs e)
        {
            if (m_FindForm == null)
            {
                m_FindForm = new FindForm();

                m_FindForm.Owner = this;

                m_FindForm.m_SearchTextBox.Text = m_SearchText;
                // On the very first open the dialog's top-left corner goes to the centre of the
                // primary working area, e.g. (960, 520) for a 1920 by 1040 area.
                if (m_FindFormLocation.X == -10000)
                {
                    Screen screen = Screen.PrimaryScreen;
                    int nX = (screen.WorkingArea.Width) / 2;
                    int nY = (screen.WorkingArea.Height) / 2;
                    m_FindFormLocation = new Point(nX, nY);
                }

                m_FindForm.FormClosing += m_FindForm_FormClosing;
                m_FindForm.m_SearchButton.Click += m_SearchButton_Click;
                m_FindForm.m_SearchTextBox.TextChanged += m_SearchTextBox_TextChanged;

                m_FindForm.Show();

                // Set after Show so the dialog's start position does not replace it.
                m_FindForm.Location = m_FindFormLocation;
            }
            else
            {
                m_FindForm.BringToFront();
                m_FindForm.Focus();
            }
        }

        private void m_FindNextButton_Click(object sender, EventArgs e)
        {
            FindSearchText();
        }

        /// <summary>
        /// Saves the text and position for the next dialog and clears the reference, so Find
        /// creates a fresh one.
        /// </summary>
        private void m_FindForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_SearchText = m_FindForm.m_SearchTextBox.Text;
            m_FindFormLocation = m_FindForm.Location;
            m_FindForm = null;
        }

        private void m_SearchButton_Click(object sender, EventArgs e)
        {
            m_SearchText = m_FindForm.m_SearchTextBox.Text;
            FindSearchText();
        }

        /// <summary>
        /// Keeps m_SearchText current, so F3 uses the latest text while the dialog is open and
        /// after it closes.
        /// </summary>
        private void m_SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            m_SearchText = m_FindForm.m_SearchTextBox.Text;
        }

        /// <summary>
        /// Looks for m_SearchText from m_nLastFindStartPosition; RichTextBox.Find selects the match
        /// and ScrollToCaret brings it into view. An empty search text does nothing.
        /// </summary>
        private void FindSearchText()
        {
            if (string.IsNullOrEmpty(m_SearchText))
            {
                return;
            }

            // Guards against a start point past the end, which happens after a shorter file is
            // loaded.
            if (m_nLastFindStartPosition > m_RichTextBox.TextLength)
            {
                m_nLastFindStartPosition = 0;
            }

            int nPos = m_RichTextBox.Find(m_SearchText, m_nLastFindStartPosition, RichTextBoxFinds.None);
            // After a miss the next search starts at the top, so repeated F3 presses wrap around.
            if (nPos == -1)
            {
                m_nLastFindStartPosition = 0;
                return;
            }

            m_RichTextBox.ScrollToCaret();

            // The next search starts one past this match: a match at 120 makes it begin at 121, so
            // overlapping matches are still found.
            m_nLastFindStartPosition = nPos + 1;
        }





    }
}
