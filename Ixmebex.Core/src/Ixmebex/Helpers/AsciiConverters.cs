/*
 * Turns received bytes into display text and back. A printable ASCII byte (space to '~') shows as
 * itself; a control byte shows as its mnemonic in angle brackets ("<CR>", "<LF>", "<STX>", DEL as
 * "<DEL>") and any byte above 0x7F as two hex digits in angle brackets ("<B5>"). The reverse turns
 * each such mnemonic in a display line back into its character, leaving all other text as it is,
 * so a copied line carries the raw characters that were received. RenderBytesToString renders a
 * whole buffer byte by byte the same way.
 */
using System;
using System.Globalization;
using System.Text;

namespace Ixmebex.Helpers
{
    public static class AsciiConverters
    {
        private static readonly string[] ControlMnemonics =
        {
            "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT", "LF", "VT", "FF", "CR", "SO", "SI",
            "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US"
        };

        private const byte Delete = 0x7F;

        private static bool IsPrintable(byte data)
        {
            return data >= 0x20 && data < Delete;
        }

        public static string ConvertUnprintableAsciiForDisplay(this byte data)
        {
            if (IsPrintable(data))
                return ((char)data).ToString();
            if (data < 0x20)
                return "<" + ControlMnemonics[data] + ">";
            if (data == Delete)
                return "<DEL>";
            return "<" + data.ToString("X2") + ">";
        }

        public static string RenderBytesToString(this byte[] data)
        {
            StringBuilder text = new StringBuilder(data.Length);
            foreach (byte b in data)
                text.Append(b.ConvertUnprintableAsciiForDisplay());
            return text.ToString();
        }

        public static string ConvertUnprintableToEmpty(this byte data)
        {
            return IsPrintable(data) ? ((char)data).ToString() : string.Empty;
        }

        public static string ConvertAsciiMnemonicsToByteArray(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            StringBuilder raw = new StringBuilder(text.Length);
            int index = 0;
            while (index < text.Length)
            {
                int close = text[index] == '<' ? text.IndexOf('>', index + 1) : -1;
                int value = close > index ? MnemonicValue(text.Substring(index + 1, close - index - 1)) : -1;
                if (value >= 0)
                {
                    raw.Append((char)value);
                    index = close + 1;
                }
                else
                {
                    raw.Append(text[index]);
                    ++index;
                }
            }
            return raw.ToString();
        }

        private static int MnemonicValue(string name)
        {
            int control = Array.IndexOf(ControlMnemonics, name);
            if (control >= 0)
                return control;
            if (name == "DEL")
                return Delete;
            int hex;
            if (name.Length == 2 && int.TryParse(name, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out hex) && hex > Delete)
                return hex;
            return -1;
        }
    }
}
