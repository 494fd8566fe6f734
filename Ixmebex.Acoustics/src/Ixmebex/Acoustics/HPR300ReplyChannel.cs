/*
 * Defines an HPR300 reply channel, derived directly from Channel. It records the enums of the
 * interrogation channel and of the second and third pulses, sets the HPR300 signal type, and keeps
 * the FB_V band from the base default.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class HPR300ReplyChannel : Channel, IHPR300ReplyChannel
	{
		public HPR300ReplyChannel( ChannelEnumerate eChannelID, int nChannelNumber, int nFrequency, int nDuration, int nBandwidth
			                                    , ChannelEnumerate eInterrogateChannelChannel, ChannelEnumerate eSecondPulse, ChannelEnumerate eThirdPulse )
			: base( eChannelID, nChannelNumber, nFrequency, nDuration, nBandwidth )
		{
			m_eInterrogateChannel = eInterrogateChannelChannel;
			m_eSecondPulse = eSecondPulse;
			m_eThirdPulse = eThirdPulse;

			// The band is not set here, so it stays at the base default of FB_V.
			m_eSignalType = SignalType.HPR300;
		}

		public virtual ChannelEnumerate InterrogateChannel
		{
			get
			{
				return m_eInterrogateChannel;
			}
		}
	
		#region IReplyChannel Members

		/// <summary>
		/// Returns 30 whatever the mode.
		/// </summary>
		public double GetTurnAroundTime( bool bResponderMode )
		{
			return 30;
		}

		#endregion

		#region IHPR300ReplyChannel Members

		public ChannelEnumerate SecondPulse
		{
			 get
			{
				return m_eSecondPulse;
			}
		}

		public ChannelEnumerate ThirdPulse
		{
			get
			{
				return m_eThirdPulse;
			}
		}

		#endregion

		#region Private members
		/// <summary>
		/// The Undefined initialisers apply before the constructor body runs, which then always
		/// overwrites all three fields with the arguments.
		/// </summary>
		private ChannelEnumerate m_eInterrogateChannel = ChannelEnumerate.IXMEBEX_Undefined;
		private ChannelEnumerate m_eSecondPulse = ChannelEnumerate.IXMEBEX_Undefined;
		private ChannelEnumerate m_eThirdPulse = ChannelEnumerate.IXMEBEX_Undefined; 
		#endregion// Private


	}// HPR300ReplyChannel : Channel, IHPR300ReplyChannel
}// Ixmebex.Acoustics
