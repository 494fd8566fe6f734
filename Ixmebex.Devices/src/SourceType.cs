/*
 * Keys the INS driver's attitude comparison records by the source that produced them. Comparison
 * output is not supported, so no source is named yet.
 */
public enum SourceType
{
}
