/*
 * Keeps transceivers in a SortedList keyed by number with the name as value, so list positions
 * always follow ascending number order. ExportIt walks those positions and writes one Transceiver
 * element with Index and Name children per entry, and ImportIt reads such elements back through
 * Add, the only method that writes entries. Adding a number that already exists replaces its name
 * instead of making a second entry.
 */
namespace CASIUS
{
    using Ixmebex.Utilities;
    using System.Collections;
    using System.Xml;

    public class Transceivers
    {
        /// <summary>
        /// Keys are boxed ints and values are strings; int keys sort numerically, so the
        /// position-based getters below return entries in ascending number order.
        /// </summary>
        private SortedList m_Transceivers;

        public void ExportIt(XmlElement element, XmlDocument document)
        {
            for (int i = 0; i < this.m_Transceivers.Count; i++)
            {
                XmlElement newChild = document.CreateElement("Transceiver");
                GARLATIXUtils.XmlAppendAndCreateElement(document, newChild, "Index", this.GetTransceiverIndex(i).ToString());
                GARLATIXUtils.XmlAppendAndCreateElement(document, newChild, "Name", this.GetNameByListIndex(i));
                element.AppendChild(newChild);
            }
        }

        public void ImportIt(XmlElement element, XmlDocument document)
        {
            foreach (XmlElement xmlNode in element.ChildNodes)
            {
                if (xmlNode.Name.Equals("Transceiver"))
                {
                    int nTransceiverIndex = 0;
                    string sName = "";
                    foreach (XmlElement xmlNode2 in xmlNode.ChildNodes)
                    {
                        if (xmlNode2.Name.Equals("Index"))
                        {
                            // A missing or unparsable Index leaves 0, so that entry lands under
                            // number 0 and replaces any earlier one there.
                            int.TryParse(xmlNode2.InnerText, out nTransceiverIndex);
                        }
                        else if (xmlNode2.Name.Equals("Name"))
                        {
                            sName = xmlNode2.InnerText;
                        }
                    }
                    this.Add(nTransceiverIndex, sName);
                }
            }
        }

        public Transceivers()
        {
            this.m_Transceivers = new SortedList();
        }

        public void Clear()
        {
            this.m_Transceivers.Clear();
        }

        public int Count()
        {
            return this.m_Transceivers.Count;
        }

        public string GetNameByListIndex(int nListIndex)
        {
            return (this.m_Transceivers.GetByIndex(nListIndex) as string);
        }

        public int GetTransceiverIndex(int nListIndex)
        {
            return (int)this.m_Transceivers.GetKey(nListIndex);
        }

        /// <summary>
        /// Scans positions in ascending number order and returns the first name match, using
        /// case-sensitive, culture-aware comparison; with no match it returns false and -1.
        /// </summary>
        public bool GetTransceiverIndex(string sName, out int TransceiverIndex)
        {
            TransceiverIndex = -1;
            bool flag = false;
            for (int i = 0; i < this.m_Transceivers.Count; i++)
            {
                if (string.Compare(sName, this.GetNameByListIndex(i)) == 0)
                {
                    TransceiverIndex = this.GetTransceiverIndex(i);
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        public void Add(int nTransceiverIndex, string sName)
        {
            if (this.m_Transceivers.ContainsKey(nTransceiverIndex))
            {
                // A null name never overwrites an existing entry, and an identical name returns
                // early.
                if (sName == null)
                {
                    return;
                }
                int index = this.m_Transceivers.IndexOfKey(nTransceiverIndex);
                if (string.Compare(this.m_Transceivers.GetByIndex(index) as string, sName) == 0)
                {
                    return;
                }
            }
            if (sName == null)
            {
                // A new number with no name gets its number as text, so Add(3, null) stores "3".
                this.m_Transceivers[nTransceiverIndex] = nTransceiverIndex.ToString();
            }
            else
            {
                // The indexer overwrites, so Add(3, "B") after Add(3, "A") leaves only "B".
                this.m_Transceivers[nTransceiverIndex] = sName;
            }
        }
    }
}
