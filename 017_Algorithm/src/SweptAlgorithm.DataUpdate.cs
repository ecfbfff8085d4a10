using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using TalveDor;
using ZalneBex;

namespace Algorithm
{
    public partial class SweptAlgorithm:DHAlgorithm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool GetRenneliaAndSource(out Signal tachosignal, out List<Signal> sourceSignals)
        {
            // Source signals are collected before the rennelia lookup so that both out parameters are
            // always assigned, even on an early false return.
            sourceSignals = SourceSignals.Where(IsSourceSignal).ToList();
            tachosignal = GetAssicateRenneliaSignal();

            // Returns false when either the rennelia signal is missing or no measured channel
            // qualifies; callers then skip the whole update without touching positions.
            if (tachosignal == null)
            {
                return false;
            }

            if (sourceSignals == null || sourceSignals.Count == 0)
                return false;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Updates are ignored unless a source is linked and an output is on; any exception is
            // logged here so it never reaches the data source event.
            if (IsExistSourceSignal() && IsExistStatusOn())
            {
                try
                {
                    // A DiscerningMethod of zero selects spectral-line processing, split into
                    // offline and live paths; any other value selects cycle processing.
                    if (this.m_SweptAlgParam.DiscerningMethod == 0)
                    {
                        if (!m_IsOnLineStatus)
                        {
                            UpdataAnalysisProcessSpecLinesData();
                            return;
                        }

                        UpdateProcessSpecLinesData();
                    }
                    else
                    {
                        UpdateProcessCycData();
                    }
                }
                catch (Exception e)
                {
                    ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// Holds m_lock for the whole cycle pass so trigger search, sync positions and calculator
        /// state change together; CheckDataChange runs only after the lock is released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProcessCycData()
        {
            float time = 0;
            float renneliaValue = 0;
            bool bOffline;
            bool lockTaken = false;
            object lockObject = this.m_lock;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);
                List<Signal> sourceSignals;
                Signal tachosignal;
                if (!GetRenneliaAndSource(out tachosignal, out sourceSignals))
                {
                    return;
                }

                // Finds the trigger first; if no operator has a valid speed and none is reached
                // yet, nothing is processed and the saved position lets the next call resume.
                if (!CheckAndSetRennelia(tachosignal, m_ProcessData, out time, out renneliaValue))
                {
                    return;
                }

                int syncId = 0;

                List<DATAPOS> syncPoss = m_ProcessData.GetSyncPos(sourceSignals,out syncId,out bOffline);
                if (syncPoss.Count == 0)
                {
                    return;
                }

                long checkEndPos;  
                // Live data restarts every calculator and searches for the trigger again from the
                // saved position, so the trigger time and speed reported match the data just
                // synced.
                if (!bOffline)
                {
                    foreach (var kv in m_DesOperators)
                    {
                        kv.Value.m_CycAlg.Restart();
                    }

                    if (!CheckAndSetRennelia(tachosignal, m_ProcessData, out time, out renneliaValue))
                    {
                        return;
                    }
                }

                ParallelProcessCyc(sourceSignals, syncPoss);

                // The stored end position becomes the furthest point any output has reached, so
                // channels that ran ahead are not read again on the next call.
                checkEndPos = m_ProcessData.EndPos;
                foreach (var kv in m_DesOperators)
                {
                    if (checkEndPos < kv.Value.m_Processdata.EndPos)
                        checkEndPos = kv.Value.m_Processdata.EndPos;   
                }

                m_ProcessData.SetPosCount(syncId, checkEndPos);


            }
            finally
            {
                if (lockTaken) Monitor.Exit(lockObject);
            }
            // The rennelia value is divided by 60 before reporting, e.g. 3000 rpm is passed on as 50.
            CheckDataChange(time, (renneliaValue / 60));
        }

        /// <summary>
        /// Per-output version of the trigger search: returns true at once if this output already
        /// has a valid speed, otherwise searches the rennelia between its saved end and checkEndPos.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CheckSingleRennelia(Signal tachosignal, SweptDesInfo info, long checkEndPos)
        {
            bool bInvalidData = false;
            int checkIndex = 0;
            bool loopCheck = false;
            bool bSpeed;
            TrigInfo trigInfo;

            float validSpeed = 0;
            STATDATA statdata = default(STATDATA);
            long curPos;
            int wraCount;

            if (!info.m_CycAlg.IsSpeedValid())
            {
                bInvalidData = true;
            }

            if (!bInvalidData)
            {
                return true;
            }

            curPos = info.m_Processdata.EndPos;
            checkIndex = info.m_Processdata.LastInstantIndex;
            // A changed buffer instance index means the rennelia buffer was replaced, so the search
            // restarts from position zero in the new buffer.
            if (checkIndex != tachosignal.GetBufferIntantIndex())
            {
                checkIndex = tachosignal.GetBufferIntantIndex();
                curPos = 0;
            }

            trigInfo = CreateTrigInfo(tachosignal, out bSpeed);

            while (!loopCheck)
            {
                if (tachosignal.IsStatSerial())
                {
                    float startTime = curPos / tachosignal.GetSampleFreq();
                    float endTime = checkEndPos / tachosignal.GetSampleFreq();
                    if (!tachosignal.GetStatTrigData(checkIndex, startTime, endTime, trigInfo, out statdata))
                    {
                        // On a failed search the position reached is stored so the next call
                        // continues from there instead of scanning again.
                        curPos = (long)(statdata.time * tachosignal.GetSampleFreq());
                        info.m_Processdata.SetPosCount(checkIndex, curPos);
                        return false;
                    }

                    validSpeed = statdata.statValue;
                    if (!bSpeed)
                    {
                        // Values from a non-speed rennelia are scaled by 60 so SetSpeed always gets
                        // the same unit, e.g. 25 becomes 1500.
                        validSpeed *= 60;
                    }

                    curPos = (long)(statdata.time * tachosignal.GetSampleFreq());
                }
                else
                {
                    long trigPos;
                    double d = 0d;
                    if (!tachosignal.GetSerialTrigData(checkIndex, curPos, checkEndPos, trigInfo, out trigPos, out d))
                    {
                        curPos = trigPos;
                        info.m_Processdata.SetPosCount(checkIndex, curPos);
                        return false;
                    }

                    validSpeed = (float)d;
                    if (!bSpeed)
                    {
                        validSpeed *= 60;
                    }

                    curPos = trigPos;
                }

                info.m_Processdata.SetPosCount(checkIndex, curPos);
                loopCheck = true;
                wraCount = 0;

                // If the calculator rejects the speed, the search moves on by one sample and
                // loops; it only ends when a speed is accepted or the rennelia data runs out.
                if (info.m_CycAlg.SetSpeed(validSpeed, out wraCount))
                {
                    info.m_TrigPos = curPos;
                    info.m_BlockCount = wraCount;
                    info.m_ValidSpeed = validSpeed;
                    // Trigger time in seconds is the sample position over the sampling rate, e.g.
                    // 48000 / 12000 Hz = 4 s.
                    info.m_TrigTime = curPos / tachosignal.GetSampleFreq();

                    info.m_Block.OnlyOneBlockData = true;
                    info.m_Block.SetWrapInfo(wraCount, 0, 1);
                }
                else
                {
                    loopCheck = false;
                    curPos++;
                    info.m_Processdata.SetPosCount(checkIndex, curPos);
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CheckAndSetRennelia(Signal tachosignal, ProcessData processData, out float trigTime, out float trigRennelia)
        {
            bool bInvalidData = false;
            int checkIndex = 0;
            bool loopCheck = false;
            TrigInfo trigInfo;
            
            long curPos ;
            bool bSpeed;

            float renneliaValue = 0f;
            trigTime = 0;
            trigRennelia = 0;
            STATDATA statdata = default(STATDATA);

            // Skips the search only when every operator already has a valid speed; the time and
            // speed of the last operator checked are the values reported.
            foreach (var kv in m_DesOperators)
            {
                if (!kv.Value.m_CycAlg.IsSpeedValid())
                {
                    bInvalidData = true;
                    break;
                }

                trigTime = kv.Value.m_TrigTime;
                trigRennelia = kv.Value.m_ValidSpeed;
            }

            if (!bInvalidData)
            {
                return true;
            }

            // All calculators are restarted before searching, so each one is set from the same
            // trigger point.
            foreach (var kw in m_DesOperators)
            {
                kw.Value.m_CycAlg.Restart();
            }

            curPos = processData.EndPos;

            checkIndex = processData.LastInstantIndex;
            if (checkIndex != tachosignal.GetBufferIntantIndex())
            {
                checkIndex = tachosignal.GetBufferIntantIndex();
                curPos = 0;
            }

            trigInfo = CreateTrigInfo(tachosignal, out bSpeed);

            while (true)
            {
                if (tachosignal.IsStatSerial())
                {
                    float time = curPos / tachosignal.GetSampleFreq();
                    if (!tachosignal.GetStatTrigData(checkIndex, time, trigInfo, out statdata))
                    {
                        curPos = (long)(statdata.time * tachosignal.GetSampleFreq());
                        processData.SetPosCount(checkIndex, curPos);
                        return false;
                    }

                    renneliaValue = statdata.statValue;
                    if (!bSpeed)
                    {
                        renneliaValue *= 60;
                    }

                    curPos = (long)(statdata.time * tachosignal.GetSampleFreq());
                }
                else
                {
                    long trigPos;
                    double d = 0d;
                    if (!tachosignal.GetSerialTrigData(checkIndex, curPos, trigInfo, out trigPos, out d))
                    {
                        curPos = trigPos;
                        processData.SetPosCount(checkIndex, curPos);
                        return false;
                    }

                    renneliaValue = (float)d;
                    if (!bSpeed)
                    {
                        renneliaValue *= 60;
                    }

                    curPos = trigPos;
                }

                processData.SetPosCount(checkIndex, curPos);
                loopCheck = true;
                int wraCount = 0;

                // Every operator must accept the same speed; the first one that refuses moves the
                // search forward one sample, and all calculators are restarted before trying
                // again.
                foreach (var kv in m_DesOperators)
                {
                    if (kv.Value.m_CycAlg.SetSpeed(renneliaValue, out wraCount))
                    {
                        kv.Value.m_TrigPos = curPos;
                        kv.Value.m_BlockCount = wraCount;
                        kv.Value.m_ValidSpeed = renneliaValue;
                        kv.Value.m_TrigTime = curPos / tachosignal.GetSampleFreq();
                        kv.Value.m_Block.OnlyOneBlockData = true;

                        kv.Value.m_Block.SetWrapInfo(wraCount, 0, 1);

                        trigTime = kv.Value.m_TrigTime;
                        trigRennelia = kv.Value.m_ValidSpeed;
                    }
                    else
                    {
                        curPos++;
                        processData.SetPosCount(checkIndex, curPos);

                        loopCheck = false;
                        break;
                    }
                }

                if (loopCheck)
                    return true;

                foreach (var kv in m_DesOperators)
                {
                    kv.Value.m_CycAlg.Restart();
                }
            }
        }

        /// <summary>
        /// Builds a trigger on rennelia values at or above the set level (the speed is kept as
        /// the upper value); for speed signals both settings are multiplied by 60 so they match the
        /// signal's unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        TrigInfo CreateTrigInfo(Signal tachosignal, out bool bSpeed)
        {
            var level = 0f;
            var speed = 0f;
            bSpeed = AlgoUtil.IsSpeed(tachosignal);
            if (bSpeed)
            {
                level = m_SweptAlgParam.TrigLevel * 60;
                speed = m_SweptAlgParam.TrigSpeed * 60;
            }
            else
            {
                level = m_SweptAlgParam.TrigLevel;
                speed = m_SweptAlgParam.TrigSpeed;
            }

            TrigInfo trigInfo = new TrigInfo();
            trigInfo.m_TrigType = TrigInfo.TRIG_TYPE_HIGH;
            trigInfo.m_MinTrigValue = level;
            trigInfo.m_MaxTrigValue = speed;
            // Asks the trigger search to handle exceptional rennelia samples itself instead of
            // failing on them.
            trigInfo.m_DealExceptData = true;
            return trigInfo;
        }

        /// <summary>
        /// Offline spectral-line path: takes rotation values for the whole analysis range instead
        /// of searching for a single trigger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdataAnalysisProcessSpecLinesData()
        {
            List<float> renneliaValues,times;
            List<Signal> sourceSignals;
            Signal tachosignal;
            int syncId = 0;
            bool bOffline = false;
            bool lockTaken = false;
            object lockObject = this.m_lock;
            List<DATAPOS> syncPoss=null;
            List<float> processRotateValues = null;

            long startPos=0;
           
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                if (!GetRenneliaAndSource(out tachosignal, out sourceSignals))
                {
                    return;
                }

                syncPoss = m_ProcessData.GetSyncPos(sourceSignals, out syncId, out bOffline);
                if (syncPoss.Count == 0)
                {
                    return;
                }

                if (!GetAnalysisRotateValue(tachosignal, out processRotateValues, out renneliaValues, out times))
                {
                    return;
                }

                AnalysisParallelProcess(sourceSignals, bOffline, syncPoss, processRotateValues);

                // The next start is just after the last sync block, e.g. total position 10240 plus
                // 1024 samples gives 11264.
                startPos = syncPoss[syncPoss.Count - 1].nTotalDataPos + syncPoss[syncPoss.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(syncId, startPos);

            }
            finally
            {
                if (lockTaken) Monitor.Exit(lockObject);
            }
            // Runs only after a successful pass; if an early return left renneliaValues unassigned or
            // empty, the indexing here fails and the exception is logged by UpdateDataSource.
            // GetAnalysisRotateValue hands out the times second and the frequencies (in Hz) third, so
            // renneliaValues holds the times and times the frequencies here.
            CheckDataChange(renneliaValues[0], times[0]);

        }
    }
}
