/*
 * Edits saved job configurations in place as XmlDocument trees, mostly through XPath lookups keyed
 * on the Value attribute of UID elements. The static selectors pick only reference frames, devices
 * and NSHs flagged ConfigDataItem='true'. UnTemplateJob clears that flag, after which the template
 * sync and compare methods no longer see those entries. SyncJobDataWithTemplate runs the frame,
 * device and NSH updates in turn; each one merges or replaces matched entries, then removes job
 * extras and appends template additions, all found through GetRFElementFromUIDElement and
 * GetDeviceElementFromUIDElement. DoesJobDifferFromTemplate checks presence both ways and then
 * content per UID. Most public methods catch errors and return false rather than throwing.
 */
namespace Ixmebex.SystemManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Ixmebex.Helpers;

    /// <summary>
    /// Used for saving or restoring all of the job information.
    /// </summary>
    public static class JobFilemanagerUtils
    {
        /// <summary>Xpath to local reference frame UID's.</summary>
        private static string m_xPathRefFrameUIDs = "//ReferenceFrames/Ixmebex.NReferenceFrame.ReferenceFrame[@ConfigDataItem='true']/UID";

        /// <summary>Xpath to device reference frame UID's.</summary>
        private static string m_xPathDeviceRefFrameUIDs = "//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame[@ConfigDataItem='true']/UID";

        /// <summary>Xpath to all reference frame UID's.</summary>
        private static string m_xPathAllRefFrameUIDs = m_xPathRefFrameUIDs + " | " + m_xPathDeviceRefFrameUIDs;

        /// <summary>Xpath to device uid's.</summary>
        private static string m_xPathDeviceUIDs = "//Devices/Device[@ConfigDataItem='true']/UID";

        /// <summary>Xpath to device uid's.</summary>
        private static string m_xPathNCUDeviceUIDs = "//NSHs/Ixmebex.NSH.NavigationSensorHub[@ConfigDataItem='true']/UID";

        /// <summary>Xpath to all device uid's.</summary>
        private static string m_xPathAllDeviceUIDs = m_xPathDeviceUIDs + " | " + m_xPathNCUDeviceUIDs;

        /// <summary>Xpath to all uid's.</summary>
        private static string m_xPathAllUIDs = m_xPathAllRefFrameUIDs + " | " + m_xPathDeviceUIDs + " | " + m_xPathNCUDeviceUIDs;

        /// <summary>
        /// Adds the logger element of the slave job to the received master job.
        /// </summary>
        /// <param name="ReceivedMasterJobDoc">The Received Master Job file</param>
        /// <param name="SlaveJobDoc">The Slave Job</param>
        /// <returns>True if added ok, else false</returns>
        public static bool AddSlaveJobLoggerElementToReceivedMasterJob(ref XmlDocument ReceivedMasterJobDoc, XmlDocument SlaveJobDoc)
        {
            // Starts false, so a null document, a slave with no LoggerCore, or any exception
            // swallowed below all report failure.
            bool bReturn = false;
            try
            {
                if (ReceivedMasterJobDoc != null && SlaveJobDoc != null)
                {
                    // The leading // searches the whole slave document, and only the first
                    // LoggerCore in document order is taken.
                    XmlNode xnLoggerCore = SlaveJobDoc.DocumentElement.SelectSingleNode("//Ixmebex.NLogger.LoggerCore");
                    if (xnLoggerCore != null)
                    {
                        // ImportNode with deep=true copies the element and its whole subtree into
                        // the master's ownership. Appending the slave's own node would throw
                        // because it belongs to another document. The selected node is an element,
                        // so the cast yields a real XmlElement.
                        XmlElement xeImported = ReceivedMasterJobDoc.ImportNode(xnLoggerCore, true) as XmlElement;
                        // The copy is appended as the last child of the root. A LoggerCore already
                        // present in the master is left in place, so the master then holds both.
                        ReceivedMasterJobDoc.DocumentElement.AppendChild(xeImported);
                        bReturn = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return bReturn;
        }

        /// <summary>
        /// Replace the given Job file component element with the same version from the given XML cache file.
        /// </summary>
        /// <param name="TargetJobDoc">The job file to fix.</param>
        /// <param name="sElementName">The element name.</param>
        /// <param name="sReplacementXML">The replacement XML.</param>
        /// <returns>True if component element fixed ok, else false.</returns>
        public static bool ReplaceJobComponentElement(ref XmlDocument TargetJobDoc, string sElementName, string sReplacementXML)
        {
            bool bReturn = false;
            try
            {
                if (TargetJobDoc != null)
                {
                    XmlDocument xdReplacement = new XmlDocument();
                    // LoadXml throws on malformed or null text. The catch returns false, and the
                    // target is unchanged because nothing has been inserted yet.
                    xdReplacement.LoadXml(sReplacementXML);
                    // The import comes before the lookup so that the replacement already belongs
                    // to TargetJobDoc; ReplaceChild and AppendChild reject nodes owned by another
                    // document.
                    XmlNode xnReplacement = TargetJobDoc.ImportNode(xdReplacement.DocumentElement, true);

                    // sElementName becomes an XPath step searched at any depth, so
                    // 'Ixmebex.NLogger.LoggerCore' becomes '//Ixmebex.NLogger.LoggerCore', and the
                    // first match in document order is used.
                    XmlNode xnTarget = TargetJobDoc.DocumentElement.SelectSingleNode("//" + sElementName);
                    if (xnTarget != null)
                    {
                        // ReplaceChild on the root needs the match to be a direct child of the
                        // root. A deeper match makes it throw, and the catch returns false with
                        // the document unchanged.
                        TargetJobDoc.DocumentElement.ReplaceChild(xnReplacement, xnTarget);
                    }
                    else
                    {
                        // When no element of that name exists, the replacement is appended as the
                        // new last child of the root, so the call adds rather than fails.
                        TargetJobDoc.DocumentElement.AppendChild(xnReplacement);
                    }

                    bReturn = true;
                }
            }
            catch (Exception)
            {
            }

            return bReturn;
        }

        /// <summary>
        /// Remove the given Job file component element
        /// </summary>
        /// <param name="TargetJobDoc">The job file to fix.</param>
        /// <param name="sComponentName">The element name.</param>
        /// <returns>True if component element fixed ok, else false.</returns>
        public static bool RemoveJobComponentElement(ref XmlDocument TargetJobDoc, string sComponentName)
        {
            bool bReturn = false;
            try
            {
                if (TargetJobDoc != null)
                {
                    // Same any-depth, first-match lookup as ReplaceJobComponentElement, with the
                    // name used directly as an XPath step.
                    XmlNode xnTarget = TargetJobDoc.DocumentElement.SelectSingleNode("//" + sComponentName);
                    if (xnTarget != null)
                    {
                        // RemoveChild on the root only succeeds for a direct child of the root. A
                        // deeper match throws, the exception is logged, and the result is false.
                        TargetJobDoc.DocumentElement.RemoveChild(xnTarget);
                    }

                    // True is also returned when nothing matched, so the result does not tell a
                    // caller whether anything was actually removed.
                    bReturn = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bReturn;
        }

        /// <summary>
        /// Remove the given Job file element from it's parent
        /// </summary>
        /// <param name="TargetJobDoc">The job file to fix.</param>
        /// <param name="sComponentName">The element name.</param>
        /// <returns>True if component element fixed ok, else false.</returns>
        public static bool RemoveElement(ref XmlDocument TargetJobDoc, string sComponentName)
        {
            bool bReturn = false;
            try
            {
                if (TargetJobDoc != null)
                {
                    XmlNode xnTarget = TargetJobDoc.DocumentElement.SelectSingleNode("//" + sComponentName);
                    if (xnTarget != null)
                    {
                        // Removing from the node's own parent lets this work at any depth, unlike
                        // RemoveJobComponentElement. If the match is the root element itself, its
                        // parent is the XmlDocument, the cast yields null and nothing is removed.
                        XmlElement parent = xnTarget.ParentNode as XmlElement;
                        if (parent != null)
                        {
                            parent.RemoveChild(xnTarget);
                            // Unlike RemoveJobComponentElement, false is returned when no element
                            // matched.
                            bReturn = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bReturn;
        }

        /// <summary>
        /// Clears the template markers from the given job.
        /// </summary>
        /// <param name="TargetJobDoc">The job file to fix.</param>
        public static void UnTemplateJob(ref XmlDocument TargetJobDoc)
        {
            try
            {
                if (TargetJobDoc != null)
                {
                    // Find 'CreatedFromTemplate' element.
                    XmlElement xeJobDetails = TargetJobDoc.DocumentElement.GetElementsByTagName("JobDetails")[0] as XmlElement;
                    // GetElementsByTagName searches all descendants, and the first JobDetails in
                    // document order is used. Indexing an empty list gives null, so a job without
                    // JobDetails skips this step and still has its flags cleared below.
                    if (xeJobDetails != null)
                    {
                        xeJobDetails.SetAttribute("CreatedFromTemplate", "false");
                    }

                    // The union covers the same four element kinds that the static UID selectors
                    // read. Once they are flagged false, those selectors, and with them the
                    // template sync and compare methods, no longer match them.
                    string sXpath = string.Empty;
                    sXpath = "//ReferenceFrames/Ixmebex.NReferenceFrame.ReferenceFrame[@ConfigDataItem='true'] | ";
                    sXpath += "//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame[@ConfigDataItem='true'] | ";
                    sXpath += "//Devices/Device[@ConfigDataItem='true'] | ";
                    sXpath += "//NSHs/Ixmebex.NSH.NavigationSensorHub[@ConfigDataItem='true']";
                    XmlNodeList xnlRefFrames = TargetJobDoc.DocumentElement.SelectNodes(sXpath);
                    foreach (XmlElement xeRefFrame in xnlRefFrames)
                    {
                        // Only elements currently flagged 'true' are selected, so a second call
                        // changes nothing. Elements already false, or lacking the attribute, are
                        // left as they are.
                        xeRefFrame.SetAttribute("ConfigDataItem", "false");
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates job file ID element.
        /// </summary>
        /// <param name="TargetJobDoc">The job file to fix.</param>
        /// <param name="sNewValue">The new job Id value.</param>
        public static void UpdateJobID(ref XmlDocument TargetJobDoc, string sNewValue)
        {
            try
            {
                if (TargetJobDoc != null)
                {
                    // Find UID element.
                    XmlElement xeUID = TargetJobDoc.DocumentElement.SelectSingleNode("//Ixmebex.SystemManager.SystemManagerCore/JobDetails/UID") as XmlElement;
                    // The path is anchored under SystemManagerCore/JobDetails, so a UID elsewhere
                    // is not touched. CompareJobIds reads the Value attribute from this same path.
                    if (xeUID != null)
                    {
                        // SetAttribute creates Value if it is absent. A job without this UID
                        // element is left unchanged, with no error reported.
                        xeUID.SetAttribute("Value", sNewValue);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates job file name element.
        /// </summary>
        /// <param name="TargetJobDoc">The job file to fix.</param>
        /// <param name="sName">The new job name.</param>
        public static void UpdateJobName(ref XmlDocument TargetJobDoc, string sName)
        {
            try
            {
                if (TargetJobDoc != null)
                {
                    // Find JobDetails element.
                    XmlElement xeJobDetails = TargetJobDoc.DocumentElement.GetElementsByTagName("JobDetails")[0] as XmlElement;
                    // Unlike UpdateJobID, this takes the first JobDetails anywhere in the
                    // document, not only one under SystemManagerCore. SetAttribute adds the Name
                    // attribute if it is absent.
                    if (xeJobDetails != null)
                    {
                        xeJobDetails.SetAttribute("Name", sName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Compares Job ID's.
        /// </summary>
        /// <param name="JobDoc1">First Job.</param>
        /// <param name="JobDoc2">Second Job.</param>
        /// <returns>True if the same, else false.</returns>
        public static bool CompareJobIds(XmlDocument JobDoc1, XmlDocument JobDoc2)
        {
            // Starts false, so a null document, a missing UID on either side, or an exception all
            // report the jobs as different.
            bool bAreJobsTheSame = false;

            try
            {
                if (JobDoc1 != null && JobDoc2 != null)
                {
                    // Find element.
                    XmlNode xeFirst = JobDoc1.DocumentElement.SelectSingleNode("//Ixmebex.SystemManager.SystemManagerCore/JobDetails/UID");
                    XmlNode xeSecond = JobDoc2.DocumentElement.SelectSingleNode("//Ixmebex.SystemManager.SystemManagerCore/JobDetails/UID");
                    // The Value attributes are compared as ordinal strings, so '07' and '7'
                    // differ. A UID without Value makes the indexer return null, the .Value access
                    // throws, and the catch leaves the result false.
                    if (xeFirst != null && xeSecond != null && xeFirst.Attributes["Value"].Value == xeSecond.Attributes["Value"].Value)
                    {
                        bAreJobsTheSame = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return bAreJobsTheSame;
        }

        /// <summary>
        /// Gets the XML fragment of a given component for a given doc.
        /// </summary>
        /// <param name="sDoc">The Doc XML string</param>
        /// <param name="sArchiveName">Element name of the element to locate.</param>
        /// <param name="sComponentXML">[out] The XML found.</param>
        /// <returns>True if the element and XML fragment found ok, else false.</returns>
        public static bool GetComponentXMLFromDoc(string sDoc, string sArchiveName, out string sComponentXML)
        {
            XmlDocument xdDoc = new XmlDocument();
            // LoadXml sits outside any try, so malformed XML throws to the caller instead of
            // returning false.
            xdDoc.LoadXml(sDoc);
            return GetComponentXMLFromDoc(xdDoc, sArchiveName, out sComponentXML);
        }

        /// <summary>
        /// Gets the XML fragment of a given component for a given doc.
        /// </summary>
        /// <param name="doc">The Doc XML</param>
        /// <param name="sArchiveName">Element name of the element to locate.</param>
        /// <param name="sComponentXML">[out] The XML found.</param>
        /// <returns>True if the element and XML fragment found ok, else false.</returns>
        public static bool GetComponentXMLFromDoc(XmlDocument doc, string sArchiveName, out string sComponentXML)
        {
            bool bReturn = false;

            // Assigned first because an out parameter must be set on every path; callers get an
            // empty string whenever the result is false.
            sComponentXML = string.Empty;
            if (doc != null)
            {
                // There is no try here, so a name that is not a valid XPath step throws an
                // XPathException to the caller.
                string sXpath = "//" + sArchiveName;
                XmlNode xnComponent = doc.DocumentElement.SelectSingleNode(sXpath);
                if (xnComponent != null)
                {
                    // OuterXml includes the element's own start and end tags, so the string has
                    // the form that ReplaceJobComponentElement expects as its replacement XML.
                    sComponentXML = xnComponent.OuterXml;
                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Gets the index of a node in a node list.
        /// </summary>
        /// <param name="eList">The list.</param>
        /// <param name="eNode">The node sought.</param>
        /// <returns>The index position of the node in the node list.</returns>
        private static int GetXmlNodeListItemIndex(XmlNodeList eList, XmlElement eNode)
        {
            // Starts at -1 and is incremented before each comparison, so the first item yields 0.
            // If the node is not found, the loop runs out and the result is Count - 1 (2 for a
            // three-item list); only an empty list gives -1.
            int iIndex = -1;

            // Each item is cast to XmlElement by the foreach, so a comment or other non-element
            // node in the list makes the cast throw.
            foreach (XmlElement eItem in eList)
            {
                iIndex++;
                // Reference equality: the item must be the same node object, not an element with
                // equal content.
                if (eItem == eNode)
                {
                    break;
                }
            }

            return iIndex;
        }

        /// <summary>
        /// Sorts XML
        /// </summary>
        /// <param name="doc">The XML Document to sort.</param>
        public static void SortXMLReferenceFrameList(ref XmlDocument doc)
        {
            try
            {
                if (doc != null)
                {
                    // Only the first ReferenceFrames element is sorted; a job without one is left
                    // untouched.
                    XmlElement xeReferenceFrames = doc.DocumentElement.GetElementsByTagName("ReferenceFrames")[0] as XmlElement;
                    if (xeReferenceFrames != null)
                    {
                        // Make copy of node list so we can move around in the original when sorting!
                        List<XmlElement> xlRefFrame = new List<XmlElement>();
                        // ChildNodes is live and follows every InsertBefore. It is kept for the
                        // index lookups so that positions reflect the current order, while the
                        // list copy fixes the order in which frames are visited.
                        XmlNodeList xnlRefFrames = xeReferenceFrames.ChildNodes;
                        foreach (XmlElement xeRefFrame in xnlRefFrames)
                        {
                            xlRefFrame.Add(xeRefFrame);
                        }

                        foreach (XmlElement xeRefFrame in xlRefFrame)
                        {
                            // The first ParentUID among the frame's descendants is used; a frame
                            // without one is never the trigger for a move.
                            XmlElement xeParentUID = xeRefFrame.GetElementsByTagName("ParentUID")[0] as XmlElement;
                            if (xeParentUID != null)
                            {
                                // A ParentUID without a Value attribute throws here. The outer
                                // catch ends the whole sort silently, and moves already made stay
                                // in place.
                                string sParentUID = xeParentUID.Attributes["Value"].Value;
                                // A value of -1 is skipped, so such frames never cause a move,
                                // although they can still be moved as some other frame's parent.
                                if (sParentUID != null && sParentUID != "-1")
                                {
                                    // Find parent node.
                                    string sXpath = string.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.ReferenceFrame/UID[@Value='{0}'] | ", sParentUID);
                                    sXpath += string.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame/UID[@Value='{0}']", sParentUID);
                                    // The parent is searched across both frame kinds regardless of
                                    // ConfigDataItem. An unknown parent UID leaves the frame where
                                    // it is.
                                    XmlNode xnParentRefFrameUIDElement = doc.DocumentElement.SelectSingleNode(sXpath);
                                    if (xnParentRefFrameUIDElement != null)
                                    {
                                        XmlElement xeParentRefFrame = xnParentRefFrameUIDElement.ParentNode as XmlElement;
                                        if (xeParentRefFrame != null)
                                        {
                                            int iRefFrameIndex = GetXmlNodeListItemIndex(xnlRefFrames, xeRefFrame);
                                            int iParentIndex = GetXmlNodeListItemIndex(xnlRefFrames, xeParentRefFrame);
                                            // Only a parent that currently sits after its child is
                                            // moved, to directly before that child. Trace: order
                                            // [C(parent B), B(parent A), A(-1)]; visiting C moves
                                            // B before C, giving [B, C, A]; visiting B moves A
                                            // before B, giving [A, B, C]; A is skipped.
                                            if (iParentIndex > iRefFrameIndex)
                                            {
                                                // InsertBefore detaches the parent from its old
                                                // position first, so the node is moved, not
                                                // duplicated.
                                                xeReferenceFrames.InsertBefore(xeParentRefFrame, xeRefFrame);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True if a job contains any 5G devices, else false.
        /// </summary>
        /// <param name="jobDoc">The job document.</param>
        /// <returns>True if a job contains any 5G devices, else false.</returns>
        public static bool JobContains5Gdevices(ref XmlDocument jobDoc)
        {
            bool bRetVal = false;

            if (jobDoc != null)
            {
                string xPathTransceiverGdt = "//Devices/Device[@DeviceType='Transceiver_GDT']";
                string xPathCompatt5 = "//Devices/Device[@DeviceType='Compatt5']";
                string xPathGyroCompatt5 = "//Devices/Device[@DeviceType='GyroCompatt5']";
                string xPathDpt = "//Devices/Device[@DeviceType='DPT']";
                string xPathDptI = "//Devices/Device[@DeviceType='DPTi']";
                string xPathWsm = "//Devices/Device[@DeviceType='WSM']";
                string xPathWsm6 = "//Devices/Device[@DeviceType='WSM6']";

                // A single union query is used, and the result is true as soon as any Device of a
                // listed DeviceType exists, whatever its ConfigDataItem flag. Matching is exact
                // and case-sensitive, so 'dpt' does not count.
                string xPathFor5GDevices = xPathTransceiverGdt + " | " + xPathCompatt5 + " | " + xPathGyroCompatt5 + " | " + xPathDpt + " | " + xPathDptI + " | " + xPathWsm + " | " + xPathWsm6;

                XmlNodeList gXmlNodes = jobDoc.DocumentElement.SelectNodes(xPathFor5GDevices);
                if (gXmlNodes != null && gXmlNodes.Count > 0)
                {
                    bRetVal = true;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Getsthe job description from the job file.
        /// </summary>
        /// <param name="sFilePath">Job file path.</param>
        /// <param name="sDescription">[out] The job description.</param>
        /// <returns>True if the job description read ok, else false.</returns>
        public static bool GetJobDescriptionFromJobFile(string sFilePath, out string sDescription)
        {
            bool bDescriptionGotOk = false;
            // Assigned up front so that every failure path returns an empty description.
            sDescription = string.Empty;

            try
            {
                // A missing file returns false without throwing; File.Exists also returns false
                // for a null or invalid path.
                if (File.Exists(sFilePath))
                {
                    XmlDocument xdJob = new System.Xml.XmlDocument();
                    // Load failures, such as an unreadable file or malformed XML, are caught below
                    // and give false.
                    xdJob.Load(sFilePath);

                    XmlElement xeJobDetails = xdJob.DocumentElement.GetElementsByTagName("JobDetails")[0] as XmlElement;
                    if (xeJobDetails != null)
                    {
                        // A JobDetails without a Description attribute makes the indexer return
                        // null, and this line throws. The catch leaves sDescription empty and the
                        // result false.
                        sDescription = xeJobDetails.Attributes["Description"].Value;
                        bDescriptionGotOk = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return bDescriptionGotOk;
        }
        #region Template job work
        /// <summary>
        /// Indicates whether job and template documents differ.
        /// </summary>
        /// <param name="JobDoc">The job XML document.</param>
        /// <param name="TemplateDoc">The template XML document.</param>
        /// <returns>True if doucments differ, else false.</returns>
        public static bool DoesJobDifferFromTemplate(XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            // The job is passed as the first document. IsDifferent checks presence in both
            // directions but compares content only for the entries listed in the first one.
            return IsDifferent(JobDoc, TemplateDoc, m_xPathAllUIDs);
        }

        /// <summary>
        /// Synchronises all device/refframe files with the given template job
        /// </summary>
        /// <param name="JobDoc">The job xml document.</param>
        /// <param name="TemplateDoc">The template xml document.</param>
        /// <returns>True if it updated the job in any way, else false.</returns>
        public static bool SyncJobDataWithTemplate(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bJobRFUpdated = false;
            bool bJobDevicesUpdated = false;
            bool bJobNSHsUpdated = false;

            // Reference frames, then devices, then NSHs are synced in turn. Each step runs even if
            // an earlier one changed nothing, and each catches its own exceptions, so a failure in
            // one does not stop the others.
            if (JobDoc != null && TemplateDoc != null)
            {
                // UpdateRF items.
                bJobRFUpdated = UpdateRFJobItems(ref JobDoc, TemplateDoc);

                // Update Device items.
                bJobDevicesUpdated = UpdateDeviceJobItems(ref JobDoc, TemplateDoc);

                // Update NSH items.
                bJobNSHsUpdated = UpdateNSHJobItems(ref JobDoc, TemplateDoc);
            }

            // The non-short-circuit OR only combines the flags. The result is true if any of the
            // three steps updated, removed or added anything.
            return bJobRFUpdated | bJobDevicesUpdated | bJobNSHsUpdated;
        }

        /// <summary>
        /// Checks if the job file containers valid data, ie, 1 refframe per device
        /// </summary>
        /// <param name="JobDoc">The job document.</param>
        /// <param name="sError">[out] Error string when errors found in job file.</param>
        /// <returns>True if job passes integrity checks, false if errors occured.</returns>
        public static bool CheckJobIntegrity(XmlDocument JobDoc, out string sError)
        {
            // Starts true and is cleared by either check or by any exception, including the
            // NullReferenceException that a null JobDoc causes.
            bool bJobIsOk = true;
            sError = string.Empty;

            try
            {
                // Grab all device uid's, excluding report devices.
                XmlNodeList eDeviceUIDs = JobDoc.DocumentElement.SelectNodes("//Devices/Device/UID[@Type!='Ixmebex.UID.ReportDeviceUID']");
                // XPath != is false when the Type attribute is absent, so device UIDs without a
                // Type are skipped along with report-device UIDs. ConfigDataItem is not
                // considered, so every other device is checked.
                foreach (XmlElement eUID in eDeviceUIDs)
                {
                    // A device and its reference frame are linked by sharing the same UID Value,
                    // and the frame may be of either frame kind.
                    XmlElement eRefFrame = GetRFElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);

                    // Does this device include a refframe element?
                    if (eRefFrame == null)
                    {
                        // A device without a Name attribute throws here. The catch then returns
                        // false, with the exception logged and sError still empty.
                        string sDeviceName = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value).Attributes["Name"].Value;

                        sError = "Device: " + sDeviceName + " has no corresponding Reference Frame";
                        bJobIsOk = false;
                        // The break stops at the first failing device, but the frame check below
                        // still runs.
                        break;
                    }
                }

                // Grab all device reference frame uid's
                string sXpath = "//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame/UID";
                // Only DeviceReferenceFrame UIDs are checked back against devices; plain
                // ReferenceFrame entries need no device.
                XmlNodeList RefFrameUIDs = JobDoc.DocumentElement.SelectNodes(sXpath);
                foreach (XmlElement eUID in RefFrameUIDs)
                {
                    // The device lookup also matches NSH entries, so a device frame whose UID
                    // belongs to an NSH passes.
                    XmlElement eDevice = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);

                    // Does this refframe element map back to a device!
                    if (eDevice == null)
                    {
                        string sRefFrameName = GetRFElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value).Attributes["Name"].Value;

                        // If both checks fail, this message overwrites the device message, so
                        // sError names only the last problem found.
                        sError = "Reference Frame: " + sRefFrameName + " has no corresponding Device";
                        bJobIsOk = false;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and the job is reported as failing. sError keeps
                // whatever message was set before the throw, which may be empty.
                WindowsEvent.Log(e, string.Empty, 11037);
                bJobIsOk = false;
            }

            return bJobIsOk;
        }

        /// <summary>
        /// Builds a string identifying what components failed to save.
        /// </summary>
        /// <param name="bGotComponentXMLSystemManager">System Manager result.</param>
        /// <param name="bGotComponentXMLScheduler">Scheduler result.</param>
        /// <param name="bGotComponentXMLDeviceManager">Device Manager result.</param>
        /// <param name="bGotComponentXMLTracker">Tracker result.</param>
        /// <param name="bGotComponentXMLLogger">Logger result.</param>
        /// <returns>Error string indicating what components failed to save.</returns>
        public static string BuildJobSaveFailedErrorString(bool bGotComponentXMLSystemManager, bool bGotComponentXMLScheduler, bool bGotComponentXMLDeviceManager, bool bGotComponentXMLTracker, bool bGotComponentXMLLogger)
        {
            // Appends the names of the failed components in fixed order, inserting ', ' only once
            // something is already listed. Example: with Scheduler and Tracker false and the rest
            // true, the result is 'Error in: Scheduler, Tracker.'.
            string sError = string.Empty;

            // Build error string.
            if (!bGotComponentXMLSystemManager)
            {
                sError += "System Manager";
            }

            if (!bGotComponentXMLScheduler)
            {
                if (sError != string.Empty)
                {
                    sError += ", ";
                }

                sError += "Scheduler";
            }

            if (!bGotComponentXMLDeviceManager)
            {
                if (sError != string.Empty)
                {
                    sError += ", ";
                }

                sError += "Device Manager";
            }

            if (!bGotComponentXMLTracker)
            {
                if (sError != string.Empty)
                {
                    sError += ", ";
                }

                sError += "Tracker";
            }

            if (!bGotComponentXMLLogger)
            {
                if (sError != string.Empty)
                {
                    sError += ", ";
                }

                sError += "Logger";
            }

            // With all five flags true the list stays empty and the result is 'Error in: .', so
            // the string only carries meaning after at least one failure.
            return "Error in: " + sError + ".";
        }

        /// <summary>
        /// Updates the job file reference frame items with the data from the given template.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool UpdateRFJobItems(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            try
            {
                // Only job frames flagged ConfigDataItem='true' are matched against the template.
                // Unflagged frames, such as those in a job passed through UnTemplateJob, are not
                // updated or removed here.
                XmlNodeList eUIDs = JobDoc.DocumentElement.SelectNodes(m_xPathAllRefFrameUIDs);
                foreach (XmlElement eUID in eUIDs)
                {
                    // Each frame is found by UID in both documents. The template lookup ignores
                    // the flag, so a template frame with that UID is used whether or not it is
                    // flagged.
                    XmlElement eJobRefFrame = GetRFElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);
                    XmlElement eTemplateRefFrame = GetRFElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);
                    if (eJobRefFrame != null && eTemplateRefFrame != null)
                    {
                        // Frames are merged in place, attribute by attribute, rather than replaced
                        // as devices and NSHs are, so attributes and children found only in the
                        // job survive.
                        if (UpdateJobItemWithTemplateItem(ref eJobRefFrame, eTemplateRefFrame))
                        {
                            bUpdatedJob = true;
                        }
                    }
                }

                // Removal runs before addition. Both always run, and a change from either one
                // marks the job as updated.
                bool bRefFramesRemoved = RemoveRFTemplateItemsFromJob(ref JobDoc, TemplateDoc);
                // Added frames are appended after the existing ones, so a newly added parent can
                // follow its children; SortXMLReferenceFrameList moves parents ahead of children.
                bool bRefFramesAdded = AddRFTemplateItemsToJob(ref JobDoc, TemplateDoc);
                if (bRefFramesRemoved || bRefFramesAdded)
                {
                    bUpdatedJob = true;
                }
            }
            catch (Exception e)
            {
                // The remove and add helpers have no handler of their own, so their exceptions end
                // the step here. Changes made before the throw stay in the document, but the
                // returned flag reflects only updates noted before it.
                WindowsEvent.Log(e, string.Empty, 11039);
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Updates a Job XML Element with data from a template XML element.
        /// A template attribute missing from the job is reported to the debug window.
        /// </summary>
        /// <param name="eJobNode">[Out] The XML Element update with data from a template XML element</param>
        /// <param name="eTemplateNode">The template XML Elementto update values from.</param>
        /// <returns>True if job element updated with data from a template XML Element</returns>
        private static bool UpdateJobItemWithTemplateItem(ref XmlElement eJobNode, XmlElement eTemplateNode)
        {
            bool bRetVal = false;

            if (eJobNode.Value != eTemplateNode.Value)
            {
                eJobNode.Value = eTemplateNode.Value;
                bRetVal = true;
            }

            // Attributes are synced only when both sides have at least one, so a job element with
            // no attributes gains none from the template.
            if (eJobNode.Attributes.Count > 0 && eTemplateNode.Attributes.Count > 0)
            {
                XmlAttributeCollection xac = eJobNode.Attributes;
                foreach (XmlAttribute TemplateXA in eTemplateNode.Attributes)
                {
                    // Only attributes the job already has are overwritten. Attributes found only
                    // in the template go to the trace listeners and are not added, and attributes
                    // found only in the job are kept.
                    if (xac[TemplateXA.Name] != null)
                    {
                        if (TemplateXA.Value != xac[TemplateXA.Name].Value)
                        {
                            // Example: a job <UID Value='5' Type='T'/> merged with a template <UID
                            // Value='7' Type='T' X='1'/> ends as Value='7' with Type unchanged, X
                            // is traced, and the method returns true.
                            xac[TemplateXA.Name].Value = TemplateXA.Value;
                            bRetVal = true;
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine(string.Format("Job_Template_Error Template attribue {0} not found in job so attribute cannot be updated", TemplateXA.Name));
                    }
                }
            }

            // The foreach casts every template child to XmlElement, so a text or comment child
            // throws outside the inner try. At the top level this reaches UpdateRFJobItems'
            // handler; in a nested call, the parent's try below catches and traces it.
            foreach (XmlElement TemplateXE in eTemplateNode.ChildNodes)
            {
                if (TemplateXE != null)
                {
                    try
                    {
                        // GetElementsByTagName searches all descendants, not just direct children,
                        // and takes the first match. With repeated tag names, every template child
                        // of that name is merged into the same first job element.
                        XmlElement xeJob = eJobNode.GetElementsByTagName(TemplateXE.Name)[0] as XmlElement;
                        if (xeJob != null)
                        {
                            // Recurses on the matched pair. Template children with no job
                            // counterpart are skipped, not added.
                            if (UpdateJobItemWithTemplateItem(ref xeJob, TemplateXE))
                            {
                                bRetVal = true;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception in one child's merge is traced, and the loop moves on to
                        // the next child, keeping the changes already made.
                        System.Diagnostics.Trace.WriteLine(string.Format("Job_Template_Exception in UpdateJobItemWithTemplateItem: {0}", e.ToString()));
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Swaps any Transceiver_GDT port addresses and any Transceiver_HPT port addresses that are configured...ie swaps port A for port B/port B for port A
        /// </summary>
        /// <param name="JobDoc">The job file to alter</param>
        public static void SwapMasterSlaveTcvrCommPorts(ref XmlDocument JobDoc)
        {
            // only devices with devicetype Transceiver_GDT ad Transceiver_HPT have a port value
            string xPathGDT = "//Devices/Device[@DeviceType='Transceiver_GDT']/Communication";

            // only devices with devicetype Transceiver_GDT ad Transceiver_HPT have a port value
            string xPathHPT = "//Devices/Device[@DeviceType='Transceiver_HPT']/Communication";

            // Only the Communication children of devices of these two types are selected; every
            // other device keeps its Port untouched.
            string xPath = xPathGDT + " | " + xPathHPT;

            try
            {
                foreach (XmlElement xeDevicePortComms in JobDoc.DocumentElement.SelectNodes(xPath))
                {
                    // A Communication element without Port throws here. The catch logs it and the
                    // remaining devices are not processed, while those already swapped stay
                    // swapped.
                    string sDevicePort = xeDevicePortComms.Attributes["Port"].Value;

                    // ports are only configured with addresses in the job we load ie, only A or B or AB ( the receiver is not configured with a port address)
                    if (sDevicePort.Contains('A') || sDevicePort.Contains('B'))
                    {
                        // Each 'A' becomes 'B' and each 'B' becomes 'A', with other characters
                        // kept in place: 'A' gives 'B' and 'AB' gives 'BA'. Matching is
                        // case-sensitive, and running the method twice restores the original
                        // ports.
                        sDevicePort = new string(sDevicePort.Select(c => c == 'A' ? 'B' : (c == 'B' ? 'A' : c)).ToArray());
                        xeDevicePortComms.SetAttribute("Port", sDevicePort);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }
        }

        /// <summary>
        /// Updates the job file device items with the data from the given template.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool UpdateDeviceJobItems(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            try
            {
                // The first Devices element is the parent for every replacement. A device held
                // under any other element makes ReplaceChild throw, and the catch ends the step,
                // skipping the remove and add passes.
                XmlNode eDevices = JobDoc.DocumentElement.SelectSingleNode("//Devices");
                // Only flagged job devices are compared; unflagged ones are neither replaced nor
                // removed.
                XmlNodeList eUIDs = JobDoc.DocumentElement.SelectNodes(m_xPathDeviceUIDs);
                foreach (XmlElement eUID in eUIDs)
                {
                    XmlElement eJobDevice = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);
                    XmlElement eTemplateDevice = GetDeviceElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);

                    if (eJobDevice != null && eTemplateDevice != null)
                    {
                        // Any textual difference in the serialized subtree, including attribute
                        // order, counts as a change.
                        if (eJobDevice.OuterXml != eTemplateDevice.OuterXml)
                        {
                            // The whole device is replaced by a deep copy of the template device,
                            // so attributes and children found only in the job are lost, and the
                            // copy carries the template's own ConfigDataItem value.
                            XmlElement xe = JobDoc.ImportNode(eTemplateDevice, true) as XmlElement;
                            eDevices.ReplaceChild(xe, eJobDevice);
                            bUpdatedJob = true;
                        }
                    }
                }

                // Removal then addition, as for reference frames; either one changing the job sets
                // the result.
                bool bDevicesRemoved = RemoveDeviceTemplateItemsFromJob(ref JobDoc, TemplateDoc);
                bool bDevicesAdded = AddDeviceTemplateItemsToJob(ref JobDoc, TemplateDoc);
                if (bDevicesRemoved || bDevicesAdded)
                {
                    bUpdatedJob = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, string.Empty, 11040);
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Updates the job file NSH items with the data from the given template.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool UpdateNSHJobItems(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            try
            {
                // The first NSHs element is the parent for every replacement, so an NSH held
                // elsewhere makes ReplaceChild throw and ends the step.
                XmlNode eDevices = JobDoc.DocumentElement.SelectSingleNode("//NSHs");
                XmlNodeList eUIDs = JobDoc.DocumentElement.SelectNodes(m_xPathNCUDeviceUIDs);
                foreach (XmlElement eUID in eUIDs)
                {
                    // The lookup searches Devices and NSHs together. It returns this NSH unless a
                    // Device earlier in document order has the same UID.
                    XmlElement eJobDevice = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);
                    XmlElement eTemplateDevice = GetDeviceElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);

                    if (eJobDevice != null && eTemplateDevice != null)
                    {
                        // As with devices, any serialized difference replaces the whole NSH
                        // element with a deep copy of the template's.
                        if (eJobDevice.OuterXml != eTemplateDevice.OuterXml)
                        {
                            XmlElement xeImportedJobNode = JobDoc.ImportNode(eTemplateDevice, true) as XmlElement;
                            eDevices.ReplaceChild(xeImportedJobNode, eJobDevice);
                            bUpdatedJob = true;
                        }
                    }
                }

                bool bNSHsRemoved = RemoveNSHTemplateItemsFromJob(ref JobDoc, TemplateDoc);
                bool bNSHsAdded = AddNSHTemplateItemsToJob(ref JobDoc, TemplateDoc);
                if (bNSHsRemoved || bNSHsAdded)
                {
                    bUpdatedJob = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, string.Empty, 11041);
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Remove reference frames from job document that are in addition to the provided template.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool RemoveRFTemplateItemsFromJob(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            // There is no try in this helper, so a job with no ReferenceFrames element makes
            // RemoveChild below throw, and UpdateRFJobItems handles it.
            XmlNode eRefFrames = JobDoc.DocumentElement.SelectSingleNode("//ReferenceFrames");

            XmlNodeList eJobUIDs = JobDoc.DocumentElement.SelectNodes(m_xPathAllRefFrameUIDs);
            foreach (XmlElement eUID in eJobUIDs)
            {
                // A job frame is kept if the template has a frame with that UID of either kind,
                // flagged or not; only UIDs absent from the template are removed.
                XmlElement eTemplateRefFrame = GetRFElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);

                if (eTemplateRefFrame == null)
                {
                    XmlElement eJobRefFrame = GetRFElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);
                    // RemoveChild needs the frame to be a direct child of the first
                    // ReferenceFrames element; otherwise it throws out to the caller's handler.
                    eRefFrames.RemoveChild(eJobRefFrame);
                    bUpdatedJob = true;
                }
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Removes device elements from job document that are in addition to the provided template
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool RemoveDeviceTemplateItemsFromJob(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            XmlNode eDevices = JobDoc.DocumentElement.SelectSingleNode("//Devices");

            XmlNodeList eJobUIDs = JobDoc.DocumentElement.SelectNodes(m_xPathDeviceUIDs);
            foreach (XmlElement eUID in eJobUIDs)
            {
                // The template lookup also searches NSHs, so a job device survives if the template
                // has an NSH with its UID.
                XmlElement eTemplateDevice = GetDeviceElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);

                if (eTemplateDevice == null)
                {
                    XmlElement eJobDevice = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);
                    // The device must be a direct child of the first Devices element, or
                    // RemoveChild throws to UpdateDeviceJobItems' handler.
                    eDevices.RemoveChild(eJobDevice);
                    bUpdatedJob = true;
                }
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Remove NSH elements from job document that are in addition to the provided template
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool RemoveNSHTemplateItemsFromJob(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            XmlNode eNSHs = JobDoc.DocumentElement.SelectSingleNode("//NSHs");

            XmlNodeList eJobUIDs = JobDoc.DocumentElement.SelectNodes(m_xPathNCUDeviceUIDs);
            foreach (XmlElement eUID in eJobUIDs)
            {
                // The template lookup also searches Devices, so an NSH survives if a template
                // device shares its UID.
                XmlElement eTemplateNSH = GetDeviceElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);

                if (eTemplateNSH == null)
                {
                    XmlElement eJobNSH = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);
                    // The NSH must be a direct child of the first NSHs element, or RemoveChild
                    // throws to UpdateNSHJobItems' handler.
                    eNSHs.RemoveChild(eJobNSH);
                    bUpdatedJob = true;
                }
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Adds NSH elements from template to job that are missing from job.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool AddNSHTemplateItemsToJob(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            // With no NSHs element in the job, eNSHs is null and AppendChild below throws;
            // UpdateNSHJobItems catches it.
            XmlNode eNSHs = JobDoc.DocumentElement.SelectSingleNode("//NSHs");

            // The pass is driven by the template's flagged NSH UIDs. The job is searched
            // regardless of flag, so an unflagged job entry with the same UID blocks the add.
            XmlNodeList eTemplateUIDs = TemplateDoc.DocumentElement.SelectNodes(m_xPathNCUDeviceUIDs);
            foreach (XmlElement eUID in eTemplateUIDs)
            {
                XmlElement eJobNSH = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);

                if (eJobNSH == null)
                {
                    XmlElement eTemplateNSH = GetDeviceElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);
                    // Importing makes a deep copy owned by JobDoc, so the template document is not
                    // modified.
                    XmlElement xeImportedTemplateNodeItem = JobDoc.ImportNode(eTemplateNSH, true) as XmlElement;
                    // New NSHs are appended after the existing ones.
                    eNSHs.AppendChild(xeImportedTemplateNodeItem);
                    bUpdatedJob = true;
                }
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Adds reference frame elements from template to job that are missing from job.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool AddRFTemplateItemsToJob(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            XmlNode eRefFrames = JobDoc.DocumentElement.SelectSingleNode("//ReferenceFrames");

            // Driven by the template's flagged frame UIDs of both kinds. An existing job frame
            // with that UID, flagged or not, prevents a duplicate.
            XmlNodeList eTemplateUIDs = TemplateDoc.DocumentElement.SelectNodes(m_xPathAllRefFrameUIDs);
            foreach (XmlElement eUID in eTemplateUIDs)
            {
                XmlElement eJobRefFrame = GetRFElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);

                if (eJobRefFrame == null)
                {
                    XmlElement eTemplateRefFrame = GetRFElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);
                    XmlElement xeImportedTemplateNodeItem = JobDoc.ImportNode(eTemplateRefFrame, true) as XmlElement;
                    // The copy is appended after the existing frames, so the order is not sorted
                    // by parent here.
                    eRefFrames.AppendChild(xeImportedTemplateNodeItem);
                    bUpdatedJob = true;
                }
            }

            return bUpdatedJob;
        }

        /// <summary>
        /// Adds Device elements from template to job that are missing from job.
        /// </summary>
        /// <param name="JobDoc">The job file document.</param>
        /// <param name="TemplateDoc">The template document.</param>
        /// <returns>True if updates made, else false.</returns>
        private static bool AddDeviceTemplateItemsToJob(ref XmlDocument JobDoc, XmlDocument TemplateDoc)
        {
            bool bUpdatedJob = false;
            XmlNode eDevices = JobDoc.DocumentElement.SelectSingleNode("//Devices");

            // Driven by the template's flagged device UIDs. A job Device or NSH with that UID, in
            // either flag state, prevents the add.
            XmlNodeList eTemplateUIDs = TemplateDoc.DocumentElement.SelectNodes(m_xPathDeviceUIDs);
            foreach (XmlElement eUID in eTemplateUIDs)
            {
                XmlElement eJobDevice = GetDeviceElementFromUIDElement(JobDoc, eUID.Attributes["Value"].Value);

                if (eJobDevice == null)
                {
                    XmlElement eTemplateDevice = GetDeviceElementFromUIDElement(TemplateDoc, eUID.Attributes["Value"].Value);
                    // Deep import into JobDoc, appended at the end of the first Devices element; a
                    // job without Devices makes this throw to UpdateDeviceJobItems.
                    XmlElement xeImportedTemplateNodeItem = JobDoc.ImportNode(eTemplateDevice, true) as XmlElement;
                    eDevices.AppendChild(xeImportedTemplateNodeItem);
                    bUpdatedJob = true;
                }
            }

            return bUpdatedJob;
        }
        #endregion

        #region Template Job Compare Work
        /// <summary>
        /// Compares two given XML documents for the given UID's.
        /// </summary>
        /// <param name="FirstDoc">First XML document.</param>
        /// <param name="SecondDoc">Second XML document.</param>
        /// <param name="sXPathForUIDListSearch">Search XPATH expression specifying what UID's to search on in first document.</param>
        /// <returns>True if the docs are different, else false.</returns>
        private static bool IsDifferent(XmlDocument FirstDoc, XmlDocument SecondDoc, string sXPathForUIDListSearch)
        {
            // Every check runs even after a difference has been found, because the flag only
            // accumulates. Frames and devices are tested for presence in both directions before
            // their contents are compared.
            bool bReturn = false;

            // Check for different RefFrames in first doc and not second!
            if (FirstDocContainsRFItemsNotInSecond(FirstDoc, SecondDoc))
            {
                bReturn = true;
            }

            // Check for different RefFrames in second doc and not first!
            if (FirstDocContainsRFItemsNotInSecond(SecondDoc, FirstDoc))
            {
                bReturn = true;
            }

            // Check for different Devices in first doc and not second!
            if (FirstDocContainsDeviceItemsNotInSecond(FirstDoc, SecondDoc))
            {
                bReturn = true;
            }

            // Check for different Devices in second doc and not first!
            if (FirstDocContainsDeviceItemsNotInSecond(SecondDoc, FirstDoc))
            {
                bReturn = true;
            }

            // Content is compared only for flagged frames of the first document. When either side
            // lacks the frame, IsDifferentElement returns false, so missing frames are caught only
            // by the presence checks above.
            XmlNodeList eUIDs = FirstDoc.DocumentElement.SelectNodes(m_xPathAllRefFrameUIDs);
            foreach (XmlElement eUID in eUIDs)
            {
                XmlElement eJobRefFrame = GetRFElementFromUIDElement(FirstDoc, eUID.Attributes["Value"].Value);
                XmlElement eTemplateRefFrame = GetRFElementFromUIDElement(SecondDoc, eUID.Attributes["Value"].Value);

                if (IsDifferentElement(eJobRefFrame, eTemplateRefFrame))
                {
                    bReturn = true;
                }
            }

            // Devices and NSHs are compared together, each matched by UID against both containers
            // in the second document.
            eUIDs = FirstDoc.DocumentElement.SelectNodes(m_xPathAllDeviceUIDs);
            foreach (XmlElement eUID in eUIDs)
            {
                XmlElement eJobDevice = GetDeviceElementFromUIDElement(FirstDoc, eUID.Attributes["Value"].Value);
                XmlElement eTemplateDevice = GetDeviceElementFromUIDElement(SecondDoc, eUID.Attributes["Value"].Value);

                if (IsDifferentElement(eJobDevice, eTemplateDevice))
                {
                    bReturn = true;
                }
            }

            // There is no try here or in the device checks, so exceptions, such as one from an
            // element without a Name attribute, reach the caller of DoesJobDifferFromTemplate.
            return bReturn;
        }

        /// <summary>
        /// Indicates whether doc elements differ.
        /// </summary>
        /// <param name="e1">Element in first XML.</param>
        /// <param name="e2">Element in second XML.</param>
        /// <returns>True if elements differ, else false.</returns>
        private static bool IsDifferentElement(XmlElement e1, XmlElement e2)
        {
            // False when either element is missing or both serialize identically; otherwise
            // GetElementDifferences decides.
            bool bReturn = false;

            // If elements exist and they are different!
            if (e1 != null && e2 != null && e1.OuterXml != e2.OuterXml)
            {
                // Get Difference list between refframes.
                string sName = e1.Attributes["Name"].Value;
                // OuterXml inequality is only a quick filter. GetElementDifferences ignores
                // attributes found on only one side and unmatched children, so an extra attribute
                // on e1 alone makes OuterXml differ yet yields no entries and a false result. e1
                // must have a Name attribute, or the line above throws.
                List<Difference> diffList = GetElementDifferences(e1, e2, sName);
                if (diffList.Count > 0)
                {
                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Gets a list of differences found between two given XML nodes.
        /// </summary>
        /// <param name="e1">First XML node.</param>
        /// <param name="e2">Second XML node.</param>
        /// <param name="sName">Label used to identify the difference.</param>
        /// <returns>A list of differences found between two given XML nodes.</returns>
        private static List<Difference> GetDifferences(XmlNode e1, XmlNode e2, string sName)
        {
            // Starts empty; entries are appended as differences are found, and nested calls add
            // theirs through AddRange.
            List<Difference> diffList = new List<Difference>(0);

            try
            {
                // Node values are compared directly, and each mismatch is recorded under the
                // current label.
                if (e1.Value != e2.Value)
                {
                    diffList.Add(new Difference(sName, e1.Value, e2.Value));
                }

                // Only check attributes if they both have some and the same number of attributes!
                if (e1.Attributes.Count > 0 && e1.Attributes.Count == e2.Attributes.Count)
                {
                    // Attributes are paired by position, not by name, and only when both nodes
                    // have the same non-zero count. With different counts no attribute differences
                    // are reported, and the same attributes in a different order show up as
                    // differences.
                    XmlAttributeCollection xac1 = e1.Attributes;
                    XmlAttributeCollection xac2 = e2.Attributes;
                    for (int i = 0; i < e1.Attributes.Count; i++)
                    {
                        if (xac1[i].Value != xac2[i].Value)
                        {
                            // The label is the path plus the attribute name, for example
                            // 'Frame1/UID/Value', followed by the first and then the second value.
                            diffList.Add(new Difference(sName + "/" + xac1[i].Name, xac1[i].Value, xac2[i].Value));
                        }
                    }
                }

                // Recursively check children if nodes have same number of children.
                if (e1.HasChildNodes && e1.ChildNodes.Count == e2.ChildNodes.Count)
                {
                    // Children are paired by position only when the counts match; otherwise the
                    // subtree below is not compared.
                    for (int x = 0; x < e1.ChildNodes.Count; x++)
                    {
                        XmlNode e1Item = e1.ChildNodes[x];
                        XmlNode e2Item = e2.ChildNodes[x];

                        // Only the text after the last dot of the child's local name extends the
                        // label, so 'Ixmebex.NReferenceFrame.ReferenceFrame' gives
                        // 'ReferenceFrame'; a name without dots is used whole.
                        string[] sParts = e1Item.LocalName.Split('.');
                        diffList.AddRange(GetDifferences(e1Item, e2Item, sName + "/" + sParts[sParts.Length - 1]));
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged, and the differences gathered so far in this call are
                // returned to the parent.
                WindowsEvent.Log(e);
            }

            return diffList;
        }

        /// <summary>
        /// Gets a list of differences found between two given XML nodes.
        /// </summary>
        /// <param name="eJobNode">First XML node.</param>
        /// <param name="eTemplateNode">Second XML node.</param>
        /// <param name="sName">Label used to identify the difference.</param>
        /// <returns>A list of differences found between two given XML nodes.</returns>
        private static List<Difference> GetElementDifferences(XmlNode eJobNode, XmlNode eTemplateNode, string sName)
        {
            List<Difference> diffList = new List<Difference>(0);
            // Value mismatches are recorded as label, job value, template value, the same order
            // used for the attribute entries below.
            if (eJobNode.Value != eTemplateNode.Value)
            {
                diffList.Add(new Difference(sName, eJobNode.Value, eTemplateNode.Value));
            }

            // Only check attributes if they both have some attributes!
            if (eJobNode.Attributes.Count > 0 && eTemplateNode.Attributes.Count > 0)
            {
                // Attributes are matched by name, and the template side drives the loop, so
                // attributes found only in the job or only in the template produce no entry.
                XmlAttributeCollection xacJob = eJobNode.Attributes;
                foreach (XmlAttribute TemplateXA in eTemplateNode.Attributes)
                {
                    string sTemplateAttributeName = TemplateXA.Name;
                    if (xacJob[TemplateXA.Name] != null)
                    {
                        string sJobAttributeValue = xacJob[sTemplateAttributeName].Value;
                        if (TemplateXA.Value != sJobAttributeValue)
                        {
                            // For example, a template Value '7' against a job Value '5' under
                            // label 'Gyro/UID' adds ('Gyro/UID/Value', '5', '7').
                            diffList.Add(new Difference(sName + "/" + TemplateXA.Name, sJobAttributeValue, TemplateXA.Value));
                        }
                    }
                }
            }

            // Recursively check children.
            if (eTemplateNode.HasChildNodes && eJobNode.HasChildNodes)
            {
                // With equal child counts, children are paired by position and recursed into,
                // labelled with the job child's name.
                if (eTemplateNode.ChildNodes.Count == eJobNode.ChildNodes.Count)
                {
                    for (int x = 0; x < eTemplateNode.ChildNodes.Count; x++)
                    {
                        XmlNode eJobItem = eJobNode.ChildNodes[x];
                        XmlNode eTemplateItem = eTemplateNode.ChildNodes[x];

                        string[] sParts = eJobItem.LocalName.Split('.');
                        diffList.AddRange(GetElementDifferences(eJobItem, eTemplateItem, sName + "/" + sParts[sParts.Length - 1]));
                    }
                }
                else
                {
                    // Possibly optional node exists in template not in job..so fall back on node name comparison.
                    foreach (XmlNode TemplateXE in eTemplateNode.ChildNodes)
                    {
                        // With unequal counts, each template child is looked up by name among the
                        // job node's direct children through a relative XPath step, first match
                        // only. Template children the job lacks and extra job children are
                        // skipped, and repeated names all pair with the first job child.
                        string sTemplateNodeName = TemplateXE.Name;
                        XmlNode eJobNodeItem = eJobNode.SelectSingleNode(sTemplateNodeName);
                        if (eJobNodeItem != null)
                        {
                            string[] sParts = eJobNodeItem.LocalName.Split('.');
                            diffList.AddRange(GetElementDifferences(eJobNodeItem, TemplateXE, sName + "/" + sParts[sParts.Length - 1]));
                        }
                    }
                }
            }

            return diffList;
        }

        /// <summary>
        /// Checks for refframes in the first document that are not in the second!
        /// </summary>
        /// <param name="FirstDoc">First XML document.</param>
        /// <param name="SecondDoc">Second XML document.</param>
        /// <returns>True if difference found, else false.</returns>
        private static bool FirstDocContainsRFItemsNotInSecond(XmlDocument FirstDoc, XmlDocument SecondDoc)
        {
            bool bReturn = false;

            try
            {
                // Flagged frames of the first document are looked up by UID in the second, in
                // either flag state. One miss is enough for true, though every UID is still
                // visited.
                XmlNodeList eUIDs = FirstDoc.DocumentElement.SelectNodes(m_xPathAllRefFrameUIDs);
                foreach (XmlElement eUID in eUIDs)
                {
                    if (GetRFElementFromUIDElement(SecondDoc, eUID.Attributes["Value"].Value) == null)
                    {
                        bReturn = true;
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged, and the result found so far is returned.
                WindowsEvent.Log(e);
            }

            return bReturn;
        }

        /// <summary>
        /// Checks for devices in the first document that are not in the second!
        /// </summary>
        /// <param name="FirstDoc">First XML document.</param>
        /// <param name="SecondDoc">Second XML document.</param>
        /// <returns>True if difference found, else false.</returns>
        private static bool FirstDocContainsDeviceItemsNotInSecond(XmlDocument FirstDoc, XmlDocument SecondDoc)
        {
            bool bReturn = false;

            // Covers both Devices and NSHs. Unlike the frame check, there is no handler here, so
            // an exception goes to the caller.
            XmlNodeList eUIDs = FirstDoc.DocumentElement.SelectNodes(m_xPathAllDeviceUIDs);
            foreach (XmlElement eUID in eUIDs)
            {
                if (GetDeviceElementFromUIDElement(SecondDoc, eUID.Attributes["Value"].Value) == null)
                {
                    bReturn = true;
                }
            }

            return bReturn;
        }
        #endregion

        #region XML Utility Methods
        /// <summary>
        /// Is RefFrame Element present for the given UID!
        /// </summary>
        /// <param name="doc">Document to look in!</param>
        /// <param name="sUIDValue">UID value to search for!</param>
        /// <returns>True if found!</returns>
        private static bool IsRFElementPresent(XmlDocument doc, string sUIDValue)
        {
            bool bReturn = false;

            try
            {
                // The UID value is spliced between single quotes, so a value containing an
                // apostrophe makes the XPath invalid; the catch logs it and reports the frame as
                // not present.
                string sXpath = string.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.ReferenceFrame/UID[@Value='{0}'] | ", sUIDValue);
                sXpath += string.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame/UID[@Value='{0}']", sUIDValue);
                // Same search as GetRFElementFromUIDElement, but this reports only whether any
                // matching UID element exists.
                if (doc.DocumentElement.SelectSingleNode(sXpath) != null)
                {
                    bReturn = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bReturn;
        }

        /// <summary>
        /// Get a refframe element from a given UID element!
        /// </summary>
        /// <param name="doc">Document to look in!</param>
        /// <param name="sUIDValue">UID value to search for!</param>
        /// <returns>Parent node if found or null if not found!</returns>
        private static XmlElement GetRFElementFromUIDElement(XmlDocument doc, string sUIDValue)
        {
            XmlElement xe = null;

            try
            {
                // A union across both frame kinds with no ConfigDataItem filter. SelectSingleNode
                // returns the first match in document order, so with duplicate UIDs the earliest
                // frame wins.
                string sXpath = string.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.ReferenceFrame/UID[@Value='{0}'] | ", sUIDValue);
                sXpath += string.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame/UID[@Value='{0}']", sUIDValue);
                XmlNode RefFrameUIDelement = doc.DocumentElement.SelectSingleNode(sXpath);
                if (RefFrameUIDelement != null)
                {
                    // The UID element's parent is the frame itself. A failed query is logged and
                    // gives null, which callers read as not found.
                    xe = RefFrameUIDelement.ParentNode as XmlElement;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return xe;
        }

        /// <summary>
        /// Get a device element from a given UID element!
        /// </summary>
        /// <param name="doc">Document to look in!</param>
        /// <param name="sUIDValue">UID value to search for!</param>
        /// <returns>Parent node if found or null if not found!</returns>
        private static XmlElement GetDeviceElementFromUIDElement(XmlDocument doc, string sUIDValue)
        {
            XmlElement xe = null;

            try
            {
                // One query covers both Devices/Device and NSH entries, so a UID is matched
                // against either container, and the earliest match in document order is returned.
                string sXpath = string.Format("//Devices/Device/UID[@Value='{0}'] | ", sUIDValue);
                sXpath += string.Format("//NSHs/Ixmebex.NSH.NavigationSensorHub/UID[@Value='{0}']", sUIDValue);
                XmlNode DeviceUIDelement = doc.DocumentElement.SelectSingleNode(sXpath);
                if (DeviceUIDelement != null)
                {
                    // The UID's parent is the Device or NSH element. Null means no such UID, or a
                    // failed query that the catch has logged.
                    xe = DeviceUIDelement.ParentNode as XmlElement;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return xe;
        }
        #endregion
    }
}
