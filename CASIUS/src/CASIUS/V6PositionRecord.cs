/*
 * Position record that passes all construction, including from XML, to GeneralPositionRecord and
 * adds nothing of its own.
 */
using System;
using System.Xml;

namespace CASIUS
{
	/// <summary>
	/// Summary description for V6PositionRecord.
	/// </summary>
	public class V6PositionRecord : GeneralPositionRecord
	{
		public V6PositionRecord(DateTime Time, double dE, double dN) : base(Time, dE, dN)
		{}
		
		#region Constructors from serialized data
		public V6PositionRecord(XmlElement element, XmlDocument document) : base(element, document)
		{}
		#endregion
	}
}
