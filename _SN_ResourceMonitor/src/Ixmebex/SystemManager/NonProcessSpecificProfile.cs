/*
 * Holds the XML-serializable settings for one system-wide counter: an instance name and a single
 * CounterProfile. Every constructor creates the CounterProfile, so Profile is not null after
 * construction.
 */
namespace Ixmebex.SystemManager
{
    [System.Serializable]
    public class NonProcessSpecificProfile
    {
        public string InstanceName;
        public CounterProfile Profile;

        public NonProcessSpecificProfile()
        {
            this.Profile = new CounterProfile();
        }

        public NonProcessSpecificProfile(string instanceName)
        {
            this.InstanceName = instanceName;
            this.Profile = new CounterProfile();
        }

        /// <summary>
        /// Used when expanding a cored profile per core. It takes the new name and a copy of p's
        /// profile, so each core's profile can change without affecting p.
        /// </summary>
        public NonProcessSpecificProfile(string instanceName, NonProcessSpecificProfile p)
        {
            this.InstanceName = instanceName;
            this.Profile = new CounterProfile(p.Profile);
        }
    }
}
