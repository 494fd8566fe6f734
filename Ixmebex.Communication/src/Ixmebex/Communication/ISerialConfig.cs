/*
 * Serial link settings that SerialStream copies into its port on Open.
 */
namespace Ixmebex.Communication
{
    using System.IO.Ports;

    public interface ISerialConfig : IPortConfig
    {
        string Port { get; }
        int BaudRate { get; }
        int DataBits { get; }
        StopBits StopBits { get; }
        Parity Parity { get; }
    }
}
