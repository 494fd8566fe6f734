/*
 * Exception type the settings code throws, carrying a message meant for the user.
 */
using System;

namespace CASIUS
{
    public class CasiusException : Exception
    {
        public CasiusException() {; }
        public CasiusException(string message) : base(message) { }
        public CasiusException(string message, Exception inner) : base(message, inner) { }
        public void DoNothing(int b)
        {

        }
    }
}
