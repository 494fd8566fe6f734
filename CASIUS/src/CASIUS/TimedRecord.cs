/*
 * Base for time-stamped records, with the time as the only sort key. The time is written as a Time
 * child in round-trip "o" format, and the XML constructor reads it back. A missing or unparsable
 * child leaves the time at DateTime.MinValue.
 */
using System;
using System.Xml;

namespace CASIUS
{
	public class TimedRecord : IComparable
	{
		protected DateTime m_Time;

		public TimedRecord(DateTime Time)
		{
			m_Time = Time;
		}

		public TimedRecord(XmlElement element, XmlDocument document)
		{
			foreach(XmlElement ChildElement in element.ChildNodes)
			{
				if(ChildElement.Name.Equals("Time"))
				{
					DateTime.TryParseExact(ChildElement.InnerText,"o",null,
						System.Globalization.DateTimeStyles.AllowLeadingWhite |
						System.Globalization.DateTimeStyles.AllowTrailingWhite |
						System.Globalization.DateTimeStyles.AllowInnerWhite |
						System.Globalization.DateTimeStyles.NoCurrentDateDefault |
						System.Globalization.DateTimeStyles.RoundtripKind,
						out m_Time);
				}
			}
		}
		
		public virtual void ExportIt(XmlElement element, XmlDocument document)
		{
			Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, element, "Time",	m_Time.ToString("o"));
		}

		public DateTime Time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		/// <summary>
		/// Returns -1, 0 or 1 by time alone. The argument must be a TimedRecord, because the
		/// as-cast otherwise gives null.
		/// </summary>
		public virtual int CompareTo(Object p1)
		{
			int result = 0;

			TimedRecord otherrec = p1 as TimedRecord;

			if(m_Time < otherrec.Time)
			{
				result = -1;
			} 
			else if(m_Time > otherrec.Time)
			{
				result = 1;
			}

			return result;
		}
	}
}
