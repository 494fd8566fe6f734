/*
 * Defines the inertial navigation unit contract on top of IAttitude. Acoustic observations and the
 * beacon list are pushed in for aiding, and StartINS and ShutdownINS control interpretation. Of
 * the three reset entry points, two report success as a bool, and Reset returns DeviceProperties
 * as ITransceiver.Reset does. Configuration moves in both directions through streams the caller
 * supplies. PublishAcousticObservations types its items only as IDataItem, so the compiler does
 * not enforce the IAcousticObs requirement; that rests on callers.
 */
using System.Collections.Generic;
using System.IO;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.INS.Interface
{
    /// <summary>
    /// Interface encapsulating INL type behaviours
    /// </summary>
    public interface IINS : IAttitude
    {

        /// <summary>
        /// Publish acoustic (USBL, LBL, etc) observations from the include acoustics device
        /// </summary>
        /// <param name="iAcousticObservations">The observations to publish. Must support <see cref="IAcousticObs"/>.</param>
        void PublishAcousticObservations(IReadOnlyCollection<IDataItem> iAcousticObservations);

        /// <summary>
        /// Sets the beacons available for aiding the INS
        /// </summary>
        /// <param name="iBeaconList"></param>
        void SetAvailableBeacons(List<IBeacon> iBeaconList);

        /// <summary>
        /// Reset the system. See Reset() for public reset function
        /// </summary>
        /// <returns>True if the reset was successful, otherwise False.</returns>
        bool ResetSystem();

        /// <summary>
        /// Power of, waiting for a shutdown event, and then power back on in a clean state
        /// A power-on should be performed when complete, or after a fixed timeout
        /// </summary>        
        bool ResetINS();

        /// <summary>
        /// Public reset function.
        /// </summary>
        DeviceProperties Reset();

        /// <summary>
        /// Shuts down the INS.
        /// </summary>
        void ShutdownINS();

        /// <summary>
        /// Starts INS interpretation.
        /// </summary>
        void StartINS();

        /// <summary>
        /// Retrieves lodestar firmware version
        /// </summary>
        string LodestarFirmwareVersion { get; }

        /// <summary>
        /// Retrieves lodestar configuration name
        /// </summary>
        string LodestarConfiguration { get; }

        /// <summary>
        /// Read-write, unlike the firmware version and configuration name properties, which are
        /// get-only.
        /// </summary>
        bool IsStandalone { get; set; }

        /// <summary>
        /// Checks that an USBL time sync pulse has been received
        /// </summary>
        /// <returns> bool </returns>
        bool CheckTimeSyncStatus();

        /// <summary>
        /// Downloads configuration file from lodestar.
        /// </summary>
        void DownloadConfiguration(Stream ConfigurationFile);

        /// <summary>
        /// Uploads configuration file to lodestar.
        /// </summary>
        void UploadConfiguration(Stream ConfigurationFile);
    };
}
