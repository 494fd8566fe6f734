/*
 * Defines a common wideband reply channel whose carrier frequency is derived by CalculateFrequency
 * from the channel enum name and the band. The family and channel-number arguments feed only the
 * base's ID and signal settings.
 */
using System;

using Ixmebex.Acoustics.Interfaces;


namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class WidebandCommonReplyChannel : WidebandChannel, IWidebandReplyChannel 
	{
		#region Constructor

		public WidebandCommonReplyChannel( ChannelEnumerate eChannelID, int nChannelNum, int nFamily, Frequency_Band band )
									: base( eChannelID, nChannelNum, nFamily, band )
		{
			int nFrequency = CalculateFrequency( eChannelID, band );

			// When no frequency is produced the list stays empty, and equality or hashing on this
			// channel then throws because it reads FrequencyHz[0].
			if( nFrequency != Int32.MinValue )
			{
				m_FrequencyHzList.Add( nFrequency );
			}
		}
		#endregion // Constructor

		#region IWidebandReplyChannel Members

		public virtual int Code
		{
			get
			{
				return m_nCode;
			}
		}

		#endregion
		#region Private members
		int m_nCode;
		#endregion // Private memebers 
	}// WidebandCommonReplyChannel : WidebandChannel
}// Namespace Ixmebex.Acoustics
