/*
 * A text box for one number. Value is kept in the internal unit of its UnitType (metres, metres
 * per second, degrees Celsius, kilopascals) and shown in the unit the user has chosen, with
 * DecimalPlaces decimals, or as InvalidValue when it is NaN; the box redisplays when the units
 * change. Setting Value loads a value from the system and makes it the one Undo returns to. Text
 * the user types is checked as it is typed: a number within MinValue and MaxValue (and not
 * negative unless AllowNegative) becomes the new Value, and anything else leaves Value as it was
 * and is replaced by the last good value when the box loses focus. The up and down arrow keys
 * step the value by Increment. Each edit raises UnitAwareControlChangeEvent with the typed text,
 * and UserModified stays set, with the highlight colours when HighlightOnUserModify is on, for as
 * long as the shown value differs from the loaded one.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class NumericBox : TextBox, IUnitAwareControl
    {
        private double m_dValue = double.NaN;
        private double m_dLoadedValue = double.NaN;
        private double m_dMinValue = -10000000.0;
        private double m_dMaxValue = 10000000.0;
        private double m_dIncrement = 1.0;
        private uint m_nDecimalPlaces = 2;
        private bool m_bAllowNegative = true;
        private bool m_bValid;
        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private bool m_bSettingText;
        private string m_InvalidValue = "";
        private UnitType m_UnitType = UnitType.None;
        private UnitValue m_UnitValue = UnitValue.None;
        private Color m_HighlightBackColor = Color.FromArgb(255, 164, 0);
        private Color m_HighlightForeColor = Color.Black;

        public NumericBox()
        {
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
        }

        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        #region Value

        public double Value
        {
            get { return m_dValue; }
            set { SetValue(value); }
        }

        public int ValueAsInt
        {
            get { return double.IsNaN(m_dValue) ? 0 : (int)Math.Round(m_dValue); }
        }

        public double GetValue()
        {
            return m_dValue;
        }

        /// <summary>
        /// Loads a value from the system: it is shown, becomes the value Undo returns to and
        /// clears UserModified.
        /// </summary>
        public void SetValue(double value)
        {
            m_dValue = value;
            m_dLoadedValue = value;
            m_bValid = !double.IsNaN(value);
            UserModified = false;
            DisplayValue();
            if (FireUACChangeEventOnUpdate)
            {
                FireUACChangeEvent(ChangeType.Update);
            }
        }

        /// <summary>
        /// Shows a value worked out from the user's other edits: it counts as a user edit, so the
        /// value to undo to is kept, but no change event is raised.
        /// </summary>
        public void SetValueAndForceUserModified(double value)
        {
            m_dValue = value;
            m_bValid = !double.IsNaN(value);
            DisplayValue();
            UserModified = true;
        }

        public void UndoModification()
        {
            m_dValue = m_dLoadedValue;
            m_bValid = !double.IsNaN(m_dValue);
            DisplayValue();
            UserModified = false;
        }

        #endregion

        #region Settings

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

        public double Increment
        {
            get { return m_dIncrement; }
            set { m_dIncrement = value; }
        }

        public uint DecimalPlaces
        {
            get { return m_nDecimalPlaces; }
            set
            {
                m_nDecimalPlaces = value;
                DisplayValue();
            }
        }

        public bool AllowNegative
        {
            get { return m_bAllowNegative; }
            set { m_bAllowNegative = value; }
        }

        public string InvalidValue
        {
            get { return m_InvalidValue; }
            set
            {
                m_InvalidValue = value ?? "";
                DisplayValue();
            }
        }

        public bool Valid
        {
            get { return m_bValid; }
            set { m_bValid = value; }
        }

        public bool FireUACChangeEventOnUpdate { get; set; }

        public UnitType UnitType
        {
            get { return m_UnitType; }
            set
            {
                m_UnitType = value;
                DisplayValue();
            }
        }

        /// <summary>
        /// For a distance, speed, temperature or pressure the unit the user has chosen, in which
        /// the value is shown; for any other kind the unit the box was given.
        /// </summary>
        public UnitValue UnitValue
        {
            get
            {
                UnitValue current = DisplayUnits.GetCurrentUnits(m_UnitType);
                return IsConverted ? current : m_UnitValue;
            }
            set { m_UnitValue = value; }
        }

        private bool IsConverted
        {
            get
            {
                return m_UnitType == UnitType.Distance || m_UnitType == UnitType.Speed
                    || m_UnitType == UnitType.Temperature || m_UnitType == UnitType.Pressure;
            }
        }

        #endregion

        #region User modification and highlight

        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                m_bUserModified = value;
                UpdateHighlight();
            }
        }

        public bool HighlightOnUserModify
        {
            get { return m_bHighlightOnUserModify; }
            set
            {
                m_bHighlightOnUserModify = value;
                UpdateHighlight();
            }
        }

        public Color HighlightBackColor
        {
            get { return m_HighlightBackColor; }
            set
            {
                m_HighlightBackColor = value;
                UpdateHighlight();
            }
        }

        public Color HighlightForeColor
        {
            get { return m_HighlightForeColor; }
            set
            {
                m_HighlightForeColor = value;
                UpdateHighlight();
            }
        }

        private bool IsHighlighted
        {
            get { return m_bUserModified && m_bHighlightOnUserModify; }
        }

        /// <summary>
        /// While highlighted the box paints in the highlight colours; the colours it was given are
        /// kept and come back when the highlight ends.
        /// </summary>
        public override Color BackColor
        {
            get { return IsHighlighted ? m_HighlightBackColor : base.BackColor; }
            set { base.BackColor = value; }
        }

        public override Color ForeColor
        {
            get { return IsHighlighted ? m_HighlightForeColor : base.ForeColor; }
            set { base.ForeColor = value; }
        }

        private void UpdateHighlight()
        {
            OnBackColorChanged(EventArgs.Empty);
            OnForeColorChanged(EventArgs.Empty);
            Invalidate();
        }

        #endregion

        #region Display and editing

        private string FormatValue(double value)
        {
            if (double.IsNaN(value))
            {
                return m_InvalidValue;
            }
            double displayValue = DisplayUnits.ConvertInternalToDisplayValue(m_UnitType, value);
            return displayValue.ToString("F" + m_nDecimalPlaces, CultureInfo.CurrentCulture);
        }

        private void DisplayValue()
        {
            m_bSettingText = true;
            try
            {
                Text = FormatValue(m_dValue);
            }
            finally
            {
                m_bSettingText = false;
            }
        }

        /// <summary>
        /// Reads text typed in display units; false when it is not a number the box accepts.
        /// </summary>
        private bool TryParseText(string text, out double internalValue)
        {
            internalValue = double.NaN;
            double displayValue;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out displayValue))
            {
                return false;
            }
            internalValue = DisplayUnits.ConvertDisplayToInternalValue(m_UnitType, displayValue);
            return (m_bAllowNegative || internalValue >= 0) && internalValue >= m_dMinValue && internalValue <= m_dMaxValue;
        }

        /// <summary>
        /// Value is updated before TextChanged is raised, so its handlers read the typed value.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            bool bUserEdit = !m_bSettingText && Focused && !ReadOnly;
            if (bUserEdit)
            {
                double newValue;
                m_bValid = TryParseText(Text, out newValue);
                if (m_bValid)
                {
                    m_dValue = newValue;
                }
            }

            base.OnTextChanged(e);

            if (bUserEdit)
            {
                UserModified = Text != FormatValue(m_dLoadedValue);
                FireUACChangeEvent(ChangeType.TextBoxTextChanged);
            }
        }

        /// <summary>
        /// On leaving, text that is not an accepted number is replaced by the last good value.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (!ReadOnly && Text != FormatValue(m_dValue))
            {
                m_bValid = !double.IsNaN(m_dValue);
                DisplayValue();
                UserModified = FormatValue(m_dValue) != FormatValue(m_dLoadedValue);
                FireUACChangeEvent(ChangeType.TextBoxTextChanged);
            }
            base.OnLeave(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            bool accepted = char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar) && e.KeyChar != '\r'
                || decimalSeparator.IndexOf(e.KeyChar) >= 0 || (e.KeyChar == '-' && m_bAllowNegative);
            e.Handled = !accepted;
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!ReadOnly && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                double start = double.IsNaN(m_dValue) ? 0.0 : m_dValue;
                double stepped = start + (e.KeyCode == Keys.Up ? m_dIncrement : -m_dIncrement);
                stepped = Math.Max(m_dMinValue, Math.Min(m_dMaxValue, stepped));
                if (m_bAllowNegative || stepped >= 0)
                {
                    Text = FormatValue(stepped);
                    SelectionStart = Text.Length;
                }
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            if (unitType == m_UnitType && !IsDisposed)
            {
                DisplayValue();
            }
        }

        private void FireUACChangeEvent(ChangeType changeType)
        {
            UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                handler(this, new UnitAwareControlChangeEventArgs(changeType, Text, DisplayUnits.ConvertUnitValueToString(UnitValue)));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
