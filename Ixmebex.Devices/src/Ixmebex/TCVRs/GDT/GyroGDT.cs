/*
 * Transceiver variant that takes aiding data from a separate attitude device. The constructor
 * marks the settings as AHRS-capable and sets both the current and the requested mode to GYRO.
 * AddAidingDevice then routes that device's received data through AugmentedReplyHandler into
 * base.RangingDisseminator.
 */
namespace Ixmebex.TCVRs.GDT
{
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.ManualCommand;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using System;

    [Serializable]
    public class GyroGDT : Transceiver_GDT, IManualCommand
    {
        private IDevice m_AHRSDevice;
        private DataFormatters m_DataFormatterAugmented;

        public GyroGDT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            this.m_DataFormatterAugmented = new DataFormatters();
            this.GetCurrentSettings().IsAHRSCapable = true;
            this.GetCurrentSettings().OperationalMode = Ixmebex.DeviceManager.TransceiverInterface.OperatingMode.GYRO;
            this.GetCurrentSettings().RequestedOperationalMode = Ixmebex.DeviceManager.TransceiverInterface.OperatingMode.GYRO;
        }

        /// <summary>
        /// A null device is ignored. The device goes to the base first and is kept as the AHRS
        /// device; only one that is also an ICommunicationDevice has its received data routed here,
        /// and each call adds another subscription.
        /// </summary>
        public override void AddAidingDevice(IDevice iDevice)
        {
            if (iDevice != null)
            {
                base.AddAidingDevice(iDevice);
                this.m_AHRSDevice = iDevice;
                if (this.m_AHRSDevice is ICommunicationDevice)
                {
                    ((ICommunicationDevice)(this.m_AHRSDevice)).SubscribeForReception(new ReceiveData(this.AugmentedReplyHandler));
                }
            }
        }

        /// <summary>
        /// Un-byte-stuffs each received packet into frames with this class's own formatter, turns
        /// each frame into a string, and passes it to RangingDisseminator stamped with its first
        /// byte's time. Exceptions are logged by message, so none escapes into the port's reception
        /// callback.
        /// </summary>
        private void AugmentedReplyHandler(object sender, EventArgs e)
        {
            try
            {
                ReceivedDataEventArgs args = e as ReceivedDataEventArgs;
                if (args != null)
                {
                    foreach (DataByte[] dbl in this.m_DataFormatterAugmented.UnByteStuffEx(args.DataPkt.RawData.ToArray()))
                    {
                        string s = DataFormatters.GetStringFromDataByteArray(dbl);
                        if (s != null)
                        {
                            Ixmebex.Devices.Transceivers.RangingDisseminator.RangingDisseminator.ParseInformation(this, s, dbl[0].TimeStamp, true, args.OriginatorUID, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }
        }
    }
}
