/*
 * Builds the GenericData element, which holds the series name and a nested FileInfo block, and is
 * placed inside a data set after its Type attribute. CreateGenericData writes SeriesName first and
 * then asks CasiusXMLFileFileInfo to build its element on the same document.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using Ixmebex.Helpers;

namespace Ixmebex.Casius
{
    [Serializable()]
    public class CasiusXMLFileGenericData
    {
        /// <summary>
        /// The empty default gives the ToString call below a value to act on. A null set through
        /// the property makes that call throw, and the catch logs it.
        /// </summary>
        private string m_SeriesName = "";
        private CasiusXMLFileFileInfo m_FileInfo = new CasiusXMLFileFileInfo();

        public CasiusXMLFileGenericData()
        {
        }

        public CasiusXMLFileGenericData(string name, CasiusXMLFileFileInfo fileinfo)
        {
            try
            {
                SeriesName = name;
                FileInfo = fileinfo;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[CXF] Unexpected exception thrown by CasiusXMLFileGenericData constructor.", 51065);
            }
        }

        public XmlElement CreateGenericData(XmlDocument doc)
        {
            XmlElement genericData = null;

            try
            {
                genericData = doc.CreateElement("GenericData");

                XmlElement seriesName = doc.CreateElement("SeriesName");
                seriesName.InnerText = SeriesName.ToString();
                genericData.AppendChild(seriesName);

                XmlElement fileinfo = FileInfo.CreateFileInfo(doc);
                genericData.AppendChild(fileinfo);
            }
            catch (Exception ex)
            {
                // After logging, the partly filled element is returned, or null if the element
                // itself was never created.
                WindowsEvent.Log(ex);
            }
            return genericData;
        }

        public string SeriesName
        {
            get { return m_SeriesName; }
            set { m_SeriesName = value; }
        }

        public CasiusXMLFileFileInfo FileInfo
        {
            get { return m_FileInfo; }
            set { m_FileInfo = value; }
        }
    }//CasiusXMLFileGenericData
}
