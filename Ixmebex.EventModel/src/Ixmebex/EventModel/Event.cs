/*
 * Holds one logged event on top of the shared DataItem identity (observation UID, source,
 * originator, association and time stamp). It adds an event type, a numeric ID, either a single
 * message or a list of message strings, and a mini-viewer flag. Each constructor fills the base
 * identity first and then sets these fields through their properties. Only the decoding
 * constructor reuses a supplied UID; the rest create a fresh ObservationUID. The string overload
 * picks a format by an exact key and lets the base class write the shared columns before it
 * appends type and message.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using System.Collections.Generic;

namespace Ixmebex.EventModel
{
    [Serializable]
    public class Event : DataItem, IEvent
    {
        eEventType m_Type;
        string m_Message;
        /// <summary>
        /// Holds -1 whenever a constructor is not given an ID, so -1 marks an event without a
        /// numeric ID.
        /// </summary>
        int m_EventID;
        /// <summary>
        /// Set only by the list constructor and left null by the others; the caller's list is held
        /// by reference, so later changes to it show through here.
        /// </summary>
        List<string> m_MsgStrList;
        bool m_bShowInMiniViewer;

        // Create from new for internal operations
        public Event( BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID, int aEventID, eEventType aEventType, List<string> aMessageStringList, bool bShowInMiniViewer = false )
            : base( new ObservationUID(), aSourceUID, aOriginatorUID, aAssocUID, InstrumentTime.MinValue )
        {
            // Message is never set here, so it stays null and every ToString format writes an
            // empty message; the text lives only in MsgStrList.
            EventType = aEventType;
            EventID = aEventID;
            MsgStrList = aMessageStringList;
            ShowInMiniViewer = bShowInMiniViewer;
        }

        // Create from new for internal operations
        public Event( BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID, eEventType aEventType, string aMessage, bool bShowInMiniViewer = false )
            : base( new ObservationUID(), aSourceUID, aOriginatorUID, aAssocUID, InstrumentTime.MinValue )
        {
            // The base receives InstrumentTime.MinValue as its time, so events from this overload
            // carry that value rather than a real time stamp.
            EventType = aEventType;
            EventID = -1;
            Message = aMessage;
            ShowInMiniViewer = bShowInMiniViewer;
        }

        // Create from new for internal operations
        public Event( BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID, InstrumentTime timeStamp, eEventType aEventType, string aMessage, bool bShowInMiniViewer = false )
            : base( new ObservationUID(), aSourceUID, aOriginatorUID, aAssocUID, timeStamp )
        {
            EventType = aEventType;
            EventID = -1;
            Message = aMessage;
            ShowInMiniViewer = bShowInMiniViewer;
        }

        /// <summary>
        /// This is the only single-message overload that takes the caller's event ID; the others
        /// fix it at -1.
        /// </summary>
        public Event( BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID, InstrumentTime timeStamp, eEventType aEventType, int eventID, string aMessage, bool bShowInMiniViewer = false )
            : base( new ObservationUID(), aSourceUID, aOriginatorUID, aAssocUID, timeStamp )
        {
            EventType = aEventType;
            EventID = eventID;
            Message = aMessage;
            ShowInMiniViewer = bShowInMiniViewer;
        }

        // Create from Core as it decodes data
        public Event( DataObjectUID aEventUID, BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID,
            InstrumentTime timeStamp, eEventType aEventType, string aMessage, bool bShowInMiniViewer = false )
            : base( aEventUID, aSourceUID, aOriginatorUID, aAssocUID, timeStamp )
        {
            // Keeps the UID decoded from the data instead of creating a new ObservationUID, so a
            // decoded event keeps its identity.
            EventType = aEventType;
            EventID = -1;
            Message = aMessage;
            ShowInMiniViewer = bShowInMiniViewer;
        }

        /// <summary>
        /// Leaves Message null as well as MsgStrList, so a default event prints an empty message
        /// until its properties are filled.
        /// </summary>
        public Event()
            : base()
        {
            EventType = eEventType.Informational;
            EventID = -1;
            MsgStrList = null;
            ShowInMiniViewer = false;
        }

        public override string ToString( CommonTime commonTime )
        {
            // This is the readable form, also used by the fallback branch below; String.Format
            // writes a null Message as empty text.
            return String.Format( "Event (Type={0}, Message={1})  DataItem(UID={2}, AssocUID={3}, SrcUID={4}, Time={5})",
                EventType, Message, ObsUID, AssocUID, SourceUID, TimeStamp );

        }

        /// <summary>
        /// Produce different string formats
        /// </summary>
        public override string ToString( string type, CommonTime commonTime )
        {
            string result = "";
            // Keys are compared exactly and case-sensitively, so "CSV" or a null type falls
            // through to the readable form.
            if ( type == "csvheader" )
            {
                // Header columns line up with the csv row below: the literal Event, the base
                // columns, then Type and Message, so a row reads like Event,<base
                // columns>,Informational,Link lost.
                result = String.Format( "Event,{0},Type,Message", base.ToString( "csvheader", commonTime ) );
            }
            else if ( type == "csv" )
            {
                result = String.Format( "Event,{0},{1},{2}", base.ToString( "csv", commonTime ), EventType, Message );
            }
            else if ( type == "log" ) // comma separated normal text file
            {
                // Unlike csv, the log line has no leading Event tag and ends with CRLF, so
                // successive lines can be appended to a text file directly.
                result = String.Format( "{0},{1},{2}\r\n", base.ToString( "log", commonTime ), EventType, Message );
            }
            else
            {
                result = this.ToString( commonTime );
            }
            return result;
        }

        public eEventType EventType
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public int EventID
        {
            get { return m_EventID; }
            set { m_EventID = value; }
        }

        public List<string> MsgStrList
        {
            get { return m_MsgStrList; }
            set { m_MsgStrList = value; }
        }

        public bool ShowInMiniViewer
        {
            get { return m_bShowInMiniViewer; }
            set { m_bShowInMiniViewer = value; }
        }
    }
}
