/*
 * The contract every page of the add-beacon wizard keeps. The wizard hands each page the shared
 * setup record and the services, asks it which page it is and which should follow, tells it when
 * it is shown, left or finished, and asks whether Back may leave it. A page raises NextPageEvent
 * when the page that should follow it changes.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;

namespace Ixmebex.BeaconSetup
{
    public delegate void NextPageDelegate(object sender, PageEnum next);

    public interface IWizardPage
    {
        event NextPageDelegate NextPageEvent;

        PageEnum CurrentEnum { get; }
        PageEnum NextEnum { get; }

        BeaconSetupInformation BeaconSetupInformation { get; set; }
        IUserTransactionLog UserTransactionLog { get; set; }
        IReferenceFrameManager ReferenceFrameManager { get; set; }
        IDeviceProvider DeviceProvider { get; set; }
        IAcousticConfigurationEngine AcousticConfigurationEngine { get; set; }

        void OnGainingFocus();
        void OnLosingFocus();
        void OnFinish();
        bool AllowBack();
        void SetAllowBack(bool bValue);
    }
}
