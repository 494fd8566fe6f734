/*
 * Turns a visible range, given as a start and span in units plus its width in pixels, into a list
 * of positioned tick markers. Every setter that changes a parameter calls CalculateScale.
 * CalculateScale converts the minimum pixel gap into units and clamps it against precision floors.
 * It then picks the smallest allowed rule-times-power-of-ten gap above that minimum and walks from
 * a major-aligned start to refill the marker list with value, pixel offset, style and label flag.
 * The WithoutRecalculatingScale methods let a caller change several values and then recalculate
 * once. GenerateScaleMarkerString formats labels using the gap from the last calculation, so it
 * depends on CalculateScale having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UIControls
{
    public enum MarkerStyle
    {
        Minor, SemiMajor, Major
    }

    public class MarkerGenerator_Base10
    {
        /// <summary>
        /// Value at pixel 0 of the axis; marker pixel offsets are measured from it.
        /// </summary>
        private double m_StartUnits = 0;

        /// <summary>
        /// When on and a legend is passed, labels come only from that legend.
        /// </summary>
        private bool m_ObservationMarkers = false;
        public bool ObservationMarker
        {
            get { return this.m_ObservationMarkers; }
            set { this.m_ObservationMarkers = value; }
        }

        /// <summary>
        /// When on and legend mode does not apply, labels are the value rounded to a whole number.
        /// </summary>
        private bool m_AboluteValueMarker = false;
        public bool AbsoluteValueMarker
        {
            get { return this.m_AboluteValueMarker; }
            set { this.m_AboluteValueMarker = value; }
        }

        /// <summary>
        /// Mantissas tried within each decade. The lookup takes the first entry that exceeds the
        /// needed gap, so ascending order yields the smallest fitting gap, and a first entry of 1
        /// makes the wrap to the next decade always fit.
        /// </summary>
        private double[] m_ScaleRulesBase10 = new double[] { 1, 2.5, 5 };
        private double m_MinMarkerGapPixels = 20;

        private List<MarkerInfo_Base10> m_MarkerInfo = new List<MarkerInfo_Base10>();

        /// <summary>
        /// The ratio of pixels to units converts between the two; either being zero makes the
        /// matching conversion throw.
        /// </summary>
        private double m_SpanPixels = 100;
        private double m_SpanUnits = 5;

        /// <summary>
        /// Divides the largest absolute visible value to give a gap floor; values near 1e6 give a
        /// floor of 1e-7 units.
        /// </summary>
        private double m_DynamicRange = 1e13;
        /// <summary>
        /// NaN and -1 until the first CalculateScale, which overwrites both.
        /// </summary>
        private double m_MarkerGapUnits = double.NaN;
        private int m_NumberOfMinorGapsPerMajorGap = -1;

        private double m_AbsoluteMinimumMarkerGapUnits = 1e-12;
        private double m_AbsoluteMinimumMarkerGapPixels = 15;

        /// <summary>
        /// MarkerInfo_Base10 stays empty until a setter or a direct call runs CalculateScale.
        /// </summary>
        public MarkerGenerator_Base10()
        {
            this.Initialized = false;
        }

        public int NumberOfMinorGapsPerMajorGap
        {
            get
            {
                return this.m_NumberOfMinorGapsPerMajorGap;
            }
            // Every CalculateScale overwrites this, so a value set here only lasts until the next
            // recalculation.
            set
            {
                this.m_NumberOfMinorGapsPerMajorGap = value;
            }
        }

        public double MarkerGapUnits
        {
            get { return this.m_MarkerGapUnits; }
        }

        /// <summary>
        /// Used to test whether default initialization has been replaced by specific initialization.
        /// </summary>
        public bool Initialized { get; set; }
        public double SpanPixels
        {
            get
            {
                return this.m_SpanPixels;
            }
            // Setting 0 stores it, and the recalculation then throws from PixelsToUnits.
            set
            {
                if (this.m_SpanPixels != value)
                {
                    this.m_SpanPixels = value;
                    this.CalculateScale();
                }
            }
        }

        public double StartUnits
        {
            get
            {
                return this.m_StartUnits;
            }
            set
            {
                if (this.m_StartUnits != value)
                {
                    this.SetStartUnitsWithoutRecalculatingScale(value); ;
                    this.CalculateScale();
                }
            }
        }

        public double SpanUnits
        {
            get
            {
                return this.m_SpanUnits;
            }
            // A value at or below Double.Epsilon is dropped by the helper, yet the scale is still
            // recalculated with the old span.
            set
            {
                if (this.m_SpanUnits != value)
                {
                    this.SetSpanUnitsWithoutRecalculatingScale(value); ;
                    this.CalculateScale();
                }
            }
        }

        public double MinMarkerGapPixels
        {
            get
            {
                return this.m_MinMarkerGapPixels;
            }
            // Values below AbsoluteMinimumMarkerGapPixels are raised to it before the
            // recalculation.
            set
            {
                if (this.m_MinMarkerGapPixels != value)
                {

                    this.SetMinMarkerGapPixelsWithoutRecalculatingScale(value);
                    this.CalculateScale();
                }
            }
        }

        public double[] ScaleRulesBase10
        {
            get { return this.m_ScaleRulesBase10; }
            set
            {
                // Arrays are compared as sets, so order and duplicates are ignored and a reordered
                // copy of the same values is neither stored nor recalculated. If either array is
                // null the comparison is skipped and the new value is not stored.
                bool equal = true;
                if (this.m_ScaleRulesBase10 != null && value != null)
                {
                    foreach (double d in this.m_ScaleRulesBase10)
                    {
                        if (!value.Contains(d))
                        {
                            equal = false;
                            break;
                        }
                    }

                    foreach (double d in value)
                    {
                        if (!this.m_ScaleRulesBase10.Contains(d))
                        {
                            equal = false;
                            break;
                        }

                    }

                }
                if (!equal)
                {
                    this.m_ScaleRulesBase10 = value;
                    this.CalculateScale();
                }
            }
        }

        // this value is used to prevent floating point rounding errors from leaking into
        // the marker generation if the scale size is massive
        public double AbsoluteMinimumMarkerGapUnits
        {
            get
            {
                return this.m_AbsoluteMinimumMarkerGapUnits;
            }
            set
            {
                // Applied after the DynamicRange floor, so it wins whenever it is the larger of
                // the two.
                if (this.m_AbsoluteMinimumMarkerGapUnits != value)
                {
                    this.m_AbsoluteMinimumMarkerGapUnits = value;
                    this.CalculateScale();
                }
            }
        }

        public double AbsoluteMinimumMarkerGapPixels
        {
            get
            {
                return this.m_AbsoluteMinimumMarkerGapPixels;
            }
            set
            {
                // The current MinMarkerGapPixels is not re-clamped; the new floor applies to the
                // next value set through it.
                if (this.m_AbsoluteMinimumMarkerGapPixels != value)
                {
                    this.m_AbsoluteMinimumMarkerGapPixels = value;
                    this.CalculateScale();
                }
            }
        }

        public double DynamicRange
        {
            get
            {
                return this.m_DynamicRange;
            }
            set
            {
                if (this.m_DynamicRange != value)
                {

                    this.m_DynamicRange = value;
                    this.CalculateScale();
                }

            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, and each calculation clears and refills it.
        /// </summary>
        public List<MarkerInfo_Base10> MarkerInfo_Base10
        {
            get
            {
                return this.m_MarkerInfo;
            }
        }

        /// <summary>
        /// Converts pixels to Units
        /// </summary>
        /// <param name="pixels">Number of pixels to convert</param>
        public double PixelsToUnits(double pixels)
        {
            if (this.m_SpanPixels == 0)
            {
                throw new Exception("m_SpanPixels == 0");
            }

            // With 100 pixels for 5 units, 20 pixels convert to 1 unit.
            return pixels * this.m_SpanUnits / this.m_SpanPixels;
        }

        /// <summary>
        /// Converts Units to pixels
        /// </summary>
        /// <param name="units">Units to convert</param>
        /// <returns>Number of pixels</returns>
        public double UnitsToPixels(double units)
        {
            if (this.m_SpanUnits == 0)
            {
                throw new Exception("m_SpanUnits == 0");
            }
            // Inverse of PixelsToUnits: with the same span, 2.5 units give 50 pixels.
            return units * this.m_SpanPixels / this.m_SpanUnits;
        }


        /// <summary>
        /// Finds the smallest rule times a power of ten that is strictly greater than requiredUnit.
        /// For 3.7 the multiplier is 1 and rule 5 is the first above it. For 1, rule 1 is not
        /// greater, so 2.5 is chosen. For 7 no rule fits, so it wraps to rule 1 at multiplier 10,
        /// giving 10. requiredUnit must be positive for Log10, which CalculateScale's floors
        /// provide while AbsoluteMinimumMarkerGapUnits is positive.
        /// </summary>
        private void LookupRecursiveBase10RuleParameters(double requiredUnit, out int scaleRuleIndex, out double scalePowerOf10Multiplier)
        {
            // calculate the order of magnitude
            double power = Math.Log10(requiredUnit);
            power = Math.Floor(power);

            // calculate the actual value of that order of magnitude
            scalePowerOf10Multiplier = Math.Pow(10, power);

            // iterate through the scale rules in order of increasing length until we've found a magnitude-scaled
            // scale rule that will give us the next possible increase to our dynamic range.
            // if we don't find one we will wrap back to the first scale rule (effectively we try 0-10, 0-100, 0-1000 etc
            scaleRuleIndex = 0;
            while (scaleRuleIndex < this.m_ScaleRulesBase10.Length)
            {
                if (this.m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier > requiredUnit)
                {
                    break;
                }

                scaleRuleIndex++;
            }

            if (scaleRuleIndex >= this.m_ScaleRulesBase10.Length)
            {
                scaleRuleIndex = 0;
                scalePowerOf10Multiplier = scalePowerOf10Multiplier * 10;
            }
        }

        /// <summary>
        /// Worked example with the defaults (start 0, span 5 units, 100 pixels, 20-pixel minimum
        /// gap). The minimum gap is 1 unit and the lookup gives 2.5. The decade step is 10, so
        /// there are 4 minor gaps per major. The markers are 0, 2.5 and 5 at pixels 0, 50 and 100:
        /// 0 is Major, 2.5 Minor and 5 SemiMajor, with 0 and 5 labelled.
        /// </summary>
        public void CalculateScale()
        {
            // calculate end units
            double endUnits = m_StartUnits + m_SpanUnits;

            // calculate absolute minimum marker gap in units
            double minMarkerGapUnits = PixelsToUnits(this.m_MinMarkerGapPixels);

            // calculate the minimum marker gap as a % of abolsute units - then if the actual marker gap units calculated is smaller
            // then this value we use this to prevent floating point precision errors from leaking into the results
            double minMarkerGapUnitsAsFloatingPointCompensation = Math.Max(Math.Abs(this.m_StartUnits), Math.Abs(endUnits)) / this.DynamicRange;

            if (minMarkerGapUnits < minMarkerGapUnitsAsFloatingPointCompensation)  // floating point errors are increasing the gap unnesscarily
            {
                minMarkerGapUnits = minMarkerGapUnitsAsFloatingPointCompensation;
            }

            if (minMarkerGapUnits < this.m_AbsoluteMinimumMarkerGapUnits)
            {
                minMarkerGapUnits = this.m_AbsoluteMinimumMarkerGapUnits;
            }

            // Get recursive base 10 rules
            int scaleRuleIndex = 0;
            double scalePowerOf10Multiplier = 1.0;

            this.LookupRecursiveBase10RuleParameters(minMarkerGapUnits, out scaleRuleIndex, out scalePowerOf10Multiplier);

            // get basic gap units in specified rule
            this.m_MarkerGapUnits = m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier;

            // get narrowest gap in correct units
            double gapInCorrectUnits = scalePowerOf10Multiplier * 10;

            // gap between major markers
            this.m_NumberOfMinorGapsPerMajorGap = (int)Math.Round(gapInCorrectUnits / m_MarkerGapUnits);

            int majorMarkerInterval = m_NumberOfMinorGapsPerMajorGap;
            int semiMajorMarkerIntervals = 0;


            // semi major marker display
            if (this.m_NumberOfMinorGapsPerMajorGap % 2 == 0)
            {
                semiMajorMarkerIntervals = this.m_NumberOfMinorGapsPerMajorGap / 2;
            }

            //intelligent label resize
            //stop overlapping labels
            if ((int)(Math.Floor((m_SpanUnits / m_MarkerGapUnits))) / 2 <= majorMarkerInterval)
            {
                majorMarkerInterval = 2;
                semiMajorMarkerIntervals = 2;
            }
            // Calculate start marker based on starting point
            double startMarkerCalculatedInUnits = gapInCorrectUnits * Math.Floor(m_StartUnits / gapInCorrectUnits);

            // Round the end marker up to the next whole gap
            double endMarkerCalculatedInUnits = m_MarkerGapUnits * Math.Ceiling(endUnits / m_MarkerGapUnits);

            // Generate the markers
            this.m_MarkerInfo.Clear();
            int sequentialMarkerIndex = 0;
            // allow for rounding when a marker should land exactly on a range end
            double markerTolerance = m_MarkerGapUnits * 1.0e-9;

            // The index advances on every step, including skipped markers below the start, so in
            // the start-3 example the value 5 still gets index 2 and becomes semi-major.
            for (double currentValue = startMarkerCalculatedInUnits;
                 currentValue <= endMarkerCalculatedInUnits + markerTolerance;
                 sequentialMarkerIndex++, currentValue = startMarkerCalculatedInUnits + sequentialMarkerIndex * m_MarkerGapUnits)
            {

                //filter unneeded markers - don't include any markers if they're not in view
                //keep index going as marker mods need it
                if (m_StartUnits - markerTolerance <= currentValue && currentValue <= endUnits + markerTolerance)
                {
                    double scaleValue = currentValue - m_StartUnits;

                    double pixelLocation = UnitsToPixels(scaleValue);
                    MarkerStyle markerStyle = MarkerStyle.Minor;

                    bool showLabel = false;
                    // Major style follows the true minor-gap count, while labels follow
                    // majorMarkerInterval, which the overlap check may have cut to 2.
                    if (sequentialMarkerIndex % this.m_NumberOfMinorGapsPerMajorGap == 0)
                    {
                        markerStyle = MarkerStyle.Major;
                    }
                    else
                    {
                        if (semiMajorMarkerIntervals > 0
                            && sequentialMarkerIndex % semiMajorMarkerIntervals == 0)
                        {
                            markerStyle = MarkerStyle.SemiMajor;
                        }
                    }

                    if (sequentialMarkerIndex % majorMarkerInterval == 0)
                    {
                        showLabel = true;
                    }
                    else
                    {
                        // add in semi label case
                        if (markerStyle == MarkerStyle.SemiMajor && semiMajorMarkerIntervals == 5)
                        {
                            showLabel = true;
                        }
                    }

                    MarkerInfo_Base10 info = new MarkerInfo_Base10(currentValue,
                                                                   pixelLocation,
                                                                   markerStyle,
                                                                   showLabel);

                    this.m_MarkerInfo.Add(info);

                }
            }

            // Set only after a full pass, so a throw from a conversion leaves it unchanged.
            this.Initialized = true;
        }

        /// <summary>
        /// Picks one of three label modes: a legend lookup, a whole number, or decimals derived
        /// from the current gap. Legend mode needs both the flag and a legend argument; with no
        /// legend passed, the other modes apply.
        /// </summary>
        public string GenerateScaleMarkerString(double unitValue, IDictionary<double, string> legend = null)
        {
            string scaleMarkerString = string.Empty;

            if (m_ObservationMarkers && legend != null)
            {
                // The key must equal the double exactly; a value missing from the legend gives an
                // empty string.
                if (legend.ContainsKey(unitValue))
                {
                    scaleMarkerString = legend[unitValue];
                }
            }
            else if (m_AboluteValueMarker)
            {
                // Convert.ToInt64 rounds to the nearest whole number with halves going to even,
                // and throws OverflowException outside the long range.
                scaleMarkerString = Convert.ToInt64(unitValue).ToString();
            }
            else
            {
                // Before the first CalculateScale the gap is NaN, the test below is false, and no
                // decimals are used.
                double log10Spacing = Math.Log10(this.MarkerGapUnits);
                int decimalRoundingPlaces = 0;

                if (log10Spacing < 0)
                {
                    // A gap of 0.05 gives a log10 of about -1.3 and a floor of -2, so 2 decimals;
                    // any gap of 1 or more keeps 0.
                    decimalRoundingPlaces = -(int)Math.Floor(log10Spacing);
                }

                double roundedDownToRequiredDecimalPlaces = Math.Round(unitValue, decimalRoundingPlaces);

                if (roundedDownToRequiredDecimalPlaces == 0.0)
                    scaleMarkerString = roundedDownToRequiredDecimalPlaces.ToString("F0");
                else if (Math.Abs(roundedDownToRequiredDecimalPlaces) < 0.001)
                {
                    // Magnitudes under 0.001 use two significant digits, which may switch to
                    // exponent form.
                    scaleMarkerString = roundedDownToRequiredDecimalPlaces.ToString("G2");
                }
                else if (Math.Abs(roundedDownToRequiredDecimalPlaces) < 100000000.0)
                {
                    // Below 1e8 fixed decimals are used, so 0.15 with 2 places prints 0.15 and 15
                    // with 0 places prints 15.
                    string format = "F" + decimalRoundingPlaces.ToString();
                    scaleMarkerString = roundedDownToRequiredDecimalPlaces.ToString(format);
                }
                else
                {
                    // Larger values use six significant digits; 250000000 prints as 2.5E+08.
                    scaleMarkerString = roundedDownToRequiredDecimalPlaces.ToString("G6");
                }

            }

            return scaleMarkerString;
        }

        /// <summary>
        /// Pair this with the other WithoutRecalculatingScale setters, then call CalculateScale
        /// once; until then the marker list still describes the old range.
        /// </summary>
        public void SetStartUnitsWithoutRecalculatingScale(double startUnits)
        {
            m_StartUnits = startUnits;
        }
        public void SetSpanUnitsWithoutRecalculatingScale(double spanUnits)
        {
            // This is the only assignment of the span, so it stays positive and UnitsToPixels
            // never meets a zero span.
            if (spanUnits > Double.Epsilon)
                this.m_SpanUnits = spanUnits;
        }
        public void SetMinMarkerGapPixelsWithoutRecalculatingScale(double minMarkerGapPixels)
        {
            // Clamps against the floor in force at the time of the call.
            if (minMarkerGapPixels < this.m_AbsoluteMinimumMarkerGapPixels)
            {
                minMarkerGapPixels = this.m_AbsoluteMinimumMarkerGapPixels;
            }
            this.m_MinMarkerGapPixels = minMarkerGapPixels;
        }


    }
}
