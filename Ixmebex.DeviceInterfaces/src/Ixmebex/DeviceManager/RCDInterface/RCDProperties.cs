/*
 * Remote-control output settings and the keys that report changes to them. RCDProperties keeps the
 * enable flags and the async output interval; each setter except SmsSubscriptionEnabled passes the
 * matching static RCDPropertyModified key to SetModifiedProperties so the change is recorded. A
 * process-wide exclusive-control flag is read once from application settings by the static
 * constructor and combined with RCDEnabled in RCDExclusiveBehaviour. RemoteControlDataEventArgs
 * carries received remote-control data to event handlers.
 */
using System;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.ApplicationSettings;
using Ixmebex.Observations;
using Ixmebex.Helpers;

namespace Ixmebex.DeviceManager.RCDInterface
{
    [Serializable]
    public class RCDPropertyModified : DevicePropertyModified
    {
        /// <summary>
        /// Protected, so the static fields below form the set of keys, and only derived classes can
        /// add more.
        /// </summary>
        protected RCDPropertyModified( string propertyUid )
            : base(propertyUid)
        {
        }

        public static readonly RCDPropertyModified RCDEnabled = new RCDPropertyModified("RCDEnabled");
        public static readonly RCDPropertyModified AsyncGeographicPositionOutputEnabled = new RCDPropertyModified("AsyncGeographicPositionOutputEnabled");
        public static readonly RCDPropertyModified AsyncGridPositionOutputEnabled = new RCDPropertyModified("AsyncGridPositionOutputEnabled");
        public static readonly RCDPropertyModified AsyncShipGridPositionOutputEnabled = new RCDPropertyModified("AsyncShipGridPositionOutputEnabled");
        public static readonly RCDPropertyModified AsyncDeviceStatusOutputEnabled = new RCDPropertyModified("AsyncDeviceStatusOutputEnabled");
        public static readonly RCDPropertyModified AsyncAlarmOutputEnabled = new RCDPropertyModified("AsyncAlarmOutputEnabled");
        public static readonly RCDPropertyModified AsyncEventOutputEnabled = new RCDPropertyModified("AsyncEventOutputEnabled");
        public static readonly RCDPropertyModified AsyncOutputInterval = new RCDPropertyModified("AsyncOutputInterval");
    }

    [Serializable]
    public class RCDProperties : DeviceProperties
    {
        private bool m_bRCDEnabled = true;
        private bool m_bAsyncGeographicPositionOutputEnabled = false;
        private bool m_bAsyncGridPositionOutputEnabled = false;
        private bool m_bAsyncShipGridPositionOutputEnabled = false;
        private bool m_bAsyncDeviceStatusOutputEnabled = false;
        private bool m_bAsyncAlarmOutputEnabled = false;
        private bool m_bAsyncEventOutputEnabled = false;
        /// <summary>
        /// New instances start with the interval at 5 until AsyncOutputInterval is set.
        /// </summary>
        private int m_nAsyncOutputInterval = 5;
        /// <summary>
        /// Shared by every instance and set by the static constructor, never per instance or by
        /// copying.
        /// </summary>
        private static bool s_EnableExclusiveControlOfSystem = true;
        private bool m_bSmsSubscriptionEnabled = false;

        public RCDProperties(RCDProperties rcdProperties)
            : base(rcdProperties)
        {
            // With a null source the fields keep their initializers: RCD enabled, every async
            // output off, interval 5.
            if (rcdProperties != null)
            {
                m_bRCDEnabled = rcdProperties.m_bRCDEnabled;
                m_bAsyncGeographicPositionOutputEnabled = rcdProperties.m_bAsyncGeographicPositionOutputEnabled; ;
                m_bAsyncGridPositionOutputEnabled = rcdProperties.AsyncGridPositionOutputEnabled;
                m_bAsyncShipGridPositionOutputEnabled = rcdProperties.AsyncShipGridPositionOutputEnabled;
                m_bAsyncDeviceStatusOutputEnabled = rcdProperties.AsyncDeviceStatusOutputEnabled;
                m_bAsyncAlarmOutputEnabled = rcdProperties.m_bAsyncAlarmOutputEnabled;
                m_bAsyncEventOutputEnabled = rcdProperties.m_bAsyncEventOutputEnabled;
                m_nAsyncOutputInterval = rcdProperties.m_nAsyncOutputInterval;
                m_bSmsSubscriptionEnabled = rcdProperties.m_bSmsSubscriptionEnabled;
            }
        }

        static RCDProperties()
        {
            // Keeps exclusive control on when the settings cannot be opened.
            s_EnableExclusiveControlOfSystem = true;
            var oAs = ApplicationSerializer.Open( false );
            // The stored text goes through bool.TryParse, so anything other than true or false in
            // any letter case leaves exclusive control on.
            if ( oAs != null )
            {
                //get the degree of control of the production operation system
                bool bExclusive;
                if ( bool.TryParse( oAs.GetSettingsData( "RemoteControl", "EnableExclusiveControlOfSystem" ), out bExclusive ) )
                    s_EnableExclusiveControlOfSystem = bExclusive;
            }
        }

        public bool RCDEnabled
        {
            get { return m_bRCDEnabled; }
            // Flags the change on every set, even when the value is the same; the other enable
            // setters do the same.
            set { m_bRCDEnabled = value; SetModifiedProperties( RCDPropertyModified.RCDEnabled ); }
        }

        public bool RCDExclusiveBehaviour
        {
            // Exclusive behaviour needs both flags: RCD enabled with the setting false gives
            // false, and the setting true with RCD disabled also gives false.
            get { return m_bRCDEnabled && s_EnableExclusiveControlOfSystem; }
        }

        public override DeviceProperties Clone()
        {
            // Goes through the copy constructor, so every per-instance field is copied and the
            // static flag stays shared.
            return new RCDProperties(this);
        }

        public bool AsyncGeographicPositionOutputEnabled
        {
            get { return m_bAsyncGeographicPositionOutputEnabled; }
            set { m_bAsyncGeographicPositionOutputEnabled = value; SetModifiedProperties( RCDPropertyModified.AsyncGeographicPositionOutputEnabled ); }
        }

        public bool AsyncGridPositionOutputEnabled
        {
            get { return m_bAsyncGridPositionOutputEnabled; }
            set { m_bAsyncGridPositionOutputEnabled = value; SetModifiedProperties( RCDPropertyModified.AsyncGridPositionOutputEnabled ); }
        }

        public bool AsyncShipGridPositionOutputEnabled
        {
            get { return m_bAsyncShipGridPositionOutputEnabled; }
            set { m_bAsyncShipGridPositionOutputEnabled = value; SetModifiedProperties( RCDPropertyModified.AsyncShipGridPositionOutputEnabled ); }
        }

        public bool AsyncDeviceStatusOutputEnabled
        {
            get { return m_bAsyncDeviceStatusOutputEnabled; }
            set { m_bAsyncDeviceStatusOutputEnabled = value; SetModifiedProperties( RCDPropertyModified.AsyncDeviceStatusOutputEnabled ); }
        }

        public bool SmsSubscriptionEnabled
        {
            get { return m_bSmsSubscriptionEnabled; }
            // Unlike the other setters, this one does not call SetModifiedProperties, so the
            // change is not flagged.
            set { m_bSmsSubscriptionEnabled = value; }
        }

        public bool AsyncAlarmOutputEnabled
        {
            get { return m_bAsyncAlarmOutputEnabled; }
            set { m_bAsyncAlarmOutputEnabled = value; SetModifiedProperties( RCDPropertyModified.AsyncAlarmOutputEnabled ); }
        }

        public bool AsyncEventOutputEnabled
        {
            get { return m_bAsyncEventOutputEnabled; }
            set { m_bAsyncEventOutputEnabled = value; SetModifiedProperties( RCDPropertyModified.AsyncEventOutputEnabled ); }
        }

        public int AsyncOutputInterval
        {
            get { return m_nAsyncOutputInterval; }
            set
            {
                // Only a real change is flagged: setting 5 while the interval is already 5 records
                // nothing.
                if ( m_nAsyncOutputInterval != value )
                {
                    m_nAsyncOutputInterval = value;
                    SetModifiedProperties( RCDPropertyModified.AsyncOutputInterval );
                }
            }
        }

        /// <summary>
        /// Instances made by these constructors take the field initializers shown above.
        /// </summary>
        public RCDProperties()
            : base()
        {
        }

        public RCDProperties(DeviceUID deviceUID, Type deviceType, string sName)
            : base(deviceUID, deviceType, sName)
        {
        }
    }

    /// <summary>
    /// To contain Event arguments for received remote control data
    /// </summary>
    [Serializable]
    public class RemoteControlDataEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given, and may be null.
        /// </summary>
        IRemoteControlData m_Data;

        /// <summary>
        /// Property for remote control data
        /// </summary>
        public IRemoteControlData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        ///Parameterized constructor
        /// </summary>
        /// <param name="data"></param>
        public RemoteControlDataEventArgs(IRemoteControlData data)
        {
            m_Data = data;
        }
    }
}
