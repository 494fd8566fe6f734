/*
 * Configures a transceiver model at construction. It marks the settings as a 6G transceiver that
 * does not support all telemetry schemes, and turns implied-responder mode on in both current and
 * desired settings, on channel CH_506 of band 2. It also sets the receive gain steps and drops the
 * USBL and LBL range observables from the device.
 */
#region Using Governance

using System;
using System.Collections.Generic;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

#endregion

namespace Ixmebex.DeviceManager.TransceiverInterface
{
    [Serializable()]
    public class RovNav6 : Transceiver_HPT
    {
        #region Construction

        public RovNav6(Device device, 
                      DeviceUID DeviceUID,
                      ICommunicationDevice iCommsDevice, 
                      SuperDelegate PropertyUpdatedDelegate, 
                      SuperDelegate commandSequenceStateChangedDelegate,
                      SuperDelegate operationalStatusChangedDelegate, 
                      ITimeProvider itp)
            : base(
            device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate,
            commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Is6GTransceiver being true is what lets AutoGainControl.SetGainLevelForChannel
            // adjust gain for this device; that method returns early for other transceivers.
            GetCurrentSettings().Is6GTransceiver = true;
            GetCurrentSettings().SupportsAllTelemetrySchemes = false;
            GetCurrentSettings().CanDoImpliedResponder = true;
            GetCurrentSettings().ImpliedResponderMode = true;
            // Desired settings copy the current values so that both start out equal for
            // implied-responder support and mode.
            GetDesiredSettings().CanDoImpliedResponder = GetCurrentSettings().CanDoImpliedResponder;
            GetDesiredSettings().ImpliedResponderMode = GetCurrentSettings().ImpliedResponderMode;

            GetCurrentSettings().ImpliedResponderChannel =
                FrequencyChart.GetChannelFromEnum(Ixmebex.Acoustics.Interfaces.ChannelEnumerate.CH_506, Frequency_Band.LMF);
            GetDesiredSettings().ImpliedResponderChannel =
                FrequencyChart.GetChannelFromEnum(Ixmebex.Acoustics.Interfaces.ChannelEnumerate.CH_506, Frequency_Band.LMF);

            // Receive gain choices in steps of 10, from 0 to 40.
            m_ReceiveGainList = new List<int>() {0, 10, 20, 30, 40};

            RemoveDeviceObservables(typeof(IUSBLRangeObs));
            RemoveDeviceObservables(typeof(ILBLRangeObs));
        }

        #endregion Construction
    }
}
