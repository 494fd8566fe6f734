/*
 * The numbered G telemetry commands a beacon is sent through G_Command when its transceiver
 * cannot send the pulse-position commands: G1 does what EN does, G2 what DS does and G3 what TC
 * does (turning on the summary telemetry that carries the data-request response). G4 and G5 are
 * the normal and emergency release of a PGT whose transceiver cannot send PRL or BX.
 */
namespace Ixmebex.DeviceManager.Commands.xCompatt
{
    public enum Beacon_G_Command
    {
        eCOMPATT_Reply = 1,
        eCOMPATT_Enable = 2,
        eCOMPATT_DataRequestResponse = 3,
        eCOMPATT_Release = 4,
        eCOMPATT_EmergencyRelease = 5
    }
}
