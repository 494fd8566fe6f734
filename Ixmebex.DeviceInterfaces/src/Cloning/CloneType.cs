/*
 * Selects shallow or deep cloning. None has the value 0, so it is the default of an unset field.
 */
namespace Cloning
{
    /// <summary>
    /// Defines whether the object should be shallow(flat) cloned or if all underlying data objects should be cloned
    /// (deep cloned).
    /// </summary>
    public enum CloneType
    {
        None,
        ShallowCloning,
        DeepCloning
    }
}
