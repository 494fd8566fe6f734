/*
 * Tests of the database-detach host: the host program is started as its own process, as the
 * data-analysis tool starts it, and reached as a client reaches it, through an IPC channel at
 * ipc://NewPortIxmebex.DAT.DATDetach/Ixmebex.DAT.DATDetach. No SQL Server is needed: an empty
 * detach list makes the host clear its temporary folder and end itself, and ENTER ends it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Ixmebex.DAT;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class DetachHostTests
    {
        private static readonly string Url = "ipc://NewPort" + typeof(DATDetach) + "/" + typeof(DATDetach);

        [ClassInitialize]
        public static void RegisterClientChannel(TestContext context)
        {
            ChannelServices.RegisterChannel(new IpcClientChannel(), false);
        }

        private static Process StartHost()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(DATDetach).Assembly.Location + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            Process host = Process.Start(start);
            Assert.AreEqual("Press ENTER to quitnn", host.StandardOutput.ReadLine(), "the channel is registered before the prompt");
            return host;
        }

        [TestMethod]
        public void Host_ServesDetachOverIpc_EnterEndsIt()
        {
            using (Process host = StartHost())
            {
                DATDetach detach = (DATDetach)Activator.GetObject(typeof(DATDetach), Url);
                Assert.IsTrue(RemotingServices.IsTransparentProxy(detach));
                detach.DetachOK = false;
                detach.DetachOK = true;

                host.StandardInput.WriteLine();
                Assert.IsTrue(host.WaitForExit(10000));
                Assert.AreEqual(0, host.ExitCode);
            }
        }

        [TestMethod]
        public void Host_EmptyDetachList_ClearsTempFolderAndEndsItself()
        {
            string temp = DATDetach.GetTempCEFdataPath();
            Directory.CreateDirectory(Path.Combine(temp, "job", "logs"));
            File.WriteAllText(Path.Combine(temp, "job", "logs", "a.mdf"), "x");
            File.WriteAllText(Path.Combine(temp, "b.cef"), "x");

            using (Process host = StartHost())
            {
                DATDetach detach = (DATDetach)Activator.GetObject(typeof(DATDetach), Url);
                detach.DetachRepositoryListAsynchronously(new List<DetachRepositoryConnectionInfoDetails>());

                Assert.IsTrue(host.WaitForExit(10000), "the host ends its own process");
                Assert.AreNotEqual(0, host.ExitCode, "killed, not ended by ENTER");
            }
            Assert.IsFalse(Directory.Exists(temp));
        }
    }
}
