/*
 * Holds a three-component position at indexes 0, 1 and 2 of the inherited value and validity
 * arrays, and implements IPositionXYZ so another implementation can be copied in with its flags.
 * It writes either a long XML form with X, Y and Z child elements, or a short form of one element
 * whose X, Y and Z attributes appear only for valid components. Reading the short form turns a
 * missing or unparsable attribute into NaN and marks that component invalid. A short-form save
 * followed by a load therefore restores the valid components, rounded to three decimals.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Xml;

    [System.Serializable]
	public class PositionXYZ : ValidDoubleVector, IPositionXYZ
	{
		public PositionXYZ() : base(3)
		{
			MakeAllInValid();
		}

		public PositionXYZ(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public PositionXYZ(double dX, double dY, double dZ) : base(3)
		{
			Value[0] = dX;
			Value[1] = dY;
			Value[2] = dZ;
		}

		public PositionXYZ(double[] vals) : base(vals)
		{
			if (3 != vals.Length)
			{
				throw new System.IndexOutOfRangeException("Error constructing PositionXYZ() with an array length != 3");
			}
		}

		/// <summary>
		/// Values and validity flags are both taken from the source, so an invalid Z in the source
		/// stays invalid here.
		/// </summary>
		public PositionXYZ(IPositionXYZ val) : base(3)
		{
			Value[0] = val.X;
			Value[1] = val.Y;
			Value[2] = val.Z;
			ValidArray[0] = val.XValid;
			ValidArray[1] = val.YValid;
			ValidArray[2] = val.ZValid;
		}

		public PositionXYZ(ref IPositionXYZ val) : base(3)
		{
			Value[0] = val.X;
			Value[1] = val.Y;
			Value[2] = val.Z;
			ValidArray[0] = val.XValid;
			ValidArray[1] = val.YValid;
			ValidArray[2] = val.ZValid;
		}


		public PositionXYZ(XmlElement e) : base(e)
		{
		}

		virtual public PositionXYZ Clone()
		//!------(Clone)-------------------------------------------------------------!
		//! Clones this instance of PositionXYZ.						               !
		//!--------------------------------------------------------------------------!
		{
			PositionXYZ newObject = new PositionXYZ();
			Clone(newObject);
			return newObject;
		}

		public override void LoadFromXML(XmlElement e)
		{
			base.LoadFromXML(e);
		}

		public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
		{

			XmlElement posXYZ = doc.CreateElement(this.GetType().ToString());
			e.AppendChild(posXYZ);

			XmlElement x = doc.CreateElement("X");
			posXYZ.AppendChild(x);
			SaveToVectorItemXML(0, ref doc, ref x);

			XmlElement y = doc.CreateElement("Y");
			posXYZ.AppendChild(y);
			SaveToVectorItemXML(1, ref doc, ref y);

			XmlElement z = doc.CreateElement("Z");
			posXYZ.AppendChild(z);
			SaveToVectorItemXML(2, ref doc, ref z);

		}

		public virtual void LoadFromXMLUsingShortForm(XmlElement e, string name)
		{
			// name is evaluated as an XPath expression relative to e, and only the first match is
			// read.
			XmlElement posXYZ = e.SelectSingleNode(name) as XmlElement;

			// The size and a new flag array are set before the lookup, so no flag survives from a
			// previous load.
			Resize(3);
			m_ValidArray = new bool[3];

			if (null != posXYZ)
			{
				// Each flag follows its parsed value: X="12.5" gives 12.5 and valid, while a
				// missing Y gives NaN and invalid.
				Value[0] = LoadAttribute(posXYZ, "X");
				m_ValidArray[0] = (double.IsNaN(Value[0])) ? false : true;
				Value[1] = LoadAttribute(posXYZ, "Y");
				m_ValidArray[1] = (double.IsNaN(Value[1])) ? false : true;
				Value[2] = LoadAttribute(posXYZ, "Z");
				m_ValidArray[2] = (double.IsNaN(Value[2])) ? false : true;
			}
			else
			{
				// No matching element means all three components become NaN and invalid.
				Value[0] = double.NaN;
				m_ValidArray[0] = false;
				Value[1] = double.NaN;
				m_ValidArray[1] = false;
				Value[2] = double.NaN;
				m_ValidArray[2] = false;
			}
		}

		public void SaveToXMLUsingShortForm(ref XmlDocument doc, ref XmlElement e, string name)
		{
			// An instance with no valid component writes nothing, and loading that back takes the
			// missing-element branch.
			if (ValidArray[0] || ValidArray[1] || ValidArray[2])
			{

				XmlElement posXYZ = doc.CreateElement(name);
				e.AppendChild(posXYZ);

				if (ValidArray[0])
				{
					SaveAttribute(ref doc, ref posXYZ, "X", Value[0]);
				}
				
				if (ValidArray[1])
				{
					SaveAttribute(ref doc, ref posXYZ, "Y", Value[1]);
				}
				
				if (ValidArray[2])
				{
					SaveAttribute(ref doc, ref posXYZ, "Z", Value[2]);
				}
			}
		}

		[Description("X Position"), Category("PositionXYZ"), DefaultValue(0)]
		virtual public double X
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

		[Description("Y Position"), Category("PositionXYZ"), DefaultValue(0)]
		virtual public double Y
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

		[Description("Z Position"), Category("PositionXYZ"), DefaultValue(0)]
		virtual public double Z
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

		[Description("X Position Valid"), Category("PositionXYZ"), ReadOnly(true), DefaultValue(0)]
		virtual public bool XValid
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

		[Description("Y Position Valid"), Category("PositionXYZ"), ReadOnly(true), DefaultValue(0)]
		virtual public bool YValid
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

		[Description("Z Position Valid"), Category("PositionXYZ"), ReadOnly(true), DefaultValue(0)]
		virtual public bool ZValid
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

	    // loads an attribute (a floating point number) from the specified element/attribute. if
	    // the attribute wasn't present, NaN is returned.
	    private double LoadAttribute(XmlElement e, string sName)
	    {
	        if (null != e.Attributes[sName])
	        {
	            double value;
	            // Parsing uses the invariant culture, so a dot is always the decimal point
	            // regardless of the machine's settings. Unparsable text ends up as NaN, just like
	            // an absent attribute.
	            if (!double.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
	            {
	                value = double.NaN;				    
	            }
	            return value;
	        }
	        return double.NaN;
	    }

	    // saves an attribute (a floating point number) for the specified element.
	    private void SaveAttribute(ref XmlDocument doc, ref XmlElement e, System.String sName, double value)
		{
			XmlAttribute attr = doc.CreateAttribute(sName);
			// "F3" keeps three decimals, so 12.34567 is written as "12.346" and reads back as
			// 12.346, unlike the full-precision "R" format used by PitchRollHeading.
			attr.Value = value.ToString("F3", CultureInfo.InvariantCulture);
			e.Attributes.Append(attr);
		}

	}
}
