/*
 * Base for 2D overlays that are themselves WPF user controls. Update checks that the chart has UI
 * and data components and then adds this control to the UI component's GridPanel, and ForceUpdate
 * simply calls Update.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TallaVio
{
    #region D2Plugin

    /// <summary>
    /// 2D插件
    /// </summary>
    public abstract class D2Plugin : UserControl
    {
        /// <summary>
        /// The metadata default is null, so the component getters below return null until a chart
        /// is assigned.
        /// </summary>
        public static readonly DependencyProperty ChartProperty
            = DependencyProperty.Register("Chart", typeof(D3Chart), typeof(D2Plugin), new FrameworkPropertyMetadata(null));

        #region Methods

        public virtual void Update()
        {
            // Unlike D3Control.Update, which returns early, this throws ArgumentException when a
            // plugin is updated before the chart has both components.
            if (UIComponent == null)
            {
                throw new ArgumentException("UIComponent can not be null!");
            }
            if (DataComponent == null)
            {
                throw new ArgumentException("DataComponent can not be null!");
            }
            // AddUIElement skips an element that is already in GridPanel, so repeated updates do
            // not add the control twice.
            AddElement(this);
        }

        public virtual void ForceUpdate()
        {
            Update();
        }

        protected virtual void AddElement(UIElement element)
        {
            UIComponent.AddUIElement(element);
        }

        protected virtual void RemoveElement(UIElement element)
        {
            UIComponent.RemoveUIElement(element);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// 获取数据组件
        /// </summary>
        protected DataComponent DataComponent
        {
            get { return Chart != null ? Chart.DataComponent : null; }
        }

        /// <summary>
        /// 获取界面组件
        /// </summary>
        protected UIComponent UIComponent
        {
            get { return Chart != null ? Chart.UIComponent : null; }
        }

        /// <summary>
        /// 获取或设置D3Chart控件
        /// </summary>
        public D3Chart Chart
        {
            get { return (D3Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        #endregion Properties
    }

    #endregion D2Plugin
}
