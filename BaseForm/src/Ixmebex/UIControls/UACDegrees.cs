/*
 * A unit-aware latitude or longitude box showing decimal degrees with the hemisphere letter, e.g.
 * 50.818333° N. DecimalDegrees is signed: south and west are negative, and NaN is an empty box. A
 * typed angle may be given as degrees, degrees and minutes, or degrees, minutes and seconds,
 * separated by any non-numeric characters, with a hemisphere letter or a minus sign for south or
 * west; it is accepted when the minutes and seconds are under 60 and the angle within 90 degrees
 * for a latitude or 180 for a longitude. The box has a fixed width so that it can be placed
 * before it is laid out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACDegrees : WpfUnitAwareTextControl, IUACDegreesMinutesSeconds
    {
        private static readonly Regex s_Number = new Regex(@"\d+(\.\d+)?");

        private LatLongDirection m_eDirection = LatLongDirection.NorthSouth;
        private double m_dDecimalDegrees = double.NaN;

        public UACDegrees()
        {
            Width = 150;
        }

        public LatLongDirection Direction
        {
            get { return m_eDirection; }
            set
            {
                m_eDirection = value;
                RefreshValue();
            }
        }

        public double DecimalDegrees
        {
            get { return m_dDecimalDegrees; }
            set
            {
                m_dDecimalDegrees = value;
                ShowValueAsBaseline();
            }
        }

        protected override bool TryAcceptText(string text)
        {
            string sText = text.Trim().ToUpperInvariant();
            if (sText.Length == 0)
            {
                m_dDecimalDegrees = double.NaN;
                return true;
            }

            List<double> parts = new List<double>();
            foreach (Match match in s_Number.Matches(sText))
            {
                parts.Add(double.Parse(match.Value, CultureInfo.InvariantCulture));
            }
            if (parts.Count == 0 || parts.Count > 3 || (parts.Count > 1 && parts[1] >= 60.0) || (parts.Count > 2 && parts[2] >= 60.0))
            {
                return false;
            }

            double dAngle = parts[0] + (parts.Count > 1 ? parts[1] / 60.0 : 0.0) + (parts.Count > 2 ? parts[2] / 3600.0 : 0.0);
            if (dAngle > (m_eDirection == LatLongDirection.NorthSouth ? 90.0 : 180.0))
            {
                return false;
            }

            bool bNegative = sText.StartsWith("-");
            char cHemisphere = sText[sText.Length - 1];
            if (m_eDirection == LatLongDirection.NorthSouth ? (cHemisphere == 'S') : (cHemisphere == 'W'))
            {
                bNegative = true;
            }
            else if (char.IsLetter(cHemisphere) && cHemisphere != (m_eDirection == LatLongDirection.NorthSouth ? 'N' : 'E'))
            {
                return false;
            }

            m_dDecimalDegrees = bNegative ? -dAngle : dAngle;
            return true;
        }

        protected override string FormatValue()
        {
            if (double.IsNaN(m_dDecimalDegrees))
            {
                return string.Empty;
            }
            string sHemisphere = m_eDirection == LatLongDirection.NorthSouth ? (m_dDecimalDegrees < 0 ? "S" : "N") :
                                                                                (m_dDecimalDegrees < 0 ? "W" : "E");
            return FormatAngle(Math.Abs(m_dDecimalDegrees)) + " " + sHemisphere;
        }

        protected override object ControlValue
        {
            get { return m_dDecimalDegrees; }
        }

        /// <summary>
        /// Writes an unsigned angle in the box's form.
        /// </summary>
        protected virtual string FormatAngle(double dDegrees)
        {
            return dDegrees.ToString("0.000000", CultureInfo.InvariantCulture) + "°";
        }
    }
}
