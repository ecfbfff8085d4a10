/*
 * Turns six synchronized source signals into nine derived output signals by passing every sample
 * of the six inputs, together with five parameters from m_Param, to YBDataCal.CalYBData.
 * LinkSourceSignal puts the sources into six YBDataSignalDeal slots and creates any missing output
 * for data types 0 to 8. UpdateDataSource then reads newly synchronized data into each slot's
 * OverlapBlockData and, for each complete block, optionally zeroes small values or replaces a slot
 * with its block average. It computes the results and writes them to the output buffers and, when
 * any output stores data, to a single data file. That file holds a FileHeadInfo and one signal
 * header followed by records of nine floats. The static m_GroupCount is shared by all instances
 * and goes into output names, and every parameter setter ends with AllParamSignalFileReset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using FlowDesigner;
using System.Runtime.InteropServices;
using AnalysisInterface;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// Each instance owns one YBDataSignalDeal per input slot and a reusable float buffer for
    /// copying one result field into an output signal.
    /// </summary>
    public class YBDataAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Number of input slots. LinkSourceSignal accepts only a list of exactly this length, and
        /// UpdateDataSource returns early unless SourceSignals has this count.
        /// </summary>
        public const int InputSignalCount = 6;
        public const int m_ChannelsCount = 9;

        /// <summary>
        /// XML element name under which SaveAlgorithm writes the shared group counter and
        /// LoadDHAlgorithm reads it back.
        /// </summary>
        const string XML_GROUPCOUNT = "GroupCount";

        /// <summary>
        /// The only signal type added to m_ExistSignalTypes; CreateSignal checks for the same
        /// value.
        /// </summary>
        public static int[] SupportSignalType = new int[] { 187 };

        /// <summary>
        /// 用于算法中加载数据调用
        /// </summary>
        public YBDataParam m_Param;

        /// <summary>
        /// 组的个数
        /// </summary>
        static int m_GroupCount = 0;

        /// <summary>
        /// 输出数据的临时缓冲区
        /// </summary>
        private float[] m_lstTmpBuffer;

        /// <summary>
        /// 源信号处理对象
        /// </summary>
        private YBDataSignalDeal[] m_lstSourceSignalDeal;

        /// <summary>
        /// Sets the algorithm type and file suffix, picks a random GUID as the data file name and
        /// fills all six slots with empty deals. It also bumps the static counter, so each
        /// construction raises the number that later output names receive.
        /// </summary>
        public YBDataAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.YBDATA_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // Random per-instance name. Clone copies the source's name over it, and
            // LoadDHAlgorithm replaces it with the saved one.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".ybdata";
            m_lstSourceSignalDeal = new YBDataSignalDeal[InputSignalCount];
            for (int i = 0; i < InputSignalCount; i++)
            {
                m_lstSourceSignalDeal[i] = new YBDataSignalDeal();
            }
            // Shared by all instances. Here it is only incremented; it is lowered only in Clone
            // and raised in LoadDHAlgorithm.
            m_GroupCount++;
        }

        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        /// <summary>
        /// 获得信号的名称(E1(max)，E2(max)，E3(max)，X，XL，F，F0，alpha, beta)
        /// </summary>
        /// <param name="signalType"></param>
        /// <returns></returns>
        private string GetSignalName(int signalType)
        {
            // Appends the current value of the static counter, not the value it had when this
            // instance was built. For example, a type name followed by 3 when the counter is 3.
            return m_AlgorithmQuery.GetSignalTypeName(signalType) + m_GroupCount.ToString();
        }

        /// <summary>
        /// 获得指定type中信号的后相
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string SignalType(int type)
        {
            // Maps an output data type 0 to 8 to the suffix used in the output name. Any other
            // value yields an empty suffix.
            string strType = "";
            switch (type)
            {
                case 0:
                    strType = "E1(max)";
                    break;
                case 1:
                    strType = "E2(max)";
                    break;
                case 2:
                    strType = "E3(max)";
                    break;
                case 3:
                    strType = "X";
                    break;
                case 4:
                    strType = "X+L";
                    break;
                case 5:
                    strType = "F";
                    break;
                case 6:
                    strType = "F0";
                    break;
                case 7:
                    strType = "α";
                    break;
                case 8:
                    strType = "β";
                    break;
                default:
                    break;
            }
            return strType;
        }

        /// <summary>
        /// 根据信号的数据类型获取信号的单位
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private string GetUnit(int dataType)
        {
            // Units by data type: 0 to 2 give με, 3 and 4 give mm, 5 and 6 give N, 7 and 8 give °.
            // Any other value falls back to με.
            string strUnit = "";
            switch (dataType)
            {
                case 0:
                case 1:
                case 2:
                    strUnit = "με";
                    break;
                case 3:
                case 4:
                    strUnit = "mm";
                    break;
                case 5:
                case 6:
                    strUnit = "N";
                    break;
                case 7:
                case 8:
                    strUnit = "°";
                    break;
                default:
                    strUnit = "με";
                    break;
            }
            return strUnit;
        }

        /// <summary>
        /// 根据数据类型寻找是否已经有与之对应的信号
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private YBDataSignal GetSignalByDataType(int dataType)
        {
            // Linear scan of the outputs that returns the first YBDataSignal whose attribute
            // carries the requested data type. Outputs of another class or without an attribute
            // are skipped, and the result is null when nothing matches.
            YBDataSignal signal = null;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                YBDataSignal yBdataSignal = DesSignals[i] as YBDataSignal;
                if (yBdataSignal == null) continue;
                YBDataAttri attri = yBdataSignal.GetYBDataAttri();
                if (attri == null) continue;
                if (attri.m_DataType == dataType)
                {
                    signal = yBdataSignal;
                    break;
                }
            }
            return signal;
        }

        /// <summary>
        /// 设置输出信号的有效标志
        /// </summary>
        private void SetValidValue()
        {
            // Computes one flag for all outputs. It is 2 while there are fewer outputs than
            // InputSignalCount (six, not nine), 3 if any output reports itself invalid, and 0
            // otherwise. While LinkSourceSignal builds outputs one by one, the first five receive
            // 2; from the sixth on, the invalid-output check decides.
            int val = 0;
            if (DesSignals.Count < InputSignalCount)
            {
                val = 2;
            }
            else
            {
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    var item = DesSignals[i];
                    if (!item.IsSignalValid())
                    {
                        val = 3;
                        break;
                    }
                }
            }
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetValid(val);
            }
        }

        /// <summary>
        /// 生成伊布特征信号
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private Signal CreateYBDataSignal(Signal inputSignal, int dataType)
        {
            // Builds one output in a fixed order: name, data type, initialization from the input
            // signal, unit, attribute and header, data initialization, registration in the output
            // list, and validity.
            YBDataSignal yBDataSignal = new YBDataSignal();

            // For data type 4 the name is the type name, the counter, "_" and "X+L".
            string strName = GetSignalName(yBDataSignal.GetSignalType()) + "_" + SignalType(dataType);
            yBDataSignal.ChangeSignalName(strName);
            // The data type is stored right away because GetSignalByDataType and SaveDataToBuffer
            // identify the output only through this field.
            yBDataSignal.GetYBDataAttri().m_DataType = dataType;

            if (inputSignal != null)
            {
                yBDataSignal.InitSignal(inputSignal);
            }

            string strUnit = GetUnit(dataType);
            yBDataSignal.SetUnit(strUnit);

            InitAttriAndHeader(yBDataSignal);

            InitSignal(yBDataSignal);

            // Registration comes before SetValidValue so that the recount includes this new
            // output.
            AddDesSignal(yBDataSignal);

            SetValidValue();

            return yBDataSignal;
        }

        /// <summary>
        /// 获得当前算法的源信号列表，对每项进行判断，存在则按顺序返回，不存在返回null
        /// </summary>
        /// <returns></returns>
        public List<Signal> GetSourceSignals()
        {
            // Always returns six entries, one per index 0 to 5. Each entry is the source of the
            // first deal whose m_Index equals that index, or null when no deal has it.
            List<Signal> lst = new List<Signal>();
            List<int> lstIndex = new List<int>() { 0, 1, 2, 3, 4, 5 };
            foreach (int index in lstIndex)
            {
                Signal sourceSignal = null;
                foreach (YBDataSignalDeal deal in m_lstSourceSignalDeal)
                {
                    if (deal.m_Index == index)
                    {
                        sourceSignal = deal.m_SourceSignal;
                        break;
                    }
                }
                lst.Add(sourceSignal);
            }
            return lst;
        }

        /// <summary>
        /// 重置所有的信号处理对象
        /// </summary>
        private void ResetSignalDeal()
        {
            foreach (YBDataSignalDeal deal in m_lstSourceSignalDeal) deal.Reset();
        }

        /// <summary>
        /// 关联源信号并生成输出信号
        /// </summary>
        /// <param name="lstSourcesignal"></param>
        /// <param name="lstAve"></param>
        /// <returns></returns>
        public List<Signal> LinkSourceSignal(List<Signal> lstSourcesignal, List<int> lstAve)
        {
            // Resetting and clearing happen before the argument check, so a rejected list still
            // leaves the deals reset and the previous links cleared.
            ResetSignalDeal();
            DelAlgorithm();

            // The list must hold exactly six signals. lstAve is read in parallel by the same
            // index, so it needs at least six entries or the loop throws.
            if ((lstSourcesignal == null) || lstSourcesignal.Count != 6)
            {
                return DesSignals;
            }

            for (int i = 0; i < lstSourcesignal.Count; i++)
            {
                Signal sourceSignal = lstSourcesignal[i];
                AddSourceSignal(sourceSignal);
                m_lstSourceSignalDeal[i].m_SourceSignal = sourceSignal;
                m_lstSourceSignalDeal[i].m_Index = i;
                // A value of 0 switches the slot to average mode. For example, lstAve
                // {0,1,1,1,1,1} makes UpdateDataSource replace every sample of slot 0 with that
                // block's average.
                m_lstSourceSignalDeal[i].m_IsAvg = lstAve[i] == 0;
            }

            // The first source is the template for all nine outputs. Each data type is created
            // only if no output already carries it, so an existing output of that type is reused.
            Signal tempSignal = lstSourcesignal[0];
            YBDataSignal signal = GetSignalByDataType(0);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 0);
            }
            signal = GetSignalByDataType(1);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 1);
            }
            signal = GetSignalByDataType(2);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 2);
            }
            signal = GetSignalByDataType(3);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 3);
            }
            signal = GetSignalByDataType(4);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 4);
            }
            signal = GetSignalByDataType(5);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 5);
            }
            signal = GetSignalByDataType(6);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 6);
            }
            signal = GetSignalByDataType(7);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 7);
            }
            signal = GetSignalByDataType(8);
            if (signal == null)
            {
                CreateYBDataSignal(tempSignal, 8);
            }
            // Recomputed once more after all nine outputs exist, which sets flag 0 or 3.
            SetValidValue();
           
            // With true, true, the slots' overlap buffers are reset and stored file data is
            // cleared before the base preparation runs.
            PrepareAlgModule(true, true);
            // Only offline: creates a fresh data file, which writes a header when any output
            // stores data, then sets signal status 1.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 根据输入参数创建信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            // Only signal type 187 is supported; it yields a data type 0 output that is not
            // initialized from any input. Every other type returns null.
            if (_type == 187)
            {
                return CreateYBDataSignal(null, 0);
            }
            return null;
        }

        /// <summary>
        /// 根据源信号获取对应的YBDataSignalDeal,如果没有则为null
        /// </summary>
        /// <param name="sourceSignal"></param>
        /// <returns></returns>
        private YBDataSignalDeal GetSiganlDeal(Signal sourceSignal)
        {
            YBDataSignalDeal deal = null;
            if (sourceSignal != null)
            {
                foreach (YBDataSignalDeal item in m_lstSourceSignalDeal)
                {
                    if (item.m_SourceSignal == sourceSignal)
                    {
                        deal = item;
                        break;
                    }
                }
            }
            return deal;
        }

        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
        }

        /// <summary>
        /// The base file is closed first; the data operator is closed only if one exists.
        /// </summary>
        public override void CloseFile()
        {
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// Rebinds after a document is opened. The base runs first, each deal is reset and reloads
        /// its own source through the lookup, validity is refreshed, and the existing file is
        /// opened without creating it, which reads the header back when data is stored. It always
        /// reports true.
        /// </summary>
        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            ResetSignalDeal();
            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                m_lstSourceSignalDeal[i].LoadSignal(ifind);
            }
            SetValidValue();
            
            CreateOrOpenFile(m_AlgDir, false);

            return true;
        }

        /// <summary>
        /// 源信号处理类的源信号添加
        /// </summary>
        /// <param name="iFind"></param>
        /// <returns></returns>
        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, 
            ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            // Same sequence as the open case, but each deal also receives both time-analysis
            // queries to locate its source in the other run. It always returns true.
            base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);

            ResetSignalDeal();

            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                m_lstSourceSignalDeal[i].LoadSignal(iFind, sourceTimeAnalysis, desTimeAnalysis);
            }

            SetValidValue();
            
            CreateOrOpenFile(m_AlgDir, false);

            return true;
        }

        /// <param name="dictionary"></param>
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            // Remaps every linked slot by serial number. A slot whose serial is missing from the
            // dictionary keeps its current source, and empty slots are left alone. The deals are
            // not reset here.
            base.ReplaceSourceSignalAfterClone(dictionary);
            foreach (YBDataSignalDeal item in m_lstSourceSignalDeal)
            {
                if (item.m_SourceSignal != null)
                {
                    string strSerial = item.m_SourceSignal.GetSerialNumber();
                    if (dictionary.ContainsKey(strSerial))
                    {
                        item.m_SourceSignal = dictionary[strSerial];
                    }
                }
            }
            SetValidValue();
        }

        /// <summary>
        /// 克隆其他触发源的时候调用，将源信号重新进行替换 用于克隆其他有触发组的信号，比如频谱分析等
        /// </summary>
        /// <param name="sourceserials"></param>
        /// <param name="signals"></param>
        /// <param name="look"></param>
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials,
            List<Signal> signals, ILookupSignal look, 
            ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            // Only the base remapping and the validity refresh run here; the deals' sources are
            // not touched.
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            SetValidValue();
        }

        /// <summary>
        /// Called when source data changes. It guards, reads synchronized positions, fills the six
        /// overlap buffers, processes every complete block into results, stores them, and fires one
        /// change event per output at the end.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // Processing needs linked sources, at least one running status, equal sampling
                // frequencies and exactly six sources; otherwise it returns silently.
                if (IsExistSourceSignal() == false)
                {
                    return;
                }
                if (!IsExistStatusOn() || !IsAllSourceSignalFreqSame())
                {
                    return;
                }
                if (SourceSignals.Count != InputSignalCount)
                {
                    return;
                }

                int nInstantIndex;
                bool bIsOverPreBlockData;
                // nInstantIndex receives the trigger block index; each DATAPOS gives a start
                // position and a sample count that are shared by all six sources.
                List<DATAPOS> lstDataPos =
                    m_ProcessData.GetSyncPos(SourceSignals,
                    out nInstantIndex, out bIsOverPreBlockData);
                if (lstDataPos == null || lstDataPos.Count == 0)
                {
                    return;
                }
                // The end of the newest data is its start plus its count. For example, start 4096
                // with count 1024 records 5120.
                DATAPOS lastPos = lstDataPos[lstDataPos.Count - 1];
                long nLastPos = lastPos.nTotalDataPos + lastPos.nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, nLastPos);

                int nFillCount = 0;
                // Appends each position's samples for every slot to that slot's overlap buffer.
                // nFillCount keeps only the value returned by the final FillData call, for slot 5
                // at the last position, and that value serves below as the number of blocks to
                // process for every slot.
                for (int blockIndex = 0; blockIndex < lstDataPos.Count;
                    blockIndex++)
                {
                    DATAPOS pos = lstDataPos[blockIndex];
                    for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
                    {
                        // A slot without a source throws here, and the catch at the end only logs
                        // the exception.
                        Signal inputSignal = this.m_lstSourceSignalDeal[i].
                            m_SourceSignal;
                        OverlapBlockData blockData = m_lstSourceSignalDeal[i].m_BlockData;
                        float[] buffer = null;
                        float[] jump = null;
                        inputSignal.ReadSerialDataFromBuffer(nInstantIndex,
                            pos.nTotalDataPos,
                            pos.nPerDataCount,
                            ref buffer, ref jump, false);
                        nFillCount = blockData.FillData(pos.nTotalDataPos,
                            buffer, pos.nPerDataCount, 0);
                    }
                }
                // No complete analysis block is ready, so nothing is computed and no event fires.
                if (nFillCount < 1)
                {
                    return;
                }

                bool bFire = false;
                // The block index is taken from slot 0 only and then advanced once per processed
                // block.
                int nBlockSize = GetAnalysisBlockSize();
                int nStartBlockIndex = m_lstSourceSignalDeal[0].m_BlockData.
                    GetStartBlockIndex();
                for (int blockIndex = 0; blockIndex < nFillCount;
                    blockIndex++, nStartBlockIndex++)
                {
                    float[][] datas = new float[InputSignalCount][];
                    for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
                    {
                        YBDataSignalDeal deal = m_lstSourceSignalDeal[i];
                        OverlapBlockData blockData = deal.m_BlockData;
                        List<float[]> lstBlockData = blockData.GetProcessBlockData();
                        // datas[i] is the very array from GetProcessBlockData, so limiting and
                        // averaging change that array in place.
                        float[] buffer = lstBlockData[blockIndex];
                        datas[i] = buffer;
                        // With the data limit on, any value with magnitude up to 5 becomes 0. For
                        // example, -4.2 becomes 0 and 5.1 is kept.
                        if (m_Param.m_bDataLimit)
                        {
                            for (int j = 0; j < buffer.Length; j++)
                            {
                                if (Math.Abs(datas[i][j]) <= 5f)
                                {
                                    datas[i][j] = 0.0f;
                                }
                            }
                        }
                        // Averaging runs after limiting, so zeroed samples count toward the mean.
                        // CalStat covers indices 0 through nBlockSize-1, and every sample is then
                        // replaced with m_fltAve.
                        if (deal.m_IsAvg)
                        {
                            deal.CalStat(0, nBlockSize - 1, buffer);
                            for (int j = 0; j < buffer.Length; j++)
                                datas[i][j] = deal.m_fltAve;
                        }
                    }
                    // Set as soon as any block is processed, even when its result list turns out
                    // empty.
                    bFire = true;
                    List<YBDATA_RESULT> lstResult = CalYBDataData(datas);
                    if (lstResult.Count == 0) continue;

                    // Sample offset of the block. For example, start index 3 with block size 1024
                    // gives _pos 3072 and a default save count of 4096.
                    long _pos = (long)nStartBlockIndex * nBlockSize;
                    long nSaveDataCount = _pos + nBlockSize;
                    // When any output stores data, the save count is whatever the file write
                    // reports.
                    if (IsStoreData())
                    {
                        nSaveDataCount = SaveDataToFile(nInstantIndex,
                            _pos, nBlockSize, lstResult);
                    }
                    SaveDataToBuffer(lstResult,
                        nInstantIndex, _pos, nBlockSize);
                    // The saved count is published only while online.
                    if (m_IsOnLineStatus)
                    {
                        SetCount(nSaveDataCount);
                    }
                }
                // One event per output after all blocks, rather than one per block.
                if (bFire)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged with its stack trace and swallowed; blocks already saved
                // stay saved.
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 保存伊布计算值到缓冲区
        /// </summary>
        /// <param name="lstResult"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="_pos"></param>
        /// <param name="nDataCount"></param>
        private void SaveDataToBuffer(List<YBDATA_RESULT> lstResult,
            int nInstantIndex, long _pos, int nDataCount)
        {
            // Copies one result field per output into the shared temp buffer and saves it. The
            // buffer only grows, and lstResult must hold at least nDataCount entries.
            if (lstResult == null || lstResult.Count == 0) return;
            if (m_lstTmpBuffer == null || m_lstTmpBuffer.Length < nDataCount)
            {
                m_lstTmpBuffer = new float[nDataCount];
            }
            // Every output is cast to YBDataSignal, and its data type selects which result field
            // is copied: 0 is E1 through 8 is B.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                YBDataSignal signal = DesSignals[i] as YBDataSignal;
                int dataType = signal.GetYBDataAttri().m_DataType;
                switch (dataType)
                {
                    case 0:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].E1;
                            }
                            break;
                        }
                    case 1:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].E2;
                            }
                            break;
                        }
                    case 2:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].E3;
                            }
                            break;
                        }
                    case 3:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].X;
                            }
                            break;
                        }
                    case 4:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].XL;
                            }
                            break;
                        }
                    case 5:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].F;
                            }
                            break;
                        }
                    case 6:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].F0;
                            }
                            break;
                        }
                    case 7:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].A;
                            }
                            break;
                        }
                    case 8:
                        {
                            for (int j = 0; j < nDataCount; j++)
                            {
                                m_lstTmpBuffer[j] = lstResult[j].B;
                            }
                            break;
                        }
                    default:
                        break;
                }
                // Block values go into the output's buffer first. The same values are then scanned
                // for jumps at the output's sample rate, and any jumps are buffered and, when
                // storing, written to the file under the output's save index.
                signal.SaveSerialDataToBuffer(nInstantIndex, _pos,
                    nDataCount, m_lstTmpBuffer, 0, false);
                JUMPDATA[] jumpdatas = signal.GetJumpData().PickJumpData(nInstantIndex, _pos, nDataCount, m_lstTmpBuffer, 0, signal.GetSampleFreq());
                if (jumpdatas.Length > 0)
                {
                    signal.SaveJumpDataToBuffer(jumpdatas);

                    if (IsStoreData())
                    {
                        int nSaveIndex = signal.GetSaveDataIndex();
                        SaveJumpData(jumpdatas, nSaveIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 保存伊布计算值到文件中
        /// </summary>
        /// <param name="instanceIndex"></param>
        /// <param name="startPos"></param>
        /// <param name="dataCount"></param>
        /// <param name="lstResult"></param>
        private long SaveDataToFile(int instanceIndex, long startPos,
            long dataCount, List<YBDATA_RESULT> lstResult)
        {
            // If nothing is stored, it returns the block end position unchanged.
            long nSaveDataCount = startPos + dataCount;
            if (IsStoreData())
            {
                // Each record is nine floats, 36 bytes, at offset i*36. m_TmpData only grows and
                // is reused across calls.
                int nStructSize = 9 * sizeof(float);

                if (m_TmpData == null || m_TmpData.Length < nStructSize * dataCount)
                {
                    m_TmpData = new byte[dataCount * nStructSize];
                }

                // One unmanaged scratch block of the struct's size is reused. Each result is
                // marshalled into it and its first 36 bytes are copied out.
                int nSize = Marshal.SizeOf(typeof(YBDATA_RESULT));
                IntPtr ptr = Marshal.AllocHGlobal(nSize);
                for (int i = 0; i < dataCount; i++)
                {

                    Marshal.StructureToPtr(lstResult[i], ptr, false);
                    // 构造byte数组
                    Marshal.Copy(ptr, m_TmpData, i * nStructSize, nStructSize);
                }
                Marshal.FreeHGlobal(ptr);
                // The write goes through SaveData, so it lands in the data file of the instance
                // chosen by GetSaveDataAlgorithm.
                nSaveDataCount = this.SaveData(instanceIndex, startPos, (int)dataCount, m_TmpData);
            }
            return nSaveDataCount;
        }

        /// <summary>
        /// 匹配伊布公式得出伊布计算值
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        private List<YBDATA_RESULT> CalYBDataData(float[][] datas)
        {
            // Returns an empty list unless there are exactly six input arrays. One result is made
            // for each sample of slot 0, so the other five arrays must be at least as long.
            List<YBDATA_RESULT> lstResult = new List<YBDATA_RESULT>();
            if (datas == null || datas.Length != InputSignalCount)
            {
                return lstResult;
            }

            float[] lstTmpData0 = datas[0];
            float[] lstTmpData1 = datas[1];
            float[] lstTmpData2 = datas[2];
            float[] lstTmpData3 = datas[3];
            float[] lstTmpData4 = datas[4];
            float[] lstTmpData5 = datas[5];
            int nLen = lstTmpData0.Length;

            for (int dataCount = 0; dataCount < nLen; dataCount++)
            {
                // Per-sample input layout: W1, W2, L, K, E, then the six slot values. The nine
                // outputs map in order to E1, E2, E3, X, XL, F, F0, A, B.
                float[] sourceDatas = new float[11];
                //输出数据
                float[] desDatas = new float[9];

                sourceDatas[0] = (float)m_Param.m_W1;
                sourceDatas[1] = (float)m_Param.m_W2;
                sourceDatas[2] = m_Param.m_L;
                sourceDatas[3] = m_Param.m_K;
                sourceDatas[4] = m_Param.m_E;
                sourceDatas[5] = lstTmpData0[dataCount];
                sourceDatas[6] = lstTmpData1[dataCount];
                sourceDatas[7] = lstTmpData2[dataCount];
                sourceDatas[8] = lstTmpData3[dataCount];
                sourceDatas[9] = lstTmpData4[dataCount];
                sourceDatas[10] = lstTmpData5[dataCount];

                YBDataCal.CalYBData(sourceDatas, desDatas);

                YBDATA_RESULT result = new YBDATA_RESULT();
                result.E1 = desDatas[0];
                result.E2 = desDatas[1];
                result.E3 = desDatas[2];
                result.X = desDatas[3];
                result.XL = desDatas[4];
                result.F = desDatas[5];
                result.F0 = desDatas[6];
                result.A = desDatas[7];
                result.B = desDatas[8];

                lstResult.Add(result);
            }
            return lstResult;
        }

        /// <summary>
        /// 将数据保存在文件中
        /// </summary>
        /// <param name="nTrigBlockIndex"></param>
        /// <param name="nDataPos"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="buffer"></param>
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            // The bytes go to the data operator of the instance returned by
            // GetSaveDataAlgorithm(false). If that is not a YBDataAlgorithm, nothing is written
            // and 0 is returned.
            YBDataAlgorithm algm = GetSaveDataAlgorithm(false) as YBDataAlgorithm;
            if (algm == null) return 0;
            return algm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount,
                 buffer, 0);
        }

        /// <summary>
        /// 保存跳变数据
        /// </summary>
        /// <param name="lstjumpdata"></param>
        /// <param name="nSaveIndex"></param>
        public void SaveJumpData(JUMPDATA[] lstjumpdata, int nSaveIndex)
        {
            // Same routing as SaveData; if no matching instance is found, the jump data is
            // dropped.
            YBDataAlgorithm algm = GetSaveDataAlgorithm(false) as YBDataAlgorithm;
            if (algm == null) return;
            algm.m_DataOperator.SaveJumpData(lstjumpdata, nSaveIndex);
        }

        #region 与参数接口交互
        /// <summary>
        /// Every setter in this region writes into m_Param and then calls AllParamSignalFileReset;
        /// the getters only read m_Param.
        /// </summary>
        public void SetW1(double val)
        {
            m_Param.m_W1 = val;
            AllParamSignalFileReset();
        }

        public double GetW1()
        {
            return m_Param.m_W1;
        }

        public void SetW2(double val)
        {
            m_Param.m_W2 = val;
            AllParamSignalFileReset();
        }

        public double GetW2()
        {
            return m_Param.m_W2;
        }

        public float GetL()
        {
            return m_Param.m_L;
        }

        public void SetL(float val)
        {
            m_Param.m_L = val;
            AllParamSignalFileReset();
        }

        public float GetK()
        {
            return m_Param.m_K;
        }

        public void SetK(float val)
        {
            m_Param.m_K = val;
            AllParamSignalFileReset();
        }

        public float GetE()
        {
            return m_Param.m_E;
        }

        public void SetE(float val)
        {
            m_Param.m_E = val;
            AllParamSignalFileReset();
        }

        public bool GetDataLimit()
        {
            return m_Param.m_bDataLimit;
        }

        public void SetDataLimit(bool val)
        {
            m_Param.m_bDataLimit = val;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Block length used for the overlap buffers, the averaging range and the sample offset of
        /// each block.
        /// </summary>
        int GetAnalysisBlockSize()
        {
            return m_Param.m_AnalysisBlockSize;
        }

        /// <summary>
        /// 设置分析块大小
        /// </summary>
        /// <param name="blockSize"></param>
        public void SetAnalysisBlockSize(int blockSize)
        {
            // The new size goes to m_Param and to every output before the reset.
            m_Param.m_AnalysisBlockSize = blockSize;
            foreach (var item in DesSignals)
            {
                item.SetAnalysisBlockSize(blockSize);
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Stored in m_Param only. UpdateDataSource reads its per-slot average flags from the list
        /// passed to LinkSourceSignal.
        /// </summary>
        public void SetAve(List<int> lst)
        {
            m_Param.m_lstAvgIdx = lst;
            AllParamSignalFileReset();
        }

        //数据类型
        public void SetDataType(DataType dataType)
        {
            // Stored as an int; processSampleFreqChangedEvent compares it with DataType.Second.
            m_Param.m_DataType = (int)dataType;
            AllParamSignalFileReset();
        }

        //持续时间
        public void SetSecond(double second)
        {
            m_Param.m_Second = second;
            AllParamSignalFileReset();
        }

        public double GetSecond()
        {
            return m_Param.m_Second;
        }

        protected override void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            // In Second mode inside a parent group, the block size follows the new sampling rate.
            // For example, 1000 Hz × 0.5 s gives 500. A negative product becomes 1, while 0 stays
            // 0. The parent is cast to YBDataGroup before the base handler runs.
            if (m_ParentGroup != null && m_Param.m_DataType == (int)DataType.Second)
            {
                int blockSize = (int)(arg.datachangesignal.GetSampleFreq() * GetSecond());
                if (blockSize < 0)
                {
                    blockSize = 1;
                }
                YBDataGroup dataGroup = m_ParentGroup as YBDataGroup;
                dataGroup.SetAnalysisBlockSize(blockSize);
            }
            base.processSampleFreqChangedEvent(sender, arg);
        }
        #endregion

        #region 数据文件处理
        /// <summary>
        /// True as soon as any one output stores data.
        /// </summary>
        private bool IsStoreData()
        {
            bool bIsSave = false;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                Signal signal = DesSignals[i];
                if (signal.IsStoreData())
                {
                    bIsSave = true;
                    break;
                }
            }
            return bIsSave;
        }

        //删除所有临时数据文件
        public override void DelAllFile()
        {
            // The algorithm's own data file is deleted before the base deletes the rest.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        //开机运行状态下，修改一个信号的保存状态，此回调调用前一定要设置算法的状态
        public override void ChangeSaveFileStatus(List<String> lstSignalSerialNumber, bool bSaveFile)
        {
            // The arguments are not read. The decision rests on the outputs' current store flags:
            // a new file is created if any output stores, otherwise the file is deleted.
            if (IsStoreData())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }
        #endregion

        #region 算法保存与读取文档信息
        /// <summary>
        /// 将算法中的信息保存到文档当中
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes FileName, FileSuffix, the group counter, one YBDataParam node and six
            // SignalDeal nodes in slot order, then the base content. LoadDHAlgorithm matches the
            // SignalDeal nodes by position.
            XmlElement subNode = null;
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, XML_GROUPCOUNT, m_GroupCount);
            subNode =
                node.OwnerDocument.CreateElement("YBDataParam");
            m_Param.SaveParam(subNode);
            node.AppendChild(subNode);
            foreach (YBDataSignalDeal item in m_lstSourceSignalDeal)
            {
                subNode =
                    node.OwnerDocument.CreateElement("SignalDeal");
                item.SaveParam(subNode);
                node.AppendChild(subNode);
            }
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 将xml文档中的算法信息读取出来
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public override void LoadDHAlgorithm(XmlNode node,
            string strDirectory, bool bNew, bool bOnLine)
        {
            // The shared counter is only raised. A saved 5 with a current 3 sets it to 5, while a
            // saved 2 leaves it at 3.
            int nTmpGroupIndex = 0;
            XmlNode subNode = null;
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, XML_GROUPCOUNT, ref nTmpGroupIndex);
            if (nTmpGroupIndex > m_GroupCount)
            {
                m_GroupCount = nTmpGroupIndex;
            }

            subNode = node.SelectSingleNode("YBDataParam");
            if (subNode != null)
            {
                m_Param.LoadParam(subNode);
            }
            XmlNodeList list = node.SelectNodes("SignalDeal");
            // Slots are restored only when there are exactly six SignalDeal nodes, and the nth
            // node goes to the nth slot. Otherwise the deals keep their current state.
            if (list != null && list.Count == InputSignalCount)
            {
                int index = 0;
                for (int i = 0; i < 6; i++)
                {
                    m_lstSourceSignalDeal[index].SetNode(list[i]);
                    index++;
                }
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 将儿时信号使能的算法克隆到目标算法中去
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        public override DHAlgorithm Clone(Group cloneParentGroup,
            PassParam passparam, string strDirectory, bool bNew)
        {
            // After the base clone, the clone receives copies of the deals and parameters and this
            // instance's file name and suffix. Its buffers are then prepared without clearing file
            // data, and its file is opened or created in strDirectory.
            YBDataAlgorithm algm =
                (YBDataAlgorithm)base.Clone(cloneParentGroup,
                passparam, strDirectory, bNew);

            m_GroupCount--;//Clone加一进行修正

            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                algm.m_lstSourceSignalDeal[i]
                    = this.m_lstSourceSignalDeal[i].Clone();
            }

            algm.m_Param = this.m_Param.Clone();

            algm.m_FileName = this.m_FileName;
            algm.m_FileSuffix = this.m_FileSuffix;

            algm.PrepareAlgModule(false, true);
            algm.CreateOrOpenFile(strDirectory, bNew);
            return algm;
        }
        #endregion

        /// <summary>
        /// 停止仪器运行
        /// </summary>
        public override void StopSample()
        {
            // The saving instance rewrites its header with flag 1 and fixes the file length. The
            // temp buffer is emptied, so the next run reallocates it.
            YBDataAlgorithm algm = GetSaveDataAlgorithm(false)
                as YBDataAlgorithm;
            if (algm != null)
            {
                algm.SaveFileHeader(1);
                algm.m_DataOperator.ModifyFileLength();
            }
            m_lstTmpBuffer = new float[0];
            base.StopSample();
        }

        #region 格式化数据文件
        /// <summary>
        /// The algorithm writes through a single data operator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }
        
        /// <summary>
        /// Writes FileHeadInfo at offset 0, declaring one signal header of output 0's header size,
        /// followed immediately by output 0's header. Output 0 must exist. The flag is 0 when the
        /// file is created and 1 at stop.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null) return;
            YBDataSignal signal = DesSignals[0] as YBDataSignal;
            byte[] buffer = null;
            FileHeadInfo header = new FileHeadInfo();
            header.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()),
                bCorectSaveFlag);
            buffer = ObjectBytesMutualConvert.ObjectToBytes(header);
            m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);
            byte[] temp =
                    ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            m_DataOperator.WriteHeadData(buffer.Length, temp, 0, temp.Length);
        }

        /// <summary>
        /// Reads FileHeadInfo from offset 0 and returns silently on a short read or a bad flag. It
        /// then reads one signal header at GetHeadInfoSize and gives every output its own clone of
        /// it.
        /// </summary>
        private void ReadFileHeader()
        {
            if (DesSignals == null) return;
            if (DesSignals.Count == 0)
            {
                return;
            }

            byte[] buffer = null;
            FileHeadInfo header = new FileHeadInfo();
            int nStructSize = Marshal.SizeOf(typeof(FileHeadInfo));
            if (buffer == null || buffer.Length < nStructSize)
            {
                buffer = new byte[nStructSize];
            }
            int temp = m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);
            if (temp != buffer.Length)
            {
                return;
            }
            header = ObjectBytesMutualConvert.BytesToObject(buffer, 0,
                buffer.Length, header.GetType()) as FileHeadInfo;
            if (header == null || !header.IsFlagCorrect())
            {
                return;
            }

            byte[] temp1 =
                new byte[header.GetSignalHeaderSize()];
            temp =
                m_DataOperator.ReadHeadData(temp1, header.GetHeadInfoSize(),
                temp1.Length);
            if (temp != temp1.Length)
            {
                return;
            }
            SignalHeader tmpHeader = (SignalHeader)
                ObjectBytesMutualConvert.BytesToObject(temp1, 0, temp1.Length,
                DesSignals[0].GetHeaderType());
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetHeader(tmpHeader.Clone());
            }
        }

        /// <summary>
        /// The overlap buffers are always reset first; stored file data is cleared only when
        /// requested.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData,
            bool bResetSignal)
        {
            ResetOverlapBlockData();
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        #region 新内存数据块存储数据处理
        /// <summary>
        /// Each slot's buffer gets the current analysis block size, with 0 for the other two
        /// arguments, and is then reset.
        /// </summary>
        private void ResetOverlapBlockData()
        {
            for (int i = 0; i < m_lstSourceSignalDeal.Length; i++)
            {
                YBDataSignalDeal deal = m_lstSourceSignalDeal[i];
                OverlapBlockData blockData = deal.m_BlockData;
                blockData.SetWrapInfo(GetAnalysisBlockSize(),
                    0, 0);
                blockData.ReSet();
            }
        }

        /// <summary>
        /// Before sampling, the overlap buffers are reset and the saving instance opens fast saving
        /// with the byte count to map.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            ResetOverlapBlockData();

            YBDataAlgorithm algm = this.GetSaveDataAlgorithm(false) as YBDataAlgorithm;
            if (algm != null)
            {
                algm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }
        #endregion 

        /// <summary>
        /// 创建或者打开数据文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Skipped while online or when there are no outputs.
            if (m_IsOnLineStatus) return;

            if (DesSignals == null) return;

            if (DesSignals.Count == 0)
            {
                return;
            }
            // The data operator is configured and attached to every output even when nothing is
            // stored; the file itself is opened only if some output stores data.
            m_DataOperator.SetParam(m_SampleDataCollect, 4,
                GetInstantBlockSize(), GetSampleFreq(), 9, 0);
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetDataOperator(m_DataOperator);
            }

            if (IsStoreData())
            {
                m_DataOperator.OpenFile(strDir, m_FileName,
                    m_FileSuffix, bCreate, true, true);
                // A new file gets a fresh header with flag 0, while an existing one has its header
                // read back into the outputs.
                if (bCreate)
                {
                    SaveFileHeader(0);
                }
                else
                {
                    ReadFileHeader();
                }
            }
        }
        #endregion
    }
}
