/*
 * Builds an XML calibration file from the tracker's current state in one static pass.
 * GenerateCasiusXMLFile stores the logger, tracker and device provider in static fields. It then
 * fills a Casius2XMLFile with general settings, every transceiver, GNSS and attitude device,
 * logged data sets, sound speed and beacons, and saves it. Device offsets and orientations come
 * from the reference frame manager. Logged records arrive asynchronously through logger callbacks,
 * which fill static lists and signal AutoResetEvents that SetDataSets waits on. All state is
 * static, so each call replaces what the previous one left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.SSProfile;
using Ixmebex.UID;


namespace Ixmebex.Casius
{
    /// <summary>
    /// Holds no instance state; every member is static, and the fields below are shared by every
    /// call of GenerateCasiusXMLFile.
    /// </summary>
    public static class CasiusExport2
    {
        /// <summary>
        /// Set at the start of each export. The logger is used by SetDataSets to read records, and
        /// the three manager fields are taken from the tracker at the same time.
        /// </summary>
        static ILogger m_Logger;
        static NTracker.ITracker m_Tracker;
        static DeviceManager.Interface.IDeviceProvider m_DeviceProvider;
        static IReferenceFrameManager m_ReferenceFrameMgr;
        static Environmental.IEnvironmentalManager m_EnvironmentalMgr;
        static Geodesy.IGeodesyManager m_GeodesyManager;
        /// <summary>
        /// Set by SetMiscData to the top-level parent frame of the selected transceiver.
        /// </summary>
        static ReferenceFrameUID m_TcvrParentRefFrameUID = null;

        /// <summary>
        /// Record lists filled by the logger callbacks during SetDataSets. The grid position list
        /// is cleared once per export, so it gathers records over all used windows. The other lists
        /// are cleared at the start of each window.
        /// </summary>
        static List<ILoggerDataItem> m_GPSRecords = new List<ILoggerDataItem>();
        static List<ILoggerDataItem> m_PitchRollHeadingRecords = new List<ILoggerDataItem>();
        static List<ILoggerDataItem> m_HeadingRecords = new List<ILoggerDataItem>();
        static List<ILoggerDataItem> m_PitchRollRecords = new List<ILoggerDataItem>();
        static List<ILoggerDataItem> m_USBLRangeRecords = new List<ILoggerDataItem>();
        static List<ILoggerDataItem> m_GridPositionRecords = new List<ILoggerDataItem>();

        /// <summary>
        /// Runs the steps in a fixed order. Most steps catch and log their own exceptions, so a
        /// failed step leaves its part out while the rest is still written and saved. SetDataSets
        /// and SetSoundSpeed have no handler of their own, so an exception from them skips every
        /// later step and the save.
        /// </summary>
        public static void GenerateCasiusXMLFile(NLogger.ILogger iLogger, NTracker.ITracker iTracker, DeviceManager.Interface.IDeviceProvider iDP, string sFileName, DeviceUID tcvrUID, DeviceUID beaconUID, DeviceUID gpsUID, DeviceUID headingUID, DeviceUID attitudeUID, List<IFromToDateTime> collectionTimes)
        {
            // When the logger, tracker or device provider is null, nothing is done and nothing is
            // logged, so no file is written.
            if (iLogger != null && iTracker != null && iDP != null)
            {
                try
                {
                    m_Logger = iLogger;
                    m_Tracker = iTracker;
                    m_DeviceProvider = iDP;

                    m_ReferenceFrameMgr = iTracker.ReferenceFrameManagerInterface;
                    m_EnvironmentalMgr = iTracker.EnvironmentalManagerInterface;
                    m_GeodesyManager = iTracker.GeodesyManagerInterface;
                    Casius2XMLFile c = new Casius2XMLFile();
                    if (c != null)
                    {
                        SetMiscData(c, tcvrUID, beaconUID, gpsUID, headingUID, attitudeUID);
                        AddTransceivers(c, tcvrUID);
                        AddGNSSs(c);
                        AddAHRS(c);
                        // Filling the record lists here is what lets SetSoundSpeed and AddBeacons
                        // find beacons in range data and average their grid positions. By the time
                        // they run, the range list holds only the records of the last window
                        // marked Use.
                        SetDataSets(c, collectionTimes);
                        SetSoundSpeed(c);
                        AddBeacons(c, beaconUID);
                        // The XML document is built from everything added above before it is
                        // written to sFileName.
                        c.CreateCasiusXMLFile();
                        c.Save(sFileName);
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions reaching here are written to the Windows event log and not
                    // rethrown, so the caller gets no sign that the file was not saved.
                    WindowsEvent.Log(exc);
                }
            }
        }

        /// <summary>
        /// Looks up the frames of all five devices and of the transceiver's top-level parent.
        /// </summary>
        private static void SetMiscData(Casius2XMLFile casius2XMLFile, DeviceUID tcvrUID, DeviceUID beaconUID, DeviceUID gpsUID, DeviceUID headingUID, DeviceUID attitudeUID)
        {
            if (casius2XMLFile != null)
            {
                try
                {
                    // get the top-level (parent) reference frame for the transceiver
                    ReferenceFrameUID tcvrparentRFUID = m_ReferenceFrameMgr.GetTopLevelParent(tcvrUID);
                    m_TcvrParentRefFrameUID = tcvrparentRFUID;
                    // get the reference frame of the parent
                    IReferenceFrame parentRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(tcvrparentRFUID);
                    // get the reference frame of the transceiver
                    IReferenceFrame tcvrRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(tcvrUID);
                    // get the reference frame of the beacon
                    IReferenceFrame beaconRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(beaconUID);
                    // get the reference frame of the heading
                    IReferenceFrame headingRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(headingUID);
                    // get the reference frame of the attitude
                    IReferenceFrame attitudeRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(attitudeUID);
                    // get the reference frame of the gps
                    IReferenceFrame gpsRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(gpsUID);
                    // The misc settings are written only when all six frames exist. One missing
                    // device leaves the descriptor, ship name, product name and version out of the
                    // file.
                    if (parentRefFrame != null && tcvrRefFrame != null && beaconRefFrame != null && headingRefFrame != null && attitudeRefFrame != null && gpsRefFrame != null)
                    {
                        string heading_correction = GetCorrectionsFromDeviceUID(headingRefFrame);
                        string attitude_correction = GetCorrectionsFromDeviceUID(attitudeRefFrame);
                        string descriptor = "";
                        // The ship name is the name of the transceiver's top-level parent frame.
                        string shipname = parentRefFrame.GetName();
                        string productname = Ixmebex.ProductSettings.GetProductName();
                        // The version is that of the entry assembly of the running process, not of
                        // this library.
                        string version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
                        casius2XMLFile.SetMiscSettings(descriptor, shipname, productname, version);
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }


        /// <summary>
        /// Writes one transceiver entry. Its offset comes from its frame's distance from the CRP,
        /// its ID from the device's current settings, and its orientation from the transformation
        /// to its top-level parent. A transceiver whose frame or parent frame cannot be found is
        /// skipped without logging.
        /// </summary>
        private static void AddTransceiver(Casius2XMLFile casius2XMLFile, DeviceUID tcvrUID)
        {
            try
            {
                // get the top-level (parent) reference frame for the transceiver
                ReferenceFrameUID tcvrparentRFUID = m_ReferenceFrameMgr.GetTopLevelParent(tcvrUID);
                // get the reference frame of the transceiver
                IReferenceFrame tcvrRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(tcvrUID);
                // get the reference frame of the parent
                IReferenceFrame tcvrParentRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(tcvrparentRFUID);
                // if both not null
                if (tcvrRefFrame != null && tcvrParentRefFrame != null)
                {
                    // get the name
                    string sTcvrName = tcvrRefFrame.GetName();
                    // X of the CRP offset is written as easting and Y as northing.
                    Generic.DataTypes.Primitives.IPositionXYZ v = tcvrRefFrame.GetDistanceFromCRP();
                    double dfTcvrEasting = v.X;
                    double dfTcvrNorthing = v.Y;
                    // Z is inverted in REM
                    double dfTcvrHeight = -v.Z;
                    // Stays empty when the device provider does not return an ITransceiver for
                    // this UID.
                    string sTcvrID = "";
                    DeviceManager.TransceiverInterface.ITransceiver tcvrDevice = m_DeviceProvider.GetDevice(tcvrUID) as DeviceManager.TransceiverInterface.ITransceiver;
                    if (tcvrDevice != null)
                    {
                        sTcvrID = tcvrDevice.GetCurrentSettings().TransceiverID;
                    }
                    TransformationHomogeneous trans;
                    m_ReferenceFrameMgr.GetTransformation(tcvrUID, tcvrparentRFUID, out trans);
                    // Splits the transform from the transceiver frame to its top-level parent into
                    // pitch, roll and heading.
                    trans.UnPitchRollHeading(out double tcvrpitch, out double tcvrroll, out double tcvrheading);
                    // pitch, roll and heading are negated in REM
                    double dfTcvrPitchFromCRP = -tcvrroll;
                    double dfTcvrRollFromCRP = -tcvrpitch;
                    double dfTcvrHeadingFromCRP = -tcvrheading;
                    // These precision and standoff values are fixed and are written the same for
                    // every transceiver.
                    double standoffDeg = 0.5;
                    double standoffDepth = 1.0;
                    double tcvrPositionPrecision = 0.2;
                    casius2XMLFile.AddTransceiver(tcvrUID.Value, sTcvrName, sTcvrID, tcvrPositionPrecision, dfTcvrEasting, dfTcvrNorthing, dfTcvrHeight, dfTcvrHeight, standoffDepth, standoffDeg, dfTcvrRollFromCRP, dfTcvrPitchFromCRP, dfTcvrHeadingFromCRP);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// The selected transceiver is written first so it leads the list. The loop then adds every
        /// other frame whose runtime type is exactly TransceiverDeviceUID, skipping the selected
        /// one by comparison with !=.
        /// </summary>
        private static void AddTransceivers(Casius2XMLFile casius2XMLFile, DeviceUID selectedTcvrUID)
        {
            try
            {
                AddTransceiver(casius2XMLFile, selectedTcvrUID); //add the selected tcvr first
                List<DeviceUID> tvrsUID = GetAllDevicesOfType(typeof(TransceiverDeviceUID));
                foreach (var tcvrUID in tvrsUID)
                {
                    if (tcvrUID != selectedTcvrUID)
                    {
                        AddTransceiver(casius2XMLFile, tcvrUID);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Writes one beacon entry with latitude, longitude, depth, reply channel and fixed
        /// standoff and precision values. A beacon with no top-level parent or no frame is skipped.
        /// </summary>
        private static void AddBeacon(Casius2XMLFile casius2XMLFile, DeviceUID beaconUID)
        {
            try
            {
                // get the top-level (parent) reference frame for the beacon
                ReferenceFrameUID beaconparentRFUID = m_ReferenceFrameMgr.GetTopLevelParent(beaconUID);
                // if not null
                if (beaconUID != null && beaconparentRFUID != null)
                {
                    // get the reference frame of the beacon
                    IReferenceFrame beaconRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(beaconUID);
                    // if not null
                    if (beaconRefFrame != null)
                    {
                        // get the name
                        string sBeaconName = beaconRefFrame.GetName();
                        // get the channel
                        string sBeaconChannel = string.Empty;
                        // The channel stays empty when no IBeacon device is found for the UID.
                        DeviceManager.BeaconInterface.IBeacon beaconDevice = m_DeviceProvider.GetDevice(beaconUID) as DeviceManager.BeaconInterface.IBeacon;
                        if (beaconDevice != null)
                        {
                            sBeaconChannel = beaconDevice.GetCurrentSettings().ReplyChannel.ToString();
                        }
                        double dBeaconHeight = 0.0;
                        // Fixed values written for every beacon.
                        double standoffDepth = 30.0;
                        double beaconPositionPrecision = 5.0;

                        double dfBeaconEasting = 0.0;
                        double dfBeaconNorthing = 0.0;
                        double dfBeaconDepth = 0.0;

                        WorldReferenceFrameUID worldrfUID = WorldReferenceFrameUID.WorldUID;

                        // note Depth is positive down in the file but Z is positive up
                        // in the beacon reference frame and in the logged grid positions
                        if (beaconparentRFUID == worldrfUID)
                        {
                            if (m_ReferenceFrameMgr != null)
                            {
                                TransformationHomogeneous trans;
                                if (m_ReferenceFrameMgr.GetTransformation(beaconUID, worldrfUID, out trans))
                                {
                                    trans.GetXYZOffset(out dfBeaconEasting, out dfBeaconNorthing, out dfBeaconDepth);
                                }
                            }
                        }
                        else
                        {
                            // When no logged grid position matches this beacon, all three values
                            // come back as NaN and are passed on as such.
                            GetAveragePosition(beaconUID, out dfBeaconEasting, out dfBeaconNorthing, out dfBeaconDepth);
                        }
                        // Ensure the deployment depth value is positive down (for consistency with the position data).
                        dBeaconHeight = -dfBeaconDepth;

                        double dfBeaconLatitude, dfBeaconLongitude;
                        dfBeaconLatitude = 0;
                        dfBeaconLongitude = 0;
                        // The converter takes northing first and then easting, and projects using
                        // the geodesy manager's current UTM zone.
                        m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(dfBeaconNorthing, dfBeaconEasting, out dfBeaconLatitude, out dfBeaconLongitude);
                        casius2XMLFile.AddBeacon(beaconUID.Value, sBeaconName, sBeaconChannel, dfBeaconLatitude, dfBeaconLongitude, dBeaconHeight, standoffDepth, beaconPositionPrecision);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Averages the X, Y and Z of grid position records from this beacon whose filter UID value
        /// is 4, the same filter SetDataSets requests. The grid list spans all used windows, so the
        /// mean does too. For example, records with X values of 10 and 14 give an easting of 12.
        /// With no match, the outputs stay NaN rather than 0.
        /// </summary>
        static void GetAveragePosition(DeviceUID beaconUID, out double dfBeaconEasting, out double dfBeaconNorthing, out double dBeaconHeight)
        {
            // set to NaNs initially
            dfBeaconEasting = double.NaN;
            dfBeaconNorthing = double.NaN;
            dBeaconHeight = double.NaN;

            double tE = 0.0, tN = 0.0, tH = 0.0;
            int cnt = 0;

            foreach (ILoggerDataItem loggerDataItem in m_GridPositionRecords)
            {
                IGridPositionObs gridPositionObs = loggerDataItem.DataItem as IGridPositionObs;
                // Source and filter are compared by their Value, not by reference.
                if (gridPositionObs != null && gridPositionObs.SourceUID.Value == beaconUID.Value && gridPositionObs.FilterUID.Value == 4L)
                {
                    tE += gridPositionObs.X;
                    tN += gridPositionObs.Y;
                    tH += gridPositionObs.Z;
                    ++cnt;
                }
            }
            if (cnt > 0)
            {
                dfBeaconEasting = tE / cnt;
                dfBeaconNorthing = tN / cnt;
                dBeaconHeight = tH / cnt;
            }
        }

        /// <summary>
        /// The selected beacon is written first and always, even if it never appears in range data.
        /// Other beacons are written only when IsBeaconPresentInPositionData finds them as a target
        /// in the held range records.
        /// </summary>
        static void AddBeacons(Casius2XMLFile casius2XMLFile, DeviceUID selectedBeaconUID)
        {
            try
            {
                // add the selected beacon first
                AddBeacon(casius2XMLFile, selectedBeaconUID);
                // now add the other beacons
                List<DeviceUID> beaconsUID = GetAllDevicesOfType(typeof(BeaconDeviceUID));
                foreach (var beaconUID in beaconsUID)
                {
                    if (beaconUID != selectedBeaconUID && IsBeaconPresentInPositionData(beaconUID))
                    {
                        AddBeacon(casius2XMLFile, beaconUID);
                    }
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Determines whether the beacon is used or referenced in position data
        /// </summary>
        /// <param name="uid">The tracker's beacon UID</param>
        /// <returns></returns>
        private static bool IsBeaconPresentInPositionData(DeviceUID uid)
        {
            // Scans the range records held from the last SetDataSets window and stops at the first
            // match. Returns false when the list is empty or when an exception is logged.
            bool present = false;
            try
            {
                foreach (ILoggerDataItem loggerDataItem in m_USBLRangeRecords)
                {
                    if (loggerDataItem != null && loggerDataItem.DataItem != null)
                    {
                        IUSBLRangeObs usblRangeObs = loggerDataItem.DataItem as IUSBLRangeObs;
                        // must have at least 2 nodes - the first is the tracking transceiver and the second is the target
                        if (usblRangeObs != null && usblRangeObs.Nodes.Count >= 2 && uid == usblRangeObs.Nodes[1].NodeID)
                        {
                            present = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return present;
        }

        /// <summary>
        /// Writes every frame whose runtime type is exactly PositionDeviceUID. It uses the frame's
        /// CRP offset with Z as it is and fixed precisions of 1.0. A GNSS counts as primary when
        /// its frame is not cloaked. A missing frame throws inside the loop, and the catch below
        /// ends the loop, so later GNSS devices are left out.
        /// </summary>
        static void AddGNSSs(Casius2XMLFile casius2XMLFile)
        {
            try
            {
                List<DeviceUID> gnsssUID = GetAllDevicesOfType(typeof(PositionDeviceUID));
                foreach (var gnssUID in gnsssUID)
                {
                    PositionDeviceUID uid = gnssUID as PositionDeviceUID;
                    if (uid != null)
                    {
                        IReferenceFrame gnssRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(uid);
                        Generic.DataTypes.Primitives.IPositionXYZ v = gnssRefFrame.GetDistanceFromCRP();
                        double dfGNSSEasting = v.X;
                        double dfGNSSNorthing = v.Y;
                        double dfGNSSHeight = v.Z;
                        string sGnssName = gnssRefFrame.GetName();
                        double gnssEastPrecision = 1.0;
                        double gnssNorthPrecision = 1.0;
                        bool primarygnss = !gnssRefFrame.GetCloak();
                        casius2XMLFile.AddGNSS(uid.Value, sGnssName, dfGNSSEasting, dfGNSSNorthing, dfGNSSHeight, gnssEastPrecision, gnssNorthPrecision, primarygnss);
                    }

                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }


        /// <summary>
        /// Collects pitch-roll, Scout AHRS, heading and INS device frames in that order. Each list
        /// matches one exact runtime type, so a frame appears in at most one list and is written
        /// once.
        /// </summary>
        static void AddAHRS(Casius2XMLFile casius2XMLFile)
        {
            try
            {
                List<DeviceUID> dus = GetAllDevicesOfType(typeof(PitchRollDeviceUID));
                List<DeviceUID> ahrsuids = GetAllDevicesOfType(typeof(ScoutAHRSDeviceUID));
                dus.AddRange(ahrsuids);
                List<DeviceUID> headinguids = GetAllDevicesOfType(typeof(HeadingDeviceUID));
                dus.AddRange(headinguids);
                List<DeviceUID> ahrsdeviceuids = GetAllDevicesOfType(typeof(INSDeviceUID));
                dus.AddRange(ahrsdeviceuids);

                foreach (var ahrsdeviceuid in dus)
                {
                    if (ahrsdeviceuid != null)
                    {
                        ReferenceFrameUID ahrsrfUID = m_ReferenceFrameMgr.GetTopLevelParent(ahrsdeviceuid);
                        IReferenceFrame ahrsRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(ahrsdeviceuid);
                        if (ahrsRefFrame != null)
                        {
                            TransformationHomogeneous trans;
                            // The orientation is that of the device relative to its top-level
                            // parent. It is inverted with InvertOrientation and then negated when
                            // written.
                            m_ReferenceFrameMgr.GetTransformation(ahrsdeviceuid, ahrsrfUID, out trans);
                            trans.UnPitchRollHeading(out double pitch, out double roll, out double heading);
                            Generic.DataTypes.Primitives.PitchRollHeading devOrientation = new Generic.DataTypes.Primitives.PitchRollHeading(pitch, roll, heading);
                            devOrientation = TransformationHomogeneous.InvertOrientation(devOrientation);
                            string description = ahrsRefFrame.GetName();

                            IReferenceFrame parentRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(ahrsrfUID);
                            // The flags mark whether this device is the one the parent frame has
                            // selected for pitch-roll or for heading; both can be true for one
                            // device. A missing parent frame throws here and the catch ends the
                            // loop.
                            DeviceUID selectedPitchRollUID = parentRefFrame.GetSelectedPitchRollDeviceUID();
                            bool selectedPitchRoll = (selectedPitchRollUID == ahrsdeviceuid);
                            DeviceUID selectedHeadingUID = parentRefFrame.GetSelectedHeadingDeviceUID();
                            bool selectedHeading = (selectedHeadingUID == ahrsdeviceuid);
                            casius2XMLFile.AddAHRS(ahrsdeviceuid.Value, description, -devOrientation.Pitch, -devOrientation.Roll, -devOrientation.Heading, selectedPitchRoll, selectedHeading);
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
        /// Compares runtime types exactly, so a frame UID of a derived type is not returned for its
        /// base type. Returns the frames in the order GetAllReferenceFrames gives them, or whatever
        /// was gathered before an exception, which is logged.
        /// </summary>
        private static List<DeviceUID> GetAllDevicesOfType(Type type)
        {
            List<DeviceUID> uids = new List<DeviceUID>();
            try
            {
                List<ReferenceFrameUID> refFrameLst = m_ReferenceFrameMgr.GetAllReferenceFrames();
                foreach (var refFrame in refFrameLst)
                {
                    if (refFrame.GetType() == type)
                    {
                        DeviceUID uid = refFrame as DeviceUID;
                        if (uid != null)
                        {
                            uids.Add(uid);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return uids;
        }

        /// <summary>
        /// Writes surface and mean sound speed with fixed precisions of 15.0, then the loaded
        /// profile if there is one. The speeds come from the environmental manager or are
        /// recomputed from mean transceiver and beacon depths. Unlike most steps this one has no
        /// handler, so an exception here skips AddBeacons and the save.
        /// </summary>
        static void SetSoundSpeed(Casius2XMLFile casius2XMLFile)
        {
            if (casius2XMLFile != null)
            {
                Environmental.IEnvironmentalManager envMgr = m_Tracker.EnvironmentalManagerInterface;
                if (envMgr != null)
                {
                    double surfaceSoundSpeed;
                    double precisionSoundSpeedM, avgSoundSpeedM;
                    double precisionSoundSpeedO;

                    List<DeviceUID> transceiverDeviceUIDs = GetAllDevicesOfType(typeof(TransceiverDeviceUID));
                    // get the average tcvr depth
                    int cnt1 = 0;
                    double depth1 = 0.0;
                    foreach (var transceiverDeviceUID in transceiverDeviceUIDs)
                    {
                        IReferenceFrame tcvrRF = m_ReferenceFrameMgr.GetReferenceFrame(transceiverDeviceUID);
                        if (tcvrRF != null)
                        {
                            Generic.DataTypes.Primitives.IPositionXYZ v = tcvrRF.GetDistanceFromCRP();
                            if (v != null)
                            {
                                ++cnt1;
                                depth1 += -v.Z;
                            }
                        }
                    }
                    List<DeviceUID> beaconUIDs = GetAllDevicesOfType(typeof(BeaconDeviceUID));
                    int cnt2 = 0;
                    double bDepth2 = 0.0;
                    // get the beacon average North, East & Height positions
                    foreach (var beaconUID in beaconUIDs)
                    {
                        if (IsBeaconPresentInPositionData(beaconUID))
                        {
                            ReferenceFrameUID beaconrfUID = m_ReferenceFrameMgr.GetTopLevelParent(beaconUID);
                            if (beaconUID != null && beaconrfUID != null)
                            {
                                IReferenceFrame beaconRefFrame = m_ReferenceFrameMgr.GetReferenceFrame(beaconUID);
                                if (beaconRefFrame != null)
                                {
                                    // Z is inverted in REM
                                    double dfBeaconEasting = 0.0, dfBeaconNorthing = 0.0, dfBeaconHeight = 0.0;
                                    WorldReferenceFrameUID worldrfUID = WorldReferenceFrameUID.WorldUID;
                                    if (beaconrfUID == worldrfUID)
                                    {
                                        if (m_ReferenceFrameMgr != null)
                                        {
                                            TransformationHomogeneous trans;
                                            if (m_ReferenceFrameMgr.GetTransformation(beaconUID, worldrfUID, out trans))
                                            {
                                                trans.GetXYZOffset(out dfBeaconEasting, out dfBeaconNorthing, out dfBeaconHeight);
                                                ++cnt2;
                                                bDepth2 += -dfBeaconHeight;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        GetAveragePosition(beaconUID, out dfBeaconEasting, out dfBeaconNorthing, out dfBeaconHeight);
                                        ++cnt2;
                                        bDepth2 += -dfBeaconHeight;
                                    }
                                }
                            }
                        }
                    }
                    surfaceSoundSpeed = envMgr.SurfaceSoundSpeed;
                    avgSoundSpeedM = envMgr.MeanSoundSpeed;
                    // pass the average transceiver deployment depth to the environment manager to recalculate the surface sound speed
                    if (cnt1 > 0 && cnt2 > 0)
                    {
                        surfaceSoundSpeed = m_EnvironmentalMgr.GetSV(depth1 / (double)cnt1);
                        avgSoundSpeedM = m_EnvironmentalMgr.GetAverageSVForRange(depth1 / (double)cnt1, bDepth2 / (double)cnt2);
                    }
                    precisionSoundSpeedM = 15.0;
                    precisionSoundSpeedO = 15.0;
                    // get the method
                    casius2XMLFile.AddSoundSpeedData(surfaceSoundSpeed, precisionSoundSpeedO, avgSoundSpeedM, precisionSoundSpeedM, envMgr.SoundSpeedMethod.ToString());

                    ISoundSpeedProfile soundSpeedProfile = envMgr.SoundSpeedProfile;
                    // A profile is written only when one is loaded and present. Its samples keep
                    // their order as depth and speed pairs and are written with the profile's file
                    // name.
                    if (soundSpeedProfile != null && soundSpeedProfile.IsPresent)
                    {
                        List<SoundSpeedRecord> soundSpeedRecords = new List<SoundSpeedRecord>();
                        string filename = soundSpeedProfile.FileName;
                        foreach (var pair in soundSpeedProfile.SoundSpeedProfileSamples)
                        {
                            soundSpeedRecords.Add(new SoundSpeedRecord(pair.Depth, pair.SoundSpeed));
                        }
                        casius2XMLFile.AddSoundSpeedProfile(filename, soundSpeedRecords);
                    }
                }
            }
        }

        /// <summary>
        /// Enum used to identify the Dataset being retrieved so the retrieving thread can be signalled appropriately
        /// </summary>
        enum DataSet { eUSBLRangeObs = 0, eGPSObs, ePitchRollHeadingObs, ePitchRollObs, eHeadingObs, eGridPositionObs };
        /// <summary>
        /// There is one AutoResetEvent per DataSet value, indexed by the enum's integer value, so
        /// the enum order must match this array of six. A logger callback sets the event when
        /// retrieval completes, and WaitOne resets it. An event set after its wait timed out stays
        /// set until the next window resets them all.
        /// </summary>
        static AutoResetEvent[] m_DataRetrievalCompleteEvents = { new AutoResetEvent(false), new AutoResetEvent(false), new AutoResetEvent(false), new AutoResetEvent(false), new AutoResetEvent(false), new AutoResetEvent(false) };

        /// <summary>
        /// Counts the windows whose reads have been issued. A window's callbacks are passed on only
        /// while it is still the latest window, so reads that finish after their window timed out
        /// neither add to the next window's lists nor signal its waits.
        /// </summary>
        static int m_nWindowRead = 0;

        /// <summary>
        /// For each window marked Use, reads six kinds of logged data one after another. It waits
        /// up to 20 seconds for each read to report completion and adds a data set when enough
        /// reads completed. Grid position records are cleared once before the loop and build up
        /// over all windows; the other lists are cleared per window.
        /// </summary>
        static void SetDataSets(Casius2XMLFile casius2XMLFile, List<IFromToDateTime> collectionTimes)
        {
            if (casius2XMLFile != null)
            {
                int counter = 0;
                m_GridPositionRecords.Clear();

                foreach (var pair in collectionTimes)
                {
                    if (pair.Use)
                    {
                        Ixmebex.Helpers.CommonTime startTime = pair.From;
                        Ixmebex.Helpers.CommonTime finishTime = pair.To;

                        int nWindowRead = ++m_nWindowRead;
                        // Passes a callback on only while this window is still the latest one.
                        Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate ForThisWindow(Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate callback) => (sender, eaList) => { if (nWindowRead == m_nWindowRead) callback(sender, eaList); };
                        foreach (AutoResetEvent retrievalCompleteEvent in m_DataRetrievalCompleteEvents)
                        {
                            retrievalCompleteEvent.Reset();
                        }

                        // Fetch Logger data
                        m_HeadingRecords.Clear();
                        m_PitchRollRecords.Clear();
                        m_PitchRollHeadingRecords.Clear();
                        m_GPSRecords.Clear();
                        m_USBLRangeRecords.Clear();

                        eDataRetrievalMethod eMethod = eDataRetrievalMethod.Cooked;
                        // Every read here uses cooked data and a limit of 200 items.
                        int maxItems = 200;
                        m_Logger.Read(Ixmebex.NLogger.Repository.DataItemType.PitchRollHeading, null, null, null, new Ixmebex.NLogger.Repository.ReadDataLimits(pair.From, pair.To, 0), eMethod, maxItems, ForThisWindow(ProcessPitchRollHeadingData));
                        bool bResult1 = m_DataRetrievalCompleteEvents[(int)DataSet.ePitchRollHeadingObs].WaitOne(20000);

                        m_Logger.Read(Ixmebex.NLogger.Repository.DataItemType.PitchRoll, null, null, null, new Ixmebex.NLogger.Repository.ReadDataLimits(pair.From, pair.To, 0), eMethod, maxItems, ForThisWindow(ProcessPitchRollData));
                        bool bResult2 = m_DataRetrievalCompleteEvents[(int)DataSet.ePitchRollObs].WaitOne(20000);

                        m_Logger.Read(Ixmebex.NLogger.Repository.DataItemType.Heading, null, null, null, new Ixmebex.NLogger.Repository.ReadDataLimits(pair.From, pair.To, 0), eMethod, maxItems, ForThisWindow(ProcessHeadingData));
                        bool bResult3 = m_DataRetrievalCompleteEvents[(int)DataSet.eHeadingObs].WaitOne(20000);

                        m_Logger.Read(Ixmebex.NLogger.Repository.DataItemType.GPSPosition, null, null, null, new Ixmebex.NLogger.Repository.ReadDataLimits(pair.From, pair.To, 0), eMethod, maxItems, ForThisWindow(ProcessGPSPositionData));
                        bool bResult4 = m_DataRetrievalCompleteEvents[(int)DataSet.eGPSObs].WaitOne(20000);

                        m_Logger.Read(Ixmebex.NLogger.Repository.DataItemType.USBLRangeObs, null, null, null, new ReadDataLimits(pair.From, pair.To, 0), eMethod, maxItems, ForThisWindow(ProcessUSBLRangeObsData));
                        bool bResult5 = m_DataRetrievalCompleteEvents[(int)DataSet.eUSBLRangeObs].WaitOne(20000);

                        // Grid positions are read only for filter UID 4, matching the filter
                        // GetAveragePosition keeps.
                        m_Logger.Read(Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, null, null, null, new ReadDataLimits(pair.From, pair.To, Ixmebex.NLogger.Repository.eDataTypeRetrieval.ByFilterUID, 4L, 0), eMethod, maxItems, ForThisWindow(ProcessGridPositionData));
                        bool bResult6 = m_DataRetrievalCompleteEvents[(int)DataSet.eGridPositionObs].WaitOne(20000);
                        // Attitude counts as complete when the combined pitch-roll-heading read
                        // finished, or when both the separate pitch-roll and heading reads did.
                        // The GPS, range and grid reads must all finish. For example, if
                        // pitch-roll-heading times out but pitch-roll and heading finish, the set
                        // is still added. A window that fails is logged and left out.
                        if (!(bResult1 || (bResult2 && bResult3)) || !bResult4 || !bResult5 || !bResult6)
                        {
                            WindowsEvent.Log("CasiusExport2's SetDataSets() WaitHandle.WaitAll() failed", EventLogEntryType.Error);
                        }
                        else
                        {
                            // Heading, pitch-roll and then combined records are joined in that
                            // order, not merged by time.
                            List<ILoggerDataItem> attitudeRecords = new List<ILoggerDataItem>();
                            attitudeRecords.AddRange(m_HeadingRecords);
                            attitudeRecords.AddRange(m_PitchRollRecords);
                            attitudeRecords.AddRange(m_PitchRollHeadingRecords);
                            // The counter grows only for added sets, so names stay consecutive. If
                            // the second of three windows fails, the third is named Casius Data 2.
                            counter++;
                            string datasetname = "Casius Data " + counter.ToString();
                            casius2XMLFile.AddDataSet(datasetname, startTime, finishTime, m_USBLRangeRecords, m_GPSRecords, attitudeRecords);
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Each logger callback passes every event args in its batch to the shared handler for its
        /// own list and DataSet index.
        /// </summary>
        private static void ProcessUSBLRangeObsData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                ProcessObsData(ea, m_USBLRangeRecords, DataSet.eUSBLRangeObs);
            }
        }

        private static void ProcessGPSPositionData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                ProcessObsData(ea, m_GPSRecords, DataSet.eGPSObs);
            }
        }

        /// <summary>
        /// The attitude callbacks hold a lock on their list while handling each event; the range,
        /// GPS and grid callbacks do not.
        /// </summary>
        private static void ProcessPitchRollHeadingData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                lock (m_PitchRollHeadingRecords)
                {
                    ProcessAHRSObsData(ea, ref m_PitchRollHeadingRecords, DataSet.ePitchRollHeadingObs);
                }
            }
        }

        private static void ProcessPitchRollData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                lock (m_PitchRollRecords)
                {
                    ProcessAHRSObsData(ea, ref m_PitchRollRecords, DataSet.ePitchRollObs);
                }
            }
        }

        private static void ProcessHeadingData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                lock (m_HeadingRecords)
                {
                    ProcessAHRSObsData(ea, ref m_HeadingRecords, DataSet.eHeadingObs);
                }
            }
        }
        private static void ProcessGridPositionData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                ProcessObsData(ea, m_GridPositionRecords, DataSet.eGridPositionObs);
            }
        }

        /// <summary>
        /// Appends every item of a ReceivedLoggerDataEventArgs without checking for duplicates or
        /// nulls, and ignores other kinds of event args. An error while appending only goes to the
        /// console. The completion signal is still sent afterwards, so the waiting SetDataSets is
        /// released.
        /// </summary>
        private static void ProcessObsData(EventArgs ea, List<ILoggerDataItem> dataItems, DataSet eDataSet)
        {
            try
            {
                ReceivedLoggerDataEventArgs args = ea as ReceivedLoggerDataEventArgs;
                if (args != null)
                {
                    try
                    {
                        if (args.Data != null)
                        {
                            foreach (var data in args.Data)
                            {
                                dataItems.Add(data);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc);
                    }
                    // when retrieval is complete the process thread needs to be signalled
                    if (args.RetrievalComplete && (int)eDataSet < m_DataRetrievalCompleteEvents.Length)
                    {
                        m_DataRetrievalCompleteEvents[(int)eDataSet].Set();
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Works like ProcessObsData, but skips null items and any item that IsAHRsRecordPresent
        /// matches against a held record. Each new item is checked against the whole list, so a
        /// window's cost grows with the square of its attitude record count.
        /// </summary>
        private static void ProcessAHRSObsData(EventArgs ea, ref List<ILoggerDataItem> dataItems, DataSet eDataSet)
        {
            try
            {
                ReceivedLoggerDataEventArgs args = ea as ReceivedLoggerDataEventArgs;
                if (args != null)
                {
                    try
                    {
                        if (args.Data != null)
                        {
                            int count = 0;
                            foreach (var data in args.Data)
                            {
                                if (data != null && data.DataItem != null)
                                {
                                    if (!dataItems.Exists(e => IsAHRsRecordPresent(e, data)))
                                    {
                                        dataItems.Add(data);
                                    }
                                    else
                                    {
                                        ++count; // get an idea how many records are being duplicated at the tcvr
                                    }
                                }
                            }
                            // The exported figure is the batch size, including skipped and null
                            // items. For example, a batch of 200 with 5 duplicates logs 200
                            // exported and 5 skipped, though 195 were added.
                            WindowsEvent.Log(string.Format("CASIUS2 Export: {0} AHRS records exported, {1} duplicate records skipped", args.Data.Count, count), EventLogEntryType.Information);
                        }
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine(exc);
                    }
                    // when retrieval is complete the process thread needs to be signalled
                    if (args.RetrievalComplete && (int)eDataSet < m_DataRetrievalCompleteEvents.Length)
                    {
                        m_DataRetrievalCompleteEvents[(int)eDataSet].Set();
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        // Currently this is only useful for PitchRoll and Heading because TSS (Pitch_Roll_Heading) may send out the ObsType of PitchRoll whereas the device being loaded is a Pitch_Roll_Heading
        // Product support should check the Pitch_Roll_Heading configuration of the incoming AHRS data but in the absense of this information simply check for duplicate records
        // to prevent a large number of extraneous logger records setting up the tracker.
        private static bool IsAHRsRecordPresent(ILoggerDataItem iLoggerDataItem1, ILoggerDataItem iLoggerDataItem2)
        {
            bool present = false;
            try
            {
                if (iLoggerDataItem1 != null && iLoggerDataItem1.DataItem != null && iLoggerDataItem2 != null && iLoggerDataItem2.DataItem != null)
                {
                    IPitchRollHeadingObs obs1PitchRollHeadingObs = iLoggerDataItem1.DataItem as IPitchRollHeadingObs;
                    IPitchRollObs obs1PitchRollObs = iLoggerDataItem1.DataItem as IPitchRollObs;
                    IHeadingObs obs1HeadingObs = iLoggerDataItem1.DataItem as IHeadingObs;

                    IPitchRollHeadingObs obs2PitchRollHeadingObs = iLoggerDataItem2.DataItem as IPitchRollHeadingObs;
                    IPitchRollObs obs2PitchRollObs = iLoggerDataItem2.DataItem as IPitchRollObs;
                    IHeadingObs obs2HeadingObs = iLoggerDataItem2.DataItem as IHeadingObs;

                    if (obs1PitchRollHeadingObs != null && obs2PitchRollHeadingObs != null)
                    {
                        present = obs1PitchRollHeadingObs.TimeStamp == obs2PitchRollHeadingObs.TimeStamp && obs1PitchRollHeadingObs.AttitudeType == obs2PitchRollHeadingObs.AttitudeType && obs1PitchRollHeadingObs.SourceUID.Value == obs2PitchRollHeadingObs.SourceUID.Value;
                    }
                    else if (obs1PitchRollObs != null && obs2PitchRollObs != null)
                    {
                        present = obs1PitchRollObs.TimeStamp == obs2PitchRollObs.TimeStamp && obs1PitchRollObs.AttitudeType == obs2PitchRollObs.AttitudeType && obs1PitchRollObs.SourceUID.Value == obs2PitchRollObs.SourceUID.Value;
                    }
                    else if (obs1HeadingObs != null && obs2HeadingObs != null)
                    {
                        present = obs1HeadingObs.TimeStamp == obs2HeadingObs.TimeStamp && obs1HeadingObs.SourceUID.Value == obs2HeadingObs.SourceUID.Value;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return present;
        }

        /// <summary>
        /// Describes a device's mounting corrections as text. A device with LodestarProperties
        /// gives its ship pitch, roll and heading corrections, so 0.5, -1 and 2 become
        /// [Corrections(P:0.5,R:-1,H:2)]. Other devices give the inverse of their frame's local
        /// orientation in the same format. The unbracketed Corrections(Unknown) remains when
        /// neither is available or an exception is logged.
        /// </summary>
        private static string GetCorrectionsFromDeviceUID(IReferenceFrame devRF)
        {
            string correction = "Corrections(Unknown)";
            // This lookup sits outside the try, so a null devRF throws to SetMiscData's handler. A
            // UID that is not a DeviceUID gives null properties and falls through to the
            // orientation branch.
            DeviceManager.Interface.DeviceProperties props = GetDevicePropertiesFromDeviceUID(devRF.GetUID() as DeviceUID);
            try
            {
                LodestarProperties lsRF = props as LodestarProperties;
                if (lsRF != null)
                {
                    // string.Format uses the current culture, so decimals may appear with a comma.
                    correction = string.Format("[Corrections(P:{0},R:{1},H:{2})]", lsRF.LodestarToShipPitchCorrection, lsRF.LodestarToShipRollCorrection, lsRF.LodestarToShipHeadingCorrection);
                }
                else
                {
                    // inverted hierarchical orientation
                    Generic.DataTypes.Primitives.IPitchRollHeading orientation = devRF.GetOrientation();
                    if (orientation != null)
                    {
                        // return the inverted local orientation adjustment
                        orientation = TransformationHomogeneous.InvertOrientation(orientation);
                        correction = string.Format("[Corrections(P:{0},R:{1},H:{2})]", orientation.Pitch, orientation.Roll, orientation.Heading);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return correction;
        }

        /// <summary>
        /// Returns the device's GetPropertiesCopy result, or null when the UID is null, no device
        /// is found, or an exception is logged.
        /// </summary>
        private static DeviceManager.Interface.DeviceProperties GetDevicePropertiesFromDeviceUID(DeviceUID devUID)
        {
            DeviceManager.Interface.DeviceProperties props = null;
            try
            {
                if (devUID != null)
                {
                    DeviceManager.Interface.IDevice dev = m_DeviceProvider.GetDevice(devUID);
                    if (dev != null)
                    {
                        props = dev.GetPropertiesCopy();
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            return props;
        }
    }
}
