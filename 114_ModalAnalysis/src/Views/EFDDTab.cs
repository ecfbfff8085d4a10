/*
 * Ribbon tab for EFDD analysis that shows one of four views in a panel it does not own, chosen by
 * which toolbar menu button is checked. The views are created on first use, each bound to one
 * shared EFDDParamsIn that also holds the current data file. When the file-changed event reports
 * an EFDD file, the tab resets the parameters and goes back to line analysis. It shows the view
 * again only if the tab is selected. Displaying needs both a selected data file and a panel, given
 * through the constructor or SetContentContainer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ModalAnalysis.Views;
using DH.CustomControls;

namespace ModalAnalysis.Views
{
    public partial class EFDDTab : RibbonTabItem, IModelAnalysisTab
    {
        #region Fields

        private Panel container;
        /// <summary>
        /// Created only in the constructor that takes a panel. SelectedDatafileInfo and all four
        /// views read it, so a tab built with the parameterless constructor has none.
        /// </summary>
        private EFDDParamsIn paramsIn;

        private CalcEigValueView lineAnalysisView;
        private ModelRecognizeView modelRecognizeView;
        private SelfRelationCurveView selfRelationCurveView;
        private DampingValidationView dampingValidationView;

        #endregion

        public EFDDTab(Panel contentContainer)
            : this()
        {
            this.container = contentContainer;
            this.paramsIn = new EFDDParamsIn();

            this.txtDataFileTitle.Text = ObdeVio.MultiLanguage.GetText(4826);

            // ResetData does its UI work through Dispatcher.Invoke, which runs it synchronously on
            // the tab's dispatcher thread.
            ModelEvent.ST.FileChanged += new Action<FileAction>(ResetData);
        }

        private void ResetData(FileAction action)
        {
            MDModel model = ModelData.ST.ModelST;

            DataFileInfo info = ModelData.ST.ModelST.RecognizeModel.DataFile.SelectedDetailFile;

            // The current file is copied into paramsIn for every file action and every method;
            // only the view reset below is limited to EFDD files.
            SelectedDatafileInfo = model.RecognizeModel.DataFile.SelectedDetailFile;

            if ((info != null) && (info.ModelRecognizeMethod == ModalID.EFDD))
            {
                this.Dispatcher.Invoke(new Action(() =>
                   {
                       // The menus are switched directly rather than through MenuButton_Click,
                       // which would return early when line analysis is already checked; the view
                       // is then redrawn only under the IsSelected check.
                       this.UncheckMenusExcept(this.mbLineAnalysis);
                       this.mbLineAnalysis.IsChecked = true;

                       if (this.paramsIn != null)
                       {
                           this.paramsIn.Reset();
                       }

                       // The content panel is shared by all tabs, so the view is shown again only
                       // while this tab is the selected one.
                       if (this.IsSelected)
                       {
                           this.DisplayView();
                       }
                   }));
            }
        }

        private DataFileInfo SelectedDatafileInfo
        {
            get
            {
                return this.paramsIn.CurrentDataFile;
            }

            set
            {
                // Writes only when the reference differs, so reassigning the same file leaves
                // paramsIn's CurrentDataFile untouched.
                if (value != this.paramsIn.CurrentDataFile)
                {
                    this.paramsIn.CurrentDataFile = value;
                }
            }
        }

        #region Ctor

        public EFDDTab()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(EFDDTab_Loaded);
            GroupsContainer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        void EFDDTab_Loaded(object sender, RoutedEventArgs e)
        {
            // The button is already checked when MenuButton_Click runs, so that call returns at
            // its guard. The result is that line analysis ends up as the only checked menu.
            this.mbLineAnalysis.IsChecked = true;
            MenuButton_Click(this.mbLineAnalysis, null);
            UncheckMenusExcept(this.mbLineAnalysis);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clears only views that have already been created; views never shown are still null and
        /// are skipped.
        /// </summary>
        private void ClearChart()
        {
            if (this.lineAnalysisView != null)
            {
                this.lineAnalysisView.ClearChart();
            }

            if (this.modelRecognizeView != null)
            {
                this.modelRecognizeView.ClearChart();
            }

            if (this.selfRelationCurveView != null)
            {
                this.selfRelationCurveView.ClearChart();
            }

            if (this.dampingValidationView != null)
            {
                this.dampingValidationView.ClearChart();
            }
        }

        #endregion

        public void SetContentContainer(Panel panel)
        {
            this.container = panel;
        }

        #region IModelAnalysisTab Members

        public bool HiddenToolBar { get { return false; } }

        public void BeforeSelectionChanged(RoutedEventArgs e, DH.CustomControls.RibbonTabItem selection)
        {
            selection.Equals(this);
        }

        public void DisplayView()
        {
            // With no data file selected the panel is left unchanged, including whatever another
            // tab put there.
            if (this.SelectedDatafileInfo == null)
            {
                return;
            }

            // Container throws ArgumentNullException if no panel was given. Buttons are tested in
            // order: line analysis, model recognize, self relation, damping validation. If none is
            // checked, the panel stays empty but the file name is still updated.
            this.Container.Children.Clear();

            if (this.mbLineAnalysis.IsChecked)
            {
                this.Container.Children.Add(this.LineAnalysisView);
            }
            else if (this.mbModelRecognize.IsChecked)
            {
                this.Container.Children.Add(this.ModelRecognizeView);
            }
            else if (this.mbSelfRelation.IsChecked)
            {
                this.Container.Children.Add(this.SelfRelationCurveView);
            }
            else if (this.mbDampingValidation.IsChecked)
            {
                this.Container.Children.Add(this.DampingValidationView);
            }

            SetViewDataFileInfo();
        }

        private void SetViewDataFileInfo()
        {
            // Assumes a selected file; DisplayView reaches this only after its null check.
            this.txtDataFileName.Text = SelectedDatafileInfo.Name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Throws rather than returning null, so a missing panel fails at the first display instead
        /// of later.
        /// </summary>
        private Panel Container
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

        #region Commands


        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            FenbeVel.MenuButton clikedMenu = sender as FenbeVel.MenuButton;

            // Clicking the button that is already checked does nothing, so the current view is not
            // rebuilt.
            if ((clikedMenu == null) || clikedMenu.IsChecked)
            {
                return;
            }

            this.UncheckMenusExcept(clikedMenu);
            clikedMenu.IsChecked = true;

            DisplayView();
        }

        private void UncheckMenusExcept(FenbeVel.MenuButton menu)
        {
            // Every item in toolbarMenuButtons must be a MenuButton; the foreach cast throws
            // InvalidCastException for any other item.
            foreach (FenbeVel.MenuButton m in toolbarMenuButtons.Items)
            {
                if (!Object.ReferenceEquals(m, menu))
                {
                    m.IsChecked = false;
                }
            }
        }

        #endregion

        #region Tab views

        private CalcEigValueView LineAnalysisView
        {
            get
            {
                // Each view is built once and reused. Later file changes reach it through the
                // shared paramsIn data context rather than by recreating the view.
                if (this.lineAnalysisView == null)
                {
                    this.lineAnalysisView = new CalcEigValueView();
                    this.lineAnalysisView.DataContext = paramsIn;
                    this.lineAnalysisView.ParamChange(MAGlobal.ST.Style);
                }

                return lineAnalysisView;
            }
        }

        private ModelRecognizeView ModelRecognizeView
        {
            get
            {
                if (this.modelRecognizeView == null)
                {
                    this.modelRecognizeView = new ModelRecognizeView();
                    this.modelRecognizeView.DataContext = paramsIn;
                    // These callbacks let the model recognize view switch the tab to the
                    // self-relation or damping-validation view.
                    this.modelRecognizeView.ChangeToSelfRelation = new Action(ChangeToSelfRelationView);
                    this.modelRecognizeView.ChangeToDampingValidation = new Action(ChangeToDampingValidationView);
                    this.modelRecognizeView.ParamChange(MAGlobal.ST.Style);
                }

                return modelRecognizeView;
            }
        }

        private SelfRelationCurveView SelfRelationCurveView
        {
            get
            {
                if (this.selfRelationCurveView == null)
                {
                    this.selfRelationCurveView = new SelfRelationCurveView();
                    this.selfRelationCurveView.DataContext = paramsIn;
                    this.selfRelationCurveView.ParamChange(MAGlobal.ST.Style);
                }

                return selfRelationCurveView;
            }
        }

        private DampingValidationView DampingValidationView
        {
            get
            {
                if (this.dampingValidationView == null)
                {
                    this.dampingValidationView = new DampingValidationView();
                    this.dampingValidationView.DataContext = paramsIn;
                    this.dampingValidationView.ParamChange(MAGlobal.ST.Style);
                }

                return dampingValidationView;
            }
        }

        private void ChangeToSelfRelationView()
        {
            // Goes through MenuButton_Click, so the switch is skipped when the self-relation menu
            // is already checked, and otherwise runs DisplayView.
            MenuButton_Click(this.mbSelfRelation, null);
        }

        private void ChangeToDampingValidationView()
        {
            // Same path as the self-relation switch, for the damping-validation menu.
            MenuButton_Click(this.mbDampingValidation, null);
        }

        #endregion

        #endregion
    }
}
