/*
 * Sends the addressed temperature query, optionally preceded by a CPW wakeup, and turns a matching
 * reply into a temperature observation. Execute runs CPW_Command first when the wakeup method is
 * CPW, and sends the query only if that wakeup succeeded. The send uses the stored retry count and
 * a 6000 ms timeout. DecodeReply, which Parse also uses, parses the TEMP value, checks that the
 * reply belongs to this beacon, and broadcasts one observation.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex
{
    /// <summary>
    /// COMMAND TO GET TEMPERATURE
    /// Use:
    /// CT1000 (addressed to 1000)
    /// Response:
    /// TEMP=28.8962
    /// </summary>
    internal class CT_Command : Compatt_Command
    {
        /// <summary>
        /// Regex for decode CT command.
        /// </summary>
        public static Regex m_TemperatureDecoder = new Regex(
            @"TEMP=(?<Temperature>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*)", RegexOptions.CultureInvariant | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// New command contructor
        /// </summary>
        public CT_Command(DPT compatt)
            : base(compatt)
        {
        }

        /// <summary>
        /// New command constructor for send retry capablilty
        /// </summary>
        public CT_Command(ITransceiver iTelemetryDevice, DPT iBeacon, int nRetries)
            : base(iTelemetryDevice, iBeacon)
        {
            // The retry count set here is the one Execute passes to the base send.
            m_nRetries = nRetries;
        }

        /// <summary>
        /// Additional status event infomation
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = this.GetBeacon();

            if (beacon != null)
            {
                // The status event is raised only when desired settings exist.
                var desiredSettings = beacon.GetDesiredSettings();
                if (desiredSettings != null)
                {
                    this.PublishCommandEvent(DeviceEvents.eCT, "");
                }
            }
        }

        /// <summary>
        /// Creates the string that represents the byte sequence for the device command
        /// </summary>
        internal override string CreateCommand()
        {
            string strCmd = String.Empty;
            string fmtCommand = "CT{0}";
            // Address 1000 gives "CT1000".
            strCmd = string.Format(fmtCommand, GetBeacon().Address.Value);

            return strCmd;		// Note; string returned without <CR> part of the Command Character string
        }


        /// <summary>
        /// This function attempts to execute the command(s) in its strategy
        /// </summary>
        /// <returns>
        /// true: did send the command
        /// false: did not 
        /// </returns>
        public override bool Execute()
        {
            bool bRet = false;
            bool bWakeupSuccess = false;

            // Decide whether to issue a CPW command
            if (m_eWakeupMethod == CompattWakeupMethod.CPW)
            {
                // The "as" cast gives null when the beacon is not a DPT, and that null is passed
                // on to CPW_Command unchanged.
                DPT beacon = GetBeacon() as DPT;
                var command = new CPW_Command(GetTransceiver(), beacon);

                // The result of this wakeup decides whether the temperature query is sent at all.
                bWakeupSuccess = command.Execute();
            }

            // Check whether to continue execution
            if ((m_eWakeupMethod == CompattWakeupMethod.CPW & bWakeupSuccess)
                || (m_eWakeupMethod != CompattWakeupMethod.CPW))
            {           
                // Reached when no CPW wakeup is configured, or when the CPW wakeup succeeded; a
                // failed wakeup leaves bRet false and nothing is sent.
                int nTimeOutMS = 6000;
                // Sends with the stored retry count and the 6000 ms timeout, and returns the base
                // result directly.
                bRet = base.Execute(m_nRetries, false, false, InstrumentTime.MinValue, true, nTimeOutMS);  
            }
            return bRet;
        }


        /// <summary>
        /// Decode commands response and act-upon it
        /// </summary>
        /// <param name="sReply">
        /// command response message just received
        /// </param>
        /// <returns>
        /// true: all ok
        /// false: otherwise
        /// </returns>
        internal override bool DecodeReply(string sReply)
        {
            bool bRet = false;
            // Cleared so that only this reply's observation is broadcast.
            CommandResultList.Clear();
            if (m_TemperatureDecoder.IsMatch(sReply))
            {
                var matchResults = m_TemperatureDecoder.Match(sReply);
                // IsForThisBeacon screens out replies for other beacons, so a temperature from
                // another address is ignored and false is returned.
                if ((matchResults != null) && IsForThisBeacon(sReply))
                {
                    Double temp = Double.MinValue;
                    // Only a successful parse sets true and produces an observation; Valid is
                    // always true for the observations created here.
                    if (Double.TryParse(matchResults.Groups["Temperature"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out temp))
                    {
                        bRet = true;

                        ITemperatureObs temperatureObs = new TemperatureObs();
                        temperatureObs.Temperature = temp;
                        temperatureObs.Valid = true;
                        temperatureObs.TimeStamp = PCInstrumentTime.Now;
                        temperatureObs.SourceUID = GetBeacon().GetDeviceInstanceUID();
                        CommandResultList.Add(temperatureObs);
                        GetBeacon().BroadcastObservations(new DeviceObservationEventArgs(CommandResultList));
                    }
                }
            }
            return bRet;
        }

        public override void Parse(string sData)
        {
            // The decode result is discarded, so data passed through Parse is decoded exactly like
            // a reply, with no success signal.
            DecodeReply(sData);
        }

        public override string ToString()
        {
            return String.Format("getting temperature");
        }
    }
}
