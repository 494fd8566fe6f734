using System;
using Ixmebex.DeviceManager.RMBInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.GuidanceInterface
{
    /// <summary>
    /// Represents the methods and properties of an Guidance device.
    /// </summary>
    public interface IGuidance
    {
        /// <summary>
        /// Transmits a <see cref="String"/> of instructions to the Guidance device.
        /// </summary>
        /// <param name="sData">String of instructions in the form of a SMS message</param>
        void TransmitData(String sData);

        /// <summary>
        /// Apply previously cached settings to the Guidance. 
        /// </summary>
        bool Apply();

        /// <summary>
        /// Gets <see cref="GuidanceProperties"/> for device
        /// </summary>
        GuidanceProperties GetProperties();

        /// <summary>
        /// Subscribes to the calculated Range, Bearing and Cross track.
        /// </summary>
        /// <param name="handler">The handler to be updated.</param>
        void SubscribeTo_Data(BaseSuperDelegate handler);

        /// <summary>
        /// Unsubscribes to the calculated Range, Bearing and Cross track.
        /// </summary>
        /// <param name="handler">The handler to be unsubscribed.</param>
        void UnSubscribeTo_Data(BaseSuperDelegate handler);

        /// <summary>
        /// Set/Get the uid for the origin waypoint. 
        /// </summary>
        BaseUID OriginWayPointUID { get; set; }

        /// <summary>
        /// Set/Get the uid for the destination waypoint.
        /// </summary>
        BaseUID DestinationWayPointUID { get; set; }

        /// <summary>Set/Get the acceptable arrival circle</summary>
        Double ArrivalCircle { get; set; }

        /// <summary>Get whether the device has RMB capabilities</summary> 
        bool IsRMB();

        /// <summary>Get whether the device has BWC capabilities</summary> 
        bool IsBWC();
    }
}
