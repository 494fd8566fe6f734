/*
 * Grants licences for controls: at run time GetLicense always returns a new cLN, and at design
 * time only when a machine-wide registry value equals an expected string. With no licence it
 * throws LicenseException if the caller allows exceptions, otherwise it returns null.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Microsoft.Win32;

namespace Ixmebex.UI
{
    /// <summary>
    /// Holds no resources, so Dispose does nothing; LicenseKey returns a fixed string.
    /// </summary>
    public class cLN : License
    {
        public override void Dispose()
        {
        }

        public override string LicenseKey
        {
            get { return _key; }
        }

        private readonly string _key = "{LICENSE-KEY-PLACEHOLDER}";
    }

    public class CLP : LicenseProvider
    {
        /// <summary>
        /// This will open the key from the registry and get the policy. If the registry key is not there it returns null to say no license.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            cLN lic = null;
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                // Any registry error is swallowed, leaving lic null, so it counts as no licence.
                try
                {
                    RegistryKey key;
                    // The view matches the OS bitness, so a 32-bit designer on 64-bit Windows
                    // reads the 64-bit hive.
                    if (Environment.Is64BitOperatingSystem)
                        key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    else
                        key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    RegistryKey rkey = key.OpenSubKey("Software\\Zentario", false);
                    if (rkey != null)
                    {
                        object lkey = rkey.GetValue("{8910A865-B1DA-424D-8BDD-AFF4E300C9FC}");
                        // A value that is not a string becomes null through as and fails the
                        // match.
                        if (lkey != null && lkey as string == "{DESIGN-TIME-LICENSE-VALUE-PLACEHOLDER}")
                            lic = new cLN();
                    }
                }
                catch { }
            }
            else
            {
                lic = new cLN();
            }

            // When allowExceptions is false, the caller receives null instead.
            if (allowExceptions && lic == null) { throw new LicenseException(type); }

            return lic;
        }
    }
}
