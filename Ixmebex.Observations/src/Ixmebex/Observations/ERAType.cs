/*
 * Ram angle type: default(ERAType) is Unknown, Blue is 1 and Yellow is 2.
 */
using System;

namespace Ixmebex.Observations
{
    ///<summary>
    ///   Enumerator for Ram Angle Type
    ///</summary>
    public enum ERAType
    {
        Unknown = 0, Blue, Yellow
    } 
}
