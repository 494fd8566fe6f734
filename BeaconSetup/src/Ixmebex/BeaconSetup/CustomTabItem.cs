/*
 * Extends the standard tab item with a boolean flag kept in a registered dependency property, so
 * the flag can be set from code or used in bindings, styles and triggers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.BeaconSetup
{
    public class CustomTabItem : TabItem
    {
        /// <summary>
        /// Identifies the <see cref="UserModified"/> dependency property.
        /// </summary>
        static public readonly DependencyProperty UserModifiedProperty =
            DependencyProperty.Register("UserModified", typeof(bool), typeof(CustomTabItem));

        /// <summary>Gets or sets the value of the <see cref="UserModified"/> property. This is a dependency property.</summary>
        public bool UserModified
        {
            get { return (bool)GetValue(UserModifiedProperty); }
            set { SetValue(UserModifiedProperty, value); }
        }
    }
}
