/*
 * A ribbon tab that shows a model-editing view inside a host panel. The view is created on first
 * use with the project path and model files from MAGlobal.ST. Its state-change event copies the
 * view's changed flag into MAGlobal.ST.IsModeChanged. Before another tab is selected the view
 * saves its work. A container must be supplied by the constructor or SetContentContainer before
 * DisplayView runs.
 */
using ObdeVio;
using System.Windows;
using System.Windows.Controls;

namespace ModalAnalysis.Views
{
    /// <summary>
    /// 模型编辑选项卡
    /// </summary>
    public partial class ModelEditTab : DH.CustomControls.RibbonTabItem, IModelAnalysisTab
    {
        /// <summary>
        /// Created by the EditView getter on first access.
        /// </summary>
        private ModelEditView editView;
        private Panel container;

        public ModelEditTab(Panel contentContainer) : this()
        {
            container = contentContainer;
        }

        #region -- [User definition] --

        /// <summary>
        /// 页面内容界面元素
        /// </summary>
        private ModelEditView EditView
        {
            get
            {
                // Project path and file list are read once, at creation; later changes to
                // MAGlobal.ST do not reach an existing view.
                if (editView == null)
                {
                    editView = new ModelEditView();
                    editView.ProjectPath = MAGlobal.ST.ProjectPath;
                    editView.Files = MAGlobal.ST.ModelFiles;
                    editView.ChangeModalState += editView_ChangeModalState;
                }

                return editView;
            }
        }

        void editView_ChangeModalState(object sender, RoutedEventArgs e)
        {
            // Mirrors the view's changed flag into the shared global state.
            MAGlobal.ST.IsModeChanged = EditView.IsModelStateChanged;
        }

        private Panel Container
        {
            get
            {
                // Accessing the container before one is set throws instead of returning null.
                if (container == null)
                {
                    throw new System.ArgumentNullException();
                }

                return container;
            }
        }

        #endregion

        #region -- [Launch procedure] --

        /// <summary>
        /// 构造函数
        /// </summary>
        public ModelEditTab()
        {
            InitializeComponent();
            // Vertical scrolling of the ribbon groups is turned off.
            GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        /// <summary>
        /// 设置页面内容容器
        /// </summary>
        /// <param name="panel">内容容器</param>
        public void SetContentContainer(Panel panel)
        {
            container = panel;
        }
        #endregion

        #region -- [Interface interaction] --

        /// <summary>
        /// 显示页面
        /// </summary>
        public void DisplayView()
        {
            // The panel is emptied so the editor is its only child.
            Container.Children.Clear();
            Container.Children.Add(EditView);
        }

        /// <summary>
        /// 页面状态
        /// </summary>
        public bool HiddenToolBar
        {
            get
            {
                // Always true for this tab.
                return true;
            }
        }

        /// <summary>
        /// 执行之前操作
        /// </summary>
        /// <param name="e">参数列表</param>
        public void BeforeSelectionChanged(RoutedEventArgs e, DH.CustomControls.RibbonTabItem selection)
        {
            // Reselecting this same tab skips the save.
            if (selection == this)
            {
                return;
            }
            // The getter creates the view when needed, so this check always passes and the save
            // runs on every switch away.
            if (EditView != null)
            {
                editView.SaveBeforeOp();
                if (e != null && selection != null)
                {
                    // After saving, the target tab is selected when both event args and a target
                    // are given.
                    selection.IsSelected = true;
                }
            }
        }

        #endregion
    }
}
