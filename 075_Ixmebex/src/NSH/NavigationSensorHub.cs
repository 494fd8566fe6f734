/*
 * The hub's table of its serial ports (name, data and control socket numbers). The hub fills it
 * from its configuration; UDPPort looks a power port up in it by name to reach that port's
 * control channel.
 */
namespace Ixmebex.NSH
{
    using System.Collections.Generic;

    public partial class NavigationSensorHub
    {
        public static List<NCUPortDescriptor> m_NCUPortList = new List<NCUPortDescriptor>();
    }
}
