/*
 * One received or scheduled byte with the instrument time at which it arrived.
 */
namespace Ixmebex.Communication
{
    using System;
    using Ixmebex.Helpers;
    using Ixmebex.Time;

    [Serializable]
    public class DataByte
    {
        public DataByte(byte data, InstrumentTime timeStamp)
        {
            Data = data;
            TimeStamp = timeStamp;
        }

        public byte Data { get; private set; }

        public InstrumentTime TimeStamp { get; private set; }
    }
}
