/*
 * The chart core: a plan view in metres, X east and Y north, drawn north up into the control's
 * double buffer with GDI+. AddObject places numbered objects and SetObjectPrimaryPosition moves
 * them, keeping up to MaximumHistoryForAllObjects earlier positions as a trail. PulseAcousticPath
 * shows the path between two objects with a pulse running along it the given number of times.
 * Around the first transceiver (or the origin) it can draw range rings, a compass ring and
 * N-S-E-W axes, plus range-bearing lines to every pinger, labels, a pin on the pinned object, a
 * north arrow, a scale bar, the four corner info texts and a banner. ZoomToFit frames every object
 * (or, with a pinned object, those within ZoomToFitDistanceRelativeToPinnedObject of it);
 * PerformAutoScale does so only once an object has left the view. The range across the shorter
 * side never drops below MinObjectSpanMetresWhenZoomingToFit nor exceeds MaxSliderRange.
 * Initialize starts the pulse animation and enables drawing; before it only the background shows.
 * Fixes (TARGET_FIX, dimmed when rejected) and a mean fix (MEAN_FIX) may carry two watch
 * circles, labelled and coloured by their status. Distances are written in the chosen Unit.
 * SetBrightness lightens (positive) or darkens (negative) the whole picture. A right click raises
 * ContextMenuEvent with the object under the mouse, or uid -1 over empty chart.
 * Settings for things this chart holds no objects for (way points, run lines, regions, backdrop)
 * are kept and draw nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public class D2DChartCore : UserControl
    {
        private class ChartObject
        {
            public ObjectType Type;
            public string Name;
            public Point2D Position;
            public readonly List<Point2D> History = new List<Point2D>();
            public bool Rejected;
            public bool WatchCirclesVisible;
            public double InnerRadius;
            public double OuterRadius;
            public WatchStatus InnerStatus;
            public WatchStatus OuterStatus;
            public string InnerLabel = string.Empty;
            public string OuterLabel = string.Empty;
        }

        public delegate void ContextMenuDelegate(long uid, ObjectType type, Point2D modelUnits, Point screenPoint);

        public event ContextMenuDelegate ContextMenuEvent;

        private class AcousticPath
        {
            public long From;
            public long To;
            public AcousticPathState State;
            public int PulsesLeft;
            public double Phase;
        }

        private class InfoText
        {
            public string Label = string.Empty;
            public string Data = string.Empty;
            public float LabelFontHeight = 18F;
            public float DataFontHeight = 48F;
        }

        /// <summary>
        /// One animation tick every 40 ms; a pulse crosses its path in 25 ticks, one second.
        /// </summary>
        private const int cAnimationIntervalMs = 40;
        private const double cPulseStep = 0.04;
        private const int cSymbolRadius = 7;

        private static readonly Color s_GridColour = Color.FromArgb(40, 70, 110);
        private static readonly Color s_TransceiverColour = Color.Yellow;
        private static readonly Color s_PingerColour = Color.OrangeRed;
        private static readonly Color s_UnPingsPathColour = Color.Orange;

        private readonly SortedDictionary<long, ChartObject> m_Objects = new SortedDictionary<long, ChartObject>();
        private readonly List<AcousticPath> m_Paths = new List<AcousticPath>();
        private readonly InfoText[] m_InfoTexts = { new InfoText(), new InfoText(), new InfoText(), new InfoText() };
        private Timer m_AnimationTimer;
        private bool m_bInitialized;

        /// <summary>
        /// World point shown at the control centre, and the zoom in pixels per metre.
        /// </summary>
        private double m_dCentreX;
        private double m_dCentreY;
        private double m_dPixelsPerMetre = 1.0;
        private float m_fDashOffset;

        private Point m_PanStart;
        private bool m_bPanning;

        private string m_sBannerMessage = string.Empty;
        private bool m_bHighQualityRendering;
        private bool m_bShowAcousticPaths;
        private bool m_bShowAnimatedAcousticPaths;
        private bool m_bShowBannerMessage;
        private bool m_bShowBeaconLabels;
        private bool m_bShowCurvedAcousticPaths;
        private bool m_bShowHistory;
        private bool m_bShowInfoText;
        private bool m_bShowMiniNorthUpSymbol;
        private bool m_bShowPinSymbol;
        private bool m_bShowPolarCompassRing;
        private bool m_bShowPolarGrid;
        private bool m_bShowPolarNSEWAxes;
        private bool m_bShowPulsedAcousticPaths;
        private bool m_bShowRangeBearingLargeFont;
        private bool m_bShowRangeBearingLines;
        private bool m_bShowScaleBar;
        private long m_nPinnedObject = -1;
        private double m_dAmountBrighter;

        public D2DChartCore(IContainer container)
        {
            container?.Add(this);
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.LightSkyBlue;
        }

        #region Settings

        public bool AllowPanning { get; set; }
        public ChartOrientation ChartOrientation { get; set; }
        public GridStyle GridStyle { get; set; }
        public UIMode InteractionMode { get; set; }
        public Unit Unit { get; set; }
        public int MaximumHistoryForAllObjects { get; set; } = 200;
        public int MaxSliderRange { get; set; } = 15000;
        public double MinObjectSpanMetresWhenZoomingToFit { get; set; } = 10.0;
        public double ZoomToFitDistanceRelativeToPinnedObject { get; set; } = 7500.0;
        public int SelectedRunLineCount { get; set; }
        public double SelectedRunLineSpacingMetres { get; set; }
        public RunLineType SelectedRunLineType { get; set; }
        public bool ShowBackdrop { get; set; }
        public bool ShowCalibratingBeaconAnimation { get; set; }
        public bool ShowCourseMadeGoodArrows { get; set; }
        public bool ShowErrorEllipses { get; set; }
        public bool ShowFixPoints { get; set; }
        public bool ShowHeadingArrows { get; set; }
        public bool ShowRawAcousticPositions { get; set; }
        public bool ShowRegions { get; set; }
        public bool ShowRunLines { get; set; }
        public bool ShowVehicleReferencePoints { get; set; }
        public bool ShowVehicleReferencePointLabels { get; set; }
        public bool ShowWatchCircles { get; set; }
        public bool ShowWayPoints { get; set; }
        public bool ShowWayPointLabels { get; set; }

        public long PinnedObject { get => m_nPinnedObject; set => m_nPinnedObject = Redraw(value); }
        public string Bannermessage { get => m_sBannerMessage; set => m_sBannerMessage = Redraw(value ?? string.Empty); }
        public bool HighQualityRendering { get => m_bHighQualityRendering; set => m_bHighQualityRendering = Redraw(value); }
        public bool ShowAcousticPaths { get => m_bShowAcousticPaths; set => m_bShowAcousticPaths = Redraw(value); }
        public bool ShowAnimatedAcousticPaths { get => m_bShowAnimatedAcousticPaths; set => m_bShowAnimatedAcousticPaths = Redraw(value); }
        public bool ShowBannerMessage { get => m_bShowBannerMessage; set => m_bShowBannerMessage = Redraw(value); }
        public bool ShowBeaconLabels { get => m_bShowBeaconLabels; set => m_bShowBeaconLabels = Redraw(value); }
        public bool ShowCurvedAcousticPaths { get => m_bShowCurvedAcousticPaths; set => m_bShowCurvedAcousticPaths = Redraw(value); }
        public bool ShowHistory { get => m_bShowHistory; set => m_bShowHistory = Redraw(value); }
        public bool ShowInfoText { get => m_bShowInfoText; set => m_bShowInfoText = Redraw(value); }
        public bool ShowMiniNorthUpSymbol { get => m_bShowMiniNorthUpSymbol; set => m_bShowMiniNorthUpSymbol = Redraw(value); }
        public bool ShowPinSymbol { get => m_bShowPinSymbol; set => m_bShowPinSymbol = Redraw(value); }
        public bool ShowPolarCompassRing { get => m_bShowPolarCompassRing; set => m_bShowPolarCompassRing = Redraw(value); }
        public bool ShowPolarGrid { get => m_bShowPolarGrid; set => m_bShowPolarGrid = Redraw(value); }
        public bool ShowPolarNSEWAxes { get => m_bShowPolarNSEWAxes; set => m_bShowPolarNSEWAxes = Redraw(value); }
        public bool ShowPulsedAcousticPaths { get => m_bShowPulsedAcousticPaths; set => m_bShowPulsedAcousticPaths = Redraw(value); }
        public bool ShowRangeBearingLargeFont { get => m_bShowRangeBearingLargeFont; set => m_bShowRangeBearingLargeFont = Redraw(value); }
        public bool ShowRangeBearingLines { get => m_bShowRangeBearingLines; set => m_bShowRangeBearingLines = Redraw(value); }
        public bool ShowScaleBar { get => m_bShowScaleBar; set => m_bShowScaleBar = Redraw(value); }

        public string TopLeftLabel { get => m_InfoTexts[0].Label; set => m_InfoTexts[0].Label = Redraw(value ?? string.Empty); }
        public string TopLeftData { get => m_InfoTexts[0].Data; set => m_InfoTexts[0].Data = Redraw(value ?? string.Empty); }
        public float TopLeftInfoTextLabelFontHeight { get => m_InfoTexts[0].LabelFontHeight; set => m_InfoTexts[0].LabelFontHeight = Redraw(value); }
        public float TopLeftInfoTextDataFontHeight { get => m_InfoTexts[0].DataFontHeight; set => m_InfoTexts[0].DataFontHeight = Redraw(value); }
        public string TopRightLabel { get => m_InfoTexts[1].Label; set => m_InfoTexts[1].Label = Redraw(value ?? string.Empty); }
        public string TopRightData { get => m_InfoTexts[1].Data; set => m_InfoTexts[1].Data = Redraw(value ?? string.Empty); }
        public float TopRightInfoTextLabelFontHeight { get => m_InfoTexts[1].LabelFontHeight; set => m_InfoTexts[1].LabelFontHeight = Redraw(value); }
        public float TopRightInfoTextDataFontHeight { get => m_InfoTexts[1].DataFontHeight; set => m_InfoTexts[1].DataFontHeight = Redraw(value); }
        public string BottomLeftLabel { get => m_InfoTexts[2].Label; set => m_InfoTexts[2].Label = Redraw(value ?? string.Empty); }
        public string BottomLeftData { get => m_InfoTexts[2].Data; set => m_InfoTexts[2].Data = Redraw(value ?? string.Empty); }
        public float BottomLeftInfoTextLabelFontHeight { get => m_InfoTexts[2].LabelFontHeight; set => m_InfoTexts[2].LabelFontHeight = Redraw(value); }
        public float BottomLeftInfoTextDataFontHeight { get => m_InfoTexts[2].DataFontHeight; set => m_InfoTexts[2].DataFontHeight = Redraw(value); }
        public string BottomRightLabel { get => m_InfoTexts[3].Label; set => m_InfoTexts[3].Label = Redraw(value ?? string.Empty); }
        public string BottomRightData { get => m_InfoTexts[3].Data; set => m_InfoTexts[3].Data = Redraw(value ?? string.Empty); }
        public float BottomRightInfoTextLabelFontHeight { get => m_InfoTexts[3].LabelFontHeight; set => m_InfoTexts[3].LabelFontHeight = Redraw(value); }
        public float BottomRightInfoTextDataFontHeight { get => m_InfoTexts[3].DataFontHeight; set => m_InfoTexts[3].DataFontHeight = Redraw(value); }

        /// <summary>
        /// Lets a setter request a repaint as it stores its value.
        /// </summary>
        private T Redraw<T>(T value)
        {
            Invalidate();
            return value;
        }

        #endregion

        #region Objects, paths and view

        public void Initialize()
        {
            if (m_bInitialized)
            {
                return;
            }

            m_AnimationTimer = new Timer { Interval = cAnimationIntervalMs };
            m_AnimationTimer.Tick += AnimationTimer_Tick;
            m_AnimationTimer.Start();
            m_bInitialized = true;
            Invalidate();
        }

        /// <summary>
        /// Stops the animation; until Initialize runs again only the background is drawn.
        /// </summary>
        public void Uninitialise()
        {
            if (!m_bInitialized)
            {
                return;
            }

            m_AnimationTimer.Dispose();
            m_AnimationTimer = null;
            m_bInitialized = false;
            Invalidate();
        }

        /// <summary>
        /// An existing id is replaced, losing its trail. Every object is kept in world metres, so
        /// the parent id is not needed to place it. refresh false leaves the redraw to a later call.
        /// </summary>
        public void AddObject(long id, ObjectType type, string name, Point2D position, long parentId = -1, bool refresh = true)
        {
            m_Objects[id] = new ChartObject { Type = type, Name = name, Position = position };
            RedrawIf(refresh);
        }

        public bool IsPresent(long id)
        {
            return m_Objects.ContainsKey(id);
        }

        public void RemoveObject(long id, bool refresh = true)
        {
            m_Objects.Remove(id);
            RedrawIf(refresh);
        }

        public void RemoveAllObjects(bool refresh = true)
        {
            m_Objects.Clear();
            RedrawIf(refresh);
        }

        /// <summary>
        /// Removes every object and acoustic path.
        /// </summary>
        public void ClearChart()
        {
            m_Objects.Clear();
            m_Paths.Clear();
            Invalidate();
        }

        public void RefreshAll()
        {
            Invalidate();
        }

        /// <summary>
        /// This core draws in double precision about the view centre, so far-off coordinates lose
        /// nothing and no global offset has to be taken from the extents: the view stays as it is.
        /// </summary>
        public void CalculateGlobalOffsetMetresFromExtents()
        {
        }

        /// <summary>
        /// -0.2 darkens by a fifth, 0.2 lightens by a fifth; 0 draws the colours as they are.
        /// </summary>
        public void SetBrightness(double amountBrighter)
        {
            m_dAmountBrighter = Math.Max(-1.0, Math.Min(1.0, amountBrighter));
            Invalidate();
        }

        /// <summary>
        /// A rejected fix is drawn dimmed. Unknown ids are ignored, as by every Set method below.
        /// </summary>
        public void SetObjectRejected(long id, bool rejected, bool refresh = true)
        {
            if (m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                chartObject.Rejected = rejected;
                RedrawIf(refresh);
            }
        }

        public void SetObjectDoubleWatchCircleRadius(long id, double innerMetres, double outerMetres, bool refresh = true)
        {
            if (m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                chartObject.InnerRadius = innerMetres;
                chartObject.OuterRadius = outerMetres;
                RedrawIf(refresh);
            }
        }

        public void SetObjectDoubleWatchCircleStatus(long id, WatchStatus inner, WatchStatus outer, bool refresh = true)
        {
            if (m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                chartObject.InnerStatus = inner;
                chartObject.OuterStatus = outer;
                RedrawIf(refresh);
            }
        }

        public void SetObjectDoubleWatchCircleVisibility(long id, bool visible, bool refresh = true)
        {
            if (m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                chartObject.WatchCirclesVisible = visible;
                RedrawIf(refresh);
            }
        }

        public void SetObjectDoubleWatchCircleLabels(long id, string inner, string outer)
        {
            if (m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                chartObject.InnerLabel = inner ?? string.Empty;
                chartObject.OuterLabel = outer ?? string.Empty;
                Invalidate();
            }
        }

        private void RedrawIf(bool refresh)
        {
            if (refresh)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// The previous position joins the trail, whose oldest points are dropped beyond
        /// MaximumHistoryForAllObjects. Unknown ids are ignored.
        /// </summary>
        public void SetObjectPrimaryPosition(long id, Point2D position)
        {
            if (!m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                return;
            }

            chartObject.History.Add(chartObject.Position);
            int excess = chartObject.History.Count - Math.Max(0, MaximumHistoryForAllObjects);
            if (excess > 0)
            {
                chartObject.History.RemoveRange(0, excess);
            }

            chartObject.Position = position;
            Invalidate();
        }

        /// <summary>
        /// Shows the path from one object to another until a pulse has run along it pulseCount
        /// times; pulsing a path already shown restarts its count.
        /// </summary>
        public void PulseAcousticPath(long fromId, long toId, AcousticPathState state, int pulseCount)
        {
            AcousticPath path = m_Paths.FirstOrDefault(p => p.From == fromId && p.To == toId);
            if (path == null)
            {
                path = new AcousticPath { From = fromId, To = toId };
                m_Paths.Add(path);
            }

            path.State = state;
            path.PulsesLeft = Math.Max(1, pulseCount);
            path.Phase = 0.0;
            Invalidate();
        }

        public void ZoomToFit()
        {
            List<Point2D> points = m_Objects.Values.Select(o => o.Position).ToList();
            if (m_Objects.TryGetValue(m_nPinnedObject, out ChartObject pinned))
            {
                // Centred on the pinned object, framing what lies within the set distance of it.
                double reach = points.Select(p => Distance(pinned.Position, p))
                                     .Where(d => d <= ZoomToFitDistanceRelativeToPinnedObject)
                                     .DefaultIfEmpty(0.0).Max();
                SetView(pinned.Position.X, pinned.Position.Y, 2.0 * reach);
            }
            else if (points.Count > 0)
            {
                double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
                double minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
                SetView((minX + maxX) / 2.0, (minY + maxY) / 2.0, Math.Max(maxX - minX, maxY - minY));
            }
            else
            {
                SetView(0.0, 0.0, 0.0);
            }
        }

        /// <summary>
        /// Reframes only when an object lies outside the view or too close to its edge, so steady
        /// tracking keeps the operator's zoom.
        /// </summary>
        public void PerformAutoScale()
        {
            RectangleF inner = RectangleF.Inflate(ClientRectangle, -cSymbolRadius * 2, -cSymbolRadius * 2);
            if (m_Objects.Values.Any(o => !inner.Contains(ToScreen(o.Position))))
            {
                ZoomToFit();
            }
        }

        /// <summary>
        /// Centres the view and sets the range across the shorter side to the span plus a quarter,
        /// held between MinObjectSpanMetresWhenZoomingToFit and MaxSliderRange.
        /// </summary>
        private void SetView(double centreX, double centreY, double spanMetres)
        {
            double range = Math.Max(spanMetres * 1.25, MinObjectSpanMetresWhenZoomingToFit);
            if (MaxSliderRange > 0)
            {
                range = Math.Min(range, MaxSliderRange);
            }

            m_dCentreX = centreX;
            m_dCentreY = centreY;
            m_dPixelsPerMetre = Math.Max(1, Math.Min(ClientSize.Width, ClientSize.Height)) / Math.Max(range, 1e-3);
            Invalidate();
        }

        private PointF ToScreen(Point2D p)
        {
            return new PointF((float)(ClientSize.Width / 2.0 + (p.X - m_dCentreX) * m_dPixelsPerMetre),
                              (float)(ClientSize.Height / 2.0 - (p.Y - m_dCentreY) * m_dPixelsPerMetre));
        }

        private static double Distance(Point2D a, Point2D b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        /// <summary>
        /// Clockwise from north, 0 to 360 degrees.
        /// </summary>
        private static double Bearing(Point2D from, Point2D to)
        {
            double degrees = Math.Atan2(to.X - from.X, to.Y - from.Y) * 180.0 / Math.PI;
            return degrees < 0 ? degrees + 360.0 : degrees;
        }

        private Point2D PolarCentre()
        {
            ChartObject transceiver = m_Objects.Values.FirstOrDefault(o => o.Type == ObjectType.Transceiver);
            return transceiver != null ? transceiver.Position : new Point2D(0, 0);
        }

        /// <summary>
        /// The 1, 2 or 5 times a power of ten nearest above the given length.
        /// </summary>
        private static double NiceStep(double length)
        {
            double power = Math.Pow(10, Math.Floor(Math.Log10(Math.Max(length, 1e-6))));
            foreach (double factor in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                if (factor * power >= length)
                {
                    return factor * power;
                }
            }
            return 10.0 * power;
        }

        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            if (m_Paths.Count == 0)
            {
                return;
            }

            m_fDashOffset = (m_fDashOffset + 1.0F) % 8.0F;
            foreach (AcousticPath path in m_Paths)
            {
                path.Phase += cPulseStep;
                if (path.Phase >= 1.0)
                {
                    path.Phase = 0.0;
                    path.PulsesLeft--;
                }
            }

            m_Paths.RemoveAll(p => p.PulsesLeft <= 0);
            Invalidate();
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_bPanning = AllowPanning && e.Button == MouseButtons.Left;
            m_PanStart = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_bPanning)
            {
                m_dCentreX -= (e.X - m_PanStart.X) / m_dPixelsPerMetre;
                m_dCentreY += (e.Y - m_PanStart.Y) / m_dPixelsPerMetre;
                m_PanStart = e.Location;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_bPanning = false;
            if (e.Button == MouseButtons.Right && ContextMenuEvent != null)
            {
                KeyValuePair<long, ChartObject> hit = m_Objects.FirstOrDefault(o => Distance2D(ToScreen(o.Value.Position), e.X, e.Y) <= cSymbolRadius + 2);
                Point2D model = new Point2D(m_dCentreX + (e.X - ClientSize.Width / 2.0) / m_dPixelsPerMetre,
                                            m_dCentreY - (e.Y - ClientSize.Height / 2.0) / m_dPixelsPerMetre);
                ContextMenuEvent(hit.Value != null ? hit.Key : -1, hit.Value != null ? hit.Value.Type : default(ObjectType), model, PointToScreen(e.Location));
            }
            base.OnMouseUp(e);
        }

        #endregion

        #region Drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (!m_bInitialized)
            {
                return;
            }

            g.SmoothingMode = m_bHighQualityRendering ? SmoothingMode.AntiAlias : SmoothingMode.HighSpeed;
            g.TextRenderingHint = m_bHighQualityRendering ? TextRenderingHint.AntiAlias : TextRenderingHint.SystemDefault;

            if (m_Objects.TryGetValue(m_nPinnedObject, out ChartObject pinned))
            {
                m_dCentreX = pinned.Position.X;
                m_dCentreY = pinned.Position.Y;
            }

            using (Font font = new Font(Font.FontFamily, 11F, GraphicsUnit.Pixel))
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                DrawPolarItems(g, font, textBrush);
                DrawAcousticPaths(g);
                if (m_bShowRangeBearingLines)
                {
                    DrawRangeBearingLines(g, textBrush);
                }
                DrawObjects(g, font, textBrush);
                if (m_bShowMiniNorthUpSymbol)
                {
                    DrawNorthSymbol(g, font, textBrush);
                }
                if (m_bShowScaleBar)
                {
                    DrawScaleBar(g, font, textBrush);
                }
            }

            if (m_bShowInfoText)
            {
                DrawInfoTexts(g);
            }
            if (m_bShowBannerMessage && m_sBannerMessage.Length > 0)
            {
                DrawBanner(g);
            }
            if (m_dAmountBrighter != 0.0)
            {
                using (Brush veil = new SolidBrush(Color.FromArgb((int)(Math.Abs(m_dAmountBrighter) * 255), m_dAmountBrighter > 0 ? Color.White : Color.Black)))
                {
                    g.FillRectangle(veil, ClientRectangle);
                }
            }
        }

        private void DrawPolarItems(Graphics g, Font font, Brush textBrush)
        {
            PointF centre = ToScreen(PolarCentre());
            float halfDiagonal = (float)Math.Sqrt(ClientSize.Width * ClientSize.Width + ClientSize.Height * ClientSize.Height) / 2F;

            using (Pen gridPen = new Pen(s_GridColour))
            {
                if (m_bShowPolarGrid)
                {
                    // About four rings across half the shorter side, each labelled with its range.
                    double step = NiceStep(Math.Min(ClientSize.Width, ClientSize.Height) / 2.0 / m_dPixelsPerMetre / 4.0);
                    double farthest = (halfDiagonal + Distance2D(centre, ClientSize.Width / 2F, ClientSize.Height / 2F)) / m_dPixelsPerMetre;
                    for (double r = step; r <= farthest; r += step)
                    {
                        float radius = (float)(r * m_dPixelsPerMetre);
                        g.DrawEllipse(gridPen, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);
                        g.DrawString(FormatDistance(r), font, textBrush, centre.X + radius * 0.7071F, centre.Y - radius * 0.7071F);
                    }
                }

                if (m_bShowPolarNSEWAxes)
                {
                    g.DrawLine(gridPen, centre.X, 0, centre.X, ClientSize.Height);
                    g.DrawLine(gridPen, 0, centre.Y, ClientSize.Width, centre.Y);
                    g.DrawString("N", font, textBrush, centre.X + 3, 2);
                    g.DrawString("S", font, textBrush, centre.X + 3, ClientSize.Height - font.Height - 2);
                    g.DrawString("E", font, textBrush, ClientSize.Width - font.Height, centre.Y + 3);
                    g.DrawString("W", font, textBrush, 2, centre.Y + 3);
                }

                if (m_bShowPolarCompassRing)
                {
                    // Fixed on screen around the polar centre: ticks every 10 degrees, bearings
                    // every 30.
                    float radius = Math.Min(ClientSize.Width, ClientSize.Height) * 0.45F;
                    g.DrawEllipse(gridPen, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);
                    for (int degrees = 0; degrees < 360; degrees += 10)
                    {
                        double angle = degrees * Math.PI / 180.0;
                        float sin = (float)Math.Sin(angle), cos = (float)Math.Cos(angle);
                        float inner = degrees % 30 == 0 ? radius - 10 : radius - 5;
                        g.DrawLine(gridPen, centre.X + inner * sin, centre.Y - inner * cos, centre.X + radius * sin, centre.Y - radius * cos);
                        if (degrees % 30 == 0)
                        {
                            string text = degrees.ToString("000");
                            SizeF size = g.MeasureString(text, font);
                            float labelRadius = radius + size.Height;
                            g.DrawString(text, font, textBrush, centre.X + labelRadius * sin - size.Width / 2, centre.Y - labelRadius * cos - size.Height / 2);
                        }
                    }
                }
            }
        }

        private static float Distance2D(PointF p, float x, float y)
        {
            return (float)Math.Sqrt((p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y));
        }

        private void DrawAcousticPaths(Graphics g)
        {
            foreach (AcousticPath path in m_Paths)
            {
                if (!m_Objects.TryGetValue(path.From, out ChartObject from) || !m_Objects.TryGetValue(path.To, out ChartObject to))
                {
                    continue;
                }

                PointF start = ToScreen(from.Position);
                PointF end = ToScreen(to.Position);
                // A curved path bows out to the left of its direction by a fifth of its length.
                PointF control = new PointF((start.X + end.X) / 2 - (end.Y - start.Y) / 5, (start.Y + end.Y) / 2 + (end.X - start.X) / 5);
                Color colour = path.State == AcousticPathState.UnPings ? s_UnPingsPathColour : ForeColor;

                if (m_bShowAcousticPaths)
                {
                    using (Pen pen = new Pen(colour, 2F))
                    {
                        if (m_bShowAnimatedAcousticPaths)
                        {
                            pen.DashStyle = DashStyle.Dash;
                            pen.DashOffset = -m_fDashOffset;
                        }

                        if (m_bShowCurvedAcousticPaths)
                        {
                            g.DrawBezier(pen, start, control, control, end);
                        }
                        else
                        {
                            g.DrawLine(pen, start, end);
                        }
                    }
                }

                if (m_bShowPulsedAcousticPaths)
                {
                    float t = (float)path.Phase;
                    PointF pulse = m_bShowCurvedAcousticPaths
                        ? new PointF((1 - t) * (1 - t) * start.X + 2 * t * (1 - t) * control.X + t * t * end.X,
                                     (1 - t) * (1 - t) * start.Y + 2 * t * (1 - t) * control.Y + t * t * end.Y)
                        : new PointF(start.X + t * (end.X - start.X), start.Y + t * (end.Y - start.Y));
                    using (Brush brush = new SolidBrush(Color.White))
                    {
                        g.FillEllipse(brush, pulse.X - 3, pulse.Y - 3, 6, 6);
                    }
                }
            }
        }

        private void DrawObjects(Graphics g, Font font, Brush textBrush)
        {
            foreach (KeyValuePair<long, ChartObject> entry in m_Objects)
            {
                ChartObject chartObject = entry.Value;
                if (chartObject.Type == ObjectType.TARGET_FIX || chartObject.Type == ObjectType.MEAN_FIX)
                {
                    DrawFix(g, font, chartObject);
                    continue;
                }
                Color colour = chartObject.Type == ObjectType.Transceiver ? s_TransceiverColour : s_PingerColour;

                if (m_bShowHistory && chartObject.History.Count > 0)
                {
                    using (Brush trail = new SolidBrush(Color.FromArgb(140, colour)))
                    {
                        foreach (Point2D old in chartObject.History)
                        {
                            PointF p = ToScreen(old);
                            g.FillRectangle(trail, p.X - 1, p.Y - 1, 2, 2);
                        }
                    }
                }

                PointF at = ToScreen(chartObject.Position);
                using (Brush fill = new SolidBrush(colour))
                using (Pen outline = new Pen(colour, 2F))
                {
                    if (chartObject.Type == ObjectType.Transceiver)
                    {
                        // An upward triangle for the transceiver.
                        g.FillPolygon(fill, new[]
                        {
                            new PointF(at.X, at.Y - cSymbolRadius),
                            new PointF(at.X + cSymbolRadius, at.Y + cSymbolRadius),
                            new PointF(at.X - cSymbolRadius, at.Y + cSymbolRadius)
                        });
                    }
                    else
                    {
                        // A ringed dot for the pinger.
                        g.DrawEllipse(outline, at.X - cSymbolRadius, at.Y - cSymbolRadius, 2 * cSymbolRadius, 2 * cSymbolRadius);
                        g.FillEllipse(fill, at.X - 3, at.Y - 3, 6, 6);
                    }

                    if (m_bShowPinSymbol && entry.Key == m_nPinnedObject)
                    {
                        g.DrawLine(outline, at.X + cSymbolRadius, at.Y - cSymbolRadius, at.X + 2 * cSymbolRadius, at.Y - 2 * cSymbolRadius);
                        g.FillEllipse(fill, at.X + 2 * cSymbolRadius - 3, at.Y - 2 * cSymbolRadius - 3, 6, 6);
                    }
                }

                if (m_bShowBeaconLabels && !string.IsNullOrEmpty(chartObject.Name))
                {
                    g.DrawString(chartObject.Name, font, textBrush, at.X + cSymbolRadius + 2, at.Y + cSymbolRadius - 2);
                }
            }
        }

        /// <summary>
        /// A fix is a small dot (grey once rejected, hidden unless ShowFixPoints); the mean fix a
        /// ringed cross with its watch circles, each labelled on its rim.
        /// </summary>
        private void DrawFix(Graphics g, Font font, ChartObject fix)
        {
            PointF at = ToScreen(fix.Position);
            if (fix.Type == ObjectType.TARGET_FIX)
            {
                if (ShowFixPoints)
                {
                    using (Brush dot = new SolidBrush(fix.Rejected ? Color.DimGray : Color.LimeGreen))
                    {
                        g.FillEllipse(dot, at.X - 2, at.Y - 2, 4, 4);
                    }
                }
                return;
            }

            if (ShowWatchCircles && fix.WatchCirclesVisible)
            {
                DrawWatchCircle(g, font, at, fix.InnerRadius, fix.InnerStatus, fix.InnerLabel);
                DrawWatchCircle(g, font, at, fix.OuterRadius, fix.OuterStatus, fix.OuterLabel);
            }
            using (Pen cross = new Pen(Color.White, 2F))
            {
                g.DrawEllipse(cross, at.X - 5, at.Y - 5, 10, 10);
                g.DrawLine(cross, at.X - cSymbolRadius - 3, at.Y, at.X + cSymbolRadius + 3, at.Y);
                g.DrawLine(cross, at.X, at.Y - cSymbolRadius - 3, at.X, at.Y + cSymbolRadius + 3);
            }
        }

        /// <summary>
        /// Red when outside or alarmed, orange when warned, green otherwise.
        /// </summary>
        private void DrawWatchCircle(Graphics g, Font font, PointF centre, double radiusMetres, WatchStatus status, string label)
        {
            float radius = (float)(radiusMetres * m_dPixelsPerMetre);
            if (!(radius > 0))
            {
                return;
            }

            Color colour = status == WatchStatus.Outside || status == WatchStatus.AlarmSet ? Color.Red
                         : status == WatchStatus.WarningSet ? Color.Orange : Color.LimeGreen;
            using (Pen pen = new Pen(colour, 1.5F))
            using (Brush text = new SolidBrush(colour))
            {
                g.DrawEllipse(pen, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);
                g.DrawString(label, font, text, centre.X + radius * 0.7071F + 2, centre.Y - radius * 0.7071F - font.Height);
            }
        }

        /// <summary>
        /// From each transceiver to each pinger, labelled at the middle with range and bearing,
        /// e.g. "50.0 m 036.9°".
        /// </summary>
        private void DrawRangeBearingLines(Graphics g, Brush textBrush)
        {
            List<ChartObject> transceivers = m_Objects.Values.Where(o => o.Type == ObjectType.Transceiver).ToList();
            List<ChartObject> pingers = m_Objects.Values.Where(o => o.Type == ObjectType.Pinger).ToList();

            using (Font font = new Font(Font.FontFamily, m_bShowRangeBearingLargeFont ? 18F : 11F, GraphicsUnit.Pixel))
            using (Pen pen = new Pen(ForeColor) { DashStyle = DashStyle.Dot })
            {
                foreach (ChartObject transceiver in transceivers)
                {
                    foreach (ChartObject pinger in pingers)
                    {
                        PointF start = ToScreen(transceiver.Position);
                        PointF end = ToScreen(pinger.Position);
                        g.DrawLine(pen, start, end);

                        string text = FormatDistance(Distance(transceiver.Position, pinger.Position)) + " " +
                                      Bearing(transceiver.Position, pinger.Position).ToString("000.0") + "°";
                        g.DrawString(text, font, textBrush, (start.X + end.X) / 2 + 4, (start.Y + end.Y) / 2 + 4);
                    }
                }
            }
        }

        private void DrawNorthSymbol(Graphics g, Font font, Brush textBrush)
        {
            float x = ClientSize.Width - 24, y = 28;
            using (Brush fill = new SolidBrush(ForeColor))
            {
                g.FillPolygon(fill, new[] { new PointF(x, y - 14), new PointF(x + 6, y + 6), new PointF(x, y + 2), new PointF(x - 6, y + 6) });
            }
            g.DrawString("N", font, textBrush, x - 4, y + 7);
        }

        /// <summary>
        /// A bar a nice length long, about a fifth of the width, at the bottom centre.
        /// </summary>
        private void DrawScaleBar(Graphics g, Font font, Brush textBrush)
        {
            double metres = NiceStep(ClientSize.Width / 5.0 / m_dPixelsPerMetre);
            float length = (float)(metres * m_dPixelsPerMetre);
            float x = (ClientSize.Width - length) / 2F, y = ClientSize.Height - 12;
            using (Pen pen = new Pen(ForeColor, 2F))
            {
                g.DrawLine(pen, x, y, x + length, y);
                g.DrawLine(pen, x, y - 5, x, y);
                g.DrawLine(pen, x + length, y - 5, x + length, y);
            }
            string text = FormatDistance(metres);
            SizeF size = g.MeasureString(text, font);
            g.DrawString(text, font, textBrush, x + (length - size.Width) / 2, y - size.Height - 3);
        }

        /// <summary>
        /// Each corner shows its label over its data, each at its own pixel height.
        /// </summary>
        private void DrawInfoTexts(Graphics g)
        {
            for (int corner = 0; corner < m_InfoTexts.Length; corner++)
            {
                InfoText info = m_InfoTexts[corner];
                if (info.Label.Length == 0 && info.Data.Length == 0)
                {
                    continue;
                }

                using (Font labelFont = new Font(Font.FontFamily, info.LabelFontHeight, GraphicsUnit.Pixel))
                using (Font dataFont = new Font(Font.FontFamily, info.DataFontHeight, GraphicsUnit.Pixel))
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    SizeF labelSize = g.MeasureString(info.Label, labelFont);
                    SizeF dataSize = g.MeasureString(info.Data, dataFont);
                    bool right = corner == 1 || corner == 3;
                    bool bottom = corner >= 2;
                    float top = bottom ? ClientSize.Height - labelSize.Height - dataSize.Height - 4 : 4;
                    g.DrawString(info.Label, labelFont, brush, right ? ClientSize.Width - labelSize.Width - 4 : 4, top);
                    g.DrawString(info.Data, dataFont, brush, right ? ClientSize.Width - dataSize.Width - 4 : 4, top + labelSize.Height);
                }
            }
        }

        private void DrawBanner(Graphics g)
        {
            using (Font font = new Font(Font.FontFamily, 16F, FontStyle.Bold, GraphicsUnit.Pixel))
            using (Brush back = new SolidBrush(Color.FromArgb(160, Color.DarkRed)))
            using (Brush text = new SolidBrush(Color.White))
            {
                SizeF size = g.MeasureString(m_sBannerMessage, font);
                RectangleF band = new RectangleF(0, 0, ClientSize.Width, size.Height + 6);
                g.FillRectangle(back, band);
                g.DrawString(m_sBannerMessage, font, text, (ClientSize.Width - size.Width) / 2, 3);
            }
        }

        /// <summary>
        /// In the chart's Unit: metres to one decimal below 1000 m and whole above (no unit name
        /// for None), feet to one decimal, whole yards-feet-inches, nautical miles to three
        /// decimals.
        /// </summary>
        private string FormatDistance(double metres)
        {
            switch (Unit)
            {
                case Unit.FeetAndDecimalFeet:
                    return (metres / 0.3048).ToString("0.0") + " ft";
                case Unit.YardsFeetInches:
                    long inches = (long)Math.Round(metres / 0.0254);
                    return string.Format("{0} yd {1} ft {2} in", inches / 36, inches % 36 / 12, inches % 12);
                case Unit.IntlNauticalMiles:
                    return (metres / 1852.0).ToString("0.000") + " NM";
                default:
                    return (metres < 1000.0 ? metres.ToString("0.0") : metres.ToString("0")) + (Unit == Unit.None ? string.Empty : " m");
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_AnimationTimer != null)
            {
                m_AnimationTimer.Dispose();
                m_AnimationTimer = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Which way up the chart is drawn; without a heading to follow, heading up shows as north up.
    /// </summary>
    public enum ChartOrientation
    {
        NorthUp,
        HeadingUp
    }

    public enum GridStyle
    {
        NoGrid
    }

    /// <summary>
    /// What mouse actions on the chart do; Normal pans (when allowed).
    /// </summary>
    public enum UIMode
    {
        Normal
    }

    public enum RunLineType
    {
        Standard
    }

    public enum Unit
    {
        Metres,
        None,
        FeetAndDecimalFeet,
        YardsFeetInches,
        IntlNauticalMiles
    }

    public enum ObjectType
    {
        Transceiver,
        Pinger,
        TARGET_FIX,
        MEAN_FIX
    }

    /// <summary>
    /// How a watch circle is coloured: Outside and AlarmSet red, WarningSet orange, the rest green.
    /// </summary>
    public enum WatchStatus
    {
        None,
        Inside,
        Outside,
        AlarmSet,
        AlarmNotSet,
        WarningSet,
        WarningNotSet,
        TIMING_OK
    }

    /// <summary>
    /// What an acoustic path shows; UnPings is a pinger heard by a transceiver without being asked.
    /// </summary>
    public enum AcousticPathState
    {
        UnPings
    }
}
