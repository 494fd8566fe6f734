/*
 * The product variants a security key can license and the application can start as. Undefined
 * and its aliases NONE, eDNPT_Unknown and eProductUnknown all mean no product, the value read
 * while no key is attached. The OEM variants from TrackerOEM to NA5020OEM are consecutive, so a
 * range test picks them out.
 */
namespace Ixmebex.Security
{
    public enum eDeNovoProductType
    {
        Undefined = 0,
        NONE = Undefined,
        eDNPT_Unknown = Undefined,
        eProductUnknown = Undefined,
        Evaluation,
        Drone,
        StdTracker,
        RangerMicroCat,
        RangerPinpoint,
        RangerOEM,
        TrackerOEM,
        NA5020OEM,
        PT_RANGERII_LITE,
        PT_RANGERII_OBC_HF,
        PT_RANGERII_OBC_MF,
        Ranger2USBL,
        Ranger2ProUSBL,
        Ranger2ProFleetDR,
        Ranger2DP,
        Ranger2MiniDR,
        Ranger2MiniEnvironmentalRecorder,
        Ranger2MiniHF,
        Ranger2MiniRobotics,
        Ranger2MiniRoboticsER,
        Marksman_LUSBL,
        Marksman_MRAMS,
        Marksman_DisruptorRemote,
        TRITECH_RANGER2_SURVEY_L,
        IXMEBEX_RANGER2_MICRO,
        IXMEBEX_RANGER2_MICRO_ROBOTICS
    }
}
