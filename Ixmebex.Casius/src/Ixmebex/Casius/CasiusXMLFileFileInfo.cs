/*
 * Holds the summary that goes into FileInfo: start and end times, the two record counts and a file
 * name, written as child elements in that order. The values are only stored and written. Nothing
 * here checks that the start comes before the end or that the counts match any record list.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using Ixmebex.Helpers;

namespace Ixmebex.Casius
{
    [Serializable()]
    public class CasiusXMLFileFileInfo
    {
        /// <summary>
        /// Counts default to zero and both times to CommonTime.MinValue, so an instance built with
        /// the parameterless constructor still writes every element.
        /// </summary>
        private int m_NoAcoustic;
        private int m_NoPosition;
        private CommonTime m_StartTime = CommonTime.MinValue;
        private CommonTime m_EndTime = CommonTime.MinValue;
        private string m_FileName = "";

        public CasiusXMLFileFileInfo()
        {
        }

        public CasiusXMLFileFileInfo(CommonTime starttime, CommonTime endtime, int acousticnum, int posnum, string filename)
        {
            try
            {
                StartTime = starttime;
                EndTime = endtime;

                NoAcoustic = acousticnum;
                NoPosition = posnum;

                FileName = filename;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[CXF] Unexpected exception thrown by CasiusXMLFileFileInfo constructor.", 51066);
            }
        }

        public XmlElement CreateFileInfo(XmlDocument doc)
        {
            XmlElement fileInfo = null;

            try
            {
                fileInfo = doc.CreateElement("FileInfo");

                XmlElement ST = doc.CreateElement("StartTime");
                // Both times use the "o" format string, the same one used for the Time element of
                // each acoustic and position record.
                ST.InnerText = StartTime.ToString("o");
                fileInfo.AppendChild(ST);

                XmlElement ET = doc.CreateElement("EndTime");
                ET.InnerText = EndTime.ToString("o");
                fileInfo.AppendChild(ET);

                XmlElement noA = doc.CreateElement("NoAcoustic");
                // The counts are written as given, so a count of 12 appears as the text 12. A
                // count that differs from the actual number of records is written unchanged.
                noA.InnerText = NoAcoustic.ToString();
                fileInfo.AppendChild(noA);

                XmlElement noP = doc.CreateElement("NoPosition");
                noP.InnerText = NoPosition.ToString();
                fileInfo.AppendChild(noP);

                XmlElement fileName = doc.CreateElement("FileName");
                // A null FileName throws here. The catch logs it and returns the element with the
                // four children added before this point.
                fileName.InnerText = FileName.ToString();
                fileInfo.AppendChild(fileName);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return fileInfo;
        }

        public CommonTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        public CommonTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        public int NoAcoustic
        {
            get { return m_NoAcoustic; }
            set { m_NoAcoustic = value; }
        }

        public int NoPosition
        {
            get { return m_NoPosition; }
            set { m_NoPosition = value; }
        }

        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
    }//CasiusXMLFileFileInfo
}
