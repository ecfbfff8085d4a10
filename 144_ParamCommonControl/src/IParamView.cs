using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Channel;
using Common;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// 存储规则界面中的参数子视图基类（启动/终止/延时/IO 触发等）。
    /// 子视图修改 m_InstrumentManage 中的参数后通过 OnParamChangedEvent 通知存储规则界面，
    /// 由 ModifyParam 把参数下发到硬件。
    /// </summary>
    public class IParamView : UserControl
    {
        protected IMainController m_MainController;
        protected GroupChannelManage m_InstrumentManage;
        protected IHardWareCtrl m_HardWareCtrl;
        protected Algorithm.AnalysisTime m_AnalysisTime;

        /// <summary>参数改变：参数类型，引起改变的控件</summary>
        public event Action<int, FrameworkElement> ParamChangedEvent;
        /// <summary>获取当前选中的组号</summary>
        public event Func<int> GetCurrentTeamIdEvent;

        public virtual void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            m_InstrumentManage = mainController.GetOnLineGroupChannelManage();
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            m_AnalysisTime = mainController.GetOnlineAnalysisTime() as Algorithm.AnalysisTime;
        }

        /// <summary>
        /// TTL 输出的连续存储：存储方式为连续且使用 TTL 触发（此时延迟、开始/结束条件都不显示）
        /// </summary>
        protected bool IsTTLContinue
        {
            get
            {
                return m_InstrumentManage.GetStoreType() == (int)enumStoreType.TYPE_CONTINUE && m_InstrumentManage.IsUseTrig();
            }
        }

        /// <summary>
        /// 在线仪器中有 5916L
        /// </summary>
        protected bool Is5916L()
        {
            return m_InstrumentManage.GetInstrumentType().Contains((int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5916L);
        }

        public virtual void Refresh()
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual bool GetVisibility()
        {
            return false;
        }

        protected void OnParamChangedEvent(int paramType, FrameworkElement element)
        {
            if (ParamChangedEvent != null)
            {
                ParamChangedEvent(paramType, element);
            }
        }

        /// <summary>
        /// 未挂接组号查询时为 0 组
        /// </summary>
        protected int GetCurrentTeamId()
        {
            if (GetCurrentTeamIdEvent != null)
            {
                return GetCurrentTeamIdEvent();
            }
            return 0;
        }

        /// <summary>
        /// 停止采集，把在线组通道管理中已修改的采集参数下发到硬件，再启动采集；
        /// 硬件调整过的参数在引起改变的控件旁提示。返回参数是否已下发。
        /// </summary>
        public static bool ModifyParam(IMainController mainController, GroupChannelManage instrumentManage,
            IHardWareCtrl hardWareCtrl, int paramType, FrameworkElement element)
        {
            if (mainController == null || instrumentManage == null || hardWareCtrl == null)
            {
                return false;
            }
            mainController.StopSample(false);
            List<int> resList = hardWareCtrl.ChangeSampleparam(instrumentManage.GetSampleParam());
            if (element != null && resList != null && resList.Count > 0)
            {
                element.ShowTip(instrumentManage.m_SoftSampleParam.GetShowInfo(hardWareCtrl.GetSampleFreq(), resList), 10);
            }
            mainController.ScopSample();
            return true;
        }

        #region 输入框：获得焦点时全选，首次点击只取得焦点
        protected void ONGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
            }
        }

        protected void ONPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null && !tb.IsKeyboardFocusWithin)
            {
                tb.Focus();
                e.Handled = true;
            }
        }

        protected void ONLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.Select(0, 0);
            }
        }
        #endregion
    }
}
