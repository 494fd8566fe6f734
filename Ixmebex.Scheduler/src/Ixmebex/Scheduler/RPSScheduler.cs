/*
 * Books acoustic interrogations for a list of riser beacons and runs sensor and current-meter
 * measurements against them, with retries. When all four per-task queues are empty,
 * ScheduleNextTask fills them from the beacon list. GetNextTask then walks each queue from last
 * entry to first, once per retry pass, before moving on to the next task type. Each booked command
 * starts DoService or SimpleDoService on a thread-pool thread. Those methods drain the queues,
 * record service times, and raise or clear alarms. GetNextTimeMeasurementRequired and
 * CanIDoMeasurement use those service times, the riser timing settings and the user-request flags
 * to decide when the next command may go out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmebex;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.UID;

using Ixmebex.ApplicationSettings;

namespace Ixmebex.Scheduler
{
   /// <summary>
   /// Scheduler, or Task Generator, for servicing the reporting of RPS 
   /// and measurement requests.
   /// </summary>
   internal class RPSScheduler : MarshalByRefObject, IMeasurementRPS
   {
      /// <summary>
      /// Seconds to wait after a sensor measurement of a beacon before its next measurement is due
      /// </summary>
      int measAlarmSeconds = 25;

      private ISystemInterface oSite;
      private AcousticTimeline oTimeline;
      /// <summary>
      /// Counts the retry passes made over the current task type's queue; GetNextTask moves to the
      /// next task type once it reaches m_maxRetries.
      /// </summary>
      private int iFinalTry;
      /// <summary>
      /// Number of passes over each queue before its remaining entries are dropped; loaded in
      /// GetBeaconProfileTiming and zero until then.
      /// </summary>
      private int m_maxRetries;
      /// <summary>
      /// Per beacon, true while its last BEACON measurement came back valid. DoService skips the
      /// TRANSPONDER repeat for a beacon marked true, so only beacons with invalid readings are
      /// measured a second time. Entries are added as true and are never removed.
      /// </summary>
      private Dictionary<IReferenceFrame, bool> blAvailable = new Dictionary<IReferenceFrame, bool>( );

      /// <summary>
      /// Start time of the most recently booked interrogation; riser separation timing counts from
      /// here.
      /// </summary>
      private PCInstrumentTime m_transponderDataTime = PCInstrumentTime.MinValue;
      /// <summary>
      /// Start time of the first interrogation booked after the queues were refilled; riser
      /// collection timing counts from here.
      /// </summary>
      private PCInstrumentTime m_startRPSTime = PCInstrumentTime.MinValue;
      /// <summary>
      /// True while a measurement is running on a worker thread; CanIDoMeasurement reports false
      /// meanwhile.
      /// </summary>
      private bool m_servicingMeasurement;
      /// <summary>
      /// When true, GetNextTimeMeasurementRequired drops the separation interval between beacons.
      /// It is reset from the fast-collection setting on each ScheduleNextTask call, then
      /// overridden by m_return for a user request.
      /// </summary>
      private bool m_RPSPriority;
      private bool m_requestedByUser;
      /// <summary>
      /// Fast flag passed to RequestMeasurement; ScheduleNextTask copies it into m_RPSPriority when
      /// it fills the queues for that request.
      /// </summary>
      private bool m_return;
      /// <summary>
      /// Averaging setting loaded from the manager. It is copied into m_span whenever the queues
      /// are refilled, because m_span is what current-meter commands and read timing actually use.
      /// </summary>
      private byte m_averagingSamples = 100;
      private byte m_span = 100;
      private RiserProfilingMode m_riserMode = RiserProfilingMode.Disabled;
      private TimeSpan m_riserCollectionInterval = TimeSpan.Zero;
      private TimeSpan m_riserSeparationInterval = TimeSpan.Zero;
      private List<IReferenceFrame> m_beacons = new List<IReferenceFrame>();
      /// <summary>
      /// One queue per TaskTypes value, indexed by (int)TaskTypes: 0 BEACON, 1 TRANSPONDER, 2
      /// AQUADOPPSTART, 3 AQUADOPPREAD. The array length must match the enum entries before NONE.
      /// </summary>
      private List<IReferenceFrame>[] m_queue = new List<IReferenceFrame>[] { new List<IReferenceFrame>(), new List<IReferenceFrame>(), new List<IReferenceFrame>(), new List<IReferenceFrame>() };
      /// <summary>
      /// Cursor into the current queue. It starts at Count-1 and is decremented after each serviced
      /// task; a negative value means the pass is over. Removing entries can leave it past the end,
      /// and GetNextTask clamps it back.
      /// </summary>
      private int ifinalTries;
      
      /// <summary>
      /// Time each beacon's current meter was started; the AQUADOPPREAD task waits m_span+5 seconds
      /// after it, and is dropped if no entry exists.
      /// </summary>
      private Dictionary<IReferenceFrame, PCInstrumentTime> dServicedBea = new Dictionary<IReferenceFrame, PCInstrumentTime>();
      /// <summary>
      /// Time each beacon's BEACON measurement succeeded; the TRANSPONDER repeat waits
      /// measAlarmSeconds after it, and is dropped if no entry exists.
      /// </summary>
      private Dictionary<IReferenceFrame, PCInstrumentTime> dServicedTransponder = new Dictionary<IReferenceFrame, PCInstrumentTime>();
      /// <summary>
      /// Task type now being worked through; NONE means no pass is in progress.
      /// </summary>
      private TaskTypes taskType = TaskTypes.NONE;
      private RPSStatus m_nStatus;
      private DeviceUID m_deviceInAction;
      private bool m_bRiserBeaconFastCollection;
      private bool m_bBeaconSensorMonitoringEnabled;
      /// <summary>
      /// Set while a user-requested fast run is in progress. ClearIfStateDone or CancelMeasurement
      /// clears it and the fast-mode status bit together.
      /// </summary>
      private bool m_bFastBeaconRequestScheduled;

      public RPSScheduler(ISystemInterface ahostInterface, AcousticTimeline atimeline)
      {
         this.oSite = ahostInterface;
         this.oTimeline = atimeline;

         // The configured value replaces the default of 25 seconds only when the settings store
         // opens. int.Parse throws on text that is not a number, which ends construction.
         ApplicationSerializer serializer = ApplicationSerializer.Open(false);
         if (serializer != null)
         {
            measAlarmSeconds = int.Parse(serializer.GetSettingsData("Performance", "MeasAlarmSec"));
         }
      }

      /// <summary>
      /// Sensor kinds handled by DoService. A beacon with any of these is queued for BEACON and
      /// TRANSPONDER tasks, and only these kinds are requested from it.
      /// </summary>
      static List<Ixmebex.DeviceManager.Sensors.SensorType> ixmebexSensors = new List<Ixmebex.DeviceManager.Sensors.SensorType>
      {
            Ixmebex.DeviceManager.Sensors.SensorType.Depth,
            Ixmebex.DeviceManager.Sensors.SensorType.Temperature,
            Ixmebex.DeviceManager.Sensors.SensorType.BatteryVoltage,
            Ixmebex.DeviceManager.Sensors.SensorType.SoundVelocity,
            Ixmebex.DeviceManager.Sensors.SensorType.RollPitch
      };

      /// <summary>
      /// Dont allow your instance to die.
      /// </summary>
      /// <returns></returns>
      public override Object InitializeLifetimeService()
      {
         // A null lease from a MarshalByRefObject gives the object an infinite Remoting lifetime,
         // so remote proxies stay connected for the life of the process.
         return null;
      }


      /// <summary>
      /// Asynchronous events called OnRPSMeasurementStatusChanged (see IMeaurementRPS)
      /// are fired here.
      /// </summary>
      private void SignalStatus(string sMessage)
      {
         // Every status change goes through here, so subscribers always receive the current flags
         // and device together with the message.
         m_StatusChanged.Fire(this, new RPSStatusEventArgs(m_nStatus, m_deviceInAction, sMessage));
      }

      /// <summary>
      /// IMeasurementRPS:User requests RPS measurement ASAP.  
      /// Can be used to replace a Automatic_scheduler, for example.
      /// User requests measurement ASAP
      /// </summary>
      public void RequestMeasurement(bool bFast)
      {
         // Only flags the request; the fast run itself starts when ScheduleNextTask next fills the
         // queues. If no beacons are configured, GetNextTimeMeasurementRequired cancels the
         // request.
         m_requestedByUser = true;
         m_return = bFast;
         m_nStatus |= RPSStatus.RPS_PENDING_MEASUREMENT;
         SignalStatus("IMeasurementRPS:User requests RPS measurement ASAP");
      }

      /// <summary>
      /// IMeasurementRPS:Remove a transponder from the scheduler
      /// </summary>
      /// <param name="rf"></param>
      public void RemoveBeaconTask(ReferenceFrameUID rf)
      {
         if (rf != null)
         {
            // Matches by UID across all four queues. The cursor is left alone; GetNextTask clamps
            // it if the queue shrank below it.
            for (int i = 0; i < m_queue.Length; i++)
            {
               int numRemoved = m_queue[i].RemoveAll(delegate (IReferenceFrame _rf)
               { return _rf.GetUID() == rf; });
            }
         }
      }

      /// <summary>
      /// IMeasurementRPS:Clears pending requests to do measurements and
      /// resets any trackers so RPS can begin again from scratch.
      /// </summary>
      public void ResetRPSScheduler()
      {
         // With both times at MinValue, the riser interval sums in GetNextTimeMeasurementRequired
         // land far in the past, so the next measurement becomes due at once.
         m_transponderDataTime = PCInstrumentTime.MinValue;
         m_startRPSTime = PCInstrumentTime.MinValue;
      }

      /// <summary>
      /// IMeasurementRPS:Clears pending tasks for this measurement object
      /// </summary>
      public void ClearTasks()
      {
         // The task type and cursor are not reset; GetNextTask finds the queues empty and stays on
         // or falls back to NONE.
         for (int i = 0; i < m_queue.Length; i++)
         {
            m_queue[i].Clear();
         }
      }

      /// <summary>
      /// IMeasurementRPS:Clears pending tasks and any scheduled fast request.
      /// </summary>
      public void CancelMeasurement()
      {
         ClearTasks();

         // The status bit and event are only touched when a fast run was pending, so a plain
         // cancel sends no status event.
         if (m_bFastBeaconRequestScheduled)
         {
            m_bFastBeaconRequestScheduled = false;
            m_nStatus &= ~RPSStatus.RPS_DOING_MEAS_IN_FAST_MODE;
            SignalStatus("Clears pending tasks for this measurement object");
         }
      }

      /// <summary>
      /// IMeasurementRPS:Subscribes his callbacks that he would like to know
      /// about (currently only OnRPSMeasurementStatusChanged)
      /// </summary>
      /// <param name="del">The class that wants status</param>
      public void SubscribeTo_StatusChanged(BaseSuperDelegate del)
      {
         m_StatusChanged.SubscribeTo(del);
      }

      /// <summary>
      /// IMeasurementRPS:Unsubscribe to here - annonymous delegates are not good enough to 
      /// suppport UnSubscribeTo_OnRPSMeasurementStatusChanged.
      /// </summary>
      /// <param name="del">The class that wants to be unsubscribed to status</param>
      public void UnSubscribeTo_StatusChanged(BaseSuperDelegate del)
      {
         m_StatusChanged.UnSubscribeTo(del);
      }

      /// <summary>
      /// IMeasurementRPS:Returns the status to the external observer who asks
      /// instead of waiting for the event OnRPSMeasurementStatusChanged.
      /// </summary>
      /// <returns>Returns scheduler status</returns>
      public RPSStatusEventArgs GetStatus()
      {
         RPSStatusEventArgs e = new RPSStatusEventArgs(m_nStatus, m_deviceInAction);
         return e;
      }

      /// <summary>
      /// Returns true only when no measurement is running and the current time has reached the due
      /// time. For example, with a due time of 10:00:00 and a resume time of 10:00:10, the
      /// measurement waits until 10:00:40.
      /// </summary>
      public bool CanIDoMeasurement()
      {
         bool b = false;

         PCInstrumentTime pcInstTimeNext = GetNextTimeMeasurementRequired();
         PCInstrumentTime pcInstTimeResume = oSite.ResumeTime + new TimeSpan(0, 0, 30);
         // MaxValue means nothing is due, and it is kept as is so the resume time cannot turn
         // "never" into a real time.
         if( pcInstTimeNext != PCInstrumentTime.MaxValue )
         {
            pcInstTimeNext = PCInstrumentTime.Max(pcInstTimeNext, pcInstTimeResume);
         }

         if( !m_servicingMeasurement )
         {
            if( PCInstrumentTime.Now >= pcInstTimeNext )
            {
               b = true;
            }
         }

         return b;

      }
      /// <summary>
      /// Check on who is in the Queue.
      /// </summary>
      /// <returns>True if any are not empty</returns>
      private bool m_queueEmpty( )
      {
         // Returns true when at least one queue holds an entry and false when all are empty. The
         // callers here rely on that meaning.
         bool b=false;
         for( int i=0; i<m_queue.Length; i++ )
         {
            if( m_queue[i].Count>0 )
            {
               b=true;
               break;
            }
         }
         return b;
      }
      /// <summary>
      /// Calculate the time when the next measurement is needed
      /// </summary>
      /// <returns>Next measurement time OR PCInstrumentTime.MaxValue for no requests</returns>
      private PCInstrumentTime GetNextTimeMeasurementRequired( )
      {
         PCInstrumentTime pcInstTimeMinimum = PCInstrumentTime.MaxValue;

         TaskTypes ltasks;
         IReferenceFrame rf;
         // Also moves the cursor and task type as a side effect, so calling this method can change
         // which task ScheduleNextTask picks next.
         GetNextTask( out ltasks, out rf );

         if( m_beacons.Count > 0 )
         {
            if (!m_queueEmpty())
            {
               // A pending user request makes the next task due immediately in any riser mode
               // except Disabled.
               if( m_requestedByUser && m_riserMode != RiserProfilingMode.Disabled )
               {
                  pcInstTimeMinimum = PCInstrumentTime.MinValue;
               }
               else if( this.m_riserMode == RiserProfilingMode.Auto && !this.m_RPSPriority )
               {
                  // Waits for both the repeat period since the run started and the separation
                  // since the last interrogation. For example, start 10:00:00 + 600 s and last
                  // 10:03:00 + 30 s give max(10:10:00, 10:03:30) = 10:10:00.
                  pcInstTimeMinimum = PCInstrumentTime.Max(this.m_startRPSTime + this.m_riserCollectionInterval, this.m_transponderDataTime + this.m_riserSeparationInterval);
               }
               else if( this.m_riserMode == RiserProfilingMode.Auto )
               {
                  // With priority set, the separation gap is dropped and only the repeat period is
                  // enforced.
                  pcInstTimeMinimum = PCInstrumentTime.Max(this.m_startRPSTime + this.m_riserCollectionInterval, this.m_transponderDataTime);
               }
            }
            else if( m_riserMode != RiserProfilingMode.Disabled )
            {
               // With the queues empty, a new fill is allowed at once in priority or Idle mode;
               // otherwise it waits one separation interval after the last interrogation.
               if( this.m_RPSPriority || this.m_riserMode == RiserProfilingMode.Manual )
               {
                  pcInstTimeMinimum = PCInstrumentTime.MinValue;
               }
               else
               {
                  pcInstTimeMinimum = this.m_transponderDataTime + this.m_riserSeparationInterval;
               }
            }
            // A read must follow its start by m_span+5 seconds (105 s for 100), and this can only
            // push the due time later.
            if( ltasks == TaskTypes.AQUADOPPREAD )
            {
               if (dServicedBea.ContainsKey(rf))
               {
                  PCInstrumentTime t = dServicedBea[rf];
                  pcInstTimeMinimum = PCInstrumentTime.Max(pcInstTimeMinimum, t + TimeSpan.FromSeconds(m_span + 5));
               }
               else
               {
                  // No start record means the start failed or was never made, so the read is
                  // dropped from the queue instead of being scheduled.
                  m_queue[(int)ltasks].Remove(rf);
               }
            }
            // The TRANSPONDER repeat waits measAlarmSeconds after a successful BEACON measurement
            // of the same beacon; without one, it is dropped.
            if( ltasks == TaskTypes.TRANSPONDER )
            {
               if( dServicedTransponder.ContainsKey(rf) )
               {
                  PCInstrumentTime t = dServicedTransponder[rf];
                  pcInstTimeMinimum = PCInstrumentTime.Max(pcInstTimeMinimum, t + TimeSpan.FromSeconds(measAlarmSeconds));
               }
               else
               {
                  m_queue[(int)ltasks].Remove(rf);
               }               
            }
         }
         else
         {
            // With no beacons configured, a pending user request can never be served, so it is
            // cancelled and reported.
            if( m_requestedByUser )
            {
               m_requestedByUser = false;
               m_nStatus &= ~(RPSStatus.RPS_PENDING_MEASUREMENT);
               SignalStatus("Cancelling User request to begin RPS if nothing connected");
            }
         }

         return pcInstTimeMinimum;
      }

      public void AcousticsOccurredAllowed()
      {
         // Only the redundancy master books acoustic commands; on other nodes this does nothing.
         // The result of ScheduleNextTask is not used.
         if (SystemManager.Redundancy.IsMaster)
         {
            bool b = ScheduleNextTask();
         }
      }

      public bool ScheduleNextTask()
      {
         bool busedPipe = false;
         // Priority returns to the configured fast-collection setting on every call; a user fast
         // request overrides it below only when the queues are refilled.
         this.m_RPSPriority = m_bRiserBeaconFastCollection;

         TaskTypes ltask;
         IReferenceFrame rf;

         // All queues empty: rebuild them from the beacon list in depth order. Each beacon gets
         // both sensor tasks and/or both current-meter tasks, depending on the sensors it reports.
         if (!this.m_queueEmpty() )
         {
            foreach (IReferenceFrame beacon in m_beacons)
            {
               IDevice device = oSite.GetDevice(beacon.GetUID() as DeviceUID);
               if (device is IBeacon)
               {
                  BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;

                  if (props != null)
                  {
                     // m_span takes the averaging value only when at least one beacon has readable
                     // properties.
                     this.m_span = this.m_averagingSamples;
                     List<Ixmebex.DeviceManager.Sensors.SensorData> sensors = props.Sensors;

                     foreach (Ixmebex.DeviceManager.Sensors.SensorData sensor in sensors)
                     {
                        // One matching sensor is enough to queue the beacon; the break stops it
                        // from being queued twice.
                        if (ixmebexSensors.Contains(sensor.Sensor))
                        {
                           this.m_queue[0].Add(beacon);
                           this.m_queue[1].Add(beacon);
                           break;
                        }
                     }
                     foreach (Ixmebex.DeviceManager.Sensors.SensorData sensor in sensors)
                     {
                        if (sensor.Sensor == Ixmebex.DeviceManager.Sensors.SensorType.CurrentMeter)
                        {
                           this.m_queue[2].Add(beacon);
                           this.m_queue[3].Add(beacon);
                           break;
                        }
                     }
                  }
               }
            }

            // Set to -1 here, but when taskType is NONE, GetNextTask resets it to 0 as the new
            // BEACON pass starts.
            iFinalTry = -1;
            // True when the refill queued at least one beacon.
            bool haveRealBeaconsToDo = this.m_queueEmpty();
            if (haveRealBeaconsToDo && m_requestedByUser)
            {
               m_RPSPriority = m_return;
               m_bFastBeaconRequestScheduled = true;
               m_nStatus |= RPSStatus.RPS_DOING_MEAS_IN_FAST_MODE;
               m_nStatus &= ~(RPSStatus.RPS_PENDING_MEASUREMENT);
               SignalStatus("User requests RPS measurement - realBeacons");
            }
            // The user request is consumed by this refill even when no beacon was queued.
            m_requestedByUser = false;

            busedPipe = true;
            // No beacon has a supported sensor, so nothing is booked and the caller gets false.
            if (!haveRealBeaconsToDo)
            {
               return false;
            }
         }
         // Returns NONE with a null frame when the queues are exhausted or empty.
         this.GetNextTask( out ltask, out rf );
         if( ltask == TaskTypes.NONE && rf == null )
         {
            return true;
         }
         IDeviceReferenceFrame riserBeacon = rf as IDeviceReferenceFrame;
         // Beacons whose riser node type is no longer Riser are not interrogated here: the entry
         // is removed and the cursor stepped, and the call still reports success.
         if( riserBeacon != null && riserBeacon.GetRiserProfilingNodeType() != RiserProfilingNodeType.Riser )
         {
            bool b = this.m_queue[(int)ltask].Remove( rf );
            this.ifinalTries--;
            this.ClearIfStateDone( );
            return true;
         }
         DeviceUID uid = rf.GetUID( ) as DeviceUID;
         if( uid != null )
         {
            // A beacon with no telemetry transceiver cannot be reached; only a status message is
            // sent and the task stays queued.
            DeviceUID deviceUID = oSite.GetBeaconsTelemetryTransceiver(uid);
            if( deviceUID != null )
            {
               // The interrogation is booked from now with a 500 ms duration.
               CommandInterrogation oEvent = new CommandInterrogation(PCInstrumentTime.Now, TimeSpan.FromMilliseconds(500));
               // The reply window opens after the reverb delay and lasts one round trip at maximum
               // range. For example, 3000 m at 1500 m/s gives 3000/1500*2000 = 4000 ms.
               CommandReply reply = new CommandReply(oEvent.End + oSite.GetReverbDelay(), TimeSpan.FromMilliseconds((oSite.GetMaxRange_m() / oSite.GetAverageSoundSpeed_m_sec()) * 2000.0));

               // If the timeline rejects the booking, nothing changes and the same task is picked
               // again on the next call.
               if (oTimeline.AddCompattCommand(deviceUID, oEvent, reply))
               {
                  // Recorded only after the slot is booked, so the separation timing counts from
                  // commands that actually went out.
                  this.m_transponderDataTime = oEvent.Start;
                  // The run start time is taken only from the first command after a refill.
                  if( busedPipe )
                  {
                     m_startRPSTime = oEvent.Start;
                  }
                  if (ltask == TaskTypes.AQUADOPPSTART)
                  {
                     // With sensor monitoring enabled, current-meter tasks are not sent: the entry
                     // is removed and the cursor stepped, just as a worker would do.
                     if( m_bBeaconSensorMonitoringEnabled )
                     {
                        bool b = this.m_queue[2].Remove( rf );
                        this.ifinalTries--;
                        this.ClearIfStateDone( );
                     }
                     else
                     {
                        // BeginInvoke runs the service on a thread-pool thread, so this method
                        // returns while the command is still in progress.
                        new RPSSimpleServiceMeasureEvent(this.SimpleDoService).BeginInvoke(oEvent, rf, TaskTypes.AQUADOPPSTART, null, null);
                     }
                  }
                  else if (ltask == TaskTypes.BEACON || ltask == TaskTypes.TRANSPONDER)
                  {
                     new RPSServiceMeasureEvent(this.DoService).BeginInvoke(oEvent, rf, ltask, null, null);
                  }
                  else if (ltask == TaskTypes.AQUADOPPREAD)
                  {
                     if( m_bBeaconSensorMonitoringEnabled )
                     {
                        bool b = this.m_queue[3].Remove( rf );
                        this.ifinalTries--;
                        this.ClearIfStateDone( );
                     }
                     else
                     {
                        new RPSSimpleServiceMeasureEvent(this.SimpleDoService).BeginInvoke(oEvent, rf, TaskTypes.AQUADOPPREAD, null, null);
                     }
                  }
               }
            }
            else
            {
               SignalStatus("HandleProfileTiming - cannot service beacon - RPSStatus.RPS_PENDING_GROUNDED");
            }
         }
         return true;
      }

      /// <summary>
      /// Get the next task and the device to service from the queues, moving on
      /// to the next task type when the retries for the current one are used up.
      /// </summary>
      /// <param name="task">Task to call</param>
      /// <param name="deviceInQueue">The device service first</param>
      private void GetNextTask(out TaskTypes task, out IReferenceFrame deviceInQueue)
      {
         task = this.taskType;
         // Guards against values past NONE that can result from task++ below.
         if (task > TaskTypes.NONE)
         {
            task = TaskTypes.NONE;
            this.taskType = TaskTypes.NONE;
         }

         deviceInQueue = null;

         if (this.taskType != TaskTypes.NONE )
         {
            // The cursor has walked past the front: either start another pass over the same queue
            // or give up on this task type.
            if (ifinalTries < 0)
            {
               iFinalTry++;
               // Another pass restarts from the back, so entries still queued (failed ones) are
               // retried. For example, with m_maxRetries 3, up to three passes are made.
               if (iFinalTry < m_maxRetries)
               {
                  ifinalTries = m_queue[(int)task].Count - 1;
                  GetNextTask( out task, out deviceInQueue );
                  return;
               }
               // Retries are used up: remaining entries of this type are dropped, and the search
               // moves on to the next type with a fresh pass count.
               m_queue[(int)task].Clear();
               this.taskType++;
               task++;
               iFinalTry = 0;
               if( this.taskType != TaskTypes.NONE )
               {
                  ifinalTries = m_queue[(int)task].Count - 1;
                  GetNextTask( out task, out deviceInQueue );
                  return;
               }
            }
            else
            {
               // Entries were removed since the cursor was set, so it is clamped to the new last
               // entry before reading.
               if (ifinalTries >= m_queue[(int)task].Count)
               {
                  ifinalTries = m_queue[(int)task].Count - 1;
                  GetNextTask( out task, out deviceInQueue );
                  return;
               }
               // The task stays queued; only the service methods remove entries, after success or
               // for beacons with no matching sensors.
               deviceInQueue = m_queue[(int)task][ifinalTries];
               return;
            }
         }
         else
         {
            // No pass in progress but work is queued: start again from BEACON at the back of its
            // queue.
            if( m_queueEmpty( ) )
            {
               iFinalTry=0;
               taskType=TaskTypes.BEACON;
               ifinalTries = m_queue[(int)taskType].Count - 1;
               GetNextTask( out task, out deviceInQueue );
            }
         }                           
      }

      /// <summary>
      /// Requests a sensor measurement from a beacon.
      /// </summary>
      /// <param name="oEvent">Command Interrogation sent</param>
      /// <param name="irf">Target Reference Frame</param>
      private void DoService(CommandInterrogation oEvent, IReferenceFrame irf, TaskTypes task)
      {
         System.Diagnostics.Trace.WriteLine( "Measurement Service Event: " + oEvent.ToString() );
         // Cleared in the finally block. The null-frame return below clears it itself, because
         // that path skips the cursor step.
         m_servicingMeasurement = true;
         if( irf == null )
         {
            m_servicingMeasurement = false;
            m_nStatus &= ~(RPSStatus.RPS_DOING_MEAS_IN_FAST_MODE);
            SignalStatus("reference frame not found - done DoService");
            return;
         }
         try
         {
            DeviceUID uid = irf.GetUID() as DeviceUID;
            m_deviceInAction = uid;
            m_nStatus |= RPSStatus.RPS_DOING_MEASUREMENT;
            // The monitoring flag only picks the status message and which timeout alarm is used.
            if (m_bBeaconSensorMonitoringEnabled)
            {
               this.SignalStatus("cmdMeasAndWaitResponse - fast collection for profiling beacon() - " + irf.GetName());
            }
            else
            {
               this.SignalStatus("GetSensorMeasurement - beacon() - " + irf.GetName());
            }
            IDevice device = this.oSite.GetDevice( uid );
            IBeacon beacon = device as IBeacon;
            if( beacon != null )
            {
               BeaconProperties properties = this.oSite.GetDevice( uid ).GetPropertiesCopy() as BeaconProperties;
               if( properties != null )
               {
                  // Only the supported sensors the beacon actually reports are requested.
                  List<Ixmebex.DeviceManager.Sensors.SensorType> sensors = new List<Ixmebex.DeviceManager.Sensors.SensorType>();
                  foreach( Ixmebex.DeviceManager.Sensors.SensorData sensorData in properties.Sensors )
                  {
                     Ixmebex.DeviceManager.Sensors.SensorType sensor = sensorData.Sensor;
                     if( ixmebexSensors.Contains( sensor ) )
                     {
                        sensors.Add( sensor );
                     }
                  }
                  if( sensors.Count > 0 )
                  {
                     bool success = true;

                     List<IDataItem> observations = null;

                     bool fastReelbeacon;
                     // Beacons missing from blAvailable (not in the configured list) are always
                     // measured.
                     if (blAvailable.TryGetValue(irf, out fastReelbeacon))
                     {
                        // The TRANSPONDER repeat is skipped when the first measurement was valid.
                        // The return still runs the finally block, which steps the cursor.
                        if (task == TaskTypes.TRANSPONDER && fastReelbeacon)
                        {
                           this.m_queue[1].Remove(irf);
                           return;
                        }                        
                     }

                     // TRANSPONDER passes true and 5 where a BEACON task passes false and null;
                     // the call blocks until the reply or a failure.
                     success = beacon.GetSensorMeasurementSynchronously( sensors, oEvent.Start, false, out observations, task == TaskTypes.TRANSPONDER, task == TaskTypes.TRANSPONDER ? 5 : (int?)null ); 
                     Trace.WriteLine( "cmdMeasAndWaitResponse result = " + success );
                     // Set when any returned observation marks itself invalid. Kinds not listed
                     // below never set it.
                     bool bNmsh5 = false;
                     if( observations != null )
                     {
                        foreach (IDataItem message in observations)
                        {
                           if (message is ITemperatureObs)
                           {
                              if (!((message as ITemperatureObs).Valid))
                              {
                                 bNmsh5 = true;
                              }
                           }
                           else if( message is IDepthObs )
                           {
                              if (!((message as IDepthObs).Valid))
                              {
                                 bNmsh5 = true;
                              }
                           }
                           else if (message is ISoundSpeedObs)
                           {
                              if( !(message as ISoundSpeedObs).ValidSpeed )
                              {
                                 bNmsh5 = true;
                              }
                           }
                           else if (message is IPitchRollHeadingObs)
                           {
                              IPitchRollHeadingObs obsPO = message as IPitchRollHeadingObs;
                              if( !obsPO.HeadingValid || !obsPO.PitchValid || !obsPO.RollValid )
                              {
                                 bNmsh5 = true;
                              }
                           }
                           else if (message is IPitchRollObs)
                           {
                              if (!((message as IPitchRollObs).Valid))
                              {
                                 bNmsh5 = true;
                              }
                           }
                           else if (message is IBatteryObs)
                           {
                              if (!((message as IBatteryObs).CountValid))
                              {
                                 bNmsh5 = true;
                              }
                           }
                        }
                     }
                     // An invalid reading raises the alarm only on the TRANSPONDER repeat, and
                     // only in riser mode. An invalid first BEACON reading neither raises nor
                     // clears it.
                     if (bNmsh5 && m_riserMode != RiserProfilingMode.Disabled && task != TaskTypes.BEACON)
                     {
                        this.RegisterAlarm(uid, eTrackerAlarms.RPS_NODE_NMSH5);
                     }
                     else if (!bNmsh5)
                     {
                        this.ClearAlarm(uid, eTrackerAlarms.RPS_NODE_NMSH5);
                     }

                     // Which timeout alarm is cleared follows the same monitoring flag that
                     // DoService uses to raise it.
                     if (success)
                     {
                        if (m_bBeaconSensorMonitoringEnabled)
                        {
                           this.ClearAlarm(uid, eTrackerAlarms.RPS_HYDRO_FAST_MEAS_TIMEOUT);
                        }
                        else
                        {
                           this.ClearAlarm(uid, eTrackerAlarms.RPS_NODE_MEAS_TIMEOUT);
                        }

                        // Recording the time makes the TRANSPONDER repeat due measAlarmSeconds
                        // from now.
                        if (task == TaskTypes.BEACON)
                        {
                           dServicedTransponder[irf] = PCInstrumentTime.Now;
                           bool mr1 = this.m_queue[(int)task].Remove(irf);
                        }
                        else if( task == TaskTypes.TRANSPONDER )
                        {
                           // The repeat is finished, so its time record and queue entry both go.
                           bool mr1 = dServicedTransponder.Remove(irf);
                           bool mr11 = this.m_queue[(int)task].Remove(irf);
                        }

                        // Marks the beacon so that its TRANSPONDER repeat is not skipped.
                        if (bNmsh5 && task == TaskTypes.BEACON)
                        {
                           blAvailable[irf] = false;
                        }                        
                     }
                     else
                     {
                        // Dropping the record makes GetNextTimeMeasurementRequired remove the
                        // TRANSPONDER entry the next time it comes up, so a failed repeat is not
                        // retried.
                        if (task == TaskTypes.TRANSPONDER)
                        {
                           bool remt = dServicedTransponder.Remove(irf);
                        }
                        // The retry event is sent only while passes remain; the entry stays queued
                        // for the next pass.
                        if (iFinalTry + 1 < m_maxRetries)
                        {
                           this.SignalStatus("Beacon timeout, retrying + " + irf.GetName());
                           this.TrackerEventRaise(m_deviceInAction, TrackerEvents.MEASUREMENT_TIMEOUT_RETRYING);
                        }
                        // Timeout alarms are raised only in riser mode; with riser profiling
                        // disabled, a failure is only retried.
                        if (m_riserMode != RiserProfilingMode.Disabled)
                        {
                           if (m_bBeaconSensorMonitoringEnabled)
                           {
                              this.RegisterAlarm( uid, eTrackerAlarms.RPS_HYDRO_FAST_MEAS_TIMEOUT );
                           }
                           else
                           {
                              this.RegisterAlarm( uid, eTrackerAlarms.RPS_NODE_MEAS_TIMEOUT );
                           }
                        }
                     }
                     // The second Remove is harmless when the entry is already gone; it returns
                     // false.
                     if( success && !bNmsh5)
                     {
                         bool rem = this.m_queue[(int)task].Remove(irf);
                        if (task == TaskTypes.BEACON)
                        {
                            this.blAvailable[irf] = true;
                        }                        
                     }
                  }
                  else
                  {
                     System.Diagnostics.Trace.WriteLine( "No supported sensor for measurement - " + irf.GetName() );
                     // A beacon with none of the supported sensors is dropped so that later passes
                     // do not revisit it.
                     bool remm = this.m_queue[(int)task].Remove( irf );
                  }
               }
               else
               {
                  System.Diagnostics.Trace.WriteLine( "Device propeties null - " + irf.GetName() );
               }
            }
            else
            {
               // Entries for devices that are not beacons are not removed here, so later passes
               // reach them again until the retries run out.
               System.Diagnostics.Trace.WriteLine( "Device not in device manager- " + irf.GetName() + " [but may be a tcp/ip connected device] - removing it from queue" );
            }

            m_deviceInAction = uid;
            m_nStatus &= ~(RPSStatus.RPS_DOING_MEASUREMENT);
            if (m_bBeaconSensorMonitoringEnabled)
            {
               this.SignalStatus("Received data when doing cmdMeasAndWaitResponse - fast collection for profiling beacon() - " + irf.GetName());
            }
            else
            {
               this.SignalStatus("Received data when doing GetSensorMeasurement - beacon() - " + irf.GetName());
            }
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "", 31029);
         }
         finally
         {          
            // Always runs after the try starts: frees the busy flag, moves the cursor to the
            // previous entry, and checks whether the fast run is finished.
            m_servicingMeasurement = false;
            ifinalTries--;
            ClearIfStateDone();
         }
      }

      /// <summary>
      /// Starts or reads the current meter of a beacon.
      /// </summary>
      /// <param name="oEvent">Command Interrogation sent</param>
      /// <param name="irf">Target Reference Frame</param>
      private void SimpleDoService(CommandInterrogation oEvent, IReferenceFrame irf, TaskTypes task)
      {
         System.Diagnostics.Trace.WriteLine( "Measurement Service Event: " + oEvent.ToString( ) );
         // Same busy flag, cursor and finally handling as DoService.
         m_servicingMeasurement = true;
         if( irf == null )
         {
            m_servicingMeasurement = false;
            m_nStatus &= ~(RPSStatus.RPS_DOING_MEAS_IN_FAST_MODE);
            SignalStatus("reference frame not found - done SimpleDoService");
            return;
         }
         try
         {
            DeviceUID uid = irf.GetUID( ) as DeviceUID;
            m_deviceInAction = uid;
            m_nStatus |= RPSStatus.RPS_DOING_MEASUREMENT;
            if( task == TaskTypes.AQUADOPPSTART )
            {
               this.SignalStatus( "cmdMeasAndWaitResponse - fast collection for profiling aquadopp() - " + irf.GetName( ) );
            }
            else
            {
               this.SignalStatus( "cmdMeasAndWaitResponse - beacon() - " + irf.GetName( ) );
            }
            IDevice device = this.oSite.GetDevice( uid );
            IBeacon beacon = device as IBeacon;
            if( beacon != null )
            {
               BeaconProperties properties = this.oSite.GetDevice( uid ).GetPropertiesCopy() as BeaconProperties;
               if( properties != null )
               {
                  List<Ixmebex.DeviceManager.Sensors.SensorData> sensors = properties.Sensors;
                  bool hasAquadopp = false;
                  foreach( Ixmebex.DeviceManager.Sensors.SensorData sensor in sensors )
                  {
                     if( sensor.Sensor == Ixmebex.DeviceManager.Sensors.SensorType.CurrentMeter )
                     {
                        hasAquadopp = true;
                        break;
                     }
                  }
                  if( hasAquadopp )
                  {
                     bool success = true;
                     // Exactly one of start and read is true, chosen by the task type.
                     bool start = false;
                     bool read = false;
                     if( task == TaskTypes.AQUADOPPSTART )
                     {
                        start = true;
                     }
                     else
                     {
                        read = true;
                     }

                     List<IDataItem> observations = null;
                     // m_span is the value copied from the averaging setting at the last refill.
                     success = beacon.StartOrReadAquadoppSynchronously( start, read, m_span, oEvent.Start, false, out observations ); 
                     Trace.WriteLine( "startOrReadAquadoppSynchronously result = " + success + " startVal=" + start.ToString() + " readVal=" + read.ToString());

                     // A successful start records the time that gates the matching read; a
                     // successful read removes that record.
                     if( success )
                     {
                        if( start )
                        {
                           this.dServicedBea[irf] = PCInstrumentTime.Now;
                        }
                        else
                        {
                           bool mrr1 = this.dServicedBea.Remove( irf );
                        }
                        bool mrr = this.m_queue[(int)task].Remove( irf );
                        this.ClearAlarm( uid, eTrackerAlarms.RPS_NODE_MEAS_TIMEOUT );
                     }
                     else
                     {
                        // Clearing the start record makes the matching read be dropped later. A
                        // failed read keeps the entry for another pass.
                        if( m_riserMode != RiserProfilingMode.Disabled )
                        {
                           if( start )
                           {
                              bool r = this.dServicedBea.Remove( irf );
                           }
                           this.RegisterAlarm( uid, eTrackerAlarms.RPS_NODE_MEAS_TIMEOUT );
                        }
                     }
                  }
                  else
                  {
                     // A beacon without a current meter is dropped from this task's queue.
                     bool mr = this.m_queue[(int)task].Remove( irf );
                  }
               }
            }
            else
            {
               Trace.WriteLine("Device not found in device manager " + irf.GetName());
            }

            m_deviceInAction = uid;
            m_nStatus &= ~(RPSStatus.RPS_DOING_MEASUREMENT);
            if( task == TaskTypes.AQUADOPPSTART )
            {
               this.SignalStatus( "Received cmdMeasAndWaitResponse - made " + irf.GetName() );
            }
            else
            {
               this.SignalStatus( "Received cmdMeasAndWaitResponse - made " + irf.GetName() );
            }
         }
         catch (Exception e)
         {
            WindowsEvent.Log(e, "", 31031);
         }
         finally
         {
            // Runs after every current-meter task, success or failure, and moves the cursor to the
            // previous entry.
            m_servicingMeasurement = false;
            ifinalTries--;
            ClearIfStateDone();
         }
      }

      /// <summary>
      /// Clears the fast request if no other tasks are scheduled.
      /// </summary>
      private void ClearIfStateDone()
      {
         TaskTypes ltask;
         IReferenceFrame rf;
         GetNextTask(out ltask, out rf);

         // GetNextTask here also advances the task type when the queues are used up. NONE means
         // all work is finished, which ends a user fast run.
         if (ltask == TaskTypes.NONE)
         {
            if (m_bFastBeaconRequestScheduled)
            {
               m_bFastBeaconRequestScheduled = false;
               // Priority returns to the configured fast-collection setting when the fast run
               // ends.
               m_RPSPriority = m_bRiserBeaconFastCollection;
               m_nStatus &= ~(RPSStatus.RPS_DOING_MEAS_IN_FAST_MODE);
               this.SignalStatus("ClearIfStateDone - done");
            }
         }
      }

      /// <summary>
      /// Update RPS settings for the beacons (the first time, and every time they are updated)
      /// </summary>
      public void GetBeaconProfileTiming()
      {
         Ixmebex.NReferenceFrame.IReferenceFrameManager manager = this.oSite.ReferenceFrameManager;

         if (manager != null)
         {
            m_riserMode = manager.GetRiserProfilingMode();
            m_bBeaconSensorMonitoringEnabled = manager.GetBeaconSensorMonitoringEnabled();
            // Seconds are converted through ticks, so fractional values are kept; for example, 2.5
            // s gives 25,000,000 ticks.
            m_riserCollectionInterval = new TimeSpan((long)(TimeSpan.TicksPerSecond * manager.GetRiserProfilingAutomaticRepeatPeriodSeconds()));
            m_riserSeparationInterval = new TimeSpan((long)(TimeSpan.TicksPerSecond * manager.GetRiserProfilingSeparationIntervalSeconds()));
            m_maxRetries = manager.GetRiserProfilingMaxRetries();
            m_bRiserBeaconFastCollection = manager.GetRiserProfilingFastCollectionMode();
            // While a user fast run is pending, its priority is kept until ClearIfStateDone
            // restores the configured setting.
            if (!m_bFastBeaconRequestScheduled)
            {
               m_RPSPriority = m_bRiserBeaconFastCollection;
            }

            // This order is the order the queues are filled in; GetNextTask then takes entries
            // from the back of each queue.
            m_beacons = manager.GetDepthOrderedRiserBeacons(false);

            // Newly seen beacons start as available, so their TRANSPONDER repeat is skipped unless
            // a BEACON measurement returns invalid data.
            foreach( IReferenceFrame rf in m_beacons )
            {
               if( !blAvailable.ContainsKey( rf ) )
               {
                  blAvailable.Add( rf, true );
               }
            }

            m_averagingSamples = manager.GetRiserProfilingADOPAveragingSamples();
         }       
      }

      protected void RegisterAlarm( DeviceUID uid, eTrackerAlarms alarm )
      {
         // The device UID is cast to a reference-frame UID to find the frame; no alarm is raised
         // when none is found.
         IReferenceFrame rf = this.oSite.ReferenceFrameManager.GetReferenceFrame( (ReferenceFrameUID)uid );
         if( rf != null )
         {
            string name = this.oSite.GetDeviceName(uid);
            List<string> parameters = new List<string>();
            // The device name is passed as both alarm parameters.
            parameters.Add(name);
            parameters.Add( name );
            rf.RaiseAlarm( alarm, Ixmebex.AlarmModel.eSeverity.Critical, parameters, null ); 
         }
      }

      protected void TrackerEventRaise( DeviceUID uid, TrackerEvents trackerEvent )
      {    
         IReferenceFrame rf = this.oSite.ReferenceFrameManager.GetReferenceFrame( (ReferenceFrameUID)uid );
         if( rf != null )
         {
            string name = this.oSite.GetDeviceName(uid);
            rf.RaiseEvent( (int)trackerEvent, name);
         }
      }

      public void ClearAlarm( DeviceUID uid, eTrackerAlarms alarm )
      {
         IReferenceFrame rf = this.oSite.ReferenceFrameManager.GetReferenceFrame( (ReferenceFrameUID)uid );
         if( rf != null )
         {
            rf.ClearAlarm( alarm );
         }
      }

      /// <summary>
      /// Tasks that should be supported here - updated in scheduler.
      /// </summary>
      private enum TaskTypes
      {
         /// <summary>
         /// The first four values are queue indices. GetNextTask increments through them in this
         /// order, and NONE ends the pass sequence, so the order must not change.
         /// </summary>
         BEACON,
         TRANSPONDER,
         AQUADOPPSTART,
         AQUADOPPREAD,
         NONE
      };

      /// <summary>
      /// Perform a Service Measurement at a specific time
      /// </summary>
      /// <param name="oEvent">CommandInterrogation</param>
      /// <param name="irf">Reference Frame to send command to.</param>
      /// <remarks>This is a separate thread from the session layer thread.</remarks>
      private delegate void RPSServiceMeasureEvent(CommandInterrogation oEvent, IReferenceFrame irf, TaskTypes task);
      /// <summary>
      /// Used with BeginInvoke so that current-meter tasks run on a thread-pool thread, like the
      /// sensor tasks.
      /// </summary>
      private delegate void RPSSimpleServiceMeasureEvent(CommandInterrogation oEvent, IReferenceFrame irf, TaskTypes task);

      /// <summary>
      /// Carries the status-changed events that SignalStatus fires and that subscribers join
      /// through SubscribeTo_StatusChanged.
      /// </summary>
      SuperDelegate m_StatusChanged = new SuperDelegate("RPSScheduler::OnRPSMeasurementStatusChanged");
   }
}
