/*
 * Stand-in helper: the current user's classes-root keys the association stand-ins read and delete.
 */
using Microsoft.Win32;

namespace Helpers
{
    internal static class AssociationKeys
    {
        private const string ClassesRoot = @"Software\Classes\";

        public static bool Exists(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ClassesRoot + name))
            {
                return key != null;
            }
        }

        public static string DefaultValue(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ClassesRoot + name))
            {
                return key == null ? null : key.GetValue(string.Empty) as string;
            }
        }

        public static void Delete(string name)
        {
            Registry.CurrentUser.DeleteSubKeyTree(ClassesRoot + name, false);
        }
    }
}
