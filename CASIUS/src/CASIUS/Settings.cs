/*
 * Holds every numeric and text parameter a calibration run needs, exposes each one through a plain
 * get/set property, and moves them to and from XML. ExportIt writes one child element per value
 * under the element it is given, and ImportIt reads them back by matching element names, so the
 * tag strings in the two methods must stay identical. Check runs after values are entered or
 * loaded and before they are used; it throws a CasiusException for the first value still NaN.
 * HeadingCorrectionKnown decides whether the known heading correction is written, read and
 * checked. BinaryCopyOut returns a field-by-field copy.
 */
using System.Xml;
using Ixmebex.Utilities;

namespace CASIUS
    {
    public class Settings
        {
        
        //The number of the transceiver in the database. We need that so we may link it to the transceiver inclinometry settings
        int m_nTransceiverIndex;
        //The number of the beacon in the database. We need that so we may link it to the timing and range
        int m_nBeaconIndex;

        /// <summary>
        /// Starts at 0.0, and ImportIt resets it to 0.0 before reading. A file with no Convergence
        /// element therefore loads as zero instead of keeping the previous value. It is the only
        /// double written with four decimals.
        /// </summary>
        double m_dConvergence;
        //I was hoping to get these from the system, but apparently not.
        double m_dTurnaroundTime;
        /// <summary>
        /// The estimated beacon position starts at 0.0, like every double here that the constructor
        /// does not set. Check treats only NaN as "not entered", so 0.0 passes.
        /// </summary>
        double m_dBeaconEastings;
        double m_dBeaconNorthings;
        double m_dBeaconDepth;
        /// <summary>
        /// The sound velocity during collection and the sound velocity estimate are separate
        /// values, with separate XML tags and separate Check messages.
        /// </summary>
        double m_dSoundVelocityDuringCollection;
        double m_dSoundVelocityEstimate;
        double m_dTransceiverStarboardOffset;
        double m_dTransceiverForwardOffset;
        double m_dTransceiverDepthOffset;
        double m_dTransceiverDepth;
        double m_dAntennaStarboardOffset;
        double m_dAntennaForwardOffset;
        double m_dAntennaHeightOffset;
        /// <summary>
        /// Stored in XML under the tag DGPSLag, without the underscore.
        /// </summary>
        double m_dDGPS_Lag;
        /// <summary>
        /// These error estimates must all be non-NaN for Check to pass. Nothing in this class
        /// limits their sign or size.
        /// </summary>
        double m_dRangeError;
        double m_dRangeGateError;
        /// <summary>
        /// The only error estimate the constructor sets to something other than 0.0; it starts at
        /// 2.0.
        /// </summary>
        double m_dDGPSError;
        double m_dBeaconPositionError;
        double m_dBeaconDepthError;
        double m_dSoundVelocityError;
        double m_dTransceiverDepthError;
        double m_dTransceiverOffsetError;
        /// <summary>
        /// These limits and gates are stored and checked for NaN only. No range is enforced here.
        /// </summary>
        double m_dBoresightAngleLimit;
        double m_dDepthDifferenceLimit;
        double m_dAngleGate;
        /// <summary>
        /// False unless set or loaded. It controls three things: whether ExportIt writes
        /// KnownHeadingCorrection, whether Check requires it, and, on load, whether that element
        /// was present.
        /// </summary>
        bool m_bHeadingCorrectionKnown;
        /// <summary>
        /// Only meaningful while m_bHeadingCorrectionKnown is true. Otherwise it is neither
        /// exported nor checked, though it keeps its value.
        /// </summary>
        double m_dKnownHeadingCorrection;

        /// <summary>
        /// The three transceiver-to-ship corrections are always exported and always checked,
        /// whatever the heading flag says.
        /// </summary>
        double m_dTransceiverToShipPitchCorrection;
        double m_dTransceiverToShipRollCorrection;
        double m_dTransceiverToShipHeadingCorrection;

        /// <summary>
        /// ExportIt, ImportIt and Check never touch it. It gets 1.0 from the constructor and keeps
        /// whatever a caller sets through SVfiddle.
        /// </summary>
        double m_dSVfiddle;     //a factor to multiply the calculated sound velocity by, as a fiddle factor.
        //We would expect this to be 1.00 always

        //now for some meta data
        string m_sComment;
        /// <summary>
        /// The vessel name and device number start as empty strings and are saved and loaded as raw
        /// text.
        /// </summary>
        string m_sVesselName;
        string m_sDeviceNumber;


        /// <summary>
        /// Starts at -1. The setter stores any value unchecked, as every setter in this class does.
        /// A TransceiverIndex element that fails to parse on import leaves 0, because int.TryParse
        /// writes 0 to its out argument on failure.
        /// </summary>
        public int TransceiverIndex
            {
            get
                {
                return m_nTransceiverIndex;
                }
            set
                {
                m_nTransceiverIndex = value;
                }
            }
        /// <summary>
        /// Starts at -1. It follows the same parse rule as TransceiverIndex, so unreadable text
        /// loads as 0.
        /// </summary>
        public int BeaconIndex
            {
            get
                {
                return m_nBeaconIndex;
                }
            set
                {
                m_nBeaconIndex = value;
                }
            }
        /// <summary>
        /// Saved under the tag TurnAroundTime with a capital A, and ImportIt matches that exact
        /// spelling.
        /// </summary>
        public double TurnaroundTime
            {
            get
                {
                return m_dTurnaroundTime;
                }
            set
                {
                m_dTurnaroundTime = value;
                }
            }
        public double BeaconEastings
            {
            get
                {
                return m_dBeaconEastings;
                }
            set
                {
                m_dBeaconEastings = value;
                }
            }
        public double BeaconNorthings
            {
            get
                {
                return m_dBeaconNorthings;
                }
            set
                {
                m_dBeaconNorthings = value;
                }
            }
        public double BeaconDepth
            {
            get
                {
                return m_dBeaconDepth;
                }
            set
                {
                m_dBeaconDepth = value;
                }
            }
        /// <summary>
        /// Holds the velocity that applied while the data was collected; the estimate is kept apart
        /// in SoundVelocityEstimate.
        /// </summary>
        public double SoundVelocityDuringCollection
            {
            get
                {
                return m_dSoundVelocityDuringCollection;
                }
            set
                {
                m_dSoundVelocityDuringCollection = value;
                }
            }
        public double SoundVelocityEstimate
            {
            get
                {
                return m_dSoundVelocityEstimate;
                }
            set
                {
                m_dSoundVelocityEstimate = value;
                }
            }
        public double TransceiverStarboardOffset
            {
            get
                {
                return m_dTransceiverStarboardOffset;
                }
            set
                {
                m_dTransceiverStarboardOffset = value;
                }
            }
        public double TransceiverForwardOffset
            {
            get
                {
                return m_dTransceiverForwardOffset;
                }
            set
                {
                m_dTransceiverForwardOffset = value;
                }
            }
        public double TransceiverDepthOffset
            {
            get
                {
                return m_dTransceiverDepthOffset;
                }
            set
                {
                m_dTransceiverDepthOffset = value;
                }
            }
        public double TransceiverDepth
            {
            get
                {
                return m_dTransceiverDepth;
                }
            set
                {
                m_dTransceiverDepth = value;
                }
            }
        public double AntennaStarboardOffset
            {
            get
                {
                return m_dAntennaStarboardOffset;
                }
            set
                {
                m_dAntennaStarboardOffset = value;
                }
            }
        public double AntennaForwardOffset
            {
            get
                {
                return m_dAntennaForwardOffset;
                }
            set
                {
                m_dAntennaForwardOffset = value;
                }
            }
        public double AntennaHeightOffset
            {
            get
                {
                return m_dAntennaHeightOffset;
                }
            set
                {
                m_dAntennaHeightOffset = value;
                }
            }
        /// <summary>
        /// Saved and loaded under the tag DGPSLag.
        /// </summary>
        public double DGPS_Lag
            {
            get
                {
                return m_dDGPS_Lag;
                }
            set
                {
                m_dDGPS_Lag = value;
                }
            }
        public double RangeError
            {
            get
                {
                return m_dRangeError;
                }
            set
                {
                m_dRangeError = value;
                }
            }
        public double RangeGateError
            {
            get
                {
                return m_dRangeGateError;
                }
            set
                {
                m_dRangeGateError = value;
                }
            }
        /// <summary>
        /// Starts at 2.0 from the constructor, so unlike the other error estimates it is not zero
        /// before being set.
        /// </summary>
        public double DGPSError
            {
            get
                {
                return m_dDGPSError;
                }
            set
                {
                m_dDGPSError = value;
                }
            }
        public double BeaconPositionError
            {
            get
                {
                return m_dBeaconPositionError;
                }
            set
                {
                m_dBeaconPositionError = value;
                }
            }
        public double BeaconDepthError
            {
            get
                {
                return m_dBeaconDepthError;
                }
            set
                {
                m_dBeaconDepthError = value;
                }
            }
        public double SoundVelocityError
            {
            get
                {
                return m_dSoundVelocityError;
                }
            set
                {
                m_dSoundVelocityError = value;
                }
            }
        public double TransceiverDepthError
            {
            get
                {
                return m_dTransceiverDepthError;
                }
            set
                {
                m_dTransceiverDepthError = value;
                }
            }
        public double TransceiverOffsetError
            {
            get
                {
                return m_dTransceiverOffsetError;
                }
            set
                {
                m_dTransceiverOffsetError = value;
                }
            }
        public double BoresightAngleLimit
            {
            get
                {
                return m_dBoresightAngleLimit;
                }
            set
                {
                m_dBoresightAngleLimit = value;
                }
            }
        public double DepthDifferenceLimit
            {
            get
                {
                return m_dDepthDifferenceLimit;
                }
            set
                {
                m_dDepthDifferenceLimit = value;
                }
            }
        public double AngleGate
            {
            get
                {
                return m_dAngleGate;
                }
            set
                {
                m_dAngleGate = value;
                }
            }
        /// <summary>
        /// Setting this to false does not clear KnownHeadingCorrection. ExportIt simply omits that
        /// element, so reloading the file leaves the flag false.
        /// </summary>
        public bool HeadingCorrectionKnown
            {
            get
                {
                return m_bHeadingCorrectionKnown;
                }
            set
                {
                m_bHeadingCorrectionKnown = value;
                }
            }
        /// <summary>
        /// Check ignores this value, even NaN, while HeadingCorrectionKnown is false.
        /// </summary>
        public double KnownHeadingCorrection
            {
            get
                {
                return m_dKnownHeadingCorrection;
                }
            set
                {
                m_dKnownHeadingCorrection = value;
                }
            }
        public double TransceiverToShipPitchCorrection
            {
            get
                {
                return m_dTransceiverToShipPitchCorrection;
                }
            set
                {
                m_dTransceiverToShipPitchCorrection = value;
                }
            }
        public double TransceiverToShipRollCorrection
            {
            get
                {
                return m_dTransceiverToShipRollCorrection;
                }
            set
                {
                m_dTransceiverToShipRollCorrection = value;
                }
            }
        public double TransceiverToShipHeadingCorrection
            {
            get
                {
                return m_dTransceiverToShipHeadingCorrection;
                }
            set
                {
                m_dTransceiverToShipHeadingCorrection = value;
                }
            }
        public string Comment
            {
            get
                {
                return m_sComment;
                }
            set
                {
                m_sComment = value;
                }
            }
        public string VesselName
            {
            get
                {
                return m_sVesselName;
                }
            set
                {
                m_sVesselName = value;
                }
            }
        public string DeviceNumber
            {
            get
                {
                return m_sDeviceNumber;
                }
            set
                {
                m_sDeviceNumber = value;
                }
            }
        /// <summary>
        /// Not part of the XML. After an import into a new Settings it is still 1.0, whatever it
        /// was when exported.
        /// </summary>
        public double SVfiddle
            {
            get
                {
                return m_dSVfiddle;
                }
            set
                {
                m_dSVfiddle = value;
                }

            }
        /// <summary>
        /// Written with the F4 format rather than F3. ImportIt sets it to 0.0 when the element is
        /// absent.
        /// </summary>
        public double Convergence
            {
            get
                {
                return m_dConvergence;
                }
            set
                {
                m_dConvergence = value;
                }
            }

        /// <summary>
        /// Only the sound velocity factor, the DGPS error, both indices and the three strings get
        /// explicit starting values. Every other double starts at 0.0 and the heading flag starts
        /// false.
        /// </summary>
        public Settings()
            {
            m_dSVfiddle = 1.0;
            m_dDGPSError = 2.0;
            // A value of -1 for either index means none has been chosen yet; a successful import
            // replaces it.
            m_nTransceiverIndex = -1;
            m_nBeaconIndex = -1;
            // Empty strings rather than null, so a fresh instance exports three empty text
            // elements.
            m_sComment = "";
            m_sVesselName = "";
            m_sDeviceNumber = "";
            m_dConvergence = 0.0;
            }

        /// <summary>
        /// Appends the values as children of the given element and does not remove existing
        /// children, so it expects an element that has not been filled already. Element order does
        /// not matter to ImportIt, which matches by name.
        /// </summary>
        public void ExportIt(XmlElement element, XmlDocument document)
            {
            // The indices are written as plain integer text, -1 included, and read back with
            // int.TryParse.
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverIndex", m_nTransceiverIndex.ToString());
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BeaconIndex", m_nBeaconIndex.ToString());
            // F3 is the .NET fixed-point format with three decimals. Under that format 1500.12345
            // becomes 1500.123, so digits beyond the third decimal do not survive a save and
            // reload.
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TurnAroundTime", GARLATIXUtils.Double2String(m_dTurnaroundTime, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BeaconEastings", GARLATIXUtils.Double2String(m_dBeaconEastings, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BeaconNorthings", GARLATIXUtils.Double2String(m_dBeaconNorthings, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BeaconDepth", GARLATIXUtils.Double2String(m_dBeaconDepth, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "SoundVelocityDuringCollection", GARLATIXUtils.Double2String(m_dSoundVelocityDuringCollection, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "SoundVelocityEstimate", GARLATIXUtils.Double2String(m_dSoundVelocityEstimate, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverStarboardOffset", GARLATIXUtils.Double2String(m_dTransceiverStarboardOffset, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverForwardOffset", GARLATIXUtils.Double2String(m_dTransceiverForwardOffset, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverDepthOffset", GARLATIXUtils.Double2String(m_dTransceiverDepthOffset, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverDepth", GARLATIXUtils.Double2String(m_dTransceiverDepth, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "AntennaStarboardOffset", GARLATIXUtils.Double2String(m_dAntennaStarboardOffset, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "AntennaForwardOffset", GARLATIXUtils.Double2String(m_dAntennaForwardOffset, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "AntennaHeightOffset", GARLATIXUtils.Double2String(m_dAntennaHeightOffset, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "DGPSLag", GARLATIXUtils.Double2String(m_dDGPS_Lag, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "RangeError", GARLATIXUtils.Double2String(m_dRangeError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "RangeGateError", GARLATIXUtils.Double2String(m_dRangeGateError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "DGPSError", GARLATIXUtils.Double2String(m_dDGPSError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BeaconPositionError", GARLATIXUtils.Double2String(m_dBeaconPositionError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BeaconDepthError", GARLATIXUtils.Double2String(m_dBeaconDepthError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "SoundVelocityError", GARLATIXUtils.Double2String(m_dSoundVelocityError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverDepthError", GARLATIXUtils.Double2String(m_dTransceiverDepthError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverOffsetError", GARLATIXUtils.Double2String(m_dTransceiverOffsetError, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "BoresightAngleLimit", GARLATIXUtils.Double2String(m_dBoresightAngleLimit, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "DepthDifferenceLimit", GARLATIXUtils.Double2String(m_dDepthDifferenceLimit, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "AngleGate", GARLATIXUtils.Double2String(m_dAngleGate, "F3"));
            // When the flag is false, the element is left out entirely. ImportIt relies on its
            // absence to set the flag false.
            if ( m_bHeadingCorrectionKnown )
                GARLATIXUtils.XmlAppendAndCreateElement(document, element, "KnownHeadingCorrection", GARLATIXUtils.Double2String(m_dKnownHeadingCorrection, "F3"));
            // The three transceiver-to-ship corrections are written whatever the heading flag
            // says.
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverToShipPitchCorrection", GARLATIXUtils.Double2String(m_dTransceiverToShipPitchCorrection, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverToShipRollCorrection", GARLATIXUtils.Double2String(m_dTransceiverToShipRollCorrection, "F3"));
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "TransceiverToShipHeadingCorrection", GARLATIXUtils.Double2String(m_dTransceiverToShipHeadingCorrection, "F3"));

            // The text values go in exactly as stored. ImportIt reads them back through InnerText.
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "Comment", m_sComment);
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "VesselName", m_sVesselName);
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "DeviceNumber", m_sDeviceNumber);
            GARLATIXUtils.XmlAppendAndCreateElement(document, element, "Convergence", GARLATIXUtils.Double2String(m_dConvergence, "F4"));//because this can be +/- < 1.0*10^-3 generally
            }

        public void Check() //Check if all the various parameters in the settings have been set, and if not, throw an exception, that will be caught by the main app.
            {
            // The tests run in a fixed order and stop at the first NaN. If both TurnaroundTime and
            // BeaconDepth are NaN, only the turn-around-time message appears; the beacon depth
            // message follows on the next call, once that value is filled. Nothing else about the
            // values, such as sign or range, is tested.
            if ( double.IsNaN(m_dTurnaroundTime) )
                throw new CasiusException("Please enter a Turn Around Time, on the Settings Tab");
            if ( double.IsNaN(m_dBeaconEastings) )
                throw new CasiusException("Please enter an estimate of Beacon Eastings, on the Settings Tab"); ;
            if ( double.IsNaN(m_dBeaconNorthings) )
                throw new CasiusException("Please enter an estimate of Beacon Northings, on the Settings Tab");
            if ( double.IsNaN(m_dBeaconDepth) )
                throw new CasiusException("Please enter an estimate of Beacon Depth, on the Settings Tab");
            if ( double.IsNaN(m_dSoundVelocityDuringCollection) )
                throw new CasiusException("Please enter the Sound Velocity during data collection, on the Settings Tab");
            if ( double.IsNaN(m_dSoundVelocityEstimate) )
                throw new CasiusException("Please enter an estimate of Sound Velocity, on the Settings Tab");
            if ( double.IsNaN(m_dTransceiverStarboardOffset) )
                throw new CasiusException("Please enter an estimate of Transceiver Starboard Offset, on the Settings Tab");
            if ( double.IsNaN(m_dTransceiverForwardOffset) )
                throw new CasiusException("Please enter an estimate of Transceiver Forward Offset, on the Settings Tab");
            if ( double.IsNaN(m_dTransceiverDepthOffset) )
                throw new CasiusException("Please enter an estimate of Transceiver Depth Offset, on the Settings Tab");
            if ( double.IsNaN(m_dTransceiverDepth) )
                throw new CasiusException("Please enter an estimate of Transceiver Depth, on the Settings Tab");
            if ( double.IsNaN(m_dAntennaStarboardOffset) )
                throw new CasiusException("Please enter an estimate of Antenna Starboard Offset, on the Settings Tab");
            if ( double.IsNaN(m_dAntennaForwardOffset) )
                throw new CasiusException("Please enter an estimate of Antenna Forward Offset, on the Settings Tab");
            if ( double.IsNaN(m_dAntennaHeightOffset) )
                throw new CasiusException("Please enter an estimate of Antenna Height Offset, on the Settings Tab");
            if ( double.IsNaN(m_dDGPS_Lag) )
                throw new CasiusException("Please enter the DGPS Lag, on the Settings Tab");

            // The error estimates are tested in the same order they are exported.
            if ( double.IsNaN(m_dRangeError) )
                throw new CasiusException("Please enter the Range Error, on the Settings Tab");
            if ( double.IsNaN(m_dRangeGateError) )
                throw new CasiusException("Please enter the Range Gate Error, on the Settings Tab");
            if ( double.IsNaN(m_dDGPSError) )
                throw new CasiusException("Please enter the DGPS Error, on the Settings Tab");
            if ( double.IsNaN(m_dBeaconPositionError) )
                throw new CasiusException("Please enter the Beacon Position Estimate Error, on the Settings Tab");
            if ( double.IsNaN(m_dBeaconDepthError) )
                throw new CasiusException("Please enter the Beacon Depth Estimate Error, on the Settings Tab");
            if ( double.IsNaN(m_dSoundVelocityError) )
                throw new CasiusException("Please enter the Sound Velocity Estimate Error, on the Settings Tab");
            if ( double.IsNaN(m_dTransceiverDepthError) )
                throw new CasiusException("Please enter the Transceiver Depth Estimate Error, on the Settings Tab");
            if ( double.IsNaN(m_dTransceiverOffsetError) )
                throw new CasiusException("Please enter the Transceiver Offset Estimate Error, on the Settings Tab");
            if ( double.IsNaN(m_dBoresightAngleLimit) )
                throw new CasiusException("Please enter the Boresight Angle Limit, on the Settings Tab");
            if ( double.IsNaN(m_dDepthDifferenceLimit) )
                throw new CasiusException("Please enter the Depth Difference Limit, on the Settings Tab");
            if ( double.IsNaN(m_dAngleGate) )
                throw new CasiusException("Please enter the Angle Gate, on the Settings Tab");
            // With HeadingCorrectionKnown false, a NaN KnownHeadingCorrection passes. With it
            // true, the same NaN throws, and the message offers both remedies.
            if ( m_bHeadingCorrectionKnown && double.IsNaN(m_dKnownHeadingCorrection) )
                throw new CasiusException("Please enter the Known Heading Correction, on the Settings Tab, or deselect that you know the heading correction");

            // These three are tested unconditionally, even when the heading correction is not
            // known.
            if ( double.IsNaN( m_dTransceiverToShipPitchCorrection ) )
                throw new CasiusException("Please enter the Transceiver to Ship Pitch Correction during data collection, on the Settings Tab");
            if ( double.IsNaN( m_dTransceiverToShipRollCorrection ))
                throw new CasiusException("Please enter the Transceiver to Ship Roll Correction during data collection, on the Settings Tab");
            if ( double.IsNaN( m_dTransceiverToShipHeadingCorrection ))
                throw new CasiusException("Please enter the Transceiver to Ship Heading Correction during data collection, on the Settings Tab");
            // Convergence is the last test, so its message appears only after every other value is
            // filled.
            if ( double.IsNaN(m_dConvergence) )
                throw new CasiusException("Please enter the Heading Convergence during data collection, on the Settings Tab");
            }

        /// <summary>
        /// Merges the values into this instance instead of starting fresh. Any value whose element
        /// is missing keeps its current value, except the heading flag and Convergence, which are
        /// reset first. Unknown element names are skipped, and if a name appears twice, the later
        /// one wins.
        /// </summary>
        public void ImportIt(XmlElement element, XmlDocument document)
            {
            // Resetting here lets the KnownHeadingCorrection element alone decide the flag. A file
            // saved without it leaves the flag false even if this instance had it true.
            m_bHeadingCorrectionKnown = false;
            m_dConvergence = 0.0;
            // Every child node must be an element: a text or comment node would make the cast in
            // the foreach throw InvalidCastException. Names are compared exactly and
            // case-sensitively.
            foreach ( XmlElement xmlSubElement in element.ChildNodes )
                {

                // The index is parsed straight into the field. If parsing fails, the field becomes
                // 0, not -1.
                if ( xmlSubElement.Name.Equals("TransceiverIndex") )
                    int.TryParse(xmlSubElement.InnerText, out m_nTransceiverIndex);
                else if ( xmlSubElement.Name.Equals("BeaconIndex") )
                    int.TryParse(xmlSubElement.InnerText, out m_nBeaconIndex);
                else if ( xmlSubElement.Name.Equals("TurnAroundTime") )
                    m_dTurnaroundTime = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("BeaconEastings") )
                    m_dBeaconEastings = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("BeaconNorthings") )
                    m_dBeaconNorthings = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("BeaconDepth") )
                    m_dBeaconDepth = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("SoundVelocityDuringCollection") )
                    m_dSoundVelocityDuringCollection = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("SoundVelocityEstimate") )
                    m_dSoundVelocityEstimate = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverStarboardOffset") )
                    m_dTransceiverStarboardOffset = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverForwardOffset") )
                    m_dTransceiverForwardOffset = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverDepthOffset") )
                    m_dTransceiverDepthOffset = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverDepth") )
                    m_dTransceiverDepth = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("AntennaStarboardOffset") )
                    m_dAntennaStarboardOffset = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("AntennaForwardOffset") )
                    m_dAntennaForwardOffset = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("AntennaHeightOffset") )
                    m_dAntennaHeightOffset = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("DGPSLag") )
                    m_dDGPS_Lag = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("RangeError") )
                    m_dRangeError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("RangeGateError") )
                    m_dRangeGateError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("DGPSError") )
                    m_dDGPSError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("BeaconPositionError") )
                    m_dBeaconPositionError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("BeaconDepthError") )
                    m_dBeaconDepthError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("SoundVelocityError") )
                    m_dSoundVelocityError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverDepthError") )
                    m_dTransceiverDepthError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverOffsetError") )
                    m_dTransceiverOffsetError = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("BoresightAngleLimit") )
                    m_dBoresightAngleLimit = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("DepthDifferenceLimit") )
                    m_dDepthDifferenceLimit = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("AngleGate") )
                    m_dAngleGate = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("KnownHeadingCorrection") )
                    {
                    // Reading this element is what turns the flag on, so a file that has the value
                    // is always loaded as known. The value itself is whatever String2Double
                    // returns for the text.
                    m_dKnownHeadingCorrection = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                    // Set after the value, so the flag always comes with the value from the same
                    // element.
                    m_bHeadingCorrectionKnown = true;
                    }
                else if ( xmlSubElement.Name.Equals("TransceiverToShipPitchCorrection") )
                    m_dTransceiverToShipPitchCorrection = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverToShipRollCorrection") )
                    m_dTransceiverToShipRollCorrection = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("TransceiverToShipHeadingCorrection") )
                    m_dTransceiverToShipHeadingCorrection = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                else if ( xmlSubElement.Name.Equals("Comment") )
                    m_sComment = xmlSubElement.InnerText;
                else if ( xmlSubElement.Name.Equals("VesselName") )
                    m_sVesselName = xmlSubElement.InnerText;
                else if ( xmlSubElement.Name.Equals("DeviceNumber") )
                    m_sDeviceNumber = xmlSubElement.InnerText;
                else if ( xmlSubElement.Name.Equals("Convergence") )
                    m_dConvergence = GARLATIXUtils.String2Double(xmlSubElement.InnerText);
                }
            }
        /// <summary>
        /// Returns a new Settings whose fields all equal this one's, made with MemberwiseClone.
        /// Every field is a value type or an immutable string, so setting a property on the copy
        /// never changes the original.
        /// </summary>
        public Settings BinaryCopyOut()
            {
            Settings settings = new Settings();
            // MemberwiseClone always returns the same runtime type as this object, so the cast
            // yields a Settings, or a subclass if this is one.
            Settings clonedSettings = MemberwiseClone() as Settings;
            return clonedSettings;
            }
        }
    }
