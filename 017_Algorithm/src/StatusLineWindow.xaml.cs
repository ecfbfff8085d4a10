/*
 * Provides a WPF dialog for configuring a status-line group. The user picks input signals with a
 * direction for each, a window type, an analysis block size and a Gezhi value, and the dialog
 * writes these straight into the group and its StatusLineParam. It also previews the first
 * algorithm's output signals one at a time. The constructor only swaps the left view's input list
 * for a signal selector. The control handlers are attached only in Init(group, ...), which must
 * run before the dialog is used, since every handler reads m_Group. Each selection change relinks
 * the group's sources, updates the group and refreshes the preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DHCompute;
using ViewControl;
using PreviewControl;
using Algorithm.StatusLine;

namespace Algorithm
{
    /// <summary>
    /// StatusLineWindow.xaml 的交互逻辑
    /// </summary>
    public partial class StatusLineWindow : Window, IMath,IDisposable
    {
        public StatusLineWindow()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Set in Init from the passed group through an 'as' cast, so it is null when the group is
        /// not a StatusLineGroup.
        /// </summary>
        private StatusLineGroup m_Group;
        private ILookupSignal m_LookupSignal;
        private StatusLineSignalSelect m_SignalSelect;
        private StatusLineParam m_StatusLineParam;
        /// <summary>
        /// Position within the first algorithm's DesSignals that is shown in the preview; the
        /// navigation buttons move it by one.
        /// </summary>
        private int m_CurrentIndex = 0;
        /// <summary>
        /// Controls whether input lookup considers links, and whether downstream groups get
        /// algorithms created automatically after a relink.
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// Replaces the left view's InputCheckList with the status-line signal selector in grid row
        /// 1, so inputs are chosen together with a direction.
        /// </summary>
        private void Init()
        {
            m_SignalSelect = new StatusLineSignalSelect();
            m_SignalSelect.Margin = new Thickness(0,15,0,0);
            this.mathLeftView.RootGrid.Children.Remove(this.mathLeftView.InputCheckList);
            this.mathLeftView.RootGrid.Children.Add(m_SignalSelect);
            Grid.SetRow(m_SignalSelect, 1);
            mathLeftView.m_perbackgrid.Visibility= System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        public void Init(Group statusLineGroup, ILookupSignal ilookupSignal, IProject iProject,bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;

            this.m_Group = statusLineGroup as StatusLineGroup;
            m_LookupSignal = ilookupSignal;
            m_StatusLineParam = m_Group.GetStatusLineParam();
            // Handlers are removed before they are added again so that calling Init more than once
            // does not subscribe them twice. Removing with a new delegate works because delegates
            // on the same target and method compare equal.
            RemoveEvent();
            InitUI();
            InitChat();     
            ShowOutText();
            AddEvent();
        }

        private void RemoveEvent()
        {
            mathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            comline.SelectionChanged -= new SelectionChangedEventHandler(comline_SelectionChanged);
            btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            mathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
            m_SignalSelect.SelectionChanged -= new Action<List<WpfSignal>>(m_SignalSelect_SelectionChanged);
            comwin.SelectionChanged -= new SelectionChangedEventHandler(comwin_SelectionChanged);
            comgezhi.SelectionChanged -= new SelectionChangedEventHandler(comgezhi_SelectionChanged);
            btnOK.Click -= new RoutedEventHandler(btnOK_Click);
        }

        private void AddEvent()
        {
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            comline.SelectionChanged += new SelectionChangedEventHandler(comline_SelectionChanged);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            m_SignalSelect.SelectionChanged += new Action<List<WpfSignal>>(m_SignalSelect_SelectionChanged);
            comwin.SelectionChanged += new SelectionChangedEventHandler(comwin_SelectionChanged);
            comgezhi.SelectionChanged += new SelectionChangedEventHandler(comgezhi_SelectionChanged);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
        }
        private   void InitChat()
        {
            ViewControlParam viewParam = new ViewControlParam();
            // Limits the preview chart to audio-type signals.
            viewParam.SupportSignalType = new int[] { SignalType.AudioSignal };

            dhPreview.commonPreview.SetChartParam(viewParam);
            dhPreview.SetGroup(m_Group);
        }
        private void InitUI()
        {
            SignalValidation signalValidation = new SignalValidation(m_Group);
            // Hands over GetDesSignal so the validation always sees the output currently selected
            // by m_CurrentIndex.
            signalValidation.m_GetDesSignal = GetDesSignal;
            this.mathLeftView.SetSignalValidation(signalValidation);

            this.mathLeftView.SetGroup(m_Group);

            this.mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;

            // Candidate inputs come from the lookup, with the link flag passed through. The
            // outputs are the group's existing source signals.
            List<Signal> oIputSignal = SignalHelper.GetInputSignals(m_Group, m_LookupSignal, 0, m_IsConsiderLink);
            List<Signal> oOutputSignal = m_Group.GetSourceSignals();
            
            List<int> Items = new List<int>();
            Items.Add(32852);
            Items.Add(32853);
            Items.Add(32854);
            Items.Add(32855);

            m_SignalSelect.SetParam(oIputSignal, oOutputSignal, Items);

            // Adds the six localized window names for text ids 5274 to 5279. Their order must
            // match the WIN_TYPE values, because the selected index is cast to WIN_TYPE in both
            // directions.
            comwin.Items.Clear();
            for (int i = 5274; i < 5280; i++)
            {
                comwin.Items.Add(ObdeVio.MultiLanguage.GetText(i));
            }

            this.comgezhi.Items.Clear();
            this.comgezhi.Items.Add("None");
            this.comgezhi.Items.Add("0.1");
            this.comgezhi.Items.Add("0.2");
            this.comgezhi.Items.Add("1");
            this.comgezhi.Items.Add("2");
            this.comgezhi.Items.Add("10");
            comgezhi.Text= m_Group.GetStatusLineParam().Gezhi.ToString();

            // A stored Gezhi of 0 is shown as the "None" entry.
            if (comgezhi.Text == "0")
                this.comgezhi.Text = "None";

            int AnalysisBlockSize = m_Group.GetAnalysisBlockSize();
            // Shows the block size as a percentage of 256, using integer division. For example,
            // 512 gives 512*100/256 = 200. comline_SelectionChanged converts back with 200*256/100
            // = 512.
            this.comline.Text =  (AnalysisBlockSize * 100 / 256).ToString();

            comwin.SelectedIndex = (int)m_Group.GetStatusLineParam().WindowParam;
            if (comwin.Text == null)
                comwin.Text = ObdeVio.MultiLanguage.GetText(5275);
        }
       
        /// <summary>
        /// Returns the output at m_CurrentIndex of the first algorithm. It returns null when the
        /// group has no algorithms or the index is past the end.
        /// </summary>
        private Signal GetDesSignal()
        {
            Signal oSignal = null;

            if (m_Group.Algorithms.Count <= 0)
                return oSignal;

            DHAlgorithm oAlgorithm = m_Group.Algorithms[0];
            if (m_CurrentIndex < oAlgorithm.DesSignals.Count)
            {
                oSignal = oAlgorithm.DesSignals[m_CurrentIndex];
            }
            return oSignal;
        }

        /// <summary>
        /// 鼠标移动窗体事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only from the top 20-pixel strip of the window. DragMove is valid
            // here because the left button is down.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
                this.DragMove();
        }

        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            m_CurrentIndex--;

            ShowOutText();           
        }

        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            m_CurrentIndex++;

            ShowOutText();
        }

        /// <summary>
        /// Clamps m_CurrentIndex into [0, count-1] after the outputs change. For example, index 3
        /// with 2 outputs becomes 1. With no outputs it becomes -1 and then 0.
        /// </summary>
        private void CheckCurrentIndex()
        {
            int iCount = 0;
            if (m_Group.Algorithms.Count > 0)
            {
                DHAlgorithm oAlgorithm = m_Group.Algorithms[0];
                iCount = oAlgorithm.DesSignals.Count;
            }

            if (m_CurrentIndex >= iCount)
                m_CurrentIndex = iCount - 1;

            if (m_CurrentIndex < 0)
                m_CurrentIndex = 0;
        }
        /// <summary>
        /// Shows the current output's name and sends it to the preview; a null signal is still
        /// passed to the preview. Navigation buttons appear only when there are two or more
        /// outputs. With 3 outputs at index 2, "back" is disabled and "pre" is enabled.
        /// </summary>
        private void ShowOutText()
        {
            Signal oSignal = GetDesSignal();
            if (oSignal != null)
            {
                mathLeftView.m_signaltitle.Text = oSignal.GetName();
            }
            dhPreview.SetSignal(oSignal);

            List<Signal> oTempList = new List<Signal>();
            if (m_Group.Algorithms.Count > 0)
            {
                foreach (Signal oOutSignal in m_Group.Algorithms[0].DesSignals)
                {
                    oTempList.Add(oOutSignal);
                }
            }
            if (oTempList.Count <= 1)
            {
                mathLeftView.btnpre.Visibility = System.Windows.Visibility.Collapsed;
                mathLeftView.btnback.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                mathLeftView.btnpre.Visibility = System.Windows.Visibility.Visible;
                mathLeftView.btnback.Visibility = System.Windows.Visibility.Visible;

                if (m_CurrentIndex == 0)
                {
                    mathLeftView.btnpre.IsEnabled = false;
                }
                else
                {
                    mathLeftView.btnpre.IsEnabled = true;
                }

                if (m_CurrentIndex == oTempList.Count - 1)
                {
                    mathLeftView.btnback.IsEnabled = false;
                }
                else
                {
                    mathLeftView.btnback.IsEnabled = true;
                }
            }
            mathLeftView.Refresh();
        }

        private void m_SignalSelect_SelectionChanged(List<WpfSignal> lstSelect)
        {
            // An empty or null selection is ignored, so the existing source links stay in place.
            if(lstSelect==null || lstSelect.Count ==0)
            {
                return;
            }
            List<Signal> lstSignal = new List<Signal>();
            List<StatusLineDirectionEnum> lstDirection = new List<StatusLineDirectionEnum>();
            // Builds two parallel lists in which each signal's direction sits at the same position
            // as the signal.
            foreach (WpfSignal inputsignal in lstSelect)
            {
                lstSignal.Add(inputsignal.SelectSignal);
                lstDirection.Add(inputsignal.m_Direction);
            }
            m_Group.LinkSourceSignal(lstSignal, lstDirection);
            // The relink can change how many outputs there are, so the index is clamped before the
            // view is refreshed.
            CheckCurrentIndex();
            ShowOutText();

            m_Group.UpdateGroup();

            // Runs after UpdateGroup, so downstream groups are built from the updated group.
            DesGroupAutoCreateAlg();
        }

        private void comwin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comwin.SelectedItem == null)
                return;

            // The selected index is cast directly to WIN_TYPE, matching the item order set up in
            // InitUI.
            m_Group.GetStatusLineParam().WindowParam = (WIN_TYPE)comwin.SelectedIndex;
        }

        private void comline_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            int bocksize = 256;
            if (comline.SelectedItem == null)
                return;

            // The item is cast to ContentControl, so the cast throws if the items are plain
            // strings. The text is a percentage of 256, which the next line converts into a block
            // size.
            int.TryParse(((ContentControl)this.comline.Items[comline.SelectedIndex]).Content.ToString(), out bocksize);
            bocksize = bocksize * 256 / 100;

            m_Group.SetAnalysisBlockSize(bocksize);

            SetFreScreenValue(bocksize);
        }

        /// <summary>
        /// Shows the sample frequency of the left view's signal divided by count, to three
        /// decimals, using the format text id 5507. For example, 25600 / 512 gives 50.000. Nothing
        /// is shown when there is no signal.
        /// </summary>
        private void SetFreScreenValue(int count)
        {
            Signal signal = this.mathLeftView.GetOneSignal();
            if (null == signal)
            {
                return;
            }
            float value = signal.GetSampleFreq();
            this.tbFreScreenValue.Text = string.Format(ObdeVio.MultiLanguage.GetText(5507), ObdeVio.ExtFun.ToString(value / count, 3, "f"));

        }
        private void comgezhi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comgezhi.SelectedItem == null)
                return;

            // Stores the item's text as it is, so "None" is stored as the string "None" rather
            // than 0.
            m_Group.GetStatusLineParam().Gezhi = comgezhi.SelectedItem.ToString();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DesGroupAutoCreateAlg()
        {
            if (m_IsConsiderLink)
            {
                if (m_Group != null)
                {
                    m_Group.DesGroupAutoCreateAlg();
                }
            }
        }

        #region IMath成员

        /// <summary>
        /// Links one source signal in the X direction and updates the group. It does not refresh
        /// the dialog or create downstream algorithms.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            if (sourceSignal == null)
            {
                return;
            }

            List<Signal> oInputSignalList = new List<Signal>();
            oInputSignalList.Add(sourceSignal);
            List<StatusLineDirectionEnum> lstDirection = new List<StatusLineDirectionEnum>();
            lstDirection.Add(StatusLineDirectionEnum.X);
            m_Group.LinkSourceSignal(oInputSignalList, lstDirection);
            m_Group.UpdateGroup();
        }

        public void SetGroupParam()
        {
        }

        public bool IsNeedSet()
        {
            return false;
        }

        #endregion

        #region IDisposable成员

        /// <summary>
        /// Disposes both hosted controls and detaches every handler that AddEvent attached.
        /// </summary>
        public void Dispose()
        {
            mathLeftView.Dispose();
            dhPreview.Dispose();
            RemoveEvent();
        }

        #endregion
    }
}
