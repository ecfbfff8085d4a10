/*
 * Hosts a WPF dialog for editing one RemainStressGroup: three combo boxes pick the source signals
 * for the 0°, 45° and 90° strain inputs, numeric boxes edit the group's material and geometry
 * parameters, and check boxes choose which outputs it produces. Init must be called after
 * construction: it detaches handlers, snapshots the group's parameter and option objects, fills
 * every control from the group, then reattaches handlers. From then on, each handler writes
 * straight into the group, and some also refresh A and B, the output title and the parent group.
 * IsNeedSet compares the live group with the Init snapshots, and SetGroupParam copies the live
 * values into RemainStressGroup's static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 残余应力算法窗体
    /// </summary>
    public partial class RemainStressWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Group being edited; every handler reads and writes it directly, so edits take effect
        /// immediately rather than on confirmation.
        /// </summary>
        RemainStressGroup m_Group;
        /// <summary>
        /// Signal lookup passed to SignalHelper.FillSourceSignal when the source list is built.
        /// </summary>
        ILookupSignal m_ILookupSignal;
        /// <summary>
        /// Display titles for output signals, indexed by an output attribute's m_DataType in
        /// ShowOutText.
        /// </summary>
        List<string> lstOutPutSignalName;
        /// <summary>
        /// Candidate source signals in the same order as the combo items, so a combo's
        /// SelectedIndex is also an index into this list.
        /// </summary>
        List<Signal> lstSourceSignal;
        /// <summary>
        /// Built in code rather than markup: children alternate TextBlock, ComboBox, so the combos
        /// sit at child indices 1, 3 and 5 with TabIndex 0, 1 and 2.
        /// </summary>
        StackPanel spEpsilon;
        /// <summary>
        /// Snapshots taken in Init; IsNeedSet compares them against the group's current m_Param and
        /// m_Option.
        /// </summary>
        RemainStressParam m_CloneParam;
        RemainStressOption m_CloneOption;
        /// <summary>
        /// 当前信号
        /// </summary>
        Signal m_curSignal;
        /// <summary>
        /// 当前信号索引
        /// </summary>
        int m_index;
        /// <summary>
        /// 输出信号的数量
        /// </summary>
        int m_DesCount;
        /// <summary>
        /// 是否考虑链接
        /// </summary>
        bool m_IsConsiderLink;

        /// <summary>
        /// Construction only builds the controls; no group is bound until Init is called.
        /// </summary>
        public RemainStressWindow():base()
        {
            // Must run before InitInput, which reaches into mathLeftView created by the markup.
            InitializeComponent();
            
            // Lets the window be dragged by its top strip (see EditChannal_MouseLeftButtonDown).
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);

            // The lists exist before Init so Init and SetInputSignal can clear or read them
            // without null checks.
            lstOutPutSignalName = new List<string>();
            lstSourceSignal = new List<Signal>();

            InitInput();
        }

        #region 初始化界面
        /// <summary>
        /// 初始化StackPanel
        /// </summary>
        private void InitStackPanel()
        {
            // Each label is followed by its combo, and the combo's TabIndex (0, 1, 2) doubles as
            // the input slot key used by LinkSourceSignal, ChangeSourceSignal and
            // m_dicIndexSignal.
            spEpsilon = new StackPanel();            

            spEpsilon.Width = 290;

            spEpsilon.Children.Add(CreateTextBlock("Epsilon 0°"));
            spEpsilon.Children.Add(CreateComboBox(0));

            spEpsilon.Children.Add(CreateTextBlock("Epsilon 45°"));
            spEpsilon.Children.Add(CreateComboBox(1));

            spEpsilon.Children.Add(CreateTextBlock("Epsilon 90°"));
            spEpsilon.Children.Add(CreateComboBox(2));
        }

        /// <summary>
        /// 创建文本块
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private TextBlock CreateTextBlock(string str)
        {
            TextBlock tb = new TextBlock();
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            tb.Text = str;

            tb.Margin = new Thickness(15, 5, 20, 0);

            return tb;
        }

        /// <summary>
        /// 创建下拉列表
        /// </summary>
        /// <param name="tabIndex">TabIndex</param>
        /// <returns></returns>
        private ComboBox CreateComboBox(int tabIndex)
        {
            ComboBox cb = new ComboBox();
            cb.Margin = new Thickness(15, 10, 20, 0);
            // TabIndex is the slot number read back by InputSelectionChanged and InitUI, so the
            // creation order must match the 0°, 45° and 90° labels.
            cb.TabIndex = tabIndex;

            return cb;
        }

        /// <summary>
        /// 初始化输入
        /// </summary>
        private void InitInput()
        {
            // Swaps the view's stock InputCheckList for a scrolling panel of the three epsilon
            // combos, placed in the same grid row 1.
            mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Visible;
            InitStackPanel();

            mathLeftView.RootGrid.Children.Remove(mathLeftView.InputCheckList);

            ScrollViewer sv = new ScrollViewer();
            sv.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // Keeps the scroll viewer itself out of keyboard focus, so Tab moves straight between
            // the combos.
            sv.Focusable = false;

            sv.Content = spEpsilon;
            sv.Margin = new Thickness(8);

            FrameworkElement fxy = sv;
            fxy.SetValue(Grid.RowProperty, 1);
            mathLeftView.RootGrid.Children.Add(fxy);
        }
        #endregion 初始化界面

        #region interface on
        /// <summary>
        /// 装配界面上所有需要的数据
        /// </summary>
        /// <param name="group"></param>
        /// <param name="_ilookupSignal"></param>
        /// <param name="iProject"></param>
        /// <param name="isConsiderLink"></param>
        public void Init(Group group, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            // Handlers are detached while the controls are filled; otherwise setting values and
            // selections in InitUI would fire ValueChanged and SelectionChanged and write back
            // into the group or relink signals.
            RemoveEvent();

            m_IsConsiderLink = isConsiderLink;

            lstOutPutSignalName.Clear();

            // Loads nine consecutive text ids, one title per output data type; the order must
            // match m_DataType values 0 to 8.
            for (int i = 24019; i <= 24027; i++)
            {
                lstOutPutSignalName.Add(ObdeVio.MultiLanguage.GetText(i));
            }

            // The as-cast yields null if the group is not a RemainStressGroup; the check below
            // tests only the original arguments.
            m_Group = group as RemainStressGroup;
            m_ILookupSignal = _ilookupSignal;

            // With no group or lookup there is nothing to edit, so the window closes and handlers
            // stay detached.
            if (group == null || _ilookupSignal == null)
            {
                Close();
                return;
            }

            mathLeftView.SetGroup(m_Group);

            // Snapshots taken before any edits so IsNeedSet can report whether this session
            // changed anything.
            m_CloneParam = m_Group.m_Param.Clone();

            m_CloneOption = m_Group.m_Option.Clone();

            InitUI();

            // Reattached only after InitUI, so user edits from here on flow into the group.
            AddEvent();
        }

        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            double elasticity = m_Group.GetElasticity();
            tbElasticity.Value = elasticity;

            // Setting a value here does not fire a handler because Init detached them; A and B are
            // filled separately by SetAB.
            double dPlasticStrain = ExtFun.ToDouble(m_Group.GetPlasticStrain());
            tbPlasticStrain.Value = dPlasticStrain;

            bool IsCoiefKnown = m_Group.GetCoiefKnown();
            // Both radio buttons are set explicitly so exactly one reflects the stored flag.
            rbCoiefUnKnown.IsChecked = !IsCoiefKnown;
            rbCoiefKnown.IsChecked = IsCoiefKnown;

            txtRadius.Value = ExtFun.ToDouble(m_Group.GetRadius());
            txtNearDistance1.Value = ExtFun.ToDouble(m_Group.GetNearDistance1());
            txtFarDistance2.Value = ExtFun.ToDouble(m_Group.GetFarDistance2());
            txtHalfWidthb.Value = ExtFun.ToDouble(m_Group.GetHalfWidthb());
            txtLength1.Value = ExtFun.ToDouble(m_Group.GetLength1());

            SetAB();

            cbModify.IsChecked = m_Group.GetModify();

            float distance = m_Group.GetDistance();
            tbDistance.Value = ExtFun.ToDouble(distance);

            nbCoorX.Value = ExtFun.ToDouble(m_Group.GetCoorX());
            nbCoorY.Value = ExtFun.ToDouble(m_Group.GetCoorY());

            cbE1.IsChecked = m_Group.IsE1Select();
            cbE2.IsChecked = m_Group.IsE2Select();
            cbE3.IsChecked = m_Group.IsE3Select();

            cbAngle.IsChecked = m_Group.IsAngleSelect();
            
            cbQmax.IsChecked = m_Group.IsQmaxSelect();
            cbQmin.IsChecked = m_Group.IsQminSelect();
            cbQy.IsChecked = m_Group.IsQySelect();
            cbQr.IsChecked = m_Group.IsQrSelect();
            cbQx.IsChecked = m_Group.IsQxSelect();

            mathLeftView.txtUnit.ItemsSource = m_Group.m_CanSelUnits;

            // The validation object gets GetDesSignal as a callback, so it always sees the output
            // signal currently selected by m_index.
            SignalValidation s = new SignalValidation(m_Group);
            s.m_GetDesSignal = this.GetDesSignal;

            mathLeftView.SetSignalValidation(s);

            // Rebuilds lstSourceSignal (by ref) for slot 0, honouring the link flag; the combo
            // items below are built in the same order so indices line up.
            SignalHelper.FillSourceSignal(m_Group, m_ILookupSignal, 0, m_IsConsiderLink, ref lstSourceSignal);

            List<string> InputText = new List<string>();
            for (int i = 0; i < lstSourceSignal.Count; i++)
                InputText.Add(lstSourceSignal[i].GetName());

            RemainStressAlgorithm algori;
            Dictionary<int, Signal> dicSignal;
            ComboBox cbTemp;
            int index;
            UIElement uie;
            // All three combos share one list of names, so their indices map to lstSourceSignal
            // the same way.
            foreach (object item in spEpsilon.Children)
            {
                cbTemp = item as ComboBox;
                if (cbTemp == null)
                    continue;

                cbTemp.ItemsSource = InputText;
            }

            // Restores each combo's earlier choice from the first algorithm's slot-to-signal map,
            // matching by name because the items are strings.
            if (m_Group.Algorithms.Count > 0)
            {
                algori = m_Group.Algorithms[0] as RemainStressAlgorithm;
                dicSignal = algori.m_dicIndexSignal;
                if (dicSignal != null)
                {
                    if (dicSignal.Count > 0)
                    {
                        for (int i = 0; i < spEpsilon.Children.Count; i++ )
                        {
                            uie = spEpsilon.Children[i];

                            if (!(uie is ComboBox))
                            {
                                continue;
                            }

                            cbTemp = uie as ComboBox;                            

                            index = cbTemp.TabIndex;

                            // Slots missing from the map keep no selection; a name absent from
                            // InputText leaves the combo unselected.
                            if (dicSignal.ContainsKey(index))
                                cbTemp.SelectedItem = dicSignal[index].GetName();
                        }
                    }
                }
            }

            // Sets the output title and the prev/next buttons for the current m_index.
            ShowOutText();
        }

        /// <summary>
        /// 设置参数A和B
        /// </summary>
        private void SetAB()
        {
            // Reloads A and B from the group, passing them through ExtFun.Round with 3 digits;
            // handlers call this after changes the group may use for A and B.
            txtA.Value = ExtFun.Round(ExtFun.ToDouble(m_Group.GetA()), 3);
            txtB.Value = ExtFun.Round(ExtFun.ToDouble(m_Group.GetB()), 3);
        }

        /// <summary>
        /// 获取输出信号
        /// </summary>
        /// <returns></returns>
        private Signal GetDesSignal()
        {
            // Clamps m_index into the range of the first algorithm's output signals and returns
            // that signal, also caching it in m_curSignal and the count in m_DesCount.
            RemainStressAlgorithm algorithm = null;

            if (m_Group.Algorithms != null && m_Group.Algorithms.Count > 0)
            {
                algorithm = m_Group.Algorithms[0] as RemainStressAlgorithm;
                // m_DesCount is refreshed only when an algorithm exists; without one it keeps its
                // previous value, but the null algorithm still makes the result null.
                m_DesCount = m_Group.Algorithms[0].DesSignals.Count;
            }

            // Clamps from above and then from below, so an empty list ends at 0: with count 3 and
            // m_index 5 the index becomes 2, and with count 0 it goes to -1 and then 0.
            if (m_index >= m_DesCount)
            {
                m_index = m_DesCount - 1;
            }

            if (m_index < 0)
            {
                m_index = 0;
            }

            if (algorithm == null || m_DesCount <= 0)
            {
                m_curSignal = null;
                return null;
            }

            m_curSignal = algorithm.DesSignals[m_index];

            return m_curSignal;
        }
        #endregion interface on

        #region event
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            // Mirrors AddEvent one for one; removing a handler that was never added does nothing,
            // so this is also harmless on the first Init.
            for (int i = 0; i < spEpsilon.Children.Count; i++)
            {
                UIElement uie = spEpsilon.Children[i];

                if (!(uie is ComboBox))
                {
                    continue;
                }

                ComboBox cb = uie as ComboBox;
                cb.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(InputSelectionChanged);
            }

            tbElasticity.ValueChanged -= new System.Windows.RoutedEventHandler(tbElasticity_ValueChanged);
            tbDistance.ValueChanged -= new System.Windows.RoutedEventHandler(tbDistance_ValueChanged);
            tbPlasticStrain.ValueChanged -= new System.Windows.RoutedEventHandler(tbPlasticStrain_ValueChanged);
            txtA.ValueChanged -= new System.Windows.RoutedEventHandler(txtA_ValueChanged);
            txtB.ValueChanged -= new System.Windows.RoutedEventHandler(txtB_ValueChanged);
            txtRadius.ValueChanged -= new System.Windows.RoutedEventHandler(txtRadius_ValueChanged);
            txtNearDistance1.ValueChanged -= new System.Windows.RoutedEventHandler(txtNearDistance1_ValueChanged);
            txtFarDistance2.ValueChanged -= new System.Windows.RoutedEventHandler(txtFarDistance2_ValueChanged);
            txtHalfWidthb.ValueChanged -= new System.Windows.RoutedEventHandler(txtHalfWidthb_ValueChanged);
            txtLength1.ValueChanged -= new System.Windows.RoutedEventHandler(txtLength1_ValueChanged);

            nbCoorX.ValueChanged -= new System.Windows.RoutedEventHandler(nbCoorX_ValueChanged);
            nbCoorY.ValueChanged -= new System.Windows.RoutedEventHandler(nbCoorY_ValueChanged);

            cbModify.Click -= new System.Windows.RoutedEventHandler(cbModify_Click);
            rbCoiefKnown.Click -= new System.Windows.RoutedEventHandler(rbCoiefKnown_Click);
            rbCoiefUnKnown.Click -= new System.Windows.RoutedEventHandler(rbCoiefUnKnown_Click);

            mathLeftView.btnpre.Click -= new System.Windows.RoutedEventHandler(btnpre_Click);
            mathLeftView.btnback.Click -= new System.Windows.RoutedEventHandler(btnback_Click);

            // The output check boxes are not wired one by one; a single routed Click handler on
            // outputGrid catches any button click inside it.
            outputGrid.RemoveHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler(cbOutPutClick));
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            for (int i = 0; i < spEpsilon.Children.Count; i++)
            {
                UIElement uie = spEpsilon.Children[i];

                if (!(uie is ComboBox))
                {
                    continue;
                }

                ComboBox cb = uie as ComboBox;
                cb.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(InputSelectionChanged);
            }

            tbElasticity.ValueChanged += new System.Windows.RoutedEventHandler(tbElasticity_ValueChanged);
            tbDistance.ValueChanged += new System.Windows.RoutedEventHandler(tbDistance_ValueChanged);
            tbPlasticStrain.ValueChanged += new System.Windows.RoutedEventHandler(tbPlasticStrain_ValueChanged);
            txtA.ValueChanged += new System.Windows.RoutedEventHandler(txtA_ValueChanged);
            txtB.ValueChanged += new System.Windows.RoutedEventHandler(txtB_ValueChanged);
            txtRadius.ValueChanged += new System.Windows.RoutedEventHandler(txtRadius_ValueChanged);
            txtNearDistance1.ValueChanged += new System.Windows.RoutedEventHandler(txtNearDistance1_ValueChanged);
            txtFarDistance2.ValueChanged += new System.Windows.RoutedEventHandler(txtFarDistance2_ValueChanged);
            txtHalfWidthb.ValueChanged += new System.Windows.RoutedEventHandler(txtHalfWidthb_ValueChanged);
            txtLength1.ValueChanged += new System.Windows.RoutedEventHandler(txtLength1_ValueChanged);

            nbCoorX.ValueChanged += new System.Windows.RoutedEventHandler(nbCoorX_ValueChanged);
            nbCoorY.ValueChanged += new System.Windows.RoutedEventHandler(nbCoorY_ValueChanged);

            cbModify.Click += new System.Windows.RoutedEventHandler(cbModify_Click);
            rbCoiefKnown.Click += new System.Windows.RoutedEventHandler(rbCoiefKnown_Click);
            rbCoiefUnKnown.Click += new System.Windows.RoutedEventHandler(rbCoiefUnKnown_Click);

            mathLeftView.btnpre.Click += new System.Windows.RoutedEventHandler(btnpre_Click);
            mathLeftView.btnback.Click += new System.Windows.RoutedEventHandler(btnback_Click);

            outputGrid.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler(cbOutPutClick));
        }

        /// <summary>
        /// 测点Y坐标改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nbCoorY_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The value is narrowed to float before storing; unlike the distance fields, zero and
            // negative coordinates are accepted.
            float dis = (float)nbCoorY.Value;
            m_Group.SetCoorY(dis);
        }

        void nbCoorX_ValueChanged(object sender, RoutedEventArgs e)
        {
            float dis = (float)nbCoorX.Value;
            m_Group.SetCoorX(dis);
        }

        /// <summary>
        /// 是否自动生成参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbModify_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value assumes a two-state check box; a null state would throw here.
            m_Group.SetModify(cbModify.IsChecked.Value);
        }

        /// <summary>
        /// 输入B值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtB_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_Group.SetB((float)txtB.Value);
        }

        /// <summary>
        /// 输入A值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtA_ValueChanged(object sender, RoutedEventArgs e)
        {
            m_Group.SetA((float)txtA.Value);
        }

        /// <summary>
        /// 系数已知改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbCoiefKnown_Click(object sender, RoutedEventArgs e)
        {
            // Stores the known-coefficient flag and then reloads A and B, which the group reports
            // according to that flag.
            m_Group.SetCoiefKnown(rbCoiefKnown.IsChecked.Value);
            SetAB();
        }

        /// <summary>
        /// 磨削长度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtLength1_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Non-positive lengths are ignored and the group keeps its previous value, while the
            // box still shows the rejected entry.
            float length = (float)txtLength1.Value;
            if (length <= 0)
                return;
            m_Group.SetLength1(length);

            SetAB();
        }

        /// <summary>
        /// 半宽度改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtHalfWidthb_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Same guard as the other geometry fields: only positive values reach the group, and
            // then A and B are reloaded.
            float val = (float)txtHalfWidthb.Value;
            if (val <= 0)
                return;
            m_Group.SetHalfWidthb(val);

            SetAB();
        }

        /// <summary>
        /// 改变远端距离
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFarDistance2_ValueChanged(object sender, RoutedEventArgs e)
        {
            float val = (float)txtFarDistance2.Value;
            if (val <= 0)
                return;
            m_Group.SetFarDistance2(val);

            SetAB();
        }

        /// <summary>
        /// 改变进端距离
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtNearDistance1_ValueChanged(object sender, RoutedEventArgs e)
        {
            float val = (float)txtNearDistance1.Value;
            if (val <= 0)
                return;
            m_Group.SetNearDistance1(val);

            SetAB();
        }

        /// <summary>
        /// 改变直径
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRadius_ValueChanged(object sender, RoutedEventArgs e)
        {
            float val = (float)txtRadius.Value;
            if (val <= 0)
                return;
            m_Group.SetRadius(val);

            SetAB();
        }

        /// <summary>
        /// 未知系数改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbCoiefUnKnown_Click(object sender, RoutedEventArgs e)
        {
            // Reads the known button rather than the sender; once this button is checked the known
            // one is cleared, so false is stored.
            m_Group.SetCoiefKnown(rbCoiefKnown.IsChecked.Value);
            SetAB();
        }

        /// <summary>
        /// 距离改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbDistance_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Zero or negative distances are ignored; no A/B refresh follows because distance is
            // not among the values that trigger it.
            float dis = (float)tbDistance.Value;
            if (dis <= 0)
                return;
            m_Group.SetDistance(dis);
        }

        /// <summary>
        /// 塑性应变改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbPlasticStrain_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Stored without a range check, so zero and negative strains reach the group.
            m_Group.SetPlasticStrain((float)tbPlasticStrain.Value);
        }

        /// <summary>
        /// 改变弹性模量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbElasticity_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Passed as the double from the box, unlike most setters, which narrow to float.
            m_Group.SetElasticity(tbElasticity.Value);
        }

        /// <summary>
        /// 获取Index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int GetSignalIndex(int index)
        {
            // Maps a slot number to its combo using the alternating label/combo layout: slot 2
            // reads child 2*2+1 = 5.
            return (spEpsilon.Children[index * 2+1] as ComboBox).SelectedIndex ;
        }

        /// <summary>
        /// 输入信号选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every input combo shares this handler; its TabIndex tells which strain slot changed.
            ComboBox cb = sender as ComboBox;
            int index;            

            // A cleared selection gives -1, which would index outside lstSourceSignal below.
            index = GetSignalIndex(cb.TabIndex);

            //auto add alg
            if (m_Group.Algorithms.Count == 0)
            {
                // With no algorithm yet the group links the signal; later changes go through
                // ChangeSourceSignal for the same slot.
                m_Group.LinkSourceSignal(lstSourceSignal[index], cb.TabIndex);
            }
            else
            {
                m_Group.ChangeSourceSignal(lstSourceSignal[index], cb.TabIndex);
            }

            // After a relink, A and B, the output title, the parent group and, when linking is
            // considered, dependent groups are refreshed in that order.
            SetAB();

            ShowOutText();
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 选中输出信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbOutPutClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the clicked control inside outputGrid; any clicked button that is
            // not a CheckBox leaves cb null.
            CheckBox cb = e.OriginalSource as CheckBox;
            int index;
            bool ischeck;

            // The check box's TabIndex selects the output flag: 0 to 2 are E1 to E3, then Qmax,
            // Qmin, Qr, Qx, Qy, and 8 is Angle; other indices only refresh the display.
            index = cb.TabIndex;

            ischeck = (bool)cb.IsChecked;
            switch(index)
            {
                case 0:
                    m_Group.SetE1(ischeck);
                    break;
                case 1:
                    m_Group.SetE2(ischeck);
                    break;
                case 2:
                    m_Group.SetE3(ischeck);
                    break;
                case 3:
                    m_Group.SetQmax(ischeck);
                    break;
                case 4:
                    m_Group.SetQmin(ischeck);
                    break;
                case 5:
                    m_Group.SetQr(ischeck);
                    break;
                case 6:
                    m_Group.SetQx(ischeck);
                    break;
                case 7:
                    m_Group.SetQy(ischeck);
                    break;
                case 8:
                    m_Group.SetAngle(ischeck);
                    break;
            }

            // Output choices change the group's output signals, so the title, nav buttons and
            // linked groups are refreshed.
            ShowOutText();
            UpdataParent();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// 上一个数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // No bound check here; GetDesSignal, called through ShowOutText, clamps the index back
            // into range.
            m_index--;
            ShowOutText();
        }

        /// <summary>
        /// 下一个数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            m_index++;
            ShowOutText();
        }

        /// <summary>
        /// 展示后缀
        /// </summary>
        private void ShowOutText()
        {
            RemainStressAttri signalattri;

            // Called for its side effects: it clamps m_index and sets m_curSignal and m_DesCount.
            GetDesSignal();

            if (m_curSignal != null)
            {
                signalattri = m_curSignal.GetAttri() as RemainStressAttri;

                // Expects the output attribute to be a RemainStressAttri whose m_DataType is 0 to
                // 8, the range of the nine loaded titles.
                mathLeftView.m_signaltitle.Text = lstOutPutSignalName[signalattri.m_DataType];
            }

            // Navigation is hidden for zero or one output; otherwise each end disables its own
            // button: with 3 outputs and index 0, previous is disabled and next is enabled.
            if (m_DesCount <= 1)
            {
                mathLeftView.btnback.Visibility = Visibility.Collapsed;
                mathLeftView.btnpre.Visibility = Visibility.Collapsed;
            }
            else
            {
                mathLeftView.btnback.Visibility = Visibility.Visible;
                mathLeftView.btnpre.Visibility = Visibility.Visible;

                if (m_index != 0)
                    mathLeftView.btnpre.IsEnabled = true;
                else
                    mathLeftView.btnpre.IsEnabled = false;

                if (m_index != m_DesCount - 1)
                    mathLeftView.btnback.IsEnabled = true;
                else
                    mathLeftView.btnback.IsEnabled = false;
            }

            mathLeftView.Refresh();
        }

        /// <summary>
        /// 更新上层Group
        /// </summary>
        private void UpdataParent()
        {
            // Propagates the edit to the group's UpdateGroup; skipped when no group is bound.
            if (m_Group != null)
                m_Group.UpdateGroup();
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses within the top 20 pixels start a drag, so clicks on the controls below
            // behave normally.
            Rect titleArea = new Rect(0, 0, this.Width, 20);
            if (titleArea.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCloseClick(Object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion event

        /// <summary>
        /// 删除事件等
        /// </summary>
        public void Dispose()
        {
            // Only detaches handlers; the group and lists stay referenced.
            RemoveEvent();
        }

        /// <summary>
        /// 设置参考信号，在输入信号改变的，修改输出信号
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_Group == null)
                return;

            // Dependent groups are regenerated only when the window was opened with link handling
            // enabled.
            if (m_IsConsiderLink)
            {
                m_Group.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// 设置输入信号
        /// </summary>
        /// <param name="sourceSignal"></param>
        public void SetInputSignal(Signal sourceSignal)
        {
            // Preselects a source for the first (0°) combo, child 1; setting SelectedIndex fires
            // InputSelectionChanged if handlers are attached, which links the signal into the
            // group.
            int index;
            ComboBox cb;

            if (lstSourceSignal == null)
            {
                return;
            }

            if (sourceSignal != null && spEpsilon.Children != null)
            {
                if (spEpsilon.Children.Count >= 2)
                {
                    cb = spEpsilon.Children[1] as ComboBox;

                    if (lstSourceSignal.Count == 0)
                    {
                        return;
                    }

                    // Signals not in the current source list are ignored and leave the selection
                    // unchanged.
                    index = lstSourceSignal.IndexOf(sourceSignal);

                    if (index != -1 && cb != null)
                        cb.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// 将omega的算法的参数和选项设置给g的omega的算法的参数和选项，使得两者数值相同
        /// </summary>
        public void SetGroupParam()
        {
            // Stores copies of the live parameter and option objects in the class-wide static
            // fields, so later edits in this window do not change them.
            RemainStressGroup.m_StaticParam = m_Group.m_Param.Clone();
            RemainStressGroup.m_StatcOption = m_Group.m_Option.Clone();
        }
        /// <summary>
        /// 判断设置的算法的选项和参数是否发生改变
        /// </summary>
        /// <returns></returns>
        public bool IsNeedSet()
        {
            // Reports true if either the parameters or the options differ from the Init snapshots;
            // with no group bound, or both snapshots null, it reports false.
            bool retValue;
            retValue = false;
            if (m_Group == null)
            {
                return retValue;
            }
            if (m_CloneParam != null && m_CloneParam.IsSameParam(m_Group.m_Param) == false)
            {
                retValue = true;
            }
            if (m_CloneOption != null && m_CloneOption.IsSameParam(m_Group.m_Option) == false)
            {
                retValue = true;
            }
           
            return retValue;
        }
    }


}
