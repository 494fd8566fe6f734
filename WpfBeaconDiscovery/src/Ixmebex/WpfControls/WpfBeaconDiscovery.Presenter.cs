/*
 * The view half of the discovery screen's presenter contract. AttachToPresenter keeps the
 * presenter, lets it fill the transceiver, signal-set and beacon-type combos on demand and enables
 * Discover; when the presenter asks the view to take over its state, the combos are filled at once
 * and the proximity map is shown or hidden for it (once the control sits in its window).
 * DetachFromPresenter (run by Close and Import) unhooks the combos and tells the presenter to
 * release the view, once.
 */
using System.Windows;
using DeviceInterfaces.Discovery;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    public partial class WpfBeaconDiscovery
    {
        public void AttachToPresenter(IDiscoveryPresenter presenter, bool requiresState)
        {
            DetachFromPresenter();
            m_Presenter = presenter;
            if (m_Presenter == null)
            {
                return;
            }

            m_TransceiverComboBox.ContentEnumerationEvent += m_Presenter.TransceiverComboBox_ContentEnumerator;
            m_FrequencyBandComboBox.ContentEnumerationEvent += m_Presenter.FrequencyBandComboBox_ContentEnumerator;
            m_BeaconTypeComboBox.ContentEnumerationEvent += m_Presenter.BeaconTypeComboBox_ContentEnumerator;
            m_DiscoverButton.IsEnabled = true;

            if (requiresState)
            {
                m_TransceiverComboBox.FireGeneralComboBoxEnumeratorEvent();
                m_FrequencyBandComboBox.FireGeneralComboBoxEnumeratorEvent();
                m_BeaconTypeComboBox.FireGeneralComboBoxEnumeratorEvent();

                if (Window.GetWindow(this) != null)
                {
                    SetMiniChartEnabledDisabled();
                }
                else
                {
                    RoutedEventHandler onLoaded = null;
                    onLoaded = (s, e) =>
                    {
                        Loaded -= onLoaded;
                        if (m_Presenter != null)
                        {
                            SetMiniChartEnabledDisabled();
                        }
                    };
                    Loaded += onLoaded;
                }
            }
        }

        public void DetachFromPresenter()
        {
            IDiscoveryPresenter presenter = m_Presenter;
            if (presenter == null)
            {
                return;
            }
            m_Presenter = null;

            try
            {
                m_TransceiverComboBox.ContentEnumerationEvent -= presenter.TransceiverComboBox_ContentEnumerator;
                m_FrequencyBandComboBox.ContentEnumerationEvent -= presenter.FrequencyBandComboBox_ContentEnumerator;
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
