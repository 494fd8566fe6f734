/*
 * Declares a callback that receives a sender and a list of event arguments.
 */
using System;
using System.Collections.Generic;
using Ixmebex;

namespace SprintFilterTest
{
    public interface IDelegateReceivedTest
    {
        void TestDelegate(object sender, IList<EventArgs> eventArgs);
    }
}
