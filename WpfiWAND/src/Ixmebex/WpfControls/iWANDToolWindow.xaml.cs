/*
 * Tool window around the iWAND view. Initialize hands the view the transaction log; the caller
 * connects its iWAND presenter to WpfiWANDView and shows the window modally. The view closes the
 * window itself (Close or a finished import).
 */
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public partial class iWANDToolWindow : BaseWindow
    {
        public iWANDToolWindow()
        {
            InitializeComponent();
        }

        public WpfiWAND WpfiWANDView
        {
            get { return m_WpfiWAND; }
        }

        public void Initialize(IUserTransactionLog iLog)
        {
            m_WpfiWAND.Initialize(iLog);
        }
    }
}
