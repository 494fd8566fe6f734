/*
 * Fixes the text that beacon import and export .csv files depend on: coordinate reference codes,
 * date and time formats, and the column header names, all as compile-time constants. Two mutable
 * structs, LocationImportData and BeaconImportData, hold one location row and one beacon row's
 * settings. Because const values are embedded into referencing assemblies when they compile, those
 * assemblies must be rebuilt after any value here changes.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Tracking;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Holds strings with hard coded values that are used in the .csv import/export file.
    /// </summary>
    public static class BeaconImportExport
    {
        /// <summary>
        /// EPSG 4326 is the geographic WGS 84 system. Under EPSG, WGS 84 UTM north zones are
        /// numbered 32600 plus the zone and south zones 32700 plus the zone, so zone 1 gives 32601
        /// and 32701.
        /// </summary>
        public const int    EPSGCodeForWGS84          = 4326;
        public const int    UTMZone1N_CRS             = 32601;
        public const int    UTMZone1S_CRS             = 32701;
        /// <summary>
        /// A 24-hour, year-first stamp. FileNameFormat holds the same fields without separators,
        /// because colons cannot appear in Windows file names.
        /// </summary>
        public const string DateTimeFormat            = "yyyy-MM-dd HH:mm:ss";
        public const string FileNameFormat            = "yyyyMMdd_HHmmss";
        /// <summary>
        /// Day comes before month here, unlike DateTimeFormat, so text written with one format must
        /// not be parsed with the other. With the wrong format, any day of 12 or less would be read
        /// as the month.
        /// </summary>
        public const string BatteryLastUpdateFormat   = "dd/MM/yyyy HH:mm:ss";

        // The header strings of the exported .CSV file. Do not change these names!
        public const string LocationName              = "Location Name";
        public const string EPSGCode                  = "EPSG Code";
        public const string Easting                   = "Easting";
        public const string Northing                  = "Northing";
        public const string Depth                     = "Depth";

        public const string Latitude                  = "Geodetic latitude";
        public const string Longitude                 = "Geodetic longitude";

        public const string CalibrationStatus         = "Calibration Status";
        public const string ErrorEllipseMajor         = "Error Ellipse Major";
        public const string ErrorEllipseMinor         = "Error Ellipse Minor";
        public const string ErrorEllipseTheta         = "Error Ellipse Theta";
        public const string DepthError                = "Depth Error";

        public const string BeaconType                = "Beacon Type";
        public const string BeaconNamePrefix          = "Beacon Name Prefix";
        public const string Address                   = "Beacon Address";
        public const string SerialNumber              = "Serial Number";
        public const string HWuid                     = "HWUID";
        public const string Sensors                   = "Sensors";
        public const string Battery                   = "Battery";
        public const string BatteryLastUpdate         = "Battery Last Update";
        public const string InterrogateChannel        = "Int Channel";
        public const string ReplyChannel              = "Reply Channel";
        public const string TurnAroundTime            = "TAT";
        public const string Power                     = "Power";
        public const string PowerDescription          = "Power Description";
        public const string Gain                      = "Gain";
        public const string Transducer                = "Transducer";
        public const string Comments                  = "Comments";
        public const string FirmwareVersion           = "Firmware Version";
        public const string FrequencyBand             = "Frequency Band";
        public const string InterrogateSignalType     = "Interrogate SignalType";
        public const string ReplySignalType           = "Reply SignalType";
    }

    /// <summary>
    /// Struct holding Location Grid Points
    /// </summary>
    public struct LocationImportData
    {
        /// <summary>
        /// An instance created with new or left unset has zero EPSG code and coordinates, a null
        /// Location and a default CalibrationState.
        /// </summary>
        public int                    EPSGCode;
        public string                 Location;
        public double                 X;
        public double                 Y;
        public double                 Z;
        public BeaconCalibrationState CalibrationState;
    }
    /// <summary>
    /// Struct holding Beacon Location properties
    /// </summary>
    public struct BeaconImportData
    {
        /// <summary>
        /// Copying this struct copies only references, so copies share the same SensorsFitted list
        /// and channel objects. In a default instance the strings, list and channels are null, the
        /// numbers are zero and BatteryLastUpdate is DateTime.MinValue.
        /// </summary>
        public string                               BeaconType;
        public string                               BeaconPrefixName;
        public int                                  Address;
        public string                               UID;
        public List<DeviceManager.Sensors.SensorData>      SensorsFitted;
        public Battery_Type                         BatteryType;
        public double                               BatteryVoltage;
        public double                               BatteryRemaining;
        public SignalType                           InterrogateSignalType;
        public IChannel                             InterrogateChannel;
        public SignalType                           ReplySignalType;
        public IChannel                             ReplyChannel;
        public double                               TurnAroundTimeMS;
        public DeviceManager.TransceiverInterface.Transmit_Power BeaconRangingPower;
        public DeviceManager.TransceiverInterface.Gain_Levels GainLevel;
        public DateTime                             BatteryLastUpdate;
        public DeviceManager.BeaconInterface.TransducerType Transducer;
        public string                               FirmwareVersion;
        public Frequency_Band                       FreqBand;
    }
}
