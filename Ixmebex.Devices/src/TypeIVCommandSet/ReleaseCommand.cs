/*
 * The two steps of a Type IV release: arm the release module, then release (open) it.
 */
namespace TypeIVCommandSet
{
    public enum ReleaseCommand
    {
        Arm,
        Release
    }
}
