/*
 * Wraps one inner IDeploymentMachine device and passes commands, property queries and timing
 * values through to it. The inner device does not exist until SetDeviceType creates it from a
 * concrete type, shuts down any earlier one and fires the instance-ready event. Before that,
 * commands are silently dropped and queries return null, false or an empty list. The timing
 * properties and a few members that cast to concrete types have no such guard. Association with
 * another device is kept locally as a UID and also handed to the base class.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.DeviceManager.DeploymentMachineInterface;
using System.Collections.Generic;
using System.ComponentModel;
using Devices;

namespace Ixmebex
{
	/// <summary>
	/// Class implementing base device for a deployment machine.
	/// <para>Operates single latching solenoid based deployment gates.</para>
	/// </summary>
	[Serializable]
	public class DeploymentMachineImpl : Device, IDeploymentMachine
	{
		/// <summary>
		///	A reference to the deployment machine device
		/// </summary>
		private IDeploymentMachine m_deploymentMachine;

        /// <summary>
        /// Public default constructor for this device
        /// </summary>
        public DeploymentMachineImpl()
        {
            // Every forwarding member below checks this field, so until SetDeviceType assigns it
            // the wrapper behaves as an idle device.
            m_deploymentMachine = null;
        }

		/// <summary>
		/// Public constructor for this device
		/// </summary>
        public DeploymentMachineImpl(Ixmebex.UID.DeviceUID InstanceUID)
            : base(InstanceUID) { }

        /// <summary>
        /// Needs an inner device of the concrete DeploymentMachine type and has no null check, so
        /// SetDeviceType must have run first.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            if (m_deploymentMachine == null)
            {
                return default(T);
            }
            return (m_deploymentMachine as DeploymentMachine).GetDefaultProperties<T>();
        }

		/// <summary>
		/// Retrieve a set of properties describing the current properties of the device.
		/// </summary>
		/// <returns>
		/// A set of properties describing a deployment machine.
		/// </returns>
		public DeploymentMachineProperties GetCurrentProperties()
		{
			// Null rather than default properties is returned while no inner device exists, so
			// callers must test for it.
			DeploymentMachineProperties deviceProperties = null;
			if (m_deploymentMachine != null)
			{
				deviceProperties = m_deploymentMachine.GetCurrentProperties();
			}
			return deviceProperties;
		}

		/// <summary>
		/// Retrieve a set of properties describing the desired properties of the device.
		/// </summary>
		/// <returns>A set of properties describing a deployment machine.</returns>
		public DeploymentMachineProperties GetDesiredProperties()
		{
			DeploymentMachineProperties deviceProperties = null;
			if (m_deploymentMachine != null)
			{
				deviceProperties = m_deploymentMachine.GetDesiredProperties();
			}
            return deviceProperties;
		}

		/// <summary>
		/// Gets the current state of the deployment machine allowing check of gate movement.
		/// </summary>
		/// <returns>
		/// A list of current allowable actions for the operator.
		/// </returns>
		public List<ActionAllowed> GetActionAllowed()
		{
			// Starts as an empty list so that, without an inner device, callers get no allowed
			// actions instead of null; with a device, the device's own list replaces it.
			List<ActionAllowed> actionAllowed = new List<ActionAllowed>();
			if (m_deploymentMachine != null)
			{
				actionAllowed = m_deploymentMachine.GetActionAllowed();
			}
			return actionAllowed;
		}

		/// <summary>
		/// Transmit &amp; receive supplied command and return requested data for this deployment component.
		/// <para>This allows for reading of device status where required.</para>
		/// </summary>
		/// <param name="byteToSend">
		/// The command to transmit as a set of raw bytes.
		/// </param>
		/// <param name="data">
		/// The received data in the form or a DataBuffer.
		/// </param>
		public void TransmitReceive(byte[] byteToSend, out DataBuffer data)
		{
			// The out parameter is always assigned, so it stays null when there is no inner
			// device. The call itself needs the concrete DeploymentMachine type.
			data = null;
			if (m_deploymentMachine != null)
			{
				(m_deploymentMachine as DeploymentMachine).TransmitReceive(byteToSend, out data);
			}
		}

        #region Commands
		/// <summary>
		/// Command to bring the device pole up.
		/// <para>True to start pole moving up, False to stop movement.</para>
		/// </summary>
		/// <param name="bSet">
		/// True to start pole moving up, False to stop movement.
		/// </param>
		public void SendUpCommand(bool bSet)
		{
			// Each command uses the same guard: without an inner device the call is dropped and no
			// error reaches the caller.
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.SendUpCommand(bSet);
			}
		}

		/// <summary>
		/// Command to bring the device pole down.
		/// <para>True to start pole moving down, False to stop movement.</para>
		/// </summary>
		/// <param name="bSet">
		/// True to start pole moving down, False to stop movement.
		/// </param>
		public void SendDownCommand(bool bSet)
		{
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.SendDownCommand(bSet);
			}
		}

		/// <summary>
		/// Command to close the device gate.
		/// </summary>
		/// <param name="bSet">
		/// True to close the gate, closing the instrument into the can.
		/// </param>
		public void SendCloseValveCommand(bool bSet)
		{
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.SendCloseValveCommand(bSet);
			}
		}

		/// <summary>
		/// Command to open the device gate.
		/// </summary>
		/// <param name="bSet">
		/// True to open the gate, allowing the instrument to drop into the water.
		/// </param>
		public void SendOpenValveCommand(bool bSet)
		{
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.SendOpenValveCommand(bSet);
			}
		}

		/// <summary>
		/// Always available command to turn off all outputs on the device.
		/// <para>
		/// This should be treated as an emergency stop and return the device to
		/// a safe state (all outputs off).
		/// </para>
		/// </summary>
		public void StopCommand()
		{
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.StopCommand();
			}
		}

		/// <summary>
		/// Command to turn device power on.
		/// </summary>
		public void TurnPowerOnCommand()
		{
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.TurnPowerOnCommand();
			}
		}

		/// <summary>
		/// Command to turn device power off.
		/// </summary>
		public void TurnPowerOffCommand()
		{
			if (m_deploymentMachine != null)
			{
				m_deploymentMachine.TurnPowerOffCommand();
			}
		}
        #endregion

        public override Ixmebex.DeviceManager.Interface.DeviceProperties Reset()
        {
            // Always null; nothing is reset or forwarded to the inner device.
            return null;
        }

        public override bool Apply()
        {
            // False when no inner device exists, otherwise the inner device's own result.
            bool bReply = false;
            if (m_deploymentMachine != null)
            {
                bReply = m_deploymentMachine.Apply();
            }
            return bReply;
        }

        public override void Ignore()
        {
        }

        public override void Retry()
        {
        }

        public override void Fail()
        {
        }

        public override Ixmebex.UID.DeviceUID CreateUID()
        {
            // Each call makes a new instance-type UID; it does not return the UID this object was
            // built with.
            return new DeploymentMachineDeviceUID(UIDType.Instance);
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
            if (m_deploymentMachine != null)
            {
                (m_deploymentMachine as DeploymentMachine).SetProperties(deviceProperties);
            }
        }

        [Description("Current")]
        [ReadOnly(true)]
        [Category("DeploymentMachine")]
        protected override Type GetDeviceType()
        {
            // Null before SetDeviceType has created the inner device.
            Type type = null;
			if (m_deploymentMachine != null)
			{
				type = m_deploymentMachine.GetType();
			}
            return type;
        }

        public override bool AssociateDevice(Ixmebex.DeviceManager.Interface.IDevice deviceToAssociate)
        {
            // Returns true in both branches: a null device clears the stored association instead
            // of failing. The local UID is set before the base class is told.
            bool bReply = false;
            if (deviceToAssociate != null)
            {
                m_AssociatedDeviceUID = deviceToAssociate.UID;
                bReply = true;
            }
            else
            {
                m_AssociatedDeviceUID = null;
                bReply = true;
            }
            base.AssociateDevice(deviceToAssociate);
            return bReply;
        }

        public override bool SetDeviceType(Type type)
        {
            // Autodetect leaves the current inner device untouched and still reports success.
            if (type != typeof(Autodetect))
            {
                // The existing device is shut down only when the requested type differs; the cast
                // assumes every inner device derives from Device_Communicable.
                if ((m_deploymentMachine != null) && (m_deploymentMachine.GetType() != type))
                {
                    (m_deploymentMachine as Device_Communicable).ShutDown();
                }
                // A new device is created only when none exists or the requested type differs from
                // the current one.
                if ((m_deploymentMachine == null) || (m_deploymentMachine.GetType() != type))
                {
                    m_deploymentMachine = (IDeploymentMachine)CreateDevice(type);
                    if (m_deploymentMachine != null)
                    {
                        // The ready event carries this wrapper's instance UID, a copy of its
                        // properties and its observables, so listeners see the wrapper rather than
                        // the inner device.
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }
            // True regardless of whether CreateDevice produced a device.
            return true;
        }

        /// <summary>
        /// Gets the last time the pole went down.
        /// <para>Freezes when device removed.</para>
        /// <para>Reset on startup to max value.</para>
        /// </summary>
        public CommonTime LastPoleDownTime
        {
            // These timing getters read the inner device without a null check, so they require
            // SetDeviceType to have created it. Every value comes from that device unchanged.
            get { return m_deploymentMachine.LastPoleDownTime; }
        }

        /// <summary>
        /// Gets the last time the pole went up.
        /// <para>Freezes when device removed.</para>
        /// <para>Reset on startup to max value.</para>
        /// </summary>
        public CommonTime LastPoleUpTime
        {
            get { return m_deploymentMachine.LastPoleUpTime; }
        }

        /// <summary>
        /// Gets the last time the gate opened.
        /// <para>Freezes when device removed.</para>
        /// <para>Reset on startup to max value.</para>
        /// </summary>
        public CommonTime LastGateOpenTime
        {
            get { return m_deploymentMachine.LastGateOpenTime; }
        }

        /// <summary>
        /// Gets the last time the gate closed.
        /// <para>Freezes when device removed.</para>
        /// <para>Reset on startup to max value.</para>
        /// </summary>
        public CommonTime LastGateCloseTime
        {
            get { return m_deploymentMachine.LastGateCloseTime; }
        }

        /// <summary>
        /// Gets the duration of the last pole lowering instance.
        /// <para>
        /// This value is the time between the last pole down command and
        /// the last pole up command.
        /// </para>
        /// <para>Updates to zero each time the pole goes down (preempts other</para>
        /// <para>gate device checks, giving a 'zero seconds duration' state).</para>
        /// <para> Freezes when pole is up.</para>
        /// <para> Freezes when device removed.</para>
        /// <para> Reset on startup to zero.</para>
        /// </summary>
        public TimeSpan LastPoleDownDuration
        {
            get { return m_deploymentMachine.LastPoleDownDuration; }
        }

        /// <summary>
        /// Gets the duration of the last pole lifting instance.
        /// <para>
        /// This value is the time between the last pole up command and before
        /// the last pole down command.
        /// </para>
        /// <para>Updates to zero each time the pole goes up (preempts other</para>
        /// <para>gate device checks, giving a 'zero seconds duration' state).</para>
        /// <para> Freezes when pole is down.</para>
        /// <para> Freezes when device removed.</para>
        /// <para> Reset on startup to zero.</para>
        /// </summary>
        public TimeSpan LastPoleUpDuration
        {
            get { return m_deploymentMachine.LastPoleUpDuration; }
        }

        /// <summary>
        /// Gets the duration of the last gate opening instance.
        /// <para>
        /// This value is the time between the last gate open command
        /// and before the last gate close command.
        /// </para>
        /// <para>Updates to zero each time the gate opens (preempts other gate</para>
        /// <para>device checks, giving a 'zero seconds duration' state).</para>
        /// <para>Freezes when gate is closed.</para>
        /// <para>Freezes when device removed.</para>
        /// <para>Reset on startup to zero.</para>
        /// </summary>
        public TimeSpan LastGateOpenDuration
        {
            get { return m_deploymentMachine.LastGateOpenDuration; }
        }

        /// <summary>
        /// Gets the durations of the last gate closing instance.
        /// <para>
        /// This value is the time between the last gate close command and before
        /// the last gate open command.
        /// </para>
        /// <para>Updates to zero each time the gate closes (preempts other gate
        /// device checks, giving a 'zero seconds duration' state).</para>
        /// <para>Freezes when gate is opened.</para>
        /// <para>Freezes when device removed.</para>
        /// <para>Reset on startup to zero.</para>
        /// </summary>
        public TimeSpan LastGateCloseDuration
        {
            get { return m_deploymentMachine.LastGateCloseDuration; }
        }
	}
}
