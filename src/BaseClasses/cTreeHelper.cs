/*
 * Searches a WPF visual tree for elements of a given type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MeldeRix.BaseClasses
{
    public static class cTreeHelper
    {
        /// <summary>
        /// Every descendant of the given type in the visual tree, depth first.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(DependencyObject oParent) where T : DependencyObject
        {
            // A null parent yields an empty sequence, not an exception.
            if (oParent == null)
                yield break;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(oParent); i++)
            {
                DependencyObject oChild = VisualTreeHelper.GetChild(oParent, i);
                // A match is yielded and its own subtree is still searched, so nested matches
                // follow their ancestor in the sequence.
                if (oChild is T oFound)
                    yield return oFound;
                foreach (T oDescendant in FindChildren<T>(oChild))
                    yield return oDescendant;
            }
        }
    }
}
