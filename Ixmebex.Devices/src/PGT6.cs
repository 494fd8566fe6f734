using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;

    /// <summary>
    /// This class holds all the logic to read the sensors from the beacon,
    /// primarily the PressureSensor
    /// </summary>
    [Serializable]
    public class PGT6 : DPT_6G
	{
		#region Constructor
		/// <summary>
		/// The only constructor for this class, we call the base constructor (DPT) to
		/// initialise the device
		/// </summary>
		/// <param name="DeviceUID"></param>
		/// <param name="iCommsDevice"></param>
		public PGT6(
			Device				device,
			DeviceUID			DeviceUID,  
			ICommunicationDevice	iCommsDevice,
			SuperDelegate		PropertyUpdatedDelegate, 
			SuperDelegate		commandSequenceStateChangedDelegate, 
			SuperDelegate		operationalStatusChangedDelegate,
			ITimeProvider		itp	
            )
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
		}
		#endregion
	}
