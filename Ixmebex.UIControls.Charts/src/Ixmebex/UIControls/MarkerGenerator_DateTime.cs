/*
 * Turns a visible time window (StartUnits plus SpanUnits) and an axis length in pixels
 * (SpanPixels) into a list of tick markers, each with a pixel position, a style and a label flag.
 * CalculateScale converts the minimum pixel gap into ticks, and CalculateUpperBoundParameters
 * rounds that up to a tidy sub-second, second, minute, hour or day step, paired with the larger
 * step it divides. A loop then walks that step across the window and makes markers that land on
 * the larger step major. Every input setter that sees a change reruns CalculateScale, while the
 * Set…WithoutRecalculatingScale methods let several inputs change before one explicit
 * CalculateScale call. The label format methods read the step chosen by the most recent
 * calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Ixmebex.UIControls
{
    public class MarkerGenerator_DateTime
    {
        public MarkerGenerator_DateTime()

        {
            // Becomes true only at the end of CalculateScale, so while it is false MarkerGapUnits,
            // NumberOfMinorGapsPerMajorGap and the marker list still hold their initial values.
            Initialized = false;
        }

        /// <summary>
        /// How many marker steps make one major step, rounded from the ratio of the two steps; -1
        /// before the first calculation.
        /// </summary>
        public int NumberOfMinorGapsPerMajorGap
        {
            get
            {
                return m_NumberOfMinorGapsPerMajorGap;
            }

        }

        /// <summary>
        /// Spacing between neighbouring markers; TimeSpan.MinValue before the first calculation.
        /// </summary>
        public TimeSpan MarkerGapUnits
        {
            get
            {
                return m_MarkerGapUnits;
            }

        }

        public bool Initialized { get; set; }

        public double SpanPixels
        {
            get
            {
                return m_SpanPixels;
            }

            set
            {
                // Input setters recalculate only on a real change, so assigning the current value
                // again leaves the marker list untouched.
                if (m_SpanPixels != value)
                {
                    m_SpanPixels = value;
                    CalculateScale();
                }
            }
        }

        public DateTime StartUnits
        {
            get
            {
                return m_StartUnits;
            }

            set
            {
                if (m_StartUnits != value)
                {
                    SetStartUnitsWithoutRecalculatingScale(value);
                    CalculateScale();
                }
            }
        }

        public TimeSpan SpanUnits
        {
            get
            {
                return m_SpanUnits;
            }

            set
            {
                if (m_SpanUnits != value)
                {
                    // A new span of 1 ms or less is dropped by the called method, but
                    // CalculateScale still runs, using the previous span.
                    SetSpanUnitsWithoutRecalculatingScale(value);
                    CalculateScale();
                }
            }
        }

        public double MinMarkerGapPixels
        {
            get
            {
                return m_MinMarkerGapPixels;
            }

            set
            {
                if (m_MinMarkerGapPixels != value)
                {
                    // A value below AbsoluteMinimumMarkerGapPixels is raised to it; with the
                    // defaults, 10 becomes 15.
                    SetMinMarkerGapPixelsWithoutRecalculatingScale(value);
                    CalculateScale();
                }
            }
        }

        public double[] ScaleRulesBase10
        {
            get
            {
                return m_ScaleRulesBase10;
            }

            set
            {
                // Compares as sets, ignoring order and duplicates, so replacing {1, 2.5, 5} with
                // {5, 1, 2.5, 2.5} triggers no recalculation. The array is kept by reference and
                // must be ascending, because the lookup stops at the first rule that exceeds the
                // required gap.
                var bEqual = true;
                if ((m_ScaleRulesBase10 is object) & (value is object))
                {
                    foreach (var v in m_ScaleRulesBase10)
                    {
                        if (value.Contains(v) == false)
                        {
                            bEqual = false;
                            break;
                        }
                    }

                    foreach (var v in value)
                    {
                        if (m_ScaleRulesBase10.Contains(v) == false)
                        {
                            bEqual = false;
                            break;
                        }
                    }
                }

                if (bEqual == false)
                {
                    m_ScaleRulesBase10 = value;
                    CalculateScale();
                }
            }
        }

        public TimeSpan AbsoluteMinimumMarkerGapUnits
        {
            get
            {
                return m_AbsoluteMinimumMarkerGapUnits;
            }

            set
            {
                if (m_AbsoluteMinimumMarkerGapUnits != value)
                {
                    m_AbsoluteMinimumMarkerGapUnits = value;
                    CalculateScale();
                }
            }
        }

        public double AbsoluteMinimumMarkerGapPixels
        {
            get
            {
                return m_AbsoluteMinimumMarkerGapPixels;
            }

            set
            {
                if (m_AbsoluteMinimumMarkerGapPixels != value)
                {
                    m_AbsoluteMinimumMarkerGapPixels = value;
                    CalculateScale();
                }
            }
        }

        /// <summary>
        /// Returns the live list that CalculateScale clears and refills, so a held reference
        /// changes with every recalculation.
        /// </summary>
        public List<MarkerInfo_DateTime> MarkerInfo_Base10
        {
            get
            {
                return m_MarkerInfo;
            }
        }

        static int count;

        double[] m_ScaleRulesBase10 = new double[] { 1d, 2.5d, 5d };
        /// <summary>
        /// Every entry divides 60, so second or minute markers line up with the next whole minute
        /// or hour.
        /// </summary>
        double[] m_ScaleRulesBase60 = new double[] { 1d, 2d, 5d, 10d, 15d, 30d };
        /// <summary>
        /// Every entry divides 24, so hour markers line up with whole days.
        /// </summary>
        double[] m_ScaleRulesBase24 = new double[] { 1d, 2d, 4d, 6d, 12d };
        double m_MinMarkerGapPixels = 20d;
        List<MarkerInfo_DateTime> m_MarkerInfo = new List<MarkerInfo_DateTime>();

        double m_SpanPixels = 100d;
        DateTime m_StartUnits = new DateTime(1959, 8, 12, 16, 15, 0, DateTimeKind.Utc);
        TimeSpan m_SpanUnits = new TimeSpan(1, 10, 15, 40, 33);

        TimeSpan m_MarkerGapUnits = TimeSpan.MinValue;
        int m_NumberOfMinorGapsPerMajorGap = -1;

        /// <summary>
        /// Lower limit on the marker step: CalculateScale never uses a smaller gap in ticks than
        /// this, however wide the axis is.
        /// </summary>
        TimeSpan m_AbsoluteMinimumMarkerGapUnits = new TimeSpan(0, 0, 0, 0, 1);
        double m_AbsoluteMinimumMarkerGapPixels = 15d;

        /// <summary>
        /// Lets a caller move the window and then call CalculateScale once, instead of
        /// recalculating for each property.
        /// </summary>
        public void SetStartUnitsWithoutRecalculatingScale(DateTime startUnits)
        {
            m_StartUnits = startUnits;
        }

        public void SetSpanUnitsWithoutRecalculatingScale(TimeSpan spanUnits)
        {
            // Spans of 1 ms or less are ignored and the previous value is kept, so the span used
            // as a divisor in TicksToPixels stays above one millisecond.
            if (spanUnits > TimeSpan.FromMilliseconds(1d))
                m_SpanUnits = spanUnits;
        }

        public void SetMinMarkerGapPixelsWithoutRecalculatingScale(double minMarkerGapPixels)
        {
            // Clamps against the absolute minimum in force at this moment; changing
            // AbsoluteMinimumMarkerGapPixels later does not revisit the stored value.
            if (minMarkerGapPixels < m_AbsoluteMinimumMarkerGapPixels)
                minMarkerGapPixels = m_AbsoluteMinimumMarkerGapPixels;
            m_MinMarkerGapPixels = minMarkerGapPixels;
        }

        /// <summary>
        /// Converts a pixel distance into ticks as pixels × span ticks ÷ span pixels, with both
        /// pixel values first rounded to whole numbers. For example, 20 px on a 100 px axis
        /// spanning one day (864,000,000,000 ticks) gives 172,800,000,000 ticks, which is 4.8
        /// hours.
        /// </summary>
        public long PixelsToTicks(double pixels)
        {
            long result = 0L;

            if (m_SpanPixels == 0d)
                {
                throw new Exception("m_SpanPixels == 0");
                }

            {
                var withBlock = this;

                try
                {
                    // The exact integer path truncates toward zero. It throws when SpanPixels
                    // rounds to 0 (e.g. 0.4) or when the result overflows a long, and the catch
                    // then falls back to double arithmetic.
                    result = MulDiv64((long)System.Math.Round(pixels), m_SpanUnits.Ticks, (long)System.Math.Round(withBlock.m_SpanPixels));
                }
                catch (Exception ex)
                {
                    // The double fallback uses the unrounded pixel values and rounds by adding 0.5
                    // before the cast.
                    result = (long)(pixels * (m_SpanUnits.Ticks / withBlock.m_SpanPixels) + 0.5d);
                }
                return result;
            }
        }

        /// <summary>
        /// Inverse of PixelsToTicks: ticks × rounded span pixels ÷ span ticks. For example, 3 hours
        /// (108,000,000,000 ticks) on a one-day, 100 px axis gives 12.5, truncated to 12, so
        /// positions from the exact path are whole pixels.
        /// </summary>
        public double TicksToPixels(long ticks)
        {
            var result = 0d;
            if (m_SpanUnits.Ticks == 0L)
            {
                throw new Exception("m_SpanUnits == 0");
            }

            {
                var withBlock = this;
                try
                {
                    count += 1;
                    result = MulDiv64(ticks, (long)System.Math.Round(withBlock.m_SpanPixels), m_SpanUnits.Ticks);
                }
                catch (Exception ex)
                {
                    // The fallback keeps the fractional pixel position and uses the unrounded
                    // SpanPixels.
                    result = withBlock.m_SpanPixels * (ticks / (double)m_SpanUnits.Ticks);
                }
                return result;
            }
        }

        /// <summary>
        /// Recomputes the marker step, the major ratio and the whole marker list from the current
        /// inputs; it must run before the list, MarkerGapUnits or the label formats are used.
        /// </summary>
        public void CalculateScale()
        {
            var endUnits = m_StartUnits + m_SpanUnits;

            // Determine scale spacing

            // First make sure that requiredGapInTicks >= m_AbsoluteMinimumMarkerGapUnits before continuing
            var requiredGapInTicks = PixelsToTicks(m_MinMarkerGapPixels);
            // Keeps the step at least AbsoluteMinimumMarkerGapUnits (1 ms by default) when the
            // axis is so wide that the pixel gap maps to fewer ticks.
            if (requiredGapInTicks < m_AbsoluteMinimumMarkerGapUnits.Ticks)
            {
                // Override
                requiredGapInTicks = m_AbsoluteMinimumMarkerGapUnits.Ticks;
            }

            // 1) Determine m_MarkerGapUnits which is the marker spacing we are going to use
            // 2) Determine m_NumberOfMinorGapsPerMajorGap which is made up of minor gaps, which "exist" but are not drawn unless they contain an exact match to a markers position

            CalculateUpperBoundParameters(requiredGapInTicks, out var scaleValueInTicks, out var nextHighestScaleValueInTicks);
            m_MarkerGapUnits = TimeSpan.FromTicks(scaleValueInTicks);
            // For example, an 800 px, one-day axis needs 36 minutes per 20 px. That rounds up to a
            // 1 hour step with 1 day as the larger step, so the ratio is 24.
            m_NumberOfMinorGapsPerMajorGap = (int)System.Math.Round((double)nextHighestScaleValueInTicks / (double)scaleValueInTicks);

            //-----------------------------------

            // The scale has now been determined
            // Now calculate where to put the markers to show this.
            // StartUnits and EndUnits are set by external system.

            // m_NumberOfMinorGapsPerMajorGap      says how many MinorGaps should be between each MajorGap
            // m_MarkerGapUnits                    signifies the spacing between each minor gap

            var majorMarkGap = m_NumberOfMinorGapsPerMajorGap;
            var semiMajorMarkGap = 0;

            // Splits larger ratios so labels stay sparse: majorMarkGap sets how often a label is
            // shown and semiMajorMarkGap how often a medium marker is drawn. With ratio 24, every
            // 6th hour is labelled and semi-major, while each day boundary is major.
            switch (m_NumberOfMinorGapsPerMajorGap)
            {
                case 10:
                    {
                        majorMarkGap = 5;
                        semiMajorMarkGap = 5;
                        break;
                    }

                case 12:
                    {
                        majorMarkGap = 6;
                        semiMajorMarkGap = 6;
                        break;
                    }

                case 15:
                    {
                        majorMarkGap = 5;
                        semiMajorMarkGap = 5;
                        break;
                    }

                case 24:
                    {
                        majorMarkGap = 6;
                        semiMajorMarkGap = 6;
                        break;
                    }

                case 30:
                    {
                        majorMarkGap = 5;
                        semiMajorMarkGap = 5;
                        break;
                    }

                case 60:
                    {
                        majorMarkGap = 10;
                        semiMajorMarkGap = 10;
                        break;
                    }

                default:
                    {
                        // Any other even ratio gets a semi-major marker half-way, e.g. ratio 4
                        // gives one every 2 steps; odd ratios get none.
                        if (m_NumberOfMinorGapsPerMajorGap % 2 == 0)
                            semiMajorMarkGap = m_NumberOfMinorGapsPerMajorGap / 2;
                        break;
                    }
            }

            // When the window holds no more steps than majorMarkGap, labelling drops to every 2nd
            // marker. For example, a one-day, 100 px axis uses 6 hour steps, exactly 4 of them
            // fit, and labels fall every 12 hours.
            if ((int)System.Math.Floor((double)(m_SpanUnits.Ticks / m_MarkerGapUnits.Ticks)) <= majorMarkGap)
            {
                // Minimum of 2 is required for major gap markers to make sense
                majorMarkGap = 2;
                semiMajorMarkGap = 2;
            }

            // Rounds the start down to a multiple of the larger step, counted from DateTime's zero
            // tick, so that j = 0 sits on a major boundary and j modulo the ratio finds the
            // majors; a window starting at 10:20 with hour steps starts counting at that day's
            // midnight.
            var startInTicks = nextHighestScaleValueInTicks * (m_StartUnits.Ticks / nextHighestScaleValueInTicks);
            // One step past the end, rounded down to a step multiple, so the loop reaches the last
            // marker inside the window; anything after endUnits is skipped below.
            var endInTicks = scaleValueInTicks * (endUnits.Ticks / scaleValueInTicks + 1L);

            m_MarkerInfo.Clear();

            // loop creates markers after translating MarkerGapUnits into ticks and pixel values
            // creates a MarkerInfo for each

            int j = 0;
            long itt = startInTicks;
            while (itt <= endInTicks)
            {
                // Steps before the window still advance j, so the major and semi-major pattern
                // stays anchored. In the 10:20 example, 00:00 to 10:00 are skipped and the first
                // marker drawn is 11:00 with j = 11.
                if (m_StartUnits.Ticks <= itt)
                {
                    if (itt <= endUnits.Ticks)
                    {
                        // Inside our chart window
                        long relativeTicks = itt - m_StartUnits.Ticks;
                        double pixels = TicksToPixels(relativeTicks);
                        var style = MarkerStyle.Minor;
                        bool showLabel = false;
                        if (j % m_NumberOfMinorGapsPerMajorGap == 0)
                        {
                            style = MarkerStyle.Major;
                        }
                        else if (semiMajorMarkGap > 0)
                        {
                            if (j % semiMajorMarkGap == 0)
                            {
                                style = MarkerStyle.SemiMajor;
                            }
                        }

                        // Labels follow majorMarkGap, not the style, so with ratio 24 the 06:00,
                        // 12:00 and 18:00 markers are labelled although only midnight is major.
                        if ((j % majorMarkGap == 0))
                        {
                            showLabel = true;
                        }
                        else if (style == MarkerStyle.SemiMajor)
                        {
                            if (semiMajorMarkGap == 5)
                            {
                                // Show labels on semimajor markers that fall every 5 minor gaps
                                showLabel = true;
                            }
                        }

                        // new DateTime(itt) has DateTimeKind.Unspecified, whatever the kind of
                        // StartUnits.
                        m_MarkerInfo.Add(new MarkerInfo_DateTime(new DateTime(itt), pixels, style, showLabel));
                    }
                }

                itt += m_MarkerGapUnits.Ticks;
                j += 1;
            }


            Initialized = true;
        }

        /// <summary>
        /// Formats the value twice. optionalBit gets the first format from
        /// GenerateScaleMarkerStringFormats, the date part such as "d MMM yyyy", and the return
        /// value uses the second, such as "HH:mm".
        /// </summary>
        public string GenerateAbbreviatedScaleMarkerString(DateTime dateTimeValue, out string optionalBit)
        {
            GenerateScaleMarkerStringFormats(out var essentialBit, out var optionalBitToAttachBefore);
            optionalBit = dateTimeValue.ToString(essentialBit);
            return dateTimeValue.ToString(optionalBitToAttachBefore);
        }

        /// <summary>
        /// Joins the two formats with a line break, putting the second format on top and the first
        /// below, e.g. "HH:mm" over "d MMM yyyy"; the CR and LF pass through DateTime formatting as
        /// literal characters.
        /// </summary>
        public string GenerateTwoLineScaleMarkerString(DateTime dateTimeValue)
        {
            GenerateScaleMarkerStringFormats(out var essentialBit, out var optionalBitToAttachBefore);
            var dateTimeFormat = optionalBitToAttachBefore + "\r\n" + essentialBit;
            return dateTimeValue.ToString(dateTimeFormat);
        }


        /// <summary>
        /// Generates an essential and optional DateTime format strings, which are optimised for the current marker gap
        /// </summary>
        /// <param name="dateTimeFormatOptional">An optional DateTime.ToString() format string which may be suppressed, as it is not deemed essential to read-ability.</param>
        /// <param name="dateTimeFormatEssential">A DateTime.ToString() format string which is universally useful to read-ability of any case within a range</param>
        public void GenerateScaleMarkerStringFormats(out string dateTimeFormatOptional, out string dateTimeFormatEssential)
        {
            // This function will check how only val the chart is for example
            // if the chart represent 1 hour
            // then we do not need the Day Month Year

            // We make the assumption that a chart will contain a number of markers 
            // and each marker text will be spaced horizontally with no overlap



            var seconds = MarkerGapUnits.TotalSeconds;
            // Chooses formats from the current marker step, so a prior CalculateScale is needed;
            // the branch taken is the smallest unit that the step still falls below.
            var minutes = MarkerGapUnits.TotalMinutes;
            var hours = MarkerGapUnits.TotalHours;
            var days = MarkerGapUnits.TotalDays;


            dateTimeFormatOptional = string.Empty;
            dateTimeFormatEssential = string.Empty;
            if (seconds < 1d)
            {
                // Adds one fractional-second digit per decade below a second. A 0.5 s step gives
                // log10 ≈ −0.3, floor −1, so "HH:mm:ss.f"; a 0.025 s step gives floor −2 and
                // "HH:mm:ss.ff".
                var powerTo = Math.Log10(seconds);
                var reaminingLen = 0;
                if (powerTo < 0d)
                    reaminingLen = -(int)System.Math.Floor(powerTo);

                dateTimeFormatOptional = "d MMM yyyy";
                dateTimeFormatEssential = "HH:mm:ss.";
                for (var c = 0; c < reaminingLen; c++)
                    dateTimeFormatEssential +="f";
            }
            else if (minutes < 1d)
            {
                dateTimeFormatOptional = "d MMM yyyy";
                dateTimeFormatEssential = "HH:mm:ss";
            }
            else if (hours < 1d)
            {
                dateTimeFormatOptional = "d MMM yyyy";
                dateTimeFormatEssential = "HH:mm";
            }
            else if (days < 1d)
            {
                dateTimeFormatOptional = "MMM yyyy";
                // The backslashes make the second d and the h literal, so day 5 at 14:00 reads
                // "5d/14hr", with the culture's date separator in place of the slash.
                dateTimeFormatEssential = "d\\d/HH\\hr";
            }
            else
            {
                // Steps of a day or more show day and month, leaving the year as the optional
                // part.
                dateTimeFormatOptional = "yyyy";
                dateTimeFormatEssential = "d MMM";
            }
        }

        /// <summary>
        /// Multiplies in BigInteger so the intermediate product cannot overflow a long. The
        /// division truncates toward zero; a zero divisor throws DivideByZeroException, and a
        /// quotient outside the long range throws OverflowException on the cast.
        /// </summary>
        static long MulDiv64(long Operant, long Multiplier, long Divisor)
        {
            return (long)((BigInteger)Operant * Multiplier / (BigInteger)Divisor);
        }

        // Rule is to always round up
        void LookupRecursiveBase10RuleParameters(double requiredUnit, out int scaleRuleIndex, out double scalePowerOf10Multiplier)
        {

            // Finds the power of ten at or below requiredUnit, then the first rule that, scaled by
            // it, strictly exceeds requiredUnit. An exact hit moves up, e.g. 0.01 gives 0.025, not
            // 0.01.
            var value = Math.Log10(requiredUnit);
            value = Math.Floor(value);
            scalePowerOf10Multiplier = Math.Pow(10d, value);

            // e.g. requiredUnit = 0.04316
            // pow10(-2) = 0.01
            // requiredUnit =   4.316
            // m_ScaleRulesBase10 = {1,2.5,5}
            // result=5

            scaleRuleIndex = 0;
            for (scaleRuleIndex = 0; scaleRuleIndex < m_ScaleRulesBase10.Length; scaleRuleIndex++)
            {
                if (m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier > requiredUnit)
                    break;
            }

            // When no rule fits (e.g. 0.07 exceeds 5 × 0.01), the result becomes rule 1 at the
            // next power of ten, 0.1.
            if (scaleRuleIndex >= m_ScaleRulesBase10.Length)
            {
                scaleRuleIndex = 0;
                scalePowerOf10Multiplier = scalePowerOf10Multiplier * 10d;
            }
        }

        /// <summary>
        /// Yields the index of the first rule strictly greater than requiredUnit, or
        /// scaleRules.Length when none is; callers treat that case as moving to the next larger
        /// unit.
        /// </summary>
        void LookupRuleParameters(double requiredUnit, double[] scaleRules, out int scaleRuleIndex)
        {
            scaleRuleIndex = 0;

            // e.g. requiredUnit = 13
            // scaleRules = {1,2,5,10,15,30}
            // result = 15

            for (scaleRuleIndex = 0; scaleRuleIndex < scaleRules.Length; scaleRuleIndex++)
            {
                // Strict comparison means exact hits move up too: 15 yields 30.
                if (scaleRules[scaleRuleIndex] > requiredUnit)
                    break;
            }
        }

        /// <summary>
        /// Rounds the required gap up to a tidy step and pairs it with the larger step the markers
        /// group under. The unit is chosen by the first threshold (second, minute, hour, day) that
        /// the gap falls below.
        /// </summary>
        void CalculateUpperBoundParameters(long requiredGapInTicks, out long scaleValueInTicks, out long nextHighestScaleValueInTicks)
        {
            // This function has been changed so that is only ever rounds up to the next highest value, and is designed in such a way
            // that rounding down to the next highest value is not perminitted

            var index = 0;
            var powerOf10Multiplier = 1d;


            if (requiredGapInTicks <= 0)
            {
                throw new Exception("requiredGapInTicks zero or negative: " + requiredGapInTicks.ToString());
            }

            // Ticks per unit: 1e7 per second, 6e8 per minute, 3.6e10 per hour, 8.64e11 per day.
            var requiredGapInSeconds = requiredGapInTicks / 1e7d;
            var requiredGapInMinutes = requiredGapInTicks / 6e8d;
            var requiredGapInHours = requiredGapInTicks / 3.6e10d;
            var requiredGapInDays = requiredGapInTicks / 8.64e11d;


            // Sub-second steps use the 1/2.5/5 rules times a power of ten, grouped under ten times
            // that power; e.g. 0.04316 s gives a 0.05 s step under 0.1 s, ratio 2.
            if (requiredGapInSeconds < 1d)
            {
                // Markers are in sub-seconds, values now in ticks.
                LookupRecursiveBase10RuleParameters(requiredGapInSeconds, out index, out powerOf10Multiplier);
                var largestMarkerGapInSeconds = m_ScaleRulesBase10[index] * powerOf10Multiplier;
                scaleValueInTicks = (long)Math.Round(largestMarkerGapInSeconds * 1e7d);
                nextHighestScaleValueInTicks = (long)Math.Round(powerOf10Multiplier * 1e7d * 10d);
                return;
            }

            if (requiredGapInMinutes < 1d)
            {
                // Markers are in seconds

                LookupRuleParameters(requiredGapInSeconds, m_ScaleRulesBase60, out index);
                double selectedScale =double.NaN;
                // For example, 13 s gives a 15 s step under one minute, ratio 4.
                if (index < m_ScaleRulesBase60.Length)
                {
                    selectedScale = m_ScaleRulesBase60[index];
                    scaleValueInTicks = (long)Math.Round(selectedScale * 1e7d);
                    nextHighestScaleValueInTicks = 600000000L// 600,000,000 Ticks per Minute
                                 ;
                    return;
                }
                else
                {
                    // From 30 s up to a minute no second rule exceeds the gap, so the step becomes
                    // one minute under one hour, ratio 60.
                    scaleValueInTicks = 600000000L// 600,000,000 Ticks per Minute
                                ;
                    nextHighestScaleValueInTicks = 36000000000L// 36,000,000,000 Ticks per Hour
                                ;
                    return;
                }
            }

            if (requiredGapInHours < 1d)
            {
                // Markers are in minutes
                LookupRuleParameters(requiredGapInMinutes, m_ScaleRulesBase60, out index);
                double selectedScale = double.NaN;
                if (index < m_ScaleRulesBase60.Length)
                {
                    // For example, 7 minutes gives a 10 minute step under one hour, ratio 6.
                    selectedScale = m_ScaleRulesBase60[index];
                    scaleValueInTicks = (long)Math.Round(selectedScale * 6e8d);
                    nextHighestScaleValueInTicks = 36000000000L// 36,000,000,000 Ticks per Hour
                                 ;
                    return;
                }
                else
                {
                    // For example, 36 minutes exceeds every rule, giving the one-hour step under
                    // one day used in the 800 px example.
                    scaleValueInTicks = 36000000000L// 36,000,000,000 Ticks per Hour
                                ;
                    nextHighestScaleValueInTicks = 864000000000L// 864,000,000,000 Ticks per Day
                                ;
                    return;
                }

            }

            if (requiredGapInDays < 1d)
            {
                // Markers are in hours
                LookupRuleParameters(requiredGapInHours, m_ScaleRulesBase24, out index);

                double selectedScale = double.NaN;
                if (index < m_ScaleRulesBase24.Length)
                {
                    // For example, 4.8 hours gives a 6 hour step under one day, ratio 4.
                    selectedScale = m_ScaleRulesBase24[index];
                    scaleValueInTicks = (long)Math.Round(selectedScale * 3.6e10d);
                    nextHighestScaleValueInTicks = 864000000000L// 864,000,000,000 Ticks per Day
                                ;
                    return;
                }
                else
                {
                    // From 12 hours up to a day the step becomes one day under ten days, ratio 10.
                    scaleValueInTicks = 864000000000L// 864,000,000,000 Ticks per Day
                                ;
                    nextHighestScaleValueInTicks = 8640000000000L// 8,640,000,000,000 Ticks per 10 Days
                                ;
                    return;
                }
            }

            // Markers are in days

            LookupRecursiveBase10RuleParameters(requiredGapInDays, out index, out powerOf10Multiplier);
            // Day steps reuse the base-10 rules, e.g. 3 days gives a 5 day step under 10 days,
            // ratio 2. Markers align to multiples of the step counted from DateTime's zero tick,
            // not to calendar months.
            double largestMarkerGapInDays = m_ScaleRulesBase10[index] * powerOf10Multiplier;
            scaleValueInTicks = (long)Math.Round(largestMarkerGapInDays * 8.64e11d);
            nextHighestScaleValueInTicks = (long)Math.Round(powerOf10Multiplier * 8.64e11d * 10d);
        }
    }
}
