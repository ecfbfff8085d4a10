/*
 * Runs incremental swept-frequency analysis over newly buffered data. New rotation values are read
 * from the tacho signal, and each source signal gets its own task that feeds the pending sync
 * blocks through that source's analyser. The task then writes the resulting curves to the
 * destination signals and, where storage is enabled, to files. m_StartPos records how far tacho
 * data has been consumed, and m_isProcess is reset before the tasks start, set by them and read
 * afterwards by CheckDataChange. UpdateProcessSpecLinesData holds m_lock while it reads sync
 * positions and the rotation value, runs the tasks and stores the end position; CheckDataChange
 * runs after the lock is released.
 */
using System;
using System.Collections.Generic;
using AnalysisInterface;
using PhrasesAnalysis;
using ObdeVio;
using TalveDor;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;

namespace Algorithm
{
    /// <summary>
    /// 扫频算法类
    /// </summary>
    public partial class SweptAlgorithm:DHAlgorithm
    {
        #region Private
        /// <summary>
        /// 得到关联窗口参数
        /// </summary>
        /// <param name="tachosignal">转速信号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetAnalysisRotateValue(Signal tachosignal, out List<float> renneliaValue, out List<float> fltMaxTime, out List<float> fltRenneliaHz)
        {
            // Nothing in this method sets isBackData to true.
            bool isBackData = false;
            bool isPurseRennelia = ZalneBex.AlgoUtil.IsSpeed(tachosignal);
            renneliaValue = new List<float>();
            fltMaxTime = new List<float>();
            fltRenneliaHz = new List<float>();
            // Stat-series tachos supply timed values directly; otherwise raw samples are read from
            // the signal's buffer.
            if (tachosignal.IsStatSerial())
            {
                //以前关联的真转速信号
                List<STATDATA> lstStat = tachosignal.GetAllStatData();
                for (int i = 0;i < lstStat.Count; i++)
                {
                    // The comparison is strict, so an entry at exactly m_StartPos was consumed by
                    // the previous call and is skipped.
                    if (lstStat[i].time <= m_StartPos) continue;
                    fltMaxTime.Add((float)lstStat[i].time);
                    renneliaValue.Add(lstStat[i].statValue);
                }
                // Advancing to the last stat time means the next call returns only entries that
                // arrive after this one.
                m_StartPos = lstStat.Last().time;
            }
            else
            {
                //当前扫频信号的参考转速,频域点数
                List<DATAPOS> lstPos = tachosignal.GetBufferDataRange((long)m_StartPos);
                // No buffered block after m_StartPos means there is no new rennelia data.
                if (lstPos.Count == 0) return false;
                // Only the last block returned after m_StartPos is read; any earlier blocks in the
                // list are passed over.
                long sPos = lstPos[lstPos.Count - 1].nTotalDataPos;
                long length = lstPos[lstPos.Count - 1].nPerDataCount;
                if (length == 0) return false;
                float[] attriVal = null;
                float[] times = null;
                tachosignal.ReadSerialDataFromBuffer(tachosignal.GetBufferIntantIndex(), sPos, length, ref attriVal, ref times, true);
                if (attriVal.Length == 0) return false;
                renneliaValue = attriVal.ToList();
                fltMaxTime = times.ToList();
                
                // The start position moves to the end of the buffer, not to the end of the block
                // just read.
                m_StartPos = tachosignal.GetSerialBufferEndPos();
            }
            if (renneliaValue.Count == 0) return false;

            fltRenneliaHz.Clear();
            // With back-synchro data the frequency is stored negated, and the values are returned
            // without scaling. A speed rennelia is in r/min, as in GetRotateValue: its Hz is a
            // sixtieth of it and the speeds are returned as they are.
            fltRenneliaHz.AddRange(renneliaValue.Select(val => isBackData ? -val : isPurseRennelia ? val / 60 : val));
            // The speed and back-data cases end here with the values set by the Select.
            if (isBackData || isPurseRennelia) return true;
            // The values are already frequencies in Hz, so the Hz list is a plain copy and
            // renneliaValue is turned into r/min below, e.g. 25 Hz becomes 1500.
            fltRenneliaHz = renneliaValue.ToList();
            for (int j = 0; j < renneliaValue.Count; j++)
            {
                renneliaValue[j] = renneliaValue[j] * 60;
            }
            return true;
        }

        /// <summary>
        /// 并行计算处理
        /// </summary>
        /// <param name="sweptSourceSignals">扫频源信号</param>
        /// <param name="bContinue">是否增量计算</param>
        /// <param name="lstSyncPos">位置关联</param>
        /// <param name="renneliaValue">转速值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnalysisParallelProcess(List<Signal> sweptSourceSignals, bool bContinue, List<DATAPOS> lstSyncPos, List<float> renneliaValue)
        {
            // Each source gets one task, and all tasks share the same sync list and rennelia list
            // instances.
            Action<Object> action = new Action<object>(ProcessAnalysisDisSpecLinesData);
            // Reset before the tasks start, so CheckDataChange sees true only if some task
            // analysed a block during this run.
            m_isProcess = false;
            Task[] task = new Task[sweptSourceSignals.Count];
            for (int i = 0; i < sweptSourceSignals.Count; i++)
            {
                SwepCalParam param = default(SwepCalParam);
                param.m_sourceSignal = sweptSourceSignals[i];
                param.m_index = i;
                param.m_SyncPos = lstSyncPos;
                param.m_isCoinutinue = bContinue;
                param.m_listRenneliaValue = renneliaValue;
                task[i] = new Task(action, param);
                task[i].Start();
            }
            // WaitAll returns once every task finishes or after 10 seconds, whichever comes first;
            // tasks still running at that point are not cancelled.
            Task.WaitAll(task,10000);
        }

        /// <summary>
        /// 进行分析扫频算法处理
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessAnalysisDisSpecLinesData(Object obj)
        {
            try
            {
                SwepCalParam calParam = (SwepCalParam)obj;
                // Sources without an analyser entry for their serial number produce nothing.
                if (!m_DesOperators.ContainsKey(calParam.m_sourceSignal.GetSerialNumber())) return;
                SweptDesInfo info = m_DesOperators[calParam.m_sourceSignal.GetSerialNumber()];
                // Without continuation the analyser starts from a clean state instead of
                // accumulating earlier data.
                if (!calParam.m_isCoinutinue) info.m_Alg.Restart();
                bool isDataChange = false;
                long sCalPos = 0;
                // Every rennelia value is applied to every sync block. Curves are written once per
                // rennelia value.
                for (int index_renneliaValue = 0; index_renneliaValue < calParam.m_listRenneliaValue.Count; index_renneliaValue++)
                {
                    for (int iSyncPos = 0; iSyncPos < calParam.m_SyncPos.Count; iSyncPos++)
                    {
                        long sPos = calParam.m_SyncPos[iSyncPos].nTotalDataPos;
                        int iPerCalLen = (int)calParam.m_SyncPos[iSyncPos].nPerDataCount;
                        // Restarts when a block does not begin where the previous one ended.
                        // Example: a block at 0 with 1024 points sets sCalPos to 1024, so a next
                        // block at 1024 continues and one at 2048 restarts. The first block of
                        // each rennelia pass is never checked.
                        if (iSyncPos != 0 && sCalPos != sPos) info.m_Alg.Restart();
                        sCalPos = sPos + iPerCalLen;
                        float[] sourceData = null;
                        float[] srcTimeData = null;
                        // The count actually read is what gets analysed, narrowed to int.
                        long length = calParam.m_sourceSignal.ReadSerialDataFromBuffer(calParam.m_sourceSignal.GetBufferIntantIndex(), sPos, iPerCalLen, ref sourceData, ref srcTimeData, false);
                        info.m_Alg.DataAnalyse(calParam.m_listRenneliaValue[index_renneliaValue], sourceData, (int)length);
                        m_isProcess = true;
                        isDataChange = true;
                    }
                    // Once any block has been analysed, isDataChange stays true for all later
                    // rennelia values.
                    if (!isDataChange) continue;
                    for (int i = 0; i < info.m_DesOperator.Count; i++)
                    {
                        Signal desSignal = FindDesSignal(info.m_DesOperator[i].m_DesSignalSerialNumber);
                        SweptSignal sweptSignal = desSignal as SweptSignal;
                        if (sweptSignal == null) continue;
                        float[] sourceData = null;
                        float[] srcTimeData = null;
                        // Each destination picks its curve from its own configured calculation
                        // method; a method outside these cases leaves both arrays null and is
                        // skipped below.
                        SaoPinCalMethod type = sweptSignal.GetSweptAttri().m_SweptAlgParam.m_CalMethod;
                        switch (type)
                        {
                            case SaoPinCalMethod.Peak:
                                info.m_Alg.GetPeakXYData(out sourceData, out srcTimeData);
                                break;
                            case SaoPinCalMethod.MeanPeak:
                                info.m_Alg.GetAveXYData(out sourceData, out srcTimeData);
                                break;
                            case SaoPinCalMethod.Rms:
                                info.m_Alg.GetRmsXYData(out sourceData, out srcTimeData);
                                break;
                            case SaoPinCalMethod.Filter:
                                info.m_Alg.GetFilterXYData(out sourceData, out srcTimeData);
                                break;
                            case SaoPinCalMethod.Harmonic:
                                info.m_Alg.GetHarmonicXYData(out sourceData, out srcTimeData);
                                break;
                        }
                        if (sourceData == null || srcTimeData == null) continue;
                        desSignal.SaveBlockDataToBuffer(0, sourceData.Length, srcTimeData, sourceData, false, false);
                        // The buffer is always updated; the file is written only for destinations
                        // that store data.
                        if (!desSignal.IsStoreData()) continue;
                        // Each float takes 4 bytes, so the value bytes are followed by the same
                        // number of time bytes. Example: 100 points give 400 bytes each, 800 in
                        // total.
                        int fltSpecLinesCount = sourceData.Length * 4;
                        byte[] destByte = new byte[fltSpecLinesCount*2];
                        Buffer.BlockCopy(sourceData, 0, destByte, 0, fltSpecLinesCount);
                        Buffer.BlockCopy(srcTimeData, 0, destByte, fltSpecLinesCount, fltSpecLinesCount);
                        // The file is addressed by the source's task index and the destination's
                        // position in the operator list.
                        SaveDataToFile(calParam.m_index, i, destByte);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and ends only this task, so WaitAll never sees it.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Fatal);
            }
        }

        /// <summary>
        /// 更新光谱数据线程函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProcessSpecLinesData()
        {
            float cyc = 0;
            float exCyc = 0;
            // Holding the lock keeps another update from reading or moving the sync positions
            // while this run is in progress.
            lock (m_lock)
            {
                List<Signal> srcSignals;
                Signal tachosignal;
                if (!GetRenneliaAndSource(out tachosignal, out srcSignals)) return;

                int iSyncPos = 0;
                bool isContinue = false;
                List<DATAPOS> lstSyncPos = m_ProcessData.GetSyncPos(srcSignals, out iSyncPos, out isContinue);
                // With no pending blocks the method leaves without computing or raising events.
                if (lstSyncPos.Count == 0) return;

                float renneliaValue = float.NaN;
                if (!GetRotateValue(tachosignal,out renneliaValue,out cyc,out exCyc)) return;
            
                // End of the last pending block, e.g. a block at 4096 with 1024 points gives 5120.
                long sLastCalPos = lstSyncPos[lstSyncPos.Count - 1].nTotalDataPos + lstSyncPos[lstSyncPos.Count - 1].nPerDataCount;
                ParallelProcess(srcSignals, isContinue, lstSyncPos, renneliaValue);
                // Stored only after the tasks are waited for, so the next call starts after the
                // data just handed out.
                m_ProcessData.SetSyncPos(iSyncPos, sLastCalPos);
            }
            // Called outside the lock with the cycle values from GetRotateValue; the early returns
            // above skip it.
            CheckDataChange(cyc, exCyc);
        }

        /// <summary>
        /// 并行计算处理
        /// </summary>
        /// <param name="sweptSourceSignals">扫频源信号</param>
        /// <param name="bContinue">是否增量计算</param>
        /// <param name="lstSyncPos">位置关联</param>
        /// <param name="renneliaValue">转速值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParallelProcess(List<Signal> sweptSourceSignals, bool bContinue, List<DATAPOS> lstSyncPos, float renneliaValue)
        {
            // Same fan-out as AnalysisParallelProcess, but with one rotation value and
            // ProcessDisSpecLinesData as the worker.
            Action<Object> action = new Action<object>(ProcessDisSpecLinesData);
            m_isProcess = false;
            Task[] task = new Task[sweptSourceSignals.Count];
            for (int i = 0; i < sweptSourceSignals.Count; i++)
            {
                SwepCalParam param = default(SwepCalParam);
                param.m_sourceSignal = sweptSourceSignals[i];
                param.m_index = i;
                param.m_SyncPos = lstSyncPos;
                param.m_isCoinutinue = bContinue;
                param.m_renneliaValue = renneliaValue;
                task[i] = new Task(action, param);
                task[i].Start();
            }
            Task.WaitAll(task,10000);
        }

        /// <summary>
        /// 并行计算处理(瀑布图及谱图四维图数据处理)
        /// </summary>
        /// <param name="sweptSourceSignals">扫频源信号</param>
        /// <param name="lstSyncPos">位置关联</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParallelProcessCyc(List<Signal> sweptSourceSignals, List<DATAPOS> lstSyncPos)
        {
            m_isProcess = false;
            Task[] task = new Task[sweptSourceSignals.Count];
            Action<Object> action = new Action<object>(ProcessDisCycData);
            for (int i = 0; i < sweptSourceSignals.Count; i++)
            {
                SwepCalParam param = default(SwepCalParam);
                param.m_sourceSignal = sweptSourceSignals[i];
                param.m_index = i;
                param.m_SyncPos = lstSyncPos;
                // Only source, index and sync positions are filled; the other parameter fields
                // keep their default values.
                task[i] = new Task(action, param);
                task[i].Start();
            }
            Task.WaitAll(task,10000);
            task = null;
        }

        /// <summary>
        /// 检测数据变化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckDataChange(float fltMaxTime, float fltRenneliaHz)
        {
            // Only runs when a worker analysed data since the last reset of m_isProcess.
            if (!m_isProcess) return;
            // Only the first swept frequency channel is used.
            Signal signal = base.DesSignals.Where(sig => sig is SweptFreqSignal).FirstOrDefault();
            SaveSweptFreqData((SweptFreqSignal)signal, fltMaxTime, fltRenneliaHz);
            // The targets announce their new data, so it gets transmitted.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                //目标信号置脏
                m_DesSignals[i].FireDataChangedEvent();
            }
        }

        /// <summary>
        /// 得到扫频值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveSweptFreqData(SweptFreqSignal freSignal, float fltMaxTime, float fltRenneliaHz)
        {
            if (freSignal == null) return;
            // A save-data algorithm of the same type also has the frequency value copied onto its
            // first swept frequency channel.
            var algTarget = GetSaveDataAlgorithm(false) as SweptAlgorithm;
            if (algTarget != null)
            {
                SweptFreqSignal signal =(SweptFreqSignal) algTarget.DesSignals.Where(sig => sig is SweptFreqSignal).FirstOrDefault();
                if (signal != null) signal.GetSaoFreqAttri().m_fltFreqValue = fltRenneliaHz;
            }
            freSignal.GetSaoFreqAttri().m_fltFreqValue = fltRenneliaHz;
            // The frequency is buffered as one stat value timed at fltMaxTime.
            freSignal.SaveStatDataToBuffer(0, 0, fltRenneliaHz, fltMaxTime, null, false);
        }
        #endregion
    }
}
