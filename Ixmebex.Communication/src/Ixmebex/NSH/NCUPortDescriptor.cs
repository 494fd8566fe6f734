/*
 * Holds one port entry's name, data and control port numbers, type, trigger position and
 * association, and baud rate, and round-trips them through the attributes of a Port XML element.
 * UDPPort matches Name against its power-port name and opens its control channel on ControlPort.
 */
using System;
using Ixmebex.Helpers;
using System.Xml;

namespace Ixmebex.NSH
{
    public class NCUPortDescriptor
    {
        /// <summary>
        /// These initial values matter only before Load or the full constructor runs. Both of those
        /// overwrite every field.
        /// </summary>
        private string m_sPorName = string.Empty;
        private int m_nDataPort = int.MinValue;
        private int m_nControlPort = int.MinValue;
        private string m_sType = string.Empty;
        private string m_sTriggerPos = string.Empty;
        private int m_nTriggerAssoc = int.MinValue;
        private int m_nBaudRate = 9600;

        /// <summary>
        /// Any attribute missing from e gets the default that Load applies.
        /// </summary>
        public NCUPortDescriptor(XmlElement e)
        {
            Load(e);
        }

        public NCUPortDescriptor(string sName, int nDataPort, int nControlPort, string sType, string sTriggerPosition, int nTriggerAssociation, int nBaudRate)
        {
            Name = sName;
            DataPort = nDataPort;
            ControlPort = nControlPort;
            PortType = sType;
            Triggerposition = sTriggerPosition;
            TriggerPortAssociation = nTriggerAssociation;
            BaudRate = nBaudRate;
        }

        public int DataPort
        {
            get { return m_nDataPort; }
            set { m_nDataPort = value; }
        }

        public int ControlPort
        {
            get { return m_nControlPort; }
            set { m_nControlPort = value; }
        }

        public string Name
        {
            get { return m_sPorName; }
            set { m_sPorName = value; }
        }


        public string PortType
        {
            get { return m_sType; }
            set { m_sType = value; }
        }

        public string Triggerposition
        {
            get { return m_sTriggerPos; }
            set { m_sTriggerPos = value; }
        }

        public int TriggerPortAssociation
        {
            get { return m_nTriggerAssoc; }
            set { m_nTriggerAssoc = value; }
        }

        public int BaudRate
        {
            get { return m_nBaudRate; }
            set { m_nBaudRate = value; }
        }

        /// <summary>
        /// Appends a new Port child under e on every call, so saving twice gives two elements.
        /// </summary>
        public void Save(XmlDocument doc, XmlElement e)
        {
            XmlElement ne = doc.CreateElement("Port");
            e.AppendChild(ne);
            XMLHelper.SaveAttribute(ref doc, ref ne, "Name", m_sPorName);
            XMLHelper.SaveAttribute(ref doc, ref ne, "DataPort", m_nDataPort);
            XMLHelper.SaveAttribute(ref doc, ref ne, "ControlPort", m_nControlPort);
            XMLHelper.SaveAttribute(ref doc, ref ne, "Type", m_sType);
            XMLHelper.SaveAttribute(ref doc, ref ne, "TriggerPos", m_sTriggerPos);
            XMLHelper.SaveAttribute(ref doc, ref ne, "TriggerAssoc", m_nTriggerAssoc);
            XMLHelper.SaveAttribute(ref doc, ref ne, "BaudRate", m_nBaudRate);
        }

        /// <summary>
        /// Missing attributes get defaults that differ from the field initialisers: port numbers
        /// become 0 rather than int.MinValue, and text fields become "Unknown". BaudRate falls back
        /// to 9600, the same as its initialiser.
        /// </summary>
        public void Load(XmlElement e)
        {
            m_sPorName = XMLHelper.LoadAttribute(e, "Name", "Unknown");
            m_nDataPort = XMLHelper.LoadAttribute(e, "DataPort", 0);
            m_nControlPort = XMLHelper.LoadAttribute(e, "ControlPort", 0);
            m_sType = XMLHelper.LoadAttribute(e, "Type", "Unknown");
            m_sTriggerPos = XMLHelper.LoadAttribute(e, "TriggerPos", "Unknown");
            m_nTriggerAssoc = XMLHelper.LoadAttribute(e, "TriggerAssoc", 0);
            m_nBaudRate = XMLHelper.LoadAttribute(e, "BaudRate", 9600);
        }
    }
}
