/*
 * Relaunches the executable named by the first argument after a 1.5 second pause, passing the
 * second argument plus a fixed trailing flag; any other argument count or a missing file does
 * nothing.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Ixmebex
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                string file_path = args[0];
                string app_args = args[1];

                if (File.Exists(file_path))
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(file_path);
                    // For example, a second argument of "-x 1" becomes "-x 1 UseExistingPerflog",
                    // and an empty one becomes " UseExistingPerflog".
                    processStartInfo.Arguments = app_args + " " + "UseExistingPerflog";
                    processStartInfo.WindowStyle = ProcessWindowStyle.Normal;

                    Thread.Sleep(1500);

                    _ = Process.Start(processStartInfo);
                }
            }
        }
    }
}
