/*
 * Owns the five acoustic schedulers and the timeline they share, and drives them one cycle at a
 * time from Run. The constructor builds a single NSHMonitor and hands that same instance, together
 * with the system and the timeline, to every scheduler. Unless all acoustics are suspended, each
 * Run calls the schedulers in a fixed order. It then runs timeline and system maintenance, checks
 * the NSH response time and ends with a sleep that paces the next cycle. Device, reset and XML
 * events fan out to the schedulers in that same order, and a few events go only to the scheduler
 * concerned.
 */
using System;
using System.Xml;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.UID;


namespace Ixmebex.Scheduler
{
    /// <summary>
    /// All fields are set only in the constructor, so after construction none of them is ever null.
    /// </summary>
    [Serializable]
    public class Negotiator : EverlastingMarshalByRefObject
    {
        #region Private Attributes
        private RangingScheduler m_pSchedulerRanging = null;
        private MeasurementScheduler m_pSchedulerMeasurement = null;
        private CommandScheduler m_pSchedulerCommand = null;
        private PhaseCalibrationScheduler m_pSchedulerPhaseCal = null;
        private AcousticTimeline m_pAcousticTimeline = null;
        private CommandRangingScheduler m_schedulerCommandRanging = null;
        private ISystemInterface m_ISystem = null;
        /// <summary>
        /// One monitor shared by all five schedulers; Run checks it at the end of every cycle.
        /// </summary>
        private NSHMonitor m_pNSHMonitor = null;
        #endregion

        #region Constructor
        public Negotiator(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline)
        {
            m_ISystem = pISystem;
            m_pAcousticTimeline = pAcousticTimeline;
            // Created before the schedulers because each constructor below receives it.
            m_pNSHMonitor = new NSHMonitor(pISystem);

            m_pSchedulerRanging = new RangingScheduler(pISystem, pAcousticTimeline, m_pNSHMonitor);
            m_pSchedulerMeasurement = new MeasurementScheduler(pISystem, pAcousticTimeline, m_pNSHMonitor);
            m_pSchedulerCommand = new CommandScheduler(pISystem, pAcousticTimeline, m_pNSHMonitor);
            m_pSchedulerPhaseCal = new PhaseCalibrationScheduler(pISystem, pAcousticTimeline, m_pNSHMonitor);
            m_schedulerCommandRanging = new CommandRangingScheduler(pISystem, pAcousticTimeline, m_pNSHMonitor);
        }
        #endregion Constructor

        #region Interfaces
        /// <summary>
        /// Passes through the phase calibration scheduler's value, or returns
        /// PCInstrumentTime.MinValue when that scheduler is absent.
        /// </summary>
        public PCInstrumentTime LastPhaseCalTime
        {
            get
            {
                PCInstrumentTime LastPhaseCalTime = PCInstrumentTime.MinValue;
                if (m_pSchedulerPhaseCal != null)
                {
                    LastPhaseCalTime = m_pSchedulerPhaseCal.LastPhaseCalTime;
                }

                return LastPhaseCalTime;
            }
        }

        /// <summary>
        /// Exposes the same measurement scheduler instance that Run drives, so calls through this
        /// interface act on live state.
        /// </summary>
        public IMeasurement GetIFMeasurement()
        {
            return m_pSchedulerMeasurement;
        }

        /// <summary>
        /// Exposes the command scheduler, which therefore implements ITcvrCommand, as the same
        /// instance Run drives.
        /// </summary>
        public ITcvrCommand GetIFTcvrCommand()
        {
            return m_pSchedulerCommand;
        }

        /// <summary>
        /// Resets all five schedulers in the fixed order without null checks, relying on the
        /// constructor having assigned them. The timeline and the NSH monitor are not reset.
        /// </summary>
        public void Reset()
        {
            m_pSchedulerRanging.Reset();
            m_pSchedulerMeasurement.Reset();
            m_pSchedulerCommand.Reset();
            m_pSchedulerPhaseCal.Reset();
            m_schedulerCommandRanging.Reset();
        }

        public void Run()
        {
            // Starts at MinValue; the first scheduler's returned time replaces it, and each later
            // one replaces it only if that time compares lower.
            PCInstrumentTime pcInstrumentTime = PCInstrumentTime.MinValue;
            bool bHasTime = false;



            // When acoustics are suspended, no scheduler runs, but maintenance, the NSH check and
            // the sleep below still happen every cycle.
            if (!m_ISystem.Data.SuspendAllAcoustics)
            {

                if (m_pSchedulerRanging != null)
                {

                    // The schedulers run back to back on the shared timeline in this order:
                    // ranging, command ranging, measurement, command, phase calibration.
                    PCInstrumentTime rangingTime = m_pSchedulerRanging.RunAcoustics();
                    if (!bHasTime || rangingTime < pcInstrumentTime)
                    {
                        pcInstrumentTime = rangingTime;
                        bHasTime = true;
                    }
                }

                if (m_schedulerCommandRanging != null)
                {

                    PCInstrumentTime cmdRangingTime = m_schedulerCommandRanging.RunAcoustics();
                    if (!bHasTime || cmdRangingTime < pcInstrumentTime)
                    {
                        pcInstrumentTime = cmdRangingTime;
                        bHasTime = true;
                    }
                }

                if (m_pSchedulerMeasurement != null)
                {

                    PCInstrumentTime measurementTime = m_pSchedulerMeasurement.RunAcoustics();
                    if (!bHasTime || measurementTime < pcInstrumentTime)
                    {
                        pcInstrumentTime = measurementTime;
                        bHasTime = true;
                    }

                }

                if (m_pSchedulerCommand != null)
                {

                    PCInstrumentTime commandagingTime = m_pSchedulerCommand.RunAcoustics();
                    if (!bHasTime || commandagingTime < pcInstrumentTime)
                    {
                        pcInstrumentTime = commandagingTime;
                        bHasTime = true;
                    }

                }

                if (m_pSchedulerPhaseCal != null)
                {

                    PCInstrumentTime phaseCalTime = m_pSchedulerPhaseCal.RunAcoustics();
                    if (!bHasTime || phaseCalTime < pcInstrumentTime)
                    {
                        pcInstrumentTime = phaseCalTime;
                        bHasTime = true;
                    }

                }
            }

            // Timeline maintenance runs after all schedulers have run for this cycle, and before
            // system maintenance.
            if (m_pAcousticTimeline != null)
            {
                m_pAcousticTimeline.RunMaintenance();
            }


            if (m_ISystem != null)
            {
                m_ISystem.RunMaintenance();
            }

            // While the shared monitor finds the NSH response time insufficient, the timeline is
            // asked to raise it once every cycle.
            if(!m_pNSHMonitor.IsNSHResponseTimeSufficient())
            {
                m_pAcousticTimeline.RaiseNSHResponseTime();
            }

            // The difference is computed before the validity check and is used only if the time is
            // valid and still in the future. Example: a valid time 3 s ahead gives a 3 s sleep and
            // an early return, while an invalid or past time falls through to the fixed 100 ms
            // sleep.
            TimeSpan ts = (TimeSpan)(pcInstrumentTime - PCInstrumentTime.Now);
            if (pcInstrumentTime.IsValid)
            {
                if (ts.Ticks > 0)
                {
                    System.Threading.Thread.Sleep(ts);
                    return;
                }
            }

            // This fallback pause means Run always sleeps before returning.
            System.Threading.Thread.Sleep(100);


        }

        /// <summary>
        /// Only the ranging scheduler is switched: it is enabled while navigating and disabled
        /// otherwise.
        /// </summary>
        public void EnableRangingScheduler(bool bIsNavigating)
        {
            if (m_pSchedulerRanging != null)
                m_pSchedulerRanging.Enabled = bIsNavigating;
        }

        /// <summary>
        /// Beacon settings changes reach only the measurement scheduler, which rebuilds its
        /// collector list on its next RunAcoustics.
        /// </summary>
        public void NotifyMRAMSConfigChanged()
        {
            if (m_pSchedulerMeasurement != null)
            {
                m_pSchedulerMeasurement.NotifyDevicesChanged();
            }
        }

        /// <summary>
        /// The ranging scheduler also has its range cache flushed right after being told. The
        /// timeline is told last, after every scheduler.
        /// </summary>
        public void NotifyDevicesChanged()
        {
            if (m_pSchedulerRanging != null)
            {
                m_pSchedulerRanging.NotifyDevicesChanged();
                m_pSchedulerRanging.FlushRangeCache();
            }

            if (m_schedulerCommandRanging != null)
            {
                m_schedulerCommandRanging.NotifyDevicesChanged();
            }

            if (m_pSchedulerMeasurement != null)
            {
                m_pSchedulerMeasurement.NotifyDevicesChanged();
            }

            if (m_pSchedulerCommand != null)
            {
                m_pSchedulerCommand.NotifyDevicesChanged();
            }

            if (m_pSchedulerPhaseCal != null)
            {
                m_pSchedulerPhaseCal.NotifyDevicesChanged();
            }

            if (m_pAcousticTimeline != null)
            {
                m_pAcousticTimeline.NotifyDevicesChanged();
            }
        }

        /// <summary>
        /// Sends the new device to the five schedulers in the usual order; the timeline is not
        /// told.
        /// </summary>
        public void NotifyDeviceAdded(IDevice pDevice)
        {
            if (m_pSchedulerRanging != null)
            {
                m_pSchedulerRanging.NotifyDeviceAdded(pDevice);
            }

            if (m_schedulerCommandRanging != null)
            {
                m_schedulerCommandRanging.NotifyDeviceAdded(pDevice);
            }

            if (m_pSchedulerMeasurement != null)
            {
                m_pSchedulerMeasurement.NotifyDeviceAdded(pDevice);
            }

            if (m_pSchedulerCommand != null)
            {
                m_pSchedulerCommand.NotifyDeviceAdded(pDevice);
            }

            if (m_pSchedulerPhaseCal != null)
            {
                m_pSchedulerPhaseCal.NotifyDeviceAdded(pDevice);
            }
        }

        /// <summary>
        /// Each scheduler drops its own state for the removed device. The measurement scheduler
        /// removes any collector for it and unsubscribes it.
        /// </summary>
        public void NotifyDeviceRemoved(DeviceUID InstanceUID)
        {
            if (m_pSchedulerRanging != null)
            {
                m_pSchedulerRanging.NotifyDeviceRemoved(InstanceUID);
            }

            if (m_schedulerCommandRanging != null)
            {
                m_schedulerCommandRanging.NotifyDeviceRemoved(InstanceUID);
            }

            if (m_pSchedulerMeasurement != null)
            {
                m_pSchedulerMeasurement.NotifyDeviceRemoved(InstanceUID);
            }

            if (m_pSchedulerCommand != null)
            {
                m_pSchedulerCommand.NotifyDeviceRemoved(InstanceUID);
            }

            if (m_pSchedulerPhaseCal != null)
            {
                m_pSchedulerPhaseCal.NotifyDeviceRemoved(InstanceUID);
            }
        }
        /// <summary>
        /// Only the phase calibration scheduler reacts to a transceiver reset.
        /// </summary>
        public void NotifyTransceiverReset(DeviceUID TcvrUID)
        {
            if (m_pSchedulerPhaseCal != null)
            {
                m_pSchedulerPhaseCal.NotifyTransceiverReset(TcvrUID);
            }
        }

        /// <summary>
        /// Each scheduler writes into the same root element in the fixed order, and the measurement
        /// scheduler writes nothing.
        /// </summary>
        public void SaveToXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement root)
        {
            if (m_pSchedulerRanging != null)
            {
                m_pSchedulerRanging.SaveToXML(ref doc, ref root);
            }

            if (m_schedulerCommandRanging != null)
            {
                m_schedulerCommandRanging.SaveToXML(ref doc, ref root);
            }

            if (m_pSchedulerMeasurement != null)
            {
                m_pSchedulerMeasurement.SaveToXML(ref doc, ref root);
            }

            if (m_pSchedulerCommand != null)
            {
                m_pSchedulerCommand.SaveToXML(ref doc, ref root);
            }

            if (m_pSchedulerPhaseCal != null)
            {
                m_pSchedulerPhaseCal.SaveToXML(ref doc, ref root);
            }
        }

        /// <summary>
        /// Each scheduler receives the whole document rather than just its own element, visited in
        /// the same order as SaveToXML.
        /// </summary>
        public void LoadFromXML(XmlDocument doc)
        {
            if (m_pSchedulerRanging != null)
            {
                m_pSchedulerRanging.LoadFromXML(doc);
            }

            if (m_schedulerCommandRanging != null)
            {
                m_schedulerCommandRanging.LoadFromXML(doc);
            }

            if (m_pSchedulerMeasurement != null)
            {
                m_pSchedulerMeasurement.LoadFromXML(doc);
            }

            if (m_pSchedulerCommand != null)
            {
                m_pSchedulerCommand.LoadFromXML(doc);
            }

            if (m_pSchedulerPhaseCal != null)
            {
                m_pSchedulerPhaseCal.LoadFromXML(doc);
            }
        }
        #endregion Interfaces
    }
}
