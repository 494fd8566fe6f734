/*
 * Holds the settings and live state of a signal tower: light and buzzer patterns, test status,
 * enable switches for the tower and its alarm sources, an acknowledge flag and three raised-alarm
 * flags. Every property setter stores its value and then calls the base SetModifiedProperties with
 * a token from SignalTowerPropertyModified, so the tokens declared at the end of the file are the
 * vocabulary for reporting a change. Clone goes through the copy constructor, which copies the
 * backing fields directly and raises no tokens of its own.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.SignalTowerInterface
{
    [Serializable]
    public class SignalTowerProperties : DeviceProperties
    {
        /// <summary>
        /// Each light pattern, the combined ones included, is an independent flag; the class does
        /// not derive the combined flags from the single-colour ones.
        /// </summary>
        private bool m_SignalRed;
        private bool m_SignalOrange;
        private bool m_SignalRedOrange;
        private bool m_SignalGreen;
        private bool m_SignalRedGreen;
        private bool m_SignalGreenOrange;
        private bool m_SignalAll;
        private bool m_SignalBuzzer;
        private bool m_SignalRedBuzzer;
        private bool m_SignalTestRunning;
        private DateTime m_SignalLastTested;
        /// <summary>
        /// The tower and both alarm sources start enabled. The copy constructor leaves fields
        /// untouched when given null, so a copy made from null also keeps these three true while
        /// every other flag is false.
        /// </summary>
        private bool m_SignalTowerEnabled = true;
        private bool m_MRAMSAlarmEnabled = true;
        private bool m_WatchCircleAlarmEnabled = true;
        /// <summary>
        /// The acknowledge flag and the three AlarmSet flags are plain state like the rest; setting
        /// one does not change any other within this class.
        /// </summary>
        private bool m_SignalTowerACK;
        private bool m_WatchCircleAlarmSet = false;
        private bool m_WarningAlarmSet = false;
        private bool m_CriticalAlarmSet = false;

        /// <summary>
        /// The setters do not compare the old and new values, so assigning the current value again
        /// still reports CriticalAlarmSet as modified.
        /// </summary>
        public bool CriticalAlarmSet
        {
            get { return m_CriticalAlarmSet; }
            set { m_CriticalAlarmSet = value; SetModifiedProperties(SignalTowerPropertyModified.CriticalAlarmSet); }
        }

        public bool WarningAlarmSet
        {
            get { return m_WarningAlarmSet; }
            set { m_WarningAlarmSet = value; SetModifiedProperties(SignalTowerPropertyModified.WarningAlarmSet); }
        }
        public bool WatchCircleAlarmSet
        {
            get { return m_WatchCircleAlarmSet; }
            set { m_WatchCircleAlarmSet = value; SetModifiedProperties(SignalTowerPropertyModified.WatchCircleAlarmSet); }
        }

        /// <summary>
        /// This enable switch reports the WatchCircleAlarm token, which is distinct from the
        /// WatchCircleAlarmSet token used by the raised-alarm flag above. A listener must check the
        /// right one to tell a configuration change from a raised alarm.
        /// </summary>
        public bool WatchCircleAlarmEnabled
        {
            get { return m_WatchCircleAlarmEnabled; }
            set { m_WatchCircleAlarmEnabled = value; SetModifiedProperties(SignalTowerPropertyModified.WatchCircleAlarm); }
        }

        /// <summary>
        /// Like the watch circle switch, this reports a token named without the Enabled suffix,
        /// MRAMSAlarm.
        /// </summary>
        public bool MRAMSAlarmEnabled
        {
            get { return m_MRAMSAlarmEnabled; }
            set{ m_MRAMSAlarmEnabled = value; SetModifiedProperties(SignalTowerPropertyModified.MRAMSAlarm); }
        }

        public bool SignalTowerACK
        {
            get { return m_SignalTowerACK; }
            set { m_SignalTowerACK = value; SetModifiedProperties(SignalTowerPropertyModified.SignalTowerACK); }
        }

        public bool SignalTowerEnabled
        {
            get { return m_SignalTowerEnabled; }
            set { m_SignalTowerEnabled = value; SetModifiedProperties(SignalTowerPropertyModified.SignalTowerEnabled); }
        }

        /// <summary>
        /// Holds DateTime.MinValue until assigned, because the field has no initializer and is set
        /// only here or by copying.
        /// </summary>
        public DateTime SignalLastTested
        {
            get { return m_SignalLastTested; }
            set { m_SignalLastTested = value; SetModifiedProperties(SignalTowerPropertyModified.SignalLastTested); }
        }

        public bool SignalRedBuzzer
        {
            get { return m_SignalRedBuzzer; }
            set { m_SignalRedBuzzer = value; SetModifiedProperties(SignalTowerPropertyModified.SignalRedBuzzer); }
        }

        public bool SignalRed
        {
            get { return m_SignalRed; }
            set { m_SignalRed = value; SetModifiedProperties(SignalTowerPropertyModified.SignalRed); }
        }

        public bool SignalOrange
        {
            get { return m_SignalOrange; }
            set { m_SignalOrange = value; SetModifiedProperties(SignalTowerPropertyModified.SignalOrange); }
        }

        public bool SignalRedOrange
        {
            get { return m_SignalRedOrange; }
            set { m_SignalRedOrange = value; SetModifiedProperties(SignalTowerPropertyModified.SignalRedOrange); }
        }

        public bool SignalGreen
        {
            get { return m_SignalGreen; }
            set { m_SignalGreen = value; SetModifiedProperties(SignalTowerPropertyModified.SignalGreen); }
        }

        public bool SignalRedGreen
        {
            get { return m_SignalRedGreen; }
            set { m_SignalRedGreen = value; SetModifiedProperties(SignalTowerPropertyModified.SignalRedGreen); }
        }

        public bool SignalGreenOrange
        {
            get { return m_SignalGreenOrange; }
            set { m_SignalGreenOrange = value; SetModifiedProperties(SignalTowerPropertyModified.SignalGreenOrange); }
        }

        public bool SignalAll
        {
            get { return m_SignalAll; }
            set { m_SignalAll = value; SetModifiedProperties(SignalTowerPropertyModified.SignalAll); }
        }

        public bool SignalBuzzer
        {
            get { return m_SignalBuzzer; }
            set { m_SignalBuzzer = value; SetModifiedProperties(SignalTowerPropertyModified.SignalBuzzer); }
        }

        /// <summary>
        /// Like every setter here, this only records state and reports its token; nothing in this
        /// class starts or ends a test.
        /// </summary>
        public bool SignalTestRunning
        {
            get { return m_SignalTestRunning; }
            set { m_SignalTestRunning = value; SetModifiedProperties(SignalTowerPropertyModified.SignalTestRunning); }
        }

        /// <summary>
        /// Hands the source to the base constructor first. The fields are then read from the
        /// source's private backing fields rather than its properties, so no SetModifiedProperties
        /// calls are made while copying.
        /// </summary>
        public SignalTowerProperties(SignalTowerProperties signalTowerProperties) : base(signalTowerProperties)
        {
            if (signalTowerProperties != null)
            {
                m_SignalRed = signalTowerProperties.m_SignalRed;
                m_SignalOrange = signalTowerProperties.m_SignalOrange;
                m_SignalRedOrange = signalTowerProperties.m_SignalRedOrange;
                m_SignalGreen = signalTowerProperties.m_SignalGreen;
                m_SignalRedGreen = signalTowerProperties.m_SignalRedGreen;
                m_SignalGreenOrange = signalTowerProperties.m_SignalGreenOrange;
                m_SignalAll = signalTowerProperties.m_SignalAll;
                m_SignalBuzzer = signalTowerProperties.m_SignalBuzzer;
                m_SignalRedBuzzer = signalTowerProperties.m_SignalRedBuzzer;
                m_SignalTestRunning = signalTowerProperties.m_SignalTestRunning;
                m_SignalLastTested = signalTowerProperties.m_SignalLastTested;
                m_SignalTowerEnabled = signalTowerProperties.m_SignalTowerEnabled;
                m_SignalTowerACK = signalTowerProperties.m_SignalTowerACK;
                m_MRAMSAlarmEnabled = signalTowerProperties.m_MRAMSAlarmEnabled;
                m_WatchCircleAlarmEnabled = signalTowerProperties.m_WatchCircleAlarmEnabled;
                m_WatchCircleAlarmSet = signalTowerProperties.m_WatchCircleAlarmSet;
                m_WarningAlarmSet = signalTowerProperties.m_WarningAlarmSet;
                m_CriticalAlarmSet = signalTowerProperties.m_CriticalAlarmSet;
            }
        }

        /// <summary>
        /// Returns a copy typed as the base DeviceProperties, so a caller holding a base reference
        /// gets a separate object whose tower fields have the same values.
        /// </summary>
        public override DeviceProperties Clone()
        {
            return new SignalTowerProperties(this);
        }

        /// <summary>
        /// Leaves every field at its initializer, which gives the enabled defaults described above.
        /// </summary>
        public SignalTowerProperties()
        {
        }

        /// <summary>
        /// Sets identity through the base; all tower fields keep their initial values.
        /// </summary>
        public SignalTowerProperties(DeviceUID deviceUID, Type deviceType, string sName) : base(deviceUID, deviceType, sName)
        {
        }
    }

    /// <summary>
    /// Change tokens for signal tower properties, each built from a string identifier handed to
    /// DevicePropertyModified.
    /// </summary>
    [Serializable]
    public class SignalTowerPropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// The constructor is protected, so outside code cannot create tokens and must use the
        /// shared static fields below; subclasses can still add more.
        /// </summary>
        protected SignalTowerPropertyModified(string propertyUid) : base(propertyUid)
        {
        }

        /// <summary>
        /// None names no property, and no setter in this class passes it.
        /// </summary>
        public static readonly SignalTowerPropertyModified None = new SignalTowerPropertyModified("None");
        public static readonly SignalTowerPropertyModified SignalRed = new SignalTowerPropertyModified("SignalRed");
        public static readonly SignalTowerPropertyModified SignalOrange = new SignalTowerPropertyModified("SignalOrange");
        public static readonly SignalTowerPropertyModified SignalRedOrange = new SignalTowerPropertyModified("SignalRedOrange");
        public static readonly SignalTowerPropertyModified SignalGreen = new SignalTowerPropertyModified("SignalGreen");
        public static readonly SignalTowerPropertyModified SignalRedGreen = new SignalTowerPropertyModified("SignalRedGreen");
        public static readonly SignalTowerPropertyModified SignalGreenOrange = new SignalTowerPropertyModified("SignalGreenOrange");
        public static readonly SignalTowerPropertyModified SignalAll = new SignalTowerPropertyModified("SignalAll");
        public static readonly SignalTowerPropertyModified SignalBuzzer = new SignalTowerPropertyModified("SignalBuzzer");
        public static readonly SignalTowerPropertyModified SignalRedBuzzer = new SignalTowerPropertyModified("SignalRedBuzzer");
        public static readonly SignalTowerPropertyModified SignalTestRunning = new SignalTowerPropertyModified("SignalTestRunning");
        public static readonly SignalTowerPropertyModified SignalLastTested = new SignalTowerPropertyModified("SignalLastTested");
        public static readonly SignalTowerPropertyModified SignalTowerEnabled = new SignalTowerPropertyModified("SignalTowerEnabled");
        public static readonly SignalTowerPropertyModified SignalTowerACK = new SignalTowerPropertyModified("SignalTowerACK");
        /// <summary>
        /// MRAMSAlarm and WatchCircleAlarm are the tokens for the two enable switches, while
        /// WarningAlarmSet, CriticalAlarmSet and WatchCircleAlarmSet belong to the raised-alarm
        /// flags.
        /// </summary>
        public static readonly SignalTowerPropertyModified MRAMSAlarm = new SignalTowerPropertyModified("MRAMSAlarm");
        public static readonly SignalTowerPropertyModified WatchCircleAlarm = new SignalTowerPropertyModified("WatchCircleAlarm");
        public static readonly SignalTowerPropertyModified WarningAlarmSet = new SignalTowerPropertyModified("WarningAlarmSet");
        public static readonly SignalTowerPropertyModified CriticalAlarmSet = new SignalTowerPropertyModified("CriticalAlarmSet");
        public static readonly SignalTowerPropertyModified WatchCircleAlarmSet = new SignalTowerPropertyModified("WatchCircleAlarmSet");
    }
}
