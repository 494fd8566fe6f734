/*
 * Defines an individual wideband interrogation channel. It is built exactly like the common one:
 * the base sets the family-derived ID and signal settings, and the frequency comes from the
 * channel number alone.
 */
using System;

using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
	[Serializable()]
	public class WidebandIndividualInterrogateChannel : WidebandChannel, IWidebandeIndividualInterrogateChannel 
	{
		#region Constructor

		public WidebandIndividualInterrogateChannel( ChannelEnumerate eChannelID, int nChannelNum, int nFamily, Frequency_Band band  )
									: base( eChannelID, nChannelNum, nFamily, band )
		{
			if( nChannelNum == 0 && nFamily == 0 )
			{
				// Channel 0 with family 0 uses 26500 Hz instead of the formula.
				m_FrequencyHzList.Add( 26500 );
			}
			else
			{
			    // Channel 5 gives (18.75 + 2.5) × 1000, which is 21250 Hz. Channel 6 gives 21750
			    // Hz.
			    m_FrequencyHzList.Add(Convert.ToInt32((18.75 + nChannelNum / 2.0) * 1000.0));
			}
		}

		#endregion // Constructor

		public virtual int Code
		{
			get
			{
				return m_nCode;
			}
		}

		#region Private members
		private int m_nCode;
		#endregion // Private members
	}// WidebandIndividualCommandChannel : WidebandChannel 
}// Namespace Ixmebex.Acoustics
