/*
 * Stores a three-component displacement in the inherited value and validity arrays, with X at
 * index 0, Y at 1 and Z at 2. Constructors set those slots, and the X, Y and Z properties and
 * their validity twins index into them directly. SaveToXML writes X, Y and Z child elements under
 * a wrapper named after the runtime type. Loading and cloning go through inherited members.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml;

    [System.Serializable]
	public class DisplacementXYZ : ValidDoubleVector
	{
		public DisplacementXYZ() : base(3)
		{
			// Only the parameterless constructor marks all components invalid. The three-value
			// constructor leaves the flags as base(3) left them.
			MakeAllInValid();
		}

		public DisplacementXYZ(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public DisplacementXYZ(double dX, double dY, double dZ) : base(3)
		{
			Value[0] = dX;
			Value[1] = dY;
			Value[2] = dZ;
		}

		public DisplacementXYZ(double[] vals) : base(vals)
		{
			// base(vals) runs before this check, so a two- or four-element array still reaches the
			// base before IndexOutOfRangeException is thrown.
			if (3 != vals.Length)
			{
				throw new System.IndexOutOfRangeException("Error constructing DisplacementXYZ() with an array length != 3");
			}
		}

		public DisplacementXYZ(DisplacementXYZ val) : base(val)
		{
		}

		public DisplacementXYZ(ref DisplacementXYZ val) : base(val)
		{
		}

		public DisplacementXYZ(XmlElement e) : base(e)
		{
		}

		virtual public DisplacementXYZ Clone()
		//!------(Clone)-------------------------------------------------------------!
		//! Clones this instance of DisplacementXYZ.					               !
		//!--------------------------------------------------------------------------!
		{
			// The new instance comes from the parameterless constructor and is handed to the
			// inherited Clone overload, which decides what is copied into it.
			DisplacementXYZ newObject = new DisplacementXYZ();
			Clone(newObject);
			return newObject;
		}

		public override void LoadFromXML(XmlElement e)
		{
			base.LoadFromXML(e);
		}

		public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
		{

			XmlElement displaceXYZ = doc.CreateElement(this.GetType().ToString());
			e.AppendChild(displaceXYZ);

			// Children are written in index order X, Y, Z, each filled by SaveToVectorItemXML with
			// the component at that index.
			XmlElement x = doc.CreateElement("X");
			displaceXYZ.AppendChild(x);
			SaveToVectorItemXML(0, ref doc, ref x);

			XmlElement y = doc.CreateElement("Y");
			displaceXYZ.AppendChild(y);
			SaveToVectorItemXML(1, ref doc, ref y);

			XmlElement z = doc.CreateElement("Z");
			displaceXYZ.AppendChild(z);
			SaveToVectorItemXML(2, ref doc, ref z);

		}

		[Description("X Displacement"), Category("DisplacementXYZ"), DefaultValue(0)]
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

		[Description("Y Displacement"), Category("DisplacementXYZ"), DefaultValue(0)]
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

		[Description("Z Displacement"), Category("DisplacementXYZ"), DefaultValue(0)]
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

		[Description("X Displacement Valid"), Category("DisplacementXYZ"), ReadOnly(true), DefaultValue(0)]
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
		[Description("Y Displacement Valid"), Category("DisplacementXYZ"), ReadOnly(true), DefaultValue(0)]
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

		[Description("Z Displacement Valid"), Category("DisplacementXYZ"), ReadOnly(true), DefaultValue(0)]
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
