/*
 * Samples one performance counter per call and decides whether a warning or severe alert should be
 * raised. Check reads the counter through GetCounterValue and appends the reading to the caller's
 * list. It then runs the peak and sustained tests for each severity against that severity's own
 * CurrentTripData, whose averaging list and sustained count persist between calls. Trip reasons
 * are combined as flags, and a hold-off count set by SetHoldOff suppresses repeat reports unless a
 * new kind of reason appears. Check must run once every CheckPeriodSecs for the second-based
 * limits to hold.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    public class CounterMonitor
    {
        /// <summary>
        /// State for one severity that is carried between checks: the consecutive periods counted
        /// toward a sustained trip, and the recent samples behind the rolling average.
        /// </summary>
        public class CurrentTripData
        {
            public int CurrentSustainedCount;
            public List<double> AveragingList = new List<double>();
        }

        protected string m_InstanceName = string.Empty;
        protected CounterProfile m_Profile;
        protected int m_CheckPeriodSecs;
        protected PerformanceCounter m_Counter;
        protected CurrentTripData m_Warning = new CurrentTripData();
        protected CurrentTripData m_Severe = new CurrentTripData();
        /// <summary>
        /// Remaining Check calls during which a repeat trip is not reported; zero allows reporting.
        /// </summary>
        protected int m_CurrentTripHoldOff;
        /// <summary>
        /// Updated only when a trip is actually reported, so suppressed trips do not change what
        /// counts as a newly added reason.
        /// </summary>
        private CounterTripReason m_LastTripReason;
        private int m_CPUCount = 1;
       
        public CounterMonitor(string instanceName, CounterProfile profile, int checkPeriodSecs)
        {
            m_CPUCount = Environment.ProcessorCount;
            m_InstanceName = instanceName;
            m_Profile = profile;
            m_CheckPeriodSecs = checkPeriodSecs;

            try
            {
                // The final true argument opens the counter read-only.
                if (string.IsNullOrEmpty(instanceName))
                {
                    //Don't include instance name - the setting applies to the overall category, such as CPU.
                    m_Counter = new PerformanceCounter(profile.CategoryName,
                                               profile.CounterName,
                                               true);
                }
                else
                {
                    //Include instance name - the setting applies to a specific part of the category, such as Disk #
                    m_Counter = new PerformanceCounter(profile.CategoryName,
                                               profile.CounterName,
                                               instanceName,
                                               true);
                }
            }
            catch (Exception e)
            {
                // On failure m_Counter stays null, so every later read fails inside
                // GetCounterValue and yields NaN, which Check skips.
                WindowsEvent.Log(e, "PerformanceCounter creation failed: Category=" + profile.CategoryName +
                                        " Name=" + profile.CounterName + " Instance=" + instanceName);
            }
        }

        public string InstanceName
        {
            get { return m_InstanceName; }
        }

        public CounterProfile Profile
        {
            get { return m_Profile; }
        }

        public int CheckPeriodSecs
        {
            get { return m_CheckPeriodSecs; }
        }

        public CurrentTripData WarningData
        {
            get { return m_Warning; }
        }

        public CurrentTripData SevereData
        {
            get { return m_Severe; }
        }

        public void UpdateHeader(List<CounterValue> headerList)
        {
            try
            {
                CounterValue val = new CounterValue(Profile.SortOrder, InstanceName, Profile.CategoryName, Profile.CounterName);
                // The entry carries the same SortOrder and names as the readings Check appends, so
                // header and value lists describe the same columns.
                headerList.Add(val);
            }catch(Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CounterMonitor.UpdateHeader() exception");
            }
        }

        //Returns raw value of performance counter
        private CounterValue GetCounterValue()
        {
            CounterValue counterVal = new CounterValue(Profile.SortOrder, InstanceName, Profile.CategoryName, Profile.CounterName);
            try
            {
                counterVal.Value = m_Counter.NextValue();

                // Process % Processor Time is summed over all cores, so it is divided by the core
                // count: 300 on a 4-core machine becomes 75.
                if (m_Profile.CategoryName == "Process" && m_Profile.CounterName == "% Processor Time" && m_CPUCount > 0)
                {
                    counterVal.Value = counterVal.Value / m_CPUCount;
                }
            }
            catch(Exception )
            {
                // Any read failure, including a null counter, becomes NaN instead of an exception.
                counterVal.Value = double.NaN;
            }

            return counterVal;
        }
        
        //Returns average value, over the averaging time
        private double GetAverageCounterValue(CounterValue counter, CurrentTripData td, FixedTripParameters tp)
        {
            //Add value to the end of the averaging list
            td.AveragingList.Add(counter.Value);

            //If this means we have more samples than needed for the averaging period, remove the first one.
            if (td.AveragingList.Count * CheckPeriodSecs > tp.SustainedAveragingWindowSecs)
            {
                // The list keeps only as many samples as fit in the averaging window. With a 5 s
                // period and a 30 s window, the seventh sample gives 7 × 5 = 35 > 30, so the
                // oldest is dropped and six remain. At most one sample is removed per call. If the
                // window is shorter than one period, the new sample is removed at once and the
                // average is 0.
                td.AveragingList.RemoveAt(0);
            }

            //Calculate average
            int nSamples = td.AveragingList.Count;
            double averVal = 0;

            if (nSamples > 0)
            {
                for (int i = 0; i < nSamples; i++)
                {
                    averVal += td.AveragingList[i];
                }
                averVal = averVal / nSamples;
            }

            return averVal;
        }

        //Checks the value of the counter against the configured peak threshold.
        private bool CheckPeakThresholdExceeded(CounterValue counter, FixedTripParameters tp)
        {
            bool exceeded = false;

            // A peak level of -1 disables this test. The comparisons are strict, so a value equal
            // to the level does not trip.
            if (tp.PeakTripLevel != -1)
            {
                if ((Profile.TripDirection == TripDirection.Up && counter.Value > tp.PeakTripLevel)
                  || (Profile.TripDirection == TripDirection.Down && counter.Value < tp.PeakTripLevel))
                {
                    exceeded = true;
                }
            }

            return exceeded;
        }


        private bool CheckSustainedThresholdExceeded(CounterValue counter, CurrentTripData td, FixedTripParameters tp)
        {
            bool exceeded = false;

            // A sustained level of -1 disables the test, and this severity's averaging list is
            // then never updated.
            if (tp.SustainedTripLevel != -1)
            {
                double averVal = GetAverageCounterValue(counter, td, tp);

                //IMPORTANT - hysteresis is relative to the nominal sustained trip level!
                long hysteresis = (tp.SustainedHysteresisPercent * tp.SustainedTripLevel) / 100;

                // The hysteresis is integer arithmetic, and half of it is applied on each side of
                // the level. Level 80 with 10 percent gives 8, so an upward average above 84 adds
                // a period and one below 76 resets the count. Between 76 and 84 the count grows
                // only if a count is already running.
                if (Profile.TripDirection == TripDirection.Up)
                {
                    if (averVal > tp.SustainedTripLevel + (hysteresis / 2))
                    {
                        td.CurrentSustainedCount++;
                    }
                    else if (averVal < tp.SustainedTripLevel - (hysteresis / 2))
                    {
                        td.CurrentSustainedCount = 0;
                    }
                    else
                    {
                        //Ignore if currently at zero, otherwise increment count.
                        if (td.CurrentSustainedCount > 0)
                        {
                            td.CurrentSustainedCount++;
                        }
                    }
                }
                else //Trip direction down
                {
                    if (averVal < tp.SustainedTripLevel - (hysteresis / 2))
                    {
                        td.CurrentSustainedCount++;
                    }
                    else if (averVal > tp.SustainedTripLevel + (hysteresis / 2))
                    {
                        td.CurrentSustainedCount = 0;
                    }
                    else
                    {
                        //Ignore if currently at zero, otherwise increment count.
                        if (td.CurrentSustainedCount > 0)
                        {
                            td.CurrentSustainedCount++;
                        }
                    }
                }

                //If exceeded most recent check period - mark as exceeded
                if (td.CurrentSustainedCount * CheckPeriodSecs > tp.SustainedDurationSecs)
                {
                    // Exceeded once the counted periods pass the duration: with a 5 s period and a
                    // 30 s duration, the seventh consecutive period (35 > 30) is the first to
                    // report.
                    exceeded = true;
                }
            }

            return exceeded;
        }

        public TripInfo Check(List<CounterValue> valueList)
        {
            TripInfo tripInfo = null;

            CounterValue counterVal = GetCounterValue();
            // The reading is appended even when it is NaN, so the logged row keeps one column per
            // monitored counter.
            valueList.Add(counterVal);

            //If there is a problem with the source data - skip.   GetCounterValue() catches all exceptions and returns NaN.
            if (!double.IsNaN(counterVal.Value))
            {
                // Both severities are tested on every sample, so their averaging lists advance
                // together and one value can set bits for both.
                CounterTripReason currentTripReason = CounterTripReason.None;

                //Check the two peak & sustained trip level combinations for the two severities
                if (CheckSustainedThresholdExceeded(counterVal, SevereData, Profile.Severe))
                {
                    currentTripReason |= CounterTripReason.SevereSustainedThresholdExceeded;
                }

                if (CheckPeakThresholdExceeded(counterVal, Profile.Severe))
                {
                    currentTripReason |= CounterTripReason.SeverePeakThresholdExceeded;
                }

                if (CheckSustainedThresholdExceeded(counterVal, WarningData, Profile.Warning))
                {
                    currentTripReason |= CounterTripReason.WarningSustainedThresholdExceeded;
                }

                if (CheckPeakThresholdExceeded(counterVal, Profile.Warning))
                {
                    currentTripReason |= CounterTripReason.WarningPeakThresholdExceeded;
                }

                if (currentTripReason != 0)
                {
                    // added holds only the reason bits set now that were absent from the last
                    // reported trip. If any of them fall within the 0x0F mask, the hold-off is
                    // bypassed.
                    int added = ~((int)m_LastTripReason) & (int)currentTripReason;
                    bool isAChangeOfType = false;

                    if ((added & 0x0F) != 0)
                    {
                        isAChangeOfType = true;
                    }

                    //Holdoff applies, unless we change peak/sustained, so we can send a trip indication that it has progressed
                    //from peak to sustained (vice-versa)
                    if (m_CurrentTripHoldOff == 0 || isAChangeOfType == true)
                    {
                        tripInfo = new TripInfo(InstanceName, Profile, counterVal.Value, currentTripReason);
                        m_LastTripReason = currentTripReason;
                        // The hold-off is set in the reporting call, and the decrement below runs
                        // at once. With a 12-period hold-off, the next eleven calls are suppressed
                        // and the thirteenth may report again.
                        SetHoldOff();
                    }

                }
            }

            // The count-down runs on every call, including NaN readings and calls with no trip.
            if (m_CurrentTripHoldOff > 0)
            {
                m_CurrentTripHoldOff--;
            }

            return tripInfo;
        }

        public void SetHoldOff()
        {
            // Rounds up to whole check periods: a 7 s hold-off with a 5 s period gives 2.
            m_CurrentTripHoldOff = (int)Math.Ceiling((double)Profile.TripHoldOffSecs / (double)CheckPeriodSecs);
        }
    }
}
