/*
 * Turns sensor observations from riser beacons into stored last readings, report events and alarm
 * state, as one part of ReferenceFrameManager. ProcessMonitoringObservations sorts each batch by
 * observation type and hands each item to a Process method. That method stores the reading on the
 * beacon's device frame, posts a text event when the riser profiling mode selects that beacon, and
 * then runs the matching Check method. Each Check method compares the stored reading with its
 * limits, moves a per-beacon status through a hysteresis state machine, and raises or clears the
 * matching alarm. The CheckAll methods rerun those checks over every riser beacon, and
 * CheckBOPToLFJ does the same for the tilt between the BOP and LFJ beacons.
 */
using System;

using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;
using System.Diagnostics.CodeAnalysis;

using Ixmebex.DeviceManager.ReportsInterface;

namespace Ixmebex.NReferenceFrame
{
	/// <summary>
	/// Implements interface IReferenceFrameManager.
	/// </summary>
	public partial class ReferenceFrameManager : Ixmebex.IArchive, IReferenceFrameManager
	{	
		#region Public methods

		/// <summary>
		/// Makes the beacon with this uid the LFJ end of the BOP-to-LFJ pair. A null uid, or one
		/// whose frame is not an IDeviceReferenceFrame, leaves no beacon promoted. Nothing happens
		/// when the current LFJ already has this uid.
		/// </summary>
		public void SetLFJBeacon(BeaconDeviceUID uid)
		{
			IDeviceReferenceFrame currentLFJ = GetLFJBeacon();
			IDeviceReferenceFrame newLFJ = null;

			if ( uid != null )
				newLFJ = GetReferenceFrame(uid) as IDeviceReferenceFrame;			

			// With no current LFJ this branch always runs, so passing null when none is set still
			// clears both alarms and fires the changed event. Both BOP-to-LFJ alarms are cleared
			// here because their status belongs to the pair being replaced.
			if ( currentLFJ == null || currentLFJ.GetUID() != uid )
			{
				ClearBOPToLFJCriticalAlarm();
				ClearBOPToLFJWarningAlarm();

				// Moves the riser profiling node type from the old LFJ to the new one. In Riser
				// profiling mode this node type also decides which beacons get reading report
				// events in the Process methods.
				if ( currentLFJ != null )
					currentLFJ.SetRiserProfilingNodeType(RiserProfilingNodeType.eNotRiserProfilingNode);

				if ( newLFJ != null )
					newLFJ.SetRiserProfilingNodeType(RiserProfilingNodeType.eRiserProfilingNode);

				// The event carries only the LFJ-changed field, so listeners must call
				// GetLFJBeacon to learn which beacon is now the LFJ.
				var rfmArgs	= new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.RFM_PF_LFJCHANGED);
				FireReferenceFrameManagerChanged(rfmArgs, true);
			}
		}

		/// <summary>
		/// Dispatches one batch. Items are classified with as-casts, so an item matching no handled
		/// interface is skipped without notice. Any exception from a handler is caught below, so it
		/// never reaches the caller.
		/// </summary>
		public void ProcessMonitoringObservations(System.Collections.Generic.IReadOnlyCollection<IDataItem> observations)
		{
			try
			{ 
				// the riser differential profile is sent as an observation where it's source uid is
				// that of the riser sensor.

				// note that we should look for IBeaconSensorObs differential profile observations first
				// as they are a specialised version of the IPitchRollObs, and hence would also get 
				// classified in the IPitchRollObs foreach loop, to avoid the existence of riser
				// profiling observations stopping other observations being processed
				bool differentialFound = false;
				// Runs on the whole batch before any single observation is handled by the loops
				// below.
				ProcessBeaconSensorObservation(observations);

				foreach (var observation in observations)
				{
					// Water current observations are handled in this first loop whatever else the
					// batch holds.
					var beaconSensorObs		= observation as IBeaconSensorObs;
					var waterCurrentObs		= observation as IWaterCurrentObs;

					if(beaconSensorObs != null)
					{
						ProcessBeaconSensorObs(beaconSensorObs);
						// One beacon sensor observation anywhere in the batch is enough to skip
						// every pitch/roll, heading, depth, temperature and sound speed item in
						// that batch, not just items from the same source.
						differentialFound = true;
					}
					else if (waterCurrentObs != null)
					{
						ProcessWaterCurrentObs(waterCurrentObs);
					}
				}

			  // if we are not dealing with the differential observatiosn then we are dealing with the 
			  // individual sensor observations, these are used by the bsm

			  if ( ! differentialFound )
			  {
				  foreach ( var observation in observations )
				  {
					  var pitchRollObs = observation as IPitchRollObs;
					  var depthObs = observation as IDepthObs;
					  var temperatureObs = observation as ITemperatureObs;
					  var soundSpeedObs = observation as ISoundSpeedObs;
					  var pitchRollHeadingObs = observation as IPitchRollHeadingObs;

					  // The heading type is tested before plain pitch/roll, so an observation
					  // implementing both goes only to the heading handler. The else-if chain lets
					  // each item reach at most one handler.
					  if (pitchRollHeadingObs != null)
					  {
						  ProcessPitchRollHeadingObs(pitchRollHeadingObs);
					  }
					  else if ( pitchRollObs != null )
					  {
						  ProcessPitchRollObs(pitchRollObs);
					  }
					  else if ( depthObs != null )
					  {
						  ProcessDepthObs(depthObs);
					  }
					  else if ( temperatureObs != null )
					  {
						  ProcessTemperatureObs(temperatureObs);
					  }
					  else if ( soundSpeedObs != null )
					  {
						  ProcessSoundSpeedObs(soundSpeedObs);
					  }
				  }
			  }
			}
			catch (Exception e)
			{
				// Items after the failing one in this batch are not processed; the next batch
				// starts afresh.
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		#endregion

		#region Private processing methods

		/// <summary>
		/// Stores a valid temperature on the source beacon, reports it when the profiling mode
		/// selects this beacon, then checks it against the temperature band. The frame comes from
		/// an as-cast with no null test, so a source that is not a device frame gives null and the
		/// first call on it throws, to be logged by ProcessMonitoringObservations.
		/// </summary>
		private void ProcessTemperatureObs(ITemperatureObs iTemperatureObs)
		{
			var deviceUID = iTemperatureObs.SourceUID as ReferenceFrameUID;
			IDeviceReferenceFrame drf = GetReferenceFrame(deviceUID) as
				IDeviceReferenceFrame;

			if (iTemperatureObs.Valid)
			{
				var temperature = iTemperatureObs.Temperature;
				drf.SetBeaconLastSensorReadingTemperature(temperature);

				if (GetRiserProfilingMode() != RiserProfilingMode.Off)
				{
					// Report filter: in Riser mode only beacons whose node type is not
					// eNotRiserProfilingNode are reported, and in All mode every beacon is. Any
					// other non-Off mode reports nothing but still runs the band check.
					if ((GetRiserProfilingMode() == RiserProfilingMode.Riser &&
					     drf.GetRiserProfilingNodeType() !=
					     RiserProfilingNodeType.eNotRiserProfilingNode) ||
					    GetRiserProfilingMode() == RiserProfilingMode.All)
					{
							var text = drf.GetName() +
							           " : Temperature=" +
							           temperature.ToString("F1");
							m_Tracker.RaiseEvent(40013,
								text);
					}

					// The band check is reached only while profiling is not Off, so this path
					// leaves a temperature alarm as it is in Off mode.
					CheckBSMTemperature(drf);
				}
			}
			else
			{
				var name = drf.GetName();
				// An invalid reading leaves the stored temperature unchanged and only posts an
				// event naming the beacon and the sensor; no band check runs.
				m_Tracker.RaiseEvent(40012, name, "Temperature");
			}
		}

		/// <summary>
		/// Same flow as the temperature handler, gated on ValidSpeed; the stored speed is what
		/// CheckBSMSoundSpeed later reads.
		/// </summary>
		private void ProcessSoundSpeedObs(ISoundSpeedObs iSoundSpeedObs)
		{
			var deviceUID =
				iSoundSpeedObs.SourceUID as ReferenceFrameUID;
			IDeviceReferenceFrame drf = GetReferenceFrame(deviceUID) as
				IDeviceReferenceFrame;

			if (iSoundSpeedObs.ValidSpeed)
			{
				var soundSpeed = iSoundSpeedObs.Speed;
				drf.SetBeaconLastSensorReadingSoundSpeed(soundSpeed);

				if (GetRiserProfilingMode() != RiserProfilingMode.Off)
				{
					if ((GetRiserProfilingMode() == RiserProfilingMode.Riser &&
					     drf.GetRiserProfilingNodeType() !=
					     RiserProfilingNodeType.eNotRiserProfilingNode) ||
					    GetRiserProfilingMode() == RiserProfilingMode.All)
					{
							var text = drf.GetName() +
							           " : SoundSpeed=" +
							           soundSpeed.ToString("F1");
							m_Tracker.RaiseEvent(40013,
								text);
					}

					CheckBSMSoundSpeed(drf);
				}
			}
			else
			{
				var name = drf.GetName();
				m_Tracker.RaiseEvent(40012, name, "Sound Speed");
			}
		}

		private void ProcessPitchRollHeadingObs(IPitchRollHeadingObs iPitchRollHeadingObs)
		{
			var deviceUID = iPitchRollHeadingObs.SourceUID as ReferenceFrameUID;
			IDeviceReferenceFrame drf = GetReferenceFrame(deviceUID) as
				IDeviceReferenceFrame;

			// Accepted when any one of heading, pitch or roll is valid. Pitch and roll are stored,
			// reported and checked only when both are flagged valid.
			if (iPitchRollHeadingObs.HeadingValid || iPitchRollHeadingObs.PitchValid
			                                   || iPitchRollHeadingObs.RollValid)
			{
				var pitch = iPitchRollHeadingObs.Pitch;
				var roll = iPitchRollHeadingObs.Roll;
				var heading = iPitchRollHeadingObs.Heading;
				var pitchRollValid = iPitchRollHeadingObs.PitchValid && iPitchRollHeadingObs.RollValid;

				drf.SetBeaconLastSensorReadingHeading(heading);
				if (pitchRollValid)
					drf.SetBeaconLastSensorReadingPitchRoll(pitch, roll);

				if (GetRiserProfilingMode() != RiserProfilingMode.Off)
				{
					if ((GetRiserProfilingMode() == RiserProfilingMode.Riser &&
					     drf.GetRiserProfilingNodeType() !=
					     RiserProfilingNodeType.eNotRiserProfilingNode) ||
						GetRiserProfilingMode() == RiserProfilingMode.All)
					{
						// Separate events, one per quantity, each formatted to one decimal
						// place.
						var text = drf.GetName() + " : Heading=" +
						           heading.ToString("F1");
						m_Tracker.RaiseEvent(40013,
							text);

						if (pitchRollValid)
						{
							text = drf.GetName() + " : Pitch=" +
							       pitch.ToString("F1");
							m_Tracker.RaiseEvent(40013,
								text);

							text = drf.GetName() + " : Roll=" +
							       roll.ToString("F1");
							m_Tracker.RaiseEvent(40013,
								text);
						}
					}

					// Only the beacon sensor band check runs here. The riser threshold check is
					// reached only from plain pitch/roll observations.
					if (pitchRollValid)
						CheckBSMAngle(drf);
				}
			}
			else
			{
				var name = drf.GetName();
				m_Tracker.RaiseEvent(40012, name, "Pitch / Roll");
			}
		}

		/// <summary>
		/// Same store-report-check flow as the temperature handler, for depth.
		/// </summary>
		private void ProcessDepthObs(IDepthObs iDepthObs)
		{
			var deviceUID = iDepthObs.SourceUID as ReferenceFrameUID;
			IDeviceReferenceFrame drf = GetReferenceFrame(deviceUID) as
				IDeviceReferenceFrame;

			if (iDepthObs.Valid)
			{
				var depth = iDepthObs.Depth;
				drf.SetBeaconLastSensorReadingDepth(depth);
				if (GetRiserProfilingMode() != RiserProfilingMode.Off)
				{
						if ((GetRiserProfilingMode() == RiserProfilingMode.Riser &&
						     drf.GetRiserProfilingNodeType() !=
						     RiserProfilingNodeType.eNotRiserProfilingNode) ||
						    GetRiserProfilingMode() == RiserProfilingMode.All)
						{
							var text = drf.GetName() + " : Depth=" +
							           depth.ToString("F1");
							m_Tracker.RaiseEvent(40013,
								text);
						}
				}

				// Unlike the other handlers, CheckBSMDepth runs for every valid depth even with
				// profiling Off. It then finds the mode Off and clears a depth alarm that was left
				// set.
				CheckBSMDepth(drf);
			}
			else
			{
				var name = drf.GetName();
				m_Tracker.RaiseEvent(40012, name, "Depth");
			}
		}

		/// <summary>
		/// Stores uncorrected pitch and roll, reports them when the beacon is the BOP or LFJ, then
		/// runs both tilt checks against the new values.
		/// </summary>
		private void ProcessPitchRollObs(IPitchRollObs iPitchRollObs)
		{
			var deviceUID = iPitchRollObs.SourceUID as ReferenceFrameUID;
			IDeviceReferenceFrame drf = GetReferenceFrame(deviceUID) as
				IDeviceReferenceFrame;
			// the pitch roll obs coming from the modem is the uncorrected pitch and roll
			// so we just store it and use and use as appropriate
			if (iPitchRollObs.PitchRollValid)
			{
				var pitch = iPitchRollObs.Pitch;
				var roll = iPitchRollObs.Roll;
				drf.SetBeaconLastSensorReadingPitchRoll(pitch, roll);

				// BOP and LFJ readings are reported to three decimals, finer than the one-decimal
				// profiling reports. The BOP test comes first, so a beacon that is both BOP and
				// LFJ is reported as BOP only.
				if (GetBOPToLFJMonitoringEnabled())
				{
					var bopBeacon = GetBOPBeacon();
					var lfjBeacon = GetLFJBeacon();

					if ( bopBeacon != null && bopBeacon.GetUID() == deviceUID )
					{
						var bopPitchRollText = "BOP : Pitch=" + pitch.ToString("F3") + " Roll=" + roll.ToString("F3");
						m_Tracker.RaiseEvent(40013, bopPitchRollText);
					}
					else if ( lfjBeacon != null && lfjBeacon.GetUID() == deviceUID )
					{
						var lfjPitchRollText = "LFJ : Pitch=" + pitch.ToString("F3") + " Roll=" + roll.ToString("F3");
						m_Tracker.RaiseEvent(40013, lfjPitchRollText);
					}
				}

				// Both checks read the stored pitch and roll, so the store above must come first.
				// The riser threshold check runs before the beacon sensor band check.
				CheckRiserAngle(drf); 
				CheckBSMAngle(drf); 
			}
			else
			{
				var name = drf.GetName();
				// The label here has no spaces around the slash, unlike the heading handler's
				// label.
				m_Tracker.RaiseEvent(40012, name, "Pitch/Roll");
			}
		}

	
		#endregion

		#region Public processing methods

		/// <summary>
		/// Re-evaluates the tilt band for every riser beacon from its stored readings, with no new
		/// observation needed. Each item is cast with as and passed on unchecked, so an item that
		/// is not an IDeviceReferenceFrame gives null to CheckBSMAngle.
		/// </summary>
		public void CheckAllBSMAngles()
		{
			var reflist = GetDepthOrderedRiserBeacons(false);

			foreach (var deviceReferenceFrame in reflist)
			{
				var drf = deviceReferenceFrame as IDeviceReferenceFrame;
				CheckBSMAngle(drf);
				
			}
		}

		/// <summary>
		/// Same sweep as CheckAllBSMAngles, for the depth band.
		/// </summary>
		public void CheckAllBSMDepths()
		{
			var reflist = GetDepthOrderedRiserBeacons(false);

			foreach (var deviceReferenceFrame in reflist)
			{
				var drf = deviceReferenceFrame as IDeviceReferenceFrame;
				CheckBSMDepth(drf);
			}

		}

		/// <summary>
		/// Same sweep as CheckAllBSMAngles, for the temperature band.
		/// </summary>
		public void CheckAllBSMTemperatures()
		{
			var reflist = GetDepthOrderedRiserBeacons(false);

			foreach (var deviceReferenceFrame in reflist)
			{
				var drf = deviceReferenceFrame as IDeviceReferenceFrame;
				CheckBSMTemperature(drf);
			}

		}

		/// <summary>
		/// Same sweep as CheckAllBSMAngles, for the sound speed band.
		/// </summary>
		public void CheckAllBSMSoundSpeeds()
		{
			var reflist = GetDepthOrderedRiserBeacons(false);

			foreach (var deviceReferenceFrame in reflist)
			{
				var drf = deviceReferenceFrame as IDeviceReferenceFrame;
				CheckBSMSoundSpeed(drf);
			}
		}

		/// <summary>
		/// Two-sided band check on beacon tilt. The band is the beacon's calibrated tilt plus or
		/// minus the global delta angle. The result is held in the beacon's own tilt status and
		/// alarm, kept apart from the riser threshold status that CheckRiserAngle uses.
		/// </summary>
		public void CheckBSMAngle(IDeviceReferenceFrame iUpdatedDRF)
		{
			if (GetRiserProfilingMode() != RiserProfilingMode.Off &&
			    GetBeaconSensorMonitoringDeltaAngleEnabled())
			{
				// we need to raise an alarm if any of the following conditions are met
				//
				// - the riser angle is over the calibrated tilt plus the delta angle
				// - the riser angle is under the calibrated tilt minus the delta angle

				// raw pitch and roll
				var rolloffset = iUpdatedDRF.GetRiserProfilingRollOffset();
				var pitchoffset = iUpdatedDRF.GetRiserProfilingPitchOffset();
				var rawpitch =
					iUpdatedDRF.GetBeaconLastSensorReadingPitch();
				var rawroll = iUpdatedDRF.GetBeaconLastSensorReadingRoll();
				// Offsets are subtracted from the raw readings before the convention correction,
				// so they are taken in raw sensor axes.
				var pitch = rawpitch - pitchoffset;
				var roll = rawroll - rolloffset;
				// Roll and pitch go by ref, so the tilt below uses the corrected values. It is
				// their root-sum-square, so it is never negative and the sign of either is lost.
				// For example, corrected roll 0.6 and pitch 0.8 give tilt 1.0.
				CorrectRollPitchForIxmebexSensorConvention(ref roll, ref pitch);

				// and from that the total tilt.
				var tilt = Math.Sqrt(roll*roll + pitch*pitch);

				// check if over or under

				var threshold =
					iUpdatedDRF.
						GetBeaconSensorMonitoringCalibratedTilt() +
					GetBeaconSensorMonitoringDeltaAngle();

				// For example, calibrated tilt 2.0 and delta 0.5 give a band of 1.5 to 2.5. A
				// delta of zero shrinks the band to a single value, so every other tilt counts as
				// outside.
				var lowThreshold =
					iUpdatedDRF.
						GetBeaconSensorMonitoringCalibratedTilt() -
					GetBeaconSensorMonitoringDeltaAngle();

				// A reading needs only to step outside the band to enter Error. To leave Error it
				// must come back inside by more than the dead band. With the band above, the
				// status returns to Warning only for tilt strictly between 1.7 and 2.3, so a
				// reading hovering at an edge cannot toggle the alarm on every update.
				var deadBand = 0.2; // lets have a 0.2 degree dead band

				// update the threshold and capture the status

				var tiltStatus = iUpdatedDRF.GetBeaconSensorMonitoringTiltStatus();

				// Warning is the in-band state and Error the out-of-band state. A status other
				// than these three is left unchanged, and then neither alarm call below runs.
				if (tiltStatus == DifferentialTiltStatus.eDifferentialTiltWarning)
				{
					if(tilt > threshold || tilt < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringTiltStatus(
							DifferentialTiltStatus.eDifferentialTiltError);
				}
				else if(tiltStatus == DifferentialTiltStatus.eDifferentialTiltError)
				{
					if(tilt < (threshold - deadBand) && tilt > (lowThreshold + deadBand))
						iUpdatedDRF.SetBeaconSensorMonitoringTiltStatus(
							DifferentialTiltStatus.eDifferentialTiltWarning);
				}
				else if(tiltStatus == DifferentialTiltStatus.eDifferentialTiltNoStatus)
				{
					// From NoStatus, a tilt exactly equal to either edge matches neither test, so
					// the status stays NoStatus and no alarm action follows.
					if(tilt > threshold || tilt < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringTiltStatus(
							DifferentialTiltStatus.eDifferentialTiltError);
					else if(tilt < threshold && tilt > lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringTiltStatus(
							DifferentialTiltStatus.eDifferentialTiltWarning);
				}
				
				// check if we are not ok and raise an alarm
				if (iUpdatedDRF.GetBeaconSensorMonitoringTiltStatus() ==
				    DifferentialTiltStatus.eDifferentialTiltError)
					RaiseBeaconSensorMonitoringAngleAlarm(iUpdatedDRF);
				else if (iUpdatedDRF.GetBeaconSensorMonitoringTiltStatus() ==
				         DifferentialTiltStatus.eDifferentialTiltWarning)
					ClearBeaconSensorMonitoringAngleAlarm(iUpdatedDRF);
			}
			else if (iUpdatedDRF.GetBeaconSensorMonitoringAngleAlarmSet())
			{
				// With profiling Off or the delta check disabled, a set alarm is cleared but the
				// stored tilt status is kept, so the next enabled check resumes from it.
				ClearBeaconSensorMonitoringAngleAlarm(iUpdatedDRF);
			}
		}

		/// <summary>
		/// Same hysteresis as CheckBSMAngle, applied to the last stored depth with a 1 m dead band.
		/// For example, calibrated 100 m and delta 5 m give a band of 95 to 105 m. Error is entered
		/// above 105 or below 95, and left only between 96 and 104.
		/// </summary>
		public void CheckBSMDepth(IDeviceReferenceFrame iUpdatedDRF)
		{
			if (GetRiserProfilingMode() != RiserProfilingMode.Off &&
			    GetBeaconSensorMonitoringDeltaDepthEnabled())
			{
				// we need to raise an alarm if any of the following conditions are met
				//
				// - the riser depth is over the calibrated depth plus the delta depth
				// - the riser depth is under the calibrated depth minus the delta depth

				var lastBeaconSensorReadingDepth =
					iUpdatedDRF.GetBeaconLastSensorReadingDepth();

				var threshold =
					iUpdatedDRF.GetBeaconSensorMonitoringCalibratedDepth() +
					GetBeaconSensorMonitoringDeltaDepth();

				var lowThreshold =
					iUpdatedDRF.GetBeaconSensorMonitoringCalibratedDepth() -
					GetBeaconSensorMonitoringDeltaDepth();

				var deadBand = 1; // lets have a 1 m dead band

				var depthStatus =
					iUpdatedDRF.GetBeaconSensorMonitoringDepthStatus();

				if (depthStatus ==
				    DifferentialDepthStatus.eDifferentialDepthWarning)
				{
					if (lastBeaconSensorReadingDepth > threshold || lastBeaconSensorReadingDepth < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringDepthStatus(
							DifferentialDepthStatus.eDifferentialDepthError);
				}
				else if(depthStatus ==
				        DifferentialDepthStatus.eDifferentialDepthError)
				{
					if (depthStatus ==
					    DifferentialDepthStatus.
					    eDifferentialDepthError)
					{
						if (lastBeaconSensorReadingDepth < threshold - deadBand &&
						    lastBeaconSensorReadingDepth > lowThreshold + deadBand)
							iUpdatedDRF.SetBeaconSensorMonitoringDepthStatus(
								DifferentialDepthStatus
									.eDifferentialDepthWarning);
					}
				}
				else if(depthStatus == DifferentialDepthStatus.eDifferentialDepthNoStatus)
				{
					// As with tilt, a depth exactly on an edge leaves NoStatus in place and
					// triggers no alarm action.
					if(lastBeaconSensorReadingDepth > threshold || lastBeaconSensorReadingDepth < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringDepthStatus(DifferentialDepthStatus.eDifferentialDepthError);
					else if(lastBeaconSensorReadingDepth < threshold && lastBeaconSensorReadingDepth > lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringDepthStatus(DifferentialDepthStatus.eDifferentialDepthWarning);
				}


				// check if we are not ok and raise an alarm
				if (iUpdatedDRF.GetBeaconSensorMonitoringDepthStatus() ==
				    DifferentialDepthStatus.eDifferentialDepthError)
					RaiseBeaconSensorMonitoringDepthAlarm(iUpdatedDRF);
				else if (iUpdatedDRF.GetBeaconSensorMonitoringDepthStatus() ==
				         DifferentialDepthStatus.eDifferentialDepthWarning)
					ClearBeaconSensorMonitoringDepthAlarm(iUpdatedDRF);
			}
			else if (iUpdatedDRF.GetBeaconSensorMonitoringDepthAlarmSet())
			{
				// Clears only the alarm; the depth status stays as it was.
				ClearBeaconSensorMonitoringDepthAlarm(iUpdatedDRF);
			}
		}

		/// <summary>
		/// Same hysteresis with a 0.2 dead band. For example, calibrated 4.0 and delta 1.0 give a
		/// band of 3.0 to 5.0. Error is entered outside it and left only for readings strictly
		/// between 3.2 and 4.8.
		/// </summary>
		public void CheckBSMTemperature(IDeviceReferenceFrame iUpdatedDRF)
		{
			if (GetRiserProfilingMode() != RiserProfilingMode.Off &&
				GetBeaconSensorMonitoringDeltaTemperatureEnabled())
			{
				// we need to raise an alarm if any of the following conditions are met
				//
				// - the riser temperature is over the calibrated temperature plus the delta temperature
				// - the riser temperature is under the calibrated temperature minus the delta temperature

				var lastBeaconSensorReadingTemperature =
					iUpdatedDRF.GetBeaconLastSensorReadingTemperature();

				var threshold
					= iUpdatedDRF.GetBeaconSensorMonitoringCalibratedTemperature() +GetBeaconSensorMonitoringDeltaTemperature();
				var lowThreshold = iUpdatedDRF.GetBeaconSensorMonitoringCalibratedTemperature() -GetBeaconSensorMonitoringDeltaTemperature();

				var deadBand = 0.2; // lets have a 0.2 degree dead band

				var temperatureStatus = iUpdatedDRF.GetBeaconSensorMonitoringTemperatureStatus();

				if(temperatureStatus == DifferentialTemperatureStatus.eDifferentialTemperatureWarning)
				{
					if (lastBeaconSensorReadingTemperature > threshold || lastBeaconSensorReadingTemperature < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringTemperatureStatus(DifferentialTemperatureStatus.eDifferentialTemperatureError);
				}
				else if(temperatureStatus == DifferentialTemperatureStatus.eDifferentialTemperatureError)
				{
					if (lastBeaconSensorReadingTemperature < threshold - deadBand
							&& lastBeaconSensorReadingTemperature > lowThreshold + deadBand)
						iUpdatedDRF.SetBeaconSensorMonitoringTemperatureStatus(DifferentialTemperatureStatus.eDifferentialTemperatureWarning);
				}
				else if (temperatureStatus == DifferentialTemperatureStatus.eDifferentialTemperatureNoStatus)
				{
					// A temperature exactly on an edge leaves NoStatus in place.
					if(lastBeaconSensorReadingTemperature > threshold || lastBeaconSensorReadingTemperature < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringTemperatureStatus(DifferentialTemperatureStatus.eDifferentialTemperatureError);
					else if(lastBeaconSensorReadingTemperature < threshold && lastBeaconSensorReadingTemperature > lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringTemperatureStatus(DifferentialTemperatureStatus.eDifferentialTemperatureWarning);
				}

				// check if we are not ok and raise an alarm
				if (iUpdatedDRF.GetBeaconSensorMonitoringTemperatureStatus() ==
				    DifferentialTemperatureStatus.eDifferentialTemperatureError)
					RaiseBeaconSensorMonitoringTemperatureAlarm(iUpdatedDRF);
				else if (iUpdatedDRF.GetBeaconSensorMonitoringTemperatureStatus() ==
				         DifferentialTemperatureStatus.eDifferentialTemperatureWarning)
					ClearBeaconSensorMonitoringTemperatureAlarm(iUpdatedDRF);
			}
			else if (iUpdatedDRF.GetBeaconSensorMonitoringTemperatureAlarmSet())
			{
				// Clears only the alarm; the temperature status stays as it was.
				ClearBeaconSensorMonitoringTemperatureAlarm(iUpdatedDRF);
			}
		}

		/// <summary>
		/// Same hysteresis with a 2 m/s dead band. For example, calibrated 1500 and delta 10 give a
		/// band of 1490 to 1510. Error is entered outside it and left only for speeds strictly
		/// between 1492 and 1508.
		/// </summary>
		public void CheckBSMSoundSpeed(IDeviceReferenceFrame iUpdatedDRF)
		{
			if (GetRiserProfilingMode() != RiserProfilingMode.Off &&
				GetBeaconSensorMonitoringDeltaSoundSpeedEnabled())
			{
				// we need to raise an alarm if any of the following conditions are met
				//
				// - the riser soundspeed is over the calibrated soundspeed plus the delta soundspeed
				// - the riser soundspeed is under the calibrated soundspeed minus the delta soundspeed

				var lastBeaconSensorReadingSoundSpeed =
					iUpdatedDRF.GetBeaconLastSensorReadingSoundSpeed();

				var threshold = iUpdatedDRF.GetBeaconSensorMonitoringCalibratedSoundSpeed() + GetBeaconSensorMonitoringDeltaSoundSpeed();
				var lowThreshold = iUpdatedDRF.GetBeaconSensorMonitoringCalibratedSoundSpeed() - GetBeaconSensorMonitoringDeltaSoundSpeed();

				var deadBand = 2; // lets have a 2 m/s dead band

				var soundSpeedStatus = iUpdatedDRF.GetBeaconSensorMonitoringSoundSpeedStatus();

				if(soundSpeedStatus == DifferentialSoundSpeedStatus.eDifferentialSoundSpeedWarning)
				{
					if (lastBeaconSensorReadingSoundSpeed > threshold || lastBeaconSensorReadingSoundSpeed < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringSoundSpeedStatus(DifferentialSoundSpeedStatus.eDifferentialSoundSpeedError);
				}
				else if(soundSpeedStatus == DifferentialSoundSpeedStatus.eDifferentialSoundSpeedError)
				{
					if(lastBeaconSensorReadingSoundSpeed < threshold - deadBand && lastBeaconSensorReadingSoundSpeed > lowThreshold + deadBand)
						iUpdatedDRF.SetBeaconSensorMonitoringSoundSpeedStatus(DifferentialSoundSpeedStatus.eDifferentialSoundSpeedWarning);
				}
				else if(soundSpeedStatus == DifferentialSoundSpeedStatus.eDifferentialSoundSpeedNoStatus)
				{
					// A speed exactly on an edge leaves NoStatus in place.
					if(lastBeaconSensorReadingSoundSpeed > threshold || lastBeaconSensorReadingSoundSpeed < lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringSoundSpeedStatus(DifferentialSoundSpeedStatus.eDifferentialSoundSpeedError);
					else if(lastBeaconSensorReadingSoundSpeed < threshold && lastBeaconSensorReadingSoundSpeed > lowThreshold)
						iUpdatedDRF.SetBeaconSensorMonitoringSoundSpeedStatus(DifferentialSoundSpeedStatus.eDifferentialSoundSpeedWarning);
				}

				// check if we are not ok and raise an alarm
				if (iUpdatedDRF.GetBeaconSensorMonitoringSoundSpeedStatus() ==
				    DifferentialSoundSpeedStatus.eDifferentialSoundSpeedError)
					RaiseBeaconSensorMonitoringSoundSpeedAlarm(iUpdatedDRF);
				else if (iUpdatedDRF.GetBeaconSensorMonitoringSoundSpeedStatus() ==
				         DifferentialSoundSpeedStatus.eDifferentialSoundSpeedWarning)
					ClearBeaconSensorMonitoringSoundSpeedAlarm(iUpdatedDRF);
			}
			else if (iUpdatedDRF.GetBeaconSensorMonitoringSoundSpeedAlarmSet())
			{
				// Clears only the alarm; the sound speed status stays as it was.
				ClearBeaconSensorMonitoringSoundSpeedAlarm(iUpdatedDRF);
				
			}
		}


		/// <summary>
		/// Sweep of CheckRiserAngle over every riser beacon, with the same unchecked as-cast as the
		/// other sweeps.
		/// </summary>
		public void CheckAllRiserAngles()
		{
			var reflist = GetDepthOrderedRiserBeacons(false);

			foreach (var deviceReferenceFrame in reflist)
			{
				var drf = deviceReferenceFrame as IDeviceReferenceFrame;
				CheckRiserAngle(drf);
			}
		}

		/// <summary>
		/// Single upper limit, unlike the two-sided beacon sensor band. Tilt is computed as in
		/// CheckBSMAngle and compared with the global riser threshold angle. The result goes to a
		/// riser profiling status and alarm kept separate from the beacon sensor tilt status.
		/// </summary>
		public void CheckRiserAngle(IDeviceReferenceFrame iUpdatedDRF)
		{
			if ( GetRiserProfilingMode() != RiserProfilingMode.Off && GetRiserProfilingThresholdEnabled() )
			{
				// we need to raise an alarm if the riser angle is over threshold angle

				// raw pitch and roll
				double rolloffset = iUpdatedDRF . GetRiserProfilingRollOffset();
				double pitchoffset = iUpdatedDRF . GetRiserProfilingPitchOffset();
				double rawpitch = iUpdatedDRF . GetBeaconLastSensorReadingPitch();
				double rawroll = iUpdatedDRF . GetBeaconLastSensorReadingRoll();
				var pitch = rawpitch - pitchoffset;
				var roll = rawroll - rolloffset;
				CorrectRollPitchForIxmebexSensorConvention(ref roll, ref pitch);

				// and from that the total tilt.
				var tilt = Math.Sqrt(roll*roll + pitch*pitch);
			

				// check if over

				double threshold = GetRiserProfilingThresholdAngle();
				// For example, with threshold 3.0 the status goes to Error above 3.0 and back to
				// Warning only below 2.9. Between 2.9 and 3.0 it keeps whichever status it already
				// had.
				double deadBand = 0.1; // lets have a 0.1 degree dead band
				// update the threshold and capture the status

				var tiltStatus = iUpdatedDRF.GetRiserProfilingTiltStatus();
				if (tiltStatus == DifferentialTiltStatus.eDifferentialTiltWarning)
				{
					if (tilt > threshold)
						iUpdatedDRF.SetRiserProfilingTiltStatus(DifferentialTiltStatus.eDifferentialTiltError);
				}
				else if(tiltStatus == DifferentialTiltStatus.eDifferentialTiltError)
				{
					if (tilt < (threshold - deadBand)) 
						iUpdatedDRF.SetRiserProfilingTiltStatus(DifferentialTiltStatus.eDifferentialTiltWarning);
				}
				else if(tiltStatus == DifferentialTiltStatus.eDifferentialTiltNoStatus)
				{
					// From NoStatus, any tilt not above the threshold, including one exactly equal
					// to it, becomes Warning, so this status never stays NoStatus once the check
					// has run.
					if (tilt > threshold)
						iUpdatedDRF.SetRiserProfilingTiltStatus(DifferentialTiltStatus.eDifferentialTiltError);
					else
						iUpdatedDRF.SetRiserProfilingTiltStatus(DifferentialTiltStatus.eDifferentialTiltWarning);
				}

				// check if we are not ok and raise an alarm
				if (iUpdatedDRF.GetRiserProfilingTiltStatus() ==
				    DifferentialTiltStatus.eDifferentialTiltError)
					RaiseRiserProfilingAngleAlarm(iUpdatedDRF);
				else if (iUpdatedDRF.GetRiserProfilingTiltStatus() ==
				         DifferentialTiltStatus.eDifferentialTiltWarning)
					ClearRiserProfilingAngleAlarm(iUpdatedDRF);
			}
			else if ( iUpdatedDRF.GetRiserProfilingAngleAlarmSet() )
			{
				// Clears only the alarm; the riser tilt status stays as it was.
				ClearRiserProfilingAngleAlarm(iUpdatedDRF);
			}
		}

		/// <summary>
		/// Recomputes the BOP-to-LFJ differential tilt and absolute azimuth from the stored
		/// readings of both beacons and stores them. It sends a report when deviceUID is one of the
		/// pair, then runs the warning and critical checks independently. With either beacon unset
		/// nothing is computed, stored, reported or cleared.
		/// </summary>
		public void CheckBOPToLFJ(ReferenceFrameUID deviceUID)
		{
			IDeviceReferenceFrame bopBeacon = GetBOPBeacon();
			IDeviceReferenceFrame lfjBeacon = GetLFJBeacon();

			if ( bopBeacon != null && lfjBeacon != null )
			{
				double absoluteBOPHeading  = GetPhysicalBOPHeading();

				double rawBOPPitch = bopBeacon . GetBeaconLastSensorReadingPitch();
				double rawBOPRoll = bopBeacon . GetBeaconLastSensorReadingRoll();

				// Only the profiling offsets are removed here. Unlike the single-beacon checks, no
				// convention correction is applied before the values go to the calculation helpers
				// and the report.
				double bopPitch = rawBOPPitch - bopBeacon . GetRiserProfilingPitchOffset();
				double bopRoll = rawBOPRoll - bopBeacon . GetRiserProfilingRollOffset();

				// Each side's last pitch/roll update time is passed into the report alongside its
				// angles.
				CommonTime bopTimeStamp = bopBeacon . GetBeaconLastSensorReadingPitchRollUpdateTime();		                               

				double rawLFJPitch = lfjBeacon . GetBeaconLastSensorReadingPitch();
				double rawLFJRoll = lfjBeacon . GetBeaconLastSensorReadingRoll();

				double lfjPitch = rawLFJPitch - lfjBeacon . GetRiserProfilingPitchOffset();
				double lfjRoll = rawLFJRoll - lfjBeacon . GetRiserProfilingRollOffset();

				CommonTime lfjTimeStamp = lfjBeacon . GetBeaconLastSensorReadingPitchRollUpdateTime();		                               

				double differentialTilt = 
					CalculateBOPToLFJDifferentialTilt(bopPitch,bopRoll,lfjPitch,lfjRoll);

				double absoluteBOPToLFJAzimuth = 
					CalculateAbsoluteBOPToLFJAzimuth(absoluteBOPHeading,bopPitch,bopRoll,lfjPitch,lfjRoll);

				// Stored on every call, even when deviceUID belongs to neither beacon; only the
				// report depends on deviceUID.
				SetBOPToLFJDifferentialTilt(differentialTilt);
				SetAbsoluteBOPToLFJAzimuth(absoluteBOPToLFJAzimuth);

				// if we have an update send a report

				if ( deviceUID == bopBeacon.GetUID() || deviceUID == lfjBeacon.GetUID() )
				{
					// we need to convert the bop to lfj azimuth into a bearing

					double bopLFJbearing = (absoluteBOPToLFJAzimuth + 180.0)%360.0;

					// The bearing is the azimuth turned by 180 degrees and wrapped with %. For
					// example, azimuth 270 gives 90 and azimuth 30 gives 210. Because % keeps the
					// sign of its left operand, the result lies in 0 to 360 only for azimuths of
					// at least -180.
					var reportMRAMSData = new 
						ReportMRAMSUpdate(bopPitch,bopRoll,bopTimeStamp,lfjPitch,lfjRoll,lfjTimeStamp,
							differentialTilt,bopLFJbearing);
					SendMRAMSReportData(reportMRAMSData);
				}

				// process the critical and warning alarms

				if ( GetBOPToLFJWarningThresholdEnabled() )
				{
					// The limit is applied to the magnitude of the differential tilt, so -1.2 and
					// 1.2 are treated alike. For example, a threshold of 1.0 enters Error at 1.05
					// and returns to Warning only below 0.9.
					var differentialTiltAbs=Math.Abs(differentialTilt);
					double threshold = GetBOPToLFJWarningThresholdAngle();
					double deadBand = 0.1; // lets have a 0.1 degree dead band

					// update the threshold and capture the status

					DifferentialTiltStatus oldStatus = GetBOPToLFJWarningDifferentialTiltStatus();

					// Same three-state machine as CheckRiserAngle. From NoStatus, a value equal to
					// the threshold becomes Warning.
					if ( RFMData.BOPToLFJWarningDifferentialTiltStatus == 
						DifferentialTiltStatus.eDifferentialTiltWarning )
					{
						if ( differentialTiltAbs > threshold )
							SetBOPToLFJWarningDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltError);
					}
					else if ( RFMData.BOPToLFJWarningDifferentialTiltStatus==
						DifferentialTiltStatus.eDifferentialTiltError)
					{
						if ( differentialTiltAbs < (threshold - deadBand) )
							SetBOPToLFJWarningDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltWarning);
					}
					else if ( RFMData.BOPToLFJWarningDifferentialTiltStatus==
						DifferentialTiltStatus.eDifferentialTiltNoStatus)
					{
						if ( differentialTiltAbs > threshold )
							SetBOPToLFJWarningDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltError);
						else
							SetBOPToLFJWarningDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltWarning);
					}

					// check if we are not ok and raise an alarm
					if ( GetBOPToLFJWarningDifferentialTiltStatus() == 
						DifferentialTiltStatus.eDifferentialTiltError )
						RaiseBOPToLFJWarningAlarm();
					else if ( GetBOPToLFJWarningDifferentialTiltStatus() == 
						DifferentialTiltStatus.eDifferentialTiltWarning )
						ClearBOPToLFJWarningAlarm();
				}
				
				// Runs after the warning check and independently of it, with its own status and
				// alarm. A tilt above both limits therefore leaves both alarms raised at once.
				if ( GetBOPToLFJCriticalThresholdEnabled() )
				{
					var differentialTiltAbs=Math.Abs(differentialTilt);
					double threshold = GetBOPToLFJCriticalThresholdAngle();
					double deadBand = 0.1; // lets have a 0.1 degree dead band

					// capture where we are comming from

					var oldStatus = GetBOPToLFJCritcalDifferentialTiltStatus();

					// update the threshold and capture the status

					if ( RFMData.BOPToLFJCriticalDifferentialTiltStatus==
						DifferentialTiltStatus.eDifferentialTiltWarning )
					{
						if ( differentialTiltAbs > threshold )
							SetBOPToLFJCriticalDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltError);
					}
					else if ( RFMData.BOPToLFJCriticalDifferentialTiltStatus ==
						DifferentialTiltStatus.eDifferentialTiltError )
					{
						// Same 0.1 dead band as the warning check. For example, a critical
						// threshold of 2.0 clears only once the magnitude drops below 1.9.
						if ( differentialTiltAbs < (threshold - deadBand) )
							SetBOPToLFJCriticalDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltWarning);
					}
					else if ( RFMData.BOPToLFJCriticalDifferentialTiltStatus==
						DifferentialTiltStatus.eDifferentialTiltNoStatus)
					{
						if ( differentialTiltAbs > threshold )
							SetBOPToLFJCriticalDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltError);
						else SetBOPToLFJCriticalDifferentialTiltStatus(DifferentialTiltStatus.eDifferentialTiltWarning);
					}

					// check if we are not ok and raise an alrm
					if ( GetBOPToLFJCritcalDifferentialTiltStatus() == 
						DifferentialTiltStatus.eDifferentialTiltError)
						RaiseBOPToLFJCriticalAlarm();
					else if ( GetBOPToLFJCritcalDifferentialTiltStatus() ==
						DifferentialTiltStatus.eDifferentialTiltWarning )
						ClearBOPToLFJCriticalAlarm();
				}
			}
		}
		#endregion
	}
}
