/*
 * Status values for a device capability, running from Bad through Unknown and Init to Good. Three
 * further states describe a deployment machine in or out of tension with its gate open or closed.
 * DeviceCapabilityStatus stores one of these values together with the time it was last updated.
 */
using System;

namespace Ixmebex.DeviceManager.Interface
{
    /// <summary>
    /// Bad is -1 and the other members count up from Unknown at 0 to Warning at 7, so an
    /// unset field reads as Unknown.
    /// </summary>
    public enum CapabilityStatus
    {
        /// <summary>
        /// Initial Value
        /// </summary>
        Bad = -1,

        /// <summary>
        /// Unset; this is not a valid operational status, and only set for those opertaional status'
        /// that have not yet been set by the device.
        /// </summary>
        Unknown,

        /// <summary>
        /// This operational status signifies that the end equipment can accept external power (e.g.. from the surface ship) 
        /// and is ready to accept commands.
        /// </summary>
        Init,

        /// <summary>
        /// The sub-block is ready for deployment, where the polldown if any is closed.
        /// </summary> 
        Good,

        /// <summary>
        /// The machine is in tension and remains so as the gate opens. This places the wire in tension and so the machine 
        /// supports the full weight of the OBS assets, and the gate is open. There are two cables, one reaching the bottom 
        /// of the cramp ring (for release of the OBS), and a sensor lead at instrument level still attached to the machine.
        /// </summary>
        DeploymentUpOpen,

        /// <summary>
        /// The machine is in tension but the gate is not open. The machine supports the full weight of the instrument. The 
        /// only cable is that reaching the bottom of the weight ring.
        /// </summary>
        DeploymentUpClosed,

        /// <summary>
        /// The machine is out of tension, and still supports the weight of the OBS. The cable reels out. The gate is open. 
        /// There are 2 cables, one attached to the clamp at the weight and the other attached to the instrument.
        /// </summary>
        DeploymentDownOpen,

        /// <summary>
        /// The device does not provide this capability, or it is switched off in its setup.
        /// </summary>
        NotApplicable,

        /// <summary>
        /// The capability works but the device flags its output as degraded.
        /// </summary>
        Warning,

        /// <summary>
        /// A hardware option the device reports as fitted.
        /// </summary>
        Installed,
        Uninitialised = Unknown,
        Operational = Good,
        SwitchingOn = 9,
        ShuttingDown = 10,
        Required = 11
    }
}
