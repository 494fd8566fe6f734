/*
 * A modem data transfer reply: the text header (">MDFT,...,DC<n>|") as an ordinary packet, plus the
 * n bytes of binary payload that follow it on the line. The binary reader creates it from the
 * header when the header announces a payload and attaches the payload once all of it has arrived.
 */
using System.Collections.Generic;
using Ixmebex.Communication;

namespace Ixmebex.Devices.Transceivers
{
    public class MDFTDataPacket : DataPacket
    {
        public MDFTDataPacket(List<DataByte> headerBytes, bool bBinaryFollows)
            : base(headerBytes)
        {
        }

        public byte[] BinaryData { get; private set; }

        public void SetBinaryData(byte[] binaryData)
        {
            BinaryData = binaryData;
        }
    }
}
