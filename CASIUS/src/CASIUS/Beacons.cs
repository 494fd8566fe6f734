/*
 * Keeps a map from integer beacon index to beacon name and saves it to or loads it from XML as
 * Beacon elements, each with Index and Name children. The map is a SortedList, so list positions
 * always run in ascending beacon index order. Callers can look a beacon up by its index, by its
 * list position, or by its name.
 */
using System.Xml;
using Ixmebex.Utilities;

namespace CASIUS
    {
    public class Beacons
        {
        /// <summary>
        /// Keys are boxed ints and values are name strings. Add never stores a null name, and the
        /// list holds at most one entry per index.
        /// </summary>
        System.Collections.SortedList m_Beacons;


        /// <summary>
        /// Appends one Beacon element per entry, in ascending index order, to the given element. It
        /// does not remove children that are already there.
        /// </summary>
        public void ExportIt(XmlElement element, XmlDocument document)
            {
            for ( int b = 0; b < m_Beacons.Count; ++b )
                {
                XmlElement xmlBeacon = document.CreateElement("Beacon");

                GARLATIXUtils.XmlAppendAndCreateElement(document, xmlBeacon, "Index", GetBeaconIndex(b).ToString());
                GARLATIXUtils.XmlAppendAndCreateElement(document, xmlBeacon, "Name", GetNameByListIndex(b));
                element.AppendChild(xmlBeacon);
                }
            }
        /// <summary>
        /// Merges into the current list and does not clear it first. A Beacon with no Index element
        /// is added at index 0, one whose Index will not parse also gets 0 from int.TryParse, and a
        /// missing Name gives an empty string. Every child node must be an element, or the cast in
        /// the foreach throws.
        /// </summary>
        public void ImportIt(XmlElement element, XmlDocument document)
            {
            foreach ( XmlElement xmlSubElement in element.ChildNodes )
                {
                if ( xmlSubElement.Name.Equals("Beacon") )
                    {
                    int nIndex = 0;
                    string sName = "";
                    foreach ( XmlElement xmlBeacon in xmlSubElement.ChildNodes )
                        {
                        if ( xmlBeacon.Name.Equals("Index") )
                            int.TryParse(xmlBeacon.InnerText, out nIndex);
                        else if ( xmlBeacon.Name.Equals("Name") )
                            sName = xmlBeacon.InnerText;
                        }
                    Add(nIndex, sName);
                    }
                }
            }
        public Beacons()
            {
            m_Beacons = new System.Collections.SortedList();
            }
        public void Clear()
            {
            m_Beacons.Clear();
            }
        public int Count()
            {
            return m_Beacons.Count;
            }
        /// <summary>
        /// The SortedList indexer returns null for an index that is not in the list.
        /// </summary>
        public string GetNameByBeaconIndex(int nBeaconIndex)
            {
            return m_Beacons[nBeaconIndex] as string;

            }
        public string GetNameByListIndex(int nListIndex)
            {
            return m_Beacons.GetByIndex(nListIndex) as string;
            }
        
        public int GetBeaconIndex(int nListIndex)
            {
            return (int)(m_Beacons.GetKey(nListIndex));
            }
        /// <summary>
        /// Scans entries in ascending index order, so if beacons 3 and 5 are both named "A", the
        /// result is 3. If no name matches, it returns false and sets the index to -1. The
        /// comparison is case-sensitive.
        /// </summary>
        public bool GetBeaconIndex(string sName, out int nBeaconIndex)
            {
            nBeaconIndex = -1;
            bool bFound = false;
            for ( int n = 0; n < m_Beacons.Count; ++n )
                if ( string.Compare(sName, GetNameByListIndex(n)) == 0 )
                    {
                    nBeaconIndex = GetBeaconIndex(n);
                    bFound = true;
                    break;
                    }
            return bFound;
            }
        /// <summary>
        /// Say 4 is stored as "North". Add(4, null) keeps "North", and Add(4, "North") changes
        /// nothing. Add(4, "South") removes the entry and stores "South". For a new index, a null
        /// name is stored as the index itself, so 7 becomes "7".
        /// </summary>
        public void Add(int nBeaconIndex, string sName)
            {
            if ( m_Beacons.ContainsKey(nBeaconIndex) )
                {
                if ( sName == null )
                    return;

                int n = m_Beacons.IndexOfKey(nBeaconIndex);
                if ( string.Compare(m_Beacons.GetByIndex(n) as string, sName) == 0 )
                    return;

                m_Beacons.RemoveAt(n);
                }
            
            if ( sName == null )
                m_Beacons.Add(nBeaconIndex, nBeaconIndex.ToString());
            else
                m_Beacons.Add(nBeaconIndex, sName);
            }

        }
    }
