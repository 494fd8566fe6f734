/*
 * Declares the contract for a dual-redundancy manager together with the data types that cross it:
 * a health enum, a serializable diagnostic record for each remote system, and small immutable
 * event-argument classes carrying a redundancy state, an enabled flag, a transceiver-comms flag or
 * a covariance data string. Handlers of type BaseSuperDelegate are attached to state, enabled,
 * covariance and zone-reset notifications, while sent messages are reported through
 * LogDualRedundantCommsDelgate. Covariance data moves as plain strings in both directions, out
 * through SendMasterCoVarianceMatrix and in through CovarianceMatrixDataChangedEventArgs.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Each call carries a PCInstrumentTime timestamp and the message text. Handlers of this shape are
    /// passed to SubscribeToDRSentComms and removed with UnSubscribeToDRSentComms.
    /// </summary>
    public delegate void LogDualRedundantCommsDelgate(PCInstrumentTime pit, string msgSentOrReceived);

    /// <summary>
    /// Stored as a byte, and Unknown is the first member (0), so a default or uninitialised value
    /// reads as Unknown. The Description attributes hold display text that can be read through
    /// reflection.
    /// </summary>
    public enum SystemHealthCheckState : byte
    {
        [System.ComponentModel.Description("Unknown")]
        Unknown,
        [System.ComponentModel.Description("OK")]
        OK,
        [System.ComponentModel.Description("Failed")]
        Failed
    }

    [Serializable]
    public class RemoteSystemsDiagnosticInfo : IEquatable<RemoteSystemsDiagnosticInfo>
    {
        /// <summary>
        /// Every field starts as string.Empty, so a getter returns null only after a setter has
        /// stored null.
        /// </summary>
        private string m_sSystemType = string.Empty;
        private string m_sMachine = string.Empty;
        private string m_sHagglerID = string.Empty;
        private string m_sDualRedundantEndPoint = string.Empty;
        private string m_sIPAddress = string.Empty;
        private string m_sPort = string.Empty;
        private string m_sDualRedundantState = string.Empty;
        private string m_sHealth = string.Empty;
        private string m_sJobState = string.Empty;
        private string m_sDenovoRunning = string.Empty;

        public RemoteSystemsDiagnosticInfo()
        {
        }

        /// <summary>
        /// Only six fields take part in the comparison, so records that differ only in IPAddress,
        /// Port, JobState or DenovoRunning compare equal. The argument is dereferenced directly, so
        /// passing null throws NullReferenceException.
        /// </summary>
        public bool Equals(RemoteSystemsDiagnosticInfo other)
        {
            return m_sSystemType == other.SystemType &&
                m_sMachine == other.Machine &&
                m_sHagglerID == other.HagglerID &&
                m_sDualRedundantEndPoint == other.DualRedundantEndPoint &&
                m_sDualRedundantState == other.DualRedundantState &&
                m_sHealth == other.Health;
        }

        public string Machine
        {
            get { return m_sMachine; }
            set { m_sMachine = value; }
        }

        public string SystemType
        {
            get { return m_sSystemType; }
            set { m_sSystemType = value; }
        }

        public string HagglerID
        {
            get { return m_sHagglerID; }
            set { m_sHagglerID = value; }
        }

        public string DualRedundantEndPoint
        {
            get { return m_sDualRedundantEndPoint; }
            set { m_sDualRedundantEndPoint = value; }
        }

        public string DualRedundantState
        {
            get { return m_sDualRedundantState; }
            set { m_sDualRedundantState = value; }
        }

        public string IPAddress
        {
            get { return m_sIPAddress; }
            set { m_sIPAddress = value; }
        }

        public string Port
        {
            get { return m_sPort; }
            set { m_sPort = value; }
        }

        public string Health
        {
            get { return m_sHealth; }
            set { m_sHealth = value; }
        }

        public string JobState
        {
            get { return m_sJobState; }
            set { m_sJobState = value; }
        }

        public string DenovoRunning
        {
            get { return m_sDenovoRunning; }
            set { m_sDenovoRunning = value; }
        }
    }

    /// <summary>
    /// The state is fixed by the constructor and exposed read-only, so a handler cannot alter what
    /// other handlers see.
    /// </summary>
    [Serializable]
    public class DualRedundantStateChangedEventArgs : EventArgs
    {
        private DualRedundantState m_State;

        public DualRedundantStateChangedEventArgs(DualRedundantState state)
        {
            this.m_State = state;
        }

        public DualRedundantState State
        {
            get { return m_State; }
        }
    }


    /// <summary>
    /// Same pattern as the state-change arguments: one flag, set once in the constructor.
    /// </summary>
    [Serializable]
    public class DualRedundantEnabledChangedEventArgs : EventArgs
    {
        private bool m_bEnabled;

        public DualRedundantEnabledChangedEventArgs(bool bEnabled)
        {
            this.m_bEnabled = bEnabled;
        }

        public bool Enabled
        {
            get { return m_bEnabled; }
        }
    }

    [Serializable]
    public class TcvrCommsPresentChangedEventArgs : EventArgs
    {
        private bool m_bTcvrCommsPresent;

        public TcvrCommsPresentChangedEventArgs(bool bValue)
        {
            this.m_bTcvrCommsPresent = bValue;
        }

        public bool TcvrCommsPresent
        {
            get { return m_bTcvrCommsPresent; }
        }
    }

    /// <summary>
    /// The constructor overwrites the string.Empty default, so a null argument leaves
    /// CovarianceMatrixData null.
    /// </summary>
    [Serializable]
    public class CovarianceMatrixDataChangedEventArgs : EventArgs
    {
        private string m_sData = string.Empty;

        public CovarianceMatrixDataChangedEventArgs(string sData)
        {
            this.m_sData = sData;
        }

        public string CovarianceMatrixData
        {
            get { return m_sData; }
        }
    }



    /// <summary>
    /// Properties expose the current redundancy state and link status, and the methods cover
    /// subscriptions, diagnostics, master takeover and covariance and zone-reset exchange.
    /// </summary>
    public interface IDualRedundantManager
    {
        /// <summary>
        /// Unlike DualRedundantState, which is read-only, this flag is settable through the
        /// interface.
        /// </summary>
        bool DualRedundancyEnabled { get; set; }
        DualRedundantState DualRedundantState { get; }
        bool RemoteTcvrCommsPresent { get; }
        /// <summary>
        /// Subscribe and UnSubscribe methods come in pairs; a handler stays attached until it is
        /// passed to the matching UnSubscribe call.
        /// </summary>
        void SubscribeTo_DualRedundantStateChanged(BaseSuperDelegate del);
        void UnSubscribeTo_DualRedundantStateChanged(BaseSuperDelegate del);
        void SubscribeTo_DualRedundantEnabledChanged(BaseSuperDelegate del);
        void UnSubscribeTo_DualRedundantEnabledChanged(BaseSuperDelegate del);
        /// <summary>
        /// Returns RemoteSystemsDiagnosticInfo records, whose Equals compares only part of their
        /// fields.
        /// </summary>
        List<RemoteSystemsDiagnosticInfo> GetRemoteSystemsDiagnosticInfoList();
        void RequestJobLoadFromRemoteMasterAsync();
        string GetLocalSystemDiagnostics();
        /// <summary>
        /// Settable through the interface, so the stored health value can be written from outside
        /// the manager.
        /// </summary>
        SystemHealthCheckState LocalSystemHealth
        {
            get;
            set;
        }
        /// <summary>
        /// Returns a bool to the caller rather than performing the takeover itself;
        /// BecomeMasterRequestedByUser is the separate call that requests it.
        /// </summary>
        bool IsBecomeMasterAllowed();
        bool IsMasterSlaveCrossLinkAvailable();
        void BecomeMasterRequestedByUser();
        void SubscribeToDRSentComms(LogDualRedundantCommsDelgate d);
        void UnSubscribeToDRSentComms(LogDualRedundantCommsDelgate d);
        void SendMasterCoVarianceMatrix(string sData);
        void SubscribeTo_CoVarianceMatrixUpdate(BaseSuperDelegate del);
        void SubscribeTo_ZoneResetUpdate(BaseSuperDelegate del);
        void ResetZone();
    }
}
