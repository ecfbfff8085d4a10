/*
 * Hosts a tab control of device panels and keeps it matched to the controller's online RS422-style
 * channels. SetParam must run first, because ResetParam, Refresh and Dispose all dereference the
 * controller it stores. SetParam stores the controller, subscribes to the hardware
 * parameter-changed event and calls ResetParam. ResetParam hides every tab, then shows and
 * configures one panel for each recognised channel measure type and picks which tab to select. The
 * panels also sit in one list so button states and timers can be changed in bulk, and the last
 * selected tab is kept across rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Channel;

namespace MilaRix
{
    /// <summary>
    /// RS485View.xaml 的交互逻辑
    /// </summary>
    public partial class RS485View : UserControl,IDisposable
    {
        /// <summary>
        /// Last selected tab index. It is -1 until a selection change is recorded; once set,
        /// ResetParam restores it instead of computing a default.
        /// </summary>
        private int tabselectindex = -1;
        /// <summary>
        /// Every device panel, used only for bulk iteration; its order does not decide which tab is
        /// selected.
        /// </summary>
        List<RS485ViewBase> m_ListRS485ViewBase;

        private IMainController m_MainController;
        public RS485View()
        {
            InitializeComponent();
            m_ListRS485ViewBase = new List<RS485ViewBase>();
            m_ListRS485ViewBase.Add(ucTemperBoxOne);
            m_ListRS485ViewBase.Add(ucTemperBoxTwo);
            m_ListRS485ViewBase.Add(ucElecControlTwo);
            m_ListRS485ViewBase.Add(ucElecControlOne);
            m_ListRS485ViewBase.Add(ucColdWaterEquip);
            m_ListRS485ViewBase.Add(ucYanwuBox);
            m_ListRS485ViewBase.Add(ucU8555PControl);
            m_ListRS485ViewBase.Add(ucPBZ40Control);
            m_ListRS485ViewBase.Add(uc15PROSColdWaterEquip);
        }
        public void SetParam(IMainController iMainController)
        {
            this.m_MainController = iMainController;
            //设置监听，当前驱动参数发生变化
            this.m_MainController.GetHardWareCtrl().EventParamChanged += RS485ChatView_EventParamChanged;
            // While sampling, every panel's download button starts disabled; otherwise it starts
            // enabled. Other buttons are left as they are.
            if (iMainController.IsSampling())
            { 
                //采集中不能操作
                foreach (RS485ViewBase item in m_ListRS485ViewBase)
                {
                    item.SetDownBtnEnable(false);
                }
            }
            else
            {
                foreach (RS485ViewBase item in m_ListRS485ViewBase)
                {
                    item.SetDownBtnEnable(true);
                }
            }
            ResetParam();
        }

        private void RS485ChatView_EventParamChanged(object sender, EventArgs e)
        {
            // Invoke runs ResetParam on the UI thread whatever thread raises the event, and blocks
            // the raising thread until the rebuild finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ResetParam();
            }));
        }
        public void SetBtnEnable(bool isenable)
        {
            foreach (RS485ViewBase item in m_ListRS485ViewBase)
            {
                item.SetBtnEnable(isenable);
                // Download buttons always take the opposite state, so enabling the other buttons
                // disables download and vice versa.
                item.SetDownBtnEnable(!isenable);
            }
        }
        /// <summary>
        /// 停止trimetick
        /// </summary>
        public void StopTimeTick()
        {
            foreach (RS485ViewBase item in m_ListRS485ViewBase)
            {
                // Only panels marked as started that have a timer are touched, and their timers
                // are stopped, not released.
                if (item.IsStart && item.m_Timer != null)
                {
                    item.m_Timer.Stop();
                }
            }
        }
        public void Refresh(bool isenable)
        {
            // Mode 1 from the INI file hides the whole grid and skips rebuilding. Any other value,
            // including the fallback 0, shows the grid, rebuilds the tabs and applies isenable.
            if (GetMode() == 1)
            {
                this.grid.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.grid.Visibility = Visibility.Visible;
                this.ResetParam();
                this.SetBtnEnable(isenable);
            }
        }
        public void ResetParam()
        {
            //根据驱动进行参数改变
            List<HardChannel> listhardchannl = this.m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle( CHANNEL_STYLE.RS422_CHANNEL_STYLE );
            // The control is made visible first so that an earlier empty-list collapse is undone
            // once channels return.
            this.tabControl.Visibility = Visibility.Visible;
            if (listhardchannl.Count == 0)
            {
                this.tabControl.Visibility = Visibility.Collapsed;
                return;
            }
            //先设置全部隐藏
            cbTemperBoxOne.Visibility = Visibility.Collapsed;
            cbTemperBoxTwo.Visibility = Visibility.Collapsed;
            cbElecControlOne.Visibility = Visibility.Collapsed;
            cbElecControlTwo.Visibility = Visibility.Collapsed;
            cbWaterEquip.Visibility = Visibility.Collapsed;
            cbYanWuBox.Visibility = Visibility.Collapsed;
            cbU8555PControl.Visibility = Visibility.Collapsed;
            cbPBZ40Control.Visibility = Visibility.Collapsed;
            cbWater15PROSEquip.Visibility = Visibility.Collapsed;
            ucColdWaterEquip.Visibility = Visibility.Collapsed;
            ucTemperBoxOne.Visibility = Visibility.Collapsed;
            ucTemperBoxTwo.Visibility = Visibility.Collapsed;
            ucElecControlOne.Visibility = Visibility.Collapsed;
            ucElecControlTwo.Visibility = Visibility.Collapsed;
            ucYanwuBox.Visibility = Visibility.Collapsed;
            ucU8555PControl.Visibility = Visibility.Collapsed;
            ucPBZ40Control.Visibility = Visibility.Collapsed;
            uc15PROSColdWaterEquip.Visibility = Visibility.Collapsed;
            foreach (var item in listhardchannl)
            {
                int measuretype = item.MeasureType;
                // The tab header uses the channel detail text, or falls back to the channel name
                // when the detail is null or empty.
                string detailname = item.GetDetail();
                if (string.IsNullOrEmpty(detailname))
                {
                    detailname = item.GetChannelName();
                }
                //查找是哪一个类型，后面如果新增，这里需要增加它具体条目个数
                switch (measuretype)
                {
                    case (int)MEASURE_TYPE.MEASURE_TYPE_TEMP_JUFU_CONTROL:
                        this.cbTemperBoxOne.Header = detailname;
                        cbTemperBoxOne.Visibility = Visibility.Visible;
                        this.ucTemperBoxOne.Visibility = Visibility.Visible;
                        ucTemperBoxOne.SetParam(m_MainController, item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_TEMP_SANMU_CONTROL:
                        this.cbTemperBoxTwo.Header = detailname;
                        cbTemperBoxTwo.Visibility = Visibility.Visible;
                        ucTemperBoxTwo.Visibility = Visibility.Visible;
                        ucTemperBoxTwo.SetParam(m_MainController,item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_POWER_ADG_1000_51_CONTROL:
                        this.cbElecControlTwo.Header = detailname;
                        cbElecControlTwo.Visibility = Visibility.Visible;
                        ucElecControlTwo.Visibility = Visibility.Visible;
                        ucElecControlTwo.SetParam(m_MainController,item );
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_POWER_CHROMA_62000H_CONTROL:
                        this.cbElecControlOne.Header = detailname;
                        cbElecControlOne.Visibility = Visibility.Visible;
                        ucElecControlOne.Visibility = Visibility.Visible;
                        ucElecControlOne.SetParam(m_MainController, item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_1540HPROS_COOL_WATER_CONTROL:
                        this.cbWaterEquip.Header = detailname;
                        cbWaterEquip.Visibility = Visibility.Visible;
                        ucColdWaterEquip.Visibility = Visibility.Visible;
                        ucColdWaterEquip.SetParam(m_MainController, item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_15PROS_COOL_WATER_CONTROL:
                        this.cbWater15PROSEquip.Header = detailname;
                        cbWater15PROSEquip.Visibility = Visibility.Visible;
                        uc15PROSColdWaterEquip.Visibility = Visibility.Visible;
                        uc15PROSColdWaterEquip.SetParam(m_MainController, item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_SALT_FOG_CONTROL:
                        this.cbYanWuBox.Header = detailname;
                        this.cbYanWuBox.Visibility = Visibility.Visible;
                        ucYanwuBox.Visibility = Visibility.Visible;
                        ucYanwuBox.SetParam(m_MainController, item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_TEMP_U8555P_CONTROL:
                        this.cbU8555PControl.Header = detailname;
                        this.cbU8555PControl.Visibility = Visibility.Visible;
                        ucU8555PControl.Visibility = Visibility.Visible;
                        ucU8555PControl.SetParam(m_MainController, item);
                        break;
                    case (int)MEASURE_TYPE.MEASURE_TYPE_POWER_PBZ40_10_CONTROL:
                        this.cbPBZ40Control.Header = detailname;
                        this.cbPBZ40Control.Visibility = Visibility.Visible;
                        ucPBZ40Control.Visibility = Visibility.Visible;
                        ucPBZ40Control.SetParam(m_MainController, item);
                        break;
                    // The ShangJiaoDa temperature controller and unknown types get no tab.
                    case (int)MEASURE_TYPE.MEASURE_TYPE_TEMP_SHANGJIAODA_CONTROL:
                        break;
                    default:
                        break;

                }

            }
            //// 判断如果没有设置过，就默认设置一个类型
            if (listhardchannl.Count > 0)
            {
                int selectID = -1;
                int measuretype = 0;
                // Takes the first channel whose MeasureType is positive. If none is positive,
                // measuretype ends as the last channel's value.
                foreach (var item in listhardchannl)
                {
                    measuretype = item.MeasureType;
                    if (measuretype > 0)
                    {
                        break;
                    }
                }
                if (measuretype > (int)MEASURE_TYPE.MEASURE_TYPE_RS485_COMMON_CONTROL)
                {
                    // The default tab is the offset from TEMP_JUFU_CONTROL; for example, a type
                    // two past it gives index 2. Types not above RS485_COMMON_CONTROL leave -1,
                    // which selects no tab.
                    selectID = measuretype - (int)MEASURE_TYPE.MEASURE_TYPE_TEMP_JUFU_CONTROL;
                }
                // A remembered selection takes precedence over the computed default.
                if (tabselectindex != -1)
                {
                    tabControl.SelectedIndex = tabselectindex;
                }
                else
                {
                    tabControl.SelectedIndex = selectID;
                }
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Records every selection change it receives, so a default index set by ResetParam is
            // remembered as well.
            tabselectindex = tabControl.SelectedIndex;
        }
        public void Dispose()
        {
            // Releases all nine panels, detaches the handler that SetParam attached and stops the
            // running panel timers; SetParam must have run before this.
            this.ucColdWaterEquip.Dispose();
            this.ucTemperBoxOne.Dispose();
            this.ucTemperBoxTwo.Dispose();
            this.ucYanwuBox.Dispose();
            this.ucElecControlOne.Dispose();
            this.ucElecControlTwo.Dispose();
            this.ucU8555PControl.Dispose();
            this.ucPBZ40Control.Dispose();
            this.uc15PROSColdWaterEquip.Dispose();
            this.m_MainController.GetHardWareCtrl().EventParamChanged -= RS485ChatView_EventParamChanged;
            this.StopTimeTick();
        }
        /// <summary>
        /// 获取系统配置文件
        /// </summary>
        /// <returns></returns>
        private int GetMode()
        {
            // The INI file is read on every call, so a changed StartByHandOrAuto value takes
            // effect at the next Refresh; 0 is passed as the fallback.
            ObdeVio.CommonIniFile IniFileCommon = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            int modevalue = IniFileCommon.ReadInt("SystemParameter", "StartByHandOrAuto", 0);
            return modevalue;
        }
    }
}
