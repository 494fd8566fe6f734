/*
 * Holds the units the user has chosen for distance, speed, temperature and pressure and the
 * formats chosen for world and local frame positions, and converts values between the internal
 * units (metres, metres per second, degrees Celsius, kilopascals) and those display units. It also
 * gives the unit text for labels, formats latitudes and longitudes, and reads the unit that a
 * shape file's name carries. Setting a unit does not notify anyone: the code that changes the
 * units calls FireChangedEvent once it has stored them, and the controls listening to
 * ChangedEvent then redisplay.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public static class DisplayUnits
    {
        public delegate void UnitChangedDelegate(UnitType unitType, UnitValue newUnits);

        public static event UnitChangedDelegate ChangedEvent;

        private const double c_dMetresPerUSSurveyFoot = 1200.0 / 3937.0;
        private const double c_dMetresPerYard = 0.9144;
        private const double c_dMetresPerNauticalMile = 1852.0;
        private const double c_dKiloPascalsPerBar = 100.0;
        private const double c_dKiloPascalsPerPSI = 6.894757293168;

        public static UnitValue CurrentDistanceUnits { get; set; } = UnitValue.Metres;

        public static UnitValue CurrentSpeedUnits { get; set; } = UnitValue.MetresPerSecond;

        public static UnitValue CurrentTemperatureUnits { get; set; } = UnitValue.Celsius;

        public static UnitValue CurrentPressureUnits { get; set; } = UnitValue.bar;

        public static UnitValue CurrentWorldFramePositionDisplayFormat { get; set; } = UnitValue.bho_WorldCartesian;

        public static UnitValue CurrentLocalFramePositionDisplayFormat { get; set; } = UnitValue.bho_LocalCartesian;

        public static bool IsSystemInWorldFrame { get; set; }

        public static void FireChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            UnitChangedDelegate handler = ChangedEvent;
            if (handler != null)
            {
                handler(unitType, newUnits);
            }
        }

        /// <summary>
        /// The unit the user has chosen for unitType, or None for a kind that is shown as it is.
        /// </summary>
        internal static UnitValue GetCurrentUnits(UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.Distance:
                    return CurrentDistanceUnits;
                case UnitType.Speed:
                    return CurrentSpeedUnits;
                case UnitType.Temperature:
                    return CurrentTemperatureUnits;
                case UnitType.Pressure:
                    return CurrentPressureUnits;
                case UnitType.Angle:
                    return UnitValue.Degrees;
                case UnitType.TIME:
                    return UnitValue.SECONDS;
                case UnitType.Position:
                    return CurrentWorldFramePositionDisplayFormat;
                default:
                    return UnitValue.None;
            }
        }

        public static double ConvertInternalToDisplayValue(UnitType unitType, double internalValue)
        {
            return ConvertInternalToDisplayValue(unitType, GetCurrentUnits(unitType), internalValue);
        }

        /// <summary>
        /// Converts from the internal unit to displayUnits. The unit alone decides the conversion;
        /// a unit that is not a distance, speed, temperature or pressure unit leaves the value as
        /// it is.
        /// </summary>
        public static double ConvertInternalToDisplayValue(UnitType unitType, UnitValue displayUnits, double internalValue)
        {
            switch (displayUnits)
            {
                case UnitValue.Feet:
                case UnitValue.FeetPerSecond:
                    return internalValue / c_dMetresPerUSSurveyFoot;
                case UnitValue.Yards:
                    return internalValue / c_dMetresPerYard;
                case UnitValue.IntlNauticalMiles:
                    return internalValue / c_dMetresPerNauticalMile;
                case UnitValue.Centimetres:
                case UnitValue.cmPerS:
                    return internalValue * 100.0;
                case UnitValue.Knots:
                    return internalValue * 3600.0 / c_dMetresPerNauticalMile;
                case UnitValue.Fahrenheit:
                    return (internalValue * 9.0 / 5.0) + 32.0;
                case UnitValue.bar:
                    return internalValue / c_dKiloPascalsPerBar;
                case UnitValue.PSI:
                    return internalValue / c_dKiloPascalsPerPSI;
                default:
                    return internalValue;
            }
        }

        internal static double ConvertDisplayToInternalValue(UnitType unitType, double displayValue)
        {
            return ConvertDisplayToInternalValue(unitType, GetCurrentUnits(unitType), displayValue);
        }

        public static double ConvertDisplayToInternalValue(UnitType unitType, UnitValue displayUnits, double displayValue)
        {
            switch (displayUnits)
            {
                case UnitValue.Feet:
                case UnitValue.FeetPerSecond:
                    return displayValue * c_dMetresPerUSSurveyFoot;
                case UnitValue.Yards:
                    return displayValue * c_dMetresPerYard;
                case UnitValue.IntlNauticalMiles:
                    return displayValue * c_dMetresPerNauticalMile;
                case UnitValue.Centimetres:
                case UnitValue.cmPerS:
                    return displayValue / 100.0;
                case UnitValue.Knots:
                    return displayValue * c_dMetresPerNauticalMile / 3600.0;
                case UnitValue.Fahrenheit:
                    return (displayValue - 32.0) * 5.0 / 9.0;
                case UnitValue.bar:
                    return displayValue * c_dKiloPascalsPerBar;
                case UnitValue.PSI:
                    return displayValue * c_dKiloPascalsPerPSI;
                default:
                    return displayValue;
            }
        }

        /// <summary>
        /// The short unit text, e.g. "m" or "°C", or for a position format its description.
        /// </summary>
        public static string ConvertUnitValueToString(UnitValue unitValue)
        {
            switch (unitValue)
            {
                case UnitValue.Metres: return "m";
                case UnitValue.Feet: return "ft";
                case UnitValue.Yards: return "yd";
                case UnitValue.IntlNauticalMiles: return "NM";
                case UnitValue.Centimetres: return "cm";
                case UnitValue.MetresPerSecond: return "m/s";
                case UnitValue.FeetPerSecond: return "ft/s";
                case UnitValue.Knots: return "kn";
                case UnitValue.cmPerS: return "cm/s";
                case UnitValue.Celsius: return "°C";
                case UnitValue.Fahrenheit: return "°F";
                case UnitValue.bar: return "bar";
                case UnitValue.PSI: return "psi";
                case UnitValue.SECONDS: return "s";
                case UnitValue.Degrees: return "°";
                case UnitValue.Degrees_Minutes: return "° '";
                case UnitValue.Degrees_Minutes_Seconds: return "° ' \"";
                case UnitValue.Cartesian: return "World Cartesian";
                case UnitValue.bho_WorldCartesianDepth: return "World Cartesian and Depth";
                case UnitValue.bho_WorldSurfaceRangeBearing: return "World Surface Range and Bearing";
                case UnitValue.bho_WorldSurfaceRangeBearingDepth: return "World Surface Range, Bearing and Depth";
                case UnitValue.bho_LocalCartesian: return "Local Cartesian";
                case UnitValue.bho_LocalCartesianDepth: return "Local Cartesian and Depth";
                case UnitValue.VESSEL: return "Vessel";
                default: return "";
            }
        }

        public static string GetCurrentDisplayUnitAsString(UnitType unitType)
        {
            return ConvertUnitValueToString(GetCurrentUnits(unitType));
        }

        /// <summary>
        /// Shows the current unit of unitType on label, e.g. "m".
        /// </summary>
        public static void UpdateUnitTextLabelFromCurrentUnits(Control label, UnitType unitType)
        {
            UpdateUnitTextLabel(label, GetCurrentUnits(unitType));
        }

        /// <summary>
        /// Shows prefix followed by the current unit in brackets, e.g. "Depth\r\n(ft)".
        /// </summary>
        public static void UpdateUnitTextLabelFromCurrentUnits(string prefix, Control label, UnitType unitType)
        {
            if (label != null)
            {
                label.Text = prefix + "(" + GetCurrentDisplayUnitAsString(unitType) + ")";
            }
        }

        public static void UpdateUnitTextLabel(Control label, UnitValue unitValue)
        {
            if (label != null)
            {
                label.Text = ConvertUnitValueToString(unitValue);
            }
        }

        public static void UpdateUnitTextBlockFromCurrentUnits(System.Windows.Controls.TextBlock textBlock, UnitType unitType)
        {
            if (textBlock != null)
            {
                textBlock.Text = GetCurrentDisplayUnitAsString(unitType);
            }
        }

        /// <summary>
        /// Formats a latitude (isLatitude true) or longitude in the current world frame format:
        /// degrees and minutes, degrees, minutes and seconds, or else decimal degrees, each followed
        /// by the hemisphere letter, e.g. 50°49.1234'N.
        /// </summary>
        public static string FormatDegrees(double decimalDegrees, bool isLatitude)
        {
            if (double.IsNaN(decimalDegrees))
            {
                return "";
            }

            string hemisphere = isLatitude ? (decimalDegrees < 0 ? "S" : "N") : (decimalDegrees < 0 ? "W" : "E");
            double dAbs = Math.Abs(decimalDegrees);
            int nDegrees = (int)Math.Floor(dAbs);
            double dMinutes = (dAbs - nDegrees) * 60.0;

            switch (CurrentWorldFramePositionDisplayFormat)
            {
                case UnitValue.Degrees_Minutes:
                    return string.Format(CultureInfo.CurrentCulture, "{0}°{1:00.0000}'{2}", nDegrees, dMinutes, hemisphere);

                case UnitValue.Degrees_Minutes_Seconds:
                    int nMinutes = (int)Math.Floor(dMinutes);
                    double dSeconds = (dMinutes - nMinutes) * 60.0;
                    return string.Format(CultureInfo.CurrentCulture, "{0}°{1:00}'{2:00.00}\"{3}", nDegrees, nMinutes, dSeconds, hemisphere);

                default:
                    return string.Format(CultureInfo.CurrentCulture, "{0:0.00000000}°{1}", dAbs, hemisphere);
            }
        }

        /// <summary>
        /// A shape file is named "name_unit.ext", e.g. "harbour_ft.dxf", where unit is the text
        /// that ConvertUnitValueToString gives for a distance unit. A name without a known unit is
        /// taken to be in metres.
        /// </summary>
        public static UnitValue GetUnitValueFromShapeFileName(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                string name = Path.GetFileNameWithoutExtension(fileName);
                int nIndex = name.LastIndexOf('_');
                if (nIndex >= 0)
                {
                    string unitText = name.Substring(nIndex + 1);
                    UnitValue[] distanceUnits = { UnitValue.Metres, UnitValue.Feet, UnitValue.Yards, UnitValue.IntlNauticalMiles, UnitValue.Centimetres };
                    foreach (UnitValue unit in distanceUnits)
                    {
                        if (string.Equals(unitText, ConvertUnitValueToString(unit), StringComparison.OrdinalIgnoreCase))
                        {
                            return unit;
                        }
                    }
                }
            }
            return UnitValue.Metres;
        }
    }
}
