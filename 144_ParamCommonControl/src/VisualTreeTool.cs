/*
 * Extension and static helpers that search the WPF visual tree for elements of a given type,
 * optionally filtered by Name, where an empty name matches any element. GetParentElement and
 * GetParentObject walk up from the element's parent and return the nearest match; GetChildObject
 * and GetChildObjects walk down depth-first, returning the first match or collecting all of them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;

namespace ParamCommonControl
{
    [ComVisible(false)]
    internal static class VisualTreeTool
    {
        public static T GetParentElement<T>(this DependencyObject obj, string name = "") where T : FrameworkElement
        {
            for (DependencyObject parent = VisualTreeHelper.GetParent(obj); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T)
                {
                    T temp = parent as T;
                    // The nearest matching ancestor wins; a farther one with the same type and
                    // name is never reached.
                    if (temp.Name.Equals(name) || string.IsNullOrEmpty(name))
                    {
                        return (T)parent;
                    }
                }
            }
            return null;
        }
        public static T GetParentObject<T>(DependencyObject obj) where T : DependencyObject
        {
            for (DependencyObject parent = VisualTreeHelper.GetParent(obj); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T)
                {
                    return (T)parent;
                }
            }
            return null;
        }
        public static T GetChildObject<T>(DependencyObject obj, string name = "") where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    T temp = child as T;
                    if (temp.Name.Equals(name) || string.IsNullOrEmpty(name))
                    {
                        return (T)child;
                    }
                }

                // Pre-order search: each child is tested before its own descendants, so a match
                // under child 0 is returned before child 1 is looked at.
                grandChild = GetChildObject<T>(child, name);
                if (grandChild != null)
                    return grandChild;
            }
            return null;
        }
        public static List<T> GetChildObjects<T>(DependencyObject obj, string name = "") where T : FrameworkElement
        {
            DependencyObject child = null;

            List<T> lstT = new List<T>();
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    T temp = child as T;
                    if (temp.Name.Equals(name) || string.IsNullOrEmpty(name))
                    {
                        lstT.Add((T)child);
                    }
                }

                // The recursive call passes an empty name, so the Name filter applies only to the
                // direct children of obj; deeper elements of type T are all collected.
                lstT.AddRange(GetChildObjects<T>(child, ""));
            }
            return lstT;
        }
    }
}
