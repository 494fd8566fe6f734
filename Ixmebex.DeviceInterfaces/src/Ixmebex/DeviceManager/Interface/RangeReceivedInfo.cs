/*
 * Carries one batch of range observations as event data, together with the event and cycle numbers
 * they belong to. The constructor fills the list once. ReceivedAt starts at
 * InstrumentTime.MinValue, the constructor never sets it, and it is the only value that can change
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class RangeReceivedInfo : EventArgs
    {
        #region Member Variables

        private InstrumentTime m_ReceivedAt = InstrumentTime.MinValue;
        /// <summary>
        /// Int32.MinValue marks a missing number, so an instance built with Int32.MinValue for
        /// either ID always fails IsValid.
        /// </summary>
        private readonly int m_nEventID = Int32.MinValue;
        private readonly int m_nCycleIndex = Int32.MinValue;
        private readonly List<IRangeObs> m_RangeObservations = new List<IRangeObs>();

        #endregion

        public RangeReceivedInfo(List<IDataItem> USBLObservations, int nEventID, int nCycleID)
        {
            m_nEventID = nEventID;

            m_nCycleIndex = nCycleID;

            if (USBLObservations != null)
            {
                foreach (IDataItem eItem in USBLObservations)
                {
                    // Items that do not implement IRangeObs are stored as null rather than
                    // skipped, yet they still count toward the non-empty check in IsValid.
                    m_RangeObservations.Add(eItem as IRangeObs);
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes a caller makes to it are
        /// seen by this instance and by IsValid.
        /// </summary>
        public List<IRangeObs> GetRangeObservations()
        {
            return m_RangeObservations;
        }

        public bool IsValid()
        {
            bool bResult = false;


            if (m_nEventID != Int32.MinValue && m_nCycleIndex != Int32.MinValue && (m_RangeObservations != null && m_RangeObservations.Count > 0))
            {
                bResult = true;
            }

            return bResult;
        }

        public int GetEventID()
        {
            return m_nEventID;
        }

        public int GetCycleIndex()
        {
            return m_nCycleIndex;
        }

        public InstrumentTime ReceivedAt
        {
            get
            {
                return m_ReceivedAt;
            }
            set
            {
                m_ReceivedAt = value;
            }
        }

    }

}
