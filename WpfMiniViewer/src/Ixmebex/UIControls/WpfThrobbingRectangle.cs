/*
 * A rectangle that pulses to draw the eye to a prompt strip: a rounded outer border in
 * OuterBorderBrush around a fill of Color, whose opacity swings between full and faint while
 * started. Start shows it and begins the pulse; Stop ends the pulse and hides it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Ixmebex.UIControls
{
    public class WpfThrobbingRectangle : FrameworkElement
    {
        private readonly Rectangle m_Border = new Rectangle();
        private readonly SolidColorBrush m_FillBrush = new SolidColorBrush(Colors.Transparent);
        private readonly DoubleAnimation m_Pulse = new DoubleAnimation(1.0, 0.3, new Duration(TimeSpan.FromMilliseconds(600)));

        public WpfThrobbingRectangle()
        {
            m_Pulse.AutoReverse = true;
            m_Pulse.RepeatBehavior = RepeatBehavior.Forever;

            m_Border.StrokeThickness = 2;
            m_Border.RadiusX = 3;
            m_Border.RadiusY = 3;
            m_Border.Stroke = Brushes.Transparent;
            m_Border.Fill = m_FillBrush;
            AddVisualChild(m_Border);
            Visibility = Visibility.Hidden;
        }

        public Color Color
        {
            get { return m_FillBrush.Color; }
            set { m_FillBrush.Color = value; }
        }

        public Brush OuterBorderBrush
        {
            get { return m_Border.Stroke; }
            set { m_Border.Stroke = value; }
        }

        public void Start()
        {
            Visibility = Visibility.Visible;
            m_FillBrush.BeginAnimation(Brush.OpacityProperty, m_Pulse);
        }

        public void Stop()
        {
            m_FillBrush.BeginAnimation(Brush.OpacityProperty, null);
            Visibility = Visibility.Hidden;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return m_Border;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            m_Border.Measure(availableSize);
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            m_Border.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
