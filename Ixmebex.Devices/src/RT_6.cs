/*
 * Controls one acoustic positioning beacon by building lists of TypeIVCommandSet commands and
 * running them through ExecuteCommands on the telemetry transceiver held in
 * m_iTelemetryTransceiver. Most public requests hand a worker method to AsyncMethodInvoker or a
 * thread. The worker publishes Executing, Finished or Exception sequence events. A matching
 * callback then calls EndInvoke and broadcasts a fresh property copy when the worker succeeded.
 * Two property sets are shared: DesiredSettings collects requested changes and CurrentSettings
 * holds what the beacon is taken to have, and AsyncApply and UpdateBeaconConfiguration move
 * flagged values from the first to the second. Several workers serialise on m_BeaconBaseStateLock,
 * and m_bReset records whether the identification and override-reset steps still have to run on
 * the next non-commit apply.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Xml;
using System.Reflection;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Devices.Transceivers.RangingDisseminator;
using Ixmebex;
	public class RT_6:Bellerophon_base, Ixmebex.DeviceManager.TransceiverInterface.IType4Device
	{
		/// <summary>
		/// Flags enum in which every member is a distinct bit, so actions can be OR-ed together and
		/// tested separately. For example, PublishCommandSequenceEvent_Finished |
		/// PublishOperationStatus_Operational gives 3, and Nothing (0) has no bit set.
		/// </summary>
		[Flags()]
		private enum WhatToDo : uint {
			Nothing = 0,
			PublishCommandSequenceEvent_Finished = 1,
			PublishOperationStatus_Operational = 2,
			SetDeviceCapabilityAndStatus_Ranging_GOOD = 4,
			PublishAlarm_BeaconTilted_RAISE = 8,
			PublishAlarm_BeaconTilted_CLEAR = 0x10,
			PublishCommandSequenceEvent_FinishedWidthError_NoRetryRequired_NO_TELEMETRY = 0x20,
			PublishCommandSequenceEvent_FinishedWidthError_NoRetryRequired_FAILED_TO_UPDATE = 0x40
		}
		
		/// <summary>
		/// Opened once for the type and shared by every instance. Both the system index below and
		/// the default operating depth in UpdateTelemetryDevice are read through it.
		/// </summary>
		private static readonly Ixmebex.ApplicationSettings.ApplicationSerializer s__ApplicationSettings = 
		                                        Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
		
		/// <summary>
		/// When false, the next non-commit apply in UpdateBeaconConfiguration appends the
		/// identification commands and the SC_Command that carries eResetBatteryOverrideFlag. Load
		/// and every successful apply set it to true, and ResetDefaults sets it back to false.
		/// </summary>
		protected bool m_bReset;
		 
		protected Ixmebex.Helpers.InstrumentTime m_LastUnitStatusCheckTime = 
		                                        Ixmebex.Helpers.InstrumentTime.MinValue;
		
		/// <summary>
		/// Read when each instance is built. The setting is a string defaulting to "1", and
		/// Convert.ToInt32 throws if it is not an integer, which fails construction. Zero selects
		/// the common channels in the constructor, while values above zero gate the multi-user
		/// SUB_Command paths and index VirtualBeaconCollection.
		/// </summary>
		private readonly int m_nSystemIndex = System.Convert.ToInt32
		                                        (s__ApplicationSettings.GetSettingsData
		                                         ("DeviceManager", "SystemIndex", "1"));
		
		/// <summary>
		/// Passes everything to the base class and then builds this model's default properties.
		/// m_nSystemIndex is already set here because field initializers run before the constructor
		/// body.
		/// </summary>
		public RT_6(Device device, 
			Ixmebex.UID.DeviceUID DeviceUID,
			Ixmebex.Communication.ICommunicationDevice iCommsDevice, 
			Ixmebex.Generic.DataTypes.Primitives.SuperDelegate PropertyUpdatedDelegate, 
			Ixmebex.Generic.DataTypes.Primitives.SuperDelegate commandSequenceStateChangedDelegate,
			Ixmebex.Generic.DataTypes.Primitives.SuperDelegate operationalStatusChangedDelegate,
			Ixmebex.Time.ITimeProvider itp):
			base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			// Starts from factory defaults for this device and overrides them below. Everything
			// set here also ends up in DesiredSettings, because the clone is taken last.
			CurrentSettings = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>
				                    (DeviceUID);

			CurrentSettings.AddressingType = AddressingType.Compatt6;
			CurrentSettings.SetDefaultPowerAndGain(true, 
				DeviceGeneration.Six, 
				TransducerType.Omni, null);
			
			// Only system index 0 switches both the interrogate and reply channels to Common_1 in
			// the low wideband band. Any other index keeps the channels from the factory defaults.
			if (m_nSystemIndex == 0) {
				CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Common_1, 
					Frequency_Band.LOW_BAND);
				CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Common_1, 
				                                                                 Frequency_Band.LOW_BAND);
			}
			// Same value that SetDefaultDetectionLevel picks for addresses 101 to 1514.
			CurrentSettings.DetectionLevel = 48;
			CurrentSettings.Validationlevel = 48;
			CurrentSettings.BeaconReceiveGain = Gain_Levels.Max;
			CurrentSettings.TurnAroundTime = 80;
			CurrentSettings.ActivityTime = 15;
			// Eight selectable receive gains from 0 to 70 in steps of 10.
			CurrentSettings.ReceiveGainList = new List<int>{0, 10, 20, 30, 40, 50, 60, 70};
			CurrentSettings.HasTelemetry = true;

			CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);
			CurrentSettings.HasNoResponderFunctionality = true;
			CurrentSettings.TelemetryPower 		= Telemetry_Power.High;
			CurrentSettings.BeaconStyle			= BeaconStyle.Unknown;
			CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.ShortPulse;
			CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.ShortPulse;
			// Cloned after every assignment, so desired and current start with the same values.
			// The as cast yields null if Clone returns anything other than LPTBeaconProperties.
			DesiredSettings = CurrentSettings.Clone() as LPTBeaconProperties;
		}
		
		public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
		{
			return BeaconTelemetrySchemes.Receive(CurrentSettings);
		}

		public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
		{
			return BeaconTelemetrySchemes.Transmit(CurrentSettings);
		}

		public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
		{

			// Replaces the caller's list with the individual and common wideband interrogate
			// channels for the requested band.
			InterrogateChannels = FrequencyChart.GetChannelsOfType(new Type[] { typeof(WidebandIndividualInterrogateChannel), 
			                                                       typeof(WidebandCommonInterrogateChannel) }, 
			                                                       band);
				
			// Common_1 in the low wideband band is appended whatever band was asked for, so it is
			// always offered.
			InterrogateChannels.Add(
				FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Common_1, Frequency_Band.LOW_BAND));

            return InterrogateChannel;
		}
		
		public override IChannel GetReplyChannel(IChannel iIntChannel, 
		                                         ref List<IChannel> iReplyChannel)
		{
			// Both arguments are ignored; the result is whatever reply channel CurrentSettings
			// holds.
			return CurrentSettings.ReplyChannel;
		}
		
		public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, 
		                                         ref List<double> dTurnAroundTimes )
		{
            // Fills the caller's list with the allowed turnaround times 80, 120, ... 640, which is
            // (640 - 80) / 40 + 1 = 15 values. It appends, so entries already in the list are
            // kept, and a null list is skipped.
            if (dTurnAroundTimes != null)
            {
                for(double dTAT = 80; dTAT <= 640; dTAT += 40)
                {
                    dTurnAroundTimes.Add(dTAT);
                }
            }
            // The value returned is the current setting, not a choice made from the list.
            return CurrentSettings.TurnAroundTime;
      	}
		
		public override Ixmebex.DeviceManager.BeaconInterface.BeaconProperties ResetDefaults()
		{
			IType4Properties beaconProperties = CurrentSettings as IType4Properties;

			// Minimum times make the next battery and update checks behave as if none had ever
			// run.
			m_LastBatteryCheckTime = CommonTime.MinValue;
			m_LastUpdateTime = PCInstrumentTime.MinValue;
			
			beaconProperties.SetFixedStatusCompleteFlag(false);
			
			BeaconProperties outdatedProperties = null;
			
			// Returns a copy rather than the live settings. The copy is flagged fully modified so
			// every value counts as changed, and it stays null when the copy is not
			// BeaconProperties.
			outdatedProperties = GetPropertiesCopy() as BeaconProperties;
			
			if (outdatedProperties != null)
			{
				outdatedProperties.SetModifiedProperties(DevicePropertyModified.All);
			}
			
			// Clearing m_bReset makes the next non-commit apply send the identification commands
			// and the battery override reset again.
			m_bReset = false;
			return outdatedProperties;
		}
		
		/// <summary>
		/// Runs AsyncEnableSensor through the invoker and returns at once; EnableSensorCallback
		/// receives the boolean result.
		/// </summary>
		public override void EnableSensor(SensorType eSensorType)
		{
			GenericDelegate<SensorType, bool> deleg = new GenericDelegate<SensorType, bool>(AsyncEnableSensor);
			AsyncCallback callback = new AsyncCallback(EnableSensorCallback);
			AsyncMethodInvoker<SensorType, bool> invoker = new AsyncMethodInvoker<SensorType, bool>(eSensorType,
			                                                                                        deleg,
			                                                                                        callback);
			if(invoker != null)
			{
				invoker.Execute();
			}
		}
		
		/// <summary>
		/// Recovers the worker delegate from the remoting AsyncResult in order to call EndInvoke.
		/// EndInvoke rethrows any exception the worker raised, and that exception is only logged.
		/// </summary>
		internal void EnableSensorCallback(IAsyncResult ia)
		{
			System.Runtime.Remoting.Messaging.AsyncResult ar = (AsyncResult)ia;
			if(ar != null)
			{
				GenericDelegate<SensorType, bool> deleg = (GenericDelegate<SensorType,bool>)ar.AsyncDelegate;
				if(deleg != null)
				{
					try
					{
						if (deleg.EndInvoke(ia))
						{
							BeaconProperties beaconProperties = GetPropertiesCopy() as BeaconProperties;
							if (beaconProperties != null)
							{
								beaconProperties.AreAnyPropertiesModified();
							}
						}
					}
					catch (Exception e)
					{
						WindowsEvent.Log(e.ToString());
					}
				}
			}
		}
		
		/// <summary>
		/// Keeps the flags in step with the outcome. SensorUpdatesEnabled is set before sending and
		/// rolled back if the SENS_Command fails, and GyroHRPEnabled is held false until success.
		/// The property copy is broadcast on both outcomes, but Operational and Finished are
		/// published only on success.
		/// </summary>
		internal bool AsyncEnableSensor(SensorType eSensorType)
		{
			bool bOK = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Enabling Lodestar");
			
			// Set before ExecuteCommands runs. The else branch restores it to false if the command
			// fails.
			CurrentSettings.SensorUpdatesEnabled = true;
			
			TypeIVCommandSet.SENS_Command enable = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, 
			                                                                         this, false, true, true);
			
			CurrentSettings.GyroHRPEnabled = false;
			
			if (ExecuteCommands(new List<Command>(){enable}))
			{
				bOK = true;
				CurrentSettings.GyroHRPEnabled = true;
			}
			else
			{
				CurrentSettings.SensorUpdatesEnabled = false;
			}
			
			// Broadcast whatever the outcome, so clients also see the rolled-back flags after a
			// failure.
			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
			                                                                GetPropertiesCopy()));

			if(bOK == true)
			{
				PublishOperationalStatus(OperationalStatus.Operational);
				PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
				                            "Finished");
			}
			
			return bOK;
		}
		
		public override void DisableSensor(SensorType eSensorType)
		{
			GenericDelegate<SensorType, bool> deleg = new GenericDelegate<SensorType, bool>(AsyncDisableSensor);
			AsyncCallback callback = new AsyncCallback(DisableSensorCallback);
			AsyncMethodInvoker<SensorType, bool> invoker = new AsyncMethodInvoker<SensorType, bool>(eSensorType,
			                                                                                        deleg,
			                                                                                        callback);
			if(invoker != null)
			{
				invoker.Execute();
			}
		}
		
		/// <summary>
		/// Broadcasts again only when the worker succeeded; the worker itself has already broadcast
		/// once on either outcome.
		/// </summary>
		internal void DisableSensorCallback(IAsyncResult ia)
		{
			System.Runtime.Remoting.Messaging.AsyncResult ar = (AsyncResult)ia;
			if(ar != null)
			{
				GenericDelegate<SensorType, bool> deleg = (GenericDelegate<SensorType,bool>)ar.AsyncDelegate;
				if(deleg != null)
				{
					try
					{
						if (deleg.EndInvoke(ia))
						{
							BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
							                                                                GetPropertiesCopy()));
						}
					}
					catch (Exception e)
					{
						WindowsEvent.Log(e.ToString());
					}
				}
			}
		}
		
		/// <summary>
		/// Mirror of AsyncEnableSensor. SensorUpdatesEnabled is cleared first and restored to true
		/// if the SENS_Command fails.
		/// </summary>
		internal bool AsyncDisableSensor(SensorType eSensorType)
		{
			bool bOK = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Disabling Lodestar");
			
			CurrentSettings.SensorUpdatesEnabled = false;
			
			TypeIVCommandSet.SENS_Command disable = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, 
			                                                                          this, false, true, true);
			
			if (ExecuteCommands(new List<Command>(){disable}))
			{
                // On success both tilt alarms are set to Flashing and the gyro status ends as
                // "Off".
                PublishAlarm(DeviceAlarms.UnitTiltTooShallow_ALM_2115, DeviceAlarmState.Flashing);
				PublishAlarm(DeviceAlarms.UnitTiltTooSteep_ALM_2114, DeviceAlarmState.Flashing);

				bOK = true;
                CurrentSettings.GyroSensorStatus = "";
                CurrentSettings.GyroSensorStatus = "Off";
				CurrentSettings.GyroHRPEnabled = false;
			}
			else
			{
				CurrentSettings.SensorUpdatesEnabled = true;
			}
			
			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
			                                                                GetPropertiesCopy()));

			if(bOK == true)
			{
				PublishOperationalStatus(OperationalStatus.Operational);
				PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
				                            "Finished");
			}
			return bOK;
		}
		
		/// <summary>
		/// Packs the release type and feedback flag into a ReleaseObject for AsyncRelease. The
		/// return is the invoker's Execute value, and ReleaseCallback later reports the command
		/// outcome.
		/// </summary>
		public override bool Release(ReleaseType releaseType, bool bEmergency = false,  
		                             Beacon_Address beaconAddress = null, bool provideClientFeedback = true)
		{
			bool bRetVal = false;
			GenericDelegate<Compatt6.ReleaseObject, bool> deleg = new GenericDelegate<Compatt6.ReleaseObject, bool>(AsyncRelease);
			AsyncCallback callback = new AsyncCallback(ReleaseCallback);
			AsyncMethodInvoker<Compatt6.ReleaseObject, bool> invoker = new AsyncMethodInvoker<Compatt6.ReleaseObject, bool>(
				                                  new Compatt6.ReleaseObject(releaseType, provideClientFeedback),
				                                  deleg,
				                                  callback);
			if(invoker != null)
			{
				bRetVal = invoker.Execute();
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Completion handler for AsyncRelease. EndInvoke rethrows any worker exception, and that
		/// exception is logged.
		/// </summary>
		internal void ReleaseCallback(IAsyncResult ia)
		{
			System.Runtime.Remoting.Messaging.AsyncResult ar = (AsyncResult)ia;
			if(ar != null)
			{
				GenericDelegate<Compatt6.ReleaseObject, bool> deleg = (GenericDelegate<Compatt6.ReleaseObject,bool>)ar.AsyncDelegate;
				if(deleg != null)
				{
					try
					{
						// The Release-flagged copy is broadcast only on success. The remote
						// Release request is then always reported with its true or false outcome,
						// so remote requesters also hear about failures.
						bool valueReturned = deleg.EndInvoke(ia);
						if (valueReturned)
						{
							CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Release);
							BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
							                                                                GetPropertiesCopy()));
						}
						BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), 
						                                                         GetPropertiesCopy(), 
						                                                         RemoteRequestType.Release, 
						                                                         valueReturned));
					}
					catch (Exception e)
					{
						WindowsEvent.Log(e.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when Arm and Release have both executed. If the beacon ID is "Unknown"
		/// or the fitted release type is Unknown, it first runs one identification command and then
		/// uses the ReleaseFitted value held afterwards, not the caller's release type. Otherwise
		/// it arms and releases with the caller's type straight away.
		/// </summary>
		internal bool AsyncRelease(Compatt6.ReleaseObject releaseObject)
		{
			if (releaseObject == null)
			{
				return false;
			}

			bool provideClientFeedback = releaseObject.ProvideClientFeedback;
			ReleaseType releaseType = releaseObject.ReleaseType;
			bool bRetVal = false;
			
			// We will store our global sequence state here so we can restore it later.
			// The purpose of this is to prevent a tick being written for a release sequence... see WI4072.
			CommandSequenceState origCommandSequenceState = m_eCommandSequenceState;
			
			if (m_iTelemetryTransceiver != null)
			{
				// Navigation commands stay disabled while the release sequence runs and are turned
				// back on after it.
				m_iTelemetryTransceiver.DisableNavigationCommands = true;
				
				List<Command> telemetryCLL = new List<Command>();
				
				// Identify beacon... see WI2752
				if (CurrentSettings.BeaconID == "Unknown" || 
				    CurrentSettings.ReleaseFitted == ReleaseType.Unknown)
				{
                    // Try fetch settings
                    if (CurrentSettings.TransmitTelemetrySpeed != Transmit_Telemetry.ShortPulse 
                        || CurrentSettings.ReleaseFitted == ReleaseType.Unknown)
                    {
                        // Fetch settings
                        telemetryCLL.Add(new TypeIVCommandSet.FS_Command(
                                            m_iTelemetryTransceiver, this, false));
                    }
                    else
                    {
                        // Reached only when the ID is "Unknown", the release type is already known
                        // and transmit telemetry is ShortPulse. In that case an SC_Command is sent
                        // instead of an FS_Command.
                        telemetryCLL.Add(new TypeIVCommandSet.SC_Command(
                                            m_iTelemetryTransceiver, this, false, false, false));
                    }

					// If this first command fails, nothing is armed and the sequence ends in
					// Exception.
					if (ExecuteCommands(telemetryCLL, 
					                   provideClientFeedback))
					{
						// A fitted type of None stops here with Finished and a false return;
						// nothing is armed.
						if (CurrentSettings.ReleaseFitted != ReleaseType.None)
						{
							// Try and handle the instance where there is a comma concatenatenation in the string parameter
							ReleaseType rt;
							// ReleaseFitted can hold a value that is not a single named member,
							// such as a combination whose ToString is "A, B". Splitting on commas
							// and parsing the first part, "A", turns it into one defined type
							// before arming.
							if (Enum.IsDefined(typeof(ReleaseType), CurrentSettings.ReleaseFitted) == false)
							{
								string[] asVals = CurrentSettings.ReleaseFitted.ToString().Split(new char[]{','});
								rt = (ReleaseType)Enum.Parse(typeof(ReleaseType), asVals[0]);
							}
							else
							{
								rt = CurrentSettings.ReleaseFitted;
							}
							
							// The identification command is cleared, so only the two REL_Commands
							// run in the second batch, with Arm ahead of Release.
							telemetryCLL.Clear();
							telemetryCLL.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, 
							                                                  TypeIVCommandSet.ReleaseCommand.Arm, rt));

							telemetryCLL.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, 
							                                                  TypeIVCommandSet.ReleaseCommand.Release, rt));
							
							if (ExecuteCommands(telemetryCLL, provideClientFeedback))
							{
								bRetVal = true;
								PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
								                            "Command sequence complete");
							}
							else
							{
								PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
								                            "Failed to release");
							}
						}
						else
						{
							PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, 
							                            "No release mechanism found");
						}
					}
					else
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, 
						                            "Failed to identify beacon - process aborted");
					}
				}
				else
				{
					// Identity is already known, so the caller's release type is used directly,
					// again with Arm before Release.
					telemetryCLL.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, 
					                                                  TypeIVCommandSet.ReleaseCommand.Arm, releaseType));
					telemetryCLL.Add(new TypeIVCommandSet.REL_Command(m_iTelemetryTransceiver, this, false, 
					                                                  TypeIVCommandSet.ReleaseCommand.Release, releaseType));
					
					if (ExecuteCommands(telemetryCLL, provideClientFeedback))
					{
						bRetVal = true;
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
						                            "Command sequence complete");
					}
					else
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
						                            "Failed to release");
					}
				}
				m_iTelemetryTransceiver.DisableNavigationCommands = false;
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
				                            "No telemetry transceiver");
			}
			
			// Restore the global sequence state.
			m_eCommandSequenceState = origCommandSequenceState;
			return bRetVal;
		}
		
		/// <summary>
		/// Runs AsyncBatteryTiltOverride through the invoker. BatteryTiltOverrideCallback flags
		/// BatteryTiltFlagOverride and broadcasts only on success.
		/// </summary>
		public override bool BatteryTiltOverride(bool provideClientFeedback = true)
		{
			bool bRetVal = false;
			GenericDelegate<bool, bool> deleg = new GenericDelegate<bool, bool>(AsyncBatteryTiltOverride);
			AsyncCallback callback = new AsyncCallback(BatteryTiltOverrideCallback);
			AsyncMethodInvoker<bool, bool> invoker = new AsyncMethodInvoker<bool, bool>(provideClientFeedback,
			                                                                            deleg,
			                                                                            callback);
			if(invoker != null)
			{
				bRetVal = invoker.Execute();
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Completion handler; a worker exception rethrown by EndInvoke is only logged.
		/// </summary>
		internal void BatteryTiltOverrideCallback(IAsyncResult ia)
		{
			System.Runtime.Remoting.Messaging.AsyncResult ar = (AsyncResult)ia;
			if(ar != null)
			{
				GenericDelegate<bool, bool> deleg = (GenericDelegate<bool,bool>)ar.AsyncDelegate;
				if(deleg != null)
				{
					try
					{
						if (deleg.EndInvoke(ia))
						{
							CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BatteryTiltFlagOverride);
							BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
							                                                                GetPropertiesCopy()));
						}
					}
					catch (Exception e)
					{
						WindowsEvent.Log(e.ToString());
					}
				}
			}
		}
		
		/// <summary>
		/// Sends one SC_Command with eBatteryOverrideFlag. On success it publishes Finished, sets
		/// the tilted alarm to Flashing and marks BatteryTiltFlagOverride true on the current
		/// settings. All of this happens before the callback broadcasts, so the broadcast copy
		/// already carries the flag. UpdateBeaconConfiguration sends the matching
		/// eResetBatteryOverrideFlag command while m_bReset is false.
		/// </summary>
		internal bool AsyncBatteryTiltOverride(bool provideClientFeedback)
		{
			bool bRetVal = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Setting battery/tilt override");

			if (m_iTelemetryTransceiver != null)
			{
				TypeIVCommandSet.SC_Command setBatteryAndTiltOverride = 
                    new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver,
						this, false, 
						TypeIVCommandSet.SC_Command.SCParameter.eBatteryOverrideFlag, false, false);
				                                                                                 
				List<Command> telemetryCLL = new List<Command>{setBatteryAndTiltOverride};

				if (ExecuteCommands(telemetryCLL, 
				                    provideClientFeedback))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");

					BeaconProperties currentSettings = GetCurrentSettings();
					PublishAlarm(DeviceAlarms.BeaconTilted_ALM_2118, DeviceAlarmState.Flashing);
					if (currentSettings != null)
					{
						currentSettings.BatteryTiltFlagOverride = true;
					}
					bRetVal = true;
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed to set battery/tilt override");
				}
            }
            else
            {
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
				                            "No telemetry transceiver");
            }
            
            return bRetVal;
        }

		/// <summary>
		/// Starts the worker only when the transceiver's current settings are IType4Properties, and
		/// returns true either way. The return value therefore says nothing about the outcome.
		/// </summary>
		public override bool GetBatteryStatus(bool provideClientFeedback = true)
		{
			if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings() != null &&
			    m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
			{
				SimpleThread.Start(GetBatteryStatusThreadProc, provideClientFeedback, true);
			}
			return true;
		}
		
		/// <summary>
		/// Holds the beacon state write lock for the whole exchange, so it cannot overlap the link
		/// status, sensor measurement or configuration workers that take the same lock. The boxed
		/// argument is the feedback flag given to SimpleThread.Start. One VS_Command in
		/// GetVersionAndStatus mode is sent, and the refreshed copy is broadcast on success. Errors
		/// from the command are logged by the inner catch and any others by the outer one.
		/// </summary>
		private void GetBatteryStatusThreadProc(object o)
		{
			try
			{
				using (IReadWriteLock _lock = m_BeaconBaseStateLock.EnterWrite(-1))
				{
					bool provideClientFeedback = (bool)o;
					BeaconProperties desiredSettings = GetDesiredSettings();
                    
					if (desiredSettings != null && m_iTelemetryTransceiver != null)
					{
						try
						{
							List<Command> telemetryCLL = new List<Command>();
							telemetryCLL.Add(new TypeIVCommandSet.VS_Command(
								m_iTelemetryTransceiver, this, false, TimeProvider, 
								CommandMode.Get));
							 
	                        if (ExecuteCommands(telemetryCLL, provideClientFeedback))
	                        {
								BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
								                                                                GetPropertiesCopy()));
								PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
								                            "Command sequence complete");
	                        }
							else
							{
								PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, 
								                            "Failed to retrieve battery status");	
							}
						}
						catch (Exception ex)
						{
							WindowsEvent.Log(ex, "Attempt to get battery status");
						}
					}
					else
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
						                            "No telemetry transceiver");
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);  
			}
		}

		internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
			}
		}
		
		/// <summary>
		/// Runs before base.ShutDown while CurrentSettings still holds the turnaround time and
		/// address to hand back.
		/// </summary>
		public override void ShutDown()
		{
			ReleaseTAT(CurrentSettings.TurnAroundTime);
			AddressLookupTable.ReleaseAddress(CurrentSettings.Address);
			base.ShutDown();
		}
		
		/// <summary>
		/// Sets m_bReset, so the next non-commit apply after a load skips re-identification.
		/// Attributes are read first. CurrentSettings.Load and DesiredSettings.Load then run on the
		/// same element, followed by the base load, whose result is returned.
		/// </summary>
		public override bool Load(System.Xml.XmlElement e)
		{
			m_bReset = true;
			m_LastBatteryCheckTime = CommonTime.LoadAttribute(e, "BatteryCheckTime", CommonTime.MinValue);
			GetCurrentSettings().BeaconID = XMLHelper.LoadAttribute(e, "BeaconUID", string.Empty);
            // The third argument supplies "None" as the fallback, and an empty string is also
            // mapped to None. Any other text that is not a ReleaseType name makes Enum.Parse
            // throw.
            string releaseType = XMLHelper.LoadAttribute(e, "ReleaseType", ReleaseType.None.ToString());
            GetCurrentSettings().ReleaseFitted = (ReleaseType)Enum.Parse(typeof(ReleaseType), 
                                          (releaseType != string.Empty) ? releaseType 
                                          : ReleaseType.None.ToString());
            
			GetCurrentSettings().HasTelemetry = XMLHelper.LoadAttribute(e, "HasTelemetry", true);
			// The gyro enables are written to both current and desired settings, so the two agree
			// after loading.
			GetCurrentSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
			GetDesiredSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
			GetCurrentSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
			GetDesiredSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
			GetCurrentSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
			GetDesiredSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
			GetCurrentSettings().Functionality = XMLHelper.LoadEnumCollection<Functionality>("Functionality", e);
			
			CurrentSettings.Load(e);
			DesiredSettings.Load(e);
			return base.Load(e);
		}
		
		/// <summary>
		/// Writes the attributes Load reads, under the same names, then the base settings; the
		/// return is CurrentSettings.Save's result. Only current values are written, and Load fills
		/// DesiredSettings from them as well.
		/// </summary>
		public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
		{
			m_LastBatteryCheckTime.SaveAttribute(ref doc,  ref SettingsElement, "BatteryCheckTime");
			XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BeaconUID", GetCurrentSettings().BeaconID);
			XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HasTelemetry", GetCurrentSettings().HasTelemetry);
			XMLHelper.SaveEnumAttribute<ReleaseType>(ref doc, ref SettingsElement, "ReleaseType", GetCurrentSettings().ReleaseFitted);
			XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroHRPEnabled", GetCurrentSettings().GyroHRPEnabled);
			XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroDepthEnabled", GetCurrentSettings().GyroDepthEnabled);
			XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroSoundSpeedEnabled", GetCurrentSettings().GyroSoundSpeedEnabled);
			XMLHelper.SaveEnumCollection<Functionality>(ref doc, ref SettingsElement, "Functionality", GetCurrentSettings().Functionality);
			base.Save(doc, ref SettingsElement);
            return CurrentSettings.Save(doc, ref SettingsElement);
		}
		
		
		/// <summary>
		/// Acts only when DetectionLevel is flagged modified, and then picks a level by address
		/// range: 101–1514 gives 48, 1701–3114 gives 42 and 5001–6314 gives 35. The ranges do not
		/// overlap, so at most one assignment applies. An address of 1800 gives 42, while 1600 or
		/// 4000 leaves the level unchanged.
		/// </summary>
		protected void SetDefaultDetectionLevel()
		{
			if (CurrentSettings.ArePropertiesModified(TransceiverPropertyModified.DetectionLevel))
			{
				// We'll only bother with default values if the user has not set a value.
				if (CurrentSettings.Address.Value >= 101 && CurrentSettings.Address.Value <= 1514)
				{
					CurrentSettings.DetectionLevel = 48.0;
				}
				if (CurrentSettings.Address.Value >= 1701 && CurrentSettings.Address.Value <= 3114)
				{
					CurrentSettings.DetectionLevel = 42.0;
				}
				if (CurrentSettings.Address.Value >= 5001 && CurrentSettings.Address.Value <= 6314)
				{
					CurrentSettings.DetectionLevel = 35.0;
				}
			}
		}
		
		public void CheckDPTProperties()
		{
			List<Command> telemetryCLL = new List<Command>();
		}

		/// <summary>
		/// Pushes this beacon's telemetry settings to the transceiver and calls ApplyProperties
		/// once, after all the setters, so the values go through together. Nothing happens without
		/// a transceiver.
		/// </summary>
		internal override void UpdateTelemetryDevice()
		{
			if(m_iTelemetryTransceiver != null)
			{
				double dOperatingRange = 2000; 
				double dParsedRange;
				// A DefaultOperatingDepthMetres setting that parses as a number replaces the
				// transceiver's desired operating range.
				if (double.TryParse(s__ApplicationSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"),
					out dParsedRange))
				{
					dOperatingRange = dParsedRange;
					m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange = dOperatingRange;
				}

				m_iTelemetryTransceiver.SetTelemetryPowerLevel(CurrentSettings.TelemetryPower);
				m_iTelemetryTransceiver.SetTelemetryGainLevel(DesiredSettings.TelemetryGain);
				// The wait is the command timeout for the operating range, converted to seconds,
				// rounded up and cast to Telemetry_Wait. For example, a timeout of 2500 ms gives
				// 2.5, which rounds up to 3. The range used is whatever the transceiver's desired
				// settings hold at this point.
				Telemetry_Wait time = (Telemetry_Wait)Math.Ceiling((Command.CalculateTimeoutMillisecsFromOperatingRange
					(m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange))/1000.0);
				m_iTelemetryTransceiver.SetTelemetryWait(time);
				m_iTelemetryTransceiver.SetDetectionLevel(CurrentSettings.DetectionLevel);
				m_iTelemetryTransceiver.SetRangePower(CurrentSettings.TransceiverRangingPower);
				
				// The frequency band's numeric enum value is passed as the channel number to the
				// automatic gain lookup, together with the beacon address and dOperatingRange.
				int nChannel = (int)GetCurrentSettings().FrequencyBand;
				AutoGainControl.GetGainFromChannel(m_iTelemetryTransceiver, 
				                                   GetCurrentSettings().Address.Value, 
				                                   nChannel, 
				                                   dOperatingRange);
				m_iTelemetryTransceiver.ApplyProperties();
			}

		}
		
		/// <summary>
		/// Ignores null and anything that is not BeaconProperties. Telemetry power, wait and gain
		/// go straight into CurrentSettings when flagged, and no command is sent for them.
		/// Everything else lands in DesiredSettings for the next apply.
		/// </summary>
		public override void SetProperties(DeviceProperties deviceProperties)
		{
			if(deviceProperties == null || 
			   deviceProperties is BeaconProperties == false)
			{
				return;
			}

			BeaconProperties beaconProperties = deviceProperties as BeaconProperties;

			if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
			{
				GetCurrentSettings().TelemetryPower = beaconProperties.TelemetryPower;
			}

			if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
			{
				GetCurrentSettings().TelemetryWait = beaconProperties.TelemetryWait;
			}

			if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
			{
				GetCurrentSettings().TelemetryGain = beaconProperties.TelemetryGain;
			}
						
            // At this point DesiredSettings holds its own list rather than the caller's list
            // object.
            DesiredSettings.Sensors = new List<SensorData>(beaconProperties.Sensors);
			DesiredSettings.Update(deviceProperties as BeaconProperties);
			// Set after Update, so both telemetry speeds always end as ShortPulse whatever the
			// incoming properties asked for.
			DesiredSettings.TransmitTelemetrySpeed = Transmit_Telemetry.ShortPulse;
			DesiredSettings.ReceiveTelemetrySpeed = Receive_Telemetry.ShortPulse;
		}
		
		public override T GetDefaultProperties<T>()
		{
			// Always builds LPTBeaconProperties. The as cast returns null when that object cannot
			// be treated as T.
			return PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(CurrentSettings.DeviceUID) as T;
		}
		
		/// <summary>
		/// Worker for Enable and Disable. It reads DesiredSettings.Enabled when it runs, and that
		/// flag decides the message and, on the multi-user path, the SUB_Command's enable argument.
		/// With multi-user functionality, product support, a system index above zero and Multi
		/// interrogate mode, a SUB_Command is sent; otherwise a CS_Command in GetVersionAndStatus
		/// mode is sent. Unlike the battery worker, it takes no state lock.
		/// </summary>
		private void EnableDisableThreadProc(object o)
		{
            try
            {
                BeaconProperties desiredSettings = GetDesiredSettings();
                bool provideClientFeedback = (bool)o;
                
                if (desiredSettings != null && m_iTelemetryTransceiver != null && 
                   m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties )
                {
                    try
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Executing, 
                                                    (desiredSettings.Enabled)?
                                                    "Enabling beacon":
                                                    "Disabling beacon");
                        
                        
                        List<Command> telemetryCLL = new List<Command>();
                        
                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && 
                           ProductSettings.SupportsMultiUser() && m_nSystemIndex > 0 && 
                           desiredSettings.InterrogateMode == InterrogateMode.NAV)
                        {
                            telemetryCLL.Add(new TypeIVCommandSet.SUB_Command(
                                m_iTelemetryTransceiver, this,  m_nSystemIndex, false, 
                                CommandMode.Get, desiredSettings.Enabled));
                        }
                        else
                        {

                            telemetryCLL.Add(new TypeIVCommandSet.CS_Command(
                                m_iTelemetryTransceiver, this, false, CommandMode.Get, false));
                        }
                        
                        if (ExecuteCommands(telemetryCLL, provideClientFeedback))
                        {
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Enabled);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
                                                                                            GetPropertiesCopy()));
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
                                                        "Command sequence complete", true);
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
                                                        "Failed to enable/disable beacon");
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "Attempt to Enable/Disable Beacon - was beacon configured in first place?");
                    }
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
                                                "No telemetry transceiver");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);  
            }
		}
		
		/// <summary>
		/// The flag is set before the thread starts because EnableDisableThreadProc reads it from
		/// DesiredSettings. Two quick calls start two threads, and each reads whatever value the
		/// flag holds when it runs.
		/// </summary>
		public override void Enable(bool provideClientFeedback = true)
		{
			DesiredSettings.Enabled = true;
            SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback, true);
		}
        
		
		
		/// <summary>
		/// Uses the same worker as Enable; only the desired flag differs.
		/// </summary>
		public override void Disable(bool provideClientFeedback = true)
		{
			DesiredSettings.Enabled = false;
            SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback, true);
		}
		
		public override bool IsType4Beacon()
		{
			return true;
		}
		
		public override IType4Device GetType4DeviceInterface() 
		{
			return this;
		}
		
		/// <summary>
		/// Forwards to ALSRequest, which runs AsyncALSRequest through the invoker with ALSCallback
		/// as its completion.
		/// </summary>
		public override bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
		{
			return ALSRequest(eMode, provideClientFeedback);
		}
		
		internal bool ALSRequest(LinkStatusMode eMode, bool provideClientFeedback)
		{
			bool bRetVal = false;
			
			GenericDelegate<Compatt6.LinkStatusObject, bool> deleg = new GenericDelegate<Compatt6.LinkStatusObject, bool>(AsyncALSRequest);
			AsyncCallback callback = new AsyncCallback(ALSCallback);
			
			AsyncMethodInvoker<Compatt6.LinkStatusObject, bool> invoker = new AsyncMethodInvoker<Compatt6.LinkStatusObject, bool>(
				new Compatt6.LinkStatusObject(eMode, provideClientFeedback),
				deleg,
				callback);
				
			if (invoker != null)
			{
				bRetVal = invoker.Execute();
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Marks AcousticLinkStatus modified and broadcasts the copy even when the request failed,
		/// then reports the remote request with its outcome.
		/// </summary>
		internal void ALSCallback(IAsyncResult ia)
		{
			System.Runtime.Remoting.Messaging.AsyncResult ar = (AsyncResult)ia;
			if(ar != null)
			{
				GenericDelegate<Compatt6.LinkStatusObject, bool> deleg = (GenericDelegate<Compatt6.LinkStatusObject,bool>)ar.AsyncDelegate;
				if(deleg != null)
				{
					try
					{
						bool valueReturned = deleg.EndInvoke(ia);
						CurrentSettings.SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus);
						BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
						                                                                GetPropertiesCopy()));
						BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.LinkStatus, valueReturned));
					}
					catch (Exception e)
					{
						WindowsEvent.Log(e.ToString());
					}
				}
			}
		}
		
		/// <summary>
		/// Takes the beacon state write lock for the whole request. Full mode sets the
		/// ALS_Command's full flag, and any other mode leaves it false; the system index is passed
		/// along as well. The commands always run without client feedback, whatever the link status
		/// object asked for.
		/// </summary>
		internal bool AsyncALSRequest(Compatt6.LinkStatusObject linkStatusObject)
		{
			bool bRetVal = false;
			bool bFullMode = false;

			if (linkStatusObject == null)
			{
				return false;
			}

			LinkStatusMode eMode = linkStatusObject.Mode;
			bool provideClientFeedback = linkStatusObject.ProvideClientFeedback;
			
			using (IReadWriteLock _lock = m_BeaconBaseStateLock.EnterWrite(-1))
			{
				if (m_iTelemetryTransceiver != null)
				{
					if (eMode == LinkStatusMode.Telemetry)
					{
						bFullMode = true;
					}
                    
                    TypeIVCommandSet.ALS_Command acousticLinkStatus = new TypeIVCommandSet.ALS_Command(m_iTelemetryTransceiver,
                                                                                                       this, false, bFullMode,
                                                                                                      m_nSystemIndex);
					List<Command> telemetryCLL = new List<Command>(){acousticLinkStatus};
					
					PublishCommandSequenceEvent(CommandSequenceState.Executing, 
					                            "Requesting link status");
					
					
					if (ExecuteCommands(telemetryCLL, false))
					{
						bRetVal = true;
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
						                            "Command sequence complete");
					}
					else
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
						                            "Failed link status");
					}
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
				}
			}
			return bRetVal;
		}
		
		public override bool ChangeBeaconLockStatus(bool bStatus, bool bSkipTelemetry)
		{
			return ChangeLockStatus(bStatus, bSkipTelemetry);
		}
		
		/// <summary>
		/// With bSkipTelemetry nothing is sent: a copy with the new lock status is broadcast,
		/// CurrentSettings is left untouched and the method returns false. Otherwise
		/// AsyncChangeBeaconLockStatus runs through the invoker, and the return is Execute's value.
		/// </summary>
		internal bool ChangeLockStatus(bool bStatus, bool bSkipTelemetry)
		{
			bool bRetVal = false;
			
			if (bSkipTelemetry)
			{
				// this just tells the client that the lock status has changed. 
				// the event triggered will cause the server to set all other devices to unlocked
				BeaconProperties props = GetPropertiesCopy() as BeaconProperties;
				props.BeaconLockedStatus = bStatus;
				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
				                                                                props));
			}
			else
			{
				GenericDelegate<bool, bool> deleg = new GenericDelegate<bool, bool>(AsyncChangeBeaconLockStatus);
				AsyncCallback callback = new AsyncCallback(ChangeBeaconLockStatusCallback);
				AsyncMethodInvoker<bool, bool> invoker = new AsyncMethodInvoker<bool, bool>(
					bStatus,
					deleg,
					callback);
				if(invoker != null)
				{
					bRetVal = invoker.Execute();
				}
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Marks BeaconLockedStatus modified and broadcasts only when the worker succeeded; a
		/// worker exception is only logged.
		/// </summary>
		internal void ChangeBeaconLockStatusCallback(IAsyncResult ia)
		{
			System.Runtime.Remoting.Messaging.AsyncResult ar = (AsyncResult)ia;
			if(ar != null)
			{
				GenericDelegate<bool, bool> deleg = (GenericDelegate<bool,bool>)ar.AsyncDelegate;
				if(deleg != null)
				{
					try
					{
						if (deleg.EndInvoke(ia))
						{
							CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BeaconLockedStatus);
							BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), 
							                                                                GetPropertiesCopy()));
						}
					}
					catch (Exception e)
					{
						WindowsEvent.Log(e.ToString());
					}
				}
			}
		}
		
		/// <summary>
		/// An FS_Command is prepended only when the beacon ID is "Unknown". Locking sends the
		/// SC_Command with eBeaconLocked and unlocking sends it with eTouchLight. Client feedback
		/// is always on here.
		/// </summary>
		internal bool AsyncChangeBeaconLockStatus(bool bStatus)
		{
			bool bRetVal = false;
			if (m_iTelemetryTransceiver != null)
			{
				List<Command> telemetryCLL = new List<Command>();
				
				// Identify beacon... see WI2752
				if (CurrentSettings.BeaconID == "Unknown")
				{
					telemetryCLL.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
				}
				
				telemetryCLL.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false,
				                                                 (bStatus == true) ?
				                                                 	TypeIVCommandSet.SC_Command.SCParameter.eLockFlag
				                                                	: TypeIVCommandSet.SC_Command.SCParameter.eUnlockFlag,
				                                                 false, false));
				
				PublishCommandSequenceEvent(CommandSequenceState.Executing, 
				                            "Changing beacon lock status");
				
				
				if (ExecuteCommands(telemetryCLL, true))
				{
					bRetVal = true;
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed lock status");
				}
            }
            else
            {
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, 
                    "No telemetry transceiver");
            }
			return bRetVal;
			
		}
		
		
		/// <summary>
		/// Starts SensorMeasurementThread through the delegate's BeginInvoke with no callback.
		/// Nothing calls EndInvoke and the caller receives no result, so the outcome is seen only
		/// through the published sequence events.
		/// </summary>
		public override void GetSensorMeasurementAsyncronously(
			List<SensorType> SensorMeasurements, 
			PCInstrumentTime requiredTxTime,
			bool bProvideClientFeedback)
		{
			ThreadedSensorMeasurementDelegate deleg = new ThreadedSensorMeasurementDelegate(SensorMeasurementThread);
			deleg.BeginInvoke(SensorMeasurements, requiredTxTime, bProvideClientFeedback, null, null);
		}
		
		private delegate void ThreadedSensorMeasurementDelegate(
			List<SensorType> sensorMeasurements, 
			PCInstrumentTime requiredTxTime, 
      		bool bProvideClientFeedback);
    
		/// <summary>
		/// Needs an initialised transceiver, and holds the beacon state write lock while its single
		/// SENS_Command runs.
		/// </summary>
		private void SensorMeasurementThread(
			List<SensorType> sensorMeasurements, 
			PCInstrumentTime requiredTxTime, 
      		bool bProvideClientFeedback)
		{
			if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
			{
				using (IReadWriteLock _lock = m_BeaconBaseStateLock.EnterWrite(-1))
				{
					TypeIVCommandSet.SENS_Command sensorUpdate =
						new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, this, false, false, true);
					List<Command> telemetryCLL = new List<Command>();
					telemetryCLL.Add(sensorUpdate);

					if (ExecuteCommands(telemetryCLL, bProvideClientFeedback))
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
						                            "Command sequence complete");
					}
					else
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
						                            "Failed sensor measurement");
                	}
				}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, 
				                            "No telemetry transceiver");
			}
		}

		
		/// <summary>
		/// Runs on the caller's thread without taking the state lock. measurements stays null
		/// unless the SENS_Command succeeds, in which case it is that command's CommandResultList.
		/// bWaitForWarmup goes to the command. MaxWarmupWaitSeconds is overwritten only when a
		/// value is given; otherwise the command keeps its own.
		/// </summary>
		public override bool  GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, 
		                                                      PCInstrumentTime requiredTxTime, 
		                                                      bool bProvideClientFeedback,
		                                                      out List<IDataItem> measurements,
		                                                      bool bWaitForWarmup = true,
		                                                      int? nMaxWarmupWaitSeconds = null)
		{
			measurements = null;
			bool bRetVal = false;
			
			if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
			{
				TypeIVCommandSet.SENS_Command sensorUpdate = 
					new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, 
					                                  this, false, 
					                                  false, bWaitForWarmup);

                if (nMaxWarmupWaitSeconds.HasValue)
                {
                    sensorUpdate.MaxWarmupWaitSeconds = nMaxWarmupWaitSeconds.Value;
                }

                var telemetryCLL = new List<Command> { sensorUpdate };

				if (ExecuteCommands(telemetryCLL, bProvideClientFeedback))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");
					
					measurements = sensorUpdate.CommandResultList;

					bRetVal = true;
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed sensor measurement");
              	}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, 
				                            "No telemetry transceiver");
			}
			
			return bRetVal;
		}
		
	 
		/// <summary>
		/// Sends one ADOP_Command that can start the current meter, read it, or both, averaging
		/// nSamplesToAverage samples (a byte, so 0 to 255). On success it returns the command's
		/// CommandResultList; otherwise measurements stays null. Without client feedback the
		/// opening event uses the Ignore state instead of Executing.
		/// </summary>
		public override bool StartOrReadAquadoppSynchronously(bool bStartADOP, bool bReadADOP, 
		                                                      byte nSamplesToAverage,
		                                                      PCInstrumentTime requiredTxTime, 
		                                                      bool bProvideClientFeedback,
		                                                      out List<IDataItem> measurements)
		{
			measurements = null;
			bool bRetVal = false;
			
			PublishCommandSequenceEvent(bProvideClientFeedback == false ? CommandSequenceState.Notification 
			                            : CommandSequenceState.Executing,
			                            "Requesting AquaDopp data");
			
			if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
			{
				TypeIVCommandSet.ADOP_Command aquadoppCommand = new TypeIVCommandSet.ADOP_Command(m_iTelemetryTransceiver, this, false,
				                                                                                  bStartADOP, bReadADOP, nSamplesToAverage);
				List<Command> telemetryCLL = new List<Command>(){aquadoppCommand};

				if (ExecuteCommands(telemetryCLL, bProvideClientFeedback))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");
					
					measurements = aquadoppCommand.CommandResultList;
					
					bRetVal = true;
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed to get AquaDopp data");
				}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, 
				                            "No telemetry transceiver");
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Fire-and-forget form: BeginInvoke with no callback, so results stay inside the command
		/// and only sequence events report the outcome.
		/// </summary>
		public override void StartOrReadAquadoppAsynchronously(bool bStartADOP, bool bReadADOP, 
                                                               byte nSamplesToAverage,
                                                               PCInstrumentTime requiredTxTime, 
                                                               bool bProvideClientFeedback)
		{
			ThreadedAquadoppStartDelegate deleg = new ThreadedAquadoppStartDelegate(AquadoppStartThread);
			deleg.BeginInvoke(bStartADOP, bReadADOP, nSamplesToAverage, requiredTxTime, bProvideClientFeedback, null, null);
		}
		
		private delegate void ThreadedAquadoppStartDelegate(bool bStartADOP, bool bReadADOP, 
		                                                    byte nSamplesToAverage,
		                                                    PCInstrumentTime requiredTxTime, 
		                                                    bool bProvideClientFeedback);
		
		/// <summary>
		/// Unlike the synchronous form, the opening Executing event is always published regardless
		/// of the feedback flag, and no result list is handed back.
		/// </summary>
		private void AquadoppStartThread(bool bStartADOP, bool bReadADOP, 
                                          byte nSamplesToAverage,
                                          PCInstrumentTime requiredTxTime, 
                                          bool bProvideClientFeedback)
		{
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Requesting AquaDopp data");
			
			if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
			{
				TypeIVCommandSet.ADOP_Command aquadoppCommand = new TypeIVCommandSet.ADOP_Command(m_iTelemetryTransceiver, this, false,
				                                                                                  bStartADOP, bReadADOP, nSamplesToAverage);
				List<Command> telemetryCLL = new List<Command>(){aquadoppCommand};

				if (ExecuteCommands(telemetryCLL, bProvideClientFeedback))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed to get AquaDopp data");
				}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, 
				                            "No telemetry transceiver");
			}
		}
		
		/// <summary>
		/// DataReplyType is stored in CurrentSettings on every path, and it stays set even when the
		/// command then fails. A CS_Command in GetVersionAndStatus mode is sent only when the
		/// transceiver's settings are IType4Properties. With no transceiver, or one of another
		/// kind, the change is kept locally and reported as complete. BeaconPropertiesUpdated runs
		/// only on success.
		/// </summary>
		protected override bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
		{
			bool bRetVal = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Enabling pulse position depth");
			
			if (m_iTelemetryTransceiver != null)
			{
				if (m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
				{
					CurrentSettings.DataReplyType = ePulsePositionReplyType;
					List<Command> telemetryCLL = new List<Command>();
					
					telemetryCLL.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, 
					                                                 CommandMode.Get, false));
					
					if (ExecuteCommands(telemetryCLL, true))
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
						                            "Command sequence complete");
						bRetVal = true;
					}
					else
					{
						PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
						                            "Failed to enable pulse position depth");
					}
				}
				else
				{
					CurrentSettings.DataReplyType = ePulsePositionReplyType;
					bRetVal = true;
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");
				}
			}
			else
			{
				CurrentSettings.DataReplyType = ePulsePositionReplyType;
				bRetVal = true;
				PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
				                            "Command sequence complete");
			}
			if (bRetVal)
			{
				BeaconPropertiesUpdated(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
			}
			return bRetVal;
		}

		#region iType4Device Methods
		/// <summary>
		/// Part of the IType4Device interface; returns the same instance UID that this class's
		/// broadcasts use.
		/// </summary>
		public DeviceUID GetDeviceUID()
		{
			return GetDeviceInstanceUID();
		}
		
		/// <summary>
		/// Discovery is not supported. This method does nothing, CanDoDiscovery returns false, and
		/// the subscription and broadcast members below are also empty.
		/// </summary>
		public void DiscoveryMode(double dOperatingRange, 
		                          List<SignalType> eSignalTypeList, 
		                          Frequency_Band freqBand)
		{}

		public bool CanDoDiscovery()
		{
			return false;
		}

		public void SubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
		{}
		
		public void UnSubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
		{}
		
		public void BroadCastBeaconDiscovery(EventArgs e)
		{}

		/// <summary>
		/// Requires the telemetry transceiver itself to implement IType4Device. A snapshot of the
		/// time converter is taken when the command is built, and the command runs without client
		/// feedback. Success also publishes Operational.
		/// </summary>
		public bool SetTime() 
		{
			bool bRetVal = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Setting time");
			
			if(m_iTelemetryTransceiver is IType4Device)
			{
				List<Command> telemetryCLL = new List<Command>();
				telemetryCLL.Add(new TypeIVCommandSet.TIME_Command(m_iTelemetryTransceiver, this, false, 
					TimeProvider.GetTimeConverterSnapshot(), 1));
				if (ExecuteCommands(telemetryCLL, false))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Command sequence complete");
					PublishOperationalStatus(OperationalStatus.Operational);
					
					bRetVal = true;
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed to set time");
				}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
				                            "Failed to set time - No 6G Transceiver available");
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Sends a TSYNC_Command with the Set operation, but only when the transceiver settings
		/// report Is6GTransceiver. On success the refreshed copy is broadcast and Operational is
		/// published.
		/// </summary>
		public bool SetTimeOffset(bool bIsDopplerCompensated) 
		{
			bool bRetVal = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Setting time offset");
			
			if(m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver)
			{
				List<Command> telemetryCLL = new List<Command>
				{
					new TypeIVCommandSet.TSYNC_Command(m_iTelemetryTransceiver, this, TypeIVCommandSet.CommandOperation.Set, bIsDopplerCompensated)
				};
				if (ExecuteCommands(telemetryCLL, false))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Setting time offset complete");
					BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
					PublishOperationalStatus(OperationalStatus.Operational);
					
					bRetVal = true;
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed to set time offset");
				}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
				                            "Failed to set time offset - No 6G Transceiver available");
			}
			return bRetVal;
		}
		
		/// <summary>
		/// Same as SetTimeOffset but with the Get operation. The broadcast copy is taken after the
		/// command has run.
		/// </summary>
		public bool GetTimeOffset(bool bIsDopplerCompensated) 
		{
			bool bRetVal = false;
			PublishCommandSequenceEvent(CommandSequenceState.Executing, 
			                            "Getting time offset");
			
			if(m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver)
			{
				List<Command> telemetryCLL = new List<Command>
				{
					new TypeIVCommandSet.TSYNC_Command(m_iTelemetryTransceiver, this, TypeIVCommandSet.CommandOperation.Get, bIsDopplerCompensated)
				};
				if (ExecuteCommands(telemetryCLL, false))
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
					                            "Getting time offset complete");
					BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
					PublishOperationalStatus(OperationalStatus.Operational);
					
					bRetVal = true;
				}
				else
				{
					PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
					                            "Failed to get time offset");
				}
			}
			else
			{
				PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired,
				                            "Failed to get time offset - No 6G Transceiver available");
			}
			return bRetVal;
		}

		/// <summary>
		/// Pinger tracking is not supported; this always returns false.
		/// </summary>
		public bool SetupPingerTracking(PingerTrackingInfo pti) {
			return false;
		}
		#endregion
		
		/// <summary>
		/// Chooses between a local update and sending commands. If DesiredSettings is not
		/// committing to EEPROM but has ForceSettings set, or the transceiver's settings do not
		/// report Is6GTransceiver, desired values are copied into CurrentSettings and broadcast
		/// with no beacon command. Otherwise UpdateBeaconConfiguration sends the commands. Either
		/// result goes to the base AsyncApply. With no transceiver the method returns false without
		/// calling the base.
		/// </summary>
		internal override bool AsyncApply(bool bForceValues)
		{
			bool bRetVal = false;
			
			if (m_iTelemetryTransceiver != null)
			{
				TransceiverProperties transceiverSettings = m_iTelemetryTransceiver.GetCurrentSettings();
				if ((!DesiredSettings.CommandMode.HasFlag(CommandMode.CommitToEeprom) &&
				     DesiredSettings.ForceSettings) ||
				    (m_iTelemetryTransceiver != null && transceiverSettings != null && !transceiverSettings.Is6GTransceiver))
				{
					CurrentSettings.Update(DesiredSettings);
					
					PublishOperationalStatus(OperationalStatus.Operational);
					BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));
					bRetVal = true;
				}
				else
				{
					bRetVal = UpdateBeaconConfiguration(DesiredSettings.CommandMode);
				}
				return base.AsyncApply(bRetVal);
			}
			return bRetVal;
		}
		
		
		/// <summary>
		/// Runs under the beacon state write lock. It first copies each locally held value flagged
		/// modified in DesiredSettings into CurrentSettings; these values need no command. It then
		/// builds either a commit list, when CommitToEeprom or ForceACommit is set, or an
		/// incremental list. Afterwards it publishes the outcome, sets m_bReset on success, and
		/// raises a remote request event for SelfCommit or InitiatedBit modes.
		/// </summary>
		private bool UpdateBeaconConfiguration(CommandMode eCommandMode)
		{
			bool bRetVal = false;

			using (IReadWriteLock _lock = m_BeaconBaseStateLock.EnterWrite(-1))
			{
				List<Command> telemetryCLL = new List<Command>();
				
				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
				{
					CurrentSettings.SmsTrackingEnabled = DesiredSettings.SmsTrackingEnabled;
				}

				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
				{
					CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
				}

				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
				{
					CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
				}

				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
				{
					CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
				}

				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
				{
					CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
				}
				
				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.OperatingRange))
				{
					CurrentSettings.OperatingRangeMetres = DesiredSettings.OperatingRangeMetres;
				}
				
				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
				{
					CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;
				}

				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
				{
					CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
				}
												
				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
				{
                     CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
				}

				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSPort))
				{
					CurrentSettings.SMSPort = DesiredSettings.SMSPort;
				}
				
				
				if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSSpareDigits))
				{
					CurrentSettings.SMSSpareDigits = DesiredSettings.SMSSpareDigits;
				}

				// SelfCommit or InitiatedBit turns client feedback off. For example, a plain
				// CommitToEeprom keeps it on.
				bool bProvideClientFeedback = !eCommandMode.HasFlag(CommandMode.SelfCommit) && 
					!eCommandMode.HasFlag(CommandMode.InitiatedBit);
				
				// Commit path. An SC_Command comes first when transmit telemetry is ShortPulse,
				// then an FS_Command and a GS_Command for this address in the high wideband band.
				// A plain commit also appends a VS_Command and a CS_Command carrying the command
				// mode, while ForceACommit leaves those two out.
				if (eCommandMode.HasFlag(CommandMode.CommitToEeprom) || 
				    eCommandMode.HasFlag(CommandMode.ForceACommit))
				{
					if (CurrentSettings.TransmitTelemetrySpeed == Transmit_Telemetry.ShortPulse)
					{
						telemetryCLL.Add( 
							new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, false, false));
					}

					telemetryCLL.Add( 
						new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
					telemetryCLL.Add
                        (new TypeIVCommandSet.GS_Command(m_iTelemetryTransceiver, false, Address.ToString(), true, Frequency_Band.HIGH_BAND));
 
					if (!eCommandMode.HasFlag(CommandMode.ForceACommit))
					{
                        telemetryCLL.Add(new TypeIVCommandSet.VS_Command(
                            m_iTelemetryTransceiver, 
                            this, false, TimeProvider, 
                            CommandMode.Get));
 
						telemetryCLL.Add(new TypeIVCommandSet.CS_Command(
							m_iTelemetryTransceiver, this, false, eCommandMode, false));
					}
					if(ExecuteCommands(telemetryCLL, bProvideClientFeedback))
					{
						// After a forced commit, the power and gain defaults are recomputed for
						// the current transducer type using the transceiver's Is6GTransceiver
						// flag.
						if (eCommandMode.HasFlag(CommandMode.ForceACommit))
						{
							// Reset transducers
							CurrentSettings.SetDefaultPowerAndGain
                                (m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver, 
							    DeviceGeneration.Six, 
							    CurrentSettings.TransducerType, null);
						}
						// With multi-user support and no ForceACommit, a second batch with one
						// SUB_Command (last argument true) runs, and its result becomes the return
						// value. This test does not check m_nSystemIndex. Otherwise success of the
						// first batch is enough. If the first batch fails, bRetVal stays false.
						if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && 
						   ProductSettings.SupportsMultiUser() && !eCommandMode.HasFlag(CommandMode.ForceACommit))
						{
                            telemetryCLL = new List<Command>();
							telemetryCLL.Add(new TypeIVCommandSet.SUB_Command(
								m_iTelemetryTransceiver, this,  
								m_nSystemIndex, false, eCommandMode, true));
							
							bRetVal = ExecuteCommands(telemetryCLL, bProvideClientFeedback);
						}
						else
						{
							bRetVal = true;
						}
					}
				}
				else
				{
					// Incremental path; what is sent depends on the signal type of the desired
					// interrogate channel.
					telemetryCLL.Clear();

					// For RT_Command_2 or RT_Command_3 channels, only changed settings add
					// commands. A receive gain or responder mode change clears ResponderTrigger
					// and adds a CS_Command whose last argument is true. A channel, turnaround,
					// transmit power or activity change adds a SUB_Command when multi-user is
					// available. If none of these changed, the list stays empty.
					if (GetDesiredSettings().InterrogateChannel.SignalType == SignalType.Wideband2Navigation ||
						 GetDesiredSettings().InterrogateChannel.SignalType == SignalType.Wideband2PlusNavigation)
					{
						if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain,
						 											 BeaconPropertyModified.ResponderMode))
						{
							GetDesiredSettings().ResponderTrigger = false;
							telemetryCLL.Add(new TypeIVCommandSet.CS_Command(
								m_iTelemetryTransceiver, this, false, eCommandMode, true));
						}

						if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.InterrogateChannel,
						                                               BeaconPropertyModified.ReplyChannel, 
						                                               BeaconPropertyModified.TurnAroundTime, 
						                                               BeaconPropertyModified.BeaconTransmitPower, 
						                                               BeaconPropertyModified.ActivityTime) && 
						   ProductSettings.SupportsMultiUser() && 
						   GetCurrentSettings().Functionality.Contains(Functionality.MultiUser))
						{
							telemetryCLL.Add(new TypeIVCommandSet.SUB_Command(
								m_iTelemetryTransceiver, this,  m_nSystemIndex, false, eCommandMode, true));
						}
					}
					else
					{

						// For other channel types, a SUB_Command is added first when multi-user
						// applies, the system index is above zero and NeedsTelemetry changed. If
						// the current virtual beacon at that index is active, the desired one is
						// marked inactive before the same SUB_Command is added.
						if(GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && 
						   (m_nSystemIndex > 0) && 
						   ProductSettings.SupportsMultiUser() &&
						   GetDesiredSettings().ArePropertiesModified
							(BeaconPropertyModified.NeedsTelemetry))
						{
							if(GetCurrentSettings().VirtualBeaconCollection[m_nSystemIndex].Active)
							{
								GetDesiredSettings().VirtualBeaconCollection[m_nSystemIndex].Active = false;
								telemetryCLL.Add(new TypeIVCommandSet.SUB_Command(
									m_iTelemetryTransceiver, this,  m_nSystemIndex, false, eCommandMode, false));
							}
							else
							{
								telemetryCLL.Add(new TypeIVCommandSet.SUB_Command(
									m_iTelemetryTransceiver, this,  m_nSystemIndex, false, eCommandMode, false));
							}
						}

						// A CS_Command carrying the command mode is always added on this path.
						telemetryCLL.Add(new TypeIVCommandSet.CS_Command(
							m_iTelemetryTransceiver, this, false, eCommandMode, false));
						
						// Runs only while m_bReset is false. An unknown beacon ID adds an
						// FS_Command, preceded by an SC_Command when transmit telemetry is
						// ShortPulse, and the SC_Command with eResetBatteryOverrideFlag is always
						// appended last. Success sets m_bReset, so these run once until
						// ResetDefaults clears it.
						if(!m_bReset)
						{
							if (CurrentSettings.BeaconID == "Unknown")
							{
								if (CurrentSettings.TransmitTelemetrySpeed != Transmit_Telemetry.ShortPulse)
								{
									telemetryCLL.Add(
										new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
								}
								else
								// if beacon has no telemetry send a soft reset to allow RS command to get any good data
								{
									telemetryCLL.Add(new TypeIVCommandSet.SC_Command(
										m_iTelemetryTransceiver, this, false, false, false));
									
									telemetryCLL.Add(
										new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
								}
							}
							telemetryCLL.Add(new TypeIVCommandSet.SC_Command(
								m_iTelemetryTransceiver, this, false, TypeIVCommandSet.SC_Command.SCParameter.eResetBatteryOverrideFlag,
								false, false));
						}

					}
					bRetVal = ExecuteCommands(telemetryCLL, bProvideClientFeedback);
				}
			}
			
			// Setting m_bReset here stops later incremental applies from repeating the
			// identification and override reset.
			if (bRetVal)
			{
				m_bReset = true;
				PublishOperationalStatus(OperationalStatus.Operational);
				PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
				                            "Command sequence complete");
				BroadcastDevicePropertyUpdate(
					new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));
			}
			else
			{
				// Failure publishes FailedToApply but no sequence event.
				PublishOperationalStatus(OperationalStatus.NonOperational);
			}
			// Requests raised by the system rather than by a client get a remote request event. It
			// is DefaultAndApply when SelfCommit is set and ForceApply when only InitiatedBit is
			// set, and it carries bRetVal on both outcomes.
			if (eCommandMode.HasFlag(CommandMode.SelfCommit) || 
			    eCommandMode.HasFlag(CommandMode.InitiatedBit))
			{
				BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(
					GetDeviceInstanceUID(), 
					GetPropertiesCopy(),
					(eCommandMode.HasFlag(CommandMode.SelfCommit)) ? 
						RemoteRequestType.SetAll : 
						RemoteRequestType.ManualCommand, 
					bRetVal));
			}
			
			return bRetVal;
		}
	}
