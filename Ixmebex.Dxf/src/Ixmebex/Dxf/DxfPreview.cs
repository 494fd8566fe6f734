/*
 * Windows Forms control that parses drawing text into a Dxf shape and paints it scaled to fit
 * inside a 5 pixel margin. LoadShapeFromString decodes the text, takes the size from the extent
 * and picks one pixels-per-unit factor for both axes, then forces a repaint. OnPaint places the
 * shape's minimum corner at the margin and calls Render, recording whether drawing threw. The
 * loader returns that paint flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ixmebex.Dxf
{
  // define the user control of the dxf preview

  #region DxfPreview

  public class DxfPreview : UserControl
  {
  #region Fields and Enums.

  private SizeF m_SizeMetres = new SizeF(1, 1);
  private float m_PixelsPerMetre = 1.0f;
  private Dxf m_DxfShape = null;
  /// <summary>
  /// Set by OnPaint and read back as the return value of LoadShapeFromString.
  /// </summary>
  private bool m_bDxfShapeRenderSuccess = false;

  #endregion // Fields and Enums.

    #region Constructor

    public DxfPreview()
    {
      InitializeComponent();
    }

    #endregion // Constructor

  #region Methods.

    public bool LoadShapeFromString(string dxfShapeString)
    {
    try
    {
    m_DxfShape = new Dxf();
   
    m_DxfShape.DecodeString(dxfShapeString);

      m_DxfShape.Color = this.ForeColor;

      m_SizeMetres = new SizeF((float)m_DxfShape.Extent.Width, (float)m_DxfShape.Extent.Height);

      // Subtracting 10 leaves 5 pixels on each side, matching the 5 in OnPaint's origin. The
      // designer size of 230 by 212 gives a 220 by 202 canvas.
      SizeF clientAreaCanvasSize = new SizeF(this.ClientSize.Width - 10, this.ClientSize.Height - 10);

      float pixelsPerMetreX = clientAreaCanvasSize.Width / m_SizeMetres.Width;
      float pixelsPerMetreY = clientAreaCanvasSize.Height / m_SizeMetres.Height;

       // Taking the smaller ratio fits both axes without distortion: a shape 11 by 4 on that
       // canvas gives 20 and 50.5, so 20 is used. A zero width or height gives an infinite float
       // ratio, leaving the other axis to decide.
       m_PixelsPerMetre = pixelsPerMetreX < pixelsPerMetreY ? pixelsPerMetreX : pixelsPerMetreY;

      Invalidate();
      Refresh();
    }
    // if there should be a problem rendering the DXF file, empty it  
    catch
    {
      // Any failure while decoding or sizing drops the shape and restores the field defaults. The
      // flag is cleared here, so the value returned reports the failed load.
      m_bDxfShapeRenderSuccess = false;
      m_DxfShape = null;
      m_SizeMetres = new SizeF(1.0f, 1.0f);        // constructor default
      m_PixelsPerMetre = 1.0f;                     // constructor default
    }

    return m_bDxfShapeRenderSuccess;  // Returns the success status of DxfShape.Render()
    }

    public void Clear()
    {
      if (m_DxfShape != null)
      {
        m_DxfShape.Clear();
        Invalidate();
        Refresh();
      }
    }

    #region Overrides

    protected override void OnPaint(PaintEventArgs e)
    {
      try
      {
        // Set flag to true and change to false if there is a problem drawing the DXF shape
        m_bDxfShapeRenderSuccess = true;

        if (m_DxfShape != null)
        {
          if (m_DxfShape.Extent != null)
          {
            // X subtracts MinX so the leftmost point lands at pixel 5: MinX -2 at 20 pixels per
            // unit gives 45. Y adds MinY, the opposite sign.
            PointF origin = new PointF(5 - (float)(m_DxfShape.Extent.MinX * m_PixelsPerMetre), 5 + (float)(m_DxfShape.Extent.MinY * m_PixelsPerMetre));

            m_DxfShape.Render(e.Graphics, m_PixelsPerMetre, m_SizeMetres, origin);
          }
        }
      }

      // in case there should be any error drawing the DXF shape, caused by a faulty dxf file
      catch (Exception)
      { 
        // Errors are caught here, so a bad drawing leaves the control blank and only this flag
        // records the failure.
        m_bDxfShapeRenderSuccess = false; 
      }
    }

    #endregion // Overrides


    #endregion // Methods.

    #region Automatically Generated Code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // DxfPreview
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Black;
      this.ForeColor = System.Drawing.Color.LimeGreen;
      this.Name = "DxfPreview";
      this.Size = new System.Drawing.Size(230, 212);
      this.ResumeLayout(false);

    }
    #endregion
    #endregion
  }

  #endregion // DxfPreview


}
