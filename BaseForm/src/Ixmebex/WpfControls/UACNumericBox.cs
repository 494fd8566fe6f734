/*
 * A unit-aware number box. Value is held in internal units (metres, metres per second, degrees
 * Celsius) and shown converted to the unit the user has chosen for UnitType, or to UnitValue when
 * that is set, followed by the unit's name; a kind of None is shown as it is. NaN is shown as an
 * empty box. A typed number is accepted only if it parses and lies between MinValue and MaxValue
 * in internal units; otherwise Valid is false, the value keeps its last accepted number, and
 * Validate reports a range error. The box follows display unit changes while it is loaded.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public class UACNumericBox : WpfUnitAwareTextControl
    {
        private readonly TextBlock m_UnitLabel;
        private double m_dValue = double.NaN;
        private double m_dMinValue = double.MinValue;
        private double m_dMaxValue = double.MaxValue;
        private int m_nDecimalPlaces = -1;
        private UnitType m_UnitType = UnitType.None;
        private UnitValue m_UnitValue = UnitValue.None;

        public UACNumericBox()
        {
            m_TextBox.TextAlignment = TextAlignment.Right;

            m_UnitLabel = new TextBlock();
            m_UnitLabel.VerticalAlignment = VerticalAlignment.Center;
            m_UnitLabel.Margin = new Thickness(4, 0, 0, 0);
            m_UnitLabel.Foreground = WpfSkin.Foreground;
            m_UnitLabel.Visibility = Visibility.Collapsed;
            AddSuffix(m_UnitLabel);

            Loaded += UACNumericBox_Loaded;
            Unloaded += UACNumericBox_Unloaded;
        }

        /// <summary>
        /// The value in internal units; setting it from code makes it the baseline.
        /// </summary>
        public double Value
        {
            get { return m_dValue; }
            set
            {
                m_dValue = value;
                ShowValueAsBaseline();
            }
        }

        public void SetValue(double dValue)
        {
            Value = dValue;
        }

        public double GetValue()
        {
            return m_dValue;
        }

        public double MinValue
        {
            get { return m_dMinValue; }
            set { m_dMinValue = value; }
        }

        public double MaxValue
        {
            get { return m_dMaxValue; }
            set { m_dMaxValue = value; }
        }

        public uint DecimalPlaces
        {
            get { return (uint)Math.Max(0, m_nDecimalPlaces); }
            set
            {
                m_nDecimalPlaces = (int)value;
                RefreshValue();
            }
        }

        public UnitType UnitType
        {
            get { return m_UnitType; }
            set
            {
                m_UnitType = value;
                UpdateUnitLabel();
                RefreshValue();
            }
        }

        public UnitValue UnitValue
        {
            get { return m_UnitValue; }
            set
            {
                m_UnitValue = value;
                UpdateUnitLabel();
                RefreshValue();
            }
        }

        protected override bool TryAcceptText(string text)
        {
            string sTrimmed = text.Trim();
            if (sTrimmed.Length == 0)
            {
                m_dValue = double.NaN;
                return true;
            }

            double dDisplayValue;
            if (!double.TryParse(sTrimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out dDisplayValue))
            {
                return false;
            }

            double dInternalValue = ToInternal(dDisplayValue);
            if (dInternalValue < m_dMinValue || dInternalValue > m_dMaxValue)
            {
                return false;
            }

            m_dValue = dInternalValue;
            return true;
        }

        protected override string FormatValue()
        {
            if (double.IsNaN(m_dValue))
            {
                return string.Empty;
            }
            string sFormat = m_nDecimalPlaces < 0 ? "G" : "F" + m_nDecimalPlaces.ToString(CultureInfo.InvariantCulture);
            return ToDisplay(m_dValue).ToString(sFormat, CultureInfo.InvariantCulture);
        }

        protected override object ControlValue
        {
            get { return m_dValue; }
        }

        private double ToDisplay(double dInternalValue)
        {
            if (m_UnitType == UnitType.None)
            {
                return dInternalValue;
            }
            if (m_UnitValue != UnitValue.None)
            {
                return DisplayUnits.ConvertInternalToDisplayValue(m_UnitType, m_UnitValue, dInternalValue);
            }
            return DisplayUnits.ConvertInternalToDisplayValue(m_UnitType, dInternalValue);
        }

        private double ToInternal(double dDisplayValue)
        {
            if (m_UnitType == UnitType.None)
            {
                return dDisplayValue;
            }
            if (m_UnitValue != UnitValue.None)
            {
                return DisplayUnits.ConvertDisplayToInternalValue(m_UnitType, m_UnitValue, dDisplayValue);
            }
            return DisplayUnits.ConvertDisplayToInternalValue(m_UnitType, dDisplayValue);
        }

        private void UpdateUnitLabel()
        {
            if (m_UnitType == UnitType.None)
            {
                m_UnitLabel.Visibility = Visibility.Collapsed;
                return;
            }
            m_UnitLabel.Text = m_UnitValue != UnitValue.None ? DisplayUnits.ConvertUnitValueToString(m_UnitValue) :
                                                               DisplayUnits.GetCurrentDisplayUnitAsString(m_UnitType);
            m_UnitLabel.Visibility = string.IsNullOrEmpty(m_UnitLabel.Text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void UACNumericBox_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
            UpdateUnitLabel();
            RefreshValue();
        }

        private void UACNumericBox_Unloaded(object sender, RoutedEventArgs e)
        {
            DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
        }

        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            if (unitType == m_UnitType && m_UnitType != UnitType.None)
            {
                UpdateUnitLabel();
                RefreshValue();
            }
        }
    }
}
