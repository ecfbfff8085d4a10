/*
 * Hosts the acoustics analysis pages in one control. A host must call SetInterface first: it
 * stores the analysis, signal lookup and project, and reveals only the menu buttons whose
 * authorization check passes. Each button handler highlights its button across both menu panels,
 * builds its page on first use from the stored references, and swaps the page into borderChild
 * unless it is already shown. Pages are cached in fields and reused on later clicks, while
 * Unloaded clears most of those fields so those pages are rebuilt afterwards.
 */
using CommonInterface;
using FenbeVel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Algorithm
{
    /// <summary>
    /// AcousticsView.xaml 的交互逻辑
    /// </summary>
    public partial class AcousticsView : UserControl, AnalysisMainForm
    {
        public AcousticsView()
        {
            InitializeComponent();

            // Unloaded is hooked here so that cached pages are released when the control leaves
            // the visual tree.
            this.Unloaded += new RoutedEventHandler(AcousticsView_Unloaded);
        }

        /// <summary>
        /// Each click handler builds its page only while its field is null, so clearing these
        /// fields makes the next click construct a fresh page.
        /// </summary>
        void AcousticsView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.arrayView = null;
            this.pressureView = null;
            this.strengthView = null;
            this.strengthMapView = null;
            this.evaluateView = null;
            this.soundCoeffientView = null;
            this.m_LanguageDefinitionView = null;
        }


        #region AnalysisMainForm 成员

        /// <summary>
        /// Returns the control itself so the host can place it directly in its layout.
        /// </summary>
        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// This must run before any button handler, because the handlers pass the references stored
        /// here into page constructors. The "as" cast gives null when analysis is not an
        /// AnalysisAcoustics, and pages would then be built with a null analysis.
        /// </summary>
        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal,IProject _iproject)
        {
            this.analysisAcoustics = analysis as AnalysisAcoustics;
            this.lookupSignal = lookupSignal;
            this.project = _iproject;


            // buttonCount1 tallies revealed buttons in the group bordered by borderMenu1, and
            // buttonCount2 those bordered by borderMenu2.
            int buttonCount1 = 0, buttonCount2 = 0;

            // Each button is shown only when the authorization check for its fixed GUID succeeds.
            // The pressure page is also opened at once, which makes it the default page whenever
            // it is allowed.
            if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("06D617BD-0111-45DC-ABDA-84AA9CBD5D39")))
            {
                this.btnPressure.Visibility = Visibility.Visible;
                // The handler is called with a null event argument, which it never reads, because
                // the sender alone drives selection.
                btnPressure_Click(btnPressure, null);
                buttonCount1++;
            }
            if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("5EC263E7-B233-449E-9748-CFD1C9EF983C")))
            {
                this.btnStrength.Visibility = Visibility.Visible;
                buttonCount1++;
            }
            if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("03304F14-6321-4D18-B075-6052E654CED0")))
            {
                this.btnEvaluate.Visibility = Visibility.Visible;
                buttonCount1++;
            }
            if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("937E2A5D-2704-44D8-AF54-FCABA174E313")))
            {
                this.btnDefinition.Visibility = Visibility.Visible;
                buttonCount1++;
            }

            // These four buttons are revealed only for offline analysis. When online, buttonCount2
            // stays zero and the second menu is collapsed.
            if (!analysis.IsOnLine)
            {
                if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("C6A55BFD-C523-4215-88AD-3CFE6162DC68")))//点阵
                {
                    this.btnArray.Visibility = Visibility.Visible;
                    buttonCount1++;
                }
                if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("AE31FE31-EEB7-41C5-80C1-9C4A8ABC7679")))//功率
                {
                    this.btnPower.Visibility = Visibility.Visible;
                    buttonCount2++;
                }
                if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("D961EA21-908D-4764-854C-74589202C761")))//云图
                {
                    this.btnStrengthMap.Visibility = Visibility.Visible;
                    buttonCount2++;
                }
                if (ObdeVio.AuthQuery.Validate(ObdeVio.ExtFun.ToGuid("D582D562-007D-4DDF-9122-3372AFB2D147")))//吸声系数
                {
                    this.btnCoefficient.Visibility = Visibility.Visible;
                    buttonCount2++;
                }
            }
            // A group with no revealed button has its border collapsed. For example, online with
            // every check passing gives counts of 4 and 0, so only borderMenu2 is hidden.
            if (buttonCount1 == 0)
            {
                this.borderMenu1.Visibility = Visibility.Collapsed;
            }
            if (buttonCount2 == 0)
            {
                this.borderMenu2.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region 事件

        /// <summary>
        /// All eight handlers follow one pattern: select the clicked button, create the page once,
        /// then skip SetChild when that page is already displayed so the border is not reassigned.
        /// </summary>
        void btnPressure_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;            
            SelectButton(button);
            UIElement child = GetChild();            
            if (this.pressureView == null)
            {
                // The page keeps the analysis and lookup passed at construction, so it reflects
                // the SetInterface values current when it was first built.
                this.pressureView = new PressureView(this.analysisAcoustics, this.lookupSignal);
            }            
            if (child == this.pressureView)
            {
                return;
            }            
            SetChild(this.pressureView);
        }

        void btnStrength_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.strengthView == null)
            {
                this.strengthView = new StrengthView(this.analysisAcoustics, this.lookupSignal);
            }
            if (child == this.strengthView)
            {
                return;
            }
            SetChild(this.strengthView);
        }

        void btnPower_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.powerView == null)
            {
                // Unlike most pages, the power page receives the project instead of the signal
                // lookup.
                this.powerView = new PowerView(this.analysisAcoustics, this.project);
            }
            if (child == this.powerView)
            {
                return;
            }
            SetChild(this.powerView);
        }


        void btnArray_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.arrayView == null)
            {
                this.arrayView = new MatrixView(this.analysisAcoustics, this.lookupSignal);
            }
            if (child == this.arrayView)
            {
                return;
            }
            SetChild(this.arrayView);
        }

        void btnStrengthMap_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.strengthMapView == null)
            {
                // This page and the coefficient page are the only ones that receive all three
                // stored references.
                this.strengthMapView = new StrengthMapView(this.analysisAcoustics,this.lookupSignal,this.project);
            }
            if (child == this.strengthMapView)
            {
                return;
            }
            SetChild(this.strengthMapView);
        }

        void btnEvaluate_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.evaluateView == null)
            {
                this.evaluateView = new EvaluateView(this.analysisAcoustics,this.lookupSignal);
            }
            if (child == this.evaluateView)
            {
                return;
            }
            SetChild(this.evaluateView);
        }

        void btnDefinition_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.m_LanguageDefinitionView == null)
            {
                this.m_LanguageDefinitionView = new LanguageDefinitionView(this.analysisAcoustics,this.lookupSignal);
            }
            if (child == this.m_LanguageDefinitionView)
            {
                return;
            }
            SetChild(this.m_LanguageDefinitionView);
        }

       

        void btnCoeffient_Click(object sender, MouseButtonEventArgs e)
        {
            DHImageButton button = sender as DHImageButton;
            SelectButton(button);
            UIElement child = GetChild();
            if (this.soundCoeffientView == null)
            {
                this.soundCoeffientView = new SoundCoeffientView(this.analysisAcoustics,this.lookupSignal,this.project);
            }
            if (child == this.soundCoeffientView)
            {
                return;
            }
            SetChild(this.soundCoeffientView);
        }
        


        #endregion

        #region 私有

        /// <summary>
        /// borderChild displays one page at a time. Assigning it replaces the shown page, while the
        /// previous page stays cached in its field.
        /// </summary>
        private void SetChild(UIElement child)
        {
            borderChild.Child = child;
        }

        private UIElement GetChild()
        {
            return borderChild.Child;
        }

        /// <summary>
        /// Both menu panels are scanned, so a click in one group also clears any highlight left in
        /// the other group.
        /// </summary>
        private void SelectButton(DHImageButton button)
        {
            SelectButton(spMenus1, button);
            SelectButton(spMenus2, button);
        }

        /// <summary>
        /// Every child of the panel other than the given button is deselected, then that button is
        /// selected, even when it lives in the other panel. Children are enumerated as
        /// DHImageButton, so each panel child is cast to that type.
        /// </summary>
        private void SelectButton(Panel p,DHImageButton button)
        {           
            foreach (DHImageButton b in p.Children)
            {
                if (b != button)
                {
                    b.IsSelected = false;
                }
            }
            button.IsSelected = true;
        }
        #endregion


        /// <summary>
        /// These references are supplied by SetInterface and shared by every page constructor.
        /// </summary>
        private AnalysisAcoustics analysisAcoustics;
        private ILookupSignal lookupSignal;
        /// <summary>
        /// One cached page per button, each null until its button is first clicked.
        /// </summary>
        private MatrixView arrayView;
        private PressureView pressureView;
        private StrengthView strengthView;
        private StrengthMapView strengthMapView;
        private EvaluateView evaluateView;
        private LanguageDefinitionView m_LanguageDefinitionView;
        private PowerView powerView;
        private SoundCoeffientView soundCoeffientView;
        private IProject project;
    }
}
