/*
 * Parameter view that offers a time trigger or a signal trigger through two radio buttons and
 * hosts the chosen control in m_Panel. TimeTrig and SignalTrig are each created once and kept, so
 * switching only swaps which one is shown and their settings survive; their ParamChangedEvent goes
 * to OnParamChangedEvent. The static IsLastTimeTrig records the choice for every instance and
 * drives ShowChild and the add/remove enable checks, and each switch raises RefreshUIEvent. Radio
 * clicks are handled only after Refresh has attached the handlers.
 */
using System.Windows;
using System.Windows.Controls;
using System;
namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// 时间或信号触发
    /// </summary>
    public partial class MultiFunctionTrig : IParamView, IAddRmoveButton, IRefreshStoreRule
    {
        /// <summary>
        /// 时间触发
        /// </summary>
        private TimeTrig m_TimeTrig;
        /// <summary>
        /// 信号触发
        /// </summary>
        private SignalTrig m_SignalTrig;
        /// <summary>
        /// 是否最后为时间触发
        /// </summary>
        public static bool IsLastTimeTrig { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiFunctionTrig()
        {
            InitializeComponent();
            // Every new instance resets the shared flag to true, so each view starts on the time
            // trigger whatever was chosen before.
            MultiFunctionTrig.IsLastTimeTrig=true;
            //时间触发
            m_TimeTrig = new TimeTrig();
            m_TimeTrig.ParamChangedEvent += OnParamChangedEvent;
            //信号触发
            m_SignalTrig = new SignalTrig();
            m_SignalTrig.ParamChangedEvent += OnParamChangedEvent;
            rbTimeTrig.IsChecked = IsLastTimeTrig;//时间触发
            rbSignalTrig.IsChecked = !IsLastTimeTrig;//信号触发
            // ShowChild runs in the constructor, so the time trigger is visible before SetParam or
            // Refresh is called.
            ShowChild();
        }
        /// <summary>
        /// 显示子控件
        /// </summary>
        private void ShowChild()
        {
            // Clearing the panel first detaches whichever child is shown before the selected one
            // is placed in it.
            m_Panel.Child = null;
            if (MultiFunctionTrig.IsLastTimeTrig==true)
            {
                m_Panel.Child = m_TimeTrig;
            }
            else
            {
                m_Panel.Child = m_SignalTrig;
            }
        }
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            rbSignalTrig.Click += rbSignalTrig_Click;
            rbTimeTrig.Click += rbTimeTrig_Click;
        }
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            rbSignalTrig.Click -= rbSignalTrig_Click;
            rbTimeTrig.Click -= rbTimeTrig_Click;
        }
        /// <summary>
        /// 时间触发响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbTimeTrig_Click(object sender, RoutedEventArgs e)
        {
            // Selecting the time trigger updates the shared flag, swaps the shown child, then
            // notifies listeners so the store rule display can refresh.
            MultiFunctionTrig.IsLastTimeTrig = true;
            ShowChild();
            RefreshStoreRuleUI();
        }
        /// <summary>
        /// 信号触发响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbSignalTrig_Click(object sender, RoutedEventArgs e)
        {
            MultiFunctionTrig.IsLastTimeTrig = false;
            ShowChild();
            RefreshStoreRuleUI();
        }

        #region IParamView 成员
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainController"></param>
        public override void SetParam(Common.IMainController mainController)
        {
            base.SetParam(mainController);
            m_TimeTrig.SetParam(mainController);
            m_SignalTrig.SetParam(mainController);
        }
        public override void Refresh()
        {
            // Radio handlers are detached while the children refresh and attached again
            // afterwards, so repeated Refresh calls never leave duplicate subscriptions.
            RemoveEvent();
            m_TimeTrig.Refresh();
            m_SignalTrig.Refresh();
            AddEvent();
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Each child's event subscription is dropped before the child is disposed; the radio
            // button handlers are not touched here.
            if (m_TimeTrig != null)
            {
                m_TimeTrig.ParamChangedEvent -= OnParamChangedEvent;
                m_TimeTrig.Dispose();
            }
            if (m_SignalTrig != null)
            {
                m_SignalTrig.ParamChangedEvent -= OnParamChangedEvent;
                m_SignalTrig.Dispose();
            }
        }
        /// <summary>
        /// 对话框是否可见,设置数采按钮不可见
        /// </summary>
        /// <returns></returns>
        public override bool GetVisibility()
        {
            int tmpId = GetCurrentTeamId(); 
            // Visible only when the store type is Sync and the current team's start store type is
            // TimeOrSignalTrig.
            if ((m_InstrumentManage.GetStoreType() == (int)StoreType.Sync)&&
                (m_InstrumentManage.GetStartStoreType(tmpId) == (int)StartStoreType.TimeOrSignalTrig))
            {
                return true;
            }
            return false;
        }
        #endregion
        #region IAddRmoveButton 成员
        /// <summary>
        /// 添加触发信号
        /// </summary>
        /// <param name="element"></param>
        public void Add(FrameworkElement element)
        {
            // Add and Remove always go to the signal trigger, whichever child is shown.
            m_SignalTrig.Add(element);
        }
        /// <summary>
        /// 删除触发信号
        /// </summary>
        /// <param name="element"></param>
        public void Remove(FrameworkElement element)
        {
            m_SignalTrig.Remove(element);
        }
        /// <summary>
        /// 添加使能
        /// </summary>
        /// <returns></returns>
        public bool IsAddEnable()
        {
            // While the time trigger is selected, adding and removing are disabled; otherwise the
            // signal trigger decides.
            if (IsLastTimeTrig)
            {
                return false;
            }
            return m_SignalTrig.IsAddEnable();
        }
        /// <summary>
        /// 删除使能
        /// </summary>
        /// <returns></returns>
        public bool IsRemoveEnable()
        {
            if (IsLastTimeTrig)
            {
                return false;
            }
            return m_SignalTrig.IsRemoveEnable();
        }
        public event Action RefreshUIEvent;
        /// <summary>
        /// 刷新存储规则
        /// </summary>
        public void RefreshStoreRuleUI()
        {
            // The null check avoids invoking the event when nothing has subscribed to it.
            if (RefreshUIEvent != null)
            {
                RefreshUIEvent();
            }
        }
        #endregion
    }
}
