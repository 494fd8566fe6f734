/*
 * Logger with no transport: Open always reports false and sets no stream, so writes go nowhere and
 * closing does nothing.
 */
using Ixmebex.Time;

namespace Ixmebex.DataLogger
{
    class EthernetLogger : BaseLogger
    {
        public EthernetLogger(string sFileName, ITimeProvider iTimeProvider)
            : base(sFileName, iTimeProvider)
        {
            Open();
        }

        internal bool Open()
        {
            return false;
        }

        protected override void InternalClose()
        {
        }
    }
}
