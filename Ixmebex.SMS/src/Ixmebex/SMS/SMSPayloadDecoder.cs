/*
 * Turns a hex text payload into bytes, then reads a fixed 21-byte primary record followed by any
 * number of 12-byte secondary records. Each record is a run of bit fields packed
 * most-significant-bit first, with some fields sign-extended. The constructor parses and sizes
 * everything and creates empty result objects. Decode then runs three steps in a fixed order: bit
 * fields into raw integer arrays, raw integers into scaled values on the result objects, and the
 * result objects into one text line. The getters only return what the last Decode wrote, and show
 * zeros before the first call.
 */
using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Ixmebex.SMS
{
    /// <summary>
    /// Holds the primary record after scaling. Its properties are written only by
    /// ConvertArraysToFormattedBlocks, so every value is zero until Decode has run.
    /// </summary>
    public class FormattedPrimaryBlock
    {
        public Byte     Id          { get; set; }        // Message type
        public Double   Lon         { get; set; }        // Scaled longitude degrees
        public Double   Lat         { get; set; }        // Scaled latitude degrees
        /// <summary>
        /// Address code times 100 plus channel code, so address 12 on channel 3 reads as 1203; a
        /// 4-bit channel never reaches 100, so the two parts never overlap.
        /// </summary>
        public UInt16   Addr        { get; set; }        // Channel and address codes
        /// <summary>
        /// Copied unscaled from the 27-bit unsigned field, so it ranges from 0 to 134217727.
        /// </summary>
        public UInt32   Ts          { get; set; }        // Time serial in milliseconds past the hour
        public Double   dE          { get; set; }        // Primary delta dEast in metres
        public Double   dN          { get; set; }        // Primary delta dNorth in metres
        public Double   Depth       { get; set; }        // Sonar Depth in metres
        public Double   Sd          { get; set; }        // Std. Dev. in metres
        public UInt16   User        { get; set; }        // User payload

        /// <summary>
        /// Id is written as two hex digits, Lon and Lat with five decimals, metre values with one
        /// decimal and User as three hex digits, so the 12-bit maximum 4095 prints as FFF.
        /// </summary>
        public override string ToString()
        {
            return "[" +                                    // Start character
                "Id=" + Id.ToString( "X2" ) + "," + 
                "Lon=" + Lon.ToString( "F5" )  + "," +
                "Lat=" + Lat.ToString( "F5" )  + "," +
                "Addr=" + Addr.ToString() + "," + 
                "Ts=" + Ts.ToString() + "," + 
                "dE=" + dE.ToString( "F1" ) + "," +
                "dN=" + dN.ToString( "F1" ) + "," +
                "Depth=" + Depth.ToString( "F1" ) + "," + 
                "Sd=" + Sd.ToString( "F1" ) + "," +
                "User=" + User.ToString( "X3" ) +
                "]";                                        // End character
        }
    }

    /// <summary>
    /// Holds one secondary record after scaling, filled the same way as the primary record but with
    /// a signed time offset in place of Id, Lon, Lat and Ts.
    /// </summary>
    public class FormattedSecondaryBlock
    {
        public UInt16   Addr        { get; set; }        // Channel and address codes
        /// <summary>
        /// The 14-bit signed count is divided by 1000, so it spans -8.192 to 8.191.
        /// </summary>
        public Double   dT        { get; set; }        // ToA in seconds
        public Double   dE          { get; set; }        // Secondary delta dEast in metres
        public Double   dN          { get; set; }        // Secondary delta dNorth in metres
        public Double   Depth       { get; set; }        // Sonar Depth in metres
        public Double   Sd          { get; set; }        // Std. Dev. in metres
        public UInt16   User        { get; set; }        // User payload

        public override string ToString()
        {
            return "[" +                                    // Start character
                "Addr=" + Addr.ToString() + "," +
                "dT=" + dT.ToString( "F3" ) + "," +
                "dE=" + dE.ToString( "F1" ) + "," +
                "dN=" + dN.ToString( "F1" ) + "," +
                "Depth=" + Depth.ToString( "F1" ) + "," +
                "Sd=" + Sd.ToString( "F1" ) + "," +
                "User=" + User.ToString( "X3" ) +
                "]";                                        // End character
        }
    }

    /// <summary>
    /// Each instance decodes the one payload given to its constructor; calling Decode again
    /// re-reads the same bytes and gives the same result.
    /// </summary>
    public class SMSPayloadVerifier
    {
        // Fixed record lengths for each record type.
        static readonly int PrimaryBlockBits_ID         =         8;  // UInt8      ID
        /// <summary>
        /// The primary widths add up to 168 bits, which is 21 bytes. The order they are listed in
        /// is the order they are read from the payload.
        /// </summary>
        static readonly int PrimaryBlockBits_LON        =        26;  // UInt32     Lon
        static readonly int PrimaryBlockBits_LAT        =        25;  // UInt32     Lat
        static readonly int PrimaryBlockBits_AddressCode=         6;  // UInt8      AddressCode
        static readonly int PrimaryBlockBits_ChannelCode=         4;  // UInt8      ChannelCode
        static readonly int PrimaryBlockBits_TS         =        27;  // UInt32     Ts
        static readonly int PrimaryBlockBits_EAST       =        18;  // Int16      Delta East
        static readonly int PrimaryBlockBits_NORTH      =        18;  // Int16      Delta North
        static readonly int PrimaryBlockBits_DEPTH      =        16;  // UInt16     Sonar Depth
        static readonly int PrimaryBlockBits_SD         =         8;  // UInt8      Std Dev
        static readonly int PrimaryBlockBits_UserPayload=        12;  // UInt16     UserPayload
        /// <summary>
        /// The secondary widths add up to 96 bits, which is 12 bytes per record.
        /// </summary>
        static readonly int SecondaryBlockBits_AddressCode=       6;  // UInt8      AddressCode
        static readonly int SecondaryBlockBits_ChannelCode=       4;  // UInt8      ChannelCode
        static readonly int SecondaryBlockBits_DT=               14;  // Int16      Delta ToA
        static readonly int SecondaryBlockBits_EAST=             18;  // Int16      Delta East
        static readonly int SecondaryBlockBits_NORTH=            18;  // Int16      Delta North
        static readonly int SecondaryBlockBits_DEPTH=            16;  // UInt16     Sonar Depth
        static readonly int SecondaryBlockBits_SD=                8;  // UInt8      Std Dev
        static readonly int SecondaryBlockBits_UserPayload=      12;  // UInt16     UserPayload
        /// <summary>
        /// Describes one packed field: how many bits it takes and whether its top bit is treated as
        /// a sign.
        /// </summary>
        private class Field
        {
            public Field( int width, bool bSignExtend )
            {
                FieldWidth              = width;
                SignExtensionRequired   = bSignExtend;
            }
            public int  FieldWidth              { get; set; }
            public bool SignExtensionRequired   { get; set; }
        }

        /// <summary>
        /// The widths are static fields declared above this array, so they are already set when it
        /// is built; moving them below it would leave every width at zero. Entry i must describe
        /// the field at PrimaryBlockFieldIndex value i, because the decode loops index this array
        /// and the raw array with the same counter.
        /// </summary>
        static readonly Field[]     PrimaryBlockBitFields           = 
        {   new Field( PrimaryBlockBits_ID, false ),            // Id
            new Field( PrimaryBlockBits_LON, true ),            // Lon
            new Field( PrimaryBlockBits_LAT, true ),            // Lat
            new Field( PrimaryBlockBits_AddressCode, false ),   // AddressCode
            new Field( PrimaryBlockBits_ChannelCode, false ),   // ChannelCode
            new Field( PrimaryBlockBits_TS, false ),            // Ts
            new Field( PrimaryBlockBits_EAST, true ),           // dE
            new Field( PrimaryBlockBits_NORTH, true ),          // dN
            new Field( PrimaryBlockBits_DEPTH, false ),         // Depth
            new Field( PrimaryBlockBits_SD, false ),            // Sd
            new Field( PrimaryBlockBits_UserPayload, false ),   // User
 
} ;
        /// <summary>
        /// Entry j must match SecondaryBlockFieldIndex value j, the same way the primary table
        /// matches its enum.
        /// </summary>
        static readonly Field[]     SecondaryBlockBitFields         = 
        {   new Field( SecondaryBlockBits_AddressCode, false ),   // AddressCode
            new Field( SecondaryBlockBits_ChannelCode, false ),   // ChannelCode
            new Field( SecondaryBlockBits_DT, true ),           // dT
            new Field( SecondaryBlockBits_EAST, true ),           // dE
            new Field( SecondaryBlockBits_NORTH, true ),          // dN
            new Field( SecondaryBlockBits_DEPTH, false ),         // Depth
            new Field( SecondaryBlockBits_SD, false ),            // Sd
            new Field( SecondaryBlockBits_UserPayload, false ),   // UserPayload
};

        /// <summary>
        /// The whole decoded payload. The primary record starts at byte 0 and the secondary records
        /// follow it back to back.
        /// </summary>
        private readonly byte[]              m_PayloadByteArray;

        private readonly int                 m_nSecondaryBlocks;
        private int                          m_nPrimaryBlockLengthBits;
        private int                          m_nSecondaryBlockLengthBits;
        private readonly int                 m_nPrimaryBlockLengthBytes;
        private readonly int                 m_nSecondaryBlockLengthBytes;

        /// <summary>
        /// Raw extracted integers, one per primary field, indexed by PrimaryBlockFieldIndex.
        /// </summary>
        private readonly int[]               m_PrimaryBlock;
        /// <summary>
        /// One row per secondary record, one column per SecondaryBlockFieldIndex value.
        /// </summary>
        private readonly int[,]              m_SecondaryBlocks;

        /// <summary>
        /// Created once in the constructor and overwritten in place by every Decode, so a reference
        /// returned by a getter sees later decodes.
        /// </summary>
        private readonly FormattedPrimaryBlock       m_formattedPrimaryBlock;
        private readonly FormattedSecondaryBlock[]   m_formattedSecondaryBlocks;

        // Utility functions for use by host application
        public FormattedPrimaryBlock GetFormattedPrimaryBlock()
        {
            return m_formattedPrimaryBlock;
        }

        /// <summary>
        /// Valid indices run from 0 to GetNumberOfSecondaryBlocks() minus 1; any other index makes
        /// the array access throw.
        /// </summary>
        public FormattedSecondaryBlock GetFormattedSeconaryBlock( int nBlockNumber )
        {
            return m_formattedSecondaryBlocks[nBlockNumber];
        }

        public int GetNumberOfSecondaryBlocks()
        {
            return m_nSecondaryBlocks;
        }

        /// <summary>
        /// Hex parsing failures and length mismatches surface here as exceptions, before Decode can
        /// be called.
        /// </summary>
        public SMSPayloadVerifier( string payload )
        {
            m_PayloadByteArray = GetStringToBytes( payload );
 
            m_nPrimaryBlockLengthBits = 0;
            foreach ( Field field in PrimaryBlockBitFields )
            {
                m_nPrimaryBlockLengthBits += field.FieldWidth;
            }
            // With the current tables this passes, since 168 bits is a whole number of bytes. It
            // only matters if a width is changed.
            if ( m_nPrimaryBlockLengthBits % 8 != 0 )
            {
                throw new DataMisalignedException("SMSPayloadDecoder: PrimaryBlock length not a whole number of bytes");
            }

            m_nSecondaryBlockLengthBits = 0;
            foreach ( Field field in SecondaryBlockBitFields )
            {
                m_nSecondaryBlockLengthBits += field.FieldWidth;
            }
            if ( m_nSecondaryBlockLengthBits % 8 != 0 )
            {
                throw new DataMisalignedException("SMSPayloadDecoder: SecondaryBlock length not a whole number of bytes");
            }

            m_nPrimaryBlockLengthBytes = m_nPrimaryBlockLengthBits / 8;
            m_nSecondaryBlockLengthBytes = m_nSecondaryBlockLengthBits / 8;
            // Whatever follows the primary record must divide evenly into secondary records: a
            // 45-byte payload leaves 24 bytes, which gives 2 records, while a 40-byte payload
            // leaves 19 bytes and throws.
            int nTotalSecondaryBytes = m_PayloadByteArray.Length - m_nPrimaryBlockLengthBytes;
            if( nTotalSecondaryBytes % m_nSecondaryBlockLengthBytes != 0 )
            {
                throw new System.FormatException( "SMSPayloadDecoder: Not a whole number of SecondaryBlocks present in payload" );
            }
            m_nSecondaryBlocks = nTotalSecondaryBytes / m_nSecondaryBlockLengthBytes;

            // Sized by the Max members, which equal the number of fields in each bit-field table.
            m_PrimaryBlock      = new int[(int)PrimaryBlockFieldIndex.Max];
            m_SecondaryBlocks   = new int[m_nSecondaryBlocks,(int)SecondaryBlockFieldIndex.Max];

            m_formattedPrimaryBlock = new FormattedPrimaryBlock();
            m_formattedSecondaryBlocks = new FormattedSecondaryBlock[m_nSecondaryBlocks];
            for ( int i = 0; i < m_nSecondaryBlocks; i++ )
            {
                m_formattedSecondaryBlocks[i] = new FormattedSecondaryBlock();
            }
        }

        /// <summary>
        /// SoapHexBinary.Parse reads each pair of hex digits as one byte, in the order they appear.
        /// </summary>
        private byte[] GetStringToBytes( string value )
        {
            // Use class to convert textual payload to an array of bytes
            SoapHexBinary binding = SoapHexBinary.Parse( value );
            return binding.Value;
        }

        /// <summary>
        /// Copies one 12-byte secondary record so its fields can be read from bit 0; record 2
        /// starts at byte 21 + 2 × 12 = 45.
        /// </summary>
        private byte[] GetSecondaryPayloadBlock( int nBlockNumber )
        {
            byte[] data = new byte[m_nSecondaryBlockLengthBytes];
            // Offset past the primary block and the preceding secondary blocks
            int nSecondaryOffset = m_nPrimaryBlockLengthBytes + (nBlockNumber * m_nSecondaryBlockLengthBytes);
            for ( int i = 0; i < m_nSecondaryBlockLengthBytes; i++ )
            {
                data[i] = m_PayloadByteArray[nSecondaryOffset + i];
            }

            return data;
        }
        
        /// <summary>
        /// Reads nFieldWidth bits starting at absolute bit nFirstBitIndex, where bit 0 is the top
        /// bit of byte 0, and builds the value with the first bit read as the most significant. The
        /// widest field is 27 bits, so an int always holds the result.
        /// </summary>
        private int ExtractBitFieldAndSignExtend( byte[] byteArray, int nFirstBitIndex, int nFieldWidth, bool bSignExtendRequired )
        {
            int  nValueFromByteArray = 0;

            // Calculate the starting byte and last byte contained by 
            // the required area
            int firstByte = nFirstBitIndex / 8;    // Truncation is acceptable (no rounding up required)
            // Example, Lon starting at bit 8 with width 26: firstByte is 1 and lastByte is 33 / 8
            // = 4. Bytes 1 to 3 give 24 bits and bits 0 to 1 of byte 4 give the last 2.
            int lastByte = (nFirstBitIndex + nFieldWidth - 1) / 8;

            // Calculate the index of the first bit within the first byte and the end bit index
            int firstBitInFirstByte = nFirstBitIndex % 8;
            int lastBitInLastByte = (nFirstBitIndex + nFieldWidth - 1) % 8;

            // Pull out the bits and accumulate into nValueFromByteArray
            bool bSignBit = true;
            bool signBit = false;
            for ( int nByte = firstByte; nByte <= lastByte; nByte++ )
            {
                int firstBit = (nByte == firstByte)
                                    ? firstBitInFirstByte
                                    : 0;
                int lastBit = (nByte == lastByte)
                                    ? lastBitInLastByte
                                    : 7;

                for ( int nBit = firstBit; nBit <= lastBit; nBit++ )
                {
                    byte byteBit = byteArray[nByte];
                    // Bit 0 maps to mask 0x80 and bit 7 to 0x01, which keeps the numbering
                    // most-significant-bit first within each byte.
                    byte bitMask = (byte)(1 << (7 - nBit));
                    bool bitPresent = ( byteBit & bitMask ) != 0;
                    // Only the very first bit of the field is kept as the sign, because it becomes
                    // the highest bit of the assembled value.
                    if ( bSignBit )
                    {
                        // Remember the value of the high bit - it'll be the sign bit value
                        signBit = bitPresent;
                        bSignBit = false;
                    }

                    nValueFromByteArray <<= 1;
                    nValueFromByteArray |= (bitPresent)
                                            ? 1
                                            : 0;
                }
            }

            // Now sign extend if the sign bit was present and bSignExtendRequired is true
            if ( signBit && bSignExtendRequired )
            {
                // Sign extend the value
                nValueFromByteArray = SignExtend((uint)nValueFromByteArray);
            }

            // Return the integer
            return nValueFromByteArray;
        }

        /// <summary>
        /// Sets bits from bit 31 downward until it meets the first bit that is already 1, which is
        /// the field's sign bit, so all bits above the field become ones. Example: 14-bit 0x3FFE
        /// becomes 0xFFFFFFFE, which is -2. It is only called with a nonzero value, so the loop
        /// always stops at that bit.
        /// </summary>
        private int SignExtend( UInt32 value )
        {
            for ( UInt32 signMask = 0x80000000; signMask != 0; signMask >>= 1 )
            {
                if ( (value & signMask) != 0 )
                    break;
                value |= signMask;
            }
            return (int)value;
        }

        /// <summary>
        /// The primary fields are read straight from the full payload starting at bit 0. Each
        /// secondary record is read from its own copy.
        /// </summary>
        private void ExtractPrimaryAndSecondaryFieldsToArrays()
        {
            int nCurrentBitPointer = 0;
            for ( int i = 0; i < (int)PrimaryBlockFieldIndex.Max; i++ )
            {
                Field  field = PrimaryBlockBitFields[i];
                m_PrimaryBlock[i] = ExtractBitFieldAndSignExtend( m_PayloadByteArray, nCurrentBitPointer, field.FieldWidth, field.SignExtensionRequired );
                // Update the start pointer for the next field
                nCurrentBitPointer += field.FieldWidth;
            }

            for ( int i = 0; i < m_nSecondaryBlocks; i++ )
            {
                // Resets to bit 0 because the bit pointer is relative to the copied 12-byte
                // record, not to the payload.
                nCurrentBitPointer = 0;
                byte[] blockData = GetSecondaryPayloadBlock( i );

                // Decode into the 2D array m_SecondaryBlocks[m_nSecondaryBlocks,(int)SecondaryBlockFieldIndex.Max]
                for ( int j = 0; j < (int)SecondaryBlockFieldIndex.Max; j++ )
                {
                    Field  field = SecondaryBlockBitFields[j];
                    m_SecondaryBlocks[i,j] = ExtractBitFieldAndSignExtend( blockData, nCurrentBitPointer, field.FieldWidth, field.SignExtensionRequired );
                    // Update the start pointer for the next field
                    nCurrentBitPointer += field.FieldWidth;
                }
            }
        }

        /// <summary>
        /// Must run after ExtractPrimaryAndSecondaryFieldsToArrays, since it only reads the raw
        /// arrays. Lon and Lat use steps of 0.00001, so raw 12345678 becomes 123.45678. dE, dN,
        /// Depth and Sd use steps of 0.1, so a raw Depth of 655 becomes 65.5.
        /// </summary>
        private void ConvertArraysToFormattedBlocks()
        {
                    
            // Primary Block First
            m_formattedPrimaryBlock.Id    = (byte)m_PrimaryBlock[(int)PrimaryBlockFieldIndex.Id];
            m_formattedPrimaryBlock.Lon   = 0.00001 * m_PrimaryBlock[(int)PrimaryBlockFieldIndex.Lon];
            m_formattedPrimaryBlock.Lat   = 0.00001 * m_PrimaryBlock[(int)PrimaryBlockFieldIndex.Lat];
            // 6-bit address times 100 plus 4-bit channel, at most 63 × 100 + 15 = 6315, which fits
            // in ushort.
            m_formattedPrimaryBlock.Addr  = (ushort)
                ((m_PrimaryBlock[(int)PrimaryBlockFieldIndex.AddressCode] * 100) + m_PrimaryBlock[(int)PrimaryBlockFieldIndex.ChannelCode]);
            m_formattedPrimaryBlock.Ts    = (uint)m_PrimaryBlock[(int)PrimaryBlockFieldIndex.Ts];
            m_formattedPrimaryBlock.dE    = 0.1 * m_PrimaryBlock[(int)PrimaryBlockFieldIndex.dE];
            m_formattedPrimaryBlock.dN    = 0.1 * m_PrimaryBlock[(int)PrimaryBlockFieldIndex.dN];
            m_formattedPrimaryBlock.Depth = 0.1 * m_PrimaryBlock[(int)PrimaryBlockFieldIndex.Depth];
            m_formattedPrimaryBlock.Sd    = 0.1 * m_PrimaryBlock[(int)PrimaryBlockFieldIndex.Sd];
            m_formattedPrimaryBlock.User  = (ushort)m_PrimaryBlock[(int)PrimaryBlockFieldIndex.User];

            // Now Secondary Blocks
            for ( int i = 0; i < m_nSecondaryBlocks; i++ )
            {
                m_formattedSecondaryBlocks[i].Addr  = (ushort)((m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.AddressCode] * 100) + m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.ChannelCode]);
                // Raw value -2 becomes -0.002 seconds.
                m_formattedSecondaryBlocks[i].dT    = ((double)m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.dT]) / (double)1000;
                m_formattedSecondaryBlocks[i].dE    = 0.1 * m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.dE];
                m_formattedSecondaryBlocks[i].dN    = 0.1 * m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.dN];
                m_formattedSecondaryBlocks[i].Depth = 0.1 * m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.Depth];
                m_formattedSecondaryBlocks[i].Sd    = 0.1 * m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.Sd];
                m_formattedSecondaryBlocks[i].User  = (ushort)m_SecondaryBlocks[i, (int)SecondaryBlockFieldIndex.User];
            }
        }

        /// <summary>
        /// Joins the primary text and each secondary text with a single space, in record order.
        /// </summary>
        private string GetFormattedBlockDecodeString()
        {
            string    formatDecodeString = m_formattedPrimaryBlock.ToString();

            for ( int i = 0; i < m_nSecondaryBlocks; i++ )
            {
                formatDecodeString += " " + m_formattedSecondaryBlocks[i].ToString();
            }

            return formatDecodeString;
        }

        /// <summary>
        /// The order matters: extraction fills the raw arrays, conversion reads them, and
        /// formatting reads the converted objects.
        /// </summary>
        public string Decode()
        {
            ExtractPrimaryAndSecondaryFieldsToArrays();
            ConvertArraysToFormattedBlocks();
            return GetFormattedBlockDecodeString();
       }

        /// <summary>
        /// Values must follow the order of PrimaryBlockBitFields, and Max must stay one past the
        /// last field, because it sets the loop bound and the array size.
        /// </summary>
        private enum PrimaryBlockFieldIndex
        {
            Id =            0, 
            Lon =           1, 
            Lat =           2,
            AddressCode=    3, 
            ChannelCode=    4, 
            Ts =            5, 
            dE =            6, 
            dN =            7, 
            Depth =         8, 
            Sd =            9, 
            User =          10, 
            Max = 11
        }

        /// <summary>
        /// Values must follow the order of SecondaryBlockBitFields, and Max is the number of
        /// secondary fields.
        /// </summary>
        private enum SecondaryBlockFieldIndex
        {
            AddressCode =   0, 
            ChannelCode =   1, 
            dT =            2, 
            dE =            3, 
            dN =            4, 
            Depth =         5, 
            Sd =            6, 
            User =          7, 
            Max = 8
        }
    }
}
