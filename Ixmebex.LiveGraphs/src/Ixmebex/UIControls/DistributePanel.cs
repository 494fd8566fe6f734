/*
 * A flow panel that shares its length out evenly among its children: along a vertical flow each
 * child gets the full width and an equal part of the height, along a horizontal flow the full
 * height and an equal part of the width. The channel panel uses it to give each Y axis of the
 * active graph a button group of the same size, whatever the number of axes.
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class DistributePanel : FlowLayoutPanel
    {
        protected override void OnLayout(LayoutEventArgs levent)
        {
            int nCount = Controls.Count;
            if (nCount > 0)
            {
                bool bVertical = FlowDirection == FlowDirection.TopDown || FlowDirection == FlowDirection.BottomUp;
                int nLength = bVertical ? ClientSize.Height : ClientSize.Width;
                int nBreadth = bVertical ? ClientSize.Width : ClientSize.Height;
                int nShare = nLength / nCount;
                foreach (Control c in Controls)
                {
                    if (bVertical)
                    {
                        c.Width = nBreadth - c.Margin.Horizontal;
                        c.Height = nShare - c.Margin.Vertical;
                    }
                    else
                    {
                        c.Width = nShare - c.Margin.Horizontal;
                        c.Height = nBreadth - c.Margin.Vertical;
                    }
                }
            }
            base.OnLayout(levent);
        }
    }
}
