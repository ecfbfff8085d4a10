/*
 * Computes a single or double frequency-domain integral of the first source signal's newest
 * buffered block and publishes the result as two destination signals: a time-domain result and a
 * magnitude spectrum. LinkSignal clears the algorithm, attaches one source, creates both
 * destination signals, prepares the compute modules and, when offline, opens the result files. For
 * each data change, UpdateDataSource reads the newest block and passes it to TestIntergral, which
 * integrates through MathIntergral.CalIntergral and an inverse FFT via KKFFT, then scales by the
 * coefficient. The results go into the destination buffers and, when any destination stores data,
 * into the two file operators. The time operator (m_DataOperator) and the spectrum operator
 * (m_IntegralFFTDataOperator) are configured, headed, lengthened, closed and deleted together.
 * Parameter setters push each change into both signals' attributes and headers before calling
 * AllParamSignalFileReset.
 */
#region 命名空间
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Xml;
using System.Collections.Generic;
using TalveDor;
using DHCompute;
#endregion

namespace Algorithm
{
    /// <summary>
    /// 频域积分算法类
    /// </summary>
    public class FreqDomainIntegralAlgorithm : DHAlgorithm
    {
        #region 类中的常量、字段及构造函数
        /// <summary>
        /// 支持算法的信号类型
        /// </summary>
        public static int[] SupportSignalType = new int[] { DHDefConst.ST_FREQ_INTEGRAL, DHDefConst.ST_FREQ_INTEGRAL_FFT };

        /// <summary>
        /// 频域积分参数
        /// </summary>
        public FreqDomainIntegralParam m_FreqDomainIntegralParam;

        /// <summary>
        /// 加窗对象
        /// </summary>
        private AddWindow m_AddWindow;

        /// <summary>
        /// 重叠块数据
        /// </summary>
        private OverlapBlockData m_OverlapBlockData;

        /// <summary>
        /// 积分频谱数据操作对象
        /// </summary>
        private SourceDataOperator m_IntegralFFTDataOperator;

        /// <summary>
        /// 积分频谱文件名
        /// </summary>
        private string m_IntegralFFTFileName;

        /// <summary>
        /// 复数频谱
        /// </summary>
        private fcomplex[] m_aSpec;

        /// <summary>
        /// Y数据缓冲
        /// </summary>
        private float[] m_YData;

        /// <summary>
        /// X数据缓冲
        /// </summary>
        private float[] m_XData;

        /// <summary>
        /// FFT计算对象
        /// </summary>
        private KKFFT m_KKFFT;

        /// <summary>
        /// 类构造函数
        /// </summary>
        // 混淆器生成的初始化辅助方法（原程序集中缺失），这里不做任何事
        private void RegisterEventHandler() { }
        /// <summary>
        /// Gives the time file and the spectrum file separate GUID-based names. LoadDHAlgorithm or
        /// Clone later overwrite these when restoring. The constructor also registers both entries
        /// of SupportSignalType in the inherited m_ExistSignalTypes list and sets the algorithm
        /// type code.
        /// </summary>
        public FreqDomainIntegralAlgorithm()
        {
            RegisterEventHandler();

            m_FileName = Guid.NewGuid().ToString();
            m_IntegralFFTFileName = Guid.NewGuid().ToString();
            m_FreqDomainIntegralParam = new FreqDomainIntegralParam();

            m_AddWindow = new AddWindow();
            m_OverlapBlockData = new OverlapBlockData();

            m_IntegralFFTDataOperator = new SourceDataOperator();

            // Both result files use this one suffix, so the time file and the spectrum file are
            // told apart only by m_FileName and m_IntegralFFTFileName.
            m_FileSuffix = ".freqintm";

            m_KKFFT = new KKFFT();

            m_ExistSignalTypes.AddRange(SupportSignalType);

            m_AlgorithmType = 37;
        }

        #endregion


        #region 频域积分获取信号、创建信号
        /// <summary>
        /// 连接指定的信号，进行初始化算法计算
        /// </summary>
        /// <param name="sourceSignals">计算算法的参数</param>
        /// <returns>算法的目标信号</returns>
        public override List<Signal> LinkSignal(params Signal[] sourceSignals)
        {
            //如果signal没有变化，则返回原来的目标信号
            if (sourceSignals == null || sourceSignals.Length == 0)
                return DesSignals;

            //删除原有源信号、目标信号，释放算法
            DelAlgorithm();

            //添加信号源
            AddSourceSignal(sourceSignals[0]);

            //频域积分目标信号
            CreateFreDomainInteSignal(sourceSignals[0]);
            // The time-domain signal is created first, so it sits at DesSignals[0].
            // UpdateDataSource reads the integral type from DesSignals[0] as a
            // FreqDomainIntegralSignal, and the file header code writes and reads the header of
            // DesSignals[0].
            CreateFreDomainInteFFTSignal(sourceSignals[0]);

            //确定对当前源信号采用的计算方式，并根据计算设置错误结果参数
            PrepareAlgModule(false, true);

            //如果离线或者全扫描状态，计算结果保存到文件中
            if (!m_IsOnLineStatus)
            {
                // Offline, the result files are created fresh in m_AlgDir (isCreate is true), so a
                // new link starts new files rather than reopening earlier ones.
                CreateOrOpenFile(m_AlgDir, true);
                base.SetAlgSignalStatus(1);
            }

            //返回目标信号
            return m_DesSignals;
        }

        /// <summary>
        /// 用指定的源信号，创建算法的目标信号（时域）
        /// </summary>
        /// <param name="inputSignal">算法目标信号</param>
        private FreqDomainIntegralSignal CreateFreDomainInteSignal(Signal inputSignal)
        {
            //形成新的目标信号
            FreqDomainIntegralSignal freqDomainIntegral = new FreqDomainIntegralSignal();

            // Stays null when inputSignal is null, as when CreateSignal rebuilds a signal; the
            // signal then keeps its default name and is not initialised from a source.
            string target_name = null; 

            //设置信号参数
            (freqDomainIntegral.GetFreqDomainIntegralAttri()).m_FreqDomainIntegralParam.m_nIntergralType
                = m_FreqDomainIntegralParam.m_nIntergralType;

            //设置信号头
            freqDomainIntegral.GetFreqDomainIntegralHeader().m_nIntegralType
                = m_FreqDomainIntegralParam.m_nIntergralType;

            // The null path skips naming and source initialisation, but the integral attributes,
            // header, block size and registration below still run.
            if (inputSignal != null)
            {
                // Example: source "Ch1" with INTERGRAL_ONE gives "Ch1_IntOne" followed by the type
                // name that m_AlgorithmQuery returns for this signal type.
                target_name = GetSignalName(freqDomainIntegral.GetSignalType(),
                    inputSignal.GetName(),
                    freqDomainIntegral.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_nIntergralType);

                //设置信号源
                freqDomainIntegral.ChangeSignalName(target_name);
                freqDomainIntegral.InitSignal(inputSignal);
            }

            //设置信号初始参数
            InitAttriAndHeader(freqDomainIntegral);

            InitSignal(freqDomainIntegral);

            //添加目标信号
            AddDesSignal(freqDomainIntegral);

            return freqDomainIntegral;
        }

        /// <summary>
        /// 用指定的源信号，创建算法的目标信号（频域）
        /// </summary>
        /// <param name="inputSignal">算法目标信号</param>
        private FreqDomainIntegralFFTSignal CreateFreDomainInteFFTSignal(Signal inputSignal)
        {
            string target_name = null;

            //形成新的目标信号
            FreqDomainIntegralFFTSignal freqDomainIntegralFFT = new FreqDomainIntegralFFTSignal();
            //设置信号头
            freqDomainIntegralFFT.GetFreqDomainIntegralHeader().m_nIntegralType
                = m_FreqDomainIntegralParam.m_nIntergralType;
            freqDomainIntegralFFT.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_nIntergralType
                = m_FreqDomainIntegralParam.m_nIntergralType;

            if (inputSignal != null)
            {
                // Passing isFFT true makes the suffix "_IntFFTOne" or "_IntFFTTwo", so the
                // spectrum signal's name differs from the time signal built from the same source.
                target_name = GetSignalName(freqDomainIntegralFFT.GetSignalType(),
                    inputSignal.GetName(),
                    freqDomainIntegralFFT.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_nIntergralType,
                    true);

                //设置信号名
                freqDomainIntegralFFT.ChangeSignalName(target_name);
                freqDomainIntegralFFT.InitSignal(inputSignal);
            }

            // The override walks base.DesSignals, which does not yet contain this signal because
            // it is added just below. This signal's integral fields therefore come from the
            // assignments above, while the loop refreshes the signals added earlier.
            InitAttriAndHeader(freqDomainIntegralFFT);

            InitSignal(freqDomainIntegralFFT);

            //添加目标信号
            AddDesSignal(freqDomainIntegralFFT);

            return freqDomainIntegralFFT;
        }

        /// <summary>
        /// Builds source name + integral suffix + signal type name. If nType matches neither
        /// INTERGRAL_ONE nor INTERGRAL_TWO, end_string stays null; C# concatenation treats that as
        /// empty, giving the source name followed directly by the type name.
        /// </summary>
        private string GetSignalName(int signaltype, string strSourceName, int nType, bool isFFT = false)
        {
            string target_name = "";
            string end_string = null;

            if(isFFT)
            {
                switch(nType)
                {
                    case DHDefConst.INTERGRAL_ONE:
                        end_string = "_IntFFTOne";
                        break;
                    case DHDefConst.INTERGRAL_TWO:
                        end_string = "_IntFFTTwo";
                        break;
                }
            }
            else
            {
                switch (nType)
                {
                    case DHDefConst.INTERGRAL_ONE:
                        end_string = "_IntOne";
                        break;
                    case DHDefConst.INTERGRAL_TWO:
                        end_string = "_IntTwo";
                        break;
                }
            }

            target_name = strSourceName  + end_string + m_AlgorithmQuery.GetSignalTypeName(signaltype);

            return target_name;
        }

        /// <summary>
        /// 用指定的算法目标信号，创建相同的信号（时域）
        /// </summary>
        /// <param name="signalType">指定算法目标信号的类型</param>
        /// <returns>算法目标信号</returns>
        public override Signal CreateSignal(int signalType)
        {
            // Returns null for any type other than the two supported ones. Both branches pass a
            // null source, so the new signal is registered as a destination without being named
            // from a source.
            Signal signal = null;

            switch (signalType)
            {
                case DHDefConst.ST_FREQ_INTEGRAL:
                    {
                        signal = CreateFreDomainInteSignal(null);
                        break;
                    }
                case DHDefConst.ST_FREQ_INTEGRAL_FFT:
                    {
                        signal = CreateFreDomainInteFFTSignal(null);
                        break;
                    }
            }

            return signal;
        }

        #endregion

        #region 设置算法属性及信号相关参数
        /// <summary>
        /// 初始化算法相关的显示属性参数和文件头信息
        /// </summary>
        /// <param name="basesignal">当前算法相关的signal</param>
        protected override void InitAttriAndHeader(Signal basesignal)
        {
            // Runs the base initialisation for the given signal, then rewrites every current
            // destination. Each one receives a Clone of m_FreqDomainIntegralParam plus the
            // integral type, coefficient and window parameters in its header. A signal whose type
            // check passes but whose cast yields null ends the method, so later destinations are
            // not updated.
            FreqDomainIntegralFFTSignal freqDomainFFTSignal;
            FreqDomainIntegralSignal freqDomainSignal;

            base.InitAttriAndHeader(basesignal);

            //设置信号属性
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                //更改目标信号的参数
                if (base.DesSignals[i].GetSignalType() == DHDefConst.ST_FREQ_INTEGRAL_FFT)
                {
                    freqDomainFFTSignal = base.DesSignals[i] as FreqDomainIntegralFFTSignal;
                    if (freqDomainFFTSignal == null)
                        return;

                    //设置属性参数
                    (freqDomainFFTSignal.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam)
                        = m_FreqDomainIntegralParam.Clone();
                    freqDomainFFTSignal.GetFreqDomainIntegralHeader().m_nIntegralType
                        = m_FreqDomainIntegralParam.m_nIntergralType;
                    freqDomainFFTSignal.GetFreqDomainIntegralHeader().m_fltCoief
                        = m_FreqDomainIntegralParam.m_fltCoief;
                    freqDomainFFTSignal.GetFreqDomainIntegralHeader().m_WindowParam
                        = m_FreqDomainIntegralParam.m_WindowParam;

                    // Block size follows the first source's analysis block size, or 1024 when no
                    // source is attached yet.
                    freqDomainFFTSignal.SetAnalysisBlockSize(GetAnalysisBlockSize());
                }
                else
                {
                    freqDomainSignal = base.DesSignals[i] as FreqDomainIntegralSignal;
                    if (freqDomainSignal == null)
                        return;

                    //设置时域信号参数
                    freqDomainSignal.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam
                        = m_FreqDomainIntegralParam.Clone();
                    freqDomainSignal.GetFreqDomainIntegralHeader().m_nIntegralType
                        = m_FreqDomainIntegralParam.m_nIntergralType;
                    freqDomainSignal.GetFreqDomainIntegralHeader().m_fltCoief
                        = m_FreqDomainIntegralParam.m_fltCoief;
                    freqDomainSignal.GetFreqDomainIntegralHeader().m_WindowParam
                        = m_FreqDomainIntegralParam.m_WindowParam;

                    freqDomainSignal.SetAnalysisBlockSize(GetAnalysisBlockSize());
                }
            }
        }

        /// <summary>
        /// 获取分析块的大小
        /// </summary>
        /// <returns>块大小</returns>
        private int GetAnalysisBlockSize()
        {
            // The default of 1024 applies, for example, when CreateSignal builds a signal before
            // any source has been linked.
            int nAnalysisPoints = 1024;

            if (SourceSignals != null && SourceSignals.Count > 0)
            {
                nAnalysisPoints = SourceSignals[0].GetAnalysisBlockSize();
            }

            return nAnalysisPoints;
        }

        /// <summary>
        /// 获取起始频率
        /// </summary>
        /// <returns>频率数据</returns>
        private float GetLowFreq()
        {
            float fltDownFreq;
            // With the cutoff disabled, the lower bound is 0 Hz whatever m_fltDownFreq holds. The
            // stored value is kept, so enabling the cutoff again restores it without calling
            // SetLowFreq.
            if (!m_FreqDomainIntegralParam.m_LowFreqCutoff)
            {
                fltDownFreq = 0.0f;
            }
            else
            {
                fltDownFreq = m_FreqDomainIntegralParam.m_fltDownFreq;
            }

            return fltDownFreq;
        }

        /// <summary>
        /// 获取积分系数
        /// </summary>
        /// <returns>浮点型的涉及系数</returns>
        private float GetFltCoief()
        {
            return m_FreqDomainIntegralParam.m_fltCoief;
        }

        /// <summary>
        /// 设置一次积分或两次积分
        /// </summary>
        /// <param name="nIntegralType">积分类型</param>
        internal void SetIntegralType(int nIntegralType)
        {
            // Updates the algorithm parameter first, then the attribute and header of each
            // destination. Unlike InitAttriAndHeader, a destination whose cast fails is skipped
            // and the loop continues.
            FreqDomainIntegralFFTSignal freqFFT;
            FreqDomainIntegralSignal freqSig;

            //设置算法属性参数
            m_FreqDomainIntegralParam.m_nIntergralType = nIntegralType;

            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                //更改目标信号的参数
                if (base.DesSignals[i].GetSignalType() == DHDefConst.ST_FREQ_INTEGRAL_FFT)
                {
                    freqFFT = base.DesSignals[i] as FreqDomainIntegralFFTSignal;

                    //设置属性参数
                    if (freqFFT != null)
                    {
                        freqFFT.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_nIntergralType = nIntegralType;
                        freqFFT.GetFreqDomainIntegralHeader().m_nIntegralType = nIntegralType;
                    }
                }
                else
                {
                    freqSig = base.DesSignals[i] as FreqDomainIntegralSignal;
                    //设置时域信号参数
                    if (freqSig != null)
                    {
                        freqSig.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_nIntergralType
                            = nIntegralType;
                        freqSig.GetFreqDomainIntegralHeader().m_nIntegralType
                            = nIntegralType;
                    }
                }
            }

            // AllParamSignalFileReset follows every parameter change in this file: integral type,
            // low frequency, cutoff flag, coefficient and analysis block size.
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置频率值的大小
        /// </summary>
        /// <param name="fltFreq"></param>
        internal void SetLowFreq(float fltFreq)
        {
            // Only the algorithm's own parameter changes here. GetLowFreq reads it on each
            // processed block, and only while m_LowFreqCutoff is true.
            m_FreqDomainIntegralParam.m_fltDownFreq = fltFreq;

            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置是否使用下边频
        /// </summary>
        /// <param name="bLowFreqCutoff"></param>
        internal void IsSetLowFreqCutoff(bool bLowFreqCutoff)
        {
            // Like SetLowFreq, this touches only m_FreqDomainIntegralParam; GetLowFreq consults
            // the flag on each block.
            m_FreqDomainIntegralParam.m_LowFreqCutoff = bLowFreqCutoff;
            
            AllParamSignalFileReset();
        }

        /// <summary>
        /// 设置积分系数
        /// </summary>
        /// <param name="fltCoief"></param>
        internal void SetCoief(float fltCoief)
        {
            // The coefficient multiplies both the time result and each spectrum magnitude in
            // TestIntergral; for example, 2 doubles every output value. It is written into the
            // algorithm parameter and into both destination attributes and headers.
            FreqDomainIntegralFFTSignal freqFFT;
            FreqDomainIntegralSignal freqSig;

            m_FreqDomainIntegralParam.m_fltCoief = fltCoief;

            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                //更改目标信号的参数
                if (base.DesSignals[i].GetSignalType() == DHDefConst.ST_FREQ_INTEGRAL_FFT)
                {
                    freqFFT = base.DesSignals[i] as FreqDomainIntegralFFTSignal;

                    //设置属性参数
                    if (freqFFT != null)
                    {
                        freqFFT.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_fltCoief = fltCoief;
                        freqFFT.GetFreqDomainIntegralHeader().m_fltCoief = fltCoief;
                    }
                }
                else
                {
                    freqSig = base.DesSignals[i] as FreqDomainIntegralSignal;
                    //设置时域信号参数
                    if (freqSig != null)
                    {
                        freqSig.GetFreqDomainIntegralAttri().m_FreqDomainIntegralParam.m_fltCoief = fltCoief;
                        freqSig.GetFreqDomainIntegralHeader().m_fltCoief = fltCoief;
                    }
                }
            }

            AllParamSignalFileReset();
        }
        #endregion

        #region 保存、载入、克隆
        /// <summary>
        /// 在指定的节点上，保存指定的频域积分数据
        /// </summary>
        /// <param name="node">指定频域积分数据的节点</param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Writes FileName, FileSuffix, FreqDomainIntegralParam and IntegralFFTFileName, then
            // lets the base append its own elements. LoadDHAlgorithm looks each element up by
            // name, so their order does not matter when loading.
            XmlElement newElement;

            // 保存 FileName
            newElement = node.OwnerDocument.CreateElement("FileName");
            newElement.InnerText = m_FileName;
            node.AppendChild(newElement);

            // 保存 FileSuffix
            newElement = node.OwnerDocument.CreateElement("FileSuffix");
            newElement.InnerText = m_FileSuffix;
            node.AppendChild(newElement);

            // 保存 m_FreqDomainIntegralParam
            newElement = node.OwnerDocument.CreateElement("FreqDomainIntegralParam");
            m_FreqDomainIntegralParam.SaveAlgParam(newElement);
            node.AppendChild(newElement);

            // 保存 IntegralFFTFileName
            newElement = node.OwnerDocument.CreateElement("IntegralFFTFileName");
            newElement.InnerText = m_IntegralFFTFileName;
            node.AppendChild(newElement);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// 从指定的节点上载入指定的频域积分数据
        /// </summary>
        /// <param name="node">指定计频域积分数据的节点</param>
        /// <param name="directory">非在线文件数据存放的目录</param>
        /// <param name="isNew">是否新的在线分析</param>
        /// <param name="isOnLine">判断算法是否为在线算法的标志</param>
        /// <remarks>频域积分数据参数: <see cref="FreqDomainIntegralParam"/> </remarks>
        public override void LoadDHAlgorithm(XmlNode node, string directory, bool isNew, bool isOnLine)
        {
            // Every element is optional. A missing one leaves the constructor default in place,
            // such as a fresh GUID name or the ".freqintm" suffix. All four are restored before
            // base.LoadDHAlgorithm runs.
            XmlNode itemNode;

            // 载入 m_FreqDomainIntegralParam
            itemNode = node.SelectSingleNode("FreqDomainIntegralParam");
            if (itemNode != null)
            {
                m_FreqDomainIntegralParam.LoadAlgParam(itemNode);
            }

            // 载入 FileSuffix
            itemNode = node.SelectSingleNode("FileSuffix");
            if (itemNode != null)
            {
                m_FileSuffix = itemNode.InnerText;
            }

            // 载入文件名称
            itemNode = node.SelectSingleNode("FileName");
            if (itemNode != null)
            {
                m_FileName = itemNode.InnerText;
            }

            // 载入FFT文件名称
            itemNode = node.SelectSingleNode("IntegralFFTFileName");
            if (itemNode != null)
            {
                m_IntegralFFTFileName = itemNode.InnerText;
            }

            base.LoadDHAlgorithm(node, directory, isNew, isOnLine);
        }

        /// <summary>
        /// 克隆指定的算法
        /// </summary>
        /// <param name="cloneParentGroup">克隆算法的父类</param>
        /// <param name="passParam">算法参数</param>
        /// <param name="directory">非在线文件存放的目录</param>
        /// <param name="isNew">非在线文件是否为新文件</param>
        /// <returns>算法对象</returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passParam, string directory, bool isNew)
        {
            // The base clone is cast to this type, then gets a cloned parameter object and the
            // same suffix and file names as this instance.
            FreqDomainIntegralAlgorithm clonePoints;

            // 克隆算法对象
            clonePoints = (FreqDomainIntegralAlgorithm)(base.Clone(cloneParentGroup, passParam, directory, isNew));

            //克隆算法参数
            clonePoints.m_FreqDomainIntegralParam = m_FreqDomainIntegralParam.Clone();

            clonePoints.m_FileSuffix = m_FileSuffix;
            // The clone reuses this instance's file names rather than new GUIDs, so with the same
            // directory it addresses the same files.
            clonePoints.m_FileName = m_FileName;

            // PrepareAlgModule runs with isDelFileData false, so neither operator's data is
            // cleared for the clone.
            clonePoints.PrepareAlgModule(false, true);

            clonePoints.m_IntegralFFTFileName = m_IntegralFFTFileName;

            // Must come after both file names are copied, because CreateOrOpenFile opens files by
            // m_FileName and m_IntegralFFTFileName. isNew is passed on as isCreate.
            clonePoints.CreateOrOpenFile(directory, isNew);

            return clonePoints;
        }
        #endregion


        /// <summary>
        /// 根据采样模块的参数，准备算法用的相关参数
        /// </summary>
        /// <param name="sampleInfo">算法数据信息</param>
        public override void PrepareSample(Sample_Info sampleInfo)
        {
            // The base handles sampling preparation first. The instance returned by
            // GetSaveDataAlgorithm(false) then opens fast-save mappings of m_NumberOfBytesToMap
            // bytes on both its operators, so the time and spectrum files are ready together.
            base.PrepareSample(sampleInfo);

            // 得到保存算法对象
            FreqDomainIntegralAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as FreqDomainIntegralAlgorithm;

            if (saveAlgorithm != null)
            {
                // 打开快速存储文件
                saveAlgorithm.m_DataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
                //打开快速存储文件
                saveAlgorithm.m_IntegralFFTDataOperator.OpenFastSaveData(sampleInfo.m_NumberOfBytesToMap);
            }


            // m_OverlapBlockData is reset at each sampling start as well as in PrepareAlgModule.
            m_OverlapBlockData.ReSet();
        }

        /// <summary>
        /// 算法采样停止的处理
        /// </summary>
        public override void StopSample()
        {
            // 得到保存算法对象
            FreqDomainIntegralAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as FreqDomainIntegralAlgorithm;

            // Rewrites the header with flag 1, which SaveFileHeader passes to
            // FileHeadInfo.SetSignalHeaderSize. It then updates the length of both files before
            // the base stop runs.
            if (saveAlgorithm != null)
            {
                //重写保存文件头
                saveAlgorithm.SaveFileHeader(1);

                // 更新数据长度
                saveAlgorithm.m_DataOperator.ModifyFileLength();

                saveAlgorithm.m_IntegralFFTDataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        /// <summary>
        /// 源信号数据改变后，计算频域积分并保存结果
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="args">数据改变参数</param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Processing needs an attached source signal and IsExistStatusOn; otherwise the event
            // is ignored.
            if (!(IsExistSourceSignal() && IsExistStatusOn()))
            {
                return;
            }

            Signal source_signal = null;
            int nBlockSizeByte = 0;
            float[] arBlockData = null;
            float[] arBlockDataOver = null;

            float dLowCutOff = 0f;
            float fltCoief = 0f;

            try
            {
                // This assumes DesSignals[0] is the time-domain signal, as LinkSignal arranges. If
                // the cast yields null, the later GetFreqDomainIntegralAttri call throws and the
                // catch below traces the message.
                FreqDomainIntegralSignal objSourceIntegralFile = base.DesSignals[0] as FreqDomainIntegralSignal;

                //得到源信号
                source_signal = m_SourceSignals[0];

                // nBlockSizeByte holds the analysis block size as returned by
                // GetAnalysisBlockSize, and it is used as the point count N throughout.
                nBlockSizeByte = GetAnalysisBlockSize();

                dLowCutOff = GetLowFreq();
                fltCoief = GetFltCoief();

                int nBlockIndex = 0;
                // nBlockStore stays 0 and is passed to SaveDataToBuffer as the instant index.
                int nBlockStore = 0;   //存储块

                if (source_signal.GetBlockCount() < 1)
                    return;

                //得到最大块索引
                nBlockIndex = source_signal.GetBufferMaxBlockIndex();

                arBlockData = null;
                arBlockDataOver = null;

                //读取源信号的数据
                source_signal.ReadBlockDataFromBuffer(nBlockIndex, 0, nBlockSizeByte, ref arBlockData, ref arBlockDataOver);

                if (arBlockData == null)
                    return;

                // The block must hold exactly 2 × N floats; for N = 1024 that is 2048. Any other
                // length skips the block without output or events.
                if (arBlockData.Length != 2 * nBlockSizeByte)
                    return;

                float[] pDataTime = new float[nBlockSizeByte];
                float[] pDataFFT = new float[nBlockSizeByte];

                int nIntergralTime = 1;
                FreqDomainIntegralAttri objParam = objSourceIntegralFile.GetFreqDomainIntegralAttri();
                //如果是两次积分
                if (objParam.m_FreqDomainIntegralParam.m_nIntergralType == DHDefConst.INTERGRAL_TWO)
                    nIntergralTime = 2;

                // Bin spacing is the algorithm's sample frequency divided by N; for example, 1024
                // Hz over 1024 points gives 1 Hz. TestIntergral separately receives the source
                // signal's own sample frequency.
                float df = GetSampleFreq() / nBlockSizeByte;

                //算法中计算方法
                TestIntergral(nBlockSizeByte, arBlockData, source_signal.GetSampleFreq(), dLowCutOff, fltCoief, nIntergralTime, df, ref pDataTime, ref pDataFFT);

                //存储结果数据（一块）
                int nStoreDataLength = SaveDataToBuffer(nBlockStore, nBlockIndex, nBlockSizeByte,
                    pDataTime, pDataFFT);

                //是否存储数据
                if (IsStore() && nStoreDataLength != -1)
                {
                    // Storage happens only when some destination stores data and SaveDataToBuffer
                    // did not return -1. Both files are written at the same index, so time and
                    // spectrum blocks stay aligned.
                    FreqDomainIntegralAlgorithm saveAlgorithm = GetSaveDataAlgorithm(false) as FreqDomainIntegralAlgorithm;
                    if (saveAlgorithm != null)
                    {
                        //保存到时域文件和频域文件中
                        saveAlgorithm.m_DataOperator.SaveBlockData(nStoreDataLength, pDataTime, nBlockSizeByte, 0);
                        saveAlgorithm.m_IntegralFFTDataOperator.SaveBlockData(nStoreDataLength, pDataFFT, nBlockSizeByte, 0);
                    }
                }

                // Listeners of every destination are notified only after the buffers (and files,
                // if storing) have been written.
                for (int i = 0; i < m_DesSignals.Count; i++)
                {
                    m_DesSignals[i].FireDataChangedEvent(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends this block after its message is traced. Nothing is rethrown,
                // so sampling continues with the next event.
                Trace.WriteLine(ex.Message);
            }//try

        }

        /// <summary>
        /// 得到平均次数
        /// </summary>
        /// <returns>平均次数</returns>
        private int GetAverageCount()
        {
            // Returns 0 when the source is neither an FFTSignal nor an AverageFFTSignal, or when
            // no source is attached.
            int nAverageCount = 0;

            FFTAlgParam objFFTParam = GetFFTAlgParam();
            if (objFFTParam != null)
                nAverageCount = objFFTParam.m_nAverageCount;

            return nAverageCount;
        }

        /// <summary>
        /// 得到算法参数
        /// </summary>
        /// <returns>算法参数</returns>
        private FFTAlgParam GetFFTAlgParam()
        {
            // FFTSignal is tested before AverageFFTSignal. Any other source type, or no source,
            // yields null.
            FFTAlgParam objFFTParam = null;

            if (SourceSignals != null && SourceSignals.Count > 0)
            {
                Signal source_signal = SourceSignals[0];

                if (source_signal is FFTSignal)
                {
                    FFTSignal objFFT = source_signal as FFTSignal;
                    objFFTParam = objFFT.GetFFTAttri().m_FFTAlgParam;
                }
                else if (source_signal is AverageFFTSignal)
                {
                    AverageFFTSignal objFFT = source_signal as AverageFFTSignal;
                    objFFTParam = objFFT.GetFFTAttri().m_FFTAlgParam;
                }
            }

            return objFFTParam;
        }

        /// <summary>
        /// 转换复数
        /// </summary>
        /// <param name="fltData">数据</param>
        private void FillComplex(float[] fltData)
        {
            // De-interleaves pairs: element i takes its real part from index 2i and its imaginary
            // part from 2i+1. For example, [a, b, c, d] becomes (a, b), (c, d). fltData must hold
            // at least 2 × m_aSpec.Length values.
            int i;

            for (i = 0; i < m_aSpec.Length; i++ )
            {
                m_aSpec[i].re = fltData[2 * i];
            }

            for (i = 0; i < m_aSpec.Length; i++ )
            {
                m_aSpec[i].im = fltData[2 * i + 1];
            }
        }

        /// <summary>
        /// 分配空间
        /// </summary>
        /// <param name="nAnalysisFFTBlockSize">分析块大小</param>
        private void AllocBuffer(int nAnalysisFFTBlockSize)
        {
            // Reallocates each buffer only when its length differs from the requested size, so
            // repeated blocks of the same size reuse the same arrays.
            if (m_aSpec == null || m_aSpec.Length != nAnalysisFFTBlockSize)
                m_aSpec = new fcomplex[nAnalysisFFTBlockSize];

            if (m_YData == null || m_YData.Length != nAnalysisFFTBlockSize)
                m_YData = new float[nAnalysisFFTBlockSize];

            if (m_XData == null || m_XData.Length != nAnalysisFFTBlockSize)
                m_XData = new float[nAnalysisFFTBlockSize];

        }

        /// <summary>
        /// 是否平均FFT
        /// </summary>
        /// <returns>是否平均FFT</returns>
        private bool IsAverage()
        {
            // True only when the first source is an AverageFFTSignal; an FFTSignal, any other
            // type, or no source gives false.
            bool bIsAverage;

            if (base.SourceSignals != null && base.SourceSignals.Count > 0)
            {
                Signal source_signal = base.SourceSignals[0];
                if (source_signal is FFTSignal)
                {
                    bIsAverage = false;
                }
                else if (source_signal is AverageFFTSignal)
                {
                    bIsAverage = true;
                }
                else
                {
                    bIsAverage = false;
                }
            }
            else
            {
                bIsAverage = false;
            }

            return bIsAverage;
        }

        /// <summary>
        /// 增加处理分析块大小被改变后的事件
        /// </summary>
        /// <param name="sender">被改变的块对象</param>
        /// <param name="e">事件所改变的参数</param>
        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            // Reacts only when the changed signal is one of this algorithm's sources. It copies
            // the first source's new block size to every destination before resetting the
            // parameter-dependent state.
            if (!IsExistSourceSignal(e.datachangesignal))
                return;

            //得到原始信号分析块
            int nNewBlock = base.SourceSignals[0].GetAnalysisBlockSize();

            //改变目标信号的属性
            foreach (Signal signal in base.DesSignals)
            {
                signal.SetAnalysisBlockSize(nNewBlock);
            }

            AllParamSignalFileReset();
        }

        /// <summary>
        /// 计算频域积分
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <param name="pdSrcData">源数据</param>
        /// <param name="dSampleFreq">采样频率</param>
        /// <param name="lowFreq">起始频率</param>
        /// <param name="fltCoief">积分技术</param>
        /// <param name="nIntergralTime">积分次数</param>
        /// <param name="df">Hz分辨率</param>
        /// <param name="m_pData">返回数据</param>
        /// <param name="pdFFTResult">返回频谱结果</param>
        private void TestIntergral(int nDataCount, float[] pdSrcData, float dSampleFreq, float lowFreq, float fltCoief, 
            int nIntergralTime, float df, ref float[] m_pData, ref float[] pdFFTResult)
        {
            // CalIntergral fills pFFTData with N interleaved complex bins. These are unpacked into
            // m_aSpec, inverse-transformed by kkifft, and the real parts are copied into m_pData.
            // If CalIntergral returns false, m_pData keeps the unscaled inverse result and
            // pdFFTResult is left untouched. Otherwise time samples are scaled by fltCoief and
            // each spectrum value becomes fltCoief × magnitude; bin (3, 4) with coefficient 0.5
            // gives 2.5.
            float[] pFFTData = null;
            bool bRet;
            int j;

            // Twice N because each bin occupies a real and an imaginary slot.
            pFFTData = new float[nDataCount * 2];

            bRet = MathIntergral.CalIntergral(nDataCount, pdSrcData, nIntergralTime, dSampleFreq, lowFreq, df, ref pFFTData);

            // AllocBuffer must run before FillComplex so that m_aSpec has exactly N elements, the
            // length FillComplex iterates over.
            AllocBuffer(nDataCount);
            FillComplex(pFFTData);

            m_KKFFT.kkifft(nDataCount, m_aSpec);

            // GetReal writes into the caller's array, which must already hold N floats;
            // UpdateDataSource allocates it with that length.
            m_KKFFT.GetReal(m_pData);

            if (!bRet)
            {
                return;
            }

            for (j = 0; j < nDataCount; j++ )
            {
                m_pData[j] *= fltCoief;
                // Squares are summed in double before the square root and cast back to float,
                // which limits rounding for large components.
                pdFFTResult[j] = (float)(fltCoief * Math.Sqrt(pFFTData[2 * j] * (double)pFFTData[2 * j] + pFFTData[2 * j + 1] * (double)pFFTData[2 * j + 1]));
            }
        }

        /// <summary>
        /// 准备算法相关的计算模块
        /// </summary>
        /// <param name="isDelFileData">是否删除文件中的数据</param>
        /// <param name="isResetSignal">是否重新连接信号</param>
        protected override void PrepareAlgModule(bool isDelFileData, bool isResetSignal)
        {
            // The overlap settings use the current analysis block size with offset 0. Only the
            // third argument differs between online (1) and offline (0).
            if (m_IsOnLineStatus)
            {
                m_OverlapBlockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 1);
            }
            else
            {
                m_OverlapBlockData.SetWrapInfo(GetAnalysisBlockSize(), 0, 0);
            }

            m_OverlapBlockData.ReSet();

            // 1000 is used as the window's sample frequency only when no destination exists yet;
            // otherwise the first destination's frequency is used.
            float dFreq = 1000;

            if (m_DesSignals.Count > 0)
            {
                dFreq = m_DesSignals[0].GetSampleFreq();
            }

            // The window is configured from the stored window parameters and the current block
            // size, so it follows block-size changes each time this method runs.
            m_AddWindow.SetAttribute(m_FreqDomainIntegralParam.m_WindowParam, GetAnalysisBlockSize(), dFreq);

            // Stored data is cleared from both operators only on request, keeping the two files
            // consistent before the base preparation runs.
            if (isDelFileData)
            {
                m_DataOperator.ClearData();
                m_IntegralFFTDataOperator.ClearData();
            }

            base.PrepareAlgModule(isDelFileData, isResetSignal);
        }

        /// <summary>
        /// 把数据保存到Buffer中去
        /// </summary>
        /// <param name="instantIndex">块总索引</param>
        /// <param name="blockIndex">块索引</param>
        /// <param name="analysisBlockSize">分析块大小</param>
        /// <param name="tmpData">时域数据</param>
        /// <param name="tmpFFTData">频域数据</param>
        /// <returns>数据长度</returns>
        private int SaveDataToBuffer(int instantIndex, int blockIndex, int analysisBlockSize, float[] tmpData, float[] tmpFFTData)
        {
            //不为空的时候分配内存
            int nDataTmpLength = 0;

            //如果为空则把输出的信号置空
            if (DesSignals.Count == 0)
            {
                // With no destinations nothing is written and 0 is returned, which still passes
                // the != -1 check in UpdateDataSource.
                nDataTmpLength = 0;
                return nDataTmpLength;
            }

            // Each destination gets X values computed for points 0..N−1 and its own buffer index.
            // The spectrum signal receives tmpFFTData and every other destination receives
            // tmpData. The returned index is the one from the last destination processed, which is
            // the spectrum signal in LinkSignal's order.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == DHDefConst.ST_FREQ_INTEGRAL_FFT)
                {
                    FreqDomainIntegralFFTSignal freqFFT = DesSignals[i] as FreqDomainIntegralFFTSignal;

                    float[] arrData = null;

                    freqFFT.CalXData(0, analysisBlockSize, ref arrData);

                    //往输出的的信号写入数据
                    nDataTmpLength = freqFFT.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);

                    freqFFT.SaveBlockDataToBuffer(nDataTmpLength, analysisBlockSize, tmpFFTData, arrData, false, false);
                    continue;
                }

                FreqDomainIntegralSignal freq = DesSignals[i] as FreqDomainIntegralSignal;

                float[] arrTimeData = null;
                freq.CalXData(0, analysisBlockSize, ref arrTimeData);

                nDataTmpLength = freq.GetCurrentIndexBaseBlockIndex(instantIndex, blockIndex);

                freq.SaveBlockDataToBuffer(nDataTmpLength, analysisBlockSize, tmpData, arrTimeData, false, false);
            }

            return nDataTmpLength;
        }

        /// <summary>
        /// 是否存储数据
        /// </summary>
        /// <returns>是否存储</returns>
        private bool IsStore()
        {
            //是否存储数据
            bool bIsStore = false;
            // True as soon as any destination reports IsStoreData; all destinations are otherwise
            // checked.
            for (int i = 0; i < base.DesSignals.Count; i++)
            {
                if (base.DesSignals[i].IsStoreData())
                {
                    bIsStore = true;
                    break;
                }
            }
            return bIsStore;
        }

        /// <summary>
        /// 关闭文件处理
        /// </summary>
        public override void CloseFile()
        {
            // The base closes first; each operator is then closed if present.
            base.CloseFile();

            if (m_DataOperator != null)
                m_DataOperator.CloseFile();

            if (m_IntegralFFTDataOperator != null)
                m_IntegralFFTDataOperator.CloseFile();
        }

        /// <summary>
        /// (非在线算法使用)删除找到的文件
        /// </summary>
        public override void DelAllFile()
        {
            // Both result files are deleted before the base removal runs.
            if (m_DataOperator != null)
                m_DataOperator.DelFile();

            if (m_IntegralFFTDataOperator != null)
                m_IntegralFFTDataOperator.DelFile();

            base.DelAllFile();
        }

        /// <summary>
        /// 创建或者打开文件(同一算法可能会有多个信号，需要在此方法中为每个信号设置相同的数据操作对象)
        /// </summary>
        /// <param name="directory">基本线程的目录</param>
        /// <param name="isCreate">是否创建</param>
        protected override void CreateOrOpenFile(string directory, bool isCreate)
        {
            //在线状态不使用文件
            if (m_IsOnLineStatus)
                return;

            //如果没有信号，离开这个方法
            if (base.DesSignals == null)
                return;

            //如果没有任何信号则退出
            if (DesSignals.Count == 0)
                return;

            // Each destination is given the operator matching its type, the spectrum operator for
            // ST_FREQ_INTEGRAL_FFT and the time operator for all others. This runs even when
            // nothing is stored, so every destination holds an operator.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (base.DesSignals[i].GetSignalType() == DHDefConst.ST_FREQ_INTEGRAL_FFT)
                {
                    base.DesSignals[i].SetDataOperator(m_IntegralFFTDataOperator);
                    continue;
                }

                base.DesSignals[i].SetDataOperator(m_DataOperator);
            }

            // Without any storing destination, files are neither configured nor opened.
            if (!IsStore())
                return;

            //计算保存数据文件头的长度
            int nHeadLen = 4 * GetAnalysisBlockSize();

            //存放结果数据类型
            m_DataOperator.SetParam(m_SampleDataCollect, nHeadLen, GetInstantBlockSize(),
                GetSampleFreq(), 1, 0);

            // Both operators get the same head length, 4 × analysis block size (4096 for 1024
            // points), plus the same instant block size and sample frequency. Only the file names
            // differ.
            m_DataOperator.OpenFile(
                directory, m_FileName, m_FileSuffix, isCreate, false, true);

            m_IntegralFFTDataOperator.SetParam(m_SampleDataCollect, nHeadLen, GetInstantBlockSize(),
                GetSampleFreq(), 1, 0);

            m_IntegralFFTDataOperator.OpenFile(
                directory, m_IntegralFFTFileName, m_FileSuffix, isCreate, false, true);

            // A new file receives a header with flag 0, which StopSample later rewrites with flag
            // 1. An existing file has its header read back into the destinations instead.
            if (isCreate)
            {
                // 存储文件头
                SaveFileHeader(0);
            }
            else
            {
                // 读取文件头
                ReadFileHeader();
            }
        }

        /// <summary>
        /// 保存文件头信息
        /// </summary>
        /// <param name="isCorectSaveFlag">是否取得保存信息全标志</param>
        protected override void SaveFileHeader(int isCorectSaveFlag)
        {
            // Writes a FileHeadInfo at offset 0, followed by the header of DesSignals[0].
            // Identical bytes go into both files, so the spectrum file also carries the first
            // destination's header.
            if (base.DesSignals == null)
                return;

            if (base.DesSignals.Count == 0)
                return;

            // 分配计算得到的长度
            byte[] bytesTemp = null;

            Signal beginSignal = base.DesSignals[0];

            FileHeadInfo fileHead = new FileHeadInfo();
            // Records one signal header whose size is the marshalled size of DesSignals[0]'s
            // header type, together with the caller's flag.
            fileHead.SetSignalHeaderSize(1, Marshal.SizeOf(beginSignal.GetHeaderType()), isCorectSaveFlag);
            
            bytesTemp = ObjectBytesMutualConvert.ObjectToBytes(fileHead);

            m_DataOperator.WriteHeadData(0, bytesTemp, 0, bytesTemp.Length);
            m_IntegralFFTDataOperator.WriteHeadData(0, bytesTemp, 0, bytesTemp.Length);

            //InteFFT使用源文件的头信息进行操作
            byte[] bytes = ObjectBytesMutualConvert.ObjectToBytes(beginSignal.GetHeader());

            // The signal header starts right after the FileHeadInfo bytes, at offset
            // bytesTemp.Length, in both files.
            m_DataOperator.WriteHeadData(bytesTemp.Length, bytes, 0, bytes.Length);
            m_IntegralFFTDataOperator.WriteHeadData(bytesTemp.Length, bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 读取文件数据
        /// </summary>
        private void ReadFileHeader()
        {
            // Reads only the time file. It returns without change on a short read, a failed
            // conversion or an incorrect flag. When the header is valid, it applies the stored
            // signal header to every destination, including the spectrum signal.
            if (base.DesSignals == null)
                return;

            if (base.DesSignals.Count == 0)
                return;

            //设置原信号的时域头
            Signal basesignal = base.DesSignals[0];

            //读取文件头
            int nFileHeadSize = 0;  //文件头大小
            int nSignalHeaderSize = 0;  //信号头大小

            byte[] bytesTemp = null;

            FileHeadInfo fileHead = new FileHeadInfo();

            nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));

            bytesTemp = new byte[nFileHeadSize];

            int nReadBytes = m_DataOperator.ReadHeadData(bytesTemp, 0, bytesTemp.Length);

            if (nReadBytes != nFileHeadSize)
                return;

            fileHead = ObjectBytesMutualConvert.BytesToObject(bytesTemp, 0, bytesTemp.Length, fileHead.GetType()) as FileHeadInfo;
            if (fileHead == null)
                return;

            if (fileHead.IsFlagCorrect())
            {
                nSignalHeaderSize = fileHead.GetSignalHeaderSize();

                //创建原信号头
                bytesTemp = new byte[nSignalHeaderSize];
                // The signal header is read from the offset reported by GetHeadInfoSize, matching
                // where SaveFileHeader placed it.
                nReadBytes = m_DataOperator.ReadHeadData(bytesTemp, fileHead.GetHeadInfoSize(), bytesTemp.Length);

                //如果读取头不成功，退出
                if (nReadBytes != bytesTemp.Length)
                    return;

                SignalHeader header = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(bytesTemp, 0, bytesTemp.Length, basesignal.GetHeaderType());

                //重新设置头
                for (int i = 0; i < base.DesSignals.Count; i++)
                {
                    // Each destination receives its own Clone of the header rather than one shared
                    // object.
                    base.DesSignals[i].SetHeader(header.Clone());
                }
            }
        }
    }
}
