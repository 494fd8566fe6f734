/*
 * Handles the Job section of a remote "set" XML command. Each recognised attribute or child
 * section is applied to the running system, the values actually applied are echoed into a reply
 * document, and each failure becomes its own error element. ProcessCommand routes Job elements to
 * ProcessJobCommand, which handles job-level switches and then dispatches Objects, Environmental
 * and Casius children to their own handlers. Object properties are gathered per reference frame
 * and sent to the device property controller in one batch at the end. Casius actions share state
 * on this instance: a session UID, leg times, the legs read back from the logger and the legs
 * selected for export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.AccessControl;
using System.Globalization;

using Ixmebex.SystemManager;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Casius;
using Ixmebex.Helpers;
using Ixmebex.Tracking;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.NLogger;
using Ixmebex.Data.Calibration;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.NLogger.Helper;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;
using Ixmebex.EventModel;
using Ixmebex.Scheduler;
using Ixmebex.Environmental;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.INS.Interface;
using Ixmebex.SSProfile;
using Ixmebex.Security;

namespace Ixmebex.RemoteControl
{
    /// <summary>
    /// A single instance must live across commands, because Casius actions read values left by
    /// earlier ones: SAVE LEG uses times taken by START LEG and STOP LEG, SET LEGS indexes the list
    /// built by REQUEST LEGS, and EXPORT writes the legs chosen by SET LEGS. Fields are read and
    /// written without locking; the only cross-thread hand-off is the manual reset event released
    /// by the logger callbacks.
    /// </summary>
    public class SetCommandProcessor
    {      
        /// <summary>
        /// Message built during an export: ExportPhase2 clears it and passes it by ref to
        /// VerifyDevicesInEachLeg, and ExportPhase3 adds a default explanation and a continuation
        /// note when not every device was found in every leg.
        /// </summary>
        private string m_sErrorMsg = string.Empty;
        /// <summary>
        /// Full path of the .cas file chosen by the last ExportPhase1 run; it stays empty until an
        /// export has been attempted, and ExportFileLocation returns it unchanged.
        /// </summary>
        private string m_casiusExportFilePath = string.Empty;

        //Casius
        private ManualResetEvent m_CasiusDataRetrievalCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// Time span of logged data that bounds the event read in GetExistingLegsFromLogger. It is
        /// reset to the widest span before each request and narrowed by ProcessLoggerDateTimeRange
        /// when the logger replies, so a late or missing reply leaves the read covering all logged
        /// data.
        /// </summary>
        private IFromToDateTime m_LoggedDataDateTimeRange = new FromToDateTime(CommonTime.MinValue, CommonTime.MaxValue);
        /// <summary>
        /// Legs rebuilt by each REQUEST LEGS, in the time order of their start/stop pairs. SET LEGS
        /// picks from this list by 1-based position, so the numbers a client saw in a REQUEST LEGS
        /// reply only stay valid until the next REQUEST LEGS.
        /// </summary>
        private List<IFromToDateTime> m_legsFromLogger = new List<IFromToDateTime>();
        /// <summary>
        /// Format string passed to CommonTime.ToString for the leg times in the REQUEST LEGS reply;
        /// it carries day, month name and time of day but no year.
        /// </summary>
        private string m_DateTimeFormat = "dd MMM HH:mm:ss";
        /// <summary>
        /// Leg bounds captured from the approximate common time by START LEG and STOP LEG; SaveLeg
        /// logs them as a pair. Both start as Invalid and keep their last values, so a second SAVE
        /// LEG without new START LEG and STOP LEG logs the same leg again.
        /// </summary>
        private CommonTime m_StartDateTime = CommonTime.Invalid;
        private CommonTime m_EndDateTime = CommonTime.Invalid;

        /// <summary>
        /// Devices used by the export, resolved again from the device list at the start of every
        /// CasiusExport call; when one is missing, reading its UID in a later phase throws and that
        /// phase's catch makes the export return false.
        /// </summary>
        private IDevice m_TcvrDevice;
        private IDevice m_BeaconDevice;
        private IDevice m_GpsDevice;
        private IDevice m_HeadingDevice;
        private IDevice m_AttitudeDevice;
        /// <summary>
        /// Source UID stamped on every calibration event logged here; it comes from the hash code
        /// of the RemoteControl type name, so all instances use the same value.
        /// </summary>
        private DataObjectUID m_CASIUS_SourceUID = new DataObjectUID(typeof(RemoteControl).ToString().GetHashCode());

        /// <summary>
        /// Legs chosen by SET LEGS and passed to every export phase. Both REQUEST LEGS and SET LEGS
        /// clear it, so an EXPORT sent straight after REQUEST LEGS has no legs selected.
        /// </summary>
        private List<IFromToDateTime> m_selectedLegsForExport = new List<IFromToDateTime>();
        /// <summary>
        /// Display strings built from m_legsFromLogger by REQUEST LEGS and joined with ";" into the
        /// Legs attribute of its reply.
        /// </summary>
        private List<string> m_allLegsToReport = new List<string>();
        /// <summary>
        /// Exporter created new by each ExportPhase1 and initialised with the logger, tracker,
        /// device, event and time services before the later phases call it.
        /// </summary>
        private CasiusExport m_Export;
        /// <summary>
        /// Result of VerifyDevicesInEachLeg from the latest export; when it is false, ExportPhase3
        /// adds the warning text, but the export still goes ahead.
        /// </summary>
        private bool m_bAllDeviceAvailable = false;

        /// <summary>
        /// Services supplied by Subscribe; each stays null until then, and most handlers call them
        /// without a null check.
        /// </summary>
        private IDeviceProvider m_DeviceManagerCore = null;
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IJobFileManager m_JobFileManager = null;
        private ISchedulerConfig m_SchedulerConfig = null;
        private IEnvironmentalManager m_EnvironmentalManger = null;
        private ITimeProvider m_TimeProvider = null;
        private ILoggerCore m_ILoggerCore = null;
        private ITrackerCore m_iTrackerCore = null;
        private IEventManager m_iEventManager = null;

        /// <summary>
        /// Owning remote control object, used for the RCD switch, the async output flags, the
        /// Casius state and the user transaction log; it must be assigned before ProcessCommand
        /// runs.
        /// </summary>
        public RemoteControl RemoteControl { get; set; }

        /// <summary>
        /// Casius actions a client can name in the Action attribute. ProcessCasiusCommand compares
        /// against the Description text uppercased with spaces removed, so "start leg", "StartLeg"
        /// and "START LEG" all select StartRecordingLeg.
        /// </summary>
        private enum CasiusAction
        {
            [Description("START SESSION")]
            StartSession,
            [Description("START LEG")]
            StartRecordingLeg, 
            [Description("STOP LEG")]
            StopRecordingLeg, 
            [Description("SAVE LEG")]
            SaveLeg, 
            [Description("STOP SESSION")]
            StopSession, 
            [Description("REQUEST LEGS")]
            RequestLegs, 
            [Description("SET LEGS")]
            SetLegs, 
            [Description("EXPORT")]
            Export
        }
        /// <summary>
        /// Association UID created by each START SESSION; SaveLeg and StopCassiusSession reuse it,
        /// which groups a session's leg events and stop event with its start event in the log.
        /// </summary>
        private UID.AssociationUID m_CASIUS_CalibrationUID;
        /// <summary>
        /// Set by StartCassiusSession and cleared by StopCassiusSession; EXPORT checks it so that a
        /// running session has its stop event logged before the export.
        /// </summary>
        private bool m_bCasiusSessionActive = false;

        /// <summary>
        /// Required length of the RMS command payload: 4 hexadecimal characters;
        /// </summary>
        private const short m_nRequiredPayloadLength = 4;

        #region P/inv dll functions

        /// <summary>
        /// Native entry points in the DDS library, bound with ANSI string marshalling;
        /// CreateDDSClass returns an IntPtr handle, and the other two take such a handle as their
        /// pObject argument.
        /// </summary>
        [DllImport("DDS", EntryPoint = "CreateDDSClass", CharSet = CharSet.Ansi)]
        public static extern IntPtr CreateDDSClass();

        [DllImport("DDS", EntryPoint = "DisposeDDSClass", CharSet = CharSet.Ansi)]
        public static extern void DisposeDDSClass(IntPtr pObject);

        [DllImport("DDS", EntryPoint = "CallGetProduct", CharSet = CharSet.Ansi)]
        public static extern IntPtr CallGetProduct(IntPtr pObject, eProductMapType pt, Int32 nInstance, bool bCheckUpdate, bool bForceUpdate);
        #endregion P/inv dll functions

        /// <summary>
        /// Path of the last .cas export; ProcessCasiusCommand derives the reported .cas2 location
        /// from it.
        /// </summary>
        public string ExportFileLocation
        {
            get
            {
                return m_casiusExportFilePath;
            }
        }

        /// <summary>
        /// Starts a Casius session: marks it active, creates a new calibration UID and logs a
        /// StartSession calibration event stamped with the current instrument time. A logging
        /// failure is only written to the Windows event log, so the session is still marked active
        /// and the command reply carries no error.
        /// </summary>
        private void StartCassiusSession()
        {
            m_bCasiusSessionActive = true;

            // A fresh UID for each session; sending START SESSION twice replaces it, so later legs
            // belong to the newer session.
            m_CASIUS_CalibrationUID = new AssociationUID(UIDType.Unspecified);

            List<ILoggerDataItem> dataToAudit = new List<ILoggerDataItem>();
            // The event time stays at PCInstrumentTime.MinValue when no time provider has been
            // subscribed.
            PCInstrumentTime eventTime = PCInstrumentTime.MinValue;

            if (m_TimeProvider != null)
            {
                eventTime = PCInstrumentTime.Now;
            }

            CalibrationEvent CasiusStart = new CalibrationEvent(m_CASIUS_SourceUID,
                                                                        null,
                                                                        m_CASIUS_CalibrationUID,
                                                                        eventTime, 
                                                                        eCalibrationType.StartSession,
                                                                        "");
            // The logger item carries the common-time equivalent of the event's own timestamp,
            // converted by the time provider.
            dataToAudit.Add(new LoggerDataItem(CasiusStart, m_TimeProvider.ConvertToCommonTime(CasiusStart.TimeStamp)));

            try
            {
                this.m_ILoggerCore.LoggerInterface.Log(dataToAudit);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }                
        }

        /// <summary>
        /// Ends the Casius session: clears the active flag and logs a StopSession event under the
        /// same calibration UID as the start, stamped with the current instrument time; logger
        /// failures only reach the Windows event log.
        /// </summary>
        private void StopCassiusSession()
        {
            m_bCasiusSessionActive = false;

            List<ILoggerDataItem> dataToAudit = new List<ILoggerDataItem>();
            PCInstrumentTime eventTime = PCInstrumentTime.MinValue;

            if (m_TimeProvider != null)
            {
                eventTime = PCInstrumentTime.Now;
            }

            CalibrationEvent CasiusStart = new CalibrationEvent(m_CASIUS_SourceUID,                                                                        
                                                                        null,
                                                                        m_CASIUS_CalibrationUID,
                                                                        eventTime, 
                                                                        eCalibrationType.StopSession,
                                                                        "");
            dataToAudit.Add(new LoggerDataItem(CasiusStart, m_TimeProvider.ConvertToCommonTime(CasiusStart.TimeStamp)));

            try
            {
                this.m_ILoggerCore.LoggerInterface.Log(dataToAudit);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }                 
        }

        /// <summary>
        /// Logs the leg recorded between START LEG and STOP LEG as a StartRecordingLeg and
        /// StopRecordingLeg pair in one Log call, under the current session UID. Each event gets
        /// the stored common time directly and its instrument time by conversion, so
        /// ProcessLoggerRead can later pair them back into one leg. The times are whatever START
        /// LEG and STOP LEG last stored.
        /// </summary>
        private void SaveLeg()
        {
            List<ILoggerDataItem> dataToAudit = new List<ILoggerDataItem>();

            CalibrationEvent startLeg = new CalibrationEvent(m_CASIUS_SourceUID, 
                                                                        null,
                                                                        m_CASIUS_CalibrationUID,
                                                                        m_TimeProvider.ConvertToPCInstrumentTime(m_StartDateTime), 
                                                                        eCalibrationType.StartRecordingLeg, 
                                                                        "");
            dataToAudit.Add(new LoggerDataItem(startLeg, m_StartDateTime));

            CalibrationEvent endLeg = new CalibrationEvent(m_CASIUS_SourceUID,
                                                                        null, 
                                                                        m_CASIUS_CalibrationUID,  
                                                                        m_TimeProvider.ConvertToPCInstrumentTime(m_EndDateTime), 
                                                                        eCalibrationType.StopRecordingLeg, 
                                                                        ""); 
            dataToAudit.Add(new LoggerDataItem(endLeg, m_EndDateTime));

            try
            {
                this.m_ILoggerCore.LoggerInterface.Log(dataToAudit);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }            
        }

        /// <summary>
        /// Reports a device's operational status and whether its reference frame is cloaked. A null
        /// device gives OperationalStatus.Unknown and cloaked, and a device whose reference frame
        /// cannot be found is also treated as cloaked, so every prerequisite check that calls this
        /// fails for a missing input.
        /// </summary>
        private void GetInstrumentInfo(IDevice device, out OperationalStatus status, out bool bIsCloaked)
        {
            status = OperationalStatus.Unknown;
            bIsCloaked = true;

            if (device == null)
            {
                return;
            }

            status = device.GetOperationalStatus();

            IReferenceFrame iRF = m_ReferenceFrameManager?.GetReferenceFrame((ReferenceFrameUID)device.UID);

            bIsCloaked = iRF?.GetCloak() ?? true;
        }
        /// <summary>
        /// Builds the list of reasons a Casius leg cannot start; an empty list means every check
        /// passed. It checks in turn the transceiver, GNSS position, heading, attitude, the port
        /// and time synchronisation of INS-aided transceivers, and tracked beacons. Each failed
        /// check adds one message, and START LEG returns the messages joined in the CasiusError
        /// attribute.
        /// </summary>
        private List<string> CheckPrerequesitesForValidCasius()
        {
            List<string> outputMessages = new List<string>();
            // Only the first transceiver in the device list is checked, even when the job holds
            // more than one.
            IDevice transceiverDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is TransceiverDeviceUID);
            OperationalStatus transceiverStatus;
            bool bTransceiverIsCloaked;

            GetInstrumentInfo(transceiverDevice, out transceiverStatus, out bTransceiverIsCloaked);

            // The transceiver fails this check when it is absent, not in Normal status, or
            // cloaked.
            if (((transceiverDevice == null) || (transceiverStatus != OperationalStatus.Operational)) || bTransceiverIsCloaked)
            {
                // We need a transceiver and it must be uncloaked;
                outputMessages.Add("No working USBL Transceiver");
            }

            IDevice GNSSDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is PositionDeviceUID);
            OperationalStatus GNSSstatus;
            bool bGNSSIsCloaked;

            GetInstrumentInfo(GNSSDevice, out GNSSstatus, out bGNSSIsCloaked);

            if (((transceiverDevice == null) || (GNSSstatus != OperationalStatus.Operational)) || bGNSSIsCloaked)
            {
                // We need a Gnss input and it must be uncloaked;
                outputMessages.Add("No GNSS input");
            }

            // Heading can come from a dedicated heading device or from a pitch/roll device that
            // reports its GYRO capability as Required.
            IDevice headingDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is HeadingDeviceUID);
            IDevice pitchRollDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is PitchRollDeviceUID);
            OperationalStatus pitchrollStatus;
            bool bPitchrollisCloaked;
            OperationalStatus headingStatus;
            bool bHeadingIsCloaked;

            // With neither device present the message is added once here, and the else branch with
            // its detailed checks is skipped.
            if ((pitchRollDevice == null) && (headingDevice == null))
            {
                outputMessages.Add("No Heading input");
            }
            else
            {
                bool bHeadingInputIsAvailable = false;
                // For example, a pitch/roll unit that is Normal, uncloaked and has GYRO Required
                // satisfies heading without any heading device; the same unit with GYRO not
                // Required does not.
                bool bUsingInternalHeading = (pitchRollDevice != null) ? (pitchRollDevice.GetCapability(DeviceCapability.GYRO) == CapabilityStatus.Required) : false;

                GetInstrumentInfo(pitchRollDevice, out pitchrollStatus, out bPitchrollisCloaked);

                if ((pitchRollDevice != null) && (pitchrollStatus == OperationalStatus.Operational) && !bPitchrollisCloaked && bUsingInternalHeading)
                {
                    bHeadingInputIsAvailable = true;
                }

                GetInstrumentInfo(headingDevice, out headingStatus, out bHeadingIsCloaked);

                // Either source alone is enough; the message is added only when neither of them
                // qualifies.
                if ((headingDevice != null) && (headingStatus == OperationalStatus.Operational) && !bHeadingIsCloaked)
                {
                    bHeadingInputIsAvailable = true;
                }

                if (!bHeadingInputIsAvailable)
                {
                    // We need a valid input for heading
                    outputMessages.Add("No Heading input");
                }
            }

            // Attitude is checked against the first pitch/roll device, the same device looked up
            // for heading.
            IDevice pitchRollAttitudeDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is PitchRollDeviceUID);
            OperationalStatus pitchrollAttitudeStatus;
            bool bPitchrollAttitudeIsCloaked;

            GetInstrumentInfo(pitchRollAttitudeDevice, out pitchrollAttitudeStatus, out bPitchrollAttitudeIsCloaked);

            if (((pitchRollAttitudeDevice == null) || (pitchrollAttitudeStatus != OperationalStatus.Operational)) || bPitchrollAttitudeIsCloaked)
            {
                // We need a pitchroll input and it must be uncloaked;
                outputMessages.Add("No Attitude input;");
            }

            // The comparison with false means a null device manager adds no message here.
            if (m_DeviceManagerCore?.AllInsAidedTransceiverOnSchedulablePorts() == false)
            {
                outputMessages.Add("Lodestar not on time synchronisable connection port (e.g. NSH port)");
            }

            //REMO124:  If a lodestar is connected then that time must be synchronised before coming online;
            Dictionary<ITransceiver, IDevice> lodestarAssociatedTransceivers = m_DeviceManagerCore?.GetLodestarAssociatedTransceivers();

            // The time checks only run when at least one transceiver has an associated device;
            // with a null device manager or an empty map they are skipped.
            if (lodestarAssociatedTransceivers?.Count > 0)
            {
                if (m_TimeProvider.IsTimeStable() == false)
                {
                    outputMessages.Add("Time system not synchronised");
                }

                bool bInsIsSynched = true;
                // Each associated device that implements IINS is asked for its time sync status;
                // the loop stops at the first unsynchronised one, so one message covers them all.
                foreach (var objectPair in lodestarAssociatedTransceivers)
                {
                    IINS iINS = objectPair.Value as IINS;

                    if (iINS != null)
                    {
                        if (iINS.CheckTimeSyncStatus() == false)
                        {
                            bInsIsSynched = false;
                            break;
                        }
                    }
                }

                if (bInsIsSynched == false)
                {
                    outputMessages.Add("A Lodestar within the job is not time synchronised;");
                }
            }

            // Check that at least one beacon is tracked;
            if (AtLeastOneBeaconIsTracked() == false)
            {
                outputMessages.Add("No Beacons;");
            }

            return outputMessages;
        }

        /// <summary>
        /// Returns true as soon as any beacon's reference frame is in the Tracking state, and false
        /// when there are no beacons or none is tracking. The device manager and reference frame
        /// manager are used here without null checks.
        /// </summary>
        private bool AtLeastOneBeaconIsTracked()
        {
            bool bIsTracked = false;
            List<IBeacon> beaconDevices = m_DeviceManagerCore.GetDeviceListByType<IBeacon>();

            foreach (IBeacon bcn in beaconDevices)
            {
                // Each beacon is cast to IDevice2 to get the device instance UID that keys its
                // reference frame; a beacon that does not implement IDevice2 makes the cast throw.
                ReferenceFrameUID beaconRFUID = ((IDevice2)bcn).GetDeviceInstanceUID();
                IReferenceFrame rf = this.m_ReferenceFrameManager.GetReferenceFrame(beaconRFUID);
                if ((rf != null) && rf.GetState() == State.Tracking)
                {
                    bIsTracked = true;
                    break;
                }
            }
            
            return bIsTracked;
        }

        /// <summary>
        /// Runs the export chain: picks the devices from the device list and hands over to
        /// ExportPhase1, which calls phases 2, 3 and 4 in turn. The result is true only when a
        /// directory part was found for the output path and both file writes finished without an
        /// exception. The devices always come from the device list.
        /// </summary>
        private bool CasiusExport(IDevice transceiver, IDevice beacon, IDevice position, IDevice heading, IDevice pitchRoll)
        {
            bool bRet = false;

            // Each device is the first one in a newly fetched device list whose UID is of the
            // matching type.
            m_TcvrDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is TransceiverDeviceUID);
            m_BeaconDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is BeaconDeviceUID);
            m_GpsDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is PositionDeviceUID);
            m_AttitudeDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is PitchRollDeviceUID);
            m_HeadingDevice = m_DeviceManagerCore?.GetDeviceList()?.FirstOrDefault(x => x.UID is HeadingDeviceUID) ?? m_AttitudeDevice;

            try
            {
                // Phases 1 to 4 catch their own exceptions, so this rethrow only sees failures
                // raised outside them; it prints the exception to the console and passes it on to
                // ProcessCasiusCommand's catch.
                bRet = ExportPhase1();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }

            return bRet;
        }

        /// <summary>
        /// Builds the .cas output path. The folder comes from the CasiusDataFilesPath setting in
        /// the Paths section when the application settings open, and otherwise from a fixed folder
        /// under the public folder. The file name is the transceiver name followed by month, day,
        /// hour and minute. With no transceiver the result is empty, and ExportPhase1 then returns
        /// false.
        /// </summary>
        private string GetFilePath()
        {
            string sFilePath = string.Empty;
            string casiusFullFilePath = string.Empty;
            ApplicationSettings.ApplicationSerializer applicationSerializer = ApplicationSettings.ApplicationSerializer.Open(false);
            
            if (applicationSerializer != null)
            {
                string casiusFileFolder = applicationSerializer.GetSettingsData("Paths", "CasiusDataFilesPath");

                // A setting that contains a drive separator (":\") or a UNC prefix ("\\") is used
                // as given; anything else is treated as relative to the public folder.
                if (casiusFileFolder.Contains(":\\") || casiusFileFolder.Contains("\\\\"))
                {
                    //This is a fully qualified path - use it;
                    sFilePath = casiusFileFolder;
                }
                else
                {
                    // Folder is a partial one;
                    sFilePath = FolderHelper.GetPublicFolderPath();
                    // The relative part is appended without adding a separator, so it needs its
                    // own leading backslash; for example, "\Data\Cas" gives the public folder path
                    // followed by "\Data\Cas".
                    sFilePath += casiusFileFolder;
                }
            }
            else
            {
                sFilePath = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\" + ProductSettings.InstallName + "\\System\\CASIUS Data Files";
            }
            
            if (m_TcvrDevice != null)
            {
                CommonTime now = m_TimeProvider.GetApproximateCommonTime();
                // Example: a transceiver named "Tcvr1" at 09:05 on 7 March gives
                // "Tcvr10307_0905.cas" in that folder; two exports in the same minute produce the
                // same name.
                casiusFullFilePath = sFilePath + @"\" + String.Format("{0}{1}{2}_{3}{4}.cas", m_TcvrDevice.Name, now.DateTime.Month.ToString("D2"), now.DateTime.Day.ToString("D2"),
                                                                                              now.DateTime.Hour.ToString("D2"), now.DateTime.Minute.ToString("D2"));
            }

            return casiusFullFilePath;
        }

        /// <summary>
        /// First export phase: fixes the output path, creates its folder with user directory
        /// security when the folder does not exist, then builds and initialises a new exporter and
        /// continues into ExportPhase2. Any exception is logged with an export-failed message and
        /// the phase returns false.
        /// </summary>
        private bool ExportPhase1()
        {
            bool bRet = false;

            try
            {
                m_casiusExportFilePath = GetFilePath();
                string directoryName = Path.GetDirectoryName(m_casiusExportFilePath);
                // An empty directory part skips the export and returns false without adding an
                // error to the reply.
                if (String.IsNullOrEmpty(directoryName) == false)
                {
                    // We need to verify that the user has permission to access this folder and thus the files;
                    if (Directory.Exists(directoryName) == false)
                    {
                        // Create the directory the user doesn't have proper access to the folder;
                        DirectorySecurity directorySecurity = new DirectorySecurity();
                        // The DirectorySecurity filled by SystemSecurity is applied when the
                        // folder is created; an existing folder is used with its current
                        // permissions.
                        SystemSecurity.SetUserDirectorySecurity(directorySecurity);

                        Directory.CreateDirectory(directoryName, directorySecurity);
                    }

                    m_Export = new CasiusExport();
                    // Initialize must run before the ExportPhase2 and ExportPhase4 calls on
                    // m_Export, which rely on the services passed here.
                    m_Export.Initialize(m_ILoggerCore.LoggerInterface, m_iTrackerCore.TrackerInterface, m_DeviceManagerCore, m_iEventManager, m_TimeProvider);
                    bRet = ExportPhase2();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS export failed");
            }

            return bRet;
        }
        
        /// <summary>
        /// Second phase: clears the message and asks the exporter whether all five devices appear
        /// in every selected leg. It stores the answer and any message the exporter writes, then
        /// continues into ExportPhase3; the outcome of the check never stops the export.
        /// </summary>
        private bool ExportPhase2()
        {
            bool bRet = false;
            try
            {
                m_sErrorMsg = string.Empty;
                m_bAllDeviceAvailable = m_Export.VerifyDevicesInEachLeg(m_TcvrDevice.UID, m_BeaconDevice.UID, m_GpsDevice.UID, m_HeadingDevice.UID, m_AttitudeDevice.UID, m_selectedLegsForExport, out m_sErrorMsg);
              

                bRet = ExportPhase3();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS export failed");
            }

            return bRet;
        }

        /// <summary>
        /// Third phase: when the device check failed, it fills m_sErrorMsg with a default
        /// explanation if the exporter left it empty, adds a note that the results need checking,
        /// and then always continues into ExportPhase4.
        /// </summary>
        private bool ExportPhase3()
        {
            bool bRet = false;

            try
            {
                if (!m_bAllDeviceAvailable)
                {
                    if (m_sErrorMsg == "")
                    {
                        m_sErrorMsg = "The selected devices were not found to be used, in all of the used CASIUS" + System.Environment.NewLine +
                                      "Legs.  This may be due to job changes, with devices being removed/recreated/" + System.Environment.NewLine +
                                      "added during or post the data collection." + System.Environment.NewLine + System.Environment.NewLine +
                                      "Selecting 'No' will cancel the export. You can then either recollect the" + System.Environment.NewLine +
                                      "data, without changing the job, or contact support@vendor.example.";
                    }
                    // The note is appended whether the message came from the exporter or from the
                    // default text above.
                    m_sErrorMsg += System.Environment.NewLine + System.Environment.NewLine +
                                   "Select 'Yes' will continue the export, but then check the CASIUS results" + System.Environment.NewLine +
                                   "carefully as the integrity of the data cannot be verified.";
                }

                bRet = ExportPhase4();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS export failed");
            }

            return bRet;
        }

        /// <summary>
        /// Final phase: writes the .cas file through the exporter, then the .cas2 file through
        /// CasiusExport2 for the same devices and legs; it returns true unless either write throws.
        /// </summary>
        private bool ExportPhase4()
        {
            bool bRet = true;
            try
            {
                m_Export.GenerateCasiusXMLFile(m_casiusExportFilePath, m_TcvrDevice.UID, m_BeaconDevice.UID, m_GpsDevice.UID, m_HeadingDevice.UID, m_AttitudeDevice.UID, m_selectedLegsForExport);

                // The .cas2 path is the whole .cas path uppercased with ".CAS" replaced, so
                // "C:\Data\Tcvr10307_0905.cas" becomes "C:\DATA\TCVR10307_0905.CAS2".
                string casius2FilePath = m_casiusExportFilePath.ToUpper().Replace(".CAS", ".CAS2");
                // If the first write throws, this second write is not attempted.
                Ixmebex.Casius.CasiusExport2.GenerateCasiusXMLFile(this.m_ILoggerCore.LoggerInterface, this.m_iTrackerCore.TrackerInterface, this.m_DeviceManagerCore, casius2FilePath, m_TcvrDevice.UID, m_BeaconDevice.UID, m_GpsDevice.UID, m_HeadingDevice.UID, m_AttitudeDevice.UID, m_selectedLegsForExport);
            }
            catch (Exception ex)
            {
                bRet = false;
                WindowsEvent.Log(ex, "CASIUS export failed");
            }

            return bRet;
        }

        #region Casius

        /// <summary>
        /// Rebuilds m_legsFromLogger from logged calibration events through two asynchronous logger
        /// requests, blocking on the shared event after each. It waits up to 2 s for the overall
        /// date range and then up to 10 s for all events in that range. A timeout is not reported,
        /// so REQUEST LEGS lists whatever legs arrived in time. Nothing happens when the logger
        /// interface is null.
        /// </summary>
        private void GetExistingLegsFromLogger()
        {
            if (m_ILoggerCore.LoggerInterface != null)
            {
                try
                {
                    // The list is cleared before reading, so a failed read leaves REQUEST LEGS
                    // with no legs rather than stale ones.
                    lock (m_legsFromLogger) { m_legsFromLogger.Clear(); }

                    // Resetting to the widest span means that if the range reply misses its 2 s
                    // wait, the event read still covers all logged data.
                    m_LoggedDataDateTimeRange.From = CommonTime.MinValue;
                    m_LoggedDataDateTimeRange.To = CommonTime.MaxValue;

                    // The event is reset before each request, so a signal left over from earlier
                    // does not release the wait at once.
                    m_CasiusDataRetrievalCompleteEvent.Reset();
                    m_ILoggerCore.LoggerInterface.ReadDateTimeRange(null, 
                                                                    null,
                                                                    new BaseSuperDelegate(ProcessLoggerDateTimeRange));
                    // Wait until ready
                    m_CasiusDataRetrievalCompleteEvent.WaitOne(2000, false);

                    m_CasiusDataRetrievalCompleteEvent.Reset();
                    // Reads Event items forward over the range with full retrieval;
                    // ProcessLoggerRead receives the results and releases the wait below.
                    m_ILoggerCore.LoggerInterface.Read(DataItemType.Event, null, null, null, new ReadDataLimits(m_LoggedDataDateTimeRange.From, m_LoggedDataDateTimeRange.To, eDirection.Ascending, eLogType.eAllLogs, 0),
                                                        eDataRetrievalMethod.Full, 0, new BaseSuperDelegate(ProcessLoggerRead));

                    // Wait until ready
                    m_CasiusDataRetrievalCompleteEvent.WaitOne(10000, false);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Logger callback for the date range request: copies From and To of each
        /// ReceivedFromToDateTimeEventArgs into m_LoggedDataDateTimeRange. The wait is released
        /// after every item, including items of another type or ones that threw, so the waiting
        /// thread resumes after the first item.
        /// </summary>
        public void ProcessLoggerDateTimeRange(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    ReceivedFromToDateTimeEventArgs args = eventArgs as ReceivedFromToDateTimeEventArgs;

                    if (null != args)
                    {
                        m_LoggedDataDateTimeRange.From = args.From;
                        m_LoggedDataDateTimeRange.To = args.To;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                // Finished processing return;
                m_CasiusDataRetrievalCompleteEvent.Set();
            }
        }

        /// <summary>
        /// Logger callback for the event read. It keeps only leg start/stop and GPS calibration
        /// start/end events, sorts them by common time, and pairs each stop with the most recent
        /// unmatched start to form a leg in m_legsFromLogger. Each item's batch is paired on its
        /// own, so a start in one batch and its stop in another are never joined. The wait is
        /// released once every item in the call has been processed.
        /// </summary>
        public void ProcessLoggerRead(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    //Extract back the equivalent argument data that the reporting thread sent to recipient delegates;

                    ReceivedLoggerDataEventArgs args = eventArgs as ReceivedLoggerDataEventArgs;

                    // Items without data are skipped, but the wait is still released below.
                    if (args?.Data != null)
                    {
                        //Pair the start and the stop events
                        List<ILoggerDataItem> sortedData = new List<ILoggerDataItem>();

                        // Only deal with logging events
                        foreach (ILoggerDataItem loggerData in args.Data)
                        {
                            CalibrationEvent thisEvent = loggerData.DataItem as CalibrationEvent;
                            // Leg events and GPS calibration events are treated alike, so a GPS
                            // calibration start followed by a leg stop also forms a leg.
                            if ((null != thisEvent) &&
                                ((thisEvent.CalibrationType == eCalibrationType.StartRecordingLeg) ||
                                (thisEvent.CalibrationType == eCalibrationType.StopRecordingLeg) ||
                                (thisEvent.CalibrationType == eCalibrationType.GPSCalibrationStart) ||
                                (thisEvent.CalibrationType == eCalibrationType.GPSCalibrationEnd)))
                            {
                                sortedData.Add(loggerData);
                            }
                        }

                        // Sort the data by time
                        sortedData.Sort(CompareCalibrationEvents);

                        // MinValue marks "no open start". A later start replaces an earlier
                        // unmatched one, so sorted events start 10:00, start 10:05, stop 10:20
                        // give one leg from 10:05 to 10:20.
                        CommonTime lastStartCommonTime = CommonTime.MinValue;
                        foreach (ILoggerDataItem loggerData in sortedData)
                        {
                            CalibrationEvent thisEvent = loggerData.DataItem as CalibrationEvent;
                            if (null != thisEvent)
                            {
                                if ((thisEvent.CalibrationType == eCalibrationType.StartRecordingLeg) ||
                                    (thisEvent.CalibrationType == eCalibrationType.GPSCalibrationStart))
                                {
                                    lastStartCommonTime = loggerData.CommonTime;
                                }
                                else if ((thisEvent.CalibrationType == eCalibrationType.StopRecordingLeg) ||
                                        (thisEvent.CalibrationType == eCalibrationType.GPSCalibrationEnd))
                                {
                                    // A stop with no open start, such as a batch beginning with a
                                    // stop, is dropped.
                                    if (lastStartCommonTime != CommonTime.MinValue)
                                    {
                                        // The leg runs from the open start's common time to this
                                        // stop's; closing the start afterwards makes a second
                                        // consecutive stop get dropped.
                                        lock (m_legsFromLogger) { m_legsFromLogger.Add(new FromToDateTime(lastStartCommonTime, loggerData.CommonTime, "")); }
                                        lastStartCommonTime = CommonTime.MinValue;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

            }

            // Finished processing return;
            m_CasiusDataRetrievalCompleteEvent.Set();
        }

        /// <summary>
        /// Orders logger items by ascending common time for List.Sort. Equal times, or a null item
        /// on either side, compare as 0, and List.Sort does not keep equal items in their original
        /// order.
        /// </summary>
        private int CompareCalibrationEvents(ILoggerDataItem x, ILoggerDataItem y)
        {
            if ((null != x) && (null != y))
            {
                //Sort by time
                if (x.CommonTime > y.CommonTime)
                {
                    return 1;
                }
                if (x.CommonTime < y.CommonTime)
                {
                    return -1;
                }
                return 0;
            }

            return 0;
        }
        #endregion Casius

        /// <summary>
        /// Stores the services used by every handler; it must be called before ProcessCommand,
        /// since the handlers use them without null checks. Calling it again replaces them all.
        /// </summary>
        public void Subscribe(IReferenceFrameManager iRFM, IDeviceProvider deviceManagerCore, IJobFileManager iJFM, ISchedulerConfig iSC, IEnvironmentalManager iEM, ITimeProvider timeProvider, ILoggerCore iLog, ITrackerCore trackerCore, IEventManager eventManager)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceManagerCore = deviceManagerCore;
            m_JobFileManager = iJFM;
            m_SchedulerConfig = iSC;
            m_EnvironmentalManger = iEM;
            m_TimeProvider = timeProvider;
            m_ILoggerCore = iLog;
            m_iTrackerCore = trackerCore;
            m_iEventManager = eventManager;
        }

        public void UnSubscribe()
        {
        }

        /// <summary>
        /// Entry point for a set command: every child element named Job is passed to
        /// ProcessJobCommand in document order, and the reply is written into returnSynchStatus and
        /// returnErrors; other children are ignored. Exceptions are only logged, so a failure ends
        /// processing of later Job sections without any error element being added.
        /// </summary>
        public void ProcessCommand(XmlElement setCommand, XmlDocument returnDoc, XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                if (setCommand.ChildNodes.Count > 0)
                {
                    // Only element children are visited, so a comment or text node among the
                    // children is skipped.
                    foreach (XmlElement sectionOfInterest in setCommand.ChildNodes.OfType<XmlElement>())
                    {

                        if (sectionOfInterest.Name == XmlLabels.Job)
                        {
                            ProcessJobCommand(sectionOfInterest, returnDoc, returnSynchStatus, returnErrors);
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
        /// Handles one Job element. It creates the reply Job element, applies the
        /// RemoteControlEnabled switch, then the scheduler, async output and SMS attributes, and
        /// finally dispatches Objects, Environmental and Casius children. All attributes are read
        /// first, so that when remote control is disabled the presence of any of them can be
        /// rejected in one place.
        /// </summary>
        private void ProcessJobCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement returnSynchStatus, XmlElement returnErrors)
        {
            try
            {
                //First create an element for return doc
                XmlElement job = returnDoc.CreateElement(XmlLabels.Job);
                // The reply Job element is attached before anything else, so even a rejected
                // command returns a Job element carrying the RCD state.
                returnSynchStatus.AppendChild(job);

                bool bRCDPresent = false;
                bool bRCDEnabled = RemoteControl.RCDEnabled;
                // The RCD change applies first. A command that sets RemoteControlEnabled to true
                // can carry other changes in the same element, while one that sets it to false
                // together with other attributes gets the disabled error.
                bool bRequestedRCD = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.RemoteControlEnabled, out bRCDPresent);
                if (bRCDPresent)
                {
                    bRCDEnabled = bRequestedRCD;
                    RemoteControl.RCDEnabled = bRCDEnabled;
                }
                // The reply always carries the RCD state in effect after this command, whether or
                // not it changed.
                XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.RemoteControlEnabled, bRCDEnabled);

                //schedule status
                bool bIsAcousticTracking = false;
                string sAcousticTracking = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.AcousticTracking, out bIsAcousticTracking);
                // These flags only record whether each attribute was present; the string values
                // are parsed later, when they are applied.
                bool bTcvrTimeSyncWindowSeconds;
                bool bTcvrTimeSyncOffsetSeconds;
                bool bIsTimeSynchronized;
                string sTcvrTimeSyncWindowSeconds = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TimeSyncWindowSeconds, out bTcvrTimeSyncWindowSeconds);
                string sTcvrTimeSyncOffsetSeconds = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TimeSyncOffsetSeconds, out bTcvrTimeSyncOffsetSeconds);
                // bSynched is the parsed value, while bIsTimeSynchronized only says whether the
                // attribute was present.
                bool bSynched = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.IsTimeSynchronized, out bIsTimeSynchronized);

                // Async output
                bool bGeoPositionEnabled;
                string async_GeographicPositionTrackingValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.GeographicPositionOutputEnabled, out bGeoPositionEnabled);
                bool bGridPositionEnabled;
                string async_GridPositionTrackingValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.GridPositionOutputEnabled, out bGridPositionEnabled);
                bool bShipRelativePositionEnabled;
                string async_ShipRelativePositionTrackingValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.ShipRelativePositionOutputEnabled, out bShipRelativePositionEnabled);
                bool bDeviceStatusEnabled;
                string async_DeviceStatusEnabled = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.DeviceStatusOutputEnabled, out bDeviceStatusEnabled);
                bool bAlarmEnabled;
                string async_AlarmEnabled = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.AlarmOutputEnabled, out bAlarmEnabled);
                bool bEventEnabled;
                string async_EventEnabled = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.EventOutputEnabled, out bEventEnabled);

                // Async output interval;
                bool bIntervalPresent = false;
                string async_Interval = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.AsyncOutputInterval, out bIntervalPresent);

                // This combined flag is only used for the disabled check; each output below still
                // has its own stricter condition.
                bool bAsyncEnabled = bGeoPositionEnabled | bGridPositionEnabled | bShipRelativePositionEnabled | bDeviceStatusEnabled | bAlarmEnabled | bEventEnabled | bIntervalPresent;

                // Enable SMS output
                bool bGotSms;
                bool bIsSms = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.EnableSmsSubscription, out bGotSms);

                // With remote control disabled nothing below runs. Any of the checked attributes
                // or any child section causes a single syntax error, and an element with none of
                // them returns quietly.
                if (false == bRCDEnabled)
                {
                    // RCD is disabled, There shouldn't be any attribute and there must be no inner tags;
                    if (bIsAcousticTracking || bTcvrTimeSyncWindowSeconds || bTcvrTimeSyncOffsetSeconds || bIsTimeSynchronized || bAsyncEnabled ||
                        ((null != sectionOfInterest) && (sectionOfInterest.ChildNodes.Count > 0)))
                    {
                        string errorMessage = " Remote Control is currently disabled. The job state cannot be changed.";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                    }
                    return;
                }

                if (bIsAcousticTracking && !String.IsNullOrEmpty(sAcousticTracking))
                {
                    // Only the exact AcousticTrackingInactive label suspends all acoustics; any
                    // other non-empty value clears the suspension.
                    m_SchedulerConfig.SuspendAllAcoustics = sAcousticTracking == XmlLabels.AcousticTrackingInactive;
                    RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.AcousticTracking + " " + sAcousticTracking);

                    XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.AcousticTracking, sAcousticTracking);
                }

                double tcvrTimeSyncWindowSeconds;
                double tcvrTimeSyncOffsetSeconds;
                // Time sync is applied only when the window, offset and synchronised attributes
                // are all present and both numbers parse with the invariant culture. Otherwise all
                // three are ignored without an error; for example, a window of "abc" leaves the
                // scheduler unchanged.
                if (bTcvrTimeSyncWindowSeconds && bTcvrTimeSyncOffsetSeconds && bIsTimeSynchronized &&
                    double.TryParse(sTcvrTimeSyncWindowSeconds, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tcvrTimeSyncWindowSeconds) && double.TryParse(sTcvrTimeSyncOffsetSeconds, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tcvrTimeSyncOffsetSeconds))
                {
                    m_SchedulerConfig.IsTimeSynchronised = bSynched;
                    m_SchedulerConfig.TimeSyncWindowSeconds = tcvrTimeSyncWindowSeconds;
                    m_SchedulerConfig.TimeSyncWindowOffsetSeconds = tcvrTimeSyncOffsetSeconds;
                    RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.TimeSyncWindowSeconds + " " + tcvrTimeSyncWindowSeconds.ToString());
                    RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.TimeSyncOffsetSeconds + " " + tcvrTimeSyncOffsetSeconds.ToString());
                    RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.IsTimeSynchronized + " " + bSynched.ToString());

                    // The reply reads the values back from the scheduler configuration, so it
                    // shows what was stored.
                    XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.TimeSyncWindowSeconds, m_SchedulerConfig.TimeSyncWindowSeconds);
                    XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.TimeSyncOffsetSeconds, m_SchedulerConfig.TimeSyncWindowOffsetSeconds);
                    XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.IsTimeSynchronized, bSynched);
                }

                //Async output
                if (bGeoPositionEnabled && bGridPositionEnabled && bShipRelativePositionEnabled &&
                    bDeviceStatusEnabled && bAlarmEnabled && bEventEnabled)
                {
                    // The six async output flags are applied together or not at all. All six
                    // attributes must be present and each must parse as true or false, in any
                    // case; for example, a single value of "yes" leaves all six unchanged and adds
                    // no error.
                    bool asyncGeoPositionTracking = false;
                    bool asyncGridPositionTracking = false;
                    bool asyncShipRelativePositionTracking = false;
                    bool asyncDeviceStatus = false;
                    bool asyncAlarm = false;
                    bool asyncEvents = false;

                    if (bool.TryParse(async_GeographicPositionTrackingValue, out asyncGeoPositionTracking) &&
                        bool.TryParse(async_GridPositionTrackingValue, out asyncGridPositionTracking) && 
                        bool.TryParse(async_ShipRelativePositionTrackingValue, out asyncShipRelativePositionTracking) && 
                        bool.TryParse(async_DeviceStatusEnabled, out asyncDeviceStatus) &&
                        bool.TryParse(async_AlarmEnabled, out asyncAlarm) && 
                        bool.TryParse(async_EventEnabled, out asyncEvents))
                    {
                        RemoteControl.AsyncGeographicPositionOutputEnabled = asyncGeoPositionTracking;
                        RemoteControl.AsyncGridPositionOutputEnabled = asyncGridPositionTracking;
                        RemoteControl.AsyncShipRelativePositionOutputEnabled = asyncShipRelativePositionTracking;
                        RemoteControl.AsyncDeviceStatusOutputEnabled = asyncDeviceStatus;
                        RemoteControl.AsyncAlarmOutputEnabled = asyncAlarm;
                        RemoteControl.AsyncEventOutputEnabled = asyncEvents;

                        RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.GeographicPositionOutputEnabled + " " + async_GeographicPositionTrackingValue);
                        RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.GridPositionOutputEnabled + " " + async_GridPositionTrackingValue);
                        RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.ShipRelativePositionOutputEnabled + " " + async_ShipRelativePositionTrackingValue);
                        RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.DeviceStatusOutputEnabled + " " + async_DeviceStatusEnabled);
                        RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.AlarmOutputEnabled + " " + async_AlarmEnabled);
                        RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.EventOutputEnabled + " " + async_EventEnabled);

                        XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.GeographicPositionOutputEnabled, RemoteControl.AsyncGeographicPositionOutputEnabled);
                        XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.GridPositionOutputEnabled, RemoteControl.AsyncGridPositionOutputEnabled);
                        XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.ShipRelativePositionOutputEnabled, RemoteControl.AsyncShipRelativePositionOutputEnabled);
                        XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.DeviceStatusOutputEnabled, RemoteControl.AsyncDeviceStatusOutputEnabled);
                        XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.AlarmOutputEnabled, RemoteControl.AsyncAlarmOutputEnabled);
                        XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.EventOutputEnabled, RemoteControl.AsyncEventOutputEnabled);
                    }
                }

                if (bIntervalPresent)
                {
                    // The interval is applied on its own. Text that does not parse as an integer
                    // stores 0, and while the log records the raw text, the reply shows the stored
                    // number.
                    int task_interval = 0;
                    int.TryParse(async_Interval, out task_interval);
                    RemoteControl.AsyncOutputInterval = task_interval;

                    RemoteControl.LogUserTransaction("SET JOB " + XmlLabels.AsyncOutputInterval + " " + async_Interval);
                    XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.AsyncOutputInterval, RemoteControl.AsyncOutputInterval);
                }

                // The SMS flag is applied whenever the attribute is present; unlike the other job
                // settings, no user transaction is logged for it.
                if (bGotSms)
                {
                    RemoteControl.SmsSubscriptionEnabled = bIsSms;
                    XMLHelper.SaveAttribute(ref returnDoc, ref job, XmlLabels.EnableSmsSubscription, RemoteControl.SmsSubscriptionEnabled);
                }

                // Children are handled in document order, each handler appends its own element
                // under the reply Job, and unknown child names are ignored.
                if ((null != sectionOfInterest) && (sectionOfInterest.ChildNodes.Count > 0))
                {
                    foreach (XmlElement innerCommand in sectionOfInterest.ChildNodes)
                    {
                        if (innerCommand.Name == XmlLabels.Objects)
                        {
                            ProcessJobObjectsCommand(innerCommand, returnDoc, job, returnErrors);
                        }
                        else if (innerCommand.Name == XmlLabels.Environmental)
                        {
                            ProcessEnvironmentalCommand(innerCommand, returnDoc, job, returnErrors);
                        }
                        else if (innerCommand.Name == XmlLabels.Casius)
                        {
                            ProcessCasiusCommand(innerCommand, returnDoc, job, returnErrors);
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
        /// Runs one Casius action named by the Action attribute and reports it in a Casius reply
        /// element. Actions are meant to arrive in sequence: START SESSION, then START LEG and STOP
        /// LEG around each recording with SAVE LEG to log it, STOP SESSION, and finally REQUEST
        /// LEGS, SET LEGS and EXPORT. The order is not checked here. A missing Action attribute
        /// only adds an empty Casius element, with no error.
        /// </summary>
        private void ProcessCasiusCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, XmlElement returnErrors)
        {
            try
            {
                //First create an element for return doc
                XmlElement casius = returnDoc.CreateElement(XmlLabels.Casius);
                job.AppendChild(casius);
                
                if (null != sectionOfInterest && sectionOfInterest.Attributes.Count > 0 && sectionOfInterest.Attributes[XmlLabels.Action] != null)
                {
                    string sCasiusActionValue = sectionOfInterest.Attributes[XmlLabels.Action].Value;

                    if (false == String.IsNullOrEmpty(sCasiusActionValue))
                    {
                        //Process;
                        string sCasiusActionValueColNoSpaceUpper = sCasiusActionValue.ToUpper().Replace(" ", string.Empty);
                        // Each description is normalised the same way as the request, so "START
                        // SESSION" becomes "STARTSESSION" and the comparisons ignore case and
                        // spaces.
                        string startSessionUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.StartSession).ToUpper().Replace(" ", string.Empty);
                        string startLegUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.StartRecordingLeg).ToUpper().Replace(" ", string.Empty);
                        string stopLegUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.StopRecordingLeg).ToUpper().Replace(" ", string.Empty);
                        string saveLegUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.SaveLeg).ToUpper().Replace(" ", string.Empty);
                        string stopsessionUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.StopSession).ToUpper().Replace(" ", string.Empty);
                        string requestLegsUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.RequestLegs).ToUpper().Replace(" ", string.Empty);
                        string setLegsUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.SetLegs).ToUpper().Replace(" ", string.Empty);
                        string exportLegsUpper = EnumSupport.GetDescriptionAttributeFromEnumValue(CasiusAction.Export).ToUpper().Replace(" ", string.Empty);

                        // Stays true unless the action matches no description; only recognised
                        // actions get the Action, Legs, Result and CasiusError attributes in the
                        // reply.
                        bool bValidAttributeFound = true;

                        //Export
                        bool bExportResult = false;

                        // Only START LEG fills this list; every other action leaves it empty.
                        List<string> outputMessages = new List<string>();

                        if (sCasiusActionValueColNoSpaceUpper == startSessionUpper)
                        {
                            // Turn on casius session

                            StartCassiusSession();
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == startLegUpper)
                        {
                            // Check prerequesites for valid casius

                            outputMessages = this.CheckPrerequesitesForValidCasius();
                            // The start time is recorded even when prerequisites fail, so a later
                            // STOP LEG and SAVE LEG still log a leg from this time; the Casius
                            // state on the remote control is only switched on when the list is
                            // empty.
                            m_StartDateTime = m_TimeProvider.GetApproximateCommonTime();

                            if (outputMessages.Count == 0)
                            {
                                RemoteControl.SetCasiusState(true);
                            }
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == stopLegUpper)
                        {
                            // STOP LEG always clears the state and records the end time, whether
                            // or not a leg was started.
                            RemoteControl.SetCasiusState(false);
                            m_EndDateTime = m_TimeProvider.GetApproximateCommonTime();
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == saveLegUpper)
                        {
                            // Save leg
                            SaveLeg();
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == stopsessionUpper)
                        {
                            // Turn off casius session
                            StopCassiusSession();
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == requestLegsUpper)
                        {
                            // The selection is cleared because its positions refer to the list
                            // about to be rebuilt.
                            m_selectedLegsForExport.Clear();

                            // Blocks for up to 12 seconds in total while the logger answers.
                            GetExistingLegsFromLogger();

                            m_allLegsToReport.Clear();
                            // Positions are 1-based for the client, so two legs give entries
                            // starting "[1, From" and "[2, From", which the reply joins with ";".
                            lock (m_legsFromLogger)
                            for (int legsFromLoggerIndex = 1; legsFromLoggerIndex <= m_legsFromLogger.Count; legsFromLoggerIndex++)
                            {
                                IFromToDateTime ftd = m_legsFromLogger[legsFromLoggerIndex - 1];
                                //Change the display of the Dates / Time
                                m_allLegsToReport.Add("[" + legsFromLoggerIndex + ", From " + ftd.From.ToString(m_DateTimeFormat) + " To " + ftd.To.ToString(m_DateTimeFormat) + "]");
                            }
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == setLegsUpper)
                        {
                            // Because the selection is cleared first, a SET LEGS that fails
                            // part-way, for example on a bad position, keeps only the legs added
                            // before the failure.
                            m_selectedLegsForExport.Clear();

                            // The Legs attribute is read without a null check; a SET LEGS without
                            // it throws, and the catch below ends the action with no reply
                            // attributes.
                            string sCasiusLegsValue = sectionOfInterest.Attributes[XmlLabels.Legs].Value;

                            if (false == String.IsNullOrEmpty(sCasiusLegsValue))
                            {
                                List<IFromToDateTime> m_legsFromLoggerCopy = new List<IFromToDateTime>();
                                // The selection is built from this copy of the logger list.
                                lock (m_legsFromLogger) { m_legsFromLoggerCopy.InsertRange(0, m_legsFromLogger); }
                                // "ALL", in any case, selects every leg; each selection is a new
                                // FromToDateTime built with true and the leg's From and To.
                                if (sCasiusLegsValue.ToUpper() == "ALL")
                                {
                                    //List all Actions;
                                    foreach (var ftd in m_legsFromLoggerCopy)
                                    {
                                        m_selectedLegsForExport.Add(new FromToDateTime( true, ftd.From, ftd.To));
                                    }
                                }
                                else
                                {
                                    //List the actions eg: 1,2,3,7,10
                                    var arrLegIndexValues = sectionOfInterest.Attributes[XmlLabels.Legs].Value.Split(',').Select(s => int.Parse(s) - 1).ToList();
                                    foreach (var index in arrLegIndexValues)
                                    {
                                        // Each comma-separated number is 1-based, so "1,3" selects
                                        // the first and third legs and "1,1" selects the first leg
                                        // twice. A non-number makes int.Parse throw and a number
                                        // outside 1 to the leg count makes the index throw; both
                                        // end the action through the catch below.
                                        m_selectedLegsForExport.Add(new FromToDateTime( true, m_legsFromLoggerCopy[index].From, m_legsFromLoggerCopy[index].To));
                                    }
                                }
                            }
                        }
                        else if (sCasiusActionValueColNoSpaceUpper == exportLegsUpper)
                        {
                            // An active session is stopped first, so its StopSession event is
                            // logged before the export runs.
                            if (m_bCasiusSessionActive)
                            {
                                StopCassiusSession();
                            }

                            // Null arguments are passed because CasiusExport looks the devices up
                            // itself.
                            bExportResult = CasiusExport(null, null, null, null, null);
                        }
                        else
                        {
                            // An unrecognised action adds a syntax error quoting the raw value and
                            // leaves the Casius element without attributes.
                            bValidAttributeFound = false;
                            string errorMessage = " The Set command contained an invalid attribute value : " + sectionOfInterest.Attributes[XmlLabels.Action].Value;
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                        }

                        if (bValidAttributeFound)
                        {
                            // The reply echoes the action as sent, not its normalised form.
                            XMLHelper.SaveAttribute(ref returnDoc, ref casius, XmlLabels.Action, sCasiusActionValue);

                            //Report Casius State if applicable;
                            if (sCasiusActionValueColNoSpaceUpper == requestLegsUpper)
                            {
                                // The Legs attribute lists every leg found as "[n, From ... To
                                // ...]" entries separated by ";", and is empty when no legs were
                                // found.
                                XMLHelper.SaveAttribute(ref returnDoc, ref casius, XmlLabels.Legs, string.Join(";", m_allLegsToReport));
                            }

                            if (sCasiusActionValueColNoSpaceUpper == exportLegsUpper)
                            {
                                
                                // Result only reports whether the phases finished without an
                                // exception; device warnings built in m_sErrorMsg do not change
                                // it.
                                XMLHelper.SaveAttribute(ref returnDoc, ref casius, "Result", bExportResult ? "Success" : "Failed");
                                // The reported location is the .cas path with ".cas" replaced by
                                // ".cas2", so "...\Tcvr10307_0905.cas" gives
                                // "...\Tcvr10307_0905.cas2"; it is empty when no export has chosen
                                // a path.
                                string casius2ExportFilePath = ExportFileLocation.Replace(".cas", ".cas2");
                                XMLHelper.SaveAttribute(ref returnDoc, ref casius, "FileLocation", casius2ExportFilePath);
                            }

                            if (outputMessages?.Count > 0)
                            {
                                string result = string.Empty;

                                // Messages are joined with ";" between them, and some already end
                                // in ";", so "No GNSS input" and "No Beacons;" give "No GNSS
                                // input;No Beacons;".
                                for (int outputIndex = 0; outputIndex < outputMessages.Count; outputIndex++)
                                {
                                    string prepend = outputMessages[outputIndex];
                                    if (outputIndex > 0)
                                    {
                                        prepend = ";" + outputMessages[outputIndex];
                                    }
                                    result += prepend;
                                }

                                XMLHelper.SaveAttribute(ref returnDoc, ref casius, "CasiusError", result);
                            }
                        }
                    }
                    else //Empty string not a valid value
                    {
                        // An Action attribute that is present but empty gets this error instead.
                        string errorMessage = " The Set command contained an empty attribute value ";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Applies range and sound speed settings from the Environmental attributes in a fixed
        /// order: maximum range, surface speed, mean speed, then sound speed profile. Each part
        /// reports its own errors, so one bad value does not stop the others. Because the profile
        /// step runs last, a profile that loads leaves the method on SoundSpeedProfile even when a
        /// speed was set in the same command.
        /// </summary>
        private void ProcessEnvironmentalCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, XmlElement returnErrors)
        {
            try
            {
                //First create an element for return doc
                XmlElement environment = returnDoc.CreateElement(XmlLabels.Environmental);
                job.AppendChild(environment);
                
                if (null != sectionOfInterest && sectionOfInterest.Attributes.Count > 0)
                {
                    if (sectionOfInterest.Attributes["MaxOperatingRange"] != null)
                    {
                        ProcessMaxOperatingRange(sectionOfInterest, returnDoc, environment, returnErrors);
                    }

                    if (sectionOfInterest.Attributes["SurfaceSoundSpeed"] != null)
                    {
                        ProcessSurfaceSoundSpeed(sectionOfInterest, returnDoc, environment, returnErrors);
                    }

                    if (sectionOfInterest.Attributes["MeanSoundSpeed"] != null)
                    {
                       ProcessMeanSoundSpeed(sectionOfInterest, returnDoc, environment, returnErrors);
                    }

                    if (sectionOfInterest.Attributes["SoundSpeedProfile"] != null)
                    {
                        string selectedProfile = sectionOfInterest.Attributes[XmlLabels.SoundSpeedProfile].Value;

                        if (false == String.IsNullOrEmpty(selectedProfile))
                        {
                            var soundSpeeds = m_EnvironmentalManger.GetAvailableSoundSpeedProfileFileNames();

                            // "AUTO", in any case, loads a profile through LoadSspFromWoA instead
                            // of a named file; a null result reports an error and leaves the
                            // current profile and method unchanged.
                            if (selectedProfile.ToUpper() == "AUTO")
                            {
                                // REMO-72 - pull the most current WOA data for the area;
                                ISoundSpeedProfile newSSP = m_EnvironmentalManger.LoadSspFromWoA();
                                if (null != newSSP)
                                {
                                    m_EnvironmentalManger.SoundSpeedProfile = newSSP;
                                    m_EnvironmentalManger.SoundSpeedMethod = SoundSpeedMethod.SoundSpeedProfile;
                                    // The reply reports "Auto - " followed by the second and third
                                    // header entries of the loaded profile.
                                    string autoMessage = "Auto - " + newSSP.Header[1] + " " + newSSP.Header[2];
                                    XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SoundSpeedProfile, autoMessage);
                                }
                                else
                                {
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, "Unable to obtain sound speed profile from this location. This may be due to proximity to land.");
                                }
                            }
                            else
                            {
                                // With no profile files available, a named profile is neither
                                // applied nor reported, and no error is added.
                                if (soundSpeeds.Count > 0)
                                {
                                    // The name must match a file name exactly, including case.
                                    var matchingSelectedProfile = soundSpeeds.FirstOrDefault(x => x.Name == selectedProfile);
                                    if (matchingSelectedProfile != null)
                                    {
                                        bool bOpenedOk;
                                        string readFail;
                                        // A file that fails to open reports the reader's failure
                                        // text as the error and leaves the current profile in
                                        // place.
                                        var ssProfile = m_EnvironmentalManger.OpenRawSoundSpeedProfile(matchingSelectedProfile.Name, out bOpenedOk, out readFail);
                                        if (bOpenedOk)
                                        {
                                            m_EnvironmentalManger.SoundSpeedProfile = ssProfile;
                                            m_EnvironmentalManger.SoundSpeedMethod = SoundSpeedMethod.SoundSpeedProfile;

                                            XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SoundSpeedProfile, matchingSelectedProfile.Name);
                                        }
                                        else
                                        {
                                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, readFail);
                                        }
                                    }
                                    else
                                    {
                                        string errorMessage = " The Set command contained an invalid attribute value : " + sectionOfInterest.Attributes[XmlLabels.SoundSpeedProfile].Value;
                                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                    }
                                }
                            }
                        }
                        else //Empty string not a valid value
                        {
                            string errorMessage = " The Set command contained an empty attribute value ";
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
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
        /// Applies MaxOperatingRange as an unsigned integer clamped to the product's maximum
        /// possible range, so if that maximum were 3000, "5000" would be stored and reported as
        /// 3000. Negative, decimal or non-numeric text gets a syntax error.
        /// </summary>
        private void ProcessMaxOperatingRange(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            if (false == String.IsNullOrEmpty(sectionOfInterest.Attributes["MaxOperatingRange"].Value))
            {
                UInt32 range = 0;
                if (UInt32.TryParse(sectionOfInterest.Attributes["MaxOperatingRange"].Value, out range))
                {
                    if (range > ProductSettings.GetMaximumOperatingRangePossible())
                    {
                        range = ProductSettings.GetMaximumOperatingRangePossible();
                    }
                    m_EnvironmentalManger.MaximumRange = range;
                    XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.MaxOperatingRange, range);
                }
                else
                {
                    string errorMessage = " The Set command contained an invalid attribute value : " + sectionOfInterest.Attributes["MaxOperatingRange"].Value;
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                }
            }
            else //Empty string not a valid value
            {
                string errorMessage = " The Set command contained an empty attribute value ";
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
            }
        }
        /// <summary>
        /// Stores the surface sound speed and switches the method to UseSurfaceSpeed. The number is
        /// parsed with the invariant culture and any parsed value is accepted; empty or unparsable
        /// text gets a syntax error.
        /// </summary>
        private void ProcessSurfaceSoundSpeed(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            if (false == String.IsNullOrEmpty(sectionOfInterest.Attributes[XmlLabels.SurfaceSoundSpeed].Value))
            {
                double surfaceSpeed = 0.0;
                if (double.TryParse(sectionOfInterest.Attributes[XmlLabels.SurfaceSoundSpeed].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out surfaceSpeed))
                {
                    m_EnvironmentalManger.SurfaceSoundSpeed = surfaceSpeed;
                    m_EnvironmentalManger.SoundSpeedMethod = SoundSpeedMethod.UseSurfaceSpeed;
                    XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.SurfaceSoundSpeed, surfaceSpeed);
                }
                else
                {
                    string errorMessage = " The Set command contained an invalid attribute value : " + sectionOfInterest.Attributes[XmlLabels.SurfaceSoundSpeed].Value;
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                }
            }
            else //Empty string not a valid value
            {
                string errorMessage = " The Set command contained an empty attribute value ";
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
            }
        }
        /// <summary>
        /// Uses the same parsing and error handling as ProcessSurfaceSoundSpeed, storing the value
        /// as the mean sound speed.
        /// </summary>
        private void ProcessMeanSoundSpeed(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement environment, XmlElement returnErrors)
        {
            if (false == String.IsNullOrEmpty(sectionOfInterest.Attributes[XmlLabels.MeanSoundSpeed].Value))
            {
                double meanSpeed = 0.0;
                if (double.TryParse(sectionOfInterest.Attributes[XmlLabels.MeanSoundSpeed].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out meanSpeed))
                {
                    m_EnvironmentalManger.MeanSoundSpeed = meanSpeed;
                    m_EnvironmentalManger.SoundSpeedMethod = SoundSpeedMethod.UseSurfaceSpeed;
                    XMLHelper.SaveAttribute(ref returnDoc, ref environment, XmlLabels.MeanSoundSpeed, meanSpeed);
                }
                else
                {
                    string errorMessage = " The Set command contained an invalid attribute value : " + sectionOfInterest.Attributes[XmlLabels.MeanSoundSpeed].Value;
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                }
            }
            else //Empty string not a valid value
            {
                string errorMessage = " The Set command contained an empty attribute value ";
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
            }
        }
        /// <summary>
        /// For each child of Objects, finds the reference frame from the child's short-form UID,
        /// renames it when a different Name is given, then passes the child to
        /// ProcessJobObjectCommand. A beacon is renamed through SetBeaconPrefix on its device
        /// reference frame, anything else through SetName. An exception on one child is logged and
        /// skips the remaining children.
        /// </summary>
        private void ProcessJobObjectsCommand(XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement job, XmlElement returnErrors)
        {
            try
            {
                //First create an element for return doc
                XmlElement objects = returnDoc.CreateElement(XmlLabels.Objects);
                job.AppendChild(objects);

                if (null != sectionOfInterest && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement innerCommand in sectionOfInterest.ChildNodes)
                    {
                        ReferenceFrameUID rfUID = RCHelpers.LoadUIDFromXMLUsingShortForm(innerCommand) as ReferenceFrameUID;
                        IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                        // Because the current name is the default, a missing Name attribute leaves
                        // the name unchanged.
                        string sDefaultName = rf.GetName();

                        string sRFName = XMLHelper.LoadAttribute(innerCommand, XmlLabels.Name, sDefaultName);
                        if (rf.GetName() != sRFName)
                        {
                            if (rfUID is BeaconDeviceUID)
                            {
                                // Setting the beacon name (at job level)
                                IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;
                                drf.SetBeaconPrefix(sRFName);
                            }
                            else
                            {
                                rf.SetName(sRFName);
                            }
                        }
                        // The rename happens first, so the reply object written next carries the
                        // new name.
                        ProcessJobObjectCommand(rfUID, innerCommand, returnDoc, objects, returnErrors);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes a reply Object element with the frame's UID and name, then hands each Properties
        /// child to ProcessPropertiesCommand. Other children are ignored, and an element with no
        /// Properties child only gets the UID and name back.
        /// </summary>
        private void ProcessJobObjectCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objects, XmlElement returnErrors)
        {
            try
            {
                XmlElement objct = returnDoc.CreateElement(XmlLabels.Object);
                objects.AppendChild(objct);
                
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                // The reply identifies the object by the frame's own UID in short form and its
                // name after any rename.
                RCHelpers.SaveUIDToXMLUsingShortForm(ref returnDoc, ref objct, rf.GetUID());
                XMLHelper.SaveAttribute(ref returnDoc, ref objct, XmlLabels.Name, rf.GetName());

                if (null != sectionOfInterest && sectionOfInterest.ChildNodes.Count > 0)
                {
                    foreach (XmlElement innerCommand in sectionOfInterest.ChildNodes)
                    {
                        if (innerCommand.Name == XmlLabels.Properties)
                        {
                            ProcessPropertiesCommand(rfUID, innerCommand, returnDoc, objct, returnErrors);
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
        /// Maps a channel description to ChannelEnumerate and returns UNASSIGNED when the helper
        /// returns null or throws, so callers only need to test for UNASSIGNED.
        /// </summary>
        private ChannelEnumerate GetChannelEnumerateFromString(string sChannelEnumerate)
        {
            ChannelEnumerate channelEnumerate = ChannelEnumerate.UNASSIGNED;

            try
            {
                Enum returnValue = EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), sChannelEnumerate);
                
                if (returnValue != null)
                {
                    channelEnumerate = (ChannelEnumerate)returnValue;
                }
            }
            catch 
            {
                // do nothing;
            }

            return channelEnumerate;
        }

        /// <summary>
        /// Applies the attributes of one Properties element to a reference frame and its device.
        /// Frame-level settings such as state, update rate, manual depth, orientation and cloak
        /// take effect at once. Device settings are collected as DeviceProperties objects and sent
        /// together at the end in one UpdateDeviceProperties call. An exception stops the rest,
        /// sends none of the collected device settings, and keeps frame changes already made.
        /// </summary>
        private void ProcessPropertiesCommand(ReferenceFrameUID rfUID, XmlElement sectionOfInterest, XmlDocument returnDoc, XmlElement objct, XmlElement returnErrors)
        {
            try
            {
                // The reply Properties element is created detached and attached later only if
                // something was written to it.
                XmlElement properties = returnDoc.CreateElement(XmlLabels.Properties);

                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);

                // bSetPerformed records whether any attribute was applied, and bPresent is reused
                // for each attribute's presence check in turn.
                bool bSetPerformed = false;
                bool bPresent = false;
                //First DeviceReferenceFrame properties:

                List<DeviceProperties> devicePropertiesToModify = new List<DeviceProperties>();

                //The following properties are relevent only to DRF is not HullMountTransc, not ShipRF and if not spoofed nor hardwired
                if ((rfUID is BeaconDeviceUID) || (rfUID is VehicleReferenceFrameUID))
                {
                    // Beacon-only settings; each looks for properties already queued for this UID,
                    // so several attributes end up on one object instead of separate ones.
                    if (rfUID is BeaconDeviceUID)
                    {
                        bool bSkipTelemetrySet = false;
                        //1) Telemetry skip;
                        bool bSkipTelemetry = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.SkipTelemetry, out bSkipTelemetrySet);
                        // If we're setting the interrogation we'd want to ignore the skip telemetry unless told otherwise;
                        if (bSkipTelemetrySet == false)
                        {
                            // When SkipTelemetry is absent it defaults to true, and most beacon
                            // settings below copy it into ForceSettings; SkipTelemetry="false"
                            // makes those settings queue with ForceSettings false.
                            bSkipTelemetry = true;
                        }

                        //2) BeaconInterrogate;
                        string beaconInterrogateValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconInterrogate, out bPresent);
                        // Interrogate channel changes only apply to Type 4 beacons; an unknown
                        // beacon, another beacon type or an unmapped channel each add a syntax
                        // error and log it.
                        if (bPresent)
                        {
                            IDevice device = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID);
                            IBeacon beacon = device as IBeacon;
                            if (beacon != null)
                            {
                                BeaconProperties beaconProperties = beacon.GetCurrentSettings();
                                if (beacon.IsType4Beacon())
                                {
                                    ChannelEnumerate channelEnumerate = GetChannelEnumerateFromString(beaconInterrogateValue);

                                    if (channelEnumerate != ChannelEnumerate.UNASSIGNED)
                                    {
                                        // The interrogate channel keeps the band of the beacon's
                                        // current interrogate channel, and the reply channel is
                                        // derived from it and the beacon's address.
                                        IChannel interrogateChannel = FrequencyChart.GetChannelFromEnum(channelEnumerate, beaconProperties.InterrogateChannel.Band);
                                        IChannel replyChannel = FrequencyChart.GetReplyChannelFromInterrogate(interrogateChannel, beaconProperties.Address.Value);

                                        // These settings come from their own GetCurrentSettings
                                        // call and are queued; later attributes find them by UID
                                        // and add to the same object.
                                        BeaconProperties bp = beacon.GetCurrentSettings();
                                        if (bp != null)
                                        {
                                            bp.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                            bp.ForceSettings = bSkipTelemetry;
                                            bp.IsFullySet = true;

                                            bp.InterrogateChannel = interrogateChannel;
                                            bp.ReplyChannel = replyChannel;

                                            // Wideband navigation channels set WBS interrogate
                                            // mode; every other channel type sets Narrowband.
                                            if (interrogateChannel.ChannelType == typeof(WidebandNavigationChannel))
                                            {
                                                bp.InterrogateMode = InterrogateMode.WBS;
                                            }
                                            else
                                            {
                                                bp.InterrogateMode = InterrogateMode.Narrowband;
                                            }
                                        }
                                        
                                        devicePropertiesToModify.Add(bp);

                                        (beacon as IBeacon).SkipTelemetry = false;

                                        XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconInterrogate, beaconInterrogateValue);
                                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.BeaconInterrogate + " " + beaconInterrogateValue);

                                        bSetPerformed = true;
                                    }
                                    else
                                    {
                                        string errorMessage = " The Interrogate Channel was not valid.";
                                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                                    }
                                }
                                else
                                {
                                    string errorMessage = " This command only works for Type4 Beacons";
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                                }
                            }
                            else
                            {
                                string errorMessage = " This specified beacon does not exist";
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                            }
                        }

                        //3) TurnaroundTime;
                        string beaconTATValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TAT, out bPresent);
                        // Turnaround time is parsed with the invariant culture, so "0.5" always
                        // means one half. Text that is not a number makes double.Parse throw,
                        // which sends the method to its catch with none of the queued settings
                        // sent.
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            // Reuses this beacon's queued properties if an earlier attribute
                            // created them; otherwise the current settings are fetched and queued
                            // below.
                            BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                            if (beacon != null)
                            {
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }
                                double beaconTAT = double.Parse(beaconTATValue, CultureInfo.InvariantCulture);
                                beaconProperties.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                beaconProperties.TurnAroundTime = beaconTAT;
                                beaconProperties.ForceSettings = bSkipTelemetry;
                                // The Contains check keeps the object in the batch only once,
                                // however many attributes change it.
                                if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                {
                                    devicePropertiesToModify.Add(beaconProperties);
                                }

                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TAT, beaconTAT);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TAT + " " + beaconTAT.ToString());
                            }
                            // Marked as applied even when no beacon was found, so a missing device
                            // does not lead to the no-valid-properties error.
                            bSetPerformed = true;
                        }

                        //4) BeaconPower;
                        string beaconPowerValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconPower, out bPresent);
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                            if (beacon != null)
                            {
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }

                                // The power text must match a Transmit_Power description; when the
                                // helper returns no Transmit_Power value, the cast throws and the
                                // method ends at its catch.
                                Transmit_Power power = (Transmit_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Power), beaconPowerValue);
                                beaconProperties.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                beaconProperties.BeaconRangingPower = power;
                                beaconProperties.ForceSettings = bSkipTelemetry;
                                if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                {
                                    devicePropertiesToModify.Add(beaconProperties);
                                }

                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconPower, beaconPowerValue);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.BeaconPower + " " + beaconPowerValue);
                            }
                            bSetPerformed = true;
                        }

                        //5) BeaconGain
                        string beaconGainValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.BeaconGain, out bPresent);
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                            if (beacon != null)
                            {
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }
                                // Gain uses the same description mapping for Gain_Levels, and
                                // unmatched text ends the method the same way as for beacon power.
                                Gain_Levels gain = (Gain_Levels)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Gain_Levels), beaconGainValue);
                                beaconProperties.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                beaconProperties.BeaconReceiveGain = gain;
                                beaconProperties.ForceSettings = bSkipTelemetry;
                                if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                {
                                    devicePropertiesToModify.Add(beaconProperties);
                                }

                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BeaconGain, beaconGainValue);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.BeaconGain + " " + beaconGainValue);
                            }
                            bSetPerformed = true;
                        }

                        //6) BatteryOverride;
                        bool batteryOverrideValue = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.BatteryOverride, out bPresent);
                        if (bPresent)
                        {
                            BeaconProperties beaconProperties;
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;
                            
                            if (beacon != null)
                            {
                                // Battery override is written straight into the beacon's desired
                                // settings and BatteryTiltOverride is called with false; nothing
                                // is added to the batch for this attribute.
                                beacon.GetDesiredSettings().BatteryTiltFlagOverride = batteryOverrideValue;
                                beacon.BatteryTiltOverride(false);
                                
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.BatteryOverride, batteryOverrideValue);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.BatteryOverride + " " + batteryOverrideValue);
                            }
                            bSetPerformed = true;
                        }

                        //7) BeaconActivityTime;
                        string beaconActivityValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.ActivityTime, out bPresent);
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                            if (beacon != null)
                            {
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }
                                beaconProperties.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                // Activity time must be an integer; int.Parse throws otherwise,
                                // ending the method at its catch.
                                beaconProperties.ActivityTime = int.Parse(beaconActivityValue);
                                beaconProperties.ForceSettings = bSkipTelemetry;
                                if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                {
                                    devicePropertiesToModify.Add(beaconProperties);
                                }

                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ActivityTime, beaconActivityValue);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.ActivityTime + " " + beaconActivityValue);
                            }
                            bSetPerformed = true;
                        }

                        //8) DataReplyType
                        string dataReplyTypeValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.DataReplyType, out bPresent);
                        // DataReplyType accepts the PP depth, PP angle and WB3 depth labels; any
                        // other text sets No_data_available, and the reply reports that value's
                        // text rather than the input.
                        if (bPresent)
                        {   // new in 18.01
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                            if (beacon != null)
                            {
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }

                                CompattDataReplyType reply = CompattDataReplyType.NoPayload;

                                if (dataReplyTypeValue == XmlLabels.DataReplyType_PPDepth)
                                {
                                    reply = CompattDataReplyType.EnablePulsePositionDepth;
                                }
                                else if (dataReplyTypeValue == XmlLabels.DataReplyType_PPAngle)
                                {
                                    reply = CompattDataReplyType.PulsedPositionalDataAngle;
                                }
                                else if (dataReplyTypeValue == XmlLabels.DataReplyType_WB3Depth)
                                {
                                    reply = CompattDataReplyType.WB3Depth;
                                }

                                beaconProperties.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                beaconProperties.DataReplyType = reply;
                                beaconProperties.ForceSettings = bSkipTelemetry;
                                if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                {
                                    devicePropertiesToModify.Add(beaconProperties);
                                }

                                string returnMessage = XmlLabels.DataReplyTypeToString(reply);
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.DataReplyType, returnMessage);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.DataReplyType + " " + returnMessage);
                            }
                            bSetPerformed = true;
                        }
                        else
                        {
                            //REMO99 3.2.5 This is for type 3 Beacon
                            string pulsePositionMode = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.PulsePositionMode, out bPresent);
                            // PulsePositionMode is only read when DataReplyType is absent, so
                            // DataReplyType wins when both are sent. "depth" and "angle" match in
                            // any case, anything else sets No_data_available, and the reply echoes
                            // the input text.
                            if (bPresent)
                            {
                                IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                                BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                                if (beacon != null)
                                {
                                    if (beaconProperties == null)
                                    {
                                        beaconProperties = beacon.GetCurrentSettings();
                                    }

                                    CompattDataReplyType reply = CompattDataReplyType.NoPayload;

                                    if (pulsePositionMode.ToUpper() == "DEPTH")
                                    {
                                        reply = CompattDataReplyType.EnablePulsePositionDepth;
                                    }
                                    else if (pulsePositionMode.ToUpper() == "ANGLE")
                                    {
                                        reply = CompattDataReplyType.PulsedPositionalDataAngle;
                                    }

                                    beaconProperties.CommandMode = CommandMode.Store_and_Execute_v2_Plus_SMS;
                                    beaconProperties.DataReplyType = reply;
                                    beaconProperties.ForceSettings = bSkipTelemetry;
                                    if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                    {
                                        devicePropertiesToModify.Add(beaconProperties);
                                    }

                                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.PulsePositionMode, pulsePositionMode);
                                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.PulsePositionMode + " " + pulsePositionMode);
                                }
                                bSetPerformed = true;
                            }
                        }

                        //9) TransceiverPower;
                        string transceiverPowerValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TransceiverPower, out bPresent);
                        // Transceiver power maps one description to both the ranging power and the
                        // telemetry power enums.
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            if (beacon != null)
                            {
                                BeaconProperties beaconProperties = null;
                                // The first queued entry is taken rather than a search by UID; in
                                // this branch every queued entry belongs to this beacon.
                                if (devicePropertiesToModify.Count > 0)
                                {
                                    beaconProperties = devicePropertiesToModify[0] as BeaconProperties;
                                }
                                else
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }

                                if (beaconProperties != null)
                                {
                                    // Unlike most beacon settings above, this forces the settings
                                    // and marks them fully set regardless of SkipTelemetry.
                                    beaconProperties.ForceSettings = true;
                                    beaconProperties.IsFullySet = true;

                                    Range_Power rangingPower = (Range_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), transceiverPowerValue);
                                    Telemetry_Power telemetryPower = (Telemetry_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Power), transceiverPowerValue);
                                    beaconProperties.TransceiverRangingPower = rangingPower;
                                    beaconProperties.TelemetryPower = telemetryPower;
                                    if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                    {
                                        devicePropertiesToModify.Add(beaconProperties);
                                    }
                                }

                                beacon.SkipTelemetry = false;

                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TransceiverPower, transceiverPowerValue);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TransceiverPower + " " + transceiverPowerValue);
                                bSetPerformed = true;
                            }
                        }

                        //10) TransceiverGain;
                        string transceiverGainValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TransceiverGain, out bPresent);
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            if (beacon != null)
                            {
                                BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }

                                if (beaconProperties != null)
                                {
                                    beaconProperties.ForceSettings = true;
                                    beaconProperties.IsFullySet = true;

                                    // A gain that is not an integer stores -1 for both telemetry
                                    // and transceiver gain instead of raising an error, and the
                                    // reply still echoes the raw text.
                                    int transceiverGain = int.MinValue;
                                    if (int.TryParse(transceiverGainValue, out transceiverGain))
                                    {
                                        beaconProperties.TelemetryGain = transceiverGain;
                                        beaconProperties.TransceiverGain = transceiverGain;
                                    }
                                    else
                                    {
                                        beaconProperties.TelemetryGain = -1;
                                        beaconProperties.TransceiverGain = -1;
                                    }

                                    if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                    {
                                        devicePropertiesToModify.Add(beaconProperties);
                                    }
                                }

                                beacon.SkipTelemetry = false;

                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TransceiverGain, transceiverGainValue);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TransceiverGain + " " + transceiverGainValue);
                                bSetPerformed = true;
                            }
                        }

                        //11) SmsSpareDigits;
                        string smsSpareDigitsValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.SmsSpareDigits, out bPresent);
                        // SMS spare digits must parse as an unsigned 16-bit number no greater than
                        // 1023, so "0" to "1023" are accepted while "1024" or "-1" get a syntax
                        // error. In both cases the beacon's properties are queued with
                        // ForceSettings and IsFullySet set.
                        if (bPresent)
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            if (beacon != null)
                            {
                                BeaconProperties currentSettings = beacon.GetCurrentSettings();
                                currentSettings.ForceSettings = true;
                                currentSettings.IsFullySet = true;

                                ushort smsSpareDigits;
                                bool bParsed = ushort.TryParse(smsSpareDigitsValue, out smsSpareDigits);
                                BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                                if (bParsed && (smsSpareDigits <= 1023))
                                {
                                    if (beaconProperties == null)
                                    {
                                        beaconProperties = beacon.GetCurrentSettings();
                                    }

                                    if (beaconProperties != null)
                                    {
                                        beaconProperties.SMSSpareDigits = smsSpareDigits;
                                        if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                        {
                                            devicePropertiesToModify.Add(beaconProperties);
                                        }
                                    }

                                    beacon.SkipTelemetry = false;

                                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.SmsSpareDigits, smsSpareDigitsValue);
                                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SmsSpareDigits + " " + smsSpareDigitsValue);
                                    bSetPerformed = true;
                                }
                                else
                                {
                                    string errorMessage = " out of range value. Please enter a value between 000 and 1023";
                                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);

                                    if (beaconProperties == null)
                                    {
                                        beaconProperties = beacon.GetCurrentSettings();
                                    }
                                }

                                if (beaconProperties != null)
                                {
                                    beaconProperties.ForceSettings = true;
                                    beaconProperties.IsFullySet = true;
                                    if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                    {
                                        devicePropertiesToModify.Add(beaconProperties);
                                    }
                                }
                            }
                        }

                        //12) Telemetry speeds;
                        string transmitTelemetrySpeedValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TransmitTelemetrySpeed, out bPresent);
                        // Both telemetry speeds must be non-empty to apply; when either is
                        // missing, the other is ignored without an error.
                        string receiveTelemetrySpeedValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.ReceiveTelemetrySpeed, out bPresent);
                        if (!String.IsNullOrEmpty(transmitTelemetrySpeedValue) && !String.IsNullOrEmpty(receiveTelemetrySpeedValue))
                        {
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            if (beacon != null)
                            {
                                BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }

                                // ForceSettings follows SkipTelemetry here, while IsFullySet is
                                // always set, even if the numbers then fail to parse.
                                beaconProperties.ForceSettings = bSkipTelemetry;
                                beaconProperties.IsFullySet = true;

                                int transmitSpeed;
                                int receiveSpeed;
                                if (int.TryParse(transmitTelemetrySpeedValue, out transmitSpeed) && int.TryParse(receiveTelemetrySpeedValue, out receiveSpeed))
                                {
                                    // The integers are cast straight to the enum types, so each
                                    // number is taken as the enum's underlying value; the receive
                                    // log line prints the enum, the others the numbers.
                                    Transmit_Telemetry transmitTelemetry = (Transmit_Telemetry)transmitSpeed;
                                    Receive_Telemetry receiveTelemetry = (Receive_Telemetry)receiveSpeed;
                                    beaconProperties.TransmitTelemetrySpeed = transmitTelemetry;
                                    beaconProperties.ReceiveTelemetrySpeed = receiveTelemetry;
                                    if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                    {
                                        devicePropertiesToModify.Add(beaconProperties);
                                    }

                                    beacon.SkipTelemetry = false;

                                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TransmitTelemetrySpeed, transmitSpeed);
                                    XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ReceiveTelemetrySpeed, receiveSpeed);
                                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TransmitTelemetrySpeed + " " + transmitSpeed.ToString());
                                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.ReceiveTelemetrySpeed + " " + receiveTelemetry.ToString());
                                    bSetPerformed = true;
                                }
                            }
                        }
                    }

                    // Tracking state;
                    State state = XMLHelper.LoadEnumAttribute<State>(sectionOfInterest, XmlLabels.State, out bPresent);
                    // State applies to both beacon and vehicle frames at once; the reply and log
                    // read the state back from the frame, so they show what the frame holds
                    // afterwards.
                    if (bPresent)
                    {
                        rf.SetState(state);
                        XMLHelper.SaveEnumAttribute<State>(ref returnDoc, ref properties, XmlLabels.State, rf.GetState());
                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.State + " " + rf.GetState().ToString());
                        bSetPerformed = true;
                    }

                    // Telemetry tracking;
                    bool bTelemetryTracking = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.TelemetryTracking, out bPresent);
                    if (bPresent)
                    {
                        List<ITransceiver> transceivers = m_DeviceManagerCore.GetDeviceListByType<ITransceiver>();
                        // Telemetry tracking needs the first transceiver in the device list to
                        // expose a Type 4 interface; otherwise an operation error is added and
                        // bSetPerformed is left unchanged.
                        if ((transceivers.Count == 0) || (transceivers[0].GetType4DeviceInterface() == null))
                        {
                            string errorMessage = " You must use a 6G transceiver to use TelemetryTracking.";
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.OperationError, errorMessage);
                            RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.OperationError + errorMessage);
                        }
                        else
                        {
                            // bSetPerformed is set below even when no beacon is found for this
                            // UID.
                            IBeacon beacon = m_DeviceManagerCore.GetDevice(rfUID as DeviceUID) as IBeacon;
                            BeaconProperties beaconProperties = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as BeaconProperties;

                            if (beacon != null)
                            {
                                if (beaconProperties == null)
                                {
                                    beaconProperties = beacon.GetCurrentSettings();
                                }
                                beaconProperties.SmsTrackingEnabled = bTelemetryTracking;
                                if (devicePropertiesToModify.Contains(beaconProperties) == false)
                                {
                                    devicePropertiesToModify.Add(beaconProperties);
                                }

                                // The reply reads SmsTrackingEnabled from a new GetCurrentSettings
                                // call, not from the queued object.
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TelemetryTracking, beacon.GetCurrentSettings().SmsTrackingEnabled);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TelemetryTracking + " " + beacon.GetCurrentSettings().SmsTrackingEnabled.ToString());
                            }
                            bSetPerformed = true;
                        }
                    }

                    // Update rate;
                    double updateRate = XMLHelper.LoadDoubleAttribute(sectionOfInterest, XmlLabels.UpdateRate, out bPresent);
                    // The update rate is applied to the frame at once and echoed as read back,
                    // written in the log with the invariant culture.
                    if (bPresent)
                    {
                        rf.SetUpdateRateSeconds(updateRate);
                        XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.UpdateRate, rf.GetUpdateRateSeconds());
                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.UpdateRate + " " + rf.GetUpdateRateSeconds().ToString(CultureInfo.InvariantCulture));
                        bSetPerformed = true;
                    }

                    // Manual depth aiding;
                    bool bManualDepthEnabled = XMLHelper.LoadBoolAttribute(sectionOfInterest, XmlLabels.ManualDepthEnabled, out bPresent);
                    // Enabling manual depth needs a ManualDepth attribute in the same element,
                    // while disabling needs nothing more.
                    if (bPresent)
                    {
                        if (bManualDepthEnabled)
                        {
                            // From here bPresent refers to the ManualDepth attribute, no longer to
                            // ManualDepthEnabled.
                            double manualDepth = XMLHelper.LoadDoubleAttribute(sectionOfInterest, XmlLabels.ManualDepth, out bPresent);
                            if (bPresent)
                            {
                                rf.EnableManualDepth(manualDepth);
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ManualDepth, rf.GetManualDepth());
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ManualDepthEnabled, rf.IsManualDepthEnabled());
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.ManualDepth + " " + rf.GetManualDepth().ToString(CultureInfo.InvariantCulture) + " " + rf.IsManualDepthEnabled().ToString());
                                bSetPerformed = true;
                            }
                            else
                            {
                                string errorMessage = " Attempt to enable manual depth aiding without specifying a depth";
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                            }
                        }
                        else
                        {
                            rf.DisableManualDepth();
                            XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.ManualDepthEnabled, rf.IsManualDepthEnabled());
                            RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.ManualDepth + " " + rf.IsManualDepthEnabled().ToString());
                            bSetPerformed = true;
                        }
                    }
                }

                //Transceiver Properties:
                if (rfUID is DeviceUID && !(rfUID is BeaconDeviceUID) && (rfUID is TransceiverDeviceUID))
                {
                    //1) Cloak;
                    string cloakType = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TcvrTxRxMode, out bPresent);
                    // Transceiver settings. TcvrTxRxMode must be an exact TxRxMode member name,
                    // because Enum.Parse here is case-sensitive and throws on an unknown name,
                    // ending the method at its catch.
                    if (bPresent)
                    {
                        //{ AcOn = 1, AoOff = 2, AcOff_AoOff = 3 }
                        TxRxMode mode = (TxRxMode)Enum.Parse(typeof(TxRxMode), cloakType);
                        // Only AcOff_AoOff cloaks the transceiver's reference frame; AcOn and
                        // AoOff leave it uncloaked.
                        bool bEnable = (mode != TxRxMode.Disabled);
                        rf.SetCloak(!bEnable);

                        TransceiverProperties transceiver = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as TransceiverProperties;

                        // When no transceiver properties are queued yet, the device's default
                        // properties are used as the base, not its current settings.
                        transceiver = transceiver ?? m_DeviceManagerCore.GetDevice(rfUID as DeviceUID).GetDefaultProperties<TransceiverProperties>();

                        if (null != transceiver)
                        {
                            transceiver.TxRxMode = mode;
                        }
                        if (devicePropertiesToModify.Contains(transceiver) == false)
                        {
                            devicePropertiesToModify.Add(transceiver);
                        }

                        XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TcvrTxRxMode, cloakType);
                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TcvrTxRxMode + " " + cloakType);
                        bSetPerformed = true;
                    }

                    //2) Global address;
                    bool bSmsGlobalAddressPresent = XMLHelper.IsAttributePresent(sectionOfInterest, XmlLabels.SmsGlobalPayload);
                    // The payload is uppercased before validation, so "1a" and "1A" are stored
                    // alike.
                    string globalAddressValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.SmsGlobalPayload, out bPresent).ToUpper();
                    // An empty payload is accepted as given, and a non-empty one must validate;
                    // ValidatePayload zero-pads it in place, so "1A" is stored and echoed as
                    // "001A". An absent attribute does nothing.
                    if (bSmsGlobalAddressPresent && (String.IsNullOrEmpty(globalAddressValue) || ValidatePayload(ref globalAddressValue)))
                    {
                        TransceiverProperties transceiver = devicePropertiesToModify.FirstOrDefault(x => x.DeviceUID == rfUID) as TransceiverProperties;

                        // This uses the same base as the mode above, so a mode and a payload in
                        // one element share one queued object.
                        transceiver = transceiver ?? m_DeviceManagerCore.GetDevice(rfUID as DeviceUID).GetDefaultProperties<TransceiverProperties>();

                        if (null != transceiver)
                        {
                            transceiver.SmsGlobalPayload = globalAddressValue;
                        }
                        if (devicePropertiesToModify.Contains(transceiver) == false)
                        {
                            devicePropertiesToModify.Add(transceiver);
                        }

                        XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.SmsGlobalPayload, globalAddressValue);
                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SmsGlobalPayload + " " + globalAddressValue);
                        bSetPerformed = true;
                    }
                    else if(bSmsGlobalAddressPresent && !String.IsNullOrEmpty(globalAddressValue))
                    {
                        // Reached only for a present, non-empty payload that failed validation,
                        // such as "12345" or "GG".
                        string errorMessage = " Wrong format, must be 4 or less digit long (valid range 0-FFFF)";
                        AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage );
                        RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                    }

                    //REMO 98 2.4 Sensor rotation
                    bool bHeadingPresent;
                    bool bRollPresent;
                    bool bPitchPresent;
                    string headingValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TcrvToShipCorrectionHeading, out bHeadingPresent);
                    string rollValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TcrvToShipCorrectionRoll, out bRollPresent);
                    string pitchValue = XMLHelper.LoadStringAttribute(sectionOfInterest, XmlLabels.TcrvToShipCorrectionPitch, out bPitchPresent);

                    // Orientation corrections need heading, roll and pitch together; sending only
                    // some of them adds a syntax error and applies none.
                    if (bHeadingPresent || bRollPresent || bPitchPresent)
                    {
                        if (bHeadingPresent && bRollPresent && bPitchPresent)
                        {
                            double pitchDouble = 0;
                            double rollDouble = 0;
                            double headingDouble = 0;
                            // This flag is set to true when any non-empty value fails to parse;
                            // the orientation is applied only if it is still false.
                            bool conversionSuccessful = false;

                            // An empty value is not parsed and stays 0, so heading "1.5", roll ""
                            // and pitch "0.2" apply pitch 0.2, roll 0 and heading 1.5.
                            if (!string.IsNullOrEmpty(pitchValue) && !double.TryParse(pitchValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pitchDouble))
                            {
                                conversionSuccessful = true;
                            }
                            if (!string.IsNullOrEmpty(rollValue) && !double.TryParse(rollValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out rollDouble))
                            {
                                conversionSuccessful = true;
                            }
                            if (!string.IsNullOrEmpty(headingValue) && !double.TryParse(headingValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out headingDouble))
                            {
                                conversionSuccessful = true;
                            }

                            if (false == conversionSuccessful)
                            {
                                // SetOrientation takes pitch, roll and heading in that order.
                                rf.SetOrientation(pitchDouble, rollDouble, headingDouble);
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TcrvToShipCorrectionPitch, pitchDouble);
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TcrvToShipCorrectionRoll, rollDouble);
                                XMLHelper.SaveAttribute(ref returnDoc, ref properties, XmlLabels.TcrvToShipCorrectionHeading, headingDouble);
                                
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TcrvToShipCorrectionPitch + " " + pitchDouble.ToString());
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TcrvToShipCorrectionRoll + " " + rollDouble.ToString());
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.TcrvToShipCorrectionHeading + " " + headingDouble.ToString());

                                bSetPerformed = true;
                            }
                            else
                            {
                                string errorMessage = "Some properties have an invalid format";
                                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                                RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                            }
                        }
                        else
                        {
                            string errorMessage = "Missing Attibutes";
                            AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                            RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                        }
                    }
                }

                //Attach the properties element to the xml return doc, only if we performed a (valid?) set of one or more properties
                if (properties.ChildNodes.Count > 0 || properties.Attributes.Count > 0)
                {
                    // The Properties element is attached only when at least one attribute was
                    // written to it.
                    objct.AppendChild(properties);
                }

                // A Properties element in which nothing was applied gets this error on top of any
                // specific errors above; after this, any queued device settings are sent in one
                // batch.
                if (false == bSetPerformed)
                {
                    string errorMessage = " The Set command did not specify any valid properties to set";
                    AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                    RemoteControl.LogUserTransaction("SET " + rf.GetName() + " " + XmlLabels.SyntaxError + errorMessage);
                }

                //Finally attempt to set device properties:
                if (devicePropertiesToModify.Count > 0)
                {
                    //REMO54 New here; new in 18.01
                    m_DeviceManagerCore.GetPropertyController().UpdateDeviceProperties(devicePropertiesToModify);
                }
            }
            catch (Exception ex)
            {
                // The exception message goes back to the client as a syntax error and is logged;
                // when the exception comes before the batch send, none of the queued device
                // settings reach the property controller.
                string errorMessage = " Exception occurred when setting property:\r\n" + ex.Message;
                AddErrorToReturnDoc(returnDoc, returnErrors, XmlLabels.SyntaxError, errorMessage);
                RemoteControl.LogUserTransaction("SET  " + XmlLabels.SyntaxError + errorMessage);
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Checks a hex payload of up to four digits, padding shorter input on the left with zeros;
        /// the padded text is written back through the ref parameter even when it then fails to
        /// match.
        /// </summary>
        private bool ValidatePayload(ref string payload)
        {
            bool isValid = false;

            // The pattern finds four hex digits anywhere in the text, so the length checks below
            // are what limit the whole payload to four characters.
            Regex reLocalRMSGlobalAddress = new Regex(@"(?<Payload>[0-9a-fA-F]{4})",
                                                                    RegexOptions.Multiline | RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

            // Longer input is rejected outright, so "12345" fails without being matched.
            if (payload.Length == m_nRequiredPayloadLength)
            {
                if (reLocalRMSGlobalAddress.IsMatch(payload))
                {
                    isValid = true;
                }
            }
            else
            {
                // Test if adding zeros would allow us to then succeed validating the payload;
                int nPayloadLength = payload.Length;
                if(nPayloadLength < m_nRequiredPayloadLength)
                {
                    int nRequiredZeros = m_nRequiredPayloadLength - nPayloadLength;
                    // Example: "7F" gets two zeros and becomes "007F", which matches; "Z" becomes
                    // "000Z" and fails.
                    payload = payload.Insert(0, new string('0', nRequiredZeros));

                    if (reLocalRMSGlobalAddress.IsMatch(payload))
                    {
                        isValid = true;
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Adds one Error element to the error list, with the category, such as SyntaxError or
        /// OperationError, as the attribute name and the description as its value; a failure here
        /// is only logged.
        /// </summary>
        private void AddErrorToReturnDoc(XmlDocument returnDoc, XmlElement returnErrors, string errorAttr, string description)
        {
            try
            {
                //First create an error element for return doc
                XmlElement error = returnDoc.CreateElement(XmlLabels.Error);
                XMLHelper.SaveAttribute(ref returnDoc, ref error, errorAttr, description);
                returnErrors.AppendChild(error);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

    }
}
