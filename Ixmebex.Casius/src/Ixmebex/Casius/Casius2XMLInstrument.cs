/*
 * Base for instruments that have a UID, a name and a selected flag. It saves and loads those three
 * values as UID, Name and Selected child elements, and copies them into another instance. The save
 * and load helpers are protected, so only derived types can reach them.
 */
using System;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.Casius
{
    [Serializable]
    public class Casius2XMLInstrument
    {
        protected long m_nUID;
        protected string m_sName = "";
        /// <summary>
        /// New instruments count as selected unless told otherwise.
        /// </summary>
        protected bool m_bSelected = true;

        public Casius2XMLInstrument() { }

        public Casius2XMLInstrument(long nUID, string sName)
        {
            try
            {
                m_nUID = nUID;
                m_sName = sName;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "Unexpected exception thrown by Casius2XMLInstrument constructor.");
            }                  
        }

        /// <summary>
        /// The UID of the instrument.
        /// </summary>
        public long UID
        {
            get
            {
                return m_nUID;
            }
        }

        /// <summary>
        /// The name of the instrument.
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }

            set
            {
                m_sName = value;
            }
        }

        /// <summary>
        /// Selected indicator. 
        /// </summary>
        public bool Selected
        {
            get
            {
                return m_bSelected;
            }

            set
            {
                m_bSelected = value;
            }
        }

        protected void SaveInstrument(ref XmlDocument doc, ref XmlElement eElement)
        {
            try
            {
                XMLHelper.SaveElement(ref doc, ref eElement, "UID", m_nUID);
                XMLHelper.SaveElement(ref doc, ref eElement, "Name", m_sName);
                XMLHelper.SaveElement(ref doc, ref eElement, "Selected", m_bSelected);
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// A null element leaves instr untouched. The third arguments, -1 for the UID, an empty
        /// name and true for Selected, are the fallbacks handed to XMLHelper.LoadElement.
        /// </summary>
        protected static void LoadInstrument(XmlElement child0, Casius2XMLInstrument instr)
        {
            if (child0 != null)
            {
                instr.m_nUID = XMLHelper.LoadElement(child0, "UID", -1L, true);
                instr.m_sName = XMLHelper.LoadElement(child0, "Name", "", true);
                instr.m_bSelected = XMLHelper.LoadElement(child0, "Selected", true, true);
            }
        }

        /// <summary>
        /// Copies into the given object, overwriting its UID, name and flag; UID has no public
        /// setter, so this method, the constructor and LoadInstrument are the only ways shown to
        /// set it.
        /// </summary>
        public void Clone(Casius2XMLInstrument clone)
        {
            clone.m_nUID = m_nUID;
            clone.m_sName = m_sName;
            clone.m_bSelected = m_bSelected;
        }
    }
}
