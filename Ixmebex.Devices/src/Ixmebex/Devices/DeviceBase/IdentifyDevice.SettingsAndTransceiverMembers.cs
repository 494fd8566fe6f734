/*
 * The rest of the port probe's ITransceiver and Device_Base members. The FS, PORT and UNLK
 * commands the probe runs read and write its current settings, so the identity members (versions,
 * type, band, head size, LBL state, baud rate) answer from those settings as the FS and PORT
 * replies filled them. The probe schedules no acoustic events, configures nothing and runs no
 * calibration, firmware or admittance work: setters report false without sending, queries return
 * empty lists, zero or null, and the subscriptions and collections do nothing. Settings load and
 * save through the common transceiver properties only.
 */
namespace Ixmebex.Devices.DeviceBase
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Communication;
    using Ixmebex.Helpers;
    using Ixmebex.UID;
    using Ixmebex.Acoustics.Interfaces;
    using Ixmebex.Generic.DataTypes.Primitives;

    public partial class IdentifyDevice
    {
        #region Device_Base Overrides

        /// <summary>
        /// The probe holds no settings that would need sending to the unit.
        /// </summary>
        public override bool Apply()
        {
            return true;
        }

        public override bool Load(XmlElement e)
        {
            return CurrentSettings.Load(e);
        }

        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return CurrentSettings.Save(doc, ref SettingsElement);
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return CurrentSettings.SaveDeviceTemplateData(doc, ref SettingsElement);
        }

        #endregion Device_Base Overrides

        #region ITransceiver Implementation

        DeviceUID ITransceiver.GetINSAidingDeviceUID()
        {
            return null;
        }

        DeviceUID ITransceiver.GetTransceiverUID()
        {
            return GetDeviceInstanceUID();
        }

        double ITransceiver.GetHeadSize()
        {
            return CurrentSettings.HeadSize;
        }

        /// <summary>
        /// The probe is not a ranging device, so its commands only ever clear the time (MinValue),
        /// which is never stored; no event therefore has a transmission time.
        /// </summary>
        InstrumentTime ITransceiver.GetTransmissionTime(int nEventID)
        {
            return InstrumentTime.MinValue;
        }

        void ITransceiver.SetTransmissionTime(int nEventID, InstrumentTime TransmissionTime)
        {
        }

        string ITransceiver.FirmwareVersion
        {
            get { return CurrentSettings.FirmwareVersion; }
            set { CurrentSettings.FirmwareVersion = value; }
        }

        string ITransceiver.ProtocolVersion
        {
            get { return CurrentSettings.ProtocolVersion; }
            set { CurrentSettings.ProtocolVersion = value; }
        }

        string ITransceiver.BootloaderVersion
        {
            get { return CurrentSettings.BootloaderVersion; }
            set { CurrentSettings.BootloaderVersion = value; }
        }

        string ITransceiver.TransceiverType
        {
            get { return CurrentSettings.TransceiverType; }
            set { CurrentSettings.TransceiverType = value; }
        }

        Frequency_Band ITransceiver.TransceiverBand
        {
            get { return CurrentSettings.FrequencyBand; }
            set { CurrentSettings.FrequencyBand = value; }
        }

        Dictionary<double, IPhaseCalibrationData> ITransceiver.PhaseCalibrationData
        {
            get { return m_PhaseCalibrationData; }
        }

        bool ITransceiver.IsMultiDropped
        {
            get { return false; }
            set { }
        }

        bool ITransceiver.CanDoPulsePositionCommands()
        {
            return false;
        }

        bool ITransceiver.SetTransceiverBaudRate(int nBaudrate)
        {
            return false;
        }

        /// <summary>
        /// The rate the unit reported in its PORT reply during the reset step.
        /// </summary>
        int ITransceiver.GetTransceiverBaudRate()
        {
            return CurrentSettings.CurrentTransceiverBaudRate;
        }

        List<IReceivePulse> ITransceiver.GetReceivePulsesForEvent(int nEventID, int nCycleID)
        {
            return new List<IReceivePulse>();
        }

        bool ITransceiver.RequestRangeRecovery(int nEventID, int nCycleID)
        {
            return false;
        }

        int ITransceiver.GetMaxGain(int nEvent, IChannel iChannel)
        {
            return 0;
        }

        List<int> ITransceiver.GetReceiveGainList()
        {
            return new List<int>();
        }

        bool ITransceiver.PhaseCalibrate(int nFrequencyToCalibrateHz, bool bUpdateTransceiver, bool bManualCalibrate, PCInstrumentTime txTime)
        {
            return false;
        }

        bool ITransceiver.AddPhaseCalibrationData(double dFrequency, double[] daNewClibrationData)
        {
            return false;
        }

        void ITransceiver.StartAttitudeCollection()
        {
        }

        void ITransceiver.StopAttitudeCollection()
        {
        }

        void ITransceiver.StartNoiseMeasurementCollection()
        {
        }

        void ITransceiver.StopNoiseMeasurementCollection()
        {
        }

        void ITransceiver.SetTransceiverFactoryCorrections(double dPitch, double dRoll)
        {
        }

        void ITransceiver.GetTransceiverFactoryCorrections(out double dPitch, out double dRoll)
        {
            dPitch = 0;
            dRoll = 0;
        }

        bool ITransceiver.SetDownTelemetrySpeed(Transmit_Telemetry telemetryScheme)
        {
            return false;
        }

        bool ITransceiver.SetUpTelemetrySpeed(Receive_Telemetry telemetryScheme)
        {
            return false;
        }

        bool ITransceiver.SetTransmitPowerLevel(Telemetry_Power transmitPower)
        {
            return false;
        }

        bool ITransceiver.SetTelemetryPowerLevel(Telemetry_Power telemetryPower)
        {
            return false;
        }

        bool ITransceiver.SetTelemetryGainLevel(int telemetryGain)
        {
            return false;
        }

        bool ITransceiver.SetTelemetryWait(Telemetry_Wait telemetryWait)
        {
            return false;
        }

        bool ITransceiver.SetDetectionLevel(double detectionlevel)
        {
            return false;
        }

        bool ITransceiver.SetRangePower(Range_Power RangePower)
        {
            return false;
        }

        /// <summary>
        /// Identification is done by TestPort; the probe never initialises a transceiver.
        /// </summary>
        bool ITransceiver.Initialise(bool bForce)
        {
            return false;
        }

        bool ITransceiver.Initialise(int nDeviceSerialNumber, int nAddress)
        {
            return false;
        }

        bool ITransceiver.FirmwareDownload(string sFilename, int nBaud)
        {
            return false;
        }

        bool ITransceiver.FirmwareDownloadAbort()
        {
            return false;
        }

        void ITransceiver.SubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
        }

        void ITransceiver.UnSubscribeTo_FirmwareDownloadUpdates(BaseSuperDelegate DownloadStateHandler)
        {
        }

        bool ITransceiver.AdmittanceTestBegin(string sFilename)
        {
            return false;
        }

        bool ITransceiver.AdmittanceTestAbort()
        {
            return false;
        }

        void ITransceiver.SubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler)
        {
        }

        void ITransceiver.UnSubscribeTo_AdmittanceTestUpdates(BaseSuperDelegate DownloadStateHandler)
        {
        }

        /// <summary>
        /// Only the exchanges of TransmitReceive are awaited; nothing is received on its own.
        /// </summary>
        bool ITransceiver.Receive(int nTimeout, int nRetries, out DataBuffer Reply, bool bCheckAddress)
        {
            Reply = null;
            return false;
        }

        string ITransceiver.SendCommand(string sCommand, int nDelay)
        {
            return string.Empty;
        }

        string ITransceiver.SendTelemetry(ref Command command, int nTimeout, int nRetries)
        {
            return string.Empty;
        }

        bool ITransceiver.SetLBLModeUserPreference(bool bEnableLBLMode)
        {
            return false;
        }

        bool ITransceiver.SetLBLModeTransceiverSetting(bool bEnableLBLMode)
        {
            return false;
        }

        bool ITransceiver.GetLBLModeUserPreference()
        {
            return CurrentSettings.UserRequestsLBLMode;
        }

        bool ITransceiver.GetLBLModeTransceiverSetting()
        {
            return CurrentSettings.UseLBLMode;
        }

        void ITransceiver.UseInternalMultifix(bool bUseMultifixMode, bool bEnableDiagnosticOverride)
        {
        }

        DeviceProperties ITransceiver.Reset()
        {
            return null;
        }

        bool ITransceiver.ApplyProperties()
        {
            return true;
        }

        /// <summary>
        /// Raised as a custom device event carrying the text as given.
        /// </summary>
        void ITransceiver.RaiseEvent(string sEvent)
        {
            PublishEvent(DeviceEvents.Custom, sEvent);
        }

        void ITransceiver.SetSlaveReceiveDataEvent(SuperDelegate dataRXDelegate)
        {
        }

        IType4Device ITransceiver.GetType4DeviceInterface()
        {
            return null;
        }

        IModem ITransceiver.GetModemInterface()
        {
            return null;
        }

        ISimpleTransceiver ITransceiver.GetSimpleTransceiver()
        {
            return null;
        }

        bool ITransceiver.SetupFFTStream(bool bStreaming, bool bSendGainInFFT, int nGain)
        {
            return false;
        }

        bool ITransceiver.SetupPingerTracking(PingerTrackingInfo pti)
        {
            return false;
        }

        bool ITransceiver.SetTransceiverOffsets(PitchRollHeading offsets)
        {
            return false;
        }

        #endregion ITransceiver Implementation

        private readonly Dictionary<double, IPhaseCalibrationData> m_PhaseCalibrationData = new Dictionary<double, IPhaseCalibrationData>();
    }
}
