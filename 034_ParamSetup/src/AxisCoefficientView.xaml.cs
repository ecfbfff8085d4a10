/*
 * Loads shafting parameters from the hardware controller into editable per-shaft rows and channel
 * grids, and writes the edited values back as a configuration string. InitTab builds three rows
 * per section (sample capability, statistics, whole-cycle resampling, save conditions), one for
 * each entry of m_ShaftTypeList. InitUI then rebuilds the channel rows and calls RefreshParam,
 * which copies the loaded ShaftingParam into those rows. ModifyParam reverses that copy into the
 * same m_ShaftingParam and sends it with SetShaftingParam. SetParam must run before InitUI,
 * because every step after construction uses the controller and chat interfaces it stores.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;
using System.Windows.Threading;



using ObdeVio;

using Channel;
using Common;
using System.Windows.Controls;
using Algorithm;
using System.Windows.Input;

namespace ParamSetup
{
    public partial class AxisCoefficientView : UserControl, IParamSetup, IChat
    {
        static public ContextMenu NullContextMenu = new ContextMenu() { Width = 0, Height = 0 };

        private IHardWareCtrl m_HardWareCtrl;

        private IMainController m_MainController;

        private IProcessChatEvent m_ProcessChatEvent;
        private AnalysisTime m_AnalysisTime;

        /// <summary>
        /// One WPFParam per axis channel, bound to dataGrid; rebuilt by InitChannel and matched to
        /// stored channel info by channel ID in RefreshParam and ModifyParam.
        /// </summary>
        private ObservableCollection<WPFParam> Channels;

        private DispatcherTimer m_Timer;

        object LockObj = new object();

        /// <summary>
        /// Working copy shared by RefreshParam, which loads it, and ModifyParam, which overwrites
        /// its fields, saves it to a string and sends it.
        /// </summary>
        ShaftingParam m_ShaftingParam = new ShaftingParam();

        /// <summary>
        /// The four per-shaft collections each hold one entry per m_ShaftTypeList item, in that
        /// order, so position i holds SHAFT_TYPE value i; ModifyParam relies on this by indexing
        /// them with 0, 1 and 2.
        /// </summary>
        ObservableCollection<SampleCapabilityParam> SampleCycleParams = new ObservableCollection<SampleCapabilityParam>();

        ObservableCollection<StatParam> BStatParam = new ObservableCollection<StatParam>();

        ObservableCollection<WholeCycleSampleParam> WholeCycleSampleParam = new ObservableCollection<WholeCycleSampleParam>();

        ObservableCollection<SaveConditionParam> SaveConditionParam = new ObservableCollection<SaveConditionParam>();

        /// <summary>
        /// A second WPFParam for each displacement channel, bound to staticDisDataGrid; ModifyParam
        /// takes each channel's static distance from here, not from Channels.
        /// </summary>
        ObservableCollection<WPFParam> StaticDisWPFParam = new ObservableCollection<WPFParam>();

        /// <summary>
        /// Index i is cast to SHAFT_TYPE when rows are built, so the order here sets which enum
        /// value each row carries; its count sets how many rows each section gets.
        /// </summary>
        List<string> m_ShaftTypeList = new List<string> { "主轴", "滑油泵1", "滑油泵2" };//主轴类型

        /// <summary>
        /// Same names plus an empty fourth entry used as the unassigned choice for a channel; the
        /// selected index is stored as EquipmentTypeID and saved as m_bStatus.
        /// </summary>
        List<string> m_ShaftTypeListShow = new List<string> { "主轴", "滑油泵1", "滑油泵2", "" };//主轴类型

        public BladeParam m_BladeParam;//轮浆参数

        List<string> m_bladeDirectionList = new List<string> { "顺时针", "逆时针" };//桨叶旋转方向

        /// <summary>
        /// Builds all rows and bindings at construction; nothing is loaded from hardware until
        /// SetParam and InitUI are called.
        /// </summary>
        public AxisCoefficientView()
        {
            InitializeComponent();
            InitTab();
            this.Unloaded += new RoutedEventHandler(AxisCoefficientView_Unloaded);
            this.Loaded += new RoutedEventHandler(AxisCoefficientView_Loaded);
        }

        /// <summary>
        /// This and the three finders below return the first row whose ShaftType matches, or null
        /// when none does; RefreshParam uses them without a null check, so InitTab must have
        /// created a row for every shaft type it asks for.
        /// </summary>
        private SampleCapabilityParam FindSampleCapabilityParam(SHAFT_TYPE ShaftType)
        {
            SampleCapabilityParam param = null;
            foreach (SampleCapabilityParam var in this.SampleCycleParams)
            {
                if (var.ShaftType == ShaftType)
                {
                    param = var;
                    break;
                }
            }
            return param;

        }
        private WholeCycleSampleParam FindWholeCycleSampleParam(SHAFT_TYPE ShaftType)
        {
            WholeCycleSampleParam param = null;
            foreach (WholeCycleSampleParam var in this.WholeCycleSampleParam)
            {
                if (var.ShaftType == ShaftType)
                {
                    param = var;
                    break;
                }
            }
            return param;

        }
        private SaveConditionParam FindSaveConditionParam(SHAFT_TYPE ShaftType)
        {
            SaveConditionParam param = null;
            foreach (SaveConditionParam var in this.SaveConditionParam)
            {
                if (var.ShaftType == ShaftType)
                {
                    param = var;
                    break;
                }
            }
            return param;
        }
        private StatParam FindbStatParam(SHAFT_TYPE ShaftType)
        {
            StatParam param = null;
            foreach (StatParam var in this.BStatParam)
            {
                if (var.ShaftType == ShaftType)
                {
                    param = var;
                    break;
                }
            }
            return param;
        }
        #region 界面创建
        /// <summary>
        /// Binds every items control to its collection before filling it, so rows added afterwards
        /// show up through the ObservableCollection notifications.
        /// </summary>
        private void InitTab()
        {
            Channels = new ObservableCollection<WPFParam>();

            dataGrid.ItemsSource = Channels;

            staticDisDataGrid.ItemsSource = StaticDisWPFParam;

            m_SampleItemsControl.ItemsSource = SampleCycleParams;
            // With three names this creates rows for SHAFT_TYPE 0, 1 and 2, each labelled with its
            // name.
            for (int i = 0; i < m_ShaftTypeList.Count; i++)
            {
                SampleCapabilityParam param = new SampleCapabilityParam();
                param.ShaftType = (SHAFT_TYPE)i;
                param.TxShaftType = m_ShaftTypeList[i];
                this.SampleCycleParams.Add(param);
            }


            InitStatParam();
            InitWholeCycleSample();
            InitSaveCondition();

            // The blade direction starts at the first list entry; RefreshParam later replaces it
            // from the stored m_nBladeDirection.
            m_BladeParam = new BladeParam();
            m_BladeParam.BladeDirectionList = m_bladeDirectionList;
            m_BladeParam.BladeDirection = m_bladeDirectionList[0];
            propellerTabItem.DataContext = m_BladeParam;
        }
        /// <summary>
        /// All three rows share the same list of point counts; the default is list[2], "64".
        /// ModifyParam later reads the chosen string back with int.Parse.
        /// </summary>
        private void InitWholeCycleSample()
        {
            List<string> list = new List<string>();
            list.Add("16");
            list.Add("32");
            list.Add("64");
            list.Add("128");

            this.m_ReSampleItemsControl.ItemsSource = this.WholeCycleSampleParam;
            for (int i = 0; i < m_ShaftTypeList.Count; i++)
            {
                WholeCycleSampleParam param = new WholeCycleSampleParam();
                param.ShaftType = (SHAFT_TYPE)i;
                param.TxShaftType = m_ShaftTypeList[i];
                param.ReSamplePointsList = list;
                param.ReSamplePoints = list[2];
                this.WholeCycleSampleParam.Add(param);
            }
        }

        /// <summary>
        /// Sets defaults that apply until RefreshParam overwrites them with loaded values; the
        /// threshold-type list is shared by all rows, and the first entry is the default choice.
        /// </summary>
        private void InitSaveCondition()
        {
            List<string> RenneliaThresholdTypeList = new List<string>();
            RenneliaThresholdTypeList.Add("绝对量");
            RenneliaThresholdTypeList.Add("相对量");
            RenneliaThresholdTypeList.Add("绝对量与相对量");
            RenneliaThresholdTypeList.Add("绝对量或相对量");

            m_SaveConditionItemsControl.ItemsSource = this.SaveConditionParam;
            for (int i = 0; i < m_ShaftTypeList.Count; i++)
            {
                SaveConditionParam param = new SaveConditionParam();
                param.ShaftType = (SHAFT_TYPE)i;
                // Pump rows get limits 750 to 1500, absolute threshold 5 and timing save 6; the
                // main shaft row gets 20 to 200, threshold 1 and timing save 2.
                if (param.ShaftType != SHAFT_TYPE.MainShaft)
                {
                    param.RenneliaLowerLimit = 750;
                    param.RenneliaUpperLimit = 1500;
                    param.FltRenneliaAbsoluteThreshold = 5;
                    param.FltTimingSave = 6;
                }
                else
                {
                    param.RenneliaLowerLimit = 20;
                    param.RenneliaUpperLimit = 200;
                    param.FltRenneliaAbsoluteThreshold = 1;
                    param.FltTimingSave = 2;
                }
                // Encrypt time defaults to 10 for every shaft type.
                param.FltEncryptTime = 10;
                param.TxShaftType = m_ShaftTypeList[i];
                param.RenneliaThresholdTypeList = RenneliaThresholdTypeList;
                param.RenneliaThresholdType = RenneliaThresholdTypeList[0];
                this.SaveConditionParam.Add(param);
            }
        }
        /// <summary>
        /// Both lists hold eight check labels; only the fifth label differs between the main shaft
        /// and the pump rows.
        /// </summary>
        private void InitStatParam()
        {
            List<string> MainShaftList = new List<string>();
            MainShaftList.Add("转速");
            MainShaftList.Add("加速度信号均方根");
            MainShaftList.Add("位移信号通频峰峰值");
            MainShaftList.Add("轴频幅值（位移）");
            MainShaftList.Add("叶频幅值（位移）");
            MainShaftList.Add("传感器静态距离");
            MainShaftList.Add("位移重采样时域数据");
            MainShaftList.Add("静态位移");


            // Used for every row after index 0, that is for both oil pumps.
            List<string> ListHave2 = new List<string>();
            ListHave2.Add("转速");
            ListHave2.Add("加速度信号均方根");
            ListHave2.Add("位移信号通频峰峰值");
            ListHave2.Add("轴频幅值（位移）");
            ListHave2.Add("二倍频幅值（位移）");
            ListHave2.Add("传感器静态距离");
            ListHave2.Add("位移重采样时域数据");
            ListHave2.Add("静态位移");

            m_SataParamItemsControl.ItemsSource = this.BStatParam;
            for (int i = 0; i < m_ShaftTypeList.Count; i++)
            {
                if (i == 0)
                {
                    StatParam param = new StatParam(MainShaftList);
                    param.ShaftType = (SHAFT_TYPE)i;
                    param.TxShaftType = m_ShaftTypeList[i];
                    BStatParam.Add(param);
                }
                else
                {
                    StatParam param = new StatParam(ListHave2);
                    param.ShaftType = (SHAFT_TYPE)i;
                    param.TxShaftType = m_ShaftTypeList[i];
                    BStatParam.Add(param);
                }

            }
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// Drops this view's chat registration when it leaves the visual tree; this relies on
        /// SetParam having stored m_ProcessChatEvent first.
        /// </summary>
        private void AxisCoefficientView_Unloaded(object sender, RoutedEventArgs e)
        {
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
        }

        private void AxisCoefficientView_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region 接口派生
        /// <summary>
        /// Stores the collaborators used by InitUI, RefreshParam, ModifyParam and the Unloaded
        /// handler; it must run before any of them.
        /// </summary>
        public void SetParam(IMainController mIMainController, IHardWareCtrl mIHardWareCtrl, IProcessChatEvent mIProcessChatEvent, AnalysisTime mAnalysisTime)
        {
            m_HardWareCtrl = mIHardWareCtrl;
            m_MainController = mIMainController;

            m_ProcessChatEvent = mIProcessChatEvent;
            m_AnalysisTime = mAnalysisTime;
        }

        /// <summary>
        /// Unhooks and clears the channel rows; per-shaft rows and StaticDisWPFParam are left as
        /// they are.
        /// </summary>
        public void DisposeControl()
        {
            DisposeChannels();
        }

        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// Sampling is stopped while the channel rows are rebuilt and reloaded, then restarted with
        /// ScopSample at the end. Removal is requested before the add, so a repeated call starts
        /// from a removed registration.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            m_MainController.StopSample(false);
            m_ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            m_ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));
            // InitChannel has to run before RefreshParam, because RefreshParam writes stored
            // channel settings only into rows that already exist in Channels and
            // StaticDisWPFParam.
            InitChannel();

            RefreshParam();

            m_MainController.ScopSample();
        }

        /// <summary>
        /// Asks the hardware controller for a parameter file name and loads it into
        /// m_ShaftingParam, then copies each shaft's values into the rows found by shaft type. It
        /// also copies the per-channel settings into the channel rows and sets the blade count and
        /// direction.
        /// </summary>
        private void RefreshParam()
        {
            string strFileName = "";
            bool bRtn = m_HardWareCtrl.GetShaftingParam(out strFileName);

            // When the call fails, a message is shown and Load is still called, with an empty
            // name, so the copy below always runs.
            if (bRtn)
            {
                //载入离线参数
                m_ShaftingParam.Load(strFileName);

            }
            else
            {
                MessageBox.Show("连接仪器失败！");
                m_ShaftingParam.Load("");

            }
            // Each shaft type maps to its own ShaftingParam member: MainShaft to m_Spindle and the
            // two pump types to m_LubricationOilPumpOne and m_LubricationOilPumpTwo.
            SampleCapabilityParam SampleCapability = FindSampleCapabilityParam(SHAFT_TYPE.MainShaft);
            SampleCapability.CycleTime = m_ShaftingParam.m_Spindle.m_nSampleCycle;
            // The float minimum time is truncated toward zero by the int cast, so 2.9 shows as 2.
            SampleCapability.MinSampleTime = (int)m_ShaftingParam.m_Spindle.m_fltSampleMinTime;
            SampleCapabilityParam OilPumpOneCapability = FindSampleCapabilityParam(SHAFT_TYPE.LubricationOilPumpOne);
            OilPumpOneCapability.CycleTime = m_ShaftingParam.m_LubricationOilPumpOne.m_nSampleCycle;
            OilPumpOneCapability.MinSampleTime = (int)m_ShaftingParam.m_LubricationOilPumpOne.m_fltSampleMinTime;
            SampleCapabilityParam OilPumpTwoCapability = FindSampleCapabilityParam(SHAFT_TYPE.LubricationOilPumpTwo);
            OilPumpTwoCapability.CycleTime = m_ShaftingParam.m_LubricationOilPumpTwo.m_nSampleCycle;
            OilPumpTwoCapability.MinSampleTime = (int)m_ShaftingParam.m_LubricationOilPumpTwo.m_fltSampleMinTime;


            WholeCycleSampleParam MainShaftWholeCycle = FindWholeCycleSampleParam(SHAFT_TYPE.MainShaft);
            MainShaftWholeCycle.ReSampleCycle = m_ShaftingParam.m_Spindle.m_nReSampleCycle;
            MainShaftWholeCycle.ReSamplePoints = m_ShaftingParam.m_Spindle.m_nReSamplePoints.ToString();

            WholeCycleSampleParam OilPumpOneWholeCycle = FindWholeCycleSampleParam(SHAFT_TYPE.LubricationOilPumpOne);
            OilPumpOneWholeCycle.ReSampleCycle = m_ShaftingParam.m_LubricationOilPumpOne.m_nReSampleCycle;
            OilPumpOneWholeCycle.ReSamplePoints = m_ShaftingParam.m_LubricationOilPumpOne.m_nReSamplePoints.ToString();

            WholeCycleSampleParam OilPumpTwoWholeCycle = FindWholeCycleSampleParam(SHAFT_TYPE.LubricationOilPumpTwo);
            OilPumpTwoWholeCycle.ReSampleCycle = m_ShaftingParam.m_LubricationOilPumpTwo.m_nReSampleCycle;
            OilPumpTwoWholeCycle.ReSamplePoints = m_ShaftingParam.m_LubricationOilPumpTwo.m_nReSamplePoints.ToString();


            SaveConditionParam MainShaftParam = FindSaveConditionParam(SHAFT_TYPE.MainShaft);
            MainShaftParam.RenneliaLowerLimit = m_ShaftingParam.m_Spindle.m_nRenneliaLowerLimit;
            MainShaftParam.RenneliaUpperLimit = m_ShaftingParam.m_Spindle.m_nRenneliaUpperLimit;
            MainShaftParam.FltDisPSPThreshold = (int)m_ShaftingParam.m_Spindle.m_fltDisPSPThreshold;
            MainShaftParam.selectType = m_ShaftingParam.m_Spindle.m_nRenneliaThresholdType;
            MainShaftParam.FltRenneliaAbsoluteThreshold = (int)m_ShaftingParam.m_Spindle.m_fltRenneliaAbsoluteThreshold;
            MainShaftParam.FltRenneliaRelativeThreshold = (int)m_ShaftingParam.m_Spindle.m_fltRenneliaRelativeThreshold;
            MainShaftParam.FltVibRMSThreshold = m_ShaftingParam.m_Spindle.m_fltVibRMSThreshold;
            MainShaftParam.FltVibAbnormalRMSThreshold = m_ShaftingParam.m_Spindle.m_fltVibAbnormalRMSThreshold;
            MainShaftParam.FltTimingSave = m_ShaftingParam.m_Spindle.m_fltTimingSave;
            MainShaftParam.FltEncryptTime = m_ShaftingParam.m_Spindle.m_fltEncryptedSave;


            SaveConditionParam OilPumpOneParam = FindSaveConditionParam(SHAFT_TYPE.LubricationOilPumpOne);
            OilPumpOneParam.RenneliaLowerLimit = m_ShaftingParam.m_LubricationOilPumpOne.m_nRenneliaLowerLimit;
            OilPumpOneParam.RenneliaUpperLimit = m_ShaftingParam.m_LubricationOilPumpOne.m_nRenneliaUpperLimit;
            OilPumpOneParam.FltDisPSPThreshold = (int)m_ShaftingParam.m_LubricationOilPumpOne.m_fltDisPSPThreshold;
            OilPumpOneParam.selectType = m_ShaftingParam.m_LubricationOilPumpOne.m_nRenneliaThresholdType;
            OilPumpOneParam.FltRenneliaAbsoluteThreshold = (int)m_ShaftingParam.m_LubricationOilPumpOne.m_fltRenneliaAbsoluteThreshold;
            OilPumpOneParam.FltRenneliaRelativeThreshold = (int)m_ShaftingParam.m_LubricationOilPumpOne.m_fltRenneliaRelativeThreshold;
            OilPumpOneParam.FltVibRMSThreshold = m_ShaftingParam.m_LubricationOilPumpOne.m_fltVibRMSThreshold;
            OilPumpOneParam.FltVibAbnormalRMSThreshold = m_ShaftingParam.m_LubricationOilPumpOne.m_fltVibAbnormalRMSThreshold;
            OilPumpOneParam.FltTimingSave = m_ShaftingParam.m_LubricationOilPumpOne.m_fltTimingSave;
            OilPumpOneParam.FltEncryptTime = m_ShaftingParam.m_LubricationOilPumpOne.m_fltEncryptedSave;


            SaveConditionParam OilPumpTwoParam = FindSaveConditionParam(SHAFT_TYPE.LubricationOilPumpTwo);
            OilPumpTwoParam.RenneliaLowerLimit = m_ShaftingParam.m_LubricationOilPumpTwo.m_nRenneliaLowerLimit;
            OilPumpTwoParam.RenneliaUpperLimit = m_ShaftingParam.m_LubricationOilPumpTwo.m_nRenneliaUpperLimit;
            OilPumpTwoParam.FltDisPSPThreshold = (int)m_ShaftingParam.m_LubricationOilPumpTwo.m_fltDisPSPThreshold;
            OilPumpTwoParam.selectType = m_ShaftingParam.m_LubricationOilPumpTwo.m_nRenneliaThresholdType;
            OilPumpTwoParam.FltRenneliaAbsoluteThreshold = (int)m_ShaftingParam.m_LubricationOilPumpTwo.m_fltRenneliaAbsoluteThreshold;
            OilPumpTwoParam.FltRenneliaRelativeThreshold = (int)m_ShaftingParam.m_LubricationOilPumpTwo.m_fltRenneliaRelativeThreshold;
            OilPumpTwoParam.FltVibRMSThreshold = m_ShaftingParam.m_LubricationOilPumpTwo.m_fltVibRMSThreshold;
            OilPumpTwoParam.FltVibAbnormalRMSThreshold = m_ShaftingParam.m_LubricationOilPumpTwo.m_fltVibAbnormalRMSThreshold;
            OilPumpTwoParam.FltTimingSave = m_ShaftingParam.m_LubricationOilPumpTwo.m_fltTimingSave;
            OilPumpTwoParam.FltEncryptTime = m_ShaftingParam.m_LubricationOilPumpTwo.m_fltEncryptedSave;


            StatParam MainShaftStatParam = FindbStatParam(SHAFT_TYPE.MainShaft);
            // A stored 1 checks the box and any other value clears it. Each CheckItems and m_bStat
            // must hold at least as many entries as SHAFTING_STAT_TYPE has names.
            for (int i = 0; i < Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length; i++)
            {
                MainShaftStatParam.CheckItems[i].IsChecked = (m_ShaftingParam.m_Spindle.m_bStat[i] == 1);
            }


            StatParam OilpumpOneStatParam = FindbStatParam(SHAFT_TYPE.LubricationOilPumpOne);
            for (int i = 0; i < Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length; i++)
            {
                OilpumpOneStatParam.CheckItems[i].IsChecked = (m_ShaftingParam.m_LubricationOilPumpOne.m_bStat[i] == 1);
            }

            StatParam OilpumpTwoStatParam = FindbStatParam(SHAFT_TYPE.LubricationOilPumpTwo);
            for (int i = 0; i < Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length; i++)
            {
                OilpumpTwoStatParam.CheckItems[i].IsChecked = (m_ShaftingParam.m_LubricationOilPumpTwo.m_bStat[i] == 1);
            }



            // Each stored entry is applied to the channel row with the same channel ID; channels
            // with no stored entry keep the values InitChannel gave them.
            for (int i = 0; i < Channels.Count; i++)
            {
                foreach (Channel_Key_Value var in m_ShaftingParam.m_vecChnInfo)
                {
                    if (Channels[i].m_HardChannel.m_nChannelID == var.m_nChannelID)
                    {
                        Channels[i].EquipmentTypeID = var.m_bStatus;
                        // Only 0 to 3 index m_ShaftTypeListShow, where 3 is the empty choice; any
                        // other status, such as -1 or 4, shows as an empty string.
                        if (var.m_bStatus > -1 && var.m_bStatus < 4)
                        {
                            Channels[i].Equipment = m_ShaftTypeListShow[var.m_bStatus];
                        }
                        else
                        {
                            Channels[i].Equipment = "";
                        }
                        Channels[i].StaticDistance = (float)var.m_fltValue;
                        // A stored description replaces only an empty one, so text the row already
                        // carries is kept.
                        if (var.m_strInfo != string.Empty && Channels[i].SignalDetail == string.Empty)
                        {
                            Channels[i].SignalDetail = var.m_strInfo;
                        }

                        // Displacement channels also carry their static distance into the matching
                        // row of the static-distance grid, which ModifyParam reads back.
                        if (Channels[i].m_HardChannel.m_nMeterageType == (int)MEASURE_METERAGE.MEASURE_METERAGE_DISPLACEMENT)
                        {
                            foreach (WPFParam staticdis in StaticDisWPFParam)
                            {
                                if (var.m_nChannelID == staticdis.m_ChannelValueKey.m_nChannelID)
                                {
                                    staticdis.StaticDistance = (float)var.m_fltValue;
                                }
                            }
                        }


                        // The send order is stored as a float; -1 means unset and shows as empty,
                        // and 3.0 shows as "3".
                        Channels[i].MessageSendOrder = (int)var.m_fltValue2 == -1 ? string.Empty : ((int)var.m_fltValue2).ToString();
                    }

                }
            }
            m_BladeParam.PropellerBlade = m_ShaftingParam.m_nPropellerBlade;
            // Only 0 and 1 index the two-entry direction list; any other stored value leaves the
            // direction empty.
            if (m_ShaftingParam.m_nBladeDirection > 1 || m_ShaftingParam.m_nBladeDirection < 0)
            {
                m_BladeParam.BladeDirection = "";
            }
            else
            {
                m_BladeParam.BladeDirection = m_bladeDirectionList[m_ShaftingParam.m_nBladeDirection];
            }
        }
        /// <summary>
        /// Clears both channel collections and rebuilds them from GetAxisChannels while a tip is
        /// shown. Every created row starts with the empty equipment choice, and displacement
        /// channels also get a static-distance row.
        /// </summary>
        private void InitChannel()
        {
            DisposeChannels();

            for (int i = 0; i < Channels.Count; i++)
            {
                Channels[i].Signal = null;
            }

            this.Channels.Clear();
            StaticDisWPFParam.Clear();

            // HideTip is in the finally block, so the tip is removed even when channel creation
            // throws.
            m_MainController.ShowTip(MultiLanguage.GetText(7006), false);
            try
            {
                List<HardChannel> AxisChannels = GetAxisChannels();
                if (AxisChannels != null && AxisChannels.Count > 0)
                {
                    foreach (HardChannel var in AxisChannels)
                    {
                        WPFParam pram = WPFParam.CreateWpfChannel(m_MainController, m_HardWareCtrl, var);
                        if (pram != null)
                        {
                            pram.EquipmentList = m_ShaftTypeListShow;
                            // Index 3 is the empty entry, so new channels start unassigned until
                            // RefreshParam applies stored settings.
                            pram.Equipment = m_ShaftTypeListShow[3];
                            // The static row is a separate WPFParam for the same hardware channel,
                            // showing the channel's factual unit and starting from the channel's
                            // stored value as its static distance.
                            if (var.m_nMeterageType == (int)MEASURE_METERAGE.MEASURE_METERAGE_DISPLACEMENT)
                            {
                                WPFParam Static = WPFParam.CreateWpfChannel(m_MainController, m_HardWareCtrl, var);
                                Static.UnitName = var.GetFactUnit();
                                Static.StaticDistance = (float)pram.m_ChannelValueKey.m_fltValue;
                                StaticDisWPFParam.Add(Static);
                            }
                            this.Channels.Add(pram);
                        }
                    }
                }
            }
            finally
            {
                m_MainController.HideTip();
            }
        }
        /// <summary>
        /// Returns the dynamic-style channels followed by the shown analog channels; with no main
        /// controller it returns an empty list.
        /// </summary>
        private List<HardChannel> GetAxisChannels()
        {
            List<HardChannel> axisChannelList = new List<HardChannel>();
            List<HardChannel> analogChannelList = new List<HardChannel>();
            if (null != m_MainController)
            {
                analogChannelList = m_MainController.GetOnLineGroupChannelManage().GetShowAnalogChannels();
                axisChannelList =m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.CHANNEL_DYNA);
            }
            foreach (HardChannel item in analogChannelList)
            {
                axisChannelList.Add(item);
            }

            if (null == axisChannelList)
            {
                axisChannelList = new List<HardChannel>();
            }
            return axisChannelList;
        }


        /// <summary>
        /// Removes each row's handlers through RemovePropertyChangedEvent before clearing, so no
        /// handler outlives its row.
        /// </summary>
        private void DisposeChannels()
        {
            foreach (WPFParam channel in Channels)
            {
                RemovePropertyChangedEvent(channel);
            }
            this.Channels.Clear();
        }

        private void RemovePropertyChangedEvent(WPFParam chn)
        {
        }
        #endregion
        /// <summary>
        /// IChat hook; it reads the channel count, but the loop over the channels does nothing.
        /// </summary>
        public void RefreshChat()
        {
            if (null != Channels)
            {
                int count = Channels.Count;

                for (int i = 0; i < count; i++)
                {
                }
            }
        }

        public void WaitChatRefresh()
        {

        }
        /// <summary>
        /// Reports readiness by always returning true; EndSample does the same.
        /// </summary>
        public bool PrepareSample(Sample_Info sampleInfo)
        {
            return true;
        }
        public bool EndSample()
        {
            return true;
        }
        public void StartReCal(List<string> runSerialNumbers)
        {


        }

        public void EndReCal(List<string> runSerialNumbers)
        {

        }


        public void GetMinContinueDataCount(ref int blockSize)
        {

        }

        /// <summary>
        /// Shows the panel's first child again, closes the drop-down and stores the selected index
        /// as the channel's equipment type. The index follows m_ShaftTypeListShow, and -1 means
        /// nothing is selected.
        /// </summary>
        private void cmbEquipment_MouseLeave(object sender, MouseEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            // Combo boxes with no bound row are ignored.
            if (combobox.DataContext == null) { return; }
            WPFParam param = (combobox.DataContext) as WPFParam;

            if (combobox != null)
            {
                Panel parent = combobox.Parent as Panel;
                parent.Children[0].Visibility = Visibility.Visible;
                combobox.IsDropDownOpen = false;
                param.EquipmentTypeID = combobox.SelectedIndex;
            }
        }

        /// <summary>
        /// Enter runs the same validation as losing focus.
        /// </summary>
        private void tbnPropellerBlade_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbnPropellerBlade_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Shows a warning for non-digit text or for a number outside 1 to 9; the text itself is
        /// left unchanged either way.
        /// </summary>
        private void tbnPropellerBlade_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox txb = sender as System.Windows.Controls.TextBox;
            if (IntegerCheck(txb.Text.ToString()))
            {
                int thenumber;
                if (int.TryParse(txb.Text, out thenumber))
                {
                    if (thenumber > 9 || thenumber < 1)
                    {
                        MessageBox.Show("输入数据不合要求！");
                    }
                }
            }
            else
            {
                MessageBox.Show("输入数据不合要求！");
            }
        }
        /// <summary>
        /// 判断字符串是否只由数字组成
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IntegerCheck(string str)
        {
            // Passes only one or more digits after trimming, with no sign or spaces inside: "07"
            // passes, while "", "-3" and "1.5" fail.
            if (System.Text.RegularExpressions.Regex.IsMatch(str.Trim(), @"^[0-9]\d*$"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// For each static-distance row with a signal, reads the most recent samples and stores
        /// their root mean square as the static distance. The same value goes to the matching row
        /// in Channels.
        /// </summary>
        private void CalSignalStat()
        {
            foreach (WPFParam SignalParam in this.StaticDisWPFParam)
            {
                Signal signal = SignalParam.Signal;
                if (null == signal)
                {
                    continue;
                }
                // The buffer end position is used as the sample count; rows with an empty buffer
                // are skipped.
                Int64 count = signal.GetSerialBufferEndPos();
                if (0 == count)
                {
                    continue;
                }
                // The read length is the sample frequency, capped by what is buffered: at 1000
                // with only 400 buffered it reads 400.
                Int32 nLen = (Int32)signal.GetSampleFreq();
                if (count < nLen)
                {
                    nLen = (Int32)count;
                }
                if (SignalParam.m_HardChannel.m_nUseCoiefType == 2 && nLen <= 3)//电涡流 特征值计算
                {
                    nLen = 5; //原算法不能计算3个以下的值,如果小于3个帕时间是不够的
                }
                // The start is clamped at 0. With 3 buffered samples on a type-2 channel nLen
                // becomes 5, so 3 - 5 = -2 is clamped and the read starts at position 0.
                Int64 nPosFrom = count - nLen;
                if (nPosFrom < 0)
                {
                    nPosFrom = 0;
                }
                float[] pTimer = null;
                float[] pData = null;
                Int64 nAcqCount = signal.ReadSerialDataFromBuffer(0, nPosFrom, nLen, ref pData, ref pTimer, false);

                // A read that returns nothing ends the whole method, so later rows are not updated
                // in this pass.
                if (0 == nAcqCount)
                {
                    return;
                }

                // The channel row is looked up by comparing its hardware channel ID with this
                // row's stored channel ID.
                SignalParam.StaticDistance = ComputeStaticDis(pData);
                // The matching channel in Channels is found by its channel ID.
                foreach (WPFParam chn in Channels)
                {
                    if (chn.m_HardChannel.m_nChannelID == SignalParam.m_ChannelValueKey.m_nChannelID)
                    {
                        chn.m_ChannelValueKey.m_fltValue = SignalParam.StaticDistance;
                    }
                }
            }

        }
        /// <summary>
        /// Root mean square: [3, 4] gives sqrt((9 + 16) / 2), about 3.54. An empty array gives NaN
        /// from 0/0.
        /// </summary>
        private float ComputeStaticDis(float[] data)
        {
            float value = 0;
            foreach (var item in data)
            {
                float val = (float)item;
                value += val * val;
            }
            value = (float)Math.Sqrt(value / data.Length);
            return value;
        }

        /// <summary>
        /// Like the equipment handler, but the index is read from the conBladeDirection control
        /// itself and stored as BlandDirectionTypeNum, 0 or 1 for the two directions or -1 if
        /// nothing is selected.
        /// </summary>
        private void conBladeDirection_MouseLeave(object sender, MouseEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            if (combobox.DataContext == null) { return; }
            BladeParam param = (combobox.DataContext) as BladeParam;

            if (combobox != null)
            {
                Panel parent = combobox.Parent as Panel;
                parent.Children[0].Visibility = Visibility.Visible;
                combobox.IsDropDownOpen = false;
                param.BlandDirectionTypeNum = conBladeDirection.SelectedIndex;
            }
        }

        private void ComputeStaticDistance_Click(object sender, RoutedEventArgs e)
        {
            CalSignalStat();
        }

        /// <summary>
        /// Parameters are written only after the user answers Yes.
        /// </summary>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("是否确定下传参数？", "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                ModifyParam();
            }

        }
        /// <summary>
        /// Copies every row back into m_ShaftingParam by position, rebuilds the channel list, saves
        /// to a string and sends it. Sampling is stopped first and always restarted with ScopSample
        /// at the end, whether the send succeeds or fails.
        /// </summary>
        public void ModifyParam()
        {

            m_MainController.StopSample(false);

           
           
            // Row 0 of each section is the main shaft, and rows 1 and 2 below are the two pumps,
            // matching the order InitTab created them in.
            m_ShaftingParam.m_Spindle.m_nSampleCycle = SampleCycleParams[0].CycleTime;
            m_ShaftingParam.m_Spindle.m_fltSampleMinTime = SampleCycleParams[0].MinSampleTime;
            for (int i = 0; i < Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length; i++)
            {
                m_ShaftingParam.m_Spindle.m_bStat[i] = (BStatParam[0].CheckItems[i].IsChecked ? 1 : 0);
            }

            m_ShaftingParam.m_Spindle.m_nReSampleCycle = this.WholeCycleSampleParam[0].ReSampleCycle;
            // The point count is parsed from the chosen string, for example "64" becomes 64.
            m_ShaftingParam.m_Spindle.m_nReSamplePoints = int.Parse(this.WholeCycleSampleParam[0].ReSamplePoints);


            m_ShaftingParam.m_Spindle.m_nRenneliaLowerLimit = this.SaveConditionParam[0].RenneliaLowerLimit;
            m_ShaftingParam.m_Spindle.m_nRenneliaUpperLimit = this.SaveConditionParam[0].RenneliaUpperLimit;
            // The int casts truncate toward zero, as in RefreshParam, so fractional thresholds are
            // stored as whole numbers.
            m_ShaftingParam.m_Spindle.m_fltDisPSPThreshold = (int)this.SaveConditionParam[0].FltDisPSPThreshold;
            m_ShaftingParam.m_Spindle.m_nRenneliaThresholdType = this.SaveConditionParam[0].selectType;

            m_ShaftingParam.m_Spindle.m_fltRenneliaAbsoluteThreshold = (int)this.SaveConditionParam[0].FltRenneliaAbsoluteThreshold;
            m_ShaftingParam.m_Spindle.m_fltRenneliaRelativeThreshold = (int)this.SaveConditionParam[0].FltRenneliaRelativeThreshold;
            m_ShaftingParam.m_Spindle.m_fltVibRMSThreshold = this.SaveConditionParam[0].FltVibRMSThreshold;


            m_ShaftingParam.m_Spindle.m_fltVibAbnormalRMSThreshold = this.SaveConditionParam[0].FltVibAbnormalRMSThreshold;
            

            m_ShaftingParam.m_Spindle.m_fltTimingSave = this.SaveConditionParam[0].FltTimingSave;
            m_ShaftingParam.m_Spindle.m_fltEncryptedSave = this.SaveConditionParam[0].FltEncryptTime;


            m_ShaftingParam.m_LubricationOilPumpOne.m_nSampleCycle = this.SampleCycleParams[1].CycleTime;
            m_ShaftingParam.m_LubricationOilPumpOne.m_fltSampleMinTime = this.SampleCycleParams[1].MinSampleTime;
            for (int i = 0; i < Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length; i++)
            {
                m_ShaftingParam.m_LubricationOilPumpOne.m_bStat[i] = (BStatParam[1].CheckItems[i].IsChecked ? 1 : 0);
            }
            m_ShaftingParam.m_LubricationOilPumpOne.m_nReSampleCycle = this.WholeCycleSampleParam[1].ReSampleCycle;
            m_ShaftingParam.m_LubricationOilPumpOne.m_nReSamplePoints = int.Parse(this.WholeCycleSampleParam[1].ReSamplePoints);


            m_ShaftingParam.m_LubricationOilPumpOne.m_nRenneliaLowerLimit = this.SaveConditionParam[1].RenneliaLowerLimit;
            m_ShaftingParam.m_LubricationOilPumpOne.m_nRenneliaUpperLimit = this.SaveConditionParam[1].RenneliaUpperLimit;
            m_ShaftingParam.m_LubricationOilPumpOne.m_fltDisPSPThreshold = (int)this.SaveConditionParam[1].FltDisPSPThreshold;
            m_ShaftingParam.m_LubricationOilPumpOne.m_nRenneliaThresholdType = this.SaveConditionParam[1].selectType;

            m_ShaftingParam.m_LubricationOilPumpOne.m_fltRenneliaAbsoluteThreshold = (int)this.SaveConditionParam[1].FltRenneliaAbsoluteThreshold;
            m_ShaftingParam.m_LubricationOilPumpOne.m_fltRenneliaRelativeThreshold = (int)this.SaveConditionParam[1].FltRenneliaRelativeThreshold;
            m_ShaftingParam.m_LubricationOilPumpOne.m_fltVibRMSThreshold = this.SaveConditionParam[1].FltVibRMSThreshold;
            m_ShaftingParam.m_LubricationOilPumpOne.m_fltVibAbnormalRMSThreshold = this.SaveConditionParam[1].FltVibAbnormalRMSThreshold;


            m_ShaftingParam.m_LubricationOilPumpOne.m_fltTimingSave = this.SaveConditionParam[1].FltTimingSave;
            m_ShaftingParam.m_LubricationOilPumpOne.m_fltEncryptedSave = this.SaveConditionParam[1].FltEncryptTime;


            m_ShaftingParam.m_LubricationOilPumpTwo.m_nSampleCycle = this.SampleCycleParams[2].CycleTime;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltSampleMinTime = this.SampleCycleParams[2].MinSampleTime;
            for (int i = 0; i < Enum.GetNames(typeof(SHAFTING_STAT_TYPE)).Length; i++)
            {
                m_ShaftingParam.m_LubricationOilPumpTwo.m_bStat[i] = (BStatParam[2].CheckItems[i].IsChecked ? 1 : 0);
            }
            m_ShaftingParam.m_LubricationOilPumpTwo.m_nReSampleCycle = this.WholeCycleSampleParam[2].ReSampleCycle;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_nReSamplePoints = int.Parse(this.WholeCycleSampleParam[2].ReSamplePoints);


            m_ShaftingParam.m_LubricationOilPumpTwo.m_nRenneliaLowerLimit = this.SaveConditionParam[2].RenneliaLowerLimit;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_nRenneliaUpperLimit = this.SaveConditionParam[2].RenneliaUpperLimit;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltDisPSPThreshold = (int)this.SaveConditionParam[2].FltDisPSPThreshold;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_nRenneliaThresholdType = this.SaveConditionParam[2].selectType;

            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltRenneliaAbsoluteThreshold = (int)this.SaveConditionParam[2].FltRenneliaAbsoluteThreshold;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltRenneliaRelativeThreshold = (int)this.SaveConditionParam[2].FltRenneliaRelativeThreshold;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltVibRMSThreshold = this.SaveConditionParam[2].FltVibRMSThreshold;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltVibAbnormalRMSThreshold = this.SaveConditionParam[2].FltVibAbnormalRMSThreshold;


            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltTimingSave = this.SaveConditionParam[2].FltTimingSave;
            m_ShaftingParam.m_LubricationOilPumpTwo.m_fltEncryptedSave = this.SaveConditionParam[2].FltEncryptTime;



            // The stored channel list is emptied and rebuilt from the current rows, so entries for
            // channels no longer shown are dropped.
            if (m_ShaftingParam.m_vecChnInfo != null && m_ShaftingParam.m_vecChnInfo.Count > 0)
                m_ShaftingParam.m_vecChnInfo.Clear();

            for (int i = 0; i < Channels.Count; i++)
            {
                HardChannel ch = new HardChannel();
                // Each entry is built on a fresh HardChannel; only the fields set below come from
                // the row.
                Channel_Key_Value key = new Channel_Key_Value(ch);
                key.m_strIP = "";
                key.m_nChannelID = Channels[i].m_HardChannel.m_nChannelID;
                key.m_bStatus = Channels[i].EquipmentTypeID;
                key.m_nValue3 = Channels[i].m_HardChannel.m_nMeterageType;
                int result = 0;
                // An empty or non-numeric send order is stored as -1, which RefreshParam shows as
                // empty again.
                if (!int.TryParse(Channels[i].MessageSendOrder, out result))
                {
                    result = -1;
                }
                key.m_fltValue2 = result;
                // Only displacement channels have a static row, so only they take a static
                // distance from it here.
                foreach (WPFParam var in this.StaticDisWPFParam)
                {
                    if (var.m_ChannelValueKey.m_nChannelID == key.m_nChannelID)
                    {
                        key.m_fltValue = var.StaticDistance;
                    }
                }
                key.m_strInfo = Channels[i].SignalDetail;
                m_ShaftingParam.m_vecChnInfo.Add(key);
            }
            // The blade count is copied unchecked; the 1 to 9 check on the text box only warns.
            m_ShaftingParam.m_nPropellerBlade = m_BladeParam.PropellerBlade;
            // The direction index comes from BlandDirectionTypeNum, which follows the shown
            // direction, whether the user picked it or RefreshParam loaded it.
            m_ShaftingParam.m_nBladeDirection = m_BladeParam.BlandDirectionTypeNum;

            // Save serializes the updated parameters, and SetShaftingParam sends that string.
            String strCfg = m_ShaftingParam.Save();



            {
                bool bRetn = m_HardWareCtrl.SetShaftingParam(strCfg);

                // After a successful send the view reloads from the controller with RefreshParam,
                // so it shows what the hardware now reports.
                if (bRetn == true)
                {
                    MessageBox.Show("参数下传成功!", "DORVAREN");
                    RefreshParam();
                }
                else
                {
                    MessageBox.Show("离线参数下传失败！", "DORVAREN");
                }
                m_MainController.ScopSample();

            }
        }

        /// <summary>
        /// Offers the empty choice, this row's own order if it has one, and every number from 1 to
        /// the channel count that no channel holds. With three channels holding "2", "" and "1",
        /// the second row gets "" and "3", and the first row gets "", "2" and "3".
        /// </summary>
        private void cmbMessageSendOrder_DropDownOpened(object sender, EventArgs e)
        {

            ComboBox combobox = sender as ComboBox;
            if (combobox == null || combobox.DataContext == null) { return; }
            WPFParam param= (combobox.DataContext) as WPFParam;
            List<string> MessageOrderList = new List<string>() { string.Empty };
            if (!string.IsNullOrEmpty(param.MessageSendOrder))
                MessageOrderList.Add(param.MessageSendOrder);
            List<string> imChyn = new List<string>();
            for (int i = 0; i < Channels.Count; i++)
            {
                if (!string.IsNullOrEmpty(Channels[i].MessageSendOrder))
                    imChyn.Add(Channels[i].MessageSendOrder);
            }
            // Orders already held by any channel, including this row's own, are skipped; this
            // row's own order was added above, so it appears once.
            foreach (var item in GetAllMessageSendOrder())
            {
                if (imChyn.Contains(item)||string.IsNullOrEmpty(item)) continue;
                MessageOrderList.Add(item);
            }
            combobox.ItemsSource = MessageOrderList;
        }
        /// <summary>
        /// Returns the empty choice followed by "1" to the channel count, so three channels give
        /// "", "1", "2", "3".
        /// </summary>
        List<string> GetAllMessageSendOrder()
        {
            List<string> messageOrderList = new List<string>() { string.Empty };
            for (int i = 0; i < Channels.Count; i++)
            {
                messageOrderList.Add((i + 1).ToString());
            }
            return messageOrderList;
        }
    }
}
