/*
 * Drives a WPF setup panel for rotor balancing whose bindings read and write the shared
 * BalanceData settings object. Construction stores the query services, makes BalanceData the data
 * context and calls InitializeData, which leads into BindControl to fill the speed, plane-signal
 * and balance-level selectors. Choosing one or two planes shows or hides the second-plane selector
 * and rebinds. Each plane combo leaves the other's selection out of its list, through GetSource
 * over the shared serialSignal list. Validate checks the entered settings and, only when they
 * pass, hands the chosen signals to BalanceHelper.BindAlgorithm, while a separate helper resizes
 * and folds a list of weight/angle groups into one combined vector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using ObdeVio;
using Algorithm;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;

namespace ViewControl.Views
{
    /// <summary>
    /// SetupPanel.xaml 的交互逻辑
    /// </summary>
    public partial class SetupPanel : UserControl, BalancerInterface
    {
        #region ============== 事件定义 ===================
        /// <summary>
        /// Raised at the end of Surface_Checked, after the plane count is stored and the selectors
        /// are rebound, so handlers see the new layout.
        /// </summary>
        public event RoutedEventHandler SurfaceChanged;
        private void OnSurfaceChanged(RoutedEventArgs e)
        {
            if (this.SurfaceChanged != null)
                this.SurfaceChanged(this, e);
        }
        #endregion
        #region ============= 属性定义 ==================
        /// <summary>
        /// Lookup service passed to BalanceHelper both to list the speed and plane signals and to
        /// bind the algorithm.
        /// </summary>
        private ILookupSignal queryControl;
        /// <summary>
        /// Plane signal list fetched anew on each BindControl call; GetSource filters it, and while
        /// it is null every plane combo is given an empty list.
        /// </summary>
        private List<Signal> serialSignal;
        private BalanceData balanceData;
        private IQuery query;
        #endregion
     

        #region ============= 构造函数 ==================
        /// <summary>
        /// InitializeData runs last because BindControl queries queryControl and writes through
        /// balanceData, so both must already be stored.
        /// </summary>
        public SetupPanel(BalanceData balanceData, ILookupSignal queryControl, IQuery query)
        {
            InitializeComponent();
            this.balanceData = balanceData;
            this.queryControl = queryControl;
            this.query = query;
            this.DataContext = balanceData;
            InitializeData();
        }
        #endregion

        #region ============= method define ==================
        /// <summary>
        /// 使用当前数据绑定计算算法
        /// </summary>
        private void BindAlgorithm()
        {
            // One slot for the first plane by default; the array grows to two only when the
            // second-plane combo is shown and has a selection, so a hidden combo's selection is
            // ignored.
            var signal = new Signal[1];
            if (cbbTowSurface.Visibility == Visibility.Visible && cbbTowSurface.SelectedItem != null)
            {
                signal = new Signal[2];
                signal[1] = cbbTowSurface.SelectedItem as Signal;
            }

            signal[0] = cbbFirstSurface.SelectedItem as Signal;

            Signal canSpeedSignal = cbbCanSpeed.SelectedItem as Signal;

            var isuse = this.balanceData.FirstSetup.IsUseVirtualSpeed;

            // With no first-plane signal, or with real speed chosen but no CAN speed signal, the
            // method returns without calling BindAlgorithm.
            if (signal[0] == null)
                return;
            if (!isuse && canSpeedSignal == null)
                return;
            float virSpeed = this.balanceData.FirstSetup.VirtualSpeed;

            BalanceHelper.BindAlgorithm(queryControl, query, signal, canSpeedSignal, balanceData.AlgName, isuse, virSpeed);
        }

        /// <summary>
        /// 面数选择改变事件
        /// </summary>
        private void Surface_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            // The radio button's Tag carries the plane count, e.g. a Tag of "2" sets BalanceCount
            // to 2.
            balanceData.FirstSetup.BalanceCount = ObdeVio.ExtFun.ToInt(rbtn.Tag.ToString());
            // Second-plane mass and radius inputs are collapsed for either plane count.
            this.txtRotoMass2.Visibility = System.Windows.Visibility.Collapsed;
            this.rotoMass2Panel.Visibility = System.Windows.Visibility.Collapsed;
            this.txtRadius2.Visibility = System.Windows.Visibility.Collapsed;
            this.radius2Panel.Visibility = System.Windows.Visibility.Collapsed;
            // Visibility is set before BindControl because BindControl reads
            // cbbTowSurface.Visibility to choose between one-combo and two-combo binding.
            if (balanceData.FirstSetup.BalanceCount != 2)
            {
                this.tbTowSurface.Visibility = System.Windows.Visibility.Collapsed;
                this.cbbTowSurface.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.tbTowSurface.Visibility = System.Windows.Visibility.Visible;
                this.cbbTowSurface.Visibility = System.Windows.Visibility.Visible;
            }
            BindControl(); //隐藏和显示需要绑定的控件
            OnSurfaceChanged(e);
        }
        /// <summary>
        /// 动平衡校正面级别的百分数面板显示初始化
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Each level option's DataContext is a BalanceLevel built by GetLevelInfos; a click
            // commits it to cbLevel and to FirstSetup.BalanceLevel, then closes the popup.
            RadioButton rb = sender as RadioButton;
            ViewControl.BalanceLevel bl = rb.DataContext as ViewControl.BalanceLevel;
            if (bl == null)
            {
                this.ppLevel.IsOpen = false;
                return;
            }
            this.txtLevelRemark.Text = bl.Remark;
            bl.IsSelected = true;
            this.cbLevel.DataContext = bl;
            balanceData.FirstSetup.BalanceLevel = bl.Level;
            ppLevel.IsOpen = false;
        }
        private void RadioButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering checks the option and previews its remark without changing the stored
            // level; ppLevel_Opened resets the flags the next time the popup opens.
            RadioButton rb = sender as RadioButton;
            rb.IsChecked = true;
            ViewControl.BalanceLevel bl = rb.DataContext as ViewControl.BalanceLevel;
            if (bl != null)
                this.txtLevelRemark.Text = bl.Remark;
        }

        private void ppLevel_Opened(object sender, EventArgs e)
        {
            var items =
            this.icLevels.ItemsSource as List<ViewControl.BalanceLevel>;
            ViewControl.BalanceLevel selectedlBl = this.cbLevel.DataContext as ViewControl.BalanceLevel;
            if (items != null && selectedlBl != null)
            {
                // Clears flags left by hovering or earlier picks so only the level held in
                // cbLevel.DataContext stays marked.
                items.ForEach((F) => { F.IsSelected = false; });
                selectedlBl.IsSelected = true;
            }
              
        }
        private void cbbTowSurface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebinds the first-plane list without the second plane's signal in two-plane mode;
            // with any other count it gets the full list.
            BindCombox(this.cbbFirstSurface, balanceData.FirstSetup.BalanceCount == 2 ? this.cbbTowSurface.SelectedItem as Signal : null);
        }
        private void cbbFirstSurface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebinds the second-plane list so it cannot offer the signal just chosen for the
            // first plane.
            BindCombox(this.cbbTowSurface, this.cbbFirstSurface.SelectedItem as Signal);
        }

        private void nbGroupCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            int value = (int)nbGroupCount.Value;
            ObservableCollection<WpfVectorCombine> source = balanceData.FirstSetup.m_VectorCombines;
            int sourceCount = source.Count;
            // A negative value is reverted to the current count; an equal value returns at once,
            // which also ends any re-entry if the Value assignment at the end raises this event
            // again.
            if (value < 0 || value == sourceCount)
            {
                nbGroupCount.Value = source.Count;
                return;
            }
            else if (value > sourceCount)
            {
                // Growing appends blank groups, e.g. going from 3 to 5 adds two.
                int increment_count = value - sourceCount;
                for (int i = 0; i < increment_count; i++)
                {
                    WpfVectorCombine combine = new WpfVectorCombine();
                    source.Add(combine);
                }
            }
            else if (value < sourceCount)
            {
                // Shrinking removes from the end, so earlier groups keep their entered weights and
                // angles; e.g. going from 5 to 2 removes indices 4, 3 and 2.
                for (int i = source.Count - 1; i >= value; i--)
                {
                    source.RemoveAt(i);
                }
            }
            // The localized text is used as a format string with the 1-based position, so after
            // any resize every group is renamed in order, e.g. the third group gets argument 3.
            string str = MultiLanguage.GetText(3299);
            for (int i = 0; i < source.Count; i++)
            {
                WpfVectorCombine combine = source[i];
                combine.GroupName = string.Format(str, i + 1);
            }
            nbGroupCount.Value = source.Count;
        }

        private void btnCal_Click(object sender, RoutedEventArgs e)
        {

            float resultWeight = 0;
            float resultDegree = 0;


            ObservableCollection<WpfVectorCombine> source = balanceData.FirstSetup.m_VectorCombines;
            // With fewer than two groups there is nothing to combine and zeros are shown.
            if (source.Count < 2)
            {
                this.txtCombineDegree.Text = resultDegree.ToString();
                this.txtCombineWidht.Text = resultWeight.ToString();
                return;
            }
            // Weight and Degree are converted through ExtFun.ToFloat; the first two groups seed
            // the running result.
            SLAlgorithm.Cal(ObdeVio.ExtFun.ToFloat(source[0].Weight),
                ObdeVio.ExtFun.ToFloat(source[0].Degree),
                ObdeVio.ExtFun.ToFloat(source[1].Weight),
                ObdeVio.ExtFun.ToFloat(source[1].Degree), ref resultWeight, ref resultDegree);

            if (source.Count < 3)
            {
                this.txtCombineDegree.Text = resultDegree.ToString();
                this.txtCombineWidht.Text = resultWeight.ToString();
                return;
            }
            else
            {
                // Each later group is folded into the running result, which is passed both as
                // input and as the ref output; four groups make three Cal calls in all.
                for (int i = 2; i < source.Count; i++)
                {
                    SLAlgorithm.Cal(resultWeight, resultDegree,
                        ObdeVio.ExtFun.ToFloat(source[i].Weight), ObdeVio.ExtFun.ToFloat(source[i].Degree),
                        ref resultWeight, ref resultDegree);
                }
            }
            this.txtCombineDegree.Text = resultDegree.ToString();
            this.txtCombineWidht.Text = resultWeight.ToString();

        }
        #endregion

        #region ============ method define =======================
        /// <summary>
        /// 添加界面事件
        /// </summary>
        private void AddEvent()
        {
            // Pairs with DelEvent; rebinding code detaches these handlers so that setting
            // ItemsSource or SelectedItem does not trigger a rebind of the other combo mid-update.
            this.cbbFirstSurface.SelectionChanged += new SelectionChangedEventHandler(cbbFirstSurface_SelectionChanged);
            this.cbbTowSurface.SelectionChanged += new SelectionChangedEventHandler(cbbTowSurface_SelectionChanged);
        }

        private void DelEvent()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method; removing a handler that is not attached does nothing.
            this.cbbFirstSurface.SelectionChanged -= new SelectionChangedEventHandler(cbbFirstSurface_SelectionChanged);
            this.cbbTowSurface.SelectionChanged -= new SelectionChangedEventHandler(cbbTowSurface_SelectionChanged);
        }
        /// <summary>
        /// 绑定下拉数据
        /// </summary>
        /// <param name="cbb">绑定的下拉框</param>
        /// <param name="signal">当前值</param>
        private void BindCombox(ComboBox cbb, Signal signal)
        {
            DelEvent();
            // The list leaves out the given signal, or is a full copy when it is null. The
            // previous selection is kept only if it is still in the new list, otherwise the first
            // item is selected; e.g. if the old pick is now excluded, item 0 is chosen.
            List<Signal> source = GetSource(signal);
            Signal select = null;
            if (cbb.SelectedItem != null)
                select = cbb.SelectedItem as Signal;
            cbb.ItemsSource = source;
            if (source.Count == 0)
                return;
            select = select != null && source.Contains(select) ? select : source[0];
            cbb.SelectedItem = select;
            AddEvent();
        }


        /// <summary>
        /// 界面显示控件
        /// </summary>
        private void BindControl()
        {
            DelEvent();
            //转速信号
            if (this.cbbCanSpeed.ItemsSource == null)
            {
                // The speed list is loaded only on the first call, and its first signal becomes
                // the default CanSpeedSignal.
                var canSpeedSignals = BalanceHelper.GetCanSpeedSignal(queryControl);
                this.cbbCanSpeed.ItemsSource = canSpeedSignals;
                if (canSpeedSignals != null && canSpeedSignals.Count > 0)
                    this.balanceData.FirstSetup.CanSpeedSignal = canSpeedSignals[0];
            }

            //顺序面1面2信号
            serialSignal = BalanceHelper.GetSerialSignal(queryControl);
            // With no plane signals or in one-plane mode, only the first combo is bound and gets
            // the full list; TimeSerialSignal1 takes its selection, or null when nothing is
            // selected.
            if (serialSignal == null || serialSignal.Count <= 0
                || this.cbbTowSurface.Visibility != System.Windows.Visibility.Visible)
            {
                BindCombox(this.cbbFirstSurface, null);
                this.balanceData.FirstSetup.TimeSerialSignal1 = this.cbbFirstSurface.SelectedIndex < 0 ? null :
                    this.cbbFirstSurface.Items[this.cbbFirstSurface.SelectedIndex] as Signal;
            }
            else
            {
                // Each combo excludes the signal that seeds the other. Index 1, when present, is excluded from
                // the first-plane combo and index 0 from the second, so the two combos start on
                // different signals.
                BindCombox(this.cbbFirstSurface, serialSignal.Count > 1 ? serialSignal[1] : null);
                BindCombox(this.cbbTowSurface, serialSignal[0]);
                // Stored signals are read back from the combos after binding, so they reflect
                // whatever BindCombox kept or defaulted to.
                this.balanceData.FirstSetup.TimeSerialSignal1 = this.cbbFirstSurface.SelectedIndex < 0 ? null :
                    this.cbbFirstSurface.Items[this.cbbFirstSurface.SelectedIndex] as Signal;
                this.balanceData.FirstSetup.TimeSerialSignal2 = this.cbbTowSurface.SelectedIndex < 0 ? null :
                    this.cbbTowSurface.Items[this.cbbTowSurface.SelectedIndex] as Signal;
            }
            var levelMsgs = GetLevelInfos();
            this.icLevels.ItemsSource = levelMsgs;
            // The stored level is matched against the freshly built list; when none matches, the
            // first entry becomes both the displayed and the stored level.
            ViewControl.BalanceLevel bl = levelMsgs.Find(F => F.Level == balanceData.FirstSetup.BalanceLevel);
            if (bl == null)
            {
                bl = levelMsgs[0];
                balanceData.FirstSetup.BalanceLevel = bl.Level;
            }
            bl.IsSelected = true;
            this.txtLevelRemark.Text = bl.Remark;
            this.cbLevel.DataContext = bl;
            AddEvent();
        }

        /// <summary>
        /// 获得动平衡百分数面板信息
        /// </summary>
        /// <returns>动平衡百分数面板信息链表</returns>
        private List<ViewControl.BalanceLevel> GetLevelInfos()
        {
            List<ViewControl.BalanceLevel> levels = new List<ViewControl.BalanceLevel>();
            for (int i = 0; i < 11; i++)
            {
                // Reads eleven consecutive localized texts; each holding exactly one comma becomes
                // a level split into label and remark, e.g. "X,Y" gives Label X and Remark Y,
                // while a text with two commas is skipped.
                string content = MultiLanguage.GetText(3252 + i);
                if (!string.IsNullOrEmpty(content) && content.Contains(","))
                {
                    string[] contents = content.Split(new char[] { ',' });
                    if (contents.Length != 2)
                        continue;
                    ViewControl.BalanceLevel bl = new ViewControl.BalanceLevel();
                    bl.Label = contents[0];
                    bl.Remark = contents[1];
                    // Index keeps the offset within the text range, so skipped entries leave gaps
                    // in the Index values.
                    bl.Index = i;
                    levels.Add(bl);
                }
            }
            return levels;
        }
        /// <summary>
        /// 获得两个面组合的源
        /// </summary>
        /// <param name="signal">当前选择信号</param>
        /// <returns></returns>
        private List<Signal> GetSource(Signal selectedSignal)
        {
            // Before BindControl has loaded serialSignal there are no signals to offer.
            if (serialSignal == null)
                return new List<Signal>();
            if (selectedSignal == null)
                return serialSignal.GetRange(0, serialSignal.Count);
            else
                return serialSignal.FindAll(F => { return F.GetSerialNumber() != selectedSignal.GetSerialNumber(); });
        }
        /// <summary>
        /// 初始化界面信息
        /// </summary>
        private void InitializeData()
        {
            // Only counts 1 and 2 check a radio button; any other value leaves both unchecked, and
            // BindControl runs either way.
            switch (balanceData.FirstSetup.BalanceCount)
            {
                case 1:
                    this.rbtnOne.IsChecked = true;
                    break;
                case 2:
                    this.rbtnTwo.IsChecked = true;
                    break;
            }
            BindControl();
        }
        #endregion

        public void Measure()
        {

        }
        public void Stop()
        {

        }
        public UserControl GetControl()
        {
            // Returns the panel itself for the host to display.
            return this;
        }
        public bool Validate()
        {
            // Validation needs a positive first-plane rotor weight and radius, a positive plane
            // count and level, and either virtual speed or a CAN speed signal.
            bool isSuc = balanceData.FirstSetup.RotorWeight1 > 0;
            bool isSuc2 = balanceData.FirstSetup.Radius1 > 0;
            bool result = balanceData.FirstSetup.BalanceCount > 0
                && balanceData.FirstSetup.BalanceLevel > 0
                && (balanceData.FirstSetup.IsUseVirtualSpeed || balanceData.FirstSetup.CanSpeedSignal != null)
                && isSuc2 && isSuc;
            // Binding the algorithm is a side effect of a passing Validate; a failing check binds
            // nothing.
            if (result)
                BindAlgorithm();
            return result;

        }
        public void SetStyleParam(Display.StyleParamter Param)
        {

        }
    }
    /// <summary>
    /// 校正级别设定描述消息结构
    /// </summary>
    public class BalanceLevel
    {
        /// <summary>
        /// 标示
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 级别
        /// </summary>
        public float Level { get; set; }
        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
