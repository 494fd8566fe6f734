/*
 * Runs remote-control XML commands. It walks a nested tree of Job, Objects, Object and Action
 * elements and turns each Action into a call on a beacon or transceiver device. As it goes it
 * builds a matching tree of reply elements under the supplied status element. Subscribe must run
 * first, because the action handlers use the reference frame manager, device provider and
 * scheduler it stores. The RemoteControl property must also be set, since Job handling reads and
 * writes its enabled flag and every handler logs user transactions through it. Each level creates
 * its reply element and appends it before handling children, and problems are written as Error
 * elements into a separate errors element.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Sensors;

using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;

using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixmebex.RemoteControl
{
    public class ActionCommandProcessor
    {
        /// <summary>
        /// Turns a beacon or transceiver UID into the IDevice that actions are called on.
        /// </summary>
        private IDeviceProvider m_DeviceManagerCore;


        /// <summary>
        /// Turns an object's UID into a reference frame, whose name goes into the reply and the
        /// transaction log.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        private Ixmebex.SystemManager.IJobFileManager m_JobFileManager;

        /// <summary>
        /// Supplies the transceiver command interface used by the DeviceCommands action.
        /// </summary>
        private Ixmebex.Scheduler.IScheduler m_SchedulerConfig;
        private Ixmebex.Environmental.IEnvironmentalManager m_EnvironmentalManger;

        //     SX_3-102	Remote Control disabled
        //  SX_3-101	4.5	Action Remote Control Action
        //  SX_3-103	4.5	Job	Remote Job Management

        #region IRemoteControl
        /// <summary>
        /// Gets or sets the Remote Control (RemoteControlData)
        /// </summary>
        public RemoteControl RemoteControl { get; set; }

        /// <summary>
        /// The subscribe.
        /// </summary>
        /// <param name="iRFM">
        /// The IRFM.
        /// </param>
        /// <param name="iJFM">
        /// The IJFM.
        /// </param>
        /// <param name="iSC">
        /// The IS C.
        /// </param>
        /// <param name="iEM">
        /// The IEM.
        /// </param>
        public void Subscribe(IReferenceFrameManager iRFM, IDeviceProvider deviceManagerCore, Ixmebex.SystemManager.IJobFileManager iJFM,
            Ixmebex.Scheduler.IScheduler iSC, Ixmebex.Environmental.IEnvironmentalManager iEM)
        {

            // Only stores the references. Nothing is checked here, so a null collaborator first
            // shows up as an exception inside a later action handler, where it is caught.
            m_ReferenceFrameManager = iRFM;
            m_DeviceManagerCore = deviceManagerCore;

            m_JobFileManager = iJFM;
            m_SchedulerConfig = iSC;
            m_EnvironmentalManger = iEM;
        }

        public void UnSubscribe()
        {

        }


        #endregion

        /// <summary>
        /// Parse the setCommand, using the returnDoc as needed.  A <Synch_Setup_Status> XMLElement is supplied to put any useful
        /// specific status return information.
        /// This method will call a ProcessXXCommand as needed and may be accordingly recursive.
        /// </summary>
        /// <param name="setCommand"></param>
        /// <param name="returnDoc"></param>
        /// <param name="returnSynchStatus"></param>
        public void ProcessCommand(System.Xml.XmlElement setCommand,
                                   System.Xml.XmlDocument returnDoc,
                                   System.Xml.XmlElement returnSynchStatus,
                                   System.Xml.XmlElement returnErrors)
        {
            // Only children named Job are sent on. Any other element name under the command is
            // skipped without an error entry.
            try
            {
                if (setCommand.ChildNodes.Count > 0)
                {
                    // OfType skips text, comment and other non-element children. The deeper loops
                    // in this class cast every child to XmlElement instead, so such a child there
                    // throws and ends that loop in its method's catch.
                    foreach (System.Xml.XmlElement childNode in System.Linq.Enumerable.OfType<System.Xml.XmlElement>(setCommand.ChildNodes))
                    {
                        if (childNode.Name == XmlLabels.Job)
                        {
                            ProcessJobCommand(childNode, returnDoc, returnSynchStatus, returnErrors);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // At this level an exception is only written to the Windows event log; nothing is
                // added to returnErrors.
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// N_3-103	#Job	Remote Job Management
        /// <Job...
        /// <Objects...
        /// <Object...
        /// <Action
        /// [CalibrateSensor|DropWeight|DropFloat|CollectWeight|CollectFloat]
        /// <ExportData <DataDestinatios>...
        /// 
        ///               
        ///    N_3_103.1   #Job1   RC device must restrict multiple source contention
        ///                RC device must be restricted to only one remote in overlapping network
        /// </summary>
        /// <param name="sectionOfInterest"></param>
        /// <param name="returnDoc"></param>
        /// <param name="returnSynchStatus"></param>
        private void ProcessJobCommand(System.Xml.XmlElement sectionOfInterest,
                                       System.Xml.XmlDocument returnDoc,
                                       System.Xml.XmlElement returnSynchStatus,
                                       System.Xml.XmlElement returnErrors)
        {

            try
            {
                // The Job reply element is appended before any checks, so the reply contains a Job
                // entry even when remote control is disabled.
                System.Xml.XmlElement job = returnDoc.CreateElement(XmlLabels.Job);
                returnSynchStatus.AppendChild(job);

                // LoadBoolAttribute sets junkBool to say whether the attribute was there. The
                // stored enabled flag is overwritten only when it was, so a Job with no
                // RemoteControlEnabled attribute keeps the current state.
                bool junkBool = false;
                bool enabledState = this.RemoteControl.RCDEnabled;
                bool xmlEnabledState = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.RemoteControlEnabled, out junkBool);

                if (junkBool)
                {
                    enabledState = xmlEnabledState;
                    this.RemoteControl.RCDEnabled = enabledState;
                }

                // The reply states the effective state. For example, Job
                // RemoteControlEnabled="false" with an Objects child stores false, writes false
                // here, adds the disabled error and returns without touching any object.
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.RemoteControlEnabled, enabledState);

                // The disabled error is raised only when the Job has children to act on. A bare
                // Job element while disabled just reports the state.
                if (enabledState == false && sectionOfInterest != null &&
                    sectionOfInterest.ChildNodes.Count > 0)
                {
                    string errorDescription = " Remote Control is currently disabled. The job state cannot be changed.";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);
                }

                // While disabled nothing below Job runs, including any Objects it carries.
                if (enabledState == false)
                {
                    return;
                }

                //this command is enabled so any child nodes are Job commands to process.
                if (sectionOfInterest != null && sectionOfInterest.ChildNodes.Count > 0)
                {
                    // Only Objects children are handled, and each gets the Job reply element as
                    // its parent.
                    foreach (System.Xml.XmlElement childNode in sectionOfInterest.ChildNodes)
                    {
                        if (childNode.Name == XmlLabels.Objects)
                        {
                            ProcessJobObjectsCommand(childNode, returnDoc, job, returnErrors);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Creates one Objects reply element under the Job reply and handles every child of the
        /// incoming Objects element as an object entry, whatever that child is named.
        /// </summary>
        private void ProcessJobObjectsCommand(System.Xml.XmlElement sectionOfInterest,
                                              System.Xml.XmlDocument returnDoc,
                                              System.Xml.XmlElement job,
                                              System.Xml.XmlElement returnErrors)
        {
            try
            {
                System.Xml.XmlElement objects = returnDoc.CreateElement(XmlLabels.Objects);
                job.AppendChild(objects);

                //now for each child node to the Objects we one thing

                if (sectionOfInterest != null &&
                    sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (System.Xml.XmlElement childNode in sectionOfInterest.ChildNodes)
                    {
                        // The UID is read from the child's short-form attributes. A UID of any
                        // other type than ReferenceFrameUID becomes null through the as cast and
                        // is passed on as null.
                        ReferenceFrameUID rfUID = RCHelpers.LoadUIDFromXMLUsingShortForm(childNode) as ReferenceFrameUID;
                        // Each object has its own try/catch, so an exception inside one object is
                        // logged there and the loop goes on to the next object.
                        ProcessJobObjectCommand(rfUID, childNode, returnDoc, objects, returnErrors);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void ProcessJobObjectCommand(ReferenceFrameUID rfUID,
                                             System.Xml.XmlElement sectionOfInterest,
                                             System.Xml.XmlDocument returnDoc,
                                             System.Xml.XmlElement objects,
                                             System.Xml.XmlElement returnErrors)
        {
            try
            {
                // The Object reply element is appended before the lookup, so an unknown UID still
                // leaves an empty Object entry next to the error.
                System.Xml.XmlElement object_NameAttribute = returnDoc.CreateElement(XmlLabels.Object);
                objects.AppendChild(object_NameAttribute);

                // The frame is looked up by UID. A null result is the only way this method tells
                // an unknown object apart from a known one.
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                if (rf != null)
                {
                    // The resolved UID and name are echoed so the caller can match the reply to
                    // its request.
                    RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref object_NameAttribute, rf.GetUID());
                    XMLHelper.SaveAttribute(ref returnDoc, ref object_NameAttribute, XmlLabels.Name, rf.GetName());

                    if (sectionOfInterest != null &&
                         sectionOfInterest.ChildNodes.Count > 0)
                    {

                        //now for each child node to the Object we do one thing

                        foreach (System.Xml.XmlElement childNode in sectionOfInterest.ChildNodes)
                        {

                            // Only Action children are handled. Each gets the original UID, not
                            // the resolved frame, and looks the frame up again itself.
                            if (childNode.Name == XmlLabels.Action)
                            {
                                ProcessActionCommand(rfUID, childNode, returnDoc, object_NameAttribute, returnErrors);
                            }
                        }

                    }
                }
                else
                {
                    // The error goes both to the reply document and to the user transaction log
                    // with the UID text, because no frame name is available.
                    string errorDescription = @" The selected UID doesn't match any existing beacon";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);

                    RemoteControl.LogUserTransaction(@"DeviceAction " + rfUID + @" " + XmlLabels.SyntaxError + errorDescription);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Finds the ChannelEnumerate member whose description attribute matches the text. If there
        /// is no match or the lookup throws, it returns Invalid_Channel.
        /// </summary>
        private Ixmebex.Acoustics.Interfaces.ChannelEnumerate GetChannelEnumerateFromString(string sChannelEnumerate)
        {
            Ixmebex.Acoustics.Interfaces.ChannelEnumerate KT576Channel = Ixmebex.Acoustics.Interfaces.ChannelEnumerate.Invalid_Channel;

            try
            {
                Enum enumValue = EnumSupport.GetEnumFromDescriptionAttribute(typeof(Acoustics.Interfaces.ChannelEnumerate), sChannelEnumerate);
                if (enumValue != null)
                {
                    KT576Channel = (Ixmebex.Acoustics.Interfaces.ChannelEnumerate)enumValue;
                }
            }
            catch
            {

            }

            return KT576Channel;
        }

        private void ProcessActionCommand(ReferenceFrameUID rfUid,
                                       System.Xml.XmlElement sectionOfInterest,
                                       System.Xml.XmlDocument returnDoc,
                                       System.Xml.XmlElement object_NameAttribute,
                                       System.Xml.XmlElement returnErrors)
        {
            try
            {
                // The Action reply element is created unattached. Whether it is appended is
                // decided near the end, once it is known whether anything was written into it.
                System.Xml.XmlElement action = returnDoc.CreateElement(XmlLabels.Action);
                
                // The frame is fetched here for its name, which the log messages below use.
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUid);
                // This stays false unless a branch really hands an action to a device. If it is
                // still false at the end, a generic invalid-action error is added.
                bool actionCommandPerformed = false;

                // The branch is chosen by the runtime type of the UID: a beacon UID, then a
                // transceiver UID, and anything else is reported as an incapable device.
                if (rfUid is BeaconDeviceUID)
                {
                    bool junkBool = false;
                    string actionType = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.ActionType, out junkBool);
                    
                    // An empty or missing ActionType skips every beacon branch, so the only error
                    // raised is the generic one at the end.
                    if (!string.IsNullOrEmpty(actionType))
                    {
                        IDevice beaconDevice = m_DeviceManagerCore.GetDevice(rfUid as DeviceUID); 
                        // If the device is not found or is not an IBeacon, this is null and no
                        // action runs.
                        IBeacon currentBeacon = beaconDevice as IBeacon;


                        // Each keyword is the description attribute of a RemoteRequestType member,
                        // upper-cased with spaces removed. Because the request text is normalised
                        // the same way, matching ignores case and spaces: "a B c" and "ABC" both
                        // become "ABC".
                        string KT576ActionType =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.DropWeight).ToUpper().Replace(" ", String.Empty);

                       string KT516ActionType =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.Poll_0).ToUpper().Replace(" ", String.Empty);

                       string enableCallInDialoutChannelType =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.EnableCallInDialoutChannel).ToUpper().Replace(" ", String.Empty);


                        string CheckBatteryVoltage =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.Battery).ToUpper().Replace(" ", String.Empty);

                        string CheckLinkQuality =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.LinkStatus).ToUpper().Replace(" ", String.Empty);

                        string CheckSensorValues =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.Sensors).ToUpper().Replace(" ", String.Empty);

                        string Disable =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.Disable).ToUpper().Replace(" ", String.Empty);

                        string Enable =
                            EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.Enable).ToUpper().Replace(" ", String.Empty);

                        string testAction = actionType.ToUpper().Replace(" ", String.Empty);


                        if (currentBeacon != null)
                        {
                            // Set before dispatch and cleared in the final else, so it ends up
                            // true only when one of the known keywords matched.
                            actionCommandPerformed = true;
                            if (testAction == KT576ActionType)
                            {
                                // Calls Release with the ReleaseFitted value taken from the
                                // beacon's current settings.
                                currentBeacon.Release(currentBeacon.GetCurrentSettings().ReleaseFitted,
                                                      false,
                                                      null, false);

                    
                            }
                            else if (testAction == KT516ActionType)
                            {
                                // The desired settings are changed first and then applied on a
                                // separate thread through AsyncApply, so this request returns
                                // without waiting for Apply to finish.
                                currentBeacon.GetDesiredSettings().CommandMode = CommandMode.Configure_Enable;
                                currentBeacon.GetDesiredSettings().ForceSettings = false;


                                SimpleThread.Start(this.AsyncApply, beaconDevice);
                            }
                            else if (testAction == enableCallInDialoutChannelType)
                            {
                                // Each of these properties is flagged as modified in the desired
                                // settings before the call-in/dial-out command mode is set and
                                // Apply runs on a separate thread.
                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.InterrogateChannel });
                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.TurnAroundTime });
                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.Enabled });

                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.ActivityTime });
                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.BeaconTransmitPower });
                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.BeaconReceiveGain });
                                currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.ResponderMode });

                                 currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.DataReplyType});
                                 currentBeacon.GetDesiredSettings().SetModifiedProperties(new DevicePropertyModified[] { BeaconPropertyModified.Enabled});

                                currentBeacon.GetDesiredSettings().CommandMode = CommandMode.Configure_Enable_CallInDialOutChannel;
                                currentBeacon.GetDesiredSettings().ForceSettings = false;

                                SimpleThread.Start(this.AsyncApply, beaconDevice);
           
                            }
                            else if (testAction == CheckBatteryVoltage)
                            {
                                // Only starts the battery request. No result is written into the
                                // reply.
                                currentBeacon.GetBatteryStatus(false);

                            }

                            else if (testAction == CheckLinkQuality)
                            {

                                // Link status is always asked for on Channel_A, whatever the
                                // request contains.
                                currentBeacon.RequestAcousticLinkStatus(LinkStatusMode.Channel_A, false);

                            }
                            else if (testAction == CheckSensorValues)
                            {

                                // The sensor list comes from the beacon's current settings. If it
                                // is empty, nothing is requested, but the action still counts as
                                // performed.
                                List<SensorData> sensors = currentBeacon.GetCurrentSettings().Sensors;

                                if (sensors.Count > 0)
                                {
                                    List<SensorType> sensorStatistics = new List<SensorType>();

                                    // Only the five listed sensor types are passed on, in the
                                    // beacon's own order, and all others are dropped. For example,
                                    // BatteryVoltage, an unlisted type and StrobePressure give a
                                    // request for BatteryVoltage and StrobePressure. A beacon with
                                    // only unlisted sensors gets an empty request.
                                    foreach (var sensorData in sensors)
                                    {
                                        if (sensorData.Sensor == SensorType.StrobeTemperature)
                                        {
                                            sensorStatistics.Add(SensorType.StrobeTemperature);
                                        }
                                        else if (sensorData.Sensor == SensorType.StrobeBuoyancy)
                                        {
                                            sensorStatistics.Add(SensorType.StrobeBuoyancy);
                                        }
                                        else if (sensorData.Sensor == SensorType.StrobePressure)
                                        {
                                            sensorStatistics.Add(SensorType.StrobePressure);
                                        }
                                        else if (sensorData.Sensor == SensorType.BatteryVoltage)
                                        {
                                            sensorStatistics.Add(SensorType.BatteryVoltage);
                                        }
                                        else if (sensorData.Sensor == SensorType.StrobeSalinity)
                                        {
                                            sensorStatistics.Add(SensorType.StrobeSalinity);
                                        }

                                    }

                                    // The request is started with PCInstrumentTime.MinValue and
                                    // false as the final argument, which the inline note names
                                    // waitForResponse.
                                    currentBeacon.GetSensorMeasurementAsyncronously(sensorStatistics,
                                                                            PCInstrumentTime.MinValue
                                                                            //waitForResponse
                                                                            , false);

                                }
                            }
                            else if (testAction == Enable)
                            {
                                currentBeacon.Enable(false);
                            }
                            else if (testAction == Disable)
                            {
                                currentBeacon.Disable(false);
                            }
                            else 
                            {
                                // An action type that matches no keyword on a known beacon falls
                                // through here and ends with the generic invalid-action error.
                                actionCommandPerformed = false;
                            }

                            // The action type is echoed even when it was not recognised. This
                            // attribute is what makes the Action reply element get appended.
                            XMLHelper.SaveAttribute(ref returnDoc, ref action, XmlLabels.ActionType, actionType);

                            RemoteControl.LogUserTransaction(@"Action " + rf.GetName() + @" " + XmlLabels.ActionType + @" " + actionType);
                        }
                    }
                }

                else
                {
                    // Only a transceiver UID gets past this cast. Every other non-beacon UID goes
                    // to the incapable-device error.
                    TransceiverDeviceUID transceiveUID = rfUid as TransceiverDeviceUID;
                    if (transceiveUID != null)
                    {
                        bool junkBool = false;
                        string actionType = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.ActionType, out junkBool);
                        // The Command attribute holds the text sent to the transceiver. It is
                        // needed only when the action type is DeviceCommands.
                        string actionCommand = XMLHelper.LoadStringAttribute(sectionOfInterest, @"Command", out junkBool);

                        // With an empty ActionType none of this runs, so only the generic
                        // invalid-action error is raised.
                        if (!string.IsNullOrEmpty(actionType))
                        {

                            // DeviceCommands is the only action a transceiver accepts here. It is
                            // normalised the same way as the beacon keywords.
                            string deviceCommandsType =
                                EnumSupport.GetDescriptionAttributeFromEnumValue(RemoteRequestType.DeviceCommands).ToUpper().Replace(" ", String.Empty);


                            string testAction = actionType.ToUpper().Replace(" ", String.Empty);

                            if (testAction == deviceCommandsType)
                            {
                                if (!string.IsNullOrEmpty(actionCommand))
                                {
                                   
                                    Ixmebex.Scheduler.ITcvrCommand tcvrCommand = m_SchedulerConfig.GetIFTcvrCommand();

                                    IDevice tcvrDevice = m_DeviceManagerCore.GetDevice(transceiveUID);

                                    // The depth comes from the application settings under Job,
                                    // DefaultOperatingDepthMetres. Parsing uses the invariant
                                    // culture, so the stored value must use a dot for decimals. A
                                    // value that is missing or not a number throws, and the outer
                                    // catch reports that exception as an error.
                                    string userSpecifiedOperatingDepthRange = ApplicationSettings.ApplicationSerializer.Open(false).
                                                         GetSettingsData("Job", "DefaultOperatingDepthMetres");

                                    double operatingDepthRange = double.Parse(userSpecifiedOperatingDepthRange,
                                    System.Globalization.CultureInfo.InvariantCulture);

                                    // The value passed in is twice the depth plus 2000. A depth of
                                    // 500 gives 3000, and the cast below drops any fractional
                                    // milliseconds from the result.
                                    double timeOut = Command.CalculateTimeoutMillisecsFromOperatingRange((operatingDepthRange * 2) + 2000);


                                    // The command goes to the device's own UID, as returned by the
                                    // device provider, using the scheduler's transceiver command
                                    // interface.
                                    tcvrCommand.SendCommand(tcvrDevice.UID, actionCommand, (int)timeOut);

                                    actionCommandPerformed = true;

                                    XMLHelper.SaveAttribute(ref returnDoc, ref action, XmlLabels.ActionType, actionType);

                                    RemoteControl.LogUserTransaction(@"DevcieAction " + rf.GetName() + @" " + XmlLabels.ActionType + @" " + actionType);
                                }
                                else
                                {
                                    // A DeviceCommands action with no Command text is rejected,
                                    // and actionCommandPerformed stays false, so the generic error
                                    // is added as well.
                                    string errorDescription = @"Empty commands are not valid";
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);

                                    RemoteControl.LogUserTransaction(@"DeviceAction " + rf.GetName() + @" " + XmlLabels.SyntaxError + errorDescription);
                                }
 
                            }
                            else
                            {
                                // Any other transceiver action type gets this error plus the
                                // generic invalid-action error at the end, so the caller sees two
                                // Error entries.
                                string errorDescription = @"Action not supported by the transceiver";
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);

                                RemoteControl.LogUserTransaction(@"DeviceAction " + rf.GetName() + @" " + XmlLabels.SyntaxError + errorDescription);
                            }

                        }
                    }

                    else
                    {
                        // Reached for UIDs that are neither beacon nor transceiver UIDs. The
                        // generic invalid-action error follows this one.
                        string errorDescription = @" The selected UID doesn't match any capable device for this action";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);

                        RemoteControl.LogUserTransaction(@"DeviceAction " + rf.GetName() + @" " + XmlLabels.SyntaxError + errorDescription);
                    }

                }

                // The Action reply is appended only if a branch wrote into it. Rejected or skipped
                // actions leave the Object reply without an Action entry.
                if (action.ChildNodes.Count > 0 || action.Attributes.Count > 0)
                {
                    object_NameAttribute.AppendChild(action);
                }

                // This runs after every path, on top of any specific error above it, because the
                // flag is set only where a device call was actually made.
                if (!actionCommandPerformed)
                {
                    string errorDescription = @" The DeviceAction command did not specify a valid action to execute";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);

                    RemoteControl.LogUserTransaction(@"DeviceAction " + rf.GetName() + @" " + XmlLabels.SyntaxError + errorDescription);
                }
            }
            catch (Exception ex)
            {
                // Unlike the outer levels, an exception here is also reported to the caller with
                // its message, added to the transaction log and written to the event log.
                string errorDescription = @" Exception occurred when executing this action:" + Environment.NewLine + ex.Message;
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorDescription);

                RemoteControl.LogUserTransaction(@"DeviceAction  " + XmlLabels.SyntaxError + errorDescription);

                WindowsEvent.Log(ex);
            }

        }

        /// <summary>
        /// Runs on the thread started by SimpleThread.Start. An argument that is not an IDevice is
        /// ignored, so no Apply happens.
        /// </summary>
        private void AsyncApply(object o)
        {
            IDevice beaconDevice = o as IDevice;

            if (beaconDevice != null)
            {
                beaconDevice.Apply();
            }
        }

        /// <summary>
        /// Adds one Error element whose attribute, named by errorAttr, holds the description. Every
        /// call in this class passes SyntaxError as that name.
        /// </summary>
        private void AddErrorToReturnDoc(XmlDocument returnDoc, XmlElement returnErrors, string errorAttr, string description)
        {
            try
            {
                System.Xml.XmlElement xmlError = returnDoc.CreateElement(XmlLabels.Error);
               
                XMLHelper.SaveAttribute(ref returnDoc, ref xmlError, errorAttr, description);

                returnErrors.AppendChild(xmlError);
            }
            catch (Exception ex)
            {
                // A failure while building or appending the error is only written to the event
                // log, so the caller's error list can lack that entry.
                WindowsEvent.Log(ex);
            }
        }
    }
}
