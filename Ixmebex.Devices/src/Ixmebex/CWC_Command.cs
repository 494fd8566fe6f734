/*
 * Sends "CWC1," followed by the beacon address, and treats a reply as success only when its Part B
 * error code is zero. CreateCommand returns an empty string when the beacon or its address is
 * missing. DecodeReply requires a non-empty reply that matches CPCReply and lacks "NO REPLY". The
 * timing and receiver-state fields are captured by the regex but not used.
 * PublishCommandInformation reports the desired blocking period as the status event text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Observations;

namespace Ixmebex
{

    /// <summary>
    /// CWC: Command to program the Transponder "Information Time" parameter which is a blocking period that the transponder will use before replying to 
    /// interrogates using the CIF and HPR interrogate protocols.  
    /// Use this command with a command address of 100, as follows:
    /// CWC1,100
    /// </summary>
    /// Note:
    ///     This command is not available in Legacy mode or for normal Compatts.  This command is specifically for a PGT.  However, legacy support is
    /// added so that the command can be tested on a legacy system such as the Information.  The expected reply is:
    /// 
    ///    C:1 CWC1 T0.0/0.0/20.4 EEW
    /// 
    /// where C:1 replaces the command code with the transponder's command channel address.  In the initial phase the command address is 
    /// always 1.
    /// 
    ///   C:    [AckAddressB]   CWC1    T[Wait Before Transmission]/[Wait During Receive]/[Wait Cycles]   
    ///   
    ///   [CIF Receiver State][IIF Receiver State][HPR Receiver State]    [HPR Cycle Time]     E: [Part B Error]     E: [Combined Error]
    /// 
    ///     E:[Part B Error]     E: [Combined Error]
    /// 
    ///    C:1  -  Acknowledge that the acoustic channel is open to address 1.
    ///    CWC1 - Reply to our CWC1 command.
    ///    TXX - "Information Time", where XX is the current time it takes before the PGT will reply to any interrogates.  Note: If ListenExtend is off, this will 
    ///    always be zero.
    ///    HNS - Error code replaced this
    ///   E:    - Error marker
    /// 
    /// Note:
    ///     That any additional params after the E: definition are ignored.  
    /// 
    class CWC_Command : Compatt_Command
    {
        /// <summary>
        /// Matches "C:" with an ack address, then the "CWC1" reply token or a reply mode (CRF, FSI,
        /// RLY, or F plus a channel number), then "T" with three slash-separated times, up to three
        /// W/E/D state letters, and "E:" with the error code; ".*" absorbs the rest. For example, "C:1 CWC1 T0.0/0.0/20.4 EEW
        /// E: 0" gives AckAddressB 1, times 0.0/0.0/20.4, states E, E, W, and PartB_Error " 0". The
        /// pattern is unanchored, so it can match anywhere in the reply.
        /// </summary>
        public static Regex CPCReply = new Regex(
            @"\s*C:\s*(?<AckAddressB>\d*)" +
            @"\s*(?<ReplyMode>CWC1|CRF|FSI|RLY|(F(?<IIFReplyChannel>\d*)))" +
            @"\s*T(?<WaitBeforeTransmission>[0-9]*.?[0-9]+)/(?<WaitDuringReceive>[0-9]*.?[0-9]+)/(?<WaitCycles>[0-9]*.?[0-9]+)" +
            @"\s*(?<CIFReceiverState>[W|E|D]?)(?<IIFReceiverState>[W|E|D]?)(?<HPRReceiverState>[W|E|D]?)" +
            @"\s*E:(?<PartB_Error>\s*\d*)" +
            @".*", RegexOptions.CultureInvariant | RegexOptions.Compiled);



        /// <summary>
        /// New command contructor
        /// </summary>
        public CWC_Command(Beacon_Base compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public CWC_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
            : base(iTelemetryDevice, iBeacon)
        {
        }

     
        #region Default Device Command Functions

        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();

            if (beacon != null)
            {
                var desiredSettings = beacon.GetDesiredSettings();
                if (desiredSettings != null)
                {
                    // The desired BlockingPeriod, converted with ToString, becomes the event text.
                    this.PublishCommandEvent(DeviceEvents.eInformationTime, desiredSettings.BlockingPeriod.ToString());
                }
            }
        }
      
        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            String command = String.Empty;

            IBeacon beacon = this.GetBeacon();
            // Both the beacon and its address are required; otherwise the empty command string is
            // returned.
            if ((beacon != null) && (beacon.Address != null))
            {
                // Address 100 gives "CWC1,100".
                command = string.Format("CWC1,{0}", beacon.Address.Value);
            }
            return command;
        }


        /// <summary>
        /// Decode commands response and act-upon it
        /// </summary>
        /// <param name="sReply">
        ///     command response message just received
        /// </param>
        internal override bool DecodeReply(string sReply)
        {
            bool bRet = false;

            if (!string.IsNullOrEmpty(sReply) && CPCReply.IsMatch(sReply) && !sReply.Contains("NO REPLY"))
            {
                var matchResults = CPCReply.Match(sReply);

                int partBError = 0;
                // The group keeps its leading whitespace, which int.TryParse accepts, so " 0"
                // parses to 0 and passes. An empty group fails to parse and any non-zero code
                // fails the test; both leave the result false.
                if (int.TryParse(matchResults.Groups["PartB_Error"].Value, out partBError) && partBError == 0)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        public override string ToString()
        {
            return string.Format("settings blocking period");
        }

        #endregion
    }
}
