/*
 * Describes the acoustic settings of one virtual beacon connection: interrogate and reply
 * channels, turnaround time, transmit power, blocking period, activity time, telemetry text and an
 * active flag. Reset puts every setting except ConnectionNumber and Tel back to fixed defaults,
 * and the constructor calls it so a new instance already holds them. IsAdvanced asks
 * FrequencyChart whether the current channel pair counts as advanced navigation signals.
 */
using System;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class VirtualBeaconProperties
    {
        // These are the defaults used by VBS
        private static readonly IChannel s_interrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.CHANNEL_2175, Frequency_Band.PINGER);
        /// <summary>
        /// Both default channels are looked up once for the type and shared by every instance, so
        /// Reset assigns the same IChannel objects each time rather than new ones.
        /// </summary>
        private static readonly IChannel s_replyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.CHANNEL_2047, Frequency_Band.PINGER);

        /// <summary>
        /// Initialise a new instance of the <see cref="VirtualBeaconProperties"/> class.
        /// </summary>
        public VirtualBeaconProperties()
        {
            // Without this call both channels would start as null, and IsAdvanced would throw on
            // its first use.
            Reset();
        }

        /// <summary>
        /// Resets all property values to their defaults.
        /// </summary>
        public void Reset()
        {
            InterrogateChannel = s_interrogateChannel;
            ReplyChannel = s_replyChannel;
            TurnAroundTime = 320;
            RangePower = Transmit_Power.High;
            BlockingPeriod = 400;
            ActivityTime = 5;
            // Active is cleared last; ConnectionNumber and Tel are not touched, so a reset
            // connection keeps its number and its telemetry text.
            Active = false;
        }

        /// <summary>
        /// Gets the connection number occupied by the client.
        /// </summary>
        public int ConnectionNumber { get; set; }

        /// <summary>
        /// Gets the assigned acoustic interrogate channel.
        /// </summary>
        public IChannel InterrogateChannel { get; set; }

        /// <summary>
        /// Gets the assigned acoustic reply channel.
        /// </summary>
        public IChannel ReplyChannel { get; set; }

        /// <summary> 
        /// Gets or sets the assigned acoustic turn around time, milliseconds
        /// </summary>
        public double TurnAroundTime { get; set; }

        /// <summary>
        /// Gets the assigned acoustic transmit power.
        /// </summary>
        public Transmit_Power RangePower { get; set; }

        /// <summary>
        /// Gets the assigned blocking period.
        /// </summary>
        public int BlockingPeriod { get; set; }

        /// <summary>
        /// Gets the assigned activity timeout.
        /// </summary>
        public int ActivityTime { get; set; }

        /// <summary>
        /// Gets the Beacon telemetry property.
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// Gets the VBS property which states whether VBS the is Enabled or Not.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Determines whether the connection uses advanced interrogate and reply channels
        /// </summary>
        /// <returns></returns>
        public bool IsAdvanced()
        {
            // Reads ChannelEnum from both channels, so it throws if either channel has been set to
            // null after construction.
            return FrequencyChart.IsAdvancedNavigationSignals(InterrogateChannel.ChannelEnum, ReplyChannel.ChannelEnum);
        }
    }
}
