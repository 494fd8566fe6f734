/*
 * Reads and classifies the UI categories (groups) of beacons through an IReferenceFrameManager.
 * For each selected row, the row's ID becomes a BeaconDeviceUID and the beacon's reference frame
 * is fetched. The frame's UI category ID and parent UID then decide which group the beacon belongs
 * to. A beacon with the deployment-defined category is grouped under its parent array or vehicle,
 * or under the mobile group when it has no parent. Category lists are split into built-in and
 * user-defined sets by fixed IDs, and new group names are checked against reserved names before
 * use. Most methods catch any exception, log it and return the result built so far.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    public static class UICategoryHelper
    {
        /// <summary>
        /// Tries "Group 1", "Group 2" and so on, and returns the first name that NameAlreadyExists
        /// accepts; the reason text is ignored. For example, with user groups "group 1" and "Group
        /// 2" and no reserved name inside these strings, the case-insensitive check rejects both
        /// and the result is "Group 3".
        /// </summary>
        public static string GetNewUniqueCategoryName(IReferenceFrameManager iRFM)
        {
            int index       = 1;
            string name     = @"Group " + index;

            while (NameAlreadyExists(iRFM, name, out string reason))
            {
                index++;
                name = @"Group " + index;
            }
            return name;
        }
        /// <summary>
        /// Resolves the group label shown for one beacon. This is normally the name of its frame's
        /// UI category. For the deployment-defined category it is the parent array or vehicle
        /// frame's name, or UINameMobile when there is no parent. The result is an empty string
        /// when the beacon has no frame, and whatever was set so far if a call throws.
        /// </summary>
        public static string GetUICategoryName(IReferenceFrameManager iRFM, BeaconDeviceUID beaconUID)
        {
            var uiCategory = String.Empty;

            try
            {
                var iRF = iRFM.GetReferenceFrame(beaconUID);

                if (iRF != null)
                {
                    var uiCategoryID = iRF.GetUICategory();

                    uiCategory       = iRFM.GetUICategoryName(uiCategoryID); // Normally the category will have a name, but this could still be null or empty.

                    var parentUID    = iRF.GetParentUID();

                    if (uiCategoryID == ReferenceFrameData.UICategoryDefinedByDeployment)
                    {
                        // Use the vehicle or array name
                        if (parentUID != null)
                        {
                            var parentIRF = iRFM.GetReferenceFrame(parentUID);
                            // If a parent UID is set but its frame cannot be found, the category
                            // name read above is kept as the label.
                            if (parentIRF != null)
                            {
                                uiCategory = parentIRF.GetName();
                            }
                        }
                        else
                        {
                            uiCategory = ReferenceFrameData.UINameMobile;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return uiCategory;
        }
        /// <summary>
        /// Returns true when every selected beacon that has a frame is in mobileGroup's category
        /// and has no parent. Rows without a frame are skipped, so an empty list gives true. An
        /// exception is logged and true is returned, since false is only set immediately before the
        /// loop breaks.
        /// </summary>
        public static bool AllSelectedBeaconsAreInSpecifiedMobileGroup(IReferenceFrameManager             iRFM,
                                                                       List<DataRowState> selectedRows,
                                                                       NameIDPair         mobileGroup)
        {
            bool allBeaconsAlreadyInCategory = true;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    var iRF = iRFM.GetReferenceFrame(beaconUID);
                    if (iRF != null)
                    {
                        var beaconUICategoryID = iRF.GetUICategory();
                        var beaconsParentUID   = iRF.GetParentUID();

                        // Example: a beacon in category 5 with no parent passes when
                        // mobileGroup.ID is 5, but fails if it is in category 5 yet attached to an
                        // array.
                        if (beaconUICategoryID != mobileGroup.ID || beaconsParentUID != null)
                        {
                            allBeaconsAlreadyInCategory = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return allBeaconsAlreadyInCategory;
        }
        /// <summary>
        /// Becomes true as soon as one selected beacon's frame is in the Discovered, IWAND or
        /// RemoteControl category. These are the same three IDs that
        /// GetPredefinedCategoryNameUIDList treats as predefined. The result is false for an empty
        /// list, for rows with no frame, or when an exception is logged first.
        /// </summary>
        public static bool AtLeastOneBeaconIsInAPredefinedMobileGroup(IReferenceFrameManager iRFM, List<DataRowState> selectedRows)
        {
            bool isInCategory = false;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    var iRF = iRFM.GetReferenceFrame(beaconUID);
                    if (iRF != null)
                    {
                        var uiCategory = iRF.GetUICategory();

                        if (uiCategory == ReferenceFrameData.UICategoryDiscovered ||
                            uiCategory == ReferenceFrameData.UICategoryIWAND      ||
                            uiCategory == ReferenceFrameData.UICategoryRemoteControl)
                        {
                            isInCategory = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return isInCategory;
        }
        public static bool AllSelectedBeaconsAreNotTS9Telemetry(IReferenceFrameManager iRFM, List<DataRowState> selectedRows)
        {
            var areNotTS9Telemetry = false;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    // Get the existing reference frame. 
                    var iRF = iRFM.GetReferenceFrame(beaconUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return areNotTS9Telemetry;
        }
        /// <summary>
        /// Treats a beacon as mobile purely by having no parent frame, whatever its UI category.
        /// Rows without a frame do not count against the result, so an empty list gives true.
        /// </summary>
        public static bool AllSelectedBeaconsAreMobile(IReferenceFrameManager iRFM, List<DataRowState> selectedRows)
        {
            var areMobile = true;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    // Get the existing reference frame. 
                    var iRF = iRFM.GetReferenceFrame(beaconUID);

                    if (iRF != null)
                    {
                        var uiCategory = iRF.GetUICategory();

                        var beaconsArrayUID = iRF.GetParentUID();

                        if (beaconsArrayUID != null)
                        {
                            areMobile = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return areMobile;
        }
        /// <summary>
        /// Stricter than AllSelectedBeaconsAreMobile: each beacon must also carry the
        /// deployment-defined category. That combination is exactly what GetUICategoryName shows as
        /// UINameMobile. A beacon placed in a user or predefined group with no parent therefore
        /// makes this false.
        /// </summary>
        public static bool AllSelectedBeaconsAreInTheMobilesGroup(IReferenceFrameManager iRFM, List<DataRowState> selectedRows)
        {
            bool areInTheMobilesGroup = true;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    var iRF = iRFM.GetReferenceFrame(beaconUID);
                    if (iRF != null)
                    {
                        var beaconsUICategoryID = iRF.GetUICategory();
                        var beaconsArrayUID     = iRF.GetParentUID();

                        if (beaconsUICategoryID != ReferenceFrameData.UICategoryDefinedByDeployment || beaconsArrayUID != null)
                        {
                            areInTheMobilesGroup = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return areInTheMobilesGroup;
        }
        /// <summary>
        /// True only when every selected beacon with a frame has the deployment-defined category
        /// and a parent whose UID is an ArrayReferenceFrameUID. A vehicle parent, no parent or
        /// another category makes it false. Empty lists and rows without frames leave it true.
        /// </summary>
        public static bool AllSelectedBeaconsAreDeployedInArray(IReferenceFrameManager iRFM, List<DataRowState> selectedRows)
        {
            var deployedInArray = true;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    var iRF = iRFM.GetReferenceFrame(beaconUID);
                    if (iRF != null)
                    {
                        var parentUICategory = iRF.GetUICategory();
                        var beaconsArrayUID  = iRF.GetParentUID();

                        if (parentUICategory != ReferenceFrameData.UICategoryDefinedByDeployment || beaconsArrayUID == null || !(beaconsArrayUID is ArrayReferenceFrameUID))
                        {
                            deployedInArray = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return deployedInArray;
        }
        /// <summary>
        /// Same test as AllSelectedBeaconsAreDeployedInArray but requires a
        /// VehicleReferenceFrameUID parent, so a beacon on an array fails here.
        /// </summary>
        public static bool AllSelectedBeaconsAreDeployedOnVehicle(IReferenceFrameManager iRFM, List<DataRowState> selectedRows)
        {
            var deployedInArray = true;

            try
            {
                foreach (var beacon in selectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(beacon.ID);

                    var iRF = iRFM.GetReferenceFrame(beaconUID);
                    if (iRF != null)
                    {
                        var parentUICategory = iRF.GetUICategory();
                        var beaconsArrayUIDl = iRF.GetParentUID();

                        if (parentUICategory       != ReferenceFrameData.UICategoryDefinedByDeployment ||
                            beaconsArrayUIDl       == null                                             ||
                            !(beaconsArrayUIDl is VehicleReferenceFrameUID))
                        {
                            deployedInArray = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return deployedInArray;
        }
        /// <summary>
        /// Builds id, name and shared range gate tuples for every category except the seven
        /// built-in IDs listed below. An exception stops the scan but keeps the entries added so
        /// far.
        /// </summary>
        public static List<UIGroupCategoryTuple> GetUserDefinedCategoryTupleList(IReferenceFrameManager iRFM)
        {
            var userDefinedCategories = new List<UIGroupCategoryTuple>();

            try
            {
                var allCategories = iRFM.GetAllUICategories();

                foreach (var id in allCategories)
                {
                    var uiCategoryID = (int)id;
                    if (!(uiCategoryID == ReferenceFrameData.UICategoryDefinedByDeployment ||
                          uiCategoryID == ReferenceFrameData.UICategoryDiscovered          ||
                          uiCategoryID == ReferenceFrameData.UICategoryIWAND               ||
                          uiCategoryID == ReferenceFrameData.UICategoryRemoteControl       ||
                          uiCategoryID == ReferenceFrameData.UICategorySystemStatus        ||
                          uiCategoryID == ReferenceFrameData.UICategoryALR                 ||
                          uiCategoryID == ReferenceFrameData.UICategoryQuickTrack))
                    {
                        var category = new UIGroupCategoryTuple(uiCategoryID, iRFM.GetUICategoryName(uiCategoryID), iRFM.GetUICategorySharedRangeGate(uiCategoryID));
                        userDefinedCategories.Add(category);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return userDefinedCategories;
        }
        /// <summary>
        /// Excludes only the deployment-defined, Discovered, IWAND and RemoteControl IDs. Unlike
        /// GetUserDefinedCategoryTupleList, it therefore also returns SystemStatus, ALR and
        /// QuickTrack, and IsUserDefinedUICategory counts those as user-defined.
        /// </summary>
        public static List<NameIDPair> GetUserDefinedCategoryNameUIDList(IReferenceFrameManager iRFM)
        {
            var userDefinedCategories = new List<NameIDPair>();

            try
            {
                var allCategories = iRFM.GetAllUICategories();

                foreach (var id in allCategories)
                {
                    var uiCategoryID = (int)id;
                    if (!(uiCategoryID == ReferenceFrameData.UICategoryDefinedByDeployment ||
                          uiCategoryID == ReferenceFrameData.UICategoryDiscovered          ||
                          uiCategoryID == ReferenceFrameData.UICategoryIWAND               ||
                          uiCategoryID == ReferenceFrameData.UICategoryRemoteControl))
                    {
                        var category = new NameIDPair(iRFM.GetUICategoryName(uiCategoryID), uiCategoryID);
                        userDefinedCategories.Add(category);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return userDefinedCategories;
        }
        /// <summary>
        /// Pairs every category ID the manager holds with its name, built-in ones included.
        /// NameAlreadyExists splits this list into reserved entries (ID zero or below) and user
        /// entries (ID above zero).
        /// </summary>
        public static List<NameIDPair> GetAllCategoryNameUIDList(IReferenceFrameManager iRFM)
        {
            var allCategoriesList = new List<NameIDPair>();

            try
            {
                var allCategories = iRFM.GetAllUICategories();

                foreach (var id in allCategories)
                {
                    var uiCategoryID = (int)id;

                    var category = new NameIDPair(iRFM.GetUICategoryName(uiCategoryID), uiCategoryID);
                    allCategoriesList.Add(category);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return allCategoriesList;
        }
        /// <summary>
        /// Keeps only the Discovered, IWAND and RemoteControl categories, in the order the manager
        /// returns them.
        /// </summary>
        public static List<NameIDPair> GetPredefinedCategoryNameUIDList(IReferenceFrameManager iRFM)
        {
            var predefinedCategoriesList = new List<NameIDPair>();

            try
            {
                var allCategories = iRFM.GetAllUICategories();

                foreach (var id in allCategories)
                {
                    var UICategoryID = (int)id;

                    if (UICategoryID == ReferenceFrameData.UICategoryDiscovered    ||
                        UICategoryID == ReferenceFrameData.UICategoryIWAND         ||
                        UICategoryID == ReferenceFrameData.UICategoryRemoteControl)
                    {
                        var category = new NameIDPair(iRFM.GetUICategoryName(UICategoryID), UICategoryID);
                        predefinedCategoriesList.Add(category);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return predefinedCategoriesList;
        }
        /// <summary>
        /// Returns one more than the largest existing category ID; for example, IDs 0, 3 and 7 give
        /// 8. Because the scan starts from -9999, an empty list yields -9998, and an exception
        /// before the increment returns -9999 unchanged.
        /// </summary>
        public static long GetNextAvailableUICategoryID(IReferenceFrameManager iRFM)
        {
            var maxID = (long) -9999;
            try
            {
                var categories = iRFM.GetAllUICategories();

                foreach (var id in categories)
                {
                    if (maxID < id)
                    {
                        maxID = id;
                    }
                }
                maxID++;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return maxID;
        }
        /// <summary>
        /// Rebuilds the user-defined list on every call and matches using NameIDPair's == operator.
        /// The result therefore follows whatever equality that type defines.
        /// </summary>
        public static bool IsUserDefinedUICategory(IReferenceFrameManager iRFM, NameIDPair uiCategory)
        {
            var userCategory = false;

            try
            {
                var categories = GetUserDefinedCategoryNameUIDList(iRFM);
                foreach (var cat in categories)
                {
                    if (uiCategory == cat)
                    {
                        userCategory = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return userCategory;
        }
        /// <summary>
        /// Rebuilds the three-entry predefined list on every call and matches it with NameIDPair's
        /// == operator, as IsUserDefinedUICategory does.
        /// </summary>
        public static bool IsPreDefinedUICategory(IReferenceFrameManager iRFM, NameIDPair uiCategory)
        {
            bool preDefined = false;

            try
            {
                var categories = GetPredefinedCategoryNameUIDList(iRFM);
                foreach (var cat in categories)
                {
                    if (uiCategory == cat)
                    {
                        preDefined = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return preDefined;
        }
        
        /// <summary>
        /// Decides whether sName is unusable as a new group name and, if so, sets sReason for
        /// display. The checks run in a fixed order and stop at the first hit: reserved categories
        /// (ID zero or below) whose name appears anywhere in sName, then user categories equal to
        /// sName ignoring case, then the mobile name as a substring, then array or vehicle frame
        /// names equal to sName, then fixed words. sName must not be null, because it is
        /// upper-cased before the try block.
        /// </summary>
        public static bool NameAlreadyExists(IReferenceFrameManager iRFM, string sName, out string sReason)
        {
            bool bAlreadyExists         = false;
            sReason                     = String.Empty;
            // Upper-casing once lets the Contains checks below act case-insensitively, since each
            // name they look for is also upper-cased or already capitals.
            sName                       = sName.ToUpper();
            try
            {
                var allCategoriesList = GetAllCategoryNameUIDList(iRFM);

                if (allCategoriesList != null)
                {
                    foreach (var cat in allCategoriesList)
                    {
                        // This is a substring test rather than an equality test: if a reserved
                        // category were named "Spare", then "Spare 2" would also be rejected.
                        if (cat.ID <= 0 && cat.Name != null && sName.Contains(cat.Name.ToUpper()))
                        {
                            bAlreadyExists = true;
                            sReason = "That is too similar to the reserved \"" + cat.Name + "\" category.";
                            break;
                        }
                    }

                    if (!bAlreadyExists)
                    {
                        foreach (var cat in allCategoriesList)
                        {
                            if (cat.ID > 0 && (string.Compare(sName, cat.Name, true) == 0))
                            {
                                bAlreadyExists = true;
                                sReason = "That user defined category name already exists.";
                                break;
                            }
                        }
                    }

                    if (!bAlreadyExists && sName.Contains(ReferenceFrameData.UINameMobile.ToUpper()))
                    {
                        bAlreadyExists = true;
                        sReason = "That is too similar to the reserved \"" + ReferenceFrameData.UINameMobile + "\" category.";
                    }

                    if (!bAlreadyExists)
                    {
                        // Only vehicle and array frames are checked here, and their names must
                        // match exactly apart from case. A name that merely contains a vehicle
                        // name passes this step.
                        foreach (var uid in iRFM.GetAllReferenceFrames())
                        {
                            if (uid is VehicleReferenceFrameUID || uid is ArrayReferenceFrameUID)
                            {
                                if (string.Compare(iRFM.GetReferenceFrame(uid).GetName(), sName, true) == 0)
                                {
                                    bAlreadyExists = true;
                                    sReason = "Vehicle or Array names can not be used.";
                                    break;
                                }
                            }
                        }
                    }

                    if (!bAlreadyExists)
                    {
                        // These are plain substring tests on the upper-cased name, so words that
                        // only contain a keyword are rejected too. For example, "Approved"
                        // contains "ROV" and "Bright" contains "RIG".
                        if (sName.Contains("ARRAY")     ||
                            sName.Contains("SHIP")      ||
                            sName.Contains("STRUCTURE") ||
                            sName.Contains("ROV")       ||
                            sName.Contains("RIG")       ||
                            sName.Contains("WAYPOINT"))
                        {
                            bAlreadyExists = true;
                            sReason = "That is too similar to a reserved system name";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bAlreadyExists = true;
                sReason = "That name could not be checked.";
            }
            return bAlreadyExists;
        }
        /// <summary>
        /// Scans every reference frame UID for an ArrayReferenceFrameUID whose Value equals id.
        /// Unlike most methods here it has no try/catch, so manager exceptions reach the caller.
        /// </summary>
        public static bool IsAnArrayUID(IReferenceFrameManager iRFM, long id)
        {
            var arrayUID = false;

            var categories = iRFM.GetAllReferenceFrames();
            foreach (var uid in categories)
            {
                if (uid is ArrayReferenceFrameUID && uid.Value == id)
                {
                    arrayUID = true;
                    break;
                }
            }
            return arrayUID;
        }
        /// <summary>
        /// Vehicle counterpart of IsAnArrayUID, with the same linear scan and no exception
        /// handling.
        /// </summary>
        public static bool IsAVehicleUID(IReferenceFrameManager iRFM, long id)
        {
            var vehicleUID = false;

            var categories = iRFM.GetAllReferenceFrames();
            foreach (var uid in categories)
            {
                if (uid is VehicleReferenceFrameUID && uid.Value == id)
                {
                    vehicleUID = true;
                    break;
                }
            }
            return vehicleUID;
        }

        /// <summary>
        /// True when the beacon's frame has no parent and a category other than the
        /// deployment-defined one, meaning a mobile beacon placed in a user or predefined group. A
        /// missing frame gives false, and exceptions are not caught.
        /// </summary>
        public static bool IsUserDefinedMobileUID(IReferenceFrameManager iRFM, BeaconDeviceUID beaconUID)
        {
            var userDefinedMobile = false;

            var iRF = iRFM.GetReferenceFrame(beaconUID);
            if (iRF != null)
            {
                var uiCategoryID = iRF.GetUICategory();

                if (iRF.GetUICategory() != ReferenceFrameData.UICategoryDefinedByDeployment && iRF.GetParentUID() == null)
                {
                    userDefinedMobile = true;
                }
            }
            return userDefinedMobile;
        }
    }
}
