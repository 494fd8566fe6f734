/*
 * Names a group of state descriptions; StateInfos stays null until a list is assigned, and Name
 * starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Filters
{
    [Serializable]
    public class FilterState
    {
        private List<StateInfo> m_StateInfos;
        private string m_sName = "";

        public FilterState()
        {
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }
        public List<StateInfo> StateInfos
        {
            get { return m_StateInfos; }
            set { m_StateInfos = value; }
        }
    }
}
