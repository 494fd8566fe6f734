/*
 * Carries the old and requested image sizes to handlers that may veto a size change by setting
 * Cancel.
 */
using System.ComponentModel;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Details about a request to change the size of a button or groupbox.
    /// </summary>
    public class ImageSizeChangingEventArgs : CancelEventArgs
    {
        #region Private Fields

        /// <summary>
        /// Both sizes are fixed at construction; handlers can read them but not alter them, only
        /// cancel.
        /// </summary>
        private ImageSize m_currentValue;
        private ImageSize m_newValue;

        #endregion Private Fields

        /// <summary>
        /// Create a new cancellable ImageSizeChangingEventArgs.
        /// </summary>
        /// <param name="oldValue">The old image size.</param>
        /// <param name="newValue">The requested new image size.</param>
        public ImageSizeChangingEventArgs(ImageSize oldValue, ImageSize newValue) : base(false)
        {
            // Passing false to the base makes Cancel start unset, so the change goes ahead unless
            // a handler sets it.
            m_currentValue = oldValue;
            m_newValue = newValue;
        }

        /// <summary>
        /// Get the current image size.
        /// </summary>
        public ImageSize CurrentValue
        {
            get { return m_currentValue; }
        }

        /// <summary>
        /// Get the requested new image size.
        /// </summary>
        public ImageSize NewValue
        {
            get { return m_newValue; }
        }
    }
}
