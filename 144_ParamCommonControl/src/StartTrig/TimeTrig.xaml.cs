/*
 * Parameter view that edits the time-based start-store trigger held in m_InstrumentManage: a
 * cycle-trigger switch, an absolute-time flag, a duration with its unit and a trigger date.
 * Refresh detaches all handlers, copies the model into the controls and reattaches them, so
 * loading values does not fire the write-back handlers. Each handler compares the control's value
 * with the model, writes only on a change and then raises OnParamChangedEvent with the matching
 * StoreEnum code. Dispose detaches the same handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ObdeVio;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// TimeTrig.xaml 的交互逻辑
    /// </summary>
    public partial class TimeTrig : IParamView
    {
        public TimeTrig()
        {
            InitializeComponent();
			// Validation is set up once here, before any Refresh; tbCycTrig_LostFocus later reads
			// its result through Validation.GetErrors.
			ValidateBinding();
        }

        #region IParamView
        /// <summary>
        /// 刷新界面
        /// </summary>
        public override void Refresh()
        {
            // Removing first also keeps handlers from being attached twice when Refresh runs
            // again; removing a handler that is not attached does nothing.
            RemoveEvent();
            //绝对时间使能
            cbUseAbTime.IsChecked = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime;
            //启动时间触发
            rbCycTrig.IsChecked = m_InstrumentManage.IsStartStoreCycTrig();//启动存储时间触发
            //启动时间时长
            tbCycTrig.Text = "" + m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.GetValue();
            //启动时间单位
            cmbStartUnit.SelectedIndex = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.GetValueType();
            //启动时间日期
            SetTrigTime(m_InstrumentManage.GetStartStoreTrigTime());

            AddEvent();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            RemoveEvent();
        }
        /// <summary>
        /// 采集类型为：存储，启动条件为时间
        /// </summary>
        public override bool GetVisibility()
        {
            int nTeamID = GetCurrentTeamId();
            // Shown only for store type 1 with start-store type 2 for the current team.
            if (m_InstrumentManage.GetStoreType() == 1 && m_InstrumentManage.GetStartStoreType(nTeamID) == 2)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 界面验证

        private void ValidateBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(tbCycTrig, "CycleCount");
        }
        
        #endregion

        #region 按键事件
        /// <summary>
        /// 添加需要关联的事件
        /// </summary>
        private void AddEvent()
        {
            rbCycTrig.Click += new RoutedEventHandler(rbCycTrig_Click);
            cbUseAbTime.Click += new RoutedEventHandler(cbUseAbTime_Click);
            tbCycTrig.LostFocus += new RoutedEventHandler(tbCycTrig_LostFocus);
            StartDHDateTime.ValueChanded += new RoutedEventHandler(StartDHDateTime_ValueChanded);
            cmbStartUnit.SelectionChanged += new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }
        /// <summary>
        /// 移除需要移除关联的事件
        /// </summary>
        private void RemoveEvent()
        {
            // A new delegate instance still unsubscribes, because delegates compare equal by
            // target and method.
            rbCycTrig.Click -= new RoutedEventHandler(rbCycTrig_Click);
            cbUseAbTime.Click -= new RoutedEventHandler(cbUseAbTime_Click);
            tbCycTrig.LostFocus -= new RoutedEventHandler(tbCycTrig_LostFocus);
            StartDHDateTime.ValueChanded -= new RoutedEventHandler(StartDHDateTime_ValueChanded);
            cmbStartUnit.SelectionChanged -= new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }
        /// <summary>
        /// 更新存储时间
        /// </summary>
        /// <param name="time"></param>
        private void SetTrigTime(DateTime time)
        {
            StartDHDateTime.CurrenValue = time;
        }

        /// <summary>
        /// 更新触发时间
        /// </summary>
        /// <returns></returns>
        private bool GetTrigTime()
        {
            // Returns true and writes the model only when the picker's date differs from the
            // stored trigger time.
            bool bRet = false;
            DateTime dtNow = DateTime.Now; ;
            dtNow = StartDHDateTime.CurrenValue;
            DateTime dtReal = m_InstrumentManage.GetStartStoreTrigTime();
            if (dtReal != dtNow)
            {
                bRet = true;
                m_InstrumentManage.SetStartStoreTrigTime(dtNow);
            }
            return bRet;
        }
        private void tbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys outside the allowed set are swallowed; Return reaches the check below only if
            // the set contains it.
            if (!FenbeVel.NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Return)
            {
                // Enter commits through the lost-focus handler with null args, which that handler
                // does not read.
                tbCycTrig_LostFocus(sender, null);
                e.Handled = true;//非常重要
            }
        }
        private void rbCycTrig_Click(object sender, RoutedEventArgs e)
        {
            bool bCheck = (bool)rbCycTrig.IsChecked;
            //获取启动存储是否启用启动时间
            bool bValue = m_InstrumentManage.IsStartStoreCycTrig();
            if (bCheck != bValue)
            {
                // Turning the cycle trigger off also forces absolute time on before the model is
                // updated.
                if (bCheck == false)
                {
                    m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime = true;
                }
                m_InstrumentManage.SetStartStoreCycTrig(bCheck);

                OnParamChangedEvent((int)StoreEnum.StartStore_Time, sender as FrameworkElement);
            }
            
        }
        private void cbUseAbTime_Click(object sender, RoutedEventArgs e)
        {
            bool bCheck = (bool)cbUseAbTime.IsChecked;
            //判断启动时间是否启动绝对时间
            bool bValue = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime;
            // The absolute-time flag is written straight into the time condition and reported only
            // when it differs.
            if (bCheck != bValue)
            {
                m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.m_bUseAbTime = bCheck;
                OnParamChangedEvent((int)StoreEnum.StartTime_AbTime, sender as FrameworkElement);
            }
        }
        private void tbCycTrig_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // With a validation error the text is reset to the stored value and nothing is
            // written.
            if(Validation.GetErrors(tb).Count>0)
            {
                tb.Text = "" + m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.GetValue();
                return;
            }

            float fValue = ObdeVio.ExtFun.ToFloat(tbCycTrig.Text.Trim());
            float fRealValue = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.GetValue();
            // Equal values are skipped, e.g. stored 5 and typed "5" raise no change event.
            if (Math.Abs(fValue - fRealValue) < 1e-10)
            {
                return;
            }

            m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.SetValue(fValue);
            OnParamChangedEvent((int)StoreEnum.StartTime_Value, sender as FrameworkElement);
             
        }

        private void StartDHDateTime_ValueChanded(object sender, RoutedEventArgs e)
        {
            // Reports the date only when GetTrigTime found and stored a change.
            if (GetTrigTime())
            {
                OnParamChangedEvent((int)StoreEnum.StartStore_Date, sender as FrameworkElement);
            }
        }
        private void cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            int nValue = cmb.SelectedIndex;//选中索引
            float fGrpMaxFreq = 1000;
            // The maximum frequency passed with the new unit comes from all teams when grouping is
            // used, else from the single sample frequency.
            if (m_HardWareCtrl.IsUseGrouping())
            {
                fGrpMaxFreq = m_InstrumentManage.GetAllTeamMaxSampleFreq();
            }
            else
            {
                fGrpMaxFreq = m_InstrumentManage.GetSampleFreq();
            }
            int nIndex = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_TimeCondition.GetValueType();//获取启动存储参数时间单位
            // Only a real change of unit is stored and reported; Refresh detaches this handler, so
            // setting SelectedIndex there does not reach this code.
            if (nIndex != nValue)
            {
                m_InstrumentManage.SetStartStoreDataType(nValue, fGrpMaxFreq);
                OnParamChangedEvent((int)StoreEnum.StartTime_Value, sender as FrameworkElement);
            }
        }

        
        #endregion
    }
}
