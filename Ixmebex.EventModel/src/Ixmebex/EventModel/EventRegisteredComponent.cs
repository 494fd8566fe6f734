/*
 * Keeps a component's identifier, full and short names and its event resource XML, and looks up
 * single events by number in that XML. GetEventInfo builds one XPath filter for the Event element
 * whose ID matches the number. It then runs three separate queries under that filter for Type, Msg
 * and ShowInMiniView, filling out parameters that start at defaults. The resource document must be
 * assigned before lookups can succeed.
 */
#pragma warning disable CA1416
using System;
using System.Xml;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.EventModel
{
    /// <summary>
    /// Exposes the identifier, name and resource document, but neither AbbrevName nor GetEventInfo.
    /// </summary>
    public interface IEventRegisteredComponent 
    {
        DataObjectUID uid { get; set; }
        string Name { get; set; }
        XmlDocument EventResourceFile { get; set; }
    }

    public class EventRegisteredComponent : IEventRegisteredComponent
    {
        private DataObjectUID m_uid;
        private string m_Name;
        private string m_AbbrevName;
        private XmlDocument m_EventResourceFile;
 
        /// <summary>
        /// Each argument is stored through its property as given, so a null resource document makes
        /// every later GetEventInfo call return false.
        /// </summary>
        public EventRegisteredComponent(DataObjectUID ComponentUID, string ComponentName, string sAbbrevName, XmlDocument ComponentEventResourceFile)
        {
            //Enforce parameters
            uid = ComponentUID;
            Name = ComponentName;
            AbbrevName = sAbbrevName;
            EventResourceFile = ComponentEventResourceFile;
        }

        /// <summary>
        /// Given an EventID (as int) retreive an associated string
        /// </summary>
        /// <param name="EventID">Integer identifier of event to retrieve from XML file
        /// </param>
        /// <param name="eventstring">XML string associated with identifier (description)
        /// </param>
        /// <param name="eventtype">Type of event
        /// </param>
        /// <param name="bShowInMiniViewer">Whether the event is shown in the mini viewer
        /// </param>
        /// <returns>True if succeeded</returns>
        public bool GetEventInfo(int EventID, out string eventstring, out eEventType eventtype, out bool bShowInMiniViewer)
        {
            // Outputs get defaults up front so every path, including the exception path, leaves
            // them assigned as out parameters require.
            bool bResult = false;
            eventstring = "";
            eventtype = eEventType.Unknown;
            bShowInMiniViewer = false;

            // For EventID 42 this gives //EventIDResFile//Events//Event[ID='42'], which matches
            // only an Event whose ID child text is exactly "42", so "042" would not match.
            string sEventFilter = string.Format("//EventIDResFile//Events//Event[ID='{0}']", EventID);

            //If there is an event resource file present
            if (m_EventResourceFile != null)
            {
                //Attempt to Retrieve the message and type from the XML event file
                try
                {
                    //Check we have a valid filter
                    if (!String.IsNullOrEmpty(sEventFilter))
                    {
                        Boolean bEventTypePresent = false;
                        Boolean bEventXmlStringPresent = false;


                        //Retreive the value of the element Type relative to this context
                        XmlNode xmlEventType = m_EventResourceFile.SelectSingleNode(sEventFilter + "//Type");
                        if (xmlEventType != null)
                        {
                            // Enum.Parse is case-sensitive and throws on text naming no eEventType
                            // member; it then jumps to the catch before Msg is read, leaving
                            // eventtype Unknown.
                            eventtype = (eEventType)Enum.Parse(typeof(eEventType), xmlEventType.InnerText);
                            bEventTypePresent = true;
                        }

                        //Retreive the the element Msg relative to this context
                        XmlNode xmlEventMsg = m_EventResourceFile.SelectSingleNode(sEventFilter + "//Msg");
                        // The preceding query, ending in //Msg, takes the first Msg descendant at
                        // any depth inside the matched event.
                        if (xmlEventMsg != null)
                        {
                            eventstring = xmlEventMsg.InnerText;
                            bEventXmlStringPresent = true;
                        }

                        XmlNode xmlShowInMiniView = m_EventResourceFile.SelectSingleNode(sEventFilter + "//ShowInMiniView");
                        if(xmlShowInMiniView != null)
                        {
                            // TryParse ignores case; any other text leaves bShowInMiniViewer
                            // false, and this flag never affects the result.
                            bool.TryParse(xmlShowInMiniView.InnerText, out bShowInMiniViewer);
                        }

                        // Success needs both Type and Msg; ShowInMiniView is optional.
                        bResult = bEventTypePresent && bEventXmlStringPresent;

                    }  //end if has filter
                }  //try
                catch (Exception e)
                {
                    // Any exception is logged with code 53024 and swallowed, so callers only see
                    // false.
                    WindowsEvent.Log(e, "", 53024);
                }

            }  //End if there is an XML event file
            
            return bResult;
        }//end getEventInfo

        /// <summary>
        /// Convert the component to a string
        /// </summary>
        /// <returns>Returns a string containing the component UID, name and resource document name</returns>
        public override string ToString()
        {

            // XmlDocument.Name is "#document" for a document node, so this shows the node name
            // rather than a file name.
            return String.Format("EventRegisteredComponent (ComponentUID={0}, ComponentName={1}, XMLDocName={2})", uid, Name, EventResourceFile?.Name);

        }

        public DataObjectUID uid 
        {
            get { return m_uid; }
            set { m_uid = value; }
        }


        public string Name 
        { 
            get { return m_Name; }
            set { m_Name = value; }
        }


        public string AbbrevName 
        {
            get { return m_AbbrevName; }
            set { m_AbbrevName = value; }
        }


        public XmlDocument EventResourceFile 
        {
            get { return m_EventResourceFile; }
            set { m_EventResourceFile = value; }
        }
    }
}
