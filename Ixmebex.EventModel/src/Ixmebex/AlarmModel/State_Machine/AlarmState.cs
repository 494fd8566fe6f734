/*
 * Models the alarm lifecycle as a set of state classes. Each concrete AlarmState answers Set,
 * Acknowledge and Clear with true when the move from its own state is allowed, and
 * Alarm.SetAlarmState then swaps in a new instance of the target class. Each object also stores
 * the time of its last change and an eState value that subclasses fix in their constructors. The
 * allowed moves are Inactive to Active, Active to Acknowledged, and Active or Acknowledged to
 * Inactive.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.AlarmModel.State_Machine
{
    #region AlarmState Base
    /// <summary>
    /// Represents the base class of the AlarmState
    /// </summary>
    [Serializable]
    public abstract class AlarmState
    {
        #region Public Methods

        public AlarmState()
        {
            // Every state is timed from its creation, so a state swapped in by Alarm records the
            // moment of the transition.
            LastChangeTime = PCInstrumentTime.Now;
            m_AlarmsState = eState.Active;
        }


        /// <summary>
        /// Creates a new AlarmState object of the type passed. 
        /// </summary>
        /// <param name="InstanceType">The type of the AlarmState to make.</param>
        /// <returns>The AlarmState object created.</returns>
        public static AlarmState CreateInstance(Type InstanceType)
        {
            // InstanceType must be a concrete AlarmState subclass with a parameterless
            // constructor; otherwise Activator.CreateInstance throws, or the cast fails for a type
            // that is not an AlarmState.
            return (AlarmState)Activator.CreateInstance(InstanceType);
        }

        /// <summary>
        /// Sets the alarm with the condition in the subclasses.
        /// </summary>
        public abstract bool Set();



        /// <summary>
        /// Sets the alarm to acknowledge
        /// with the condition in the subclasses.
        /// </summary>
        public abstract bool Acknowledge();


        /// <summary>
        /// Sets the alarm to clear
        /// with the condition in the subclasses.
        /// </summary>
        public abstract bool Clear();
        #endregion

        #region Public Properties

        public PCInstrumentTime LastChangeTime
        {
            get { return m_LastStateChangeTimeStamp; }
            set { m_LastStateChangeTimeStamp = value; }
        }

        public eState AlarmsState
        {
           get {return m_AlarmsState;}
        }
        #endregion

        #region Protected Fields
        private PCInstrumentTime m_LastStateChangeTimeStamp;

        /// <summary>
        /// Protected so subclass constructors can overwrite it: the base constructor sets Active
        /// first, then each subclass constructor assigns its own value.
        /// </summary>
        protected eState m_AlarmsState;
        #endregion
    }
    #endregion

    #region Active
    /// <summary>
    /// Represents a state of the Alarm that can only be Acknowledged or Cleared.
    /// </summary>
    [Serializable]
    internal class ActiveState : AlarmState
    {
        #region Common Constructors

        public ActiveState()
        {
            m_AlarmsState = eState.Active;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Overwriten. This will not allow the alarm to be set.
        /// </summary>
        public override bool Set()
        {
            return false;
        }

        /// <summary>
        /// Overwriten. This allows the alarm to be Acknowledged.
        /// </summary>
        public override bool Acknowledge()
        {
            // Updates this instance's time, although Alarm then replaces it with a new
            // AcknowledgedState that takes its own time.
            LastChangeTime = PCInstrumentTime.Now;
            return true;
        }

        /// <summary>
        /// Overwriten. This allows the alarm to be Cleared.
        /// </summary>
        public override bool Clear()
        {
            LastChangeTime = PCInstrumentTime.Now;
            return true;
        }
        #endregion
    }
    #endregion

    #region Acknowledged
    /// <summary>
    /// Represents a state of the Alarm that can only be Cleared.
    /// </summary>
    [Serializable()]
    internal class AcknowledgedState : ActiveState
    {
        #region Common Constructors

        /// <summary>
        /// Constructors run base first: AlarmState and ActiveState both set Active, then this one
        /// sets Acknowledged. All three methods are overridden below, so only the base constructor
        /// chain comes from ActiveState.
        /// </summary>
        public AcknowledgedState()
        {
            m_AlarmsState = eState.Acknowledged;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Overwriten. This will not allow the alarm to be set; once the
        /// period has elapsed only the change time is refreshed.
        /// </summary>
        public override bool Set()
        {
            // Always returns false, so an acknowledged alarm cannot be set again; the elapsed-time
            // check only decides whether LastChangeTime is refreshed.
            bool bChangedState = false;
            
            //--- the amount of time elapsed
            if ((PCInstrumentTime.Now - LastChangeTime).TotalSeconds >= 600000.0)
            {
                // Example: once at least 600000 seconds have passed since the last change, the
                // time is reset to now. Because this state object is not replaced,
                // Alarm.TimeStampLastChange then shows the new time.
                LastChangeTime = PCInstrumentTime.Now;
                bChangedState = false;
            }
                        
            return bChangedState;
        }

        /// <summary>
        /// Overwriten. This will not allow the alarm to be Acknowledged.
        /// </summary>
        public override bool Acknowledge()
        {
            return false;
        }

        /// <summary>
        /// Overwriten. This allows the alarm to be Cleared.
        /// </summary>
        public override bool Clear()
        {
            LastChangeTime = PCInstrumentTime.Now;
            return true;
        }
        #endregion
    }
    #endregion

    #region Inactive
    /// <summary>
    /// Represents a state of the Alarm that can only be set.
    /// </summary>
    [Serializable()]
    internal class InactiveState : AlarmState
    {
        #region Common Constructors

        public InactiveState()
        {
            m_AlarmsState = eState.Inactive;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Overwriten. This allows the alarm to be Set.
        /// </summary>
        public override bool Set()
        {
            // Refreshes only this instance; Alarm replaces it with a new ActiveState.
            LastChangeTime = PCInstrumentTime.Now;
            return true;
        }

        /// <summary>
        /// Overwriten. This will not allow the alarm to be Acknowledged.
        /// </summary>
        public override bool Acknowledge()
        {
            return false;
        }

        /// <summary>
        /// Overwriten. This will not allow the alarm to be Cleared.
        /// </summary>
        public override bool Clear()
        {
            // An inactive alarm cannot be cleared again, so a repeated clear makes SetAlarmState
            // report no change.
            return false;
        }
        #endregion
    }
    #endregion
}
