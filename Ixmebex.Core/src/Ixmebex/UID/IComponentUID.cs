/*
 * Marks a UID that can name a software component registered with the alarm, event and logging
 * managers. Callers use it only as a type to hold or test a component's UID.
 */
namespace Ixmebex.UID
{
    public interface IComponentUID
    {
    }
}
