/*
 * Turns a rolling list of equal-length sample arrays into a heat-map bitmap: each stored slice is
 * one column, each sample one row, and each value is coloured by where it falls between the lower
 * and upper limits. Initialize must run first; it sizes the bitmap, empties the list and paints it
 * black, and only after it do slider moves and AddSlice take effect. AddSlice appends a slice,
 * drops the oldest beyond the column count, can refit the range to the data, and repaints every
 * column. One lock guards the slice list and colour buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using Ixmebex.UIControls;

namespace Ixmebex
{
    /// <summary>
    /// Interaction logic for Waterfall.xaml
    /// </summary>
    public partial class Waterfall : UserControl
    {
        /// <summary>
        /// Sets the slider span to -150..0 with both handles at its ends before subscribing, so
        /// these assignments never reach the handlers; m_dLowerValue and m_dUpperValue keep their
        /// field defaults until Initialize pulls the slider values in.
        /// </summary>
        public Waterfall()
        {
            InitializeComponent();

            m_SliderRange.Maximum = 0.0;
            m_SliderRange.Minimum = -150.0;
            m_SliderRange.UpperValue = 0.0;
            m_SliderRange.LowerValue = -150.0;

            m_SliderRange.LowerSliderChangeEvent += new RangeSlider.SliderChangeDelegate(m_SliderRange_LowerSliderChangeEvent);
            m_SliderRange.UpperSliderChangeEvent += new RangeSlider.SliderChangeDelegate(m_SliderRange_UpperSliderChangeEvent);
        }
        /// <summary>
        /// Slider moves before Initialize are ignored, because repainting needs the bitmap and
        /// slice list that Initialize creates.
        /// </summary>
        void m_SliderRange_UpperSliderChangeEvent(object sender, double value)
        {
            if (m_bInitialized)
            {
                SetUpperValueFromSlider(value);
            } 
        }

        void m_SliderRange_LowerSliderChangeEvent(object sender, double value)
        {
            if (m_bInitialized)
            {
                SetLowerValueFromSlider(value);
            }
        }

        public double LowerValue
        {
            get { return m_dLowerValue; }
        }

        public double UpperValue
        {
            get { return m_dUpperValue; }
        }

        /// <summary>
        /// Collapses or shows the key, level labels, auto check box and slider, and changes the
        /// bottom margins of the image and vertical scale so the plot takes over or gives back the
        /// space those controls use.
        /// </summary>
        public Boolean HideKeyAndSlider
        {
            get { return m_bHideKeyAndSlider; }
            set
            {
                m_bHideKeyAndSlider = value;
                if (m_bHideKeyAndSlider)
                {
                    m_LowerValue.Visibility = System.Windows.Visibility.Collapsed;
                    m_UpperValue.Visibility = System.Windows.Visibility.Collapsed;
                    m_Label.Visibility = System.Windows.Visibility.Collapsed;
                    m_Key.Visibility = System.Windows.Visibility.Collapsed;
                    ((UIElement)m_AutoCheckBox).Visibility = System.Windows.Visibility.Collapsed;
                    m_SliderRange.Visibility = System.Windows.Visibility.Collapsed;
                    m_Image.Margin = new Thickness(m_Image.Margin.Left, m_Image.Margin.Top, m_Image.Margin.Right, 11);
                    m_verticalScale.Margin = new Thickness(m_verticalScale.Margin.Left, m_verticalScale.Margin.Top, m_verticalScale.Margin.Right, 3);
                }
                else
                {
                    m_LowerValue.Visibility = System.Windows.Visibility.Visible;
                    m_UpperValue.Visibility = System.Windows.Visibility.Visible;
                    m_Label.Visibility = System.Windows.Visibility.Visible;
                    m_Key.Visibility = System.Windows.Visibility.Visible;
                    ((UIElement)m_AutoCheckBox).Visibility = System.Windows.Visibility.Visible;
                    m_SliderRange.Visibility = System.Windows.Visibility.Visible;
                    m_Image.Margin = new Thickness(m_Image.Margin.Left, m_Image.Margin.Top, m_Image.Margin.Right, 105);
                    m_verticalScale.Margin = new Thickness(m_verticalScale.Margin.Left, m_verticalScale.Margin.Top, m_verticalScale.Margin.Right, 98);
                }
            }
        }
        /// <summary>
        /// Guards m_WaterFallSliceData and m_WaterFallColorArray; C# locks are re-entrant, so
        /// AddSlice can call the other locking methods while it holds this one.
        /// </summary>
        private object m_WaterfallLockObject = new object();

        /// <summary>
        /// Oldest slice first; entry j is drawn in bitmap column j, and after AddSlice trims it the
        /// list holds at most m_nWaterFallSlices arrays. The arrays are stored by reference, so a
        /// caller changing one later changes the next repaint.
        /// </summary>
        private List<double[]> m_WaterFallSliceData = new List<double[]>();

        /// <summary>
        /// Current colour range used by GetNormalizedColourForSampleValue.
        /// </summary>
        private double m_dLowerValue = -90.0;
        private double m_dUpperValue = -10.0;
        /// <summary>
        /// Smallest gap allowed between the two limits when they are set from the slider.
        /// </summary>
        private double m_dMinDelta = 3.0;

        private WriteableBitmap m_KeyWritableBitmap = null;
        private System.Windows.Shapes.Line m_KeyLine = new System.Windows.Shapes.Line();

        /// <summary>
        /// The bitmap is m_nWaterFallSlices pixels wide and m_nWaterFallSamplesPerSlice high;
        /// m_WaterFallColorArray mirrors it as stride times height bytes of BGRA and is copied
        /// whole to the bitmap on each repaint.
        /// </summary>
        private WriteableBitmap m_WaterFallWritableBitmap = null;
        private Int32Rect m_WaterFallInt32Rect;
        private int m_nWaterFallSamplesPerSlice;
        private int m_nWaterFallSlices;
        private int m_nWaterFallStride;
        private int m_nWaterFallBytesPerPixel;
        private byte[] m_WaterFallColorArray;

        private bool m_bInitialized = false;
        private bool m_bAutoMinMax = false;
        private Boolean m_bHideKeyAndSlider = false;

        /// <summary>
        /// Takes a new lower limit, raises the upper if the gap drops below m_dMinDelta, and if
        /// that pushes the upper past the slider maximum, pins the upper there and drops the lower
        /// to keep the gap. Example with upper -10 and delta 3: lower -5 gives upper -2; lower -1
        /// gives upper 2, pinned to 0 with lower -3.
        /// </summary>
        private void SetLowerValueFromSlider(double newLowerValue)
        {
            // Equal values return at once, which also ends the exchange if writing a limit back to
            // the slider raises its change event with the value already stored.
            if (newLowerValue != m_dLowerValue)
            {
                double dOldLowerValue = m_dLowerValue;
                double dOldUpperValue = m_dUpperValue;

                // set the lower value to be the top of the GUI slider
                m_dLowerValue = newLowerValue;
                // Lower value must only be allowed to move up to be at least a given delta below the UpperValue
                if (m_dLowerValue > (m_dUpperValue - m_dMinDelta))
                {
                    m_dUpperValue = m_dLowerValue + m_dMinDelta;
                }
                // Upper value must NOT be allowed to break the graph's upper limit
                if (m_dUpperValue > m_SliderRange.Maximum)
                {
                    m_dUpperValue = m_SliderRange.Maximum;
                    m_dLowerValue = m_dUpperValue - m_dMinDelta;
                }

                // Each handle is written back only when clamping changed that limit; the lower one
                // is compared with the incoming slider value.
                if (dOldUpperValue != m_dUpperValue)
                {
                    m_SliderRange.UpperValue = m_dUpperValue;
                }
                if (newLowerValue != m_dLowerValue)
                {
                    m_SliderRange.LowerValue = m_dLowerValue;
                }

                // Labels show the negated limit with one decimal, so -90 reads 90.0.
                m_LowerValue.Text = (-m_dLowerValue).ToString("F1");

                if (m_bInitialized)
                {
                    UpdateFromSliceDataList();
                }
            }
        }
        /// <summary>
        /// Mirror of SetLowerValueFromSlider: a new upper limit pulls the lower down to keep
        /// m_dMinDelta, and if the lower then passes the slider minimum it is pinned there and the
        /// upper lifted. Example with lower -90: upper -88 gives lower -91; with minimum -150,
        /// upper -149 gives lower -152, pinned to -150 with upper -147.
        /// </summary>
        private void SetUpperValueFromSlider(double newUpperValue)
        {
            if (newUpperValue != m_dUpperValue)
            {
                double dOldLowerValue = m_dLowerValue;
                double dOldUpperValue = m_dUpperValue;

                // set the upper value to be the top of the GUI slider
                m_dUpperValue = newUpperValue;
                // Lower value must only be allowed to move up to be at least a given delta below the UpperValue
                if (m_dUpperValue < (m_dLowerValue + m_dMinDelta))
                {
                    m_dLowerValue = m_dUpperValue - m_dMinDelta;
                }
                // Lower value must NOT be allowed to break the graph's lower limit
                if (m_dLowerValue < m_SliderRange.Minimum)
                {
                    m_dLowerValue = m_SliderRange.Minimum;
                    m_dUpperValue = m_dLowerValue + m_dMinDelta;
                }

                if (newUpperValue != m_dUpperValue)
                {
                    m_SliderRange.UpperValue = m_dUpperValue;
                }
                if (dOldLowerValue != m_dLowerValue)
                {
                    m_SliderRange.LowerValue = m_dLowerValue; 
                }

                m_UpperValue.Text = (-m_dUpperValue).ToString("F1");

                if (m_bInitialized)
                {
                    UpdateFromSliceDataList();
                }
            }
        }
        /// <summary>
        /// Paints the colour key into a 1024 by 10 bitmap whose rows are all the same: column j
        /// takes map entry j*(MapSize-1)/1023, so column 0 gets the first entry, column 1023 the
        /// last, and the rest are spread in between. Fill stretching scales it to whatever size the
        /// layout gives the key image.
        /// </summary>
        private void CreateKey()
        {
            RenderOptions.SetBitmapScalingMode(m_Key, BitmapScalingMode.LowQuality);
            RenderOptions.SetEdgeMode(m_Key, EdgeMode.Aliased);

            const Int32 keyWidth = 1024;
            const Int32 keyHeight = 10;

            // Define the WriteableBitmap.
            m_KeyWritableBitmap = new WriteableBitmap(
                    keyWidth, keyHeight,
                    96, 96,
                    PixelFormats.Bgra32, null);

            Int32Rect rect = new Int32Rect(0, 0, m_KeyWritableBitmap.PixelWidth, m_KeyWritableBitmap.PixelHeight);

            // Calculate the number of bytes per pixel (should be 4 for this format).
            int bytesPerPixel = (m_KeyWritableBitmap.Format.BitsPerPixel + 7) / 8;

            // Calculate the stride of the WriteableBitmap.
            int stride = m_KeyWritableBitmap.BackBufferStride;

            // Create a byte array for a pixel array to hold the color of each pixel
            // based on the stride and height of the WriteableBitmap.
            byte[] colorArray = new byte[stride * m_KeyWritableBitmap.PixelHeight];

            m_Key.Source = m_KeyWritableBitmap;
            m_Key.Stretch = System.Windows.Media.Stretch.Fill;

            for (int i = 0; i < m_KeyWritableBitmap.PixelHeight; i++)
            {
                for (int j = 0; j < m_KeyWritableBitmap.PixelWidth; j++)
                {
                    System.Windows.Media.Color c = HeatColorMapper.Lookup((ushort)(j * (HeatColorMapper.MapSize - 1) / (m_KeyWritableBitmap.PixelWidth - 1)));

                    // Determine the pixel array index for the current pixel.
                    int arrayIndex = i * stride + j * bytesPerPixel;

                    colorArray[arrayIndex] = c.B;
                    colorArray[arrayIndex + 1] = c.G;
                    colorArray[arrayIndex + 2] = c.R;
                    colorArray[arrayIndex + 3] = c.A;
                }
            }

            // Update the WritableBitmap with the color array.
            m_KeyWritableBitmap.WritePixels(rect, colorArray, stride, 0);
        }

        /// <summary>
        /// Validates both sizes, rebuilds the key, then under the lock empties the slice list,
        /// creates a bitmap with one column per slice and one row per sample, and paints every
        /// pixel black. Example: 512 samples and 30 slices give a 30 by 512 bitmap. Calling it
        /// again, as Clear does, discards every stored slice.
        /// </summary>
        public void Initialize(int nSamplesPerSlice, int nSlices)
        {
            if (nSamplesPerSlice <= 0)
            {
                throw new ArgumentOutOfRangeException("nSamplesPerSlice", nSamplesPerSlice, "Must be greater than zero");
            }
            if (nSlices <= 0)
            {
                throw new ArgumentOutOfRangeException("nSlices", nSlices, "Must be greater than zero");
            }

            CreateKey();
    
            lock (m_WaterfallLockObject) // lock whole sequence initialization while it does not complete
            {
                m_WaterFallSliceData.Clear();

                m_nWaterFallSamplesPerSlice = nSamplesPerSlice;
                m_nWaterFallSlices = nSlices;

                RenderOptions.SetBitmapScalingMode(m_Image, BitmapScalingMode.HighQuality);
                RenderOptions.SetEdgeMode(m_Image, EdgeMode.Aliased);

                // Define the WriteableBitmap.
                m_WaterFallWritableBitmap = new WriteableBitmap
                        (m_nWaterFallSlices, m_nWaterFallSamplesPerSlice, 96, 96, PixelFormats.Bgra32, null);
                m_WaterFallInt32Rect = new Int32Rect(0, 0, m_WaterFallWritableBitmap.PixelWidth, m_WaterFallWritableBitmap.PixelHeight);

                // Calculate the number of bytes per pixel (should be 4 for this format).
                m_nWaterFallBytesPerPixel = (m_WaterFallWritableBitmap.Format.BitsPerPixel + 7) / 8;
                // Calculate the stride of the WriteableBitmap.
                m_nWaterFallStride = m_WaterFallWritableBitmap.BackBufferStride;

                // Create a byte array for a pixel array to hold the color of each pixel
                // based on the stride and height of the WriteableBitmap.
                Int32 colorArraySize = m_nWaterFallStride * m_WaterFallWritableBitmap.PixelHeight;
                // Copy that size in the member color array
                m_WaterFallColorArray = new byte[colorArraySize];

                // Set the Source property of the Image control to the WriteableBitmap.
                m_Image.Source = m_WaterFallWritableBitmap;
                m_Image.Stretch = System.Windows.Media.Stretch.Fill;
                m_Image.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                m_Image.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                for (int i = 0; i < m_WaterFallWritableBitmap.PixelHeight; i++) // y - through samples per slice
                {
                    for (int j = 0; j < m_WaterFallWritableBitmap.PixelWidth; j++) // x - through slices
                    {
                        // Determine the pixel array index for the current pixel.
                        int arrayIndex = i * m_nWaterFallStride + j * m_nWaterFallBytesPerPixel;

                        // Set each pixel in colorArray array to zero, so that it is black.
                        m_WaterFallColorArray[arrayIndex] = 0;
                        m_WaterFallColorArray[arrayIndex + 1] = 0;
                        m_WaterFallColorArray[arrayIndex + 2] = 0;
                        // Alpha 255 makes the cleared pixels opaque black; columns no slice has
                        // reached yet stay this way.
                        m_WaterFallColorArray[arrayIndex + 3] = 255;
                    }
                }

                // Update the WritableBitmap with the color array.
                m_WaterFallWritableBitmap.WritePixels(m_WaterFallInt32Rect, m_WaterFallColorArray, m_nWaterFallStride, 0);

                // Set inside the lock only once the bitmap and buffer exist, because the slider
                // handlers and AddSlice use them as soon as this flag is true.
                m_bInitialized = true;
            }
            
            // so that the range limits are updated from the user interface
            m_SliderRange_UpperSliderChangeEvent(null, m_SliderRange.UpperValue);
            // With the call above, and upper applied first, the first Initialize moves the limits
            // from the field defaults -10 and -90 to the slider's 0 and -150 and sets both labels.
            // When the limits already equal the slider values, both calls return without work.
            m_SliderRange_LowerSliderChangeEvent(null, m_SliderRange.LowerValue);
        }

        /// <summary>
        /// Does nothing before the first Initialize; afterwards reinitializes with the same sizes,
        /// which empties the slice list and blackens the image while the range stays as it was.
        /// </summary>
        public void Clear()
        {
            if (m_bInitialized)
            {
                Initialize(m_nWaterFallSamplesPerSlice, m_nWaterFallSlices);
            }
        }

        /// <summary>
        /// Takes exactly m_nWaterFallSamplesPerSlice values. With 30 slices, the 31st call removes
        /// the first slice, so every column shifts left by one and the newest lands in the last
        /// column; the whole bitmap is then repainted.
        /// </summary>
        public void AddSlice(Double[ ] values)
        {
            if (!m_bInitialized)
            {
                throw new NotSupportedException("You must call Initialize() before invoking AddSlice()");
            }

            // Both checks agree after Initialize, which sets the bitmap height from the same
            // count; the repaint loops read each slice up to PixelHeight.
            if ((values.Length != m_nWaterFallSamplesPerSlice) || 
                (values.Length != m_WaterFallWritableBitmap.PixelHeight))
            {
                throw new ArgumentOutOfRangeException("values", values.Length, "Array length does not match SamplesPerSlice");
            }

            lock (m_WaterfallLockObject)
            {
                m_WaterFallSliceData.Add (values);

                // An exception from trimming, auto ranging or repainting is caught and dropped
                // here, so the caller never sees it and the new slice stays in the list.
                try
                {
                    if (m_WaterFallSliceData.Count > m_nWaterFallSlices)
                    {
                        m_WaterFallSliceData.RemoveAt(0);
                    }

                    // In auto mode the range is refitted to all stored slices before painting.
                    if (m_bAutoMinMax)
                    {
                        CalculateAutoMinMaxPoints();
                    }

                    UpdateFromSliceDataList();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Refits the range to the stored data once and repaints, whatever the state of the auto
        /// check box.
        /// </summary>
        public void PerformAutoMinMax()
        {
            if (!m_bInitialized)
            {
                throw new NotSupportedException("You must call Initialize() before invoking PerformAutoMinMax()");
            }

            CalculateAutoMinMaxPoints();

            UpdateFromSliceDataList();
        }

        /// <summary>
        /// Scans every sample of every stored slice for the smallest and largest value and makes
        /// them the lower and upper limits without applying m_dMinDelta, then copies them to the
        /// slider handles and labels. With no slice stored, as right after Initialize or Clear, the
        /// limits stay as they are.
        /// </summary>
        private void CalculateAutoMinMaxPoints()
        {
            if (!m_bInitialized)
            {
                throw new NotSupportedException("You must call Initialize() before invoking CalculateAutoMinMaxPoints()");
            }

            double dMin = Double.MaxValue;
            double dMax = Double.MinValue;

            lock (m_WaterfallLockObject)
            {
                if (m_WaterFallSliceData.Count == 0)
                {
                    return;
                }

                for (int j = 0; j < m_WaterFallSliceData.Count; j++)
                {
                    double[] sliceData = m_WaterFallSliceData[j];

                    for (int i = 0; i < m_WaterFallWritableBitmap.PixelHeight; i++)
                    {
                        double dValue = sliceData[i];

                        if (dValue < dMin)
                        {
                            dMin = dValue;
                        }

                        if (dValue > dMax)
                        {
                            dMax = dValue;
                        }
                    }
                }
            }

            m_dLowerValue = dMin;
            m_dUpperValue = dMax;

            m_SliderRange.LowerValue = m_dLowerValue;
            m_SliderRange.UpperValue = m_dUpperValue;

            m_LowerValue.Text = (-m_dLowerValue).ToString("F1");
            m_UpperValue.Text = (-m_dUpperValue).ToString("F1");
        }

        /// <summary>
        /// Recolours every stored slice into its column of the buffer and copies the whole buffer
        /// to the bitmap in one WritePixels call; columns beyond the list count keep the pixels
        /// they had.
        /// </summary>
        private void UpdateFromSliceDataList()
        {
            if (!m_bInitialized)
            {
                throw new NotSupportedException("You must call Initialize() before invoking UpdateFromSliceDataList()");
            }

            lock (m_WaterfallLockObject)
            {
                for (int j = 0; j < m_WaterFallSliceData.Count; j++)
                {
                    // must be an array of m_nWaterFallSamplesPerSlice with the correct settings already
                    double[] sliceData = m_WaterFallSliceData[j];

                    for (int i = 0; i < m_WaterFallWritableBitmap.PixelHeight; i++) // y - through samples per slice
                    {
                        double dValue = sliceData[i];

                        // Calculate the color for the current pixel.
                        Color c = GetNormalizedColourForSampleValue(dValue);

                        // Determine the pixel array index for the current pixel.
                        int arrayIndex = i * m_nWaterFallStride + j * m_nWaterFallBytesPerPixel;
                        // The buffer is BGRA, so blue comes first.
                        m_WaterFallColorArray[arrayIndex] = c.B;
                        m_WaterFallColorArray[arrayIndex + 1] = c.G;
                        m_WaterFallColorArray[arrayIndex + 2] = c.R;
                        m_WaterFallColorArray[arrayIndex + 3] = c.A;
                    }
                }
                // Update the WritableBitmap with the color array.
                m_WaterFallWritableBitmap.WritePixels(m_WaterFallInt32Rect, m_WaterFallColorArray, m_nWaterFallStride, 0);
            }
        }

        /// <summary>
        /// Maps a value onto the colour table in reverse: its fraction of the way from lower to
        /// upper limit is scaled to MapSize, subtracted from MapSize and clamped. With limits -150
        /// and 0, -150 gives MapSize, clamped to the last entry, -75 gives 32768, and 0 gives entry
        /// 0; values above the upper limit come out negative and clamp to 0.
        /// </summary>
        private System.Windows.Media.Color GetNormalizedColourForSampleValue(double value)
        {
            int index = (int)(HeatColorMapper.MapSize * (value - LowerValue) / (UpperValue - LowerValue));
            index = HeatColorMapper.MapSize - index;

            if (index > (HeatColorMapper.MapSize - 1))
            {
                index = (HeatColorMapper.MapSize - 1);
            }
            else if (index < 0)
            {
                index = 0;
            }

            return HeatColorMapper.Lookup((ushort)index);
        }

        private void m_ClearButton_Click_1(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Checking only switches auto mode on, and the range changes at the next AddSlice.
        /// Unchecking switches it off and reapplies the current slider positions through the same
        /// path as a slider move.
        /// </summary>
        private void m_AutoCheckBox_CheckChangedEvent(object sender, bool bNewState)
        {
            if (m_AutoCheckBox.IsChecked)
            {
                m_bAutoMinMax = true;
            }
            else
            {
                m_bAutoMinMax = false;

                // even if the slider (display) did not change, the contents do... 
                SetUpperValueFromSlider (m_SliderRange.UpperValue);
                SetLowerValueFromSlider(m_SliderRange.LowerValue);
            }
        }
    }
}
