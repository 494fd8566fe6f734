/*
 * Lays out a vertical, auto-scrolling stack of LegendGroupItemCtrl rows that all belong to one Y
 * axis index. Rows are stacked top to bottom in the order they are added, each placed below the
 * last child. Removing a row moves the later rows up and lowers the channel index of every item
 * above the removed one. When a row reports that it needs more width than the group gives it, the
 * group raises RequiredWidth with that width plus room for the scrollbar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public partial class LegendGroupCtrl : UserControl
    {
        public delegate void RequiredWidthHandler(int width);
        /// <summary>
        /// Raised with the item's needed width plus SCROLLBAR_OFFSET, only when that width exceeds
        /// the group's usable width.
        /// </summary>
        public event RequiredWidthHandler RequiredWidth;

        private static readonly int CHILD_X_OFFSET = 3;
        private static readonly int ITEM_HEIGHT = 14;
        private static readonly int VERTICAL_GAP_BETWEEN_CHILDREN = 6;
        /// <summary>
        /// Width kept free for the vertical scrollbar, so items are made this much narrower than
        /// the group.
        /// </summary>
        private static readonly int SCROLLBAR_OFFSET = 15;

        /// <summary>
        /// Starts at -1 until the constructor sets it; afterwards it only goes down, one step per
        /// DecrementYAxisIndex call.
        /// </summary>
        private int m_YAxisIndex = -1;
        public int YAxisIndex { get { return m_YAxisIndex; } }

        public LegendGroupCtrl(int yAxisIndex)
        {
            InitializeComponent();
            m_YAxisIndex = yAxisIndex;
            AutoScroll = true;
        }

        /// <summary>
        /// Sizes the item to exactly the width its text needs, then asks for more room only on
        /// overflow. Example: a group Width of 175 leaves 160 usable; an item needing 190 raises
        /// RequiredWidth(205), while one needing 120 raises nothing.
        /// </summary>
        private void newItem_RequiredWidth(object sender, int width)
        {
            (sender as LegendGroupItemCtrl).Width = width;
            if (width > Width - SCROLLBAR_OFFSET && RequiredWidth != null)
            {
                RequiredWidth(width + SCROLLBAR_OFFSET);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void AddLegendItem(int channelIndex, string text, Color colour, Iocomp.Types.PlotMarkerStyle markerStyle)
        {
            int xpos = CHILD_X_OFFSET;
            // The first row is inset from the top by the same CHILD_X_OFFSET used for the left
            // edge.
            int ypos = CHILD_X_OFFSET;
            int count = Controls.Count;
            if (count > 0)
            {
                // Assumes every child is a LegendGroupItemCtrl and that the last child is the
                // lowest row. Example: the first row sits at Y 3, the second at 3 + 14 + 6 = 23,
                // and the third at 43.
                LegendGroupItemCtrl p_LastControl = Controls[count - 1] as LegendGroupItemCtrl;
                ypos = p_LastControl.Location.Y + p_LastControl.Height + VERTICAL_GAP_BETWEEN_CHILDREN;
            }

            LegendGroupItemCtrl newItem = new LegendGroupItemCtrl(channelIndex, text, colour, markerStyle);
            newItem.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            newItem.Location = new Point(xpos, ypos);
            newItem.Size = new Size(Width - SCROLLBAR_OFFSET, ITEM_HEIGHT);

            // Subscribed before the item is added, so the item's one-time width report from its
            // first paint reaches this group.
            newItem.RequiredWidth += new LegendGroupItemCtrl.ItemWidthHandler(newItem_RequiredWidth);
            Controls.Add(newItem);
        }

        /// <summary>
        /// Removes at most one row, the last matching child, then lowers every remaining item whose
        /// channel index is above the given one. The renumbering runs even when this group held no
        /// such channel, which lets PlotLegendCtrl call this on every group.
        /// </summary>
        public void RemoveItem(int channelIndex)
        {
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                if((Controls[i] as LegendGroupItemCtrl).ChannelIndex == channelIndex)
                {
                    Control removedCtrl = Controls[i];
                    Controls.RemoveAt(i);
                    removedCtrl.Dispose();

                    //Shift everything up.
                    for(int j = i; j < Controls.Count; j++)
                    {
                        Point pt = Controls[j].Location;
                        pt.Y -= ITEM_HEIGHT + VERTICAL_GAP_BETWEEN_CHILDREN;
                        Controls[j].Location = pt;
                    }

                    break;
                }
            }

            for (int i = 0; i < Controls.Count; i++)
            {
                LegendGroupItemCtrl item = Controls[i] as LegendGroupItemCtrl;
                if (item.ChannelIndex > channelIndex)
                {
                    item.DecrementChannelIndex();
                }
            }
        }

        /// <summary>
        /// Returns true after changing the first item with this channel index, which lets the
        /// caller stop searching other groups; returns false when no item matches.
        /// </summary>
        public bool UpdateLegendDescription(int channelIndex, string newDescription)
        {
            bool bResult = false;

            for(int i = 0; i < Controls.Count; i++)
            {
                LegendGroupItemCtrl item = Controls[i] as LegendGroupItemCtrl;
                if (item.ChannelIndex == channelIndex)
                {
                    item.Description = newDescription;
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        public void DecrementYAxisIndex()
        {
            m_YAxisIndex--;
        }
    }
}
