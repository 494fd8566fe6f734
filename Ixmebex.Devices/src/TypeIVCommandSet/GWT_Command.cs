/*
 * Reads the time kept by the handheld wand and also supplies the time parser that GWD_Command
 * applies to stored beacon data. The shared pattern expects TD followed by hour, minute and
 * second, then a semicolon and a day, month and two-digit year.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

namespace TypeIVCommandSet {
    public class GWT_Command : _TypeIV_Command {
        /// <summary>
        /// The separators between hour, minute and second are unescaped dots, which match any
        /// character, so a colon is accepted as readily as a dot.
        /// </summary>
        public static Regex s__GWTRegex = new Regex(@"GWT:TD(?<Hour>\d{2}).(?<Minute>\d{2}).(?<Second>\d{2});(?<Day>\d{2})/(?<Month>\d{2})/(?<Year>\d{2})", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);

        public GWT_Command(ITransceiver iTransceiver, string sUID)
            : base(iTransceiver, null, true, CommandMode.Direct, 0) {
        }

        public GWT_Command(ITransceiver iTransceiver)
            : base(iTransceiver, null, true, CommandMode.Direct, 0) {
        }

        protected override string GetCommandMnemonic() {
            return "<GWT:";
        }

        public override string CreateCommand() {
            string command = GetCommandMnemonic();

            return command;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp) {
            // Success requires only that the time pattern appear somewhere in the reply; nothing
            // is stored.
            return s__GWTRegex.IsMatch(sReply);
        }

        /// <summary>
        /// Sets LastUpdateFromIWand only when the reply is non-empty, properties is non-null and
        /// the pattern matches; otherwise the properties are left unchanged.
        /// </summary>
        public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties) {
            if (!string.IsNullOrEmpty(sReply) && properties != null && s__GWTRegex.IsMatch(sReply)) {
                Match match = s__GWTRegex.Match(sReply);

                try {
                    int nHour = int.Parse(match.Groups["Hour"].Value);
                    int nMinute = int.Parse(match.Groups["Minute"].Value);
                    int nSecond = int.Parse(match.Groups["Second"].Value);

                    int nDay = int.Parse(match.Groups["Day"].Value);
                    int nMonth = int.Parse(match.Groups["Month"].Value);
                    int nYear = int.Parse(match.Groups["Year"].Value);

                    // The two-digit year is added to 2000, so the result always falls between 2000
                    // and 2099. If building the time throws, the exception is logged and the
                    // earlier value stays.
                    properties.LastUpdateFromIWand = new CommonTime(2000 + nYear, nMonth, nDay, nHour, nMinute, nSecond);
                }
                catch (Exception exception) {
                    WindowsEvent.Log(exception);
                }
            }
        }

        public override string ToString() {
            return string.Format("{0}", "GWT");
        }
    }
}
