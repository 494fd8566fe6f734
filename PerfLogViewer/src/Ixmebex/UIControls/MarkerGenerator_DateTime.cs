/*
 * Turns a time range and its width in pixels into a list of tick markers for a date axis, and into
 * format strings for their labels. Changing any public setting recalculates at once. The
 * Set...WithoutRecalculatingScale methods let a caller change several values and then call
 * CalculateScale once. CalculateScale converts the minimum pixel gap into ticks and lets
 * CalculateUpperBoundParameters pick a minor gap and a one-step-coarser major gap from the rule
 * tables. It then walks the range and refills the shared marker list. The label formats read the
 * gap from the last calculation, so CalculateScale must run before
 * GenerateScaleMarkerStringFormats or the two string helpers.
 */
using Ixmebex;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UIControls
{
    public class MarkerGenerator_DateTime
    {
        /// <summary>
        /// Multipliers tried within each power of ten, for gaps under one second (counted in
        /// seconds) and for gaps of a day or more (counted in days); the lookup takes the first
        /// one, in array order, that is larger than the required gap.
        /// </summary>
        double[] m_ScaleRulesBase10 = { 1, 2.5, 5 };
        /// <summary>
        /// Steps tried for gaps under a minute (as seconds) and under an hour (as minutes); all of
        /// them divide 60, so a minute or hour major gap is a whole number of these steps.
        /// </summary>
        double[] m_ScaleRulesBase60 = { 1, 2, 5, 10, 15, 30 };
        /// <summary>
        /// Hour steps tried for gaps under a day; all of them divide 24, so a day holds a whole
        /// number of them.
        /// </summary>
        double[] m_ScaleRulesBase24 = { 1, 2, 4, 6, 12 };

        /// <summary>
        /// Smallest spacing wanted between neighbouring markers; the setter raises it to
        /// m_AbsoluteMinimumMarkerGapPixels when it is lower.
        /// </summary>
        double m_MinMarkerGapPixels = 20;

        /// <summary>
        /// Cleared and refilled in place by every CalculateScale and never replaced, so a reference
        /// taken from MarkerInfo_Base10 always shows the latest markers.
        /// </summary>
        List<MarkerInfo_DateTime> m_MarkerInfo = new List<MarkerInfo_DateTime>();
        /// <summary>
        /// Width of the axis; PixelsToTicks and TicksToPixels round it to a whole number of pixels.
        /// </summary>
        double m_SpanPixels = 100;
        //absolute units
        DateTime m_StartUnits = new DateTime(1959, 08, 12, 16, 15, 00, DateTimeKind.Utc);
        /// <summary>
        /// Length of the visible range; SetSpanUnitsWithoutRecalculatingScale only accepts values
        /// above one millisecond.
        /// </summary>
        TimeSpan m_SpanUnits = new TimeSpan(1, 10, 15, 40, 33);
        /// <summary>
        /// Minor gap from the last CalculateScale; this field and the ratio below hold MinValue and
        /// -1 until the first calculation.
        /// </summary>
        TimeSpan m_MarkerGapUnits = TimeSpan.MinValue;
        int m_NumberOfMinorGapsPerMajorGap = -1;

        /// <summary>
        /// Lower limit on the gap in time, applied in CalculateScale after the pixel gap has been
        /// converted to ticks.
        /// </summary>
        TimeSpan m_AbsoluteMinimumMarkerGapUnits = TimeSpan.FromMilliseconds(1);
        /// <summary>
        /// Floor applied to MinMarkerGapPixels when that value is set; changing this floor later
        /// does not re-clamp a MinMarkerGapPixels already stored.
        /// </summary>
        double m_AbsoluteMinimumMarkerGapPixels = 15;


        /// <summary>
        /// No markers are calculated here; Initialized stays false until the first CalculateScale
        /// completes.
        /// </summary>
        public MarkerGenerator_DateTime()
        {
            Initialized = false;
        }

        /// <summary>
        /// Rounded ratio of the major gap to the minor gap from the last calculation; counting from
        /// the aligned start, every marker at this interval is Major.
        /// </summary>
        public int NumberOfMinorGapsPerMajorGap
        {
            get
            {
                return m_NumberOfMinorGapsPerMajorGap;
            }
        }

        public TimeSpan MarkerGapUnits
        {
            get
            {
                return m_MarkerGapUnits;
            }
        }

        /// <summary>
        /// CalculateScale sets this true when it finishes; the setter is public, so callers can
        /// also reset it.
        /// </summary>
        public bool Initialized
        {
            get;
            set;
        }

        public double SpanPixels
        {
            get { return m_SpanPixels; }
            set
            {
                // Each setter recalculates only when the value actually changes, so assigning the
                // same value again does no work.
                if (m_SpanPixels != value)
                {
                    m_SpanPixels = value;
                    CalculateScale();
                }
            }
        }

        public DateTime StartUnits
        {
            get { return m_StartUnits; }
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
            get { return m_SpanUnits; }
            set
            {
                if (m_SpanUnits != value)
                {
                    SetSpanUnitsWithoutRecalculatingScale(value);
                    CalculateScale();
                }
            }
        }

        public double MinMarkerGapPixels
        {
            get { return m_MinMarkerGapPixels; }
            set
            {
                if (m_MinMarkerGapPixels != value)
                {
                    SetMinMarkerGapPixelsWithoutRecalculatingScale(value);
                    CalculateScale();
                }
            }
        }

        /// <summary>
        /// The new rules are stored and applied only when they differ as a set: order and repeats
        /// are ignored, so assigning {5, 1, 2.5} keeps the stored {1, 2.5, 5} array.
        /// </summary>
        public double[] ScaleRulesBase10
        {
            get { return m_ScaleRulesBase10; }
            set
            {
                bool rulesUnchanged = true;
                //check whether the new rules are different from the old

                if (m_ScaleRulesBase10 != null && value != null)
                {
                    foreach (double rule in m_ScaleRulesBase10)
                    {
                        if (!value.Contains(rule))
                        {
                            rulesUnchanged = false;
                            break;
                        }
                    }
                    foreach (double rule in value)
                    {
                        if (!m_ScaleRulesBase10.Contains(rule))
                        {
                            rulesUnchanged = false;
                            break;
                        }
                    }
                }

                if (!rulesUnchanged)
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
        /// Returns the live list, not a copy, so its contents change on the next CalculateScale.
        /// </summary>
        public List<MarkerInfo_DateTime> MarkerInfo_Base10
        {
            get
            {
                return m_MarkerInfo;
            }
        }

        /// <summary>
        /// Lets a caller change start, span and gap together and then call CalculateScale once.
        /// </summary>
        public void SetStartUnitsWithoutRecalculatingScale(DateTime startUnits)
        {
            m_StartUnits = startUnits;
        }

        public void SetSpanUnitsWithoutRecalculatingScale(TimeSpan spanUnits)
        {
            // Spans of one millisecond or less are ignored without error and the old span stays,
            // so m_SpanUnits never reaches zero.
            if (spanUnits > TimeSpan.FromMilliseconds(1))
            {
                m_SpanUnits = spanUnits;
            }
        }

        public void SetMinMarkerGapPixelsWithoutRecalculatingScale(double minMarkerGapPixels)
        {
            // For example, 10 becomes 15 with the default floor.
            if (minMarkerGapPixels < m_AbsoluteMinimumMarkerGapPixels)
            {
                minMarkerGapPixels = m_AbsoluteMinimumMarkerGapPixels;
            }

            m_MinMarkerGapPixels = minMarkerGapPixels;
        }

        /// <summary>
        /// Converts a pixel distance to ticks by the ratio of span ticks to span pixels, using
        /// whole pixels. With 100 pixels spanning one minute, 20 pixels gives 20 × 600,000,000 /
        /// 100 = 120,000,000 ticks, which is 12 seconds.
        /// </summary>
        public long PixelsToTicks(double pixels)
        {
            if (m_SpanPixels == 0)
            {
                throw new Exception("m_SpanPixels == 0");
            }
            // checked makes a product beyond the range of long throw OverflowException instead of
            // wrapping.
            long nNumerator = checked((long)Math.Round(pixels) * m_SpanUnits.Ticks);
            long nDenominator = (long)Math.Round(m_SpanPixels);
            return nNumerator / nDenominator;
        }

        /// <summary>
        /// Inverse of PixelsToTicks; the division is between long values, so the pixel result is
        /// whole and truncated toward zero.
        /// </summary>
        public double TicksToPixels(long ticks)
        {
            if (m_SpanUnits.Ticks == 0)
            {
                throw new Exception("m_SpanUnits == 0");
            }
            return (checked(ticks * (long)Math.Round(m_SpanPixels)) / m_SpanUnits.Ticks);
        }

        public void CalculateScale()
        {
            DateTime endUnits = m_StartUnits + m_SpanUnits;

            // The pixel minimum is turned into time, then raised to the absolute time minimum,
            // which is one millisecond by default.
            long minGapInTicks = PixelsToTicks(m_MinMarkerGapPixels);
            if (minGapInTicks < m_AbsoluteMinimumMarkerGapUnits.Ticks)
            {
                minGapInTicks = m_AbsoluteMinimumMarkerGapUnits.Ticks;
            }

            long scaleValueInTicks = 0;
            long nextHighestScaleValueInTicks = 0;

            // Returns the minor gap as scaleValueInTicks and the one-step-coarser major gap as
            // nextHighestScaleValueInTicks.
            CalculateUpperBoundParameters(minGapInTicks, out scaleValueInTicks, out nextHighestScaleValueInTicks);

            m_MarkerGapUnits = TimeSpan.FromTicks(scaleValueInTicks);

            // For example, a 15-second gap under a 1-minute major gives 4, and a 0.0025-second gap
            // under a 0.01-second major also gives 4.
            m_NumberOfMinorGapsPerMajorGap = (int)Math.Round(nextHighestScaleValueInTicks / (double)scaleValueInTicks);

            // By default only major markers are labelled. The switch splits large counts into
            // semi-major groups that are also labelled, e.g. 60 one-second gaps per minute get a
            // semi-major marker and a label every 10 seconds.
            int numberOfUnitsForMinorLabels = m_NumberOfMinorGapsPerMajorGap;
            int numberOfUnitsForSemiMajorMarkers = 0;

            switch (m_NumberOfMinorGapsPerMajorGap)
            {
                case 10:
                    numberOfUnitsForMinorLabels = 5;
                    numberOfUnitsForSemiMajorMarkers = 5;
                    break;
                case 12:
                    numberOfUnitsForMinorLabels = 6;
                    numberOfUnitsForSemiMajorMarkers = 6;
                    break;
                case 15:
                    numberOfUnitsForMinorLabels = 5;
                    numberOfUnitsForSemiMajorMarkers = 5;
                    break;
                case 24:
                    numberOfUnitsForMinorLabels = 6;
                    numberOfUnitsForSemiMajorMarkers = 6;
                    break;
                case 30:
                    numberOfUnitsForMinorLabels = 5;
                    numberOfUnitsForSemiMajorMarkers = 5;
                    break;
                case 60:
                    numberOfUnitsForMinorLabels = 10;
                    numberOfUnitsForSemiMajorMarkers = 10;
                    break;
                default:
                    // Even counts get a semi-major marker at every half: 4 gives every 2nd marker,
                    // while 2 gives every marker, so every non-major marker becomes SemiMajor. Odd
                    // counts get no semi-major markers.
                    if (m_NumberOfMinorGapsPerMajorGap % 2 == 0)
                    {
                        numberOfUnitsForSemiMajorMarkers = m_NumberOfMinorGapsPerMajorGap / 2;
                    }
                    break;
            }


            // If the span holds no more whole gaps than the label interval, labels and semi-majors
            // fall back to every 2nd gap. Example: one minute at 15-second gaps holds 4 gaps,
            // which does not exceed the 4-gap interval, so labels move to every 30 seconds.
            if ((int)Math.Floor((double)(m_SpanUnits.Ticks / m_MarkerGapUnits.Ticks)) <= numberOfUnitsForMinorLabels)
            {
                numberOfUnitsForMinorLabels = 2;
                numberOfUnitsForSemiMajorMarkers = 2;
            }

            // Starts the walk at the major boundary at or before StartUnits, counted in whole
            // ticks from DateTime.MinValue, so index 0 is a major position and later majors fall
            // on multiples of the major gap.
            long startUnitsInTicks = nextHighestScaleValueInTicks * (m_StartUnits.Ticks / nextHighestScaleValueInTicks);
            // The walk ends at the first minor boundary after the end of the range; positions
            // outside the range are filtered out below.
            long endUnitsInTicks = scaleValueInTicks * ((endUnits.Ticks / scaleValueInTicks) + 1);

            m_MarkerInfo.Clear();
            int indx = 0;

            for (long gapValue = startUnitsInTicks; gapValue <= endUnitsInTicks; gapValue += m_MarkerGapUnits.Ticks)
            {
                // Positions before StartUnits are skipped, but indx still advances, so the major,
                // semi-major and label pattern stays tied to the aligned start.
                if ((m_StartUnits.Ticks <= gapValue) && (gapValue <= endUnits.Ticks))
                {
                    // Offsets are measured from StartUnits rather than the aligned start, so the
                    // first kept marker can sit to the right of pixel 0.
                    long gap = gapValue - m_StartUnits.Ticks;
                    double pixelValue = TicksToPixels(gap);

                    MarkerStyle markerStyle = MarkerStyle.Minor;
                    bool includeLabel = false;

                    if (indx % m_NumberOfMinorGapsPerMajorGap == 0)
                    {
                        markerStyle = MarkerStyle.Major;
                    }
                    else
                    {
                        if (numberOfUnitsForSemiMajorMarkers > 0 && (indx % numberOfUnitsForSemiMajorMarkers == 0))
                        {
                            markerStyle = MarkerStyle.SemiMajor;
                        }
                    }




                    // Labels follow their own interval regardless of style, so a Minor marker is
                    // labelled when that interval is 2.
                    if (indx % numberOfUnitsForMinorLabels == 0)
                    {
                        includeLabel = true;
                    }
                    else if (markerStyle == MarkerStyle.SemiMajor && numberOfUnitsForSemiMajorMarkers == 5)
                    {
                        //just give follow the minor labels if the semi-major markers are every 5 units...!
                        includeLabel = true;
                    }

                    // new DateTime(ticks) has Kind Unspecified, whatever the Kind of StartUnits.
                    MarkerInfo_DateTime markerInfo = new MarkerInfo_DateTime(new DateTime(gapValue), pixelValue, markerStyle, includeLabel);
                    m_MarkerInfo.Add(markerInfo);
                }
                indx++;
            }

            Initialized = true;
        }

        /// <summary>
        /// Returns the part of the label that changes from marker to marker and puts the broader
        /// date context in optionalBit. For example, for gaps from a minute up to an hour it
        /// returns hours and minutes, with day, month and year in optionalBit.
        /// </summary>
        public string GenerateAbbreviatedScaleMarkerString(DateTime dateTimeValue, out string optionalBit)
        {
            string dateTimeFormatOptional;
            string dateTimeFormatEssential;

            GenerateScaleMarkerStringFormats(out dateTimeFormatOptional, out dateTimeFormatEssential);

            optionalBit = dateTimeValue.ToString(dateTimeFormatOptional);
            return dateTimeValue.ToString(dateTimeFormatEssential);

        }

        /// <summary>
        /// The essential part goes on the first line and the optional part on the second; the CR LF
        /// characters are not format specifiers, so DateTime.ToString copies them as literal text.
        /// </summary>
        public string GenerateTwoLineScaleMarkerString(DateTime dateTimeValue)
        {
            string dateTimeFormatOptional;
            string dateTimeFormatEssential;

            GenerateScaleMarkerStringFormats(out dateTimeFormatOptional, out dateTimeFormatEssential);

            string frmt = dateTimeFormatEssential + "\r\n" + dateTimeFormatOptional;

            return dateTimeValue.ToString(frmt);
        }

        /// <summary>
        /// The formats depend only on the size of the last minor gap: the finer the gap, the more
        /// time detail goes into the essential part.
        /// </summary>
        public void GenerateScaleMarkerStringFormats(out string dateTimeFormatOptional, out string dateTimeFormatEssential)
        {

            double emGapToSeconds = MarkerGapUnits.TotalSeconds;
            double emGapToMinutes = MarkerGapUnits.TotalMinutes;
            double emGapToHours = MarkerGapUnits.TotalHours;
            double emGapToDays = MarkerGapUnits.TotalDays;

            dateTimeFormatOptional = string.Empty;
            dateTimeFormatEssential = string.Empty;

            // Below one second, one fraction digit is added per power of ten below a second. A
            // 0.005 s gap gives log10 -2.3, floored to -3, so "HH:mm:ss.fff"; a 0.5 s gap gives
            // "HH:mm:ss.f".
            if (emGapToSeconds < 1)
            {
                double base10number = Math.Log10(emGapToSeconds);
                int ticksPrecision = 0;

                if (base10number < 0)
                {
                    ticksPrecision = -(int)Math.Floor(base10number);
                }

                dateTimeFormatOptional = "d MMM yyyy";
                dateTimeFormatEssential = "HH:mm:ss.";


                for (int i = 0; i < ticksPrecision; i++)
                {
                    dateTimeFormatEssential += "f";
                }
            }
            else
            {

                if (emGapToMinutes < 1)
                {
                    dateTimeFormatOptional = "d MMM yyyy";
                    dateTimeFormatEssential = "HH:mm:ss";
                }
                else
                {
                    if (emGapToHours < 1)
                    {
                        dateTimeFormatOptional = "d MMM yyyy";
                        dateTimeFormatEssential = "HH:mm";
                    }
                    else
                    {
                        // Gaps from one hour up to a day show day of month and hour, with month
                        // and year moved to the optional part.
                        if (emGapToDays < 1)
                        {
                            dateTimeFormatOptional = "MMM yyyy";
                            dateTimeFormatEssential = "d\\d/HH\\hr";
                        }
                        else
                        {
                            // Gaps of a day or more show day and month, with the year as the
                            // optional part.
                            dateTimeFormatOptional = "yyyy";
                            dateTimeFormatEssential = "d MMM";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the largest power of ten not above requiredUnit, then the first rule that,
        /// multiplied by that power, is strictly larger than requiredUnit; if no rule qualifies, it
        /// moves to the next power and the first rule. Example: 0.003 gives power 0.001 and rule 5,
        /// a 0.005 gap; 0.007 finds no rule and gives 1 × 0.01.
        /// </summary>
        void LookupRecursiveBase10RuleParameters(double requiredUnit, out int scaleRuleIndex, out double scalePowerOf10Multiplier)
        {
            //calc 10 ^ x where 10^x <= requiredUnit
            double log10 = Math.Log10(requiredUnit);
            log10 = Math.Floor(log10);

            scalePowerOf10Multiplier = Math.Pow(10, log10);

            //next find the base 10 scalerule index:
            scaleRuleIndex = 0;
            for (scaleRuleIndex = 0; scaleRuleIndex < m_ScaleRulesBase10.Length; scaleRuleIndex++)
            {
                if (m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier > requiredUnit)
                {
                    break;
                }
            }

            if (scaleRuleIndex >= m_ScaleRulesBase10.Length)
            {
                scaleRuleIndex = 0;
                scalePowerOf10Multiplier *= 10;
            }
        }

        /// <summary>
        /// Leaves scaleRuleIndex equal to scaleRules.Length when no rule is larger than
        /// requiredUnit; callers treat that as a move to the next larger unit.
        /// </summary>
        void LookupRuleParameters(double requiredUnit, double[] scaleRules, out int scaleRuleIndex)
        {
            //find the base scalerule index:
            scaleRuleIndex = 0;
            for (scaleRuleIndex = 0; scaleRuleIndex < scaleRules.Length; scaleRuleIndex++)
            {
                if (scaleRules[scaleRuleIndex] > requiredUnit)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Chooses the unit by the size of the required gap. Under a second it uses base-10 steps
        /// of seconds, with a major gap of the next power of ten. Under a minute it uses base-60
        /// seconds with a minute major, and under an hour base-60 minutes with an hour major. Under
        /// a day it uses base-24 hours with a day major. Anything larger uses base-10 steps of
        /// days.
        /// </summary>
        void CalculateUpperBoundParameters(long requiredGapInTicks, out long scaleValueInTicks, out long nextHighestScaleValueInTicks)
        {
            int scaleRuleIndex = 0;
            double scalePowerOf10Multiplier = 1;

            double ticksTo10Seconds;
            double ticksTo1Minute;
            double ticksTo1Hour;
            double ticksTo1Day;

            if (requiredGapInTicks <= 0)
            {
                throw new Exception("requiredGapInTicks zero or negative: " + requiredGapInTicks);
            }
            //so smallest gap = 0.0000001 second
            ticksTo10Seconds = requiredGapInTicks / (double)TimeSpan.TicksPerSecond;

            //..so smallest gap = 1 minute
            ticksTo1Minute = requiredGapInTicks / (double)TimeSpan.TicksPerMinute;

            //..so smallest gap = 1 hour
            ticksTo1Hour = requiredGapInTicks / (double)TimeSpan.TicksPerHour;

            //..so smallest gap = 1 day
            ticksTo1Day = requiredGapInTicks / (double)TimeSpan.TicksPerDay;

            // ticksTo10Seconds holds the required gap in seconds; the next three hold it in
            // minutes, hours and days.
            if (ticksTo10Seconds < 1)
            {
                LookupRecursiveBase10RuleParameters(ticksTo10Seconds, out scaleRuleIndex, out scalePowerOf10Multiplier);

                double gapUnitSeconds = m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier;

                scaleValueInTicks = (long)Math.Round(gapUnitSeconds * TimeSpan.TicksPerSecond);
                // The major gap is ten times the power of ten, e.g. a 0.0025 s minor gap sits
                // under a 0.01 s major gap.
                nextHighestScaleValueInTicks = (long)Math.Round(scalePowerOf10Multiplier * TimeSpan.TicksPerSecond * 10f);
            }
            else if (ticksTo1Minute < 1)
            {
                // Example: 12 seconds picks 15, the first rule above it, giving 15-second gaps
                // under a one-minute major; from 30 seconds up no rule fits, and the gap becomes a
                // minute under an hour.
                LookupRuleParameters(ticksTo10Seconds, m_ScaleRulesBase60, out scaleRuleIndex);

                double gapUnitSeconds = double.NaN;

                if (scaleRuleIndex < m_ScaleRulesBase60.Length)
                {
                    gapUnitSeconds = m_ScaleRulesBase60[scaleRuleIndex];
                    scaleValueInTicks = (long)Math.Round(gapUnitSeconds * TimeSpan.TicksPerSecond);
                    nextHighestScaleValueInTicks = TimeSpan.TicksPerMinute;
                }
                else
                {
                    scaleValueInTicks = TimeSpan.TicksPerMinute;
                    nextHighestScaleValueInTicks = TimeSpan.TicksPerHour;
                }

            }
            else if (ticksTo1Hour < 1)
            {
                // The same scheme one unit up: 7 minutes picks 10-minute gaps under an hour.
                LookupRuleParameters(ticksTo1Minute, m_ScaleRulesBase60, out scaleRuleIndex);

                double gapUnitMin = double.NaN;

                if (scaleRuleIndex < m_ScaleRulesBase60.Length)
                {
                    gapUnitMin = m_ScaleRulesBase60[scaleRuleIndex];
                    scaleValueInTicks = (long)Math.Round(gapUnitMin * TimeSpan.TicksPerMinute);
                    nextHighestScaleValueInTicks = TimeSpan.TicksPerHour;
                }
                else
                {
                    scaleValueInTicks = TimeSpan.TicksPerHour;
                    nextHighestScaleValueInTicks = TimeSpan.TicksPerDay;
                }
            }
            else if (ticksTo1Day < 1)
            {
                /*********************/
                /* HOURS AS THIS BIT */
                /*********************/
                LookupRuleParameters(ticksTo1Hour, m_ScaleRulesBase24, out scaleRuleIndex);

                // gapUnitDays holds a count of hours here. Example: 3 hours picks 4-hour gaps, six
                // to a day; from 12 hours up no rule fits, and the gap becomes a day under a
                // 10-day major.
                double gapUnitDays = double.NaN;

                if (scaleRuleIndex < m_ScaleRulesBase24.Length)
                {
                    gapUnitDays = m_ScaleRulesBase24[scaleRuleIndex];
                    scaleValueInTicks = (long)Math.Round(gapUnitDays * TimeSpan.TicksPerHour);
                    nextHighestScaleValueInTicks = TimeSpan.TicksPerDay;
                }
                else
                {
                    scaleValueInTicks = TimeSpan.TicksPerDay;
                    nextHighestScaleValueInTicks = TimeSpan.TicksPerDay * 10;
                }
            }
            else
            {
                /***************/
                /* DAYS AS THIS BIT */
                /***************/


                LookupRecursiveBase10RuleParameters(ticksTo1Day, out scaleRuleIndex, out scalePowerOf10Multiplier);

                // Example: 3 days gives power 1 and rule 5, so 5-day gaps under a 10-day major;
                // major boundaries are multiples of ten days counted from DateTime.MinValue, not
                // month starts.
                double gapUnitDays = m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier;

                scaleValueInTicks = (long)Math.Round(gapUnitDays * TimeSpan.TicksPerDay);
                nextHighestScaleValueInTicks = (long)Math.Round(scalePowerOf10Multiplier * TimeSpan.TicksPerDay * 10f);
            }
        }
    }
}
