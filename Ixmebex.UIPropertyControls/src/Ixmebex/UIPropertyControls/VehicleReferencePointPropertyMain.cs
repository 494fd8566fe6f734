/*
 * Loads the panel from the reference frame that PropertyContainer looks up, and writes edits back
 * to that frame. UpdateUIAfterReferenceFrameChanged refreshes the name or the offset, chosen by
 * bits in ModifiedField. ApplyChangedUISettings rejects any NaN offset, applies the name, and
 * writes and logs the offset only when the box is marked user modified.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
    public partial class VehicleReferencePointPropertyMain : PropertyBase
    {
        public VehicleReferencePointPropertyMain()
            : base()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the controls created by the designer already
            // exist.
            SettingDayTimeColorsChanged();
            m_Name.AllowFilePathCharacters = false;
        }

        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame pReferenceFrame = PropertyContainer.LookupReferenceFrame();

            if (pReferenceFrame == null || args == null) return;

            // Bit 1 of ModifiedField selects the name and bit 2 the offset, so a ModifiedField of
            // 3 refreshes both.
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
            {
                UpdateName(m_Name, pReferenceFrame);
            }

            if ((args.ModifiedField & ReferenceFramePropertyField.DistanceFromParent) != 0)
            {
                IPositionXYZ pPosition = pReferenceFrame.GetDistanceFromParent();

                m_DistanceFromCRPBox.X = pPosition.X;
                m_DistanceFromCRPBox.Y = pPosition.Y;
                m_DistanceFromCRPBox.Z = pPosition.Z;

                // When any axis is invalid, the box is marked user modified, so the next
                // ApplyChangedUISettings writes the shown values back and logs them.
                if (!(pPosition.XValid && pPosition.YValid && pPosition.ZValid))
                {
                  m_DistanceFromCRPBox.UserModified = true;
                }
            }
        }

        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // The designer starts all three axes at NaN, so a box that was never filled fails here
            // before any frame is looked up or changed.
            if (double.IsNaN(m_DistanceFromCRPBox.X) || double.IsNaN(m_DistanceFromCRPBox.Y) || double.IsNaN(m_DistanceFromCRPBox.Z))
            {
                MessageForm.ShowDialog("Invalid \"Distance from Vehicle CRP\"", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
                return false;
            }

            IReferenceFrame pReferenceFrame = PropertyContainer.LookupReferenceFrame();
            if (pReferenceFrame == null)
            {
                return false;
            }

            ApplyName(m_Name, pReferenceFrame);

            if (m_DistanceFromCRPBox.UserModified)
            {
                pReferenceFrame.SetDistanceFromParent(m_DistanceFromCRPBox.X, m_DistanceFromCRPBox.Y, m_DistanceFromCRPBox.Z);
                // Offsets of 1.5, -2 and 0.25 give "X=1.5 Y=-2 Z=0.25", formatted in the current
                // culture.
                string sModification = "X=" + m_DistanceFromCRPBox.X.ToString() +
                                       " Y=" + m_DistanceFromCRPBox.Y.ToString() +
                                       " Z=" + m_DistanceFromCRPBox.Z.ToString();
                m_UserTransactionLog.LogUserTransaction("Change Vehicle Reference Point " + pReferenceFrame.GetName(), "OffsetToCRP", sModification);
            }

            return true;
        }
    }
}
