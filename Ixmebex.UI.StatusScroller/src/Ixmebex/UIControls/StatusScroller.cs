/*
 * Draws a grid with one 7-pixel row per member and one column per group reply epoch, newest at the
 * right and fading toward the left. AddGroupReplyEpoch appends an epoch 1 pixel wide and starts a
 * 30 ms timer whose ticks widen it to 17 pixels and ask the owning canvas to repaint, which then
 * calls StatusScroller_Paint. Only one epoch animates at a time. The canvas passes mouse positions
 * in, and the group and row under the cursor go to an optional legend window.
 */
using Ixmebex.TrackerObservations;
using Ixmebex.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StatusScroller
    {
        private Ixmebex.UI.Legend m_legend;
        /// <summary>
        /// Set by the canvas on load and on every resize; the column count and all layout derive
        /// from it.
        /// </summary>
        public System.Drawing.Rectangle Bounds { private get; set; }

        private readonly Ixmebex.UI.StatusScrollerCanvas Parent;
        public Ixmebex.UI.Legend Legend { get => m_legend; set => m_legend = value; }

        //All measurements in pixels.
        private int m_InitialBlobWidth = 1;
        /// <summary>
        /// Full width an epoch grows to; the column count divides by this value, and the mouse
        /// hit-test by this value plus the 1-pixel gap between columns.
        /// </summary>
        private int m_FinalBlobWidth = 17;
        private readonly Timer m_Timer = new Timer();
        private GroupReplyEpoch m_CurrentlyExpandingGroupReplyEpoch;
        private int m_BlobHeight = 6;
        private int m_DeltaWidth = 3;
        private int m_TextWidth = 20;
        private int m_NumberOfMembers = 95;
        
        /// <summary>
        /// Oldest first; painting walks it from the end so the newest epoch sits at the right.
        /// </summary>
        private readonly List<GroupReplyEpoch> m_groupReplyEpoches = new List<GroupReplyEpoch>(30);
        /// <summary>
        /// Sixteen colours indexed by group number; the same array is handed to the legend, which
        /// draws entries 0 to 15.
        /// </summary>
        public Color[] Colors { get; } = new Color[] { Color.FromArgb(0xFF, 0xD8, 0x00, 0xBF),
            Color.FromArgb(0xFF, 0x00, 0x95, 0xE9),
            Color.FromArgb(0xFF, 0xCA, 0xA9, 0x00),
            Color.FromArgb(0xFF, 0X00, 0xFF, 0x00),
            Color.FromArgb(0xFF, 0XFF, 0x5D, 0x16),
            Color.FromArgb(0xFF, 0x00, 0x19, 0xD8),
            Color.FromArgb(0xFF, 0x00, 0x99, 0x09),
            Color.FromArgb(0xFF, 0xDF, 0x85, 0xF5),
            Color.FromArgb(0xFF, 0xFF, 0x00, 0x00),
            Color.FromArgb(0xFF, 0xFF, 0xE4, 0x5A),
            Color.FromArgb(0xFF, 0x7F, 0xFF, 0xB3),
            Color.FromArgb(0xFF, 0x55, 0x00, 0xAB),
            Color.FromArgb(0xFF, 0xFF, 0x66, 0x78),
            Color.FromArgb(0xFF, 0x00, 0xAB, 0xAB),
            Color.FromArgb(0xFF, 0x46, 0x4F, 0x08),
            Color.FromArgb(0xFF, 0x99, 0x56, 0x00) };

        public StatusScroller(Ixmebex.UI.StatusScrollerCanvas parent)
        {
            Parent = parent;
            m_Timer.Tick += m_Timer_Tick;
            m_Timer.Interval = 30;
            m_DeltaWidth = 3;
        }

        /// <summary>
        /// Paints the member grid and the group reply epochs.
        /// </summary>
        public void StatusScroller_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            int x = Bounds.Right - m_TextWidth;
            int maximumRectanglesPossible = GetMaxNumberOfRectanglesPossible();
            using (Font fontForLabels = new Font(FontFamily.GenericSansSerif, 7.0f))
            using (Brush brushForLabels = new SolidBrush(Color.SteelBlue))
            using (Pen penDarkGray = new Pen(Color.FromArgb(0xFF, 0x1E, 0x1E, 0x1E)))
            {
                // Draws 96 horizontal lines bounding 95 rows; member k's row lies between line k-1
                // and line k.
                for (int i = 0; i < m_NumberOfMembers + 1; i++)
                {
                    int y = i * (m_BlobHeight + 1);
                    graphics.DrawLine(penDarkGray, new Point(Bounds.Left, y), new Point(Bounds.Right - m_TextWidth, y));
                    int displayMemberNumber = i + 1;
                    // Labels 1, 5, 10 ... 95, each placed at the top line of that member's row.
                    if (displayMemberNumber == 1 || displayMemberNumber % 5 == 0)
                    {
                        graphics.DrawString((i + 1).ToString(), fontForLabels, brushForLabels, x + 3, y - 2);
                    }
                }
                for (int i = maximumRectanglesPossible - 1; i >= 0; i--)
                {
                    var x2 = Bounds.Right - m_TextWidth - i * (m_FinalBlobWidth + 1);
                    graphics.DrawLine(penDarkGray,
                        new Point(x2, Bounds.Top),
                        new Point(x2, m_NumberOfMembers * (m_BlobHeight + 1)));
                }
            }


            int transparency = 1;
            for (int i = m_groupReplyEpoches.Count - 1; i >= 0; i--)
            {
                GroupReplyEpoch gre = m_groupReplyEpoches[i];
                // Each epoch's right edge is one pixel left of where the newer one started, so a
                // growing newest epoch pushes all older ones left.
                int x3 = x - gre.Width;
                // Alpha falls linearly from full at the newest epoch to 15 percent at the oldest
                // column that fits; with 21 columns the 11th newest gets 0.15 + 0.85 * 10 / 20 =
                // 0.575, alpha 146.
                float ratio = (0.15f + (0.85f * (maximumRectanglesPossible - transparency)) / (maximumRectanglesPossible - 1));
                if (ratio > 1.0f)
                {
                    ratio = 1.0f;
                }
                else if (ratio < 0.0f)
                {
                    ratio = 0.0f;
                }
                int alpha = (int)(ratio * 255);
                transparency++;
                // Stops at the first epoch that would start at or beyond the left edge, so no
                // older ones are drawn.
                if (x3 <= Bounds.Left)
                {
                    break;
                }
                else
                {
                    Rectangle rect = new Rectangle(x3, Bounds.Top, gre.Width, m_BlobHeight);
                    foreach (var d in gre.MemberReplies)
                    {
                        // Member numbers are 1-based: member 1 fills y 1 to 6 and member 2 fills y
                        // 8 to 13, between the grid lines.
                        rect.Y = (d - 1) * (m_BlobHeight + 1) + 1;
                        Color c = Colors[gre.Group];
                        using (Brush brushReply = new SolidBrush(Color.FromArgb(alpha, c.R, c.G, c.B)))
                        {
                            graphics.FillRectangle(brushReply, rect);
                        }
                    }
                    // An epoch with no replies still reserves its width, since rect keeps x3 as
                    // its left edge.
                    x = rect.Left - 1;
                }
            }
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (m_CurrentlyExpandingGroupReplyEpoch != null)
                {
                    // Width grows by a shrinking step: from 1 with step 3 it goes 4, 7, 10, then
                    // 12, then 1 pixel per tick up to 17.
                    if (m_CurrentlyExpandingGroupReplyEpoch.Width < m_FinalBlobWidth)
                    {
                        m_CurrentlyExpandingGroupReplyEpoch.Width = m_CurrentlyExpandingGroupReplyEpoch.Width + m_DeltaWidth;
                        // The step drops by 1 once width reaches 9 (9 / 17 rounds to 1), and is
                        // held at 1 or more so growth never stalls.
                        int newDeltaWidth = m_DeltaWidth - (int)Math.Round((double)m_CurrentlyExpandingGroupReplyEpoch.Width / (double)m_FinalBlobWidth);
                        if (newDeltaWidth < 1)
                        {
                            newDeltaWidth = 1;
                        }
                        m_DeltaWidth = newDeltaWidth;
                    }
                    else
                    {
                        // Snap to finish.
                        m_CurrentlyExpandingGroupReplyEpoch.Width = m_FinalBlobWidth;
                        // After the clamp to 17, which also undoes any overshoot, stopping the
                        // timer and clearing the current epoch ends the animation; the step resets
                        // to 3 for the next one.
                        if (m_Timer != null)
                        {
                            m_Timer.Stop();
                        }
                        m_CurrentlyExpandingGroupReplyEpoch = null;
                        m_DeltaWidth = 3;
                    }
                    if (Parent != null)
                    {
                        Parent.StatusScrollerRefreshRequired();
                    }
                }
            }
            catch { }
        }
        private int GetMaxNumberOfRectanglesPossible()
        {
            // Number of epoch columns that fit beside the label strip; a 375-pixel-wide control
            // gives ceil(355 / 17) = 21.
            return (int)Math.Ceiling((double)(Bounds.Width - m_TextWidth) / (double)m_FinalBlobWidth);
        }

        public void Clear()
        {
            m_groupReplyEpoches.Clear();
            if (Parent != null)
            {
                Parent.StatusScrollerRefreshRequired();
            }
        }
        public void AddGroupReplyEpoch(GroupReplyEpoch gre)
        {
            int maximumRectanglesPossible = GetMaxNumberOfRectanglesPossible();
            // Trims oldest epochs before adding, so after the add the list holds at most one more
            // than the columns that fit.
            while (m_groupReplyEpoches.Count > maximumRectanglesPossible)
            {
                m_groupReplyEpoches.RemoveAt(0);
            }
            // An unfinished epoch is snapped to full width and the shared timer stopped before the
            // new one takes over.
            if (m_CurrentlyExpandingGroupReplyEpoch != null)
            {
                // Snap the previous one to finish.
                m_Timer.Stop();
                m_CurrentlyExpandingGroupReplyEpoch.Width = m_FinalBlobWidth;
                m_CurrentlyExpandingGroupReplyEpoch = null;
            }
            // The new epoch restarts at 1 pixel; no repaint is requested here, the first tick 30
            // ms later does that.
            m_CurrentlyExpandingGroupReplyEpoch = gre;
            m_CurrentlyExpandingGroupReplyEpoch.Width = m_InitialBlobWidth;
            m_groupReplyEpoches.Add(m_CurrentlyExpandingGroupReplyEpoch);
            m_DeltaWidth = 3;
            m_Timer.Start();
        }

        public void MouseMove(int eX, int eY)
        {
            bool bMouseOverSomething = false;
            int numberOfBlobsDown = (eY / (m_BlobHeight + 1)) + 1;
            // Work out how many epochs to the right are available.
            int numberOfBlobsRight = eX < Bounds.Right - m_TextWidth ? (Bounds.Right - m_TextWidth - eX) / (m_FinalBlobWidth + 1) + 1 : 0;
            if (numberOfBlobsRight > 0)
            {
                // The row is counted 1-based from the 7-pixel pitch and columns from the right at
                // an 18-pixel pitch: with the label strip at 355 and eX = 340, 15 / 18 = 0 gives 1,
                // which maps to the newest epoch at Count - 1.
                int groupReplyEpochIndex = m_groupReplyEpoches.Count - numberOfBlobsRight;
                if (groupReplyEpochIndex >= 0)
                {
                    bMouseOverSomething = true;
                    string s = "Group = " + m_groupReplyEpoches[groupReplyEpochIndex].Group.ToString() + "\r\nIndex = " + numberOfBlobsDown.ToString();
                    if (m_legend != null)
                    {
                        m_legend.MouseOverText = s;
                    }
                }
            }
            // When the cursor is over no epoch, the canvas repaints and the legend text is
            // cleared.
            if (!bMouseOverSomething)
            {
                Parent.StatusScrollerRefreshRequired();
                if (m_legend != null)
                {
                    m_legend.MouseOverText = "";
                }
            }
        }

        public void MouseLeave()
        {
            if (m_legend != null)
            {
                m_legend.MouseOverText = "";
            }

        }

        /// <summary>
        /// Keeps at most one legend window; a second request only brings it forward.
        /// </summary>
        public void ShowLegend()
        {
            if (m_legend == null)
            {
                var l = new Legend();
                m_legend = l;
                l.Owner = Parent.ParentForm;
                l.Colors = Colors;
                l.Closing += M_legend_Closing;
                l.Show();
                // Placed after Show, flush against the right edge of the parent form.
                if (Parent.ParentForm != null)
                {
                    l.Location = new Point(Parent.ParentForm.Location.X + Parent.ParentForm.Width, Parent.ParentForm.Location.Y);
                }
            }
            else
            {
                m_legend.BringToFront();
            }
        }
        /// <summary>
        /// Clearing the reference lets ShowLegend create a fresh window next time and stops hover
        /// text going to a closed form.
        /// </summary>
        private void M_legend_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_legend = null;
        }
    }
}
