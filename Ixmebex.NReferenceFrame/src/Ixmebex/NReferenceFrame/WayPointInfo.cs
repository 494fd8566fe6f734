/*
 * Holds one constrained waypoint as a name plus easting, northing and depth. All four are set
 * through the constructor and can be changed later through the properties, which read and write
 * the private fields directly with no checks.
 */
namespace Ixmebex.NReferenceFrame
{
	/// <summary>
	/// Class used to hold constrained WayPoint detail associated with an ArrayPlanner
	/// </summary>
	public class WayPointInfo
	{
		/// <summary>
		/// Name starts as an empty string and the coordinates at zero, but the constructor
		/// overwrites all four, so these defaults are never seen.
		/// </summary>
		string m_Text = "";
		double m_dEastings, m_dNorthings, m_dDepth;

		/// <summary>
		/// The contrain name associated with this Waypoint
		/// </summary>
		public string Name
		{
			get {return m_Text;}
			set {m_Text = value;}
		}

		/// <summary>
		/// The constrained depth
		/// </summary>
		public double Depth
		{
			get {return m_dDepth;}
			set {m_dDepth = value;}
		}
		/// <summary>
		/// The constrinaed easting
		/// </summary>
		public double Eastings
		{
			get {return m_dEastings;}
			set {m_dEastings = value;}
		}
		/// <summary>
		/// The constrained northing
		/// </summary>
		public double Northings
		{
			get {return m_dNorthings;}
			set {m_dNorthings = value;}
		}
		/// <param name="text">The name of the Constraint</param>
		/// <param name="dEastings">The constrained easting</param>
		/// <param name="dNorthings">The constrained northing</param>
		/// <param name="dDepth">The constrained depth</param>
		public WayPointInfo(string text, double dEastings, double dNorthings, double dDepth)
		{
			m_Text = text;
			m_dEastings= dEastings;
			m_dNorthings = dNorthings;
			m_dDepth = dDepth;
		}
	}
}
