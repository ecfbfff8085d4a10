/*
 * Turns three synchronized input signals into up to nine derived output signals (E1, E2, E3, Qmax,
 * Qmin, Qr, Qx, Qy, Angle) by way of the RemainStress routines. Inputs are kept by index in
 * m_dicIndexSignal, filled through LinkSourceSignal and ChangeSourceSignal. The option setters add
 * or remove output signals of each data type. On each data change, UpdateDataSource reads every
 * synchronized block from the inputs in key order and has CalRemainStressData compute one result
 * per sample. Each result then goes into one shared file as a 36-byte record and into the buffer
 * of each output. Parameters live in m_Param, where CalAB recomputes A and B during preparation
 * unless they are flagged as known.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using System.Diagnostics;
using ObdeVio;
using System.Windows.Forms;


namespace Algorithm
{
    /// <summary>
    /// One instance owns a single data operator for all of its outputs, and each output reads its
    /// own column from the shared result records by its m_DataType.
    /// </summary>
    public class RemainStressAlgorithm : DHAlgorithm
    {
        public const string XML_DICTSIGNAL = "DictSignal";
        public const string XML_DICT_INDEX = "Index";
        public const string XML_DICT_SERIALNUM = "SerialNumber";
        public const string XML_DICT_SITYPE = "SignalType";
        /// <summary>
        /// Exactly this many entries must be in m_dicIndexSignal before UpdateDataSource computes
        /// anything.
        /// </summary>
        const int m_SourceCount = 3;
        /// <summary>
        /// One channel per data type 0 through 8; CreateOrOpenFile passes this count to the data
        /// operator.
        /// </summary>
        public const int m_ChannelsCount = 9;
        /// <summary>
        /// The constructor adds these to m_ExistSignalTypes; CreateSignal only handles the same
        /// type.
        /// </summary>
        public static int[] SupportSignalType = new int[] { (int)DHSignalType.ST_REMAINSTRESS };

        public RemainStressOption m_Option; //应力选项
        public RemainStressParam m_Param; //计算参数
        /// <summary>
        /// Static, so every instance shares it. The constructor increments it and Clone decrements
        /// it, and GetSignalName appends its current value to each new output name.
        /// </summary>
        static int m_GroupCount = 0;
        /// <summary>
        /// Key is the input position used to order channels in UpdateDataSource, so keys 0, 1 and 2
        /// feed E0, E45 and E90 in that order.
        /// </summary>
        public Dictionary<int, Signal> m_dicIndexSignal;//存放输入信号；其中int为编号，
        /// <summary>
        /// m_temser, m_temindex and m_temsignaltype are parallel lists. LoadDHAlgorithm fills them
        /// from the saved DictSignal nodes, and the two RepalceSourceSignal methods resolve them
        /// into m_dicIndexSignal and then clear them.
        /// </summary>
        private List<string> m_temser;//临时变量，存放信号序列号
        private List<int> m_temindex;//临时变量，存放编号
        private List<int> m_temsignaltype;//临时变量，存放信号类型编号
        /// <summary>
        /// Reused per output in SaveDataToBuffer and grown only when a block is larger; StopSample
        /// shrinks it back to an empty array.
        /// </summary>
        private float[] m_lstTmpBuffer;
        public RemainStressAlgorithm()        
        {
            // A fresh GUID gives the data file a distinct name; LoadDHAlgorithm or Clone may
            // overwrite it later.
            m_FileName = System.Guid.NewGuid().ToString();
            m_AlgorithmType = PredefinedAlgorithmType.RemainStress;
            m_FileSuffix = "";
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_Option = new RemainStressOption();
            m_Param = new RemainStressParam();
            m_dicIndexSignal = new Dictionary<int, Signal>();
            m_temser = new List<string>();
            m_temindex = new List<int>();
            m_temsignaltype = new List<int>();
            m_lstTmpBuffer = new float[0];
            m_GroupCount++;
        }

        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        
        private string GetSignalName(int signalType)
        {
            // For example, with a type name "RS" and a counter of 2 this yields "RS2", and
            // CreateRemainStressSignal adds "_Qmax" to that.
            return m_AlgorithmQuery.GetSignalTypeName(signalType) + m_GroupCount.ToString();
        }
        
        private string SignalType(int type)
        {
            // Codes follow the data type numbering used by GetUnit and SaveDataToBuffer; anything
            // outside 0 to 8 gives an empty suffix.
            switch (type)
            {
                case 0:
                    return "E1";
                case 1:
                    return "E2";
                case 2:
                    return "E3";
                case 3:
                    return "Qmax";
                case 4:
                    return "Qmin";
                case 5:
                    return "Qr";
                case 6:
                    return "Qx";
                case 7:
                    return "Qy";
                case 8:
                    return "Angle";
                default:
                    return "";
            }
        }//将数字类型型号转为文字类型

       
        private string GetUnit(int dataType)
        {
            // Types 0–2 are strains, 3–7 stresses and 8 the angle; an unknown type falls back to
            // the strain unit rather than failing.
            switch (dataType)
            {
                case 0:
                case 1:
                case 2:
                    return "με";
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    return "MPa";
                case 8:
                    return "°";
                default:
                    return "με";
            }
        }//根据类型接得信号单位


        private RemainStressSignal GetSignalByDataType(int dataType)
        {
            // Returns the first output whose attribute m_DataType matches, or null. Callers treat
            // null as "not yet created", so this lookup keeps at most one output per data type
            // when going through LinkSourceSignal and ChangeDesSignalbyType.
            RemainStressSignal signal = null;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                RemainStressSignal rs_signal = DesSignals[i] as RemainStressSignal;
                // Outputs of another class or without a RemainStressAttri are skipped instead of
                // throwing.
                if (rs_signal == null)
                    continue;
                RemainStressAttri attri = rs_signal.GetRemainStressAttri();
                if (attri == null)
                    continue;
                int nType = attri.m_DataType;
                if (nType == dataType)
                {
                    signal = rs_signal;
                    break;
                }
            }
            return signal;
        }//根据信号类型判断输出信号中是否含有此类型的输出信号

        //根据条件判断三路输入信号计算输出信号有效性
        private void SetValidValue()
        {
            // 0 is kept only when exactly three inputs exist and all are valid. Any invalid input
            // gives 3, but the count check runs afterwards and wins: two valid inputs give 2, and
            // two inputs with one invalid also give 2.
            int validvalue = 0;
            for (int i = 0; i < SourceSignals.Count; i++)
            {
                if (!SourceSignals[i].IsSignalValid())
                {
                    validvalue = 3;
                    break;
                }
            }
            if (SourceSignals.Count != 3)
                validvalue = 2;

            // Every output gets the same flag, because each one depends on all three inputs.
            for (int j = 0; j < DesSignals.Count; j++)
            {
                DesSignals[j].SetValid(validvalue);
            }
            
        }

      
        private Signal CreateRemainStressSignal(Signal inputSignal,int dataType)
        {
            // The name is built from the new signal's own type plus the data type suffix, e.g.
            // "<type name><counter>_E1" for dataType 0.
            RemainStressSignal des = new RemainStressSignal();
            string name = GetSignalName(des.GetSignalType()) + "_" + SignalType(dataType);
            des.ChangeSignalName(name);
            // The data type is stored on the attribute before anything else, so
            // GetSignalByDataType and SaveDataToBuffer can identify this output.
            des.GetRemainStressAttri().m_DataType = dataType;
            // CreateSignal passes null here, in which case the new signal is not initialised from
            // any template.
            if (inputSignal != null)
                des.InitSignal(inputSignal);
            // SetUnit comes after InitSignal, so any unit InitSignal may take from the input is
            // replaced by the one for this data type.
            string temUnit = GetUnit(dataType);
            des.SetUnit(temUnit);
            // InitAttriAndHeader also attaches the object returned by m_Param.Clone() to the
            // signal's attribute.
            InitAttriAndHeader(des);
            InitSignal(des);
            AddDesSignal(des);
            // Validity is recomputed after the output is added, so the new output gets the same
            // flag as the others.
            SetValidValue();
            return des;
        }//创建输出信号


        public List<Signal> LinkSourceSignal(Signal sourcesignal,int nIndex)//连接输入信号，根据输入信号的参数创建计算参数，输出信号的类型依次为应力值1，2，3，最大主应力，最小主应力，主应力角；主、次应力；剪应力，
        {
            // A null input leaves inputs and outputs untouched and just returns the current
            // outputs.
            if (sourcesignal == null)
            {
                return DesSignals;
            }
            // All previous inputs and index entries are dropped, so after this call
            // m_dicIndexSignal holds only nIndex. UpdateDataSource then does nothing until
            // ChangeSourceSignal fills the other two indices.
            DeleteAllSourceSignal();
            m_dicIndexSignal.Clear();
            m_dicIndexSignal[nIndex] = sourcesignal;
            AddSourceSignal(sourcesignal);
    
            // Each enabled option creates its output only if none of that data type exists yet.
            // New outputs are appended in the order E1, E2, E3, Qmax, Qmin, Qr, Qx, Qy, Angle and
            // take the linked input as their template.
            if (m_Option.m_E1)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.E1);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.E1);
                }
            }
            if (m_Option.m_E2)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.E2);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.E2);
                }
            }
            if (m_Option.m_E3)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.E3);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.E3);
                }
            }
            if (m_Option.m_Qmax)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.Qmax);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.Qmax);
                }
            }
            if (m_Option.m_Qmin)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.Qmin);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.Qmin);
                }
            }
            if (m_Option.m_Qr)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.Qr);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.Qr);
                }
            }
            if (m_Option.m_Qx)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.Qx);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.Qx);
                }
            }
            if (m_Option.m_Qy)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.Qy);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.Qy);
                }
            }
            if (m_Option.m_Angle)
            {
                RemainStressSignal rsSignal = GetSignalByDataType((int)REMAINSTRESS_DATATYPE.Angle);
                if (rsSignal == null)
                {
                    rsSignal = (RemainStressSignal)CreateRemainStressSignal(sourcesignal, (int)REMAINSTRESS_DATATYPE.Angle);
                }
            }
            // At this point only one input is linked, so this sets every output to 2.
            SetValidValue();
            // Clears stored result data and recomputes Posion and A/B through the override below.
            PrepareAlgModule(true, true);
            // Offline, the file is created anew; online, CreateOrOpenFile would return at once
            // anyway.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(LifeSignalStatus.LSS_CREATE);
            }
            return m_DesSignals;
        }

        
        public override Signal CreateSignal(int _type)
        {
            if (_type == (int)DHSignalType.ST_REMAINSTRESS)
            {
                // Always yields an E1 output (data type 0) that has no input template.
                return CreateRemainStressSignal(null, 0);
            }
            return null;
        }

        
        private void ChangeDesSignalbyType(int dataType, bool bSelect)
        {
            // Existing output of this type, or null; the branches below use it to avoid duplicates
            // and to know what to delete.
            RemainStressSignal res = GetSignalByDataType(dataType);
            if (bSelect)
            {
                if (res == null)
                {
                    Signal inputSignal = null;
                    // The first existing output, not an input, serves as the template for the new
                    // one; with no outputs the new signal gets no template.
                    if (DesSignals.Count > 0)
                        inputSignal = DesSignals[0];
                    CreateRemainStressSignal(inputSignal, dataType);
                    // The file is (re)opened only if at least one output stores data, so that the
                    // new output gets its data operator and header.
                    if (IsStoreData())
                    {
                        CreateOrOpenFile(m_AlgDir, true);
                    }
                }
            }
            else
            {
                if (res != null)
                    DelDesSignal(res);

                // After a removal, the shared file is deleted once no remaining output stores
                // data.
                if (!IsStoreData())
                {
                    m_DataOperator.DelFile();
                }
            }
            // Runs on both select and deselect and clears previously computed data, so results
            // must be recalculated after any option change.
            PrepareAlgModule(true, true);
        }

       
        #region 算法参数设置和获取
        public void ChangeSourceSignal(Signal signal,int nIndex)
        {
            // An existing signal at this index is detached first, so each index maps to at most
            // one input.
            if (m_dicIndexSignal.ContainsKey(nIndex))
            {
                Signal signalT = m_dicIndexSignal[nIndex];
                DeleteSourceSignal(signalT);
                m_dicIndexSignal.Remove(nIndex);//更新友谊列表中输入信号
            }
            // A null signal only removes the index. A and B are recomputed only when a signal is
            // added, because GetPosion needs three inputs carrying Posion.
            if (signal != null)
            {
                AddSourceSignal(signal);
                m_dicIndexSignal[nIndex] = signal;
                CalAB();
            }
            // Runs in both cases so outputs reflect the new input count.
            SetValidValue();
        }


        protected override void InitAttriAndHeader(Signal signal)
        {
            base.InitAttriAndHeader(signal);
            RemainStressSignal reg = signal as RemainStressSignal;
            if (reg == null)
                return;
            // Each output keeps the object returned by m_Param.Clone() at creation time, taken
            // from the parameters current at that moment.
            reg.GetRemainStressAttri().m_Param = m_Param.Clone();
        }


        public override bool RepalceSourceSignalAfterOpenRun(ILookupSignal ifind)
        {
            base.RepalceSourceSignalAfterOpenRun(ifind);
            // Entries whose serial number and type cannot be found are skipped, so the dictionary
            // may end with fewer than three inputs and UpdateDataSource then stays idle.
            for (int i = 0; i < m_temser.Count; i++)
            {
                Signal sos = ifind.FindSignal(m_temsignaltype[i], m_temser[i]);
                if (sos != null)
                {
                    m_dicIndexSignal[m_temindex[i]] = sos;
                }
            }
            // Clearing the pending lists makes a second call a no-op for the dictionary.
            m_temser.Clear();
            m_temsignaltype.Clear();
            m_temindex.Clear();
            SetValidValue();
            return true;
        }//导入工程后替换输入信号

        public override bool RepalceSourceSignalAfterCloneOtherRun(ILookupSignal iFind, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            bool res = base.RepalceSourceSignalAfterCloneOtherRun(iFind, sourceTimeAnalysis, desTimeAnalysis);
            for (int i = 0; i < m_temser.Count; i++)
            {
                // Same resolution as after opening, but through Signal.FindSignal with the source
                // and destination time-analysis contexts.
                Signal sos = Signal.FindSignal(m_temsignaltype[i], m_temser[i], iFind, sourceTimeAnalysis, desTimeAnalysis);
                if (sos != null)
                {
                    m_dicIndexSignal[m_temindex[i]] = sos;
                }
            }
            m_temser.Clear();
            m_temsignaltype.Clear();
            m_temindex.Clear();
            SetValidValue();
            return res;
        }//导入工程，适用于其他分析界面，替换输入信号

        /// <summary>
        /// 关闭文件时，回调对象释放已经加载的文件。
        /// </summary>
        public override void CloseFile()
        {
            // The base cleanup runs before this class's own data operator is closed.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }
        #region 同步采样参数的值

        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            // Keys and serial numbers are collected first so the dictionary is not changed while
            // it is being enumerated.
            List<string> tempSerials = new List<string>();
            List<int> indexs = new List<int>();
            foreach (KeyValuePair<int, Signal> value in m_dicIndexSignal)
            {
                indexs.Add(value.Key);
                tempSerials.Add(value.Value.GetSerialNumber());
            }
            for (int i = 0; i < indexs.Count; i++)
            {
                // Only inputs whose serial number appears in the mapping are replaced; others keep
                // their current signal.
                if (dictionary.ContainsKey(tempSerials[i]))
                {
                    m_dicIndexSignal[indexs[i]] = dictionary[tempSerials[i]];
                }
            }
            // The base class replaces its own source list after the index map, and validity is
            // recomputed last.
            base.ReplaceSourceSignalAfterClone(dictionary);
            SetValidValue();
        }//导入工程　替换输入信号

        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals,
            ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            SetValidValue();
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try
            {
                // The guards stop processing unless inputs exist, are on, share one sample
                // frequency, and exactly three are indexed.
                if (IsExistSourceSignal() == false)
                    return;
                if (!IsExistStatusOn())
                    return;
                if (!IsAllSourceSignalFreqSame())
                    return;
                if (m_dicIndexSignal.Count != m_SourceCount)
                    return;

                bool bLooackedTimeFlag;
                int nInstanceIndex;
                // Returns the synchronized block positions of all inputs; nInstanceIndex and
                // bLooackedTimeFlag are filled as out values.
                List<DATAPOS> m_SyncDataPos = m_ProcessData.GetSyncPos(SourceSignals, out nInstanceIndex, out bLooackedTimeFlag);
                if (m_SyncDataPos == null)
                    return;
                if (m_SyncDataPos.Count == 0)
                    return;
                // Total count per channel is the end of the last block; e.g. a last block starting
                // at 1000 with 200 samples gives 1200.
                long m_PerChnCount = m_SyncDataPos[m_SyncDataPos.Count - 1].nTotalDataPos + m_SyncDataPos[m_SyncDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstanceIndex, m_PerChnCount);

                bool bCalculated = false;
                for (int i = 0; i < m_SyncDataPos.Count; i++)
                {
                    long nStartPos = m_SyncDataPos[i].nTotalDataPos;
                    long nDataCount = m_SyncDataPos[i].nPerDataCount;
                    float[][] datas = new float[m_SourceCount][];

                    long nFirstSize = 0;
                    bool isSaveData = true;
                    // Inputs are ordered by key, not by SourceSignals order; keys 2, 0, 1 are read
                    // as 0, 1, 2, which sets which input becomes E0, E45 and E90.
                    List<Signal> orderedSignals = m_dicIndexSignal.OrderBy(kv => kv.Key).Select(kv => kv.Value).ToList();
                    for (int j = 0; j < orderedSignals.Count; j++)
                    {
                        Signal sourceSignal = orderedSignals[j];

                        float[] tmpBuffer = null;
                        float[] tmpBuffer2 = null;
                        long m_CoreTerminalSize = sourceSignal.ReadSerialDataFromBuffer(nInstanceIndex, nStartPos, nDataCount, ref tmpBuffer, ref tmpBuffer2, false);
                        if (j == 0)
                            nFirstSize = m_CoreTerminalSize;
                        // A block is computed only if every input returns exactly nDataCount
                        // samples. For example, with nDataCount 500, a second input returning 480
                        // skips the whole block and no output is written for that range.
                        if (nFirstSize != m_CoreTerminalSize || m_CoreTerminalSize != nDataCount)
                        {
                            isSaveData = false;
                            break;
                        }
                        datas[j] = SignalHelper.ConvertData(sourceSignal, tmpBuffer);
                    }
                    if (isSaveData == false)
                    {
                        continue;
                    }
                    // Set before the result checks, so outputs are notified even when calculation
                    // of this block yields no usable result.
                    bCalculated = true;
                    List<REMAINSTRESS_RESULT> ress = CalRemainStressData(datas);
                    if (ress == null)
                    {
                        continue;
                    }
                    // CalRemainStressData returns one result per sample. A count mismatch,
                    // including the empty list it gives for bad input, skips both file and buffer
                    // saving.
                    if (ress.Count != nDataCount)
                    {
                        continue;
                    }
                    // Returns the end position of the block, or what SaveData reports when
                    // storing; online, that value becomes the count passed to SetCount.
                    long nCount = SaveDataToFile(nInstanceIndex, nStartPos, nDataCount, ress);
                    SaveDataToBuffer(ress, nInstanceIndex, nStartPos, (int)nDataCount);
                    if (m_IsOnLineStatus)
                    {
                        SetCount(nCount);
                    }
                }

                // Outputs are notified once after all blocks, not per block.
                if (bCalculated)
                {
                    for (int s = 0; s < m_DesSignals.Count; s++)
                    {
                        m_DesSignals[s].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }           
        }


        private void SaveDataToBuffer(List<REMAINSTRESS_RESULT> lstResult, int nInstantIndex, long _pos, int nDataCount)
        {
            if (lstResult == null || lstResult.Count == 0)
            {
                return;
            }
            // The buffer only grows; a larger buffer from an earlier block is reused, and only its
            // first nDataCount values are filled and passed on.
            if (m_lstTmpBuffer == null || m_lstTmpBuffer.Length < nDataCount)
            {
                m_lstTmpBuffer = new float[nDataCount];
            }
            for (int k = 0; k < m_DesSignals.Count; k++)
            {
                // Each output takes the one field of the result matching its data type, e.g. data
                // type 3 copies Qmax for every sample.
                RemainStressSignal rsSignal = m_DesSignals[k] as RemainStressSignal;
                int dataType = rsSignal.GetRemainStressAttri().m_DataType;
                switch (dataType)
                {
                    case 0:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].E1;
                        }
                        break;
                    case 1:
                        for (int j = 0; j < nDataCount; j++)
                        {
                            m_lstTmpBuffer[j] = lstResult[j].E2;
                        }
                        break;
                    case 2:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].E3;
                        }
                        break;
                    case 3:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].Qmax;
                        }
                        break;
                    case 4:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].Qmin;
                        }
                        break;
                    case 5:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].Qr;
                        }
                        break;
                    case 6:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].Qx;
                        }
                        break;
                    case 7:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].Qy;
                        }
                        break;
                    case 8:
                        for (int i = 0; i < nDataCount; i++)
                        {
                            m_lstTmpBuffer[i] = lstResult[i].Angle;
                        }
                        break;                        
                    default:
                        break;
                }
                // The column is stored in the output's buffer before jump data are picked from
                // that same column.
                rsSignal.SaveSerialDataToBuffer(nInstantIndex, _pos, nDataCount, m_lstTmpBuffer, 0,false);
                
                //脉冲数据
                JUMPDATA[] jumpdata = rsSignal.GetJumpData().PickJumpData(nInstantIndex, _pos, nDataCount, m_lstTmpBuffer, 0, rsSignal.GetSampleFreq());
                if (jumpdata.Length > 0)
                {
                    rsSignal.SaveJumpDataToBuffer(jumpdata);
                    // Jump data are always kept in the signal buffer but written to file only when
                    // some output stores data, at this output's save index.
                    if (IsStoreData())
                    {
                        int nSaveDataIndex = rsSignal.GetSaveDataIndex();
                        SaveJumpData(jumpdata, nSaveDataIndex);
                    }
                }
            }
        }


        private long SaveDataToFile(int instanceIndex, long startPos, long dataCount, List<REMAINSTRESS_RESULT> lstResult)
        {
            // When nothing is stored, the returned position is simply startPos + dataCount.
            long endPos = startPos + dataCount;
            if (IsStoreData())
            {
                // Each result is packed as 36 bytes at offset i * 36; for 100 samples that is 3600
                // bytes. m_TmpData grows when needed and is reused otherwise.
                int nResultLen = (int)dataCount * 36;
                if (m_TmpData == null || m_TmpData.Length < nResultLen)
                    m_TmpData = new byte[dataCount * 36];
                int resultSize = Marshal.SizeOf(typeof(REMAINSTRESS_RESULT));
                // One unmanaged block of the struct's marshalled size is reused for every sample
                // and freed after the loop.
                IntPtr ptr = Marshal.AllocHGlobal(resultSize);
                for (int i = 0; i < dataCount; i++)
                {
                    Marshal.StructureToPtr(lstResult[i], ptr, false);
                    Marshal.Copy(ptr, m_TmpData, i * 36, 36);
                }
                Marshal.FreeHGlobal(ptr);
                // The whole block is written at once through the algorithm chosen by SaveData.
                endPos = SaveData(instanceIndex, startPos, (int)dataCount, m_TmpData);
            }
            return endPos;
        }


        private List<REMAINSTRESS_RESULT> CalRemainStressData(float[][] datas)
        {
            List<REMAINSTRESS_RESULT> results = new List<REMAINSTRESS_RESULT>();
            // Anything other than exactly three channels gives an empty list, which
            // UpdateDataSource then rejects by count.
            if (datas == null || datas.Length != 3)
            {
                return results;
            }
            List<REMAINSTRESS_DATA> rsdatas = new List<REMAINSTRESS_DATA>();
            float[] data0 = datas[0];
            float[] data1 = datas[1];
            float[] data2 = datas[2];
            // The first channel sets the sample count; the read check in UpdateDataSource ensures
            // all three arrays have that length.
            int length = data0.Length;

            for (int i = 0; i < length; ++i)
            {
                REMAINSTRESS_DATA result = new REMAINSTRESS_DATA();
                // Every sample carries the same A, B, elasticity and plastic strain; only the
                // three channel values differ.
                result.A = m_Param.GetA();
                result.B = m_Param.GetB();
                result.E = (float)m_Param.m_Elasticity;
                result.S0 = m_Param.m_PlasticStrain;
                // Channels are mapped by their position in the array: the first is the 0° gauge,
                // the second 45° and the third 90°. This follows the order of the dictionary keys,
                // not SourceSignals.
                result.E0 = data0[i];
                result.E45 = data1[i];
                result.E90 = data2[i];
                rsdatas.Add(result);
            }
            
            // Fills results from the per-sample inputs; when m_bModify is set, CorrectRemainStress
            // then adjusts them using m_Distance, m_CoorX and m_CoorY.
            RemainStress.CalcRemainStress(rsdatas, ref results);
            if (m_Param.m_bModify)
            {
                RemainStress.CorrectRemainStress(rsdatas, m_Param.m_Distance, m_Param.m_CoorX,
                    m_Param.m_CoorY, ref results);
            }

            return results;
        }//应力值计算

        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {
            // Data go through the m_DataOperator of the algorithm returned by
            // GetSaveDataAlgorithm(false); 0 is returned when that is not a RemainStressAlgorithm.
            RemainStressAlgorithm rsAlg = GetSaveDataAlgorithm(false) as RemainStressAlgorithm;
            if (rsAlg == null)
            {
                return 0;
            }
            return rsAlg.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        public void SaveJumpData(JUMPDATA[] lstjumpdata, int nSaveIndex)
        {
            // Same routing as SaveData; when there is no such algorithm, the jump data are dropped
            // without error.
            RemainStressAlgorithm rsAlg = GetSaveDataAlgorithm(false) as RemainStressAlgorithm;
            if (rsAlg != null)
            {
                rsAlg.m_DataOperator.SaveJumpData(lstjumpdata, nSaveIndex);
            }
        }

        private bool GetPosion(out double posion)
        {
            // Succeeds only with exactly three inputs that each report a "Posion" parameter, and
            // yields their mean; e.g. 0.30, 0.30 and 0.27 give 0.29.
            if (SourceSignals.Count != 3)
            {
                posion = 0.0;
                return false;
            }
            List<double> posions = new List<double>();
            for (int i = 0; i < SourceSignals.Count; ++i)
            {
                Signal sourceSignal = SourceSignals[i];
                if (sourceSignal == null) continue;
                object val;
                if (sourceSignal.GetParamValue("Posion", null, out val)) posions.Add((double)val);
            }
            if (posions.Count != 3)
            {
                posion = 0.0;
                return false;
            }
            posion = posions.Average();
            return true;
        }

        /// <summary>
        /// Same rule as GetPosion for the "Elasticity" parameter: three inputs, three values, mean
        /// as result.
        /// </summary>
        private bool GetElasticity(out double elasticity)
        {
            if (SourceSignals.Count != 3)
            {
                elasticity = 0.0;
                return false;
            }
            List<double> elasticities = new List<double>();
            for (int i = 0; i < SourceSignals.Count; ++i)
            {
                Signal sourceSignal = SourceSignals[i];
                if (sourceSignal == null) continue;
                object val;
                if (sourceSignal.GetParamValue("Elasticity", null, out val)) elasticities.Add((double)val);
            }
            if (elasticities.Count != 3)
            {
                elasticity = 0.0;
                return false;
            }
            elasticity = elasticities.Average();
            return true;
        }

        private void SetPosion()
        {
            // m_Param.m_Posion keeps its previous value when the inputs cannot supply three
            // values.
            double dpos;
            bool suc = GetPosion(out dpos);
            if (suc) m_Param.m_Posion = dpos;
        }

        private void SetElasticity()
        {
            double dpic;
            bool suc = GetElasticity(out dpic);
            if (suc) m_Param.m_Elasticity = dpic;
        }

        private void CalAB()
        {
            // With known coefficients, A and B keep whatever SetA and SetB stored, and nothing
            // here overwrites them.
            if (m_Param.m_bCoiefKnown)
            {
                return;
            }
            double posion;
            // Posion is read from the inputs directly rather than from m_Param, so A and B stay
            // unchanged unless all three inputs supply it.
            bool suc = GetPosion(out posion);
            if (!suc)
            {
                return;
            }
            // Geometry comes from m_Param, and RemainStress.CalcAandB writes the two coefficients
            // back into A and B.
            REMAINSTRESS_PARAMS rp = new REMAINSTRESS_PARAMS();
            rp.Mu = (float)posion;
            rp.R = m_Param.m_Radius;
            rp.r1 = m_Param.m_NearDistance1;
            rp.r2 = m_Param.m_FarDistance2;
            rp.W = m_Param.m_HalfWidthb;
            rp.L = m_Param.m_Length1;
            float a = 0.0f, b = 0.0f;
            RemainStress.CalcAandB(rp, ref a, ref b);
            m_Param.SetA(a);
            m_Param.SetB(b);
        }


        public float GetPlasticStrain()
        {
            return m_Param.m_PlasticStrain;
        }

        /// <summary>
        /// Each setter below writes one field of m_Param and then calls AllParamSignalFileReset;
        /// the getters read the same fields without side effects.
        /// </summary>
        public void SetPlasticStrain(float val)
        {
            m_Param.m_PlasticStrain = val;
            AllParamSignalFileReset();
        }

        public double GetElasticity()
        {
            return m_Param.m_Elasticity;
        }

        public void SetElasticity(double val)
        {
            m_Param.m_Elasticity = val;
            AllParamSignalFileReset();
        }

        public float GetDistance()
        {
            return m_Param.m_Distance;
        }

        public void SetDistance(float val)
        {
            m_Param.m_Distance = val;
            AllParamSignalFileReset();
        }

        public bool GetCoiefKnown()
        {
            return m_Param.m_bCoiefKnown;
        }

        public void SetCoiefKnown(bool bKnown)
        {
            m_Param.m_bCoiefKnown = bKnown;
            AllParamSignalFileReset();
        }

        public float GetRadius()
        {
            return m_Param.m_Radius;
        }

        public void SetRadius(float val)
        {
            m_Param.m_Radius = val;
            AllParamSignalFileReset();
        }

        public float GetNearDistance1()
        {
            return m_Param.m_NearDistance1;
        }

        public void SetNearDistance1(float val)
        {
            m_Param.m_NearDistance1 = val;
            AllParamSignalFileReset();
        }

        public float GetFarDistance2()
        {
            return m_Param.m_FarDistance2;
        }

        public void SetFarDistance2(float val)
        {
            m_Param.m_FarDistance2 = val;
            AllParamSignalFileReset();
        }

        public float GetHalfWidthb()
        {
            return m_Param.m_HalfWidthb;
        }

        public void SetHalfWidthb(float val)
        {
            m_Param.m_HalfWidthb = val;
            AllParamSignalFileReset();
        }

        public float GetLength1()
        {
            return m_Param.m_Length1;
        }

        public void SetLength1(float val)
        {
            m_Param.m_Length1 = val;
            AllParamSignalFileReset();
        }

        public float GetA()
        {
            return m_Param.GetA();
        }

        /// <summary>
        /// Manual A and B only survive the next preparation when m_bCoiefKnown is set, since CalAB
        /// otherwise recomputes them.
        /// </summary>
        public void SetA(float a)
        {
            m_Param.SetA(a);
            AllParamSignalFileReset();
        }

        public float GetB()
        {
            return m_Param.GetB();
        }

        public void SetB(float b)
        {
            m_Param.SetB(b);
            AllParamSignalFileReset();
        }

        public bool GetModify()
        {
            return m_Param.m_bModify;
        }

        public void SetModify(bool bModify)
        {
            m_Param.m_bModify = bModify;
            AllParamSignalFileReset();
        }

        public float GetCoorX()
        {
            return m_Param.m_CoorX;
        }

        public void SetCoorX(float val)
        {
            m_Param.m_CoorX = val;
            AllParamSignalFileReset();
        }

        public float GetCoorY()
        {
            return m_Param.m_CoorY;
        }

        public void SetCoorY(float val)
        {
            m_Param.m_CoorY = val;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Each option setter stores the flag, then adds or removes the output of that data type
        /// through ChangeDesSignalbyType, which also clears computed data.
        /// </summary>
        public void SetE1(bool bSelect)
        {
            m_Option.m_E1 = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.E1, bSelect);
        }//选择是否输出应力值1

        public void SetE2(bool bSelect)
        {
            m_Option.m_E2 = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.E2, bSelect);
        }//选择是否输出应力值2

        public void SetE3(bool bSelect)
        {
            m_Option.m_E3 = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.E3, bSelect);
        }//选择是否输出应力值3

        public void SetAngle(bool bSelect)
        {
            m_Option.m_Angle = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.Angle, bSelect);
        }//选择是否输出主应力角

        public void SetQmax(bool bSelect)
        {
            m_Option.m_Qmax = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.Qmax, bSelect);
        }//选择是否输出最大主应力

        public void SetQmin(bool bSelect)
        {
            m_Option.m_Qmin = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.Qmin, bSelect);
        }//选择是否输出最小主应力

        public void SetQx(bool bSelect)
        {
            m_Option.m_Qx = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.Qx, bSelect);
        }//选择是否输出主应力

        public void SetQy(bool bSelect)
        {
            m_Option.m_Qy = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.Qy, bSelect);
        }//选择是否输出次应力

        public void SetQr(bool bSelect)
        {
            m_Option.m_Qr = bSelect;
            ChangeDesSignalbyType((int)REMAINSTRESS_DATATYPE.Qr, bSelect);
        }//选择是否输出剪应力

        private bool IsStoreData()
        {
            // True as soon as any output stores data; the single shared file is kept while at
            // least one does.
            bool IsStoreData = false;
            foreach (Signal sg in m_DesSignals)
            {
                if (sg.IsStoreData())
                {
                    IsStoreData = true;
                    break;
                }
            }
            return IsStoreData;
        }

        public override void DelAllFile()
        {
            // The shared data file is removed before the base class deletes its own files.
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
            base.DelAllFile();
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // The listed serial numbers and flag are not used; the decision rests only on whether
            // any output currently stores data.
            if (IsStoreData())
                CreateOrOpenFile(m_AlgDir, true);
            else
                m_DataOperator.DelFile();
        }
        #endregion
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes file name, suffix, parameters and options, then one DictSignal node per input
            // holding serial number, index and signal type; LoadDHAlgorithm reads the same names.
            ExtFun.AddChild(node, "FileName", m_FileName);
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);

            XmlElement child = node.OwnerDocument.CreateElement("RemainStressParam");
            m_Param.SaveParam(child);
            node.AppendChild(child);

            child = node.OwnerDocument.CreateElement("RemainStressOption");
            m_Option.SaveParam(child);
            node.AppendChild(child);

            foreach (KeyValuePair<int, Signal> value in m_dicIndexSignal)
            {
                XmlElement n = node.OwnerDocument.CreateElement(XML_DICTSIGNAL);
                ExtFun.AddChild(n, XML_DICT_SERIALNUM, value.Value.GetSerialNumber());
                ExtFun.AddChild(n, XML_DICT_INDEX, value.Key);
                ExtFun.AddChild(n, XML_DICT_SITYPE, value.Value.GetSignalType());
                node.AppendChild(n);               
            }
            base.SaveAlgorithm(node);
        }
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Fields missing from the XML keep their current values.
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            XmlNode xn = node.SelectSingleNode("RemainStressParam");
            if (xn != null)
                m_Param.LoadParam(xn);
            xn = node.SelectSingleNode("RemainStressOption");
            if (xn != null)
                m_Option.LoadParam(xn);
            XmlNodeList nos = node.SelectNodes(XML_DICTSIGNAL);
            if (nos != null)
            {
                for (int i = 0; i < nos.Count; i++)
                {
                    // Defaults of empty serial and 0 apply when a child value is missing; entries
                    // are only queued here and turned into signals later by the
                    // RepalceSourceSignal methods.
                    string serialnumber = "";
                    int sitype = 0;
                    int index=0;
                    ExtFun.GetValue(nos[i], XML_DICT_SITYPE, ref sitype);
                    ExtFun.GetValue(nos[i], XML_DICT_INDEX, ref index);
                    ExtFun.GetValue(nos[i], XML_DICT_SERIALNUM, ref serialnumber);
                    m_temindex.Add(index);
                    m_temser.Add(serialnumber);
                    m_temsignaltype.Add(sitype);
                }
             }           
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            RemainStressAlgorithm res = (RemainStressAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The shared counter is decremented after base.Clone returns, which affects the suffix
            // of later output names.
            m_GroupCount--;
            res.m_Option = m_Option.Clone();
            res.m_Param = m_Param.Clone();
            // The clone keeps the same file name and suffix, so it opens a file of that name
            // inside strDirectory.
            res.m_FileName = m_FileName;
            res.m_FileSuffix = m_FileSuffix;
            // The clone's index map holds the same input Signal objects as this instance.
            foreach (KeyValuePair<int, Signal> value in m_dicIndexSignal)
            {
                res.m_dicIndexSignal[value.Key] = value.Value;
            }
            // Unlike LinkSourceSignal, the clone keeps existing file data (bDelFileData false) and
            // then opens or creates its file.
            res.PrepareAlgModule(false, true);
            res.CreateOrOpenFile(strDirectory, bNew);
            return res;        
        }
        #endregion

        #region 服务器运行停止

        public override void StopSample()
        {
            // The header is rewritten with flag 1 and the file length adjusted on the algorithm
            // returned by GetSaveDataAlgorithm(false), before the base stop runs.
            RemainStressAlgorithm rsAlg = GetSaveDataAlgorithm(false) as RemainStressAlgorithm;
            if (rsAlg != null)
            {
                rsAlg.SaveFileHeader(1);
                rsAlg.m_DataOperator.ModifyFileLength();
            }
            // Dropping the reusable buffer releases its memory between samplings.
            m_lstTmpBuffer = new float[0];
            base.StopSample();
        }

        public override int GetFileOperatorCount()
        {
            // One data operator holds all nine channels for every output.
            return 1;
        }

        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null)
                return;
            // The header of the first output is written for the whole file, so this needs at least
            // one output; ReadFileHeader later gives a copy of it to all outputs.
            RemainStressSignal rs = m_DesSignals[0] as RemainStressSignal;
            FileHeadInfo fh = new FileHeadInfo();
            // The flag passed in is 0 when CreateOrOpenFile creates a file and 1 from StopSample.
            fh.SetSignalHeaderSize(1, Marshal.SizeOf(rs.GetHeaderType()),bCorectSaveFlag);
            byte[] btFH = ObjectBytesMutualConvert.ObjectToBytes(fh);
            //文件头。
            m_DataOperator.WriteHeadData(0, btFH, 0, btFH.Length);
            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(rs.GetHeader());
            // The signal header is written right after the file header info, at offset
            // btFH.Length.
            m_DataOperator.WriteHeadData(btFH.Length, bytes, 0, bytes.Length);
        }


        private void ReadFileHeader()
        {
            if (m_DesSignals == null)
            {
                return;
            }
            if (m_DesSignals.Count == 0)
            {
                return;
            }
            Signal rs = m_DesSignals[0];
            byte[] btFH = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
            int btFHRead = m_DataOperator.ReadHeadData(btFH, 0, btFH.Length);
            byte[] btHeader;
            int btHeaderRead = 0;
            FileHeadInfo fh = null;
            // A short read, a null conversion or a failed flag check leaves all output headers
            // unchanged.
            if (btFHRead == btFH.Length)
            {
                fh = ObjectBytesMutualConvert.BytesToObject(btFH, 0, btFH.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            }
            else
            {
                return;
            }
            if (fh == null)
                return;
            if (!fh.IsFlagCorrect())
                return;
            //读文件头
            btHeader = new byte[fh.GetSignalHeaderSize()];
            // The signal header is read at the offset reported by the stored file info, with the
            // size it records.
            btHeaderRead = m_DataOperator.ReadHeadData(btHeader, fh.GetHeadInfoSize(), btHeader.Length);
            if (btHeaderRead == btHeader.Length)
            {
                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(btHeader, 0, btHeader.Length, rs.GetHeaderType());
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    // Each output gets its own clone of the one stored header.
                    DesSignals[i].SetHeader(signalHeader.Clone());
                }
            }
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            // Optionally clears stored data, then always refreshes Posion and A/B, so parameter
            // state follows the current inputs after every preparation.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
            SetPosion();
            CalAB();
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            RemainStressAlgorithm rsAlg = GetSaveDataAlgorithm(false) as RemainStressAlgorithm;
            if (rsAlg != null)
            {
                // Fast saving is opened on the algorithm that SaveData writes through, sized by
                // the sample info.
                rsAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // Posion and A/B are refreshed again so sampling starts from the current inputs.
            SetPosion();
            CalAB();
        }

        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Online instances open no file here; the method also needs at least one output.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (DesSignals == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), m_ChannelsCount, 0);
            
            for (int i = 0; i < DesSignals.Count; i++)
            {
                // Every output shares this one data operator, even when nothing is stored.
                DesSignals[i].SetDataOperator(m_DataOperator);
            }
            // The file itself is opened only if some output stores data.
            if (IsStoreData() == false)
            {
                return;
            }
            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, true, true);
            // A new file gets a fresh header with flag 0; an existing one has its header read back
            // into the outputs.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }
        #endregion
    }

}
