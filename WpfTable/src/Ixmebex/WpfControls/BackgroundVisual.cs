/*
 * Paints the table's background as one black rectangle that fills the bounds of the shared
 * GridState, clipped to those same bounds, and repaints it only when Update is called.
 */
using System;
using System.Windows.Media;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
  public class BackgroundVisual : DrawingVisual, IVisual
  {
    private GridState m_GridState;

    public BackgroundVisual(GridState gridState)
    {
      m_GridState = gridState;
      // Draws at construction, so the visual has content as soon as it exists unless visual
      // updates are suspended.
      this.Update();
    }

    public void ShowNextAnimationFrame()
    {
    }

    /*
     * This method resets the animation. We aren’t using
     * an animation here, so we don’t need to reset anything. 
     */
    public void ResetAnimation()
    {
    }


    /**
     * This method does the bulk of the rendering.. 
     */
    public void Update()
    {
      if (WpfTable.SuspendVisualUpdates)
        return;

      DrawingContext drawingContext = null;
      try
      {
        drawingContext = this.RenderOpen();

        var rect = new System.Windows.Media.RectangleGeometry(m_GridState.Bounds);
        rect.Freeze();
        drawingContext.PushClip(rect);

        drawingContext.DrawRectangle(System.Windows.Media.Brushes.Black, null, m_GridState.Bounds);
      }
      catch (Exception exc)
      {
        WindowsEvent.Log(exc);
      }
      finally
      {
        // Pop undoes the PushClip. Close commits the drawing, which replaces whatever the visual
        // showed before.
        if (drawingContext != null)
        {
          drawingContext.Pop();
          drawingContext.Close();
        }
      }
    }
  }


}
