/*
 * Builds the shared public Documents path from the system drive and the OS version. It also adds
 * allow or deny rules to a DirectorySecurity, so that new folders grant full control to two
 * built-in groups. CSVFileManager.Initialize uses both before it creates its log and archive
 * folders.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Security.Principal;
using Microsoft.Win32;
using System.Security;
using System.Security.AccessControl;

namespace Ixmebex
{
    internal class Utilities
    {
        public static string GetPublicFolderPath()
        {
            string sPublicFolderPath = "";
            OperatingSystem os = Environment.OSVersion;

            string sCommonAppDataPath = Environment.SystemDirectory;
            // Keeps the text before the first backslash of the system directory, so
            // C:\Windows\System32 yields C:, and every path below is built on that drive.
            string sTargetedParentFolder = sCommonAppDataPath.Substring(0, Math.Max(0, sCommonAppDataPath.IndexOf('\\')));

            //Windows 8 & Windows Server 2012
            if (os.Version.Major == 6 && os.Version.Minor == 2)
            {
                sPublicFolderPath = sTargetedParentFolder + "\\Users\\Public\\Documents";
            }
            //Windows 7 & Windows Server 2008 R2
            else if ((os.Version.Major == 6 && os.Version.Minor == 1))
            {
                sPublicFolderPath = sTargetedParentFolder + "\\Users\\Public\\Documents";
            }
            //Windows Vista || Windows Server 2008
            else if ((os.Version.Major == 6 && os.Version.Minor == 0))
            {
                sPublicFolderPath = sTargetedParentFolder + "\\Users\\Public\\Documents";
            }
            //Windows XP || Windows Server 2003
            else if ((os.Version.Major == 5 && os.Version.Minor >= 1))
            {
                sPublicFolderPath = sTargetedParentFolder + "\\Documents and Settings\\All Users\\Documents";
            }
            else
            {
                // Any other version, including any major version above 6, returns an empty string,
                // so callers that append subfolders get a path rooted at the current drive.
                sPublicFolderPath = "";
            }
            return sPublicFolderPath;
        }

        public static void AddFullControlToDirectorySecurity(DirectorySecurity ds, SecurityIdentifier iAccount,
                                                   FileSystemRights rights, AccessControlType controltype)
        {
            // A null security object is left unchanged. Otherwise three rules for the same account
            // and rights are added; they differ only in inheritance flags and all use InheritOnly
            // propagation.
            if (ds != null)
            {
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.None, PropagationFlags.None, controltype));
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, controltype));
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, controltype));
            }
        }


        public static void SetUserDirectorySecurity(DirectorySecurity ds)
        {
            // Both accounts are built-in group SIDs resolved with no domain, and both receive
            // FullControl with Allow.
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
        }

    }
}
