/*
 * Keeps one attitude sensor's settings: a UID, a name, pitch, roll and heading offsets, and two
 * flags saying whether heading and pitch/roll are selected. CreateAHRS writes these as children of
 * an AHRS element, and the static LoadAHRSs rebuilds one object for each AHRS element under a
 * container. Clone gives a separate copy, so the setters can change the copy without touching the
 * original. Unlike the record types, these objects can be changed, except for the UID, and are not
 * sorted on load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Ixmebex.Casius
{
    public class Casius2XMLFileAHRS
    {
        long m_nUID = 0;
        string m_Name = "";
        double m_dPitchOffset = 0.0;
        double m_dRollOffset = 0.0;
        double m_dHeadingOffset = 0.0;

        /// <summary>
        /// Both selection flags start as true here, and the loader also passes true as their
        /// fallback, so a flag that was never set reads as selected.
        /// </summary>
        bool m_bHeadingSelected = true;
        bool m_bPitchRollSelected = true;

        public Casius2XMLFileAHRS()
        {
        }

        /// <summary>
        /// The parameter order puts bPitchRollSelected before bHeadingSelected, the reverse of the
        /// field order, so callers passing arguments by position must follow this signature.
        /// </summary>
        public Casius2XMLFileAHRS(long nUID, string name, double dPitchOffset, double dRollOffset, double dHeadingOffset, bool bPitchRollSelected, bool bHeadingSelected)
        {
            try
            {
                m_nUID = nUID;
                m_Name = name;
                m_dPitchOffset = dPitchOffset;
                m_dRollOffset = dRollOffset;
                m_dHeadingOffset = dHeadingOffset;
                m_bPitchRollSelected = bPitchRollSelected;
                m_bHeadingSelected = bHeadingSelected;
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex, "Unexpected exception thrown by CasiusXMLFileAHRS constructor.");
            }
        }

        /// <summary>
        /// UID has no setter. Only the constructor, the loader or Clone can fix it.
        /// </summary>
        public long UID
        {
            get { return m_nUID; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public double PitchOffset
        {
            get { return m_dPitchOffset; }
            set { m_dPitchOffset = value; }
        }

        public double RollOffset
        {
            get { return m_dRollOffset; }
            set { m_dRollOffset = value; }
        }

        public double HeadingOffset
        {
            get { return m_dHeadingOffset; }
            set { m_dHeadingOffset = value; }
        }

        public bool HeadingSelected
        {
            get { return m_bHeadingSelected; }
            set { m_bHeadingSelected = value; }
        }

        public bool PitchRollSelected
        {
            get { return m_bPitchRollSelected; }
            set { m_bPitchRollSelected = value; }
        }

        /// <summary>
        /// Returns a new AHRS element that is not yet attached. If doc is null, the logged
        /// exception leaves the result null. A failure partway through returns the element holding
        /// only the children written so far.
        /// </summary>
        public XmlElement CreateAHRS(XmlDocument doc)
        {
            XmlElement element = null;
            try
            {

                element = doc.CreateElement("AHRS");

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "UID", m_nUID);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Name", m_Name);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "PitchOffset", m_dPitchOffset);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "RollOffset", m_dRollOffset);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "HeadingOffset", m_dHeadingOffset);

                // The flags are stored under the exact child names HeadingSelected and
                // PitchRollSelected that LoadAHRSs reads.
                Helpers.XMLHelper.SaveElement(ref doc, ref element, "HeadingSelected", m_bHeadingSelected);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "PitchRollSelected", m_bPitchRollSelected);
            }
            catch (Exception exception)
            {
                Helpers.WindowsEvent.Log(exception);
            }

            return element;
        }

        /// <summary>
        /// GetElementsByTagName matches whole names, so AHRSRecord elements are not picked up here,
        /// but AHRS elements at any depth are. The list keeps document order. A null or empty
        /// container still returns an empty list and logs a warning.
        /// </summary>
        public static List<Casius2XMLFileAHRS> LoadAHRSs(XmlElement element)
        {
            List<Casius2XMLFileAHRS> ahrss = new List<Casius2XMLFileAHRS>();

            bool found = false;

            if (element != null)
            {
                foreach (object item in element.GetElementsByTagName("AHRS"))
                {
                    XmlElement child = item as XmlElement;

                    if (child != null)
                    {
                        Casius2XMLFileAHRS ahrs = new Casius2XMLFileAHRS();

                        // A missing UID falls back to -1, and missing offsets fall back to NaN
                        // instead of the 0.0 the fields start with.
                        ahrs.m_nUID = Helpers.XMLHelper.LoadElement(child, "UID", -1L, true);

                        ahrs.m_Name = Helpers.XMLHelper.LoadElement(child, "Name", "", true);

                        ahrs.m_dPitchOffset = Helpers.XMLHelper.LoadElement(child, "PitchOffset", double.NaN, true);

                        ahrs.m_dRollOffset = Helpers.XMLHelper.LoadElement(child, "RollOffset", double.NaN, true);

                        ahrs.m_dHeadingOffset = Helpers.XMLHelper.LoadElement(child, "HeadingOffset", double.NaN, true);

                        ahrs.m_bHeadingSelected = Helpers.XMLHelper.LoadElement(child, "HeadingSelected", true, true);

                        ahrs.m_bPitchRollSelected = Helpers.XMLHelper.LoadElement(child, "PitchRollSelected", true, true);

                        ahrss.Add(ahrs);

                        found = true;
                    }
                }
            }

            if (!found)
            {
                Helpers.WindowsEvent.Log("CasiusXMLFileAHRS.LoadAHRSs Failed", EventLogEntryType.Warning);
            }

            return ahrss;
        }

        /// <summary>
        /// Copies every field into a new instance. The name string is shared, but strings are
        /// immutable, so a later Name assignment on either object leaves the other unchanged.
        /// </summary>
        public Casius2XMLFileAHRS Clone()
        {
            return new Casius2XMLFileAHRS()
            {
                m_nUID = this.m_nUID,
                m_Name = this.m_Name,
                m_dPitchOffset = this.m_dPitchOffset,
                m_dRollOffset = this.m_dRollOffset,
                m_dHeadingOffset = this.m_dHeadingOffset,
                m_bHeadingSelected = this.m_bHeadingSelected,
                m_bPitchRollSelected = this.m_bPitchRollSelected,
            };
        }
    }

}
