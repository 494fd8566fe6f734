/*
 * Stand-in for the outside sensor vendor's callback class that turns the mapping library's "done"
 * signal into the MfmDone event. The library is not here, so the event is never raised.
 */
using System;

namespace Xsens
{
    public class MyMfmCallback
    {
        public event EventHandler<MfmDoneEventArgs> MfmDone;
    }
}
