/*
 * Holds the settings for one beacon setup as read-write properties, with no logic beyond the
 * starting values the constructor assigns. Callers fill it in and pass it along. They read results
 * back from it, such as CreatedBeaconUIDList. WhatToGetAfterCreation records what to return after
 * creation. The three lists start empty rather than null, so callers can add to them straight
 * away.
 */
using System;
using System.Collections.Generic;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// A class for holding information about beacon setup
    /// </summary>
    public class BeaconSetupInformation
    {
        /// <summary>
        /// Every property gets a starting value: numbers 0 or -1, strings empty, UIDs and
        /// BeaconType null, enums a fixed member, and lists new and empty. BeaconTypeId starts at
        /// -1 alongside a null BeaconType and an empty BeaconTypeName, so all three describe no
        /// type until set.
        /// </summary>
        public BeaconSetupInformation()
        {
            try
            {
                // AlreadyUsedAddresses and SelectedBeaconAddresses start as separate list
                // instances. Assigning either property stores the given reference as is, so a list
                // handed in stays shared with whoever passed it.
                AlreadyUsedAddresses = new List<BeaconAddressInfo>();
                OperatingRange = 0.0;
                BeaconType = null;
                BeaconTypeName = "";
                BeaconTypeId = -1;
                TransducerType = TransducerType.Omni;
                SelectedBeaconAddresses = new List<BeaconAddressInfo>();
                OperatingScenario = Scenario.SingleBeaconTracking;
                IsAttachedToVehicle = false;
                // VehicleUID starts null while IsAttachedToVehicle is false, and nothing in this
                // class keeps the two in step when either is set.
                VehicleUID = null;
                TransceiverUID = null;
                CreatedBeaconUIDList = new List<ReferenceFrameUID>();
                BeaconNamePrefix = "";
                // Devices is what comes back after creation unless the caller sets
                // WhatToGetAfterCreation first.
                WhatToGetAfterCreation = DM_WhatToGetAfterCreation.GetBeaconIdentity;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        
        /// <summary>
        /// Specifies what the calling program wants back after a create is performed.
        /// the calling program should decide what depending on the funtion they want
        /// to perform after the create.
        /// </summary>
        public DM_WhatToGetAfterCreation WhatToGetAfterCreation
        {
            get; set;
        }

        /// <summary>
        /// A list of beacon addresses.
        /// </summary>
        public List<BeaconAddressInfo> AlreadyUsedAddresses
        {
            get; set;
        }

        /// <summary>
        /// The beacon operating range.
        /// </summary>
        public double OperatingRange
        {
            get; set;
        }

        /// <summary>
        /// The beacon type.
        /// </summary>
        public Type BeaconType
        {
            get; set;
        }

        /// <summary>
        /// The beacon type name.
        /// </summary>
        public string BeaconTypeName
        {
            get; set;
        }

        /// <summary>
        /// The beacon type ID.
        /// </summary>
        public int BeaconTypeId
        {
            get; set;
        }

        /// <summary>
        /// The transducer type.
        /// </summary>
        public TransducerType TransducerType
        {
            get; set;
        }

        /// <summary>
        /// A list of Beacon Addresses.
        /// </summary>
        public List<BeaconAddressInfo> SelectedBeaconAddresses
        {
            get; set;
        }
        
        /// <summary>
        /// Selected operating scenario.
        /// </summary>
        public Scenario OperatingScenario
        {
            get; set;
        }

        /// <summary>
        /// Is the beacon attached to a vehicle.
        /// </summary>
        public bool IsAttachedToVehicle
        {
            get; set;
        }

        /// <summary>
        /// The vehicle UID.
        /// </summary>
        public ReferenceFrameUID VehicleUID
        {
            get; set;
        }

        /// <summary>
        /// The platform device UID.
        /// </summary>
        public DeviceUID TransceiverUID
        {
            get; set;
        }

        /// <summary>
        /// The list of created beacon UIDs.
        /// </summary>
        public List<ReferenceFrameUID> CreatedBeaconUIDList
        {
            get; set;
        }

        /// <summary>
        /// The beacon name prefix.
        /// </summary>
        public string BeaconNamePrefix
        {
            get; set;
        }
    }
}
