/*
 * Code-behind for a WPF dialog that edits the FFT analysis settings of an FFTGroup and previews
 * the resulting output signals. Init clones the group's selection and algorithm parameters, fills
 * the combo boxes, and calls InitLoad to copy the group's current settings into the controls. Only
 * after that does it attach most change handlers, so loading the values does not write them back
 * to the group. From then on, each handler pushes one setting into the group; for options that
 * change the outputs, it also refreshes the preview with ShowOutPut, updates the group and lets
 * linked groups rebuild their algorithms. The left signal list picks the source signal,
 * m_desSignalIndex and CurDesSignal pick one of its algorithm's outputs, and m_isFirst decides
 * whether that output's colour is read or overwritten.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;
using AnalysisInterface;

namespace Algorithm
{
    /// <summary>
    /// FFTWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FFTWindow : Window, IMath, IDisposable
    {
        /// <summary>
        /// Registers the title-strip drag handler and binds the exponent value's validation rule.
        /// Init has to be called before the other handlers run, because they all use m_fftGroup and
        /// only Init assigns it.
        /// </summary>
        public FFTWindow()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            ValidBinding();
        }

        public delegate void GroupOperate(FFTGroup fftgroup);
        public GroupOperate GroupCallBack = null;
        public int m_colorValue;                            //当前信号的颜色    
        /// <summary>
        /// Maps each spectrum display label to the integer of its FFTSPECTRYM_TYPE. The keys fill
        /// m_comAmp, m_comAmp_SelectionChanged looks up by key, and InitLoad searches by value to
        /// show the group's current type.
        /// </summary>
        private Dictionary<string, int> m_valueType = new Dictionary<string, int>()
        {
            {"幅值",(int)FFTSPECTRYM_TYPE.SPECTRYM_A},
            {"功率",(int)FFTSPECTRYM_TYPE.SPECTRYM_G},
            {"功率谱密度",(int)FFTSPECTRYM_TYPE.SPECTRYM_GZY},
            {"功率谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_GLP},
            {"幅值谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_A2},
            {"有效值谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_AX},
            {"声压级A网络谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_DBA},
            {"声压级B网络谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_DBB},
            {"声压级C网络谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_DBC},
            {"声压级L网络谱",(int)FFTSPECTRYM_TYPE.SPECTRYM_DBL},
        };
        public List<string> m_lstUnit = new List<string>();
        /// <summary>
        /// When true, ShowOutPut reads the shown output signal's colour into m_colorValue; when
        /// false, it writes m_colorValue back onto the signal. Every action that changes which
        /// signal is shown sets this back to true.
        /// </summary>
        private bool m_isFirst = true;
        private ILookupSignal m_ilookupsignal; 
        private FFTGroup m_fftGroup;
        /// <summary>
        /// Snapshots taken in Init before any edit; IsNeedSet compares them with the group's live
        /// parameters.
        /// </summary>
        private FFT_SEL m_CloneSelParam;
        private FFTAlgParam m_CloneAlgParam;
        /// <summary>
        /// Position in the selected source algorithm's DesSignals list. GetDesSignal clamps it, the
        /// prev and next buttons move it by one, and checking or clicking a signal resets it to 0.
        /// </summary>
        private int m_desSignalIndex = 0;         //索引

        private Signal m_CurSignal;
        /// <summary>
        /// When false, DesGroupAutoCreateAlg does nothing; the value is also passed to the left
        /// view's InitSignals.
        /// </summary>
        private bool m_IsConsiderLink;
        private bool m_IsCaldarioFFTLine = false; 

        /// <summary>
        /// Window types offered in m_comwin, in this order. Each entry pairs the displayed name
        /// with the WIN_TYPE stored in the group, and InitLoad selects the entry whose RealWinType
        /// matches the group's.
        /// </summary>
        private List<WinTypeItem> m_lstWinTypeItem = new List<WinTypeItem>() 
        {
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.WIN_TYPE_FLATTOP),RealWinType=WIN_TYPE.WIN_TYPE_FLATTOP },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.WIN_TYPE_HANNING),RealWinType=WIN_TYPE.WIN_TYPE_HANNING },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.WIN_TYPE_HAMMING),RealWinType=WIN_TYPE.WIN_TYPE_HAMMING },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.CSWIN),RealWinType=WIN_TYPE.CSWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.HNMWIN),RealWinType=WIN_TYPE.HNMWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.HNSWIN),RealWinType=WIN_TYPE.HNSWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.FFWIN),RealWinType=WIN_TYPE.FFWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.BMHWIN),RealWinType=WIN_TYPE.BMHWIN },  
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.SFTWIN),RealWinType=WIN_TYPE.SFTWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.CSCQWIN),RealWinType=WIN_TYPE.CSCQWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.CSLJWIN),RealWinType=WIN_TYPE.CSLJWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.DWFDSC9WIN),RealWinType=WIN_TYPE.DWFDSC9WIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.DWFDSC8WIN),RealWinType=WIN_TYPE.DWFDSC8WIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.FWHWIN),RealWinType=WIN_TYPE.FWHWIN },
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.SINCWIN),RealWinType=WIN_TYPE.SINCWIN }, 
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.GK_FLEXWIN),RealWinType=WIN_TYPE.GK_FLEXWIN },  
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.GK_FLATTOPWIN),RealWinType=WIN_TYPE.GK_FLATTOPWIN }, 
            new WinTypeItem() { ShowWinType=UiFun.GetExtraWindowName(WIN_TYPE.WIN_TYPE_RECTANGLE),RealWinType=WIN_TYPE.WIN_TYPE_RECTANGLE }, 
        };

        /// <summary>
        /// 这个信号的值主要起传递设置，当前正在分析的信号
        /// </summary>
        private Signal CurDesSignal
        {
            get { return m_CurSignal; }

            // Moving the subscription from the old signal to the new one keeps exactly one
            // signal's EventBaseChanged hooked to this window, so colour changes on a previously
            // shown signal no longer repaint the colour block; Dispose removes the last
            // subscription.
            set
            {
                if (null != m_CurSignal)
                {
                    m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(this.EventSignalInfoChangeByOtherPath);
                }

                this.m_CurSignal = value;

                if (null != m_CurSignal)
                {
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(this.EventSignalInfoChangeByOtherPath);
                }
            }
        }

        /// <summary>
        /// 是否支持双通道
        /// </summary>
        /// <param name="m_IniFile"></param>
        /// <returns></returns>
        private bool IsSupportDoubleAmp(CommonIniFile m_IniFile)
        {
            // A nonzero value means enabled; 0 is the default argument passed to ReadInt.
            return (m_IniFile.ReadInt("SystemParameter", "IsSupportDoubleAmp", 0) != 0);
        }

        /// <summary>
        /// 是否支持FFT加权
        /// </summary>
        /// <param name="m_IniFile"></param>
        /// <returns></returns>
        private bool IsSupportFFTWeight(CommonIniFile m_IniFile)
        {
            return (m_IniFile.ReadInt("SystemParameter", "IsSupportFFTWeight", 0) != 0);
        }

        private bool IsCaldarioFFTLine(CommonIniFile m_IniFile)
        {
            bool result = (m_IniFile.ReadInt("SystemParameter", "IsCaldarioFFTLine", 0) != 0);
            // Besides returning the setting, this also stores it in m_IsCaldarioFFTLine.
            m_IsCaldarioFFTLine = result; 
            return result;
        }

        #region IMath 成员

        /// <summary>
        /// Removing with a new delegate instance works because delegates compare equal by target
        /// and method. Any handler added in Init or the constructor needs a matching removal here
        /// so the window stops reacting to its child views and to the shown signal once disposed.
        /// </summary>
        public void Dispose()
        {
            this.mathLeftView.Dispose();
            this.dhPreview.Dispose();
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            if (null != m_CurSignal)
            {
                m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(this.EventSignalInfoChangeByOtherPath);
            }

            this.mathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            this.mathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
            this.mathLeftView.SignalChecked -= new RoutedEventHandler(cb_Checked);
            this.mathLeftView.SignalUnchecked -= new RoutedEventHandler(cb_Unchecked);
            this.mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
            this.m_ckAmp.Checked -= new RoutedEventHandler(m_ckAmp_Checked);
            this.m_ckPhase.Checked -= new RoutedEventHandler(m_ckPhase_Checked);
            this.m_ckImg.Checked -= new RoutedEventHandler(m_ckImg_Checked);
            this.m_ckReal.Checked -= new RoutedEventHandler(m_ckReal_Checked);
            this.m_ckComplex.Checked -= new RoutedEventHandler(m_ckComplex_Checked);
            this.m_ckAmp.Unchecked -= new RoutedEventHandler(m_ckAmp_Checked);
            this.m_ckPhase.Unchecked -= new RoutedEventHandler(m_ckPhase_Checked);
            this.m_ckImg.Unchecked -= new RoutedEventHandler(m_ckImg_Checked);
            this.m_ckReal.Unchecked -= new RoutedEventHandler(m_ckReal_Checked);
            this.m_ckComplex.Unchecked -= new RoutedEventHandler(m_ckComplex_Checked);
            this.m_over.SelectionChanged -= new SelectionChangedEventHandler(m_over_SelectionChanged);
            this.m_ckRealType.Checked -= new RoutedEventHandler(m_ckRealType_Checked);
            this.m_ckAvgType.Checked -= new RoutedEventHandler(m_ckAvgType_Checked);
            this.m_comwin.SelectionChanged -= new SelectionChangedEventHandler(m_comwin_SelectionChanged);
            this.m_comAmp.SelectionChanged -= new SelectionChangedEventHandler(m_comAmp_SelectionChanged);
            this.m_comgezhi.SelectionChanged -= new SelectionChangedEventHandler(m_comgezhi_SelectionChanged);
            this.m_comline.SelectionChanged -= new SelectionChangedEventHandler(m_comline_SelectionChanged);
            this.largeFFTValue.LostFocus -= new RoutedEventHandler(largeFFTValue_LostFocus);
            this.largeFFTValue.KeyDown -= new System.Windows.Input.KeyEventHandler(largeFFTValue_KeyDown);
            this.m_LargeFFType.SelectionChanged -= new SelectionChangedEventHandler(m_LargeFFType_SelectionChanged);
            this.m_avgline.Checked -= new RoutedEventHandler(m_avgline_Checked);
            this.m_EXPONENT.Checked -= new RoutedEventHandler(m_EXPONENT_Checked);
            this.m_PEAKHOLD.Checked -= new RoutedEventHandler(m_PEAKHOLD_Checked);
            this.nbExpValue.ValueChanged -= new RoutedEventHandler(nbExpValue_ValueChanged);
            this.nbAveCount.ValueChanged -= new RoutedEventHandler(nbAveCount_ValueChanged);
            this.m_over.KeyDown -= new System.Windows.Input.KeyEventHandler(cmbOverlap_KeyDown);
            this.m_over.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            this.ckZoomFFT.Click -= new RoutedEventHandler(ckZoomFFT_Click);
            this.nbStartFreq.ValueChanged -= new RoutedEventHandler(nbStartFreq_ValueChanged);
            this.nbEndFreq.ValueChanged -= new RoutedEventHandler(nbEndFreq_ValueChanged);
            this.nbZoomIn.ValueChanged -= new RoutedEventHandler(nbZoomIn_ValueChanged);
            this.cmbFFTWeight.SelectionChanged -= new SelectionChangedEventHandler(cmbFFTWeight_SelectionChanged);
        }

        /// <summary>
        /// FFT加权系数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cmbFFTWeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Weight index 1 also sets the spectrum combo to the item whose localized text is id
            // 787. If that changes the selection, m_comAmp_SelectionChanged stores that spectrum
            // type in the group before the weight itself is stored.
            ComboBox cmbFFTWeight = sender as ComboBox;
            if (1 == cmbFFTWeight.SelectedIndex)
            {
                this.m_comAmp.SelectedItem = MultiLanguage.GetText(787);
            }

            this.m_fftGroup.SetFFTWeight(cmbFFTWeight.SelectedIndex);
        }

        void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only whole numbers from 0 to 99 are accepted; an empty box, "abc" or "150" puts the
            // group's current overlap back into the box instead of storing anything.
            string str = this.m_over.Text;
            int flag = 0;
            if (string.IsNullOrEmpty(str) || !int.TryParse(str, out flag) || flag < 0 || flag > 99)
            {
                this.m_over.Text = this.m_fftGroup.GetOverlap().ToString();
                return;
            }

            // Skipping an unchanged value means that pressing Return and then leaving the box
            // stores the overlap only once.
            if (this.m_fftGroup.GetOverlap() == flag)
            {
                return;
            }

            this.m_fftGroup.SetOverlap(flag);
        }

        private void cmbOverlap_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Return commits the typed overlap through the same validation used when the box loses
            // focus.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.cmbOverlap_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a press inside the top 20-pixel strip, across the full window width, starts a
            // window drag, so clicks on the controls below behave normally.
            Rect rt = new Rect(0, 0, this.Width, 20);
            if (rt.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Switches between the normal line-count combo and the large-FFT value panel, and swaps
        /// the title text to match.
        /// </summary>
        private void IsLargeFFT(bool isLargeFFT)
        {
            if (!isLargeFFT)
            {
                this.tbTitle.Text = MultiLanguage.GetText(5247);
                this.txtLines.Visibility = Visibility.Visible;
                this.m_comline.Visibility = Visibility.Visible;
                this.txtLargeFFTLines.Visibility = Visibility.Collapsed;
                this.spLargeFFT.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.tbTitle.Text = MultiLanguage.GetText(5346);
                this.txtLines.Visibility = Visibility.Collapsed;
                this.m_comline.Visibility = Visibility.Collapsed;
                this.txtLargeFFTLines.Visibility = Visibility.Visible;
                this.spLargeFFT.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Order matters here. The parameter clones are taken before anything can change the group,
        /// and the combo boxes are filled before InitLoad selects items in them. Most control
        /// handlers are attached only after InitLoad, so that loading the group's values into the
        /// controls does not write them back; only the left view's handlers are attached before it.
        /// </summary>
        public void Init(Group _fftgroup, ILookupSignal _ilookupSignal,IProject iProject,bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            m_fftGroup = _fftgroup as FFTGroup;
            this.m_CloneSelParam = this.m_fftGroup.m_FFTSel.Clone();
            this.m_CloneAlgParam = this.m_fftGroup.m_FFTAlgParam.Clone();
            m_ilookupsignal = _ilookupSignal; 
            // Offline groups with the extra-gear authorization get extra line-count entries. Each
            // frequency span is divided by 2.56 and truncated, so 5120 becomes "2000", which
            // m_comline_SelectionChanged turns back into 2000 * 256 / 100 = 5120.
            if (_fftgroup != null && !_fftgroup.IsOnLine() && AuthQuery.IsFFTSupportExtraGear)
            {
                foreach (int freSpan in AuthQuery.FFTExtraGear)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = ((int)(freSpan / 2.56f)).ToString(); 
                    this.m_comline.Items.Add(item);
                }
            }
         
            this.dhPreview.SetGroup(m_fftGroup);

            this.mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            this.mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            this.mathLeftView.SignalChecked += new RoutedEventHandler(cb_Checked);
            this.mathLeftView.SignalUnchecked += new RoutedEventHandler(cb_Unchecked);
            this.mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
            // The spectrum list shows the keys of m_valueType, so each selectable item string is a
            // key that m_comAmp_SelectionChanged can look up.
            this.m_comAmp.Items.Clear();
            this.m_comAmp.ItemsSource = null;
            this.m_comAmp.ItemsSource = m_valueType.Keys.ToArray();

            this.m_comwin.Items.Clear();
            foreach (WinTypeItem winItem in m_lstWinTypeItem)
            {
                this.m_comwin.Items.Add(winItem);
            }

            this.InitLoad();

            this.m_ckAmp.Checked += new RoutedEventHandler(m_ckAmp_Checked);
            this.m_ckPhase.Checked += new RoutedEventHandler(m_ckPhase_Checked);
            this.m_ckImg.Checked += new RoutedEventHandler(m_ckImg_Checked);
            this.m_ckReal.Checked += new RoutedEventHandler(m_ckReal_Checked);
            this.m_ckComplex.Checked += new RoutedEventHandler(m_ckComplex_Checked);
            this.m_ckAmp.Unchecked += new RoutedEventHandler(m_ckAmp_Checked);
            this.m_ckPhase.Unchecked += new RoutedEventHandler(m_ckPhase_Checked);
            this.m_ckImg.Unchecked += new RoutedEventHandler(m_ckImg_Checked);
            this.m_ckReal.Unchecked += new RoutedEventHandler(m_ckReal_Checked);
            this.m_ckComplex.Unchecked += new RoutedEventHandler(m_ckComplex_Checked);
            this.m_over.SelectionChanged += new SelectionChangedEventHandler(m_over_SelectionChanged);
            this.m_ckRealType.Checked += new RoutedEventHandler(m_ckRealType_Checked);
            this.m_ckAvgType.Checked += new RoutedEventHandler(m_ckAvgType_Checked);
            this.m_comwin.SelectionChanged += new SelectionChangedEventHandler(m_comwin_SelectionChanged);
            this.m_comAmp.SelectionChanged += new SelectionChangedEventHandler(m_comAmp_SelectionChanged);
            this.m_comgezhi.SelectionChanged += new SelectionChangedEventHandler(m_comgezhi_SelectionChanged);
            this.m_comline.SelectionChanged += new SelectionChangedEventHandler(m_comline_SelectionChanged);
            this.largeFFTValue.LostFocus += new RoutedEventHandler(largeFFTValue_LostFocus);
            this.largeFFTValue.KeyDown += new System.Windows.Input.KeyEventHandler(largeFFTValue_KeyDown);
            this.m_LargeFFType.SelectionChanged += new SelectionChangedEventHandler(m_LargeFFType_SelectionChanged);
            this.m_avgline.Checked += new RoutedEventHandler(m_avgline_Checked);
            this.m_EXPONENT.Checked += new RoutedEventHandler(m_EXPONENT_Checked);
            this.m_PEAKHOLD.Checked += new RoutedEventHandler(m_PEAKHOLD_Checked);
            this.nbExpValue.ValueChanged += new RoutedEventHandler(nbExpValue_ValueChanged);
            this.nbAveCount.ValueChanged += new RoutedEventHandler(nbAveCount_ValueChanged);
            this.m_over.KeyDown += new System.Windows.Input.KeyEventHandler(cmbOverlap_KeyDown);
            this.m_over.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            this.ckZoomFFT.Click += new RoutedEventHandler(ckZoomFFT_Click);
            this.nbStartFreq.ValueChanged += new RoutedEventHandler(nbStartFreq_ValueChanged);
            this.nbEndFreq.ValueChanged += new RoutedEventHandler(nbEndFreq_ValueChanged);
            this.nbZoomIn.ValueChanged += new RoutedEventHandler(nbZoomIn_ValueChanged);
            // The zoom frequency limits are the shown output signal's analysis frequency divided
            // by the zoom factor; for example, 1000 / 4 gives a maximum of 250 for both start and
            // end. Without a current signal the limits are left as they are.
            if (this.ckZoomFFT.IsChecked.Value && this.CurDesSignal != null)
            {
                this.nbEndFreq.Max = this.CurDesSignal.GetAnalysisFreq() / this.nbZoomIn.Value;
                this.nbStartFreq.Max = this.CurDesSignal.GetAnalysisFreq() / this.nbZoomIn.Value;
            }

            // Attached last, after InitLoad has set SelectedIndex from the group, so the loaded
            // weight is neither written back nor able to force the spectrum type.
            this.cmbFFTWeight.SelectionChanged += new SelectionChangedEventHandler(cmbFFTWeight_SelectionChanged);
        }

        private void nbZoomIn_ValueChanged(object sender, RoutedEventArgs e)
        {
            // A value that fails the control's binding validation is ignored, leaving the group
            // unchanged.
            if (Validation.GetHasError(this.nbZoomIn))
            {
                return;
            }

            // The zoom factor is stored even when no output signal is shown; only the frequency
            // limits need the signal.
            this.m_fftGroup.SetZoomFFTZoomInNum((int)this.nbZoomIn.Value);
            if (this.CurDesSignal == null)
            {
                return;
            }

            this.nbEndFreq.Max = this.CurDesSignal.GetAnalysisFreq() / this.nbZoomIn.Value;
            this.nbStartFreq.Max = this.CurDesSignal.GetAnalysisFreq() / this.nbZoomIn.Value;
        }

        private void nbEndFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(this.nbEndFreq))
            {
                return;
            }

            // An end frequency below the start jumps to the end box's maximum instead of being
            // rejected, and the group then receives that maximum.
            if (this.nbStartFreq.Value > this.nbEndFreq.Value)
            {
                this.nbEndFreq.Value = this.nbEndFreq.Max;
            }

            this.m_fftGroup.SetZoomFFTEndFreq((float)this.nbEndFreq.Value);
        }

        private void nbStartFreq_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(this.nbStartFreq))
            {
                return;
            }

            // A start frequency above the end is reset to 0 before it is stored.
            if (this.nbStartFreq.Value > this.nbEndFreq.Value)
            {
                this.nbStartFreq.Value = 0;
            }

            this.m_fftGroup.SetZoomFFTStartFreq((float)this.nbStartFreq.Value);
        }

        private void ckZoomFFT_Click(object sender, RoutedEventArgs e)
        {
            // The three zoom inputs are disabled first and re-enabled only when the box is
            // checked, so unchecking leaves them disabled.
            this.nbStartFreq.IsEnabled = false;
            this.nbEndFreq.IsEnabled = false;
            this.nbZoomIn.IsEnabled = false;
            if (this.ckZoomFFT.IsChecked == true)
            {
                this.nbStartFreq.IsEnabled = true;
                this.nbEndFreq.IsEnabled = true;
                this.nbZoomIn.IsEnabled = true;
            }

            // Turning zoom on or off changes the outputs, so the preview, the group and linked
            // groups are refreshed, as the output checkboxes do.
            this.m_fftGroup.SetIsZoomFFT(this.ckZoomFFT.IsChecked.Value);
            this.ShowOutPut();
            this.UpdataParent();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 复数输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ckComplex_Checked(object sender, RoutedEventArgs e)
        {
            // Wired to both Checked and Unchecked, so it stores the current state either way, then
            // refreshes the preview, updates the group and lets linked groups rebuild. The
            // amplitude, real, imaginary and phase handlers follow the same pattern.
            this.m_fftGroup.SetCalComplex(this.m_ckComplex.IsChecked.Value);
            this.ShowOutPut();
            this.UpdataParent();
            this.DesGroupAutoCreateAlg();
        }

        private void nbAveCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Only a value without validation errors reaches the group.
            if (!Validation.GetHasError(this.nbAveCount))
            {
                this.m_fftGroup.SetAverageCount((int)this.nbAveCount.Value);
            }
        }

        private void largeFFTValue_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Return commits the value as losing focus does; the null event argument is
                // harmless because that handler does not read it.
                this.largeFFTValue_LostFocus(sender, null);
            }
        }

        private void largeFFTValue_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text equal to the stored value's string means nothing was edited, so no change is
            // sent.
            if (this.largeFFTValue.Text == this.m_fftGroup.m_FFTSel.m_fltValue.ToString())
            {
                return;
            }

            double value = 0;
            // Non-numeric, zero or negative input restores the stored value; for example, typing
            // "-3" shows the group's value again.
            if (!double.TryParse(this.largeFFTValue.Text, out value) || value <= 0)
            {
                this.largeFFTValue.Text = this.m_fftGroup.m_FFTSel.m_fltValue.ToString();
                return;
            }

            this.m_fftGroup.ChangeValue(value);
        }

        private void m_LargeFFType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means no selection. The index itself is passed as the value type,
            // matching InitLoad, which maps type 0 to index 0 and any other type to index 1.
            if (this.m_LargeFFType.SelectedIndex != -1)
            {
                this.m_fftGroup.ChangeValueType(this.m_LargeFFType.SelectedIndex);
            }
        }

        private void nbExpValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The sender is nbExpValue, whose range rule is bound in ValidBinding; while it has
            // any error the group keeps its old value.
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            this.m_fftGroup.SetExpValue((float)this.nbExpValue.Value);
        }

        private void m_over_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbOver = sender as ComboBox;
            int overlap = 0;
            if (cmbOver == null || cmbOver.SelectedIndex == -1)
            {
                return;
            }

            // A failed parse leaves overlap at 0, so a non-numeric item would store 0. The check
            // below avoids a redundant set when the chosen value equals the current overlap.
            int.TryParse((cmbOver.Items[cmbOver.SelectedIndex] as ComboBoxItem).Content.ToString(), out overlap);
            if (this.m_fftGroup.GetOverlap() == overlap)
            {
                return;
            }

            this.m_fftGroup.SetOverlap(overlap);
        }

        /// <summary>
        /// 根据当前组参数初始化界面
        /// </summary>
        private void InitLoad()
        {
            // GetDesSignal is handed to the validation object through its m_GetDesSignal delegate
            // before the left view receives that validation.
            SignalValidation validation = new SignalValidation(this.m_fftGroup);
            validation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            this.mathLeftView.InitSignals(this.m_fftGroup, this.m_ilookupsignal, validation, this.m_IsConsiderLink,
                ItemTypeEnum.CheckBox, true);
            this.m_ckAmp.IsChecked = this.m_fftGroup.m_FFTSel.m_bAmp;
            this.m_ckImg.IsChecked = this.m_fftGroup.m_FFTSel.m_bImg;
            this.m_ckPhase.IsChecked = this.m_fftGroup.m_FFTSel.m_bPhase;
            this.m_ckReal.IsChecked = this.m_fftGroup.m_FFTSel.m_bReal;
            this.m_ckComplex.IsChecked = this.m_fftGroup.m_FFTSel.m_bComplex;
            this.largeFFTValue.Text = this.m_fftGroup.m_FFTSel.m_fltValue.ToString();
            // Value type 0 selects the first entry; any other type selects the second.
            this.m_LargeFFType.SelectedIndex = this.m_fftGroup.m_FFTSel.m_nValueType == 0 ? 0 : 1;
            // The real/average radio pair and the visibility of the averaging controls follow
            // whether the group computes averages.
            if (this.m_fftGroup.CalAverage())
            {
                this.m_ckRealType.IsChecked = false;
                this.m_ckAvgType.IsChecked = true;
                this.IsShowAvg(true);
            }
            else
            {
                this.m_ckRealType.IsChecked = true;
                this.m_ckAvgType.IsChecked = false;
                this.IsShowAvg(false);
            }

            this.IsLargeFFT(this.m_fftGroup.m_FFTSel.m_bLargeFFT);

            // Finds the display label for the group's spectrum type by value. A type not in
            // m_valueType leaves the combo text unchanged, but EnableVisible still runs with that
            // type.
            int spectrumType = this.m_fftGroup.GetSpectrumType();
            if (m_valueType.Values.Contains(spectrumType))
            {
                foreach (string key in m_valueType.Keys)
                {
                    if (m_valueType[key] == spectrumType)
                    {
                        this.m_comAmp.Text = key;
                    }
                }
            }

            this.EnableVisible(spectrumType);

            // A threshold of 0 is shown as "None"; m_comgezhi_SelectionChanged reads "None" back
            // as 0 because the float parse fails.
            this.m_comgezhi.Text = this.m_fftGroup.GetGeZhi().ToString();
            if (this.m_comgezhi.Text == "0")
            {
                this.m_comgezhi.Text = "None";
            }

            // The line count is derived from the block size. A block size of 64 is shown as "16";
            // any other size is shown as blockSize * 100 / 256 in integer arithmetic, so 1024
            // gives "400" and 2048 gives "800". m_comline_SelectionChanged applies the inverse.
            int blockSize = this.m_fftGroup.GetAnalysisBlockSize();
            if (blockSize == 64)
            {
                this.m_comline.Text = "16";
            }
            else
            {
                this.m_comline.Text = (blockSize * 100 / 256).ToString();
            }

            this.SetFreScreenValue(blockSize);

            // If no entry matches the group's window type, the window combo keeps its previous
            // selection.
            WIN_TYPE winType = this.m_fftGroup.GetWindowType();
            foreach (WinTypeItem item in m_lstWinTypeItem)
            {
                if (item.RealWinType == winType)
                {
                    this.m_comwin.SelectedItem = item;
                }
            }

            this.m_over.Text = this.m_fftGroup.GetOverlap().ToString();
            this.nbAveCount.Value = this.m_fftGroup.GetAverageCount();
            AVERAGE_TYPE averageType = this.m_fftGroup.GetAverageType();
            // The exponent input is hidden first and shown only for exponential averaging, where
            // it also receives the group's exponent value.
            this.IsVisibleExpvalue(false);
            switch (averageType)
            {
                case AVERAGE_TYPE.LINER_AVERAGE:
                    this.m_avgline.IsChecked = true;
                    break;
                case AVERAGE_TYPE.EXPONENT_AVERAGE:
                    this.m_EXPONENT.IsChecked = true;
                    this.IsVisibleExpvalue(true);
                    this.nbExpValue.Value = ExtFun.ToDouble(this.m_fftGroup.GetExpValue());
                    break;
                case AVERAGE_TYPE.PEAKHOLD_AVERAGE:
                    this.m_PEAKHOLD.IsChecked = true;
                    break;
                default:
                    break;
            }

            // Runs before Init attaches the zoom handlers, so the zoom values copied in here are
            // not written back to the group.
            this.SetZoomFFTVisible(this.m_fftGroup.IsOnLine());
            this.cmbFFTWeight.SelectedIndex = this.m_fftGroup.GetFFTWeight();
            this.ShowOutPut();
        }

        /// <summary>
        /// For an offline group, shows the zoom section and copies the on/off state, the
        /// frequencies and the zoom factor from the group, enabling the inputs only when zoom is
        /// on. For an online group it changes nothing.
        /// </summary>
        private void SetZoomFFTVisible(bool isonline)
        {
            if (!isonline)
            {
                this.tbZoomFFT.Visibility = Visibility.Visible;
                this.spZoomFFT.Visibility = Visibility.Visible;
                this.ckZoomFFT.IsChecked = this.m_fftGroup.m_FFTSel.m_IsZoomFFT;
                this.nbStartFreq.Value = this.m_fftGroup.GetZoomFFTStartFreq();
                this.nbEndFreq.Value = this.m_fftGroup.GetZoomFFTEndFreq();
                this.nbZoomIn.Value = this.m_fftGroup.GetZoomFFTZoomInNum();
                if (this.ckZoomFFT.IsChecked.Value)
                {
                    this.nbStartFreq.IsEnabled = true;
                    this.nbEndFreq.IsEnabled = true;
                    this.nbZoomIn.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 得到参数计算的信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Resolves the output signal to preview: the source selected in the left list, then
            // the group's algorithm built on it, then that algorithm's DesSignals entry at
            // m_desSignalIndex. The index is clamped to the list, so 3 with two outputs becomes 1
            // and -1 becomes 0. With no algorithm or no outputs, CurDesSignal stays null, which
            // also drops its change subscription.
            DHAlgorithm alg = null;
            Signal sig = null;
            int count = 0;
            this.CurDesSignal = null;
            sig = this.mathLeftView.GetListBoxCurrentSelectSignal();
            alg = this.m_fftGroup.FindAlgBaseSourceSignal(sig);
            count = 0;
            if (alg != null)
            {
                if (alg.DesSignals != null && alg.DesSignals.Count > 0)
                {
                    count = alg.DesSignals.Count;
                    if (this.m_desSignalIndex >= count)
                    {
                        this.m_desSignalIndex = count - 1;
                    }
                    if (this.m_desSignalIndex < 0)
                    {
                        this.m_desSignalIndex = 0;
                    }
                    this.CurDesSignal = alg.DesSignals[this.m_desSignalIndex];
                }
            }
            return this.CurDesSignal;
        }

        /// <summary>
        /// Refreshes the left view and the preview for CurDesSignal as it currently stands; it does
        /// not choose the signal itself. Returns the number of outputs of the selected source's
        /// algorithm, or 0 when no output signal is current.
        /// </summary>
        private int ShowOutPut()
        {
            Signal sig = null;
            DHAlgorithm alg = null;
            int count = 0;
            FFTAlgorithm desAlg = null;
            string str = null;
            this.mathLeftView.Refresh();
            sig = this.mathLeftView.GetListBoxCurrentSelectSignal();
            alg = this.m_fftGroup.FindAlgBaseSourceSignal(sig);
            count = 0;
            // Without a current output, the navigation strip is hidden, the title cleared and the
            // preview given null.
            if (this.CurDesSignal == null)
            {
                this.mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
                this.mathLeftView.m_signaltitle.Text = "";
                this.dhPreview.SetSignal(CurDesSignal);
                return count;
            }

            count = alg.DesSignals.Count;
            // The first display after a selection change takes the signal's own colour; later
            // refreshes of the same selection reapply m_colorValue onto it.
            if (this.m_isFirst)
            {
                this.m_isFirst = false;
                this.m_colorValue = this.CurDesSignal.GetColor();
            }
            else
            {
                CurDesSignal.SetColor(m_colorValue);
            }

            // The title is the signal type name, followed by "--" and the FFT type text when the
            // algorithm is an FFTAlgorithm that returns non-empty text.
            this.mathLeftView.m_signaltitle.Text = this.m_fftGroup.m_AlgorithmQuery.GetSignalTypeName(CurDesSignal.GetSignalType());
            desAlg = alg as FFTAlgorithm;
            if (desAlg != null)
            {
                str = desAlg.GetSignalFFTType(this.CurDesSignal);
                if (!string.IsNullOrEmpty(str))
                {
                    this.mathLeftView.m_signaltitle.Text = this.mathLeftView.m_signaltitle.Text + "--" + str;
                }
            }

            // Prev and next appear only when there is more than one output, and each is then
            // disabled at its end; with 3 outputs, index 0 disables prev and index 2 disables
            // next.
            if (count > 1)
            {
                this.mathLeftView.btnpre.IsEnabled = true;
                this.mathLeftView.btnback.IsEnabled = true;
                this.mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (this.m_desSignalIndex == 0)
            {
                this.mathLeftView.btnpre.IsEnabled = false;
            }
            if (this.m_desSignalIndex == count - 1)
            {
                this.mathLeftView.btnback.IsEnabled = false;
            }
            this.dhPreview.SetSignal(CurDesSignal);
            return count;
        }

        /// <summary>
        /// 这个信号的值主要起传递设置，当前正在分析的信号，其他地方的信号，如播放的缩小，颜色改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the colour block with the colour of the signal carried in the event,
            // keeping it in step with colour changes made elsewhere.
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 信号右键取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            // The checkbox's Tag holds the source signal. Its algorithm is deleted from the group,
            // then the group is updated, the colour is taken afresh and the preview refreshed.
            Signal sig = null;
            sig = ((CheckBox)e.OriginalSource).Tag as Signal;
            DHAlgorithm alg = this.m_fftGroup.FindAlgBaseSourceSignal(sig);
            this.m_fftGroup.DeleteAlgorithm(alg);
            this.UpdataParent();
            this.m_isFirst = true;
            this.ShowOutPut();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 信号右键选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            Signal sig = null;
            sig = ((CheckBox)e.OriginalSource).Tag as Signal;
            // Checking a source signal creates a new FFT algorithm in the group, linked to that
            // one signal, and the preview starts at its first output.
            FFTAlgorithm alg = this.m_fftGroup.CreateFFTAlogrithm();
            alg.LinkSignal(new Signal[] { sig });
            this.UpdataParent();
            this.m_isFirst = true;
            this.m_desSignalIndex = 0;
            this.ShowOutPut();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 单击事件，从左边列表中挑选公共参数设置，最终目的是绑定右边的参数设置组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a list item shows the first output of that source and takes its colour
            // afresh.
            this.m_isFirst = true;
            this.m_desSignalIndex = 0;
            this.ShowOutPut();
        }

        /// <summary>
        /// 分析按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // SetSignalHead runs on the group before the dialog closes.
            this.m_fftGroup.SetSignalHead();
            this.Close();
        }
        /// <summary>
        /// 幅值计算选项，现在只有功率谱计算有这方面的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ckAmp_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetCalAmp(this.m_ckAmp.IsChecked.Value);
            this.ShowOutPut();
            this.UpdataParent();
            this.DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 实部输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ckReal_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetCalReal(this.m_ckReal.IsChecked.Value);
            this.ShowOutPut();
            this.UpdataParent();
            this.DesGroupAutoCreateAlg();
        }
        /// <summary>
        /// 虚部输出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_ckImg_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetCalImg(this.m_ckImg.IsChecked.Value);
            this.ShowOutPut();
            this.UpdataParent();
            this.DesGroupAutoCreateAlg();
        }

        private void m_ckPhase_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetCalPhase(this.m_ckPhase.IsChecked.Value);
            this.ShowOutPut();
            this.UpdataParent();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// Forwards to the group's UpdateGroup; called after each change that alters the outputs or
        /// the set of algorithms.
        /// </summary>
        void UpdataParent()
        {
            this.m_fftGroup.UpdateGroup();
        }

        void m_comAmp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item string is a key of m_valueType, which yields the spectrum type
            // integer stored in the group; EnableVisible then adapts the output checkboxes.
            string str = (e.Source as ComboBox).SelectedItem.ToString();
            int spectrumType = m_valueType[str];
            this.m_fftGroup.SetSpectrumType(spectrumType);
            this.EnableVisible(spectrumType);
        }
        /// <summary>
        /// 根据频谱类型使相应的按钮可用
        /// </summary>
        /// <param name="spectrumType"></param>
        private void EnableVisible(int spectrumType)
        {
            // Spectrum types 0, 1 and 8 keep all four output checkboxes available and use a single
            // amplitude label.
            if (spectrumType == 0 || spectrumType == 1 || spectrumType == 8)
            {
                this.m_ckReal.Visibility = System.Windows.Visibility.Visible;
                this.m_ckImg.Visibility = System.Windows.Visibility.Visible;
                this.m_ckPhase.Visibility = System.Windows.Visibility.Visible;
                this.m_ckComplex.Visibility = System.Windows.Visibility.Visible;
                this.m_ckAmp.Content = MultiLanguage.GetText(5259);
                return;
            }

            // Types 2 to 5 each get their own amplitude label; any other type keeps the current
            // label.
            switch (spectrumType)
            {
                case 2:
                    this.m_ckAmp.Content = MultiLanguage.GetText(5471);
                    break;
                case 3:
                    this.m_ckAmp.Content = MultiLanguage.GetText(5472);
                    break;
                case 4:
                    this.m_ckAmp.Content = MultiLanguage.GetText(5473);
                    break;
                case 5:
                    this.m_ckAmp.Content = MultiLanguage.GetText(5474);
                    break;
                default:
                    break;
            }

            this.m_ckReal.Visibility = System.Windows.Visibility.Collapsed;
            this.m_ckImg.Visibility = System.Windows.Visibility.Collapsed;
            this.m_ckPhase.Visibility = System.Windows.Visibility.Collapsed;
            this.m_ckComplex.Visibility = System.Windows.Visibility.Collapsed;
            // After Init, unchecking raises the Unchecked handlers, which also clear the matching
            // flags in the group; during InitLoad those handlers are not attached yet.
            this.m_ckReal.IsChecked = false;
            this.m_ckImg.IsChecked = false;
            this.m_ckPhase.IsChecked = false;
            this.m_ckComplex.IsChecked = false;
        }

        void m_comline_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int way = 0;
            // Inverse of InitLoad's mapping. "16" becomes block size 64, "65536" passes through
            // unscaled, and any other count becomes count * 256 / 100, so 400 gives 1024 and 2000
            // gives 5120; a failed parse gives 0.
            int.TryParse((this.m_comline.Items[this.m_comline.SelectedIndex] as ComboBoxItem).Content.ToString(), out way);
            if (way == 16)
            {
                way = 64;
            }
            else if (way != 65536)
            {
                way = way * 256 / 100;
            }

            this.m_fftGroup.SetAnalysisBlockSize(way);
            // The frequency resolution text is updated, then the preview is reset as if the list
            // item had been clicked.
            this.SetFreScreenValue(way);
            this.ListBoxItem_Click(null, null);
        }

        void m_comgezhi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            float way;
            // "None" fails to parse and is stored as 0.
            float.TryParse((this.m_comgezhi.Items[this.m_comgezhi.SelectedIndex] as ComboBoxItem).Content.ToString(), out way);
            this.m_fftGroup.SetGeZhi(way);
        }

        void m_comwin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The items are the WinTypeItem entries from m_lstWinTypeItem, so the stored value is
            // the chosen entry's RealWinType.
            WinTypeItem item = m_comwin.SelectedItem as WinTypeItem;
            this.m_fftGroup.SetWindowType(item.RealWinType);
        }

        void m_avgline_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetAverageType(AVERAGE_TYPE.LINER_AVERAGE);
            this.IsVisibleExpvalue(false);
        }

        void m_EXPONENT_Checked(object sender, RoutedEventArgs e)
        {
            this.IsVisibleExpvalue(true);
            // Shows the group's stored exponent value in the revealed input before switching the
            // average type.
            this.nbExpValue.Value = ExtFun.ToDouble(this.m_fftGroup.GetExpValue()); 
            this.m_fftGroup.SetAverageType(AVERAGE_TYPE.EXPONENT_AVERAGE);
        }

        void m_PEAKHOLD_Checked(object sender, RoutedEventArgs e)
        {
            this.IsVisibleExpvalue(false);
            this.m_fftGroup.SetAverageType(AVERAGE_TYPE.PEAKHOLD_AVERAGE);
        }

        private void IsVisibleExpvalue(bool flag)
        {
            this.nbExpValue.Visibility = flag ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.tbexpvalue.Visibility = flag ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void m_ckRealType_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetCalAverage(false);
            this.IsShowAvg(false);
            this.ShowOutPut();
            this.DesGroupAutoCreateAlg();
        }

        private void m_ckAvgType_Checked(object sender, RoutedEventArgs e)
        {
            this.m_fftGroup.SetCalAverage(true);
            this.IsShowAvg(true);
            this.ShowOutPut();
            this.DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// Shows or hides the averaging type, overlap and average count controls together.
        /// </summary>
        private void IsShowAvg(bool isShow)
        {
            if (isShow)
            {
                this.txtAvgType.Visibility = System.Windows.Visibility.Visible;
                this.spAvg.Visibility = System.Windows.Visibility.Visible;
                this.txtOverLap.Visibility = System.Windows.Visibility.Visible;
                this.tbAveCount.Visibility = System.Windows.Visibility.Visible;
                this.nbAveCount.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.spAvg.Visibility = System.Windows.Visibility.Collapsed;
                this.txtOverLap.Visibility = System.Windows.Visibility.Collapsed;
                this.tbAveCount.Visibility = System.Windows.Visibility.Collapsed;
                this.nbAveCount.Visibility = System.Windows.Visibility.Collapsed;
                this.txtAvgType.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ShowOutPut disables next at the last output and prev at the first, which keeps these
        /// steps inside the list; GetDesSignal clamps the index as well.
        /// </summary>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            this.m_isFirst = true;
            this.m_desSignalIndex++;
            this.ShowOutPut();
        }

        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            this.m_isFirst = true;
            this.m_desSignalIndex--;
            this.ShowOutPut();
        }

        /// <summary>
        /// 绑定表达范围的范围值
        /// </summary>
        private void ValidBinding()
        {
            // Attaches the "ExpValue" validation rule to the exponent input;
            // nbExpValue_ValueChanged checks its errors.
            FenbeVel.WpfExtFun.ValidateBinding(this.nbExpValue, "ExpValue");
        }

        /// <summary>
        /// 设置频率分解显示
        /// </summary>
        /// <param name="count"></param>
        private void SetFreScreenValue(int count)
        {
            // Shows the sample frequency divided by count with three decimals, so 25600 over 1024
            // gives 25.000. With no signal in the left view, the text stays as it was.
            Signal sig=null;
            float sampFreq=0;
            sig = this.mathLeftView.GetOneSignal();
            if (sig == null) 
            {
                return;
            }

            sampFreq = sig.GetSampleFreq();
            this.tbFreScreenValue.Text = string.Format(MultiLanguage.GetText(5507), ExtFun.ToString(sampFreq / count, 3, "f"));
        }

        private void SetlargeFFTValueBinding()
        {
            // Chooses the validation key for the large-FFT value: "Elasticity" for value type 0,
            // "StoreValue" for any other type.
            string value=string.Empty;
            if (this.m_fftGroup.m_FFTSel.m_nValueType != 0)
            {
                value = "StoreValue";
            }
            else
            {
                value = "Elasticity";
            }
            FenbeVel.WpfExtFun.ValidateBinding(this.largeFFTValue, value);
        }

        private void DesGroupAutoCreateAlg()
        {
            // Linked groups are rebuilt only when the dialog was opened with isConsiderLink set to
            // true.
            if (!this.m_IsConsiderLink)
            {
                return;
            }

            if (this.m_fftGroup != null)
            {    
                this.m_fftGroup.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// 设置输入信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            this.mathLeftView.SetInputSignal(sourceSignal);
        }

        /// <summary>
        /// 设置对话框的默认值参数组
        /// </summary>
        public void SetGroupParam()
        {
            // Stores clones of the current parameters as FFTGroup's static defaults.
            FFTGroup.m_StaticSelParam = this.m_fftGroup.m_FFTSel.Clone();
            FFTGroup.m_StaticAlgParam = this.m_fftGroup.m_FFTAlgParam.Clone();
        }

        public bool IsNeedSet()
        {
            // Reports whether either parameter set differs from the snapshot taken in Init;
            // returns false when there is no group.
            if (this.m_fftGroup != null)
            {
                if (this.m_CloneSelParam != null && this.m_CloneSelParam.IsSameParam(this.m_fftGroup.m_FFTSel) == false)
                {
                    return true;
                }

                if (this.m_CloneAlgParam != null && this.m_CloneAlgParam.IsSameParam(this.m_fftGroup.m_FFTAlgParam) == false)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
