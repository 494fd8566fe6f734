/*
 * Draws one row's text onto its own drawing visual, coloured by event type and faded by the row's
 * opacity. Row.Update calls Update, which rebuilds the whole drawing from the row's current state
 * and Bounds and from colour and layout values read from WpfMiniViewer. Highlighted rows also get
 * a bevelled frame and a bracket that reaches toward the bottom of the element. Text is measured
 * with WPF FormattedText and scaled to screen pixels through System.Drawing before it is placed.
 */
using System;
using System.Reflection;
using System.Resources;
using System.IO;
using System.Windows;
using System.Windows.Media;

using Ixmebex.Helpers;

using System.Windows.Threading;

namespace Ixmebex.WpfControls
{
    //==================================================
    // Class RowVisual
    // Simply displays one row of the MiniViewerElement
    //==================================================
    public class RowVisual : DrawingVisual, IVisual
    {
        /// <summary>
        /// The row this visual draws; it is read on every redraw, and the visual keeps no drawing
        /// state of its own.
        /// </summary>
        private Row         Row { get; set; }
        private long        m_nAnimationIndex = 0;
        private MiniViewerElement m_MiniViewerElement = null;
        static string       s_ModuleName = null;
        static string       s_ImageURIbase = null;
        static Typeface     s_RowTypeFace = null;
        public long AnimationIndex { get { return m_nAnimationIndex; } set { m_nAnimationIndex = value; } }
        
        /// <summary>
        /// Runs once per process. The module name comes from the executing assembly's file name and
        /// forms a WPF pack URI base for images in that assembly, and all rows share the one
        /// typeface.
        /// </summary>
        static RowVisual()
        {
            s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            s_ImageURIbase = @"pack://application:,,,/" + s_ModuleName + ";component/Images/";
            s_RowTypeFace = new Typeface("Segoe UI");
        }
        public RowVisual(Row row, MiniViewerElement element)
        {
            m_MiniViewerElement = element;
            Row = row;
        }

        /// <summary>
        /// Alarm and Warning get their own colours; Information, None and any other value use the
        /// normal colour, so the starting black is always replaced.
        /// </summary>
        public static System.Windows.Media.Color GetTextColorForEventType(EventType eventType)
        {
            System.Windows.Media.Color c = System.Windows.Media.Colors.Black;
            switch (eventType)
            {
                case EventType.Alarm:
                    c = WpfMiniViewer.AlarmTextColor;
                    break;
                case EventType.Warning:
                    c = WpfMiniViewer.WarningTextColor;
                    break;
                case EventType.Information:
                default:
                    c = WpfMiniViewer.NormalTextColor;
                    break;
            }
            return c;
        }

        public void Update()
        {
            DrawingContext dc = null;
            try
            {
                // Open the Visual for drawing.  Note that use of WPF drawing in drawing visuals as below uses less
                // memory during runtime (check WPF visualiser) than using bitmap manipulation approaches with LockBits and no repaints
                dc = this.RenderOpen();
                byte nOpacity = Row.Opacity;
                System.Windows.Media.Color tc = GetTextColorForEventType(Row.EventType);
                // Throb takes precedence over highlight: a throbbing row keeps its event colour at
                // WpfMiniViewer.ThrobOpacity even when highlighted. Otherwise a highlighted row,
                // or one flagged for command interaction, is drawn in the highlight colour at full
                // opacity, ignoring fading.
                if (Row.Throb)
                {
                    nOpacity = WpfMiniViewer.ThrobOpacity; // Throbbing rows simply use a fixed opacity
                }
                else if (Row.Highlight || Row.UsedForCommandInteraction)
                {
                    tc = WpfMiniViewer.HighlightTextColor;
                    nOpacity = 0xFF;
                }
                // Opacity goes into the alpha channel of a new brush on every redraw, so fading
                // needs no stored brush.
                SolidColorBrush textBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                                                                                            nOpacity,
                                                                                            tc.R,
                                                                                            tc.G,
                                                                                            tc.B));
                Pen linePen = new Pen(new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                                                                                            nOpacity,
                                                                                            WpfMiniViewer.LineColor.R,
                                                                                            WpfMiniViewer.LineColor.G,
                                                                                            WpfMiniViewer.LineColor.B)),
                                                                                        1);
                // Border lines ignore the row's opacity.
                Pen borderPen = new Pen(new SolidColorBrush(WpfMiniViewer.BorderColor), 1);

                int nIndent = WpfMiniViewer.Indent;
                // Text is 14 units high and uses the current monitor's pixels per dip, so glyphs
                // render for that DPI.
                FormattedText frmText = new FormattedText(
                                            Row.TextWithRepeatCount,
                                            System.Globalization.CultureInfo.CurrentCulture,
                                            System.Windows.FlowDirection.LeftToRight,
                                            s_RowTypeFace,
                                            14,
                                            textBrush, 
                                            VisualTreeHelper.GetDpi(this).PixelsPerDip);

                // Example: text 100.4 by 18.6 units stays 100 by 18 at 96 DPI and becomes 125 by
                // 23 at 120 DPI.
                Size textSizePixels = ConvertDIUToPixels(new Size(frmText.Width, frmText.Height));

                // Centres the text vertically in the row, then lifts it by 1. For row top 22,
                // height 20 and text height 18, y = 22 + 1 - 1 = 22.
                Point ptText = new Point(nIndent, Row.Bounds.Top + (Row.Bounds.Height - textSizePixels.Height) / 2 - 1);

                // The frame depends on Row.Highlight alone, so a row that is both highlighted and
                // throbbing still gets it.
                if (Row.Highlight)
                {
                    // Y1 is the text's vertical middle and Y2 sits 54 units above the element's
                    // bottom, so the bracket grows longer the higher the row is.
                    double Y1 = ptText.Y +  1 + (float)textSizePixels.Height / 2;
                    double Y2 = m_MiniViewerElement.Bounds.Bottom - 54;
                    dc.DrawLine(borderPen, new Point(nIndent - 9, Y1), new Point(nIndent - 9, Y2));
                    dc.DrawLine(borderPen, new Point(nIndent - 9, Y1), new Point(nIndent - 2, Y1));
                    dc.DrawLine(borderPen, new Point(nIndent - 9, Y2), new Point(nIndent + 4, Y2));

                    // The frame starts 3 units left of the indent, sits 1 unit inside the row's
                    // top and bottom, and is 9 units wider than the text.
                    Rect rc = Row.Bounds;
                    rc.X = WpfMiniViewer.Indent - 3;
                    rc.Y += 1;
                    rc.Height -= 2;
                    rc.Width = textSizePixels.Width + 9;
                    DrawBevelledRectangle(dc, borderPen, rc, 2);
                }
                dc.DrawText(frmText, ptText);
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
            finally
            {
                try
                {
                    if (dc != null)
                        dc.Close();
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Draws an outline whose corners are cut diagonally by radius. Coordinates are rounded and
        /// shifted by 0.5 so the one-unit lines fall on pixel centres and, with aliased edges,
        /// cover exactly one pixel row; for example, X 36.7 becomes 37.5.
        /// </summary>
        private void DrawBevelledRectangle(System.Windows.Media.DrawingContext drawingContext, System.Windows.Media.Pen pen, System.Windows.Rect rc, double radius)
        {
            try
            {
                double x = (int)Math.Round(rc.X) + 0.5;
                double y = (int)Math.Round(rc.Y) + 0.5;
                double cx = (int)Math.Round(rc.Width);
                double cy = (int)Math.Round(rc.Height);

                Point ptTL = new Point(x + radius, y);
                Point ptTR = new Point(x + cx - radius, y);
                Point ptRT = new Point(x + cx, y + radius);
                // The right edge runs 1 unit below the point where the bottom-right diagonal
                // starts.
                Point ptRB = new Point(x + cx, y + cy - radius + 1);
                Point ptRBCorner = new Point(x + cx, y + cy - radius);
                Point ptBR = new Point(x + cx - radius, y + cy);
                Point ptBL = new Point(x + radius, y + cy);
                Point ptLB = new Point(x + 0, y + cy - radius);
                Point ptLT = new Point(x, y + radius);

                drawingContext.DrawLine(pen, ptTL, ptTR);
                drawingContext.DrawLine(pen, ptTR, ptRT);
                drawingContext.DrawLine(pen, ptRT, ptRB);
                drawingContext.DrawLine(pen, ptRBCorner, ptBR);
                drawingContext.DrawLine(pen, ptBR, ptBL);
                drawingContext.DrawLine(pen, ptBL, ptLB);
                drawingContext.DrawLine(pen, ptLB, ptLT);
                drawingContext.DrawLine(pen, ptLT, ptTL);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Graphics.FromHwnd with a zero handle reads the screen's DPI. The size is scaled by DPI
        /// over 96 and truncated to whole pixels, and the Graphics object is disposed afterwards.
        /// </summary>
        private Size ConvertDIUToPixels(Size diu)
        {
            Size pixelRetval = new Size(0, 0);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                pixelRetval.Width = (int)((diu.Width * (float)g.DpiX) / 96d);
                pixelRetval.Height = (int)((diu.Height * (float)g.DpiY) / 96d);
            }
            return pixelRetval;
        }
    }
}
