/*
 * Computes a transfer-function output signal from pairs of source and transfer data. For each pair
 * it takes the latest interleaved complex block of the source signal. It fills the upper half of a
 * copy of the transfer data with mirrored conjugates, multiplies the two bin by bin,
 * inverse-transforms the product and keeps the real part. The real results of all pairs are summed
 * into one output signal, which is written to its buffer and, when storage is on, to a file
 * through the data operator of the save-data algorithm. LinkSourceSignal rebuilds the pairs and
 * creates the output signal, and CreateOrOpenFile then attaches the data operator and writes or
 * reads the file header. PrepareSample opens fast saving and StopSample fixes the file length, so
 * the two calls bracket an acquisition.
 */
using System;
using ObdeVio;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm
{
    public class TTRAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// 传递数据模块
        /// </summary>
        private const string XML_LISTTTRSIGNALDEAL = "ListTTRSignalDeal";
        /// <summary>
        /// Inverse FFT helper. kkifft leaves its result inside this object for GetReal to read, so
        /// the two calls must run back to back on this one shared instance.
        /// </summary>
        private KKFFT m_KKFFT;

        /// <summary>
        /// Registers signal type 203 as the type CreateSignal builds and gives each new instance a
        /// random GUID file name with the .ttr suffix. LoadDHAlgorithm and Clone later replace that
        /// name.
        /// </summary>
        public TTRAlgorithm()
            : base()
        {
            m_KKFFT = new KKFFT();
            m_ListTTRSignalDeal = new List<TTRSignalDeal>();
            m_AlgorithmType = (int)DHAlgorithmType.DHALG_TTR;
            m_ExistSignalTypes.Add(203);
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".ttr";
        }

        /// <summary>
        /// 结束的块索引
        /// </summary>
        private int m_EndBlockIndex = 0;

        /// <summary>
        /// 传递数据处理信息
        /// </summary>
        private List<TTRSignalDeal> m_ListTTRSignalDeal;

        /// <summary>
        /// 获得传递数据处理信息
        /// </summary>
        /// <returns></returns>
        public List<TTRSignalDeal> GetListTTRSignalDeal()
        {
            return m_ListTTRSignalDeal;
        }

        /// <summary>
        /// 改变传递数据信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="listParam"></param>
        public void ChangeListTTRSignalDeal(int id, TTRSignalDeal listParam)
        {
            // Matches on ID. When no pair matches, the call does nothing, and when several share
            // the ID only the first is updated. The three fields take the references held by
            // listParam.
            TTRSignalDeal result = m_ListTTRSignalDeal.Where(F => F.ID == id).FirstOrDefault();
            if (result != null)
            {
                result.m_SourceSignal = listParam.m_SourceSignal;
                result.m_TransDatas = listParam.m_TransDatas;
                result.m_TransSignal = listParam.m_TransSignal;
            }
        }

        /// <summary>
        /// Any type other than 203 yields null. The signal built here has no source, so it keeps
        /// its default name and unit but is still initialised and added to the output signals.
        /// </summary>
        public override Signal CreateSignal(int signalType)
        {
            Signal findSignal = null;
            if (signalType == 203)
            {
                findSignal = CreateTTRSignal(null);
            }
            return findSignal;
        }

        private TTRSignal CreateTTRSignal(List<Signal> lstSignal)
        {
            TTRSignal desSignal = new TTRSignal();
            // Name, unit and source-based initialisation apply only when at least one source is
            // given, and only the first source sets the output's properties.
            if (lstSignal != null && lstSignal.Count > 0)
            {
                string name = "Signal_TTR";
                desSignal.ChangeSignalName(name);
                desSignal.SetUnit("s");
                desSignal.InitSignal(lstSignal[0]);
            }

            InitAttriAndHeader(desSignal);
            InitSignal(desSignal);
            AddDesSignal(desSignal);
            return desSignal;
        }

        /// <summary>
        /// 关联源数据信号（计算表达式的算法，会在此函数中创建输出信号）
        /// </summary>
        /// <param name="lstSignal"></param>
        public List<Signal> LinkSourceSignal(List<TTRSignalDeal> lstSignal)
        {
            // Null or empty input leaves the algorithm unchanged and returns the existing output
            // signals.
            if (lstSignal == null || lstSignal.Count == 0 || lstSignal.Count == 0)
                return this.m_DesSignals;

            // Existing links are removed and the pair list is emptied before rebuilding, so
            // repeated calls replace the pairs rather than append to them.
            DelAlgorithm();
            m_ListTTRSignalDeal.Clear();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                Signal sourceSignal = lstSignal[i].m_SourceSignal;
                AddSourceSignal(sourceSignal);

                #region 赋值过程信号传递数据
                // A new pair object is stored instead of the caller's object, so later changes to
                // the caller's list entries don't reach this algorithm.
                TTRSignalDeal transDeal = new TTRSignalDeal();
                transDeal.ID = lstSignal[i].ID;
                transDeal.m_SourceSignal = sourceSignal;
                transDeal.m_TransDatas = lstSignal[i].m_TransDatas;
                transDeal.m_TransSignal = lstSignal[i].m_TransSignal;
                m_ListTTRSignalDeal.Add(transDeal);
                #endregion
            }

            // The output signal is created only after every source has been added, since its
            // initialisation reads the first entry of SourceSignals.
            CreateTTRSignal(SourceSignals);

            PrepareAlgModule(false, true);
            // Offline, the file is created new and the output is marked as saving. Online, no file
            // is touched here.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(DHAlgorithmSignalStatus.DHDYNAL_SIGNAL_STATUS_SAVING);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// 加载相关参数（为重载，与原方法有区别，使用时注意）
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The stored name and suffix replace the constructor's GUID name before the base load
            // runs, so CreateOrOpenFile later opens the file that was saved.
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, "FileName", ref m_FileName);

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 克隆，不使用反射
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            TTRAlgorithm cloneObject = base.Clone(cloneParentGroup, passparam, strDirectory, bNew) as TTRAlgorithm;
            // The clone's pairs are rebuilt from member-wise copies. These keep this instance's
            // transfer signal and data but point their source at the AssicateSignal of each
            // original source.
            cloneObject.m_ListTTRSignalDeal.Clear();
            for (int i = 0; i < m_ListTTRSignalDeal.Count; i++)
            {
                TTRSignalDeal deal = m_ListTTRSignalDeal[i].Clone();
                deal.m_SourceSignal = m_ListTTRSignalDeal[i].m_SourceSignal.AssicateSignal;
                cloneObject.m_ListTTRSignalDeal.Add(deal);
            }

            // Copying the file name makes the clone open a file with the same name in
            // strDirectory, which is created new when bNew is true.
            cloneObject.m_FileName = m_FileName;
            cloneObject.m_FileSuffix = m_FileSuffix;
            cloneObject.PrepareAlgModule(false, true);
            cloneObject.CreateOrOpenFile(strDirectory, bNew);
            return cloneObject;
        }

        /// <summary>
        /// 改为使用统一大文件，所有额外的准备工作
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            // Saving goes through the algorithm returned by GetSaveDataAlgorithm. When none is
            // returned, no fast-save file is opened, and the mapped byte count comes from the
            // sample info.
            TTRAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as TTRAlgorithm;
            if (saveDataAlgorithm != null)
            {
                saveDataAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 停止采集时，关闭保存数据的文件，与启动时打开的文件相配套
        /// </summary>
        public override void StopSample()
        {
            // The file length is corrected before the base stop runs, which pairs this call with
            // the OpenFastSaveData call in PrepareSample.
            TTRAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as TTRAlgorithm;
            if (saveDataAlgorithm != null)
            {
                saveDataAlgorithm.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        /// <summary>
        /// 准备算法的计算模块
        /// </summary>
        /// <param name="bDelFileData"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Stored data are cleared before the base preparation only when requested. Clone and
            // LinkSourceSignal pass false and keep them.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 由继承类实现对各种文件的关闭操作
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first, then the data operator's file, if an operator exists.
            base.CloseFile();

            if (m_DataOperator != null)
                m_DataOperator.CloseFile();
        }

        public override void DelAllFile()
        {
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
        }

        /// <summary>
        /// Both arguments are ignored. The decision rests on whether any output signal stores data:
        /// the file is recreated in m_AlgDir when one does and deleted otherwise.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (IsStore())
            {
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// All data of this algorithm go through the one m_DataOperator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }

        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Online mode, or the lack of any output signal, skips all file work.
            if (m_IsOnLineStatus ||
                m_DesSignals == null ||
                m_DesSignals.Count == 0)
                return;

            // The operator is attached to every output signal even when nothing is stored, because
            // this runs before the storage check returns.
            for (int Ind = 0; Ind < m_DesSignals.Count; Ind++)
                m_DesSignals[Ind].SetDataOperator(m_DataOperator);

            // Without a storing output, no file is opened. Otherwise the file length is four
            // analysis blocks, for example 4 * 1024 = 4096 when the first output reports 1024.
            if (!IsStore())
                return;

            //数据的长度为块的4倍
            int nFileLength = 4 * GetAnalysisBlockSize();

            //设置参数
            m_DataOperator.SetParam(m_SampleDataCollect,
                               nFileLength,
                               GetInstantBlockSize(),
                               GetSampleFreq(),
                               1,
                               0);

            //打开文件
            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, true, true);

            // A new file gets a header written with flag 0. An existing file has its header read
            // back into the output signals.
            if (bCreate)
                SaveFileHeader(0);
            else
                ReadFileHeader();
        }

        /// <summary>
        /// 获得用于1分析的块长--已改为获取第一个信号在此块长下，FFT后的长度
        /// </summary>
        /// <returns></returns>
        private int GetAnalysisBlockSize()
        {
            // Defaults to 1024 when no output signal exists; otherwise the first output signal's
            // value is used.
            int Ret = 1024;
            if ((m_DesSignals != null) && (m_DesSignals.Count > 0))
            {
                Ret = m_DesSignals[0].GetAnalysisBlockSize();
            }
            return Ret;
        }

        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DesSignals == null ||
                m_DesSignals.Count == 0)
                return;

            // Only the first output signal's header is written. ReadFileHeader later hands a copy
            // of it to every output.
            Signal useSignal = m_DesSignals[0];

            FileHeadInfo headInfo = new FileHeadInfo();
            // Records one signal header and its marshalled size, so ReadFileHeader can size its
            // buffer for the signal header.
            headInfo.SetSignalHeaderSize(1,
                System.Runtime.InteropServices.Marshal.SizeOf(useSignal.GetHeaderType()),
                bCorectSaveFlag);

            //序列化
            byte[] bufferHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(headInfo);

            //保存文件头信息
            m_DataOperator.WriteHeadData(0, bufferHeadInfo, 0, bufferHeadInfo.Length);

            //保存信号头信息
            byte[] bufferSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(useSignal.GetHeader());
            // The signal header is written directly after the file header, at an offset equal to
            // the serialized file-header length.
            m_DataOperator.WriteHeadData(
                                        bufferHeadInfo.Length,
                                        bufferSignalHeader,
                                        0,
                                        bufferSignalHeader.Length);
        }

        private void ReadFileHeader()
        {
            if (m_DesSignals == null ||
                m_DesSignals.Count == 0)
                return;

            Signal useSignal = m_DesSignals[0];

            FileHeadInfo headInfo = new FileHeadInfo();

            //先读取文件头
            int headInfoLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] headInfoBuffer = new byte[headInfoLength];
            int readHeadInfoLength = m_DataOperator.ReadHeadData(headInfoBuffer, 0, headInfoBuffer.Length);
            // A short read leaves every output header unchanged.
            if (readHeadInfoLength != headInfoLength)
                return;

            //反序列化得到文件头
            headInfo = ObjectBytesMutualConvert.BytesToObject(headInfoBuffer,
                                                              0,
                                                              headInfoBuffer.Length,
                                                              headInfo.GetType()) as FileHeadInfo;

            // The flag check gates the read of the signal header, whose size and offset come from
            // the file header just read.
            if (headInfo != null && headInfo.IsFlagCorrect())
            {
                //再读取信号头信息
                byte[] headerBuffer = new byte[headInfo.GetSignalHeaderSize()];
                readHeadInfoLength = m_DataOperator.ReadHeadData(headerBuffer,
                                                             headInfo.GetHeadInfoSize(),
                                                             headerBuffer.Length);
                if (headerBuffer.Length != readHeadInfoLength)
                    return;

                //反序列化得到信号头
                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(headerBuffer,
                                                                                                0,
                                                                                                headerBuffer.Length,
                                                                                                useSignal.GetHeaderType()
                                                                                                );

                //更新每个信号的文件头，主要使用文件的增益
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    // Each output signal gets the header through a separate Clone call on the one
                    // header that was read.
                    m_DesSignals[i].SetHeader(signalHeader.Clone());
                }
            }

        }

        /// <summary>
        /// 是否存在要存储的信号（算法是否要保存数据）
        /// </summary>
        private bool IsStore()
        {
            // Returns true at the first output signal that stores data, and false for an empty
            // list.
            for (int i = 0; i < m_DesSignals.Count; i++)
            {
                bool bSave = m_DesSignals[i].IsStoreData();
                if (bSave)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 保存数据--这种数据保存到一个块中的，每个块中每个通道的点数相同，而不是按块遍历
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public long SaveData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            // Returns 0 when no save-data algorithm is found; otherwise it returns the operator's
            // SaveStatData result.
            TTRAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as TTRAlgorithm;
            if (saveDataAlgorithm == null)
                return 0;

            return saveDataAlgorithm.m_DataOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }



        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Computation needs existing sources, an active status and at least one pair;
            // otherwise the update is ignored.
            if (!IsExistSourceSignal()
                || !IsExistStatusOn()
                || m_ListTTRSignalDeal.Count == 0)
                return;

            try
            {
                bool bValueChanged = false;
                bool flag_NewComplex = false;
                // 当前处理到的缓冲区的索引
                int nSourceEndIndex = SourceSignals[0].GetBufferMaxBlockIndex();

                //获取数据块
                int analysisBlockSize = m_ListTTRSignalDeal[0].m_SourceSignal.GetAnalysisBlockSize();
                List<float[]> lstValue = new List<float[]>();
                // The latest block index of the first source is used for every pair, and the block
                // size of the first pair's source is used for all of them. A negative index means
                // nothing is computed.
                if (nSourceEndIndex >= 0)
                {
                    for (int i = 0; i < m_ListTTRSignalDeal.Count; i++)
                    {
                        float[] useFloatBuffer = null;
                        float[] realNum = null;
                        float[] complexvalues = null;
                        int bRet = m_ListTTRSignalDeal[i].m_SourceSignal.ReadBlockDataFromBuffer(nSourceEndIndex, 0, analysisBlockSize, ref realNum, ref useFloatBuffer);
                        // Source and transfer data must both hold analysisBlockSize interleaved
                        // real/imaginary pairs, for example 1024 floats for a block size of 512. A
                        // failed read or a length mismatch stops the loop.
                        if (bRet != 0 && realNum.Length == analysisBlockSize * 2 && m_ListTTRSignalDeal[i].m_TransDatas.Length == analysisBlockSize * 2)
                        {
                            flag_NewComplex = NewComplexFFT(
                              analysisBlockSize,
                              FillComplex(realNum),
                              FillComplex(m_ListTTRSignalDeal[i].m_TransDatas),
                              ref complexvalues);
                            lstValue.Add(complexvalues);
                        }
                        else
                        {
                            flag_NewComplex = false;
                            break;
                        }
                    }
                }

                // A break leaves fewer results than pairs, so output is produced only when every
                // pair succeeded.
                if (lstValue.Count == m_ListTTRSignalDeal.Count)
                {
                    if (flag_NewComplex)
                    {
                        // The real inverse-transform results of all pairs are summed point by
                        // point into one block.
                        float[] values = MathCal(analysisBlockSize, lstValue);
                        float[] XData = null;
                        CalXData(analysisBlockSize, ref XData);
                        Signal signal = m_DesSignals[0];
                        // The output block index is derived from the source's latest block index,
                        // and the same index is used for both the buffer and the file.
                        int calBlockIndex = signal.GetCurrentIndexBaseBlockIndex(0, nSourceEndIndex);
                        signal.SaveBlockDataToBuffer(calBlockIndex, analysisBlockSize, values, XData, false, false);

                        if (signal.IsStoreData())
                        {
                            TTRAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as TTRAlgorithm;
                            if (saveDataAlgorithm != null)
                            {
                                saveDataAlgorithm.m_DataOperator.SaveBlockData(calBlockIndex, values, analysisBlockSize, 0);
                            }
                        }
                        bValueChanged = true;
                    }
                }

                // Listeners are notified only when a new block was written.
                if (bValueChanged)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and is not rethrown, so the next
                // update still runs.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }

        }

        /// <summary>
        /// 计算X数据
        /// </summary>
        /// <param name="nAnalysisFFTBlockSize"></param>
        /// <param name="m_XData"></param>
        private void CalXData(int nAnalysisFFTBlockSize, ref float[] m_XData)
        {
            // With no output signal, the X array stays as it was passed in. Otherwise the first
            // output signal computes it starting at index 0.
            if (m_DesSignals == null ||
                0 == m_DesSignals.Count)
                return;
            Signal desSignal = this.m_DesSignals[0];
            desSignal.CalXData(0, nAnalysisFFTBlockSize, ref m_XData);
        }

        /// <summary>
        /// 填充复数
        /// </summary>
        /// <param name="fltData"></param>
        /// <returns></returns>
        private fcomplex[] FillComplex(float[] fltData)
        {
            // Reads interleaved pairs, so [1,2,3,4] gives 1+2i and 3+4i, and an odd trailing value
            // is dropped. A new array is returned, so later edits to it don't reach the input.
            int tLength = fltData.Length / 2;
            fcomplex[] result = new fcomplex[tLength];
            for (int i = 0; i < result.Length; i++)
            {
                result[i].re = fltData[2 * i];
                result[i].im = fltData[2 * i + 1];
            }
            return result;
        }

        /// <summary>
        /// 复数相乘
        /// </summary>
        /// <param name="fValue1"></param>
        /// <param name="fValue2"></param>
        /// <returns></returns>
        private fcomplex ComplexMultiply(fcomplex fValue1, fcomplex fValue2)
        {
            fcomplex result = new fcomplex();
            // Uses (a+bi)(c+di) = (ac-bd) + (bc+ad)i, so (1+2i)(3+4i) gives -5+10i.
            result.re = fValue1.re * fValue2.re - fValue1.im * fValue2.im;
            result.im = fValue1.im * fValue2.re + fValue1.re * fValue2.im;
            return result;
        }

        /// <summary>
        /// 相加
        /// </summary>
        /// <param name="blockSize"></param>
        /// <param name="lstValues"></param>
        /// <returns></returns>
        private float[] MathCal(int blockSize, List<float[]> lstValues)
        {
            // Each array must hold at least blockSize values. For example, [1,2] and [3,4] sum to
            // [4,6].
            float[] result = new float[blockSize];
            for (int i = 0; i < blockSize; i++)
            {
                for (int j = 0; j < lstValues.Count; j++)
                {
                    result[i] += lstValues[j][i];
                }
            }
            return result;
        }

        /// <summary>
        /// 新计算的FFT
        /// </summary>
        /// <param name="blockSize"></param>
        /// <param name="fFFTValue"></param>
        /// <param name="resultValues"></param>
        /// <returns></returns>
        private bool NewComplexFFT(int blockSize, fcomplex[] fFFTValue, fcomplex[] fTransferValues, ref float[] resultValues)
        {
            // Both spectra must contain exactly blockSize bins. Otherwise false is returned and
            // resultValues is left as it was.
            if (fFFTValue.Length != blockSize || fTransferValues.Length != blockSize)
            {
                return false;
            }

            //填充数据至共轭对称数据
            for (int i = fTransferValues.Length - 1; i > (fTransferValues.Length - 1) / 2; i--)
            {
                // The upper bins are overwritten with conjugates of the mirrored lower bins. For 8
                // bins, bins 7, 6 and 5 take the conjugates of 1, 2 and 3, and bin 4 has its
                // imaginary part negated. This edits the copy made by FillComplex, not
                // m_TransDatas.
                fTransferValues[i].re = fTransferValues[fTransferValues.Length - i].re;
                fTransferValues[i].im = -fTransferValues[fTransferValues.Length - i].im;
            }


            resultValues = new float[blockSize];
            fcomplex[] fTmp = new fcomplex[blockSize];
            for (int i = 0; i < blockSize; i++)
            {
                fTmp[i] = ComplexMultiply(fFFTValue[i], fTransferValues[i]);
            }

            // The inverse transform runs over the full block, and only the real part of the result
            // is kept.
            m_KKFFT.kkifft(blockSize, fTmp);
            m_KKFFT.GetReal(resultValues);
            return true;
        }
    }
}
