/*
 * Turns the samples of one source signal into an averaged spectrum plus a cable frequency and
 * cable force for each analysis block. UpdateDataSource cuts the incoming samples into overlapping
 * blocks, runs each block through DC removal, windowing and FFT, and averages the spectra. It then
 * hands the block to NewCable and writes the results into up to three output signals, a spectrum
 * file and a statistics file. The cable parameters live in m_CableAlgParam, and each setter also
 * copies its value into the spectrum signal's own attribute copy. LinkSourceSignal builds the
 * outputs, PrepareAlgModule sizes the processing modules, and CreateOrOpenFile opens the files;
 * PrepareSample clears the averaging state before data arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 电缆应力测量的算法
    /// </summary>
    public class CableAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Master copy of the cable settings. LinkSourceSignal replaces it with a clone of the
        /// caller's object, and the setters below write each field both here and into the spectrum
        /// signal's attribute copy.
        /// </summary>
        public CableAlgParam m_CableAlgParam; //算法参数
        /// <summary>
        /// FFT settings for averaging, overlap, spectrum type and window. InitAttriAndHeader clones
        /// them into spectrum signals, and PrepareAlgModule passes them to the averager, the window
        /// and the block splitter.
        /// </summary>
        public FFTAlgParam m_FFTAlgParam; //FFT算法参数

        /// <summary>
        /// Base name shared by both output files, which differ only by suffix. It starts as a new
        /// GUID string, is replaced by LoadDHAlgorithm, and is copied by Clone so the copy uses the
        /// same base name in its own directory.
        /// </summary>
        private string m_strCableFileName; //电缆输出文件主要名称
        /// <summary>
        /// Suffix of the statistics file, paired with m_FileSuffix (".cfft" by default), which
        /// names the spectrum file.
        /// </summary>
        private string m_strFileStatSuffix;// 电缆统计文件的副名称

        //GUI变量
        protected int m_nAnalysisBlockSize; //识频点数

        /// <summary>
        /// Unit that CreateSignal gives a newly built force signal; the frequency signal always
        /// gets "Hz" instead.
        /// </summary>
        protected string m_strUnit;

        //算法变量
        private SourceDataOperator m_StatOperator;
        /// <summary>
        /// Collects incoming samples and cuts them into blocks of m_nAnalysisBlockSize with the
        /// configured overlap. FillData reports how many complete blocks are ready in each pass.
        /// </summary>
        OverlapBlockData m_averagefftwrap; //分析的FFT块数据
        /// <summary>
        /// Receives each block's complex spectrum and returns the running average.
        /// SaveFFTBufferData also reads amplitudes from it for the stored spectrum.
        /// </summary>
        ComplexAverage m_CplxAverage; //频谱平均，输出的是振动的幅度值
        FFT m_FFT;
        AddWindow m_AddWindow;
        /// <summary>
        /// Prepared in PrepareAlgModule with the block size, analysis band and cable properties,
        /// then asked for a frequency and a force on every block.
        /// </summary>
        NewCable m_NewCable;

        public CableAlgorithm()
        {
            // Types 12 (averaged spectrum) and 31 (frequency/force) are the output kinds that
            // CreateSignal(int) can rebuild. The defaults are 1024 points per block and a force
            // unit of "N".
            m_AlgorithmType = CableDefine.Cable_ALGORITHM;
            m_ExistSignalTypes.Add(12); //频谱平均信号
            m_ExistSignalTypes.Add(31); //频率、索力信号
            m_CableAlgParam = new CableAlgParam();
            m_FFTAlgParam = new FFTAlgParam();
            m_FFTAlgParam.m_WindowParam = new WindowParam();
            m_nAnalysisBlockSize = 1024;
            m_strUnit = "N";
            // A fresh GUID gives each new instance its own file names until a loaded configuration
            // supplies the saved one.
            m_strCableFileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".cfft";
            m_strFileStatSuffix = ".cstat";
            m_StatOperator = new SourceDataOperator();
            m_averagefftwrap = new OverlapBlockData();
            m_CplxAverage = new ComplexAverage();
            m_FFT = new FFT();
            m_AddWindow = new AddWindow();
            m_NewCable = new NewCable();
        }

        /// <summary>
        /// 设置通道名称
        /// </summary>
        public void SetCableName(string strName)
        {
            // Renaming works by substring replacement. With the old name "C1" and the new name
            // "C2", "C1_Frequency" becomes "C2_Frequency"; output names that do not contain the
            // old name keep their names.
            string sSourceName = m_CableAlgParam.m_strCableName; //原来的电缆名称
            m_CableAlgParam.m_strCableName = strName;
            for (int i = 0; i < base.DesSignals.Count; ++i)
            {
                string svalue = base.DesSignals[i].GetName();
                if (svalue.Contains(sSourceName))
                {
                    base.DesSignals[i].ChangeSignalName(svalue.Replace(sSourceName, strName));
                }
            }
        }

        /// <summary>
        /// 设置通道描述
        /// </summary>
        public void SetCableDetail(string strDetail)
        {
            // Only text changes here, so unlike the physical setters this one does not reset the
            // algorithm.
            m_CableAlgParam.m_strCableDescrip = strDetail;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_strCableDescrip = strDetail;
            }
        }

        /// <summary>
        /// 设置通道单位
        /// </summary>
        public void SetCableNUnit(string strUnit)
        {
            // UpdateDataSource reads this field to decide whether the computed force is divided by
            // 1000. The value is also pushed to the spectrum attributes and to the force signal
            // (data type 1).
            m_CableAlgParam.m_strCableNUnit = strUnit;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_strCableNUnit = strUnit;
            }
            CableSignal sC = GetSignal(1) as CableSignal;
            if (sC != null)
            {
                sC.SetUnit(strUnit);
            }
        }

        /// <summary>
        /// 设置电缆索力测量类别
        /// </summary>
        public void SetCableType(int type)
        {
            // The cable type is passed to NewCable.InitCableInfo, so after storing it the whole
            // algorithm is reset through AllParamSignalFileReset.
            m_CableAlgParam.m_nCableType = type;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_nCableType = type;
            }
            //重置算法
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置电缆索力Id
        /// </summary>
        public void SetCableID(int id)
        {
            // The ID is only copied to the two places; no reset follows.
            m_CableAlgParam.m_ID = id;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_ID = id;
            }
        }

        /// <summary>
        /// 设置电缆索力长度
        /// </summary>
        public void SetCableLength(float CableLength)
        {
            // Length, diameter, density and elasticity all feed NewCable.InitCableInfo, so each of
            // these setters ends with AllParamSignalFileReset.
            m_CableAlgParam.m_fltCableLength = CableLength;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_fltCableLength = CableLength;
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置电缆索力直径
        /// </summary>
        public void SetCableDia(float CableDia)
        {
            m_CableAlgParam.m_fltCableDia = CableDia;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_fltCableDia = CableDia;
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置电缆索力材质密度
        /// </summary>
        public void SetCableDensity(float CableDensity)
        {
            m_CableAlgParam.m_fltCableDensity = CableDensity;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_fltCableDensity = CableDensity;
            }

            //重置算法
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置电缆索力弹性模量
        /// </summary>
        public void SetCableElasticity(float CableElasticity)
        {
            m_CableAlgParam.m_fltCableElasticity = CableElasticity;
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_fltCableElasticity = CableElasticity;
            }
            //重置算法
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置分析点FFT前的采样点数
        /// </summary>
        public void SetAnalysisPoint(int analysisPoint)
        {
            // The same size is pushed to every output signal so they all match the blocks that
            // m_averagefftwrap produces after the reset.
            m_nAnalysisBlockSize = analysisPoint;

            //遍历输出信号，设置分析点
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DesSignals[i].SetAnalysisBlockSize(analysisPoint);
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置低频FFT频谱单位
        /// </summary>
        /// <param name="unit">单位</param>
        public void SetNUnit(string unit)
        {
            // Writes the spectrum signal's m_strCableNUnit field but not
            // m_CableAlgParam.m_strCableNUnit, so the kN division in UpdateDataSource does not
            // follow this setter.
            m_strUnit = unit;

            //修改 FFT 平滑信号单位
            CableAvgFFTSignal sig = GetAveFFTSignal();
            if (sig != null)
            {
                sig.GetFFTAttri().CableAlgParam.m_strCableNUnit = unit;
            }
            AllParamSignalFileReset();
        }

        /// <summary>
        /// Brings the files in line with the current store flags. The spectrum file is recreated
        /// (bCreate true) while the averaged spectrum is stored and deleted otherwise. The
        /// statistics file is recreated while frequency or force is stored and deleted when neither
        /// is.
        /// </summary>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            //先看频谱数据
            CableAvgFFTSignal fftSig = GetAveFFTSignal();//频谱数据
            if (fftSig != null)
            {
                if (fftSig.IsStoreData() == true)
                {//电缆频谱数据被保存或改名
                    CreateOCablenAveFFTFile(m_AlgDir, true);
                }
                else
                {//频谱数据不被保存
                    m_DataOperator.DelFile();
                }
            }

            //再看统计数据
            if (IsCableStore(0) == true || IsCableStore(1) == true)
            {
                CreateOCablenStatFile(m_AlgDir, true);
            }
            else
            {
                m_StatOperator.DelFile();
            }
        }

        /// <summary>
        /// 保存算法信息
        /// </summary>
        /// <param name="node">xml内容</param>
        public override void SaveAlgorithm(System.Xml.XmlElement node)
        {
            System.Xml.XmlElement child;

            //保存电缆文件名
            child = node.OwnerDocument.CreateElement("CableFileName");
            // The element names written here are the names LoadDHAlgorithm looks up, so renaming
            // one on either side loses that value on reload.
            child.InnerText = m_strCableFileName;
            node.AppendChild(child);

            //保存Signal文件的后缀名
            child = node.OwnerDocument.CreateElement("FileSuffix");
            child.InnerText = m_FileSuffix;
            node.AppendChild(child);

            //保存电缆统计文件的名称
            child = node.OwnerDocument.CreateElement("FileStatSuffix");
            child.InnerText = m_strFileStatSuffix;
            node.AppendChild(child);

            //保存分析点数
            child = node.OwnerDocument.CreateElement("AnalysisBlockSize");
            child.InnerText = m_nAnalysisBlockSize.ToString();
            node.AppendChild(child);

            //保存低频数据单位
            child = node.OwnerDocument.CreateElement("CableUnit");
            child.InnerText = m_strUnit;
            node.AppendChild(child);

            //保存FFT参数
            child = node.OwnerDocument.CreateElement("FFTAlgParam");
            // FFTAlgParam writes into its own child element, whereas the cable parameters are
            // handed the algorithm node itself; the base class appends its data last.
            m_FFTAlgParam.SaveAlgParam(child);
            node.AppendChild(child);

            //保存电缆索力的各项参数
            m_CableAlgParam.SaveAlgParam(node);
            node.AppendChild(child);

            //保存基类中算法参数
            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 加载算法继承关系
        /// </summary>
        /// <param name="node">算法参数xml</param>
        /// <param name="strDirectory">算法目录</param>
        /// <param name="bNew">是否新建</param>
        /// <param name="bRealTime">是否实时</param>
        public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew,bool bRealTime)
        {
            System.Xml.XmlNode child;

            //加载电缆应力数据分析点数
            child = node.SelectSingleNode("AnalysisBlockSize");
            // Each element is optional; when one is missing, the constructor default or the
            // current value stays. All own fields are set before the base class loads.
            if (child != null)
            {
                m_nAnalysisBlockSize = ObdeVio.ExtFun.ToInt(child.InnerText);
            }

            //加载算法文件后缀名
            child = node.SelectSingleNode("FileSuffix");
            if (child != null)
            {
                m_FileSuffix = child.InnerText;
            }

            //加载电缆索力输出文件名
            child = node.SelectSingleNode("CableFileName");
            if (child != null)
            {
                m_strCableFileName = child.InnerText;
            }

            //加载统计文件的名称
            child = node.SelectSingleNode("FileStatSuffix");
            if (child != null)
            {
                m_strFileStatSuffix = child.InnerText;
            }

            //加载FFT参数
            child = node.SelectSingleNode("FFTAlgParam");
            if (child != null)
            {
                m_FFTAlgParam.ReadAlgParam(child);
            }

            //加载电缆索力各项参数
            child = node.SelectSingleNode("CableAlgParam");
            if (child != null)
            {
                m_CableAlgParam.ReadAlgParam(child);
            }

            //加载低频数据单位
            child = node.SelectSingleNode("CableUnit");
            if (child != null)
            {
                m_strUnit = child.InnerText;
            }

            //加载算法基类
            base.LoadDHAlgorithm(node, strDirectory, bNew,bRealTime);

        }

        /// <summary>
        /// 拷贝算法
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            CableAlgorithm algTmp;
            // The base clone creates the new instance; the parameter objects are cloned so that
            // editing the copy leaves this instance's settings untouched.
            algTmp = (CableAlgorithm)(base.Clone(cloneParentGroup, passparam, strDirectory, bNew));
            algTmp.m_FileSuffix = m_FileSuffix;//文件名后缀名
            algTmp.m_nAnalysisBlockSize = m_nAnalysisBlockSize;
            algTmp.m_FFTAlgParam = m_FFTAlgParam.Clone();
            algTmp.m_CableAlgParam = m_CableAlgParam.Clone();
            algTmp.m_strCableFileName = m_strCableFileName;
            algTmp.m_strFileStatSuffix = m_strFileStatSuffix;
            //先准备算法模块
            algTmp.PrepareAlgModule(false, true);
            //再创建文件
            algTmp.CreateOrOpenFile(strDirectory, bNew);
            // The copy's modules and files are set up from the values assigned above, so those
            // assignments must come before the two calls.
            return algTmp;
        }

        /// <summary>
        /// 链接源信号
        /// </summary>
        /// <param name="sourcesignal">需要链接的信号</param>
        /// <param name="param">电缆参数</param>
        public void LinkSourceSignal(Signal sourcesignal, CableAlgParam param)
        {
            // A null or invalid source leaves the current outputs, parameters and files untouched.
            if (sourcesignal == null)
            {
                return;
            }
            if (sourcesignal.IsSignalValid() == false)
            {//源信号无效
                return;
            }

            //注意,算法参数一定要在Init()Signal信号属性前设置好
            m_CableAlgParam = param.Clone();

            //先删除算法,让它重新创建
            DelAlgorithm();
            AddSourceSignal(sourcesignal);//一定要在CreateSignal之前,否者在计算时会出现问题
            CreateFFTSignal(sourcesignal);//频谱平均
            // The frequency and force signals exist only while the global switch is on. Otherwise
            // only the spectrum output is created, and UpdateDataSource skips the force
            // calculation because both lookups return null.
            if (CableDefine.IsCreateCableSignal == true)
            {
                CreateSignal(sourcesignal, 0);
                CreateSignal(sourcesignal, 1);
            }
            PrepareAlgModule(false, true);
            // Offline only: the output status is forced on, and both files are created fresh
            // (bCreate true) in m_AlgDir.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);//强制算法输出数据
                CreateOrOpenFile(m_AlgDir, true);
            }
        }

        /// <summary>
        /// 更新源信号
        /// </summary>
        /// <param name="signal"></param>
        public void ChangeSourceSignal(Signal signal)
        {
            // Re-links using the current parameters; LinkSourceSignal clones them, so passing this
            // instance's own field is harmless.
            LinkSourceSignal(signal, m_CableAlgParam);
        }

        #region		//私有函数
        /// <summary>
        /// 创建FFT类型的输出信号
        /// </summary>
        /// <returns></returns>
        private Signal CreateFFTSignal(Signal sourcesignal)
        {
            CableAvgFFTSignal info = new CableAvgFFTSignal();

            // With a null source, as when CreateSignal(int) rebuilds a signal, naming and
            // source-based setup are skipped, but the attributes and parameters below are still
            // applied.
            info.GetFFTAttri().m_nType = 0;
            info.SetAnalysisBlockSize(m_nAnalysisBlockSize);

            if (sourcesignal != null)
            {
                string strSignalName = m_CableAlgParam.m_strCableName + "_AmpFFT";
                info.ChangeSignalName(strSignalName);
                info.InitSignal(sourcesignal);
                info.SetStoreData(true);
                // The initial scale runs from 0 to the source's maximum coordinate and is forced,
                // because bUpdate is false.
                SetDefaultCoordMaxMin(sourcesignal, info, 0, info.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, false);
                info.SetUnit(sourcesignal.GetUnit());
            }

            InitAttriAndHeader(info);
            // InitAttriAndHeader already cloned the FFT parameters; the cable parameters get their
            // own clone here so later setters can update this copy field by field.
            info.GetFFTAttri().m_FFTAlgParam = m_FFTAlgParam.Clone();
            info.GetFFTAttri().CableAlgParam = m_CableAlgParam.Clone();
            InitSignal(info);
            AddDesSignal(info);
            return info;
        }

        /// <summary>
        /// 创建具有该算法一般属性的单个信号对象
        /// </summary>
        /// <param name="inputSignal">算法的输入信号，当为null时，信号对象的初始属性从算法属性继承；
        ///                           当不为null时，从输入信号继承</param>
        /// <param name="type">信号类型（0：频率，1：索力）</param>
        /// <returns>返回创建的信号对象指针</returns>
        protected CableSignal CreateSignal(Signal inputSignal, int type)
        {
            // Names and units follow the data type. For cable "S1" with unit "N", type 0 gives
            // "S1_Frequency" in Hz, and type 1 gives "S1_Cable Force" in N. Any other type keeps
            // the "_AmpFFT" suffix and m_strUnit.
            CableSignal pSignal = new CableSignal();
            pSignal.GetCableAttri().m_nDataType = type;

            if (inputSignal != null)
            {
                string strUnit = m_strUnit; //测量索力值
                string strSuffix = "_AmpFFT";

                switch (type)
                {
                    case 0:
                        strSuffix = "_Frequency";
                        strUnit = "Hz";
                        break;
                    case 1:
                        strSuffix = "_Cable Force";
                        break;
                }
                pSignal.ChangeSignalName(m_CableAlgParam.m_strCableName + strSuffix);
                pSignal.InitSignal(inputSignal);
                pSignal.SetStoreData(true);
                pSignal.SetUnit(strUnit);
            }

            // Runs whether or not there is an input, so signals rebuilt without a source still
            // receive the algorithm's attributes and block size.
            InitAttriAndHeader(pSignal);
            InitSignal(pSignal);
            AddDesSignal(pSignal);

            return pSignal;
        }

        /// <summary>
        /// 改变信号参数时程
        /// </summary>
        /// <param name="sender">引发该事件的对象</param>
        /// <param name="e">其他对象</param>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            // When the source's scale changes, only type 12 spectrum outputs follow, and
            // SetDefaultCoordMaxMin then changes them only if they are on auto scale.
            if (e.datachangesignal == null)
            {
                return;
            }
            for (int i = 0; i < m_DesSignals.Count; ++i)
            {
                if (m_DesSignals[i].GetSignalType() != 12)
                {
                    continue;
                }
                CableAvgFFTSignal sig = m_DesSignals[i] as CableAvgFFTSignal;
                if (sig != null)
                {
                    SetDefaultCoordMaxMin(e.datachangesignal, m_DesSignals[i], sig.GetFFTAttri().m_nType, sig.GetFFTAttri().m_FFTAlgParam.m_nSpectrumType, true);
                }
            }
        }

        private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, int nType, int nSpectrumType, bool bUpdate)
        {
            // Sets the output range to 0 through the source's maximum coordinate. With bUpdate
            // true this applies only to auto-scaled outputs; with bUpdate false it is applied
            // unconditionally, as at creation.
            if (sourcesignal == null)
            {
                return;
            }
            if (bUpdate)
            {
                if (Dessignal.IsAutoGetScale() == true)
                {
                    Dessignal.UpdateMaxMinCoordValue(sourcesignal.GetMaxCoordValue(), 0d);
                }
            }
            else
            {
                Dessignal.ChangeMaxMinValue(sourcesignal.GetMaxCoordValue(), 0d);
            }
        }

        /// <summary>
        /// 创建具有该算法一般属性的单个信号对象
        /// </summary>
        /// <param name="signalType">信号类型</param>
        /// <returns>返回创建的信号对象指针</returns>
        public override Signal CreateSignal(int signalType)
        {
            Signal sig = null;
            int nType = signalType;
            // Rebuilds an output of a given kind without a source: 12 gives the spectrum signal,
            // 31 gives a data type 0 cable signal, and any other value returns null.
            if (nType == 12)
            {
                sig = CreateFFTSignal(null);
            }
            else if (nType == 31)
            {
                sig = CreateSignal(null, 0);
            }

            return sig;
        }

        /// <summary>
        /// 停止采样
        /// </summary>
        public override void StopSample()
        {
            // The file lengths are finalised on the instance returned by
            // GetSaveDataAlgorithm(false), the same one SaveData and SaveStatData write through,
            // before the base class stops sampling.
            CableAlgorithm calg = GetSaveDataAlgorithm(false) as CableAlgorithm;
            if (calg != null)
            {
                calg.m_DataOperator.ModifyFileLength();
                calg.m_StatOperator.ModifyFileLength();
            }
            base.StopSample();
        }

        /// <summary>
        /// 获取索文件的个数，电缆索力暂时包括频谱文件和索力文件
        /// </summary>
        /// <returns></returns>
        public override int GetFileOperatorCount()
        {
            // Two operators: m_DataOperator for the spectrum file and m_StatOperator for the
            // statistics file.
            return 2;
        }

        /// <summary>
        /// 初始化信号属性和更新头信息
        /// </summary>
        /// <param name="signal">输出信号对象指针</param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            // Base attributes come first. Spectrum signals (type 12) then receive the FFT
            // parameters in their attributes and header, and every signal receives the block size.
            base.InitAttriAndHeader(signal);

            CableFFTAttri info = null;
            CableFFTHeader infoH = null;
            //频谱平均信号
            if (signal.GetSignalType() == 12)
            {
                CableAvgFFTSignal sig = signal as CableAvgFFTSignal;
                if (sig != null)
                {
                    info = sig.GetFFTAttri();
                    infoH = sig.GetFFTHeader();
                }
            }
            if (info != null)
            {
                info.m_FFTAlgParam = m_FFTAlgParam.Clone();
            }
            if (infoH != null)
            {
                // The header carries the averaging, overlap, spectrum and window settings, so a
                // stored spectrum file records how it was computed.
                infoH.m_nAverageCount = m_FFTAlgParam.m_nAverageCount;
                //应力5值的总和
                infoH.m_fltGeZhi = m_FFTAlgParam.m_fltGeZhi;
                infoH.m_nOverlap = m_FFTAlgParam.m_nOverlap;
                infoH.m_nSpectrumType = m_FFTAlgParam.m_nSpectrumType;
                infoH.m_nAverageType = m_FFTAlgParam.m_nAverageType;
                infoH.m_WindowParam.CopyData(m_FFTAlgParam.m_WindowParam);
            }
            signal.SetAnalysisBlockSize(m_nAnalysisBlockSize);

            // The frequency and force signals are resynchronised whenever any output is
            // initialised, so all three keep the same block size.
            Signal sigR = GetSignal(0);
            if (sigR != null)
            {
                sigR.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            }
            sigR = GetSignal(1);
            if (sigR != null)
            {
                sigR.SetAnalysisBlockSize(m_nAnalysisBlockSize);
            }
        }

        /// <summary>
        /// FFT处理
        /// </summary>
        /// <param name="sender">引发该事件的对象</param>
        /// <param name="args">事件的数据</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Notifications from signals that are not sources of this algorithm are ignored.
            if (IsExistSourceSignal(args.datachangesignal) == false)
            {
                return;
            }
            // Any exception in the block below is swallowed by the empty catch, so the outputs are
            // not notified for that batch.
            try
            {
                if (IsNeedCal() == false)
                {
                    return;
                }
                if (IsExistStatusOn() == false)
                {
                    return;
                }

                // Only the first source signal is processed.
                Signal cInfoSourceSignal = base.SourceSignals[0];

                //分析点数
                int nCurAnalysisBufferLength = m_nAnalysisBlockSize;

                int nCount = 0;
                float[] fDatas = null;
                List<DATAPOS> lstDataPos;
                bool isEnd;
                // Fetches the new samples into fDatas, with lstDataPos listing the segments they
                // belong to; the method stops if nothing is available.
                if (m_ProcessData.GetProcessData(cInfoSourceSignal, ref fDatas, 0, out nCount, out lstDataPos, out isEnd, false) == false)
                {
                    return;
                }
                // Total sample count = start of the last segment + its length. For a last segment
                // starting at 4096 with 512 samples, the total is 4608.
                long lTotalDataCount = lstDataPos[lstDataPos.Count - 1].nTotalDataPos + lstDataPos[lstDataPos.Count - 1].nPerDataCount;

                m_ProcessData.SetPosCount(nCount, lTotalDataCount);

                // One buffer is reused for every block. CalFFT demands that its length equal the
                // block length, so blocks from m_averagefftwrap must be m_nAnalysisBlockSize long.
                fcomplex[] pCurOutFFTBuffer = new fcomplex[nCurAnalysisBufferLength]; //当前FFT缓冲的频谱记录
                bool bFFT = false;
                int count = 0;
                float fFrequency = 0f; //频率
                float fCableForce = 0f; //索力

                for (int i = 0; i < lstDataPos.Count; ++i)
                {
                    //获得FFT的数据条数
                    int nFillCount = m_averagefftwrap.FillData(lstDataPos[i].nTotalDataPos, fDatas, lstDataPos[i].nPerDataCount, count);
                    // count is where the next segment starts inside fDatas. It advances even when
                    // no block is ready, so later segments read the right slice.
                    count += (int)lstDataPos[i].nPerDataCount;
                    if (nFillCount == 0)
                    {
                        continue;
                    }
                    bFFT = true;

                    // Absolute index of the first ready block; it advances with each block
                    // processed in the loop below.
                    int nBlockIndex = m_averagefftwrap.GetStartBlockIndex();
                    List<float[]> tempData = m_averagefftwrap.GetProcessBlockData();
                    for (int ic = 0; ic < nFillCount; ++ic, ++nBlockIndex)
                    {
                        // CalFFT hands aData to the DC-removal, window and FFT routines; a block
                        // that fails any stage is skipped without touching the average.
                        float[] aData = tempData[ic];
                        //求信号的FFT
                        if (CalFFT(aData, pCurOutFFTBuffer) == false)
                        {
                            continue;
                        }

                        // The new spectrum goes into the averager first, then SaveFFTBufferData
                        // stores the amplitude, and only after that is the buffer replaced by the
                        // averaged complex spectrum.
                        m_CplxAverage.SetOrginalData(pCurOutFFTBuffer);
                        // When a spectrum signal exists, aData is the buffer that GetAmp and
                        // CalSpectrum work on and is stored as the spectrum block. NewCable below
                        // then receives that same buffer.
                        int nPos = SaveFFTBufferData(nCount, nBlockIndex, nCurAnalysisBufferLength, aData);
                        m_CplxAverage.GetAverageData(pCurOutFFTBuffer);
                        // Raw averaged complex data reaches the file only when the spectrum signal
                        // is set to store; nPos is the slot SaveFFTBufferData computed.
                        if (IsFFTStore())
                        {
                            //数据保存
                            SaveData(nPos, pCurOutFFTBuffer, pCurOutFFTBuffer.Length);
                        }

                        // Both cable outputs are looked up for every block; a block with neither
                        // skips the force calculation.
                        CableSignal pcInfoDesFrequ = GetSignal(0) as CableSignal;
                        CableSignal pcInfoDesCable = GetSignal(1) as CableSignal;
                        if (pcInfoDesFrequ == null && pcInfoDesCable == null)
                        {
                            continue;
                        }

                        //获取电缆索力和频率
                        float[] aCableData = new float[m_nAnalysisBlockSize];
                        // A global switch selects the variant that searches only between
                        // CableDefine.m_fStartFreq and m_fEndFreq.
                        if (CableDefine.IsFengLingDuBridge)
                        {
                            m_NewCable.FLDCalAutoCableAndFreq(aData, aCableData, m_nAnalysisBlockSize, CableDefine.m_fStartFreq,
                                                                CableDefine.m_fEndFreq, out fFrequency, out fCableForce);
                        }
                        else
                        {
                            m_NewCable.CalAutoCableAndFreq(aData, aCableData, m_nAnalysisBlockSize, out fFrequency, out fCableForce);
                        }

                        // nStatIndex starts as the block index and is replaced by each signal
                        // present. When both exist, the force signal's index is the one used for
                        // the statistics file.
                        int nStatIndex = nBlockIndex;
                        //保存频率
                        if (pcInfoDesFrequ != null)
                        {
                            // The X value for this block is read from the signal and saved next to
                            // the frequency.
                            float[] aXData = null;
                            pcInfoDesFrequ.GetXData(nBlockIndex, 1, ref aXData);
                            nStatIndex = pcInfoDesFrequ.GetCurrentIndexBaseBlockIndex(nCount, nBlockIndex);
                            pcInfoDesFrequ.SaveStatDataToBuffer(nCount, nStatIndex, fFrequency, aXData[0], null, false);
                        }

                        //保存索力
                        if (pcInfoDesCable != null)
                        {
                            // Case-insensitive, so "kN" matches too. A force of 250000 becomes
                            // 250; the division happens before the statistics record below is
                            // built, so the file also holds the divided value.
                            if (string.Compare(m_CableAlgParam.m_strCableNUnit, "KN", true) == 0)
                            {
                                fCableForce /= 1000f;
                            }
                            float[] aXData = null;
                            pcInfoDesCable.GetXData(nBlockIndex, 1, ref aXData);
                            nStatIndex = pcInfoDesCable.GetCurrentIndexBaseBlockIndex(nCount, nBlockIndex);
                            pcInfoDesCable.SaveStatDataToBuffer(nCount, nStatIndex, fCableForce, aXData[0], null, false);
                        }

                        //保存统计数据
                        if (IsCableStore(0) || IsCableStore(1))
                        {
                            // One record holds two floats, frequency then force, consistent with
                            // the 4 and 2 passed to m_StatOperator.SetParam when the file is
                            // opened.
                            float[] aStatData = new float[2];
                            aStatData[0] = fFrequency;
                            aStatData[1] = fCableForce;
                            SaveStatData(nStatIndex, 1, ConvertfloatTobyte(aStatData, aStatData.Length, 0));
                        }
                    } //一次处理完成
                }

                pCurOutFFTBuffer = null;

                // Outputs are notified only when at least one block was filled in this call.
                if (bFFT == false)
                {
                    return;
                }

                //数据源改变通知更新
                for (int ic = 0; ic < m_DesSignals.Count; ic++)
                {
                    m_DesSignals[ic].FireDataChangedEvent(false);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 得到实部和虚部
        /// </summary>
        /// <param name="source"></param>
        /// <param name="freCount"></param>
        /// <param name="realDatas"></param>
        /// <param name="miaDatas"></param>
        /// <returns></returns>
        private int CalRealAndIm(fcomplex[] source, int freCount, out float[] realDatas, out float[] miaDatas)
        {
            // Null or empty input yields empty arrays and 0. Otherwise freCount entries of real
            // and imaginary parts are copied, and the source length is returned.
            if (source == null || source.Length == 0)
            {
                realDatas = new float[0];
                miaDatas = new float[0];
                return 0;
            }
            int nResult;
            int startNum = 0;
            int i;

            nResult = source.Length;
            realDatas = new float[freCount];
            miaDatas = new float[freCount];
            for (i = startNum; i < freCount; i++)
            {
                realDatas[i] = source[i].re;
                miaDatas[i] = source[i].im;
            }

            return nResult;
        }

        /// <summary>
        /// 完成一次FFT分析
        /// </summary>
        /// <param name="_aData">输入数据</param>
        /// <param name="aSpec">输出数据</param>
        /// <returns>完成标志</returns>
        private bool CalFFT(float[] _aData, fcomplex[] aSpec)
        {
            // Returns false on null input, when the lengths differ, or when any stage fails; aSpec
            // is filled only on success.
            if (_aData == null)
            {
                return false;
            }
            if (aSpec == null || aSpec.Length != _aData.Length)
            {
                return false;
            }
            if (CommonFunc.MoveDC(_aData, _aData.Length) == false)
            {
                return false;
            }

            if (m_AddWindow.window(_aData, _aData.Length) == false)
            {
                return false;
            }

            if (m_FFT.fft(_aData.Length, _aData) == false)
            {
                return false;
            }

            m_FFT.GetSpec(aSpec);

            return true;
        }

        /// <summary>
        /// 频谱数据是否保存
        /// </summary>
        /// <returns></returns>
        protected bool IsFFTStore()
        {
            // Without a spectrum signal there is nothing to store.
            CableAvgFFTSignal fftSig = GetAveFFTSignal();//频谱数据
            if (fftSig == null)
            {
                return false;
            }
            return fftSig.IsStoreData();
        }

        /// <summary>
        /// 进行频谱数据的保存
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="nAnalysisFFTBlockSize"></param>
        /// <param name="aTmpData"></param>
        /// <returns></returns>
        private int SaveFFTBufferData(int nInstantIndex, int nBlockIndex, int nAnalysisFFTBlockSize, float[] aTmpData)
        {
            float[] aData = null;
            // Without a spectrum signal, nothing is stored and the block index is returned
            // unchanged as the file position.
            int nFFTPos = nBlockIndex;
            CableAvgFFTSignal fftSig = GetAveFFTSignal();//频谱数据
            if (fftSig != null)
            {
                // Converts the absolute block index to the signal's buffer position;
                // UpdateDataSource uses the returned value for the file write.
                nFFTPos = fftSig.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                fftSig.CalXData(0L, nAnalysisFFTBlockSize, ref aData);
                m_CplxAverage.GetAmp(aTmpData);
                // Turns the amplitudes into the configured spectrum type, using the signal's
                // sample rate and the window type so the window correction can be applied.
                Spectrum.CalSpectrum(m_FFTAlgParam.m_nSpectrumType, aTmpData, nAnalysisFFTBlockSize, 0, fftSig.GetSampleFreq(), (int)m_FFTAlgParam.m_WindowParam.m_nWinType);
                fftSig.SaveBlockDataToBuffer(nFFTPos, nAnalysisFFTBlockSize, aTmpData, aData, false, false);
            }
            return nFFTPos;
        }

        /// <summary>
        /// 存储频谱平均数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="count"></param>
        private void SaveData(int nBlockIndex, fcomplex[] buffer, int count)
        {
            // Writes through the instance returned by GetSaveDataAlgorithm(false); count is the
            // number of complex values, and each takes 8 bytes in the file layout.
            CableAlgorithm _DHAlgorithm = GetSaveDataAlgorithm(false) as CableAlgorithm;
            if (_DHAlgorithm != null)
            {
                _DHAlgorithm.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            }
        }

        /// <summary>
        /// 存统计数据
        /// </summary>
        /// <param name="blockIndex"></param>
        /// <param name="statCount"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private long SaveStatData(int blockIndex, int statCount, byte[] buffer)
        {
            // Returns 0 when no save target exists; otherwise returns the statistics operator's
            // result.
            CableAlgorithm _DHAlgorithm = GetSaveDataAlgorithm(false) as CableAlgorithm;
            if (_DHAlgorithm == null)
            {
                return 0;
            }
            return _DHAlgorithm.m_StatOperator.SaveStatData(blockIndex, statCount, buffer);
        }

        /// <summary>
        /// 复位FFT环境，在算法一开始运行时调用
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // Window coefficient: 1000 when there are no outputs yet, otherwise the sample rate of
            // the first output.
            float coefficient = 1000.0f;
            if (m_DesSignals.Count != 0)
            {
                coefficient = m_DesSignals[0].GetSampleFreq();
            }

            // Analysis band = sample rate / 2.56; at 1000 Hz that gives 390.625 Hz. Elasticity is
            // scaled by 1e9, so 200 becomes 2e11.
            m_NewCable.InitCableInfo(m_nAnalysisBlockSize, GetSampleFreq() / 2.56f, m_CableAlgParam.m_fltCableLength,
                                     m_CableAlgParam.m_fltCableDensity, m_CableAlgParam.m_fltCableElasticity * 1e9f,
                                     m_CableAlgParam.m_fltCableDia, m_CableAlgParam.m_nCableType);

            //根据平均方式来设定平均值和指数值
            m_CplxAverage.SetAttribute(m_nAnalysisBlockSize, m_FFTAlgParam.m_nAverageType, m_FFTAlgParam.m_nAverageCount);
            // The average is emptied after the new size and mode are set, so the next run averages
            // only new blocks.
            m_CplxAverage.ResetAverage();
            m_CplxAverage.SetExpValue(m_FFTAlgParam.m_expValue);

            //添加窗函数类型
            m_AddWindow.SetAttribute(m_FFTAlgParam.m_WindowParam, m_nAnalysisBlockSize, coefficient);

            //准备FFT所需的数据 --> 设定平均交叠类型
            m_averagefftwrap.SetWrapInfo(m_nAnalysisBlockSize, m_FFTAlgParam.m_nOverlap, 0);
            // The splitter is emptied so no samples from before the reset carry into the first new
            // block.
            m_averagefftwrap.ReSet();//分批分块数据

            // Stored spectrum data is cleared only on request; the base class handles the rest.
            if (bDelFileData == true)
            {
                m_DataOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }

        /// <summary>
        /// 准备采样的数据
        /// </summary>
        /// <param name="sampleinfo">采样的参数</param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // After the base setup, averaging and block splitting restart empty. The spectrum
            // operator of the save target then opens fast saving with the mapping size from the
            // sample info.
            base.PrepareSample(sampleinfo);
            m_CplxAverage.ResetAverage();
            m_averagefftwrap.ReSet();
            //准备实时测量
            CableAlgorithm _DHAlgorithm = GetSaveDataAlgorithm(false) as CableAlgorithm;
            if (_DHAlgorithm != null)
            {
                _DHAlgorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
        }

        protected bool IsCableStore(int type)
        {
            // 0 means frequency and 1 means force; a missing signal counts as not stored.
            Signal sigTemp = this.GetSignal(type);
            return sigTemp != null && sigTemp.IsStoreData();
        }

        private CableAvgFFTSignal GetAveFFTSignal()
        {
            // First averaged-spectrum output, or null when there is none.
            return (CableAvgFFTSignal)this.DesSignals.Find(F => F is CableAvgFFTSignal);
        }

        //强转成Cable信号
        private CableSignal GetCable(int nType)
        {
            // First cable output whose data type equals nType, or null.
            return this.DesSignals.Find(delegate (Signal F)
            {
                return (F is CableSignal && ((F as CableSignal).GetCableAttri().m_nDataType == nType));
            }) as CableSignal;
        }
        //索力时 ，0表示Fre频率的时程，1才是索力的时程；-1表示频谱平均信号
        private Signal GetSignal(int type = -1)
        {
            // Same lookup as GetAveFFTSignal for -1; for other values it returns the first cable
            // output of that data type, or null.
            if (type == -1)
            {
                return this.DesSignals.Where(info => info is CableAvgFFTSignal).FirstOrDefault();
            }
            return this.DesSignals.Where(delegate (Signal info)
            {
                return (info is CableSignal && ((info as CableSignal).GetCableAttri().m_nDataType == type));
            }).FirstOrDefault();
        }

        /// <summary>
        /// 关闭动态分析的时程文件
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes first, then both file operators.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if (m_StatOperator != null)
            {
                m_StatOperator.CloseFile();
            }
        }

        /// <summary>
        /// 删除本算法产生的文件
        /// </summary>
        public override void DelAllFile()
        {
            // Both files are deleted before the base class removes its own.
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
            if (m_StatOperator != null)
            {
                m_StatOperator.DelFile();
            }
            base.DelAllFile();
        }

        /// <summary>
        /// 创建或打开频谱文件和统计文件，索力和频率放在统计文件中
        /// </summary>
        /// <param name="strDirectory"></param>
        /// <param name="bCreate"></param>
        protected override void CreateOrOpenFile(string strDirectory, bool bCreate)
        {
            // The spectrum file is handled before the statistics file; each applies its own store
            // check.
            CreateOCablenAveFFTFile(strDirectory, bCreate);
            CreateOCablenStatFile(strDirectory, bCreate);
        }

        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            // Rewrites both headers with the given flag; each method returns early when its file
            // is not in use.
            SaveAveFFTHeader(bCorectSaveFlag);
            SaveStatHeader(bCorectSaveFlag);
        }

        /// <summary>
        /// 用频谱平均信号创建信号文件
        /// </summary>
        private void CreateOCablenAveFFTFile(string strDir, bool bCreate)
        {
            // No file while online, without a spectrum signal, or when it is not stored.
            if (m_IsOnLineStatus == true)
            {
                return;
            }

            Signal DesSignalAv = GetAveFFTSignal();
            if (DesSignalAv == null)
            {
                return;
            }
            if (DesSignalAv.IsStoreData() == false)
            {
                return;
            }

            // The signal is bound to the operator before the file opens. Each block takes 8 ×
            // block size bytes, so 1024 points take 8192 bytes.
            DesSignalAv.SetDataOperator(m_DataOperator);
            m_DataOperator.OpenFile(strDir, m_strCableFileName, m_FileSuffix, bCreate, false, true);
            m_DataOperator.SetParam(m_SampleDataCollect, (8 * m_nAnalysisBlockSize), GetInstantBlockSize(),
                GetSampleFreq(), 1, 0);
            if (bCreate == true)
            {
                // A new file gets a header; an existing file's header is read back into the signal
                // instead.
                SaveAveFFTHeader(0);
            }
            else
            {
                ReadAveFFTHeader();
            }
        }

        /// <summary>
        /// 保存频谱数据信息
        /// </summary>
        private void SaveAveFFTHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus == true)
            {
                return;
            }

            Signal DesSignalAv = GetAveFFTSignal();
            if (DesSignalAv == null)
            {
                return;
            }
            if (DesSignalAv.IsStoreData() == false)
            {
                return;
            }

            // Layout: FileHeadInfo at offset 0, then the signal header immediately after it.
            // ReadAveFFTHeader reads it back at GetHeadInfoSize.
            FileHeadInfo filHead = new FileHeadInfo();
            filHead.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(DesSignalAv.GetHeaderType()), bCorectSaveFlag);
            byte[] byBuffer = ObjectBytesMutualConvert.ObjectToBytes(filHead);
            m_DataOperator.WriteHeadData(0, byBuffer, 0, byBuffer.Length);
            byte[] byHeader = ObjectBytesMutualConvert.ObjectToBytes(DesSignalAv.GetHeader());
            m_DataOperator.WriteHeadData(byBuffer.Length, byHeader, 0, byHeader.Length);
        }

        /// <summary>
        /// 读取频谱数据信息
        /// </summary>
        private void ReadAveFFTHeader()
        {
            byte[] byBuffer;
            byte[] byBufferFile;
            FileHeadInfo filHead = null;
            int nCount = 0;
            SignalHeader infoHeader;
            int nFileHeadLength;

            if (m_IsOnLineStatus == true)
            {
                return;
            }
            Signal DesSignalAv = GetAveFFTSignal();
            if (DesSignalAv == null)
            {
                return;
            }
            if (DesSignalAv.IsStoreData() == false)
            {
                return;
            }
            filHead = new FileHeadInfo();
            nFileHeadLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byBufferFile = new byte[nFileHeadLength];

            // A short read leaves the signal's header as it was.
            nCount = m_DataOperator.ReadHeadData(byBufferFile, 0, byBufferFile.Length);
            if (nCount != nFileHeadLength)
            {
                return;
            }
            filHead = ObjectBytesMutualConvert.BytesToObject(byBufferFile, 0, byBufferFile.Length, filHead.GetType()) as FileHeadInfo;
            if (filHead == null)
            {
                return;
            }
            // The signal header is read only when the stored flag passes; otherwise the current
            // header stays.
            if (filHead.IsFlagCorrect())
            {//文件读写正常
                byBuffer = new byte[filHead.GetSignalHeaderSize()];
                nCount = m_DataOperator.ReadHeadData(byBuffer, filHead.GetHeadInfoSize(), byBuffer.Length);
                if (nCount != byBuffer.Length)
                {
                    return;
                }

                infoHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(byBuffer, 0, byBuffer.Length, DesSignalAv.GetHeaderType());
                DesSignalAv.SetHeader(infoHeader);
            }
        }

        /// <summary>
        /// 保存统计数据信息
        /// </summary>
        private void SaveStatHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLineStatus == true)
            {
                return;
            }
            Signal sigFreq = GetSignal(0);
            Signal sigCable = GetSignal(1);
            // The header is written when either frequency or tension is stored, the same rule
            // under which the file itself is opened.
            if (IsCableStore(0) == false && IsCableStore(1) == false)
            {
                return;
            }
            // One header serves the whole file: the frequency signal's header is preferred, and
            // the force signal's is used when there is no frequency signal.
            Signal sig = sigFreq;
            if (sig == null)
            {
                sig = sigCable;
            }
            if (sig == null)
            {
                return;
            }

            FileHeadInfo filHead = new FileHeadInfo();
            filHead.SetSignalHeaderSize(1, System.Runtime.InteropServices.Marshal.SizeOf(sig.GetHeaderType()), bCorectSaveFlag);
            byte[] byBuffer = ObjectBytesMutualConvert.ObjectToBytes(filHead);
            m_StatOperator.WriteHeadData(0, byBuffer, 0, byBuffer.Length);
            //在FileHeadInfo 后是SignalHeader
            byte[] byHeader = ObjectBytesMutualConvert.ObjectToBytes(sig.GetHeader());
            m_StatOperator.WriteHeadData(byBuffer.Length, byHeader, 0, byHeader.Length);
        }

        /// <summary>
        /// 读取统计数据信息
        /// </summary>
        private void ReadStatHeader()
        {
            int nCount = 0;
            int nHeadLength;

            if (m_IsOnLineStatus == true)
            {//实时数据采集
                return;
            }

            // Uses the same store rule and header order as SaveStatHeader.
            Signal DesSignalAv = GetSignal(0);
            Signal DesSignalType = GetSignal(1);
            if (IsCableStore(0) == false && IsCableStore(1) == false)
            {
                return;
            }
            Signal sigHeader = DesSignalAv;
            if (sigHeader == null)
            {
                sigHeader = DesSignalType;
            }

            FileHeadInfo filHead = new FileHeadInfo();
            byte[] byBufferFile;
            nHeadLength = System.Runtime.InteropServices.Marshal.SizeOf(typeof(FileHeadInfo));
            byBufferFile = new byte[nHeadLength];
            nCount = m_StatOperator.ReadHeadData(byBufferFile, 0, byBufferFile.Length);
            if (nCount != nHeadLength)
            {
                return;
            }
            filHead = ObjectBytesMutualConvert.BytesToObject(byBufferFile, 0, byBufferFile.Length, filHead.GetType()) as FileHeadInfo;

            if (filHead == null)
            {
                return;
            }
            if (filHead.IsFlagCorrect())
            {//文件读写正常
                byte[] bHeadBuffer = new byte[filHead.GetSignalHeaderSize()];
                nCount = m_StatOperator.ReadHeadData(bHeadBuffer, filHead.GetHeadInfoSize(), bHeadBuffer.Length);
                if (nCount != bHeadBuffer.Length)
                {
                    return;
                }
                if (sigHeader == null)
                {
                    return;
                }

                // The frequency signal gets the header that was read, and the force signal gets a
                // clone, so the two never share one header object.
                SignalHeader signalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bHeadBuffer, 0, bHeadBuffer.Length, sigHeader.GetHeaderType());
                if (DesSignalAv != null)
                {
                    DesSignalAv.SetHeader(signalHeader);
                }
                if (DesSignalType != null)
                {
                    DesSignalType.SetHeader(signalHeader.Clone());
                }
            }
        }

        /// <summary>
        /// 创建或打开统计文件，电缆索力的数据放到统计文件里面
        /// </summary>
        private void CreateOCablenStatFile(string strDir, bool bCreate)
        {
            if (m_IsOnLineStatus == true)
            {
                return;
            }

            // Both cable signals are bound to the statistics operator even when the file is not
            // opened below.
            Signal DesSignalAv = GetSignal(0);
            Signal DesSignalType = GetSignal(1);
            if (DesSignalAv != null)
            {
                DesSignalAv.SetDataOperator(m_StatOperator);
            }
            if (DesSignalType != null)
            {
                DesSignalType.SetDataOperator(m_StatOperator);
            }

            bool bStoreCable = false;
            if (DesSignalAv != null && DesSignalAv.IsStoreData())
            {
                bStoreCable = true;
            }
            else if (DesSignalType != null && DesSignalType.IsStoreData())
            {
                bStoreCable = true;
            }

            if (bStoreCable == false)
            {
                return;
            }

            // Parameters are set before opening; the spectrum file does these two steps in the
            // opposite order.
            m_StatOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 2, 0);
            m_StatOperator.OpenFile(strDir, m_strCableFileName, m_strFileStatSuffix, bCreate, true, true);
            if (bCreate == true)
            {
                SaveStatHeader(0);
            }
            else
            {
                ReadStatHeader();
            }
        }

        /// <summary>
        /// 统一时间块索引信息
        /// </summary>
        /// <param name="nBlockSize">时间块大小</param>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the block size to at least the analysis size: 512 becomes 1024 with the
            // default size, and larger values stay unchanged.
            if (nBlockSize < m_nAnalysisBlockSize)
            {//时间块的大小，必须大于分析点数
                nBlockSize = m_nAnalysisBlockSize;
            }
        }
        #endregion	//私有函数
    }
}
