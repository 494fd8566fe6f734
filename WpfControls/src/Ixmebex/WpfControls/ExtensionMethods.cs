/*
 * Walks up the visual tree starting at a visual's parent, never the visual itself, and returns the
 * first ancestor the predicate accepts. It returns null once the root is passed, or when started
 * from null.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public static class ExtensionMethods
    {
        // Defines an extension method for all visuals.
        public static T FindAncestor<T>(this Visual @this, Func<T, bool> predicate = null)
            where T : Visual
        {
            // The typed overload wraps the optional predicate with a type test, giving the nearest
            // ancestor of type T that also passes the predicate.
            return @this.FindAncestor(v => v is T && (predicate == null || predicate((T)v))) as T;
        }

        public static Visual FindAncestor(this Visual @this, Predicate<Visual> predicate)
        {
            if (@this == null)
            {
                return null;
            }

            DependencyObject node = @this;
            // Parents that are not Visual are passed over without calling the predicate, which
            // must not be null here.
            while ((node = VisualTreeHelper.GetParent(node)) != null)
            {
                Visual visual = node as Visual;
                if (visual != null && predicate(visual))
                {
                    break;
                }
            }
            return node as Visual;
        }
    }
}
