/*
 * Turns an axis start, span and pixel width into graded tick marks. Every setter that changes a
 * value reruns CalculateScale. It converts the minimum pixel gap to units, raises it to the
 * dynamic-range and absolute floors, and asks LookupRecursiveBase10RuleParameters for the smallest
 * rule × power-of-ten step above it. It then walks from a major-aligned start to a step-aligned
 * end, grading each tick and flagging it for a label, and refills the single MarkerInfo list.
 * GenerateScaleMarkerString reads the last computed MarkerGapUnits for its decimals, so it belongs
 * after a calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UIControls
{

	public class MarkerGenerator_Base10
	{
		// we always use doubles to hide the user from numerical datatype limits
		private double m_StartUnits;
		/// <summary>
		/// Step mantissas tried from first to last. The lookup takes the first one that, times a
		/// power of ten, exceeds the needed gap, so they must be ascending. Each divides 10, so a
		/// whole number of steps fills a major gap (10 / 2.5 = 4).
		/// </summary>
		private double[] m_ScaleRulesBase10 = new double[] { 1.0, 2.5, 5.0 };
		private double m_MinMarkerGapPixels = 20.0;

		private List<MarkerInfo_Base10> m_MarkerInfo = new List<MarkerInfo_Base10>();

		private double m_SpanPixels = 100.0;
		private double m_SpanUnits = 5.0;

		/// <summary>
		/// Ratio of the axis's largest magnitude to the smallest allowed gap: with 1e13, an axis
		/// reaching 1e6 cannot use a gap below 1e-7.
		/// </summary>
		private double m_DynamicRange = 1.0e13;

		// it is usually easier to modify the interface access by making completely new public getters rather than change the member variables accessibility.
		private double m_MarkerGapUnits = double.NaN;  // how large each gap so each marker tick is in actual units
		/// <summary>
		/// Set as round(10 × power / gap), e.g. 4 for a 2.5 step; it stays -1 until the first
		/// calculation.
		/// </summary>
		private int m_NumberOfMinorGapsPerMajorGap = -1;    // how many minor gaps fit into a major one, it is generated within the code

		private double m_AbsoluteMinimumMarkerGapUnits = 1.0e-12;
		private double m_AbsoluteMinimumMarkerGapPixels = 15.0;

		// c++ style constructor
		public MarkerGenerator_Base10()
		{
			Initialized = false;
		}

		// getters and setters
		public int NumberOfMinorGapsPerMajorGap
		{
			get { return m_NumberOfMinorGapsPerMajorGap; }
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
				// Each setter here recalculates only when the value really changes. A SpanPixels
				// of 0 is still stored and makes the recalculation throw from PixelsToUnits.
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
					// A span at or below double.Epsilon is ignored by the helper, yet
					// CalculateScale still reruns with the old span.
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

		public double[] ScaleRulesBase10
		{
			get { return m_ScaleRulesBase10; }
			set
			{
				// test to see if they really have new values
				// below code should work if there are differences
				bool valuesAreTheSame = true;
                
                // The arrays are compared as sets, so a reordering or an added duplicate of an
                // existing value keeps the old array and skips recalculation.
                if(m_ScaleRulesBase10 != null && value != null)
				{
					foreach (double d in m_ScaleRulesBase10)
					{
                        if (!value.Contains(d))
                        {
							valuesAreTheSame = false;
							break;
                        }
                    }

					foreach (double d in value)
					{
						if (!m_ScaleRulesBase10.Contains(d))
						{
							valuesAreTheSame = false;
							break;
						}
					}
				}

				if (!valuesAreTheSame)
				{
					m_ScaleRulesBase10 = value;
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
		public List<MarkerInfo_Base10> MarkerInfo_Base10
		{
			get { return m_MarkerInfo; }
		}

		/// <summary>
		/// These three helpers store a value without recalculating, so a caller can change several
		/// settings and call CalculateScale once at the end.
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
			// Clamps upward: 10 px with the default 15 px floor is stored as 15 px.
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


			// Linear scaling by the span ratio: with 5 units over 100 px, 20 px gives 1 unit;
			// UnitsToPixels is its inverse.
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
			// Traced with the defaults (start 0, span 5, 100 px, 20 px minimum gap): the minimum
			// gap is 1 unit and the dynamic gap 5e-13. The lookup gives 2.5, a major gap of 10 and
			// 4 minor gaps, so semi-major falls every 2. The squeeze test (floor(5/2.5)/2 = 1 ≤ 4)
			// sets both multiples to 2. Ticks 0, 2.5 and 5 land at 0, 50 and 100 px, graded Major,
			// Minor and SemiMajor, with 0 and 5 labelled.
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
			// Gets the first rule × power of ten strictly above minMarkerGapUnits; with 1.0 that
			// is 2.5, not 1.0.
			LookupRecursiveBase10RuleParameters(minMarkerGapUnits, out scaleRuleIndex, out scalePowerOf10Multiplier);


			m_MarkerGapUnits = m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier;

			// we always separate with minimum unit 
			double UnitsPerMajorGap = scalePowerOf10Multiplier * 10.0;
			// how many minor intervals between major
			m_NumberOfMinorGapsPerMajorGap = (int)(Math.Round(UnitsPerMajorGap / m_MarkerGapUnits));
			// do something a little hacky, to ensure that values on the axis are labelled such that we have a
			// good/common distribution of major to minor markers
			int markerGapMultipleForMajorMarker = m_NumberOfMinorGapsPerMajorGap;
			// if we have an even number of minor gaps which we can halve to give a nice total...
			int markerGapMultipleForSemiMajorMarkers = 0; // default for none
			// With the default rules the minor counts are 10, 4 or 2, all even, giving semi-major
			// multiples of 5, 2 or 1. A multiple of 1 grades every non-major tick SemiMajor.
			if (m_NumberOfMinorGapsPerMajorGap % 2 == 0)
			{
				markerGapMultipleForSemiMajorMarkers = m_NumberOfMinorGapsPerMajorGap / 2;
			}

			// do an easy sanity check for when we are squeezing all those minor gaps/markers displayed
			// the idea here is to label the significant points a lot more frequently if they are squeesed together (spacewise)
			// it just means we don't get a jamb at the higher range extent
			if ((int)Math.Floor(m_SpanUnits / m_MarkerGapUnits) / 2 <= markerGapMultipleForMajorMarker)
			{
				// Reached when half the whole gaps in the span is no more than the major multiple.
				// Labels and semi-major grading then drop to every second tick, so a short axis
				// still shows several labels.
				markerGapMultipleForMajorMarker = 2;
				markerGapMultipleForSemiMajorMarkers = 2;
			}


			// base our start unit on this to ensure it is also a 1, 2.5, 5 multiple
			// i.e. place the starting marker gap by diving the RequiredStart value by the size of the required gap and rounding down
			double RequiredStart = UnitsPerMajorGap * Math.Floor(m_StartUnits / UnitsPerMajorGap);
			// The walk starts on the last multiple of the major gap at or below StartUnits (13
			// with a major gap of 10 starts at 10), so lineCounter % minors == 0 falls on
			// multiples of 10 × power. It ends on the first step multiple at or above the end.
			double RequiredEnd = (m_MarkerGapUnits * Math.Ceiling(EndUnits / m_MarkerGapUnits));


			m_MarkerInfo.Clear();
			int lineCounter = 0;
			// allow for rounding when a tick should land exactly on a range end
			double tickTolerance = m_MarkerGapUnits * 1.0e-9;

			// lineCounter advances for every step, including those before StartUnits that are not
			// kept, so a tick's grade depends on its value rather than on being the first visible
			// one.
			for (double i = RequiredStart; i <= RequiredEnd + tickTolerance; i = RequiredStart + lineCounter * m_MarkerGapUnits)
			{
				if (m_StartUnits - tickTolerance <= i && i <= EndUnits + tickTolerance)
				{

					double AdjustedUnits = i - m_StartUnits;
					// Pixels are measured from the axis start, so a tick exactly at StartUnits
					// sits at 0 px and one at the end sits at SpanPixels.
					double ValueInPixels = UnitsToPixels(AdjustedUnits);


					MarkerStyle NewStyle = MarkerStyle.Minor;
					bool AppendValue = false;

					// IMPORTANT: All processing happens relative with the start value being zero



					// set the MarkerStyle of the tick we are adding
					// if we are at the start of a major interval
					if (lineCounter % m_NumberOfMinorGapsPerMajorGap == 0)
					{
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
						// A semi-major multiple of 5 only arises with 10 minor gaps, i.e. a 1 ×
						// power step, where the half-way tick is labelled too.
						AppendValue = true;
					}



					MarkerInfo_Base10 info = new MarkerInfo_Base10(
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
		public string GenerateScaleMarkerString(double unitValue)
		{
			string resultString = string.Empty;


			// determine scale by examining gap
			// base 10 log tells us the power the scale descriptors reside on
			// if it is negative we will need to format the output accordingly
			double logBase10 = Math.Log10(this.MarkerGapUnits);
			// Decimals come from the gap, not the value. A 0.25 gap has Log10 about -0.6, floored
			// to -1, so labels get one decimal and 0.5 prints as "0.5"; gaps of 1 or more give
			// none.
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
			else if (Math.Abs(RoundToX) < (1.0E+12))
			{
				// any number with a decimal place will be in this range, to get here its got a decimal part
				// so Generate a fixed point format string that rounds to the significant decimal place alone
				string formatString = "F" + numDecimalsToFormatTo.ToString();
				// Below 1e12, fixed-point formatting keeps the gap-derived decimals; from 1e12 up,
				// G6 keeps six significant digits.
				resultString = RoundToX.ToString(formatString);
			}
			else
			{
				// huge number with no decimal portion: show exponent for smaller string size
				resultString = RoundToX.ToString("G6");
			}


			return resultString;
		}


		/// <summary>
		/// Examples: 0.03 gives order -2 and power 0.01, and 5 is the first rule whose product
		/// exceeds it, so the gap is 0.05. No rule at power 1 beats 7, so it rolls over to rule 0
		/// at power 10, a gap of 10.
		/// </summary>
		void LookupRecursiveBase10RuleParameters(double requiredUnit, out int scaleRuleIndex, out double scalePowerOf10Multiplier)
		{
			double order = Math.Log10(requiredUnit);
			order = Math.Floor(order);

			// now calculate scale which is the power of ten order we can scale this by to get the required scale
			scalePowerOf10Multiplier = Math.Pow(10, order);

			scaleRuleIndex = 0;

			for (scaleRuleIndex = 0; scaleRuleIndex < m_ScaleRulesBase10.Length; scaleRuleIndex++)
			{
				// when the scaled version of the rule exceeds the required unit means that
				// it is larger than we require in units, so its our rule we should be using
				if (m_ScaleRulesBase10[scaleRuleIndex] * scalePowerOf10Multiplier > requiredUnit)
				{
					break;
				}
			}

			// if we get to the end of the array we increement the order ie by another power of 10 to
			// ensure we find a height which is larger than the required unit parameter,
			// rather than returning a very small power one which the while condition would allow
			if (scaleRuleIndex >= m_ScaleRulesBase10.Length)
			{
				/// set to zero which signifies the first scale parameter rule in the array
				scaleRuleIndex = 0;
				/// oh and increment the power on the order by 1 to ensure we make our marker gap larger
				scalePowerOf10Multiplier *= 10.0;
			}
		}
	}

}
