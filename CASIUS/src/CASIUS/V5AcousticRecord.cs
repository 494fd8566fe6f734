/*
 * Holds one acoustic fix as read from the log: x and y offsets, depth d, a quality value, pitch,
 * roll and heading angles, and the slant range, on top of the time kept by TimedRecord. The
 * importer builds it from a parsed line, and V5DataSet turns it into a GeneralAcousticRecord. The
 * XML constructor and ExportIt carry it through saved data, using the same eight element names.
 */
using System;
using System.Xml;

namespace CASIUS
{
    public class V5AcousticRecord : TimedRecord
    {
        /// <summary>
        /// x, y and d hold NaN when the importer found no valid raw values, and
        /// V5DataSet.ExtractAcousticData then leaves the record out.
        /// </summary>
        private double m_dx;
        private double m_dy;
        private double m_dd;
        private double m_dQuality;
        private double m_dPitch;
        private double m_dRoll;
        private double m_dHeading;
        private double m_dSlantRange;

        public V5AcousticRecord(DateTime Time, double dx, double dy, double dd, double dQuality, double dPitch, double dRoll, double dHeading, double dSlantRange) : base(Time)
        {
            m_dx = dx;
            m_dy = dy;
            m_dd = dd;
            m_dQuality = dQuality;
            m_dPitch = dPitch;
            m_dRoll = dRoll;
            m_dHeading = dHeading;
            m_dSlantRange = dSlantRange;
        }

        /// <summary>
        /// Reads back what ExportIt writes. The base constructor takes the shared timed fields
        /// first, then each child whose name matches one of the eight tags sets its field. Unknown
        /// tags are ignored, and a missing tag leaves its field at 0. Text that fails to parse also
        /// gives 0, because TryParse writes 0 on failure.
        /// </summary>
        public V5AcousticRecord(XmlElement element, XmlDocument document) : base(element, document)
        {
            foreach (XmlElement ChildElement in element.ChildNodes)
            {
                //Get the name of the child node.
                if (ChildElement.Name.Equals("X"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dx);
                }
                else if (ChildElement.Name.Equals("Y"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dy);
                }
                else if (ChildElement.Name.Equals("Depth"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dd);
                }
                else if (ChildElement.Name.Equals("Quality"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dQuality);
                }
                else if (ChildElement.Name.Equals("Pitch"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dPitch);
                }
                else if (ChildElement.Name.Equals("Roll"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dRoll);
                }
                else if (ChildElement.Name.Equals("Heading"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dHeading);
                }
                else if (ChildElement.Name.Equals("SlantRange"))
                {
                    double.TryParse(ChildElement.InnerText, out m_dSlantRange);
                }
            }

        }

        /// <summary>
        /// Wraps the values in an AcousticRecord element, which is the name V5DataSet's XML
        /// constructor looks for. The base class writes its part into that element before the
        /// fields are added.
        /// </summary>
        public override void ExportIt(XmlElement element, XmlDocument document)
        {
            XmlElement ParentElement = document.CreateElement("AcousticRecord");
            base.ExportIt(ParentElement, document);
            // The round-trip R format keeps every digit, so the XML constructor parses back the
            // same double that was written.
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "X", m_dx.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "Y", m_dy.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "Depth", m_dd.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "Quality", m_dQuality.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "Pitch", m_dPitch.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "Roll", m_dRoll.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "Heading", m_dHeading.ToString("R"));
            Ixmebex.Utilities.GARLATIXUtils.XmlAppendAndCreateElement(document, ParentElement, "SlantRange", m_dSlantRange.ToString("R"));

            // The record is attached only after all its children are in place.
            element.AppendChild(ParentElement);
        }

        /// <summary>
        /// The accessors do no checking, so any double, including NaN, is stored as given.
        /// </summary>
        public double x
        {
            set { m_dx = value; }

            get { return (m_dx); }
        }
        public double y
        {
            set { m_dy = value; }

            get { return (m_dy); }
        }
        public double d
        {
            set { m_dd = value; }

            get { return (m_dd); }
        }
        public double Quality
        {
            set { m_dQuality = value; }

            get { return (m_dQuality); }
        }
        public double Pitch
        {
            set { m_dPitch = value; }

            get { return (m_dPitch); }
        }
        public double Roll
        {
            set { m_dRoll = value; }

            get { return (m_dRoll); }
        }
        public double Heading
        {
            set { m_dHeading = value; }

            get { return (m_dHeading); }
        }
        public double SlantRange
        {
            set { m_dSlantRange = value; }

            get { return (m_dSlantRange); }
        }
    }
}
