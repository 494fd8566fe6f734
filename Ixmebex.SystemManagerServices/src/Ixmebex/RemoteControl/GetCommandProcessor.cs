/*
 * Builds the XML reply to a remote GET request by walking the request element and appending
 * matching Job and System sections under the caller's status element. ProcessCommand dispatches to
 * the Job and System builders. The Job builder either answers asynchronous-output queries on their
 * own, or adds job and time-sync fields and then hands off to the environmental and per-object
 * builders, which in turn add parent, distance, properties and orientation. At every level, an
 * absent or childless request section means report everything, while named children narrow the
 * reply to those parts. Subscribe must run first, because every builder reads the managers it
 * stores, and the zone and convergence it subscribes to are cached by the change handler and read
 * back for environmental replies. Request problems go to the caller's error element, while
 * exceptions are logged and swallowed so that one failing section does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;

using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using BaseSuperDelegate = Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager;
using Ixmebex.SystemManager;
using Ixmebex.Geodesy;

namespace Ixmebex.RemoteControl
{
    /// <summary>
    /// Keeps no reply state between calls: each ProcessCommand call writes into the document and
    /// elements it is given, and only the cached zone, convergence and manager references persist.
    /// </summary>
    public class GetCommandProcessor
    {
        /// <summary>
        /// Last non-empty zone received from the geodesy manager. It stays empty until the first
        /// such event, and while it is empty ProcessConvergence writes an empty zone and no
        /// convergence.
        /// </summary>
        private string m_UTMZone = string.Empty;
        /// <summary>
        /// Supplies the asynchronous-output settings and the transaction logging used by the
        /// builders. It must be set before ProcessCommand, since its members are read without a
        /// null check.
        /// </summary>
        public RemoteControl RemoteControl{get; set;}

        //interface ptrs set on subscribe
        private Ixmebex.DeviceManager.Interface.IDeviceProvider m_DeviceManagerCore;
        /// <summary>
        /// Manager references stored by Subscribe and read by every builder; they stay null until
        /// Subscribe has run.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        private Ixmebex.SystemManager.IJobFileManager m_JobFileManager;
        private Ixmebex.Scheduler.ISchedulerConfig m_SchedulerConfig;
        private Ixmebex.Environmental.IEnvironmentalManager m_EnvironmentalManger;
        private Ixmebex.Geodesy.IGeodesyManager m_GeodesyManager;
        /// <summary>
        /// Convergence paired with m_UTMZone. Both are only ever updated together, so this value is
        /// reported only when a zone is present and the value is not NaN.
        /// </summary>
        private double m_dConvergence;

        /// <summary>
        /// Stores the manager references and registers ZoneOrConvergenceChangedHandler with the
        /// geodesy manager, so zone and convergence updates start arriving only after this call.
        /// Call it once before ProcessCommand; iGM is used straight away, so it must not be null.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iRFM,
            Ixmebex.DeviceManager.Interface.IDeviceProvider deviceManagerCore,
            Ixmebex.SystemManager.IJobFileManager iJFM,
            Ixmebex.Scheduler.ISchedulerConfig iSC,
            Ixmebex.Environmental.IEnvironmentalManager iEM,
            Ixmebex.Geodesy.IGeodesyManager iGM)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceManagerCore = deviceManagerCore;
            m_JobFileManager = iJFM;
            m_SchedulerConfig = iSC;
            m_EnvironmentalManger = iEM;
            m_GeodesyManager = iGM;

            m_GeodesyManager.SubscribeTo_ZoneAndConvergence(new BaseSuperDelegate(ZoneOrConvergenceChangedHandler));
        }

        public void UnSubscribe()
        {
            // Delegates created over the same instance method and target compare equal in .NET, so
            // this new delegate stands for the one registered in Subscribe.
            m_GeodesyManager.UnSubscribeTo_ZoneAndConvergence(new BaseSuperDelegate(ZoneOrConvergenceChangedHandler));
        }


        //-------------------------------------------------------------------------
        //  Convergence and Zone are actually set by the World frame
        //-------------------------------------------------------------------------
        public void ZoneOrConvergenceChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    Ixmebex.Geodesy.ZoneAndConvergenceEventArgs zoneOrConvergenceEventArgs = ea as Ixmebex.Geodesy.ZoneAndConvergenceEventArgs;
                    // The first entry that is not a ZoneAndConvergenceEventArgs makes the whole
                    // handler return, so entries after it in the list are not read.
                    if (zoneOrConvergenceEventArgs == null) return;

                    // An event with a null or empty zone leaves both cached values untouched, so
                    // the previous zone and convergence stay in effect. Example: zone "31N" with
                    // convergence 0.5 replaces the cache, and a later event with zone "" is
                    // ignored.
                    if (!string.IsNullOrEmpty(zoneOrConvergenceEventArgs.Zone))
                    {
                        m_UTMZone = zoneOrConvergenceEventArgs.Zone;
                        m_dConvergence = zoneOrConvergenceEventArgs.Convergence;
                    }
                }
                catch (Exception ex)
                {
                    // Logged per entry, so a failing entry does not stop the rest of the list.
                    WindowsEvent.Log(ex);
                }
            }
        }
        
        /// <summary>
        /// Entry point for one GET request. Children of getCommand named Job or System are answered
        /// in document order, and other names are ignored. A GET with no children answers both
        /// sections. Output goes under returnSynchStatus and request errors go under returnErrors.
        /// </summary>
        public void ProcessCommand(XmlElement getCommand, XmlDocument returnDoc,
            XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                if (getCommand.ChildNodes.Count > 0)
                {
                    foreach (XmlElement getElement in getCommand.ChildNodes.OfType<XmlElement>())
                    {
                        if (getElement.Name == XmlLabels.Job)
                        {
                            ProcessJobCommand(getElement, returnDoc, returnSynchStatus, returnErrors);
                            // Each answered section is logged as its own transaction; an unknown
                            // child name produces neither output nor a log entry.
                            RemoteControl.LogUserTransaction("GET Job parameters");
                        }
						else if (getElement.Name == XmlLabels.System)
						{
							ProcessSystemCommand(getElement, returnDoc, returnSynchStatus, returnErrors);
							RemoteControl.LogUserTransaction("GET System parameters");
						}
                    }
                }
                else
				{
					// Passing null as the selector makes each builder report its full content.
					ProcessJobCommand(null, returnDoc, returnSynchStatus, returnErrors);
					ProcessSystemCommand(null, returnDoc, returnSynchStatus, returnErrors);
					RemoteControl.LogUserTransaction("GET ALL Job/System parameters");
				}
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, so any part of the reply already
                // appended stays in the caller's document.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Builds the Job element. The request element acts as a selector: async-output attributes,
        /// time-sync attributes and Objects or Environmental children each narrow what follows.
        /// </summary>
        private void ProcessJobCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, 
            XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                //the Job container
                var job = returnDoc.CreateElement(XmlLabels.Job);
                // Appended first, so even an early return below leaves a Job element in the reply.
                // If the request names any async-output attribute, only those settings are filled
                // in and the method stops before any job details are written.
                returnSynchStatus.AppendChild(job);

                //asynchronous control is possible ????
                if (GetAsyncOutputEnabledDisabled(sectionOfInterest, ref job, ref returnDoc))
					return;

				//make sure names are same as the set Job command
				var jfd = m_JobFileManager.GetCurrentJobDetails();
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.Name, jfd.Name);
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.Description, jfd.Description);
                XMLHelper.SaveEnumAttribute<JobState>(ref returnDoc, ref job, XmlLabels.State,
                    m_JobFileManager.JobState);

                // Tracking is reported as the inactive label exactly when the scheduler suspends
                // all acoustics; the reply carries a label rather than a boolean.
                string strScheduleLabel = (m_SchedulerConfig.SuspendAllAcoustics == true) ?
                    XmlLabels.AcousticTrackingInactive : XmlLabels.AcousticTrackingActive;
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.AcousticTracking, strScheduleLabel);

                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.RemoteControlEnabled,
                    RemoteControl.RCDEnabled);

                // Window and offset are formatted with one decimal in the current culture, so 1.26
                // becomes "1.3" and 0 becomes "0.0".
                string strTimeSyncWindowSeconds = m_SchedulerConfig.TimeSyncWindowSeconds.ToString("F1");
                string strTimeSyncOffsetSeconds = m_SchedulerConfig.TimeSyncWindowOffsetSeconds.ToString("F1");
                bool bIsTimeSynchronized = m_SchedulerConfig.IsTimeSynchronised;
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.TimeSyncWindowSeconds, strTimeSyncWindowSeconds);
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.TimeSyncOffsetSeconds, strTimeSyncOffsetSeconds);
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.IsTimeSynchronized, bIsTimeSynchronized);

                // These three values are always written above. If the request carries any of the
                // three time-sync attributes, the check below skips objects and environmental
                // data, so a time-sync query gets only job and time-sync fields.
                bool bIncludes_Attr_TimeSyncWindowSeconds = XMLHelper.IsAttributePresent(sectionOfInterest,
                    XmlLabels.TimeSyncWindowSeconds);
                bool bIncludes_Attr_TimeSyncOffsetSeconds = XMLHelper.IsAttributePresent(sectionOfInterest,
                    XmlLabels.TimeSyncOffsetSeconds);
                bool bIncludes_Attr_IsTimeSynchronized = XMLHelper.IsAttributePresent(sectionOfInterest,
                    XmlLabels.IsTimeSynchronized);


                if (!(bIncludes_Attr_TimeSyncWindowSeconds ||
                     bIncludes_Attr_TimeSyncOffsetSeconds ||
                     bIncludes_Attr_IsTimeSynchronized))
                {
                    // With children, only Objects and Environmental sub-elements are answered, in
                    // request order, and both are appended to job. Without any children, both are
                    // reported in full.
                    if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                    {
                        foreach (XmlElement jobElement in sectionOfInterest.ChildNodes)
                        {
                            if (jobElement.Name == XmlLabels.Objects)
                            {
                                ProcessJobObjectsCommand(jobElement, returnDoc, job, returnErrors);
                            }
                            else if (jobElement.Name == XmlLabels.Environmental)
                            {
                                ProcessEnvironmentalCommand(jobElement, returnDoc, job, returnErrors);
                            }
                        }
                    }
                    else
                    {
                        ProcessJobObjectsCommand(null, returnDoc, job, returnErrors);
                        ProcessEnvironmentalCommand(null, returnDoc, job, returnErrors);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// For each async-output attribute present on the request, copies the matching
        /// RemoteControl setting onto job, and returns true if at least one was found. Only the
        /// presence of an attribute is checked, never its value. Example: a request with
        /// GridPositionOutputEnabled and AsyncOutputInterval gets exactly those two attributes and
        /// a true result, and the caller then skips the rest of the Job section.
        /// </summary>
        private bool GetAsyncOutputEnabledDisabled(XmlElement sectionOfInterest, ref XmlElement job, ref XmlDocument returnDoc)
        {
            bool bResult = false;

            //restrict to just these attributes
            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.GeographicPositionOutputEnabled))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.GeographicPositionOutputEnabled,
                    this.RemoteControl.AsyncGeographicPositionOutputEnabled);
                bResult = true;
            }

            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.GridPositionOutputEnabled))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.GridPositionOutputEnabled,
                    this.RemoteControl.AsyncGridPositionOutputEnabled);
                bResult = true;
            }

            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.ShipRelativePositionOutputEnabled))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.ShipRelativePositionOutputEnabled,
                    this.RemoteControl.AsyncShipRelativePositionOutputEnabled);
                bResult = true;
            }

            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.DeviceStatusOutputEnabled))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.DeviceStatusOutputEnabled,
                    this.RemoteControl.AsyncDeviceStatusOutputEnabled);
                bResult = true;
            }

            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.AlarmOutputEnabled))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.AlarmOutputEnabled,
                    this.RemoteControl.AsyncAlarmOutputEnabled);
                bResult = true;
            }

            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.EventOutputEnabled))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.EventOutputEnabled,
                    this.RemoteControl.AsyncEventOutputEnabled);
                bResult = true;
            }

            if (XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.AsyncOutputInterval))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.AsyncOutputInterval,
                    this.RemoteControl.AsyncOutputInterval);
                bResult = true;
            }

            return bResult;
        }


        //--------------------------------------------------------------------------
        //  Environmental Parameters that RC values
        //--------------------------------------------------------------------------
        private void ProcessMaxOperatingRange(XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            // Reports the environmental maximum range, raised to the product minimum when it is
            // lower. Example: with a stored range of 50 and a minimum of 100, the reply says 100,
            // while a stored 500 stays 500.
            double dMaxRange = m_EnvironmentalManger.MaximumRange;
            if (dMaxRange < ProductSettings.GetMinimumOperatingRangePossible())
            {
                dMaxRange = ProductSettings.GetMinimumOperatingRangePossible();
            }
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.MaxOperatingRange, dMaxRange);
        }
        private void ProcessAllSoundSpeeds(XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            // Full sound-speed listing used when no specific environmental attribute is requested.
            // The method is written as its enum description text, followed by the mean and surface
            // speeds, the automatic latitude and longitude, and the AutoLatLong flag.
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SoundSpeedMethod,
                EnumSupport.GetDescriptionAttributeFromEnumValue(m_EnvironmentalManger.SoundSpeedMethod));
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.MeanSoundSpeed, m_EnvironmentalManger.MeanSoundSpeed);
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SurfaceSoundSpeed, m_EnvironmentalManger.SurfaceSoundSpeed);
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.Latitude, m_EnvironmentalManger.AutoLatitude);
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.Longitude, m_EnvironmentalManger.AutoLongitude);
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.AutoLatitudeFlag, m_EnvironmentalManger.AutoLatLong);
        }
        private void ProcessSurfaceSoundSpeed(XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SurfaceSoundSpeed, m_EnvironmentalManger.SurfaceSoundSpeed);
        }
        private void ProcessSoundSpeedProfiles(XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            // Profiles are joined with semicolons after a leading "Auto" entry, so the list is
            // never empty. Example: profiles named P1 and P2 give "Auto;P1;P2", and no profiles
            // give "Auto".
            List<IFileDetails> availableProfiles = m_EnvironmentalManger.GetAvailableSoundSpeedProfileFileNames();
            string concatenatedString = "Auto";
            foreach (IFileDetails iFD in availableProfiles)
            {
                concatenatedString += ";" + iFD.Name;
            }
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SoundSpeedProfiles, concatenatedString);
        }
        private void ProcessMeanSoundSpeed(XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.MeanSoundSpeed, m_EnvironmentalManger.MeanSoundSpeed);
        }
        private void ProcessConvergence(XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            // The zone is always written, and it is empty before the first zone event. Convergence
            // is added only when a zone is known and the value is not NaN.
            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.UTMZone, m_UTMZone);
            if (!string.IsNullOrEmpty(m_UTMZone) && !double.IsNaN(m_dConvergence))
            {
                XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.Convergence, m_dConvergence);
            }
        }
        
       
        /// <summary>
        /// Adds an Environmental element under the given parent. If the request element has
        /// attributes, each recognised attribute name selects one value and unknown names are
        /// ignored. These names are string literals rather than XmlLabels constants, so a client
        /// must spell them exactly. Without attributes, range, all sound speeds and convergence are
        /// written, but not the profile list, which is sent only when asked for.
        /// </summary>
        private void ProcessEnvironmentalCommand(XmlElement sectionOfInterest, XmlDocument returnDoc,
            XmlElement environment, XmlElement returnErrors)
        {
            var environmental = returnDoc.CreateElement(XmlLabels.Environmental);
            environment.AppendChild(environmental);

            if (sectionOfInterest != null && sectionOfInterest.Attributes.Count > 0)
            {
                if (sectionOfInterest.Attributes["MaxOperatingRange"] != null)
                {
                    ProcessMaxOperatingRange(returnDoc, environmental, returnErrors);
                }
                if (sectionOfInterest.Attributes["SurfaceSoundSpeed"] != null)
                {
                    ProcessSurfaceSoundSpeed(returnDoc, environmental, returnErrors);
                }
                if(sectionOfInterest.Attributes["MeanSoundSpeed"] != null)
                {
                    ProcessMeanSoundSpeed(returnDoc, environmental, returnErrors);
                }
                if (sectionOfInterest.Attributes["Convergence"] != null)
                {
                    ProcessConvergence(returnDoc, environmental, returnErrors);
                }
                if(sectionOfInterest.Attributes["SoundSpeedProfiles"] != null)
                {
                    ProcessSoundSpeedProfiles(returnDoc, environmental, returnErrors);
                }
            }
            else
            {
                ProcessMaxOperatingRange(returnDoc, environmental, returnErrors);
                ProcessAllSoundSpeeds(returnDoc, environmental, returnErrors);
                ProcessConvergence(returnDoc, environmental, returnErrors);
            }
        }
        /// <summary>
        /// Adds an Objects element and fills it from the request's object selectors. Each child may
        /// give a Type, which is a user-friendly name optionally narrowed by a UID, or only a UID,
        /// or neither, which is reported as an error. A missing or childless request lists every
        /// frame of interest.
        /// </summary>
        private void ProcessJobObjectsCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, 
            XmlElement returnErrors)
        {
            try
            {
                var objects = returnDoc.CreateElement(XmlLabels.Objects);
                job.AppendChild(objects);

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement objElement in sectionOfInterest.ChildNodes)
                    {
                        // A non-empty Type takes precedence, and a UID on the same element then
                        // only picks one frame of that type. An empty Type falls through to the
                        // UID-only branch.
                        if (objElement.Attributes["Type"] != null && !string.IsNullOrEmpty(objElement.Attributes["Type"].Value))
                        {
                            // Stays null when the name conversion throws, which sends the element
                            // to the unrecognised-type error further down.
                            string strFullUidName_Type = null;
                            string strUserFriendlyName = string.Empty;
                            try
                            {
                                strUserFriendlyName = objElement.Attributes["Type"].Value;
                                strFullUidName_Type = BaseUID.GenerateFullUIDNameTypeFromUserFriendlyName(strUserFriendlyName );
                            }
                            catch (Exception ex)
                            {
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, ex.Message);
                            }
                            if (strFullUidName_Type != null)
                            {
                                // The UID text is parsed against the named type. A parse failure
                                // adds an error; a result that is not a ReferenceFrameUID yields
                                // no Object and no error.
                                if (objElement.Attributes["UID"] != null && !string.IsNullOrEmpty(objElement.Attributes["UID"].Value))
                                {
                                    ReferenceFrameUID rfUID = null;
                                    try
                                    {
                                        rfUID = BaseUID.GenerateUIDFromNameValuePair(strFullUidName_Type,
                                                objElement.Attributes["UID"].Value) as ReferenceFrameUID;
                                    }
                                    catch (Exception ex)
                                    {
                                        rfUID = null;
                                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, ex.Message);
                                    }
                                    if (rfUID != null)
                                    {
                                        ProcessJobObjectCommand(rfUID, objElement, returnDoc, objects, returnErrors);
                                    }
                                }
                                else //find all objects that match this Type
                                {
                                    // Without a UID, every frame of interest whose UID type equals
                                    // the requested type or derives from it is returned, so naming
                                    // a base type selects all of its subtypes.
                                    foreach (ReferenceFrameUID rfUID in GetAllReferenceFramesOfInterest())
                                    {
                                        Type typeOfUIDToFind = BaseUID.GenerateTypeFromName(strFullUidName_Type);
                                        if (typeOfUIDToFind != null)
                                        {
                                            if (rfUID.GetType() == typeOfUIDToFind ||
                                                rfUID.GetType().IsSubclassOf(typeOfUIDToFind))
                                            {
                                                ProcessJobObjectCommand(rfUID, null, returnDoc, objects, returnErrors);
                                            }
                                        } 
                                        else
                                        {
                                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError,
                                            "Type \"" + strFullUidName_Type + "\" not recognized");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Reached when the friendly type name could not be converted to a
                                // full UID type name.
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, "Object Type: \"" + 
                                strUserFriendlyName + "\" was not recognized");
                            }
                        }
                        else if (objElement.Attributes["UID"] != null)
                        {
                            // A bare UID may be written in Base64 or decimal, and Base64 is tried
                            // first. -1 marks an unusable value. Only the first frame with a
                            // matching numeric value is answered, and an unmatched UID gives no
                            // Object and no error.
                            string strUid = objElement.Attributes["UID"].Value;
                            long lUid = -1;
                            if (!BaseUID.TryParse_Base64StringToInt64(strUid, ref lUid) &&
                                !long.TryParse(strUid, out lUid))
                            {
                                AddErrorToReturnDoc(returnDoc, returnErrors, 
                                    XmlLabels.SyntaxError, "UID: "+ strUid + " is not a valid Base10 or Base64 number");
                                lUid = -1;
                            }
                            
                            if(lUid != -1)
                            {
                                foreach (ReferenceFrameUID rfUID in GetAllReferenceFramesOfInterest())
                                {
                                    if (rfUID.Value == lUid)
                                    {
                                        ProcessJobObjectCommand(rfUID, null, returnDoc, objects, returnErrors);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An element with no Type and no UID, or with an empty Type and no
                            // UID, only adds an error.
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError,
                                "The Type and/or UID attributes were not specified on an object");
                        }
                    }
                }
                else
                {
                    // No selectors, so every frame of interest is listed with its full detail.
                    foreach (ReferenceFrameUID rfUID in GetAllReferenceFramesOfInterest())
                    {
                        ProcessJobObjectCommand(rfUID, null, returnDoc, objects, returnErrors);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Writes one Object element holding the frame's short-form UID and name. Parent and
        /// Properties children of the selector choose which parts follow. Frames found by Type
        /// alone or by bare UID are passed a null selector, so they get both parts.
        /// </summary>
        private void ProcessJobObjectCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objects, 
            XmlElement returnErrors)
        {
            try
            {
                var objct = returnDoc.CreateElement(XmlLabels.Object);
                // Appended before the frame is read, so an exception in the steps below leaves a
                // partly filled Object in the reply.
                objects.AppendChild(objct);

                var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
                
                RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref objct, rf.GetUID());
                XMLHelper.SaveAttribute(ref returnDoc, ref objct, XmlLabels.Name, rf.GetName());

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement childComponents in sectionOfInterest.ChildNodes)
                    {
                        if (childComponents.Name == XmlLabels.Parent)
                        {
                            ProcessParentCommand(rfUID, childComponents, returnDoc, objct, returnErrors);
                        }
                        else if (childComponents.Name == XmlLabels.Properties)
                        {
                            ProcessPropertiesCommand(rfUID, childComponents, returnDoc, objct, returnErrors);
                        }
                    }
                }
                else
                {
                    ProcessParentCommand(rfUID, null, returnDoc, objct, returnErrors);
                    ProcessPropertiesCommand(rfUID, null, returnDoc, objct, returnErrors);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        //--------------------------------------------------------------------------
        //  Parent 
        //--------------------------------------------------------------------------
        private void ProcessParentCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, 
            XmlElement objct, XmlElement returnErrors)
        {
            try
            {
                // A Parent element is written only for frames that have a parent UID. For frames
                // without one, nothing is added, and any requested DistanceFromParent is dropped
                // with it. DistanceFromParent is the only child recognised inside Parent.
                var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                if (rf.GetParentUID() != null)
                {
                    var parent = returnDoc.CreateElement(XmlLabels.Parent);
                    objct.AppendChild(parent);

                    RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref parent, rf.GetParentUID());

                    if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                    {
                        foreach (XmlElement parentComponent in sectionOfInterest.ChildNodes)
                        {
                            if (parentComponent.Name == XmlLabels.DistanceFromParent)
                            {
                                ProcessDistanceFromParentCommand(rfUID, parentComponent, returnDoc, parent, returnErrors);
                            }
                        }
                    }
                    else
                    {
                        ProcessDistanceFromParentCommand(rfUID, null, returnDoc, parent, returnErrors);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Checks every report device that tracks uid and tests whether they all agree on its
        /// telegram index. -999 means nothing found yet, -2 stands for a report without index
        /// support, and -111 marks a disagreement, which also makes the method return false.
        /// Example: two indexed reports with index 3 give true and 3; indexes 3 and 5 give false
        /// and -111; a single unindexed report gives true and -2; no tracking report gives true and
        /// -999.
        /// </summary>
        private bool GetTelegramIndex(ReferenceFrameUID uid, out int assignedIndex)
        {
            bool isSameIndexAssigned = true;
            assignedIndex = -999;

            try
            {
                List<IDevice> reportDevices = m_DeviceManagerCore.GetDevicesByType(typeof(ReportDeviceUID));
                foreach (var tmpDevice in reportDevices)
                {
                    Ixmebex.DeviceManager.ReportsInterface.IReport reportDevice = 
                        tmpDevice as Ixmebex.DeviceManager.ReportsInterface.IReport;
                    if (reportDevice != null)
                    {
                        // Reports that do not track this UID return null here and are skipped.
                        var trackPropertyObj = reportDevice.GetReportTrackableItemProperty(uid);
                        if (trackPropertyObj != null)
                        {
                            if (reportDevice.HasIndexProperty)
                            {
                                //check if all the same indexes are assigned in ALL Index Reports
                                if (assignedIndex == -999)  //not initialized - first case
                                {
                                    assignedIndex = trackPropertyObj.Index;
                                }
                                else if (assignedIndex != trackPropertyObj.Index)  //2nd initialization - Boom
                                {
                                    assignedIndex = -111;
                                    isSameIndexAssigned = false;
                                    break;
                                }
                            }
                            else
                            {
                                //since no index allowed in ALL Index Reports, skip this step
                                if (assignedIndex == -999)
                                {
                                    assignedIndex = -2;  //All or Default index
                                }
                                else
                                {
                                    if (assignedIndex != trackPropertyObj.Index)
                                    {
                                        assignedIndex = -111;
                                        isSameIndexAssigned = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception the method still returns, with whatever index and flag had
                // been reached.
                WindowsEvent.Log(ex);
            }

            return isSameIndexAssigned;
        }
        /// <summary>
        /// Builds a Properties element for one frame. Tracking state, manual depth and update rate
        /// apply to beacons and vehicles. Device type, operational status and per-kind settings
        /// apply to device UIDs whose frame is a device reference frame. Orientation is added last
        /// for every frame.
        /// </summary>
        private void ProcessPropertiesCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, 
            XmlElement objct, XmlElement returnErrors)
        {
            try
            {
                var props = returnDoc.CreateElement(XmlLabels.Properties);

                var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
                var rfDH = rf as Ixmebex.NReferenceFrame.IDeviceReferenceFrame;


                if (rfUID is BeaconDeviceUID || rfUID is VehicleReferenceFrameUID)
                {

                    XMLHelper.SaveEnumAttribute<Ixmebex.Tracking.State>(ref returnDoc, ref props, XmlLabels.State, rf.GetState());

                    bool bManDepthUsed = rf.IsManualDepthEnabled();
                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.ManualDepthEnabled, bManDepthUsed);
                    // The manual depth value is written only when it is enabled, so clients must
                    // read ManualDepthEnabled first.
                    if (bManDepthUsed)
                    {
                        XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.ManualDepth, rf.GetManualDepth());
                    }

                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.UpdateRate, rf.GetUpdateRateSeconds());
                }

                if (rfUID is DeviceUID && rfDH != null)
                {
                    var currentDevice = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID);

                    if (currentDevice != null)
                    {
                        //get a 6G-device friendly name that plays nice with RC or other users
                        var avDeviceList = m_DeviceManagerCore.GetAvailableDeviceForType(typeof(BeaconDeviceUID));
                        // The first available beacon-type entry flagged Is6GDevice with the same
                        // device type supplies the name. If none match, the device type's enum
                        // name is used.
                        var matches = 
                            avDeviceList.FindAll(o => o.Is6GDevice && o.Type == currentDevice.DeviceType);
                        string sFriendlyName = matches?.Count > 0 ? matches[0].Name : currentDevice.DeviceType.ToString();

                        XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.DeviceType, sFriendlyName);

                        // GetOperationalStatus gives "Unknown" unless the device reports a
                        // capability relevant to its UID kind.
                        string sOpStatus = GetOperationalStatus(currentDevice);
                        XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.OperationalStatus, sOpStatus);

                        if (rfUID is BeaconDeviceUID)
                        {
                            IBeacon currentBeacon = currentDevice as IBeacon;

                            // Address, channel settings, turnaround time and telegram index need a
                            // beacon with an address. A beacon without one still gets its
                            // calibration state below.
                            if (currentBeacon != null && currentBeacon.Address != null)
                            {
                                int iBeaconAddress = currentBeacon.Address.Value;
                                XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.BeaconAddress, iBeaconAddress);

                                var beaconProp = currentDevice.GetPropertiesCopy() as BeaconProperties;

                                if (beaconProp != null)
                                {
                                    // Channels are sent as their enum description text, not their
                                    // numeric values.
                                    string sInterrogateChannel = EnumSupport.GetDescriptionAttributeFromEnumValue(
                                        beaconProp.InterrogateChannel.ChannelEnum);

                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.BeaconInterrogate, sInterrogateChannel);

                                    string sReplyChannel = EnumSupport.GetDescriptionAttributeFromEnumValue(
                                        beaconProp.ReplyChannel.ChannelEnum);

                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.BeaconReply, sReplyChannel);

                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.TAT, beaconProp.TurnAroundTime);
                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.BeaconNamePrefix, rfDH.GetBeaconPrefix());
                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.TransceiverPower, beaconProp.TransceiverRangingPower.ToString());


                                    // A gain of -1 is written as "Auto" and any other value as its
                                    // number, so 4 gives "4".
                                    string sTransceiverGainIndex = beaconProp.TransceiverGain == -1 ? "Auto" : beaconProp.TransceiverGain.ToString();

                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.TransceiverGain, sTransceiverGainIndex);

                                    // PPD is true only when the data reply type is
                                    // PositionPoorOrTimeout; the reply type itself is written
                                    // separately as text.
                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.PPD, (beaconProp.DataReplyType == Ixmebex.DeviceManager.BeaconInterface.CompattDataReplyType.EnablePulsePositionDepth));

                                    string sDataReplyType = XmlLabels.DataReplyTypeToString(beaconProp.DataReplyType);

                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.DataReplyType, sDataReplyType);

                                }

                                // The telegram index is written only when every tracking report
                                // agrees; a disagreement omits the attribute instead of reporting
                                // a conflict. -2 is sent as 0.
                                int assignedIndex = 0;
                                if (GetTelegramIndex(rfUID, out assignedIndex) == true)
                                {
                                    if (assignedIndex == -2)
                                    {
                                        assignedIndex = 0;  //All-INDEX_ALL or DEFAULT that is INDEX_DEFAULT
                                    }

                                    XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.TelegramIndex, assignedIndex);

                                }

                            }

                            // A beacon without a parent is reported as "Mobile", whatever its
                            // stored calibration state.
                            string sCalibrationState = EnumSupport.GetDescriptionAttributeFromEnumValue(rfDH.GetBeaconCalibrationState());

                            if (rf.GetParentUID() == null)
                            {
                                sCalibrationState = "Mobile";
                            }

                            XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.BeaconCalibrationState, sCalibrationState);
                        }
                        else
                        {
                            // Devices other than beacons report a COM port. INS devices use their
                            // default data port, and all others use the port allocated as Default.
                            string sPort = string.Empty;
                            if (rfUID is INSDeviceUID)
                            {
                                sPort = currentDevice.GetDefaultDataPort();  //Running Misc Data Port
                            }
                            else
                            {
                                sPort = currentDevice.DataPort(PortAllocation.Primary);
                            }
                            
                            XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.COMPort, sPort);

                            if (rfUID is TransceiverDeviceUID )
                            {
                                // Transceivers also report their Tx/Rx mode as the enum name.
                                Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties tcvrProperty =
                                    currentDevice.GetPropertiesCopy() as Ixmebex.DeviceManager.TransceiverInterface.TransceiverProperties;

                                var sTxRx = tcvrProperty.TxRxMode.ToString();
                                XMLHelper.SaveAttribute(ref returnDoc, ref props, XmlLabels.TcvrTxRxMode, sTxRx);
                            }
                        }
                    }
                }

                // Orientation is the only recognised child of a Properties request, and without
                // children it is always reported.
                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement propertyComponent in sectionOfInterest.ChildNodes)
                    {
                        if (propertyComponent.Name == XmlLabels.Orientation)
                        {
                            ProcessOrientationCommand(rfUID, propertyComponent, returnDoc, props, returnErrors);
                        }
                    }
                }
                else
                {
                    ProcessOrientationCommand(rfUID, null, returnDoc, props, returnErrors);
                }

                // props was created detached at the start, so nothing appears in the reply until
                // this point, and an exception earlier means no Properties element at all. An
                // element with no attributes and no children is also left out.
                if (props.ChildNodes.Count > 0 || props.Attributes.Count > 0)
                {
                    objct.AppendChild(props);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Writes the frame's offset from its parent in short form. The caller passes the Parent
        /// element as objct. sectionOfInterest is not read, so the full offset is always sent.
        /// </summary>
        private void ProcessDistanceFromParentCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objct, XmlElement returnErrors)
        {
            try
            {
                var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                PositionXYZ posXYZ = rf.GetDistanceFromParent() as PositionXYZ;

                posXYZ.SaveToXMLUsingShortForm(ref returnDoc, ref objct, XmlLabels.DistanceFromParent);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Writes pitch, roll and heading in short form under the Properties element.
        /// </summary>
        private void ProcessOrientationCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, 
            XmlElement objct, XmlElement returnErrors)
        {
            try
            {
                var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                PitchRollHeading prh = rf.GetOrientation() as PitchRollHeading;

                //Inverse Orientation Correction for PRD and HRD objects
                if (rfUID is PitchRollDeviceUID || rfUID is HeadingDeviceUID)
                {
                    // For pitch-roll and heading devices the stored orientation is inverted first,
                    // so the reply carries the inverse of what the frame holds.
                    prh = TransformationHomogeneous.InvertOrientation(prh) as PitchRollHeading;
                }
                
                prh.SaveToXMLUsingShortForm(ref returnDoc, ref objct, XmlLabels.Orientation);

                PitchRollHeading prhTest = new PitchRollHeading();
                prhTest.LoadFromXMLUsingShortForm(objct, XmlLabels.Orientation);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

		/// <summary>
		/// Adds the System element with the product name and version, then answers Alarms requests;
		/// other child names are ignored.
		/// </summary>
		private void ProcessSystemCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, 
            XmlElement returnSynchStatus, XmlElement returnErrors)
		{
			try
			{
                //this is the System container
                var system = returnDoc.CreateElement(XmlLabels.System);
                returnSynchStatus.AppendChild(system);

                // Only the first space-separated word of the product name is sent, so "Name Extra
                // Words" gives "Name". A name with no non-space characters makes the index throw,
                // and the catch then leaves System in the reply without attributes.
                string sGeneralProductName = ProductSettings.Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[0];

                XMLHelper.SaveAttribute(ref returnDoc, ref system, XmlLabels.ProductName, sGeneralProductName);
                XMLHelper.SaveAttribute(ref returnDoc, ref system, XmlLabels.ProductVersion, GetAssemblyVersion());

                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement systemElement in sectionOfInterest.ChildNodes)
                    {
                        if (systemElement.Name == XmlLabels.Alarms)
                        {
                            ProcessAlarmsCommand(systemElement, returnDoc, system, returnErrors);
                        }
                    }
                }
                else
                {
                    ProcessAlarmsCommand(null, returnDoc, system, returnErrors);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void ProcessAlarmsCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement returnSynchStatus, 
            XmlElement returnErrors)
        {
		}

		//====================================================================================
		//====================================================================================

		private bool ObjectIsOfInterest(ReferenceFrameUID rfUID)
        {
            // Only frames whose UID is one of these kinds, or derives from one, are reported to
            // remote clients. The is test also matches subclasses.
            bool bResult = false;

            if (rfUID is VehicleReferenceFrameUID || 
                rfUID is TransceiverDeviceUID || 
                rfUID is BeaconDeviceUID ||
                rfUID is BeaconGroupReferenceFrameUID ||
                rfUID is ArrayReferenceFrameUID ||
                rfUID is PitchRollDeviceUID ||
                rfUID is INSDeviceUID ||
                rfUID is HeadingDeviceUID ||
                rfUID is PositionDeviceUID ||
                rfUID is WayPointReferenceFrameUID ||
                rfUID is DepthDeviceUID ||
                rfUID is TODDeviceUID ||
                rfUID is WorldReferenceFrameUID)
            {
                bResult = true;
            }

            return bResult;
        }
        private List< ReferenceFrameUID > GetAllReferenceFramesOfInterest()
        {
            // Filters the manager's frames through ObjectIsOfInterest and keeps their order. After
            // an exception, the frames collected so far are returned, so callers never receive
            // null.
            List< ReferenceFrameUID > lstReferenceFrameUIDs = new List<ReferenceFrameUID>();

            try
            {
                List< ReferenceFrameUID > lstRFs = m_ReferenceFrameManager.GetAllReferenceFrames();
                foreach (var rfUID in lstRFs)
                {
                    if (ObjectIsOfInterest(rfUID))
                    {
                        lstReferenceFrameUIDs.Add(rfUID);
                    }
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return lstReferenceFrameUIDs;
        }
        /// <summary>
        /// Appends one Error element whose attribute name is the error kind and whose value is the
        /// description. Example: kind SyntaxError with the text "Type and/or UID attributes were
        /// not specified" gives an Error carrying a SyntaxError attribute with that text.
        /// </summary>
        private void AddErrorToReturnDoc(XmlDocument returnDoc,
            XmlElement returnErrors, 
            string errorAttr,
            string description)
        {
            try
            {
                var error = returnDoc.CreateElement(XmlLabels.Error);

                XMLHelper.SaveAttribute(ref returnDoc, ref error, errorAttr, description);

                returnErrors.AppendChild(error);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private string GetAssemblyVersion()
        {
            //major.minor.fixpack.build
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            string sMajor = version.Major.ToString();
            string sMinor = version.Minor.ToString("00");
            string sFixPack = version.Build.ToString("00");
            string sBuild = version.Revision.ToString();
            return sMajor + "." + sMinor + "." + sFixPack + "." + sBuild;
        }

        /// <summary>
        /// Derives a status word from the device's capability statuses. Entries are read in turn,
        /// so the last one whose status is Error, Init or Ok decides the text, and None leaves the
        /// earlier text. That text is returned only if the device has a capability relevant to its
        /// UID kind; otherwise the result is "Unknown".
        /// </summary>
        private string GetOperationalStatus(IDevice iDevice)
        {
            if (iDevice == null) return string.Empty;

            bool bStatusOK = false;
            string strOperationalStatus = "Unknown";
            string strDeviceCheckCapability = string.Empty;

            try
            {
                // Exact type comparison: a UID type derived from one of the types below matches
                // none of the branches and always yields "Unknown".
                Type tUidType = iDevice.UID.GetType();

                var statusCollection = iDevice.GetDeviceOperationalStatus();

                // Example: a heading device whose entries are visited as Heading Ok and then
                // Motion Error returns "NonOperational", while a heading device with no Heading
                // entry returns "Unknown".
                foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> kvp in statusCollection)
                {
                    CapabilityStatus capStatus = kvp.Value.CurrentStatus;

                    switch (capStatus)
                    {
                        case CapabilityStatus.Bad:
                            strDeviceCheckCapability = "NonOperational";
                            break;
                        case CapabilityStatus.Unknown:
                            break;
                        case CapabilityStatus.Init:
                            strDeviceCheckCapability = "Initializing";
                            break;
                        case CapabilityStatus.Good:
                            strDeviceCheckCapability = "Operational";
                            break;
                        default:
                            break;
                    }

                    if (tUidType.Equals(typeof(TransceiverDeviceUID)))
                    {
                        if (kvp.Key == DeviceCapability.Transceiver)
                        {
                            bStatusOK = true;
                        }
                    }
                    else if (tUidType.Equals(typeof(PositionDeviceUID)))
                    {
                        if (kvp.Key == DeviceCapability.Position)
                        {
                            bStatusOK = true;
                        }
                    }
                    else if (tUidType.Equals(typeof(HeadingDeviceUID)))
                    {
                        if (kvp.Key == DeviceCapability.Heading)
                        {
                            bStatusOK = true;
                        }

                    }
                    else if (tUidType.Equals(typeof(INSDeviceUID)))
                    {
                        if (kvp.Key == DeviceCapability.Position)
                        {
                            bStatusOK = true;
                        }
                        else if (kvp.Key == DeviceCapability.PitchRoll)
                        {
                            bStatusOK = true;
                        }
                        else if (kvp.Key == DeviceCapability.Heading)
                        {
                            bStatusOK = true;
                        }
                    }
                    else if (tUidType.Equals(typeof(PitchRollDeviceUID)))
                    {
                        if (kvp.Key == DeviceCapability.PitchRoll)
                        {
                            bStatusOK = true;
                        }
                        else if (kvp.Key == DeviceCapability.Heading)
                        {
                            bStatusOK = true;
                        }
                    }
                    else if (tUidType.Equals(typeof(BeaconDeviceUID)))
                    {
                        if (kvp.Key == DeviceCapability.Transceiver)
                        {
                            bStatusOK = true;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                // After an exception the result is "Unknown", even if a relevant capability had
                // already been seen.
                strDeviceCheckCapability = "Unknown";
            }

            if (bStatusOK)
            {
                strOperationalStatus = strDeviceCheckCapability;
            }

            return strOperationalStatus;
        }
    }
}
