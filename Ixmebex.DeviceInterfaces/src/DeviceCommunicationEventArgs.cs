/*
 * Carries a device identifier, an array of communication records and a hexadecimal logging flag to
 * event handlers. All three are set once in the constructor and only read afterwards.
 */
using System;
using Ixmebex.UID;

/// <summary>
/// Abstracts away the details of what communication has occurred.
/// </summary>
[Serializable]
public class DeviceCommunicationEventArgs : EventArgs
{
    #region Private Fields

    private DataComms[] m_DataComms;
    private DeviceUID m_DeviceUID;
    private bool m_bLogInHexadecimal;

    #endregion Private Fields

    #region Construction

    //---------------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="deviceUID">Device the communication belongs to</param>
    /// <param name="bufferedData">Any data being buffered up.  Can be null</param>
    /// <param name="bLogInHexadecimal">Log the data in hexadecimal</param>
    public DeviceCommunicationEventArgs(DeviceUID deviceUID, DataComms[] bufferedData, bool bLogInHexadecimal)
    {
        m_DeviceUID = deviceUID;
        // The array is kept by reference, not copied, so any later change the sender makes to it
        // shows through GetDataPayload.
        m_DataComms = bufferedData;
        m_bLogInHexadecimal = bLogInHexadecimal;
    }

    #endregion Construction

    #region Public Members

    public DeviceUID UID
    { get { return m_DeviceUID; } }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Return the data being communicated.  This array can be empty
    /// </summary>
    /// <returns>Communicated data</returns>
    public DataComms[] GetDataPayload()
    {
        // May return null as well as an empty array, since the constructor stores whatever it was
        // given.
        return m_DataComms;
    }

    public bool LogInHex
    {
        get { return m_bLogInHexadecimal; }
    }

    #endregion Public Members
}
