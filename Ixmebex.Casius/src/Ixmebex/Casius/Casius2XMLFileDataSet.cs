/*
 * Groups one named series of survey data: a start and end time, an in-use flag, and three record
 * lists holding acoustic, GNSS and attitude records. CreateDataSet writes the plain values, then
 * one container for each list, named AcousticData, GNSSData and AHRSData, each filled by the
 * record type's own create method. LoadDataSet passes the first container of each kind to that
 * record type's static loader. The lists are held by reference, so Clear and any change made
 * through the list properties act on the lists the caller passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Ixmebex.Casius
{
    [Serializable()]
    public class Casius2XMLFileDataSet
    {
        /// <summary>
        /// A default-built set starts as false, but the full constructor sets it to true and the
        /// loader falls back to true.
        /// </summary>
        bool m_InUse = false;
        string m_sSeriesName = string.Empty;
        Helpers.CommonTime m_StartTime = Helpers.CommonTime.MinValue;
        Helpers.CommonTime m_EndTime = Helpers.CommonTime.MinValue;        
        /// <summary>
        /// Starts as an empty list so that a default-built set, a loaded set with no container, or
        /// a Clone can be saved and cleared. The full constructor replaces it with the caller's
        /// list.
        /// </summary>
        List<Casius2XMLFileAcousticRecord> m_AcousticDataList = new List<Casius2XMLFileAcousticRecord>();
        List<Casius2XMLFileGNSSRecord> m_GNSSDataList = new List<Casius2XMLFileGNSSRecord>();
        List<Casius2XMLFileAHRSRecord> m_AHRSDataList = new List<Casius2XMLFileAHRSRecord>();

        public Casius2XMLFileDataSet()
        {
        }

        /// <summary>
        /// Stores the three lists by reference without copying them. They must not be null, because
        /// CreateDataSet and Clear walk them without a check.
        /// </summary>
        public Casius2XMLFileDataSet(string sSeriesName, Helpers.CommonTime starttime, Helpers.CommonTime endtime, List<Casius2XMLFileAcousticRecord> acousticdata, List<Casius2XMLFileGNSSRecord> GNSSDataList, List<Casius2XMLFileAHRSRecord> AHRSDataList)
        {
            try
            {
                m_sSeriesName = sSeriesName;
                m_StartTime = starttime;
                m_EndTime = endtime;
                m_InUse = true;
                m_AcousticDataList = acousticdata;
                m_GNSSDataList = GNSSDataList;
                m_AHRSDataList = AHRSDataList;
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex, "Unexpected exception thrown by Casius2XMLFileDataSet constructor.");
            }
        }                
        
        public string SeriesName
        {
            get { return m_sSeriesName; }
            set { m_sSeriesName = value; }
        }

        public Helpers.CommonTime StartTime
        {
            get { return m_StartTime; }
        }

        public Helpers.CommonTime EndTime
        {
            get { return m_EndTime; }
        }
                        
        /// <summary>
        /// Returns the live list, so callers add or remove records on it directly. There is no
        /// setter to swap the list itself.
        /// </summary>
        public List<Casius2XMLFileAcousticRecord> AcousticDataList
        {
            get { return m_AcousticDataList; }
        }

        public List<Casius2XMLFileGNSSRecord> GNSSDataList
        {
            get { return m_GNSSDataList; }
        }

        public List<Casius2XMLFileAHRSRecord> AHRSDataList
        {
            get { return m_AHRSDataList; }
        }

        public bool InUse
        {
            get { return m_InUse; }
            set { m_InUse = value; }
        }
                
        /// <summary>
        /// Writes SeriesName, StartTime, EndTime and InUse, then the three containers in that
        /// order. Each container is appended before it is filled, so if a record fails, the records
        /// already written stay in the element. The exception is logged and that partial element is
        /// returned.
        /// </summary>
        public XmlElement CreateDataSet(XmlDocument doc)
        {
            XmlElement element = null;
            try
            {

                element = doc.CreateElement("DataSet");

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "SeriesName", m_sSeriesName);

                m_StartTime.SaveElement(ref doc, ref element, "StartTime");

                m_EndTime.SaveElement(ref doc, ref element, "EndTime");

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "InUse", m_InUse);

                XmlElement acousticDataList = doc.CreateElement("AcousticData");

                element.AppendChild(acousticDataList);

                foreach (Casius2XMLFileAcousticRecord ar in m_AcousticDataList)
                {
                     XmlElement artag = ar.CreateAcousticRecord(doc);

                     acousticDataList.AppendChild(artag);

                }

                XmlElement GNSSDataList = doc.CreateElement("GNSSData");

                element.AppendChild(GNSSDataList);

                // Null GNSS entries are skipped without writing anything.
                foreach (Casius2XMLFileGNSSRecord gnssr in m_GNSSDataList)
                {
                    if (gnssr != null)
                    {
                        XmlElement ar = gnssr.CreateGNSSRecord(doc);

                        GNSSDataList.AppendChild(ar);
                    }
                }

                XmlElement AHRSDataList = doc.CreateElement("AHRSData");

                element.AppendChild(AHRSDataList);

                foreach (Casius2XMLFileAHRSRecord ahrsr in m_AHRSDataList)
                {
                    XmlElement ar = ahrsr.CreateAHRSRecord(doc);

                    AHRSDataList.AppendChild(ar);

                }
                

            }
            catch (Exception exception)
            {
                Helpers.WindowsEvent.Log(exception);
            }

            return element;
        }

        /// <summary>
        /// Each DataSet element at any depth under element becomes one set. For each list, only the
        /// first matching container inside that DataSet is used, found at any depth.
        /// </summary>
        public static List<Casius2XMLFileDataSet> LoadDataSet(XmlElement element)
        {
            List<Casius2XMLFileDataSet> dataSets = new List<Casius2XMLFileDataSet>();

            bool found = false;

            if (element != null)
            {
                foreach (object item in element.GetElementsByTagName("DataSet"))
                {
                    XmlElement child = item as XmlElement;

                    if (child != null)
                    {
                        Casius2XMLFileDataSet dataSet = new Casius2XMLFileDataSet();

                        dataSet.m_sSeriesName = Helpers.XMLHelper.LoadElement(child, "SeriesName", "", true);

                        dataSet.m_StartTime = Helpers.CommonTime.LoadElement(child, "StartTime", Helpers.CommonTime.MinValue);

                        dataSet.m_EndTime = Helpers.CommonTime.LoadElement(child, "EndTime", Helpers.CommonTime.MinValue);

                        dataSet.m_InUse = Helpers.XMLHelper.LoadElement(child, "InUse", true, true);

                        // Without an AcousticData container, the list stays the empty one from the
                        // field initializer. A container with no records gives an empty list from
                        // LoadAcousticRecords, which also logs its own warning.
                        XmlNodeList nodeList = child.GetElementsByTagName("AcousticData");

                        if (nodeList.Count > 0)
                        {
                            XmlElement acousticDataList = nodeList[0] as XmlElement;

                            if (acousticDataList != null)
                            {
                                dataSet.m_AcousticDataList = Casius2XMLFileAcousticRecord.LoadAcousticRecords(acousticDataList);
                            }
                        }                        
                        
                        XmlNodeList GNSSNodeList = child.GetElementsByTagName("GNSSData");

                        if (GNSSNodeList.Count > 0)
                        {
                            XmlElement GNSSDataList = GNSSNodeList[0] as XmlElement;

                            if (GNSSDataList != null)
                            {
                                dataSet.m_GNSSDataList = Casius2XMLFileGNSSRecord.LoadGNSSRecords(GNSSDataList);
                            }
                        }
                        
                        XmlNodeList AHRSNodeList = child.GetElementsByTagName("AHRSData");

                        if (AHRSNodeList.Count > 0)
                        {
                            XmlElement AHRSDataList = AHRSNodeList[0] as XmlElement;

                            if (AHRSDataList != null)
                            {
                                dataSet.m_AHRSDataList = Casius2XMLFileAHRSRecord.LoadAHRSRecords(AHRSDataList);
                            }
                        }

                        dataSets.Add(dataSet);

                        found = true;
                    }
                }
            }

            // A null container or one with no DataSet elements logs this warning and returns an
            // empty list.
            if (!found)
            {
                Helpers.WindowsEvent.Log("Casius2XMLFileDataSet.LoadDataSet Failed", EventLogEntryType.Warning);
            }

            return dataSets;
        }

        /// <summary>
        /// Copies only the name, the times and InUse. The copy's record lists are the new empty
        /// ones from the field initializers, so it shares no records with the original.
        /// </summary>
        public Casius2XMLFileDataSet Clone()
        {
            return new Casius2XMLFileDataSet()
            {
                m_sSeriesName = this.m_sSeriesName,
                m_StartTime = this.m_StartTime,
                m_EndTime = this.m_EndTime,                
                m_InUse = this.m_InUse,
            };
        }

        /// <summary>
        /// Empties the lists in place. Because they may be the same objects passed to the
        /// constructor, the caller's lists are emptied too.
        /// </summary>
        public void Clear()
        {
            m_AcousticDataList.Clear();

            m_GNSSDataList.Clear();

            m_AHRSDataList.Clear();
        }

    }
}
