/*
 * Edits a ShaftPowerGroup. Init stores the group, the signal lookup and the link flag, fills the
 * left signal list and the rennelia combo box, sets up the preview chart, shows the current output
 * and only then attaches the handlers. Checking a signal adds an algorithm pairing it with the
 * selected rennelia signal, unchecking deletes it, and changing the combo box switches the group's
 * rennelia signal. Each of these then calls UpdateGroup and, when links are considered, rebuilds
 * dependent groups. Clicking a signal previews the first destination signal of the algorithm built
 * from it, and CurDesSignal keeps the window subscribed to that signal's changes.
 */
using DHCompute;
using TalveDor;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// ShaftPowerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShaftPowerWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Set by Init through an as cast, so it is null when the passed group is not a
        /// ShaftPowerGroup.
        /// </summary>
        private ShaftPowerGroup m_Group;
        private ILookupSignal ilookupSignal;
        /// <summary>
        /// Holds the combo box selection as read back at the end of InitRenneliaSignal.
        /// </summary>
        private Signal oldRenneliaSignal;
        private Signal curDesSignal;
        /// <summary>
        /// The setter moves the EventBaseChanged subscription from the old signal to the new one,
        /// so at most one destination signal is watched. Assigning the same signal again removes
        /// and re-adds the handler, leaving a single subscription.
        /// </summary>
        private Signal CurDesSignal
        {
            get { return curDesSignal; }
            set
            {
                if (curDesSignal != null)
                {
                    curDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }

                curDesSignal = value;

                if (curDesSignal != null)
                {
                    curDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
        }
        //是否考虑连带关系
        private bool m_IsConsiderLink;

        public ShaftPowerWindow()
        {
            // Attached before InitializeComponent and removed again in Dispose.
            MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            InitializeComponent();
            DHWindowResize.SetPosition(this);
        }


        /// <summary>
        /// Must run before the window is used, since m_Group and ilookupSignal stay null until
        /// then. isConsiderLink decides whether later edits also rebuild linked groups through
        /// DesGroupAutoCreateAlg.
        /// </summary>
        public void Init(Group _Group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_Group = _Group as ShaftPowerGroup;
            m_IsConsiderLink = isConsiderLink;
            this.ilookupSignal = ilookupSignal;
            // Handlers are removed before the lists are filled. Otherwise setting
            // comBoRennelia.SelectedIndex during init would fire comBoRennelia_SelectionChanged and
            // change the group. Removing them also keeps a second Init from attaching every
            // handler twice.
            RemoveEvent();
            InitInputSignal();
            InitRenneliaSignal();
            InitChat();
            // Runs after both lists are filled so GetDesSignal can read the left view's selection,
            // and after InitChat so the preview already has its chart settings.
            ShowOutPut();
            AddEvent();
        }

        /// <summary>
        /// 初始化输入信号
        /// </summary>
        private void InitInputSignal()
        {
            // The validation object gets three callbacks: the validity test limits the left view
            // to signals of type 63, GetDesSignal lets it fetch the current output signal, and
            // unit changes are forwarded to the group.
            SignalValidation signalValidation = new SignalValidation(m_Group);

            signalValidation.IsSiganlValid = new IsValidHandler(IsValidHandler);
            signalValidation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
            signalValidation.m_DesSignalUnitChange = new DesSignalUnitChange(ChangeDesSignalUnit);
            mathLeftView.txtUnit.ItemsSource = ShaftPowerParam.lstUnit;

            mathLeftView.InitSignals(m_Group, ilookupSignal, signalValidation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
        }


        /// <summary>
        /// 初始化下拉框
        /// </summary>
        private void InitRenneliaSignal()
        {
            List<Signal> lstRenneliaSignal = new List<Signal>();

            // The found signals are written into lstRenneliaSignal through the ref parameter.
            ilookupSignal.FindSignal(SharftConfig.SupportRenneliaSignal, ref lstRenneliaSignal, true, false);

            List<Signal> lstRenneliaSignalType = new List<Signal>();

            foreach (Signal signal in lstRenneliaSignal)
            {
                signal.GetSignalType();

                lstRenneliaSignalType.Add(signal);
            }

            Signal renneliaSignal = m_Group.GetRenneliaSignal();

            // IndexOf returns -1 when the group's rennelia signal is not among the found signals,
            // which leaves the combo box with no selection.
            int nSelectIndex = lstRenneliaSignalType.IndexOf(renneliaSignal);

            // Only an unset rennelia falls back to the first entry. A set rennelia that is not in the
            // list stays at -1. With an empty list the index is -1 either way.
            if (0 < lstRenneliaSignalType.Count)
            {
                // Example: with three found signals and the group's rennelia being the second, the
                // index stays 1; with no rennelia set in the group it becomes 0.
                if (null == renneliaSignal)
                {
                    nSelectIndex = 0;
                }
            }

            foreach (Signal signal in lstRenneliaSignalType)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();

                // The Signal is kept in Tag so GetRenneliaSignal can read it back from the
                // selected item, while Content shows only its name.
                comboBoxItem.Tag = signal;

                comboBoxItem.Content = signal.GetName();

                comBoRennelia.Items.Add(comboBoxItem);
            }

            comBoRennelia.SelectedIndex = nSelectIndex;

            // GetRenneliaSignal returns null when nothing is selected, so this can be null.
            oldRenneliaSignal = GetRenneliaSignal();
        }

        /// <summary>
        /// 初始化Chat
        /// </summary>
        private void InitChat()
        {
            //初始化预览控件

            ViewControl.ViewControlParam param = new ViewControl.ViewControlParam();

            // The preview accepts only signal type 63, the same type IsValidHandler lets into the
            // left list.
            param.SupportSignalType = new int[] { 63 };

            dhPreview.commonPreview.SetChartParam(param);

            dhPreview.SetGroup(m_Group);
        }

        private bool IsValidHandler(Signal signal)
        {
            // Returns true only for a non-null signal whose type is 63.
            bool bValid = false;

            //是转速
            if (null != signal && 63 == signal.GetSignalType())
                bValid = true;


            return bValid;
        }

        private void ChangeDesSignalUnit(Signal shaftSignal, string strUnit)
        {
            m_Group.ChangeDesSignalUnit(shaftSignal, strUnit);
        }

        /// <summary>
        /// Clearing CurDesSignal first drops the old subscription and makes the result null when
        /// the selected signal has no algorithm or the algorithm has no destination signals.
        /// Otherwise the first destination signal of the algorithm found for the selected source
        /// becomes current and is subscribed.
        /// </summary>
        private Signal GetDesSignal()
        {
            //清空必须在该函数中才有效
            CurDesSignal = null;

            Signal shaftSignal = mathLeftView.GetListBoxCurrentSelectSignal();

            DHAlgorithm dhAlg = m_Group.FindAlgBaseSourceSignal(shaftSignal);

            if (null != dhAlg)
            {
                if (null != dhAlg.DesSignals && 0 < dhAlg.DesSignals.Count)
                {
                    CurDesSignal = dhAlg.DesSignals[0];
                }
            }

            return CurDesSignal;
        }

        private void ShowOutPut()
        {
            // Updates CurDesSignal before the refresh and the preview, so both follow the signal
            // currently selected in the list.
            GetDesSignal();

            mathLeftView.Refresh();

            dhPreview.SetSignal(CurDesSignal);
        }

        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            // AddEvent and RemoveEvent cover the same four handlers. Delegates to the same method
            // compare equal, so removing a newly created delegate detaches the one attached
            // earlier.
            AddUIEvent();
            AddMathLeftViewEvent();
        }
        private void AddUIEvent()
        {
            comBoRennelia.SelectionChanged += new SelectionChangedEventHandler(comBoRennelia_SelectionChanged);
        }
        private void AddMathLeftViewEvent()
        {
            mathLeftView.SignalChecked += new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked += new RoutedEventHandler(mathLeftView_SignalUnchecked);
            mathLeftView.SignalClick += new RoutedEventHandler(mathLeftView_SignalClick);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void RemoveEvent()
        {
            RemoveUIEvent();
            RemoveMathLeftViewEvent();
        }
        private void RemoveUIEvent()
        {
            comBoRennelia.SelectionChanged -= new SelectionChangedEventHandler(comBoRennelia_SelectionChanged);
        }
        private void RemoveMathLeftViewEvent()
        {
            mathLeftView.SignalChecked -= new RoutedEventHandler(mathLeftView_SignalChecked);
            mathLeftView.SignalUnchecked -= new RoutedEventHandler(mathLeftView_SignalUnchecked);
            mathLeftView.SignalClick -= new RoutedEventHandler(mathLeftView_SignalClick);
        }

        /// <summary>
        /// 转速类型选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comBoRennelia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal renneliaSignal = GetRenneliaSignal();

            // A null selection is ignored so the group is not switched to a missing rennelia.
            if (null == renneliaSignal)
            {
                return;
            }

            // The rennelia signal is changed before UpdateGroup so the update uses the new
            // selection.
            m_Group.ChangeRenneliaSignal(renneliaSignal);

            m_Group.UpdateGroup();

            //默认状态下 相同采样定理的类型计算完后集是同一条线上一个求和值  无法体现出来
            //采用方案 自动生成新的组
            DesGroupAutoCreateAlg();

            return;
        }

        private Signal GetRenneliaSignal()
        {
            Signal renneliaSignal = null;

            Object obj = comBoRennelia.SelectedItem;

            if (null == obj)
            {
                return renneliaSignal;
            }

            if (!(obj is ComboBoxItem))
            {
                return renneliaSignal;
            }

            ComboBoxItem comBoxItem = obj as ComboBoxItem;

            if (null == (comBoxItem.Tag))
                return renneliaSignal;

            renneliaSignal = comBoxItem.Tag as Signal;

            return renneliaSignal;
        }

        /// <summary>
        /// 有信号选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalChecked(object sender, RoutedEventArgs e)
        {
            // The Tag of the check box that raised the event carries the shaft signal.
            Signal shaftSignal = (e.Source as CheckBox).Tag as Signal;

            Signal renneliaSignal = GetRenneliaSignal();

            // Without a selected rennelia no algorithm is added, but the group is still updated and
            // linked groups are still rebuilt.
            if (null != renneliaSignal)
            {
                m_Group.AddShaftPowerAlgorithm(renneliaSignal, shaftSignal);
            }

            m_Group.UpdateGroup();

            //默认状态下 相同采样定理的类型计算完后集是同一条线上一个求和值  无法体现出来
            //采用方案 自动生成新的组
            DesGroupAutoCreateAlg();

            return;
        }

        /// <summary>
        /// 信号取消选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalUnchecked(object sender, RoutedEventArgs e)
        {
            Signal shaftSignal = (e.Source as CheckBox).Tag as Signal;

            // Removal does not depend on the combo box selection, unlike adding in
            // mathLeftView_SignalChecked.
            m_Group.DelTorqueSignal(shaftSignal);

            m_Group.UpdateGroup();

            DesGroupAutoCreateAlg();

            return;
        }

        /// <summary>
        /// 信号选中预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mathLeftView_SignalClick(object sender, RoutedEventArgs e)
        {
            // A click only refreshes the output and preview; the group itself is not changed.
            ShowOutPut();
        }



        /// <summary>
        /// 关闭窗体事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 拖放窗体事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only for a press in the top 20 pixels across the full width; a press
            // at y 25 does nothing.
            Rect rect = new Rect(0, 0, this.Width, 20);

            if (rect.Contains(e.GetPosition(this)))
            {
                DragMove();
            }
        }

        /// <summary>
        /// 信号数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Raised only by the signal held in CurDesSignal; the color block is set to that
            // signal's current color.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }

        /// <summary>
        /// 释放资源
        /// </summary>        
        public void Dispose()
        {
            // Detaches the drag handler, disposes both child views, drops the destination signal
            // subscription and detaches the list and combo box handlers. The window itself is not
            // closed here.
            MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            mathLeftView.Dispose();
            dhPreview.Dispose();
            if (null != CurDesSignal)
            {
                CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }

            RemoveEvent();
        }

        private void DesGroupAutoCreateAlg()
        {
            // Without the link flag from Init, only the edited group is updated.
            if (m_IsConsiderLink && null != m_Group)
            {
                m_Group.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// These IMath members do nothing here: SetInputSignal and SetGroupParam are empty and
        /// IsNeedSet always returns false.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {

        }

        public void SetGroupParam()
        {

        }

        public bool IsNeedSet()
        {
            return false;
        }
    }
}
