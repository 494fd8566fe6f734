/*
 * Two WPF sliders share the control's Minimum and Maximum and are two-way bound to LowerValue and
 * UpperValue, so setting those properties moves the handles and dragging a handle updates them.
 * Handle moves keep the handles at least 3 apart and are reported through LowerSliderChangeEvent
 * and UpperSliderChangeEvent.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex
{
    /// <summary>
    /// Interaction logic for RangeSlider.xaml
    /// </summary>
    public partial class RangeSlider : System.Windows.Controls.UserControl
    {
        public RangeSlider()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Slider_Loaded);
        }

        /// <summary>
        /// Change handlers are attached only when the control loads, so values set before then,
        /// such as in a parent's constructor, raise no events.
        /// </summary>
        void Slider_Loaded(object sender, RoutedEventArgs e)
        {
            LowerSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(LowerSlider_ValueChanged);
            UpperSlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(UpperSlider_ValueChanged);
        }

        /// <summary>
        /// After the lower handle moves, the upper is pushed to at least 3 above it, and if that
        /// passes Maximum the upper is pinned there and the lower dropped to 3 below. Example:
        /// upper at -10 and lower dragged to -8 move the upper to -5. Setting the other slider can
        /// run its own handler before this one reports.
        /// </summary>
        void LowerSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            UpperSlider.Value = Math.Max(UpperSlider.Value, LowerSlider.Value + 3);

            if (UpperSlider.Value > Maximum)
            {
                UpperSlider.Value = Maximum;
                LowerSlider.Value = UpperSlider.Value - 3;
            }

            if (LowerSliderChangeEvent != null)
                LowerSliderChangeEvent(this, LowerSlider.Value);
        }

        /// <summary>
        /// Mirror of the lower handler: the lower is kept at least 3 below the upper, and pinned at
        /// Minimum with the upper lifted to 3 above it when needed.
        /// </summary>
        void UpperSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            LowerSlider.Value = Math.Min(UpperSlider.Value - 3, LowerSlider.Value);

            if (LowerSlider.Value < Minimum)
            {
                LowerSlider.Value = Minimum;
                UpperSlider.Value = LowerSlider.Value + 3;
            }

            if (UpperSliderChangeEvent != null)
                UpperSliderChangeEvent(this, UpperSlider.Value);
        }

        public delegate void SliderChangeDelegate(Object sender, double value);
        public event SliderChangeDelegate LowerSliderChangeEvent;
        public event SliderChangeDelegate UpperSliderChangeEvent;

        /// <summary>
        /// The defaults give a 0 to 1 span with both values at 0 until the owner sets them.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
                        "Minimum", typeof(double), typeof(RangeSlider), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
                        "LowerValue", typeof(double), typeof(RangeSlider), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register(
                        "UpperValue", typeof(double), typeof(RangeSlider), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
                        "Maximum", typeof(double), typeof(RangeSlider), new UIPropertyMetadata(1.0));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
    }
}
