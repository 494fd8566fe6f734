/*
 * Stand-in for the outside file-association helper library: a ProgID's key under the classes
 * root, and deleting it.
 */
namespace Helpers
{
    public class ProgramAssociationInfo
    {
        private readonly string m_ProgID;

        public ProgramAssociationInfo(string progID)
        {
            m_ProgID = progID;
        }

        public bool Exists
        {
            get { return AssociationKeys.Exists(m_ProgID); }
        }

        public void Delete()
        {
            AssociationKeys.Delete(m_ProgID);
        }
    }
}
