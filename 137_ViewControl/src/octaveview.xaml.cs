/*
 * A WPF parameter panel for an octave-band chart: it copies settings from the bound OctaveControl
 * into combo boxes, radio buttons and text fields, and writes user edits back to that control.
 * SetChat binds the chart and control, then calls ReloadParam, which detaches every handler, fills
 * the widgets, and reattaches the handlers, so that filling the widgets in code does not fire
 * edits back into the control. When the view-sync checkbox is checked, most handlers apply the
 * same change to each control in the parent's Controls that has the same chart type and set that
 * chart's m_bSendSyncView to false. Otherwise only the bound control changes. The four band
 * widgets (octave type, weight, start and end frequency) are refilled through ReInitOctave, with
 * their own handler set removed during the refill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Display;
using Algorithm;
using FenbeVel;

namespace ViewControl
{
    /// <summary>
    /// octaveview.xaml 的交互逻辑
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class OctaveView : UserControl, IParamControl
    {
        /// <summary>
        /// Chart handed in by SetChat; the same object is passed on to pcUtil and commonCurStat.
        /// </summary>
        Chat chat;
        /// <summary>
        /// Bound control, null until SetChat runs. It is assigned with an `as` cast, so a control
        /// of another type leaves it null, and ReloadParam then skips loading widget values.
        /// </summary>
        OctaveControl octControl;
        /// <summary>
        /// Created once, on the first SetChat, and reused afterwards. DeleteEvents treats a null
        /// value as meaning that no handlers have been attached yet.
        /// </summary>
        ParamControlUtil pcUtil;
        /// <summary>
        /// Centre-frequency tables indexed by the integer value of the octave type. InitOctave
        /// reads data[(int)GetOctaveType()], so the order of the Add calls in the constructor
        /// decides which table each type gets.
        /// </summary>
        List<double[]> data = new List<double[]>();
        /// <summary>
        /// Overlap percentages picked by combo index, for example index 2 gives 50. Any index
        /// outside 0..3 falls back to entry 0.
        /// </summary>
        int[] Overlap = new int[] { 0, 25, 50, 75 };
        /// <summary>
        /// Holds the delegate used to marshal SetAvgCount onto the UI thread.
        /// </summary>
        avgHandler avgChanged;

        /// <summary>
        /// Builds the five frequency tables in octave-type order. Only the five types 0 to 4 have a
        /// table.
        /// </summary>
        public OctaveView()
        {
            InitializeComponent();
            data.Add(ConstOctaveDefine.m_dbShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq);
        }

        #region 用户操作

        //关闭控件
        public void DisposeControl()
        {
            DeleteEvents();
        }

        //平均次数改变触发
        private void AvgCountChanged(object sender, EventArgs e)
        {
            // The average-count event can be raised off the UI thread. WPF controls may only be
            // touched from their own dispatcher thread, so in that case the update is queued
            // asynchronously with BeginInvoke instead of being run directly.
            if (!runAvgCount.Dispatcher.CheckAccess())
            {
                avgChanged = new avgHandler(SetAvgCount);
                runAvgCount.Dispatcher.BeginInvoke(avgChanged);
            }
            else
            {
                SetAvgCount();
            }
        }
        private void SetAvgCount()
        {
            // Reads the count at the moment this runs, not when the event fired. A queued update
            // therefore shows the latest value.
            runAvgCount.Text = octControl.GetAverageCount().ToString();
        }

        //重新加载数据
        private void ReloadParam()
        {
            if (octControl != null)
            {
                // Removing before adding keeps exactly one subscription, however many times
                // ReloadParam runs, because delegate removal matches on target and method.
                octControl.EventAverageCountChanged -= new EventHandler<EventArgs>(AvgCountChanged);
                octControl.EventAverageCountChanged += new EventHandler<EventArgs>(AvgCountChanged);
                // Handlers are detached before the widgets are set, so the SelectedIndex, Text and
                // IsChecked assignments below do not call back into the control. AddEvents at the
                // end restores them.
                DeleteEvents();

                commonSetup.ReloadParam();
                commonCurStat.SetCurStatTypes();
                pcUtil.SetYAxisType(cmb_YType);
                pcUtil.SetXDotLen(nr_XDotLen);
                pcUtil.SetYDotLen(nr_YDotLen);
                pcUtil.SetdB(nbdB);
                pcUtil.SetDBRefMeterage(cmbDBRefMeterage);
                pcUtil.SetDBEnable(cmbDBRefMeterage, nbdB);
                // Shows or hides the dB reference area according to the Y-axis type just loaded.
                pcUtil.SetDbVisibility(cmb_YType.SelectedIndex, dbGrid, tbDbTitle);
                rbAvg.IsChecked = octControl.GetCalAverage();
                rbReal.IsChecked = !rbAvg.IsChecked;

                // The enum value is used as an item index only if it is in range. For example, a
                // value of 12 with 11 items leaves the previous selection in place.
                int tempValue = (int)octControl.m_AlgParam.m_WeightType;
                if (tempValue < uiWeightType.Items.Count)
                {
                    uiWeightType.SelectedIndex = tempValue;
                }
                tempValue = (int)octControl.m_AlgParam.m_OctaveType;
                if (tempValue < uiOctaveType.Items.Count)
                {
                    uiOctaveType.SelectedIndex = tempValue;
                }
                // The overlap is shown as text, so values typed earlier that match no item still
                // display.
                cmbx_Overlap.Text = octControl.GetOverLap().ToString();
                tempValue = (int)octControl.GetWindowType();
                // Guards against an empty window list as well as an out-of-range enum value.
                if (uiWintype.HasItems && tempValue < uiWintype.Items.Count)
                {
                    uiWintype.SelectedIndex = tempValue;
                }

                //switch method 型数据
                Algorithm.AVERAGE_TYPE averagetype = octControl.GetAverageType();
                // Hides the exponent field first; only the exponential branch shows it again.
                // Average types not listed here leave the radio buttons as they were.
                IsVisibleExpvalue(false);
                if (averagetype == AVERAGE_TYPE.LINE_AVERAGE_SOUND_PRESSURE)
                {
                    rbline.IsChecked = true;
                }
                else if (averagetype == AVERAGE_TYPE.EXPONENTIAL_AVERAGE_SOUND_PRESSURE)
                {
                    IsVisibleExpvalue(true);
                    rbexponext.IsChecked = true;
                }
                else if (averagetype == AVERAGE_TYPE.MAX_SOUND_PRESSURE)
                {
                    rbMaxValue.IsChecked = true;
                }
            }
            // Runs even when octControl is null; InitOctave then returns at once.
            InitOctave();
            AddEvents();
        }

        /// <summary>
        /// The seven items toggled here are offered only for third-octave analysis. Collapsed also
        /// removes them from the dropdown's layout.
        /// </summary>
        private void IsThirdOctave(bool flag)
        {
            cbiwk.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            cbiwd.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            cbiwf.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            cbiwc.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            cbiwe.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            cbiwj.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
            cbiwm.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
        }

        //删除事件
        public void DeleteEvents()
        {
            // Before SetChat has created pcUtil, nothing has been attached, and the pcUtil-bound
            // delegates below could not be built.
            if (null == pcUtil)
            {
                return;
            }
            commonSetup.DeleteEvents();
            commonCurStat.DeleteEvents();
            cmb_YType.SelectionChanged -= new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            nr_XDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
            nr_YDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            nbdB.ValueChanged -= new RoutedEventHandler(pcUtil.dB_ValueChanged);
            cmbDBRefMeterage.SelectionChanged -= new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            cmbx_Overlap.SelectionChanged -= new SelectionChangedEventHandler(cmbx_Overlap_SelectionChanged);
            cmbx_Overlap.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            cmbx_Overlap.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
            uiWintype.SelectionChanged -= new SelectionChangedEventHandler(uiWintype_SelectionChanged);
            txtExponeValue.TextChanged -= new TextChangedEventHandler(txtExponeValue_TextChanged);
            rbline.Checked -= new RoutedEventHandler(rbline_Checked);
            rbMaxValue.Checked -= new RoutedEventHandler(rbMaxValue_Checked);
            rbexponext.Checked -= new RoutedEventHandler(rbexponext_Checked);
            rbAvg.Click -= new RoutedEventHandler(rbAvg_Checked);
            rbReal.Click -= new RoutedEventHandler(rbReal_Checked);

            // The band-widget handlers form a separate set, so they are removed here as well.
            DeleteOctaveEvents();
        }

        //参考值改变触发，参考值1和参考值2的值，与当前选择的refmeter有关
        private void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Recomputes the dB value and unit shown for the newly chosen reference.
            pcUtil.ChangeDBRefMeterage(cmbDBRefMeterage, nbdB, tbdBUnit);
        }

        private void IsVisibleExpvalue(bool flag)
        {
            // Hidden keeps the field's space in the layout, so neighbouring controls do not move
            // when the average type changes.
            spExponeValue.Visibility = flag ? Visibility.Visible : Visibility.Hidden;
        }

        #region 频程个数，起始频率，结束频率，权衡事件

        //增加事件
        private void AddOctaveEvents()
        {
            // Kept apart from AddEvents so that ReInitOctave can refill only these four combos
            // without firing their handlers.
            uiOctaveType.SelectionChanged += new SelectionChangedEventHandler(uiOctaveType_SelectionChanged);
            uiWeightType.SelectionChanged += new SelectionChangedEventHandler(uicmbjiaquan_SelectionChanged);
            uiStartWidth.SelectionChanged += new SelectionChangedEventHandler(uiStartWidth_SelectionChanged);
            uiEndWidth.SelectionChanged += new SelectionChangedEventHandler(uiEndWidth_SelectionChanged);
        }

        //删除事件
        private void DeleteOctaveEvents()
        {
            uiEndWidth.SelectionChanged -= new SelectionChangedEventHandler(uiEndWidth_SelectionChanged);
            uiStartWidth.SelectionChanged -= new SelectionChangedEventHandler(uiStartWidth_SelectionChanged);
            uiWeightType.SelectionChanged -= new SelectionChangedEventHandler(uicmbjiaquan_SelectionChanged);
            uiOctaveType.SelectionChanged -= new SelectionChangedEventHandler(uiOctaveType_SelectionChanged);
        }

        /// <summary>
        /// Mirror of DeleteEvents. A handler added here needs a matching removal there, or each
        /// ReloadParam would stack a duplicate subscription.
        /// </summary>
        public void AddEvents()
        {
            commonSetup.AddEvents();
            commonCurStat.AddEvents();

            cmb_YType.SelectionChanged += new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            nr_XDotLen.ValueChanged += new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
            nr_YDotLen.ValueChanged += new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            nbdB.ValueChanged += new RoutedEventHandler(pcUtil.dB_ValueChanged);
            cmbDBRefMeterage.SelectionChanged += new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            cmbx_Overlap.SelectionChanged += new SelectionChangedEventHandler(cmbx_Overlap_SelectionChanged);
            cmbx_Overlap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            cmbx_Overlap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            uiWintype.SelectionChanged += new SelectionChangedEventHandler(uiWintype_SelectionChanged);
            txtExponeValue.TextChanged += new TextChangedEventHandler(txtExponeValue_TextChanged);
            rbline.Checked += new RoutedEventHandler(rbline_Checked);
            rbMaxValue.Checked += new RoutedEventHandler(rbMaxValue_Checked);
            rbexponext.Checked += new RoutedEventHandler(rbexponext_Checked);
            rbAvg.Click += new RoutedEventHandler(rbAvg_Checked);
            rbReal.Click += new RoutedEventHandler(rbReal_Checked);

            AddOctaveEvents();
        }

        //Foucus发生 
        private void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = cmbx_Overlap.Text;
            int value = 0;
            // Accepts integers from 0 to 99 inclusive. Empty text, non-numeric text or an
            // out-of-range value such as "120" restores the control's current overlap; "30" passes
            // on to the next check.
            if (String.IsNullOrEmpty(str) || !int.TryParse(str, out value) || value < 0 || value > 99)
            {
                cmbx_Overlap.Text = octControl.GetOverLap().ToString();
                return;
            }
            // Skips the write, and the sync loop, when the value has not changed.
            if (octControl.GetOverLap() == value)
                return;

            SetOverLap(value);
        }

        //OverLap 按键触发
        private void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed overlap in the same way as leaving the field.
            if (e.Key == Key.Return)
            {
                cmbOverlap_LostFocus(sender, e);
            }
        }

        private void YAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (pcUtil != null)
            {
                // Lets pcUtil handle the axis change, then shows or hides the dB area for the new
                // Y type.
                pcUtil.YAxisType_SelectionChanged(sender, e);
                pcUtil.SetDbVisibility(cmb_YType.SelectedIndex, dbGrid, tbDbTitle);
            }
        }

        private void txtExponeValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            float fValue;
            // Non-numeric text is replaced by the control's current value. Setting Text raises
            // TextChanged again, and that second pass parses the restored text and applies it.
            if (!float.TryParse(txtExponeValue.Text, out fValue))
            {
                txtExponeValue.Text = octControl.GetExpValue().ToString();
            }
            else if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    // Only charts of the same chart type are synced, which is what makes the
                    // OctaveControl cast on the next line apply.
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetExpValue(fValue);
                        // Also reached for the bound chart itself, since it sits in the same
                        // parent list.
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetExpValue(fValue);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        //权衡类型选择触发
        private void uicmbjiaquan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetWeightType(uiWeightType.SelectedIndex);
                        o.GetChat().m_bSendSyncView = false; ;
                    }
                }
            }
            else
            {
                octControl.SetWeightType(uiWeightType.SelectedIndex);
            }
            // For third-octave analysis, the weight choice also resets the band range. This reset
            // is applied to the bound control only, even in sync mode.
            if (octControl.GetOctaveType() == OCTAVE_TYPE.THIRD_OCTAVE)
            {
                ThirdOctaveSetDefaultFreq();
            }
            // Refills the start and end lists and the selections from the control, so the widgets
            // show the range the control now holds.
            ReInitOctave();
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        private void cmbx_Overlap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectIndex = cmbx_Overlap.SelectedIndex;
            // SelectedIndex is -1 when the typed text matches no item; that case is left to the
            // LostFocus and Enter path.
            if (selectIndex == -1)
            {
                return;
            }
            if (selectIndex >= Overlap.Length)
            {
                // An index past the table maps to entry 0, which is 0 percent.
                selectIndex = 0;
            }
            SetOverLap(Overlap[selectIndex]);

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// Shared by the typed path (LostFocus and Enter) and the selected path, so both follow the
        /// sync rule the same way.
        /// </summary>
        private void SetOverLap(int overlap)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetOverlap(overlap);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetOverlap(overlap);
            }
        }

        /// <summary>
        /// Maximum hold does not use the exponent field, so the field is hidden.
        /// </summary>
        private void rbMaxValue_Checked(object sender, RoutedEventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetAverageType(AVERAGE_TYPE.MAX_SOUND_PRESSURE);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetAverageType(AVERAGE_TYPE.MAX_SOUND_PRESSURE);
            }
            IsVisibleExpvalue(false);

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// Exponential averaging needs the exponent value, so the field is shown.
        /// </summary>
        private void rbexponext_Checked(object sender, RoutedEventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {

                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetAverageType(AVERAGE_TYPE.EXPONENTIAL_AVERAGE_SOUND_PRESSURE);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetAverageType(AVERAGE_TYPE.EXPONENTIAL_AVERAGE_SOUND_PRESSURE);
            }
            IsVisibleExpvalue(true);

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// Linear averaging does not use the exponent field, so the field is hidden.
        /// </summary>
        private void rbline_Checked(object sender, RoutedEventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetAverageType(AVERAGE_TYPE.LINE_AVERAGE_SOUND_PRESSURE);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetAverageType(AVERAGE_TYPE.LINE_AVERAGE_SOUND_PRESSURE);
            }
            IsVisibleExpvalue(false);

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        //窗类型选择触发
        private void uiWintype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is cast straight to WIN_TYPE, so the order of the items must follow
            // the enum numbering.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetWindowType((WIN_TYPE)uiWintype.SelectedIndex);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetWindowType((WIN_TYPE)uiWintype.SelectedIndex);
            }
            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        //初始化开始结束事件
        private void InitOctave()
        {
            if (octControl == null)
            {
                return;
            }
            // Used as an index into data, so it must lie between 0 and 4.
            int octaveType = (int)octControl.GetOctaveType();
            int lowIndex = octControl.m_AlgParam.m_OctaveLowIndex;
            int highIndex = octControl.m_AlgParam.m_OctaveHighIndex;

            if (octControl.GetOctaveType() == OCTAVE_TYPE.THIRD_OCTAVE)
            {
                IsThirdOctave(true);
            }
            else
            {
                IsThirdOctave(false);
            }

            // Each list is cleared and refilled with the whole frequency table for the current
            // type. Item positions then equal the control's low and high band indices.
            uiEndWidth.Items.Clear();
            WpfExtFun.SetRange<double>(uiEndWidth.Items, data[octaveType], 0, data[octaveType].Length);
            uiEndWidth.SelectedIndex = highIndex;

            uiStartWidth.Items.Clear();
            WpfExtFun.SetRange<double>(uiStartWidth.Items, data[octaveType], 0, data[octaveType].Length);
            uiStartWidth.SelectedIndex = lowIndex;

            // Shows the octave and weight selections again, then writes the control's start and
            // end frequencies as the visible text of the two range combos.
            uiOctaveType.SelectedIndex = (int)octControl.GetOctaveType();
            uiWeightType.SelectedIndex = octControl.GetWeightType();
            uiStartWidth.Text = octControl.GetStartFreq().ToString();
            uiEndWidth.Text = octControl.GetEndFreq().ToString();
        }

        //重新初始化开始结束事件
        private void ReInitOctave()
        {
            // This is called from inside these same handlers. Detaching first stops the refill's
            // selection changes from re-entering them.
            DeleteOctaveEvents();
            InitOctave();
            AddOctaveEvents();
        }

        //终止点参数改变触发
        private void uiEndWidth_SelectionChanged(object sender, EventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetEndFreqIndex(uiEndWidth.SelectedIndex);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                // The new end band is given by its index in the current frequency table.
                octControl.SetEndFreqIndex(uiEndWidth.SelectedIndex);
            }

            // Reloads the lists, so the combos show what the control actually stored.
            ReInitOctave();

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        //起始点参数改变触发
        private void uiStartWidth_SelectionChanged(object sender, EventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetStartFreqIndex(uiStartWidth.SelectedIndex);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                // The new start band is given by its index in the current frequency table.
                octControl.SetStartFreqIndex(uiStartWidth.SelectedIndex);
            }

            ReInitOctave();

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        //频程个数选择触发
        private void uiOctaveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new octave type makes InitOctave pick a different frequency table, so ReInitOctave
            // below rebuilds both range lists.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetOctaveType(uiOctaveType.SelectedIndex);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetOctaveType(uiOctaveType.SelectedIndex);
            }

            ReInitOctave();

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        //选中三倍频程频率时，设置默认频率值
        private void ThirdOctaveSetDefaultFreq()
        {
            // Weight 7 sets bands 0 to 23, and weights 5, 6, 8, 9 and 10 set bands 7 to 43. Any
            // other weight leaves the range unchanged.
            if (octControl.GetWeightType() == 7)
            {
                octControl.SetStartFreqIndex(0);
                octControl.SetEndFreqIndex(23);
            }
            else if (octControl.GetWeightType() == 6)
            {
                octControl.SetStartFreqIndex(7);
                octControl.SetEndFreqIndex(43);
            }
            else if (octControl.GetWeightType() == 8)
            {
                octControl.SetStartFreqIndex(7);
                octControl.SetEndFreqIndex(43);
            }
            else if (octControl.GetWeightType() == 5)
            {
                octControl.SetStartFreqIndex(7);
                octControl.SetEndFreqIndex(43);
            }
            else if (octControl.GetWeightType() == 9)
            {
                octControl.SetStartFreqIndex(7);
                octControl.SetEndFreqIndex(43);
            }
            else if (octControl.GetWeightType() == 10)
            {
                octControl.SetStartFreqIndex(7);
                octControl.SetEndFreqIndex(43);
            }
        }

        //平均 选择触发
        private void rbAvg_Checked(object sender, RoutedEventArgs e)
        {
            // Attached to Click rather than Checked, so it runs only on user clicks, and it passes
            // along the button's resulting checked state.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls)
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetCalAverage(rbAvg.IsChecked.Value);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetCalAverage(rbAvg.IsChecked.Value);
            }
            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// The inverse of rbAvg: checking "real" turns averaging off.
        /// </summary>
        private void rbReal_Checked(object sender, RoutedEventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                //简单做个所有Chart同步
                foreach (CommonControl o in octControl.Parent.Controls.Cast<CommonControl>())
                {
                    if (o.GetChartType() != octControl.GetChartType())
                    {
                        continue;
                    }
                    else
                    {
                        (o as OctaveControl).SetCalAverage(!rbReal.IsChecked.Value);
                        o.GetChat().m_bSendSyncView = false; ;
                    }

                }
            }
            else
            {
                octControl.SetCalAverage(!rbReal.IsChecked.Value);
            }

            if (null != pcUtil)
            {
                pcUtil.BaseControlFocus();
            }
        }

        #endregion
        #endregion

        #region IParamControl 成员

        /// <summary>
        /// The panel itself is the parameter control the host shows.
        /// </summary>
        public UserControl GetParamControl()
        {
            return this;
        }

        public void AddChildControl(UserControl control)
        {
            //OctaveView Right Control does not have child control
        }

        public void ResetParam()
        {
            ReloadParam();
        }

        /// <summary>
        /// Order matters here: pcUtil must exist and octControl must be set before ReloadParam
        /// reads from them, and commonSetup must share the same pcUtil instance.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            commonCurStat.SetChat(chat);
            octControl = control as OctaveControl;
            commonSetup.ParamCtrlUtil = pcUtil;

            ReloadParam();
        }

        /// <summary>
        /// The sync checkbox belongs to commonSetup, and every sync branch in this class reads it.
        /// </summary>
        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }

        #endregion
        /// <summary>
        /// Signature with no parameters, matching SetAvgCount for dispatcher invocation.
        /// </summary>
        private delegate void avgHandler();
    }

}
