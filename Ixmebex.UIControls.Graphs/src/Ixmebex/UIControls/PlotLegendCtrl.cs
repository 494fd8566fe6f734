/*
 * Lays out one legend group per plot tile beside a stacked Iocomp plot, placing each group level
 * with its tile using the plot's y-axis docking percentages and tick font height. Items go to the
 * group whose tile index matches, and a group is created the first time its tile is used. Every
 * change in size or in the number of tiles triggers a new layout. Width requests from rows are
 * forwarded through LegendWidthRequest so the host can widen the panel, and the application colour
 * scheme is applied to the attached plot.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Iocomp.Instrumentation.Plotting;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
  public class PlotLegendCtrl : BaseUserControl
  {
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The plot whose axes drive the layout; layout does nothing while it is null.
    /// </summary>
    private Plot m_PlotCtrl = null;
    public Plot PlotCtrl
    {
      get { return m_PlotCtrl; }
      set { m_PlotCtrl = value; }
    }

		public PlotLegendCtrl() : base()
		{
			InitializeComponent();
			this.DoubleBuffered = true;
		}

    public delegate void LegendWidthHandler (int width);
    public event LegendWidthHandler LegendWidthRequest;

    protected override void OnResize (EventArgs e)
    {
      // Lays out the groups again before the base handler runs, so the groups follow the panel's
      // new size.
      ResizeLegendGroupControls ();
      base.OnResize (e);
    }

    private void LegendGroupCtrl_RequiredWidth (int width)
    {
      if (LegendWidthRequest != null)
        LegendWidthRequest(width);
    }

    /// <summary>
    /// Uses the first axis's tick font height f as a margin unit. Example with plot height 300 and
    /// f = 16: dataViewHeight = 300 - 32 - 6 = 262, and the stacked area used for tops is 262 - 16
    /// = 246. A tile's height runs from its top to the top of the tile at index - 1, less one f and
    /// twice the stacking-ends margin counted in f; tile 0 runs to the bottom of the view.
    /// </summary>
    private void GetYAxisDimensions (int yAxisIndex, out int y, out int height)
    {
      y = m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
      int dataViewHeight = m_PlotCtrl.Height - (y * 2) - 6;
      int actualDataViewHeight = dataViewHeight - y;

      int top = GetYAxisTop (yAxisIndex, actualDataViewHeight);

      if (yAxisIndex == 0)
        height = dataViewHeight - top;
      else
      {
        int topOfPreviousYAxis = GetYAxisTop (yAxisIndex - 1, actualDataViewHeight);
        height = topOfPreviousYAxis - top - m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
        height -= ((int)((m_PlotCtrl.YAxes[0].DockStackingEndsMargin * 100 / 100) * m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height)) * 2;
      }
      y = top;
    }

    /// <summary>
    /// The top is f plus the tile's DockPercentStart share of the stacked area, plus f - 3 when
    /// that share is above zero. Example: f = 16, DockPercentStart 0.5 and an area of 246 give 16 +
    /// 123 + 13 = 152.
    /// </summary>
    private int GetYAxisTop (int yAxisIndex, int dataViewHeight)
    {
      int top = m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
      top += (int)(m_PlotCtrl.YAxes[yAxisIndex].DockPercentStart * dataViewHeight);
      if (m_PlotCtrl.YAxes[yAxisIndex].DockPercentStart > 0)
        top += (m_PlotCtrl.YAxes[yAxisIndex].ScaleDisplay.TickMajor.Font.Height - 3);
      else
      {
        if (m_PlotCtrl.YAxes.Count == 1 || m_PlotCtrl.YAxes.Count % 2 == 0)
          top = m_PlotCtrl.YAxes[0].ScaleDisplay.TickMajor.Font.Height;
      }
      return top;
    }

    /// <summary>
    /// Returning null gives this remoting object an unlimited lease.
    /// </summary>
    public override object InitializeLifetimeService ()
    {
      return null;
    }

    protected override void SettingDayTimeColorsChanged()
    {
      // Base colours are applied first; then the plot, its legends and every x and y axis take the
      // current scheme's fore, back and grid colours.
      base.SettingDayTimeColorsChanged();

      //Plot
      m_PlotCtrl.BackColor = ApplicationColours.Scheme.MainBackColor;
      m_PlotCtrl.ForeColor = ApplicationColours.Scheme.ForeColor;
      m_PlotCtrl.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
      m_PlotCtrl.Border.Style = Iocomp.Types.BorderStyleControl.None;

      //Legends.
      for (int i = 0; i < m_PlotCtrl.Legends.Count; i++)
        m_PlotCtrl.Legends[i].ForeColor = ApplicationColours.Scheme.ForeColor;

      //X Axes
      for (int i = 0; i < m_PlotCtrl.XAxes.Count; i++)
      {
        m_PlotCtrl.XAxes[i].Color = ApplicationColours.Scheme.ForeColor;
        m_PlotCtrl.XAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
      }

      //Y Axes
      for (int i = 0; i < m_PlotCtrl.YAxes.Count; i++)
      {
        m_PlotCtrl.YAxes[i].Color = ApplicationColours.Scheme.ForeColor;
        m_PlotCtrl.YAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
      }

      Invalidate();
    }

    public void AddItem (int YAxisIndex, int channelIndex, string text, Color colour, Iocomp.Types.PlotMarkerStyle markerStyle)
    {
      // A channel on a tile that already has a group is added there. Otherwise a new group is
      // created for that tile, sized to the whole panel, and then positioned by the layout pass.
      foreach (LegendGroupCtrl ctrl in this.Controls)
        if (ctrl.YAxisIndex == YAxisIndex)
        {
          ctrl.AddLegendItem (channelIndex, text, colour, markerStyle);
          return;
        }

      LegendGroupCtrl newCtrl = new LegendGroupCtrl (YAxisIndex);
      newCtrl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      newCtrl.AddLegendItem (channelIndex, text, colour, markerStyle);
      newCtrl.Size = new Size (Width, Height);
      // Each group's width requests pass through this panel to LegendWidthRequest.
      newCtrl.RequiredWidth += new LegendGroupCtrl.RequiredWidthHandler (LegendGroupCtrl_RequiredWidth);
      Controls.Add (newCtrl);

      ResizeLegendGroupControls ();
    }

    public void RemoveLegendItem (int channelIndex)
    {
      // Every group is asked, because each one renumbers its own rows above the removed channel
      // even if it did not hold that channel.
      for (int i = 0; i < Controls.Count; i++)
        (Controls[i] as LegendGroupCtrl).RemoveItem (channelIndex);
    }

    public void UpdateLegendDescription (int channelIndex, string newDescription)
    {
      // Stops at the first group that found the channel, since a channel has only one row.
      for (int i = 0; i < Controls.Count; i++)
        if ((Controls[i] as LegendGroupCtrl).UpdateLegendDescription (channelIndex, newDescription))
          break;
    }

    public void YAxisRemoved (int yAxisIndex)
    {
      // Scanning from the end, the first group whose number equals yAxisIndex is removed first.
      // Then tile numbers above the removed one are lowered, and the rest are laid out again.
      for (int i = Controls.Count - 1; i >= 0; i--)
      {
        LegendGroupCtrl ctrl = (Controls[i] as LegendGroupCtrl);
        if (ctrl.YAxisIndex == yAxisIndex)
        {
          Controls.RemoveAt (i);
          ctrl.Dispose ();
          break;
        }
      }
      
      for (int i = 0; i < Controls.Count; i++)
      {
        LegendGroupCtrl ctrl = (Controls[i] as LegendGroupCtrl);
        if (ctrl.YAxisIndex > yAxisIndex)
          ctrl.DecrementYAxisIndex ();
      }

      ResizeLegendGroupControls ();
    }

    /// <summary>
    /// Each tile in the plot is associated with a LegendGroupCtrl (and therefore a
    /// YAxisIndex); this method positions each LegendGroupCtrl so that it sits in line
    /// with the associated plot tile. To do otherwise would mean that legend items would
    /// stay at the same position, even if other tiles in the plot were added/removed i.e.
    /// they would end up looking out of place.
    /// </summary>
    public void ResizeLegendGroupControls ()
    {
      // Does nothing until a plot is attached; a group with no matching axis keeps its last
      // position.
      if (m_PlotCtrl != null)
      {
        for (int i = 0; i < m_PlotCtrl.YAxes.Count; i++)
        {
          int top;
          int height;
          GetYAxisDimensions (i, out top, out height);
          //Find the legend group control for this Y axis
          for (int j = 0; j < Controls.Count; j++)
          {
            LegendGroupCtrl ctrl = (Controls[j] as LegendGroupCtrl);
            // Axis i is matched to group Count - 1 - i; with three axes, axis 0 positions group 2
            // and axis 2 positions group 0.
            if (ctrl.YAxisIndex == m_PlotCtrl.YAxes.Count - 1 - i) //The plot axis order is opposite to what you'd expect
            {
              ctrl.Location = new Point (0, top);
              ctrl.Height = height;
              break;
            }
          }
        }
      }
    }

    protected override void Dispose (bool disposing)
    {
      if (disposing && components != null)
        components.Dispose ();
      base.Dispose (disposing);
    }

    private void InitializeComponent ()
    {
      SuspendLayout ();
      AutoScaleDimensions = new SizeF (7F, 15F);
      AutoScaleMode = AutoScaleMode.Font;
      Font = new Font ("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      Name = "PlotLegendCtrl";
      Size = new Size (175, 173);
      ResumeLayout (false);
    }
	}
}
