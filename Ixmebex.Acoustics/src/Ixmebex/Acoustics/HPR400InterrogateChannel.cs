/*
 * Defines an HPR400 interrogation channel carrying two frequencies. The base stores the first and
 * the constructor appends the second. Its signal type is HPR300, and its turnaround time depends
 * on whether responder mode is requested.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class HPR400InterrogateChannel : HPRChannel, IHPR400InterrogateChannel
	{
		#region Constructor

		public HPR400InterrogateChannel( ChannelEnumerate eChannelID, int nChannelNumber, int nFirstInterrogateFrequencyHz, int nSecondInterrogateFrequencyHz, int nDuration, int nBandwidth
												 , ChannelEnumerate eReplyChannel )
										 : base( eChannelID, nChannelNumber, nFirstInterrogateFrequencyHz, nDuration, nBandwidth )
		{
			// The second frequency goes after the first, so FrequencyHz[0], which equality and
			// hashing use, is always the first interrogation frequency.
			m_FrequencyHzList.Add( nSecondInterrogateFrequencyHz );
			m_HPR400ReplyChannel = eReplyChannel;
			Address = nChannelNumber;
			m_eSignalType = SignalType.HPR300;
		}
		#endregion

		#region Public properties
		public ChannelEnumerate HPRReplyChannel
		{
			get
			{
				return m_HPR400ReplyChannel;
			}
		}
		#endregion

		#region IHPR400InterrogateChannel Members

		public int Address
		{
			get;
			set;
		}

		public double TurnAroundTime
		{
			get;
			set;
		}

		public IChannel ReplyChannel
		{
			get;
			set;
		}

		/// <summary>
		/// Gives 60.0 by default and 30.0 in responder mode. The TurnAroundTime property is not
		/// consulted.
		/// </summary>
		public double GetTurnAroundTime( bool bResponderMode )
		{
			double turnAroundTime = 60.0;
			if( bResponderMode == true )
				turnAroundTime = 30.0;

			return turnAroundTime;
		}

		#endregion
		#region Private members

		private ChannelEnumerate m_HPR400ReplyChannel;
		#endregion // Private members
	}// HPR400InterrogateChannel : HPRChannel
}// Ixmebex.Acoustics
