/*
 * Hosts the delete-jobs control in a window without minimise or maximise buttons. Initialize must
 * be called before the window is shown. The job table is filled on ContentRendered, when the
 * window has the position and size used to centre the wait form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.UIControls;
using Ixmebex.UI;
using Ixmebex.SystemManager;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfDeleteJobWindow.xaml
    /// </summary>
    public partial class WpfDeleteJobWindow : BaseWindow
    {
        public WpfDeleteJobWindow()
        {
            InitializeComponent();
            ProductType = Ixmebex.ProductSettings.GetProductName();
            HideMaximizeButton = true;
            HideMinimizeButton = true;
        }

        public void Initialize(IJobFileManager iJFM, IUserTransactionLog iLog)
        {
            m_WpfDeleteJobs.Initialize(iJFM, iLog);
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BaseWindow_ContentRendered(object sender, EventArgs e)
        {
            m_WpfDeleteJobs.PopulateJobTable();
        }
    }
}
