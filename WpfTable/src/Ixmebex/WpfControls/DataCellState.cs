/*
 * Keeps one table cell's current data and, while the cell is user-modified, a backup of the data
 * it had before. Every setter copies the current data, changes one field in the copy and passes it
 * to UpdateModificationState. That method moves the cell between Normal and UserModified, swaps in
 * the copy, and calls Update once if anything changed. UndoChanges puts the backup back and
 * refreshes the whole row. ClearUserModified keeps the edits as the new baseline by dropping the
 * backup.
 */
using System;
using System.Windows.Media.Imaging;

namespace Ixmebex.WpfControls
{
    public class DataCellState : BaseCellState
    {
        private DataRowState m_DataRowState;
        private DataCellData m_DataCellData;
        /// <summary>
        /// Backup made by cloning the current data when the state moves from Normal to
        /// UserModified. UndoChanges, ClearUserModified and any non-user modification set it back
        /// to null.
        /// </summary>
        private DataCellData m_PreviousDataCellData;
        private ModificationState m_CurrentState = ModificationState.Normal;

        public DataRowState DataRowState
        {
            get
            {
                return m_DataRowState;
            }
        }

        public DataCellData DataCellData
        {
            get
            {
                return m_DataCellData;
            }
        }

        public DataCellData PreviousDataCellData
        {
            get
            {
                return m_PreviousDataCellData;
            }
        }

        private bool m_bIsVisible = true;
        public bool IsVisible
        {
            get
            {
                return m_bIsVisible;
            }
            set
            {
                m_bIsVisible = value;
                // Every visibility assignment triggers a refresh, even if the value is unchanged.
                base.Update();
            }
        }

        private bool m_bIsEnabled = true;
        public bool IsEnabled
        {
            get { return m_bIsEnabled; }
            set { m_bIsEnabled = value; base.Update(); }
        }

        /// <summary>
        /// Both arguments are stored first and then checked, so a null row or null data throws
        /// NullReferenceException. The cell's bounds and UI control type come from the header
        /// definition for this row and column.
        /// </summary>
        public DataCellState(HeaderDefinition hdrDefinition, DataRowState dataRow,
                             int rowIndex, int columnIndex, DataCellData dataCellData) :
            base(hdrDefinition, rowIndex, columnIndex)
        {
            this.m_DataRowState = dataRow;
            this.m_DataCellData = dataCellData;
            if (this.m_DataCellData == null)
            {
                throw new NullReferenceException();
            }
            if (this.m_DataRowState == null)
            {
                throw new NullReferenceException();
            }

            Bounds = this.HeaderDefinition.GetDataCellBounds(rowIndex, columnIndex);
            this.UIControlType = this.HeaderDefinition.GetDataUIControlType(columnIndex);
        }

        /// <summary>
        /// Passes no new data, so on a Normal cell it only takes the backup and switches state. On
        /// a cell that is already user-modified it changes nothing and does not refresh.
        /// </summary>
        public void MarkAsUserModified()
        {
            UpdateModificationState(ModificationState.UserModified);
        }

        /// <summary>
        /// Restores only when the cell is user-modified and has a backup that differs from the
        /// current data. Returns true only in that case. The whole row is refreshed as well as the
        /// cell.
        /// </summary>
        public bool UndoChanges()
        {
            bool bChanged = false;
            // When we undo our changes then reset our data to the backup value
            if (m_CurrentState == ModificationState.UserModified)
            {
                if (m_PreviousDataCellData != null && m_DataCellData != m_PreviousDataCellData)
                {
                    m_DataCellData = m_PreviousDataCellData;
                    m_PreviousDataCellData = null;
                    this.m_CurrentState = ModificationState.Normal;
                    Update();
                    m_DataRowState.UpdateWholeRow();
                    bChanged = true;
                }
            }

            return bChanged;
        }

        /// <summary>
        /// Accepts the current data: the state returns to Normal and the backup is dropped. Only
        /// the cell is refreshed, not the row.
        /// </summary>
        public void ClearUserModified()
        {
            if (m_CurrentState == ModificationState.UserModified)
            {
                this.m_CurrentState = ModificationState.Normal;
                m_PreviousDataCellData = null;
                Update();
            }
        }

        /// <summary>
        /// Example: a Normal, unchecked cell gets SetChecked(true, UserModified). The unchecked
        /// data is cloned as the backup, the state becomes UserModified, then the checked copy
        /// replaces the current data and Update runs once. A later call with Normal would drop that
        /// backup and return the cell to Normal.
        /// </summary>
        private void UpdateModificationState(ModificationState requiredModification, DataCellData newData = null)
        {
            bool bStateChanged = false;

            if(requiredModification == ModificationState.UserModified)
            {
                if (this.m_CurrentState == ModificationState.Normal)
                {
                    // if we currently a normal state then create a backup then change to our required state
                    m_PreviousDataCellData = m_DataCellData.Clone();
                    m_CurrentState = ModificationState.UserModified;
                    bStateChanged = true;
                }
                else if(m_PreviousDataCellData != null && newData != null && m_PreviousDataCellData == newData)
                {
                    // if our new value is the same our backup value then assume the object has been reset
                    // back to its original state and remove our modification state
                    m_CurrentState = ModificationState.Normal;
                    bStateChanged = true;
                }
            }
            else if(m_CurrentState == ModificationState.UserModified)
            {
                // if our required state is not a user modification then mark cell as normal and remove our backup
                m_CurrentState = ModificationState.Normal;
                m_PreviousDataCellData = null;
                bStateChanged = true;
            }

            // The swap comes after the state logic so the clone taken above holds the old values,
            // not the new ones.
            if(newData != null && m_DataCellData != newData)
            {
                bStateChanged = true;
                m_DataCellData = newData;
            }

            // Merges all changes into at most one refresh.
            if(bStateChanged == true)
            {
                Update();
            }
        }

        public void SetData(System.Windows.Media.Color color, object data, ModificationState requiredModification = ModificationState.Normal, string toolTipText = null)
        {
            if (!object.Equals(m_DataCellData.Data, data) || m_DataCellData.SpecialTextColor != color)
            {
                // The copy carries over every other field, so only the value changes, and the
                // current object is replaced rather than edited in place.
                DataCellData NewData = new DataCellData(m_DataCellData);
                NewData.Data = data;
                NewData.SpecialTextColor = color;
                // This overload always switches the cell to the special text colour, even if the
                // colour matches the current one.
                NewData.UseSpecialTextColor = true;
                UpdateModificationState(requiredModification, NewData);
            }
            // Written to whatever data is current after any swap, even when the value did not
            // change, and without a refresh; passing null removes the tooltip.
            m_DataCellData.ToolTipText = toolTipText;
        }

        public void SetData(object data, ModificationState requiredModification = ModificationState.Normal, string toolTipText = null)
        {

            // Same as the colour overload but leaves text colour settings as they were.
            if (!object.Equals(m_DataCellData.Data, data))
            {
                DataCellData NewData = new DataCellData(m_DataCellData);
                NewData.Data = data;
                
                UpdateModificationState(requiredModification, NewData);
            }
            m_DataCellData.ToolTipText = toolTipText;
        }

        // Used to store custom data items in a DataCellState
        public object GetData()
        {
            // Returns null when there is no current data.
            return m_DataCellData?.Data ?? null;
        }

        /// <summary>
        /// Like the other setters, an unchanged colour causes no copy, state change or refresh.
        /// </summary>
        public void SetSwatchColor(System.Windows.Media.Color color, ModificationState requiredModification)
        {
            if (m_DataCellData.SwatchColor != color)
            {
                DataCellData NewData = new DataCellData(m_DataCellData);
                NewData.SwatchColor = color;
                UpdateModificationState(requiredModification, NewData);
            }
        }

        public System.Windows.Media.Color GetSwatchColor()
        {
            return m_DataCellData.SwatchColor;
        }

        public void SetChecked(bool bChecked, ModificationState requiredModification)
        {
            // If we changing our data due to a ui interaction then we will now mark this cell as manually modified
            if (m_DataCellData.Checked != bChecked)
            {
                DataCellData NewData = new DataCellData(m_DataCellData);
                NewData.Checked = bChecked;
                UpdateModificationState(requiredModification, NewData);
            }
        }

        /// <summary>
        /// Always passes Normal, so pressing a user-modified cell drops its backup and returns it
        /// to Normal while storing the new press state.
        /// </summary>
        public void SetPressed(bool bPressed)
        {
            if (m_DataCellData.Pressed != bPressed)
            {
                DataCellData NewData = new DataCellData(m_DataCellData);
                NewData.Pressed = bPressed;
                UpdateModificationState(ModificationState.Normal, NewData);
            }
        }

        public bool GetChecked()
        {
            return m_DataCellData.Checked;
        }

        /// <summary>
        /// A field other than Left or Right changes no image, but the tooltip is still written.
        /// </summary>
        public void SetBitmapImage(BitmapImage bmp, BitmapField field, ModificationState requiredModification, string toolTipText = null)
        {
            if(field == BitmapField.Left)
            {
                if (m_DataCellData.BitmapLeft != bmp)
                {
                    // If we changing our data due to a ui interaction then we will now mark this cell as manually modified
                    DataCellData NewData = new DataCellData(m_DataCellData);
                    NewData.BitmapLeft = bmp;
                    UpdateModificationState(requiredModification, NewData);
                }
            }
            else if (field == BitmapField.Right)
            {
                if (m_DataCellData.BitmapRight != bmp)
                {
                    // If we changing our data due to a ui interaction then we will now mark this cell as manually modified
                    DataCellData NewData = new DataCellData(m_DataCellData);
                    NewData.BitmapRight = bmp;
                    UpdateModificationState(requiredModification, NewData);
                }
            }
            // Tooltip goes on the current data after any swap, as in SetData.
            m_DataCellData.ToolTipText = toolTipText;
        }

        public void SetAnimationImages(BitmapImage[] animation, ModificationState requiredModification, string toolTipText = null)
        {
            // The animation frame counter on the visual is reset before the new frames go in.
            // Unlike the other setters, the tooltip goes into the new copy here, so an unchanged
            // animation leaves the tooltip untouched.
            if (m_DataCellData.Animation != animation)
            {               
                // Clear existing animation frame counter
                this.Visual.ResetAnimation();
                // If we changing our data due to a ui interaction then we will now mark this cell as manually modified
                DataCellData NewData = new DataCellData(m_DataCellData);
                NewData.Animation = animation;
                NewData.ToolTipText = toolTipText;
                UpdateModificationState(requiredModification, NewData);
            }            
        }

        public BitmapImage GetBitmapImage(BitmapField field)
        {
            if (field == BitmapField.Left)
            {
                return m_DataCellData.BitmapLeft;
            }
            else if (field == BitmapField.Right)
            {
                return m_DataCellData.BitmapRight;
            }
            // Any field other than Left or Right yields null.
            return null;
        }

        /// <summary>
        /// Setting the state here skips backup handling. Setting UserModified takes no backup, so
        /// UndoChanges then has nothing to restore. Setting Normal keeps any existing backup.
        /// </summary>
        public ModificationState CurrentState
        {
            get
            {
                return m_CurrentState;
            }
            set
            {
                if (m_CurrentState != value)
                {
                    m_CurrentState = value;
                    Update();
                }
            }
        }
    }
}
