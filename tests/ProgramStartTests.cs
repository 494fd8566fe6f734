/*
 * Runs the small console programs through their own entry points, as their users start them:
 * the restarter (TorbeNia) and the installation logger; and the main program (DalmeNix), which
 * under Mono gets as far as its main window and stops there for want of WPF.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class ProgramStartTests
    {
        static void RunMain(string assemblyName, params string[] args)
        {
            Assembly program = Assembly.Load(assemblyName);
            program.EntryPoint.Invoke(null, new object[] { args });
        }

        static string MakeScript(string folder, string outFile)
        {
            string script = Path.Combine(folder, "echo.sh");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"" + outFile + "\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        [TestMethod]
        public void Restarter_StartsProgramWithArgumentsAfterPause_OtherCountsDoNothing()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string outFile = Path.Combine(folder, "args.txt");
            string script = MakeScript(folder, outFile);

            RunMain("TorbeNia", script);
            RunMain("TorbeNia", script, "-x", "1");
            Thread.Sleep(500);
            Assert.IsFalse(File.Exists(outFile));

            Stopwatch sw = Stopwatch.StartNew();
            RunMain("TorbeNia", script, "-x 1");
            Assert.IsTrue(sw.ElapsedMilliseconds >= 1500);
            for (int i = 0; i < 50 && !File.Exists(outFile); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            Assert.AreEqual("-x 1 UseExistingPerflog", File.ReadAllText(outFile).Trim());
        }

        [TestMethod]
        public void MainProgram_StartsUpToTheMainWindow_WhichMonoCannotLoadForWantOfWpf()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ProgramStartTests).Assembly.Location), "DalmeNix.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process program = Process.Start(start))
            {
                string output = program.StandardOutput.ReadToEndAsync().Result + program.StandardError.ReadToEnd();
                Assert.IsTrue(program.WaitForExit(60000));
                StringAssert.Contains(output, "Ixmebex.UI.MainUIForm");
                StringAssert.Contains(output, "PresentationFramework");
            }
        }

        [TestMethod]
        public void InstallationLogger_AppendsOneLinePerRun()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixmebex", "Common", "Logs", "Installations.txt");
            int before = File.Exists(file) ? File.ReadAllLines(file).Length : 0;
            string version = "9." + Guid.NewGuid().ToString("N").Substring(0, 6);

            RunMain("InstallationLogger", "Install", "TestApp", version);
            RunMain("InstallationLogger", "Install", "TestApp");

            string[] lines = File.ReadAllLines(file);
            Assert.AreEqual(before + 1, lines.Length);
            StringAssert.EndsWith(lines[lines.Length - 1], ", Install, TestApp, " + version);
        }
    }
}
