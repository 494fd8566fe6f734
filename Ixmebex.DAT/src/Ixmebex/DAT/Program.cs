/*
 * Publishes a DATDetach object through .NET remoting on a local IPC channel, then keeps the
 * process running until Enter is pressed. Main derives the port name from the type's full name,
 * creates and registers the channel, and exposes the type as a Singleton at a URI equal to that
 * name.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Ixmebex.DAT;

namespace Ixmebex.DAT {

    class Program {

        static IChannel m_IpcChannel = null;


        /// <summary>
        /// Entry point.
        /// </summary>
        static void Main(string[] args)
        {
            
            // Configure the DATDetach object for .NET remoting
            Type RemoteType = typeof(DATDetach);
            string sPortName = "NewPort" + RemoteType.ToString();

            string sChannelName = "ipc://" + sPortName + "/" + RemoteType.ToString();

            //--Instance an IPCChannel for communication with the UI.
            IDictionary props = new System.Collections.Hashtable();
            props.Add("name", "IPC");
            props.Add("priority", "80");
            props.Add("portName", sPortName);
            // Only the Windows account running this process may connect to the channel's pipe.
            props.Add("authorizedGroup", System.Security.Principal.WindowsIdentity.GetCurrent().Name);
            var serverProvider = new BinaryServerFormatterSinkProvider();
            // Low limits what incoming calls may deserialize, so passing object references or
            // delegates to the server is rejected.
            serverProvider.TypeFilterLevel = TypeFilterLevel.Low;
            IpcChannel ipcChannel = new IpcChannel(props, null, serverProvider);

            m_IpcChannel = ipcChannel;

            //--Register the channel.
            ChannelServices.RegisterChannel(ipcChannel, false);

            //--Register the type as a Singleton:
            RemotingConfiguration.RegisterWellKnownServiceType(RemoteType,
                                                               RemoteType.ToString(),
                                                               WellKnownObjectMode.Singleton);


            Console.WriteLine("Press ENTER to quitnn");
            // The service lives only while Main blocks here; pressing Enter returns from Main and
            // ends the process.
            Console.ReadLine();
        }
    }
}
