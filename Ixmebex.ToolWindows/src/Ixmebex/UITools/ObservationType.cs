/*
 * Holds a reference frame UID, a source UID and a name, all set only by the three-argument
 * constructor and read through getter-only properties.
 */
using Ixmebex.UID;

namespace Ixmebex.UITools
{
    public class ObservationType
    {
        private ReferenceFrameUID m_RefUID = null;
        private BaseUID m_SourceUID = null;
        private string m_Name;


        public ReferenceFrameUID ReferenceFrameUID { get { return m_RefUID; } }
        public BaseUID SourceUID { get { return m_SourceUID; } }
        public string Name { get { return m_Name; } }

        /// <summary>
        /// Leaves both UIDs and the name null, and no setter exists to fill them in later.
        /// </summary>
        public ObservationType()
        {
        }

        public ObservationType(ReferenceFrameUID refUID, BaseUID sourceUID, string name)
        {
            m_RefUID = refUID;
            m_SourceUID = sourceUID;
            m_Name = name;
        }
    }
}
