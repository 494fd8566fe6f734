/*
 * Records one sensor report from a beacon: depth, pitch, roll, heading, temperature and sound
 * speed. Each value has a Valid flag and a Requested flag, and the record also holds the beacon
 * address and the kind of attitude source. Both constructors reset every field to the same empty
 * state, so a record built either way differs only in its identifiers and timestamp. Output is
 * readable text, a CSV header or a CSV row, and each form starts with the base DataItem's own text
 * for that form.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    [Serializable]
    public class BeaconSensorObs : DataItem, IBeaconSensorObs
    {
        public BeaconSensorObs()
            : base(new BeaconSensorObsUID())
        {
            // Setting the address to -1 rather than 0 keeps an unset address distinct from a
            // beacon at address 0.
            BeaconAddress = -1;
            Depth = 0.0;
            Pitch = 0.0;
            Roll = 0.0;
            Heading = 0.0;
            Temperature = 0.0;
            SoundSpeed = 0.0;
            DepthValid = false;
            PitchValid = false;
            RollValid = false;
            HeadingValid = false;
            TemperatureValid = false;
            SoundSpeedValid = false;
            DepthRequested = false;
            PitchRequested = false;
            RollRequested = false;
            HeadingRequested = false;
            TemperatureRequested = false;
            SoundSpeedRequested = false;
            // Attitude source starts as AHRS, not as an unset value, so a fresh record already
            // names a source.
            AttitudeType = Observations.AttitudeType.LodestarAHRS;
        }


        /// <summary>
        /// Repeats the parameterless constructor's defaults field for field; if a default changes
        /// in one constructor, change it in the other too.
        /// </summary>
        public BeaconSensorObs(BeaconSensorObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            BeaconAddress = -1;
            Depth = 0.0;
            Pitch = 0.0;
            Roll = 0.0;
            Heading = 0.0;
            Temperature = 0.0;
            SoundSpeed = 0.0;
            DepthValid = false;
            PitchValid = false;
            RollValid = false;
            HeadingValid = false;
            TemperatureValid = false;
            SoundSpeedValid = false;
            DepthRequested = false;
            PitchRequested = false;
            RollRequested = false;
            HeadingRequested = false;
            TemperatureRequested = false;
            SoundSpeedRequested = false;
            AttitudeType = Observations.AttitudeType.LodestarAHRS;
        }

        public int BeaconAddress { get; set; }
        public double Depth { get; set; }
        public double Pitch { get; set; }
        public double Roll { get; set; }
        public double Heading { get; set; }
        public double Temperature { get; set; }
        public double SoundSpeed { get; set; }
        public bool DepthValid { get; set; }
        public bool PitchValid { get; set; }
        public bool RollValid { get; set; }
        public bool HeadingValid { get; set; }
        public bool TemperatureValid { get; set; }
        public bool SoundSpeedValid { get; set; }
        public AttitudeType AttitudeType { get; set; }
        /// <summary>
        /// No ToString form writes the Requested flags, so they never appear in readable text or
        /// CSV output.
        /// </summary>
        public bool DepthRequested { get; set; }
        public bool PitchRequested { get; set; }
        public bool RollRequested { get; set; }
        public bool HeadingRequested { get; set; }
        public bool TemperatureRequested { get; set; }
        public bool SoundSpeedRequested { get; set; }


        public override string ToString(CommonTime commonTime)
        {
            // The readable form prints the address, every measured value, every Valid flag and
            // AttitudeType, and puts the base record's text last as DataItem.
            return String.Format("Sensor (BeaconAddress={0}, Depth={1}, Pitch={2}, Roll={3} Heading={4} Temperature={5} SoundSpeed={6}  DepthValid={7}, PitchValid={8}, RollValid={9} HeadingValid={10} TemperatureValid={11} SoundSpeedValid={12} AttitudeType={13} DataItem={14})",
                 BeaconAddress, Depth, Pitch, Roll, Heading, Temperature, SoundSpeed, DepthValid, PitchValid, RollValid, HeadingValid, TemperatureValid, SoundSpeedValid, AttitudeType, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string retVal = "";
            if (type == "csvheader")
            {
                // Column names come after the base header columns: the address, the six measured
                // values, then the six Valid flags in the same value order.
                retVal = String.Format("BeaconSensorObs,{0},BeaconAddress,Depth,Pitch,Roll,Heading,Temperature,SoundSpeed,DepthValid,PitchValid,RollValid,HeadingValid,TemperatureValid,SoundSpeedValid,AttitudeType", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                retVal = String.Format("BeaconSensorObs,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14}",
                    base.ToString("csv", commonTime), BeaconAddress, Depth, Pitch, Roll, Heading, Temperature, SoundSpeed, DepthValid, PitchValid, RollValid, HeadingValid, TemperatureValid, SoundSpeedValid, AttitudeType);
            }
            else
            {
                // Any type other than the exact strings "csvheader" and "csv", for example null or
                // "CSV", yields the readable form.
                retVal = ToString(commonTime);
            }
            return retVal;
        }

      
    }

   

}
