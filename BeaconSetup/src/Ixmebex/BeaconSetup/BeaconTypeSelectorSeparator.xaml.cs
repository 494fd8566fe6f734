/*
 * An empty divider that AddSeparator places between tiles; it does nothing beyond loading its
 * markup.
 */
using System.Windows.Controls;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Interaction logic for BeaconTypeSelectorSeparator.xaml
	/// </summary>
	public partial class BeaconTypeSelectorSeparator : UserControl
	{
		public BeaconTypeSelectorSeparator()
		{
			this.InitializeComponent();
		}
	}
}
