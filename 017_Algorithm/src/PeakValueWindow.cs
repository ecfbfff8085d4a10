/*
 * Runs a WPF dialog that edits a peak-value algorithm group. Ticking a source signal creates an
 * algorithm for it in the group, and unticking deletes it; the parameter controls write fmax, lor,
 * window type and gezhi straight into the group. Init must run first: it detaches old handlers,
 * snapshots the parameters, fills the controls, wires the signal list, attaches handlers and
 * refreshes the output area. ShowOutPut, GetDesSignal and showperback share SignalIndex, lsDes and
 * CurDesSignal so the user can page through the destination signals of the selected source.
 * IsNeedSet compares the snapshot with the live parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ObdeVio;


namespace Algorithm
{
    /// <summary>
    /// PeakValueWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PeakValueWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Position in lsDes of the destination being shown. The buttons move it, ShowOutPut raises
        /// a negative value to 0, and GetDesSignal lowers a value past the end to the last item.
        /// </summary>
        int SignalIndex = 0;					//判断列表中dessignal的索引
        PeakValueGroup m_PeakValueGroup;		//算法组
        /// <summary>
        /// Taken in Init before any edit. Controls change m_PeakValueGroup.m_Param directly, so
        /// this copy is what IsNeedSet compares against.
        /// </summary>
        PeakValueParam m_CloneParam;			//算法参数
        ILookupSignal m_ilookupSignal = null;	//通道管理
        private Signal m_CurSignal;             //当前选中的信号
        /// <summary>
        /// Refilled by every GetDesSignal call for the source selected in the list, and read by
        /// showperback to size the paging.
        /// </summary>
        private List<Signal> lsDes;	//Winom对应的DesSignal集合

        /// <summary>
        /// When true, each tick or untick also asks the group to create its downstream algorithms.
        /// </summary>
        private bool m_IsConsiderLink;

        //在MathLeftView双击事件中被改变,表示当前选中的dessignal
        private Signal CurDesSignal
        {
            get
            {
                return m_CurSignal;
            }
            // Moves the EventBaseChanged subscription from the old signal to the new one, so only
            // the current destination recolours the block; assigning null just unsubscribes.
            set
            {
                //先把前面一个的事情不处理了
                if (m_CurSignal != null)
                {
                    // A fresh delegate instance still removes the earlier subscription, because
                    // delegates compare equal by target and method.
                    m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }

                m_CurSignal = value;
                if (m_CurSignal != null)
                {
                    m_CurSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }


        public PeakValueWindow()
        {
            InitializeComponent();

            // The handler only drags when the press falls in a strip across the top of the window.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;

            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
        }

        #region IDisposable 成员
        public void Dispose()
        {
            mathLeftView.Dispose();

            if (m_CurSignal != null)
            {
                m_CurSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            DelEvent();
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);

            mathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            mathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
        }
        #endregion

        /// <summary>
        ///  前一个 按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
    	private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // This may go below zero; ShowOutPut resets it to 0 before GetDesSignal reads it.
            SignalIndex--;
            ShowOutPut();
        }
        /// <summary>
        /// 后一个按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            // An index past the last destination is capped to lsDes.Count - 1 inside GetDesSignal.
            SignalIndex++;
            ShowOutPut();
        }


        #region IMath 成员
        /// <summary>
        /// 初始化算法窗口
        /// </summary>
        /// <param name="_PeakValueGroup">算法</param>
        /// <param name="_ilookupSignal">通道</param>
        public void Init(Group _PeakValueGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Detaching first keeps a repeated Init from attaching the parameter and button
            // handlers twice.
            DelEvent();
            m_PeakValueGroup = _PeakValueGroup as PeakValueGroup;
            m_ilookupSignal = _ilookupSignal;
            m_IsConsiderLink = isConsiderLink;

            // The snapshot holds the values from before InitUI replaces a zero fmax or lor with
            // its default.
            m_CloneParam = m_PeakValueGroup.m_Param.Clone();

            InitUI();
            InitializeSignal();
            // Handlers are attached only after InitUI has set the control values, so filling the
            // controls does not call SetFmax, SetLor, SetWinType or SetGezhi.
            AddEvent();
            ShowOutPut();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// 初始化当前算法所需信号集合
        /// </summary>
        private void InitializeSignal()
        {
            // GetDesSignal is handed to the validation object as its m_GetDesSignal delegate,
            // which it can call to get the current destination.
            SignalValidation m_SignalValidation = new SignalValidation(m_PeakValueGroup);

            //委托赋值只能用同样的方法
            m_SignalValidation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);

            mathLeftView.InitSignals(m_PeakValueGroup, m_ilookupSignal, m_SignalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);

            mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
        }
        /// <summary>
        /// 初始化算法UI
        /// </summary>
        private void InitUI()
        {
            // A stored 0 counts as unset. fmax becomes 4000 and lor 1600, and the chosen value is
            // written to both the control and m_Param.
            int fmax;
            int lor;
            //获取fmax,lor,win,gezhi参数值
            if (m_PeakValueGroup.m_Param.m_Fmax == 0)
            {
                fmax = 4000;
            }
            else
            {
                fmax = m_PeakValueGroup.m_Param.m_Fmax;
            }
            this.fmax.Value = fmax;
            m_PeakValueGroup.m_Param.m_Fmax = fmax;

            if (m_PeakValueGroup.m_Param.m_Lor == 0)
            {
                lor = 1600;
            }
            else
            {
                lor = m_PeakValueGroup.m_Param.m_Lor;
            }
            this.lor.Value = lor;
            m_PeakValueGroup.m_Param.m_Lor = lor;

            comwin.Items.Clear();
            // Adds six localized window names for text ids 5274 to 5279. comwin_SelectionChanged
            // casts the list position to WIN_TYPE, so the order must match that enum.
            for (int i = 5274; i < 5280; i++)
            {
                comwin.Items.Add(ObdeVio.MultiLanguage.GetText(i));
            }

            comgezhi.Items.Clear();
            // The other entries are numeric strings that comgezhi_SelectionChanged parses with
            // ExtFun.ToFloat.
            comgezhi.Items.Add("None");
            comgezhi.Items.Add("0.1");
            comgezhi.Items.Add("0.2");
            comgezhi.Items.Add("1");
            comgezhi.Items.Add("2");
            comgezhi.Items.Add("10");

            // A stored 2 gives the text "2" and shows that entry. A stored 0 is shown as "None"
            // below.
            comgezhi.Text = m_PeakValueGroup.m_Param.m_fltGeZhi.ToString();
            if (comgezhi.Text == "0")
            {
                comgezhi.Text = "None";
            }

            // The enum value is used as the list position, mirroring the cast back in
            // comwin_SelectionChanged.
            comwin.SelectedIndex = (int)m_PeakValueGroup.m_Param.m_WindowParam;
            if (comwin.Text == null)
            {
                comwin.Text = ObdeVio.MultiLanguage.GetText(5275);
            }
        }
        /// <summary>
        /// 列表中复选框选择时更新界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            //参数fmax与lor不为0
            if (fmax.Value == 0 || lor.Value == 0)
            {
                // An algorithm cannot be added while fmax or lor is 0, so the box is unticked
                // again and nothing is created.
                MessageBox.Show(ObdeVio.MultiLanguage.GetText(33104));
                CheckBox cb = sender as CheckBox;
                cb.IsChecked = false;
                return;
            }
            //得到cb.tag对应的signal
            Signal signal = (e.Source as CheckBox).Tag as Signal;

            // Creates a new algorithm in the group and binds it to the ticked signal alone. If the
            // group returns null, nothing is linked.
            PeakValueAlgorithm pa = m_PeakValueGroup.CreatePeakValueAlgorithm();
            if (pa != null)
            {
                pa.LinkSignal(new Signal[] { signal });
            }

            // Runs before ShowOutPut, which reads the destination list from the group.
            m_PeakValueGroup.UpdateGroup();
            ShowOutPut();

            if (m_IsConsiderLink)
            {
                DesGroupAutoCreateAlg();
            }
        }
        /// <summary>
        /// 列表中复选框取消选择时更新界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal signal = (e.Source as CheckBox).Tag as Signal;
            // Removes the group's algorithm for the unticked signal, then updates and redraws in
            // the same order as Signal_Checked.
            m_PeakValueGroup.DelAlgBySignal(signal);
            
            m_PeakValueGroup.UpdateGroup();
            ShowOutPut();

            if (m_IsConsiderLink)
            {
                DesGroupAutoCreateAlg();
            }
        }

        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }
        /// <summary>
        /// 窗口事件：其他通路改变了信号状态，修改发生改变信号的颜色显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Uses the colour of whichever current destination raised EventBaseChanged.
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 获取目标信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Looks up destinations for the list's selected source. With none, CurDesSignal is
            // returned unchanged, and after ShowOutPut that value is null.
            Signal signal = mathLeftView.GetListBoxCurrentSelectSignal();

            lsDes = m_PeakValueGroup.GetDesSignalBySource(signal);

            //如果没有目标信号返回当前信号
            if (lsDes == null)
            {
                return CurDesSignal;
            }

            if (lsDes.Count == 0)
            {
                return CurDesSignal;
            }

            // For example, with three destinations and SignalIndex 5, the index becomes 2 and
            // lsDes[2] becomes current.
            if (SignalIndex > lsDes.Count - 1)
            {
                SignalIndex = lsDes.Count - 1;
            }

            //如果没有其他的目标信号，返回默认第一个
            if (lsDes.Count == 1)
            {
                // A single destination always resets the index to 0, so the buttons start from the
                // first item.
                CurDesSignal = lsDes[0];
                SignalIndex = 0;
                return CurDesSignal;
            }

            //如果改变当前选中的index才改变
            if (lsDes.Count > SignalIndex)
            {
                // After the cap above, any non-negative index is inside the list here.
                CurDesSignal = lsDes[SignalIndex];
            }
            return CurDesSignal;
        }

        private void ShowOutPut()
        {
            mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
            // Clearing first drops the event subscription, so a source without destinations shows
            // no title and recolours nothing.
            CurDesSignal = null;

            //如果SignalIndex小于0
            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }

            // Called for its side effects: it fills lsDes and CurDesSignal, which showperback and
            // the title read.
            GetDesSignal();

            mathLeftView.Refresh();

            showperback();

            //如果dess=null就没有标题
            if (CurDesSignal != null)
            {
                mathLeftView.m_signaltitle.Text = m_PeakValueGroup.m_AlgorithmQuery.GetSignalTypeName(CurDesSignal.GetSignalType());
            }
        }
        /// <summary>
        /// For example, with four destinations and SignalIndex 3, next is disabled and previous
        /// enabled; at index 0 it is the reverse. With one destination or none the strip is
        /// collapsed.
        /// </summary>
        private void showperback()  //判断前一个和后一个按钮能否使用
        {
            //目标信号不超过一个时不显示切换按钮
            if (lsDes == null || lsDes.Count <= 1)
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                return;
            }

            mathLeftView.btnpre.IsEnabled = true;
            mathLeftView.btnback.IsEnabled = true;

            //最后一个按钮为dessignal索引为最后一个时不可点击
            if (SignalIndex >= lsDes.Count - 1)
            {
                mathLeftView.btnback.IsEnabled = false;
            }
            //第一个按钮为dessignal索引为0时，按钮不能点击
            if (SignalIndex <= 0)
            {
                mathLeftView.btnpre.IsEnabled = false;
            }

            mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
        }

        #endregion
        /// <summary>
        /// 子窗口关闭之前需要对事件进行注销
        /// </summary>
        private void DelEvent()
        {
            //comFmax与comGezhi与comWin事件
            fmax.ValueChanged -= new RoutedEventHandler(fmax_ValueChanged);
            comgezhi.SelectionChanged -= new SelectionChangedEventHandler(comgezhi_SelectionChanged);
            lor.ValueChanged -= new RoutedEventHandler(lor_ValueChanged);
            comwin.SelectionChanged -= new SelectionChangedEventHandler(comwin_SelectionChanged);
            //确定和取消事件
            btnClose.Click -= new RoutedEventHandler(btnClose_Click);
            btnOK.Click -= new RoutedEventHandler(btnOK_Click);
        }
        /// <summary>
        /// 子窗口打开时需要加载事件
        /// </summary>
        private void AddEvent()
        {
            //comFmax与comGezhi与comWin事件
            fmax.ValueChanged += new RoutedEventHandler(fmax_ValueChanged);
            comgezhi.SelectionChanged += new SelectionChangedEventHandler(comgezhi_SelectionChanged);
            lor.ValueChanged += new RoutedEventHandler(lor_ValueChanged);
            comwin.SelectionChanged += new SelectionChangedEventHandler(comwin_SelectionChanged);
            //确定和取消事件
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            btnOK.Click += new RoutedEventHandler(btnOK_Click);
        }

        private void fmax_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The value is truncated to int, so 0.7 becomes 0 and is ignored, leaving the group's
            // fmax unchanged.
            int val = (int)fmax.Value;
            if (val <= 0)
            {
                return;
            }
            // Writes to the live group, not to m_CloneParam, so IsNeedSet can see the change.
            m_PeakValueGroup.SetFmax(val);
        }
        private void lor_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Follows the fmax rule: values that truncate to 0 or below are ignored.
            int val = (int)lor.Value;
            if (val <= 0)
            {
                return;
            }
            m_PeakValueGroup.SetLor(val);
        }

        private void comwin_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comwin.SelectedItem == null)
            {
                return;
            }
            // The list position is taken as the WIN_TYPE value, matching the order filled in
            // InitUI.
            m_PeakValueGroup.SetWinType((WIN_TYPE)comwin.SelectedIndex);
        }
        private void comgezhi_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comgezhi.SelectedItem == null)
            {
                return;
            }
            // The displayed item text is converted to a float before it reaches the group.
            m_PeakValueGroup.SetGezhi(ObdeVio.ExtFun.ToFloat(comgezhi.SelectedItem.ToString()));
        }
        /// <summary>
        /// 确定按钮事件，关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only closes. Parameters changed through the controls are already in the group and
            // are not restored from m_CloneParam.
            this.Close();
        }
        /// <summary>
        /// 取消按钮关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Behaves the same as OK: edits already applied to the group remain.
            this.Close();
        }
        /// <summary>
        /// winform拖动需要重写MouseLeftButtonDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press in the top 20 pixels, across the full width, starts DragMove. A click
            // at y = 25 does nothing.
            Rect rect = new Rect(0, 0, this.Width, 20);

            if (!rect.Contains(e.GetPosition(this)))
            {
                return;
            }

            this.DragMove();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 自动创建所有下游算法
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // The link flag is checked again here, so callers need not check it themselves.
            if (m_PeakValueGroup != null && m_IsConsiderLink)
            {
                m_PeakValueGroup.DesGroupAutoCreateAlg();
            }
        }
        #region IMath Member
        public void SetInputSignal(Signal sourceSignal)
        {
            // Passes the source signal to the left list view, which handles it.
            this.mathLeftView.SetInputSignal(sourceSignal);
        }
        public void SetGroupParam()
        {

        }

        public bool IsNeedSet()
        {
            // Before Init there is no group or snapshot, which counts as nothing to set.
            if (m_PeakValueGroup == null || m_CloneParam == null)
            {
                return false;
            }

            // Returns true only when IsSameParam finds the snapshot from Init differs from the
            // group's current parameters.
            if (m_CloneParam.IsSameParam(m_PeakValueGroup.m_Param))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
}
