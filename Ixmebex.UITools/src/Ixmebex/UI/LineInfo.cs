/*
 * One row of the fast text view: the timestamp and message strings with the DirectWrite layouts
 * built from them when the line is added, whether it was received or transmitted, its ping
 * sequence, and the Selected and Highlight flags the view sets. Disposing it releases both layouts.
 */
using System;
using SharpDX.DirectWrite;

namespace Ixmebex.UI
{
    internal sealed class LineInfo : IDisposable
    {
        public string DateTimeString { get; set; }
        public string MessageString { get; set; }
        public TextLayout DateTimeLayout { get; set; }
        public TextLayout MessageLayout { get; set; }
        public bool Receive { get; set; }
        public int SequenceIdentifier { get; set; }
        public bool Selected { get; set; }
        public bool Highlight { get; set; }

        public void Dispose()
        {
            if (DateTimeLayout != null)
            {
                DateTimeLayout.Dispose();
                DateTimeLayout = null;
            }
            if (MessageLayout != null)
            {
                MessageLayout.Dispose();
                MessageLayout = null;
            }
        }
    }
}
