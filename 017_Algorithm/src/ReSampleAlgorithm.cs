/*
 * Resamples the first source signal to the configured frequency and feeds the result into one
 * derived signal, its memory buffer and, when offline, an output file. LinkSignal caps the
 * frequency at the source rate, rebuilds the destination through CreateReSampleSignal and opens
 * the file. CalRange turns a time window into sample positions and primes the ResampleEx engine.
 * Each UpdateDataSource call then pushes new source data through ReadDataAndResample, which writes
 * to the buffer, to the file through the save-data clone, and to jump data. Methods share
 * m_nSavePos, the section list and cursor for continuous mode, and the instant start, count and
 * index for block mode, so CalRange must run before updates arrive.
 */
#region using

using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;


using ObdeVio;

using FlowDesigner;
using PhrasesAnalysis;

#endregion

// 信号重采样算法。
// 说明：对原始数据信号重采样生成新的数据信号。
namespace Algorithm
{
    public class ReSampleAlgorithm : DHAlgorithm
    {
		#region 常量与字段

        /// <summary>
        /// Signal type codes this algorithm produces. The constructor registers them in
        /// m_ExistSignalTypes, and CreateSignal handles only code 5.
        /// </summary>
        public static int[] SupportSignalType = new int[] { 5 };

        /// <summary>
        /// Holds the target frequency. LinkSignal and processSampleFreqChangedEvent lower it to the
        /// source rate, and InitAttriAndHeader copies it into each destination signal's attributes
        /// and header.
        /// </summary>
        public ReSampleParam m_ReSampleParam = new ReSampleParam();

        //重采样算法
        private ResampleEx m_Resample;


        //当前段的结束pos
        private long currentSectionEndPos;
        //当前段的索引
        private int currentSectionIndex;

        /// <summary>
        /// Existing data sections that CalRange finds in continuous mode. UpdateDataSource moves
        /// through them with currentSectionIndex whenever incoming data passes
        /// currentSectionEndPos.
        /// </summary>
        private List<DATAPOS> m_lstDatasction;

        /// <summary>
        /// Output position where the next resampled batch is written. It is derived from a source
        /// position times the frequency ratio and advanced by each batch's output length. For
        /// example, source position 10000 at 10000 Hz resampled to 2000 Hz gives 2000.
        /// </summary>
        private long m_nSavePos;


        /// <summary>
        /// Block (non-continuous) mode only: the number of source samples the engine expects per
        /// instant, and the output position each instant restarts from.
        /// </summary>
        private long m_nInstantCalCount;
        private long m_nInstantStartPos;

        /// <summary>
        /// Starts at -1 so that the first block-mode batch, whatever its instant index, does not
        /// match and resets the save position and engine. CalRange overwrites it with the requested
        /// index.
        /// </summary>
        private int m_nCalInstantIndex = -1;        

        public ReSampleAlgorithm()
        {
            // The random GUID file name gives each new instance its own output file. Clone and
            // LoadDHAlgorithm overwrite it so a copy or a reloaded instance reuses an existing
            // file.
            m_AlgorithmType = ALGORITHM_TYPE.RESAMPLE_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".resample";
            m_Resample = new ResampleEx();
        }

		#endregion

        #region 克隆函数

        /// <summary>
        /// 构建与自己相同的算法对象（克隆函数）
        /// </summary>
        /// <param name="cloneParentGroup">算法对象的上级组</param>
        /// <param name="passparam">保存待析信号的组名称参数</param>
        /// <param name="strDirectory">保存文件夹地址</param>
        /// <param name="bNew">是否是新的算法实例对象</param>
        /// <returns>目标算法实例对象</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam,
            string strDirectory, bool bNew)
        {
            // The base builds the copy. This instance then gives it its own ReSampleParam from
            // Clone() and the same file name and suffix, so the copy opens the same output file in
            // strDirectory.
            ReSampleAlgorithm DestAlg = (ReSampleAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            //重采频率设置一致
            DestAlg.m_ReSampleParam = m_ReSampleParam.Clone();
            DestAlg.m_FileName = m_FileName;
            DestAlg.m_FileSuffix = m_FileSuffix;

            // bDelFileData is false, so no ClearData runs before the file is created or opened.
            DestAlg.PrepareAlgModule(false, true);
            DestAlg.CreateOrOpenFile(strDirectory, bNew);
            return DestAlg;
        }

        #endregion

        #region 加载算法

        /// <summary>
        /// 加载算法
        /// </summary>
        /// <param name="node">xml文档节点</param>
        /// <param name="strDirectory">加载算法的目标目录</param>
        /// <param name="bNew">是否是新建算法</param>
        /// <param name="bOnLine">是否是在线状态</param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Both values are left unchanged if the node lacks them. The ReSampleParam child is
            // optional and keeps its defaults when absent. The algorithm's own fields are read
            // before the base load runs.
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);

            XmlNode paramNode = node.SelectSingleNode("ReSampleParam");
            if (paramNode != null)
            {
                this.m_ReSampleParam.LoadParamNode(paramNode);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);

        }

        #endregion

        #region //保存算法参数

        /// <summary>
        /// 保存算法参数
        /// </summary>
        /// <param name="node">保存参数的xml节点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // The element names match the ones LoadDHAlgorithm reads back.
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);

            XmlElement Algorithmnode = node.OwnerDocument.CreateElement("ReSampleParam");
            m_ReSampleParam.SaveParamNode(Algorithmnode);
            node.AppendChild(Algorithmnode);

            base.SaveAlgorithm(node);

        }

        #endregion

        #region CreateSignal创建信号函数

        /// <summary>
        /// 创建信号
        /// </summary>
        /// <param name="type">派生信号类型，用于创建不同派生类信号</param>
        /// <returns>构建的信号</returns>
        public override Signal CreateSignal(int type)
        {
            Signal returnSignal = null;

            // Any type other than 5 returns null.
            switch (type)
            {
                case 5:
                    returnSignal = CreateReSampleSignal(null);
                    break;
            }
            return returnSignal;
        }
        #endregion

        /// <summary>
        /// 创建重采样信号
        /// </summary>
        /// <returns></returns>
        public Signal CreateReSampleSignal(Signal signalSource)
        {
            // With a null source, as from CreateSignal, the signal keeps its default name and is
            // not initialised from a source. In both cases it gets the resample frequency, its
            // header is initialised and it is added to the destinations. Example name: source
            // "Ch1" gives "Ch1_" followed by the type name.
            ReSampleSignal signal = new ReSampleSignal();

            if (signalSource != null)
            {
                string foldername =signalSource.GetName() +
                    "_" + m_AlgorithmQuery.GetSignalTypeName(signal.GetSignalType());

                signal.ChangeSignalName(foldername);
                signal.InitSignal(signalSource);
            }

            signal.SetSampleFreq(m_ReSampleParam.m_ReSampleFreq, 1);

            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);

            return signal;
        }

        #region 联结信号

        /// <summary>
        /// 根据源信号构建目标信号
        /// </summary>
        /// <param name="sourcesignal">源信号</param>
        /// <returns>目标信号列表</returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // With no source, the current destination list is returned unchanged. Only the first
            // source is used; the rest are ignored.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return this.m_DesSignals;
            }

            Signal signal = sourcesignals[0];

            //重采频率不能超过采样频率
            float fsampleFreq = signal.GetSampleFreq();
            // The cap is written back into the parameter itself. For example, 20000 requested
            // against a 10000 Hz source becomes 10000.
            if (this.m_ReSampleParam.m_ReSampleFreq > fsampleFreq)
            {
                this.m_ReSampleParam.m_ReSampleFreq = fsampleFreq;
            }

            // Runs before the new source and destination are added, so it clears only the previous
            // links.
            DelAlgorithm();//删除上一次可能存在的信号列表

            
            AddSourceSignal(signal);

            //创建重采样信号
            CreateReSampleSignal(signal);

            // bDelFileData is false here, so existing file data is kept.
            PrepareAlgModule(false, true);

            // Online status skips both steps. Offline, the file is opened with the create flag, so
            // a fresh header with flag 0 is written.
            if (!m_IsOnLineStatus)
            {
                //脱机状态下，设置信号状态
                SetAlgSignalStatus(1);
                
                //创建算法文件夹内的信号文件
                CreateOrOpenFile(this.m_AlgDir, true);
            }

            return m_DesSignals;
        }

        #endregion

        #region "重采样多通道信号初始化"

        /// <summary>
        /// 根据算法参数对重采样信号进行初始化
        /// </summary>
        /// <param name="signal">待初始化的信号</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Base initialisation always runs first. The resample-specific part is skipped for
            // signals that are not ReSampleSignal or that lack attributes or a header.
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
            ReSampleSignal resampleSignal = signal as ReSampleSignal;

            if (resampleSignal == null)
            {
                return;
            }

            ReSampleAttri attri = resampleSignal.GetReSampleAttri();
            ReSampleHeader header = resampleSignal.GetReSampleHeader();

            if (attri == null || header == null)
            {
                return;
            }

            //非连续采样模式下按频率比例换算块大小与延迟点数
            if (this.SourceSignals.Count > 0 && !this.SourceSignals[0].IsContinueSampleMode())
            {
                double dbSourceFreq = m_ReSampleParam.m_ReSampleFreq / this.SourceSignals[0].GetSampleFreq();

                if (dbSourceFreq > 1)
                {
                    dbSourceFreq = 1;
                }

                int nBlockSize = this.SourceSignals[0].GetSampleBlockSize();
                int instantBlock = this.SourceSignals[0].GetTrigDelayCount();

                nBlockSize = (int)(nBlockSize * dbSourceFreq);
                instantBlock = (int)(instantBlock * dbSourceFreq);

                if (nBlockSize <= 0)
                {
                    nBlockSize = 1;
                }

                resampleSignal.SetSampleBlockSize(nBlockSize, false);

                resampleSignal.SetDelayPoints(instantBlock, this.SourceSignals[0].IsPostiveDelay(), true);
            }

            // The attributes receive their own Clone() of the parameters rather than the shared
            // object.
            attri.m_ReSampleParam = m_ReSampleParam.Clone();

            header.m_ReSampleFreq = m_ReSampleParam.m_ReSampleFreq;
        }

       
        #endregion

        //****************************************************
        #region 处理方法

        /// <summary>
        /// 准备数据
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // Writing goes through the save-data algorithm returned by
            // GetSaveDataAlgorithm(false). Its fast-save mapping is opened with the byte size from
            // sampleinfo. Nothing is opened if that algorithm is not a ReSampleAlgorithm.
            base.PrepareSample(sampleinfo);

            ReSampleAlgorithm clone = this.GetSaveDataAlgorithm(false) as ReSampleAlgorithm;
            if (clone == null)
            {
                return;
            }

            clone.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
        }

        #region "准备算法模块"

        /// <summary>
        /// 准备算法模块
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);
            // Stored data is cleared only when bDelFileData is set; otherwise only the base
            // preparation runs.
            if (bDelFileData)
            {
                this.m_DataOperator.ClearData();
            }
        }

        #endregion

        #region "停止采样"

        /// <summary>
        /// 停止算法分析
        /// </summary>
        public override void StopSample()
        {
            // Before the base stops, the save-data clone rewrites its header with flag 1
            // (CreateOrOpenFile writes 0) and adjusts the file length.
            ReSampleAlgorithm clone = base.GetSaveDataAlgorithm(false) as ReSampleAlgorithm;
            if (clone != null)
            {
                clone.SaveFileHeader(1);
                clone.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        #endregion
        #endregion

        #region 打开关闭输出文件

        /// <summary>
        /// 得到源数据的总长度
        /// </summary>
        /// <returns></returns>
        private long GetTotalCount()
        {
            // Returns the first source's total data count, or 0 when there is no source.
            long tatalCount = 0;
            Signal sourceSignal = null;
            if (SourceSignals.Count >= 1)
            {
                sourceSignal = SourceSignals[0];
            }
            else
            {
                return 0;
            }

            tatalCount = sourceSignal.GetTotalDataCount();
            return tatalCount;
        }

        /// <summary>
        /// 保存文件头信息
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Returns without writing if there is no data operator, no destination signal, or the
            // signal does not store data. The layout is the FileHeadInfo bytes at offset 0,
            // followed directly by the signal header bytes.
            if (m_DataOperator == null)
            {
                return;
            }
            byte[] signalheader = null;
            byte[] fileheader = null;

            if (DesSignals.Count == 0)
            {
                return;
            }
            ReSampleSignal signal = DesSignals[0] as ReSampleSignal;

            if (signal == null)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();

            //必须顺序执行
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            fileheader = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo); 

            m_DataOperator.WriteHeadData(0, fileheader, 0, fileheader.Length);

            signalheader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());

            m_DataOperator.WriteHeadData(fileheader.Length, signalheader, 0, signalheader.Length);
        }

        /// <summary>
        /// 读取文件头信息
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads back what SaveFileHeader wrote. The guards are the same, and the fixed-size
            // FileHeadInfo is read first.
            if (m_DataOperator == null)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }
            ReSampleSignal signal = DesSignals[0] as ReSampleSignal;

            if (signal == null)
            {
                return;
            }


            if (!signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();

            int fileHeaderLen = Marshal.SizeOf(fileHeadInfo.GetType());

            byte[] fileheader = new byte[fileHeaderLen];

            m_DataOperator.ReadHeadData(fileheader, 0, fileheader.Length);

            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileheader, 0, fileheader.Length, fileHeadInfo.GetType()) as FileHeadInfo;

            if (fileHeadInfo == null)
            {
                return;
            }

            // Only when the flag checks out is the signal header read from the offset given by
            // GetHeadInfoSize and put on the signal. Otherwise the signal keeps its current
            // header.
            if (fileHeadInfo.IsFlagCorrect())
            {
                byte[] signalheader = new byte[fileHeadInfo.GetSignalHeaderSize()];

                m_DataOperator.ReadHeadData(signalheader, fileHeadInfo.GetHeadInfoSize(), signalheader.Length);
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalheader, 0, signalheader.Length, signal.GetHeaderType());
                signal.SetHeader(header);
            }

        }

        /// <summary>
        /// 创建或打开所有算法输出信号文件
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // Files exist only offline and only when the first destination signal stores data.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count == 0)
            {
                return;
            }
            ReSampleSignal signal = DesSignals[0] as ReSampleSignal;

            if (signal == null)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            // SetParam must come before OpenFile so the operator knows the buffer size, rate and
            // channel layout when it opens.
            this.m_DataOperator.SetParam(this.m_SampleDataCollect,//在线数据对象
                                         4,//数据类型
                                         GetInstantBlockSize(),//缓冲区样本个数
                                         GetSampleFreq(),//采样频率
                                         1,//包含通道数
                                         0);//通道文件存放起始点

            this.m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            // The signal reads its data through this operator from now on.
            signal.SetDataOperator(this.m_DataOperator);

            // A new file gets a header with flag 0. An existing one has its header read back into
            // the signal.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();

            }
        }
        /// <summary>
        /// 关闭所有算法输出信号文件
        /// </summary>
        public override void CloseFile()
        {
            // The base closes its own files first; then this algorithm's data operator is closed
            // when present.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }
        #endregion

        /// <summary>
        /// 改变存储文件状态
        /// </summary>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // True recreates the output file in the algorithm directory with the create flag,
            // writing a fresh header. False deletes the file through the data operator.
            if (bSaveFile)
            {
                this.CreateOrOpenFile(this.m_AlgDir, true);
            }
            else
            {
                this.m_DataOperator.DelFile();
            }
        }


        #region 范围重采样

        /// <summary>
        /// Turns the time window into source sample indices by truncating rate × time. For example,
        /// 10000 Hz with dbStart 0.5 and dbEnd 1.2 gives 5000 and 12000. It does nothing without a
        /// source or an active status.
        /// </summary>
        public override void CalRange(int nInstatntIndex, double dbStart, double dbEnd, double dbPos)
        {
            if (!IsExistSourceSignal())
            {
                return;
            }
            Signal souceSignal = null;

            float samplefreq = 0;
            float reSampleFreq = 0;

            if (IsExistStatusOn())
            {
                souceSignal = SourceSignals[0];

                samplefreq = souceSignal.GetSampleFreq();
                reSampleFreq = this.m_ReSampleParam.m_ReSampleFreq;
            }
            else
            {
                return;
            }            

            double freqScale = reSampleFreq / samplefreq;

            //dbstart start时间偏移 end结束时间
            //小于dbstart 跳数据
            long start = (long)(samplefreq * dbStart);
            //小于dbend结束
            long end = (long)(samplefreq * dbEnd);

            //不是连续计算模式
            if (!souceSignal.IsContinueSampleMode())
            {
                // In block mode the output start is the scaled source start. For example, start
                // 5000 at ratio 0.25 gives 1250. This value is also kept as the instant start that
                // UpdateDataSource restores.
                m_nSavePos = (long)(start * freqScale);

                m_nInstantStartPos = m_nSavePos;

                //结束时间为整个采样块时，按块大小计算
                double dbBlockTime = souceSignal.GetSampleBlockSize() / samplefreq;
                // An end within 0.01 s of a whole block counts as the full block. For example,
                // block 4096 at 10000 Hz lasts 0.4096 s, so dbEnd 0.41 gives end 4096.
                if (Math.Abs(dbBlockTime - dbEnd) < 0.01)
                {
                    end = souceSignal.GetSampleBlockSize();
                }

                m_nCalInstantIndex = nInstatntIndex;

                m_nInstantCalCount = end - start;

                // The engine is primed for the whole instant's sample count, and the section
                // lookup below is skipped.
                m_Resample.SetParams(samplefreq, reSampleFreq, m_nInstantCalCount);

                return;
            }

            long count = end - start;

            // Asks the source which parts of the window actually hold data. If any do, the engine
            // is sized to the first section's length, the cursor is set to that section and the
            // save position is scaled from its start. If none do, the full window count is used
            // and m_nSavePos is left as it was.
            souceSignal.GetExistDatSection(nInstatntIndex, start, count, out m_lstDatasction);

            long calCount = count;

            if (m_lstDatasction != null && m_lstDatasction.Count > 0)
            {
                DATAPOS pos = m_lstDatasction[0];

                calCount = pos.nPerDataCount;

                currentSectionIndex = 0;

                currentSectionEndPos = pos.nTotalDataPos + pos.nPerDataCount;

                m_nSavePos = (long)(pos.nTotalDataPos * freqScale);
            }

            m_Resample.SetParams(samplefreq, reSampleFreq, calCount);

        }

        #endregion

        #region 更新自己数据表格中的数据

        /// <summary>
        /// 更新数据源；在线或加载文档状态时，需要加载其他线程内的实例化算法数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Any exception is logged with its stack trace and not rethrown, so one bad batch does
            // not stop later updates. Nothing runs without a source and an active status.
            try
            {
                if (!this.IsExistSourceSignal() || !this.IsExistStatusOn())
                {
                    return;
                }

                ReSampleSignal ownerReSignal = DesSignals[0] as ReSampleSignal;
                Signal sourceSignal = SourceSignals[0];
                if (ownerReSignal == null)
                {
                    return;
                }

                bool bContinueMode = sourceSignal.IsContinueSampleMode();

                //重采频率
                float sampleFreq = sourceSignal.GetSampleFreq();
                float reSmapleFreq = this.m_ReSampleParam.m_ReSampleFreq;
                double freqScale = reSmapleFreq / sampleFreq;
                bool bSameFreq = (sampleFreq == reSmapleFreq);


                List<DATAPOS> lstDataPos;
                //得到源数据
                float[] data = null;

                int instantIndex = 0;
                bool isFull;
                // Fills data with the new source samples and lstDataPos with their positions. A
                // false return means there is nothing to process. The end of the last position is
                // passed back through SetPosCount.
                bool bRet = m_ProcessData.GetProcessData(sourceSignal, ref data, 0, out instantIndex, out lstDataPos, out isFull, false);

                if (!bRet)
                {
                    return;
                }

                //数据pos
                long nDataPos = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;

                m_ProcessData.SetPosCount(instantIndex, nDataPos);

                bool bRefresh = false;
                if (!bContinueMode)
                {
                    // A new instant index resets the save position to the instant start and
                    // reprimes the engine. This way every block is written from the same output
                    // offset. Only the first position's count is taken, read from offset 0.
                    if (this.m_nCalInstantIndex != instantIndex)
                    {
                        //将开始的参数初始化
                        this.m_nCalInstantIndex = instantIndex;
                        this.m_nSavePos = this.m_nInstantStartPos;
                        this.m_Resample.SetParams(sampleFreq, reSmapleFreq, m_nInstantCalCount);
                    }

                    if (ReadDataAndResample(ownerReSignal, data, 0, instantIndex, bSameFreq, (int)lstDataPos[0].nPerDataCount, ref m_nSavePos))
                    {
                        bRefresh = true;
                    }
                }
                else
                {
                    // nOffsetCount tracks where each position's samples begin inside data, because
                    // all pieces arrive in one array.
                    int nOffsetCount = 0;
                    //算法信号
                    for (int i = 0; i < lstDataPos.Count; i++)
                    {
                        DATAPOS pos = lstDataPos[i];

                        long nPos = pos.nTotalDataPos;
                        long nRead = pos.nPerDataCount;

                        long endPos = nPos + nRead;

                        //跳数据段
                        if (endPos > this.currentSectionEndPos)
                        {
                            currentSectionIndex++;

                            if (this.m_lstDatasction != null &&
                                this.m_lstDatasction.Count > currentSectionIndex)
                            {
                                DATAPOS tempPos = m_lstDatasction[currentSectionIndex];

                                this.currentSectionEndPos = tempPos.nTotalDataPos + tempPos.nPerDataCount;

                                m_Resample.SetParams(sampleFreq, reSmapleFreq, tempPos.nPerDataCount);

                                m_nSavePos = (long)(tempPos.nTotalDataPos * freqScale);
                            }
                        }

                        if (!ReadDataAndResample(ownerReSignal, data, nOffsetCount, instantIndex, bSameFreq, (int)nRead, ref m_nSavePos))
                        {
                        }
                        else
                        {
                            bRefresh = true;
                        }

                        nOffsetCount+=(int)nRead;
                    }
                }

                // The data-changed event fires once per update, and only if at least one piece
                // produced output.
                if (bRefresh)
                {
                    foreach (Signal signal in this.m_DesSignals)
                    {
                        signal.FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception e)
            {
                ObdeVio.Utility.WriteLog(e.Message + e.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 读取数据 并返回
        /// </summary>
        /// <param name="sourceData"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="nDataPos"></param>
        /// <param name="nOffset"></param>
        /// <param name="nCount"></param>
        /// <param name="lstBuffer"></param>
        /// <returns></returns>
        private bool ReadDataAndResample(ReSampleSignal reSampleSignal, float[] sourceData, int nSourceOffset,
            int nInstantIndex, bool isSameFreq, int nPerReadCount, ref long nSavePos)
        {
            // At equal rates the samples are copied unchanged; otherwise they go through the
            // engine. Output then goes to the signal buffer, the file and jump detection, all at
            // the same position. Finally nSavePos, the caller's field, moves forward by the output
            // length. Returns whether any output was produced.
            bool hasData = false;

            int lenResample = 0;
            float[] lstResample;

            if (isSameFreq)
            {
                lenResample = nPerReadCount;
                lstResample = new float[nPerReadCount];
                Array.Copy(sourceData, nSourceOffset, lstResample, 0, nPerReadCount);

                hasData = true;
            }
            else
            {
                hasData = PickResampleData(nPerReadCount, sourceData, nSourceOffset, out lenResample, out lstResample);
            }

            if (hasData)
            {
                reSampleSignal.SaveSerialDataToBuffer(nInstantIndex, nSavePos, lenResample, lstResample,0,false);

                SaveData(nInstantIndex, nSavePos, lenResample, lstResample);

                DealJumpData(reSampleSignal, nInstantIndex, nSavePos, lenResample, lstResample);

                nSavePos += lenResample;
            }

            sourceData = null;

            return hasData;
        }

        /// <summary>
        /// 读取已发布数据表格中数据
        /// </summary>
        /// <param name="nPerChnCount">数据块尺寸</param>
        /// <param name="data">数据源</param>
        /// <param name="nOffset">偏移量</param>
        /// <param name="nResampleCount">返回的样本长度</param>
        /// <param name="lstResample">返回的重采样数据</param>
        /// <returns>true重采样成功  false重采样失败</returns>
        private bool PickResampleData(int nPerChnCount, float[] data, int nOffset,
            out int nResampleCount, out float[] lstResample)
        {
            // The slice is widened to double for the engine and narrowed back to float. A null or
            // empty engine result returns false with an empty array, so nothing is saved and the
            // save position does not move.
            nResampleCount = 0;
            lstResample = null;

            double[] temp = new double[nPerChnCount];

            for (int i = 0; i < nPerChnCount; i++)
            {
                temp[i] = data[nOffset + i];
            }
            double[] buffer_Sameple;

            //判断是否重采完成。
            if ((buffer_Sameple = m_Resample.Cal(temp, nPerChnCount, 0)) == null || buffer_Sameple.Length == 0)
            {
                lstResample = new float[0];
                return false;
            }

            nResampleCount = buffer_Sameple.Length;
            lstResample = new float[nResampleCount];
            
            for (int i = 0; i < nResampleCount; i++)
            {
                lstResample[i] = (float)buffer_Sameple[i];
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="nDataPos">数据段信息</param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public long SaveData(int nInstantIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            // Returns 0 when there is no save-data algorithm of this type; otherwise it returns
            // whatever the operator's SaveSerialData reports.
            ReSampleAlgorithm clone = this.GetSaveDataAlgorithm(false) as ReSampleAlgorithm;

            if (clone == null)
            {
                return 0;
            }

            return clone.m_DataOperator.SaveSerialData(nInstantIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
        {
            JUMPDATA[] lstJumpData;

            // Jump data is picked from the resampled batch at the signal's own rate. A null or
            // empty result stops here. Otherwise the data is always buffered, and written to file
            // only when the signal stores data.
            lstJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());

            if (lstJumpData == null)
            {
                return;
            }

            if (lstJumpData.Length == 0)
            {
                return;
            }

            signal.SaveJumpDataToBuffer(lstJumpData);

            if (signal.IsStoreData())
            {
                SaveJumpData(lstJumpData);

            }

           
        }

        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
             // Writes through the save-data clone's operator, and does nothing when there is no
             // clone of this type.
             ReSampleAlgorithm clone = GetSaveDataAlgorithm(false) as ReSampleAlgorithm;
             if ( clone == null)
             {
                 return;
             }

             clone.m_DataOperator.SaveJumpData(lstJumpData, 0);
        }

        #region 信号采样频率变化事件

        /// <summary>
        /// 信号改变事件处理函数
        /// </summary>
        /// <param name="sender">触发改事件的信号</param>
        /// <param name="arg">信号的改变事件参数</param>
        protected override void processSampleFreqChangedEvent(object sender, SignalEventArgs arg)
        {
            // Only ever lowers the rate. For example, a 5000 Hz resample with the source dropping
            // to 2000 Hz sets both the parameter and the signal to 2000, then resets files and
            // rechecks validity. A source change at or above the current resample rate changes
            // nothing.
            Signal sourceSignal = arg.datachangesignal;
            if (!IsExistSourceSignal(sourceSignal))
            {
                return;
            }

            if (this.DesSignals == null)
            {
                return;
            }

            if (this.DesSignals.Count == 0)
            {
                return;
            }

            ReSampleSignal reSignal  = this.DesSignals[0] as ReSampleSignal;
            if (reSignal == null)
            {
                return;
            }

            float fcurrentFreq = sourceSignal.GetSampleFreq();

            float fsamplefreq = reSignal.GetSampleFreq();

            //重采样频率未超过采样频率；重采样频率不用改变
            if (fsamplefreq <= fcurrentFreq)
            {
                return;
            }

            this.m_ReSampleParam.m_ReSampleFreq = fcurrentFreq;

            reSignal.SetSampleFreq(fcurrentFreq, 1);

            AllParamSignalFileReset();
            CheckAllSignalValid();
        }

        /// <summary>
        /// Requires at least one source, and setting the same value again is a no-op. Otherwise
        /// every destination signal gets the new rate and all parameter signal files are reset.
        /// </summary>
        public void SetReSampleFreq(float reSampleFreq)
        {
            if (this.SourceSignals == null)
            {
                return;
            }

            if (this.SourceSignals.Count <= 0)
            {
                return;
            }

            if (m_ReSampleParam.m_ReSampleFreq == reSampleFreq)
            {
                return;
            }

            m_ReSampleParam.m_ReSampleFreq = reSampleFreq;

            foreach (Signal signal in this.DesSignals)
            {
                signal.SetSampleFreq(reSampleFreq, 1);                    
            }

            AllParamSignalFileReset();
        }


        #endregion
    }
}
