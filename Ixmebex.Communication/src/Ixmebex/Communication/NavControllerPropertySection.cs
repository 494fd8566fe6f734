/*
 * Groups the properties of a navigation controller into sections, each the mask of its
 * NavControllerPropertyField bits: the general section (identity, firmware and the supply and
 * temperature readings the hub reports) and the IP section (its address and management port).
 * The sync offset belongs to neither, so a change to it alone falls outside both masks.
 */
namespace Ixmebex.Communication
{
    using System;

    [Flags]
    public enum NavControllerPropertySection : uint
    {
        GeneralSection = (uint)(NavControllerPropertyField.Id | NavControllerPropertyField.SolutionMode | NavControllerPropertyField.OsdUid
                         | NavControllerPropertyField.Firmware | NavControllerPropertyField.Temp48VPSUStatus
                         | NavControllerPropertyField.Temp24V5PSUStatus | NavControllerPropertyField.Temp5VPSUStatus
                         | NavControllerPropertyField.Temp3V36PSUStatus | NavControllerPropertyField.Temp
                         | NavControllerPropertyField.Tcvr3SupplyInfo | NavControllerPropertyField.Tcvr4SupplyInfo
                         | NavControllerPropertyField.Tcvr5SupplyInfo),
        IPSection = (uint)(NavControllerPropertyField.IPAddress | NavControllerPropertyField.MgmtPort)
    }
}
