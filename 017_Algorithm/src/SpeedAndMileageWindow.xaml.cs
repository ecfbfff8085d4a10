/*
 * Edits the speed-and-mileage algorithms of one group in a WPF dialog. Each signal checked in the
 * left signal view gets a new algorithm from the group and a row in the data grid; unchecking
 * removes both. Init must run after construction: it closes the window when the group is not a
 * SpeedAndMileageGroup or the lookup is null. Otherwise it loads rows for signals that are already
 * checked and only then subscribes to the view's check and click events. Every change re-resolves
 * the current target signal from the list selection and refreshes the view, and Dispose detaches
 * the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using FenbeVel;
using System.Collections.ObjectModel;


namespace Algorithm
{
    public partial class SpeedAndMileageWindow : System.Windows.Window, IMath, IDisposable
    {
        //ダイアログの呼出し時に上げた、信号参照要求
        private ILookupSignal m_ilookupSignal;
        //現在操作中の目標信号
        private Signal CurDesSignal
        {
            get
            {
                return m_Signal;
            }
            // The old signal is unsubscribed before the new one is subscribed, so only the signal
            // now in use can recolour the view; assigning the same signal again removes and
            // re-adds the handler, so it never runs twice.
            set
            {
                if (m_Signal != null)
                {
                    m_Signal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }

                m_Signal = value;
                if (m_Signal != null)
                {
                    m_Signal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
        }
        //目標信号
        private Signal m_Signal;
        //現在操作中のグループ
        private SpeedAndMileageGroup m_SpeedAndMileageGroup;
        /// <summary>
        /// When true, each check or uncheck also asks the group to rebuild its target algorithms;
        /// the flag is also passed to InitSignals.
        /// </summary>
        private bool m_IsConsiderLink;
        /// <summary>
        /// Grid rows, each pairing a signal with its algorithm and with the mode and mileage base
        /// copied from that algorithm's parameters.
        /// </summary>
        private ObservableCollection<WPFSpeedAndMileageParam> m_ObsWPFSpeedAndMileageParam;

        public SpeedAndMileageWindow()
        {
            InitializeComponent();
            m_ObsWPFSpeedAndMileageParam = new ObservableCollection<WPFSpeedAndMileageParam>();
            // The grid observes this collection, so Add and Remove show up without a manual
            // refresh.
            m_ChannelDataGrid.ItemsSource = m_ObsWPFSpeedAndMileageParam;
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(SpeedAndMileageWindow_MouseLeftButtonDown);

            mathLeftView.txtBlockUnit.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 事件处理 checked signal
        /// </summary>
        private void AddEvent()
        {
            // Called only at the end of Init, after InitLoad, so any check events raised while
            // InitSignals sets up the view do not create algorithms.
            mathLeftView.SignalChecked += new System.Windows.RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked += new System.Windows.RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick += new System.Windows.RoutedEventHandler(ListBoxItem_Click);
        }

        /// <summary>
        /// 取消事件处理
        /// </summary>
        private void DelEvent()
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            mathLeftView.SignalChecked -= new System.Windows.RoutedEventHandler(Signal_Checked);
            mathLeftView.SignalUnchecked -= new System.Windows.RoutedEventHandler(Signal_UnChecked);
            mathLeftView.SignalClick -= new System.Windows.RoutedEventHandler(ListBoxItem_Click);
        }

        /// <summary>
        /// 勾选Signal
        /// </summary>
        private void Signal_Checked(object sender, System.Windows.RoutedEventArgs e )
        {
            CheckBox _cb = e.Source as CheckBox;
            // The view stores the signal in the checkbox's Tag.
            Signal _Signal = _cb.Tag as Signal;

            // A fresh algorithm is created in the group and bound to just this one signal.
            SpeedAndMileageAlgorithm _SpeedAndMileageAlgorithm = m_SpeedAndMileageGroup.CreateSpeedAndMileageAlgorithm();
            _SpeedAndMileageAlgorithm.LinkSignal(new Signal[]{_Signal});

            WPFSpeedAndMileageParam wpfSAMP = null, tempwpfSAMP = null;
            if (null != _SpeedAndMileageAlgorithm)
            {
                tempwpfSAMP = new WPFSpeedAndMileageParam();
                tempwpfSAMP.WPFSpeedAndMileageAlgorithm = _SpeedAndMileageAlgorithm;
                tempwpfSAMP.WPFSignal = _Signal;
                wpfSAMP = tempwpfSAMP;

                // Copying the algorithm's current parameters lets the new row show the values it
                // starts with.
                wpfSAMP.WPFMileageBase = _SpeedAndMileageAlgorithm.m_SpeedAndMileageParam.m_MileageBase;
                wpfSAMP.WPFMode = _SpeedAndMileageAlgorithm.m_SpeedAndMileageParam.m_Mode;
                m_ObsWPFSpeedAndMileageParam.Add(wpfSAMP);

                // The grid row is added first, then the group's target algorithms are rebuilt.
                DesGroupAutoCreateAlg();
            }
            // The view is refreshed before the group is updated.
            ShowOutPut();
            UpdataParent();
        }

        /// <summary>
        /// 对目标信号组进行自动代数式创建 ,用于替换菜单操作
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            // Init closes the window without setting a group, so this guard covers calls made
            // after that.
            if (null == m_SpeedAndMileageGroup)
            {
                return;
            }

            if (m_IsConsiderLink)
            {
                m_SpeedAndMileageGroup.DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// 更新父类，用于使用独立窗口打开时 不执行更新操作
        /// </summary>
        private void UpdataParent()
        {
            if (null != m_SpeedAndMileageGroup)
            {
                m_SpeedAndMileageGroup.UpdateGroup();
            }
        }

        /// <summary>
        /// 复选框取消选中
        /// </summary>
        private void Signal_UnChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // The signal comes from the checkbox Tag, the same way as in Signal_Checked.
            Signal _Signal = (e.Source as CheckBox).Tag as Signal;
            m_SpeedAndMileageGroup.DelAlgBySignal(_Signal);

            // Rows are matched by serial number, not by reference; FirstOrDefault yields null when
            // no row exists, and only the first match is removed.
            var q = from _t in m_ObsWPFSpeedAndMileageParam where _t.WPFSignal.GetSerialNumber() == _Signal.GetSerialNumber() select _t;
            WPFSpeedAndMileageParam wpfSAMP = q.FirstOrDefault();
            if (null != wpfSAMP)
            {
                m_ObsWPFSpeedAndMileageParam.Remove(wpfSAMP);
            }
            ShowOutPut();

            // The group is updated after its algorithm for the signal has been deleted, and only
            // then are target algorithms rebuilt.
            m_SpeedAndMileageGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private void ListBoxItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowOutPut();
        }
        #region 外部接口
        /// <summary>
        /// 更新图片颜色
        /// </summary>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Fires only for the signal held in CurDesSignal, and paints the colour block with
            // that signal's current colour.
            mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void Init(Group group, ILookupSignal ilookupSignal , IProject iProject , bool isConsiderLink)
        {
            // Both fields are stored before the guards, so they are set even when the window
            // closes.
            m_IsConsiderLink = isConsiderLink;
            m_ilookupSignal = ilookupSignal;
            m_SpeedAndMileageGroup = group as SpeedAndMileageGroup;
            if (null == m_SpeedAndMileageGroup)
            {
                Close();
                return ;
            }
            if (null == ilookupSignal)
            {
                Close();
                return;
            }

            InitLoad();

            AddEvent();

        }
        /// <summary>
        /// 根据目标信号组创建对应的参数信息
        /// </summary>
        private void InitLoad() //加载数据
        {
            // Handlers are detached while the view is filled, so loading does not re-enter the
            // check handlers.
            DelEvent();

            //通过GetDesSignal回调获取当前的目标信号
            SignalValidation _SignalSyntax = new SignalValidation(m_SpeedAndMileageGroup);
            // Validation asks this window for the current target signal through a callback, so it
            // always uses the latest selection.
            _SignalSyntax.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);

            mathLeftView.InitSignals(m_SpeedAndMileageGroup, m_ilookupSignal, _SignalSyntax, m_IsConsiderLink , ItemTypeEnum.CheckBox , true);

            //获取界面右侧信号列表中所有勾选信号
            List<Signal> RightSignals = mathLeftView.GetAllSelectSignal(); 

            // A row is built only for checked signals the group already has an algorithm for; the
            // others are skipped.
            foreach (Signal signal in RightSignals)
            {
                SpeedAndMileageAlgorithm _SpeedAndMileageAlgorithm = m_SpeedAndMileageGroup.FindAlgBaseSourceSignal(signal) as SpeedAndMileageAlgorithm;
                if (null == _SpeedAndMileageAlgorithm)
                {
                    continue;
                }
                WPFSpeedAndMileageParam _WPFSpeedAndMileageParam = new WPFSpeedAndMileageParam();
                _WPFSpeedAndMileageParam.WPFSpeedAndMileageAlgorithm = _SpeedAndMileageAlgorithm;
                _WPFSpeedAndMileageParam.WPFMode = _SpeedAndMileageAlgorithm.m_SpeedAndMileageParam.m_Mode;
                _WPFSpeedAndMileageParam.WPFSignal = signal;
                _WPFSpeedAndMileageParam.WPFMileageBase = _SpeedAndMileageAlgorithm.m_SpeedAndMileageParam.m_MileageBase;

                m_ObsWPFSpeedAndMileageParam.Add(_WPFSpeedAndMileageParam);
            }
            
            ShowOutPut();
        }

        /// <summary>
        /// 界面刷新
        /// </summary>
        private void ShowOutPut()
        {
            // Called for its side effect of updating CurDesSignal, which also moves the colour
            // subscription, before the view redraws.
            GetDesSignal();
            mathLeftView.Refresh();
        }

        private Signal GetDesSignal()
        {
            DHAlgorithm _DHAlgorithm = null;
            // Cleared first, so null is returned when nothing is selected, no algorithm matches,
            // or the algorithm has no destination signals.
            CurDesSignal = null;
            Signal _Signal = mathLeftView.GetListBoxCurrentSelectSignal();

            if (null != _Signal)
            {
                _DHAlgorithm = m_SpeedAndMileageGroup.FindAlgBaseSourceSignal(_Signal);
            }
            if (null != _DHAlgorithm)
            {
                if (_DHAlgorithm.DesSignals != null)
                {
                    if (_DHAlgorithm.DesSignals.Count > 0)
                    {
                        // Only the first destination signal is used as the target.
                        CurDesSignal = _DHAlgorithm.DesSignals[0];
                    }
                }
            }
            return CurDesSignal;
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
          
        }
        /// <summary>
        /// 判断窗口是否需要SetGroupParam，如果是独立窗口不需要SetGroupParam
        /// </summary>
        public bool IsNeedSet()
        {
            // Returns false unconditionally, matching the empty SetGroupParam.
            return false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            this.MouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(SpeedAndMileageWindow_MouseLeftButtonDown);
            mathLeftView.Dispose();
            // The field is used directly so the colour handler is removed without going through
            // the property setter.
            if (m_Signal != null)
            {
                m_Signal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
            }
            DelEvent();
        }
        #endregion
        
        /// <summary>
        /// 窗口拖拽
        /// </summary>
        private void SpeedAndMileageWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a 20-pixel strip along the top edge starts a drag: with a width of 400, a press
            // at (100, 15) moves the window, while one at (100, 25) does not.
            Rect _rt = new Rect();
            _rt.X = 0;
            _rt.Y = 0;
            _rt.Width = this.Width;
            _rt.Height = 20;
            if (_rt.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The window closes without any further update of the group.
            m_ObsWPFSpeedAndMileageParam = null;
            this.Close();
        }

        #region 界面绑定方法
        private void MileageBaseNumericBox_ValueChanged(object sender , RoutedEventArgs e)
        {
            NumericBox _nbox = sender as NumericBox;
            if (null != _nbox && null != _nbox.DataContext)
            {
                // Each NumericBox in the grid takes its row object as DataContext, and the new
                // value is written back to that row.
                WPFSpeedAndMileageParam wPFSpeedAndMileageParam = _nbox.DataContext as WPFSpeedAndMileageParam;
                // The box value is narrowed to float for storage.
                wPFSpeedAndMileageParam.WPFMileageBase = (float)_nbox.Value;
            }
        }

        private void ComboBox_SelectionChanged(object sender , SelectionChangedEventArgs e)
        {
            ComboBox _cb = sender as ComboBox;
            if (null != _cb && null != _cb.DataContext)
            {
                WPFSpeedAndMileageParam wPFSpeedAndMileageParam = _cb.DataContext as WPFSpeedAndMileageParam;
                // The mode is stored as the selected index, which is -1 when nothing is selected.
                wPFSpeedAndMileageParam.WPFMode = _cb.SelectedIndex;
            }            
        }
        #endregion
    }
}
