/*
 * 118's status helpers (NMEA ALR, resource state, transceiver power) are built here, while the rest
 * of 118 (status provider, guidance outputs) is built with the services above the tracker: they
 * keep their internal access across the two assemblies.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Ixmebex.SystemManagerServices")]
