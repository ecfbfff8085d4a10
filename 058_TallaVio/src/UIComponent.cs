/*
 * Gives the chart its drawing surfaces and geometry: a viewport for 3D controls, a Grid for 2D
 * elements, and GetOrigin and GetSize, which D3Control.Update uses to scale data into view space.
 * The add and remove helpers skip duplicates and absent items and do nothing while the target
 * surface is unset, but they throw on a null argument. CommonUIComponent returns a fixed origin
 * and a fixed 500 by 500 by 300 size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    #region UIComponent

    /// <summary>
    /// UI组件基类
    /// </summary>
    public abstract class UIComponent : DependencyObject
    {
        /// <summary>
        /// Identifies the Viewport dependency property.
        /// </summary>
        public static readonly DependencyProperty ViewportProperty;

        /// <summary>
        /// Identifies the GridPanel dependency property.
        /// </summary>
        public static readonly DependencyProperty GridPanelProperty;

        /// <summary>
        /// Identifies the Chart dependency property.
        /// </summary>
        public static readonly DependencyProperty ChartProperty;

        #region Methods

        /// <summary>
        /// 获取图形尺寸
        /// </summary>
        /// <returns></returns>
        public abstract Size3D GetSize();

        /// <summary>
        /// 获取原点坐标
        /// </summary>
        /// <returns></returns>
        public abstract Point3D GetOrigin();

        /// <summary>
        /// Registers all three properties with UIComponent as owner and no metadata, so each one
        /// starts as null.
        /// </summary>
        static UIComponent()
        {
            Type type = typeof(UIComponent);
            ViewportProperty = DependencyProperty.Register("Viewport", typeof(DHModeling.Toolkit.HelixViewport3D), type);
            ChartProperty = DependencyProperty.Register("Chart", typeof(D3Chart), type);
            GridPanelProperty = DependencyProperty.Register("GridPanel", typeof(Grid), type);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// 获取或设置Viewport3D控件
        /// </summary>
        public DHModeling.Toolkit.HelixViewport3D Viewport
        {
            get { return (DHModeling.Toolkit.HelixViewport3D)GetValue(ViewportProperty); }
            set { SetValue(ViewportProperty, value); }
        }

        /// <summary>
        /// 获取或设置D3Chart控件
        /// </summary>
        public D3Chart Chart
        {
            get { return (D3Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        /// <summary>
        /// 获取或设置GridPanel控件
        /// </summary>
        public Grid GridPanel
        {
            get { return (Grid)GetValue(GridPanelProperty); }
            set { SetValue(GridPanelProperty, value); }
        }

        #endregion Properties

        /// <summary>
        /// The Contains check keeps a control from being added twice, so D3Control.Update can run
        /// repeatedly on the same control.
        /// </summary>
        internal virtual void AddControl(D3Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control can not be null!");
            }
            // With no Viewport the call does nothing, so a control updated before the viewport is
            // set stays hidden until it is updated again.
            if (Viewport != null && !Viewport.Children.Contains(control))
            {
                Viewport.Children.Add(control);
            }
        }

        /// <summary>
        /// Removing a control that is not in the viewport has no effect, so stale shapes can be
        /// removed without tracking which ones were actually added.
        /// </summary>
        internal virtual void RemoveControl(D3Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control can not be null!");
            }
            if (Viewport != null && Viewport.Children.Contains(control))
            {
                Viewport.Children.Remove(control);
            }
        }

        /// <summary>
        /// Applies the same rules as AddControl to GridPanel, which is where D2Plugin controls are
        /// placed.
        /// </summary>
        internal virtual void AddUIElement(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element can not be null!");
            }
            if (GridPanel != null && !GridPanel.Children.Contains(element))
            {
                GridPanel.Children.Add(element);
            }
        }

        internal virtual void RemoveUIElement(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element can not be null!");
            }
            if (GridPanel != null && GridPanel.Children.Contains(element))
            {
                GridPanel.Children.Remove(element);
            }
        }
    }

    #endregion

    #region CommonUIComponent

    /// <summary>
    /// 通用UI组件
    /// </summary>
    public class CommonUIComponent : UIComponent
    {
        #region Methods

        /// <summary>
        /// Because the origin is zero, a value at an axis minimum maps to 0 on that axis.
        /// </summary>
        public override Point3D GetOrigin()
        {
            return new Point3D(0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Example: a Z range of −150 to 150 divided by Height 300 gives unitZ = 1, so Z = 0 maps
        /// to 150.
        /// </summary>
        public override Size3D GetSize()
        {
            return new Size3D(500.0, 500.0, 300.0);
        }
        #endregion Methods
    }

    #endregion CommonUIComponent
}
