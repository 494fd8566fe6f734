/*
 * Requests and decodes water-current readings from a beacon's sensor. CreateCommand issues a
 * status query, a read, a start with a sample count, or a read and a start together. DecodeReply
 * validates the reply and checks that it came from the beacon's address. It then tries three reply
 * shapes in a fixed order (a NONE reply, a status reply and a full data reply) and turns the first
 * match into a WaterCurrentObs. Any observation is broadcast through the beacon and also left in
 * CommandResultList, which is overwritten on every decode and is empty when nothing was built.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;


namespace TypeIVCommandSet
{
    /// <summary>
    /// Represents an ADOP command
    /// </summary>
    public class ADOP_Command : _TypeIV_Command
    {
        /// <summary>
        /// Set only by the read/start constructor. When both this flag and m_bReadADOP are false,
        /// the command is a status query.
        /// </summary>
        private bool m_bStartADOP;
        private bool m_bReadADOP;

        /// <summary>
        /// The default only applies with the status constructor, which never emits START, so any
        /// count actually sent comes from the read/start constructor.
        /// </summary>
        private byte m_StartCount = 100;

        /// <summary>
        /// Matches the ,NONE token of a reply that carries no reading.
        /// </summary>
        private static Regex NoneParse = new Regex(
            @"(,NONE)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Status reply: samples remaining, then an optional age and an optional single-digit error
        /// code, e.g. ,SR12,AG30 or ,SR0,AG5,ER1.
        /// </summary>
        private static Regex StatusParse = new Regex(
            @",SR(?<SamplesRemaining>\d+)(,AG(?<Age>\d+))?(,ER(?<Error>\d))?",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Full data reply: three semicolon-separated amplitude, velocity and standard-deviation
        /// values, then the sample count and age, e.g.
        /// ,AMP120;118;122,VEL-15;3;7,SD2;1;4,NUM10,AG6. Only the velocities may be negative.
        /// </summary>
        private static Regex DataParse = new Regex(
     @",AMP(?<A1>\d+);(?<A2>\d+);(?<A3>\d+),VEL(?<V1>[-]?\d+);(?<V2>[-]?\d+);(?<V3>[-]?\d+),SD(?<SD1>\d+);(?<SD2>\d+);(?<SD3>\d+),NUM(?<Num>\d+),AG(?<Age>\d+)",
     RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// [Constructor] Instantiates an instance of the ADOP_Command Status
        /// </summary>
        /// <param name="iTransceiver">An ITransceiver, if command is being sent locally, null otherwise</param>
        /// <param name="iBeacon">An IBeacon, if command is being sent remotely, null otherwise</param>
        /// <param name="bIsLocal">true if command is being sent locally, false otherwise</param>        
        public ADOP_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            m_nRetries = 1; //Set the number of retransmissions for command to 1   

        }

        /// <summary>
        /// [Constructor] Instantiates an instance of the ADOP_Command read/start
        /// </summary>
        /// <param name="iTransceiver">An ITransceiver, if command is being sent locally, null otherwise</param>
        /// <param name="iBeacon">An IBeacon, if command is being sent remotely, null otherwise</param>
        /// <param name="bIsLocal">true if command is being sent locally, false otherwise</param>        
        public ADOP_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, bool bStartADOP, bool bReadADOP, byte startCount)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            m_nRetries = 1; //Set the number of retransmissions for command to 1   

            m_bStartADOP = bStartADOP;
            m_bReadADOP = bReadADOP;

            // A start count of zero is raised to one, so the command never asks for START0.
            if (startCount == 0)
                startCount = 1;

            m_StartCount = startCount;
        }


       
        /// <summary>
        /// This function returns the command mnemonic.
        /// </summary>
        /// <returns>A command mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            return "<ADOP:";
        }

        /// <summary>
        /// This function returns the correctly formed ADOP command.
        /// </summary>
        /// <returns>A command string</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            //examine our local flag to determine whether the command is local            
            //ADOP is part of the Type IV that may require special wakeup treatment
            FormatLocalAndCheckForWakeup(ref sCommand);
           
            // Flags combine in a fixed order. Neither flag gives ,STATUS; read only gives ,READ;
            // start only with count 5 gives ,START5; both give ,READ,START5.
            if (!m_bStartADOP && !m_bReadADOP)
                sCommand += ",STATUS";

            if (m_bReadADOP)
                sCommand += ",READ";

            if (m_bStartADOP)
                sCommand += ",START" + m_StartCount.ToString();

            return sCommand;
        }

        /// <summary>
        /// This function decodes the reply to an ADOP command.
        /// </summary>
        /// <param name="sReply">Text string containing a complete command reply</param>
        /// <param name="TimeStamp">The time of reception of the reply</param>
        /// <returns>true if the command was successfully decoded, otherwise false</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bResult = false;
            // Assigned to CommandResultList at the end whatever the outcome, so a failed decode
            // leaves an empty list rather than an earlier result.
            List<IDataItem> dataItems = new List<IDataItem>();
            // Shared by the status and data branches; error stays 0 unless an ER field is present
            // and parses.
            int nAge = 0;
            int error = 0;

            if (base.DecodeReply(sReply, TimeStamp))
            {
                // Unlike TSYNC, this command requires '>' in the reply, then the ADOP name and a
                // valid payload.
                if (sReply.Contains(">")) //Different to other commands containing >> dude not an error
                    if (sReply.Contains("ADOP"))
                        if (CheckReplyPayload(sReply) == PayloadContent.Ok) 
                        {
                            //To address filter the returned replies
                            int nFromAddress = -1;
                            if (GetAddress(sReply, ref nFromAddress))
                            {

                                // Replies are matched against the beacon's address only, whether
                                // or not the command is local. A null beacon or a null address
                                // leaves the result false.
                                if (this.Beacon != null)
                                {
                                    if (this.Beacon.Address != null)
                                    {
                                        // Past this check bResult becomes true even if none of the
                                        // three shapes matches. Shapes are tried as NONE, status,
                                        // data; a data reply carries ,SD but no ,SR, so it is not
                                        // taken for a status reply.
                                        if (nFromAddress == this.Beacon.Address.Value)
                                        {

                                            /*START_OF_MATCH_CHECK*******************************/
                                            if (NoneParse.IsMatch(sReply))
                                            {
                                                //This is the null return for an unsuccessful start or only a single sample requested.
                                                //Publish an observation that is neither available nor valid.

                                                IWaterCurrentObs waterCurrentObs = new WaterCurrentObs();

                                                waterCurrentObs.WaterCurrentSensorDataCollection.Available = false;
                                                waterCurrentObs.WaterCurrentSensorDataCollection.Valid = false;

                                                waterCurrentObs.WaterCurrentSensorDataCollection.Age = 0;
                                                waterCurrentObs.WaterCurrentSensorDataCollection.NumberOfSamples = 0;

                                                // Observations are stamped with the PC time at
                                                // decode, not with the TimeStamp passed in.
                                                waterCurrentObs.TimeStamp = PCInstrumentTime.Now;
                                                waterCurrentObs.SourceUID = GetDeviceUID();

                                                dataItems.Add(waterCurrentObs);
                                            }
                                            else if (StatusParse.IsMatch(sReply))                                            
                                            {
                                                //Parse the reply information

                                                Match m = StatusParse.Match(sReply);

                                                bool issueFound = false;

                                                int samplesRemaining = 0;

                                                // samplesRemaining only affects validity and is not
                                                // stored; the observation's sample count is always 0
                                                // for a status reply.
                                                if (!int.TryParse(m.Groups["SamplesRemaining"].Value, out samplesRemaining))
                                                    issueFound = true;

                                                // A missing AG field leaves an empty group that
                                                // fails to parse, so a bare ,SR12 gives an invalid
                                                // reading with age 0.
                                                if (!int.TryParse(m.Groups["Age"].Value, out nAge))
                                                    issueFound = true;

                                                // Here the test is the other way round: a present ER
                                                // digit makes the reading invalid, e.g. ,SR0,AG5,ER1
                                                // gives error 1.
                                                if (int.TryParse(m.Groups["Error"].Value, out error))
                                                    issueFound = true;

                                                //Construct the observation
                                                IWaterCurrentObs waterCurrentObs = new WaterCurrentObs();

                                                waterCurrentObs.WaterCurrentSensorDataCollection.Available = true;
                                                waterCurrentObs.WaterCurrentSensorDataCollection.Valid = !issueFound;

                                                // Error code 1 replaces the age with Int32.MaxValue;
                                                // any other error digit keeps the parsed age.
                                                if (error == 1)
                                                    nAge = Int32.MaxValue;

                                                waterCurrentObs.WaterCurrentSensorDataCollection.Age = nAge;
                                                waterCurrentObs.WaterCurrentSensorDataCollection.NumberOfSamples = 0;

                                                waterCurrentObs.TimeStamp = PCInstrumentTime.Now;
                                                waterCurrentObs.SourceUID = GetDeviceUID();

                                                dataItems.Add(waterCurrentObs);
                                            }
                                            else if (DataParse.IsMatch(sReply))
                                            {
                                                //Parse the reply information

                                                

                                                Match m = DataParse.Match(sReply);
                                                bool issueFound = false;

                                                int amplitude1 = 0;

                                                // Each group is parsed on its own. With these
                                                // digit-only groups a parse fails only when a value
                                                // exceeds the int range; that value is left at 0 and
                                                // the whole reading is marked invalid rather than
                                                // dropped.
                                                if (!int.TryParse(m.Groups["A1"].Value, out amplitude1))
                                                    issueFound = true;

                                                int amplitude2 = 0;

                                                if (!int.TryParse(m.Groups["A2"].Value, out amplitude2))
                                                    issueFound = true;

                                                int amplitude3 = 0;

                                                if (!int.TryParse(m.Groups["A3"].Value, out amplitude3))
                                                    issueFound = true;

                                                int velocity1 = 0;

                                                if (!int.TryParse(m.Groups["V1"].Value, out velocity1))
                                                    issueFound = true;

                                                int velocity2 = 0;

                                                if (!int.TryParse(m.Groups["V2"].Value, out velocity2))
                                                    issueFound = true;

                                                int velocity3 = 0;

                                                if (!int.TryParse(m.Groups["V3"].Value, out velocity3))
                                                    issueFound = true;


                                                int sd1 = 0;

                                                if (!int.TryParse(m.Groups["SD1"].Value, out sd1))
                                                    issueFound = true;

                                                int sd2 = 0;

                                                if (!int.TryParse(m.Groups["SD2"].Value, out sd2))
                                                    issueFound = true;

                                                int sd3 = 0;

                                                if (!int.TryParse(m.Groups["SD3"].Value, out sd3))
                                                    issueFound = true;


                                                int nrSamples = 0;

                                                if (!int.TryParse(m.Groups["Num"].Value, out nrSamples))
                                                    issueFound = true;


                                                if (!int.TryParse(m.Groups["Age"].Value, out nAge))
                                                    issueFound = true;

                                                IWaterCurrentObs waterCurrentObs = new WaterCurrentObs();

                                                // Amplitudes are cast to byte without a range check;
                                                // under default unchecked arithmetic only the low 8
                                                // bits remain, so 300 becomes 44.
                                                WaterCurrentSensorData wcs1 = new WaterCurrentSensorData((byte)amplitude1, velocity1, sd1);
                                                WaterCurrentSensorData wcs2 = new WaterCurrentSensorData((byte)amplitude2, velocity2, sd2);
                                                WaterCurrentSensorData wcs3 = new WaterCurrentSensorData((byte)amplitude3, velocity3, sd3);


                                                // Array order follows the reply: index 0 holds the
                                                // first amplitude/velocity/SD triple, and so on.
                                                WaterCurrentSensorData[] wcsArray = new WaterCurrentSensorData[3];

                                                wcsArray[0] = wcs1;
                                                wcsArray[1] = wcs2;
                                                wcsArray[2] = wcs3;

                                                WaterCurrentSensorDataCollection wcsCollection = new WaterCurrentSensorDataCollection(wcsArray, true);

                                                wcsCollection.Available = true;
                                                wcsCollection.Valid = !issueFound;

                                                // The sample count is also narrowed to byte, e.g.
                                                // NUM10 gives 10.
                                                wcsCollection.NumberOfSamples = (byte)nrSamples;
                                                wcsCollection.Age = nAge;

                                                waterCurrentObs.WaterCurrentSensorDataCollection = wcsCollection;
                                                waterCurrentObs.TimeStamp = PCInstrumentTime.Now;
                                                waterCurrentObs.SourceUID = GetDeviceUID();

                                                dataItems.Add(waterCurrentObs);

                                            }

                                            // Broadcast happens only when an observation was
                                            // built, so an address-matched reply with no
                                            // recognised shape publishes nothing.
                                            if (dataItems.Count > 0)
                                            {
                                                DeviceObservationEventArgs doea = new DeviceObservationEventArgs(dataItems);
                                                Beacon.BroadcastObservations(doea);
                                            }

                                            bResult = true;

                                        }
                                    }
                                }

                                
                            }
                        }
            }
            CommandResultList = dataItems;

            return bResult;
        }

        /// <summary>
        /// This function decodes the ADOP reply but does not return a result.
        /// </summary>
        /// <param name="sData">The string with data to decode.</param>
        public override void Parse(string sData)
        {
            // Decodes against the current PC time and ignores the result; outcomes surface through
            // the broadcast and CommandResultList.
            DecodeReply(sData, PCInstrumentTime.Now);
        }

        /// <summary>
        /// Create command description 
        /// </summary>
        /// <returns>A string to describe the operation of this command</returns>
        public override string ToString()
        {
            return String.Format("AquaDopp");
        }
    }
}
