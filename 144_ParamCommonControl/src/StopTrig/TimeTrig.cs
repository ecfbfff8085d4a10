using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Channel;
using FenbeVel;

namespace ParamCommonControl.StopTrig
{
    /// <summary>
    /// 结束条件为满足时间长度（enumStopStoreTriggerType.TYPE_BLOCK_TIME）时的视图：时长与单位，
    /// 读写方式同 MultiFunctionTimeTrig，设置项为 SET_TERMINAL_TIMEVALUE
    /// </summary>
    public class TimeTrig : IParamView
    {
        private const int base_type = (int)SET_TYPE.SET_TERMINAL_TIMEVALUE;
        private TextBox tbStopTime = new TextBox() { Width = 80 };
        private ComboBox cmbStopUnit = new ComboBox() { Width = 60, Margin = new Thickness(4, 0, 0, 0) };

        public TimeTrig()
        {
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
            panel.Children.Add(tbStopTime);
            panel.Children.Add(cmbStopUnit);
            Content = panel;
            tbStopTime.GotFocus += ONGotFocus;
            tbStopTime.PreviewMouseDown += ONPreviewMouseDown;
        }

        private void AddEvent()
        {
            tbStopTime.PreviewKeyDown += tbStopTime_PreviewKeyDown;
            tbStopTime.LostFocus += tbStopTime_LostFocus;
            cmbStopUnit.SelectionChanged += cmbStopUnit_SelectionChanged;
        }

        private void RemoveEvent()
        {
            tbStopTime.PreviewKeyDown -= tbStopTime_PreviewKeyDown;
            tbStopTime.LostFocus -= tbStopTime_LostFocus;
            cmbStopUnit.SelectionChanged -= cmbStopUnit_SelectionChanged;
        }

        private void tbStopTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return)
            {
                tbStopTime_LostFocus(sender, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 非正数或不能解析的输入恢复为已存的值；值改变时才通知
        /// </summary>
        private void tbStopTime_LostFocus(object sender, RoutedEventArgs e)
        {
            int nTeamId = GetCurrentTeamId();
            EndStoreParam param = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            float org = param.GetCycStopStoreParamValue(param.GetTeamCondition(nTeamId), base_type);
            float v;
            if (!float.TryParse(tbStopTime.Text.Trim(), out v) || v <= 0)
            {
                tbStopTime.Text = org.ToString();
                return;
            }
            if (Math.Abs(org - v) > 0.0000000001)
            {
                param.SetCycStopStoreValue(param.GetTeamCondition(nTeamId), base_type, v);
                OnParamChangedEvent(ParamChangedType.StopIntervalTrigValueChanged, tbStopTime);
            }
        }

        private void cmbStopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nTeamId = GetCurrentTeamId();
            float sampleFreq = m_HardWareCtrl.IsUseGrouping() ? m_InstrumentManage.GetAllTeamMaxSampleFreq() : m_InstrumentManage.GetSampleFreq();
            EndStoreParam param = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            if (param.GetValueType(param.GetTeamCondition(nTeamId), base_type) != cmbStopUnit.SelectedIndex)
            {
                m_InstrumentManage.SetStopStoreDataType(nTeamId, base_type, cmbStopUnit.SelectedIndex, sampleFreq);
                OnParamChangedEvent(ParamChangedType.StopIntervalTrigTimeTypeChanged, cmbStopUnit);
            }
        }

        public override void Refresh()
        {
            int nTeamId = GetCurrentTeamId();
            EndStoreParam param = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            RemoveEvent();
            tbStopTime.Text = param.GetCycStopStoreParamValue(param.GetTeamCondition(nTeamId), base_type).ToString();
            cmbStopUnit.SelectedIndex = param.GetValueType(param.GetTeamCondition(nTeamId), base_type);
            AddEvent();
        }

        public override void Dispose()
        {
            RemoveEvent();
        }

        /// <summary>
        /// 存储方式为一次存储、结束条件为时间长度，且不是多功能触发的时间结束（那时由 MultiFunctionTimeTrig 显示）
        /// </summary>
        public override bool GetVisibility()
        {
            if (IsTTLContinue)
            {
                return false;
            }
            int nTeamId = GetCurrentTeamId();
            if (m_InstrumentManage.GetStartStoreType(nTeamId) == (int)enumStartStoreTriggerType.TYPE_SIGNAL_TIME_MIXED
                && StartTrig.MultiFunctionTrig.IsLastTimeTrig)
            {
                return false;
            }
            return m_InstrumentManage.GetStoreType() == 1
                && m_InstrumentManage.GetStopStoreType() == (int)enumStopStoreTriggerType.TYPE_BLOCK_TIME;
        }
    }
}
