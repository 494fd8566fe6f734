/*
 * Folder access rights used when a tool creates a shared folder: the same rules as
 * SystemSecurity, full control for system operators and users.
 */
using System.Security.AccessControl;

namespace Ixmebex.Helpers
{
    public static class FileSecurityHelpers
    {
        public static void SetUserDirectorySecurity(DirectorySecurity ds)
        {
            SystemSecurity.SetUserDirectorySecurity(ds);
        }
    }
}
