/*
 * Keeps one timeline per connected transceiver and places acoustic events on them without overlap.
 * Each add path takes a first start time from now plus the expected command and transmit delays,
 * optionally snapped to the next common time window. It then loops: it tries the placement with a
 * false flag and, on refusal, moves the events later by a fixed step and tries again. Once a try
 * succeeds, the same calls are repeated with a true flag. RunMaintenance rebuilds the timeline
 * list from the system's transceivers after NotifyDevicesChanged, and clears expired events at
 * most every five seconds. One levelled reader/writer lock guards the list and the placement
 * loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.ApplicationSettings;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
	[Serializable()]
	public class AcousticTimeline : EverlastingMarshalByRefObject
	{

		private ISystemInterface m_ISystem;

		// A list of all the TCVR timelines known to the instance of AcousticTimeline
		private List<TransceiverTimeline> m_pTransceiverTimelines = new List<TransceiverTimeline>();
		
		/// <summary>
		/// Starts true, so the first RunMaintenance builds the timeline list from the connected
		/// transceivers; DevicesChanged reads and clears it.
		/// </summary>
		private bool m_bDevicesChanged = true;
		/// <summary>
		/// Step by which a refused placement is pushed later: always for AddAcousticEvent, and for
		/// cycles and commands when time sync is off.
		/// </summary>
		private static TimeSpan RETRY_SPACING = TimeSpan.FromMilliseconds(10);
		private Ixmebex.Helpers.LevelledReaderWriterLockSlim m_AcousticTimeLineLock = new Ixmebex.Helpers.LevelledReaderWriterLockSlim(10, "AcousticTimeline");
		/// <summary>
		/// Default 80 ms. The constructor replaces it with the ReplySolicitationTiming setting when
		/// settings open, and RaiseNSHResponseTime steps it up.
		/// </summary>
		private TimeSpan m_NSHResponseTime = TimeSpan.FromMilliseconds(80);

		// accommodate extra delay that may exist in the NSH while in a multicaster
		private TimeSpan NSHResponseTime
		{
			get
			{
				return m_NSHResponseTime + m_ISystem.GetMaximumMUXDelay();
			}
		}

		// Total time NSH expects to take between AT-command message creation and 
		// the carrier going to air
		public TimeSpan TotalTxDelay
		{
			get
			{
				// Example: with the 80 ms default, zero multiplexer delay and zero minimum Tx
				// delay, this is 80 + 30 + 0 + 20 = 130 ms.
				return NSHResponseTime + TimeSpan.FromMilliseconds(30)
				    + m_ISystem.GetMinimumTxDelay() + TimeSpan.FromMilliseconds(20);
			}
		}

		public void RaiseNSHResponseTime()
		{
			// Steps from 80 ms to 150 ms to 250 ms and then stops; any other value, such as one
			// read from settings, is left unchanged.
			if (m_NSHResponseTime == TimeSpan.FromMilliseconds(80))
			{
				m_NSHResponseTime = TimeSpan.FromMilliseconds(150);
			}
			else if (m_NSHResponseTime == TimeSpan.FromMilliseconds(150))
			{
				m_NSHResponseTime = TimeSpan.FromMilliseconds(250);
			}
		}

		public AcousticTimeline(ISystemInterface pISystem)
		{
			m_ISystem = pISystem;
			// Setting the maintenance clock to now means the first expired-event sweep waits until
			// more than five seconds have passed.
			m_LastMaintainanceCycle = Ixmebex.Helpers.PCInstrumentTime.Now;

			ApplicationSerializer ser = ApplicationSerializer.Open(false);
			if (ser != null)
			{ m_NSHResponseTime = TimeSpan.FromMilliseconds(int.Parse(ser.GetSettingsData("ScheduledWindowCommonSettings", "ReplySolicitationTiming", "80")));
			}
		}

		public List<DeviceUID> GetAvailableTcvrs()
		{
			List<DeviceUID> retList = new List<DeviceUID>();
			using (m_AcousticTimeLineLock.EnterRead())
			{
				if (m_pTransceiverTimelines != null)
				{
					foreach (TransceiverTimeline timeline in m_pTransceiverTimelines)
					{
						if (timeline != null)
						{
							retList.Add(timeline.UID);
						}
					}
				}
			}
			return retList;
		}

		/// <summary>
		/// Returns the first timeline with a matching UID, or null; unlike GetTransceiverTimeline
		/// it never creates one.
		/// </summary>
		public ITransceiverTimeline GetTcvrTimeline(DeviceUID Tcvr)
		{
			ITransceiverTimeline foundTimeline = null;
			using (m_AcousticTimeLineLock.EnterRead())
			{
				if (m_pTransceiverTimelines != null)
				{
					foreach (TransceiverTimeline timeline in m_pTransceiverTimelines)
					{
						if (timeline != null)
						{
							if (Tcvr == timeline.UID)
							{
								foundTimeline = timeline;
								break;
							}
						}
					}
				}
			}
			return foundTimeline;
		}

		public void NotifyDevicesChanged()
		{
			m_bDevicesChanged = true;
		}

		private PCInstrumentTime m_LastMaintainanceCycle = PCInstrumentTime.MinValue;

		public void RunMaintenance()
		{
			if (DevicesChanged())
				CheckForDevices();

			// The sweep runs at most once per five seconds however often this is called; calls in
			// between only do the device check.
			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				PCInstrumentTime now = PCInstrumentTime.Now;
				if (now - m_LastMaintainanceCycle > TimeSpan.FromSeconds(5))
				{
					m_LastMaintainanceCycle = now;
					if (m_pTransceiverTimelines != null)
					{
						foreach (TransceiverTimeline timeline in m_pTransceiverTimelines)
						{
							if (timeline != null)
							{
								timeline.DeleteExpiredEvents();
							}
						}
					}
				}
			}
		}

		private TransceiverTimeline GetTransceiverTimeline(DeviceUID pTcvrUID)
		{
			TransceiverTimeline transceiverTimeline = null;
			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				if (m_pTransceiverTimelines != null)
				{
					foreach (TransceiverTimeline timeline in m_pTransceiverTimelines)
					{
						if (timeline != null)
						{
							if (timeline.UID == pTcvrUID)
							{
								transceiverTimeline = timeline;
							}
						}
					}
				}
				// An unknown UID gets a new timeline appended to the list, so this method never
				// returns null and its callers' null checks always pass.
				if (transceiverTimeline == null)
				{
					transceiverTimeline = new TransceiverTimeline(pTcvrUID,m_ISystem);
					m_pTransceiverTimelines.Add(transceiverTimeline);
				}
			}

			return transceiverTimeline;
		}


		public bool RemoveAcousticEvent(DeviceUID pTcvrUID, AcousticEvent oEvent)
		{
			bool bEventRemoved = false;
			// Because the lookup creates missing timelines, removing an event for an unknown
			// transceiver adds an empty timeline for it.
			TransceiverTimeline transceiverTimeline = GetTransceiverTimeline(pTcvrUID);
			if (transceiverTimeline != null)
				bEventRemoved = transceiverTimeline.RemoveAcousticEvent(oEvent);
			return bEventRemoved;
		}

		/// <summary>
		/// Add an acoustic event to the timeline of a transceiver, moving it to the first free slot
		/// after the NSH response time.
		/// </summary>
		/// <returns>
		/// True if the event was added.
		/// </returns>
		/// <param name="pTcvrUID">Transceiver UID</param>
		/// <param name="oEvent">Event to add</param>
		/// <param name="pAcousticCycleUID">Acoustic cyle UID</param>
		public bool AddAcousticEvent(DeviceUID pTcvrUID, AcousticEvent oEvent, DataObjectUID pAcousticCycleUID)
		{
			bool bEventAdded = false;
			TransceiverTimeline transceiverTimeline = GetTransceiverTimeline(pTcvrUID);

			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				PCInstrumentTime now = PCInstrumentTime.Now;

				TimeSpan rttOffsetToUse = NSHResponseTime + TimeSpan.FromMilliseconds(20);
				// The offset moves the event's start to now plus the response time plus 20 ms,
				// rounded to the millisecond. For example, with 80 ms and no multiplexer delay the
				// event starts 100 ms from now, whatever its earlier start was.
				TimeSpan TimeOffset = SystemInterface.RoundToMillisecond(now + rttOffsetToUse) - oEvent.Start;

				SetEventTime(oEvent, TimeOffset);
				if (transceiverTimeline != null)
				{

					// Retries in 10 ms steps until the timeline accepts the event with a false
					// flag.
					do
					{
						if (transceiverTimeline.AddAcousticEvent(oEvent,false))
						{
							bEventAdded = true;
						}
						else
						{ SetEventTime(oEvent, RETRY_SPACING);
						}
					} while (!bEventAdded);
					// Repeats the accepted placement with a true flag; this result is unused, and
					// the return value reflects only the loop.
					bool DubNull = transceiverTimeline.AddAcousticEvent(oEvent, true);
				}
			}			
			return bEventAdded;
		}
		


		public bool AddAcousticCycle(AcousticCycle oAcousticCycle,
		    List<NodeList> NodeLists, DataObjectUID CycleUID,
			ITimeConverter itp)
		{
			bool bEventAdded = false;

			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				PCInstrumentTime now = PCInstrumentTime.Now;

				// The earliest start is now plus the full transmit delay, rounded to the
				// millisecond, and it is stored on the cycle before any time sync adjustment.
				PCInstrumentTime oldStart = now + TotalTxDelay;
				oldStart = SystemInterface.RoundToMillisecond(oldStart);
			    oAcousticCycle.CycleStartTime = oldStart;  
				bEventAdded = false;
				TimeSpan shuffleOffset = RETRY_SPACING;

				// With time sync on, the cycle starts on the next common time window, and a
				// refused cycle moves a whole window later rather than 10 ms.
				if (m_ISystem.IsTimeSynchronised)
				{
					oAcousticCycle.CycleStartTime = GetNextCommonTimeWindow(oldStart, itp);
					shuffleOffset = TimeSpan.FromSeconds( m_ISystem.TimeSyncWindowSeconds);
				}

				do
				{
					// Only when every node list is accepted with false is the pass repeated with
					// true; otherwise the cycle start moves by the shuffle step and all node lists
					// are tried again.
					if (AddCycleInternal(NodeLists,false))
					{
						bool DubNULL = AddCycleInternal(NodeLists, true);
						bEventAdded = true;
					}
					else
					{
						oAcousticCycle.CycleStartTime = oAcousticCycle.CycleStartTime + shuffleOffset;
					}
				}
				while (!bEventAdded);
			}

			return bEventAdded;
		}

		public void WaitForNextTxWindow(ITimeConverter itp)
		{
			TimeSpan DelayToTime = TimeSpan.Zero;
			PCInstrumentTime now = PCInstrumentTime.Now;
			// Targets the first window at least 100 ms ahead, then wakes early by TotalTxDelay
			// plus 20 ms. A delay of zero or less, or of 30 s or more, skips the sleep and returns
			// at once.
			DelayToTime = GetNextCommonTimeWindow(now + TimeSpan.FromMilliseconds(100), itp) - now;
			DelayToTime -= (TotalTxDelay + TimeSpan.FromMilliseconds(20));
			if (DelayToTime > TimeSpan.Zero && DelayToTime < TimeSpan.FromSeconds(30))
			{
				System.Threading.Thread.Sleep(DelayToTime);
			}
		}

		private PCInstrumentTime GetNextCommonTimeWindow(PCInstrumentTime BaseTime, ITimeConverter itp)
		{
			PCInstrumentTime nextEventAt;
			using (m_AcousticTimeLineLock.EnterRead())
			{
				CommonTime now = itp.GetApproximateCommonTime();
				// Time of day on the common timescale, with milliseconds kept as a fraction of a
				// second.
				TimeSpan now_TOD = TimeSpan.FromSeconds(now.Hour * 3600 + now.Minute * 60 + now.Second + now.Millisecond / 1000.0);
				double windowMillis = m_ISystem.TimeSyncWindowSeconds * 1000;
				double offsetMillis = m_ISystem.TimeSyncWindowOffsetSeconds * 1000;
				// Example: with a 2 s window, a 0.5 s offset and a time of day of 10.3 s, this is
				// (10300 - 500) / 2000 = 4.9, truncated to 4. The next window is then (1 + 4) *
				// 2000 + 500 = 10500 ms past midnight.
				double WindowsSince = (now_TOD.TotalMilliseconds - offsetMillis) / windowMillis;
				CommonTime next = now.Date + TimeSpan.FromMilliseconds((1 + (int)WindowsSince) * windowMillis + offsetMillis);
				nextEventAt = itp.ConvertToPCInstrumentTime(next);
				// If the converted window is not after the base time, one more window is added,
				// and only once.
				if (nextEventAt <= BaseTime)
				{
					nextEventAt += TimeSpan.FromMilliseconds(windowMillis);
				}
				PCInstrumentTime nowPC = PCInstrumentTime.Now;
				TimeSpan ts = nextEventAt - nowPC;
				// A result more than two windows from now in either direction is logged and
				// replaced by now, which bounds what callers receive.
				if (Math.Abs(ts.TotalMilliseconds) > (windowMillis * 2))
				{
					m_ISystem.DebugWriteLine("Next Event: Delta from now = " + ts.TotalMilliseconds.ToString() + "ms!!");
					nextEventAt = nowPC;
				}
			}
			return nextEventAt;
		}

		public bool AddCompattCommand(DeviceUID pTcvrUID, CommandInterrogation oCommand, CommandReply oReply)
		{
			bool bEventAdded = false;
			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				PCInstrumentTime now = PCInstrumentTime.Now;
				PCInstrumentTime oldStart = now + TotalTxDelay;
				TimeSpan shuffleOffset = RETRY_SPACING;
				oldStart = SystemInterface.RoundToMillisecond(oldStart);
				if (m_ISystem.IsTimeSynchronised)
				{
					oldStart = GetNextCommonTimeWindow(oldStart, m_ISystem.TimeProvider.GetTimeConverterSnapshot());
					shuffleOffset = TimeSpan.FromSeconds(m_ISystem.TimeSyncWindowSeconds);
				}
				// Command and reply are shifted by the same amount here and on every retry, so the
				// gap between them is kept.
				TimeSpan Diff = oldStart - oCommand.Start;
				SetEventTime(oCommand, Diff);
				SetEventTime(oReply, Diff);

				bEventAdded = false;
				do
				{
					if (AddCommandInternal(pTcvrUID, oCommand,oReply, false))
					{
					 bool dubNull =	AddCommandInternal(pTcvrUID, oCommand, oReply, true);

						bEventAdded = true;
					}
					else
					{
						SetEventTime(oCommand, shuffleOffset);
						SetEventTime(oReply, shuffleOffset);
					}
				} while (!bEventAdded);
			}
			return bEventAdded;
		}

		/// <summary>
		/// Both the command and the reply are attempted even if the command is refused; the result
		/// is false if either is refused.
		/// </summary>
		private bool AddCommandInternal(DeviceUID pTcvrUID, CommandInterrogation oCommand, CommandReply oReply, bool bJustDryRun)
		{
			bool bAddResult = true;
			TransceiverTimeline transceiverTimeline = null;
			transceiverTimeline = GetTransceiverTimeline(pTcvrUID);
			if (transceiverTimeline != null)
			{
				if (!transceiverTimeline.AddAcousticEvent(oCommand, bJustDryRun))
				{
					bAddResult = false;
				}
			}
			transceiverTimeline = GetTransceiverTimeline(pTcvrUID);
			if (transceiverTimeline != null)
			{
				if (!transceiverTimeline.AddAcousticEvent(oReply, bJustDryRun))
				{
					bAddResult = false;
				}
			}
			return bAddResult;
		}

		private bool AddCycleInternal(List<NodeList> NodeLists, bool bJustDryRun)
		{
			bool bEventAdded = true;
			TransceiverTimeline transceiverTimeline = null;
			// For each node list, the transmit pulse goes on the Tx node's timeline and each
			// non-null receive pulse goes on the Rx node's timeline. The first refusal ends the
			// whole pass with false; an empty NodeLists returns true.
			foreach (NodeList nodeList in NodeLists)
			{
				transceiverTimeline = GetTransceiverTimeline(nodeList.TxNodeUID);
				if (transceiverTimeline != null)
				{
					if(!transceiverTimeline.AddAcousticEvent(nodeList.GetTransmitPulse(), bJustDryRun))
					{
						bEventAdded = false;
						break;
					}
				}

				transceiverTimeline = GetTransceiverTimeline(nodeList.RxNodeUID);
				foreach (RxPulse pulse in nodeList.GetReceivePulses())
				{
					if (pulse != null && transceiverTimeline != null)
					{
						if (!transceiverTimeline.AddAcousticEvent(pulse,bJustDryRun))
						{
							bEventAdded = false;
							break;
						}
						else
						{
							bEventAdded = true;
						}
					}
				}
				if (bEventAdded == false)
					break;
			}
			return bEventAdded;
		}


		private void SetEventTime(AcousticEvent oEvent, TimeSpan Offset)
		{
			// Moves the start by the offset; a negative offset moves it earlier.
			oEvent.Start = oEvent.Start + Offset;
		}

		private bool DevicesChanged()
		{
			bool bChanged = false;
			// Reading and clearing happen under one write lock, so each notification triggers at
			// most one device check.
			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				bChanged = m_bDevicesChanged;
				m_bDevicesChanged = false;
			}
			return bChanged;
		}

		private void CheckForDevices()
		{
			// Queried before the write lock is taken; both passes below work on this one snapshot.
			List<DeviceUID> TcvrDevices = m_ISystem.GetTransceivers(false);
			using (m_AcousticTimeLineLock.EnterWrite(33000))
			{
				// For any TCVR that is currently plugged in, make sure it's in the list.
				foreach (DeviceUID pDeviceUID in TcvrDevices)
				{
					// Check if the current TCVR is in the list.
					bool bFound = false;
					foreach (TransceiverTimeline pTransceiverTimeline in m_pTransceiverTimelines)
					{
						if (pTransceiverTimeline != null)
						{
							if (pTransceiverTimeline.UID == pDeviceUID)
							{
								bFound = true;
								break;
							}
						}
					}
					// If we don't find it, add it to the list.
					if (!bFound)
					{
						this.m_pTransceiverTimelines.Add(new TransceiverTimeline(pDeviceUID,m_ISystem));
						m_ISystem.DebugWriteLine("Scheduler - Adding transceiver timeline for " + pDeviceUID.ToString());
					}
				}

				// Search for any TCVR in the list that is not plugged in and remove it.
				for (int i = this.m_pTransceiverTimelines.Count - 1; i >= 0; i--)
				{
					TransceiverTimeline pTransceiverTimeline = m_pTransceiverTimelines[i];
					if (pTransceiverTimeline != null)
					{
						// Search in the list for the UID of the transceiver we just found in the list.
						bool bFound = false;
						foreach (DeviceUID pDeviceUID in TcvrDevices)
						{
							if (pTransceiverTimeline.UID == pDeviceUID)
							{
								bFound = true;
								break;
							}
						}
						// If we don't find it, we remove the transceiver from the list.
						if (!bFound)
						{
							m_ISystem.DebugWriteLine("Scheduler - Removing transceiver timeline for " + pTransceiverTimeline.UID.ToString());
							this.m_pTransceiverTimelines.RemoveAt(i);
						}
					}
				}
			}
		}
	}
}
