/*
 * The logger's UDP inputs: a listener per port, each receiving serialised lists of logger data
 * items and logging them. Ports are handed out in turn from a fixed start; a listener is found
 * again by its port.
 */
using System.Net;

namespace Ixmebex.NLogger.Listener
{
    public interface ILoggerUDPListeners
    {
        bool CreateUDPListener(ref IPAddress ipaddress, ref int Port);

        bool DestroyUDPListener(int Port);

        bool DestroyAllUDPListeners();
    }
}
