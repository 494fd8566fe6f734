/*
 * Abstract base for wideband channels. Both constructors start with an empty frequency list, an 8
 * ms pulse and a 3906 Hz bandwidth. One constructor derives the ID and the CIS, IIS or IRS
 * settings from family and channel; the other derives them from the channel number alone.
 * CalculateFrequency turns a channel enum name into a carrier frequency for the reply subclasses.
 * The interrogation subclasses compute their own frequency instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;


namespace Ixmebex.Acoustics
{
	[Serializable()]
	public abstract class WidebandChannel : Channel 
	{
		#region Constructor

		public WidebandChannel( ChannelEnumerate eChannelID, int nChannelNum, int nFamily, Frequency_Band band )
			: base( eChannelID, nChannelNum, new List<int>(), 8, 3906 )
		{
			// Family 17, channel 5 gives "1705", so the ID is 1705.
			m_nChannelID = Convert.ToInt32( string.Format( "{0:00}{1:00}", nFamily, nChannelNum ) );
			m_frequencyBand = band; 
			// Must run after the band is set, and it overwrites the base pulse length and
			// bandwidth when the family is recognised.
			SetWidebandSignalType( nChannelNum, nFamily, band );
		}

		public WidebandChannel( ChannelEnumerate eChannelID, int nChannelNum, Frequency_Band band )
			: base( eChannelID, nChannelNum, new List<int>(), 8, 3906 )
		{
			m_frequencyBand = band;

			m_eSignalType = SignalType.IIS;

			// Here m_nChannelID is still the raw channel number. For example, 5001 gives IRS, a 16
			// ms pulse and 7812 Hz; 1705 gives IIS, 8 ms and 7812 Hz; 1600 gives IIS, 8 ms and
			// 3906 Hz.
			if( m_nChannelID >= 5000 )
			{
				m_nPulseLengthMs = 16;
				m_eSignalType = SignalType.IRS;
			}

			if( m_nChannelID > 1700 )
			{
				m_nBandwidthHz = 7812;
			}
		}

		private void SetWidebandSignalType( int nChannelNum, int nFamily, Frequency_Band band )
		{
			// Families 0–15, 34–47 and 49 give CIS. Families 16–31 give IIS at 7812 Hz. Families
			// 48 and 50–63 give IRS with a 16 ms pulse. Any other family, such as 32, 33 or 64 and
			// above, keeps SRS, 8 ms and 3906 Hz.
			if( nFamily < 16 || ( nFamily > 33 && nFamily < 48 ) || nFamily == 49 )
			{
				m_eSignalType =  SignalType.CIS;
				m_nPulseLengthMs = 8;
				m_nBandwidthHz = 3906;
			}
			else if( nFamily >= 16 && nFamily < 32 )
			{
				m_eSignalType = SignalType.IIS;
				m_nPulseLengthMs = 8;
				m_nBandwidthHz = 7812;
			}
			else if( nFamily >= 48 && nFamily != 49 && nFamily < 64 )
			{
				m_eSignalType = SignalType.IRS;
				m_nPulseLengthMs = 16;
				m_nBandwidthHz = 7812;
			}
		}
		#endregion

		#region Private members
		/// <summary>
		/// Returns Int32.MinValue when the enum value has no name, or when the family falls in no
		/// branch (16, 32, 48, 64 and above); callers then add no frequency. Otherwise the carrier
		/// is the band's base frequency plus 250 Hz for each index step.
		/// </summary>
		protected static int CalculateFrequency( ChannelEnumerate channelEnum, Frequency_Band eFrequencyBand )
		{
			int nFrequency = Int32.MinValue;

			// Several names share a value; the one that carries family and code is wanted.
			string channelEnumName = PatternNames.TryGetValue( channelEnum, out string patternName ) ? patternName : Enum.GetName( typeof( ChannelEnumerate ), channelEnum );
            if (!string.IsNullOrEmpty(channelEnumName))
            {
                // The name must match the IXMEBEX pattern with a two-digit family and a two-digit
                // code; otherwise the empty groups fail to convert and an exception is thrown.
                Match channelMatch = ChannelMatch.Match(channelEnumName);

                int nAddressCode = Convert.ToInt32(channelMatch.Groups["ChannelCode"].Value); //Channel part of address (i.e. the last 2 digits).
                int nFamily = Convert.ToInt32(channelMatch.Groups["Family"].Value);

                int nCarrierFrequencyIndex = -1;
                int nMaxBandAddressChannel = 14; //Maximum address for the 30 kHz and 13.5 kHz bands is 14.
                int nFrequenciesSpacing = 4; //There are 4 250-Hz intervals between adjacent frequencies in Family 17-31 and 50-63 for 30 kHz band and also Family 49.

                if (eFrequencyBand == Frequency_Band.FB_LMF)
                {
                    nFrequenciesSpacing = 2; //Only 2 250-Hz intervals for 13.5 kHz band.
                }

                if (nFamily < 16 || (nFamily > 32 && nFamily < 48))
                {
                    // In V band, family 05 with code 03 gives 30 + (15 − 3) × 2 = 54, so the
                    // carrier is 19000 + 54 × 250 = 32500 Hz. Code 00 uses the middle index alone.
                    if (nAddressCode > 0)
                    {
                        nCarrierFrequencyIndex = GetMiddleBandCarrierIndex(nFamily, eFrequencyBand) + ((nMaxBandAddressChannel + 1) - nAddressCode) * 2;
                    }
                    else
                    {
                        nCarrierFrequencyIndex = GetMiddleBandCarrierIndex(nFamily, eFrequencyBand);
                    }
                }
                else if (nFamily == 49)
                {
                    if (eFrequencyBand == Frequency_Band.FB_V)
                    {
                        // In V band, family 49 with code 14 gives 30 − 2 = 28, so the carrier is
                        // 26000 Hz. The other bands use the family-50 formula, which steps back
                        // one spacing.
                        nCarrierFrequencyIndex = GetMiddleBandCarrierIndex(nFamily, eFrequencyBand) - ((nMaxBandAddressChannel + 1) - nAddressCode) * 2;
                    }
                    else
                    {
                        nCarrierFrequencyIndex = (GetMiddleBandCarrierIndex(nFamily, eFrequencyBand)) - 6 + (nFamily - 50) * nFrequenciesSpacing;
                    }
                }
                else if (nFamily > 16 && nFamily < 32)
                {
                    if (eFrequencyBand == Frequency_Band.FB_V)
                    {
                        // Odd-numbered family.
                        nCarrierFrequencyIndex = (GetMiddleBandCarrierIndex(nFamily, eFrequencyBand)) - 28 + (nFamily - 17) * nFrequenciesSpacing;
                    }
                    else
                    {
                        if (nFamily < 28)
                        {
                            // Odd-numbered family.
                            nCarrierFrequencyIndex = GetMiddleBandCarrierIndex(nFamily, eFrequencyBand) - 8 + (nFamily - 17) * nFrequenciesSpacing;
                        }
                        else
                        {
                            //Odd-numbered family.
                            nCarrierFrequencyIndex = 11 + (nFamily - 28) * nFrequenciesSpacing;
                        }
                    }
                }
                else if (nFamily >= 50 && nFamily < 64)
                {
                    if (eFrequencyBand == Frequency_Band.FB_V)
                    {
                        // In V band, family 52 gives 30 − 24 + 8 = 14, so the carrier is 22500 Hz.
                        // In LMF, family 50 gives 12 − 6 = 6, so the carrier is 13500 + 1500 =
                        // 15000 Hz.
                        nCarrierFrequencyIndex = (GetMiddleBandCarrierIndex(nFamily, eFrequencyBand)) - 24 + (nFamily - 50) * nFrequenciesSpacing;
                    }
                    else
                    {
                        nCarrierFrequencyIndex = (GetMiddleBandCarrierIndex(nFamily, eFrequencyBand)) - 6 + (nFamily - 50) * nFrequenciesSpacing;
                    }
                }

                int nCarrierFirstFrequency = CARRIER_FREQUENCY_MF_Hz;
                // Only LMF starts from 13500; the S band shares LMF's middle index but still
                // starts from 19000.
                if (eFrequencyBand == Frequency_Band.FB_LMF)
                {
                    nCarrierFirstFrequency = CARRIER_FREQUENCY_LMF_Hz;
                }

                if (nCarrierFrequencyIndex != -1)
                {
                    nFrequency = nCarrierFirstFrequency + nCarrierFrequencyIndex * 250;
                }
            }
			return nFrequency;
		}

		/// <summary>
		/// The index depends only on the band: Undefined and B give 22, V gives 30, LMF and S give
		/// 12, and any other band keeps 30.
		/// </summary>
		private static int GetMiddleBandCarrierIndex( int nFamily, Frequency_Band eFrequencyBand )
		{
			int nMiddleBandCarrierIndex = 30;	// Default is Ixmebex V BAND

			switch( eFrequencyBand )
			{
				case Frequency_Band.FB_Undefined:
				case Frequency_Band.FB_B:
					nMiddleBandCarrierIndex = 22;
					break;

				case Frequency_Band.FB_V:
					nMiddleBandCarrierIndex = 30;
					break;

				case Frequency_Band.FB_LMF:
				case Frequency_Band.FB_S:
					nMiddleBandCarrierIndex = 12;
					break;
			}

			return nMiddleBandCarrierIndex;
		}

		#region Constants
		/// <summary>
		/// Captures two-digit Family and ChannelCode groups from names such as IXMEBEX_IRS5203.
		/// </summary>
		private static readonly Regex ChannelMatch = new Regex(@"IXMEBEX_(?<ChannelType>CIS|IIS|CRS|IRS)(?<Family>\d\d)(?<ChannelCode>\d\d)", RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Dictionary<ChannelEnumerate, string> PatternNames = Enum.GetNames( typeof( ChannelEnumerate ) ).Where( n => ChannelMatch.IsMatch( n ) ).GroupBy( n => (ChannelEnumerate)Enum.Parse( typeof( ChannelEnumerate ), n ) ).ToDictionary( g => g.Key, g => g.First() );

		/// <summary>
		/// Both values are in Hz, because CalculateFrequency adds index × 250 Hz to them.
		/// </summary>
		private static readonly int CARRIER_FREQUENCY_LMF_Hz = 13500; // 13.5 kHz
		private static readonly int CARRIER_FREQUENCY_MF_Hz = 19000;  // 19 kHz
		#endregion
		#endregion// Private members
	}// WidebandChannel : Channel
}// Namespace Ixmebex.Acoustics
