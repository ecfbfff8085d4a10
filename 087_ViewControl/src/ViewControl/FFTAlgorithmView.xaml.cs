/*
 * Provides the parameter panel for an FFT chart: it fills combo boxes for block size, line count,
 * window, value type, gezhi steps, overlap and ratio, shows the current settings of the bound
 * FFTAlgorithmControl, and sends user edits back to it. SetChat must run before the panel is
 * usable, because it builds the size tables, wires a shared ParamControlUtil and calls
 * ReloadParam. ReloadParam detaches every UI handler, writes each control from the FFT control's
 * getters and then reattaches the handlers, so loading values never sends them back. When the sync
 * check box is ticked, each edit handler applies the change to every sibling control of the same
 * chart type rather than only to the bound one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;
using Microsoft.Win32;
using CommonInterface;
using Algorithm;
using Display;
using System.Runtime.InteropServices;

namespace ViewControl
{
    [ComVisible(false)]
    public partial class FFTAlgorithmView : UserControl, IParamControl
    {
        /// <summary>
        /// Keys are the localized texts shown in cmbx_valueType and values are the codes passed to
        /// SetTopValueType; because the texts are dictionary keys, two entries with the same
        /// localized text would make Init throw.
        /// </summary>
        Dictionary<string, int> m_valueType = new Dictionary<string, int>(); // 存放顶值类型的显示与实际值的对应
        Dictionary<string, WIN_TYPE> m_windowtype = new Dictionary<string, WIN_TYPE>(); // 存放窗函数类型的显示与实际值的对应
        /// <summary>
        /// Its indexes line up with FFTCount2Point56, FFTCount2 and the items of cmbx_linecount, so
        /// a selected line-count index picks a block size from this list directly.
        /// </summary>
        List<int> AnalysisCount = new List<int>(); // FFT分析点数
        /// <summary>
        /// Line counts for ratio 2.56, built by InitFFTCount as block size / 2.56 truncated (1024
        /// gives 400); 64 and 65536 use fixed values instead.
        /// </summary>
        List<int> FFTCount2Point56 = new List<int>();// FFT谱线与分析点数对应关系
        /// <summary>
        /// Line counts for ratio 2, each block size halved, so 1024 gives 512.
        /// </summary>
        List<int> FFTCount2 = new List<int>();// FFT谱线与分析点数对应关系
        /// <summary>
        /// ReloadParam matches each item's RealWinType against the control's window type to choose
        /// the selection.
        /// </summary>
        List<WinTypeItem> m_lstWinTypeItem = new List<WinTypeItem>(); // 存放窗函数类型的显示与实际值的对应
        /// <summary>
        /// Read from the hardware ini in Init, which runs in the constructor, so it is already set
        /// when SetChat calls InitFFTCount; it adds the 64 and 65536 sizes and the extra cosine
        /// window.
        /// </summary>
        bool m_IsTianjinFFTLine = false; //  判断需要是否有64，65536的FFT点数

        /// <summary>
        /// Set by SetChat; while it is null, InitFFTCount adds no extra gear sizes and
        /// SetDataNotEnoughVisibility keeps its warning hidden.
        /// </summary>
        Display.Chat chat = null;
        /// <summary>
        /// SetChat casts the given control to this type, and ReloadParam skips all loading while it
        /// is null.
        /// </summary>
        private FFTAlgorithmControl fftControl;
        /// <summary>
        /// Created on the first SetChat and reused afterwards; DeleteEvents returns early while it
        /// is null because several handlers are bound to its methods.
        /// </summary>
        private ParamControlUtil pcUtil;

        public FFTAlgorithmView()
        {            
            InitializeComponent();
            // Only the constant lists are filled here; the FFT size lists and current values wait
            // for SetChat because they depend on the chat and the FFT control.
            ParamControlUtil.InitDBMeterage(cmbDBRefMeterage);
            ParamControlUtil.InitXAxisType(cmb_XType);
            ParamControlUtil.InitYAxisType(cmb_YType);
            ValidBinding();
            Init();
            commonSetup.ckbox_Sync.Uid = "499716D9-63DD-4FBA-854A-0AEE1FED679E";
        }

        /// <summary>
        /// 初始化FFT点数
        /// </summary>
        private void InitFFTCount()
        {
            // All three lists are cleared first, so a repeated SetChat rebuilds them instead of
            // appending duplicates.
            AnalysisCount.Clear();
            FFTCount2Point56.Clear();
            FFTCount2.Clear();

            //添加64点数
            if (m_IsTianjinFFTLine)
            {
                AnalysisCount.Add(64);
            }

            //添加2的7次幂至2的15次幂次幂的点数
            int analysisCount = (int)Math.Pow(2, 7);
            // Nine doublings from 128 give 128, 256, ... 32768; after the loop analysisCount holds
            // 65536, which the next block adds when the flag is set.
            for (int index = 0; index < 9; index++)
            {
                AnalysisCount.Add(analysisCount);
                analysisCount *= 2;
            }

            //添加65536点数
            if (m_IsTianjinFFTLine)
            {
                AnalysisCount.Add(analysisCount);
            }

            //添加额外档位点数
            if (ObdeVio.AuthQuery.IsFFTSupportExtraGear && chat != null && chat.m_isAnalysisChat)
            {
                // Extra sizes are appended after the standard ones and only for an analysis chat
                // with the feature enabled, so they follow 32768 or 65536 in list order whatever
                // their size.
                AnalysisCount.AddRange(ObdeVio.AuthQuery.FFTExtraGear);
            }

            //初始化FFTCount2Point56
            for (int index = 0; index < AnalysisCount.Count; index++)
            {
                // 64 is mapped to 16 rather than the computed 25 (64 / 2.56 = 25).
                if (AnalysisCount[index] == 64)
                {
                    FFTCount2Point56.Add(16);
                }
                else if (AnalysisCount[index] == 65536)
                {
                    // 65536 keeps its own value as the line count instead of 25600.
                    FFTCount2Point56.Add(65536);
                }
                else
                {
                    // The float quotient is truncated by the cast, so 2048 / 2.56 gives 800 and
                    // 128 / 2.56 gives 50.
                    FFTCount2Point56.Add((int)(AnalysisCount[index] / 2.56f));
                }
            }

            //初始化FFTCount2
            for (int index = 0; index < AnalysisCount.Count; index++)
            {
                // Integer halving, so 65536 gives 32768 and 64 gives 32.
                FFTCount2.Add(AnalysisCount[index] / 2);
            }
        }


        /// <summary>
        /// 为指数值输入框添加校验绑定。
        /// </summary>
        private void ValidBinding()
        {
            // txtExponeValue_TextChanged checks Validation.GetErrors on this box and does not
            // apply the text while it reports errors.
            WpfExtFun.ValidateBinding(txtExponeValue, "ExpValue");
        }

        public void DisposeControl()
        {
            // Detaches the UI handlers added by AddEvents; it does nothing if SetChat never ran,
            // since DeleteEvents checks pcUtil.
            DeleteEvents();
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            // If control is not an FFTAlgorithmControl, the cast yields null and ReloadParam later
            // skips all loading.
            this.fftControl = control as FFTAlgorithmControl;
            this.chat = chat;
            //FFT先初始化点数集合，需要先判断是否为分析界面
            {
                // InitFFTCount must follow the chat assignment because the extra gear sizes depend
                // on chat.m_isAnalysisChat, and it must precede ReloadParam, which fills the line
                // counts and their selection from these lists.
                InitFFTCount();
                if (pcUtil == null)
                {
                    pcUtil = new ParamControlUtil();
                }
                pcUtil.SetChat(chat);
                // The same ParamControlUtil instance is handed to commonSetup, so both act on the
                // one chat.
                this.commonSetup.ParamCtrlUtil = pcUtil;
                commonCurStat.SetChat(chat);
                ReloadParam();
            }
        }

        public void SetViewSync(bool bSync)
        {
            // Every edit handler reads this check box to decide whether to apply a change to all
            // same-type siblings or only to fftControl.
            this.commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return this.commonSetup.ckbox_Sync;
        }

        private void InitLineCount()
        {
            // Only ReloadParam and RatioValueChanged call this, and both detach
            // LineCount_SelectionChanged first, so clearing the items does not send a block size.
            cmbx_linecount.Items.Clear();
            int selectedIndex = cmbx_ratio.SelectedIndex;
            // Index 0 is the 2.56 ratio; index 1, or no selection (-1), uses the halved counts.
            if (selectedIndex == 0)
            {
                foreach (int temp in FFTCount2Point56)
                {
                    cmbx_linecount.Items.Add(temp);
                }
            }
            else
            {
                foreach (int temp in FFTCount2)
                {
                    cmbx_linecount.Items.Add(temp);
                }
            }
        }

        /// <summary>
        /// 是否支持双峰电平
        /// </summary>
        /// <returns></returns>
        private bool IsSupportDoubleAmp()
        {
            CommonIniFile hardIni = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // Any nonzero value enables the double-peak entry.
            bool bSupportDoubleAmp = (hardIni.ReadInt("SystemParameter", "IsSupportDoubleAmp", 0) != 0);
            return bSupportDoubleAmp;
        }


        private void Init()
        {
            CommonIniFile hardIni = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // Nonzero enables the 64 and 65536 sizes and the cosine window.
            m_IsTianjinFFTLine = (hardIni.ReadInt("SystemParameter", "IsTianjinFFTLine", 0) != 0);


            m_lstWinTypeItem.Clear();
            // ShowIndex follows list order; the cosine entry added under m_IsTianjinFFTLine comes
            // last as index 6.
            m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 0, ShowWinType = MultiLanguage.GetText(576), RealWinType = WIN_TYPE.RECT });
            m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 1, ShowWinType = MultiLanguage.GetText(577), RealWinType = WIN_TYPE.HANED });
            m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 2, ShowWinType = MultiLanguage.GetText(578), RealWinType = WIN_TYPE.HAMM });
            m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 3, ShowWinType = MultiLanguage.GetText(579), RealWinType = WIN_TYPE.GAUSS });
            m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 4, ShowWinType = MultiLanguage.GetText(580), RealWinType = WIN_TYPE.TRIANG });
            m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 5, ShowWinType = MultiLanguage.GetText(581), RealWinType = WIN_TYPE.BLACKMAN });
            if (m_IsTianjinFFTLine)
            {
                m_lstWinTypeItem.Add(new WinTypeItem() { ShowIndex = 6, ShowWinType = MultiLanguage.GetText(5527), RealWinType = WIN_TYPE.COS });
            }

            // ItemsSource is cleared before WinTypeItem objects are added directly to Items, since
            // a WPF ItemsControl cannot use both at once.
            this.cmbx_window.Items.Clear();
            this.cmbx_window.ItemsSource = null;
            foreach (WinTypeItem item in m_lstWinTypeItem)
            {
                cmbx_window.Items.Add(item);
            }


            m_valueType.Clear();
            // When supported, code 8 sits second in display order while codes 1 to 6 keep their
            // order; a selection maps through the dictionary, not through the combo index.
            m_valueType.Add(MultiLanguage.GetText(786), 0); //"N峰电平"
            if (this.IsSupportDoubleAmp()) //配置文件读取是否支持双峰电平
            {
                m_valueType.Add(MultiLanguage.GetText(2206), 8); //"双峰电平"
            }
            m_valueType.Add(MultiLanguage.GetText(787), 1); //"全局电平"
            m_valueType.Add(MultiLanguage.GetText(788), 2); //"基座电平"
            m_valueType.Add(MultiLanguage.GetText(812), 3); //"瞬时电平"
            m_valueType.Add(MultiLanguage.GetText(789), 4); //"频率点电平"
            m_valueType.Add(MultiLanguage.GetText(790), 5); //"离散调制电平"
            m_valueType.Add(MultiLanguage.GetText(5273), 6); //"频谱峭度"

            this.cmbx_valueType.Items.Clear();
            this.cmbx_valueType.ItemsSource = null;
            this.cmbx_valueType.ItemsSource = m_valueType.Keys.ToArray();

            this.cmbx_gezhi.Items.Clear();
            this.cmbx_gezhi.ItemsSource = null;
            // Entry 0 is a localized text that stands for 0 both ways: Gezhi_SelectionChanged
            // sends 0 for it and ReloadParam shows it when the control reports 0. The other
            // entries must end in exactly "Hz", because that suffix is cut off before parsing.
            this.cmbx_gezhi.ItemsSource = new string[] { MultiLanguage.GetText(791), "0.1Hz", "0.2Hz", "1Hz", "2Hz", "10Hz" } ;

            this.cmbx_Overlap.Items.Clear();
            this.cmbx_Overlap.ItemsSource = null;
            // These are preset overlap percentages; cmbOverlap_LostFocus also accepts any typed
            // integer from 0 to 99.
            this.cmbx_Overlap.ItemsSource = new int[] { 0, 25, 50, 66, 75 };

            this.cmbx_ratio.Items.Clear();
            this.cmbx_ratio.ItemsSource = null;
            // Order matters: InitLineCount treats index 0 as 2.56 and any other index as 2.
            this.cmbx_ratio.ItemsSource = new float[] { 2.56f, 2f };
        }

        private void SetDeltaHeader()
        {
            // Formats fftControl's delta using the decimal count in nr_XDotLen; it runs again
            // whenever the block size, that decimal count or the control's delta changes.
            df.Text = ObdeVio.ExtFun.ToStringEx(fftControl.GetDelta(), this.nr_XDotLen.Value, "f");
        }

        private void ReloadParam()
        {
            if (fftControl != null)
            {
                //先停止所有的事件响应
                DeleteEvents();
                
                // Removing before adding keeps exactly one subscription per event across repeated
                // reloads, because removing a handler that is not subscribed has no effect; the
                // finally block re-adds them even if a removal throws.
                try
                {
                    this.fftControl.EventAverageCountChanged -= new EventHandler<EventArgs>(AvgCountChanged);
                    this.fftControl.EventDeltaChanged -= new EventHandler<EventArgs>(DeltaChanged);
                }
                finally
                {
                    this.fftControl.EventAverageCountChanged += new EventHandler<EventArgs>(AvgCountChanged);
                    this.fftControl.EventDeltaChanged += new EventHandler<EventArgs>(DeltaChanged);
                }

                // commonSetup and commonCurStat reload while their own handlers are also detached,
                // since DeleteEvents called theirs.
                this.commonSetup.ReloadParam();
                this.commonCurStat.SetCurStatTypes();
                this.commonCurStat.SetSinaDVisibility();
                this.commonCurStat.SetRefSpecPanelVisibility();
                this.commonCurStat.SetExportStatInfoVisibility();
                this.pcUtil.SetXAxisType(this.cmb_XType);
                this.pcUtil.SetYAxisType(this.cmb_YType);
                this.pcUtil.SetXDotLen(this.nr_XDotLen);
                this.pcUtil.SetYDotLen(this.nr_YDotLen);
                this.pcUtil.SetdB(this.nbdB);
                this.pcUtil.SetDBRefMeterage(this.cmbDBRefMeterage);
                this.pcUtil.SetDBEnable(cmbDBRefMeterage, nbdB);
                this.pcUtil.SetDbVisibility(this.cmb_YType.SelectedIndex, this.dbGrid, this.tbDbTitle);

                SetDeltaHeader();
                // The ratio must be selected before InitLineCount, which reads
                // cmbx_ratio.SelectedIndex to choose the line-count list.
                this.cmbx_ratio.SelectedItem = fftControl.GetCoief();
                InitLineCount();
                rbAvg.IsChecked = fftControl.GetCalAverage();
                // rbReal is set explicitly as the complement of rbAvg.
                rbReal.IsChecked = !rbAvg.IsChecked.Value;

                // Finds the block size's position in AnalysisCount and selects the same index in
                // the line-count list; the last match wins and an unknown size falls back to 0.
                // For example, block 1024 without the 64 entry gives index 3, which shows 400 at
                // ratio 2.56.
                int index = 0;
                for (int i = 0; i < AnalysisCount.Count; i++)
                {
                    if (AnalysisCount[i] == fftControl.GetAnalysisBlockSize())
                    {
                        index = i;
                    }
                }
                this.cmbx_linecount.SelectedIndex = index;

                this.cmbx_Overlap.Text = fftControl.GetOverLap().ToString();
                float Gezhi = fftControl.GetGezhi();
                // A zero value shows the entry-0 text; otherwise the number plus "Hz" is written
                // as the text, so 2 shows "2Hz".
                this.cmbx_gezhi.Text = Gezhi == 0 ? MultiLanguage.GetText(791) : Gezhi + "Hz";

                // Looks up the display text for the code; a code that is not in the dictionary,
                // such as 8 when double peak is unsupported, leaves the current text unchanged.
                index = fftControl.GetTopValueType();
                if (m_valueType.Values.Contains(index))
                {
                    foreach (string key in m_valueType.Keys)
                    {
                        if (m_valueType[key] == index)
                        {
                            this.cmbx_valueType.Text = key;
                        }
                    }
                }
                // Selects the WinTypeItem whose RealWinType matches; with no match, the previous
                // selection stays.
                WIN_TYPE windowtype = fftControl.GetWindowType();
                foreach (WinTypeItem item in m_lstWinTypeItem)
                {
                    if (item.RealWinType == windowtype)
                    {
                        this.cmbx_window.SelectedItem = item;
                    }
                }

                //初始所有控件后再进行事件的响应
                AVERAGE_TYPE avg_type = fftControl.GetAverageType();
                // The exponent panel is hidden first and shown only in the INDEX case; any other
                // average type leaves all three radio buttons as they were.
                IsVisibleExpvalue(false);
                switch (avg_type)
                {
                    case AVERAGE_TYPE.LINE:
                            this.rbline.IsChecked = true;
                            break;
                    case AVERAGE_TYPE.INDEX:
                            IsVisibleExpvalue(true);
                            this.rbexponext.IsChecked = true;
                            break;
                    case AVERAGE_TYPE.MAXVALUE:
                            this.rbMaxValue.IsChecked = true;
                            break;
                }

                // Set while TextChanged is detached, so this value is not sent back to the
                // control.
                txtExponeValue.Text = fftControl.GetExpValue().ToString();

                SetDataNotEnoughVisibility();
                pcUtil.SetFFTWeight(this.cmbFFTWeight);
                SetFFTWeightVisibility();
                //添加事件
                AddEvents();
            }
        }

        private void SetDataNotEnoughVisibility()
        {
            bool bEnough = false;
            if (fftControl != null)
            {
                bEnough = fftControl.IsDataEnough();
            }

            bool bChatAnalysis = false;
            if (chat != null)
            {
                bChatAnalysis = chat.m_isAnalysisChat;
            }

            // The warning appears only on an analysis chat whose control reports too little data;
            // on any other chat it stays collapsed.
            tbDataNotEnough.Visibility = (!bEnough && bChatAnalysis) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetFFTWeightVisibility()
        {
            CommonIniFile hardIni = new CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // Unlike the other ini flags read in this class, only the exact value 1 shows the
            // weight panel.
            bool bFFTWeight = (hardIni.ReadInt("SystemParameter", "IsSupportFFTWeight", 0) == 1);
            this.dpFFTWeight.Visibility = bFFTWeight ? Visibility.Visible : Visibility.Collapsed;
        }

        private void AddEvents()
        {
            // Every += here has a matching -= in DeleteEvents; a handler added without its removal
            // would be called by ReloadParam's own control updates.
            this.commonCurStat.AddEvents();
            this.commonSetup.AddEvents();

            this.rbReal.Checked += new RoutedEventHandler(rbChecked_CalTyep);
            this.rbAvg.Checked += new RoutedEventHandler(rbChecked_CalTyep);
            this.cmbx_linecount.SelectionChanged += new SelectionChangedEventHandler(LineCount_SelectionChanged);
            this.cmbx_window.SelectionChanged += new SelectionChangedEventHandler(WindowType_SelectionChanged);
            this.cmb_YType.SelectionChanged += new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.cmbx_valueType.SelectionChanged += new SelectionChangedEventHandler(ValueType_SelectionChanged);
            this.cmbx_gezhi.SelectionChanged += new SelectionChangedEventHandler(Gezhi_SelectionChanged);
            this.rbline.Checked += new RoutedEventHandler(AvgType_Changed);
            this.rbexponext.Checked += new RoutedEventHandler(AvgType_Changed);
            this.rbMaxValue.Checked += new RoutedEventHandler(AvgType_Changed);
            this.cmbx_Overlap.SelectionChanged += new SelectionChangedEventHandler(OverLap_SelectionChanged);
            this.cmbx_Overlap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            this.cmbx_Overlap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            this.cmbx_ratio.SelectionChanged += new SelectionChangedEventHandler(RatioValueChanged);
            this.txtExponeValue.TextChanged += new TextChangedEventHandler(txtExponeValue_TextChanged);
            this.nr_XDotLen.ValueChanged += new RoutedEventHandler(XDecimal_ValueChanged);
            // These handlers are bound to pcUtil methods, so AddEvents needs pcUtil to exist,
            // which SetChat ensures before it calls ReloadParam.
            this.cmb_XType.SelectionChanged += new SelectionChangedEventHandler(pcUtil.XAxisType_SelectionChanged);
            this.nbdB.ValueChanged += new RoutedEventHandler(pcUtil.dB_ValueChanged);
            this.cmbFFTWeight.SelectionChanged += new SelectionChangedEventHandler(cmbFFTWeight_SelectionChanged);
            this.cmbDBRefMeterage.SelectionChanged += new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            this.nr_YDotLen.ValueChanged += new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
        }
        private void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            pcUtil.ChangeDBRefMeterage(cmbDBRefMeterage, nbdB, tbdBUnit);
        }

        private void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = cmbx_Overlap.Text;
            int temp;
            // Accepts only integers from 0 to 99; anything else, including empty text, restores
            // the control's current overlap. An unchanged value is not sent, so pressing Enter and
            // then losing focus does not apply it twice.
            if (!"".Equals(text) && int.TryParse(text, out temp) && temp >= 0 && temp <= 99)
            {
                if (fftControl.GetOverLap() != temp)
                {
                    SetOverLap(temp);
                }
            }
            else
            {
                this.cmbx_Overlap.Text = fftControl.GetOverLap().ToString();
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        private void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter applies the typed overlap at once, through the same path as losing focus.
                cmbOverlap_LostFocus(sender, e);
            }
        }

        private void DeleteEvents()
        {
            // Before the first SetChat nothing was added, and the removals that name pcUtil
            // methods could not build their delegates while pcUtil is null.
            if (pcUtil == null)
            {
                return;
            }
            //移除事件
            this.commonCurStat.DeleteEvents();
            this.commonSetup.DeleteEvents();
            // Removal works with new delegate instances because delegates compare equal when their
            // target and method match.
            this.rbReal.Checked -= new RoutedEventHandler(rbChecked_CalTyep);
            this.rbAvg.Checked -= new RoutedEventHandler(rbChecked_CalTyep);
            this.cmbx_linecount.SelectionChanged -= new SelectionChangedEventHandler(LineCount_SelectionChanged);
            this.cmbx_window.SelectionChanged -= new SelectionChangedEventHandler(WindowType_SelectionChanged);
            this.cmb_YType.SelectionChanged -= new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.cmbx_valueType.SelectionChanged -= new SelectionChangedEventHandler(ValueType_SelectionChanged);
            this.cmbx_gezhi.SelectionChanged -= new SelectionChangedEventHandler(Gezhi_SelectionChanged);
            this.rbline.Checked -= new RoutedEventHandler(AvgType_Changed);
            this.rbexponext.Checked -= new RoutedEventHandler(AvgType_Changed);
            this.rbMaxValue.Checked -= new RoutedEventHandler(AvgType_Changed);
            this.cmbx_Overlap.SelectionChanged -= new SelectionChangedEventHandler(OverLap_SelectionChanged);
            this.cmbx_Overlap.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
            this.cmbx_Overlap.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            this.cmbx_ratio.SelectionChanged -= new SelectionChangedEventHandler(RatioValueChanged);
            this.txtExponeValue.TextChanged -= new TextChangedEventHandler(txtExponeValue_TextChanged);
            this.nr_XDotLen.ValueChanged -= new RoutedEventHandler(XDecimal_ValueChanged);
            this.cmb_XType.SelectionChanged -= new SelectionChangedEventHandler(pcUtil.XAxisType_SelectionChanged);
            this.nbdB.ValueChanged -= new RoutedEventHandler(pcUtil.dB_ValueChanged);
            this.cmbFFTWeight.SelectionChanged -= new SelectionChangedEventHandler(cmbFFTWeight_SelectionChanged);
            this.nr_YDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            this.cmbDBRefMeterage.SelectionChanged -= new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
        }

        private void cmbFFTWeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            pcUtil.FFTWeight_SelectionChanged(cb, e);
            // Weight option 1 also forces the value type to the entry with text 787 (code 1);
            // setting SelectedItem fires ValueType_SelectionChanged, which sends that code.
            if (cb.SelectedIndex == 1)
            {
                this.cmbx_valueType.SelectedItem = MultiLanguage.GetText(787);
            }
        }

        private void YAxisType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (pcUtil != null)
            {
                pcUtil.YAxisType_SelectionChanged(sender, e);
                // The visibility of the dB controls depends on the new Y axis type, so it is
                // refreshed after pcUtil handles the change.
                pcUtil.SetDbVisibility(this.cmb_YType.SelectedIndex, this.dbGrid, this.tbDbTitle);
            }
        }

        private void XDecimal_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (pcUtil != null)
            {
                pcUtil.XDotLen_ValueChanged(sender, e);
                // Formats the delta again with the new decimal count.
                SetDeltaHeader();
            }
        }

        private void txtExponeValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is ignored, so clearing the box before typing does not reset it.
            if(string.IsNullOrEmpty(txtExponeValue.Text))
            {
                return;
            }

            // Text that fails the binding's validation rule is left for the user to correct and is
            // not applied.
            if (Validation.GetErrors(txtExponeValue).Count > 0)
            {
                return;
            }

            float value;
            // Any other text that does not parse is replaced by the control's current exponent,
            // which enters this handler again with valid text.
            if (float.TryParse(txtExponeValue.Text, out value))
            {
                // In sync mode, each control in the parent whose chart type matches, fftControl
                // included, is used as an FFTAlgorithmControl and gets the value, and its chat's
                // m_bSendSyncView is cleared.
                if (this.GetViewSyncCheckBox().IsChecked.Value)
                {
                    foreach (CommonControl control in fftControl.Parent.Controls)
                    {
                        if (control.GetChartType() == fftControl.GetChartType())
                        {
                            (control as FFTAlgorithmControl).SetExpValue(value);
                            control.GetChat().m_bSendSyncView = false;
                        }
                    }
                }
                else
                {
                    fftControl.SetExpValue(value);
                }
            }
            else
            {
                this.txtExponeValue.Text = fftControl.GetExpValue().ToString();
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        
        private void IsVisibleExpvalue(bool flag)
        {
            // Hidden rather than Collapsed keeps the panel's space in the layout, so the controls
            // around it do not shift.
            spExponeValue.Visibility = flag? Visibility.Visible: Visibility.Hidden;
        }
        #region IParamControl 成员

        public void AddChildControl(UserControl control)
        {
            // Each child becomes a tab inserted at position 0, so the one added last appears
            // first; its Tag supplies the header and must not be null.
            TabItem tabItem = new TabItem();
            tabItem.Style = TryFindResource("DHTabItemViewStyle") as Style;
            tabItem.Header = control.Tag.ToString();
            tabItem.Content = control;
            m_TabControl.Items.Insert(0,tabItem);
        }

        public void ResetParam()
        {
            // Reloads all values through the same detach, fill and reattach sequence.
            ReloadParam();
        }

        #endregion

        private void rbChecked_CalTyep(object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler and Checked fires only for the button that
            // becomes checked, so the value is read from rbAvg: true when it is the checked one.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetCalAverage(rbAvg.IsChecked.Value);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetCalAverage(rbAvg.IsChecked.Value);
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        
        private void LineCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index points into AnalysisCount, not at the displayed line count: at ratio 2.56
            // without the 64 size, index 0 shows 50 and sets a block size of 128. Items are
            // cleared only while this handler is detached, so those rebuilds never pass -1 here.
            int selectedIndex = (sender as ComboBox).SelectedIndex;

            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetAnalysisBlockSize(AnalysisCount[selectedIndex]);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetAnalysisBlockSize(AnalysisCount[selectedIndex]);
            }
            SetDeltaHeader();
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }

            // The data-enough warning is checked again after the new block size is applied.
            SetDataNotEnoughVisibility();
        }
        private void WindowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is the WinTypeItem itself, so RealWinType is read directly with no
            // lookup.
            WinTypeItem winTypeItem = ((ComboBox)e.Source).SelectedItem as WinTypeItem;

            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetWindowType(winTypeItem.RealWinType);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetWindowType(winTypeItem.RealWinType);
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        private void ValueType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is a dictionary key, so its code comes from m_valueType; the entry
            // added with code 5, for example, sends 5.
            string temp = ((ComboBox)e.Source).SelectedItem.ToString();
            int type = m_valueType[temp];
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetTopValueType(type);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetTopValueType(type);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        private void Gezhi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            float value = 0;
            string temp = ((ComboBox)e.Source).SelectedItem.ToString();
            // Index 0 keeps the value 0; other entries drop their last two characters, so "0.2Hz"
            // becomes "0.2" and converts to 0.2.
            if (((ComboBox)e.Source).SelectedIndex > 0)
            {
                temp = temp.Substring(0, temp.Length - 2);
                value = ObdeVio.ExtFun.ToFloat(temp);
            }
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetGezhi(value);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetGezhi(value);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        private void AvgType_Changed(object sender, RoutedEventArgs e)
        {
            // Names come from the radio buttons; a name that matches no case keeps
            // default(AVERAGE_TYPE), the enum's zero value, and leaves the exponent panel as it
            // was.
            AVERAGE_TYPE temp = default(AVERAGE_TYPE);
            switch ((e.Source as RadioButton).Name)
            {
                case "rbline":
                    {
                        temp = AVERAGE_TYPE.LINE;
                        IsVisibleExpvalue(false);
                    }
                    break;
                case "rbexponext":
                    {
                        temp = AVERAGE_TYPE.INDEX;
                        IsVisibleExpvalue(true);
                    }
                    break;
                case "rbMaxValue":
                    {
                        temp = AVERAGE_TYPE.MAXVALUE;
                        IsVisibleExpvalue(false);
                    }
                    break;
                default:
                    break;
            }

            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetAverageType(temp);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetAverageType(temp);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        private void OverLap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 滤波状态初始化，cmbx_Overlap.SelectedIndex = -1
            if (this.cmbx_Overlap.SelectedIndex == -1)
            {
                return;
            }

            int temp = 0;
            // The items are ints, so their ToString output parses back through TryParse.
            if (int.TryParse(((ComboBox)e.Source).SelectedItem.ToString(), out temp))
            {
                SetOverLap(temp);
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        private void SetOverLap(int temp)
        {
            // Used both by list selection and by typed values; in sync mode it applies to every
            // control of the same chart type under the parent and clears each chat's
            // m_bSendSyncView.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).SetOverlap(temp);
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.SetOverlap(temp);
            }
        }

        private void RatioValueChanged(object sender, SelectionChangedEventArgs e)
        {
            // LineCount_SelectionChanged is detached while the list is rebuilt and reselected, so
            // only the displayed line counts change and the block size is not sent again. For
            // example, block 1024 at index 3 shows 400 at ratio 2.56 and 512 at ratio 2.
            this.cmbx_linecount.SelectionChanged -= new SelectionChangedEventHandler(LineCount_SelectionChanged);
            InitLineCount();
            int index = 0;
            for (int i = 0; i < AnalysisCount.Count; i++)
            {
                if (AnalysisCount[i] == fftControl.GetAnalysisBlockSize())
                {
                    index = i;
                }
            }
            this.cmbx_linecount.SelectedIndex = index;
            this.cmbx_linecount.SelectionChanged += new SelectionChangedEventHandler(LineCount_SelectionChanged);

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        private delegate void avgHandler();
        private avgHandler avgChanged;
        private void AvgCountChanged(object sender, EventArgs e)
        {
            // When called off the dispatcher thread, the update is queued on the text box's
            // dispatcher without waiting; otherwise it runs at once.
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

        private void SetAvgCount()
        {
            this.txtAvgCount.Text = fftControl.GetAverageCount().ToString();
        }

        private delegate void deltaHandler();
        private deltaHandler deltaChanged;
        private void DeltaChanged(object sender, EventArgs e)
        {
            // Same marshaling as AvgCountChanged, so the delta label is formatted on the UI
            // thread.
            deltaChanged = new deltaHandler(SetDeltaHeader);
            if (!df.Dispatcher.CheckAccess())
            {
                df.Dispatcher.BeginInvoke(deltaChanged);
            }
            else
            {
                SetDeltaHeader();
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Resets the average count of fftControl or, in sync mode, of every sibling with the
            // same chart type, clearing each sibling chat's m_bSendSyncView.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl control in fftControl.Parent.Controls)
                {
                    if (control.GetChartType() == fftControl.GetChartType())
                    {
                        (control as FFTAlgorithmControl).ResetAverageCount();
                        control.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                fftControl.ResetAverageCount();
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        #region FFT个性化布局调整
        /// <summary>
        /// Builds a two-column grid and moves the calculation type, line count, window, gezhi,
        /// overlap, average count and reset controls into rows 0 to 6, with a final star row taking
        /// the leftover space, then returns the grid for another layout to host. Each element is
        /// removed from its current parent first because a WPF element can belong to only one
        /// panel; since they stay in the returned grid, this expects to be called once per view.
        /// </summary>
        public Panel GetModelPanel()
        {
            Grid targetPanel = new Grid();
            targetPanel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            targetPanel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(20, GridUnitType.Pixel) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(25, GridUnitType.Pixel) });
            targetPanel.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            //将原有的原件移除
            m_RootPanel.Children.Remove(m_CalTypePanel);
            // The calculation type panel spans both columns of row 0; each later label sits in
            // column 0 and its editor in column 1 of the same row.
            m_CalTypePanel.SetValue(Grid.RowProperty, 0);
            m_CalTypePanel.SetValue(Grid.ColumnProperty, 0);
            m_CalTypePanel.SetValue(Grid.ColumnSpanProperty, 2);
            targetPanel.Children.Add(m_CalTypePanel);

            m_RootPanel.Children.Remove(tbLinecount);
            tbLinecount.SetValue(Grid.RowProperty, 1);
            tbLinecount.SetValue(Grid.ColumnProperty, 0);
            targetPanel.Children.Add(tbLinecount);

            m_RootPanel.Children.Remove(m_LineCountPanel);
            m_LineCountPanel.SetValue(Grid.RowProperty, 1);
            m_LineCountPanel.SetValue(Grid.ColumnProperty, 1);
            targetPanel.Children.Add(m_LineCountPanel);

            m_RootPanel.Children.Remove(tbWindowType);
            tbWindowType.SetValue(Grid.RowProperty, 2);
            tbWindowType.SetValue(Grid.ColumnProperty, 0);
            targetPanel.Children.Add(tbWindowType);

            m_RootPanel.Children.Remove(cmbx_window);
            cmbx_window.SetValue(Grid.RowProperty, 2);
            cmbx_window.SetValue(Grid.ColumnProperty, 1);
            targetPanel.Children.Add(cmbx_window);

            m_RootPanel.Children.Remove(tbGeZhi);
            tbGeZhi.SetValue(Grid.RowProperty, 3);
            tbGeZhi.SetValue(Grid.ColumnProperty, 0);
            targetPanel.Children.Add(tbGeZhi);

            m_RootPanel.Children.Remove(cmbx_gezhi);
            cmbx_gezhi.SetValue(Grid.RowProperty, 3);
            cmbx_gezhi.SetValue(Grid.ColumnProperty, 1);
            targetPanel.Children.Add(cmbx_gezhi);

            m_RootPanel.Children.Remove(tbOverLap);
            tbOverLap.SetValue(Grid.RowProperty, 4);
            tbOverLap.SetValue(Grid.ColumnProperty, 0);
            targetPanel.Children.Add(tbOverLap);

            m_RootPanel.Children.Remove(cmbx_Overlap);
            cmbx_Overlap.SetValue(Grid.RowProperty, 4);
            cmbx_Overlap.SetValue(Grid.ColumnProperty, 1);
            targetPanel.Children.Add(cmbx_Overlap);

            // The average count panel and the reset button take column 1 of rows 5 and 6 with no
            // label; the reset button comes from m_TopPanel rather than m_RootPanel.
            m_RootPanel.Children.Remove(aveCountPanel);
            aveCountPanel.SetValue(Grid.RowProperty, 5);
            aveCountPanel.SetValue(Grid.ColumnProperty, 1);
            targetPanel.Children.Add(aveCountPanel);

            m_TopPanel.Children.Remove(resetButton);
            resetButton.SetValue(Grid.RowProperty, 6);
            resetButton.SetValue(Grid.ColumnProperty, 1);
            targetPanel.Children.Add(resetButton);

            return targetPanel;
        }
        #endregion
    }


}
