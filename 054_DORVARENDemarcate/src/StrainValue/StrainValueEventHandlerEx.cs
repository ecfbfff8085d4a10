/*
 * Drives strain-value calibration through the template's ranges and standard values in two ways.
 * StrainValueEvent43018Handler works one machine ID at a time from the matched-channel table. For
 * each range it finds the next machine ID with selected channels, switches the source for that
 * machine's matched channels, and zero-balances before a zero point. Once every channel there has
 * averaged AverageBatch values it moves to the next standard, and finished machines add to a
 * channel count that advances the range. StrainValueEventBatchHandler steps all selected signals
 * together and balances all channels at each new range. Both repeat the template LoopCount times,
 * backing up each pass before clearing the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVAREN.Demarcate.StrainValue;
using System.Threading;
using System.Diagnostics;
using Algorithm;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// State shared across events: m_scopeIndex picks the template range, _DH43018MachineID the
    /// machine being calibrated, m_switchStandard whether the next accepted event reads a new
    /// standard, and m_CompleteChnCount how many channels have finished the range.
    /// </summary>
    internal sealed class StrainValueEvent43018Handler : AStrainValueEventHandler
    {
        /// <summary>
        /// Machine-channel IDs on the current machine that have finished averaging at the current
        /// standard; duplicates are ignored, and the list is cleared once it reaches that machine's
        /// channel count.
        /// </summary>
        private List<int> m_StandardCompleteSignal = new List<int>();

        #region 新增43018机箱测试过程

        /// <summary>
        /// Bound on the machine ID search: once the ID has passed this value without finding
        /// selected channels, the whole run ends.
        /// </summary>
        private const int MAX_CHNCount = 16;
        private int _DH43018MachineID = 0;//DL101测试过程  从DL机箱第零通道开始

        /// <summary>量程控制
        /// </summary>
        private int m_scopeIndex = -1;
        private bool m_switchStandard = true;
        /// <summary>
        /// Completed passes over the whole template; it is compared with LoopCount.
        /// </summary>
        int _completedBatch = 0;
        /// <summary>
        /// Channels that finished the last standard of the current range, added one machine at a
        /// time; reaching SelectedChannel.Count advances the range.
        /// </summary>
        private int m_CompleteChnCount = 0;


        /// <summary>
        /// Besides the base reset, this restarts the matched-channel table at machine 0 when
        /// matching is in use, and arms m_switchStandard so that the first accepted event reads a
        /// standard.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                //Restart
                DemarcateEnv.Instance.InitMatchChn();
                _DH43018MachineID = 0;
            }
            m_StandardCompleteSignal.Clear();
            m_switchStandard = true;
        }

        /// <summary>
        /// 当前信号为43018要标定的信号，则处理，否则往下轮训
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool IsCurrentDemarcateSignal(Signal signal)
        {
            // Without channel matching every legal signal is processed; with it, only signals
            // whose channel ID is matched on the current machine ID are processed.
            if (!DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                return true;
            }
            bool bRet = false;
            int iMachinechlid = signal.GetMacChnID();
            List<MatchChn> listMatch = DemarcateEnv.Instance.GetAllMatchChn();
            foreach (MatchChn Match in listMatch)
            {
                if (Match.MachineID_43018 == _DH43018MachineID)
                {
                    if (Match.ChnID_Demarcate == iMachinechlid)
                    {
                        bRet = true;
                        break;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// 为所有要标定的机箱找个该机箱上要标定的通道
        /// </summary>
        private void SetNextMachine43018()
        {
            // Advances to the first machine ID with selected channels. If none is found after
            // passing MAX_CHNCount, the run completes and resets here, so callers carry on with
            // the reset state.
            while (GetCurrentDemarcateSignalCount() == 0)
            {
                if (_DH43018MachineID > MAX_CHNCount)
                {
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    _completedBatch = 0;
                    return;
                }
                _DH43018MachineID++;
            }
        }

        /// <summary>
        /// 43018信号量数据变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            #region {通道过滤} v1.2.18 20161130 重构

            //过滤不是当前选择的应变桥类型的信号量
            //20170331 修改 不加桥型标定单选模式
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();
                return;
            }
            ResetSignalBuffer(e.datachangesignal);

            //一次标定多次取平均
            if (m_scopeIndex >= Template.Count &&
                m_decmarcateStatus != null && m_decmarcateStatus.Completed)
            {
                //批次序号+1
                _completedBatch++;
                // Reached when m_scopeIndex has moved past the last range and the last status has
                // completed. Another pass waits 2 s, backs up the results, clears the grid and
                // drops the status so that the block below restarts at range 0. The final pass
                // raises completion instead.
                if (_completedBatch < ExtendTemplate.LoopCount)
                {
                    Thread.Sleep(2000);
                    //存下第一次的数据
                    BackupDecmarcateResult(_completedBatch);
                    //清空表格数据
                    ClearGrid();
                    _DH43018MachineID = 0;
                    //重置标准值、量程指针索引
                    m_decmarcateStatus = null;
                }
                else
                {
                    //结束策程
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    _completedBatch = 0;
                    return;
                }
            }

            bool bSwitchScope = false;
            //m_scopeIndex = -1可以视做任意量程的末尾
            //20150213 修改错误 测试时，如果桥型参数由负半桥切换到全桥，则需为每个量程点标定一次
            if (m_decmarcateStatus == null)
            {
                // A null status means a fresh pass: the machine search restarts at 0 and range 0
                // is loaded.
                _DH43018MachineID = 0;
                SetNextMachine43018();
                m_scopeIndex = 0;
                bSwitchScope = true;
                m_CompleteChnCount = 0;
            }
            else if (m_CompleteChnCount >= SelectedChannel.Count &&
                m_decmarcateStatus.Completed && m_switchStandard == true)
            {
                // The range advances only once every selected channel has finished its last
                // standard; e.g. 6 selected channels split over two machines of 3 need both
                // machines to add 3.
                bSwitchScope = true;
                m_scopeIndex++;
                _DH43018MachineID = 0;
                SetNextMachine43018();
                m_CompleteChnCount = 0;
            }
            // After the last range m_scopeIndex equals Template.Count, so the event returns here
            // and the pass check above runs on the next event.
            if (m_scopeIndex >= Template.Count || m_scopeIndex < 0)
                return;

            //切换测量值量程
            //20150318 修改 全桥 负半桥用同一个标准档，加该判断
            if (bSwitchScope && m_switchStandard == true)
            {
                MeasureRange<StrainRangeValue, int> range = Template[m_scopeIndex];

                m_decmarcateStatus = new StrainValueDecmarcateStatus(range, ExtendTemplate.AllowReverse);

                _DH43018MachineID = 0;
                SetNextMachine43018();
                int scope = m_decmarcateStatus.Scope;
                // For full bridges the channel is set to a quarter of the status scope, while
                // SaveMeasureValue multiplies full-bridge readings by 4 unless the default
                // instrument's machine ID is 70.
                if ((StrainSourceBridgeType == StrainSourceBridgeType.PositiveFull) ||
                        (StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull))
                    scope = m_decmarcateStatus.Scope / 4;

                SwitchChannelMeasureScope(scope);
                Trace.WriteLine("切换量程：" + scope);
            }

            if (m_decmarcateStatus == null)
                return;
            #endregion
            //20150213 添加 应变采集器标定多次算平均值
            if (m_decmarcateStatus.Completed && m_switchStandard == true)
            {
                #region 重置量程中标定状态 更换机箱
                // Once the current machine has finished the range's standards, the next machine ID
                // is tried with a fresh status for the same range. If that machine has no selected
                // channels the event returns; later events keep stepping the ID, because the
                // completed status and m_switchStandard stay set.
                if (_DH43018MachineID > MAX_CHNCount)
                {
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    _completedBatch = 0;
                    return;
                }
                _DH43018MachineID++;
                if (GetCurrentDemarcateSignalCount() == 0)
                    return;

                MeasureRange<StrainRangeValue, int> range = Template[m_scopeIndex];
                m_decmarcateStatus = new StrainValueDecmarcateStatus(range, ExtendTemplate.AllowReverse);

                m_switchStandard = true;
                #endregion
                Trace.WriteLine("切换到下一个量程，需要切换标准值1");
            }
            #region  判断
            // Only signals of the current machine go on to standard switching and averaging.
            if (!IsCurrentDemarcateSignal(e.datachangesignal))
            {
                return;
            }
            #endregion
            if (m_switchStandard)
            {
                #region  切换标准值标定
                //切换标准值
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                // The source is switched with the absolute standard value, while the sign goes
                // through IsNegative; MarkDecmarcating(-1, -1) first applies MarkDecmarcated to
                // every row before the per-channel marks are set.
                int machineId = e.datachangesignal.GetMachineID();
                int channelId = e.datachangesignal.GetMacChnID();
                IsNegative = m_decmarcateStatus.IsNegative;
                MarkDecmarcating(-1, -1);

                SwitchStrainSourceValueByMatchChn(machineId, channelId, Math.Abs(DemarcatingStandardValue));

                //切换到零点平衡检验
                bool isZero = DemarcatingStandardValue == 0;
                // A zero standard triggers zero balancing; without AllowReverse this happens only
                // when the zero is at standard index 0, so a zero later in the sequence is
                // measured without balancing.
                if (!ExtendTemplate.AllowReverse)
                {
                    if (isZero)
                        isZero = m_decmarcateStatus.CurrentStandardIndex == 0;
                }
                if (isZero)//下一个切换的点是0点，则切换到零平衡
                {
                    // Sampling is paused while balancing runs. The balance is sent for the current
                    // machine's matched channel IDs, each used as both the channel ID and the
                    // machine-channel ID.
                    StopSample();
                    DemarcateEnv.Instance.SysMainController.ShowTip(ObdeVio.MultiLanguage.GetText(35321), false);
                    //不检验物理通道，直接下发零平衡
                    List<MatchChn> lstMatchChn = DemarcateEnv.Instance.ReadMatchChn(_DH43018MachineID);
                    List<Channel.Channel_Key> lstContent = new List<Channel.Channel_Key>();
                    foreach (MatchChn MatchInfo in lstMatchChn)
                    {
                        Channel.Channel_Key Key = new Channel.Channel_Key();
                        Key.m_nMacChnID = Key.m_nChannelID = MatchInfo.ChnID_Demarcate;
                        lstContent.Add(Key);
                    }
                    DemarcateEnv.Instance.HardWare.SingleClearZero(lstContent);
                    lstContent.Clear();
                    DemarcateEnv.Instance.SysMainController.HideTip();
                    StartSample();
                }
                // Only the triggering signal's buffer is reset here, so its average starts at the
                // new standard.
                e.datachangesignal.GetDataBuffer().Reset();
                m_switchStandard = false;
                #endregion
            }
            //计算测量均值           
            SaveMeasureValue(e);
        }
        /// <summary>
        /// 切换信号源
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <param name="DemarcatingStandardValue"></param>
        private void SwitchStrainSourceValueByMatchChn(int machineId, int channelId, int DemarcatingStandardValue)
        {
            // With matching, each matched channel of the current machine is marked and its source
            // switched by port and matched machine ID; the channelId argument is not used in that
            // case.
            if (DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                //验证物理通道同时切换信号源
                List<MatchChn> match = DemarcateEnv.Instance.ReadMatchChn(_DH43018MachineID);
                foreach (MatchChn Match in match)
                {
                    MarkDecmarcating(machineId, Match.ChnID_Demarcate);
                    Trace.Write(">>切换信号源：PortID" + Match.PortID + " MachineID_43018" + Match.MachineID_43018);
                    SwitchStrainSourceValue(Match.PortID, Match.MachineID_43018, DemarcatingStandardValue);
                }
                return;
            }
            SwitchStrainSourceValue(machineId, channelId, DemarcatingStandardValue);
            return;
        }
        /// <summary>
        /// 计算测量均值项
        /// </summary>
        /// <param name="e"></param>
        private void SaveMeasureValue(DataChangedEventArgs e)
        {
            //当前一帧数据的最新值:信号量，数据量，开始位置
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);

            string serNum = e.datachangesignal.GetSerialNumber();            
            #region 数据转换
            // Nothing is recorded until PrepairDataBuffer and AnalyzeDataBuffer produce an entry
            // for this serial number.
            if (!m_DataBuffer.ContainsKey(serNum))
                return;
            MeasureValueBuffer buffer = m_DataBuffer[serNum];

            //达到平均计算批次，则记录
            if (buffer.MeasureCount >= CurrentDemarcateItem.AverageBatch)
            {
                // Removing the entry makes the next standard accumulate from scratch.
                m_DataBuffer.Remove(serNum);
                    
                // 假如要将信号源设置为桥盒档位定义值，则需要处理
                float measureValue = buffer.AverageValue;
                //放大为正常的测量值<标准值1mv/v>
                int machineid, chlid;
                DemarcateEnv.Instance.GetDefaultInstrumentInfo(out machineid, out chlid);
                // Full-bridge averages are multiplied by 4 to undo the quarter scope set when
                // switching ranges, except when the default instrument's machine ID is 70.
                if (StrainSourceBridgeType == StrainSourceBridgeType.PositiveFull
                    || StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull)
                {
                    if (machineid != 70)
                    {
                        measureValue *= 4;
                    }
                }
                double dbDHValue = CalVir(buffer);
                FillGrid(e, measureValue, dbDHValue);

                Trace.WriteLine("读取到符合要求的数据，需要切换标准值，当前标准值：" + DemarcatingStandardValue.ToString());
                SetCanSwitchStandard(e.datachangesignal);
            }
            #endregion
        }
        /// <summary>
        /// 三个通道都已经读数据结束，则切换标准值
        /// </summary>
        /// <param name="signal"></param>
        private void SetCanSwitchStandard(Signal signal)
        {
            // Counting is per machine-channel ID. Once every selected channel of the current
            // machine has reported, the next standard is armed and the list is cleared. If the
            // status has completed by then, those channels count toward finishing the range.
            int chlID = signal.GetMacChnID();
            if (!m_StandardCompleteSignal.Contains(chlID))
            {
                m_StandardCompleteSignal.Add(chlID);
            }
            int iCurrentDemarcateSignalCount = GetCurrentDemarcateSignalCount();
            if (m_StandardCompleteSignal.Count == iCurrentDemarcateSignalCount)
            {
                if (m_decmarcateStatus.Completed)
                {
                    m_CompleteChnCount += iCurrentDemarcateSignalCount;
                }
                m_switchStandard = true;
                m_StandardCompleteSignal.Clear();
                Trace.WriteLine("三个通道都已经标定结束，切换下三个通道");
            }
        }
        /// <summary>
        /// 得到当前机箱上要标定的通道数
        /// </summary>
        /// <returns></returns>
        public int GetCurrentDemarcateSignalCount()
        {
            // Counts the selected signals whose machine-channel ID is matched on the current
            // machine ID; 0 means that machine has nothing to calibrate.
            int iCount = 0;
            List<MatchChn> match = DemarcateEnv.Instance.ReadMatchChn(_DH43018MachineID);
            List<int> lstChnid = new List<int>();
            match.ForEach(delegate(MatchChn F)
            {
                lstChnid.Add(F.ChnID_Demarcate);
            });
            foreach (KeyValuePair<string, Signal> keyPair in m_selectedSignals)
            {
                if (lstChnid.Contains(keyPair.Value.GetMacChnID()))
                {
                    iCount++;
                }
            }
            match.Clear();
            lstChnid.Clear();
            return iCount;
        }
        protected override void MarkDecmarcating(int machineId, int channelId)
        {
            // With ShowZeroStandard off, a zero standard leaves the grid marking untouched.
            if (!CurrentDemarcateItem.ShowZeroStandard && DemarcatingStandardValue == 0)
                return;

            //显示当前的量程、标准值;
            int standardIndex = ReadCurrentStandardRowIndex(machineId, channelId);
            // Rows without a Channel_Key tag, or every row when called with -1/-1, get
            // MarkDecmarcated. The row for the given channel gets five yellow cells, starting at
            // column 7 for a negative standard or column 2 otherwise, and stopping at the last
            // column.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel.Channel_Key key = DataGrid.Rows[i].Tag as Channel.Channel_Key;
                if (key == null)
                {
                    MarkDecmarcated(i);
                }

                else if (machineId == -1 && channelId == -1)
                {
                    MarkDecmarcated(i);
                }
                else if (i == standardIndex)
                {
                    int startIndex = m_decmarcateStatus.IsNegative ? 7 : 2;
                    for (int j = startIndex; j < startIndex + 5; j++)
                    {
                        if (j >= DataGrid.Columns.Count)
                            break;
                        DataGrid.Rows[i].Cells[j].Style.BackColor = System.Drawing.Color.Yellow;
                    }
                }
            }
        }
        /// <summary>
        /// Also forgets the range and the status, so the next event starts again at range 0 with
        /// the machine search at 0.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_scopeIndex = -1;
            m_decmarcateStatus = null;
        }
        #endregion
        #region {算法实现}

        ProcessData processdata = new ProcessData();
        #endregion
    };
    /// <summary>
    /// 批测试标定处理
    /// 
    /// </summary>
    internal sealed class StrainValueEventBatchHandler : AStrainValueEventHandler
    {        
        /// <summary>
        /// 量程控制
        /// </summary>
        private int m_scopeIndex = -1;
        
        /// <summary>
        /// Completed passes over the whole template; it is compared with LoopCount.
        /// </summary>
        int _completedBatch = 0;//批测试次数
        /// <summary>
        /// Serial numbers of signals done with the current standard value; cleared whenever a new
        /// standard or range is loaded.
        /// </summary>
        private List<string> m_completedSignals = new List<string>();

        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            #region {通道过滤} v1.2.18 20161130 重构

            //过滤不是当前选择的应变桥类型的信号量
            if (!IsLegalSignal(e.datachangesignal))
            {
                ResetSignalDataBuffer();
                return;
            }
            ResetSignalBuffer(e.datachangesignal);

            // Every legal signal takes part; the triggering signal's machine and channel are used
            // for grid marking and for switching the source.
            int machineId = e.datachangesignal.GetMachineID();
            int channelId = e.datachangesignal.GetMacChnID();

            //m_scopeIndex = -1可以视做任意量程的末尾
            if (m_decmarcateStatus == null ||
                (m_decmarcateStatus.Completed &&
                    m_completedSignals.Count == m_selectedSignals.Count))
            {
                // A new range is loaded when there is no status, or when every signal has finished
                // the last standard. After the last range (index Template.Count - 1) the pass
                // ends: another pass backs up the results and restarts from -1, and the final pass
                // raises completion. E.g. with 3 ranges, indices 0, 1, 2 run before the pass ends.
                if (m_scopeIndex >= Template.Count - 1)
                {
                    _completedBatch++;
                    if (_completedBatch < ExtendTemplate.LoopCount)
                    {
                        Thread.Sleep(2000);
                        //存下第一次的数据
                        BackupDecmarcateResult(_completedBatch);

                        ClearGrid();
                        m_scopeIndex = -1;
                    }
                    else
                    {
                        OnDemarcated(EventArgs.Empty);
                        Reset();
                        _completedBatch = 0;
                        return;
                    }
                }

                // Loads the next range and sets the channel scope without scaling, balances all
                // channels, then reads the first standard and applies it.
                m_scopeIndex++;
                MeasureRange<StrainRangeValue, int> range = Template[m_scopeIndex];
                m_decmarcateStatus = new StrainValueDecmarcateStatus(range, ExtendTemplate.AllowReverse);
                m_completedSignals.Clear();
                SwitchChannelMeasureScope(m_decmarcateStatus.Scope);

                //切换标准值之前 需要零平衡一次
                DemarcateEnv.Instance.HardWare.AllChnBalance();

                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                IsNegative = m_decmarcateStatus.IsNegative;
                MarkDecmarcating(machineId, channelId);

                SwitchStrainSourceValue(machineId, channelId, DemarcatingStandardValue);
            }
        
            // Within a range, once every signal has finished the current standard and more
            // standards remain, the next one is read and applied and the list is cleared.
            if (m_completedSignals.Count == m_selectedSignals.Count &&
                !m_decmarcateStatus.Completed)
            {
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                IsNegative = m_decmarcateStatus.IsNegative;
                MarkDecmarcating(machineId, channelId);
                SwitchStrainSourceValue(machineId, channelId, DemarcatingStandardValue);
                m_completedSignals.Clear();
            }
            #endregion

            SaveMeasureValue(e);
        }
        /// <summary>
        /// 计算测量均值项
        /// </summary>
        /// <param name="e"></param>
        private void SaveMeasureValue(DataChangedEventArgs e)
        {           
            string serNum = e.datachangesignal.GetSerialNumber();
            #region 数据转换
            //前一次数据缓存信息
            DataBuffer PreA102DataBuffer = e.datachangesignal.GetDataBuffer();
            // ProcessData is positioned at the buffer's instant index and at the total position
            // already consumed for this serial number, so only new samples come back.
            int ipreInstantIndex = PreA102DataBuffer.GetInstantIndex();
            long DataPos = 0;
                if (m_DataPos.ContainsKey(serNum))
                {
                    DataPos = m_DataPos[serNum];
                }
                processdata.SetPosCount(ipreInstantIndex, DataPos);
                List<DATAPOS> lstDATAPOS;
                float[] pValues = null;
                Boolean bRes;
                // On success the next start is the last block's total position plus its count,
                // e.g. 1000 + 50 → 1050.
                if (processdata.GetProcessData(e.datachangesignal, ref pValues, 0, out ipreInstantIndex, out lstDATAPOS, out bRes))
                {
                    //处理后的数据缓存信息
                    DataPos = lstDATAPOS[lstDATAPOS.Count - 1].nTotalDataPos + lstDATAPOS[lstDATAPOS.Count - 1].nPerDataCount;
                    m_DataPos[serNum] = DataPos;
                }
                //当前一帧数据的最新值:信号量，数据量，开始位置
                if (pValues == null || pValues.Length < 1)
                    return;
                // A new serial number starts with a count of 0 and an average of 0.
                if (!m_DataBuffer.ContainsKey(serNum))
                {
                    MeasureValueBuffer sBuffer = new MeasureValueBuffer();
                    sBuffer.MeasureCount = 0;
                    sBuffer.AverageValue = 0;
                    m_DataBuffer.Add(serNum, sBuffer);
                }
                MeasureValueBuffer buffer = m_DataBuffer[serNum];

                //缓存计算！
                if (CurrentDemarcateItem.AverageBatch > 1)
                {
                    // Keeps a running mean over at most AverageBatch samples: e.g. an average of 2
                    // over 2 samples plus a new 5 gives (2×2+5)/3 = 3. Samples in the frame beyond
                    // the remaining count are dropped.
                    int iCount = CurrentDemarcateItem.AverageBatch - buffer.MeasureCount;
                    if (iCount <= 0)
                        return;
                    for (int i = 0; i < iCount; i++)
                    {
                        if (i >= pValues.Length)
                            break;
                        buffer.AverageValue = buffer.AverageValue * buffer.MeasureCount + pValues[i];
                        buffer.AverageValue = buffer.AverageValue / (buffer.MeasureCount + 1);
                        buffer.MeasureCount = buffer.MeasureCount + 1;
                    }
                }
                else
                {
                    // With AverageBatch of 1 or less, the newest sample in the frame is taken as
                    // the value.
                    buffer.MeasureCount = 1;
                    buffer.AverageValue = pValues[pValues.Length - 1];
                }
                m_DataBuffer[serNum] = buffer;

                //达到平均计算批次，则记录
                if (buffer.MeasureCount >= CurrentDemarcateItem.AverageBatch)
                {
                    // Removing the entry restarts accumulation for the next standard.
                    m_DataBuffer.Remove(serNum);

                    double dbDHValue = CalVir(buffer);
                    FillGrid(e, buffer.AverageValue, dbDHValue);
                    // Marks this signal as done for the current standard; the list's count is
                    // compared to m_selectedSignals.Count.
                    if (!m_completedSignals.Contains(serNum))
                        m_completedSignals.Add(serNum);
                }
                
            #endregion            
        }
        /// <summary>
        /// Also drops the range index and the status, so the next event loads range 0.
        /// </summary>
        public override void ClearDataBuffer()
        {
            base.ClearDataBuffer();
            m_scopeIndex = -1;
            m_decmarcateStatus = null;
        }
        #region {算法实现}

        /// <summary>
        /// Instance that SaveMeasureValue uses to pull new samples from the triggering signal.
        /// </summary>
        ProcessData processdata = new ProcessData();
        #endregion
    }
}
