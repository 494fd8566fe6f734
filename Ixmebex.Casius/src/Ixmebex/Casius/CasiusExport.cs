/*
 * Builds an acoustic-positioning calibration XML file from logged survey data, and can first check
 * that every chosen time leg logged the needed devices. GenerateCasiusXMLFile reads the constant
 * device geometry (lever arms, depths, orientation corrections) from the reference frame manager.
 * Then, for each leg in use, it issues three logger reads whose callbacks fill shared lists and
 * flags and signal one reset event once all three have finished. After that wait it corrects the
 * acoustic records, projects satellite positions to grid, and adds a data set and the settings to
 * the file, which is saved at the end. VerifyDevicesInEachLeg follows the same read-then-wait
 * pattern with a stored procedure or XPath query and a single result flag, and Initialize must run
 * before either operation.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Threading;

using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NLogger.Helper;
using Ixmebex.NTracker;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Time;
using Ixmebex.NReferenceFrame;

using Ixmebex.Environmental;
using Ixmebex.Geodesy;
using Ixmebex.INS.Interface;
using Ixmebex.Data.Casius;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Ixmebex.Casius
{
   /// <summary>
   /// The logger callbacks write the same fields that the export reads after its wait, and the
   /// completion flags are static, so those flags are shared by every instance in the process.
   /// </summary>
   [Serializable]
    public class CasiusExport : EverlastingMarshalByRefObject
    {
        #region :: Private Data ::
        /// <summary>
        /// Set only by Initialize; the export and the check dereference these without their own
        /// null checks.
        /// </summary>
        private ILogger m_Logger;
        private ITracker m_Tracker;
        private IDeviceProvider m_DeviceProvider;
        private IEventManager m_EventManager;
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// These three come from the tracker in Initialize and stay null when no tracker is passed.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameMgr;

        private IEnvironmentalManager m_EnvironmentalMgr;
        private IGeodesyManager m_GeodesyManager;

        /// <summary>
        /// Created anew at the start of each GenerateCasiusXMLFile call and saved at its end;
        /// m_DSData describes the leg currently being read.
        /// </summary>
        private CasiusXMLFile m_CasiusXMLFile;
        private CasiusDataSetInfo m_DSData;

        /// <summary>
        /// Completion flags for the three reads of one leg: each callback sets its own flag and
        /// signals m_CasiusDataRetrievalCompleteEvent only if the other two are already set; the
        /// leg loop clears all three before issuing reads.
        /// </summary>
        private static bool m_bCasiusAcousticDataRetrievalComplete = false;
        private static bool m_bCasiusPositionDataRetrievalComplete = false;
        private static bool m_bGridPositionDataRetrievalComplete = false;

        /// <summary>
        /// Filled by the acoustic and position callbacks for the current leg, cleared before each
        /// leg's reads, then corrected in place and handed to the data set.
        /// </summary>
        private List<ILoggerDataItem> m_AcousticRecords = new List<ILoggerDataItem>();
        private List<ILoggerDataItem> m_PositionRecords = new List<ILoggerDataItem>();

        /// <summary>
        /// Manual-reset, so it stays signalled until Reset; without the per-leg Reset the next
        /// leg's wait would return at once.
        /// </summary>
        private ManualResetEvent m_CasiusDataRetrievalCompleteEvent = new ManualResetEvent(false);

        /// <summary>
        /// Counts the legs whose reads have been issued, shared like the completion flags. A leg's
        /// callbacks are passed on only while it is still the latest leg, so reads that finish
        /// after their leg timed out neither set the next leg's flags nor add to its records.
        /// </summary>
        private static int m_nLegRead = 0;

        /// <summary>
        /// Beacon UID that the grid-position callback matches against, set per leg before the
        /// reads.
        /// </summary>
        private Ixmebex.UID.ReferenceFrameUID m_TransponderRFUID;
        /// <summary>
        /// Top-most frame above the transceiver, used as the vessel frame for the vessel name and
        /// the transceiver transformation.
        /// </summary>
        private Ixmebex.UID.ReferenceFrameUID m_TcvrParentRefFrameUID;

        /// <summary>
        /// Beacon grid coordinates with depth positive down: averaged by the grid-position callback
        /// (NaN when no matching Final position arrives), then replaced by the world-frame offset
        /// when the beacon hangs directly from the world frame.
        /// </summary>
        private double m_dfBeaconEasting;
        private double m_dfBeaconNorthing;
        private double m_dfBeaconDepth;

        // Data checks for availability, before start of export
        private ManualResetEvent m_CheckAllCasiusLegDevicesEvent = new ManualResetEvent(false);
        /// <summary>
        /// Result of the device check, written by ProcessAllDevicesCheckData;
        /// VerifyDevicesInEachLeg clears it first, so a timeout with no callback returns false.
        /// </summary>
        private static bool m_bCheckAllCasiusLegDevices = false;

        #endregion

        #region :: Public Methods ::
        public CasiusExport()
        {
        }

        /// <summary>
        /// Must be called before GenerateCasiusXMLFile or VerifyDevicesInEachLeg; a later call
        /// replaces every stored reference.
        /// </summary>
        public void Initialize(ILogger iLogger, ITracker iTracker, IDeviceProvider iDP, IEventManager iEM ,
            ITimeProvider itp)
        {
            m_Logger = iLogger;
            m_Tracker = iTracker;
            m_DeviceProvider = iDP;
            m_EventManager = iEM;
            m_TimeProvider = itp;
            if (iTracker != null)
            {
                m_ReferenceFrameMgr = iTracker.ReferenceFrameManagerInterface;
                m_EnvironmentalMgr  = iTracker.EnvironmentalManagerInterface;
                m_GeodesyManager    = iTracker.GeodesyManagerInterface;
            }
        }

        /// <summary>
        /// Probes the logger by reading its ComponentUID: a null logger or any exception from that
        /// read counts as unavailable, and the exception is logged. Both public operations return
        /// early when this is false.
        /// </summary>
        private bool LoggerAvailable()
        {
            bool isLoggerAvailable = false;
            if (m_Logger != null)
            {
                try
                {
                    IComponentUID test = m_Logger.ComponentUID;
                    isLoggerAvailable = true;
                }
                catch (System.Exception exp)
                {
                    WindowsEvent.Log(exp, "", 51673);
                    isLoggerAvailable = false;
                }
            }
            return isLoggerAvailable;
        }

        /// <summary>
        /// Writes one data set per used leg into sFileName. Each device block runs in its own try,
        /// so a failure there is logged, that block's values stay at the defaults declared just
        /// before it, and the export continues. The leg loop blocks the calling thread for up to
        /// five minutes per leg while it waits for the logger callbacks.
        /// </summary>
        public void GenerateCasiusXMLFile(string sFileName ,
            DeviceUID tcvrUID, DeviceUID beaconUID, DeviceUID gpsUID, DeviceUID headingUID, DeviceUID attitudeUID,
            List<IFromToDateTime> collectionTimes)
        {
            // Returns without creating or saving any file.
            if (LoggerAvailable() == false)
            {
                return;
            }

            m_CasiusXMLFile = new CasiusXMLFile();

            // These stay null when a lookup fails; later blocks read them and rely on their own
            // try to log the resulting exception.
            IReferenceFrame vesselRF = null;
            IReferenceFrame tcvrRF = null;
            IReferenceFrame beaconRF = null;
            IReferenceFrame headingRF = null;
            IReferenceFrame attitudeRF = null;
            IReferenceFrame gpsRF = null;

            //  BEACON
            int beaconIndex = 0;
            double turnAroundTime = 0.0;
            double dfRespLightFineEPF = 0.0;
            double dfRespLightMediumEPF = 0.0;
            try
            {
                // The top-most frame is only null-checked here; the beacon frame itself is what
                // gets used.
                ReferenceFrameUID rfBeacon = beaconUID;
                ReferenceFrameUID topMostRefFrameUID = m_ReferenceFrameMgr.GetTopMostReferenceFrameFromDevice(beaconUID);
                if (rfBeacon != null && topMostRefFrameUID != null)
                {
                    beaconRF = m_ReferenceFrameMgr.GetReferenceFrame(rfBeacon);
                }

                // Constant EPF values written with the beacon settings; beaconIndex 1 is also
                // stamped as Node2 on every acoustic record, so it must match the index given to
                // AddBeacon.
                dfRespLightFineEPF = 5.0;
                dfRespLightMediumEPF = 30.0;
                beaconIndex = 1;
                // turnAroundTime stays 0 when the device is not an IBeacon.
                IBeacon beacon = m_DeviceProvider.GetDevice(beaconUID) as IBeacon;
                if (beacon != null)
                {
                    turnAroundTime = beacon.TurnAroundTime;
                }
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting beacon data during generating a casius xml file.", 51051);
            }

            // TRANCEIVER
            double TransceiverDepth = 0.0;
            int tcvrIndex = 0;
            double dfArrayFineEPF = 0.0;
            double dfArrayMediumEPF = 0.0;

            // LEVER ARM
            double LeverArmX=0.0, LeverArmY=0.0, LeverArmZ=0.0;
            double PitchCorrection = 0.0, RollCorrection = 0.0, HeadingCorrection = 0.0;
            double dfTransceiverCalibration = 0.0;
            try
            {
                // The transceiver transformation is taken relative to its top-most parent frame,
                // and that parent's name later becomes the vessel name.
                ReferenceFrameUID rfTransceiver = tcvrUID;
                m_TcvrParentRefFrameUID = m_ReferenceFrameMgr.GetTopMostReferenceFrameFromDevice(tcvrUID);
                if (rfTransceiver != null && m_TcvrParentRefFrameUID != null)
                {
                    tcvrRF = m_ReferenceFrameMgr.GetReferenceFrame(rfTransceiver);
                    vesselRF = m_ReferenceFrameMgr.GetReferenceFrame(m_TcvrParentRefFrameUID);
                    // Lever arm from the common reference point with Z negated, so a frame Z of
                    // -3.2 is written as 3.2.
                    IPositionXYZ cbLeverArm = tcvrRF.GetDistanceFromCRP();
                    LeverArmX = cbLeverArm.X;
                    LeverArmY = cbLeverArm.Y;
                    LeverArmZ = - cbLeverArm.Z;

                    TransformationHomogeneous tcvrTransformation = null;
                    // The offset's Z lands in TransceiverDepth and X and Y are discarded; the
                    // mounting angles are negated into corrections, so a mounting roll of 1.5
                    // becomes a roll correction of -1.5.
                    m_ReferenceFrameMgr.GetTransformation(rfTransceiver, m_TcvrParentRefFrameUID, out tcvrTransformation);
                    if (tcvrTransformation != null)
                    {
                        double tcvrOffsetX = 0.0, tcvrOffsetY = 0.0;
                        double tcvrPitch = 0.0, tcvrRoll = 0.0, tcvrHeading = 0.0;
                        tcvrTransformation.GetXYZOffset(out tcvrOffsetX, out tcvrOffsetY, out TransceiverDepth);
                        tcvrTransformation.UnPitchRollHeading(out tcvrPitch, out tcvrRoll, out tcvrHeading);
                        RollCorrection = -tcvrRoll;
                        PitchCorrection = -tcvrPitch;
                        HeadingCorrection = -tcvrHeading;
                    }
                    // Negated even when no transformation was found, in which case the depth stays
                    // 0; an offset Z of -4.0 gives a depth of 4.0.
                    TransceiverDepth = -TransceiverDepth;
                }
                // Constant EPF values and transceiver index 11; the index is passed to
                // AddTranceiver and stamped as Node1 and Node3 on each acoustic record, so they
                // must agree.
                dfArrayFineEPF = 0.5;
                dfArrayMediumEPF = 1.0;
                tcvrIndex = 11;
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting transceiver data during generating a casius xml file.", 51052);
            }

            // HEADING\ATTITUDE
            double roll=0.0, pitch=0.0;
            double Heading = 0.0;
            try
            {
                // The inverted frame orientation serves as the device correction: heading comes
                // only from the heading device, and pitch and roll only from the attitude device,
                // and they are combined into AttitudeCorrections for each leg.
                headingRF = m_ReferenceFrameMgr.GetReferenceFrame((ReferenceFrameUID)headingUID);
                if (headingRF != null)
                {
                    IPitchRollHeading cbHeading = headingRF.GetOrientation();
                    if (cbHeading != null)
                    {
                        cbHeading = TransformationHomogeneous.InvertOrientation(cbHeading);
                        Heading = cbHeading.Heading;
                    }
                }

                attitudeRF = m_ReferenceFrameMgr.GetReferenceFrame((ReferenceFrameUID)attitudeUID);
                if (attitudeRF != null)
                {
                    IPitchRollHeading cbAttitude = attitudeRF.GetOrientation();
                    if (cbAttitude != null)
                    {
                        cbAttitude = TransformationHomogeneous.InvertOrientation(cbAttitude);
                        pitch = cbAttitude.Pitch;
                        roll = cbAttitude.Roll;
                    }
                }
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting Attitude\\Heading data during generating a casius xml file.");
            }

            // GPS
            double GPSX = 0.0;
            double GPSY=0.0;
            double GPSZ=0.0;
            double MaxHorzPosUncertainty = 0.0;
            double MinGPSNumSatellites = 0.0;
            try
            {
                // GPS antenna lever arm from the reference point; unlike the transceiver lever
                // arm, its Z keeps the frame's sign.
                ReferenceFrameUID rfGPS = (ReferenceFrameUID)gpsUID;
                if (rfGPS !=null)
                {
                    gpsRF = m_ReferenceFrameMgr.GetReferenceFrame(rfGPS);
                    IPositionXYZ cbGPSLeverArm = gpsRF.GetDistanceFromCRP();
                    GPSX = cbGPSLeverArm.X;
                    GPSY = cbGPSLeverArm.Y;
                    GPSZ = cbGPSLeverArm.Z;
                }
                // Constant limits written with the GPS settings.
                MaxHorzPosUncertainty = 0.0;
                MinGPSNumSatellites = 2.0;
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting GPS antenna data during generating a casius xml file.", 51053);
            }

            // SPEED OF SOUND
            double SoundVelocity = 0.0;
            // SoundVelocity and RangeSoundVelocity are only updated by a leg whose reads finish in
            // time; otherwise the previous leg's value, or 0 before any, is written.
            double RangeSoundVelocity = 0.0;
            double MinResponseTime = 0.0;
            try
            {
                MinResponseTime = 15.0;
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting sound speed data during generating a casius xml file.", 51054);
            }

            // RANGE STATISTICS

            double MinRangeConvergenceInRangeSigmas = 0.2;
            // Constant range-statistics and data-age limits, written unchanged for every leg.
            double MaxRangeConvergenceInRangeSigmas = 1.0;
            double MaxNumRangeOutliers = 2.0;

            // FIX ON TIME

            double MaxDataAge = 22.0;
            double MinRangesPerFix = 1.0;

            // MISC
            string Comment = "default comment";
            string vesselName = "unknown vessel name";
            string BeaconName = "unknown Beacon name";
            string TransceiverName = "unknown Tcvr name";
            int TransceiverID = 0;

            // GetName or GetCorrectionsFromDeviceUID on a null frame throws here, and the rest of
            // this block is skipped. Comment and vesselName then keep their defaults and
            // TransceiverID stays 0. A typical Comment reads "Tcvr=T1; Beacon=B1; GPS=G1;
            // Heading=H1 [Corrections(P:0,R:0,H:1.2)]; Attitude=A1 [...]".
            try
            {
                string headingCorrections = GetCorrectionsFromDeviceUID(headingRF);
                string attitudeCorrections = GetCorrectionsFromDeviceUID(attitudeRF);
                Comment = string.Format("Tcvr={0}; Beacon={1}; GPS={2}; Heading={3} {4}; Attitude={5} {6}",
                tcvrRF.GetName(), beaconRF.GetName(), gpsRF.GetName(), headingRF.GetName(), headingCorrections,
                attitudeRF.GetName(), attitudeCorrections);
                vesselName = vesselRF.GetName();

                ITransceiver tcvr = m_DeviceProvider.GetDevice(tcvrUID) as ITransceiver;
                if (tcvr != null)
                {
                    // A non-numeric TransceiverID setting leaves TransceiverID at 0.
                    Int32.TryParse(tcvr.GetCurrentSettings().TransceiverID, out TransceiverID);
                }
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting miscellaneous data during generating a casius xml file.", 51055);
            }

            // Kept apart from the block above so the beacon and transceiver names are still set
            // when some other frame is missing.
            try
            {
                if (beaconRF != null)
                {
                    BeaconName = beaconRF.GetName();
                }
                if (tcvrRF != null)
                {
                    TransceiverName = tcvrRF.GetName();
                }
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when setting beacon and transceiver name during generating a casius xml file.", 51056);
            }

            // Registered once before the legs, with the same indices that tag every acoustic
            // record.
            m_CasiusXMLFile.AddBeacon(beaconIndex, BeaconName);
            m_CasiusXMLFile.AddTranceiver(tcvrIndex, TransceiverName);

            int collectionIndex = 0;
            // Legs whose Use flag is false are skipped and not counted, so data set names run
            // "Casius Data 1", "Casius Data 2" and so on over used legs only.
            foreach (IFromToDateTime item in collectionTimes)
            {
                if (item.Use == false)
                    continue;
                Observations.eDataRetrievalMethod retrievalMethod = eDataRetrievalMethod.Buffered;
                int configNumber = 200;
                CommonTime dataStartTime = item.From;
                CommonTime dataEndTime = item.To;
                collectionIndex++;
                m_DSData = new CasiusDataSetInfo("Raw", vesselName, "units:Metres", "Casius Data " + collectionIndex.ToString(), dataStartTime, dataEndTime, "");


                int nLegRead = ++m_nLegRead;
                // Passes a callback on only while this leg is still the latest one.
                BaseSuperDelegate ForThisLeg(BaseSuperDelegate callback) => (sender, eaList) => { if (nLegRead == m_nLegRead) callback(sender, eaList); };

                // empty the transponder position data lists
                m_AcousticRecords.Clear();
                m_PositionRecords.Clear();

                // Lists, flags and the event are all cleared before the three reads are issued,
                // because the callbacks append to the lists and set the flags once the reads run.
                m_bCasiusAcousticDataRetrievalComplete = false;
                m_bCasiusPositionDataRetrievalComplete = false;
                m_bGridPositionDataRetrievalComplete = false;

                m_CasiusDataRetrievalCompleteEvent.Reset();               

                // The grid-position callback keeps only positions whose source matches this UID.
                m_TransponderRFUID = beaconUID;
                // data structures containing acoustic data type and the sub objects involved in that data
                // these include all the subsystem elements dependent on the observation data


                List<DataItemType> casiusAcousticavailDataTypes = new List<DataItemType>();
                // The acoustic read asks for DISTANCE records tied to all four devices; the
                // heading and attitude UIDs are rewrapped from their raw values as
                // HeadingDeviceUID and PitchRollDeviceUID, whatever their original type.
                casiusAcousticavailDataTypes.Add(DataItemType.CasiusAcousticData);

                List<PhysicalObjectUID> casiusAcousticsysElementsUIDs = new List<PhysicalObjectUID>();
                casiusAcousticsysElementsUIDs.Add(tcvrUID);
                casiusAcousticsysElementsUIDs.Add(beaconUID);
                casiusAcousticsysElementsUIDs.Add(new HeadingDeviceUID(headingUID.Value));
                casiusAcousticsysElementsUIDs.Add(new PitchRollDeviceUID(attitudeUID.Value));

                m_Logger.Read(casiusAcousticavailDataTypes, casiusAcousticsysElementsUIDs,
                    null, null,
                    new ReadDataLimits(item.From, item.To), retrievalMethod, configNumber,
                        ForThisLeg(ProcessCasiusAcousticRxData));

                // Satellite positions from the GPS device, projected into grid coordinates after
                // the wait.
                m_Logger.Read(DataItemType.CasiusPositionData, (PhysicalObjectUID)gpsUID,
                    null, null,
                    new ReadDataLimits(item.From, item.To), retrievalMethod, configNumber,
                        ForThisLeg(ProcessCasiusPositionRxData));

                // Only grid positions with the Final filter are requested, and the callback checks
                // the filter again.
                m_Logger.Read(DataItemType.GridPositionObs, (PhysicalObjectUID)beaconUID,
                    null, null,
                    new ReadDataLimits(item.From, item.To, eDataTypeRetrieval.Estimates, (long)Observations.eFilterPosition.Final), retrievalMethod, configNumber,
                        ForThisLeg(ProcessGridPositionData));

                // Waits up to 300000 ms (five minutes) for all three completion flags; only the
                // callback that completes last sets the event.
                if (m_CasiusDataRetrievalCompleteEvent.WaitOne(300000, false) == true)
                {
                    WorldReferenceFrameUID worldUID = WorldReferenceFrameUID.WorldUID;
                    // if beacon is directly under the world then this is the reference frame
                    if (m_ReferenceFrameMgr.GetTopLevelParent(m_TransponderRFUID) == worldUID)
                    {
                        TransformationHomogeneous transformation=null;
                        if (m_ReferenceFrameMgr.GetTransformation(m_TransponderRFUID, worldUID, out transformation))
                        {
                            double depth = 0.0;
                            transformation.GetXYZOffset(out m_dfBeaconEasting, out m_dfBeaconNorthing, out depth);
                            m_dfBeaconDepth = -depth;
                        }                        
                    }

                    // Ship corrections come from the transceiver mounting, and AttitudeCorrections
                    // from the inverted orientations of the heading and attitude devices.
                    PitchRollHeading ShipPitchRollHdgCorrections = new PitchRollHeading(PitchCorrection, RollCorrection, HeadingCorrection);
                    PitchRollHeading AttitudeCorrections = new PitchRollHeading(pitch, roll, Heading);

                    // start computations here
                    ComputeCasiusAcousticLM(ref m_AcousticRecords, ShipPitchRollHdgCorrections, AttitudeCorrections, TransceiverDepth, m_dfBeaconDepth, tcvrIndex, beaconIndex, out RangeSoundVelocity);
                    // The range-averaged sound speed doubles as the file's sound velocity.
                    SoundVelocity = RangeSoundVelocity;

                    // grid positions part
                    double scale;
                    // Convergence stays NaN when no position records arrived or none yielded a
                    // value, and SetConvergence is then skipped.
                    ComputeCasiusGridPosition(ref m_PositionRecords, out scale);

                    if (!double.IsNaN(scale))
                    {
                        m_CasiusXMLFile.SetConvergence(scale);
                    }

                    m_CasiusXMLFile.AddDataSet(m_DSData, m_AcousticRecords, m_PositionRecords);

                }// read completed within allowed time
                else if(this.m_EventManager != null)
                {
                    // On timeout nothing from this leg is added; an event is raised instead, with
                    // a source UID built from the hash code of the type name.
                    PhysicalObjectUID objUID = new PhysicalObjectUID(base.GetType().ToString().GetHashCode());
                    DataObjectUID dataObjUID = null;
                    if (m_Logger != null)
                    {
                        // The coded event carries the leg start and end as strings.
                        dataObjUID = m_Logger.ComponentUID;
                        List<String> strList = new List<string>();
                        strList.Add(item.From.ToString());
                        strList.Add(item.To.ToString());
                        this.m_EventManager.RaiseEvent(objUID, null, null, dataObjUID, 50034, strList);
                    }
                    else
                    {
                        string message = string.Format("Casius Export timed-out whilst retrieving data leg ({0} to {1}).", item.From.ToString(), item.To.ToString());
                        this.m_EventManager.RaiseEvent(new Ixmebex.EventModel.Event(objUID, null, null, Ixmebex.EventModel.eEventType.warning, message, false));
                    }
                }
                

                // Beacon settings are written when at least one of the three coordinates is not
                // NaN.
                if (double.IsNaN(m_dfBeaconEasting) == false || double.IsNaN(m_dfBeaconNorthing) == false || double.IsNaN(m_dfBeaconDepth) == false)
                {
                    m_CasiusXMLFile.SetBeaconSettings(beaconIndex, turnAroundTime, m_dfBeaconEasting, m_dfBeaconNorthing, m_dfBeaconDepth, dfRespLightFineEPF, dfRespLightMediumEPF);
                }
                // These setters run for every used leg, including legs that timed out, with the
                // values gathered before the loop plus the current sound velocity and beacon
                // position.
                m_CasiusXMLFile.SetTransceiverSettings(tcvrIndex, LeverArmX, LeverArmY, LeverArmZ, TransceiverDepth, dfArrayFineEPF, dfArrayMediumEPF);
                m_CasiusXMLFile.SetCorrectionSettings(PitchCorrection, RollCorrection, HeadingCorrection, dfTransceiverCalibration);
                m_CasiusXMLFile.SetGpsSettings(GPSX, GPSY, GPSZ, MaxHorzPosUncertainty, MinGPSNumSatellites);
                m_CasiusXMLFile.SetSoundVelocitySettings(SoundVelocity, RangeSoundVelocity, MinResponseTime);
                m_CasiusXMLFile.SetRangeSettings(MinRangeConvergenceInRangeSigmas, MaxRangeConvergenceInRangeSigmas, MaxNumRangeOutliers);
                m_CasiusXMLFile.SetLimitsSettings(MaxDataAge, MinRangesPerFix);
                m_CasiusXMLFile.SetMiscSettings(Comment, vesselName, TransceiverID);

            }// foreach leg


            // create the xml file on the disk
            m_CasiusXMLFile.CreateCasiusXMLFile();
            // Runs even when no leg was used or every leg timed out.
            m_CasiusXMLFile.Save(sFileName);
        }

        #region Private Methods
        /// <summary>
        /// Callback for the acoustic read: appends each batch to m_AcousticRecords, and on the
        /// completion batch sets its flag and signals the event only if the position and grid reads
        /// have already finished. Exceptions are logged per event argument, so later arguments are
        /// still processed.
        /// </summary>
        public void ProcessCasiusAcousticRxData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedLoggerDataEventArgs loggerData = ea as ReceivedLoggerDataEventArgs;
                    if (loggerData.Data != null)
                    {
                        // add the received data.
                        foreach (ILoggerDataItem idat in loggerData.Data)
                            m_AcousticRecords.Add(idat);
                    }
                    if (loggerData.RetrievalComplete == true)
                    {
                        m_bCasiusAcousticDataRetrievalComplete = true;
                        // The data retrieval has completed so set the event
                        if (m_bCasiusPositionDataRetrievalComplete == true && m_bGridPositionDataRetrievalComplete==true)
                        {
                            m_CasiusDataRetrievalCompleteEvent.Set();
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when processing casius acoustic received data.", 51057);
                }
            }
        }

        /// <summary>
        /// Same pattern as the acoustic callback, for the satellite position records.
        /// </summary>
        public void ProcessCasiusPositionRxData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedLoggerDataEventArgs loggerData = ea as ReceivedLoggerDataEventArgs;
                    if (loggerData.Data != null)
                    {
                        // add the received data.
                        foreach (ILoggerDataItem idat in loggerData.Data)
                            m_PositionRecords.Add(idat);
                    }
                    if (loggerData.RetrievalComplete == true)
                    {
                        m_bCasiusPositionDataRetrievalComplete = true;
                        // The data retrieval has completed so set the event
                        if (m_bCasiusAcousticDataRetrievalComplete == true && m_bGridPositionDataRetrievalComplete == true)
                        {
                            m_CasiusDataRetrievalCompleteEvent.Set();
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when processing casius position received data.", 51058);
                }
            }
        }



        /// <summary>
        /// Averages X, Y and negated Z over the beacon's Final grid positions in each event
        /// argument; for example, Z values of -99 and -101 give a depth of 100. Every argument
        /// first sets the beacon coordinates to NaN, so the values left after the read are those
        /// from the last argument processed.
        /// </summary>
        public void ProcessGridPositionData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedLoggerDataEventArgs loggerData = (ReceivedLoggerDataEventArgs)ea;
                    double dfAvgNorthing = 0.0;
                    double dfAvgEasting = 0.0;
                    double dfAvgDepth = 0.0;
                    m_dfBeaconEasting = double.NaN;
                    m_dfBeaconNorthing = double.NaN;
                    m_dfBeaconDepth = double.NaN;
                    int nCount = 0;

                    if (loggerData.Data != null)
                    {
                        // add the received data.
                        try
                        {
                            foreach (ILoggerDataItem idat in loggerData.Data)
                            {
                                IGridPositionObs pos = idat.DataItem as IGridPositionObs;
                                if (pos == null)
                                    continue;
                                // Both the source and the filter must match; other sources in the
                                // same read are ignored.
                                if (pos.SourceUID.Value == m_TransponderRFUID.Value && pos.FilterUID.Value == (long)eFilterPosition.Final)
                                {
                                    dfAvgEasting = dfAvgEasting + pos.X;
                                    dfAvgNorthing = dfAvgNorthing + pos.Y;
                                    dfAvgDepth = dfAvgDepth + ((-1.0) * pos.Z);
                                    ++nCount;
                                }
                            }
                            // With no matching position the coordinates stay NaN.
                            if (nCount > 0)
                            {
                                m_dfBeaconEasting = dfAvgEasting / (double)nCount;
                                m_dfBeaconNorthing = dfAvgNorthing / (double)nCount;
                                m_dfBeaconDepth = dfAvgDepth / (double)nCount;
                            }
                        }
                        catch (System.Exception exp)
                        {
                            WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when processing grid position data.", 51059);
                            m_dfBeaconEasting = double.NaN;
                            m_dfBeaconNorthing = double.NaN;
                            m_dfBeaconDepth = double.NaN;
                        }
                    }
                    if (loggerData.RetrievalComplete == true)
                    {
                        m_bGridPositionDataRetrievalComplete = true;
                        // The data retrieval has completed so set the event
                        if (m_bCasiusAcousticDataRetrievalComplete == true && m_bCasiusPositionDataRetrievalComplete == true)
                        {
                            m_CasiusDataRetrievalCompleteEvent.Set();
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    WindowsEvent.Log(exp);
                }
            }
        }

        /// <summary>
        /// Works in place on the records that later go into the data set: converts Jx and Jy to L
        /// and M through ComputeLM, rescales QBSum, tags the node indices and removes the attitude
        /// corrections from each record's orientation. Both speeds default to 1485 without an
        /// environmental manager; otherwise soundspeed is taken at the transceiver depth and
        /// rangesoundspeed is averaged between transceiver and beacon depth.
        /// </summary>
        private void ComputeCasiusAcousticLM(ref List<ILoggerDataItem> dataset, PitchRollHeading ShipPitchRollHdgCorrections,
            PitchRollHeading AttitudeCorrections, double TcvrDepth, double BeaconDepth, int TcvrIndex, int BeaconIndex, out double rangesoundspeed)
        {            
            double soundspeed = 1485.0;
             rangesoundspeed=1485.0;
            if (m_EnvironmentalMgr != null)
            {
                soundspeed = m_EnvironmentalMgr.GetSV(TcvrDepth);
                rangesoundspeed = m_EnvironmentalMgr.GetAverageSVForRange(TcvrDepth, BeaconDepth);
            }

            foreach (ILoggerDataItem idat in dataset)
            {
                ICasiusAcousticData obs = idat.DataItem as ICasiusAcousticData;

                PositionXYZ LM = new PositionXYZ();
                // Only L and M are kept; the N component is discarded.
                ComputeLM(ref LM, obs.Jx, obs.Jy, soundspeed, rangesoundspeed);
                obs.L= LM.X;
                obs.M = LM.Y;

                double Pressure = 0.111;
                // QBSum is multiplied by 5·(0.111·sin(0.2π)·Frequency)², about 0.0213·Frequency²;
                // for example, Frequency 10 multiplies QBSum by about 2.13.
                obs.QBSum = obs.QBSum * (5 * Math.Pow(Pressure * Math.Sin(0.2 * Math.PI) * obs.Frequency, 2));

                // Node1 and Node3 are the transceiver and Node2 the beacon, using the indices
                // registered with the file.
                obs.Node1 = TcvrIndex;
                obs.Node2 = BeaconIndex;
                obs.Node3 = TcvrIndex;

                // The record's orientation becomes a rotation matrix, which is multiplied by one
                // built from the negated attitude corrections and decomposed back into angles that
                // overwrite the record's pitch, roll and heading.
                TransformationHomogeneous CasiusAcousticsOrientation = TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(obs.PitchDegrees, obs.RollDegrees, obs.HeadingDegrees);
                TransformationHomogeneous ReverseCorrections = new TransformationHomogeneous(-AttitudeCorrections.Pitch, -AttitudeCorrections.Roll, -AttitudeCorrections.Heading,0,0,0);
                double Pitch = 0.0, Roll = 0.0, Heading = 0.0;

                TransformationHomogeneous Acousticsinfcorrected = TransformationHomogeneous.Product(
                    CasiusAcousticsOrientation,
                    ReverseCorrections);
                Acousticsinfcorrected.UnPitchRollHeadingForDynamicAnglesCbn(out Pitch, out Roll, out Heading);
                obs.PitchDegrees = Pitch;
                obs.RollDegrees = Roll;
                obs.HeadingDegrees = Heading;
            }
        }


        /// <summary>
        /// Projects each satellite position to grid and writes Easting and Northing back into the
        /// record. The UTM zone is taken from the first record and reused for all later ones, so
        /// every position shares one zone; convergence comes from the first record that yields a
        /// non-NaN value.
        /// </summary>
        private void ComputeCasiusGridPosition(ref List<ILoggerDataItem> dataset, out double convergence)
        {
            string sUTMZone = "";
            convergence = double.NaN;
            foreach (ILoggerDataItem idat in dataset)
            {
                ICasiusPositionData cpd = idat.DataItem as ICasiusPositionData;

                ILatLongObs llObs = new LatLongObs(new LatLongObsUID(cpd.ObsUID.Value),
                    cpd.SourceUID, cpd.ParentUID, cpd.AssocUID, cpd.TimeStamp,
                     cpd.Latitude, true, cpd.Longitude, true, cpd.Altitude, true);

                if (sUTMZone == "")
                {
                    sUTMZone = m_GeodesyManager.GetUTMZone(llObs);
                }

                IGridPositionObs obs = m_GeodesyManager.ConvertToTrackerGeodesy(llObs, sUTMZone);

                if (double.IsNaN(convergence))
                {
                    convergence = m_GeodesyManager.CalculateConvergence(llObs, sUTMZone);
                }

                // A failed conversion leaves the record's Easting and Northing unchanged.
                if (obs != null)
                {
                    cpd.Easting = obs.X;
                    cpd.Northing = obs.Y;
                }
            }
        }

        /// <summary>
        /// Turns Jx and Jy into direction cosines L, M and N. First it forms (Jx, Jy, Z) with Z² =
        /// 1/sv² − Jx² − Jy²; if that is not positive, (Jx, Jy) is rescaled to length 1/sv and Z is
        /// set to 0. L and M are then the X and Y parts times the range sound speed, and N = ±√(1 −
        /// L² − M²) takes the sign of Z, or is 0. Returns false only after a logged exception.
        /// </summary>
        private static bool ComputeLM(ref PositionXYZ oLMN, double Jx, double Jy, double dfSoundVelocity, double dfRANGEDSoundVelocity)
        {
            bool bRtn = false;
            try
            {
                double oL, oM, oN, Sc, magnitude;
                
                double dfSV = dfSoundVelocity;
                double dfRangeSV = dfRANGEDSoundVelocity ;

                PositionXYZ vecLMN = new PositionXYZ(Jx, Jy, 0.0);
                magnitude = Math.Pow(vecLMN.X, 2) + Math.Pow(vecLMN.Y, 2);
                // Example with sv 1500 and range speed 1490: Jx = Jy = 0.0002 gives magnitude 8e-8
                // against 1/sv² ≈ 4.44e-7, so Z ≈ −6.04e-4, L = M = 0.298 and N ≈ −0.907.
                vecLMN.Z = 1 / Math.Pow(dfSV, 2) - magnitude;
                // JX and JY are measured in such a way that they may be greater than 1, particularly if
                // the ROV is close to the transducer , and this can lead to imaginary numbers.
                if (vecLMN.Z > 0)
                {
                    vecLMN.Z = (-1.0) * Math.Sqrt(vecLMN.Z);
                }
                else
                {
                    // Reached only when Jx² + Jy² ≥ 1/sv² > 0, so div is never zero for a finite
                    // non-zero sound speed. With sv 1500, Jx 0.0006 and Jy 0.0008 give magnitude
                    // 1e-6, div 0.001, X 0.0004 and Y ≈ 0.000533, and with range speed 1500 that
                    // yields L 0.6, M 0.8 and N 0.
                    double div = Math.Sqrt(magnitude); // no need to abs(magnitude) since we are taking the sqr
                    vecLMN.X = vecLMN.X / (dfSV * div);
                    vecLMN.Y = vecLMN.Y / (dfSV * div);
                    vecLMN.Z = 0;
                }
                PositionXYZ Lunderwater_M_N = vecLMN;

                double div1 = dfRangeSV;
                oL = Lunderwater_M_N.X * div1;
                oM = Lunderwater_M_N.Y * div1;
                Sc = 1 - (Math.Pow(oL, 2) + Math.Pow(oM, 2));
                // Sc ≤ 0 gives N = 0; otherwise N takes the sign of Z, with a Z of 0 counted as
                // positive.
                if (Sc > 0)
                {
                    oN = System.Math.Sqrt(Sc) * (Lunderwater_M_N.Z < 0 ? -1 : 1);
                }
                else
                    oN = 0;

                oLMN.X = oL;
                oLMN.Y = oM;
                oLMN.Z = oN;
                bRtn = true;
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when computing LM.", 51060);
            }
            return bRtn;
        }
        #endregion

        // data availability checks - prior to data export
        #region :: Public Methods ::

        public bool VerifyDevicesInEachLeg(DeviceUID TcvrUID, DeviceUID BeaconUID, DeviceUID GpsUID,  DeviceUID HeadingUID, DeviceUID AttitudeUID, 
            List<IFromToDateTime> CasiusLegs, out string sErrorMsg)
        {
            // Returns true only when the repository reports that every used leg logged all five
            // devices. It returns false for an unavailable logger, too many legs, a timeout with
            // no result, or any row reporting false; sErrorMsg is set only in the too-many-legs
            // case.
            m_bCheckAllCasiusLegDevices = false;
            sErrorMsg = string.Empty;

            if (LoggerAvailable() == false)
            {
                return m_bCheckAllCasiusLegDevices;
            }

            string sDeviceTypes = string.Empty;
            string sDeviceUids = string.Empty;
            string sDateTimes = string.Empty;

            string sHeadingType=string.Empty;
            string sAttitudeType=string.Empty;
            // The heading and attitude type names come from the UID's runtime type, and an
            // unmatched type leaves the name empty. The stored-procedure path then omits it from
            // the type list, and the XPath path queries with an empty type.
            if (HeadingUID is Ixmebex.UID.HeadingDeviceUID)
            {
                sHeadingType = "Ixmebex.UID.HeadingDeviceUID";
            }
            else if (HeadingUID is Ixmebex.UID.INSDeviceUID)
            {
                sHeadingType = "Ixmebex.UID.INSDeviceUID";
            }
            else if (HeadingUID is Ixmebex.UID.ScoutAHRSDeviceUID)
            {
                sHeadingType = "Ixmebex.UID.ScoutAHRSDeviceUID";
            }

            if (AttitudeUID is Ixmebex.UID.ScoutAHRSDeviceUID)
            {
                sAttitudeType = "Ixmebex.UID.ScoutAHRSDeviceUID";
            }
            else if (AttitudeUID is Ixmebex.UID.PitchRollDeviceUID)
            {
                sAttitudeType = "Ixmebex.UID.PitchRollDeviceUID";
            }
            else if (AttitudeUID is Ixmebex.UID.INSDeviceUID)
            {
                sAttitudeType = "Ixmebex.UID.INSDeviceUID";
            }


            // The query limits span the earliest used start to the latest used end; with no used
            // legs they stay MaxValue and MinValue and sDateTimes stays empty.
            CommonTime minFromTime = CommonTime.MaxValue;
            CommonTime maxToTime = CommonTime.MinValue;

            foreach (IFromToDateTime item in CasiusLegs)
            {
                if (item.Use == false)
                    continue;

                // Get Min and Max times
                if (item.From < minFromTime)
                {
                    minFromTime = item.From;
                }
                if (item.To > maxToTime)
                {
                    maxToTime = item.To;
                }

                // Each used leg adds two 17-character stamps and two semicolons, 36 characters in
                // all.
                sDateTimes = string.Format("{0}{1};{2};", sDateTimes, item.From.ToString("yyyyMMdd HH:mm:ss"), item.To.ToString("yyyyMMdd HH:mm:ss"));
            }

            // At 36 characters per leg, 222 legs make 7992 characters and 223 make 8028, matching
            // the count in the message.
            if (sDateTimes.Length > 8000)
            {
                sErrorMsg = "Too many CASIUS legs selected for export which the system can check."+Environment.NewLine+
                    "Please reduce the selection below 222, and then retry the export.";
                return false;
            }

            // Reset before the query so that a signal left from an earlier check does not end the
            // wait early.
            m_CheckAllCasiusLegDevicesEvent.Reset();

            // The stored-procedure path needs both repository options; otherwise the job file is
            // queried with one XPath per device.
            if (m_Logger.LoggerAdminInterface.DataRepositorySupports(RepositoryOptions.fSql)
                && m_Logger.LoggerAdminInterface.DataRepositorySupports(RepositoryOptions.fStoredProcedures))
            {
                if (!string.IsNullOrEmpty(sHeadingType))
                {
                    sHeadingType += ";";
                }
                if (!string.IsNullOrEmpty(sAttitudeType))
                {
                    sAttitudeType += ";";
                }
                // Both lists end in a semicolon, with the UIDs as base64 values in transceiver,
                // GPS, beacon, heading, attitude order.
                sDeviceTypes = string.Format("Ixmebex.UID.TransceiverDeviceUID;Ixmebex.UID.PositionDeviceUID;Ixmebex.UID.BeaconDeviceUID;{0}{1}",
                                                sHeadingType, sAttitudeType);
                sDeviceUids = string.Format("{0};{1};{2};{3};{4};",
                                            TcvrUID.ValueAsBase64String(),
                                            GpsUID.ValueAsBase64String(),
                                            BeaconUID.ValueAsBase64String(),
                                            HeadingUID.ValueAsBase64String(),
                                            AttitudeUID.ValueAsBase64String());

                // The callback reads the first field of each returned row as the bool result.
                IGenericStoredProcedureData spData = new GenericStoredProcedureData("CheckAllCasiusLegsDevices");
                spData.AddParameter("@LegsFromToPairs", sDateTimes, SqlDbType.VarChar, ParameterDirection.Input);
                spData.AddParameter("@DeviceTypes", sDeviceTypes, SqlDbType.VarChar, ParameterDirection.Input);
                spData.AddParameter("@DeviceUIDs", sDeviceUids, SqlDbType.VarChar, ParameterDirection.Input);
                spData.AddParameter("@Delimiter", ";", SqlDbType.Char, ParameterDirection.Input);
                spData.AddParameter("@AllLegsDevicesFound", false, SqlDbType.Bit, ParameterDirection.Output);
                m_Logger.ReadGenericData(new ReadDataLimits(minFromTime, maxToTime), spData, ProcessAllDevicesCheckData);
            }
            else
            {
                IGenericXPathQueriedXMLData xPathData = new GenericXPathQueriedXMLData(m_Logger.LoggerAdminInterface.RepositoryType);
                xPathData.AddXmlDataQuery("Job", "JobFile", CasiusLegs);
                // Each XPath matches a device reference frame whose UID element has the given type
                // and base64 value.
                string sXPath = @".//Ixmebex.NReferenceFrame.DeviceReferenceFrame[UID/@Type = ""{0}"" and UID/@Value=""{1}""]";
                xPathData.AddXPathQuery(string.Format(sXPath, "Ixmebex.UID.TransceiverDeviceUID", TcvrUID.ValueAsBase64String()));
                xPathData.AddXPathQuery(string.Format(sXPath, "Ixmebex.UID.PositionDeviceUID", GpsUID.ValueAsBase64String()));
                xPathData.AddXPathQuery(string.Format(sXPath, "Ixmebex.UID.BeaconDeviceUID", BeaconUID.ValueAsBase64String()));
                xPathData.AddXPathQuery(string.Format(sXPath, sHeadingType, HeadingUID.ValueAsBase64String()));
                xPathData.AddXPathQuery(string.Format(sXPath, sAttitudeType, AttitudeUID.ValueAsBase64String()));
                m_Logger.ReadGenericData(new ReadDataLimits(minFromTime, maxToTime), xPathData, ProcessAllDevicesCheckData);
            }

            // On timeout the method returns whatever the flag holds, which is false unless a
            // callback has already written it.
            m_CheckAllCasiusLegDevicesEvent.WaitOne(300000, false);
            return m_bCheckAllCasiusLegDevices;
        }
        /// <summary>
        /// ANDs the first field of every row in an event argument, with the first row initialising
        /// the result, and signals the check event on the completion argument. Because bFirstTime
        /// restarts with each argument, a later argument's rows replace an earlier argument's
        /// result. A first field that is not a bool ends that argument's rows silently, leaving the
        /// flag at its last value.
        /// </summary>
        public void ProcessAllDevicesCheckData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedGenericDataEventArgs genericArgs = (ReceivedGenericDataEventArgs)ea;
                    if ((genericArgs.Data != null) && (genericArgs.Data.Count >= 1))
                    {
                        // add the received data
                        try
                        {
                            bool bFirstTime = true;
                            foreach (List<object> fields in genericArgs.Data)
                            {
                              if (bFirstTime == true)
                              {
                                  m_bCheckAllCasiusLegDevices = (bool)fields[0];
                                  bFirstTime = false;
                              }
                              else
                              {
                                  m_bCheckAllCasiusLegDevices = m_bCheckAllCasiusLegDevices && (bool)fields[0];
                              }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    if (genericArgs.RetrievalComplete == true)
                    {
                        m_CheckAllCasiusLegDevicesEvent.Set();
                    }
                }
                catch (System.Exception exp)
                {
                    WindowsEvent.Log(exp);
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Null when the UID is null or no device is found; otherwise the device's
        /// GetPropertiesCopy result.
        /// </summary>
        private DeviceProperties GetDevicePropertiesFromDeviceUID(DeviceUID devUID)
        {
            DeviceProperties devProp = null;
            if (devUID != null)
            {
                IDevice dev = m_DeviceProvider.GetDevice(devUID);
                if (dev != null)
                {
                    devProp = dev.GetPropertiesCopy();
                }
            }
            return devProp;
        }
        /// <summary>
        /// Formats a device's orientation corrections as text for the file comment, such as
        /// "[Corrections(P:0.1,R:-0.3,H:2)]". Lodestar devices report their own ship-relative
        /// corrections, and any other device falls back to the inverted frame orientation. A null
        /// frame throws before the try and is handled by the caller's try; "Corrections(Unknown)"
        /// is returned when neither source gives values.
        /// </summary>
        private string GetCorrectionsFromDeviceUID(IReferenceFrame devRF)
        {
            string strCorrections = "Corrections(Unknown)";
            // The as-cast yields null for a frame UID that is not a DeviceUID; the properties are
            // then null and the Lodestar branch is skipped.
            DeviceProperties devProp = GetDevicePropertiesFromDeviceUID(devRF.GetUID() as DeviceUID);
            try
            {
                if (devProp is LodestarProperties)
                {
                    LodestarProperties lodestarProp = (LodestarProperties)devProp;
                    strCorrections = string.Format("[Corrections(P:{0},R:{1},H:{2})]",
                                        lodestarProp.LodestarToShipPitchCorrection, lodestarProp.LodestarToShipRollCorrection, lodestarProp.LodestarToShipHeadingCorrection);
                }
                else
                {
                    IPitchRollHeading corrections = devRF.GetOrientation();
                    if (corrections != null)
                    {
                        corrections = TransformationHomogeneous.InvertOrientation(corrections);
                        strCorrections = string.Format("[Corrections(P:{0},R:{1},H:{2})]",
                                            corrections.Pitch, corrections.Roll, corrections.Heading);
                    }
                }
            }
            catch (System.Exception exp)
            {
                WindowsEvent.Log(exp, "[LOG]:[CE] Unexpected exception thrown when getting device corrections during generating a casius xml file.", 51999);
            }
            return strCorrections;
        }
    }
}
