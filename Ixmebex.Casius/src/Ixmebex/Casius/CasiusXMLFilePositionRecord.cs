/*
 * Represents one time-stamped position fix and writes it as a PositionRecord element with Time, E
 * and N children. The data set calls CreatePositionRecord once for each entry in its position
 * list. Easting and northing are passed through DisplayUnits.ConvertInternalToDisplayValue for
 * UnitType.eDistance before formatting, so the written numbers are whatever that conversion
 * returns for the stored values.
 */
using System;
using System.Xml;

using System.Xml.Serialization;
using System.Windows.Forms;

using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.Casius
{
    [Serializable()]
    public class CasiusXMLFilePositionRecord
    {
        private double m_dEastingMetres = 0;
        private double m_dNorthingMetres = 0;
        private CommonTime m_PTPTime = CommonTime.MinValue;

        public CasiusXMLFilePositionRecord()
        {
        }

        public CasiusXMLFilePositionRecord(CommonTime time, double E, double N)
        {
            PTPTime = time;
            EastingMetres = E;
            NorthingMetres = N;
        }

        public XmlElement CreatePositionRecord(XmlDocument doc)
        {
            XmlElement rec = null;

            try
            {
                rec = doc.CreateElement("PositionRecord");

                XmlElement timeE = doc.CreateElement("Time");
                timeE.InnerText = PTPTime.ToString("o");
                rec.AppendChild(timeE);

                XmlElement eE = doc.CreateElement("E");
                // Only E and N go through this distance conversion, while acoustic values are
                // written as stored. The result is then formatted with the current culture, like
                // every other double in the export.
                eE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.eDistance, EastingMetres).ToString();
                rec.AppendChild(eE);

                XmlElement nE = doc.CreateElement("N");
                nE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.eDistance, NorthingMetres).ToString();
                rec.AppendChild(nE);
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the element is returned with the children added so
                // far, or null.
                WindowsEvent.Log(ex);
            }
            return rec;
        }

        public CommonTime PTPTime
        {
            get { return m_PTPTime; }
            set { m_PTPTime = value; }
        }

        public double EastingMetres
        {
            get { return m_dEastingMetres; }
            set { m_dEastingMetres = value; }
        }

        public double NorthingMetres
        {
            get { return m_dNorthingMetres; }
            set { m_dNorthingMetres = value; }
        }
    }//CasiusXMLFilePositionRecord
}
