/*
 * Wraps a length-3 NMath vector so that elements 0, 1 and 2 can be read and written as pitch, roll
 * and heading.
 */
using CenterSpace.NMath.Core;	

namespace CASIUS
{
	public class AtObs : DoubleVector
	{
		public AtObs(double dPitch, double dRoll, double dHeading) : base(3)
		{
			this[0] = dPitch;
			this[1] = dRoll;
			this[2] = dHeading;
		}
		/// <summary>
		/// Copies only the first three elements of the given vector and ignores any further ones.
		/// </summary>
		public AtObs(DoubleVector vector) : base(3)
		{
			this[0] = vector[0];
			this[1] = vector[1];
			this[2] = vector[2];
		}
		public double Pitch
		{
			get 
			{
				return this[0];
			}
			set 
			{
				this[0] = value;
			}
		}
		public double Roll
		{
			get 
			{
				return this[1];
			}
			set 
			{
				this[1] = value;
			}
		}
		public double Heading
		{
			get 
			{
				return this[2];
			}
			set 
			{
				this[2] = value;
			}
		}
	}
}
