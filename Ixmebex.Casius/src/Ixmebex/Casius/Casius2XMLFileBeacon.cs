/*
 * Describes one seabed beacon as an instrument. The base class Casius2XMLInstrument receives the
 * UID and name, and this class adds the received signal, latitude, longitude, depth, position and
 * depth error estimates, and a UTM zone. CreateBeacon first writes the base part through
 * SaveInstrument and then its own fields into one Beacon element. LoadBeacons reverses this with
 * LoadInstrument for each Beacon element, and Clone copies the base part with the base Clone
 * before copying the beacon fields. Depth is made positive only on load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Ixmebex.Casius
{
    /// <summary>
    /// The attribute marks the fields below for runtime serialization along with those of the base
    /// class.
    /// </summary>
    [Serializable()]
    public class Casius2XMLFileBeacon : Casius2XMLInstrument
    {
        /// <summary>
        /// Has no setter, so after construction or load it can change only through Clone.
        /// </summary>
        string m_sReceivedSignal = string.Empty;

        double m_dLatitude = 0.0;
        double m_dLongitude = 0.0;
        double m_dBeaconDepthMetres = 0.0;
        double m_dBeaconPositionErrorMetres = 0.0;
        double m_dBeaconDepthErrorMetres = 0.0;

        /// <summary>
        /// The constructor does not take this value. It is set only through UtmZone, the loader or
        /// Clone, so a newly constructed beacon saves an empty zone.
        /// </summary>
        string m_sUtmZone = string.Empty;

        public Casius2XMLFileBeacon()
        {
        }

        /// <summary>
        /// UID and name go to the base constructor before this body runs. The other values are
        /// stored as given, including a negative depth.
        /// </summary>
        public Casius2XMLFileBeacon(long beaconUID, string sName, string sReceivedSignal, double dLatitude, double dLongitude, double dBeaconDepthMetres, double dBeaconPositionErrorMetres, double dBeaconDepthErrorMetres)
            : base(beaconUID, sName)
        {
            try
            {
                m_sReceivedSignal = sReceivedSignal;
                m_dLatitude = dLatitude;
                m_dLongitude = dLongitude;
                m_dBeaconDepthMetres = dBeaconDepthMetres;                
                m_dBeaconPositionErrorMetres = dBeaconPositionErrorMetres;
                m_dBeaconDepthErrorMetres = dBeaconDepthErrorMetres;
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex, "Unexpected exception thrown by Casius2XMLFileBeacon constructor.");
            }
        }

        public string ReceivedSignal
        {
            get { return m_sReceivedSignal; }
        }

        public double Latitude
        {
            get { return m_dLatitude; }
            set { m_dLatitude = value; }
        }

        public double Longitude
        {
            get { return m_dLongitude; }
            set { m_dLongitude = value; }
        }

        /// <summary>
        /// The setter stores the value as given. Only LoadBeacons applies Math.Abs to depth.
        /// </summary>
        public double Depth
        {
            get { return m_dBeaconDepthMetres; }
            set { m_dBeaconDepthMetres = value; }
        }

        public double PositionError
        {
            get { return m_dBeaconPositionErrorMetres; }
            set { m_dBeaconPositionErrorMetres = value; }
        }

        public double DepthError
        {
            get { return m_dBeaconDepthErrorMetres; }
            set { m_dBeaconDepthErrorMetres = value; }
        }

        public string UtmZone
        {
            get { return m_sUtmZone; }
            set { m_sUtmZone = value; }
        }

        /// <summary>
        /// Returns a Beacon element that is not yet attached. The result is null if doc is null,
        /// and the element is only partly filled if a later write fails; the exception is logged
        /// either way.
        /// </summary>
        public XmlElement CreateBeacon(XmlDocument doc)
        {
            XmlElement element = null;
            try
            {

                element = doc.CreateElement("Beacon");

                // The base fields are written first into the same element, so LoadBeacons can read
                // them back from the same child with LoadInstrument.
                SaveInstrument(ref doc, ref element);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "ReceivedSignal", m_sReceivedSignal);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Latitude", m_dLatitude);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "Longitude", m_dLongitude);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "BeaconDepth", m_dBeaconDepthMetres);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "BeaconPositionError", m_dBeaconPositionErrorMetres);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "BeaconDepthError", m_dBeaconDepthErrorMetres);

                Helpers.XMLHelper.SaveElement(ref doc, ref element, "UtmZone", m_sUtmZone);
            }
            catch (Exception exception)
            {
                Helpers.WindowsEvent.Log(exception);
            }

            return element;
        }

        /// <summary>
        /// Each Beacon element at any depth under element becomes one beacon, in document order and
        /// without sorting. A null or empty container returns an empty list and logs a warning.
        /// </summary>
        public static List<Casius2XMLFileBeacon> LoadBeacons(XmlElement element)
        {
            List<Casius2XMLFileBeacon> beacons = new List<Casius2XMLFileBeacon>();

            bool found = false;

            if (element != null)
            {
                foreach (object item in element.GetElementsByTagName("Beacon"))
                {
                    XmlElement child = item as XmlElement;

                    if (child != null)
                    {
                        Casius2XMLFileBeacon beacon = new Casius2XMLFileBeacon();

                        // Fills the inherited part of the new beacon from the same child before
                        // its own fields are read.
                        LoadInstrument(child, beacon);

                        beacon.m_sReceivedSignal = Helpers.XMLHelper.LoadElement(child, "ReceivedSignal", "", true);

                        beacon.m_dLatitude = Helpers.XMLHelper.LoadElement(child, "Latitude", double.NaN, true);

                        beacon.m_dLongitude = Helpers.XMLHelper.LoadElement(child, "Longitude", double.NaN, true);

                        // Depth is stored as an absolute value, so both -42.5 and 42.5 load as
                        // 42.5. A missing depth stays NaN, because Math.Abs(NaN) is NaN.
                        beacon.m_dBeaconDepthMetres = Math.Abs(Helpers.XMLHelper.LoadElement(child, "BeaconDepth", double.NaN, true));

                        beacon.m_dBeaconPositionErrorMetres = Helpers.XMLHelper.LoadElement(child, "BeaconPositionError", double.NaN, true);

                        beacon.m_dBeaconDepthErrorMetres = Helpers.XMLHelper.LoadElement(child, "BeaconDepthError", double.NaN, true);
                        // Unlike the other fields, the zone is read with false as the last
                        // argument and an empty string as its fallback.
                        beacon.m_sUtmZone = Helpers.XMLHelper.LoadElement(child, "UtmZone", string.Empty, false);

                        beacons.Add(beacon);

                        found = true;
                    }
                }
            }

            if (!found)
            {
                Helpers.WindowsEvent.Log("Casius2XMLFileBeacon.LoadBeacons Failed", EventLogEntryType.Warning);
            }

            return beacons;
        }

        /// <summary>
        /// Builds the copy with the empty constructor, lets the base Clone(beacon) fill the
        /// inherited part, then copies every beacon field. Strings are shared, but they are
        /// immutable, so a setter on one object does not change the other.
        /// </summary>
        public Casius2XMLFileBeacon Clone()
        {
            Casius2XMLFileBeacon beacon = new Casius2XMLFileBeacon();

            Clone(beacon);

            beacon.m_sReceivedSignal = this.m_sReceivedSignal;

            beacon.m_dLatitude = this.m_dLatitude;

            beacon.m_dLongitude = this.m_dLongitude;

            beacon.m_dBeaconDepthMetres = this.m_dBeaconDepthMetres;

            beacon.m_dBeaconPositionErrorMetres = this.m_dBeaconPositionErrorMetres;

            beacon.m_dBeaconDepthErrorMetres = this.m_dBeaconDepthErrorMetres;

            beacon.m_sUtmZone = this.m_sUtmZone;

            return beacon;
        }

    }
}
