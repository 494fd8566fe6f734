/*
 * Application settings shared by all processes of the installed product: string values grouped
 * by section and name, kept in ApplicationSettings.xml in the product's Config folder under the
 * private (common application data) folder, as
 * <ApplicationSettings><Section Name=".."><Setting Name=".." Value=".."/></Section></ApplicationSettings>.
 * Section and setting names are compared without surrounding blanks. A setting that is not
 * stored reads as its built-in default (empty if it has none); a default given by the caller is
 * also stored. The file is read and written through SafeFile, and re-read whenever another
 * process has changed it. Folder settings are relative to the public or private folder and start
 * with a backslash.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.ApplicationSettings
{
    public class ApplicationSerializer
    {
        public const string TIME_SECTION = "Time";
        public const string TIME_SECTION_INTERVAL = "PCSystemTimeUpdateIntervalMinutes";
        public const string TIME_SECTION_INTERVAL_DEFAULT = "60";
        public const string TIME_SECTION_OFFSET_THRESHOLD = "MaximumTimeOffsetAcceptanceThresholdMs";
        public const string TIME_SECTION_OFFSET_THRESHOLD_DEFAULT = "1000";
        public const string SCHEDULER = "Scheduler";
        public const string WINDBACKWHENVERTICALSWITCHEDOFF = "WindBackWhenVerticalSwitchedOffSeconds";

        private const string InstallNameToken = "{InstallName}";
        private const string MaximumRangeToken = "{MaximumRange}";

        /// <summary>
        /// Built-in values of the settings read without a caller default; folder values are
        /// completed with the product's install name when read (without one, \Ixmebex\Jobs).
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> s_Defaults = new Dictionary<string, Dictionary<string, string>>
        {
            { "Paths", new Dictionary<string, string>
                {
                    { "JobFolder", @"\Ixmebex\" + InstallNameToken + @"\Jobs" },
                    { "ArchiveFolder", @"\Ixmebex\" + InstallNameToken + @"\Archives" },
                    { "ConfigFolder", @"\Ixmebex\" + InstallNameToken + @"\Config" },
                    { "SoundSpeedProfiles", @"\Ixmebex\" + InstallNameToken + @"\SoundSpeedProfiles" },
                    { "CasiusDataFilesPath", @"\Ixmebex\" + InstallNameToken + @"\CASIUS" },
                    { "Backdrops", @"\Ixmebex\" + InstallNameToken + @"\Backdrops" },
                    { "Shapes", @"\Ixmebex\" + InstallNameToken + @"\Shapes" },
                    { "Documentation", @"\Ixmebex\" + InstallNameToken + @"\Documentation" },
                    { "TrainingVideos", @"\Ixmebex\" + InstallNameToken + @"\TrainingVideos" }
                }
            },
            { "Job", new Dictionary<string, string>
                {
                    { "DefaultOperatingDepthMetres", MaximumRangeToken },
                    { "AllowAddingBeaconsToSurfaceVessels", "false" },
                    { "DisplayFormat", "Grid" },
                    { "DisplayFormatRelative", "Cartesian" },
                    { "DistanceUnits", "DU_METRES" },
                    { "SpeedUnits", "DU_METRES_S" },
                    { "TemperatureUnits", "DU_DEGREES_C" },
                    { "PressureUnits", "DU_BAR" }
                }
            },
            { "Chart", new Dictionary<string, string> { { "MaxChartRange", "10000" } } },
            { "Behavior", new Dictionary<string, string> { { "AllowCommsViewersToStayOpenForever", "false" } } },
            { "RemoteControl", new Dictionary<string, string> { { "EnableExclusiveControlOfSystem", "true" } } },
            { "DualRedundancy", new Dictionary<string, string> { { "Enabled", "true" } } },
            { "System", new Dictionary<string, string> { { "PercentOutsideProximityThreshold", "50" } } },
            { "DataAnalysisTool", new Dictionary<string, string> { { "PlotValidTravelTime", "true" } } },
            { "CasiusTool", new Dictionary<string, string> { { "PreferredVersion", "6" } } },
            { "ExpiryPeriod", new Dictionary<string, string> { { "CalExpiryTime_min", "15" } } },
            { "Performance", new Dictionary<string, string> { { "MeasAlarmSec", "25" } } },
            { SCHEDULER, new Dictionary<string, string> { { WINDBACKWHENVERTICALSWITCHEDOFF, "25" } } },
            { "DeviceManager", new Dictionary<string, string>
                {
                    { "SystemIndex", "1" },
                    { "OperatingRangePowerAndGain", "true" },
                    { "ReportsAllowTelegramsWrtVehicleReferencePoints", "false" },
                    { "ReportsContainDataWhenInvalid", "false" },
                    { "ReportsFlagAsInvalidIfGpsEnabled", "true" },
                    { "ReportsRepeatDelaySeconds", "0.5" },
                    { "AllowHPR300Channels", "false" },
                    { "AllowAllDataParityStopBitCombinations", "false" },
                    { "UsePPDInsteadOfTS9", "false" },
                    { "DisableFFTpinging", "false" },
                    { "DisablePhaseCalibration", "false" },
                    { "Disable418BCDHAIN", "true" },
                    { "UseNMEAChecksum", "true" },
                    { "PositionDeviceVerticalSDScaleFactor", "1.0" },
                    { "GnssSpeedCalculationWindow", "20" },
                    { "InterpolationBufferSize", "30000" },
                    { "INSDataLoggingNumberOfFiles", "4464" },
                    { "DeploymentMachineSpeedAlarmThresholdKnots", "7.0" },
                    { "DeploymentMachineSpeedAlarmHysteresisKnots", "0.5" }
                }
            },
            { "Tracker", new Dictionary<string, string>
                {
                    { "FilterManager:RangeGateMode_2", "AUTO" },
                    { "FilterManager:OverrideNoAcousticsNoReports", "false" },
                    { "ObsFilter:RangeMode", "WITHOUT_VELOCITY" },
                    { "ObsFilter:LMMode", "WITHOUT_VELOCITY" },
                    { "ObsFilter:RangeCanReject", "true" },
                    { "ObsFilter:LMCanReject", "true" },
                    { "ObsFilter:RangeRejectMax", "3" },
                    { "ObsFilter:LMRejectMax", "3" },
                    { "ObsFilter:LMNRejectMax", "3" },
                    { "ObsFilter:PlantNoiseRange_2", "3" },
                    { "ObsFilter:PlantNoiseRangeForVelocity", "0.001" },
                    { "ObsFilter:PlantNoiseLM", "0.0025" },
                    { "ObsFilter:PlantNoiseLMForVelocity", "0.004" },
                    { "ObsFilter:PlantNoiseLMN", "0.0025" },
                    { "ObsFilter:PlantNoiseLMNForVelocity", "0.004" },
                    { "ObsManager:MinGPSOnlyUpdateIntervalMs", "500" },
                    { "ObsManager:ImmediatelyUpdateSurfaceVehiclesFromGPS", "true" },
                    { "Filters:LeastSquaresObservationPersistenceBSMMultiple", "2.5" },
                    { "Filters:VolumetricSoundSpeedLowerLimit", "1400" },
                    { "Filters:VolumetricSoundSpeedUpperLimit", "1600" },
                    { "RFM:AlarmWhenGyroCompattWithoutBSM", "true" }
                }
            },
            { "Filters", new Dictionary<string, string>
                {
                    { "NominalObsSDMetres", "0.1" },
                    { "NominalObsSDDegrees", "0.1" },
                    { "AllowSubseaToSubseaVehicleTracking", "false" }
                }
            },
            { "SingleKalmanFilter", new Dictionary<string, string>
                {
                    { "InterpolationLimitS", "30" },
                    { "FilterResetS", "30" },
                    { "FilterRuleCountsToMaxAllowedSpeed", "5" },
                    { "FilterRuleMaxAllowedSpeed", "10" },
                    { "previousResidualThresholdPercentage", "50" },
                    { "FilterRuleResetS", "30" },
                    { "FilterRuleExcessProtectionTime", "10" },
                    { "OneWayTHObsErrorBudget", "0.001" },
                    { "TwoWayObsErrorBudget", "0.002" },
                    { "ReferenceFramePosQ", "0.0001" },
                    { "StationHeadingQ", "0.01" },
                    { "StationHeightQ", "0.0125" },
                    { "StationPosQ", "0.0125" },
                    { "FilterRuleMaximumDeadReckonTime", "1.5" },
                    { "FilterRuleUseFilterRules", "true" },
                    { "ChiSquaredThresholding", "true" },
                    { "hTHThreshold", "1e-07" }
                }
            },
            { "ExtendedKalmanFilter5", new Dictionary<string, string>
                {
                    { "MinimumDisplacementStableVelocityMetres", "30.0" },
                    { "DurationStableCrossMultipleRotationsSeconds", "2.5" }
                }
            },
            { "Observations", new Dictionary<string, string>
                {
                    { "ForceSingleInterrogate", "false" },
                    { "RxWindow_ms", "30" },
                    { "HPTLockedPlanner", "true" },
                    { "LimitForCisAlarmMs", "30" },
                    { "MaxPredictionAge_Seconds", "30" },
                    { "go6_receivers", "10" }
                }
            },
            { "Schedule_Settings", new Dictionary<string, string>
                {
                    { "SMSTimelineCollisionAvoidanceTime", "2" },
                    { "MaxNumberOfSMSsToUpdatePerSchedulerIteration", "10" }
                }
            }
        };

        private static readonly object s_Lock = new object();
        private static Dictionary<string, Dictionary<string, string>> s_Stored = new Dictionary<string, Dictionary<string, string>>();
        private static DateTime s_StoredWriteTimeUtc = DateTime.MinValue;

        private readonly bool m_bReadOnly;

        private ApplicationSerializer(bool bReadOnly)
        {
            m_bReadOnly = bReadOnly;
        }

        public static string DefaultArchivesFolder
        {
            get { return ResolveDefault(s_Defaults["Paths"]["ArchiveFolder"]); }
        }

        public static string DefaultSoundSpeedProfilesFolder
        {
            get { return ResolveDefault(s_Defaults["Paths"]["SoundSpeedProfiles"]); }
        }

        private static string SettingsFilePath
        {
            get { return FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml"; }
        }

        /// <summary>
        /// Returns null when the settings file exists but cannot be read.
        /// </summary>
        public static ApplicationSerializer Open(bool openReadOnly = false)
        {
            try
            {
                lock (s_Lock)
                {
                    Refresh();
                }
                return new ApplicationSerializer(openReadOnly);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Application settings could not be read from " + SettingsFilePath);
                return null;
            }
        }

        /// <summary>
        /// Writes a settings file holding every built-in default when there is none yet. Returns
        /// true when the file was created.
        /// </summary>
        public static bool CreateIfNotFound()
        {
            lock (s_Lock)
            {
                if (File.Exists(SettingsFilePath))
                {
                    return false;
                }
                foreach (KeyValuePair<string, Dictionary<string, string>> section in s_Defaults)
                {
                    foreach (KeyValuePair<string, string> setting in section.Value)
                    {
                        Store(section.Key, setting.Key, ResolveDefault(setting.Value));
                    }
                }
                Save();
                return true;
            }
        }

        public string GetSettingsData(string sSection, string sName)
        {
            lock (s_Lock)
            {
                Refresh();
                string value = Find(s_Stored, sSection, sName);
                if (value == null)
                {
                    value = Find(s_Defaults, sSection, sName);
                    value = value != null ? ResolveDefault(value) : string.Empty;
                }
                return value;
            }
        }

        /// <summary>
        /// Returns the stored value, or stores and returns the given default.
        /// </summary>
        public string GetSettingsData(string sSection, string sName, string sDefault)
        {
            lock (s_Lock)
            {
                Refresh();
                string value = Find(s_Stored, sSection, sName);
                if (value == null)
                {
                    value = sDefault;
                    if (!m_bReadOnly && sDefault != null)
                    {
                        Store(sSection, sName, sDefault);
                        Save();
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// True when the settings file holds the setting; built-in defaults do not count.
        /// </summary>
        public bool CheckSettingsDataExists(string sSection, string sName)
        {
            lock (s_Lock)
            {
                Refresh();
                return Find(s_Stored, sSection, sName) != null;
            }
        }

        public void SetSettingsData(string sSection, string sName, string sValue)
        {
            SaveSettingsData(sSection, sName, sValue);
        }

        /// <summary>
        /// Stores the value and writes the settings file at once.
        /// </summary>
        public void SaveSettingsData(string sSection, string sName, string sValue)
        {
            if (m_bReadOnly)
            {
                throw new InvalidOperationException("Application settings were opened read-only.");
            }
            lock (s_Lock)
            {
                Refresh();
                Store(sSection, sName, sValue ?? string.Empty);
                Save();
            }
        }

        private static string ResolveDefault(string value)
        {
            return value.Replace(InstallNameToken, ProductSettings.InstallName).Replace(@"\\", @"\")
                        .Replace(MaximumRangeToken, ProductSettings.GetMaximumOperatingRangePossible().ToString(CultureInfo.InvariantCulture));
        }

        private static string Find(Dictionary<string, Dictionary<string, string>> settings, string sSection, string sName)
        {
            Dictionary<string, string> section;
            string value;
            if (sSection != null && sName != null &&
                settings.TryGetValue(sSection.Trim(), out section) && section.TryGetValue(sName.Trim(), out value))
            {
                return value;
            }
            return null;
        }

        private static void Store(string sSection, string sName, string sValue)
        {
            Dictionary<string, string> section;
            if (!s_Stored.TryGetValue(sSection.Trim(), out section))
            {
                section = new Dictionary<string, string>();
                s_Stored.Add(sSection.Trim(), section);
            }
            section[sName.Trim()] = sValue;
        }

        /// <summary>
        /// Re-reads the file when it has been written since it was last read.
        /// </summary>
        private static void Refresh()
        {
            string path = SettingsFilePath;
            DateTime writeTimeUtc = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (writeTimeUtc == s_StoredWriteTimeUtc)
            {
                return;
            }

            Dictionary<string, Dictionary<string, string>> stored = new Dictionary<string, Dictionary<string, string>>();
            SafeFile file = new SafeFile(path, SafeFile.DataType.Text);
            if (file.Exists() && !file.Read(text => Parse(text, stored), true))
            {
                throw new InvalidDataException("The application settings file is not valid.");
            }
            s_Stored = stored;
            s_StoredWriteTimeUtc = writeTimeUtc;
        }

        private static bool Parse(string text, Dictionary<string, Dictionary<string, string>> stored)
        {
            stored.Clear();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text);
                foreach (XmlElement sectionElement in doc.DocumentElement.SelectNodes("Section"))
                {
                    Dictionary<string, string> section = new Dictionary<string, string>();
                    stored[sectionElement.GetAttribute("Name").Trim()] = section;
                    foreach (XmlElement setting in sectionElement.SelectNodes("Setting"))
                    {
                        section[setting.GetAttribute("Name").Trim()] = setting.GetAttribute("Value");
                    }
                }
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        private static void Save()
        {
            string path = SettingsFilePath;
            SystemSecurity.CreateFolderWithSecurity(Path.GetDirectoryName(path));
            SafeFile file = new SafeFile(path, SafeFile.DataType.Text);
            file.Write(sb =>
            {
                XmlWriterSettings xmlSettings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
                using (XmlWriter writer = XmlWriter.Create(sb, xmlSettings))
                {
                    writer.WriteStartElement("ApplicationSettings");
                    foreach (KeyValuePair<string, Dictionary<string, string>> section in s_Stored)
                    {
                        writer.WriteStartElement("Section");
                        writer.WriteAttributeString("Name", section.Key);
                        foreach (KeyValuePair<string, string> setting in section.Value)
                        {
                            writer.WriteStartElement("Setting");
                            writer.WriteAttributeString("Name", setting.Key);
                            writer.WriteAttributeString("Value", setting.Value);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                return true;
            }, false);
            s_StoredWriteTimeUtc = File.GetLastWriteTimeUtc(path);
        }
    }
}
