/*
 * The solving mode of the calibration engine. Boxin solves beacon positions and sound speed only;
 * FullNoRefract also solves each transceiver's offset and alignment angles (box-in with attitude,
 * without ray bending); Calibration is the full calibration of offsets and angles. The description
 * is the text shown in the engine settings and the report.
 */
using System.ComponentModel;

namespace CASIUS6
{
    public enum EngMode
    {
        [Description("Box-in with attitude")]
        FullNoRefract,
        [Description("Box-in only")]
        Boxin,
        [Description("Calibration")]
        Calibration
    }
}
