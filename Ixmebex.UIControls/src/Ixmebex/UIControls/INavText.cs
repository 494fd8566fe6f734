/*
 * Lets callers configure and drive either NavText readout through one contract. Size, fonts,
 * colours, spacing and age display are exposed as properties, and the group collection is managed
 * through add, remove, lookup and sort methods. Fonts are get-only, while their styles, FontName
 * and height ratios can be assigned.
 */
using System.Linq;
using System.Drawing;
using Ixmebex;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    // Common interface to the different NavText implementations
    //
    // This interface is intentionally partial, providing
    // only the most useful members between the two different
    // NavText implementations.
    //
    // By implementing this interface, it is possible to store
    // either type of NavText in the same data structures.
    public interface INavText
    {
        Size ClientSize { get; set; }
        /// <summary>
        /// MaxAgeSeconds and AgeRegionWidth have no setters, so callers can read these age limits
        /// here but cannot change them through this contract.
        /// </summary>
        int MaxAgeSeconds { get; }
        int AgeRegionWidth { get; }
        Color AgeColour { get; set; }
        Font AgeFont { get; set; }
        Font GroupLabelQualifierFont { get; set; }

        string AgeFormat { get; set; }
        Color BorderColour { get; set; }
        int BorderWidth { get; set; }
        Color BackColor { get; set; }
        string FontName { get; set; }
        GroupingStyle GroupingStyle { get; set; }

        /// <summary>
        /// Define the height of the group label as a multiple of height of the infoLine data region
        /// </summary>
        float GroupLabel_To_InfoLineData_HeightRatio { get; set; }
        Color GroupLabelColour { get; set; }

        /// <summary>
        /// This is the main font size, others will be derived from it
        /// </summary>
        Font GroupLabelFont { get; }
        /// <summary>
        /// Only the style can be assigned through this interface, because GroupLabelFont itself is
        /// get-only; the same split applies to the InfoLine data and label fonts.
        /// </summary>
        FontStyle GroupLabelFontStyle { get; set; }

        /// <summary>
        /// The whole collection can be replaced here, and AddRange and RemoveAllGroups move groups
        /// in and out as a NavTextGroupCollection too.
        /// </summary>
        NavTextGroupCollection Groups { get; set; }
        int GroupSpacing { get; set; }

        /// <summary>
        /// This is an additional white space separation between the individual fields on the InfoLine
        /// </summary>
        int HorizontalSpacing { get; set; }

        /// <summary>
        /// The number of pixels to indent the group labels from the left
        /// </summary>
        int Indent { get; set; }

        /// <summary>
        /// The fonts used for the InfoLine data, the other fonts (Qualifiers) will be derived from this value 
        /// </summary>
        Font InfoLineDataFont { get; }
        FontStyle InfoLineDataFontStyle { get; set; }

        /// <summary>
        /// Groups that use this colour (e.g. white) do not get their latest data item displayed in this colour. This is
        /// because the white could overlay the background.
        /// </summary>
        Color InfoLineDataForceAlwaysNewColor { get; set; }

        Color InfoLineDataNewColour { get; set; }

        Color InfoLineDataOldColour { get; set; }
        float InfoLineLabel_To_InfoLineData_HeightRatio { get; set; }
        Color InfoLineLabelColour { get; set; }
        Font InfoLineLabelFont { get; }
        FontStyle InfoLineLabelFontStyle { get; set; }
        
        // If true, the control will not have High Quality TextRendering. This avoids an
        // issue with the control's font scaling as the window is resized.
        bool SuppressRecalcLayout { get; set; }

        bool TextBoundsVisible { get; set; }
        int InterLineVerticalSpacing { get; set; }
        int StatusScrollerHeight { get; set; }
        bool PerformFullReCalcLayout { get; set; }

        /// <summary>
        /// Only the master copy of the NavText controlSuite should get values from the cGrok
        /// The others will just constantly redraw themselves with the last value received
        /// </summary>
        bool IsMaster { get; set; }

        /// <summary>
        /// The minimum separation between the end of the label and the start of the next data item
        /// </summary>
        int LabelToDataMinHorizontalSpace { get; set; }

        /// <summary>
        /// MaxFontSize and MinFontSize are read-only font size bounds for callers of this
        /// interface.
        /// </summary>
        float MaxFontSize { get; }
        float MinFontSize { get; }
        /// <summary>
        /// AddGroup and RemoveGroup both take a sender. RemoveGroup finds its target by
        /// ReferenceFrameUID, the same key GetGroup uses, and returns the removed group.
        /// </summary>
        void AddGroup(object sender, NavTextGroup newGroup );
        void AddRange(NavTextGroupCollection groups);
        /// <summary>
        /// The contract does not define what bDoItNow changes, so each implementation decides.
        /// </summary>
        void ForceRepaint( NavTextGroup group, bool bDoItNow );
        NavTextGroup GetGroup( ReferenceFrameUID uid );
        /// <summary>
        /// GroupAdded, GroupRemoved and StringModified each receive a single group and no sender,
        /// unlike AddGroup and RemoveGroup.
        /// </summary>
        void GroupAdded( NavTextGroup item );
        void GroupRemoved( NavTextGroup item );
        void StringModified( NavTextGroup item );
        /// <summary>
        /// RemoveAllGroups hands back the removed groups as a collection, while RemoveLastGroup
        /// returns the single group it removed.
        /// </summary>
        NavTextGroupCollection RemoveAllGroups();
        NavTextGroup RemoveGroup( object sender, ReferenceFrameUID uid );
        NavTextGroup RemoveLastGroup();
        /// <summary>
        /// Sort the groups by UID and assign them to alternate backgrounds
        /// </summary>
        void Sort();
    }
}
