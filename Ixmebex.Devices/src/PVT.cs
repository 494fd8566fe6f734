/*
 * Two beacon types built on Compatt6 fix their defaults in the constructor, and one of them also
 * rewrites its desired settings before each apply. PVT sets its defaults, clones them into
 * DesiredSettings and then forces its interrogate mode and PVT flag before passing to the base
 * apply. WMT flags both setting sets and sets depth offset, power and gain.
 */
using Ixmebex.Acoustics;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
	[Serializable]
	[Description("PVT")]
	public class PVT : Compatt6
	{
		public PVT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			CurrentSettings.IsPVT = true;
			CurrentSettings.HeadSize = 0.0555;
			CurrentSettings.NumberofElements = 5;
			// Marks every property as modified, so the new defaults all count as changed.
			CurrentSettings.SetModifiedProperties(new DevicePropertyModified[1] { DevicePropertyModified.All });
			CurrentSettings.Sensors.Clear();
			RemoveDeviceObservables(typeof(IDepthObs));
			RemoveDeviceObservables(typeof(IPitchRollObs));
			// The clone is taken after the defaults are set, so desired starts equal to current.
			DesiredSettings = CurrentSettings.Clone() as LPTBeaconProperties;
			PublishOperationalStatus(OperationalStatus.NonOperational);
		}

		internal override bool AsyncApply(bool bForceValues)
		{

			// Only a wideband navigation channel gives NavigationOnly; any other channel type
			// disables interrogation.
			if(DesiredSettings.InterrogateChannel.ChannelType == typeof(WidebandNavigationChannel))
			{
				DesiredSettings.InterrogateMode = InterrogateMode.NAV;
			}
			else
			{
				DesiredSettings.InterrogateMode = InterrogateMode.STANDARD;
			}

			//Force IsPVT
			DesiredSettings.IsPVT = true;

			// Covert mode is copied to current settings only when it is flagged as modified.
			if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.CovertMode))
            {
				CurrentSettings.CovertMode = DesiredSettings.CovertMode;
            }

			// Always passes true, whatever bForceValues holds.
			return base.AsyncApply(true);
		}
    }

	[Serializable]
	public class WMT : Compatt6
    {
		public WMT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			// Both current and desired settings are flagged, so they agree from the start.
			LPTBeaconProperties lptbc = this.CurrentSettings as LPTBeaconProperties;
			LPTBeaconProperties lptbd = this.DesiredSettings as LPTBeaconProperties;

			lptbc.IsWMT = true;
			lptbd.IsWMT = true;

			CurrentSettings.BeaconStyle = BeaconStyle.Unknown;

			CurrentSettings.DepthSensorOffset = 0d;

			CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Omni, null);

			RemoveDeviceObservables(typeof(IPitchRollObs));
		}
	}
