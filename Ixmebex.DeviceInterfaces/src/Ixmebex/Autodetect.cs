/*
 * Serializable type whose explicit Dispose does nothing and holds no state.
 */
using System;

namespace Ixmebex
{
	[Serializable]
	public class Autodetect : IDisposable
	{
		void IDisposable.Dispose()
		{
		}
	}
}
