/*
 * Holds one install record: when it happened, the action, the product and the version, with a
 * 64-bit key built from their hashes.
 */
using System;


namespace UsageCounterViewer
{
	public partial class SoftwareInstallAction
	{
		public SoftwareInstallAction(DateTime dt, string sAction, string sProduct, string sVersion)
		{
			DateTime = dt;
			Action = sAction;
			Product = sProduct;
			Version = sVersion;
		}

		public long UID 
		{
			get
			{
				long dateHash = DateTime.GetHashCode();
				long versionHash = Version.GetHashCode();
				long actionHash = Action.GetHashCode();
				long productHash = Product.GetHashCode();
				// The low 32 bits are the date hash XOR the version hash, and the high 32 bits are
				// the action hash XOR the product hash. For example, 5^3 and 1^1 give 6. A null
				// string throws.
				return (0xFFFFFFFF & (dateHash ^ versionHash)) | ((0xFFFFFFFF & (actionHash ^ productHash)) << 32);
			}
		}

		public string Action { get; set; }

		public string Product { get; set; } // = Software product being affected

		public string Version { get; set; } // = Version of software being affected

		public DateTime DateTime { get; set; }
	}
}
