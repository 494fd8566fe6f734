/*
 * Flag values naming how a device command is issued. Each member has its own bit, so modes can be
 * combined, and Undefined (0) means no mode is set.
 */
using System;

[Flags]
public enum CommandMode
{
    /// <summary>
    /// Result flag as undefined, used to initialise variables of this type
    /// </summary>
    Undefined = 0x00,

    /// <summary>
    /// Use the get command.
    /// </summary>
    Get = 0x01,

    /// <summary>
    /// Get the beacon identity
    /// </summary>
    GetBeaconIdentity = 0x02,

    /// <summary>
    /// Use the set command
    /// </summary>
    Set = 0x04,
    
    /// <summary>
    /// Use the remote get command.
    /// </summary>
    RemoteGet = 0x08,

    /// <summary>
    /// Use the remote set command.
    /// </summary>
    RemoteSet = 0x10,
}
