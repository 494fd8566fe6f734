/*
 * Keeps one phase-calibration record per distinct frequency a transceiver can operate on, and
 * decides which record to calibrate next. The constructor asks the system interface for the
 * transceiver's frequency range and builds the records from every channel inside it. In-use flags
 * are set by UpdateFrequenciesInUse and reset only by ClearFrequenciesInUse, and they decide which
 * of the four CAL methods can pick a record. Each CAL method starts at most one calibration per
 * call and reports whether it did. A transceiver reset is passed on only to records that are in
 * use and already started.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UID;
using System.Collections.Generic;

namespace Ixmebex.Scheduler
{
    public class TransceiverPhaseCalibration
    {
        #region Constructors
        /// <summary>
        /// Holds exactly one entry per frequency in Hz; entries are added only in the constructor,
        /// so the set of frequencies is fixed for the object's lifetime.
        /// </summary>
        private List<PhaseCalData> _PhaseCalData_List = new List<PhaseCalData>();

        private DeviceUID _TransceiverUID;
        private ISystemInterface _ISystem;
        private AcousticTimeline _iTimeLine = null;
        int _nMinFreqHz = 0;
        int _nMaxFreqHz = 0;

        public TransceiverPhaseCalibration(ISystemInterface pISystem, DeviceUID pUID, AcousticTimeline pAcousticTimeline)
        {
            _TransceiverUID = pUID;
            _ISystem = pISystem;
            _iTimeLine = pAcousticTimeline;
            // The range is read once here, so a later change to the transceiver's range is not
            // reflected in the list.
            _nMinFreqHz = _ISystem.GetOperatingFrequencyMin_Hz(_TransceiverUID);
            _nMaxFreqHz = _ISystem.GetOperatingFrequencyMax_Hz( _TransceiverUID);

            // Create phase cals for every channel supported by the Transceiver
            List<IChannel> iChannelList = FrequencyChart.GetChannelsBetweenFrequency(_nMinFreqHz, _nMaxFreqHz);
            for (int chanNindex = 0; chanNindex < iChannelList.Count; chanNindex++)
            {
                for (int freqNIndex = 0; freqNIndex < iChannelList[chanNindex].FrequencyHz.Count; freqNIndex++)
                {
                    // Channels can share frequencies, so each frequency is searched for in the
                    // list first; for example two channels that both list 25000 Hz yield a single
                    // 25000 Hz entry, created while handling whichever channel comes first.
                    bool bFound = false;
                    for (int calNIndex = 0; calNIndex < _PhaseCalData_List.Count; calNIndex++)
                    {
                        if (_PhaseCalData_List[calNIndex].Frequency_Hz == iChannelList[chanNindex].FrequencyHz[freqNIndex])
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                        _PhaseCalData_List.Add(new PhaseCalData(pISystem, iChannelList[chanNindex].FrequencyHz[freqNIndex], _TransceiverUID, pAcousticTimeline));
                }
            }
        }

        // DeviceUID UID for the transceiver that owns the phase cals
        public DeviceUID UID { get { return _TransceiverUID; } }

        #endregion Constructors
                
        // Check if any phase cals are required
        public bool CALFreqInUseNotStarted()
        {
            // Scans in list order and calibrates only the first in-use record that has never
            // started, then stops, so true means exactly one calibration was started by this call.
            bool bKickOffCALCircle = false;
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (iPhaseCalData != null)
                {
                    if (iPhaseCalData.BeingUsedInNavigation == true)
                    {
                        if (iPhaseCalData.Started == false)
                        {
                            iPhaseCalData.Calibrate();
                            bKickOffCALCircle = true;
                            break;
                        }
                    }
                }
            }
            return bKickOffCALCircle;
        }

        /// <summary>
        /// Like CALFreqInUseNotStarted, but an in-use record also qualifies when its calibration
        /// has expired; the first match in list order is calibrated and the scan ends.
        /// </summary>
        public bool CALFreqInUseOverAge()
        {
            bool bKickOffCALCircle = false;
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (iPhaseCalData != null)
                {
                    if (iPhaseCalData.BeingUsedInNavigation == true)
                    {
                        if (iPhaseCalData.Expired || iPhaseCalData.Started == false)
                        {
                            iPhaseCalData.Calibrate();
                            bKickOffCALCircle = true;
                            break;
                        }
                    }
                }
            }
            return bKickOffCALCircle;
        }

        /// <summary>
        /// Picks the first record not used in navigation that has never been calibrated, starts it
        /// and returns true, or returns false when every unused record has started.
        /// </summary>
        public bool CALNotUsedNotStarted()
        {
            bool bKickOffCALCircle = false;
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (iPhaseCalData != null)
                {
                    if (iPhaseCalData.BeingUsedInNavigation == false)
                    {
                        if (iPhaseCalData.Started == false)
                        {
                            iPhaseCalData.Calibrate();
                            bKickOffCALCircle = true;
                            break;
                        }
                    }
                }
            }
            return bKickOffCALCircle;
        }

        /// <summary>
        /// Only expired unused records qualify here; an unused record that has never started is
        /// left to CALNotUsedNotStarted.
        /// </summary>
        public bool CALNotUsedOverAge()
        {
            bool bKickOffCALCircle = false;
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (iPhaseCalData != null)
                {
                    if (iPhaseCalData.BeingUsedInNavigation == false)
                    {
                        if (iPhaseCalData.Expired)
                        {
                            iPhaseCalData.Calibrate();
                            bKickOffCALCircle = true;
                            break;
                        }
                    }
                }
            }
            return bKickOffCALCircle;
        }

        /// <summary>
        /// Records that are unused or have never started are left untouched by the reset.
        /// </summary>
        public void NotifyTransceiverReset()
        {
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (null != iPhaseCalData)
                {
                    if (iPhaseCalData.BeingUsedInNavigation == true)
                    {
                        if (iPhaseCalData.Started == true)
                        {
                            iPhaseCalData.NotifyTransceiverReset();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the in-use flag on every record whose frequency appears in the channel. A null
        /// channel, or a frequency with no record, changes nothing. Flags already set stay set, so
        /// calls for several channels add up.
        /// </summary>
        public void UpdateFrequenciesInUse(IChannel pChannel)
        {
            if (pChannel != null)
            {
                foreach (int iFreq in pChannel.FrequencyHz)
                {
                    for (int freqNIndex = 0; freqNIndex < _PhaseCalData_List.Count; freqNIndex++)
                    {
                        if (_PhaseCalData_List[freqNIndex] != null)
                        {
                            if (_PhaseCalData_List[freqNIndex].Frequency_Hz == iFreq)
                                _PhaseCalData_List[freqNIndex].BeingUsedInNavigation = true;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Every record becomes unused here until UpdateFrequenciesInUse marks it again.
        /// </summary>
        public void ClearFrequenciesInUse()
        {
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (iPhaseCalData != null)
                    iPhaseCalData.BeingUsedInNavigation = false;
            }
        }
        public void PrintDebug()
        {
            foreach (PhaseCalData iPhaseCalData in _PhaseCalData_List)
            {
                if (iPhaseCalData != null)
                {
                    iPhaseCalData.PrintDebug();
                }
            }
        }
    }
}
