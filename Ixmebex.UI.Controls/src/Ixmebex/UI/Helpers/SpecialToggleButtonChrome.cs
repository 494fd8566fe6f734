/*
 * Draws a toggle button's look in three layers on every render: a background inset from the edges,
 * two translucent shadow strips along the left and top edges while pressed, and an optional border
 * whose width and corner radius follow the checked, pressed and rounded flags. Layout reserves 2
 * units on every side for this chrome, so the single child is measured 4 units smaller and
 * arranged centered inside that margin. Brushes and pens that never change are built once, frozen
 * and kept in static fields guarded by one lock, so all instances share them. Property changes
 * cause a redraw through AffectsRender metadata or through change callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixmebex.UI.Helpers
{

    /// <summary>
    /// Chrome for a special toggle button, derived from Microsoft's ToggleButtonChrome.
    ///	Renders the background, drop-shadows while pressed and an optional border.
    ///	RenderPressed shifts the background and border inwards.
    ///	RenderChecked draws a thicker border.
    ///	RoundCorners rounds the border corners.
    /// </summary>
    public sealed class SpecialToggleButtonChrome : Decorator
    {
        #region Public Properties

        /// <summary>
        /// The DependencyProperty for the Background property.
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
                Control.BackgroundProperty.AddOwner(typeof(SpecialToggleButtonChrome),
                                                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender ));

        /// <summary>
        /// Gets or sets a brush with which to paint the background.
        /// </summary>
        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the DisableInnerBorder property.
        /// </summary>
        public static readonly DependencyProperty DisableInnerBorderProperty =
            DependencyProperty.Register("DisableInnerBorder",
                                        typeof(bool),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(true,
                                                                 FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets a value indicating whether the inner border is disabled.
        /// </summary>
        public bool DisableInnerBorder
        {
            get { return (bool)GetValue(DisableInnerBorderProperty); }
            set { SetValue(DisableInnerBorderProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the BorderBrush property.
        /// </summary>
        public static readonly DependencyProperty BorderBrushProperty =
                Border.BorderBrushProperty.AddOwner(typeof(SpecialToggleButtonChrome),
                                                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets a brush with which to paint the border.
        /// </summary>
        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the RenderChecked property.
        /// </summary>
        public static readonly DependencyProperty RenderCheckedProperty =
            DependencyProperty.Register("RenderChecked",
                                        typeof(bool),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnRenderCheckedChanged)));

        /// <summary>
        /// Gets or sets a value indicating whether the button is checked.
        /// </summary>
        public bool RenderChecked
        {
            // This property has no AffectsRender flag, so its redraw comes from
            // OnRenderCheckedChanged. While true, the border stroke is 3 units wide whatever
            // BorderThickness says.
            get { return (bool)GetValue(RenderCheckedProperty); }
            set { SetValue(RenderCheckedProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the RenderMouseOver property.
        /// </summary>
        public static readonly DependencyProperty RenderMouseOverProperty =
            DependencyProperty.Register("RenderMouseOver",
                                        typeof(bool),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnRenderMouseOverChanged)));

        /// <summary>
        /// Gets or sets a value indicating whether the mouse is over the button.
        /// </summary>
        public bool RenderMouseOver
        {
            get { return (bool)GetValue(RenderMouseOverProperty); }
            set { SetValue(RenderMouseOverProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the RenderPressed property.
        /// </summary>
        public static readonly DependencyProperty RenderPressedProperty =
            DependencyProperty.Register("RenderPressed",
                                        typeof(bool),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnRenderPressedChanged)));

        /// <summary>
        /// Gets or sets a value indicating whether the button is pressed.
        /// </summary>
        public bool RenderPressed
        {
            // Read by the background, border and shadow drawing, which all move inward or change
            // while it is true.
            get { return (bool)GetValue(RenderPressedProperty); }
            set { SetValue(RenderPressedProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the RoundCorners property.
        /// </summary>
        public static readonly DependencyProperty RoundCornersProperty =
            DependencyProperty.Register("RoundCorners",
                                        typeof(bool),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets a value indicating whether the button has round corners.
        /// </summary>
        public bool RoundCorners
        {
            get { return (bool)GetValue(RoundCornersProperty); }
            set { SetValue(RoundCornersProperty, value); }
        }

        /// <summary>
        /// The DependencyProperty for the IsBorderHidden property.
        /// </summary>
        public static readonly DependencyProperty IsBorderHiddenProperty =
            DependencyProperty.Register("IsBorderHidden",
                                        typeof(bool),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(true,
                                                                 FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets a value indicating whether the border is hidden normally.
        /// </summary>
        public bool IsBorderHidden
        {
            // Defaults to true, so no border is drawn until this is explicitly set to false.
            get { return (bool)GetValue(IsBorderHiddenProperty); }
            set { SetValue(IsBorderHiddenProperty, value); }
        }


        /// <summary>
        /// The DependencyProperty for the BorderThickness property.
        /// </summary>
        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.Register("BorderThickness",
                                        typeof(double),
                                        typeof(SpecialToggleButtonChrome),
                                        new FrameworkPropertyMetadata(1.0,
                                                                 FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the thickness of the border.
        /// </summary>
        public double BorderThickness
        {
            // Defaults to 1.0. It sets the stroke only while the button is neither checked nor,
            // for the shared pen, pressed.
            get { return (double)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        /// <summary>
        /// Makes changes to IsEnabled re-render the chrome.
        /// </summary>
        static SpecialToggleButtonChrome()
        {
            // The shadow getters return null for a disabled chrome, so an IsEnabled change must
            // repaint for the shadows to appear or vanish.
            IsEnabledProperty.OverrideMetadata(typeof(SpecialToggleButtonChrome),
                                               new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates DesiredSize of the Decorator.  Called by parent UIElement.  This is the first pass of layout.
        /// </summary>
        /// <param name="availableSize">Constraint size is an "upper limit" that the return value should not exceed.</param>
        /// <returns>The Decorator's desired size.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            UIElement child = Child;

            if (child != null)
            {
                Size borderSize = default(Size);
                // On an axis whose constraint is below 4 units, no margin is taken off here or
                // added back below. Because borderSize starts at 0 by 0, the child is measured
                // against 0 on that axis. An infinite constraint is not below 4, so it takes the
                // other branch and stays infinite after the subtraction.
                bool isWidthConstraintInfinity = availableSize.Width < 4.0;
                bool isHeightConstraintInfinity = availableSize.Height < 4.0;

                // If we have an infinite available width, we don't need to remove the border width from it
                if (!isWidthConstraintInfinity)
                {
                    borderSize.Width = availableSize.Width - 4.0;
                }

                // If we have an infinite available height, we don't need to remove the border from it
                if (!isHeightConstraintInfinity)
                {
                    borderSize.Height = availableSize.Height - 4.0;
                }

                // Child
                child.Measure(borderSize);
                // Example: 100 by 30 available gives the child 96 by 26. If the child wants 50 by
                // 20, the chrome reports 54 by 24.
                Size desiredSize = child.DesiredSize;

                // If we have an infinite available width, we don't need to add the border width to the child's size
                if (!isWidthConstraintInfinity)
                {
                    desiredSize.Width += 4.0;
                }

                // If we have an infinite available Height, we don't need to add the border width to the child's size
                if (!isHeightConstraintInfinity)
                {
                    desiredSize.Height += 4.0;
                }

                return desiredSize;
            }
            else
            {
                // With no child, the chrome wants only its 4-unit margin, capped by the
                // constraint: 2 units of available height gives a desired height of 2.
                return new Size(Math.Min(4.0, availableSize.Width), Math.Min(4.0, availableSize.Height));
            }
        }

        /// <summary>
        /// Returns the final render size of the decorator.  Called by parent element.  This is the second pass of layout.
        /// </summary>
        /// <param name="finalSize">The return value should not exceed this value.</param>
        /// <returns>The actual render size.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // The child's rect is 4 units smaller on each axis, floored at 0.
            Rect boundsRect = new Rect(0, 0, Math.Max(0.0, finalSize.Width - 4.0), Math.Max(0.0, finalSize.Height - 4.0));
            // Centering puts the child 2 units in whenever the final size is at least 4. Example:
            // 100 by 30 gives (2, 2, 96, 26), and a width of 3 gives width 0 at x 1.5.
            boundsRect.X = (finalSize.Width - boundsRect.Width) * 0.5;
            boundsRect.Y = (finalSize.Height - boundsRect.Height) * 0.5;

            UIElement child = Child;
            if (null != child)
            {
                child.Arrange(boundsRect);
            }

            // The chrome always takes the full final size, with or without a child.
            return finalSize;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Render the background, the drop shadows and the border.
        /// </summary>
        /// <param name="drawingContext">Drawing context to use when rendering.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Drawing works from the whole actual size, not from the child's arranged rect.
            Rect bounds = new Rect(0, 0, ActualWidth, ActualHeight);

            // The call order sets the stacking: shadows paint over the background, and the border
            // paints over both. The ref bounds are only read, never changed.
            DrawBackground(drawingContext, ref bounds);
            DrawDropShadows(drawingContext, ref bounds);
            DrawBorder(drawingContext, ref bounds);
        }
        #endregion

        #region Private Methods

        private void DrawBackground(DrawingContext dc, ref Rect bounds)
        {
            Brush backgroundBrush = Background;

            // Either side of 4 units or less draws no background at all.
            if (bounds.Width > 4.0 && bounds.Height > 4.0)
            {
                // The fill sits 1 unit inside every edge, so 100 by 30 gives (1, 1, 98, 28). While
                // pressed it moves one more unit in, to (2, 2, 96, 26).
                Rect backgroundRect = new Rect(bounds.Left + 1.0, bounds.Top + 1.0, bounds.Width - 2.0, bounds.Height - 2.0);

                if (RenderPressed)
                {
                    backgroundRect.X += 1.0;
                    backgroundRect.Y += 1.0;
                    backgroundRect.Width -= 2.0;
                    backgroundRect.Height -= 2.0;
                }
                // A null Background leaves the area unpainted but keeps the layout unchanged.
                if (backgroundBrush != null)
                {
                    dc.DrawRectangle(backgroundBrush, null, backgroundRect);
                }
            }
        }

        private void DrawBorder(DrawingContext dc, ref Rect bounds)
        {
            // IsBorderHidden overrides every other border setting.
            if (IsBorderHidden)
            {
                return;
            }

            // The border needs at least 5 units on both sides, one more than the background and
            // shadows need.
            if (bounds.Width >= 5.0 && bounds.Height >= 5.0)
            {
                Brush borderBrush = BorderBrush;
                Pen borderPen = null;

                // With no BorderBrush, no pen is made, so nothing is drawn.
                if (borderBrush != null)
                {
                    //if common border brush not made yet then make it
                    if (s_CommonBorderPen == null)
                    {
                        // The null test is repeated inside the lock, so threads that race past the
                        // outer test still build the shared pen only once.
                        lock (s_ResourceAccess)
                        {
                            if (s_CommonBorderPen == null)
                            {
                                // An unfrozen brush is cloned before freezing, so the brush held
                                // by the property itself stays editable. The frozen copy can be
                                // kept in a static field and shared.
                                if (!borderBrush.IsFrozen && borderBrush.CanFreeze)
                                {
                                    borderBrush = borderBrush.Clone();
                                    borderBrush.Freeze();
                                }
                                //make brush only once and share it.
                                Pen p = new Pen(borderBrush, RenderPressed ? 2.5 : BorderThickness);
                                // The shared pen takes the brush and width of whichever instance
                                // first reaches this point, 2.5 if that instance was pressed. It
                                // is stored only if it can be frozen; otherwise a later render
                                // tries again.
                                if (p.CanFreeze)
                                {
                                    p.Freeze();
                                    s_CommonBorderPen = p;
                                }
                            }
                        }
                    }//end of making common border brush

                    //if able to use common brush
                    if ((s_CommonBorderPen != null) && Object.Equals(borderBrush, s_CommonBorderPen.Brush))
                        borderPen = s_CommonBorderPen;
                    else
                    {   //otherwise make a load of multiple brushes.
                        // Any brush that is not the shared pen's brush gets its own frozen pen for
                        // this render, following the same pressed-or-thickness width rule.
                        if (!borderBrush.IsFrozen && borderBrush.CanFreeze)
                        {
                            borderBrush = borderBrush.Clone();
                            borderBrush.Freeze();
                        }
                        borderPen = new Pen(borderBrush, RenderPressed ? 2.5 : BorderThickness);
                        if (borderPen.CanFreeze)
                            borderPen.Freeze();
                    }
                }//end of dealing with border brush

                // borderPen only decides whether a border is drawn. The stroke itself uses the pen
                // built just below.
                if (borderPen != null)
                {
                    // The half-unit inset keeps a 1-unit stroke inside whole pixels at 96 dpi: 100
                    // by 30 gives (0.5, 0.5, 99, 29). Pressing moves it to (1.5, 1.5, 97, 27).
                    Rect borderRect = new Rect(bounds.Left + 0.5, bounds.Top + 0.5, bounds.Width - 1.0, bounds.Height - 1.0);

                    if (RenderPressed)
                    {
                        borderRect.X += 1.0;
                        borderRect.Y += 1.0;
                        borderRect.Width -= 2.0;
                        borderRect.Height -= 2.0;
                    }

                    // The radius is 1 unit normally and 3 when RoundCorners is set, used for both
                    // the x and y radius.
                    double cornerRadius = 1.0;
                    if (RoundCorners == true)
                        cornerRadius = 3.0;

                    // This pen is rebuilt from the BorderBrush property on every render. It is 3
                    // units while checked and BorderThickness otherwise, so a checked, pressed
                    // button draws at 3 rather than 2.5.
                    Pen customBorderPen = new Pen(BorderBrush, (RenderChecked ? 3 : BorderThickness));

                    dc.DrawRoundedRectangle(null, customBorderPen, borderRect, cornerRadius, cornerRadius);
                }
            }
        }

        private void DrawDropShadows(DrawingContext dc, ref Rect bounds)
        {
            // Shares the background's rule: nothing is drawn unless both sides exceed 4 units.
            if (bounds.Width > 4.0 && bounds.Height > 4.0)
            {
                Brush leftDropShadowBrush = LeftDropShadowBrush;
                if (leftDropShadowBrush != null)
                {
                    // The left strip is 2 units wide at x 1 and runs from y 1 to 1 unit above the
                    // bottom edge: 100 by 30 gives (1, 1, 2, 28).
                    dc.DrawRectangle(leftDropShadowBrush, null, new Rect(1.0, 1.0, 2.0, bounds.Bottom - 2.0));
                }
                Brush topDropShadowBrush = TopDropShadowBrush;
                if (topDropShadowBrush != null)
                {
                    // The top strip is 2 units tall at y 1: 100 by 30 gives (1, 1, 98, 2),
                    // overlapping the left strip in the corner.
                    dc.DrawRectangle(topDropShadowBrush, null, new Rect(1.0, 1.0, bounds.Right - 2.0, 2.0));
                }
            }
        }


        /// <summary>
        /// Picks the left shadow brush. A disabled chrome gets none. Without animation, the shared
        /// brush is returned only while pressed. With animation, the result is the per-instance
        /// copy in m_localResources, which is created when absent.
        /// </summary>
        private LinearGradientBrush LeftDropShadowBrush
        {
            get
            {
                if (!IsEnabled)
                {
                    return null;
                }
                // Don't animate
                if (!Animates)
                {
                    if (RenderPressed)
                    {
                        return CommonPressedLeftDropShadowBrush;
                    }
                    return null;
                }

                // Animate
                if (m_localResources == null)
                {
                    m_localResources = new LocalResources();
                }

                if (m_localResources.LeftDropShadowBrush == null)
                {
                    // Cloning leaves the frozen shared brush intact and yields an unfrozen copy
                    // whose Opacity can change. Its opacity follows RenderPressed as created.
                    LinearGradientBrush brush = CommonPressedLeftDropShadowBrush.Clone();
                    brush.Opacity = RenderPressed ? 1.0 : 0.0;

                    m_localResources.LeftDropShadowBrush = brush;
                }

                return m_localResources.LeftDropShadowBrush;
            }
        }

        /// <summary>
        /// Mirrors LeftDropShadowBrush for the top strip, with its own cached copy.
        /// </summary>
        private LinearGradientBrush TopDropShadowBrush
        {
            get
            {
                if (!IsEnabled)
                {
                    return null;
                }

                // Don't animate
                if (!Animates)
                {
                    if (RenderPressed)
                    {
                        return CommonPressedTopDropShadowBrush;
                    }
                    return null;
                }

                // Animate
                if (m_localResources == null)
                {
                    m_localResources = new LocalResources();
                }

                if (m_localResources.TopDropShadowBrush == null)
                {
                    LinearGradientBrush brush = CommonPressedTopDropShadowBrush.Clone();
                    brush.Opacity = RenderPressed ? 1.0 : 0.0;

                    m_localResources.TopDropShadowBrush = brush;
                }

                return m_localResources.TopDropShadowBrush;
            }
        }

        //
        // CommonPressedLeftDropShadowBrush
        //

        private static LinearGradientBrush CommonPressedLeftDropShadowBrush
        {
            get
            {
                if (s_CommonPressedLeftDropShadowBrush == null)
                {
                    // Same double-checked lock as the shared border pen, so concurrent first calls
                    // build a single brush.
                    lock (s_ResourceAccess)
                    {
                        if (s_CommonPressedLeftDropShadowBrush == null)
                        {
                            LinearGradientBrush brush = new LinearGradientBrush();

                            // The gradient runs from left to right, from half-opaque dark gray
                            // (alpha 128 of 255) at the edge to fully transparent.
                            brush.StartPoint = new Point(0, 0);
                            brush.EndPoint = new Point(1, 0);
                            brush.GradientStops.Add(new GradientStop(Color.FromArgb(128, 51, 51, 51), 0.0));
                            brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 51, 51, 51), 1.0));
                            // The brush must be frozen before it is stored in a static field and
                            // handed to every instance.
                            brush.Freeze();

                            s_CommonPressedLeftDropShadowBrush = brush;
                        }
                    }
                }

                return s_CommonPressedLeftDropShadowBrush;
            }
        }

        //
        // CommonPressedTopDropShadowBrush
        //

        private static LinearGradientBrush CommonPressedTopDropShadowBrush
        {
            get
            {
                if (s_CommonPressedTopDropShadowBrush == null)
                {
                    lock (s_ResourceAccess)
                    {
                        if (s_CommonPressedTopDropShadowBrush == null)
                        {
                            LinearGradientBrush brush = new LinearGradientBrush();

                            brush.StartPoint = new Point(0, 0);
                            // The gradient runs top to bottom, with the same colors as the left
                            // brush.
                            brush.EndPoint = new Point(0, 1);
                            brush.GradientStops.Add(new GradientStop(Color.FromArgb(128, 51, 51, 51), 0.0));
                            brush.GradientStops.Add(new GradientStop(Color.FromArgb(0, 51, 51, 51), 1.0));
                            brush.Freeze();

                            s_CommonPressedTopDropShadowBrush = brush;
                        }
                    }
                }

                return s_CommonPressedTopDropShadowBrush;
            }
        }


        /// <summary>
        /// True only on mains power, with Windows client-area animation turned on, at a render tier
        /// above 0 (some hardware acceleration), and while enabled. On battery or in software
        /// rendering, the shadows simply follow RenderPressed.
        /// </summary>
        private bool Animates
        {
            get
            {
                return (   (SystemParameters.PowerLineStatus == System.Windows.PowerLineStatus.Online)
                        && (SystemParameters.ClientAreaAnimation == true)
                        && (RenderCapability.Tier > 0)
                        && IsEnabled);
            }
        }

        //
        // RenderChecked
        //

        static void OnRenderCheckedChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Render flags without AffectsRender rely on these callbacks to request a redraw.
            // Dropping the cache makes the animated shadow getters rebuild it on the next render.
            SpecialToggleButtonChrome chrome = (SpecialToggleButtonChrome)o;
            chrome.m_localResources = null;  // Clear local resource cache since it may be stale w.r.t. colors.
            chrome.InvalidateVisual();
        }

        //
        // RenderMouseOver
        //

        static void OnRenderMouseOverChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Has the same effect as the checked callback: it clears the cache and repaints.
            SpecialToggleButtonChrome chrome = (SpecialToggleButtonChrome)o;
            chrome.m_localResources = null;  // Clear local resource cache since it may be stale w.r.t. colors.
            chrome.InvalidateVisual();
        }

        //
        // RenderPressed
        //

        static void OnRenderPressedChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Pressing changes the background and border insets, the shadows and the pen width,
            // all of which are recomputed in the render this requests.
            SpecialToggleButtonChrome chrome = (SpecialToggleButtonChrome)o;
            chrome.m_localResources = null;  // Clear local resource cache since it may be stale w.r.t. colors.
            chrome.InvalidateVisual();
        }

        #endregion

        #region Fields

        // Shared resources.
        private static Pen                    s_CommonBorderPen;
        /// <summary>
        /// These are shared by every instance and written once, under s_ResourceAccess, the first
        /// time each is needed.
        /// </summary>
        private static LinearGradientBrush s_CommonPressedLeftDropShadowBrush;
        private static LinearGradientBrush s_CommonPressedTopDropShadowBrush;

        // Local resources that can be adjusted if animation is enabled.
        private LocalResources m_localResources;

        // Resource access.
        private static object s_ResourceAccess = new object();

        #endregion
        #region Nested Types

        /// <summary>
        /// Holds per-instance shadow brushes, kept unfrozen so their opacity can change, apart from
        /// the frozen shared ones.
        /// </summary>
        private class LocalResources
        {
            public LinearGradientBrush LeftDropShadowBrush;
            public LinearGradientBrush TopDropShadowBrush;
        }

        #endregion

        internal int EffectiveValuesInitialSize
        {
            get
            {
                return 9;
            }
        }
    }
}
