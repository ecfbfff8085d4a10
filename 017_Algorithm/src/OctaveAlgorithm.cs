/*
 * Turns the first source signal into octave-band spectra. Time-series input is split by
 * OverlapBlockData into blocks, and each block gets DC removal, a window, an FFT, optional complex
 * averaging and Spectrum.CalSpectrum before Octave sums it into bands. Block input of interleaved
 * real/imaginary pairs only has its magnitude taken. Bands go to the OCTAVE signal and a .octave
 * file. Optional max and L10 statistics of the second-to-last band go to OCTAVESTAT signals and a
 * .octavestat file with the same file name. Settings live in m_AlgParam. LinkSignal builds signals
 * and files, PrepareSample resets running state, and UpdateDataSource processes each data change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using FuntionLib;
using AnalysisInterface;

namespace Algorithm
{
    public class OctaveAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Element name used by both SaveAlgorithm and SetValue for the statistics file suffix, so
        /// the two must stay identical.
        /// </summary>
        private const string XML_OCCTAVESTATSUFFIX = "OcctaveStatSuffix";
        public static int[] SupportSignalType = new int[]
        {
            SIGNALTYPE.OCTAVE,
            SIGNALTYPE.OCTAVESTAT
        };

        /// <summary>
        /// Master parameter set. Each band signal receives its own clone in InitAttriAndHeader, so
        /// later changes here reach those copies only where a setter pushes them, as SetWeightType
        /// does.
        /// </summary>
        public OctaveAlgParam m_AlgParam;
        private Octave m_Octave;
        private AddWindow m_AddWindow;
        private FFT m_FFT;
        private ComplexAverage m_CplxAverage;
        private OverlapBlockData m_averagefftwrap;
        /// <summary>
        /// Frequency step between FFT bins (sample rate divided by block size). It is set in
        /// PrepareAlgModule and handed to Octave for band summing.
        /// </summary>
        private double m_Delta;
        /// <summary>
        /// Scratch spectrum for CalSerialDatas. It only grows, to the block size, and StopSample
        /// empties it.
        /// </summary>
        private fcomplex[] m_Specs;
        /// <summary>
        /// History of the second-to-last band value of every block processed since
        /// Prepare10xDataBuffer. The max is taken over all of it, and the L10 value comes from its
        /// sorted order.
        /// </summary>
        List<float> dataBuffer10x = new List<float>();
        /// <summary>
        /// Writes the .octavestat file. Its header area is set to 4096 bytes in the constructor.
        /// </summary>
        SourceDataOperator m_OctaveStatDataOperator;
        private string m_OcctaveStatSuffix;
        /// <summary>
        /// Last computed L10 value. It is recomputed every tenth block and rewritten unchanged in
        /// between; until the first computation it is 0.
        /// </summary>
        private float tenvalue;

        public OctaveAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.OCTAVE_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_AlgParam = new OctaveAlgParam();
            m_Octave = new Octave();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_CplxAverage = new ComplexAverage();
            m_averagefftwrap = new OverlapBlockData();
            m_Specs = new fcomplex[0];
            m_FileSuffix = ".octave";
            m_OcctaveStatSuffix = ".octavestat";
            // A fresh GUID gives each new instance its own file name. SetValue replaces it with a
            // loaded name and Clone with a copied one.
            m_FileName = Guid.NewGuid().ToString();
            m_OctaveStatDataOperator = new SourceDataOperator();
            m_OctaveStatDataOperator.SetFileHeadSize(4096);
        }

        public override bool InitAlgorithm()
        {
            return base.InitAlgorithm();
        }

        #region 参数设置相关-----------------------------------------------

        #region 图形参数设置
        /// <summary>
        /// 设置Exp值
        /// </summary>
        /// <param name="expValue"></param>
        public void SetExpValue(float expValue)
        {
            m_AlgParam.m_ExpValue = expValue;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置分析块大小
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            // When the source delivers ready-made blocks, the size follows the source (see
            // RestParamFromBlockSignal), so a manual value is ignored.
            if (this.IsSourceSignalBlock())
            {
                return;
            }
            this.m_AlgParam.m_AnalysisBlcokSize = analysisBlockSize;
            // Output signals are given the new size too, so their block size matches the FFT
            // length.
            foreach (Signal signal in this.DesSignals)
            {
                signal.SetAnalysisBlockSize(analysisBlockSize);
            }
            this.AllParamSignalFileReset();
        }

        public bool IsAverageFFT()
        {
            return this.m_AlgParam.m_IsAverage;
        }
        public void SetAverage(bool bAverage)
        {
            this.m_AlgParam.m_IsAverage = bAverage;
            this.AllParamSignalFileReset();
        }


        /// <summary>
        /// 获取倍频程类型
        /// </summary>
        /// <returns></returns>
        public OCTAVE_TYPE GetOctaveType()
        {
            return this.m_AlgParam.m_OctaveType;
        }
        /// <summary>
        /// 设置倍频程类型
        /// </summary>
        /// <param name="octaveType"></param>
        public void SetOctaveType(OCTAVE_TYPE octaveType)
        {
            this.m_AlgParam.m_OctaveType = octaveType;
            // bChangeLow is false here. It is true only in SetStartFreqIndex, the one setter that
            // changes the low index.
            this.CalStartPosAndFreqNum(false);
            base.AllParamSignalFileReset();
        }

        public WEIGHT_TYPE GetWeightType()
        {
            return this.m_AlgParam.m_WeightType;
        }
        public void SetWeightType(WEIGHT_TYPE weightType)
        {
            this.m_AlgParam.m_WeightType = weightType;
            // Output signals hold cloned parameters, so the new weight is written into each
            // OctaveAlgParam copy as well. Signals whose attributes are not OctaveAttri are
            // skipped.
            foreach (Signal signal in this.m_DesSignals)
            {
                OctaveAttri octaveAttri = signal.GetAttri() as OctaveAttri;
                if (octaveAttri != null)
                {
                    octaveAttri.m_AlgParam.m_WeightType = weightType;
                }
            }
            this.CalStartPosAndFreqNum(false);
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 获取窗函数
        /// </summary>
        /// <returns></returns>
        public WIN_TYPE GetWinType()
        {
            return this.m_AlgParam.m_WindowParam.m_nWinType;
        }
        /// <summary>
        /// 设置窗函数
        /// </summary>
        /// <param name="wintype"></param>
        public void SetWinType(WIN_TYPE wintype)
        {
            this.m_AlgParam.m_WindowParam.m_nWinType = wintype;
            this.AllParamSignalFileReset();
        }

        public float GetStartFreq()
        {
            return m_AlgParam.m_StartFreq;
        }
        public void SetStartFreqIndex(int index)
        {
            m_AlgParam.m_OctaveLowIndex = index;
            this.CalStartPosAndFreqNum(true);
            this.AllParamSignalFileReset();
        }

        public float GetEndFreq()
        {
            return m_AlgParam.m_EndFreq;
        }
        public void SetEndFreqIndex(int index)
        {
            m_AlgParam.m_OctaveHighIndex = index;
            this.CalStartPosAndFreqNum(false);
            base.AllParamSignalFileReset();
        }

        private void CalStartPosAndFreqNum(bool bChangeLow)
        {
            // Recomputes the band layout from octave type and weight. The weight and both band
            // indices are passed by ref, so the call can change them. Start position, band count,
            // start frequency and end frequency are overwritten through out parameters.
            Octave.GetOctaveFreqNumAndStartPos((int)m_AlgParam.m_OctaveType, 
                ref m_AlgParam.m_WeightType, 
                ref m_AlgParam.m_OctaveHighIndex, 
                ref m_AlgParam.m_OctaveLowIndex, 
                out m_AlgParam.m_StartPos, 
                out m_AlgParam.m_CenterFreqNum, 
                out m_AlgParam.m_StartFreq, 
                out m_AlgParam.m_EndFreq, bChangeLow);
        }

        /// <summary>
        /// 获取平均类型
        /// </summary>
        /// <returns></returns>
        public AVERAGE_TYPE GetAverageType()
        {
            return m_AlgParam.m_AverageType;
        }
        /// <summary>
        /// 设置平均类型
        /// </summary>
        /// <param name="type"></param>
        public void SetAverageType(AVERAGE_TYPE type)
        {
            this.m_AlgParam.m_AverageType = type;
            this.AllParamSignalFileReset();
        }

        public void SetAverageCount(int nAverageCount)
        {
            this.m_AlgParam.m_AverageCount = nAverageCount;
            this.AllParamSignalFileReset();
        }
        /// <summary>
        /// 获取重叠比例
        /// </summary>
        /// <returns></returns>
        public int GetOverlap()
        {
            return this.m_AlgParam.m_Overlap;
        }
        /// <summary>
        /// 设置重叠比例
        /// </summary>
        /// <param name="nOverlap"></param>
        public void SetOverlap(int nOverlap)
        {
            this.m_AlgParam.m_Overlap = nOverlap;
            this.AllParamSignalFileReset();
        }

        public void SetSpectrumType(int nSpectrumType)
        {
            this.m_AlgParam.m_nSpectrumType = nSpectrumType;
            this.AllParamSignalFileReset();
        }
        #endregion

        #region 倍频带处理
        /// <summary>
        /// 设置是否求最大值
        /// </summary>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public void SetMaxValue(bool maxValue)
        {
            this.m_AlgParam.m_bMaxValue = maxValue;
            base.AllParamSignalFileReset();
            // Data type 0 selects the max statistics signal; SetTenValue uses 1 for the L10
            // signal.
            this.ResetDessignal(maxValue, 0);
        }

        public void SetTenValue(bool value)
        {
            this.m_AlgParam.m_bTenValue = value;
            this.AllParamSignalFileReset();
            this.ResetDessignal(value, 1);
        }

        public void SetDBRefMeterage(string value)
        {
            this.m_AlgParam.m_strDBRefMeterage = value;
            this.AllParamSignalFileReset();
        }
        public void SetIsDbAmp(bool value)
        {
            OctaveStatSignal maxSignal = null;
            OctaveStatSignal l10Signal = null;

            this.m_AlgParam.m_bDbAmp = value;
            this.AllParamSignalFileReset();
            // Only enabled statistic signals get their unit changed: dB when dB output is on,
            // otherwise the first source's unit.
            if (this.m_AlgParam.m_bMaxValue)
            {
                maxSignal = this.GetStatSignalByStatType(0);
                if (maxSignal != null)
                {
                    if (this.m_AlgParam.m_bDbAmp)
                    {
                        maxSignal.SetUnit("dB");
                    }
                    else
                    {
                        maxSignal.SetUnit(this.SourceSignals[0].GetUnit());
                    }
                }
            }
            if (this.m_AlgParam.m_bTenValue)
            {
                l10Signal = this.GetStatSignalByStatType(1);
                if (l10Signal != null)
                {
                    if (this.m_AlgParam.m_bDbAmp)
                    {
                        l10Signal.SetUnit("dB");
                    }
                    else
                    {
                        l10Signal.SetUnit(this.SourceSignals[0].GetUnit());
                    }
                }
            }
        }

        public void SetDBValue(double value)
        {
            this.m_AlgParam.m_dDB = value;
            this.AllParamSignalFileReset();
        }

        public void SetFreqValueNotAddWeight(bool value)
        {
            this.m_AlgParam.m_bFreqValueNotAddWeight = value;
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// 根据数据类型获取统计信号
        /// </summary>
        /// <param name="nStatType"></param>
        /// <returns></returns>
        private OctaveStatSignal GetStatSignalByStatType(int nStatType)
        {
            // Linear search that returns the first OctaveStatSignal whose attribute data type
            // matches (0 for max, 1 for L10), or null if none does.
            int nSignalIndex = 0;
            OctaveStatSignal octaveStatSignal = null;
            while (nSignalIndex < this.DesSignals.Count)
            {
                octaveStatSignal = this.DesSignals[nSignalIndex] as OctaveStatSignal;

                if (octaveStatSignal != null && octaveStatSignal.GetOctaveStatAttri().m_nDataType == nStatType)
                {
                    return octaveStatSignal;
                }

                nSignalIndex++;
            }

            return null;
        }
        /// <summary>
        /// 重设统计信号，根据类型
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dataType"></param>
        private void ResetDessignal(bool value, int dataType)
        {
            OctaveStatSignal statSignal = null;
            // Without a source there is nothing to name or initialise a statistics signal from, so
            // nothing changes.
            if (this.SourceSignals.Count() == 0)
            {
                return;
            }
            statSignal = this.GetStatSignalByStatType(dataType);
            if (value)
            {
                // An existing signal of that type is kept rather than duplicated. When offline, a
                // new signal also causes the files to be recreated.
                if (statSignal == null)
                {
                    this.CreateOctaveStatSignal(this.SourceSignals[0], dataType);
                    if (!this.m_IsOnLineStatus)
                    {
                        this.CreateOrOpenFile(this.m_AlgDir, true);
                    }
                }
            }
            else
            {
                if (statSignal != null)
                {
                    this.DelDesSignal(statSignal);
                }
            }
        }
        #endregion
        #endregion

        #region 文件相关------------------------------------------------

        /// <summary>
        /// 删除文件
        /// </summary>
        public override void DelAllFile()
        {
            // Both the band file and the statistics file are deleted when present.
            if (base.m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (this.m_OctaveStatDataOperator != null)
            {
                this.m_OctaveStatDataOperator.DelFile();
            }
        }
        #endregion

        #region 保存及装载相关-----------------------------------------
        /// <summary>
        /// 保存算子内容
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            // The child names written here (FileName, FileSuffix, statistics suffix,
            // OctaveAlgParam) are the ones SetValue matches on load. The base class writes its own
            // elements after them.
            System.Xml.XmlElement tmpNode;
            tmpNode = node.OwnerDocument.CreateElement("FileName");
            tmpNode.InnerText = this.m_FileName;
            node.AppendChild(tmpNode);

            tmpNode = node.OwnerDocument.CreateElement("FileSuffix");
            tmpNode.InnerText = this.m_FileSuffix;
            node.AppendChild(tmpNode);

            tmpNode = node.OwnerDocument.CreateElement(XML_OCCTAVESTATSUFFIX);
            tmpNode.InnerText = this.m_OcctaveStatSuffix;
            node.AppendChild(tmpNode);

            tmpNode = node.OwnerDocument.CreateElement("OctaveAlgParam");
            this.m_AlgParam.SaveAlgParam(tmpNode);
            node.AppendChild(tmpNode);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 装载算子内容
        /// </summary>
        /// <param name="node"></param>
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Each child goes through SetValue first, so file names and parameters are in
                // place before the base class loads.
                this.SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }
        
        protected void SetValue(System.Xml.XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "FileName":
                    m_FileName = strValue;
                    break;
                case "FileSuffix":
                    m_FileSuffix = strValue;
                    break;
                case XML_OCCTAVESTATSUFFIX:
                    this.m_OcctaveStatSuffix = strValue;
                    break;
                case "OctaveAlgParam":
                    // The OctaveAlgParam element itself is passed in, and ReadAlgParam reads its
                    // children.
                    this.m_AlgParam.ReadAlgParam(node);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 克隆相关-----------------------------------

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone is cast back to OctaveAlgorithm. The parameters get a separate copy,
            // but file name and suffix are copied over, so after PrepareAlgModule the clone opens
            // files of that same name in strDirectory.
            OctaveAlgorithm _octaveAlgorithm = (OctaveAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            _octaveAlgorithm.m_AlgParam = m_AlgParam.Clone();
            _octaveAlgorithm.m_FileName = m_FileName;
            _octaveAlgorithm.m_FileSuffix = m_FileSuffix;
            _octaveAlgorithm.m_AlgParam.m_AnalysisBlcokSize = m_AlgParam.m_AnalysisBlcokSize;

            _octaveAlgorithm.PrepareAlgModule(false, true);
            _octaveAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return _octaveAlgorithm;
        }
        public override void StopSample()
        {
            // The operators used are those of the algorithm GetSaveDataAlgorithm returns, and
            // ModifyFileLength is called on both of them. When there is no such algorithm, only
            // the scratch spectrum is released.
            OctaveAlgorithm _tempAlg = this.GetSaveDataAlgorithm(false) as OctaveAlgorithm;
            if (_tempAlg != null)
            {
                _tempAlg.m_DataOperator.ModifyFileLength();
                _tempAlg.m_OctaveStatDataOperator.ModifyFileLength();
            }
            m_Specs = new fcomplex[0];
            base.StopSample();
        }

        #endregion


        #region 采集数据相关--------------------------

        public override int GetFileOperatorCount()
        {
            return 1;
        }
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Headers are written only when offline and when the first output signal is an OCTAVE
            // signal that stores data. In each file the FileHeadInfo bytes sit at offset 0, with
            // the signal header right after them.
            if (this.m_IsOnLineStatus)
            {
                return;
            }
            if (m_DataOperator == null)
            {
                return;
            }
            OctaveSignal octaveSignal = base.DesSignals[0] as OctaveSignal;
            if (!octaveSignal.IsStoreData())
            {
                return;
            }
            byte[] buff;
            byte[] headerBuff;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // The size recorded in FileHeadInfo is the marshalled size of the signal's header
            // type. ReadFileHeader uses it to know how many bytes to read back.
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(octaveSignal.GetHeaderType()), bCorectSaveFlag);
            buff = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0, buff, 0, buff.Length);
            headerBuff = ObjectBytesMutualConvert.ObjectToBytes(octaveSignal.GetHeader());
            m_DataOperator.WriteHeadData(buff.Length, headerBuff, 0, headerBuff.Length);

            // The statistics file gets a header only when at least one statistic is enabled and a
            // storing OCTAVESTAT signal exists.
            if (!m_AlgParam.m_bMaxValue && !m_AlgParam.m_bTenValue)
            {
                return;
            }
            if (m_OctaveStatDataOperator == null)
            {
                return;
            }
            OctaveStatSignal statSignal = this.DesSignals.Find(F => F.GetSignalType() == SIGNALTYPE.OCTAVESTAT) as OctaveStatSignal;
            if (statSignal == null || !statSignal.IsStoreData())
            {
                return;
            }
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(statSignal.GetHeaderType()), bCorectSaveFlag);
            buff = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_OctaveStatDataOperator.WriteHeadData(0, buff, 0, buff.Length);
            headerBuff = ObjectBytesMutualConvert.ObjectToBytes(statSignal.GetHeader());
            m_OctaveStatDataOperator.WriteHeadData(buff.Length, headerBuff, 0, headerBuff.Length);
        }

        /// <summary>
        /// 读取文件头
        /// </summary>
        private void ReadFileHeader()
        {
            if (this.m_IsOnLineStatus)
            {
                return;
            }
            if (m_DataOperator == null)
            {
                return;
            }
            OctaveSignal octaveSignal = base.DesSignals[0] as OctaveSignal;
            if (!octaveSignal.IsStoreData())
            {
                return;
            }
            byte[] headInfoBuffer;
            byte[] data = null;
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            // FileHeadInfo is read first, at its marshalled size. The signal header is read only
            // if IsFlagCorrect passes, starting at GetHeadInfoSize and running GetSignalHeaderSize
            // bytes. Otherwise the signal keeps its current header.
            int size = Marshal.SizeOf(typeof(FileHeadInfo));
            headInfoBuffer = new byte[size];
            m_DataOperator.ReadHeadData(headInfoBuffer, 0, headInfoBuffer.Length);
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headInfoBuffer, 0, headInfoBuffer.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                data = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_DataOperator.ReadHeadData(data, fileHeadInfo.GetHeadInfoSize(), data.Length);
                SignalHeader head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(data, 0, data.Length, octaveSignal.GetHeaderType());
                octaveSignal.SetHeader(head);
            }
            // Unlike SaveFileHeader, this part does not check the max and L10 flags, only that a
            // storing OCTAVESTAT signal exists.
            OctaveStatSignal statSignal = this.DesSignals.Find(F => F.GetSignalType() == SIGNALTYPE.OCTAVESTAT) as OctaveStatSignal;
            if (statSignal == null || !statSignal.IsStoreData())
            {
                return;
            }
            headInfoBuffer = new byte[size];
            m_OctaveStatDataOperator.ReadHeadData(headInfoBuffer, 0, headInfoBuffer.Length);
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(headInfoBuffer, 0, headInfoBuffer.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            if (fileHeadInfo != null && fileHeadInfo.IsFlagCorrect())
            {
                data = new byte[fileHeadInfo.GetSignalHeaderSize()];
                m_OctaveStatDataOperator.ReadHeadData(data, fileHeadInfo.GetHeadInfoSize(), data.Length);
                SignalHeader head = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(data, 0, data.Length, statSignal.GetHeaderType());
                statSignal.SetHeader(head);
            }
        }
        #endregion

        #region 设置数据源-------------------------
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Files are used only offline, and only when the first output signal is an
            // OctaveSignal that stores data.
            if (this.m_IsOnLineStatus)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            OctaveSignal signal = base.DesSignals[0] as OctaveSignal;
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            signal.SetDataOperator(m_DataOperator);
            // Each block in the band file holds one float (4 bytes) per octave band, matching the
            // band count SaveBlockData writes in DealAndSaveData.
            m_DataOperator.SetParam(base.m_SampleDataCollect, 4 * m_Octave.GetFreqCount(), this.GetInstantBlockSize(), this.GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDir, this.m_FileName, this.m_FileSuffix, bCreate, false, true);
            // Both statistics signals share the one .octavestat operator. Each is fetched by its
            // data type, so the matching signal must exist whenever its flag is set.
            OctaveStatSignal statSignal = DesSignals.Find(F => F.GetSignalType() == SIGNALTYPE.OCTAVESTAT) as OctaveStatSignal;
            if (statSignal != null && statSignal.IsStoreData())
            {
                if (m_AlgParam.m_bMaxValue)
                {
                    this.GetStatSignalByStatType(0).SetDataOperator(m_OctaveStatDataOperator);
                }
                if (m_AlgParam.m_bTenValue)
                {
                    this.GetStatSignalByStatType(1).SetDataOperator(m_OctaveStatDataOperator);
                }
                // DealAndSaveData writes two floats, max then L10, per block into this file.
                m_OctaveStatDataOperator.SetParam(base.m_SampleDataCollect, 4, this.GetInstantBlockSize(), base.GetSampleFreq(), 2, 0);
                m_OctaveStatDataOperator.OpenFile(strDir, this.m_FileName, this.m_OcctaveStatSuffix, bCreate, false, true);
            }
            // bCreate decides the header direction: a new file has its headers written, an
            // existing one has them read back.
            if (bCreate)
            {
                this.SaveFileHeader(0);
            }
            else 
            {
                this.ReadFileHeader();
            }
        }
        #endregion

        #region 通道相关----------------------------
        /// <summary>
        /// 创建Signal
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            Signal _s = null;
            switch (_type)
            {
                case SIGNALTYPE.OCTAVESTAT:
                    {
                        // The new signal is the max signal when max is enabled and none exists
                        // yet, otherwise L10. CreateOctaveStatSignal returns null if the chosen
                        // statistic is disabled.
                        int nDataType = (this.m_AlgParam.m_bMaxValue && this.GetStatSignalByStatType(0) == null) ? 0 : 1;
                        _s = this.CreateOctaveStatSignal(null, nDataType);
                        break;
                    }
                case SIGNALTYPE.OCTAVE:
                    {
                        _s = this.CreateOctaveSignal(null);
                        break;
                    }
                default:
                    break;
            }
            return _s;
        }

        /// <summary>
        /// 创建倍频程信号
        /// </summary>
        /// <param name="signalSource"></param>
        /// <returns></returns>
        public Signal CreateOctaveSignal(Signal signalSource)
        {
            OctaveSignal _signal = new OctaveSignal();

            if (signalSource != null)
            {
                // A block source first supplies the block size, before the signal is named and
                // initialised.
                if (signalSource.IsBlcokSerial())
                {
                    RestParamFromBlockSignal();
                }
                _signal.ChangeSignalName(this.GetSignalName(_signal.GetSignalType(), signalSource.GetName()));
                _signal.InitSignal(signalSource);
                if (_signal.IsAutoGetScale())
                {
                    _signal.UpdateMaxMinCoordValue(signalSource.GetMaxCoordValue(), 0);
                }
            }
            this.InitAttriAndHeader(_signal);
            this.InitSignal(_signal);
            this.AddDesSignal(_signal);
            // Renaming the band signal also renames the enabled statistic signals to match.
            _signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(_signal_EventSignalNameChanged);

            return _signal;
        }
        void _signal_EventSignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            string desSignalName = e.datachangesignal.GetName();
            Signal maxSignal = this.GetStatSignalByStatType(0);
            Signal l10Signal = this.GetStatSignalByStatType(1);
            if (this.m_AlgParam.m_bMaxValue && maxSignal != null)
            {
                // Example: renaming the band signal to "X" makes the statistics "X_MAX" and
                // "X_L10".
                maxSignal.ChangeSignalName(desSignalName + "_MAX");
            }
            if (this.m_AlgParam.m_bTenValue && l10Signal != null)
            {
                l10Signal.ChangeSignalName(desSignalName + "_L10");
            }
        }

        /// <summary>
        /// 创建倍频程统计信号
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private Signal CreateOctaveStatSignal(Signal source, int dataType)
        {
            // With no output signals there is no OCTAVE signal to take the name from, so null is
            // returned.
            if (DesSignals.Count == 0)
            {
                return null;
            }
            OctaveStatSignal statSignal = null;
            // Statistic names come from the OCTAVE output signal, so that signal must be created
            // first, as LinkSignal does. If the matching flag is off, null is returned.
            string signalName = this.DesSignals.Find(F => F.GetSignalType() == SIGNALTYPE.OCTAVE).GetName();
            if (this.m_AlgParam.m_bMaxValue && dataType == 0)
            {
                statSignal = this.CreateStatDataSignal<OctaveStatSignal>(source, signalName + "_MAX");
                OctaveStatAttri octaveStatAttri = statSignal.GetAttri();
                octaveStatAttri.m_nDataType = 0;
            }
            if (this.m_AlgParam.m_bTenValue && dataType == 1)
            {
                statSignal = this.CreateStatDataSignal<OctaveStatSignal>(source, signalName + "_L10");
                OctaveStatAttri octaveStatAttri = statSignal.GetAttri();
                octaveStatAttri.m_nDataType = 1;
            }
            return statSignal;
        }
        private T CreateStatDataSignal<T>(Signal sourceSignal, string signalName)
        {
            // T needs a public parameterless constructor for Activator. A T that is not a Signal
            // yields default(T) and is not added.
            T tSignal = System.Activator.CreateInstance<T>();
            Signal signal = tSignal as Signal;
            if (signal == null)
            {
                return default(T);
            }
            // The name and source-based initialisation happen only when a source is given. The
            // unit becomes dB when dB output is on, before the signal is registered.
            if (sourceSignal != null)
            {
                signal.ChangeSignalName(signalName);
                signal.InitSignal(sourceSignal);
            }
            this.InitAttriAndHeader(signal);
            if (this.m_AlgParam.m_bDbAmp)
            {
                signal.SetUnit("dB");
            }
            base.InitSignal(signal);
            base.AddDesSignal(signal);
            return tSignal;
        }


        /// <summary>
        /// 设置通道是否为自动获取显示范围
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="bAutoGetScale"></param>
        /// <returns></returns>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            if (!base.IsExistDesSignal(signal))
            {
                return;
            }
            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            // Switching auto-scale on immediately applies the first source's maximum coordinate
            // value.
            if (bAutoGetScale && this.SourceSignals.Count() != 0)
            {
                signal.ChangeMaxMinValue(this.SourceSignals[0].GetMaxCoordValue(), 0);
            }
        }


        protected string GetSignalName(int signaltype, string strSourceName)
        {
            // Example: source "Ch1" gives "Ch1_" followed by the query's name for the signal type.
            return strSourceName + "_" + this.m_AlgorithmQuery.GetSignalTypeName(signaltype);
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            for (int i = 0; i < this.DesSignals.Count; i++)
            {
                if (lstSignalSerialNumber.Contains(this.DesSignals[i].GetSerialNumber()))
                {
                    if (bSaveFile)
                    {
                        // Turning saving on recreates the files for the whole algorithm, once for
                        // each selected signal.
                        this.CreateOrOpenFile(this.m_AlgDir, true);
                    }
                    else
                    {
                        // Turning saving off deletes the data file that belongs to the selected
                        // signal.
                        if (this.DesSignals[i].GetSignalType() == SIGNALTYPE.OCTAVESTAT)
                        {
                            this.m_OctaveStatDataOperator.DelFile();
                        }
                        else
                        {
                            this.m_DataOperator.DelFile();
                        }
                    }
                }
            }
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal.GetSignalType() == SIGNALTYPE.OCTAVE)
            {
                OctaveSignal octaveSignal = signal as OctaveSignal;
                if (octaveSignal == null)
                {
                    return;
                }
                OctaveHeader octaveHeader = octaveSignal.GetOctaveHeader();
                OctaveAttri octaveAttri = octaveSignal.GetOctaveAttri();
                // The band signal gets its own copy of the current parameters, and its header is
                // then built from that copy.
                octaveAttri.m_AlgParam = this.m_AlgParam.Clone();
                octaveHeader.UpdateHeader(octaveAttri);
                octaveSignal.SetAnalysisBlockSize(m_AlgParam.m_AnalysisBlcokSize);
                return;
            }
            if (signal.GetSignalType() == SIGNALTYPE.OCTAVESTAT)
            {
                OctaveStatSignal statSignal = signal as OctaveStatSignal;
                if (statSignal == null)
                {
                    return;
                }
                OctaveStatHeader octStatHeader = statSignal.GetOctaveStatHeader();
                OctaveStatAttri octStatAttri = statSignal.GetOctaveStatAttri();
                // A statistics signal's header is built from its own attributes; no parameter copy
                // is made for it.
                octStatHeader.UpdateHeader(octStatAttri);
                statSignal.SetAnalysisBlockSize(m_AlgParam.m_AnalysisBlcokSize);
                return;
            }
        }

        public override void CloseFile()
        {
            // The base class closes first, then both file operators are closed.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_OctaveStatDataOperator != null)
            {
                m_OctaveStatDataOperator.CloseFile();
            }
        }

        public override List<Signal> LinkSignal(params Signal[] sourceSignal)
        {
            // Only the first source is used. Null or empty input returns null and changes nothing.
            if (sourceSignal == null || sourceSignal.Length == 0)
            {
                return null;
            }
            // Existing links and signals are cleared first. The band signal must be created before
            // the statistic signals, because their names come from it.
            this.DelAlgorithm();
            this.AddSourceSignal(sourceSignal[0]);
            this.CreateOctaveSignal(sourceSignal[0]);
            if (this.m_AlgParam.m_bMaxValue)
            {
                this.CreateOctaveStatSignal(sourceSignal[0], 0);
            }
            if (this.m_AlgParam.m_bTenValue)
            {
                this.CreateOctaveStatSignal(sourceSignal[0], 1);
            }

            if (!this.m_IsOnLineStatus)
            {
                this.SetAlgSignalStatus(1);
                this.CreateOrOpenFile(this.m_AlgDir, true);
            }
            this.PrepareAlgModule(false, true);
            // Returns the algorithm's own output list, not a copy.
            return this.m_DesSignals;
        }
        #endregion

        private void Prepare10xDataBuffer()
        {
            // Called from PrepareSample, so max and L10 cover only the blocks of the current run.
            dataBuffer10x.Clear();
            tenvalue = 0;
        }
        #region 算法相关--------------------------
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            float fSampleFrq;

            if (this.m_DesSignals.Count != 0)
            {
                fSampleFrq = this.m_DesSignals[0].GetSampleFreq();
            }
            else
            {
                fSampleFrq = 1000f;
            }
            // Example: 25600 Hz with 8192-point blocks gives a bin step of 3.125 Hz. Without
            // output signals, 1000 Hz is assumed.
            m_Delta = fSampleFrq / m_AlgParam.m_AnalysisBlcokSize;

            if (m_AlgParam.m_IsAverage)
            {
                m_CplxAverage.SetAttribute(m_AlgParam.m_AnalysisBlcokSize, m_AlgParam.m_AverageType, 0);
                m_CplxAverage.ResetAverage();
                if (this.m_IsOnLineStatus)
                {
                    // The overlap setting is used only with averaging. The last SetWrapInfo
                    // argument is 10 online with averaging, 1 online without averaging, and 0
                    // offline.
                    this.m_averagefftwrap.SetWrapInfo(m_AlgParam.m_AnalysisBlcokSize, m_AlgParam.m_Overlap, 10);
                }
                else
                {
                    this.m_averagefftwrap.SetWrapInfo(m_AlgParam.m_AnalysisBlcokSize, m_AlgParam.m_Overlap, 0);
                }
            }
            else
            {
                m_CplxAverage.Clear();
                if (this.m_IsOnLineStatus)
                {
                    this.m_averagefftwrap.SetWrapInfo(m_AlgParam.m_AnalysisBlcokSize, 0, 1);
                }
                else
                {
                    this.m_averagefftwrap.SetWrapInfo(m_AlgParam.m_AnalysisBlcokSize, 0, 0);
                }
            }
            m_CplxAverage.SetExpValue(m_AlgParam.m_ExpValue);
            m_AddWindow.SetAttribute(m_AlgParam.m_WindowParam, m_AlgParam.m_AnalysisBlcokSize, fSampleFrq);
            this.m_averagefftwrap.ReSet();

            // The band layout is recomputed before Octave is configured, so start position and
            // band count match the current type, weight and indices.
            this.CalStartPosAndFreqNum(false);
            m_Octave.SetOctaveParam(m_AlgParam.m_OctaveType, m_AlgParam.m_WeightType, m_AlgParam.m_OctaveHighIndex, m_AlgParam.m_OctaveLowIndex);
            m_Octave.SetWinType(m_AlgParam.m_WindowParam.m_nWinType);
            if (bDelFileData)
            {
                // Only the band file's data is cleared here.
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            OctaveAlgorithm _desAlg = GetSaveDataAlgorithm(false) as OctaveAlgorithm;
            if (_desAlg != null)
            {
                // Fast saving is opened on both files of the algorithm GetSaveDataAlgorithm
                // returns, using the sample info's byte count.
                _desAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                _desAlg.m_OctaveStatDataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // The block splitter and the averager restart with each run, so blocks from a previous
            // run do not mix in.
            m_averagefftwrap.ReSet();
            if (m_AlgParam.m_IsAverage)
            {
                m_CplxAverage.ResetAverage();
            }
            else
            {
                m_CplxAverage.Clear();
            }
            this.Prepare10xDataBuffer();
        }
        private bool CalFFT(float[] _aData, fcomplex[] aSpec)
        {
            if (_aData == null)
                return false;
            if (aSpec == null)
                return false;
            // aSpec must be at least as long as the block. Any failing step returns false, and the
            // caller skips the block.
            if (aSpec.Length < _aData.Length)
            {
                return false;
            }     
            // DC removal, windowing and the FFT run in this order on the block array itself. The
            // spectrum is then copied into aSpec.
            if (CommonFunc.MoveDC(_aData, _aData.Length)==false)
            {
                return false;
            }
            if(m_AddWindow.window(_aData, _aData.Length)==false)
            {
                return false;
            }
            if(m_FFT.fft(_aData.Length, _aData)==false)
            {
                return false;
            }
            m_FFT.GetSpec(aSpec);
            return true;

        }

        protected long SaveBlockData(int nBlockIndex, float[] buffer, int count)
        {
            // Block data is written through the algorithm GetSaveDataAlgorithm returns; 0 is
            // returned when there is none.
            OctaveAlgorithm algorithm = this.GetSaveDataAlgorithm(false) as OctaveAlgorithm;
            if (algorithm == null)
            {
                return 0L;
            }
            return algorithm.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }
        /// <summary>
        /// 一个数据块的最少缓冲区
        /// </summary>
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            // Reserves ten analysis blocks of floats. For example, 8192 samples give 8192 × 4 × 10
            // = 327680 bytes, before the base class adds its own need.
            nTmpBufferSize += m_AlgParam.m_AnalysisBlcokSize * sizeof(float) * 10;
            int needBlockSize = base.NeedOneBlockBufferSize(ref nTmpBufferSize);
            return needBlockSize;
        }
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            Signal signal;
            Signal signal2;
            if (!base.IsExistSourceSignal() || !base.IsExistStatusOn())
            {
                return;
            }
            signal = m_SourceSignals[0];
            signal2 = base.DesSignals.Find(F => F.GetSignalType() == SIGNALTYPE.OCTAVE);
            try
            {
                bool bSaveData = false;
                // The two checks run independently, so a source reporting both kinds is processed
                // on both paths.
                if (signal.IsTimeSerial())
                {
                    this.CalSerialDatas(signal, signal2, ref bSaveData);
                }
                if (signal.IsBlcokSerial())
                {
                    this.CalBlocksDatas(signal, signal2, ref bSaveData);
                }
                // Listeners of every output signal are notified only when at least one block was
                // processed.
                if (bSaveData)
                {
                    for (int num = 0; num < base.DesSignals.Count; num++)
                    {
                        base.DesSignals[num].FireDataChangedEvent(false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
            }
        }

        private void CalSerialDatas(Signal sourceSiganl, Signal desSignal, ref bool bDeal)
        {
            float[] aData = null;
            bool bNext;
            int nInstantIndex;
            List<DATAPOS> lstDATAPOS;
            if (!m_ProcessData.GetProcessData(sourceSiganl, ref aData, 0, out nInstantIndex, out lstDATAPOS, out bNext, false))
            {
                return;
            }
            int nSpecSize = m_AlgParam.m_AnalysisBlcokSize;
            int nInstantBlockIndex = 0;
            // nEndPos is one past the last sample delivered: the start of the last segment plus
            // its count.
            long nEndPos = lstDATAPOS[lstDATAPOS.Count - 1].nTotalDataPos + lstDATAPOS[lstDATAPOS.Count - 1].nPerDataCount;
            m_ProcessData.SetPosCount(nInstantIndex, nEndPos);
            if (m_Specs.Length < nSpecSize)
            {
                m_Specs = new fcomplex[nSpecSize];
            }
            bDeal = false;
            int nOffsetPos = 0;
            for (int i = 0; i < lstDATAPOS.Count; i++)
            {
                // Each segment is fed to the block splitter at its offset within aData, and the
                // splitter returns how many complete blocks are now ready. nOffsetPos advances
                // past the segment either way.
                int nAvailaLenth = m_averagefftwrap.FillData(lstDATAPOS[i].nTotalDataPos, aData, (int)lstDATAPOS[i].nPerDataCount, nOffsetPos);
                nOffsetPos += (int)lstDATAPOS[i].nPerDataCount;
                if (nAvailaLenth == 0)
                {
                    continue;
                }
                nInstantBlockIndex = m_averagefftwrap.GetStartBlockIndex();
                List<float[]> blockDatas = m_averagefftwrap.GetProcessBlockData();
                // nInstantBlockIndex advances even when a block is skipped, so later blocks keep
                // their positions.
                for (int lTemp = 0; lTemp < nAvailaLenth; lTemp++, nInstantBlockIndex++)
                {
                    float[] blockData = blockDatas[lTemp];

                    if (m_AlgParam.m_IsAverage)
                    {
                        if (!this.CalFFT(blockData, m_Specs))
                        {
                            continue;
                        }
                        bDeal = true;
                        // With averaging, the spectrum is added to the running complex average and
                        // the averaged amplitudes are taken; without it, the amplitude comes from
                        // this FFT alone. Either way, blockData then goes on to
                        // Spectrum.CalSpectrum and DealAndSaveData as the amplitude array.
                        m_CplxAverage.SetOrginalData(m_Specs);
                        m_CplxAverage.GetAmp(blockData);
                    }
                    else
                    {
                        if (!this.CalFFT(blockData, m_Specs))
                        {
                            continue;
                        }
                        bDeal = true;
                        m_FFT.GetAmple(blockData);
                    }
                    Spectrum.CalSpectrum(m_AlgParam.m_nSpectrumType,
                                        blockData,
                                        nSpecSize,
                                        0,
                                        desSignal.GetSampleFreq(),
                                        (int)m_AlgParam.m_WindowParam.m_nWinType);
                    this.DealAndSaveData(desSignal, nInstantIndex, nInstantBlockIndex, blockData);
                }
            }
        }

        private void CalBlocksDatas(Signal sourceSiganl, Signal desSignal, ref bool bDeal)
        {
            int nInstantIndex = 0;
            int dataCount = sourceSiganl.GetAnalysisBlockSize();
            int nBlockIndex = sourceSiganl.GetBufferMaxBlockIndex();
            System.Console.WriteLine("nBlockIndex:" + nBlockIndex);
            float[] fltAmpData = null;
            float[] fDatas = null;
            // The newest block in the source buffer is read. It must hold 2 × dataCount values,
            // real and imaginary interleaved, or the block is skipped.
            sourceSiganl.ReadBlockDataFromBuffer(nBlockIndex, 0, dataCount, ref fDatas, ref fltAmpData);
            if (fDatas == null)
            {
                return;
            }
            if (fDatas.Length != 2 * dataCount)
            {
                return;
            }
            // Any amplitude array the read returned is replaced by a fresh one computed from the
            // pairs.
            fltAmpData = new float[dataCount];
            bDeal = true;
            this.GetAmple(dataCount, fDatas, fltAmpData);
            Spectrum.CalSpectrum(m_AlgParam.m_nSpectrumType,
                                fltAmpData,
                                dataCount,
                                0,
                                desSignal.GetSampleFreq(),
                                (int)m_AlgParam.m_WindowParam.m_nWinType);
            this.DealAndSaveData(desSignal, nInstantIndex, nBlockIndex, fltAmpData);
        }

        private void GetAmple(int dataCount, float[] fDatas, float[] resultDatas)
        {
            int i = 0;

            for (; i < dataCount; i++)
            {
                // Example: the pair (3, 4) gives amplitude 5.
                resultDatas[i] = (float)Math.Sqrt(fDatas[2 * i] * fDatas[2 * i] + fDatas[2 * i + 1] * fDatas[2 * i + 1]);
            }

        }
        protected void DealAndSaveData(Signal signal, int nInstantIndex, int nBlockIndex, float[] fltAmpData)
        {
            float[] fBuffer;
            fBuffer = new float[m_Octave.GetFreqCount()];
            // Sums the FFT amplitudes into m_Octave's bands, using the first output signal's
            // analysis frequency and the bin step m_Delta. fXBuffer receives the band x values for
            // the same count.
            m_Octave.GetOctaveDataFromFFT(fltAmpData, base.DesSignals[0].GetAnalysisFreq(), m_Delta, fBuffer, m_AlgParam.m_bFreqValueNotAddWeight);
            float[] fXBuffer = new float[m_Octave.GetFreqCount()];
            Octave.GetOctaveXValue((int)m_AlgParam.m_OctaveType, m_AlgParam.m_StartPos, m_Octave.GetFreqCount(), fXBuffer);
            int nIndex = signal.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);

            if (this.m_AlgParam.m_bMaxValue || this.m_AlgParam.m_bTenValue)
            {
                // Only the second-to-last band value of each block feeds the statistics.
                this.dataBuffer10x.Add(fBuffer[fBuffer.Length - 2]);

                //计算最大值
                float maxValue = 0f;
                if (this.m_AlgParam.m_bMaxValue)
                {
                    // The max covers the whole history since the run started. With dB output, 0.02
                    // against the default reference 0.000002 gives 80 dB. With max disabled, 0 is
                    // written in its place.
                    maxValue = this.dataBuffer10x.Max();
                    if (this.m_AlgParam.m_bDbAmp)
                    {
                        maxValue = (float)(20 * Math.Log10(maxValue / this.m_AlgParam.m_dDB));
                    }
                }
                if (this.m_AlgParam.m_bTenValue && this.dataBuffer10x.Count % 10 == 0)
                {
                    // Every tenth block the history is sorted in descending order, and the value
                    // at position count × 0.1 − 1 is taken: 10 values give index 0 (the largest),
                    // 20 values give index 1. A result of 0 is not converted to dB.
                    this.dataBuffer10x.Sort(SortNum);
                    this.tenvalue = this.dataBuffer10x[(int)(this.dataBuffer10x.Count * 0.1 - 1)];
                    if (this.m_AlgParam.m_bDbAmp && this.tenvalue != 0)
                    {
                        this.tenvalue = (float)(20 * Math.Log10(this.tenvalue / this.m_AlgParam.m_dDB));
                    }
                }

                OctaveStatSignal soundSignal = this.DesSignals.Find(F => F.GetSignalType() == SIGNALTYPE.OCTAVESTAT) as OctaveStatSignal;
                float[] valueBuffer = null;
                // The x value for this block comes from the OCTAVESTAT signal, which must exist
                // whenever a statistic is enabled.
                soundSignal.CalXData(nIndex, 1, ref valueBuffer);
                float[] statValues = new float[2];
                statValues[0] = maxValue;
                statValues[1] = this.tenvalue;
                // The statistics file gets the pair (max, L10) for every block, even when only one
                // statistic is enabled.
                SaveData(nIndex, 1, this.ConvertfloatTobyte(statValues, 2, 0));
                if (this.m_AlgParam.m_bMaxValue)
                {
                    this.GetStatSignalByStatType(0).SaveStatDataToBuffer(nInstantIndex, nIndex, maxValue, valueBuffer[0], null, false);
                }
                if (m_AlgParam.m_bTenValue)
                {
                    this.GetStatSignalByStatType(1).SaveStatDataToBuffer(nInstantIndex, nIndex, this.tenvalue, valueBuffer[0], null, false);
                }
            }
            // The band values always go to the signal's buffer; the file write below depends on
            // averaging.
            signal.SaveBlockDataToBuffer(nIndex, m_Octave.GetFreqCount(), fBuffer, fXBuffer, false, false);
            bool bSaveData = false;
            if (m_AlgParam.m_IsAverage)
            {
                int nCurrentAverageCount = m_CplxAverage.GetAverageCount();
                // With averaging, a count of 0 saves every block at its own index. Otherwise a
                // block is saved only when the running average reaches the count, at nIndex /
                // count (index 7 with count 4 becomes 1), and the average then restarts. Without
                // averaging, the file is written only if the signal stores data.
                if (nCurrentAverageCount == m_AlgParam.m_AverageCount || m_AlgParam.m_AverageCount == 0)
                {
                    bSaveData = true;
                    if (m_AlgParam.m_AverageCount != 0)
                    {
                        nIndex /= m_AlgParam.m_AverageCount;
                        m_CplxAverage.ResetAverage();
                    }
                }
            }
            else if (signal.IsStoreData())
            {
                bSaveData = true;
            }

            if (!bSaveData)
            {
                return;
            }

            this.SaveBlockData(nIndex, fBuffer, m_Octave.GetFreqCount());
        }
        private static int SortNum(float val1, float val2)
        {
            // Puts larger values first, giving the descending order the L10 index relies on.
            if (val1 > val2)
            {
                return -1;
            }
            if (val1 < val2)
            {
                return 1;
            }
            return 0;
        }

        public long SaveData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            OctaveAlgorithm algorithm = this.GetSaveDataAlgorithm(false) as OctaveAlgorithm;
            if (algorithm == null)
            {
                return 0L;
            }
            // Statistics go to the .octavestat operator of the algorithm GetSaveDataAlgorithm
            // returns; 0 is returned when there is none.
            return algorithm.m_OctaveStatDataOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null)
            {
                return;
            }
            int nIndex;
            for (nIndex = 0; nIndex < this.m_DesSignals.Count; nIndex++)
            {
                // Only output signals in auto-scale mode follow the changed signal's maximum
                // coordinate value.
                if (!this.m_DesSignals[nIndex].IsAutoGetScale())
                    continue;

                this.m_DesSignals[nIndex].UpdateMaxMinCoordValue(e.datachangesignal.GetMaxCoordValue(), 0);
            }
        }
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the requested block count to at least one analysis block: a request of 4096
            // with 8192-point blocks becomes 8192, while larger requests stay as they are.
            if (nBlockSize < m_AlgParam.m_AnalysisBlcokSize)
            {
                nBlockSize = m_AlgParam.m_AnalysisBlcokSize;
            }
        }

        private void RestParamFromBlockSignal()
        {
            if (!this.IsSourceSignalBlock())
            {
                return;
            }
            // Only a block source of type COMPLEX supplies the block size, which is then copied
            // into the parameters and into every output signal.
            if (this.SourceSignals[0].GetSignalType() != SIGNALTYPE.COMPLEX)
            {
                return;
            }
            m_AlgParam.m_AnalysisBlcokSize = this.SourceSignals[0].GetAnalysisBlockSize();
            foreach (var item in this.m_DesSignals)
            {
                item.SetAnalysisBlockSize(m_AlgParam.m_AnalysisBlcokSize);
            }
            this.AllParamSignalFileReset();
        }

        private bool IsSourceSignalBlock()
        {
            bool isSourceBlock = false;
            if (this.SourceSignals.Count()>0 && this.SourceSignals[0].IsBlcokSerial())
            {
                isSourceBlock = true;
            }
            return isSourceBlock;
        }

        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            // A change of the source's block size is carried into the parameters and output
            // signals through RestParamFromBlockSignal.
            this.RestParamFromBlockSignal();
        }
        #endregion
    }
}
