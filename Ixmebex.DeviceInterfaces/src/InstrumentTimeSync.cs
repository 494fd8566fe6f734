/*
 * Synchronises clocks for each entry in a dictionary that maps a device to its Doppler-correction
 * flag. Only entries that are beacons with a telemetry transceiver are processed, and the
 * transceiver's clock is always set first. Each step returns a boolean, and a false result from
 * one step stops the later steps for that beacon. The loop then moves on to the next entry, with
 * no error raised. The full sync applies the acoustic offset and then reads it back, while
 * GetTimeOffsets skips applying and only reads.
 */
using System.Collections.Generic;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;

/**
 * @file InstrumentTimeSync.cs
 *
 * @brief Contains the CS class that can perform an instrument
 * time synchronisation
 */
public class InstrumentTimeSync
{
    /**
     * @fn SynchroniseInstruments(Dictionary<IType4Device, bool> beaconsToSync)
     * @brief Performs a full instrument time sync by 'method 1'
     */
    public void SynchroniseInstruments(Dictionary<IType4Device, bool> beaconsToSync)
    {
        IBeacon objBeacon;
        IType4Device objTelemetryDevice;

        /* Step through each device that we want to sync */
        foreach (KeyValuePair<IType4Device, bool> keys in beaconsToSync)
        {
            /* set the objects that we might need to 
             * interact with */
            objBeacon = keys.Key as IBeacon;

            /* now we have the transceiver, so get the raw telemetry device */
            if ((objBeacon != null) && (objBeacon.TelemetryTransceiver != null))
            {
                // A null device from the transceiver means this beacon is skipped entirely.
                objTelemetryDevice = objBeacon.TelemetryTransceiver.GetType4DeviceInterface();

                /* set the transceivers current time */
                if ((objTelemetryDevice != null) && SetTransceiverTime(objTelemetryDevice))
                {
                    /* now set the Instruments time offset from acoustic rangefinding */
                    if (SetInstrumentTimeOffset(keys.Key, keys.Value))
                    {
                        /* Verify (read-back) that the time offset has been 
                         * applied */
                        GetInstrumentTimeOffset(keys.Key, keys.Value);
                    }
                }
            }

        }/* foreach */
    }

    /**
     * @fn GetTimeOffsets(Dictionary<IType4Device, bool> beaconsToGetOffset)
     * @brief Allows the user to get an acoustic rangefinding time offset from
     * the connected beacons
     * @param beaconsToGetOffset A dictionary object containing the device and whether
     * to doppler correct or not
     */
    public void GetTimeOffsets(Dictionary<IType4Device, bool> beaconsToGetOffset)
    {
        IBeacon objBeacon;
        IType4Device objTelemetryDevice;

        /* Step through each device that we want to sync */
        foreach (KeyValuePair<IType4Device, bool> keys in beaconsToGetOffset)
        {
            // Keys that are not beacons give null here and are skipped by the check below.
            objBeacon = keys.Key as IBeacon;

            /* now we have the transceiver, so get the raw telemetry device */
            if ((objBeacon != null) && (objBeacon.TelemetryTransceiver != null))
            {
                // The transceiver clock is still set even though the offset is only read, and the
                // read happens only if setting the time succeeds.
                objTelemetryDevice = objBeacon.TelemetryTransceiver.GetType4DeviceInterface();

                /* set the transceivers current time */
                if ((objTelemetryDevice != null) && SetTransceiverTime(objTelemetryDevice))
                {
                    /* now get the Instruments time offset from acoustic rangefinding */
                    GetInstrumentTimeOffset(keys.Key, keys.Value);
                }
            }
        }/* foreach */
    }

    /**
     * @fn SetTransceiverTime()
     * @brief Sets the connected devices internal time
     */
    private bool SetTransceiverTime(IType4Device aTransceiver)
    {
        bool AbSwSetTransceiverTime = false;

        // Only ITransceiver devices get their time set; anything else returns false, so callers
        // skip that beacon's offset steps.
        if (aTransceiver is ITransceiver)
        {
            // The device's own success result is passed straight back to gate the offset steps.
            AbSwSetTransceiverTime = aTransceiver.SetTime();
        }

        return (AbSwSetTransceiverTime);

    }

    /**
     * @fn GetInstrumentTimeOffset()
     * @brief Requests the Instruments time offset from two way acoustic time of flight
     */
    private void GetInstrumentTimeOffset(IType4Device aBeacon, bool bIsDopplerCompensated)
    {
        // Non-beacon devices are ignored, and nothing is returned, so the outcome of the read-back
        // never reaches callers.
        if (aBeacon is IBeacon)
        {
            // The Doppler flag is the dictionary value, passed through unchanged.
            aBeacon.GetTimeOffset(bIsDopplerCompensated);
        }
    }

    /**
     * @fn SetInstrumentTimeOffset()
     * @brief Uses two way acoustic time of flight to compensate the temperature
     * difference between the Instrument and Transceiver and apply the offset accordingly
     */
    private bool SetInstrumentTimeOffset(IType4Device aBeacon, bool bIsDopplerCompensated)
    {
        bool AbSwSetInstrumentTimeOffset = false;

        // Returns false for non-beacons, which makes SynchroniseInstruments skip the read-back.
        if (aBeacon is IBeacon)
        {
           AbSwSetInstrumentTimeOffset = aBeacon.SetTimeOffset(bIsDopplerCompensated);
        }

        return (AbSwSetInstrumentTimeOffset);

    }

}
