/*
 * Wraps content that contains a Helix viewport and a Grid, and exposes both once the template is
 * applied. OnApplyTemplate takes each one from Content directly or, failing that, from a
 * depth-first search of the visual tree under it. Viewport and Canvas stay null before then or
 * when no match exists.
 */
using JalneTec.Wpf3D.Framework;
using HelixToolkit.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalneTec.Wpf3D.Core
{
    public class ObserverViewport3D : ContentControl
    {

        #region Ovreride

        private HelixViewport3D viewport;
        private Grid canvas;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.Content is HelixViewport3D)
            {
                this.viewport = this.Content as HelixViewport3D;
            }
            else
            {
                // A Content that is not a DependencyObject becomes null here, and FindChild then
                // returns null.
                this.viewport = this.FindChild<HelixViewport3D>(this.Content as DependencyObject);
            }

            if (this.Content is Grid)
            {
                this.canvas = this.Content as Grid;
            }
            else
            {
                this.canvas = this.FindChild<Grid>(this.Content as DependencyObject);
            }
        }

        public HelixViewport3D Viewport
        {
            get { return this.viewport; }
        }

        public Grid Canvas
        {
            get { return this.canvas; }
        }

        /// <summary>
        /// 자식 객체에서 찾고자 하는 컨트롤 찾기
        /// </summary>
        private T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (null == parent)
            {
                return null;
            }

            T foundChild = null;
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            // Children are scanned in order, and the whole subtree of each child is searched
            // before the next sibling, so the first match in depth-first order wins; the parent
            // itself is never tested.
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var concreteChild = child as T;
                if (null == concreteChild)
                {
                    foundChild = this.FindChild<T>(child);
                    if (null != foundChild)
                        break;
                }
                else
                {
                    foundChild = concreteChild;
                    break;
                }
            }

            return foundChild;
        }
        #endregion Ovreride
    }
}
