/*
 * Defines an individual wideband reply channel built like the common reply channel. Its carrier
 * comes from CalculateFrequency applied to the enum name and band, and the base sets the
 * family-based ID and signal settings.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class WidebandIndividualReplyChannel : WidebandChannel, IWidebandReplyChannel 
	{
		#region Constructor

		public WidebandIndividualReplyChannel( ChannelEnumerate eChannelID, int nChannelNum, int nFamily, Frequency_Band band  )
									: base( eChannelID, nChannelNum, nFamily, band )
		{
			int nFrequency = CalculateFrequency( eChannelID, band );

			// Int32.MinValue means no carrier applies. The list is then left empty, so
			// FrequencyHz[0] is unavailable.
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
		private int m_nCode;
		#endregion // Private members

	}// WidebandCommonReplyChannel : WidebandChannel  
}// Ixmebex.Acoustics
