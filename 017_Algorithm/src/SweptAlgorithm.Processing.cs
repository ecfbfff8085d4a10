/*
 * Runs the swept-frequency analysis over buffered source data and publishes the resulting curves
 * to destination signals. PrepareSample resets per-source state and opens fast saving on the
 * save-data instance's target operators. Each processing routine takes a SwepCalParam and looks up
 * the SweptDesInfo keyed by the source's serial number in m_DesOperators. It feeds every sync
 * segment either straight into m_Alg, or through m_Block into m_CycAlg under rennelia checks. It
 * then picks each destination's x/y result by its calculation method, writes it to the signal
 * buffer and, when storage is on, hands it to SaveDataToFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Xml.XPath;
using System.Runtime.CompilerServices;
using System.Media;

using PreviewControl;

using Common;
using AnalysisInterface;

using TalveDor;


namespace Algorithm
{
    /// <summary>
    /// 扫频向导分析算法类
    /// </summary>
    public partial class SweptAlgorithm : DHAlgorithm
    {
        #region 重构内部函数

        /// <summary>
        /// 扫频预分析函数
        /// </summary>
        /// <param name="sampleinfo">采样信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The base preparation runs before this class's own reset of the start position to
            // zero.
            base.PrepareSample(sampleinfo);
            m_StartPos = 0;

            // Fast saving is opened on the instance returned by GetSaveDataAlgorithm, which is not
            // necessarily this one. Each target operator is opened with the byte count to map from
            // the sample info.
            SweptAlgorithm pthis = GetSaveDataAlgorithm(false) as SweptAlgorithm;
            if (pthis != null)
            {
                foreach (KeyValuePair<string, SweptDesInfo> item in pthis.m_DesOperators)
                {
                    SweptDesInfo info = item.Value;
                    foreach (DesFile temp in info.m_DesOperator)
                    {
                        temp.m_TargetOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                    }
                }
            }

            // The first source's sample frequency is used for every destination info, whichever
            // source that info belongs to. The value 1000 is used only when there are no source
            // signals.
            float importantGap = 1000;
            if (SourceSignals.Count > 0)
            {
                importantGap = SourceSignals[0].GetSampleFreq();
            }

            foreach (KeyValuePair<string, SweptDesInfo> item in m_DesOperators)
            {
                ResetAlg(importantGap, item.Value);
            }
        }

        #region 处理函数

        /// <summary>
        /// 扫频分析段处理函数
        /// </summary>
        /// <param name="obj">分析参数数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessDisSpecLinesData(object obj)
        {
            try
            {
                // A wrong argument type throws here and ends up in the catch block, so nothing is
                // processed.
                SwepCalParam param = (SwepCalParam)obj;
                SweptDesInfo info;
                //开始处理源信号波形数据
                if (!m_DesOperators.ContainsKey(param.m_sourceSignal.GetSerialNumber()))
                {
                    return;
                }
                else
                {
                    info = m_DesOperators[param.m_sourceSignal.GetSerialNumber()];
                }

                // Unless the call continues the previous one, the accumulated analysis is cleared
                // so that older data does not mix into this result.
                if (!param.m_isCoinutinue)
                {
                    info.m_Alg.Restart();
                }

                bool isAddReLastData = false;
                long lastEndPos = 0;
                long pos = 0;
                int count = 0;
                // Each sync entry is one segment, given as a start position and a point count.
                // Example: (0,100) followed by (100,50) is contiguous because lastEndPos is 100,
                // so there is no restart. If the second segment started at 200 instead, the data
                // from the first segment would be discarded.
                for (int i = 0; i < param.m_SyncPos.Count; i++)
                {
                    pos = param.m_SyncPos[i].nTotalDataPos;
                    count = (int)param.m_SyncPos[i].nPerDataCount;

                    // 数据不连续时清除已填充的数据
                    if (i != 0 && lastEndPos != pos)
                    {
                        info.m_Alg.Restart();
                    }
                    lastEndPos = pos + count;

                    float[] renneliaData = null;
                    float[] renneliaTimeData = null;

                    // 读取源信号数据
                    long readCount = param.m_sourceSignal.ReadSerialDataFromBuffer(param.m_sourceSignal.GetSerialNumber(), pos, count,
                                                                        out renneliaData, ref renneliaTimeData, false);
                    // Only readCount samples are analysed, which can be fewer than requested.
                    info.m_Alg.DataAnalyse(param.m_renneliaValue, renneliaData, (int)readCount);
                    m_isProcess = true;
                    isAddReLastData = true;
                }

                // When there were no segments, no result is computed and nothing is written.
                if (!isAddReLastData)
                    return;

                // 计算算法值
                for (int j = 0; j < info.m_DesOperator.Count; j++)
                {
                    // Destinations that are not SweptSignal instances are skipped.
                    Signal psignal = FindDesSignal(info.m_DesOperator[j].m_DesSignalSerialNumber);
                    SweptSignal sweptsignal = psignal as SweptSignal;
                    if (sweptsignal == null)
                        continue;

                    float[] xdata = null;
                    float[] ydata = null;
                    // If the calculation method matches none of these cases, xdata and ydata stay
                    // null and this destination is skipped below.
                    switch (sweptsignal.GetSweptAttri().m_SweptAlgParam.m_CalMethod)
                    {
                        case SaoPinCalMethod.Peak: // 峰值
                            info.m_Alg.GetPeakXYData(out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.Ave: // 平均
                            info.m_Alg.GetAveXYData(out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.RMS: // 有效值
                            info.m_Alg.GetRmsXYData(out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.Fliter: // 滤波
                            info.m_Alg.GetFilterXYData(out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.Harmonic: // 谐波
                            info.m_Alg.GetHarmonicXYData(out xdata, out ydata);
                            break;
                    }

                    if (xdata == null || ydata == null)
                        continue;

                    // The whole curve is written from position 0, with y values as the data and x
                    // values as the time axis.
                    psignal.SaveBlockDataToBuffer(0, xdata.Length, ydata, xdata, false, false);

                    // 数据保存操作
                    if (psignal.IsStoreData())
                    {
                        // Each float takes 4 bytes, and the buffer holds all x values followed by
                        // all y values. Example: 256 points give datacount 1024 and a 2048-byte
                        // buffer, with x in bytes 0–1023 and y from byte 1024.
                        int datacount = xdata.Length * 4;
                        byte[] buffer = new byte[datacount * 2];

                        Buffer.BlockCopy(xdata, 0, buffer, 0, datacount);
                        Buffer.BlockCopy(ydata, 0, buffer, datacount, datacount);

                        // param.m_index selects the source and j selects the destination operator
                        // inside the save-data instance.
                        SaveDataToFile(param.m_index, j, buffer);

                        buffer = null;
                    }

                    xdata = null;
                    ydata = null;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with message and stack trace. Results already written
                // for earlier destinations stay in place.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 扫频分析循环函数
        /// </summary>
        /// <param name="obj">分析参数数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessDisCycData(object obj)
        {
            try
            {
                SwepCalParam param = (SwepCalParam)obj;
                SweptDesInfo info;
                // The rennelia signal is fetched before the source check, so both must be present
                // for any work to happen.
                Signal TachometerSignal = GetAssicateRenneliaSignal();

                //开始处理源信号波形数据
                if (!m_DesOperators.ContainsKey(param.m_sourceSignal.GetSerialNumber()))
                {
                    return;
                }

                // Cycle analysis needs an associated rennelia signal; without one, nothing is
                // processed.
                if (TachometerSignal == null)
                {
                    return;
                }

                info = m_DesOperators[param.m_sourceSignal.GetSerialNumber()];

                // The per-source processing positions start from the shared m_ProcessData state
                // before any segment is read.
                info.m_Processdata.SetPosCount(m_ProcessData.LastInstantIndex, m_ProcessData.GetStartPos());

                bool isAddReLastData = false;

                long pos;
                int blockDataCount;
                long blockPos;
                List<float[]> buffferlist;

                for (int i = 0; i < param.m_SyncPos.Count; i++)
                {
                    pos = param.m_SyncPos[i].nTotalDataPos;
                    blockDataCount = (int)param.m_SyncPos[i].nPerDataCount;     // 每段的分析点数

                    // Each segment after the first restarts the cycle calculation. The segment is
                    // skipped when the rennelia check up to its end position fails.
                    if (i != 0)
                    {
                        info.m_CycAlg.Restart();
                        if (!CheckSingleRennelia(TachometerSignal, info, pos + blockDataCount))
                        {
                            continue;
                        }
                    }

                    // The current segment is read in passes: fill the block, run the cycle
                    // calculation on it, then move on to whatever remains of the segment.
                    do
                    {
                        float[] data = null;
                        float[] timeData = null;
                        long readCount = param.m_sourceSignal.ReadSerialDataFromBuffer(param.m_sourceSignal.GetSerialNumber(),
                                                                    pos, blockDataCount, out data, ref timeData, false);

                        // A fill count of zero means the block took nothing, so the segment is
                        // abandoned.
                        int fillcount = info.m_Block.FillData(pos, data, readCount, 0);
                        data = null;
                        timeData = null;

                        if (fillcount == 0)
                            break;

                        // Only the first buffer of the prepared block is passed to CalSaoAmp.
                        buffferlist = info.m_Block.GetProcessBlockData();
                        info.m_CycAlg.CalSaoAmp(buffferlist[0]);

                        blockPos = m_ProcessData.EndPos + info.m_BlockCount;        // 最后一段截至段数
                        // The per-source end position is advanced to the shared end position plus
                        // this source's block count.
                        info.m_Processdata.SetPosCount(m_ProcessData.LastInstantIndex, blockPos);

                        m_isProcess = true;
                        // Either of these flags is set only once at least one block has been
                        // calculated.
                        isAddReLastData = true;

                        // If the rennelia check fails, the loop stops and the rest of the segment is
                        // not read.
                        if (!CheckSingleRennelia(TachometerSignal, info, pos + blockDataCount))
                            break;

                        // 计算本段剩余的数据
                        blockDataCount = (int)(pos + blockDataCount - info.m_Processdata.GetStartPos());
                        // The remaining count is the distance from the new start position to the
                        // segment's end. Example: with pos 1000 and 500 points, the segment ends
                        // at 1500. If the start position is now 1200, the remaining count is 300
                        // and reading resumes at EndPos. Once the start reaches 1500 or beyond,
                        // the loop ends.
                        pos = info.m_Processdata.EndPos;
                    }
                    while (blockDataCount > 0);
                }

                // When no block was ever calculated, the destinations keep their previous
                // contents.
                if (!isAddReLastData)
                    return;

                // 计算算法值
                for (int j = 0; j < info.m_DesOperator.Count; j++)
                {
                    Signal psignal = FindDesSignal(info.m_DesOperator[j].m_DesSignalSerialNumber);
                    SweptSignal sweptsignal = psignal as SweptSignal;
                    if (sweptsignal == null)
                        continue;

                    float value = 0;
                    float[] xdata = null;
                    float[] ydata = null;
                    // The cycle algorithm returns a single value plus the x/y curve for the
                    // selected method. Only the curve is buffered and saved here.
                    switch (sweptsignal.GetSweptAttri().m_SweptAlgParam.m_CalMethod)
                    {
                        case SaoPinCalMethod.Peak:     // 峰值
                            info.m_CycAlg.GetPeakValue(out value, out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.Ave:      // 平均值
                            info.m_CycAlg.GetAveValue(out value, out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.RMS:      // 均方根值
                            info.m_CycAlg.GetRmsValue(out value, out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.Fliter:   // 滤波值
                            info.m_CycAlg.GetFilterValue(out value, out xdata, out ydata);
                            break;
                        case SaoPinCalMethod.Harmonic: // 谐波值
                            info.m_CycAlg.GetHarmonicValue(out value, out xdata, out ydata);
                            break;
                    }

                    if (xdata == null || ydata == null)
                        continue;

                    psignal.SaveBlockDataToBuffer(0, xdata.Length, ydata, xdata, false, false);

                    // 数据保存操作
                    if (psignal.IsStoreData())
                    {
                        // The byte layout is the same as in the segment path: 4 bytes per float, x
                        // block first, then y.
                        int len = xdata.Length * 4;
                        byte[] buffer = new byte[len * 2];

                        Buffer.BlockCopy(xdata, 0, buffer, 0, len);
                        Buffer.BlockCopy(ydata, 0, buffer, len, len);

                        SaveDataToFile(param.m_index, j, buffer);
                        buffer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the segment path, failures are logged and swallowed.
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        #endregion

        #region 公共函数

        /// <summary>
        /// 设置扫频分析参数
        /// </summary>
        /// <param name="param">转速值</param>
        /// <param name="info">扫频信息结构体</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ResetCycSweptParam(SwepCalParam param, SweptDesInfo info)
        {
            // SetSpeed derives a length from the rennelia value, and that length becomes the
            // block's wrap size. If SetSpeed fails, the method returns false and the block is left
            // untouched.
            int len = 0;
            if (!info.m_CycAlg.SetSpeed(param.m_renneliaValue, out len))
            {
                return false;
            }

            info.m_Block.SetWrapInfo(len, 0, 1);
            // The block is reset after it is resized, so it starts empty with the new wrap size.
            info.m_Block.ReSet();

            return true;
        }

        /// <summary>
        /// 设置扫频分析参数
        /// </summary>
        /// <param name="param">转速值</param>
        /// <param name="info">扫频信息结构体</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetCycSwepParam(SwepCalParam param, SweptDesInfo info)
        {
            // Unlike ResetCycSweptParam, this does nothing while the current speed is still valid.
            // The block is therefore only resized and cleared when the speed has to be set again.
            if (info.m_CycAlg.IsSpeedValid())
            {
                return true;
            }

            int len = 0;
            if (!info.m_CycAlg.SetSpeed(param.m_renneliaValue, out len))
            {
                return false;
            }

            info.m_Block.SetWrapInfo(len, 0, 1);
            info.m_Block.ReSet();

            return true;
        }

        /// <summary>
        /// 获取单脉冲转速值
        /// </summary>
        /// <param name="tachosignal">转速源信号</param>
        /// <param name="renneliaValue">转速值</param>
        /// <param name="fltMaxTime">转速源中记录的最大时间</param>
        /// <param name="fltRenneliaHz">转速HZ值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetRotateValue(Signal tachosignal, out float renneliaValue, out float fltMaxTime, out float fltRenneliaHz)
        {
            // The pulse-type decision is taken before reading, and it later selects how the value
            // is converted.
            bool isPurseRennelia = ZalneBex.AlgoUtil.IsSpeed(tachosignal);

            // All outputs start at zero, so every false return leaves zeros behind.
            renneliaValue = 0f;
            fltMaxTime = 0f;
            fltRenneliaHz = 0f;

            // A static rennelia gives a constant value; its time is the static buffer's maximum time.
            if (tachosignal.IsStatSerial())               // 如果为静态信号
            {
                renneliaValue = tachosignal.GetLastStatBufferValue();
                fltMaxTime = (float)tachosignal.GetStatBufferMaxTime();
            }
            else                                                          // 如果非静态转速信号
            {
                // A non-static signal uses the last sample of its last buffered range. Example: a
                // range at 5000 with 200 points gives position 5199. An empty range list, or a
                // range with zero points, returns false.
                List<DATAPOS> poses = tachosignal.GetBufferDataRange();
                if (poses.Count == 0) return false;
                long bufferpos = poses[poses.Count - 1].nTotalDataPos;
                long count = poses[poses.Count - 1].nPerDataCount;    // 获取源信号状态级数据进行处理
                if (count == 0) return false;
                bufferpos += count - 1;

                float[] buffer = null;
                float[] timeBuffer = null;
                // One sample is read, and its value and time become the rennelia value and the
                // maximum time.
                tachosignal.ReadSerialDataFromBuffer(tachosignal.GetSerialNumber(), bufferpos, 1, out buffer, ref timeBuffer, true);
                if (buffer.Length == 0) return false;
                renneliaValue = buffer[0];
                fltMaxTime = timeBuffer[0];
            }

            // For a pulse rennelia, the value is taken as rpm, so 1200 rpm gives 20 Hz.
            fltRenneliaHz = renneliaValue / 60.0f;

            // For the other type, the value is taken as Hz and converted to rpm. Example: 20
            // becomes 20 Hz and 1200 rpm.
            if (!isPurseRennelia)
            {   // 双脉冲
                fltRenneliaHz = renneliaValue;
                renneliaValue = renneliaValue * 60.0f;
            }

            return true;
        }
        #endregion

        #region 多线程数据保存函数

        /// <summary>
        /// 保存数据到文件
        /// </summary>
        /// <param name="i">计算参数位置</param>
        /// <param name="j">计算结果通道位置</param>
        /// <param name="buffer">待保存的数据</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveDataToFile(int i, int j, byte[] buffer)
        {
            // 获取数据保存类和分析的目标通道对象
            SweptAlgorithm thisptr = GetSaveDataAlgorithm(false) as SweptAlgorithm;
            // Saving goes through the save-data instance, not this one. If that instance is not a
            // SweptAlgorithm, nothing is saved.
            if (thisptr == null) return;

            // i indexes only the measured signals among the sources, in source order; an index
            // outside them saves nothing.
            List<Signal> list = thisptr.SourceSignals.Where(IsSourceSignal).ToList();
            if (list.Count <= i) return;

            string serialnumber = list[i].GetSerialNumber();
            // A source without a destination entry, or a j beyond its operator count, is ignored
            // silently.
            if (!thisptr.m_DesOperators.ContainsKey(serialnumber)) return;

            SweptDesInfo info = thisptr.m_DesOperators[serialnumber];
            if (info.m_DesOperator.Count <= j) return;
            
            // The whole buffer is written at position 0 of the target operator's block storage.
            info.m_DesOperator[j].m_TargetOperator.SaveBlockData(0, buffer, 0);
        }

        #endregion

        #endregion
    }
}
