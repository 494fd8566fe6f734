/*
 * Holds a two-component position, with X at index 0 and Y at index 1 of the inherited value and
 * validity arrays. Properties index those slots directly. SaveToXML writes X and Y child elements
 * under an element named after the runtime type, while loading and cloning are delegated to
 * inherited members.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml;

    [System.Serializable]
	public class PositionXY : ValidDoubleVector
	{
		public PositionXY() : base(2)
		{
			// Only this constructor marks both components invalid; PositionXY(dX, dY) leaves the
			// flags as base(2) sets them.
			MakeAllInValid();
		}

		public PositionXY(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public PositionXY(double dX, double dY) : base(2)
		{
			Value[0] = dX;
			Value[1] = dY;
		}

		public PositionXY(double[] vals) : base(vals)
		{
			// Exactly two elements are required: new PositionXY(new[] {1.0, 2.0, 3.0}) throws
			// IndexOutOfRangeException after base(vals) has already run.
			if (2 != vals.Length)
			{
				throw new System.IndexOutOfRangeException("Error constructing PositionXY() with an array length != 2");
			}
		}

		public PositionXY(PositionXY val) : base(val)
		{
		}

		public PositionXY(ref PositionXY val) : base(val)
		{
		}

		public PositionXY(XmlElement e) : base(e)
		{
		}

		virtual public PositionXY Clone()
		//!------(Clone)-------------------------------------------------------------!
		//! Clones this instance of PositionXY.						               !
		//!--------------------------------------------------------------------------!
		{
			PositionXY newObject = new PositionXY();
			Clone(newObject);
			return newObject;
		}

		public override void LoadFromXML(XmlElement e)
		{
			base.LoadFromXML(e);
		}

		public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
		{

			// Named from GetType(), so the element is
			// Ixmebex.Generic.DataTypes.Primitives.PositionXY for this class and the subclass's
			// own name for a subclass.
			XmlElement posXY = doc.CreateElement(this.GetType().ToString());
			e.AppendChild(posXY);

			XmlElement x = doc.CreateElement("X");
			posXY.AppendChild(x);
			SaveToVectorItemXML(0, ref doc, ref x);

			XmlElement y = doc.CreateElement("Y");
			posXY.AppendChild(y);
			SaveToVectorItemXML(1, ref doc, ref y);
		}

		[Description("X Position"), Category("PositionXY"), DefaultValue(0)]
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

		[Description("Y Position"), Category("PositionXY"), DefaultValue(0)]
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

		[Description("X Position Valid"), Category("PositionXY"), ReadOnly(true), DefaultValue(0)]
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

		[Description("Y Position Valid"), Category("PositionXY"), ReadOnly(true), DefaultValue(0)]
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
	}
}
