/*
 * Edits the formula of a virtual channel group's first algorithm and shows whether it computes.
 * Init takes the group and a signal lookup, InitLoad fills the side view's signal list, and
 * ShowOutput copies the stored UI expression and first destination signal into the controls. Each
 * keystroke in txtExpress records a start time and starts a one-second DispatcherTimer; a tick
 * more than 500 ms after that time, or losing focus, runs ComitExpress. ComitExpress parses the
 * text with AnalysisMathExp, which turns quoted signal names into serial-number:type keys, and
 * hands both strings to the algorithm. Buttons insert functions, operators and signal names at the
 * caret, and a second panel adds, edits or deletes user-defined functions kept in an XML file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;

using TalveDor;
using PhrasesAnalysis;
using FuntionLib;
using DHCompute;
using AnalysisInterface;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// VirtualWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VirtualWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Set once ShowOutput has loaded the stored expression and destination signal; after that
        /// ShowOutput only refreshes the scale range, so later commits never overwrite the text
        /// being typed.
        /// </summary>
        bool _isShow = false;
        ILookupSignal m_ilookupSignal;
        VirChnGroup m_VirChnGroup;

        /// <summary>
        /// 信号初始化
        /// </summary>
        List<Signal> ls_Signal;

        /// <summary>
        /// 公式有效信号
        /// </summary>
        List<Signal> m_lsSourceSignal = new List<Signal>();
        /// <summary>
        /// The expression after AnalysisMathExp has replaced each quoted signal name with its
        /// 'serial:type' key; this, not the typed text, goes to the algorithm as the math
        /// expression.
        /// </summary>
        string m_strExpress;

        /// <summary>
        /// 信号字典
        /// </summary>
        Dictionary<string, Signal> m_dictSignal = new Dictionary<string, Signal>();

        /// <summary>
        /// 表达式分析对象
        /// </summary>
        ExpressionAnslysis m_expressionAna = new ExpressionAnslysis();

        /// <summary>
        /// 当前选择的信号
        /// </summary>
        Signal m_curSignal;
        /// <summary>
        /// Debounce timer: each text change starts it, and a commit or loss of focus stops it.
        /// </summary>
        DispatcherTimer m_Timer;

        /// <summary>
        /// 正在计算
        /// </summary>
        private bool m_IsComputing = false;

        /// <summary>
        /// 开始时间
        /// </summary>
        private int m_StartTime;

        /// <summary>
        /// Names shown in cbUserDefineFunName; the same collection is handed to EditDefineFunc, so
        /// names the dialog adds or changes show up in the combo box.
        /// </summary>
        ObservableCollection<string> m_obsFunNames = new ObservableCollection<string>();

        /// <summary>
        /// Passed to the signal list and, when true, makes each commit also rebuild algorithms of
        /// destination groups.
        /// </summary>
        bool m_IsConsiderLink;


        public VirtualWindow()
        {
            InitializeComponent();

            mathLeftView.gridScale.Visibility = Visibility.Visible;

            // Side-view handlers are hooked here and removed in Dispose; the expression box
            // handlers are hooked later, in Init.
            mathLeftView.ckboxScale.Click += new RoutedEventHandler(ckboxScale_Click);
            mathLeftView.InputCheckList.PreviewMouseDoubleClick += new MouseButtonEventHandler(m_lsBoxSignal_PreviewMouseDoubleClick);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);

            // Lets the XAML bindings resolve against this window.
            this.DataContext = this;

            GetUserDefineFunNames();

            //用户自定义函数列表显示
            cbUserDefineFunName.ItemsSource = m_obsFunNames;

            if (m_obsFunNames.Count > 0)
            {
                cbUserDefineFunName.SelectedIndex = 0;
            }

            // Created stopped. Example: a keystroke at 0 ms starts it, the tick at 1000 ms sees
            // 1000 > 500 and commits; a tick that finds less than 500 ms since the last keystroke
            // does nothing and waits for the next tick.
            m_Timer = new DispatcherTimer();
            m_Timer.Interval = TimeSpan.FromMilliseconds(1000);
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            #region 表达式计算时控制

            int nowTime = System.Environment.TickCount;

            //如果没有执行，时间大于500毫秒时执行
            if (!m_IsComputing)
            {
                if (nowTime - m_StartTime > 500)
                {
                    ComitExpress();
                }
            }

            #endregion
        }

        public void Dispose()
        {
            // Handlers are removed with new delegate instances, which works because delegates
            // compare equal when target and method match.
            mathLeftView.Dispose();

            DelEvent();

            //关闭事件响应
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);

            mathLeftView.InputCheckList.PreviewMouseDoubleClick -= new MouseButtonEventHandler(m_lsBoxSignal_PreviewMouseDoubleClick);

            m_Timer.Tick -= new EventHandler(m_Timer_Tick);
        }

        #region 添加、删除响应事件
        void AddEvent()
        {
            txtExpress.TextChanged += new TextChangedEventHandler(txtExpress_TextChange);
            txtExpress.LostFocus += new RoutedEventHandler(txtExpress_LostFocus);
        }

        void DelEvent()
        {
            txtExpress.TextChanged -= new TextChangedEventHandler(txtExpress_TextChange);
            txtExpress.LostFocus -= new RoutedEventHandler(txtExpress_LostFocus);
        }
        #endregion

        void UpdataParent()
        {
            // Lets the group refresh after its algorithm's expression changed.
            if (m_VirChnGroup != null)
            {
                m_VirChnGroup.UpdateGroup();
            }
        }

        void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 20 pixels across the full window width drags the window,
            // so that strip acts as a title bar.
            Rect m_headRect = new Rect(0, 0, this.Width, 20);

            if (m_headRect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 数据信号初始化
        /// </summary>
        /// <param name="_VirChnGroup"></param>
        /// <param name="_ilookupSignal"></param>
        /// <param name="iProject"></param>
        /// <param name="isConsiderLink"></param>
        public void Init(Group _VirChnGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // When the group is not a VirChnGroup (the cast yields null) or the lookup is null,
            // the window closes and nothing is loaded or hooked.
            m_IsConsiderLink = isConsiderLink;

            m_VirChnGroup = _VirChnGroup as VirChnGroup;

            m_ilookupSignal = _ilookupSignal;

            if (m_VirChnGroup == null)
            {
                Button_Click(null, null);
                return;
            }

            if (_ilookupSignal == null)
            {
                Button_Click(null, null);
                return;
            }

            InitLoad();

            // Handlers are attached after InitLoad, so the text ShowOutput puts into txtExpress
            // does not start the timer or trigger a commit.
            AddEvent();

            // An empty expression clears the status text ShowOutput may have set.
            if (txtExpress.Text.Trim() == "")
            {
                tblInfo.Text = "";
            }
        }

        /// <summary>
        /// 验证该信号到底是否合法
        /// </summary>
        private bool IsValid(Signal signal)
        {
            // A signal fails only when it is the same object as the first destination signal of
            // the group's first algorithm, so a formula cannot take its own output as input; with
            // no algorithm or no destination, desSignal stays null and every non-null signal
            // passes.
            bool signalValid = true;

            List<DHAlgorithm> vizAlgorithms = m_VirChnGroup.Algorithms;
            Signal desSignal = null;
            if (vizAlgorithms != null && vizAlgorithms.Count != 0)
            {
                List<Signal> desSigs = vizAlgorithms[0].DesSignals;
                if (desSigs != null && desSigs.Count > 0)
                {
                    desSignal = desSigs[0];
                }
            }

            if (desSignal == signal)
            {
                signalValid = false;
            }
            return signalValid;
        }

        private void InitLoad()
        {
            //信号有效性验证
            SignalValidation signalValidation = new SignalValidation(m_VirChnGroup);
            // Both callbacks are set before InitSignals so the list can use them to filter and
            // mark signals while it is built.
            signalValidation.IsSiganlValid = IsValid;
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);

            //绘制信号列表
            ls_Signal = mathLeftView.InitSignals(m_VirChnGroup, m_ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.Null, true);

            //绑定函数控件
            mathLeftView.ChangeSignal();

            //显示输出
            ShowOutput();
        }

        private void ShowOutput()
        {
            #region

            // The scale range refresh runs on every call, ahead of the _isShow guard.
            if (m_curSignal != null)
            {
                mathLeftView.SetEncapSignalMaxMinRand(m_curSignal);
            }

            if (_isShow)
            {
                return;
            }

            VirChnAlgorithm alg = null;

            // Only the first algorithm is read; when it is missing or not a VirChnAlgorithm the
            // controls are left as they are.
            List<DHAlgorithm> lstDhalg = m_VirChnGroup.Algorithms;
            if (lstDhalg != null)
            {
                if (lstDhalg.Count > 0)
                {
                    alg = lstDhalg[0] as VirChnAlgorithm;
                }
            }

            if (alg == null)
            {
                return;
            }

            txtExpress.Text = alg.GetUIString();
            // Puts the caret at the end of the loaded expression.
            txtExpress.SelectionStart = txtExpress.Text.Length;

            #region 表达式预览
            txtexpressionspre.Text = alg.GetUIString();
            #endregion

            // The first destination signal becomes the current one, its scale settings fill the
            // controls, and the status shows text 5314 when IsSucess is true and 5313 otherwise.
            if (alg.DesSignals.Count > 0)
            {
                #region 显示第一个信号
                Signal signal = alg.DesSignals[0];
                _isShow = true;
                m_curSignal = signal;

                AutoScale(m_curSignal);
                tblInfo.Text = alg.IsSucess() ? ObdeVio.MultiLanguage.GetText(5314) : ObdeVio.MultiLanguage.GetText(5313);
                #endregion
            }
            else
            {
                tblInfo.Text = (ObdeVio.MultiLanguage.GetText(5313));
                // With no destination, the current signal is cleared so the scale handlers do
                // nothing, and the scale controls are hidden.
                m_curSignal = null;

                mathLeftView.ckboxScale.Visibility = Visibility.Collapsed;
                mathLeftView.spAutoSacle.Visibility = Visibility.Collapsed;
            }

            mathLeftView.Refresh();
            mathLeftView.ChangeSignal();
            #endregion
        }

        /// <summary>
        /// 解析公式
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns></returns>
        private bool AnalysisMathExp(string strExpress)
        {
            // State from the previous parse is reset on each call; the other handlers read these
            // fields after this returns.
            m_strExpress = strExpress;
            m_lsSourceSignal.Clear();
            m_dictSignal.Clear();
            //分析公式
            #region
            m_expressionAna.SetExpression(strExpress);
            // When parsing fails, the method returns false with both collections empty and
            // m_strExpress equal to the input.
            m_expressionAna.Run();

            if (!m_expressionAna.m_isSuccee)
            {
                return false;
            }

            string strSignalName = "";
            Signal signal;
            
            //查看表达式存扔有几个信号
            for (int i = 0; i < m_expressionAna.m_expressstore.DataCount; i++)
            {
                // Quoted names are signal names. Each one must
                // match an entry of ls_Signal by name, or the whole formula is rejected.
                if (m_expressionAna.m_expressstore.GetSymbolType(i).Equals(SymbolType.Signal))
                {
                    // Lookup takes the first signal in ls_Signal whose name matches and stops
                    // there.
                    strSignalName = m_expressionAna.m_expressstore.GetValue(i);
                    signal = null;
                    for (int j = 0; j < ls_Signal.Count; j++)
                    {
                        if (ls_Signal[j].GetName() == strSignalName)
                        {
                            m_lsSourceSignal.Add(ls_Signal[j]);
                            signal = ls_Signal[j];

                            // Example: a signal with serial number 12 and type T gets key "12:T",
                            // and every quoted occurrence of its name becomes '12:T'; a name used
                            // twice is added to m_lsSourceSignal twice but to the dictionary once.
                            string strKey = ls_Signal[j].GetSerialNumber() + ":" + ls_Signal[j].GetSignalType();

                            if (!m_dictSignal.ContainsKey(strKey))
                            {
                                m_dictSignal.Add(strKey, ls_Signal[j]);
                            }

                            m_strExpress = m_strExpress.Replace("'" + strSignalName + "'", "'" + strKey + "'");
                            break;
                        }
                    }

                    // An unknown name returns false at once; signals matched before it stay in
                    // m_lsSourceSignal.
                    if (signal == null)
                    {
                        return false;
                    }
                }
            }

            //判断信号的采样频率是否一样
            if (m_lsSourceSignal.Count > 1)
            {
                // Every input must share the first input's sample frequency exactly; for example
                // 1000 and 2000 shows message 253 and returns false.
                float sampleFreq = m_lsSourceSignal[0].GetSampleFreq();
                for (int i = 1; i < m_lsSourceSignal.Count; i++)
                {
                    if (sampleFreq != m_lsSourceSignal[i].GetSampleFreq())
                    {
                        WpfUtil.WinMsgBox(253, DHMsgBoxIcon.Warning);
                        return false;
                    }
                }
            }
            #endregion
            return true;
        }

        void txtExpress_LostFocus(object sender, RoutedEventArgs e)
        {
            ComitExpress();
            m_Timer.Stop();
        }

        void txtExpress_TextChange(object sender, TextChangedEventArgs e)
        {
            m_StartTime = System.Environment.TickCount;
            m_Timer.Start();
        }

        bool ComitExpress()
        {
            bool hasError = true;

            // Held true for the whole commit so timer ticks skip.
            m_IsComputing = true;

            #region
            // Spaces are removed only from the string that is parsed; the UI string keeps the text
            // as typed.
            string strExpress = txtExpress.Text.Replace(" ", "");

            List<Signal> lsSignal;

            VirChnAlgorithm alg = null;

            // The return value is not read; success is taken from alg.IsSucess after the strings
            // are set.
            AnalysisMathExp(strExpress);

            string strUIExpress = txtExpress.Text;

            // The matched inputs are linked through the group, and the first signal returned
            // supplies the name and unit shown in the side view.
            lsSignal = m_VirChnGroup.LinkSourceSignal(m_lsSourceSignal);

            if (!(lsSignal.Count == 0))
            {
                mathLeftView.TxtSignalName.Text = lsSignal[0].GetName();//显示信号名称

                //单位赋值
                mathLeftView.txtUnit.Text = lsSignal[0].GetUnit();
            }

            //表达式与信号绑定
            alg = m_VirChnGroup.Algorithms[0] as VirChnAlgorithm;

            alg.SetMathAndUIExpress(m_strExpress, strUIExpress);

            // An empty expression counts as no error, so clearing the box shows text 5314.
            if (string.IsNullOrEmpty(strExpress) || alg.IsSucess())
            {
                hasError = false;
            }
            #endregion

            // Once _isShow is set this only refreshes the scale range, and the status it may write
            // is replaced on the next line.
            ShowOutput();

            tblInfo.Text = !hasError ? (ObdeVio.MultiLanguage.GetText(5314)) : (ObdeVio.MultiLanguage.GetText(5313));
            UpdataParent();

            // Runs only when links are considered, after the parent group has been updated.
            DesGroupAutoCreateAlg();

            m_IsComputing = false;
            // Stops ticks until the next text change starts the timer again.
            m_Timer.Stop();

            return !hasError;
        }

        /// <summary>
        /// 双击输入框信号名称添加公式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_lsBoxSignal_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            StackPanel selectedPanel = mathLeftView.InputCheckList.SelectedItem as StackPanel;
            if (selectedPanel == null)
            {
                return;
            }

            // The list item is a StackPanel whose first child TextBlock holds the signal name.
            string strSignalName = ((TextBlock)selectedPanel.Children[0]).Text.ToString();

            int index = txtExpress.SelectionStart;
            // Quotes mark the name as a signal for AnalysisMathExp; setting Text fires
            // TextChanged, which starts the debounce timer for a commit.
            string strInsert = "'" + strSignalName + "'";
            txtExpress.Text = txtExpress.Text.Insert(index, strInsert);
            // Places the caret just after the inserted name.
            txtExpress.SelectionStart = index + strInsert.Length;
        }

        /// <summary>
        /// 显示信号最大值修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void nbShowMaxValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (m_curSignal != null)
            {
                // Keeps the current minimum and replaces only the maximum.
                m_curSignal.SetMaxMinCoordValue((float)mathLeftView.nbShowMaxValue.Value, m_curSignal.GetMinCoordValue());
            }
        }

        /// <summary>
        /// 显示信号最小值修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void nbShowMinValue_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (m_curSignal != null)
            {
                // Keeps the current maximum and replaces only the minimum.
                m_curSignal.SetMaxMinCoordValue(m_curSignal.GetMaxCoordValue(), (float)mathLeftView.nbShowMinValue.Value);
            }
        }

        /// <summary>
        /// “自动缩放”改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ckboxScale_Click(object sender, RoutedEventArgs e)
        {
            if (m_curSignal != null)
            {
                bool bGet = ((CheckBox)sender).IsChecked.Value;

                if (bGet)
                {
                    // Automatic scaling hides the manual range panel; clearing the box shows it
                    // again.
                    mathLeftView.spAutoSacle.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mathLeftView.spAutoSacle.Visibility = Visibility.Visible;
                }

                m_curSignal.SetAutoGetScale(bGet);

                //修改图形显示上限以及下限在缩放时缩放比例基准问题；
                m_curSignal.UpdateMaxMinCoordValue(m_curSignal.GetMaxCoordValue(), m_curSignal.GetMinCoordValue());

                // The algorithm that writes this signal is told to switch how it obtains the
                // range, when one is found.
                DHAlgorithm alg = m_VirChnGroup.FindAlgBaseDesSignal(m_curSignal);

                if (alg != null)
                {
                    //修改获取最大值最小值得方式
                    alg.ChangeGetCoordStatus(m_curSignal, bGet);
                }

                // Resyncs the checkbox, panel and range boxes with the signal.
                AutoScale(m_curSignal);
            }
        }

        /// <summary>
        /// 自动调整显示范围
        /// </summary>
        /// <param name="signal"></param>
        private void AutoScale(Signal signal)
        {
            mathLeftView.ckboxScale.Visibility = Visibility.Visible;
            mathLeftView.ckboxScale.IsChecked = signal.IsAutoGetScale();

            if (signal.IsAutoGetScale())
            {
                mathLeftView.spAutoSacle.Visibility = Visibility.Collapsed;
            }
            else
            {
                mathLeftView.spAutoSacle.Visibility = Visibility.Visible;
            }

            // Handlers are detached while the boxes are written so these programmatic values are
            // not written back to the signal through SetMaxMinCoordValue.
            mathLeftView.nbShowMinValue.ValueChanged -= new RoutedEventHandler(nbShowMinValue_ValueChanged);
            mathLeftView.nbShowMaxValue.ValueChanged -= new RoutedEventHandler(nbShowMaxValue_ValueChanged);

            mathLeftView.nbShowMaxValue.Value = signal.GetMaxCoordValue();
            mathLeftView.nbShowMinValue.Value = signal.GetMinCoordValue();

            mathLeftView.nbShowMinValue.ValueChanged += new RoutedEventHandler(nbShowMinValue_ValueChanged);
            mathLeftView.nbShowMaxValue.ValueChanged += new RoutedEventHandler(nbShowMaxValue_ValueChanged);
        }

        #region 按钮事件处理

        /// <summary>
        /// "."、"+"、"-"、"*"、"/"、"sin"、"cos"、"tan"等按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void StackPanel_Click(object sender, RoutedEventArgs e)
        {
            // The click bubbles from a button inside the panel, so OriginalSource is the button
            // pressed.
            Button button = e.OriginalSource as Button;
            txtExpress.Focus();

            if (button != null)
            {
                string strTxtContent = button.Content.ToString();
                int lsatcarPos;

                switch (strTxtContent)
                {
                    case "Sin":
                    case "Cos":
                    case "Tan":
                    case "Abs":
                    case "Pow":
                    case "Max":
                    case "Min":
                    case "Log":
                    case "ln":
                    case "Exp":
                        // Inserts "Name()" at the caret and puts the caret inside the parentheses:
                        // for "Sin" at caret 4, "Sin()" is inserted and the caret goes to 4 + 3 +
                        // 1 = 8, just after "(".
                        lsatcarPos = txtExpress.SelectionStart;
                        txtExpress.Select(lsatcarPos, 0);
                        txtExpress.SelectedText = (strTxtContent + "()");
                        txtExpress.SelectionStart = lsatcarPos + strTxtContent.Length + 1;
                        txtExpress.SelectionLength = 0;
                        break;
                    case "Sqrt":
                        lsatcarPos = txtExpress.SelectionStart;
                        txtExpress.Select(lsatcarPos, 0);
                        txtExpress.SelectedText = (strTxtContent + "()");
                        // Same rule with a fixed offset: four letters plus "(" gives 5.
                        txtExpress.SelectionStart = lsatcarPos + 5;
                        txtExpress.SelectionLength = 0;
                        break;
                    case "Pi":
                        lsatcarPos = txtExpress.SelectionStart;
                        txtExpress.Select(lsatcarPos, 0);
                        // Inserts the seven characters of "3.14159" and puts the caret after them.
                        txtExpress.SelectedText = "3.14159";
                        txtExpress.SelectionStart = lsatcarPos + 7;
                        txtExpress.SelectionLength = 0;
                        break;
                    case "Backspace":
                        lsatcarPos = txtExpress.SelectionStart;
                        // Removes the character before the caret; at position 0 or in an empty box
                        // nothing happens. Setting Text moves the caret, so it is put back one
                        // place left.
                        if (txtExpress.Text.Length > 0 && lsatcarPos > 0)
                        {
                            txtExpress.Text = txtExpress.Text.Remove(lsatcarPos - 1, 1);
                            txtExpress.SelectionStart = lsatcarPos - 1;
                        }
                        break;
                    case "←":
                        // Arrow buttons move the caret by one and stop at either end of the text.
                        if (txtExpress.SelectionStart > 0)
                        {
                            txtExpress.SelectionStart = txtExpress.SelectionStart - 1;
                        }
                        break;
                    case "→":
                        if (txtExpress.SelectionStart < txtExpress.Text.Length)
                        {
                            txtExpress.SelectionStart = txtExpress.SelectionStart + 1;
                        }
                        break;
                    case "C":
                        txtExpress.Text = "";
                        break;
                    case "CE":
                        txtExpress.Text = "";
                        break;
                    default:
                        lsatcarPos = txtExpress.SelectionStart;
                        txtExpress.Select(lsatcarPos, 0);
                        // The button text is inserted with '∧' changed to '^' and 'x' to '*'; the
                        // caret moves one place, which puts it after single-character labels.
                        string strInput = strTxtContent.Replace('∧', '^');
                        strInput = strInput.Replace('x', '*');
                        txtExpress.SelectedText = strInput;
                        txtExpress.SelectionStart = lsatcarPos + 1;
                        txtExpress.SelectionLength = 0;
                        break;
                }
            }
            // Returns focus to the box so typing continues there.
            txtExpress.Focus();
        }

        /// <summary>
        /// tabItem中Button点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TabControl_Click(object sender, RoutedEventArgs e)
        {
            Button button = e.OriginalSource as Button;
            if (button == null)
            {
                return;
            }
            // Appends at the end of the text, not at the caret.
            txtExpress.Text += button.Content.ToString();
        }

        #endregion

        /// <summary>
        /// 获取当前算法的目标信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Gives null when the group's first algorithm is missing or has no destination
            // signals.
            if (m_VirChnGroup.Algorithms.Count != 0 && m_VirChnGroup.Algorithms[0].DesSignals != null
                && m_VirChnGroup.Algorithms[0].DesSignals.Count != 0)
            {
                return m_VirChnGroup.Algorithms[0].DesSignals[0];
            }

            return null;
        }

        /// <summary>
        /// 对目标组的信号，重新创建一个算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_VirChnGroup != null)
            {
                // Destination groups are rebuilt only when the window was opened with links
                // considered.
                if (m_IsConsiderLink)
                {
                    m_VirChnGroup.DesGroupAutoCreateAlg();
                }
            }
        }

        #region IMath 成员
        /// <summary>
        /// The IMath members do nothing here, and IsNeedSet reports that no setup is needed.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            //do nothing
        }

        public void SetGroupParam()
        {
            //do nothing
        }

        public bool IsNeedSet()
        {
            return false;
        }
        #endregion

        #region 函数定义

        void GetUserDefineFunNames()
        {
            m_obsFunNames.Clear();
            Funtion fun = Funtion.GetFuntion();
            // Skips the first 15 entries of the name list and shows the rest as user-defined
            // functions.
            for (int i = 15; i < fun.GetFunNamelist().Count; i++)
            {
                m_obsFunNames.Add(fun.GetFunNamelist()[i]);
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (cbUserDefineFunName.SelectedItem == null)
            {
                // Nothing is selected: message 52255 is shown and no dialog opens.
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(52255));
                return;
            }

            Funtion fun = Funtion.GetFuntion();

            string funStr = "";

            string selectfunName = cbUserDefineFunName.SelectedItem.ToString();

            EditDefineFunc editDefine = new EditDefineFunc();

            funStr = fun.GetFunStr(selectfunName);

            editDefine.Owner = Application.Current.MainWindow;
            // The dialog receives the selected function's text, parameter count as a string,
            // description and the shared name collection.
            editDefine.SetParam(funStr, selectfunName, fun.GetPerParamCount(selectfunName).ToString(), fun.GetDepict(selectfunName), m_obsFunNames);

            editDefine.ShowDialog();

            // After the modal dialog closes, selects the name the dialog reports as current.
            cbUserDefineFunName.SelectedItem = editDefine.CurrentFunName();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (cbUserDefineFunName.SelectedItem == null)
            {
                return;
            }

            // Choosing Cancel in the confirmation box leaves the file and the list unchanged.
            if (System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(52271), ObdeVio.MultiLanguage.GetText(52269), MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }

            string strFileName2;

            Funtion fun=null;

            XmlDocument xmlDoc;
            strFileName2 = System.IO.Path.Combine(ObdeVio.Utility.ImportsDir, "fun", "fun.xml");

            if (File.Exists(strFileName2))
            {
                fun = Funtion.GetFuntion();
            }

            string selectFunName = cbUserDefineFunName.SelectedItem.ToString();

            //模板文件改变
            xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the file are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(strFileName2);
            XmlNode root = xmlDoc.SelectSingleNode("root");
            XmlNodeList nodeList = root.ChildNodes;

            // Walks backwards so removing a child does not shift the nodes still to be visited;
            // each child whose name attribute matches is removed from the XML, the function
            // registry and the name list.
            for (int i = nodeList.Count - 1; i >= 0; i--)
            {
                XmlElement xe = (XmlElement)nodeList[i];
                if (xe.GetAttribute("name") == selectFunName)
                {
                    root.RemoveChild(nodeList[i]);

                    fun.RemoveSysDict(selectFunName);

                    m_obsFunNames.Remove(selectFunName);
                }
            }

            // Writes the shortened document back to the same file.
            xmlDoc.Save(strFileName2);

            // Selects the first remaining name when any are left.
            if (m_obsFunNames.Count > 0)
            {
                cbUserDefineFunName.SelectedIndex = 0;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            EditDefineFunc editDefine = new EditDefineFunc();
            // Opens the dialog with empty text, name and description and a parameter count of "0".
            editDefine.SetParam("", "", "0", "", m_obsFunNames);

            editDefine.Owner = System.Windows.Application.Current.MainWindow;
            editDefine.ShowDialog();

            // Selects the name the dialog reports after it closes.
            cbUserDefineFunName.SelectedItem = editDefine.CurrentFunName();
        }
        #endregion
    }
}
