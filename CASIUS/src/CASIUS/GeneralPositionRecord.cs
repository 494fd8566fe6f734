/*
 * A time-stamped vessel position in easting and northing metres. It writes itself as a
 * PositionRecord element with Time, E and N children and is rebuilt from such an element, while
 * TimedRecord handles the time.
 */
using System;
using System.Xml;

namespace CASIUS
{
	public class GeneralPositionRecord : TimedRecord
	{
		private double m_dE;					// easting in metres
		private double m_dN;					// northing in metres

		public GeneralPositionRecord(DateTime Time, double dE, double dN) : 
			base(Time)
		{
			m_dE		= dE;
			m_dN		= dN;
		}

		public GeneralPositionRecord(XmlElement element, XmlDocument document) : base(element, document)
		{
			foreach(XmlElement ChildElement in element.ChildNodes)
			{
				if(ChildElement.Name.Equals("E"))
				{
					// A missing or unparsable E or N stays 0.
					Double.TryParse(ChildElement.InnerText, out m_dE);
				}
				else if(ChildElement.Name.Equals("N"))
				{
					Double.TryParse(ChildElement.InnerText, out m_dN);
				}
			}
		}

		public override void ExportIt(XmlElement element, XmlDocument document)
		{
			XmlElement	PosRecElement	= document.CreateElement("PositionRecord");

			base.ExportIt(PosRecElement, document);
	
			// "R" writes enough digits for the double to parse back exactly; writing and parsing
			// both use the current culture.
			Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, PosRecElement, "E", m_dE.ToString("R"));
			Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, PosRecElement, "N", m_dN.ToString("R"));

			element.AppendChild(PosRecElement);
		}

		public double E
		{
			get { return m_dE; }
			set { m_dE = value; }
		}

		public double N
		{
			get { return m_dN; }
			set { m_dN = value; }
		}
	}	
}
