/*
 * Draws one legend row: a filled marker in the channel's colour, square with the row height,
 * followed by the channel text. On its first paint after the text is set, it measures the text and
 * raises RequiredWidth once with the total width it needs, so the parent group can widen it.
 * Setting Description clears that flag, so the next paint reports the width again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public class LegendGroupItemCtrl : UserControl
  {
    /// <summary>
    /// Position of the channel among all legend rows; the parent group lowers it after an earlier
    /// channel is removed.
    /// </summary>
    private int m_ChannelIndex = (-1);

    private string m_Text;
    private Color m_Colour;
    private Iocomp.Types.PlotMarkerStyle m_MarkerStyle;
    /// <summary>
    /// Set once RequiredWidth has been raised for the current text, so the width is reported once
    /// per text rather than on every paint.
    /// </summary>
    private bool m_FiredWidthRequirement;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// This can change after instantiation
    /// </summary>
    public int ChannelIndex { get { return m_ChannelIndex; } }

    public delegate void ItemWidthHandler (object sender, int width);
    public event ItemWidthHandler RequiredWidth;

    public string Description
    {
      get { return m_Text; }
      set
      {
        m_Text = value;
        // Cleared so that the repaint requested here measures the new text and reports its width.
        m_FiredWidthRequirement = false;
        Invalidate ();
      }
    }

    public LegendGroupItemCtrl (int channelIndex, string text, Color colour, Iocomp.Types.PlotMarkerStyle markerStyle)
    {
      InitializeComponent ();
      m_ChannelIndex = channelIndex;
      m_Text = text;
      m_Colour = colour;
      m_MarkerStyle = markerStyle;
      // Double buffering avoids flicker when the row repaints.
      DoubleBuffered = true;
    }

    /// <summary>
    /// Fills a shape inside rect using integer midpoints; for a 14 by 14 rect the diamond's points
    /// are (7,0), (0,7), (7,14) and (14,7). Any style not tested here draws no marker, leaving only
    /// the text.
    /// </summary>
    private void DrawMarker(Graphics g, Rectangle rect)
    {
      using (SolidBrush brush = new SolidBrush (m_Colour))
      {
        if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.Square)
          g.FillRectangle (brush, rect);
        else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.Diamond)
        {
          Point[] points = new Point[] { new Point (rect.X + rect.Width / 2, rect.Y),
                                         new Point (rect.X, rect.Y + rect.Height / 2),
                                         new Point (rect.X + rect.Width / 2, rect.Y + rect.Height),
                                         new Point (rect.X + rect.Width, rect.Y + rect.Height / 2) };
          g.FillPolygon (brush, points);
        }
        else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleUp)
        {
          Point[] points = new Point[] { new Point (rect.X + rect.Width / 2, rect.Y),
                                         new Point (rect.X, rect.Y + rect.Height),
                                         new Point (rect.X + rect.Width, rect.Y + rect.Height) };
          g.FillPolygon (brush, points);
        }
        else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleDown)
        {
          Point[] points = new Point[] { new Point (rect.X, rect.Y),
                                         new Point (rect.X + rect.Width, rect.Y),
                                         new Point (rect.X + rect.Width / 2, rect.Y + rect.Height) };
          g.FillPolygon (brush, points);
        }
        else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleLeft)
        {
          Point[] points = new Point[] { new Point (rect.X, rect.Y),
                                         new Point (rect.X, rect.Y + rect.Height),
                                         new Point (rect.X + rect.Width, rect.Y + rect.Height / 2) };
          g.FillPolygon (brush, points);
        }
        else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.TriangleRight)
        {
          Point[] points = new Point[] { new Point (rect.X + rect.Width, rect.Y),
                                         new Point (rect.X + rect.Width, rect.Y + rect.Height),
                                         new Point (rect.X, rect.Y + rect.Height / 2) };
          g.FillPolygon (brush, points);
        }
        else if (m_MarkerStyle == Iocomp.Types.PlotMarkerStyle.Circle)
          g.FillEllipse (brush, rect);
      }
    }

    /// <summary>
    /// Returning null gives this remoting object an unlimited lease.
    /// </summary>
    public override object InitializeLifetimeService ()
    {
      return null;
    }

    public void DecrementChannelIndex ()
    {
      m_ChannelIndex--;
    }

    protected override void OnPaint (PaintEventArgs e)
    {
      // The marker is a square whose side equals the row height, so with the 14 pixel rows set by
      // the group it covers (0,0) to (14,14).
      Rectangle markerRect = new Rectangle (0, 0, Height, Height);
      DrawMarker (e.Graphics, markerRect);

      // The text starts 5 pixels right of the marker and is centred on it vertically: with a 14
      // pixel marker and text 12 pixels high, its top is at (14 - 12) / 2 = 1.
      SizeF size = e.Graphics.MeasureString (m_Text, Font);
      using (SolidBrush bkBrush = new SolidBrush(Color.SteelBlue))
        e.Graphics.DrawString (m_Text, Font, bkBrush, (float)(markerRect.X + markerRect.Width + 5), (float)(markerRect.Height - size.Height) / (float)2);

      // The width needed is marker, plus gap, plus measured text, for example 14 + 5 + 120 = 139;
      // the flag is then set, so later paints skip the report until Description changes.
      if (!m_FiredWidthRequirement && RequiredWidth != null)
      {
        int width = markerRect.Width + 5 + (int)size.Width;
        RequiredWidth (this, width);
        m_FiredWidthRequirement = true;
      }

      // base.OnPaint runs last, so any Paint handlers draw over the marker and text.
      base.OnPaint (e);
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
      Name = "LegendGroupItemCtrl";
      Size = new Size (175, 173);
      ResumeLayout (false);
    }
  }
}
