/*
 * Wraps an inner time-of-day device that is chosen at runtime and exposes it through the ITOD
 * interface, so callers keep one stable object while the concrete device type can change.
 * SetDeviceType creates the inner device through the base class, subscribes to its trigger-in and
 * time-string events, and then announces this instance as ready. Those events come back through
 * private handlers and are fired again from this object's own delegates, so subscribers see the
 * wrapper as the sender. Every ITOD call is passed on to the inner device, and until one is set
 * each call returns a fixed default instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.DeviceManager.Impl.Devices
{
    #region TODImpl
    [Serializable()]
    public class TODImpl : Device, ITOD
    {
        /// <summary>
        /// Inner device that does the work. It stays null until SetDeviceType creates one, and
        /// every forwarding member checks it first.
        /// </summary>
        private ITOD m_tod;
        /// <summary>
        /// Subscribers to this delegate receive each trigger-in event of the inner device, fired
        /// again with this wrapper as the sender.
        /// </summary>
        public SuperDelegate m_triggerInDelegate = new SuperDelegate("m_TriggerInDelegate");
        /// <summary>
        /// Plays the same role as the trigger-in delegate, for time-string events.
        /// </summary>
        public SuperDelegate m_timeStringDelegate = new SuperDelegate("m_TimeStringDelegate");

        public TODImpl()
        {
            m_tod = null;
        }

        public TODImpl(DeviceUID instanceUID)
            : base(instanceUID)
        {
        }

        public override bool SetDeviceType(Type todType)
        {
            // A new inner device is made only when none exists or the requested type differs.
            // Asking again for the current type keeps the existing device and its subscriptions
            // and fires no ready notice.
            if (m_tod == null || todType != m_tod.GetType())
            {
                // The cast yields null if the created object does not implement ITOD. In that case
                // nothing is subscribed and the wrapper behaves as if no device were set.
                m_tod = base.CreateDevice(todType) as ITOD;

                if (m_tod != null)
                {
                    // Subscribing before the ready notice is fired means listeners that react to
                    // readiness already get forwarded events.
                    m_tod.SubscribeTo_TriggerIn(TriggerInHandler, 0);
                    m_tod.SubscribeTo_TimeString(TimeStringHandler, 0);

                    // Notify the Device instance is now ready to roll
                    m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                }
            }
            // Returns true on every path, including when no device could be created.
            return(true);
        }

        public override DeviceProperties Reset()
        {
            return(null);
        }

        public override bool Apply()
        {
            return(true);
        }

        public override void Ignore()
        {
        }

        public override void Retry()
        {
        }

        public override void Fail()
        {
        }

        public override DeviceUID CreateUID()
        {
            // Each new UID is a time-of-day UID tagged with the transceiver UID type.
            return (new TODDeviceUID(UIDType.Transceiver));
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
        }

        #region ITOD Member

        public object[] GetTriggerDetectionTypes()
        {
            object[] arrRet = null;

            if(m_tod != null)
            {
                arrRet = m_tod.GetTriggerDetectionTypes();
            }
            return(arrRet);
        }

        public bool SetDetectionType(Ixmebex.DeviceManager.TODInterface.TriggerDetection triggerDetectionType)
        {
            bool bRet = false;

            if (m_tod != null)
            {
                bRet = m_tod.SetDetectionType(triggerDetectionType);
            }

            return (bRet);
        }

        public Ixmebex.DeviceManager.TODInterface.TriggerDetection GetDetectionType()
        {
            Ixmebex.DeviceManager.TODInterface.TriggerDetection nRet = Ixmebex.DeviceManager.TODInterface.TriggerDetection.None;

            if (m_tod != null)
            {
                nRet = m_tod.GetDetectionType();
            }

            return (nRet);
        }

        /// <summary>
        /// Enables use of an external PPS pulse to synchronize time of day. TODInterface interface.
        /// </summary>
        public void SetPpsModeEnabled(bool ppsModeEnabled)
        {
            if (m_tod != null)
            {
                m_tod.SetPpsModeEnabled(ppsModeEnabled);
            }
        }

        /// <summary>
        /// Returns a Boolean value indicating whether the PPS mode is enabled
        /// </summary>
        public bool GetPpsModeEnabled()
        {
            // With no inner device, PPS mode is reported as enabled.
            bool bRet = true;

            if (m_tod != null)
            {
                bRet = m_tod.GetPpsModeEnabled();
            }

            return bRet;
        }

        public bool SetUTCOperation(bool bOn)
        {
            bool bRet = false;

            if (m_tod != null)
            {
                bRet = m_tod.SetUTCOperation(bOn);
            }

            return (bRet);
        }

        public bool SetBaudRate(int nBaudRate)
        {
            bool bRet = false;

            if (m_tod != null)
            {
                bRet = m_tod.SetBaudRate(nBaudRate);
            }

            return (bRet);
        }

        /// <summary>
        /// Not permitted at the Device level, use with the TOD7100 or TOD7500
        /// </summary>
        public Ixmebex.DeviceManager.TODInterface.TriggerDetection TriggerDetection
        {
            get
            {
                // Always reports None, whatever detection type the inner device uses;
                // GetDetectionType is the call that asks the device.
                return (Ixmebex.DeviceManager.TODInterface.TriggerDetection.None);
            }
        }

        #endregion

        protected override Type GetDeviceType()
        {
            Type retType = null;

            if (m_tod != null)
            {
                retType = m_tod.GetType();
            }

            return retType;
        }

        /// <summary>
        /// Registrations go to this wrapper's own delegate, not to the inner device. They therefore
        /// survive a change of device type and can be made before any device is set. The null check
        /// only matters if the public field has been set to null.
        /// </summary>
        public bool SubscribeTo_TriggerIn(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            bool bRet = false;
            if (m_triggerInDelegate != null)
            {
                m_triggerInDelegate.SubscribeTo(handler, nMaxNotifyRate);
                bRet = true;
            }
            return bRet;
        }
        public void UnSubscribeTo_TriggerIn(BaseSuperDelegate handler)
        {
            if (m_triggerInDelegate != null)
            {
                m_triggerInDelegate.UnSubscribeTo(handler);
            }
        }

        public bool SubscribeTo_TimeString(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            bool bRet = false;
            if (m_timeStringDelegate != null)
            {
                m_timeStringDelegate.SubscribeTo(handler, nMaxNotifyRate);
                bRet = true;
            }
            return bRet;
        }
        public void UnSubscribeTo_TimeString(BaseSuperDelegate handler)
        {
            if (m_timeStringDelegate != null)
            {
                m_timeStringDelegate.UnSubscribeTo(handler);
            }
        }

        public bool HasSyncOffset()
        {
            // The short-circuit means that having no inner device counts as having no sync offset.
            return m_tod != null && m_tod.HasSyncOffset();
        }

        public void SyncToTimeMessageNow()
        {
            if (m_tod != null)
            {
                m_tod.SyncToTimeMessageNow();
            }
        }

        public void SetSNTPUpdateRate(int rateInSec)
        {
            m_tod?.SetSNTPUpdateRate(rateInSec);
        }

        public SntpInfo GetSNTPInfo()
        {
            // Without an inner device the result is an SntpInfo with NaN for both numeric values
            // and DateTime.MinValue for the time.
            return m_tod?.GetSNTPInfo() ?? new SntpInfo(double.NaN, double.NaN, DateTime.MinValue);
        }

        public void SyncCommonTimeToPcTime()
        {
            if(m_tod != null)
            {
                m_tod.SyncCommonTimeToPcTime();
            }
        }

        /// <summary>
        /// The inner device delivers events in batches. Each one is fired again separately, so
        /// subscribers of the wrapper receive single events with this object as the sender.
        /// </summary>
        private void TriggerInHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_triggerInDelegate != null)
                    m_triggerInDelegate.Fire(this, ea);
            }
        }

        private void TimeStringHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_timeStringDelegate != null)
                    m_timeStringDelegate.Fire(this, ea);
            }
        }

        public bool IsTODReceiver()
        {
            // Defaults to true when no inner device is set.
            bool retVal = true;
            if (m_tod != null)
                retVal = m_tod.IsTODReceiver();

            return retVal;
        }
    }
    #endregion
}
