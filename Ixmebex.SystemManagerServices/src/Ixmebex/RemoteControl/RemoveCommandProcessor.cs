// ReSharper disable RedundantUsingDirective
using System;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.NTracker;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;

// ReSharper restore RedundantUsingDirective

namespace Ixmebex.RemoteControl
{
    /// <summary>
    /// This class handles a remove command. It walks Job, then Objects, then each object element,
    /// deletes each named reference frame or every frame of a named type, and builds a matching
    /// Job, Objects and Object reply under the synch status element. Problems go under the errors
    /// element.
    /// </summary>
    public class RemoveCommandProcessor
    {        
        private IDeviceProvider m_DeviceManagerCore;
        /// <summary>
        /// Set in Subscribe. Every frame lookup, type listing and delete goes through this, so it
        /// must be set before any command is processed.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IJobFileManager m_JobFileManager;   




        /// <summary>
        /// This supplies the remote-control enabled flag and the user transaction log. It is
        /// dereferenced without a check, so it must be set before commands arrive.
        /// </summary>
        public RemoteControl RemoteControl
        {
            get;
            set;
        }



        // Function to receive a command and process it
        public void ProcessCommand(XmlElement removeCommand, XmlDocument returnDoc, XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {

                // Only children named Job are processed, and others are ignored. Each Job child
                // gets its own Job reply element.
                if (removeCommand.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in System.Linq.Enumerable.OfType<XmlElement>(removeCommand.ChildNodes))
                    {

                        if (xmlDataElement.Name == XmlLabels.Job)
                        {
                            ProcessJobCommand(xmlDataElement, returnDoc, returnSynchStatus, returnErrors);
                        }

                    }
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        private void ProcessJobCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                // The Job reply element is appended before the enabled check. A disabled system
                // therefore still answers with an empty Job element plus an error.
                XmlElement job = returnDoc.CreateElement(XmlLabels.Job);
                returnSynchStatus.AppendChild(job);

                // While remote control is disabled, no object in the job is touched.
                if (RemoteControl.RCDEnabled == false)
                {
                    string msgtext = " Remote Control is currently disabled. The job state cannot be changed.";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtext);
                    return;
                }

                // Only Objects children are handled, and each gets its own Objects reply element
                // under this Job.
                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement xmlDataElement in sectionOfInterest.ChildNodes)
                    {
                        if (xmlDataElement.Name == XmlLabels.Objects)
                        {
                            ProcessJobObjectsCommand(xmlDataElement, returnDoc, job, returnErrors);
                        }
                    }
                }


            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        // Process any "objects" commands embedded in the job
        private void ProcessJobObjectsCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, XmlElement returnErrors)
        {
            try
            {
                // Each object element is handled in its own try block. A failure on one object is
                // logged, and the rest still run.
                XmlElement objects = returnDoc.CreateElement(XmlLabels.Objects);
                job.AppendChild(objects);

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement objectToControl in System.Linq.Enumerable.OfType<XmlElement>(sectionOfInterest.ChildNodes))
                    {
                        try
                        {
                            // An element with a Type but no UID is a wildcard that removes every
                            // frame of that type. Otherwise, the UID is read from the Type and UID
                            // attributes. That read gives null when an attribute is missing or the
                            // UID is not a ReferenceFrameUID, and ProcessJobObjectCommand reports
                            // null as an error.
                            if (IsWildCardCommand(objectToControl))
                            {
                                ProcessWildcardCommand(objectToControl, returnDoc, objects, returnErrors);
                            }
                            else
                            {
                                ReferenceFrameUID cmdUID = RCHelpers.LoadUIDFromXMLUsingShortForm(objectToControl) as ReferenceFrameUID;
                                ProcessJobObjectCommand(cmdUID, objectToControl, returnDoc, objects, returnErrors);
                            }

                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc);
                        }
                    }
                }


            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Returns true only when Type is present and non-empty and UID is missing or empty.
        /// Examples: Type set and UID empty gives true; Type and UID both set gives false; no Type
        /// gives false even if UID is set.
        /// </summary>
        private bool IsWildCardCommand(XmlElement sectionOfInterest)
        {
            if (sectionOfInterest.Attributes["Type"] != null && !string.IsNullOrEmpty(sectionOfInterest.Attributes["Type"].Value))
            {
                if (sectionOfInterest.Attributes["UID"] != null && !string.IsNullOrEmpty(sectionOfInterest.Attributes["UID"].Value))
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        /// <summary>
        /// This always returns true, whether the type is refused, frames are removed or an
        /// exception is logged.
        /// </summary>
        private bool ProcessWildcardCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objects, XmlElement returnErrors)
        {


            try
            {

                // The friendly type name is mapped to the full UID type name, and then to a Type.
                // That Type is used both for the refusal check and for listing frames.
                string UIDtype = BaseUID.GenerateFullUIDNameTypeFromUserFriendlyName(sectionOfInterest.Attributes[XmlLabels.Type].Value);
                Type type = BaseUID.GenerateTypeFromName(UIDtype);

                // Fixed frames (rig, ship, waypoint, world, RCD device and array) are refused with
                // a single error for the whole wildcard, and nothing is deleted.
                if (type == typeof(RigReferenceFrameUID) || type == typeof(ShipReferenceFrameUID) || type == typeof(DPRefWayPointReferenceFrameUID)
                    || type == typeof(WorldReferenceFrameUID) || type == typeof(RCDDeviceUID) || type == typeof(ArrayReferenceFrameUID))
                {
                    string msgtext = string.Concat(UIDtype, ":  This type of object cannot be removed.");
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtext);
                    RemoteControl.LogUserTransaction(string.Concat("REMOVE ", XmlLabels.SyntaxError, msgtext));
                    return true;
                }

                foreach (ReferenceFrameUID UID in m_ReferenceFrameManager.GetReferenceFramesByType(type))
                {
                    // Waypoint UIDs returned by the listing are never deleted and get no reply
                    // element.
                    if (UID is DPRefWayPointReferenceFrameUID)
                        continue;

                    // An Object reply element is appended before the frame lookup. A UID whose
                    // lookup returns null therefore leaves an empty Object element in the reply.
                    XmlElement objectToControl = returnDoc.CreateElement(XmlLabels.Object);
                    objects.AppendChild(objectToControl);

                    IReferenceFrame rfTemp = m_ReferenceFrameManager.GetReferenceFrame(UID);
                    if (rfTemp != null)
                    {
                        string stringRFName = rfTemp.GetName();
                        // The base64 form of the UID is captured before the delete, so the error
                        // text can still name it.
                        string msg = UID.ValueAsBase64String();
                        try
                        {
                            // The reply attributes and the log entry are written before
                            // DeleteRecursive. If the delete throws, the Object element already
                            // carries the UID and name, and an error is added as well.
                            RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref objectToControl, rfTemp.GetUID());
                            XMLHelper.SaveAttribute(ref returnDoc, ref objectToControl, XmlLabels.Name, rfTemp.GetName());
                            RemoteControl.LogUserTransaction(string.Concat("REMOVE OBJECTS (WILDCARD) ", stringRFName));
                            m_ReferenceFrameManager.DeleteRecursive(UID);
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc);
                            string msgtxt = string.Concat(" UID=", msg, " The wildcard remove command failed due to an exception");
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtxt);
                            RemoteControl.LogUserTransaction(string.Concat("REMOVE ", XmlLabels.SyntaxError, msgtxt));
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }


            return true;



        }

        /// <summary>
        /// Returns true only when the frame was found, is not one of the fixed types,
        /// DeleteRecursive returned without throwing, and the reply attributes were written.
        /// </summary>
        private bool ProcessJobObjectCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objects, XmlElement returnErrors)
        {

            bool bSuccess = false;
            try
            {
                // The Object reply element is added in every case, so each requested object has
                // exactly one entry even when it fails.
                XmlElement objectToControl = returnDoc.CreateElement(XmlLabels.Object);
                objects.AppendChild(objectToControl);


                if (rfUID != null)
                {
                    IReferenceFrame rfTemp = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
                    string msg = rfUID.ValueAsBase64String();
                    try
                    {

                        if (rfTemp != null)
                        {
                            string stringRFName = rfTemp.GetName();

                            // These are the same fixed types as the wildcard refusal. Here the
                            // check is on the found frame's own UID type, and the error names the
                            // frame.
                            if (rfTemp.GetUID() is RigReferenceFrameUID
                                || rfTemp.GetUID() is ShipReferenceFrameUID
                                || rfTemp.GetUID() is DPRefWayPointReferenceFrameUID
                                || rfTemp.GetUID() is WorldReferenceFrameUID
                                || rfTemp.GetUID() is RCDDeviceUID
                                || rfTemp.GetUID() is ArrayReferenceFrameUID)
                            {
                                bSuccess = false;
                                string msgtext = string.Concat(stringRFName, ":  This type of object cannot be removed.");
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtext);
                                RemoteControl.LogUserTransaction(string.Concat("REMOVE ", XmlLabels.SyntaxError, msgtext));
                                return bSuccess;
                            }

                            // Unlike the wildcard path, the frame is deleted before the reply
                            // attributes are written. Those attributes read the UID and name from
                            // the frame object fetched before the delete.
                            m_ReferenceFrameManager.DeleteRecursive(rfUID);
                            bSuccess = true;
                            RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref objectToControl, rfTemp.GetUID());
                            XMLHelper.SaveAttribute(ref returnDoc, ref objectToControl, XmlLabels.Name, rfTemp.GetName());
                            RemoteControl.LogUserTransaction(string.Concat("REMOVE OBJECT ", stringRFName));
                        }
                        else
                        {
                            // The lookup returned no frame, meaning the UID parsed but names
                            // nothing known to the manager.
                            bSuccess = false;
                            string msgtext = string.Concat(" UID=", msg, " The remove command failed because the UID is invalid");
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtext);
                            RemoteControl.LogUserTransaction(string.Concat("REMOVE ", XmlLabels.SyntaxError, msgtext));
                        }
                    }
                    catch
                    {
                        // Any exception during the delete or the reply writing becomes a generic
                        // error with the base64 UID. Unlike the other catches, this one does not
                        // write to the event log.
                        bSuccess = false;
                        string msgtext = string.Concat(" UID=", msg, " The remove command failed due to an exception");
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtext);
                        RemoteControl.LogUserTransaction(string.Concat("REMOVE ", XmlLabels.SyntaxError, msgtext));
                    }
                }
                else
                {
                    // A null UID here means a missing Type or UID attribute, or a UID that is not
                    // a reference-frame UID.
                    string msgtext = " The remove command failed because the UID is NULL";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, msgtext);
                    RemoteControl.LogUserTransaction(string.Concat("REMOVE ", XmlLabels.SyntaxError, msgtext));
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }


            return bSuccess;

        }


        /// <summary>
        /// Each error becomes its own Error element. The attribute name is the error kind and its
        /// value is the message text, for example a SyntaxError attribute holding the invalid-UID
        /// text.
        /// </summary>
        private void AddErrorToReturnDoc(XmlDocument returnDoc, XmlElement returnErrors, string errorAttr, string description)
        {
            try
            {
                XmlElement error = returnDoc.CreateElement(XmlLabels.Error);
                XMLHelper.SaveAttribute(ref returnDoc, ref error, errorAttr, description);
                returnErrors.AppendChild(error);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }


        // Subscribe from the device manager
        public void Subscribe(IReferenceFrameManager iRFM, IDeviceProvider deviceManagerCore, IJobFileManager iJFM)
        {

            // This only stores the references and makes no event subscriptions.
            m_ReferenceFrameManager = iRFM;
            m_DeviceManagerCore = deviceManagerCore;
            m_JobFileManager = iJFM;
        }

        // Unsubscribe from the device manager
        public void UnSubscribe()
        {

        }
    }
}
