/*
 * Exception raised by the suite's own components for their own error conditions.
 */
using System;

namespace Ixmebex.Helpers
{
    [Serializable]
    public class IxmebexException : Exception
    {
        public IxmebexException(string message)
            : base(message)
        {
        }
    }
}
