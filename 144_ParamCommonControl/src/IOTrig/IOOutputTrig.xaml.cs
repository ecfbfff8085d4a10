/*
 * Shows the stored IO output trigger conditions as a panel of DHIOOutTrigger rows, one per
 * condition, and keeps that panel and the stored condition list in step. Refresh rebuilds the rows
 * from the list. Add picks the first output signal that no condition uses and appends a new
 * condition and row. Remove deletes the checked row and its condition. After each add or remove,
 * SetIOTrigToChnn stops sampling, rebuilds each IO hardware channel's output trigger parameters
 * from the list, reconfigures the hardware and restarts sampling. The view reports itself visible
 * only when the store type is trigger store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Channel;
using Algorithm;
using Common;
 

namespace ParamCommonControl.IOTrig
{
    /// <summary>
    /// IOOutputTrig.xaml 的交互逻辑
    /// </summary>
    public partial class IOOutputTrig : IParamView, IAddRmoveButton
    {
        public IOOutputTrig()
        {
            InitializeComponent();
        }

        public override void Refresh()
        {
            // The panel is cleared first so that calling Refresh again does not duplicate rows.
            m_Panel.Children.Clear();

            List<IOOutputBindTrigChnCondition> lstIo = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig;
            // Each stored condition gives one row. RecoverIOOutTrigger checks each new row and
            // unchecks the others, so the last condition's row ends up checked.
            foreach (var level in lstIo)
            {
                RecoverIOOutTrigger(level);
            }

            UpdateControlStatus();
        }

        public override void Dispose()
        {
            // Removes the Click handler that UpdateControlStatus attached, so the checkbox stops
            // writing into the stored parameters once the view is disposed.
            m_Panel.Children.Clear();
            cbIsOutTrigByMac.Click -= cbIsOutTrigByMac_Click;
        }

        public override bool GetVisibility()
        {
            // PartViewMgr shows the first view that reports visible, so this view only competes
            // for display in trigger store mode.
            if (m_InstrumentManage.GetStoreType() == (int)Instrument_StoreType.TriggerStore)
            {
                return true;
            }

            return false;
        }

        #region IAddRmoveButton成员
        public void Add(FrameworkElement element)
        {
            // Passing null makes AddTrigger build a new condition from the first free output
            // signal.
            AddTrigger(null);
        }

        public void Remove(FrameworkElement element)
        {
            // Passing null makes RemoveIOOutputTrigger remove the row whose radio button is
            // checked.
            RemoveIOOutputTrigger(null);
        }

        public bool IsAddEnable()
        {
            return IsHaveIOOutCanUse();
        }

        public bool IsRemoveEnable()
        {
            return (m_Panel.Children.Count > 0);
        }
        #endregion

        #region public
        private bool IsHaveIOOutCanUse()
        {
            bool boRet = false;
            List<IOOutputBindTrigChnCondition> boundOutputTriggers =
                m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.
                m_IOOutputSignalTrig;
            List<IOBaseSignal> outputSignals = GetAllIOOutputSignal();
            // Only the counts are compared. For example, 4 output signals and 3 bound conditions
            // enable Add, while 3 and 3 do not.
            if ((boundOutputTriggers != null) &&
                (outputSignals != null) &&
                (outputSignals.Count > boundOutputTriggers.Count))
            {
                boRet = true;
            }
            return boRet;
        }

        /// <summary>
        /// Builds one row for a condition. It shows the output signal's name (or the select-channel
        /// text when signal is null), a trigger-condition line naming the time signal whose key
        /// matches m_AnalogChn, and a threshold line.
        /// </summary>
        private DHIOOutTrigger CreateDHTrigger(
            IOOutputBindTrigChnCondition ioOutputTrigCondition,
            Signal signal)
        {
            DHIOOutTrigger dhTrigger = new DHIOOutTrigger();
            List<TimeSignal> timeSignals = GetAllTimeSignal();
            // The row keeps a reference back to this view.
            dhTrigger.m_IOOutputTrig = this;
            dhTrigger.ioOutputBindTrigChnCondition = ioOutputTrigCondition;

            string iostr = "";
            if (signal != null)
            {
                iostr = signal.GetName();
            }
            else
            {
                iostr = ObdeVio.MultiLanguage.GetText((int)GlobalString.str_SelectChn);
            }
            dhTrigger.tbIOName.Text = iostr;
            dhTrigger.TrigOutOne = dhTrigger.ioOutputBindTrigChnCondition.m_bTrigOutOne;

            // When no time signals exist, timeSignal stays this newly built object rather than
            // null, so the row shows its name. When the list is non-empty but has no match,
            // FirstOrDefault gives null and the select-channel text is shown.
            TimeSignal timeSignal = new TimeSignal();
            if ((timeSignals.Count > 0) && (timeSignals != null))
            {
                timeSignal = timeSignals.Where(s => ioOutputTrigCondition.m_AnalogChn.IsSame(s.GetChannelKey())).FirstOrDefault();
            }

            string timeSignalStr = "";
            if (timeSignal == null)
            {
                timeSignalStr = ObdeVio.MultiLanguage.GetText((int)GlobalString.str_SelectChn);
            }
            else
            {
                timeSignalStr = timeSignal.GetName();
            }

            // The label and the signal name are joined with two spaces, for example label, two
            // spaces, then the signal's name.
            dhTrigger.tbUp.Text = string.Format("{0}  {1}", ObdeVio.MultiLanguage.GetText((int)GlobalString.str_TrigCondition), timeSignalStr);
            // The threshold is m_fltTriggerLevel in its default string form after the threshold
            // label.
            dhTrigger.tbDown.Text = string.Format("{0}  {1}", ObdeVio.MultiLanguage.GetText((int)GlobalString.str_Threshold), dhTrigger.ioOutputBindTrigChnCondition.m_fltTriggerLevel);

            dhTrigger.SetSearchInstrument(m_InstrumentManage, m_AnalysisTime, m_MainController);
            return dhTrigger;
        }

        public List<TimeSignal> GetAllTimeSignal()
        {
            // Asks the analysis object for signals of the time type only.
            List<int> lstSignalType = new List<int>() { SIGNAL_TYPE.SIGNAL_TYPE_TIME };
            List<Signal> signals = new List<Signal>();
            m_AnalysisTime.FindSignal(lstSignalType, ref signals, true, false);
            // The cast uses as, so any returned signal that is not a TimeSignal becomes a null
            // entry instead of throwing.
            List<TimeSignal> timeSignals = signals.Select(s => s as TimeSignal).ToList();
            return timeSignals;
        }

        /// <summary>
        /// 获取所有IO输出信号
        /// </summary>
        public List<IOBaseSignal> GetAllIOOutputSignal()
        {
            // Signals are collected in IO channel order, then in each channel's signal order. This
            // order decides which free output AddTrigger picks first.
            List<IOBaseSignal> lstIOSignal = new List<IOBaseSignal>();
            List<Channel.HardChannel> lstIOChn = m_InstrumentManage.GetIOChannel();
            for (int i = 0; i < lstIOChn.Count; i++)
            {
                Channel.HardChannel ioChn = lstIOChn[i];
                List<Signal> ioSignals = m_AnalysisTime.GetSignalsBaseHardChannel(
                    ioChn);

                for (int j = 0; j < ioSignals.Count; j++)
                {
                    IOBaseSignal ioSignal = ioSignals[j] as IOBaseSignal;
                    // Only signals that report IsOutSignal are kept, so input signals on the same
                    // IO channels are skipped.
                    if (ioSignal.IsOutSignal())
                    {
                        lstIOSignal.Add(ioSignal);
                    }
                }
            }
            return lstIOSignal;
        }

        /// <summary>
        /// Finds the output signal whose channel key and data index both match the condition. It
        /// returns the first match, or null, which makes the row show the select-channel text.
        /// </summary>
        public Signal GetDefaultIOOutputSignal(IOOutputBindTrigChnCondition ioOutputTrigCondition)
        {
            List<IOBaseSignal> lstIOSignal = GetAllIOOutputSignal();
            for (int i = 0; i < lstIOSignal.Count; i++)
            {
                IOBaseSignal ioSignal = lstIOSignal[i];
                IOChnAttri attri = ioSignal.GetIOAttri();
                if (ioOutputTrigCondition.m_IOChn.IsSame(attri.GetChannelKey()) &&
                    (ioOutputTrigCondition.m_IOIndex== ioSignal.GetDataIndex()))
                {
                    return lstIOSignal[i];
                }
            }
            return null;
        }
        public void SetIOOutputTriggerInfo()
        {
            // Asks every row in the panel to refresh its IO text. An empty panel returns at once.
            List<DHIOOutTrigger> dhIoOutTrigger = GetDHIOOutputTriggers();
            if ((dhIoOutTrigger == null) || (dhIoOutTrigger.Count == 0))
            {
                return;
            }

            foreach (DHIOOutTrigger dhTrigger in dhIoOutTrigger)
            {
                if (dhTrigger != null)
                {
                    dhTrigger.SetIOText();
                }
            }
        }

        private List<DHIOOutTrigger> GetDHIOOutputTriggers()
        {
            List<DHIOOutTrigger> dhTriggers = new List<DHIOOutTrigger>();
            if (m_Panel.Children != null && m_Panel.Children.Count > 0)
            {
                // Each panel child is cast to DHIOOutTrigger. The panel only receives rows created
                // by this class.
                foreach (DHIOOutTrigger element in m_Panel.Children)
                {
                    dhTriggers.Add(element);
                }
            }
            return dhTriggers;
        }

        /// <summary>
        /// Unlike AddTrigger, this does not append to the stored list, because the condition is
        /// already in it.
        /// </summary>
        private void RecoverIOOutTrigger(IOOutputBindTrigChnCondition level)
        {
            Signal signal = GetDefaultIOOutputSignal(level);
            DHIOOutTrigger dhTrigger = CreateDHTrigger(level, signal);
            m_Panel.Children.Add(dhTrigger);
            SetDHIOOutputTriggerChecked(dhTrigger);
        }

        /// <summary>
        /// Makes the given row the only checked one. Remove relies on there being at most one
        /// checked row.
        /// </summary>
        private void SetDHIOOutputTriggerChecked(DHIOOutTrigger dhIOInputTrigger)
        {
            if (dhIOInputTrigger == null)
            {
                return;
            }

            foreach (DHIOOutTrigger element in m_Panel.Children)
            {
                element.IsCheck = false;
            }

            dhIOInputTrigger.IsCheck = true;
        }
        private void AddTrigger(IOOutputBindTrigChnCondition ioOutputTrigCondition)
        {
            Signal signal = null;
            GetAllTimeSignal();
            // With no condition given, a fresh condition is built from the first unused output. If
            // none is free, the condition keeps its defaults and signal stays null, so the row
            // shows the select-channel text.
            if (ioOutputTrigCondition == null)
            {
                GetCanUseSignalAndIOOutputTrigCondition(out signal, out ioOutputTrigCondition);
            }

            DHIOOutTrigger dhTrigger = CreateDHTrigger(ioOutputTrigCondition, signal);

            // The condition is appended to the stored list at the same time as its row is added to
            // the panel, so both keep the same order.
            m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig.Add(ioOutputTrigCondition);

            dhTrigger.ioOutputBindTrigChnCondition = ioOutputTrigCondition;

            m_Panel.Children.Add(dhTrigger);
            SetDHIOOutputTriggerChecked(dhTrigger);
            // Pushes the updated condition list to the hardware straight away.
            SetIOTrigToChnn();
        }

        /// <summary>
        /// 依次在所有开关量输出中寻找第一个没有被已存在的输出触发条件使用过的
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="ioInputTrigCondition"></param>
        /// <returns>是否找到可用的开关量输出</returns>
        private bool GetCanUseSignalAndIOOutputTrigCondition(
            out Signal signal,
            out IOOutputBindTrigChnCondition ioInputTrigCondition)
        {
            // The condition is always freshly created, so the caller gets a new object even when
            // no signal is free.
            bool boRet = false;
            signal = null;
            ioInputTrigCondition = new IOOutputBindTrigChnCondition();

            List<IOOutputBindTrigChnCondition> boundOutputTriggers =
                m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.
                m_IOOutputSignalTrig;

            List<TimeSignal> timeSignals = GetAllTimeSignal();
            List<IOBaseSignal> lstIOSignal = GetAllIOOutputSignal();
            foreach (IOBaseSignal ioSignal in lstIOSignal)
            {
                //判断该类型的Attri是否被使用过 
                bool boUsed = (boundOutputTriggers.Where(
                    s => ((s.m_IOIndex == ioSignal.GetDataIndex())) &&
                     (s.m_IOChn.IsSame(ioSignal.GetChannelKey()))).Count() > 0);
                // A signal counts as used when any bound condition has the same data index and
                // channel key. Example: conditions exist for indexes 0 and 1 on one channel, and
                // that channel has output signals 0, 1 and 2. Signal 2 is chosen, and its
                // condition is set to trigger out one.
                if (!boUsed)
                {
                    boRet = true;
                    signal = ioSignal;
                    ioInputTrigCondition.m_IOIndex = ioSignal.GetDataIndex();
                    ioInputTrigCondition.m_IOChn = ioSignal.GetChannelKey();
                    ioInputTrigCondition.m_bTrigOutOne = true;
                    break;
                }
            }
            return boRet;
        }

        private void RemoveIOOutputTrigger(
            Channel.IOOutputBindTrigChnCondition trigCondition)
        {
            // The row count is taken before anything is removed and is used later to tell whether
            // the last row was removed.
            int count = m_Panel.Children.Count;

            DHIOOutTrigger removeDHTrigger = null;
            // With no condition given, the checked row is removed. Otherwise the row whose
            // condition has the same IO index and channel is removed.
            if (trigCondition == null)
            {
                for (int i = 0; i < count; i++)
                {
                    DHIOOutTrigger trigger = m_Panel.Children[i] as DHIOOutTrigger;
                    if (trigger.rbImageRadioOut.IsChecked.Value)
                    {
                        removeDHTrigger = trigger;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    DHIOOutTrigger trigger = m_Panel.Children[i] as DHIOOutTrigger;
                    IOOutputBindTrigChnCondition con = trigger.ioOutputBindTrigChnCondition;
                    if ((con.m_IOIndex == trigCondition.m_IOIndex) && (
                        con.m_IOChn.IsSame(trigCondition.m_IOChn)))
                    {
                        removeDHTrigger = trigger;
                        break;
                    }
                }
            }

            if (removeDHTrigger != null)
            {
                // The position is read before removal so the selection can move to a neighbouring
                // row.
                int removeIndex = m_Panel.Children.IndexOf(removeDHTrigger);
                m_Panel.Children.Remove(removeDHTrigger);

                List<IOOutputBindTrigChnCondition> ioCons = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig;
                int lstIOOutputIndex = 0;
                if (ioCons != null && ioCons.Count > 0)
                {
                    // IndexOf finds the row's own condition object by reference. A result of -1
                    // skips the removal from the list.
                    lstIOOutputIndex = ioCons.IndexOf(removeDHTrigger.ioOutputBindTrigChnCondition);
                }
                if (lstIOOutputIndex != -1)
                {
                    m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig.RemoveAt(lstIOOutputIndex);
                }
               

                // Example with 3 rows: removing index 2 checks the row at index 1. Removing index
                // 0 checks the row that slid into index 0. Removing the only row leaves nothing
                // checked.
                if (removeIndex == (count - 1))
                {
                    if (removeIndex != 0)
                    {
                        DHIOOutTrigger newDHTrigger = m_Panel.Children[removeIndex - 1] as DHIOOutTrigger;
                        SetDHIOOutputTriggerChecked(newDHTrigger);
                    }
                }
                else
                {
                    DHIOOutTrigger newDHTrigger = m_Panel.Children[removeIndex] as DHIOOutTrigger;
                    SetDHIOOutputTriggerChecked(newDHTrigger);
                }
            }

            // This runs even when no row matched, so the hardware is reconfigured either way.
            SetIOTrigToChnn();
        }

        /// <summary>
        /// Sampling is stopped before the channel trigger parameters are rewritten and restarted at
        /// the end, including when there are no IO channels.
        /// </summary>
        public void SetIOTrigToChnn()
        {
            m_MainController.StopSample(false);

            List<IOOutputBindTrigChnCondition> ioOutputTriggers =
                m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IOOutputSignalTrig;

            List<Channel.HardChannel> hcs =
            m_InstrumentManage.GetIOChannel();

            List<Channel.Channel_Key> channelKey = new List<Channel_Key>();
            for (int i = 0; i < hcs.Count; i++)
            {
                Channel.HardChannel hc = hcs[i];
                IOChnParam ioChnInfo = hc.m_MeasureInfo as IOChnParam;

                List<Signal> ioSignals = m_AnalysisTime.GetSignalsBaseHardChannel(
                    hc);
                // Each channel's trigger list is cleared and refilled, so removed conditions
                // disappear from the hardware parameters.
                ioChnInfo.m_TrigParam.Clear();
                for (int j = 0; j < ioOutputTriggers.Count; j++)
                {
                    IOOutputBindTrigChnCondition trigCon = ioOutputTriggers[j];
                    // A condition belongs to this channel only when the cell, channel and channel
                    // group IDs and the machine IP all match.
                    if (trigCon.m_IOChn.m_nCellID == hc.m_nCellID &&
                        trigCon.m_IOChn.m_nChannelID == hc.m_nChannelID &&
                        trigCon.m_IOChn.m_nChannelGroupID == hc.m_nChannelGroupID &&
                        trigCon.m_IOChn.m_strIP == hc.m_strMachineIP)
                    {
                        OutTrigParam tp = new OutTrigParam();
                        tp.m_nOutIndex = trigCon.m_IOIndex;
                        tp.m_bTrigOutOne = trigCon.m_bTrigOutOne;
                        // The level is written into the first alarm-info entry of the new
                        // OutTrigParam.
                        tp.m_lstAlarmInfo[0].m_fltTriggerLevel = trigCon.m_fltTriggerLevel;
                        tp.m_DWCtrlStatus = trigCon.m_DWCtrlStatus;
                        ioChnInfo.m_TrigParam.Add(tp);
                    }
                }
                channelKey.Add(new Channel_Key(hcs[i]));
            }

            // Hardware calls are made only when at least one IO channel exists. Channel info goes
            // first, then the trigger-store start/stop rule, then setup for every IO channel key.
            if (hcs.Count > 0)
            {
                m_HardWareCtrl.ChangeChannelInfo(hcs);
                m_HardWareCtrl.ChangeStartStopRule((int)Instrument_StartStopSampleRule
                        .Instrument_StartStoreRule_TriggerStore);
                m_HardWareCtrl.SetupHardWare(channelKey);
            }

            m_MainController.ScopSample();
        }

        private void UpdateControlStatus()
        {
            // The checkbox is shown only when the hardware control reports IsAllegroDIO.
            bool isAllgro = m_MainController.GetHardWareCtrl().IsAllegroDIO();
            this.cbIsOutTrigByMac.Visibility = Visibility.Collapsed;
            if (isAllgro)
            {
                this.cbIsOutTrigByMac.Visibility = Visibility.Visible;
            }
            // Removing the handler before adding it keeps at most one handler attached, however
            // often Refresh runs.
            this.cbIsOutTrigByMac.Click -= new RoutedEventHandler(cbIsOutTrigByMac_Click);
            this.cbIsOutTrigByMac.Click += new RoutedEventHandler(cbIsOutTrigByMac_Click);
            // Setting IsChecked here does not raise Click, so refreshing does not write the flag
            // back or change the hardware rule.
            this.cbIsOutTrigByMac.IsChecked = m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IsOutTrigByMac;
        }
        #endregion

        #region event
        private void cbIsOutTrigByMac_Click(object sender, RoutedEventArgs e)
        {
            // Stores the flag and then reapplies the trigger-store start/stop rule, without the
            // full channel rebuild that SetIOTrigToChnn does.
            m_InstrumentManage.m_SoftSampleParam.m_StartStoreParam.m_IsOutTrigByMac = this.cbIsOutTrigByMac.IsChecked.Value;
            m_HardWareCtrl.ChangeStartStopRule((int)Instrument_StartStopSampleRule
                 .Instrument_StartStoreRule_TriggerStore);
        }
        #endregion
    }
}
