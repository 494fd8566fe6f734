/*
 * Declares the enumerations shared by repository code: the application tables data can be written
 * to, the kind of item being logged, grid position query variants, and fixed numeric ids for
 * repository and read-data events.
 */
using System.Data.SqlTypes;

using LoggerRepository;
using Microsoft.SqlServer.Management.Common;


namespace Ixmebex.NLogger.Repository
{
   /// <summary>
   /// Members take implicit values from 0 in declaration order, so inserting one anywhere but the
   /// end shifts the numbers of all that follow.
   /// </summary>
   public enum ApplicationTables
   {
      AccelerationObs,
      PitchRollObs,
      PitchRollHeadingObs,
      DisplacementObs,
      DepthObs,
      HeadingObs,
      GPSLatLongObs,
      LatLongObs,
      GridPositionObs,
      USBLRangeObs,
      USBLVectorObs,
      LBLRangeObs,
      RangeObs,
      SoundSpeedObs,
      PressureObs,
      SalinityObs,
      SpeedObs,
      TemperatureObs,
      VelocityObs,
      Events,
      Alarms,
      AlarmStateChanges,
      Nodes,
      PRHCorrectionData,
      ObsTrackerMetrics,
      EstimateTrackerMetrics,
      CalibrationEvents,
      Job,
      /// <summary>
      /// When writing rows for this table, WriteData skips the AssocUID column.
      /// </summary>
      RFMParentOffsetUpdate,
      NavigationQualityObs,
      DXMatrixObs,
      MUSBLObs,
      BatteryObs,
      WaterCurrentObs,
      USBLRangeObsExternalAttitude,
      NameUIDMap,
      BeaconVectorObs,
   }

   public enum LoggingType
   {
      /// <summary>
      /// Unknown is -1 so that Event and the kinds after it number from 0.
      /// </summary>
      Unknown = -1,
      Event,
      Alarm,
      AlarmStateChange,
      Data,
      Job
   }

   public enum GridPositionQuery
   {
      DefaultQuery,
      ResolvedBeaconPosition,
   }

   public enum LoggerRepositoryEventsEnum
   {
      eDetachingLogFiles                        = 50028,
      eLogFilesFolderChanged                    = 50029,
      eLogFilesNotFound                         = 50030,
      eCSVLogFilesNotFound                      = 50036,
      eNoRepositoriesFound                      = 50049,
      eFailedToAttachStaticRepositories         = 50050,
      eFailedToAttachActiveRepositories         = 50051,
      eFailedBatchUpdateClearDataWarning        = 50056,
      eOfflineRepositoriesFoundAttached         = 50060,
      eUnexpectedExceptionCaught                = 50061,
      /// <summary>
      /// Shares the value 50061 with eUnexpectedExceptionCaught, so the two names compare equal and
      /// cannot be told apart once converted to a number.
      /// </summary>
      eLoggingEmptyJobFile                      = eUnexpectedExceptionCaught,
   }

   public enum ReadDataEventsEnum
   {
      eSuccessCancellingThread                  = 50032,
      eFailedCancellingThread                   = 50033,
   }

   
}
