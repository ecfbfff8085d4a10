/*
 * Edits the integral algorithms of one IntegralGroup in a data grid. Each row is a
 * WpfIntegralAlgorithm wrapper held in m_Items, and edits made in cells or through the batch
 * header menus are written into the wrapped algorithm, after which UpdataParent pushes them to the
 * group. Init must run first: it stores the group, the signal lookup and the link flag, clones the
 * group's parameters for later change detection, and calls InitLoad to rebuild the rows. Adding,
 * removing and loading from a layout file all change the group first and then renumber the rows
 * with ResetId. The source-signal combo box offers only the signals from m_lstAllSignal that no
 * other row already uses.
 */
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Algorithm.Integral;

namespace Algorithm
{

    /// <summary>
    /// IntegralView.xaml 的交互逻辑
    /// </summary>
    public partial class IntegralView : UserControl,Algorithm.IMath
    {
        /// <summary>
        /// Creates the signal list and the bound collection before InitializeComponent, so the grid
        /// can take m_Items as its ItemsSource right afterwards. The three header menus are wired
        /// here once, while the button handlers are wired later by AddEvent.
        /// </summary>
        public IntegralView()
        {
            m_lstAllSignal = new List<Signal>();
            m_Items = new ObservableCollection<Algorithm.Integral.WpfIntegralAlgorithm>();
            InitializeComponent();
            m_ChannelDataGrid.ItemsSource = m_Items;
            unitHeader.ClickItem += Unit_ClickItem;
            rankcountHeader.ClickItem += RankCount_ClickItem;
            smoothHeader.ClickItem += smoothHeader_ClickItem;
        }

        #region 变量定义
        /// <summary>
        /// 当前使用控件的组
        /// </summary>
        private IntegralGroup m_IntegralGroup;
        /// <summary>
        /// Copy of the group's parameters taken in Init. IsNeedSet compares it with the live
        /// parameters to tell whether anything has changed since then.
        /// </summary>
        private IntergralAlgParam m_CloneParam;
        /// <summary>
        /// 获取信号引索器
        /// </summary>
        private ILookupSignal m_ilookupSignal;
        /// <summary>
        /// 是否考虑链接关系
        /// </summary>
        private bool m_IsConsiderLink;
        /// <summary>
        /// 所有需要处理的信号
        /// </summary>
        private List<Signal> m_lstAllSignal;
        /// <summary>
        /// 绑定数据
        /// </summary>
        ObservableCollection<Algorithm.Integral.WpfIntegralAlgorithm> m_Items;
        /// <summary>
        /// 项目
        /// </summary>
        IProject m_Project;

        /// <summary>
        /// 使用算法的类型
        /// </summary>
        public bool m_IsVibration=false;
        #endregion
        #region 函数实现

        /// <summary>
        /// 初始化表格头
        /// </summary>
        /// <param name="_gro"></param>
        void InitColumnHeader(Group _gro)
        {
            // The style is looked up through the resource tree. If no resource has this key,
            // TryFindResource gives null and the headers are initialised without a style.
            System.Windows.Style style =(System.Windows.Style)TryFindResource("DHMenuItemStyle");
            unitHeader.Init(_gro.m_CanSelUnits, style);
            rankcountHeader.Init(WpfIntegralAlgorithm.SelRanCounts, style);
            smoothHeader.Init(WpfIntegralAlgorithm.SelUseSmooth, style);
        }
        /// <summary>
        /// 初始化各种类型参数
        /// </summary>
        /// <param name="_gro">总组</param>
        /// <param name="_ilookupSignal">信号引索器</param>
        /// <param name="iProject">项目相关类</param>
        /// <param name="isConsiderLink">是否考虑是否相关性</param>
        public void Init(Group _gro, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // The headers are set up even when the group is not an IntegralGroup. The early
            // returns below skip only the clone and the row load.
            InitColumnHeader(_gro); 
            m_IsConsiderLink = isConsiderLink;
            m_Project = iProject;
            // The as-cast leaves m_IntegralGroup null for any other Group type. Init then stops
            // before cloning, and IsNeedSet returns false from then on.
            m_IntegralGroup = _gro as IntegralGroup;
            m_ilookupSignal = _ilookupSignal;
            if (null == m_IntegralGroup)
            {
                return;
            }
            m_CloneParam = this.m_IntegralGroup.m_IntergralAlgParam.Clone();
            // Without a signal lookup the parameters are still cloned, but no rows are loaded.
            if (null == _ilookupSignal)
            {
                return;
            }
            InitLoad();
        }

        /// <summary>
        /// Rebuilds the grid rows from scratch. Button handlers are detached first, so the
        /// re-attach at the end does not add a second subscription when this runs again. The
        /// candidate signal list is refilled, and one wrapper is made per group algorithm in the
        /// group's order. It also ends LoadParam and handles the group's delete event.
        /// </summary>
        private void InitLoad()
        {
            IntegralAlgorithm alg;
            //一套参数对应一套算法，所以，此处直接赋值了。
            this.RemoveEvent();
            // Refills m_lstAllSignal, passed by ref, from the signal lookup for this group and the
            // link flag. GetLeftRightSignals and LoadParam both search this list.
            SignalHelper.FillAccelerationSourceSignal(m_IntegralGroup, m_ilookupSignal, 0, m_IsConsiderLink, ref m_lstAllSignal);
            //需要将所有的算法去除，是因为可能会造成算法和算法参数不一致的情况
            m_Items.Clear();
            if (m_IntegralGroup.Algorithms != null)
            {
                if (m_IntegralGroup.Algorithms.Count > 0)
                {
                    for (int i = 0; i < m_IntegralGroup.Algorithms.Count; i++)
                    {
                        // Each entry is cast to IntegralAlgorithm and wrapped together with the
                        // group.
                        alg = m_IntegralGroup.Algorithms[i] as IntegralAlgorithm;
                        {
                            Algorithm.Integral.WpfIntegralAlgorithm wpfAlg = new Algorithm.Integral.WpfIntegralAlgorithm(alg, m_IntegralGroup);
                            m_Items.Add(wpfAlg);
                        }
                    }
                }
            }
            // Gives every row GroupId 1..n in list order, and a default name to any row whose name
            // is empty, before the handlers are re-attached and a row is selected.
            this.ResetId();
            this.AddEvent();
            this.SetDefaultSelectItem();
        }

        #region 软件流程相关
        /// <summary>
        /// Handler with the group's algorithm-change signature. It reloads all rows so the grid
        /// matches the group again.
        /// </summary>
        void m_IntegralGroup_EventDelAlgorithm(object sender, AlgorithmChangeEventArgs e)
        {
            this.InitLoad();
        }
        /// <summary>
        /// 默认设置第一行 可以约束用户进行选择，当第一次加载窗体时使用
        /// </summary>
        void SetDefaultSelectItem()
        {
            // Acts only when nothing is selected, so an existing selection survives adds and
            // removes. An empty list leaves the selection null.
            if (m_ChannelDataGrid.SelectedItem == null && m_Items.Count > 0)
            {
                this.m_ChannelDataGrid.SelectedItem = m_Items[0];
            }
        }
        #endregion

        #region 添加删除积分功能
        /// <summary>
        /// 添加事件
        /// </summary>
        void AddEvent()
        {
            btnRemove.Click += new System.Windows.RoutedEventHandler(btnRemove_Click);
            btnAppend.Click += new System.Windows.RoutedEventHandler(btnAppend_Click);
            btnLoadParam.Click += new System.Windows.RoutedEventHandler(btnLoadParam_Click);
            btnSaveParam.Click += new System.Windows.RoutedEventHandler(btnSaveParam_Click);
            btnBatchAppend.Click += new System.Windows.RoutedEventHandler(btnBatchAppend_Click);
        }


        void RemoveEvent() {
            // Detaching with new delegate instances works because delegate removal matches on
            // target and method. Removing a handler that is not attached does nothing.
            btnRemove.Click -= new System.Windows.RoutedEventHandler(btnRemove_Click);
            btnAppend.Click -= new System.Windows.RoutedEventHandler(btnAppend_Click);
            btnLoadParam.Click -= new System.Windows.RoutedEventHandler(btnLoadParam_Click);
            btnSaveParam.Click -= new System.Windows.RoutedEventHandler(btnSaveParam_Click);
            btnBatchAppend.Click -= new System.Windows.RoutedEventHandler(btnBatchAppend_Click);
        }

        private void btnAppend_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Adds a single row by asking ChangeGroupGroup for a total one higher than the current
            // count.
            ChangeGroupGroup(m_Items.Count + 1);
        }
        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBatchAppend_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The dialog is built with m_IsVibration. The count it returns is added on top of the
            // existing rows, so a reply of 3 with 2 rows asks ChangeGroupGroup for a total of 5.
            var window = new BatchAppendWindow(m_IsVibration);
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ShowDialog();
            if (window.IsOK)
            {
               int count =window.GetGroupCount();
               ChangeGroupGroup(m_Items.Count+ count) ;
            }
           
        }
        /// <summary>
        /// 添加删除带来的功能
        /// </summary>
        /// <param name="count"></param>
        void ChangeGroupGroup(int count)
        {
            // Moves the row count to the requested total. With 2 rows and count 5, three
            // algorithms are created in the group with integral type 1 and wrapped; with 3 rows
            // and count 1, the last row is deleted twice. An equal count returns at once, with no
            // renumbering and no group update.
            int len = m_Items.Count;
            if (count == len)
                return;

            if (count > len)
            {
                //添加信号
                GetLeftRightSignals();
                WpfIntegralAlgorithm wpfAlg;
                IntegralAlgorithm alg;
                for (int i = 0; i < count - len; i++)
                {
                    // Algorithms are created through the group, so each new one already belongs to
                    // the group before its wrapper is added to the grid.
                    alg = m_IntegralGroup.CreateDHAlgorithm(1) as IntegralAlgorithm;
                    alg.SetIntegralType(1);

                    wpfAlg = new Algorithm.Integral.WpfIntegralAlgorithm(alg, m_IntegralGroup);
                    m_Items.Add(wpfAlg);
                }
            }
            else
            {
                for (int i = 0; i < len - count; i++)
                {
                    // Deletes from the end, so the rows that remain are the first ones.
                    this.DeleteWpfIntegral(m_Items[m_Items.Count - 1]);
                }
            }

            // After any change, rows are renumbered, the group is told to update, and a row is
            // selected if none is.
            this.ResetId();
            this.UpdataParent();
             this.SetDefaultSelectItem();
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The selection is copied into its own list first. DeleteWpfIntegral removes items
            // from m_Items, which changes the grid's SelectedItems while the loop runs.
            var Items = GetSelectItems();
            foreach (var item in Items)
            {
                this.DeleteWpfIntegral(item);
            }
            this.ResetId();
            this.UpdataParent();
            this.SetDefaultSelectItem();
        }

        private List<WpfIntegralAlgorithm> GetSelectItems()
        {
            List<WpfIntegralAlgorithm> list = new List<WpfIntegralAlgorithm>();
            // The foreach casts each selected object to WpfIntegralAlgorithm; the grid's source is
            // m_Items, which holds only that type.
            foreach (WpfIntegralAlgorithm item in this.m_ChannelDataGrid.SelectedItems) {
                list.Add(item);
            }
            return list;
        }

        private void DeleteWpfIntegral(Algorithm.Integral.WpfIntegralAlgorithm item)
        {
            //如果已经被添加了，就从总组里删除
            if (item.IntegralAlgorithm != null)
            {
                m_IntegralGroup.DeleteAlgorithm(item.IntegralAlgorithm);
            }
            m_Items.Remove(item);
        }


        /// <summary>
        /// 刷新序号，名称为空时生成默认名称
        /// </summary>
        void ResetId()
        {
            // Example: three rows named "A", "" and "C" get GroupId 1, 2 and 3, and only the
            // second is renamed, to a localized prefix followed by 2. Which prefix text is used
            // depends on m_IsVibration.
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].GroupId = i + 1;
                if (!string.IsNullOrEmpty(m_Items[i].Name))
                {
                    continue;
                }
                if (m_IsVibration == false)
                {
                    m_Items[i].ChangeName(ObdeVio.MultiLanguage.GetText(51957) + m_Items[i].GroupId);
                }
                else
                {
                    m_Items[i].ChangeName(ObdeVio.MultiLanguage.GetText(51956) + m_Items[i].GroupId);
                }
            }
        }

        #endregion

        #region 参数保存与加载
        private void btnSaveParam_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string filePath = "";
            // SaveFile hands the path back through the callback. If filePath is still empty
            // afterwards, nothing is saved.
            FenbeVel.WpfUtil.SaveFile(3284, ObdeVio.ValteRio.Desktop, co => filePath = co, 4066, false);
            if (string.IsNullOrEmpty(filePath)) {
                return;
            }
            SaveParam(filePath);
        }

        private void SaveParam(string filePath)
        {
            // Copies the rows in grid order, so the file lists algorithms in GroupId order.
            List<Algorithm.Integral.WpfIntegralAlgorithm> algs = new List<Algorithm.Integral.WpfIntegralAlgorithm>();
            for (int i = 0; i < m_Items.Count; i++)
            {
                algs.Add(m_Items[i]);
            }
            Algorithm.Integral.IntegralLayOut.SaveLayOut(filePath, algs);
        }

        private void btnLoadParam_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // LoadParam is passed as the callback that receives the chosen path.
            FenbeVel.WpfUtil.OpenFile(3284, ValteRio.Desktop, LoadParam, 0);
        }
        /// <summary>
        /// 加载已经保存过的参数
        /// </summary>
        /// <param name="filePath">加载文件的路径</param>
        void LoadParam(string filePath)
        {
            List<string> layOutName;
            List<string> otherName;
            List<Single> coief;
            List<int> rankCount;
            List<Single> downFreq;
            List<bool> smooth;
            List<int> uMashID;
            List<int> uMashType;
            List<int> sourceSignalType;
            // The layout comes back as parallel lists, all indexed by the same i, so entry i of
            // each list describes one algorithm. The number of algorithms built is taken from
            // layOutName. If loading fails, the current rows are left untouched.
            bool isOK = Algorithm.Integral.IntegralLayOut.LoadLayOut(filePath, out layOutName, out otherName,
                                                   out coief, out rankCount, out downFreq,
                                                   out smooth, out sourceSignalType, out uMashID, out uMashType);

            if (isOK == false)
                return;

            // Every current row and its group algorithm are removed first, so a loaded file
            // replaces the list rather than appending to it.
            while (m_Items.Count > 0)
            {
                this.DeleteWpfIntegral(m_Items[0]);
            }

            for (int i = 0; i < layOutName.Count; i++)
            {
                Signal sign = null;
                // A source signal is matched on signal type, machine ID and machine channel ID
                // together, and the first match in m_lstAllSignal wins. With no match, the
                // algorithm is still created, only without a linked source.
                foreach (Signal sg in m_lstAllSignal)
                {
                    if (sg.GetSignalType() == sourceSignalType[i] && sg.GetMachineID() == uMashID[i]
                          && sg.GetMacChnID() == uMashType[i])
                    {
                        sign = sg;
                        break;
                    }
                }
                // New algorithms go straight into the group and are not added to m_Items here.
                // InitLoad at the end builds the rows from the group's list.
                IntegralAlgorithm signal = m_IntegralGroup.CreateDHAlgorithm(1) as IntegralAlgorithm;
                if (sign != null)
                {
                    signal.LinkSignal(new Signal[] { sign });
                }
                signal.SetAlgorithmName(layOutName[i]);
                signal.SetIntegralType(1);
                signal.SetCoief(coief[i]);
                signal.SetRankCount(rankCount[i]);
                signal.SetLowFreq(downFreq[i]);
                signal.SetSmooth(smooth[i]);
            }

            this.InitLoad();
        }

        #endregion

        /// <summary>
        /// 获取未被选用的信号
        /// </summary>
        /// <returns></returns>
        List<Algorithm.Integral.WpfSignal> GetLeftRightWpfSignals()
        {
            // Wraps each unused signal so the combo box can list it.
            var temp = this.GetLeftRightSignals();
            var list = new List<WpfSignal>();
            foreach (var sg in temp)
            {
                list.Add(new WpfSignal(sg));
            }
            return list;
        }

        /// <summary>
        /// 获取未被选用的道
        /// </summary>
        /// <returns></returns>
        List<Signal> GetLeftRightSignals()
        {
            // Collects the signal each row has selected, then returns the signals of
            // m_lstAllSignal that are not in that set, keeping their order. With four signals and
            // rows using the first and third, it returns the second and fourth.
            var lstSelected = new List<Signal>();
            foreach (Algorithm.Integral.WpfIntegralAlgorithm alg in this.m_Items)
            {
                lstSelected.Add(alg.SelectedSignal.Signal);
            }
            var lstLeft = new List<Signal>();
            foreach (Signal sg in m_lstAllSignal)
            {
                var ses = lstSelected.Contains(sg);
                if (ses == false)
                {
                    lstLeft.Add(sg);
                }
            }
            return lstLeft;
        }


        /// <summary>
        /// 因为需要提供给整个按道计算窗体，所以需要更新相关显示
        /// </summary>
        void UpdataParent()
        {
            // Only when a group exists. The other windows that share the group see the change
            // through UpdateGroup.
            if (m_IntegralGroup != null)
                this.m_IntegralGroup.UpdateGroup();
        }
        /// <summary>
        /// 考虑链接关系时自动创建组内算法
        /// </summary>
        void DesGroupAutoCreateAlg()
        {
            if (m_IntegralGroup != null)
            {
                // The group rebuilds its own algorithms only when links are considered. The header
                // batch handlers call this after UpdataParent.
                if (this.m_IsConsiderLink == true)
                {
                    m_IntegralGroup.DesGroupAutoCreateAlg();
                }
            }
        }

        #region 控件事件

        private void TextBlock_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            // Clicking the cell text swaps it for the combo box in the same Grid and opens the
            // drop-down. The Grid's children are expected to be the TextBlock at index 0 and the
            // ComboBox at index 1.
            var element = sender as System.Windows.FrameworkElement;
            ShowTextBlock(element, false);
            var cmb = (element.Parent as System.Windows.Controls.Grid).Children[1] as ComboBox;
            cmb.IsDropDownOpen = true;
        }

        private void ShowTextBlock(System.Windows.FrameworkElement element, bool isShow)
        {
            var tb = (element.Parent as System.Windows.Controls.Grid).Children[0] as System.Windows.Controls.TextBlock;
            var cmb = (element.Parent as System.Windows.Controls.Grid).Children[1] as ComboBox;
            #region 内存泄露
            // True shows the text and collapses the combo box, and false does the reverse, so
            // exactly one of the two is visible.
            if (isShow)
            {
                tb.Visibility = System.Windows.Visibility.Visible;
                cmb.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                tb.Visibility = System.Windows.Visibility.Collapsed;
                cmb.Visibility = System.Windows.Visibility.Visible;
            }
            #endregion
        }



        void Signal_DropDownOpened(object sender, EventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb != null)
            {
                #region 内存泄露
                // The selection handler is detached before ItemsSource is replaced, so refilling
                // the list does not fire a selection change that would relink the algorithm. It is
                // attached again only after the new list is set.
                cmb.SelectionChanged -= new SelectionChangedEventHandler(cmbChannel_SelectionChanged);
                if (cmb.DataContext == null)
                {
                    return;
                }
                var list = new List<Algorithm.Integral.WpfSignal>();
                var sign = ((cmb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm)).SelectedSignal;
                // The list starts with an empty entry when the current signal is a right signal,
                // then holds the current signal, then every signal no row uses. The current signal
                // is not repeated in the last part, because its own row has it selected.
                if (sign.IsRightSignal)
                {
                    list.Add(new Algorithm.Integral.WpfSignal(null));
                }
                list.Add(sign);
                var rights = this.GetLeftRightWpfSignals();
                list.AddRange(rights);
                cmb.ItemsSource = list;
                cmb.SelectionChanged += new SelectionChangedEventHandler(cmbChannel_SelectionChanged);
                #endregion
            }
        }

        void Signal_DropDownClosed(object sender, EventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb != null)
            {
                // Detaching on close means only choices made while the drop-down is open reach
                // cmbChannel_SelectionChanged. The cell then goes back to showing its text.
                cmb.SelectionChanged -= new SelectionChangedEventHandler(cmbChannel_SelectionChanged);
            }
            ShowTextBlock(sender as System.Windows.FrameworkElement, true);
        }

        private void cmbChannel_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox cmb = e.OriginalSource as ComboBox;
            if (cmb.DataContext == null)
            {
                return;
            }
            if (cmb.SelectedItem == null)
            {
                return;
            }
            Algorithm.Integral.WpfIntegralAlgorithm wapldrn = cmb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
            WpfSignal wpfsg = cmb.SelectedItem as WpfSignal;
            IntegralAlgorithm alg = wapldrn.IntegralAlgorithm;
            // An algorithm with no destination signals yet is linked to the chosen source;
            // otherwise only its source is swapped. The name is then written back from the wrapper
            // and the row is refreshed.
            if (alg.DesSignals.Count == 0)
            {
                alg.LinkSignal(new Signal[] { wpfsg.Signal });
            }
            else
            {
                alg.ChangeSourceSignal(wpfsg.Signal);
            }
            alg.SetAlgorithmName(wapldrn.Name);
            wapldrn.Refresh();
        }

        /// <summary>
        /// 对道采用回车操作实现按文本框失去焦点的方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Name_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the name through the same path as losing focus.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Name_LostFocus(sender, e);
            }
        }

        private void Name_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;
            if (tb != null)
            {
                var awdrlm = tb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
                if (awdrlm == null)
                {
                    return;
                }
                awdrlm.ChangeName(tb.Text);
            }
        }

        /// <summary>
        /// 增加对系数采用回车操作实现按文本框失去焦点也提交的方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Coief_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Coief_LostFocus(sender,e);
            }
        }
        private void Coief_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;
            if (tb != null)
            {
                var alg = tb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
                if (alg == null)
                {
                    return;
                }
                float coief;
                // Parsing uses the current culture. Text that does not parse is replaced with the
                // current coefficient, so the box never keeps an invalid value; "2.5" is committed
                // as 2.5.
                if (float.TryParse(tb.Text, out coief))
                {
                    alg.ChangeCoief(coief);
                }
                else
                {
                    tb.Text = alg.Coief.ToString();
                }
            }

        }

        private void DownFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                DownFreq_LostFocus(sender,e);
            }
        }

        private void DownFreq_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;
            if (tb != null)
            {
                var alg = tb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
                if (alg == null)
                {
                    return;
                }
                float freq;
                // Same rule as the coefficient: a parsed value is committed, and anything else
                // restores the current DownFreq.
                if (float.TryParse(tb.Text, out freq))
                {
                    alg.ChangeDownFreq(freq);
                }
                else
                {
                    tb.Text = alg.DownFreq.ToString();
                }
            }
        }

        private void BriroRa_ValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var tb = sender as FenbeVel.BriroRa;
            if (tb != null)
            {
                if (tb.DataContext == null)
                {
                    return;
                }
                Algorithm.Integral.WpfIntegralAlgorithm awdrlm = tb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
                // The control's Value goes straight to ChangeRankCount whenever it changes.
                awdrlm.ChangeRankCount(tb.Value);
            }
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }
            if (cb.DataContext == null)
            {
                return;
            }
            var alg = cb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
            // IsChecked is nullable, and only true counts as smoothing on.
            alg.ChangeUseSmooth(cb.IsChecked == true);
        }

        private void cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb == null || cmb.SelectedItem == null)
            {
                return;
            }
            var alg = cmb.DataContext as Algorithm.Integral.WpfIntegralAlgorithm;
            if (alg == null)
            {
                return;
            }
            // The unit is passed as the text of the selected item.
            alg.ChangeUnit(cmb.SelectedItem.ToString());
        }
        #endregion
        #endregion

        #region IMath成员

        public void SetInputSignal(Signal sourceSignal)
        {

        }

        /// <summary>
        /// 保存组参数
        /// </summary>
        public void SetGroupParam()
        {
            // Copies the current group parameters into the static IntegralGroup.m_StaticParam,
            // which is shared by every IntegralGroup.
            IntegralGroup.m_StaticParam = this.m_IntegralGroup.m_IntergralAlgParam.Clone();
        }

        /// <summary>
        /// 确定是否需要保存组内参数
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Returns true only when the group and the clone both exist and the live parameters
            // differ from the copy taken in Init.
            bool result = false;
            if (m_IntegralGroup == null)
                return result;

            if (m_CloneParam == null)
                return result;

            if (m_CloneParam.IsSameParam(this.m_IntegralGroup.m_IntergralAlgParam) == false)
            {
                result = true;
            }
            return result;
        }

        public void Dispose()
        {
            //添加清除按键事件
            FenbeVel.WpfExtFun.RemoveShortKey(this.m_ChannelDataGrid, System.Windows.Input.ModifierKeys.None, System.Windows.Input.Key.Delete);
            RemoveEvent();
        }

        #endregion

        #region 表头批量设置
        public void ResetAllSignal()
        {
            // Refreshes only the candidate signal list. Existing rows and the signals they have
            // selected are not touched.
            SignalHelper.FillAccelerationSourceSignal(m_IntegralGroup, m_ilookupSignal, 0, m_IsConsiderLink, ref m_lstAllSignal);
        }

        private void Unit_ClickItem(string Unit)
        {
            // Applies the chosen unit to every row, then updates the group and, when links are
            // considered, lets it rebuild its algorithms.
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].ChangeUnit(Unit);
            }
            UpdataParent();
            DesGroupAutoCreateAlg();
        }


        private void RankCount_ClickItem(string rankCount)
        {
            int count;
           
            // Menu text that does not parse as an int is ignored and nothing is updated. "3" sets
            // a rank count of 3 on every row.
            if (int.TryParse(rankCount, out count))
            {
                for (int i = 0; i < m_Items.Count; i++)
                {
                    m_Items[i].ChangeRankCount(count);
                }
                UpdataParent();
                DesGroupAutoCreateAlg();
            }

        }

        private void smoothHeader_ClickItem(string obj)
        {
            // Smoothing is turned on only when the clicked text equals one particular localized
            // string. Any other item turns it off for every row.
            bool val = obj == ObdeVio.MultiLanguage.GetText(51969);
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].ChangeUseSmooth(val);
            }
            UpdataParent();
            DesGroupAutoCreateAlg();
        }
        #endregion
    }
}
