/*
 * Keeps the table of user-interface categories, saves it to XML and loads it back, and holds the
 * riser-profiling, BSM and BOP-to-LFJ settings stored in RFMData. A load clears the table, fills
 * it from every UICategoryPair element, and then always calls AddStandardUICategoriesIfNotPresent,
 * so the fixed categories exist whatever the file held. Nearly every setter works the same way:
 * compare with the stored value, store the new one, re-run the alarm checks that depend on it, and
 * call FireReferenceFrameManagerChanged with either the settings-refresh field or the alarms
 * field. The other members query the frame tree: the fastest tracked vehicle period, whether a
 * beacon and a transceiver would end up under one vessel, and which position devices should feed
 * which deployment machines.
 */
using Ixmebex.Acoustics;
using Ixmebex.ApplicationSettings;
using Ixmebex.Aquadopp;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UID;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixmebex.NReferenceFrame
{
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        #region UICagegory

        /// <summary>
        /// Makes sure every standard category key exists, then rewrites the stored entry of most
        /// standard categories. After a load their names therefore come from ReferenceFrameData,
        /// not from the file. User keys loaded from a file are left as they are.
        /// </summary>
        private void AddStandardUICategoriesIfNotPresent()
        {
            try
            {
                // if we don't contain the standard categoies then add them - we always need these standard categoires,
                // adding standard increased version but migration will OOPS with 0 so through exception for 0.

                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategoryDefinedByDeployment))
                {
                    // Each ContainsKey guard lets Add run only when the key is missing. Add on an
                    // existing key would throw into the catch, and the categories after it would
                    // not be added.
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategoryDefinedByDeployment,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameDefinedByDeployment, false)
                    );
                }
                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategoryIWAND))
                {
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategoryIWAND,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameIWAND, false)
                    );
                }
                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategoryDiscovered))
                {
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategoryDiscovered,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameDiscovered, false)
                    );
                }
                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategoryRemoteControl))
                {
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategoryRemoteControl,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameRemoteControl, false)
                    );
                }
                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategorySystemStatus))
                {
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategorySystemStatus,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameSystemStatus, false)
                    );
                }
                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategoryALR))
                {
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategoryALR,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameALR, false)
                    );
                }
                if (!m_UICategoryDictionary.ContainsKey(ReferenceFrameData.UICategoryQuickTrack))
                {
                    m_UICategoryDictionary.Add(
                        ReferenceFrameData.UICategoryQuickTrack,
                        new UIGroupCategoryData(ReferenceFrameData.UICategoryNameQuickTrack, false)
                    );
                }

                // Update names in-case we used them to add missing entries.
                m_UICategoryDictionary[ReferenceFrameData.UICategoryDefinedByDeployment] = new UIGroupCategoryData(ReferenceFrameData.UICategoryNameDefinedByDeployment, false);
                // This overwrite pass also sets SharedRangeGate back to false, so a standard
                // category saved with the gate on comes back with it off. ALR is added when
                // missing but is not in this pass, so a loaded ALR entry keeps its saved name and
                // flag.
                m_UICategoryDictionary[ReferenceFrameData.UICategoryIWAND] = new UIGroupCategoryData(ReferenceFrameData.UICategoryNameIWAND, false);
                m_UICategoryDictionary[ReferenceFrameData.UICategoryDiscovered] = new UIGroupCategoryData(ReferenceFrameData.UICategoryNameDiscovered, false);
                m_UICategoryDictionary[ReferenceFrameData.UICategoryRemoteControl] = new UIGroupCategoryData(ReferenceFrameData.UICategoryNameRemoteControl, false);
                m_UICategoryDictionary[ReferenceFrameData.UICategorySystemStatus] = new UIGroupCategoryData(ReferenceFrameData.UICategoryNameSystemStatus, false);
                m_UICategoryDictionary[ReferenceFrameData.UICategoryQuickTrack] = new UIGroupCategoryData(ReferenceFrameData.UICategoryNameQuickTrack, false);
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed. Entries added before the failure stay in
                // the table.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes one UICategoryDictionary element under root, with one UICategoryPair child per
        /// entry carrying ID, Name and SharedRangeGate. LoadXMLUICategoryDictionary reads the same
        /// three attribute names, so renaming one here needs the same change there.
        /// </summary>
        private void SaveXMLUICategoryDictionary(ref XmlDocument doc, ref XmlElement root)
        {
            try
            {
                XmlElement uiDictionaryElt = doc.CreateElement("UICategoryDictionary");
                root.AppendChild(uiDictionaryElt);
                // Pairs are written in the dictionary's enumeration order. The load does not
                // depend on that order, because each pair carries its own ID.
                foreach (KeyValuePair<long, UIGroupCategoryData> kvp in m_UICategoryDictionary)
                {
                    XmlElement categoryPair = doc.CreateElement("UICategoryPair");
                    uiDictionaryElt.AppendChild(categoryPair);
                    XMLHelper.SaveAttribute(ref doc, ref categoryPair, "ID", kvp.Key);
                    XMLHelper.SaveAttribute(ref doc, ref categoryPair, "Name", kvp.Value.Name);
                    // SharedRangeGate is the only per-category flag written. On load it defaults
                    // to false when the attribute is absent, so a file without it reads back with
                    // every gate off.
                    XMLHelper.SaveAttribute(ref doc, ref categoryPair, "SharedRangeGate", kvp.Value.SharedRangeGate);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Replaces the in-memory table with the file's contents. Clear runs first, so a category
        /// that exists only in memory is lost unless the file also has it.
        /// </summary>
        private void LoadXMLUICategoryDictionary(ref XmlDocument doc)
        {
            try
            {
                m_UICategoryDictionary.Clear();
                XmlElement rootElement = doc.DocumentElement;

                XmlNodeList uiCategoryDictionary = rootElement.GetElementsByTagName("UICategoryDictionary");
                // GetElementsByTagName on the document element finds UICategoryPair elements at
                // any depth, not only under the UICategoryDictionary element. Every pair in the
                // document is therefore read.
                XmlNodeList uiCategoryDictionaryPairs = rootElement.GetElementsByTagName("UICategoryPair");
                foreach (XmlNode node in uiCategoryDictionaryPairs)
                {
                    XmlElement el = node as XmlElement;
                    if (el != null)
                    {
                        // -999 is the fallback when no ID can be read. Such a pair is built but
                        // never added; for example, a pair with a Name but no ID is skipped.
                        long ID = XMLHelper.LoadAttribute(el, "ID", -999, true);
                        String name = XMLHelper.LoadAttribute(el, "Name", "", true);
                        bool sharedRangeGate = XMLHelper.LoadAttribute(el, "SharedRangeGate", false);
                        UIGroupCategoryData cat = new UIGroupCategoryData(name, sharedRangeGate);
                        if (ID != -999)
                        {
                            // IDs must be unique in the file. A repeated ID makes Add throw and
                            // the catch logs it, so the later pairs and the standard-category pass
                            // are not reached.
                            m_UICategoryDictionary.Add(ID, cat);
                        }
                    }
                }

                // Runs after the file's pairs, so the standard categories are restored even from a
                // file that lacks them, and their fixed names replace any names stored in the
                // file.
                AddStandardUICategoriesIfNotPresent();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// This function removes any UI categories that are empty and not default
        /// This should be called just before the solution is saved
        /// </summary>
        public void RemoveAnyEmptyUserDefinedUICategories()
        {
            // For each user category, the scan over all frames stops at the first frame whose
            // GetUICategory matches. Only categories that no frame points to are removed. In the
            // worst case the cost is the number of categories times the number of frames.
            IEnumerable<long> categories = GetAllUserDefinedUICategories();
            foreach (long category in categories)
            {
                bool isEmpty = true;
                foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> kvp in m_AllReferenceFrames)
                {
                    if (kvp.Value.GetUICategory() == category)
                    {
                        isEmpty = false;
                        break;
                    }
                }
                if (isEmpty)
                {
                    RemoveUICategory(category);
                }
            }
        }
        #endregion UICagegory

        #region Getters/Setters

        /// <summary>
        /// Returns the smallest GetUpdateRateSeconds among vehicle frames that are in the Tracked
        /// state and have at least one IUSBLRangeObs device; the shortest period is the fastest
        /// rate. Example: tracked vehicles at 2.0 s and 0.5 s plus an untracked one at 0.1 s give
        /// 0.5.
        /// </summary>
        public double GetFastestVehicleUpdateRate()
        {
            // Starts at positive infinity so that any real period is smaller and replaces it.
            double dFastestVehicleUpdateRate = Double.PositiveInfinity;
            foreach (ReferenceFrameUID rfUid in GetAllReferenceFrames(true))
            {
                if (rfUid is VehicleReferenceFrameUID)
                {
                    IReferenceFrame rf = GetReferenceFrame(rfUid);
                    // A tracked vehicle with no IUSBLRangeObs device among its GetDeviceUIDs
                    // result is ignored, however short its period.
                    if (rf.GetState() == State.Tracked && (GetDeviceUIDs(rfUid, typeof(IUSBLRangeObs), true, true).Count > 0))
                    {
                        if (rf.GetUpdateRateSeconds() < dFastestVehicleUpdateRate)
                        {
                            dFastestVehicleUpdateRate = rf.GetUpdateRateSeconds();
                        }
                    }
                }
            }
            // If no vehicle qualified, the value is still infinity and NaN is returned instead.
            // Callers must test with double.IsNaN rather than compare the value with a number.
            if (Double.IsInfinity(dFastestVehicleUpdateRate))
            {
                dFastestVehicleUpdateRate = Double.NaN;
            }
            return dFastestVehicleUpdateRate;
        }

        /// <summary>
        /// Reports whether a device of the given UID type may be placed under a surface vessel or
        /// vehicle frame. A beacon and a transceiver may not share the frame's descendant list.
        /// Example: a vessel whose descendants include a TransceiverDeviceUID refuses
        /// typeof(BeaconDeviceUID), returns false and fills sError. Any other device type returns
        /// true.
        /// </summary>
        public bool CanAddDeviceToVehicle(ReferenceFrameUID refFrameUid, Type deviceType, ref string sError)
        {
            // A null UID, or any other kind of frame, returns false without writing sError. A
            // false result therefore does not always come with a message.
            if (refFrameUid == null || (!(refFrameUid is SurfaceVesselReferenceFrameUID) && !(refFrameUid is VehicleReferenceFrameUID)))
                return false;

            bool bReturn = true;
            List<ReferenceFrameUID> childUIDs = new List<ReferenceFrameUID>();
            childUIDs.AddRange(GetChildrenRecursively(refFrameUid));
            // deviceType is compared with the UID types, so callers must pass
            // typeof(BeaconDeviceUID) or typeof(TransceiverDeviceUID), not a device class.
            if (deviceType == typeof(BeaconDeviceUID))
            {
                if (childUIDs.Find(t => t is TransceiverDeviceUID) != null)
                {
                    bReturn = false;
                }
            }
            else if ((deviceType == typeof(TransceiverDeviceUID)))
            {
                if (childUIDs.Find(t => t is BeaconDeviceUID) != null)
                {
                    bReturn = false;
                }
            }
            if (bReturn == false)
            {
                // sError is written only on refusal. On success it keeps whatever the caller
                // passed in.
                sError = s__AddAcousticDevicesToSameVesseTooltipMessage;
            }
            return bReturn;
        }

        /// <summary>
        /// Removes a device from every report that currently holds an index for it
        /// </summary>
        /// <param name="childUID">Device to remove from the reports</param>
        private void RemoveBeaconFromExistingReports(ReferenceFrameUID childUID)
        {
            // With no device provider there are no reports to visit, and the method does nothing.
            if (m_IDeviceProvider != null)
            {
                foreach (IReport report in m_IDeviceProvider.GetAllReports())
                {
                    if (report != null)
                    {
                        // An index of -1 means the report holds no slot for this device. Only
                        // reports that hold a real index are set to -1, so the other reports never
                        // see a SetIndex call.
                        int iDeviceReportIndex = report.GetIndex(childUID);
                        if (iDeviceReportIndex != -1)
                        {
                            report.SetIndex(childUID, -1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Links every position device to every deployment machine that has the same top-level
        /// parent, so each machine receives observations from the position sources on its own
        /// vessel. Example: vessels A and B, each holding one position device and one machine, give
        /// two links, A to A and B to B, and no cross links.
        /// </summary>
        public void AssociateDeploymentMachinesAndGpsDevices()
        {
            // With no device provider, the null-conditional calls leave both lists null and the
            // guard below skips all work. An empty list also skips it.
            List<IDevice> lAllGpsDevices = m_IDeviceProvider?.GetDevicesByType(typeof(PositionDeviceUID));
            List<IDevice> lAllDeploymentMachines = m_IDeviceProvider?.GetDevicesByType(typeof(DeploymentMachineDeviceUID));
            if (lAllGpsDevices != null && lAllDeploymentMachines != null && lAllGpsDevices.Count > 0 && lAllDeploymentMachines.Count > 0)
            {
                foreach (IDevice gps in lAllGpsDevices)
                {
                    foreach (IDevice vessel in lAllDeploymentMachines)
                    {
                        // Matching uses only the GetTopLevelParent of each UID, not the direct
                        // parent. A device and a machine at different depths under the same
                        // top-level frame are still linked.
                        if (GetTopLevelParent(gps.UID) == GetTopLevelParent(vessel.UID) && vessel != null)
                        {
                            vessel.AddObservationBroadcasterDevice(gps);
                        }
                    }
                }
            }
        }

        #region BeaconSensorMonitoring

        /// <summary>
        /// Switching BSM on or off only stores the flag and fires the settings-refresh event. The
        /// alarm checks run from the delta setters and their enable flags.
        /// </summary>
        public void SetBeaconSensorMonitoringEnabled(bool value)
        {
            // As in every setter below, writing the value already stored does nothing and raises
            // no event.
            if (RFMData.BeaconSensorMonitoringEnabled != value)
            {
                RFMData.BeaconSensorMonitoringEnabled = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }
        public bool GetBeaconSensorMonitoringEnabled()
        {
            return RFMData.BeaconSensorMonitoringEnabled;
        }

        public double GetBeaconSensorMonitoringDeltaDepth()
        {
            return RFMData.BeaconSensorMonitoringDeltaDepth;
        }
        public void SetBeaconSensorMonitoringDeltaDepth(double value)
        {
            // The guard uses !=, and NaN never equals itself. Setting NaN therefore stores it and
            // re-runs the check and the event on every call.
            if (RFMData.BeaconSensorMonitoringDeltaDepth != value)
            {
                RFMData.BeaconSensorMonitoringDeltaDepth = value;
                // CheckAllBSMDepths runs before the event, so whatever the check changes is in
                // place when listeners are notified.
                CheckAllBSMDepths();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetBeaconSensorMonitoringDeltaAngle()
        {
            return RFMData.BeaconSensorMonitoringDeltaAngle;
        }
        public void SetBeaconSensorMonitoringDeltaAngle(double value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaAngle != value)
            {
                RFMData.BeaconSensorMonitoringDeltaAngle = value;
                // The angle delta and its enable flag both re-run CheckAllBSMAngles, as the depth
                // delta and its flag both re-run the depth check.
                CheckAllBSMAngles();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetBeaconSensorMonitoringDeltaTemperature()
        {
            return RFMData.BeaconSensorMonitoringDeltaTemperature;
        }
        public void SetBeaconSensorMonitoringDeltaTemperature(double value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaTemperature != value)
            {
                RFMData.BeaconSensorMonitoringDeltaTemperature = value;
                // Unlike depth and angle, changing the temperature delta runs no check here. Only
                // SetBeaconSensorMonitoringDeltaTemperatureEnabled calls CheckAllBSMTemperatures.
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetBeaconSensorMonitoringDeltaSoundSpeed()
        {
            return RFMData.BeaconSensorMonitoringDeltaSoundSpeed;
        }
        public void SetBeaconSensorMonitoringDeltaSoundSpeed(double value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaSoundSpeed != value)
            {
                RFMData.BeaconSensorMonitoringDeltaSoundSpeed = value;
                // The sound speed delta is likewise only stored and announced.
                // CheckAllBSMSoundSpeeds runs when its enable flag changes.
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetBeaconSensorMonitoringDeltaAngleEnabled()
        {
            return RFMData.BeaconSensorMonitoringDeltaAngleEnabled;
        }
        public void SetBeaconSensorMonitoringDeltaAngleEnabled(bool value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaAngleEnabled != value)
            {
                RFMData.BeaconSensorMonitoringDeltaAngleEnabled = value;
                CheckAllBSMAngles();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }
        public bool GetBeaconSensorMonitoringDeltaTemperatureEnabled()
        {
            return RFMData.BeaconSensorMonitoringDeltaTemperatureEnabled;
        }
        public void SetBeaconSensorMonitoringDeltaTemperatureEnabled(bool value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaTemperatureEnabled != value)
            {
                RFMData.BeaconSensorMonitoringDeltaTemperatureEnabled = value;
                CheckAllBSMTemperatures();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }
        public bool GetBeaconSensorMonitoringDeltaDepthEnabled()
        {
            return RFMData.BeaconSensorMonitoringDeltaDepthEnabled;
        }
        public void SetBeaconSensorMonitoringDeltaDepthEnabled(bool value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaDepthEnabled != value)
            {
                RFMData.BeaconSensorMonitoringDeltaDepthEnabled = value;
                CheckAllBSMDepths();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }
        public bool GetBeaconSensorMonitoringDeltaSoundSpeedEnabled()
        {
            return RFMData.BeaconSensorMonitoringDeltaSoundSpeedEnabled;
        }
        public void SetBeaconSensorMonitoringDeltaSoundSpeedEnabled(bool value)
        {
            if (RFMData.BeaconSensorMonitoringDeltaSoundSpeedEnabled != value)
            {
                RFMData.BeaconSensorMonitoringDeltaSoundSpeedEnabled = value;
                // Each enable flag re-runs its matching CheckAll pass with the current delta, so
                // the alarms follow the switch at once.
                CheckAllBSMSoundSpeeds();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        #endregion BeaconSensorMonitoring

        #region RiserProfiling

        public RiserProfilingMode GetRiserProfilingMode()
        {
            return RFMData.RiserProfilingMode;
        }

        /// <summary>
        /// A mode change re-runs the riser angle check, the BSM angle, depth and temperature
        /// checks, and then CheckGyroCompattsHaveBSMEnabled, in that order. One settings-refresh
        /// event follows.
        /// </summary>
        public void SetRiserProfilingMode(RiserProfilingMode value)
        {
            if (RFMData.RiserProfilingMode != value)
            {
                RFMData.RiserProfilingMode = value;
                // Switching to Disabled while BSM is enabled first clears the monitoring alarms on
                // every frame returned by GetDepthOrderedRiserBeacons, so the checks that follow
                // start from cleared alarms.
                if (RFMData.RiserProfilingMode == RiserProfilingMode.Disabled && RFMData.BeaconSensorMonitoringEnabled)
                {
                    foreach (IReferenceFrame rf in GetDepthOrderedRiserBeacons(true))
                    {
                        rf.ClearMonitoringAlarms();
                    }
                }
                CheckAllRiserAngles();
                CheckAllBSMAngles();
                CheckAllBSMDepths();
                CheckAllBSMTemperatures();

                //RTS2149 - Need to make sure that Gyro Compatts and  BSM are enabled.
                CheckGyroCompattsHaveBSMEnabled();

                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetRiserProfilingAutomaticRepeatPeriodSeconds()
        {
            return RFMData.RiserProfilingAutomaticRepeatPeriodSeconds;
        }

        /// <summary>
        /// The repeat period, separation interval, retry count, fast-collection flag and ADOP
        /// sample count are only stored and announced. No check runs for them in this part of the
        /// class.
        /// </summary>
        public void SetRiserProfilingAutomaticRepeatPeriodSeconds(double value)
        {
            if (RFMData.RiserProfilingAutomaticRepeatPeriodSeconds != value)
            {
                RFMData.RiserProfilingAutomaticRepeatPeriodSeconds = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetRiserProfilingSeparationIntervalSeconds()
        {
            return RFMData.RiserProfilingSeparationIntervalSeconds;
        }

        public void SetRiserProfilingSeparationIntervalSeconds(double value)
        {
            if (RFMData.RiserProfilingSeparationIntervalSeconds != value)
            {
                RFMData.RiserProfilingSeparationIntervalSeconds = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public int GetRiserProfilingMaxRetries()
        {
            return RFMData.RiserProfilingMaxRetries;
        }

        public void SetRiserProfilingMaxRetries(int value)
        {
            if (RFMData.RiserProfilingMaxRetries != value)
            {
                RFMData.RiserProfilingMaxRetries = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetRiserProfilingFastCollectionMode()
        {
            return RFMData.RiserProfilingFastCollectionMode;
        }
        public void SetRiserProfilingFastCollectionMode(bool value)
        {
            if (RFMData.RiserProfilingFastCollectionMode != value)
            {
                RFMData.RiserProfilingFastCollectionMode = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public byte GetRiserProfilingADOPAveragingSamples()
        {
            return RFMData.RiserProfilingADOPAveragingSamples;
        }

        /// <summary>
        /// The byte parameter limits the ADOP sample count to 0 through 255 before it is stored.
        /// </summary>
        public void SetRiserProfilingADOPAveragingSamples(byte value)
        {
            if (RFMData.RiserProfilingADOPAveragingSamples != value)
            {
                RFMData.RiserProfilingADOPAveragingSamples = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }
        public double GetRiserProfilingADOP_SDLimit_mm_s()
        {
            return RFMData.RiserProfilingADOP_SDLimit_mm_s;
        }

        public void SetRiserProfilingADOP_SDLimit_mm_s(double value)
        {
            if (value != RFMData.RiserProfilingADOP_SDLimit_mm_s)
            {
                RFMData.RiserProfilingADOP_SDLimit_mm_s = value;
                // The limit is also copied into a static on the resolver. It then applies to every
                // use of that resolver, not just to this manager's frames.
                AquadoppResolver.MaxStdDev_mm_s = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }
        public double GetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s()
        {
            return RFMData.RiserProfilingADOP_MaxBeamVelocityDiff_mm_s;
        }

        public void SetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s(double value)
        {
            if (value != RFMData.RiserProfilingADOP_MaxBeamVelocityDiff_mm_s)
            {
                RFMData.RiserProfilingADOP_MaxBeamVelocityDiff_mm_s = value;
                // RFMData and the static resolver limit both receive the new maximum beam velocity
                // difference.
                AquadoppResolver.MaxAllowedVelocityDiff_mm_s = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetPhysicalBOPHeading()
        {
            return RFMData.PhysicalBOPHeading;
        }

        /// <summary>
        /// The BOP heading and the riser-to-BOP offset are stored and announced; no tilt or alarm
        /// check runs here.
        /// </summary>
        public void SetPhysicalBOPHeading(double value)
        {
            if (value != RFMData.PhysicalBOPHeading)
            {
                RFMData.PhysicalBOPHeading = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetPhysicalRiserToBOPHeadingOffset()
        {
            return RFMData.PhysicalRiserToBOPHeadingOffset;
        }

        public void SetPhysicalRiserToBOPHeadingOffset(double value)
        {
            if (value != RFMData.PhysicalRiserToBOPHeadingOffset)
            {
                RFMData.PhysicalRiserToBOPHeadingOffset = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetRiserProfilingThresholdAngle()
        {
            return RFMData.RiserProfilingThresholdAngle;
        }

        /// <summary>
        /// A new threshold angle re-runs CheckAllRiserAngles at once, as
        /// SetRiserProfilingThresholdEnabled does, so the riser alarms follow both settings.
        /// </summary>
        public void SetRiserProfilingThresholdAngle(double value)
        {
            if (RFMData.RiserProfilingThresholdAngle != value)
            {
                RFMData.RiserProfilingThresholdAngle = value;
                CheckAllRiserAngles();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetRiserProfilingThresholdEnabled()
        {
            return RFMData.RiserProfilingThresholdEnabled;
        }

        public void SetRiserProfilingThresholdEnabled(bool value)
        {
            if (RFMData.RiserProfilingThresholdEnabled != value)
            {
                RFMData.RiserProfilingThresholdEnabled = value;
                CheckAllRiserAngles();
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetBOPToLFJMonitoringEnabled()
        {
            return RFMData.BOPToLFJMonitoringEnabled;
        }

        /// <summary>
        /// Disabling calls ClearBOPToLFJCriticalAlarm and ClearBOPToLFJWarningAlarm before the flag
        /// is stored. Enabling clears nothing and runs no check.
        /// </summary>
        public void SetBOPToLFJMonitoringEnabled(bool value)
        {
            if (RFMData.BOPToLFJMonitoringEnabled != value)
            {
                if (value == false)
                {
                    ClearBOPToLFJCriticalAlarm();
                    ClearBOPToLFJWarningAlarm();
                }
                RFMData.BOPToLFJMonitoringEnabled = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetBOPToLFJWarningThresholdAngle()
        {
            return RFMData.BOPToLFJWarningThresholdAngle;
        }

        /// <summary>
        /// The warning and critical threshold angles are only stored and announced. No alarm is
        /// re-evaluated against the new angle here.
        /// </summary>
        public void SetBOPToLFJWarningThresholdAngle(double value)
        {
            if (RFMData.BOPToLFJWarningThresholdAngle != value)
            {
                RFMData.BOPToLFJWarningThresholdAngle = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetBOPToLFJWarningThresholdEnabled()
        {
            return RFMData.BOPToLFJWarningThresholdEnabled;
        }

        /// <summary>
        /// Disabling the warning threshold clears the critical alarm as well as the warning alarm.
        /// Disabling the critical threshold clears only the critical alarm.
        /// </summary>
        public void SetBOPToLFJWarningThresholdEnabled(bool value)
        {
            if (RFMData.BOPToLFJWarningThresholdEnabled != value)
            {
                if (value == false)
                {
                    ClearBOPToLFJCriticalAlarm();
                    ClearBOPToLFJWarningAlarm();
                }
                RFMData.BOPToLFJWarningThresholdEnabled = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetBOPToLFJWarningAlarmSet()
        {
            return RFMData.BOPToLFJWarningAlarmSet;
        }

        /// <summary>
        /// The alarm-flag setters use the alarms field rather than the settings-refresh field, so
        /// listeners can tell an alarm change from a settings change.
        /// </summary>
        public void SetBOPToLFJWarningAlarmSet(bool value)
        {
            if (RFMData.BOPToLFJWarningAlarmSet != value)
            {
                RFMData.BOPToLFJWarningAlarmSet = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerAlarms);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetBOPToLFJCriticalThresholdAngle()
        {
            return RFMData.BOPToLFJCriticalThresholdAngle;
        }

        public void SetBOPToLFJCriticalThresholdAngle(double value)
        {
            if (RFMData.BOPToLFJCriticalThresholdAngle != value)
            {
                RFMData.BOPToLFJCriticalThresholdAngle = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetBOPToLFJCriticalThresholdEnabled()
        {
            return RFMData.BOPToLFJCriticalThresholdEnabled;
        }

        public void SetBOPToLFJCriticalThresholdEnabled(bool value)
        {
            if (RFMData.BOPToLFJCriticalThresholdEnabled != value)
            {
                if (value == false)
                {
                    ClearBOPToLFJCriticalAlarm();
                }
                RFMData.BOPToLFJCriticalThresholdEnabled = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public bool GetBOPToLFJCriticalAlarmSet()
        {
            return RFMData.BOPToLFJCriticalAlarmSet;
        }

        public void SetBOPToLFJCriticalAlarmSet(bool value)
        {
            if (RFMData.BOPToLFJCriticalAlarmSet != value)
            {
                RFMData.BOPToLFJCriticalAlarmSet = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerAlarms);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        public double GetBOPToLFJDifferentialTilt()
        {
            return RFMData.BOPToLFJDifferentialTilt;
        }

        /// <summary>
        /// The measured tilt, the azimuth and both tilt statuses pass false as the second argument
        /// of FireReferenceFrameManagerChanged. The settings setters and the alarm-flag setters
        /// pass true.
        /// </summary>
        public void SetBOPToLFJDifferentialTilt(double value)
        {
            if (RFMData.BOPToLFJDifferentialTilt != value)
            {
                RFMData.BOPToLFJDifferentialTilt = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerAlarms);
                FireReferenceFrameManagerChanged(args, false);
            }
        }

        public double GetAbsoluteBOPToLFJAzimuth()
        {
            return RFMData.AbsoluteBOPToLFJAzimuth;
        }

        public void SetAbsoluteBOPToLFJAzimuth(double value)
        {
            if (RFMData.AbsoluteBOPToLFJAzimuth != value)
            {
                RFMData.AbsoluteBOPToLFJAzimuth = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerAlarms);
                FireReferenceFrameManagerChanged(args, false);
            }
        }

        public DifferentialTiltStatus GetBOPToLFJWarningDifferentialTiltStatus()
        {
            return RFMData.BOPToLFJWarningDifferentialTiltStatus;
        }
        public void SetBOPToLFJWarningDifferentialTiltStatus(DifferentialTiltStatus value)
        {
            if (RFMData.BOPToLFJWarningDifferentialTiltStatus != value)
            {
                RFMData.BOPToLFJWarningDifferentialTiltStatus = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerAlarms);
                FireReferenceFrameManagerChanged(args, false);
            }
        }

        public DifferentialTiltStatus GetBOPToLFJCritcalDifferentialTiltStatus()
        {
            return RFMData.BOPToLFJCriticalDifferentialTiltStatus;
        }
        public void SetBOPToLFJCriticalDifferentialTiltStatus(DifferentialTiltStatus value)
        {
            if (RFMData.BOPToLFJCriticalDifferentialTiltStatus != value)
            {
                RFMData.BOPToLFJCriticalDifferentialTiltStatus = value;
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerAlarms);
                FireReferenceFrameManagerChanged(args, false);
            }
        }

        /// <summary>
        /// Moves the BOP role to the frame of the given beacon. The old holder's node type is set
        /// to Disabled, the new frame's to BOPConvergence, and both BOP-to-LFJ alarms are cleared.
        /// Passing null removes the role without giving it to another frame.
        /// </summary>
        public void SetBOPBeacon(BeaconDeviceUID uid)
        {
            IDeviceReferenceFrame currentBOPFrame = GetBOPBeacon();
            IDeviceReferenceFrame newBOPFrame = null;

            // If the UID's frame is not an IDeviceReferenceFrame, newBOPFrame stays null, and the
            // call only removes the role from the current holder.
            if (uid != null)
                newBOPFrame = GetReferenceFrame(uid) as IDeviceReferenceFrame;
            // With no current BOP frame this block runs even for a null uid: the alarms are
            // cleared and the event fires although no node type changes. Setting the beacon that
            // already holds the role does nothing.
            if (currentBOPFrame == null || currentBOPFrame.GetUID() != uid)
            {
                //If changed the new BOP Device must have its RiserProfilingNodeType set to RiserProfilingBOPConvergence,
                //The existing BOP Device must have its RiserProfilingNodeType set to something other than RiserProfilingBOPConvergence.
                ClearBOPToLFJCriticalAlarm();
                ClearBOPToLFJWarningAlarm();
                //N638 F1 refactor test to avoid phantom changes
                if (currentBOPFrame != null)
                {
                    currentBOPFrame.SetRiserProfilingNodeType(RiserProfilingNodeType.Disabled);
                }
                if (newBOPFrame != null)
                {
                    newBOPFrame.SetRiserProfilingNodeType(RiserProfilingNodeType.BOPConvergence);
                }
                ReferenceFrameManagerChangedEventArgs args = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI);
                FireReferenceFrameManagerChanged(args, true);
            }
        }

        #endregion RiserProfiling

        #endregion Getters/Setters
    }
}
