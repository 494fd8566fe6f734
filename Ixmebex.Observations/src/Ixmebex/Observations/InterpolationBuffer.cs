/*
 * Holds a capped, strictly time-ordered run of observations from one time originator and answers
 * requests for a value at a given instrument time. Add keeps only items later than the last one
 * and within 30 seconds of it; an earlier item or an originator change restarts the buffer with
 * that item, and Prune or the cap drop the oldest entries. GetInterpolatedValue converts the
 * requested time to the buffer's originator, then returns an exact match, interpolates between
 * neighbours through the items' own LinearInterpolate, or extrapolates a bounded distance past
 * either end. Rejected additions and failed lookups are logged with throttling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Observations;

namespace Ixmebex.Observations
{
    [Serializable]
    public class InterpolationBuffer
    {
        #region Attributes
        /// <summary>
        /// Add, Prune and Clear hold the write side and lookups the read side.
        /// </summary>
        LevelledReaderWriterLockSlim m_DataListLock = new LevelledReaderWriterLockSlim(1.0, "m_DataListLock");
        /// <summary>
        /// Add keeps this strictly increasing by TimeStamp under one originator, which BinarySearch
        /// and the edge scans in LinearInterpolate rely on.
        /// </summary>
        List<IDataItem> m_DataList = new List<IDataItem>();

        IComparer<IDataItem> m_DataItemInterpolationComparer = new DataItemInterpolationComparer();

        /// <summary>
        /// Default cap, replaced by the constructor argument; lowering it later trims nothing until
        /// the next Add, and a cap of zero or less leaves the buffer empty after each Add.
        /// </summary>
        int m_nMaxObservations = 30000;
        InterpolationType m_eInterpolationType = InterpolationType.Linear;

        /// <summary>
        /// Seconds a lookup may reach before the first or after the last item; the forward limit
        /// also bounds a lone item on either side.
        /// </summary>
        double m_dMaxExtrapolationForwardSeconds = 1.0; //extrapolate forward 1 second by default
        double m_dMaxExtrapolationBackwardSeconds = 1.0; //extrapolate backward 1 second by default

        /// <summary>
        /// Shared minimum gap between repeated log messages from Add and from failed lookups.
        /// </summary>
        TimeSpan m_MinMessageInterval = TimeSpan.FromMinutes(10.0); //only send nag message once every 10 minutes
        /// <summary>
        /// Earliest requested time, in instrument time rather than wall-clock time, at which the
        /// next lookup failure may be logged.
        /// </summary>
        InstrumentTime m_LastInterpolateErrorsMessageTime = InstrumentTime.MinValue;
        /// <summary>
        /// Earliest PC time at which the next out-of-order Add may be logged.
        /// </summary>
        PCInstrumentTime m_LastInterpolationAddMessageTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// Failed lookups since the last failure message; reset whenever the throttle opens, even
        /// if no message is written.
        /// </summary>
        int m_dMessageCount = 0;
        /// <summary>
        /// Guards the failure counter and its throttle time, which lookups update under the
        /// shared read lock.
        /// </summary>
        object m_MessageLock = new object();
        /// <summary>
        /// Source of the most recent Add, whether or not that item was kept; names the device in
        /// failure messages, which are skipped while it is null.
        /// </summary>
        BaseUID m_uid = null;

        /// <summary>
        /// Pending pairs of rejected timestamp and last buffered timestamp, one per line, flushed
        /// into the next Add message.
        /// </summary>
        string m_InterpolationAddMessage = "";
        #endregion

        #region Public Methods
        public InterpolationBuffer(int maxObs)
        {
            m_nMaxObservations = maxObs;
        }
        #endregion

        #region Properties
        private List<IDataItem> DataList
        {
            get
            {
                return m_DataList;
            }
        }

        public int MaxObservations
        {
            get
            {
                return m_nMaxObservations;
            }

            set
            {
                m_nMaxObservations = value;
            }
        }

        public double MaxExtrapolationForwardSeconds
        {
            get
            {
                return m_dMaxExtrapolationForwardSeconds;
            }

            set
            {
                m_dMaxExtrapolationForwardSeconds = value;
            }
        }

        public double MaxExtrapolationBackwardSeconds
        {
            get
            {
                return m_dMaxExtrapolationBackwardSeconds;
            }

            set
            {
                m_dMaxExtrapolationBackwardSeconds = value;
            }
        }

        public InterpolationType InterpolationType
        {
            get
            {
                return m_eInterpolationType;
            }
            set
            {
                m_eInterpolationType = value;
            }
        }

        public int Count
        {
            get
            {
                return m_DataList.Count;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The list is time-ordered, so removal from the front stops at the first item at or after
        /// instrumentTime; items stamped exactly at that time stay.
        /// </summary>
        public void Prune(InstrumentTime instrumentTime)
        {
            using (m_DataListLock.EnterWrite(33000))
            {
                while (m_DataList.Count > 0 && m_DataList[0].TimeStamp < instrumentTime)
                {
                    m_DataList.RemoveAt(0);
                }
            }
        }

        public void Clear()
        {
            using (m_DataListLock.EnterWrite(33000))
            {
                m_DataList.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Judges a new time against the last buffered item only, and is called only from Add under
        /// its write lock; an empty buffer gives Valid. Checks run in order, so an originator
        /// mismatch wins over any time test: with the last item at 10.0 s, 45.0 s is
        /// TooFarAheadOfPrevious, 9.5 s BeforePrevious and 10.0 s EqualToPrevious.
        /// </summary>
        private TimestampValidity IsObservationTimeValid(InstrumentTime ObservationTime)
        {
            TimestampValidity validity = TimestampValidity.Valid;
            if (m_DataList.Count > 0)
            {
                InstrumentTime PreviousEntryTime = m_DataList[m_DataList.Count - 1].TimeStamp;
                if (ObservationTime == InstrumentTime.MinValue)
                {
                    validity = TimestampValidity.InvalidOriginator;
                }
                else if (PreviousEntryTime.Originator != ObservationTime.Originator)
                {
                    validity = TimestampValidity.InvalidOriginator;
                }
                else if ((ObservationTime - PreviousEntryTime).TotalSeconds > 30.0) // longer than 30 seconds is either an invalid originator switch (should be caught) or a dateTime/clock coming back up weirdness
                {
                    validity = TimestampValidity.TooFarAheadOfPrevious;
                }
                else if (PreviousEntryTime > ObservationTime)
                {
                    validity = TimestampValidity.BeforePrevious;
                }
                else if (PreviousEntryTime == ObservationTime)
                {
                    validity = TimestampValidity.EqualToPrevious;
                }
            }
            return validity;
        }

        /// <summary>
        /// A valid item is appended; an originator change, a MinValue stamp or an earlier time
        /// replaces the whole buffer with the new item and queues a log note, a gap over 30 seconds
        /// replaces it without a note, and a repeated timestamp is dropped so the first item at
        /// that time is kept.
        /// </summary>
        public void Add(IDataItem observation)
        {
            using (m_DataListLock.EnterWrite(33000))
            {
                m_uid = observation.SourceUID;
                if (m_DataList.Count > 0)
                {
                    TimestampValidity nObservationIsTimeValid = IsObservationTimeValid(observation.TimeStamp);
                    if (nObservationIsTimeValid == TimestampValidity.Valid)
                    {
                        m_DataList.Add(observation);
                    }
                    else if (nObservationIsTimeValid == TimestampValidity.InvalidOriginator
                            || nObservationIsTimeValid == TimestampValidity.BeforePrevious)
                    {
                        // Records the rejected time beside the last kept time before the buffer is
                        // cleared.
                        m_InterpolationAddMessage += observation.TimeStamp.ToString() + " " + m_DataList[m_DataList.Count - 1].TimeStamp.ToString() + "\n"; ;
                        PCInstrumentTime now = PCInstrumentTime.Now;
                        // Logs on the first occurrence, once the stored next-allowed time has
                        // passed, or when the queued notes exceed 1000 characters.
                        if (m_LastInterpolationAddMessageTime == PCInstrumentTime.MinValue
                            || now > m_LastInterpolationAddMessageTime
                            || m_InterpolationAddMessage.Length > 1000)
                        {
                            WindowsEvent.Log("InterpolationBuffer.Add(IDataItem) : Item being added has timestamp < last observation time. SourceUID = " + observation.SourceUID.ValueAsBase64String() + "\n" + m_InterpolationAddMessage);
                            // Stores the next time a message is allowed, not the time of this one.
                            m_LastInterpolationAddMessageTime = now + m_MinMessageInterval;
                            m_InterpolationAddMessage = "";
                        }
                        m_DataList.Clear();
                        m_DataList.Add(observation); // add new observation to new buffer
                    }
                    else if (nObservationIsTimeValid == TimestampValidity.TooFarAheadOfPrevious)
                    {
                        m_DataList.Clear(); // throw away buffer
                        m_DataList.Add(observation); // add new observation to new buffer
                    }
                    //ignore EqualToPrevious valid observation
                }
                else
                {
                    // list is empty - always add 1st entry
                    m_DataList.Add(observation);
                }

                // Runs after every branch, dropping oldest items until the count fits the cap.
                while (m_DataList.Count > m_nMaxObservations)
                {
                    // if adding entry will make more than max entries delete first entry
                    m_DataList.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Holds the read lock for the whole lookup; an unknown InterpolationType throws, and the
        /// using block still releases the lock.
        /// </summary>
        public IDataItem GetInterpolatedValue(InstrumentTime wantedTime, ITimeConverter timeConverter)
        {
            IDataItem interpolatedItem = null;
            using (m_DataListLock.EnterRead())
            {
                switch (InterpolationType)
                {
                    case InterpolationType.Linear:
                        interpolatedItem = LinearInterpolate(m_DataList, wantedTime, timeConverter);
                        break;
                    case InterpolationType.Cubic:
                        interpolatedItem = CubicInterpolate(m_DataList, wantedTime, timeConverter);
                        break;
                    default:
                        throw new Exception("Interpolation type unknown!");
                }
            }
            return interpolatedItem;
        }

        /// <summary>
        /// Returns an item only when one is stamped exactly wantedTime, searching from the newest,
        /// and only with more than three items buffered; wantedTime is compared as given, with no
        /// originator conversion, and no new item is built.
        /// </summary>
        private IDataItem CubicInterpolate(List<IDataItem> buffer, InstrumentTime wantedTime, ITimeConverter timeConverter)
        {
            IDataItem interpolatedItem = null;
            // cubic spline requires 4 data points
            // at least two on either side of requested time
            if (buffer != null && buffer.Count > 3)
            {
                //search from end
                for (int i = buffer.Count - 1; i >= 0; i--)
                {
                    if (wantedTime == buffer[i].TimeStamp)
                    {
                        //we have a match
                        interpolatedItem = buffer[i];
                        break;
                    }
                }
            }
            return interpolatedItem;
        }
        /// <summary>
        /// In order to interpolate, the observation list needs to be sorted and unique
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="wantedTime"></param>
        /// <param name="timeConverter"></param>
        /// <returns></returns>
        private IDataItem LinearInterpolate(List<IDataItem> buffer, InstrumentTime wantedTime, ITimeConverter timeConverter)
        {
            IDataItem interpolatedItem = null;
            try
            {
                if (buffer.Count > 0)
                {
                    //convert wantedTime to same type as Observations (using Originator if necessary)
                    IDataItem FirstItem = buffer[0];
                    InstrumentTime convertedWantedTime = wantedTime;
                    // Every buffered item shares the first item's originator, so one conversion to
                    // that originator makes all later comparisons consistent.
                    if (wantedTime.Originator != FirstItem.TimeStamp.Originator)
                    {
                        convertedWantedTime = timeConverter.ConvertToInstrumentTime(wantedTime, FirstItem.TimeStamp.Originator);
                    }
                    // Returning here bypasses the failure counting and logging below.
                    if (!convertedWantedTime.IsValid)
                    {
                        return null;
                    }

                    IDataItem LastItem = buffer[buffer.Count - 1];



                    // interpolation requires at least 1 data point on either side of requested time
                    if (buffer.Count >= 2)
                    {
                        if (FirstItem.TimeStamp <= convertedWantedTime && convertedWantedTime <= LastItem.TimeStamp)
                        {
                            IDataItem item = new DataItem();
                            item.TimeStamp = convertedWantedTime;

                            // The probe carries only a timestamp, the one field the comparer
                            // reads.
                            int index = buffer.BinarySearch(item, m_DataItemInterpolationComparer);

                            if (index >= 0)
                            {
                                //we have an exact match
                                interpolatedItem = buffer[index];
                            }
                            else
                            {
                                // ~index elements have been checked and ~index is the smallest element larger than item
                                index = ~index;
                                // The range check plus the missed exact match put the insertion
                                // point between 1 and Count - 1, so prev and next below both
                                // exist.
                                if (index == 0)
                                {
                                    //something has gone wrong
                                    WindowsEvent.Log("LinearInterpolate - Zeroth element found");
                                }
                                else if (index != buffer.Count)
                                {
                                    //get the element just less than wantedTime
                                    IDataItem prev = buffer[index - 1];
                                    //get the element just bigger than wantedTime
                                    IDataItem next = buffer[index];
                                    // The value comes from next's own type; a plain DataItem
                                    // yields null here and the lookup counts as failed.
                                    interpolatedItem = next.LinearInterpolate(convertedWantedTime, prev, next);
                                }
                            }
                        }
                        else if (convertedWantedTime < FirstItem.TimeStamp)
                        {
                            // The limit is turned into ticks at 10,000,000 per second, so the
                            // default 1.0 allows 10,000,000 ticks before the first item.
                            if (Math.Abs(FirstItem.TimeStamp.Ticks - convertedWantedTime.Ticks) <= (m_dMaxExtrapolationBackwardSeconds * 10000000.0))
                            {
                                // Mirrors the gap to the other side of the first item and scans
                                // for the first item at or past that point, stopping at the last;
                                // first at 10.0 s and wanted 9.8 s give a mirror of 10.2 s, and
                                // items at 10.1 and 10.3 s pick 10.3 s.
                                int index = 1;
                                //extrapolate backwards
                                InstrumentTime nextTime = FirstItem.TimeStamp + (FirstItem.TimeStamp - convertedWantedTime);
                                while (index < (buffer.Count - 1) && buffer[index].TimeStamp < nextTime)
                                {
                                    index++;
                                }
                                // A partner beyond the mirror extends the line through the first
                                // item and that partner back to the wanted time; landing exactly
                                // on the mirror, or never passing it, returns the first item
                                // unchanged.
                                if (buffer[index].TimeStamp > nextTime)
                                {
                                    IDataItem prev = FirstItem;
                                    IDataItem next = buffer[index];
                                    interpolatedItem = prev.LinearInterpolate(convertedWantedTime, prev, next);
                                }
                                else
                                {
                                    interpolatedItem = FirstItem;
                                }
                            }
                        }
                        else if (convertedWantedTime > LastItem.TimeStamp)
                        {
                            if (Math.Abs(LastItem.TimeStamp.Ticks - convertedWantedTime.Ticks) <= (m_dMaxExtrapolationForwardSeconds * 10000000.0))
                            {
                                // Same mirroring as the backward case, scanning from the
                                // second-to-last item toward index 0; last at 20.0 s and wanted
                                // 20.3 s give a mirror of 19.7 s, so items at 19.9 and 19.6 s pick
                                // 19.6 s.
                                int index = buffer.Count - 2;
                                //extrapolate forwards
                                InstrumentTime nextTime = LastItem.TimeStamp - (convertedWantedTime - LastItem.TimeStamp);
                                while (index > 0 && buffer[index].TimeStamp > nextTime)
                                {
                                    index--;
                                }
                                if (buffer[index].TimeStamp < nextTime)
                                {
                                    IDataItem prev = buffer[index];
                                    IDataItem next = LastItem;
                                    // The call is made on FirstItem, so that item's type computes
                                    // the line through prev and the last item.
                                    interpolatedItem = FirstItem.LinearInterpolate(convertedWantedTime, prev, next);
                                }
                                else
                                {
                                    interpolatedItem = LastItem;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A lone item is returned as it is when within the forward limit on either
                        // side, since the distance is absolute.
                        if (Math.Abs(buffer[0].TimeStamp.Ticks - convertedWantedTime.Ticks) <= (MaxExtrapolationForwardSeconds * 10000000.0))
                        {
                            interpolatedItem = buffer[0];
                        }
                    }
                }
                // Every null result, including requests outside the span or past the limits,
                // counts toward the next failure message.
                lock (m_MessageLock)
                if (interpolatedItem == null)
                {
                    m_dMessageCount++;
                    // Throttled by requested time: a message is allowed when no next-allowed time
                    // is set yet or wantedTime has passed it.
                    if (!m_LastInterpolateErrorsMessageTime.IsValid
                        || wantedTime > m_LastInterpolateErrorsMessageTime)
                    {
                        if (m_uid != null)
                        {
                            string message;
                            message = m_dMessageCount.ToString() + " Interpolate errors since last message, for Device " + m_uid.ValueAsBase64String() + " " + wantedTime.ToString() + ",";
                            if (buffer.Count == 0)
                            {
                                message += "0,";
                            }
                            else
                            {
                                // The message gives count, device, wanted time, then buffer size
                                // with first and last timestamps, or 0 when empty.
                                message += buffer.Count + ", " + buffer[0].TimeStamp.ToString() + ", " + buffer[buffer.Count - 1].TimeStamp.ToString();

                            }
                            WindowsEvent.Log(message, EventLogEntryType.Warning);
                            m_LastInterpolateErrorsMessageTime = wantedTime + m_MinMessageInterval;
                        }
                        //Set back to 0
                        m_dMessageCount = 0;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions, including any from the time converter, are logged rather than
                // thrown; the method then returns whatever result had been set, null if none.
                WindowsEvent.Log(e);
            }
            return interpolatedItem;
        }

        /// <summary>
        /// Outcome of checking a new timestamp against the last buffered one; Add handles each
        /// value differently.
        /// </summary>
        private enum TimestampValidity
        {
            Valid,

            InvalidOriginator,          // change in originator between observations

            EqualToPrevious,

            BeforePrevious,            // current observation time is before the last observation time

            TooFarAheadOfPrevious      // current observation time is further than 30 seconds ahead of the last observation time
        }

        /// <summary>
        /// Orders by TimeStamp with nulls first; BinarySearch in LinearInterpolate depends on this
        /// matching the order Add keeps.
        /// </summary>
        private class DataItemInterpolationComparer : IComparer<IDataItem>
        {
            public int Compare(IDataItem x, IDataItem y)
            {
                if (x == null)
                {
                    if (y == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                return x.TimeStamp.CompareTo(y.TimeStamp);
            }
        }
    }
}
