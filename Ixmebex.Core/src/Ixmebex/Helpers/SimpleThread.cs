/*
 * Starts a named worker thread in one call. Threads are background threads unless asked
 * otherwise, so they do not keep the process alive. The started thread is returned.
 */
using System.Threading;

namespace Ixmebex.Helpers
{
    public static class SimpleThread
    {
        public static Thread Start(ThreadStart start, bool bIsBackground, string sName)
        {
            return Start(new Thread(start), null, ThreadPriority.Normal, bIsBackground, sName);
        }

        public static Thread Start(ThreadStart start, ThreadPriority priority, bool bIsBackground, string sName)
        {
            return Start(new Thread(start), null, priority, bIsBackground, sName);
        }

        public static Thread Start(ParameterizedThreadStart start, object parameter, bool bIsBackground = true, string sName = "")
        {
            return Start(new Thread(start), parameter, ThreadPriority.Normal, bIsBackground, sName);
        }

        public static Thread Start(ParameterizedThreadStart start, object parameter, ThreadPriority priority, bool bIsBackground, string sName)
        {
            return Start(new Thread(start), parameter, priority, bIsBackground, sName);
        }

        private static Thread Start(Thread thread, object parameter, ThreadPriority priority, bool bIsBackground, string sName)
        {
            thread.IsBackground = bIsBackground;
            thread.Priority = priority;
            if (!string.IsNullOrEmpty(sName))
            {
                thread.Name = sName;
            }
            if (parameter != null)
            {
                thread.Start(parameter);
            }
            else
            {
                thread.Start();
            }
            return thread;
        }
    }
}
