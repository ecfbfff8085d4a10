/*
 * Takes the complex spectrum block carried by an upstream FFT or averaged-FFT signal, runs the
 * KKFFT kkifft transform on it and publishes the real part as a new derived signal. LinkSignal
 * attaches the first source, builds the single output signal and, when offline, opens its data
 * file. After that, each UpdateDataSource call reads the newest source block and unpacks it into
 * m_aSpec. It then transforms it, writes samples and x values to the output buffer, and may append
 * them to the file. Settings round-trip through XML in LoadDHAlgorithm/SaveAlgorithm, and the file
 * carries a binary header that is written on creation and read back on reopen.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FlowDesigner;
using AnalysisInterface;
using System.Runtime.InteropServices;
using ObdeVio;
using TalveDor;
using FuntionLib;
using System.Windows.Forms;

namespace Algorithm
{
    class FourierAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Signal type codes this algorithm accepts, filled with 131 by the static constructor; the
        /// instance constructor copies them into m_ExistSignalTypes and CreateSignal answers only
        /// this code.
        /// </summary>
        public static int[] SupportSignalType = new int[1];
        static FourierAlgorithm()
        {
            SupportSignalType[0] = 131;
        }

        private KKFFT m_KKFFT;

        public FourierAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.FOURIER_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // A fresh GUID gives each new instance its own data file name until LoadDHAlgorithm or
            // Clone overwrites it.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".fourier";
            m_KKFFT = new KKFFT();
        }

        public FourierParam m_FourierParam = new FourierParam();

        /// <summary>
        /// The FourierParam child is optional; without it m_FourierParam keeps its current values.
        /// Fields are set before the base load runs.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode fourierParamNode = null;
            ExtFun.GetValue(node, "FileSuffix", ref m_FileSuffix);
            ExtFun.GetValue(node, "FileName", ref m_FileName);
            fourierParamNode = node.SelectSingleNode("FourierParam");
            if (fourierParamNode != null)
            {
                m_FourierParam.LoadParam(fourierParamNode);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Writes the same element names that LoadDHAlgorithm reads, so a saved node loads back
        /// into identical file identity and parameters.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            ExtFun.AddChild(node, "FileSuffix", m_FileSuffix);
            ExtFun.AddChild(node, "FileName", m_FileName);
            XmlDocument doc = node.OwnerDocument;
            XmlElement fourierParamNode = doc.CreateElement("FourierParam");
            m_FourierParam.SaveParam(fourierParamNode);
            node.AppendChild(fourierParamNode);
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// The cast relies on base.Clone producing a FourierAlgorithm. The clone reuses this file
        /// name and suffix, then prepares its module and creates or opens that file in
        /// strDirectory.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            FourierAlgorithm cloneMathAlgorithm = (FourierAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            cloneMathAlgorithm.m_FourierParam = m_FourierParam.Clone();
            cloneMathAlgorithm.m_FileName = m_FileName;
            cloneMathAlgorithm.m_FileSuffix = m_FileSuffix;
            cloneMathAlgorithm.PrepareAlgModule(false, true);
            cloneMathAlgorithm.CreateOrOpenFile(strDirectory, bNew);
            return cloneMathAlgorithm;
        }

        /// <summary>
        /// Any type other than 131 yields null; for 131 the signal is built without a source, so it
        /// keeps its default name.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            if (_type == 131)
            {
                signal = CreateFourierSignal(null);
            }
            return signal;
        }

        /// <summary>
        /// With a source named "Ch1" the output becomes "Ch1_Fourier" and is initialised from that
        /// source; in every case it is registered as a destination signal.
        /// </summary>
        private FourierSignal CreateFourierSignal(Signal signalSource)
        {
            FourierSignal fourierSignal = new FourierSignal();
            if (signalSource != null)
            {
                string signalName = signalSource.GetName() + "_Fourier";
                fourierSignal.ChangeSignalName(signalName);
                fourierSignal.InitSignal(signalSource);
            }
            InitAttriAndHeader(fourierSignal);
            base.InitSignal(fourierSignal);
            AddDesSignal(fourierSignal);
            return fourierSignal;
        }

        /// <summary>
        /// A null or empty argument leaves the current linkage alone and returns the existing
        /// outputs. Otherwise the previous linkage is removed first and only the first source is
        /// used.
        /// </summary>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            if (sourcesignals == null || sourcesignals.Length <= 0)
            {
                return m_DesSignals;
            }
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            CreateFourierSignal(sourcesignals[0]);
            PrepareAlgModule(false, true);
            if (!m_IsOnLineStatus)
            {
                // Offline linking turns the signal status on and creates a new file in m_AlgDir.
                SetAlgSignalStatus(1);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// FFT parameters of the first source when it is an FFTSignal or AverageFFTSignal; null for
        /// any other source or when there is none.
        /// </summary>
        private FFTAlgParam GetFFTAlgParam()
        {
            FFTAlgParam param = null;
            if (SourceSignals != null && SourceSignals.Count > 0)
            {
                Signal sourceSig = base.SourceSignals[0];

                if (sourceSig is FFTSignal)
                {
                    FFTSignal fftSig = sourceSig as FFTSignal;
                    param = fftSig.GetFFTAttri().m_FFTAlgParam;
                }
                else if (sourceSig is AverageFFTSignal)
                {
                    AverageFFTSignal fftSig = sourceSig as AverageFFTSignal;
                    param = fftSig.GetFFTAttri().m_FFTAlgParam;
                }
            }
            return param;
        }

        /// <summary>
        /// True only when the first source is an AverageFFTSignal.
        /// </summary>
        private bool IsAverage()
        {
            bool bAverage = false;
            if (SourceSignals != null && SourceSignals.Count > 0)
            {
                Signal sourceSig = base.SourceSignals[0];

                if (sourceSig is FFTSignal)
                {
                    bAverage = false;
                }
                else if (sourceSig is AverageFFTSignal)
                {
                    bAverage = true;
                }
            }
            return bAverage;
        }

        /// <summary>
        /// Falls back to 1024 points when no output signal exists yet.
        /// </summary>
        private int GetAnalysisBlockSize()
        {
            int analysisBlockSize = 1024;
            if (m_DesSignals != null && m_DesSignals.Count > 0)
            {
                analysisBlockSize = m_DesSignals[0].GetAnalysisBlockSize();
            }
            return analysisBlockSize;
        }

        /// <summary>
        /// Returns 0 when no FFT parameters are available; UpdateDataSource then treats every block
        /// as one to save.
        /// </summary>
        private int GetAverageCount()
        {
            int aveCount = 0;
            FFTAlgParam param = GetFFTAlgParam();
            if (param != null)
            {
                aveCount = param.m_nAverageCount;
            }
            return aveCount;
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Stored data is cleared only on request, and before the base preparation runs.
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);
            // The fast-save mapping is opened on the algorithm returned by GetSaveDataAlgorithm,
            // which need not be this instance.
            FourierAlgorithm analysisAlg = GetSaveDataAlgorithm(false) as FourierAlgorithm;
            if (analysisAlg != null)
            {
                analysisAlg.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }


        public override void StopSample()
        {
            FourierAlgorithm analysisAlg = GetSaveDataAlgorithm(false) as FourierAlgorithm;
            if (analysisAlg != null)
            {
                // The file length is adjusted before the base class stops sampling.
                analysisAlg.m_DataOperator.ModifyFileLength();
            }
            base.StopSample();
        }
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }
            base.InitAttriAndHeader(signal);
            FourierSignal fourierSignal = signal as FourierSignal;
            FourierAttri attri = fourierSignal.GetFourierAttri();
            // Each output signal's attributes receive the result of m_FourierParam.Clone() rather
            // than the algorithm's own instance.
            attri.m_FourierParam = m_FourierParam.Clone();
        }

        /// <summary>
        /// Scratch buffers reused by every UpdateDataSource call: m_YData holds the real output,
        /// m_XData the x axis and m_aSpec the complex input; AllocBuffer keeps them at the analysis
        /// block size.
        /// </summary>
        private float[] m_YData;
        private float[] m_XData;
        private fcomplex[] m_aSpec;

        /// <summary>
        /// True as soon as any output signal stores data; ChangeSaveFileStatus uses it to decide
        /// between creating and deleting the file.
        /// </summary>
        protected bool IsStore()
        {
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                if (DesSignals[i].IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }

        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            // Events from signals that are not sources of this algorithm are ignored.
            if (!IsExistSourceSignal(e.datachangesignal))
            {
                return;
            }
            int nAnalysisBlockSize = base.SourceSignals[0].GetAnalysisBlockSize();
            foreach (Signal item in base.DesSignals)
            {
                item.SetAnalysisBlockSize(nAnalysisBlockSize);
            }
            // The first source's block size is pushed to every output and the files are reset,
            // because the stored record size depends on that block size.
            this.AllParamSignalFileReset();
        }

        /// <summary>
        /// Missing buffers are created and any with a different length is replaced. Going from 1024
        /// to 2048 points reallocates all three, while an unchanged size keeps the existing arrays.
        /// </summary>
        private void AllocBuffer(int nAnalysisFFTBlockSize)
        {
            if (m_YData == null)
            {
                m_YData = new float[nAnalysisFFTBlockSize];
            }
            if (m_XData == null)
            {
                m_XData = new float[nAnalysisFFTBlockSize];
            }
            if (m_aSpec == null)
            {
                m_aSpec = new fcomplex[nAnalysisFFTBlockSize];
            }

            if (m_YData.Length != nAnalysisFFTBlockSize)
            {
                m_YData = new float[nAnalysisFFTBlockSize];
            }
            if (m_XData.Length != nAnalysisFFTBlockSize)
            {
                m_XData = new float[nAnalysisFFTBlockSize];
            }
            if (m_aSpec.Length != nAnalysisFFTBlockSize)
            {
                m_aSpec = new fcomplex[nAnalysisFFTBlockSize];
            }
        }

        /// <summary>
        /// Input is interleaved: {1,2,3,4} becomes (1+2i),(3+4i). fltData must hold twice
        /// m_aSpec.Length values, which UpdateDataSource checks before calling.
        /// </summary>
        private void FillComplex(float[] fltData)
        {
            for (int i = 0; i < m_aSpec.Length; i++)
            {
                m_aSpec[i].re = fltData[2 * i];
                m_aSpec[i].im = fltData[2 * i + 1];
            }
        }

        /// <summary>
        /// X values for indices 0 to n come from the first output signal; m_XData is left as it is
        /// when there is no output.
        /// </summary>
        private void CalXData(int nAnalysisFFTBlockSize)
        {
            if (base.DesSignals != null && base.DesSignals.Count > 0)
            {
                Signal signal = base.DesSignals[0];
                signal.CalXData(0, nAnalysisFFTBlockSize, ref m_XData);
            }
        }

        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Nothing runs without a source signal or while the status is not on.
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }
            try
            {
                int nStartIndex = 0;
                Signal dataSrcSignal = base.SourceSignals[0];
                long nPointCount = dataSrcSignal.GetBlockCount();
                if (nPointCount < 1)
                {
                    return;
                }
                int nAnalysisBlockSize = GetAnalysisBlockSize();
                // Only the newest block in the source buffer is processed on each call.
                int nSrcBlockIndex = dataSrcSignal.GetBufferMaxBlockIndex();
                float[] tempComplex = null;
                float[] tempData = null;
                dataSrcSignal.ReadBlockDataFromBuffer(nSrcBlockIndex, 0, nAnalysisBlockSize, ref tempComplex, ref tempData);
                if (tempComplex == null)
                {
                    return;
                }
                // A 1024-point block needs 2048 floats; any other length, such as while block
                // sizes are out of sync, skips the call.
                if (tempComplex.Length != nAnalysisBlockSize * 2)
                {
                    return;
                }
                this.AllocBuffer(nAnalysisBlockSize);
                FillComplex(tempComplex);
                m_KKFFT.kkifft(nAnalysisBlockSize, m_aSpec);
                m_KKFFT.GetReal(m_YData);
                CalXData(nAnalysisBlockSize);
                Signal signal = base.DesSignals[0];
                // Maps the source block index to the output signal's own block index before
                // saving.
                int nDesBlockIndex = signal.GetCurrentIndexBaseBlockIndex(nStartIndex, nSrcBlockIndex);
                signal.SaveBlockDataToBuffer(nDesBlockIndex, nAnalysisBlockSize, m_YData, m_XData, false, false);
                int nAverageCount = GetAverageCount();
                bool isAve = IsAverage();
                // Chooses the file block to write. Non-averaged sources, or an average count of 0,
                // save every block at its own index. With count 4, index 3 goes to file block 0,
                // index 7 to block 1, and index 5 stays -1 and is not saved.
                int nPreAveSrcBlockIndex = -1;
                if (!isAve)
                {
                    nPreAveSrcBlockIndex = nDesBlockIndex;
                }
                else if (nAverageCount == 0)
                {
                    nPreAveSrcBlockIndex = nDesBlockIndex;
                }
                else if ((nDesBlockIndex + 1) % nAverageCount == 0)
                {
                    nPreAveSrcBlockIndex = nDesBlockIndex / nAverageCount;
                }
                if (signal.IsStoreData() && nPreAveSrcBlockIndex != -1)
                {
                    FourierAlgorithm analysisAlg = GetSaveDataAlgorithm(false) as FourierAlgorithm;
                    if (analysisAlg != null)
                    {
                        analysisAlg.m_DataOperator.SaveBlockData(nPreAveSrcBlockIndex, m_YData, nAnalysisBlockSize, 0);
                    }
                }
                // Every output is notified, whether or not the block went to the file.
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any step are logged with their stack trace and swallowed, so the
                // method returns normally.
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
        }

        /// <summary>
        /// Deletes the data file only when offline.
        /// </summary>
        protected void DelFile(int nSignalType)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            m_DataOperator.DelFile();
        }

        /// <summary>
        /// Works only offline and only when the first output signal stores data.
        /// </summary>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            if (base.DesSignals.Count == 0)
            {
                return;
            }
            Signal signal = base.DesSignals[0];
            if (signal == null || !signal.IsStoreData())
            {
                return;
            }
            signal.SetDataOperator(m_DataOperator);

            // The record size is four bytes per point, so 1024 points give 4096-byte records.
            m_DataOperator.SetParam(m_SampleDataCollect, sizeof(float) * GetAnalysisBlockSize(),
                GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, true, true);

            // A new file gets a fresh header; an existing file has its header read back into the
            // outputs instead.
            if (bCreate)
            {
                SaveFileHeader(0);
                return;
            }
            ReadFileHeader();
        }

        /// <summary>
        /// Writes FileHeadInfo at offset 0, directly followed by the first output signal's header,
        /// whose size is recorded with a count of 1 and the given flag.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null)
            {
                return;
            }
            byte[] dsHeadInfoBytes;
            byte[] sigHeadInfoBytes;
            Signal signalSource = base.DesSignals[0];
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            fileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signalSource.GetHeaderType()), bCorectSaveFlag);
            sigHeadInfoBytes = ObjectBytesMutualConvert.ObjectToBytes(signalSource.GetHeader());
            dsHeadInfoBytes = ObjectBytesMutualConvert.ObjectToBytes(fileHeadInfo);
            m_DataOperator.WriteHeadData(0, dsHeadInfoBytes, 0, dsHeadInfoBytes.Length);
            m_DataOperator.WriteHeadData(dsHeadInfoBytes.Length, sigHeadInfoBytes, 0, sigHeadInfoBytes.Length);
        }

        /// <summary>
        /// Reverses SaveFileHeader. A short read, failed conversion or bad flag ends it quietly.
        /// Otherwise the signal header is read at the offset given by GetHeadInfoSize and each
        /// output receives its own clone.
        /// </summary>
        private void ReadFileHeader()
        {
            int count = 0;
            byte[] dsHeadInfoBytes, sigHeadInfoBytes;
            FileHeadInfo fileHeadInfo;
            SignalHeader signalInfo;
            if (base.DesSignals == null)
            {
                return;
            }
            if (base.DesSignals.Count == 0)
            {
                return;
            }
            Signal signalSource = base.DesSignals[0];
            fileHeadInfo = new FileHeadInfo();
            int nDsInfoSize = Marshal.SizeOf(typeof(FileHeadInfo));
            dsHeadInfoBytes = new byte[nDsInfoSize];
            count = m_DataOperator.ReadHeadData(dsHeadInfoBytes, 0, dsHeadInfoBytes.Length);
            if (count != nDsInfoSize)
            {
                return;
            }
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(dsHeadInfoBytes, 0, dsHeadInfoBytes.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if (fileHeadInfo == null)
            {
                return;
            }
            if (!fileHeadInfo.IsFlagCorrect())
            {
                return;
            }
            sigHeadInfoBytes = new byte[fileHeadInfo.GetSignalHeaderSize()];
            count = m_DataOperator.ReadHeadData(sigHeadInfoBytes, fileHeadInfo.GetHeadInfoSize(), sigHeadInfoBytes.Length);
            if (count != sigHeadInfoBytes.Length)
            {
                return;
            }
            signalInfo = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(sigHeadInfoBytes, 0, sigHeadInfoBytes.Length, signalSource.GetHeaderType());
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                base.DesSignals[i].SetHeader(signalInfo.Clone());
            }
        }

        public override void CloseFile()
        {
            // The base files close before this algorithm's data operator.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                // This algorithm's own file is deleted before the base class deletes its files.
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }

        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // When any output stores data a new file is created in m_AlgDir; otherwise the
            // existing data file is deleted.
            if (IsStore())
            {
                CreateOrOpenFile(m_AlgDir, true);
                return;
            }
            m_DataOperator.DelFile();
        }

        /// <summary>
        /// This algorithm keeps a single data operator, m_DataOperator.
        /// </summary>
        public override int GetFileOperatorCount()
        {
            return 1;
        }
    }
}
