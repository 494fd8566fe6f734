/*
 * Stand-in for the outside file-association helper library the performance-log viewer removes its
 * ".cspv" association with: the extension's key under the classes root, its ProgID, and deleting
 * the key.
 */
namespace Helpers
{
    public class FileAssociationInfo
    {
        private readonly string m_Extension;

        public FileAssociationInfo(string extension)
        {
            m_Extension = extension;
        }

        public bool Exists
        {
            get { return AssociationKeys.Exists(m_Extension); }
        }

        public string ProgID
        {
            get { return AssociationKeys.DefaultValue(m_Extension); }
        }

        public void Delete()
        {
            AssociationKeys.Delete(m_Extension);
        }
    }
}
