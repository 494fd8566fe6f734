/*
 * Holds a three-component acceleration as X, Y and Z at indexes 0, 1 and 2 of the inherited value
 * and validity arrays. Constructors fill those slots, and the named properties read and write
 * them. SaveToXML writes one child element per component under an element named after the runtime
 * type. Loading and cloning are handed to inherited members.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml;

    [System.Serializable]
	public class AccelerationXYZ : ValidDoubleVector
	{
		public AccelerationXYZ() : base(3)
		{
			// A default instance starts with every component flagged invalid. The three-value
			// constructor below does not do this and leaves the flags as base(3) sets them.
			MakeAllInValid();
		}

		public AccelerationXYZ(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public AccelerationXYZ(double dX, double dY, double dZ) : base(3)
		{
			Value[0] = dX;
			Value[1] = dY;
			Value[2] = dZ;
		}

		public AccelerationXYZ(double[] vals) : base(vals)
		{
			// The check runs after base(vals) has already taken the array, so a wrong length is
			// caught only here: new AccelerationXYZ(new[] {1.0, 2.0}) throws
			// IndexOutOfRangeException.
			if (3 != vals.Length)
			{
				throw new System.IndexOutOfRangeException("Error constructing AccelerationXYZ() with an array length != 3");
			}
		}

		public AccelerationXYZ(AccelerationXYZ val) : base(val)
		{
		}

		public AccelerationXYZ(ref AccelerationXYZ val) : base(val)
		{
		}

		public AccelerationXYZ(XmlElement e) : base(e)
		{
		}

		virtual public AccelerationXYZ Clone()
		//!------(Clone)-------------------------------------------------------------!
		//! Clones this instance of AccelerationXYZ.					               !
		//!--------------------------------------------------------------------------!
		{
			AccelerationXYZ newObject = new AccelerationXYZ();
			Clone(newObject);
			return newObject;
		}

		public override void LoadFromXML(XmlElement e)
		{
			base.LoadFromXML(e);
		}

		public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
		{

			// The wrapper is named with the full runtime type name, for example
			// Ixmebex.Generic.DataTypes.Primitives.AccelerationXYZ, so a subclass saving through
			// this method writes its own name.
			XmlElement accelXYZ = doc.CreateElement(this.GetType().ToString());
			e.AppendChild(accelXYZ);

			XmlElement x = doc.CreateElement("X");
			accelXYZ.AppendChild(x);
			SaveToVectorItemXML(0, ref doc, ref x);

			XmlElement y = doc.CreateElement("Y");
			accelXYZ.AppendChild(y);
			SaveToVectorItemXML(1, ref doc, ref y);

			XmlElement z = doc.CreateElement("Z");
			accelXYZ.AppendChild(z);
			SaveToVectorItemXML(2, ref doc, ref z);

		}

		[Description("X Acceleration"), Category("AccelerationXYZ"), DefaultValue(0)]
		public double X
		{
			get
			{
				return Value[0];
			}
			set
			{
				Value[0] = value;
			}
		}

		[Description("Y Acceleration"), Category("AccelerationXYZ"), DefaultValue(0)]
		public double Y
		{
			get
			{
				return Value[1];
			}
			set
			{
				Value[1] = value;
			}
		}

		[Description("Z Acceleration"), Category("AccelerationXYZ"), DefaultValue(0)]
		public double Z
		{
			get
			{
				return Value[2];
			}
			set
			{
				Value[2] = value;
			}
		}

		/// <summary>
		/// ReadOnly only blocks editing in a property grid; code can still set the flag.
		/// </summary>
		[Description("X Acceleration Valid"), Category("AccelerationXYZ"), ReadOnly(true), DefaultValue(0)]
		public bool XValid
		{
			get
			{
				return Valid[0];
			}
			set
			{
				Valid[0] = value;
			}
		}
		[Description("Y Acceleration Valid"), Category("AccelerationXYZ"), ReadOnly(true), DefaultValue(0)]
		public bool YValid
		{
			get
			{
				return Valid[1];
			}
			set
			{
				Valid[1] = value;
			}
		}

		[Description("Z Acceleration Valid"), Category("AccelerationXYZ"), ReadOnly(true), DefaultValue(0)]
		public bool ZValid
		{
			get
			{
				return Valid[2];
			}
			set
			{
				Valid[2] = value;
			}
		}
	}
}
