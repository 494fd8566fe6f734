/*
 * Assembles the DataSet XML element for a Casius export from a Type attribute, a generic-data
 * block, a vessel name, the units and two record lists. CreateDataSet builds the children in a
 * fixed order. It hands the GenericData subtree and each record to that type's own Create method
 * on the same XmlDocument, so every node has one owner document. All state lives in plain
 * properties that the caller fills before calling CreateDataSet, and nothing here checks or
 * derives those values.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.Casius
{
    [Serializable()]
    public class CasiusXMLFileDataSet
    {
        /// <summary>
        /// These defaults apply when the parameterless constructor is used, so a set built that way
        /// still writes a Raw type, a placeholder vessel name and the units text.
        /// </summary>
        private string m_Type = "Raw";
        private CasiusXMLFileGenericData m_GenericData = new CasiusXMLFileGenericData();
        private string m_VesselName = "Vessel";
        private string m_Units = "units:Metres";

        /// <summary>
        /// Both lists start empty, so a set that is never filled writes empty AcousticData and
        /// PositionData elements.
        /// </summary>
        private List<CasiusXMLFileAcousticRecord> m_AcousticDataList = new List<CasiusXMLFileAcousticRecord>();
        private List<CasiusXMLFilePositionRecord> m_PositionDataList = new List<CasiusXMLFilePositionRecord>();
        
        public CasiusXMLFileDataSet()
        {
        }
        
        /// <summary>
        /// The arguments are stored by reference, so the caller still shares the lists and generic
        /// data, and any later change to them appears in the next CreateDataSet call.
        /// </summary>
        public CasiusXMLFileDataSet(string type, CasiusXMLFileGenericData genericdata, string vesselname, string units, List<CasiusXMLFileAcousticRecord> acousticdata, List<CasiusXMLFilePositionRecord> positiondata)
        {
            try
            {
                DataSetType = type;
                GenericData = genericdata;
                VesselName = vesselname;
                Units = units;

                AcousticDataList = acousticdata;
                PositionDataList = positiondata;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[CXF] Unexpected exception thrown by CasiusXMLFileDataSet constructor.", 51064);
            }
        }


        /// <summary>
        /// The returned element is not attached to doc, so the caller must append it. With two
        /// acoustic records and no position records, the result holds an AcousticData element with
        /// two AcousticRecord children, then an empty PositionData element.
        /// </summary>
        public XmlElement CreateDataSet(XmlDocument doc)
        {
            XmlElement dataSet = null;

            try
            {
                dataSet = doc.CreateElement("DataSet");

                XmlAttribute attr = doc.CreateAttribute("Type");
                attr.InnerText = DataSetType;
                dataSet.Attributes.Append(attr);

                // The generic block is built against the same doc so that it can be appended here
                // as a child.
                XmlElement genericData = GenericData.CreateGenericData(doc);
                dataSet.AppendChild(genericData);

                XmlElement vesselName = doc.CreateElement("VesselName");
                vesselName.InnerText = VesselName;
                dataSet.AppendChild(vesselName);

                XmlElement units = doc.CreateElement("Units");
                units.InnerText = Units;
                dataSet.AppendChild(units);

                XmlElement acousticData = doc.CreateElement("AcousticData");
                // Records are appended in list order, and nothing sorts them by time, so the
                // output keeps the order in which the caller added them.
                foreach (CasiusXMLFileAcousticRecord record in AcousticDataList)
                {
                    XmlElement ar = record.CreateAcousticRecord(doc);
                    acousticData.AppendChild(ar);
                }
                dataSet.AppendChild(acousticData);

                XmlElement positionData = doc.CreateElement("PositionData");
                foreach (CasiusXMLFilePositionRecord record in PositionDataList)
                {
                    XmlElement rec = record.CreatePositionRecord(doc);
                    positionData.AppendChild(rec);
                }
                dataSet.AppendChild(positionData);
            }
            catch (Exception ex)
            {
                // Any exception, such as a null list or a null GenericData, is logged here. The
                // element is then returned as far as it was built, or null if CreateElement
                // failed, so callers should expect null.
                WindowsEvent.Log(ex);
            }
            return dataSet;
        }
        public string DataSetType
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public CasiusXMLFileGenericData GenericData
        {
            get { return m_GenericData; }
            set { m_GenericData = value; }
        }

        public string VesselName
        {
            get { return m_VesselName; }
            set { m_VesselName = value; }
        }

        public string Units
        {
            get { return m_Units; }
            set { m_Units = value; }
        }

        public List<CasiusXMLFileAcousticRecord> AcousticDataList
        {
            get { return m_AcousticDataList; }
            set { m_AcousticDataList = value; }
        }

        public List<CasiusXMLFilePositionRecord> PositionDataList
        {
            get { return m_PositionDataList; }
            set { m_PositionDataList = value; }
        }
    }//CasiusXMLFileDataSet
}
