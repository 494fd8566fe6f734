/*
 * Abstract base for every channel type. A constructor stores the ID, enum, pulse length, bandwidth
 * and frequencies, and each subclass constructor then overwrites the protected signal type, band,
 * ID or frequency fields. Equality and hashing both use the same five values: channel ID, enum,
 * first frequency, signal type and band. Pulse length, bandwidth and any later frequencies are not
 * compared.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.Acoustics
{
	/// <summary>
	/// Channel class. Inherits from IChannel interface.
	/// Provides a description of a Ixmebex channel.
	/// </summary>
	[Serializable()]
	public abstract partial class Channel : IChannel, IComparable
	{
		#region Constructors
		/// <summary>
		/// Channel constructor
		/// </summary>
		/// <param name="eChannelID">Channel ID from enumerated list</param>
		/// <param name="nChannelNum">Numeric channel.</param>
		/// <param name="nFrequencyHz">Frequency associated with the channel in Hertz.</param>
		/// <param name="nDuration">Length of acoustic pulse in ms</param>
		/// <param name="nBandwidth">Bandwidth of acoustic pulse in Hz</param>
		public Channel( ChannelEnumerate eChannelID, int nChannelNum, int nFrequencyHz, int nDuration, int nBandwidth )
		{
			// Each channel owns a fresh list, so adding frequencies in a subclass never touches
			// another channel.
			m_FrequencyHzList = new List<int>();

			// Set the channel properties
			m_nChannelID = nChannelNum;
			m_eChannelEnum = eChannelID;
			m_nPulseLengthMs = nDuration;
			m_nBandwidthHz = nBandwidth;
			m_FrequencyHzList.Add( nFrequencyHz );
		}

		/// <summary>
		/// Channel constructor
		/// </summary>
		/// <param name="eChannelID">Channel ID from enumerated list</param>
		/// <param name="nChannelNum">Numeric channel.</param>
		/// <param name="nFrequencyHzList">List of frequencies associated with the channel.</param>
		/// <param name="nDuration">Duration of the channel signal</param>
		/// <param name="nBandwidth">Bandwidth of the channel signal</param>
		public Channel( ChannelEnumerate eChannelID, int nChannelNum, List<int> nFrequencyHzList, int nDuration, int nBandwidth )
		{
			m_FrequencyHzList = new List<int>();

			// Set the channel properties
			m_nChannelID = nChannelNum;
			m_eChannelEnum = eChannelID;
			m_nPulseLengthMs = nDuration;
			m_nBandwidthHz = nBandwidth;
			// AddRange copies the caller's values into this channel's own list; passing a null
			// list throws.
			m_FrequencyHzList.AddRange( nFrequencyHzList );
		}

		#endregion // Constructors

		/// <summary>
		/// Two references to the same object, including two nulls, are equal. A single null is
		/// unequal. Otherwise the five identity fields decide.
		/// </summary>
		public static bool operator == ( Channel a, Channel b )
		{
			if( ( Object ) a == ( Object ) b )
			{
				return true;
			}

			if( ( Object ) a == null || ( Object ) b == null )
			{
				return false;
			}

			// FrequencyHz[0] requires at least one frequency on each side; a channel with an empty
			// list throws ArgumentOutOfRangeException here, in Equals and in GetHashCode.
			return a.ChannelID == b.ChannelID && a.ChannelEnum == b.ChannelEnum
				&& a.FrequencyHz[0] == b.FrequencyHz[0] && a.SignalType == b.SignalType && a.Band == b.Band;
		}

		public static bool operator != ( Channel a, Channel b )
		{
			return !( a == b );
		}

		public override bool Equals( Object obj )
		{
			if( obj == null )
			{
				return false;
			}

			Channel p = obj as Channel;
			if( ( object ) p == null )
			{
				return false;
			}

			return ChannelID == p.ChannelID && ChannelEnum == p.ChannelEnum
				&& FrequencyHz[0] == p.FrequencyHz[0] && SignalType == p.SignalType && Band == p.Band;
		}

		public bool Equals( Channel p )
		{
			if( ( Object ) p == null )
			{
				return false;
			}

			return ChannelID == p.ChannelID && ChannelEnum == p.ChannelEnum
				&& FrequencyHz[0] == p.FrequencyHz[0] && SignalType == p.SignalType && Band == p.Band;
		}

		/// <summary>
		/// Folds the same five fields that Equals compares, each step multiplying by 397 and
		/// XOR-ing, so channels that are equal always get the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			return ( ( ( ChannelID * 397 ^ ( int ) ChannelEnum ) * 397 ^ FrequencyHz[0] ) * 397 ^ ( int ) SignalType ) * 397 ^ ( int ) Band;
		}
		/// <summary>
		/// Returns null and nothing more.
		/// </summary>
		public virtual Object InitializeLifetimeService()
		{
			return null;
		}
		#region Public properties

		public virtual List<int> FrequencyHz
		{
			get
			{
				return m_FrequencyHzList;
			}
		}
		public virtual int PulseLengthMs
		{
			get
			{
				return m_nPulseLengthMs;
			}
		}

		public virtual int BandwidthHz
		{
			get
			{
				return m_nBandwidthHz;
			}
		}

		public virtual ChannelEnumerate ChannelEnum
		{
			get
			{
				return m_eChannelEnum;
			}
		}

		public virtual int ChannelID
		{
			get
			{
				return m_nChannelID;
			}
		}

		public virtual Type ChannelType
		{
			get
			{
				return this.GetType();
			}
		}

		public SignalType SignalType
		{
			get
			{
				return m_eSignalType;
			}
		}

		public Frequency_Band Band
		{
			get
			{
				return m_frequencyBand;
			}
		}

		public string ChannelTag
		{
			get
			{
				// An enum name of up to eight characters is returned whole; a longer name is cut
				// to eight characters.
				int nMaxTagLength = 8;
				string channelTag = m_eChannelEnum.ToString();

				if( channelTag.Length > nMaxTagLength )
				{
					int nStartIndex = channelTag.Length - nMaxTagLength;
					channelTag = channelTag.Substring( nStartIndex, nMaxTagLength );
				}

				return channelTag;
			}
		}

		public int DataPayLoadLengthMs
		{
			get
			{
				return 30;
			}
		}
		#endregion// Public properties
		/// <summary>
		/// Returns the description associated with the channel ID. The description is obtained from the
		/// attribute parameter for the enumerated channel ID.
		/// </summary>
		/// <returns>description</returns>
		public override string ToString()
		{
			// Reads the DescriptionAttribute on the enum member. The value must be a named member
			// carrying that attribute, or the lookup throws.
			return ( ( DescriptionAttribute[] ) ( m_eChannelEnum.GetType().GetField( m_eChannelEnum.ToString() ).GetCustomAttributes( typeof( DescriptionAttribute ), false ) ) )[ 0 ].Description.ToString();
		}

		#region Protecetd members
		protected int m_nDataPayloadLengthMs;
        protected int m_nChannelID;

		protected List<int> m_FrequencyHzList;

		protected  int m_nPulseLengthMs;
		protected int m_nBandwidthHz;
		protected ChannelEnumerate m_eChannelEnum;
		/// <summary>
		/// Defaults that stay in effect unless a subclass constructor overwrites them: SRS signal
		/// type and FB_V band.
		/// </summary>
		protected SignalType m_eSignalType = SignalType.SRS;
		protected Frequency_Band m_frequencyBand = Frequency_Band.FB_V;
		#endregion
	}// Class Channel
}// Ixmebex.Acoustics
