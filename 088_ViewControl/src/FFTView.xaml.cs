/*
 * Maintains the FFT settings panel for one chart. It reads the current values from the chart's FFT
 * control into its combo boxes, radio buttons and text boxes, and it sends the user's edits back
 * to that control. SetChat binds the panel to a chat and a control, rebuilds the analysis-size
 * lists and calls ReloadParam. ReloadParam first detaches every UI handler, fills the widgets and
 * then reattaches the handlers, so filling the widgets in code does not echo values back. Each
 * edit handler applies the new value either to this chart only or, when the sync checkbox is
 * ticked, to every sibling control with the same chart type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using ObdeVio;
using Algorithm;
using System.Windows.Input;
using System.Linq;
using FenbeVel;
using Display;

namespace ViewControl
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class FFTView : UserControl,IParamControl
    {
        /// <summary>
        /// Parameterless delegate types, so that SetAvgCount and SetDeltaHeader can be queued on
        /// the UI dispatcher with BeginInvoke.
        /// </summary>
        delegate void avgHandler();//平均次数
        delegate void deltaHandler();//Delta
        /// <summary>
        /// Chat given in SetChat; InitFFTCount and SetDataNotEnoughVisibility read its
        /// m_isAnalysisChat flag.
        /// </summary>
        private Chat chat;
        /// <summary>
        /// The chart control this panel edits; it is null until SetChat receives an FFTControl, and
        /// ReloadParam does nothing while it is null.
        /// </summary>
        private FFTControl fftControl;
        /// <summary>
        /// Helper created once on the first SetChat and reused afterwards; DeleteEvents treats a
        /// null value as meaning no handlers are attached yet.
        /// </summary>
        private ParamControlUtil pcUtil;
        /// <summary>
        /// Maps the text shown in cmbx_valueType to the integer code sent to SetTopValueType.
        /// ReloadParam also looks it up in reverse to select the text for the current code.
        /// </summary>
        private Dictionary<string, int> m_valueType;//y线类型

        private Dictionary<string, WIN_TYPE> m_windowtype;  //窗类型

        //分析点数
        private List<int> AnalysisCount;

        // 谱线条数
        private List<int> FFTCount2Point56;
        /// <summary>
        /// Analysis block sizes, each with one line-count entry for the 2.56 ratio and one for the
        /// 2 ratio; all three lists are filled index by index, so position i refers to the same
        /// block size in each.
        /// </summary>
        private List<int> FFTCount2;


        // 是否兼容天津
        private bool m_IsCaldarioFFTLine;

        // 窗类型列表
        private List<WinTypeItem> m_lstWinTypeItem;
        /// <summary>
        /// Delegates kept in fields and rebuilt on each AvgCountChanged or DeltaChanged call before
        /// being queued to the dispatcher.
        /// </summary>
        private avgHandler avgChanged;
        private deltaHandler deltaChanged;


        /// <summary>
        /// 初始化FFTView
        /// </summary>
        public FFTView()
        {
            // The lists are created before InitializeComponent, so they exist before any
            // XAML-wired handler can run.
            AnalysisCount = new List<int>();
            FFTCount2Point56 = new List<int>();
            FFTCount2 = new List<int>();
            m_lstWinTypeItem = new List<WinTypeItem>();
            m_valueType = new Dictionary<string, int>();
            m_windowtype = new Dictionary<string, WIN_TYPE>();
            // The combo initialisers below need the elements that InitializeComponent creates, so
            // they must run after it.
            InitializeComponent();
            ParamControlUtil.InitDBMeterage(this.cmbDBRefMeterage);
            ParamControlUtil.InitXAxisType(this.cmb_XType);
            ParamControlUtil.InitYAxisType(this.cmb_YType);
            ValidBinding();
            Init();
            // Gives the sync checkbox a fixed Uid string.
            this.commonSetup.ckbox_Sync.SetValue(UidProperty,"499716D9-63DD-4FBA-854A-0AEE1FED679E");
        }

        /// <summary>
        /// Rebuilds AnalysisCount and both line-count lists from scratch; SetChat calls it after
        /// storing the chat, because the extra sizes depend on the chat type.
        /// </summary>
        private void InitFFTCount()
        {
            this.AnalysisCount.Clear();
            this.FFTCount2Point56.Clear();
            this.FFTCount2.Clear();

            // With the flag set the list also starts at 64 and, after the loop, ends at 65536.
            if (m_IsCaldarioFFTLine)
                AnalysisCount.Add(64);

            // The loop adds 9 powers of two from 128 up to 32768; temp then holds 65536 for the
            // optional last entry.
            int temp = (int)Math.Pow(2, 7);
            for (int i = 0; i < 9; i++)
            {
                AnalysisCount.Add(temp);
                temp *= 2;
            }

            if (m_IsCaldarioFFTLine)
                AnalysisCount.Add(temp);

            // 扩展档位
            if (ObdeVio.AuthQuery.IsFFTSupportExtraGear && this.chat != null && this.chat.m_isAnalysisChat)
            {
                // Extra sizes are only allowed when the feature is enabled and the chat is an
                // analysis chat; they go through the same line-count rules as the built-in sizes.
                this.AnalysisCount.AddRange(ObdeVio.AuthQuery.FFTExtraGear);
            }

            // 创建谱线选择列表
            for (int i = 0; i < this.AnalysisCount.Count; i++)
            {
                // 64 is mapped to 16 lines directly rather than through the 2.56 divisor.
                if (AnalysisCount[i] == 64)
                {
                    FFTCount2Point56.Add(16);
                    continue;
                }
                // 65536 keeps 65536 as its 2.56-ratio line count instead of being divided.
                if (AnalysisCount[i] == 65536)
                {
                    FFTCount2Point56.Add(65536);  //兼容天津
                    continue;
                }
                // Every other size is divided by 2.56 and truncated. Example: 1024 / 2.56 gives
                // 400 and 128 gives 50.
                FFTCount2Point56.Add((int)(AnalysisCount[i] / 2.56f));
            }

            // For the 2 ratio each size is halved, e.g. 1024 gives 512 and 64 gives 32.
            for (int i = 0; i < this.AnalysisCount.Count; i++)
            {
                FFTCount2.Add(AnalysisCount[i] / 2);
            }
        }

        private void ValidBinding()
        {
            // Attaches binding validation to the exponent text box; txtExponeValue_TextChanged
            // then skips the text while Validation reports errors.
            WpfExtFun.ValidateBinding(this.txtExponeValue, "ExpValue");
        }

        /// <summary>
        /// 释放控件资源（删除事件）
        /// </summary>
        public void DisposeControl()
        {
            // Detaching the handlers is the only cleanup done; it does nothing if SetChat was
            // never called, because pcUtil is then null.
            this.DeleteEvents();
        }

        /// <summary>
        /// 获取当前自定义控件在ViewControl中的父控件
        /// </summary>
        /// <returns></returns>
        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// 设置当前工作状态类别
        /// </summary>
        /// <param name="chat">当前chat</param>
        /// <param name="control">当前控件</param>
        public void SetChat(Chat chat, CommonControl control)
        {
            // The "as" cast leaves fftControl null when the control is not an FFTControl;
            // ReloadParam then returns without touching the widgets.
            this.fftControl = control as FFTControl;
            this.chat = chat;
            // Must follow the chat assignment, since InitFFTCount reads this.chat to decide on the
            // extra sizes.
            InitFFTCount();

            if (null == this.pcUtil)
            {
                this.pcUtil = new ParamControlUtil();
            }

            // The helper is pointed at the new chat and shared with the common setup panel before
            // ReloadParam uses it.
            this.pcUtil.SetChat(chat);
            commonSetup.ParamCtrlUtil = pcUtil;

            //绑定
            this.commonCurStat.SetChat(chat);
            ReloadParam();
        }

        /// <summary>
        /// 置窗口同步
        /// </summary>
        /// <param name="bSync">是否同步</param>
        public void SetViewSync(bool bSync)
        {
            // Setting IsChecked here changes which path every sync-aware handler below takes on
            // the next edit.
            this.commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        /// <summary>
        /// 取得同步影响控件
        /// </summary>
        /// <returns>同步影响控件</returns>
        public CheckBox GetViewSyncCheckBox()
        {
            return this.commonSetup.ckbox_Sync;
        }

        /// <summary>
        /// 初始化分析线数
        /// </summary>
        private void InitLineCount()
        {
            // Reads the ratio index before the items are cleared. Index 0 shows the 2.56-ratio
            // line counts and any other index shows the halved counts.
            int temp = this.cmbx_ratio.SelectedIndex;
            // Clearing the items changes the selection, so callers must detach
            // LineCount_SelectionChanged first or call this while all handlers are off.
            this.cmbx_linecount.Items.Clear();
            if (temp == 0)
            {
                foreach (var q in FFTCount2Point56)
                    this.cmbx_linecount.Items.Add(q);
            }
            else
                foreach (var q in FFTCount2)
                    this.cmbx_linecount.Items.Add(q);
        }

        //是否支持双幅值
        private bool IsSupportDoubleAmp()
        {
            // The hardware config file is opened again on every call, so the answer follows the
            // file's current contents.
            ObdeVio.CommonIniFile cif = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // 0 is passed as the fallback, and any nonzero value counts as supported.
            bool bSupport = cif.ReadInt("SystemParameter", "IsSupportDoubleAmp", 0) != 0;
            return bSupport;
        }

        // Delta
        private void SetDeltaHeader()
        {
            // The delta from the chart is formatted with as many decimals as the X decimal-places
            // box holds. It is refreshed whenever that box or the analysis size changes.
            this.df.Text = ObdeVio.ExtFun.ToStringEx(fftControl.GetDelta(), nr_XDotLen.Value, "f");
        }

        /// <summary>
        /// 重新加载参数并刷新控件
        /// </summary>
        private void ReloadParam()
        {
            // Without a bound FFT control there are no values to show, and the handlers stay
            // detached.
            if (null == this.fftControl) return;

            // Handlers come off first, so that the assignments below do not fire the edit handlers
            // and push values back into the chart or its synced siblings.
            this.DeleteEvents();
            try
            {
                // The two chart events are removed before they are added again, so repeated
                // reloads keep a single subscription for each handler; the add sits in finally so
                // it still runs if a removal throws.
                this.fftControl.EventAverageCountChanged -= new EventHandler<EventArgs>(AvgCountChanged);
                this.fftControl.EventDeltaChanged -= new EventHandler<EventArgs>(DeltaChanged);
            }
            finally
            {
                this.fftControl.EventAverageCountChanged += new EventHandler<EventArgs>(AvgCountChanged);
                this.fftControl.EventDeltaChanged += new EventHandler<EventArgs>(DeltaChanged);
            }
            // Refreshes the common setup and current-status panels from the chart before the
            // panel's own widgets are set.
            this.commonSetup.ReloadParam();
            this.commonCurStat.SetCurStatTypes();
            this.commonCurStat.SetSinaDVisibility();
            this.commonCurStat.SetRefSpecPanelVisibility(); //设置RefSpecSpan控件
            this.commonCurStat.SetExportStatInfoVisibility();

            this.pcUtil.SetXAxisType(this.cmb_XType);
            this.pcUtil.SetYAxisType(this.cmb_YType);
            this.pcUtil.SetXDotLen(nr_XDotLen);
            this.pcUtil.SetYDotLen(nr_YDotLen);
            this.pcUtil.SetdB(this.nbdB);
            this.pcUtil.SetDBRefMeterage(this.cmbDBRefMeterage);
            this.pcUtil.SetDBEnable(this.cmbDBRefMeterage, this.nbdB);
            // Whether the dB grid is visible follows the Y axis type that was just selected.
            this.pcUtil.SetDbVisibility(this.cmb_YType.SelectedIndex, dbGrid, this.tbDbTitle);

            SetDeltaHeader();
            // The ratio must be selected before InitLineCount, which picks the line-count list
            // from the ratio index.
            this.cmbx_ratio.SelectedItem = fftControl.GetCoief();
            InitLineCount();

            this.rbAvg.IsChecked = this.fftControl.GetCalAverage();
            // The two calculation radio buttons are set to opposite states.
            this.rbReal.IsChecked = !this.rbAvg.IsChecked.Value;

            // 选择
            int index = 0;
            // Finds the position of the chart's block size in AnalysisCount; that position is the
            // line-count index, because both lists run in parallel. The last match wins, and 0 is
            // used if nothing matches.
            for (int i = 0; i < AnalysisCount.Count; i++)
            {
                if (AnalysisCount[i] == fftControl.GetAnalysisBlockSize())
                {
                    index = i;
                }
            }
            this.cmbx_linecount.SelectedIndex = index;

            // The overlap is written as plain text because the overlap box also accepts typed
            // values.
            this.cmbx_Overlap.Text = this.fftControl.GetOverLap().ToString();

            float gezhi = fftControl.GetGezhi();
            // A value of 0 shows the localized text with id 791, and any other value shows the
            // number with "Hz", e.g. 5 becomes "5Hz"; Gezhi_SelectionChanged parses this back.
            this.cmbx_gezhi.Text = gezhi == 0 ? ObdeVio.MultiLanguage.GetText(791) : (gezhi.ToString() + "Hz");

            int topValueType = fftControl.GetTopValueType();
            // Reverse lookup from code to display text; if several keys share the code, the last
            // one found is selected, and an unknown code leaves the box unchanged.
            if (m_valueType.Values.Contains(topValueType))
            {
                foreach (string key in m_valueType.Keys)
                {
                    if (m_valueType[key] == topValueType)
                    {
                        this.cmbx_valueType.Text = key;
                    }
                }
            }

            WIN_TYPE windowType = this.fftControl.GetWindowType();
            // Selects the list item whose RealWinType equals the chart's window type; with no
            // match the previous selection stays.
            foreach (WinTypeItem winTypeItem in m_lstWinTypeItem)
            {
                if (winTypeItem.RealWinType == windowType)
                {
                    this.cmbx_window.SelectedItem = winTypeItem;
                }
            }

            AVERAGE_TYPE aveType = this.fftControl.GetAverageType();
            // The exponent box is hidden first and shown again only in the exponent case, so it is
            // visible only for exponential averaging.
            this.IsVisibleExpvalue(false);

            switch (aveType)
            {
                case AVERAGE_TYPE.AVERAGE_MODE_LINEAR:
                    this.rbline.IsChecked = true;
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD:
                    this.rbMaxValue.IsChecked = true;
                    break;
                case AVERAGE_TYPE.AVERAGE_MODE_EXPONENT:
                    this.IsVisibleExpvalue(true);
                    this.rbexponext.IsChecked = true;
                    break;

                default:
                    break;
            }

            // This runs while the handlers are detached, so the text is set without calling
            // SetExpValue.
            this.txtExponeValue.Text = fftControl.GetExpValue().ToString();
            SetDataNotEnoughVisibility();
            this.pcUtil.SetFFTWeight(this.cmbFFTWeight);
            SetFFTWeightVisibility();
            // Reattaching is the last step; every widget now holds the chart's values, and only
            // later edits by the user reach the handlers.
            AddEvents();
        }

        /// <summary>
        /// 数据量不足文字提示,只有分析状态下显示
        /// </summary>
        private void SetDataNotEnoughVisibility()
        {
            // A missing control counts as not enough data; the hint shows only when data is short
            // and the chat is an analysis chat.
            var isEnough = this.fftControl != null && this.fftControl.IsDataEnough();
            var fftChat = this.chat != null && this.chat.m_isAnalysisChat;
            this.tbDataNotEnough.Visibility = (!isEnough && fftChat) ? Visibility.Visible : Visibility.Collapsed;
        }

        //是否显示fft加权字段
        private void SetFFTWeightVisibility()
        {
            // The config file is read again on each reload; the weight row shows only when the
            // value is exactly 1.
            ObdeVio.CommonIniFile cif = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            bool bSupportWeight = cif.ReadInt("SystemParameter", "IsSupportFFTWeight", 0) == 1;
            this.dpFFTWeight.Visibility = bSupportWeight ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvents()
        {
            // Each subscription here is matched by a removal in DeleteEvents; the pcUtil handlers
            // require pcUtil to exist, which is why this runs only from ReloadParam.
            this.cmbx_ratio.SelectionChanged += new SelectionChangedEventHandler(RatioValueChanged);
            this.cmbx_Overlap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            this.cmbx_Overlap.SelectionChanged += new SelectionChangedEventHandler(OverLap_SelectionChanged);
            this.cmbx_gezhi.SelectionChanged += new SelectionChangedEventHandler(Gezhi_SelectionChanged);
            this.cmbx_Overlap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            this.cmbx_linecount.SelectionChanged += new SelectionChangedEventHandler(LineCount_SelectionChanged);
            this.cmbx_window.SelectionChanged += new SelectionChangedEventHandler(WindowType_SelectionChanged);
            this.cmbx_valueType.SelectionChanged += new SelectionChangedEventHandler(ValueType_SelectionChanged);
            this.cmbDBRefMeterage.SelectionChanged += new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.commonSetup.AddEvents();
            this.rbReal.Checked += new RoutedEventHandler(rbChecked_CalTyep);
            this.rbAvg.Checked += new RoutedEventHandler(rbChecked_CalTyep);
            this.cmb_XType.SelectionChanged += new SelectionChangedEventHandler(this.pcUtil.XAxisType_SelectionChanged);
            this.cmb_YType.SelectionChanged += new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.txtExponeValue.TextChanged += new TextChangedEventHandler(txtExponeValue_TextChanged);
            this.nr_XDotLen.ValueChanged += new RoutedEventHandler(XDecimal_ValueChanged);
            this.nr_YDotLen.ValueChanged += new RoutedEventHandler(this.pcUtil.YDotLen_ValueChanged);
            this.nbdB.ValueChanged += new RoutedEventHandler(this.pcUtil.dB_ValueChanged);
            this.rbexponext.Checked += new RoutedEventHandler(AvgType_Changed);
            this.rbline.Checked += new RoutedEventHandler(AvgType_Changed);
            this.rbMaxValue.Checked += new RoutedEventHandler(AvgType_Changed);
            this.cmbFFTWeight.SelectionChanged += new SelectionChangedEventHandler(cmbFFTWeight_SelectionChanged);
            this.commonCurStat.AddEvents();
        }

        /// <summary>
        /// DB参考量纲值改变
        /// </summary>
        private void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Updates the dB reference through the helper, which also receives the dB box and the
            // unit label.
            this.pcUtil.ChangeDBRefMeterage(cmbDBRefMeterage, this.nbdB, this.tbdBUnit);
        }

        /// <summary>
        /// 窗口重叠
        /// </summary>
        private void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty text, text that is not an integer, or a value outside 0..99 restores the
            // chart's current overlap. Example: "150" reverts, while "50" with a current value of
            // 25 calls SetOverLap(50). An unchanged valid value is not sent again.
            string temp = cmbx_Overlap.Text;
            int overlap = 0;
            if (string.IsNullOrEmpty(temp))
            {
                cmbx_Overlap.Text = fftControl.GetOverLap().ToString();
            }
            else if (!int.TryParse(temp, out overlap))
            {
                cmbx_Overlap.Text = fftControl.GetOverLap().ToString();
            }
            else if (overlap < 0 || overlap > 99)
            {
                cmbx_Overlap.Text = fftControl.GetOverLap().ToString();
            }
            else if (fftControl.GetOverLap() != overlap)
            {
                SetOverLap(overlap);
            }

            // Focus is handed back to the helper's base control after every attempt, whether the
            // value was accepted or not.
            if (this.pcUtil != null)
                this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 健盘 回车 失去焦点－》 当前命令
        /// </summary>
        private void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same checks as leaving the box, so a typed overlap takes effect
            // without moving focus away.
            if (e.Key == Key.Enter)
            {
                cmbOverlap_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void DeleteEvents()
        {
            // No handlers can be attached before pcUtil exists, and the handlers removed below
            // refer to pcUtil's methods.
            if (this.pcUtil == null) return;

            // Each removal builds a new delegate; it still detaches the handler that AddEvents
            // added, because delegates with the same target and method compare equal.
            this.cmbx_Overlap.SelectionChanged -= new SelectionChangedEventHandler(OverLap_SelectionChanged);
            this.cmbx_Overlap.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            this.cmbx_gezhi.SelectionChanged -= new SelectionChangedEventHandler(Gezhi_SelectionChanged);
            this.cmbx_Overlap.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
            this.cmbx_ratio.SelectionChanged -= new SelectionChangedEventHandler(RatioValueChanged);
            this.cmbx_linecount.SelectionChanged -= new SelectionChangedEventHandler(LineCount_SelectionChanged);
            this.cmbx_window.SelectionChanged -= new SelectionChangedEventHandler(WindowType_SelectionChanged);
            this.cmbx_valueType.SelectionChanged -= new SelectionChangedEventHandler(ValueType_SelectionChanged);
            this.cmbDBRefMeterage.SelectionChanged -= new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.commonSetup.DeleteEvents();
            this.rbReal.Checked -= new RoutedEventHandler(rbChecked_CalTyep);
            this.rbAvg.Checked -= new RoutedEventHandler(rbChecked_CalTyep);
            this.cmb_XType.SelectionChanged -= new SelectionChangedEventHandler(this.pcUtil.XAxisType_SelectionChanged);
            this.cmb_YType.SelectionChanged -= new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.txtExponeValue.TextChanged -= new TextChangedEventHandler(txtExponeValue_TextChanged);
            this.nr_XDotLen.ValueChanged -= new RoutedEventHandler(XDecimal_ValueChanged);
            this.nr_YDotLen.ValueChanged -= new RoutedEventHandler(this.pcUtil.YDotLen_ValueChanged);
            this.nbdB.ValueChanged -= new RoutedEventHandler(this.pcUtil.dB_ValueChanged);
            this.rbexponext.Checked -= new RoutedEventHandler(AvgType_Changed);
            this.rbline.Checked -= new RoutedEventHandler(AvgType_Changed);
            this.rbMaxValue.Checked -= new RoutedEventHandler(AvgType_Changed);
            this.cmbFFTWeight.SelectionChanged -= new SelectionChangedEventHandler(cmbFFTWeight_SelectionChanged);
            this.commonCurStat.DeleteEvents();
        }


        private void cmbFFTWeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The helper applies the weight first; choosing the item at index 1 then also selects
            // the value type with localized text 787. If that changes the selection,
            // ValueType_SelectionChanged runs as it would for a pick by the user.
            ComboBox cmb = sender as ComboBox;
            this.pcUtil.FFTWeight_SelectionChanged(cmb, e);
            if(cmb.SelectedIndex == 1)
            {
                this.cmbx_valueType.SelectedItem = ObdeVio.MultiLanguage.GetText(787);
            }
        }

        /// <summary>
        /// Y轴类型改变
        /// </summary>
        private void YAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The dB row visibility is updated again after the helper handles the new Y axis type.
            if (null != this.pcUtil)
            {
                this.pcUtil.YAxisType_SelectionChanged(sender, e);
                this.pcUtil.SetDbVisibility(this.cmb_YType.SelectedIndex, dbGrid, this.tbDbTitle);
            }
        }

        /// <summary>
        /// X轴最大显示小数位数事件
        /// </summary>
        private void XDecimal_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The delta text depends on the X decimal places, so it is formatted again after the
            // helper stores them.
            if (null != this.pcUtil)
            {
                this.pcUtil.XDotLen_ValueChanged(sender, e);
                SetDeltaHeader();
            }
        }

        /// <summary>
        /// 指数值改变
        /// </summary>
        private void txtExponeValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            float temp;
            // Empty text, or text the binding validation rejects, is left alone and nothing is
            // sent to the chart.
            if (string.IsNullOrEmpty(this.txtExponeValue.Text)) return;
            if (System.Windows.Controls.Validation.GetErrors(this.txtExponeValue).Count > 0) return;

            // Text that fails to parse is replaced with the chart's current value; setting the
            // text raises this handler again, and that value parses.
            if (!float.TryParse(this.txtExponeValue.Text, out temp))
            {
                this.txtExponeValue.Text = fftControl.GetExpValue().ToString();
            }
            else if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                // Sync mode: every sibling under the same parent with the same chart type gets the
                // value, this chart included. Each sibling's chat then has m_bSendSyncView
                // cleared. The cast and the "as FFTControl" call assume every sibling is a
                // CommonControl and every matching one an FFTControl.
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetExpValue(temp);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    // Disposes the enumerator as a foreach loop would, because the loop is written
                    // by hand.
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                // Without sync only this chart receives the new exponent.
                fftControl.SetExpValue(temp);
            }

            if (this.pcUtil != null)
                this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 设置在指数平均下的指数值
        /// </summary>
        /// <param name="bVisible">是否可见</param>
        private void IsVisibleExpvalue(Boolean bVisible)
        {
            // Hidden rather than Collapsed, so the panel keeps its layout space and the
            // neighbouring controls do not move when it appears.
            this.spExponeValue.Visibility = bVisible == true ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// 添加显示用户控件
        /// </summary>
        /// <param name="control">待增加的用户控件</param>
        public void AddChildControl(UserControl control)
        {
            // Wraps the control in a new tab; its header is control.Tag.ToString(), so Tag must be
            // set.
            TabItem ti = new TabItem();
            // TryFindResource returns null when the style is missing, and the tab then uses the
            // default style.
            ti.Style = TryFindResource("DHTabItemViewStyle") as System.Windows.Style;
            ti.Header = control.Tag.ToString();
            ti.Content = control;
            // Inserting at 0 puts the most recently added control in the first tab.
            this.m_TabControl.Items.Insert(0, ti);
        }

        /// <summary>
        /// 重置参数
        /// </summary>
        public void ResetParam()
        {
            // A full reload, with handlers detached and then reattached around the refill.
            this.ReloadParam();
        }

        /// <summary>
        /// 计算类型（实时/平均）改变
        /// </summary>
        private void rbChecked_CalTyep(object sender, RoutedEventArgs e)
        {
            // Both calculation radio buttons share this handler; the value sent is always rbAvg's
            // state, so checking rbReal sends false.
            var viewSync = this.GetViewSyncCheckBox().IsChecked;
            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetCalAverage(this.rbAvg.IsChecked.Value);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                // Without sync only this chart switches between average and live calculation.
                this.fftControl.SetCalAverage(this.rbAvg.IsChecked.Value);
            }

            if (this.pcUtil != null)
                this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 获取模型面板
        /// </summary>
        /// <returns></returns>
        public Panel GetModelPanel()
        {
            // Builds a compact two-column layout: a label column sized to its content and a value
            // column taking the remaining width.
            Grid temp = new Grid();

            temp.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            temp.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // Rows: 0 is 20 px for the calculation type, 1 is auto for the line count, 2 to 6 are
            // 25 px each for window, the "gezhi" value, overlap, average count and the reset
            // button, and 7 takes the remaining space.
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(20, GridUnitType.Pixel) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            temp.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            // 计算类型
            m_RootPanel.Children.Remove(m_CalTypePanel);
            // The calculation-type panel spans both columns because it has no separate label.
            m_CalTypePanel.SetValue(Grid.RowProperty, 0);
            m_CalTypePanel.SetValue(Grid.ColumnProperty, 0);
            m_CalTypePanel.SetValue(Grid.ColumnSpanProperty, 2);
            temp.Children.Add(m_CalTypePanel);

            // 谱线数
            m_RootPanel.Children.Remove(tbLinecount);
            // Line-count label in the left column and its panel in the right column of row 1; the
            // rows below follow the same pattern.
            tbLinecount.SetValue(Grid.RowProperty, 1);
            tbLinecount.SetValue(Grid.ColumnProperty, 0);
            temp.Children.Add(tbLinecount);
            m_RootPanel.Children.Remove(m_LineCountPanel);
            m_LineCountPanel.SetValue(Grid.RowProperty, 1);
            m_LineCountPanel.SetValue(Grid.ColumnProperty, 1);
            temp.Children.Add(m_LineCountPanel);

            // 窗类型
            m_RootPanel.Children.Remove(tbWindowType);
            tbWindowType.SetValue(Grid.RowProperty, 2);
            tbWindowType.SetValue(Grid.ColumnProperty, 0);
            temp.Children.Add(tbWindowType);
            m_RootPanel.Children.Remove(cmbx_window);
            cmbx_window.SetValue(Grid.RowProperty, 2);
            cmbx_window.SetValue(Grid.ColumnProperty, 1);
            temp.Children.Add(cmbx_window);

            // 格值
            m_RootPanel.Children.Remove(tbGeZhi);
            tbGeZhi.SetValue(Grid.RowProperty, 3);
            tbGeZhi.SetValue(Grid.ColumnProperty, 0);
            temp.Children.Add(tbGeZhi);
            m_RootPanel.Children.Remove(cmbx_gezhi);
            cmbx_gezhi.SetValue(Grid.RowProperty, 3);
            cmbx_gezhi.SetValue(Grid.ColumnProperty, 1);
            temp.Children.Add(cmbx_gezhi);

            // 窗口重叠
            m_RootPanel.Children.Remove(tbOverLap);
            tbOverLap.SetValue(Grid.RowProperty, 4);
            tbOverLap.SetValue(Grid.ColumnProperty, 0);
            temp.Children.Add(tbOverLap);
            m_RootPanel.Children.Remove(cmbx_Overlap);
            cmbx_Overlap.SetValue(Grid.RowProperty, 4);
            cmbx_Overlap.SetValue(Grid.ColumnProperty, 1);
            temp.Children.Add(cmbx_Overlap);

            // 平均次数
            m_RootPanel.Children.Remove(aveCountPanel);
            // The average count has no label here and sits only in the value column of row 5.
            aveCountPanel.SetValue(Grid.RowProperty, 5);
            aveCountPanel.SetValue(Grid.ColumnProperty, 1);
            temp.Children.Add(aveCountPanel);

            // 重置按钮
            m_TopPanel.Children.Remove(resetButton);
            resetButton.SetValue(Grid.RowProperty, 6);
            resetButton.SetValue(Grid.ColumnProperty, 1);
            temp.Children.Add(resetButton);

            // The caller gets the grid holding the moved controls; this panel does not keep a
            // reference to it.
            return temp;
        }




        #region ConsoleCtrl(控件打开时最上层显示的内容)
        /// <summary>
        /// 频段选择比值发生了变化，应该更改分线数
        /// </summary>
        /// <param name="sender">比值的ComboBox</param>
        /// <param name="e">附加信息</param>
        private void RatioValueChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the ratio only changes the labels in the line-count list; the chart's block
            // size stays as it is. Example: block size 1024 is shown as 400 at ratio index 0 and
            // as 512 otherwise.
            int index = 0;

            // The line-count handler is detached while the items are rebuilt, because clearing
            // them changes the selection to -1 and the handler would index AnalysisCount with that
            // value.
            cmbx_linecount.SelectionChanged -= new SelectionChangedEventHandler(LineCount_SelectionChanged);
            InitLineCount();

            // Selects the entry matching the chart's current block size again; the last match
            // wins, and 0 is used if none matches.
            for (int i = 0; i < AnalysisCount.Count; ++i)
            {
                if (AnalysisCount[i] == fftControl.GetAnalysisBlockSize())
                {
                    index = i;
                }
            }

            cmbx_linecount.SelectedIndex = index;
            // The line-count handler is reattached only after the new selection has been set, so
            // the rebuild sends nothing to the chart.
            cmbx_linecount.SelectionChanged += new SelectionChangedEventHandler(LineCount_SelectionChanged);

            if (null != this.pcUtil) this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 平均次数发生了改变
        /// </summary>
        /// <param name="sender">事件提交者</param>
        /// <param name="e">附加的参数</param>
        private void AvgCountChanged(object sender, EventArgs e)
        {
            // The chart may raise this event off the UI thread; in that case the text update is
            // queued to the text box's dispatcher and runs later, otherwise it runs at once.
            avgChanged = new avgHandler(SetAvgCount);
            if (!this.txtAvgCount.Dispatcher.CheckAccess())
            {
                this.txtAvgCount.Dispatcher.BeginInvoke(avgChanged);
            }
            else
            {
                SetAvgCount();
            }
        }

        /// <summary>
        /// 显示平均次数
        /// </summary>
        private void SetAvgCount()
        {
            // Reads the count from the chart each time rather than from the event arguments.
            this.txtAvgCount.Text = this.fftControl.GetAverageCount().ToString();
        }

        /// <summary>
        /// Delta值发生改变
        /// </summary>
        /// <param name="sender">事件提交者</param>
        /// <param name="e">附加参数</param>
        private void DeltaChanged(object sender, EventArgs e)
        {
            // Same dispatcher check as AvgCountChanged, for the delta text.
            deltaChanged = new deltaHandler(SetDeltaHeader);
            if (!this.df.Dispatcher.CheckAccess())
            {
                this.df.Dispatcher.BeginInvoke(deltaChanged);
            }
            else
            {
                SetDeltaHeader();
            }
        }

        /// <summary>
        /// 重置平均次数
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // With sync on, every matching sibling's average count is reset as well; otherwise
            // only this chart's.
            var viewSync = this.GetViewSyncCheckBox().IsChecked;
            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).ResetAverageCount();
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                this.fftControl.ResetAverageCount();
            }

            if (this.pcUtil != null)
                this.pcUtil.BaseControlFocus();
        }

        #endregion
        #region  ParameterCtrl(右侧参数设置控件区域)

        /// <summary>
        /// 控件值改变－》窗口重叠
        /// </summary>
        private void SetOverLap(int temp)
        {
            // Shared by the typed path (cmbOverlap_LostFocus) and the list path
            // (OverLap_SelectionChanged); range checking, where done, happens in the caller.
            var viewSync = this.GetViewSyncCheckBox().IsChecked;
            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetOverlap(temp);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                fftControl.SetOverlap(temp);
            }
        }

        /// <summary>
        /// 频段选择－》选择线数量
        /// </summary>
        private void LineCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected index is used directly as a position in AnalysisCount, which relies on
            // the line-count items being built in the same order as that list.
            int index = (sender as ComboBox).SelectedIndex;
            var viewSync = this.GetViewSyncCheckBox().IsChecked;
            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetAnalysisBlockSize(AnalysisCount[index]);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                fftControl.SetAnalysisBlockSize(AnalysisCount[index]);
            }

            // The delta depends on the analysis size, so its text is refreshed after the change.
            SetDeltaHeader();

            if (null != this.pcUtil) this.pcUtil.BaseControlFocus();

            // A larger block can need more data than is available, so the shortage hint is
            // re-evaluated here.
            SetDataNotEnoughVisibility();
        }

        /// <summary>
        /// 频段－》窗口类型
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">参数</param>
        private void WindowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item comes from the event source; RealWinType holds the value sent to the chart.
            WinTypeItem winTypeItem = (e.Source as ComboBox).SelectedItem as WinTypeItem;
            var viewSync = this.GetViewSyncCheckBox().IsChecked;
            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetWindowType(winTypeItem.RealWinType);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                fftControl.SetWindowType(winTypeItem.RealWinType);
            }

            if (null != this.pcUtil)
                this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 频段选择－》换线类型
        /// </summary>
        private void ValueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int temp;

            // The selected text is used as a key, so every item in cmbx_valueType must be a key of
            // m_valueType or the lookup throws.
            string selectedType = (e.Source as ComboBox).SelectedItem.ToString();
            temp = m_valueType[selectedType];

            var viewSync = this.GetViewSyncCheckBox().IsChecked;

            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetTopValueType(temp);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                fftControl.SetTopValueType(temp);
            }

            if (null != this.pcUtil) this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 格值发生改变
        /// </summary>
        private void Gezhi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 stands for the value 0 and is sent as 0.0; other items end in "Hz".
            string temp = (e.Source as ComboBox).SelectedItem.ToString();
            float value = 0.0f;
            if ((e.Source as ComboBox).SelectedIndex > 0)
            {
                // Drops the last two characters, e.g. "5Hz" becomes "5", which ToFloat turns into
                // 5.
                temp = temp.Substring(0, temp.Length - 2);      // 去除Hz
                value = ObdeVio.ExtFun.ToFloat(temp);
            }

            var viewSync = this.GetViewSyncCheckBox().IsChecked;

            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;

                        if (ctrl.GetChartType() != fftControl.GetChartType()) continue;

                        (ctrl as FFTControl).SetGezhi(value);

                        // As in the other sync loops, clearing m_bSendSyncView on each updated
                        // sibling's chat follows the change.
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                    {
                        ((IDisposable)enumer).Dispose();
                    }
                }
            }
            else
            {
                fftControl.SetGezhi(value);
            }

            if (null != this.pcUtil) this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 平均类型发生变化
        /// </summary>
        private void AvgType_Changed(object sender, RoutedEventArgs e)
        {
            AVERAGE_TYPE temp = default(AVERAGE_TYPE);
            // The average type is chosen by the name of the radio button that raised the event; an
            // unrecognised name keeps the enum's default value, and the exponent box visibility is
            // left unchanged.
            switch ((e.Source as RadioButton).Name)
            {
                case "rbline":
                    temp = AVERAGE_TYPE.AVERAGE_MODE_LINEAR;
                    IsVisibleExpvalue(false);
                    break;
                case "rbMaxValue":
                    temp = AVERAGE_TYPE.AVERAGE_MODE_PEAKHOLD;
                    IsVisibleExpvalue(false);
                    break;
                case "rbexponext":
                    temp = AVERAGE_TYPE.AVERAGE_MODE_EXPONENT;
                    // Only exponential averaging uses the exponent value, so its box is shown only
                    // in this case.
                    IsVisibleExpvalue(true);
                    break;

                default:
                    break;
            }

            var viewSync = this.GetViewSyncCheckBox().IsChecked;

            if (viewSync.Value)
            {
                IEnumerator enumer = this.fftControl.Parent.Controls.GetEnumerator();
                try
                {
                    while (enumer.MoveNext())
                    {
                        CommonControl ctrl = (CommonControl)enumer.Current;
                        if (ctrl.GetChartType() != this.fftControl.GetChartType()) continue;
                        (ctrl as FFTControl).SetAverageType(temp);
                        ctrl.GetChat().m_bSendSyncView = false;
                    }
                }
                finally
                {
                    if (enumer is IDisposable)
                        ((IDisposable)enumer).Dispose();
                }
            }
            else
            {
                fftControl.SetAverageType(temp);
            }

            if (null != this.pcUtil) this.pcUtil.BaseControlFocus();
        }

        /// <summary>
        /// 窗口重叠发生改变
        /// </summary>
        private void OverLap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int temp;

            // A SelectedIndex of -1 means no item from the list is selected, so nothing is
            // applied.
            if (cmbx_Overlap.SelectedIndex == -1)
            {
                return;
            }

            temp = 0;
            // The list item is sent without the 0..99 check done in cmbOverlap_LostFocus; an item
            // that does not parse is ignored.
            if (int.TryParse((e.Source as ComboBox).SelectedItem.ToString(), out temp))
            {
                SetOverLap(temp);
            }

            // Focus returns to the helper's base control even when nothing was applied.
            if (null != this.pcUtil) this.pcUtil.BaseControlFocus();
        }
        #endregion
	             
    }
}
