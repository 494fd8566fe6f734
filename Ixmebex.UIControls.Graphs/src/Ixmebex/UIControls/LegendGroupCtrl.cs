/*
 * Stacks one legend row per channel inside a scrollable panel that stands for one plot tile. Each
 * new row is added below the last child. When a row is removed, the rows after it move up and the
 * channel numbers above it are lowered, so the numbers stay dense. When a row reports that its
 * text needs more width than the panel gives, the panel widens that row and passes a larger width
 * up through its own RequiredWidth event.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public class LegendGroupCtrl : UserControl
  {
    private const int CHILD_X_OFFSET = 3;
    private const int ITEM_HEIGHT = 14;
    private const int VERTICAL_GAP_BETWEEN_CHILDREN = 6;
    /// <summary>
    /// Width kept free for the vertical scrollbar: rows are made this much narrower than the panel,
    /// and widths passed up include it.
    /// </summary>
    private const int SCROLLBAR_OFFSET = 15;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Index of the plot tile this group belongs to; the owner lowers it through
    /// DecrementYAxisIndex when an earlier tile is removed.
    /// </summary>
    private int m_YAxisIndex = (-1);
    /// <summary>
    /// This can change!!!
    /// </summary>
    public int YAxisIndex { get { return m_YAxisIndex; } }

    public delegate void RequiredWidthHandler (int width);
    public event RequiredWidthHandler RequiredWidth;

    public LegendGroupCtrl (int yAxisIndex)
    {
      InitializeComponent ();
      m_YAxisIndex = yAxisIndex;
      AutoScroll = true;
    }

    /// <summary>
    /// Always sets the row to the width it needs, but asks the owner to grow only when the row no
    /// longer fits. Example: a panel 175 wide leaves 160, so a row needing 200 is set to 200 and
    /// 215 is requested.
    /// </summary>
    private void newItem_RequiredWidth (object sender, int width)
    {
      (sender as LegendGroupItemCtrl).Width = width;
      if (width > Width - SCROLLBAR_OFFSET && RequiredWidth != null)
        RequiredWidth (width + SCROLLBAR_OFFSET);
    }

    /// <summary>
    /// Returning null gives this remoting object an unlimited lease.
    /// </summary>
    public override object InitializeLifetimeService ()
    {
      return null;
    }

    public void AddLegendItem (int channelIndex, string text, Color colour, Iocomp.Types.PlotMarkerStyle markerStyle)
    {
      int x = CHILD_X_OFFSET;
      int y = CHILD_X_OFFSET;

      // Each new row goes 6 pixels below the current last child, so rows stay in insertion order;
      // the first row sits at (3, 3) and the second at y = 3 + 14 + 6 = 23.
      if (Controls.Count > 0)
      {
        LegendGroupItemCtrl lastCtrl = (Controls[Controls.Count - 1] as LegendGroupItemCtrl);
        y = lastCtrl.Location.Y + lastCtrl.Height + VERTICAL_GAP_BETWEEN_CHILDREN;
      }

      LegendGroupItemCtrl newCtrl = new LegendGroupItemCtrl (channelIndex, text, colour, markerStyle);
      newCtrl.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
      newCtrl.Location = new Point (x, y);
      newCtrl.Size = new Size (Width - SCROLLBAR_OFFSET, ITEM_HEIGHT);
      newCtrl.RequiredWidth += new LegendGroupItemCtrl.ItemWidthHandler (newItem_RequiredWidth);
      Controls.Add (newCtrl);
    }

    public void RemoveItem (int channelIndex)
    {
      // Scans from the end and stops at the first match, so at most one row is removed; every row
      // after it moves up one slot of 14 + 6 = 20 pixels.
      for (int i = Controls.Count - 1; i >= 0; i--)
        if ((Controls[i] as LegendGroupItemCtrl).ChannelIndex == channelIndex) //we've found our item
        {
          Control removedCtrl = Controls[i];
          Controls.RemoveAt (i);
          removedCtrl.Dispose ();

          for (int j = i; j < Controls.Count; j++) //move the controls under this one up
          {
            Point loc = Controls[j].Location;
            loc.Y -= ITEM_HEIGHT + VERTICAL_GAP_BETWEEN_CHILDREN;
            Controls[j].Location = loc;
          }
          break;
        }

      //decrement the channel index of all controls who have a channelindex greater
      //than the one just removed
      for (int i = 0; i < Controls.Count; i++)
      {
        // Runs even when no row here matched, because the owner calls RemoveItem on every group
        // and channel numbers count across all groups.
        LegendGroupItemCtrl ctrl = (Controls[i] as LegendGroupItemCtrl);
        if (ctrl.ChannelIndex > channelIndex)
          ctrl.DecrementChannelIndex ();
      }
    }

    /// <summary>Returns true if channelIndex is found</summary>
    public bool UpdateLegendDescription (int channelIndex, string newDescription)
    {
      for (int i = 0; i < Controls.Count; i++)
      {
        LegendGroupItemCtrl ctrl = (Controls[i] as LegendGroupItemCtrl);
        if (ctrl.ChannelIndex == channelIndex)
        {
          ctrl.Description = newDescription;
          return true;
        }
      }
      return false;
    }

    public void DecrementYAxisIndex ()
    {
      m_YAxisIndex--;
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
      Name = "LegendGroupCtrl";
      Size = new Size (175, 173);
      ResumeLayout (false);
    }
  }
}
