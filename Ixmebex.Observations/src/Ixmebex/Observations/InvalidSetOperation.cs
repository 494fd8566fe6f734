/*
 * Exception whose text goes in public Reason, not Message.
 */
using System;
namespace Ixmebex.Observations
{
    [Serializable]
    public class InvalidSetOperation : Exception
    {
        public String Reason;
        public InvalidSetOperation(String s)
        {
            Reason = s;
        }
    }
}
