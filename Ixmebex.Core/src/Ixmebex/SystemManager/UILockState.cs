/*
 * The program-wide lock on operator changes. The lock is held while a remote controller has
 * exclusive control of the system, and while the system tracks acoustically if the security key's
 * settings enforce that (DongleEnforceUiLockDuringTracking). A temporary override, started for a
 * number of minutes from the Override UI Lock dialog, lifts the lock until it runs out; then
 * TemporaryLockOverrideExpiredEvent asks the operator whether to extend it, and with nobody
 * listening the override simply ends. Every change of the effective lock raises LockChangedEvent
 * with the reasons (Unlocked when free) and the text GetLockMessage gives.
 */
using System;
using System.Text;
using System.Timers;

namespace Ixmebex.SystemManager
{
    public static class UILockState
    {
        private static readonly object s_Lock = new object();
        private static readonly Timer s_OverrideTimer = CreateOverrideTimer();
        private static bool s_bLockUiForRemoteControl;
        private static bool s_bLockUiForTracking;
        private static bool s_bDongleEnforceUiLockDuringTracking;
        private static bool s_bTemporaryLockOverride;
        private static UiLockReason s_eReason = UiLockReason.Unlocked;

        /// <summary>
        /// Raised with the new reasons and lock text whenever the effective lock changes.
        /// </summary>
        public static event Action<UiLockReason, string> LockChangedEvent;

        /// <summary>
        /// Raised when a temporary override runs out, so the operator can be asked to extend it.
        /// </summary>
        public static event Action TemporaryLockOverrideExpiredEvent;

        public static bool LockUiForRemoteControl
        {
            get { return s_bLockUiForRemoteControl; }
            set { lock (s_Lock) { s_bLockUiForRemoteControl = value; } Update(); }
        }

        /// <summary>
        /// Set by the tracker while it tracks acoustically; locks only when the key enforces it.
        /// </summary>
        public static bool LockUiForTracking
        {
            get { return s_bLockUiForTracking; }
            set { lock (s_Lock) { s_bLockUiForTracking = value; } Update(); }
        }

        public static bool DongleEnforceUiLockDuringTracking
        {
            get { return s_bDongleEnforceUiLockDuringTracking; }
            set { lock (s_Lock) { s_bDongleEnforceUiLockDuringTracking = value; } Update(); }
        }

        /// <summary>
        /// While true every lock reason is suspended.
        /// </summary>
        public static bool TemporaryLockOverride
        {
            get { return s_bTemporaryLockOverride; }
            set { lock (s_Lock) { s_bTemporaryLockOverride = value; } Update(); }
        }

        public static bool IsUILocked()
        {
            return CurrentReason() != UiLockReason.Unlocked;
        }

        /// <summary>
        /// The text shown to an operator whose change was refused, naming each reason that holds.
        /// </summary>
        public static string GetLockMessage()
        {
            UiLockReason reason = CurrentReason();
            StringBuilder sb = new StringBuilder("The user interface is locked.");
            if (reason.HasFlag(UiLockReason.UILR_UiAccessLocked))
            {
                sb.Append("\r\nThe system is under exclusive remote control.");
            }
            if (reason.HasFlag(UiLockReason.UILR_DongleEnforcedTrackingLock))
            {
                sb.Append("\r\nChanges are not allowed while the system is tracking acoustically.");
            }
            return sb.ToString();
        }

        public static string GetNotAllFieldsWereAppliedMessage()
        {
            return "Not all fields were applied because the user interface is locked.\r\nThe fields still highlighted were not changed.";
        }

        /// <summary>
        /// Lifts the lock for the given minutes, restarting the countdown if one is running.
        /// </summary>
        public static void StartTemporaryLockOverrideTimer(int nMinutes)
        {
            lock (s_Lock)
            {
                s_OverrideTimer.Stop();
                s_OverrideTimer.Interval = nMinutes * 60000.0;
                s_OverrideTimer.Start();
                s_bTemporaryLockOverride = true;
            }
            Update();
        }

        public static void StopTemporaryLockOverride()
        {
            lock (s_Lock)
            {
                s_OverrideTimer.Stop();
                s_bTemporaryLockOverride = false;
            }
            Update();
        }

        private static Timer CreateOverrideTimer()
        {
            Timer timer = new Timer();
            timer.AutoReset = false;
            timer.Elapsed += OverrideTimer_Elapsed;
            return timer;
        }

        private static void OverrideTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Action handler = TemporaryLockOverrideExpiredEvent;
            if (handler != null)
            {
                handler();
            }
            else
            {
                StopTemporaryLockOverride();
            }
        }

        private static UiLockReason CurrentReason()
        {
            lock (s_Lock)
            {
                UiLockReason reason = UiLockReason.Unlocked;
                if (!s_bTemporaryLockOverride)
                {
                    if (s_bLockUiForRemoteControl)
                    {
                        reason |= UiLockReason.UILR_UiAccessLocked;
                    }
                    if (s_bLockUiForTracking && s_bDongleEnforceUiLockDuringTracking)
                    {
                        reason |= UiLockReason.UILR_DongleEnforcedTrackingLock;
                    }
                }
                return (reason == UiLockReason.Unlocked) ? reason : reason | UiLockReason.UILR_AnyReason;
            }
        }

        private static void Update()
        {
            UiLockReason reason;
            lock (s_Lock)
            {
                reason = CurrentReason();
                if (reason == s_eReason)
                {
                    return;
                }
                s_eReason = reason;
            }

            Action<UiLockReason, string> handler = LockChangedEvent;
            if (handler != null)
            {
                handler(reason, (reason == UiLockReason.Unlocked) ? string.Empty : GetLockMessage());
            }
        }
    }
}
