/*
 * The faults an INS reports in its status message, one per status bit: the AINS unit, processing,
 * voltage and USB card faults, the primary calibration request, the inertial measurement unit
 * status, and the CCA memory, sensor and purge faults. They are published as alarm model alarms
 * whose type ID is this value; the numbers start at 3000 so they stay clear of the device alarm
 * numbers.
 */
namespace Ixmebex.INS.LodestarStatus
{
    public enum INSDeviceAlarms
    {
        AINSUnitFault1 = 3000,
        AINSUnitFault2,
        AINSProcessingFault,
        AINSVoltageFault,
        AINSUSBCardFault,
        PrimaryCalibrationRequest,
        IMUStatus,
        CCAMemoryFault,
        CCASensor1Fault,
        CCASensor2Fault,
        CCAStarboardPurgeFault
    }
}
