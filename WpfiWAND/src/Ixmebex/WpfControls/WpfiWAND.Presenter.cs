/*
 * The view half of the iWAND screen's presenter contract. AttachToPresenter keeps the presenter
 * and lets it fill the port and beacon-type combos on demand; when the presenter asks the view to
 * take over its state, the combos are filled at once. DetachFromPresenter (run by Close, Import
 * and unloading, so possibly more than once) unhooks the combos and tells the presenter to release
 * the view, once.
 */
using Ixmebex.DeviceInterfaces.IWand;
using Ixmebex.DeviceInterfaces.IWand.Presenter;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    public partial class WpfiWAND
    {
        public void AttachToPresenter(IiWandPresenter presenter, bool requiresState)
        {
            DetachFromPresenter();
            m_Presenter = presenter;
            if (m_Presenter == null)
            {
                return;
            }

            m_PortComboBox.ContentEnumerationEvent += m_Presenter.PortComboBox_ContentEnumerator;
            m_BeaconTypeComboBox.ContentEnumerationEvent += m_Presenter.BeaconTypeComboBox_ContentEnumerator;

            if (requiresState)
            {
                m_PortComboBox.FireGeneralComboBoxEnumeratorEvent();
                m_BeaconTypeComboBox.FireGeneralComboBoxEnumeratorEvent();
            }
        }

        public void DetachFromPresenter()
        {
            IiWandPresenter presenter = m_Presenter;
            if (presenter == null)
            {
                return;
            }
            m_Presenter = null;

            try
            {
                m_PortComboBox.ContentEnumerationEvent -= presenter.PortComboBox_ContentEnumerator;
                m_BeaconTypeComboBox.ContentEnumerationEvent -= presenter.BeaconTypeComboBox_ContentEnumerator;
                presenter.DisconnectView(this);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
