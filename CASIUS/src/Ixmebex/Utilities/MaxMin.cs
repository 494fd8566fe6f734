/*
 * Tracks the running minimum and maximum of a series of doubles, or merges in another tracker's
 * limits. Call Check for each value, then read Min and Max.
 */
using System;

namespace Ixmebex.Utilities
{
	/// <summary>
	/// Keeps track of the smallest and largest values seen
	/// </summary>
	public class MaxMin
	{
		private double m_min;
		private double m_max;

		public MaxMin()
		{
			Reset();
		}

		/// <summary>
		/// Clear the limits so that the next value checked sets both
		/// </summary>
		public void Reset()
		{
			// Starting at the infinities means the first finite value checked replaces both
			// limits. While nothing has been checked, Min is greater than Max.
			m_min = double.PositiveInfinity;
			m_max = double.NegativeInfinity;
		}

		/// <summary>
		/// Extend the limits to include a number
		/// </summary>
		/// <param name="number">value to include</param>
		public void Check(double number)
		{
			// A NaN passed here makes both limits NaN, because Math.Min and Math.Max return NaN
			// when either argument is NaN. Later checks cannot clear it; only Reset does.
			m_min = Math.Min(m_min, number);
			m_max = Math.Max(m_max, number);
		}

		/// <summary>
		/// Extend the limits to include other limits
		/// </summary>
		/// <param name="limits">limits to include</param>
		public void Check(MaxMin limits)
		{
			m_min = Math.Min(m_min, limits.Min);
			m_max = Math.Max(m_max, limits.Max);
		}

		public double Max
		{
			get { return m_max; }
		}

		public double Min
		{
			get { return m_min; }
		}
	}
}
