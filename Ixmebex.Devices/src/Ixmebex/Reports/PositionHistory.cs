/*
 * Keeps the latest position for each vehicle, matched on VehicleUID.Value, in a list guarded by a
 * reader-writer lock. StorePosition replaces or appends entries. GetRepeatList and
 * GetTimeUntilNextRepeat let a caller resend output-enabled positions once the configured repeat
 * delay has passed, with GetRepeatList counting each resend against a maximum. IsOutsideSDLimits
 * reports whether any recent output-enabled position exceeds a horizontal standard-deviation
 * limit. The repeat delay is read from the DeviceManager application settings at construction.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.Reports
{
    public class PositionHistory
    {
        private ITimeProvider m_TimeProvider;
        private List<ReportPosition> m_History = new List<ReportPosition>(); 
        private LevelledReaderWriterLockSlim m_HistoryLock = new LevelledReaderWriterLockSlim(1, "m_HistoryLock");

        protected TimeSpan m_ReportsRepeatDelay = TimeSpan.FromSeconds(0.5);

        public PositionHistory(ITimeProvider itp)
        {
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            double dfRepeatDelaySeconds = 0.5;
            // TryParse sets its output to zero when the setting is missing or not a number, so the
            // 0.5 s default is put back explicitly. For example, "1.5" gives 1.5 s and "abc" gives
            // 0.5 s.
            if (!double.TryParse(settings.GetSettingsData("DeviceManager", "ReportsRepeatDelaySeconds"), out dfRepeatDelaySeconds))
            {
                dfRepeatDelaySeconds = 0.5;
            }
            m_ReportsRepeatDelay = TimeSpan.FromSeconds(dfRepeatDelaySeconds);
            m_TimeProvider = itp;
        }

        public ITimeProvider TimeProvider
        {
            get { return m_TimeProvider; }
        }

        /// <summary>
        /// Because a stored position replaces any entry with the same VehicleUID.Value, the list
        /// holds at most one position per vehicle.
        /// </summary>
        public void StorePosition(ReportPosition oPosition)
        {
            using (m_HistoryLock.EnterWrite())
            {
                bool bUpdated = false;
                for (int i = 0; i < m_History.Count; i++)
                {
                    ReportPosition oHistoryPosition = m_History[i];
                    if (oHistoryPosition.VehicleUID.Value == oPosition.VehicleUID.Value)
                    {
                        bUpdated = true;
                        m_History[i] = oPosition;
                        break;
                    }
                }

                if (!bUpdated)
                {
                    m_History.Add(oPosition);
                }
            }
        }

        public ReportPosition GetPosition(ReferenceFrameUID oVehicleUID)
        {
            ReportPosition position = null;
            using (m_HistoryLock.EnterRead())
            {
                foreach (ReportPosition oHistoryPosition in m_History)
                {
                    if (oHistoryPosition.VehicleUID.Value == oVehicleUID.Value)
                    {
                        position = oHistoryPosition;
                        break;
                    }
                }
            }

            return position;
        }

        /// <summary>
        /// Collects the output-enabled positions that are under nMaxRepeatCount and due for a
        /// repeat, and increments each one's RepeatCount. With a maximum of 2, for example, a
        /// position is returned on two due calls and then skipped.
        /// </summary>
        public List<ReportPosition> GetRepeatList(int nMaxRepeatCount, PCInstrumentTime now)
        {
            List<ReportPosition> repeatList = new List<ReportPosition>();

            using (m_HistoryLock.EnterWrite())
            {
                foreach (ReportPosition position in m_History)
                {
                    if (position.OutputEnabled && position.RepeatCount < nMaxRepeatCount)
                    {
                        TimeSpan timeToRepeat = position.GetTimeUntilRepeat(now, m_ReportsRepeatDelay);
                        // A result of TimeSpan.MinValue means no repeat is pending and is skipped.
                        // Anything due within 10 ms counts as due now, so it is sent in this pass
                        // rather than on a later call.
                        if (timeToRepeat != TimeSpan.MinValue && timeToRepeat <= TimeSpan.FromMilliseconds(10))
                        {
                            repeatList.Add(position);
                            position.RepeatCount++;
                        }
                    }
                }
            }

            return repeatList;
        }

        /// <summary>
        /// Returns the shortest wait among pending repeats, using the same filters as
        /// GetRepeatList, but changes no counts. If nothing is pending, it returns
        /// TimeSpan.MaxValue.
        /// </summary>
        public TimeSpan GetTimeUntilNextRepeat(int nMaxRepeatCount, PCInstrumentTime now)
        {
            TimeSpan timeUntilNext = TimeSpan.MaxValue;

            using (m_HistoryLock.EnterRead())
            {
                foreach (ReportPosition position in m_History)
                {
                    if (position.OutputEnabled && position.RepeatCount < nMaxRepeatCount)
                    {
                        TimeSpan timeToRepeat = position.GetTimeUntilRepeat(now, m_ReportsRepeatDelay);
                        if (timeToRepeat != TimeSpan.MinValue && timeToRepeat < timeUntilNext)
                        {
                            timeUntilNext = timeToRepeat;
                        }
                    }
                }

                // Overdue repeats, such as -200 ms, are clamped to zero so the returned wait is
                // never negative.
                if (timeUntilNext < TimeSpan.Zero)
                {
                    timeUntilNext = TimeSpan.Zero;
                }
            }

            return timeUntilNext;
        }

        public bool IsOutsideSDLimits(double dfLimit_m)
        {
            bool bOutsideLimits = false ;

            using (m_HistoryLock.EnterRead())
            {
                foreach (ReportPosition position in m_History)
                {
                    // A limit of zero or less disables the check, so the method then returns
                    // false.
                    if (position.OutputEnabled && position.HorizontalPositionSD > dfLimit_m && dfLimit_m > 0)
                    {
                        // The time provider must also implement ITimeConverter, or this cast
                        // throws.
                        PCInstrumentTime pciAge = ((ITimeConverter)TimeProvider).ConvertToPCInstrumentTime(position.GetValidTime());
                        // Only positions whose converted time is valid and less than 30 s older
                        // than PCInstrumentTime.Now count, and the first such position ends the
                        // scan.
                        if (pciAge.IsValid && (PCInstrumentTime.Now - pciAge) < TimeSpan.FromSeconds(30.0))
                        {
                            bOutsideLimits = true;
                            break;
                        }
                    }
                }
            }

            return bOutsideLimits;
        }
    }
}
