/*
 * Holds one transceiver's device number, range error, mounting offsets, depth and alignment
 * corrections as fields on top of the inherited instrument values. CreateTransceiver writes the
 * base instrument values and then each field as a named child of a new "Transceiver" element.
 * LoadTransceivers walks an XML tree the other way and builds one object per "Transceiver" element
 * it finds. Clone builds an independent copy. The class keeps no shared state, and its methods can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixmebex.Helpers;
using System.Diagnostics;

namespace Ixmebex.Casius
{
    /// <summary>
    /// Holds details of a Casius transceiver that parameters are stored and retrieved from XML
    /// </summary>
    [Serializable]
    public class Casius2XMLFileTransceiver : Casius2XMLInstrument
    {
        // Members
        //
        private string m_sDeviceNumber = "";
        /// <summary>
        /// Zero after the parameterless constructor, but NaN after LoadTransceivers when the XML
        /// has no value, so zero and NaN are both possible "unset" states.
        /// </summary>
        private double m_dRangeErrorMetres;
        private double m_dTransceiverStarboardOffsetMetres;
        private double m_dTransceiverForwardOffsetMetres;
        private double m_dTransceiverDepthOffsetMetres;
        private double m_dTransceiverDepthMetres;
        private double m_dTransceiverDepthErrorMetres;
        private double m_dTransceiverOffsetErrorMetres;
        /// <summary>
        /// The three alignment corrections are kept in degrees, while the other doubles are kept in
        /// metres.
        /// </summary>
        private double m_dTransceiverToShipPitchCorrectionDegrees;
        private double m_dTransceiverToShipRollCorrectionDegrees;
        private double m_dTransceiverToShipHeadingCorrectionDegrees;

        // Constructors
        //
        /// <summary>
        /// Creates an empty Transceiver instance
        /// </summary>
        public Casius2XMLFileTransceiver() { }

        /// <summary>
        /// Creates a Transceiver and initialises its data members to the passed values
        /// </summary>
        public Casius2XMLFileTransceiver(long nTcvrUID, string sName, string sDeviceNum, double dRangeErrorMetres, double dStbdOffsetMetres, double dFwdOffsetMetres, double dDepthOffsetMetres, double dDepthMetres,
                        double dOffsetErrorMetres, double dDepthErrorMetres,
                        double dPitchCorrectionDegrees, double dRollCorrectionDegrees, double dHeadingCorrectionDegrees)
            : base(nTcvrUID, sName)
        {
            // Logging
            try
            {
                // Parameters are assigned by name rather than by position: dOffsetErrorMetres
                // comes before dDepthErrorMetres in the signature, but the fields are declared the
                // other way round.
                m_sDeviceNumber                 = sDeviceNum;
                m_dRangeErrorMetres             = dRangeErrorMetres;
                m_dTransceiverStarboardOffsetMetres   = dStbdOffsetMetres;
                m_dTransceiverForwardOffsetMetres     = dFwdOffsetMetres;
                m_dTransceiverDepthOffsetMetres       = dDepthOffsetMetres;
                m_dTransceiverDepthMetres       = dDepthMetres;
                m_dTransceiverDepthErrorMetres  = dDepthErrorMetres;
                m_dTransceiverOffsetErrorMetres = dOffsetErrorMetres;

                m_dTransceiverToShipPitchCorrectionDegrees   = dPitchCorrectionDegrees;
                m_dTransceiverToShipRollCorrectionDegrees    = dRollCorrectionDegrees;
                m_dTransceiverToShipHeadingCorrectionDegrees = dHeadingCorrectionDegrees;        
            }
            catch (Exception ed)
            {
                WindowsEvent.Log(ed, "Unexpected exception thrown by Casius2XMLFileTransceiver constructor.");
            }
        }

        // Properties
        //
        public string DeviceNumber
        {
            get { return m_sDeviceNumber; }
            set { m_sDeviceNumber = value; }
        }

        /// <summary>
        /// Read-only: RangeErrorMetres can only be set through the full constructor,
        /// LoadTransceivers or Clone.
        /// </summary>
        public double RangeErrorMetres
        {
            get { return m_dRangeErrorMetres; }
        }

        public double StarboardOffset
        {
            get { return m_dTransceiverStarboardOffsetMetres; }
            set { m_dTransceiverStarboardOffsetMetres = value; }
        }

        public double ForwardOffset
        {
            get { return m_dTransceiverForwardOffsetMetres; }
            set { m_dTransceiverForwardOffsetMetres = value; }
        }

        public double DepthOffset
        {
            get { return m_dTransceiverDepthOffsetMetres; }
            set { m_dTransceiverDepthOffsetMetres = value; }
        }

        /// <summary>
        /// Read-only like RangeErrorMetres, whereas DepthOffset and DepthError have setters.
        /// </summary>
        public double Depth
        {
            get { return m_dTransceiverDepthMetres; }
        }

        public double DepthError
        {
            get { return m_dTransceiverDepthErrorMetres; }
            set { m_dTransceiverDepthErrorMetres = value; }
        }

        public double OffsetError
        {
            get { return m_dTransceiverOffsetErrorMetres; }
            set { m_dTransceiverOffsetErrorMetres = value; }
        }

        public double TransceiverToShipPitchCorrection
        {
            get { return m_dTransceiverToShipPitchCorrectionDegrees; }
            set { m_dTransceiverToShipPitchCorrectionDegrees = value; }
        }

        public double TransceiverToShipRollCorrection
        {
            get { return m_dTransceiverToShipRollCorrectionDegrees; }
            set { m_dTransceiverToShipRollCorrectionDegrees = value; }
        }

        public double TransceiverToShipHeadingCorrection
        {
            get { return m_dTransceiverToShipHeadingCorrectionDegrees; }
            set { m_dTransceiverToShipHeadingCorrectionDegrees = value; }
        }


        /// <summary>
        /// Creates an XML element object that contains the data member values for a Transceiver 
        /// (held in an XmlFile) datatype
        /// 
        /// <para/>Will be added to the senior XmlElement object (within XmlDocument)
        /// </summary>
        /// <param name="doc">the XmlDocument that the new elements will eventually be added to (a new element must always belong to a document) </param>
        /// <returns>XmlElement for Transceiver details</returns>
        public XmlElement CreateTransceiver(XmlDocument doc)
        {
            // Stays null if doc is null, because doc.CreateElement then throws, the catch logs it,
            // and null is returned.
            XmlElement element = null;

            //Logging
            try
            {
                element = doc.CreateElement("Transceiver");
                // The base instrument values are written first, so they appear before the
                // transceiver's own child elements.
                base.SaveInstrument(ref doc, ref element);
                // A null device number writes no DeviceNumber element at all, but an empty string
                // still writes one.
                if (m_sDeviceNumber != null)
                {
                    XMLHelper.SaveElement(ref doc, ref element, "DeviceNumber", m_sDeviceNumber);
                }

                // These element names must match the names read back in LoadTransceivers, or a
                // round trip loses the value.
                XMLHelper.SaveElement(ref doc, ref element, "RangeError", m_dRangeErrorMetres);
                
                XMLHelper.SaveElement(ref doc, ref element, "TransceiverStarboardOffset", m_dTransceiverStarboardOffsetMetres);
                XMLHelper.SaveElement(ref doc, ref element, "TransceiverForwardOffset", m_dTransceiverForwardOffsetMetres);
                XMLHelper.SaveElement(ref doc, ref element, "TransceiverDepthOffset", m_dTransceiverDepthOffsetMetres);
                XMLHelper.SaveElement(ref doc, ref element, "TransceiverDepth", m_dTransceiverDepthMetres);

                XMLHelper.SaveElement(ref doc, ref element, "TransceiverOffsetError", m_dTransceiverOffsetErrorMetres);
                XMLHelper.SaveElement(ref doc, ref element, "TransceiverDepthError", m_dTransceiverDepthErrorMetres);

                XMLHelper.SaveElement(ref doc, ref element, "TransceiverToShipPitchCorrection", m_dTransceiverToShipPitchCorrectionDegrees);
                XMLHelper.SaveElement(ref doc, ref element, "TransceiverToShipRollCorrection",  m_dTransceiverToShipRollCorrectionDegrees);
                XMLHelper.SaveElement(ref  doc, ref  element, "TransceiverToShipHeadingCorrection", m_dTransceiverToShipHeadingCorrectionDegrees);
            }
            catch (Exception ed)
            {
                // If a later SaveElement throws, the partly filled element is still returned, so
                // callers may receive a Transceiver element missing some children.
                WindowsEvent.Log(ed);
            }
            // The element belongs to doc but has not been appended anywhere, so the caller must
            // insert it into the tree.
            return element;
        }


        /// <summary>
        /// Creates a new collection of Transceivers from that XML block (XmlHelper.Load calls this function)
        /// </summary>
        /// <param name="element">an XmlElement containing the senior data object leading down to the Transceiver</param>
        public static List<Casius2XMLFileTransceiver> LoadTransceivers(XmlElement element)
        {
            // The result is never null: callers always get a list, which is empty when nothing is
            // found.
            List<Casius2XMLFileTransceiver> transceiverCollection = new List<Casius2XMLFileTransceiver>();
            bool bSuccess = false;
            if (element != null)
            {
                // GetElementsByTagName searches all descendants, not just direct children, and
                // never includes element itself. For example, a root holding two Transceiver
                // children yields a list of two, and a Transceiver nested deeper is picked up as
                // well.
                foreach (object nodeObject in element.GetElementsByTagName("Transceiver"))
                {
                    XmlElement subElement = nodeObject as XmlElement;
                    if (subElement != null)
                    {
                        // The parameterless constructor starts every double at zero, and each one
                        // is then overwritten below.
                        Casius2XMLFileTransceiver subObject = new Casius2XMLFileTransceiver();
                        // The inherited instrument values are read from the same subElement before
                        // the transceiver-specific children.
                        Casius2XMLInstrument.LoadInstrument(subElement, subObject);
                        // A null fallback is passed here, which matches CreateTransceiver skipping
                        // the DeviceNumber element when the value is null.
                        subObject.m_sDeviceNumber                        = XMLHelper.LoadElement(subElement, "DeviceNumber", (string)null, true);
                        // NaN is passed as the fallback for every double, so a value that cannot
                        // be read can be told apart from a real zero.
                        subObject.m_dRangeErrorMetres                    = XMLHelper.LoadElement(subElement, "RangeError", Double.NaN, true);
                        subObject.m_dTransceiverStarboardOffsetMetres    = XMLHelper.LoadElement(subElement, "TransceiverStarboardOffset", Double.NaN, true);
                        subObject.m_dTransceiverForwardOffsetMetres      = XMLHelper.LoadElement(subElement, "TransceiverForwardOffset", Double.NaN, true);
                        subObject.m_dTransceiverDepthOffsetMetres        = XMLHelper.LoadElement(subElement, "TransceiverDepthOffset", Double.NaN, true);
                        subObject.m_dTransceiverDepthMetres              = XMLHelper.LoadElement(subElement, "TransceiverDepth", Double.NaN, true);
                        subObject.m_dTransceiverOffsetErrorMetres        = XMLHelper.LoadElement(subElement, "TransceiverOffsetError", Double.NaN, true);
                        subObject.m_dTransceiverDepthErrorMetres         = XMLHelper.LoadElement(subElement, "TransceiverDepthError", Double.NaN, true);
                        subObject.m_dTransceiverToShipPitchCorrectionDegrees    = XMLHelper.LoadElement(subElement, "TransceiverToShipPitchCorrection", Double.NaN, true);
                        subObject.m_dTransceiverToShipRollCorrectionDegrees     = XMLHelper.LoadElement(subElement, "TransceiverToShipRollCorrection", Double.NaN, true);
                        subObject.m_dTransceiverToShipHeadingCorrectionDegrees  = XMLHelper.LoadElement(subElement, "TransceiverToShipHeadingCorrection", Double.NaN, true);
                        transceiverCollection.Add(subObject);
                        // Set once any transceiver has been read, so the warning below fires only
                        // when element is null or holds no Transceiver elements.
                        bSuccess = true;
                    }
                }
            }
            if (!bSuccess)
            {
                // Logged as a warning rather than thrown, and the empty list is still returned.
                WindowsEvent.Log("CasiusXMLFileGPSs.LoadGNSSs Failed", EventLogEntryType.Warning);
            }
            return transceiverCollection;
        }

        //Cloning
        public Casius2XMLFileTransceiver Clone()
        {
            // The parameterless constructor is used, so the base constructor that takes the UID
            // and name is not run for the clone.
            Casius2XMLFileTransceiver clone = new Casius2XMLFileTransceiver();
 
            // The new object is passed to the base class's Clone, so the inherited instrument
            // values are handled before the transceiver fields below.
            base.Clone(clone);

            // Every field is either a double or an immutable string, so changing the clone's
            // fields afterwards never changes the original's.
            clone.m_sDeviceNumber = m_sDeviceNumber;
            clone.m_dRangeErrorMetres = m_dRangeErrorMetres;
            clone.m_dTransceiverStarboardOffsetMetres = m_dTransceiverStarboardOffsetMetres;
            clone.m_dTransceiverForwardOffsetMetres = m_dTransceiverForwardOffsetMetres;
            clone.m_dTransceiverDepthOffsetMetres = m_dTransceiverDepthOffsetMetres;
            clone.m_dTransceiverDepthMetres = m_dTransceiverDepthMetres;
            clone.m_dTransceiverDepthErrorMetres = m_dTransceiverDepthErrorMetres;
            clone.m_dTransceiverOffsetErrorMetres = m_dTransceiverOffsetErrorMetres;
            clone.m_dTransceiverToShipPitchCorrectionDegrees = m_dTransceiverToShipPitchCorrectionDegrees;
            clone.m_dTransceiverToShipRollCorrectionDegrees = m_dTransceiverToShipRollCorrectionDegrees;
            clone.m_dTransceiverToShipHeadingCorrectionDegrees = m_dTransceiverToShipHeadingCorrectionDegrees;

            // Returns the derived type directly, so callers need no cast.
            return clone;
        }


    }

}
