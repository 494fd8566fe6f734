/*
 * Asks a gyro-equipped beacon for heading, roll and pitch with an HRP command and turns the reply
 * into an observation. Execute runs the base send with the retry count given at construction.
 * DecodeReply parses the HRP= triple and lets CheckGyroCompattStatus classify the heading value as
 * gyro off, settling or active, publish the matching alarms and rescale a settling heading. Only
 * then does it broadcast a pitch-roll-heading observation. The beacon's stored gyro status and
 * latest reading are updated along the way, and a property update goes out after every parsed
 * reply.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Observations;

namespace Ixmebex.DeviceManager.Commands.xCompatt
{
    /// <summary>
    /// Command used to get Current Pitch, Roll & Heading information from an STL312 - Uses the LAL? command 
    /// for legacy support.
    /// </summary>
    internal class HRP_Command : Compatt_Command
    {
        #region Private Definitions

        // HRP01000HRP=149.1108,0.3284,-1.0749 E:0  V:20937
        /// <summary>
        /// the regular expression for parsing a HRP reply
        /// </summary>
        public static Regex _HRPRegex =
                                new Regex(@"HRP(?<Address>\d*).*HRP=" +            // Address
                                         @"(?<Heading>[-+]?[0-9]*\.?[0-9]+)" +      // Heading
                                         @",(?<Roll>[-+]?[0-9]*\.?[0-9]+)" +        // Roll
                                         @",(?<Pitch>[-+]?[0-9]*\.?[0-9]+)" +      // Pitch
                                         @"\sE:(?<Error>\d*)",                      // Error
                                           RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
        #endregion

        #region Constructor
        /// <summary>
        /// Integrated device constructor for ranging & supervision commands - this type of command does not
        /// need any timestamps or any other special parameters as it is normally invoked from the
        /// standard observations messages from the associated gyro / beacon.
        /// </summary>
        /// <param name="compatt">The beacon the gyro is integrated with</param>
        public HRP_Command(Beacon_Base compatt) : base(compatt)
        {
        }

        /// <summary>
        /// A standard overloaded constructor for the HRP_Command Class
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        public HRP_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, Beacon_Base iBeacon, int nRetries)
            : base(iTelemetryDevice, iBeacon)
        {
            // This is the retry count that Execute passes to the base send.
            m_nRetries = nRetries;
        }
        #endregion Constructor
        #region Protected Methods
        /// <summary>
        /// Publishes the command information
        /// </summary>
        protected override void PublishCommandInformation()
        {
            IBeacon beacon = GetBeacon();

            // Nothing is published when the beacon or its desired settings are missing. The event
            // identifier is always empty.
            if ((beacon != null) && (beacon.GetDesiredSettings() != null))
            {
                //send information out event to user.
                string sIdentifier = "";

                PublishCommandEvent(DeviceEvents.INF_LAL_toke, sIdentifier);
            }
        }
        #endregion Public Methods

        #region Public Methods
        /// <summary>
        /// Method that creates the command sent to the gyro asset
        /// </summary>
        /// <returns>The constructed command string</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            // Produces HRP followed by the beacon address, e.g. HRP1 for address 1.
            return string.Format("HRP{0}", GetBeacon().Address.Value);
        }

        /// <summary>
        /// Executes the command and calls the decode method if there is any response from the device via the transceiver
        /// </summary>
        /// <returns>True if command successfully completed.</returns>
        public override bool Execute()
        {
            // Passes the constructor's retry count and InstrumentTime.MinValue as the required
            // time.
            return Execute(m_nRetries, true, true, InstrumentTime.MinValue, false, 0);
        }

        /// <summary>
        /// Decodes the reply from the Beacon
        /// </summary>
        /// <param name="sReply">The reply as a string</param>
        /// <returns>True if the string was successfully decoded</returns>
        internal override bool DecodeReply(string sReply)
        {
            bool bSuccessful = false;

            if (_HRPRegex.IsMatch(sReply))
            {
                // Success is reported as soon as the pattern matches, even when the gyro turns out
                // to be off and no observation is issued.
                bSuccessful = true;

                Match m = _HRPRegex.Match(sReply);
                if (m != null)
                {
                    // The list is cleared so that the broadcast holds only this reply's
                    // observation.
                    CommandResultList.Clear();

                    double dHeading = Double.MinValue;
                    double dRoll = Double.MinValue;
                    double dPitch = Double.MinValue;

                    // The groups are taken in the order heading, roll, pitch. The sample
                    // HRP=149.1108,0.3284,-1.0749 gives heading 149.1108, roll 0.3284 and pitch
                    // -1.0749.
                    double.TryParse(m.Groups["Heading"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dHeading);
                    double.TryParse(m.Groups["Roll"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dRoll);
                    double.TryParse(m.Groups["Pitch"].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dPitch);

                    if ((dHeading != Double.MinValue) && (dRoll != Double.MinValue) && (dPitch != Double.MinValue))
                    {
                        // Check for Gyro states before reporting heading, blank if not.
                        if (CheckGyroCompattStatus(ref dHeading))
                        {
                            IPitchRollHeadingObs phrObs = new PitchRollHeadingObs();
                            if (phrObs != null)
                            {
                                phrObs.SourceUID = this.GetBeacon().GetDeviceInstanceUID();
                                phrObs.Heading = dHeading;    // has to go first as move type = 2 changes VALID count...
                                phrObs.HeadingType = HeadingType.Gyro;
                                phrObs.Roll = dRoll;
                                phrObs.Pitch = dPitch;
                                phrObs.AttitudeType = AttitudeType.TILTSENSORCCS;
                                phrObs.TimeStamp = PCInstrumentTime.Now;
                                CommandResultList.Add(phrObs);
                                // The broadcast carries a list holding this one observation. The
                                // same object is then kept on the beacon's current settings.
                                GetBeacon().BroadcastObservations(new DeviceObservationEventArgs(CommandResultList));

                                // Save phrObs (since broadcast does not)
                                GetBeacon().GetCurrentSettings().MostRecentPitchRollHeadingSensorReading = phrObs;
                            }
                        }

                        //send out the information observations, because we have updated the Beacons Status.
                        GetBeacon().BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetBeacon().GetDeviceInstanceUID(), GetBeacon().GetPropertiesCopy()));
                    }
                }
            }

            return bSuccessful;
        }

        /// <summary>
        /// Returns false if the gyro is off.
        /// </summary>
        /// <param name="dHeading">if in RO mode heading - 500 * 10</param>
        /// <returns>False if the gyro is off</returns>
        private bool CheckGyroCompattStatus(ref double dHeading)
        {
            // The bahviour of the gyro is described in section "4.4 Inbuilt gyro /compatt"
            // whether or not an observation is issued is determined by the "sensor status".
            // By definition these numbers are defined in "Table 4.4.3.1 STL312 Code Mode strings and supporting data"
            // (although this information is out of date) 
            bool bSuccess = true;
           
            string sGyroStatus = string.Empty;

            #region equal to 364
            // A heading of exactly 364 means the gyro is off. Sensor_On goes red, RO_mode is
            // cleared, and returning false stops the observation.
            if (dHeading == 364)  //when set TP331B compatts the normal heading reading is 0-360 deg
            {
                //Warnings in order of priority (highest to lowest)
                GetBeacon().PublishAlarm(DeviceAlarms.Sensor_On, DeviceAlarmState.ALARM_RED);
                GetBeacon().PublishAlarm(DeviceAlarms.RO_mode, DeviceAlarmState.ALARM_NONE);
                //unlikely to get run value
                sGyroStatus = "Gyro off";
                bSuccess = false;

            }
            #endregion
            #region between 500 and 536
            else if (dHeading >= 500 && dHeading <= 536)
            {
                // A value from 500 to 536 is a settling heading that has been scaled down. 518.5
                // becomes (518.5 - 500) × 10 = 185 degrees.
                GetBeacon().PublishAlarm(DeviceAlarms.RO_mode, DeviceAlarmState.ALARM_RED);
                GetBeacon().PublishAlarm(DeviceAlarms.Sensor_On, DeviceAlarmState.ALARM_NONE);
                // if it is Settling - subtract 500 from heading and multiply by 10 to give readings back to correct setting
                sGyroStatus = "Settling";
                dHeading = (dHeading - 500) * 10;
                bSuccess = true;
            }
            #endregion
            #region other values
            else
            {
                // Any other value, including a normal 0 to 360 heading, passes through unchanged
                // with status Active and both alarms cleared.
                GetBeacon().PublishAlarm(DeviceAlarms.RO_mode, DeviceAlarmState.ALARM_NONE);
                GetBeacon().PublishAlarm(DeviceAlarms.Sensor_On, DeviceAlarmState.ALARM_NONE);
                sGyroStatus = "Active";
            }
            #endregion

            // Because the stored status is compared first, this extra property update only goes
            // out when the status changes, e.g. from Settling to Active.
            if (GetBeacon().CurrentSettings.GyroSensorStatus != sGyroStatus)
            {
                GetBeacon().CurrentSettings.GyroSensorStatus = sGyroStatus;

                //broadcast a beacon property update event for the extended gui, to allow the
                //Status to be updated and displayed.
                GetBeacon().BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetBeacon().GetDeviceInstanceUID(), GetBeacon().GetPropertiesCopy()));
            }

            return bSuccess;
        }
        #endregion Public Methods

        #region object Overrides
        /// <summary>
        /// Base class override for outputting a string description of the object
        /// </summary>
        /// <returns>A descriptive string</returns>
        public override string ToString()
        {
            return String.Format(@"getting pitch, roll & heading");
        }
        #endregion object Overrides
    }
}
