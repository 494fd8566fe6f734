/*
 * Event argument types that hand a list of pinger tracker position observations or noise
 * observations to event handlers. Each one keeps the caller's list itself, not a copy, so later
 * changes to that list show through the property.
 */
using System;
using System.Collections.Generic;

namespace PingerTracking
{
    public class PingerTrackerPositionObsEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly only fixes which list is held; handlers can still add or remove items in it.
        /// </summary>
        private readonly List<IPingerTrackerPositionObs> m_positionObservations;

        public PingerTrackerPositionObsEventArgs(List<IPingerTrackerPositionObs> positionObservations)
        {
            m_positionObservations = positionObservations;
        }

        public List<IPingerTrackerPositionObs> PositionObservations
        {
            get
            {
                return m_positionObservations;
            }
        }
    }

    public class PingerTrackerNoiseObsEventArgs : EventArgs
    {
        private readonly List<IPingerTrackerNoiseObs> m_NoiseObservations;

        public PingerTrackerNoiseObsEventArgs(List<IPingerTrackerNoiseObs> noiseObservations)
        {
            m_NoiseObservations = noiseObservations;
        }

        public List<IPingerTrackerNoiseObs> NoiseObservations
        {
            get
            {
                return m_NoiseObservations;
            }
        }
    }
}
