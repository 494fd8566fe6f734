/*
 * Small dialog opened by a double-click on a 2D scatter chart: it asks for the span (in the
 * chart's distance units) of the square view to zoom to around the beacon. OK accepts a positive
 * number; ZoomSpan then holds it.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CASIUS
{
    public class Chart2DConfigure : Form
    {
        private readonly TextBox m_SpanBox;

        public Chart2DConfigure()
        {
            Text = "Zoom to Beacon";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new System.Drawing.Size(220, 80);

            Label label = new Label();
            label.Text = "Zoom span:";
            label.SetBounds(10, 14, 80, 20);

            m_SpanBox = new TextBox();
            m_SpanBox.Text = ZoomSpan.ToString(CultureInfo.CurrentCulture);
            m_SpanBox.SetBounds(95, 10, 110, 20);

            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(50, 45, 75, 25);
            ok.Click += OK_Click;

            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(130, 45, 75, 25);

            Controls.AddRange(new Control[] { label, m_SpanBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public double ZoomSpan { get; private set; } = 10.0;

        private void OK_Click(object sender, EventArgs e)
        {
            if (double.TryParse(m_SpanBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double dSpan) && dSpan > 0)
            {
                ZoomSpan = dSpan;
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("Enter a span greater than zero.");
            }
        }
    }
}
