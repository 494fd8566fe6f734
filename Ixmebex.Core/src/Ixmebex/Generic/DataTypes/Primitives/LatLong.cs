/*
 * Holds a geographic position in the inherited value and validity arrays, with longitude at index
 * 0, latitude at 1 and altitude at 2. The three-value constructor takes latitude first but stores
 * it at index 1. The array constructor and the XML output follow storage order. SaveToXML writes
 * Long, Lat and Alt children under an element named after the runtime type.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Xml;

    [System.Serializable]
	public class LatLong : ValidDoubleVector
	{
		public LatLong() : base(3)
		{
			MakeAllInValid();
		}

		public LatLong(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public LatLong(double dLat, double dLong, double dAlt) : base(3)
		{
			// Parameters arrive as latitude, longitude, altitude but are stored longitude first:
			// LatLong(51.5, -0.1, 10) gives Value[0] = -0.1, Value[1] = 51.5 and Value[2] = 10.
			Value[0] = dLong;
			Value[1] = dLat;
			Value[2] = dAlt;
		}

		/// <summary>
		/// The array is taken in storage order, longitude then latitude then altitude. Any length
		/// other than 3 throws after base(vals) has run.
		/// </summary>
		public LatLong(double[] vals) : base(vals)
		{
			if (3 != vals.Length)
			{
				throw new System.IndexOutOfRangeException("Error constructing LatLong() with an array length != 3");
			}
		}

		public LatLong(LatLong val) : base(val)
		{
		}

		public LatLong(ref LatLong val) : base(val)
		{
		}

		public LatLong(XmlElement e) : base(e)
		{
		}

		virtual public LatLong Clone()
		//!------(Clone)-------------------------------------------------------------!
		//! Clones this instance of LatLong.					                       !
		//!--------------------------------------------------------------------------!
		{
			LatLong newObject = new LatLong();
			Clone(newObject);
			return newObject;
		}

		public override void LoadFromXML(XmlElement e)
		{
			base.LoadFromXML(e);
		}

		public override void SaveToXML(ref XmlDocument doc, ref XmlElement e)
		{

			XmlElement latLong = doc.CreateElement(this.GetType().ToString());
			e.AppendChild(latLong);

			// Long is written before Lat to match index order, not the constructor's parameter
			// order.
			XmlElement longitude = doc.CreateElement("Long");
			latLong.AppendChild(longitude);
			SaveToVectorItemXML(0, ref doc, ref longitude);

			XmlElement latitude = doc.CreateElement("Lat");
			latLong.AppendChild(latitude);
			SaveToVectorItemXML(1, ref doc, ref latitude);

			XmlElement altitude = doc.CreateElement("Alt");
			latLong.AppendChild(altitude);
			SaveToVectorItemXML(2, ref doc, ref altitude);

		}

		[Description("Longitude"), Category("LatLong"), DefaultValue(0)]
		public double Longitude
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

		[Description("Latitude"), Category("LatLong"), DefaultValue(0)]
		public double Latitude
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

		[Description("Altitude"), Category("LatLong"), DefaultValue(0)]
		public double Altitude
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
		/// These validity flags are ReadOnly only for property grid editing; code can still assign
		/// them.
		/// </summary>
		[Description("Longitude Valid"), Category("LatLong"), ReadOnly(true), DefaultValue(0)]
		public bool LongitudeValid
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
		[Description("Latitude Valid"), Category("LatLong"), ReadOnly(true), DefaultValue(0)]
		public bool LatitudeValid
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

		[Description("Altitude Valid"), Category("LatLong"), ReadOnly(true), DefaultValue(0)]
		public bool AltitudeValid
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
