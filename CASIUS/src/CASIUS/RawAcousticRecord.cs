/*
 * Holds one timed acoustic reading (L, M, QbSum, platform pitch, roll and heading, travel time and
 * three node indices) and moves it to and from XML. The XML constructor lets the base read its
 * part of the element and then picks the fields out of child elements by name. ExportIt writes
 * those same names under a new AcousticRecord element, so an exported record reads back into an
 * equal one. RawDataSet keeps these records unchanged and turns them into range and direction
 * records only when ExtractAcousticData runs with the current settings.
 */
using System;
using System.Xml;
using Ixmebex.Utilities;
	
namespace CASIUS
{
	/// <summary>
	/// A compact acoustic record. Note that this is exactly the same as the V6AcousticRecord, which
	/// contains the same information as V6CSV format....
	/// </summary>
	public class RawAcousticRecord : TimedRecord
	{
		private double	m_dL;
		private double	m_dM;
		private double	m_dQbsum;
		private double	m_dPitch;
		private double	m_dRoll;
		private double	m_dHeading;
		private double	m_dTravelTime;
		/// <summary>
		/// RawDataSet.ExtractAcousticData treats int.MinValue here as having no node1: the record
		/// then passes the transceiver check, and its range is divided by 1000 instead of 2000.
		/// </summary>
		private int	m_nNode1;
		private int	m_nNode2;
		private int	m_nNode3;
	
		/// <summary>
		/// Stores the arguments as given, in the order L, M, QbSum, pitch, roll, heading, travel
		/// time, then the three nodes, so callers must supply them in exactly that order; nothing
		/// is validated.
		/// </summary>
		public RawAcousticRecord(System.DateTime Time, double dL, double dM, double dQbsum, 
				      double dPitch, double dRoll, double dHeading, double dTravelTime,
				      int dnode1, int dnode2, int dnode3) : base(Time)
		{
			m_dL = dL;
			m_dM = dM;
			m_dQbsum = dQbsum;
			m_dPitch = dPitch;
			m_dRoll = dRoll;
			m_dHeading = dHeading;
			m_dTravelTime = dTravelTime;
			m_nNode1 = dnode1;
			m_nNode2 = dnode2;
			m_nNode3 = dnode3;
		}
		/// <summary>
		/// Child elements may come in any order. A missing element leaves its field at zero, and
		/// text that does not parse also gives zero, because TryParse writes zero on failure; names
		/// that match nothing are ignored.
		/// </summary>
		public RawAcousticRecord(XmlElement element, XmlDocument document) : base(element, document)
		{
			foreach(XmlElement childcode in element.ChildNodes) 
			{ 
				if(childcode.Name.Equals("L"))
				{
					double.TryParse(childcode.InnerText, out m_dL);
				}
				else if(childcode.Name.Equals("M"))
				{
					double.TryParse(childcode.InnerText, out m_dM);
				}
				else if(childcode.Name.Equals("QbSum"))
				{
					double.TryParse(childcode.InnerText, out m_dQbsum);
				}
				else if(childcode.Name.Equals("Pitch"))
				{
					double.TryParse(childcode.InnerText, out m_dPitch);
				}
				else if(childcode.Name.Equals("Roll"))
				{
					double.TryParse(childcode.InnerText, out m_dRoll);
				}
				else if(childcode.Name.Equals("Heading"))
				{
					double.TryParse(childcode.InnerText, out m_dHeading);
				}
				else if(childcode.Name.Equals("TravelTime"))
				{
					double.TryParse(childcode.InnerText, out m_dTravelTime);
				}
				else if(childcode.Name.Equals("Node1"))
				{
					int.TryParse(childcode.InnerText, out m_nNode1);
				}
				else if(childcode.Name.Equals("Node2"))
				{
					int.TryParse(childcode.InnerText, out m_nNode2);
				}
				else if(childcode.Name.Equals("Node3"))
				{
					int.TryParse(childcode.InnerText, out m_nNode3);
				}
			}
		}

		#region Overriden functions

		/// <summary>
		/// Used to export the instance. 
		/// </summary>
		/// <param name="element">The XML element to store the instance.</param>
		/// <param name="document">The document to which the XML element belongs.</param> 
		public override void ExportIt(XmlElement element, XmlDocument document)
		{
			// Doubles use the round-trip "R" format, so reading them back gives the identical
			// value, NaN included, as long as the same culture is used for writing and reading.
			XmlElement child = document.CreateElement("AcousticRecord");
			base.ExportIt(child, document);
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "L", m_dL.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "M", m_dM.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "QbSum", m_dQbsum.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "Pitch", m_dPitch.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "Roll", m_dRoll.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "Heading", m_dHeading.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "TravelTime", m_dTravelTime.ToString("R"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "Node1", m_nNode1.ToString());
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "Node2", m_nNode2.ToString());
			GARLATIXUtils.XmlAppendAndCreateElement(document, child, "Node3", m_nNode3.ToString());
			element.AppendChild(child);
		}
		#endregion

		#region Properties
		public double L
		{
			get {return m_dL;}
			set {m_dL = value;}
		}
		public double M
		{
			get {return m_dM;}
			set {m_dM = value;}
		}
		public double QbSum
		{
			get {return m_dQbsum;}
			set {m_dQbsum = value;}
		}
		/// <summary>The surface platform pitch</summary> 
		public double Pitch
		{
			get {return m_dPitch;}
			set {m_dPitch = value;}
		}
		/// <summary>The surface platform roll</summary> 
		public double Roll
		{
			get {return m_dRoll;}
			set {m_dRoll = value;}
		}
		/// <summary>The surface platform heading</summary> 
		public double Heading
		{
			get {return m_dHeading;}
			set {m_dHeading = value;}
		}
		public double TravelTime
		{
			get {return m_dTravelTime;}
			set {m_dTravelTime = value;}
		}
		public int node1
		{
			get {return m_nNode1;}
			set {m_nNode1 = value;}
		}
		/// <summary>Beacon index.</summary>
		public int node2
		{
			get {return m_nNode2;}
			set {m_nNode2 = value;}
		}
		/// <summary>Surface platform responder index.</summary>
		public int node3
		{
			get {return m_nNode3;}
			set {m_nNode3 = value;}
		}
		#endregion;

	}
}
