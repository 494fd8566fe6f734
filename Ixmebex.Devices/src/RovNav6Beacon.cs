/*
 * Specialises Compatt6 for a vehicle-mounted beacon. The base constructor builds both settings
 * objects first. This constructor then marks both as RovNav, resets the beacon style to Unknown
 * and sets the depth sensor offset to zero, but only in the current settings.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using System;

/// <summary>
/// An interface class which defines behaviours for Tape's including Compatt's.
/// </summary>
[Serializable]
public class RovNav6Beacon : Compatt6
{
    #region CONSTRUCTOR, DESTRUCTOR

    /// <summary>
    /// RovNav6 Beacon Constructor
    /// </summary>
    /// <param name="device">Device In Use</param>
    /// <param name="DeviceUID">DeviceUID for this beacon</param>
    /// <param name="iCommsDevice">ICommunicationDevice Interface</param>
    /// <param name="PropertyUpdatedDelegate"></param>
    /// <param name="commandSequenceStateChangedDelegate"></param>
    /// <param name="operationalStatusChangedDelegate"></param>
    /// <param name="itp"></param>
    public RovNav6Beacon( Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
        SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate,
        ITimeProvider itp )
        : base( device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp )
    {
        // Both casts assume the base constructor stored LPTBeaconProperties in CurrentSettings and
        // DesiredSettings. With any other type, "as" yields null and the next two assignments
        // throw a NullReferenceException.
        LPTBeaconProperties lptBeaconPropertiesCur = CurrentSettings as LPTBeaconProperties;
        LPTBeaconProperties lptBeaconPropertiesNew = DesiredSettings as LPTBeaconProperties;
        lptBeaconPropertiesCur.IsRovNav = true;
        lptBeaconPropertiesNew.IsRovNav = true;

        // Only CurrentSettings gets the Unknown style and the zero depth offset. DesiredSettings
        // keeps whatever values the base constructor gave it.
        CurrentSettings.BeaconStyle = BeaconStyle.Unknown;

        CurrentSettings.DepthSensorOffset = 0.0;
    }

    #endregion CONSTRUCTOR, DESTRUCTOR
}
