/*
 * Builds graded axis ticks with the same base-10 steps as the plain marker generator, and adds two
 * other ways to label them: text from a caller's value-to-label table, or whole numbers. Setters
 * that change a value call CalculateScale. It floors the pixel gap in units, looks up a step with
 * LookupRecursiveBase10LegendRuleParameters, walks from a major-aligned start and refills the
 * MarkerInfo list. GenerateScaleMarkerString picks its mode from the two flags, table first; only
 * the numeric fallback depends on the last computed MarkerGapUnits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UIControls
{

	public class MarkerGenerator_Base10Legend
	{
		// we always use doubles to hide the user from numerical datatype limits
		private double m_StartUnits;
		/// <summary>
		/// When true and a table is passed, ticks are labelled only from that table, and a value
		/// with no entry gets an empty label.
		/// </summary>
		private bool m_DATObservationMarkers;
		/// <summary>
		/// Consulted only when table labelling does not apply; labels become the value converted to
		/// a 64-bit integer.
		/// </summary>
		private bool m_AboluteValueMarker;
		/// <summary>
		/// Ascending mantissas for the step lookup; each divides 10, so a major gap of 10 × power
		/// holds 10, 4 or 2 steps.
		/// </summary>
		private double[] m_ScaleRulesBase10Legend = new double[] { 1.0, 2.5, 5.0 };
		private double m_MinMarkerGapPixels = 20.0;

		private List<MarkerInfo_Base10Legend> m_MarkerInfo = new List<MarkerInfo_Base10Legend>();

		private double m_SpanPixels = 100.0;
		private double m_SpanUnits = 5.0;

		/// <summary>
		/// The largest axis magnitude divided by this gives a gap floor: an axis at 5e13 with 1e13
		/// cannot step below 5.
		/// </summary>
		private double m_DynamicRange = 1.0e13;

		// it is usually easier to modify the interface access by making completely new public getters rather than change the member variables accessibility.
		private double m_MarkerGapUnits = double.NaN;  // how large each gap so each marker tick is in actual units
		/// <summary>
		/// Though publicly settable, it is overwritten by CalculateScale on every run, so a
		/// hand-set value lasts only until the next recalculation.
		/// </summary>
		private int m_NumberOfMinorGapsPerMajorGap = -1;    // how many minor gaps fit into a major one, it is generated within the code

		private double m_AbsoluteMinimumMarkerGapUnits = 1.0e-12;
		private double m_AbsoluteMinimumMarkerGapPixels = 15.0;

		// c++ style constructor
		public MarkerGenerator_Base10Legend()
		{
			Initialized = false;
		}

		// getters and setters
		public bool DATObservationMarker
		{
			get { return m_DATObservationMarkers; }
			set { m_DATObservationMarkers = value; }
		}

		public bool AbsoluteValueMarker
		{
			get { return m_AboluteValueMarker; }
			set { m_AboluteValueMarker = value; }
		}

		public int NumberOfMinorGapsPerMajorGap
		{
			get { return m_NumberOfMinorGapsPerMajorGap; }
			set { m_NumberOfMinorGapsPerMajorGap = value; }
		}


		public double MarkerGapUnits
		{
			get { return m_MarkerGapUnits; }
		}

		public bool Initialized { get; set; }

		// this only influences the calculation rather than the way markers are displayed
		// Either set this before StartUnits, or set it after StartUnits to retain the same over the range values
		// if your monitor scale moves. Or set them several times if you are unsure this the behaviour you want
		public double SpanPixels
		{
			get { return m_SpanPixels; }
			set
			{
				// Setters recalculate only on a real change; storing 0 here makes the
				// recalculation throw from PixelsToUnits.
				if (m_SpanPixels != value)
				{
					m_SpanPixels = value;
					CalculateScale();
				}
			}
		}
		
		public double StartUnits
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

		public double SpanUnits
		{
			get { return m_SpanUnits; }
			set
			{
				if (m_SpanUnits != value)
				{
					// Spans not above double.Epsilon are dropped by the helper, but the
					// recalculation still runs on the previous span.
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

		public double[] ScaleRulesBase10Legend
		{
			get { return m_ScaleRulesBase10Legend; }
			set
			{
				// test to see if they really have new values
				// below code should work if there are differences
				bool valuesAreTheSame = true;
                
                // Treated as sets: the same numbers in another order, or with repeats, leave the
                // old array and skip recalculation.
                if(m_ScaleRulesBase10Legend != null && value != null)
				{
					foreach (double d in m_ScaleRulesBase10Legend)
					{
                        if (!value.Contains(d))
                        {
							valuesAreTheSame = false;
							break;
                        }
                    }

					foreach (double d in value)
					{
						if (!m_ScaleRulesBase10Legend.Contains(d))
						{
							valuesAreTheSame = false;
							break;
						}
					}
				}

				if (!valuesAreTheSame)
				{
					m_ScaleRulesBase10Legend = value;
					CalculateScale();
				}
			}
		}

		// ensure the marker gap remains at least 1x10^-12:
		public double AbsoluteMinimumMarkerGapUnits
		{
			get { return m_AbsoluteMinimumMarkerGapUnits; }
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
			get { return m_AbsoluteMinimumMarkerGapPixels; }
			set
			{
				if (m_AbsoluteMinimumMarkerGapPixels != value)
				{
					m_AbsoluteMinimumMarkerGapPixels = value;
					CalculateScale();
				}
			}
		}


		public double DynamicRange
		{
			get { return m_DynamicRange; }
			set
			{
				if (m_DynamicRange != value)
				{
					m_DynamicRange = value;
					CalculateScale();
				}
			}

		}


		// outputs go here
		// the operation of this class is to generate the below, rather than being optimised for large scale plotting
		// i.e. it is not a data storage class
		public List<MarkerInfo_Base10Legend> MarkerInfo_Base10Legend
		{
			get { return m_MarkerInfo; }
		}

		/// <summary>
		/// Storing without recalculating lets several settings change before a single
		/// CalculateScale call.
		/// </summary>
		public void SetStartUnitsWithoutRecalculatingScale(double startUnits)
		{
			m_StartUnits = startUnits;
		}

		public void SetSpanUnitsWithoutRecalculatingScale(double spanUnits)
		{
			// avoid div by zero issues
			if (spanUnits > double.Epsilon)
			{
				m_SpanUnits = spanUnits;
			}
		}

		public void SetMinMarkerGapPixelsWithoutRecalculatingScale(double minMarkerGapPixels)
		{
			// Values under the pixel floor are raised to it, e.g. 10 px becomes 15 px with the
			// default.
			if (minMarkerGapPixels < m_AbsoluteMinimumMarkerGapPixels)
			{
				minMarkerGapPixels = m_AbsoluteMinimumMarkerGapPixels;
			}
			m_MinMarkerGapPixels = minMarkerGapPixels;
		}


		// convert an increment of pixels into an increment of units
		public double PixelsToUnits(double pixels)
		{
			if (m_SpanPixels == 0)
			{
				// span error occurring. Supply a more useful error message
				throw new Exception("m_SpanPixels == 0");
			}


			// Units per pixel times pixels: 20 px on a 100 px, 5-unit axis is 1 unit.
			return ((pixels * SpanUnits) / SpanPixels);
		}

		public double UnitsToPixels(double units)
		{
			if (m_SpanUnits == 0)
			{
				// span error occurring. Supply a more useful error message
				throw new Exception("m_SpanUnits == 0");
			}


			return ((units * SpanPixels) / SpanUnits);
		}

		public void CalculateScale()
		{
			// Traced with start 13, span 20, 100 px and a 20 px minimum gap: the minimum gap is 4
			// units, giving a step of 5, a major gap of 10 and 2 minors. The squeeze test
			// (floor(20/5)/2 = 2 ≤ 2) sets both multiples to 2. The walk runs from 10 to 35 and
			// keeps 15, 20, 25 and 30 at 10, 35, 60 and 85 px. Of these, 20 and 30 are Major and
			// labelled, while 15 and 25 are Minor.
			double EndUnits = m_StartUnits + m_SpanUnits;


			// find minimum gap in units we will allow
			double minMarkerGapUnits = PixelsToUnits(m_MinMarkerGapPixels);


			// calculate smallest gap we can use to span the dynamic range in units
			double dynamicGapUnits = Math.Max(Math.Abs(m_StartUnits), Math.Abs(EndUnits)) / DynamicRange;


			// make sure either of the above two are larger than our absolute limit
			if (minMarkerGapUnits < dynamicGapUnits)
			{
				minMarkerGapUnits = dynamicGapUnits;
			}


			// make sure either is larger than our absolute gap limit go with that if its needed
			if (minMarkerGapUnits < AbsoluteMinimumMarkerGapUnits)
			{
				minMarkerGapUnits = AbsoluteMinimumMarkerGapUnits;
			}

			int scaleRuleIndex = 0;
			double scalePowerOf10Multiplier = 1.0;
			// Returns the smallest rule × power of ten strictly above the floor; 4 gives 5 × 1.
			LookupRecursiveBase10LegendRuleParameters(minMarkerGapUnits, out scaleRuleIndex, out scalePowerOf10Multiplier);


			m_MarkerGapUnits = m_ScaleRulesBase10Legend[scaleRuleIndex] * scalePowerOf10Multiplier;

			// we always separate with minimum unit 
			double UnitsPerMajorGap = scalePowerOf10Multiplier * 10.0;
			// how many minor intervals between major
			m_NumberOfMinorGapsPerMajorGap = (int)(Math.Round(UnitsPerMajorGap / m_MarkerGapUnits));
			// do something a little hacky, to ensure that values on the axis are labelled such that we have a
			// good/common distribution of major to minor markers
			int markerGapMultipleForMajorMarker = m_NumberOfMinorGapsPerMajorGap;
			int markerGapMultipleForSemiMajorMarkers = 0; // default for none
			if (m_NumberOfMinorGapsPerMajorGap % 1 == 0)
			{
				// Half the minor count by integer division: 10 → 5, 4 → 2, 2 → 1.
				markerGapMultipleForSemiMajorMarkers = m_NumberOfMinorGapsPerMajorGap / 2;
			}

			// do an easy sanity check for when we are squeezing all those minor gaps/markers displayed
			// the idea here is to label the significant points a lot more frequently if they are squeesed together (spacewise)
			// it just means we don't get a jamb at the higher range extent
			if ((int)Math.Floor(m_SpanUnits / m_MarkerGapUnits) / 2 <= markerGapMultipleForMajorMarker)
			{
				// When half the whole steps in the span is at most the major multiple, labels and
				// semi-major grading fall on every second tick instead.
				markerGapMultipleForMajorMarker = 2;
				markerGapMultipleForSemiMajorMarkers = 2;
			}


			// base our start unit on this to ensure it is also a 1, 2.5, 5 multiple
			// i.e. place the starting marker gap by diving the RequiredStart value by the size of the required gap and rounding down
			double RequiredStart = UnitsPerMajorGap * Math.Floor(m_StartUnits / UnitsPerMajorGap);
			// The walk begins at the last multiple of the major gap at or below StartUnits,
			// keeping lineCounter in step with absolute values (13 with a major gap of 10 begins
			// at 10). It ends at the first step multiple at or above the end, e.g. 35 for an end
			// of 33; values outside the range are skipped below.
			// Tick values are rounded to one decimal place below the step's order of magnitude.
			int roundDecimals = Math.Min(15, Math.Max(0, 1 - (int)Math.Floor(Math.Log10(m_MarkerGapUnits))));
			double RequiredEnd = Math.Round(m_MarkerGapUnits * Math.Ceiling(EndUnits / m_MarkerGapUnits), roundDecimals);


			m_MarkerInfo.Clear();
			int lineCounter = 0;

			// lineCounter counts skipped steps too, so a value's grade depends on its position
			// relative to the aligned start.
			for (double i = RequiredStart; i <= RequiredEnd; i = Math.Round(RequiredStart + lineCounter * m_MarkerGapUnits, roundDecimals))
			{
				if (m_StartUnits <= i && i <= EndUnits)
				{

					double AdjustedUnits = i - m_StartUnits;
					double ValueInPixels = UnitsToPixels(AdjustedUnits);


					MarkerStyle NewStyle = MarkerStyle.Minor;
					bool AppendValue = false;

					// IMPORTANT: All processing happens relative with the start value being zero



					// set the MarkerStyle of the tick we are adding
					// if we are at the start of a major interval
					if (lineCounter % m_NumberOfMinorGapsPerMajorGap == 0)
					{
						// Every minors-th step from the aligned start, i.e. a multiple of 10 ×
						// power, is Major.
						NewStyle = MarkerStyle.Major;
					}
					// if we have an odd number of minor slots between major slots
					// i.e. must have an even number of minor slots
					// we'll just bisect these minor slots with a semi major marker
					else if (markerGapMultipleForSemiMajorMarkers > 0 && (lineCounter % markerGapMultipleForSemiMajorMarkers == 0))
					{
						NewStyle = MarkerStyle.SemiMajor;
					}

					// if we are value collecting to display
					if (lineCounter % markerGapMultipleForMajorMarker == 0)
					{
						AppendValue = true;
					}
					// if we are using a semi major and its exactly halving the distances between minor slots
					else if ((NewStyle == MarkerStyle.SemiMajor) && (markerGapMultipleForSemiMajorMarkers == 5))
					{
						// Only a 1 × power step gives a semi-major multiple of 5, and then the
						// half-way tick also gets a label.
						AppendValue = true;
					}



					MarkerInfo_Base10Legend info = new MarkerInfo_Base10Legend(
						i,
						ValueInPixels,
						NewStyle,
						AppendValue);

					m_MarkerInfo.Add(info);



				}

				lineCounter++;
			}

			Initialized = true;
		}

		// call this after you have generated scale with anything from 2 upwards and you will have the significant marker strings ready made below
		// this function controls how you generate a marker string from the scale, so you would typically use it in a drawing loop
		// that iterates through the MarkerInfo
		public string GenerateScaleMarkerString(double unitValue, IDictionary <double, string> legend)
		{
			string resultString = string.Empty;

			// A null table skips this mode even when the flag is set, falling through to the
			// integer or numeric labels. Keys must equal the tick values exactly as computed.
			if (m_DATObservationMarkers && legend != null)
			{
				if (legend.ContainsKey(unitValue))
				{
					resultString = legend[unitValue];
				}
			}
            else if(m_AboluteValueMarker)
            {
				// Convert.ToInt64 rounds halves to the even neighbour, so 2.5 labels as "2" and
				// 7.5 as "8", and it throws OverflowException outside the long range.
				resultString = Convert.ToInt64(unitValue).ToString();

			}
			else
			{
				// determine scale by examining gap
				// base 10 log tells us the power the scale descriptors reside on
				// if it is negative we will need to format the output accordingly
				double logBase10 = Math.Log10(this.MarkerGapUnits);
				// In the numeric fallback, decimals follow the step: a 0.05 step (Log10 about
				// -1.3, floored to -2) gives two decimals.
				int numDecimalsToFormatTo = 0;

				if (logBase10 < 0.0)
				{
					numDecimalsToFormatTo = -(int)(Math.Floor(logBase10));
				}

				double RoundToX = Math.Round(unitValue, numDecimalsToFormatTo);

				// format appropriately, dependent on how the value looks
				if (RoundToX == 0.0)
				{
					// simple string format which always returns 0 with no decimal portion
					resultString = RoundToX.ToString("F0");
				}
				else if (Math.Abs(RoundToX) < 0.001)
				{
					// use scientific notation when values are tiny i.e. our decimal formatter returns zero
					resultString = RoundToX.ToString("G2");
				}
				else if (Math.Abs(RoundToX) < (1.0E+8))
				{
					// any number with a decimal place will be in this range, to get here its got a decimal part
					// so Generate a fixed point format string that rounds to the significant decimal place alone
					string formatString = "F" + numDecimalsToFormatTo.ToString();
					// The fixed-point band ends at 1e8 here rather than 1e12, so values from 1e8
					// up use G6 with six significant digits.
					resultString = RoundToX.ToString(formatString);
				}
				else
				{
					// huge number with no decimal portion: show exponent for smaller string size
					resultString = RoundToX.ToString("G6");
				}

			}


			return resultString;
		}


		/// <summary>
		/// Example: 0.03 gives power 0.01 and rule 5, a 0.05 step. A need of 7 passes every rule at
		/// power 1 and rolls over to 1 × 10. An exact fit like 1.0 moves up to 2.5 because the test
		/// is strictly greater.
		/// </summary>
		void LookupRecursiveBase10LegendRuleParameters(double requiredUnit, out int scaleRuleIndex, out double scalePowerOf10Multiplier)
		{
			double order = Math.Log10(requiredUnit);
			order = Math.Floor(order);

			// now calculate scale which is the power of ten order we can scale this by to get the required scale
			scalePowerOf10Multiplier = Math.Pow(10, order);

			scaleRuleIndex = 0;

			for (scaleRuleIndex = 0; scaleRuleIndex < m_ScaleRulesBase10Legend.Length; scaleRuleIndex++)
			{
				// when the scaled version of the rule exceeds the required unit means that
				// it is larger than we require in units, so its our rule we should be using
				if (m_ScaleRulesBase10Legend[scaleRuleIndex] * scalePowerOf10Multiplier > requiredUnit)
				{
					break;
				}
			}

			// if we get to the end of the array we increement the order ie by another power of 10 to
			// ensure we find a height which is larger than the required unit parameter,
			// rather than returning a very small power one which the while condition would allow
			if (scaleRuleIndex >= m_ScaleRulesBase10Legend.Length)
			{
				/// set to zero which signifies the first scale parameter rule in the array
				scaleRuleIndex = 0;
				/// oh and increment the power on the order by 1 to ensure we make our marker gap larger
				scalePowerOf10Multiplier *= 10.0;
			}
		}
	}

}
