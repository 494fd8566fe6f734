/*
 * Defines a one-method contract, Update, for objects that take part in a view's update cycle.
 */
namespace Ixmebex.UI.Helpers
{
    /// <summary>
    /// Simple interface that all objects should implement.  Important in the context of the views whereby all objects that participate in an update cycle should inherit this.
    /// </summary>
    public interface IVisual
    {
        void Update();
    }
}
