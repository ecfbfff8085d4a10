/*
 * Runs a strain nonlinearity calibration as a state machine driven by signal data-change events.
 * It walks the 43018 match-channel groups by ID, and within each group it steps through the
 * standard values of a NonlinearDecmarcateStatus, setting the strain source to each value before
 * it collects readings. Readings are averaged per signal in the base class buffers and written
 * into the result grid. When the full-scale standard is reached, they become theoretical values,
 * relative errors and pass/fail marks per channel. The m_switchStandard flag, the set of channels
 * finished at the current standard and the running count of fully finished channels decide when to
 * move to the next standard or the next group, or to end with OnDemarcated and Reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Algorithm;
using ObdeVio;
using OfficeReport.Excel;
using ParamCommonControl;
using Channel;
using DH.Xml;
using DH;

//应变非线性
namespace DORVAREN.Demarcate.StrainNonlinear
{
    /// <summary>
    /// Most state below lasts for one run and Reset clears it, while m_CompleteChnCount is zeroed
    /// only when OnSignalDataChanged creates a new status.
    /// </summary>
    internal class NonlinearEvent43018Handler : ANonlinearEventHandler
    {
        /// <summary>
        /// Distinct machine channel IDs that have finished averaging at the current standard within
        /// the current group; SetCanSwitchStandard clears it once its size matches the group's
        /// signal count.
        /// </summary>
        private List<int> m_StandardCompleteSignal = new List<int>();
        /// <summary>
        /// True when the next accepted event must read the next standard and drive the strain
        /// source; SetCanSwitchStandard sets it and OnSignalDataChanged clears it after switching.
        /// </summary>
        private bool m_switchStandard = true;
        /// <summary>
        /// One entry per channel ID, created by FillGrid on that channel's first result, holding
        /// its zero reading and per-standard values.
        /// </summary>
        private List<CalMeasureParam> m_lstCalMeasureParam = new List<CalMeasureParam>();
        /// <summary>
        /// Upper bound for the group ID search; because the check comes before each increment, IDs
        /// 0 through 17 are tried before the run is ended.
        /// </summary>
        private const int MAX_CHNCount = 16;

        //应变非线性是43018的标定 运行环境Externaldemarcate 但标定条件
        //是DH43018每一路通道号
        //例如应变非线性标定的是第5，6机箱的通道1，则DH43018MachineID=5
        private int _DH43018MachineID;

        /// <summary>
        /// 完成了的批次个数
        /// </summary>
        private int _completedBatch;

        /// <summary>
        /// Running total of signals whose group finished every standard; once it reaches the number
        /// of selected signals, the run ends.
        /// </summary>
        private int m_CompleteChnCount;

        /// <summary>
        /// 重置状态，不初始化对话框
        /// </summary>
        public override void Reset()
        {
            // The group ID goes back to 0 only when match channels are in use; m_CompleteChnCount
            // and _completedBatch are not touched here.
            base.Reset();
            if (DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                DemarcateEnv.Instance.InitMatchChn();
                this._DH43018MachineID = 0;
            }
            m_decmarcateStatus = null;
            m_measureBuffer.Clear();
            m_StandardCompleteSignal.Clear();
            m_switchStandard = true;
            m_lstCalMeasureParam.Clear();
        }

        /// <summary>
        /// Returns true for every signal when match channels are off; otherwise it returns true
        /// only for signals whose machine channel ID is a ChnID_Demarcate of a match entry in the
        /// current group.
        /// </summary>
        public bool IsCurrentDemarcateSignal(Algorithm.Signal signal)
        {
            if (!DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                return true;
            }

            bool r = false;
            int chnid = signal.GetMacChnID();
            foreach(MatchChn m in DemarcateEnv.Instance.GetAllMatchChn())
            {
                if (m.MachineID_43018 == _DH43018MachineID && m.ChnID_Demarcate == chnid)
                {
                    r = true;
                    break;
                }
            }
            return r;
        }

        public override void OnSignalDataChanged(object sender, DataChangedEventArgs e)
        {
            if (!IsLegalSignal(e.datachangesignal))//首先数据合法
            {
                return;
            }

            // This runs before the state checks, so it also applies to events that are ignored
            // further down.
            ResetSignalBuffer(e.datachangesignal);

            //这里要判断是否所有标定通道匹配中的信号全部标定成功
            if (this.m_CompleteChnCount >= this.m_selectedSignals.Count && m_decmarcateStatus != null
                && m_decmarcateStatus.Completed && m_switchStandard)
            {
                // All selected signals have finished every standard: completion is reported and
                // the state is cleared, so the next event starts again from a null status.
                OnDemarcated(EventArgs.Empty);
                Reset();
                return;
            }
            else if (m_decmarcateStatus == null)
            {
                // First event of a run: standards start from the beginning and the search goes up
                // from group 0 to the first group with at least one selected signal; if no such
                // group exists up to 17, the run ends at once.
                m_decmarcateStatus = new NonlinearDecmarcateStatus(Standards);
                m_switchStandard = true;
                _DH43018MachineID = 0;
                m_CompleteChnCount = 0;
                while(GetCurrentDemarcateSignalCount() == 0)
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
            else if (m_decmarcateStatus.Completed && m_switchStandard)
            {
                // The current group has finished all standards, so the group ID moves on. If the
                // new group has no selected signals, this event is dropped while the status stays
                // completed and m_switchStandard stays true, so the next event advances the ID
                // again; empty groups are skipped one event at a time.
                if (_DH43018MachineID > MAX_CHNCount)
                {
                    OnDemarcated(EventArgs.Empty);
                    Reset();
                    _completedBatch = 0;
                    return;
                }
                _DH43018MachineID++;
                //一直找到下一个存在的
                if (GetCurrentDemarcateSignalCount() == 0)
                {
                    return;
                }
                m_switchStandard = true;
                m_decmarcateStatus = new NonlinearDecmarcateStatus(Standards);
            }
            // Signals outside the current group are ignored, so only the group being driven adds
            // readings.
            if(!IsCurrentDemarcateSignal(e.datachangesignal))
            {
                return;
            }
            if (m_switchStandard)
            {
                // Only the first accepted event after a switch reads the next standard; when match
                // channels are off, its machine and channel IDs choose which source output is set.
                int machineId = e.datachangesignal.GetMachineID();
                int channelId = e.datachangesignal.GetMacChnID();
                DemarcatingStandardValue = m_decmarcateStatus.ReadStandard();
                IsNegative = m_decmarcateStatus.IsNegative;
                // The -1 pair makes MarkDecmarcating mark every row as done before any rows for
                // the new standard are highlighted.
                MarkDecmarcating(-1, -1);
                // The source receives the magnitude, while the sign is kept in IsNegative and
                // selects the negative half of the grid; for example, standard -2000 drives the
                // source at 2000.
                SwitchStrainSourceValueByMatchChn(machineId, channelId, Math.Abs(DemarcatingStandardValue));
                // At the zero standard, sampling is stopped, the device waits one second, balances
                // and zeroes all channels, then sampling restarts before the zero reading is
                // taken.
                if (DemarcatingStandardValue == 0)
                {
                    StopSample();
                    System.Threading.Thread.Sleep(1000);
                    DemarcateEnv.Instance.SysMainController.ShowTip(MultiLanguage.GetText(35321),false);//滤波稳定中
                    DemarcateEnv.Instance.HardWare.AllChnBalance();
                    DemarcateEnv.Instance.HardWare.AllChnClearZero(false);//清零时不复位
                    DemarcateEnv.Instance.SysMainController.HideTip();
                    StartSample();//设备启动
                }
                // Samples gathered under the previous source value are dropped, so the average
                // covers only the new standard.
                e.datachangesignal.GetDataBuffer().Reset();//原来冲洗缓存
                m_switchStandard = false;
            }

            // Every accepted event adds to the running average, including the one that switched
            // the standard.
            SaveMeasureValue(e);
        }

        /// <summary>
        /// 如果是使用的匹配通道，则得到应变源与43018的匹配通道号，遍历将没一路通道给应变源输出
        /// </summary>
        /// <param name="machineId"></param>
        /// <param name="channelId"></param>
        /// <param name="DemarcatingStandardValue"></param>
        private void SwitchStrainSourceValueByMatchChn(int machineId, int channelId,int DemarcatingStandardValue)
        {
            // With match channels, every match entry of the current group is highlighted for the
            // signal's machine and is set on the source through its PortID and MachineID_43018;
            // otherwise only the signal's own machine and channel are set.
            if(DemarcateEnv.Instance.GetIsUseMatchChn())
            {
                List<MatchChn> l = DemarcateEnv.Instance.ReadMatchChn(this._DH43018MachineID);
                foreach(MatchChn m in l)
                {
                    MarkDecmarcating(machineId, m.ChnID_Demarcate);
                    SwitchStrainSourceValue(m.PortID, m.MachineID_43018, DemarcatingStandardValue);
                }
            }
            else
            {
                SwitchStrainSourceValue(machineId, channelId, DemarcatingStandardValue);
            }
        }

        protected override void MarkDecmarcating(int machineId, int channelId)
        {
            // Nothing is marked for the zero standard when the item hides zero rows.
            if (!CurrentDemarcateItem.ShowZeroStandard
                && DemarcatingStandardValue == 0)
            {
                return;
            }

            // Rows without a Channel_Key, and every row when both IDs are -1, go to
            // MarkDecmarcated; any other row is painted only when its machine, channel and
            // standard cell all match the current ones.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel_Key key = DataGrid.Rows[i].Tag as Channel_Key;
                if (key == null)
                {
                    MarkDecmarcated(i);
                }
                else if (machineId == -1 && channelId == -1)
                {
                    MarkDecmarcated(i);
                }
                else
                {
                    // Columns 1-5 hold the positive half of a row and columns 6-10 the negative
                    // half, each starting with the standard value; the five cells of the active
                    // half are painted yellow, clipped to the grid width.
                    int column = m_decmarcateStatus.IsNegative ? 6 : 1;
                    int standard = Convert.ToInt32(DataGrid.Rows[i].Cells[column].Value);
                    if (standard == DemarcatingStandardValue
                        && key.m_nMachineID == machineId && key.m_nMacChnID == channelId)
                    {
                        for (int j = column; j < column + 5; j++)
                        {
                            if (j >= DataGrid.Columns.Count)
                            {
                                break;
                            }
                            DataGrid.Rows[i].Cells[j].Style.BackColor = System.Drawing.Color.Yellow;
                        }
                    }
                }
            }
        }

        private void SaveMeasureValue(DataChangedEventArgs e)
        {
            // The base class collects readings per serial number in m_DataBuffer; when there is no
            // entry, nothing is ready yet.
            PrepairDataBuffer(e.datachangesignal);
            AnalyzeDataBuffer(e.datachangesignal);
            string number = e.datachangesignal.GetSerialNumber();
            if (!m_DataBuffer.ContainsKey(number))
            {
                return;
            }
            MeasureValueBuffer buffer = m_DataBuffer[number];
            // Once AverageBatch readings are collected, the entry is removed so the next standard
            // starts a fresh average.
            if (buffer.MeasureCount >= CurrentDemarcateItem.AverageBatch)
            {
                m_DataBuffer.Remove(number);
                float measureValue = buffer.AverageValue;
                // Full-bridge readings are multiplied by 4; for example, an average of 250 is
                // stored as 1000.
                if (StrainSourceBridgeType == StrainSourceBridgeType.PositiveFull
                    || StrainSourceBridgeType == StrainSourceBridgeType.NegativeFull)
                {
                    measureValue *= 4;
                }
                FillGrid(e, measureValue);
                SetCanSwitchStandard(e.datachangesignal);
            }
        }

        private void SetCanSwitchStandard(Signal signal)
        {
            // Completion is tracked by machine channel ID only. Once as many distinct IDs have
            // reported as the group has selected signals, the group may switch standard; if the
            // status has also read its last standard, those signals count as fully finished.
            int channelId = signal.GetMacChnID();
            if (!m_StandardCompleteSignal.Contains(channelId))
            {
                m_StandardCompleteSignal.Add(channelId);
            }
            int count = GetCurrentDemarcateSignalCount();
            if (m_StandardCompleteSignal.Count == count)
            {
                if (m_decmarcateStatus.Completed)
                {
                    m_CompleteChnCount += count;
                }
                m_switchStandard = true;
                m_StandardCompleteSignal.Clear();
            }
        }

        /// <summary>
        /// 当前标定项的通道个数
        /// </summary>
        /// <returns></returns>
        public int GetCurrentDemarcateSignalCount()
        {
            // Counts the selected signals whose machine channel ID is a ChnID_Demarcate in the
            // current group's match list; 0 means the group has nothing to calibrate.
            int m_count = 0;
            //当前_DH43018通道号，所选择的标定通道
            List<MatchChn> matchChnLst = DemarcateEnv.Instance.ReadMatchChn(this._DH43018MachineID);
            List<int> lstChnid = new List<int>();
            matchChnLst.ForEach(F => { lstChnid.Add(F.ChnID_Demarcate); });
            foreach (KeyValuePair<string, Signal> signal in this.m_selectedSignals)
            {
                if (lstChnid.Contains(signal.Value.GetMacChnID()))
                {
                    m_count++;
                }
            }
            matchChnLst.Clear();
            lstChnid.Clear();
            return m_count;
        }

        #region 线性度的数据
        protected void FillGrid(DataChangedEventArgs e, float measureValue)
        {
            CalMeasureParam calmeasureParam;//每个通道都有原始值
            // The channel's CalMeasureParam is created on its first result and then fetched by
            // channel ID.
            if (!IsContainCurrentSignal(e.datachangesignal))
            {
                calmeasureParam = new CalMeasureParam();
                calmeasureParam.m_ChannelId = e.datachangesignal.GetMacChnID();
                m_lstCalMeasureParam.Add(calmeasureParam);
            }
            CalMeasureParam calmeasureParam2 = m_lstCalMeasureParam.Find(delegate(CalMeasureParam F) { return F.m_ChannelId == e.datachangesignal.GetMacChnID(); });
            // The reading at the zero standard becomes the channel's zero reference in
            // CalcAbstractValue.
            if (DemarcatingStandardValue == 0)
            {
                calmeasureParam2.m_zeroResult = measureValue;
            }
            Dictionary<int, float> measureBuffer = calmeasureParam2.m_measureBuffer;
            // A repeated standard overwrites the earlier reading.
            if (measureBuffer.ContainsKey(DemarcatingStandardValue))
            {
                measureBuffer[DemarcatingStandardValue] = measureValue;
            }
            else
            {
                measureBuffer.Add(DemarcatingStandardValue, measureValue);
            }

            // Values are stored even for a hidden zero standard, but no grid cell is written for
            // it.
            if (!CurrentDemarcateItem.ShowZeroStandard
                && DemarcatingStandardValue == 0)
            {
                return;
            }

            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel_Key key = DataGrid.Rows[i].Tag as Channel_Key;
                if (key == null)
                {
                    continue;
                }
                if (key.m_nMachineID == e.datachangesignal.GetMachineID()
                    && key.m_nMacChnID == e.datachangesignal.GetMacChnID())
                {
                    // The measured value goes into column 3 (positive) or column 8 (negative) of
                    // this signal's row for the current standard, formatted to ResultPrecision
                    // decimals.
                    int column = m_decmarcateStatus.IsNegative ? 6 : 1;
                    int standard = Convert.ToInt32(DataGrid.Rows[i].Cells[column].Value);
                    if (standard == DemarcatingStandardValue)
                    {
                        int index = m_decmarcateStatus.IsNegative ? 8 : 3;
                        DataGrid.Rows[i].Cells[index].Value
                            = string.Format("{0:F" + ResultPrecision + "}", measureValue);
                    }
                }
            }
            // Reaching the full-scale magnitude starts the linearity calculation for this channel,
            // using whatever m_zeroResult holds at that point.
            if (Math.Abs(DemarcatingStandardValue) == m_maxStandard)
            {
                CalcAbstractValue(e, measureValue);
            }
        }
        #endregion 

        private void CalcAbstractValue(DataChangedEventArgs e, float measureValue)
        {
            CalMeasureParam calmeasureParam = m_lstCalMeasureParam.Find(delegate(CalMeasureParam F) { return F.m_ChannelId == e.datachangesignal.GetMacChnID(); });
            // The span is the rounded full-scale reading minus the rounded zero reading; for
            // example, with ResultPrecision 1, readings of 9995.04 and 5.02 give 9995.0 - 5.0 =
            // 9990.
            double currentScopeResult = Math.Round(measureValue, ResultPrecision)
                - Math.Round(calmeasureParam.m_zeroResult, ResultPrecision);
            Dictionary<int, float> m_abstractBuffer = calmeasureParam.m_abstractBuffer;
            Dictionary<int, float> m_measureBuffer = calmeasureParam.m_measureBuffer;
            if (m_abstractBuffer.ContainsKey(DemarcatingStandardValue))
            {
                m_abstractBuffer[DemarcatingStandardValue] = (float)currentScopeResult;
            }
            else
            {
                m_abstractBuffer.Add(DemarcatingStandardValue, (float)currentScopeResult);
            }
            //先得到零一/五/二/五/三五/四五/100等标定刻度所对应的理论值
            for (int i = 0; i < 5; i++)
            {
                // Theoretical values lie on the straight line from zero to the span, at fifths of
                // SelectedScope with integer division; for example, SelectedScope 10000, span 9990
                // and i = 2 give standard 4000 with value 3996, stored under -4000 for negative
                // runs.
                int standard = i * SelectedScope / 5;
                double theoryMeasureValue = i * currentScopeResult / 5;
                if (m_decmarcateStatus.IsNegative) { standard *= -1; }
                if (m_abstractBuffer.ContainsKey(standard))
                {
                    m_abstractBuffer[standard] = (float)theoryMeasureValue;
                }
                else
                {
                    m_abstractBuffer.Add(standard, (float)theoryMeasureValue);
                }
            }
            // Each stored standard is matched to its grid row, and zero is skipped unless zero
            // rows are shown.
            foreach (int standard in m_abstractBuffer.Keys)
            {
                if (CurrentDemarcateItem.ShowZeroStandard
                    || standard != 0)
                {
                    for (int i = 0; i < DataGrid.Rows.Count; i++)
                    {
                        Channel_Key key = DataGrid.Rows[i].Tag as Channel_Key;
                        if (key == null)
                        {
                            continue;
                        }
                        if (key.m_nMachineID == e.datachangesignal.GetMachineID()
                           && key.m_nMacChnID == e.datachangesignal.GetMacChnID())
                        {
                            int nStandardColumn = m_decmarcateStatus.IsNegative ? 6 : 1;
                            int currentStandard = Convert.ToInt32(DataGrid.Rows[i].Cells[nStandardColumn].Value);//实际的标定值
                            if (currentStandard == standard)
                            {
                                int column = m_decmarcateStatus.IsNegative ? 7 : 2;
                                // The theoretical value is written as an integer; Convert.ToInt32
                                // rounds to the nearest even value on ties.
                                DataGrid.Rows[i].Cells[column].Value = string.Format("{0}", Convert.ToInt32(m_abstractBuffer[standard]));
                                // The error is the measured value minus the theoretical value
                                // minus the zero reading, rounded to an integer, then divided by
                                // the rounded full-scale reading; for example, 4010 - 3996 - 5 =
                                // 9, and 9 over 9995 is about 0.0009, shown as 0.09 percent.
                                int error = Convert.ToInt32(m_measureBuffer[standard] - m_abstractBuffer[standard] - calmeasureParam.m_zeroResult);
                                float relativeError = error / (float)Convert.ToInt32(measureValue);           

                                int column2 = m_decmarcateStatus.IsNegative ? 9 : 4;
                                DataGrid.Rows[i].Cells[column2].Value
                                    = string.Format("{0:F" + ErrorPrecision + "}", relativeError * 100);                                
                                int column3 = m_decmarcateStatus.IsNegative ? 10 : 5;
                                // The point passes when the absolute relative error, as a fraction
                                // rather than a percent, is within Precision; the verdict text is
                                // shown in black on a pass and red on a fail.
                                if (Math.Abs(relativeError) <= Precision)
                                {
                                    DataGrid.Rows[i].Cells[column3].Value = MultiLanguage.GetText(35311);
                                    DataGrid.Rows[i].Cells[column3].Style.ForeColor = System.Drawing.Color.Black;
                                }
                                else
                                {
                                    DataGrid.Rows[i].Cells[column3].Value = MultiLanguage.GetText(35312);
                                    DataGrid.Rows[i].Cells[column3].Style.ForeColor = System.Drawing.Color.Red;
                                }
                            }
                        }
                    }
                }
            }
            // Both per-standard dictionaries are emptied after the calculation, while the channel
            // ID and zero reading are kept.
            calmeasureParam.Clear();
        }



        /// <summary>
        /// 满量程必须测量，否则不进行计算(这个方法在补充测量中才会被调到)
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public bool IsContainCurrentSignal(Algorithm.Signal signal)
        {
            // Lookup is by machine channel ID only, the same key FillGrid uses.
            bool bret = false;
            foreach (CalMeasureParam c in m_lstCalMeasureParam)
            {
                if (c.m_ChannelId == signal.GetMacChnID())
                {
                    bret = true;
                    break;
                }
            }
            return bret;
        }
    }


    /// <summary>
    /// 非线性度参数
    /// </summary>
    public class CalMeasureParam
    {
        public int m_ChannelId;
        /// <summary>
        /// Reading at the zero standard, subtracted in both the span and the error calculations.
        /// </summary>
        public float m_zeroResult;
        /// <summary>
        /// Span at the full-scale standard and theoretical line values at fifths of the scope,
        /// keyed by signed standard.
        /// </summary>
        public Dictionary<int, float> m_abstractBuffer = new Dictionary<int, float>();
        /// <summary>
        /// Averaged readings keyed by signed standard.
        /// </summary>
        public Dictionary<int, float> m_measureBuffer = new Dictionary<int, float>();
        public void Clear()
        {
            m_abstractBuffer.Clear();
            m_measureBuffer.Clear();
        }
    }
}
