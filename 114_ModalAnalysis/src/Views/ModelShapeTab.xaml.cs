/*
 * A ribbon tab that shows one ModelShapeView in a panel supplied through the constructor or
 * SetContentContainer. DisplayView clears that panel and adds the view, which is created on first
 * use and then reused. HiddenToolBar always reports true, and BeforeSelectionChanged does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// ModelShapeTab.xaml 的交互逻辑
    /// </summary>
    public partial class ModelShapeTab : DH.CustomControls.RibbonTabItem, IModelAnalysisTab
    {
        #region Ctor

        public ModelShapeTab(Panel contentContainer)
            : this()
        {
            this.container = contentContainer;
        }

        #endregion

        #region 属性

        private System.Windows.Controls.Panel container;

        private System.Windows.Controls.Panel Container
        {
            get
            {
                if (container == null)
                {
                    throw new ArgumentNullException();
                }
                return container;
            }
        }

        private ModelShapeView view;
        private ModelShapeView View
        {
            get
            {
                if (view == null)
                {
                    // Created on first access and kept, so repeated DisplayView calls show the
                    // same view instance.
                    view = new ModelShapeView();
                }
                return view;
            }
        }
        #endregion

        #region 事件

        public ModelShapeTab()
        {
            InitializeComponent();
            // Turns off vertical scrolling in the tab's group area.
            GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }
        #endregion

        #region 方法

        public void SetContentContainer(System.Windows.Controls.Panel panel)
        {
            container = panel;
        }

        public void DisplayView()
        {
            // Clearing first leaves this view as the panel's only child.
            container.Children.Clear();
            container.Children.Add(View);
        }

        #endregion

        #region IModalAnalysisTab 成员

        public bool HiddenToolBar
        {
            get { return true; }
        }

        public void BeforeSelectionChanged(RoutedEventArgs e, DH.CustomControls.RibbonTabItem selection)
        {
        }

        #endregion
    }
}
