/*
 * Walks mixed Windows Forms and WPF control trees to apply edit-tracking operations to unit-aware
 * controls. The Windows Forms methods recurse through each ControlCollection and act on any
 * ElementHost whose Child is a ProteusCombo. The WPF methods all route a Mode value through
 * PerformActionOnUnitAwareControlRecursively, which descends only through ContentControl content
 * and Panel children. The class holds no state. A delegate subscribed through one Subscribe method
 * has to be removed through the matching UnSubscribe method using an equal delegate, or the
 * controls keep calling it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Ixmebex.UI.Helpers
{
    public static class UACHelper
    {

        #region "ProteusCombo Related Methods"

        /// <summary>
        /// Adds del to the change event of every hosted combo at any depth. A host that holds a
        /// combo is not searched further. Calling this twice subscribes twice, so the handler then
        /// runs twice per change.
        /// </summary>
        public static void SubscribeToProteusComboChanges(System.Windows.Forms.Control.ControlCollection controls, UI.Interfaces.UACChangeDelegate2 del)
        {
            foreach (System.Windows.Forms.Control ctl in controls)
            {
                ElementHost elementHost = ctl as System.Windows.Forms.Integration.ElementHost;
                if (elementHost != null && elementHost.Child is Ixmebex.UI.Controls.Simple.ProteusCombo)
                {
                    (elementHost.Child as Ixmebex.UI.Controls.Simple.ProteusCombo).UACChangeEvent += del;
                }
                else
                {
                    // Only controls that are not combo hosts are descended into, which also covers
                    // ordinary containers such as panels and group boxes.
                    SubscribeToProteusComboChanges(ctl.Controls, del);
                }
            }
        }

        /// <summary>
        /// Removal matches by delegate equality, so passing a delegate that was never added leaves
        /// each event unchanged.
        /// </summary>
        public static void UnSubscribeToProteusComboChanges(System.Windows.Forms.Control.ControlCollection controls, UI.Interfaces.UACChangeDelegate2 del)
        {
            foreach (System.Windows.Forms.Control ctl in controls)
            {
                ElementHost elementHost = ctl as ElementHost;
                if (elementHost != null && elementHost.Child is Ixmebex.UI.Controls.Simple.ProteusCombo)
                {
                    (elementHost.Child as Ixmebex.UI.Controls.Simple.ProteusCombo).UACChangeEvent -= del;
                }
                else
                {
                    UnSubscribeToProteusComboChanges(ctl.Controls, del);
                }
            }
        }

        /// <summary>
        /// Returns true if any visible Windows Forms unit-aware control or any visible hosted
        /// combo, at any depth, has UserModified set. Containers whose Visible is false are not
        /// searched, so edits under a hidden panel do not count.
        /// </summary>
        public static bool HasAtLeastOneProteusComboChanged(System.Windows.Forms.Control.ControlCollection controls)
        {
            bool retVal = false;
            foreach (System.Windows.Forms.Control ctl in controls)
            {
                // A modified unit-aware Windows Forms control ends the scan at once.
                if (ctl.Visible && ctl is UIControls.IUnitAwareControl && (ctl as UIControls.IUnitAwareControl).UserModified == true)
                {
                    retVal = true;
                    break;
                }
                ElementHost elementHost = ctl as ElementHost;
                if (elementHost != null && elementHost.Child is Ixmebex.UI.Controls.Simple.ProteusCombo)
                {
                    Ixmebex.UI.Controls.Simple.ProteusCombo wpfPC = (elementHost.Child as Ixmebex.UI.Controls.Simple.ProteusCombo);
                    // The hosted combo's own IsVisible is tested, not the host's Visible. The loop
                    // goes on after a match, but retVal stays true, so the result is the same.
                    if (wpfPC.IsVisible && wpfPC.UserModified == true)
                    {
                        retVal = true;
                    }
                }
                else if (ctl.Visible && HasAtLeastOneProteusComboChanged(ctl.Controls))
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Unlike the subscribe walk, this one recurses into the children of every control, combo
        /// hosts included.
        /// </summary>
        public static void ClearProteusComboUserModified(System.Windows.Forms.Control.ControlCollection controls)
        {
            if (controls == null)
                return;

            foreach (System.Windows.Forms.Control ctl in controls)
            {
                ElementHost elementHost = ctl as System.Windows.Forms.Integration.ElementHost;
                if (elementHost != null && elementHost.Child is Ixmebex.UI.Controls.Simple.ProteusCombo)
                {
                    (elementHost.Child as Ixmebex.UI.Controls.Simple.ProteusCombo).UserModified = false;
                }
                ClearProteusComboUserModified(ctl.Controls);
            }
        }
        /// <summary>
        /// Calls UndoModification on every hosted combo at any depth. What gets restored is decided
        /// by the combo itself.
        /// </summary>
        public static void UndoModifictation_ProteusCombo(System.Windows.Forms.Control.ControlCollection controls)
        {
            if (controls == null) return;
            foreach (System.Windows.Forms.Control ctl in controls)
            {
                ElementHost elementHost = ctl as System.Windows.Forms.Integration.ElementHost;
                if (elementHost != null && elementHost.Child is Ixmebex.UI.Controls.Simple.ProteusCombo)
                {
                    (elementHost.Child as Ixmebex.UI.Controls.Simple.ProteusCombo).UndoModification();
                }
                UndoModifictation_ProteusCombo(ctl.Controls);
            }
        }
        /// <summary>
        /// Forwards colorScheme unchanged to every hosted combo at any depth, and recurses into all
        /// children the same way the clear and undo walks do.
        /// </summary>
        public static void SetProteusComboColours(System.Windows.Forms.Control.ControlCollection controls, int colorScheme)
        {
            if (controls == null) return;
            foreach (System.Windows.Forms.Control ctl in controls)
            {
                if (ctl is ElementHost)
                {
                    ElementHost eh = (ctl as System.Windows.Forms.Integration.ElementHost);
                    if (eh.Child is Ixmebex.UI.Controls.Simple.ProteusCombo)
                    {
                        (eh.Child as Ixmebex.UI.Controls.Simple.ProteusCombo).ColorScheme = colorScheme;
                    }
                }
                SetProteusComboColours(ctl.Controls, colorScheme);
            }
        }
        #endregion
        #region "Wpf Toplevel contained control - Recursive Methods"
        public static void SubscribeToUnitAwareControlChanges(System.Windows.UIElement topLevelElement, UI.Interfaces.UACChangeDelegate2 del)
        {
            PerformActionOnUnitAwareControlRecursively(Mode.Subscribe, topLevelElement, del);
        }
        public static void UnSubscribeToUnitAwareControlChanges(System.Windows.UIElement topLevelElement, UI.Interfaces.UACChangeDelegate2 del)
        {
            PerformActionOnUnitAwareControlRecursively(Mode.UnSubscribe, topLevelElement, del);
        }
        /// <summary>
        /// Clears UserModified on every unit-aware control, whether or not it highlights
        /// modifications.
        /// </summary>
        public static void ClearUserModified(System.Windows.UIElement topLevelElement)
        {
            PerformActionOnUnitAwareControlRecursively(Mode.ClearUserModifiedState, topLevelElement, null);
        }
        /// <summary>
        /// Only controls with HighlightOnUserModified set are undone. This is the same filter that
        /// IsAtLeastOneUnitAwareControlModified applies.
        /// </summary>
        public static void UndoModification(System.Windows.UIElement topLevelElement)
        {
            PerformActionOnUnitAwareControlRecursively(Mode.UndoModification, topLevelElement, null);
        }

        /// <summary>
        /// bDisable is passed boxed, and the IsDisabled branch stores its inverse in IsEnabled. For
        /// example, true disables the control.
        /// </summary>
        public static void Disable(System.Windows.UIElement topLevelElement, bool bDisable)
        {
            PerformActionOnUnitAwareControlRecursively(Mode.IsDisabled, topLevelElement, bDisable);
        }
        public static void ReadOnly(System.Windows.UIElement topLevelElement, bool bReadOnly)
        {
            PerformActionOnUnitAwareControlRecursively(Mode.IsReadOnly, topLevelElement, bReadOnly);
        }

        /// <summary>
        /// Searches depth-first and stops at the first control that is both UserModified and
        /// HighlightOnUserModified. An unmodified unit-aware control is still searched for modified
        /// children. Exceptions are logged, and the result found so far is returned.
        /// </summary>
        public static bool IsAtLeastOneUnitAwareControlModified(System.Windows.UIElement topLevelElement)
        {
            if (topLevelElement == null)
                return false;

            bool retVal = false;
            try
            {
                UI.Interfaces.IUnitAwareControl2 control = topLevelElement as UI.Interfaces.IUnitAwareControl2;
                if (control != null && control.UserModified == true && control.HighlightOnUserModified == true)
                {
                    retVal = true;
                }

                #region Recurse down into child hierarchy

                if (!retVal)
                {
                    // Only these two container kinds are followed. A control placed inside any
                    // other element, such as a Border or an ItemsControl, is not reached.
                    System.Windows.Controls.ContentControl cc = topLevelElement as ContentControl;
                    System.Windows.Controls.Panel p = topLevelElement as System.Windows.Controls.Panel;
                    if(cc != null)
                    {
                        if(cc.HasContent)
                        {
                            // Content that is not a UIElement, such as plain text, becomes null
                            // and gives false through the null check above.
                            retVal = IsAtLeastOneUnitAwareControlModified(cc.Content as UIElement);
                        }
                    }
                    else if(p != null && p.Children != null)
                    {
                        for (int i = 0; i < p.Children.Count; i++)
                        {
                            if(IsAtLeastOneUnitAwareControlModified(p.Children[i]))
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return retVal;
        }
        /// <summary>
        /// Recursively traverses the content and panel children of topLevelElement
        /// and performs the given action on every unit aware control found.
        /// </summary>
        
        private static void PerformActionOnUnitAwareControlRecursively(Mode mode, System.Windows.UIElement topLevelElement, object data)
        {
            // A null element, including non-UIElement content passed down from a parent, ends this
            // branch silently.
            if(topLevelElement == null)
                return;
            try
            {
                // The action is applied to the element before its children, and children are
                // visited even when the element is itself a unit-aware control.
                UI.Interfaces.IUnitAwareControl2 control = topLevelElement as UI.Interfaces.IUnitAwareControl2;

                if (control != null)
                {
                    switch(mode)
                    {
                        // data is cast with as, so anything that is not a UACChangeDelegate2
                        // becomes null. Adding a null delegate to an event leaves the event
                        // unchanged.
                        case Mode.Subscribe:
                            {   UI.Interfaces.UACChangeDelegate2 del = data as UI.Interfaces.UACChangeDelegate2;
                                control.UACChangeEvent += del;
                            }
                            break;
                        case Mode.UnSubscribe:
                            UI.Interfaces.UACChangeDelegate2 del2 = data as UI.Interfaces.UACChangeDelegate2;
                            control.UACChangeEvent -= del2;
                            break;
                        case Mode.UndoModification:
                            // Matches the highlight filter used when checking for modifications,
                            // so controls that do not highlight are never reported as modified or
                            // undone.
                            if(control.HighlightOnUserModified == false)
                                break;
                            control.UndoModification();
                            break;
                        case Mode.ClearUserModifiedState:
                            control.UserModified = false;
                            break;

                        case Mode.IsDisabled:
                            {
                                // data has to be a boxed bool. Any other value throws here, and
                                // the exception is caught and logged below, so this element's
                                // children are not visited.
                                bool bDisabled = (bool)data;
                                // Both state changes go through UACDataContext rather than the
                                // control's own properties.
                                control.UACDataContext.IsEnabled = !bDisabled;
                            }
                            break;
                        case Mode.IsReadOnly:
                            {
                                bool bReadOnly = (bool)data;
                                control.UACDataContext.IsReadOnly = bReadOnly;
                            }
                            break;
                    }
                }

                // Now recurse down the hierarchy
                System.Windows.Controls.ContentControl ctl = topLevelElement as ContentControl;
                System.Windows.Controls.Panel panel = topLevelElement as System.Windows.Controls.Panel;

                if (ctl != null)
                {
                    if (ctl.HasContent)
                    {
                        UIElement child = ctl.Content as UIElement;
                        PerformActionOnUnitAwareControlRecursively(mode, child, data);
                    }
                }
                else if(panel != null)
                {
                    if (panel.Children != null)
                    {
                        for(int i = 0; i < panel.Children.Count; i++)
                        {
                            UIElement child = panel.Children[i];
                            PerformActionOnUnitAwareControlRecursively(mode, child, data);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Each recursive call catches its own exceptions, so a failure in one child's
                // subtree is logged and its siblings are still visited.
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// IsDisabled and IsReadOnly expect a bool in data, Subscribe and UnSubscribe expect a
        /// delegate, and the other modes ignore data.
        /// </summary>
        public enum Mode { Subscribe, UnSubscribe, ClearUserModifiedState, UndoModification, IsDisabled, IsReadOnly };
        #endregion
    }
}
