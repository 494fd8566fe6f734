/*
 * Draws the fixed chart backdrop: a black panel, a crosshair through the chart centre and, when
 * ShowDimensions is set, the dashed ring of BoresightRadiusMetres with a dimension line and a
 * radius label in display units. It implements IVisual so MiniChartElement redraws it along with
 * the other visuals. It is never moveable or hovered, reports UID 0 and always sits at the chart
 * centre. Its extent in metres is the ring's square, which lets ZoomToFit size the view around the
 * ring.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Ixmebex.UIControls;

using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    public class BackgroundVisual : DrawingVisual, IVisual
    {
        /// <summary>
        /// One typeface shared by all instances for the radius label.
        /// </summary>
        static Typeface s_ChartTypeFace = new Typeface("Segoe UI");
        MiniChartElement m_MiniChartElement;

        public BackgroundVisual(MiniChartElement element)
        {
            m_MiniChartElement = element;
        }

        public long UID
        {
            get { return 0; }
        }

        public Point LocationRelToGlobalOffsetMetres
        {
            get { return new Point(0, 0); } // Not applicable.
            set { }
        }

        /// <summary>
        /// Claims any point inside the control's Bounds with a zero hit offset, so a click anywhere
        /// produces a result. MiniChartElement then rejects it because IsMoveable is false.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (m_MiniChartElement.Bounds.Contains(hitTestParameters.HitPoint))
            {
                return new ChartHitTestResult(this, hitTestParameters.HitPoint, new Point(0, 0));
            }
            return null;
        }

        public bool Hover
        {
            get { return false; }
            set { }
        }

        public bool IsMoveable
        {
            get { return false; }
        }

        public Point LocationPixels
        {
            get { return m_MiniChartElement.ChartCentrePixels; }
            set { }
        }

        public Rect ExtentMetres
        {
            get 
            { 
                // A square with sides of twice the radius, centred on GlobalOffsetMetres.
                // ZoomToFit turns this into -R to R around the centre, so with R = 100 m and a 400
                // px wide control the X ratio is 400/200 = 2.
                return new Rect( new Point(m_MiniChartElement.GlobalOffsetMetres.X - m_MiniChartElement.BoresightRadiusMetres, m_MiniChartElement.GlobalOffsetMetres.Y - m_MiniChartElement.BoresightRadiusMetres),
                                 new Size(m_MiniChartElement.BoresightRadiusMetres * 2.0, m_MiniChartElement.BoresightRadiusMetres * 2.0)
                               );
            }
        }

        public void Update()
        {
            DrawingContext context = null;
            try
            {
                // RenderOpen replaces the previous drawing, so each Update redraws the whole
                // background from the current scale and radius.
                context = this.RenderOpen();
                RectangleGeometry geometry = new RectangleGeometry(m_MiniChartElement.Bounds);
                // Clipping to Bounds keeps a ring or lines larger than the control from drawing
                // outside it.
                context.PushClip(geometry);

                // The boresight radius
                Pen borderPen = new Pen(Brushes.SteelBlue, 1);
                borderPen.DashStyle = new DashStyle(new List<double>() { 4, 4 }, 0);
                Pen lightBluePen = new Pen(Brushes.SteelBlue, 1); // Bit of a kludge - ignore the "light blue" bit.
                lightBluePen.DashStyle = DashStyles.Solid;
                context.DrawRectangle(Brushes.Black, lightBluePen, m_MiniChartElement.Bounds);

                // Draw some lines that cut through our circle in the center.
                Point centerOfBoresight = LocationPixels;
                // Ring radius on screen; for example, 100 m at 1.5 px/m is 150 px.
                double boresightRadiusPixels = m_MiniChartElement.BoresightRadiusMetres * m_MiniChartElement.PixelsPerMetre;

                // Lines reach 15 px past the ring on each side. The vertical line gets 20 px more
                // at the top and 15 px more at the bottom, which leaves room below for the
                // dimension line drawn 20 px under the ring.
                double distOut = 15;
                Point horzLineLeft = new Point(centerOfBoresight.X - boresightRadiusPixels - distOut, centerOfBoresight.Y);
                Point horzLineRight = new Point(centerOfBoresight.X + boresightRadiusPixels + distOut, centerOfBoresight.Y);
                Point vertLineTop = new Point(centerOfBoresight.X, centerOfBoresight.Y - boresightRadiusPixels - (distOut + 20)); // we need more space for this..
                Point vertLineBottom = new Point(centerOfBoresight.X, centerOfBoresight.Y + boresightRadiusPixels + (distOut + 15));

                context.DrawLine(lightBluePen, horzLineLeft, horzLineRight);
                context.DrawLine(lightBluePen, vertLineTop, vertLineBottom);

                if (m_MiniChartElement.ShowDimensions == true)
                {
                    context.DrawEllipse(null, borderPen, centerOfBoresight, boresightRadiusPixels, boresightRadiusPixels);

                    // A small two-segment mark at the top end of the vertical line.
                    context.DrawLine(lightBluePen, vertLineTop, new Point(vertLineTop.X + 7, vertLineTop.Y + 12));
                    context.DrawLine(lightBluePen, new Point(vertLineTop.X + 7, vertLineTop.Y + 12), new Point(vertLineTop.X + 7, vertLineTop.Y - 1));

                    Point lineStartAtCenter = new Point(centerOfBoresight.X, centerOfBoresight.Y + boresightRadiusPixels + 20);
                    Point lineEndAtPosRadius = new Point(centerOfBoresight.X + boresightRadiusPixels, centerOfBoresight.Y + boresightRadiusPixels + 20);
                    context.DrawLine(borderPen, lineStartAtCenter, lineEndAtPosRadius);
                    // Dashed leader from the ring's rightmost point down to the bottom of the
                    // vertical line, marking where the radius ends.
                    context.DrawLine(borderPen, new Point(centerOfBoresight.X + boresightRadiusPixels, centerOfBoresight.Y), new Point(centerOfBoresight.X + boresightRadiusPixels, vertLineBottom.Y));
                    context.DrawLine(lightBluePen, lineStartAtCenter, new Point(lineStartAtCenter.X + 10, lineStartAtCenter.Y + 7));
                    context.DrawLine(lightBluePen, lineStartAtCenter, new Point(lineStartAtCenter.X + 10, lineStartAtCenter.Y - 7));

                    context.DrawLine(lightBluePen, lineEndAtPosRadius, new Point(lineEndAtPosRadius.X - 10, lineEndAtPosRadius.Y + 7));
                    context.DrawLine(lightBluePen, lineEndAtPosRadius, new Point(lineEndAtPosRadius.X - 10, lineEndAtPosRadius.Y - 7));

                    // Correctly render the distance to scale.
                    double dWidthInV = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Length, m_MiniChartElement.BoresightRadiusMetres);
                    // The converted value is shown with one decimal in the current culture, such
                    // as 100.0, followed by the unit text. PixelsPerDip sizes the text for the
                    // monitor's DPI.
                    FormattedText radiusText = new FormattedText(dWidthInV.ToString("F1") + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Length),
                                                   System.Globalization.CultureInfo.CurrentCulture,
                                                   FlowDirection.LeftToRight, s_ChartTypeFace, 14, Brushes.LightSkyBlue, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                    radiusText.SetFontWeight(FontWeights.SemiBold);
                    // Anchored halfway along the radius, level with the ring's bottom. Truncating
                    // to whole pixels and adding 0.5 places the text on a pixel centre.
                    Point lDrawPoint = new Point((int)(centerOfBoresight.X + boresightRadiusPixels / 2.0) + 0.5, (int)(centerOfBoresight.Y + boresightRadiusPixels) + 0.5); // slight hack here to try get this sort of looking right at every level.
                    context.DrawText(radiusText, lDrawPoint);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                try
                {

                    if (context != null)
                    {
                        // Pop removes the clip pushed above and Close commits the drawing. Doing
                        // this in finally means a failed draw still closes the context.
                        context.Pop();
                        context.Close();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }
    }
}
