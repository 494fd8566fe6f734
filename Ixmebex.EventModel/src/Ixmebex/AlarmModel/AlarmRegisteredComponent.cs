/*
 * Records one registered component by its UID, its name and its alarm reference XML document, and
 * reads alarm details from that document. GetAlarmInfo builds an XPath that selects the Alarm
 * element whose ID child equals the requested number, then reads its DefaultSeverity, Summary,
 * Description and SolutionURL descendants. A missing or unparsable severity falls back to INFO and
 * is logged on its own. A failure on any of the three text fields is logged and makes the method
 * return false. The field keeps a reference to the document, so edits made through
 * AlarmResourceFile affect later lookups.
 */
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Xml;

namespace Ixmebex.AlarmModel
{
    /// <summary>
    /// This class keeps track of the registered components in the alarm manager. We do not care what component type is,
    /// rather just the UID and the XML reference file
    /// </summary>
    public class AlarmRegisteredComponent : IAlarmRegisteredComponent
    {
        private DataObjectUID m_uid;
        private string m_Name;
        private XmlDocument m_AlarmResourceFile;

        /// <summary>
        /// Constructor for the registered component class
        /// </summary>
        public AlarmRegisteredComponent(DataObjectUID ComponentUID, string ComponentName, XmlDocument ComponentAlarmResourceFile)
        {
            uid = ComponentUID;
            Name = ComponentName;
            AlarmResourceFile = ComponentAlarmResourceFile;
        }
        /// <summary>
        /// Format object to string
        /// </summary>
        public override string ToString()
        {
            return string.Format("AlarmRegisteredComponent (ComponentUID={0}, ComponentName={1}, XMLDocName={2})", this.uid, this.Name, this.AlarmResourceFile?.Name);
        }

        /// <summary>
        /// Get the alarm info from the XML resource file for a specified ID of the registered component
        /// Note that since we have a specific registered component reference to the alarms XML resource file, the component does not need to be specified
        /// </summary>
        public bool GetAlarmInfo(DataObjectUID componentUID, int AlarmID, out eSeverity AlarmDefaultSeverity, out string AlarmSummary, out string AlarmDescription, out string AlarmSolutionURL)
        {
            // The out values are set to INFO and empty strings first, so every return path leaves
            // them defined, including the one where no document is loaded.
            bool retVal=false;
            AlarmDefaultSeverity = eSeverity.INFO;
            AlarmSummary="";
            AlarmDescription="";
            AlarmSolutionURL="";

            //We dont use the componentUID passed into this method, because the class instance already has this same UID within it
            String xPathAlarmNode = string.Format(@"//AlarmIDResFile//Alarms//Alarm[ID='{0}']", AlarmID);
            if(m_AlarmResourceFile!=null)
            {
                try
                {
                    try
                    {
                        // For AlarmID 7 the query becomes
                        // //AlarmIDResFile//Alarms//Alarm[ID='7']//DefaultSeverity.
                        // SelectSingleNode returns the first match in document order, or null if
                        // there is none.
                        XmlNode resxDefaultAlarmSeverity = m_AlarmResourceFile.SelectSingleNode(xPathAlarmNode + @"//DefaultSeverity");
                        // Enum.Parse needs the text to name an eSeverity member with matching
                        // case, or to be a number. A null node makes InnerText throw, so both
                        // cases land in the inner catch.
                        AlarmDefaultSeverity = (eSeverity)Enum.Parse(typeof(eSeverity), resxDefaultAlarmSeverity.InnerText);
                    }
                    catch(Exception ae)
                    {
                        WindowsEvent.Log(ae, "", (int)eAMErrors.AM_ERROR_PARSE_DEFAULT_SEVERITY);
                        AlarmDefaultSeverity = eSeverity.INFO;
                    }
                    // These three reads share the outer catch. A missing node gives null and
                    // InnerText throws, so the method returns false, and any out values filled
                    // before the failure keep their values.
                    XmlNode resxAlarmSummary = m_AlarmResourceFile.SelectSingleNode(xPathAlarmNode + @"//Summary");
                    AlarmSummary = resxAlarmSummary.InnerText;
                    XmlNode resxAlarmDescription = m_AlarmResourceFile.SelectSingleNode(xPathAlarmNode + @"//Description");
                    AlarmDescription = resxAlarmDescription.InnerText;
                    XmlNode resxAlarmSolutionURL = m_AlarmResourceFile.SelectSingleNode(xPathAlarmNode + @"//SolutionURL");
                    AlarmSolutionURL = resxAlarmSolutionURL.InnerText;
                    // This is reached only after all four reads ran, although the severity may
                    // still be the INFO fallback.
                    retVal = true;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "", (int)eAMErrors.AM_ERROR_LOGGING_XML_PARSE_ERROR);
                }
            }
            return retVal;
        }

        #region IAlarmRegisteredComponent Members

        /// <summary>
        /// Get/Set the UID of the component
        /// </summary>
        public DataObjectUID uid { get { return m_uid; } set { m_uid = value; } }
        /// <summary>
        /// Get/Set the name of the component
        /// </summary>
        public string Name { get { return m_Name; } set { m_Name = value; } }
        /// <summary>
        /// Get/Set the embedded XML resource file for the component
        /// </summary>
        public XmlDocument AlarmResourceFile { get { return m_AlarmResourceFile; } set { m_AlarmResourceFile = value; } }

        #endregion
    }
}
