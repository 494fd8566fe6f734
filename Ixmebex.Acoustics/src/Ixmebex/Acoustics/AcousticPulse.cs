/*
 * Pairs an acoustic channel with an ObservationUID that is created once when the pulse is
 * constructed. The channel can be replaced later through Channel, but the UID has no setter and
 * stays fixed for the life of the pulse.
 */
using System;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UID;

namespace Ixmebex.Acoustics
{
	/// <summary>
	/// An acoustic pulse defined by its acoustic characteristics
	/// </summary>
	[Serializable()]
	public class AcousticPulse : IAcousticPulse
	{
		#region Constructor

		/// <summary>
		/// Construct default acoustic pulse
		/// </summary>
		public AcousticPulse()
		{
			// The parameterless form leaves the channel null, so callers must set Channel before
			// reading it, and it builds the UID without a UIDType.
			m_iChannel = null;

			// Construct UID
			m_PulseUID = new ObservationUID();
		}

		/// <summary>
		/// Construct an acoustic pulse
		/// </summary>
		/// <param name="iChannel"></param>
		public AcousticPulse( IChannel iChannel )
		{
			m_iChannel = iChannel; // Set the channel properties

			// Construct UID
			m_PulseUID = new ObservationUID( UIDType.Transducer );
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Get/Set - Channel associated with acoustic pulse
		/// </summary>
		public virtual IChannel Channel
		{
			get
			{
				return m_iChannel;
			}
			set
			{
				m_iChannel = value;
			}
		}

		/// <summary>
		/// Get - Pulse UID
		/// </summary>
		public virtual ObservationUID PulseUID
		{
			get
			{
				return m_PulseUID;
			}
		}
		#endregion// Public properties

		#region Private members
		private IChannel m_iChannel;
		private ObservationUID m_PulseUID;
		#endregion
	}// Class AcousticPulse
}// Namespace Ixmebex.Acoustics
