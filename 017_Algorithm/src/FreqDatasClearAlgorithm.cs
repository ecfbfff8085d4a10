/*
 * Turns one linked source signal of type 201 into one derived FreqDatasClearSignal. It runs the
 * source samples through MathFreqDatasClear, which is configured with the frequency list in the
 * algorithm parameters. LinkSignal replaces any earlier link, creates the destination signal and
 * prepares the math module. When offline, it also opens the data file, writing a fresh header on
 * create or reading the stored one on open. CalRange reads the requested time range in batches,
 * saves each result to the file, stores jump data, and pushes the output to the destination signal
 * in 1024-sample chunks that raise change events. Parameters, file name and suffix round-trip
 * through XML in SaveAlgorithm and LoadDHAlgorithm.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 多频标记算法
    /// </summary>
    public class FreqDatasClearAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 算法接受的信号类型
        /// </summary>
        public static int[] SupportSignalType;
        /// <summary>
        /// 默认参数置
        /// </summary>
        public FreqDatasClearAlgParam m_FreqDatasClearAlgParam = new FreqDatasClearAlgParam();
        /// <summary>
        /// Receives the frequency list in SetParamToMath and does the per-batch calculation in
        /// CalRange, so PrepareAlgModule must run before CalRange produces results with the current
        /// list.
        /// </summary>
        private MathFreqDatasClear m_MathFreqDatasClear = new MathFreqDatasClear();

        static FreqDatasClearAlgorithm()
        {
            // Built once per type; each instance copies these values into m_ExistSignalTypes, and
            // CreateSignal checks the same literal 201.
            SupportSignalType = new int[1];
            SupportSignalType[0] = 201;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public FreqDatasClearAlgorithm()
        {
            m_AlgorithmType = AlgorithmNumber.AlgNumber_FreqDatasClear;
            m_ExistSignalTypes.AddRange(SupportSignalType);

            // A random GUID gives every new instance its own data file name; Clone then overwrites
            // it with the source's name, and SetValue overwrites it from XML.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".fdc";
        }

        /// <summary>
        /// 复制一个本身算法相同的算法,重载需要调用
        /// </summary>
        /// <param name="cloneParentGroup">算法归属组</param>
        /// <param name="passparam">启动参数</param>
        /// <param name="strDirectory">算法所在目录</param>
        /// <param name="bNew">是否是新创建</param>
        /// <returns>算法所有目录如果为空,则不打开算法所属数据文件,只有在连接信号后,在打开文件</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The cast requires base.Clone to return a FreqDatasClearAlgorithm, otherwise it
            // throws InvalidCastException.
            FreqDatasClearAlgorithm cloneObject = (FreqDatasClearAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The clone gets the result of Clone rather than the same parameter object reference.
            cloneObject.m_FreqDatasClearAlgParam = m_FreqDatasClearAlgParam.Clone();

            // The clone keeps the original's file name and suffix, so inside strDirectory both
            // refer to the same data file.
            cloneObject.m_FileName = m_FileName;
            cloneObject.m_FileSuffix = m_FileSuffix;

            //开辟数据文件  目标信号・・・
            cloneObject.PrepareAlgModule(false, true);
            // PrepareAlgModule runs first so the math object has its frequency list before the
            // file is handled. CreateOrOpenFile returns early when online, when there is no
            // destination signal, or when the signal does not store data.
            cloneObject.CreateOrOpenFile(strDirectory, bNew);

            return cloneObject;
        }

        /// <summary>
        /// create out signal
        /// </summary>
        /// <param name="signalType">signaltype</param>
        /// <returns>null:failed</returns>
        public override Signal CreateSignal(int signalType)
        {
            Signal signalSoure = null;
            // Only type 201 produces a signal; any other type returns null.
            if (signalType == 201)
            {
                // With a null source, the name, source-based init and unit copying are skipped.
                // The signal still gets attributes, base initialisation and is added to the
                // destination list.
                signalSoure = CreateFreqDatasClearSignal(null);
            }
            return signalSoure;
        }

        /// <summary>
        /// 创建目标信号
        /// </summary>
        /// <param name="signalSource">原始信号</param>
        /// <returns>目标信号</returns>
        private Signal CreateFreqDatasClearSignal(Signal signalSource)
        {
            FreqDatasClearSignal signal = new FreqDatasClearSignal();

            if (signalSource != null)
            {
                // The derived name appends a suffix, e.g. source "Ch1" becomes "Ch1_FDC".
                string signalName = signalSource.GetName() + "_FDC";
                signal.ChangeSignalName(signalName);
                signal.InitSignal(signalSource);
                signal.SetUnit(signalSource.GetUnit());
            }

            // Copies the current parameters into the signal's attribute before the base
            // initialisation and before the signal joins the destination list.
            InitAttriAndHeader(signal);
            base.InitSignal(signal);

            ////声明新信号,并加入算法中
            AddDesSignal(signal);

            return signal;
        }

        /// <summary>
        /// 连接信号,如果算法连接数为1,那么使用原来的文件,如果超过一个重新开辟文件
        /// </summary>
        /// <param name="sourcesignals">外部信号</param>
        /// <returns>算法新产生的目标信号</returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // A null or empty call leaves existing links alone and just returns the current
            // destination list.
            if ((sourcesignals == null) || (sourcesignals.Length == 0))
            {
                return m_DesSignals;
            }

            //没有实现多源信号算法源码,所以如果有连接信号那么将其删除
            DelAlgorithm();
            // Only the first source is linked; any further entries in sourcesignals are ignored.
            AddSourceSignal(sourcesignals[0]);

            //产生信号
            CreateFreqDatasClearSignal(sourcesignals[0]);

            //开辟数据文件
            PrepareAlgModule(false, true);

            // Offline, the status is set to ALGINI and a new file is created in m_AlgDir; online,
            // neither happens here.
            if (m_IsOnLineStatus == false)
            {
                SetAlgSignalStatus(SIGNALSTATUS.SIGNALSTATUS_ALGINI);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }

        /// <summary>
        /// 初始化信号属性与信号头
        /// </summary>
        /// <param name="basesignal">目标信号</param>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);

            FreqDatasClearSignal signal = basesignal as FreqDatasClearSignal;
            if (signal != null)
            {
                // The signal holds its own cloned snapshot of the parameters as they were when the
                // signal was created.
                signal.GetFreqDatasClearAttri().m_FreqDatasClearAlgParam = m_FreqDatasClearAlgParam.Clone();
            }
        }

        /// <summary>
        /// 解析参数产生算法
        /// </summary>
        /// <param name="node">算法节点</param>
        /// <param name="strDirectory">算法所在目录</param>
        /// <param name="bNew">新创建</param>
        /// <param name="bOnLine">是否在线</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Every child node is offered to SetValue, and unknown names fall through, before the
            // base class processes the same node.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// 设置算法参数
        /// </summary>
        /// <param name="node">数据节点</param>
        /// <param name="strName">数据节点名</param>
        /// <param name="strValue">数据值</param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // Names match the element names written by SaveAlgorithm. FreqDatasClearParam passes
            // the node itself, since the parameters are nested XML rather than plain text.
            switch (strName)
            {
                case "FileName":
                    m_FileName = strValue;
                    break;
                case "FileSuffix":
                    m_FileSuffix = strValue;
                    break;
                case "FreqDatasClearParam":
                    m_FreqDatasClearAlgParam.LoadAlgParam(node);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node">需要将算法写入的节点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement dataNode;

            // Each element name here is one that SetValue recognises, so saved files reload into
            // the same fields.
            dataNode = node.OwnerDocument.CreateElement("FreqDatasClearParam");
            m_FreqDatasClearAlgParam.SaveAlgParam(dataNode);
            node.AppendChild(dataNode);

            dataNode = node.OwnerDocument.CreateElement("FileName");
            dataNode.InnerText = m_FileName;
            node.AppendChild(dataNode);

            dataNode = node.OwnerDocument.CreateElement("FileSuffix");
            dataNode.InnerText = m_FileSuffix;
            node.AppendChild(dataNode);

            // The base class appends its own children after these three elements.
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 信号恢复时，根据新的时间/频率范围进行数据的再次处理
        /// </summary>
        /// <param name="instatntIndex"></param>
        /// <param name="startTime">最小范围</param>
        /// <param name="endTime">最大范围</param>
        /// <param name="pos">起始位置</param>
        /// <remarks>对于统计信息要求高的信号，在算法在线时如果进行范围变更，将无法计算得到统计信息，只有在算法离线时才能进行统计信息的正确计算</remarks>
        public override void CalRange(int instatntIndex, double startTime, double endTime, double pos)
        {
            // Without both a destination and a source there is nothing to compute, so the call
            // does nothing.
            if (DesSignals.Count == 0)
            {
                return;
            }
            if (SourceSignals.Count == 0)
            {
                return;
            }

            FreqDatasClearSignal destSignal = m_DesSignals[0] as FreqDatasClearSignal;
            Signal sourceSignal = m_SourceSignals[0];

            //批量处理数据量	
            int nDataCount = 5000000;
            List<int> lstDataCount = new List<int>();
            //获取算法的
            int nLimitCount = 0;
            // The default batch size of 5,000,000 samples is replaced only when the query
            // succeeds; otherwise the default stays.
            if (m_Query.GetAlgLimitCount("ADA510AF-AF13-4B86-A8AE-F58B40DE9012", 16, out nLimitCount))
            {
                nDataCount = nLimitCount;
            }
            // Positions come from time times the destination's sample rate. Despite its name,
            // endDataPos holds an inclusive sample count. Example: rate 1000, startTime 2.0,
            // endTime 5.0 gives startDataPos 2000 and count 5000 - 2000 + 1 = 3001.
            long startDataPos = (long)(DesSignals[0].GetSampleFreq() * startTime);
            long endDataPos = (long)(DesSignals[0].GetSampleFreq() * endTime) - startDataPos + 1;
            //判断是否全部处理
            if (endDataPos > nDataCount)
            {
                // Splits the count into full batches plus a remainder. Example: 12,000,000 samples
                // with batch 5,000,000 gives 5M, 5M, 2M. A count equal to the batch size takes the
                // else branch as one entry.
                for (int j = 0; j < endDataPos / nDataCount; j++)
                {
                    lstDataCount.Add(nDataCount);
                }
                if (endDataPos % nDataCount != 0)
                {
                    lstDataCount.Add((int)(endDataPos % nDataCount));
                }
            }
            else
            {
                // The cast fits because this branch only runs when the count is at most
                // nDataCount.
                lstDataCount.Add((int)endDataPos);
            }

            //基础相关数据类型
            float[] fData = null;

            //将输出的数据存储
            long pDataPoint;
            float[] fProduceData;
            int i = 0;
            for (; i < lstDataCount.Count; i++)
            {
                //产生的数据量
                long lCount = 0;
                //读取数据的时刻
                float[] fTime = null;
                fData = null;
                // Reads lstDataCount[i] source samples starting at startDataPos. lCount is the
                // count later used for saving and jump detection, while MathCal is given
                // fData.Length.
                lCount = sourceSignal.ReadSerialDataFromFile(instatntIndex, startDataPos, lstDataCount[i], ref fData, ref fTime, false);
                //出来数据，并将数据写入文件，调用在线接口
                fProduceData = null;
                // MathCal gets the source sample rate, the sample count and the samples, and fills
                // fProduceData; its bool result decides whether this batch is kept.
                bool result = m_MathFreqDatasClear.MathCal(sourceSignal.GetSampleFreq(), fData.Length, fData, ref fProduceData, 2);
                //数据保存
                if (result)
                {
                    // The batch goes to the data file of whichever algorithm
                    // GetSaveDataAlgorithm(false) returns, starting at the same sample position it
                    // was read from.
                    SaveData(instatntIndex, startDataPos, (int)lCount, fProduceData);
                    //处理突发
                    DealJumpData(destSignal, instatntIndex, startDataPos, (int)lCount, fProduceData, 0);

                    // One buffer is reused for every chunk. After a flush, stale values beyond
                    // iPos may remain, but only iPos values are passed on.
                    float[] buffer = new float[1024];
                    //获取数据，并且将数据写入信号函数中，然后触发事件
                    int iPos = 0;
                    pDataPoint = startDataPos;
                    // Output is pushed in 1024-value chunks. Example: 2500 values starting at
                    // position P give chunks at P and P+1024, then 452 values at P+2048.
                    for (int j = 0; j < fProduceData.Length; j++)
                    {
                        //设置缓存数据
                        buffer[iPos] = fProduceData[j];
                        iPos++;

                        if ((iPos % 1024) == 0)
                        {
                            //写入信号
                            SaveAndFireBuffer(instatntIndex, (int)pDataPoint, 1024, buffer);
                            iPos = 0;
                            pDataPoint = pDataPoint + 1024;
                        }
                    }
                    if (iPos > 0)
                    {
                        //写入信号
                        SaveAndFireBuffer(instatntIndex, (int)pDataPoint, iPos, buffer);
                    }
                }
                else
                {
                    // A failed calculation stops the whole range; batches already saved and
                    // published stay as they are.
                    return;
                }
                fProduceData = null;
                // Advances by the requested batch size rather than by lCount, so the next read
                // starts right after the requested range.
                startDataPos += lstDataCount[i];
            }
        }

        /// <summary>
        /// 根据返回的结果更改数据信息
        /// </summary>
        /// <param name="nTrigBlockIndex">触发块</param>
        /// <param name="nDataPos">当前起始数据位置</param>
        /// <param name="nPerChnCount">当前数据量</param>
        /// <param name="buffer">缓存区</param>
        /// <returns>实际保存下来的数据点数</returns>
        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            // Returns 0 saved points when GetSaveDataAlgorithm does not yield a
            // FreqDatasClearAlgorithm; otherwise it returns that algorithm's operator result.
            FreqDatasClearAlgorithm algAlgorithm = GetSaveDataAlgorithm(false) as FreqDatasClearAlgorithm;
            if (algAlgorithm == null)
            {
                return 0;
            }
            else
            {
                return algAlgorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
            }
        }

        /// <summary>
        /// Called once per chunk, so listeners receive one data-changed event for every 1024 values
        /// plus one for any remainder.
        /// </summary>
        private void SaveAndFireBuffer(int nInstantIndex, int nPos, int nCount, float[] tmp)
        {
            //设置至信号中
            DesSignals[0].SaveSerialDataToBuffer(nInstantIndex, nPos, nCount, tmp, 0, false);

            //触发数据更新事件

            DesSignals[0].FireDataChangedEvent(false);
        }

        //处理突发
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer, int nDataOffset)
        {
            // Jump detection runs over this batch with the signal's sample rate; when nothing is
            // found, neither the buffer nor the file is touched.
            JUMPDATA[] jumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, nDataOffset, signal.GetSampleFreq());
            if (jumpData == null || jumpData.Length == 0)
            {
                return;
            }
            // Jump data always goes to the signal's buffer but reaches the file only when the
            // signal stores data.
            signal.SaveJumpDataToBuffer(jumpData);
            if (signal.IsStoreData())
            {
                SaveJumpData(jumpData);
            }
        }

        //存储突发数据
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Uses the same save-target lookup as SaveData, so jump data and sample data land in
            // the same algorithm's file.
            FreqDatasClearAlgorithm algAlgorithm = GetSaveDataAlgorithm(false) as FreqDatasClearAlgorithm;
            if (algAlgorithm == null)
            {
                return;
            }
            else
            {
                algAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        public override void StopSample()
        {
            // The file length is adjusted through the save-target algorithm before the base class
            // stops sampling.
            FreqDatasClearAlgorithm algAlgorithm = GetSaveDataAlgorithm(false) as FreqDatasClearAlgorithm;
            if (algAlgorithm != null)
            {
                algAlgorithm.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
        }
        public void SetListFreqData(List<float> lstparam)
        {
            // Stores the caller's list reference directly. The math object only receives it when
            // SetParamToMath runs, which happens inside PrepareAlgModule.
            m_FreqDatasClearAlgParam.m_ListFreqData = lstparam;
            AllParamSignalFileReset();
        }

        #region 公共操作
        /// <summary>
        /// 准备样本相关参数
        /// </summary>
        /// <param name="sampleinfo">当前样本的属性</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // After base preparation, the save-target algorithm's operator is opened for fast
            // saving with the sample's mapping size.
            FreqDatasClearAlgorithm algAlgorithm = GetSaveDataAlgorithm(false) as FreqDatasClearAlgorithm;
            if (algAlgorithm != null)
            {
                algAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 生成处理模块
        /// </summary>
        /// <param name="bDelFileData">是否删除原来存储的数据文件</param>
        /// <param name="bResetSignal">信号是否刷新</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);

            // Runs after base preparation on every call, so each prepare pushes the current
            // frequency list into the math object.
            SetParamToMath();

            // Clearing stored data is optional; LinkSignal and Clone both pass false and keep
            // existing data.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
        }

        #region 参数计算函数
        /// <summary>
        /// 参数设置
        /// </summary>
        private void SetParamToMath()
        {
            // This is the only place the frequency list reaches MathFreqDatasClear.
            m_MathFreqDatasClear.SetParamToAlg(m_FreqDatasClearAlgParam.m_ListFreqData);
        }
        #endregion
        #endregion

        #region 文件操作
        /// <summary>
        /// 保存文件头
        /// </summary>
        /// <param name="bCorectSaveFlag">-1为正常退出 1为异常退出</param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // The header is written only when there is an operator and a first destination
            // FreqDatasClearSignal that stores data.
            if (m_DataOperator == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            FreqDatasClearSignal signal = DesSignals[0] as FreqDatasClearSignal;
            if (signal == null)
            {
                return;
            }
            if (signal.IsStoreData() == false)
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // Describes one signal header whose size is the marshalled size of the signal's header
            // type, together with the save flag; CreateOrOpenFile passes 0 when creating a file.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            byte[] fileheaderinfo = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);

            //写文件头
            m_DataOperator.WriteHeadData(0, fileheaderinfo, 0, fileheaderinfo.Length);
            byte[] head = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            // File layout: FileHeadInfo bytes at offset 0, followed immediately by the signal
            // header bytes.
            m_DataOperator.WriteHeadData(fileheaderinfo.Length, head, 0, head.Length);
        }

        /// <summary>
        /// 读取文件头
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            FreqDatasClearSignal signal = DesSignals[0] as FreqDatasClearSignal;
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            // The buffer is sized to the marshalled FileHeadInfo so the first read takes exactly
            // the leading header record.
            byte[] fileheaderinfo = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];

            m_DataOperator.ReadHeadData(fileheaderinfo, 0, fileheaderinfo.Length);

            FileHeadInfo fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileheaderinfo, 0, fileheaderinfo.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            // The signal's header is replaced only when the record parses and its flag checks out;
            // otherwise the signal keeps its current header.
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                byte[] head = new byte[fileHeadInfo.GetSignalHeaderSize()];
                // Reads the signal header from the offset and size recorded in FileHeadInfo, not
                // from the sizes used when it was written.
                m_DataOperator.ReadHeadData(head, fileHeadInfo.GetHeadInfoSize(), head.Length);
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(head, 0, head.Length, signal.GetHeaderType());
                signal.SetHeader(header);
            }
        }

        /// <summary>
        /// 创建或者打开文件
        /// </summary>
        /// <param name="strDirectory">目录</param>
        /// <param name="bCreate">是否新创建</param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Online algorithms never open a data file here.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }
            FreqDatasClearSignal signal = DesSignals[0] as FreqDatasClearSignal;
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }

            //写配置文件
            m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            // Gives the signal the same operator so it reads and writes through the algorithm's
            // file.
            signal.SetDataOperator(m_DataOperator);
            // An existing file has its header read back; a new file gets a fresh header written
            // immediately.
            if (!bCreate)
            {
                ReadFileHeader();
            }
            else
            {
                //保存文件头
                SaveFileHeader(0);
            }
        }

        /// <summary>
        /// 删除所有文件与目录
        /// </summary>
        public override void DelAllFile()
        {
            // The data file is deleted through the operator before the base class removes the
            // remaining files and directories.
            if (m_DataOperator != null)
            {
                //删除文件                
                m_DataOperator.DelFile();
            }

            base.DelAllFile();
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes first, then the operator releases the data file.
            base.CloseFile();

            if (null != m_DataOperator)
            {
                m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// 更改算法保存文件状态
        /// </summary>
        /// <param name="lstSignalSerialNumber">算法关联信号索引</param>
        /// <param name="bSaveFile">算法存储数据状态</param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Turning storage on creates a new file in m_AlgDir; turning it off deletes the data
            // file through the operator.
            if (bSaveFile)
            {
                CreateOrOpenFile(m_AlgDir, true);
                return;
            }
            m_DataOperator.DelFile();
        }
        #endregion
    }
}
