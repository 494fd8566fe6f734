/*
 * Stand-in for the USB security-key library: reports whether the key authenticated and the key
 * settings read with it.
 */
using System;

namespace Ixmebex.Security
{
    public class AuthenticationEventArgs : EventArgs
    {
        public AuthenticationEventArgs(bool authenticated, DeNovo keySettings)
        {
            Authenticated = authenticated;
            settings = keySettings;
        }

        public bool Authenticated { get; }

        public DeNovo settings { get; }
    }
}
