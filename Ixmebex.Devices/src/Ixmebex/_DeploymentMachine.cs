/*
 * Plugin entry point for the deployment machine: it offers DeploymentMachine as its only available
 * type and builds DeploymentMachineImpl instances on request, ignoring the type argument.
 */
using System;
using Ixmebex;
using Devices;

namespace Ixmebex
{
	[Serializable]
	public class _DeploymentMachine : FusionPlugin, IDisposable
	{
		public _DeploymentMachine()
		{
			Name = "Deployment";
			m_AvailablePluginType = new Type[1] { typeof(DeploymentMachine) };
		}

		#region IDisposable Members
		void IDisposable.Dispose()
		{

		}
		#endregion

		public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
		{
			return m_AvailablePluginType;
		}

		public override FusionInstance Realize()
		{
			return new DeploymentMachineImpl();
		}

		public override FusionInstance Realize(Type type)
		{
			return new DeploymentMachineImpl();
		}

		public override FusionInstance Realize(Ixmebex.UID.DeviceUID instanceUID)
		{
			try
			{
				if (instanceUID != null)
				{
					return new DeploymentMachineImpl(instanceUID);
				}
			}
			catch (Exception ex)
			{
				Helpers.WindowsEvent.Log(ex.ToString());
			}
			// Reached when the UID is null or construction threw; any exception is logged and the
			// caller gets null.
			return null;
		}
	}
}
