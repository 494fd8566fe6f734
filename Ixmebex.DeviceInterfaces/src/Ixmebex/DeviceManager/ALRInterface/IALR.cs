using System;
using System.Linq;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.DeviceManager.ALRInterface
{
    /// <summary>
    /// Represents the methods and properties of an ALR device.
    /// </summary>
    public interface IALR
    {
        /// <summary>
        /// Transmits a <see cref="String"/> of instructions to the ALR device.
        /// </summary>
        /// <param name="sData">String of instructions in the form of a SMS message</param>
        void TransmitData(String sData);

        /// <summary>
        /// Apply previously cached settings to the ALR. Uses Compatt6 protocol instead of the SMS commands.
        /// </summary>
        bool Apply();

        /// <summary>
        /// Gets <see cref="ALRProperties"/> for device
        /// </summary>
        ALRProperties GetALRProperties();

        /// <summary>
        /// Gets a copy of current <see cref="ALRProperties"/>
        /// </summary>
        /// <returns></returns>
        ALRProperties GetALRPropertiesCopy();

        /// <summary>
        /// Subscribes to received data from the ALR
        /// </summary>
        /// <param name="handler">The handler to be updated.</param>
        void SubscribeTo_ALRData(BaseSuperDelegate handler);

        /// <summary>
        /// Unsubscribes from received data from the ALR
        /// </summary>
        /// <param name="handler">The handler to be unsubscribed.</param>
        void UnSubscribeTo_ALRData(BaseSuperDelegate handler);
    }
}
