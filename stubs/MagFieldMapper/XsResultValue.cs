/*
 * Stand-in for the outside magnetic-field-mapper library's general result codes. No code names
 * any of them, so none is listed; the values pass through as numbers.
 */
namespace MagFieldMapper
{
    public enum XsResultValue
    {
    }
}
