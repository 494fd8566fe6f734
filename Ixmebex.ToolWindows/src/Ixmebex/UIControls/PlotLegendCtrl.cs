/*
 * Hosts one LegendGroupCtrl per Y axis of the assigned plot and keeps each group aligned with an
 * axis band. AddItem creates a group for an axis on its first item. ResizeLegendGroupControls
 * positions the groups from the plot's axis docking fractions and tick font height; it runs on
 * every resize and after groups are added or removed. Width requests from groups are passed
 * straight out through LegendWidthRequest. Layout does nothing until PlotCtrl is set, and
 * SettingDayTimeColorsChanged recolours that plot directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Iocomp.Instrumentation.Plotting;

namespace Ixmebex.UIControls
{
    public partial class PlotLegendCtrl : BaseUserControl
    {
        public delegate void LegendWidthHandler(int width);
        /// <summary>
        /// Raised with a group's requested width unchanged; the scrollbar margin is already
        /// included.
        /// </summary>
        public event LegendWidthHandler LegendWidthRequest;

        /// <summary>
        /// Plot whose Y axes drive group placement; while it is null, ResizeLegendGroupControls
        /// skips all layout.
        /// </summary>
        private Plot m_PlotCtrl;
        public Plot PlotCtrl
        {
            get
            {
                return m_PlotCtrl;
            }
            set
            {
                m_PlotCtrl = value;
            }
        }

        public PlotLegendCtrl()
        {
            InitializeComponent();
            DoubleBuffered = true;
        }

        protected override void OnResize(EventArgs e)
        {
            ResizeLegendGroupControls();
            base.OnResize(e);
        }

        private void LegendGroupCtrl_RequiredWidth(int width)
        {
            if (LegendWidthRequest != null)
            {
                LegendWidthRequest(width);
            }
        }

        /// <summary>
        /// Computes the pixel top and height of one axis band. Every axis except axis 0 ends at the
        /// top of the axis with the next lower index. From that gap it subtracts one tick font
        /// height and twice a margin derived from axis 0's stacking-ends margin. Example: a plot
        /// Height of 400 and a tick font height of 13 give nMaxHeight 400 - 26 - 6 = 368 and a data
        /// view of 355.
        /// </summary>
        private void GetYAxisDimensions(int yAxisIndex, out int y, out int height)
        {
            int nCharHeight = m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
            int nMaxHeight = m_PlotCtrl.Height - (nCharHeight * 2) - 6;
            int nDataViewHeight = nMaxHeight - nCharHeight;
            y = GetYAxisTop(yAxisIndex, nDataViewHeight);
            // Axis 0 extends down to the bottom of the usable area.
            if (yAxisIndex == 0)
            {
                height = nMaxHeight - y;
            }
            else
            {
                int nNextY = GetYAxisTop(yAxisIndex - 1, nDataViewHeight);
                height = nNextY - y - m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
                height -= (int)(m_PlotCtrl.YAxes[0].DockStackingEndsMargin * 100 / 100 * m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height) * 2;
            }
        }

        /// <summary>
        /// The top is the tick font height plus the axis's start fraction of the data view. An axis
        /// that starts partway down also gets its own tick font height minus 3; one starting at 0
        /// ends at the tick font height. Example: start 0.5, data view 355 and font height 13 give
        /// 13 + 177 = 190, then 190 + 10 = 200.
        /// </summary>
        private int GetYAxisTop(int yAxisIndex, int dataViewHeight)
        {
            int nCharHeight = m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
            int nTop = (int)(nCharHeight + (m_PlotCtrl.YAxes[yAxisIndex].DockPercentStart * dataViewHeight));
            if (m_PlotCtrl.YAxes[yAxisIndex].DockPercentStart > 0)
            {
                nTop += m_PlotCtrl.YAxes[yAxisIndex].ScaleDisplay.TickMajor.Font.Height - 3;
            }
            else if (m_PlotCtrl.YAxes.Count == 1 || m_PlotCtrl.YAxes.Count % 2 == 0)
            {
                nTop = nCharHeight;
            }

            return nTop;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Applies the current colour scheme to the plot itself: background, text and default grid
        /// colours, no border, legend text, and each axis line and its grid lines.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            m_PlotCtrl.BackColor = Colours.ApplicationColours.Scheme.MainBackColor;
            m_PlotCtrl.ForeColor = Colours.ApplicationColours.Scheme.ForeColor;
            m_PlotCtrl.DefaultGridLineColor = Colours.ApplicationColours.Scheme.GridColor;
            m_PlotCtrl.Border.Style = Iocomp.Types.BorderStyleControl.None;
            for (int i = 0; i < m_PlotCtrl.Legends.Count; i++)
            {
                m_PlotCtrl.Legends[i].ForeColor = Colours.ApplicationColours.Scheme.ForeColor;
            }

            for (int i = 0; i < m_PlotCtrl.XAxes.Count; i++)
            {
                m_PlotCtrl.XAxes[i].Color = Colours.ApplicationColours.Scheme.ForeColor;
                m_PlotCtrl.XAxes[i].GridLines.Color = Colours.ApplicationColours.Scheme.GridColor;
            }

            for (int i = 0; i < m_PlotCtrl.YAxes.Count; i++)
            {
                m_PlotCtrl.YAxes[i].Color = Colours.ApplicationColours.Scheme.ForeColor;
                m_PlotCtrl.YAxes[i].GridLines.Color = Colours.ApplicationColours.Scheme.GridColor;
            }

            Invalidate();

        }

        public void AddItem(int YAxisIndex, int channelIndex, string text, Color colour, Iocomp.Types.PlotMarkerStyle markerStyle)
        {
            // Assumes every child is a LegendGroupCtrl. An existing group for the axis simply
            // takes the item, and only a new group triggers a relayout.
            foreach (LegendGroupCtrl group in Controls)
            {
                if (group.YAxisIndex == YAxisIndex)
                {
                    group.AddLegendItem(channelIndex, text, colour, markerStyle);
                    return;
                }
            }

            LegendGroupCtrl newGroup = new LegendGroupCtrl(YAxisIndex);
            newGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            newGroup.AddLegendItem(channelIndex, text, colour, markerStyle);
            // Starts at full size; ResizeLegendGroupControls then sets its top and height from the
            // axis band once a plot is assigned.
            newGroup.Size = new Size(Width, Height);

            newGroup.RequiredWidth += new LegendGroupCtrl.RequiredWidthHandler(LegendGroupCtrl_RequiredWidth);
            Controls.Add(newGroup);

            ResizeLegendGroupControls();
        }

        /// <summary>
        /// Every group receives the call, so channel indices above the removed one are lowered in
        /// all groups, not only the group that held it.
        /// </summary>
        public void RemoveLegendItem(int channelIndex)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                (Controls[i] as LegendGroupCtrl).RemoveItem(channelIndex);
            }
        }

        /// <summary>
        /// Stops at the first group that reports a match.
        /// </summary>
        public void UpdateLegendDescription(int channelIndex, string newDescription)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                if ((Controls[i] as LegendGroupCtrl).UpdateLegendDescription(channelIndex, newDescription))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// First deletes one group whose index equals yAxisIndex, searching from the last child. It
        /// then lowers the index of every group above the removed axis and relays out the rest.
        /// </summary>
        public void YAxisRemoved(int yAxisIndex)
        {
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                LegendGroupCtrl p_Ctrl = Controls[i] as LegendGroupCtrl;
                if (p_Ctrl.YAxisIndex == yAxisIndex)
                {
                    Controls.RemoveAt(i);
                    p_Ctrl.Dispose();
                    break;
                }
            }

            for (int i = 0; i < Controls.Count; i++)
            {
                LegendGroupCtrl ctrl = Controls[i] as LegendGroupCtrl;

                if (ctrl.YAxisIndex > yAxisIndex)
                {
                    ctrl.DecrementYAxisIndex();
                }
            }

            ResizeLegendGroupControls();
        }

        /// <summary>
        /// Axis i's band goes to the group whose index is Count - 1 - i, so with three axes the
        /// band computed for axis 0 goes to group 2 and axis 2's band goes to group 0. A group with
        /// no matching index keeps its current place.
        /// </summary>
        public void ResizeLegendGroupControls()
        {
            if (m_PlotCtrl != null)
            {
                for (int i = 0; i < m_PlotCtrl.YAxes.Count; i++)
                {
                    int y; int height;
                    GetYAxisDimensions(i, out y, out height);

                    for (int j = 0; j < Controls.Count; j++)
                    {
                        LegendGroupCtrl p_Ctrl = Controls[j] as LegendGroupCtrl;
                        if (p_Ctrl.YAxisIndex == m_PlotCtrl.YAxes.Count - 1 - i)
                        {
                            p_Ctrl.Location = new Point(0, y);
                            p_Ctrl.Height = height;
                            break;
                        }
                    }
                }
            }
        }
    }
}
