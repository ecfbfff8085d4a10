/*
 * Edits one shared calibration parameter object and lists the analog channels that can be
 * calibrated. SetParam stores the dependencies, then Init fills the step, journey, cycle and point
 * controls from the parameter with their handlers detached and builds the channel list; after
 * that, all four values are pushed to the parameter manager's clone. Each later control change
 * writes the new value into the same parameter object and, except for step type, into the clone,
 * and some changes also ask the manager to refresh the fitting rank. GetValue gives the checked
 * channels to callers, and a serial-number change on any listed signal calls the manager's
 * ReStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ViewControl;
using FenbeVel;
using ObdeVio;
using Algorithm;
using ExtFun = ObdeVio.ExtFun;

namespace DemarcateChat
{
    /// <summary>
    /// DemarcateParam.xaml 的交互逻辑
    /// </summary>
    public partial class DemarcateParam : UserControl, IResetSize
    {
        #region 变量定义

        /// <summary>
        /// 信号查询接口
        /// </summary>
        Algorithm.ILookupSignal m_OnLineQuery;

        /// <summary>
        /// 参数类
        /// </summary>
        WPFDemarcateParam m_WPFDemarcateParam;

        /// <summary>
        /// 参数管理
        /// </summary>
        CalibrateParamManager m_CalibrateParamManager;

        /// <summary>
        /// 标定类封装了对数据修改事件
        /// </summary>
        CalibrateControlManager m_CalibrateControlManager;

        /// <summary>
        /// 主接口
        /// </summary>
        Common.IMainController m_MainController;

        /// <summary>
        /// 时间分析
        /// </summary>
        AnalysisTime m_AnalysisTime;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public DemarcateParam()
        {
            // The points field is already filled here, because field initializers run before the
            // constructor body.
            InitializeComponent();
            this.comBoStandardPoint.ItemsSource = this.points;
        }
        #endregion

        #region 公共方法定义
        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(
            Algorithm.ILookupSignal _OnLineQuery,
            WPFDemarcateParam _WPFDemarcateParam,
            CalibrateControlManager _CalibrateControlManager,
            CalibrateParamManager _CalibrateParamManager,
            Common.IMainController _MainController)
        {
            // Init needs the controller and the parameter manager, and the cast below must give a
            // non-null AnalysisTime, because Init asks it for the signal of each channel.
            this.m_OnLineQuery = _OnLineQuery;
            this.m_WPFDemarcateParam = _WPFDemarcateParam;
            this.m_CalibrateControlManager = _CalibrateControlManager;
            this.m_CalibrateParamManager = _CalibrateParamManager;
            this.m_MainController = _MainController;
            this.m_AnalysisTime = this.m_MainController.GetOnlineAnalysisTime() as AnalysisTime;

            // Init runs before ResetCloneDemarcateParamValue, so the clone receives the values the
            // controls were just loaded from; handlers are detached while loading, so without this
            // push the clone would not be updated.
            this.Init();
            this.ResetCloneDemarcateParamValue();
        }

        public void GetValue(
            out WPFDemarcateParam _WPFDemarcateParam,
            out List<Signal> lstSignal,
            out List<Channel.HardChannel> lstHardChannel)
        {
            // The parameter object itself is returned, so callers change the same instance that
            // the controls edit.
            _WPFDemarcateParam = this.m_WPFDemarcateParam;
            // Both lists start empty, so callers never get null, even when no channel list has
            // been set.
            lstSignal = new List<Signal>();
            lstHardChannel = new List<Channel.HardChannel>();
            List<WPFChannel> _lstWPFChannel = this.channelListBox.ItemsSource as List<WPFChannel>;
            if(_lstWPFChannel == null || _lstWPFChannel.Count == 0)
            {
                return;
            }
            // Both lists come from the same filter over the same list, so index i of each belongs
            // to one channel; e.g. channels A (checked), B and C (checked) give the signals of A
            // and C and their two hard channels.
            lstSignal = _lstWPFChannel.Where(F => F.IsChecked).Select(F => F.Signal).ToList();
            lstHardChannel = _lstWPFChannel.Where(F => F.IsChecked).Select(F => F.m_HardChannel).ToList();
        }

        #region IResetSize 接口实现
        /// <summary>
        /// 重置大小
        /// </summary>
        public void ResetSize(double h, double w)
        {
            // Only the list height follows the size, and the width is ignored; a window height of
            // 600 reaches here as 542 from the manager and becomes a list height of 492.
            this.channelListBox.Height = h - 50;
        }
        #endregion

        #endregion

        #region 私有方法定义

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Handlers are detached while the controls are loaded, so that setting SelectedIndex,
            // Text and SelectedItem does not run the change handlers, which would write back into
            // the parameter and the clone and refresh the rank.
            this.DelEvent();
            this.ValidBinding();
            this.comBoStepType.SelectedIndex = this.m_WPFDemarcateParam.StepType;
            this.txtStepValue.Text = this.m_WPFDemarcateParam.StepValue.ToString();
            this.comBoJourneyType.SelectedIndex = this.m_WPFDemarcateParam.JourneyType;
            this.comBoCycleCount.SelectedItem = this.m_WPFDemarcateParam.CycleCount;
            this.comBoStandardPoint.SelectedItem = this.m_WPFDemarcateParam.StandardPointCount;
            // The step value box is editable only for unequal steps, and the cycle count only for
            // journey types other than 0; the change handlers apply the same rules again.
            this.SetTxtStepValueEnable(!(this.comBoStepType.SelectedIndex == WPFDemarcateParam.SameStep));
            this.SetComBoCycleCountEnable(!(this.comBoJourneyType.SelectedIndex == 0));
            this.AddEvent();



            // If a list is already shown, this is that very list, so channels found below are
            // appended to it and existing entries are kept; channels added in this pass are then
            // also seen by the duplicate check in AddSignal.
            List<WPFChannel> lstWPFChannel = this.GetOrigionChns();

            //放在列表中的通道一定是组内相激采集的
            List<Channel.HardChannel> lstHardChannel = this.m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);

            bool IsContain = false;
            // A channel qualifies when its MeasureType is 2, or when it shows coefficients, is not
            // a TEDS sensor and the hardware allows editing coefficients for its instrument type.
            foreach (Channel.HardChannel temp in lstHardChannel)
            {
                IsContain = false;
                if (temp.MeasureType == 2)
                {
                    IsContain = true;
                }
                else if (temp.IsShowCoief()
                    && !temp.m_bTEDSSensor
                    && m_MainController.GetHardWareCtrl().IsSupportEditSensorCoief(temp.m_nInstrumentType))
                {
                    IsContain = true;
                }

                if (IsContain)
                {
                    // Channels with no signal in the analysis are skipped, and AddSignal returns
                    // null for a signal whose serial number is already listed.
                    Signal signal = this.m_AnalysisTime.GetSignalBaseHardChannel(temp);
                    if (signal != null)
                    {
                        WPFChannel wpfChannel = AddSignal(temp, signal);
                        if (wpfChannel != null)
                        {
                            // Removing the handler before adding it keeps exactly one
                            // subscription, even when Init runs again for a signal that is already
                            // wired.
                            signal.EventSignalSerialChanged -= this.signal_EventSignalSerialChanged;
                            signal.EventSignalSerialChanged += this.signal_EventSignalSerialChanged;
                            wpfChannel.m_HardChannel = temp;
                            lstWPFChannel.Add(wpfChannel);
                        }
                    }
                }
            }
            // Called with the list built above, so no old handler is removed here, and the control
            // receives a fresh copy of the list.
            this.InitList(lstWPFChannel);
        }

        /// <summary>
        /// 初始化原始列表
        /// <para>用于重启时调用</para>
        /// </summary>
        public void InitList(List<WPFChannel> lstWPFChannel)
        {
            //解除原始列表中信号的编号改变事件
            List<WPFChannel> lstWPFChannel_origion = this.GetOrigionChns();
            // Handlers are removed from the old signals first; a channel kept in the new list
            // keeps its handler.
            if (lstWPFChannel_origion != null && lstWPFChannel_origion.Count > 0)
            {
                // Only signals missing from the new list lose the handler; a null new list drops
                // the handler from all of them.
                foreach (WPFChannel temp in lstWPFChannel_origion)
                {
                    if (temp != null && (lstWPFChannel == null || !lstWPFChannel.Contains(temp)))
                    {
                        Signal oSignal = temp.Signal;
                        if (oSignal != null)
                        {
                            oSignal.EventSignalSerialChanged -= this.signal_EventSignalSerialChanged;
                        }
                    }
                }
            }
            if(lstWPFChannel == null)
            {
                lstWPFChannel = new List<WPFChannel>();
            }
            // A new list is assigned, so ItemsSource changes reference and the list box reloads
            // its items; later calls to GetOrigionChns see this copy, not the caller's list.
            this.channelListBox.ItemsSource = new List<WPFChannel>(lstWPFChannel);
        }

        /// <summary>
        /// 信号唯一编号发生改变触发的事件
        /// <para>修改信号时，必须触发该事件</para>
        /// </summary>
        void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            // Only an event that carries both a changed signal and non-empty data leads to the
            // restart; anything else is ignored.
            if (e == null)
            {
                return;
            }
            Algorithm.Signal datachangesignal = e.datachangesignal;
            string strData = e.strData;
            if (datachangesignal == null || string.IsNullOrEmpty(strData))
            {
                return;
            }
            this.m_CalibrateControlManager.ReStart();
        }

        /// <summary>
        /// 添加信号编号
        /// </summary>
        /// <param name="signal"></param>
        private WPFChannel AddSignal(Channel.HardChannel hard, Algorithm.Signal signal)
        {
            if (signal == null)
            {
                return null;
            }
            //判断信号源是否已经存在
            List<WPFChannel> lstWPFChannel = this.channelListBox.ItemsSource as List<WPFChannel>;
            if (lstWPFChannel != null && lstWPFChannel.Count > 0)
            {
                // Signals are compared by serial number against the list currently shown, so a
                // matching signal yields null and is not backed up again.
                if (lstWPFChannel.Where(s => s.Signal.GetSerialNumber() == signal.GetSerialNumber()).Count() > 0)
                {
                    return null;
                }
            }
            // BackUp runs only for signals that become new entries, and a new entry starts
            // unchecked, so GetValue leaves it out until the user checks it.
            m_CalibrateParamManager.BackUp(signal, hard);
            return new WPFChannel()
            {
                Signal = signal,
                IsChecked = false,
                ChannelName = signal.GetName()
            };
        }

        /// <summary>
        /// 获取原始通道
        /// </summary>
        private List<WPFChannel> GetOrigionChns()
        {
            // Never returns null, but whenever a list is set it returns the control's own list, so
            // adding to it changes the control's items.
            List<WPFChannel> lstWPFChannel_origion = this.channelListBox.ItemsSource as List<WPFChannel>;
            if (lstWPFChannel_origion == null)
            {
                lstWPFChannel_origion = new List<WPFChannel>();
            }
            return lstWPFChannel_origion;
        }

        /// <summary>
        /// 设置步长值是否可用
        /// </summary>
        private void SetTxtStepValueEnable(bool isEnable)
        {
            this.txtStepValue.IsEnabled = isEnable;
        }

        /// <summary>
        /// 设置周期数是否允许编辑
        /// </summary>
        private void SetComBoCycleCountEnable(bool isEnable)
        {
            this.comBoCycleCount.IsEnabled = isEnable;
        }
        #region 数据有效性验证与绑定

        /// <summary>
        /// 数据有效性验证与绑定
        /// </summary>
        private void ValidBinding()
        {
            WpfExtFun.ValidateBinding(this.txtStepValue, "StopCycleCount", true);
        }
        #endregion
        #region 事件绑定
        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            // AddEvent and DelEvent must stay paired, because a second AddEvent without DelEvent
            // adds each handler again and the handlers then run twice.
            this.comBoStepType.SelectionChanged += new SelectionChangedEventHandler(comBoStepType_SelectionChanged);
            this.txtStepValue.LostFocus += new RoutedEventHandler(txtStepValue_LostFocus);
            this.txtStepValue.KeyDown += this.txtStepValue_KeyDown;
            this.comBoJourneyType.SelectionChanged += new SelectionChangedEventHandler(comBoJourneyType_SelectionChanged);
            this.comBoCycleCount.SelectionChanged += new SelectionChangedEventHandler(comBoCycleCount_SelectionChanged);
            this.comBoStandardPoint.SelectionChanged += new SelectionChangedEventHandler(comBoStandardPoint_SelectionChanged);
        }

        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            this.comBoStepType.SelectionChanged -= comBoStepType_SelectionChanged;
            this.txtStepValue.LostFocus -= txtStepValue_LostFocus;
            this.txtStepValue.KeyDown -= this.txtStepValue_KeyDown;
            this.comBoJourneyType.SelectionChanged -= comBoJourneyType_SelectionChanged;
            this.comBoCycleCount.SelectionChanged -= comBoCycleCount_SelectionChanged;
            this.comBoStandardPoint.SelectionChanged -= comBoStandardPoint_SelectionChanged;
        }

        /// <summary>
        /// 步长值键盘输入事件
        /// </summary>
        private void txtStepValue_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the value the same way as leaving the box; the handler does not read
            // the null event args.
            if (e.Key == Key.Return)
            {
                this.txtStepValue_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 步长数据丢失焦点事件
        /// </summary>
        private void txtStepValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtStepValue = sender as TextBox;
            // A value that fails binding validation is discarded, and the text is restored from
            // the stored StepValue, so the parameter keeps its last valid value.
            if (Validation.GetErrors(txtStepValue).Count > 0)
            {
                txtStepValue.Text = this.m_WPFDemarcateParam.StepValue.ToString();
                return;
            }
            this.m_WPFDemarcateParam.StepValue = ExtFun.ToFloat(txtStepValue.Text);
            this.m_CalibrateParamManager.SetCloneDemarcateParamStepValue(m_WPFDemarcateParam);
        }

        /// <summary>
        /// 步骤类型变化响应事件
        /// </summary>
        private void comBoStepType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 means nothing is selected; it is replaced by SameStep with the
            // handlers detached, so setting the index does not run this method again.
            if (comBoStepType.SelectedIndex == -1)
            {
                this.DelEvent();
                this.comBoStepType.SelectedIndex = WPFDemarcateParam.SameStep;
                this.m_WPFDemarcateParam.StepType = this.comBoStepType.SelectedIndex;
                this.AddEvent();
            }
            else
            {
                this.m_WPFDemarcateParam.StepType = this.comBoStepType.SelectedIndex;
            }
            this.SetTxtStepValueEnable(!(this.comBoStepType.SelectedIndex == WPFDemarcateParam.SameStep));
        }

        /// <summary>
        /// 采界点数量修改事件
        /// </summary>
        private void comBoStandardPoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, points[0] (2) is chosen, again with the handlers detached.
            if(this.comBoStandardPoint.SelectedItem == null)
            {
                this.DelEvent();
                this.comBoStandardPoint.SelectedItem = this.points[0];
                this.m_WPFDemarcateParam.StandardPointCount = ExtFun.ToInt(this.comBoStandardPoint.SelectedItem.ToString());
                this.AddEvent();
            }
            else
            {
                // The item is an int from points, so ToString followed by ToInt gives back the
                // same number; e.g. 6 becomes "6" and then 6.
                this.m_WPFDemarcateParam.StandardPointCount = ExtFun.ToInt(this.comBoStandardPoint.SelectedItem.ToString());
            }
            this.m_CalibrateControlManager.RefreshFucTypeRank();
            this.m_CalibrateParamManager.SetCloneDemarcateParamStandardPoint(m_WPFDemarcateParam);
        }

        /// <summary>
        /// 周期数修改事件
        /// </summary>
        private void comBoCycleCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comBoCycleCount.SelectedItem == null)
            {
                this.DelEvent();
                // The boxed int 1 is selected only if the combo holds an int item equal to 1.
                this.comBoCycleCount.SelectedItem = 1;
                this.m_WPFDemarcateParam.CycleCount = ExtFun.ToInt(this.comBoCycleCount.SelectedItem.ToString());
                this.AddEvent();
            }
            else
            {
                this.m_WPFDemarcateParam.CycleCount = ExtFun.ToInt(this.comBoCycleCount.SelectedItem.ToString());
            }
            this.m_CalibrateParamManager.SetCloneDemarcateParamCycleCount(m_WPFDemarcateParam);
        }

        /// <summary>
        /// 旅程类型选择改变事件
        /// <para>(0:上程)(1:上共下)(2:上下同程)(3:升降沿)</para>
        /// </summary>
        private void comBoJourneyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handlers stay detached for the whole method, because it may set
            // comBoCycleCount.SelectedItem, which would otherwise run
            // comBoCycleCount_SelectionChanged.
            this.DelEvent();
            if (comBoJourneyType.SelectedIndex == -1)
            {
                this.comBoJourneyType.SelectedIndex = 0;
                this.m_WPFDemarcateParam.JourneyType = this.comBoJourneyType.SelectedIndex;
            }
            else
            {
                this.m_WPFDemarcateParam.JourneyType = this.comBoJourneyType.SelectedIndex;
            }
            // Journey type 0 forces one cycle in both the parameter and the combo and disables the
            // combo; because the cycle handler is detached, this method does not send the new
            // cycle count to the clone.
            if (this.m_WPFDemarcateParam.JourneyType == 0)
            {
                this.m_WPFDemarcateParam.CycleCount = 1;
                this.comBoCycleCount.SelectedItem = 1;
            }
            this.m_CalibrateControlManager.RefreshFucTypeRank();
            this.SetComBoCycleCountEnable(!(this.comBoJourneyType.SelectedIndex == 0));
            this.AddEvent();
            // AddEvent runs before this update, and the clone always receives the final journey
            // type, including the 0 substituted for no selection.
            this.m_CalibrateParamManager.SetCloneDemarcateParamJourneyType(m_WPFDemarcateParam);
        }

        /// <summary>
        /// 将当前参数值回赋到克隆对象中
        /// </summary>
        void ResetCloneDemarcateParamValue()
        {
            // Sends all four values; step type is not one of them.
            this.m_CalibrateParamManager.SetCloneDemarcateParamStepValue(m_WPFDemarcateParam);
            this.m_CalibrateParamManager.SetCloneDemarcateParamJourneyType(m_WPFDemarcateParam);
            this.m_CalibrateParamManager.SetCloneDemarcateParamCycleCount(m_WPFDemarcateParam);
            this.m_CalibrateParamManager.SetCloneDemarcateParamStandardPoint(m_WPFDemarcateParam);
        }
        #endregion

        /// <summary>
        /// Fourteen choices, 2 through 15, bound to the standard point combo; the default
        /// StandardPointCount of 4 is among them, so the SelectedItem assignment in Init finds a
        /// match.
        /// </summary>
        int[] points =
            new int[] 
            { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 }; 
        #endregion
    }
}
