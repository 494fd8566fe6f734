/*
 * Exercises DeviceProperties, which records which device settings have changed. It checks four
 * kinds of query: whether any listed flag changed, whether exactly the listed flags changed,
 * whether anything outside a list changed, and whether anything changed at all. Each test builds
 * fresh instances, marks flags with SetModifiedProperties and asserts one query result, so no
 * state passes between tests. Beacon flags go into DevicePropertyModified arrays and are passed to
 * the same calls as base flags. NeedsTelemetry and All are expected to match the individual flags
 * they cover, from either side.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;

namespace DeviceTests
{
	/// <summary>
	/// Every test creates its own DeviceProperties and never shares an instance, so the tests do
	/// not depend on the order they run in.
	/// </summary>
	[TestClass]
	public class DevicePropertiesTest
	{
		[TestMethod]
		public void DeviceProperties_AreAnyBasePropertiesModified_OneOfPropertiesModified_ReturnTrue()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props = { DevicePropertyModified.DeviceGeneration, DevicePropertyModified.DeviceName, DevicePropertyModified.Observables };

			DP.SetModifiedProperties( modified_props );

			// ArePropertiesModified answers "any of these": DeviceName is in both lists, so one
			// overlap is enough for true and the unset UID does not matter.
			DevicePropertyModified[] compare_props1 = { DevicePropertyModified.DeviceName, DevicePropertyModified.UID };

			Assert.IsTrue( DP.ArePropertiesModified( compare_props1 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreAnyBasePropertiesModified_NoneOfPropertiesModified_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props = { DevicePropertyModified.DeviceGeneration, DevicePropertyModified.DeviceName, DevicePropertyModified.Observables };

			DP.SetModifiedProperties( modified_props );

			// Neither ForceSettings nor UID is among the three flags set above, so there is no
			// overlap and the query must be false.
			DevicePropertyModified[] compare_props1 = { DevicePropertyModified.ForceSettings, DevicePropertyModified.UID };

			Assert.IsFalse( DP.ArePropertiesModified( compare_props1 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesModifiedOfGroup_OneOfAGroupOfPropertiesModified_ReturnTrue()
		{
			var DP = new DeviceProperties();

			// Only the single flag ReplyChannel is set, yet the query below asks about
			// NeedsTelemetry, and the test expects a match because ReplyChannel is treated as part
			// of that group.
			DevicePropertyModified[] modified_props = { BeaconPropertyModified.ReplyChannel };

			DP.SetModifiedProperties( modified_props );

			Assert.IsTrue( DP.ArePropertiesModified( BeaconPropertyModified.NeedsTelemetry ) );
		}


		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesModifiedOfGroup_GroupOfPropertiesModified_ReturnTrue()
		{
			var DP = new DeviceProperties();

			// All group flags are set - so the results should return true for any flag in that group.

			DP.SetModifiedProperties( BeaconPropertyModified.NeedsTelemetry );

			// This is the reverse direction of the previous test: the group flag was set and one
			// member of it is queried.
			DevicePropertyModified[] compare_props1 = { BeaconPropertyModified.ReplyChannel };

			Assert.IsTrue( DP.ArePropertiesModified( compare_props1 ) );
		}


		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesFromAnotherDevicePropertiesModified_NoPropertyModified_ReturnFalse()
		{
			var DP  = new DeviceProperties();
			var DP2 = new DeviceProperties();


			DevicePropertyModified[] modified_props = { BeaconPropertyModified.ReplyChannel };

			DP2.SetModifiedProperties( modified_props );

			// DP never had a flag set, so the query against DP2's copied flags must be false even
			// though DP2 holds ReplyChannel; an empty record matches nothing.
			Assert.IsFalse( DP.ArePropertiesModified( DP2.ModifiedPropertiesCopy ) );
		}

		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesFromAnotherDevicePropertiesModified_OnePropertyModified_ReturnTrue()
		{
			var DP  = new DeviceProperties();
			var DP2 = new DeviceProperties();


			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.ReplyChannel };

			DP.SetModifiedProperties( modified_props1 );

			DevicePropertyModified[] modified_props2 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			DP2.SetModifiedProperties( modified_props2 );

			// DP holds ReplyChannel and DP2 holds ReplyChannel and InterrogateChannel; the shared
			// ReplyChannel alone gives true, and InterrogateChannel missing from DP does not
			// matter.
			Assert.IsTrue( DP.ArePropertiesModified( DP2.ModifiedPropertiesCopy ) );
		}

		[TestMethod]
		public void DeviceProperties_AreOnlyThesePropertiesModified_NoPropertyModified_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// With nothing set, "only these" is false, so the check needs the listed flags to be
			// modified, not merely no other flags.
			Assert.IsFalse( DP.AreOnlyThesePropertiesModified( modified_props ) );
		}

		[TestMethod]
		public void DeviceProperties_AreOnlyThesePropertiesModified_OneOfThePropertiesModified_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.ReplyChannel };

			DP.SetModifiedProperties( modified_props1 );

			DevicePropertyModified[] modified_props2 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// ReplyChannel is set but InterrogateChannel is not, and one missing listed flag makes
			// the result false, so every listed flag must be set.
			Assert.IsFalse( DP.AreOnlyThesePropertiesModified( modified_props2 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreOnlyThesePropertiesModified_AllPropertiesModified_ReturnTrue()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			DP.SetModifiedProperties( modified_props1 );

			DevicePropertyModified[] modified_props2 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// The set flags and the listed flags are identical, which is the case where
			// AreOnlyThesePropertiesModified returns true.
			Assert.IsTrue( DP.AreOnlyThesePropertiesModified( modified_props2 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreOnlyThesePropertiesModified_AllPropertiesModifiedPlusOneOther_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel, BeaconPropertyModified.AcousticLinkStatus };

			DP.SetModifiedProperties( modified_props1 );

			DevicePropertyModified[] modified_props2 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// AcousticLinkStatus is set but not listed, so the extra flag makes the answer false
			// even though both listed flags are set.
			Assert.IsFalse( DP.AreOnlyThesePropertiesModified( modified_props2 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesModifiedExceptThese_NoPropertiesModified_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// Nothing is set, so nothing lies outside the list and the answer is false.
			Assert.IsFalse( DP.AreAnyPropertiesModifiedExceptThese( modified_props ) );
		}

		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesModifiedExceptThese_OnlyThesePropertiesModified_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			DP.SetModifiedProperties( modified_props1 );

			DevicePropertyModified[] modified_props2 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// The modified flags equal the exclusion list exactly, which leaves nothing else
			// modified.
			Assert.IsFalse( DP.AreAnyPropertiesModifiedExceptThese( modified_props2 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreAnyPropertiesModifiedExceptThese_OneAdditionalPropertyModified_ReturnTrue()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel, BeaconPropertyModified.CommandMode };

			DP.SetModifiedProperties( modified_props1 );

			DevicePropertyModified[] modified_props2 = { BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.InterrogateChannel };

			// CommandMode is set and not in the exclusion list, and that one flag alone makes the
			// result true.
			Assert.IsTrue( DP.AreAnyPropertiesModifiedExceptThese( modified_props2 ) );
		}

		[TestMethod]
		public void DeviceProperties_AreNoPropertiesModified_NoPropertyModified_ReturnTrue()
		{
			var DP = new DeviceProperties();

			// Negating AreAnyPropertiesModified turns it into a "none modified" check; a new
			// instance starts with no flags.
			Assert.IsTrue( !DP.AreAnyPropertiesModified() );
		}

		[TestMethod]
		public void DeviceProperties_AreNoPropertiesModified_OnePropertyModified_ReturnFalse()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props1 = { BeaconPropertyModified.CommandMode };

			DP.SetModifiedProperties( modified_props1 );

			// One set flag is enough for AreAnyPropertiesModified to return true, so the negation
			// is false.
			Assert.IsFalse( !DP.AreAnyPropertiesModified() );
		}

		[TestMethod]
		public void DeviceProperties_SetModifiedProperties_FromAnotherProperties_ReturnTrue()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props = { BeaconPropertyModified.CommandMode };

			DP.SetModifiedProperties( modified_props );

			var DP2 = new DeviceProperties();

			// DP2 is filled from DP's copy rather than from an array, which checks that
			// SetModifiedProperties accepts the collection ModifiedPropertiesCopy returns.
			DP2.SetModifiedProperties( DP.ModifiedPropertiesCopy );

			// SetEquals compares contents regardless of order, so this passes when both records
			// hold exactly CommandMode.
			Assert.IsTrue( DP.ModifiedPropertiesCopy.SetEquals( DP2.ModifiedPropertiesCopy ) );
		}

		[TestMethod]
		public void DeviceProperties_ClearModifiedPropertyFlags_ClearsAllProperties_ReturnTrue()
		{
			var DP = new DeviceProperties();

			DevicePropertyModified[] modified_props = { BeaconPropertyModified.CommandMode };

			DP.SetModifiedProperties( modified_props );

			// Asserting the count first makes sure the clear below has a flag to remove; without
			// it the final check would pass even if SetModifiedProperties did nothing. It also
			// shows that one set flag is stored as one entry.
			Assert.AreEqual( 1, DP.ModifiedPropertiesCopy.Count );

			DP.ClearModifiedPropertyFlags();

			Assert.IsTrue( !DP.AreAnyPropertiesModified() );
		}

		/// <summary>
		/// Setting All must make a single beacon flag such as AcousticLinkStatus report as
		/// modified.
		/// </summary>
		[TestMethod]
		public void DeviceProperties_SetAllBeaconPropertyFlags_CheckAParticularBeaconPropertyFlagsAreSet_ReturnsTrue()
		{
			var DP = new DeviceProperties();

			DP.SetModifiedProperties( DevicePropertyModified.All ); // All properties modified set all flags

			Assert.IsTrue( DP.ArePropertiesModified( BeaconPropertyModified.AcousticLinkStatus ) ); // Check a particular property flag is set 
		}

		[TestMethod]
		public void DeviceProperties_SetAllBeaconPropertyFlags_CheckAnyParticularBeaconPropertyFlagsAreSet_ReturnsTrue()
		{
			var DP = new DeviceProperties();

			DP.SetModifiedProperties( DevicePropertyModified.All ); // All properties modified set all flags

			Assert.IsTrue( DP.ArePropertiesModified( BeaconPropertyModified.AcousticLinkStatus ) ); // Check a particular property flag is set 
		}

		/// <summary>
		/// Querying All after setting All checks that the All flag itself is reported, alongside
		/// the individual flags the earlier tests query.
		/// </summary>
		[TestMethod]
		public void DeviceProperties_SetAllBeaconPropertyFlags_CheckAllBeaconPropertyFlagIsSet_ReturnsTrue()
		{
			var DP = new DeviceProperties();

			DP.SetModifiedProperties( DevicePropertyModified.All ); // All properties modified set all flags

			Assert.IsTrue( DP.ArePropertiesModified( DevicePropertyModified.All ) ); // Check the ALL property flag is set 
		}

		[TestMethod]
		public void DeviceProperties_SetAllBeaconPropertyFlags_CheckAnyParticularBeaconPropertyFlagsAreSetExceptOne_ReturnsTrue()
		{
			// With All set, excluding AcousticLinkStatus must still leave modified flags, so All
			// is treated as more than that one flag.
			var DP = new DeviceProperties();

			DP.SetModifiedProperties( DevicePropertyModified.All ); // All properties modified set all flags

			Assert.IsTrue( DP.AreAnyPropertiesModifiedExceptThese( BeaconPropertyModified.AcousticLinkStatus ) ); // This should show other flags are set.  
		}
	}
}
