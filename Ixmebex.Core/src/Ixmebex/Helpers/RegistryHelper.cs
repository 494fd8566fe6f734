/*
 * Reads registry value names from both the 64-bit and the 32-bit registry views, so a 32-bit
 * process also finds entries written by 64-bit software.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Ixmebex.Helpers
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Appends the value names under the key, first from the 64-bit view, then from the 32-bit
        /// view, with 64 or 32 appended to locations for each name. Returns how many were added.
        /// </summary>
        public static int GetValueNamesFrom32n64BitReg(RegistryHive hive, string sKey, List<string> names, List<int> locations)
        {
            int nAdded = 0;
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (RegistryKey key = baseKey.OpenSubKey(sKey))
                {
                    if (key != null)
                    {
                        foreach (string name in key.GetValueNames())
                        {
                            names.Add(name);
                            locations.Add(view == RegistryView.Registry64 ? 64 : 32);
                            nAdded++;
                        }
                    }
                }
            }
            return nAdded;
        }
    }
}
