/*
 * The standard CRC-32 (IEEE 802.3: reflected polynomial 0xEDB88320, start and final XOR
 * 0xFFFFFFFF) as a HashAlgorithm. The 4-byte hash holds the CRC value in host byte order, so
 * BitConverter.ToUInt32 on it gives the CRC itself, e.g. 0xCBF43926 for "123456789".
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Security.Cryptography;

    public class Crc32 : HashAlgorithm
    {
        private static readonly uint[] s_Table = BuildTable();
        private uint m_nCrc;

        public Crc32()
        {
            HashSizeValue = 32;
            Initialize();
        }

        private static uint[] BuildTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        public override void Initialize()
        {
            m_nCrc = 0xFFFFFFFFu;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (int i = ibStart; i < ibStart + cbSize; i++)
            {
                m_nCrc = s_Table[(m_nCrc ^ array[i]) & 0xFF] ^ (m_nCrc >> 8);
            }
        }

        protected override byte[] HashFinal()
        {
            return BitConverter.GetBytes(m_nCrc ^ 0xFFFFFFFFu);
        }
    }
}
