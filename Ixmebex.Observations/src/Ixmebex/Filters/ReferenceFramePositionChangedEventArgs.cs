/*
 * Carries one reference frame's latest position and attitude relative to another frame, as a
 * read-only snapshot for position-changed handlers. Five constructors fill different subsets of
 * the fields. Every field a constructor does not take stays null or false, so handlers must
 * null-check Position, Heading, PitchRoll and LatLong before use. Every constructor records the
 * frame the data is relative to and the time converter. All but the attitude-only constructor also
 * record whether the position may be edited.
 */
using System;

using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Time;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Args for any Reference Frame position update
    /// </summary>
    [Serializable]
    public class ReferenceFramePositionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Position data
        /// </summary>
        private IGridPositionObs m_Position;
        /// <summary>
        /// Null when the attitude-only constructor was used; the other four store whatever position
        /// they are given.
        /// </summary>
        public IGridPositionObs Position{get { return m_Position; }}

        /// <summary>
        /// Heading measurement
        /// </summary>
        private IHeadingObs m_Heading;
        /// <summary>
        /// Null after the position-only constructor, or when a caller passes null.
        /// </summary>
        public IHeadingObs Heading{get { return m_Heading; }}

        /// <summary>
        /// If or when applicable, whether the ROV is bows up
        /// </summary>
        private bool m_bBowsUp;
        /// <summary>
        /// Meaningful only when the data refers to the ROV frame. It is false whenever a
        /// constructor takes no bBowsUp argument.
        /// </summary>
        public bool BowsUp{get { return m_bBowsUp; }}

        /// <summary>
        /// Pitch and Roll measurement
        /// </summary>
        private IPitchRollObs m_PitchRoll;
        /// <summary>
        /// Set by the three constructors with an IPitchRollObs argument. It is null after the
        /// position-only and position-with-heading forms.
        /// </summary>
        public IPitchRollObs PitchRoll{get { return m_PitchRoll; }}

        /// <summary>
        /// The Reference Frame UID m_Position & m_Heading are vs
        /// </summary>
        private ReferenceFrameUID m_RelativeTo;
        /// <summary>
        /// Position, Heading, PitchRoll and LatLong are all expressed against this frame, so a
        /// handler must compare it with the frame it expects before using them.
        /// </summary>
        public ReferenceFrameUID RelativeTo{get { return m_RelativeTo; }}

        /// <summary>
        /// Whether the public interface is allowed to Adjsut m_Position
        /// </summary>
        private bool m_bEditable;
        /// <summary>
        /// A flag for handlers only; this class reports it, while Position is handed out by
        /// reference with its own setters.
        /// </summary>
        public bool Editable{get { return m_bEditable; }}
        
        /// <summary>
        /// Set only by the constructor that takes insLatLong; null on every other construction
        /// path.
        /// </summary>
        private ILatLongObs m_LatLong;
        public ILatLongObs LatLong
        {
            get { return m_LatLong; }
        }
        /// <summary>
        /// Needed when using InstrumntTime - i.e. when using NETWORK time
        /// </summary>
        private ITimeConverter       m_timeConverter;
        /// <summary>
        /// Stored as given by every constructor, with no null check.
        /// </summary>
        public ITimeConverter TimeConverter
        {
            get { return m_timeConverter; }
        }
        
        /// <summary>
        /// Full constructor
        /// </summary>
        /// <param name="position">New position information</param>
        /// <param name="relativeTo">RF this data correlates to</param>
        /// <param name="bEditable">Whether the public interface may overwite data in position</param>
        /// <param name="bBowsUp">Whether or not ROV is bows-up (Only valid if referencing ROV frame)</param>
        /// <param name="timeConverter">Time converter for this data</param>
        public ReferenceFramePositionChangedEventArgs(IGridPositionObs position,
                                                      ReferenceFrameUID relativeTo,
                                                      bool bEditable, bool bBowsUp, ITimeConverter timeConverter)
        {
            // Position-only form: Heading, PitchRoll and LatLong stay null.
            m_Position = position;
            m_RelativeTo = relativeTo;
            m_bEditable = bEditable;
            m_bBowsUp = false;
            m_bBowsUp = bBowsUp;
            m_timeConverter = timeConverter;
        }

        /// <summary>
        /// Full constructor
        /// </summary>
        /// <param name="position">New position information</param>
        /// <param name="pr">Pitch & Roll information.</param>
        /// <param name="h">Heading information.</param>
        /// <param name="relativeTo">RF this data correlates to</param>
        /// <param name="bEditable">Whether the public interface may overwite data in position</param>
        public ReferenceFramePositionChangedEventArgs(IGridPositionObs position,
                                                      ReferenceFrameUID relativeTo,
                                                      bool bEditable, IPitchRollObs pr, IHeadingObs h, ITimeConverter timeConverter)
        {
            // Position with attitude: LatLong stays null and BowsUp stays false.
            m_Position = position;
            m_RelativeTo = relativeTo;
            m_bEditable = bEditable;
            m_PitchRoll = pr;
            m_Heading = h;
            m_timeConverter = timeConverter;
        }

        /// <summary>
        /// Full constructor
        /// </summary>
        /// <param name="position">New position information</param>
        /// <param name="pr">Pitch & Roll information.</param>
        /// <param name="h">Heading information.</param>
        /// <param name="relativeTo">RF this data correlates to</param>
        /// <param name="bEditable">Whether the public interface may overwite data in position</param>
        public ReferenceFramePositionChangedEventArgs(IGridPositionObs position,
                                                      ReferenceFrameUID relativeTo,
                                                      bool bEditable, IPitchRollObs pr, IHeadingObs h,
                                                      ILatLongObs insLatLong,
                                                      bool bBowsUp, ITimeConverter timeConverter)
        {
            // The only constructor that fills every field, including the INS latitude/longitude.
            m_Position = position;
            m_RelativeTo = relativeTo;
            m_bEditable = bEditable;
            m_PitchRoll = pr;
            m_Heading = h;
            m_LatLong = insLatLong;
            m_bBowsUp = bBowsUp;
            m_timeConverter = timeConverter;
        }

		 /// <summary>
        /// Constructor including heading information
        /// </summary>
        /// <param name="position">New position information</param>
        /// <param name="relativeTo">RF this data correlates to</param>
        /// <param name="heading">Heading information.</param>
        /// <param name="bEditable">Whether the public interface may overwite data in position</param>
        /// <param name="bBowsUp">Whether or not ROV is bows-up (Only valid if referencing ROV frame)</param>
        public ReferenceFramePositionChangedEventArgs(IGridPositionObs position, ReferenceFrameUID relativeTo, IHeadingObs heading,
                                                      bool bEditable, bool bBowsUp, ITimeConverter timeConverter)
        {
            // Position and heading only: PitchRoll and LatLong stay null.
            m_Position = position;
            m_Heading = heading;
            m_RelativeTo = relativeTo;
            m_bEditable = bEditable;
            m_bBowsUp = bBowsUp;
            m_timeConverter = timeConverter;
        }

        /// <summary>
        /// Attitude-only form. Position is explicitly null, Editable keeps its default false and
        /// LatLong stays null, so handlers must not assume a position is present.
        /// </summary>
        public ReferenceFramePositionChangedEventArgs(IHeadingObs headingObs, IPitchRollObs pitchRollObs, ReferenceFrameUID relativeTo, ITimeConverter timeConverter)
        {
            m_Position = null;
            m_Heading = headingObs;
            m_PitchRoll = pitchRollObs;
            m_RelativeTo = relativeTo;
            m_bBowsUp = false;
            m_timeConverter = timeConverter;
        }
    }
}
