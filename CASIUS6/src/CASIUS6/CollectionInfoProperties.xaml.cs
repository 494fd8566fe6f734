/*
 * Shows the vessel name, application name and system version from a Casius2XMLFileSettings object
 * in three text boxes. Values are copied once in the constructor. There are no change events and
 * no apply step, so edits in the boxes are never written back to the settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixmebex;
using Ixmebex.Casius;
using Ixmebex.Helpers;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for CollectionInfoProperties.xaml
    /// </summary>
    public partial class CollectionInfoProperties : UserControl, IAdvancedModeUserControl
    {
        private readonly Casius2XMLFileSettings m_settings;
        private readonly CASIUSTreeViewItem m_treeItem;

        public CollectionInfoProperties()
        {
            InitializeComponent();
        }

        public CollectionInfoProperties(Casius2XMLFileSettings settings, CASIUSTreeViewItem treeItem)
        {
            try
            {
                m_settings = settings;
                m_treeItem = treeItem;
                DataContext = settings;

                InitializeComponent();

                m_VesselNameTB.Text = settings.VesselName;
                m_ApplicationTB.Text = settings.AppName;
                m_VersionTB.Text = settings.SystemVersion;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        # region IAdvancedModeUserControl Members

        /// <summary>
        /// Required by IAdvancedModeUserControl; switching advanced mode changes nothing on this
        /// panel.
        /// </summary>
        public void AdvancedModeStateChanged_Handler(bool bNewState)
        {
        }

        # endregion
    }
}
