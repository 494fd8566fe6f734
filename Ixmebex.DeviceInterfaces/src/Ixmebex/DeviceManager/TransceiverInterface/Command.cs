/*
 * Base for device commands: derived classes override Execute, Parse and NoReplyAction, and this
 * class keeps a cancel flag and an error text that grows per instance. The try counter is static,
 * so every command in the process shares one count, which the static helpers raise, clear and
 * report. CalculateTimeoutMillisecsFromOperatingRange is a standalone helper that turns a range in
 * metres into a reply timeout and uses no instance state.
 */
using System;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;
namespace Ixmebex.DeviceManager.TransceiverInterface
{
	[Serializable]
	public class Command
	{
		/// <summary>
		/// If the command has been cancelled
		/// </summary>
		protected bool m_bCancelled;

		/// <summary>
		/// The number of times we have tried to send a command without having a response
		/// </summary>
		private static int m_nCommandTries;

		protected bool m_bHasInformationbeenSentAlready;

		/// <summary>
		/// Last error that occurred (can be multiple separated by " and ")
		/// </summary>
		private string m_sLastError = string.Empty;

		#region Constructors
		/// <summary>
		/// Property Constructor
		/// </summary>
		protected Command()
		{
		}
		#endregion

		/// <summary>
		/// Executes command.
		/// </summary>
		/// <returns></returns>
		public virtual bool Execute()
		{
			// The base version does nothing and reports failure.
			return false;
		}

		/// <summary>
		/// Cancels this instance.
		/// </summary>
		public void Cancel()
		{
			// Only records the request; the base Execute never checks it.
			m_bCancelled = true;
		}
		
        /// <summary>
		/// Increment command try count.
		/// </summary>
		protected static void IncrementCommandTryCount()
        {
            // The counter is static, so this raises the one count shared by all commands.
            m_nCommandTries++;
        }

		/// <summary>
		/// Decrement command try count.
		/// </summary>
		protected static void DecrementCommandTryCount()
		{
			m_nCommandTries--;
		}


        /// <summary>
        /// Gets this instances try count.
        /// </summary>
        public static int TryCount
        {
            get { return m_nCommandTries; }
        }

        /// <summary>
        /// Clears the try count
        /// </summary>
        /// <returns></returns>
        public static void Reset()
        {
            // Clears the shared count for every command at once.
            m_nCommandTries = 0;
        }

		/// <summary>
		/// Attempts to set the error, adds it to the list of errors that separated with " and ".
		/// </summary>
		/// <param name="sError">The m_s error.</param>
		protected void SetlastError(string sError)
		{
			// This is a substring test. An error already present, even inside a longer message, is
			// not added again. An empty error always matches and is skipped, and a null one makes
			// Contains throw.
			if (!m_sLastError.Contains(sError))
			{
				if (!string.IsNullOrEmpty(m_sLastError))
					m_sLastError += " and ";

				m_sLastError += string.Copy(sError);
			}
		}

		/// <summary>
		/// Gets the last error.
		/// </summary>
		/// <returns></returns>
		public string GetLastError()
		{
			return m_sLastError;
		}

		public virtual void Parse(string sData)
		{

		}

		/// <summary>
		/// No reply action, over ride this to do something when there is no reply.
		/// </summary>
		protected virtual void NoReplyAction()
		{
			
		}

        /// <summary>
        /// CalculateTimeoutFromOperatingRange
        /// </summary>
        /// <param name="dOperatingRangeMetres"></param>
        /// <returns></returns>
        public static int CalculateTimeoutMillisecsFromOperatingRange(double dOperatingRangeMetres)
        {
            // Calculates the timeout for a message based on range: the range divided by 1300 m/s gives seconds one way, doubled for the round trip, plus 640ms for how long a command should take to deliver.

            // Then rounding up to the nearest 100mS and limiting to 25000.  It does make it 25000 for all operating range greater than 9267 metres, 
            int nTimeoutms = (int)Math.Ceiling((640.0 + ((2000.0 * dOperatingRangeMetres) / 1300.0)) / 100.0) * 100;
            
            // Limit it as we don't want anything that takes longer than that.
            if (nTimeoutms > 25000)
                nTimeoutms = 25000;

            // Example: 1000 m gives 640 + 2000000 / 1300 ≈ 2178.5 ms, which rounds up to 2200. A
            // range of 0 gives 640, which rounds up to 700.
            return nTimeoutms;
        }
	}
}
