/*
 * Keeps the identity and status of one application instance in private fields behind plain get/set
 * properties. The copy constructor makes a separate copy, including new end point objects.
 * SaveToXMLString writes everything except LastUpdateTime as attributes of a single "II" element.
 * LoadFromXML reads the same attribute names back and uses a default for any attribute that is
 * missing. An instance written by SaveToXMLString and read back by LoadFromXML therefore matches
 * the original in every property except LastUpdateTime.
 */
using System;
using System.Net;
#pragma warning disable 1591

using Ixmebex.Helpers;
using Ixmebex.Security;
using System.Xml;

namespace Ixmebex
{
    /// <summary>
    /// Binary serialization writes every field except m_LastUpdateTime, which is marked
    /// NonSerialized below.
    /// </summary>
    [Serializable()]
    public class InstanceInfo
    {
        string m_Name = String.Empty;
        string m_User = String.Empty;
        string m_Version = String.Empty;

        bool m_LocalUIRunning = false;
        bool m_DeNovoCoreRunning = false;

		/// <summary>
		/// Minus one is also the fallback LoadFromXML uses when the HiD attribute is absent, so a
		/// fresh object and one loaded without an identifier hold the same value.
		/// </summary>
		Int64 m_HagglerID = -1;

		IPEndPoint m_HagglerEndPoint = null;
		IPEndPoint m_DualRedundantProtocolEndPoint = null;

        InstanceState m_State = InstanceState.Unassigned;

        eDeNovoProductType m_ApplicationStartupType = eDeNovoProductType.Drone;

        /// <summary>
        /// Minus one is also the fallback LoadFromXML uses when the HVal attribute is absent.
        /// </summary>
        Int64 m_nHaggledValue = -1;

        /// <summary>
        /// This field is excluded from binary serialization and is never written to XML, so it only
        /// travels through the copy constructor; a deserialized object gets default(DateTime),
        /// which equals DateTime.MinValue.
        /// </summary>
        [NonSerialized]
        DateTime m_LastUpdateTime = DateTime.MinValue;

        /// <summary>
        /// Application instance name.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Windows username.
        /// </summary>
        public string User
        {
            get { return m_User; }
            set { m_User = value; }
        }

        /// <summary>
        /// Application version.
        /// </summary>
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        /// <summary>
		/// Local user interface is running.
        /// </summary>
        public bool LocalUIRunning
        {
            get { return m_LocalUIRunning; }
            set { m_LocalUIRunning = value; }
        }

        /// <summary>
        /// Primary calculation library (De Novo Core) is running.
        /// </summary>
        public bool DeNovoCoreRunning
        {
            get { return m_DeNovoCoreRunning; }
            set { m_DeNovoCoreRunning = value; }
        }

        /// <summary>
        /// Identifier of the Haggler in this instance.
        /// </summary>
        public Int64 HagglerID
        {
            get { return m_HagglerID; }
            set { m_HagglerID = value; }
        }

        /// <summary>
        /// End point for communicating to Haggler that runs in this local application instance.
        /// </summary>
        public IPEndPoint HagglerEndPoint
        {
            get { return m_HagglerEndPoint; }
            set { m_HagglerEndPoint = value; }
        }

        /// <summary>
        /// End point for the dual redundant protocol of this application instance.
        /// </summary>
        public IPEndPoint DualRedundantProtocolEndPoint
        {
            get { return m_DualRedundantProtocolEndPoint; }
            set { m_DualRedundantProtocolEndPoint = value; }
        }
        
        /// <summary>
        /// Instance state reflects whether it is available for, participating in or excluded from/not-asked-for (due to license conflict, other reasons).
        /// </summary>
        public InstanceState State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        /// <summary>
        /// Application type the application was started as.
        /// </summary>
        public eDeNovoProductType ApplicationStartupType
        {
            get { return m_ApplicationStartupType; }
            set { m_ApplicationStartupType = value; }
        }

        /// <summary>
        /// Haggled value, shared and equal for all instances in use.
        /// </summary>
        public Int64 HaggledValue
        {
            get { return m_nHaggledValue; }
            set { m_nHaggledValue = value; }
        }

        /// <summary>
        /// Last time this object was updated. Used to determine whether to remove instances that haven't indicated any updates for some time.
        /// </summary>
        public DateTime LastUpdateTime
        {
            get { return m_LastUpdateTime; }
            set { m_LastUpdateTime = value; }
        }

		public InstanceInfo()
		{
		}

        /// <summary>
        /// Copies every property from source; a null source throws NullReferenceException on the
        /// first read.
        /// </summary>
        public InstanceInfo(InstanceInfo source)
        {
            Name = source.Name;
            User = source.User;
            Version = source.Version;

            m_nHaggledValue = source.HaggledValue;

            DeNovoCoreRunning = source.DeNovoCoreRunning;
			LocalUIRunning = source.LocalUIRunning;
			HagglerID = source.HagglerID;

            ApplicationStartupType = source.ApplicationStartupType;

            if (source.HagglerEndPoint != null)
			{
				// The address is rebuilt from its bytes, so the copy holds its own IPAddress and
				// IPEndPoint objects and later changes to the source's end points do not reach it.
				HagglerEndPoint = new IPEndPoint(new IPAddress(source.HagglerEndPoint.Address.GetAddressBytes()), source.HagglerEndPoint.Port);
			}
			else
			{
				HagglerEndPoint = null;
			}

            // A null end point stays null in the copy, matching how ToString and SaveToXMLString
            // treat an absent end point.
            if (source.DualRedundantProtocolEndPoint != null)
            {
                DualRedundantProtocolEndPoint = new IPEndPoint(new IPAddress(source.DualRedundantProtocolEndPoint.Address.GetAddressBytes()), source.DualRedundantProtocolEndPoint.Port);
            }
            else
            {
                DualRedundantProtocolEndPoint = null;
            }

            // The copy constructor is the only member that carries LastUpdateTime over; the XML
            // round trip drops it.
            LastUpdateTime = source.LastUpdateTime;
			State = source.State;
        }

		/// <summary>
		/// String representation of disocvered instance.
		/// </summary>
		/// <returns>Instance description.</returns>
		public override string ToString()
		{
			// A missing end point is shown as dashes, so the slash-separated fields keep their
			// positions.
			string HagglerEndPointString = (HagglerEndPoint != null) ? HagglerEndPoint.ToString() : "---------";

            string DualRedundantProtocolEndPointString = (DualRedundantProtocolEndPoint != null) ? DualRedundantProtocolEndPoint.ToString() : "---------";

            string DeNovoCoreRunningString = "DeNovoCoreRunning=" + DeNovoCoreRunning.ToString();
            string LocalUIRunningString = "LocalUIRunning=" + LocalUIRunning.ToString();
            // Name, User and Version must be non-null here, because ToUpper is called on them. In
            // the custom date format, "/" and ":" are replaced by the current culture's
            // separators. With the MinValue default on an invariant culture, the line begins
            // "0001/01/01 00:00:00 / ".
            return LastUpdateTime.ToString("yyyy/MM/dd HH:mm:ss") + " / " + Name.ToUpper() + " / " + User.ToUpper() + " / " + Version.ToUpper() + " / " + HagglerEndPointString + " / " + State.ToString() + " / " + HagglerID.ToString() + " / " + HaggledValue.ToString() + " / " + DeNovoCoreRunningString + " / " + LocalUIRunningString + " / " + DualRedundantProtocolEndPointString;
		}

        /// <summary>
        /// Writes object data into the string as XML.
        /// </summary>
        /// <returns>Formatted to XML string that reflect object's data.</returns>
        public string SaveToXMLString()
        {
            XmlDocument doc = new XmlDocument();
            // The short element and attribute names keep the string compact; LoadFromXML accepts
            // only a root named "II".
            XmlElement X = doc.CreateElement("II");

            doc.AppendChild(X);

            XMLHelper.SaveEnumAttribute(ref doc, ref X, "Stat", State);
            XMLHelper.SaveAttribute(ref doc, ref X, "Nm", Name);
            XMLHelper.SaveAttribute(ref doc, ref X, "Usr", User);

            XMLHelper.SaveEnumAttribute(ref doc, ref X, "Prod", ApplicationStartupType);
            XMLHelper.SaveAttribute(ref doc, ref X, "Ver", Version);
            // Reads the backing fields directly, which gives the same values as the LocalUIRunning
            // and DeNovoCoreRunning properties.
            XMLHelper.SaveAttribute(ref doc, ref X, "UIrn", m_LocalUIRunning);
            XMLHelper.SaveAttribute(ref doc, ref X, "CRrn", m_DeNovoCoreRunning);

            XMLHelper.SaveAttribute(ref doc, ref X, "HiD", HagglerID);
            XMLHelper.SaveAttribute(ref doc, ref X, "HVal", HaggledValue);

            // When an end point is null, its attributes are left out completely. On loading, a
            // missing Adr falls back to "???", which fails to parse, so the end point comes back
            // as null.
            if (HagglerEndPoint != null)
            {
                XMLHelper.SaveAttribute(ref doc, ref X, "Adr", HagglerEndPoint.Address.ToString());
                // IPEndPoint limits Port to 0 through 65535, so the ushort cast keeps the value
                // intact.
                XMLHelper.SaveAttribute(ref doc, ref X, "Pt", (ushort)HagglerEndPoint.Port);
            }

            if (DualRedundantProtocolEndPoint != null)
            {
                XMLHelper.SaveAttribute(ref doc, ref X, "DrAdr", DualRedundantProtocolEndPoint.Address.ToString());
                XMLHelper.SaveAttribute(ref doc, ref X, "DrPt", (ushort)DualRedundantProtocolEndPoint.Port);
            }

            // No XML declaration is added, so InnerXml is only the element itself, for example <II
            // Stat="..." Nm="..." ... />.
            return doc.InnerXml;
        }

        /// <summary>
        /// Loads data from given XML text.
        /// </summary>
        /// <param name="XmlStr">XML string containing information.</param>
        /// <returns>TRUE - data has been read properly</returns>
        public bool LoadFromXML(string XmlStr)
        {
            bool bWasLoaded = false;
            XmlDocument doc = new XmlDocument();

            // Malformed text makes LoadXml throw XmlException, which this method does not catch,
            // so the exception reaches the caller.
            doc.LoadXml(XmlStr);

            if (doc.DocumentElement == null)
                return false;

            // A root with any other name leaves every property unchanged and returns false.
            if (doc.DocumentElement.Name == "II")
            {
                XmlElement X = doc.DocumentElement;

                // Each property is overwritten in turn, using the given default when its attribute
                // is absent. A partly filled element therefore still replaces the earlier values.
                State = XMLHelper.LoadEnumAttribute(X, "Stat", InstanceState.Unassigned);
                Name = XMLHelper.LoadAttribute(X, "Nm", "???");
                User = XMLHelper.LoadAttribute(X, "Usr", "???");

                ApplicationStartupType = XMLHelper.LoadEnumAttribute(X, "Prod", eDeNovoProductType.Drone);

                Version = XMLHelper.LoadAttribute(X, "Ver", "???", false);
                LocalUIRunning = XMLHelper.LoadAttribute(X, "UIrn", false);
                DeNovoCoreRunning = XMLHelper.LoadAttribute(X, "CRrn", false);

                HagglerID = XMLHelper.LoadAttribute(X, "HiD", (Int64)(-1));
                HaggledValue = XMLHelper.LoadAttribute(X, "HVal", (Int64)(-1));

                // "???" is not a valid address, so a missing attribute leads to the TryParse
                // failure branch below.
                string AddrS = XMLHelper.LoadAttribute(X, "Adr", "???");
                ushort PortS = XMLHelper.LoadAttribute(X, "Pt", (ushort)0);

                string DrAddrS = XMLHelper.LoadAttribute(X, "DrAdr", "???", false);
                ushort DrPortS = XMLHelper.LoadAttribute(X, "DrPt", (ushort)0, false);

                IPAddress tmpAddr = null;

                // The result depends only on whether the addresses parse; the other attributes
                // always fall back to defaults and never cause a failure.
                if (IPAddress.TryParse(AddrS, out tmpAddr))
                {
                    HagglerEndPoint = new IPEndPoint(tmpAddr, PortS);
                    bWasLoaded = true;
                }
                else
                {
                    HagglerEndPoint = null;
                    bWasLoaded = false;
                }

                IPAddress tmpAddrDr = null;

                if (IPAddress.TryParse(DrAddrS, out tmpAddrDr))
                {
                    DualRedundantProtocolEndPoint = new IPEndPoint(tmpAddrDr, DrPortS);
                    bWasLoaded = true;
                }
                else
                {
                    // The flag is not touched here, so a missing dual redundant address keeps
                    // whatever result the Haggler address produced.
                    DualRedundantProtocolEndPoint = null;
                }
            }

            return bWasLoaded;
        }
    }
}
