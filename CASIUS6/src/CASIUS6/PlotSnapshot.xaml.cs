/*
 * An empty window whose code-behind only loads its markup; the grid holds no content.
 */
using System.Windows;
using Ixmebex.UITools;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for PlotSnapshot.xaml
    /// </summary>
    public partial class PlotSnapshot : Window
    {
        public PlotSnapshot()
        {
            InitializeComponent();
        }
    }
}
