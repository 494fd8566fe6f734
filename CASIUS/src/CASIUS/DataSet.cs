/*
 * Holds one data series: its names, units, colour, east and north limits, and two record lists,
 * positions and acoustic measurements, each kept in time order by OrderedArrayList as records are
 * added. Derived classes fill the lists through the abstract Extract methods. ExportIt writes a
 * GenericData element with the series name, vessel name, units and a nested FileInfo block. The
 * XmlElement constructor reads that same layout back, so the two must change together.
 * CASIUSFileInfo carries the source's time span, record counts and file name.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using Ixmebex.Utilities;

namespace CASIUS
{
	public abstract class DataSet
	{
		/// <summary>
		/// These three start null and are only stored and returned by the properties below; nothing
		/// in this class reads them or writes them to XML.
		/// </summary>
		protected object				m_VesselTrackSeries;
		protected object				m_Before2DSeries;
		protected object				m_After2DSeries;

		/// <summary>
		/// Created empty; nothing in this class updates them when records are added or cleared.
		/// </summary>
		protected MaxMin				m_pos_E_limits;
		protected MaxMin				m_pos_N_limits;
		
		protected CASIUSFileInfo		m_fileinfo;

		protected string				m_sSeriesName;
		/// <summary>
		/// Colour and the in-use flag are not part of the XML layout, so a reloaded series gets
		/// black and false.
		/// </summary>
		protected Color					m_SeriesColour;
		protected bool					m_bDataInUse;

		/// <summary>
		/// Records added through the Add methods below go into their time-ordered place, which
		/// keeps both lists sorted.
		/// </summary>
		protected OrderedArrayList		m_PositionData;
		protected OrderedArrayList		m_AcousticData;

		protected string				m_sVesselName;
		protected string				m_sUnits;

		public DataSet()
		{
			m_PositionData				= new OrderedArrayList();
			m_AcousticData				= new OrderedArrayList();

			m_pos_E_limits				= new MaxMin();
			m_pos_N_limits				= new MaxMin();
			
			m_VesselTrackSeries			= null;
			m_Before2DSeries			= null;
			m_After2DSeries				= null;
			m_bDataInUse				= false;
			m_fileinfo					= new CASIUSFileInfo();
			m_sSeriesName				= "";
			m_sVesselName				= "";
			m_sUnits					= "";
			m_SeriesColour				= Color.FromArgb(0,0,0);


		}

		/// <summary>
		/// Rebuilds the series details from a parent element holding the GenericData child that
		/// ExportIt wrote. Records are not in that layout, so both lists start empty. A missing
		/// SeriesName, VesselName, Units or FileInfo child leaves its field null, not the empty
		/// defaults of the other constructor.
		/// </summary>
		public DataSet(XmlElement element, XmlDocument document)
		{
			m_PositionData				= new OrderedArrayList();
			m_AcousticData				= new OrderedArrayList();

			m_pos_E_limits				= new MaxMin();
			m_pos_N_limits				= new MaxMin();
			
			m_VesselTrackSeries			= null;
			m_Before2DSeries			= null;
			m_After2DSeries				= null;
			m_bDataInUse				= false;
			m_SeriesColour				= Color.FromArgb(0,0,0);

			foreach(XmlElement ChildElement in element.ChildNodes)
			{
				if(ChildElement.Name.Equals("GenericData"))
				{
					foreach(XmlElement SubChildElement in ChildElement.ChildNodes)
					{
						if(SubChildElement.Name.Equals("SeriesName"))
						{
							m_sSeriesName		= SubChildElement.InnerText;
						}

						if(SubChildElement.Name.Equals("VesselName"))
						{
							m_sVesselName		= SubChildElement.InnerText;
						}
						
						if(SubChildElement.Name.Equals("Units"))
						{
							m_sUnits			= SubChildElement.InnerText;
						}
						else if(SubChildElement.Name.Equals("FileInfo"))
						{
							m_fileinfo			= new CASIUSFileInfo(SubChildElement, document);
						}
					}
				}                
			}
		}


		public string							VesselName
		{
			get { return m_sVesselName; }
			set { m_sVesselName = value; }
		}

		public string							Units
		{
			get { return m_sUnits; }
			set { m_sUnits = value; }
		}
		
		public object							VesselTrackSeries
		{
			get { return m_VesselTrackSeries; }
			set { m_VesselTrackSeries = value; }
		}

		public object							Before2DSeries
		{
			get { return m_Before2DSeries; }
			set { m_Before2DSeries = value; }
		}
	
		public object							After2DSeries
		{
			get { return m_After2DSeries; }
			set { m_After2DSeries = value; }
		}

		public MaxMin							pos_E_limits
		{
			get { return m_pos_E_limits; }
			set { m_pos_E_limits = value; }
		}

		public MaxMin							pos_N_limits
		{
			get { return m_pos_N_limits; }
			set { m_pos_N_limits = value; }
		}
		
		public CASIUSFileInfo					fileinfo
		{
			get { return m_fileinfo; }
			set { m_fileinfo = value; }
		}

		public string							SeriesName
		{
			get { return m_sSeriesName; }
			set { m_sSeriesName = value; }
		}

		public Color							SeriesColour
		{
			get { return m_SeriesColour; }
			set { m_SeriesColour = value; }
		}

		public bool								DataInUse
		{
			get { return m_bDataInUse; }
			set { m_bDataInUse = value; }
		}

		/// <summary>
		/// Clearing leaves the limits and the file info counts unchanged.
		/// </summary>
		public void ClearPositionData()
		{
			m_PositionData.Clear();
		}

		/// <summary>
		/// Goes in after any record with the same time, so records may arrive in any order.
		/// </summary>
		public void AddGeneralPositionRecord(GeneralPositionRecord pr)
		{
			m_PositionData.Insert(pr);
		}

		/// <summary>
		/// Returns the live list, not a copy, so items added through it skip the sorted insert.
		/// </summary>
		public OrderedArrayList GetPositionData()
		{
			return m_PositionData;
		}

		public void ClearAcousticData()
		{
			m_AcousticData.Clear();
		}

		public void AddGeneralAcousticRecord(GeneralAcousticRecord ar)
		{
			m_AcousticData.Insert(ar);
		}

		public OrderedArrayList GetAcousticData()
		{
			return m_AcousticData;
		}



		public abstract void ExtractPositionData(Settings settings);

		public abstract void ExtractAcousticData(Settings settings);



		/// <summary>
		/// Appends one GenericData child to element. The record lists, colour, in-use flag and
		/// limits are not written. Derived overrides must keep this child, because the XML
		/// constructor reads only it.
		/// </summary>
		public virtual void ExportIt(XmlElement element, XmlDocument document)
		{
			XmlElement	DataElement = document.CreateElement("GenericData");

			GARLATIXUtils.XmlAppendAndCreateElement(document, DataElement, "SeriesName",		m_sSeriesName);
			GARLATIXUtils.XmlAppendAndCreateElement(document, DataElement, "VesselName",		m_sVesselName);
			GARLATIXUtils.XmlAppendAndCreateElement(document, DataElement, "Units",			m_sUnits);

			// The FileInfo fields sit directly inside this element, which is where the
			// CASIUSFileInfo XML constructor looks for them.
			XmlElement			FileInfoElement	= document.CreateElement("FileInfo");
			m_fileinfo.ExportIt(FileInfoElement, document);
			DataElement.AppendChild(FileInfoElement);
			
			element.AppendChild(DataElement);
		}
	}

	public class CASIUSFileInfo
	{
		private DateTime	m_StartTime;
		private DateTime	m_EndTime;
		private int			m_nAcousticCount;
		private int			m_nPositionCount;
		private string		m_sFileName;

		public CASIUSFileInfo()
		{
			// The start begins at the latest possible time and the end at the earliest, an
			// inverted range, so any real time falls before the start and after the end until both
			// are set.
			m_StartTime			= DateTime.MaxValue;
			m_EndTime			= DateTime.MinValue;
			m_nAcousticCount	= 0;
			m_nPositionCount	= 0;
			m_sFileName			= "";
		}

		/// <summary>
		/// A missing child leaves its field at the type default: times at DateTime.MinValue, counts
		/// at 0 and the file name null.
		/// </summary>
		public CASIUSFileInfo(XmlElement element, XmlDocument document)
		{
			foreach(XmlElement ChildElement in element.ChildNodes)
			{
				if(ChildElement.Name.Equals("StartTime"))
				{
					// The "o" format keeps the ticks and the DateTimeKind written by
					// ToString("o"), so a start never set from MaxValue reads back unchanged. A
					// failed parse sets the time to DateTime.MinValue.
					DateTime.TryParseExact(ChildElement.InnerText,"o",null,
					System.Globalization.DateTimeStyles.AllowLeadingWhite |
					System.Globalization.DateTimeStyles.AllowTrailingWhite |
					System.Globalization.DateTimeStyles.AllowInnerWhite |
					System.Globalization.DateTimeStyles.NoCurrentDateDefault |
					System.Globalization.DateTimeStyles.RoundtripKind,
					out m_StartTime);
				}
				else if(ChildElement.Name.Equals("EndTime"))
				{
					DateTime.TryParseExact(ChildElement.InnerText,"o",null,
					System.Globalization.DateTimeStyles.AllowLeadingWhite |
					System.Globalization.DateTimeStyles.AllowTrailingWhite |
					System.Globalization.DateTimeStyles.AllowInnerWhite |
					System.Globalization.DateTimeStyles.NoCurrentDateDefault |
					System.Globalization.DateTimeStyles.RoundtripKind, out m_EndTime);
				}
				else if(ChildElement.Name.Equals("NoAcoustic"))
				{
					Int32.TryParse(ChildElement.InnerText, out m_nAcousticCount);
				}
				else if(ChildElement.Name.Equals("NoPosition"))
				{
					Int32.TryParse(ChildElement.InnerText, out m_nPositionCount);
				}
				else if(ChildElement.Name.Equals("FileName"))
				{
					m_sFileName	= ChildElement.InnerText;
				}
			}
		}

		public void ExportIt(XmlElement element, XmlDocument document)
		{
			GARLATIXUtils.XmlAppendAndCreateElement(document, element, "StartTime",		m_StartTime.ToString("o"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, element, "EndTime",		m_EndTime.ToString("o"));
			GARLATIXUtils.XmlAppendAndCreateElement(document, element, "NoAcoustic",		m_nAcousticCount.ToString());
			GARLATIXUtils.XmlAppendAndCreateElement(document, element, "NoPosition",		m_nPositionCount.ToString());
			GARLATIXUtils.XmlAppendAndCreateElement(document, element, "FileName",		m_sFileName);
		}

		public string FileName
		{
			get { return m_sFileName; }
			set { m_sFileName = value; }
		}

		public DateTime StartTime
		{
			get { return m_StartTime; }
			set { m_StartTime = value; }
		}

		public DateTime EndTime
		{
			get { return m_EndTime; }
			set { m_EndTime = value; }
		}

		public int AcousticCount
		{
			get { return m_nAcousticCount; }
			set { m_nAcousticCount = value; }
		}

		public int PositionCount
		{
			get { return m_nPositionCount; }
			set { m_nPositionCount = value; }
		}
	}

	


	/// <summary>
	/// One time-stamped acoustic measurement, ordered in the acoustic list by TimedRecord.CompareTo
	/// on its time alone. It has no XML constructor or ExportIt override, so the inherited ExportIt
	/// writes only its time.
	/// </summary>
	public class GeneralAcousticRecord : TimedRecord
	{
		private double m_dSlantRange;
		private double m_dX;
		private double m_dY;
		private double m_dZ;
		private double m_dPitch;
		private double m_dRoll;
		private double m_dHeading;
		private double m_dQuality;
		
		public GeneralAcousticRecord(DateTime Time, double dSlantRange, double dX, double dY, 
			double dZ, double dPitch, double dRoll, double dHeading, double dQuality) : base(Time)
		{
			m_dSlantRange	= dSlantRange;
			m_dX			= dX;
			m_dY			= dY;
			m_dZ			= dZ;
			m_dPitch		= dPitch;
			m_dRoll			= dRoll;
			m_dHeading		= dHeading;
			m_dQuality		= dQuality;
		}

		public double SlantRange
		{
			get { return m_dSlantRange; }
			set { m_dSlantRange = value; }
		}

		public double X
		{
			get { return m_dX; }
			set { m_dX = value; }
		}

		public double Y
		{
			get { return m_dY; }
			set { m_dY = value; }
		}

		public double Z
		{
			get { return m_dZ; }
			set { m_dZ = value; }
		}
	
		public double Pitch
		{
			get { return m_dPitch; }
			set { m_dPitch = value; }
		}

		public double Roll
		{
			get { return m_dRoll; }
			set { m_dRoll = value; }
		}
	
		public double Heading
		{
			get { return m_dHeading; }
			set { m_dHeading = value; }
		}

		public double Quality
		{
			get { return m_dQuality; }
			set { m_dQuality = value; }
		}
	}
}
