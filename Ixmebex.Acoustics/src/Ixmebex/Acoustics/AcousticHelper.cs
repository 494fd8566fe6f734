/*
 * Picks a default wideband signal type for an address by rounding it down to a block of 1600 and
 * mapping that block to CIS, IIS or IRS.
 */
using System;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UID;

namespace Ixmebex.Acoustics
{
	public static class AcousticHelper
	{
		public static SignalType GetDefaultWidebandSignalTypeBasedOnAddress(int nAddress)
		{
			SignalType defaultType = SignalType.CIS;
			try
			{
				// Rounds down to a multiple of 1600: 1650 gives 1600 (IIS), 5000 gives 4800 (IRS),
				// and 3200 or a negative address matches no case and keeps CIS.
				int nSlotSync = ( int ) ( Math.Floor( nAddress / 1600.0 ) * 1600 );
				switch( nSlotSync )
				{
					case 0:
						defaultType = SignalType.CIS;
						break;

					case 1600:
						defaultType = SignalType.IIS;
						break;

					case 4800:
						defaultType = SignalType.IRS;
						break;
				}
			}
			catch( Exception ex )
			{
				Console.WriteLine( ex );
				throw;
			}

			return defaultType;
		}
	}// AcousticHelper
}// Ixmebex.Acoustics
