/*
 * Turns a raw sample stream into two derived signals: the peak of each fixed-size sample block
 * (Stat), and a spectrum of the sequence of those peaks (FFT). UpdateDataSource splits the
 * incoming samples into blocks. For each block it records the peak value and that peak's time and
 * absolute position, then calls CalFFTSignalData, which waits until enough peaks have gathered to
 * fill one FFT frame. Stat values, peak positions and spectra go to three header-prefixed files
 * held by the algorithm instance that GetSaveDataAlgorithm returns. CreateOrOpenFile must run
 * after the destination signals exist, because it looks them up by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using ObdeVio;
using AnalysisInterface;
using FuntionLib;
using System.Xml;
using TalveDor;

namespace Algorithm
{
    /// <summary>
    /// 峰值算法
    /// </summary>
    public class PeakValueAlgorithm : DHAlgorithm
    {
        //Stat
        public const string XML_STATNAME = "PeakValueStatName";
        public const string XML_STATSUFFIX = "PeakValueStatSuffix";
        //FFT
        public const string XML_FFTNAME = "PeakValueFFTName";
        public const string XML_FFTSUFFIX = "PeakValueFFTSuffix";
        //pos
        const string XML_POSFILENAME = "PosFileName";
        const string XML_POSFILESUFFIX = "PosFileSuffix";

        /// <summary>
        /// 支持的目标信号类型
        /// </summary>
        public static int[] SupportSignalType = new int[]
         {
            (int)SignalTypeList.PeakValueFFT,
            (int)SignalTypeList.PeakValueStat
         };

        /// <summary>
        /// 统计数据文件的操作对象
        /// </summary>
        private SourceDataOperator m_DataStatOperator;

        /// <summary>
        /// fft数据文件的操作对象
        /// </summary>
        private SourceDataOperator m_DataFFTOperator;

        /// <summary>
        /// pos文件操作对象
        /// </summary>
        private SourceDataOperator m_PosOperator;

        /// <summary>
        /// 计算点数
        /// </summary>
        private CalCount m_CalCount;
        /// <summary>
        /// 峰值数据块
        /// </summary>
        private OverlapBlockData m_PeakValueData;

        /// <summary>
        /// 算法参数
        /// </summary>
        public PeakValueParam m_PeakValueParam;

        /// <summary>
        /// Stat文件名
        /// </summary>
        private string m_strStatFileName;

        /// <summary>
        /// Stat文件后缀
        /// </summary>
        private string m_strStatFileSuffix;

        /// <summary>
        /// FFT文件名
        /// </summary>
        private string m_strFFTFileName;

        /// <summary>
        /// FFT文件后缀
        /// </summary>
        private string m_strFFTFileSuffix;

        /// <summary>
        /// pos文件名
        /// </summary>
        private string m_PosFileName;

        /// <summary>
        /// pos文件后缀
        /// </summary>
        private string m_PosFileSuffix;

        /// <summary>
        /// fft算法参数
        /// </summary>
        public FFTAlgParam m_FFTAlgParam;

        private FFT m_FFT;

        /// <summary>
        /// 加窗类
        /// </summary>
        private AddWindow m_AddWindow;

        /// <summary>
        /// 频谱
        /// </summary>
        private fcomplex[] m_aSpec;

		/// <summary>
		/// 构造函数
		/// </summary>
		public PeakValueAlgorithm()
		{
            // Each of the three file operators reserves a 4096-byte head area, set further down,
            // which SaveFileHeader and ReadFileHeader fill and read.
            m_PosOperator = new SourceDataOperator();
            m_CalCount = new CalCount();
            m_FFTAlgParam = new FFTAlgParam();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_DataFFTOperator = new SourceDataOperator();
            m_strFFTFileSuffix = ".fft";
            m_strStatFileSuffix = ".stat";
            // New GUIDs give each fresh instance its own file names; LoadDHAlgorithm and Clone
            // replace them with persisted or copied names.
            m_strFFTFileName = Guid.NewGuid().ToString();
            m_strStatFileName = Guid.NewGuid().ToString();
            m_PosFileSuffix = ".pos";
            m_PosFileName = Guid.NewGuid().ToString();
            m_PeakValueData = new OverlapBlockData();
            m_ExistSignalTypes.AddRange(SupportSignalType);
            m_DataStatOperator = new SourceDataOperator();
            m_AlgorithmType = AlgorithmTypeEnum.PeakValue;
            m_PeakValueParam = new PeakValueParam();
            m_DataStatOperator.SetFileHeadSize(4096);
            m_DataFFTOperator.SetFileHeadSize(4096);
            m_PosOperator.SetFileHeadSize(4096);
            // An empty spectrum buffer; CalFFTSignalData enlarges it on first use, and StopSample
            // empties it again.
            m_aSpec = new fcomplex[0];
        }

		/// <summary>
		/// 加载算法
		/// </summary>
		/// <param name="strDirectory"></param>
		/// <param name="node"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The six file name and suffix keys here match those SaveAlgorithm writes, so a saved
            // algorithm reopens the same files.
            node.GetValue(XML_STATNAME, ref m_strStatFileName);
            node.GetValue(XML_STATSUFFIX, ref m_strStatFileSuffix);
            node.GetValue(XML_FFTNAME, ref m_strFFTFileName);
            node.GetValue(XML_FFTSUFFIX, ref m_strFFTFileSuffix);
            node.GetValue(XML_POSFILENAME, ref m_PosFileName);
            node.GetValue(XML_POSFILESUFFIX, ref m_PosFileSuffix);

            // The child element name must match the one SaveAlgorithm creates; without it, the
            // parameters built in the constructor stay in place.
            XmlNode nodeParam = node.SelectSingleNode("PeakValueParam");
            if (nodeParam != null)
            {
                m_PeakValueParam.LoadParam(nodeParam);
            }
            // The base load runs after this class's own fields are set, so the file names and
            // parameters are ready by the time it runs.
            base.LoadDHAlgorithm(node, strDirectory, bNew,bOnLine);
        }

		/// <summary>
		/// 保存算法
		/// </summary>
		/// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            node.AddChild(XML_STATNAME, m_strStatFileName);
            node.AddChild(XML_STATSUFFIX, m_strStatFileSuffix);
            node.AddChild(XML_FFTNAME, m_strFFTFileName);
            node.AddChild(XML_FFTSUFFIX, m_strFFTFileSuffix);
            node.AddChild(XML_POSFILENAME, m_PosFileName);
            node.AddChild(XML_POSFILESUFFIX, m_PosFileSuffix);

            // A separate child element holds the parameter block, which LoadDHAlgorithm finds
            // again by the same name.
            XmlElement nodeParam = node.OwnerDocument.CreateElement("PeakValueParam");
            m_PeakValueParam.SaveParam(nodeParam);
            node.AppendChild(nodeParam);

            base.SaveAlgorithm(node);
        }

		/// <summary>
		/// 克隆算法
		/// </summary>
		/// <param name="cloneParentGroup"></param>
		/// <param name="passparam"></param>
		/// <param name="strDirectory"></param>
		/// <returns></returns>
		public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // The cast requires the base clone to produce a PeakValueAlgorithm; the parameters are
            // then cloned separately, so the copy's later setter changes leave this instance
            // untouched.
            PeakValueAlgorithm _peakvalueCopy = (PeakValueAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            _peakvalueCopy.m_PeakValueParam = m_PeakValueParam.Clone();
            // The copy keeps the same file names, so in strDirectory it opens, or with bNew
            // creates, files with these names.
            _peakvalueCopy.m_strFFTFileName = m_strFFTFileName;
            _peakvalueCopy.m_strFFTFileSuffix = m_strFFTFileSuffix;
            _peakvalueCopy.m_strStatFileName = m_strStatFileName;
            _peakvalueCopy.m_strStatFileSuffix = m_strStatFileSuffix;
            _peakvalueCopy.m_PosFileName = m_PosFileName;
            _peakvalueCopy.m_PosFileSuffix = m_PosFileSuffix;
            // The copy resets its block buffer and counters before it attaches its files.
            _peakvalueCopy.PrepareAlgModule(false, true);
            _peakvalueCopy.CreateOrOpenFile(strDirectory, bNew);
            return _peakvalueCopy;
        }

        /// <summary>
        /// 按信号类型获取目标信号
        /// </summary>
        /// <returns></returns>
        private Signal GetPeakValueDesSignal(int nSignalType)
        {
            // Linear search returning the first destination signal of the requested type, or null
            // when none matches.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == nSignalType)
                {
                    return DesSignals[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 根据信号类型创建一个信号
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            // With no source signal the new signal keeps its default name and skips
            // InitSignal(source), but it still gets attributes and a header and is added to the
            // destination list.
            signal = CreatePeakValueSignal(null, _type);
            return signal;
        }

		/// <summary>
		/// 根据信号类型创建峰值信号
		/// </summary>
		/// <param name="signalSource"></param>
		/// <param name="_Type"></param>
		/// <returns></returns>
        private Signal CreatePeakValueSignal(Signal signalSource, int _Type)
        {
            Signal signal = null;
            string strBaseName = string.Empty;
            // Only the two supported types create a signal; any other type leaves signal null.
            switch (_Type)
            {
                case (int)SignalTypeList.PeakValueStat:
                    signal = new PeakValueStatSignal();
                    strBaseName = " PeakValue Stat";
                    break;
                case (int)SignalTypeList.PeakValueFFT:
                    signal = new PeakValueFFTSignal();
                    strBaseName = " PeakValue FFT";
                    break;
                default:
                    break;
            }
            if (signalSource != null)
            {
                // The suffix begins with a space, so a source named "Ch1" gives "Ch1 PeakValue
                // Stat" or "Ch1 PeakValue FFT".
                string strNewName = signalSource.GetName() + strBaseName;
                signal.ChangeSignalName(strNewName);
                signal.InitSignal(signalSource);
            }
            InitAttriAndHeader(signal);
            InitSignal(signal);
            AddDesSignal(signal);
            return signal;
        }

        /// <summary>
        /// 连接算法
        /// </summary>
        /// <param name="sourcesignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // With no source the current destination list is returned unchanged and nothing is
            // rebuilt.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return m_DesSignals;
            }
            // Only the first source signal is used; any others are ignored.
            Signal sourceSignal = sourcesignals[0];
            // Earlier links are cleared before the new source and destinations are added.
            DelAlgorithm();
            AddSourceSignal(sourceSignal);
            // Stat is created before FFT. UpdateDataSource relies on this order when it takes
            // destination 0 as the Stat signal and destination 1 as the FFT signal.
            CreatePeakValueSignal(sourceSignal, (int)SignalTypeList.PeakValueStat);
            CreatePeakValueSignal(sourceSignal, (int)SignalTypeList.PeakValueFFT);
            PrepareAlgModule(false, true);
            // Files are created fresh only offline; in online status no status is set and no files
            // are created here.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }

		/// <summary>
		/// 获取统计信号的块大小
		/// </summary>
		/// <returns></returns>
        private int GetStatSignalBlockSize()
        {
            // Integer division: Fmax = 100 gives 40000 / 100 = 400 samples per block, and so one
            // peak per 400 samples. PrepareAlg skips any call while Fmax is 0.
            return 40000 / m_PeakValueParam.m_Fmax;
        }

		/// <summary>
		/// 获取fft信号的块大小
		/// </summary>
		/// <returns></returns>
        private int GetFFTSignalBlockSize()
        {
            // The FFT frame length is 2.56 times the line count, truncated: Lor = 400 gives
            // (int)1024.0 = 1024 peaks per frame.
            return (int)(2.56 * m_PeakValueParam.m_Lor);
        }
        /// <summary>
        /// 获取fft频率
        /// </summary>
        /// <returns></returns>
        private float GetFFTFreq()
        {
            // The peak series has one point per stat block, so its rate is the sample rate divided
            // by the block size: 10000 / (40000 / 100) = 10000 / 400 = 25.
            return GetSampleFreq() / (40000 / m_PeakValueParam.m_Fmax);
        }
		/// <summary>
		/// 准备算法
		/// </summary>
        private void PrepareAlg()
        {
            // An Fmax of 0 would divide by zero in the block size and FFT frequency, so
            // preparation is skipped entirely.
            if (m_PeakValueParam.m_Fmax == 0)
            {
                return;
            }
            int nStatBlockSize = GetStatSignalBlockSize();
            // The block buffer is set to blocks of the stat block size and emptied, and the peak
            // counter is reset, so block indexes and FFT frames restart from zero.
            m_PeakValueData.SetWrapInfo(nStatBlockSize, 0, 0);
            m_PeakValueData.ReSet();
            m_CalCount.Reset();
            float fltFFTFreq = GetFFTFreq();
            int fftSize = GetFFTSignalBlockSize();
            // The window is built for the FFT frame length and the peak series rate, the same
            // values CalFFT uses later.
            m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, fftSize, fltFFTFreq);
        }

        /// <summary>
        /// 准备算法模块
        /// </summary>
        /// <param name="bDelFileData">是否删除文件数据</param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Buffers and counters are reset before any file data is cleared and before the base
            // module is prepared.
            PrepareAlg();
            if (bDelFileData)
            {
                m_DataStatOperator.ClearData();
                m_DataFFTOperator.ClearData();
                m_PosOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 准备采集
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            PrepareAlg();
            // File writes go through the instance that GetSaveDataAlgorithm returns, which may
            // differ from this one; each of its three operators opens fast saving with the mapping
            // size given in sampleinfo.
            PeakValueAlgorithm _savealg = GetSaveDataAlgorithm(false) as PeakValueAlgorithm;
            if (_savealg != null)
            {
                _savealg.m_DataStatOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                _savealg.m_DataFFTOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                _savealg.m_PosOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        /// <summary>
        /// 停止采集
        /// </summary>
        public override void StopSample()
        {
            // File lengths are settled on the same save instance that PrepareSample opened, before
            // the base stops sampling.
            PeakValueAlgorithm _savealg = GetSaveDataAlgorithm(false) as PeakValueAlgorithm;
            if (_savealg != null)
            {
                _savealg.m_DataStatOperator.ModifyFileLength();
                _savealg.m_DataFFTOperator.ModifyFileLength();
                _savealg.m_PosOperator.ModifyFileLength();
            }
            m_aSpec = new fcomplex[0];
            base.StopSample();
        }

        /// <summary>
        /// 初始化信号头和信号属性
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // A null signal is ignored before the base initialisation runs.
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
            PeakValueAttri peakValueAttri = null;
            if (signal.GetSignalType() == (int)SignalTypeList.PeakValueStat)
            {
                PeakValueStatSignal _statSignal = signal as PeakValueStatSignal;
                peakValueAttri = _statSignal.GetPeakValueStatAttri();
            }
            else if (signal.GetSignalType() == (int)SignalTypeList.PeakValueFFT)
            {
                PeakValueFFTSignal _fttSignal = signal as PeakValueFFTSignal;
                peakValueAttri = _fttSignal.GetPeakValueAttri();
            }
            // Each signal's attributes get their own copy of the parameters, so later setter calls
            // do not change a signal's stored parameters directly.
            peakValueAttri.m_Param = m_PeakValueParam.Clone();
            // Listeners are told the block size may have changed, since the copied parameters
            // decide the block and frame sizes.
            signal.FireBlockSizeChanged();
        }

        /// <summary>
        /// Each of these setters changes one parameter and then calls AllParamSignalFileReset, so
        /// the signals and files are rebuilt for the new value.
        /// </summary>
        public void SetWintype(WIN_TYPE val)
        {
            m_PeakValueParam.m_WindowParam = val;
            base.AllParamSignalFileReset();
        }

        public void SetGezhi(float val)
        {
            m_PeakValueParam.m_fltGeZhi = val;
            base.AllParamSignalFileReset();
        }

        public void SetFmax(int val)
        {
            m_PeakValueParam.m_Fmax = val;
            base.AllParamSignalFileReset();
        }
        public void SetLor(int val)
        {
            m_PeakValueParam.m_Lor = val;
            base.AllParamSignalFileReset();
        }
        
        /// <summary>
        /// 删除文件
        /// </summary>
        protected void DelFile(int nSignalType)
        {
            // Files are left alone in online status. Only the FFT or Stat file is deleted here;
            // the pos file is deleted elsewhere.
            if (m_IsOnLineStatus)
            {
                return;
            }
            switch (nSignalType)
            {
                case (int)SignalTypeList.PeakValueFFT:
                    m_DataFFTOperator.DelFile();
                    break;
                case (int)SignalTypeList.PeakValueStat:
                    m_DataStatOperator.DelFile();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 读取Hdr文件头信息
        /// </summary>
        private void ReadFileHeader(int _Type)
        {
            SourceDataOperator operFile;
            switch (_Type)
            {
                case (int)SignalTypeList.PeakValueFFT:
                    operFile = m_DataFFTOperator;
                    break;
                case (int)SignalTypeList.PeakValueStat:
                    operFile = m_DataStatOperator;
                    break;
                default:
                    operFile = null;
                    break;
            }
            if (operFile == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            Signal _signal = GetPeakValueDesSignal(_Type);
            if (_signal == null)
            {
                return;
            }
            FileHeadInfo _headFileInfo = null;
            // Only signals that store data have a header on disk. Otherwise the signal's header
            // stays as it was.
            if (_signal.IsStoreData())
            {
                _headFileInfo = new FileHeadInfo();
                // The head area begins with a FileHeadInfo structure at offset 0, read at its
                // marshalled size.
                int fileHeadLength = Marshal.SizeOf(typeof(FileHeadInfo));
                byte[] fileHeadBuffer = new byte[fileHeadLength];
                operFile.ReadHeadData(fileHeadBuffer, 0, fileHeadBuffer.Length);
                _headFileInfo = ObjectBytesMutualConvert.BytesToObject(fileHeadBuffer, 0, fileHeadBuffer.Length, _headFileInfo.GetType()) as FileHeadInfo;
                // A header that fails to convert or whose flag check fails is ignored, and the
                // signal header is not replaced.
                if (_headFileInfo == null || !_headFileInfo.IsFlagCorrect())
                {
                    return;
                }
                // The signal header is read at the offset FileHeadInfo reports and converted to
                // the signal's own header type, mirroring the layout SaveFileHeader writes.
                byte[] byteData = new byte[_headFileInfo.GetSignalHeaderSize()];
                operFile.ReadHeadData(byteData, _headFileInfo.GetHeadInfoSize(), byteData.Length);
                //填充到signalheader中
                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(byteData, 0, byteData.Length, _signal.GetHeaderType());
                _signal.SetHeader(header);
            }
        }

        /// <summary>
        /// 创建或打开文件
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalTypeList.PeakValueStat);
            CreateOrOpenFile(strDirectory, bCreate, (int)SignalTypeList.PeakValueFFT);
        }
        /// <summary>
        /// 创建或打开文件
        /// </summary>
        protected void CreateOrOpenFile(string strDirectory, bool bCreate, int _Type)
        {
            // Files are handled only offline, and only for a destination signal of this type that
            // stores data.
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            Signal signal = GetPeakValueDesSignal(_Type);
            if (signal == null || !signal.IsStoreData())
            {
                return;
            }
            // The FFT frame length and the peak series rate set the FFT file's record size and
            // frequency.
            int nFFTSize = GetFFTSignalBlockSize();
            float sampleFreq = GetFFTFreq();
            switch (_Type)
            {

                case (int)SignalTypeList.PeakValueFFT:
                    {
                        // Each FFT record holds one complex value of two floats per bin: for a
                        // 1024-point frame, 4 × 2 × 1024 = 8192 bytes.
                        m_DataFFTOperator.SetParam(m_SampleDataCollect, sizeof(float) * 2 * nFFTSize, GetInstantBlockSize(), sampleFreq, 1, 0);
                        m_DataFFTOperator.OpenFile(strDirectory, m_strFFTFileName,
                            m_strFFTFileSuffix, bCreate, true, true);
                        signal.SetDataOperator(m_DataFFTOperator);
                        break;
                    }
                case (int)SignalTypeList.PeakValueStat:
                    {
                        // A Stat record is one float per block peak. This file and the pos file
                        // share the stat signal and are opened together.
                        m_DataStatOperator.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(), base.GetSampleFreq(), 1, 0);
                        m_DataStatOperator.OpenFile(strDirectory, m_strStatFileName,
                            m_strStatFileSuffix, bCreate, true, true);
                        signal.SetDataOperator(m_DataStatOperator);
                        m_PosOperator.SetParam(m_SampleDataCollect, sizeof(float), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
                        m_PosOperator.OpenFile(strDirectory, m_PosFileName,
                            m_PosFileSuffix, bCreate, true, true);
                        PeakValueStatSignal _statsignal = signal as PeakValueStatSignal;
                        // The pos operator is attached to the stat signal, so each peak's sample
                        // position is kept beside its value.
                        _statsignal.SetPosOperator(m_PosOperator);
                        break;
                    }
                default:
                    break;
            }
            // A new file gets a fresh header with save flag 0; an existing file has its header
            // read back into the signal.
            if (bCreate)
            {
                SaveFileHeader(0, _Type);

            }
            else
            {
                ReadFileHeader(_Type);
            }
        }

        /// <summary>
        /// 保存文件头信息
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Headers are written only to the FFT and Stat files; the pos file gets none here.
            SaveFileHeader(bCorectSaveFlag, (int)SignalTypeList.PeakValueFFT);
            SaveFileHeader(bCorectSaveFlag, (int)SignalTypeList.PeakValueStat);
        }

        /// <summary>
        /// 保存文件头信息
        /// </summary>
        private void SaveFileHeader(int bCorectSaveFlag, int _Type)
        {
            SourceDataOperator operFile;
            switch (_Type)
            {
                case (int)SignalTypeList.PeakValueFFT:
                    operFile = m_DataFFTOperator;
                    break;
                case (int)SignalTypeList.PeakValueStat:
                    operFile = m_DataStatOperator;
                    break;
                default:
                    operFile = null;
                    break;
            }
            if (operFile == null)
            {
                return;
            }
            if (DesSignals.Count == 0)
            {
                return;
            }
            Signal _signal = GetPeakValueDesSignal(_Type);
            if (_signal == null)
            {
                return;
            }
            //填入信号头信息
            if (_signal.IsStoreData())
            {
                FileHeadInfo _headFileInfo = new FileHeadInfo();
                // FileHeadInfo records one signal header of the marshalled size of the signal's
                // header type, plus the save flag.
                _headFileInfo.SetSignalHeaderSize(1, Marshal.SizeOf(_signal.GetHeaderType()), bCorectSaveFlag);
                byte[] bFileHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(_headFileInfo);
                // Layout: FileHeadInfo at offset 0, then the signal header directly after it.
                // ReadFileHeader reads the second part at the offset FileHeadInfo reports.
                operFile.WriteHeadData(0, bFileHeadInfo, 0, bFileHeadInfo.Length);
                byte[] bSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(_signal.GetHeader());
                operFile.WriteHeadData(bFileHeadInfo.Length, bSignalHeader, 0, bSignalHeader.Length);
            }
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first, then each of the three operators that exists.
            base.CloseFile();
            if (m_DataStatOperator != null)
            {
                m_DataStatOperator.CloseFile();
            }
            
            if (m_DataFFTOperator != null)
            {
                m_DataFFTOperator.CloseFile();
            }
            
            if (m_PosOperator != null)
            {
                m_PosOperator.CloseFile();
            }
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        public override void DelAllFile()
        {
            // This class's three files are deleted before the base deletes its own files.
            if (m_DataStatOperator != null)
            {
                m_DataStatOperator.DelFile();
            }
            if (m_DataFFTOperator != null)
            {
                m_DataFFTOperator.DelFile();
            }
            if (m_PosOperator != null)
            {
                m_PosOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// 改变存储文件有效性
        /// </summary>
        /// <param name="lstSignalSerialNumber"></param>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Both destination types are checked; a signal is changed only when its serial number
            // is in the list.
            List<int> signalname = new List<int>{(int)SignalTypeList.PeakValueStat,
                                                    (int)SignalTypeList.PeakValueFFT};
            foreach (int type in signalname)
            {
                Signal _signal = GetPeakValueDesSignal(type);
                if (_signal != null)
                {
                    if (lstSignalSerialNumber.Contains(_signal.GetSerialNumber()))
                    {
                        if (bSaveFile)
                        {
                            // Turning storage on creates the files for this type again through
                            // CreateOrOpenFile with bCreate set; for Stat this also covers the pos
                            // file.
                            CreateOrOpenFile(m_AlgDir, true, type);
                        }
                        else
                        {
                            switch (type)
                            {
                                case (int)SignalTypeList.PeakValueFFT:
                                    m_DataFFTOperator.DelFile();
                                    break;
                                case (int)SignalTypeList.PeakValueStat:
                                    m_DataStatOperator.DelFile();
                                    // Turning Stat storage off deletes the pos file together with
                                    // the stat file, since the two are opened as a pair.
                                    m_PosOperator.DelFile();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算fft
        /// </summary>
        /// <param name="fltSampleFreq">采样频率</param>
        /// <param name="_aData">输入原始数据</param>
        /// <param name="aSpec">输出频谱，大小应该是fft大小</param>
        /// <returns>是否计算成功</returns>
        private bool CalFFT(float fltSampleFreq, float[] _aData, fcomplex[] aSpec)
        {
            // The frame length passed to GetSeparateCount comes from the parameters, not from the
            // input length.
            int fi_col = GetFFTSignalBlockSize();
            if (_aData == null) return false;
            if (aSpec == null) return false;
            // The output must have room for at least as many bins as there are input points.
            if (aSpec.Length < _aData.Length)
                return false;
            // The DC offset is removed only when the GeZhi value is nonzero, and always before
            // windowing.
            if (m_PeakValueParam.m_fltGeZhi != 0 && !CommonFunc.MoveDC(_aData, _aData.Length))
                return false;
            // Windowing, and then the FFT, work on _aData in place, so the caller's buffer no
            // longer holds the raw peaks afterwards.
            if (!m_AddWindow.window(_aData, _aData.Length))
                return false;
            if (!m_FFT.fft(_aData.Length, _aData))
                return false;
            //去背景
            int nHighFrequencyNum = FFT.GetSeparateCount(fltSampleFreq, fi_col, m_PeakValueParam.m_fltGeZhi);
            m_FFT.SetGeZhiCount(nHighFrequencyNum, !(m_PeakValueParam.m_fltGeZhi == 0));
            m_FFT.GetSpec(aSpec);
            return true;
        }

        /// <summary>
        /// 是否可以直接存储
        /// </summary>
        /// <returns></returns>
        protected bool IsStore()
        {
            // True as soon as any destination signal stores data. The stat and FFT save paths in
            // UpdateDataSource both use this same test.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        #region 存储数据相关
        /// <summary>
        /// 存储统计数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public long SaveStatFileData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            // Writes go to the save instance's stat file; 0 is returned when there is none.
            PeakValueAlgorithm _savealg = this.GetSaveDataAlgorithm(false) as PeakValueAlgorithm;
            if (_savealg == null) return 0;
            return _savealg.m_DataStatOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        /// <summary>
        /// 存储位置
        /// </summary>
        /// <param name="instantIndex"></param>
        /// <param name="pos"></param>
        /// <param name="buffer"></param>
        /// <param name="bytesCount"></param>
        private void SavePos(int instantIndex, long pos, byte[] buffer, int bytesCount)
        {
            PeakValueAlgorithm _savealg = this.GetSaveDataAlgorithm(false) as PeakValueAlgorithm;
            if (_savealg == null)
            {
                return;
            }
            // Stores the block index bytes with the peak's absolute sample position in the save
            // instance's pos file.
            _savealg.m_PosOperator.SaveStaticData(instantIndex, pos, buffer, 0, bytesCount);
        }

        /// <summary>
        /// 存储频谱数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="count"></param>
        public void SaveFFTData(int nBlockIndex, fcomplex[] buffer, int count)
        {
            PeakValueAlgorithm _savealg = this.GetSaveDataAlgorithm(false) as PeakValueAlgorithm;
            if (_savealg == null) return;

            // Writes count spectrum bins as one FFT block of the save instance's file.
            _savealg.m_DataFFTOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
        }
		#endregion

		#region 数据处理
		/// <summary>
		/// 更新数据
		/// </summary>
		/// <param name="args"></param>    
		public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            //处理数据
            if (DesSignals.Count == 0)
            {
                // No work is done unless destinations exist, a source is linked, a status is on
                // and all sources share one rate.
                return;
            }
            if (!IsExistSourceSignal())
            {
                return;
            }
            if (!IsExistStatusOn())
            {
                return;
            }
            if (!IsAllSourceSignalFreqSame())
            {
                return;
            }
            // Index 0 is the Stat destination and index 1 is the FFT destination, in the order
            // LinkSignal created them.
            Signal _sourceSignal = m_DesSignals[0];
            Signal _sourceFFTSignal = this.m_DesSignals[1];
            try
            {
                Signal _sourceSignal1 = SourceSignals[0];
                int fftBlockSize = GetFFTSignalBlockSize();

                #region 变量初始化
                float[] fltDataSource = null;
                int fftFreq = (int)GetFFTFreq();
                int nInstantIndex;
                List<DATAPOS> lstDataPos;
                long sampleIndex = 0;
                int nSampPerBlock = 0;
                int pointCount;
                bool hasReceived = false;
                int startBlockIndex = 0;
                int nStatBlockSize;
                List<float[]> blockData;
                bool bProcess;
                #endregion
                #region 采样数据处理
                // Fetches the new samples of the first source, packed one segment after another in
                // fltDataSource, together with each segment's position.
                if (!m_ProcessData.GetProcessData(_sourceSignal1, ref fltDataSource, 0, out nInstantIndex, out lstDataPos, out bProcess, false))
                {
                    return;
                }
                // The end of the last segment, its start position plus its count, is the total
                // sample count so far.
                sampleIndex = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstantIndex, sampleIndex);
                nStatBlockSize = GetStatSignalBlockSize();
                for (int i = 0; i < lstDataPos.Count; i++)
                {
                    // nSampPerBlock is the read offset of this segment in the packed buffer.
                    // FillData returns how many complete blocks it can now supply, which may be 0.
                    pointCount = m_PeakValueData.FillData(lstDataPos[i].nTotalDataPos,
                         fltDataSource, (int)lstDataPos[i].nPerDataCount, nSampPerBlock);
                    nSampPerBlock += (int)lstDataPos[i].nPerDataCount;
                    if (pointCount == 0)
                    {
                        continue;
                    }
                    hasReceived = true;
                    // Ready blocks are numbered from startBlockIndex and processed in order, one
                    // peak per block.
                    startBlockIndex = m_PeakValueData.GetStartBlockIndex();
                    blockData = m_PeakValueData.GetProcessBlockData();
                    for (int k = 0; k < pointCount; k++)
                    {
                        float[] _data = blockData[k];
                        // The storage index is taken before startBlockIndex is incremented at the
                        // end of this loop.
                        int _dataIndex = _sourceSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, startBlockIndex);
                        #region 计算峰值信号
                        float x = 0.0f, y = 0.0f; 
                        // GetMax gives the peak value in x and its offset inside the block.
                        int _rIndex = _data.GetMax(out x);
                        // The absolute sample position of the peak. With block size 400, block 3
                        // and offset 25: 3 × 400 + 25 = 1225, and at a rate of 10000, y = 0.1225.
                        long pos = startBlockIndex * nStatBlockSize + _rIndex;
                        y = pos / GetSampleFreq();
                        #endregion
                        #region 填充数据到计算计数器
                        // The running peak count decides when CalFFTSignalData fills a frame; it
                        // is not reset when the list is cleared.
                        m_CalCount.m_PointNum++;
                        m_CalCount.lstPoint.Add(new PeakValuePoint(y, x));
                        #endregion 
                        byte[] buffer = BitConverter.GetBytes(startBlockIndex);
                        SavePos(nInstantIndex, pos, buffer, buffer.Length);
                        _sourceSignal.SaveStatDataToBuffer(nInstantIndex, _dataIndex, x, y, null, false);
                        if (IsStore())
                        {
                            byte[] btData = BitConverter.GetBytes(x);
                            // Only the peak value x is written to the stat file; its position goes
                            // to the pos file above.
                            SaveStatFileData( _dataIndex, 1, btData);
                        }
                        #region 计算FFT信号
                        // Runs for every peak, but computes a spectrum only when the count reaches
                        // a whole frame.
                        CalFFTSignalData(fftBlockSize, fftFreq, _sourceFFTSignal, nInstantIndex);
                        #endregion
                        startBlockIndex++;
                    }
                }
                #endregion
                // Data-changed events fire only if at least one block was completed in this call.
                if (hasReceived)
                {
                    for (int i = 0; i < m_DesSignals.Count; i++)
                    {
                        m_DesSignals[i].FireDataChangedEvent(false);
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and not rethrown, so the caller's data flow carries on.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// 计算Fft信号数据
        /// </summary>
        /// <param name="fftBlockSize"></param>
        /// <param name="fftFreq"></param>
        /// <param name="peakFFTSignal"></param>
        /// <param name="nInstantIndex"></param>
        private void CalFFTSignalData(int fftBlockSize, int fftFreq, Signal peakFFTSignal, int nInstantIndex)
        {

            float[] blockSignalData = null;
            float[] blockSignalRealData = null;
            // Runs only on multiples of the frame length: with 1024, at peak 1024, then 2048, and
            // so on.
            if (m_CalCount.m_PointNum % fftBlockSize != 0)
            {
                return;
            }
            blockSignalData = new float[fftBlockSize];
            // The spectrum buffer only grows and is reused across frames.
            if (m_aSpec.Length < fftBlockSize)
            {
                m_aSpec = new fcomplex[fftBlockSize];
            }
            for (int i = 0; i < fftBlockSize; i++)
            {
                // The frame is copied from the first fftBlockSize points collected since the list
                // was last cleared.
                blockSignalData[i] = m_CalCount.lstPoint[i].yData;
            }
            // Fills the x-axis values for one frame of the FFT signal.
            peakFFTSignal.CalXData(0, GetFFTSignalBlockSize(), ref blockSignalRealData);
            if (!CalFFT(fftFreq, blockSignalData, m_aSpec))
            {
                return;
            }
            // The amplitudes overwrite the frame buffer, and CalSpectrum then adjusts them for the
            // series rate and window type.
            m_FFT.GetAmple(blockSignalData);
            Spectrum.CalSpectrum(0, blockSignalData, fftBlockSize, 0, fftFreq, (int)m_PeakValueParam.m_WindowParam);
            // The frame number is zero-based: at 2048 peaks with 1024 per frame, the index is 2048
            // / 1024 − 1 = 1.
            int _saveFFTDataIndex = m_CalCount.m_PointNum / fftBlockSize - 1;
            int _dataIndex = peakFFTSignal.GetCurrentIndexBaseBlockIndex(nInstantIndex, _saveFFTDataIndex);
            peakFFTSignal.SaveBlockDataToBuffer(_dataIndex, fftBlockSize, blockSignalData, blockSignalRealData, false, false);
            if (IsStore())
            {
                SaveFFTData(_dataIndex, m_aSpec, fftBlockSize);
            }
            // A new list starts the next frame, while m_PointNum keeps counting up.
            m_CalCount.lstPoint = new List<PeakValuePoint>();
       }
        #endregion
    }
}
