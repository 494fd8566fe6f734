/*
 * A channel for a responder port: the base gets zero for number, frequency, duration and
 * bandwidth, and the port string is returned by GetResponderChannel and shown by ToString.
 */
using Ixmebex.Acoustics.Interfaces;
using System;

namespace Ixmebex.Acoustics
{
    [Serializable()]
	public class Responder : Channel
	{
		string m_sResponderChannel;

		public Responder(ChannelEnumerate eChannelID
                        , string sPort)
			: base(eChannelID, 0, 0, 0, 0)
		{
			m_sResponderChannel = sPort;
		}

		public string GetResponderChannel()
		{
			return m_sResponderChannel;
		}

		public override string ToString()
		{
			return string.Format("Responder " + m_sResponderChannel);
		}

	}
}
