/*
 * Wraps a SliderElement in a user control, passing its value properties straight through and
 * raising its change event again with this control as sender. On Loaded the element is given the
 * canvas and builds its visuals. Every size change after that asks it to update.
 */
using Ixmebex.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.WpfControls
{
    [System.ComponentModel.DefaultEvent("SliderChangeEvent")]
    public partial class WpfSlider : UserControl
    {
        #region Events
        /// <summary>
        /// Handlers see the wrapper, not the inner element, as the sender.
        /// </summary>
        public event SliderChangeDelegate SliderChangeEvent;
        #endregion

        public WpfSlider()
        {
            InitializeComponent();
            m_SliderElement.SliderChangeEvent += new SliderChangeDelegate(m_SliderElement_SliderChangeEvent);
        }
        
        private void m_SliderElement_SliderChangeEvent(object sender, double value)
        {
            if (SliderChangeEvent != null)
            {
                SliderChangeEvent.Invoke(this, value);
            }
        }


        #region Properties
        /// <summary>
        /// Each property reads and writes the element directly, so the wrapper holds no slider
        /// state of its own.
        /// </summary>
        public SliderResponse SliderResponse
        {
            get
            {
                return m_SliderElement.SliderResponse;
            }

            set
            {
                m_SliderElement.SliderResponse = value;
            }
        }

        public double Position
        {
            get
            {
                return m_SliderElement.Position;
            }

            set
            {
                m_SliderElement.Position = value;
            }
        }

        public double Minimum
        {
            get
            {
                return m_SliderElement.Minimum;
            }

            set
            {
                m_SliderElement.Minimum = value;
            }
        }

        public double Maximum
        {
            get
            {
                return m_SliderElement.Maximum;
            }

            set
            {
                m_SliderElement.Maximum = value;
            }
        }
        #endregion

        #region Event
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The canvas is handed over before CreateVisuals is called.
            m_SliderElement.Canvas = m_Canvas;

            m_SliderElement.CreateVisuals();

        }


        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            m_SliderElement.Update();
        }
        #endregion


    }
}
