/*
 * Stand-in for the USB security-key library: a logged event the security manager passes on, with
 * its event number and string parameters, and the delegate that receives it.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Security
{
    public delegate void RaiseEventDelegate(object sender, RaiseEventArgs e);

    public class RaiseEventArgs : EventArgs
    {
        public int eventID { get; }

        public List<string> strparams { get; }
    }
}
