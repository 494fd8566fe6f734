/*
 * Represents one time-stamped acoustic measurement and writes it as an AcousticRecord element with
 * eleven children: Time, L, M, QbSum, Pitch, Roll, Heading, TravelTime and three node numbers.
 * Values are written exactly as stored, with no unit conversion, whereas the position record
 * converts its easting and northing. The data set calls CreateAcousticRecord once for each entry
 * in its acoustic list, in list order.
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
    public class CasiusXMLFileAcousticRecord
    {
        /// <summary>
        /// Every numeric field starts at zero and the time at CommonTime.MinValue, so a record from
        /// the parameterless constructor writes zeros.
        /// </summary>
        private double m_dL = 0;
        private double m_dM = 0;
        private double m_dQbSum = 0;
        private double m_dPitchDegrees = 0;
        private double m_dRollDegrees = 0;
        private double m_dHeadingDegrees = 0;
        private double m_dTravelTimeMS = 0;
        private long m_nNode1 = 0;
        private long m_nNode2 = 0;
        private long m_nNode3 = 0;
        private CommonTime m_PTPTime = CommonTime.MinValue;

        public CasiusXMLFileAcousticRecord()
        {
        }

        /// <summary>
        /// The argument order is time, L, M, QbSum, pitch, roll, heading, travel time, then the
        /// three nodes. Most of these are doubles, so swapping two of them still compiles and
        /// silently writes the values under the wrong elements.
        /// </summary>
        public CasiusXMLFileAcousticRecord(CommonTime commonTime, double dL, double dM, double dQbsum,
            double dPitchDegrees, double dRollDegrees, double dHeadingDegrees, double dTraveltimeMS, long node1, long node2, long node3)
        {
            PTPTime = commonTime;
            L = dL;
            M = dM;
            QbSum = dQbsum;
            PitchDegrees = dPitchDegrees;
            RollDegrees = dRollDegrees;
            HeadingDegrees = dHeadingDegrees;
            TravelTimeMS = dTraveltimeMS;
            Node1 = node1;
            Node2 = node2;
            Node3 = node3;
        }


        public XmlElement CreateAcousticRecord(XmlDocument doc)
        {
            XmlElement rec = null;

            try
            {
                rec = doc.CreateElement("AcousticRecord");

                XmlElement timeE = doc.CreateElement("Time");
                // Uses the "o" format string, the same one as the position record's Time element
                // and the FileInfo times.
                timeE.InnerText = PTPTime.ToString("o");
                rec.AppendChild(timeE);

                XmlElement LE = doc.CreateElement("L");
                // double.ToString() with no format uses the current culture, so on a machine whose
                // decimal separator is a comma, 1.5 is written as 1,5. Every double in this record
                // is written the same way.
                LE.InnerText = L.ToString();
                rec.AppendChild(LE);

                XmlElement ME = doc.CreateElement("M");
                ME.InnerText = M.ToString();
                rec.AppendChild(ME);

                XmlElement QbE = doc.CreateElement("QbSum");
                QbE.InnerText = QbSum.ToString();
                rec.AppendChild(QbE);

                XmlElement PE = doc.CreateElement("Pitch");
                // Angles are written as held in the properties, and no range is applied, so a
                // heading of 370 is written as 370.
                PE.InnerText = PitchDegrees.ToString();
                rec.AppendChild(PE);

                XmlElement RE = doc.CreateElement("Roll");
                RE.InnerText = RollDegrees.ToString();
                rec.AppendChild(RE);

                XmlElement HE = doc.CreateElement("Heading");
                HE.InnerText = HeadingDegrees.ToString();
                rec.AppendChild(HE);

                XmlElement TE = doc.CreateElement("TravelTime");
                // The TravelTimeMS value is written with no scaling.
                TE.InnerText = TravelTimeMS.ToString();
                rec.AppendChild(TE);

                XmlElement N1E = doc.CreateElement("Node1");
                // The node values are longs, so they are written as whole numbers with no
                // decimals; a node of 7 is written as 7.
                N1E.InnerText = Node1.ToString();
                rec.AppendChild(N1E);

                XmlElement N2E = doc.CreateElement("Node2");
                N2E.InnerText = Node2.ToString();
                rec.AppendChild(N2E);

                XmlElement N3E = doc.CreateElement("Node3");
                N3E.InnerText = Node3.ToString();
                rec.AppendChild(N3E);
            }
            catch (Exception ex)
            {
                // Any exception is logged here. The element is then returned as far as it was
                // built, or null if creating it failed.
                WindowsEvent.Log(ex);
            }
            return rec;
        }

        public CommonTime PTPTime
        {
            get { return m_PTPTime; }
            set { m_PTPTime = value; }
        }

        public double L
        {
            get { return m_dL; }
            set { m_dL = value; }
        }

        public double M
        {
            get { return m_dM; }
            set { m_dM = value; }
        }

        public double QbSum
        {
            get { return m_dQbSum; }
            set { m_dQbSum = value; }
        }

        public double PitchDegrees
        {
            get { return m_dPitchDegrees; }
            set { m_dPitchDegrees = value; }
        }

        public double RollDegrees
        {
            get { return m_dRollDegrees; }
            set { m_dRollDegrees = value; }
        }

        public double HeadingDegrees
        {
            get { return m_dHeadingDegrees; }
            set { m_dHeadingDegrees = value; }
        }

        public double TravelTimeMS
        {
            get { return m_dTravelTimeMS; }
            set { m_dTravelTimeMS = value; }
        }

        public long Node1
        {
            get { return m_nNode1; }
            set { m_nNode1 = value; }
        }
        
        public long Node2
        {
            get { return m_nNode2; }
            set { m_nNode2 = value; }
        }

        public long Node3
        {
            get { return m_nNode3; }
            set { m_nNode3 = value; }
        }
    }//CasiusXMLFileAcousticRecord
}
