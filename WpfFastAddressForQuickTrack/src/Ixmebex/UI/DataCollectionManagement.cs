/*
 * Defines a status for each address and a flags enum of signalling band families whose Description
 * attributes supply display text. Each band value is a distinct bit so bands can be combined, and
 * AnyMF bundles every band except the LMF ones and NodalMember.
 */
using Ixmebex.UI;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixmebex.UI
{
    public enum Status
    {
        Invalid,
        Unused,
        UsedByPulsePositionMode,
        Used,
        Selected
    }

    [Flags]
    public enum BandType
    {
        [Description("None")]
        None = 0,
        [Description("Wideband 1")]
        WB1 = 1,
        /// <summary>
        /// Value 2 is skipped, so no band uses bit 1.
        /// </summary>
        [Description("Wideband 2")]
        WB2 = 4,
        [Description("Wideband 2 Plus")]
        WB2_Plus = 8,
        [Description("HPR 300/400")]
        HPR300_400 = 16,
        [Description("QuickSet (WB1)")]
        QuickSetWB1 = 32,
        [Description("QuickSet (WB2)")]
        QuickSetWB2 = 64,
        [Description("AODC")]
        AODC = 128,
        [Description("SST")]
        SST = 256,
        [Description("VLCT")]
        VLCT = 512,
        [Description("Wideband 2 (LMF)")]
        WB2LMF = 1024,
        [Description("QuickSet (WB2 LMF)")]
        QuickSetWB2LMF = 2048,
        [Description("Wideband 2 Plus (LMF)")]
        WB2_PlusLMF = 4096,
        [Description("Wideband 1 (LMF)")]
        WB1LMF = 8192,
        [Description("NodalMember")]
        NodalMember = 16384,
        /// <summary>
        /// The M, L and Wideband tabs of the beacon address selector; the quick-track grid has
        /// no such tabs, so hiding them changes nothing there.
        /// </summary>
        [Description("M")]
        M = 32768,
        [Description("L")]
        L = 65536,
        [Description("Wideband")]
        Wideband = 131072,
        /// <summary>
        /// Equals 1021, which sets every bit from WB1 to VLCT except the unused value 2.
        /// </summary>
        [Description("Any MF")]
        AnyMF = WB1 | WB2 | WB2_Plus | HPR300_400 | QuickSetWB1 | QuickSetWB2 | AODC | SST | VLCT,
        /// <summary>
        /// Every band bit, the LMF ones and NodalMember included: a band filter that lets all
        /// through.
        /// </summary>
        [Description("All Bands")]
        AllBands = AnyMF | WB2LMF | QuickSetWB2LMF | WB2_PlusLMF | WB1LMF | NodalMember | M | L | Wideband

    }
}
