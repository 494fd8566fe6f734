/*
 * Drives a handheld wand. Initialise sends an FS query at each speed in the list; when the wand
 * answers, PORT sets 115200, and connection-state events fire along the way. Import runs GWD
 * commands on a background thread. ImportFromFile parses an XML file on another thread. Both
 * deliver beacons through the data-imported delegate. Wand import waits for IsInitialised. Save
 * and Export do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces.IWand;
using Ixmebex.DeviceInterfaces.IWand.Events;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;

[Serializable]
public class iWAND : Transceiver_HPT, IType4Device, IManualCommand, IiWand
{
	private bool m_bImportRuning;
	/// <summary>
	/// Tried in this order in every probe round, so 115200 is tested first.
	/// </summary>
	private readonly List<int> m_BaudRatesList = new List<int>() { 115200, 9600 };
	private SuperDelegate m_iWandConnectionStateDelegate = new SuperDelegate("m_iWandConnectionStateDelegate");
	private SuperDelegate m_iWandDataImportedDelegate = new SuperDelegate("m_iWandDataImportedDelegate");

	public iWAND(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
		: base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
	{
		SetRequiredUpdateRateHz(1d);
		m_bDisableFFTpinging = true;
		((DeviceProperties)GetCurrentSettings()).Generation = DeviceGeneration.iWand;
		((DeviceProperties)GetDesiredSettings()).Generation = DeviceGeneration.iWand;
		// The wand uses a one-second telemetry wait in both current and desired settings.
		GetCurrentSettings().TelemetryWait = Telemetry_Wait.OneSecond;
		GetDesiredSettings().TelemetryWait = Telemetry_Wait.OneSecond;
	}

	public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
	{
		return true;
	}

	protected override bool RunHealthCheckCommands()
	{
		if (this.IsInitialised)
		{
			// A single FS answer counts as healthy. Otherwise, or if the device was never
			// initialised, Initialise(false) probes again and may block.
			if (ExecuteCommands(new List<Command>() { new TypeIVCommandSet.FS_Command(this, (IBeacon)null, true, 1, -1) }, false))
			{
				return true;
			}
		}
		return Initialise(false);
	}

	public override bool Initialise(bool bForce)
	{
		if (this.IsInitialised)
		{
			// Rechecks a device already marked initialised; a failure drops into the probe loop
			// below.
			this.IsInitialised = ExecuteCommands(new List<Command>() { new TypeIVCommandSet.FS_Command(this, (IBeacon)null, true, 1, 200) }, false);
		}

		// Repeats until the wand answers or m_bDeviceRunning turns false. Each failed round fires
		// NotDetected and then waits one second.
		while (!this.IsInitialised)
		{
			SetDeviceCapabilityAndStatus(DeviceCapability.Communication, CapabilityStatus.Unknown);
			if (!m_bDeviceRunning)
			{
				// After this break the method still fires Connected and marks communication OK,
				// then returns the current IsInitialised.
				break;
			}

			foreach (int nBaudRate in m_BaudRatesList)
			{
				if (m_ICommunicationDevice != null)
				{
					// The local port is set before each probe, so FS goes out at that speed.
					m_ICommunicationDevice.BaudRate = nBaudRate;
					if (ExecuteCommands(new List<Command>() { new TypeIVCommandSet.FS_Command(this, (IBeacon)null, true, 1, 200) }, false))
					{
						if (m_iWandConnectionStateDelegate != null)
						{
							m_iWandConnectionStateDelegate.Fire(null, new iWandConnectedEventArgs(WandState.Detected));
						}
						// After FS answers, PORT asks for 115200 and is given the comms device.
						// Success ends the speed loop.
						this.IsInitialised = ExecuteCommands(new List<Command>() { new TypeIVCommandSet.PORT_Command(this, (IBeacon)null, true, 115200, false, m_ICommunicationDevice, false, 1, 200) }, false);
						if (this.IsInitialised)
						{
							// Only exits the foreach; the while loop then ends because
							// IsInitialised is true.
							break;
						}
					}
				}
			}

			if (m_iWandConnectionStateDelegate != null && m_ICommunicationDevice != null && !this.IsInitialised)
			{
				m_iWandConnectionStateDelegate.Fire(null, new iWandConnectedEventArgs(WandState.NotDetected));
				Thread.Sleep(1000);
			}
		}

		if (m_iWandConnectionStateDelegate != null)
		{
			m_iWandConnectionStateDelegate.Fire(null, new iWandConnectedEventArgs(WandState.Connected));
		}
		SetDeviceCapabilityAndStatus(DeviceCapability.Communication, CapabilityStatus.Good);
		return this.IsInitialised;
	}

	private void ImportFromFileThreadProc(object o)
	{
		// A null, non-string or empty argument fires nothing.
		string sFileName = o as string;
		if (!string.IsNullOrEmpty(sFileName))
		{
			IWandFileImporter importer = new IWandFileImporter(sFileName);
			List<LPTBeaconProperties> beacons = importer.Import();
			if (m_iWandDataImportedDelegate != null)
			{
				m_iWandDataImportedDelegate.Fire(null, new IWandDataImportEventArgs(beacons));
			}
		}
	}

	private void ImportFromWandThreadProc()
	{
		// A GWD with no UID lists the collection modes. Then, for each UID, two GWD commands fetch
		// that unit's data from the beacon and from the wand.
		TypeIVCommandSet.GWD_Command listCommand = new TypeIVCommandSet.GWD_Command(this);
		ExecuteCommands(new List<Command>() { listCommand }, false);
		List<TypeIVCommandSet.CollectionMode> collectionModes = listCommand.GetCollectionModeList();
		for (int i = 0; i < collectionModes.Count; i++)
		{
			TypeIVCommandSet.GWD_Command beaconCommand = new TypeIVCommandSet.GWD_Command(this, collectionModes[i].Uid, TypeIVCommandSet.eWandGetMode.DataFromBeacon);
			TypeIVCommandSet.GWD_Command wandCommand = new TypeIVCommandSet.GWD_Command(this, collectionModes[i].Uid, TypeIVCommandSet.eWandGetMode.DataFromiWAND);
			List<Command> commands = new List<Command>() { beaconCommand, wandCommand };
			ExecuteCommands(commands, false);
		}
		if (m_iWandDataImportedDelegate != null)
		{
			// ImportedBeacons is static on GWD_Command; the file importer also reads it.
			if (TypeIVCommandSet.GWD_Command.ImportedBeacons().Count == 0)
			{
				Console.WriteLine("BOO!");
			}
			m_iWandDataImportedDelegate.Fire(null, new IWandDataImportEventArgs(TypeIVCommandSet.GWD_Command.ImportedBeacons()));
		}
		// Cleared only when the worker ends, so Import calls made in the meantime are ignored.
		m_bImportRuning = false;
	}

	public override void Import()
	{
		// Only wand imports are guarded this way; file imports can overlap.
		if (!m_bImportRuning)
		{
			m_bImportRuning = true;
			// Blocks the caller, not the worker, polling every 100 ms with no time limit until
			// initialisation succeeds.
			while (!this.IsInitialised)
			{
				Thread.Sleep(100);
			}
			SimpleThread.Start(new ThreadStart(ImportFromWandThreadProc), true, "Import from iWAND thread");
		}
	}

	public override void ImportFromFile(string sFileName)
	{
		SimpleThread.Start(new ParameterizedThreadStart(ImportFromFileThreadProc), sFileName, true, "Import from file thread");
	}

	public override void Export()
	{
	}

	public override void SubScribeTo_ConnectionState(BaseSuperDelegate CommsStateHandler, long nMaxNotifyRate)
	{
		// nMaxNotifyRate is not used; 0 is passed instead.
		m_iWandConnectionStateDelegate.SubscribeTo(CommsStateHandler, 0L);
	}

	public override void UnSubscribeTo_ConnectionState(BaseSuperDelegate CommsStateHandler)
	{
		m_iWandConnectionStateDelegate.UnSubscribeTo(CommsStateHandler);
	}

	public override void SubscribeTo_DataImport(BaseSuperDelegate DataImporthandler, long nMaxNotifyRate)
	{
		// As with connection state, the requested notify rate is replaced by 0.
		m_iWandDataImportedDelegate.SubscribeTo(DataImporthandler, 0L);
	}

	public override void UnSubscribeTo_DataImport(BaseSuperDelegate DataImporthandler)
	{
		m_iWandDataImportedDelegate.UnSubscribeTo(DataImporthandler);
	}
}
