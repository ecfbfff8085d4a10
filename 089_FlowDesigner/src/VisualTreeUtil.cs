/*
 * Searches the WPF visual tree with VisualTreeHelper for elements of a given type, optionally
 * matching Name, either upward through parents or downward through descendants.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace FlowDesigner
{
    /// <summary>
    /// 可视树工具类
    /// </summary>
    public static class VisualTreeUtil
    {
        /// <summary>
        /// Starts at the parent of obj, so obj itself is never returned. It climbs until it finds a
        /// T whose Name equals name, or any T when name is null or empty, and returns null after
        /// passing the root.
        /// </summary>
        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is T)
                {
                    if (((T)parent).Name == name | string.IsNullOrEmpty(name))
                    {
                        return (T)parent;
                    }
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return null;
        }

        /// <summary>
        /// Searches depth-first: each child is tested and then searched through before the next
        /// sibling, so the first match in that order wins. Returns null when nothing matches.
        /// </summary>
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    if (((T)child).Name == name | string.IsNullOrEmpty(name))
                    {
                        return (T)child;
                    }
                }

                grandChild = GetChildObject<T>(child, name);
                if (grandChild != null)
                {
                    return grandChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects matches in the same depth-first order. The name filter applies only to obj's
        /// direct children; the recursive call passes an empty name, so every deeper T is added
        /// regardless of its Name.
        /// </summary>
        public static List<T> GetChildObjects<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> grandChild = new List<T>();
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    if (((T)child).Name == name || string.IsNullOrEmpty(name))
                    {
                        grandChild.Add((T)child);
                    }
                }

                grandChild.AddRange(GetChildObjects<T>(child, ""));
            }

            return grandChild;
        }
    }
}
