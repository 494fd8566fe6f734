/*
 * Holds one timed acoustic measurement between up to three nodes, identified by UIDs, with travel
 * time, turnaround time, sigma values, Jx/Jy/Jz, QjSum, XC, SNR and SL, and moves it to and from
 * XML. CreateAcousticRecord writes every field as a child of a new AcousticRecord element. The
 * static LoadAcousticRecords rebuilds one record from every AcousticRecord element below a
 * container, writing straight into the private fields, and then sorts the records by time through
 * CompareTo. The properties only read, so a record is filled only by the full constructor or the
 * loader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Ixmebex.Casius
{
    /// <summary>
    /// The attribute marks every instance field below for runtime serialization; a field added
    /// later is included unless it is marked [NonSerialized].
    /// </summary>
    [Serializable()]
    public class Casius2XMLFileAcousticRecord : IComparable<Casius2XMLFileAcousticRecord>
    {
        /// <summary>
        /// Time is the only key CompareTo uses, so it alone decides where a record lands after
        /// LoadAcousticRecords sorts.
        /// </summary>
        Helpers.CommonTime m_Time = Helpers.CommonTime.MinValue;
        /// <summary>
        /// Node UIDs start at 0 here, but the loader passes -1 as its fallback, so a default-built
        /// record and a loaded one with a missing node hold different values.
        /// </summary>
        long m_nNode1UID = 0;
        long m_nNode2UID = 0;
        long m_nNode3UID = 0;
        /// <summary>
        /// Numeric fields start at 0.0, but the loader passes NaN as its fallback, so an unread
        /// value stays apart from a measured zero.
        /// </summary>
        double m_dTravelTimeMS = 0.0;
        double m_dTurnAroundTime = 0.0;
        double m_dJx = 0.0;
        double m_dJy = 0.0;
        double m_dJz = 0.0;
        double m_dSigmaTT = 0.0;
        double m_dSigmaUSBL = 0.0;
        double m_dQjSum = 0.0;
        double m_dXC = 0.0;
        double m_dSNR = 0.0;
        double m_dSL = 0.0;

        public Casius2XMLFileAcousticRecord()
        {
        }

        /// <summary>
        /// The argument order is not the field order: dSigmaTT comes before dJx, dJy and dJz, so
        /// callers passing arguments by position must follow this signature.
        /// </summary>
        public Casius2XMLFileAcousticRecord(Helpers.CommonTime commonTime, long nNode1UID, long nNode2UID, long nNode3UID, double dTraveltimeMS, double dTurnAroundTime, double dSigmaTT, double dJx, double dJy, double dJz, double dSigmaUSBL, double dQjSum, double dXC, double dSNR, double dSL)
        {
            m_Time = commonTime;
            m_nNode1UID = nNode1UID;
            m_nNode2UID = nNode2UID;
            m_nNode3UID = nNode3UID;
            m_dTravelTimeMS = dTraveltimeMS;
            m_dTurnAroundTime = dTurnAroundTime;
            m_dSigmaTT = dSigmaTT;
            m_dJx = dJx;
            m_dJy = dJy;
            m_dJz = dJz;
            m_dSigmaUSBL = dSigmaUSBL;
            m_dQjSum = dQjSum;
            m_dXC = dXC;
            m_dSNR = dSNR;
            m_dSL = dSL;
        }

        public Helpers.CommonTime Time
        {
            get { return m_Time; }
        }

        public long Node1Uid
        {
            get { return m_nNode1UID; }
        }

        public long Node2Uid
        {
            get { return m_nNode2UID; }
        }

        public long Node3Uid
        {
            get { return m_nNode3UID; }
        }

        public double TravelTimeMs
        {
            get { return m_dTravelTimeMS; }
        }

        public double TurnAroundTime
        {
            get { return m_dTurnAroundTime; }
        }

        public double Jx
        {
            get { return m_dJx; }
        }

        public double Jy
        {
            get { return m_dJy; }
        }

        public double Jz
        {
            get { return m_dJz; }
        }

        public double SigmaTT
        {
            get { return m_dSigmaTT; }
        }

        public double SigmaUSBL
        {
            get { return m_dSigmaUSBL; }
        }

        public double QjSum
        {
            get { return m_dQjSum; }
        }

        public double XC
        {
            get { return m_dXC; }
        }

        public double SNR
        {
            get { return m_dSNR; }
        }

        public double SL
        {
            get { return m_dSL; }
        }

        /// <summary>
        /// Builds the element in doc but does not attach it; the caller appends it, as
        /// CreateDataSet does. If doc is null, CreateElement throws, the exception is logged and
        /// null is returned. A failure after creation returns the element with only the children
        /// written so far.
        /// </summary>
        public XmlElement CreateAcousticRecord(XmlDocument doc)
        {
            XmlElement element = null;
            try
            {

                element = doc.CreateElement("AcousticRecord");

                // Time is written through CommonTime's own SaveElement, under the child name Time
                // that LoadAcousticRecords reads back with CommonTime.LoadElement.
                m_Time.SaveElement(ref doc, ref element, "Time");

                // Each child name here must match the string the loader asks for, or that value is
                // read back as its fallback.
                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Node1", m_nNode1UID);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Node2", m_nNode2UID);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Node3", m_nNode3UID);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "TravelTime", m_dTravelTimeMS);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "TurnAroundTime", m_dTurnAroundTime);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "SigmaTT", m_dSigmaTT);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Jx", m_dJx);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Jy", m_dJy);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Jz", m_dJz);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "SigmaUSBL", m_dSigmaUSBL);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "QjSum", m_dQjSum);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "XC", m_dXC);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "SNR", m_dSNR);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "SL", m_dSL);
            }
            catch (Exception exception)
            {
                Helpers.WindowsEvent.Log(exception);
            }

            return element;
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, so AcousticRecord elements nested at any
        /// depth are collected. A list is always returned and is never null: a null element, or one
        /// with no matches, gives an empty list and a warning in the event log.
        /// </summary>
        public static List<Casius2XMLFileAcousticRecord> LoadAcousticRecords(XmlElement element)
        {
            List<Casius2XMLFileAcousticRecord> acousticRecords = new List<Casius2XMLFileAcousticRecord>();

            bool found = false;

            if (element != null)
            {
                foreach (object item in element.GetElementsByTagName("AcousticRecord"))
                {
                    XmlElement child = item as XmlElement;

                    if (child != null)
                    {
                        // Built with the empty constructor and filled field by field. A static
                        // method of the class may set the private fields of an instance, so no
                        // setters are needed.
                        Casius2XMLFileAcousticRecord ar = new Casius2XMLFileAcousticRecord();

                        ar.m_Time = Helpers.CommonTime.LoadElement(child, "Time", Helpers.CommonTime.MinValue);

                        ar.m_nNode1UID = Helpers.XMLHelper.LoadElement(child, "Node1", -1L, true);

                        ar.m_nNode2UID = Helpers.XMLHelper.LoadElement(child, "Node2", -1L, true);

                        ar.m_nNode3UID = Helpers.XMLHelper.LoadElement(child, "Node3", -1L, true);

                        // Every double uses NaN as its fallback, so a value absent from the XML
                        // can be told apart with double.IsNaN.
                        ar.m_dTravelTimeMS = Helpers.XMLHelper.LoadElement(child, "TravelTime", double.NaN, true);

                        ar.m_dTurnAroundTime = Helpers.XMLHelper.LoadElement(child, "TurnAroundTime", double.NaN, true);

                        ar.m_dSigmaTT = Helpers.XMLHelper.LoadElement(child, "SigmaTT", double.NaN, true);

                        ar.m_dJx = Helpers.XMLHelper.LoadElement(child, "Jx", double.NaN, true);

                        ar.m_dJy = Helpers.XMLHelper.LoadElement(child, "Jy", double.NaN, true);

                        ar.m_dJz = Helpers.XMLHelper.LoadElement(child, "Jz", double.NaN, true);

                        ar.m_dSigmaUSBL = Helpers.XMLHelper.LoadElement(child, "SigmaUSBL", double.NaN, true);

                        ar.m_dQjSum = Helpers.XMLHelper.LoadElement(child, "QjSum", double.NaN, true);

                        ar.m_dXC = Helpers.XMLHelper.LoadElement(child, "XC", double.NaN, true);

                        ar.m_dSNR = Helpers.XMLHelper.LoadElement(child, "SNR", double.NaN, true);

                        ar.m_dSL = Helpers.XMLHelper.LoadElement(child, "SL", double.NaN, true);

                        acousticRecords.Add(ar);

                        found = true;
                    }
                }
            }

            // List.Sort calls CompareTo, so records come back in time order whatever their order
            // in the XML. The sort is not stable, so records with equal times may swap places.
            acousticRecords.Sort();

            // found is set only inside the loop. Both a null element and a container without
            // AcousticRecord children log this warning, and the empty list is still returned.
            if (!found)
            {
                Helpers.WindowsEvent.Log("Casius2XMLFileAcousticRecord.LoadAcousticRecord Failed", EventLogEntryType.Warning);
            }

            return acousticRecords;
        }

        /// <summary>
        /// Orders by Time alone through CommonTime.CompareTo. other must not be null, because
        /// other.Time is read without a check.
        /// </summary>
        public int CompareTo(Casius2XMLFileAcousticRecord other)
        {
            return m_Time.CompareTo(other.Time);
        }


    }
}
