/*
 * String keys for the folder table's columns; the cleanup window reads each row's relative folder
 * through FolderPath.
 */
namespace Ixmebex.DiskCleanup
{
  public class ColumnIdentifiers
  {
    public const string Invalid = "Invalid";
    public const string Select = "Select";
    public const string FolderPath = "FolderPath";
    public const string Content = "Content";
    public const string SizeOnDisk = "SizeOnDisk";
  }
}
