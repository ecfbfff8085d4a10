/*
 * Hosts a window for configuring a three-direction signal group and previewing its output signals.
 * The group-taking Init binds the group and lookup, fills the controls from the group's stored
 * settings, and only then wires the event handlers, so the handlers start from a consistent state.
 * Every later user change goes back into the group and then re-runs a sequence: clamp the output
 * index, refresh the title and preview, update the group, and optionally auto-create algorithms.
 * The output index m_CurrentIndex is shared by the prev/next buttons, GetDesSignal and
 * ShowOutText.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm.ThreeDirection;
using ObdeVio;
using FuntionLib;
using System.Collections.Generic;
using ViewControl;
using System.Linq;
namespace Algorithm
{
    /// <summary>
    /// Interaction logic for ThreeDirectionWindow.xaml
    /// </summary>
    public partial class ThreeDirectionWindow : Window, IDisposable, Algorithm.IMath
    {
        public ThreeDirectionWindow()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Parameterless setup run from the constructor. It fills the block-size list with 2^7
        /// through 2^15 (128 to 32768), stored as doubles. It also swaps the left view's input list
        /// for a SignalSelect placed in grid row 1.
        /// </summary>
        void Init()
        {
            mathLeftView.RootGrid.Children.Remove(mathLeftView.InputCheckList);
            cmbAnalysisBlockSize.Items.Add(Math.Pow(2, 7));
            for (int i = 8; i < 16; i++)
                cmbAnalysisBlockSize.Items.Add(Math.Pow(2, i));
            BindingField();
            m_SignalSelect = new ThreeDirection.SignalSelect();
            this.m_SignalSelect.Margin = new Thickness(0, 15, 0, 0);
            mathLeftView.RootGrid.Children.Add(this.m_SignalSelect);
            this.m_SignalSelect.SetValue(Grid.RowProperty, 1);
            this.mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Each checkbox's Tag holds its process type as an int, which StatGrid_Click casts back to
        /// pick the matching group setter.
        /// </summary>
        private void BindingField()
        {
            cbPsp.Tag = (int)eSignalProcessType.ProcessPsp;
            cbVir.Tag = (int)eSignalProcessType.ProcessVir;
            cbMax.Tag = (int)eSignalProcessType.ProcessMax;
            cbMin.Tag = (int)eSignalProcessType.ProcessMin;
            cbEffect.Tag = (int)eSignalProcessType.ProcessEffect;

        }

        ThreeDirectionGroup m_Group;
        ILookupSignal m_LookupSignal;
        ThreeDirection.SignalSelect m_SignalSelect;
        int m_CurrentIndex = 0;
        bool m_IsConsiderLink = false;
        /// <summary>
        /// Can be called more than once. RemoveEvent runs before the controls are repopulated, and
        /// AddEvent runs last, so the handlers are never subscribed twice. Change events raised
        /// while InitUI loads the group's values do not reach this window's handlers.
        /// </summary>
        public void Init(Group threeDirectionGroup, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            this.m_IsConsiderLink = isConsiderLink;
            m_Group = threeDirectionGroup as ThreeDirectionGroup;
            m_LookupSignal = ilookupSignal;
            RemoveEvent();
            InitUI();

            InitChat();
            ShowOutText();
            AddEvent();
        }

        /// <summary>
        /// Unsubscribing with freshly created delegates still works, because delegate equality
        /// compares the target and the method.
        /// </summary>
        private void RemoveEvent()
        {
            this.mathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
            this.btnOK.Click -= new RoutedEventHandler(btnOK_Click);
            this.btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            this.mathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            this.cmbAnalysisBlockSize.SelectionChanged -= new SelectionChangedEventHandler(cmbAnalysisBlockSize_SelectionChanged);
            this.m_SignalSelect.SelectionChanged -= new Action<List<WpfSignal>>(m_SignalSelect_SelectionChanged);
            // Button.ClickEvent is the routed click shared by ButtonBase controls, so clicks from
            // checkboxes inside statGrid bubble up to this one handler.
            this.statGrid.RemoveHandler(Button.ClickEvent, new RoutedEventHandler(StatGrid_Click));
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }
        private void AddEvent()
        {
            this.mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            this.btnOK.Click += new RoutedEventHandler(btnOK_Click);
            this.btnClose.Click += new RoutedEventHandler(btnClose_Click);
            this.mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            this.cmbAnalysisBlockSize.SelectionChanged += new SelectionChangedEventHandler(cmbAnalysisBlockSize_SelectionChanged);
            this.m_SignalSelect.SelectionChanged += new Action<List<WpfSignal>>(m_SignalSelect_SelectionChanged);
            this.statGrid.AddHandler(Button.ClickEvent, new RoutedEventHandler(StatGrid_Click));
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
        }

        private void InitChat()
        {
            ViewControlParam param = new ViewControlParam();
            param.SupportSignalType = new int[] { 133, 134 };
            dhPreview.commonPreview.SetChartParam(param);
            dhPreview.SetGroup(m_Group);
        }

        /// <summary>
        /// Loads the group's current state into the controls: the five calculation flags, the
        /// analysis block size, and the candidate and source signals for the selector. The three
        /// finisher codes are passed to the selector as exclusions.
        /// </summary>
        private void InitUI()
        {
            SignalValidation signalValidation = new SignalValidation(m_Group);
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);

            mathLeftView.SetSignalValidation(signalValidation);

            mathLeftView.SetGroup(m_Group);
            List<Signal> linkedSignals = SignalHelper.GetInputSignals(m_Group, m_LookupSignal, 0, m_IsConsiderLink);
            List<Signal> sourceSignals = m_Group.GetSourceSignals();
            List<int> excludeFinishers = new List<int>();

            excludeFinishers.Add(30109);
            excludeFinishers.Add(30110);
            excludeFinishers.Add(30111);

            cbPsp.IsChecked = m_Group.IsCalPsp();
            cbVir.IsChecked = m_Group.IsCalVir();
            cbMax.IsChecked = m_Group.IsCalMax();
            cbMin.IsChecked = m_Group.IsCalMin();
            cbEffect.IsChecked = m_Group.IsCalEffect();

            cmbAnalysisBlockSize.Text = m_Group.GetAnalysisBlockSize().ToString();
            m_SignalSelect.SetParam(linkedSignals, sourceSignals, excludeFinishers);
        }
        /// <summary>
        /// Returns the output at m_CurrentIndex from the group's first algorithm. It returns null
        /// when there is no algorithm or the index is past the end. SignalValidation and
        /// ShowOutText both depend on this.
        /// </summary>
        private Signal GetDesSignal()
        {
            Signal outSignal = null;
            DHAlgorithm algorithm;
            if (m_Group.Algorithms.Count > 0)
            {
                algorithm = m_Group.Algorithms[0];
                if (algorithm.DesSignals.Count > m_CurrentIndex)
                    outSignal = algorithm.DesSignals[m_CurrentIndex];
                else
                    outSignal = null;
            }
            return outSignal;
        }
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a strip 20 pixels high across the top of the window starts a drag.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Decrements without a bounds check. ShowOutText disables this button at index 0, so it is
        /// not clicked there.
        /// </summary>
        void btnpre_Click(object sender, RoutedEventArgs e)
        {

            m_CurrentIndex--;
            ShowOutText();
        }

        /// <summary>
        /// Increments without a bounds check. ShowOutText disables this button at the last output.
        /// </summary>
        void btnback_Click(object sender, RoutedEventArgs e)
        {
            m_CurrentIndex++;
            ShowOutText();
        }

        /// <summary>
        /// Clamps m_CurrentIndex into the first algorithm's output range after the group changes.
        /// Example: the index is 4 and only 2 outputs remain, so the index becomes 1. With no
        /// outputs it becomes -1 and the second check resets it to 0.
        /// </summary>
        void CheckCurrentIndex()
        {

            int desCount = 0;
            if (m_Group.Algorithms.Count > 0)
            {
                DHAlgorithm algorithm = m_Group.Algorithms[0];
                desCount = algorithm.DesSignals.Count;
            }
            else
            {
                desCount = 0;
            }
            if (m_CurrentIndex >= desCount)
            {
                m_CurrentIndex = desCount - 1;
            }
            if (m_CurrentIndex < 0)
            {
                m_CurrentIndex = 0;
            }
        }
        /// <summary>
        /// Updates the title and preview for the current output. When no output exists, the title
        /// keeps its old text but the preview still receives null.
        /// </summary>
        void ShowOutText()
        {
            Signal sigOut = GetDesSignal();
            if (sigOut != null)
            {
                mathLeftView.m_signaltitle.Text = sigOut.GetName().ToString();
            }
            dhPreview.SetSignal(sigOut);

            List<Signal> lstHadDes = new List<Signal>();
            if (m_Group.Algorithms.Count > 0)
            {
                foreach (Signal sig in m_Group.Algorithms[0].DesSignals)
                {
                    lstHadDes.Add(sig);
                }
            }
            // Navigation shows only when there are several outputs. Example: with 3 outputs at
            // index 2, prev is enabled and next is disabled.
            if (lstHadDes.Count > 1)
            {
                mathLeftView.btnback.Visibility = Visibility.Visible;
                mathLeftView.btnpre.Visibility = Visibility.Visible;

                if (m_CurrentIndex != 0)
                {
                    mathLeftView.btnpre.IsEnabled = true;
                }
                else
                {
                    mathLeftView.btnpre.IsEnabled = false;
                }

                if (m_CurrentIndex != lstHadDes.Count - 1)
                {
                    mathLeftView.btnback.IsEnabled = true;
                }
                else
                {
                    mathLeftView.btnback.IsEnabled = false;
                }
            }
            else
            {
                this.mathLeftView.btnback.Visibility = Visibility.Collapsed;
                this.mathLeftView.btnpre.Visibility = Visibility.Collapsed;
            }

            mathLeftView.Refresh();
        }
        /// <summary>
        /// 信号选择变更
        /// </summary>
        /// <param name="lstSelect">选择的信号</param>
        void m_SignalSelect_SelectionChanged(List<WpfSignal> lstSelect)
        {
            // An empty or null selection leaves the group's links unchanged.
            if (lstSelect == null || lstSelect.Count == 0)
                return;
            List<Signal> lstSignal = new List<Signal>();
            List<DirectionEnum> directions = new List<DirectionEnum>();

            foreach (WpfSignal wpfSig in lstSelect)
            {
                lstSignal.Add(wpfSig.SelectSignal);
                directions.Add(wpfSig.m_Direction);
            }
            // The selected signals and their directions are passed as parallel lists, so position
            // i in one matches position i in the other.
            m_Group.LinkSourceSignal(lstSignal, directions);

            // Linking can change how many outputs exist, so the index is clamped before anything
            // is shown.
            CheckCurrentIndex();
            ShowOutText();
            m_Group.UpdateGroup();

            DesGroupAutoCreateAlg();
        }

        void StatGrid_Click(object sender, RoutedEventArgs e)
        {
            // Other buttons in statGrid also raise this event. Only checkboxes are handled.
            CheckBox cb = e.OriginalSource as CheckBox;
            if (cb != null)
            {
                bool bCal = cb.IsChecked.Value;
                int tag = (int)cb.Tag;
                switch ((eSignalProcessType)tag)
                {
                    case eSignalProcessType.ProcessNone:
                        break;
                    case eSignalProcessType.ProcessPsp:
                        m_Group.SetCalPsp(bCal);
                        break;
                    case eSignalProcessType.ProcessVir:
                        m_Group.SetCalVir(bCal);
                        break;
                    case eSignalProcessType.ProcessMax:
                        m_Group.SetCalMax(bCal);
                        break;
                    case eSignalProcessType.ProcessMin:
                        m_Group.SetCalMin(bCal);
                        break;
                    case eSignalProcessType.ProcessEffect:
                        m_Group.SetCalEffect(bCal);
                        break;
                    default:
                        break;
                }
                // Toggling a calculation can add or remove outputs, so this uses the same refresh
                // sequence as a selection change.
                CheckCurrentIndex();
                ShowOutText();
                m_Group.UpdateGroup();
                DesGroupAutoCreateAlg();
            }

        }
        void cmbAnalysisBlockSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is a double such as 1024. Its string form is converted to an int
            // for the group.
            if (this.cmbAnalysisBlockSize.SelectedItem != null)
            {
                m_Group.SetAnalysisBlockSize(this.cmbAnalysisBlockSize.SelectedItem.ToString().ToInt());
            }
        }
        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Automatic algorithm creation runs only when the window was opened with isConsiderLink
        /// set.
        /// </summary>
        void DesGroupAutoCreateAlg()
        {
            if (m_IsConsiderLink)
            {
                if (m_Group != null)
                    m_Group.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// Links one source signal in the X direction and updates the group. It does not refresh
        /// the preview or the navigation buttons.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            if (sourceSignal != null)
            {
                List<Signal> lstSignal = new List<Signal>();
                List<DirectionEnum> directions = new List<DirectionEnum>();
                lstSignal.Add(sourceSignal);
                directions.Add(DirectionEnum.X);
                m_Group.LinkSourceSignal(lstSignal, directions);
                m_Group.UpdateGroup();
            }
        }

        public void SetGroupParam()
        {
        }

        public bool IsNeedSet()
        {
            return false;
        }

        /// <summary>
        /// Disposes the child views and then detaches this window's handlers.
        /// </summary>
        public void Dispose()
        {
            this.mathLeftView.Dispose();
            this.dhPreview.Dispose();
            RemoveEvent();
        }
    }
}
