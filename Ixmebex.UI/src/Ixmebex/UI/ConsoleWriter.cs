/*
 * Redirects written text into a TextBox. Writes from other threads are queued to the UI thread,
 * and the box is trimmed once it grows large.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Ixmebex.UI
{
	public class ConsoleWriter : TextWriter
	{
		TextBox m_TextBox;
		public ConsoleWriter(TextBox textBox)
		{
			m_TextBox = textBox;
		}

		public override Encoding Encoding
		{
			get { return Encoding.Default; }
		}

		private delegate void TextBoxDelegate(string sOut);

		public void DelegatedMethod(string sOut)
		{
			m_TextBox.AppendText(sOut);

			int iLength = m_TextBox.TextLength;
			// Past 75000 characters only the newest 60000 are kept. For example, 75010 characters
			// give Substring(15010), which drops the oldest 15010.
			if (iLength > 75000)
			{
				m_TextBox.Text = m_TextBox.Text.Substring(iLength - 60000);
			}
		}

		public override void Write(string value)
		{
			// Bare "\n" becomes NewLine, so the TextBox shows line breaks.
			string sOut = (value ?? string.Empty).Replace("\r\n", "\n").Replace("\n", NewLine);

			if (m_TextBox.InvokeRequired)
			{
				// BeginInvoke queues the append and returns without waiting, so worker threads
				// never block on the UI.
				m_TextBox.BeginInvoke(new TextBoxDelegate(DelegatedMethod), sOut);
			}
			else
			{
				DelegatedMethod(sOut);
			}
		}

		public override void Write(char value)
		{
			this.Write(value.ToString());
		}

		public override void Write(char[] buffer, int index, int count)
		{
			this.Write(new string(buffer, index, count));
		}

		public override void WriteLine(string value)
		{
			// Goes through Write, so the newline replacement, marshalling and trimming apply here
			// as well.
			value += NewLine;
			this.Write(value);
		}
	}
}
