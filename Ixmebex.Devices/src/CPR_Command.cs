/*
 * Reads a beacon's pressure sensor and turns the reply into a depth observation. Execute may wake
 * the beacon, then runs the base send loop with an extra 6000 ms added to the reply wait.
 * DecodeReply is also reached through Parse for text that arrives outside a command. It checks the
 * pressure field and the reply address, converts pressure to depth, applies the sensor offset and
 * broadcasts the result to observers.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Environmental;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System.Globalization;
using System.Text.RegularExpressions;

    internal class CPR_Command : Compatt_Command
    {
        /// <summary>
        /// Accepts a signed decimal with an optional exponent, e.g. PR=1.013e5.
        /// </summary>
        public static Regex m_PressureDecoder =  new Regex(@"PR=(?<Pressure>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        public CPR_Command(DPT compatt)
            : base(compatt)
        {

        }

        public CPR_Command(ITransceiver iTelemetryDevice, DPT iBeacon, int nRetries)
            : base(iTelemetryDevice, iBeacon)
        {
            // Replaces the default pass count of 3 that Execute uses.
            m_nRetries = nRetries;
        }

        protected override void PublishCommandInformation()
        {
            IBeacon iBeacon = GetBeacon();
            if (iBeacon != null)
            {
                if (iBeacon.GetDesiredSettings() != null)
                {
                    PublishCommandEvent(DeviceEvents.GetDepth);
                }
            }
        }

        internal override string CreateCommand()
        {
            string sCommand = string.Empty;
            string sAddress = GetBeacon().Address.Value.ToString();

            sCommand = string.Format("CPR{0}", sAddress);
            return sCommand;
        }

        public override bool Execute()
        {
            bool bExecuteSuceeded = false;
            bool bWokeUpSuccessfully = false;

            if (m_eWakeupMethod == CompattWakeupMethod.CPW)
            {
                CPW_Command iWakeup = new CPW_Command(GetTransceiver(), GetBeacon() as DPT);
                bWokeUpSuccessfully = iWakeup.Execute();
            }


            if ((m_eWakeupMethod == CompattWakeupMethod.CPW && bWokeUpSuccessfully) || (m_eWakeupMethod != CompattWakeupMethod.CPW))
            {
                // Added to the telemetry wait on every pass, e.g. a 4 s wait becomes 10000 ms.
                int nBEACON_OFFSET_IN_MS = 6000;
                bExecuteSuceeded = Execute(m_nRetries, false, false, InstrumentTime.MinValue, true, nBEACON_OFFSET_IN_MS);
            }
            return bExecuteSuceeded;
        }

        internal override bool DecodeReply(string sReply)
        {
            bool bResult = false;
            // The list is cleared first, so after a successful decode it holds only this reply's
            // observation, and a failed decode leaves it empty.
            CommandResultList.Clear();
            if (m_PressureDecoder.IsMatch(sReply))
            {
                Match parsedMatch = m_PressureDecoder.Match(sReply);
                if (parsedMatch != null)
                {
                    // A pressure reply addressed to a different beacon is ignored and counts as a
                    // failure, which makes Execute retry.
                    if (IsForThisBeacon(sReply))
                    {
                        double dParsedPressure = double.MinValue;
                        if (double.TryParse(parsedMatch.Groups["Pressure"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dParsedPressure))
                        {
                            bResult = true;

                            IDepthObs depthObservation = new DepthObs();

                            Beacon_Base iBeacon = GetBeacon();
                            BeaconProperties properties = iBeacon.GetCurrentSettings();

                            // The pressure is read as pascals, and the configured sensor offset is
                            // subtracted from the converted depth. The timestamp is the PC clock
                            // at decode time, not the reply's receive time.
                            depthObservation.Depth = Converters.ConvertPressureToDepth(dParsedPressure, Converters.PressureUnit.Pascals, true) - properties.DepthSensorOffset;
                            depthObservation.TimeStamp = PCInstrumentTime.Now;
                            depthObservation.SourceUID = iBeacon.GetDeviceInstanceUID();
                            depthObservation.SD = properties.DepthSensorStdDev;

                            this.CommandResultList.Add(depthObservation);

                            iBeacon.BroadcastObservations(new DeviceObservationEventArgs(this.CommandResultList));

                        }
                    }
                }
            }
            return bResult;
        }

        public override void Parse(string sData)
        {
            DecodeReply(sData);
        }

        public override string ToString()
        {
            string sDescription = string.Format("getting sensor depth");
            return sDescription;
        }
    }
