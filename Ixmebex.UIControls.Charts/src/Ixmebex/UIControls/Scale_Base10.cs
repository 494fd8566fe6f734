/*
 * Draws a numeric ruler inside a Windows Forms user control and lets the user pan it, zoom it and
 * drag a guide marker along it. MarkerGenerator_Base10 holds the start, span and pixel length and
 * produces the marker list and label text; this control handles layout, painting and mouse input
 * around it. SetScaleSize lays out the scale rectangle and passes the pixel length to the
 * generator. OnPaint then converts each marker from scale pixels to client pixels, honouring
 * ReverseScale, and draws the baseline, ticks, labels, caption and guide. Mouse down picks pan,
 * zoom or guide drag, mouse move updates units from values captured at mouse down, and mouse up
 * clears every mode. Changes that listeners should know about are reported through
 * ScaleChangedEvent, together with the guide's unit value and client pixel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;


namespace Ixmebex.UIControls
{
	/// <summary>
	/// Summary description for Scale.
	/// </summary>
	public class Scale_Base10 : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Handler signature for ScaleChangedEvent; the event arguments carry the change reason
		/// plus the guide's current units and client pixel.
		/// </summary>
		public delegate void ScaleChangedDelegate(object sender, ScaleChangedEventArgs ea);
		/// <summary>
		/// Raised only through FireScaleChangedEvent, which builds the arguments only when at least
		/// one handler is attached.
		/// </summary>
		public event ScaleChangedDelegate ScaleChangedEvent;

		/// <summary>
		/// When true, the pixel conversions mirror scale pixels across the scale length, so units
		/// grow from the end of the scale back toward its start.
		/// </summary>
		private bool m_ReverseScale;
		private Orientation m_ScaleOrientation;
		/// <summary>
		/// Owns start units, span units, pixel span, minimum marker gap and the computed marker
		/// list; most properties here read or write through to it.
		/// </summary>
		private MarkerGenerator_Base10 m_MarkerGenerator = new MarkerGenerator_Base10();
		/// <summary>
		/// Pixels reserved after the scale end; subtracted from the client length in
		/// GetScaleLengthPixels.
		/// </summary>
		private int m_ScaleEndMarginPixels = 20;//in pixels
		/// <summary>
		/// Client offset of scale pixel 0 along the axis; every conversion between scale and client
		/// pixels adds or subtracts it.
		/// </summary>
		private int m_ScaleStartMarginPixels = 10;//in pixels
		private int m_MarkerLengthMinor = 4;//in pixels
		private int m_MarkerLengthSemiMajor = 10;//in pixels
		/// <summary>
		/// Besides drawing major ticks, this length offsets every label and sizes both layout
		/// rectangles, so labels line up in one row whatever the tick length.
		/// </summary>
		private int m_MarkerLengthMajor = 16;//in pixels
		private Color m_ScaleTextColor = Color.SteelBlue;
		private Color m_ScaleLinesColor = Color.SteelBlue;

		/// <summary>
		/// At most one of these is set by a single mouse down. OnMouseMove tests zooming first,
		/// then panning, then guide dragging, and OnMouseUp clears all three.
		/// </summary>
		private bool m_bZooming = false;
		private bool m_bPanning = false;
		private bool m_bDraggingGuide = false;
		
		/// <summary>
		/// Captured at mouse down. Pan and zoom recompute from these fixed values on every move
		/// instead of from deltas, so the clicked unit stays under the cursor and rounding does not
		/// build up.
		/// </summary>
		private double m_HitUnitAtBeginningOfDrag = 0.0;
		private double m_HitPixelAtBeginningOfDrag = 0.0;
		/// <summary>
		/// Unit and scale-pixel pair that stays fixed during a zoom drag, chosen from ZoomReference
		/// at mouse down.
		/// </summary>
		private double m_ZoomReferenceUnitAtBeginningOfDrag = 0.0;
		private double m_ZoomReferencePixelAtBeginningOfDrag = 0.0;

		/// <summary>
		/// The guide's position in scale units. Mouse handling clamps it to the visible range; the
		/// GuideUnits setter does not.
		/// </summary>
		private double m_GuideUnits = 0.0;
		private bool m_GuideVisible = false;
		private bool m_GuideExtensionVisible = false;
		/// <summary>
		/// Reset to zero at mouse down and mouse up; subtracted from the mouse coordinate while the
		/// guide is dragged.
		/// </summary>
		private int m_GuideHitOffset = 0;
	    
		private bool m_bInvertMarkers = false;
		/// <summary>
		/// Layout rectangle built by SetScaleSize. OnPaint takes the baseline position from it,
		/// while hit-testing uses GetScaleRectangle instead.
		/// </summary>
		private Rectangle m_ScaleRectangle = new Rectangle(0,0,0,0);
		private Orientation m_ScaleTextOrientation;
		private int m_GuideExtensionLineThickness = 5;
		private double m_GuideSize = 1.0;
		/// <summary>
		/// Triangles in a 256-unit design space with the tip at the origin and a base 256 wide, 256
		/// away from the tip. They are scaled by GuideSize; at 0.125 the triangle is 32 pixels wide
		/// and 32 deep.
		/// </summary>
		private readonly Point[] m_FixedGuidePointingUp = new Point[]
			{new Point(-128,-256),
			 new Point(128,-256),
			 new Point(0,0)};
		private readonly Point[] m_FixedGuidePointingDown = new Point[]
			{new Point(-128,256),
			 new Point(128,256),
			 new Point(0,0)};
		private readonly Point[] m_FixedGuidePointingRight = new Point[]
			{new Point(-256,-128),
			 new Point(-256,128),
			 new Point(0,0)};
		private readonly Point[] m_FixedGuidePointingLeft = new Point[]
			{new Point(256,-128),
			 new Point(256,128),
			 new Point(0,0)};
		private Color m_GuideColor = Color.Orange;
		/// <summary>
		/// Scaled copies, rebuilt by the GuideSize setter. GetGuidePolygonPoints clones and
		/// translates them, so these arrays keep the tip at the origin.
		/// </summary>
		private Point[] m_GuidePointingUp = new Point[3];
		private Point[] m_GuidePointingDown = new Point[3];
		private Point[] m_GuidePointingRight = new Point[3];
		private Point[] m_GuidePointingLeft = new Point[3];

		private string m_Label = string.Empty;
		/// <summary>
		/// Floor applied to span by the SpanUnits setter and during zoom, which keeps span units
		/// above zero.
		/// </summary>
		private double m_MinSpanUnits = 1e-9;

		/// <summary>
		/// Left at its default, StartPoint, unless ZoomReference is set.
		/// </summary>
		private ZoomReferencePoint m_ZoomReferencePoint;

		#region components

		/// <summary>
		/// Which end of the visible range, or its middle, keeps its unit value fixed while a
		/// right-button zoom drag changes the span.
		/// </summary>
		public enum ZoomReferencePoint
		{
			StartPoint,
			MidPoint,
			EndPoint
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Scale"/> class.
		/// </summary>
		public Scale_Base10()
		{
			// InitializeComponent sets size and colours first. The GuideSize assignment then fills
			// the scaled guide arrays, which hold only zero points until that setter runs.
			InitializeComponent();
			this.DoubleBuffered = true;
			AllowUserInteraction = true;
			AllowScaleUserInteraction = true;
			Visited = false;
			GuideSize = 0.125;
		}
		#endregion

		/// <summary>
		/// Returns the rectangle from the last SetScaleSize, which can differ from the label-sized
		/// rectangle used for mouse hit-tests.
		/// </summary>
		public Rectangle GetScaleRectanglePixels()
		{
			return m_ScaleRectangle;
		}

		/// <summary>
		/// Rebuilds the marker list from the generator's current settings and repaints; no change
		/// event is raised.
		/// </summary>
		public void CalculateScale()
		{
			if (m_MarkerGenerator != null)
			{
				m_MarkerGenerator.CalculateScale();
				Refresh();
			}
		}
		/// <summary>
		/// Recomputes the minimum marker gap for the current visible range, using the same rule the
		/// start, span and resize paths apply.
		/// </summary>
		public void AutoAdjustMinMarkerGap()
		{
			AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);
		}

		/// <summary>
		/// Position along the axis: X for a horizontal scale, Y for a vertical one. Before the
		/// generator is initialized the unit conversion yields scale pixel 0, so this returns the
		/// start margin, or the far end when reversed.
		/// </summary>
		public int GetGuideClientPixelPosition()
		{
			return ScaleUnitToClientPixel(m_GuideUnits);
		}

		#region Properties

        /// <summary>
		/// Gets or sets the start point of the scale, in scale units.
		/// </summary>
		/// <value>The start units of the scale.</value>
		public double StartUnits
        {
            get { return m_MarkerGenerator.StartUnits; }
            set
            {
                // Acts only on a real change. The gap is adjusted for the new range's end labels
                // before the start is stored, so the generator already holds a fitting gap when it
                // receives the start. No event is raised here.
                if (m_MarkerGenerator.StartUnits != value)
                {
                    //Ensure same gap is left at each end of scale using new values
                    AdjustMinMarkerGapPixelsBasedOnLabelSpacing(value, value + SpanUnits);
                    m_MarkerGenerator.StartUnits = value;
                    Refresh();
                }
            }
        }

		/// <summary>
		/// Gets or sets the span of the scale, in scale units.
		/// </summary>
		/// <value>The span units.</value>
		public double SpanUnits
		{
			get { return m_MarkerGenerator.SpanUnits; }
			set
			{
				// For example, assigning 0 with the default floor stores 1e-9. There is no
				// equality check, so every assignment re-derives the gap and repaints.
				if (value < MinSpanUnits) value = MinSpanUnits;

				//Ensure same gap is left at each end of scale using new values
				AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + value);
				m_MarkerGenerator.SpanUnits = value;
				Refresh();
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether the guide is visible.
		/// </summary>
		/// <value><c>true</c> if [guide visible]; otherwise, <c>false</c>.</value>
		public bool GuideVisible
		{
			get { return m_GuideVisible; }
			set { m_GuideVisible = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [guide extension visible].
		/// </summary>
		/// <value><c>true</c> if [guide extension visible]; otherwise, <c>false</c>.</value>
		public bool GuideExtensionVisible
		{
			get { return m_GuideExtensionVisible; }
			set { m_GuideExtensionVisible = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the guide extension line thickness.
		/// </summary>
		/// <value>The guide extension line thickness.</value>
		[System.ComponentModel.DefaultValue(5)]
		public int GuideExtensionLineThickness
		{
			get { return m_GuideExtensionLineThickness; }
			set { m_GuideExtensionLineThickness = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the guide units.  This is located at the point of the guide arrow.  If the scale is 
		/// being displayed normally, the tip of the arrow points to the guide position on the scale.  If the
		/// scale is being displayed in inverted text orientation, the base of the arrow points to teh guide
		/// position.
		/// </summary>
		/// <value>The guide units.</value>
		public double GuideUnits
		{
			// Stored without clamping, so code can place the guide outside the visible range; no
			// change event is raised.
			get { return m_GuideUnits; }
			set { m_GuideUnits = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the size of the guide by applying a multiplier to the 
		/// pointer's size. Values are between 0.0 and 1.0.
		/// <remarks>
		/// This value is used as a multiplier on the pixel values to produce
		/// the fixed scale that will be used for the guide.  The fixed scale
		/// was found to be .5 of the normal scale value.
		/// </remarks>
		/// </summary>
		/// <value>The size of the guide.</value>
		public double GuideSize
		{
			get { return m_GuideSize; }
			set
			{
				// Each scaled point is rounded. With 0.125, the fixed point (-128,-256) becomes
				// (-16,-32) and the tip stays at (0,0).
				m_GuideSize = value;

				for (int i = 0; i < m_FixedGuidePointingUp.Length; i++)
				{
					m_GuidePointingUp[i].X = (int)Math.Round(m_FixedGuidePointingUp[i].X * m_GuideSize);
					m_GuidePointingUp[i].Y = (int)Math.Round(m_FixedGuidePointingUp[i].Y * m_GuideSize);

					m_GuidePointingDown[i].X = (int)Math.Round(m_FixedGuidePointingDown[i].X * m_GuideSize);
					m_GuidePointingDown[i].Y = (int)Math.Round(m_FixedGuidePointingDown[i].Y * m_GuideSize);

					m_GuidePointingRight[i].X = (int)Math.Round(m_FixedGuidePointingRight[i].X * m_GuideSize);
					m_GuidePointingRight[i].Y = (int)Math.Round(m_FixedGuidePointingRight[i].Y * m_GuideSize);

					m_GuidePointingLeft[i].X = (int)Math.Round(m_FixedGuidePointingLeft[i].X * m_GuideSize);
					m_GuidePointingLeft[i].Y = (int)Math.Round(m_FixedGuidePointingLeft[i].Y * m_GuideSize);
				}

				Refresh();
			}
		}

		/// <summary>
		/// Gets or sets the colour of the guide and guide extension line.
		/// </summary>
		/// <value>The color of the guide.</value>
		[System.ComponentModel.DefaultValue(typeof(Color), "Orange")]
		public Color GuideColor
		{
			get { return m_GuideColor; }
			set { m_GuideColor = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the minimum span units allowable for a measurement scale.
		/// An exception will occur and the scale will fail to operate if this is set to zero (0)
		/// </summary>
		/// <value>The min span units.</value>
		public double MinSpanUnits
		{
			// Changing the floor does not re-clamp a span that is already stored.
			get{ return m_MinSpanUnits; }
			set{ m_MinSpanUnits = value; Refresh();}
		}

		/// <summary>
		/// Gets the marker gap (in scale units) that was calculated during the last
		/// call to CalculateScale().
		/// </summary>
		/// <value>The marker gap units.</value>
		public double MarkerGapUnits
		{
			// Reflects the generator's last scale calculation, not the current start or span if
			// they changed without a recalculation.
			get { return m_MarkerGenerator.MarkerGapUnits; }
		}

		/// <summary>
		/// Gets or sets the reference point used for zoom operations.
		/// </summary>
		public ZoomReferencePoint ZoomReference
		{
			get { return m_ZoomReferencePoint; }
			set { m_ZoomReferencePoint = value; }
		}
		
		/// <summary>
		/// Gets a list of MarkerInfo structs that outlines the scale.
		/// </summary>
		/// <value>The marker info.</value>
		public List<MarkerInfo_Base10> MarkerInfo
		{
			// The generator's list from its last calculation; OnPaint walks this same list.
			get { return m_MarkerGenerator.MarkerInfo_Base10; }
		}

		/// <summary>
		/// Gets or sets the minimum gap between scale markers, in client pixels.
		/// </summary>
		/// <value>The min marker gap pixels.</value>
		public double MinMarkerGapPixels
		{
			// AdjustMinMarkerGapPixelsBasedOnLabelSpacing can overwrite this value when the
			// generator has between zero and two minor gaps per major gap, so a value set here may
			// not last past the next start, span or size change.
			get { return m_MarkerGenerator.MinMarkerGapPixels; }
			set
			{
				// Writes and repaints only when the value differs.
				if (value != m_MarkerGenerator.MinMarkerGapPixels)
				{
					m_MarkerGenerator.MinMarkerGapPixels = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the absolute minimum marker gap units.  This is used to determine the
		/// smallest acceptable minor marker gap, in scale units.  If the minor marker gap calculated
		/// for the current scale settings is smaller than this, then the label display will be suppressed
		/// and only line markers will be shown.  The label display will be restored if zooming or panning 
		/// of the scale allows the minor marker gap to rise above this value.
		/// </summary>
		/// <value>The absolute minimum marker gap units.</value>
		[System.ComponentModel.DefaultValue(4.0)]
		public double AbsoluteMinimumMarkerGapUnits
		{
			get { return m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits; }
			// Stored in the generator. GetScaleLengthPixels also reads the pixel counterpart below
			// as the floor for the scale length.
			set { m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the absolute minimum marker gap pixels.  This is used to determine the
		/// smallest acceptable minor marker gap, in scale units.  If the minor marker gap calculated
		/// for the current scale settings is smaller than this, then the label display will be suppressed
		/// and only line markers will be shown.  The label display will be restored if zooming or panning 
		/// of the scale allows the minor marker gap to rise above this value.
		/// </summary>
		/// <value>The absolute minimum marker gap pixels.</value>
		[System.ComponentModel.DefaultValue(6.0)]
		public double AbsoluteMinimumMarkerGapPixels
		{
			get { return m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels; }
			set { m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the label which will appear at the bottom of the scale.
		/// </summary>
		/// <value>The label.</value>
		public string Label
		{
			// Painted centred along the far edge from the ticks when the scale is horizontal, and
			// rotated beside the scale when it is vertical.
			get { return m_Label;}
			set { m_Label = value; Refresh(); }
		}
	
		/// <summary>
		/// Gets or sets the orientation of the scale graphic.  This does not determine if the
		/// scale is inverted or not, but assumes by default the vertical is inverted and 
		/// horizontal is not.
		/// </summary>
		/// <value>The scale orientation.</value>
		public Orientation ScaleOrientation
		{
			get { return m_ScaleOrientation; }
			set
			{
				// A change re-runs SetScaleSize, which rebuilds the layout rectangle and the
				// generator's pixel span for the new axis.
				if (m_ScaleOrientation != value)
				{
					m_ScaleOrientation = value;
					SetScaleSize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the scale text orientation.  This determines whether the text of the scale
		/// is rotated ninety degrees.
		/// </summary>
		/// <value>The scale text orientation.</value>
		public Orientation ScaleTextOrientation
		{
			get { return m_ScaleTextOrientation; }
			set 
			{
				//no effect on scale dimensions
				m_ScaleTextOrientation = value; 
				// Only painting and label-gap sizing read this value, so a repaint is enough.
				Refresh(); 
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [allow user interaction].
		/// </summary>
		/// <value><c>true</c> if [allow user interaction]; otherwise, <c>false</c>.</value>
		[System.ComponentModel.DefaultValue(true)]
		public bool AllowUserInteraction { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [allow scale user interaction].
		/// </summary>
		/// <value><c>true</c> if [allow scale user interaction]; otherwise, <c>false</c>.</value>
		[System.ComponentModel.DefaultValue(true)]
		public bool AllowScaleUserInteraction { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the scale units progress from the bottom/right up.
		/// </summary>
		/// <value><c>true</c> if [reverse scale]; otherwise, <c>false</c>.</value>
		public bool ReverseScale
		{
			// Fires Reversed on every assignment, even when the value does not change.
			get { return m_ReverseScale; }
			set
			{
				//Always have to Refresh() because could be a horizontal or vertical scale
				m_ReverseScale = value;
				Refresh();
				FireScaleChangedEvent(ScaleChangeReason.Reversed);
			}
		}


		/// <summary>
		/// When true, the baseline sits at the top or left of the layout rectangle with ticks
		/// growing inward, and the guide attaches to the other edge of the hit-test rectangle.
		/// </summary>
		public bool InvertMarkers
		{
			get { return m_bInvertMarkers; }
			set
			{
				m_bInvertMarkers = value;
				SetScaleSize();
			}
		}

		/// <summary>
		/// Gets or sets the color of the scale text.
		/// </summary>
		/// <value>The color of the scale text.</value>
		[System.ComponentModel.DefaultValue(typeof(Color), "SteelBlue")]
		public Color ScaleTextColor
		{
			get { return m_ScaleTextColor; }
			set { m_ScaleTextColor = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the color of the scale lines.
		/// </summary>
		/// <value>The color of the scale lines.</value>
		[System.ComponentModel.DefaultValue(typeof(Color), "SteelBlue")]
		public Color ScaleLinesColor
		{
			get { return m_ScaleLinesColor; }
			set { m_ScaleLinesColor = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the scale start margin, in client pixels.
		/// </summary>
		/// <value>The scale start margin pixels.</value>
		public int ScaleStartMarginPixels
		{
			get { return m_ScaleStartMarginPixels; }
			set
			{
				// Also the offset of scale pixel 0, so SetScaleSize rebuilds the rectangle and the
				// pixel span.
				m_ScaleStartMarginPixels = value;
				SetScaleSize();
			}
		}

		/// <summary>
		/// Gets or sets the scale end margin, in client pixels.
		/// </summary>
		/// <value>The scale end margin pixels.</value>
		public int ScaleEndMarginPixels
		{
			get { return m_ScaleEndMarginPixels; }
			set
			{
				m_ScaleEndMarginPixels = value;
				SetScaleSize();
			}
		}

		/// <summary>
		/// Gets or sets the minor marker length pixels.
		/// </summary>
		/// <value>The length of the marker_ minor.</value>
		public int MarkerLengthMinor
		{
			// Only repaints. A change to the major length reaches the layout rectangle on the next
			// SetScaleSize.
			get { return m_MarkerLengthMinor; }
			set { m_MarkerLengthMinor = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the length of the semi major marker pixels.
		/// </summary>
		/// <value>The length of the marker_ semi major.</value>
		public int MarkerLengthSemiMajor
		{
			get { return m_MarkerLengthSemiMajor; }
			set { m_MarkerLengthSemiMajor = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets the length of the major marker pixels.
		/// </summary>
		/// <value>The length of the marker_ major.</value>
		public int MarkerLengthMajor
		{
			get { return m_MarkerLengthMajor; }
			set { m_MarkerLengthMajor = value; Refresh(); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Scale"/> has been visited.
		/// </summary>
		/// <value><c>true</c> if visited; otherwise, <c>false</c>.</value>
		public bool Visited { get; set; }

		#endregion

		#region Overridden events

		/// <summary>
		/// Painting order: baseline, then each marker's tick and label, then the caption, then the
		/// guide drawn last on top. Every step converts scale pixels to client pixels so
		/// ReverseScale is honoured.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);

			// Draws nothing until the generator reports it is initialized.
			if (!m_MarkerGenerator.Initialized)
				return;

			int start = m_ScaleStartMarginPixels;
			// Client start and end along the axis. For example, width 531 with margins 10 and 20
			// gives a span of 501 pixels, drawn from 10 to 511.
			int end = start + (int)Math.Round(m_MarkerGenerator.SpanPixels);

			Graphics g = e.Graphics;
			g.TextRenderingHint = TextRenderingHint.SystemDefault;
			g.SmoothingMode = SmoothingMode.HighSpeed;

			// A pen width of 0 draws the thinnest line the device allows.
			using(Pen p = new Pen(ScaleLinesColor, 0))
			{
				int lineToDrawAt = 0;
				// The baseline is the bottom edge of the layout rectangle for a horizontal scale,
				// the right edge for a vertical one, or the opposite edge when markers are
				// inverted.
				if (m_ScaleOrientation == Orientation.Horizontal)
				{
					if (InvertMarkers)
						lineToDrawAt = m_ScaleRectangle.Top;
					else
						lineToDrawAt = m_ScaleRectangle.Bottom;
					
					// A drawing error is discarded so painting continues with the markers.
					try{g.DrawLine(p, new Point(start, lineToDrawAt), new Point(end, lineToDrawAt));}catch{}
				}
				else//vertical scale
				{
					if (InvertMarkers)
						lineToDrawAt = m_ScaleRectangle.Left;
					else
						lineToDrawAt = m_ScaleRectangle.Right;

					try{g.DrawLine(p, new Point(lineToDrawAt, start), new Point(lineToDrawAt, end));}catch{}
				}

				//draw the markers
				//because the Font control is not monospaced, center strings at markers
				foreach(MarkerInfo_Base10 marker in m_MarkerGenerator.MarkerInfo_Base10)
				{
					// Marker pixels are relative to the scale start; ScalePixelToClientPixel adds
					// the margin and mirrors the value when reversed.
					int markerX = ScalePixelToClientPixel((int)Math.Round(marker.Pixels));
					int markerLength = 0;
					// A marker with any other style gets length 0 and draws no visible tick.
					switch(marker.Style)
					{
						case MarkerStyle.Minor: markerLength = m_MarkerLengthMinor; break;
						case MarkerStyle.SemiMajor: markerLength = m_MarkerLengthSemiMajor; break;
						case MarkerStyle.Major: markerLength = m_MarkerLengthMajor; break;
					}
					
					double units = marker.Units;
					// The label text and its size are computed for every marker, including those
					// whose label is never drawn.
					string markerLabel = m_MarkerGenerator.GenerateScaleMarkerString(units, null);

					SizeF labelSize = g.MeasureString(markerLabel, Font);

					int markerStart = lineToDrawAt;
					int markerEnd = markerStart;
					// Inverted ticks grow in the positive direction, down or right; otherwise they
					// grow up or left from the baseline.
					if (InvertMarkers)
						markerEnd = markerStart + markerLength;
					else
						markerEnd = markerStart - markerLength;

                    Point labelLocation = new Point(0, 0);

					// Labels are placed by the major tick length, not this marker's own length.
					// When text is rotated, the measured width and height swap roles because the
					// rotation turns the string about its own location.
					if (m_ScaleOrientation == Orientation.Horizontal)
					{
						try{ g.DrawLine(p, new Point(markerX, markerStart), new Point(markerX, markerEnd));}catch{}

						//center the marker label at the end of the marker line

						if (InvertMarkers)
						{
							if (m_ScaleTextOrientation == Orientation.Horizontal)
							{
								// Centres the text on the tick. For example, a tick at x=200 with
								// a 30-pixel-wide label gives X=185.
								labelLocation.X = markerX - (int)Math.Round(labelSize.Width / 2);
                                labelLocation.Y = markerStart + m_MarkerLengthMajor;
                            }
							else
							{
								labelLocation.X = markerX - (int)Math.Round(labelSize.Height / 2);
                                labelLocation.Y = markerStart + m_MarkerLengthMajor + (int)Math.Round(labelSize.Width);
							}
						}
						else
						{
							if (m_ScaleTextOrientation == Orientation.Horizontal)
							{
                                labelLocation.X = markerX - (int)Math.Round(labelSize.Width / 2);
                                // Subtracting the label height puts the text's top-left corner so
                                // that its bottom edge touches the major tick length above the
                                // baseline.
                                labelLocation.Y = markerStart - m_MarkerLengthMajor - (int)Math.Round(labelSize.Height);
							}
							else
							{
                                labelLocation.X = markerX - (int)Math.Round(labelSize.Height / 2);
                                labelLocation.Y = markerStart - m_MarkerLengthMajor;
							}
						}
					}
					else//vertical scale
					{
						try{g.DrawLine(p, new Point(markerStart, markerX), new Point(markerEnd, markerX));}catch{}

						//center the marker label at the end of the marker line
						if (InvertMarkers)
						{
							if (m_ScaleTextOrientation == Orientation.Horizontal)
							{
                                labelLocation.X = markerStart + m_MarkerLengthMajor;
                                labelLocation.Y = markerX - (int)Math.Round(labelSize.Height / 2);
							}
							else
							{
                                labelLocation.X = markerStart + m_MarkerLengthMajor + (int)Math.Round(labelSize.Height);
                                labelLocation.Y = markerX - (int)Math.Round(labelSize.Width / 2);
							}
						}
						else
						{
							if (m_ScaleTextOrientation == Orientation.Horizontal)
							{
                                labelLocation.X = markerStart - m_MarkerLengthMajor - (int)Math.Round(labelSize.Width);
                                labelLocation.Y = markerX - (int)Math.Round(labelSize.Height / 2);
							}
							else
							{
                                labelLocation.X = markerStart - m_MarkerLengthMajor - (int)Math.Round(labelSize.Height);
                                labelLocation.Y = markerX + (int)Math.Round(labelSize.Width / 2);
							}
						}
					}

					//only draw labels on the major markers
					if (marker.ShowLabel)
					{
						if (m_ScaleTextOrientation == Orientation.Horizontal)
						{
							using(SolidBrush b = new SolidBrush(ScaleTextColor))
							{
								try{g.DrawString(markerLabel, Font, b, labelLocation);}catch{}
							}

						}
						else//rotate 90 degrees
						{
							// The container isolates the rotation, and EndContainer restores the
							// previous transform even when drawing throws.
							GraphicsContainer container = g.BeginContainer();
                            // With Append order, the translate to the origin, the rotation and the
                            // translate back turn the text about labelLocation, which is where
                            // DrawString anchors it.
                            g.TranslateTransform(-labelLocation.X, -labelLocation.Y, MatrixOrder.Append);//move the label graphics
                            {
                                float angle = 90;
                                // A horizontal scale always uses 270 degrees; a vertical scale
                                // uses 90 when inverted and 270 otherwise.
                                if (m_ScaleOrientation == Orientation.Horizontal)
                                {
                                    if (InvertMarkers)
                                        angle = 270;
                                    else
                                        angle = 270;
                                }
                                else
                                {
                                    if (InvertMarkers)
                                        angle = 90;
                                    else
                                        angle = 270;
                                }
                                try
                                {
                                    g.RotateTransform(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
                                    g.TranslateTransform(labelLocation.X, labelLocation.Y, MatrixOrder.Append);
                                    using (SolidBrush b = new SolidBrush(ScaleTextColor))
                                    { g.DrawString(markerLabel, Font, b, labelLocation); }
                                }
                                catch { }
                                // Sits outside the try so the container always closes, keeping
                                // later drawing free of the rotation.
                                g.EndContainer(container);
							}
						}
					}
				}
			}

			// The caption is centred across the control's full client size, not just the scale
			// length.
			if (!string.IsNullOrEmpty(m_Label))
			{
				SizeF labelsize = g.MeasureString(m_Label, Font);

				PointF labelLocation;
				if (m_ScaleOrientation == Orientation.Horizontal)
				{
					if (InvertMarkers)
						labelLocation = new PointF((ClientRectangle.Width - labelsize.Width) / 2, ClientRectangle.Bottom - labelsize.Height - 2);
					else
						labelLocation = new PointF((ClientRectangle.Width - labelsize.Width) / 2, ClientRectangle.Top + 2);

					using(SolidBrush b = new SolidBrush(ScaleTextColor))
					{
						try{g.DrawString(m_Label, Font, b, labelLocation);}catch{}
					}
				}
				else//vertical scale
				{
					//rotate the text 90 degrees
					if (InvertMarkers)
					{
						// With a 90-degree turn the text runs downward from its anchor, so the
						// anchor sits at the top of the vertically centred text span, one text
						// height in from the right edge.
						labelLocation = new PointF(ClientRectangle.Right - labelsize.Height - 2, (ClientRectangle.Height - labelsize.Width) / 2);
						GraphicsContainer container = g.BeginContainer();
						try
						{
							g.TranslateTransform(-labelLocation.X, -labelLocation.Y, MatrixOrder.Append);
							g.RotateTransform(90, System.Drawing.Drawing2D.MatrixOrder.Append);
							g.TranslateTransform(labelLocation.X, labelLocation.Y, MatrixOrder.Append);
							using(SolidBrush b = new SolidBrush(ScaleTextColor))
							{
								g.DrawString(m_Label, Font, b, labelLocation);
							}
						}
						catch{}
						g.EndContainer(container);
					}
					else
					{
						// A 270-degree turn makes the text run upward from its anchor, so the
						// anchor is placed at the bottom of the centred span: (height - width)/2 +
						// width.
						labelLocation = new PointF(ClientRectangle.Left + 2, (ClientRectangle.Height - labelsize.Width) / 2 + labelsize.Width);
						GraphicsContainer container = g.BeginContainer();
						try
						{
							g.TranslateTransform(-labelLocation.X, -labelLocation.Y, MatrixOrder.Append);
							g.RotateTransform(270, System.Drawing.Drawing2D.MatrixOrder.Append);
							g.TranslateTransform(labelLocation.X, labelLocation.Y, MatrixOrder.Append);
							using(SolidBrush b = new SolidBrush(ScaleTextColor))
							{
								g.DrawString(m_Label, Font, b, labelLocation);
							}
						}
						catch{}
						g.EndContainer(container);
					}
				}
			}
			
			//draw the guide
			if (GuideVisible)
			{
                Point linePt1, linePt2;
				// The container restores the smoothing mode changed below, so the guide's settings
				// do not leak to later painting.
				GraphicsContainer container = g.BeginContainer();
				Point[] tri = GetGuidePolygonPoints(out linePt1, out linePt2);

				if (GuideExtensionVisible)
				{
					g.SmoothingMode = SmoothingMode.HighSpeed;
					using(Pen guideLinePen = new Pen(GuideColor, m_GuideExtensionLineThickness))
					{
						try{g.DrawLine(guideLinePen, linePt1, linePt2);}catch{}
					}
					// The hint text is drawn just past the far end of the extension line, offset
					// by the line thickness; the font is created on each paint.
					using(Font font = new System.Drawing.Font("Arial", 7.0f))
					{
						using(SolidBrush brush = new SolidBrush(GuideColor))
						{
							try{g.DrawString("Click & Drag", font, brush, new PointF((float)linePt2.X, (float)linePt2.Y + (float)m_GuideExtensionLineThickness));} catch{}
						}
					}

				}

				using(SolidBrush brush = new SolidBrush(GuideColor))
				{
					try
					{
						// Antialiasing is used only for the triangle fill.
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						g.FillPolygon(brush, tri);
					}
					catch{}
				}

				g.EndContainer(container);
			}
		}


        /// <summary>
        /// Lays the scale out once the control loads, so the pixel span is set before the first
        /// full paint.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            SetScaleSize();
        }

		/// <summary>
		/// Order matters: SetScaleSize gives the generator its new pixel span, the gap is
		/// re-derived for that span, and only then are markers recalculated and listeners told.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);
			SetScaleSize();

			//Ensure same gap is left at each end of scale using new values
			AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);

			CalculateScale();
			FireScaleChangedEvent(ScaleChangeReason.SizeChanged);
		}

		/// <summary>
		/// A hit inside the label-sized scale rectangle starts a pan (left button) or zoom (right
		/// button). A hit outside it moves the guide to the clicked point and starts a guide drag
		/// with any button.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown (e);

			if (!AllowUserInteraction)
				return;
			
			Rectangle rect = GetScaleRectangle();
			Point mousePoint = e.Location;

			if (rect.Contains(mousePoint))
			{
				if (!AllowScaleUserInteraction)
					return;

				if (rect.Contains(e.Location))
				{
					if (m_ScaleOrientation == Orientation.Vertical)
						Cursor = Cursors.SizeNS;
					else
						Cursor = Cursors.SizeWE;
				}

				int hitPixel = 0;

				if (e.Button == MouseButtons.Left)
				{
					m_bPanning = true;
					// Capture keeps move events arriving while the pointer leaves the control, so
					// a drag can run past the scale ends.
					Capture = true;
					if (m_ScaleOrientation == Orientation.Vertical)
						hitPixel = mousePoint.Y;
					else
						hitPixel = mousePoint.X;
				}
				else if (e.Button == MouseButtons.Right)
				{
					m_bZooming = true;
					Capture = true;
					if (m_ScaleOrientation == Orientation.Vertical)
						hitPixel = mousePoint.Y;
					else
						hitPixel = mousePoint.X;
				}

				//the unit value at the position where the mouse was clicked
				m_HitUnitAtBeginningOfDrag = ClientPixelToScaleUnit(hitPixel);

				//the scale pixel value (relative to scale start)
				//where the mouse was clicked
				m_HitPixelAtBeginningOfDrag = ClientPixelToScalePixel(hitPixel);

				
				// Fixes the reference pair for zoom. For example, MidPoint with start 0, span 100
				// and 500 span pixels gives unit 50 at pixel 250. EndPoint uses the end pixel,
				// span pixels.
				switch(ZoomReference)
				{
					case ZoomReferencePoint.StartPoint:
						m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits;
						m_ZoomReferencePixelAtBeginningOfDrag = 0.0;
						break;
					case ZoomReferencePoint.MidPoint:
						m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits + (this.SpanUnits / 2.0);
						m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels / 2.0;
						break;
					case ZoomReferencePoint.EndPoint:
						m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits + this.SpanUnits;
						m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels;
						break;
				}
			}
			else
			{
				// Without a visible guide, a click outside the scale rectangle does nothing.
				if (GuideVisible)
				{
					double guideHitUnits = 0;
					int guideHitPixel = 0;//relative to client area
					if (m_ScaleOrientation == Orientation.Vertical)
					{
						guideHitPixel = mousePoint.Y;
						guideHitUnits = ClientPixelToScaleUnit(guideHitPixel);
					}
					else
					{
						guideHitPixel = mousePoint.X;
						guideHitUnits = ClientPixelToScaleUnit(guideHitPixel);
					}

					m_GuideHitOffset = 0;

					//ensure not pointing to a unit not currently visible
					double endUnits = StartUnits + SpanUnits;
					// Keeps the guide on the visible range. For example, with start 0 and span
					// 100, a click that maps to 120 sets the guide to 100.
					if (guideHitUnits < StartUnits)
						guideHitUnits = StartUnits;
					else if (guideHitUnits > endUnits)
						guideHitUnits = endUnits;
					
					m_GuideUnits = guideHitUnits;
	
					m_bDraggingGuide = true;
					Capture = true;
					Refresh();

					FireScaleChangedEvent(ScaleChangeReason.GuideMoved);

				}

			}
		}

		/// <summary>
		/// Each active mode recomputes from the values captured at mouse down. With no mode active,
		/// the cursor is updated to show what a click would do.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove (e);

			if (!AllowUserInteraction)
				return;

			Rectangle rect = GetScaleRectangle();
			Point mousePoint = e.Location;
			
			if (m_bZooming)
			{
				if (!AllowScaleUserInteraction)
					return;

				ScaleChangeReason scaleChangeReason = ScaleChangeReason.Unknown;
				
				//pixel to zoom to (relative to start of scale)
				double zoomPixel = 0;
				if (m_ScaleOrientation == Orientation.Vertical)
					zoomPixel = ClientPixelToScalePixel(mousePoint.Y);
				else
					zoomPixel = ClientPixelToScalePixel(mousePoint.X);

				//ensure you don't zoom past the zoom reference pixel
				double refPointPixelBoundary = m_MarkerGenerator.MinMarkerGapPixels / 2.0;
				if (m_HitPixelAtBeginningOfDrag >= m_ZoomReferencePixelAtBeginningOfDrag)
				{
					if (zoomPixel < (m_ZoomReferencePixelAtBeginningOfDrag + refPointPixelBoundary))
					{
						zoomPixel = m_ZoomReferencePixelAtBeginningOfDrag + refPointPixelBoundary;
					}
				}
				else
				{
					if (zoomPixel > (m_ZoomReferencePixelAtBeginningOfDrag - refPointPixelBoundary))
					{
						zoomPixel = m_ZoomReferencePixelAtBeginningOfDrag - refPointPixelBoundary;
					}
				}

				//calculate ratio of distances
				double ratio = zoomPixel - m_ZoomReferencePixelAtBeginningOfDrag;
				double span = (m_HitUnitAtBeginningOfDrag - m_ZoomReferenceUnitAtBeginningOfDrag) * m_MarkerGenerator.SpanPixels / ratio;
				
				//ensure return to a reasonable value if towards the end of the zoom operation
				//and the calculated span is less than the minimum possible
				if (span < MinSpanUnits) span = MinSpanUnits;

				// Span and start are stored without recalculation so the gap can be adjusted
				// first; CalculateScale then runs once on the final values.
				m_MarkerGenerator.SetSpanUnitsWithoutRecalculatingScale(span);

				double newStartUnits = Double.NaN;
				switch(ZoomReference)
				{
					case ZoomReferencePoint.StartPoint:
						scaleChangeReason = ScaleChangeReason.SpanChanged;
						newStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag;

						break;
					case ZoomReferencePoint.MidPoint:
						scaleChangeReason = ScaleChangeReason.StartAndSpanChanged;
						// SpanUnits already returns the new span here, so the reference unit ends
						// up at the middle, or the end, of the new range.
						newStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - SpanUnits / 2.0;
						break;
					case ZoomReferencePoint.EndPoint:
						scaleChangeReason = ScaleChangeReason.StartAndSpanChanged;
						newStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - this.SpanUnits;
						break;
				}
				m_MarkerGenerator.SetStartUnitsWithoutRecalculatingScale(newStartUnits);

				//ensure gap is maintained at each end of scale during zoom
				AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);

				//Have to recalculate scale after modification above
				m_MarkerGenerator.CalculateScale();
 
				Refresh();//calls OnPaint()
				FireScaleChangedEvent(scaleChangeReason);//notify listeners of changes
			}
			else if (m_bPanning)
			{
				if (!AllowScaleUserInteraction)
					return;

				int panPixel = 0;
				if (m_ScaleOrientation == Orientation.Vertical)
					panPixel = mousePoint.Y;
				else
					panPixel = mousePoint.X;

				// Keeps the unit clicked at mouse down under the pointer. If it was 50 and the
				// pointer is now over 60, the start drops by 10.
				double startUnits = StartUnits + m_HitUnitAtBeginningOfDrag - ClientPixelToScaleUnit(panPixel);

				// Goes through the StartUnits setter, which re-derives the gap and repaints only
				// when the value changed; the event below fires on every move.
				StartUnits = startUnits;

				Refresh();
				FireScaleChangedEvent(ScaleChangeReason.StartChanged);
			}
			else if (m_bDraggingGuide)
			{
				//scale unit where guide was clicked
				double guideHitUnits = 0;
				int guideHitPixel = 0;//relative to client area
				if (m_ScaleOrientation == Orientation.Vertical)
				{
					// The unit comes from the current pointer position and is clamped like the
					// initial click, so dragging beyond either end pins the guide there.
					guideHitPixel = mousePoint.Y - m_GuideHitOffset;
					guideHitUnits = ClientPixelToScaleUnit(guideHitPixel);
				}
				else
				{
					guideHitPixel = mousePoint.X - m_GuideHitOffset;
					guideHitUnits = ClientPixelToScaleUnit(guideHitPixel);
				}

				//ensure not pointing to a unit not currently visible
				double endUnits = StartUnits + SpanUnits;
				if (guideHitUnits < StartUnits)
					guideHitUnits = StartUnits;
				else if (guideHitUnits > endUnits)
					guideHitUnits = endUnits;
				
				m_GuideUnits = guideHitUnits;
					
				Refresh();
				FireScaleChangedEvent(ScaleChangeReason.GuideMoved);
			}
			else
			{
				// Cursor hints: a resize arrow over an interactive scale, and a hand anywhere
				// outside it while the guide is shown, because a click there moves the guide.
				if (rect.Contains(e.Location))
				{
					if (!AllowScaleUserInteraction)
						Cursor = Cursors.Arrow;
					else
					{
						if (m_ScaleOrientation == Orientation.Vertical)
							Cursor = Cursors.SizeNS;
						else
							Cursor = Cursors.SizeWE;
					}
				}
				else 
				{
					if (GuideVisible)
					{
						if (GetGuideBoundingBox().Contains(e.Location))
						{
							if (m_ScaleOrientation == Orientation.Vertical)
								Cursor = Cursors.Hand;
							else
								Cursor = Cursors.Hand;
						}
						else
							Cursor = Cursors.Hand;
					}
					else
						Cursor = Cursors.Arrow;
				}
			}
		}

		/// <summary>
		/// Any button release ends every mode and releases capture; no change event is raised.
		/// </summary>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp (e);
			Capture = false;
			m_bPanning = false;
			m_bZooming = false;
			m_bDraggingGuide = false;
			m_GuideHitOffset = 0;
		}

		/// <summary>
		/// An exception from a handler is written to the trace output, so input handling continues.
		/// Handlers after the failing one in the invocation list are not called.
		/// </summary>
		private void FireScaleChangedEvent(ScaleChangeReason reason)
		{
			try
			{
				if (ScaleChangedEvent != null)
				{
					ScaleChangedEventArgs ea = new ScaleChangedEventArgs(reason);
					ea.GuideValueUnits = m_GuideUnits;
					ea.GuideClientPixelPosition = GetGuideClientPixelPosition();
					ScaleChangedEvent(this, ea);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError("ScaleChangedEvent handler failed ({0}): {1}", reason, ex);
			}
		}

		/// <summary>
		/// The rectangle's thickness is 1 plus the major tick length plus one font height for a
		/// horizontal scale, or four font heights for a vertical one. For example, font height 13
		/// and tick 16 give 30; in a 61-pixel control without inversion, Y becomes 30.
		/// </summary>
		private void SetScaleSize()
		{
			int scaleLengthPixels = 0;

			if (m_ScaleOrientation == Orientation.Horizontal)
			{
				scaleLengthPixels = GetScaleLengthPixels();
				m_ScaleRectangle.X = GetScaleStartPixels();
				m_ScaleRectangle.Width = scaleLengthPixels;
				if (InvertMarkers)
				{
					m_ScaleRectangle.Height = (1 + m_MarkerLengthMajor + Font.Height);
					m_ScaleRectangle.Y = 0;
				}
				else
				{
					m_ScaleRectangle.Height = (1 + m_MarkerLengthMajor + Font.Height);
					m_ScaleRectangle.Y = ClientSize.Height - m_ScaleRectangle.Height - 1;
				}
			}
			else
			{
				scaleLengthPixels = GetScaleLengthPixels();
				m_ScaleRectangle.Y = GetScaleStartPixels();
				m_ScaleRectangle.Height = scaleLengthPixels;
				if (InvertMarkers)
				{
					m_ScaleRectangle.Width = (1 + m_MarkerLengthMajor + (Font.Height * 4));
					m_ScaleRectangle.X = 0;
				}
				else
				{
					m_ScaleRectangle.Width = (1 + m_MarkerLengthMajor + (Font.Height * 4));
					m_ScaleRectangle.X = ClientSize.Width - m_ScaleRectangle.Width - 1;
				}
			}

			// This is how a size or margin change reaches the generator's units-per-pixel mapping.
			m_MarkerGenerator.SpanPixels = scaleLengthPixels;

			Refresh();
		}

		private int GetScaleStartPixels()
		{
			return m_ScaleStartMarginPixels;
		}
		
		/// <summary>
		/// Gets the length of the scale in pixels.  This is based on the selected orientation
		/// of the scale, the colsed width/height of the user control minus the start and end margins.
		/// </summary>
		/// <returns></returns>
		private int GetScaleLengthPixels()
		{
			int scaleLengthPixels = 0;

			if (m_ScaleOrientation == Orientation.Horizontal)
			{
				scaleLengthPixels = ClientSize.Width - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
			}
			else//Vertical
			{
				scaleLengthPixels = this.ClientSize.Height - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
			}
			if (scaleLengthPixels < AbsoluteMinimumMarkerGapPixels)
			{
				//keep the scale valid
                scaleLengthPixels = (int)AbsoluteMinimumMarkerGapPixels;
			}
			return scaleLengthPixels;
		}

		/// <summary>
		/// Converts a pixel position relative to the scale start to a pixel position relative to the client area.
		/// This function does not map to the client area in the vertical or horizontal sense, but specifically 
		/// along the scale defined by this class. Hence, for a vertical scale, the pixel calculated by this
		/// function is the y-coordinate relative to the client area of the scale pixel specified, whereas for 
		/// a horizontal scale, the calculated pixel is the x-coordinate.
		/// <remarks>
		/// This function takes the ReverseScale flag into account, so that
		/// the pixel returned can be mapped to the native scale.  For example,
		///		If the scale is modified to be reverseScale = true, then 
		///		the return value for scalePixel = 0 will be (<scaleLength> - 0).
		/// </remarks>
		/// </summary>
		/// <param name="scalePixel">The scale pixel.</param>
		/// <returns></returns>
		private int ScalePixelToClientPixel(int scalePixel)
		{
			if (ReverseScale)
				scalePixel = GetScaleLengthPixels() - scalePixel;

			return scalePixel + GetScaleStartPixels();
		}

		/// <summary>
		/// Converts a pixel point relative to the clientrectangle to a scale pixel.
		/// </summary>
		/// <param name="clientPixel">The client pixel.</param>
		/// <returns></returns>
		private int ClientPixelToScalePixel(int clientPixel)
		{
			int scalePixel = clientPixel - GetScaleStartPixels();

			if (ReverseScale)
				scalePixel = GetScaleLengthPixels() - scalePixel;
			
			return scalePixel;
		}

		/// <summary>
		/// Returns 0, not StartUnits, while the generator is uninitialized, so early hit-tests
		/// yield unit 0.
		/// </summary>
		private double ScalePixelToScaleUnit(int scalePointPixel)
		{
			double value = 0;
			if (m_MarkerGenerator.Initialized)
			{
				value = StartUnits + m_MarkerGenerator.PixelsToUnits(scalePointPixel);
			}
			return value;
		}

		/// <summary>
		/// Rounds to whole pixels, so a round trip through client pixels can shift a unit value by
		/// up to half a pixel's worth.
		/// </summary>
		private int ScaleUnitToScalePixel(double scaleUnit)
		{
			int value = 0;
			if (m_MarkerGenerator.Initialized)
			{
				value = (int)Math.Round(m_MarkerGenerator.UnitsToPixels(scaleUnit - StartUnits));

			}
			return value;
		}

		private double ClientPixelToScaleUnit(int clientPixel)
		{
			int pixel = ClientPixelToScalePixel(clientPixel);
			return ScalePixelToScaleUnit(pixel);
		}
		
		private int ScaleUnitToClientPixel(double scaleUnit)
		{
			int pixel = ScaleUnitToScalePixel(scaleUnit);
			return ScalePixelToClientPixel(pixel);
		}

		/// <summary>
		/// Adjusts the min marker gap based on the range labels if necessary.
		/// If the NumberOfMinorGapsPerMajorGap is zero or less, then the
		/// minimum marker gap is unchanged.  If the number of minor gaps per
		/// major gap is greater than 2, then this function does nothing as any
		/// minimum marker gap permits such a small gap between major and minor
		/// markers that there is no way an automatic adjustment would be effective.
		/// </summary>
		/// <param name="dStartUnits">The proposed start units.</param>
		/// <param name="dEndUnits">The proposed end units.</param>
		void AdjustMinMarkerGapPixelsBasedOnLabelSpacing(double dStartUnits, double dEndUnits)
		{
			if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap) || m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 0) return;//don't bother do do calculation
			
			//If there are 2 or less minor gaps per major gap, the minimum gap needs to be large
			//to accomodate the range labels.  Otherwise, do not bother using a larger marker gap
			//than the minimum value specified by m_MarkerGenerator.MinMarkerGapPixels
			if (m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 2)
			{
				double newMarkerGap = CalculateMinMarkerGapPixelsFromLabels(dStartUnits, dEndUnits);
				m_MarkerGenerator.SetMinMarkerGapPixelsWithoutRecalculatingScale(newMarkerGap);
			}
		}

		/// <summary>
		/// Calculates the minimum marker gap (in pixels) necessary to ensure that each major
		/// marker label and each minor marker label corresponds to an actual scale marker.
		/// </summary>
		/// <param name="dStartUnits">The proposed start units.</param>
		/// <param name="dEndUnits">The proposed end units.</param>
		/// <returns></returns>
		double CalculateMinMarkerGapPixelsFromLabels(double dStartUnits, double dEndUnits)
		{
			if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap)) return m_MarkerGenerator.MinMarkerGapPixels;//don't bother

			//Get the strings that identify the start and end label for the scale
			string sStart = m_MarkerGenerator.GenerateScaleMarkerString(dStartUnits, null);
			string sEnd = m_MarkerGenerator.GenerateScaleMarkerString(dEndUnits, null);

			//Get the width and height information for the strings given the current font
			SizeF sizeStart = new SizeF(0f,0f);
			SizeF sizeEnd = new SizeF(0f,0f);
			using (Graphics g = CreateGraphics())
			{
				sizeStart = g.MeasureString(sStart, Font);
				sizeEnd = g.MeasureString(sEnd, Font);
			}

			//Determine the longest length of the two strings
			double longestWidth = System.Math.Max(sizeStart.Width, sizeEnd.Width);
			double longestHeight = System.Math.Max(sizeStart.Height, sizeEnd.Height);

			//Determine the minimum marker gap that would allow the longist string
			//to fit, and then divide that width by the number of minor gaps per major
			//gap to determine the pixel gap between the minor markers.
			double minGapPixelsToUse = 0.0;
			// Picks the label dimension that lies along the axis, after any text rotation.
			if (m_ScaleOrientation == Orientation.Horizontal)
			{
				if (m_ScaleTextOrientation == Orientation.Horizontal)
					minGapPixelsToUse = longestWidth + 5; //+5 account for space between label and scale
				else
					minGapPixelsToUse = longestHeight + 5; //+5 account for space between label and scale
			}
			else //Vertical Scale
			{
				if (m_ScaleTextOrientation == Orientation.Horizontal)
					minGapPixelsToUse = longestHeight + 5; 
				else
					minGapPixelsToUse = longestWidth + 5;  
			}
			return minGapPixelsToUse / m_MarkerGenerator.NumberOfMinorGapsPerMajorGap;
		}

		/// <summary>
		/// Gets the scale rectangle in client pixel coordinates.
		/// <remarks>This does NOT include the guide.  The guide is often pointing
		/// toward the scale, but might also be pointing away from it.  For this
		/// reason it is considered a separate entity that is not part of the
		/// scale in this context.</remarks>
		/// </summary>
		/// <returns></returns>
		private Rectangle GetScaleRectangle()
		{
			Rectangle rect = ClientRectangle;

			//Scale Units
			double start = StartUnits;
			double end = start + SpanUnits;

			//Determine start and end pixels
			string startValue = string.Empty;
			string endValue = string.Empty;

			startValue = m_MarkerGenerator.GenerateScaleMarkerString(start, null);
			endValue = m_MarkerGenerator.GenerateScaleMarkerString(end, null);


			//Width and Height of start and end pixels
			SizeF startSize = new SizeF(0.0f, 0.0f);
			SizeF endSize = new SizeF(0.0f, 0.0f);
			using (Graphics g = CreateGraphics())
			{
				startSize = g.MeasureString(startValue, Font);
				endSize = g.MeasureString(endValue, Font);
			}

			double widthMax = Math.Max(startSize.Width, endSize.Width);
			double heightMax = Math.Max(startSize.Height, endSize.Height);
			int sliceWidth = (int) Math.Ceiling(widthMax);
			int sliceHeight = (int) Math.Ceiling(heightMax);

			// Inverted markers keep the rectangle at the top or left; otherwise it is pushed
			// against the right or bottom edge.
			if (m_ScaleOrientation == Orientation.Vertical)
			{
				if (InvertMarkers)
				{
					if (m_ScaleTextOrientation == Orientation.Horizontal)
					{
						rect.Width = MarkerLengthMajor + 2 + sliceWidth;
					}
					else
					{
						rect.Width = MarkerLengthMajor + 2 + sliceHeight;
					}
				}
				else 
				{
					if (m_ScaleTextOrientation == Orientation.Horizontal)
					{
						rect.Width = MarkerLengthMajor + 2 + sliceWidth;
						rect.X = ClientRectangle.Right - rect.Width;
					}
					else
					{
						rect.Width = MarkerLengthMajor + 2 + sliceHeight;
						rect.X = ClientRectangle.Right - rect.Width;
					}
				}
			}
			else//horizontal scale
			{
				if (InvertMarkers)
				{
					if (m_ScaleTextOrientation == Orientation.Horizontal)
					{
						rect.Height = MarkerLengthMajor + 2 + sliceHeight;
					}
					else
					{
						rect.Height = MarkerLengthMajor + 2 + sliceWidth;
					}
				}
				else 
				{
					if (m_ScaleTextOrientation == Orientation.Horizontal)
					{
						rect.Height = MarkerLengthMajor + 2 + sliceHeight;
						rect.Y = ClientRectangle.Bottom - rect.Height;
					}
					else
					{
						rect.Height = MarkerLengthMajor + 2 + sliceWidth;
						rect.Y = ClientRectangle.Bottom - rect.Height;
					}
				}
			}

			return rect;
		}

        /// <summary>
        /// Bounds the guide triangle plus both extension-line end points, whether or not the
        /// extension is visible.
        /// </summary>
        private Rectangle GetGuideBoundingBox()
        {
            Point linePt1, linePt2;
            Point[] p = GetGuidePolygonPoints(out linePt1, out linePt2);

            int largestX = int.MinValue, smallestX = int.MaxValue;
            int largestY = int.MinValue, smallestY = int.MaxValue;

            foreach (Point pt in p)
            {
                if (pt.X > largestX)
                    largestX = pt.X;
                if (pt.X < smallestX)
                    smallestX = pt.X;

                if (pt.Y > largestY)
                    largestY = pt.Y;
                if (pt.Y < smallestY)
                    smallestY = pt.Y;
            }

            if (linePt1.X > largestX)
                largestX = linePt1.X;
            if (linePt1.X < smallestX)
                smallestX = linePt1.X;
            if (linePt1.Y > largestY)
                largestY = linePt1.Y;
            if (linePt1.Y < smallestY)
                smallestY = linePt1.Y;

            if (linePt2.X > largestX)
                largestX = linePt2.X;
            if (linePt2.X < smallestX)
                smallestX = linePt2.X;
            if (linePt2.Y > largestY)
                largestY = linePt2.Y;
            if (linePt2.Y < smallestY)
                smallestY = linePt2.Y;

            // Width and height are the plain differences, so by Rectangle rules the largest X and
            // Y are just outside the box.
            return new Rectangle(smallestX, smallestY, largestX - smallestX, largestY - smallestY);
        }

        /// <summary>
        /// Clones a scaled triangle and moves its tip to the guide's client pixel on the inner edge
        /// of the hit-test rectangle. For example, with GuideSize 0.125, top 40 and pixel 200, it
        /// gives (184,8), (216,8), (200,40), and the extension runs from (200,8) to the client
        /// edge.
        /// </summary>
        private Point[] GetGuidePolygonPoints(out Point linePt1, out Point linePt2)
        {
            Rectangle scaleRect = GetScaleRectangle();
            int pixelPos = ScaleUnitToClientPixel(m_GuideUnits);

            Point[] points = new Point[3];

            if (m_ScaleOrientation == Orientation.Vertical)
            {
                if (InvertMarkers)
                {
                    // Cloning keeps the shared scaled arrays at the origin for later calls.
                    points = (Point[])m_GuidePointingLeft.Clone();
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i].Y += pixelPos;
                        points[i].X += (int)scaleRect.Right;
                    }
                    // The extension starts at the triangle's base line (points[0] lies on it) and
                    // runs to the client edge on that side.
                    linePt1 = new Point(points[0].X, pixelPos);
                    linePt2 = new Point(this.ClientRectangle.Right, pixelPos);
                }
                else
                {
                    points = (Point[])m_GuidePointingRight.Clone();
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i].Y += pixelPos;
                        points[i].X += (int)scaleRect.Left;
                    }
                    linePt1 = new Point(points[0].X, pixelPos);
                    linePt2 = new Point(this.ClientRectangle.Left, pixelPos);
                }
            }
            else
            {
                if (InvertMarkers)
                {
                    points = (Point[])m_GuidePointingDown.Clone();
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i].X += pixelPos;
                        points[i].Y += scaleRect.Bottom;
                    }
                    linePt1 = new Point(pixelPos, points[0].Y);
                    linePt2 = new Point(pixelPos, this.ClientRectangle.Bottom);
                }
                else
                {
                    points = (Point[])m_GuidePointingUp.Clone();
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i].X += pixelPos;
                        points[i].Y += scaleRect.Top;
                    }
                    linePt1 = new Point(pixelPos, points[0].Y);
                    linePt2 = new Point(pixelPos, this.ClientRectangle.Top);
                }
            }
            return points;
        }

        #endregion

        #region Component Designer generated code

        /// <summary></summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary></summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing only the designer container, when present, then handing on to the base
			// class.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer defaults: a black background, no automatic scaling, and a 531 by 61 size that
		/// matches the horizontal layout.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "Scale";
            this.Size = new System.Drawing.Size(531, 61);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
