/*
 * Diagnostic text for event-log messages: the caller's stack, a given number of frames deep.
 */
using System.Diagnostics;

namespace Ixmebex.Helpers
{
    public static class DebugPlus
    {
        public static string GetStackTrace(int nFrames)
        {
            StackTrace trace = new StackTrace(1, true);
            string sTrace = string.Empty;
            for (int i = 0; i < trace.FrameCount && i < nFrames; i++)
            {
                StackFrame frame = trace.GetFrame(i);
                System.Reflection.MethodBase method = frame.GetMethod();
                sTrace += "   at " + (method.DeclaringType != null ? method.DeclaringType.FullName + "." : "") + method.Name;
                if (frame.GetFileName() != null)
                {
                    sTrace += " in " + frame.GetFileName() + ":line " + frame.GetFileLineNumber();
                }
                sTrace += "\r\n";
            }
            return sTrace;
        }
    }
}
