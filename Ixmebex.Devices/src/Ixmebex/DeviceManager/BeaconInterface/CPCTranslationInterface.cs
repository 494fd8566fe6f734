/*
 * Static wrappers that convert Compatt strings to and from CPC strings through CPCWrapper.dll.
 * Each gives the native call a StringBuilder with 1024 characters of capacity for its output and
 * returns the native result code. Any exception, such as a missing DLL, is swallowed, which leaves
 * the output string untouched and returns 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ixmebex.DeviceManager.BeaconInterface
{
    public partial class CPCTranslationInterface
    {
        [DllImport("CPCWrapper.dll", EntryPoint = "CpcCodec_CompattCmdStrToCpcCmdStr", CharSet = CharSet.Ansi)]
        private static extern int CpcCodec_CompattCmdStrToCpcCmdStr(string pc_CompattCmd, ref StringBuilder ppc_CpcCmd, ushort nWakeup);

        [DllImport("CPCWrapper.dll", EntryPoint = "CpcCodec_CpcReplyStrToCompattReplyStr", CharSet = CharSet.Ansi)]
        private static extern int CpcCodec_CpcReplyStrToCompattReplyStr(ref StringBuilder sComopattBuilder, string pc_CpcReply);

        public static int CompattCommandToCPCCommand(string sCompattCommand, ref string sCPCTranslation)
        {
            int result = 0;
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.Capacity = 1024;
                // The wakeup argument is always 5 here.
                result = CpcCodec_CompattCmdStrToCpcCmdStr(sCompattCommand, ref builder, 5);
                sCPCTranslation = builder.ToString();
            }
            catch(Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Converts a CPC reply string into a Compatt reply string.
        /// </summary>
        public static int CPCCommandToCompattCommand(string sCPCReply, ref string sCompattTranslation)
        {
            int result = 0;
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.Capacity = 1024;
                result = CpcCodec_CpcReplyStrToCompattReplyStr(ref builder, sCPCReply);
                sCompattTranslation = builder.ToString();
            }
            catch(Exception)
            {
            }
            return result;
        }  
    }
}
