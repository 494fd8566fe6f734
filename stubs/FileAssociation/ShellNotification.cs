/*
 * Stand-in for the outside file-association helper library's shell refresh: there is no desktop
 * shell here to tell that associations changed, so it does nothing.
 */
namespace Helpers
{
    public static class ShellNotification
    {
        public static void NotifyOfChange()
        {
        }
    }
}
