/*
 * Contract for a monitor that watches free space on one drive against minimum, warning and
 * critical thresholds and notifies subscribers through a delegate. Starting, stopping and the
 * check period come from IMonitor.
 */
using System.Xml;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Interface exported by Logger Admin Component
    /// to monitor a disk space
    /// 
    /// Raises events about the monitored disk space
    /// </summary>
    public interface IDiskSpaceMonitor : IMonitor
    {
        long CheckFreeDiskSpace(string drive);
        bool Initialise();

        /// <summary>
        /// Subscribers subscribe to the Monitored Disk Event
        /// </summary>
        bool SubscribeToDiskSpaceEvent(BaseSuperDelegate del);

        string DiskDrive { get; set;}
        long MinimumThreshold { get; set; }
        long WarningThreshold { get; set; }
        long CriticalThreshold { get; set; }
        void Load(System.Xml.XmlElement e);
        /// <summary>
        /// Takes the document and element by ref, so an implementation may replace the caller's
        /// references rather than only add to them.
        /// </summary>
        void Save(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement e);
    }
}
