/*
 * Holds one timestamped block of communication bytes, tagged as raw or decoded and as inbound or
 * outbound, with an optional sequence number. Instances are filled only by the constructors and
 * have no setters afterwards. The incoming array is copied, so later reuse of the caller's buffer
 * does not alter a stored record.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;

/// <summary>
/// This class is used to hold coms data
/// It is also used when COMS logging monitor is even fired
/// </summary>

[Serializable]
public class DataComms
{
    public static int __DataCommsBufferSize = 4096;

    public enum CommsType
    {
        /// <summary>
        /// Unknown is -1, so Decoded is 0 and Raw is 1; the same pattern gives Inbound 0 and
        /// Outbound 1.
        /// </summary>
        Unknown = -1,
        Decoded = 0,
        Raw,
    }

    public enum DataCommsDirection
    {
        Unknown = -1,
        Inbound,
        Outbound
    }

    #region private vars
    private CommsType m_eCommsType = CommsType.Unknown;
    /// <summary>
    /// MinValue and Unknown mark fields not yet set, and every constructor overwrites them.
    /// </summary>
    private InstrumentTime m_ReceivedTime = InstrumentTime.MinValue;
    private byte[] m_DecodedData;
    private DataCommsDirection m_eCommsDirection = DataCommsDirection.Unknown;
    private int m_nSequenceID;
    #endregion

    /// <summary>
    /// For Transparent mode
    /// </summary>
    /// <param name="receivedTime"></param>
    /// <param name="ReceivedData"></param>
    /// <param name="eCommsType"></param>
    /// <param name="eCommsDirection"></param>
    /// <param name="nSequenceID"></param>
    public DataComms(InstrumentTime receivedTime, byte[] ReceivedData, CommsType eCommsType, DataCommsDirection eCommsDirection, int nSequenceID)
    {
        m_ReceivedTime = receivedTime;
        // A null ReceivedData throws here, because its Length is read before anything is stored.
        m_DecodedData = new byte[ReceivedData.Length];
        ReceivedData.CopyTo(m_DecodedData, 0);
        m_eCommsType = eCommsType;
        m_eCommsDirection = eCommsDirection;
        m_nSequenceID = nSequenceID;
    }

    /// <summary>
    /// Same as the constructor above except that no sequence is given, so Sequence reads 0.
    /// </summary>
    public DataComms(InstrumentTime receivedTime, byte[] ReceivedData, CommsType eCommsType, DataCommsDirection eCommsDirection)
    {
        m_ReceivedTime = receivedTime;
        m_DecodedData = new byte[ReceivedData.Length];
        ReceivedData.CopyTo(m_DecodedData, 0);
        m_eCommsType = eCommsType;
        m_eCommsDirection = eCommsDirection;
    }

    // ------------------------------------------------------------
    public override string ToString()
    {
        return base.ToString();
    }

    // ------------------------------------------------------------
    /// <summary>
    /// Type of data this is - decoded or raw 
    /// </summary>
    public CommsType Type
    {
        get { return m_eCommsType; }
    }

    // ------------------------------------------------------------
    /// <summary>
    /// Time data was bufferec recieved
    /// </summary>
    public InstrumentTime ReceivedTime
    {
        get { return m_ReceivedTime; }
    }

    // ------------------------------------------------------------
    /// <summary>
    /// Returns array of bytes that contains the data
    /// </summary>
    public byte[] DataBytes
    {
        // Returns the stored array itself, not a copy, so edits made through it change this
        // record.
        get { return m_DecodedData; }
    }

    // ------------------------------------------------------------
    /// <summary>
    /// How is is went Direction is this - Outbound or Inbound
    /// </summary>
    public DataCommsDirection CommsDirection
    {
        get { return m_eCommsDirection; }
    }

    // ------------------------------------------------------------
    /// <summary>
    /// Sequence number of this data
    /// </summary>
    public int Sequence
    {
        get { return m_nSequenceID; }
    }

}
