/*
 * Holds one timed attitude sample for the sensor with a given UID, in which any of pitch, roll,
 * heading and attitude type may be missing. double.MinValue and the empty string mark a value as
 * unset, and CreateAHRSRecord leaves unset values out of the XML. LoadAHRSRecords rebuilds records
 * from every AHRSRecord element under a container and sorts them by time through CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Ixmebex.Casius
{
    public class Casius2XMLFileAHRSRecord : IComparable<Casius2XMLFileAHRSRecord>
    {
        Helpers.CommonTime m_Time = Helpers.CommonTime.MinValue;
        long m_nUID = 0;
        /// <summary>
        /// double.MinValue is the unset marker that CreateAHRSRecord tests. The two partial
        /// constructors rely on it for the values they do not take.
        /// </summary>
        double m_dPitch = double.MinValue;
        double m_dRoll = double.MinValue;
        double m_dHeading = double.MinValue;
        string m_sAttitudeType = string.Empty;

        public Casius2XMLFileAHRSRecord()
        {
        }

        public Casius2XMLFileAHRSRecord(Helpers.CommonTime time, long nUID, double dPitch, double dRoll, double dHeading, string sAttitudeType)
        {
            m_Time = time;
            m_nUID = nUID;
            m_dPitch = dPitch;
            m_dRoll = dRoll;
            m_dHeading = dHeading;
            m_sAttitudeType = sAttitudeType;
        }

        /// <summary>
        /// Heading-only sample: pitch, roll and attitude type keep their unset markers. For
        /// example, (t, 7, 123.4) saves only Time, UID and Heading.
        /// </summary>
        public Casius2XMLFileAHRSRecord(Helpers.CommonTime time, long nUID, double dHeading)
        {
            m_Time = time;
            m_nUID = nUID;
            m_dHeading = dHeading;
        }

        /// <summary>
        /// Pitch and roll sample: heading stays at double.MinValue and is not written.
        /// </summary>
        public Casius2XMLFileAHRSRecord(Helpers.CommonTime time, long nUID, double dPitch, double dRoll, string sAttitudeType)
        {
            m_Time = time;
            m_nUID = nUID;
            m_dPitch = dPitch;
            m_dRoll = dRoll;
            m_sAttitudeType = sAttitudeType;
        }

        public Helpers.CommonTime Time
        {
            get { return m_Time; }
        }

        public long UID
        {
            get { return m_nUID; }
        }

        public double Pitch
        {
            get { return m_dPitch; }
        }

        public double Roll
        {
            get { return m_dRoll; }
        }

        public double Heading
        {
            get { return m_dHeading; }
        }

        public string AttitudeType
        {
            get { return m_sAttitudeType; }
        }

        public XmlElement CreateAHRSRecord(XmlDocument doc)
        {
            XmlElement element = null;
            try
            {

                // Time and UID are always written. The other four children are written only when
                // they differ from their unset markers.
                element = doc.CreateElement("AHRSRecord");

                m_Time.SaveElement(ref doc, ref element, "Time");

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "UID", m_nUID);

                // Only the exact value double.MinValue leaves this element out. NaN compares
                // unequal to it, so a NaN pitch is written.
                if (m_dPitch != double.MinValue)
                {
                    Helpers.XMLHelper.SaveElement(ref doc, ref element, "Pitch", m_dPitch);
                }

                if (m_dRoll != double.MinValue)
                {
                    Helpers.XMLHelper.SaveElement(ref doc, ref element, "Roll", m_dRoll);
                }

                if (m_dHeading != double.MinValue)
                {
                    Helpers.XMLHelper.SaveElement(ref doc, ref element, "Heading", m_dHeading);
                }

                // An attitude type equal to string.Empty counts as none and gets no element.
                if (m_sAttitudeType != string.Empty)
                {
                    Helpers.XMLHelper.SaveElement(ref doc, ref element, "AttitudeType", m_sAttitudeType);
                }
            }
            catch (Exception exception)
            {
                Helpers.WindowsEvent.Log(exception);
            }

            return element;
        }

        /// <summary>
        /// Collects AHRSRecord elements at any depth under element and always returns a list, which
        /// is empty for a null or empty container.
        /// </summary>
        public static List<Casius2XMLFileAHRSRecord> LoadAHRSRecords(XmlElement element)
        {
            List<Casius2XMLFileAHRSRecord> ahrsRecords = new List<Casius2XMLFileAHRSRecord>();

            bool found = false;

            if (element != null)
            {
                foreach (object item in element.GetElementsByTagName("AHRSRecord"))
                {
                    XmlElement child = item as XmlElement;

                    if (child != null)
                    {
                        Casius2XMLFileAHRSRecord ahrs = new Casius2XMLFileAHRSRecord();

                        ahrs.m_Time = Helpers.CommonTime.LoadElement(child, "Time", Helpers.CommonTime.MinValue);

                        ahrs.m_nUID = Helpers.XMLHelper.LoadElement(child, "UID", -1L, true);
                        
                        // A missing angle falls back to NaN, not to the double.MinValue marker the
                        // constructors use.
                        ahrs.m_dPitch = Helpers.XMLHelper.LoadElement(child, "Pitch", double.NaN, false);

                        ahrs.m_dRoll = Helpers.XMLHelper.LoadElement(child, "Roll", double.NaN, false);

                        ahrs.m_dHeading = Helpers.XMLHelper.LoadElement(child, "Heading", double.NaN, false);

                        // A missing attitude type falls back to an empty string, which matches the
                        // unset marker.
                        ahrs.m_sAttitudeType = Helpers.XMLHelper.LoadElement(child, "AttitudeType", "", false);

                        ahrsRecords.Add(ahrs);

                        found = true;
                    }
                }
            }

            // Sorted through CompareTo by Time. List.Sort is not stable, so samples with equal
            // times may swap places.
            ahrsRecords.Sort();

            // A null container or one without AHRSRecord elements logs this warning, and the empty
            // list is still returned.
            if ((!found) )
            {
                Helpers.WindowsEvent.Log("CasiusXMLFileAHRSRecord.LoadAHRSRecords Failed", EventLogEntryType.Warning);
            }

            return ahrsRecords;
        }

        /// <summary>
        /// Orders by Time alone. other must not be null, because other.Time is read without a
        /// check.
        /// </summary>
        public int CompareTo(Casius2XMLFileAHRSRecord other)
        {
            return m_Time.CompareTo(other.Time);
        }
    }
}
