/*
 * Sends the fixed LUD control telegram to the transceiver's current address and judges the reply
 * by its text alone. Sending publishes a LUD_PRESSED event with empty detail. The reply counts as
 * decoded unless it contains FAIL or a question mark.
 */
using System;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;
namespace Ixmebex.DeviceManager.GDT.SOC
{
    ///\verbinclude GDT_Commands.dox
    /// <summary>
    /// An immediate command. Ensure another command has not been previously queued
    /// as this will execute first! Issues a turn around LBL interrogation acoustic
    /// transmission (if not too late).
    /// <list type="bullet">
    /// <item>Does not take channel, level, range as arguments.</item>
    /// <item>Ignores the 'PA' and 'PO' commands! Always uses Coherent mode.</item>
    /// <item>To send a different channel use the 'Channel Select', 'CS' command first.</item>
    /// <item>To send a different level use the 'Power Level', 'PL' command first.</item>
    /// <item>To send with a different response range use the 'Interrogation Response', 'IR' command first.</item>
    /// </list>
    /// </summary>
    [Serializable()]
    public class LUD_Command : GDT_Command
    {
        public LUD_Command(Transceiver_GDT GDTTransceiver)
          : base(GDTTransceiver)
        {
            // Cleared here as in the LW, PG, PL and PP commands. The IT, NAVD, NoiseMeasurement
            // and PV commands keep the base value.
            m_bCheckAddress = false;
        }

        #region Overrides

        protected override void PublishCommandInformation()
        {
            PublishCommandEvent(DeviceEvents.LUD_PRESSED, "");
        }

        protected override string CreateCommand()
        {
            string sCommand = string.Empty;
            Transceiver_GDT gdtTransceiver = GetTransceiver();
            if (gdtTransceiver != null)
            {
                // The telegram takes no arguments: address 3 gives '<CC;A3LUD>' before byte
                // stuffing.
                sCommand = string.Format("<CC;A{0}LUD>", gdtTransceiver.GetCurrentSettings().Address);
                sCommand = string.Format(m_DataFormatter.ByteStuff(sCommand, true));
            }

            return sCommand;
        }

        protected override bool DecodeReply(string sReply)
        {
            // Starts as true, so an empty reply, or any text without FAIL or '?', counts as
            // decoded. For example, '{CC;A3LUD}' passes and '{CC;A3LUD?}' fails.
            bool bReplyDecodedCorrectly = true;
            if (sReply.Contains("FAIL"))
            {
                bReplyDecodedCorrectly = false;
            }
            //If the address decoding area fails it simply replies "?"
            else if (sReply.Contains("?"))
            {
                bReplyDecodedCorrectly = false;
            }

            return bReplyDecodedCorrectly;
        }

        #endregion
    }
}
