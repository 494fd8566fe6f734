/*
 * Counts how the system is used. Components increment counters by category, with optional
 * details; each increment goes into three sets: since install, since this startup and in the
 * current hour. SaveAllUsageCounters writes the sets as XML to
 * <CommonApplicationData>\Ixmebex\Common\Logs\UsageCounters\<version>\ (CountersSinceInstall.xml,
 * CountersSinceLastStartup.xml, CountersSinceLastHour.xml), where the usage-counter viewer reads
 * them; spaces in the version become '_'. Initialize loads the since-install set from there and
 * supplies the clock. Until it is called, counters are kept in memory only. The system manager
 * saves every TimerIntervalMinutes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Ixmebex.Time;

namespace Ixmebex.UsageCounters
{
    public static class UsageCounterManager
    {
        public const int TimerIntervalMinutes = 1;

        private static readonly object s_Lock = new object();
        private static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(UsageCounters));
        private static ITimeProvider s_TimeProvider;
        private static string s_Folder;
        private static UsageCounters s_SinceInstall = new UsageCounters();
        private static UsageCounters s_SinceLastStartup = new UsageCounters();
        private static UsageCounters s_SinceLastHour = new UsageCounters();
        private static DateTime s_HourStart = DateTime.MinValue;

        public static void Initialize(ITimeProvider timeProvider)
        {
            lock (s_Lock)
            {
                s_TimeProvider = timeProvider;
                Version version = Assembly.GetEntryAssembly()?.GetName().Version;
                s_Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"Ixmebex\Common\Logs\UsageCounters", (version?.ToString() ?? "0.0.0.0").Replace(' ', '_'));
                s_SinceInstall = Load("CountersSinceInstall.xml") ?? new UsageCounters();
                s_SinceLastStartup = new UsageCounters();
                s_SinceLastHour = new UsageCounters();
                s_HourStart = Now();
            }
        }

        public static void IncrementCounter(Category category)
        {
            IncrementCounter(category, new List<NameValue>(), 1, false);
        }

        public static void IncrementCounter(Category category, int count, bool bSave = false)
        {
            IncrementCounter(category, new List<NameValue>(), count, bSave);
        }

        public static void IncrementCounter(Category category, List<NameValue> values, int count = 1, bool bSave = false)
        {
            lock (s_Lock)
            {
                DateTime now = Now();
                RollHour(now);
                s_SinceInstall.Increment(category, values, count, now);
                s_SinceLastStartup.Increment(category, values, count, now);
                s_SinceLastHour.Increment(category, values, count, now);
            }
            if (bSave)
            {
                SaveAllUsageCounters();
            }
        }

        public static void SaveAllUsageCounters()
        {
            lock (s_Lock)
            {
                RollHour(Now());
                if (s_Folder == null)
                {
                    return;
                }
                Directory.CreateDirectory(s_Folder);
                Save("CountersSinceInstall.xml", s_SinceInstall);
                Save("CountersSinceLastStartup.xml", s_SinceLastStartup);
                Save("CountersSinceLastHour.xml", s_SinceLastHour);
            }
        }

        private static DateTime Now()
        {
            return s_TimeProvider != null ? s_TimeProvider.GetApproximateCommonTime().DateTime : DateTime.UtcNow;
        }

        /// <summary>
        /// Starts a new last-hour set once the current one is an hour old.
        /// </summary>
        private static void RollHour(DateTime now)
        {
            if (now - s_HourStart >= TimeSpan.FromHours(1))
            {
                s_SinceLastHour = new UsageCounters();
                s_HourStart = now;
            }
        }

        private static UsageCounters Load(string fileName)
        {
            string path = Path.Combine(s_Folder, fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (var reader = new StreamReader(path))
                {
                    return s_Serializer.Deserialize(reader) as UsageCounters;
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private static void Save(string fileName, UsageCounters counters)
        {
            using (var writer = new StreamWriter(Path.Combine(s_Folder, fileName)))
            {
                s_Serializer.Serialize(writer, counters);
            }
        }
    }
}
