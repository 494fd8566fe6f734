/*
 * Wraps the slider m_RangeSlider as the operating depth control. Position, Minimum and Maximum
 * pass straight through to the slider. A slider change handled by m_RangeSlider_SliderChangeEvent
 * is re-raised as OperatingDepthChangedEvent, with the same value in the same units.
 */
using System.Windows.Controls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for OperatingDepthSelector.xaml
    /// </summary>
    public partial class OperatingDepthSelector : UserControl
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public OperatingDepthSelector()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Methods

        void m_RangeSlider_SliderChangeEvent(object sender, double value)
        {
            // The event is null when nothing has subscribed, so the check avoids invoking a null
            // delegate.
            if (this.OperatingDepthChangedEvent != null)
            {
                this.OperatingDepthChangedEvent(value);
            }

        } // m_RangeSlider_SliderChangeEvent
        #endregion

        #region Properties

        public double Position
        {
            get { return m_RangeSlider.Position; }
            set { m_RangeSlider.Position = value; }
        }

        public double Minimum
        {
            get { return m_RangeSlider.Minimum; }
            set { m_RangeSlider.Minimum = value; }
        }

        public double Maximum
        {
            get { return m_RangeSlider.Maximum; }
            set { m_RangeSlider.Maximum = value; }
        }

        #endregion

        #region Events

        public event OperatingDepthChangedDelegate OperatingDepthChangedEvent;

        #endregion
    }

    public delegate void OperatingDepthChangedDelegate(double dValue);
}
