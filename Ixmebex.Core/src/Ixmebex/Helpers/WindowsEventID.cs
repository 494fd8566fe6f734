/*
 * Named debug log event IDs; the number each entry is logged with is the suffix of its name.
 */
namespace Ixmebex.Helpers
{
    public enum WindowsEventID
    {
        LogAccelerationObs_UnexpectedReadDataFailure_51434 = 51434,
        LogAccelerationObs_UnexpectedReadFailure_51435 = 51435
    }
}
