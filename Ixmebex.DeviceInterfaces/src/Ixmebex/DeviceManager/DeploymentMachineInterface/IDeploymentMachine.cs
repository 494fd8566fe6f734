/*
 * Contract for driving an ocean bottom deployment machine. The up, down, open-valve and
 * close-valve commands take a set flag, while stop and power on and off take none. Settings follow
 * a desired-then-apply pattern: GetDesiredProperties returns a copy awaiting Apply, and
 * GetCurrentProperties returns the current values. TransmitReceive sends raw bytes and hands the
 * reply back through an out DataBuffer. The last start times and durations of pole up, pole down,
 * gate open and gate close runs are read-only. ModbusFunctionCode lists standard Modbus function
 * codes, and ActionAllowed names the actions permitted in the machine's state.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.Time;


namespace Ixmebex.DeviceManager.DeploymentMachineInterface
{
    /// <summary>
    /// Represents the methods and properties of an Ocean Bottom Deployment device.
    /// </summary>
    public interface IDeploymentMachine
    {
        /// <summary>
        /// Sends the up.
        /// </summary>
        void SendUpCommand(bool bSet);

        /// <summary>
        /// Sends the down.
        /// </summary>
        void SendDownCommand(bool bSet);

        /// <summary>
        /// Sends the close valve.
        /// </summary>
        void SendCloseValveCommand(bool bSet);

        /// <summary>
        /// Sends the open valve.
        /// </summary>
        void SendOpenValveCommand(bool bSet);

        /// <summary>
        /// Sends the stop command.
        /// </summary>
        void StopCommand();

        /// <summary>
        /// Turn power on command
        /// </summary>
        void TurnPowerOnCommand();

        /// <summary>
        /// Turn power off command
        /// </summary>
        void TurnPowerOffCommand();

        /// <summary>
        /// Gets the action allowed.
        /// </summary>
        /// <returns></returns>
        List<ActionAllowed> GetActionAllowed();

        /// <summary>
        /// Directly sends raw data to the OARS system.
        /// </summary>
        /// <param name="byCommand">The command.</param>
        /// <param name="data">The data received back for the command supplied</param>
        void TransmitReceive(byte[] byCommand, out DataBuffer data);

        /// <summary>
        /// Applies current settings to the OARS system
        /// </summary>
        bool Apply();

        /// <summary>
        /// Gets the current properties
        /// </summary>
        /// <returns></returns>
        DeploymentMachineProperties GetCurrentProperties();

        /// <summary>
        /// Gets the a copy of the current properties awaiting the apply operation.
        /// </summary>
        DeploymentMachineProperties GetDesiredProperties();

        /// <summary>
        /// Gets the last time the system was pole down
        /// </summary>
        CommonTime LastPoleDownTime { get; }

        /// <summary>
        /// Gets the last time the system was pole up
        /// </summary>
        CommonTime LastPoleUpTime { get; }

        /// <summary>
        /// Gets the last time the system was run in gate open mode
        /// </summary>
        CommonTime LastGateOpenTime { get; }

        /// <summary>
        /// Gets the last time the system was run in gate close mode
        /// </summary>
        CommonTime LastGateCloseTime { get; }

        /// <summary>
        /// Gets the last duration the system was run in pole down mode
        /// </summary>
        TimeSpan LastPoleDownDuration { get; }

        /// <summary>
        /// Gets the last duration the system was run in pole up mode
        /// </summary>
        TimeSpan LastPoleUpDuration { get; }

        /// <summary>
        /// Gets the last duration the system was run in gate open mode
        /// </summary>
        TimeSpan LastGateOpenDuration { get; }

        /// <summary>
        /// Gets the last duration the system was run in gate close mode
        /// </summary>
        TimeSpan LastGateCloseDuration { get; }
    }

    /// <summary>
    /// Determines what type of Modbus function that should be built
    /// </summary>
    public enum ModbusFunctionCode
    {
        /// <summary>
        /// Each value is the Modbus function code itself, and each description repeats it in hex,
        /// so casting a member to byte yields its code.
        /// </summary>
        [System.ComponentModel.Description("Read Coil Status (0x01)")]
        ReadCoilStatus = 0x01,

        /// <summary>
        /// Codes 0x01 and 0x02 read single-bit items, coils and discrete inputs, while 0x03 and
        /// 0x04 read 16-bit registers.
        /// </summary>
        [System.ComponentModel.Description("Read Input Status (0x02)")]
        ReadInputStatus = 0x02,

        [System.ComponentModel.Description("Read Holding Register (0x03)")]
        ReadHoldingRegister = 0x03,

        [System.ComponentModel.Description("Read Input Register (0x04)")]
        ReadInputRegister = 0x04,

        /// <summary>
        /// Single writes use 0x05 for one coil and 0x06 for one register.
        /// </summary>
        [System.ComponentModel.Description("Write Single Coil (0x05)")]
        WriteSingleCoil = 0x05,

        [System.ComponentModel.Description("Write Single Register (0x06)")]
        WriteSingleRegister = 0x06,

        /// <summary>
        /// Codes 0x07 to 0x0E are not listed, so the multiple writes jump to 0x0F (15) and 0x10
        /// (16). A cast from one of the missing numbers gives an unnamed value.
        /// </summary>
        [System.ComponentModel.Description("Write Multiple Coil (0x0F)")]
        WriteMultipleCoil = 0x0F,

        [System.ComponentModel.Description("Write Multiple Register (0x10)")]
        WriteMultipleRegister = 0x10,
    }

    /// <summary>
    /// Determines what actions are allowed dependant on the state of the machine.
    /// </summary>
    public enum ActionAllowed
    {
        /// <summary>
        /// Actions allowed when the polldown is activated
        /// </summary>
        PollUp,

        /// <summary>
        /// Actions allowed when the polldown is activated
        /// </summary>
        Polldown,

        /// <summary>
        /// Actions allowed when the gate is open
        /// </summary>
        OpenGate,

        /// <summary>
        /// Actions allowed when the gate is closed
        /// </summary>
        CloseGate,
    }
}
