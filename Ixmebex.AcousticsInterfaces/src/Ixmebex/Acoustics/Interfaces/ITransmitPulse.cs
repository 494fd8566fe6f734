/*
 * Describes a pulse to send: power level, delay, a settable list of wakeup tones and a frequency
 * band; IComparable lets pulses be sorted.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Acoustics.Interfaces
{
    public interface ITransmitPulse : IAcousticPulse, IComparable
    {
        int PowerLevel      { get; }
        double DelayTime    { get; }
        List<int> WakeupTones { get; set; }
        int FrequencyBand   { get; }
    }
}
