using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;

namespace ParamSetup
{
    /// <summary>
    /// 标定结果改变事件参数
    /// </summary>
    public class DemarcateEventArgs : EventArgs
    {
        public DemarcateEventArgs(CalibrateParam param)
        {
            CalibrateParam = param;
        }

        public CalibrateParam CalibrateParam { get; private set; }
    }

    /// <summary>
    /// 多点标定(系数类型2)的设置面板：循环次数、标定点数、步值，开始标定打开 DemarcateWindow，
    /// 窗口关闭后把标定过程值交给硬件
    /// </summary>
    public partial class DemarcateView : UserControl
    {
        private const int MaxCycleCount = 10;
        private const int MaxPointCount = 20;

        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        private Channel_Key m_ChannelKey;
        private Signal m_Signal;
        private HardChannel m_HardChannel;
        private DemarcateWindow m_DemarcateWindow;

        public event EventHandler<DemarcateEventArgs> ChangeCalibrationResult;

        public DemarcateView()
        {
            InitializeComponent();
            for (int i = 1; i <= MaxCycleCount; i++)
            {
                comBoCycleCount.Items.Add(i);
            }
            for (int i = 2; i <= MaxPointCount; i++)
            {
                comBoPointCount.Items.Add(i);
            }
        }

        public void SetParam(IHardWareCtrl hardWareCtrl, IMainController mainController, Channel_Key channelKey, Signal signal, HardChannel hardChannel)
        {
            m_HardWareCtrl = hardWareCtrl;
            m_MainController = mainController;
            m_ChannelKey = channelKey;
            m_Signal = signal;
            m_HardChannel = hardChannel;

            CalibrateParam param = hardChannel.m_CalibrateParam;
            comBoCycleCount.SelectedItem = Math.Min(Math.Max(param.GetCycCount(), 1), MaxCycleCount);
            comBoPointCount.SelectedItem = Math.Min(Math.Max(param.GetCalibrateCount(), 2), MaxPointCount);
            tbStep.Text = param.GetPedometer().ToString();
            tbResult.Text = param.GetDetail();
        }

        private void tbStep_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            FenbeVel.WpfExtFun.FloatGreaterZeroNumKeys_PreviewKeyDown(sender, e);
        }

        private void btnStartDemarcate_Click(object sender, RoutedEventArgs e)
        {
            if (m_HardChannel == null)
            {
                return;
            }
            CalibrateParam param = m_HardChannel.m_CalibrateParam.Clone();
            int cycleCount = (int)comBoCycleCount.SelectedItem;
            param.SetCycCount(cycleCount);
            param.SetJourneyType(cycleCount > 1 ? 1 : 0);
            param.SetCalibrateCount((int)comBoPointCount.SelectedItem);
            param.SetPedometer(ObdeVio.ExtFun.ToFloat(tbStep.Text));

            m_DemarcateWindow = new DemarcateWindow();
            m_DemarcateWindow.m_DemarcateView = this;
            m_DemarcateWindow.SetParam(m_MainController, m_Signal, param, m_HardChannel);
            m_DemarcateWindow.ShowDialog();
            ApplyResult(param);
        }

        /// <summary>
        /// 有已标定的点时，标定参数与过程值交给硬件，使用标定结果
        /// </summary>
        private void ApplyResult(CalibrateParam param)
        {
            List<CalibrateValue> lstValue = m_HardChannel.GetCalbrateProcessValue();
            if (!lstValue.Exists(v => v.bCalibrate))
            {
                return;
            }
            param.m_bCalibrate = true;
            param.m_bUseResult = true;
            param.m_strTime = DateTime.Now.ToString();
            m_MainController.StopSample(false);
            m_HardWareCtrl.ModifyParam(m_ChannelKey, param, lstValue);
            m_MainController.ScopSample();
            tbResult.Text = m_HardChannel.m_CalibrateParam.GetDetail();
            if (ChangeCalibrationResult != null)
            {
                ChangeCalibrationResult(this, new DemarcateEventArgs(param));
            }
        }

        /// <summary>
        /// 采样得到的均值交给正在标定的窗口
        /// </summary>
        public void SetAverageValue(double average)
        {
            if (m_DemarcateWindow != null)
            {
                m_DemarcateWindow.SetAverageValue(average);
            }
        }

        public void Reset()
        {
            if (m_DemarcateWindow != null)
            {
                m_DemarcateWindow.IsClose = true;
                m_DemarcateWindow.Close();
                m_DemarcateWindow = null;
            }
        }

        public void Dispose()
        {
            Reset();
        }
    }
}
