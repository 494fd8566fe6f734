/*
 * Acoustic observations (ranges, bearings, ...) of one ranging cycle together with the average
 * and surface sound speeds the transceiver used to compute them.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class AcousticObservationEventArgs : DeviceObservationEventArgs
    {
        public AcousticObservationEventArgs(List<IDataItem> deviceObservations, double averageSoundSpeed, double surfaceSoundSpeed)
            : base(deviceObservations)
        {
            AverageSoundSpeed = averageSoundSpeed;
            SurfaceSoundSpeed = surfaceSoundSpeed;
        }

        public double AverageSoundSpeed { get; private set; }

        public double SurfaceSoundSpeed { get; private set; }
    }
}
