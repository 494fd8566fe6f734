/*
 * Confirms exit with a modal dialog. The constructor fills in the label text and the border
 * colour. The Load handler centres the dialog over its owner. Each button sets DialogResult, which
 * closes a modal dialog and hands Yes or Cancel back to the caller.
 */
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.UIControls;
using Ixmebex.Colours;

namespace Ixmebex.UI
{
	public partial class CloseAppForm : BaseForm
	{
		public CloseAppForm()
		{
			InitializeComponent();

			// The image from the provider replaces the one the designer loaded from resources.
			m_ShutdownButton.Image = ImageProvider.GetShutdownImage();
			m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;
			m_Label.Text = "Exit  " + ProductSettings.Name;
			SettingDayTimeColorsChanged();
		}

		private void m_ShutdownButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Yes;
		}

		private void m_CancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void CloseAppForm_Load(object sender, System.EventArgs e)
		{
			if (Owner != null)
			{
				Rectangle bounds = Owner.Bounds;
				// Integer centring, for example: an owner at (0,0) sized 1000x800 and a 323x200
				// dialog give (338,300). An owner smaller than the dialog gives negative offsets,
				// so the dialog overhangs it.
				Point p = new Point(
					bounds.X + ((bounds.Width - this.Size.Width) / 2),
					bounds.Y + ((bounds.Height - this.Size.Height) / 2));

				Rectangle rt = new Rectangle(p, this.Size);
				Bounds = rt;
			}
		}

	}
}
