/*
 * Delegate shapes for reporting an error message or a serial port name change.
 */
namespace Ixmebex.DeviceInterfaces.IWand.Events
{
    public class EventHandlers
    {
        public delegate void ErrorEventHandler(object sender, string sErrorMessage);

        public delegate void SerialPortChangedHandler(object sender, string sPortName);
    }
}
