/*
 * Declares a serializable device type that adds no members of its own and behaves exactly as
 * DPT_6G, passing every constructor argument through unchanged.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Time;
using System;

    /// <summary>
    /// SerializableAttribute is not inherited, so it must be repeated here for this type to be
    /// serializable like its base.
    /// </summary>
    [Serializable]
    public class Compatt6Mega : DPT_6G
    {
        #region Constructor
        /// <summary>
        /// The three SuperDelegate arguments reach the base in this order: property updated,
        /// command sequence state changed, operational status changed.
        /// </summary>
        public Compatt6Mega (Device device,
                            DeviceUID         DeviceUID,
                            ICommunicationDevice iCommsDevice,
                            SuperDelegate     PropertyUpdatedDelegate,
                            SuperDelegate     commandSequenceStateChangedDelegate,
                            SuperDelegate     operationalStatusChangedDelegate,
                            ITimeProvider     itp) : base(device, 
                                                  DeviceUID,
                                                  iCommsDevice,
                                                  PropertyUpdatedDelegate,
                                                  commandSequenceStateChangedDelegate,
                                                  operationalStatusChangedDelegate,
                                                  itp)
        {
        }
        
        #endregion
    }
