/*
 * A bootloader's progress through a download, in percent.
 */
using System;

namespace Bootloader
{
    public class BootloaderProgressEventArgs : EventArgs
    {
        public BootloaderProgressEventArgs(int nProgress)
        {
            progress = nProgress;
        }

        public int progress { get; }
    }
}
