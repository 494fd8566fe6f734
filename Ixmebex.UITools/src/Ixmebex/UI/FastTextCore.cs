/*
 * Keeps a newest-first list of timestamped transmit and receive lines with prebuilt DirectWrite
 * layouts, and draws the visible slice, guide lines and two scroll bars through the Direct2D
 * target that the render mode selects. Initialize must run after construction to create the
 * factories, targets, brushes and text formats; until then AddLine drops input. Mouse, wheel and
 * key handlers move the start line, the horizontal bubble and the per-line selection flags, and
 * each change ends in RefreshAll. GDI-based modes draw in OnPaint and window modes through a
 * background loop, while m_RenderSyncObject keeps painting, resizing, mode changes and disposal
 * from overlapping.
 */
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using SharpDX.Mathematics.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    /// <summary>
    /// LicenseManager.Validate in CommonConstruct consults the provider named here on every
    /// construction.
    /// </summary>
    [LicenseProvider( typeof( CLP ) )]
    public sealed class FastTextCore : UserControl
    {
        /// <summary>
        /// Chooses how RenderText colors lines whose Highlight flag is set. None ignores the flag.
        /// SearchText fills such lines with the highlight brush unless they are selected.
        /// </summary>
        public enum HighlightFormat
        {
            [Description( "None" )]
            None,
            [Description( "User Text ►" )]
            SearchText,
        }
        private delegate void RenderHandler();

        private System.Diagnostics.Stopwatch m_SW = new System.Diagnostics.Stopwatch();
        private string m_Elapsed = string.Empty;

        /// <summary>
        /// Left inset, in pixels, of the filled rectangle drawn behind selected or highlighted
        /// lines.
        /// </summary>
        private const int InfoTextMargin = 3;
        /// <summary>
        /// Width of the vertical scroll bar and the height reserved for the horizontal one.
        /// GetMaxLinesInView subtracts it from the control height before dividing by the line
        /// height.
        /// </summary>
        private const int ScrollBarThickness = 20;

        // Data area text font height
        private const float InfoTextDataFontHeight = 16;

        /// <summary>
        /// Size of both the ping-sequence color table and its brush array. CreateResources,
        /// DestroyResources and SetBrightness loop over exactly this many entries, so the color
        /// initializer must hold at least this many.
        /// </summary>
        const int MaxPingSequences = 8;

        /// <summary>
        /// Ties the horizontal scroll bar to the text. The bubble is Width / HorizontalScrollRatio
        /// pixels wide, and each bubble pixel moves the text by HorizontalScrollRatio pixels. With
        /// an 800 pixel wide control the bubble is 16 pixels, and a bubble at position 100 shifts
        /// the text 5000 pixels left.
        /// </summary>
        private const int HorizontalScrollRatio = 50;

        // License object
        private License m_Lc;

        /// <summary>
        /// Stored newest first: AddLine inserts at index 0 and every trim removes the last, oldest
        /// entry, so index 0 is the top row when RenderStartLine is 0. Each entry owns its text
        /// layouts and is disposed when it is trimmed.
        /// </summary>
        private List<LineInfo> m_Lines = new List<LineInfo>();

        // Max buffer size
        private int m_nMaxBufferSize = 1000; // Max 1000 lines or history

        // Layout for highlight string
        private string m_SearchText;

        /// <summary>
        /// Static, so it is shared by every instance. CopyMenuItem_Click reads it to choose between
        /// timestamped lines and the converted message text.
        /// </summary>
        public static bool CopyRaw = false;

        private bool m_bCaseSensitive = false;

        // Render mode
        private RenderModes m_RenderMode;

        // Initialized flag
        private bool m_bIsInitialized = false;

        // For foreground and background render handling
        private event RenderHandler m_BackgroundRenderHandler;
        /// <summary>
        /// Set last in CreateResources and cleared first in DestroyResources. AddLine and
        /// SetBrightness return early while it is false, so no line or brush work runs against
        /// disposed formats or brushes.
        /// </summary>
        private bool m_bResourcesCreated = false;

        // Used to control the number of render and update iterations
        private int m_nIterations;
        private const int m_nMaxIterations = 50;

        // Highlight mode
        private HighlightFormat m_HighlightMode;

        // RenderStartLine is where the display starts, this could be scrolled in
        private int m_nRenderStartLine = 0;

        // This is what contains the entire string to measure.
        private SharpDX.DirectWrite.TextLayout m_GlobalTextLayout;

        // Text formats for transmitted and received text
        private TextFormat m_TransmitTextFormat;
        private TextFormat m_ReceiveTextFormat;

        // Paused
        private bool m_bPaused = false;

        // What is the first selected line
        private int m_nFirstSelectedLine = -1;

        // Vertical scrolling state variables
        private bool m_bScrollingVertically = false;
        /// <summary>
        /// Mouse position when a scroll-bar drag began. OnMouseMove measures the drag distance from
        /// this point, not from the previous move.
        /// </summary>
        private System.Drawing.Point m_ScrollBarClickPoint = new System.Drawing.Point( 0, 0 );
        /// <summary>
        /// RenderStartLine at the start of a vertical drag. Each mouse move is applied to this
        /// start value instead of accumulating small steps.
        /// </summary>
        int m_nInitialVerticalScrollRenderStartLine = 0;

        private bool m_bScrollingHorizontally = false;
        /// <summary>
        /// Bubble position when a horizontal drag began, paired with m_ScrollBarClickPoint in the
        /// same way as the vertical drag.
        /// </summary>
        private int m_nInitialHorizontalScrollPositionPixels = 0;
        /// <summary>
        /// Left edge of the horizontal bubble in scroll-bar pixels, kept at 0 or above by every
        /// handler that sets it. RenderText multiplies it by HorizontalScrollRatio to get the text
        /// offset.
        /// </summary>
        private int m_nHorizontalScrollPositionPixels = 0;

        // Rendering objects
        private Color4 m_BackgroundColor = new Color4( 0.0f, 0.0f, 0.0f, 1.0f );
        private Color4 m_ReceiveTextColor = new Color4( 0.0f, 1.0f, 0.0f, 1.0f );
        private Color4 m_TransmitTextColor = new Color4( 1.0f, 0.5f, 0.5f, 1.0f );
        private Color4 m_SelectedLineBackgroundColor = new Color4( 0.47f, 0.81f, 0.98f, 1.0f );
        private Color4 m_HighlightTextColor = new Color4( 1.0f, 1.0f, 0.0f, 1.0f );
        private Color4 m_ScrollBarOutLineColor = new Color4( 0.175f, 0.41f, 0.605f, 1.0f );
        private Color4 m_ScrollBarFillColor = new Color4( 0.275f, 0.51f, 0.705f, 1.0f );
        private Color4 m_GuideLineColor = new Color4( 0.1f, 0.2f, 0.4f, 1.0f );

        /// <summary>
        /// Brushes are device resources tied to the render target that CreateResources receives, so
        /// they are rebuilt whenever that target is replaced.
        /// </summary>
        private SolidColorBrush m_BackgroundBrush;
        private SolidColorBrush m_ReceiveTextBrush;
        private SolidColorBrush m_TransmitTextBrush;
        private SolidColorBrush m_SelectedLineBackgroundBrush;
        private SolidColorBrush m_HighlightTextBrush;
        private SolidColorBrush m_ScrollBarOutLineBrush;
        private SolidColorBrush m_ScrollBarFillBrush;
        private SolidColorBrush m_GuideLineBrush;

        private Color4[] m_PingSequenceTextColors = { new Color4( 0f, 1f, 0f, 1f ), new Color4( 0f, 0f, 1f, 1f ), new Color4( 1f, 0f, 1f, 1f ), new Color4( 1f, 1f, 0f, 1f ), new Color4( 1f, 0f, 0f, 1f ), new Color4( 0f, 1f, 1f, 1f ), new Color4( 1f, 0.7f, 0f, 1f ), new Color4( 0.7f, 0f, 1f, 1f ) };
        private SolidColorBrush[] m_PingSequenceBrushes = new SolidColorBrush[ MaxPingSequences ];

        #region Cursors

        // Cursors
        private Cursor m_HandCursor;
        private Cursor m_AddWPCursor;
        private Cursor m_RangeBearingCursor;
        private Cursor m_RunLineCursor;
        private Cursor m_CrossCursor;
        private Cursor m_MoveCursor;

        #endregion

        private string m_TopLeftData = string.Empty;
        private string m_TopLeftLabel = string.Empty;
        private Vector2 m_ClickDelta = new Vector2( 0, 0 );

        // Menus
        private System.Windows.Forms.ContextMenuStrip m_ContextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_CopyMenuItem;

        #region Direct2D Objects

        // Factories
        private SharpDX.Direct2D1.Factory m_D2DFactory;
        private SharpDX.WIC.ImagingFactory m_ImagingFactory;
        private SharpDX.DirectWrite.Factory m_DirectWriteFactory;

        // Render targets that can be manually bound
        private WindowRenderTarget m_HwndRenderTarget;
        /// <summary>
        /// Offscreen target used by the two bitmap modes. It is made compatible with the DC target
        /// in BitmapRenderTargetOnPaint mode and with the window target in
        /// BitmapRenderTargetRealTime mode, and RefreshAll renders the scene into it.
        /// </summary>
        private SharpDX.Direct2D1.BitmapRenderTarget m_BitmapRenderTarget;
        private DeviceContextRenderTarget m_DCRenderTarget;

        // The current render target
        // This is used to determine which of the above RTs is current depending on the current rendering mode
        private RenderTarget m_CurrentRenderTarget;

        // Drawing State Block
        // Can be used to store Direct2D render state while directly rendering using GDI
        private DrawingStateBlock m_DrawingStateBlock;
        #endregion // Direct2D Objects

        // For background rendering support
        private volatile ManualResetEvent m_KillThreadEvent;

        // Sync object during render and initialize
        private object m_RenderSyncObject;

        /// <summary>
        /// Bundles the window handle, pixel size and present options into the description that
        /// SetRenderMode passes when it creates the window target.
        /// </summary>
        public static SharpDX.Direct2D1.HwndRenderTargetProperties NewHwndRenderTargetProperties( IntPtr hwnd, Size2 pixelSize, PresentOptions presentOptions )
        {
            return new SharpDX.Direct2D1.HwndRenderTargetProperties()
            {
                Hwnd = hwnd,
                PixelSize = pixelSize,
                PresentOptions = presentOptions
            };
        }

        /// <summary>
        /// True only inside Initialize, so SetRenderMode builds targets even though IsInitialized
        /// is still false at that point.
        /// </summary>
        private bool m_bIsInitializing;

        public bool IsInitialized
        {
            // Requires both the Initialize flag and a live factory pointer. After Dispose nulls
            // the factory, the control reports itself uninitialized and OnPaint stops drawing.
            get { return m_bIsInitialized && m_D2DFactory != null && m_D2DFactory.NativePointer != IntPtr.Zero; }
        }

        private bool UsingCompatibleRenderTarget
        {
            // True in the two modes that render into m_BitmapRenderTarget first and copy it to the
            // screen afterwards.
            get { return (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint || m_RenderMode == RenderModes.BitmapRenderTargetRealTime); }
        }

        private RenderModes RenderMode
        {
            get { return m_RenderMode; }
            set { SetRenderMode( value ); }
        }

        /// <summary>
        /// Picks the target for the current mode under the render lock.
        /// WindowsFormsGraphicsRenderTarget has no case of its own and falls to default. That
        /// returns m_HwndRenderTarget, which SetRenderMode leaves null in that mode, so OnResize
        /// skips its work there.
        /// </summary>
        private RenderTarget RenderTarget
        {
            get
            {
                RenderTarget RT = null;
                lock (m_RenderSyncObject)
                {
                    switch (m_RenderMode)
                    {
                        case RenderModes.BitmapRenderTargetOnPaint:
                        case RenderModes.BitmapRenderTargetRealTime:
                            RT = m_BitmapRenderTarget;
                            break;

                        case RenderModes.DCRenderTarget:
                            RT = m_DCRenderTarget;
                            break;

                        case RenderModes.HwndRenderTarget:
                        default:
                            RT = m_HwndRenderTarget;
                            break;
                    }
                }
                return RT;
            }
        }

        // Mouse handling
        private Point2D m_MouseCoordinateUnits = new Point2D( 0, 0 );
        private Vector2 m_MouseCoordinatePixels = new Vector2( 0, 0 );

        /// <summary>
        /// Raised when the mouse wheel or a vertical bubble drag sets the paused state, so a
        /// subscriber can learn that the control paused itself.
        /// </summary>
        public event ImpliedPauseDelegate ImpliedPauseEvent;
        public delegate void ImpliedPauseDelegate();



        /// <summary>
        /// Guards Dispose so the license and the Direct2D objects are released only once.
        /// </summary>
        private bool m_bDisposed;


        /// <summary>
        /// Construction only validates the license and creates the menu, styles, lock and thread
        /// event. All Direct2D objects wait for Initialize.
        /// </summary>
        public FastTextCore()
        {
            CommonConstruct();
        }

        public FastTextCore( IContainer components )
        {
            // Adding the control to the container lets the container dispose it along with its
            // other components.
            components.Add( this );
            CommonConstruct();
        }

        private void CommonConstruct()
        {
            // Validate throws a LicenseException when no license is granted, so construction stops
            // before the menu or lock exist.
            m_Lc = LicenseManager.Validate( typeof( FastTextCore ), this );

            CreateContextMenus();

            // Set Control styles
            SetStyle( ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint
                , true );
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaintBackground and
            // OnPaint. UpdateStyles applies the new styles to a window that already exists.
            UpdateStyles();

            // Create a sync object for rendering code
            m_RenderSyncObject = new object();

            // Thread related
            m_KillThreadEvent = new ManualResetEvent( false );
        }

        /// <summary>
        /// Must be called once before the control can draw or accept lines. Factories come first
        /// because SetRenderMode builds targets and brushes from them. m_bIsInitializing lets
        /// SetRenderMode run before m_bIsInitialized is set, and the lock keeps painting and the
        /// background loop out until everything exists.
        /// </summary>
        public void Initialize()
        {
            lock (m_RenderSyncObject)
            {
                m_bIsInitializing = true;
                CreateFactories();
                SetRenderMode( m_RenderMode );

                m_bIsInitializing = false;
                m_bIsInitialized = true;
            }
        }

        // Refreshes bound bitmap
        public void RefreshAll()
        {
            // Before Initialize this does nothing. In the bitmap modes the whole scene is
            // re-rendered into the offscreen bitmap first, so the following repaint only has to
            // copy it. In the other modes invalidation alone triggers drawing.
            if (m_bIsInitialized)
            {
                if (UsingCompatibleRenderTarget)
                    RefreshCompatibleRenderTarget();
                InvalidateClientRectangle();
            }
        }

        // Sets the brightness of the current properties
        public void SetBrightness( double amountBrighter )
        {
            // Brushes exist only while resources are created. Each brush is passed by reference,
            // so the brightness call may replace it. The background brush is not in this list and
            // keeps its color.
            if (!m_bResourcesCreated)
                return;

            // Set brush brightness properties
            Utilities.SetBrushBrightness( m_ReceiveTextColor, ref m_ReceiveTextBrush, amountBrighter );
            Utilities.SetBrushBrightness( m_TransmitTextColor, ref m_TransmitTextBrush, amountBrighter );
            Utilities.SetBrushBrightness( m_SelectedLineBackgroundColor, ref m_SelectedLineBackgroundBrush, amountBrighter );
            Utilities.SetBrushBrightness( m_HighlightTextColor, ref m_HighlightTextBrush, amountBrighter );
            Utilities.SetBrushBrightness( m_ScrollBarOutLineColor, ref m_ScrollBarOutLineBrush, amountBrighter );
            Utilities.SetBrushBrightness( m_ScrollBarFillColor, ref m_ScrollBarFillBrush, amountBrighter );
            Utilities.SetBrushBrightness( m_GuideLineColor, ref m_GuideLineBrush, amountBrighter );

            for (int i = 0; i < MaxPingSequences; i++)
            {
                Utilities.SetBrushBrightness( m_PingSequenceTextColors[ i ], ref m_PingSequenceBrushes[ i ], amountBrighter );
            }

            RefreshAll();
        }

        #region Surface Interface
        /// <summary>
        /// Resets the list together with every value that indexes into it. Scroll position,
        /// selection anchor and drag state all refer to positions in m_Lines and would be stale for
        /// an empty list.
        /// </summary>
        public void ClearLines()
        {
            foreach (LineInfo line in m_Lines)
                line.Dispose();
            m_Lines.Clear();
            m_nRenderStartLine = 0;
            m_nFirstSelectedLine = -1;
            m_ScrollBarClickPoint = new System.Drawing.Point( 0, 0 );
            m_bScrollingVertically = false;
            m_bScrollingHorizontally = false;
            m_nInitialVerticalScrollRenderStartLine = 0;
            m_nInitialHorizontalScrollPositionPixels = 0;
            m_nHorizontalScrollPositionPixels = 0;

            RefreshAll();
        }

        public int MaxBufferSize
        {
            get
            {
                return m_nMaxBufferSize;
            }
            set
            {
                // No range is applied to the value. When the limit shrinks, the oldest lines at
                // the end of the list are disposed and removed until the count fits, so 0 removes
                // every line.
                m_nMaxBufferSize = value;

                while (m_Lines.Count > m_nMaxBufferSize)
                {
                    m_Lines[ m_Lines.Count - 1 ].Dispose();
                    m_Lines.RemoveAt( m_Lines.Count - 1 );
                }

                if (m_nFirstSelectedLine > m_Lines.Count - 1)
                {
                    m_nFirstSelectedLine = m_Lines.Count - 1;
                }
            }
        }

        public string SearchText
        {
            get
            {
                return m_SearchText;
            }
            set
            {
                string SearchString = value;
                m_SearchText = SearchString;

                // A null or empty search text clears every Highlight flag and redraws.
                if (string.IsNullOrEmpty( SearchString ))
                {
                    int LinesCount = m_Lines.Count;
                    for (int Index = 0; Index < LinesCount; ++Index)
                    {
                        m_Lines[ Index ].Highlight = false;
                    }
                    RefreshAll();
                    return;
                }

                // Each message is tested by comparing upper-cased copies, so searching for "ok"
                // marks lines that contain "OK" or "Ok". The flags change drawing only when
                // HighlightMode is SearchText.
                int LinesToProcess = m_Lines.Count;
                for (int Index = 0; Index < LinesToProcess; ++Index)
                {
                    LineInfo LineInfo = m_Lines[ Index ];

                    string MessageString = LineInfo.MessageString;

                    MessageString = MessageString.ToUpper();
                    SearchString = SearchString.ToUpper();

                    LineInfo.Highlight = MessageString.Contains( SearchString );
                }

                RefreshAll();
            }
        }

        /// <summary>
        /// Stores the mode and redraws. The Highlight flags already set on each line decide what is
        /// shown.
        /// </summary>
        public HighlightFormat HighlightMode
        {
            get { return m_HighlightMode; }
            set
            {
                m_HighlightMode = value;

                RefreshAll();
            }
        }

        public int RenderStartLine
        {
            get { return m_nRenderStartLine; }
            set
            {
                // Equal values are ignored, and a change triggers a redraw. No range is enforced
                // here, so callers clamp first, as ScrollVertically and the mouse handlers do.
                if (value != m_nRenderStartLine)
                {
                    m_nRenderStartLine = value;
                    RefreshAll();
                }
            }
        }

        public int TotalLines
        {
            get { return m_Lines.Count; }
        }

        /// <summary>
        /// Builds a line with its own timestamp and message layouts and puts it at the top. Calls
        /// made before resources exist are dropped. A paused control that already holds
        /// MaxBufferSize lines also drops new lines, so trimming cannot remove rows from the paused
        /// view.
        /// </summary>
        public void AddLine( DateTime time, string message, bool bReceive = false, int sequenceIdentifier = 0 )
        {
            if (!m_bResourcesCreated)
                return;

            if (m_bPaused && m_Lines.Count >= m_nMaxBufferSize)
            {
                return;
            }

            LineInfo AddLine = new LineInfo();

            // Hours, minutes, seconds and milliseconds, for example 14:03:07.250.
            AddLine.DateTimeString = time.ToString( "HH:mm:ss.fff" );
            AddLine.MessageString = message;

            // Create the text layout for that time string
            AddLine.DateTimeLayout = new TextLayout( m_DirectWriteFactory, AddLine.DateTimeString, m_TransmitTextFormat, this.Width, this.Height );

            // Receive and transmit messages differ only in text format; both formats use the same
            // font and size, so every row shares one line height. The message layout gets a
            // maximum width of HorizontalScrollRatio times the control width, for example 50 × 800
            // = 40000 pixels. That size is fixed when the line is added, and later resizes do not
            // rebuild existing layouts.
            if (bReceive)
            {
                AddLine.MessageLayout = new TextLayout( m_DirectWriteFactory, AddLine.MessageString, m_ReceiveTextFormat, HorizontalScrollRatio * this.Width, this.Height );
            }
            else
            {
                AddLine.MessageLayout = new TextLayout( m_DirectWriteFactory, AddLine.MessageString, m_TransmitTextFormat, HorizontalScrollRatio * this.Width, this.Height );
            }

            // Inserting at 0 moves every existing line down one index. The paused-view and
            // selection-anchor adjustments below make up for that shift.
            m_Lines.Insert( 0, AddLine );
            AddLine.Receive = bReceive;
            AddLine.SequenceIdentifier = sequenceIdentifier;

            if (!string.IsNullOrEmpty( m_SearchText ))
            {
                // Determine highlighting flag
                string MessageString = AddLine.MessageString;
                // New lines take their Highlight flag from the current search text, so a search
                // stays in effect for incoming data.
                string SearchString = m_SearchText;
                if (!m_bCaseSensitive)
                {
                    MessageString = MessageString.ToUpper();
                    SearchString = SearchString.ToUpper();
                }
                AddLine.Highlight = MessageString.Contains( SearchString );
            }

            // Don't allow more than the DataStore Max
            if (m_Lines.Count > m_nMaxBufferSize)
            {
                // Trims just one line, the oldest, because each call adds only one.
                m_Lines[ m_Lines.Count - 1 ].Dispose();
                m_Lines.RemoveAt( m_Lines.Count - 1 );
            }

            int maxLinesInView = GetMaxLinesInView();
            // While paused with more lines than fit, the start line moves down by one so the same
            // lines stay on screen despite the insertion at index 0. The result is capped at
            // TotalLines minus the visible count: with 100 lines and 10 visible, a start of 20
            // becomes 21, while a start of 91 becomes 92 and is capped to 90.
            if (m_bPaused && TotalLines > maxLinesInView)
            {
                RenderStartLine += 1;

                if (RenderStartLine > TotalLines - maxLinesInView)
                {
                    RenderStartLine = TotalLines - maxLinesInView;
                }
            }

            // The anchor is an index, so it must shift with the insertion. The Selected flags live
            // on the lines themselves and move with them. If the anchor line was just trimmed, the
            // anchor is pulled back to the last index.
            if (m_nFirstSelectedLine >= 0)
            {
                ++m_nFirstSelectedLine;
            }

            if (m_nFirstSelectedLine > m_Lines.Count - 1)
            {
                m_nFirstSelectedLine = m_Lines.Count - 1;
            }

            RefreshAll();
        }

        #endregion // Surface Interface

        #region Overrides

        protected override void WndProc( ref Message m )
        {
            if (m.Msg == 0x0002) // WM_DESTROY
            {
                // Once the window is destroyed, this tells the background loop to exit. The event
                // is never reset, so it stays set.
                m_KillThreadEvent.Set();
            }
            base.WndProc( ref m );
        }

        protected override void OnParentChanged( EventArgs e )
        {
            lock (m_RenderSyncObject)
            {
                // Detaching the handler under the lock stops the background loop from drawing into
                // a control that has left its parent.
                if (Parent == null)              // We were probably just removed from the parent control
                    m_BackgroundRenderHandler = null;
            }
            base.OnParentChanged( e );
        }

        protected override void Dispose( bool disposing )
        {
            if (disposing && !m_bDisposed)
            {
                if (m_Lc != null)
                {
                    m_Lc.Dispose();
                    m_Lc = null;
                }

                // Under the lock, so the background loop cannot be inside a render call while
                // resources, factories and targets are released. Resources are released before the
                // targets they were created from.
                lock (m_RenderSyncObject)
                {
                    m_BackgroundRenderHandler = null;
                    DestroyResources();

                    if (m_D2DFactory != null) m_D2DFactory.Dispose();
                    m_D2DFactory = null;
                    if (m_DirectWriteFactory != null) m_DirectWriteFactory.Dispose();
                    m_DirectWriteFactory = null;
                    if (m_ImagingFactory != null) m_ImagingFactory.Dispose();
                    m_ImagingFactory = null;

                    if (m_DCRenderTarget != null) m_DCRenderTarget.Dispose();
                    m_DCRenderTarget = null;
                    if (m_BitmapRenderTarget != null) m_BitmapRenderTarget.Dispose();
                    m_BitmapRenderTarget = null;
                    if (m_HwndRenderTarget != null) m_HwndRenderTarget.Dispose();
                    m_HwndRenderTarget = null;

                    m_CurrentRenderTarget = null;

                    m_bDisposed = true;
                }
            }
            base.Dispose( disposing );
        }

        protected override void OnResize( EventArgs e )
        {
            lock (m_RenderSyncObject)
            {
                // Works only when a target exists for the mode. The window target is resized in
                // place. The bitmap modes must rebuild the offscreen bitmap at the new size, and
                // because brushes belong to the target being replaced, resources are destroyed
                // before and recreated after. CreateResources also rebuilds m_GlobalTextLayout at
                // the new size.
                if (RenderTarget != null)
                {
                    Size2 size = new Size2( ClientSize.Width, ClientSize.Height );
                    if (m_HwndRenderTarget != null)              // Direct render
                        m_HwndRenderTarget.Resize( size );
                    if (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)      // Double buffered GDI
                    {
                        DestroyResources();
                        m_BitmapRenderTarget.Dispose();
                        m_BitmapRenderTarget = new SharpDX.Direct2D1.BitmapRenderTarget( m_DCRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new Size2F( ClientSize.Width, ClientSize.Height ) );
                        m_CurrentRenderTarget = m_BitmapRenderTarget;
                        CreateResources( m_CurrentRenderTarget );
                    }
                    else if (m_RenderMode == RenderModes.BitmapRenderTargetRealTime)  // Double buffered GDI with background rendering
                    {
                        DestroyResources();
                        m_BitmapRenderTarget.Dispose();
                        m_BitmapRenderTarget = new SharpDX.Direct2D1.BitmapRenderTarget( m_HwndRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new Size2F( ClientSize.Width, ClientSize.Height ) );
                        m_CurrentRenderTarget = m_BitmapRenderTarget;
                        CreateResources( m_CurrentRenderTarget );
                    }

                    RefreshAll();
                }
            }

            base.OnResize( e );
        }

        protected override void OnMouseWheel( MouseEventArgs e )
        {
            // Wheel scrolling applies only when there are more lines than fit.
            int maxLinesInView = GetMaxLinesInView();
            if (TotalLines > maxLinesInView)
            {
                // The step grows with the list: one notch (Delta 120) over 1000 lines gives 1000 ×
                // 120 × 0.01 / 120 = 10 lines. The step is raised to at least a quarter of the
                // visible count.
                int delta = Math.Abs( (int)((TotalLines * e.Delta * 0.01f) / 120) );
                if (delta < maxLinesInView / 4) delta = maxLinesInView / 4;
                int sign = Math.Sign( e.Delta );
                // A positive Delta lowers the start line, toward newer lines. The result is
                // clamped to the range 0 to TotalLines − visible + 1.
                int nRenderStartLine = RenderStartLine - sign * delta;
                if (nRenderStartLine < 0)
                {
                    nRenderStartLine = 0;
                }
                else if (nRenderStartLine > TotalLines - maxLinesInView + 1)
                {
                    nRenderStartLine = TotalLines - maxLinesInView + 1;
                }

                RenderStartLine = nRenderStartLine;

                // Wheel scrolling always pauses the view, so new lines do not move it, and tells
                // subscribers through ImpliedPauseEvent.
                m_bPaused = true;
                if (ImpliedPauseEvent != null) ImpliedPauseEvent();
            }
            base.OnMouseWheel( e );
        }

        protected override void OnMouseDoubleClick( MouseEventArgs e )
        {
            base.OnMouseDoubleClick( e );
        }

        protected override void OnMouseDown( MouseEventArgs e )
        {
            // Hit tests run in order: vertical bubble, horizontal bubble, vertical bar, horizontal
            // bar, then the corner rectangle. Only a point in none of them counts as a click on
            // the text. Each bubble is tested before its bar because the bubble lies inside the
            // bar.
            RectangleF verticalScrollBarBubbleRect = GetVerticalScrollBarBubbleRect();
            RectangleF horizonalScrollBarBubbleRect = GetHorizontalScrollBarBubbleRect();
            RectangleF verticalScrollBarRect = GetVerticalScrollBarRect();
            RectangleF horizonalScrollBarRect = GetHorizontalScrollBarRect();
            RectangleF runStopRect = GetRunStopRect();

            if (PointInRect( e.Location, verticalScrollBarBubbleRect ))             // Clicking bubble
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Capture keeps mouse moves coming to this control during the drag, even
                    // outside its bounds. Grabbing the vertical bubble also pauses the view so new
                    // lines do not move it away.
                    Capture = true;
                    m_ScrollBarClickPoint = e.Location;
                    m_bScrollingVertically = true;
                    m_bPaused = true;
                    m_nInitialVerticalScrollRenderStartLine = RenderStartLine;

                    if (ImpliedPauseEvent != null) ImpliedPauseEvent();
                }
            }
            else if (PointInRect( e.Location, horizonalScrollBarBubbleRect )) // Clicking bubble
            {
                // A horizontal drag only records its starting bubble position and does not pause.
                if (e.Button == MouseButtons.Left)
                {
                    Capture = true;
                    m_ScrollBarClickPoint = e.Location;
                    m_bScrollingHorizontally = true;
                    m_nInitialHorizontalScrollPositionPixels = m_nHorizontalScrollPositionPixels;
                }
            }
            else if (PointInRect( e.Location, verticalScrollBarRect ))             // Clicking outside bubble
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Move the scroll bubble by a page up or down
                    float startPosition = (float)(RenderStartLine * verticalScrollBarRect.Height) / TotalLines;
                    // startPosition is the bubble top in bar pixels, RenderStartLine × bar height
                    // / TotalLines. A click below it pages toward older lines and a click above it
                    // toward newer ones, using ScrollVertically's clamping.
                    float deltaPosition = e.Location.Y - (startPosition);
                    int maxLinesInView = GetMaxLinesInView();
                    int linesToScroll = deltaPosition > 0 ? maxLinesInView : -maxLinesInView;
                    ScrollVertically( linesToScroll );
                }
            }
            else if (PointInRect( e.Location, horizonalScrollBarRect ))             // Clicking outside bubble
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Move the scroll bubble by a page up or down
                    float bubbleWidth = horizonalScrollBarBubbleRect.Width;
                    // The click is compared with the bubble position, and the bubble jumps one
                    // bubble width toward the click. It is then clamped between 0 and the bar
                    // width less the bubble width plus one. With a 780 pixel bar and a 16 pixel
                    // bubble at 100, a click to the right moves the bubble to 116.
                    int deltaPosition = (int)((e.Location.X - (m_nHorizontalScrollPositionPixels) > 0) ? bubbleWidth : -bubbleWidth);
                    int scrollLocation = (int)(m_nHorizontalScrollPositionPixels + deltaPosition);
                    if (scrollLocation < 0)
                    {
                        scrollLocation = 0;
                    }
                    else if (scrollLocation > horizonalScrollBarRect.Width - horizonalScrollBarBubbleRect.Width + 1)
                    {
                        scrollLocation = (int)(horizonalScrollBarRect.Width - horizonalScrollBarBubbleRect.Width + 1);
                    }
                    m_nHorizontalScrollPositionPixels = scrollLocation;
                    RefreshAll();
                }
            }
            else if (!PointInRect( e.Location, runStopRect )) // Clicking inside the data render area
            {
                if (e.Button == MouseButtons.Left)
                {
                    int lineHeight = GetLineHeight();
                    int lineClicked = e.Location.Y / lineHeight + RenderStartLine;

                    if (lineClicked >= 0 && lineClicked <= m_Lines.Count - 1)
                    {
                        bool bShiftDown = ShiftKeyIsDown();
                        bool bCtrlDown = CtrlKeyIsDown();

                        // Shift selects every line from the anchor m_nFirstSelectedLine to the
                        // clicked line inclusive, in either direction, after clearing other
                        // selections. DeselectAllLines resets the anchor, so it is saved and
                        // restored around that call. Without an anchor, Shift-click changes
                        // nothing.
                        if (bShiftDown)
                        {
                            if (m_nFirstSelectedLine >= 0)
                            {
                                int firstSelectedLine = m_nFirstSelectedLine;
                                DeselectAllLines();
                                m_nFirstSelectedLine = firstSelectedLine;

                                if (lineClicked < firstSelectedLine)
                                {
                                    for (int nLine = lineClicked; nLine <= firstSelectedLine; nLine++)
                                    {
                                        m_Lines[ nLine ].Selected = true;
                                    }
                                }
                                else
                                {
                                    for (int nLine = firstSelectedLine; nLine <= lineClicked; nLine++)
                                    {
                                        m_Lines[ nLine ].Selected = true;
                                    }
                                }
                            }
                        }
                        else if (bCtrlDown)
                        {
                            // Ctrl toggles one line and leaves the anchor where it was.
                            m_Lines[ lineClicked ].Selected = !m_Lines[ lineClicked ].Selected;
                        }
                        else
                        {
                            // A plain click selects one line and makes it the new anchor.
                            DeselectAllLines();
                            m_Lines[ lineClicked ].Selected = true;
                            m_nFirstSelectedLine = lineClicked;
                        }
                        RefreshAll();
                    }
                    else
                    {
                        // A click below the last line clears every selection.
                        DeselectAllLines();
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    int lineHeight = GetLineHeight();
                    int lineClicked = e.Location.Y / lineHeight + RenderStartLine;

                    if (lineClicked >= 0 && lineClicked <= m_Lines.Count - 1)
                    {
                        // The context menu opens only over a line that is already selected, so
                        // Copy Selection has at least one line to copy.
                        if (m_Lines[ lineClicked ].Selected)
                        {
                            System.Drawing.Point screenPoint = PointToScreen( e.Location );
                            m_ContextMenu.Show( screenPoint );
                        }
                    }
                }
            }
            base.OnMouseDown( e );
        }


        protected override void OnMouseMove( MouseEventArgs e )
        {
            if (m_bScrollingVertically)
            {
                float deltaPosition = e.Location.Y - m_ScrollBarClickPoint.Y;
                RectangleF scrollBarRect = GetVerticalScrollBarRect();
                // Converts the starting line to bar pixels, adds the mouse movement and converts
                // back. With 1000 lines, a 200 pixel bar and a start of 100, the bubble began at
                // 20 pixels; dragging down 10 pixels gives 30 × 1000 / 200 = 150.
                int renderStartLine = (int)(((m_nInitialVerticalScrollRenderStartLine * scrollBarRect.Height) / TotalLines + deltaPosition) * TotalLines / scrollBarRect.Height);

                // Ensure scrolled lines are within bounds
                int maxLinesInView = GetMaxLinesInView();
                // Uses the same range as the wheel and ScrollVertically: 0 to TotalLines − visible
                // + 1.
                if (renderStartLine < 0)
                {
                    renderStartLine = 0;
                }
                else if (renderStartLine > TotalLines - maxLinesInView + 1)
                {
                    renderStartLine = TotalLines - maxLinesInView + 1;
                }

                RenderStartLine = renderStartLine;
                RefreshAll();
            }
            else if (m_bScrollingHorizontally)
            {
                RectangleF scrollBarRect = GetHorizontalScrollBarRect();
                RectangleF bubbleRect = GetHorizontalScrollBarBubbleRect();
                float deltaPosition = e.Location.X - m_ScrollBarClickPoint.X;
                // The bubble follows the mouse one to one from where the drag started. It is kept
                // between 0 and the bar's right edge less the bubble width.
                int horizontalScrollPositionPixels = (int)(m_nInitialHorizontalScrollPositionPixels + deltaPosition);

                // Ensure scrolled lines are within bounds
                if (horizontalScrollPositionPixels <= 0)
                {
                    horizontalScrollPositionPixels = 0;
                }
                else if (horizontalScrollPositionPixels > scrollBarRect.Right - bubbleRect.Width)
                {
                    horizontalScrollPositionPixels = (int)(scrollBarRect.Right - bubbleRect.Width);
                }
                m_nHorizontalScrollPositionPixels = horizontalScrollPositionPixels;
                RefreshAll();
            }
            base.OnMouseMove( e );
        }

        protected override void OnMouseUp( MouseEventArgs e )
        {
            // Any button release ends both drags and releases capture, even when no drag was
            // active.
            m_bScrollingVertically = false;
            m_bScrollingHorizontally = false;
            Capture = false;

            RefreshAll();

            base.OnMouseUp( e );
        }

        protected override void OnMouseLeave( EventArgs e )
        {
            base.OnMouseLeave( e );
        }
        /// <summary>
        /// Lets a host pass on key presses it received itself, so arrow and page keys scroll the
        /// control without it having focus.
        /// </summary>
        public void ForcePreviewKeyDown( PreviewKeyDownEventArgs e )
        {
            OnPreviewKeyDown( e );
        }

        protected override void OnPreviewKeyDown( PreviewKeyDownEventArgs e )
        {
            // Up and PageUp move toward the newest lines at index 0, and Down and PageDown toward
            // older ones. A page is the number of whole lines that fit. These keys do not change
            // the paused state, and other keys are ignored.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    ScrollVertically( -1 );
                    break;
                case Keys.Down:
                    ScrollVertically( 1 );
                    break;
                case Keys.PageUp:
                    int maxLinesInViewPageUp = GetMaxLinesInView();
                    ScrollVertically( -maxLinesInViewPageUp );
                    break;
                case Keys.PageDown:
                    int maxLinesInViewPageDown = GetMaxLinesInView();
                    ScrollVertically( maxLinesInViewPageDown );
                    break;
            }
        }

        protected override void OnPaintBackground( PaintEventArgs e )
        {
            // Don't paint background. Direct2D takes care of painting the background.
            if (!IsInitialized || DesignMode)
            {
                // Before Initialize and in the designer there is no Direct2D frame, so the client
                // area is filled black here instead. Otherwise nothing is erased, which leaves the
                // Direct2D frame untouched.
                using (System.Drawing.Brush background = new System.Drawing.SolidBrush( System.Drawing.Color.Black ))
                {
                    e.Graphics.FillRectangle( background, ClientRectangle );
                }
                return;
            }
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            if (!IsInitialized)
                return;

            // Design mode
            if (DesignMode)
            {
                // The designer shows only the control name on a black background.
                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush( System.Drawing.Color.White ))
                {
                    e.Graphics.DrawString( "FastTextCore", Font, brush, Width / 2f, Height / 2f );
                }
                return;
            }

            m_SW.Restart();

            // Only the two GDI-based modes draw during paint. In HwndRenderTarget and
            // BitmapRenderTargetRealTime modes the window target is drawn by
            // RenderSceneInBackground instead.
            lock (m_RenderSyncObject)
            {
                // In this mode the full scene is drawn straight into the paint Graphics by binding
                // the DC target to its device context. If binding throws, the DC target is rebuilt
                // and binding is tried once more; a second failure is swallowed.
                if (m_RenderMode == RenderModes.WindowsFormsGraphicsRenderTarget)       // GDI rendering
                {
                    if (m_DCRenderTarget == null)
                        return;                         // No GDI rt

                    try
                    {
                        m_DCRenderTarget.BindDeviceContext( e.Graphics.GetHdc(), new SharpDX.Rectangle( 0, 0, Width, Height ) );
                    }
                    catch
                    {
                        try
                        {
                            ReCreateDCRenderTarget();
                            m_DCRenderTarget.BindDeviceContext( e.Graphics.GetHdc(), new SharpDX.Rectangle( 0, 0, Width, Height ) );
                        }
                        catch
                        {

                        }
                    }
                    try
                    {
                        RenderScene( m_DCRenderTarget );
                        e.Graphics.ReleaseHdc();
                        e.Dispose();
                    }
                    catch
                    {

                    }

                }
                else if (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)     // Double buffered GDI
                {
                    // In this mode nothing is drawn from scratch during paint. RefreshAll already
                    // rendered the frame into the bitmap, and this only copies that bitmap to the
                    // window at 1:1 size with nearest-neighbor sampling. Any failure skips the
                    // copy.
                    if (m_DCRenderTarget == null)
                        return;

                    try
                    {
                        m_DCRenderTarget.BindDeviceContext( e.Graphics.GetHdc(), new SharpDX.Rectangle( 0, 0, Width, Height ) );
                        m_DCRenderTarget.BeginDraw();
                        m_DCRenderTarget.DrawBitmap( m_BitmapRenderTarget.Bitmap, 1.0f, BitmapInterpolationMode.NearestNeighbor, new SharpDX.RectangleF( 0, 0, Width, Height ) );
                        m_DCRenderTarget.EndDraw();
                        e.Graphics.ReleaseHdc();
                    }
                    catch
                    {

                    }
                }
            }
            if (m_nIterations < m_nMaxIterations)
            {
                ++m_nIterations;
            }
            else
            {
                m_nIterations = 0;
            }
        }

        #endregion // Overrides

        /// <summary>
        /// Replaces the DC target, makes it current and rebuilds resources for it. Called only
        /// from OnPaint in WindowsFormsGraphicsRenderTarget mode. Any failure is swallowed, which
        /// can leave m_DCRenderTarget null.
        /// </summary>
        private void ReCreateDCRenderTarget()
        {
            try
            {
                DestroyResources();

                // Attempt to destroy the RT if it exists
                if (m_DCRenderTarget != null)
                {
                    m_DCRenderTarget.Dispose();
                    m_DCRenderTarget = null;
                }

                var windowProperties = new RenderTargetProperties
                {
                    PixelFormat = new SharpDX.Direct2D1.PixelFormat( SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Ignore ),
                    Usage = RenderTargetUsage.GdiCompatible
                };
                m_DCRenderTarget = new DeviceContextRenderTarget( m_D2DFactory, windowProperties );

                // Make the new DC target current
                if (m_DCRenderTarget != null)
                {
                    m_CurrentRenderTarget = m_DCRenderTarget;
                    CreateResources( m_CurrentRenderTarget );
                }
            }
            catch
            {
            }
        }

        private void CopyMenuItem_Click( object sender, EventArgs e )
        {
            // Walks the list in stored order, so the copied text lists the newest line first, as
            // on screen.
            string rawString = string.Empty;
            int LinesCount = m_Lines.Count;
            for (int Index = 0; Index < LinesCount; ++Index)
            {
                LineInfo LineInfo = m_Lines[ Index ];
                if (LineInfo.Selected)
                {
                    // Without CopyRaw each selected line becomes its timestamp, four spaces and
                    // its message, ended by CR LF, for example "14:03:07.250    PING" and a line
                    // break. With CopyRaw the converter's result for each message is appended with
                    // no separator.
                    if (CopyRaw == false)
                    {
                        // Copy the text with headers
                        rawString += string.Format( "{0}    {1}\r\n", LineInfo.DateTimeString, LineInfo.MessageString );
                    }
                    else
                    {
                        // Copy just the raw Ascii chars, no line endings
                        rawString += Ixmebex.Helpers.AsciiConverters.ConvertAsciiMnemonicsToByteArray( LineInfo.MessageString );
                    }
                }
            }

            // This Clipboard class comes from PresentationCore, the WPF assembly, not from Windows
            // Forms.
            System.Windows.Clipboard.SetText( rawString );
        }

        /// <summary>
        /// Also clears the anchor, so a caller that needs the anchor must save it first, as the
        /// Shift-click path does. Ends with a redraw.
        /// </summary>
        private void DeselectAllLines()
        {
            int LinesCount = m_Lines.Count;
            for (int Index = 0; Index < LinesCount; ++Index)
            {
                m_Lines[ Index ].Selected = false;
            }
            m_nFirstSelectedLine = -1;
            RefreshAll();
        }

        /// <summary>
        /// Stops at the first selected line. An empty list returns false.
        /// </summary>
        private bool IsAnyLineSelected()
        {
            bool SelectionMade = false;
            int LinesCount = m_Lines.Count;
            for (int Index = 0; Index < LinesCount; ++Index)
            {
                if (m_Lines[ Index ].Selected)
                {
                    SelectionMade = true;
                    break;
                }
            }
            return SelectionMade;
        }

        private void CreateContextMenus()
        {
            m_ContextMenu = new ContextMenuStrip();
            m_CopyMenuItem = new ToolStripMenuItem();

            // Layout is suspended while the menu and its single item are set up, and resumed
            // without forcing a layout pass.
            m_ContextMenu.SuspendLayout();
            this.SuspendLayout();

            m_ContextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] { this.m_CopyMenuItem } );
            m_ContextMenu.Name = "m_ContextMenu";
            m_ContextMenu.Size = new System.Drawing.Size( 153, 48 );

            this.m_CopyMenuItem.Name = "m_CopyMenuItem";
            this.m_CopyMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.m_CopyMenuItem.Text = "Copy Selection";
            // This menu item is the only path that copies to the clipboard.
            this.m_CopyMenuItem.Click += new System.EventHandler( this.CopyMenuItem_Click );

            m_ContextMenu.ResumeLayout( false );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Reads the live keyboard state through Control.ModifierKeys, because MouseEventArgs
        /// carries no modifier keys.
        /// </summary>
        private bool ShiftKeyIsDown()
        {
            bool bDown = false;
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                bDown = true;
            }
            return bDown;
        }

        private bool CtrlKeyIsDown()
        {
            bool bDown = false;
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                bDown = true;
            }
            return bDown;
        }

        /// <summary>
        /// Loop body for a background render thread. Each pass calls the current handler under the
        /// render lock, so a render cannot overlap Dispose, a resize or a mode change. When no
        /// handler is set, it sleeps a millisecond instead of spinning. WaitOne(0) polls the kill
        /// event without blocking, so the loop ends on the pass after WM_DESTROY sets it.
        /// </summary>
        private void RenderThreadProcedure()
        {
            bool bQuit = false;
            while (!bQuit)
            {
                lock (m_RenderSyncObject) // We gotta sync for Dispose()
                {
                    if (m_BackgroundRenderHandler != null)
                        m_BackgroundRenderHandler();
                }
                if (m_BackgroundRenderHandler == null)
                    Thread.Sleep( 1 );           // Nothing to do, yield in case of single core system
                if (m_KillThreadEvent.WaitOne( 0 ))       // Are we done yet?
                    bQuit = true;
            }
        }

        private void RenderSceneInBackground()
        {
            // Returns at once when the control is detached or the handler was cleared.
            if (Parent == null || m_BackgroundRenderHandler == null)
                return;
            if (m_RenderMode == RenderModes.HwndRenderTarget || m_RenderMode == RenderModes.BitmapRenderTargetRealTime)
            {
                // Occluded windows are skipped, so frames that would be hidden are never drawn.
                if (m_HwndRenderTarget == null || m_HwndRenderTarget.CheckWindowState() == WindowState.Occluded)
                    return;                                // No render target or nothing to do
                // HwndRenderTarget mode renders the whole scene on every pass.
                // BitmapRenderTargetRealTime only copies the bitmap that RefreshAll last rendered.
                if (m_RenderMode == RenderModes.HwndRenderTarget)
                {
                    RenderScene( m_HwndRenderTarget );      // Direct
                }
                else if (m_RenderMode == RenderModes.BitmapRenderTargetRealTime)
                {
                    m_HwndRenderTarget.BeginDraw();
                    m_HwndRenderTarget.DrawBitmap( m_BitmapRenderTarget.Bitmap, 1.0f, BitmapInterpolationMode.NearestNeighbor, new SharpDX.RectangleF( 0, 0, Width, Height ) );
                    m_HwndRenderTarget.EndDraw();
                }
            }
        }

        private void RefreshCompatibleRenderTarget()
        {
            RenderScene( m_BitmapRenderTarget );           // Render to bitmap
        }

        /// <summary>
        /// Passing true also invalidates child controls.
        /// </summary>
        private void InvalidateClientRectangle()
        {
            Invalidate( ClientRectangle, true );            // Cause a repaint
        }

        /// <summary>
        /// Before Initialize only the mode is stored, and Initialize calls this again to build the
        /// targets.
        /// </summary>
        private void SetRenderMode( RenderModes rm )
        {
            lock (m_RenderSyncObject)
            {
                m_RenderMode = rm;              // Save mode

                // If we are initialized then update our render targets, otherwise we wait until initialize is called
                if (!IsInitialized && !m_bIsInitializing)
                    return;

                // Every resource and all three targets are released first, because the brushes
                // belong to the old target. The new targets are then created and the resources
                // rebuilt against whichever target is current.
                DestroyResources();          // Get rid of resources before we create

                if (m_DCRenderTarget != null)
                    m_DCRenderTarget.Dispose();
                m_DCRenderTarget = null;
                if (m_HwndRenderTarget != null)
                    m_HwndRenderTarget.Dispose();
                m_HwndRenderTarget = null;
                if (m_BitmapRenderTarget != null)
                    m_BitmapRenderTarget.Dispose();
                m_BitmapRenderTarget = null;

                m_CurrentRenderTarget = null;

                Size2 size = new Size2( ClientSize.Width, ClientSize.Height );
                var windowProperties = new RenderTargetProperties
                {
                    PixelFormat = new SharpDX.Direct2D1.PixelFormat( SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Ignore ),
                    Usage = RenderTargetUsage.GdiCompatible
                };

                // GDI modes create a DC target that OnPaint binds to the paint device context on
                // each paint, so no background handler is needed and it is cleared.
                // BitmapRenderTargetOnPaint adds a bitmap the size of the client area and makes it
                // current.
                if (m_RenderMode == RenderModes.WindowsFormsGraphicsRenderTarget || m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)
                {
                    m_DCRenderTarget = new SharpDX.Direct2D1.DeviceContextRenderTarget( m_D2DFactory, windowProperties );
                    if (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)
                    {
                        m_BitmapRenderTarget = new SharpDX.Direct2D1.BitmapRenderTarget( m_DCRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new Size2F( ClientSize.Width, ClientSize.Height ) );
                        m_CurrentRenderTarget = m_BitmapRenderTarget;
                    }
                    else
                        m_CurrentRenderTarget = m_DCRenderTarget;
                    m_BackgroundRenderHandler = null;
                }
                else
                {
                    // Window modes create a target on the control's Handle, which creates the
                    // window handle if it does not exist yet. They install RenderSceneInBackground
                    // as the loop's handler.
                    m_HwndRenderTarget = new SharpDX.Direct2D1.WindowRenderTarget( m_D2DFactory, windowProperties, NewHwndRenderTargetProperties( Handle, size, PresentOptions.RetainContents ) );
                    if (m_RenderMode == RenderModes.BitmapRenderTargetRealTime)          // For GDI double buffered rendering
                    {
                        m_BitmapRenderTarget = new SharpDX.Direct2D1.BitmapRenderTarget( m_HwndRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new Size2F( ClientSize.Width, ClientSize.Height ) );
                        m_CurrentRenderTarget = m_BitmapRenderTarget;
                    }
                    else
                        m_CurrentRenderTarget = m_HwndRenderTarget;
                    m_BackgroundRenderHandler = RenderSceneInBackground;
                }

                CreateResources( m_CurrentRenderTarget );
                RefreshAll();
            }
        }

        private void CreateFactories()
        {
            // The Direct2D factory is multithreaded because the background loop and the UI thread
            // both use objects created from it.
            m_D2DFactory = new SharpDX.Direct2D1.Factory( SharpDX.Direct2D1.FactoryType.MultiThreaded );
            m_DirectWriteFactory = new SharpDX.DirectWrite.Factory();
        }

        /// <summary>
        /// Everything here is created from the target passed in and the existing factories. It must
        /// run after a target exists and again whenever that target is replaced. The flag that
        /// unlocks AddLine and SetBrightness is set only after every object exists.
        /// </summary>
        private void CreateResources( RenderTarget renderTarget )
        {
            // Create the Drawing State Block
            m_DrawingStateBlock = new DrawingStateBlock( m_D2DFactory );

            m_BackgroundBrush = new SolidColorBrush( renderTarget, m_BackgroundColor );
            m_ReceiveTextBrush = new SolidColorBrush( renderTarget, m_ReceiveTextColor );
            m_TransmitTextBrush = new SolidColorBrush( renderTarget, m_TransmitTextColor );
            m_SelectedLineBackgroundBrush = new SolidColorBrush( renderTarget, m_SelectedLineBackgroundColor );
            m_HighlightTextBrush = new SolidColorBrush( renderTarget, m_HighlightTextColor );
            m_ScrollBarOutLineBrush = new SolidColorBrush( renderTarget, m_ScrollBarOutLineColor );
            m_ScrollBarFillBrush = new SolidColorBrush( renderTarget, m_ScrollBarFillColor );
            m_GuideLineBrush = new SolidColorBrush( renderTarget, m_GuideLineColor );


            for (int i = 0; i < MaxPingSequences; i++)
            {
                m_PingSequenceBrushes[ i ] = new SolidColorBrush( renderTarget, m_PingSequenceTextColors[ i ] );
            }

            // Text format for time display and also for creating text layout
            m_TransmitTextFormat = new TextFormat( m_DirectWriteFactory, "Consolas", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, InfoTextDataFontHeight );
            // NoWrap keeps every line one row high, which GetLineHeight and the row-to-line
            // mapping in OnMouseDown rely on.
            m_TransmitTextFormat.TextAlignment = TextAlignment.Leading;
            m_TransmitTextFormat.WordWrapping = WordWrapping.NoWrap;

            // Text format for receive text
            m_ReceiveTextFormat = new TextFormat( m_DirectWriteFactory, "Consolas", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, InfoTextDataFontHeight );
            m_ReceiveTextFormat.TextAlignment = TextAlignment.Leading;
            m_ReceiveTextFormat.WordWrapping = WordWrapping.NoWrap;

            // Global text layout stores a text layout that measures all the text for the data fields
            m_GlobalTextLayout = new TextLayout( m_DirectWriteFactory, "|yg_`[,", m_TransmitTextFormat, this.Width, this.Height );


            // Load hand cursor
            using (Stream handCursorStream = GetType().Assembly.GetManifestResourceStream( "Ixmebex.UI.Hand.cur" ))
            {
                // A missing resource stream leaves the cursor field null, and DestroyResources
                // null-checks each cursor.
                if (handCursorStream != null)
                {
                    m_HandCursor = new System.Windows.Forms.Cursor( handCursorStream );
                }
            }

            // Load add waypoint cursor
            using (Stream handCursorStream = GetType().Assembly.GetManifestResourceStream( "Ixmebex.UI.AddWP24x24.cur" ))
            {
                if (handCursorStream != null)
                {
                    m_AddWPCursor = new System.Windows.Forms.Cursor( handCursorStream );
                }
            }

            // Load range bearing cursor
            using (Stream handCursorStream = GetType().Assembly.GetManifestResourceStream( "Ixmebex.UI.RangeBearing24x24.cur" ))
            {
                if (handCursorStream != null)
                {
                    m_RangeBearingCursor = new System.Windows.Forms.Cursor( handCursorStream );
                }
            }

            // Load run line cursor
            using (Stream handCursorStream = GetType().Assembly.GetManifestResourceStream( "Ixmebex.UI.RunLine24x24.cur" ))
            {
                if (handCursorStream != null)
                {
                    m_RunLineCursor = new System.Windows.Forms.Cursor( handCursorStream );
                }
            }

            // Load cross cursor
            using (Stream handCursorStream = GetType().Assembly.GetManifestResourceStream( "Ixmebex.UI.Cross24x24.cur" ))
            {
                if (handCursorStream != null)
                {
                    m_CrossCursor = new System.Windows.Forms.Cursor( handCursorStream );
                }
            }

            // Load move cursor
            using (Stream handCursorStream = GetType().Assembly.GetManifestResourceStream( "Ixmebex.UI.Move24x24.cur" ))
            {
                if (handCursorStream != null)
                {
                    m_MoveCursor = new System.Windows.Forms.Cursor( handCursorStream );
                }
            }

            m_bResourcesCreated = true;
        }

        private void DestroyResources()
        {
            // Cleared before anything is disposed, so AddLine and SetBrightness stop touching
            // these objects.
            m_bResourcesCreated = false;

            // Dispose objects
            if (m_TransmitTextFormat != null) m_TransmitTextFormat.Dispose();
            m_TransmitTextFormat = null;
            if (m_ReceiveTextFormat != null) m_ReceiveTextFormat.Dispose();
            m_ReceiveTextFormat = null;
            if (m_GlobalTextLayout != null) m_GlobalTextLayout.Dispose();
            m_GlobalTextLayout = null;

            // Destroy cursors
            if (m_HandCursor != null)
            {
                m_HandCursor.Dispose();
                m_HandCursor = null;
            }
            if (m_AddWPCursor != null)
            {
                m_AddWPCursor.Dispose();
                m_AddWPCursor = null;
            }
            if (m_RangeBearingCursor != null)
            {
                m_RangeBearingCursor.Dispose();
                m_RangeBearingCursor = null;
            }
            if (m_RunLineCursor != null)
            {
                m_RunLineCursor.Dispose();
                m_RunLineCursor = null;
            }
            if (m_CrossCursor != null)
            {
                m_CrossCursor.Dispose();
                m_CrossCursor = null;
            }
            if (m_MoveCursor != null)
            {
                m_MoveCursor.Dispose();
                m_MoveCursor = null;
            }



            // Destroy brushes
            if (m_ReceiveTextBrush != null) m_ReceiveTextBrush.Dispose();
            m_ReceiveTextBrush = null;
            if (m_TransmitTextBrush != null) m_TransmitTextBrush.Dispose();
            m_TransmitTextBrush = null;
            if (m_SelectedLineBackgroundBrush != null) m_SelectedLineBackgroundBrush.Dispose();
            m_SelectedLineBackgroundBrush = null;
            if (m_HighlightTextBrush != null) m_HighlightTextBrush.Dispose();
            m_HighlightTextBrush = null;
            if (m_ScrollBarOutLineBrush != null) m_ScrollBarOutLineBrush.Dispose();
            m_ScrollBarOutLineBrush = null;
            if (m_ScrollBarFillBrush != null) m_ScrollBarFillBrush.Dispose();
            m_ScrollBarFillBrush = null;
            if (m_GuideLineBrush != null) m_GuideLineBrush.Dispose();
            m_GuideLineBrush = null;


            for (int i = 0; i < MaxPingSequences; i++)
            {
                if (m_PingSequenceBrushes[ i ] != null) m_PingSequenceBrushes[ i ].Dispose();
                m_PingSequenceBrushes[ i ] = null;
            }

            // Background brush should be the last thing to be destroyed
            if (m_BackgroundBrush != null) m_BackgroundBrush.Dispose();
            m_BackgroundBrush = null;

            // Destroy the DrawingStateBlock
            if (m_DrawingStateBlock != null) m_DrawingStateBlock.Dispose();
            m_DrawingStateBlock = null;
        }

        private bool PointInRect( System.Drawing.Point pt, RectangleF rect )
        {
            bool result = false;

            // Left and top edges count as inside, right and bottom edges as outside. A point on an
            // edge shared by two rectangles therefore belongs to only one of them.
            if (rect.Left <= pt.X && pt.X < rect.Right && rect.Top <= pt.Y && pt.Y < rect.Bottom)
            {
                result = true;
            }
            return result;
        }

        public int GetMaxLinesInView()
        {
            // Counts whole rows above the horizontal scroll bar: a 240 pixel tall control with 22
            // pixel lines gives (240 − 20) / 22 = 10. Controls shorter than ScrollBarThickness
            // give a negative count.
            return (int)((Height - ScrollBarThickness) / GetLineHeight());
        }

        private RectangleF GetVerticalScrollBarRect()
        {
            // SharpDX RectangleF takes x, y, width and height. The bar starts ScrollBarThickness
            // pixels from the right edge and one pixel below the top, and its Height − 22 pixel
            // height is the track length used by the bubble and drag math.
            return new RectangleF( Width - ScrollBarThickness, 1, Width, Height - ScrollBarThickness - 2 );
        }

        private RectangleF GetHorizontalScrollBarRect()
        {
            // Starts at x 0 and y Height − 22. Its width, the control width less
            // ScrollBarThickness, bounds how far the horizontal bubble may travel.
            return new RectangleF( 0, Height - ScrollBarThickness - 2, Width - ScrollBarThickness, Height - 1 );
        }


        private RectangleF GetRunStopRect()
        {
            // Corner square next to both scroll bars. Clicks there are excluded from line
            // selection.
            return new RectangleF( Width - ScrollBarThickness, Height - ScrollBarThickness - 2, Width - 1, Height - 1 );
        }

        private int GetLineHeight()
        {
            // Height of one laid-out line of the sample text plus two pixels, rounded up. A
            // metrics height of 18.7 gives 21.
            return (int)Math.Ceiling( m_GlobalTextLayout.Metrics.Height + 2 );
        }

        private RectangleF GetVerticalScrollBarBubbleRect()
        {
            RectangleF bubbleRect = new RectangleF( 0, 0, 0, 0 );

            int maxLinesInView = GetMaxLinesInView();
            // The rectangle stays empty when every line fits, so mouse-down hit tests cannot match
            // it then.
            if (maxLinesInView < TotalLines)
            {
                RectangleF scrollBarRect = GetVerticalScrollBarRect();
                // Bubble height is the visible share of the track, at least 10 pixels: 10 of 1000
                // lines on a 200 pixel track gives 2, raised to 10. The top is 2 plus
                // RenderStartLine × track / TotalLines, and the bottom is kept 2 pixels inside the
                // track.
                float bubbleHeight = (float)(maxLinesInView * scrollBarRect.Height) / TotalLines;

                if (bubbleHeight < 10)
                {
                    bubbleHeight = 10;
                }

                float scrollPositionInPixels = (float)(RenderStartLine * scrollBarRect.Height) / TotalLines;

                bubbleRect = scrollBarRect;
                bubbleRect.Top = 2 + scrollPositionInPixels;
                bubbleRect.Bottom = bubbleRect.Top + bubbleHeight;
                // The bubble is inset one pixel on the left and two on the right, which leaves the
                // bar outline visible around the fill.
                bubbleRect.Left++;
                bubbleRect.Right -= 2;

                if (bubbleRect.Bottom > (scrollBarRect.Bottom - 2))
                {
                    bubbleRect.Bottom = scrollBarRect.Bottom - 2;
                }
            }
            return bubbleRect;
        }

        private RectangleF GetHorizontalScrollBarBubbleRect()
        {
            RectangleF bubbleRect = new RectangleF( 0, 0, 0, 0 );

            // Unlike the vertical bubble, this one always exists and has a fixed width, Width /
            // HorizontalScrollRatio with integer division. Its left edge is the stored scroll
            // position.
            bubbleRect = GetHorizontalScrollBarRect();
            bubbleRect.Top += 1;
            bubbleRect.Bottom -= 2;
            bubbleRect.Left = m_nHorizontalScrollPositionPixels;
            bubbleRect.Right = bubbleRect.Left + Width / HorizontalScrollRatio;
            return bubbleRect;
        }

        private void RenderVerticalScrollBar( RenderTarget renderTarget )
        {
            // Drawn only when there are more lines than fit, the same test that makes the bubble
            // rectangle non-empty.
            if (GetMaxLinesInView() < TotalLines)
            {
                RectangleF scrollBarRect = GetVerticalScrollBarRect();
                renderTarget.FillRectangle( scrollBarRect, m_BackgroundBrush );
                renderTarget.DrawRectangle( scrollBarRect, m_ScrollBarOutLineBrush );

                RectangleF bubbleRect = GetVerticalScrollBarBubbleRect();
                renderTarget.FillRectangle( bubbleRect, m_ScrollBarFillBrush );
            }
        }

        /// <summary>
        /// Always drawn, even when every line fits the width.
        /// </summary>
        private void RenderHorizontalScrollBar( RenderTarget renderTarget )
        {
            RectangleF scrollBarRect = GetHorizontalScrollBarRect();
            renderTarget.FillRectangle( scrollBarRect, m_BackgroundBrush );
            renderTarget.DrawRectangle( scrollBarRect, m_ScrollBarOutLineBrush );

            RectangleF bubbleRect = GetHorizontalScrollBarBubbleRect();
            renderTarget.FillRectangle( bubbleRect, m_ScrollBarFillBrush );
        }

        private void RenderRunStop( RenderTarget renderTarget )
        {
        }

        private void RenderText( RenderTarget renderTarget )
        {
            int lineHeight = GetLineHeight();
            int maxLinesInView = GetMaxLinesInView();
            // Draws rows RenderStartLine through RenderStartLine + visible − 1 and stops early at
            // the end of the list. Screen row n is drawn at y = n × lineHeight.
            int lastLineToRender = RenderStartLine + maxLinesInView - 1;

            int LinesCount = m_Lines.Count;
            for (int LineIndex = RenderStartLine; LineIndex < LinesCount && LineIndex <= lastLineToRender; ++LineIndex)
            {
                // A failure while drawing one row is swallowed, so the remaining rows still draw.
                try
                {
                    if (LineIndex < 0 || LineIndex >= LinesCount)
                        continue;

                    LineInfo LineInfo = m_Lines[ LineIndex ];

                    float yPixels = (LineIndex - RenderStartLine) * lineHeight;

                    // A guide line sits two pixels below each row, except after the last line in
                    // the list and the last visible row.
                    if (LineIndex < m_Lines.Count - 1 && LineIndex < lastLineToRender)
                    {
                        float y = yPixels + lineHeight + 2;
                        renderTarget.DrawLine( new Vector2( 0, y ), new Vector2( Width, y ), m_GuideLineBrush );
                    }

                    SolidColorBrush brushLabelText = null;
                    SolidColorBrush brushDataText = LineInfo.Receive ? m_ReceiveTextBrush : m_TransmitTextBrush;
                    SolidColorBrush brushBackground = m_BackgroundBrush;

                    // Selected and highlighted rows are inverted: their text uses the background
                    // brush over a colored fill, and selection wins over highlight. Plain rows use
                    // the receive or transmit brush. Both layouts in a row share one brush.
                    switch (m_HighlightMode)
                    {
                        case HighlightFormat.None:
                            if (LineInfo.Selected)
                            {
                                brushLabelText = m_BackgroundBrush;
                                brushBackground = m_SelectedLineBackgroundBrush;
                            }
                            else
                            {
                                brushLabelText = brushDataText;
                                brushBackground = m_BackgroundBrush;
                            }
                            break;
                        case HighlightFormat.SearchText:
                            if (LineInfo.Selected)
                            {
                                brushLabelText = m_BackgroundBrush;
                                brushBackground = m_SelectedLineBackgroundBrush;
                            }
                            else if (LineInfo.Highlight)
                            {
                                brushLabelText = m_BackgroundBrush;
                                brushBackground = m_HighlightTextBrush;
                            }
                            else
                            {
                                brushLabelText = brushDataText;
                                brushBackground = m_BackgroundBrush;
                            }
                            break;
                    }

                    // The fill is drawn before the text so the text lands on top. In None mode a
                    // highlighted, unselected row is filled with the background brush.
                    if (LineInfo.Selected || LineInfo.Highlight)
                    {
                        RectangleF rect = new RectangleF( InfoTextMargin, yPixels, Width - InfoTextMargin, lineHeight );
                        renderTarget.FillRectangle( rect, brushBackground );
                    }

                    // Text moves left by the bubble position times HorizontalScrollRatio, starting
                    // from a 3 pixel margin. The message is drawn 130 pixels to the right of the
                    // timestamp.
                    float horizontalPosition = (float)m_nHorizontalScrollPositionPixels * HorizontalScrollRatio;
                    Vector2 position = new Vector2( 3 - horizontalPosition, 3 + yPixels );
                    uint offset = 0;

                    // Draw the date and time layout
                    renderTarget.DrawTextLayout( new Vector2( position.X + offset, position.Y ), LineInfo.DateTimeLayout, brushLabelText );

                    // Draw the text data layout
                    renderTarget.DrawTextLayout( new Vector2( position.X + offset + 130, position.Y ), LineInfo.MessageLayout, brushLabelText );
                }
                catch
                {

                }
            }
        }

        private void RenderScene( RenderTarget renderTarget )
        {
            if (renderTarget == null) return;

            renderTarget.BeginDraw();

            // Resets any transform, draws geometry without antialiasing and text with ClearType,
            // and clears to the background color before drawing.
            renderTarget.Transform = Matrix3x2.Identity;
            renderTarget.AntialiasMode = AntialiasMode.Aliased;
            renderTarget.TextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode.Cleartype;
            renderTarget.Clear( m_BackgroundColor );

            // Drawn in this order, so the scroll bars paint over any text that reaches their area.
            RenderText( renderTarget );
            RenderVerticalScrollBar( renderTarget );
            RenderHorizontalScrollBar( renderTarget );
            RenderRunStop( renderTarget );

            // Closes the frame opened by BeginDraw, so every draw call must stay between these two
            // calls.
            renderTarget.TryEndDraw( out var tag1, out var tag2 );
        }

        /// <summary>
        /// Every pause method also returns the view to the newest line at index 0.
        /// </summary>
        public void PauseUnPause()
        {
            m_bPaused = !m_bPaused;
            RenderStartLine = 0;
            RefreshAll();
        }

        public void Pause()
        {
            m_bPaused = true;
            RenderStartLine = 0;
            RefreshAll();
        }

        public void UnPause()
        {
            m_bPaused = false;
            RenderStartLine = 0;
            RefreshAll();
        }

        public bool IsPaused()
        {
            return m_bPaused;
        }

        public void ScrollVertically( int scrollAmount )
        {
            int maxLinesInView = GetMaxLinesInView();

            int renderStartLine = RenderStartLine + scrollAmount;
            if (renderStartLine > TotalLines - maxLinesInView + 1)
            {
                renderStartLine = TotalLines - maxLinesInView + 1;
            }
            if (renderStartLine < 0)
            {
                renderStartLine = 0;
            }
            RenderStartLine = renderStartLine;
            RefreshAll();
        }
    }
}
