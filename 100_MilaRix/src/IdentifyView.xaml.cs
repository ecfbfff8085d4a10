/*
 * Runs a stepped frequency sweep and plots the complex response at each step. The user sets the
 * start and end frequency, step count, amplitude and dwell time, and picks one hardware signal
 * source for each measurement node. Start drives every source through each frequency in turn.
 * Data-changed events from the reference and response time signals fill per-item blocks; once a
 * dwell has settled, the last quarter of each block goes to DrataZo.CalcComplexPower, and the real
 * and imaginary results are plotted against the current frequency. When the frequency list runs
 * out, the identified frequency and damping are stored and the sweep stops; SetParam must be
 * called before anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using PelviFen;
using FenbeVel;
using ParamCommonControl;
using ViewControl;
using Channel_Key = Channel.Channel_Key;

namespace MilaRix
{
    /// <summary>
    /// IdentifyView.xaml 的交互逻辑
    /// </summary>
    public partial class IdentifyView : UserControl
    {
        #region 变量
        /// <summary>
        /// One row per SpiritCfg node, bound to m_ItemsControl. Each row holds the chosen extra
        /// signal and the SignalSourceParam built from it; Start refuses to run while any row lacks
        /// that param.
        /// </summary>
        private List<NewSignalSourceParam> m_lstNewSignalSourceParam;

        private IMainController m_MainController;
        /// <summary>
        /// Cap on samples per dwell block; for example a 51200 Hz sample rate with StandTime 3
        /// gives 153600, which is clipped to 124000.
        /// </summary>
        private const int MAXDataCount = 124000;

        /// <summary>
        /// Gives the aligned positions across all reference and response signals; it is reset on
        /// every frequency switch so each dwell starts fresh.
        /// </summary>
        private ProcessData m_ProcessData;
        private SignalSourceHelper m_SignalSourceHelper;
        private SweptType m_CurrentSweptType;
        private List<SpiritCfg> m_lstSpiritCfg;

        /// <summary>
        /// Sweep settings cached from IdentifyModuleCfg by InitControlValue and updated by the text
        /// box handlers. StandTime serves both as the settling time in seconds and, times the
        /// sample rate, as the block length.
        /// </summary>
        private float StartFreq;
        private float EndFreq;
        private int StepCount;
        private float MageValue;
        private float StandTime;

        /// <summary>
        /// Built by InitSignalItem, with at most one reference item and one response item per node;
        /// the two lists are walked in the same order to fill and copy data.
        /// </summary>
        private List<PureSignalItem> m_RefSignalItems;
        private List<PureSignalItem> m_ResponseSignalItems;

        /// <summary>
        /// Frequencies still to visit. SwitchSignalSource removes the head each step, so an empty
        /// list while data arrives means the current point is the last one.
        /// </summary>
        private List<float> m_lstFreq;
        /// <summary>
        /// Flat buffers reallocated by SwitchSignalSource to m times the item count, where m is a
        /// quarter of DataCount; item i occupies the range [i*m, (i+1)*m).
        /// </summary>
        private float[] m_RefData;
        private float[] m_ResponseData;
        /// <summary>
        /// Samples per dwell: the smaller of the first reference signal's sample rate times
        /// StandTime and MAXDataCount.
        /// </summary>
        private int DataCount;
        private List<WPFExtraSignal> m_lstExtraSignal;
        /// <summary>
        /// Frequency currently being output; it is the X value of every plotted point.
        /// </summary>
        private float m_CurrentFreq;

        /// <summary>
        /// Time of the last frequency switch. While m_IsModifyBreath is true, data arriving before
        /// StandTime seconds have passed is discarded so the response can settle.
        /// </summary>
        private DateTime m_ModifyBreathTime;
        private bool m_IsModifyBreath;
        #endregion

        #region 事件
        /// <summary>
        /// Creates empty collections up front so that the handlers and Dispose still work when Init
        /// returns early because there is no accepted tune info.
        /// </summary>
        public IdentifyView()
        {
            InitializeComponent();
            m_SignalSourceHelper = new SignalSourceHelper();
            m_ProcessData = new ProcessData();

            m_RefSignalItems = new List<PureSignalItem>();
            m_ResponseSignalItems = new List<PureSignalItem>();
            m_lstFreq = new List<float>();

            m_ModifyBreathTime = DateTime.Now;
            m_IsModifyBreath = false;
            m_lstExtraSignal = new List<WPFExtraSignal>();
            m_lstNewSignalSourceParam = new List<NewSignalSourceParam>();
            m_lstSpiritCfg = new List<SpiritCfg>();
        }

        /// <summary>
        /// Stores the controller, turns analysis status off and builds the view. This must come
        /// first because Init and every handler dereference m_MainController.
        /// </summary>
        public void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            m_MainController.ChangeAnalysisStatus(false);
            Init();
        }

        /// <summary>
        /// Without accepted tune info nothing is built and the controls keep their markup defaults.
        /// The extra signal list is built first because each node row shares it, and
        /// UpdateItemsControl (called from InitControlValue) matches stored channels against it.
        /// </summary>
        private void Init()
        {
            if (ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo() == null)
            {
                return;
            }
            m_lstSpiritCfg = ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo().GetSpiritCfg();
            InitExtraSignalSource();
            InitNewExtraSignalSource();
            InitSignalItem();
            InitControlValue();
            // Detaching before attaching keeps repeated SetParam calls from subscribing each
            // handler twice; removing a delegate that was never added does nothing.
            RemoveEvent();

            m_PhaseErrorChart.GetChart().Init();
            AddEvent();

            // Starts in the idle state: inputs and Save are enabled and Stop is disabled.
            SetControlStatus(false);
        }

        /// <summary>
        /// Only the RepeatPower button changes the sweep type; any other sender leaves it as it
        /// was.
        /// </summary>
        private void rbSweptType_Click(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn == rbRepeatPower)
                m_CurrentSweptType = SweptType.RepeatPower;
        }

        private void RemoveEvent()
        {
            tbStartFreq.LostFocus -= new RoutedEventHandler(tbStartFreq_LostFocus);
            tbStartFreq.KeyDown -= new KeyEventHandler(txtStartFreq_KeyDown);

            tbEndFreq.LostFocus -= new RoutedEventHandler(tbEndFreq_LostFocus);
            tbEndFreq.KeyDown -= new KeyEventHandler(txtEndFreq_KeyDown);

            tbStepCount.LostFocus -= new RoutedEventHandler(tbStepCount_LostFocus);
            tbStepCount.KeyDown -= new KeyEventHandler(txtStepCount_KeyDown);

            tbMageValue.LostFocus -= new RoutedEventHandler(tbMageValue_LostFocus);
            tbMageValue.KeyDown -= new KeyEventHandler(tbMageValue_KeyDown);

            tbStandTime.LostFocus -= new RoutedEventHandler(tbStandTime_LostFocus);
            tbStandTime.KeyDown -= new KeyEventHandler(tbStandTime_KeyDown); ;

            btnStart.Click -= new RoutedEventHandler(btnStart_Click);
            btnStop.Click -= new RoutedEventHandler(btnStop_Click);
            btnSave.Click -= new RoutedEventHandler(btnSave_Click);
            btnBmp.Click -= new RoutedEventHandler(btnBmp_Click);
        }
        private void AddEvent()
        {
            tbStartFreq.LostFocus += new RoutedEventHandler(tbStartFreq_LostFocus);
            tbStartFreq.KeyDown += new KeyEventHandler(txtStartFreq_KeyDown);

            tbEndFreq.LostFocus += new RoutedEventHandler(tbEndFreq_LostFocus);
            tbEndFreq.KeyDown += new KeyEventHandler(txtEndFreq_KeyDown);

            tbStepCount.LostFocus += new RoutedEventHandler(tbStepCount_LostFocus);
            tbStepCount.KeyDown += new KeyEventHandler(txtStepCount_KeyDown);

            tbMageValue.LostFocus += new RoutedEventHandler(tbMageValue_LostFocus);
            tbMageValue.KeyDown += new KeyEventHandler(tbMageValue_KeyDown);

            tbStandTime.LostFocus += new RoutedEventHandler(tbStandTime_LostFocus);
            tbStandTime.KeyDown += new KeyEventHandler(tbStandTime_KeyDown);

            btnStart.Click += new RoutedEventHandler(btnStart_Click);
            btnStop.Click += new RoutedEventHandler(btnStop_Click);
            btnSave.Click += new RoutedEventHandler(btnSave_Click);
            btnBmp.Click += new RoutedEventHandler(btnBmp_Click);
        }

        /// <summary>
        /// Checks run in order: tune info, the three sweep fields, a source on every row, then
        /// signal items. After that, the machine, channel, cell and node of each chosen source are
        /// written to IdentifyModuleCfg so UpdateItemsControl can restore the selection next time,
        /// the inputs are locked and the sweep starts.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo() == null)
            {
                DHMsgBox.Show(41289);
                return;
            }
            if (string.IsNullOrEmpty(tbStartFreq.Text) || string.IsNullOrEmpty(tbEndFreq.Text) || string.IsNullOrEmpty(tbStepCount.Text))
            {
                DHMsgBox.Show(41276);
                return;
            }
            foreach (NewSignalSourceParam item in m_lstNewSignalSourceParam)
            {
                if (item.SignalSourceParam == null)
                {
                    DHMsgBox.Show(41277);
                    return;
                }
            }
            // A shared source only produces a message here; execution continues to the next check.
            if (IsRepeatSignalSource())
            {
                DHMsgBox.Show(41278);
            }
            // At least one item of each kind is required, since StartSwept reads the sample rate
            // from m_RefSignalItems[0].
            if (m_RefSignalItems.Count == 0 || m_ResponseSignalItems.Count == 0)
            {
                DHMsgBox.Show(41279);
                return;
            }
            List<PurityChannelItem> lstSignalSourceInfo = new List<PurityChannelItem>();
            foreach (NewSignalSourceParam item in m_lstNewSignalSourceParam)
            {
                PurityChannelItem s_item = new PurityChannelItem();
                s_item.SetMachineId(item.SignalSourceParam.Signal.GetMachineID());
                s_item.SetChannnelId(item.SignalSourceParam.Signal.GetMacChnID());
                s_item.SetCellId(item.SignalSourceParam.Signal.GetMacCellID());
                s_item.SetMeaNode(item.MeaNode);
                lstSignalSourceInfo.Add(s_item);
            }
            ModalSystemMgr.Instance.IdentifyModuleCfg.SetSignalSourceParam(lstSignalSourceInfo);
            SetControlStatus(true);
            StartSwept();
        }

        /// <summary>
        /// Compares each row against the rows seen before it and returns true when two rows with
        /// different nodes use signals with the same serial number. For example, nodes 1 and 2 both
        /// set to serial S give true.
        /// </summary>
        private bool IsRepeatSignalSource()
        {
            bool flag = false;
            List<NewSignalSourceParam> tempSignalSourceParam = new List<NewSignalSourceParam>();
            foreach (NewSignalSourceParam item in m_lstNewSignalSourceParam)
            {
                foreach (NewSignalSourceParam tempItem in tempSignalSourceParam)
                {
                    if (tempItem.MeaNode != item.MeaNode && tempItem.SignalSourceParam.Signal.GetSerialNumber() == item.SignalSourceParam.Signal.GetSerialNumber())
                    {
                        flag = true;
                        break;
                    }
                }
                tempSignalSourceParam.Add(item);
            }
            return flag;
        }

        /// <summary>
        /// Signal_EventDataChanged calls this with null arguments off the UI thread, so the control
        /// update goes through the Dispatcher; the hardware stop and handler detaching follow.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
                {
                    SetControlStatus(false);
                }));
            StopWept();
        }

        /// <summary>
        /// true locks all inputs and Save and enables Stop; false does the reverse. The image
        /// export button is not touched and stays usable in both states.
        /// </summary>
        private void SetControlStatus(bool IsStart)
        {
            btnStart.IsEnabled = !IsStart;
            btnStop.IsEnabled = IsStart;
            btnSave.IsEnabled = !IsStart;

            tbStartFreq.IsEnabled = !IsStart;
            tbEndFreq.IsEnabled = !IsStart;
            tbStepCount.IsEnabled = !IsStart;
            tbMageValue.IsEnabled = !IsStart;
            tbStandTime.IsEnabled = !IsStart;
        }
        /// <summary>
        /// Builds a single shape from the identified frequency and damping plus the model and
        /// measured shapes of the accepted tune info. The modal directory is switched to
        /// PurityModel only for this save and then set back to Model, so later saves go to the
        /// usual folder.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            IProject Project = m_MainController.GetIProject();
            TuneInfo TuneInfo = ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo();
            if (Project == null || TuneInfo == null)
                return;
            ModalSingleShape s = new ModalSingleShape();

            s.Frequency = ModalSystemMgr.Instance.IdentifyModuleCfg.GetResFreq();
            s.DampingRatio = ModalSystemMgr.Instance.IdentifyModuleCfg.GetResDamp();
            s.Model = TuneInfo.GetModalSingleShape().Model;
            s.MeaShapes = TuneInfo.GetModalSingleShape().MeaShapes;
            List<ModalSingleShape> lstModalSingleShape = new List<ModalSingleShape>() { s };
            ModelService.ST.Init(Project);
            ModelService.ST.ModelParam.SetModalDir(CommonDefine.PurityModel);
            ModalShapeHelper.Save(lstModalSingleShape);
            ModelService.ST.ModelParam.SetModalDir(CommonDefine.Model);
        }

        /// <summary>
        /// 信号源回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbExtraSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box's DataContext is its row. The param is cleared first, so an empty
            // selection leaves the row without a source, and Start rejects it.
            NewSignalSourceParam temp = (sender as ComboBox).DataContext as NewSignalSourceParam;
            if (temp != null)
            {
                temp.SignalSourceParam = null;
            }
            WPFExtraSignal item = (sender as ComboBox).SelectedItem as WPFExtraSignal;
            if (item == null)
                return;
            temp.SelectExtraSignal = item;
            // A new hardware param is built for each selection rather than reusing the previous
            // one.
            temp.SignalSourceParam = ChangeSignalSourceParam(item);
        }

        #region 控制框回调
        /// <summary>
        /// 扫频起始频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbStartFreq_LostFocus(object sender, RoutedEventArgs e)
        {


            // Text that is not numeric or not above zero clears the box and keeps the previous
            // StartFreq. A valid value goes both to the field and to the shared config, so it
            // survives reopening the view.
            string text = tbStartFreq.Text;
            float Value;
            bool yn = float.TryParse(text, out Value);
            if (!yn || Value <= 0)
            {
                tbStartFreq.Text = "";
                return;
            }
            StartFreq = Value;

            ModalSystemMgr.Instance.IdentifyModuleCfg.SetStartFreq(Value);
        }
        /// <summary>
        /// Pressing Enter commits the value through the same path as losing focus, without leaving
        /// the box.
        /// </summary>
        private void txtStartFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbStartFreq_LostFocus(sender, e);
            }
        }


        /// <summary>
        /// 扫频终止频率
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbEndFreq_LostFocus(object sender, RoutedEventArgs e)
        {

            // Same rule as the start frequency: a value that is not positive is rejected by
            // clearing the box.
            string text = tbEndFreq.Text;
            float Value;
            bool yn = float.TryParse(text, out Value);
            if (!yn || Value <= 0)
            {
                tbEndFreq.Text = "";
                return;
            }
            EndFreq = Value;

            ModalSystemMgr.Instance.IdentifyModuleCfg.SetEndFreq(Value);
        }
        private void txtEndFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbEndFreq_LostFocus(sender, e);
            }
        }


        /// <summary>
        /// 扫频步数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbStepCount_LostFocus(object sender, RoutedEventArgs e)
        {


            // Must parse as an int, so "2.5" is rejected and the box is cleared.
            string text = tbStepCount.Text;
            int Value;
            bool yn = int.TryParse(text, out Value);
            if (!yn || Value <= 0)
            {
                tbStepCount.Text = "";
                return;
            }
            StepCount = Value;
            ModalSystemMgr.Instance.IdentifyModuleCfg.SetStepCount(Value);
        }
        private void txtStepCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbStepCount_LostFocus(sender, e);
            }
        }


        /// <summary>
        /// 幅度值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMageValue_LostFocus(object sender, RoutedEventArgs e)
        {

            // Amplitude before the per-node ratio scaling done in SwitchSignalSource.
            string text = tbMageValue.Text;
            float Value;
            bool yn = float.TryParse(text, out Value);
            if (!yn || Value <= 0)
            {
                tbMageValue.Text = "";
                return;
            }
            MageValue = Value;
            ModalSystemMgr.Instance.IdentifyModuleCfg.SetMageValue(Value);
        }
        private void tbMageValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbMageValue_LostFocus(sender, e);
            }
        }


        /// <summary>
        /// 驻留时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbStandTime_LostFocus(object sender, RoutedEventArgs e)
        {


            // Parsed as an int even though StandTime is a float, so fractional seconds are
            // rejected.
            string text = tbStandTime.Text;
            int Value;
            bool yn = int.TryParse(text, out Value);
            if (!yn || Value <= 0)
            {
                tbStandTime.Text = "";
                return;
            }
            StandTime = Value;
            ModalSystemMgr.Instance.IdentifyModuleCfg.SetStandTime(Value);
        }
        private void tbStandTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbStandTime_LostFocus(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Queries the online time signals, then asks PurityChannelMgr for each node's reference
        /// signal (true) and response signal (false). The flag passed to PureSignalItem has the
        /// opposite value for the same role, and nodes with no match add nothing.
        /// </summary>
        private void InitSignalItem()
        {
            m_RefSignalItems.Clear();
            m_ResponseSignalItems.Clear();
            if (m_lstSpiritCfg.Count == 0)
                return;
            // Only time signals are searched for reference and response signals.
            List<int> lstChnStyle = new List<int>()
            {
                Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME 
            };
            List<Algorithm.Signal> SignalList = new List<Algorithm.Signal>();
            m_MainController.GetOnlineQuery().FindSignal(lstChnStyle, ref SignalList, true, false);

            // Without any time signals both lists stay empty, and Start then refuses to run.
            if (SignalList.Count == 0)
                return;
            Algorithm.Signal RefSignal = null, ResponseSignal = null;
            foreach (var item in m_lstSpiritCfg)
            {
                // Each node may add one reference item and one response item.
                ModalSystemMgr.Instance.PurityChannelMgr.GetSignal(SignalList, item.MeaNodeID, true, out RefSignal);
                ModalSystemMgr.Instance.PurityChannelMgr.GetSignal(SignalList, item.MeaNodeID, false, out ResponseSignal);
                if (RefSignal != null)
                {
                    PureSignalItem p = new PureSignalItem(RefSignal, false, item.MeaNodeID);
                    m_RefSignalItems.Add(p);
                }
                if (ResponseSignal != null)
                {
                    PureSignalItem p = new PureSignalItem(ResponseSignal, true, item.MeaNodeID);
                    m_ResponseSignalItems.Add(p);
                }
            }
        }
        /// <summary>
        /// Creates one row per node, labelled with a localized prefix followed by the node ID.
        /// Every row references the same m_lstExtraSignal instance, so clearing that list empties
        /// all the combo boxes.
        /// </summary>
        private void InitNewExtraSignalSource()
        {
            if (m_lstSpiritCfg.Count == 0)
                return;
            m_lstNewSignalSourceParam.Clear();
            NewSignalSourceParam temp;
            foreach (SpiritCfg item in m_lstSpiritCfg)
            {
                temp = new NewSignalSourceParam();
                temp.MeaNode = item.MeaNodeID;
                temp.SpiritCfg = item;
                temp.ShowText = ObdeVio.MultiLanguage.GetText(41222) + item.MeaNodeID;
                temp.WPFExtraSignalItems = m_lstExtraSignal;
                m_lstNewSignalSourceParam.Add(temp);
            }
            m_ItemsControl.ItemsSource = m_lstNewSignalSourceParam;
        }

        /// <summary>
        /// Copies the config values into the fields and text boxes. The centre frequency comes from
        /// the accepted tune shape and is display only.
        /// </summary>
        private void InitControlValue()
        {
            StartFreq = ModalSystemMgr.Instance.IdentifyModuleCfg.GetStartFreq();
            EndFreq = ModalSystemMgr.Instance.IdentifyModuleCfg.GetEndFreq();
            StepCount = ModalSystemMgr.Instance.IdentifyModuleCfg.GetStepCount();
            StandTime = ModalSystemMgr.Instance.IdentifyModuleCfg.GetStandTime();
            MageValue = ModalSystemMgr.Instance.IdentifyModuleCfg.GetMageValue();

            tbStartFreq.Text = ModalSystemMgr.Instance.IdentifyModuleCfg.GetStartFreq().ToString();
            tbEndFreq.Text = ModalSystemMgr.Instance.IdentifyModuleCfg.GetEndFreq().ToString();
            tbStepCount.Text = ModalSystemMgr.Instance.IdentifyModuleCfg.GetStepCount().ToString();
            tbStandTime.Text = ModalSystemMgr.Instance.IdentifyModuleCfg.GetStandTime().ToString();
            tbMageValue.Text = ModalSystemMgr.Instance.IdentifyModuleCfg.GetMageValue().ToString();

            TuneInfo TuneInfo = ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo();
            if (TuneInfo != null)
                tbCenterFreq.Text = TuneInfo.GetModalSingleShape().Frequency.ToString();
            UpdateItemsControl();
        }

        /// <summary>
        /// 更新信号源选择下的信息
        /// </summary>
        private void UpdateItemsControl()
        {
            List<PurityChannelItem> lstChannelitem = ModalSystemMgr.Instance.IdentifyModuleCfg.ChannelItems;
            if (lstChannelitem.Count == 0)
                return;
            for (int i = 0; i < m_lstNewSignalSourceParam.Count; i++)
            {
                int MeaNode = m_lstNewSignalSourceParam[i].MeaNode;
                PurityChannelItem TempChannel = null;
                foreach (PurityChannelItem channelItem in lstChannelitem)
                {
                    if (channelItem.GetMeaNode() == MeaNode)
                    {
                        TempChannel = channelItem;
                    }
                }
                if (TempChannel == null)
                    continue;

                foreach (WPFExtraSignal wpfExtraSignal in m_lstNewSignalSourceParam[i].WPFExtraSignalItems)
                {
                    if (wpfExtraSignal.Signal.GetMachineID() == TempChannel.GetMachineId()
                        && wpfExtraSignal.Signal.GetMacChnID() == TempChannel.GetChannelId()
                        && wpfExtraSignal.Signal.GetMacCellID() == TempChannel.GetCellId())
                    {
                        m_lstNewSignalSourceParam[i].SelectExtraSignal = wpfExtraSignal;
                        m_lstNewSignalSourceParam[i].SignalSourceParam = ChangeSignalSourceParam(wpfExtraSignal);
                    }
                }
            }
        }

        /// <summary>
        /// Walks every channel group and keeps channels of SIGNAL_SOURCE style that report
        /// IsSignalSource and have a time signal from the online analysis. Groups or channels that
        /// fail any check are skipped.
        /// </summary>
        private void InitExtraSignalSource()
        {
            m_lstExtraSignal.Clear();
            List<ChannelGroup> lstgroup = m_MainController.GetOnLineGroupChannelManage().GetAllChannelGroup();
            foreach (ChannelGroup cg in lstgroup)
            {
                if (cg == null) continue;
                //track为信号源
                List<HardChannel> channelist = cg.GetChannelBaseChannelStyle(Channel.CHANNEL_STYLE.SIGNAL_SOURCE);
                if (channelist == null || channelist.Count == 0)
                    continue;
                foreach (HardChannel ch in channelist)
                {
                    if (ch.IsSignalSource())
                    {
                        Channel_Key key = new Channel_Key(ch);
                        Algorithm.Signal sig = (m_MainController.GetOnlineAnalysisTime() as IAnalysisTime).GetSignalBaseHardChannel(ch);
                        if (sig != null)
                        {
                            WPFExtraSignal wpf = new WPFExtraSignal();
                            wpf.Signal = sig;
                            wpf.ChannelName = sig.GetName();
                            wpf.Channel = ch;
                            wpf.ChnGroup = cg;
                            m_lstExtraSignal.Add(wpf);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new helper on each call and configures it with the hardware controller and
        /// whether a new-style signal source exists before creating the param; the helper is not
        /// kept.
        /// </summary>
        private SignalSourceParam ChangeSignalSourceParam(WPFExtraSignal wpfExtraSignal)
        {
            Algorithm.Signal signal = wpfExtraSignal.Signal;
            HardChannel hardChannel = wpfExtraSignal.Channel;
            ChannelGroup channelGroup = wpfExtraSignal.ChnGroup;

            SignalSourceHelper s = new SignalSourceHelper();
            s.SetParam(m_MainController.GetHardWareCtrl(), m_MainController);
            s.SetIsExistNewSignalSource(m_MainController.GetHardWareCtrl().IsExistNewSignalSource());
            SignalSourceParam sp = s.CreateSignalSourceParam(signal, hardChannel, channelGroup);

            return sp;
        }
        /// <summary>
        /// Clears the chart and sets its X range, pauses sampling, and starts the sources only if a
        /// handle exists and they are not running. It then builds the frequency list, sizes the
        /// blocks, hooks the data events and, through SwitchSignalSource, starts the first
        /// frequency before sampling resumes.
        /// </summary>
        private void StartSwept()
        {
            m_PhaseErrorChart.GetChart().ClearPointItem();
            m_PhaseErrorChart.GetChart().SetMaxMinX(EndFreq, StartFreq);
            int IsHandle = 0, IsStart = 0;
            m_MainController.GetHardWareCtrl().IsSignalSourceHandle(out IsHandle);
            m_MainController.GetHardWareCtrl().IsSignalSourceStart(out IsStart);
            m_MainController.StopSample(false);
            if (IsHandle == 1 && IsStart == 0)
            {
                m_MainController.GetHardWareCtrl().StartSignalSource();
            }

            m_lstFreq.Clear();
            // StepCount+1 points include both ends: start 10, end 20 and 4 steps give a step of
            // 2.5 and the points 10, 12.5, 15, 17.5, 20. If the end is below the start, the list
            // descends.
            float stepvalue = (EndFreq - StartFreq) / StepCount;
            for (int i = 0; i < StepCount + 1; i++)
            {
                m_lstFreq.Add(StartFreq + stepvalue * i);
            }

            // The first reference signal's sample rate sizes the block for every item.
            int dataCount = (int)(m_RefSignalItems[0].SourceSignal.GetSampleFreq() * StandTime);
            DataCount = dataCount > MAXDataCount ? MAXDataCount : dataCount;

            foreach (PureSignalItem item in m_RefSignalItems)
            {
                item.SetBlockSize(StandTime);
            }

            foreach (PureSignalItem item in m_ResponseSignalItems)
            {
                item.SetBlockSize(StandTime);
            }
            AddSiganlDataChangeEvent();

            // The length passed here is DataCount/4, which matches the quarter block copied for
            // each item in Signal_EventDataChanged.
            ModalSystemMgr.Instance.DrataZo.SetSweepParam(m_lstFreq.Count, DataCount / 4, ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo().GetSpiritCfgIdx());
            SwitchSignalSource();
            m_MainController.ForceScopeSample();
        }

        /// <summary>
        /// Pauses sampling, stops the sources only when a handle exists and they are running, then
        /// detaches the data handlers so further data no longer advances the sweep.
        /// </summary>
        private void StopWept()
        {
            m_MainController.StopSample(false);
            int IsHandle = 0, IsStart = 0;
            m_MainController.GetHardWareCtrl().IsSignalSourceHandle(out IsHandle);
            m_MainController.GetHardWareCtrl().IsSignalSourceStart(out IsStart);
            if (IsHandle == 1 && IsStart == 1)
            {
                m_MainController.GetHardWareCtrl().StopSignalSource();
            }
            RemvoeSiganlDataChangeEvent();
        }

        /// <summary>
        /// Every source signal gets the same handler, so data arriving on any one of them triggers
        /// a full pass over all items.
        /// </summary>
        private void AddSiganlDataChangeEvent()
        {
            foreach (PureSignalItem item in m_RefSignalItems)
            {
                item.SourceSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }
            foreach (PureSignalItem item in m_ResponseSignalItems)
            {
                item.SourceSignal.EventDataChanged += new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }
        }

        private void RemvoeSiganlDataChangeEvent()
        {
            foreach (PureSignalItem item in m_RefSignalItems)
            {
                item.SourceSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }
            foreach (PureSignalItem item in m_ResponseSignalItems)
            {
                item.SourceSignal.EventDataChanged -= new EventHandler<DataChangedEventArgs>(Signal_EventDataChanged);
            }
        }

        /// <summary>
        /// Gets the aligned positions for all items and records the total count. For example, a
        /// last position of 8192 with 1024 per block gives 9216. Each position is then filled into
        /// every item. Only the fill result of the last item processed decides whether the block is
        /// ready.
        /// </summary>
        private void Signal_EventDataChanged(object sender, DataChangedEventArgs e)
        {
            List<Algorithm.Signal> sourceSignals = new List<Algorithm.Signal>();
            foreach (PureSignalItem item in m_RefSignalItems)
            {
                sourceSignals.Add(item.SourceSignal);
            }
            foreach (PureSignalItem item in m_ResponseSignalItems)
            {
                sourceSignals.Add(item.SourceSignal);
            }
            bool isTimeDataBlock;
            int res = 0;
            List<DATAPOS> datapos = m_ProcessData.GetSyncPos(sourceSignals, out res, out isTimeDataBlock);
            if (datapos.Count == 0)
                return;

            long DataTotalCount = datapos[datapos.Count - 1].nTotalDataPos + datapos[datapos.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(res, DataTotalCount);

            int filldata = 0;
            for (int i = 0; i < datapos.Count; i++)
            {
                DATAPOS pos2 = datapos[i];
                for (int signalindex = 0; signalindex < m_RefSignalItems.Count; signalindex++)
                {
                    filldata = m_RefSignalItems[signalindex].FillData(pos2, res);
                }
                for (int signalindex = 0; signalindex < m_ResponseSignalItems.Count; signalindex++)
                {
                    filldata = m_ResponseSignalItems[signalindex].FillData(pos2, res);
                }
            }

            if (filldata < 1)
                return;
            // During the settling window after a switch, blocks are dropped until StandTime
            // seconds have passed.
            if (m_IsModifyBreath)
            {
                TimeSpan Span = DateTime.Now - m_ModifyBreathTime;
                if (Span.Seconds >= StandTime)
                {
                    m_IsModifyBreath = false;
                }
                else
                {
                    return;
                }
            }
            // Copies the last quarter of each block. With DataCount 124000, m is 31000, copying
            // starts at offset 93000, and item i lands at i*31000 in the flat buffer.
            int m = (int)(DataCount * 0.25);
            for (int i = 0; i < m_RefSignalItems.Count; i++)
            {
                Array.Copy(m_RefSignalItems[i].GetData(), (int)(DataCount * 0.75), m_RefData, i * m, m);
            }
            for (int i = 0; i < m_ResponseSignalItems.Count; i++)
            {
                Array.Copy(m_ResponseSignalItems[i].GetData(), (int)(DataCount * 0.75), m_ResponseData, i * m, m);
            }

            float realValue = 0, imgValue = 0;

            // The force ratios from the tune info weight the inputs. A false result stops the
            // sweep, but the point is still plotted below.
            bool isSweptEnd = ModalSystemMgr.Instance.DrataZo.CalcComplexPower(m_CurrentFreq, ModalSystemMgr.Instance.TuneModuleCfgMgr.GetAcceptTuneInfo().GetForceRatio().ToArray(), m_RefData, m_ResponseData, out realValue, out imgValue);
            if (!isSweptEnd || m_lstFreq.Count == 0)
            {
                btnStop_Click(null, null);
            }
            // Chart updates must run on the UI thread because this handler is raised by data
            // arrival.
            this.Dispatcher.Invoke(new Action(() =>
                {
                    XYPointItem itemReal = new XYPointItem()
                    {
                        XValue = this.m_CurrentFreq,
                        YValue = realValue
                    };
                    XYPointItem itemImg = new XYPointItem()
                    {
                        XValue = this.m_CurrentFreq,
                        YValue = imgValue
                    };
                    m_PhaseErrorChart.GetChart().AddXYPointItem(itemReal, itemImg);
                }));

            // An empty list means this was the last frequency. If a frequency and damping can be
            // obtained, they are stored for Save and marked on the chart, and then the sweep
            // stops.
            if (m_lstFreq.Count == 0)
            {
                float freq = 0, damp = 0;
                if (ModalSystemMgr.Instance.DrataZo.GetComplexPower(out freq, out damp))
                {
                    ModalSystemMgr.Instance.IdentifyModuleCfg.SetResFreq(freq);
                    ModalSystemMgr.Instance.IdentifyModuleCfg.SetResDamp(damp);

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_PhaseErrorChart.GetChart().AddRes(freq, damp);
                    }));
                }
                btnStop_Click(null, null);
                return;
            }
            // Otherwise this moves on to the next frequency only while the calculation reports
            // success.
            if (isSweptEnd)
                SwitchSignalSource();
        }


        /// <summary>
        /// Sets each node's amplitude to |MageValue * node ratio / main ratio|, with phase 0 when
        /// the ratio is positive and 180 otherwise. For example, amplitude 2, node ratio -0.5 and
        /// main ratio 1 give an amplitude of 1 at 180. The sources are restarted at the head
        /// frequency, which is then removed; the blocks are reset, the buffers reallocated and the
        /// settling window opened.
        /// </summary>
        private void SwitchSignalSource()
        {
            if (m_lstNewSignalSourceParam.Count == 0)
                return;
            m_ProcessData.Reset();
            m_MainController.GetHardWareCtrl().StopSignalSource();

            float ratio = ModalSystemMgr.Instance.TuneModuleCfgMgr.GetMainRatio();

            foreach (NewSignalSourceParam item in m_lstNewSignalSourceParam)
            {
                float breath = MageValue * item.SpiritCfg.Ratio / ratio;
                item.SignalSourceParam.Breadth = Math.Abs(breath);
                item.SignalSourceParam.Frequency = m_lstFreq[0];
                item.SignalSourceParam.Phasic = (item.SpiritCfg.Ratio / ratio > 0) ? 0 : 180;
            }
            m_MainController.GetHardWareCtrl().StartSignalSource();
            m_CurrentFreq = m_lstFreq[0];
            m_ModifyBreathTime = DateTime.Now;
            m_lstFreq.RemoveAt(0);
            for (int i = 0; i < m_RefSignalItems.Count; i++)
            {
                m_RefSignalItems[i].ResetBlockData();
            }
            for (int i = 0; i < m_ResponseSignalItems.Count; i++)
            {
                m_ResponseSignalItems[i].ResetBlockData();
            }
            int m = (int)(DataCount * 0.25);
            m_RefData = new float[m * m_RefSignalItems.Count];
            m_ResponseData = new float[m * m_ResponseSignalItems.Count];
            m_IsModifyBreath = true;
            // This blocks whichever thread called it for 500 ms: the UI thread on Start, and the
            // data thread on later steps.
            Thread.Sleep(500);
        }

        /// <summary>
        /// Detaches the data and control handlers and drops the item lists and buffers. The view
        /// can be rebuilt afterwards only by calling SetParam again.
        /// </summary>
        public void Dispose()
        {
            RemvoeSiganlDataChangeEvent();
            m_RefSignalItems.Clear();
            m_ResponseSignalItems.Clear();
            m_RefData = null;
            m_ResponseData = null;
            m_lstExtraSignal.Clear();
            RemoveEvent();
        }

        /// <summary>
        /// The dialog callback fills fn. An empty or blank name means the dialog was cancelled, and
        /// nothing is written.
        /// </summary>
        private void btnBmp_Click(object sender, RoutedEventArgs e)
        {
            string fn = "";
            WpfUtil.SaveFile(3563, "", delegate(string A)
            {
                fn = A;
            }, 4030, false);
            if (string.IsNullOrWhiteSpace(fn))
                return;
            m_PhaseErrorChart.GetChart().ExportImage.Save(fn);
        }
        #endregion
    }
}
