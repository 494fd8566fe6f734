/*
 * Contract for the component that clears down log repositories. A session can run on demand, on
 * the regular HouseKeepingPeriod, or because space is low on a named drive. The settings choose
 * between deleting by age and keeping a fixed count, with separate values for offline and detached
 * repositories, and they can be carried in XML. Subscribers can be asked to save the job settings,
 * and no matching unsubscribe is offered.
 */
using System;
using System.Xml;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Interface exported by Logger Admin Components
    /// Responsible for clearing down Logging Repostories
    /// </summary>
    public interface IHouseKeeping
    {
        /// <summary>
        /// The adhoc session names no drive, unlike the warning and critical sessions below, which
        /// are told the drive whose space ran low.
        /// </summary>
        bool AdhocHouseKeepingSession();

		/// <summary>
		/// House Keeping session Initiated due to low disk space (warning)
		/// </summary>
        bool WarningHouseKeepingSession(string sDrive);
		/// <summary>
		/// House Keeping session Initiated due to Critically low disk space
		/// </summary>
		bool CriticalHouseKeepingSession(string sDrive);

        /// <summary>
        /// TimeSpan which defines how regularly housekeeping check occurs 
        /// e.g. every half hour(00:30:00), every day(1.00:00:00) etc.
        /// </summary>
        /// <remarks>
        /// int numebr of days + . + Hh:mm:ss (colons are mandatory)
        /// </remarks>
        TimeSpan HouseKeepingPeriod { get; set; }

        /// <summary>
        /// How a housekeeping session cleans down an offline repository
        /// </summary>
        eHouseKeepingMethod HouseKeepingLogsMethod { get; set; }

        /// <summary>
        /// TimeSpan.Default, ignored unless using method of HousekeppingLogsMethod.Lifespan 
        /// will delete repositories this old or older
        /// </summary>
        TimeSpan HouseKeepingLogsLifespan { get; set; }

        /// <summary>
        /// TimeSpan.Default, ignored unless using method of HouseKeepingMethod.Lifespan 
        /// will delete repositories which are detached and this old or older
        /// </summary>
        TimeSpan HouseKeepingLogsOfflineLifespan { get; set; }

        /// <summary>
        /// ignored unless using method of HousekeppingLogsMethod.Number
        /// will ensure only this number of repositories are left offline
        /// </summary>
        short HouseKeepingLogsNumber { get; set; }

        /// <summary>
        /// ignored unless using method of HouseKeepingMethod.Number
        /// will ensure only this number of detached repositories are left offline
        /// </summary>
        short HouseKeepingLogsOfflineNumber { get; set; }


        /// <summary>
        /// Subscribe to the Job Update event
        /// </summary>
        void     SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate);
        /// <summary>
        /// Load and Save both work on an XmlElement. Save takes the document and element by ref, so
        /// an implementation may replace either reference for the caller.
        /// </summary>
        void  Load(System.Xml.XmlElement e);
        void  Save(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement e);
    }
}
