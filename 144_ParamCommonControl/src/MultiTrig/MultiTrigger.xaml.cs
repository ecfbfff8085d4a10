/*
 * Edits whether multiple triggers are allowed, and how many, writing both straight into
 * m_InstrumentManage. StoreRuleTriggerChanged is raised only when a value actually changes.
 * Refresh loads the check box and count and attaches the handlers; the constructor does not attach
 * them. A rejected count is replaced in the box by the stored count, and on a 5916L the count is
 * limited to 1 to 8. GetVisibility picks its cases from the store type, the start and stop store
 * types and the sample mode.
 */
#region 公共类库
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using FenbeVel;
#endregion

namespace ParamCommonControl.MultiTrig
{
    /// <summary>
    /// 是否允许多次触发
    /// </summary>
    public partial class MultiTrigger : IParamView
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiTrigger()
        {
            InitializeComponent();
            ValidateBinding();
        }
        #endregion

        #region 方法  ValidateBinding()
        /// <summary>
        /// 验证绑定
        /// </summary>
        private void ValidateBinding()
        { }
        #endregion

        #region 方法 AddEvent()
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            this.cbIsMoreTrig.Click += new RoutedEventHandler(cbIsMoreTrig_Click);
            this.tbTrigCount.LostFocus += new RoutedEventHandler(tbTrigCount_LostFocus);
        }
        #endregion

        #region 方法 RemoveEvent()
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            this.cbIsMoreTrig.Click -= new RoutedEventHandler(cbIsMoreTrig_Click);
            this.tbTrigCount.LostFocus -= new RoutedEventHandler(tbTrigCount_LostFocus);
        }
        #endregion

        #region 方法  tbTrigCount_LostFocus(object sender, RoutedEventArgs e)
        /// <summary>
        /// 多少次
        /// </summary>
        private void tbTrigCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // The stored count is read first so it can be put back into the box when the entry is
            // rejected.
            int origin = this.m_InstrumentManage.GetTrigCount();
            int v;
            string str = tbTrigCount.Text;
            // Empty, unparsable or negative text restores the stored count, so "-2" or "abc" turns
            // back into the previous value.
            if (string.IsNullOrEmpty(str)
                || !int.TryParse(str, out v)
                || v < 0
                || v > int.MaxValue)
            {
                // 赋回数据
                tbTrigCount.Text = origin.ToString();
                return;
            }

            if (Is5916L())
            {
                // On a 5916L only 1 to 8 are accepted, so "0" or "9" restore the stored count
                // there, while other instruments accept 0.
                if (v < 1 || v > 8)//适用于5916L
                {
                    // 赋回数据
                    tbTrigCount.Text = origin.ToString();
                    return;
                }
            }

            // Writing and notifying only on change keeps a repeated commit of the same number
            // (Enter, then focus loss) from raising a second event.
            if (origin != v)
            {
                this.m_InstrumentManage.SetTrigCount(v);
                this.OnParamChangedEvent(ParamChangedType.StoreRuleTriggerChanged, sender as FrameworkElement);
            }
        }
        #endregion

        #region 方法  cbIsMoreTrig_Click
        /// <summary>
        /// 是否允许多次触发
        /// </summary>
        private void cbIsMoreTrig_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value requires the check box to be checked or unchecked, not null.
            bool bChecked = cbIsMoreTrig.IsChecked.Value;
            // Compares with the flag field in m_SoftSampleParam and writes through
            // SetAllowMultiTrig, so only a real change raises the event.
            if (m_InstrumentManage.m_SoftSampleParam.m_bAllowMultiTrig != bChecked)
            {
                m_InstrumentManage.SetAllowMultiTrig(bChecked);
                this.OnParamChangedEvent(ParamChangedType.StoreRuleTriggerChanged, sender as FrameworkElement);
            }
        }
        #endregion
                
        #region 方法 tbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// Textbox回车键
        /// </summary>
        private void tbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key filter runs first, so any key outside FloatGreaterZeroNumKeys is swallowed,
            // and Return reaches the commit branch only if that set contains it.
            if (!FenbeVel.NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return)
            {
                tbTrigCount_LostFocus(sender, null);
                // Marking Return handled stops it from going on to the text box after the commit.
                e.Handled = true;
            }
        }
        #endregion

        #region 方法  Refresh()
        /// <summary>
        /// 刷新
        /// </summary>
        public override void Refresh()
        {
            // Handlers are detached while the values are loaded and attached again at the end, so
            // repeated Refresh calls leave each handler attached once.
            RemoveEvent();
            this.cbIsMoreTrig.IsChecked = m_InstrumentManage.IsAllowMultiTrig();
            this.tbTrigCount.Text = m_InstrumentManage.GetTrigCount().ToString();
            if(Is5916L())
            {
                // The hint text is set only on a 5916L; on other instruments the box keeps
                // whatever text it had.
                tbTipInfo.Text = ObdeVio.MultiLanguage.GetText(1820);//这里限定创建板卡时设置的“停止次数（采集卡存储个数）”为1~8
            }
            AddEvent();
        }
        #endregion

        #region 方法  Dispose()
        /// <summary>
        ///  Dispose()
        /// </summary>
        public override void Dispose()
        {
            RemoveEvent();
        }
        #endregion

        #region 方法  GetVisibility()
        /// <summary>
        /// Visibility
        /// </summary>
        public override bool GetVisibility()
        {
            // IsTTLContinue hides the control outright. For store types 0 and 1 the start store
            // type decides: 0 needs sample mode 1, 1 and 6 are always visible, and 3 needs any
            // sample mode other than 3. Type 2 needs stop store type 2, a cyclic start trigger and
            // stop time type 1.
            if (IsTTLContinue)
            {
                return false;
            }
            bool b = false;
            int nTeamId = GetCurrentTeamId();
            int StoreType = m_InstrumentManage.GetStoreType();
            switch (StoreType)
            {
                case 0:
                case 1:
                    {
                        //情况1：
                        int startstore = m_InstrumentManage.GetStartStoreType(nTeamId);
                        switch (startstore)
                        {
                            case 0://手动触发
                                {
                                    if (m_HardWareCtrl.GetSampleMode() == 1)
                                    {
                                        b = true;
                                    }
                                    break;
                                }
                            case 1://立即触发
                                b = true;
                                break;
                            // 5917N
                            case 3:
                                if (m_HardWareCtrl.GetSampleMode() != 3)
                                {
                                    b = true;
                                }
                                break;
                            case 2://条件触发
                                {
                                    int stoptype = m_InstrumentManage.GetStopStoreType();
                                    if (stoptype == 2
                                        && m_InstrumentManage.IsStartStoreCycTrig()
                                        && m_InstrumentManage.GetStopStoreTimeType() == 1)
                                    {
                                        b = true;
                                    }
                                    break;
                                }
                            case 6://多功能
                                b = true;
                                break;
                        }
                        break;
                    }
                // Store type 3 is visible for stop store type 2 or 5, type 4 is hidden and type 7
                // is visible. Any other store type leaves b false.
                case 3:
                    {
                        if (m_InstrumentManage.GetStopStoreType() == 2
                            || m_InstrumentManage.GetStopStoreType() == 5)
                        {
                            b = true;
                        }
                        break;
                    }
                case 4://FIFO 立即采集
                    {
                        b = false;
                        break;
                    }
                case 7:
                    {
                        b = true;
                        break;
                    }
            }
            // High sample frequency overrides every case above and hides the control.
            if (m_InstrumentManage.GetSampleParam().m_IsUseHighSampleFreq)
            {
                b = false;
            }
            return b;
        }
        #endregion
    }
}
