/*
 * Carries the observations a device has just produced (ranges, positions, attitudes, sensor
 * readings, ...) to the subscribers of its observation stream.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class DeviceObservationEventArgs : EventArgs
    {
        private readonly List<IDataItem> m_DeviceObservations;

        public DeviceObservationEventArgs(List<IDataItem> deviceObservations)
        {
            m_DeviceObservations = deviceObservations;
        }

        public List<IDataItem> DeviceObservations
        {
            get { return m_DeviceObservations; }
        }
    }
}
