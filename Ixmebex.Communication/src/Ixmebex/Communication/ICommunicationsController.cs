/*
 * A source of communication ports that the factory holds under a UID: the PC's own serial, UDP and
 * network time ports, or a navigation sensor hub's ports. The factory asks each controller in turn
 * whether a port name is its own, has it open the port, and gathers the names of the ports it
 * offers, by port type ("Serial", "Trigger"; null for every type).
 */
namespace Ixmebex.Communication
{
    using System.Collections.Generic;

    public interface ICommunicationsController
    {
        bool OwnsPort(string sName);

        ICommunicationDevice CreateDevice(string sName, bool bHighPriority);

        List<string> GetAvailablePorts(string sPortType, bool bIncludePCPorts);

        void Close();
    }
}
