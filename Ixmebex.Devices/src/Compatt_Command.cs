/*
 * Holds the shared send, retry and decode cycle for beacon telemetry commands. A subclass supplies
 * the command text through CreateCommand and parses replies in DecodeReply. Execute may wake the
 * beacon first, then frames or translates the text for the transceiver type, transmits it and
 * waits for a reply on each pass. Each reply is checked for summed telemetry errors, translated
 * back, screened for no-reply markers and only then decoded. After the last failed pass
 * NoReplyAction runs. All helpers share the beacon and transceiver given at construction, and
 * events and usage counters are published along the way.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UsageCounters;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public abstract class Compatt_Command : Command
    {
        private Beacon_Base m_iBeacon;
        //
        // Summary:
        //     Any other data errors in the telemetry reply are compared to this threshold value.
        //     If exceeded, the data is ignored and the command re-sent.
        //     By setting this value to 0, we can effectively disable this requirement.
        private int m_nAcceptableErrors;
        /// <summary>
        /// This is null when the object is built with a beacon only. Execute then records "no
        /// telemetry transceiver" and sends nothing.
        /// </summary>
        protected ITransceiver m_iTelemetryDevice;
        /// <summary>
        /// Set from the reply buffer's timestamp on each pass whose reply passes the error check,
        /// before the reply is decoded.
        /// </summary>
        protected InstrumentTime m_ReceivedTime;
        protected int m_nBlockingTime;
        private bool m_bLegacySupport;
        /// <summary>
        /// Number of send passes the parameterless Execute makes. A subclass may change it before
        /// Execute runs.
        /// </summary>
        protected int m_nRetries = 3;
        protected int m_CommandAddress;
        protected bool m_bPGTCommand;
        private List<IDataItem> m_CommandResultList = new List<IDataItem>();
        /// <summary>
        /// Unknown by default, so no wake-up is sent unless a constructor selects CPW.
        /// </summary>
        protected CompattWakeupMethod m_eWakeupMethod = CompattWakeupMethod.Unknown;

        internal abstract string CreateCommand();
        internal abstract bool DecodeReply(string sReply);

        /// <summary>
        /// Leaves the beacon and transceiver null. Only this constructor sets the last error to
        /// success.
        /// </summary>
        public Compatt_Command()
        {
            m_iBeacon = null;
            m_iTelemetryDevice = null;
            SetlastError(string.Format("success"));
        }

        protected virtual void PublishCommandInformation()
        {
            
        }

        protected void PublishCommandEvent( DeviceEvents eDeviceEvent , string sParams="")
        {
            Beacon_Base iBeacon = GetBeacon();
            if (iBeacon != null)
            {
                if (!string.IsNullOrEmpty(sParams))
                {
                    iBeacon.PublishEvent(eDeviceEvent, sParams);
                }
                else
                {
                    iBeacon.PublishEvent(eDeviceEvent);
                }
                
            }
        }

        /// <summary>
        /// Without a transceiver this instance can decode text handed to it, but Execute cannot
        /// send. The blocking time stays 0.
        /// </summary>
        public Compatt_Command( Beacon_Base compatt)
        {
            m_iBeacon = compatt;
            m_iTelemetryDevice = null;
        }

        public Compatt_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon)
        {
            m_iBeacon = iBeacon;
            m_iTelemetryDevice = iTelemetryDevice;
            m_nBlockingTime = 30000;
        }

        public Compatt_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon, CompattWakeupMethod eWakeupMethod)
        {
            m_iBeacon = iBeacon;
            m_iTelemetryDevice = iTelemetryDevice;
            m_nBlockingTime = 30000;
            m_eWakeupMethod = eWakeupMethod;
        }

        /// <summary>
        /// Legacy support turns off the telemetry error check and adds 3200 to the address used to
        /// match replies.
        /// </summary>
        public Compatt_Command(ITransceiver iTelemetryDevice, Beacon_Base iBeacon, Boolean bLegacySupport)
        {
            m_iBeacon = iBeacon;
            m_iTelemetryDevice = iTelemetryDevice;
            m_nBlockingTime = 30000;
            m_bLegacySupport = bLegacySupport;
        }

        /// <summary>
        /// Any transceiver whose settings are not IType4Properties counts as GDT, and so does a
        /// null transceiver. Only a non-null IType4Properties transceiver yields false and so goes
        /// through CPC translation.
        /// </summary>
        public static bool IsGDTTransceiver(ITransceiver iTransceiver)
        {
            bool bResult = true;

            if ((iTransceiver != null) && (iTransceiver.GetCurrentSettings() is IType4Properties))
            {
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// If transceiver is not GDT translate 11 digit CPC command to CompATT command.
        /// </summary>
        /// <param name="sPotentialCPCCommand"></param>
        /// <returns></returns>
        protected string ConvertForRXCompatibility(string sPotentialCPCCommand)
        {
            // Translation is tried only for non-GDT transceivers. If it does not report SUCCESS
            // the input is returned unchanged, so untranslatable text passes through as it is.
            string sResult = string.Empty;
            string sTempCommand = sPotentialCPCCommand;

            if (Compatt_Command.IsGDTTransceiver(GetTransceiver()) == false)
            {
                if (CPCTranslationInterface.CPCCommandToCompattCommand(sPotentialCPCCommand, ref sResult) == CPCTranslationInterface.Result.SUCCESS)
                {
                    sTempCommand = sResult;
                }
            }
            return sTempCommand;
        }

        /// <summary>
        /// If transceiver is not GDT translate from CompATT command to 11 digit CPC command.
        /// </summary>
        /// <param name="sCompattCommand"></param>
        /// <returns></returns>
        protected string ConvertForTXCompatibility(string sCompattCommand)
        {
            // Uses the same fallback as the receive direction: the CompATT text is kept whenever
            // the transceiver is GDT or translation fails.
            string sResult = string.Empty;
            string sTempCommand = sCompattCommand;

            if (Compatt_Command.IsGDTTransceiver(GetTransceiver()) == false)
            {
                if (CPCTranslationInterface.CompattCommandToCPCCommand(sCompattCommand, ref sResult) == CPCTranslationInterface.Result.SUCCESS)
                {
                    sTempCommand = sResult;
                }
            }
            return sTempCommand;
        }

        /// <summary>
        /// When CPW is the chosen method, a CPW wake-up runs first; if it fails, the command is
        /// never sent and false is returned. Otherwise it makes m_nRetries passes with no hold-off,
        /// the normal wait, no required transmit time and a one-second pause after decode failures.
        /// </summary>
        public override bool Execute()
        {
            bool bExecuteResult = false;
            bool bWokeUpSuccessfully = false;

            if (m_eWakeupMethod == CompattWakeupMethod.CPW)
            {
                CPW_Command iWakeup = new CPW_Command(GetTransceiver(), GetBeacon() as DPT);
                bWokeUpSuccessfully = iWakeup.Execute();
            }

            if ( ( m_eWakeupMethod == CompattWakeupMethod.CPW && bWokeUpSuccessfully ) || ( m_eWakeupMethod != CompattWakeupMethod.CPW ) )
            {
                bExecuteResult = Execute(m_nRetries, false, false, InstrumentTime.MinValue, true);
            }
            return bExecuteResult;
        }

        protected bool Execute(int nRetries, bool bHoldoffSleepInRetryLoop, bool bDoubleTelemetryWait
            , InstrumentTime RequiredTxTime, bool bSleepAfterDecodeError, int nFixedOffset = 0)
        {
            int passNumber = 0;
            bool executeSucceeded = false;

            ITransceiver transceiver = GetTransceiver();
            Beacon_Base beacon = GetBeacon();

            // Every call starts with a one-second pause, even when no transceiver is present or
            // the command is empty.
            Thread.Sleep(1000);

            if (transceiver != null)
            {
                SetTelemetrySpeeds();
                DataBuffer rxData = null;
                string sCommand = CreateCommand();
                    
                // An empty command means nothing needs sending and counts as success, as with CPW
                // on a non-GDT transceiver.
                if (string.IsNullOrEmpty(sCommand))
                {
                    return true;
                }

                if (IsGDTTransceiver(GetTransceiver()))
                {
                    // GDT framing wraps the text with the transceiver's address, e.g. address 1
                    // and CSL12 give <CC;A1CSL12>, and then byte-stuffs the whole frame.
                    sCommand = string.Format("<CC;A{0}{1}>", transceiver.Address, sCommand);
                    DataFormatters formatter = new DataFormatters();
                    sCommand = string.Format(formatter.ByteStuff(sCommand, true));
                }
                else
                {
                    // Non-GDT transceivers get the text from CreateCommand translated to CPC form,
                    // falling back to the raw text.
                    sCommand = ConvertForTXCompatibility(CreateCommand());
                }

                bool bUserDisabledBeaconRequest = false;
                if (beacon != null)
                {
                    // When UserDisableBeaconRequest is set, the loop keeps running even after
                    // m_bCancelled is set.
                    bUserDisabledBeaconRequest = beacon.GetCurrentSettings().UserDisableBeaconRequest;
                }

			    // passNumber is incremented inside the test, so with nRetries of 3 the body runs
			    // for passes 1, 2 and 3. It stops early on success, or on cancellation unless the
			    // user setting above holds. An nRetries of 0 or less sends nothing and goes
			    // straight to NoReplyAction.
			    while (executeSucceeded == false && passNumber++ < nRetries && (!m_bCancelled || bUserDisabledBeaconRequest))
			    {
				    UsageCounterManager.IncrementCounter( Category.telemetry_commands );

				    //-- Hold off the sleep in the loop ---
				    if( bHoldoffSleepInRetryLoop == true )
				    {
					    System.Threading.Thread.Sleep( 800 );
				    }	
        			
				    if (transceiver.IsInitialised)
				    {					
					    // The settings value is in seconds and is cast to int before the multiply.
					    // A zero or negative result falls back to 9000 ms. For example, a 4 s wait
					    // with doubling gives 8000 ms, and CPR's 6000 ms offset is added in the
					    // transmit call below.
					    int nTelemetryWaitMS = (int)transceiver.GetCurrentSettings().TelemetryWait * 1000;
					    if (nTelemetryWaitMS <= 0)
					    {
						    nTelemetryWaitMS = 9000;
					    }
					    // Beacon address is used for CPC translation. Instead of using our known beacon address in Compatt_Command we need the interrogator address
					    // as this is configurd by the user.
					    bool bInterrogatorBeaconAddress = true;
					    // Only GDT transceivers are told to use the interrogator address.
					    if (IsGDTTransceiver(GetTransceiver()) == false)
					    {
						    bInterrogatorBeaconAddress = false;
					    }

					    // '-- Given the data length/speed, and the maximum theoretical distance, the transceiver telemetry
					    // '-- wait apppears to be a little short, so wait twice as long if necessary.
					    if (bDoubleTelemetryWait == true)
					    {
						    nTelemetryWaitMS *= 2;
					    }
        					
					    // The flag persists on the instance, so command information is published
					    // once per command, not once per pass.
					    if (m_bHasInformationbeenSentAlready == false)
					    {
						    PublishCommandInformation();
						    m_bHasInformationbeenSentAlready = true;
					    }

						// '-- Broadcast a retry count > 1. Hiding the first retry. Having a retry count of 1 is normal
					    if (passNumber > 1)
					    {
						    PublishCommandEvent( DeviceEvents.BeaconCommandRetry, "" );
					    }

					    // When this call returns false, nothing is recorded for the pass except
					    // the error counter below.
					    if (transceiver.TransmitReceive(sCommand, nTelemetryWaitMS + nFixedOffset, 0, out rxData, 0, bInterrogatorBeaconAddress, RequiredTxTime, false))
					    {
						    if (rxData != null)
						    {
							    // The bytes are decoded with the system default code page before
							    // any parsing.
							    string sRawData = Encoding.Default.GetString(rxData.GetDataAsArray());

							    // A reply reporting too many errors is dropped without decoding,
							    // and the next pass resends the command.
							    if (CheckForTelemetryErrors(sRawData) == false)
							    {
								    m_ReceivedTime = rxData.GetTimeStamp();
								    // Translation happens before the no-reply screening, so CPC
								    // markers are checked in CompATT form.
								    sRawData = TranslateCPCtoCompattReply(sRawData);

								    if (IsValidReply(sRawData))
								    {
									    // Success now depends only on the subclass decode. A false
									    // result lets the loop retry.
									    executeSucceeded = DecodeReply(sRawData);									    
								    }
								    else
								    {
                                        if (beacon != null)
                                        {
                                            beacon.PublishEvent(Ixmebex.Communication.DeviceEvents.BeaconCommandSuccessWithNoReply);
                                        }
								        SetlastError("decode");
								        if (bSleepAfterDecodeError == true)
								        {
									        System.Threading.Thread.Sleep( 1000 ); //Wait another second if decode failed.	it is taking too long to find messages.
								        }
								    }
							    }
							    else
							    {
								    // Any other data errors in the telemetry reply are compared to this threshold value. If 
								    // exceeded, the data is ignored and the command re-sent. By setting this value to 0, we can effectively disable this requirement. 
								    if (beacon != null)
                                    {
                                        PublishCommandEvent(DeviceEvents.BeaconCommandSuccessWithNoReply, "");
                                    }
								    SetlastError("telemetry");
							    }
						    }
						    else
						    {
							    if (beacon != null)
                                {
				                    PublishCommandEvent(DeviceEvents.BeaconCommandSuccessWithNoReply, "");
						        }
							    SetlastError("no reply was received");
						    }
					    }
				    }
				    else
				    {
					    // The command failed to send.
					    if (beacon != null)
                        {
					        beacon.PublishEvent( DeviceEvents.NotAvailable );
					    }
					    SetlastError("transceiver is not initialised!");
				    }

				    //increment the errors count if there was an error.
				    if (executeSucceeded == false)
				    {
                        // Counted once per failed pass, whatever the cause.
                        UsageCounterManager.IncrementCounter(Category.telemetry_command_errors);
				    }
			    }//-- While try again retry loop --

			    if( executeSucceeded == false )
			    {
				    // Runs once after all passes fail, including when the loop ran zero times.
				    NoReplyAction();
			    }
			    
            }
            else
            {
                SetlastError("no telemetry transceiver");
            }
            return executeSucceeded;
        }

        private bool IsValidReply(string sReply)
        {
            // Any of these markers anywhere in the text rejects it, and the match is
            // case-sensitive.
            bool bValidReply = true;

            if (sReply.Contains("NO REPLY") ||
                sReply.Contains("NO_REPLY") ||
                sReply.Contains("SYSMSG"))
            {
                bValidReply = false;
            }
            return bValidReply;
        }

        /// <summary>
        /// Matches each E: followed by optional spaces and digits, in any letter case. The digits
        /// may be empty.
        /// </summary>
        public static Regex TelemErrorRgExp = new Regex(@"E:\s*(?<ErrorValue>\d*)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Returns true when there are too many errors. In non-legacy mode every E: count is
        /// summed, e.g. E:2 and E:1 give 3, and the reply is rejected when the total exceeds
        /// m_nAcceptableErrors. Entries without digits add nothing. Legacy mode always returns
        /// false.
        /// </summary>
        protected bool CheckForTelemetryErrors( string sReply )
        {
            int nTotalErrors = 0;
            bool bTooManyErrors = false;

            // This is added to allow the ability to disable this check for old beacons.
            if (m_bLegacySupport == true)
            {
                bTooManyErrors = false;
            }
            else
            {
                MatchCollection matches = TelemErrorRgExp.Matches(sReply);

                foreach (Match m in matches)
                {
                    if (string.IsNullOrEmpty(m.Groups["ErrorValue"].Value) == false)
                    {
                        nTotalErrors += Convert.ToInt32(m.Groups["ErrorValue"].Value);
                    }
                }

                if (nTotalErrors > m_nAcceptableErrors)
                {
                    bTooManyErrors = true;
                }
            }
            return bTooManyErrors;
        }

        /// <summary>
        /// Sets both directions from the beacon's current settings and returns true only if both
        /// calls succeed. With no transceiver it returns false without touching the beacon.
        /// </summary>
        protected bool SetTelemetrySpeeds()
        {
            bool bSuccess = false;
            if (m_iTelemetryDevice != null)
            {
                // Set the downlink telemetry speed - dictated by the beacon
                bool bSet1 = m_iTelemetryDevice.SetDownTelemetrySpeed(m_iBeacon.CurrentSettings.TransmitTelemetrySpeed);
                // Set the uplink telemetry speed - dictated by the hardwarend the PC software
                bool bSet2 = m_iTelemetryDevice.SetUpTelemetrySpeed(m_iBeacon.CurrentSettings.ReceiveTelemetrySpeed);

                if (bSet1 && bSet2)
                {
                    bSuccess = true;
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Any non-empty text counts as fitted, whatever its content.
        /// </summary>
        protected static bool IsOptionFittedOrEnabled(string sValue)
        {
            bool bOptionFitted = false;

            if (string.IsNullOrEmpty(sValue) == false)
            {
                bOptionFitted = true;
            }
            return bOptionFitted;
        }

        /// <summary>
        /// The whole string must match exactly, with case; anything else, including lower case,
        /// gives Unknown. The argument must not be null, because Equals is called on it.
        /// </summary>
        protected static Reply_Mode GetReplyMode(string sReplyModeString)
        {
            Reply_Mode replyMode = Reply_Mode.Unknown;
            if (sReplyModeString.Equals("CRF"))
            {
                replyMode = Reply_Mode.CRF;
            }
            else if (sReplyModeString.Equals("FSI"))
            {
                replyMode = Reply_Mode.FSI;
            }
            else if (sReplyModeString.Equals("RLY"))
            {
                replyMode = Reply_Mode.RLY;
            }
            else if (sReplyModeString.Equals("F"))
            {
                replyMode = Reply_Mode.F;
            }
            return replyMode;
        }

        /// <summary>
        /// Uses ==, so null or unrecognised text gives Unknown. L and L2 are separate exact
        /// matches.
        /// </summary>
        protected static Battery_Type GetBatteryType(string sBatteryString)
        {
            Battery_Type battyType = Battery_Type.Unknown;
            if (sBatteryString == "N")
            {
                battyType = Battery_Type.NiCad;
            }
            else if (sBatteryString == "A")
            {
                battyType = Battery_Type.Alkaline;
            }
            else if (sBatteryString == "L")
            {
                battyType = Battery_Type.Lithium;
            }
            else if (sBatteryString == "L2")
            {
                battyType = Battery_Type.Lithium2;
            }
            return battyType;
        }

        /// <summary>
        /// Uses the same exact, case-sensitive matching as the reply mode, so the argument must not
        /// be null.
        /// </summary>
        protected static Receiver_Mode GetReceiverStatus(string sReceiverStatusString)
        {
            Receiver_Mode receiverStatus = Receiver_Mode.Unknown;
            if (sReceiverStatusString.Equals("W"))
            {
                receiverStatus = Receiver_Mode.Wideband;
            }
            else if (sReceiverStatusString.Equals("E"))
            {
                receiverStatus = Receiver_Mode.Tone;
            }
            else if (sReceiverStatusString.Equals("D"))
            {
                receiverStatus = Receiver_Mode.Disabled;
            }
            return receiverStatus;
        }

        /// <summary>
        /// If transceiver is not GDT, attempt to translate response to native UDB
        /// only CPC command.
        /// </summary>
        /// <param name="sPotentialCPCReply"></param>
        /// <returns></returns>
        protected string TranslateCPCtoCompattReply(string sPotentialCPCReply)
        {
            // For non-GDT transceivers, everything from the first '[' on is cut and a line end
            // added. Translation, however, is tried on the original reply, so the cut text is
            // returned only when translation fails.
            string sTempReply = sPotentialCPCReply;
            string sResult = string.Empty;
            
            if (Compatt_Command.IsGDTTransceiver(GetTransceiver()) == false)
            {
                if (sTempReply.Contains("["))
                {
                    sTempReply = sTempReply.Substring(0, sTempReply.IndexOf('['));
                    sTempReply += "\r\n";
                }


                if (CPCTranslationInterface.CPCCommandToCompattCommand(sPotentialCPCReply, ref sResult) == CPCTranslationInterface.Result.SUCCESS)
                {
                    sTempReply = sResult;
                }

            }
            return sTempReply;
        }

        protected Beacon_Base GetBeacon()
        {
            return m_iBeacon;
        }

        protected ITransceiver GetTransceiver()
        {
            return m_iTelemetryDevice;
        }

        internal void PublishCompattEvent(DeviceEvents eventID, List<string> Params)
        {
            if (m_iBeacon != null)
            {
                m_iBeacon.PublishEvent(eventID, Params);
            }
        }

        protected InstrumentTime ReceiveTime
        {
            get { return m_ReceivedTime; }
        }

        public List<IDataItem> CommandResultList
        {
            get { return m_CommandResultList; }
            set { m_CommandResultList = value; }
        }

        /// <summary>
        /// Gives the address to expect in replies. In legacy mode it is the configured address plus
        /// 3200, e.g. 7 becomes 3207; otherwise it is the address itself.
        /// </summary>
        protected int GetAddress()
        {
            int iAddress = int.MinValue;

            if (IsLegacyMode())
            {
                iAddress = GetBeacon().CurrentSettings.Address.Value + 3200;
            }
            else
            {
                iAddress = GetBeacon().CurrentSettings.Address.Value;
            }
            return iAddress;
        }

        public bool IsLegacyMode()
        {
            // In this case legacy support means do NOT attempt to translate the reply
            return m_bLegacySupport;
        }

        /// <summary>
        /// Uses only the first C: field. A reply with no such field, or with a number that does not
        /// parse, is not for this beacon.
        /// </summary>
        protected bool IsForThisBeacon(string sTelemetry)
        {
            bool bForThisBeacon = false;

            if (m_AdressParser.IsMatch(sTelemetry))
            {
                int nAddress = 0;
                if (int.TryParse(m_AdressParser.Match(sTelemetry).Groups["Address"].Value, out nAddress) == true)
                {
                    if (nAddress == GetAddress())
                    {
                        bForThisBeacon = true;
                    }
                }
            }
            return bForThisBeacon;
        }

        /// <summary>
        /// Allows at most one whitespace character between C: and the digits.
        /// </summary>
        public static Regex m_AdressParser = new Regex(@"C:\s?(?<Address>\d+)",
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    }
