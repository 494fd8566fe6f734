/*
 * The model behind a frame-of-reference combo: holds the chosen reference frame, takes selections
 * by numeric UID (from the combo) or by frame UID, remembers the user's preferred frame and a
 * frame to apply after the next refresh of the items, and notifies subscribers of each change.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public interface IFrameOfReferenceComboModel
    {
        ReferenceFrameUID FrameOfReferenceToUseAfterNextUpdate { get; set; }

        ReferenceFrameUID UserPreferentialFrameOfReference { get; set; }

        void SetSelectedFrameOfReference(long selectedFrameOfReferenceUid, bool bUserAction);

        void SetSelectedFrameOfReference(ReferenceFrameUID selectedFrameOfReference, bool bUserAction);

        ReferenceFrameUID GetSelectedReferenceFrame();

        void SubscribeTo_SelectedReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs);

        void UnSubscribeTo_SelectedReferenceFrameChanged(BaseSuperDelegate del);
    }
}
