/*
 * Bridges WPF parameter-panel controls and a Display.Chat. Event handlers turn a checkbox, combo
 * box or number roller value into a chat command through SendCmd and then send eBaseControlFocus;
 * Set methods query the chat with one shared QueryCommand and copy the answer from its m_wParam
 * into a control. SetChat must be called first: every chat-dependent method returns early, or
 * returns a default, while ParamChat is null. A static table loaded once from a multilanguage text
 * maps each dB reference name to a default value and a label for the dB controls.
 */
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ViewControl
{
    public class ParamControlUtil
    {
        //消除用需要的基准
        private static Dictionary<string, Tuple<double, string>> m_DicRefMeterageDB;
        static ParamControlUtil()
        {
            m_DicRefMeterageDB = new Dictionary<string, Tuple<double, string>>();

            // The text is a '|'-separated list of entries, each "name,value,text"; an entry
            // "A,1.5,x" maps A to (1.5, "x"). A repeated name makes Add throw.
            string allConfigs = ObdeVio.MultiLanguage.GetText(2204);
            string[] configList = allConfigs.Split('|');
            foreach (string config in configList)
            {
                string[] args = config.Split(',');
                m_DicRefMeterageDB.Add(args[0], new Tuple<double, string>(ObdeVio.ExtFun.ToDouble(args[1]), args[2]));
            }
        }
        
        public Display.Chat ParamChat;
        /// <summary>
        /// One query object is reused by every query, and each query overwrites m_wParam, so an
        /// answer must be read before the next query runs.
        /// </summary>
        private Display.QueryCommand qCmd = new Display.QueryCommand(2);

        public void SetChat(Display.Chat chat)
        {
            ParamChat = chat;
        }

        /// <summary>
        /// 基本控件获得焦点
        /// </summary>
        public void BaseControlFocus()
        {
            if (ParamChat == null) return;
            // Most handlers end by sending this command after their own command.
            ParamChat.SendCmd((int)Display.E_COMMAND_ENUM.eBaseControlFocus);
        }

        public void SyncAttribute_Click(object sender, RoutedEventArgs e)
        {
            BaseControlFocus();
        }

        #region 统计轴

        /// <summary>
        /// 0和1是24位显示标识
        /// 2：折线累加
        /// 3:柱状表示数量
        /// 4-15折线表示各种取值和 峰值区和峰值
        /// 后面是直方图的 16-24
        /// </summary>
        /// <returns></returns>
        public bool[] GetStatInfo()
        {
            // Returns an empty array without a chat; otherwise the answer cast with as, which
            // gives null if it is not a bool array.
            if (ParamChat == null) return new bool[] { };
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetStat);
            return qCmd.m_wParam as bool[];
        }

        #endregion

        #region 布局设置

        #region 布局
        /// <summary>
        /// 是否分离界线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LineDetach_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutLineDetach, sender);
        }

        public void ColumnCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumberRoll_ValueChanged((int)Display.E_COMMAND_ENUM.eLayoutColCount, sender);
        }

        #endregion

        #region 曲线描述

        /// <summary>
        /// 添加坐标轴标题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Caption_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutCaption, sender);
        }
        #endregion

        #region 坐标设置

        public void Discription_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutDiscription, sender);
        }


        #region X坐标

        public void SameXCoord_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutSameXCoord, sender);
        }

        public void XAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox_SelectionChanged((int)Display.E_COMMAND_ENUM.eLayoutXAxisType, sender);
        }


        public void XAxisEditType_Click(object sender, RoutedEventArgs e)
        {
            if (ParamChat == null) return;
            // A RadioButton whose Tag is "1" selects the normal format, and any other tag selects
            // the scientific format.
            ParamChat.SendCmd((int)Display.E_COMMAND_ENUM.eLayoutXAxisFormat, (sender as RadioButton).Tag.ToString() == "1" ? Display.AXISX_FORMAT_TYPE.AXISX_FORMAT_TYPE_NORMAL : Display.AXISX_FORMAT_TYPE.AXISX_FORMAT_TYPE_SCIENCE);
            BaseControlFocus();
        }
        #endregion
        #region Y坐标

        public void SameYCoord_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutSameYCoord, sender);
        }


        public void YAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox_SelectionChanged((int)Display.E_COMMAND_ENUM.eLayoutYAxisType, sender);
        }
        #endregion


        #endregion
        #endregion

        #region 频谱参数
        #region X轴
        public void XCalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ParamChat == null) return;
            // Fmax stays the value sent when no branch below matches.
            Display.CAL_TYPE_X calType = Display.CAL_TYPE_X.eCalX_Fmax;
            ComboBox cmb = sender as ComboBox;
            ComboBoxItem cmbItem = cmb.SelectedItem as ComboBoxItem;
            // The first two positions map by index whatever their Tag; later items map by Tag "2",
            // "3" or "4".
            if (cmb.SelectedIndex == 0)
            {
                calType = Display.CAL_TYPE_X.eCalX_FmaxLine;
            }
            else if (cmb.SelectedIndex == 1)
            {
                calType = Display.CAL_TYPE_X.eCalX_Line;
            }
            else if (cmbItem.Tag.ToString() == "2")
            {
                calType = Display.CAL_TYPE_X.eCalX_ExpSeq;
            }
            else if (cmbItem.Tag.ToString() == "3")
            {
                calType = Display.CAL_TYPE_X.eCalX_BandRatio;
            }
            else if (cmbItem.Tag.ToString() == "4")
            {
                calType = Display.CAL_TYPE_X.eCalX_BandRatio_Dif;
            }

            ParamChat.SendCmd((int)Display.E_COMMAND_ENUM.eCalTypeX, calType);
            BaseControlFocus();
        }

        /// <summary>
        /// 用于没台阶积分功能的频谱的默认值设定
        /// </summary>
        /// <param name="ctrl"></param>
        public void SetXDotLen(BriroRa ctrl)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetDotLenX);
            // The cast unboxes, so the chat must answer with a boxed int.
            ctrl.Value = (int)qCmd.m_wParam;
        }

        /// <summary>
        /// 获得X线性还是对数
        /// </summary>
        /// <param name="cmb"></param>
        public void SetXCalType(ComboBox cmb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetXAxisAttribute);
            // Reverse of the selection handler: Line selects index 1 and FmaxLine index 0, while
            // ExpSeq and BandRatio set SelectedValue to 2 and 3. Any other type leaves the
            // selection as it is.
            Display.CAL_TYPE_X calType = (Display.CAL_TYPE_X)qCmd.m_wParam;
            if (calType == Display.CAL_TYPE_X.eCalX_Line)
            {
                cmb.SelectedIndex = 1;

            }
            else if (calType == Display.CAL_TYPE_X.eCalX_FmaxLine)
            {
                cmb.SelectedIndex = 0;
            }
            else if (calType == Display.CAL_TYPE_X.eCalX_ExpSeq)
            {
                cmb.SelectedValue = 2;
            }
            else if (calType == Display.CAL_TYPE_X.eCalX_BandRatio)
            {
                cmb.SelectedValue = 3;
            }
        }

        #endregion

        #region Y轴
        public void YDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumberRoll_ValueChanged((int)Display.E_COMMAND_ENUM.eLayoutDotLenY, sender);
        }
        /// <summary>
        /// 用于没台阶积分功能的频谱的默认值设定
        /// </summary>
        /// <param name="ctrl"></param>
        public void SetYDotLen(BriroRa ctrl)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetDotLenY);
            ctrl.Value = (int)qCmd.m_wParam;
        }

        #endregion


        public void FFTWeight_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (ParamChat == null) return;
            int value = (sender as ComboBox).SelectedIndex;
            // The weight is sent only when the index differs from the chat's current weight, so a
            // combo filled from SetFFTWeight does not resend the same value.
            if (value != GetFFTWeight())
            {
                ParamChat.SendCmd((int)Display.E_COMMAND_ENUM.eSetFFTWeight, value);
            }
            BaseControlFocus();
        }
        public void SetFFTWeight(ComboBox cmb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetFFTWeight);
            cmb.SelectedIndex = (int)qCmd.m_wParam;
        }
        #endregion

        #region 坐标轴曲线设置

        #region X轴
        public static void InitXAxisType(ComboBox cmb)
        {
            //X轴坐标类型
            if (cmb != null)
            {
                // ItemsSource is cleared first because WPF does not allow Items to be changed
                // while ItemsSource is set.
                cmb.ItemsSource = null;
                cmb.Items.Clear();
                // Time sits at index 0 and force at index 1; the selected index is what
                // ComboBox_SelectionChanged sends as the axis type.
                cmb.ItemsSource = new string[] { ObdeVio.MultiLanguage.GetText((int)CommonString.Common.StringID.XAXIS_TYPE_TIME), ObdeVio.MultiLanguage.GetText((int)CommonString.Common.StringID.XAXIS_TYPE_FORCE) };
            }
        }

        public void SetXAxisType(ComboBox cmb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetXAxisType);
            // The chat's axis type value is used directly as the combo index.
            cmb.SelectedIndex = (int)qCmd.m_wParam;
        }
        #endregion

        #region Y轴
        public static void InitYAxisType(ComboBox cmb)
        {
            //Y轴坐标类型
            if (cmb != null)
            {
                cmb.ItemsSource = null;
                cmb.Items.Clear();
                // Amplitude is index 0, spectrum 1 and phase 2.
                cmb.ItemsSource = new string[] { ObdeVio.MultiLanguage.GetText((int)CommonString.Common.StringID.YAXIS_TYPE_AMPLITUDE), ObdeVio.MultiLanguage.GetText((int)CommonString.Common.StringID.YAXIS_TYPE_SPECTRUM), ObdeVio.MultiLanguage.GetText((int)CommonString.Common.StringID.YAXIS_TYPE_PHASE) };
            }
        }

        public void SetYAxisType(ComboBox cmb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetYAxisType);
            cmb.SelectedIndex = (int)qCmd.m_wParam;
        }

        #endregion

        #endregion

        #region 属性

        public void Guideline_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutGuide, sender);
        }

        public void EventShow_Click(object sender, RoutedEventArgs e)
        {
            CheckBox_Click((int)Display.E_COMMAND_ENUM.eEventShow, sender);
        }

        public void XDotLen_ValueChanged(object sender, RoutedEventArgs e)
        {
            NumberRoll_ValueChanged((int)Display.E_COMMAND_ENUM.eLayoutDotLenX, sender);
        }

        public void SetGuideline(CheckBox checkbox)
        {
            if (ParamChat == null) return;
            //这个功能必须时幅值和实值一起设置X轴才可用，否则就隐藏起来
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetXAxisType);
            // The axis types are copied into locals because the next query overwrites m_wParam.
            Display.AXIS_X_TYPE AxisXType = (Display.AXIS_X_TYPE)qCmd.m_wParam;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetYAxisType);
            Display.AXIS_Y_TYPE AxisYType = (Display.AXIS_Y_TYPE)qCmd.m_wParam;

            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetDrawSignal);
            List<Algorithm.Signal> drawSignalList = qCmd.m_wParam as List<Algorithm.Signal>;
            bool isCanGuid = false;
            // An empty signal list leaves the flag false.
            if (drawSignalList.Count > 0)
            {
                isCanGuid = true;
            }
            foreach (Algorithm.Signal signal in drawSignalList)
            {
                int type = signal.GetSignalType();
                if (type != (int)Display.IASMainCmdEnum.IASCMD_AFREQ &&
                         type != (int)Display.IASMainCmdEnum.IASCMD_BFREQ &&
                         type != (int)Display.IASMainCmdEnum.IASCMD_CFREQ &&
                         type != (int)Display.IASMainCmdEnum.IASCMD_DFREQ &&
                          type != (int)Display.IASMainCmdEnum.IASCMD_LFREQ)
                {
                    isCanGuid = false;
                    break;
                }
            }

            if (isCanGuid && AxisXType == Display.AXIS_X_TYPE.AXIS_XTYPE_LIN
                && AxisYType == Display.AXIS_Y_TYPE.AXIS_YTYPE_LIN)
            {
                checkbox.Visibility = Visibility.Visible;
                ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.epGetGuideLine);
                checkbox.IsChecked = (bool)qCmd.m_wParam;
            }
            else
            {
                // When hidden, the box is unchecked and that false state is sent as eLayoutGuide,
                // so the chat turns the guide line off as well.
                checkbox.Visibility = Visibility.Collapsed;
                checkbox.IsChecked = false;
                CheckBox_Click((int)Display.E_COMMAND_ENUM.eLayoutGuide, checkbox);
            }
        }

        public Display.AXISX_FORMAT_TYPE GetXAxisEditType()
        {
            // Without a chat the normal format is reported.
            if (ParamChat == null) return Display.AXISX_FORMAT_TYPE.AXISX_FORMAT_TYPE_NORMAL;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetXEditType);
            return (Display.AXISX_FORMAT_TYPE)qCmd.m_wParam;
        }

        #endregion

        #region 峰谷值

        public void SetPeakCount(BriroRa ctrl)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetPeakCount);
            ctrl.Value = (int)qCmd.m_wParam;
        }
        public void SetPeakListVisibility(CheckBox cb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetPeakListVisibility);
            cb.IsChecked = (bool)qCmd.m_wParam;
        }

        public void SetValleyCount(BriroRa ctrl)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetValleyCount);
            ctrl.Value = (int)qCmd.m_wParam;
        }
        public void SetValleyListVisibility(CheckBox cb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetValleyListVisibility);
            cb.IsChecked = (bool)qCmd.m_wParam;
        }

        #endregion

        #region 事件分析

        //****事件分析功能
        public void SetEventShow(CheckBox cb)
        {
            if (ParamChat == null) return;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetEventShow);
            cb.IsChecked = (bool)qCmd.m_wParam;
        }

        #endregion

        #region db和db参考基准
        /// <summary>
        /// 初始化dB量程
        /// </summary>
        /// <param name="cmb"></param>
        public static void InitDBMeterage(ComboBox cmb)
        {
            // Items are the reference names in the dictionary's enumeration order.
            cmb.ItemsSource = m_DicRefMeterageDB.Keys.ToList();
        }

        public void SetDBRefMeterage(ComboBox cmb)
        {
            // The item is selected by matching the chat's current reference name, or the DB_Config
            // text when there is no chat.
            cmb.SelectedItem = GetDBRefMeterage();
        }

        public void SetDbVisibility(int index, Grid dbGrid, TextBlock tbDbTitle)
        {
            // Only index 2 shows the dB grid and title; every other index collapses them.
            if (2 == index)
            {
                //可见
                dbGrid.Visibility = Visibility.Visible;
                tbDbTitle.Visibility = Visibility.Visible;
            }
            else
            {
                //不可见
                dbGrid.Visibility = Visibility.Collapsed;
                tbDbTitle.Visibility = Visibility.Collapsed;
            }
        }

        public void SetdB(NumericBox nb)
        {
            nb.Value = GetDBValue();
        }

        public void SetDBEnable(ComboBox cmb, NumericBox dbNumericBox)
        {
            bool flag = false;
            int cmb_select_index = cmb.SelectedIndex;
            // The box is enabled only when the last item is selected; the -1 check keeps an empty
            // combo, where Count - 1 is also -1, disabled.
            if (cmb_select_index == cmb.Items.Count - 1 && cmb_select_index != -1)
            {
                flag = true;
            }
            dbNumericBox.IsEnabled = flag;
        }

        public void dB_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ParamChat == null) return;
            double value = (sender as NumericBox).Value;
            // The value is compared with the chat's current value so that an unchanged value sends
            // no command.
            if (value != GetDBValue())
            {
                ParamChat.SendCmd((int)Display.E_COMMAND_ENUM.eDB, value);
            }
            BaseControlFocus();
        }

        public void ChangeDBRefMeterage(ComboBox cmb, NumericBox dbNumericBox, TextBlock tbTextBlock)
        {
            // The enable state is updated first, even when nothing is selected.
            this.SetDBEnable(cmb, dbNumericBox);
            int cmb_select_index = cmb.SelectedIndex;
            if (cmb_select_index != -1)
            {
                string cmb_select = cmb.SelectedItem.ToString();
                // The reference is sent only when a chat exists and the selection differs from its
                // current reference.
                if (ParamChat != null && cmb_select != GetDBRefMeterage())
                {
                    ParamChat.SendCmd((int)Display.E_COMMAND_ENUM.eSetDBRefStandard, cmb_select);
                }
                // Box and label are refilled from the table on every change; the selected item's
                // text must be a key, or the lookup throws KeyNotFoundException.
                dbNumericBox.Value = m_DicRefMeterageDB[cmb_select].Item1;
                tbTextBlock.Text = m_DicRefMeterageDB[cmb_select].Item2;
            }
        }

        private double GetDBValue()
        {
            if (ParamChat == null) return 0;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetDB);
            // The cast unboxes, so the chat must answer with a boxed double.
            return (double)qCmd.m_wParam;
        }

        private string GetDBRefMeterage()
        {
            // Without a chat the DB_Config text stands as the current reference.
            if (ParamChat == null) return ObdeVio.MultiLanguage.GetText((int)CommonString.Common.StringID.DB_Config);
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetDBREfStandard);
            return (string)qCmd.m_wParam;
        }

        private int GetFFTWeight()
        {
            if (ParamChat == null) return 0;
            ParamChat.QueryCmd(qCmd, (int)Display.E_PROPERTY_COMMAND_ENUM.ePGetFFTWeight);
            return (int)qCmd.m_wParam;
        }

        #endregion

        #region 通用内部函数
        /// <summary>
        /// CheckBox单击事件的通用处理方法
        /// </summary>
        /// <param name="oid"></param>
        /// <param name="sender"></param>
        private void CheckBox_Click(int oid, object sender)
        {
            if (ParamChat == null) return;
            // Sends the checked state as a bool.
            ParamChat.SendCmd(oid, (sender as CheckBox).IsChecked.Value);
            BaseControlFocus();
        }
        private void ComboBox_SelectionChanged(int oid, object sender)
        {
            if (ParamChat == null) return;
            ComboBox combox = sender as ComboBox;
            // When the items are boxed ints, the item itself is sent, otherwise the index; with
            // items 1, 2, 4 and 4 selected, 4 is sent rather than 2.
            if (combox.SelectedItem is int)//"1阶"类型
            {
                ParamChat.SendCmd(oid, (int)combox.SelectedItem);
            }
            else
            {
                ParamChat.SendCmd(oid, combox.SelectedIndex);
            }
            BaseControlFocus();
        }
        private void NumberRoll_ValueChanged(int oid, object sender)
        {
            if (ParamChat == null) return;
            // Sends the roller's current Value.
            ParamChat.SendCmd(oid, (sender as BriroRa).Value);
            BaseControlFocus();
        }

        #endregion
    }
}
