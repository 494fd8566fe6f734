-- Logger repository schema (SQLite): the log tables that the repository reads and writes,
-- the schema version row and the triggers that fill in each row's time.

BEGIN;

CREATE TABLE [SysVersion](
       [ID] INTEGER PRIMARY KEY,
       [Product] TEXT NULL,
       [Version] TEXT NULL,
       [Issue] TEXT NULL,
       [SchemaDate] DATETIME NULL,
       [CreationDate] DATETIME NULL,
       [UpgradeDate] DATETIME NULL);

INSERT INTO [SysVersion] ([Product], [Version], [Issue], [SchemaDate], [CreationDate]) VALUES ('Logger', '2.00.00.20', '1', '2020-01-01', datetime('now', 'localtime'));

CREATE TABLE [AccelerationObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [X] REAL NULL,
       [Y] REAL NULL,
       [Z] REAL NULL,
       [XValid] BOOLEAN NULL,
       [YValid] BOOLEAN NULL,
       [ZValid] BOOLEAN NULL);

CREATE TABLE [AlarmStateChanges](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [AlarmUID] INTEGER NULL,
       [AlarmTypeID] SMALLINT NULL,
       [Severity] SMALLINT NULL,
       [PreviousState] SMALLINT NULL,
       [NewState] SMALLINT NULL,
       [Owner] INTEGER NULL);

CREATE TABLE [Alarms](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [AlarmTypeID] SMALLINT NULL,
       [Severity] SMALLINT NULL,
       [Originator] INTEGER NULL,
       [Category] SMALLINT NULL,
       [State] SMALLINT NULL,
       [Summary] TEXT NULL,
       [Description] TEXT NULL,
       [URL] TEXT NULL);

CREATE TABLE [BatteryObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Voltage] REAL NULL,
       [Count] INT NULL,
       [VoltageValid] BOOLEAN NULL,
       [CountValid] BOOLEAN NULL);

CREATE TABLE [BeaconVectorObs](
       [ObsUID] INTEGER NULL,
       [BvoCrossCorrelation] INT NULL,
       [BvoDecibelVoltage] INT NULL,
       [BvoSignalNoiseRatio] REAL NULL,
       [BvoInterferenceLevel] INT NULL,
       [BvoKx] REAL NULL,
       [BvoKy] REAL NULL,
       [BvoKz] REAL NULL,
       [BvoKxValid] BOOLEAN NULL,
       [BvoKyValid] BOOLEAN NULL,
       [BvoKzValid] BOOLEAN NULL,
       [BvoValid] BOOLEAN NULL,
       [BvoFrequencyHz] REAL NULL,
       [BvoQBSum] REAL NULL,
       [BvoGoodSamples] SMALLINT NULL,
       [BvoDirectionSD] SMALLINT NULL,
       [RxAssocUID3] INTEGER NULL,
       [BvoSoundVelocity] REAL NULL,
       [NodeID4Type] INTEGER NULL,
       [BvoCalibrated] BOOLEAN NULL);

CREATE TABLE [CalibrationEvents](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [Type] SMALLINT NULL);

CREATE TABLE [DXMatrixObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [BiasGyroX] REAL NULL,
       [BiasGyroY] REAL NULL,
       [BiasGyroZ] REAL NULL,
       [BiasAccelX] REAL NULL,
       [BiasAccelY] REAL NULL,
       [BiasAccelZ] REAL NULL);

CREATE TABLE [DepthObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Depth] REAL NULL,
       [DepthSD] REAL NULL,
       [DepthValid] BOOLEAN NULL);

CREATE TABLE [DisplacementObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Sway] REAL NULL,
       [Surge] REAL NULL,
       [Heave] REAL NULL,
       [SwayValid] BOOLEAN NULL,
       [SurgeValid] BOOLEAN NULL,
       [HeaveValid] BOOLEAN NULL);

CREATE TABLE [EstimateTrackerMetrics](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [EstimateType] INT NULL,
       [EstimateUID] INTEGER NULL,
       [FilterUID] INTEGER NULL,
       [Weight] REAL NULL,
       [Predicted] REAL NULL,
       [MDE] REAL NULL,
       [WTest] REAL NULL);

CREATE TABLE [Events](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [Type] SMALLINT NULL,
       [Message] TEXT NULL);

CREATE TABLE [GPSLatLongObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Quality] SMALLINT NULL,
       [HDOP] REAL NULL,
       [Satellites] SMALLINT NULL,
       [UTCTime] DATETIME NULL,
       [GPSValid] BOOLEAN NULL,
       [Age] REAL NULL,
       [StationID] INT NULL,
       [GeoidalSeparation] REAL NULL);

CREATE TABLE [GridPositionObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [FilterUID] INTEGER NULL,
       [X] REAL NULL,
       [Y] REAL NULL,
       [Z] REAL NULL,
       [XValid] BOOLEAN NULL,
       [YValid] BOOLEAN NULL,
       [ZValid] BOOLEAN NULL,
       [HoriPosSD] REAL NULL,
       [VertPosSD] REAL NULL,
       [UTMZone] TEXT NULL);

CREATE TABLE [HeadingObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [FilterUID] INTEGER NULL,
       [Heading] REAL NULL,
       [HeadingType] SMALLINT NULL,
       [HeadingSD] REAL NULL,
       [HeadingValid] BOOLEAN NULL);

CREATE TABLE [Job](
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [JobFile] TEXT NULL);

CREATE TABLE [LBLRangeObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Depth] REAL NULL,
       [Temperature] REAL NULL,
       [EventID] INT NULL);

CREATE TABLE [LatLongObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Latitude] REAL NULL,
       [Longitude] REAL NULL,
       [Altitude] REAL NULL,
       [LatitudeValid] BOOLEAN NULL,
       [LongitudeValid] BOOLEAN NULL,
       [AltitudeValid] BOOLEAN NULL,
       [HorizontalPosSD] REAL NULL);

CREATE TABLE [MUSBLObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [BeaconAddr] INT NULL,
       [RejectAcoustic] BOOLEAN NULL,
       [RejectCode] INT NULL);

CREATE TABLE [NameUIDMap](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [Name] TEXT NULL);

CREATE TABLE [NavigationQualityObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [PositionErrorMajor] REAL NULL,
       [PositionErrorMinor] REAL NULL,
       [PositionErrorDirectionMajor] REAL NULL,
       [NorthLevelError] REAL NULL,
       [EastLevelError] REAL NULL,
       [HeadingError] REAL NULL,
       [VelocityErrorMajor] REAL NULL,
       [VelocityErrorMinor] REAL NULL,
       [VelocityErrorDirectionMajor] REAL NULL,
       [VelocityDownError] REAL NULL);

CREATE TABLE [Nodes](
       [ObsUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [NodeID1] INTEGER NULL,
       [NodeID1Type] INTEGER NULL,
       [TAT1] INTEGER NULL,
       [TxAssocUID1] INTEGER NULL,
       [RxAssocUID1] INTEGER NULL,
       [NodeID2] INTEGER NULL,
       [NodeID2Type] INTEGER NULL,
       [TAT2] INTEGER NULL,
       [TxAssocUID2] INTEGER NULL,
       [RxAssocUID2] INTEGER NULL,
       [NodeID3] INTEGER NULL,
       [NodeID3Type] INTEGER NULL,
       [TAT3] INTEGER NULL,
       [TxAssocUID3] INTEGER NULL,
       [RxAssocUID3] INTEGER NULL,
       [NodeID4] INTEGER NULL,
       [NodeID4Type] INTEGER NULL,
       [TAT4] INTEGER NULL,
       [TxAssocUID4] INTEGER NULL,
       [RxAssocUID4] INTEGER NULL);

CREATE TABLE [ObsTrackerMetrics](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [ObservationType] INT NULL,
       [ObservationUID] INTEGER NULL,
       [FilterUID] INTEGER NULL,
       [MeasurementError] REAL NULL,
       [Residual] REAL NULL,
       [Innovation] REAL NULL);

CREATE TABLE [PitchRollHeadingObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Roll] REAL NULL,
       [Pitch] REAL NULL,
       [Heading] REAL NULL,
       [HeadingType] SMALLINT NULL,
       [RollValid] BOOLEAN NULL,
       [PitchValid] BOOLEAN NULL,
       [HeadingValid] BOOLEAN NULL,
       [HeadingSD] REAL NULL,
       [AttitudeType] SMALLINT NULL,
       [AttitudeSD] REAL NULL);

CREATE TABLE [PitchRollObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Pitch] REAL NULL,
       [Roll] REAL NULL,
       [PitchValid] BOOLEAN NULL,
       [RollValid] BOOLEAN NULL,
       [AttitudeSD] REAL NULL,
       [AttitudeType] SMALLINT NULL);

CREATE TABLE [PressureObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Pressure] REAL NULL,
       [PressureValid] BOOLEAN NULL);

CREATE TABLE [RFMParentOffsetUpdate](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [X] REAL NULL,
       [Y] REAL NULL,
       [Z] REAL NULL,
       [XValid] BOOLEAN NULL,
       [YValid] BOOLEAN NULL,
       [ZValid] BOOLEAN NULL,
       [Pitch] REAL NULL,
       [Roll] REAL NULL,
       [Heading] REAL NULL,
       [PitchValid] BOOLEAN NULL,
       [RollValid] BOOLEAN NULL,
       [HeadingValid] BOOLEAN NULL,
       [VarianceX] REAL NULL,
       [VarianceY] REAL NULL,
       [VarianceZ] REAL NULL);

CREATE TABLE [RangeObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [TravelTime] INTEGER NULL,
       [TravelTimeValid] BOOLEAN NULL,
       [SignalLevel] REAL NULL,
       [SignalNoiseRatio] REAL NULL,
       [Doppler] REAL NULL,
       [PulseLength] INTEGER NULL,
       [RangeSD] INTEGER NULL,
       [CrossCorrelation] INT NULL,
       [DecibelVoltage] INT NULL,
       [InterferenceLevel] INT NULL,
       [TimeOfTransmission] INTEGER NULL);

CREATE TABLE [SalinityObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Salinity] REAL NULL,
       [SalinityValid] BOOLEAN NULL);

CREATE TABLE [SoundSpeedObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Speed] REAL NULL,
       [Depth] REAL NULL,
       [Pressure] REAL NULL,
       [Temperature] REAL NULL,
       [Salinity] REAL NULL,
       [SpeedValid] BOOLEAN NULL,
       [DepthValid] BOOLEAN NULL,
       [PressureValid] BOOLEAN NULL,
       [TemperatureValid] BOOLEAN NULL,
       [SalinityValid] BOOLEAN NULL);

CREATE TABLE [SpeedObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Speed] REAL NULL,
       [SpeedValid] BOOLEAN NULL);

CREATE TABLE [TemperatureObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Temperature] REAL NULL,
       [TemperatureValid] BOOLEAN NULL);

CREATE TABLE [USBLRangeObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [InternalRoll] REAL NULL,
       [InternalPitch] REAL NULL,
       [EventID] INT NULL);

CREATE TABLE [USBLRangeObsExternalAttitude](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [AttitudeType] INT NULL,
       [INSTime] REAL NULL,
       [AttitudeSrcUID] INTEGER NULL,
       [AttitudeSrcUIDType] SMALLINT NULL);

CREATE TABLE [USBLVectorObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Kx] REAL NULL,
       [Ky] REAL NULL,
       [Kz] REAL NULL,
       [KxValid] BOOLEAN NULL,
       [KyValid] BOOLEAN NULL,
       [KzValid] BOOLEAN NULL,
       [Valid] BOOLEAN NULL,
       [FrequencyHz] REAL NULL,
       [QBSum] REAL NULL,
       [GoodSamples] INT NULL,
       [DirectionSD] REAL NULL);

CREATE TABLE [VRUCorrectionData](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [Pitch] REAL NULL,
       [Roll] REAL NULL,
       [Heading] REAL NULL);

CREATE TABLE [VelocityObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [X] REAL NULL,
       [Y] REAL NULL,
       [Z] REAL NULL,
       [XValid] BOOLEAN NULL,
       [YValid] BOOLEAN NULL,
       [ZValid] BOOLEAN NULL);

CREATE TABLE [WaterCurrentObs](
       [ObsUID] INTEGER NULL,
       [SourceUID] INTEGER NULL,
       [SourceUIDType] INTEGER NULL,
       [ParentUID] INTEGER NULL,
       [ParentUIDType] INTEGER NULL,
       [AssocUID] INTEGER NULL,
       [TimeStamp] DATETIME NULL,
       [TimeStampNanoSeconds] INTEGER NULL,
       [PtpTimeStampNanoSeconds] INTEGER NULL,
       [FixNumber] INTEGER NULL,
       [Available] REAL NULL,
       [Age] REAL NULL,
       [NumberOfSamples] REAL NULL,
       [Amplitude1] INT NULL,
       [Velocity1] REAL NULL,
       [StdDev1] REAL NULL,
       [Amplitude2] INT NULL,
       [Velocity2] REAL NULL,
       [StdDev2] REAL NULL,
       [Amplitude3] INT NULL,
       [Velocity3] REAL NULL,
       [StdDev3] REAL NULL);

-- The writers leave [TimeStamp] empty and store the time as ticks in [TimeStampNanoSeconds];
-- the readers select by [TimeStamp], so each log table fills it in on insert.

CREATE TRIGGER [AccelerationObs_TimeStamp] AFTER INSERT ON [AccelerationObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [AccelerationObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [AlarmStateChanges_TimeStamp] AFTER INSERT ON [AlarmStateChanges] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [AlarmStateChanges] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [Alarms_TimeStamp] AFTER INSERT ON [Alarms] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [Alarms] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [BatteryObs_TimeStamp] AFTER INSERT ON [BatteryObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [BatteryObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [CalibrationEvents_TimeStamp] AFTER INSERT ON [CalibrationEvents] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [CalibrationEvents] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [DXMatrixObs_TimeStamp] AFTER INSERT ON [DXMatrixObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [DXMatrixObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [DepthObs_TimeStamp] AFTER INSERT ON [DepthObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [DepthObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [DisplacementObs_TimeStamp] AFTER INSERT ON [DisplacementObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [DisplacementObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [EstimateTrackerMetrics_TimeStamp] AFTER INSERT ON [EstimateTrackerMetrics] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [EstimateTrackerMetrics] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [Events_TimeStamp] AFTER INSERT ON [Events] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [Events] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [GPSLatLongObs_TimeStamp] AFTER INSERT ON [GPSLatLongObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [GPSLatLongObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [GridPositionObs_TimeStamp] AFTER INSERT ON [GridPositionObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [GridPositionObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [HeadingObs_TimeStamp] AFTER INSERT ON [HeadingObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [HeadingObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [Job_TimeStamp] AFTER INSERT ON [Job] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [Job] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [LBLRangeObs_TimeStamp] AFTER INSERT ON [LBLRangeObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [LBLRangeObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [LatLongObs_TimeStamp] AFTER INSERT ON [LatLongObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [LatLongObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [MUSBLObs_TimeStamp] AFTER INSERT ON [MUSBLObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [MUSBLObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [NameUIDMap_TimeStamp] AFTER INSERT ON [NameUIDMap] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [NameUIDMap] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [NavigationQualityObs_TimeStamp] AFTER INSERT ON [NavigationQualityObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [NavigationQualityObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [ObsTrackerMetrics_TimeStamp] AFTER INSERT ON [ObsTrackerMetrics] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [ObsTrackerMetrics] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [PitchRollHeadingObs_TimeStamp] AFTER INSERT ON [PitchRollHeadingObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [PitchRollHeadingObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [PitchRollObs_TimeStamp] AFTER INSERT ON [PitchRollObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [PitchRollObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [PressureObs_TimeStamp] AFTER INSERT ON [PressureObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [PressureObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [RFMParentOffsetUpdate_TimeStamp] AFTER INSERT ON [RFMParentOffsetUpdate] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [RFMParentOffsetUpdate] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [RangeObs_TimeStamp] AFTER INSERT ON [RangeObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [RangeObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [SalinityObs_TimeStamp] AFTER INSERT ON [SalinityObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [SalinityObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [SoundSpeedObs_TimeStamp] AFTER INSERT ON [SoundSpeedObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [SoundSpeedObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [SpeedObs_TimeStamp] AFTER INSERT ON [SpeedObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [SpeedObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [TemperatureObs_TimeStamp] AFTER INSERT ON [TemperatureObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [TemperatureObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [USBLRangeObs_TimeStamp] AFTER INSERT ON [USBLRangeObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [USBLRangeObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [USBLRangeObsExternalAttitude_TimeStamp] AFTER INSERT ON [USBLRangeObsExternalAttitude] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [USBLRangeObsExternalAttitude] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [USBLVectorObs_TimeStamp] AFTER INSERT ON [USBLVectorObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [USBLVectorObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [VRUCorrectionData_TimeStamp] AFTER INSERT ON [VRUCorrectionData] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [VRUCorrectionData] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [VelocityObs_TimeStamp] AFTER INSERT ON [VelocityObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [VelocityObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

CREATE TRIGGER [WaterCurrentObs_TimeStamp] AFTER INSERT ON [WaterCurrentObs] WHEN NEW.[TimeStamp] IS NULL AND NEW.[TimeStampNanoSeconds] IS NOT NULL
BEGIN
       UPDATE [WaterCurrentObs] SET [TimeStamp] = datetime((NEW.[TimeStampNanoSeconds] - 621355968000000000) / 10000000, 'unixepoch') WHERE rowid = NEW.rowid;
END;

COMMIT;
