/*
 * Access rights for the shared data folders and files, so that every local user (and the system
 * operators group) can read and write what any one user or service created. Folder rules are
 * inheritable: one rule for the folder itself, one for child folders and one for child files.
 * Check* methods add the rules only when the Users group does not already have full control.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ixmebex.Helpers
{
    public static class SystemSecurity
    {
        private static readonly SecurityIdentifier s_UsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
        private static readonly SecurityIdentifier s_SystemOperatorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null);

        /// <summary>
        /// Adds full control for system operators and users to a folder security object, usually
        /// one about to be passed to Directory.CreateDirectory.
        /// </summary>
        public static void SetUserDirectorySecurity(DirectorySecurity ds)
        {
            AddFullControl(ds, s_SystemOperatorsSid);
            AddFullControl(ds, s_UsersSid);
        }

        public static void CreateFolderWithSecurity(string sFolder)
        {
            if (!Directory.Exists(sFolder))
            {
                DirectorySecurity ds = new DirectorySecurity();
                SetUserDirectorySecurity(ds);
                Directory.CreateDirectory(sFolder, ds);
            }
        }

        /// <summary>
        /// Gives the users full control of an existing folder and everything created in it.
        /// </summary>
        public static void CheckAndSetFolderSecurity(string sFolder)
        {
            DirectoryInfo di = new DirectoryInfo(sFolder);
            DirectorySecurity ds;
            try
            {
                ds = di.GetAccessControl();
            }
            catch (PlatformNotSupportedException)
            {
                return; // no access-control lists on this platform: nothing to set
            }
            if (!HasUsersFullControl(ds.GetAccessRules(true, true, typeof(SecurityIdentifier))))
            {
                SetUserDirectorySecurity(ds);
                di.SetAccessControl(ds);
            }
        }

        /// <summary>
        /// Gives the users full control of the file and, with bSetFolder, of its folder. Returns
        /// false when the rights could not be checked or set.
        /// </summary>
        public static bool CheckAndSetFileSecurity(string sFile, bool bSetFile, bool bSetFolder)
        {
            try
            {
                if (bSetFile)
                {
                    FileSecurity fs = File.GetAccessControl(sFile);
                    if (!HasUsersFullControl(fs.GetAccessRules(true, true, typeof(SecurityIdentifier))))
                    {
                        AddFileSecurity(sFile, s_UsersSid, FileSystemRights.FullControl, AccessControlType.Allow);
                    }
                }
                if (bSetFolder)
                {
                    CheckAndSetFolderSecurity(Path.GetDirectoryName(Path.GetFullPath(sFile)));
                }
                return true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Unable to set access rights on " + sFile);
                return false;
            }
        }

        public static void AddFileSecurity(string sFile, string sAccount, FileSystemRights rights, AccessControlType controlType)
        {
            AddFileSecurity(sFile, new NTAccount(sAccount), rights, controlType);
        }

        public static void AddFileSecurity(string sFile, IdentityReference account, FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity fs = File.GetAccessControl(sFile);
            fs.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(sFile, fs);
        }

        private static void AddFullControl(DirectorySecurity ds, IdentityReference account)
        {
            if (ds != null)
            {
                ds.AddAccessRule(new FileSystemAccessRule(account, FileSystemRights.FullControl, InheritanceFlags.None,
                    PropagationFlags.None, AccessControlType.Allow));
                ds.AddAccessRule(new FileSystemAccessRule(account, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit,
                    PropagationFlags.InheritOnly, AccessControlType.Allow));
                ds.AddAccessRule(new FileSystemAccessRule(account, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit,
                    PropagationFlags.InheritOnly, AccessControlType.Allow));
            }
        }

        private static bool HasUsersFullControl(AuthorizationRuleCollection rules)
        {
            foreach (FileSystemAccessRule rule in rules)
            {
                if (rule.AccessControlType == AccessControlType.Allow &&
                    s_UsersSid.Equals(rule.IdentityReference) &&
                    (rule.FileSystemRights & FileSystemRights.FullControl) == FileSystemRights.FullControl)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
