/*
 * Contract for reading one record per call from a CSV source.
 */
namespace SimpleCsvReader
{
    public interface ICsvParser
    {
        string[] ReadLine();
    }
}
