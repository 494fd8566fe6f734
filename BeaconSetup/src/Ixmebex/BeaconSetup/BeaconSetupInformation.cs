/*
 * Holds everything the beacon wizard collects, in one mutable record that Translator copies to and
 * from the device manager's DM_BeaconSetupInformation. The constructor gives every property a
 * starting value, so the two address lists and the created-UID list exist and can be appended to
 * straight away. All properties have public setters, so a caller can still replace a list with
 * null, and Translator checks for that before iterating. Translator copies neither
 * WhatToGetAfterCreation nor CreatedBeaconUIDList, so objects it creates keep the defaults set
 * here.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.UI;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// A single class which encapsulates all the user-input from the various wizard pages
    /// used to create new beacons.
    /// </summary>
    public class BeaconSetupInformation
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public BeaconSetupInformation()
        {
            try
            {
                // The lists start empty rather than null, which lets Translator call Add on them
                // without a check.
                AlreadyUsedAddresses = new List<BeaconAddressInfo>();
                OperatingRange = 0.0;
                BeaconType = null;
                // BeaconTypeName and BeaconNamePrefix start as empty strings, not null, and
                // BeaconTypeId starts at -1.
                BeaconTypeName = "";
                BeaconTypeId = -1;
                // Omni and SingleBeaconTracking are the values Translator checks for by name. Any
                // other value maps to Lodir or MultipleBeaconTracking.
                TransducerType = TransducerType.Omni;
                SelectedBeaconAddresses = new List<BeaconAddressInfo>();
                OperatingScenario = Scenario.SingleBeaconTracking;
                IsAttachedToVehicle = false;
                // The vehicle and transceiver UIDs start null until a wizard page sets them.
                VehicleUID = null;
                TransceiverUID = null;
                CreatedBeaconUIDList = new List<ReferenceFrameUID>();
                BeaconNamePrefix = "";
                WhatToGetAfterCreation = DM_WhatToGetAfterCreation.GetBeaconIdentity;
            }
            catch (Exception ex)
            {
                // A failure is logged and the object is still created, with only the properties
                // set before the failure filled.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Get/set request flags
        /// </summary>
        public DM_WhatToGetAfterCreation WhatToGetAfterCreation { get; set; }
        /// <summary>
        /// Get/set the list of beacon addresses already in use
        /// </summary>
        public List<BeaconAddressInfo> AlreadyUsedAddresses { get; set; }
        /// <summary>
        /// Get/set the operating range
        /// </summary>
        public double OperatingRange { get; set; }
        /// <summary>
        /// Get/set the beacon type
        /// </summary>
        public Type BeaconType { get; set; }
        /// <summary>
        /// Get/set the beacon type name
        /// </summary>
        public string BeaconTypeName { get; set; }
        /// <summary>
        /// Get/set the beacon type ID
        /// </summary>
        public int BeaconTypeId { get; set; }
        /// <summary>
        /// Get/set type of transducer
        /// </summary>
        public TransducerType TransducerType { get; set; }
        /// <summary>
        /// Get/set the list of beacon addresses that this wizard will create
        /// </summary>
        public List<BeaconAddressInfo> SelectedBeaconAddresses { get; set; }
        /// <summary>
        /// Get/set the operating scenario
        /// </summary>
        public Scenario OperatingScenario { get; set; }
        /// <summary>
        /// Get/set flag that the beacon is attached to a vehicle
        /// </summary>
        public bool IsAttachedToVehicle { get; set; }
        /// <summary>
        /// Get/set the vehicle reference frame UID
        /// </summary>
        public ReferenceFrameUID VehicleUID { get; set; }
        /// <summary>
        /// Get/set the transceiver UID
        /// </summary>
        public DeviceUID TransceiverUID { get; set; }
        /// <summary>
        /// Get/set the list of created beacon UIDs
        /// </summary>
        public List<ReferenceFrameUID> CreatedBeaconUIDList { get; set; }
        /// <summary>
        /// Get/set the prefix for the beacon name
        /// </summary>
        public string BeaconNamePrefix { get; set; }
    }
}
