/*
 * Edits a list of level trigger conditions, shown as DHTrigger rows in m_Panel, and pushes them
 * down to the hardware channels. SetParam builds m_DicHardSignals, which maps each hardware
 * channel to its signals, and Refresh rebuilds the rows from the stored conditions. Add and Remove
 * change the rows and the store together. SetChannelTrigger then compares each signal's condition
 * with the channel's current trigger settings and sends only the changed channels to the hardware
 * controller. The store is reached only through the virtual GetStoreLevel, AddStoreLevel and
 * DelStoreLevel hooks, and m_IsStart picks the start or stop list in the base versions. SetParam
 * has to run before the add and push paths, because an empty map leaves them with no signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using Channel;
using ObdeVio;
using Algorithm;

namespace ParamCommonControl.StartTrig
{
    /// <summary>
    /// SignalTrig.xaml 的交互逻辑
    /// </summary>
    public partial class SignalTrig : IParamView, IAddRmoveButton
    {
        /// <summary>
        /// Filled only by SetParam. It holds each hardware channel that has at least one signal,
        /// together with those signals, and is the only source of channels and signals for
        /// IsHaveCanUse and SetChannelTrigger.
        /// </summary>
        protected Dictionary<HardChannel, List<HardWareSignal>> m_DicHardSignals;

        /// <summary>
        /// True by default, which makes the base store hooks use the start lists. When it is false,
        /// SetChannelTrigger does nothing.
        /// </summary>
        private bool m_IsStart = true;

        public bool IsStart
        {
            get { return m_IsStart; }
            set { m_IsStart = value; }
        }

        public SignalTrig()
        {
            InitializeComponent();
            m_DicHardSignals = new Dictionary<HardChannel, List<HardWareSignal>>();

        }

        /// <summary>
        /// Base store hook. HLSampleTrig and ValrolorTrig override it, and the other store hooks,
        /// to use the Valrolor start list.
        /// </summary>
        public virtual List<LevelTrigCondition> GetStoreLevel()
        {
            if (m_IsStart)
                return m_InstrumentManage.GetAllStartStoreLevel();
            else
                return m_InstrumentManage.GetAllStopStoreLevel();
        }

        /// <summary>
        /// The base version offers only analog-style channels; the subclasses merge several channel
        /// types.
        /// </summary>
        protected virtual List<HardChannel> GetHardChannels()
        {
            return m_InstrumentManage.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
        }

        protected virtual DHTrigger CreateDHTrigger()
        {
            return new DHTrigger();
        }

        protected virtual void AddStoreLevel(LevelTrigCondition levelTrigCondition)
        {
            if (m_IsStart)
                m_InstrumentManage.AddStartStoreLevel(levelTrigCondition);
            else
                m_InstrumentManage.AddStopStoreLevel(levelTrigCondition);
        }

        protected virtual void DelStoreLevel(int index)
        {
            if (m_IsStart)
                m_InstrumentManage.DelStartStoreLevel(index);
            else
                m_InstrumentManage.DelStopStoreLevel(index);
        }

        protected virtual List<int> GetConsiderSignalType()
        {
            return new List<int>() { SIGNAL_TYPE.E_SIGNAL_ONLY_ONE_BIT };
        }

        /// <summary>
        /// 添加触发条件规则
        /// </summary>
        /// <param name="element"></param>
        protected virtual void ClickAddButton(FrameworkElement element)
        {
            // Adds a row for the first free signal, pushes all conditions to the hardware, then
            // reports the change. When no signal is free, AddTrigger adds nothing, but the push
            // and the event still run.
            AddTrigger(null);
            SetChannelTrigger();
            OnParamChangedEvent((Int32)ParamChangeType.BaseParamChanged, element);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="mainController"></param>
        public override void SetParam(IMainController mainController)
        {
            base.SetParam(mainController);

            // The map is rebuilt from scratch on each call. A channel that appears twice in the
            // list is added once, and a channel with no signals gets no entry.
            m_DicHardSignals.Clear();
            //获取通道内无使能的硬件通道
            List<HardChannel> lstHardChannel = GetHardChannels();

            foreach (HardChannel hardChannel in lstHardChannel)
            {
                if (!m_DicHardSignals.ContainsKey(hardChannel))
                {
                    List<Signal> lstSignal = m_AnalysisTime.GetSignalsBaseHardChannel(hardChannel);

                    if (lstSignal != null && lstSignal.Count > 0)
                    {
                        List<HardWareSignal> lstHardWareSignal = new List<HardWareSignal>();
                        foreach (Signal signal in lstSignal)
                        {
                            lstHardWareSignal.Add(signal as HardWareSignal);
                        }
                        m_DicHardSignals.Add(hardChannel, lstHardWareSignal);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public override void Refresh()
        {
            // Rows are rebuilt from the store without writing to it, because RecoverTrigger,
            // unlike AddTrigger, does not call AddStoreLevel. Each row is selected as it is added,
            // so the last one ends up checked.
            m_Panel.Children.Clear();

            List<LevelTrigCondition> lstLevelTrigCondition = GetStoreLevel();

            foreach (LevelTrigCondition trigCondition in lstLevelTrigCondition)
            {
                RecoverTrigger(trigCondition);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            m_Panel.Children.Clear();
        }

        public override bool GetVisibility()
        {
            // Start view: shown in TTL continue mode, or in Broken or Normal store mode when the
            // current team's start rule is AND and a continuous sample exists. Stop view: shown
            // only in Normal mode with an AND stop rule and a continuous sample.
            Int32 gteamId = GetCurrentTeamId();
            if (m_IsStart)
            {
                if (IsTTLContinue)
                {
                    return true;
                }
                else if ((m_InstrumentManage.GetStoreType() == (Int32)STORETYPE.Broken) ||
                         (m_InstrumentManage.GetStoreType() == (Int32)STORETYPE.Normal))
                {
                    //当为一直启动并且启动触发为且的时候再显示
                    if (m_InstrumentManage.GetStartStoreType(gteamId) == (Int32)MULTISATRT.AND &&
                        m_HardWareCtrl.IsExistContinueSample())
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;

            }
            else
            {
                if (m_InstrumentManage.GetStoreType() == (Int32)STORETYPE.Normal)
                {
                    //当为一直停止并且停止触发为且的时候再显示
                    if (m_InstrumentManage.GetStopStoreType() == (Int32)MULTISATRT.AND &&
                        m_HardWareCtrl.IsExistContinueSample())
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        #region 调整触发界面相关的函数-------------

        public void Add(FrameworkElement element)
        {
            ClickAddButton(element);
        }

        public void Remove(FrameworkElement element)
        {
            // Removes the checked row and its stored condition, pushes the new set to the hardware
            // and reports the change.
            RemoveSelectDHTrigger();
            SetChannelTrigger();
            OnParamChangedEvent((Int32)ParamChangeType.BaseParamChanged, element);
        }


        public bool IsAddEnable()
        {
            return IsHaveCanUse();
        }

        public bool IsRemoveEnable()
        {
            return m_Panel.Children.Count > 0;
        }

        private bool IsHaveCanUse()
        {
            // Only counts are compared: 3 signals in the map and 2 stored conditions give true.
            // Which signal is actually free is decided later by
            // GetCanUseSignalAndLevelTrigCondition, using a FindSignal lookup.
            List<LevelTrigCondition> lstLevelTrigCondition = GetStoreLevel();

            List<Signal> lstSignal = new List<Signal>();
            foreach (HardChannel hardChannel in m_DicHardSignals.Keys)
            {
                lstSignal.AddRange(m_DicHardSignals[hardChannel]);
            }

            bool b = false;
            if (lstLevelTrigCondition != null && lstSignal != null && lstSignal.Count > lstLevelTrigCondition.Count)
            {
                b = true;
            }
            return b;
        }

        private DHTrigger CreateDHTrigger(LevelTrigCondition level)
        {
            DHTrigger dhTrigger = CreateDHTrigger();
            // The row gets a back-reference to this view and the condition it edits.
            // SetSearchInstrument is called before SetUPDownText fills the row's text.
            dhTrigger.m_SignalTrig = this;
            dhTrigger.levelTrigCondition = level;

            dhTrigger.SetSearchInstrument(m_InstrumentManage, m_AnalysisTime);

            dhTrigger.SetUPDownText();
            return dhTrigger;
        }

        /// <summary>
        /// 恢复触发
        /// </summary>
        /// <param name="level"></param>
        private void RecoverTrigger(LevelTrigCondition level)
        {
            // The index is taken before the row is added, so rows restored into an empty panel are
            // numbered 1, 2, 3 and so on.
            Int32 index = GetDHTriggerIndex();
            DHTrigger dhTrigger = CreateDHTrigger(level);

            dhTrigger.Index = index;
            m_Panel.Children.Add(dhTrigger);
            SetDHTriggerChecked(dhTrigger);
        }

        /// <summary>
        /// 添加一个触发信号与它的值
        /// </summary>
        public void AddListTrigger(List<LevelTrigCondition> lstLevelTrigCondition)
        {
            if (lstLevelTrigCondition == null || lstLevelTrigCondition.Count == 0)
            {
                return;
            }
            foreach (var cond in lstLevelTrigCondition)
            {
                AddTrigger(cond);
            }
        }

        /// <summary>
        /// 添加一个触发信号与它的值
        /// </summary>
        public void AddTrigger(LevelTrigCondition levelTrigCondition)
        {
            Signal signal = null;
            Boolean result = false;
            // With no condition given, the first signal that lacks a stored condition is chosen
            // and a new condition is built from it; if every signal is taken, nothing is added. A
            // condition that is passed in is accepted even if GetDefaultSignal finds no matching
            // signal.
            if (levelTrigCondition == null)
            {
                result = GetCanUseSignalAndLevelTrigCondition(out signal, out levelTrigCondition);
            }
            else
            {
                signal = GetDefaultSignal(levelTrigCondition);
                result = true;
            }

            if (result == false)
            {
                return;
            }
            // The row and the store entry share the same condition object, and RemoveDHTrigger
            // later finds that object in the store with IndexOf.
            DHTrigger dhTrigger = CreateDHTrigger(levelTrigCondition);

            //存储一个触发信号与它的值
            AddStoreLevel(levelTrigCondition);

            //当添加一个的时候全部都要更改为没有选中状态
            m_Panel.Children.Add(dhTrigger);

            //选中时候的界面改变
            SetDHTriggerChecked(dhTrigger);

            // All rows are renumbered from 1 after each add, so Index equals the panel position
            // plus one.
            for (Int32 i = 0; i < m_Panel.Children.Count; i++)
            {
                DHTrigger tigger = m_Panel.Children[i] as DHTrigger;
                tigger.Index = i + 1;
            }


        }

        /// <summary>
        /// 移除一个触发信号与它的值
        /// </summary>
        public void RemoveListTrigger(List<LevelTrigCondition> lstTrigCondition)
        {
            // Each condition is removed by matching, so a condition that has no row is passed over
            // without error.
            if (lstTrigCondition == null || lstTrigCondition.Count == 0)
            {
                return;
            }
            for (Int32 i = 0; i < lstTrigCondition.Count; i++)
            {
                LevelTrigCondition levelTrigCondition = lstTrigCondition[i];
                RemoveTrigger(levelTrigCondition);
            }
        }

        /// <summary>
        /// 移除一个触发信号与它的值
        /// </summary>
        public void RemoveTrigger(LevelTrigCondition trigCondition)
        {
            Int32 count = m_Panel.Children.Count;
            DHTrigger dhTrigger = null;
            // Takes the first row whose condition IsSame matches. With no match, RemoveDHTrigger
            // receives null and returns at once.
            for (Int32 i = 0; i < count; i++)
            {
                DHTrigger tigger = m_Panel.Children[i] as DHTrigger;

                LevelTrigCondition levelTrigCondition = tigger.levelTrigCondition;

                if (SignalTrigHelper.IsSame(levelTrigCondition, trigCondition))
                {
                    dhTrigger = tigger;
                    break;
                }
            }
            RemoveDHTrigger(dhTrigger);
        }

        /// <summary>
        /// 移除一个已经选中的触发信号
        /// </summary>
        public void RemoveSelectDHTrigger()
        {
            DHTrigger dhTrigger = null;
            Int32 count = m_Panel.Children.Count;
            // Takes the first row whose radio button is checked. SetDHTriggerChecked keeps at most
            // one row checked.
            for (Int32 i = 0; i < count; i++)
            {
                DHTrigger tigger = m_Panel.Children[i] as DHTrigger;
                if (tigger.rbImageRadio.IsChecked.Value)
                {
                    dhTrigger = tigger;
                    break;
                }
            }
            RemoveDHTrigger(dhTrigger);
        }

        private void RemoveDHTrigger(DHTrigger dHTrigger)
        {
            if (dHTrigger == null)
            {
                return;
            }
            // Count and position are read before removal so the next row to select can be chosen.
            // With 4 rows, removing position 3, the last, selects position 2; removing position 1
            // selects the row that moves into position 1.
            Int32 count = m_Panel.Children.Count;
            Int32 objIndex = m_Panel.Children.IndexOf(dHTrigger);
            m_Panel.Children.Remove(dHTrigger);

            //删除存储的信息
            List<LevelTrigCondition> lstLevelTrigCondition = GetStoreLevel();

            // The row's condition is located in the store and deleted at that index, which keeps
            // the store and the rows in step.
            Int32 index = 0;
            if (lstLevelTrigCondition != null && lstLevelTrigCondition.Count > 0)
                index = lstLevelTrigCondition.IndexOf(dHTrigger.levelTrigCondition);

            if (index != -1)
                DelStoreLevel(index);

            if (objIndex == count - 1)
            {
                // Removing the only row leaves nothing to select.
                if (objIndex != 0)
                {
                    DHTrigger tigger = m_Panel.Children[objIndex - 1] as DHTrigger;
                    SetDHTriggerChecked(tigger);
                }
            }
            else
            {
                DHTrigger tigger = m_Panel.Children[objIndex] as DHTrigger;
                SetDHTriggerChecked(tigger);
            }

            for (Int32 i = 0; i < m_Panel.Children.Count; i++)
            {
                DHTrigger tigger = m_Panel.Children[i] as DHTrigger;
                tigger.Index = i + 1;
            }
        }

        /// <summary>
        /// 设置触发是选中还是未选中
        /// </summary>
        /// <param name="dhTrigger"></param>
        private void SetDHTriggerChecked(DHTrigger dhTrigger)
        {
            if (dhTrigger == null)
                return;

            // Every row is unchecked first, so only the given row ends up selected.
            foreach (DHTrigger child in m_Panel.Children)
            {
                child.IsChecked = false;
            }
            dhTrigger.IsChecked = true;
        }

        /// <summary>
        /// 获取新建DHTrigger的索引
        /// </summary>
        /// <returns></returns>
        private Int32 GetDHTriggerIndex()
        {
            // Must be called before the new row joins the panel to give a 1-based index.
            return m_Panel.Children.Count + 1;
        }

        /// <summary>
        /// 获取当前的触发列表
        /// </summary>
        /// <returns></returns>
        private List<DHTrigger> GetDHTriggers()
        {
            List<DHTrigger> lstDHTrigger = new List<DHTrigger>();
            if (m_Panel.Children != null && m_Panel.Children.Count > 0)
            {
                foreach (DHTrigger dHTrigger in m_Panel.Children)
                {
                    lstDHTrigger.Add(dHTrigger);
                }
            }

            return lstDHTrigger;
        }

        public void SetTriggerInfo()
        {
            // Refreshes the up and down text of the existing rows without rebuilding them.
            List<DHTrigger> lstDHTrigger = GetDHTriggers();
            if (lstDHTrigger == null || lstDHTrigger.Count == 0)
                return;

            foreach (DHTrigger dHTrigger in lstDHTrigger)
            {
                if (dHTrigger != null)
                {
                    dHTrigger.SetUPDownText();
                }
            }
        }

        /// <summary>
        /// 获取信号的触发等级
        /// </summary>
        /// <returns></returns>
        public void SetChannelTrigger()
        {
            // Only the start view pushes conditions to the hardware. The stop view returns here,
            // before sampling is stopped.
            if (!m_IsStart)
            {
                return;
            }

            // Sampling is stopped before any channel trigger setting is changed, and ScopSample is
            // called at the end, after everything has been sent.
            m_MainController.StopSample(false);
            List<HardChannel> lstNormalRealHardChannel = new List<HardChannel>();
            List<HardChannel> lstNormalVirtualHardChannel = new List<HardChannel>();
            List<HardChannel> lstOutRealHardChannel = new List<HardChannel>();
            List<HardChannel> lstOutVirtualHardChannel = new List<HardChannel>();
            List<LevelTrigCondition> lstLevelTrigCondition = GetStoreLevel();

            Dictionary<HardChannel, List<HardWareSignal>> dic = m_DicHardSignals;
            //由于这个获取通道的方法获取的回来的是基通道，调用方法修改的要不肯定是基通道
            //获取的通道跟更新的通道都是同一个

            List<HardChannel> lstHardChannel = dic.Keys.ToList();
            for (Int32 i = 0; i < lstHardChannel.Count; i++)
            {
                HardChannel hardChannel = lstHardChannel[i];
                List<HardWareSignal> lstSignal = dic[hardChannel];

                foreach (HardWareSignal signal in lstSignal)
                {
                    Boolean isHave = false;
                    // Per-signal defaults are level Single.MaxValue, dB level 0, deal type 0, and
                    // polarity 0, or Out_Down for output and output group signals.
                    Single singnalLevel = Single.MaxValue;
                    Single dbValue = 0.0f;
                    Int32 trigType = 0;
                    if (signal.GetSignalType() == SIGNAL_TYPE.E_SIGNAL_OUTPUT
                        || signal.GetSignalType() == SIGNAL_TYPE.E_SIGNAL_OUTPUTGROUP)
                    {
                        trigType = (Int32)TrigPolarity.Out_Down;
                    }
                    Int32 dealType = 0;
                    //判断在初始化界面添加信号的触发等级，且只处理一次
                     for (Int32 index = 0; index < lstLevelTrigCondition.Count; index++)
                     {
                         // The loop breaks on the first matching condition, so the level is that
                         // condition's level, compared only against Single.MaxValue.
                         if (SignalTrigHelper.IsSame(lstLevelTrigCondition[index], signal))
                         {
                             if (lstLevelTrigCondition[index].m_fltTriggerLevel < singnalLevel)
                             {
                                 singnalLevel = lstLevelTrigCondition[index].m_fltTriggerLevel;
                             }
                             dbValue = lstLevelTrigCondition[index].m_fltDbTriggerLevel;
                             trigType = lstLevelTrigCondition[index].m_TrigType;

                             isHave = true;
                             dealType = lstLevelTrigCondition[index].m_DealType;
                             break;
                         }
                     }

                    if (isHave)
                    {
                        // A matched signal is sent only if it differs from the hardware. Output
                        // signals compare the enabled flag, polarity and deal type of their
                        // out-trigger parameters; other signals compare the channel's enabled
                        // flag, polarity, deal type and both levels within 0.00001. A stored level
                        // of 2.5 against 2.500001 on the hardware therefore counts as unchanged.
                        Boolean isChged = false;
                        if (signal.GetSignalType() == SIGNAL_TYPE.E_SIGNAL_OUTPUT)
                        {
                            var outTrigParamInfo = SignalTrigHelper.GetOutTrigParam(hardChannel, signal);
                            if (outTrigParamInfo == null)
                                isChged = true;
                            else
                            {
                                if (!outTrigParamInfo.m_bTrigger || outTrigParamInfo.m_nTriggerPolarity != trigType
                                    || outTrigParamInfo.m_nTriggerDealType != dealType)
                                    isChged = true;
                            }
                        }
                        else
                        {
                            if (!hardChannel.m_TrigInfo.m_bTrigger || Math.Abs(hardChannel.m_TrigInfo.m_fltTriggerLevel - singnalLevel) > 0.00001 || Math.Abs(hardChannel.m_TrigInfo.m_fltDBTrigValue - dbValue) > 0.00001
                                || hardChannel.m_TrigInfo.m_nTriggerPolarity != trigType || hardChannel.m_TrigInfo.m_nDealType != dealType)
                                isChged = true;
                        }
                        if (isChged)
                        {
                            // The values are copied onto the channel with true, and the channel is
                            // queued in the lists for sending. The unmatched branch below passes
                            // false with the default values instead.
                            SignalTrigHelper.CopyData(true, singnalLevel, dbValue, trigType, dealType, signal, ref hardChannel);
                            SignalTrigHelper.FillList(hardChannel, ref lstNormalRealHardChannel, ref lstNormalVirtualHardChannel, ref lstOutVirtualHardChannel, ref lstOutRealHardChannel);
                        }
                    }
                    else
                    {
                        // A signal with no stored condition is sent only if its hardware trigger
                        // is still enabled. Removing a condition therefore reaches the hardware,
                        // while channels that already have no trigger are left alone.
                        Boolean isNormal = false;
                        if (signal.GetSignalType() == SIGNAL_TYPE.E_SIGNAL_OUTPUT)
                        {
                            var outTrigParamInfo = SignalTrigHelper.GetOutTrigParam(hardChannel, signal);
                            if (outTrigParamInfo != null&&outTrigParamInfo.m_bTrigger)
                                isNormal = true;
                        }
                        else
                        {
                            if (hardChannel.m_TrigInfo.m_bTrigger)
                            {
                                isNormal = true;
                            }
                        }
                        
                        if (isNormal)
                        {
                            SignalTrigHelper.CopyData(false, singnalLevel, dbValue, trigType, dealType, signal, ref hardChannel);
                            SignalTrigHelper.FillList(hardChannel, ref lstNormalRealHardChannel, ref lstNormalVirtualHardChannel, ref lstOutVirtualHardChannel, ref lstOutRealHardChannel);
                        }
                    }
                }

            }

            //将触发等级传递到底层
            Boolean isChanged = false;
            // Real channels go through ChangeChannelInfo and virtual ones through
            // ChangeOutChannelInfo. Each call is made only when its lists are non-empty, and the
            // start/stop rule is resent only if at least one of the calls was made.
            if (lstNormalRealHardChannel.Count > 0
                ||lstOutRealHardChannel.Count>0)
            {
                isChanged = true;

                List<HardChannel> lstRealHardChannels = new List<HardChannel>();
                lstRealHardChannels.AddRange(lstNormalRealHardChannel);
                lstRealHardChannels.AddRange(lstOutRealHardChannel);

                m_HardWareCtrl.ChangeChannelInfo(lstRealHardChannels);
            }

            if (lstNormalVirtualHardChannel.Count > 0
                || lstOutVirtualHardChannel.Count > 0)
            {
                isChanged = true;

                List<HardChannel> lstVirtualHardChannels = new List<HardChannel>();
                lstVirtualHardChannels.AddRange(lstNormalVirtualHardChannel);
                lstVirtualHardChannels.AddRange(lstOutVirtualHardChannel);

                m_HardWareCtrl.ChangeOutChannelInfo(lstVirtualHardChannels);
            }

            if(isChanged)
                m_HardWareCtrl.ChangeStartStopRule((Int32)StartStopValue.StartValue);

            m_MainController.ScopSample();
        }

        /// <summary>
        /// 判断是否还有未已经设置的信号,如果有一个CanUse,如果全是设置，那么返回都没有可用的
        /// </summary>
        /// <returns>默认为false</returns>
        private Boolean GetCanUseSignalAndLevelTrigCondition(out Signal signal, out LevelTrigCondition levelTrigCondition)
        {
            // When every signal already has a stored condition, the method returns false with a
            // null signal and an empty new condition.
            Boolean result = false;
            signal = null;
            levelTrigCondition = new LevelTrigCondition();

            //com需要判断还有有没有可以使用的
            //如果streamlevel的个数小于消息信号，那么肯定有一个可用的
            List<LevelTrigCondition> lstLevelTrigCondition = GetStoreLevel();
            List<Signal> lstSignal = new List<Signal>();
            m_AnalysisTime.FindSignal(GetConsiderSignalType(), ref lstSignal, true, false);
            List<HardWareSignal> lstHardWareSignal = lstSignal.Select(s => s as HardWareSignal).ToList();

            foreach (HardWareSignal timeSignal in lstHardWareSignal)
            {
                // Picks the first found signal that no stored condition matches by IsSame, and
                // fills the new condition from it.
                if (lstLevelTrigCondition.Where(s => SignalTrigHelper.IsSame(s, timeSignal)).Count() <= 0)
                {
                    result = true;

                    signal = timeSignal;
                    SignalTrigHelper.CopyData(timeSignal, ref levelTrigCondition);

                    break;
                }

            }
            return result;
        }

        /// <summary>
        /// 信号在组中不同的值跟通道是一一对应的,通过匹配最小比特位获取
        /// </summary>
        /// <param name="levelTrigCondition"></param>
        /// <returns></returns>
        public Signal GetDefaultSignal(LevelTrigCondition levelTrigCondition)
        {
            List<Signal> lstSignal = new List<Signal>();
            m_AnalysisTime.FindSignal(GetConsiderSignalType(), ref lstSignal, true, false);

            // Returns the first found signal that IsSame matches to the condition, or null when
            // none does, for example when its type is not in GetConsiderSignalType.
            for (Int32 i = 0; i < lstSignal.Count; i++)
            {
                HardWareSignal signal = lstSignal[i] as HardWareSignal;
                if (SignalTrigHelper.IsSame(levelTrigCondition, signal))
                {
                    return lstSignal[i];
                }
            }

            return null;
        }

        #endregion
    }
}
