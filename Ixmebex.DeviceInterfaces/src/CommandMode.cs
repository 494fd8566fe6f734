/*
 * Flag values naming how a device command is issued. Each member has its own bit, so modes can be
 * combined, and Undefined (0) means no mode is set. The members need more bits than an int has,
 * so the enum is held in a long.
 */
using System;

[Flags]
public enum CommandMode : long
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

    /// <summary>
    /// The unit commits its own settings (RT_6 update).
    /// </summary>
    SelfCommit = 0x20,

    /// <summary>
    /// A built-in test is started with the update (RT_6).
    /// </summary>
    InitiatedBit = 0x40,

    /// <summary>
    /// The settings are committed to EEPROM (RT_6).
    /// </summary>
    CommitToEeprom = 0x80,

    /// <summary>
    /// A commit is forced even with nothing changed (RT_6).
    /// </summary>
    ForceACommit = 0x100,

    /// <summary>
    /// The settings are sent directly to the unit (Compatt6).
    /// </summary>
    Direct = 0x200,

    /// <summary>
    /// The desired settings are applied (Compatt6).
    /// </summary>
    Apply = 0x400,

    /// <summary>
    /// A remote request to set the backed-up parameters (Compatt6).
    /// </summary>
    Backups = 0x800,

    /// <summary>
    /// A remote request to read the status (Compatt6).
    /// </summary>
    Commands = 0x1000,

    /// <summary>
    /// Fixed-status apply (RT_6_6000).
    /// </summary>
    eFixedStatus = 0x2000,

    /// <summary>
    /// Version information only (RT_6_6000).
    /// </summary>
    eVersionInfo = 0x4000,

    /// <summary>
    /// Get with diagnostics (RT_6_6000).
    /// </summary>
    eGetAndDiagnostics = 0x8000,

    /// <summary>
    /// Basic identification sequence (RT_6_6000).
    /// </summary>
    eBasic = 0x10000,

    /// <summary>
    /// Full set with identification sequence (RT_6_6000).
    /// </summary>
    eAllSet = 0x20000,

    /// <summary>
    /// The desired settings are applied (6G OEM modem).
    /// </summary>
    eApply = 0x40000,

    /// <summary>
    /// A remote send request (6G OEM modem).
    /// </summary>
    eSend = 0x80000,

    /// <summary>
    /// A remote factory request (6G OEM modem).
    /// </summary>
    eFactory = 0x100000,

    /// <summary>
    /// Factory mode: CS is left out of the batch (6G OEM modem).
    /// </summary>
    eFactoryMode = 0x200000,

    /// <summary>
    /// Reset to factory defaults (SST6).
    /// </summary>
    ResetToFactoryDefaults = 0x400000,

    /// <summary>
    /// A remote RF update request (SST6).
    /// </summary>
    RFUpdate = 0x800000,

    /// <summary>
    /// A remote manual update request (SST6).
    /// </summary>
    RemoteManualUpdate = 0x1000000,

    /// <summary>
    /// Update through the motion-sensor link (SST6).
    /// </summary>
    MTUpdate = 0x2000000,

    /// <summary>
    /// The beacon is configured as an external anchor.
    /// </summary>
    COMPATT_IV_EXTERNAL = 0x4000000,

    /// <summary>
    /// The reply comes from a group response.
    /// </summary>
    COMPATT_GROUP_RESPONSE = 0x8000000,

    /// <summary>
    /// The responder is activated with the settings.
    /// </summary>
    Activate = 0x10000000,

    /// <summary>
    /// Clear the configuration, then get it (device manager default after beacon creation).
    /// </summary>
    DeviceManagerClearConfigurationandGetConfiguration = 0x20000000,

    /// <summary>
    /// The beacon is put in command mode once after it is created, so the settings are sent to it.
    /// </summary>
    CommandModeOnce = 0x40000000,

    /// <summary>
    /// The beacon's properties are got once after it is created.
    /// </summary>
    GetPropertiesOnce = 0x80000000,

    /// <summary>
    /// The beacon is not commanded after creation; it listens for replies only.
    /// </summary>
    AutoListen = 0x100000000,
    Configure_Enable = 0x200000000,
    Configure_Enable_CallInDialOutChannel = 0x400000000,
    Store_and_Execute_v2_Plus_SMS = 0x800000000,
    SingleChannel = 0x1000000000,
}
