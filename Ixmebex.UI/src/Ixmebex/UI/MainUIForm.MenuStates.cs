/*
 * Decides which main menu entries and their paired toolbar buttons are shown, using per-variant
 * defaults or saved XML states, both filtered through a per-identifier licence decision.
 * RestoreMenuState is the entry point. When the saved variant or licence settings hash no longer
 * matches, or a restore is forced, it applies defaults, then tidies separators, then saves;
 * otherwise it replays the saved elements. Items are always found by the FixedIdentifier in their
 * FormsMenuData tag, searching the menu bar depth first. Nearly every method catches and logs its
 * own exceptions, so a failure leaves the menu partly updated rather than stopping the form. A
 * separate routine checks the registry DPI value and may end the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Xml;

using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Scheduler;
using Microsoft.Win32;
using Ixmebex.Security;
using Ixmebex.Helpers;


namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        /// <summary>
        /// Walks the drop-down items of the given entry and builds one element per item tagged with
        /// FormsMenuData, named after the item's Name, with Type, ID and Visible attributes,
        /// appending each to the flat elementList. Untagged items are skipped together with their
        /// whole subtree. An exception, such as an item Name that is not a valid XML element name,
        /// is logged and ends the walk at that level, keeping the elements already added.
        /// </summary>
        private void SaveSubMenuStatesToXML(ref XmlDocument doc, List<XmlElement> elementList, ref ToolStripMenuItem menuItemWithChildrenToAdd)
        {
            try
            {
                foreach (ToolStripItem di in menuItemWithChildrenToAdd.DropDownItems)
                {
                    ToolStripMenuItem mi = di as ToolStripMenuItem;
                    ToolStripSeparator ts = di as ToolStripSeparator;
                    FormsMenuData fmd = di.Tag as FormsMenuData;

                    if (fmd != null)
                    {
                        XmlElement element = null;

                        if (mi != null)
                        {
                            element = doc.CreateElement(di.Name);

                            XMLHelper.SaveAttribute(ref doc, ref element, "Type", "MENU_ITEM");
                            XMLHelper.SaveAttribute(ref doc, ref element, "ID", fmd.FixedIdentifier);
                            // Available is read instead of Visible because Visible reads false
                            // whenever the parent drop-down is closed, while Available holds the
                            // item's own setting.
                            XMLHelper.SaveAttribute(ref doc, ref element, "Visible", mi.Available);

                            if (mi.DropDownItems != null && mi.DropDownItems.Count > 0)
                            {
                                // The recursion appends the children before this item's own
                                // element is added below, so in the list a parent always follows
                                // its descendants.
                                SaveSubMenuStatesToXML(ref doc, elementList, ref mi);
                            }
                        }
                        else if (ts != null)
                        {
                            element = doc.CreateElement(di.Name);

                            XMLHelper.SaveAttribute(ref doc, ref element, "Type", "SEPARATOR");
                            XMLHelper.SaveAttribute(ref doc, ref element, "ID", fmd.FixedIdentifier);
                            XMLHelper.SaveAttribute(ref doc, ref element, "Visible", ts.Available);
                        }

                        if (element != null)
                        {
                            elementList.Add(element);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        // Returns the item, if it exist in the menu.
        private ToolStripItem FindToolStripItemByFixedIdentifier(string sFixedIdentifier)
        {
            ToolStripItem item = null;

            try
            {
                // Each tagged top-level item is checked itself before its drop-down is searched,
                // so the first match in depth-first order wins and any later item with the same
                // identifier is never returned. Untagged top-level items are skipped with
                // everything under them. The result is null when nothing matches or an exception
                // is logged.
                for (int i = 0; i < m_MenuBar.Items.Count; ++i)
                {
                    ToolStripItem mi = m_MenuBar.Items[i];
                    FormsMenuData fmd = mi.Tag as FormsMenuData;

                    if (fmd != null)
                    {
                        if (fmd.FixedIdentifier == sFixedIdentifier)
                        {
                            item = mi;
                        }
                        else
                        {
                            if (mi is ToolStripMenuItem)
                            {
                                item = FindToolStripItemByFixedIdentifier(mi as ToolStripMenuItem, sFixedIdentifier);
                            }
                        }

                        if (item != null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return item;
        }

        // Recursively descend, and return the item, if it exist in the menu.
        private ToolStripItem FindToolStripItemByFixedIdentifier(ToolStripMenuItem parentMenuItem, string sFixedIdentifier)
        {
            ToolStripItem item = null;

            try
            {
                if (parentMenuItem.DropDownItems != null)
                {
                    try
                    {
                        for (int i = 0; i < parentMenuItem.DropDownItems.Count; ++i)
                        {
                            // Only the tag is compared, so separators can match too, but only
                            // ToolStripMenuItem entries are descended into.
                            ToolStripItem mi = parentMenuItem.DropDownItems[i];
                            FormsMenuData fmd = mi.Tag as FormsMenuData;

                            if (fmd != null)
                            {
                                if (fmd.FixedIdentifier == sFixedIdentifier)
                                {
                                    item = mi;
                                }
                                else
                                {
                                    if (mi is ToolStripMenuItem)
                                    {
                                        item = FindToolStripItemByFixedIdentifier(mi as ToolStripMenuItem, sFixedIdentifier);
                                    }
                                }

                                if (item != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return item;
        }


        /// <summary>
        /// When the licence is valid, the identifier picks the decision: the job-management group
        /// follows multiple-job support, SAVE_JOB and any unlisted identifier are always enabled,
        /// and the rest follow their own capability check. When the licence is not valid, the saved
        /// option is returned unchanged. Callers AND the result with that same option, and X &amp;
        /// X equals X, so their combination then reduces to the saved setting alone.
        /// </summary>
        private Option DonglesDecisionOnVisibility(string sFixedMenuIdentifier, Option eUIPersistenceVisibility)
        {
            // This starting value is overwritten on every path below.
            Option eDongleOption = Option.Hidden;

            if (ProductSettings.IsDongleValid)
            {
                switch (sFixedMenuIdentifier)
                {
                    case "NEW_JOB":
                    case "OPEN_JOB":
                    case "SAVE_JOB_AS":
                    case "SAVE_JOB_AS_TEMPLATE":
                    case "JOB_IMPORT":
                    case "JOB_EXPORT":
                        {
                            eDongleOption = (ProductSettings.SupportsMultipleJobs()) ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "SAVE_JOB":
                        {
                            eDongleOption = Option.Visible;
                            break;
                        }

                    case "DR_BECOME_MASTER":
                        {
                            eDongleOption = (ProductSettings.SupportsDualRedundancy()) ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "OVERRIDE_UI_LOCK":
                        {
                            eDongleOption = ProductSettings.IsJobLockingEnforcedDuringTracking ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "ARRAY_PLANNER":
                        {
                            eDongleOption = ProductSettings.SupportsArrayPlanner() ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "SENSOR_MONITORING":
                        {
                            eDongleOption = ProductSettings.SupportsBeaconSensorMonitoring() ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "MRAMS":
                        {
                            eDongleOption = ProductSettings.SupportsMRAMS() ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "ERA":
                        {
                            eDongleOption = ProductSettings.SupportsERA ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "RISER_PROFILING":
                        {
                            eDongleOption = ProductSettings.SupportsRiserProfiling() ? Option.Visible : Option.Hidden;
                            break;
                        }

                    // These two cases are inverted: the entry is enabled unless IsRanger2Micro()
                    // returns true.
                    case "CASIUS":
                        {
                            eDongleOption = (ProductSettings.IsRanger2Micro()) ? Option.Hidden : Option.Visible;
                            break;
                        }
                    case "GEODESY":
                        {
                            eDongleOption = ProductSettings.SupportsGeodesy() ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "BACKDROP_OPTIONS":
                        {
                            eDongleOption = ProductSettings.SupportsBackdrops ? Option.Visible : Option.Hidden;
                            break;
                        }

                    case "TRANSCEIVER_ADMITTANCE_TEST":
                        {
                            eDongleOption = (ProductSettings.IsRanger2Micro()) ? Option.Hidden : Option.Visible;
                            break;
                        }

                    default:
                        {
                            eDongleOption = Option.Visible;
                            break;
                        }
                }
            }
            else
            {
                // For example, with an invalid licence and a saved eDisableMenu, the caller gets
                // eDisableMenu back and its AND stays eDisableMenu.
                eDongleOption = eUIPersistenceVisibility;
            }

            return eDongleOption;
        }

        /// <summary>
        /// Defaults are reapplied when any of these hold: the saved variant is Undefined, it
        /// differs from the current licence type, the licence is invalid, bForceRestore is true, or
        /// the saved settings hash differs from the current one. Otherwise the saved XML states are
        /// replayed. For example, a saved Undefined variant always leads to the defaults path, even
        /// with a matching hash.
        /// </summary>
        private void RestoreMenuState(bool bForceRestore = false)
        {
            try
            {
                Ixmebex.Security.eDeNovoProductType eProductVariant = m_UIPersistence.GetDefaultedMenuProductVariant();
                int iCurrentDongleSettingsHashCode = m_UIPersistence.GetDongleSettingsHashCode();

                // An invalid licence alone forces this branch, so without a valid licence the
                // saved XML is only reached when GetMenuDefaults returns null.
                if (eProductVariant == Ixmebex.Security.eDeNovoProductType.Undefined || eProductVariant != ProductSettings.DeNovoType || !ProductSettings.IsDongleValid || bForceRestore || iCurrentDongleSettingsHashCode != ProductSettings.GetDeNovoDongleSettingsHashCode())
                {
                    Ixmebex.Security.eDeNovoProductType eDongle = ProductSettings.DeNovoType;

                    // Without a valid licence, the defaults for Undefined are used regardless of
                    // the type the licence reports.
                    if (!ProductSettings.IsDongleValid)
                    {
                        eDongle = Ixmebex.Security.eDeNovoProductType.Undefined;                        
                    }


                    ProductVariantMenuDefaults pvmd = GetMenuDefaults(eDongle);                    

                    if (pvmd != null)
                    {
                        // Get rules, apply them to each menu item.
                        foreach (MenuDefault md in pvmd.MenuDefaults)
                        {
                            // The default's own item only supplies the identifier; the live item
                            // is looked up again, so defaults for entries not present in the menu
                            // are ignored.
                            FormsMenuData fmd = md.MenuItem.Tag as FormsMenuData;

                            if (fmd != null)
                            {
                                ToolStripItem mi = FindToolStripItemByFixedIdentifier(fmd.FixedIdentifier);

                                if (mi != null)
                                {
                                    Option eDongleDecision = DonglesDecisionOnVisibility(fmd.FixedIdentifier, md.Visible);

                                    // Hide if one of them is hidden
                                    if ((eDongleDecision & md.Visible) == Option.Visible)
                                    {
                                        if (fmd.AssociatedButton != null)
                                        {
                                            // The toolbar button always mirrors its menu item, so
                                            // hiding a licensed-off entry also removes its
                                            // shortcut.
                                            fmd.AssociatedButton.Visible = true;
                                        }
                                        mi.Visible = true;
                                    }
                                    else
                                    {
                                        if (fmd.AssociatedButton != null)
                                        {
                                            fmd.AssociatedButton.Visible = false;
                                        }
                                        mi.Visible = false;
                                    }

                                    // if the dingle says don't edit, don't even load the setting from persistence, just pre-emtivly disable.
                                    if (eDongleDecision == Option.Hidden)
                                    {
                                        // IsEditable is only ever cleared here, never set back to
                                        // true, so once the licence disables an entry it stays
                                        // locked for the lifetime of its FormsMenuData.
                                        fmd.IsEditable = false;
                                    }
                                }
                            }
                        }

                        // Separators are tidied only after every item's visibility is settled,
                        // because their rules depend on which neighbours are Available. Saving
                        // comes last so it captures that final state.
                        ShowHideSeparators();

                        SaveMenuStates();
                    }
                    else
                    {
                        // There are no menu defaults our product variant.
                        LoadMenuStatesFromUIPersistenceXML();
                    }
                }
                else
                {
                    // The saved variant and hash match the current licence, so the stored states
                    // are replayed instead of the defaults.
                    LoadMenuStatesFromUIPersistenceXML();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Replays saved elements in list order, finding each live item by its ID attribute and
        /// ignoring IDs no longer in the menu. A missing Visible attribute counts as visible. For
        /// menu items the saved value is combined with the licence decision and copied to the
        /// toolbar button. Separators take the saved value directly. An exception is logged and
        /// stops the replay, leaving earlier items applied.
        /// </summary>
        private void LoadMenuStatesFromUIPersistenceXML()
        {
            try
            {
                // Stores the list of XMLElements.
                List<XmlElement> xmlElements = m_UIPersistence.GetMainUIMenuElements();

                // Do the restoration
                for (int i = 0; i < xmlElements.Count; ++i)
                {
                    XmlElement element = xmlElements[i];

                    string sID = XMLHelper.LoadAttribute(element, "ID", "");

                    ToolStripItem menuItemInXml = FindToolStripItemByFixedIdentifier(sID);

                    if (menuItemInXml != null)
                    {
                        ToolStripMenuItem mdItem = menuItemInXml as ToolStripMenuItem;
                        ToolStripSeparator sepItem = menuItemInXml as ToolStripSeparator;
                        
                        string sType = XMLHelper.LoadAttribute(element, "Type", "");
                        bool bVisible = XMLHelper.LoadAttribute(element, "Visible", true);

                        // Donlge Encoded Decisions
                        if (mdItem != null)
                        {
                            FormsMenuData fmdData = mdItem.Tag as FormsMenuData;

                            Option uiPersistenceVisibility = bVisible ? Option.Visible : Option.Hidden;

                            Option eDongleDecision = DonglesDecisionOnVisibility(sID, uiPersistenceVisibility);
                            // With an invalid licence the decision equals the saved option, so
                            // bVisible keeps the saved value.
                            bVisible = (eDongleDecision & uiPersistenceVisibility) == Option.Visible;      // Donlges just override UIPersistence, hard restriction.
                           
                            if(eDongleDecision == Option.Hidden)
                            {
                                // fmdData is read from the item's tag; the lookup above only
                                // succeeds for tagged items, because matching goes through
                                // FormsMenuData.
                                fmdData.IsEditable = false;
                            }

                            if (fmdData.AssociatedButton != null)
                            {
                                fmdData.AssociatedButton.Visible = bVisible;
                            }
                        }

                        // Visibility is applied only when the saved Type matches the live item's
                        // kind; on a mismatch the item keeps its current visibility, though a menu
                        // item's button was already updated above.
                        if (mdItem != null && sType == "MENU_ITEM")
                        {
                            menuItemInXml.Visible = bVisible;
                        }
                        else if (sepItem != null && sType == "SEPARATOR")
                        {
                            menuItemInXml.Visible = bVisible;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns a snapshot of the Available items in their original order. Later visibility
        /// changes made by the caller do not update the list. After an exception it holds the items
        /// gathered up to that point.
        /// </summary>
        private List<ToolStripItem> GetListOfVisibleMenuItems(ToolStripItemCollection menuDropDownItems)
        {
            List<ToolStripItem> listOfVisibleMenuItems = new List<ToolStripItem>();

            try
            {
                for (int i = 0; i < menuDropDownItems.Count; ++i)
                {
                    ToolStripItem mi = menuDropDownItems[i];
                    if (mi.Available)
                    {
                        listOfVisibleMenuItems.Add(mi);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }

            return listOfVisibleMenuItems;
        }

        /// <summary>
        /// Tidies one drop-down in three passes, then recurses into submenus. The first pass walks
        /// the visible snapshot: of two adjacent visible separators the first is hidden and the
        /// second shown, and a separator after a non-separator is shown. The second pass hides a
        /// separator left as the only visible item. The third pass walks all items and re-shows a
        /// separator that sits directly between two Available menu items.
        /// </summary>
        private void ShowHideSeparators(ToolStripMenuItem mi)
        {
            try
            {
                List<ToolStripItem> visibleMenuItems = GetListOfVisibleMenuItems(mi.DropDownItems);

                for (int vmisub = 0; vmisub < visibleMenuItems.Count;++vmisub)
                {
                    // Worked example, with A, Sep1, Sep2 and B all visible. At index 0, Sep1
                    // follows A and is shown. At index 1, Sep1 is followed by Sep2, so Sep1 is
                    // hidden and Sep2 shown. At index 2 nothing changes, leaving A, Sep2, B.
                    ToolStripItem current = visibleMenuItems[vmisub];
                    ToolStripItem next = null;

                    if (vmisub < visibleMenuItems.Count - 1)
                    {
                        next = visibleMenuItems[vmisub + 1];
                    }

                    ToolStripMenuItem itemMenu = current as ToolStripMenuItem;
                    ToolStripSeparator itemSeparator = current as ToolStripSeparator;

                    ToolStripMenuItem nextMenu = next as ToolStripMenuItem;
                    ToolStripSeparator nextSeparator = next as ToolStripSeparator;

                    if (itemSeparator != null)
                    {
                        if (nextSeparator != null)
                        {
                            // Hide the separator, this fixes the preceeding 2 separators issue.
                            itemSeparator.Visible = false;

                            // Show the next separator, to show it.
                            nextSeparator.Visible = true;
                        }
                    }                    
                    else if(nextSeparator != null)
                    {
                        nextSeparator.Visible = true;
                    }




                    if (itemMenu != null)
                    {                        
                        if(itemMenu.DropDownItems != null && itemMenu.DropDownItems.Count > 0)
                        {
                            ShowHideSeparators(itemMenu);
                        }
                    }

                    if( vmisub == mi.DropDownItems.Count - 2)
                    {
                        if(nextMenu != null)
                        {
                            if(nextMenu.DropDownItems != null && nextMenu.DropDownItems.Count > 0)
                            {
                                ShowHideSeparators(nextMenu);
                            }
                        }
                    }
                }

                // The list is rebuilt because the first pass may have hidden separators, so the
                // earlier snapshot is stale.
                List<ToolStripItem> lastList = GetListOfVisibleMenuItems(mi.DropDownItems);

                if(lastList.Count == 1 && lastList[0] is ToolStripSeparator)
                {
                    lastList[0].Visible = false;
                }

                // Neighbours are taken from the full collection, so a hidden item between a menu
                // item and a separator stops the re-show. For example, A, Sep, hidden X, B leaves
                // Sep as it was.
                for (int vmisub = 0; vmisub < mi.DropDownItems.Count; ++vmisub)
                {
                    ToolStripItem current = mi.DropDownItems[vmisub];
                    ToolStripItem next = null;
                    ToolStripItem nextnext = null;

                    if (vmisub < mi.DropDownItems.Count - 1)
                    {
                        next = mi.DropDownItems[vmisub + 1];
                    }

                    if (vmisub < mi.DropDownItems.Count - 2)
                    {
                        nextnext = mi.DropDownItems[vmisub + 2];
                    }
                 
                    ToolStripMenuItem currentMenu = current as ToolStripMenuItem;
                    ToolStripSeparator nextSeparator = next as ToolStripSeparator;

                    ToolStripMenuItem nextNextMenu = nextnext as ToolStripMenuItem;

                    if (currentMenu != null && currentMenu.Available && nextSeparator != null && nextNextMenu != null && nextNextMenu.Available)
                    {
                        nextSeparator.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Each top-level entry goes to the overload, which tidies its drop-down and every nested
        /// one below it.
        /// </summary>
        public void ShowHideSeparators()
        {
            try
            {
                foreach (ToolStripItem itemBase in m_MenuBar.Items)
                {
                    ToolStripMenuItem mi = itemBase as ToolStripMenuItem;

                    ShowHideSeparators(mi);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
        
        public ITimeProvider TimeProvider
        {
            get { return m_TimeProvider; }
        }

        public ReferenceFrameUID TextCurrentlySubscribedToFrameOfReference
        {
            get { return m_TextCurrentlySubscribedToFrameOfReference; }
        }

        public AlarmButtonForm AlarmButton
        {
            get { return m_AlarmButton; }
        }

        /// <summary>
        /// Returns true only when the process has the same Id as the running one.
        /// </summary>
        private bool IsProcessThisProcess(Process p)
        {
            if (p.Id != Process.GetCurrentProcess().Id)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// For demos the DPI must be set to 96.
        /// </summary>
        private void CheckAndSetDisplayDPI()
        {
            try
            {
                RegistryKey rk;

                // The registry view is chosen to match the operating system's bitness.
                if (Environment.Is64BitOperatingSystem)
                {
                    rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                }
                else
                {
                    rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
                }

                // The key is opened writable so the value can be changed below; if it is missing,
                // nothing happens.
                RegistryKey rkDesktop = rk.OpenSubKey(@"Control Panel\Desktop", true);

                if (rkDesktop != null)
                {
                    // LogPixels is compared as text, so a DWORD of 96 reads as "96". A missing
                    // value means no prompt.
                    object oDisplayDPI = rkDesktop.GetValue("LogPixels");

                    if (oDisplayDPI != null)
                    {
                        string sDisplayDPI = oDisplayDPI.ToString();

                        if (sDisplayDPI != "96")
                        {
                            string sPrompt = "Your current screen DPI is set to "
                                            + sDisplayDPI
                                            + ", however this application is designed to work at 96 DPI.\r\n"
                                            + "Leaving the DPI at the current setting will cause problems with parts of the user interface.\r\n\r\n"
                                            + "Would you like to set the DPI to 96?";
                            // On Yes, 96 is written as a DWORD and the user is told to log off.
                            // The process is then killed at once, so the form's closing code does
                            // not run.
                            if (MessageForm.ShowDialog(sPrompt, MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                rkDesktop.SetValue("LogPixels", 96, RegistryValueKind.DWord);
                                MessageForm.ShowDialog("You must now log-off, and log-on again for the changes to take effect.");

                                Process.GetCurrentProcess().Kill();
                            }
                            else
                            {
                                // On No, only a warning is logged and the program carries on at
                                // the current DPI. Nothing records the refusal, so the prompt
                                // returns every time this runs.
                                Ixmebex.Helpers.WindowsEvent.Log("The user has been asked to set the screen DPI to 96, but has purposely left it at " + sDisplayDPI + ".", EventLogEntryType.Warning);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures such as being refused write access to the key are logged, and startup
                // continues without a prompt.
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
    }
}
