/*
 * Forwards ranging, telemetry, calibration, firmware, manual command, iWand, SMS and MDFT calls
 * from one stable object to whichever driver is held in m_Transceiver. SetDeviceType builds that
 * driver from a Type through CreateDevice, gives it the current comms device, stores it in
 * m_DeviceBase as well, and fires the instance-ready event. Most members check m_Transceiver first
 * and return a fixed default when it is null, such as false, an empty string, MinValue or -1. Some
 * members cast the driver to a wider interface or base class and so need a driver of that kind to
 * be attached. A non-reentrant timer runs a health check that only reads the driver's initialised
 * flag and logs any exception.
 */
using Ixmebex.DeviceInterfaces.IWand;
using System;
using System.Collections.Generic;
using System.Threading;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using System.Timers;
using Ixmebex.Devices.Transceivers.RangingDisseminator;

// THIS IS A COMPLETE PROXY CLASS - TO BE USED BY ANY TRANSCEIVER (OR OPERATIONAL DEMO) TO ACCESS THE TRANSCEIVER INTERFACE
namespace Ixmebex.DeviceManager.TransceiverInterface
{
    /// <summary>
    /// Every interface listed is served by delegating to the single held driver, so adding an
    /// interface means adding pass-through members that follow the same null-guard pattern.
    /// </summary>
    [Serializable]
    public class TransceiverImpl : Device                             //DON'T TOUCH - DEFINED AS PROXY
                         , ITransceiver, IDevice2, IRanging, IManualCommand, IDisposable, IMasterSlave, IiWand, ISMS, IMDFT
    {
        /// <summary>
        /// The attached driver; null until SetDeviceType succeeds and again after ShutDown or a
        /// type change.
        /// </summary>
        private ITransceiver m_Transceiver = null;
        /// <summary>
        /// Filled by InitialiseMemberData with the driver types this proxy knows of; it currently
        /// holds one entry.
        /// </summary>
        private List<Type> m_TransceiverTypeList;
        /// <summary>
        /// Backs TestMode; kept here rather than in the driver, so it survives a driver swap.
        /// </summary>
        [NonSerialized]
        private bool m_bTestHarness = false;
        /// <summary>
        /// Marked NonSerialized, so it is not part of the serialized state; both constructors
        /// create it and hook the health check to its Elapsed event.
        /// </summary>
        [NonSerialized] private NonReEntrantTimer m_TranceiverHealth;
        //
        public TransceiverImpl()
        {
            // Initialise the timer that performs a health check on the device - Operational ONLY used for Nessie Hub
            m_TranceiverHealth = new NonReEntrantTimer(1000.0);
            // Subscribing here means the check runs on each Elapsed tick once the timer is
            // started, whether or not a driver exists, which is why the handler guards for null.
            m_TranceiverHealth.Elapsed += TransceieverHealthCheck;

            // Perform setup tasks
            InitialiseMemberData();
            // Member data must be set before device functions, since later setup may rely on the
            // type list.
            InitialiseDeviceFunctions();
        }
        //
        public long TimestampOriginatorUID
        {
            get
            {
                // Unlike most members this getter has no null guard, so a driver must be attached
                // before it is read.
                return m_Transceiver.TimestampOriginatorUID;
            }
        }
        //
        #region Dev_CommonInterface Methods
        public DeviceUID GetDeviceInstanceUID()
        {
            // The driver is cast to IDevice2 without a null check, so this needs an attached
            // driver that implements IDevice2.
            return ((IDevice2)m_Transceiver).GetDeviceInstanceUID();
        }

        public DeviceUID GetTransceiverUID()
        {
            // Stays null when no driver is attached, which callers must handle.
            DeviceUID iDeviceUID = null;
            if (m_Transceiver != null)
            {
                iDeviceUID = m_Transceiver.GetTransceiverUID();
            }

            return iDeviceUID;
        }

        /// <summary>
        /// Same setup as the parameterless constructor, but the instance UID is passed to the base
        /// Device so the proxy keeps that identity across driver swaps.
        /// </summary>
        public TransceiverImpl(DeviceUID InstanceUID) : base(InstanceUID)
        {
            // Initialise the timer that performs a health check on the device - Operational ONLY used for Nessie Hub
            m_TranceiverHealth = new NonReEntrantTimer(1000.0);
            m_TranceiverHealth.Elapsed += TransceieverHealthCheck;

            InitialiseMemberData();
            InitialiseDeviceFunctions();
        }

        /// <summary>
        /// Silently does nothing when no driver is attached.
        /// </summary>
        public void ClearCurrentTransaction()
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.ClearCurrentTransaction();
            }
        }

        public InstrumentTime GetTransmissionTime(int nEventID)
        {
            // InstrumentTime.MinValue is the not-found result when no driver is attached, so
            // callers compare against it rather than null.
            InstrumentTime iFiredTime = InstrumentTime.MinValue;

            if (m_Transceiver != null)
            {
                iFiredTime = m_Transceiver.GetTransmissionTime(nEventID);
            }

            return iFiredTime;
        }

        public double GetHeadSize()
        {
            // Returned unchanged only when no driver is attached; any attached driver's value
            // replaces it.
            double dHeadSize = 0.111;   //Standard value

            if (m_Transceiver != null)
            {
                dHeadSize = m_Transceiver.GetHeadSize();
            }

            return dHeadSize;
        }

        public void RaiseEvent(string sEvent)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.RaiseEvent(sEvent);
            }
        }

        /// <summary>
        /// Only the proxy's reference is dropped here; base.ShutDown then handles the base-class
        /// state.
        /// </summary>
        public override bool ShutDown()
        {
            // Never reassigned, so ShutDown returns false on every path.
            bool bResult = false;

            if (m_Transceiver != null)
            {
                m_Transceiver = null;
            }

            base.ShutDown();            
            return bResult;
        }

        public bool ApplyProperties()
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.ApplyProperties();
            }

            return bResult;
        }

	    /// <summary>
	    /// Apply on the driver is reached through an explicit cast to Transceiver_Base, which
	    /// throws InvalidCastException if the driver does not derive from it.
	    /// </summary>
	    public override bool Apply()
	    {
	       bool bResult = false;

		    if (m_Transceiver != null)
		    {
			   bResult = ((Transceiver_Base)m_Transceiver).Apply();
		    }

		    return bResult;
	    }
	    #endregion

        /// <summary>
        /// Returns the driver's properties after reset, or null when no driver is attached.
        /// </summary>
        public override DeviceProperties Reset()
        {
            DeviceProperties oTransceiverProperties = null;

            if (m_Transceiver != null)
            {
                oTransceiverProperties = m_Transceiver.Reset();
            }

            return oTransceiverProperties;
        }

        public bool ExecuteCommands(List<Command> commands, bool bProvideClientFeedback)
        {
            // False when no driver is attached; otherwise the driver's result is returned as is.
            return (m_Transceiver != null ? m_Transceiver.ExecuteCommands(commands, bProvideClientFeedback) : false);
        }

        /// <summary>
        /// nGain defaults to int.MinValue, passed through unchanged for the driver to interpret.
        /// </summary>
        public bool SetupFFTStream(bool                     bStreaming,
                                          bool                     bSendGainInFFT,
                                          int                      nGain = int.MinValue)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetupFFTStream(bStreaming, bSendGainInFFT, nGain);
            }

            return bResult;
        }

        public bool SetupPingerTracking(PingerTrackingInfo pti)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetupPingerTracking(pti);
            }

            return bResult;
        }

        /// <summary>
        /// Both accessors dereference the driver directly, so a driver must be attached before the
        /// callback is read or set.
        /// </summary>
        public Action<PitchRollHeading> SetGyroUsblOffsetCallback
        {
            get { return m_Transceiver.SetGyroUsblOffsetCallback; }
            set { m_Transceiver.SetGyroUsblOffsetCallback = value; }
        }

        /// <summary>
        /// No null guard, so calling this with no driver throws NullReferenceException.
        /// </summary>
        public bool SetTransceiverOffsets(PitchRollHeading offsets)
        {
            return m_Transceiver.SetTransceiverOffsets(offsets);
        }

        /// <summary>
        /// No null guard, so a driver must be attached.
        /// </summary>
        public void UpdatePositionOfXsens(GPSLatLongObs position)
        {
            m_Transceiver.UpdatePositionOfXsens(position);
        }

        /// <summary>
        /// The driver is cast to Device_Base here, so a driver not deriving from it throws
        /// InvalidCastException.
        /// </summary>
        public override void Ignore()
        {
            if (m_Transceiver != null)
            {
                ((Device_Base)m_Transceiver).Ignore();
            }
        }

        /// <summary>
        /// Same cast rule as Ignore: the driver must derive from Device_Base.
        /// </summary>
        public override void Retry()
        {
            if (m_Transceiver != null)
            {
                ((Device_Base)m_Transceiver).Retry();
            }
        }

        /// <summary>
        /// Fail is reached through ITransceiver directly, so no cast is needed.
        /// </summary>
        public override void Fail()
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.Fail();
            }
        }

        public bool CanDoPulsePositionCommands()
        {
            bool bResult = false;
            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.CanDoPulsePositionCommands();
            }

            return bResult;
        }

        public bool SetTelemetryPowerLevel(Telemetry_Power telemetryPower)
        {
            bool bResult = false;
            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetTelemetryPowerLevel(telemetryPower);
            }

            return bResult;
        }

        public bool SetTelemetryGainLevel(int telemetryGain)
        {
            bool bResult = false;
            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetTelemetryGainLevel(telemetryGain);
            }

            return bResult;
        }

        public bool SetTelemetryWait(Telemetry_Wait telemetryWait)
        {
            bool bResult = false;
            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetTelemetryWait(telemetryWait);
            }

            return bResult;
        }

        public bool SetDetectionLevel(double detectionlevel)
        {
            bool bResult = false;
            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetDetectionLevel(detectionlevel);
            }

            return bResult;
        }

        public bool SetRangePower(Range_Power RangePower)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetRangePower(RangePower);
            }

            return bResult;
        }

        /// <summary>
        /// Reply is set to null first because an out parameter must be assigned on every path,
        /// including when no driver is attached.
        /// </summary>
        public bool TransmitReceive(string sCommand, int nTimeout, int nRetries, out DataBuffer Reply, int nHoldoff, bool bCheckAddress, InstrumentTime TXTime, bool bIsGCommand = false)
        {
            bool bResult = false;
            Reply = null;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.TransmitReceive(sCommand, nTimeout, nRetries, out Reply, nHoldoff, bCheckAddress, TXTime, bIsGCommand);
            }

            return bResult;
        }

        /// <summary>
        /// Same out-parameter rule as TransmitReceive: Reply is null and the result false when no
        /// driver exists.
        /// </summary>
        public bool Receive(int nTimeout, int nRetries, out DataBuffer Reply, bool bCheckAddress)
        {
            bool bResult = false;
            Reply = null;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.Receive(nTimeout, nRetries, out Reply, bCheckAddress);
            }

            return bResult;
        }

        /// <summary>
        /// The as-cast yields null for a driver not deriving from Transceiver_Base, and the call
        /// would then throw NullReferenceException.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as Transceiver_Base).SetProperties(deviceProperties);
            }
        }

        /// <summary>
        /// No null guard and an as-cast, so this needs an attached driver derived from
        /// Transceiver_Base.
        /// </summary>
        public override T GetDefaultProperties<T>() 
        {
            return (m_Transceiver as Transceiver_Base).GetDefaultProperties<T>();
        }

        /// <summary>
        /// Returns false without contacting any driver, whatever serial number or address is given.
        /// </summary>
        public bool Initialise(int nDeviceSerialNumber, int nAddress)
        {
            return false;
        }

        /// <summary>
        /// Explicit implementation, so it is only reachable through an IDisposable reference, and
        /// it releases nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #region Manual Command Methods
        public string SendCommand(string sCommand, int nDelay)
        {
            // An empty string is the reply when no driver is attached, so callers cannot tell that
            // case from an empty driver reply.
            string sReply = String.Empty;

            if (m_Transceiver != null)
            {
                sReply = m_Transceiver.SendCommand(sCommand, nDelay);
            }

            return sReply;
        }

        /// <summary>
        /// command is passed by ref so the driver can update it; when no driver is attached it is
        /// left untouched.
        /// </summary>
        public string SendTelemetry(ref Command command, int nTimeout, int nRetries)
        {
            string sReply = String.Empty;

            if (m_Transceiver != null)
            {
                sReply = m_Transceiver.SendTelemetry(ref command, nTimeout, nRetries);
            }

            return sReply;
        }
        #endregion

        public bool IsInitialised
        {
            get
            {
                // Reads as false when no driver is attached; a set is dropped in that case.
                bool bResult = false;
                
                if (m_Transceiver != null)
                {
                    bResult = m_Transceiver.IsInitialised;
                }

                return bResult;
            }
            set
            {
                if (m_Transceiver != null)
                {
                    m_Transceiver.IsInitialised = value;
                }
            }
        }

        /// <summary>
        /// The flag is read inside try so that an exception from the driver's getter is logged
        /// through WindowsEvent and does not escape the timer callback; the value read is then
        /// discarded.
        /// </summary>
        internal void TransceieverHealthCheck(object sender, EventArgs e)
        {
            try
            {
                if (m_Transceiver != null)
                {
                    bool bResult = m_Transceiver.IsInitialised;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        //=======================================================================
        public override DeviceUID CreateUID()
        {
            // Each call creates a new Operational-type UID for this device.
            return new TransceiverDeviceUID(UIDType.Operational);
        }
        //=======================================================================
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting infrastructure no lease, so the object is not
            // released by lease expiry while remote clients hold it.
            return null;
        }
        //======================================================================
        public void InitialiseMemberData()
        {
            //CREATE A LIST OF TYPES (INTERFACES) SUPPORTED
            m_TransceiverTypeList = new List<Type>();
            //
            //Definitions
            //
            m_TransceiverTypeList.Add(typeof(Transceiver_GDT));
            //        
            m_bTestHarness = false;
        }
        //====================================================================
        public void InitialiseDeviceFunctions()
        {
        }
        //=======================================================================
        public override bool SetDataRate(int nDataRate)
        {
            // Stays false when no driver is attached.
            bool bResult = false;

            if (m_Transceiver != null)
            {
                // IType4Device drivers take the rate as a transceiver baud rate through
                // UpdateDataRate; others use the base-class handling.
                if (m_Transceiver is IType4Device)
                {
                    bResult = UpdateDataRate(nDataRate);
                }
                else
                {
                    bResult = base.SetDataRate(nDataRate);
                }
            }

            return bResult;
        }
        //=======================================================================
        protected override bool UpdateDataRate(int nDataRate)
        {
            // Starts true, so with no driver attached the update reports success, unlike
            // SetTransceiverBaudRate which reports false.
            bool bResult = true;
            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetTransceiverBaudRate(nDataRate);
            }

            return bResult;
        }

        //=======================================================================
        #region Ranging Interface
        public int GetMaxGain(int nEvent, IChannel iChannel)
        {
            // int.MinValue signals no driver, so callers must not treat it as a real gain.
            int nMaxGain = int.MinValue;

            if (m_Transceiver != null)
            {
                nMaxGain = m_Transceiver.GetMaxGain(nEvent, iChannel);
            }

            return nMaxGain;
        }
        //
        public List<IReceivePulse> GetReceivePulsesForEvent(int nEventID, int nCycleID)
        {
            List<IReceivePulse> iRxPulses = null;

            if (m_Transceiver != null)
            {
                // The as-cast yields null for a driver that is not IRanging, and the call would
                // then throw, so this needs a ranging-capable driver.
                iRxPulses = (m_Transceiver as IRanging).GetReceivePulsesForEvent(nEventID, nCycleID);
            }

            return iRxPulses;
        }

        public virtual bool AddTransmitPulse(int nEventID, int nThreadID, List<ITransmitPulse> TransmitPulses)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                // Checked with as, so a driver without IRanging gives false rather than throwing.
                IRanging iRanging = m_Transceiver as IRanging;
                if (iRanging != null)
                {
                    bResult = iRanging.AddTransmitPulse(nEventID, nThreadID, TransmitPulses);
                }
            }

            return bResult;
        }

        public virtual bool AddReceivePulse(int nEventID, int nThreadID, List<IReceivePulse> ReceivePulses)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                // Same as AddTransmitPulse: a non-ranging driver returns false.
                IRanging iRanging = m_Transceiver as IRanging;
                if(iRanging != null)
                {
                    bResult = iRanging.AddReceivePulse(nEventID, nThreadID, ReceivePulses);
                }
            }

            return bResult;
        }

        public bool RequestRangeRecovery(int nEventID, int nCycleID)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                // Result is false when no driver is attached.
                bResult = m_Transceiver.RequestRangeRecovery(nEventID, nCycleID);
            }

            return bResult;
        }

        /// <summary>
        /// Acquire and Release are forwarded separately, so a caller that acquires must also call
        /// ReleaseExclusiveMode on the same proxy.
        /// </summary>
        public bool AcquireExclusiveMode()
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.AcquireExclusiveMode();
            }

            return bResult;
        }

        public bool ReleaseExclusiveMode()
        { 
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.ReleaseExclusiveMode();
            }

            return bResult;
        }

        /// <summary>
        /// Returns PCInstrumentTime.MinValue when there is no driver or it is not IRanging, so
        /// callers test for that value.
        /// </summary>
        public virtual PCInstrumentTime Execute(PCInstrumentTime     ExecuteTime, 
                                                        int                  nDeviceID,
		                                                  int				   nEventID,
                                                        int                  nExecutingThread,
		                                                  bool				   bIsTransmitter,
                                                        ITimeConverter       itp)
        {
            PCInstrumentTime iResult = PCInstrumentTime.MinValue;

            if (m_Transceiver != null)
            {
                IRanging iRanging = m_Transceiver as IRanging;
                if (iRanging != null)
                {
                    // Repeats the outer guard; the driver reference is not reassigned between the
                    // two checks.
                    if (m_Transceiver != null)
                    {
                        iResult = iRanging.Execute(ExecuteTime, nDeviceID, nEventID, nExecutingThread, bIsTransmitter, itp);
                    }
                }
            }

            return iResult;
        }

        /// <summary>
        /// Runs on the worker thread started by UseInternalMultifix; the object argument must be
        /// the Tuple built there, and anything else is ignored.
        /// </summary>
        private void UseInternalMultifixAsyncCall(object o)
        {
            // Unpacks the driver and both flags captured at call time, so a later driver swap does
            // not change which driver receives this call.
            Tuple<IRanging, bool, bool> pp = o as Tuple<IRanging, bool, bool>;
            if (pp != null)
            {
                IRanging iRanging = pp.Item1;
                bool bUseInternalMultifix = pp.Item2;
                bool bEnableDiagnosticOverride = pp.Item3;
                if (iRanging != null)
                {
                    iRanging.UseInternalMultifix(bUseInternalMultifix, bEnableDiagnosticOverride);
                }
            }
        }

        public virtual void UseInternalMultifix(bool bUseInternalMultifix, bool bEnableDiagnosticOverride)
        {
            if (m_Transceiver != null)
            {
                IRanging iRanging = m_Transceiver as IRanging;
                if (iRanging != null)
                {
                    // Packing the flags with the driver lets a single object argument carry all
                    // three values to the thread method.
                    Tuple<IRanging, bool, bool> pp = Tuple.Create(iRanging, bUseInternalMultifix, bEnableDiagnosticOverride);
                    //Really don't like doing this, but because of thread locking if we call this synchronously then it can deadlock the device if it's mid processing!
                    SimpleThread.Start(UseInternalMultifixAsyncCall, pp, true, "Use Internal Multifix Thread");
                }
            }
        }

        #endregion

        //=======================================================================
        //=======================================================================
        #region ITransceiver Implementation
        public TransceiverProperties GetCurrentSettings()
        {
            // Null when no driver is attached.
            TransceiverProperties iTransceiverProperties = null;

            if (m_Transceiver != null)
            {
                iTransceiverProperties = m_Transceiver.GetCurrentSettings();
            }

            return iTransceiverProperties;
        }

        public TransceiverProperties GetDesiredSettings()
        {
            // Null when no driver is attached, as with the current settings.
            TransceiverProperties iTransceiverProperties = null;

            if (m_Transceiver != null)
            {
                iTransceiverProperties = m_Transceiver.GetDesiredSettings();
            }

            return iTransceiverProperties;
        }

        public bool SetDownTelemetrySpeed(Transmit_Telemetry telemetryScheme)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetDownTelemetrySpeed(telemetryScheme);
            }

            return bResult;
        }

        public bool SetUpTelemetrySpeed(Receive_Telemetry telemetryScheme)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetUpTelemetrySpeed(telemetryScheme);
            }

            return bResult;
        }

        /// <summary>
        /// The user preference and the transceiver setting are forwarded separately; this proxy
        /// does not keep them in step.
        /// </summary>
        public bool SetLBLModeUserPreference(bool bEnableLBLMode)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetLBLModeUserPreference(bEnableLBLMode);
            }

            return bResult;
        }

        public bool SetLBLModeTransceiverSetting(bool bEnableLBLMode)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetLBLModeTransceiverSetting(bEnableLBLMode);
            }

            return bResult;
        }

        public bool GetLBLModeUserPreference()
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.GetLBLModeUserPreference();
            }

            return bResult;
        }

        public bool GetLBLModeTransceiverSetting()
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.GetLBLModeTransceiverSetting();
            }

            return bResult;
        }

        public virtual bool SetTransmitPowerLevel(Telemetry_Power transmitPower)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetTransmitPowerLevel(transmitPower);
            }

            return bResult;
        }

        public List<int> GetReceiveGainList()
        {
            // A new list is always returned, empty when no driver is attached, and the driver's
            // gains are copied into it, so callers may change it freely.
            List<int> iGains = new List<int>();
            
            if (m_Transceiver != null)
            {
                iGains.AddRange(m_Transceiver.GetReceiveGainList());
            }

            return iGains;
        }

        /// <summary>
        /// Neither accessor checks for a driver, so reading or setting with none attached throws.
        /// </summary>
        public virtual bool IsMultiDropped
        {
            get
            { 
                return m_Transceiver.IsMultiDropped; 
            }
            set 
            { 
                m_Transceiver.IsMultiDropped = value; 
            }
        }

        public virtual int Address
        {
            get 
            {
                // -1 is the address reported when no driver is attached.
                int nAddress = -1;

                if (m_Transceiver != null)
                {
                    nAddress = m_Transceiver.Address;
                }

                return nAddress;
            }
            set 
            {
                if (m_Transceiver != null)
                {
                    // Writes only when the value differs; setting 5 on a driver already at 5 makes
                    // no call to its setter.
                    if (m_Transceiver.Address != value)
                    {
                        m_Transceiver.Address = value;
                    }
                }
            }
        }

        public virtual string SerialNumber
        {
            get 
            {
                // Empty when no driver is attached; the setter writes only a changed value.
                string sSerialNumber = String.Empty;

                if (m_Transceiver != null)
                {
                    sSerialNumber = m_Transceiver.SerialNumber;
                }

                return sSerialNumber;
            }
            set 
            {
                if (m_Transceiver != null)
                {
                    if (m_Transceiver.SerialNumber != value)
                    {
                        m_Transceiver.SerialNumber = value;
                    }
                }
            }
        }

        public virtual string FirmwareVersion
        {
            get 
            { 
                string sFirmwareVersion = String.Empty;

                if (m_Transceiver != null)
                {
                    sFirmwareVersion = m_Transceiver.FirmwareVersion;
                }

                return sFirmwareVersion;
            }
            // The getter is guarded but the setter is not, so setting with no driver attached
            // throws NullReferenceException.
            set 
            { 
                if (m_Transceiver.FirmwareVersion != value)
                {
                    m_Transceiver.FirmwareVersion = value;
                }
            }
        }

        public virtual string ProtocolVersion
        {
            get 
            {
                string sProtocolVersion = String.Empty;

                if (m_Transceiver != null)
                {
                    sProtocolVersion = m_Transceiver.ProtocolVersion;
                }

                return sProtocolVersion;
            }
            // Like FirmwareVersion, only the getter checks for a driver, and a change is written
            // only when it differs.
            set 
            {
                if (m_Transceiver.ProtocolVersion != value)
                {
                    m_Transceiver.ProtocolVersion = value;
                }
            }
        }

        public virtual string BootloaderVersion
        {
            get 
            { 
                string sBootloaderVersion = String.Empty;

                if (m_Transceiver != null)
                {
                    sBootloaderVersion = m_Transceiver.BootloaderVersion;
                }

                return sBootloaderVersion;
            }
            // Same rule as the other version setters: a driver must be attached and equal values
            // are skipped.
            set 
            {
                if (m_Transceiver.BootloaderVersion != value)
                {
                    m_Transceiver.BootloaderVersion = value;
                }
            }
        }

        public virtual Frequency_Band TransceiverBand
        {
            get
            {
                // Frequency_Band.Unknown is what callers see when no driver is attached.
                Frequency_Band tbFreqBand = Frequency_Band.Unknown;

                if (m_Transceiver != null)
                {
                    tbFreqBand = m_Transceiver.TransceiverBand;
                }

                return tbFreqBand;
            }
            // Unguarded, so a driver must be attached; unchanged bands are not written.
            set
            {
                if (m_Transceiver.TransceiverBand != value)
                {
                    m_Transceiver.TransceiverBand = value;
                }
            }
        }

        public bool DisableNavigationCommands
        {
            get
            {
                // Reads false when no driver exists; the setter drops the value in that case.
                return ((m_Transceiver != null) ? m_Transceiver.DisableNavigationCommands : false);
            }
            set
            {
                if(m_Transceiver != null)
                {
                    m_Transceiver.DisableNavigationCommands = value;
                }
            }
        }

        public bool EnableSMSMessagePassThrough
        {
            get
            {
                // Reads false with no driver; the setter is skipped then, so the value is not held
                // here for a later driver.
                return ((m_Transceiver != null) ? m_Transceiver.EnableSMSMessagePassThrough : false);
            }
            set
            {
                if (m_Transceiver != null)
                {
                    m_Transceiver.EnableSMSMessagePassThrough = value;
                }
            }
        }

        public virtual Dictionary<double, IPhaseCalibrationData> PhaseCalibrationData
        {
            get 
            {
                // An empty dictionary is returned when no driver is attached; otherwise it is
                // replaced by whatever the driver returns.
                Dictionary<double, IPhaseCalibrationData> iPhaseCalData = new Dictionary<double, IPhaseCalibrationData>();

                if (m_Transceiver != null)
                {
                    iPhaseCalData = m_Transceiver.PhaseCalibrationData;
                }

                return iPhaseCalData;
            }
        }

        public virtual string TransceiverType
        {
            get
            {
                string sTransceiverType = String.Empty;

                if (m_Transceiver != null)
                {
                    sTransceiverType = m_Transceiver.TransceiverType;
                }

                return sTransceiverType;
            }
            // Only the getter is guarded; the setter needs a driver and writes only a changed
            // value.
            set
            {
                if (m_Transceiver.TransceiverType != value)
                {
                    m_Transceiver.TransceiverType = value;
                }
            }
        }

        /// <summary>
        /// Returns false without calibrating when no driver is attached.
        /// </summary>
        public virtual bool PhaseCalibrate(int nFrequencyToCalibrateHz, bool bUpdateTransceiver, bool bManualCalibrate, PCInstrumentTime txTime)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.PhaseCalibrate(nFrequencyToCalibrateHz, bUpdateTransceiver, bManualCalibrate, txTime);
            }

            return bResult;
        }

        /// <summary>
        /// The frequency key and the array are forwarded unchanged; false with no driver.
        /// </summary>
        public virtual bool AddPhaseCalibrationData(double dFrequency, double[] daNewClibrationData)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.AddPhaseCalibrationData(dFrequency, daNewClibrationData);
            }

            return bResult;
        }

        public bool SetTransceiverBaudRate(int nBaudrate)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.SetTransceiverBaudRate(nBaudrate);
            }

            return bResult;
        }
        //=======================================================================
        public int GetTransceiverBaudRate()
        {
            // int.MinValue marks no driver, as with GetMaxGain.
            int iBaudRate = int.MinValue;

            if (m_Transceiver != null)
            {
                iBaudRate = m_Transceiver.GetTransceiverBaudRate();
            }

            return iBaudRate;
        }

        /// <summary>
        /// With bForce passed through, whether a repeat initialisation happens is left to the
        /// driver; false when none is attached.
        /// </summary>
        public virtual bool Initialise(bool bForce)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.Initialise(bForce);
            }

            return bResult;
        }

        /// <summary>
        /// Start and stop calls are forwarded without counting, so one StopAttitudeCollection ends
        /// collection however many starts preceded it.
        /// </summary>
        public virtual void StartAttitudeCollection()
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.StartAttitudeCollection();
            }
        }

        public virtual void StopAttitudeCollection()
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.StopAttitudeCollection();
            }
        }

        /// <summary>
        /// Same pass-through as attitude collection; nothing happens without a driver.
        /// </summary>
        public virtual void StartNoiseMeasurementCollection()
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.StartNoiseMeasurementCollection();
            }
        }

        public virtual void StopNoiseMeasurementCollection()
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.StopNoiseMeasurementCollection();
            }
        }

        /// <summary>
        /// Stored only in the driver, so corrections set before a driver is attached are lost.
        /// </summary>
        public virtual void SetTransceiverFactoryCorrections(double dPitch, double dRoll)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.SetTransceiverFactoryCorrections(dPitch, dRoll);
            }
        }

        /// <summary>
        /// Both out values must be assigned on every path, so the no-driver branch gives pitch and
        /// roll 0.0.
        /// </summary>
        public virtual void GetTransceiverFactoryCorrections(out double dPitch, out double dRoll)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.GetTransceiverFactoryCorrections(out dPitch, out dRoll);
            }
            else
            {
                dRoll = 0.0;
                dPitch = 0.0;
            }
        }

        /// <summary>
        /// Held on the proxy, not forwarded to the driver; InitialiseMemberData resets it to false.
        /// </summary>
        public virtual bool TestMode
        {
            get
            {
                return m_bTestHarness;
            }
            set
            {
                m_bTestHarness = value;
            }
        }
        #endregion

        //=======================================================================
        #region IManualCommand Members
        public virtual void SendCommand(string sCommand, PCInstrumentTime TimeToSend, int nTimeOut)
        {
            // Drivers that do not implement IManualCommand ignore the command silently.
            if (m_Transceiver != null)
            {
                IManualCommand iManualCommand = m_Transceiver as IManualCommand;
                if (iManualCommand != null)
                {
                    iManualCommand.SendCommand(sCommand, TimeToSend, nTimeOut);
                }
            }
        }
        /// <summary>
        /// TRANSMIT DATA FUNCTION
        /// PURELY FOR 9020v2 DRIVERS
        /// USE: WHEN A COMMAND IS SENT WITH A BYTE ARRAY
        /// EG Edit Download SMS
        /// IS A BLIND SEND!
        /// </summary>
        /// <param name="bytesToTransmit"></param>
        public virtual void TransmitData(byte[] bytesToTransmit)
        {
            // Skipped silently when no driver is attached or it lacks IManualCommand.
            if (m_Transceiver != null)
            {
                IManualCommand iManualCommand = m_Transceiver as IManualCommand;
                if (iManualCommand != null)
                {
                    iManualCommand.TransmitData(bytesToTransmit);
                }
            }
        }

        /// <summary>
        /// nRate is passed through to the driver; a driver without IManualCommand ignores the
        /// subscription.
        /// </summary>
        public virtual void SubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler, long nRate)
        {
            if (m_Transceiver != null)
            {
                IManualCommand iManualCommand = m_Transceiver as IManualCommand;
                if (iManualCommand != null)
                {
                    iManualCommand.SubscribeTo_ManualCommandReply(ManualCommandReplyhandler, nRate);
                }
            }
        }

        /// <summary>
        /// Should be given the same handler passed to SubscribeTo_ManualCommandReply so the driver
        /// can remove it.
        /// </summary>
        public virtual void UnSubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler)
        {
            if (m_Transceiver != null)
            {
                IManualCommand iManualCommand = m_Transceiver as IManualCommand;
                if (iManualCommand != null)
                {
                    iManualCommand.UnSubscribeTo_ManualCommandReply(ManualCommandReplyhandler);
                }
            }
        }

        /// <summary>
        /// Subscriptions live in the driver, so a driver swap in SetDeviceType leaves old handlers
        /// on the discarded driver.
        /// </summary>
        public virtual void SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.SubscribeTo_FirmwareDownloadUpdates(DownloadStateHandler);
            }
        }

        public virtual void UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.UnSubscribeTo_FirmwareDownloadUpdates(DownloadStateHandler);
            }
        }

        /// <summary>
        /// False when no driver is attached or the driver reports no abort.
        /// </summary>
        public virtual bool FirmwareDownloadAbort()
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.FirmwareDownloadAbort();
            }

            return bResult;
        }

        /// <summary>
        /// The file name and baud rate go to the driver unchanged; false when none is attached.
        /// </summary>
        public bool FirmwareDownload(string sFilename, int nBaud)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.FirmwareDownload(sFilename, nBaud);
            }

            return bResult;
        }

        /// <summary>
        /// Progress comes through SubscribeTo_AdmittanceTestUpdates, which should be set up before
        /// the test begins.
        /// </summary>
        public bool AdmittanceTestBegin(string sFilename)
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.AdmittanceTestBegin(sFilename);
            }

            return bResult;
        }

        public bool AdmittanceTestAbort()
        {
            bool bResult = false;

            if (m_Transceiver != null)
            {
                bResult = m_Transceiver.AdmittanceTestAbort();
            }

            return bResult;
        }

        public void SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.SubscribeTo_AdmittanceTestUpdates(DownloadStateHandler);
            }
        }

        public void UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.UnSubscribeTo_AdmittanceTestUpdates(DownloadStateHandler);
            }
        }
        #endregion

        /// <summary>
        /// Forwarded to the driver only; with no driver the time is dropped, and
        /// GetTransmissionTime then returns MinValue.
        /// </summary>
        public void SetTransmissionTime(int nEventID, InstrumentTime TransmissionTime)
        {
            if (m_Transceiver != null)
            {
                m_Transceiver.SetTransmissionTime(nEventID, TransmissionTime);
            }
        }
        //=======================================================================
        public override bool SetDeviceType(Type TransceiverType)
        {
            //TransceiverType is of type System.Type

            //
            //Has the Port Already been configured correctly - if so there is no need to rebuild it!
            //
            if ((m_Transceiver != null) && (TransceiverType.GetType() == TransceiverType))
            {
                // Returns early and keeps the existing driver when this check passes.
                return true;
            }
            //
            //Do we need to destroy "ICommPort" as its being changed??
            //
            if ((m_DeviceBase != null) && (m_Transceiver != null) && (m_Transceiver.GetType() != TransceiverType))
            {
                // The old driver is shut down and both references cleared, so the null branch
                // below builds a driver of the new type.
                m_DeviceBase.ShutDown();
                m_DeviceBase = null;
                m_Transceiver = null;
            }
            //
            // Can't use this transceiver as is not of the right type!
            if (m_Transceiver == null)
            {
                // The health timer is stopped before the new driver is created, so no check runs
                // during the swap.
                m_TranceiverHealth.Stop();

                if (m_Transceiver != null)
                {
                    m_Transceiver = null;
                }

                // The as-cast gives null if the created object is not an ITransceiver, and the
                // next line would then throw, so the type passed must implement ITransceiver.
                m_Transceiver = CreateDevice(TransceiverType) as ITransceiver;

                // The serial number starts empty and the current comms device is attached with an
                // unknown port allocation before any subscriber learns of the driver.
                m_Transceiver.SerialNumber = String.Empty;
                (m_Transceiver as Device_Communicable).SetCommunicationsInterface(m_iCurrentCommsDevice, PortAllocation.Primary);

                // m_DeviceBase is the base-class handle on the same object, used by the shutdown
                // step on the next type change.
                m_DeviceBase = m_Transceiver as Device_Communicable;

                if (m_DeviceBase != null)
                {
                    // Subscribers receive the instance UID plus a copy of the properties and the
                    // observables, so they can bind to the new driver.
                    m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                }
            }

            // True on every path, so callers cannot learn from the result whether a driver was
            // built.
            return true;
        }

        protected override Type GetDeviceType()
        {
            // Null when no driver is attached, so callers must not call members on the result.
            Type iTransceiverType = null;

            if (m_Transceiver != null)
            {
                iTransceiverType = m_Transceiver.GetType();
            }

            return iTransceiverType;
        }

        public void SetSlaveReceiveDataEvent(SuperDelegate dataRXDelegate)
        {
            // Forwarded without a cast, since the method is reached through ITransceiver.
            if (m_Transceiver != null)
            {
                m_Transceiver.SetSlaveReceiveDataEvent(dataRXDelegate);
            }
        }

        /// <summary>
        /// The driver must implement IMasterSlave, or the as-cast leaves null and the call throws.
        /// </summary>
        public void SubscribeTo_MasterAcoustics(MasterAcoustics MasterAcousticsEventHandler)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IMasterSlave).SubscribeTo_MasterAcoustics(MasterAcousticsEventHandler);
            }
        }

        /// <summary>
        /// Same IMasterSlave requirement as the subscribe call.
        /// </summary>
        public void UnSubscribeTo_MasterAcoustics(MasterAcoustics MasterAcousticsEventHandler)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IMasterSlave).UnSubscribeTo_MasterAcoustics(MasterAcousticsEventHandler);
            }
        }

        public void BroadcastMasterAcoustics(EventArgs e)
        {
            // Any exception, including one from a driver without IMasterSlave, is caught and only
            // its message logged.
            try
            {
                if (m_Transceiver != null)
                {
                    (m_Transceiver as IMasterSlave).BroadcastMasterAcoustics(e);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
        }

        public void SetAvailableBeacons(List<IBeacon> iAvailableBeacons)
        {
            // Goes to the static RangingDisseminator, so it takes effect even when no driver is
            // attached.
            RangingDisseminator.UpdateAvailableBeacons(iAvailableBeacons);
        }

        public IType4Device GetType4DeviceInterface()
        {
            // Null when no driver exists; the driver decides what it returns otherwise.
            IType4Device iType4Interface = null;

            if (m_Transceiver != null)
            {
                iType4Interface = m_Transceiver.GetType4DeviceInterface();
            }

            return iType4Interface;
        }

        public IModem GetModemInterface()
        {
            // Null when no driver is attached.
            IModem iModemInterface = null;

            if (m_Transceiver != null)
            {
                iModemInterface = m_Transceiver.GetModemInterface();
            }

            return iModemInterface;
        }

        public Ixmebex.DeviceManager.Interface.ISimpleTransceiver GetSimpleTransceiver()
        {
            // Null when no driver is attached.
            ISimpleTransceiver iSimpleTransceiver = null;

            if (m_Transceiver != null)
            {
                iSimpleTransceiver = m_Transceiver.GetSimpleTransceiver();
            }

            return iSimpleTransceiver;
        }

        public void SetEnvironmentalData(double dAverageSoundSpeed, double dSurfaceSoundSpeed, uint nMaximumRange)
        {
            // The driver must implement IRanging, or the as-cast leaves null and the call throws.
            if (m_Transceiver != null)
            {
                (m_Transceiver as IRanging).SetEnvironmentalData(dAverageSoundSpeed, dSurfaceSoundSpeed, nMaximumRange);
            }
        }

        public void PingBeacon(int nAddress, DeviceUID beaconUID, int nWaitTime)
        {
            // Same IRanging requirement as SetEnvironmentalData.
            if (m_Transceiver != null)
            {
                (m_Transceiver as IRanging).PingBeacon(nAddress, beaconUID, nWaitTime);
            }
        }

        public DeviceUID GetINSAidingDeviceUID()
        {
            // Null when no driver is attached.
            DeviceUID iDeviceUID = null;

            if (m_Transceiver != null)
            {
                iDeviceUID = m_Transceiver.GetINSAidingDeviceUID();
            }

            return iDeviceUID;
        }

        public void Import()
        {
            // The iWand members below all cast with as, so the driver must implement IiWand or
            // each call throws.
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).Import();
            }
        }

        public void ImportFromFile(string sFilename)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).ImportFromFile(sFilename);
            }
        }
        public void Export()
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).Export();
            }
        }

        /// <summary>
        /// nMaxNotifyRate is passed through to the driver unchanged.
        /// </summary>
        public void SubScribeTo_ConnectionState(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).SubScribeTo_ConnectionState(DeviceAlarmHandler, nMaxNotifyRate);
            }
        }

        public void UnSubscribeTo_ConnectionState(BaseSuperDelegate DeviceAlarmHandler)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).UnSubscribeTo_ConnectionState(DeviceAlarmHandler);
            }
        }

        public void SubscribeTo_DataImport(BaseSuperDelegate DeviceAlarmHandler, long nMaxNotifyRate)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).SubscribeTo_DataImport(DeviceAlarmHandler, nMaxNotifyRate);
            }
        }

        public void UnSubscribeTo_DataImport(BaseSuperDelegate DeviceAlarmHandler)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IiWand).UnSubscribeTo_DataImport(DeviceAlarmHandler);
            }
        }

        /// <summary>
        /// The driver must implement ISMS for this and the matching unsubscribe.
        /// </summary>
        public void SubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler, long nRate)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as ISMS).SubscribeTo_SMSReplies(smsCommandReplyhandler, nRate);
            }
        }

        public void UnSubscribeTo_SMSReplies(BaseSuperDelegate smsCommandReplyhandler)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as ISMS).UnSubscribeTo_SMSReplies(smsCommandReplyhandler);
            }
        }

        /// <summary>
        /// The driver must implement IMDFT; the handler is forwarded with its rate.
        /// </summary>
        public void SubscribeTo_MDFTReplies(BaseSuperDelegate smsCommandReplyhandler, long nRate)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IMDFT).SubscribeTo_MDFTReplies(smsCommandReplyhandler, nRate);
            }
        }

        public void UnSubscribeTo_MDFTReplies(BaseSuperDelegate smsCommandReplyhandler)
        {
            if (m_Transceiver != null)
            {
                (m_Transceiver as IMDFT).UnSubscribeTo_MDFTReplies(smsCommandReplyhandler);
            }
        }
    }
}
