/*
 * Builds a shared beacon address table from the frequency chart, then lets each beacon claim an
 * address and a turn-around time from shared pools, load and save its settings as XML attributes,
 * and push telemetry range, power, gain and wait onto its transceiver before each command batch.
 * ExecuteCommands serialises batches under a write lock and a blocking-transaction event, and
 * ExecuteCommand holds the transceiver's exclusive mode for each command. Execute sends trigger
 * pulses timed by delays set earlier through SetResponderDelay. DecodeDataReply stores
 * pulse-position delays and turns one into a depth or two into riser roll and pitch. Unsolicited
 * telemetry is queued to a worker and parsed by saved commands.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.Remoting.Messaging;

using Ixmebex.Communication;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Environmental;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.ApplicationSettings;
using Devices;

namespace Ixmebex.DeviceManager.BeaconInterface
{
	/// <summary>
	/// Abstract beacon class
	/// </summary>
	[Serializable]
	public abstract class Beacon_Base : Device_Communicable, IBeacon, IDevice2, IManualCommand
	{
		#region private member variables
		/// <summary>
		/// Last address on which we were set
		/// </summary>
		protected int m_nLastCurrentAddress = Int32.MinValue;
		/// <summary>
		/// Trigger Time Keeping
		/// </summary>
		private Dictionary<int, PCInstrumentTime> m_TriggerTimes = new Dictionary<int, PCInstrumentTime>();
		/// <summary>
		/// Trigger Handling Delay - latency between triggering and actual measurement transmission
		/// </summary>
		private Dictionary<int, TimeSpan> m_TriggerDelay = new Dictionary<int, TimeSpan>();
		/// <summary>
		/// Mark the last time a battery measurement was taken
		/// </summary>
		protected CommonTime m_LastBatteryCheckTime = CommonTime.MinValue;
		/// <summary>
		/// Ports used to issue trigger messages
		/// </summary>
		protected List<ICommunicationDevice> m_TriggerPorts = new List<ICommunicationDevice>();
		/// <summary>
		/// Target address for comand delivery
		/// </summary>
		private Beacon_Address m_BeaconAddress = new Beacon_Address(101);
		/// <summary>
		/// Handle the response delay if there is one
		/// </summary>
		private TimeSpan m_ResponderDelay = TimeSpan.Zero;
		/// <summary>
		/// This contains the state of the beacon, at the protocol level
		/// </summary>
		private BeaconState m_BeaconState;
		/// <summary>
		/// Aquire and hold this lock during a blocking call to enure no other interogation comes in mid-transaction
		/// </summary>
		protected LevelledReaderWriterLockSlim m_BeaconTransactionLock = new LevelledReaderWriterLockSlim(8, "m_BeaconTransactionLock");
		/// <summary>
		/// Last time we received a valid PPM reply
		/// </summary>
		private InstrumentTime m_LastAcceptedPPMTime = InstrumentTime.MinValue;
		/// <summary>
		/// Store last PPM times
		/// </summary>
		private List<TimeSpan> m_LastPPMTimes = new List<TimeSpan>();
		/// <summary>
		/// Lock for last PPM times
		/// </summary>
		private LevelledReaderWriterLockSlim m_LastPPMTimesLock = new LevelledReaderWriterLockSlim(3, "m_LastPPMTimesLock");
		/// <summary>
		/// Telemetry Transceiver used by this beacon
		/// </summary>
		protected ITransceiver m_iTelemetryTransceiver;
		/// <summary>
		/// Saved telemetry commands to be executed against this beacon
		/// </summary>
		protected List<Command> m_TelemetryCommands = new List<Command>();
		/// <summary>
		/// Wideband interrogation is supported
		/// </summary>
		private bool m_bHasWidebandWakeUp;
		#endregion

		#region static members
		/// <summary>
		/// Application properties
		/// </summary>
		static ApplicationSerializer m_AppSerializer = ApplicationSerializer.Open(false);
		/// <summary>
		/// The system offset. For SIMS offset is 0.
		/// </summary>
		private static readonly int s__NConnectionValue = 0;
		/// <summary>
		/// Application properties
		/// </summary>
		private static readonly ApplicationSerializer s__ApplicationSettings;
		/// <summary>
		/// Dictionary of trigger points by comms device name
		/// </summary>
		static Dictionary<String, PCInstrumentTime> m_LastTrigger = new Dictionary<string, PCInstrumentTime>();
		/// <summary>
		/// All possible addresses based off the product
		/// </summary>
		static protected List<Beacon_Address> m_Addresses = null;
		/// <summary>
		/// List of Turn Arounds which are in use
		/// </summary>
		static protected List<Double> m_TATs = null;
		/// <summary>
		/// Lock to make sure we are not trying to move the beacon from one state to another when 
		/// a call to executeCommands may be occuring.
		/// </summary>
		static protected LevelledReaderWriterLockSlim m_BeaconBaseStateLock = new LevelledReaderWriterLockSlim(10, "m_BeaconBaseStateLock");
		#endregion

		#region protected members


		/// <summary>
		/// Flag set true after InitialiseDevice is called, so if SKipTelemetry is set to false we match the flag, which is managed by a checkbox on the GUI
		/// </summary>
		protected bool m_bIsFullyCreated = false;
		/// <summary>
		/// Flag denoting whether telemetry should be used
		/// </summary>
		private bool m_bSkipTelemetry = false;
		/// <summary>
		/// Reports what type of beacon we are managing
		/// </summary>
		protected TelemetryCapabilities m_telemetryCapabilities = TelemetryCapabilities.None;

		#endregion

		#region private members

		/// <summary>
		/// Array of unsolicited messages.
		/// </summary>
		private ThreadQueue<String> m_UnsolicitedTelemetryQueue;

		#endregion

		#region abstract members

		/// <summary>
		/// Enable the beacon
		/// </summary>
		public abstract void Enable(bool provideClientFeedback = true);

		/// <summary>
		/// Disable the beacon
		/// </summary>
		public abstract void Disable(bool provideClientFeedback = true);

		/// <summary>
		/// Telemetry schemes the beacon can receive on
		/// </summary>
		public abstract Receive_Telemetry[] GetReceiveTelemetrySchemes();

		/// <summary>
		/// Telemetry schemes the beacon can transmit on
		/// </summary>
		public abstract Transmit_Telemetry[] GetTransmitTelemetrySchemes();

		/// <summary>
		/// Interrogate channels available in a band
		/// </summary>
		public abstract IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band);

		/// <summary>
		/// Reply channels available for an interrogate channel
		/// </summary>
		public abstract IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel);

		/// <summary>
		/// Turn around times available for a channel pair
		/// </summary>
		public abstract double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes);

		/// <summary>
		/// Reset the beacon properties to their defaults
		/// </summary>
		public abstract BeaconProperties ResetDefaults();

		/// <summary>
		/// Override the battery tilt flag
		/// </summary>
		public abstract bool BatteryTiltOverride(bool provideClientFeedback = true);

		/// <summary>
		/// Request the battery status
		/// </summary>
		public abstract bool GetBatteryStatus(bool provideClientFeedback = true);

		/// <summary>
		/// Handle a command issued from outside the beacon
		/// </summary>
		internal abstract void ExternalCommandUpdate(object o, IList<EventArgs> eaList);

		#endregion

		#region static constructor

		/// <summary>
		/// Runs once, before the type is first used. Static field initialisers such as
		/// m_AppSerializer run before this body in textual order, which is why the SystemIndex read
		/// below can already use it.
		/// </summary>
		static Beacon_Base()
		{
			//
			// Load app settings
			//
			s__ApplicationSettings = ApplicationSerializer.Open(false);

			// Single-user products always use connection value 0. Multi-user products take it from
			// the DeviceManager SystemIndex setting, which defaults to 1 when absent.
			// Convert.ToInt32 throws on a non-numeric setting, and that fails type initialisation
			// for every beacon.
			if (ProductSettings.SupportsMultiUser() == false)
			{
				s__NConnectionValue = 0; // cannot be multiple connections, just set up like index 0;
			}
			else
			{
				s__NConnectionValue = Convert.ToInt32(m_AppSerializer.GetSettingsData("DeviceManager", "SystemIndex", "1"));
			}

			// One address list is shared by every beacon instance. It is filled only here, and
			// nothing else in this class adds to it.
			Beacon_Base.m_Addresses = new List<Beacon_Address>();

            // Fixed-type interrogate channels are gathered first: every listed channel class on
            // the MF band, plus OBC channels on the HF band. The order of this list becomes the
            // order of m_Addresses.
            List<IChannel> ListOfInterrogateChannels = new List<IChannel>();
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(Channel_Ixmebex) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(DPTQuickSetChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(WSMQuickSetChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(WSM6QuickSetChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(Type4QuickSet) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(NanoResponderType4QuickSet) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(HPR300InterrogateChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(HPR400InterrogateChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(SSTInterrogateChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(AODCChannel) }, Frequency_Band.MF));
            ListOfInterrogateChannels.AddRange(FrequencyChart.GetChannelsOfType(new Type[] { typeof(OBCInterrogateChannel) }, Frequency_Band.HF));

			// Wideband individual reply channel IDs are i + j. Here i steps through 100, 200, …
			// 6300, because 6400 passes 6314, and j runs from 1 to 14. A block whose hundreds
			// value is a multiple of 16 is skipped: 1605 gives 16 % 16 = 0 and is dropped, while
			// 1705 gives 17 and is kept.
			for(int i = 100; i <= 6314; i += 100)
			{
				for (int j = 1; j <= 14; j++)
				{
					if (((i + j) / 100) % 16 != 0) //reserved channel for HPTx200 beacon
					{
						// For each ID only the first chart match is taken, on MF and then on LMF,
						// so one ID can add up to two addresses. An ID with no chart entry adds
						// nothing.
						List<IChannel> WidebandIndividualReplyChannelsMF = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), i + j, Frequency_Band.MF);
						if (WidebandIndividualReplyChannelsMF.Count > 0)
						{
							ListOfInterrogateChannels.Add(WidebandIndividualReplyChannelsMF[0]);
						}
						List<IChannel> WidebandIndividualReplyChannelsLMF = FrequencyChart.GetChannelsOfTypeAndChannel(typeof(WidebandIndividualReplyChannel), i + j, Frequency_Band.LMF);
						if (WidebandIndividualReplyChannelsLMF.Count > 0)
						{
							ListOfInterrogateChannels.Add(WidebandIndividualReplyChannelsLMF[0]);
						}
					}
				}
			}

			// Every gathered channel becomes one Beacon_Address. Quick-set and AODC channels also
			// get their ToString() as a label, and Load later matches that label against the saved
			// AddressName. Other channels keep whatever label Beacon_Address gives them.
			foreach (IChannel InterrogateChannel in ListOfInterrogateChannels)
			{
				Beacon_Address ThisAddress = null;

				if (InterrogateChannel is IQuickSetChannel)
				{
					ThisAddress = new Beacon_Address(InterrogateChannel);
					ThisAddress.Label = InterrogateChannel.ToString();
				}
				else if (InterrogateChannel is IAODCChannel)
				{
					ThisAddress = new Beacon_Address(InterrogateChannel);
					ThisAddress.Label = InterrogateChannel.ToString();
				}
				else
				{
					ThisAddress = new Beacon_Address(InterrogateChannel);
				}

				m_Addresses.Add(ThisAddress);
			}
		}

		#endregion

		/// <summary>
		/// Generic beacon constructor
		/// </summary>
		/// <param name="device">the device</param>
		/// <param name="DeviceInstanceUID">ITS UID</param>
		/// <param name="CommunicationsInterface">ITs comms interface</param>
		/// <param name="PropertyUpdatedDelegate">Property SuperDelegate</param>
		/// <param name="commandSequenceStateChangedDelegate">commmand sequence SuperDelegate</param>
		/// <param name="operationalStatusChangedDelegate">operational status SuperDelegate</param>
		/// <param name="itp">Time provider</param>
		public Beacon_Base(Device device, 
							DeviceUID DeviceInstanceUID, 
							ICommunicationDevice CommunicationsInterface, 
							SuperDelegate PropertyUpdatedDelegate,
							SuperDelegate commandSequenceStateChangedDelegate,
							SuperDelegate operationalStatusChangedDelegate,
							ITimeProvider itp) 
			: base(device, 
					DeviceInstanceUID, 
					CommunicationsInterface, 
					PropertyUpdatedDelegate, 
					commandSequenceStateChangedDelegate, 
					operationalStatusChangedDelegate, 
					itp)
		{
			// The in-use turn-around list is static and created by the first instance, so all
			// beacons share one pool of acquired TATs.
			if (m_TATs == null)
			{
				m_TATs = new List<Double>();
			}

			//
			// Beacons are declared when we create them so we have the capability
			//
			SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Good);

			//
			// Create a queue to hold unsolicited responses. 
			//
			m_UnsolicitedTelemetryQueue = new ThreadQueue<String>(UnsolicitedTelemetryHandler, 100);
		}

		/// <summary>
		/// Allocate an address and a free turn around time, then initialise the device
		/// </summary>
		public override void Initialise()
		{
			// An address is drawn from the lookup table by addressing type and then marked
			// acquired, so the next beacon initialised is not offered the same one.
			CurrentSettings.Address = GetNextAvailableAddress(true);
			DeviceInterfaces.AddressLookupTable.AcquireAddress(CurrentSettings.Address);

			// AvTrak2, AODC, SST, OBC and LRT beacons keep their turn-around time. Every other
			// type asks its subclass for the TATs allowed on the current interrogate and reply
			// channel pair. It takes the first one at least 30 ms from every TAT already in use
			// and records it in the shared pool.
			if (!(this is AvTrak2) && !(this is AODC) && !(this is SST) && !(this is OBC) && !(this is LRT))
			{
				List<Double> PossibleTurnAroundTimes = new List<Double>();
				GetTurnAroundTime(CurrentSettings.InterrogateChannel, CurrentSettings.ReplyChannel, ref PossibleTurnAroundTimes);
				CurrentSettings.TurnAroundTime = GetNextAvailableTAT(PossibleTurnAroundTimes);
				AcquireTAT(CurrentSettings.TurnAroundTime);
			}

			// Base initialisation runs only after the address and TAT are assigned, so it sees the
			// allocated values.
			base.Initialise();
		}

		/// <summary>
		/// A beacon tracked by SMS is never held in a blocking transaction
		/// </summary>
		/// <returns></returns>
		public override bool InBlockingTransaction()
		{
			// SMS tracking makes this report false whatever the event state. It counts whether set
			// on the beacon or implied by the telemetry transceiver's global payload.
			if (GetCurrentSettings().SmsTrackingEnabled || IsTs9SmsTrackingEnabled())
			{
				return false;
			}

			// WaitOne(0) tests the event without waiting. ExecuteCommands resets it while a batch
			// runs, and it is set again afterwards and in ApplyCleanUpActions, so an unsignalled
			// event means a transaction is in progress.
			return !m_notInBlockingTransaction.WaitOne(0);
		}

		/// <summary>
		/// True when the telemetry transceiver carries a global SMS payload and the product supports telemetry tracking
		/// </summary>
		/// <returns></returns>
		private bool IsTs9SmsTrackingEnabled()
		{
			// Both parts must hold: the product supports telemetry tracking, and the transceiver's
			// current settings carry a non-empty SmsGlobalPayload. A missing transceiver or
			// settings object yields null through the ?. chain and so false.
			bool bSupportsTelemetryTracking = ProductSettings.SupportsTelemetryTracking;
			return !String.IsNullOrEmpty(m_iTelemetryTransceiver?.GetCurrentSettings()?.SmsGlobalPayload) && bSupportsTelemetryTracking;
		}

		/// <summary>
		/// Update the comms parameters needed before talking to the beacon
		/// </summary>
		internal override void UpdateRequiredCommsParameters()
		{
			// Before communicating, the beacon's telemetry settings are pushed to its transceiver.
			// The same push happens again inside every ExecuteCommands batch.
			UpdateTelemetryDevice();
		}

		/// <summary>
		/// Push the beacon's telemetry settings down to the telemetry transceiver
		/// </summary>
		internal virtual void UpdateTelemetryDevice()
		{
			// With no telemetry transceiver attached, nothing is pushed and the call returns
			// quietly.
			if (m_iTelemetryTransceiver != null)
			{
				double dfOperatingRange = 2000.0;
				// The job's default operating depth replaces the transceiver's desired operating
				// range only when the setting parses. On failure the range the transceiver already
				// had is kept.
				if (Double.TryParse(s__ApplicationSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"), out dfOperatingRange))
				{
					m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange = dfOperatingRange;
				}

				// Power and gain come from the beacon's desired settings, not its current ones, so
				// values waiting to be applied reach the transceiver.
				m_iTelemetryTransceiver.SetTelemetryPowerLevel(DesiredSettings.TelemetryPower);
				m_iTelemetryTransceiver.SetTelemetryGainLevel(DesiredSettings.TelemetryGain);

				//
				// Telemetry wait follows the operating range, with extra time when pulse position is in use
				//
				int nTelemetryWaitSeconds = (int)Math.Ceiling(Command.CalculateTimeoutMillisecsFromOperatingRange(m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange) / 1000.0);
				// The wait enum is cast straight from a whole number of seconds. Example: an
				// operating range giving 12500 ms makes Math.Ceiling(12.5) = 13 seconds, and
				// pulse-position transmit telemetry raises it to 23.
				Telemetry_Wait eTelemetryWait = (Telemetry_Wait)nTelemetryWaitSeconds;
				// The pulse-position flag is cleared first, so an earlier push cannot carry over.
				// It is set only for pulse-position transmit telemetry and cleared again after
				// ApplyProperties, so it is true only while the properties are applied.
				TelemetryTransceiver.GetCurrentSettings().ExtraTimeRequiredForPulsePosition = false;
				if (GetCurrentSettings().TransmitTelemetrySpeed == Transmit_Telemetry.PulsePosition)
				{
					TelemetryTransceiver.GetCurrentSettings().ExtraTimeRequiredForPulsePosition = true;
					eTelemetryWait = (Telemetry_Wait)(nTelemetryWaitSeconds + 10);
				}
				m_iTelemetryTransceiver.SetTelemetryWait(eTelemetryWait);

				// Applied after range, power, gain and wait have all been set, while the
				// pulse-position flag still reflects this beacon.
				m_iTelemetryTransceiver.ApplyProperties();
				TelemetryTransceiver.GetCurrentSettings().ExtraTimeRequiredForPulsePosition = false;
			}
		}

		/// <summary>
		/// Copy the last accepted pulse position times
		/// </summary>
		/// <param name="timeSpans">filled with the last times</param>
		/// <returns>true if any times were available</returns>
		public bool PredictPPMData(List<TimeSpan> timeSpans)
		{
			// The output list is cleared first, so on return it holds only the stored times, and
			// the result is false when none are stored. The copy is taken under the read lock so a
			// concurrent DecodeDataReply cannot change the list mid-copy.
			bool bHasData = false;
			timeSpans.Clear();
			using (m_LastPPMTimesLock.EnterRead())
			{
				foreach (TimeSpan ts in m_LastPPMTimes)
				{
					timeSpans.Add(ts);
					bHasData = true;
				}
			}
			return bHasData;
		}

		/// <summary>
		/// Convert two pulse position delays into riser roll and pitch angles and publish them
		/// </summary>
		/// <param name="timeSpans"></param>
		private void CalculateRiserAngles(List<TimeSpan> timeSpans)
		{
			// Each delay maps linearly to an angle: subtract 50 ms, divide by 2 ms per degree,
			// then subtract 10 degrees. Example: 70 ms gives (70 − 50) / 2 − 10 = 0°, 90 ms gives
			// 10°, and 50 ms gives −10°. The first delay is roll and the second pitch, and the
			// caller passes exactly two.
			double dfMsPerDegree = 2.0;
			double dfOffsetDegrees = 10.0;
			double dfRoll = (timeSpans[0].TotalMilliseconds - 50.0) / dfMsPerDegree - dfOffsetDegrees;
			double dfPitch = (timeSpans[1].TotalMilliseconds - 50.0) / dfMsPerDegree - dfOffsetDegrees;

			// Nothing is stored or published when the beacon has no current settings.
			BeaconProperties bp = GetCurrentSettings();
			if (bp != null)
			{
				bp.RiserAngleStatus = null;
				// The angles are stored on the settings as riser attitude status, with the other
				// numeric fields zero and the other flags false.
				RiserAngleStatusData RiserAngles = new RiserAngleStatusData(0, false, dfRoll, dfPitch, 0.0, 0.0, false, false, AttitudeType.Riser);
				bp.RiserAngleStatus = RiserAngles;

				// The same angles are broadcast as a riser pitch/roll observation, valid on both
				// axes. It is stamped with the PC clock at decode time, not with the reply's own
				// timestamp.
				PitchRollObs PitchRoll = new PitchRollObs();
				PitchRoll.AttitudeType = AttitudeType.Riser;
				((DataItem)PitchRoll).TimeStamp = (InstrumentTime)PCInstrumentTime.Now;
				PitchRoll.Roll = dfRoll;
				PitchRoll.Pitch = dfPitch;
				((DataItem)PitchRoll).SourceUID = GetDeviceInstanceUID();
				PitchRoll.RollValid = true;
				PitchRoll.PitchValid = true;

				// Observers receive the observation first. The event then carries pitch before
				// roll, each formatted to two decimals.
				BroadcastObservations(new DeviceObservationEventArgs(new List<IDataItem>() { PitchRoll }));
				PublishEvent(DeviceEvents.RiserAnglesCalculated, new List<string>() { dfPitch.ToString("F2"), dfRoll.ToString("F2") });
			}
		}

		/// <summary>
		/// Convert a pulse position delay into a depth and publish it
		/// </summary>
		/// <param name="timeSpans"></param>
		/// <param name="OneWayTravelTimeus"></param>
		private void CalculatePulsePositionDepth(List<TimeSpan> timeSpans, TimeSpan OneWayTravelTimeus)
		{
			// The delay is converted to whole microseconds, dropping any fraction. The raw depth
			// formula then depends on the reply channel type.
			double dfMaxDepth = 12000.0;
			double dfDepth = 0.0;
			int nPulseDelayus = (int)(timeSpans[0].TotalMilliseconds * 1000.0);

			// For HPR400 channels the delay is extended by 2311000 µs in two cases: the one-way
			// travel time exceeds 1346 ms with a delay under 800000 µs, or it exceeds 1835 ms
			// whatever the delay. Example: a delay of 500000 µs with 1400 ms travel becomes
			// 2811000, giving (2811000 − 125000) / 1000 = 2686.
			if (CurrentSettings.ReplyChannel is HPR400ReplyChannel || CurrentSettings.ReplyChannel is HPR400InterrogateChannel)
			{
				if (OneWayTravelTimeus > TimeSpan.FromMilliseconds(1346) && nPulseDelayus < 800000)
				{
					nPulseDelayus += 2311000;
				}
				else if (OneWayTravelTimeus > TimeSpan.FromMilliseconds(1835))
				{
					nPulseDelayus += 2311000;
				}
				dfDepth = (nPulseDelayus - 125000) / 1000.0;
			}
			else if (CurrentSettings.ReplyChannel is HPR300InterrogateChannel || CurrentSettings.ReplyChannel is HPR300ReplyChannel)
			{
				dfDepth = 2.0 * (nPulseDelayus - 125000) / 1000.0;
			}
			else if (CurrentSettings.ReplyChannel is IWidebandReplyChannel)
			{
				dfDepth = 4.0 * (nPulseDelayus - 125000) / 1000.0;
			}

			// The raw value is converted to pressure (kPa) and back to depth through Converters, so
			// the published depth follows that converter pair.
			dfDepth = Converters.ConvertPressureToDepth(Converters.ConvertDepthToPressure(dfDepth), Converters.PressureUnit.kPa, true);

			// Only depths strictly between 0 and 12000 are published. Anything else raises
			// PulsePositionDepthInvalid instead.
			if (dfDepth > 0.0 && dfDepth < dfMaxDepth)
			{
				IDepthObs DepthObservation = new DepthObs();
				((IDataItem)DepthObservation).SourceUID = GetDeviceInstanceUID();
				// The configured depth sensor offset is subtracted after the range check, so the
				// published depth can lie outside 0–12000 by up to that offset. The standard
				// deviation is the configured DepthSensorStdDev.
				DepthObservation.Depth = dfDepth - GetCurrentSettings().DepthSensorOffset;
				((IDataItem)DepthObservation).TimeStamp = (InstrumentTime)PCInstrumentTime.Now;
				DepthObservation.SD = GetCurrentSettings().DepthSensorStdDev;

				BroadcastObservations(new DeviceObservationEventArgs(new List<IDataItem>() { DepthObservation }));
				PublishEvent(DeviceEvents.PulsePositionDepthCalculated, DepthObservation.Depth.ToString("F2"));
				return;
			}

			PublishEvent(DeviceEvents.PulsePositionDepthInvalid);
		}

		/// <summary>
		/// Store pulse position times and decode them into depth or riser angles
		/// </summary>
		/// <param name="timeSpans"></param>
		/// <param name="OneWayTravelTime"></param>
		/// <param name="timeStamp"></param>
		/// <returns></returns>
		public bool DecodeDataReply(List<TimeSpan> timeSpans, TimeSpan OneWayTravelTime, InstrumentTime timeStamp)
		{
			bool bResult = false;
			// A reply that contains any zero or negative delay is not decoded.
			bool bAllTimesPositive = true;
			foreach (TimeSpan ts in timeSpans)
			{
				if (ts <= TimeSpan.Zero)
				{
					bAllTimesPositive = false;
				}
			}

			// The stored times are replaced when every delay is positive. They are also replaced,
			// whatever the delays, once more than 30 seconds have passed since the last accepted
			// set, so a run of unusable replies overwrites the stored times after that interval.
			if ((timeSpans != null && bAllTimesPositive) || m_LastAcceptedPPMTime + TimeSpan.FromSeconds(30) < timeStamp)
			{
				// The write lock is requested with 33000 as its timeout argument. The accepted
				// timestamp is updated together with the times, so PredictPPMData and the
				// 30-second test always see a matching pair.
				using (m_LastPPMTimesLock.EnterWrite(33000))
				{
					m_LastPPMTimes.Clear();
					m_LastPPMTimes.AddRange(timeSpans);
					m_LastAcceptedPPMTime = timeStamp;
				}
			}

			if (timeSpans != null && bAllTimesPositive)
			{
				// One delay is decoded only when the reply type is DepthOnly, and two only when it
				// is RollAndPitch. Other counts or reply types are stored but not decoded.
				if (timeSpans.Count == 1)
				{
					if (GetCurrentSettings().DataReplyType == CompattDataReplyType.EnablePulsePositionDepth)
					{
						CalculatePulsePositionDepth(timeSpans, OneWayTravelTime);
					}
				}
				else if (timeSpans.Count == 2 && GetCurrentSettings().DataReplyType == CompattDataReplyType.RollAndPitch)
				{
					CalculateRiserAngles(timeSpans);
				}
			}

			return bResult;
		}

		/// <summary>
		/// Get available command addresses
		/// </summary>
		/// <param name="Addresses"></param>
		/// <returns></returns>
		protected virtual Beacon_Address GetAvailableCommandAddresses(ref List<Beacon_Address> Addresses)
		{
			// Base beacons offer no command addresses. The list stays empty, so Load keeps
			// whatever command address was already set.
			return null;
		}

		/// <summary>
		/// Load from XML or create a sensible set of defaults
		/// </summary>
		/// <param name="doc">XMLDOca</param>
		/// <param name="SettingsElement">beacon element</param>
		/// <returns>bool success or fail </returns>
		public override bool Load(XmlElement e)
		{
			bool result = true;

			Frequency_Band bandToQuery = Frequency_Band.MF;
			bandToQuery = ProductSettings.SupportsHF()? Frequency_Band.HF : bandToQuery ;
			bandToQuery = ProductSettings.SupportsLMF()? Frequency_Band.LMF : bandToQuery ;
			bandToQuery = ProductSettings.SupportsMF()? Frequency_Band.MF : bandToQuery ;

			try
			{
				//
				// Address
				//
				CurrentSettings.InterrogateMode = XMLHelper.LoadEnumAttribute(e, "InterrogateMode", InterrogateMode.STANDARD);
				// Interrogate mode is read into both current and desired settings and defaults to
				// Compatt5 when absent.
				DesiredSettings.InterrogateMode = XMLHelper.LoadEnumAttribute(e, "InterrogateMode", InterrogateMode.STANDARD);
				Int32 _Address;
				String _AddressName = string.Empty;
				// AddressName and AddressChannelFrequencyBand are optional. A missing attribute is
				// logged and leaves the name empty or the band at MF.
				try
				{
					_AddressName = e.Attributes["AddressName"].Value;
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex);
				}
				Frequency_Band _AddressFrequencyBand = Frequency_Band.MF;
				try
				{
					_AddressFrequencyBand = XMLHelper.LoadEnumAttribute(e, "AddressChannelFrequencyBand", Frequency_Band.MF);
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex);
				}

				// Address is read without a null check. If it is absent, the exception jumps to
				// the outer catch and every later attribute is skipped, leaving those settings as
				// they were. A non-numeric value skips only the address step.
				if (Int32.TryParse(e.Attributes["Address"].Value, out _Address))
				{
					// The address claimed during Initialise is released first, so it is free to be
					// acquired again below.
					DeviceInterfaces.AddressLookupTable.ReleaseAddress(CurrentSettings.Address);

					List<Beacon_Address> AvailableAddresses = new List<Beacon_Address>();
					this.GetAvailableAddresses(ref AvailableAddresses);

					List<Beacon_Address> _PossibleAddressesFromList = new List<Beacon_Address>();
					foreach (Beacon_Address _Address_Available in AvailableAddresses)
					{
						// Because && binds tighter than ||, an entry matches in two cases. Either
						// its value equals the saved number and no name was saved, or its label
						// equals the saved name whatever its value.
						if (_Address_Available.Value == _Address && String.IsNullOrEmpty(_AddressName) || _AddressName == _Address_Available.Label)
						{
							_PossibleAddressesFromList.Add(_Address_Available);
						}
					}

					// A single match is taken directly. With several, for example one channel
					// number on both MF and LMF, the first whose band equals the saved band wins.
					// With no match, the address stays released.
					if (_PossibleAddressesFromList.Count == 1)
					{
						CurrentSettings.Address = new Beacon_Address(_PossibleAddressesFromList[0]);
						DeviceInterfaces.AddressLookupTable.AcquireAddress(_PossibleAddressesFromList[0]);
					}
					else
					{
						foreach (Beacon_Address _Address_Available in _PossibleAddressesFromList)
						{
							if (_Address_Available.ChannelInformation.Band == _AddressFrequencyBand)
							{
								CurrentSettings.Address = new Beacon_Address(_Address_Available);
								DeviceInterfaces.AddressLookupTable.AcquireAddress(_Address_Available);
								break;
							}
						}
					}
				}

				//
				// Command Address
				//
				Int32 _CommandAddress = XMLHelper.LoadAttribute(e, "CommandAddress", 101);

				// The command address defaults to 101. It is applied only if an address with that
				// value is offered by GetAvailableCommandAddresses.
				List<Beacon_Address> _CommandAddresses_Available = new List<Beacon_Address>();
				this.GetAvailableCommandAddresses(ref _CommandAddresses_Available);

				foreach (Beacon_Address _Address_Available in _CommandAddresses_Available)
				{
					if (_Address_Available.Value == _CommandAddress)
					{
						CurrentSettings.CommandAddress = _Address_Available;
						break;
					}
				}

				//
				// Turn Around Time
				//
				double _TurnAroundTime;
				// TurnAroundTime is required in the same way as Address. The old base TAT is
				// released from the shared pool and the loaded one acquired, so the pool tracks
				// the value this beacon now holds.
				if (Double.TryParse(e.Attributes["TurnAroundTime"].Value, out _TurnAroundTime))
				{
					this.ReleaseTAT(CurrentSettings.BaseTurnAroundTime);
					CurrentSettings.BaseTurnAroundTime = _TurnAroundTime;
					DesiredSettings.BaseTurnAroundTime = _TurnAroundTime;
					this.AcquireTAT(_TurnAroundTime);
				}

				//
				// Activity Time
				//
				CurrentSettings.ActivityTime = XMLHelper.LoadAttribute(e, "ActivityTime", 0);

				//
				// Wakeup Tone
				//
				CurrentSettings.WakeupTone = XMLHelper.LoadAttribute(e, "WakeupTone", 1);

				//
				// Head size
				//
				CurrentSettings.HeadSize = XMLHelper.LoadAttribute(e, "HeadSize", 0.0);

				//
				// Numberof Elements
				//
				CurrentSettings.NumberofElements = XMLHelper.LoadAttribute(e, "NumberOfElements", 1);

				//
				// In Back Mode for MF what is the silent period
				//
				double _BlockingPeriod;
				// BlockingPeriod is optional. A missing or unparsable value sets 400 on both
				// current and desired settings.
				if((e.Attributes["BlockingPeriod"] != null) && Double.TryParse(e.Attributes["BlockingPeriod"].Value, out _BlockingPeriod))
				{
					CurrentSettings.BlockingPeriod = _BlockingPeriod;
					DesiredSettings.BlockingPeriod = _BlockingPeriod;
				}
				else
				{
                    CurrentSettings.BlockingPeriod = 400;
                    DesiredSettings.BlockingPeriod = 400;
				}

				//
				// Update rate of sensors
				//
				CurrentSettings.SensorUpdaterate = XMLHelper.LoadAttribute(e, "SensorUpdateRate", 5.0);
				DesiredSettings.SensorUpdaterate = XMLHelper.LoadAttribute(e, "SensorUpdateRate", 5.0);

				//
				// Beacon ranging power
				//
				CurrentSettings.BeaconRangingPower = XMLHelper.LoadEnumAttribute(e, "TransmitPower", (Transmit_Power)(-1));
				// A missing TransmitPower or ReceiveGain loads as enum value −1. Desired copies
				// current, so both start equal.
				DesiredSettings.BeaconRangingPower = CurrentSettings.BeaconRangingPower;

				//
				// Beacon RX Gain
				//
				CurrentSettings.BeaconReceiveGain = XMLHelper.LoadEnumAttribute(e, "ReceiveGain", (Gain_Levels)(-1));
				DesiredSettings.BeaconReceiveGain = CurrentSettings.BeaconReceiveGain;

				// Firmware version falls back to "Unknown" both when the attribute is missing and
				// when it is empty.
				String _FirmwareVersion = String.Format("Unknown");
				XmlAttribute FirmwareAttrbute = e.Attributes["FirmwareVersion"];
				if (FirmwareAttrbute != null)
				{
					_FirmwareVersion = FirmwareAttrbute.Value.ToString();
				}
				if (!String.IsNullOrEmpty(_FirmwareVersion))
				{
					CurrentSettings.FirmwareVersion = _FirmwareVersion;
				}
				else
				{
					CurrentSettings.FirmwareVersion = String.Format("Unknown");
				}

				//
				// Acoustic Channel information
				//
				String _ReplyChannelEnum = e.Attributes["ReplyChannelEnum"].Value;
				// ReplyChannelEnum is required, while its band defaults to MF. The same holds for
				// InterrogateChannelEnum below.
				Frequency_Band _ReplyFrequencyBand = XMLHelper.LoadEnumAttribute(e, "ReplyChannelFrequencyBand", Frequency_Band.MF);

				//
				// hack to allow for legacy assets (where we name an OBC channel differently (differently on this side, differently on the hardware side, also differently to type 4 and 6
				//
				if (_ReplyChannelEnum != String.Empty && _ReplyChannelEnum.Contains("OBC"))
				{
					// The first four characters are removed from any name containing OBC before
					// the description-attribute lookup.
					_ReplyChannelEnum = _ReplyChannelEnum.Remove(0, 4);
				}

				// The name is resolved to a ChannelEnumerate through its description attribute,
				// then to a chart channel for the saved band. When the chart gives null, current
				// settings get the channel for enum −1 on the Unknown band, and desired settings
				// keep their previous channel.
				IChannel ReplyChannel = FrequencyChart.GetChannelFromEnum((ChannelEnumerate)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), _ReplyChannelEnum), _ReplyFrequencyBand);
				if (null != ReplyChannel)
				{
                    CurrentSettings.BaseReplyChannel = ReplyChannel;
                    DesiredSettings.BaseReplyChannel = ReplyChannel;
				}
				else
				{
                    CurrentSettings.BaseReplyChannel = FrequencyChart.GetChannelFromEnum((ChannelEnumerate)(-1), Frequency_Band.Unknown);
				}

				String _InterrogateChannelEnum = e.Attributes["InterrogateChannelEnum"].Value;
				Frequency_Band _InterrogateFrequencyBand = XMLHelper.LoadEnumAttribute(e, "InterrogateChannelFrequencyBand", Frequency_Band.MF);

				//
				// hack to allow for legacy assets (where we name an OBC channel differently (differently on this side, differently on the hardware side, also differently to type 4 and 6
				//
				if (_InterrogateChannelEnum != String.Empty && _InterrogateChannelEnum.Contains("OBC"))
				{
					_InterrogateChannelEnum = _InterrogateChannelEnum.Remove(0, 4);
				}

				IChannel InterrogateChannel = FrequencyChart.GetChannelFromEnum((ChannelEnumerate)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), _InterrogateChannelEnum), _InterrogateFrequencyBand);
				if (null != InterrogateChannel)
				{
                    CurrentSettings.BaseInterrogateChannel = InterrogateChannel;
					DesiredSettings.BaseInterrogateChannel = InterrogateChannel;
                   
				}
				else
				{
					// The interrogate channel uses the same lookup and the same fallback as the
					// reply channel.
					CurrentSettings.BaseInterrogateChannel = FrequencyChart.GetChannelFromEnum((ChannelEnumerate)(-1), Frequency_Band.Unknown);
				}
				// FrequencyBand defaults to MF. SMS tracking is copied from current settings to
				// desired.
				CurrentSettings.FrequencyBand = XMLHelper.LoadEnumAttribute(e, "FrequencyBand", Frequency_Band.MF);
				DesiredSettings.FrequencyBand = XMLHelper.LoadEnumAttribute(e, "FrequencyBand", Frequency_Band.MF);

				this.GetCurrentSettings().SmsTrackingEnabled = XMLHelper.LoadAttribute(e, "SmsTrackingEnabled", false);
				this.GetDesiredSettings().SmsTrackingEnabled = this.GetCurrentSettings().SmsTrackingEnabled;

				//
				// Speed of telemetry
				//
				CurrentSettings.TransmitTelemetrySpeed = (Transmit_Telemetry)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), e.Attributes["TransmitTelemetryScheme"].Value);
				// Both telemetry scheme attributes are required and parsed by description
				// attribute, not by enum name. This is the form Save writes.
				DesiredSettings.TransmitTelemetrySpeed = (Transmit_Telemetry)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), e.Attributes["TransmitTelemetryScheme"].Value);
				CurrentSettings.ReceiveTelemetrySpeed = (Receive_Telemetry)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), e.Attributes["ReceiveTelemetryScheme"].Value);
				DesiredSettings.ReceiveTelemetrySpeed = (Receive_Telemetry)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), e.Attributes["ReceiveTelemetryScheme"].Value);

				//
				// Detection level
				//
				double _DetectionLevel = 13;
				// DetectionLevel and ValidationLevel are required and update current settings
				// only. A value that does not parse leaves the existing level.
				if (double.TryParse(e.Attributes["DetectionLevel"].Value, out _DetectionLevel))
				{
					this.CurrentSettings.DetectionLevel = _DetectionLevel;
				}

				//
				// Validation level
				//
				double _ValidationLevel = 15.0;
				if (double.TryParse(e.Attributes["ValidationLevel"].Value, out _ValidationLevel))
				{
					this.CurrentSettings.Validationlevel = _ValidationLevel;
				}

				//
				// Typically the transceiver gain is 60 (limit 0-255) 
				//
				try
				{
					// The transceiver and telemetry attributes from here on are each wrapped in
					// their own try block. A missing or bad value is logged and loading moves on
					// to the next one.
					CurrentSettings.TransceiverGain = Convert.ToInt32(e.Attributes["TransceiverGain"].Value);
					DesiredSettings.TransceiverGain = CurrentSettings.TransceiverGain;
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				//
				// Range power Low/High
				//
				try
				{
					CurrentSettings.TransceiverRangingPower = (Range_Power)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), e.Attributes["RangingPower"].Value);
					DesiredSettings.TransceiverRangingPower = (Range_Power)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), e.Attributes["RangingPower"].Value);
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				//
				// Telemetry reply wait write time from the transceiver
				//
				try
				{
					// TelemetryWait updates current settings only. UpdateTelemetryDevice later
					// derives the transceiver's wait from operating range.
					CurrentSettings.TelemetryWait = (Telemetry_Wait)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Wait), e.Attributes["TelemetryWait"].Value);
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				// This value is overwritten further down by the DataReplyType attribute, where a
				// missing attribute gives Unknown.
				CurrentSettings.DataReplyType = XMLHelper.LoadEnumAttribute(e, "PulsePositionDataConfig", CompattDataReplyType.DisablePPReplies);

				//
				// Hardware Telemetry power levels
				//
				try
				{
					CurrentSettings.TelemetryPower = (Telemetry_Power)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Power), e.Attributes["TelemetryPower"].Value);
					DesiredSettings.TelemetryPower = (Telemetry_Power)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Power), e.Attributes["TelemetryPower"].Value);
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				try
				{
					// A missing TelemetryGain loads as Int32.MinValue into both settings.
					CurrentSettings.TelemetryGain = XMLHelper.LoadAttribute(e, "TelemetryGain", Int32.MinValue);
					DesiredSettings.TelemetryGain = XMLHelper.LoadAttribute(e, "TelemetryGain", Int32.MinValue);
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				int _BatteryCount = 0;
				// Battery count, voltage and the low flag change current settings only when
				// present and parseable.
				if ((e.Attributes["BatteryCount"] != null) && int.TryParse(e.Attributes["BatteryCount"].Value, out _BatteryCount))
				{
					CurrentSettings.BatteryCount = _BatteryCount;
				}

				double _BatteryVoltage = 0.0;
				if ((e.Attributes["BatteryVoltage"] != null) && double.TryParse(e.Attributes["BatteryVoltage"].Value, out _BatteryVoltage))
				{
					CurrentSettings.BatteryVoltage = _BatteryVoltage;
				}

				bool _BatteryLow = false;
				if ((e.Attributes["BatteryLow"] != null) && bool.TryParse(e.Attributes["BatteryLow"].Value, out _BatteryLow))
				{
					CurrentSettings.BatteryLow = _BatteryLow;
				}

				try
				{
					if (e.Attributes["BatteryType"] != null)
					{
						CurrentSettings.BatteryType = (Battery_Type)Ixmebex.Helpers.EnumSupport.GetEnumFromDescriptionAttribute(typeof(Battery_Type), e.Attributes["BatteryType"].Value);
					}
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				try
				{
					if (e.Attributes["ResponderTrigger"] != null)
					{
						// ResponderTrigger becomes true only for the exact text True, which is
						// what bool.ToString() writes in Save. Any other text sets false.
						CurrentSettings.ResponderTrigger = false;
						DesiredSettings.ResponderTrigger = false;
						if (e.Attributes["ResponderTrigger"].Value == String.Format("True"))
						{
							CurrentSettings.ResponderTrigger = true;
							DesiredSettings.ResponderTrigger = true;
						}
					}
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				try
				{
					// For Enabled, current settings follow the same exact-text rule, while desired
					// settings are assigned only when the text is True.
					if (e.Attributes["Enabled"] != null)
					{
						CurrentSettings.Enabled = false;

						if (e.Attributes["Enabled"].Value == String.Format("True"))
						{
							CurrentSettings.Enabled = true;
							DesiredSettings.Enabled = true;
						}
					}
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}

				//
				// Operational Status
				//
				OperationalStatus os = XMLHelper.LoadEnumAttribute(e, "OperationalStatus", OperationalStatus.Quarantined);

				// A missing OperationalStatus loads as Quarantined, which marks the transponder
				// capability Degraded. Operational marks it Ready, and any other status leaves the
				// capability alone. The status is published in every case.
				if (os == OperationalStatus.Operational)
				{
					SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Good);
				}
				else if (os == OperationalStatus.Quarantined)
				{
					SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Warning);
				}

				PublishOperationalStatus(os);

				// For current settings this replaces the PulsePositionDataConfig value loaded
				// earlier.
				GetDesiredSettings().DataReplyType = XMLHelper.LoadEnumAttribute(e, "DataReplyType", CompattDataReplyType.Unknown);
				GetCurrentSettings().DataReplyType = XMLHelper.LoadEnumAttribute(e, "DataReplyType", CompattDataReplyType.Unknown);

				//
				// Sensors
				//
				XmlElement _Sensors = e.GetElementsByTagName("Sensors")[0] as XmlElement;
				// Only the first Sensors element is used. Each child becomes a SensorData, and the
				// union of their observable types is registered before the list replaces the
				// current sensors. Without a Sensors element, the sensor list is untouched.
				HashSet<Type> _AddingObservables = new HashSet<Type>();
				if(_Sensors != null)
				{
					XmlNodeList _Children = _Sensors.ChildNodes;
					if(_Children != null)
					{
						List<SensorData> _List = new List<SensorData>();
						foreach(XmlNode _Node in _Children)
						{
							SensorData _SensorStatus = new SensorData(_Node as XmlElement);
							_List.Add(_SensorStatus);
							_AddingObservables.UnionWith(_SensorStatus.Observables);
						}
						AddDeviceObservables(_AddingObservables);
						CurrentSettings.Sensors = _List;
					}
				}

				// Battery override and IsFullySet default to false. Style, transducer and beacon
				// type default to Unknown, CIT_HF_SO and UnknownDevice.
				GetCurrentSettings().BatteryTiltFlagOverride    = XMLHelper.LoadAttribute(e, "BatteryOverride", false);
				GetCurrentSettings().IsFullySet					= XMLHelper.LoadAttribute(e, "IsFullySet", false);
				GetCurrentSettings().BeaconStyle				= XMLHelper.LoadEnumAttribute(e, "BeaconStyle", BeaconStyle.Unknown);
				GetDesiredSettings().BeaconStyle				= XMLHelper.LoadEnumAttribute(e, "BeaconStyle", BeaconStyle.Unknown);
				GetCurrentSettings().DepthSensorOffset			= XMLHelper.LoadAttribute(e, "DepthSensorOffset", 0.0);
				GetDesiredSettings().DepthSensorOffset			= XMLHelper.LoadAttribute(e, "DepthSensorOffset", 0.0);
				GetCurrentSettings().DepthSensorStdDev			= XMLHelper.LoadAttribute(e, "DepthSensorStdDev", 0.1);
				GetDesiredSettings().DepthSensorStdDev			= XMLHelper.LoadAttribute(e, "DepthSensorStdDev", 0.1);
				GetCurrentSettings().TransducerType				= XMLHelper.LoadEnumAttribute(e, "TransducerType", TransducerType.Omni);
				GetDesiredSettings().TransducerType				= XMLHelper.LoadEnumAttribute(e, "TransducerType", TransducerType.Omni);
                GetCurrentSettings().BeaconType                 = XMLHelper.LoadAttribute(e, "BeaconType", Convert.ToInt32(BeaconType.BT_UNKNOWN));
                GetDesiredSettings().BeaconType                 = XMLHelper.LoadAttribute(e, "BeaconType", Convert.ToInt32(BeaconType.BT_UNKNOWN));

				// A beacon type of 8336 calls SetDefaultPowerAndGain for TypeVI with the CIT_HF_SO
				// transducer after the loads above.
				if (CurrentSettings.BeaconType == 8336)
				{
					CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Omni);
				}

				// ResponderLatency defaults to 0. ResponderLatencyIntegerMilliseconds later clamps
				// it to 0–5000 ms before use.
				CurrentSettings.ResponderLatency = XMLHelper.LoadAttribute(e, "ResponderLatency", 0.0);
				DesiredSettings.ResponderLatency = XMLHelper.LoadAttribute(e, "ResponderLatency", 0.0);

				GetCurrentSettings().BeaconLockedStatus			= XMLHelper.LoadAttribute(e, "BeaconStatus", false);
				GetDesiredSettings().BeaconLockedStatus			= XMLHelper.LoadAttribute(e, "BeaconStatus", false);
				// Each position and mode value is loaded into current settings and then copied to
				// desired, so both start equal.
				GetCurrentSettings().Pitch					    = XMLHelper.LoadAttribute(e, "USBLBeaconPitch", 0.0);
				GetDesiredSettings().Pitch						= GetCurrentSettings().Pitch;
				GetCurrentSettings().Roll					    = XMLHelper.LoadAttribute(e, "USBLBeaconRoll", 0.0);
				GetDesiredSettings().Roll						= GetCurrentSettings().Roll;
				GetCurrentSettings().Heading					= XMLHelper.LoadAttribute(e, "USBLBeaconHeading", 0.0);
				GetDesiredSettings().Heading					= GetCurrentSettings().Heading;
				GetCurrentSettings().Depth						= XMLHelper.LoadAttribute(e, "USBLBeaconDepth", 0.0);
				GetDesiredSettings().Depth						= GetCurrentSettings().Depth;
				GetCurrentSettings().Latitude					= XMLHelper.LoadAttribute(e, "USBLBeaconLatitude", 0.0);
				GetDesiredSettings().Latitude					= GetCurrentSettings().Latitude;
				GetCurrentSettings().Longitude				    = XMLHelper.LoadAttribute(e, "USBLBeaconLongitude", 0.0);
				GetDesiredSettings().Longitude					= GetCurrentSettings().Longitude;
				GetCurrentSettings().LBLMode					= XMLHelper.LoadAttribute(e, "BeaconLBLMode", false);
				GetDesiredSettings().LBLMode					= GetCurrentSettings().LBLMode;
				GetCurrentSettings().CovertMode					= XMLHelper.LoadAttribute(e, "CovertMode", false);
				GetDesiredSettings().CovertMode					= GetCurrentSettings().CovertMode;

				//
				// Operating Range - default to application settings.
				// NOTE: if at the beacon layer the TEL wait is not 30s we will recalcuate it on application of telemetry.
				//
				double _dfAppJobOpRange = Double.Parse(m_AppSerializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), System.Globalization.CultureInfo.InvariantCulture);
				double _OperatingRange = XMLHelper.LoadAttribute(e, "OperatingRange", _dfAppJobOpRange);
				//
				// Keep above our hardware limit
				//
				if (_OperatingRange < ProductSettings.GetMinimumOperatingRangePossible())
				{
					_OperatingRange = ProductSettings.GetMinimumOperatingRangePossible();
				}
				GetCurrentSettings().OperatingRangeMetres = _OperatingRange;
				GetDesiredSettings().OperatingRangeMetres = GetCurrentSettings().OperatingRangeMetres;

				// SMS port and spare digits update current settings only. The spare digits go
				// through an unchecked UInt16 cast, so values outside 0–65535 wrap.
				GetCurrentSettings().SMSPort = XMLHelper.LoadAttribute(e, "SMSPort", 0);
				GetCurrentSettings().SMSSpareDigits = (UInt16)XMLHelper.LoadAttribute(e, "SMSSpareDigits", 0);

				// Both flags default to true when absent. The skip-telemetry flag is stored under
				// the SynchroniseAllPropertyChangesWithWetBeacon name.
				m_bIsFullyCreated = XMLHelper.LoadAttribute(e, "IsFullyCreated", true);
				m_bSkipTelemetry = XMLHelper.LoadAttribute(e, "SynchroniseAllPropertyChangesWithWetBeacon", true);

				//
				// Used for Method LT, when we want to save this unconnected device for importing into a saved project where we have an 
				// an exact match to a physical LT SIM or WISM.
				//
				GetCurrentSettings().IsTracked = XMLHelper.LoadAttribute(e, "IsTracked", false);
				//
				// Can a beacon be RT6 mode
				//
				GetCurrentSettings().IsRT6_6000 = XMLHelper.LoadAttribute(e, "IsRT6_6000", false);
				//
				// Beacon Protocol Version. For differentiating between protocol version 2 and 3 WSM6's.
				//
				GetCurrentSettings().ProtocolVersion = XMLHelper.LoadAttribute(e, "ProtocolVersion", String.Empty);
				// Protocol version defaults to empty and is copied to desired settings. IsTracked
				// and IsRT6_6000 are set on current settings only.
				GetDesiredSettings().ProtocolVersion = this.GetCurrentSettings().ProtocolVersion;

				//
				// Can a beacon be HP
				//
				if (XMLHelper.LoadAttribute(e, "IsAvTrak6HP", false))
				{
					GetCurrentSettings().IsAvTrak6 = false;
					GetDesiredSettings().IsAvTrak6 = false;

					GetCurrentSettings().IsAvTrak6HP = true;
					GetDesiredSettings().IsAvTrak6HP = true;
				}

				//
				// Load any virtual beacons
				//
				XmlElement VirtualBeaconCollection = e.SelectSingleNode("VirtualBeaconCollection") as XmlElement;
				// Each VirtualBeacon child fills the collection slot indexed by its Connection
				// number, which defaults to 1, and connection 0 is ignored. Missing attributes
				// default to a 320 ms turn-around, activity time 8, blocking period 400 and high
				// range power.
				if (VirtualBeaconCollection != null)
				{
					foreach (XmlElement VirtualBeacon in VirtualBeaconCollection.ChildNodes)
					{
						Int32 nConnection = XMLHelper.LoadAttribute(VirtualBeacon, "Connection", 1);
						Double dfTat = XMLHelper.LoadAttribute(VirtualBeacon, "TurnAroundTime", 320.0);
						Int32 nActivityTime = XMLHelper.LoadAttribute(VirtualBeacon, "ActivityTime", 8);
						Boolean bActive = XMLHelper.LoadAttribute(VirtualBeacon, "Active", false);
						Int32 nBlockingPeriod = XMLHelper.LoadAttribute(VirtualBeacon, "BlockingPeriod", 400);
						String _Tel = XMLHelper.LoadAttribute(VirtualBeacon, "TEL", "TEL");
						ChannelEnumerate _VBInterrogateChannelEnum = XMLHelper.LoadEnumAttribute(VirtualBeacon, "Interrogate", ChannelEnumerate.Unknown);
						Frequency_Band _VBInterrogateFrequencyBand = XMLHelper.LoadEnumAttribute(VirtualBeacon, "InterrogateChannelFrequencyBand", Frequency_Band.MF);
						ChannelEnumerate _VBReplyChannelEnum = XMLHelper.LoadEnumAttribute(VirtualBeacon, "Reply", ChannelEnumerate.Unknown);
						Frequency_Band _VBReplyFrequencyBand = XMLHelper.LoadEnumAttribute(VirtualBeacon, "ReplyChannelFrequencyBand", Frequency_Band.MF);
						Ixmebex.DeviceManager.TransceiverInterface.Transmit_Power RangePower = 
							XMLHelper.LoadEnumAttribute(VirtualBeacon, "RangePower", Transmit_Power.High);

						if (nConnection != 0)
						{
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].ConnectionNumber = nConnection;
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].TurnAroundTime = dfTat;
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].ActivityTime = nActivityTime;
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].Active = bActive;
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].BlockingPeriod = nBlockingPeriod;
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].Tel = _Tel;
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].InterrogateChannel = FrequencyChart.GetChannelFromEnum(_VBInterrogateChannelEnum, _VBInterrogateFrequencyBand);
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].ReplyChannel = FrequencyChart.GetChannelFromEnum(_VBReplyChannelEnum, _VBReplyFrequencyBand);
							this.GetCurrentSettings().VirtualBeaconCollection[nConnection].RangePower = RangePower;
						}
					}
				}

				//
				// Update the desired settings and mark all as modified
				//
				this.CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);
				DesiredSettings.Update(CurrentSettings);//we need to update the desired settings to match the new current settings, or when we connect to a beacon (e.g. after a restore) because we load from file the desired
														//will match the default values, but not the current values and we do not wish to load the beacon with desired settings on startup
			}
			catch (Exception _ex)
			{
				// Any failure that reaches here is logged. Load still returns true, and the
				// settings read before the failure remain.
				Ixmebex.Helpers.WindowsEvent.Log(_ex.ToString());
			}

			//
			// Keep track of this address because turn around time and base connections may change our address yet we
			// need to set the old address to released in the DM backend
			//
			m_nLastCurrentAddress = CurrentSettings.Address.Value;

			//
			// Loading from XML does not need to reflect a modified setting
			//
			this.CurrentSettings.ClearModifiedPropertyFlags();
			// Flags are cleared last, after DesiredSettings.Update, so a freshly loaded beacon
			// reports no pending changes.
			this.DesiredSettings.ClearModifiedPropertyFlags();
			return result;
		}


		/// <summary>
		/// save the properties to xml
		/// </summary>
		/// <param name="doc">XMLDocument</param>
		/// <param name="SettingsElement">Beacon settings element</param>
		/// <returns>bool success or fail</returns>
		public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
		{
			// save the ID and timeout if the id has been specified
			try
			{
				// Attributes are appended in a fixed order to the caller's element. Each name
				// matches what Load reads, except SensorUpdateEnabled and State, which Load does
				// not read.
				XmlAttribute _nInterrogateMode = doc.CreateAttribute("InterrogateMode");
				_nInterrogateMode.Value = this.CurrentSettings.InterrogateMode.ToString();
				SettingsElement.Attributes.Append(_nInterrogateMode);
				XmlAttribute _pAddr = doc.CreateAttribute("Address");
				// The address is saved as its number together with its label and band. Load uses
				// them to choose among addresses that share a number.
				_pAddr.Value = this.CurrentSettings.Address.Value.ToString();
				SettingsElement.Attributes.Append(_pAddr);
				XmlAttribute _pAddrName = doc.CreateAttribute("AddressName");
				_pAddrName.Value = this.CurrentSettings.Address.Label;
				SettingsElement.Attributes.Append(_pAddrName);
				XmlAttribute _pAddrFrequencyBand = doc.CreateAttribute("AddressChannelFrequencyBand");
				_pAddrFrequencyBand.Value = this.CurrentSettings.Address.ChannelInformation.Band.ToString();
				SettingsElement.Attributes.Append(_pAddrFrequencyBand);
				_pAddr = doc.CreateAttribute("Enabled");
				_pAddr.Value = this.CurrentSettings.Enabled.ToString();
				//
				// Only save attributes that are Compatt 5 - Compatt 6 have a different settings file
				//
				SettingsElement.Attributes.Append(_pAddr);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "CommandAddress",this.GetCurrentSettings().CommandAddress.ToString());

				_pAddr = doc.CreateAttribute("FirmwareVersion");
				_pAddr.Value = this.CurrentSettings.FirmwareVersion.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("TurnAroundTime");
				// Saved as the base turn-around time, which Load restores into the base TAT
				// settings and the shared pool.
				_pAddr.Value = this.CurrentSettings.BaseTurnAroundTime.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("SensorUpdateRate");
				_pAddr.Value = this.CurrentSettings.SensorUpdaterate.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("SensorUpdateEnabled");
				_pAddr.Value = this.CurrentSettings.SensorUpdatesEnabled.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("TransmitPower");
				_pAddr.Value = this.CurrentSettings.BeaconRangingPower.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("ReceiveGain");
				_pAddr.Value = this.CurrentSettings.BeaconReceiveGain.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("InterrogateChannelEnum");
				// Channels are saved by ToString() and band. Load resolves the name through the
				// ChannelEnumerate description attribute, so the two forms have to agree.
				_pAddr.Value = this.CurrentSettings.BaseInterrogateChannel.ToString();
				SettingsElement.Attributes.Append(_pAddr);
				_pAddr = doc.CreateAttribute("InterrogateChannelFrequencyBand");
				_pAddr.Value = this.CurrentSettings.BaseInterrogateChannel.Band.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				if (this.CurrentSettings != null)
				{
					if (this.CurrentSettings.ReplyChannel != null)
					{
						_pAddr = doc.CreateAttribute("ReplyChannelEnum");
						_pAddr.Value = this.CurrentSettings.BaseReplyChannel.ToString();
						SettingsElement.Attributes.Append(_pAddr);
						_pAddr = doc.CreateAttribute("ReplyChannelFrequencyBand");
						_pAddr.Value = this.CurrentSettings.BaseReplyChannel.Band.ToString();
						SettingsElement.Attributes.Append(_pAddr);
					}
				}

				_pAddr = doc.CreateAttribute("FrequencyBand");
				_pAddr.Value = this.CurrentSettings.FrequencyBand.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("ReceiveTelemetryScheme");
				// Telemetry schemes, ranging power, telemetry wait, telemetry power and battery
				// type are written as description attributes, the form Load decodes.
				_pAddr.Value = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(this.CurrentSettings.ReceiveTelemetrySpeed);
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("TransmitTelemetryScheme");
				_pAddr.Value = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(this.CurrentSettings.TransmitTelemetrySpeed);
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("DetectionLevel");
				_pAddr.Value = this.CurrentSettings.DetectionLevel.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("ValidationLevel");
				_pAddr.Value = this.CurrentSettings.Validationlevel.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("TransceiverGain");
				_pAddr.Value = this.CurrentSettings.TransceiverGain.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("RangingPower");
				_pAddr.Value = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(this.CurrentSettings.TransceiverRangingPower);
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("TelemetryWait");
				_pAddr.Value = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(this.CurrentSettings.TelemetryWait);
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("TelemetryPower");
				_pAddr.Value = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(this.CurrentSettings.TelemetryPower);
				SettingsElement.Attributes.Append(_pAddr);

				// The reply type is written under both PulsePositionDataConfig and DataReplyType.
				// Load's later read of DataReplyType is the one that remains.
				XMLHelper.SaveEnumAttribute<CompattDataReplyType>(ref doc, ref SettingsElement, "PulsePositionDataConfig", this.GetCurrentSettings().DataReplyType);

				_pAddr = doc.CreateAttribute("TelemetryGain");
				_pAddr.Value = this.CurrentSettings.TelemetryGain.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("BatteryCount");
				_pAddr.Value = this.CurrentSettings.BatteryCount.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("BatteryVoltage");
				_pAddr.Value = this.CurrentSettings.BatteryVoltage.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("BatteryLow");
				_pAddr.Value = this.CurrentSettings.BatteryLow.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("BatteryType");
				_pAddr.Value = _pAddr.Value = Ixmebex.Helpers.EnumSupport.GetDescriptionAttributeFromEnumValue(this.CurrentSettings.BatteryType);
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("OperatingRange");
				_pAddr.Value = this.CurrentSettings.OperatingRangeMetres.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				// The protocol state's type name is written only when a state is set.
				if (this.CurrentState != null)
				{
					_pAddr = doc.CreateAttribute("State");
					_pAddr.Value = this.CurrentState.GetType().ToString();
					SettingsElement.Attributes.Append(_pAddr);
				}

				_pAddr = doc.CreateAttribute("ResponderTrigger");
				_pAddr.Value = this.CurrentSettings.ResponderTrigger.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				XMLHelper.SaveEnumAttribute<OperationalStatus>(ref doc,ref SettingsElement,"OperationalStatus",this.GetOperationalStatus());
				XMLHelper.SaveEnumAttribute<CompattDataReplyType>(ref doc,ref SettingsElement,"DataReplyType",this.GetCurrentSettings().DataReplyType);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BatteryOverride", this.GetCurrentSettings().BatteryTiltFlagOverride);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsFullySet", this.GetCurrentSettings().IsFullySet);

				//
				// Sensors
				//
				XmlElement _Sensors = doc.CreateElement("Sensors");
				// Sensors and the virtual beacon collection are child elements. Everything else is
				// an attribute of SettingsElement.
				SettingsElement.AppendChild(_Sensors);
				foreach(SensorData SensorData in CurrentSettings.Sensors)
				{
					XmlElement _SensorElement = doc.CreateElement("Sensor");
					SensorData.Save(ref doc, ref _SensorElement);
					_Sensors.AppendChild(_SensorElement);
				}

				_pAddr = doc.CreateAttribute("ActivityTime");
				_pAddr.Value = this.CurrentSettings.ActivityTime.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("WakeupTone");
				_pAddr.Value = this.CurrentSettings.WakeupTone.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("BlockingPeriod");
				_pAddr.Value = this.CurrentSettings.BlockingPeriod.ToString();
				SettingsElement.Attributes.Append(_pAddr);

				_pAddr = doc.CreateAttribute("BeaconStyle");
				XMLHelper.SaveEnumAttribute<BeaconStyle>(ref doc ,ref SettingsElement, "BeaconStyle", this.GetCurrentSettings().BeaconStyle);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "DepthSensorOffset", this.GetCurrentSettings().DepthSensorOffset);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "DepthSensorStdDev", this.GetCurrentSettings().DepthSensorStdDev);
				XMLHelper.SaveEnumAttribute<TransducerType>(ref doc, ref SettingsElement, "TransducerType", this.GetCurrentSettings().TransducerType);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BeaconType", this.GetCurrentSettings().BeaconType);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HeadSize", this.GetCurrentSettings().HeadSize);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "NumberOfElements", this.GetCurrentSettings().NumberofElements);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ResponderLatency", this.GetCurrentSettings().ResponderLatency);
				XMLHelper.SaveEnumAttribute<bool>(ref doc, ref SettingsElement, "BeaconStatus", this.GetCurrentSettings().BeaconLockedStatus);
				// Position, LBL mode and the other USBL fields are written from desired settings,
				// while Load fills both current and desired from these attributes.
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "USBLBeaconPitch", this.GetDesiredSettings().Pitch);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "USBLBeaconRoll", this.GetDesiredSettings().Roll);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "USBLBeaconHeading", this.GetDesiredSettings().Heading);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "USBLBeaconDepth", this.GetDesiredSettings().Depth);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "USBLBeaconLatitude", this.GetDesiredSettings().Latitude);
				XMLHelper.SaveEnumAttribute<double>(ref doc, ref SettingsElement, "USBLBeaconLongitude", this.GetDesiredSettings().Longitude);
				XMLHelper.SaveEnumAttribute<bool>(ref doc, ref SettingsElement, "BeaconLBLMode", this.GetDesiredSettings().LBLMode);
				XMLHelper.SaveEnumAttribute<bool>(ref doc, ref SettingsElement, "CovertMode", this.GetCurrentSettings().CovertMode);

				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SMSPort", this.GetCurrentSettings().SMSPort);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SMSSpareDigits", this.GetCurrentSettings().SMSSpareDigits);

				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsFullyCreated", this.m_bIsFullyCreated);
				// The skip-telemetry flag is written under
				// SynchroniseAllPropertyChangesWithWetBeacon, mirroring Load.
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SynchroniseAllPropertyChangesWithWetBeacon", this.m_bSkipTelemetry);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsTracked", this.GetCurrentSettings().IsTracked);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsRT6_6000", this.GetCurrentSettings().IsRT6_6000);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "IsAvTrak6HP", this.GetCurrentSettings().IsAvTrak6HP);

				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SmsTrackingEnabled", this.GetCurrentSettings().SmsTrackingEnabled);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ProtocolVersion", this.GetCurrentSettings().ProtocolVersion);

				XmlElement VirtualBeaconCollection = doc.CreateElement("VirtualBeaconCollection");
				SettingsElement.AppendChild(VirtualBeaconCollection);
				// Every virtual beacon is written, including a NonStandard flag that Load does not
				// read back.
				foreach (VirtualBeaconProperties Beacon in this.GetCurrentSettings().VirtualBeaconCollection)
				{
					XmlElement beaconNode = doc.CreateElement("VirtualBeacon");
					XMLHelper.SaveAttribute(ref doc, ref beaconNode , "Connection", Beacon.ConnectionNumber);
					XMLHelper.SaveAttribute(ref doc, ref beaconNode, "TurnAroundTime", Beacon.TurnAroundTime);
					XMLHelper.SaveAttribute(ref doc, ref beaconNode, "ActivityTime", Beacon.ActivityTime);
					XMLHelper.SaveAttribute(ref doc, ref beaconNode, "Active", Beacon.Active);
					XMLHelper.SaveAttribute(ref doc, ref beaconNode, "BlockingPeriod", Beacon.BlockingPeriod);
					XMLHelper.SaveAttribute(ref doc, ref beaconNode, "TEL", Beacon.Tel);
					XMLHelper.SaveEnumAttribute<ChannelEnumerate>(ref doc, ref beaconNode, "Interrogate", Beacon.InterrogateChannel.ChannelEnum);
					XMLHelper.SaveEnumAttribute<Frequency_Band>(ref doc, ref beaconNode, "InterrogateChannelFrequencyBand", Beacon.InterrogateChannel.Band);
					XMLHelper.SaveEnumAttribute<ChannelEnumerate>(ref doc, ref beaconNode, "Reply", Beacon.ReplyChannel.ChannelEnum);
					XMLHelper.SaveEnumAttribute<Frequency_Band>(ref doc, ref beaconNode, "ReplyChannelFrequencyBand", Beacon.ReplyChannel.Band);
					XMLHelper.SaveEnumAttribute<Transmit_Power>(ref doc, ref beaconNode, "RangePower", Beacon.RangePower);
					XMLHelper.SaveEnumAttribute<bool>(ref doc, ref beaconNode, "NonStandard", Beacon.IsAdvanced());
					VirtualBeaconCollection.AppendChild(beaconNode);
				}
			}
			catch (Exception _Ex)
			{
				// Failures are logged and the method returns true either way. The element keeps
				// every attribute appended before the failure.
				Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
			}
			return true;
		}

		/// <summary>
		/// Fired by the beacon template class to save a particular beacon to a template file.
		/// </summary>
		/// <param name="doc">XmlDocument object</param>
		/// <param name="SettingsElement">xml element, lost containing elements in the template file.</param>
		/// <returns>bool success or fail</returns>
		public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
		{
			// Templates use exactly the same attributes and child elements as a normal save.
			return Save(doc, ref SettingsElement);
		}

		#region IDevice methods

		/// <summary>
		/// Intitialise, if not blocked
		/// </summary>
		protected override void InitialiseDevice()
		{
		}

		#endregion
		#region IBeacon
		#region Properties

		/// <summary>
		/// Commandable address - current settings address is the actual address of the beacon (e.g. 2 for fixed mono-static, 
		/// 100 for split channel Type 4 address.
		/// </summary>
		public Beacon_Address CommandAddress
		{
			get
			{
				return CurrentSettings.CommandAddress;
			}
			set
			{
				// The setter writes only when the value differs, using whatever != means for
				// Beacon_Address.
				if (this.CurrentSettings.CommandAddress != value)
				{
					this.CurrentSettings.CommandAddress = value;
				}
			}
		}

		/// <summary>
		/// Turnaround time in milliseconds.
		/// </summary>
		public Double TurnAroundTime
		{
			get
			{
				return CurrentSettings.TurnAroundTime;
			}
			set
			{
                // The old TAT is released and the new one acquired in the shared pool even when
                // they are equal, so setting the same value removes and re-adds it. ReleaseTAT
                // removes one entry that matches by exact double equality.
                ReleaseTAT(CurrentSettings.TurnAroundTime);
				AcquireTAT(value);

				if (CurrentSettings.TurnAroundTime != value)
				{
					CurrentSettings.TurnAroundTime = value;
				}
			}
		}

		/// <summary>
		/// Target address for beacon commands
		/// </summary>
		public Beacon_Address Address
		{
			get
			{
				return CurrentSettings.Address;
			}
			set
			{
				// Only the settings change here. The address lookup table is not told, unlike in
				// Initialise and Load.
				CurrentSettings.Address = value;
			}
		}

		/// <summary>
		/// Set the detection level to be an 'offset above the noise' for blanace detetion and validation offset
		/// </summary>
		public double DetectionLevel
		{
			get { return CurrentSettings.DetectionLevel; }
			set { CurrentSettings.DetectionLevel = value; }
		}

		/// <summary>
		/// Transceiver interface that telemetry will use
		/// </summary>
		public ITransceiver TelemetryTransceiver
		{
			get { return m_iTelemetryTransceiver; }
			set { m_iTelemetryTransceiver = value; }
		}

		/// <summary>
		/// Data rate for sending telemetry commands to the beacon
		/// </summary>
		public Transmit_Telemetry TransmitTelemetry
		{
			get
			{
				return CurrentSettings.TransmitTelemetrySpeed;
			}
			set
			{
				CurrentSettings.TransmitTelemetrySpeed = value;
			}
		}

		/// <summary>
		/// Data rate for receiving telemetry 
		/// </summary>
		public Receive_Telemetry ReceiveTelemetry
		{
			get
			{
				return CurrentSettings.ReceiveTelemetrySpeed;
			}
			set
			{
				CurrentSettings.ReceiveTelemetrySpeed = value;
			}
		}

		/// <summary>
		/// Address on which we would like to communicate
		/// </summary>
		public Beacon_Address BeaconAddress
		{
			// Kept apart from CurrentSettings.Address and starts as address 101. GetAddressLabel
			// and the display name check it for null before reading the settings address.
			get { return m_BeaconAddress; }
			set { m_BeaconAddress = value; }
		}

		/// <summary>
		/// Gain of the telemetry transceiver
		/// </summary>
		public int BeaconGain
		{
			get
			{
				return CurrentSettings.TransceiverGain;
			}
			set
			{
				CurrentSettings.TransceiverGain = value;
				// Changing the gain broadcasts a full property copy at once. The other setters
				// here change the settings without broadcasting.
				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
			}
		}

		/// <summary>
		/// Ranging power for the acoustic transponder
		/// </summary>
		public Range_Power RangingPower
		{
			get
			{
				return CurrentSettings.TransceiverRangingPower;
			}
			set
			{
				CurrentSettings.TransceiverRangingPower = value;
			}
		}

		/// <summary>
		/// Time allowed for a return telemetry packet
		/// </summary>
		public Telemetry_Wait TelemetryWait
		{
			get
			{
				return CurrentSettings.TelemetryWait;
			}
			set
			{
				CurrentSettings.TelemetryWait = value;
			}
		}

		/// <summary>
		/// Acoustic Channel to interrogate on - this is stored in the beacon current properties
		/// </summary>
		public IChannel InterrogateChannel
		{
			get
			{
				return CurrentSettings.InterrogateChannel;
			}
			set
			{
				// Both sides are cast to Channel before comparing, so a non-null value of another
				// IChannel type throws InvalidCastException.
				if ((Channel)this.CurrentSettings.InterrogateChannel != (Channel)value)
				{
					this.CurrentSettings.InterrogateChannel = value;
				}
			}
		}

		/// <summary>
		/// Acoutics channel to reply on - for MF this stored in the beacon current properties
		/// </summary>
		public IChannel ReplyChannel
		{
			get
			{
				return CurrentSettings.ReplyChannel;
			}
			set
			{
				if ((Channel)this.CurrentSettings.ReplyChannel != (Channel)value)
				{
					this.CurrentSettings.ReplyChannel = value;
				}
			}
		}

		/// <summary>
		/// Covert mode flag
		/// </summary>
		public bool CovertMode
		{
			get
			{
				return CurrentSettings.CovertMode;
			}
			set
			{
				CurrentSettings.CovertMode = value;
			}
		}

		/// <summary>
		/// Enabled - does not enable the beacon, just a flag on whether it is enabled or not 
		/// </summary>
		public bool IsEnabled
		{
			get 
			{
				return CurrentSettings.Enabled;
			}
		}



		#endregion
		#region Methods

		/// <summary>
		/// Get available Addresses
		/// </summary>
		public Beacon_Address GetAvailableAddresses(ref List<Beacon_Address> Addresses)
		{
			// The lookup table fills the list with addresses for this beacon's addressing type,
			// given the current address, and returns a Beacon_Address.
			return DeviceInterfaces.AddressLookupTable.GetAvailableAddresses(CurrentSettings.AddressingType, Address, ref Addresses);
		}

		/// <summary>
		/// Request beacon release
		/// </summary>
		/// <returns></returns>
		public virtual bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address commandaddress = null, bool provideClientFeedback = true)
		{
			// Returns false at this level.
			return false;
		}

		/// <summary>
		/// Check for an acoustic link
		/// </summary>
		/// <returns></returns>
		public virtual bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
		{
			return false;
		}

		/// <summary>
		/// Change the beacon lock status
		/// </summary>
		/// <returns></returns>
		public virtual bool ChangeBeaconLockStatus(bool bLockStatus, bool bSkipTelemetry)
		{
			// The lock status is set on a property copy and broadcast. The beacon's own current
			// settings are not changed here.
			Ixmebex.DeviceManager.BeaconInterface.BeaconProperties bp = GetPropertiesCopy() as Ixmebex.DeviceManager.BeaconInterface.BeaconProperties;
			bp.BeaconLockedStatus = bLockStatus;
			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), bp));
			
			return true;
		}

		/// <summary>
		/// Attempt to run a command at the optimum time from the priority command queue
		/// </summary>
		/// <returns></returns>
		public virtual bool ScheduleTelemetry(PCInstrumentTime time, ICommandParameters transmitData, IChannel interrogateChannel, List<IReplyChannelInfo> replyChannels, UInt16 nEventId)
		{
			// An unset or open-ended time, or a missing payload, is refused before any command is
			// built.
			if(time == PCInstrumentTime.MinValue || time == PCInstrumentTime.MaxValue || transmitData == null)
			{
				return false;
			}

			// The payload is converted to SMS hex and wrapped in a priority SMS command for the
			// telemetry transceiver, using a snapshot of the time converter. It then runs as a
			// one-command batch without client feedback.
			TypeIVCommandSet.SMS_Command SmsCommand = new TypeIVCommandSet.SMS_Command(time, TelemetryTransceiver, this, false, transmitData.ConvertToSmsHexPayload(), this.TimeProvider.GetTimeConverterSnapshot(), interrogateChannel, replyChannels, CommandMode.Undefined, nEventId);
			
			return ExecuteCommands(new List<Command>() { SmsCommand }, false);
		}

		/// <summary>
		/// Execute a trigger at the time specified
		/// </summary>
		/// <param name="TriggerTime"></param>
		/// <param name="itp"></param>
		/// <returns></returns>
		public virtual bool Execute(PCInstrumentTime TriggerTime, int nEvent, ITimeConverter itp)
		{
			bool bResult = false;

            //
            // We need to execute by com port and vessel
            // 
            if (this.m_ICommunicationDevice != null)
            {
                // Triggers are deduplicated per communication port name across all beacons,
                // because m_LastTrigger is static. A second Execute for the same port and trigger
                // time returns false without sending.
                String _CommandPortName = this.m_ICommunicationDevice.GetName();

                PCInstrumentTime _ondaTriggerTime_LastExecuteTime = PCInstrumentTime.MinValue;
                if (((Beacon_Base.m_LastTrigger.TryGetValue(_CommandPortName, out _ondaTriggerTime_LastExecuteTime) == true)) && (_ondaTriggerTime_LastExecuteTime == TriggerTime))
                {
                    return bResult;
                }
                else
                {
                    // The trigger time is recorded before sending, so even a failed send blocks a
                    // repeat of the same time on this port.
                    Beacon_Base.m_LastTrigger[_CommandPortName] = TriggerTime;
                }

                // The recorded time is the trigger plus this event's responder delay, and
                // GetTimeOfLastTrigger returns it. An event with no delay set gets
                // TimeSpan.MinValue from GetResponderDelay, so SetResponderDelay has to come
                // first.
                PCInstrumentTime ExecuteTime = TriggerTime + GetResponderDelay(nEvent);
                if (m_TriggerTimes.ContainsKey(nEvent))
                {
                    m_TriggerTimes[nEvent] = ExecuteTime;
                }
                else
                {
                    m_TriggerTimes.Add(nEvent, ExecuteTime);
                }

                // With transmission disabled, nothing is sent but the call reports success.
                if (Device_Base.TransmitAllowed())
                {
                    // A MinValue trigger time sends nothing and leaves the result false.
                    if (TriggerTime != PCInstrumentTime.MinValue)
                    {
                        //
                        // If we are executing a wake up, then
                        // we issue the trigger
                        //
                        byte[] _test = new byte[1];
                        _test[0] = 1;
                        // A break is sent, then one byte of value 1 is queued for the delayed time
                        // minus the whole-millisecond responder latency. Example: trigger T, delay
                        // 200 ms and latency 12.4 ms send at T + 188 ms, while the recorded
                        // trigger time stays T + 200 ms.
                        this.m_ICommunicationDevice.SendBreak(0);
                        ExecuteTime -= ResponderLatencyIntegerMilliseconds;
                        InstrumentTime OndaExecuteTime = itp.ConvertToInstrumentTime(ExecuteTime, this.TimestampOriginatorUID);
                        // Success means TransmitData returned a real time rather than
                        // InstrumentTime.MinValue.
                        if (TransmitData(_test, OndaExecuteTime) != InstrumentTime.MinValue)
                        {
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = true;
                }
            }

			return bResult;
		}

		/// <summary>
		/// Returns the integer portion of the Responder Latency in milliseconds
		/// </summary>
		internal TimeSpan ResponderLatencyIntegerMilliseconds
		{
			get
			{
				// The latency is clamped to 0–5000 ms and then floored, and the remainder property
				// returns the fraction. Example: 12.345 gives 12 ms here, 6000 gives 5000 ms, and
				// −3 gives 0.
				double dMinLatency = 0;
				double dMaxLartency = 5000;
				double dLatency = 0.0;
				if (GetCurrentSettings() != null)
				{
					dLatency = GetCurrentSettings().ResponderLatency;
					if (dLatency < dMinLatency)
					{
						dLatency = dMinLatency;
					}
					else if (dLatency > dMaxLartency)
					{
						dLatency = dMaxLartency;
					}
				}
				return TimeSpan.FromMilliseconds(Math.Floor(dLatency));
			}
		}

		/// <summary>
		/// Returns the fraction of a millisecond remainding on the Responder Latency      
		/// </summary>
		public TimeSpan ResponderLatencyIntegerMillisecondsRemainder
		{
			get
			{
				double dMinLatency = 0;
				double dMaxLartency = 5000;
				double dLatency = 0.0;
				if (GetCurrentSettings() != null)
				{
					dLatency = GetCurrentSettings().ResponderLatency;
					if (dLatency < dMinLatency)
					{
						dLatency = dMinLatency;
					}
					else if (dLatency > dMaxLartency)
					{
						dLatency = dMaxLartency;
					}
				}
				// The fraction is scaled by 10000 ticks per millisecond. Example: 12.345 ms leaves
				// 0.345 × 10000 = 3450 ticks, or 0.345 ms. With no settings, both parts are zero.
				return TimeSpan.FromTicks((Int64)(((dLatency - Math.Floor(dLatency)) * 10000)));
			}
		}

		/// <summary>
		/// Notify the beacon of the trigger to be executed - perhaps to display a timing screen
		/// </summary>
		/// <param name="ts"></param>
		public void TransmitTriggerInformation(TimeSpan ts, int nEvent)
		{
		}

		/// <summary>
		/// Notify the beacon of the trigger time (from the synchroniser) - So the beacon can do any actions a few seconds before the round,
		/// such as get a new battery voltage.
		/// </summary>
		/// <param name="ts"></param>
		public void SetResponderDelay(TimeSpan ts, int nEvent)
		{
			// Each event keeps one delay, and a later call for the same event replaces it.
			if (!m_TriggerDelay.ContainsKey(nEvent))
			{
				m_TriggerDelay.Add(nEvent, ts);
			}
			else
			{
				m_TriggerDelay[nEvent] = ts;
			}
		}

		/// <summary>
		/// Tell me how long you will take after trigger information
		/// </summary>
		/// <returns></returns>
		public TimeSpan GetResponderDelay(int nEvent)
		{
			// TimeSpan.MinValue marks an event with no delay set.
			TimeSpan ts = TimeSpan.MinValue;
			if (m_TriggerDelay.ContainsKey(nEvent))
			{
				ts = m_TriggerDelay[nEvent];
			}
			return ts;
		}

		/// <summary>
		/// The delay between trigger and actual response being issued
		/// </summary>
		public TimeSpan ResponderDelay
		{
			get { return m_ResponderDelay; }
			set 
			{ 
				m_ResponderDelay = value; 
			}
		}

		/// <summary>
		/// time which trigger was last executed
		/// </summary>
		/// <param name="Priority"></param>
		/// <returns></returns>
		public PCInstrumentTime GetTimeOfLastTrigger(int nEvent)
		{
			//
			// Return the latest trigger for a particular event
			//
			PCInstrumentTime pcitInvalid = PCInstrumentTime.MinValue;
			// Returns the trigger-plus-delay time recorded by Execute, or
			// PCInstrumentTime.MinValue if the event has never been executed.
			if(m_TriggerTimes.ContainsKey(nEvent))
			{
				pcitInvalid = m_TriggerTimes[nEvent];
			}
			return pcitInvalid;
		}

		/// <summary>
		/// set the transceiver for triggering via telemetry information
		/// </summary>
		public void AddAvailableTransceivers(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver)
		{
		}

		/// <summary>
		/// Get COM ports from heapbeat
		/// </summary>
		/// <param name="iCommsDevices"></param>
		public void AddAvailableTriggerPorts(List<ICommunicationDevice> iCommsDevices)
		{
			// Ports are compared by GetName(), so a device whose name is already known is not
			// added again, even if it is a different object. Repeated names within the input are
			// added once.
			foreach (ICommunicationDevice iCommDevice in iCommsDevices)
			{
				bool bFound = false;

				foreach (ICommunicationDevice iMyCommsDevice in m_TriggerPorts)
				{
					if (iCommDevice.GetName() == iMyCommsDevice.GetName())
					{
						bFound = true;
						break;
					}
				}

				if (false == bFound)
				{
					m_TriggerPorts.Add(iCommDevice);
				}
			}
		}

		/// <summary>
		/// Beacon_Base does this for the watchdog to keep items fresh
		/// </summary>
		override public void ReBroadcastDeviceProperties()
		{
			// The copy is marked entirely modified, so receivers treat every property as changed.
			DeviceProperties bp = this.GetPropertiesCopy();
			bp.SetModifiedProperties(new DevicePropertyModified[] { DevicePropertyModified.All });
			DevicePropertyUpdateEventArgs spuea = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), bp);

			if (m_PropertyUpdatedDelegate != null)
			{
				try
				{
					if (spuea != null)
					{
						if (spuea.UpdatedDeviceProperties != null)
						{
							// The device UID is stamped onto the copy before firing. Delegate
							// failures are logged rather than passed on.
							spuea.UpdatedDeviceProperties.DeviceUID = GetDeviceInstanceUID();
						}

						m_PropertyUpdatedDelegate.Fire(this, spuea);
					}
				}
				catch (Exception _Ex)
				{
					Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
				}
			}
		}

		/// <summary>
		/// Get the Address Label
		/// </summary>
		public string GetAddressLabel()
		{
			// The label comes from the current settings address. An empty string is returned when
			// BeaconAddress is null.
			String sLabel = string.Empty;
			if(this.BeaconAddress != null)
			{
				sLabel = this.CurrentSettings.Address.Label;
			}
			return sLabel;
		}
		#endregion

		#endregion
		/// <summary>
		/// Create a name for this device
		/// </summary>
		/// <returns></returns>
		public override String GetComputedDeviceDisplayName()
		{
			// When the container is a beacon, the name is its container name and address label
			// separated by a space, or the label alone if the container name is empty. Both cases
			// need BeaconAddress set, otherwise the result is empty. Other containers give their
			// own name.
			IBeacon _Beacon = this.m_DeviceContainer as IBeacon;
			String _DisplayName = string.Empty;

			if(_Beacon != null)
			{
				if (!String.IsNullOrEmpty(this.m_DeviceContainer.Name))
				{
					if (this.BeaconAddress != null)
					{
						_DisplayName = this.m_DeviceContainer.Name + " " + this.CurrentSettings.Address.Label;
					}
				}
				else
				{
					if (this.BeaconAddress != null)
					{
						_DisplayName = this.CurrentSettings.Address.Label;
					}
				}
			}
			else
			{
				_DisplayName = this.m_DeviceContainer.Name;
			}

		    return _DisplayName; 
	    }

		/// <summary>
		/// Beacons are always reported as reachable
		/// </summary>
		/// <returns>always true</returns>
		protected override bool PingDevice()
		{
			// Beacons are not pinged, and reachability is reported unconditionally.
			return true;
		}

        /// <summary>
        /// Performs all the actions common to Apply() and BeginApply()
        /// </summary>
        /// <returns></returns>
        internal virtual bool AsyncApply(bool bSuccess)
        {
            // On success, the desired changes count as delivered and their flags are cleared. On
            // failure, the desired settings' modified flags are copied onto current settings so
            // those properties stay marked.
            if (bSuccess)
            {
                this.DesiredSettings.ClearModifiedPropertyFlags();
            }
            else
            {
                this.CurrentSettings.SetModifiedProperties(this.DesiredSettings.ModifiedPropertiesCopy);
            }

            return bSuccess;
        }

        /// <summary>
        /// Synchronous Apply hence no data, result is in the base, we just access it. 
        /// NOTE: Overrides are poor as the old behaviour does not get called. 
        /// </summary>
        /// <returns></returns>
        public override bool Apply()
        {
            // This synchronous path always passes success, so the desired flags are cleared before
            // the clean-up runs.
            bool bSuccess = AsyncApply(true);

            ApplyCleanUpActions(bSuccess);

            return bSuccess;
        }

		/// <summary>
		/// Centralise Post Apply Function
		/// </summary>
		/// <param name="bSuccess"></param>
		/// <param name="eCode"></param>
		public override void ApplyCleanUpActions(bool bSuccess)
		{
			// The blocking-transaction event is set first whatever the outcome, so
			// InBlockingTransaction stops reporting true.
			this.m_notInBlockingTransaction.Set();

			if (bSuccess == true)
			{
				//
				// For wideband interrogation the address follows the interrogate channel
				//
				if (GetCurrentSettings().InterrogateChannel.SignalType == SignalType.Wideband1)
				{
					List<Beacon_Address> AvailableAddresses = new List<Beacon_Address>();
					GetAvailableAddresses(ref AvailableAddresses);
					for (int i = 0; i < AvailableAddresses.Count; i++)
					{
						if (AvailableAddresses[i].Value == GetCurrentSettings().InterrogateChannel.ChannelID)
						{
							GetCurrentSettings().Address = AvailableAddresses[i];
							break;
						}
					}
				}
			}
			else
			{
				// On failure, the desired command mode is reset, the GUI is refreshed through the
				// container, and the current settings' modified flags are cleared before the base
				// clean-up.
				DesiredSettings.CommandMode = CommandMode.Undefined;
				//
				// fire off an update so that the GUI will be updated with desired settings.
				//
				m_DeviceContainer.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

				//
				// Clear Modified properties
				//
				this.GetCurrentSettings().ClearModifiedPropertyFlags();
			}

			base.ApplyCleanUpActions(bSuccess);
		}

		/// <summary>
		/// SuperDelegate for the beacon to use when making property changes
		/// </summary>
		/// <param name="sender">beacon device</param>
		/// <param name="e">DevicePropertyUpdateEventArgs</param>
		public void BeaconPropertiesUpdated(DevicePropertyUpdateEventArgs dp)
		{
			// Forwards the caller's update unchanged.
			BroadcastDevicePropertyUpdate(dp);
		}

		/// <summary>
		/// Find an availbe address
		/// </summary>
		/// <param name="nAddressAttempt"></param>
		/// <returns></returns>
		private Beacon_Address GetNextAvailableAddress(bool bInitialUpdate = false)
		{
			//
			// Liase with addressLookupTable - we may be in DPT mode in which there is no lookup table - and we may run out of addresses - or this lookup may fail when we have picked an address
			// in which we still have access
			//
			return DeviceInterfaces.AddressLookupTable.GetNextAvailableAddress(CurrentSettings.AddressingType, bInitialUpdate);
		}

		/// <summary>
		/// Find a turn around much which is not in use
		/// </summary>
		/// <param name="AllPossibleTats"></param>
		/// <returns></returns>
		internal virtual double GetNextAvailableTAT(List<Double> AllPossibleTats)
		{
			// Candidates are tried in list order, and the first at least 30 ms from every TAT in
			// the shared pool wins. Example: with [320] in use and candidates [320, 340, 360], 320
			// and 340 fall within 30 ms, so 360 is returned.
			Double dfMsTurnAroundTime = 0;
			foreach (Double dfTat in AllPossibleTats)
			{
				bool bFound = true;
				foreach (Double dfInUse in m_TATs)
				{
					if (Math.Abs(dfInUse - dfTat) < 30) //less than 30ms apart
					{
						bFound = false;
						break;
					}
				}
				if (bFound)
				{
					dfMsTurnAroundTime = dfTat;
					break;
				}
			}
			//
			// There is nothing better we can do here, and there is a possibility that we could go outside of all possible turn arounds
			// what is more - the user may purposely wish to space them closer than 10 ms apart, so they can simply change the TAT at a transciever
			// level to distinguish them.
			//
			if (dfMsTurnAroundTime == 0 && AllPossibleTats.Count > 0)
			{
				// When every candidate clashes, the first candidate is returned anyway. An empty
				// candidate list returns 0.
				dfMsTurnAroundTime = AllPossibleTats[0];
			}

			return dfMsTurnAroundTime;
		}

		/// <summary>
		/// Add to the list of turn arounds which are in use
		/// </summary>
		/// <param name="dfTurnAroundTime_ms"></param>
		internal void AcquireTAT(Double TurnAroundTime_ms)
		{
			// Duplicates are allowed: each acquire adds an entry and each release removes one, so
			// the pool holds one entry per holder of a value.
			m_TATs.Add(TurnAroundTime_ms);
		}

		/// <summary>
		/// Remove from the list of turn arounds which are in use
		/// </summary>
		/// <param name="dfTurnAroundTime_ms"></param>
		internal void ReleaseTAT(Double dfTurnAroundTime_ms)
		{
			// Removal uses exact double equality, and a value that was never acquired is ignored.
			m_TATs.Remove(dfTurnAroundTime_ms);
		}

		/// <summary>
		/// enable a beacon response callback
		/// </summary>
		/// <param name="ia"></param>
		internal void EnableRACResultCallback(System.IAsyncResult ia)
		{
			// The result is expected to come from BeginInvoke on a
			// GenericDelegate<CompattDataReplyType, bool>. EndInvoke retrieves its return value
			// and rethrows any exception from the call, which is logged here.
			AsyncResult ar = (AsyncResult)ia;
			if (ar != null)
			{
				GenericDelegate<CompattDataReplyType, bool> SuperDelegate = (GenericDelegate<CompattDataReplyType, bool>)ar.AsyncDelegate;
				if (SuperDelegate != null)
				{
					try
					{
						bool bResult = SuperDelegate.EndInvoke(ia);
						if (bResult)
						{
							BeaconProperties CurrentBeaconProperties = this.GetPropertiesCopy() as BeaconProperties;
							// After a successful call, all properties are rebroadcast only if some
							// property is still marked modified.
							if ((CurrentBeaconProperties != null) && (CurrentBeaconProperties.AreAnyPropertiesModified()))
							{
								this.ReBroadcastDeviceProperties();
							}
						}
					}
					catch (Exception _Ex)
					{
						Ixmebex.Helpers.WindowsEvent.Log(_Ex.ToString());
					}
				}
			}
		}

        /// <summary>
        /// Beacon Specific implementations to enbale pulse position
        /// </summary>
        /// <param name="ePulsePositionReplyType"></param>
        protected virtual bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
        {
            // Returns false at this level. The forced variant below does the same.
            return false;
        }

        /// <summary>
        /// Beacon Specfic implementations to force enbable pulse position
        /// </summary>
        /// <param name="ePulsePositionReplyType"></param>
        /// <returns></returns>
        protected virtual bool EnablePulsePositionModeForcedAsync(CompattDataReplyType ePulsePositionReplyType)
        {
            return false;
        }

		/// <summary>
		/// Enable Pulse position - in this case we use interface polymorphism to call the correct method against the correct underlying type. This is dangerous,
		/// in that we could change the underlying type and not change this.
		/// </summary>
		/// <param name="ePulsePositionReplyType"></param>
        public virtual bool EnablePulsePositionMode(CompattDataReplyType ePulsePositionReplyType)
        {
            // Routes through the overridable asynchronous variant, so a subclass override of
            // EnablePulsePositionModeAsync decides the result.
            return this.EnablePulsePositionModeAsync(ePulsePositionReplyType);
        }

		/// <summary>
		/// Format a message to indicate what we are doing with the PPM.
		/// </summary>
		/// <param name="ePulsePositionReplyType"></param>
		/// <param name="bCommandFailed"></param>
		/// <returns></returns>
        public static string GetPulsePositionModeMessage(CompattDataReplyType ePulsePositionReplyType, bool bCommandFailed)
        {
            // Builds a prefix plus a type-specific suffix. RollAndPitch gives "Enabling pulse
            // position angle", or on failure "Failed to enable pulse position angle". DepthOnly on
            // failure gives "Failed to disable pulse position depth". RangeOnly without failure
            // replaces the prefix with "Disabling pulse position mode". Other reply types return
            // the bare prefix.
            string command = String.Empty;
            if (bCommandFailed)
            {
                command = "Failed to ";
            }
            else
            {
                command = "Enabling pulse position ";
            }
            if (ePulsePositionReplyType == CompattDataReplyType.RollAndPitch || 
				ePulsePositionReplyType == CompattDataReplyType.RollAndPitchWithBatteryVoltage ||
				ePulsePositionReplyType == CompattDataReplyType.RollAndPitchWithBatteryState ||
				ePulsePositionReplyType == CompattDataReplyType.RollAndPitchWithExtendedBatteryState ||
				ePulsePositionReplyType == CompattDataReplyType.RollAndPitchWithBatteryVoltageAmbientLightAndEvents ||
				ePulsePositionReplyType == CompattDataReplyType.RollAndPitchWithBatteryVoltageAmbientLightAndExtendedEvents)
            {
                if (bCommandFailed)
                {
                    command += "enable pulse position angle";
                }
                else
                {
                    command += "angle";
                }
            }
            else if (ePulsePositionReplyType == CompattDataReplyType.EnablePulsePositionDepth)
            {
                if (bCommandFailed)
                {
                    command += "disable pulse position depth";
                }
                else
                {
                    command += "depth";
                }
            }
            else if (ePulsePositionReplyType == CompattDataReplyType.DisablePPReplies)
            {
                if (bCommandFailed)
                {
                    command += "disable pulse position mode";
                }
                else
                {
                    command = "Disabling pulse position mode";
                }
            }
            return command;
        }

		/// <summary>
		/// Enable Pulse Position for all existing assets.
		/// </summary>
		/// <param name="ePulsePositionReplyType"></param>
		public virtual bool EnablePulsePositionModeForced(CompattDataReplyType ePulsePositionReplyType)
		{
            // Only local state changes here. The reply type is set and marked modified together
            // with observables, and a property copy is broadcast, but no command is sent to the
            // beacon.
            GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
            GetCurrentSettings().SetModifiedProperties(BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables);
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

            return true;
		}
		#region shutdown
		/// <summary>
		/// Shut down a beacon
		/// </summary>
		public override void ShutDown()
		{
			// Clearing the running flag first stops ExecuteCommands from starting new batches,
			// unless a user disable request is pending.
			m_bDeviceRunning = false;

			if(InBlockingTransaction())
			{
				// A transaction in progress is cleared on the transceiver so the blocking call can
				// end.
				if (m_iTelemetryTransceiver != null)
				{
					m_iTelemetryTransceiver.ClearCurrentTransaction();
				}
			}

			// The unsolicited-telemetry worker is stopped before the removal event and the base
			// shutdown.
			m_UnsolicitedTelemetryQueue.Shutdown();

			this.PublishCommandSequenceEvent(CommandSequenceState.Deleted, "Deleted");
			base.ShutDown();
		}
		#endregion
		#region property access

		/// <summary>
		/// Get Current Settings property of type, casted for convenience.
		/// </summary>
		/// <returns></returns>
		public BeaconProperties GetCurrentSettings()
		{
			return CurrentSettings;
		}

		/// <summary>
		/// Get Desired Settings property of type, casted for convenience
		/// </summary>
		/// <returns></returns>
		public BeaconProperties GetDesiredSettings()
		{
			// Returns null when the desired properties are not BeaconProperties.
			return m_DesiredDeviceProperties as BeaconProperties;
		}

        /// <summary>
        /// Base beacons report false, and the matching interface accessor below returns null.
        /// </summary>
        public virtual bool IsType4Beacon()
        {
            return false;
        }

        public virtual IType4Device GetType4DeviceInterface()
        {
            return null;
        }

		/// <summary>
		/// Reports what type of beacon we are managing
		/// </summary>
		public TelemetryCapabilities TelemetryCapabilities
		{
			get
			{
				return m_telemetryCapabilities;
			}
		}

		/// <summary>
		/// Count of bad ranges in pulse position mode - not tracked at this level
		/// </summary>
		public virtual int NanoTranponderBadRangeCountInPpm
		{
			get
			{
				// Always 0 here, and the setter discards the value.
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Give Strong typed access to the current properties for a beacon
		/// </summary>
		internal BeaconProperties CurrentSettings
		{
			//
			// Current Settings - all sorts of translations and inspections
			//
			get
			{
				// Each read copies the telemetry transceiver's UID onto the current properties
				// when they have none yet. A beacon created without that reference therefore picks
				// it up once a transceiver with a UID is attached, and an existing value is never
				// overwritten.
				BeaconProperties _CurrentProperties = m_CurrentDeviceProperties as BeaconProperties;
				if(_CurrentProperties != null)
				{
					if(this.TelemetryTransceiver != null)
					{
						if(this.TelemetryTransceiver.GetCurrentSettings() != null)
						{
							//
							// by default the beacon telemetry transceiver UID will be a nulluid, if the beacon gets setup without 
							// a reference that tells us what it's communicating with, but the XML file contains an ID for the 
							// telemetry transceiver (e.g. pop-up buoy)
							//
							if(this.TelemetryTransceiver.GetCurrentSettings().DeviceUID != null)
							{
								if(_CurrentProperties.TelemetryTranceiver == null)
								{
									_CurrentProperties.TelemetryTranceiver = this.TelemetryTransceiver.GetCurrentSettings().DeviceUID;
								}
							}
						}
					}
				}

				return _CurrentProperties;
			}
			set
			{
				m_CurrentDeviceProperties = value;
			}
		}

		/// <summary>
		/// Give Strong typed access ot the desired properties for a beacon
		/// </summary>
		public BeaconProperties DesiredSettings
		{
			get
			{
				return m_DesiredDeviceProperties as BeaconProperties;
			}
			set
			{
				m_DesiredDeviceProperties = value;
			}
		}

		/// <summary>
		/// Strongly type the current state for easy access - CurrentState is a property on the base class which requires casting.
		/// </summary>
		internal BeaconState CurrentState
		{
			get 
			{
				return m_BeaconState;
			}
			set
			{
				m_BeaconState = value;
			}
		}
		#endregion
		#region command sequencing
		/// <summary>
		/// Allow the current command sequence stage to be ignored before being detailed
		/// </summary>
		public override void Ignore()
		{
			// Ignore and Retry act only when the same request is not already pending, so repeated
			// requests publish a single event.
			if (m_IgnoreRetryCancel != null && m_IgnoreRetryCancel.CurrentRequest() != IgnoreRetryCancel.RequestState.Ignore)
			{
				m_IgnoreRetryCancel.Ignore();
				PublishCommandSequenceEvent(CommandSequenceState.Cancelled, "Ignoring Command");
			}
		}


		/// <summary>
		/// Allow the current command sequence to be retried
		/// </summary>
		public override void Retry()
		{
			if (m_IgnoreRetryCancel != null && m_IgnoreRetryCancel.CurrentRequest() != IgnoreRetryCancel.RequestState.Retry)
			{
				m_IgnoreRetryCancel.Retry();
				PublishCommandSequenceEvent(CommandSequenceState.Cancelled, "Retrying command");
				
			}
		}

		/// <summary>
		/// Cancel the command sequence, and publish the cancellation state
		/// </summary>
		public override void Fail()
		{
			// The running command is cancelled first so a blocking call can return, and then
			// cancellation is requested. The message depends on the request state read afterwards.
			// When transceiver settings exist, it quotes the telemetry wait as whole seconds.
			if (m_IgnoreRetryCancel != null)
			{
				//o bottle out of a blocking call
				if (m_CurrentCommand != null)
				{
					m_CurrentCommand.Cancel();
				}

				m_IgnoreRetryCancel.Cancel();

				if (m_IgnoreRetryCancel.CurrentRequest() == IgnoreRetryCancel.RequestState.Cancel && m_CurrentCommand != null)
				{
					String sCancellationMessage = "Command cancelling";
					if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings() != null)
					{
						sCancellationMessage = String.Format("Command will be cancelled within {0} seconds", (int)((ITransceiverProperties)m_iTelemetryTransceiver.GetCurrentSettings()).TelemetryWait);
					}

					PublishCommandSequenceEvent(CommandSequenceState.Cancelled, sCancellationMessage);
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Cancelled, "Finished|");
				}
			}
			else
			{
				// Without an ignore/retry/cancel object, the beacon is reported removed.
				PublishCommandSequenceEvent(CommandSequenceState.Deleted, "Finished|");
			}
		}
		#endregion
		#region properties exposed for GUI level access
		/// <summary>
		/// Get or set info on last update
		/// </summary>
		public PCInstrumentTime LastUpdateTime
		{
			get
			{
				return m_LastUpdateTime;
			}
			set
			{
				m_LastUpdateTime = value;
			}
		}
		#endregion
		#region command execution
		/// <summary>
		/// Execute commands - modified to single thread access and provide below error cover
		/// </summary>
		/// <param name="Commands"></param>
		public override bool ExecuteCommands(List<Command> Commands, bool bProvideClientFeedback = false)
		{
			//
			// Is the beacon communicating yet, if not wait until you know whether it does not exist...
			//
			if(m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised == false)
			{
				// A transceiver that is not yet initialised refuses the whole batch before the
				// lock is taken.
				return false;
			}

            bool bCommandExecutedSuccessfully = false;

            // Commands run only while the device runs or a user disable request is pending. A
            // stopped device and an empty batch both report success without sending anything.
            if (m_bDeviceRunning || CurrentSettings.m_bUserDisableBeaconRequest)
            {
                if (Commands.Count > 0)
                {
                    // The write lock keeps a second batch from any thread from starting on this
                    // beacon mid-transaction.
                    using (m_BeaconTransactionLock.EnterWrite())
                    {
                        try
                        {
                            //
                            // Keep somebody from using the blocking transaction call once we have entered here - at which point the current transaction will be null
                            // so we need another marker for in a blocking transaction.
                            //
                            if (this.InterrogateChannel != null)
                            {
                                // The event is reset only when an interrogate channel is set. It
                                // is set again after the lock is released, on every path.
                                this.m_notInBlockingTransaction.Reset();
                            }

                            if (m_iTelemetryTransceiver != null)
                            {
                                // Telemetry settings are pushed before each batch, and the
                                // transceiver's initialised state is checked again after the push.
                                this.UpdateTelemetryDevice();

                                if (TelemetryTransceiver.IsInitialised)
                                {
                                    bCommandExecutedSuccessfully = base.ExecuteCommands(Commands, bProvideClientFeedback);
                                }
                            }
                        }
                        catch (Exception _Ex)
                        {
                            // Exceptions are logged, and the batch keeps whatever result it had
                            // before the throw.
                            Ixmebex.Helpers.WindowsEvent.Log(_Ex);
                        }
                    }
                }
                else
                {
                    bCommandExecutedSuccessfully = true;
                }
            }
            else //if beacon is stopped
            {
                bCommandExecutedSuccessfully = true;
            }

			this.m_notInBlockingTransaction.Set();
			return bCommandExecutedSuccessfully;
		}

		/// <summary>
		/// Override the basic execute command to provide the telemetry transceiver for types 4,5,6 for now.
		/// </summary>
		/// <param name="DeviceCommand"></param>
		/// <returns></returns>
		public override bool ExecuteCommand(Command DeviceCommand)
		{
			//
			// Multi-Tasking - for type VI the transceiver and beacon are the same device, so specific reservation actions are required.
			//
			bool bResult = false;

			// With transmission disabled, every command reports success so that ranging can start.
			if(Device_Base.TransmitAllowed() == false)
			{
				//
				// With Interrogation disabled, we must return success at the beacon level to start ranging.
				//
				return true;
			}

			// Ensure there are no existing transactions in the transceiver. If not, the beacon has the exclusive mode.
			ITransceiver _Transceiver = TelemetryTransceiver;
			// If the transceiver is missing or already held in exclusive mode, the command is not
			// run and false is returned.
			if (_Transceiver != null && _Transceiver.AcquireExclusiveMode())
			{

				try
				{
					// TypeIV and GDT commands are pointed at this beacon's telemetry transceiver
					// just before running. Other command types keep their own.
					if (DeviceCommand is TypeIVCommandSet._TypeIV_Command)
					{
						((TypeIVCommandSet._TypeIV_Command)DeviceCommand).Transceiver = TelemetryTransceiver;
					}
					else if (DeviceCommand is GDT_Command)
					{
						((GDT_Command)DeviceCommand).Transceiver = TelemetryTransceiver;
					}

					bResult = base.ExecuteCommand(DeviceCommand);
				}
				catch (Exception e)
				{
					Ixmebex.Helpers.WindowsEvent.Log(e);
				}
				finally
				{
					// Exclusive mode is released in finally, after success, failure or an
					// exception.
					_Transceiver.ReleaseExclusiveMode();
				}
			}

			return bResult;
		}
		#endregion
		#region property access and accessors
		/// <summary>
		/// Flag used to stop features during startup before a beacon has been fully created. This will be set true after InitialiseDevice()
		/// at which time we can rethink the sensor report needs based on this flag afresh
		/// </summary>
		public bool IsFullyCreated
		{
			get
			{
				return m_bIsFullyCreated;
			}
			set
			{
				m_bIsFullyCreated = value;
			}
		}

		/// <summary>
		/// Mark the last time batteries were checked - perhaps we take measurements between ranging transacions,
		/// but have no wish to do this for example every round when doing DPT rounds with WSM beacons.
		/// </summary>
		public CommonTime LastBatteryCheckTime
		{
			get
			{
				return m_LastBatteryCheckTime;
			}
			set
			{
				m_LastBatteryCheckTime = value;
			}
		}

		/// <summary>
		/// Use this flag as a lightweight way of synchronising tilt switches and sensor reports with the wet beacon vs pausing and taking action directly.
		/// </summary>
		public bool SkipTelemetry
		{
			get
			{
				return m_bSkipTelemetry;
			}
			set
			{
				m_bSkipTelemetry = value;
			}
		}
		#endregion
		#region Measurement and Sensor Polling
		/// <summary>
		/// Set the sensor measurement update rate
		/// </summary>
		/// <param name="dUpdateRateInsecs"></param>
		public void SetSensorUpdateRate(double dUpdateRateInsecs)
		{
			GetCurrentSettings().SensorUpdaterate = dUpdateRateInsecs;
		}

		/// <summary>
		/// Returns the last update time of the sensors being polled
		/// </summary>
		/// <returns></returns>
		public double GetSensorUpdateRate()
		{
			return GetCurrentSettings().SensorUpdaterate;
		}

        /// <summary>
        /// Base beacons have no synchronous sensor read: measurements is null and the result false.
        /// The asynchronous and Aquadopp variants below are likewise empty at this level.
        /// </summary>
        public virtual bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
        {
            measurements = null;
            return false;
        }

        public virtual void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            return;
        }

        public virtual bool StartOrReadAquadoppSynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements)
        {
            measurements = null;
            return false;
        }

        public virtual void StartOrReadAquadoppAsynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            return;
        }

		/// <summary>
		/// virtual for derived classes to set there own flags
		/// </summary>
		/// <param name="eSensorType"></param>
		public virtual void EnableSensor(SensorType eSensorType)
		{
		}

		/// <summary>
		/// virtual for derived classes to set there own flags
		/// </summary>
		/// <param name="eSensorType"></param>
		public virtual void DisableSensor(SensorType eSensorType)
		{
		}
		#endregion

		#region Unsolicited telemetry handling
		/// <summary>
		/// Check telemetry to see if a list of unsolicited events need handling
		/// </summary>
		/// <param name="sTelemetryData"></param>
		public Boolean UnsolicitedTelemetryHandler(string sTelemetryData)
		{
			Boolean bSuccess = false;
			try
			{
				//
				// Dispatch out to the appropriate AvCommands decoders to synchronise this beacon's state with the wet beacon
				//
				foreach (Command  _Command in m_TelemetryCommands)
				{
					// Each saved telemetry command is offered the message, and every CS_Command
					// parses any text containing CS. If several matching commands are saved, each
					// parses the same text.
					if (sTelemetryData.Contains("CS") && _Command is TypeIVCommandSet.CS_Command)
					{
						_Command.Parse(sTelemetryData);
					}

					// Among SENS messages, only those that also contain RR or SMS reach the
					// SENS_Command parsers.
					if (sTelemetryData.Contains("SENS"))
					{
						//
						// don't handle anything but SMS and RR statuses
						//
						if ((sTelemetryData.Contains("RR") || sTelemetryData.Contains("SMS")))
						{
							if (_Command is TypeIVCommandSet.SENS_Command)
							{
								_Command.Parse(sTelemetryData);
							}
						}
					}
				}
				// Success means no parser threw. Text that matched nothing still returns true.
				bSuccess = true;
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return bSuccess;
		}

		/// <summary>
		/// Queue unsolicited responses for the thread which will act on them.  Otherwise, unsolicited responses will block the main 
		/// telemetry thread, which is also performing this operation and is already waiting for the beacon.
		/// </summary>
		/// <param name="sTelemetry"></param>
		public void DecodeTelemetry(string sTelemetry)
		{
			// Queuing returns at once, and UnsolicitedTelemetryHandler processes the text later on
			// the queue's thread.
			m_UnsolicitedTelemetryQueue.QueueItem(sTelemetry);
		}
		#endregion
		#region Widebandwidth Modem
		/// <summary>
		/// Wideband interrogation is supported.
		/// </summary>
		public bool HasWidebandWakeUp
		{
			get
			{
				return m_bHasWidebandWakeUp;
			}
			set
			{
				m_bHasWidebandWakeUp = value;
			}
		}
		#endregion

        #region Superclass observables

        /// <summary>
        /// Returns Clone() of the latest pitch/roll/heading reading from current settings. It
        /// returns null when there are no settings or no reading.
        /// </summary>
        public override IDataItem GetObservation(IDataItem iDI, ITimeConverter timeConverter)
        {
            IDataItem iReturnDI = null;

            BeaconProperties bp = this.GetCurrentSettings();
            if (bp != null)
            {
                iReturnDI = bp.MostRecentPitchRollHeadingSensorReading;
				if (iReturnDI != null)
				{
					iReturnDI = iReturnDI.Clone();
				}
            }

            return iReturnDI;
        }

        #endregion

        #region manual command
        /// <summary>
        /// Sends the text at once as Encoding.Default bytes through TransmitData.
        /// </summary>
        public void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeout = 30000)
        {
            TransmitData(Encoding.Default.GetBytes(sCommand));
        }

        /// <summary>
        /// Broadcast to beacon control panel events ManualCommand delegate
        /// </summary>
        public override void BroadcastToManualCommandTool(string sReply)
        {
            // The reply is forwarded, stamped with the PC clock, only when a manual command tool
            // has subscribed.
            if (m_ManualCommandDelegate.SubscriberCount > 0)
            {
                m_ManualCommandDelegate.Fire(this, new ManualCommandReplyEventArgs(sReply, PCInstrumentTime.Now, true));
            }
        }
        #endregion
    }
}
