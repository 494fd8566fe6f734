/*
 * Defines the data and contract a main window shares with the rest of the program. Menu entries
 * are paired with editability, a fixed identifier and an optional button, and each product variant
 * gets its own list of default menu visibility. Components register a delegate to hear when the
 * reference frame selection changes, and remove it with the matching unsubscribe call. Guided
 * setup steps start through StartGuidedCommand and end through IGuidedCommandWindow.
 */
using Ixmebex.Security;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ixmebex.Time;

namespace Ixmebex.UI
{
    public class WpfMenuData
    {
        public ToolStripItem AssociatedMenu;
        public bool IsEditable;
        public UIControls.StandardButton AssociatedButton;
        /// <summary>
        /// This is the only constructor, and it always overwrites this initial value, so passing
        /// null leaves the field null.
        /// </summary>
        public string FixedIdentifier = string.Empty;

        public WpfMenuData(ToolStripItem mi, bool bIsEditable, string sFixedIdentifier, UIControls.StandardButton sb)
        {
            this.AssociatedMenu = mi;
            this.IsEditable = bIsEditable;
            this.FixedIdentifier = sFixedIdentifier;
            this.AssociatedButton = sb;
        }
    }

    public class FormsMenuData
    {
        public ToolStripItem MenuItem;
        public bool IsEditable;
        public UIControls.StandardButton AssociatedButton;
        public string FixedIdentifier = string.Empty;
        public string ActualName = string.Empty;

        /// <summary>
        /// The parameter order differs from WpfMenuData: identifier and name come first, then
        /// editability, then the button. Separators give only the identifier and headers no
        /// editability: neither is offered for editing and neither has a toolbar button.
        /// </summary>
        public FormsMenuData(ToolStripItem tsi, string sFixedIdentifier, string sActualName = "", bool bIsEditable = false, UIControls.StandardButton sb = null)
        {
            this.MenuItem = tsi;
            this.IsEditable = bIsEditable;
            this.FixedIdentifier = sFixedIdentifier;
            this.ActualName = sActualName;
            this.AssociatedButton = sb;
        }
    }

    /// <summary>
    /// The constructor starts with an empty list. The private setter fixes the list reference, but
    /// callers can still add and remove entries.
    /// </summary>
    public class ProductVariantMenuDefaults
    {
        public ProductVariantMenuDefaults(eDeNovoProductType eProductVariant)
        {
            ProductVariant = eProductVariant;
            MenuDefaults = new List<MenuDefault>();
        }
        public eDeNovoProductType ProductVariant { get; private set; }
        public List<MenuDefault> MenuDefaults { get; private set;}
    }

    public class MenuDefault
    {
        /// <summary>
        /// The menu's default visibility is given as Option flags rather than a bool.
        /// </summary>
        public MenuDefault(ToolStripMenuItem menuItem, Option visiblity)
        {
            this.MenuItem = menuItem;
            Visible = visiblity;
        }
        public ToolStripMenuItem MenuItem { get; private set; }
        public Option Visible { get; private set; }
    }

    public delegate void FrameOfReferenceSelectionChangedDelegate(ReferenceFrameUID uid);

    /// <summary>
    /// Each value carries its display text in a Description attribute.
    /// </summary>
    public enum GuidedCommand
    {
        [Description("Add Transceiver")]
        AddTransceiver,
        [Description("Add Attitude")]
        AddAttitude,
        [Description("Add GNSS")]
        AddGNSS,
        [Description("Add Beacons")]
        AddBeacons
    }

    /// <summary>
    /// Both methods take the GuidedCommand being ended, so one window can tell apart several guided
    /// steps.
    /// </summary>
    public interface IGuidedCommandWindow
    {
        void FinishGuidedCommand(GuidedCommand gc);
        void CancelGuidedCommand(GuidedCommand gc);
    }

    public interface IMainUIHost
    {
        void ShowHideSeparators();

        List<ProductVariantMenuDefaults> AllDefaultMenuProductVariants { get; }
        List<FormsMenuData> MenuData { get; }

        ReferenceFrameUID TextCurrentlySubscribedToFrameOfReference { get; }

        void SubscribeTo_FrameOfReferenceSelectionChanged(FrameOfReferenceSelectionChangedDelegate del);

        /// <summary>
        /// Removal matches by delegate equality, so pass a delegate equal to the one that was
        /// subscribed.
        /// </summary>
        void UnSubscribeTo_FrameOfReferenceSelectionChanged(FrameOfReferenceSelectionChangedDelegate del);

        void BecomeMaster();

        bool ShouldReferenceFrameAppearOnNavTextDisplay(ReferenceFrameUID uid);

        bool ShouldDisplayShowTrackingButtonForRF(ReferenceFrameUID uid);

        bool IsAnINSParentVehicle(ReferenceFrameUID uid);

        void InvokeJobEditor(ReferenceFrameUID uid);

        void InvokeBeaconTableWithAddBeaconWizard(ReferenceFrameUID suggestedParentUID);

        void InvokeBeaconTable();

        void InvokeCommsViewer(DeviceUID dUID);

        void InvokeOutputTelegramTable();

        void StartGuidedCommand(GuidedCommand gc);

        void SaveMenuStates();

        ITimeProvider TimeProvider { get; }
    }

    /// <summary>
    /// Hidden is zero, so it means only that the Visible bit is absent. For any value,
    /// HasFlag(Option.Hidden) is true, so test for Visible instead.
    /// </summary>
    [Flags]
    public enum Option : uint
    {
        Hidden = 0x00,
        Visible = 0x01,
        // Bit 0x02 locks the item: the user cannot change its visibility.
        Disabled_Locked = 0x02,
        Enabled_Locked = 0x03
    }
}
