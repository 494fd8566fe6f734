/*
 * Adds wake-up tones to outgoing transmit pulses for beacons whose activity period has run out,
 * using state shared by all callers through static fields. SetBeaconsUsedInCycle records the
 * receive pulses scheduled in the current cycle. SetInterrogationTime records when each beacon was
 * last interrogated. ApplyWakupTonesIfNeeded reads both through WakeupToneRequired, so both must
 * be set before tones are applied. Otherwise beacons are judged against the previous cycle or
 * treated as never interrogated. WakeupToneRequiredTelemetry applies the same timeout test without
 * the cycle check.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

public class WakeupToneControl
{
    /// <summary>
    /// Receive pulses of the current cycle, replaced as a whole by SetBeaconsUsedInCycle and read
    /// by IsBeaconInCycle, both under the lock below.
    /// </summary>
    private static List<IReceivePulse> m_TrackedPulsesList = new List<IReceivePulse>();
    private static LevelledReaderWriterLockSlim m_TrackedPulsesListLock = new LevelledReaderWriterLockSlim(1.0, "m_TrackedPulsesListLock");
    /// <summary>
    /// Last interrogation time per beacon; SetInterrogationTime and GetLastInterrogateTime lock on
    /// this dictionary itself.
    /// </summary>
    private static Dictionary<DeviceUID, PCInstrumentTime> m_LastBeaconInterrogateTime = new Dictionary<DeviceUID, PCInstrumentTime>();

    /// <summary>
    /// For every transmit pulse, finds beacons interrogated on the same channel enum and signal
    /// type and adds each beacon's wake-up tone once, if it is a type 4 beacon and
    /// WakeupToneRequired says so. Any exception is logged and swallowed, so tones added before it
    /// stay in the list.
    /// </summary>
    public static void ApplyWakupTonesIfNeeded(ITimeProvider iTimeProvider, ref List<ITransmitPulse> iTXPulseList, ConcurrentDictionary<DeviceUID, IBeacon> iBeaconList)
    {
        try
        {
            // Read once, so every beacon in this call is measured against the same instant.
            PCInstrumentTime timeNow = PCInstrumentTime.Now;

            // IMPORTANT: this code only handles a single channel - it is set up
            // for mobile platform transceivers, which only have one
            if (iTXPulseList != null)
            {
                // Then look to see if we need to set the Wakeup Tone for any
                // specific beaconDevices the pulse is contained.
                // First clear any wakeup tones already in the pulse
                if (iTXPulseList.Count > 0)
                {
                    // Only the first pulse is cleared, matching the single-channel note above.
                    iTXPulseList[0].WakeupTones.Clear();
                }

                for (int nIndex = 0; nIndex < iTXPulseList.Count; nIndex++)
                {
                    ChannelEnumerate nChannelNum = iTXPulseList[nIndex].Channel.ChannelEnum;
                    SignalType nSignalType = iTXPulseList[nIndex].Channel.SignalType;

                    foreach (DeviceUID dUID in iBeaconList.Keys)
                    {
                        IBeacon iBeacon = null;
                        if (iBeaconList.TryGetValue(dUID, out iBeacon))
                        {
                            // Beacons with no instance or no interrogate channel are skipped,
                            // because their channel cannot be matched.
                            if (iBeacon == null)
                            {
                                continue;
                            }

                            if (iBeacon.InterrogateChannel == null)
                            {
                                continue;
                            }

                            ChannelEnumerate beaconInterrogateChanNum = iBeacon.InterrogateChannel.ChannelEnum;
                            SignalType beaconInterrogateSigType = iBeacon.InterrogateChannel.SignalType;

                            // Matching uses the beacon's interrogate channel, while the cycle
                            // check inside WakeupToneRequired uses its reply channel instead.
                            if (beaconInterrogateChanNum == nChannelNum && beaconInterrogateSigType == nSignalType)
                            {
                                // The Contains test keeps a tone shared by several beacons from
                                // being added twice to one pulse.
                                if (iBeacon.IsType4Beacon() && !iTXPulseList[nIndex].WakeupTones.Contains(iBeacon.GetCurrentSettings().WakeupTone) &&
                                    WakeupToneRequired(iBeacon.GetCurrentSettings().DeviceUID, timeNow, iBeacon))
                                {
                                    iTXPulseList[nIndex].WakeupTones.Add(iBeacon.GetCurrentSettings().WakeupTone);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }
    }

    /// <summary>
    /// Replaces the tracked list with the given receive pulses under the write lock, so a reader
    /// never sees a half-filled list; the pulse objects are shared, not copied.
    /// </summary>
    public static void SetBeaconsUsedInCycle(List<IReceivePulse> iReceivePulseList)
    {
        using (m_TrackedPulsesListLock.EnterWrite(33000))
        {
            m_TrackedPulsesList.Clear();
            m_TrackedPulsesList.AddRange(iReceivePulseList);
        }
    }

    /// <summary>
    /// True when any tracked receive pulse has this channel ID and signal type; the scan visits
    /// every entry, and an empty list gives false, so no tone is added before a cycle is set.
    /// </summary>
    private static bool IsBeaconInCycle(int nChannelID, SignalType signaltype)
    {
        Boolean found = false;
        using (m_TrackedPulsesListLock.EnterRead())
        {
            for (int index = m_TrackedPulsesList.Count - 1; index >= 0; index--)
            {
                if (nChannelID == m_TrackedPulsesList[index].Channel.ChannelID && signaltype == m_TrackedPulsesList[index].Channel.SignalType)
                {
                    //this is a scheduled beacon.
                    found = true;
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Returns true only for a beacon that is not IsWSM6Plus, has an activity time below
    /// CONTINUOUS, has timed out or has activity time 0, and whose reply channel appears in the
    /// current cycle. Errors during the check are logged and give false.
    /// </summary>
    public static bool WakeupToneRequired(DeviceUID dUID, PCInstrumentTime timeNow, IBeacon iBeacon)
    {
        if (iBeacon != null && iBeacon.GetCurrentSettings().IsWSM6Plus)
        {
            return false;
        }

        bool bRequired = false;

        int nATValue = iBeacon.GetCurrentSettings().ActivityTime;
        if (nATValue >= ActivityTime.CONTINUOUS)
        {
            return false;
        }

        int nChannelID  = iBeacon.ReplyChannel.ChannelID;
        SignalType signaltype = iBeacon.ReplyChannel.SignalType;

        try
        {
            // A beacon with no recorded interrogation gets PCInstrumentTime.MinValue, so its
            // elapsed time is counted from that value.
            PCInstrumentTime dtLastInterrogateTime = GetLastInterrogateTime(dUID);

            int nTimeoutSeconds = GetActivityTimeoutValue(nATValue);

            // The test is strict: with ONE_MINUTE (60 s), 75 s since the last interrogation
            // passes, but exactly 60 s does not. An activity time of 0 passes whatever the elapsed
            // time.
            if ((timeNow - dtLastInterrogateTime).TotalSeconds > nTimeoutSeconds || nATValue == 0)
            {
                // to ensure that a tone is only added to a specific channel transmitted in a cycle.
                if (IsBeaconInCycle(nChannelID, signaltype))
                {
                    bRequired = true;
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }

        return bRequired;
    }

    /// <summary>
    /// Forgets the beacon's interrogation time, so the beacon is next treated as never
    /// interrogated; removing an unknown UID does nothing.
    /// </summary>
    public static void RemoveBeacon(DeviceUID deviceUID)
    {
        lock (m_LastBeaconInterrogateTime)
        {
            m_LastBeaconInterrogateTime.Remove(deviceUID);
        }
    }

    /// <summary>
    /// Same timeout test as WakeupToneRequired, but without the cycle check, and it also returns
    /// true whenever the beacon's settings are not Enabled.
    /// </summary>
    public static bool WakeupToneRequiredTelemetry(DeviceUID dUID, PCInstrumentTime timeNow, IBeacon iBeacon)
    {
        if (iBeacon != null && iBeacon.GetCurrentSettings().IsWSM6Plus)
        {
            return false;
        }

        bool bRequired = false;

        int nATValue = iBeacon.GetCurrentSettings().ActivityTime;
        // Activity time values of 14 or more never need a tone here.
        if (nATValue >= 14)
        {
            return false;
        }

        try
        {
            PCInstrumentTime dtLastInterrogateTime = GetLastInterrogateTime(dUID);

            int nTimeoutSeconds = GetActivityTimeoutValue(nATValue);

            if ((timeNow - dtLastInterrogateTime).TotalSeconds > nTimeoutSeconds || nATValue == 0 || !iBeacon.GetCurrentSettings().Enabled)
            {
                bRequired = true;
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }

        return bRequired;
    }

    /// <summary>
    /// Inserts or overwrites the beacon's latest interrogation time; only the most recent value is
    /// kept.
    /// </summary>
    public static void SetInterrogationTime(DeviceUID deviceUID, PCInstrumentTime qpcDateTime)
    {
        try
        {
            lock (m_LastBeaconInterrogateTime)
            {
                m_LastBeaconInterrogateTime[deviceUID] = qpcDateTime;
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex.Message);
        }
    }

    /// <summary>
    /// Returns the stored time for the beacon, or PCInstrumentTime.MinValue if none was recorded or
    /// the lookup threw.
    /// </summary>
    private static PCInstrumentTime GetLastInterrogateTime(DeviceUID dUID)
    {
        PCInstrumentTime eLastTime = PCInstrumentTime.MinValue;

        try
        {
            lock (m_LastBeaconInterrogateTime)
            {
                if (m_LastBeaconInterrogateTime.ContainsKey(dUID))
                {
                    eLastTime = m_LastBeaconInterrogateTime[dUID];
                }
            }
        }
        catch (Exception ex)
        {
            WindowsEvent.Log(ex);
        }
        return eLastTime;
    }

    /// <summary>
    /// Maps an activity time code to its timeout in seconds; for example, FOUR_HOURS gives 4 * 60 *
    /// 60 = 14400 and THIRTY_TWO_DAYS gives 2764800, well inside Int32.
    /// </summary>
    private static Int32 GetActivityTimeoutValue(int nATValue)
    {
        //time in seconds
        Int32 nTimeoutSeconds;
        switch (nATValue)
        {
            case ActivityTime.WAKEUP:
                nTimeoutSeconds = 2;
                break;
            case ActivityTime.THIRTY_SECONDS:
                nTimeoutSeconds = 30;
                break;
            case ActivityTime.ONE_MINUTE:
                nTimeoutSeconds = 1 * 60;
                break;
            case ActivityTime.FOUR_MINUTES:
                nTimeoutSeconds = 4 * 60;
                break;
            case ActivityTime.EIGHT_MINUTES:
                nTimeoutSeconds = 8 * 60;
                break;
            case ActivityTime.SIXTEEN_MINUTES:
                nTimeoutSeconds = 16 * 60;
                break;
            case ActivityTime.ONE_HOUR:
                nTimeoutSeconds = 60 * 60;
                break;
            case ActivityTime.FOUR_HOURS:
                nTimeoutSeconds = 4 * 60 * 60;
                break;
            case ActivityTime.SIXTEEN_HOURS:
                nTimeoutSeconds = 16 * 60 * 60;
                break;
            case ActivityTime.TWO_DAYS:
                nTimeoutSeconds = 2 * 24 * 60 * 60;
                break;
            case ActivityTime.FOUR_DAYS:
                nTimeoutSeconds = 4 * 24 * 60 * 60;
                break;
            case ActivityTime.EIGHT_DAYS:
                nTimeoutSeconds = 8 * 24 * 60 * 60;
                break;
            case ActivityTime.SIXTEEN_DAYS:
                nTimeoutSeconds = 16 * 24 * 60 * 60;
                break;
            case ActivityTime.THIRTY_TWO_DAYS:
                nTimeoutSeconds = 32 * 24 * 60 * 60;
                break;
            // Never reached from WakeupToneRequired, which returns earlier for values at or above
            // CONTINUOUS.
            case ActivityTime.CONTINUOUS:
                nTimeoutSeconds = Int32.MaxValue;
                break;
            // Any unlisted code falls back to sixteen minutes, 960 seconds.
            default:
                nTimeoutSeconds = 16 * 60;
                break;
        }
        return nTimeoutSeconds;
    }
}
