/*
 * Tool window around the remote instrument sync control. Subscribe hands the control the
 * transaction log, device provider, reference frame manager and time converter; UnSubscribe, which
 * the main form calls as the window closes, detaches the control from them again.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace RemoteInstrumentSynchronisationTool
{
    public partial class RemoteInstrumentSyncWindow : BaseWindow
    {
        public RemoteInstrumentSyncWindow()
        {
            InitializeComponent();
        }

        public void Subscribe(IUserTransactionLog iUserTransactionLog, IDeviceProvider iDeviceProvider, IReferenceFrameManager iRefFrameManager, ITimeConverter iTimeConverter)
        {
            m_RemoteInstrumentSync.Subscribe(iUserTransactionLog, iDeviceProvider, iRefFrameManager, iTimeConverter);
        }

        public override void UnSubscribe()
        {
            m_RemoteInstrumentSync.Unsubscribe();
        }
    }
}
