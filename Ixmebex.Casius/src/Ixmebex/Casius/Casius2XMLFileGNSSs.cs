/*
 * Stores a GNSS instrument's antenna offsets and error figures on top of the shared data of
 * Casius2XMLInstrument, and converts them to and from GNSS XML elements. Saving and loading each
 * call the base first (SaveInstrument, LoadInstrument) and then handle the five antenna values, so
 * base and antenna data travel together in one element. Clone follows the same split: the base
 * copies its own state, then the antenna values are copied.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Helpers;
using System.Diagnostics;
using Ixmebex.Casius;

namespace Ixmebex.Casius
{
    [Serializable]
    public class Casius2XMLFileGNSSs : Casius2XMLInstrument
    {
        private double m_dAntennaStarboardOffsetMetres;
        private double m_dAntennaForwardOffsetMetres;
        private double m_dAntennaHeightOffsetMetres;
        private double m_dAntennaPositionError;
        private double m_dAntennaHeightError;

        public Casius2XMLFileGNSSs()
        {
        }

        /// <summary>
        /// Sets the UID and name through the base constructor, then the antenna values and the
        /// inherited m_bSelected flag. Exceptions in the body are logged rather than thrown, so
        /// construction still completes.
        /// </summary>
        public Casius2XMLFileGNSSs(long nUID, string sName, double dAntennaStbdOffsetMetres, double dAntennaFwdOffsetMetres, double dAntennaHeightOffsetMetres,
                            double dAntennaPositionError, double dAntennaHeightError, bool bSelected)
            : base(nUID, sName)
        {
            try
            {
                m_dAntennaStarboardOffsetMetres = dAntennaStbdOffsetMetres;
                m_dAntennaForwardOffsetMetres = dAntennaFwdOffsetMetres;
                m_dAntennaHeightOffsetMetres = dAntennaHeightOffsetMetres;
                m_dAntennaPositionError = dAntennaPositionError;
                m_dAntennaHeightError = dAntennaHeightError;
                m_bSelected = bSelected;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Unexpected exception thrown by CasiusXMLFileGPSs constructor.");
            }
        }

        public double StarboardOffset
        {
            set { m_dAntennaStarboardOffsetMetres = value; }
            get { return m_dAntennaStarboardOffsetMetres; }
        }

        public double ForwardOffset
        {
            set { m_dAntennaForwardOffsetMetres = value; }
            get { return m_dAntennaForwardOffsetMetres; }
        }

        public double HeightOffset
        {
            set { m_dAntennaHeightOffsetMetres = value; }
            get { return m_dAntennaHeightOffsetMetres; }
        }

        public double PositionError
        {
            set { m_dAntennaPositionError = value; }
            get { return m_dAntennaPositionError; }
        }

        public double HeightError
        {
            set { m_dAntennaHeightError = value; }
            get { return m_dAntennaHeightError; }
        }

        /// <summary>
        /// Returns an element the caller must append. On an exception the error is logged and a
        /// null or partly written element comes back. The base is written first, so the base fields
        /// come before the antenna values in the element.
        /// </summary>
        public XmlElement CreateGNSS(XmlDocument doc)
        {
            XmlElement eGNSS = null;
            try
            {
                eGNSS = doc.CreateElement("GNSS");
                base.SaveInstrument(ref doc, ref eGNSS);

                XMLHelper.SaveElement(ref doc, ref eGNSS, "AntennaStarboardOffset", m_dAntennaStarboardOffsetMetres);
                XMLHelper.SaveElement(ref doc, ref eGNSS, "AntennaForwardOffset", m_dAntennaForwardOffsetMetres);
                XMLHelper.SaveElement(ref doc, ref eGNSS, "AntennaHeightOffset", m_dAntennaHeightOffsetMetres);
                XMLHelper.SaveElement(ref doc, ref eGNSS, "AntennaPositionError", m_dAntennaPositionError);
                XMLHelper.SaveElement(ref doc, ref eGNSS, "AntennaHeightError", m_dAntennaHeightError);

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return eGNSS;
        }

        /// <summary>
        /// Collects every GNSS element at any depth below element; tag matching is exact, so
        /// GNSSRecord elements are not picked up. Each one is filled by LoadInstrument first, then
        /// the five antenna values, with NaN passed as their defaults. With a null element or no
        /// matches, a warning is logged and the empty list is returned.
        /// </summary>
        public static List<Casius2XMLFileGNSSs> LoadGNSSs(XmlElement element)
        {
            List<Casius2XMLFileGNSSs> GNSSs = new List<Casius2XMLFileGNSSs>();
            bool bOk = false;
            if (element != null)
            {

                foreach (object elem in element.GetElementsByTagName("GNSS"))
                {
                    XmlElement eGPS = elem as XmlElement;
                    if (eGPS != null)
                    {
                        Casius2XMLFileGNSSs GNSS = new Casius2XMLFileGNSSs();
                        Casius2XMLInstrument.LoadInstrument(eGPS, GNSS);

                        GNSS.m_dAntennaStarboardOffsetMetres = XMLHelper.LoadElement(eGPS, "AntennaStarboardOffset", Double.NaN, true);
                        GNSS.m_dAntennaForwardOffsetMetres = XMLHelper.LoadElement(eGPS, "AntennaForwardOffset", Double.NaN, true);
                        GNSS.m_dAntennaHeightOffsetMetres = XMLHelper.LoadElement(eGPS, "AntennaHeightOffset", Double.NaN, true);
                        GNSS.m_dAntennaPositionError = XMLHelper.LoadElement(eGPS, "AntennaPositionError", Double.NaN, true);
                        GNSS.m_dAntennaHeightError = XMLHelper.LoadElement(eGPS, "AntennaHeightError", Double.NaN, true);

                        GNSSs.Add(GNSS);
                        bOk = true;
                    }
                }
            }

            if (bOk == false)
            {
                WindowsEvent.Log("CasiusXMLFileGPSs.LoadGNSSs Failed", EventLogEntryType.Warning);
            }

            return GNSSs;
        }

        /// <summary>
        /// base.Clone fills the inherited state of the new object; the five doubles below are then
        /// copied by value.
        /// </summary>
        public Casius2XMLFileGNSSs Clone()
        {
            Casius2XMLFileGNSSs gnss = new Casius2XMLFileGNSSs();
            base.Clone(gnss);

            gnss.m_dAntennaStarboardOffsetMetres = m_dAntennaStarboardOffsetMetres;
            gnss.m_dAntennaForwardOffsetMetres = m_dAntennaForwardOffsetMetres;
            gnss.m_dAntennaHeightOffsetMetres = m_dAntennaHeightOffsetMetres;
            gnss.m_dAntennaPositionError = m_dAntennaPositionError;
            gnss.m_dAntennaHeightError = m_dAntennaHeightError;

            return gnss;
        }
    }
}
