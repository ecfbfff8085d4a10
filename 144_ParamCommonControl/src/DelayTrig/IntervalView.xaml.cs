/*
 * Shows the cyclic sample tasks of m_SoftSampleParam as rows in a grid and lets the user add,
 * remove and edit them. Refresh rebuilds TrigInfos from m_lstCycSample, and Add and Remove change
 * the task list and the row collection together. The text box handlers write validated numbers
 * into the row each box is bound to. Rows are numbered from 2, and GetVisibility decides when the
 * panel applies from the store type, the start and stop store types and the multi-function
 * trigger's last-time flag.
 */
#region 公共类库
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Channel;
using System.Collections.ObjectModel;
#endregion


namespace ParamCommonControl.DelayTrig
{
    /// <summary>
    /// 时间间隔参数控件【综合型】
    /// </summary>
    public partial class IntervalView : IParamView,IAddRmoveButton
    {
        #region 变量
        /// <summary>
        /// 触发数值设定：时间间隔,显示项目
        /// </summary>
        private ObservableCollection<TrigInfo> TrigInfos;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public IntervalView()
        {
            InitializeComponent();
            // The collection is created once and reused; Refresh clears it rather than replacing
            // it, so the grid's ItemsSource keeps pointing at the same instance.
            TrigInfos = new ObservableCollection<TrigInfo>();
        }
        #endregion

        #region 方法 Refresh()
        /// <summary>
        /// 刷新控件
        /// </summary>
        public override void Refresh()
        {
            // Clearing drops rows only, not tasks. The rows are rebuilt from m_lstCycSample in
            // list order, so row order matches task order.
            TrigInfos.Clear();
            for (int j = 0; j < m_InstrumentManage.m_SoftSampleParam.m_lstCycSample.Count; j++)
            {
                CycleSampleTask cycleSampleTask = m_InstrumentManage.m_SoftSampleParam.m_lstCycSample[j];
                TrigInfo ti = new TrigInfo();
                // Each row is filled with IsInit held true and released only after the task,
                // duration, relative time and trigger count are copied. Add uses the same bracket,
                // so keep the two in step.
                ti.IsInit = true;
                ti.m_GroupChannelManage = this.m_InstrumentManage;
                // Count + 2 gives the first row Index 2, then 3, 4 and so on, the same numbers
                // SetIndex assigns.
                ti.Index = TrigInfos.Count + 2;
                ti.m_CycleSampleTask = cycleSampleTask;
                ti.Duration = cycleSampleTask.m_fltCycValue;
                ti.RelativeTime = cycleSampleTask.m_fltTime;
                ti.TrigCount = cycleSampleTask.m_nTrigCount;
                ti.IsInit = false;
                TrigInfos.Add(ti);
            }
            defineIntervalDataGrid.ItemsSource = TrigInfos;
        }
        #endregion

        #region 添加项目 Add
        /// <summary>
        /// /添加
        /// </summary>
        public void Add(FrameworkElement element)
        {
            // The task is created in the parameter model first, and the row copies its default
            // values, so the grid shows what the model holds.
            CycleSampleTask cycleSampleTask = m_InstrumentManage.m_SoftSampleParam.AddCycleSampleTask();
            TrigInfo ti = new TrigInfo();
            ti.IsInit = true;
            ti.m_GroupChannelManage = this.m_InstrumentManage;
            ti.Index = TrigInfos.Count + 2;
            ti.m_CycleSampleTask = cycleSampleTask;
            ti.Duration = cycleSampleTask.m_fltCycValue;
            ti.RelativeTime = cycleSampleTask.m_fltTime;
            ti.TrigCount = cycleSampleTask.m_nTrigCount;
            ti.IsInit = false;
            TrigInfos.Add(ti);
            // The new row already received Count + 2; renumbering here keeps every row consecutive
            // even if earlier numbers drifted.
            SetIndex();
            defineIntervalDataGrid.ScrollIntoView(ti);
        }
        #endregion

        #region 移除项目 Remove
        /// <summary>
        /// 移除
        /// </summary>
        public void Remove(FrameworkElement element)
        {
            ///先获取里面的值
            object ob = defineIntervalDataGrid.SelectedItem;
            // With nothing selected, or a selection that is not a TrigInfo, neither the model nor
            // the grid changes.
            if (ob == null)
            {
                return;
            }
            if (!(ob is TrigInfo))
            {
                return;
            }

            TrigInfo ti = ob as TrigInfo;
            if (ti.m_CycleSampleTask != null)
            {
                // The task is removed from the model before its row disappears; a row without a
                // task is just dropped from the grid.
                m_InstrumentManage.m_SoftSampleParam.RemoveCycleSampleTask(ti.m_CycleSampleTask);
            }
            TrigInfos.Remove(ti);
            // Renumbering closes the gap: removing Index 3 from rows 2, 3, 4 leaves 2, 3.
            SetIndex();
            if (TrigInfos.Count >= 1)
            {
                // Selects the last row after removal so a following Remove has a target; with no
                // rows left, the selection is not touched.
                defineIntervalDataGrid.SelectedIndex = TrigInfos.Count - 1;
            }
        }
        #endregion

        #region 是否可添加 IsAddEnable()
        /// <summary>
        /// 是否可添加
        /// </summary>
        public bool IsAddEnable()
        {
            return true;
        }
        #endregion

        #region 是否可移除 IsRemoveEnable()
        /// <summary>
        /// 是否可移除
        /// </summary>
        public bool IsRemoveEnable()
        {
            return true;
        }
        #endregion

        #region 方法 SetIndex
        /// <summary>
        /// Set Index
        /// </summary>
        private void SetIndex()
        {
            if (TrigInfos == null || TrigInfos.Count == 0)
            {
                return;
            }

            // Numbering starts at 2 to match Refresh and Add; null entries are skipped and take no
            // number.
            int index = 2;
            foreach (TrigInfo ti in TrigInfos)
            {
                if (ti != null)
                {
                    ti.Index = index;
                    index++;
                }
            }
        }
        #endregion

        #region 方法 durationtxt_KeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// textbox 回车
        /// </summary>
        private void durationtxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits through the LostFocus path; the null event args are never read.
                durationtxt_LostFocus(sender, null);
            }
        }
        #endregion

        #region 方法 durationtxt_LostFocus(object sender, RoutedEventArgs e)
        /// <summary>
        /// 强制焦点前保存数值
        /// </summary>
        private void durationtxt_LostFocus(object sender, RoutedEventArgs e)
        {
            //触发间隔			    
            TextBox txt = sender as TextBox;
            // The sender's DataContext is the row the text box sits in, which is how one handler
            // serves every row of the grid.
            if (txt == null)
            {
                return;
            }
            if (!(txt.DataContext is TrigInfo))
            {
                return;
            }
            float v = 0;
            if (!float.TryParse(txt.Text, out v))
            {
                return;
            }
            // Only values strictly between 0 and 1073741824 are stored; "0" or "-1" leave Duration
            // unchanged.
            if (!(v > 0 && v < 1073741824f))
            {
                return;
            }
            TrigInfo ti = txt.DataContext as TrigInfo;
            ti.Duration = v;
        }
        #endregion

        #region 方法 relativeTimetxt_KeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// textbox 回车
        /// </summary>
        private void relativeTimetxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                relativeTimetxt_LostFocus(sender, null);
            }
        }
        #endregion

        #region 方法 relativeTimetxt_LostFocus(object sender, RoutedEventArgs e)
        /// <summary>
        /// 强制焦点前保存数值
        /// </summary>
        private void relativeTimetxt_LostFocus(object sender, RoutedEventArgs e)
        {
            //预触发量
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            if (!(txt.DataContext is TrigInfo))
            {
                return;
            }
            float v = 0;
            if (!float.TryParse(txt.Text, out v))
            {
                return;
            }
            // Same range as the duration: the relative time must be above 0 and below 1073741824.
            if (!(v > 0 && v < 1073741824f))
            {
                return;
            }
            TrigInfo ti = txt.DataContext as TrigInfo;
            ti.RelativeTime = v;
        }
        #endregion

        #region 方法 trigCounttxt_KeyDown(object sender, KeyEventArgs e)
        /// <summary>
        /// textbox 回车
        /// </summary>
        private void trigCounttxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                trigCounttxt_LostFocus(sender, null);
            }
        }
        #endregion

        #region 方法 trigCounttxt_LostFocus(object sender, RoutedEventArgs e)
        /// <summary>
        /// 强制焦点前保存数值
        /// </summary>
        private void trigCounttxt_LostFocus(object sender, RoutedEventArgs e)
        {
            //触发次数
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }
            if (!(txt.DataContext is TrigInfo))
            {
                return;
            }
            int v = 0;
            if (!int.TryParse(txt.Text, out v))
            {
                return;
            }
            // Accepts 0 up to int.MaxValue - 1; a negative count leaves TrigCount unchanged.
            if (v < 0 || v >= int.MaxValue)
            {
                return;
            }
            TrigInfo ti = txt.DataContext as TrigInfo;
            ti.TrigCount = v;
        }
        #endregion

        #region 设置DataGridSize
        /// <summary>
        /// 设置DataGrid
        /// </summary>
        private void SetIntervalDataGridSize()
        {
            // Scales the grid with the control: at 1024 by 700 it gets 365 by 112, and at 2048 by
            // 1400 it gets 730 by 224. A computed size of 50 or less leaves that dimension
            // untouched.
            double w = this.ActualWidth * 365 / 1024;
            double h = this.ActualHeight * 112 / 700;
            if (w > 50)
            {
                defineIntervalDataGrid.Width = w;
            }
            if (h > 50)
            {
                defineIntervalDataGrid.Height = h;
            }
        }
        #endregion

        #region 方法 Dispose()
        /// <summary>
        ///  Dispose()
        /// </summary>
        public override void Dispose()
        {
        }
        #endregion

        #region 方法 GetVisibility()
        /// <summary>
        /// Hidden whenever IsTTLContinue is set. Otherwise visible only when GetStoreType returns 1
        /// and one of two cases holds: the start store type is 6 and
        /// MultiFunctionTrig.IsLastTimeTrig is set, or the start store type is 2, the stop store
        /// type is 2 and IsStartStoreCycTrig is true. Every other combination returns false.
        /// </summary>
        public override bool GetVisibility()
        {
            if (IsTTLContinue)
            {
                return false;
            }
            bool b = false;
            int nTeamId = GetCurrentTeamId();
            if (m_InstrumentManage.GetStoreType() == 1)//一次存储
            {
                //情况1：
                if (m_InstrumentManage.GetStartStoreType(nTeamId) == 6)
                {
                    // IsLastTimeTrig is a static flag on another control, so this result depends
                    // on state set there, not on this view's model alone.
                    if (ParamCommonControl.StartTrig.MultiFunctionTrig.IsLastTimeTrig)
                    {
                        b = true;
                    }
                }
                else
                {
                    //情况2：
                    if (m_InstrumentManage.GetStartStoreType(nTeamId) == 2)
                    {
                        if (m_InstrumentManage.GetStopStoreType() == 2)
                        {
                            if (m_InstrumentManage.IsStartStoreCycTrig())
                            {
                                b = true;
                            }
                        }
                    }
                }
            }
            return b;
        }
        #endregion
    }
}
