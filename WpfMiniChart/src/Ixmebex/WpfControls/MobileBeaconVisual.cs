/*
 * Draws one mobile beacon as a DrawingVisual: a shared icon that swaps when selected, with its
 * name in bold to the upper right. The position is stored in the wrapped chart object as metres
 * from the chart's global offset. Every location property converts from that value using the
 * owning element's GlobalOffsetMetres, PixelsPerMetre and ChartCentrePixels, so after those change
 * the drawing only moves once Update runs again. Because IsMoveable returns false, hovering never
 * changes the look, though setting Hover still redraws.
 */
using System;
using System.IO;
using System.Reflection;

using System.Windows;
using System.Windows.Media;

using System.Windows.Media.Imaging;

using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    public class MobileBeaconVisual : DrawingVisual, IVisual
    {
        /// <summary>
        /// The data object that supplies the name, UID, selection flag and stored location; the
        /// location setters write back into it.
        /// </summary>
        public MiniChartObject MobileBeacon { get; set; }
        /// <summary>
        /// Static fields are filled once, by the static constructor, and are shared by every beacon
        /// visual.
        /// </summary>
        private static string s_ModuleName;
        private static string s_ImageURIbase;
        /// <summary>
        /// One decoded bitmap per icon state, shared by all instances; its pixel size also sets the
        /// icon rectangle and the hit radius.
        /// </summary>
        private static BitmapImage s_MobileBeaconBitmap = null;
        private static BitmapImage s_MobileBeaconSelectedBitmap = null;
        private static Typeface s_MobileBeaconTypeFace;
        private MiniChartElement m_MiniChartElement;
        bool m_bHover;

        /// <summary>
        /// Builds a pack URI from the executing assembly's file name, so the icons are resolved as
        /// resources under Images in this assembly; it runs once, before first use of the class.
        /// </summary>
        static MobileBeaconVisual()
        {
            s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            s_ImageURIbase = @"pack://application:,,,/" + s_ModuleName + ";component/Images/";
            {
                s_MobileBeaconBitmap = new BitmapImage();
                s_MobileBeaconBitmap.BeginInit();
                s_MobileBeaconBitmap.UriSource = new Uri(s_ImageURIbase + "MobileBeacon19x19.png");
                s_MobileBeaconBitmap.EndInit();

                s_MobileBeaconSelectedBitmap = new BitmapImage();
                s_MobileBeaconSelectedBitmap.BeginInit();
                s_MobileBeaconSelectedBitmap.UriSource = new Uri(s_ImageURIbase + @"MobileBeaconSelected19x19.png");
                s_MobileBeaconSelectedBitmap.EndInit();

                s_MobileBeaconTypeFace = new Typeface("Segoe UI");
            }
        }

        private System.Windows.Point m_LocationPixels = new System.Windows.Point(0, 0);

        /// <summary>
        /// Keeps the element for its conversion values and bounds; nothing is drawn until Update is
        /// called.
        /// </summary>
        public MobileBeaconVisual(MiniChartObject wp, MiniChartElement element)
        {
            m_MiniChartElement = element;
            MobileBeacon = wp;
        }

        public long UID
        {
            get { return MobileBeacon.UID; }
        }

        public Point LocationRelToGlobalOffsetMetres
        {
            get
            {
                return MobileBeacon.LocationRelToGlobalOffsetMetres;
            }
            set
            {
                MobileBeacon.LocationRelToGlobalOffsetMetres = value;
                Update();
            }
        }

        /// <summary>
        /// Adds the chart's global offset to the stored relative position, and the setter subtracts
        /// it again; e.g. offset (1000, 500) and stored (3, 2) read as (1003, 502).
        /// </summary>
        public Point GlobalLocationMetres
        {
            get
            {
                return new Point(MobileBeacon.LocationRelToGlobalOffsetMetres.X + m_MiniChartElement.GlobalOffsetMetres.X,
                                 MobileBeacon.LocationRelToGlobalOffsetMetres.Y + m_MiniChartElement.GlobalOffsetMetres.Y);
            }
            set
            {
                MobileBeacon.LocationRelToGlobalOffsetMetres = new Point(value.X - m_MiniChartElement.GlobalOffsetMetres.X,
                                                                     value.Y - m_MiniChartElement.GlobalOffsetMetres.Y);
                Update();
            }
        }

        /// <summary>
        /// Scales metres to pixels and flips Y, because screen Y grows downward; e.g. stored (3,
        /// 2), 10 pixels per metre and centre (200, 150) give (230, 130).
        /// </summary>
        public Point LocationPixels
        {
            get
            {
                System.Windows.Point _ptPixels = new System.Windows.Point(MobileBeacon.LocationRelToGlobalOffsetMetres.X * m_MiniChartElement.PixelsPerMetre,
                                                                          -MobileBeacon.LocationRelToGlobalOffsetMetres.Y * m_MiniChartElement.PixelsPerMetre);

                _ptPixels.X = _ptPixels.X + m_MiniChartElement.ChartCentrePixels.X;
                _ptPixels.Y = _ptPixels.Y + m_MiniChartElement.ChartCentrePixels.Y;
                return _ptPixels;
            }
            // Inverse of the getter: (230, 130) with the same centre and scale becomes (30, -20)
            // pixels from centre and then (3, 2) metres; a PixelsPerMetre of zero makes the double
            // division yield infinite or NaN metres.
            set
            {
                System.Windows.Point _ptPixels = new System.Windows.Point(value.X - m_MiniChartElement.ChartCentrePixels.X,
                                                                          value.Y - m_MiniChartElement.ChartCentrePixels.Y);

                MobileBeacon.LocationRelToGlobalOffsetMetres = new Point(
                    _ptPixels.X / m_MiniChartElement.PixelsPerMetre,
                    -_ptPixels.Y / m_MiniChartElement.PixelsPerMetre);

                Update();
            }
        }

        /// <summary>
        /// Always false for beacons, so the hover branch in Update is never taken.
        /// </summary>
        public bool IsMoveable
        {
            get { return false; }
        }

        public bool Hover
        {
            get
            {
                return m_bHover;
            }
            // Redraws on every set, even though the beacon's drawing does not depend on hover.
            set
            {
                m_bHover = value;
                Update();
            }
        }

        /// <summary>
        /// A fixed 1.8 m square centred on the global position; e.g. at (1003, 502) it spans 1002.1
        /// to 1003.9 on both axes.
        /// </summary>
        public Rect ExtentMetres
        {
            get
            {
                double dimension = 1.8;
                return new System.Windows.Rect(GlobalLocationMetres.X - dimension / 2,
                                               GlobalLocationMetres.Y - dimension / 2,
                                               dimension,
                                               dimension);
            }
        }

        /// <summary>
        /// Treats the icon as a circle: a point hits when its distance from the pixel centre is at
        /// most half the bitmap height.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            Point _pt_Wp_pixels = LocationPixels;

            double dx = hitTestParameters.HitPoint.X - _pt_Wp_pixels.X;
            double dy = hitTestParameters.HitPoint.Y - _pt_Wp_pixels.Y;
            double distance = Math.Sqrt(dx * dx + dy * dy);

            // Integer division, so a bitmap 19 pixels high gives a radius of 9.
            double _dPixels = s_MobileBeaconBitmap.PixelHeight / 2;
            if (distance <= _dPixels)
            {
                // The result carries the hit point's offset (dx, dy) from the beacon centre.
                return new ChartHitTestResult(this, hitTestParameters.HitPoint, new System.Windows.Point(dx, dy));
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the whole drawing from current state, logging any exception instead of throwing
        /// it.
        /// </summary>
        public void Update()
        {
            DrawingContext drawingContext = null;

            try
            {
                // RenderOpen replaces everything this visual drew before, so each call must draw
                // the icon and the label again.
                drawingContext = RenderOpen();

                RectangleGeometry rectGemoetry = new RectangleGeometry(m_MiniChartElement.Bounds);
                // Clips to the element's bounds so icons and labels near the edge don't paint
                // outside the chart.
                drawingContext.PushClip(rectGemoetry);

                bool bIsSelected = MobileBeacon != null && MobileBeacon.IsSelected;

                FormattedText _text = new FormattedText(MobileBeacon.Name,
                                                        CultureInfo.CurrentCulture,
                                                        FlowDirection.LeftToRight,
                                                        s_MobileBeaconTypeFace,
                                                        14.0,
                                                        bIsSelected ? Brushes.Lime : Brushes.SteelBlue,
                                                        VisualTreeHelper.GetDpi(this).PixelsPerDip);
                // Weight 600 is semi-bold; the text is lime when selected and steel blue
                // otherwise.
                _text.SetFontWeight(FontWeight.FromOpenTypeWeight(600));

                Point _pt_Wp_pixels = LocationPixels;

                // Centres the icon rectangle on the position; with integer halves, a 19-pixel-wide
                // bitmap starts 9 pixels left of centre.
                Rect rectBitmap = new Rect(_pt_Wp_pixels.X - s_MobileBeaconBitmap.PixelWidth / 2,
                                           _pt_Wp_pixels.Y - s_MobileBeaconBitmap.PixelHeight / 2,
                                           s_MobileBeaconBitmap.PixelWidth, s_MobileBeaconBitmap.PixelHeight);

                // Needs both IsMoveable and hover; with IsMoveable false, only the selection flag
                // picks which bitmap is drawn.
                if (IsMoveable && m_bHover)
                {
                    Pen cross_pen = new Pen(Brushes.Lime, 2);
                    drawingContext.DrawEllipse(null, cross_pen,
                                               new Point(_pt_Wp_pixels.X + 0.5,
                                                         _pt_Wp_pixels.Y),
                                               s_MobileBeaconBitmap.PixelWidth / 2,
                                               s_MobileBeaconBitmap.PixelHeight / 2);
                    drawingContext.DrawLine(cross_pen,
                        new Point(_pt_Wp_pixels.X + 0.5 - s_MobileBeaconBitmap.PixelWidth / 2, _pt_Wp_pixels.Y + 0.5),
                        new Point(_pt_Wp_pixels.X + 0.5 + s_MobileBeaconBitmap.PixelWidth / 2, _pt_Wp_pixels.Y + 0.5));
                    drawingContext.DrawLine(cross_pen,
                        new Point(_pt_Wp_pixels.X + 0.5, _pt_Wp_pixels.Y - s_MobileBeaconBitmap.PixelWidth / 2 + 0.5),
                        new Point(_pt_Wp_pixels.X + 0.5, _pt_Wp_pixels.Y + s_MobileBeaconBitmap.PixelWidth / 2 + 0.5));
                }
                else if (bIsSelected)
                {
                    drawingContext.DrawImage(s_MobileBeaconSelectedBitmap, rectBitmap);
                }
                else
                {
                    drawingContext.DrawImage(s_MobileBeaconBitmap, rectBitmap);
                }

                // Puts the label about 10 pixels right of and 25 pixels above the centre, so it
                // sits clear of the icon.
                System.Windows.Point textPt = new Point(_pt_Wp_pixels.X + 10 + 0.5, _pt_Wp_pixels.Y - 25 + 0.5);
                drawingContext.DrawText(_text, textPt);

            }
            catch (Exception ex)
            {
                // Drawing errors are logged and swallowed, which leaves whatever was drawn before
                // the failure.
                WindowsEvent.Log(ex);
            }
            finally
            {
                try
                {
                    if (drawingContext != null)
                    {
                        // Pop balances PushClip, and Close commits the content to the visual; both
                        // run even after a drawing error.
                        drawingContext.Pop();
                        drawingContext.Close();
                    }
                }
                catch (Exception drawingEx)
                {
                    WindowsEvent.Log(drawingEx);
                }
            }
            
        }

        /// <summary>
        /// Converts device-independent units (1/96 inch) to pixels with the desktop DPI through
        /// GDI+; e.g. 144 DPI scales by 1.5, and fractions are truncated.
        /// </summary>
        private System.Windows.Size ConvertDIUToPixels(System.Windows.Size diu)
        {
            System.Windows.Size size = new System.Windows.Size(0, 0);

            try
            {
                using (System.Drawing.Graphics _dc = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                {
                    size.Width = (int)(diu.Width * _dc.DpiX / 96);
                    size.Height = (int)(diu.Height * _dc.DpiY / 96);
                }
            }
            catch (Exception ex)
            {
                // On failure the size stays at (0, 0).
                WindowsEvent.Log(ex);
            }

            return size;
        }
    }
}
