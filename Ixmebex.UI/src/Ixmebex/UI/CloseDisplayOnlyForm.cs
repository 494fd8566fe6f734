/*
 * Confirms closing a remote display with a modal dialog. It follows the same pattern as the exit
 * dialog, but the close button returns OK rather than Yes, so callers must test for OK.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.UIControls;
using Ixmebex.Colours;

namespace Ixmebex.UI
{
	public partial class CloseDisplayOnlyForm : BaseForm
	{
		public CloseDisplayOnlyForm()
		{
			InitializeComponent();

			// The "\r\n" breaks the label into a product-name line and a "Remote Display" line.
			m_Description.Text = ProductSettings.Name + "\r\nRemote Display";
			m_RoundPanel.BorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;
			SettingDayTimeColorsChanged();
		}

		private void m_CloseThisDisplayButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void m_CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void CloseDisplayOnlyForm_Load(object sender, EventArgs e)
		{
			// With no owner, Bounds is left unchanged and Windows Forms picks the start position.
			if (Owner != null)
			{
				Rectangle bounds = Owner.Bounds;
				Point p = new Point(
					bounds.X + ((bounds.Width - this.Size.Width) / 2),
					bounds.Y + ((bounds.Height - this.Size.Height) / 2));

				Rectangle rt = new Rectangle(p, this.Size);
				Bounds = rt;
			}
		}

    }
}
