/*
 * Builds an in-memory XML document of calibration settings, beacon and transceiver lists and
 * logged data sets, then writes it to disk through a gzip stream. CasiusXMLFile gathers everything
 * through its Add and Set methods and holds plain values in metres, degrees and seconds. Nothing
 * becomes XML until CreateCasiusXMLFile asks the settings, beacon, transceiver and data set
 * objects to each build their own element against one shared XmlDocument. Callers must fill the
 * object first, then call CreateCasiusXMLFile once, then Save. Exceptions are logged through
 * WindowsEvent.Log and swallowed, so a bad record or element is dropped and the export carries on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Observations;
using System.IO;
using Ixmebex.Helpers;
using ICSharpCode.SharpZipLib.GZip;
using Ixmebex.UIControls;
using Ixmebex.Data.Casius;

namespace Ixmebex.Casius
{
    /// <summary>
    /// Owns the XmlDocument and all collected state. Child objects create their elements with this
    /// same document, because an XmlDocument accepts only nodes it created itself.
    /// </summary>
    [Serializable]
    internal class CasiusXMLFile
    {
        /// <summary>
        /// The XML tree is excluded from serialization; only the collected values below are
        /// serialized with the object.
        /// </summary>
        [NonSerialized]
        private XmlDocument doc;
        /// <summary>
        /// Scalar settings stay in internal units until CreateSettings converts the distances
        /// during CreateCasiusXMLFile.
        /// </summary>
        private CasiusXMLFileSettings m_Settings;
        /// <summary>
        /// Kept in the order added and written in that order. Duplicate UIDs are not detected, so
        /// each Add call produces its own Beacon element.
        /// </summary>
        private List<CasiusXMLFileBeacon> m_Beacons;
        /// <summary>
        /// Same ordering and duplicate behaviour as m_Beacons, for transceivers.
        /// </summary>
        private List<CasiusXMLFileTransceiver> m_Tranceivers;
        /// <summary>
        /// Each entry holds records that were already converted when AddDataSet ran, so a data set
        /// is fixed once it is added.
        /// </summary>
        private List<CasiusXMLFileDataSet> m_DataSets;

        public CasiusXMLFile()
        {
            doc = new XmlDocument();
            // The declaration is added first so that it comes before the root element that
            // CreateCasiusXMLFile appends later.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            m_Settings = new CasiusXMLFileSettings();
            // The lists start empty, so the Beacons, Transceivers and DataSets containers are
            // still written when nothing is added.
            m_Beacons = new List<CasiusXMLFileBeacon>();
            m_Tranceivers = new List<CasiusXMLFileTransceiver>();
            m_DataSets = new List<CasiusXMLFileDataSet>();
        }

        /// <summary>
        /// Stores only the UID and name. The beacon appears in the output only if it is added
        /// before CreateCasiusXMLFile runs.
        /// </summary>
        public void AddBeacon(int beaconUID, string sBeaconName)
        {
            if (m_Beacons != null)
            {
                m_Beacons.Add(new CasiusXMLFileBeacon(beaconUID, sBeaconName));
            }
        }
        /// <summary>
        /// Works the same way as AddBeacon; transceivers are written in the order they were added.
        /// </summary>
        public void AddTranceiver(int tcvrUID, string sTcvrName)
        {
            if (m_Tranceivers != null)
            {
                m_Tranceivers.Add(new CasiusXMLFileTransceiver(tcvrUID, sTcvrName));
            }
        }

        /// <summary>
        /// Converts logger items into acoustic and position records and stores them together as one
        /// data set. Both record lists must be non-null, because the loops themselves sit outside
        /// any try. The file info counts are taken after conversion, so ten acoustic items with one
        /// unusable item give an acoustic count of 9.
        /// </summary>
        public void AddDataSet(CasiusDataSetInfo dsData, List<ILoggerDataItem> acousticRecords, List<ILoggerDataItem> positionRecords)
        {
            List<CasiusXMLFileAcousticRecord> xmlAcRecords = new List<CasiusXMLFileAcousticRecord>();

            List<CasiusXMLFilePositionRecord> xmlPosRecords = new List<CasiusXMLFilePositionRecord>();

            // Process the acoustic records into a xml friendly format.
            foreach (ILoggerDataItem item in acousticRecords)
            {
                try
                {
                    // The as cast returns null instead of throwing for an item of another type.
                    // The property reads on the next line then throw, and the catch skips only
                    // that item.
                    ICasiusAcousticData acData = item.DataItem as ICasiusAcousticData;

                    // The timestamp comes from the logger item's CommonTime, not from the payload.
                    // The other values are copied as read, with no unit conversion at this stage.
                    xmlAcRecords.Add(new CasiusXMLFileAcousticRecord(item.CommonTime, acData.L, acData.M, acData.QBSum, acData.PitchDegrees, acData.RollDegrees, acData.HeadingDegrees, acData.TravelTimeMS, acData.Node1, acData.Node2, acData.Node3));
                }
                catch (Exception ex)
                {
                    // Logging instead of rethrowing keeps the loop going, so one bad item costs
                    // only its own record.
                    WindowsEvent.Log(ex);
                }
            }

            // Process the position records into a xml friendly format.
            foreach (ILoggerDataItem item in positionRecords)
            {
                try
                {
                    ICasiusPositionData posData = item.DataItem as ICasiusPositionData;

                    // Each position record keeps only easting and northing, paired with the item's
                    // CommonTime.
                    xmlPosRecords.Add(new CasiusXMLFilePositionRecord(item.CommonTime, posData.Easting, posData.Northing));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            if (m_DataSets != null)
            {
                try
                {
                    // dsData supplies the type, series name, start and end times, file name,
                    // vessel name and units. If reading it throws, the exception is logged and the
                    // whole data set, converted records included, is left out.
                    m_DataSets.Add(new CasiusXMLFileDataSet(dsData.DataSetType,
                                                            new CasiusXMLFileGenericData(dsData.SeriesName, new CasiusXMLFileFileInfo(dsData.StartTime, dsData.EndTime, xmlAcRecords.Count, xmlPosRecords.Count, dsData.FileName)),
                                                            dsData.VesselName, dsData.Units,
                                                            xmlAcRecords, xmlPosRecords));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }
        /// <summary>
        /// Each call overwrites the previous beacon values, so the last call before
        /// CreateCasiusXMLFile wins. Passing double.NaN for eastings, northings or depth makes
        /// CreateSettings write that element with no text.
        /// </summary>
        public void SetBeaconSettings(int nIndex, double dTATms, double dEastingsMetres, double dNorthingsMetres, double dDepthMetres, double dDepthErrorMetres, double dPositionErrorMetres)
        {
            if (m_Settings != null)
            {
                m_Settings.BeaconIndex = nIndex;
                m_Settings.TurnAroundTimeMS = dTATms;
                m_Settings.BeaconEastingsMetres = dEastingsMetres;
                m_Settings.BeaconNorthingsMetres = dNorthingsMetres;
                m_Settings.BeaconDepthMetres = dDepthMetres;
                m_Settings.BeaconDepthErrorMetres = dDepthErrorMetres;
                m_Settings.BeaconPositionErrorMetres = dPositionErrorMetres;
            }
        }
        /// <summary>
        /// Offsets and depths are stored in metres as passed. CreateSettings converts them to
        /// display units.
        /// </summary>
        public void SetTransceiverSettings(int nIndex, double dStbdOffsetMetres, double dFwdOffsetMetres, double dDepthOffsetMetres, double dDepthMetres, double dDepthErrorMetres, double dOffsetErrorMetres)
        {
            if (m_Settings != null)
            {
                m_Settings.TransceiverIndex = nIndex;
                m_Settings.TransceiverStarboardOffsetMetres = dStbdOffsetMetres;
                m_Settings.TransceiverForwardOffsetMetres = dFwdOffsetMetres;
                m_Settings.TransceiverDepthOffsetMetres = dDepthOffsetMetres;
                m_Settings.TransceiverDepthMetres = dDepthMetres;
                m_Settings.TransceiverDepthErrorMetres = dDepthErrorMetres;
                m_Settings.TransceiverOffsetErrorMetres = dOffsetErrorMetres;
            }
        }
        /// <summary>
        /// Corrections are stored in degrees, and CreateSettings writes them without conversion.
        /// </summary>
        public void SetCorrectionSettings(double dPitchCorrectionDegrees, double dRollCorrectionDegrees, double dHeadingCorrectionDegrees, double dKnownHeadingCorrectionDegrees)
        {
            if (m_Settings != null)
            {
                m_Settings.TransceiverToShipPitchCorrectionDegrees = dPitchCorrectionDegrees;
                m_Settings.TransceiverToShipRollCorrectionDegrees = dRollCorrectionDegrees;
                m_Settings.TransceiverToShipHeadingCorrectionDegrees = dHeadingCorrectionDegrees;
                m_Settings.KnownHeadingCorrectionDegrees = dKnownHeadingCorrectionDegrees;
            }
        }
        /// <summary>
        /// On output the three antenna offsets and the DGPS error go through the display unit
        /// conversion. The lag in seconds is written as given.
        /// </summary>
        public void SetGpsSettings(double dAntennaStbdOffsetMetres, double dAntennaFwdOffsetMetres, double dAntennaHeightOffsetMetres, double dDgpsLagSecs, double dDgpsErrorMetres)
        {
            if (m_Settings != null)
            {
                m_Settings.AntennaStarboardOffsetMetres = dAntennaStbdOffsetMetres;
                m_Settings.AntennaForwardOffsetMetres = dAntennaFwdOffsetMetres;
                m_Settings.AntennaHeightOffsetMetres = dAntennaHeightOffsetMetres;
                m_Settings.DGPSLagSecs = dDgpsLagSecs;
                m_Settings.DGPSErrorMetres = dDgpsErrorMetres;
            }
        }
        /// <summary>
        /// The speeds are stored exactly as passed. Conversion, if any, is left to CreateSettings.
        /// </summary>
        public void SetSoundVelocitySettings(double dSoundSpeedDuringCollectionMetresPerSec, double dSoundSpeedEstimateMetresPerSec, double dSoundSpeedErrorMetresPerSec)
        {
            if (m_Settings != null)
            {
                m_Settings.SoundVelocityDuringCollectionMetresPerSec = dSoundSpeedDuringCollectionMetresPerSec;
                m_Settings.SoundVelocityEstimateMetresPerSec = dSoundSpeedEstimateMetresPerSec;
                m_Settings.SoundVelocityErrorMetresPerSec = dSoundSpeedErrorMetresPerSec;
            }
        }
        /// <summary>
        /// The two range errors are converted as distances on output. The angle gate stays in
        /// degrees.
        /// </summary>
        public void SetRangeSettings(double dRangeErrorMetres, double dRangeGateErrorMetres, double dAngleGateDegrees)
        {
            if (m_Settings != null)
            {
                m_Settings.RangeErrorMetres = dRangeErrorMetres;
                m_Settings.RangeGateErrorMetres = dRangeGateErrorMetres;
                m_Settings.AngleGateDegrees = dAngleGateDegrees;
            }
        }
        /// <summary>
        /// The depth limit is converted as a distance on output. The boresight limit is written in
        /// degrees unchanged.
        /// </summary>
        public void SetLimitsSettings(double dBoresightAngleLimitDegrees, double dDepthDifferenceLimitMetres)
        {
            if (m_Settings != null)
            {
                m_Settings.BoresightAngleLimitDegrees = dBoresightAngleLimitDegrees;
                m_Settings.DepthDifferenceLimitMetres = dDepthDifferenceLimitMetres;
            }
        }
        /// <summary>
        /// A device number of 0 makes CreateSettings omit the DeviceNumber element entirely.
        /// </summary>
        public void SetMiscSettings(string sComment, string sVesselname, int nDeviceNum)
        {
            if (m_Settings != null)
            {
                m_Settings.Comments = sComment;
                m_Settings.VesselName = sVesselname;
                m_Settings.DeviceNumber = nDeviceNum;
            }
        }
        /// <summary>
        /// Written later without unit conversion.
        /// </summary>
        public void SetConvergence(double dConvergence)
        {
            if (m_Settings != null)
            {
                m_Settings.Convergence = dConvergence;
            }
        }
        /// <summary>
        /// Builds the CASIUSData root from the collected state and appends it to the document. Call
        /// it once, after all Add and Set calls, because state changed afterwards is not picked up.
        /// A second call would add a second root element, which XmlDocument rejects; that exception
        /// is logged and the first root stays. The root is appended last, so an exception before
        /// that point leaves the document holding only its declaration.
        /// </summary>
        public void CreateCasiusXMLFile()
        {
            try
            {
                XmlElement xmlCasiusData = doc.CreateElement("CASIUSData");

                if (m_Settings != null)
                {
                    // Add the settings element to the root.
                    XmlElement xmlSetting = m_Settings.CreateSettings(doc);
                    xmlCasiusData.AppendChild(xmlSetting);
                }

                // Create the array node and add to the root.
                XmlElement xmlBeacons = doc.CreateElement("Beacons");
                if (m_Beacons != null)
                {
                    foreach (CasiusXMLFileBeacon b in m_Beacons)
                    {
                        XmlElement xmlNeBeacon = b.CreateBeacon(doc);
                        xmlBeacons.AppendChild(xmlNeBeacon);
                    }
                }
                xmlCasiusData.AppendChild(xmlBeacons);

                // Create the Transceivers nodes and add to the root.
                XmlElement xmlTranceivers = doc.CreateElement("Transceivers");
                if (m_Tranceivers != null)
                {
                    foreach (CasiusXMLFileTransceiver b in m_Tranceivers)
                    {
                        XmlElement xmlNeTranceiver = b.CreateTransceiver(doc);
                        xmlTranceivers.AppendChild(xmlNeTranceiver);
                    }
                }
                xmlCasiusData.AppendChild(xmlTranceivers);

                // Create the DataSet nodes and add to the root.
                XmlElement xmlDataSets = doc.CreateElement("DataSets");
                if (m_DataSets != null)
                {
                    foreach (CasiusXMLFileDataSet ds in m_DataSets)
                    {
                        // Each data set builds its own subtree against doc, which lets it be
                        // appended here.
                        XmlElement xmlNewData = ds.CreateDataSet(doc);
                        xmlDataSets.AppendChild(xmlNewData);
                    }
                }
                xmlCasiusData.AppendChild(xmlDataSets);

                // Add all to the doc.
                doc.AppendChild(xmlCasiusData);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Writes the built document through a gzip stream to sFileName. Finish writes the gzip
        /// trailer. The finally block closes the stream whether or not saving failed. Errors are
        /// logged with code 51061 and not rethrown, so the caller gets no signal of failure.
        /// </summary>
        public void Save(string sFileName)
        {
            GZipOutputStream outputStream = null;
            try
            {
                // File.Create creates the file or truncates an existing one, so a failure after
                // this point can leave a partial or empty file.
                outputStream = new GZipOutputStream(File.Create(sFileName));

                doc.Save(outputStream);

                outputStream.Finish();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[CXF] Unexpected exception thrown when saving casius file.", 51061);
            }
            finally
            {
                if (outputStream != null)
                {
                    outputStream.Close();
                }
            }
        }
    }
    /// <summary>
    /// Holds every scalar setting in internal units and renders them as one Settings element.
    /// Doubles default to zero and both strings start empty, so settings that were never set are
    /// still written.
    /// </summary>
    [Serializable]
    public class CasiusXMLFileSettings
    {
        // Configured Settings.
        private int m_nTransceiverIndex;
        private int m_nBeaconIndex;
        private double m_TurnAroundTimeMS;
        /// <summary>
        /// NaN in this field, or in the northings and depth fields below, is written as an element
        /// with no text instead of a number.
        /// </summary>
        private double m_dBeaconEastingsMetres;
        private double m_dBeaconNorthingsMetres;
        private double m_dBeaconDepthMetres;
        private double m_dSoundVelocityDuringCollectionMetresPerSec;
        private double m_dSoundVelocityEstimateMetresPerSec;
        private double m_dTransceiverStarboardOffsetMetres;
        private double m_dTransceiverForwardOffsetMetres;
        private double m_dTransceiverDepthOffsetMetres;
        private double m_dTransceiverDepthMetres;
        private double m_dAntennaStarboardOffsetMetres;
        private double m_dAntennaForwardOffsetMetres;
        private double m_dAntennaHeightOffsetMetres;
        private double m_dDGPSLagSecs;
        // Error Estimates.
        private double m_dRangeErrorMetres;
        private double m_dRangeGateErrorMetres;
        private double m_dDGPSErrorMetres;
        private double m_dBeaconPositionErrorMetres;
        private double m_dBeaconDepthErrorMetres;
        private double m_dSoundVelocityErrorMetresPerSec;
        private double m_dTransceiverDepthErrorMetres;
        private double m_dTransceiverOffsetErrorMetres;
        // Limits
        private double m_dBoresightAngleLimitDegrees;
        private double m_dDepthDifferenceLimitMetres;
        private double m_dAngleGateDegrees;
        // Corrections
        private double m_dTransceiverToShipPitchCorrectionDegrees;
        private double m_dTransceiverToShipRollCorrectionDegrees;
        private double m_dTransceiverToShipHeadingCorrectionDegrees;
        private double m_dKnownHeadingCorrectionDegrees;
        // Misc.
        private string m_sComments;
        private string m_sVesselName;
        /// <summary>
        /// Zero makes CreateSettings leave out the DeviceNumber element.
        /// </summary>
        private int m_nDeviceNumber;
        private double m_dConvergence;

        public CasiusXMLFileSettings()
        {
            m_sComments = "";
            m_sVesselName = "";
        }

        /// <summary>
        /// Writes one child element per setting, always in the same order. Distances pass through
        /// DisplayUnits.ConvertInternalToDisplayValue with UnitType.Metres. Indices, turnaround
        /// time, DGPS lag, angles, corrections and convergence are written as stored. Numbers use
        /// the default ToString, so their format follows the current culture. After an exception is
        /// logged, the method returns the element built so far, or null if the failure came before
        /// the Settings element existed.
        /// </summary>
        public XmlElement CreateSettings(XmlDocument doc)
        {
            XmlElement xmlSettings = null;
            try
            {
                xmlSettings = doc.CreateElement("Settings");

                XmlElement xmlTx = doc.CreateElement("TransceiverIndex");
                xmlTx.InnerText = TransceiverIndex.ToString();
                xmlSettings.AppendChild(xmlTx);
                XmlElement xmlBe = doc.CreateElement("BeaconIndex");
                xmlBe.InnerText = BeaconIndex.ToString();
                xmlSettings.AppendChild(xmlBe);

                XmlElement xmlTAT = doc.CreateElement("TurnAroundTime");
                xmlTAT.InnerText = TurnAroundTimeMS.ToString();
                xmlSettings.AppendChild(xmlTAT);

                XmlElement xmlBeEast = doc.CreateElement("BeaconEastings");
                // Beacon eastings, northings and depth are the only values checked for NaN. For
                // example, NaN eastings give a BeaconEastings element with empty text, and 0 gives
                // the converted value of zero.
                if (double.IsNaN(BeaconEastingsMetres))
                {
                    xmlBeEast.InnerText = "";
                }
                else
                {
                    xmlBeEast.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, BeaconEastingsMetres).ToString();
                }
                xmlSettings.AppendChild(xmlBeEast);
                XmlElement xmlBeNorth = doc.CreateElement("BeaconNorthings");
                if (double.IsNaN(BeaconNorthingsMetres))
                {
                    xmlBeNorth.InnerText = "";
                }
                else
                {
                    xmlBeNorth.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, BeaconNorthingsMetres).ToString();
                }
                xmlSettings.AppendChild(xmlBeNorth);
                XmlElement xmlBeDep = doc.CreateElement("BeaconDepth");
                if (double.IsNaN(BeaconDepthMetres))
                {
                    xmlBeDep.InnerText = "";
                }
                else
                {
                    xmlBeDep.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, BeaconDepthMetres).ToString();
                }
                xmlSettings.AppendChild(xmlBeDep);
                XmlElement xmlSVC = doc.CreateElement("SoundVelocityDuringCollection");
                xmlSVC.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, SoundVelocityDuringCollectionMetresPerSec).ToString();
                xmlSettings.AppendChild(xmlSVC);
                XmlElement xmlSVE = doc.CreateElement("SoundVelocityEstimate");
                xmlSVE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, SoundVelocityEstimateMetresPerSec).ToString();
                xmlSettings.AppendChild(xmlSVE);

                XmlElement xmlTSO = doc.CreateElement("TransceiverStarboardOffset");
                xmlTSO.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, TransceiverStarboardOffsetMetres).ToString();
                xmlSettings.AppendChild(xmlTSO);
                XmlElement xmlTFO = doc.CreateElement("TransceiverForwardOffset");
                xmlTFO.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, TransceiverForwardOffsetMetres).ToString();
                xmlSettings.AppendChild(xmlTFO);
                XmlElement xmlTDO = doc.CreateElement("TransceiverDepthOffset");
                xmlTDO.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, TransceiverDepthOffsetMetres).ToString();
                xmlSettings.AppendChild(xmlTDO);
                XmlElement xmlTD = doc.CreateElement("TransceiverDepth");
                xmlTD.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, TransceiverDepthMetres).ToString();
                xmlSettings.AppendChild(xmlTD);

                XmlElement xmlAnSO = doc.CreateElement("AntennaStarboardOffset");
                xmlAnSO.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, AntennaStarboardOffsetMetres).ToString();
                xmlSettings.AppendChild(xmlAnSO);
                XmlElement xmlAnFO = doc.CreateElement("AntennaForwardOffset");
                xmlAnFO.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, AntennaForwardOffsetMetres).ToString();
                xmlSettings.AppendChild(xmlAnFO);
                XmlElement xmlAnHO = doc.CreateElement("AntennaHeightOffset");
                xmlAnHO.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, AntennaHeightOffsetMetres).ToString();
                xmlSettings.AppendChild(xmlAnHO);
                XmlElement xmlDL = doc.CreateElement("DGPSLag");
                // The lag stays in seconds; only distance values are converted.
                xmlDL.InnerText = DGPSLagSecs.ToString();
                xmlSettings.AppendChild(xmlDL);

                // Error estimates are distances, so each one goes through the same display unit
                // conversion as the positions.
                XmlElement xmlRE = doc.CreateElement("RangeError");
                xmlRE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, RangeErrorMetres).ToString();
                xmlSettings.AppendChild(xmlRE);
                XmlElement xmlRGE = doc.CreateElement("RangeGateError");
                xmlRGE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, RangeGateErrorMetres).ToString();
                xmlSettings.AppendChild(xmlRGE);
                XmlElement xmlDE = doc.CreateElement("DGPSError");
                xmlDE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, DGPSErrorMetres).ToString();
                xmlSettings.AppendChild(xmlDE);
                XmlElement xmlBPE = doc.CreateElement("BeaconPositionError");
                xmlBPE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, BeaconPositionErrorMetres).ToString();
                xmlSettings.AppendChild(xmlBPE);
                XmlElement xmlBDE = doc.CreateElement("BeaconDepthError");
                xmlBDE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, BeaconDepthErrorMetres).ToString();
                xmlSettings.AppendChild(xmlBDE);
                XmlElement xmlSVErr = doc.CreateElement("SoundVelocityError");
                xmlSVErr.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, SoundVelocityErrorMetresPerSec).ToString();
                xmlSettings.AppendChild(xmlSVErr);
                XmlElement xmlTDE = doc.CreateElement("TransceiverDepthError");
                xmlTDE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, TransceiverDepthErrorMetres).ToString();
                xmlSettings.AppendChild(xmlTDE);
                XmlElement xmlTOE = doc.CreateElement("TransceiverOffsetError");
                xmlTOE.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, TransceiverOffsetErrorMetres).ToString();
                xmlSettings.AppendChild(xmlTOE);

                XmlElement xmlBAL = doc.CreateElement("BoresightAngleLimit");
                // Angle values are written in degrees with no conversion.
                xmlBAL.InnerText = BoresightAngleLimitDegrees.ToString();
                xmlSettings.AppendChild(xmlBAL);
                XmlElement xmlDiffL = doc.CreateElement("DepthDifferenceLimit");
                xmlDiffL.InnerText = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Metres, DepthDifferenceLimitMetres).ToString();
                xmlSettings.AppendChild(xmlDiffL);
                XmlElement xmlAG = doc.CreateElement("AngleGate");
                xmlAG.InnerText = AngleGateDegrees.ToString();
                xmlSettings.AppendChild(xmlAG);

                if (KnownHeadingCorrectionDegrees != 0)
                {
                    XmlElement xmlPC1 = doc.CreateElement("KnownHeadingCorrection");
                    xmlPC1.InnerText = KnownHeadingCorrectionDegrees.ToString();
                    xmlSettings.AppendChild(xmlPC1);
                }
                // The transceiver-to-ship corrections are always written, zero included, in
                // degrees.
                XmlElement xmlPC = doc.CreateElement("TransceiverToShipPitchCorrection");
                xmlPC.InnerText = TransceiverToShipPitchCorrectionDegrees.ToString();
                xmlSettings.AppendChild(xmlPC);
                XmlElement xmlRC = doc.CreateElement("TransceiverToShipRollCorrection");
                xmlRC.InnerText = TransceiverToShipRollCorrectionDegrees.ToString();
                xmlSettings.AppendChild(xmlRC);
                XmlElement xmlHC = doc.CreateElement("TransceiverToShipHeadingCorrection");
                xmlHC.InnerText = TransceiverToShipHeadingCorrectionDegrees.ToString();
                xmlSettings.AppendChild(xmlHC);

                XmlElement xmlComment = doc.CreateElement("Comment");
                // Comment and VesselName are always written. They are empty unless SetMiscSettings
                // supplied values.
                xmlComment.InnerText = Comments;
                xmlSettings.AppendChild(xmlComment);
                XmlElement xmlVesselName = doc.CreateElement("VesselName");
                xmlVesselName.InnerText = VesselName;
                xmlSettings.AppendChild(xmlVesselName);
                // Only zero counts as no device. Any other value, including a negative one, is
                // written.
                if (DeviceNumber != 0)
                {
                    XmlElement xmlDeviceNum = doc.CreateElement("DeviceNumber");
                    xmlDeviceNum.InnerText = DeviceNumber.ToString();
                    xmlSettings.AppendChild(xmlDeviceNum);
                }

                // Always written, zero included.
                XmlElement xmlConvergence = doc.CreateElement("Convergence");
                xmlConvergence.InnerText = Convergence.ToString();
                xmlSettings.AppendChild(xmlConvergence);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return xmlSettings;
        }

        #region public_properties
        public int TransceiverIndex
        {
            get { return m_nTransceiverIndex; }
            set { m_nTransceiverIndex = value; }
        }
        public int BeaconIndex
        {
            get { return m_nBeaconIndex; }
            set { m_nBeaconIndex = value; }
        }
        public double TurnAroundTimeMS
        {
            get { return m_TurnAroundTimeMS; }
            set { m_TurnAroundTimeMS = value; }
        }
        /// <summary>
        /// Set this to double.NaN to have the beacon easting written as an element with no text.
        /// </summary>
        public double BeaconEastingsMetres
        {
            get { return m_dBeaconEastingsMetres; }
            set { m_dBeaconEastingsMetres = value; }
        }
        public double BeaconNorthingsMetres
        {
            get { return m_dBeaconNorthingsMetres; }
            set { m_dBeaconNorthingsMetres = value; }
        }
        public double BeaconDepthMetres
        {
            get { return m_dBeaconDepthMetres; }
            set { m_dBeaconDepthMetres = value; }
        }
        public double SoundVelocityDuringCollectionMetresPerSec
        {
            get { return m_dSoundVelocityDuringCollectionMetresPerSec; }
            set { m_dSoundVelocityDuringCollectionMetresPerSec = value; }
        }
        public double SoundVelocityEstimateMetresPerSec
        {
            get { return m_dSoundVelocityEstimateMetresPerSec; }
            set { m_dSoundVelocityEstimateMetresPerSec = value; }
        }
        public double TransceiverStarboardOffsetMetres
        {
            get { return m_dTransceiverStarboardOffsetMetres; }
            set { m_dTransceiverStarboardOffsetMetres = value; }
        }
        public double TransceiverForwardOffsetMetres
        {
            get { return m_dTransceiverForwardOffsetMetres; }
            set { m_dTransceiverForwardOffsetMetres = value; }
        }
        public double TransceiverDepthOffsetMetres
        {
            get { return m_dTransceiverDepthOffsetMetres; }
            set { m_dTransceiverDepthOffsetMetres = value; }
        }
        public double TransceiverDepthMetres
        {
            get { return m_dTransceiverDepthMetres; }
            set { m_dTransceiverDepthMetres = value; }
        }
        public double AntennaStarboardOffsetMetres
        {
            get { return m_dAntennaStarboardOffsetMetres; }
            set { m_dAntennaStarboardOffsetMetres = value; }
        }
        public double AntennaForwardOffsetMetres
        {
            get { return m_dAntennaForwardOffsetMetres; }
            set { m_dAntennaForwardOffsetMetres = value; }
        }
        public double AntennaHeightOffsetMetres
        {
            get { return m_dAntennaHeightOffsetMetres; }
            set { m_dAntennaHeightOffsetMetres = value; }
        }
        public double DGPSLagSecs
        {
            get { return m_dDGPSLagSecs; }
            set { m_dDGPSLagSecs = value; }
        }
        public double RangeErrorMetres
        {
            get { return m_dRangeErrorMetres; }
            set { m_dRangeErrorMetres = value; }
        }
        public double RangeGateErrorMetres
        {
            get { return m_dRangeGateErrorMetres; }
            set { m_dRangeGateErrorMetres = value; }
        }
        public double DGPSErrorMetres
        {
            get { return m_dDGPSErrorMetres; }
            set { m_dDGPSErrorMetres = value; }
        }
        public double BeaconPositionErrorMetres
        {
            get { return m_dBeaconPositionErrorMetres; }
            set { m_dBeaconPositionErrorMetres = value; }
        }
        public double BeaconDepthErrorMetres
        {
            get { return m_dBeaconDepthErrorMetres; }
            set { m_dBeaconDepthErrorMetres = value; }
        }
        public double SoundVelocityErrorMetresPerSec
        {
            get { return m_dSoundVelocityErrorMetresPerSec; }
            set { m_dSoundVelocityErrorMetresPerSec = value; }
        }
        public double TransceiverDepthErrorMetres
        {
            get { return m_dTransceiverDepthErrorMetres; }
            set { m_dTransceiverDepthErrorMetres = value; }
        }
        public double TransceiverOffsetErrorMetres
        {
            get { return m_dTransceiverOffsetErrorMetres; }
            set { m_dTransceiverOffsetErrorMetres = value; }
        }
        public double BoresightAngleLimitDegrees
        {
            get { return m_dBoresightAngleLimitDegrees; }
            set { m_dBoresightAngleLimitDegrees = value; }
        }
        public double DepthDifferenceLimitMetres
        {
            get { return m_dDepthDifferenceLimitMetres; }
            set { m_dDepthDifferenceLimitMetres = value; }
        }
        public double AngleGateDegrees
        {
            get { return m_dAngleGateDegrees; }
            set { m_dAngleGateDegrees = value; }
        }
        public double TransceiverToShipPitchCorrectionDegrees
        {
            get { return m_dTransceiverToShipPitchCorrectionDegrees; }
            set { m_dTransceiverToShipPitchCorrectionDegrees = value; }
        }
        public double TransceiverToShipRollCorrectionDegrees
        {
            get { return m_dTransceiverToShipRollCorrectionDegrees; }
            set { m_dTransceiverToShipRollCorrectionDegrees = value; }
        }
        public double TransceiverToShipHeadingCorrectionDegrees
        {
            get { return m_dTransceiverToShipHeadingCorrectionDegrees; }
            set { m_dTransceiverToShipHeadingCorrectionDegrees = value; }
        }
        public double KnownHeadingCorrectionDegrees
        {
            get { return m_dKnownHeadingCorrectionDegrees; }
            set { m_dKnownHeadingCorrectionDegrees = value; }
        }
        public string Comments
        {
            get { return m_sComments; }
            set { m_sComments = value; }
        }
        public string VesselName
        {
            get { return m_sVesselName; }
            set { m_sVesselName = value; }
        }
        /// <summary>
        /// 0 leaves the element out of the output.
        /// </summary>
        public int DeviceNumber
        {
            get { return m_nDeviceNumber; }
            set { m_nDeviceNumber = value; }
        }
        /// <summary>
        /// Written as stored; CreateSettings applies no unit conversion to it.
        /// </summary>
        public double Convergence
        {
            get { return m_dConvergence; }
            set { m_dConvergence = value; }
        }
        #endregion
    }
    /// <summary>
    /// Index and name for one beacon entry. CreateBeacon turns it into a Beacon element with Index
    /// and Name children.
    /// </summary>
    [Serializable]
    public class CasiusXMLFileBeacon
    {
        private int m_Index;
        private string m_Name;

        public CasiusXMLFileBeacon()
        {
            // Name starts empty, so CreateBeacon can read it even when only Index has been set.
            m_Name = "";
        }
        /// <summary>
        /// Stores the values as given. A null name is accepted here and only causes an exception
        /// later, in CreateBeacon.
        /// </summary>
        public CasiusXMLFileBeacon(int index, string name)
        {
            try
            {
                Index = index;
                Name = name;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[CXF] Unexpected exception thrown by CasiusXMLFileBeacon constructor.", 51062);
            }
        }

        /// <summary>
        /// Builds the element with the caller's document so the result can be appended there. If
        /// Name is null, ToString throws after Index has been appended; the exception is logged and
        /// the element is returned without a Name child.
        /// </summary>
        public XmlElement CreateBeacon(XmlDocument doc)
        {
            XmlElement xmlBeacon = null;
            try
            {
                xmlBeacon = doc.CreateElement("Beacon");

                XmlElement xmlIndex = doc.CreateElement("Index");
                xmlIndex.InnerText = Index.ToString();
                xmlBeacon.AppendChild(xmlIndex);

                XmlElement xmlName = doc.CreateElement("Name");
                xmlName.InnerText = Name.ToString();
                xmlBeacon.AppendChild(xmlName);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return xmlBeacon;
        }

        #region public_properites
        /// <summary>
        /// Written out with default ToString formatting; no range check is applied.
        /// </summary>
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        #endregion
    }
    /// <summary>
    /// Same shape and rules as CasiusXMLFileBeacon, rendered as a Transceiver element.
    /// </summary>
    [Serializable]
    public class CasiusXMLFileTransceiver
    {
        private int m_Index;
        private string m_Name;

        public CasiusXMLFileTransceiver()
        {
            // Starts empty so CreateTransceiver has a name to write even when only Index is set.
            m_Name = "";
        }
        /// <summary>
        /// A null name is stored as given and only causes an exception when CreateTransceiver runs.
        /// </summary>
        public CasiusXMLFileTransceiver(int index, string name)
        {
            try
            {
                Index = index;
                Name = name;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[CXF] Unexpected exception thrown by CasiusXMLFileTransceiver constructor.", 51063);
            }
        }

        /// <summary>
        /// Uses the caller's document so the result can be appended there. A null Name makes
        /// ToString throw after Index was appended, so the logged failure returns a Transceiver
        /// element with no Name child.
        /// </summary>
        public XmlElement CreateTransceiver(XmlDocument doc)
        {
            XmlElement xmlTrans = null;
            try
            {
                xmlTrans = doc.CreateElement("Transceiver");

                XmlElement xmlIndex = doc.CreateElement("Index");
                xmlIndex.InnerText = Index.ToString();
                xmlTrans.AppendChild(xmlIndex);

                XmlElement xmlName = doc.CreateElement("Name");
                xmlName.InnerText = Name.ToString();
                xmlTrans.AppendChild(xmlName);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return xmlTrans;
        }

        #region public_properites
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
        /// <summary>
        /// The value is written as the Name element text; null here produces the partial element
        /// described for CreateTransceiver.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        #endregion
    }
}
