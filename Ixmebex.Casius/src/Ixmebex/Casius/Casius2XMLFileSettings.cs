/*
 * Holds the four free-text settings of a file (vessel name, comment, application name and system
 * version) and writes or reads them as child elements of a Settings element. CreateSettings is
 * used while a document is built, LoadSettings while one is read, and Clone gives an independent
 * copy. Every value starts as an empty string.
 */
using System;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.Casius
{
    [Serializable]
    public class Casius2XMLFileSettings
    {
        private string m_sVesselName = string.Empty;
        private string m_sComments = string.Empty;
        private string m_sAppName = string.Empty;
        private string m_sSystemVersion = string.Empty;

        public Casius2XMLFileSettings()
        {
        }

        /// <summary>
        /// Returns null if CreateElement fails. Otherwise it returns the element even when a later
        /// SaveElement call fails after logging, so the element may hold only some of the four
        /// children.
        /// </summary>
        public XmlElement CreateSettings(XmlDocument doc)
        {
            XmlElement ee = null;
            try
            {
                ee = doc.CreateElement("Settings");

                XMLHelper.SaveElement(ref doc,ref ee, "VesselName", VesselName);
                XMLHelper.SaveElement(ref doc, ref ee, "Comment", Comments);
                XMLHelper.SaveElement(ref doc, ref ee, "AppName", AppName);
                XMLHelper.SaveElement(ref doc, ref ee, "SystemVersion", SystemVersion);
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }

            return ee;
        }

        /// <summary>
        /// Returns null and logs a warning when the element is null or has no Settings descendant,
        /// and the caller stores that null as it is. The Settings element only decides whether an
        /// object is built; the four values are looked up under the element that was passed in.
        /// </summary>
        public static Casius2XMLFileSettings LoadSettings(XmlElement element)
        {
            Casius2XMLFileSettings casiusXMLFileSettings = null;
            bool bLoaded = false;

            if (element != null)
            {
                XmlNodeList settingsElementList = element.GetElementsByTagName("Settings");

                if (settingsElementList.Count > 0)
                {
                    if (settingsElementList[0] is XmlElement)
                    {
                        casiusXMLFileSettings = new Casius2XMLFileSettings();
                        casiusXMLFileSettings.VesselName = XMLHelper.LoadElement(element, "VesselName", "", true);
                        casiusXMLFileSettings.Comments = XMLHelper.LoadElement(element, "Comment", "", true);

                        // A comment longer than six characters that starts with 'Tcvr=' is
                        // discarded. For example, 'Tcvr=12' (seven characters) is cleared, while
                        // 'Tcvr=1' (six characters) is kept unchanged.
                        if (casiusXMLFileSettings.Comments.Length > 6)
                        {
                            if (casiusXMLFileSettings.Comments.Substring(0, 5) == "Tcvr=")
                            {
                                casiusXMLFileSettings.Comments = "";
                            }
                        }

                        casiusXMLFileSettings.AppName = XMLHelper.LoadElement(element, "AppName", "", true);
                        casiusXMLFileSettings.SystemVersion = XMLHelper.LoadElement(element, "SystemVersion", "", true);

                        bLoaded = true;
                    }
                }
            }

            if (!bLoaded)
            {
                WindowsEvent.Log("Casius2XMLFileSettings.LoadSettings Failed", System.Diagnostics.EventLogEntryType.Warning);
            }

            return casiusXMLFileSettings;
        }

        /// <summary>
        /// The vessel name.
        /// </summary>
        public string VesselName
        {
            get
            {
                return m_sVesselName;
            }

            set
            {
                m_sVesselName = value;
            }
        }

        /// <summary>
        /// The comment associated with the data.
        /// </summary>
        public string Comments
        {
            get
            {
                return m_sComments;
            }

            set
            {
                m_sComments = value;
            }
        }

        /// <summary>
        /// The executable name of the application that created the file.
        /// </summary>
        public string AppName
        {
            get
            {
                return m_sAppName;
            }

            set
            {
                m_sAppName = value;
            }
        }

        public string SystemVersion
        {
            get
            {
                return m_sSystemVersion;
            }

            set
            {
                m_sSystemVersion = value;
            }
        }

        /// <summary>
        /// Copies field by field; strings are immutable, so sharing them does not link the two
        /// objects.
        /// </summary>
        public Casius2XMLFileSettings Clone()
        {
            var clone = new Casius2XMLFileSettings()
            {
                m_sVesselName = m_sVesselName,
                m_sComments = m_sComments,
                m_sAppName = m_sAppName,
                m_sSystemVersion = m_sSystemVersion
            };

            return clone;
        }
    }
}
