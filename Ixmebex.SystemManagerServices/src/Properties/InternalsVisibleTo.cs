/*
 * The dual-redundancy decision rules and the guidance outputs are internal to this assembly; the
 * tests reach them directly.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
