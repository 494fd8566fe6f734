/*
 * Holds the acoustic environment for a tracker and answers sound-speed queries for ranging and ray
 * direction. Each query starts from the stored mean or surface speed. Depending on
 * SoundSpeedMethod, the loaded tracker profile (eSoundSensor) or the latest reading from a
 * subscribed sound velocity sensor (the conical-mode method) overrides that speed. Once a device
 * provider is set, its add, remove and operational-status events drive which GPS supplies the
 * pressure-to-depth latitude, and they raise or clear a no-GPS alarm. Every speed, range or
 * latitude setter pushes a fresh EnvironmentalData snapshot to the provider, and the whole state
 * round-trips through job XML.
 */
#region Using Directives

using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;

using Ixmebex.AlarmModel;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SSProfile;
using Ixmebex.SystemManager;
using Ixmebex.UID;

#endregion

namespace Ixmebex.Environmental
{
    [Serializable]
    public partial class EnvironmentalManager : EverlastingMarshalByRefObject, IEnvironmentalManager, IArchive
    {
        #region Construction

        /// <summary>
        /// The profile object is created before _Initialise runs so that _Initialise can clear it.
        /// The tracker reference is kept for logging, alarms and building replacement profiles in
        /// LoadFromXML.
        /// </summary>
        public EnvironmentalManager(ITracker tracker)
        {
            m_tracker = tracker;

            m_ITrackerSSP = new TrackerSoundSpeedProfile(m_tracker);
            _Initialise();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Event IDs passed to WindowsEvent.Log when a query returns NaN, a profile-change relay
        /// throws, or a stored method name fails to parse. Each caller logs under its own ID, so
        /// the entry identifies which method produced it.
        /// </summary>
        private const int kiLogGetSvMethodError = 41103;
        private const int kiLogGetTransceiverSVMethodError = 41104;
        private const int kiLogGetAverageSVForRangeMethodError = 41105;
        private const int kiLogGetAverageSVForDirectionMethodError = 41106;
        private const int kiLogSSPChangeError = 41007;
        private const int kiLogParseSoundSpeedMethodError = 41006;

        /// <summary>
        /// Default salinity and temperature for both the mean and surface sound-speed inputs, and
        /// the fallbacks when job XML lacks those attributes.
        /// </summary>
        private const double iSVSalinity = 35d;
        private const double iSVTemperature = 4d;
        /// <summary>
        /// Fallback depth used only by LoadFromXML for the two sound-speed depth attributes;
        /// UpdateFromXML falls back to the static range field instead.
        /// </summary>
        private const double dDepth = 2000d;

        /// <summary>
        /// Mutable static defaults. _Initialise and the XML loaders reset the speeds and latitude
        /// to these values, and UpdateFromXML also uses the longitude default.
        /// </summary>
        private static double dSVmean = 1490d;
        private static double dSVsurface = 1490d;
        private static double dLatitude = 60d;
        private static double dLongitude = 0d;
        /// <summary>
        /// Static, so every instance shares it. _Initialise overwrites it from the ranging setting,
        /// and the instance field initializers below copy whatever value it holds at construction.
        /// The first instance starts with 2000 for the depth fields and the range, and _Initialise
        /// then replaces only the range.
        /// </summary>
        private static uint m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres = 2000u;
        /// <summary>
        /// Atmospheric pressure that LoadFromXML and UpdateFromXML apply when the attribute is
        /// absent; _Initialise does not reset pressure.
        /// </summary>
        private static double kiDefaultAtmosphericPressure_in_KPa = 100d;
        /// <summary>
        /// Depth threshold for GetSV. A query shallower than 30 m starts from the surface speed,
        /// and a deeper one starts from the mean speed.
        /// </summary>
        private static double m_dSurfaceSoundVelocityDepthLimitInMeters = 30d;

        /// <summary>
        /// The GPS chosen by the AutoLatLong setter. The status and removal handlers compare its
        /// UID with the affected device to detect that the latitude source has failed.
        /// </summary>
        private IDevice m_idevGPSCurrentlyUsedForPressureToDepthLatitude;
        /// <summary>
        /// True while auto latitude is on but no position device reports an available capability.
        /// The status handler uses it to tell that a recovery should clear alarms and re-run auto
        /// mode.
        /// </summary>
        private bool m_bNoOperationalGPSMode;
        /// <summary>
        /// Latest sound velocity sensor reading, stored only under the conical-mode method. The SV
        /// queries return its speed and log it through the tracker each time they use it.
        /// </summary>
        private ISoundSpeedObs m_MostRecentSoundSpeedObs;
        private ITracker m_tracker;
        private SoundSpeedMethod m_SoundSpeedMethod;
        private bool m_bAutoLatLongFromGps;
        private ITrackerSoundSpeedProfile m_ITrackerSSP;
        private EnvironmentalHelpers.SoundSpeedComputationFormula m_eSoundSpeedComputationFormula;
        private double m_dSurfaceComputedSoundSpeed;
        private double m_dMeanComputedSoundSpeed;
        private bool m_bComputedSurfaceSoundSpeed;
        private bool m_bComputedMeanSoundSpeed;
        /// <summary>
        /// UIDs that a no-GPS alarm was raised against. Every path that restores GPS clears the
        /// alarm for each entry and then empties the list. A UID can appear more than once if the
        /// alarm was raised repeatedly.
        /// </summary>
        private List<DeviceUID> m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm = new List<DeviceUID>();
        /// <summary>
        /// Fired by FireJobSave to ask the job owner to save; subscribers register through the
        /// IJobSaver members.
        /// </summary>
        protected readonly SuperDelegate m_JobUpdateEventDelegate = new SuperDelegate(JobUpdateEventDelegateName);
        /// <summary>
        /// Folder that holds the .cc profile files, resolved by _Initialise. It stays empty if no
        /// settings file could be opened.
        /// </summary>
        private string m_sSoundSpeedProfilePath = string.Empty;
        /// <summary>
        /// Sound velocity sensor UIDs in insertion order. When SoundSpeedMethod changes, only the
        /// first entry is subscribed or unsubscribed.
        /// </summary>
        private List<DeviceUID> m_SoundVelocitySensorList = new List<DeviceUID>();
        /// <summary>
        /// Salinity, temperature and depth inputs for the mean and surface speeds. They round-trip
        /// through job XML and are exposed as properties, and the depth fields start from the
        /// static range value at construction.
        /// </summary>
        private double m_dMeanSoundSpeedSalinity = iSVSalinity;
        private double m_dMeanSoundSpeedTemperature = iSVTemperature;
        private double m_dMeanSoundSpeedDepth = m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres;
        private double m_dSurfaceSoundSpeedSalinity = iSVSalinity;
        private double m_dSurfaceSoundSpeedTemperature = iSVTemperature;
        private double m_dSurfaceSoundSpeedDepth = m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres;
        /// <summary>
        /// Range clamped by the MaximumRange setter and included in every EnvironmentalData
        /// snapshot.
        /// </summary>
        private uint m_MaximumRange = m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres;
        private double m_dAtmosphericPressure = kiDefaultAtmosphericPressure_in_KPa;
        private double m_MeanSoundSpeed = dSVmean;
        private double m_SurfaceSoundSpeed = dSVsurface;
        /// <summary>
        /// m_AutoLatitude is the latitude sent in EnvironmentalData and saved to XML. The two
        /// decimal-degree fields are updated from GPS fixes by SetAutoSoundSpeedLatLong and are
        /// read by AutoLongitude and the WoA profile header.
        /// </summary>
        private double m_AutoLatitude = dLatitude;
        private double m_AutoLongitudeDecimalDegrees = dLongitude;
        private double m_AutoLatitudeDecimalDegrees = dLatitude;
        /// <summary>
        /// One notifier per kind of change, each created with its name constant. Fire hands the
        /// sender and event args to the subscribers registered through the matching SubscribeTo_
        /// method.
        /// </summary>
        private SuperDelegate m_MeanSoundSpeedChangedDelegate = new SuperDelegate(MeanSoundSpeedChangedDelegateName);
        private SuperDelegate m_SurfaceSoundSpeedChangedDelegate = new SuperDelegate(SurfaceSoundSpeedChangedDelegateName);
        private SuperDelegate m_MaximumRangeChangedDelegate = new SuperDelegate(MaximumRangeChangedDelegateName);
        private SuperDelegate m_SoundSpeedMethodChangedDelegate = new SuperDelegate(SoundSpeedMethodChangedDelegateName);
        private SuperDelegate m_PressureToDepthLatChangedDelegate = new SuperDelegate(PressureToDepthLatChangedDelegateName);
        private SuperDelegate m_GpsAvailabilityChangedDelegate = new SuperDelegate(GpsAvailabilityChangedDelegateName);
        private SuperDelegate m_SSProfileChangedDelegate = new SuperDelegate(SSProfileChangedDelegateName);

        #endregion

        #region IEnvironmentalManager Members

        /// <summary>
        /// Returns the sound velocity at the given depth
        /// </summary>
        /// <param name="dDepth">The depth</param>
        /// <returns>The sound velocity</returns>
        public double GetSV(double dDepth)
        {
            // Start from the mean speed and switch to the surface speed for shallow depths. For
            // example, 10 m is below the 30 m limit, so the surface value (1490 by default) is
            // used, while 100 m keeps the mean. A NaN depth fails the comparison and keeps the
            // mean.
            double dSV = this.MeanSoundSpeed;

            if (dDepth < m_dSurfaceSoundVelocityDepthLimitInMeters)
                dSV = this.SurfaceSoundSpeed;

            // When a profile is in use, its value at the depth overrides both stored speeds. If
            // the profile returns NaN, the stored value chosen above stands.
            if (this.SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
            {
                if (m_ITrackerSSP != null)
                {
                    double dSV2 = m_ITrackerSSP.GetSoundSpeedAtDepth(dDepth);
                    if (!double.IsNaN(dSV2))
                        dSV = dSV2;
                }
            }
            else if (m_tracker != null)
            {
                // Under the conical-mode method the latest sensor reading wins and is logged
                // asynchronously through the tracker on every call. Before any reading arrives,
                // the stored value stands.
                if ((this.SoundSpeedMethod == SoundSpeedMethod.eSarasproSoundSensorConicalMode)
                    && (m_MostRecentSoundSpeedObs != null))
                {
                    List<IDataItem> l = new List<IDataItem>();
                    l.Add(m_MostRecentSoundSpeedObs);
                    m_tracker.LogAsync(l);
                    dSV = m_MostRecentSoundSpeedObs.Speed;
                }
            }

            // NaN can still come from the stored speeds themselves. It is logged and returned
            // unchanged, so callers must handle NaN.
            if (double.IsNaN(dSV))
            {
                WindowsEvent.Log("EnvironmentalManager", kiLogGetSvMethodError, EventLogEntryType.Error);
            }

            return dSV;
        }

        public double GetTransceiverSV(double dDepth)
        {
            // Always starts from the surface speed whatever the depth, because no depth threshold
            // is applied here, unlike GetSV.
            double result = this.SurfaceSoundSpeed;

            if (this.SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
            {
                if (m_ITrackerSSP != null)
                {
                    // A NaN transceiver depth is treated as the surface (0 m) before the profile
                    // is queried.
                    if (double.IsNaN(dDepth))
                        dDepth = 0.0;
                    double temp = m_ITrackerSSP.GetSoundSpeedAtDepth(dDepth);
                    if (!double.IsNaN(temp))
                        result = temp;
                }
            }
            else if (this.SoundSpeedMethod == SoundSpeedMethod.eSarasproSoundSensorConicalMode)
            {
                // The tracker and the reading are tested together here. The outcome matches GetSV:
                // the latest reading overrides the stored speed and is logged.
                if ((m_tracker != null) && (m_MostRecentSoundSpeedObs != null))
                {
                    List<IDataItem> l = new List<IDataItem>();
                    l.Add(m_MostRecentSoundSpeedObs);
                    m_tracker.LogAsync(l);
                    result = m_MostRecentSoundSpeedObs.Speed;
                }
            }

            if (double.IsNaN(result))
            {
                WindowsEvent.Log("EnvironmentalManager", kiLogGetTransceiverSVMethodError, EventLogEntryType.Error);
            }

            return result;
        }

        /// <summary>
        /// Opens a sound velocity profile, but does not load it to the tracker's ITrackerSoundSpeedProfile.
        /// This is useful if you just want a temporary (i.e. not used) sound velocity profile instance.
        /// </summary>
        /// <param name="SSPfileName">The file name</param>
        /// <param name="bSuccess">If the file was successfully loaded or not</param>
        /// <param name="status">Returns the message describing the result of the load attempt</param>
        /// <returns>The ISoundSpeedProfile</returns>
        public ISoundSpeedProfile OpenRawSoundSpeedProfile(string SSPfileName, out bool bSuccess, out string status)
        {
            SoundSpeedProfile ssp = new SSProfile.SoundSpeedProfile();
            // The path is built as folder, backslash, name and ".cc", so the name must be passed
            // without an extension. For example, North becomes the folder path followed by
            // North.cc.
            string sFolder = m_sSoundSpeedProfilePath + @"\";
            string sFileNameAndPath = sFolder + SSPfileName + ".cc";

            // A name that resolves outside the profile folder, such as one starting with a
            // parent-folder step, is rejected without an exception. The caller gets an empty
            // profile, bSuccess false and a status message.
            if (!IsPathInsideFolder(sFolder, sFileNameAndPath))
            {
                bSuccess = false;
                status = "Invalid sound speed profile file name: " + SSPfileName;
                return ssp;
            }

            // Load reports success and fills status itself. The profile object is returned either
            // way, so callers must check bSuccess.
            bSuccess = ssp.Load(sFileNameAndPath, out status);

            return ssp;
        }

        private static bool IsPathInsideFolder(string sFolder, string sPath)
        {
            try
            {
                // Both paths are made absolute, which collapses parent-folder steps. The folder
                // gets a trailing separator so that a sibling such as C:\SSP2 does not count as
                // inside C:\SSP.
                string sFullFolder = Path.GetFullPath(sFolder);
                if (!sFullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    sFullFolder += Path.DirectorySeparatorChar;

                string sFullPath = Path.GetFullPath(sPath);

                // The path must be strictly longer than the folder, so the folder itself is
                // rejected, and the comparison ignores case as Windows paths do. Any exception
                // from GetFullPath, for example for bad characters or a path that is too long,
                // yields false.
                return sFullPath.Length > sFullFolder.Length &&
                    sFullPath.StartsWith(sFullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Access to the NTracker Sound Velocity Profile
        /// </summary>
        /// <param name="dDepth1">Transceiver depth</param>
        /// <param name="dDepth2">Device depth</param>
        /// <returns>The sound velocity value</returns>
        public double GetAverageSVForRange(double dDepth1, double dDepth2)
        {
            // Starts from the mean speed. If both depths are NaN, the profile is skipped and the
            // mean speed or the conical-mode reading is returned.
            double dSV = m_MeanSoundSpeed;

            if (!double.IsNaN(dDepth1) || !double.IsNaN(dDepth2))
            {
                // A single NaN depth is taken as 0 m. For example, a transceiver of unknown depth
                // and a device at 500 m are averaged over 0 to 500 m.
                if (double.IsNaN(dDepth1))
                    dDepth1 = 0.0;

                if (double.IsNaN(dDepth2))
                    dDepth2 = 0.0;

                if (this.SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
                {
                    // The profile's weighted mean between the two depths replaces the mean speed.
                    // Its result is used even when it is NaN, and a NaN is then logged below.
                    if (m_ITrackerSSP != null)
                        dSV = m_ITrackerSSP.GetWeightedArithmeticMeanSoundSpeed(dDepth1, dDepth2);
                }
            }

            // This check sits outside the depth test. Under the conical-mode method the latest
            // reading is therefore returned and logged even when both depths are NaN.
            if (m_tracker != null)
            {
                if ((this.SoundSpeedMethod == SoundSpeedMethod.eSarasproSoundSensorConicalMode)
                    && (m_MostRecentSoundSpeedObs != null))
                {
                    List<IDataItem> l = new List<IDataItem>();
                    l.Add(m_MostRecentSoundSpeedObs);
                    m_tracker.LogAsync(l);
                    dSV = m_MostRecentSoundSpeedObs.Speed;
                }
            }

            if (double.IsNaN(dSV))
            {
                WindowsEvent.Log("EnvironmentalManager", kiLogGetAverageSVForRangeMethodError, EventLogEntryType.Error);
            }

            return dSV;
        }

        public double GetAverageSVForRange()
        {
            // Uses the whole-profile weighted mean when a profile is in use, and otherwise the
            // mean speed. This overload has no conical-mode override and logs no NaN.
            double dSV = this.MeanSoundSpeed;

            if (this.SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
            {
                if (m_ITrackerSSP != null)
                    dSV = m_ITrackerSSP.GetWeightedArithmeticMeanSoundSpeed();
            }

            return dSV;
        }

        /// <summary>
        /// Access to the NTracker Sound Velocity Profile
        /// </summary>
        ///  <param name="dDepth1">Transceiver depth</param>
        /// <param name="dDepth2">Device depth</param>
        /// <param name="dRayConstant">The ray constant</param>
        /// <returns>The sound velocity</returns>
        public double GetAverageSVForDirection(double dDepth1, double dDepth2, double dRayConstant)
        {
            // Depth handling matches GetAverageSVForRange, but the profile returns a
            // refraction-aware mean for the given ray constant. The conical-mode override applies
            // here only when at least one depth is known.
            double dSV = m_MeanSoundSpeed;

            if (!double.IsNaN(dDepth1) || !double.IsNaN(dDepth2))
            {
                if (double.IsNaN(dDepth1))
                    dDepth1 = 0.0;

                if (double.IsNaN(dDepth2))
                    dDepth2 = 0.0;

                if (this.SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
                {
                    if (m_ITrackerSSP != null)
                        dSV = m_ITrackerSSP.GetRefractedMeanSoundSpeed(dDepth1, dDepth2, dRayConstant);
                }
                else if (m_tracker != null)
                {
                    if ((this.SoundSpeedMethod == SoundSpeedMethod.eSarasproSoundSensorConicalMode) &&
                            (m_MostRecentSoundSpeedObs != null))
                    {
                        List<IDataItem> l = new List<IDataItem>();
                        l.Add(m_MostRecentSoundSpeedObs);
                        m_tracker.LogAsync(l);
                        dSV = m_MostRecentSoundSpeedObs.Speed;
                    }
                }
            }

            if (double.IsNaN(dSV))
            {
                WindowsEvent.Log("EnvironmentalManager", kiLogGetAverageSVForDirectionMethodError, EventLogEntryType.Error);
            }

            return dSV;
        }

        public double GetAverageSVForDirection(double dRayConstant)
        {
            // Returns the whole-profile refracted mean for the ray constant, or the mean speed
            // when eSoundSensor is not selected.
            double dSV = this.MeanSoundSpeed;

            if (this.SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
            {
                if (m_ITrackerSSP != null)
                    dSV = m_ITrackerSSP.GetRefractedMeanSoundSpeed(dRayConstant);
            }

            return dSV;
        }

        /// <summary>
        /// Subscribe to be informed when the mean sound speed has changed.
        /// </summary>
        /// <param name="del">Function to call when mean sound speed changed</param>
        /// <param name="nMaxNotifyRateMs">Minimum period between changes</param>
        public void SubscribeTo_MeanSoundSpeedChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            // The rate argument goes straight to the notifier. Every SubscribeTo_ and
            // UnSubscribeTo_ pair below follows the same pattern on its own notifier.
            m_MeanSoundSpeedChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        /// <summary>
        /// Latitude notifications fire from the AutoLatitude setter with latitude only, and from
        /// each GPS fix with latitude and longitude.
        /// </summary>
        public void SubscribeTo_PressureDepthLatitudeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_PressureToDepthLatChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_MeanSoundSpeedChanged(BaseSuperDelegate del)
        {
            m_MeanSoundSpeedChangedDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Subscribe to be informed when the surface sound speed has changed.
        /// </summary>
        /// <param name="del">Function to call when surface sound speed changed</param>
        /// <param name="nMaxNotifyRateMs">Minimum period between changes</param>
        public void SubscribeTo_SurfaceSoundSpeedChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_SurfaceSoundSpeedChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_SurfaceSoundSpeedChanged(BaseSuperDelegate del)
        {
            m_SurfaceSoundSpeedChangedDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Subscribe to be informed when the environmental manager maximum range has changed
        /// </summary>
        /// <param name="del">Function to call when maximum range changed</param>
        /// <param name="nMaxNotifyRateMs">Minimum period between changes</param>
        public void SubscribeTo_MaximumRangeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_MaximumRangeChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_MaximumRangeChanged(BaseSuperDelegate del)
        {
            m_MaximumRangeChangedDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Subscribe to be informed when the environmental manager sound speed profile has changed
        /// </summary>
        /// <param name="del">Function to call when sound speed profile changed</param>
        public void SubscribeTo_SSProfileChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_SSProfileChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_SSProfileChanged(BaseSuperDelegate del)
        {
            m_SSProfileChangedDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Subscribe to be informed when the environmental manager sound speed method has changed
        /// </summary>
        /// <param name="del">Function to call when sound speed method changed</param>
        public void SubscribeTo_SoundSpeedMethodChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_SoundSpeedMethodChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        /// <summary>
        /// Removes a subscriber added by SubscribeTo_PressureDepthLatitudeChanged; the names differ
        /// but the notifier is the same.
        /// </summary>
        public void UnSubscribeTo_LatitudeChanged(BaseSuperDelegate del)
        {
            m_PressureToDepthLatChangedDelegate.UnSubscribeTo(del);
        }

        public void UnSubscribeTo_SoundSpeedMethodChanged(BaseSuperDelegate del)
        {
            m_SoundSpeedMethodChangedDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Subscribe to be informed when the Gps Availability has changed
        /// </summary>
        /// <param name="del">Function to call when Gps Availability changed</param>
        public void SubscribeTo_GpsAvailabilityChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_GpsAvailabilityChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_GpsAvailabilityChanged(BaseSuperDelegate del)
        {
            m_GpsAvailabilityChangedDelegate.UnSubscribeTo(del);
        }

        public void SSProfileChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            // Relays each profile-change event to this manager's own subscribers, so callers can
            // watch the manager instead of the profile object.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (m_SSProfileChangedDelegate != null)
                        m_SSProfileChangedDelegate.Fire(this, ea);
                }
                catch (Exception e)
                {
                    // A throwing subscriber is logged and reported as a normal tracker event, and
                    // the loop continues with the next event.
                    WindowsEvent.Log(e, "", kiLogSSPChangeError);
                    m_tracker.EventMgrInterface.RaiseEvent(
                        new Event(null, null, null, eEventType.information,
                        "An unhandled exception occured while processing changes to the Sound Speed Profile: " + e.ToString(), false));
                }
            }
        }

        /// <summary>
        /// This function returns a list of relative filenames to the sound speed profile (.cc) files located 
		/// under the sound speed profile folder taken from the application settings.
        /// </summary>
        public List<IFileDetails> GetAvailableSoundSpeedProfileFileNames()
        {
            List<IFileDetails> lsFileDetails = new List<IFileDetails>();

            try
            {
                // A missing folder yields an empty list rather than an error.
                if (Directory.Exists(m_sSoundSpeedProfilePath))
                {
                    string sSearchPattern = "*." + SSProfile.SoundSpeedProfile.FileExtension;
                    // Subfolders are searched too, but only the bare file name is kept. Files with
                    // the same name in different subfolders therefore appear as separate entries
                    // with identical names.
                    foreach (string libraryPath in Directory.GetFiles(
                        m_sSoundSpeedProfilePath,
                        sSearchPattern,
                        System.IO.SearchOption.AllDirectories))
                    {
                        string sRelativeFileName = Path.GetFileNameWithoutExtension(libraryPath);
                        // The last write time is local time, and the category and third field are
                        // left empty.
                        DateTime modDateTIme = File.GetLastWriteTime(libraryPath);
                        string sCategory = string.Empty;

                        IFileDetails fd = new SoundSpeedFileDetails(sRelativeFileName, sCategory, "", modDateTIme);
                        lsFileDetails.Add(fd);
                    }
                }
            }
            catch (Exception e)
            {
                // Any I/O failure is logged, and the entries gathered up to that point are
                // returned.
                WindowsEvent.Log(e);
            }

            return lsFileDetails;
        }

        public string SaveSSPFile(string sFileName, byte[] content)
        {
            string sFileNameAndPath = m_sSoundSpeedProfilePath;
            // Ensures a single separator between the folder and the name. The name is used as
            // given, so it must carry the SoundSpeedProfile.FileExtension extension for the file
            // to be listed later.
            if (sFileNameAndPath[sFileNameAndPath.Length - 1] != '\\')
                sFileNameAndPath += "\\";
            string sFolder = sFileNameAndPath;
            sFileNameAndPath += sFileName;

            // Unlike OpenRawSoundSpeedProfile, a name that escapes the folder throws
            // ArgumentException.
            if (!IsPathInsideFolder(sFolder, sFileNameAndPath))
                throw new ArgumentException("Invalid sound speed profile file name: " + sFileName, "sFileName");

            // WriteAllBytes creates the file or overwrites an existing one, and the full path is
            // returned to the caller.
            File.WriteAllBytes(sFileNameAndPath, content);

            return sFileNameAndPath;
        }

        #region Properties

        /// <summary>
        /// Flag to indicate that the mean sound speed should be computed or not
        /// </summary>
        public bool ComputedMeanSoundSpeed
        {
            // Plain storage. Setting these flags or the computed values below does not change
            // MeanSoundSpeed or SurfaceSoundSpeed.
            get
            {
                return m_bComputedMeanSoundSpeed;
            }
            set
            {
                m_bComputedMeanSoundSpeed = value;
            }
        }

        /// <summary>
        /// Flag to indicate that the surface sound speed should be computed or not
        /// </summary>
        public bool ComputedSurfaceSoundSpeed
        {
            get
            {
                return m_bComputedSurfaceSoundSpeed;
            }
            set
            {
                m_bComputedSurfaceSoundSpeed = value;
            }
        }

        /// <summary>
        /// Surface computed sound speed value
        /// </summary>
        public double SurfaceComputedSoundSpeed
        {
            get
            {
                return m_dSurfaceComputedSoundSpeed;
            }
            set
            {
                m_dSurfaceComputedSoundSpeed = value;
            }
        }

        /// <summary>
        /// Mean Computed sound speed
        /// </summary>
        public double MeanComputedSoundSpeed
        {
            get
            {
                return m_dMeanComputedSoundSpeed;
            }
            set
            {
                m_dMeanComputedSoundSpeed = value;
            }
        }

        /// <summary>
        /// This handles the Tracker Sound Speed Profile
        /// </summary>
        public ITrackerSoundSpeedProfile TrackerSoundSpeedProfile
        {
            set
            {
                // Already exist, just remove the old subscription
                if (m_ITrackerSSP != null)
                    m_ITrackerSSP.UnSubscribeTo_SSProfileChanged(SSProfileChangedHandler);

                // The value must be the concrete TrackerSoundSpeedProfile type, because the
                // tracker is attached to it as its event and alarm interface before it replaces
                // the current profile.
                TrackerSoundSpeedProfile tempProfile = value as TrackerSoundSpeedProfile;
                tempProfile.EventAndAlarmInterface = m_tracker;

                m_ITrackerSSP = tempProfile;

                // Subsrice to the instance
                if (m_ITrackerSSP != null)
                    m_ITrackerSSP.SubscribeTo_SSProfileChanged(SSProfileChangedHandler, 0);

                // Notify that sound speed profile values have changed
                m_SSProfileChangedDelegate.Fire(this, new SoundSpeedProfileChangedEventArgs());
            }
            get
            {
                return m_ITrackerSSP;
            }
        }

        public double AutoLatitude
        {
            set
            {
                // Exact comparison, so writing the same value does nothing. Only a different value
                // is stored, announced to latitude subscribers and pushed to the device provider.
                // GPS fixes do not pass through this setter.
                if (value != m_AutoLatitude)
                {
                    m_AutoLatitude = value;
                    m_PressureToDepthLatChangedDelegate.Fire(this, new LatLongChangedEventArgs(m_AutoLatitude));

                    if (m_iDeviceProvider != null)
                    {
                        m_iDeviceProvider.SetEnvironmentalData(
                            new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                    }
                }
            }
            get
            {
                return m_AutoLatitude;
            }
        }

        public double AutoLongitude
        {
            // Reports the longitude last set by a GPS fix or by UpdateFromXML; there is no setter.
            get
            {
                return m_AutoLongitudeDecimalDegrees;
            }
        }

        public void SetAutoSoundSpeedLatLong(double dLatitude, double dLongitude)
        {
            // Each coordinate is updated on its own, and only when it is not NaN and differs by
            // more than 1e-6 degrees. For example, 60.0000005 against a stored 60 differs by 5e-7
            // and is ignored.
            double dTolerance = 0.000001;

            if (!double.IsNaN(dLongitude))
            {
                if (Math.Abs(dLongitude - m_AutoLongitudeDecimalDegrees) > dTolerance)
                {
                    m_AutoLongitudeDecimalDegrees = dLongitude;
                }
            }

            if (!double.IsNaN(dLatitude))
            {
                if (Math.Abs(dLatitude - m_AutoLatitudeDecimalDegrees) > dTolerance)
                {
                    m_AutoLatitudeDecimalDegrees = dLatitude;
                }
            }
        }

        public bool AutoLatLong
        {
            get
            {
                return m_bAutoLatLongFromGps;
            }
            set
            {
                // Only for the ipsat GPS, there is no provider interface
                if (m_iDeviceProvider == null)
                {
                    // With no device provider, auto mode cannot be enabled. The flag is forced off
                    // and no subscription or alarm state is touched.
                    m_bAutoLatLongFromGps = false;
                    return;
                }

                m_bAutoLatLongFromGps = value;

                // The first position device with an available capability becomes the latitude
                // source. It is recorded even when disabling, so the status and removal handlers
                // always compare against the latest choice.
                IDevice positionDev = GetOperationalPositionDevice();
                m_idevGPSCurrentlyUsedForPressureToDepthLatitude = positionDev;

                if (m_bAutoLatLongFromGps)
                {
                    if (positionDev != null)
                    {
                        // Only that one device's fixes are subscribed. The operational-status
                        // handler is unsubscribed first, so re-entering this setter never
                        // registers it twice.
                        SubscribeToAutoLatLongFromGps(positionDev);

                        m_iDeviceProvider.UnSubscribeTo_OperationalStatusChanged(newOperationalStatusHandler);
                        m_iDeviceProvider.SubscribeTo_OperationalStatusChanged(newOperationalStatusHandler, 100);
                    }
                    else
                    {
                        // No GPS is available, so the setter enters no-GPS mode and tells
                        // subscribers. It then listens to every position device so that whichever
                        // recovers first can supply fixes.
                        m_bNoOperationalGPSMode = true;
                        m_GpsAvailabilityChangedDelegate.Fire(this, new GpsAvailabilityChangedEventArgs(false));

                        List<IDevice> devList = m_iDeviceProvider.GetDevicesByType(typeof(PositionDeviceUID));
                        if (devList.Count != 0)
                        {
                            foreach (IDevice dev in devList)
                            {
                                SubscribeToAutoLatLongFromGps(dev);
                            }

                            m_iDeviceProvider.UnSubscribeTo_OperationalStatusChanged(newOperationalStatusHandler);
                            m_iDeviceProvider.SubscribeTo_OperationalStatusChanged(newOperationalStatusHandler, 100);

                            // The alarm is raised against the first position device and its UID is
                            // recorded so that a later recovery can clear it.
                            m_tracker.RaiseAlarm(
                                (PhysicalObjectUID)devList[0].UID,
                                eTrackerAlarms.eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude,
                                eSeverity.Warning, new List<string>());

                            m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm.Add(devList[0].UID);
                        }
                        else
                        {
                            // With no position devices at all, the setter re-enters itself with
                            // false. That runs the disable branch and leaves the flag off.
                            AutoLatLong = false;
                        }
                    }
                }
                else
                {
                    // Disabling drops fix subscriptions on every position device, clears all
                    // recorded no-GPS alarms, empties the list and stops listening to status
                    // changes.
                    foreach (IDevice dev in m_iDeviceProvider.GetDevicesByType(typeof(PositionDeviceUID)))
                    {
                        UnSubscribeToAutoLatLongFromGps(dev);
                    }

                    foreach (DeviceUID uid in m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm)
                    {
                        m_tracker.ClearAlarm((PhysicalObjectUID)uid, eTrackerAlarms.eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude);
                    }

                    m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm.Clear(); 

                    m_iDeviceProvider.UnSubscribeTo_OperationalStatusChanged(newOperationalStatusHandler);
                }
            }
        }

        /// <summary>
        /// Gets or sets the sound speed profile
        /// </summary>
        public ISoundSpeedProfile SoundSpeedProfile
        {
            get
            {
                return m_ITrackerSSP.SoundSpeedProfile;
            }
            set
            {
                m_ITrackerSSP.SoundSpeedProfile = value;
                FireJobSave();
            }
        }

        /// <summary>
        /// Gets the Sound Velocity devices
        /// </summary>
        /// 
        public List<DeviceUID> SoundVelocitySensorUIDList
        {
            get
            {
                return m_SoundVelocitySensorList;
            }
            set
            {
                if (value != null)
                {
                    m_SoundVelocitySensorList.Clear();
                    m_SoundVelocitySensorList.AddRange(value);
                }
            }
        }

        #region private GPS methods

        private void SubscribeToAutoLatLongFromGps(IDevice device)
        {
            if (device != null)
            {
                if (device != null)
                {
                    // Unsubscribing and then subscribing keeps exactly one registration per
                    // device, with a 100 ms rate argument.
                    device.UnSubscribeTo_DeviceObservations(newGPSPositionObservationsHandler);
                    device.SubscribeTo_DeviceObservations(newGPSPositionObservationsHandler, 100);
                }
            }
        }

        private void UnSubscribeToAutoLatLongFromGps(IDevice device)
        {
            if (device != null)
            {
                if (device != null)
                {
                    device.UnSubscribeTo_DeviceObservations(newGPSPositionObservationsHandler);
                }
            }
        }

        #endregion private GPS methods

        #region private SVS methods

        /// <summary>
        /// Only Subscribe to the Sound Velocity Sensors, if they exist
        /// </summary>
        /// <param name="device"></param>
        private void SubscribeToSoundVelocity(DeviceUID device)
        {
            if (device != (DeviceUID)null)
            {
                // Exact type match, so only SoundSpeedDeviceUID instances are subscribed and
                // derived types are not. The device provider must already be set because it is
                // used here.
                if (device.GetType() == typeof(SoundSpeedDeviceUID))
                {
                    IDevice dev = m_iDeviceProvider.GetDevice(device);
                    if (dev != null)
                    {
                        // Unsubscribing first avoids duplicate registrations; readings are
                        // requested with a 10 ms rate argument.
                        dev.UnSubscribeTo_DeviceObservations(newDeviceObservationsHandler);
                        dev.SubscribeTo_DeviceObservations(newDeviceObservationsHandler, 10);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribe from the Sound Velocity Sensors, if they exist
        /// </summary>
        /// <param name="device"></param>
        private void UnSubscribeToSoundVelocity(DeviceUID device)
        {
            if (device != (DeviceUID)null)
            {
                if (device.GetType() == typeof(SoundSpeedDeviceUID))
                {
                    IDevice dev = m_iDeviceProvider.GetDevice(device);
                    if (dev != null)
                    {
                        dev.UnSubscribeTo_DeviceObservations(newDeviceObservationsHandler);
                    }
                }
            }
        }

        #endregion private SVS methods

        #endregion


        void newDeviceObservationsHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Only sound speed readings are taken, and only while the conical-mode method
                    // is selected. Other readings, or any other method, leave the state unchanged.
                    DeviceObservationEventArgs eaDeviceObservationEventArgs = ea as DeviceObservationEventArgs;

                    if (eaDeviceObservationEventArgs != null)
                    {
                        if (eaDeviceObservationEventArgs.DeviceObservations != null)
                        {
                            foreach (IDataItem di in eaDeviceObservationEventArgs.DeviceObservations)
                            {
                                ISoundSpeedObs svsObs = di as ISoundSpeedObs;
                                if (svsObs != null)
                                {
                                    if (this.SoundSpeedMethod == SoundSpeedMethod.eSarasproSoundSensorConicalMode)
                                    {
                                        // One reading sets both the mean and the surface speed.
                                        // Each setter fires its own change event and pushes an
                                        // EnvironmentalData snapshot, so a new value causes two
                                        // pushes.
                                        this.MeanSoundSpeed = svsObs.Speed;
                                        this.SurfaceSoundSpeed = svsObs.Speed;
                                        m_MostRecentSoundSpeedObs = svsObs;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure in one event is logged, and the remaining events are still
                    // processed.
                    WindowsEvent.Log(e);
                }
            }
        }

        void newGPSPositionObservationsHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Every position fix in every event is applied in turn, so the last fix in the
                    // batch wins.
                    DeviceObservationEventArgs eaDeviceObservationEventArgs = ea as DeviceObservationEventArgs;

                    foreach (IDataItem di in eaDeviceObservationEventArgs.DeviceObservations)
                    {
                        IGPSLatLongObs gpsObs = di as IGPSLatLongObs;

                        {
                            if (gpsObs != null)
                            {
								// Sets the shared latitude that Converters uses for
								// pressure-to-depth, then notifies latitude subscribers and
								// records the decimal-degree position. m_AutoLatitude itself is
								// not changed here.
								Environmental.Converters.Latitude = gpsObs.Latitude;

                                LatLongChangedEventArgs latLongEvArgs = new LatLongChangedEventArgs(gpsObs.Latitude, gpsObs.Longitude);
                                m_PressureToDepthLatChangedDelegate.Fire(this, latLongEvArgs);
                                SetAutoSoundSpeedLatLong(gpsObs.Latitude, gpsObs.Longitude);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        private void newOperationalStatusHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Reacts only to devices the provider still knows, and examines each
                    // capability status in the event separately.
                    OperationalStatusChangedEventArgs eaDevOperStat = ea as OperationalStatusChangedEventArgs;
                    if (eaDevOperStat != null)
                    {
                        DeviceUID devUID = eaDevOperStat.UID;
                        IDevice dev = m_iDeviceProvider.GetDevice(devUID);

                        if (dev != null)
                        {
                            foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> dcStatus in eaDevOperStat.OperationalStatusCollection)
                            {
                                Type objType = devUID.GetType();

                                if (objType == typeof(PositionDeviceUID))
                                {
                                    if (dcStatus.Value.CurrentStatus == CapabilityStatus.Bad)
                                    {
                                        // Handles the GPS currently supplying latitude going out
                                        // of service while auto mode is on. If any other position
                                        // device is available, re-setting AutoLatLong picks it as
                                        // the new source. Otherwise the no-GPS alarm is raised
                                        // against this device and no-GPS mode begins.
                                        if (m_idevGPSCurrentlyUsedForPressureToDepthLatitude != null)
                                        {
                                            if ((m_idevGPSCurrentlyUsedForPressureToDepthLatitude.UID == devUID) &&
                                                    (m_bAutoLatLongFromGps == true))
                                            {
                                                if (CheckForOperationalGPSDevices())
                                                {
                                                    AutoLatLong = true;
                                                }
                                                else
                                                {
                                                    m_tracker.RaiseAlarm(
                                                        (PhysicalObjectUID)devUID,
                                                        eTrackerAlarms.eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude,
                                                        eSeverity.Warning, new List<string>());

                                                    m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm.Add(devUID);

                                                    m_bNoOperationalGPSMode = true;
                                                    m_GpsAvailabilityChangedDelegate.Fire(this, new GpsAvailabilityChangedEventArgs(false));
                                                }
                                                // Skips the recovery check for this capability once
                                                // the failure has been handled.
                                                continue;
                                            }
                                        }
                                    }

                                    if (objType == typeof(PositionDeviceUID))
                                    {
                                        // Any position device becoming available ends no-GPS mode.
                                        // Subscribers are told, every recorded alarm is cleared,
                                        // the list is emptied and auto mode re-runs to pick a
                                        // source. Outside no-GPS mode an available status changes
                                        // nothing.
                                        if (dcStatus.Value.CurrentStatus == CapabilityStatus.Good)
                                        {
                                            if (m_bNoOperationalGPSMode == true)
                                            {
                                                m_bNoOperationalGPSMode = false;
                                                m_GpsAvailabilityChangedDelegate.Fire(this, new GpsAvailabilityChangedEventArgs(true));

                                                foreach (DeviceUID uid in m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm)
                                                {
                                                    m_tracker.ClearAlarm((PhysicalObjectUID)uid, eTrackerAlarms.eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude);
                                                }

                                                m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm.Clear(); 
                                                
                                                AutoLatLong = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        private bool CheckForOperationalGPSDevices()
        {
            bool bResult = false;

            // True when GetOperationalPositionDevice finds a device. Callers use this to choose
            // between failover and raising the alarm.
            IDevice dev = GetOperationalPositionDevice();

            if (dev != null)
                bResult = true;

            return bResult;
        }

        private IDevice GetOperationalPositionDevice()
        {
            IDevice dev = null;

            if (m_iDeviceProvider == null)
                return null;

            // Returns the first device, in provider order, with at least one capability reported
            // as eAvailable. Returns null when there is no provider or no such device.
            foreach (IDevice pDev in m_iDeviceProvider.GetDevicesByType(typeof(PositionDeviceUID)))
            {
                foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> dcStatus in pDev.GetDeviceOperationalStatus())
                {
                    if (dcStatus.Value.CurrentStatus == CapabilityStatus.Good)
                    {
                        dev = pDev;
                        break;
                    }
                }

                if (dev != null)
                {
                    break;
                }
            }

            return dev;
        }


        /// <summary>
        /// Gets or sets the sound speed method type
        /// </summary>
        public SoundSpeedMethod SoundSpeedMethod
        {
            get
            {
                return m_SoundSpeedMethod;
            }
            set
            {
                // Only a real change acts. Entering the conical-mode method subscribes the first
                // listed sensor, any other method unsubscribes it, and subscribers are told the
                // new method. Later sensors in the list are not touched here.
                if (value != m_SoundSpeedMethod)
                {
                    m_SoundSpeedMethod = value;

                    if (value == SoundSpeedMethod.eSarasproSoundSensorConicalMode)
                    {
                        if (m_SoundVelocitySensorList.Count > 0)
                            SubscribeToSoundVelocity(m_SoundVelocitySensorList[0]);
                    }
                    else
                    {
                        if (m_SoundVelocitySensorList.Count > 0)
                            UnSubscribeToSoundVelocity(m_SoundVelocitySensorList[0]);
                    }

                    m_SoundSpeedMethodChangedDelegate.Fire(this, new SoundSpeedMethodChangedEventArgs(m_SoundSpeedMethod));
                }
            }
        }

        public double MeanSoundSpeedSalinity
        {
            // Plain storage. These inputs are saved to and loaded from job XML but do not change
            // the stored speeds here.
            get
            {
                return m_dMeanSoundSpeedSalinity;
            }
            set
            {
                m_dMeanSoundSpeedSalinity = value;
            }
        }

        public double MeanSoundSpeedTemperature
        {
            get
            {
                return m_dMeanSoundSpeedTemperature;
            }
            set
            {
                m_dMeanSoundSpeedTemperature = value;
            }
        }

        public double MeanSoundSpeedDepth
        {
            get
            {
                return m_dMeanSoundSpeedDepth;
            }
            set
            {
                m_dMeanSoundSpeedDepth = value;
            }
        }

        public double SurfaceSoundSpeedSalinity
        {
            get
            {
                return m_dSurfaceSoundSpeedSalinity;
            }
            set
            {
                m_dSurfaceSoundSpeedSalinity = value;
            }
        }

        public double SurfaceSoundSpeedTemperature
        {
            get
            {
                return m_dSurfaceSoundSpeedTemperature;
            }
            set
            {
                m_dSurfaceSoundSpeedTemperature = value;
            }
        }

        public double SurfaceSoundSpeedDepth
        {
            get
            {
                return m_dSurfaceSoundSpeedDepth;
            }
            set
            {
                m_dSurfaceSoundSpeedDepth = value;
            }
        }

        /// <summary>
        /// Gets or sets Mean sound speed
        /// </summary>
        public double MeanSoundSpeed
        {
            get
            {
                return m_MeanSoundSpeed;
            }
            set
            {
                // Exact comparison, so writing the same value fires nothing. A NaN never equals
                // the stored value, so writing NaN stores and fires every time.
                if (value != m_MeanSoundSpeed)
                {
                    m_MeanSoundSpeed = value;
                    m_MeanSoundSpeedChangedDelegate.Fire(this, new SoundSpeedChangedEventArgs(m_MeanSoundSpeed));
                    // The snapshot carries all four values, so the provider always sees the
                    // current surface speed, range and latitude together with the new mean.
                    if (m_iDeviceProvider != null)
                    {
                        m_iDeviceProvider.SetEnvironmentalData(
                            new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the sea surface sound speed
        /// </summary>
        public double SurfaceSoundSpeed
        {
            get
            {
                return m_SurfaceSoundSpeed;
            }
            set
            {
                // Follows the same rules as MeanSoundSpeed: exact comparison, a change event, then
                // a full snapshot to the provider.
                if (value != m_SurfaceSoundSpeed)
                {
                    m_SurfaceSoundSpeed = value;
                    m_SurfaceSoundSpeedChangedDelegate.Fire(this, new SoundSpeedChangedEventArgs(m_SurfaceSoundSpeed));
                    if (m_iDeviceProvider != null)
                    {
                        m_iDeviceProvider.SetEnvironmentalData(
                            new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum transponder operating range allowed
        /// </summary>
        public uint MaximumRange
        {
            get
            {
                return m_MaximumRange;
            }
            set
            {
                // Store 'ProfilerAdvantageOperatingWaterDepthInMetres' in the ApplicationSerializer
                uint MaximumRangeLimitMeters = ProductSettings.GetMaximumOperatingRangePossible();


                // Principle here is that range option is set in the settings file and then just read
                // in by the tracker, and the Tracker sets the Ranging printout on the TV monitor etc based
                // on the tracker range setting, It is a bit clunky, but this is the way It is done in the tracker...

                // Open the Settings
                ApplicationSerializer sa = ApplicationSerializer.Open(false);

                // Set the Max range
                if (sa != null)
                    sa.SetSettingsData(EnvironmentalManager.RangingLimits, EnvironmentalManager.MaximumRangeSetting, value.ToString());

                // Check range
                if (value > MaximumRangeLimitMeters)
                {
                    // The requested value has already been written to the settings unclamped, and
                    // only the in-memory range is capped. For example, with a product maximum of
                    // 4000, setting 6000 stores 6000 in the settings but 4000 here.
                    m_MaximumRange = MaximumRangeLimitMeters;
                }
                else
                {
                    m_MaximumRange = value;
                }
               
                // Fire the event that has been set
                m_MaximumRangeChangedDelegate.Fire(this, new MaximumRangeChangedEventArgs(m_MaximumRange));
                // There is no change check. Every assignment, even of the current value, rewrites
                // the setting, fires the range event and pushes a snapshot.
                if (m_iDeviceProvider != null)
                {
                    m_iDeviceProvider.SetEnvironmentalData(
                       new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                }


            }
        }

        /// <summary>
        /// Get or set the atmospheric pressure
        /// </summary>
        public double AtmosphericPressure
        {
            get
            {
                return m_dAtmosphericPressure;
            }
            set
            {
                m_dAtmosphericPressure = value;

                // Also sets the shared pressure that Converters uses for pressure-to-depth. No
                // change event fires and no snapshot is pushed, because EnvironmentalData does not
                // carry pressure.
                Environmental.Converters.AtmosphericPressureInKPa = m_dAtmosphericPressure;
            }
        }

        /// <summary>
        /// Gets the sound speed computation formula type
        /// </summary>
        public EnvironmentalHelpers.SoundSpeedComputationFormula SoundSpeedComputationFormula
        {
            get
            {
                return m_eSoundSpeedComputationFormula;
            }
            set
            {
                m_eSoundSpeedComputationFormula = value;
            }
        }

        /// <summary>
        /// Initialises the Environmental manager, with the defaults or previously stored settings
        /// </summary>
        private void _Initialise()
        {
            // Get the location of the sound speed profile.
            ApplicationSerializer sa = ApplicationSerializer.Open(false);

            if (sa != null)
            {
                // The stored value is treated as a full path if it contains either of two marker
                // words. Otherwise it is a relative path that is appended as is to the public
                // folder.
                string temp = sa.GetSettingsData(EnvironmentalManager.EnvironmentalManagerFolders, EnvironmentalManager.SoundSpeedProfilePath);

                // Default to gear267 location
                if (temp.Contains("Director") || temp.Contains("Tracker"))
                    m_sSoundSpeedProfilePath = temp;
                else
                {
                    m_sSoundSpeedProfilePath = FolderHelper.GetPublicFolderPath();
                    m_sSoundSpeedProfilePath += temp;
                }

                // Check the path exists, otherwise use the default
                if (!Directory.Exists(m_sSoundSpeedProfilePath))
                {
                    // If the folder is missing, the default profile folder under the public folder
                    // is used. That default is written back to the settings so later runs use it.
                    m_sSoundSpeedProfilePath = FolderHelper.GetPublicFolderPath();
                    m_sSoundSpeedProfilePath += ApplicationSerializer.DefaultSoundSpeedProfilesFolder;

                    sa.SaveSettingsData(EnvironmentalManager.EnvironmentalManagerFolders,
                            EnvironmentalManager.SoundSpeedProfilePath, ApplicationSerializer.DefaultSoundSpeedProfilesFolder);
                }
            }
            
            // Reset Sound speed profile
            if (m_ITrackerSSP != null)
            {
                // Clears any loaded profile without firing a profile-change event.
                m_ITrackerSSP.Clear();
            }

            // Initialise the sound speed
            m_MeanSoundSpeed = dSVmean;
            // Fields are written directly, so no change events fire and no snapshot is pushed.
            // Atmospheric pressure, the salinity, temperature and depth inputs, and AutoLatLong
            // keep their current values.
            m_SurfaceSoundSpeed = dSVsurface;

            // Initialise the latitude
            m_AutoLatitude = dLatitude;

            // Load maximum range
            if (sa != null)
            {
                // The ranging setting is parsed with invariant culture and truncated by the uint
                // cast, so "2500.7" becomes 2500. A non-numeric setting makes Parse throw to the
                // caller, and values below the product minimum are raised to it.
                m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres =
                    (uint)double.Parse(sa.GetSettingsData(EnvironmentalManager.RangingLimits,
                    EnvironmentalManager.MaximumRangeSetting), CultureInfo.InvariantCulture);

                if (m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres < ProductSettings.GetMinimumOperatingRangePossible())
                    m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres = ProductSettings.GetMinimumOperatingRangePossible();
            }

            // The static field now holds the settings value, and both XML loaders reuse it as the
            // range default.
            m_MaximumRange = m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres;

            // The method always restarts as manual entry, without firing the method event or
            // touching sensor subscriptions.
            m_SoundSpeedMethod = Environmental.SoundSpeedMethod.eManuallyEntered;
        }

        #endregion

        #region IArchive Members

        public virtual IArchive GetArchive()
        {
            // The manager archives itself.
            return this;
        }

        public string ArchiveName
        {
            get
            {
                return ComponentNames.EnvironmentalManagerName;
            }
        }

        /// <summary>
        /// New called once the object has been created, with an empty XmlString and when loading a job with an XmlString
        /// </summary>
        /// <param name="sXMLInstallationData"></param>
        public virtual void New(string sXMLInstallationData)
        {
            // Close what ever we had before...
            this.Close();

            // Then open anew
            LoadFromXML(sXMLInstallationData);
        }

        /// <summary>
        /// Reset everything to a reasonable initial state
        /// </summary>
        public virtual void Close()
        {
            // Re-reads the folder and range settings and resets the speeds, latitude and method.
            // New(string) calls this and LoadFromXML calls _Initialise again, so loading a job
            // initialises twice.
            _Initialise();
        }

        /// <summary>
        /// Clears the current object, mainly used for the ISS profile
        /// to clear the profile data
        /// </summary>
        public virtual void New()
        {
            // Performs the same reset as Close.
            this.Close();
        }

        private SoundSpeedMethod GetSoundSpeedMethodFromString(string strValue)
        {
            SoundSpeedMethod enType = SoundSpeedMethod.eManuallyEntered;

            try
            {
                // Matching ignores case, so "esoundsensor" maps to eSoundSensor, and Enum.Parse
                // also accepts numeric strings. An unknown name is logged and manual entry is
                // returned.
                enType = (SoundSpeedMethod)Enum.Parse(typeof(SoundSpeedMethod), strValue, true);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", kiLogParseSoundSpeedMethodError);
            }

            return enType;
        }

        /// <summary>
        /// Save the Environmental Manager state to an XmlString
        /// </summary>
        /// <returns></returns>
        public virtual string SaveToXML()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement(this.ArchiveName);

            xmlDoc.AppendChild(root);

            // Empty attribute for gear267Version < 2.142 --> used to be instrument ID
            XmlAttribute attr = xmlDoc.CreateAttribute("InstrumentID");
            // This attribute is written empty on every save.
            attr.Value = "";
            root.Attributes.Append(attr);

            // Attributes of EnvironmentalManager other than the ISS Profile
            attr = xmlDoc.CreateAttribute(EnvironmentalManager.MaximumRangeAttribute);
            // Numbers are written with the current culture's ToString. LoadFromXML reads them back
            // with current-culture TryParse, so a job saved and loaded under the same culture
            // round-trips.
            attr.Value = m_MaximumRange.ToString();
            root.Attributes.Append(attr);

            attr = xmlDoc.CreateAttribute(EnvironmentalManager.AtmosphericPressureAttribute);
            attr.Value = m_dAtmosphericPressure.ToString();
            root.Attributes.Append(attr);

            // Create the sound sensor element
            XmlElement soundSpeed = xmlDoc.CreateElement(EnvironmentalManager.SoundSensor);
            root.AppendChild(soundSpeed);

            if (soundSpeed != null)
            {
                attr = xmlDoc.CreateAttribute(EnvironmentalManager.Method);
                // The method is saved by its enum name, which GetSoundSpeedMethodFromString reads
                // back regardless of case.
                attr.Value = m_SoundSpeedMethod.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.MeanSoundSpeedSalinityAttribute);
                attr.Value = m_dMeanSoundSpeedSalinity.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.MeanSoundSpeedTemperatureAttribute);
                attr.Value = m_dMeanSoundSpeedTemperature.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.MeanSoundSpeedDepthAttribute);
                attr.Value = m_dMeanSoundSpeedDepth.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.SurfaceSoundSpeedSalinityAttribute);
                attr.Value = m_dSurfaceSoundSpeedSalinity.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.SurfaceSoundSpeedTemperatureAttribute);
                attr.Value = m_dSurfaceSoundSpeedTemperature.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.SurfaceSoundSpeedDepthAttribute);
                attr.Value = m_dSurfaceSoundSpeedDepth.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.MeanSoundSpeedAttribute);
                attr.Value = m_MeanSoundSpeed.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.SurfaceSoundSpeedAttribute);
                attr.Value = m_SurfaceSoundSpeed.ToString();
                soundSpeed.Attributes.Append(attr);

                // Only m_AutoLatitude is saved here; the GPS decimal-degree latitude and longitude
                // are not written.
                attr = xmlDoc.CreateAttribute(EnvironmentalManager.AutoLatitudeAttribute);
                attr.Value = m_AutoLatitude.ToString();
                soundSpeed.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute(EnvironmentalManager.AutoLatLongAttribute);
                attr.Value = m_bAutoLatLongFromGps.ToString();
                soundSpeed.Attributes.Append(attr);

                if (m_ITrackerSSP != null)
                {
                    // Setting InnerXml makes the profile's XML the element's content. Both loaders
                    // read it back from the same element's InnerXml.
                    soundSpeed.InnerXml = m_ITrackerSSP.SaveToXML();
                }
            }

            // Returns the document as a string with no XML declaration, since none is added.
            return xmlDoc.InnerXml;
        }

        public string GetTrackerSSPXMLString()
        {
            // Returns an empty string when no profile object exists, and otherwise the same XML
            // that SaveToXML embeds.
            string xmlString = string.Empty;

            if (m_ITrackerSSP != null)
            {
                xmlString = m_ITrackerSSP.SaveToXML();
            }

            return xmlString;
        }

        /// <summary>
        /// Update the Environmental Manager state from the given Xml string
        /// </summary>
        /// <param name="XmlStr"></param>
        public virtual void LoadFromXML(string XmlStr)
        {
            // Starts from a clean state, so any value absent from the XML keeps its reset default
            // rather than the previous job's value.
            _Initialise();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(XmlStr);

            // A root with any other name leaves the reset state in place and loads nothing.
            if (doc.DocumentElement.Name == ArchiveName)
            {
                XmlElement instElem = doc.DocumentElement;

                // Load max data
                MaximumRange = m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres;
                // The range is first set to the settings default and then, if the attribute parses
                // as a uint, to the saved value. Each assignment goes through the setter, which
                // clamps the value, writes the ranging setting and fires the event.
                XmlAttribute attr = instElem.Attributes[EnvironmentalManager.MaximumRangeAttribute];

                if (attr != null)
                {
                    uint tempVal = 0;
                    if (uint.TryParse(attr.Value.ToString(), out tempVal))
                    {
                        MaximumRange = tempVal;
                    }
                }

                // Pressure resets to 100 kPa and is replaced only by a value that parses.
                AtmosphericPressure = kiDefaultAtmosphericPressure_in_KPa;
                attr = instElem.Attributes[EnvironmentalManager.AtmosphericPressureAttribute];

                if (attr != null)
                {
                    double tempVal = 0.0;
                    if (double.TryParse(attr.Value.ToString(), out tempVal))
                    {
                        AtmosphericPressure = tempVal;
                    }
                }

                // Uses the first SoundSensor element found anywhere in the document.
                XmlElement soundSensor = doc.GetElementsByTagName(EnvironmentalManager.SoundSensor)[0] as XmlElement;

                if (soundSensor != null)
                {
                    string strValue = soundSensor.Attributes[EnvironmentalManager.Method].Value;

                    if (!string.IsNullOrEmpty(strValue))
                    {
                        // The method field is written directly, so no sensor subscription or
                        // method event follows from it.
                        m_SoundSpeedMethod = GetSoundSpeedMethodFromString(strValue);
                    }

                    m_dMeanSoundSpeedSalinity = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedSalinityAttribute, EnvironmentalManager.iSVSalinity);

                    m_dMeanSoundSpeedTemperature = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedTemperatureAttribute, EnvironmentalManager.iSVTemperature);

                    // The depth fallbacks here use the fixed 2000 constant, whereas UpdateFromXML
                    // uses the static range field.
                    m_dMeanSoundSpeedDepth = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedDepthAttribute, EnvironmentalManager.dDepth);

                    m_dSurfaceSoundSpeedSalinity = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedSalinityAttribute, EnvironmentalManager.iSVSalinity);

                    m_dSurfaceSoundSpeedTemperature = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedTemperatureAttribute, EnvironmentalManager.iSVTemperature);

                    m_dSurfaceSoundSpeedDepth = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedDepthAttribute, EnvironmentalManager.dDepth);

                    // Speeds and latitude are reset to their defaults before parsing. A parsed
                    // value is written straight into the field, which bypasses the setters and events.
                    m_MeanSoundSpeed = dSVmean;
                    attr = soundSensor.Attributes[EnvironmentalManager.MeanSoundSpeedAttribute];
                    double dParsed;
                    if (attr != null)
                    {
                        if (double.TryParse(attr.Value.ToString(), out dParsed))
                            m_MeanSoundSpeed = dParsed;
                    }

                    m_SurfaceSoundSpeed = dSVsurface;
                    attr = soundSensor.Attributes[EnvironmentalManager.SurfaceSoundSpeedAttribute];
                    if (attr != null)
                    {
                        if (double.TryParse(attr.Value.ToString(), out dParsed))
                            m_SurfaceSoundSpeed = dParsed;
                    }

                    m_AutoLatitude = dLatitude;
                    attr = soundSensor.Attributes[EnvironmentalManager.AutoLatitudeAttribute];
                    if (attr != null)
                    {
                        if (double.TryParse(attr.Value.ToString(), out dParsed))
                            m_AutoLatitude = dParsed;
                    }

                    attr = soundSensor.Attributes[EnvironmentalManager.AutoLatLongAttribute];
                    if (attr != null)
                    {
                        bool.TryParse(attr.Value.ToString(), out m_bAutoLatLongFromGps);
                    }

                    // Running the setter with the loaded flag performs the GPS selection,
                    // subscriptions and alarms that storing the flag alone would not.
                    AutoLatLong = m_bAutoLatLongFromGps;

                    // Create the Tracker Sound Speed profile		

                    if (m_ITrackerSSP != null)
                        m_ITrackerSSP.UnSubscribeTo_SSProfileChanged(SSProfileChangedHandler);

                    m_ITrackerSSP = new TrackerSoundSpeedProfile(m_tracker);

                    if (m_ITrackerSSP != null)
                    {
                        m_ITrackerSSP.SubscribeTo_SSProfileChanged(SSProfileChangedHandler, 0);

                        // A fresh profile object is filled from the element's inner XML, and it is
                        // kept only if its file name passes the checks below.
                        m_ITrackerSSP.LoadFromXML(soundSensor.InnerXml);

                        // The profile is kept only when the file name is non-empty, has no
                        // backslash and is not one of the three default profile names. For
                        // example, Survey.cc is kept, while an empty name or one that includes a
                        // folder is cleared.
                        if ((String.IsNullOrEmpty(m_ITrackerSSP.FileName) == false) &&
                                (m_ITrackerSSP.FileName.Contains(@"\") == false))     // This one only has folder\name.CC, primary locations have 2 backslashes
                        {
                            try
                            {
                                string sOnlyFilename = Path.GetFileNameWithoutExtension(m_ITrackerSSP.FileName);
                                if ((sOnlyFilename == EnvironmentalManager.DefaultOperatingConditionsFileName) ||
                                        (sOnlyFilename == EnvironmentalManager.DefaultWior89FileName) || 
                                        (sOnlyFilename == EnvironmentalManager.DefaultWoa91File))
                                {
                                    // Clearing the profile also moves eSoundSensor back to manual
                                    // entry, so queries fall back to the stored speeds. Other
                                    // methods are left as loaded.
                                    m_ITrackerSSP.Clear();

                                    if (m_SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
                                    {
                                        m_SoundSpeedMethod = SoundSpeedMethod.eManuallyEntered;
                                    }
                                }
                            }
                            catch
                            {
                                // A name that GetFileNameWithoutExtension rejects, such as one
                                // with invalid path characters, is treated the same as a default
                                // profile.
                                m_ITrackerSSP.Clear();

                                if (m_SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
                                {
                                    m_SoundSpeedMethod = SoundSpeedMethod.eManuallyEntered;
                                }
                            }
                        }
                        else
                        {
                            m_ITrackerSSP.Clear();

                            if (m_SoundSpeedMethod == SoundSpeedMethod.eSoundSensor)
                            {
                                m_SoundSpeedMethod = SoundSpeedMethod.eManuallyEntered;
                            }
                        }
                    }

                    // One snapshot at the end gives the provider the loaded speeds, range and
                    // latitude, because the direct field writes fired no events.
                    if (m_iDeviceProvider != null)
                    {
                        m_iDeviceProvider.SetEnvironmentalData(
                            new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                    }
                }
            }
        }


        /// <summary>
        /// Update the Environmental Manager state from the given Xml string
        /// </summary>
        /// <param name="XmlStr"></param>
        public virtual void UpdateFromXML(string XmlStr)
        {
            // Applies a job over the current state without resetting it first. Values go through
            // the property setters, so change events fire for values that differ.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(XmlStr);

            if (doc.DocumentElement.Name == ArchiveName)
            {
                XmlElement instElem = doc.DocumentElement;

                // Load max range
                MaximumRange = XMLHelper.LoadAttribute(instElem, EnvironmentalManager.MaximumRangeAttribute,
                    m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres);

                // MaximumRange has just been assigned through its setter, which always fires and
                // writes the setting. The pressure assignment also updates Converters.
                AtmosphericPressure = XMLHelper.LoadAttribute(instElem, EnvironmentalManager.AtmosphericPressureAttribute,
                    kiDefaultAtmosphericPressure_in_KPa);

                XmlElement soundSensor = doc.GetElementsByTagName(EnvironmentalManager.SoundSensor)[0] as XmlElement;
                if (soundSensor != null)
                {
                    // Set through the property, so changing into or out of the conical-mode method
                    // subscribes or unsubscribes the first sensor.
                    this.SoundSpeedMethod = XMLHelper.LoadEnumAttribute<SoundSpeedMethod>
                        (soundSensor, EnvironmentalManager.Method, SoundSpeedMethod.eManuallyEntered);

                    MeanSoundSpeedSalinity = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedSalinityAttribute, EnvironmentalManager.iSVSalinity);

                    MeanSoundSpeedTemperature = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedTemperatureAttribute, EnvironmentalManager.iSVTemperature);

                    MeanSoundSpeedDepth = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedDepthAttribute, m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres);

                    SurfaceSoundSpeedSalinity = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedSalinityAttribute, EnvironmentalManager.iSVSalinity);

                    SurfaceSoundSpeedTemperature = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedTemperatureAttribute, EnvironmentalManager.iSVTemperature);

                    SurfaceSoundSpeedDepth = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedDepthAttribute, m_dProfilerAdvantageMaxiumumOperatingWaterDepthInMetres);

                    MeanSoundSpeed = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.MeanSoundSpeedAttribute, dSVmean);

                    SurfaceSoundSpeed = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.SurfaceSoundSpeedAttribute, dSVsurface);

                    // AutoLatitude is read from UpdateAutoLatitudeAttribute. The decimal-degree
                    // fields below are written directly, so they change without a latitude event.
                    AutoLatitude = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.UpdateAutoLatitudeAttribute, dLatitude);

                    m_AutoLongitudeDecimalDegrees = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.AutoLongitudeAttribute, dLongitude);

                    // When done to allow GPS lat, lon and comp speed
                    m_AutoLatitudeDecimalDegrees = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.AutoLatitudeDecimalDegrees, dLatitude);

                    // A missing attribute means false, which turns auto mode off and clears any
                    // recorded no-GPS alarms.
                    AutoLatLong = XMLHelper.LoadAttribute(
                        soundSensor, EnvironmentalManager.AutoLatLongAttribute, false);

                    if (m_ITrackerSSP != null)
                    {
                        // Then only update if there is a change
                        if (soundSensor.InnerXml != m_ITrackerSSP.SaveToXML())
                        {
                            // The comparison is on the exact XML text from SaveToXML, so any
                            // textual difference triggers a reload and a profile-changed event.
                            m_ITrackerSSP.LoadFromXML(soundSensor.InnerXml);

                            // Notify that sound speed profile has changed...
                            m_SSProfileChangedDelegate.Fire(this, new SoundSpeedProfileChangedEventArgs());
                        }
                    }

                    if (m_iDeviceProvider != null)
                    {
                        m_iDeviceProvider.SetEnvironmentalData(
                            new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                    }
                }
            }
        }

        public ISoundSpeedProfile LoadSspFromWoA()
        {
            SoundSpeedProfile ssp = null;

            try
            {
                // Queries WoA.FindSSP with the stored longitude and latitude and the current UTC
                // month, passing MaximumRange and 0 as the last two arguments.
                if (!double.IsNaN(AutoLatitude) && !double.IsNaN(AutoLongitude))
                {
                    WoA.WoA.SspData data = WoA.WoA.FindSSP(AutoLongitude, AutoLatitude, DateTime.UtcNow.Month, this.MaximumRange, 0);
                    if (data != null)
                    {
                        // A NaN average means the data is not used, and null is returned.
                        if (double.IsNaN(data.m_SoSaverage) == false)
                        {
                            ssp = new SoundSpeedProfile();
                            // Only samples whose depth and speed are both numbers are added, in
                            // the order the data gives them.
                            for (int i = 0; i < data.m_sspVec.Length; ++i)
                            {
                                double dDepth = data.m_depthVec[i];
                                double dSoundSpeed = data.m_sspVec[i];
                                if (double.IsNaN(dDepth) == false)
                                {
                                    if (double.IsNaN(dSoundSpeed) == false)
                                    {
                                        SoundSpeedProfileSample sample = new SoundSpeedProfileSample(dDepth, dSoundSpeed);
                                        ssp.AddSample(sample);
                                    }
                                }
                            }

                            // The header records the GPS decimal-degree position in LatLongFormat,
                            // the retrieval time and the depth of the last sample added.
                            List<string> header = new List<string>();
                            header.Add("World Ocean Atlas 2009 Sound Speed Profile");
                            header.Add("Latitude: " + m_AutoLatitudeDecimalDegrees.ToString(LatLongFormat));
                            header.Add("Longitude: " + m_AutoLongitudeDecimalDegrees.ToString(LatLongFormat));
                            header.Add("Retrieved: " + DateTime.UtcNow.ToString());
                            header.Add("Max. Depth: "+ ssp.SoundSpeedProfileSamples[ssp.SoundSpeedProfileSamples.Count - 1].Depth.ToString() + " m");

                            ssp.Header = header;
                        }
                    }
                }
            }
            catch (Exception) { ssp = null; }

            // Any exception is swallowed, and null is returned in that case.
            return ssp;
        }

        #endregion

        #region ITemplateSettings Members

        public string GetTemplateData()
        {
            // The manager contributes no template data, and SetAsTemplate below does nothing.
            return string.Empty;
        }

        public virtual void SetAsTemplate(bool bTemplate)
        {
        }

        public virtual bool ContainsTemplateData()
        {
            return false;
        }

        #endregion

		#region IJobFileListener Members
		
		/// <summary>
		/// Job file notifications are accepted but ignore the job name and change no state.
		/// </summary>
		public virtual void JobStartLoading(string sJobName)
		{
			
		}
		
		public virtual void JobFinishLoading(string sJobName)
		{
			
		}
		
		public virtual void NewJobStartLoading(string sJobName)
		{
			
		}
		
		public virtual void NewJobFinishLoading(string sJobName)
		{
			
		}

        public virtual void JobSaveAsStart(string sJobName)
        {
        }

        public virtual void JobSaveAsFinish(string sJobName)
        {
        }

		#endregion

        #region IJobSaver
        public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_JobUpdateEventDelegate.SubscribeTo(JobSaveRequestDelegate, 0);
        }
        public virtual void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_JobUpdateEventDelegate.UnSubscribeTo(JobSaveRequestDelegate);
        }
        public void FireJobSave()
        {
            // Without dual redundancy every call requests a save. With it, only a Master or Slave
            // instance requests one, and any other state skips the request.
            bool bShouldSave = true;

            if (ProductSettings.SupportsDualRedundancy())
            {
                bShouldSave = Redundancy.State == DualRedundantState.Slave || Redundancy.State == DualRedundantState.Master;
            }

            if (bShouldSave)
            {
                // The request carries the current instrument time.
                m_JobUpdateEventDelegate.Fire(
                    this, new FireJobSaveEventArgs(PCInstrumentTime.Now));
            }
        }
        #endregion IJobSaver

        #region IDeviceProviderSubscriber Members

        public void DeviceInstanceRemovedEventHandler(Object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceRemovedEventArgs eaDevInstRemoved = ea as DeviceInstanceRemovedEventArgs;
                    if (eaDevInstRemoved != null)
                    {
                        if (eaDevInstRemoved.UID != (DeviceUID)null)
                        {
                            if (eaDevInstRemoved.UID.GetType() == typeof(SoundSpeedDeviceUID))
                            {
                                // A removed sound velocity sensor leaves the list. If it was the
                                // first entry, the next sensor moves to the front but is not
                                // subscribed here.
                                if (m_SoundVelocitySensorList.Contains(eaDevInstRemoved.UID))
                                {
                                    m_SoundVelocitySensorList.Remove(eaDevInstRemoved.UID);
                                }
                            }

                            if (m_bAutoLatLongFromGps)
                            {
                                if (eaDevInstRemoved.UID.GetType() == typeof(PositionDeviceUID) &&
                                        m_idevGPSCurrentlyUsedForPressureToDepthLatitude != null)
                                {
                                    // Removing the GPS that currently supplies latitude triggers
                                    // failover or the no-GPS alarm, as in the status handler.
                                    if (m_idevGPSCurrentlyUsedForPressureToDepthLatitude.UID == eaDevInstRemoved.UID)
                                    {
                                        if (CheckForOperationalGPSDevices())
                                        {
                                            AutoLatLong = true;
                                        }
                                        else
                                        {
                                            m_tracker.RaiseAlarm(
                                                (PhysicalObjectUID)eaDevInstRemoved.UID,
                                                eTrackerAlarms.eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude,
                                                eSeverity.Warning, new List<string>());

                                            m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm.Add(eaDevInstRemoved.UID);

                                            m_bNoOperationalGPSMode = true;
                                            m_GpsAvailabilityChangedDelegate.Fire(this, new GpsAvailabilityChangedEventArgs(false));
                                        }
                                    }
                                }
                            }
                        }

                        // Checked for every removal event. With no sensors left, the conical-mode
                        // method reverts to manual entry through the setter, which fires the
                        // method event.
                        if ((m_SoundVelocitySensorList.Count == 0) && (this.SoundSpeedMethod == SoundSpeedMethod.eSarasproSoundSensorConicalMode))
                        {
                            this.SoundSpeedMethod = SoundSpeedMethod.eManuallyEntered;
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        public void DeviceInstanceAddedEventHandler(Object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceAddedEventArgs eaDevInstAdded = ea as DeviceInstanceAddedEventArgs;
                    if (eaDevInstAdded != null)
                    {
                        if (eaDevInstAdded.InstanceUID != (DeviceUID)null)
                        {
                            if (m_bAutoLatLongFromGps)
                            {
                                // A new position device matters only while auto mode is on. If any
                                // position device is available, auto mode re-runs, recorded alarms
                                // are cleared, and availability is announced even if no-GPS mode
                                // was not active.
                                if (eaDevInstAdded.InstanceUID.GetType() == typeof(PositionDeviceUID))
                                {
                                    if (CheckForOperationalGPSDevices())
                                    {
                                        AutoLatLong = true;

                                        foreach (DeviceUID uid in m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm)
                                        {
                                            m_tracker.ClearAlarm((PhysicalObjectUID)uid, eTrackerAlarms.eGps_No_Operational_Devices_For_Pressure_To_Depth_Latitude);
                                        }

                                        m_ListOfGPSThatRaisedAPressureToDepthLatitudeAlarm.Clear(); 

                                        m_bNoOperationalGPSMode = false;
                                        m_GpsAvailabilityChangedDelegate.Fire(this, new GpsAvailabilityChangedEventArgs(true));
                                    }
                                }
                            }

                            if (eaDevInstAdded.InstanceUID.GetType() == typeof(SoundSpeedDeviceUID))
                            {
                                // Every new sensor is listed and subscribed at once, whatever the
                                // current method. Its readings are ignored until the conical-mode
                                // method is selected.
                                m_SoundVelocitySensorList.Add(eaDevInstAdded.InstanceUID);

                                SubscribeToSoundVelocity(eaDevInstAdded.InstanceUID);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Null until DeviceProviderInterface is set. While it is null, snapshots are not pushed
        /// and auto latitude cannot be enabled.
        /// </summary>
        IDeviceProvider m_iDeviceProvider;

        public IDeviceProvider DeviceProviderInterface
        {
            set
            {
                // A null value is ignored. Unsubscribing before subscribing keeps one registration
                // each if the same provider is set again, and the provider at once receives the
                // current environmental snapshot.
                if (value != null)
                {
                    m_iDeviceProvider = value;
                    m_iDeviceProvider.UnSubscribeTo_DeviceInstanceAdded(DeviceInstanceAddedEventHandler);
                    m_iDeviceProvider.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler);
                    m_iDeviceProvider.SubscribeTo_DeviceInstanceAdded(DeviceInstanceAddedEventHandler, 0);
                    m_iDeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler, 0);

                    m_iDeviceProvider.SetEnvironmentalData(
                      new EnvironmentalData(m_MeanSoundSpeed, m_SurfaceSoundSpeed, m_MaximumRange, m_AutoLatitude));
                }
            }
        }

        #endregion
    }
}
