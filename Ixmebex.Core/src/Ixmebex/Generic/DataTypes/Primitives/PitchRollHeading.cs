/*
 * Holds vessel attitude as pitch, roll and heading at indexes 0, 1 and 2 of the inherited value
 * and validity arrays, and implements IPitchRollHeading so another implementation can be copied in
 * with its flags. Besides the long form from SaveToXML, it has a short XML form: one element with
 * Pitch, Roll and Heading attributes, written only for valid components. Reading that form back
 * turns a missing or unparsable attribute into NaN and an invalid flag. The private LoadAttribute
 * and SaveAttribute helpers do the invariant-culture number conversion.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Xml;

    [System.Serializable]
	public class PitchRollHeading : ValidDoubleVector, IPitchRollHeading 
	{
		public PitchRollHeading() : base(3)
		{
			MakeAllInValid();
		}

		public PitchRollHeading(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public PitchRollHeading(double dPitch, double dRoll, double dHeading) : base(3)
		{
			Value[0] = dPitch;
			Value[1] = dRoll;
			Value[2] = dHeading;
		}

		public PitchRollHeading(double[] vals) : base(vals)
		{
			if (3 != vals.Length)
			{
				throw new System.IndexOutOfRangeException("Error constructing PitchRollHeading() with an array length != 3");
			}
		}

		/// <summary>
		/// Copies each value together with its validity flag, so a source with an invalid heading
		/// yields a copy with an invalid heading.
		/// </summary>
		public PitchRollHeading(IPitchRollHeading val) : base(3)
		{
			Value[0] = val.Pitch;
			Value[1] = val.Roll;
			Value[2] = val.Heading;
			ValidArray[0] = val.PitchValid;
			ValidArray[1] = val.RollValid;
			ValidArray[2] = val.HeadingValid;
			
		}

		public PitchRollHeading(ref IPitchRollHeading val) : base(3)
		{
			Value[0] = val.Pitch;
			Value[1] = val.Roll;
			Value[2] = val.Heading;
			ValidArray[0] = val.PitchValid;
			ValidArray[1] = val.RollValid;
			ValidArray[2] = val.HeadingValid;
		}

		public PitchRollHeading(XmlElement e) : base(e)
		{
		}

		virtual public PitchRollHeading Clone()
		//!------(Clone)-------------------------------------------------------------!
		//! Clones this instance of PitchRollHeading.					               !
		//!--------------------------------------------------------------------------!
		{
			PitchRollHeading newObject = new PitchRollHeading();
			Clone(newObject);
			return newObject;
		}

		public override void LoadFromXML(XmlElement e)
		{
			base.LoadFromXML(e);
		}

		public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
		{

			XmlElement pitchRollHeading = doc.CreateElement(this.GetType().ToString());
			e.AppendChild(pitchRollHeading);

			XmlElement pitch = doc.CreateElement("Pitch");
			pitchRollHeading.AppendChild(pitch);
			SaveToVectorItemXML(0, ref doc, ref pitch);

			XmlElement roll = doc.CreateElement("Roll");
			pitchRollHeading.AppendChild(roll);
			SaveToVectorItemXML(1, ref doc, ref roll);
						
			XmlElement heading = doc.CreateElement("Heading");
			pitchRollHeading.AppendChild(heading);
			SaveToVectorItemXML(2, ref doc, ref heading);
		}

		public virtual void LoadFromXMLUsingShortForm(XmlElement e, string name)
		{
			XmlElement pitchRollHeading = e.SelectSingleNode(name) as XmlElement;

			// Resize(3) and a new flag array are applied before reading, so no flag carries over
			// from earlier state whether or not the element exists.
			Resize(3);
			m_ValidArray = new bool[3];

			if (null != pitchRollHeading)
			{
				// A component is valid exactly when its attribute parsed to a number. Roll="1.5"
				// gives 1.5 and valid, while a missing or "abc" Pitch gives NaN and invalid.
				Value[0] = LoadAttribute(pitchRollHeading, "Pitch");
				m_ValidArray[0] = (double.IsNaN(Value[0])) ? false : true;
				Value[1] = LoadAttribute(pitchRollHeading, "Roll");
				m_ValidArray[1] = (double.IsNaN(Value[1])) ? false : true;
				Value[2] = LoadAttribute(pitchRollHeading, "Heading");
				m_ValidArray[2] = (double.IsNaN(Value[2])) ? false : true;

			}
			else
			{
				// Without the element, all three components become NaN and invalid, which is also
				// how an all-invalid instance saved in short form reads back.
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
			// When no component is valid nothing is appended at all, so the loader later finds no
			// element and marks everything invalid.
			if (ValidArray[0] || ValidArray[1] || ValidArray[2])
			{

				XmlElement pitchRollHeading = doc.CreateElement(name);
				e.AppendChild(pitchRollHeading);

				// Invalid components are left out as attributes, so after loading they come back
				// as NaN, not as their stored value.
				if (ValidArray[0])
				{
					SaveAttribute(ref doc, ref pitchRollHeading, "Pitch", Value[0]);
				}
				
				if (ValidArray[1])
				{
					SaveAttribute(ref doc, ref pitchRollHeading, "Roll", Value[1]);
				}

				if (ValidArray[2])
				{
					SaveAttribute(ref doc, ref pitchRollHeading, "Heading", Value[2]);
				}
			}
		}

		[Description("Pitch"), Category("PitchRollHeading"), DefaultValue(0)]
		virtual public double Pitch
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

		[Description("Roll"), Category("PitchRollHeading"), DefaultValue(0)]
		virtual public double Roll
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

		[Description("Heading"), Category("PitchRollHeading"), DefaultValue(0)]
		virtual public double Heading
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

		[Description("Pitch Valid"), Category("PitchRollHeading"), ReadOnly(true), DefaultValue(0)]
		virtual public bool PitchValid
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
		[Description("Roll Valid"), Category("PitchRollHeading"), ReadOnly(true), DefaultValue(0)]
		virtual public bool RollValid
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

		[Description("Heading Valid"), Category("PitchRollHeading"), ReadOnly(true), DefaultValue(0)]
		virtual public bool HeadingValid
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
				// With the invariant culture a dot is always the decimal point, whatever the
				// machine's settings. Text that fails to parse becomes NaN, just like a missing
				// attribute.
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
			// "R" keeps enough digits for the text to parse back to the same double, so 12.34567
			// stays 12.34567 rather than being rounded.
			attr.Value = value.ToString("R", CultureInfo.InvariantCulture);
			e.Attributes.Append(attr);
		}

	}
}
