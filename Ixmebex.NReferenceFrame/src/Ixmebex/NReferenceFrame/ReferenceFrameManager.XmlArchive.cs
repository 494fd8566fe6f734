/*
 * Tracks device availability and serializes the tree of reference frames, keeping every frame in
 * m_AllReferenceFrames under its UID. Operational-status events are turned into batched
 * availability events, and the single no-position-device alarm is raised and cleared through
 * m_alarmRfid. Saving writes each frame as an element named after its runtime type's full name,
 * and loading uses that name to pick a constructor. Frames load in any order, so parent and child
 * links are attached afterwards, and only then is each frame announced to the tracker and to
 * listeners. UpdateFromXML merges a document into the live tree; the template methods mark and
 * export configuration frames, and the tracker handlers pass events on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NTracker;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Observations;
using Ixmebex.TypeInformation;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Tracking;
using Ixmebex.ApplicationSettings;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.NReferenceFrame
{
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
	{
        #region Member Functions
        /// <summary>
        /// Builds one availability event for each position or transceiver device whose matching
        /// capability has a known status, and fires them together once the loop ends. Availability
        /// is not per device: it is true when any position device is available or any world array
        /// exists. Example: with no position devices available but two world arrays, every
        /// qualifying event carries true.
        /// </summary>
        public void OperationalStatusChangedHandler(object sender, IList<EventArgs> eaList)
        {
            List<EventArgs> referenceFrameAvailabilityChangedEventArgsList = new List<EventArgs>();
            foreach( EventArgs ea in eaList)
            {
                OperationalStatusChangedEventArgs ea2 = ea as OperationalStatusChangedEventArgs;
                // Starts false and stays false when neither capability check below applies, and
                // the alarm logic reads that the same as "nothing available".
                bool bLastUpdatedState = false;
                if( ea2 != null )
                {
                    //Check if its a position device
                    if (ea2.UID is PositionDeviceUID || ea2.UID is TransceiverDeviceUID)
                    {
                        // A capability missing from the collection stays NotApplicable, which
                        // excludes it from the availability checks below.
                        CapabilityStatus positionCapability = CapabilityStatus.NotApplicable;
                        CapabilityStatus transceiverCapability = CapabilityStatus.NotApplicable;

                        if (ea2.OperationalStatusCollection.ContainsKey(DeviceCapability.Position))
                        {
                            positionCapability = ea2.OperationalStatusCollection[DeviceCapability.Position].CurrentStatus;
                        }

                        if (ea2.OperationalStatusCollection.ContainsKey(DeviceCapability.Ranging))
                        {
                            transceiverCapability = ea2.OperationalStatusCollection[DeviceCapability.Ranging].CurrentStatus;
                        }

                        // Only a position device UID with a position status other than
                        // NotApplicable or Unknown produces an event.
                        if (ea2.UID is PositionDeviceUID && positionCapability != CapabilityStatus.NotApplicable && positionCapability != CapabilityStatus.Unknown)
                        {
                            bLastUpdatedState = PositionDevicesAvailableCount() > 0 || WorldArrayCount() > 0;
                            referenceFrameAvailabilityChangedEventArgsList.Add(new ReferenceFrameAvailabilityEventArgs(ea2.UID, bLastUpdatedState));
                        }

                        // A transceiver UID needs a known Transceiver capability status, and the
                        // availability it reports is the same global figure used for position
                        // devices.
                        if (ea2.UID is TransceiverDeviceUID && transceiverCapability != CapabilityStatus.NotApplicable && transceiverCapability != CapabilityStatus.Unknown)
                        {
                            bLastUpdatedState = PositionDevicesAvailableCount() > 0 || WorldArrayCount() > 0;
                            referenceFrameAvailabilityChangedEventArgsList.Add(new ReferenceFrameAvailabilityEventArgs(ea2.UID, bLastUpdatedState));
                        }

                        // Because m_alarmRfid must be null, the alarm is raised at most once until
                        // it is cleared. Because at least one position device must exist, a setup
                        // with no position devices never raises it.
                        if (bLastUpdatedState == false && m_alarmRfid == null && PositionDevicesCount() > 0)
                        {
                            // Records the UID that raised the alarm so the clear calls below pass
                            // the same UID, whichever device later triggers the clear.
                            m_alarmRfid = ea2.UID;
                            RaiseAlarm(ea2.UID, eTrackerAlarms.TA_NO_POSITION_DEVICES_NOW_AVAILABLE, eSeverity.INFO, new List<string>());
                        }
                        else if (bLastUpdatedState == true && m_alarmRfid != null)
                        {
                            ClearAlarm(m_alarmRfid, eTrackerAlarms.TA_NO_POSITION_DEVICES_NOW_AVAILABLE);
                            m_alarmRfid = null;
                        }
                        else if (PositionDevicesCount() == 0 && m_alarmRfid != null)
                        {
                            ClearAlarm(m_alarmRfid, eTrackerAlarms.TA_NO_POSITION_DEVICES_NOW_AVAILABLE);
                            m_alarmRfid = null;
                        }
                    }
                }                
            }

            // Listeners get one call for the whole batch with a null sender, and no call at all
            // when nothing qualified.
            if (referenceFrameAvailabilityChangedEventArgsList.Count > 0)
            {   
                m_ReferenceFrameAvailabilityDelegate.Fire(null, referenceFrameAvailabilityChangedEventArgsList);
            }
        }

        #endregion

        #region Properties
		/// <summary>
		/// Type of the first frame that the parameterless New() creates under a null parent.
		/// </summary>
		public Type InitialSurfaceVesselType
		{
			get { return m_InitialSurfaceVesselType; }
			set { m_InitialSurfaceVesselType = value;}
		}

        /// <summary>
        /// Used as the root element name when saving; LoadFromXML and UpdateFromXML read frames
        /// only from documents whose root has this name.
        /// </summary>
        public string ArchiveName
        {
            get { return ComponentNames.ReferenceFrameManagerName; }
        }
        #endregion

        #region IArchive methods
        /// <summary>
        /// Writes the root element with the executing assembly's version, then the UI categories,
        /// monitoring extensions and editor data, then every frame in name order, then the group
        /// interrogate slots. The frame element names and the slot order are what LoadFromXML
        /// depends on.
        /// </summary>
        public string SaveToXML()
        {
        	XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement(ArchiveName);
        	doc.AppendChild(root);
			
            XMLHelper.SaveAttribute(ref doc, ref root, "Version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            SaveXMLUICategoryDictionary(ref doc, ref root);
            SaveXMLMonitoringExtensions(ref doc, ref root);
            SaveXMLEditorData(ref doc, ref root);
            XmlElement refFramesNode = doc.CreateElement("ReferenceFrames");
            root.AppendChild(refFramesNode);
			
            foreach (IReferenceFrame rf in GetNameOrderedReferenceFrames())
            {
                // The element name is the namespace-qualified type name, which both loaders
                // compare against typeof(ReferenceFrame) and typeof(DeviceReferenceFrame) and
                // which the XPath in IsRFElementPresent matches.
                XmlElement refFrameNode = doc.CreateElement(rf.GetType().ToString());
                rf.Save(ref doc, ref refFrameNode);
                refFramesNode.AppendChild(refFrameNode);
            }

            // Save the Group interrogate data...
            XmlNode groupInterrogateNode = doc.CreateElement("GroupInterrogate");
            root.AppendChild(groupInterrogateNode);
            // Always writes exactly MaxGroupInterrogates Group elements in index order, because
            // the loader maps the i-th child back to slot i.
            for (int i = 0; i < MaxGroupInterrogates; ++i)
            {
                XmlElement groupNode = doc.CreateElement("Group");
                groupInterrogateNode.AppendChild(groupNode);
                if (groupNode.Attributes != null)
                {
                    XMLHelper.SaveAttribute(ref doc, ref groupNode, "GroupNumber", m_groupModeInterrogateData[i].GroupNumber);
                    XMLHelper.SaveAttribute(ref doc, ref groupNode, "IsTracked", m_groupModeInterrogateData[i].IsTracked);
                    XMLHelper.SaveAttribute(ref doc, ref groupNode, "UpdateRateSeconds", m_groupModeInterrogateData[i].UpdateRateSeconds);
                    // Enum values go through the enum helpers so that LoadEnumAttribute can read
                    // them back, with defaults for absent values.
                    XMLHelper.SaveEnumAttribute<Range_Power>(ref doc, ref groupNode, "TransceiverRangePower", m_groupModeInterrogateData[i].TransceiverRangePower);
                    XMLHelper.SaveAttribute(ref doc, ref groupNode, "TransceiverRxGain", m_groupModeInterrogateData[i].TransceiverRxGain);
                    XMLHelper.SaveEnumAttribute<Frequency_Band>(ref doc, ref groupNode, "FrequencyBand", m_groupModeInterrogateData[i].FrequencyBand);
                }
            }
            // The returned string has no XML declaration, because none is added to the document.
            return doc.InnerXml;
        }

		/// <summary>
		/// Returns true only when the first child element named UID parses to a non-null UID. There
		/// is no UID child, a parse that returns null, or any exception all give false, so the
		/// caller skips the element. A non-element child, such as a comment, makes the cast in the
		/// loop throw, and that too is reported as invalid.
		/// </summary>
		private bool IsReferenceFrameXmlElement_UID_Valid(XmlElement item)
		{
			bool xmlReferenceFrameValid = false;
			try
			{
				foreach (XmlElement node in item.ChildNodes)
				{
					if (node.Name == "UID")
					{
						if (BaseUID.GenerateUIDFromXML(node) != null)
						{ 
							xmlReferenceFrameValid = true; 
						}
						// Stops at the first UID child, so any later UID children are never
						// examined.
						break;
					}
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e);
				xmlReferenceFrameValid = false;
			}
			return xmlReferenceFrameValid;
		}
		
		/// <summary>
		/// Rebuilds the manager from an archive string. Each frame element is constructed on its
		/// own inside a per-element try, so one bad frame is logged and skipped while the rest
		/// still load. A null document element returns at once. A root with another name loads no
		/// frames, but the post-load steps after the root check still run.
		/// </summary>
		public void LoadFromXML(string XmlStr)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(XmlStr);
                if (doc.DocumentElement == null)
                    return;
                if (doc.DocumentElement.Name == ArchiveName)
                {
                    // A missing Version attribute leaves the property empty.
                    Version = XMLHelper.LoadAttribute(doc.DocumentElement, "Version", "");
                    LoadXMLUICategoryDictionary(ref doc);
                    LoadXMLMonitoringExtensions(ref doc);
                    LoadXMLEditorData(ref doc);
                    // GetElementsByTagName searches all descendants, and the XmlNodeList indexer
                    // returns null for an empty list, so a missing ReferenceFrames element skips
                    // frame loading rather than failing.
                    XmlElement refFramesNode = doc.DocumentElement.GetElementsByTagName("ReferenceFrames")[0] as XmlElement;
                    if (refFramesNode != null)
                    {
                        XmlNodeList refFrameNodes = refFramesNode.ChildNodes;
                        if (refFrameNodes != null)
                        {
                            foreach (XmlElement refFrameElement in refFrameNodes)
                            {
                                try
								{
	                                //  If there is no UID parameter the XML parsing fails
	                                //  Sometimes this occurs at this point, we need to ignore this problem
									if (IsReferenceFrameXmlElement_UID_Valid(refFrameElement))
									{
										// Element names matching neither frame type are passed
										// over without a log entry.
										if (refFrameElement.Name == (typeof (ReferenceFrame)).ToString())
										{
											ReferenceFrame refFrame = null;
											try
											{
												// If construction fails, the exception is logged and
												// the frame is left out of the collection.
												refFrame = new ReferenceFrame(this, refFrameElement);
											}
											catch (Exception ex)
											{
												WindowsEvent.Log(ex);
												refFrame = null;
											}

											if (refFrame != null)
											{
												m_AllReferenceFrames.Add(refFrame.GetUID(), refFrame);
											}
										}
										else if (refFrameElement.Name == (typeof (DeviceReferenceFrame)).ToString())
										{
											DeviceReferenceFrame refFrame = null;
											try
											{
												refFrame = new DeviceReferenceFrame(this, refFrameElement);
												// For a transceiver of the GyroHPT, HPT3000 or
												// HPT2000 device type, the device's gyro offset
												// callback is pointed at this frame's
												// SetGyroTransceiverOffset. From then on, offsets
												// pushed by the device reach the frame.
												if (refFrame.GetUID() is TransceiverDeviceUID)
												{
													IDevice d = GetDevice(refFrame.GetUID() as DeviceUID);
													if (d != null)
													{
														if (d.DeviceType == typeof (global::GyroHPT) || d.DeviceType == typeof (Ixmebex.DeviceManager.Impl.Devices.HPT3000) || d.DeviceType == typeof (Ixmebex.DeviceManager.Impl.Devices.HPT2000))
														{
															ITransceiver t = d as ITransceiver;
															if (t != null)
															{
																t.SetGyroUsblOffsetCallback = refFrame.SetGyroTransceiverOffset;
															}
														}
													}
												}

												// Position device frames have the manager's
												// PositionObservationHandler subscribed to their
												// device's observations, with the argument shown.
												if (refFrame.GetUID() is PositionDeviceUID)
												{
													IDevice d = GetDevice(refFrame.GetUID() as DeviceUID);
													if (d != null)
													{
														d.SubscribeTo_DeviceObservations(PositionObservationHandler, 60000L);
													}
												}

												// Copies the frame's state into the beacon's current
												// settings: State.Tracked gives true, and every
												// other state gives false.
												if (refFrame.GetUID() is BeaconDeviceUID)
												{
													IBeacon beacon = GetDevice(refFrame.GetUID() as DeviceUID) as IBeacon;
													if (beacon != null)
													{
														beacon.GetCurrentSettings().IsTracked =
															refFrame.GetState() == State.Tracked ? true : false;
													}
												}

												// Applies when the frame's parent is a surface
												// vessel frame. The device looked up is this frame's
												// own device, the vessel's child, despite the
												// variable name, and IsSubsea is set to false on the
												// properties object it returns.
												ReferenceFrameUID parentUID = refFrame.GetParentUID();
												if ((parentUID != null) && (parentUID is SurfaceVesselReferenceFrameUID))
												{
													ReferenceFrameUID surfaceVesselRefFrameUID = refFrame.GetUID();
													IDevice surfaceVesselDevice = null;
													if (m_IDeviceProvider != null)
													{
														surfaceVesselDevice = m_IDeviceProvider.GetDevice(surfaceVesselRefFrameUID as DeviceUID);
														if (surfaceVesselDevice != null)
														{
															surfaceVesselDevice.GetPropertiesCopy().IsSubsea = false;
														}
													}
												}

												// Refreshes this device's observable types and
												// notifies the tracker's filter manager; it does
												// nothing when the UID is not a device UID the
												// provider knows.
												UpdateDeviceObservables(refFrame.GetUID() as DeviceUID);
											}
											catch (Exception ex)
											{
												WindowsEvent.Log(ex);
												refFrame = null;
											}

											if (refFrame != null)
											{
												m_AllReferenceFrames.Add(refFrame.GetUID(), refFrame);
											}
										}
									}
								}
								catch (Exception e) 
								{
									//  Log the error - continue to next 
									WindowsEvent.Log(e.ToString());
								}
                            }
                            // loaded in any order so need to hook up parents and children afterwards...
                            ReAttachChildRFs();
                        }
                    }

                    // Load the Group interrogate data...
                    XmlElement groupInterrogateNode = doc.DocumentElement.SelectSingleNode("GroupInterrogate") as XmlElement;
                    // Group slots are only read when a device provider exists, because the default
                    // gain and power come from its acoustic configuration engine. Missing
                    // attributes fall back to GroupNumber -1, IsTracked false, UpdateRateSeconds
                    // 2, FrequencyBand LF and the engine's power and gain.
                    if (m_IDeviceProvider != null)
                    {
                        IAcousticConfigurationEngine acoustics = m_IDeviceProvider.GetAcousticConfigurationEngine();
                        int defaultTransceiverGain = acoustics.GetDefaultTransceiverGain();
                        Range_Power defaultTransceiverPower = acoustics.GetDefaultTransceiverPower();
                        if (groupInterrogateNode != null)
                        {
                            // The slot is chosen by the child's position, not by its GroupNumber
                            // attribute; a non-element child leaves its slot untouched.
                            for (int i = 0; i < groupInterrogateNode.ChildNodes.Count; ++i)
                            {
                                XmlElement groupNode = groupInterrogateNode.ChildNodes[i] as XmlElement;
                                if (groupNode != null)
                                {
                                    m_groupModeInterrogateData[i].GroupNumber = XMLHelper.LoadAttribute(groupNode, "GroupNumber", -1);
                                    m_groupModeInterrogateData[i].IsTracked = XMLHelper.LoadAttribute(groupNode, "IsTracked", false);
                                    m_groupModeInterrogateData[i].UpdateRateSeconds = XMLHelper.LoadAttribute(groupNode, "UpdateRateSeconds", 2);
                                    m_groupModeInterrogateData[i].TransceiverRangePower = XMLHelper.LoadEnumAttribute<Range_Power>(groupNode, "TransceiverRangePower", defaultTransceiverPower);
                                    m_groupModeInterrogateData[i].TransceiverRxGain = XMLHelper.LoadAttribute(groupNode, "TransceiverRxGain", defaultTransceiverGain);
                                    m_groupModeInterrogateData[i].FrequencyBand = XMLHelper.LoadEnumAttribute<Frequency_Band>(groupNode, "FrequencyBand", Frequency_Band.LF);
                                }
                            }
                        }
                    }
                }

                // The steps from here on run only after every frame exists and has been attached,
                // including when the root name did not match.
                CreateDPRefWayPoint();
                WindowsEvent.Log("RFM Finished Loading", EventLogEntryType.Information);

                // Each frame is announced one at a time: first to the tracker's filter manager,
                // when a tracker is present, and then to this manager's listeners.
                foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> entry in m_AllReferenceFrames)
                {
                    ReferenceFrameAddedEventArgs ea = new ReferenceFrameAddedEventArgs(entry.Value.GetUID());
                    // Tell the tracker so it can maintain the filters
                   
                    if (m_Tracker != null)
                    {
                        m_Tracker.FilterManagerInterface.ReferenceFrameAddedEventHandler(this, new List<EventArgs> { ea });
                    }
                    FireReferenceFrameAdded(ea);
                }

                // Build the UID Tree in the JobUIDTree object - this will be used by the Quality tab/UI to assemble
                // the model.  UID Trees may also be requested from the job, via TOM, for use by other modules.
                if (m_JobUIDTree != null)
                {
                    m_JobUIDTree.BuildJobTree();
                }
                
                // These refreshes run after all frames are announced and the job tree is built.
                UpdateINSParameters();
                UpdateAvailablePitchRollHeadingDepthDevices();
                FireDeviceListChangedEvent();
                RemoveAnyEmptyUserDefinedUICategories();
                AssociateDeploymentMachinesAndGpsDevices();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
		
		/// <summary>
		/// Replaces the device's observables entry with a new ConcurrentBag built from what the
		/// device reports, and then tells the tracker's filters. Nothing happens when the
		/// dictionary is null or the device cannot be found.
		/// </summary>
		private void UpdateDeviceObservables(DeviceUID UID)
		{
			if (m_ObservablesDictionary != null)
			{
				IDevice device = GetDevice(UID);
				if (device != null)
				{
					HashSet<Type> observables = device.GetDeviceObservables();
					m_ObservablesDictionary[UID] = new ConcurrentBag<Type>(observables);
					if (m_Tracker != null)
					{
						m_Tracker.FilterManagerInterface.ReferenceFrameObservablesChangedHandler();
					}
				}
			}
		}

        /// <summary>
        /// Sets the observable types from the caller's set without asking the device. This
        /// overrides whatever UpdateDeviceObservables stored for the UID.
        /// </summary>
        public void ForceUpdateObservables(DeviceUID UID, HashSet<Type> ObsTypes)
        {
            m_ObservablesDictionary[UID] = new ConcurrentBag<Type>(ObsTypes);
            if (m_Tracker != null)
            {
                m_Tracker.FilterManagerInterface.ReferenceFrameObservablesChangedHandler();
            }
        }

        /// <summary>
        /// Uses an XPath union to look for a UID element whose Value attribute equals the given
        /// string under either frame element name. UpdateFromXML passes the base64 form of the UID,
        /// so that is the form the saved Value attribute is matched against.
        /// </summary>
        private static bool IsRFElementPresent(XmlDocument doc, string sUIDValue)
        {
            bool bFound = false;
            string sFormat = String.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.ReferenceFrame/UID[@Value='{0}'] | ", sUIDValue);
            sFormat += String.Format("//ReferenceFrames/Ixmebex.NReferenceFrame.DeviceReferenceFrame/UID[@Value='{0}']", sUIDValue);
            XmlNode selectNode = doc.DocumentElement.SelectSingleNode(sFormat);
            if(selectNode != null)
            {
                bFound = true;
            }
            return bFound;
        }

        /// <summary>
        /// Merges an archive into the live tree rather than rebuilding it. Existing frames are
        /// updated only when their serialized form differs, new frames are created and announced,
        /// and frames absent from the document are deleted. Unlike LoadFromXML, exceptions here
        /// reach the caller, and the version, editor data and group slots are left unchanged.
        /// </summary>
        public virtual void UpdateFromXML(string XmlStr)
        {
            
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(XmlStr);
            if (doc.DocumentElement != null)
            {
                bool bNewDeviceAdded = false;
                if (doc.DocumentElement.Name == ArchiveName)
                {

                    LoadXMLUICategoryDictionary(ref doc);
                    LoadXMLMonitoringExtensions(ref doc);

                    XmlElement refFramesNode = doc.DocumentElement.GetElementsByTagName("ReferenceFrames")[0] as XmlElement;
                    if (refFramesNode != null)
                    {
                        XmlNodeList refFrameNodes = refFramesNode.ChildNodes;
                        if (refFrameNodes != null)
                        {
                            foreach (XmlElement refFrameElement in refFrameNodes)
                            {
                                // find the uid part first - dig down...
                                ReferenceFrameUID UID = BaseUID.GenerateUIDFromXML(((XmlElement)refFrameElement.GetElementsByTagName("UID")[0])) as ReferenceFrameUID;

                                // Device frames are found here too, since a DeviceReferenceFrame
                                // is assignable to ReferenceFrame, as the assignment in the
                                // new-frame branch shows.
                                ReferenceFrame crf = GetReferenceFrame(UID) as ReferenceFrame;
                                if (crf != null)
                                {
                                    // Reference Frame exists - compare to see if you need to update
                                    XmlElement refFrameNode = doc.CreateElement((crf.GetType()).ToString());
                                    // Re-serializes the live frame and compares the raw OuterXml
                                    // text, so any textual difference, including a different
                                    // attribute order, counts as a change and calls Update.
                                    crf.Save(ref doc, ref refFrameNode);
                                    if (refFrameElement.OuterXml != refFrameNode.OuterXml)
                                    {
                                        // They're different in some way so update the current frame...
                                        crf.Update(refFrameElement);
                                    }
                                }
                                else
                                {
                                    // A UID not yet in the tree becomes a new frame of the type
                                    // its element name selects.
                                    if (refFrameElement.Name == (typeof(ReferenceFrame)).ToString())
                                    {
                                        crf = new ReferenceFrame(this, refFrameElement);
                                        m_AllReferenceFrames.Add(UID, crf);
                                    }
                                    else
                                        if (refFrameElement.Name == (typeof(DeviceReferenceFrame)).ToString())
                                    {
                                        crf = new DeviceReferenceFrame(this, refFrameElement);

                                        UpdateDeviceObservables(crf.GetUID() as DeviceUID);

                                        m_AllReferenceFrames.Add(UID, crf);
                                        bNewDeviceAdded = true;
                                    }

                                    // The new frame is announced in this order: the tracker's
                                    // filter manager, then the job UID tree, then this manager's
                                    // listeners.
                                    if (crf != null)
                                    {
                                    ReferenceFrameAddedEventArgs ea = new ReferenceFrameAddedEventArgs(UID);
                                    // Tell the downstream guys
                                    if (m_Tracker != null)
                                        m_Tracker.FilterManagerInterface.ReferenceFrameAddedEventHandler(this, new List<EventArgs> { ea });

                                    // Tell the downstream guys
                                    if (m_JobUIDTree != null)
                                        m_JobUIDTree.ReferenceFrameAddedHandler(this, new List<EventArgs> { ea });
                                    FireReferenceFrameAdded(ea);
                                    }
                                }
                            }

                            // check if any need removing...
                            foreach (ReferenceFrameUID UID in GetAllReferenceFrames())
                            {
                                // Every frame held in memory whose base64 UID no longer appears in
                                // the document is removed, without touching its children.
                                if (!IsRFElementPresent(doc, UID.ValueAsBase64String()))
                                {
                                    DeleteNonRecursive(false, UID);
                                }
                            }

                            // Rebuilds the job tree after the adds and removals so it reflects the
                            // merged set.
                            m_JobUIDTree.BuildJobTree();
                        }
                    }
                }
                // Parent and child links are reattached after all changes, because new frames may
                // reference parents created later in the same pass.
                ReAttachChildRFs();
                //New device added - fire an event so that any listening can get refreshed...(the list of observables in the Analysis Tab as an example)
                if (bNewDeviceAdded)
                {
                    // Only new device frames cause a device list refresh; updates and deletions do
                    // not.
                    FireDeviceListChangedEvent();
                }
            }
        }

        /// <summary>
        /// Loading installation data is the same as LoadFromXML, including its post-load steps.
        /// </summary>
        public void New(string sXMLInstallationData)
        {
           LoadFromXML(sXMLInstallationData);
        }
        /// <summary>
        /// Creates the world frame and the DP reference waypoint first, so that a frame of
        /// InitialSurfaceVesselType can be created with a null parent.
        /// </summary>
        public void New()
        {
            CreateWorld();
            CreateDPRefWayPoint();
             Create(null, m_InitialSurfaceVesselType);
            WindowsEvent.Log("RFM Finished Newing", EventLogEntryType.Information);
        }
        /// <summary>
        /// Resets to an empty job: the standard UI categories only, no group interrogates, both
        /// BOP-to-LFJ alarms cleared, all frames deleted, default values restored, and no UTM zone,
        /// with convergence NaN.
        /// </summary>
        public void Close()
        {
            m_UICategoryDictionary.Clear();
            AddStandardUICategoriesIfNotPresent();
            ClearGroupInterrogates();
            ClearBOPToLFJWarningAlarm();
            ClearBOPToLFJCriticalAlarm();
            DeleteAll(true);
            InitializeRFMToDefaultValues();
            SetUTMZoneAndConvergence(null, double.NaN);
        }
        /// <summary>
        /// Does nothing when no tracker is attached.
        /// </summary>
        public void ForcePositionUpdate()
        {
            if (m_Tracker != null)
            {
                m_Tracker.FilterManagerInterface.ForceBufferedUpdate();
            }
        }
        #endregion

        #region Template data creation

        /// <summary>
        /// Produces an archive that holds only configuration frames, with an empty Version
        /// attribute. UpdateTemplateData runs first so the beacon group and waypoint flags are
        /// current before each frame's GetConfigDataItem is checked.
        /// </summary>
        public string GetTemplateData()
        {
            XmlDocument templateDoc  = new XmlDocument();
            XmlElement templateRoot = templateDoc.CreateElement(ArchiveName);
            templateDoc.AppendChild(templateRoot);
            XmlAttribute templateVersion = templateDoc.CreateAttribute("Version");
            templateVersion.Value = "";
            templateRoot.Attributes.Append(templateVersion);
            XmlElement refFramesNode = templateDoc.CreateElement("ReferenceFrames");
            templateRoot.AppendChild(refFramesNode);
            
            UpdateTemplateData();

            foreach (IReferenceFrame rf in GetNameOrderedReferenceFrames())
            {
                if (rf.GetConfigDataItem())
                {
                    XmlElement refFrameNode = templateDoc.CreateElement(rf.GetType().ToString());
                    rf.SaveRFTemplateData(ref templateDoc, ref refFrameNode);
                    refFramesNode.AppendChild(refFrameNode);
                }
            }
            
            return templateDoc.InnerXml;
        }

        /// <summary>
        /// Sets the configuration flag on every non-null frame; UpdateTemplateData may later
        /// recalculate it for the beacon group and waypoint.
        /// </summary>
        public void SetAsTemplate(bool bTemplate)
        {
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> storedFrames in m_AllReferenceFrames)
            {
                if (storedFrames.Value != null)
                    storedFrames.Value.SetConfigDataItem(bTemplate);
            }
        }
        
        /// <summary>
        /// Returns true as soon as one frame is flagged, and false for an empty tree.
        /// </summary>
        public bool ContainsTemplateData()
        {
            bool bContainsTemplateData = false;
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> storedFrames in m_AllReferenceFrames)
            {
                if (storedFrames.Value.GetConfigDataItem())
                {
                    bContainsTemplateData = true;
                    break;
                }
            }
            return bContainsTemplateData;
        }

        /// <summary>
        /// Recalculates the flags that depend on other frames. The first beacon group frame takes
        /// its flag from its descendants, and the DP reference waypoint copies its parent's flag.
        /// Any exception is logged and the remaining flags are left as they were.
        /// </summary>
        private void UpdateTemplateData()
        {
            try
            {
                // Only the first beacon group UID returned is recalculated.
                List<ReferenceFrameUID> uidList = GetReferenceFramesByType(typeof(BeaconGroupReferenceFrameUID));
                if (uidList != null
                    && uidList.Count > 0)
                {
                    BeaconGroupReferenceFrameUID beacongroupuid = uidList[0] as BeaconGroupReferenceFrameUID;
                    if (beacongroupuid != null)
                        UpdateTemplateFlag(beacongroupuid);
                }

                DPRefWayPointReferenceFrameUID dpref = GetDPRefWayPointUID();
                if (dpref != null)
                {
                    IReferenceFrame frameDpRef = GetReferenceFrame(dpref);
                    if (frameDpRef != null)
                    {
                        bool bIsConfigData = false;
                        ReferenceFrameUID parent = frameDpRef.GetParentUID();
                        if (parent != null)
                        {
                            IReferenceFrame frameParent = GetReferenceFrame(parent);
                            if (frameParent != null)
                                bIsConfigData = frameParent.GetConfigDataItem();
                        }
                        // Example: a waypoint whose parent is flagged becomes flagged; a waypoint
                        // with no parent, or whose parent is missing, is set to false.
                        frameDpRef.SetConfigDataItem(bIsConfigData);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "");
            }
        }

        // determine whether there are any device configurations in there...
        // must work from the bottom of the list up, just in case one or more of the children are not configuration devices...
        private bool UpdateTemplateFlag(ReferenceFrameUID UID)
        {
            // Recursion goes bottom up. A frame with children takes the flag "any non-waypoint
            // child is flagged", while a leaf keeps its own flag. Example: a group whose beacons
            // are true and false becomes true, and a group whose beacons are both false becomes
            // false even if it was set true before.
            IReferenceFrame rf = GetReferenceFrame(UID);
            if (rf != null)
            {
                bool hasConfigChildren = false;
                List<ReferenceFrameUID> ReferenceFrameUIDChildren = rf.GetChildren();
                if (ReferenceFrameUIDChildren.Count > 0)
                {
                    foreach (ReferenceFrameUID cuid in ReferenceFrameUIDChildren)
                    {
                        // Waypoint children are skipped here because UpdateTemplateData sets the
                        // waypoint from its parent afterwards.
                        if (!(cuid is DPRefWayPointReferenceFrameUID))
                        {
                            // The recursive call comes before the assignment, so every descendant
                            // is updated even after one flagged child has been found.
                            if (UpdateTemplateFlag(cuid))
                                hasConfigChildren = true;
                        }
                    }
                    rf.SetConfigDataItem(hasConfigChildren);
                }
            }
            // An unknown UID returns false, so it adds nothing to its parent's flag.
            return rf != null && rf.GetConfigDataItem();
        }
    #endregion

        #region Job events
        public void JobStartLoading(string sJobName)
		{

		}

        public void JobFinishLoading(string sJobName)
		{
			// Setup logger with name of loaded job.
			// This will ensure only the events from this job up to the lifetime of the job session.
			RPSLog.Initialise(TimeProvider, sJobName);
			
            // Runs after a job has loaded. Surface vessel frames push their update rate to their
            // devices, for example 2 seconds becoming a TimeSpan of two seconds. Depth threshold
            // frames set up their subscriptions.
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> entry in m_AllReferenceFrames)
            {
                if (entry.Value.GetUID() is SurfaceVesselReferenceFrameUID)
                {
                    UpdateDeviceUpdateRate(entry.Value, TimeSpan.FromSeconds(entry.Value.GetUpdateRateSeconds()));
                }
                else if (entry.Key is DepthThresholdReferenceFrameUID)
                {
                    entry.Value.PerformDepthThresholdSubscription();
                }
            }
        }
		
		public void NewJobStartLoading(string sJobName)
		{
			// Clears the monitoring extensions and editor data before a new job fills them.
			NewMonitoringExtensions();
            NewEditorData();
		}

        public void NewJobFinishLoading(string sJobName)
		{
		// Points the logger at the new job's name, as JobFinishLoading does for a loaded job.
		RPSLog.Initialise(TimeProvider, sJobName);
		}

        public void JobSaveAsStart(string sJobName)
		{
		
		}

        public void JobSaveAsFinish(string sJobName)
		{
		
		}

        #endregion

        #region JobUIDTree functions

        public void ReBuildJobUIDTree()
        {
            m_JobUIDTree.BuildJobTree();
        }

        /// <summary>
        /// Returns the tree built by BuildTreeCopy with its flag set to true, rather than the job
        /// tree the manager holds.
        /// </summary>
        public BaseUIDTree GetJobUIDTreeWithObservables()
        {
            return m_JobUIDTree.BuildTreeCopy(true);
        }
		#endregion
		
        #region Tracker events

        /// <summary>
        /// Passes each settings-problem event on to this manager's listeners. An item of any other
        /// type ends the whole loop, so items after it are not passed on, and an exception from one
        /// item is logged before the loop continues.
        /// </summary>
        public void OnPotentialProblemsWithSettings(object sender, IList<EventArgs> eaList)
        {
            foreach(EventArgs ea in eaList)
            {
                try
                {
                    PotentialProblemsWithSettingsEventArgs rfChanged = ea as PotentialProblemsWithSettingsEventArgs;
                    if (rfChanged == null)
                        return;

                    // This is really just to pass it on further..
                    FirePotentialProblemsWithSettings(rfChanged);
                }
                catch(Exception e)
                {
                    WindowsEvent.Log(e, "");
                }
            }
        }

        /// <summary>
        /// Reacts to each changed field, then forwards the whole list to the tracker, the job tree
        /// and listeners in one call each. An item that is not ReferenceFrameChangedEventArgs
        /// returns at once, so none of those forwards happen for that list. Exceptions are logged.
        /// </summary>
        public void OnReferenceFrameChanged(object sender, IList<EventArgs> eaList, bool fireFromMonitor = true)
        {
            try
            {
                for (int i = 0; i < eaList.Count; ++i)
                {
                    ReferenceFrameChangedEventArgs rfChanged = eaList[i] as ReferenceFrameChangedEventArgs;
                    if (rfChanged == null)
                    {
                        return;
                    }

                    // ModifiedField is a bit mask. Example: with only the updatedTracked bit set,
                    // the device list event fires but the report update below is skipped. The
                    // event fires once for each matching item.
                    if ((rfChanged.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0
                        || (rfChanged.ModifiedField & ReferenceFramePropertyField.OperationalStatus) != 0
                        || (rfChanged.ModifiedField & ReferenceFramePropertyField.IsOnTrackingBar) != 0)
                    {
                        FireDeviceListChangedEvent();
                    }

                    if ((rfChanged.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0)
                    {
                        // Report updates apply to beacons and to vehicles other than surface
                        // vessels, and a vehicle also sends the status of its beacon children.
                        if ((rfChanged.UID is BeaconDeviceUID) ||
                             ((rfChanged.UID is VehicleReferenceFrameUID) && !(rfChanged.UID is SurfaceVesselReferenceFrameUID)))
                        {
                            if (m_IDeviceProvider != null)
                            {
                                List<IReport> reports = m_IDeviceProvider.GetDeviceListByType<IReport>();

                                if (reports != null)
                                {
                                    foreach (IReport report in reports)
                                    {
                                        IReferenceFrame rf = GetReferenceFrame(rfChanged.UID);
                                        if (rf != null)
                                        {
                                            List<ReferenceFrameUID> reportsUIDlist = new List<ReferenceFrameUID>() { rfChanged.UID };
                                            if (rfChanged.UID is VehicleReferenceFrameUID)
                                            {
                                                var children = rf.GetChildren();
                                                reportsUIDlist.AddRange(children.FindAll(x => x is BeaconDeviceUID));
                                            }

                                            foreach (ReferenceFrameUID uid in reportsUIDlist)
                                            {
                                                // State.Tracked maps to enabled and every other
                                                // state to disabled; each report device receives
                                                // every UID in the list.
                                                ReportTrackingStatus enabledResult = GetReferenceFrame(uid).GetState() == State.Tracked ? ReportTrackingStatus.Tracked : ReportTrackingStatus.NotTracked;
                                                report.SetReportTrackingStatus(uid, enabledResult);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs once for the whole list, after every item has been handled.
                Invoke_Tracker_JobUIDTree_ReferenceFrameChanged(eaList);
                FireReferenceFrameChanged(eaList, fireFromMonitor);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "");
            }
        }
        
        public void OnReferenceFrameManagerChanged(ReferenceFrameManagerChangedEventArgs ea)
        {
            try
            {
                // Forwards the event with true as the second argument; a failure is logged and not
                // rethrown.
                FireReferenceFrameManagerChanged(ea, true);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        #endregion

        /// <summary>
        /// Removes grid convergence from a position by rotating x and y through minus the
        /// convergence, and leaves z unchanged. The rotation is skipped for the world frame and in
        /// any heading mode other than Map_or_UTM. Example: a convergence of 1.5 rotates the point
        /// by -1.5. It returns false only when there is no observation manager.
        /// </summary>
        public bool UndoConvergence(ReferenceFrameUID rfuid, ref double x, ref double y, ref double z)
        {
            ReferenceFrameUID uid = WorldReferenceFrameUID.WorldUID;
            IObservationManager obsManager = m_Tracker != null ? m_Tracker.ObservationManagerInterface : null;
            if (obsManager == null)
            {
                return false;
            }

            if (rfuid != uid && obsManager.HeadingMode == HeadingType.Grid)
            {
                RotatePosition(ref x, ref y, -obsManager.Convergence);
            }
            return true;
        }
    }
}
