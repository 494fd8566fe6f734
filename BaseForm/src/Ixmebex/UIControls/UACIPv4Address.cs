/*
 * A unit-aware box for an IPv4 address written as four numbers from 0 to 255 separated by dots.
 * Valid is false while the text is not such an address, and IPAddress is then null.
 */
using System.Globalization;
using System.Net;
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACIPv4Address : WpfUnitAwareTextControl
    {
        private IPAddress m_IPAddress;

        public UACIPv4Address()
        {
            Text = string.Empty;
        }

        public string IPAddressString
        {
            get { return Text; }
            set { Text = value; }
        }

        public IPAddress IPAddress
        {
            get { return Valid ? m_IPAddress : null; }
        }

        protected override bool TryAcceptText(string text)
        {
            string[] parts = text.Trim().Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                if (!byte.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    return false;
                }
            }
            m_IPAddress = new IPAddress(bytes);
            return true;
        }

        protected override string FormatValue()
        {
            return m_IPAddress != null ? m_IPAddress.ToString() : Text;
        }

        protected override object ControlValue
        {
            get { return Text; }
        }
    }
}
