/*
 * Fits a polynomial to a chosen time window of one source signal, then maps that window's samples
 * through the polynomial into a single derived output signal of type 8. LinkSignal or CreateSignal
 * builds the output signal and copies the algorithm parameters into its attribute and header.
 * Offline, CreateOrOpenFile then writes or restores a file header. CalRange does the work: it
 * reads the window, fits the coefficients, rewrites the samples, streams them to the output in
 * 1024-sample blocks and stores them and their jump data. Abort_Deal is static, so every instance
 * shares it; PrepareSample clears it and CalRange checks it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AnalysisInterface;
using FuntionLib;
using System.Xml;

namespace Algorithm
{ 
      public class ImpersonateAlgorithm : DHAlgorithm
    { 
        /// <summary>
        /// Signal type codes this algorithm produces; the single entry 8 is the same code that
        /// CreateSignal handles.
        /// </summary>
        public static int[] SupportSignalType = new int[1] { 8 };

        /// <summary>
        /// Holds rank, window start and end, instant index and fitted coefficients; CalRange
        /// updates it and InitAttriAndHeader copies it onto the output signal.
        /// </summary>
        public ImpersonateAlgParam m_AlgParam = new ImpersonateAlgParam();

        /// <summary>
        /// Replaced on every CalRange call, first by an empty polynomial of the current rank and
        /// then by the fitted result.
        /// </summary>
        private Polynomial m_Ploynomial;
        private static bool Abort_Deal = false;
        public ImpersonateAlgorithm()
        {
            m_AlgorithmType = ALGORITHM_TYPE.IMPERSONATE_ALGORITHM;
            m_ExistSignalTypes.AddRange(SupportSignalType);
            // A fresh GUID gives each new instance its own storage file name; SetValue can
            // overwrite it from XML so a saved configuration reopens its earlier file.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".imp";
        }
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            base.DelAllFile();
        }
        /// <summary>
        /// Writes a FileHeadInfo block at offset 0, immediately followed by the output signal's
        /// header. ReadFileHeader reads the same layout back, so the two must stay in step. Nothing
        /// is written when there is no data operator, the first output is not an ImpersonateSignal,
        /// or the signal does not store data.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DataOperator == null)
            {
                return;
            }

            ImpersonateSignal signal = base.DesSignals[0] as ImpersonateSignal;
            if (signal == null)
            {
                return;
            }

            FileHeadInfo fhi = null;
            Byte[] bHeadInfo = new byte[0];
            Byte[] bSignalHeader = new byte[0];
            if (signal.IsStoreData())
            {
                fhi = new FileHeadInfo();
            }
            else
            {
                return;
            }

            // Records one signal header and its marshalled size, so that a reader knows how many
            // bytes follow the FileHeadInfo block.
            fhi.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            bHeadInfo = ObjectBytesMutualConvert.ObjectToBytes(fhi);

            m_DataOperator.WriteHeadData(0, bHeadInfo, 0, bHeadInfo.Length);

            bSignalHeader = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());

            m_DataOperator.WriteHeadData(bHeadInfo.Length, bSignalHeader, 0, bSignalHeader.Length);

        }

        /// <summary>
        /// 打开存储文件头信息
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DataOperator == null)
            {
                return;
            }

            ImpersonateSignal signal = base.DesSignals[0] as ImpersonateSignal;
            if (!signal.IsStoreData())
            {
                return;
            }

            FileHeadInfo fileHeadInfo = new FileHeadInfo();

            Byte[] bHeadInfo = new byte[Marshal.SizeOf(typeof(FileHeadInfo))];
            m_DataOperator.ReadHeadData(bHeadInfo, 0, bHeadInfo.Length);
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(bHeadInfo, 0, bHeadInfo.Length, fileHeadInfo.GetType()) as FileHeadInfo;
            if (fileHeadInfo != null)
            {


                // The signal header is restored only when the stored flag checks out; otherwise
                // the signal keeps whatever header it already had.
                if (fileHeadInfo.IsFlagCorrect())
                {
                    Byte[] bSignalHeader = new byte[fileHeadInfo.GetSignalHeaderSize()];


                    // The signal header starts right after the head-info block, at the offset the
                    // stored FileHeadInfo reports.
                    m_DataOperator.ReadHeadData(bSignalHeader, fileHeadInfo.GetHeadInfoSize(), bSignalHeader.Length);

                    SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bSignalHeader, 0, bSignalHeader.Length,
                        signal.GetHeaderType());


                    signal.SetHeader(header);

                }
            }
        }

        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            base.PrepareAlgModule(bDelFileData, bResetSignal);


            // When file data is to be discarded, the stored samples are cleared after the base
            // preparation.
            if(bDelFileData)
            {

                m_DataOperator.ClearData();
                return;
            }
        }

        protected override void CreateOrOpenFile(String strDirectory, bool bCreate)
        {
            // Online algorithms never create or open a storage file; neither do outputs that are
            // missing, of another type, or set not to store data.
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (base.DesSignals.Count == 0)
            {
                return;
            }

            ImpersonateSignal signal = base.DesSignals[0] as ImpersonateSignal;
            if (signal == null)
            {
                return;
            }

            if (!signal.IsStoreData())
            {
                return;
            }

            signal.SetDataOperator(m_DataOperator);

            // Configures the operator with the sample collection, the instant block size and the
            // sample rate before the file is opened, so the header read or write below uses these
            // settings.
            m_DataOperator.SetParam(m_SampleDataCollect, 4,
               GetInstantBlockSize(),
                   GetSampleFreq(),
                   1, 0);

            m_DataOperator.OpenFile(strDirectory, m_FileName, m_FileSuffix, bCreate, false, true);

            // A new file gets a fresh header with a zero correct-save flag; an existing file has
            // its header read back into the signal.
            if (bCreate)
            {
                SaveFileHeader(0);
            }
            else
            {
                ReadFileHeader();
            }
        }

        public override void LoadDHAlgorithm(XmlNode node, String strDirectory, bool bNew, bool bOnLine)
        {
            // Every child element goes through SetValue, where unknown names are ignored. This
            // happens before base loading, so the file name and parameters are already set when
            // the base class runs.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        protected void SetValue(XmlNode node, String strName, String strValue)
        {
            switch (strName)
            {
                case "ImpersonateAlgParam":
                    m_AlgParam.ReadAlgParam(node);
                    break;
                case "FileName":
                    m_FileName = strValue;
                    break;
                case "FileSuffix":
                    m_FileSuffix = strValue;
                    break;
                default:
                    break;
            }
        }

        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement nodeChild;

            nodeChild = node.OwnerDocument.CreateElement("ImpersonateAlgParam");
            // The parameters are written before the base element content, and the file name and
            // suffix after it; SetValue matches elements by name, so this order is not needed when
            // reading.
            m_AlgParam.SaveAlgParam(nodeChild);//单独保存自己的属性
            node.AppendChild(nodeChild);
            base.SaveAlgorithm(node);

            nodeChild = node.OwnerDocument.CreateElement("FileName");
            nodeChild.InnerText = m_FileName;
            node.AppendChild(nodeChild);

            nodeChild = node.OwnerDocument.CreateElement("FileSuffix");
            nodeChild.InnerText = m_FileSuffix;
            node.AppendChild(nodeChild);

        }

        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, String strDirectory, bool bNew)
        {
            ImpersonateAlgorithm ims = (ImpersonateAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            // The parameters are cloned rather than shared, so later changes to the copy's rank or
            // window do not affect this instance.
            ims.m_AlgParam = m_AlgParam.Clone();
            // The copy keeps this file name and suffix, so when bNew is false it opens the
            // existing file of that name in strDirectory instead of a new one.
            ims.m_FileName = m_FileName;
            ims.m_FileSuffix = m_FileSuffix;
            ims.CreateOrOpenFile(strDirectory, bNew);
            ims.PrepareAlgModule(false, true);


            return ims;
        }

        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // A null or empty argument leaves the links unchanged and returns the current outputs.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return base.DesSignals;
            }

            // Existing links are removed first; only the first source signal is then used and
            // exactly one output signal is created from it.
            base.DelAlgorithm();


            base.AddSourceSignal(sourcesignals[0]);

            CreateImpersonateSignal(sourcesignals[0]);
            PrepareAlgModule(false, true);

            // Offline, the new output immediately gets a freshly created file in the algorithm
            // directory and signal status 1.
            if (!m_IsOnLineStatus)
            {
                CreateOrOpenFile(m_AlgDir, true);
                SetAlgSignalStatus(1);
            }
            return base.DesSignals;
        }

        protected override void InitAttriAndHeader(Signal basesignal)
        {
            base.InitAttriAndHeader(basesignal);

            ImpersonateSignal signal = basesignal as ImpersonateSignal;

            if (signal != null)
            {
                // The signal receives a cloned copy of the parameters plus the rank, window and
                // instant index, so its header describes the last range that was calculated.
                signal.GetImpersonateAttri().m_AlgParam = m_AlgParam.Clone();

                signal.GetImpersonateHeader().m_nRankCount = m_AlgParam.m_nRankCount;
                signal.GetImpersonateHeader().m_dbStart = m_AlgParam.m_dbStart;
                signal.GetImpersonateHeader().m_dbEnd = m_AlgParam.m_dbEnd;
                signal.GetImpersonateHeader().m_nInstantIndex = m_AlgParam.m_nInstantIndex;
            }


        }

        private ImpersonateSignal CreateImpersonateSignal(Signal inputSignal)
        {
            ImpersonateSignal pw = new ImpersonateSignal();

            if (inputSignal != null)
            {
                // A linked output is named after its source with "_Imp" appended; when
                // CreateSignal passes null, the signal keeps its default name and initial state.
                pw.ChangeSignalName(inputSignal.GetName() + "_Imp");


                pw.InitSignal(inputSignal);
            }

            InitAttriAndHeader(pw);

            base.InitSignal(pw);

            AddDesSignal(pw);

            return pw;
        }

        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;

            int type = _type;

            switch (type)
            {
                case 8:
                    signal = CreateImpersonateSignal(null);
                    break;
                default:
                    break;
            }
            return signal;
        }

        public override void CloseFile()
        {

            base.CloseFile();

            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        public long SaveData(int nTrigBlockIndex, long nDataPos, int nPerChnCount, Single[] buffer)
        {
            // Writes through the data operator of whichever algorithm GetSaveDataAlgorithm(false)
            // returns. The result is 0 when that is not an ImpersonateAlgorithm.
            ImpersonateAlgorithm ima = GetSaveDataAlgorithm(false) as ImpersonateAlgorithm;
            if (ima == null)
            {
                return 0;
            }

            return ima.m_DataOperator.SaveSerialData(nTrigBlockIndex, nDataPos, nPerChnCount, buffer, 0);
        }

        /// <summary>
        /// 计算拟合多项式的阶数。
        /// </summary>
        public int RankCount
        {
            set
            {
                m_AlgParam.m_nRankCount = value;
                // Changing the rank resets the dependent signals and files, because the stored
                // output no longer matches the new fit.
                AllParamSignalFileReset();

            }
            get
            {
                return m_AlgParam.m_nRankCount;
            }
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            ImpersonateAlgorithm ims = GetSaveDataAlgorithm(false) as ImpersonateAlgorithm;
            if (ims != null)
            {
                // Sets up fast saving on the saving algorithm's operator with the mapped byte
                // count from the sample info.
                ims.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }

            Abort_Deal = false;
        }

        /// <summary>
        /// 计算多项式方程的值
        /// </summary>
        protected float PolynomialData(float fltData, float[] pCalCoef, int nPower)
        {
            double fltret = 0;

            for (int i = 0; i <= nPower; i++)
            {
                fltret = fltret + pCalCoef[i] * Math.Pow(fltData, i);
            }

            return (float)fltret;
        }

        public override void CalRange(int nInstatntIndex, double dbStart, double dbEnd, double dbPos)
        {
            if (base.DesSignals.Count == 0)
            {
                return;
            }

            int nratio = 0;

            // The query supplies a cap on the window length in samples; when it returns false, the
            // cap is 100000.
            if (m_Query.GetAlgLimitCount("ADA510AF-AF13-4B86-A8AE-F58B40DE9012", 16, out nratio))
            {
            }
            else
            {
                nratio = 100000;
            }

            // The window end is inclusive. For example, at 1000 Hz with start 0.5 s and end 1.0 s,
            // nStartPos is 500 and lstlen is 1000 − 500 + 1 = 501 samples.
            long nStartPos = (long)(base.DesSignals[0].GetSampleFreq() * dbStart);
            long lstlen = (long)(base.DesSignals[0].GetSampleFreq() * dbEnd) - nStartPos + 1;

            // A window longer than the cap is cut to the cap, and dbEnd is recomputed as (start
            // position + capped length) divided by the sample rate.
            if (lstlen > nratio)
            {
                lstlen = nratio;
                dbEnd = (nStartPos + lstlen) / base.DesSignals[0].GetSampleFreq();
            }

            // A fit of rank n needs more points than n, so windows of n samples or fewer are
            // ignored. In that case the stored parameters stay as they were.
            if (lstlen <= m_AlgParam.m_nRankCount)
            {
                return;
            }

            //存算法的自己数据。
            m_AlgParam.m_nInstantIndex = nInstatntIndex;
            m_AlgParam.m_dbStart = dbStart;
            m_AlgParam.m_dbEnd = dbEnd;

            // The window is saved into the parameters and dependent files are reset before any
            // data is read, so the signals reflect the new range even if a later check returns
            // early.
            AllParamSignalFileReset();

            m_Ploynomial = new Polynomial(m_AlgParam.m_nRankCount);

            if (Abort_Deal == true)
            {
                return;
            }

            if (base.SourceSignals.Count == 0)
            {
                return;
            }

            if (base.DesSignals.Count == 0)
            {
                return;
            }

            Single[] lstBuffer = null;
            Single[] pArr = null;

            // nOffSet is the count of samples actually read, which may be fewer than lstlen; pArr
            // and lstBuffer are filled by reference and passed to the polynomial fit.
            long nOffSet = SourceSignals[0].ReadSerialDataFromFile(nInstatntIndex, nStartPos,
                (int)lstlen, ref lstBuffer, ref pArr, true);

            Single[] lstDC = new Single[lstBuffer.Length];

            Buffer.BlockCopy(lstBuffer, 0, lstDC, 0, lstBuffer.Length * sizeof(Single));

            CommonFunc.MoveDC(lstDC, lstDC.Length);

            if (nOffSet < m_AlgParam.m_nRankCount)
            {
                return;
            }

            // Fits the polynomial over the first nOffSet points, then copies 20 coefficients into
            // the parameters. InitAttriAndHeader must run after this so that the output header
            // carries the new coefficients.
            m_Ploynomial.SetData(pArr, lstBuffer, (int)nOffSet);

            m_Ploynomial = m_Ploynomial.GetPoly();

            for (int i = 0; i < 20; i++)
            {
                m_AlgParam.m_fltCoief[i] = (Single)m_Ploynomial.m_coefficient[i];
            }

            InitAttriAndHeader(base.DesSignals[0]);

            Single[] SaveSingleUsed = new Single[1024];
            int m = 0;
            long nPos = nStartPos;
            for (int j = 0; j < nOffSet; j++)
            {
                // Each sample value is used as x in the fitted polynomial and overwritten in
                // place, so SaveData and DealJumpData below receive the transformed values.
                lstBuffer[j] = PolynomialData(lstBuffer[j], m_AlgParam.m_fltCoief, m_AlgParam.m_nRankCount);

                SaveSingleUsed[m] = lstBuffer[j];

                m++;
                // Transformed samples are pushed to the output in 1024-sample blocks. Example:
                // 2500 samples produce blocks at nStartPos and nStartPos+1024, then a 452-sample
                // remainder at nStartPos+2048.
                if (m == 1024)
                {
                    SaveAndFireBuffer(nInstatntIndex, (int)nPos, 1024, SaveSingleUsed);
                    m = 0;
                    nPos = nPos + 1024;
                }
            }

            if (m != 0)
            {
                SaveAndFireBuffer(nInstatntIndex, (int)nPos, m, SaveSingleUsed);
            }

            SaveData(nInstatntIndex, nStartPos, (int)nOffSet, lstBuffer);

            DealJumpData(base.DesSignals[0], nInstatntIndex, nStartPos, (int)nOffSet, lstBuffer);

            pArr = null;
            lstBuffer = null;
        }

        /// <summary>
        /// Detects jump data in the transformed block at the signal's sample rate and caches it on
        /// the signal. The jumps are also written to the file only when the signal stores data.
        /// </summary>
        protected void DealJumpData(Signal signal, int nInstantIndex, long nPos, int nDataCount, Single[] lstBuffer)
        {

            JUMPDATA[] lstJumpData;
            lstJumpData = signal.GetJumpData().PickJumpData(
                       nInstantIndex,
                       nPos,
                       nDataCount,
                       lstBuffer,
                       0,
                   signal.GetSampleFreq());

            if (lstJumpData == null || lstJumpData.Length == 0)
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

            ImpersonateAlgorithm ims = GetSaveDataAlgorithm(false) as ImpersonateAlgorithm;
            if (ims != null)
            {

                ims.m_DataOperator.SaveJumpData(lstJumpData, 0);
            }
        }

        /// <summary>
        /// Buffers the samples on the first output signal, then raises its data-changed event so
        /// listeners see the new block.
        /// </summary>
        private void SaveAndFireBuffer(int nInstantIndex, int nPos, int nCount, Single[] tmp)
        {
            DesSignals[0].SaveSerialDataToBuffer(nInstantIndex, nPos, nCount, tmp, 0, false);

            //触发事件
            DesSignals[0].FireDataChangedEvent(false);
        }

        /// <summary>
        /// 停止研究
        /// </summary>
        public override void StopSample()
        {
            // The saving algorithm's file length is adjusted before the base sampling stop runs.
            ImpersonateAlgorithm ims = GetSaveDataAlgorithm(false) as ImpersonateAlgorithm;
            if (ims != null)
            {
                ims.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();

        }

        public override int GetFileOperatorCount()
        {
            // This algorithm keeps one storage file, handled by its single data operator.
            return 1;
        }
    }  
} 
