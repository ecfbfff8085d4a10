/*
 * Runs a notch filter over one source signal and stores the result in a single FallFilterSignal
 * destination, optionally writing it to a data file with jump-data records. LinkSignal attaches
 * the first source, creates the destination, builds the filter in PrepareAlgModule and, when
 * offline, creates the file. UpdateDataSource then filters each incoming buffer and splits it into
 * position blocks that go to the destination buffer, the file and the jump-data picker. Persistent
 * writes go through the data operator of the algorithm returned by GetSaveDataAlgorithm(false).
 * The file header puts a FileHeadInfo block at offset 0 and the signal header right after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObdeVio;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows;


using Algorithm;

namespace Algorithm
{
    public class FallFilterAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// The one signal type this node adds to m_ExistSignalTypes in the constructor.
        /// </summary>
        public static int[] SupportSignalType = { 210};

        /// <summary>
        /// Filter state carries over between UpdateDataSource calls; PrepareSample resets it with
        /// SetFirstInputState and PrepareAlgModule rebuilds it.
        /// </summary>
        public NotchFilter m_FilterUser = null;
        private float[] m_TempData;
        public FallFilterAlgParam m_AlgParam;


        #region  文件存取

        public FallFilterAlgorithm() : base()
        {
            // A fresh GUID gives each new instance its own file name; Clone and LoadDHAlgorithm
            // overwrite it.
            m_FileName = Guid.NewGuid().ToString();
            m_AlgorithmType = enumAlgType.ALG_FALLFILTER;
            m_FileSuffix = ".fallflt";
            m_AlgParam = new FallFilterAlgParam();
            m_FilterUser = new NotchFilter();
            m_ExistSignalTypes.AddRange(SupportSignalType);
        }

        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        public int GetFreqCount()
        {
            return m_AlgParam.m_nFreqCount;
        }

        public void SetFreqCount(int nRank)
        {
            m_AlgParam.m_nFreqCount = nRank;
            // The filter is not redesigned here; CreateNotch reads the parameters only when
            // PrepareAlgModule runs.
            AllParamSignalFileReset();
        }

        public double[] GetFreq()
        {
            return m_AlgParam.m_dbFreq;
        }

        public void SetFreq(double[] nRank)
        {
            // The caller's array is stored by reference, so later changes the caller makes to it
            // also change m_AlgParam.
            m_AlgParam.m_dbFreq = nRank;
            AllParamSignalFileReset();
        }

        #endregion

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            FallFilterAlgorithm clone = (FallFilterAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            // The clone gets its own parameter object but keeps the same file name and suffix. Its
            // filter is built from the cloned parameters before its file is created or opened,
            // depending on bNew.
            clone.m_AlgParam = m_AlgParam.Clone();
            clone.m_FileSuffix = m_FileSuffix;
            clone.m_FileName = m_FileName;
            clone.PrepareAlgModule(false, true);
            clone.CreateOrOpenFile(strDirectory, bNew);
            return clone;
        }

        public override void StopSample()
        {
            FallFilterAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as FallFilterAlgorithm;

            if (saveDataAlgorithm != null)
            {
                // Files are created with header flag 0 and rewritten here with flag 1.
                // ReadFileHeader only restores the signal header when IsFlagCorrect holds.
                saveDataAlgorithm.SaveFileHeader(1);
                saveDataAlgorithm.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();   
        }

        public override int GetFileOperatorCount()
        {
            // One file operator, matching the single destination signal.
            return 1;
        }

        #region 文件存取辅助函数
        /// <summary>
        /// 保存文件头信息
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (null == m_DataOperator)
            {
                return;
            }

            // Only the first destination is considered. With no destination, or one that does not
            // store data, nothing is written.
            FallFilterSignal signal = DesSignals.Count > 0 ? DesSignals[0] as FallFilterSignal : null;

            if (null != signal && signal.IsStoreData())
            {
                byte[] bytesSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
                FileHeadInfo headInfo = new FileHeadInfo();
                headInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
                byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(headInfo);
                // The signal header goes at offset bytes.Length, just after the FileHeadInfo
                // block, and FileHeadInfo goes at offset 0. Its recorded size is the marshaled
                // size of the header type, which ReadFileHeader uses to read the header back.
                m_DataOperator.WriteHeadData(bytes.Length, bytesSignalHeader, 0, bytesSignalHeader.Length);
                m_DataOperator.WriteHeadData(0, bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// 读取头文件信息
        /// </summary>
        private void ReadFileHeader()
        {
            if (null == m_DataOperator)
            {
                return;
            }

            FallFilterSignal signal = DesSignals.Count > 0 ? DesSignals[0] as FallFilterSignal : null;

            if (null != signal && signal.IsStoreData())
            {
                byte[] bytes = null;

                FileHeadInfo headInfo = new FileHeadInfo();
                // Reads a fixed-size FileHeadInfo from offset 0, sized by marshaling its type.
                int nHeadSize = Marshal.SizeOf(headInfo.GetType());
                bytes = new byte[nHeadSize];
                m_DataOperator.ReadHeadData(bytes, 0, bytes.Length);
                headInfo = ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, headInfo.GetType()) as FileHeadInfo;

                // If the flag check fails, the signal keeps its current header.
                if (null != headInfo && headInfo.IsFlagCorrect())
                {
                    bytes = new byte[headInfo.GetSignalHeaderSize()];
                    m_DataOperator.ReadHeadData(bytes, headInfo.GetHeadInfoSize(), bytes.Length);
                    SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytes, 0, bytes.Length, signal.GetHeaderType());
                    signal.SetHeader(header);
                }
            }
        }

        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            FallFilterSignal signal = null; 

            // In online status no file is opened at all.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (DesSignals.Count > 0)
            {
                signal = DesSignals[0] as FallFilterSignal;
            }
            else
            {
                return;
            }

            if (null != signal && signal.IsStoreData())
            {
                m_DataOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 1, 0);

                m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

                signal.SetDataOperator(m_DataOperator);

                // A new file gets its header written at once; for an existing file the stored
                // header is loaded into the signal.
                if (bCreate)
                {
                    SaveFileHeader(0);
                }
                else
                {
                    ReadFileHeader();
                }
            }

            return;
        }
        #endregion


        /// <summary>
        /// 根据类型创建一个信号
        /// </summary>
        /// <param name="_type">信号类型</param>
        /// <returns>创建的信号</returns>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;

            // _type is ignored. With no source, the signal keeps its default name and
            // InitSignal(source) is skipped.
            signal = CreateFilterSignal(null);

            return signal;
        }

        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, float[] buffer)
        {
            // Returns 0 when no save algorithm exists; otherwise returns the operator's result,
            // which UpdateDataSource uses as the saved position.
            FallFilterAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as FallFilterAlgorithm;

            if (null == saveDataAlgorithm)
            {
                return 0;
            }

            return saveDataAlgorithm.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            try//防止数据溢出
            {
                if (IsExistSourceSignal())
                {
                    // Nothing is processed unless some status is on.
                    if (!IsExistStatusOn())
                    {
                        return;
                    }

                    long nTotalDataPos = 0;
                    long nStoreDataPos = 0;
                    long nSavedDataPos = 0;
                    int nDataCount = 0;
                    int nInstantIndex = 0;
                    float[] lstBuffer = null;
                    List<DATAPOS> lstPos;
                    bool bJump = false;
                    int nIndex = 0;
                    FallFilterSignal desSignal = DesSignals[0] as FallFilterSignal;

                    Signal signal = m_SourceSignals[0];

                    if (null == desSignal)
                    {
                        return;
                    }

                    if (m_ProcessData.GetProcessData(signal, ref lstBuffer, 0, out nInstantIndex, out lstPos, out bJump, false))
                    {
                        // The end position is the last entry's start plus its count: a last entry
                        // at 4096 with 1024 samples records 5120 through SetPosCount before any
                        // block is handled.
                        nTotalDataPos = lstPos[lstPos.Count - 1].nTotalDataPos + lstPos[lstPos.Count - 1].nPerDataCount;
                        m_ProcessData.SetPosCount(nInstantIndex, nTotalDataPos);

                        int nOffset = 0;

                        // The whole buffer is filtered once; each position entry then takes its
                        // own block starting at the running offset.
                        m_FilterUser.Filter(lstBuffer);

                        // Blocks are cut from the filtered buffer in order. With counts 512 and
                        // 256, the first block copies elements 0..511, the offset moves to 512,
                        // and the second copies 512..767. A buffer shorter than the sum of the
                        // counts makes Array.Copy throw, and the outer catch logs it.
                        while (nIndex < lstPos.Count)
                        {
                            nStoreDataPos = lstPos[nIndex].nTotalDataPos;

                            nDataCount = (int)lstPos[nIndex].nPerDataCount;
                            nTotalDataPos = nStoreDataPos + nDataCount;

                            float[] blockBuffer = new float[nDataCount];
                            Array.Copy(lstBuffer, nOffset, blockBuffer, 0, nDataCount);

                            desSignal.SaveSerialDataToBuffer(nInstantIndex, nStoreDataPos, nDataCount, blockBuffer, 0, false);

                            // When data is not stored, the saved position defaults to the block
                            // end; otherwise SaveData's return value replaces it.
                            nSavedDataPos = nStoreDataPos + nDataCount;

                            if (desSignal.IsStoreData())
                            {
                                nSavedDataPos = SaveData(nInstantIndex, nStoreDataPos, nDataCount, blockBuffer);
                            }

                            if (m_IsOnLineStatus)
                            {
                                // In online status the count follows the saved position after each
                                // block.
                                SetCount(nSavedDataPos);
                            }

                            // Jump data is picked from the filtered block, not from the raw input.
                            DealJumpData(desSignal, nInstantIndex, nStoreDataPos, nDataCount, blockBuffer);
                            nOffset += nDataCount;

                            nIndex++;
                        }

                        //将数据推送给下一个数据结点；
                        for (int i = 0; i < m_DesSignals.Count; i++)
                        {
                            // Each destination is notified once per call, after all blocks have
                            // been handled.
                            this.m_DesSignals[i].FireDataChangedEvent(false);
                        }
                    }

                }
            }
            catch (Exception er)
            {
                // The exception is logged and swallowed, so blocks left in this call are dropped
                // without further notice.
                ObdeVio.Utility.WriteLog(er.Message + er.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, float[] lstBuffer)
        {
            // Uses the signal's own sample frequency. A null or empty result saves nothing.
            JUMPDATA[] arrJumpData = signal.GetJumpData().PickJumpData(nInstantIndex, nPos, nDataCount, lstBuffer, 0, signal.GetSampleFreq());

            if (null == arrJumpData || arrJumpData.Length == 0)
            {
                return;
            }

            signal.SaveJumpDataToBuffer(arrJumpData);

            if (signal.IsStoreData())
            {
                SaveJumpData(arrJumpData);
            }
        }

        /// <summary>
        /// 保存跳数的头信息
        /// </summary>
        protected void SaveJumpData(JUMPDATA[] lstJumpData)
        {
            // Does nothing when there is no save algorithm.
            FallFilterAlgorithm saveDataAlgorithm = GetSaveDataAlgorithm(false) as FallFilterAlgorithm;

            if (null != saveDataAlgorithm)
            {
                saveDataAlgorithm.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        public override void DelAllFile()
        {
            if (null != m_DataOperator)
            {
                // This node's file is deleted before the base class deletes its own files.
                m_DataOperator.DelFile();
            }

            base.DelAllFile();
        }

        public override void CloseFile()
        {
            // Closing runs in the opposite order to DelAllFile: the base closes first, then this
            // node's operator.
            base.CloseFile();
            if (null != m_DataOperator)
            {
                m_DataOperator.CloseFile();
            }
        }

        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // File name and suffix are read before base.LoadDHAlgorithm runs. A missing
            // FilterAlgParam element leaves the current parameters unchanged.
            ObdeVio.ExtFun.GetValue(node, "FileName", ref m_FileName);
            ObdeVio.ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);

            {
                XmlNode element = node.SelectSingleNode("FilterAlgParam");
                if (null != element)
                {
                    m_AlgParam.ReadGroupEx(element);
                }
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            //文件名
            ObdeVio.ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ObdeVio.ExtFun.AddChild(node, "FileName", m_FileName);

            // The parameters are saved under the FilterAlgParam child, the element name
            // LoadDHAlgorithm looks for.
            XmlElement element = node.OwnerDocument.CreateElement("FilterAlgParam");
            m_AlgParam.SaveGroupEx(element);
            node.AppendChild(element);

            base.SaveAlgorithm(node);
        }

        public Signal CreateFilterSignal(Signal signalSource)
        {
            FallFilterSignal signal = new FallFilterSignal();

            if (null != signalSource)
            {
                string strName = "";

                // The destination name is the source name plus "_Fall_Filter".
                strName = signalSource.GetName() + "_Fall_Filter";

                signal.ChangeSignalName(strName);

                signal.InitSignal(signalSource);
            }

            // Each call appends another destination. UpdateDataSource and the file code only use
            // the first one.
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);

            return signal;
        }

        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            // Signals that are not destinations are ignored. The auto-scale flag is stored even
            // when there is no source, but the range is copied from the first source only when
            // bAutoGetScale is true and a source exists.
            if(!IsExistDesSignal(signal))
            {
                return;
            }

            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;

            if(!bAutoGetScale)
            {
                return;
            }

            if(this.SourceSignals.Count == 0)
            {
                return;
            }

            signal.ChangeMaxMinValue(SourceSignals[0].GetMaxCoordValue(), SourceSignals[0].GetMinCoordValue());
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            if (bSaveFile)
            {
                // Enabling saving creates a new file in m_AlgDir; disabling it deletes the current
                // file.
                CreateOrOpenFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
        }

        public void DesignFilter()
        {
            List<double> outNum, outDen, source;
            // Evaluates the filter's frequency response over 8192 points at the current sample
            // frequency.
            m_FilterUser.filtFreqz(8192, GetSampleFreq(),  out outNum, out outDen, out source);
        }

        protected override void PrepareAlgModule(bool bClearFileData, bool bResetSignal)
        {
            // Source events are detached while the notch is rebuilt from GetFreqList at the
            // current sample frequency, then reattached. With bClearFileData, stored data is
            // cleared before the base preparation runs.
            DelEvents();

            m_FilterUser.CreateNotch(m_AlgParam.GetFreqList(GetSampleFreq()));

            DesignFilter();

            AddEvents();

            if (bClearFileData)
            {
                m_DataOperator.ClearData();
            }

            base.PrepareAlgModule(bClearFileData, bResetSignal);
        }


        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            FallFilterAlgorithm savealg = GetSaveDataAlgorithm(false) as FallFilterAlgorithm;
            // The filter's input state is reset at every sample start, after the base preparation.
            m_FilterUser.SetFirstInputState();
            if (null != savealg)
            {
                // Only the save algorithm's operator is set up for fast saving, using the mapped
                // byte count from the sample info.
                savealg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // A null or empty call leaves links unchanged and returns the current destinations.
            if (sourcesignals == null || sourcesignals.Length == 0)
                return m_DesSignals;

            // Existing links are torn down first. Only the first source is used, and any others
            // are ignored.
            DelAlgorithm();

            AddSourceSignal(sourcesignals[0]);
            CreateFilterSignal(sourcesignals[0]);

            PrepareAlgModule(false, true);

            if (!m_IsOnLineStatus)
            {
                // When offline, the node is set to offline parse status and a new file is created
                // in m_AlgDir.
                SetAlgSignalStatus(enumProcStatus.STATUS_OFFLINE_PARSE);
                CreateOrOpenFile(m_AlgDir, true);
            }

            return m_DesSignals;
        }

        private void DelEvents()
        {
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                //删除数据事件
                ClearSourceSignalEvent(m_SourceSignals[i]);
            }
        }

        private void AddEvents()
        {
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                //添加数据事件
                AddSourceSignalEvent(m_SourceSignals[i]);
            }
        }
    }
}
