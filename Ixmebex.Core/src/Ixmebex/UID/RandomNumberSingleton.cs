/*
 * Process-wide source of random 64-bit numbers used as new UID values and other unique ids. One
 * cryptographic generator is shared behind a lock, so values drawn from several threads or in
 * quick succession never repeat a seed. NewInt64 is always at least FirstRandomValue, which keeps
 * new values clear of the small fixed values the well-known UIDs use. ToBase64 gives the same text
 * form as BaseUID.ValueAsBase64String.
 */
using System;
using System.Security.Cryptography;

namespace Ixmebex.UID
{
    public static class RandomNumberSingleton
    {
        /// <summary>
        /// Values below this are reserved for fixed, well-known UIDs such as the world frame.
        /// </summary>
        public const long FirstRandomValue = 0x10000;

        private static readonly RandomNumberGenerator m_Generator = RandomNumberGenerator.Create();
        private static readonly byte[] m_Buffer = new byte[8];
        private static readonly object m_Lock = new object();

        /// <summary>
        /// A new positive random value, never below FirstRandomValue.
        /// </summary>
        public static long NewInt64
        {
            get
            {
                long value;
                do
                {
                    lock (m_Lock)
                    {
                        m_Generator.GetBytes(m_Buffer);
                        value = BitConverter.ToInt64(m_Buffer, 0) & long.MaxValue;
                    }
                }
                while (value < FirstRandomValue);
                return value;
            }
        }

        /// <summary>
        /// The eight bytes of the value, in machine byte order, as Base64 text.
        /// </summary>
        public static string ToBase64(long value)
        {
            return Convert.ToBase64String(BitConverter.GetBytes(value));
        }
    }
}
