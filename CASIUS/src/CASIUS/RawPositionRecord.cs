using System;
using System.Xml;

namespace CASIUS
{
	/// <summary>
	/// A class to hold position records inside the Raw formatted Datasets. Bundles of the
	/// classes in each RawDataSet will ideally represent continuous platform motion and
	/// acoustic measurement.
	/// </summary>
	public class RawPositionRecord : GeneralPositionRecord 
	{
		/// <summary>A constructor.</summary>
		/// <param name="Time">The time of the measurement.</param>
		/// <param name="dE">The easting.</param>
		/// <param name="dN">The northing.</param>
		public RawPositionRecord(System.DateTime Time, double dE, double dN) : base(Time, dE, dN) 
		{
		}
		/// <summary>Construct a position record from its XML element.</summary>
		/// <param name="element">The XML element containing the record data.</param>
		/// <param name="document">The document to place the record into.</param>
		public RawPositionRecord(XmlElement element, XmlDocument document) : base(element, document)
		{

		}
	}
}
