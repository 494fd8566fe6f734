/*
 * Records one transition of an alarm: which alarm by its UID, its type number and severity, the
 * state before and after, the owner frame, and whether the alarm was purged. Each instance is a
 * DataItem with its own AlarmStateChangeUID, separate from the alarm's UID, and is the kind of
 * item Alarm.AddAlarmStateChange accepts into an alarm's history. It only holds values; nothing
 * here checks that PreviousState to NewState is a move the alarm state classes would allow. Two
 * ToString overloads give readable text, or a CSV header and matching row.
 */
using System;

#region Using Directives
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.UID;
#endregion

namespace Ixmebex.AlarmModel
{
    [Serializable]
    public class AlarmStateChange : DataItem, IAlarmStateChange
    {
        #region Public Constructors

        /// <summary>
        /// Passes aParentUID to the base as parent and keeps aOwner separately, so parent and owner
        /// may differ.
        /// </summary>
        public AlarmStateChange(DataObjectUID aAlarmUID, BaseUID aSourceUID, ReferenceFrameUID aParentUID, AssociationUID aAssocUID,
                    int aAlarmTypeID, InstrumentTime timeStamp,
                    eSeverity aSeverity, eState aPreviousState, eState aNewState, ReferenceFrameUID aOwner)
            : base(new AlarmStateChangeUID(),  aSourceUID, aParentUID, aAssocUID, timeStamp)
        {
            alarmUID = aAlarmUID;
            AlarmTypeID = aAlarmTypeID;
            Severity = aSeverity;
            PreviousState = aPreviousState;
            NewState = aNewState;
            Owner = aOwner;
            AlarmPurged = false;
        }

        /// <summary>
        /// Here the owner is also passed to the base as parent, so parent and owner are the same
        /// frame.
        /// </summary>
        public AlarmStateChange(DataObjectUID aAlarmUID, BaseUID aSourceUID, ReferenceFrameUID aOwner, AssociationUID aAssocUID,
                    int aAlarmTypeID, InstrumentTime timeStamp,
                    eSeverity aSeverity, eState aPreviousState, eState aNewState)
            : base(new AlarmStateChangeUID(), aSourceUID, aOwner, aAssocUID, timeStamp)
        {
            alarmUID = aAlarmUID;
            AlarmTypeID = aAlarmTypeID;
            Severity = aSeverity;
            PreviousState = aPreviousState;
            NewState = aNewState;
            Owner = aOwner;
            AlarmPurged = false;
        }

        /// <summary>
        /// Same as the previous constructor, but lets the caller mark the alarm as purged.
        /// </summary>
        public AlarmStateChange(DataObjectUID aAlarmUID, BaseUID aSourceUID,
                    ReferenceFrameUID aOwner, AssociationUID aAssocUID,
                    int aAlarmTypeID, InstrumentTime timeStamp,
                    eSeverity aSeverity, eState aPreviousState, eState aNewState, bool aPurgedAlarm)
            : base(new AlarmStateChangeUID(), aSourceUID, aOwner, aAssocUID, timeStamp)
        {
            alarmUID = aAlarmUID;
            AlarmTypeID = aAlarmTypeID;
            Severity = aSeverity;
            PreviousState = aPreviousState;
            NewState = aNewState;
            Owner = aOwner;
            AlarmPurged = aPurgedAlarm;
        }
        #endregion

        #region IAlarmStateChange
        public DataObjectUID alarmUID
        {
            get { return m_AlarmUID; }
            set { m_AlarmUID = value; }
        }

        public int AlarmTypeID
        {
            get { return m_AlarmTypeID; }
            set { m_AlarmTypeID = value; }
        }

        public eSeverity Severity
        {
            get { return m_Severity; }
            set { m_Severity = value; }
        }

        public eState PreviousState
        {
            get { return m_PreviousState; }
            set { m_PreviousState = value; }
        }

        public eState NewState
        {
            get { return m_NewState; }
            set { m_NewState = value; }
        }

        public ReferenceFrameUID Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }
        
        public bool AlarmPurged
        {
            get { return m_AlarmPurged; }
            set { m_AlarmPurged = value; }
        }

        #endregion

        /// <summary>
        /// Takes an existing AlarmStateChangeUID instead of creating one, so a record can be
        /// rebuilt with its identity.
        /// </summary>
        public AlarmStateChange(AlarmStateChangeUID aAlarmStateChangeUID, BaseUID aSourceUID, ReferenceFrameUID aParentUID, AssociationUID aAssocUID,
                                InstrumentTime timestamp, DataObjectUID aAlarmUID, int aAlarmTypeID, eSeverity aSeverity, eState aPreviousState, eState aNewState, ReferenceFrameUID aOwner) : base(aAlarmStateChangeUID, aSourceUID, aParentUID, aAssocUID, timestamp)
        {
            alarmUID = aAlarmUID;
            AlarmTypeID = aAlarmTypeID;
            Severity = aSeverity;
            PreviousState = aPreviousState;
            NewState = aNewState;
            Owner = aOwner;
            AlarmPurged = false;
        }

        public AlarmStateChange()
        {
            // alarmUID is left null, so the csv form of ToString throws until it is assigned.
            alarmUID = null;
            AlarmTypeID = 0;
            Severity = eSeverity.Low;
            PreviousState = eState.Active;
            // Previous and new states both default to Active, which describes no transition.
            NewState = eState.Active;
            Owner = null;
            AlarmPurged = false;
        }

        public override String ToString(CommonTime commonTime)
        {
            String own;

            if(Owner != null)
            {
                // Owner is written in Base64 even in this readable form, unlike Alarm, which uses
                // ToString for its UIDs here.
                own = Owner.ValueAsBase64String();
            }
            else
            {
                own = "null";
            }
            
            return String.Format("AlarmStateChange (AlarmUID={0}, AlarmTypeID={1}, eSeverity={2}, PrevState={3}, NewState={4}, Owner={5}, Purged={6}) DataItem(UID={7}, AssocUID={8}, SrcUID={9}, Time={10})"
                , alarmUID
                , AlarmTypeID
                , Severity
                , PreviousState
                , NewState
                , own
                , AlarmPurged
                , ObsUID
                , AssocUID
                , SourceUID
                , TimeStamp);
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string res = "";

            if (type == "csvheader")
            {
                // Header and row share the "AlarmStateChange," prefix and the base DataItem
                // columns, then seven columns in the same order, so the two must be changed
                // together.
                res = String.Format("AlarmStateChange,{0},AlarmUID,AlarmTypeID,eSeverity,PrevState,NewState,Owner,Purged"
                    , base.ToString(type, commonTime));
            }
            else if (type == "csv")
            {
                String own;

                if (Owner != null)
                {
                    own = Owner.ValueAsBase64String();
                }
                else
                {
                    own = "null";
                }

                // alarmUID has no null check here, unlike Owner, which becomes "null".
                res = String.Format("AlarmStateChange,{0},{1},{2},{3},{4},{5},{6},{7}", base.ToString(type, commonTime),
                        alarmUID.ValueAsBase64String() , AlarmTypeID, Severity, PreviousState, NewState, own, AlarmPurged);
            }
            else
                res = ToString(commonTime);

            return res;
        }

        #region Private Fields
        private DataObjectUID m_AlarmUID;
        private int m_AlarmTypeID;
        private eSeverity m_Severity;
        private eState m_PreviousState;
        private eState m_NewState;
        private ReferenceFrameUID m_Owner;
        private bool m_AlarmPurged;
        #endregion
    }
}
