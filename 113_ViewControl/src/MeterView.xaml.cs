/*
 * Provides the WPF settings panel for a meter chart. SetChat stores the chart, shares one
 * ParamControlUtil with the common-setup panel, passes the chart to the alarm and statistics
 * panels, and then calls ReloadParam. ReloadParam queries the chart for its meter type, the
 * max/min display flag and the coordinate range, and fills the controls from the answers. Handlers
 * are detached during the reload and attached again afterwards, so filling the controls does not
 * send commands back to the chart. Later user edits send SET_METER_TYPE and METER_* commands to
 * the chart.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using ObdeVio;
using Display;
using FenbeVel;

namespace ViewControl
{
    [ComVisible(false)]
    public partial class MeterView : UserControl, IParamControl
    {
        Chat chat; //关联到图表
        ParamControlUtil pcUtil;

        /// <summary>
        /// One QueryCommand is reused for every query in ReloadParam, and each answer is read right
        /// after its query.
        /// </summary>
        QueryCommand qCmd = new QueryCommand(2);

        public MeterView()
        {
            InitializeComponent();

            // This is the same identifier string that ChatPlugin uses as its ChatGUID.
            commonSetup.ckbox_Sync.Uid = "D3C67B6D-3359-4215-9660-E4F6A760A121"; //Meter表的Guid
            commonSetup.SetupForUncommonChat(false);

            statDataType.HideCycle();
            statDataType.SetDataType(MultiLanguage.GetText(3452), false);//测点名

            WpfExtFun.ValidateBinding(nb_MaxValue, "TrigUpValue", nb_MinValue, "TrigDownValue");
        }

        public void DisposeControl()
        {
            // Disposal only detaches the event handlers; the chart reference is kept.
            DeleteEvents();
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            // The helper is created on the first SetChat and reused when a later chart is
            // attached.
            if (pcUtil == null) {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            commonSetup.ParamCtrlUtil = pcUtil;

            alarmSetup.SetChat(chat);
            statDataType.SetChat(chat);

            ReloadParam();
        }

        public void SetViewSync(bool bSync) { commonSetup.ckbox_Sync.IsChecked = bSync; }
        public System.Windows.Controls.CheckBox GetViewSyncCheckBox() { return commonSetup.ckbox_Sync; }

        //增加事件
        private void AddEvents()
        {
            commonSetup.AddEvents();
            alarmSetup.AddEvents();
            statDataType.AddEvents();

            // 布局
            bMeterType1.Checked += MeterTypeChecked;
            bMeterType2.Checked += MeterTypeChecked;
            bMeterType3.Checked += MeterTypeChecked;
            bMeterType4.Checked += MeterTypeChecked;

            //最大值、最小值、坐标最大值、坐标最小值
            ck_ShowMaxMin.Click += ck_ShowMaxMin_Click;
            cbCoord.Click += cbCoord_Click;
            nb_MaxValue.ValueChanged += nb_MaxMinValue_ValueChanged;
            nb_MinValue.ValueChanged += nb_MaxMinValue_ValueChanged;
        }

        //删除事件
        private void DeleteEvents()
        {
            // A null helper means SetChat has never run, so AddEvents has never attached anything
            // and there is nothing to remove.
            if (pcUtil == null) {
                return;
            }

            commonSetup.DeleteEvents();
            alarmSetup.DeleteEvents();
            statDataType.DeleteEvents();

            bMeterType1.Checked -= MeterTypeChecked;
            bMeterType2.Checked -= MeterTypeChecked;
            bMeterType3.Checked -= MeterTypeChecked;
            bMeterType4.Checked -= MeterTypeChecked;

            //最大值、最小值、坐标最大值、坐标最小值
            ck_ShowMaxMin.Click -= ck_ShowMaxMin_Click;
            cbCoord.Click -= cbCoord_Click;
            nb_MaxValue.ValueChanged -= nb_MaxMinValue_ValueChanged;
            nb_MinValue.ValueChanged -= nb_MaxMinValue_ValueChanged;
        }

        private void ck_ShowMaxMin_Click(Object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(chat, (int)(Def.Cmd.METER_SHOW_MAX_MIN), ck_ShowMaxMin.IsChecked.Value, null);
        }

        private void cbCoord_Click(Object sender, RoutedEventArgs e)
        {

            // When checked, the current range is sent. When unchecked, two empty strings are sent
            // in place of numbers.
            if (cbCoord.IsChecked == true) {
                SetMaxMinCoordValue();
            } else {
                ExtFun.SendCmd(chat, (int)(Def.Cmd.METER_SET_MAXMIN_COORD), "", "");
            }
            // The enable flag is sent after the range, whichever branch ran.
            ExtFun.SendCmd(chat, (int)(Def.Cmd.METER_ENABLE_MAXMIN_COORD), cbCoord.IsChecked.Value, null);
        }

        private void nb_MaxMinValue_ValueChanged(Object sender, RoutedEventArgs e)
        {
            // The range is resent only while custom coordinates are enabled.
            if (cbCoord.IsChecked == true)
                SetMaxMinCoordValue();
        }

        //设置仪表的坐标最大、最小值（要先判断控件中的数值的合理性，不合理的不能设置）
        private void SetMaxMinCoordValue()
        {
            double upValue = nb_MaxValue.Value;
            double lowerValue = nb_MinValue.Value;
            // An invalid entry or a non-increasing range sends empty strings. For example, max 10
            // and min 10 sends "", "", while max 100 and min 0 sends 100, 0.
            if (!nb_MaxValue.IsValid || !nb_MinValue.IsValid || upValue <= lowerValue) {
                ExtFun.SendCmd(chat, (int)(Display.Def.Cmd.METER_SET_MAXMIN_COORD), "", "");
            } else {
                ExtFun.SendCmd(chat, (int)Display.Def.Cmd.METER_SET_MAXMIN_COORD, upValue, lowerValue);
            }
        }

        //重载参数（将需要显示的参数显示到页面上，在关联页面时使用）
        private void ReloadParam()
        {
            if (chat == null) {
                return;
            }

            // Without this, setting IsChecked below would fire MeterTypeChecked and the click
            // handlers, sending the loaded values straight back to the chart.
            DeleteEvents();

            ///1、通用设置（公共部分）
            commonSetup.ReloadParam();

            ///2、预警设置（公共部分）
            alarmSetup.ReloadParam();

            ///3、统计型数据·数据类型（公共部分）
            statDataType.ReloadParam();

            //布局
            ExtFun.QueryCmd(chat, qCmd, (int)Def.QCmd.QUERY_GET_METER_TYPE, null, null);
            if (qCmd.m_wParam != null) {
                // A type matching none of the four cases leaves every radio button unchanged.
                switch ((int)qCmd.m_wParam) {
                    case (int)Def.METER_TYPE.NORMAL: { bMeterType1.IsChecked = true; break; }
                    case (int)Def.METER_TYPE.KNOB: { bMeterType2.IsChecked = true; break; }
                    case (int)Def.METER_TYPE.FORK_METER: { bMeterType3.IsChecked = true; break; }
                    case (int)Def.METER_TYPE.NORMAL_2: { bMeterType4.IsChecked = true; break; }
                }
            }

            //最大值、最小值、坐标最大值、坐标最小值
            ExtFun.QueryCmd(chat, qCmd, (int)Def.QCmd.QUERY_METER_SHOW_MAX_MIN, null, null);
            ck_ShowMaxMin.IsChecked = (bool)qCmd.m_wParam;
            ExtFun.QueryCmd(chat, qCmd, (int)Def.QCmd.QUERY_METER_GET_MAXMIN_VALUE, null, null);
            // The range query returns an array with the maximum at index 0 and the minimum at
            // index 1. The same answer's m_wParam holds the custom-coordinate flag.
            nb_MaxValue.Value = ((double[])qCmd.m_lParam)[0];
            nb_MinValue.Value = ((double[])qCmd.m_lParam)[1];
            cbCoord.IsChecked = (bool)qCmd.m_wParam;

            // Handlers are attached again only after every control holds the chart's values.
            AddEvents();
        }

        //使用chat信息重置param参数（图表关联时使用）
        public void ResetParam()
        {
            ReloadParam();
        }

        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        private void MeterTypeChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            string strName = (sender as RadioButton).Name;
            // The button name minus its "bMeterType" prefix becomes the type number, so
            // "bMeterType3" sends 3.
            ExtFun.SendCmd(chat, (int)Def.Cmd.SET_METER_TYPE, ObdeVio.ExtFun.ToInt(strName.Replace(@"bMeterType", "")), null);
        }

        public void AddChildControl(System.Windows.Controls.UserControl control)
        {

        }
    }
}
