/*
 * An empty class that holds no data and has only a parameterless constructor.
 */
namespace CASIUS
{
	/// <summary>
	/// An XML Transponder listing in a V6 Wincals data file
	/// </summary>
	public class V6TransponderRecord
	{

		public V6TransponderRecord()
		{
		}
	}
}
