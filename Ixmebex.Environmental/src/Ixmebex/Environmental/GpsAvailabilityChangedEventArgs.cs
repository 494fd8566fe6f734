/*
 * Tells subscribers whether a working GPS is now available to supply the pressure-to-depth
 * latitude.
 */
using System;

namespace Ixmebex.Environmental
{
    [Serializable]
    public class GpsAvailabilityChangedEventArgs : EventArgs
    {
        public GpsAvailabilityChangedEventArgs(bool bIsAGpsAvailable)
        {
            IsAGpsAvailable = bIsAGpsAvailable;
        }

        public bool IsAGpsAvailable { get; private set; }
    }
}
