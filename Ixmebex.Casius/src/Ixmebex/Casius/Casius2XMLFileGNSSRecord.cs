/*
 * Holds one timestamped GNSS position fix and converts it to and from a GNSSRecord XML element.
 * CreateGNSSRecord always writes sigma and adds the fix quality when it is known. LoadGNSSRecords
 * reverses this: it reads sigma when present and otherwise derives it from the fix quality. The
 * loader gathers every GNSSRecord element beneath the given element and sorts them by Time through
 * CompareTo, so callers get records in time order whatever their order in the file.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System.Xml;
using Ixmebex.Casius;

namespace Ixmebex.Casius
{
    /// <summary>
    /// Only the constructor and the static loader, which can reach the private fields, set values;
    /// everything outside sees read-only properties.
    /// </summary>
    public class Casius2XMLFileGNSSRecord : IComparable<Casius2XMLFileGNSSRecord>
    {
        private CommonTime m_Time = CommonTime.MinValue;
        private long m_nGnssUID;
        private double m_dLatitude;
        private double m_dLongitude;
        private double m_dAltitude;
        private double m_dGeoidalSep;
        private double m_dSigma;
        private DateTime m_GNSSTime = DateTime.MinValue;
        /// <summary>
        /// This cast value (Unknown) is also what the loader gives a record that has a Sigma
        /// element but no FixQuality element.
        /// </summary>
        private GPSFixQuality m_FixQuality = (GPSFixQuality)255;

        public Casius2XMLFileGNSSRecord()
        {
        }

        public Casius2XMLFileGNSSRecord(CommonTime time, long nUID, double dLatitude, double dLongitude, double dAltitude, double dGeoidalSep, double dSigma, DateTime GNSSTime, GPSFixQuality nFixQuality)
        {
            m_Time = time;
            m_nGnssUID = nUID;
            m_dLatitude = dLatitude;
            m_dLongitude = dLongitude;
            m_dAltitude = dAltitude;
            m_dGeoidalSep = dGeoidalSep;
            m_dSigma = dSigma;
            m_GNSSTime = GNSSTime;
            m_FixQuality = nFixQuality;
        }

        public CommonTime Time
        {
            get
            {
                return m_Time;
            }
        }

        public long UID
        {
            get
            {
                return m_nGnssUID;
            }
        }

        public double Latitude
        {
            get
            {
                return m_dLatitude;
            }
        }

        public double Longitude
        {
            get
            {
                return m_dLongitude;
            }
        }

        public double Altitude
        {
            get
            {
                return m_dAltitude;
            }
        }

        public double GeoidalSeparation
        {
            get
            {
                return m_dGeoidalSep;
            }
        }

        public double Sigma
        {
            get
            {
                return m_dSigma;
            }
        }

        public DateTime GNSSTime
        {
            get { return m_GNSSTime; }
        }

        /// <summary>
        /// Builds an element owned by doc but not attached to it, so the caller must append it.
        /// Exceptions are logged and swallowed, so the result is null if CreateElement failed, or
        /// partly filled if a later write failed.
        /// </summary>
        public XmlElement CreateGNSSRecord(XmlDocument doc)
        {
            XmlElement eGNSSRecord = null;
            try
            {
                eGNSSRecord = doc.CreateElement("GNSSRecord");
                m_Time.SaveElement(ref doc, ref eGNSSRecord, "Time");
                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "UID", m_nGnssUID);
                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "Latitude", m_dLatitude);
                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "Longitude", m_dLongitude);
                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "Altitude", m_dAltitude);
                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "GeoidalSep", m_dGeoidalSep);

                // The numeric sigma is always kept. Any quality other than Unknown is stored as
                // well; LoadGNSSRecords prefers Sigma when both are present.
                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "Sigma", m_dSigma);
                if (m_FixQuality != GPSFixQuality.Unknown)
                    XMLHelper.SaveEnumElement<GPSFixQuality>(ref doc, ref eGNSSRecord, "FixQuality", m_FixQuality);

                XMLHelper.SaveElement(ref doc, ref eGNSSRecord, "GNSSTime", m_GNSSTime);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return eGNSSRecord;
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, not just direct children. A null element,
        /// or one with no matches, logs a warning and returns an empty list, never null.
        /// </summary>
        public static List<Casius2XMLFileGNSSRecord> LoadGNSSRecords(XmlElement element)
        {
            List<Casius2XMLFileGNSSRecord> GNSSRecords = new List<Casius2XMLFileGNSSRecord>();

            bool bOk = false;
            if (element != null)
            {
                foreach (object elem in element.GetElementsByTagName("GNSSRecord"))
                {
                    XmlElement eGPSRecord = elem as XmlElement;
                    if (eGPSRecord != null)
                    {
                        Casius2XMLFileGNSSRecord GNSSRecord = new Casius2XMLFileGNSSRecord();
                        GNSSRecord.m_Time = CommonTime.LoadElement(eGPSRecord, "Time", CommonTime.MinValue);

                        // The third argument is the default handed to XMLHelper: -1 for UID, NaN
                        // for the coordinates and separation.
                        GNSSRecord.m_nGnssUID = XMLHelper.LoadElement(eGPSRecord, "UID", -1L, true);
                        GNSSRecord.m_dLatitude = XMLHelper.LoadElement(eGPSRecord, "Latitude", Double.NaN, true);
                        GNSSRecord.m_dLongitude = XMLHelper.LoadElement(eGPSRecord, "Longitude", Double.NaN, true);
                        GNSSRecord.m_dAltitude = XMLHelper.LoadElement(eGPSRecord, "Altitude", Double.NaN, true);
                        GNSSRecord.m_dGeoidalSep = XMLHelper.LoadElement(eGPSRecord, "GeoidalSep", Double.NaN, true);

                        // This only tests for presence, so a Sigma element wins over any
                        // FixQuality element in the same record for the sigma; the quality is
                        // still read, so the record saves again as it was.
                        if (eGPSRecord.GetElementsByTagName("Sigma").Count > 0)
                        {
                            GNSSRecord.m_dSigma = XMLHelper.LoadElement(eGPSRecord, "Sigma", Double.NaN, true);
                            GNSSRecord.m_FixQuality = XMLHelper.LoadEnumElement<GPSFixQuality>(eGPSRecord, "FixQuality", (GPSFixQuality)255, false);
                        }
                        else
                        {
                            GNSSRecord.m_FixQuality = XMLHelper.LoadEnumElement<GPSFixQuality>(eGPSRecord, "FixQuality", (GPSFixQuality)255, true);
                            // DifferentialGPS, Floating_RTK and Unknown give 1.0, RTK gives 0.05,
                            // and GPS plus any value not listed gives 5.0.
                            switch (GNSSRecord.m_FixQuality)
                            {
                                case GPSFixQuality.DGPS:
                                case GPSFixQuality.RTKfl:
                                case GPSFixQuality.Unknown:
                                    { GNSSRecord.m_dSigma = 1.0d; break; }
                                case GPSFixQuality.RTKfi:
                                    { GNSSRecord.m_dSigma = 0.05d; break; }
                                case GPSFixQuality.GPS:
                                default:
                                    { GNSSRecord.m_dSigma = 5.0d; break; }
                            }
                        }

                        GNSSRecord.m_GNSSTime = XMLHelper.LoadElement(eGPSRecord, "GNSSTime", DateTime.MinValue, true);

                        GNSSRecords.Add(GNSSRecord);

                        bOk = true;
                    }

                }
            }

            if (bOk == false)
            {
                WindowsEvent.Log("CasiusXMLFileGNSSRecord.LoadGNSSRecords Failed", System.Diagnostics.EventLogEntryType.Warning);
            }

            // List.Sort calls CompareTo, so the order follows CommonTime's comparison; the sort is
            // not stable, so records with equal times may not keep their file order.
            GNSSRecords.Sort();

            return GNSSRecords;
        }

        /// <summary>
        /// Only Time is compared; a null other throws because other.Time is dereferenced.
        /// </summary>
        public int CompareTo(Casius2XMLFileGNSSRecord other)
        {
            return m_Time.CompareTo(other.Time);
        }
    }
}
