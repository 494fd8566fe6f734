/*
 * An alarm record built on DataItem: it carries a type number, severity, originator, category and
 * three text fields, and hands its lifecycle to an AlarmState object held in CurrentAlarmState.
 * Callers move the alarm through SetAlarmState or the State property. Either asks the current
 * state object whether the move is allowed and, if so, swaps in a fresh state instance;
 * GetAlarmState reads the eState value back from it. State-change records are collected separately
 * through AddAlarmStateChange, which keeps only the newest hundred. The two ToString overloads
 * render the alarm as readable text, or as a CSV header and row that share one column order.
 */
using System;
using System.Collections.Generic;

#region Using Directives
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.AlarmModel.State_Machine;
#endregion

namespace Ixmebex.AlarmModel
{
    [Serializable]
    public class Alarm : DataItem, IAlarm
    {
        #region IAlarm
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

        public ReferenceFrameUID Originator
        {
            get { return m_Originator; }
            set { m_Originator = value; }
        }
        /// <summary>
        /// No constructor assigns this list, so it is null until a caller sets it.
        /// </summary>
        public List<DataObjectUID> AssocSources
        {
            get { return m_AssocSources; }
            set { m_AssocSources = value; }
        }
        public DataObjectUID Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }

        public string Summary
        {
            get { return m_Summary; }
            set { m_Summary = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        public string URL
        {
            get { return m_URL; }
            set { m_URL = value; }
        }

        /// <summary>
        /// Reading or writing requires CurrentAlarmState to be non-null. The setter drops the bool
        /// returned by SetAlarmState, so a refused transition passes silently.
        /// </summary>
        public eState State
        {
            get { return GetAlarmState(); }
            set { SetAlarmState(value); }
        }

        /// <summary>
        /// Returns the time recorded by the current state object, not the DataItem timestamp; with
        /// no state object, as after the parameterless constructor, it yields
        /// PCInstrumentTime.MaxValue.
        /// </summary>
        public PCInstrumentTime TimeStampLastChange
        {
            get
            {
                if (m_CurrentAlarmState != null)
                    return m_CurrentAlarmState.LastChangeTime;
                else
                    return PCInstrumentTime.MaxValue;
            }
        }

        /// <summary>
        /// Holds an ActiveState, AcknowledgedState or InactiveState; every transition replaces this
        /// reference rather than changing the object it points to.
        /// </summary>
        internal AlarmState CurrentAlarmState
        {
            get { return m_CurrentAlarmState; }
            set { m_CurrentAlarmState = value; }
        }
        #endregion

        #region Public Constructors
        /// <summary>
        /// Available for use ONLY by the AlarmManager
        /// when creating alarms.
        /// </summary>
        public Alarm(BaseUID aSourceUID, int aAlarmTypeID, eState aState)
            : base(new AlarmUID(), aSourceUID, null, null, InstrumentTime.MinValue)
        {
            AlarmTypeID = aAlarmTypeID;
            Originator = null;
            Category = null;
            Severity = 0;
            Summary = String.Empty;
            Description = String.Empty;
            URL = String.Empty;
            // If aState matches none of the three cases, GetAlarmState returns null and later
            // state calls throw NullReferenceException.
            CurrentAlarmState = GetAlarmState(aState);
            AlarmStateChanges = new List<IDataItem>();
        }

        public Alarm(BaseUID aSourceUID, ReferenceFrameUID aOriginatorUID, AssociationUID aAssocUID, DataObjectUID aCategoryUID, int aAlarmTypeID, InstrumentTime timeStamp, eSeverity aSeverity, string aSummary, string aDescription, string aURL)
            : base(new AlarmUID(), aSourceUID, aOriginatorUID, aAssocUID, timeStamp)
        {
            AlarmTypeID = aAlarmTypeID;
            // The originator UID was also passed to the base constructor as parent, so parent and
            // originator are the same frame here.
            Originator = aOriginatorUID;
            Category = aCategoryUID;
            Severity = aSeverity;
            Summary = aSummary;
            Description = aDescription;
            URL = aURL;
            // Alarms made by this constructor always start Active.
            CurrentAlarmState = AlarmState.CreateInstance(typeof(ActiveState));
            AlarmStateChanges = new List<IDataItem>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Alarm(BaseUID aSourceUID, ReferenceFrameUID aParentUID, AssociationUID aAssocUID, int aAlarmTypeID, ReferenceFrameUID aOriginatorUID, DataObjectUID aCategoryUID, InstrumentTime timeStamp, eSeverity aSeverity, string aSummary, string aDescription, string aURL)
            : base(new AlarmUID(), aSourceUID, aParentUID, aAssocUID, timeStamp)
        {
            AlarmTypeID = aAlarmTypeID;
            Originator = aOriginatorUID;
            Category = aCategoryUID;
            Severity = aSeverity;
            Summary = aSummary;
            Description = aDescription;
            URL = aURL;
            CurrentAlarmState = AlarmState.CreateInstance(typeof(ActiveState));
            AlarmStateChanges = new List<IDataItem>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Alarm(AlarmUID aAlarmUID, BaseUID aSourceUID, ReferenceFrameUID aParentUID, AssociationUID aAssocUID,
                    InstrumentTime timeStamp, int aAlarmTypeID, eSeverity aSeverity, ReferenceFrameUID aOriginatorUID, DataObjectUID aCategoryUID,
                    eState aState, string aSummary, string aDescription, string aURL)
            : base( aAlarmUID, aSourceUID, aParentUID, aAssocUID, timeStamp)
        {
            // Reuses the caller's AlarmUID instead of creating one, so an alarm can be rebuilt
            // with its identity and its current state.
            AlarmTypeID = aAlarmTypeID;
            Severity = aSeverity;
            Originator = aOriginatorUID;
            Category = aCategoryUID;
            Summary = aSummary;
            Description = aDescription;
            URL = aURL;
            CurrentAlarmState = GetAlarmState(aState);
            AlarmStateChanges = new List<IDataItem>();
        }

        public Alarm()
        {
            AlarmTypeID = 0;
            Originator = null;
            Category = null;
            Severity = 0;
            Summary = String.Empty;
            Description = String.Empty;
            URL = String.Empty;
            // With no state object, SetAlarmState, GetAlarmState and the State property throw
            // until CurrentAlarmState is assigned; TimeStampLastChange still works.
            CurrentAlarmState = null;
            AlarmStateChanges = new List<IDataItem>();
        }
        #endregion
        
        /// <summary>
        /// Maps an eState to a new state instance; any value outside the three cases gives null.
        /// </summary>
        private AlarmState GetAlarmState(eState eAlarmState)
        {
            AlarmState alarmState = null;
            
            if (eAlarmState == eState.Active)
                alarmState = AlarmState.CreateInstance(typeof(ActiveState));
            else if (eAlarmState == eState.Acknowledged)
                alarmState = AlarmState.CreateInstance(typeof(AcknowledgedState));
            else if (eAlarmState == eState.Inactive)
                alarmState = AlarmState.CreateInstance(typeof(InactiveState));
            
            return alarmState;
        }

        /// <summary>
        /// Available for use ONLY by the AlarmManager when setting state.
        /// </summary>
        public bool SetAlarmState(eState state)
        {
            // Each case first asks the current state whether the move is allowed. The state
            // classes allow Inactive to Active, Active to Acknowledged, and Active or Acknowledged
            // to Inactive, and refuse everything else, including a move to the state already held.
            bool bChangedState = false;

            switch (state)
            {
                case eState.Active:
                    // Example: an Acknowledged alarm asked to go Active stays Acknowledged and the
                    // method returns false, though AcknowledgedState.Set may still refresh its
                    // LastChangeTime.
                    if (CurrentAlarmState.Set())
                    {
                        // A fresh instance is created rather than reusing the old one, so the new
                        // state's LastChangeTime comes from its constructor.
                        CurrentAlarmState = AlarmState.CreateInstance(typeof(ActiveState));
                        bChangedState = true;
                    }
                    break;

                case eState.Acknowledged:
                    if (CurrentAlarmState.Acknowledge())
                    {
                        CurrentAlarmState = AlarmState.CreateInstance(typeof(AcknowledgedState));
                        bChangedState = true;
                    }
                    break;

                case eState.Inactive:
                    
                    if (CurrentAlarmState.Clear())
                    {
                        CurrentAlarmState = AlarmState.CreateInstance(typeof(InactiveState));
                        bChangedState = true;
                    }
                    break;
            }

            // Returns true only when CurrentAlarmState was replaced; an eState outside the three
            // cases falls through the switch and returns false.
            return bChangedState;
        }
        /// <summary>
        /// Available for use ONLY by the AlarmManager when getting the state.
        /// </summary>
        public eState GetAlarmState()
        {
            // Throws NullReferenceException when no state object is set.
            return CurrentAlarmState.AlarmsState;
        }

        /// <summary>
        /// A null originator or category prints as the text "null". The State field formats the
        /// state object itself, and AlarmState defines no ToString of its own, so it shows the
        /// state class's type name rather than the eState value.
        /// </summary>
        public override String ToString(CommonTime commonTime)
        {
            String orgUID;
            String categoryUID;

            if(Originator != null)
            {
                orgUID = Originator.ToString();
            }
            else
            {
                orgUID = "null";
            }

            if (Category != null)
            {
                categoryUID = Category.ToString();
            }
            else
            {
                categoryUID = "null";
            }

            return String.Format("Alarm (TypeID={0}, Severity={1}, State={2}, Summary={3}, Desc={4}, url={5}, Orig={6}, Category={7})  DataItem(UID={8}, AssocUID={9}, SrcUID={10}, Time={11})",
                                AlarmTypeID, Severity, CurrentAlarmState, Summary, Description, URL, orgUID, categoryUID, ObsUID.Value.ToString(), AssocUID, SourceUID, TimeStamp);
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string res = "";

            // The header and the csv row both start with "Alarm," and the base DataItem columns,
            // then the same eight columns in the same order, so changing one format means changing
            // the other. Any other type string falls back to the readable form.
            if (type == "csvheader")
            {
                res = String.Format("Alarm,{0},TypeID,Severity,State,Summary,Description,URL,Origin,Category"
                    , base.ToString(type, commonTime));
            }
            else if (type == "csv")
            {
                String orgUID;
                String categoryUID;

                if (Originator != null)
                {
                    // UIDs are written here in Base64, unlike the readable overload, which uses
                    // their ToString.
                    orgUID = Originator.ValueAsBase64String();
                }
                else
                {
                    orgUID = "null";
                }

                if (Category != null)
                {
                    categoryUID = Category.ValueAsBase64String();
                }
                else
                {
                    categoryUID = "null";
                }

                // Summary, Description and URL go in unquoted, so the row lines up with the header
                // only while they contain no commas.
                res = String.Format("Alarm,{0},{1},{2},{3},{4},{5},{6},{7},{8}", base.ToString(type, commonTime),
                                    AlarmTypeID, Severity, CurrentAlarmState, Summary, Description, URL, orgUID, categoryUID);
            }
            else
                res = ToString(commonTime);

            return res;
        }

        /// <summary>
        /// Add an AlarmStateChange to the existing AlarmStateChange
        /// list.
        /// </summary>
        public void AddAlarmStateChange(IDataItem asc)
        {
            // Items that are not IAlarmStateChange are ignored without error.
            if (asc is IAlarmStateChange)
            {
                // Recreates the list if a caller set AlarmStateChanges to null.
                if (AlarmStateChanges == null)
                    AlarmStateChanges = new List<IDataItem>();

                // Example: adding the 101st record makes Count 101, so RemoveAt(0) drops the
                // oldest and the list stays at 100 entries in arrival order.
                AlarmStateChanges.Add(asc);
                //--- max history 100
                if (AlarmStateChanges.Count > 100)
                    AlarmStateChanges.RemoveAt(0);
            }
        }

        public List<IDataItem> GetAlarmStateChanges()
        {
            // Returns the live list, so a caller's changes alter the alarm's history and are not
            // held to the cap.
            return AlarmStateChanges;
        }

        public List<IDataItem> AlarmStateChanges
        {
            get { return m_AlarmStateChanges; }
            set { m_AlarmStateChanges = value; }
        }

        #region Private Fields
        private int m_AlarmTypeID;
        private eSeverity m_Severity;
        private ReferenceFrameUID m_Originator;
        private List<DataObjectUID> m_AssocSources;
        private DataObjectUID m_Category;
        private string m_Summary;
        private string m_Description;
        private string m_URL;
        private AlarmState m_CurrentAlarmState;
        private List<IDataItem> m_AlarmStateChanges;
        #endregion
    }
}
