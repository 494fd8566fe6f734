/*
 * Stand-in for the outside magnetic-field-mapper library's result codes of a finished mapping run,
 * with only the two codes the calibration tool tests for (both mean a usable result).
 */
namespace MagFieldMapper
{
    public enum XsMfmResultValue
    {
        XMRV_Success,
        XMRV_AbsoluteRefApproved
    }
}
