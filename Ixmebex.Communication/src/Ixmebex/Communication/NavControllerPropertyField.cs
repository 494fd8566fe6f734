/*
 * Marks which properties of a navigation controller an update carries; one update may mark
 * several.
 */
namespace Ixmebex.Communication
{
    using System;

    [Flags]
    public enum NavControllerPropertyField
    {
        None = 0,
        Id = 1 << 0,
        SolutionMode = 1 << 1,
        OsdUid = 1 << 2,
        SyncOffset = 1 << 3,
        Firmware = 1 << 4,
        IPAddress = 1 << 5,
        MgmtPort = 1 << 6,
        Temp48VPSUStatus = 1 << 7,
        Temp24V5PSUStatus = 1 << 8,
        Temp5VPSUStatus = 1 << 9,
        Temp3V36PSUStatus = 1 << 10,
        Temp = 1 << 11,
        Tcvr3SupplyInfo = 1 << 12,
        Tcvr4SupplyInfo = 1 << 13,
        Tcvr5SupplyInfo = 1 << 14
    }
}
