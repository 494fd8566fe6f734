namespace Ixmebex.DeviceInterfaces.IWand.Events
{
    /// <summary>
    /// A list of event handlers for the Wand module.
    /// </summary>
    public interface IIWandEventhandlers
    {
        /// <summary>
        /// Signals that the serial port communication was changed.
        /// </summary>
        event EventHandlers.SerialPortChangedHandler CommunicationPortChanged;
    }
}
