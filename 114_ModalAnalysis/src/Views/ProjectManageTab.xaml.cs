/*
 * Shows a project management view inside a host panel and forwards the ribbon's New, Open, Rename
 * and Delete commands to that view. The host panel comes from the constructor or
 * SetContentContainer and must be set before DisplayView. When another tab is about to be selected
 * and no project is open, it asks for a file to open, and it marks the selection event handled
 * when the dialog returns false or opening throws.
 */
using System;
using System.Windows; 
using System.Windows.Controls;
using DH.CustomControls;
using ZalneBex;
using ObdeVio;
using FenbeVel;

namespace ModalAnalysis.Views
{
    public partial class ProjectManageTab : RibbonTabItem, IModelAnalysisTab
    {
        private Panel container;

        /// <summary>
        /// Chains to the parameterless constructor so the XAML is loaded before the panel is
        /// stored.
        /// </summary>
        public ProjectManageTab(Panel contentContainer) : this()
        {
            container = contentContainer;
        }

        private ProjectManageView ProjectManage
        {
            get
            {
                // Creates the view on first access if the field is null.
                if (projectManage == null)
                    projectManage = new ProjectManageView();
                return projectManage;
            }
        }

        private Panel Container
        {
            get
            {
                // Throws when no host panel has been set, so DisplayView fails instead of showing
                // nothing.
                if (container == null)
                {
                    throw new ArgumentNullException();
                }
                return container;
            }
        }
        private ProjectManageView projectManage = new ProjectManageView();
        public ProjectManageTab()
        {
            InitializeComponent();
            // Vertical scrolling of the ribbon groups is turned off.
            GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        #region IModelAnalysisTab

        public void SetContentContainer(Panel panel)
        {
            container = panel;
        }
        public void DisplayView()
        {
            // Replaces whatever the host panel showed with this tab's view.
            Container.Children.Clear();
            Container.Children.Add(ProjectManage);
        }
         public bool HiddenToolBar
        {
            get
            {
                // Always false for this tab.
                return false;
            }
        }
        #endregion

        #region Tab functions.
        private void NewProject(object sender, RoutedEventArgs e)
        {
            projectManage.NewProject();
        }

        public void OpenProject(object sender, RoutedEventArgs e)
        {
            // 真正的打开工程.
            projectManage.OpenProject(null);
        }

        public bool OpenProject(string fileName)
        { 
            return projectManage.OpenProject(fileName);
        }

        private void RenameProject(object sender, RoutedEventArgs e)
        {
            projectManage.RenameProject();
        }

        private void DeleteProject(object sender, RoutedEventArgs e)
        {
            projectManage.DeleteProject();
        }

        #endregion

        public void BeforeSelectionChanged(RoutedEventArgs e, RibbonTabItem selection)
        {
            if (selection == this)
                return;//已选择
            if (!MAGlobal.ST.CurProject.IsOpenProject())
            {
                // The callback opens the chosen file; if that throws, a message box is shown and
                // the event is marked handled.
                bool isOpen = WpfUtil.OpenFile
                    (1009, string.Empty, 
                    delegate(string fileName)
                    {
                        try
                        {
                            OpenProject(fileName);
                        }
                        catch
                        {
                            DHMsgBox.Show(286);
                            e.Handled = true;
                        }
                    });
                // A false result from OpenFile also marks the event handled.
                if (isOpen == false)
                {
                    e.Handled = true;
                }
            }
        }
    }
}
