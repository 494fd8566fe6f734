/*
 * Holds who runs a console (machine name, user name and IP address), set only in the constructor.
 * ToString builds a one-line label such as User:op1 Machine:ws1 IPAddr:10.0.0.5.
 */
using System;
using System.Net;

namespace Ixmebex.SystemManager
{
    [Serializable]
    public class UIDetails
    {
        #region Private Fields
        string m_MachineName;
        string m_UserName;
        IPAddress m_IPAddress;
        #endregion

        #region Constructor
        public UIDetails(string machineName, string userName, IPAddress ipAddress)
        {
            m_MachineName = machineName;
            m_UserName = userName;
            m_IPAddress = ipAddress;
        }

        public override string ToString()
        {
            // The null-conditional call turns a null address into an empty suffix, so the label
            // ends in IPAddr: instead of throwing, and null names also concatenate as empty.
            return "User:" + UserName + " Machine:" + MachineName + " IPAddr:" + IPAddress?.ToString();
        }

        #endregion

        #region Public Propeties

        public string MachineName {
            get { return m_MachineName; } 
        }

        public string UserName {
            get { return m_UserName; }
        }

        public IPAddress IPAddress {
            get { return m_IPAddress; }
        }

        #endregion
    }
}
