/*
 * Edits the stop-trigger value and its unit for the multi-function start trigger. Both are read
 * from and written to the cyclic stop store entry of m_StopStoreParam, for the current team's
 * condition and base type 6. Refresh loads the text and unit with handlers detached. The text box
 * commits on focus loss or Enter, and the unit list converts the stored value type using the
 * current sample frequency. Each change raises its own ParamChanged event only when the value
 * differs.
 */
#region 公共类库
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;
using Channel;
using FenbeVel;
#endregion

namespace ParamCommonControl.StopTrig
{
    /// <summary>
    /// 停止触发方式（多功能的 参数显示）
    /// 时间的下拉状态，位移、采样点数、速度等下拉状态
    /// </summary>
    public partial class MultiFunctionTimeTrig : IParamView
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MultiFunctionTimeTrig()
        {
            InitializeComponent();
            ValidateBinding();
        }
        #endregion

        #region 方法 ValidateBinding()
        /// <summary>
        /// 验证绑定
        /// </summary>
        private void ValidateBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(tbRelative, "StopCycleCount");
        }
        #endregion

        #region 方法 AddEvent()
        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            tbRelative.PreviewKeyDown += new KeyEventHandler(tbTextBox_PreviewKeyDown);
            this.tbRelative.LostFocus += new RoutedEventHandler(tbRelative_LostFocus);
            this.cmbStopUnit.SelectionChanged += new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }
        #endregion

        #region 方法 RemoveEvent()
        /// <summary>
        /// 移除事件
        /// </summary>
        private void RemoveEvent()
        {
            tbRelative.PreviewKeyDown -= new KeyEventHandler(tbTextBox_PreviewKeyDown);
            this.tbRelative.LostFocus -= new RoutedEventHandler(tbRelative_LostFocus);
            this.cmbStopUnit.SelectionChanged -= new SelectionChangedEventHandler(cmbUnit_SelectionChanged);
        }
        #endregion

 
        #region 方法 tbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// Textbox回车键
        /// </summary>
        private void tbTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return)
            {
                // Enter commits through tbRelative_LostFocus; the sender is still tbRelative, so
                // the same validation check applies.
                tbRelative_LostFocus(sender, null);
                e.Handled = true;
            }
        }
        #endregion

        #region 方法 tbRelative_LostFocus(object sender, RoutedEventArgs e)
        /// <summary>
        /// 多触发延时
        /// </summary>
        private void tbRelative_LostFocus(object sender, RoutedEventArgs e)
        {
            int nTeamId = GetCurrentTeamId();
            // Base type 6 selects the entry that every read and write in this view uses; Refresh,
            // this handler and cmbUnit_SelectionChanged must agree on it.
            int base_type = 6;
            TextBox tb = sender as TextBox;
            EndStoreParam param = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            // Input that fails the text box's binding validation is replaced by the stored value
            // instead of being written.
            if (Validation.GetErrors(tb).Count > 0)
            {                
                    tb.Text = param.GetCycStopStoreParamValue(param.GetTeamCondition( nTeamId),base_type ).ToString();
                    return;                
            }

            // The text is trimmed before conversion with ObdeVio.ExtFun.ToFloat.
            float v = ObdeVio.ExtFun.ToFloat(tbRelative.Text.Trim());

            float org = param.GetCycStopStoreParamValue(param.GetTeamCondition( nTeamId),base_type);
            // The tolerance of 1e-10 means only a real change is written and announced; retyping
            // "5" over a stored 5 raises nothing.
            if (Math.Abs(org - v) > 0.0000000001)
            {
                param.SetCycStopStoreValue(param.GetTeamCondition( nTeamId),base_type, v);

                this.OnParamChangedEvent(ParamChangedType.StopIntervalTrigValueChanged, sender as FrameworkElement);
            }
        }
        #endregion


        #region 方法 cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        /// <summary>
        /// Index changed
        /// </summary>
        private void cmbUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nTeamId = GetCurrentTeamId();
            ComboBox cmb = sender as ComboBox;
            int v = cmb.SelectedIndex;

            // 1000 is only a starting value; both branches replace it. Grouping uses the largest
            // sample frequency across teams; otherwise the single sample frequency is used.
            float SampleFreq = 1000;
            if (m_HardWareCtrl.IsUseGrouping())
            {
                SampleFreq = m_InstrumentManage.GetAllTeamMaxSampleFreq();
            }
            else
            {
                SampleFreq = m_InstrumentManage.GetSampleFreq();
            }

            EndStoreParam param = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            int base_type = 6;
            int ot = param.GetValueType(param.GetTeamCondition( nTeamId), base_type);
            // The combo index is used directly as the value type, so the list order must match the
            // type numbering; an unchanged index writes nothing.
            if (ot != v)
            {
                m_InstrumentManage.SetStopStoreDataType(nTeamId, base_type,v, SampleFreq);
                this.OnParamChangedEvent(ParamChangedType.StopIntervalTrigTimeTypeChanged, sender as FrameworkElement);
            }
        }
        #endregion
        
        #region 方法  Refresh()
        /// <summary>
        /// 刷新
        /// </summary>
        public override void Refresh()
        {            
            int nTeamId = GetCurrentTeamId();
            EndStoreParam StopStoreParam = m_InstrumentManage.m_SoftSampleParam.m_StopStoreParam;
            // Handlers are detached while loading because setting SelectedIndex raises
            // SelectionChanged, so the load does not run cmbUnit_SelectionChanged.
            RemoveEvent();
            int base_type = 6;
            this.tbRelative.Text = StopStoreParam.GetCycStopStoreParamValue( StopStoreParam.GetTeamCondition(nTeamId),base_type).ToString();
            this.cmbStopUnit.SelectedIndex = StopStoreParam.GetValueType(StopStoreParam.GetTeamCondition( nTeamId),base_type);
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
        ///  GetVisibility()
        /// </summary>
        public override bool GetVisibility()
        {
            if (IsTTLContinue)
            {
                return false;
            }
            //先完成停止触发方式
            int nTeamId = GetCurrentTeamId();
            // Store type 2 returns false before any trigger type is checked.
            if (m_InstrumentManage.GetStoreType() == 2)//连续存储 
            {
                return false;
            }
            // All three must hold: start store type 6, stop store type 2 and the static
            // IsLastTimeTrig flag of MultiFunctionTrig. IsTTLContinue has already returned false
            // above.
            if (m_InstrumentManage.GetStartStoreType(nTeamId) == 6
                && m_InstrumentManage.GetStopStoreType() == 2
                && ParamCommonControl.StartTrig.MultiFunctionTrig.IsLastTimeTrig)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
