/*
 * Tool window around the beacon discovery view. Initialize hands the view the transaction log; the
 * caller connects its discovery presenter to WpfBeaconDiscoveryView and shows the window modally.
 * The view sizes the window to its map and closes it itself (Close or a finished import).
 */
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public partial class BeaconDiscoveryToolWindow : BaseWindow
    {
        public BeaconDiscoveryToolWindow()
        {
            InitializeComponent();
        }

        public WpfBeaconDiscovery WpfBeaconDiscoveryView
        {
            get { return m_WpfBeaconDiscovery; }
        }

        public void Initialize(IUserTransactionLog iLog)
        {
            m_WpfBeaconDiscovery.Initialize(iLog);
        }
    }
}
