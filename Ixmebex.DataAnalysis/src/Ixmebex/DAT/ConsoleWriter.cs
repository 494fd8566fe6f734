/*
 * Sends text written through a TextWriter into a Windows Forms TextBox. Writes from other threads
 * are passed to the control's UI thread, and old text is trimmed so the box stays bounded.
 * WriteLine calls Write, and Write hands the text to DelegatedMethod, which does the actual
 * append.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace Ixmebex.DAT
{
    public class ConsoleWriter : TextWriter
    {
        private TextBox m_TextBox;     

        /// <summary>
        /// Preferred constructor
        /// </summary>
        /// <param name="textBox"></param>
        public ConsoleWriter(TextBox textBox)
        {
            m_TextBox = textBox;
            
        }

        /// <summary>
        /// Overrides the default encoding;
        /// </summary>
        public override Encoding Encoding 
        {
            get
            {
                // Only reported to callers: text is added to the TextBox as strings, so no
                // encoding is applied here.
                return Encoding.Default;
            }
        }
        
        delegate void TextBoxDelegate(string sOut);

        public void DelegatedMethod(string sOut)
        {
            // Write this out to the output window            
            m_TextBox.AppendText(sOut);

            // Once past 75,000 characters keep only the last 60,000
            int textLen = m_TextBox.TextLength;
            // Example: if an append brings the length to 75,010, Substring(15,010) keeps the
            // newest 60,000 characters. Trimming in steps of at least 15,000 avoids rebuilding the
            // text on every write.
            if (textLen > 75000)
            {
                m_TextBox.Text = m_TextBox.Text.Substring(textLen - 60000);
            }
        }

        public override void Write(string value)
        {
            // Bare newlines are changed to the writer's NewLine so the TextBox shows line breaks.
            string sOutput = (value ?? string.Empty).Replace("\r\n", "\n").Replace("\n", base.NewLine);

            //
            // Thread safe for performance purposes
            //
            if (m_TextBox.InvokeRequired)
            {
                // BeginInvoke queues the append on the UI thread and returns at once, so the
                // writing thread does not wait for it. Queued writes still run in the order they
                // were posted.
                m_TextBox.BeginInvoke(new TextBoxDelegate(this.DelegatedMethod), new object[] { sOutput });
            }
            else
            {
                //  It's on the same thread, no need for Invoke
                this.DelegatedMethod(sOutput);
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
            value += base.NewLine;
            this.Write(value);
        }
    }
}
