/*
 * Draws and drives a vertical slider whose value runs from Minimum at the top of the track to
 * Maximum at the bottom. CreateVisuals must run first, because it builds the background, track,
 * thumb and tick visuals that the drawing and mouse code use. Pressing on the thumb starts a drag
 * under mouse capture. Pressing on the track above or below the thumb pages it 20 pixels at once,
 * then every 50 ms while the button stays down. Each user move maps pixels to a value through the
 * chosen response curve, rounds it, raises SliderChangeEvent and redraws the thumb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Ixmebex.WpfControls
{
    internal class SliderElement : FrameworkElement
    {
        /// <summary>
        /// Raised with the new value after every drag move or paging step; setting Position in code
        /// does not raise it.
        /// </summary>
        public event SliderChangeDelegate SliderChangeEvent;

        private VisualCollection m_VisualCollection = null;
        private Canvas m_Canvas = null;
        private SliderResponse m_SliderResponse = SliderResponse.Linear;
        private double m_Minimum = 0;
        private double m_Maximum = 8*1000.0;
        /// <summary>
        /// Current value. Mouse changes keep it within Minimum and Maximum through the pixel
        /// conversion, but Position assigns it unchecked.
        /// </summary>
        private double m_Position = 100;

        private BackgroundVisual m_BackgroundVisual = null;
        private ThumbVisual m_ThumbVisual = null;
        private TrackVisual m_TrackVisual = null;
        private TicksVisual m_TicksVisual = null;

        /// <summary>
        /// Vertical distance from the value's pixel position to the point where the thumb was
        /// pressed, so a drag keeps the thumb under the same grab point instead of jumping to the
        /// cursor.
        /// </summary>
        private double m_HitOffsetPixelsFromPosition = 0;

        private bool m_bDragging = false;
        private bool m_bMouseOverThumb = false;

        /// <summary>
        /// The region hit by the last left-button press; paging stops once the cursor's region
        /// differs from it.
        /// </summary>
        private Hit m_CurrentMouseHitCode = Hit.None;

        /// <summary>
        /// Pixels added per paging step: -20 moves toward the top and lower values, +20 toward the
        /// bottom.
        /// </summary>
        private double m_PixelDelta = 5;
        private DispatcherTimer m_DispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Scale used by the logarithmic response, where the two conversion methods apply it in
        /// formulas that invert each other.
        /// </summary>
        private readonly double K1 = 0.5819767068693265;

        /// <summary>
        /// The 50 ms timer drives repeated paging and runs only while the left button is held on
        /// the track.
        /// </summary>
        public SliderElement()
        {
            m_DispatcherTimer.Tick += new EventHandler(m_DispatcherTimer_Tick);
            m_DispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);;
        }

        /// <summary>
        /// Redraws every child visual that exists and does nothing before CreateVisuals. Call it
        /// after a size or range change, since each visual recomputes its geometry from Bounds.
        /// </summary>
        public void Update()
        {
            if (m_BackgroundVisual != null)
            {
                m_BackgroundVisual.Update();
            }

            if (m_TrackVisual != null)
            {
                m_TrackVisual.Update();
            }

            if (m_TicksVisual != null)
            {
                m_TicksVisual.Update();
            }

            if (m_ThumbVisual != null)
            {
                m_ThumbVisual.Update();
            }
        }

        /// <summary>
        /// Canvas whose actual size defines the drawing area; setting it does not redraw, so Update
        /// is needed afterwards.
        /// </summary>
        public Canvas Canvas
        {
            set
            {
                m_Canvas = value;
            }
        }

        /// <summary>
        /// The drawing area is the canvas size, or 10 by 100 while the canvas has no measured size
        /// yet, or 40 by 200 when no canvas is set.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                if (m_Canvas != null)
                {
                    if ((double.IsNaN(m_Canvas.ActualWidth) == true) || (m_Canvas.ActualWidth == 0) ||
                        (double.IsNaN(m_Canvas.ActualHeight) == true) || (m_Canvas.ActualHeight == 0))
                    {
                        return new Rect(0, 0, 10, 100);
                    }
                    else
                    {
                        return new Rect(0, 0, m_Canvas.ActualWidth, m_Canvas.ActualHeight);
                    }
                }
                else
                {
                    return new Rect(0, 0, 40, 200);
                }
            }
        }

        public bool Dragging
        {
            get { return m_bDragging; }
        }

        public bool MouseOverThumb
        {
            get { return m_bMouseOverThumb; }
        }

        public SliderResponse SliderResponse
        {
            set
            {
                m_SliderResponse = value;
                Update();
            }
            get { return m_SliderResponse; }
        }

        /// <summary>
        /// Moves the thumb without rounding, clamping or raising SliderChangeEvent.
        /// </summary>
        public double Position
        {
            set
            {
                m_Position = value;
                if (m_ThumbVisual != null)
                {
                    m_ThumbVisual.Update();
                }
            }
            get { return m_Position; }
        }

        /// <summary>
        /// Rebuilds the tick list from FixedTicks and, for a positive minimum, drops leading ticks
        /// while the first is below it. It then redraws everything.
        /// </summary>
        public double Minimum
        {
            set
            {
                m_Minimum = value;
                if (m_TicksVisual != null)
                {
                    m_TicksVisual.Ticks.Clear();
                    m_TicksVisual.Ticks.AddRange(m_TicksVisual.FixedTicks);

                    // Take off ticks at the bottom which are too small
                    if (m_Minimum > 0.0)
                    {
                        while (m_TicksVisual.Ticks.Count > 0 && m_TicksVisual.Ticks[0] < m_Minimum)
                        {
                            m_TicksVisual.Ticks.RemoveAt(0);
                        }
                    }
                }

                Update();
            }
            get { return m_Minimum; }
        }

        /// <summary>
        /// Changes the upper end of the range and redraws; the ticks are not filtered against the
        /// maximum.
        /// </summary>
        public double Maximum
        {
            set
            {
                m_Maximum = value;
                Update();
            }
            get { return m_Maximum; }
        }

        #region Visual override members

        // Our visual elements.  These are our children.
        protected override int VisualChildrenCount
        {
            get
            {
                if (m_VisualCollection != null)
                {
                    return m_VisualCollection.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        // Our visual elements.  These are our children.
        protected override Visual GetVisualChild(int index)
        {
            if (m_VisualCollection != null)
            {
                if (index < 0 || index >= m_VisualCollection.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                return m_VisualCollection[index];
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        // Overide the measure to return our size.
        protected override Size MeasureOverride(Size availableSize)
        {
            return base.MeasureOverride(availableSize);
        }
        #endregion Visual override members

        /// <summary>
        /// A press on the thumb starts a drag and captures the mouse so that moves outside the
        /// element still arrive. A press on the track above the thumb pages up and below it pages
        /// down, stepping once at once and then on each timer tick.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            m_CurrentMouseHitCode = HitTest(e.GetPosition(this), out m_HitOffsetPixelsFromPosition);

            if (m_CurrentMouseHitCode == Hit.Thumb)
            {
                m_bDragging = true;
                this.CaptureMouse();
                m_ThumbVisual.Update();
            }
            else if (m_CurrentMouseHitCode == Hit.TrackLower)
            {
                m_DispatcherTimer.Start();
                m_PixelDelta = -20; 
                ApplyThumbMovementFromPixelDelta();
            }
            else if (m_CurrentMouseHitCode == Hit.TrackUpper)
            {
                m_DispatcherTimer.Start();
                m_PixelDelta = 20;
                ApplyThumbMovementFromPixelDelta();
            }

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_bDragging == true)
            {
                Point pt = e.GetPosition(this);
                // Subtracting the grab offset keeps the same point of the thumb under the cursor;
                // the result is then clamped, mapped and rounded.
                double cursorPositionPixels = pt.Y - m_HitOffsetPixelsFromPosition;
                m_Position = ConvertPositionPixelsToValue(cursorPositionPixels);

                if (SliderChangeEvent != null)
                {
                    SliderChangeEvent(this, m_Position);
                }

                m_ThumbVisual.Update();
            }
            else
            {
                // Without a drag, this only tracks hover over the thumb and refreshes the thumb.
                if (HitTest(e.GetPosition(this), out m_HitOffsetPixelsFromPosition) == Hit.Thumb)
                {
                    m_bMouseOverThumb = true;
                }
                else
                {
                    m_bMouseOverThumb = false;
                }

                m_ThumbVisual.Update();
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Ends both dragging and paging, releases capture and redraws the thumb.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            m_bDragging = false;
            m_DispatcherTimer.Stop();

            m_ThumbVisual.Update();

            this.ReleaseMouseCapture();

            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Ends any drag when capture goes away, so later moves no longer change the value.
        /// </summary>
        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            m_bDragging = false;
            if (m_ThumbVisual != null)
            {
                m_ThumbVisual.Update();
            }

            base.OnLostMouseCapture(e);
        }

        /// <summary>
        /// Hover is cleared on leave only when not dragging, because a captured drag can leave the
        /// element and still be in progress.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (m_bDragging == false)
            {
                m_bMouseOverThumb = false;
                m_ThumbVisual.Update();
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Repeats the paging step only while the cursor stays over the same region. Once the thumb
        /// has moved past the cursor the region changes and paging stops.
        /// </summary>
        private void m_DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Check mouse still at same position
                if (HitTest(Mouse.GetPosition(this), out m_HitOffsetPixelsFromPosition) != m_CurrentMouseHitCode)
                {
                    m_DispatcherTimer.Stop();
                    return;
                }

                ApplyThumbMovementFromPixelDelta();
            }
            catch (Exception)
            {
                // We get an exception if the mouse is moved out of the window.  It doesn't matter.
            }
        }

        /// <summary>
        /// Steps in pixels rather than value units, so each step covers the same track distance on
        /// any response curve. Take a linear range of 0 to 8000 on a 160-pixel track with its top
        /// at 20.5: value 100 sits at 22.5, plus 20 gives 42.5, which rounds to 1100.
        /// </summary>
        private void ApplyThumbMovementFromPixelDelta()
        {
            double storedPosition = m_Position;
            double storedPixelPosition = ConvertPositionValueToPixels(storedPosition);
            double pixelPosition = storedPixelPosition + m_PixelDelta;

            m_Position = ConvertPositionPixelsToValue(pixelPosition);

            if (SliderChangeEvent != null)
            {
                SliderChangeEvent(this, m_Position);
            }

            m_ThumbVisual.Update();
        }

        /// <summary>
        /// Classifies a point as Thumb, as TrackLower (above the value's pixel position) or as
        /// TrackUpper (at or below it), and reports its vertical offset from that position. Points
        /// elsewhere give None with an offset of 0. Thumb is tested first, so it wins where it
        /// overlaps the track.
        /// </summary>
        private Hit HitTest(Point ptHit, out double hitOffsetPixelsFromPosition)
        {
            Hit hitCode = Hit.None;

            Rect thumbRect = m_ThumbVisual.GetThumbRect();
            Rect trackRect = m_TrackVisual.GetTrackRect();
            // Widens the track by 5 pixels on each side so presses just beside the narrow track
            // still page.
            trackRect.X -= 5;
            trackRect.Width += 10;

            if (thumbRect.Contains(ptHit))
            {
                double pointerPositionPixels = ConvertPositionValueToPixels(m_Position);
                hitOffsetPixelsFromPosition = ptHit.Y - pointerPositionPixels;
                hitCode = Hit.Thumb;
            }
            else if (trackRect.Contains(ptHit))
            {
                double pointerPositionPixels = ConvertPositionValueToPixels(m_Position);
                hitOffsetPixelsFromPosition = ptHit.Y - pointerPositionPixels;

                if (hitOffsetPixelsFromPosition < 0)
                {
                    hitCode = Hit.TrackLower;
                }
                else
                {
                    hitCode = Hit.TrackUpper;
                }
            }
            else
            {
                hitOffsetPixelsFromPosition = 0;
                hitCode = Hit.None;
            }

            return hitCode;
        }

        /// <summary>
        /// Replaces any previous children with new visuals. This must run before any mouse input or
        /// conversion, since those use m_ThumbVisual and m_TrackVisual without null checks.
        /// </summary>
        public void CreateVisuals()
        {
            try
            {
                if (m_VisualCollection != null)
                {
                    m_VisualCollection.Clear();
                }

                m_VisualCollection = new VisualCollection(this);

                m_BackgroundVisual = new BackgroundVisual(this);
                m_TrackVisual = new TrackVisual(this);
                m_ThumbVisual = new ThumbVisual(this);
                m_TicksVisual = new TicksVisual(this);

                // Added in drawing order, so the background is at the bottom and the ticks paint
                // over everything else.
                m_VisualCollection.Add(m_BackgroundVisual);
                m_VisualCollection.Add(m_TrackVisual);
                m_VisualCollection.Add(m_ThumbVisual);
                m_VisualCollection.Add(m_TicksVisual);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a value to a y coordinate: normalise it to 0..1 and clamp, reshape it by the
        /// inverse of the response curve, then scale it onto the track. With a range of 0 to 8000
        /// and the PowerX2 response, 2000 normalises to 0.25 and becomes 0.5, halfway down the
        /// track.
        /// </summary>
        public double ConvertPositionValueToPixels(double sliderPositionValue)
        {
            // Convert to slider position to pixels
            Rect rTrack = m_TrackVisual.GetTrackRect();

            // Make value always betweeen zero and one
            double yNormalizedPosition =  (sliderPositionValue - m_Minimum) / (m_Maximum - m_Minimum);
            if(yNormalizedPosition < 0)
            {
                yNormalizedPosition = 0;
            }
            else if(yNormalizedPosition > 1)
            {
                yNormalizedPosition = 1;
            }
            double yPosAdjusted = 0;

            switch (m_SliderResponse)
            {
                case SliderResponse.Linear:
                    yPosAdjusted = yNormalizedPosition;
                    break;
                // Inverse of the exponential used in ConvertPositionPixelsToValue.
                case SliderResponse.Log:
                    yPosAdjusted = Math.Log(1 + yNormalizedPosition/K1);
                    break;
                case SliderResponse.PowerX2:
                    yPosAdjusted = Math.Sqrt(yNormalizedPosition);
                    break;
                case SliderResponse.PowerX3:
                    yPosAdjusted = Math.Pow(yNormalizedPosition, 1.0 / 3.0);
                    break;
                default:
                    break;
            }

            double yPos = rTrack.Top + yPosAdjusted * rTrack.Height;

            return yPos;
        }

        /// <summary>
        /// Maps a y coordinate back to a value: normalise it within the track and clamp, apply the
        /// response curve, scale it into the range, then round down to a step that grows with the
        /// value.
        /// </summary>
        public double ConvertPositionPixelsToValue(double sliderPositionPixels)
        {
            // Convert to slider position to pixels
            Rect rTrack = m_TrackVisual.GetTrackRect();

            double yNormalized = (sliderPositionPixels - rTrack.Top) / rTrack.Height;

            // Make value always betweeen zero and one
            if (yNormalized < 0)
            {
                yNormalized = 0;
            }
            else if (yNormalized > 1)
            {
                yNormalized = 1;
            }
            double yPosAdjusted = yNormalized;

            switch (m_SliderResponse)
            {
                case SliderResponse.Linear:
                    yPosAdjusted = yNormalized;
                    break;
                case SliderResponse.Log:
                    yPosAdjusted = K1*(Math.Pow(Math.E, yNormalized) - 1);
                    break;
                case SliderResponse.PowerX2:
                    yPosAdjusted = yNormalized * yNormalized;
                    break;
                case SliderResponse.PowerX3:
                    yPosAdjusted = yNormalized * yNormalized * yNormalized;
                    break;
                default:
                    break;
            }

            double sliderPositionValue = m_Minimum + yPosAdjusted * (m_Maximum - m_Minimum);

            // Now round off to keep in particular range
            double delta = 0.0;
            // The step is 1 below 10, 5 below 100, 10 below 1000 and 50 above that. The int cast
            // truncates, so 237 becomes 230 and 1234 becomes 1200.
            if (sliderPositionValue < 10)
            {
                delta = 1;
            }
            else if (sliderPositionValue < 100)
            {
                delta = 5;
            }
            else if (sliderPositionValue < 1000)
            {
                delta = 10;
            }
            else
            {
                delta = 50;
            }

            // Truncation can drop below a Minimum that is not on a step, such as 3.5 becoming 3;
            // the clamp below restores it.
            sliderPositionValue = delta * (int)(sliderPositionValue / delta);

            // This stops wobbling if pixel delta small and close to ends of slider
            if (sliderPositionValue < m_Minimum)
            {
                sliderPositionValue = m_Minimum;
            }
            else if (sliderPositionValue > m_Maximum)
            {
                sliderPositionValue = m_Maximum;
            }

            return sliderPositionValue;
        }
    }
}
