namespace TypeIVCommandSet
{
	using System;
	using System.Globalization;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using Ixmebex.ApplicationSettings;
	using Ixmebex.Communication;
	using Ixmebex.DeviceManager.BeaconInterface;
	using Ixmebex.DeviceManager.Interface;
	using Ixmebex.DeviceManager.TransceiverInterface;
	using Ixmebex.Environmental;
	using Ixmebex.Helpers;
	using Ixmebex.Observations;

	public class SENS_Command : _TypeIV_Command
	{
		// SENS cmd has had added the requirement of waiting for sensor warmup.

		private const int m_nWorstCaseSensorWarmUpTimeSeconds = 25;
		private static int s_nTemperatureMaxAgeSeconds;
		private static int s_nPressureMaxAgeSeconds;
		private static int s_nSoundVelocityMaxAgeSeconds;
		private static int s_nInclinometerMaxAgeSeconds;
		private static int s_nHeadingRollPitchMaxAgeSeconds;
		private IBeaconSensorObs beaconSensorObs;

		public int WorstCaseSensorWarmUpTimeSeconds
		{
			get
			{
				int iTimeToUse = SENS_Command.m_nWorstCaseSensorWarmUpTimeSeconds;
				if(this.MaxWarmupWaitSeconds != null)
				{
					if(SENS_Command.m_nWorstCaseSensorWarmUpTimeSeconds > this.MaxWarmupWaitSeconds.Value)
					{
						//Allow timeout to be overridden by QC
						iTimeToUse = this.MaxWarmupWaitSeconds.Value;
					}
				}

				return iTimeToUse;
			}
		}

		public int? MaxWarmupWaitSeconds { get; set; }

		static SENS_Command()
		{
			s_nTemperatureMaxAgeSeconds = 10;
			s_nPressureMaxAgeSeconds = 10;
			s_nSoundVelocityMaxAgeSeconds = 10;
			s_nInclinometerMaxAgeSeconds = 15;
			s_nHeadingRollPitchMaxAgeSeconds = 10;

			ApplicationSerializer s = ApplicationSerializer.Open(false);
			if (s != null)
			{
				SENS_Command.s_nTemperatureMaxAgeSeconds = int.Parse(s.GetSettingsData("DeviceManager", "SENSCommandTemperatureMaxAge", "10"));
				SENS_Command.s_nPressureMaxAgeSeconds = int.Parse(s.GetSettingsData("DeviceManager", "SENSCommandPressureMaxAge", "10"));
				SENS_Command.s_nSoundVelocityMaxAgeSeconds = int.Parse(s.GetSettingsData("DeviceManager", "SENSCommandSoundVelocityMaxAge", "10"));
				SENS_Command.s_nInclinometerMaxAgeSeconds = int.Parse(s.GetSettingsData("DeviceManager", "SENSCommandInclinometerMaxAge", "15"));
				SENS_Command.s_nHeadingRollPitchMaxAgeSeconds = int.Parse(s.GetSettingsData("DeviceManager", "SENSCommandHeadingRollPitchMaxAge", "10"));
			}
		}

		public SENS_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, bool bGyroEnableDisable = false, bool bWaitForWarmup = true)
			: base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
		{
			this.m_bGyroEnableDisable = bGyroEnableDisable;
			this.m_Beacon = iBeacon;
			this.m_nRetries = 1;
			this.m_bWaitForWarmup = bWaitForWarmup;
		}

		public override void Parse(string sData)
		{
			this.DecodeReply(sData, PCInstrumentTime.Now);
		}

		protected override void PublishCommandInformation()
		{
			this.PublishCommandEvent(DeviceEvents.CommandSentSendToOtherProtocol, "");
		}

		protected override string GetCommandMnemonic()
		{
			return "<SENS:";
		}

		public override string CreateCommand()
		{
			string sCommand = this.GetCommandMnemonic();

			this.FormatLocalAndCheckForWakeup(ref sCommand, false);

			if(!this.IsLocalCommand)
			{
				BeaconProperties o = this.m_Beacon.GetCurrentSettings();
				if(o is GyroCompatt6Properties && this.m_bGyroEnableDisable)
				{
					m_nRetries = 3;
					GyroCompatt6Properties compatt6 = (GyroCompatt6Properties)o;

					if(compatt6.SensorUpdatesEnabled)
					{
						sCommand += ",PWR;ON;";
						sCommand += "HRP";
					}
					else
					{
						sCommand += ",PWR;OFF;";
						sCommand += "HRP";
					}
				}

				if(this.m_bWaitForWarmup)
				{
					this.m_nAdditionalTimeout_ms = this.WorstCaseSensorWarmUpTimeSeconds * 1000;
					if(this.m_Beacon.GetCurrentSettings().TransmitTelemetrySpeed != Transmit_Telemetry.Acoustic_Deterrent)
					{
						sCommand += ",SWT" + WorstCaseSensorWarmUpTimeSeconds.ToString();
					}
				}
			}

			return sCommand;
		}

		private static Regex TemperatureParse = new Regex(@"(,T(?<Temperature>[+|-]?[0-9]*\.?[0-9]+))(;AG(?<Age>\d+))?(;ER(?<Error>\d))?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		private static Regex PressureParse = new Regex(@"(,PR(?<Pressure>[0-9]*\.?[0-9]+))(;AG(?<Age>\d+))?(;ER(?<Error>\d))?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		private static Regex InclinometerParse = new Regex(@",INC(?<InclinometerRoll>[+|-][0-9]*\.?[0-9]+)(?<InclinometerPitch>[+|-][0-9]*\.?[0-9]+)(;AG(?<Age>\d+))?(;ER(?<Error>\d))?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		private static Regex SoundVelocityParse = new Regex(@"(,SV(?<SoundVelocity>[0-9]*\.?[0-9]+))(;AG(?<Age>\d+))?(;ER(?<Error>\d))?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		private static Regex HRPParse = new Regex(@"(,HRP(?<Heading>[+|-][0-9]*\.?[0-9]+) (?<Roll>[+|-][0-9]*\.?[0-9]+) (?<Pitch>[+|-][0-9]*\.?[0-9]+)) (;AG(?<Age>\d+))?(;ER(?<Error>\d))?", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		private static Regex GyroSettledParse = new Regex(@"(?<Settling>UNSETTLED)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

		private IBeacon m_Beacon;

		private bool m_bWaitForWarmup = true;

		private bool m_bGyroEnableDisable;

		public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
		{
			bool bDecodedOK = false;

			bool bValidTemperature = false;
			bool bValidPressure = false;
			bool bValidInc = false;
			bool bValidHeading = false;
			bool bValidSoundSpeed = false;
			int iAgeSeconds = 0;
			int iError = 0;

			List<IDataItem> sensorData = new List<IDataItem>();
			Beacon_Base beacon = this.m_Beacon as Beacon_Base;

			if (base.DecodeReply(sReply, TimeStamp) && !sReply.Contains("<")) // detect repeat re-send
			{
				var sReplyItems = SplitReplies(sReply, "SENS");
				foreach (string s in sReplyItems)
				{
					if (CheckReplyPayload(s) == PayloadContent.Ok)
					{
						int iReplyingAddress = -1;
						int iReplyAddress = -1;

						if (_TypeIV_Command.GetAddress(s, ref iReplyAddress))
						{
							if (this.IsLocalCommand)
							{
								iReplyingAddress = this.Transceiver.Address;
							}
							else
							{
								iReplyingAddress = this.Beacon.Address.Value;
							}

							if (iReplyAddress == iReplyingAddress)
							{
								bDecodedOK = true;

								if (!IsLocalCommand)
								{
									this.beaconSensorObs = new BeaconSensorObs();
									this.beaconSensorObs.TimeStamp = PCInstrumentTime.Now;
									this.beaconSensorObs.SourceUID = this.GetDeviceUID();

									if (iReplyAddress != -1)
									{
										this.beaconSensorObs.BeaconAddress = iReplyAddress;
									}
								}

								//ETemperature
								if (SENS_Command.TemperatureParse.IsMatch(s))
								{
									Match temperatureMatch = SENS_Command.TemperatureParse.Match(s);
									double dTemperature = 0;
									if (!double.TryParse(temperatureMatch.Groups["Temperature"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dTemperature))
									{
										bValidTemperature = true;
									}

									bool bValid = true;
									if (int.TryParse(temperatureMatch.Groups["Age"].Value, out iAgeSeconds) && iAgeSeconds >= SENS_Command.s_nTemperatureMaxAgeSeconds)
									{
										bValid = false;
									}

									if (int.TryParse(temperatureMatch.Groups["Error"].Value, out iError) && iError != 0)
									{
										bValid = false;
										bValidTemperature = true;
									}

									ITemperatureObs newTemperatureObs = new TemperatureObs();
									newTemperatureObs.Temperature = dTemperature;
									newTemperatureObs.Valid = (bValid && !bValidTemperature);
									newTemperatureObs.TimeStamp = PCInstrumentTime.Now;
									newTemperatureObs.SourceUID = this.GetDeviceUID();

									if (!IsLocalCommand)
									{
										if (this.m_Beacon != null)
										{
											this.beaconSensorObs.TemperatureRequested = true;
											this.beaconSensorObs.Temperature = dTemperature;
											this.beaconSensorObs.TemperatureValid = bValid;
											this.m_Beacon.GetCurrentSettings().MostRecentTemperatureObs = newTemperatureObs;
										}
									}

									sensorData.Add(newTemperatureObs);
								}

								//pressure
								if (SENS_Command.PressureParse.IsMatch(s))
								{
									Match pressureMatch = SENS_Command.PressureParse.Match(s);
									double dPressure = 0;
									if (!double.TryParse(pressureMatch.Groups["Pressure"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dPressure))
									{
										bValidPressure = true;
									}

									bool bValid = true;

									if (int.TryParse(pressureMatch.Groups["Error"].Value, out iError) && iError != 0)
									{
										bValid = false;
										bValidPressure = true;
									}

									double dPressDepth = Converters.ConvertPressureToDepth(dPressure, Converters.PressureUnit.Bar, true);

									IDepthObs newDepthReading = new DepthObs();
									if (this.m_Beacon != null)
									{
										BeaconProperties beaconProperties = this.Beacon.GetCurrentSettings();
										dPressDepth -= beaconProperties.DepthSensorOffset;
										newDepthReading.SD = beaconProperties.DepthSensorStdDev;
									}

									if (int.TryParse(pressureMatch.Groups["Age"].Value, out iAgeSeconds) && iAgeSeconds >= SENS_Command.s_nPressureMaxAgeSeconds)
									{
										bValid = false;
									}

									newDepthReading.Depth = dPressDepth;
									newDepthReading.Valid = (bValid && !bValidPressure);
									newDepthReading.TimeStamp = PCInstrumentTime.Now;
									newDepthReading.SourceUID = this.GetDeviceUID();

									if(!this.IsLocalCommand)
									{
										if(this.m_Beacon != null)
										{
											this.beaconSensorObs.DepthRequested = true;
											this.beaconSensorObs.Depth = dPressDepth;
											this.beaconSensorObs.DepthValid = bValid;

											this.m_Beacon.GetCurrentSettings().MostRecentDepthSensorReading = newDepthReading;
										}
									}

									sensorData.Add(newDepthReading);
								}

								//Sound Velocity
								if (SENS_Command.SoundVelocityParse.IsMatch(s))
								{
									Match result = SENS_Command.SoundVelocityParse.Match(s);
									double dSoundVelocity = 0;

									if (!double.TryParse(result.Groups["SoundVelocity"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dSoundVelocity))
									{
										bValidSoundSpeed = true;
									}

									bool bValid = true;

									if (int.TryParse(result.Groups["Error"].Value, out iError) && iError != 0)
									{
										bValid = false;
										bValidSoundSpeed = true;
									}

									if (int.TryParse(result.Groups["Age"].Value, out iAgeSeconds) && iAgeSeconds >= SENS_Command.s_nSoundVelocityMaxAgeSeconds)
									{
										bValid = false;
									}

									ISoundSpeedObs newSoundSeedObs = new SoundSpeedObs();
									newSoundSeedObs.Speed = dSoundVelocity;
									newSoundSeedObs.TimeStamp = PCInstrumentTime.Now;
									newSoundSeedObs.SourceUID = this.GetDeviceUID();
									newSoundSeedObs.ValidSpeed = (bValid && !bValidSoundSpeed);

									if(!this.IsLocalCommand)
									{
										if(this.m_Beacon != null)
										{
											this.beaconSensorObs.SoundSpeedRequested = true;
											this.beaconSensorObs.SoundSpeed = dSoundVelocity;
											this.beaconSensorObs.SoundSpeedValid = bValid;

											this.m_Beacon.GetCurrentSettings().MostRecentSoundSpeedObs = newSoundSeedObs;
										}
									}

									sensorData.Add(newSoundSeedObs);
								}

								//Inclinometer
								if (SENS_Command.InclinometerParse.IsMatch(s))
								{
									Match inclinometerMatch = SENS_Command.InclinometerParse.Match(s);
									double dInc_Roll = 0;
									if (!double.TryParse(inclinometerMatch.Groups["InclinometerRoll"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dInc_Roll))
									{
										bValidInc = true;
									}

									double dInc_Pitch = 0;
									if (!double.TryParse(inclinometerMatch.Groups["InclinometerPitch"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dInc_Pitch))
									{
										bValidInc = true;
									}

									bool bValid = true;

									if (!string.IsNullOrEmpty(inclinometerMatch.Groups["Age"].Value) && int.TryParse(inclinometerMatch.Groups["Age"].Value, out iAgeSeconds) && iAgeSeconds > SENS_Command.s_nInclinometerMaxAgeSeconds)
									{
										bValid = false;
									}

									if (!string.IsNullOrEmpty(inclinometerMatch.Groups["Error"].Value) && int.TryParse(inclinometerMatch.Groups["Error"].Value, out iError) && iError != 0)
									{
										bValid = false;
										bValidInc = true;
									}

									IPitchRollObs newInclinoReading = new PitchRollObs();
									newInclinoReading.Roll = dInc_Roll;
									newInclinoReading.Pitch = dInc_Pitch;

									if (this.IsLocalCommand)
									{
										newInclinoReading.AttitudeType = AttitudeType.Directly_Measured;
									}
									else
									{
										// IF each beacon knew their orientation then it could be treated as measured
										newInclinoReading.AttitudeType = AttitudeType.Indirectly_Measured;
									}

									newInclinoReading.RollValid = bValid && !bValidInc;
									newInclinoReading.PitchValid = bValid && !bValidInc;

									newInclinoReading.TimeStamp = PCInstrumentTime.Now;
									newInclinoReading.SourceUID = this.GetDeviceUID();


									if(!this.IsLocalCommand)
									{
										if(this.m_Beacon != null)
										{
											this.beaconSensorObs.Pitch = dInc_Pitch;
											this.beaconSensorObs.Roll = dInc_Roll;
											this.beaconSensorObs.PitchValid = bValid;
											this.beaconSensorObs.RollValid = bValid;
											this.beaconSensorObs.PitchRequested = true;
											this.beaconSensorObs.RollRequested = true;
											this.beaconSensorObs.AttitudeType = AttitudeType.Indirectly_Measured;
										}
									}

									sensorData.Add(newInclinoReading);
								}

								if (SENS_Command.HRPParse.IsMatch(s))
								{
									Match HRPMatch = SENS_Command.HRPParse.Match(s);

									if (this.m_bGyroEnableDisable)
									{
										bValidTemperature = false;
										bValidInc = false;
										bValidHeading = false;
										bValidPressure = false;
										bValidSoundSpeed = false;
									}

									double dHeading = 0;
									double dRoll = 0;
									double dPitch = 0;

									if (!double.TryParse(HRPMatch.Groups["Heading"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dHeading))
									{
										bValidHeading = true;
									}

									if (!double.TryParse(HRPMatch.Groups["Roll"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dRoll))
									{
										bValidHeading = true;
									}

									if (!double.TryParse(HRPMatch.Groups["Pitch"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dPitch))
									{
										bValidHeading = true;
									}

									bool bValid = true;

									if (int.TryParse(HRPMatch.Groups["Error"].Value, out iError) && iError != 0)
									{
										bValid = false;
										bValidHeading = true;
									}

									IPitchRollHeadingObs newSC6Reading = new PitchRollHeadingObs();

									this.UpdateGyroStatusAndAlarms(s);

									if (int.TryParse(HRPMatch.Groups["Age"].Value, out iAgeSeconds) && iAgeSeconds >= SENS_Command.s_nHeadingRollPitchMaxAgeSeconds)
									{
										bValid = false;
									}

									newSC6Reading.Roll = dRoll;
									newSC6Reading.Pitch = dPitch;
									newSC6Reading.Heading = dHeading;
									newSC6Reading.HeadingType = HeadingType.Magnetic;
									if (this.IsLocalCommand)
									{
										newSC6Reading.AttitudeType = AttitudeType.Directly_Measured;
									}
									else
									{
										// IF each beacon knew their orientation then it could be treated as measured
										newSC6Reading.AttitudeType = AttitudeType.Indirectly_Measured;
									}
									newSC6Reading.RollValid = bValid && !bValidHeading;
									newSC6Reading.PitchValid = bValid && !bValidHeading;
									newSC6Reading.HeadingValid = bValid && !bValidHeading;
									newSC6Reading.SourceUID = this.GetDeviceUID();
									newSC6Reading.TimeStamp = PCInstrumentTime.Now;

									if(!this.IsLocalCommand)
									{
										if(this.m_Beacon != null)
										{
											this.beaconSensorObs.Pitch = dPitch;
											this.beaconSensorObs.Roll = dRoll;
											this.beaconSensorObs.Heading = dHeading;
											this.beaconSensorObs.PitchValid = bValid;
											this.beaconSensorObs.RollValid = bValid;
											this.beaconSensorObs.HeadingValid = bValid;
											this.beaconSensorObs.PitchRequested = true; 
											this.beaconSensorObs.RollRequested = true;
											this.beaconSensorObs.HeadingRequested = true;
											this.beaconSensorObs.AttitudeType = AttitudeType.Indirectly_Measured;
											this.m_Beacon.GetCurrentSettings().MostRecentPitchRollHeadingSensorReading = newSC6Reading;
										}
									}

									sensorData.Add(newSC6Reading);
								}

								if(!IsLocalCommand)
								{
									if(this.m_Beacon != null)
									{
										sensorData.Add(this.beaconSensorObs);
									}
								}

								if (this.m_bGyroEnableDisable)
								{
									bValidTemperature = false;
									bValidInc = false;
									bValidHeading = false;
									bValidPressure = false;
									bValidSoundSpeed = false;
								}

								if (sensorData.Count > 0)
								{
									DeviceObservationEventArgs dtea = new DeviceObservationEventArgs(sensorData);
									if (this.IsLocalCommand)
									{
										this.Transceiver.BroadcastObservations(dtea);
									}
									else
									{
										this.Beacon.GetCurrentSettings().SensorObservationsForRemoteRequest = this.beaconSensorObs;
										this.Beacon.BroadcastObservations(dtea);
									}
								}

								if(beacon != null)
								{
									beacon.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(beacon.GetDeviceInstanceUID(), beacon.GetPropertiesCopy()));
								}
							}
						}
					}
				}
			}

			this.CommandResultList = sensorData;
			return bDecodedOK;
		}


        private void UpdateGyroStatusAndAlarms(string sReply)
        {
            Beacon_Base beacon = this.m_Beacon as Beacon_Base;
            if (beacon != null)
            {
				string sStatus = string.Empty;

				if (GyroSettledParse.IsMatch(sReply))
				{
					if (GyroSettledParse.Match(sReply).Value == "UNSETTLED")
					{
						beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.AttitudeSensorNotSettled, Ixmebex.Communication.DeviceAlarmState.Active);
						beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.AttitudeSensorNotReporting, Ixmebex.Communication.DeviceAlarmState.Clear);
						sStatus = "Unsettled";
					}
				}
				else if (SENS_Command.HRPParse.IsMatch(sReply))
				{
					Match result = SENS_Command.HRPParse.Match(sReply);

					int iAge = 0;

					if (int.TryParse(result.Groups["Age"].Value, out iAge))
					{
						if (iAge <= SENS_Command.s_nHeadingRollPitchMaxAgeSeconds)
						{
							beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.AttitudeSensorNotSettled, Ixmebex.Communication.DeviceAlarmState.Active);
							beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.AttitudeSensorNotReporting, Ixmebex.Communication.DeviceAlarmState.Active);
							sStatus = "On";
						}
						else
						{
							sStatus = "Old Data";
						}
					}

					int iError = 0;

					if (int.TryParse(result.Groups["Error"].Value, out iError) && iError != 0)
					{
						beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.AttitudeSensorNotReporting, Ixmebex.Communication.DeviceAlarmState.Active);
						beacon.PublishAlarm(Ixmebex.Communication.DeviceAlarms.AttitudeSensorNotSettled, Ixmebex.Communication.DeviceAlarmState.Clear);

                        if (this.m_bGyroEnableDisable)
                        {
                            sStatus = "On";
                        }
                        else
                        {
                            sStatus = "Off";
                        }
					}
				}

				if (beacon.CurrentSettings.GyroSensorStatus != sStatus)
				{
					beacon.CurrentSettings.GyroSensorStatus = sStatus;
				}
			}
        }

        public override string ToString()
		{
			return string.Format("Sensor Update");
		}
	}
}
