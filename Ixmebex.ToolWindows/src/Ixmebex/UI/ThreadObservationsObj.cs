/*
 * Bundles two observation lists, two reference frames and two devices into one object so they can
 * travel together as a single argument; the constructor fills every field once and the read-only
 * properties hand back those same references.
 */
using System.Collections.Generic;

using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.UI
{
    public class ThreadObservationsObj
    {
        /// <summary>
        /// The only constructor always overwrites these empty-list initializers, so passing null
        /// leaves the property null rather than empty.
        /// </summary>
        List<IPitchRollObs> m_lstObs1 = new List<IPitchRollObs>();
        List<IPitchRollObs> m_lstObs2 = new List<IPitchRollObs>();

        private IDeviceReferenceFrame m_DeviceRF1 = null;
        private IDeviceReferenceFrame m_DeviceRF2 = null;

        private Ixmebex.DeviceManager.Interface.IDevice m_iDvice1 = null;
        private Ixmebex.DeviceManager.Interface.IDevice m_iDvice2 = null;

        /// <summary>
        /// Returns the stored list itself, so items a caller adds or removes are seen by every
        /// other holder of this object.
        /// </summary>
        public List<IPitchRollObs> ObservationsList1
        {
            get { return m_lstObs1; }
        }

        public List<IPitchRollObs> ObservationsList2
        {
            get { return m_lstObs2; }
        }

        public IDeviceReferenceFrame DeviceReferenceFrame1
        {
            get { return m_DeviceRF1; }
        }

        public IDeviceReferenceFrame DeviceReferenceFrame2
        {
            get { return m_DeviceRF2; }
        }

        public IDevice Device1
        {
            get { return m_iDvice1; }
        }

        public IDevice Device2
        {
            get { return m_iDvice2; }
        }

        public ThreadObservationsObj(List<IPitchRollObs> lstObs1, List<IPitchRollObs> lstObs2, IDeviceReferenceFrame devRF1, IDeviceReferenceFrame devRF2, IDevice device1, IDevice device2)
        {
            m_lstObs1 = lstObs1;
            m_lstObs2 = lstObs2;
            m_DeviceRF1 = devRF1;
            m_DeviceRF2 = devRF2;
            m_iDvice1 = device1;
            m_iDvice2 = device2;
        }

    }
}
