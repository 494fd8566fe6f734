/*
 * Surge, sway and heave displacement, each with its own settable validity flag.
 */
namespace Ixmebex.Observations
{
    ///<summary>
    ///Displacement data base class
    ///</summary>
    public interface IDisplacementObs : IDataItem
    {
        double Surge { get; set; }

        double Sway { get; set; }

        double Heave { get; set; }

        /// <summary>
        /// Read-only; validity is set through the three per-axis flags.
        /// </summary>
        bool Valid { get; }

        bool SurgeValid { get; set; }

        bool SwayValid { get; set; }

        bool HeaveValid { get; set; }

    }
}
