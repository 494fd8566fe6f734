/*
 * Holds the top-level threshold settings that are read and written as XML with XmlSerializer: the
 * timing periods plus the lists of per-process and system-wide counter profiles. Monitor.Start
 * reads TripCheckPeriodSeconds, LogPeriodSeconds and both profile lists from it. Save and Load
 * report failures only through the Windows event log, and Load also signals failure by returning
 * null.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ixmebex.Helpers;
using System.Xml.Serialization;

namespace Ixmebex.SystemManager
{
    [System.Serializable]
    public class ProfileSet
    {
        public ProfileSet()
        {}
        public ProfileSet(int tripCheckPeriodSecs,
            int logPeriodSeconds,
            int restarterAutomaticRestartPeriodSeconds,
            bool disableAllTrips)
        {
            this.TripCheckPeriodSeconds = tripCheckPeriodSecs;
            this.LogPeriodSeconds = logPeriodSeconds;
            this.RestarterAutomaticRestartPeriodSeconds
                = restarterAutomaticRestartPeriodSeconds;
            this.DisableAllTrips = disableAllTrips;
        }

        public bool DisableAllTrips;

        /// <summary>
        /// 24 * 3600 = 86400 seconds, one day.
        /// </summary>
        public int ResourceMonitorAutoRestartPeriodSeconds = 24 * 3600;
        public int TripCheckPeriodSeconds = 5;
        /// <summary>
        /// With the default 5 s check period, this default writes a log row on every 12th check.
        /// </summary>
        public int LogPeriodSeconds = 60;
        public int RestarterAutomaticRestartPeriodSeconds = 60;

        public List<ProcessProfile> ProcessSpecific = new List<ProcessProfile>();

        public List<NonProcessSpecificProfile> NonProcessSpecific = new List<NonProcessSpecificProfile>();

        /// <summary>
        /// Overwrites any existing file. Errors are logged and swallowed, so the caller cannot tell
        /// whether the file was written.
        /// </summary>
        public static void Save(string path, ProfileSet pp)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(path))
                {
                    XmlSerializer x = new XmlSerializer(pp.GetType());
                    x.Serialize(writer, pp);
                }
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException, "_SN_ResourceMonitor: ProfileSet.Save() exception");
            }
        }

        /// <summary>
        /// Returns null when the file is missing, when its root element does not match ProfileSet,
        /// or when reading or deserializing throws; a missing file is not logged.
        /// </summary>
        public static ProfileSet Load(string path)
        {
            ProfileSet pp = null;
            try
            {
                if (File.Exists(path))
                {
                    using (StreamReader reader = new StreamReader(path))
                    using (XmlTextReader xmlReader = new XmlTextReader(reader))
                    {
                        // A null resolver stops the reader from fetching external DTDs or entities
                        // that the file refers to.
                        xmlReader.XmlResolver = null;

                        XmlSerializer x = new XmlSerializer(typeof(ProfileSet));
                        if (x.CanDeserialize(xmlReader))
                        {
                            try
                            {
                                pp = x.Deserialize(xmlReader) as ProfileSet;
                            }
                            catch (System.Exception theException)
                            {
                                WindowsEvent.Log(theException, "_SN_ResourceMonitor: ProfileSet.Load() exception");
                                pp = null;
                            }
                        }
                    }
                }
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException, "_SN_ResourceMonitor: ProfileSet.Load() exception");
                pp = null;
            }

            return pp;
        }
    }
}
