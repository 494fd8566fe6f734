/*
 * A worker thread blocks in WaitForInstruction until another thread calls Ignore, Retry or Cancel,
 * each of which stores its choice and then signals the event. If the wait times out, the stored
 * request is returned, which is the constructor's default unless a choice was already made. Reset
 * restores that default and clears any pending signal.
 */
using System.Threading;


public class IgnoreRetryCancel
{

    public enum RequestState 
    {
        Unknown = -1,
        Ignore = 0,
        Retry = 1,
        Cancel = 2,
        Proceed = 3
    };

    //Constructor
    public IgnoreRetryCancel(int nDefaultTimeout, RequestState eDefaultRequest)
    {
        m_nDefaultTimeout = nDefaultTimeout;
        m_eDefaultRequest = eDefaultRequest;
        m_eCurrentRequest = eDefaultRequest;
    }

    public RequestState WaitForInstruction()
    {
        // -1 waits indefinitely; any other value is a millisecond limit, so 5000 returns the
        // stored request after five seconds if nobody answers.
        if (m_nDefaultTimeout == -1)
        {
            m_Instruction.WaitOne();
        }
        else
        {
            m_Instruction.WaitOne(m_nDefaultTimeout, false);
        }

        return m_eCurrentRequest;
    }

    /// <summary>
    /// Use this to ignore the comms error and continue
    /// </summary>
    public void Ignore()
    {
        m_eCurrentRequest = RequestState.Ignore;

        // The choice is stored before Set, so the woken waiter reads it.
        m_Instruction.Set();
    }

    /// <summary>
    /// Use this to retry the comms attempt
    /// </summary>
    public void Retry()
    {
        m_eCurrentRequest = RequestState.Retry;

        m_Instruction.Set();
    }

    /// <summary>
    /// Use this to cancel the comms attempt
    /// </summary>
    public void Cancel()
    {
        m_eCurrentRequest = RequestState.Cancel;

        m_Instruction.Set();
    }

    public void Reset()
    {
        m_Instruction.Reset();
        m_eCurrentRequest = m_eDefaultRequest;
    }


    public RequestState CurrentRequest()
    {
        return m_eCurrentRequest;
    }

    public RequestState DefaultRequest()
    {
        return m_eDefaultRequest;
    }

    #region FromClientDevice

    public void AddAidingDevice(Ixmebex.DeviceManager.Interface.IDevice iDevice)
    {
    }
    #endregion

    #region Private Data Members

    /// <summary>
    /// Auto-reset: one Set releases one waiter and then clears, so each choice answers a single
    /// wait.
    /// </summary>
    private AutoResetEvent  m_Instruction           = new AutoResetEvent(false);

    private int             m_nDefaultTimeout       = 1000000;

    private RequestState    m_eCurrentRequest       = RequestState.Unknown;
    private RequestState    m_eDefaultRequest       = RequestState.Unknown;

    #endregion


} //end of IgnoreRetryCancel class
