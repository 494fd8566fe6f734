/*
 * Reads the main program's command line once, at construction. Switches may carry a leading '/'
 * or '-' and are matched without regard to case: NoUI (load the last job headless with the
 * resource monitor, no window), ForceNewJob (do not restore the last job) and
 * DontUseClickThroughMenus. UseExistingPerflog (added by the restarter) and "jacket /j <n>" (read
 * by the system manager) are accepted and left to their readers. Anything else fails the parse.
 */
using System;

namespace Ixmebex.UI
{
    public class CmdLineParser
    {
        public bool ParsedOK { get; private set; }

        public bool NoUI { get; private set; }

        public bool ForceNewJob { get; private set; }

        public bool DontUseClickThroughMenus { get; private set; }

        public CmdLineParser() : this(Environment.GetCommandLineArgs())
        {
        }

        /// <summary>
        /// args[0] is the program's own path, as Environment.GetCommandLineArgs gives it.
        /// </summary>
        public CmdLineParser(string[] args)
        {
            ParsedOK = true;
            for (int i = 1; i < args.Length; i++)
            {
                switch (args[i].TrimStart('/', '-').ToLowerInvariant())
                {
                    case "noui":
                        NoUI = true;
                        break;
                    case "forcenewjob":
                        ForceNewJob = true;
                        break;
                    case "dontuseclickthroughmenus":
                        DontUseClickThroughMenus = true;
                        break;
                    case "useexistingperflog":
                        break;
                    case "jacket":
                        int nJacket;
                        if (i + 2 < args.Length && args[i + 1].ToLowerInvariant() == "/j" && int.TryParse(args[i + 2], out nJacket))
                        {
                            i += 2;
                        }
                        else
                        {
                            ParsedOK = false;
                        }
                        break;
                    default:
                        ParsedOK = false;
                        break;
                }
            }
        }
    }
}
