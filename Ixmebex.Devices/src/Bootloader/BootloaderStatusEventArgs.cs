/*
 * A bootloader's description of the step it is on (for example erasing or writing).
 */
using System;

namespace Bootloader
{
    public class BootloaderStatusEventArgs : EventArgs
    {
        public BootloaderStatusEventArgs(string sStatus)
        {
            status = sStatus;
        }

        public string status { get; }
    }
}
