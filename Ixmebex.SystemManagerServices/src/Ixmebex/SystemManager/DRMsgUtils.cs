/*
 * Wraps and unwraps the XML envelope used for every message between the Master and Slave systems.
 * Each typed Create method only passes one of the message-type constants to CreateMessage.
 * CreateMessage puts that type in the header's Type attribute and the caller's XML fragment inside
 * MessageBody, then returns the whole document as a string. UnPackMessage reverses this on the
 * receiving side, giving back the type and the body's inner XML. Neither method throws: failures
 * are traced and show up as an empty string or a false result.
 */
using System;
using System.Xml;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Class used to populate and decode the messages between Master and Slave systems.
    /// All messges will be based on an XML basis. 
    /// Messages will all have a common structure of
    /// <MarksmanMessage>
    ///     <MessageHeader Type="xxxxx" />
    ///     <MessageBody></MessageBody>
    /// </MarksmanMessage>
    /// </summary>
    class DRMsgUtils
    {
        #region PUBLIC CONSTANTS

        /// <summary>
        /// These values are written to and read from the header's Type attribute and are compared
        /// as exact strings, so changing one breaks recognition on any receiver still comparing
        /// against the old text.
        /// </summary>
        public const string DR_MSG_TYPE_MASTER_TO_SLAVE_JOB_LOADED_DATA = "JobLoadedData";
        public const string DR_MSG_TYPE_MASTER_TO_SLAVE_JOB_UPDATE_DATA = "JobUpdateData";
        public const string DR_MSG_TYPE_SLAVE_TO_MASTER_REQUEST_JOB_UPDATE = "RequestJobUpdate";
        public const string DR_MSG_TYPE_SLAVE_TO_MASTER_REQUEST_JOB_LOAD = "RequestJobLoad";
        public const string DR_MSG_TYPE_MASTER_TO_SLAVE_JOB_TEMPLATE_UPDATE = "JobTemplateUpdate";
        public const string DR_MSG_TYPE_HEALTH_AND_STATE = "HealthAndState";
        public const string DR_MSG_TYPE_MASTER_TO_SLAVE_SEND_COVARIANCE_MATRIX = "SendCoVarianceMatrix";
        public const string DR_MSG_TYPE_MASTER_TO_SLAVE_RESET_ZONE = "ResetZone";
        public const string DR_MSG_TYPE_LINK_TEST_REQUEST = "LinkTestRequest";
        public const string DR_MSG_TYPE_LINK_TEST_REPLY = "LinkTestReply";

        #endregion

        #region CONSTANTS

        /// <summary>
        /// CreateMessage writes these names and UnPackMessage looks them up, so both sides must use
        /// the same values.
        /// </summary>
        public const string DR_MSG_ROOT_ELEMENT_NAME = "MarksmanMessage";
        public const string DR_MSG_MSG_HEADER_ELEMENT_NAME = "MessageHeader";
        public const string DR_MSG_HEADER_TYPE_ATTRIBUTE_NAME = "Type";
        public const string DR_MSG_MSG_BODY_ELEMENT_NAME = "MessageBody";

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// The content is parsed as XML by CreateMessage, not escaped, so a stray '&lt;' or '&amp;'
        /// in it makes the returned message empty.
        /// </summary>
        public static void CreateHealthStateMessage(string sContent, out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_HEALTH_AND_STATE, sContent, out sMessage);
        }

        public static void CreateMasterToSlaveJobUpdateMessage(string sContent, out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_MASTER_TO_SLAVE_JOB_UPDATE_DATA, sContent, out sMessage);
        }

        /// <summary>
        /// Request, reset and link-test messages carry no data, so their body is empty and only the
        /// Type attribute tells them apart.
        /// </summary>
        public static void CreateSlaveToMasterRequestJobUpdateMessage(out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_SLAVE_TO_MASTER_REQUEST_JOB_UPDATE, "", out sMessage);
        }

        public static void CreateSlaveToMasterRequestJobLoadMessage(out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_SLAVE_TO_MASTER_REQUEST_JOB_LOAD, "", out sMessage);
        }

        public static void CreateMasterToSlaveJobTemplateUpdateMessage(string sContent, out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_MASTER_TO_SLAVE_JOB_TEMPLATE_UPDATE, sContent, out sMessage);
        }

        public static void CreateMasterToSlaveJobLoadedDataMessage(string sContent, out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_MASTER_TO_SLAVE_JOB_LOADED_DATA, sContent, out sMessage);
        }


        public static void CreateMasterToSlaveSendCovarianceMatrixMessage(string sContent, out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_MASTER_TO_SLAVE_SEND_COVARIANCE_MATRIX, sContent, out sMessage);
        }
        

        public static void CreateMasterToSlaveResetZoneMessage(out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_MASTER_TO_SLAVE_RESET_ZONE, "", out sMessage);
        }

        public static void CreateLinkTestRequestMessage(out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_LINK_TEST_REQUEST, "", out sMessage);
        }

        public static void CreateLinkTestReplyMessage(out string sMessage)
        {
            CreateMessage(DR_MSG_TYPE_LINK_TEST_REPLY, "", out sMessage);
        }

        /// <summary>
        /// Method builds the message to be sent between Master & Slave systems.
        /// The XML should be of the format :-
        /// 
        /// <MarksmanMessage>
        ///     <MessageHeader Type="sType" />
        ///     <MessageBody>
        ///         sContent
        ///     </MessageBody>
        /// </MarksmanMessage>
        /// </summary>
        public static void CreateMessage(string sType, string sContent, out string sMessage)
        {
            // The message starts empty and is assigned only after every step succeeds, so an
            // exception leaves the caller with an empty string and never a partial message.
            sMessage = string.Empty;            
            try
            {
                System.Xml.XmlDocument xmlDoc = new XmlDocument();

                System.Xml.XmlElement MarksmanMessage = xmlDoc.CreateElement(DR_MSG_ROOT_ELEMENT_NAME);
                xmlDoc.AppendChild(MarksmanMessage);

                System.Xml.XmlElement MessageHeader = xmlDoc.CreateElement(DR_MSG_MSG_HEADER_ELEMENT_NAME);
                Ixmebex.Helpers.XMLHelper.SaveAttribute(ref xmlDoc, ref MessageHeader, DR_MSG_HEADER_TYPE_ATTRIBUTE_NAME, sType);
                MarksmanMessage.AppendChild(MessageHeader);

                System.Xml.XmlElement MessageBody = xmlDoc.CreateElement(DR_MSG_MSG_BODY_ELEMENT_NAME);
                MarksmanMessage.AppendChild(MessageBody);
                // Assigning InnerXml parses sContent as a fragment of this document. Content such
                // as "<Job Id='1'/>" becomes a child element of MessageBody, while malformed
                // content throws and the catch leaves sMessage empty.
                MessageBody.InnerXml = sContent;
                
                sMessage = xmlDoc.OuterXml;

            }
            catch (System.Exception exc)
            {
                System.Diagnostics.Trace.WriteLine("DR_Exception: CreateMessage exception :-" + exc.ToString());
            }
        }

        /// <summary>
        /// Method un-packs an XML message into its constituent parts :-
        /// Type of message, and the content which is held within the MessageBody XML tags.
        /// </summary>
        public static bool UnPackMessage(string sReceivedXML, out string sType, out string sContent)
        {
            // Out parameters must be assigned on every path, including the exception path, so they
            // are set before the try.
            sType = string.Empty;
            sContent = string.Empty;
            bool bValid = false;
            try
            {
                sType = string.Empty;
                sContent = string.Empty;
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                // LoadXml throws on empty or malformed input, and the catch then returns false
                // with both outputs empty.
                xmlDoc.LoadXml(sReceivedXML);

                if (xmlDoc.DocumentElement.Name == DR_MSG_ROOT_ELEMENT_NAME)
                {
                    // GetElementsByTagName searches all descendants, so the first MessageHeader
                    // anywhere under the root is used. When there is none, the indexer yields null
                    // and the check below rejects the message.
                    System.Xml.XmlElement MessageHeader = xmlDoc.DocumentElement.GetElementsByTagName(DR_MSG_MSG_HEADER_ELEMENT_NAME)[0] as System.Xml.XmlElement;
                    if (MessageHeader != null)
                    {
                        // "???" is the fallback used when Type is absent and is then treated as
                        // invalid, so a message whose Type is literally "???" is rejected too.
                        sType = Ixmebex.Helpers.XMLHelper.LoadAttribute(MessageHeader, DR_MSG_HEADER_TYPE_ATTRIBUTE_NAME, "???");
                        if (sType != "???")
                        {
                            // When the body is missing the result is false, but sType still holds
                            // the header type, so callers should trust sType only on a true
                            // result.
                            System.Xml.XmlElement MessageBody = xmlDoc.DocumentElement.GetElementsByTagName(DR_MSG_MSG_BODY_ELEMENT_NAME)[0] as System.Xml.XmlElement;
                            if (MessageBody != null)
                            {
                                // The body comes back as markup text that the caller must parse
                                // again. An empty body gives an empty string with a true result.
                                sContent = MessageBody.InnerXml;
                                bValid = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                System.Diagnostics.Trace.WriteLine("DR_Exception: UnPackMessage exception :-" + exc.ToString());
            }
            return bValid;
        }
        #endregion
    }
}
