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
 * Objects of the main chart (beacons, vessels, vehicles, way points, vehicle reference points)
 * carry a colour, a heading arrow, a DXF outline scaled to a size in metres, an error ellipse,
 * a single or double watch circle, depth alarm states and extra INS / least-squares positions.
 * The mouse acts by InteractionMode: pan, measure range and bearing, add a way point (raising
 * ObjectCreatedEvent), drag a movable object (ObjectMovedEvent), draw a region, lay a run line
 * template, or read the coordinates under the cursor; each completed action raises
 * UIInteractionCompleteEvent. The wheel and ZoomAtPoint zoom about a point (ZoomChangeEvent).
 * Bow or stern up turns the chart with SetChartHeading. A DXF backdrop sits at a user offset.
 * The view and display settings save to and load from job XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.D2DChartCore;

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
            public bool SingleCircleVisible;
            public double SingleRadius;
            public WatchStatus SingleStatus;
            public Color? Colour;
            public double Heading = double.NaN;
            public bool HeadingVisible;
            public bool Movable;
            public double ErrorMinor = double.NaN;
            public double ErrorMajor = double.NaN;
            public double ErrorTheta;
            public readonly Dictionary<long, bool> DepthAlarms = new Dictionary<long, bool>();
            public readonly Dictionary<AdditionalType, Point2D> Additional = new Dictionary<AdditionalType, Point2D>();
            public readonly Dictionary<AdditionalType, double> AdditionalHeading = new Dictionary<AdditionalType, double>();
            public long ShapeId = -1;
            public bool ShapeVisible;
            public SizeF ShapeSizeMetres;
            public Color ShapeColour = Color.White;
            public Point2D CrpToCentre;
        }

        public delegate void ContextMenuDelegate(long uid, ObjectType type, Point2D modelUnits, Point screenPoint);
        public delegate void ObjectCreatedDelegate(ObjectType type, Point2D modelUnits);
        public delegate void ObjectMovedDelegate(long uid, ObjectType type, Point2D modelUnits);
        public delegate void ZoomChangeDelegate(Point zoomPoint, float pixelsPerUnits);
        public delegate void PinnedObjectChangedDelegate(long uid, ObjectType type);
        public delegate void UIInteractionCompleteDelegate(UIMode interactionCompleted);

        public event ContextMenuDelegate ContextMenuEvent;
        public event ObjectCreatedDelegate ObjectCreatedEvent;
        public event ObjectMovedDelegate ObjectMovedEvent;
        public event ZoomChangeDelegate ZoomChangeEvent;
        public event PinnedObjectChangedDelegate PinnedObjectChangedEvent;
        public event UIInteractionCompleteDelegate UIInteractionCompleteEvent;

        private class AcousticPath
        {
            public long From;
            public long To;
            public AcousticPathState State;
            public int PulsesLeft;
            public double Phase;
            public bool Reverse;
            public bool Alternate;
        }

        /// <summary>
        /// A template of run lines in world metres, each line a polyline.
        /// </summary>
        private class RunLine
        {
            public readonly List<Point2D[]> Lines = new List<Point2D[]>();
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

        /// <summary>
        /// The boxes down the right edge (InfoBox MiddleRight, between the top and bottom right
        /// corners) and down the left (User1, InsDifference), keyed by box.
        /// </summary>
        private readonly Dictionary<InfoBox, InfoText> m_SideBoxes = new Dictionary<InfoBox, InfoText>();
        private readonly Dictionary<long, Ixmebex.Dxf.Dxf> m_Shapes = new Dictionary<long, Ixmebex.Dxf.Dxf>();
        private readonly List<RectangleF> m_Regions = new List<RectangleF>();
        private readonly List<RunLine> m_RunLines = new List<RunLine>();
        private Ixmebex.Dxf.Dxf m_Backdrop;
        private double m_dBackdropUnitMetres = 1.0;
        private Point2D m_BackdropOffset;
        private IGeodesyHelper m_Geodesy;
        private double m_dChartHeading;
        private double m_dErrorEllipseScale = 1.0;
        private Color m_BannerColour = Color.FromArgb(160, Color.DarkRed);

        /// <summary>
        /// The mouse action under way: its start and latest points in world metres, and the object
        /// being dragged (-1 for none).
        /// </summary>
        private bool m_bDragging;
        private Point2D m_DragStart;
        private Point2D m_DragEnd;
        private long m_nDragObject = -1;
        private bool m_bShowMeasure;
        private Point m_MousePoint;
        private bool m_bMouseInside;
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
        public bool ShowRegions { get; set; } = true;
        public bool ShowRunLines { get; set; }
        public bool ShowVehicleReferencePoints { get; set; }
        public bool ShowVehicleReferencePointLabels { get; set; }
        public bool ShowWatchCircles { get; set; }
        public bool ShowWayPoints { get; set; }
        public bool ShowWayPointLabels { get; set; }

        public bool IsInitialized => m_bInitialized;
        public float PixelsPerUnit => (float)m_dPixelsPerMetre;

        /// <summary>
        /// The banner band's colour, alpha included.
        /// </summary>
        public SharpDX.Color4 BannerColor
        {
            get => new SharpDX.Color4(m_BannerColour.R / 255F, m_BannerColour.G / 255F, m_BannerColour.B / 255F, m_BannerColour.A / 255F);
            set => m_BannerColour = Redraw(Color.FromArgb(ToByte(value.Alpha), ToByte(value.Red), ToByte(value.Green), ToByte(value.Blue)));
        }

        private static int ToByte(float level)
        {
            return (int)Math.Round(Math.Max(0F, Math.Min(1F, level)) * 255F);
        }

        /// <summary>
        /// Setting a different object raises PinnedObjectChangedEvent with its type (the default
        /// type when unpinned or unknown).
        /// </summary>
        public long PinnedObject
        {
            get => m_nPinnedObject;
            set
            {
                if (value == m_nPinnedObject)
                {
                    return;
                }
                m_nPinnedObject = Redraw(value);
                PinnedObjectChangedEvent?.Invoke(value, m_Objects.TryGetValue(value, out ChartObject o) ? o.Type : default(ObjectType));
            }
        }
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

        public void SetObjectSingleWatchCircleVisibility(long id, bool visible, bool refresh = true)
        {
            SetOn(id, refresh, o => o.SingleCircleVisible = visible);
        }

        public void SetObjectSingleWatchCircleRadius(long id, double radiusMetres, bool refresh = true)
        {
            SetOn(id, refresh, o => o.SingleRadius = radiusMetres);
        }

        public void SetObjectSingleWatchCircleStatus(long id, WatchStatus status, bool refresh = true)
        {
            SetOn(id, refresh, o => o.SingleStatus = status);
        }

        public void SetObjectName(long id, string name, bool refresh = true)
        {
            SetOn(id, refresh, o => o.Name = name);
        }

        /// <summary>
        /// Replaces the colour the object's type would give it.
        /// </summary>
        public void SetObjectPrimaryColor(long id, Color colour, bool refresh = true)
        {
            SetOn(id, refresh, o => o.Colour = colour);
        }

        /// <summary>
        /// A beacon's state changed: it keeps its place, trail and settings under the new type.
        /// </summary>
        public void ChangeBeaconType(long id, ObjectType type, bool refresh = true)
        {
            SetOn(id, refresh, o => o.Type = type);
        }

        /// <summary>
        /// Degrees clockwise from grid north; the arrow shows while ShowHeadingArrows is on.
        /// </summary>
        public void SetObjectPrimaryHeading(long id, double heading, bool refresh = true)
        {
            SetOn(id, refresh, o => o.Heading = heading);
        }

        public void SetObjectHeadingVisible(long id, bool visible, bool refresh = true)
        {
            SetOn(id, refresh, o => o.HeadingVisible = visible);
        }

        /// <summary>
        /// Lets MoveObject mode drag the object.
        /// </summary>
        public void SetObjectMovableByMouse(long id, bool movable, bool refresh = true)
        {
            SetOn(id, refresh, o => o.Movable = movable);
        }

        /// <summary>
        /// One standard deviation ellipse in metres about the object, its major axis theta degrees
        /// clockwise from grid north, drawn times the error ellipse scale factor.
        /// </summary>
        public void SetObjectErrorEllipse(long id, double minorMetres, double majorMetres, double thetaDegrees, bool refresh = true)
        {
            SetOn(id, refresh, o =>
            {
                o.ErrorMinor = minorMetres;
                o.ErrorMajor = majorMetres;
                o.ErrorTheta = thetaDegrees;
            });
        }

        public double GetErrorEllipseScaleFactor()
        {
            return m_dErrorEllipseScale;
        }

        public void SetErrorEllipseScaleFactor(double scaleFactor, bool refresh = true)
        {
            m_dErrorEllipseScale = scaleFactor;
            RedrawIf(refresh);
        }

        /// <summary>
        /// A second position from another source (INS pass-through, or the raw least-squares fix
        /// shown while ShowRawAcousticPositions is on), drawn small beside the object.
        /// </summary>
        public void SetObjectAdditionalPosition(long id, AdditionalType type, Point3D position, bool refresh = true)
        {
            SetOn(id, refresh, o => o.Additional[type] = new Point2D(position.X, position.Y));
        }

        public void SetObjectAdditionalHeading(long id, AdditionalType type, double heading, bool refresh = true)
        {
            SetOn(id, refresh, o => o.AdditionalHeading[type] = heading);
        }

        /// <summary>
        /// Records whether the depth threshold frame thresholdId holds the object in alarm (any
        /// threshold in alarm rings the object red); clearAll drops the threshold's state instead.
        /// True when the object held a state for that threshold before the call.
        /// </summary>
        public bool SetObjectDepthAlarmStatus(long id, long thresholdId, bool inAlarm, bool clearAll)
        {
            if (!m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                return false;
            }

            bool held = chartObject.DepthAlarms.Remove(thresholdId);
            if (!clearAll)
            {
                chartObject.DepthAlarms[thresholdId] = inAlarm;
            }
            return held;
        }

        /// <summary>
        /// Builds outline shapeId from DXF text; the unit only matters to a backdrop, since an
        /// outline is stretched to its object's size. Text that does not decode leaves no shape.
        /// </summary>
        public void CreateVesselShapeFromDxfString(long shapeId, string dxf, Unit unit)
        {
            Ixmebex.Dxf.Dxf shape = DecodeDxf(dxf);
            if (shape != null)
            {
                m_Shapes[shapeId] = shape;
            }
            else
            {
                m_Shapes.Remove(shapeId);
            }
        }

        public void SetObjectShape(long id, long shapeId, bool refresh = true)
        {
            SetOn(id, refresh, o => o.ShapeId = shapeId);
        }

        public void SetObjectShapeRequiredSizeMetres(long id, double widthMetres, double lengthMetres, bool refresh = true)
        {
            SetOn(id, refresh, o => o.ShapeSizeMetres = new SizeF((float)widthMetres, (float)lengthMetres));
        }

        public void SetObjectShapeColor(long id, Color colour, bool refresh = true)
        {
            SetOn(id, refresh, o => o.ShapeColour = colour);
        }

        /// <summary>
        /// Where the outline's centre lies from the object's reference point: X to starboard,
        /// Y forward, in metres.
        /// </summary>
        public void SetObjectCrpToCentreMetres(long id, Point2D crpToCentre, bool refresh = true)
        {
            SetOn(id, refresh, o => o.CrpToCentre = crpToCentre);
        }

        /// <summary>
        /// A visible outline with a shape and a size is drawn in place of the object's symbol.
        /// </summary>
        public void SetObjectShapeVisible(long id, bool visible, bool refresh = true)
        {
            SetOn(id, refresh, o => o.ShapeVisible = visible);
        }

        /// <summary>
        /// The backdrop drawing's units: feet, yards and nautical miles are scaled to metres; any
        /// other unit is taken as metres. It is drawn while ShowBackdrop is on.
        /// </summary>
        public void CreateBackdropFromDxfString(string dxf, Unit unit)
        {
            m_Backdrop = DecodeDxf(dxf);
            m_dBackdropUnitMetres = MetresPer(unit);
            Invalidate();
        }

        public void RemoveBackdrop(bool refresh = true)
        {
            m_Backdrop = null;
            RedrawIf(refresh);
        }

        /// <summary>
        /// Where the backdrop's origin lies on the chart, in metres.
        /// </summary>
        public void SetUserDefinedBackdropOffset(Point2D offset, bool refresh = true)
        {
            m_BackdropOffset = offset;
            RedrawIf(refresh);
        }

        private static Ixmebex.Dxf.Dxf DecodeDxf(string dxf)
        {
            Ixmebex.Dxf.Dxf drawing = new Ixmebex.Dxf.Dxf();
            bool decoded = !string.IsNullOrEmpty(dxf) && drawing.DecodeString(dxf);
            return decoded && drawing.Extent != null && drawing.Extent.Width > 0 && drawing.Extent.Height > 0 ? drawing : null;
        }

        private static double MetresPer(Unit unit)
        {
            switch (unit)
            {
                case Unit.FeetAndDecimalFeet:
                    return 0.3048;
                case Unit.YardsFeetInches:
                    return 0.9144;
                case Unit.IntlNauticalMiles:
                    return 1852.0;
                default:
                    return 1.0;
            }
        }

        /// <summary>
        /// The heading the chart turns to in bow-up (or from, in stern-up) orientation.
        /// </summary>
        public void SetChartHeading(double heading, bool refresh = true)
        {
            m_dChartHeading = heading;
            RedrawIf(refresh);
        }

        public void InjectGeodesyInterface(IGeodesyHelper geodesy)
        {
            m_Geodesy = geodesy;
        }

        public void SetInfoBoxLabel(InfoBox box, string label, bool refresh = true)
        {
            Box(box).Label = label ?? string.Empty;
            RedrawIf(refresh);
        }

        public void SetInfoBoxData(InfoBox box, string data, bool refresh = true)
        {
            Box(box).Data = data ?? string.Empty;
            RedrawIf(refresh);
        }

        private InfoText Box(InfoBox box)
        {
            switch (box)
            {
                case InfoBox.TopLeft:
                    return m_InfoTexts[0];
                case InfoBox.TopRight:
                    return m_InfoTexts[1];
                case InfoBox.BottomLeft:
                    return m_InfoTexts[2];
                case InfoBox.BottomRight:
                    return m_InfoTexts[3];
            }
            if (!m_SideBoxes.TryGetValue(box, out InfoText info))
            {
                m_SideBoxes[box] = info = new InfoText();
            }
            return info;
        }

        /// <summary>
        /// Clears every object's trail.
        /// </summary>
        public void ResetChartHistory(bool refresh = true)
        {
            foreach (ChartObject chartObject in m_Objects.Values)
            {
                chartObject.History.Clear();
            }
            RedrawIf(refresh);
        }

        public void RemoveAllObjectsExcept(ICollection<long> keep, bool refresh = true)
        {
            foreach (long id in m_Objects.Keys.Where(k => !keep.Contains(k)).ToList())
            {
                m_Objects.Remove(id);
            }
            RedrawIf(refresh);
        }

        private void SetOn(long id, bool refresh, Action<ChartObject> set)
        {
            if (m_Objects.TryGetValue(id, out ChartObject chartObject))
            {
                set(chartObject);
                RedrawIf(refresh);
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
        public void SetObjectPrimaryPosition(long id, Point3D position, bool refresh = true)
        {
            SetObjectPrimaryPosition(id, new Point2D(position.X, position.Y), refresh);
        }

        public void SetObjectPrimaryPosition(long id, Point2D position, bool refresh = true)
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
            RedrawIf(refresh);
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
            path.Reverse = false;
            path.Alternate = false;
            Invalidate();
        }

        /// <summary>
        /// Shows the path for about the given seconds (a pulse crosses in one): pulses run out
        /// from the first object, back from the second, or, with both, out and back in turn.
        /// </summary>
        public void PulseAcousticPath(long fromId, long toId, AcousticPathState state, float seconds, bool outbound, bool inbound)
        {
            PulseAcousticPath(fromId, toId, state, (int)Math.Round(seconds));
            AcousticPath path = m_Paths.First(p => p.From == fromId && p.To == toId);
            path.Reverse = inbound && !outbound;
            path.Alternate = inbound && outbound;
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
            ZoomChangeEvent?.Invoke(new Point(ClientSize.Width / 2, ClientSize.Height / 2), (float)m_dPixelsPerMetre);
        }

        /// <summary>
        /// Sets the scale, keeping the world point under the given pixel where it is, and raises
        /// ZoomChangeEvent when the scale changes.
        /// </summary>
        public void ZoomAtPoint(Point screenPoint, float pixelsPerUnit)
        {
            if (!(pixelsPerUnit > 0) || pixelsPerUnit == (float)m_dPixelsPerMetre)
            {
                return;
            }

            Point2D fixedPoint = ToWorld(screenPoint);
            m_dPixelsPerMetre = pixelsPerUnit;
            Point2D moved = ToWorld(screenPoint);
            m_dCentreX += fixedPoint.X - moved.X;
            m_dCentreY += fixedPoint.Y - moved.Y;
            Invalidate();
            ZoomChangeEvent?.Invoke(screenPoint, pixelsPerUnit);
        }

        /// <summary>
        /// Degrees the picture turns anticlockwise: the chart heading for bow up, the heading
        /// plus 180 for stern up, none for north up.
        /// </summary>
        private double ViewRotationDegrees()
        {
            switch (ChartOrientation)
            {
                case ChartOrientation.ShipBowUp:
                    return m_dChartHeading;
                case ChartOrientation.ShipSternUp:
                    return m_dChartHeading + 180.0;
                default:
                    return 0.0;
            }
        }

        private PointF ToScreen(Point2D p)
        {
            double angle = ViewRotationDegrees() * Math.PI / 180.0;
            double dx = p.X - m_dCentreX, dy = p.Y - m_dCentreY;
            double x = dx * Math.Cos(angle) - dy * Math.Sin(angle);
            double y = dx * Math.Sin(angle) + dy * Math.Cos(angle);
            return new PointF((float)(ClientSize.Width / 2.0 + x * m_dPixelsPerMetre),
                              (float)(ClientSize.Height / 2.0 - y * m_dPixelsPerMetre));
        }

        private Point2D ToWorld(PointF screen)
        {
            double angle = ViewRotationDegrees() * Math.PI / 180.0;
            double x = (screen.X - ClientSize.Width / 2.0) / m_dPixelsPerMetre;
            double y = (ClientSize.Height / 2.0 - screen.Y) / m_dPixelsPerMetre;
            return new Point2D(m_dCentreX + x * Math.Cos(angle) + y * Math.Sin(angle),
                               m_dCentreY - x * Math.Sin(angle) + y * Math.Cos(angle));
        }

        /// <summary>
        /// The object whose symbol lies under the pixel, nearest first; -1 for none.
        /// </summary>
        private long HitTest(Point screen)
        {
            long hit = -1;
            float best = cSymbolRadius + 2;
            foreach (KeyValuePair<long, ChartObject> entry in m_Objects)
            {
                float distance = Distance2D(ToScreen(entry.Value.Position), screen.X, screen.Y);
                if (distance <= best)
                {
                    best = distance;
                    hit = entry.Key;
                }
            }
            return hit;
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
                    path.Reverse ^= path.Alternate;
                }
            }

            m_Paths.RemoveAll(p => p.PulsesLeft <= 0);
            Invalidate();
        }

        #endregion

        #region Mouse

        /// <summary>
        /// A left press starts the action of the current mode: a pan (Normal, when allowed), a
        /// measure, a region or run line drag, or the drag of a movable object under the mouse.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_PanStart = e.Location;
            m_DragStart = m_DragEnd = ToWorld(e.Location);
            m_bDragging = false;
            if (e.Button == MouseButtons.Left)
            {
                switch (InteractionMode)
                {
                    case UIMode.Normal:
                        m_bPanning = AllowPanning;
                        break;
                    case UIMode.MoveObject:
                        m_nDragObject = HitTest(e.Location);
                        m_bDragging = m_nDragObject != -1 && m_Objects[m_nDragObject].Movable;
                        break;
                    case UIMode.RangeBearing:
                    case UIMode.DrawRegion:
                    case UIMode.AddRunLine:
                        m_bDragging = true;
                        m_bShowMeasure = InteractionMode == UIMode.RangeBearing;
                        break;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            m_MousePoint = e.Location;
            m_bMouseInside = true;
            if (m_bPanning)
            {
                Point2D from = ToWorld(m_PanStart), to = ToWorld(e.Location);
                m_dCentreX -= to.X - from.X;
                m_dCentreY -= to.Y - from.Y;
                m_PanStart = e.Location;
            }
            else if (m_bDragging)
            {
                m_DragEnd = ToWorld(e.Location);
                if (InteractionMode == UIMode.MoveObject)
                {
                    m_Objects[m_nDragObject].Position = m_DragEnd;
                }
            }
            if (m_bPanning || m_bDragging || InteractionMode == UIMode.MouseCoords)
            {
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_bMouseInside = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// A right click raises ContextMenuEvent. A left release ends the mode's action: a click in
        /// AddWayPoint mode asks for a way point there (ObjectCreatedEvent), a dragged object
        /// reports its new place (ObjectMovedEvent), a measure stays shown, a region or run line
        /// template is kept; each then raises UIInteractionCompleteEvent.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_bPanning = false;
            Point2D model = ToWorld(e.Location);
            if (e.Button == MouseButtons.Right && ContextMenuEvent != null)
            {
                long hit = HitTest(e.Location);
                ContextMenuEvent(hit, hit != -1 ? m_Objects[hit].Type : default(ObjectType), model, PointToScreen(e.Location));
            }
            else if (e.Button == MouseButtons.Left)
            {
                UIMode completed = InteractionMode;
                bool done = true;
                switch (completed)
                {
                    case UIMode.AddWayPoint:
                        ObjectCreatedEvent?.Invoke(ObjectType.Waypoint, model);
                        break;
                    case UIMode.MoveObject:
                        done = m_bDragging;
                        if (done && m_Objects.TryGetValue(m_nDragObject, out ChartObject moved))
                        {
                            moved.Position = model;
                            ObjectMovedEvent?.Invoke(m_nDragObject, moved.Type, model);
                        }
                        break;
                    case UIMode.RangeBearing:
                        m_DragEnd = model;
                        break;
                    case UIMode.DrawRegion:
                        m_Regions.Add(RectangleF.FromLTRB((float)Math.Min(m_DragStart.X, model.X), (float)Math.Min(m_DragStart.Y, model.Y),
                                                          (float)Math.Max(m_DragStart.X, model.X), (float)Math.Max(m_DragStart.Y, model.Y)));
                        break;
                    case UIMode.AddRunLine:
                        m_RunLines.Add(CreateRunLine(m_DragStart, model));
                        break;
                    default:
                        done = false;
                        break;
                }
                m_bDragging = false;
                m_nDragObject = -1;
                Invalidate();
                if (done)
                {
                    UIInteractionCompleteEvent?.Invoke(completed);
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Each notch zooms by a quarter about the mouse.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ZoomAtPoint(e.Location, (float)(m_dPixelsPerMetre * Math.Pow(1.25, e.Delta / 120.0)));
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// A double click pins the object under the mouse, or unpins over empty chart.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && InteractionMode == UIMode.Normal)
            {
                PinnedObject = HitTest(e.Location);
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// The template of SelectedRunLineType laid from start towards end: Standard a single
        /// line; TramLines SelectedRunLineCount parallel lines SelectedRunLineSpacingMetres apart,
        /// centred on the drag; LawnMower the same lines joined end to end; Cardinal lines through
        /// the start north-south and east-west as long as the drag both ways; Circle
        /// SelectedRunLineCount rings about the start, the first through the end.
        /// </summary>
        private RunLine CreateRunLine(Point2D start, Point2D end)
        {
            RunLine runLine = new RunLine();
            double length = Distance(start, end);
            int count = Math.Max(1, SelectedRunLineCount);
            double spacing = SelectedRunLineSpacingMetres;
            switch (SelectedRunLineType)
            {
                case RunLineType.Cardinal:
                    runLine.Lines.Add(new[] { new Point2D(start.X, start.Y - length), new Point2D(start.X, start.Y + length) });
                    runLine.Lines.Add(new[] { new Point2D(start.X - length, start.Y), new Point2D(start.X + length, start.Y) });
                    break;
                case RunLineType.Circle:
                    for (int i = 0; i < count; i++)
                    {
                        double radius = length + i * spacing;
                        runLine.Lines.Add(Enumerable.Range(0, 73).Select(k => new Point2D(start.X + radius * Math.Sin(k * Math.PI / 36), start.Y + radius * Math.Cos(k * Math.PI / 36))).ToArray());
                    }
                    break;
                case RunLineType.TramLines:
                case RunLineType.LawnMower:
                    double ux = length > 0 ? (end.X - start.X) / length : 0, uy = length > 0 ? (end.Y - start.Y) / length : 1;
                    List<Point2D> path = new List<Point2D>();
                    for (int i = 0; i < count; i++)
                    {
                        double offset = (i - (count - 1) / 2.0) * spacing;
                        Point2D a = new Point2D(start.X + uy * offset, start.Y - ux * offset);
                        Point2D b = new Point2D(end.X + uy * offset, end.Y - ux * offset);
                        if (SelectedRunLineType == RunLineType.TramLines)
                        {
                            runLine.Lines.Add(new[] { a, b });
                        }
                        else
                        {
                            path.AddRange(i % 2 == 0 ? new[] { a, b } : new[] { b, a });
                        }
                    }
                    if (path.Count > 0)
                    {
                        runLine.Lines.Add(path.ToArray());
                    }
                    break;
                default:
                    runLine.Lines.Add(new[] { start, end });
                    break;
            }
            return runLine;
        }

        #endregion

        #region Job settings

        /// <summary>
        /// The view and display settings kept with a job, saved as attributes by name.
        /// </summary>
        private static readonly string[] s_JobSettings =
        {
            "AllowPanning", "ChartOrientation", "GridStyle", "InteractionMode", "MaximumHistoryForAllObjects",
            "SelectedRunLineCount", "SelectedRunLineSpacingMetres", "SelectedRunLineType", "PinnedObject",
            "ShowAcousticPaths", "ShowAnimatedAcousticPaths", "ShowBackdrop", "ShowBeaconLabels", "ShowCalibratingBeaconAnimation",
            "ShowCourseMadeGoodArrows", "ShowCurvedAcousticPaths", "ShowErrorEllipses", "ShowHeadingArrows", "ShowHistory",
            "ShowInfoText", "ShowMiniNorthUpSymbol", "ShowPolarCompassRing", "ShowPolarGrid", "ShowPolarNSEWAxes",
            "ShowPulsedAcousticPaths", "ShowRangeBearingLargeFont", "ShowRangeBearingLines", "ShowRawAcousticPositions",
            "ShowRunLines", "ShowScaleBar", "ShowVehicleReferencePoints", "ShowVehicleReferencePointLabels",
            "ShowWatchCircles", "ShowWayPoints", "ShowWayPointLabels", "HighQualityRendering"
        };

        public void SaveJobSpecifiXML(ref XmlDocument doc, ref XmlElement element)
        {
            foreach (string name in s_JobSettings)
            {
                element.SetAttribute(name, Convert.ToString(GetType().GetProperty(name).GetValue(this), CultureInfo.InvariantCulture));
            }
            element.SetAttribute("CentreX", m_dCentreX.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("CentreY", m_dCentreY.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("PixelsPerMetre", m_dPixelsPerMetre.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("ErrorEllipseScaleFactor", m_dErrorEllipseScale.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Settings missing from the element keep their values (traced when asked); a radar-only
        /// product always shows the polar grid with no square grid. False for no element; a value
        /// that does not parse throws.
        /// </summary>
        public bool LoadJobSpecificXML(XmlElement element, bool radarChartOnly, bool logEventIfAttributeNotPresent)
        {
            bool loaded = element != null;
            if (loaded)
            {
                {
                    foreach (string name in s_JobSettings.Concat(new[] { "CentreX", "CentreY", "PixelsPerMetre", "ErrorEllipseScaleFactor" }))
                    {
                        if (!element.HasAttribute(name))
                        {
                            if (logEventIfAttributeNotPresent)
                            {
                                System.Diagnostics.Trace.WriteLine("Chart setting not present: " + name);
                            }
                            continue;
                        }

                        string text = element.GetAttribute(name);
                        System.Reflection.PropertyInfo property = GetType().GetProperty(name);
                        if (property != null)
                        {
                            property.SetValue(this, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(text));
                            continue;
                        }

                        double value = double.Parse(text, CultureInfo.InvariantCulture);
                        switch (name)
                        {
                            case "CentreX": m_dCentreX = value; break;
                            case "CentreY": m_dCentreY = value; break;
                            case "PixelsPerMetre": m_dPixelsPerMetre = value > 0 ? value : m_dPixelsPerMetre; break;
                            default: m_dErrorEllipseScale = value; break;
                        }
                    }
                }
            }
            if (radarChartOnly)
            {
                GridStyle = GridStyle.NoGrid;
                ShowPolarGrid = true;
            }
            Invalidate();
            return loaded;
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
                if (ShowBackdrop && m_Backdrop != null)
                {
                    DrawBackdrop(g);
                }
                DrawGrid(g, font, textBrush);
                DrawPolarItems(g, font, textBrush);
                DrawTemplates(g);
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
                if (m_bShowMeasure)
                {
                    DrawMeasure(g, textBrush);
                }
                if (InteractionMode == UIMode.MouseCoords && m_bMouseInside)
                {
                    DrawMouseCoordinates(g, font, textBrush);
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
                Color colour = path.State == AcousticPathState.UnPings ? s_UnPingsPathColour
                             : path.State == AcousticPathState.eInvalid ? Color.Red : ForeColor;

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
                    float t = (float)(path.Reverse ? 1.0 - path.Phase : path.Phase);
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

        /// <summary>
        /// Each object in its colour: trail, watch circles, error ellipse, extra positions, its
        /// symbol or outline, a red ring while a depth alarm holds it, heading arrow, pin and
        /// label. Way points and vehicle reference points follow their own show settings.
        /// </summary>
        private void DrawObjects(Graphics g, Font font, Brush textBrush)
        {
            foreach (KeyValuePair<long, ChartObject> entry in m_Objects)
            {
                ChartObject chartObject = entry.Value;
                ObjectType type = chartObject.Type;
                if (type == ObjectType.TARGET_FIX || type == ObjectType.MEAN_FIX)
                {
                    DrawFix(g, font, chartObject);
                    continue;
                }
                if ((type == ObjectType.Waypoint && !ShowWayPoints) || (type == ObjectType.VRP && !ShowVehicleReferencePoints))
                {
                    continue;
                }
                Color colour = chartObject.Colour ?? TypeColour(type);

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
                if (ShowWatchCircles && chartObject.SingleCircleVisible)
                {
                    DrawWatchCircle(g, font, at, chartObject.SingleRadius, chartObject.SingleStatus, string.Empty);
                }
                if (ShowWatchCircles && chartObject.WatchCirclesVisible)
                {
                    DrawWatchCircle(g, font, at, chartObject.InnerRadius, chartObject.InnerStatus, chartObject.InnerLabel);
                    DrawWatchCircle(g, font, at, chartObject.OuterRadius, chartObject.OuterStatus, chartObject.OuterLabel);
                }
                if (ShowErrorEllipses && !double.IsNaN(chartObject.ErrorMajor) && !double.IsNaN(chartObject.ErrorMinor))
                {
                    DrawErrorEllipse(g, at, chartObject, colour);
                }
                DrawAdditionalPositions(g, chartObject);

                using (Brush fill = new SolidBrush(colour))
                using (Pen outline = new Pen(colour, 2F))
                {
                    if (chartObject.ShapeVisible && m_Shapes.TryGetValue(chartObject.ShapeId, out Ixmebex.Dxf.Dxf shape) &&
                        chartObject.ShapeSizeMetres.Width > 0 && chartObject.ShapeSizeMetres.Height > 0)
                    {
                        DrawShape(g, at, chartObject, shape);
                    }
                    else
                    {
                        DrawSymbol(g, type, at, fill, outline);
                    }

                    if (chartObject.DepthAlarms.ContainsValue(true))
                    {
                        using (Pen alarm = new Pen(Color.Red, 2F))
                        {
                            g.DrawEllipse(alarm, at.X - cSymbolRadius - 4, at.Y - cSymbolRadius - 4, 2 * cSymbolRadius + 8, 2 * cSymbolRadius + 8);
                        }
                    }
                    if (ShowHeadingArrows && chartObject.HeadingVisible && !double.IsNaN(chartObject.Heading))
                    {
                        DrawHeading(g, outline, at, chartObject.Heading, 4 * cSymbolRadius);
                    }
                    if (m_bShowPinSymbol && entry.Key == m_nPinnedObject)
                    {
                        g.DrawLine(outline, at.X + cSymbolRadius, at.Y - cSymbolRadius, at.X + 2 * cSymbolRadius, at.Y - 2 * cSymbolRadius);
                        g.FillEllipse(fill, at.X + 2 * cSymbolRadius - 3, at.Y - 2 * cSymbolRadius - 3, 6, 6);
                    }
                }

                bool label = type == ObjectType.Waypoint ? ShowWayPointLabels : type == ObjectType.VRP ? ShowVehicleReferencePointLabels : m_bShowBeaconLabels;
                if (label && !string.IsNullOrEmpty(chartObject.Name))
                {
                    g.DrawString(chartObject.Name, font, textBrush, at.X + cSymbolRadius + 2, at.Y + cSymbolRadius - 2);
                }
            }
        }

        /// <summary>
        /// Beacons orange-red (failed calibration red, not used for positioning grey), the
        /// transceiver yellow, vessels and vehicles cyan, way points magenta, the rest white.
        /// </summary>
        private static Color TypeColour(ObjectType type)
        {
            switch (type)
            {
                case ObjectType.Transceiver:
                    return s_TransceiverColour;
                case ObjectType.Pinger:
                case ObjectType.Beacon:
                case ObjectType.BeaconCalibrated:
                case ObjectType.FieldCalibratedBeacon:
                case ObjectType.SupraBeacon:
                    return s_PingerColour;
                case ObjectType.BeaconFailedCalibration:
                    return Color.Red;
                case ObjectType.BeaconNotUsedForPositioning:
                    return Color.Gray;
                case ObjectType.SurfaceVessel:
                case ObjectType.Vehicle:
                    return Color.Cyan;
                case ObjectType.Waypoint:
                    return Color.Magenta;
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// A triangle for the transceiver, vessels and vehicles; a diamond for a way point; a
        /// small square for a vehicle reference point or unknown entity; a ringed dot for beacons
        /// and pingers, with no dot when not used for positioning and crossed when calibration
        /// failed.
        /// </summary>
        private static void DrawSymbol(Graphics g, ObjectType type, PointF at, Brush fill, Pen outline)
        {
            const int r = cSymbolRadius;
            switch (type)
            {
                case ObjectType.Transceiver:
                case ObjectType.SurfaceVessel:
                case ObjectType.Vehicle:
                    g.FillPolygon(fill, new[] { new PointF(at.X, at.Y - r), new PointF(at.X + r, at.Y + r), new PointF(at.X - r, at.Y + r) });
                    break;
                case ObjectType.Waypoint:
                    g.DrawPolygon(outline, new[] { new PointF(at.X, at.Y - r), new PointF(at.X + r, at.Y), new PointF(at.X, at.Y + r), new PointF(at.X - r, at.Y) });
                    break;
                case ObjectType.VRP:
                case ObjectType.UnknownEntity:
                    g.FillRectangle(fill, at.X - 3, at.Y - 3, 6, 6);
                    break;
                default:
                    g.DrawEllipse(outline, at.X - r, at.Y - r, 2 * r, 2 * r);
                    if (type == ObjectType.BeaconFailedCalibration)
                    {
                        g.DrawLine(outline, at.X - r, at.Y - r, at.X + r, at.Y + r);
                        g.DrawLine(outline, at.X - r, at.Y + r, at.X + r, at.Y - r);
                    }
                    else if (type != ObjectType.BeaconNotUsedForPositioning)
                    {
                        g.FillEllipse(fill, at.X - 3, at.Y - 3, 6, 6);
                    }
                    break;
            }
        }

        /// <summary>
        /// A line from the object along the heading, turned with the chart.
        /// </summary>
        private void DrawHeading(Graphics g, Pen pen, PointF at, double heading, float length)
        {
            double angle = (heading - ViewRotationDegrees()) * Math.PI / 180.0;
            g.DrawLine(pen, at, new PointF(at.X + length * (float)Math.Sin(angle), at.Y - length * (float)Math.Cos(angle)));
        }

        private void DrawErrorEllipse(Graphics g, PointF at, ChartObject chartObject, Color colour)
        {
            float major = (float)(chartObject.ErrorMajor * m_dErrorEllipseScale * m_dPixelsPerMetre);
            float minor = (float)(chartObject.ErrorMinor * m_dErrorEllipseScale * m_dPixelsPerMetre);
            GraphicsState state = g.Save();
            g.TranslateTransform(at.X, at.Y);
            g.RotateTransform((float)(chartObject.ErrorTheta - ViewRotationDegrees()));
            using (Pen pen = new Pen(colour, 1F) { DashStyle = DashStyle.Dash })
            {
                g.DrawEllipse(pen, -minor, -major, 2 * minor, 2 * major);
            }
            g.Restore(state);
        }

        /// <summary>
        /// The INS position as a small cyan diamond with its heading; the least-squares fix as a
        /// small white cross while raw acoustic positions are shown.
        /// </summary>
        private void DrawAdditionalPositions(Graphics g, ChartObject chartObject)
        {
            using (Pen pen = new Pen(Color.Cyan, 1.5F))
            {
                if (chartObject.Additional.TryGetValue(AdditionalType.InsPassThrough, out Point2D ins))
                {
                    PointF p = ToScreen(ins);
                    g.DrawPolygon(pen, new[] { new PointF(p.X, p.Y - 4), new PointF(p.X + 4, p.Y), new PointF(p.X, p.Y + 4), new PointF(p.X - 4, p.Y) });
                    if (ShowHeadingArrows && chartObject.AdditionalHeading.TryGetValue(AdditionalType.InsPassThrough, out double heading))
                    {
                        DrawHeading(g, pen, p, heading, 3 * cSymbolRadius);
                    }
                }
                if (ShowRawAcousticPositions && chartObject.Additional.TryGetValue(AdditionalType.LeastSquares, out Point2D raw))
                {
                    PointF p = ToScreen(raw);
                    pen.Color = Color.White;
                    g.DrawLine(pen, p.X - 3, p.Y - 3, p.X + 3, p.Y + 3);
                    g.DrawLine(pen, p.X - 3, p.Y + 3, p.X + 3, p.Y - 3);
                }
            }
        }

        /// <summary>
        /// The outline stretched to the object's size in metres, its centre at the CRP offset,
        /// turned to the object's heading.
        /// </summary>
        private void DrawShape(Graphics g, PointF at, ChartObject chartObject, Ixmebex.Dxf.Dxf shape)
        {
            float ppu = (float)m_dPixelsPerMetre;
            float width = chartObject.ShapeSizeMetres.Width, length = chartObject.ShapeSizeMetres.Height;
            double scaleX = width / shape.Extent.Width, scaleY = length / shape.Extent.Height;
            float centreX = (float)(chartObject.CrpToCentre.X * ppu), centreY = (float)(-chartObject.CrpToCentre.Y * ppu);
            GraphicsState state = g.Save();
            g.TranslateTransform(at.X, at.Y);
            g.RotateTransform((float)((double.IsNaN(chartObject.Heading) ? 0.0 : chartObject.Heading) - ViewRotationDegrees()));
            shape.Color = chartObject.ShapeColour;
            shape.Render(g, ppu, new SizeF(width, length),
                         new PointF((float)(centreX - (shape.Extent.MinX * scaleX + width / 2.0) * ppu),
                                    (float)(centreY - length * ppu + (shape.Extent.MinY * scaleY + length / 2.0) * ppu)));
            g.Restore(state);
        }

        /// <summary>
        /// The backdrop drawing at true size, its origin at the user offset.
        /// </summary>
        private void DrawBackdrop(Graphics g)
        {
            float ppu = (float)m_dPixelsPerMetre;
            SizeF size = new SizeF((float)(m_Backdrop.Extent.Width * m_dBackdropUnitMetres), (float)(m_Backdrop.Extent.Height * m_dBackdropUnitMetres));
            PointF origin = ToScreen(m_BackdropOffset);
            GraphicsState state = g.Save();
            g.TranslateTransform(origin.X, origin.Y);
            g.RotateTransform((float)-ViewRotationDegrees());
            m_Backdrop.Render(g, ppu, size, new PointF(0F, -size.Height * ppu));
            g.Restore(state);
        }

        /// <summary>
        /// Grid lines a nice step apart, about eight across the shorter side: from the pinned
        /// object (else the polar centre) for RelativeToActiveAsset, from the origin otherwise;
        /// labelled with their distance unless Simple.
        /// </summary>
        private void DrawGrid(Graphics g, Font font, Brush textBrush)
        {
            if (GridStyle == GridStyle.NoGrid)
            {
                return;
            }

            Point2D origin = new Point2D(0, 0);
            if (GridStyle == GridStyle.RelativeToActiveAsset)
            {
                origin = m_Objects.TryGetValue(m_nPinnedObject, out ChartObject pinned) ? pinned.Position : PolarCentre();
            }
            double step = NiceStep(Math.Min(ClientSize.Width, ClientSize.Height) / m_dPixelsPerMetre / 8.0);
            Point2D[] corners = { ToWorld(new PointF(0, 0)), ToWorld(new PointF(ClientSize.Width, 0)), ToWorld(new PointF(0, ClientSize.Height)), ToWorld(new PointF(ClientSize.Width, ClientSize.Height)) };
            double minX = corners.Min(c => c.X), maxX = corners.Max(c => c.X), minY = corners.Min(c => c.Y), maxY = corners.Max(c => c.Y);
            using (Pen pen = new Pen(s_GridColour))
            {
                for (double k = Math.Ceiling((minX - origin.X) / step); origin.X + k * step <= maxX; k++)
                {
                    PointF a = ToScreen(new Point2D(origin.X + k * step, minY)), b = ToScreen(new Point2D(origin.X + k * step, maxY));
                    g.DrawLine(pen, a, b);
                    if (GridStyle != GridStyle.Simple)
                    {
                        g.DrawString(FormatDistance(k * step), font, textBrush, (a.X + b.X) / 2 + 2, (a.Y + b.Y) / 2 + 2);
                    }
                }
                for (double k = Math.Ceiling((minY - origin.Y) / step); origin.Y + k * step <= maxY; k++)
                {
                    PointF a = ToScreen(new Point2D(minX, origin.Y + k * step)), b = ToScreen(new Point2D(maxX, origin.Y + k * step));
                    g.DrawLine(pen, a, b);
                    if (GridStyle != GridStyle.Simple)
                    {
                        g.DrawString(FormatDistance(k * step), font, textBrush, (a.X + b.X) / 2 + 2, (a.Y + b.Y) / 2 + 2);
                    }
                }
            }
        }

        /// <summary>
        /// Drawn regions as dotted boxes, run line templates as dashed lines.
        /// </summary>
        private void DrawTemplates(Graphics g)
        {
            using (Pen pen = new Pen(Color.LightGreen, 1.5F))
            {
                if (ShowRegions)
                {
                    pen.DashStyle = DashStyle.Dot;
                    foreach (RectangleF region in m_Regions)
                    {
                        g.DrawPolygon(pen, new[] { new Point2D(region.Left, region.Top), new Point2D(region.Right, region.Top), new Point2D(region.Right, region.Bottom), new Point2D(region.Left, region.Bottom) }.Select(ToScreen).ToArray());
                    }
                }
                if (ShowRunLines)
                {
                    pen.DashStyle = DashStyle.Dash;
                    foreach (Point2D[] line in m_RunLines.SelectMany(r => r.Lines))
                    {
                        g.DrawLines(pen, line.Select(ToScreen).ToArray());
                    }
                }
                if (m_bDragging && (InteractionMode == UIMode.DrawRegion || InteractionMode == UIMode.AddRunLine))
                {
                    pen.DashStyle = DashStyle.Solid;
                    g.DrawLine(pen, ToScreen(m_DragStart), ToScreen(m_DragEnd));
                }
            }
        }

        /// <summary>
        /// The range-bearing measure: a line labelled with its length and bearing.
        /// </summary>
        private void DrawMeasure(Graphics g, Brush textBrush)
        {
            PointF start = ToScreen(m_DragStart), end = ToScreen(m_DragEnd);
            using (Font font = new Font(Font.FontFamily, m_bShowRangeBearingLargeFont ? 18F : 11F, GraphicsUnit.Pixel))
            using (Pen pen = new Pen(Color.White, 1.5F))
            {
                g.DrawLine(pen, start, end);
                g.DrawString(FormatRangeBearing(m_DragStart, m_DragEnd), font, textBrush, end.X + 4, end.Y + 4);
            }
        }

        /// <summary>
        /// The world coordinates under the mouse, with latitude and longitude when a geodesy
        /// helper has been injected.
        /// </summary>
        private void DrawMouseCoordinates(Graphics g, Font font, Brush textBrush)
        {
            g.DrawString(FormatCoordinates(ToWorld(m_MousePoint)), font, textBrush, m_MousePoint.X + 12, m_MousePoint.Y + 12);
        }

        private string FormatCoordinates(Point2D world)
        {
            string text = Unit == Unit.UTMMetre
                ? string.Format(CultureInfo.InvariantCulture, "E {0:0.0} N {1:0.0}", world.X, world.Y)
                : "X " + FormatDistance(world.X) + " Y " + FormatDistance(world.Y);
            if (m_Geodesy != null)
            {
                m_Geodesy.ConvertGridToLatLong(world.X, world.Y, out string longitude, out string latitude);
                text += Environment.NewLine + latitude + " " + longitude;
            }
            return text;
        }

        private string FormatRangeBearing(Point2D from, Point2D to)
        {
            return FormatDistance(Distance(from, to)) + " " + Bearing(from, to).ToString("000.0", CultureInfo.InvariantCulture) + "°";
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

                        string text = FormatRangeBearing(transceiver.Position, pinger.Position);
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
        /// Each corner shows its label over its data, each at its own pixel height; the middle
        /// right box sits halfway down the right edge, the others halfway down the left, one
        /// below the next.
        /// </summary>
        private void DrawInfoTexts(Graphics g)
        {
            int left = 0;
            foreach (KeyValuePair<InfoBox, InfoText> side in m_SideBoxes.OrderBy(b => b.Key))
            {
                InfoText info = side.Value;
                if (info.Label.Length == 0 && info.Data.Length == 0)
                {
                    continue;
                }

                using (Font labelFont = new Font(Font.FontFamily, info.LabelFontHeight, GraphicsUnit.Pixel))
                using (Font dataFont = new Font(Font.FontFamily, info.DataFontHeight / 2, GraphicsUnit.Pixel))
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    SizeF labelSize = g.MeasureString(info.Label, labelFont);
                    SizeF dataSize = g.MeasureString(info.Data, dataFont);
                    bool right = side.Key == InfoBox.MiddleRight;
                    float top = ClientSize.Height / 2F + (right ? 0 : left++ * (labelSize.Height + dataSize.Height));
                    g.DrawString(info.Label, labelFont, brush, right ? ClientSize.Width - labelSize.Width - 4 : 4, top);
                    g.DrawString(info.Data, dataFont, brush, right ? ClientSize.Width - dataSize.Width - 4 : 4, top + labelSize.Height);
                }
            }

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
            using (Brush back = new SolidBrush(m_BannerColour))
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
    /// Which way up the chart is drawn: north, the ship's heading (bow) or its reverse (stern);
    /// Undefined is no choice.
    /// </summary>
    public enum ChartOrientation
    {
        NorthUp,
        ShipBowUp,
        ShipSternUp,
        Undefined
    }

    /// <summary>
    /// Square grid: none, unlabelled, labelled from the origin (Full, Absolute) or labelled from
    /// the pinned object.
    /// </summary>
    public enum GridStyle
    {
        NoGrid,
        Simple,
        Full,
        RelativeToActiveAsset,
        Absolute
    }

    /// <summary>
    /// What a left drag or click on the chart does; Normal pans (when allowed).
    /// </summary>
    public enum UIMode
    {
        Normal,
        RangeBearing,
        AddWayPoint,
        MoveObject,
        DrawRegion,
        AddRunLine,
        MouseCoords
    }

    public enum RunLineType
    {
        Standard,
        LawnMower,
        TramLines,
        Cardinal,
        Circle
    }

    /// <summary>
    /// Distance units of the read-outs (UTMMetre metres on the UTM grid), and the units a DXF
    /// drawing may be in.
    /// </summary>
    public enum Unit
    {
        Metres,
        None,
        FeetAndDecimalFeet,
        YardsFeetInches,
        IntlNauticalMiles,
        UTMMetre,
        Degrees,
        Degrees_Minutes,
        Degrees_Minutes_Seconds,
        Cartesian
    }

    public enum ObjectType
    {
        Transceiver,
        Pinger,
        TARGET_FIX,
        MEAN_FIX,
        UnknownEntity,
        SurfaceVessel,
        Vehicle,
        Beacon,
        BeaconCalibrated,
        BeaconFailedCalibration,
        BeaconNotUsedForPositioning,
        FieldCalibratedBeacon,
        SupraBeacon,
        Waypoint,
        VRP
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
    /// What an acoustic path shows: UnPings (a pinger heard by a transceiver without being asked)
    /// orange, eInvalid red, eValid in the chart's colour.
    /// </summary>
    public enum AcousticPathState
    {
        UnPings,
        eValid,
        eInvalid
    }
}
