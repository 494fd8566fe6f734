/*
 * Whether a Type IV command writes a setting to the unit (Set) or reads it back (Get).
 */
namespace TypeIVCommandSet
{
    public enum CommandOperation
    {
        Get,
        Set
    }
}
