/*
 * Turns alarm events and operator edits into lamp flags on CurrentSettings, and a periodic timer
 * turns those flags into serial commands. SetSignal, AsyncApply and CheckAlarmTypeEnableDisable
 * only change flags. The timer handler reads the flags, sends one set or clear command per colour
 * channel, and broadcasts a copy of the properties. DecodeReceiveStream stores each reply in
 * m_DataBuffer and signals m_ValidReplyEvent, which ends the wait in TransmitReceive. The test
 * sequence takes a snapshot of CurrentSettings, steps through every lamp command and restores the
 * snapshot; m_bTestRunning keeps the timer handler out while it runs.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.Devices
{
	[Serializable]
	public class SignalTower : Device_Communicable, ISignalTower
	{
		#region Member variables

		/// <summary>
		/// Holds the last non-empty reply decoded by DecodeReceiveStream. TransmitReceive clears it
		/// before each send, so an older reply is never returned for a new command.
		/// </summary>
		private Communication.DataBuffer        m_DataBuffer;
		private NonReEntrantTimer               m_LEDCheckTimer;
		/// <summary>
		/// This is a manual-reset event, so it stays signalled until TransmitReceive resets it
		/// before the next send. It starts unsignalled.
		/// </summary>
		protected ManualResetEvent              m_ValidReplyEvent       = new ManualResetEvent(initialState: false);
		/// <summary>
		/// Set only while SignalTestSequence runs. During that time the timer handler returns at
		/// once, and a second test request does nothing.
		/// </summary>
		private bool                            m_bTestRunning          = false;
		/// <summary>
		/// Snapshot of CurrentSettings taken when a test starts; a clone of it replaces
		/// CurrentSettings when the test ends.
		/// </summary>
		private SignalTowerProperties           m_PreviousProperties;
		/// <summary>
		/// Guards the alarm and lamp flag updates made in SetSignal.
		/// </summary>
		private LevelledReaderWriterLockSlim    CurrentSettingsLock     = new LevelledReaderWriterLockSlim(1, "CurrentSettingsLock");
		#endregion

		public SignalTower(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
			SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate,
			Ixmebex.Time.ITimeProvider itp) : 
			base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			CurrentSettings             = PropertyFactory.CreateDefaultProperties<SignalTowerProperties>(m_DeviceInstanceUID);
			DesiredSettings             = PropertyFactory.CreateDefaultProperties<SignalTowerProperties>(m_DeviceInstanceUID);
			m_PreviousProperties        = PropertyFactory.CreateDefaultProperties<SignalTowerProperties>(m_DeviceInstanceUID);
			m_eCommandSequenceState     = CommandSequenceState.Finished_OK;
			// The tower starts enabled in both sets, so the timer sends lamp commands from its
			// first tick, before Load has run.
			CurrentSettings.SignalTowerEnabled = true;
			DesiredSettings.SignalTowerEnabled = true;

			// The timer starts in the constructor, before Load or InitialiseDevice, so the first
			// ticks send the default lamp state.
			m_LEDCheckTimer             = new NonReEntrantTimer(1000);
			m_LEDCheckTimer.Elapsed     += m_LEDCheckTimer_Elapsed;
			m_LEDCheckTimer.Start();
		}

		#region Properties
		/// <summary>
		/// Because of the as-cast, a base property object of any other type reads as null here;
		/// AsyncApply checks both settings for null.
		/// </summary>
		private SignalTowerProperties CurrentSettings
		{
			get { return m_CurrentDeviceProperties as SignalTowerProperties; }
			set { m_CurrentDeviceProperties = value; }
		}

		private SignalTowerProperties DesiredSettings
		{
			get { return m_DesiredDeviceProperties as SignalTowerProperties; }
			set { m_DesiredDeviceProperties = value; }
		}

		#endregion
		/// <summary>
		/// Return the default properties for this device.
		/// </summary>
		/// <typeparam name="T">A device properties instance.</typeparam>
		/// <returns>Returns the device properties instance.</returns>
		public override T GetDefaultProperties<T>()
		{
			// The as-cast gives null when T cannot hold a SignalTowerProperties instance.
			return PropertyFactory.CreateDefaultProperties<SignalTowerProperties>(CurrentSettings.DeviceUID) as T;
		}

		#region Private methods

		/// <summary>
		/// Each tick sends exactly three commands, one for each channel: green, orange, and red
		/// with buzzer. Whether each is a set or a clear comes from its flag, so the tower is
		/// driven back to the wanted state on every tick. Each result overwrites SignalTowerACK, so
		/// after the tick it reflects only the red/buzzer command. For example, a failed green
		/// command followed by a good red one leaves ACK true.
		/// </summary>
		private void m_LEDCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (m_bTestRunning) return;

			try
			{
				// The timer is stopped while the three commands and the broadcast run, so a slow
				// serial exchange cannot overlap the next tick.
				m_LEDCheckTimer.Stop();

				// While the tower is disabled, nothing is sent or broadcast, but the timer is
				// still restarted, so sending resumes as soon as it is enabled again.
				if (CurrentSettings.SignalTowerEnabled)
				{
					if (CurrentSettings.SignalGreen)
					{
						if (ExecuteCommands(new ST_Command(this, STCommandType.SignalGreenON)))
						{
							CurrentSettings.SignalTowerACK = true;
						}
						else
						{
							CurrentSettings.SignalTowerACK = false;
						}
					}
					else
					{
						if (ExecuteCommands(new ST_Command(this, STCommandType.SignalGreenOFF)))
						{
							CurrentSettings.SignalTowerACK = true;
						}
						else
						{
							CurrentSettings.SignalTowerACK = false;
						}
					}
					if (CurrentSettings.SignalOrange)
					{
						if (ExecuteCommands(new ST_Command(this, STCommandType.SignalOrangeON)))
						{
							CurrentSettings.SignalTowerACK = true;
						}
						else
						{
							CurrentSettings.SignalTowerACK = false;
						}
					}
					else
					{
						if (ExecuteCommands(new ST_Command(this, STCommandType.SignalOrangeOFF)))
						{
							CurrentSettings.SignalTowerACK = true;
						}
						else
						{
							CurrentSettings.SignalTowerACK = false;
						}
					}
					if (CurrentSettings.SignalRedBuzzer)
					{
						if (ExecuteCommands(new ST_Command(this, STCommandType.SignalRedBuzzerON)))
						{
							CurrentSettings.SignalTowerACK = true;
						}
						else
						{
							CurrentSettings.SignalTowerACK = false;
						}
					}
					else
					{
						if (ExecuteCommands(new ST_Command(this, STCommandType.SignalRedBuzzerOFF)))
						{
							CurrentSettings.SignalTowerACK = true;
						}
						else
						{
							CurrentSettings.SignalTowerACK = false;
						}
					}

					// One broadcast per tick, after all three commands, so listeners see the flags
					// together with the final ACK.
					BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
				}
				
				m_LEDCheckTimer.Start();
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		#endregion
		#region Interface methods
		/// <summary>
		/// AsyncApply runs on the calling thread and always returns true, so ApplyCleanUpActions is
		/// always told the apply succeeded. If a test was requested, Apply blocks for at least 19
		/// seconds: one 1000 ms sleep per test step.
		/// </summary>
		public override bool Apply()
		{
			bool bOk = AsyncApply();

			// Any abort/fail cleanup stuff goes in this function.
			base.ApplyCleanUpActions(bOk);
			return (bOk);
		}

		public override void Fail()
		{
		}

		/// <summary>
		/// Returns the live CurrentSettings object itself, so the caller sees later changes, and
		/// any edit made through it changes the driver's state.
		/// </summary>
		public SignalTowerProperties GetSignalTowerProperties()
		{
			return CurrentSettings;
		}

		public override void Ignore()
		{
		}

		/// <summary>
		/// Only the four persisted settings are read; lamp and alarm flags are not loaded. If
		/// reading fails partway, the attributes already read stay applied and false is returned.
		/// </summary>
		public override bool Load(XmlElement xmlSettings)
		{
			bool bOk = false;
			try
			{
				CurrentSettings.SignalLastTested        = XMLHelper.LoadAttribute(xmlSettings, "SignalLastTested", DateTime.MinValue);
				CurrentSettings.SignalTowerEnabled      = XMLHelper.LoadAttribute(xmlSettings, "SignalTowerEnabled", true);
				CurrentSettings.MRAMSAlarmEnabled       = XMLHelper.LoadAttribute(xmlSettings, "MRAMSAlarmEnabled", true);
				CurrentSettings.WatchCircleAlarmEnabled = XMLHelper.LoadAttribute(xmlSettings, "WatchCircleAlarmEnabled", true);
				bOk = true;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex.ToString());
				bOk = false;
			}
			return (bOk);
		}

		public override void Retry()
		{
		}

		/// <summary>
		/// Writes the same four attribute names that Load reads, so a name change must be made in
		/// both methods.
		/// </summary>
		public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
		{
			bool bOk = false;
			try
			{
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SignalLastTested", CurrentSettings.SignalLastTested);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SignalTowerEnabled", CurrentSettings.SignalTowerEnabled);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "MRAMSAlarmEnabled", CurrentSettings.MRAMSAlarmEnabled);
				XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "WatchCircleAlarmEnabled", CurrentSettings.WatchCircleAlarmEnabled);
				bOk = true;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex.ToString());
				bOk = false;
			}

			return (bOk);
		}

		/// <summary>
		/// Template data is exactly the normal saved settings.
		/// </summary>
		public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
		{
			return Save(doc, ref SettingsElement);
		}

		/// <summary>
		/// Null or a properties object of another type is ignored, and the previous DesiredSettings
		/// stays. The incoming object is kept by reference, not copied.
		/// </summary>
		public override void SetProperties(DeviceProperties deviceProperties)
		{
			if ((deviceProperties != null) && (deviceProperties is SignalTowerProperties))
			{
				DesiredSettings = deviceProperties as SignalTowerProperties;
				DesiredSettings.SetModifiedProperties(deviceProperties.ModifiedPropertiesCopy);
			}
		}

		/// <summary>
		/// Critical and watch-circle alarms share the red/buzzer channel, so clearing one leaves
		/// red on while the other's flag is still set. For example, set critical, then watch
		/// circle, then clear critical: red stays on because WatchCircleAlarmSet is true. Clearing
		/// watch circle then turns red off and green on.
		/// </summary>
		public bool SetSignal(SignalTowerAlarmType eAlarm)
		{
			bool bOk = false;
			bool bStatusChange = false;

			using (CurrentSettingsLock.EnterWrite(33000))
			{
				// While the tower is disabled or a test is marked running, the event changes
				// nothing, including its alarm flag, and nothing is broadcast.
				if (CurrentSettings.SignalTowerEnabled && CurrentSettings.SignalTestRunning == false)
				{
					switch (eAlarm)
					{
						case SignalTowerAlarmType.WarningClear:
							CurrentSettings.SignalOrange       = false;
							CurrentSettings.WarningAlarmSet    = false;
							break;
						case SignalTowerAlarmType.WarningSet:
							CurrentSettings.SignalGreen        = false;
							CurrentSettings.SignalOrange       = true;
							CurrentSettings.WarningAlarmSet    = true;
							break;
						case SignalTowerAlarmType.CriticalClear:
							if (CurrentSettings.WatchCircleAlarmSet == false)
								CurrentSettings.SignalRedBuzzer    = false;
							CurrentSettings.CriticalAlarmSet   = false;
							break;
						case SignalTowerAlarmType.CriticalSet:
							CurrentSettings.SignalGreen        = false;
							CurrentSettings.SignalRedBuzzer    = true;
							CurrentSettings.CriticalAlarmSet   = true;
							break;
						case SignalTowerAlarmType.WatchCircleClear:
							if (CurrentSettings.CriticalAlarmSet == false)
								CurrentSettings.SignalRedBuzzer    = false;
							CurrentSettings.WatchCircleAlarmSet = false;
							break;
						case SignalTowerAlarmType.WatchCircleSet:
							CurrentSettings.SignalGreen         = false;
							CurrentSettings.SignalRedBuzzer     = true;
							CurrentSettings.WatchCircleAlarmSet = true;
							break;
					}
					// Green comes back only when all three alarm flags are clear. Clearing a
					// warning while a critical alarm is set leaves green off.
					if (!CurrentSettings.CriticalAlarmSet && 
						!CurrentSettings.WatchCircleAlarmSet && 
						!CurrentSettings.WarningAlarmSet)
					{
						CurrentSettings.SignalGreen = true;
					}

					bStatusChange = true;
				}
			}
			// The broadcast is made after the write lock is released, so listeners run without
			// holding it.
			if (bStatusChange)
			{
				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
			}

			return (bOk);
		}

		/// <summary>
		/// The timer is stopped first, so a tick cannot relight the lamps after the off commands
		/// have been sent.
		/// </summary>
		public override void ShutDown()
		{
			m_LEDCheckTimer.Stop();

			if (ReceivingData)
			{
				ExecuteCommands(new ST_Command(this, STCommandType.SignalAllOFF));
				ExecuteCommands(new ST_Command(this, STCommandType.SignalRedBuzzerOFF));
			}

			base.ShutDown();
		}

		/// <summary>
		/// Sends one command and waits for the reply that DecodeReceiveStream delivers. Reply stays
		/// null on a timeout or if no buffer arrived. A property update is always broadcast, with
		/// or without a reply.
		/// </summary>
		public void TransmitReceive(string command, out Communication.DataBuffer Reply)
		{
			Reply = null;
			m_DataBuffer = null;
			// Resetting before the send means only data that arrives after this send can release
			// the wait.
			m_ValidReplyEvent.Reset();
			TransmitData(Encoding.Default.GetBytes(command), InstrumentTime.MinValue);

			// Waits up to 6000 ms. On a timeout, ACK becomes false; a signal with no buffer leaves
			// ACK unchanged.
			if (m_ValidReplyEvent.WaitOne(6000, false))
			{
				UpdateTelegramRate(PCInstrumentTime.Now);

				if (m_DataBuffer != null)
				{
					Reply = m_DataBuffer;
					CurrentSettings.SignalTowerACK = true;
				}
			}
			else
			{
				CurrentSettings.SignalTowerACK = false;
			}

			BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
		}

		#endregion

		/// <summary>
		/// Completion callback for a GenericDelegate&lt;bool, bool&gt; started with BeginInvoke.
		/// EndInvoke finishes the call and rethrows any exception from it, and that exception is
		/// logged here.
		/// </summary>
		internal void BooleanResultCallback(IAsyncResult ia)
		{
			AsyncResult ar = (AsyncResult)ia;
			if (ar != null)
			{
				GenericDelegate<bool, bool> d = (GenericDelegate<bool, bool>)ar.AsyncDelegate;

				if (d != null)
				{
					try
					{
						bool ok = d.EndInvoke(ia);
					}
					catch (Exception ex)
					{
						WindowsEvent.Log(ex.ToString());
					}
				}
			}
		}

		/// <summary>
		/// The whole text of any non-empty chunk is taken as the reply; Encoding.Default is the
		/// system ANSI code page. The returned list is always empty, so no timestamped data goes
		/// back to the base class.
		/// </summary>
		protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
		{
			bDecodedOk = false;
			SortedList<InstrumentTime, string> DecodedData = new SortedList<InstrumentTime, string>();

			//Read the serial bytes
			DataPacket recvPacket = new DataPacket();
			recvPacket.PushData(receivedData.DataPkt.RawData);
			string data = Encoding.Default.GetString(recvPacket.GetBytes());
			if (!string.IsNullOrEmpty(data))
			{
				// The buffer is stored before the event is set, so a released TransmitReceive
				// always finds it.
				m_DataBuffer = new DataBuffer(data, recvPacket.Timestamp, 0.0, 0L);
				m_ValidReplyEvent.Set();
				bDecodedOk = true;
			}

			return DecodedData;
		}

		protected override void InitialiseDevice()
		{
			base.InitialiseDevice();
			// Lights green after base initialisation, so the tower shows green until the first
			// alarm arrives.
			CurrentSettings.SignalGreen = true;
		}

		#region "Apply Changes"

		/// <summary>
		/// Apply the changes made with the Edit properties function.
		/// </summary>
		private bool AsyncApply()
		{
			// Only properties marked as modified in DesiredSettings are copied. The order matters:
			// alarm-type enables first, then the lamp recompute, then enable/disable, then the
			// test, and last the single lamp overrides, which win over any computed lamp state.
			if (DesiredSettings != null && CurrentSettings != null)
			{
				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.MRAMSAlarm) &&
					DesiredSettings.MRAMSAlarmEnabled != CurrentSettings.MRAMSAlarmEnabled)
				{
					CurrentSettings.MRAMSAlarmEnabled = DesiredSettings.MRAMSAlarmEnabled;
				}
				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.WatchCircleAlarm) &&
					DesiredSettings.WatchCircleAlarmEnabled != CurrentSettings.WatchCircleAlarmEnabled)
				{
					CurrentSettings.WatchCircleAlarmEnabled = DesiredSettings.WatchCircleAlarmEnabled;
				}

				// Runs on every Apply, even when no enable changed, so the lamps are rebuilt from
				// the current alarm flags each time.
				CheckAlarmTypeEnableDisable();

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalTowerEnabled) &&
					DesiredSettings.SignalTowerEnabled != CurrentSettings.SignalTowerEnabled)
				{
					// Disabling clears all three channel flags. Enabling rebuilds them from the
					// remembered alarm flags, using the same rules as SetSignal.
					if (DesiredSettings.SignalTowerEnabled == false)
					{
						CurrentSettings.SignalGreen       = false;
						CurrentSettings.SignalRedBuzzer   = false;
						CurrentSettings.SignalOrange      = false;
					}
					else
					{
						if (CurrentSettings.CriticalAlarmSet)
						{
							CurrentSettings.SignalGreen = false;
							CurrentSettings.SignalRedBuzzer = true;
						}
						if (CurrentSettings.WarningAlarmSet)
						{
							CurrentSettings.SignalGreen = false;
							CurrentSettings.SignalOrange = true;
						}
						if (CurrentSettings.WatchCircleAlarmSet)
						{
							CurrentSettings.SignalGreen = false;
							CurrentSettings.SignalRedBuzzer = true;
						}
						if (!CurrentSettings.CriticalAlarmSet && 
							!CurrentSettings.WatchCircleAlarmSet && 
							!CurrentSettings.WarningAlarmSet)
						{
							CurrentSettings.SignalGreen = true;
						}
					}
					CurrentSettings.SignalTowerEnabled = DesiredSettings.SignalTowerEnabled;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalLastTested)
					&& DesiredSettings.SignalLastTested != CurrentSettings.SignalLastTested)
				{
					CurrentSettings.SignalLastTested = DesiredSettings.SignalLastTested;
				}

				// The test starts whenever this property is marked as modified, whatever its
				// value, and Apply waits here until the test ends.
				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalTestRunning))
				{
					SignalTestSequence();
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalAll))
				{
					CurrentSettings.SignalAll = DesiredSettings.SignalAll;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalBuzzer))
				{
					CurrentSettings.SignalBuzzer = DesiredSettings.SignalBuzzer;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalGreen))
				{
					CurrentSettings.SignalGreen = DesiredSettings.SignalGreen;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalGreenOrange))
				{
					CurrentSettings.SignalGreenOrange = DesiredSettings.SignalGreenOrange;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalOrange))
				{
					CurrentSettings.SignalOrange = DesiredSettings.SignalOrange;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalRed))
				{
					CurrentSettings.SignalRed = DesiredSettings.SignalRed;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalRedBuzzer))
				{
					CurrentSettings.SignalRedBuzzer = DesiredSettings.SignalRedBuzzer;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalRedGreen))
				{
					CurrentSettings.SignalRedGreen = DesiredSettings.SignalRedGreen;
				}

				if (DesiredSettings.ArePropertiesModified(SignalTowerPropertyModified.SignalRedOrange))
				{
					CurrentSettings.SignalRedOrange = DesiredSettings.SignalRedOrange;
				}

				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
			}
			return true;
		}

		/// <summary>
		/// Maps the two alarm-type enables to lamp flags. With only watch-circle enabled, green
		/// follows the absence of a watch-circle alarm. With only MRAMS enabled, the critical and
		/// warning flags decide; for example, both set gives SignalRed and orange on and green off.
		/// A critical alarm without a warning matches no branch and leaves the lamps as they were.
		/// With both disabled, everything is dark. With both enabled, the rules match SetSignal.
		/// </summary>
		private void CheckAlarmTypeEnableDisable()
		{
			if (CurrentSettings.MRAMSAlarmEnabled == false &&
				CurrentSettings.WatchCircleAlarmEnabled == true)
			{
				if (CurrentSettings.WatchCircleAlarmSet == false)
				{
					CurrentSettings.SignalGreen     = true;
					CurrentSettings.SignalRedBuzzer = false;
					CurrentSettings.SignalOrange    = false;
				}
				else
				{
					CurrentSettings.SignalOrange    = false;
					CurrentSettings.SignalGreen     = false;
				}
			}
			else if (CurrentSettings.MRAMSAlarmEnabled == true &&
				CurrentSettings.WatchCircleAlarmEnabled == false)
			{
				if (!CurrentSettings.CriticalAlarmSet && !CurrentSettings.WarningAlarmSet)
				{
					CurrentSettings.SignalGreen = true;
					CurrentSettings.SignalRedBuzzer = false;
					CurrentSettings.SignalOrange = false;
				}
				else if (CurrentSettings.CriticalAlarmSet && CurrentSettings.WarningAlarmSet)
				{
					CurrentSettings.SignalRed = true;
					CurrentSettings.SignalOrange = true;
					CurrentSettings.SignalGreen = false;
				}
				else if (!CurrentSettings.CriticalAlarmSet && CurrentSettings.WarningAlarmSet)
				{
					CurrentSettings.SignalRed = false;
					CurrentSettings.SignalOrange = true;
					CurrentSettings.SignalGreen = false;
				}
			}
			else if (CurrentSettings.MRAMSAlarmEnabled == false &&
				CurrentSettings.WatchCircleAlarmEnabled == false)
			{
				CurrentSettings.SignalGreen         = false;
				CurrentSettings.SignalRedBuzzer     = false;
				CurrentSettings.SignalOrange        = false;
			}
			else if (CurrentSettings.MRAMSAlarmEnabled == true &&
				CurrentSettings.WatchCircleAlarmEnabled == true)
			{
				if (CurrentSettings.CriticalAlarmSet)
				{
					CurrentSettings.SignalGreen = false;
					CurrentSettings.SignalRedBuzzer = true;
				}
				if (CurrentSettings.WarningAlarmSet)
				{
					CurrentSettings.SignalGreen = false;
					CurrentSettings.SignalOrange = true;
				}
				if (CurrentSettings.WatchCircleAlarmSet)
				{
					CurrentSettings.SignalGreen = false;
					CurrentSettings.SignalRedBuzzer = true;
				}
				if (!CurrentSettings.CriticalAlarmSet && 
					!CurrentSettings.WatchCircleAlarmSet && 
					!CurrentSettings.WarningAlarmSet)
				{
					CurrentSettings.SignalGreen = true;
				}
			}

		}

		/// <summary>
		/// Each of the 19 steps sets the flag that matches its command, sends the command, records
		/// ACK and broadcasts, so listeners can follow the test live. AllLEDBuzzegOff appears
		/// twice: once to start dark and once after all LEDs were lit.
		/// </summary>
		private void SignalTestSequence()
		{
			if (m_bTestRunning == false)
			{
				m_bTestRunning = true;
				m_PreviousProperties = CurrentSettings.Clone() as SignalTowerProperties;
				IEnumerable<STCommandType> testCommands = new List<STCommandType>()
				{
                STCommandType.SignalAllOFF,
                STCommandType.SignalGreenON,
                STCommandType.SignalGreenOFF,
                STCommandType.SignalGreenOrangeON,
                STCommandType.SignalGreenOrangeOFF,
                STCommandType.SignalOrangeON,
                STCommandType.SignalOrangeOFF,
                STCommandType.SignalRedOrangeON,
                STCommandType.SignalRedOrangeOFF,
                STCommandType.SignalRedON,
                STCommandType.SignalRedOFF,
                STCommandType.SignalRedGreenON,
                STCommandType.SignalRedGreenOFF,
                STCommandType.SignalAllON,
                STCommandType.SignalAllOFF,
                STCommandType.SignalBuzzerON,
                STCommandType.SignalBuzzerOFF,
                STCommandType.SignalRedBuzzerON ,
                STCommandType.SignalRedBuzzerOFF 
				};
				// This broadcast, made before the first step, publishes the pre-test state that
				// the test starts from.
				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
				foreach (STCommandType STType in testCommands)
				{
					// The pause comes before each command, so the first command goes out one
					// second in, and the final state lasts only until the restore.
					Thread.Sleep(1000);
					switch (STType)
					{
						case STCommandType.SignalAllON:
							CurrentSettings.SignalAll = true;
							break;
						case STCommandType.SignalAllOFF:
							CurrentSettings.SignalAll = false;
							break;
						case STCommandType.SignalGreenON:
							CurrentSettings.SignalGreen = true;
							break;
						case STCommandType.SignalGreenOFF:
							CurrentSettings.SignalGreen = false;
							break;
						case STCommandType.SignalGreenOrangeON:
							CurrentSettings.SignalGreenOrange = true;
							break;
						case STCommandType.SignalGreenOrangeOFF:
							CurrentSettings.SignalGreenOrange = false;
							break;
						case STCommandType.SignalOrangeON:
							CurrentSettings.SignalOrange = true;
							break;
						case STCommandType.SignalOrangeOFF:
							CurrentSettings.SignalOrange = false;
							break;
						case STCommandType.SignalRedOrangeON:
							CurrentSettings.SignalRedOrange = true;
							break;
						case STCommandType.SignalRedOrangeOFF:
							CurrentSettings.SignalRedOrange = false;
							break;
						case STCommandType.SignalRedON:
							CurrentSettings.SignalRed = true;
							break;
						case STCommandType.SignalRedOFF:
							CurrentSettings.SignalRed = false;
							break;
						case STCommandType.SignalRedGreenON:
							CurrentSettings.SignalRedGreen = true;
							break;
						case STCommandType.SignalRedGreenOFF:
							CurrentSettings.SignalRedGreen = false;
							break;
						case STCommandType.SignalBuzzerON:
							CurrentSettings.SignalBuzzer = true;
							break;
						case STCommandType.SignalBuzzerOFF:
							CurrentSettings.SignalBuzzer = false;
							break;
						case STCommandType.SignalRedBuzzerON:
							CurrentSettings.SignalRedBuzzer = true;
							break;
						case STCommandType.SignalRedBuzzerOFF:
							CurrentSettings.SignalRedBuzzer = false;
							break;
					}
					// ACK follows each individual step, so a failed step shows false until the
					// next step succeeds.
					if (!ExecuteCommands(new ST_Command(this, STType)))
					{
						CurrentSettings.SignalTowerACK = false;
					}
					else
					{
						CurrentSettings.SignalTowerACK = true;
					}
					BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
				}
				// CurrentSettings is replaced by a clone of the snapshot, so every flag returns to
				// its pre-test value, and SignalTestRunning is then cleared.
				CurrentSettings = m_PreviousProperties.Clone() as SignalTowerProperties;
				CurrentSettings.SignalTestRunning = false;
				BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
				// Cleared last, so the timer resumes only after the restored state has been
				// broadcast.
				m_bTestRunning = false;
			}
		}

		#endregion
	}
}
