/*
 * Draws the table's grid lines and outer frame from the shared GridState. These are each header
 * cell's bottom and right edges, drawn according to that cell's style, horizontal separators
 * between data rows, vertical column lines below the header that follow the last header row's
 * widths, and a rectangle around the whole table. Every coordinate comes from the single row
 * height and the cumulative cell widths, so Update must run again whenever rows, headers or bounds
 * change. Exceptions are logged and not rethrown, and the context is always closed.
 */
using System;
using System.Windows.Media;
using Ixmebex.Helpers;
using Ixmebex;
using Point = System.Windows.Point;

namespace Ixmebex.WpfControls
{
  public class FrameVisual : DrawingVisual, IVisual
  {
    private GridState m_GridState;

    public FrameVisual(GridState gridState)
    {
      m_GridState = gridState;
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

        double penThickness = 1.0;
        double penThicknessSmall = 1.0;
        
        Color tableFrameColour = System.Windows.Media.Colors.SteelBlue;

        // Both pens share one colour and differ only in alpha: 150 for the frame and solid edges,
        // 50 for dashed edges and data lines. Dashed edges are therefore a fainter solid line, not
        // a dash pattern.
        Pen framePen = new System.Windows.Media.Pen(new SolidColorBrush(
          System.Windows.Media.Color.FromArgb(150, tableFrameColour.R, tableFrameColour.G, tableFrameColour.B))
          , penThickness);

        Pen framePenSmall = new System.Windows.Media.Pen(new SolidColorBrush(
          System.Windows.Media.Color.FromArgb(50, tableFrameColour.R, tableFrameColour.G, tableFrameColour.B))
          , penThicknessSmall);

        int rowHeight = m_GridState.HeaderDefinition.RowHeight;
        int numHeaderRows = m_GridState.HeaderRows.Count;
        int numDataRows = m_GridState.DataRows.Count;

        // Draw all sides of all header cells
        double penZOffsetY = 0.5;
        double penZOffsetX = 0.5;
        double penZTextOffsetY = 0.5;
        double penZTextOffsetX = 0.5;
        
        for (int rowCounter = 0; rowCounter<numHeaderRows; rowCounter++)
        {
          HeaderRowDefinition rowDefinition = m_GridState.HeaderDefinition.HeaderRowDefinitions[rowCounter];

          // Header row r spans y from r × rowHeight to (r + 1) × rowHeight. With a height of 20,
          // row 1 spans 20 to 40, and its bottom edge is drawn at 40.5.
          int yStart = rowCounter * rowHeight;
          int yEnd = yStart + rowHeight;
          int xCounter = 0;

          for (int cellCounter = 0; cellCounter<rowDefinition.HeaderCellDefinitions.Count; cellCounter++)
          {
            HeaderCellDefinition cellDefinition = rowDefinition.HeaderCellDefinitions[cellCounter];
            int xStart = xCounter; // left hand edge of cell along row
            // Cells are laid out left to right by their widths. Widths of 40 and 60 give cells
            // from 0 to 40 and from 40 to 100.
            int xEnd = xStart + cellDefinition.Width; // right hand edge of cell along row

            // Draw the bottom of the cell

            // Work out the line end points based on the cell style
            Point point1 = new Point(xStart + penZOffsetX, yEnd + penZOffsetY);
            Point point2 = new Point(xEnd + penZOffsetX, yEnd + penZOffsetY);

            // Solid edges use the frame pen, dashed edges the lighter pen
            if (cellDefinition.Bottom == Style.Solid)
              drawingContext.DrawLine(framePen, point1, point2);
            else if (cellDefinition.Bottom == Style.Dashed)
              drawingContext.DrawLine(framePenSmall, point1, point2);

            // Draw the right hand border
            if (cellCounter < rowDefinition.HeaderCellDefinitions.Count-1)
            {
              Point point3 = new Point(xEnd + penZOffsetX, yStart + penZOffsetY);

              if (cellDefinition.Right == Style.Solid)
                drawingContext.DrawLine(framePen, new Point(point2.X, point2.Y+1.0), point3);
              else if (cellDefinition.Right == Style.Dashed)
                drawingContext.DrawLine(framePenSmall, new Point(point2.X, point2.Y+1.0), point3);
            }

            // Move the x counter along to the next column
            xCounter = xEnd;
          }
        }

        // Draw horizontal lines for each data row (not really cells - because you may have selected the select all there is multiple cells (one for each positional data item), but they are actually one row
        for (int row = 0; row < numDataRows-1 ; row++)
        {
          // Set the vertical level
          double y = ((row + numHeaderRows + 1.0) * rowHeight) + penZOffsetY;
          
          drawingContext.DrawLine(framePenSmall,
            new Point(penZTextOffsetX, y),
            new Point(m_GridState.Bounds.Width + penZTextOffsetX, y));
        }

        // Draw column markers for last header row on to end of data

        // Get all cells in last row and run through them - use the width to draw vertical lines after each one (ignore last one of course)
        HeaderRowDefinition lastRowDefinition = m_GridState.HeaderDefinition.HeaderRowDefinitions[numHeaderRows-1];
        int cellPosition = 0;

        // With no data rows there is nothing below the header, so no column lines are drawn.
        if (numDataRows > 0)
        {
          // Stops one short of the last cell, because the frame's right side already marks the
          // table's right edge.
          for (int cellCounter = 0; cellCounter < lastRowDefinition.HeaderCellDefinitions.Count - 1; cellCounter++)
          {
            HeaderCellDefinition cellDefinition = lastRowDefinition.HeaderCellDefinitions[cellCounter];
            int xEnd = cellPosition + cellDefinition.Width; // right hand edge of cell along row


            // Draw a line from end of this cell (just below header area!)
            drawingContext.DrawLine(framePenSmall,
               new Point(xEnd + penZTextOffsetX, (numHeaderRows * rowHeight) + penZOffsetY),
               new Point(xEnd + penZTextOffsetX, m_GridState.Bounds.Height + penZOffsetY));

            cellPosition = xEnd;
          }
        }
        
        // Draw encompassing rectangle around entire table
        Point topLeft = new Point(0.0 + penZOffsetX, 0.0 + penZOffsetY);
        // The far edges use Width − 1 and Height − 1, so the frame stays inside the clip. A width
        // of 100 puts the right side at 99.5.
        Point topRight = new Point((m_GridState.Bounds.Width-1) + penZOffsetX, 0.0 + penZOffsetY);
        Point bottomLeft = new Point(0.0 + penZOffsetX, (m_GridState.Bounds.Height-1) + penZOffsetY);
        Point bottomRight = new Point((m_GridState.Bounds.Width-1) + penZOffsetX, (m_GridState.Bounds.Height-1) + penZOffsetY);
        
        drawingContext.DrawLine(framePen, topLeft, topRight);
        drawingContext.DrawLine(framePen, bottomLeft, bottomRight);
        drawingContext.DrawLine(framePen, topLeft, bottomLeft);
        drawingContext.DrawLine(framePen, topRight, bottomRight);
      }
      catch (Exception exc)
      {
        WindowsEvent.Log(exc);
      }
      finally
      {
        if (drawingContext != null)
        {
          drawingContext.Pop();
          drawingContext.Close();
        }
      }
    }
  }


}
