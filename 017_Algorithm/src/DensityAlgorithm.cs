/*
 * Turns the first linked source signal into a running probability density output and, when
 * selected, skewness and kurtosis outputs, computed one block at a time. Setters such as SetBins,
 * SetDensityType and the bound setters write the new value into m_AlgParam and into each output's
 * DensityAttri, then call AllParamSignalFileReset. UpdateDataSource pulls newly arrived samples
 * and lets m_BlockData cut them into blocks. For each block it runs CalStatData and then
 * CalDensityData, which fill the outputs' buffers and, for outputs that store data, write through
 * SaveStatData and SaveBlockData. Offline, results go to two files sharing m_FileName, the density
 * file (m_FileSuffix) and the statistics file (m_strFileStatSuffix), each starting with a
 * FileHeadInfo block followed by one serialized signal header. LinkSignal creates the outputs
 * before opening the files, because opening a file first looks up those outputs to decide whether
 * it is needed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PreviewControl;
using AnalysisInterface;
using ObdeVio;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 实时趋势需要的算法对象
    /// </summary>
    public class DensityAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// XML element names that SaveAlgorithm writes and SetValue matches when loading; renaming
        /// one means an element already saved under the old name is silently skipped on load.
        /// </summary>
        public const string FILESTATSUFFIX = "StatSuffix";
        public const string SKEWNESS = "Skewness";
        public const string KURTOSIS = "Kurtosis";
        public const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        /// <summary>
        /// Output signal types this algorithm can produce; the constructor copies each into
        /// m_ExistSignalTypes, and CreateSignal builds exactly these two and returns null for
        /// anything else.
        /// </summary>
        public static int[] SupportSignalType = new int[] { SignalType.EnumDensity, SignalType.EnumDensityStat };
        // 统计数据文件后缀名
        private string m_strFileStatSuffix = ".stat";
        // 统计数据文件操作器
        private SourceDataOperator m_StatOperator = new SourceDataOperator();
       
        #region 输出参数
        // 是否选择偏斜系数
        protected bool m_bSkewness = false;
        // 是否选择峭度系数
        protected bool m_bKurtosis = false;
        #endregion
        // 算法块参数
        protected int m_nAnalysisBlockSize = 1024;
        // 算法参数对象
        public DensityAlgParam m_AlgParam = new DensityAlgParam();
        // 统计信息
        private CalStatInfo m_CalStatInfo;
        // 块长度数据提取器
        private OverlapBlockData m_BlockData = new OverlapBlockData();
        // 概率密度计数器
        private ProbabilityDensity m_ProbabilityDensity = new ProbabilityDensity();
        // 临时数据
        private float[] m_databuf;
        // 调用计算函数指针
        private CalcOutputData[] p_CalcOutputData;
        /// <summary>
        /// 构造算法实例对象
        /// </summary>
        public DensityAlgorithm()
        {
            // Setup order matters: field initializers have already created m_ProbabilityDensity,
            // so initFun below can bind its delegates to that instance.
            m_AlgorithmType = AlgorithmType.EnumDensity;
            m_FileSuffix = ".sfd";
            // A fresh GUID gives each new instance its own file base name; SetValue ("FileName")
            // and Clone overwrite it so that a loaded or cloned algorithm points at existing files
            // instead.
            m_FileName = System.Guid.NewGuid().ToString();
            // The stat operator's header region size is fixed here, before CreateOrOpenStatFile
            // ever opens a file through it.
            m_StatOperator.SetFileHeadSize(4096);
            foreach (int nType in SupportSignalType)
            {
                m_ExistSignalTypes.Add(nType);
            }
            // The delegate table is bound to the m_ProbabilityDensity object that exists now;
            // assigning a new object to that field later would leave the table calling the old
            // one.
            initFun();
            m_CalStatInfo = new CalStatInfo();
        }
        /// <summary>
        /// 删除所有源文件
        /// </summary>
        public override void DelAllFile()
        {
            // Both result files are removed, the density file through m_DataOperator and the
            // statistics file through m_StatOperator, before the base class deletes whatever it
            // owns.
            if (m_DataOperator != null)
                m_DataOperator.DelFile();
            if (m_StatOperator != null)
                m_StatOperator.DelFile();
            
            base.DelAllFile();
        }
        /// <summary>
        /// 初始化算法
        /// </summary>
        /// <returns></returns>
        public override bool InitAlgorithm()
        {
            // No density-specific setup happens here; histogram and block-splitter configuration
            // is done in PrepareAlgModule.
            return base.InitAlgorithm();
        }
        /// <summary>
        /// UpdateDataSource reads the block size from the first output signal instead, which
        /// SetAnalysisBlockSize keeps equal to this value.
        /// </summary>
        public int GetAnalysisBlockSize()
        {
            return m_nAnalysisBlockSize;
        }

        /// <summary>
        /// Reacts to a change of the source's value range: density outputs get the fixed axis range
        /// of their density type, any other output copies the source's min and max, and a
        /// DensityGroup parent takes the source range as its down and up limits.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            base.signal_CoordinateChanged(sender, e);
            // With no source there is nothing to copy; the base handler has already run.
            if (SourceSignals.Count <= 0)
            {
                return;
            }
            double fltMin = SourceSignals[0].GetMinCoordValue();
            double fltMax = SourceSignals[0].GetMaxCoordValue();
            foreach (Signal sg1 in DesSignals)
            {
                DensityAttri densityAttri = sg1.GetAttri() as DensityAttri;
                if (densityAttri != null)
                {
                    // bUpdate is true, so an output whose automatic scaling is off keeps its
                    // current axis range.
                    SetDefaultCoordMaxMin(SourceSignals[0], sg1, densityAttri.m_DensityAlgParam.m_nDensityType, true);
                }
                else
                {
                    // Outputs without a DensityAttri, such as the skewness and kurtosis signals,
                    // share the source's value axis directly.
                    sg1.UpdateMaxMinCoordValue(fltMax, fltMin);
                }
            }
            // Only a parent that is a DensityGroup is told about the new range; the double source
            // limits are narrowed to float for it.
            DensityGroup group = this.m_ParentGroup as DensityGroup;
            if (group != null)
            {
                group.SetDensityDown((float)fltMin);
                group.SetDensityUp((float)fltMax);
            }
        }
        /// <summary>
        /// 设置块的大小
        /// </summary>
        /// <param name="nBlockSize"></param>
        public void SetAnalysisBlockSize(int nBlockSize)
       {
           // Stored before the loop below because SetDefaultCoordMaxMin reads
           // m_nAnalysisBlockSize: for the total-count type, a block size of 2048 gives an axis of
           // 0 to 2048.
           m_nAnalysisBlockSize = nBlockSize;
           Signal signalSource = null;
           // Every output, density or statistic, takes the new block size so they stay in step
           // with UpdateDataSource, which reads it from DesSignals[0].
           for (int i = 0; i < DesSignals.Count; i++)
           {
               DesSignals[i].SetAnalysisBlockSize(nBlockSize);
           }
           // Without a source, signalSource stays null and SetDefaultCoordMaxMin returns at once,
           // so axis ranges are left as they were.
           if (SourceSignals.Count != 0)
           {
               signalSource = SourceSignals[0];
           }
           for (int j = 0; j < DesSignals.Count; j++)
           {              
               DensityAttri densityAttri = DesSignals[j].GetAttri() as DensityAttri;
               if (densityAttri == null) continue;
               SetDefaultCoordMaxMin(signalSource, DesSignals[j], densityAttri.m_DensityAlgParam.m_nDensityType, true);
            }
           // Each parameter setter ends with this call, made only after the new value has reached
           // every output signal.
           AllParamSignalFileReset();
       }


        /// <summary>
        /// 判断是否存在输出信号
        /// </summary>
        /// <returns></returns>
        private bool IsExistDesSignal()
        {
            return true;
        }
        /// <summary>
        /// 获取分组数
        /// </summary>
        /// <returns></returns>
        public int GetBins()
        {
            // Each stored density record holds this many values plus two more for the block's min
            // and max, so 64 bins give 66 floats per block.
            return m_AlgParam.m_nBins;
        }
        /// <summary>
        /// 设置分组数
        /// </summary>
        /// <param name="nBins"></param>
        public void SetBins(int nBins)
       {
            // The new count goes into m_AlgParam first; CalDensityData compares m_databuf's length
            // with m_nBins + 2 and reallocates on the next block, so no buffer needs resizing
            // here.
            m_AlgParam.m_nBins = nBins;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                // Only outputs that are DensitySignal receive the bin count.
                DensitySignal signal = DesSignals[i] as DensitySignal;
                if (signal != null)
                {
                    signal.SetBins(nBins);
                }
            }
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 获取密度类型
        /// </summary>
        /// <returns></returns>
        public int GetDensityType()
        {
            // The value also serves as the index into p_CalcOutputData in CalDensityData, so it
            // must be one of the seven DensityType values bound in initFun.
            return m_AlgParam.m_nDensityType;
        }
        /// <summary>
        /// 设置密度类型
        /// </summary>
        /// <param name="nType"></param>
        public void SetDensityType(int nType)
       {
            Signal signalSource = null;
            if (SourceSignals.Count != 0)
            {
                signalSource = SourceSignals[0];
            }
            // The type goes to m_AlgParam and to every density attribute, and each auto-scaled
            // output's axis is re-derived, e.g. switching to a percent type gives 0 to 100.
            m_AlgParam.m_nDensityType = nType;
            for (int j = 0; j < DesSignals.Count; j++)
            {
                DensityAttri densityAttri = DesSignals[j].GetAttri() as DensityAttri;
                if (densityAttri == null) continue;
                densityAttri.m_DensityAlgParam.m_nDensityType = nType;
                SetDefaultCoordMaxMin(signalSource, DesSignals[j], nType, true);
            }
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 获取密度自动采集下限
        /// </summary>
        /// <returns></returns>
        public float GetDensityDown()
        {
            // Lower bound of the histogram range handed to m_ProbabilityDensity in
            // PrepareAlgModule and copied into density headers as m_fltMin.
            return m_AlgParam.m_fltStatLow;
        }
        /// <summary>
        /// 手动设置密度下限
        /// </summary>
        /// <param name="fltDown"></param>
        public void SetDensityDown(float fltDown)
        {
            // Unlike SetDownAndUpValue, this writes the bound whether or not automatic picking is
            // on.
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                DensityAttri attri = DesSignals[i].GetAttri() as DensityAttri;
                if (attri != null)
                    attri.m_DensityAlgParam.m_fltStatLow = fltDown;
            }
            m_AlgParam.m_fltStatLow = fltDown;
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 获取密度上限
        /// </summary>
        /// <returns></returns>
        public float GetDensityUp()
        {
            return m_AlgParam.m_fltStatUp;
        }
        /// <summary>
        /// 手动设置密度上限
        /// </summary>
        /// <param name="fltUp"></param>
        public void SetDensityUp(float fltUp)
        {
            // Mirrors SetDensityDown for the upper bound, which becomes m_fltMax in density
            // headers.
            for (int i = 0; i < DesSignals.Count; ++i)
            {
                DensityAttri attri = DesSignals[i].GetAttri() as DensityAttri;
                if (attri != null)
                    attri.m_DensityAlgParam.m_fltStatUp = fltUp;
            }
            m_AlgParam.m_fltStatUp = fltUp;
            AllParamSignalFileReset();
        }

        public void SetDownAndUpValue(float fltDown, float fltUp)
        {
            // While automatic picking is on the bounds come from the source's coordinate range
            // (see SetAutoPickData), so manual values are dropped entirely, including the reset.
            if (m_AlgParam.m_bAutoPickData)
            {
                return;
            }
            // Both bounds are written together, so one reset covers the pair instead of two
            // through SetDensityDown and SetDensityUp.
            m_AlgParam.m_fltStatLow = fltDown;
            m_AlgParam.m_fltStatUp = fltUp;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DensityAttri attri = DesSignals[i].GetAttri() as DensityAttri;
                if (attri == null)
                {
                    continue;
                }
                attri.m_DensityAlgParam.m_fltStatUp = fltUp;
                attri.m_DensityAlgParam.m_fltStatLow = fltDown;
            }

            AllParamSignalFileReset();
        }
        /// <summary>
        /// 判断密度是否自动采集
        /// </summary>
        /// <returns></returns>
        public bool IsAutoPickData()
        {
            return m_AlgParam.m_bAutoPickData;
        }
        /// <summary>
        /// 设置密度采集方式
        /// </summary>
        /// <param name="bAutoPick"></param>
        public void SetAutoPickData(bool bAutoPick)
        {
            // The flag goes to m_AlgParam and all density attributes first; only when turning it
            // on with a source present are the bounds then replaced by the source's current min
            // and max.
            m_AlgParam.m_bAutoPickData = bAutoPick;
            for (int i = 0; i < DesSignals.Count; i++)
            {
                DensityAttri pAttri = DesSignals[i].GetAttri() as DensityAttri;
                if (pAttri != null)
                {
                    pAttri.m_DensityAlgParam.m_bAutoPickData = bAutoPick;
                }
            }
            // Turning automatic picking off leaves the last bounds in place rather than restoring
            // earlier manual ones.
            if (SourceSignals.Count > 0 && bAutoPick)
            {
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    DensityAttri attri = DesSignals[i].GetAttri() as DensityAttri;
                    if (attri != null)
                    {
                        attri.m_DensityAlgParam.m_fltStatLow = (float)SourceSignals[0].GetMinCoordValue();
                        attri.m_DensityAlgParam.m_fltStatUp = (float)SourceSignals[0].GetMaxCoordValue();
                        m_AlgParam.m_fltStatLow = (float)SourceSignals[0].GetMinCoordValue();
                        m_AlgParam.m_fltStatUp = (float)SourceSignals[0].GetMaxCoordValue();
                    }
                }
            }
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 判断偏度是否选择
        /// </summary>
        /// <returns></returns>
        public bool IsSelectSkewness()
        {
            return m_bSkewness;
        }
        /// <summary>
        /// 设置偏度输出
        /// </summary>
        /// <param name="bSelect"></param>
        public void SetSelectSkewness(bool bSelect)
        {
            // The flag is stored before the output is rebuilt because LinkSignal and
            // CreateOrOpenStatFile read m_bSkewness to decide whether a skewness output and the
            // stat file are needed.
            m_bSkewness = bSelect;
            AddOrDelSignal((int)DensityStatType.EnumSkewness, bSelect);
        }
        /// <summary>
        /// 判断峭度是否选择
        /// </summary>
        /// <returns></returns>
        public bool IsSelectKurtosis()
        {
            return m_bKurtosis;
        }
        /// <summary>
        /// 设置峭度输出
        /// </summary>
        /// <param name="bSelect"></param>
        public void SetSelectKurtosis(bool bSelect)
        {
            // Same pattern as SetSelectSkewness, for the kurtosis output.
            m_bKurtosis = bSelect;
            AddOrDelSignal((int)DensityStatType.EnumKurtosis, bSelect);
        }
        /// <summary>
        /// 增加或者删除输出信号
        /// </summary>
        /// <param name="ntype"></param>
        /// <param name="bSelect"></param>
        private void AddOrDelSignal(int ntype, bool bSelect)
        {
            // Walks from the end, so if DelDesSignal removes the entry from DesSignals the indices
            // still to be visited are unaffected.
            for (int i = DesSignals.Count - 1; i >= 0 ; i-- )
            {
                DensityStatAttri attri = DesSignals[i].GetAttri() as DensityStatAttri;
                if (attri == null)
                {
                    continue;
                }
                // Every existing output of the requested statistic is removed, whether or not it
                // is being reselected, so reselecting replaces it with a freshly created signal.
                if (attri.m_nStatType == ntype)
                {
                    DelDesSignal(DesSignals[i]);
                }
            }
            //重建统计信号，只能对单通道信号进行信号计算
            if (bSelect && SourceSignals.Count > 0)
            {
                // Only SourceSignals[0] gets a statistic output; with no source the choice is kept
                // only in the flag, and LinkSignal creates the signal later.
                CreateDensityStatSignal(SourceSignals[0], ntype);
            }
            AllParamSignalFileReset();
        }
        /// <summary>
        /// 保存算法
        /// </summary>
        /// <param name="node"></param>
        public override void SaveAlgorithm(XmlElement node)
        {
            // Each setting is a child element of node; FileName and the suffixes let a later load
            // reopen the same files.
            XmlElement element = node.OwnerDocument.CreateElement("FileName");
            element.InnerText = m_FileName;
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(FILESTATSUFFIX);
            element.InnerText = m_strFileStatSuffix;
            node.AppendChild(element);
            element = node.OwnerDocument.CreateElement("FileSuffix");
            element.InnerText = m_FileSuffix;
            node.AppendChild(element);
            int nValue = 0;
            // Booleans are saved as "1" or "0"; SetValue reads "1" as true and any other text as
            // false.
            if (m_bSkewness)
            {
                nValue = 1;
            }
            element = node.OwnerDocument.CreateElement(SKEWNESS);
            element.InnerText = nValue.ToString();
            node.AppendChild(element);
            nValue = 0;
            if (m_bKurtosis)
            {
                nValue = 1;
            }
            element = node.OwnerDocument.CreateElement(KURTOSIS);
            element.InnerText = nValue.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(ANALYSISBLOCKSIZE);
            element.InnerText = m_nAnalysisBlockSize.ToString();
            node.AppendChild(element);

            // The parameter object writes into its own nested element, which SetValue hands back
            // whole to m_AlgParam.ReadAlgParam.
            XmlElement elementAlgParam = node.OwnerDocument.CreateElement("DensityAlgParam");
            m_AlgParam.SaveAlgParam(elementAlgParam);
            node.AppendChild(elementAlgParam);

            // Base settings are appended after this class's own elements into the same node.
            base.SaveAlgorithm(node);
        }
        /// <summary>
        /// 加载算法
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <param name="bOnLine"></param>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // Every child goes through SetValue; names it does not know fall through the switch
            // untouched, so elements written by the base class are ignored here. This class's
            // fields are restored before the base load runs.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "FileName":
                    {
                        m_FileName = strValue;
                        break;
                    }
                case FILESTATSUFFIX:
                    {
                        m_strFileStatSuffix = strValue;
                        break;
                    }
                case "FileSuffix":
                    {
                        m_FileSuffix = strValue;
                        break;
                    }
                case SKEWNESS:
                    {
                        int nValue;
                        // TryParse sets nValue to 0 when the text is not a number, so missing or
                        // malformed text reads as not selected.
                        int.TryParse(strValue, out nValue);
                        m_bSkewness = (nValue == 1);
                        break;
                    }
                case KURTOSIS:
                    {
                        int nValue;
                        int.TryParse(strValue, out nValue);
                        m_bKurtosis = (nValue == 1);
                        break;
                    }
                case ANALYSISBLOCKSIZE:
                    {
                        // TryParse writes straight into the field, so unparsable text leaves a
                        // block size of 0 rather than the 1024 default.
                        int.TryParse(strValue, out m_nAnalysisBlockSize);
                        break;
                    }
                case "DensityAlgParam":
                    {
                        // Receives the whole DensityAlgParam element, not just its text.
                        m_AlgParam.ReadAlgParam(node);
                        break;
                    }
            }
        }
        /// <summary>
        /// 克隆算法
        /// </summary>
        /// <param name="cloneParentGroup"></param>
        /// <param name="passparam"></param>
        /// <param name="strDirectory"></param>
        /// <param name="bNew"></param>
        /// <returns></returns>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            // base.Clone creates the new instance, which is cast to DensityAlgorithm. m_AlgParam
            // is cloned so the two algorithms do not share one parameter object, while m_FileName
            // is copied, so the clone opens files with the same base name inside strDirectory.
            DensityAlgorithm algorithm = (DensityAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            algorithm.m_FileSuffix = m_FileSuffix;
            algorithm.m_strFileStatSuffix = m_strFileStatSuffix;
            algorithm.m_FileName = m_FileName;
            algorithm.m_bSkewness = m_bSkewness;
            algorithm.m_bKurtosis = m_bKurtosis;
            algorithm.m_AlgParam = m_AlgParam.Clone();
            algorithm.m_nAnalysisBlockSize = m_nAnalysisBlockSize;
            // Configures the clone's histogram and block splitter without clearing file data,
            // before its files are created or opened.
            algorithm.PrepareAlgModule(false, true);
            algorithm.CreateOrOpenFile(strDirectory, bNew);
            return algorithm;
        }
        /// <summary>
        /// 停止采样时，关闭文件
        /// </summary>
        public override void StopSample()
        {
           // File lengths are finalised on the algorithm returned by GetSaveDataAlgorithm(false),
           // the same one that receives writes in SaveBlockData and SaveStatData, which need not
           // be this instance.
           DensityAlgorithm algorithm = GetSaveDataAlgorithm(false) as DensityAlgorithm;
           if (algorithm != null)
           {
               algorithm.m_DataOperator.ModifyFileLength();
               algorithm.m_StatOperator.ModifyFileLength();
           }
           base.StopSample();
        }
        /// <summary>
        /// 获取算法文件操作器的数量
        /// </summary>
        public override int GetFileOperatorCount()
        {
            // Two operators: m_DataOperator for density records and m_StatOperator for skewness
            // and kurtosis records.
            return 2;
        }

        /// <summary>
        /// 准备算法模块
        /// </summary>
        /// <param name="bDelFileData"></param>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            // The histogram takes bins, upper bound and lower bound in that order from m_AlgParam,
            // so any change made by a setter reaches the calculation only when this method runs
            // again.
            m_ProbabilityDensity.SetDensityParam(m_AlgParam.m_nBins, m_AlgParam.m_fltStatUp, m_AlgParam.m_fltStatLow, false);
            // The block splitter gets the analysis block size; the call differs only in its last
            // argument between online and offline operation.
            if (m_IsOnLineStatus)
            {
                m_BlockData.SetWrapInfo(m_nAnalysisBlockSize, 0, 1);
            }
            else
            {
                m_BlockData.SetWrapInfo(m_nAnalysisBlockSize, 0, 0);
            }
            //清除计算结果文件
            if (bDelFileData)
            {
                // Both result files are cleared only on request, and before the base preparation
                // runs.
                m_DataOperator.ClearData();
                m_StatOperator.ClearData();
            }
            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
        /// <summary>
        /// 创建文件和打开文件
        /// </summary>
        protected override void CreateOrOpenFile(string strDir, bool bCreate)
        {
            // Density file first, then statistics file; each returns early when online, so online
            // operation creates or opens no result files.
            CreateOrOpenDensityFile(strDir, bCreate);
            CreateOrOpenStatFile(strDir, bCreate);
        }
       
        /// <summary>
        /// 保存算法文件头文件
        /// </summary>
        /// <param name="bCorectSaveFlag"></param>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            //保存密度数据文件头文件
            SaveDensityHeader(bCorectSaveFlag);
            // Both headers are rewritten with the same flag; each save is skipped when its signal
            // is missing or does not store data.
            SaveStatHeader(bCorectSaveFlag);

        }
        /// <summary>
        /// 创建或打开密度数据文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <param name="bCreate"></param>
        private void CreateOrOpenDensityFile(string strDir, bool bCreate)
        {
            // Offline only, and only when a density output exists and stores data; otherwise the
            // density file is neither created nor opened.
            if (m_IsOnLineStatus)
            {
                return;
            }
            //获取主信号
            Signal mainhead = GetDensitySignal();
            if (mainhead == null)
            {
                return;
            }
            else if (!mainhead.IsStoreData())
            {
                return;
            }
            // The operator is handed to the density signal before the file is opened.
            mainhead.SetDataOperator(m_DataOperator);
            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, false, true);
            // Record size in bytes is 4 * (bins + 2): bins values plus min and max, each a 4-byte
            // float, so 64 bins give 264 bytes per block.
            m_DataOperator.SetParam(m_SampleDataCollect, 4 * (m_AlgParam.m_nBins + 2), GetInstantBlockSize(), GetSampleFreq(), 1, 0);
            // A new file gets a header written now; an existing file's header is read back into
            // the density signal.
            if (bCreate)
            {//如果是创建，则保存文件头
                SaveDensityHeader(0);
            }
            else
            {//打开文件头
                ReadDensityHeader();
            }
        }
        /// <summary>
        /// 保存密度信号头文件
        /// </summary>
        private void SaveDensityHeader(int bCorectSaveFlag)
        {
            // Writes a FileHeadInfo at offset 0 and the density signal's header right after it, at
            // offset fileHeadbuffer.Length; ReadDensityHeader expects exactly this layout.
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal signal = GetDensitySignal();
            if (signal == null)
            {
                return;
            }
            else if(!signal.IsStoreData())
            {
                return;
            }
            byte[] signalHeaderbuffer;
            byte[] fileHeadbuffer;
            FileHeadInfo pFileHeadInfo = new FileHeadInfo();
            // Records the marshalled size of the signal's header type, which ReadDensityHeader
            // later gets back through GetSignalHeaderSize to know how many bytes to read.
            pFileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);
            fileHeadbuffer = ObjectBytesMutualConvert.ObjectToBytes(pFileHeadInfo);
            //存储文件头文件
            m_DataOperator.WriteHeadData(0, fileHeadbuffer, 0, fileHeadbuffer.Length);
            //存储信号头文件，信号头信息要放在文件头信息之后
            SignalHeader pSignalHeader = signal.GetHeader();
            signalHeaderbuffer = ObjectBytesMutualConvert.ObjectToBytes(pSignalHeader);
            m_DataOperator.WriteHeadData(fileHeadbuffer.Length, signalHeaderbuffer, 0, signalHeaderbuffer.Length);
        }
        /// <summary>
        /// 读取最近一次保存的文件头数据和信号头数据
        /// </summary>
        private void ReadDensityHeader()
        {
            if (m_IsOnLineStatus)
            {
                return;
            }
            Signal signal = GetDensitySignal();
            if (signal == null)
            {
                return;
            }
            if (!signal.IsStoreData())
            {
                return;
            }
            FileHeadInfo fileHeadInfo = new FileHeadInfo();

            // Reads the fixed-size FileHeadInfo first; a short read, a failed conversion or a bad
            // flag returns early and leaves the signal's in-memory header unchanged.
            int nFileHeadBufferSize = Marshal.SizeOf(typeof(FileHeadInfo));
            //首先从文件中读取文件头对象
            byte[] fileHeadbuffer = new byte[nFileHeadBufferSize];
            int nRet = m_DataOperator.ReadHeadData(fileHeadbuffer, 0, fileHeadbuffer.Length);
            if (nRet != nFileHeadBufferSize)
            {
                return;
            }
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileHeadbuffer, 0, fileHeadbuffer.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            if (fileHeadInfo == null)
            {
                return;
            }
            if (!fileHeadInfo.IsFlagCorrect())
            {
                return;
            }
            //读取主信号信息
            byte[] signalHeaderByte = new byte[fileHeadInfo.GetSignalHeaderSize()];
            // The signal header is read from the offset FileHeadInfo reports, with the length
            // stored at save time; a short read also leaves the header unchanged.
            int nWrites = m_DataOperator.ReadHeadData(signalHeaderByte, fileHeadInfo.GetHeadInfoSize(), signalHeaderByte.Length);
            if (nWrites != signalHeaderByte.Length)
            {
                return;
            }
            // Bytes are converted into the signal's own header type and replace its current
            // header.
            SignalHeader pSignalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeaderByte, 0, signalHeaderByte.Length, signal.GetHeaderType());
            signal.SetHeader(pSignalHeader);
        }
        /// <summary>
        /// 保存统计信号头文件
        /// </summary>
        private void SaveStatHeader(int bCorectSaveFlag)
        {
            // One header serves both statistic outputs: kurtosis is chosen when it exists,
            // otherwise skewness, and ReadStatHeader hands the stored header to both.
            Signal sgSkewness = null;
            Signal sgKurtosis = null;
            Signal sgSelect = null;
            if (m_IsOnLineStatus)
            {
                return;
            }
            sgKurtosis = GetStatSignal((int)DensityStatType.EnumKurtosis);
            sgSkewness = GetStatSignal((int)DensityStatType.EnumSkewness);
            // Nothing is written unless at least one statistic output stores data.
            if (!IsStatStore())
            {
                return;
            }
            if (sgKurtosis != null)
            {
                sgSelect = sgKurtosis;
            }
            else if (sgSkewness != null)
            {
                sgSelect = sgSkewness;
            }
            else
            {
                return;
            }
            byte[] signalHeaderbuffer;
            byte[] fileHeadbuffer;
            FileHeadInfo pFileHeadInfo = new FileHeadInfo();
            // Header size comes from the selected signal's header type, the same type
            // ReadStatHeader converts back into.
            pFileHeadInfo.SetSignalHeaderSize(1, Marshal.SizeOf(sgSelect.GetHeaderType()), bCorectSaveFlag);

            fileHeadbuffer = ObjectBytesMutualConvert.ObjectToBytes(pFileHeadInfo);
            //存储文件头文件
            m_StatOperator.WriteHeadData(0, fileHeadbuffer, 0, fileHeadbuffer.Length);
            //存储信号头文件，信号头信息要放在文件头信息之后
            SignalHeader pSignalheader = sgSelect.GetHeader();
            signalHeaderbuffer = ObjectBytesMutualConvert.ObjectToBytes(pSignalheader);
            m_StatOperator.WriteHeadData(fileHeadbuffer.Length, signalHeaderbuffer, 0, signalHeaderbuffer.Length);
        }
        /// <summary>
        /// 读取最近一次保存的统计文件头数据和信号头数据
        /// </summary>
        private void ReadStatHeader()
        {
            Signal sgSkewness = null;
            Signal sgKurtosis = null;
            Signal sgSelect = null;
            if (m_IsOnLineStatus)
            {
                return;
            }
            // Same kurtosis-first choice as SaveStatHeader, so the header is converted with the
            // type it was saved as.
            sgKurtosis = GetStatSignal((int)DensityStatType.EnumKurtosis);
            sgSkewness = GetStatSignal((int)DensityStatType.EnumSkewness);
            if (!IsStatStore())
            {
                return;
            }
            if (sgKurtosis != null)
            {
                sgSelect = sgKurtosis;
            }
            else
            {
                sgSelect = sgSkewness;
            }
            //先从文件中读文件头大小，从而解析信号头
            FileHeadInfo fileHeadInfo = new FileHeadInfo();
            int nFileHeadBufferSize = Marshal.SizeOf(typeof(FileHeadInfo));
            byte[] fileHeadbuffer = new byte[nFileHeadBufferSize];
            // As in ReadDensityHeader, a short read, failed conversion or bad flag returns without
            // touching either signal.
            int nRet = m_StatOperator.ReadHeadData(fileHeadbuffer, 0, fileHeadbuffer.Length);
            if (nRet != nFileHeadBufferSize)
            {
                return;
            }
            fileHeadInfo = ObjectBytesMutualConvert.BytesToObject(fileHeadbuffer, 0, fileHeadbuffer.Length, typeof(FileHeadInfo)) as FileHeadInfo;
            if (fileHeadInfo == null)
            {
                return;
            }
            if (!fileHeadInfo.IsFlagCorrect())
            {
                return;
            }
            //读取信号头信息，偏度和峭度从文件中读取的数据一样
            byte[] signalHeaderByte = new byte[fileHeadInfo.GetSignalHeaderSize()];
            int nWrites = m_StatOperator.ReadHeadData(signalHeaderByte, fileHeadInfo.GetHeadInfoSize(), signalHeaderByte.Length);
            if (nWrites != signalHeaderByte.Length)
            {
                return;
            }
            if (sgSelect == null)
            {
                return;
            }
            SignalHeader pSignalHeader = (SignalHeader)ObjectBytesMutualConvert.BytesToObject(signalHeaderByte, 0, signalHeaderByte.Length, sgSelect.GetHeaderType());
            // Kurtosis receives the converted object and skewness receives pSignalHeader.Clone(),
            // so the two outputs are not given the same header reference.
            if (sgKurtosis != null)
            {
                sgKurtosis.SetHeader(pSignalHeader);
            }
            if (sgSkewness != null)
            {
                sgSkewness.SetHeader(pSignalHeader.Clone());
            }
        }
        /// <summary>
        /// 打开统计文件
        /// </summary>
        /// <param name="strDir"></param>
        /// <param name="bCreate"></param>
        private void CreateOrOpenStatFile(string strDir, bool bCreate)
        {
            // Skipped when online or when neither statistic is selected; otherwise both existing
            // statistic outputs are attached to m_StatOperator before checking whether either
            // stores data.
            Signal sgSkewness = null;
            Signal sgKurtosis = null;
            if (m_IsOnLineStatus)
            {
                return;
            }
            bool bIsStatStore = false;
            //如果偏度和峭度都没有选中，则没有必要存储统计文件
            if (!m_bSkewness && !m_bKurtosis)
            {
                return;
            }
            sgSkewness = GetStatSignal((int)DensityStatType.EnumSkewness);
            sgKurtosis = GetStatSignal((int)DensityStatType.EnumKurtosis);
            if (sgSkewness != null)
            {
                sgSkewness.SetDataOperator(m_StatOperator);
            }
            if (sgKurtosis != null)
            {
                sgKurtosis.SetDataOperator(m_StatOperator);
            }
            if ((sgSkewness != null && sgSkewness.IsStoreData()) || (sgKurtosis != null && sgKurtosis.IsStoreData()))
            {
                bIsStatStore = true;
            }
            // If neither statistic output stores data, the operators stay attached but no file is
            // opened.
            if (!bIsStatStore)
            {
                return;
            }
            // Parameters are set before OpenFile here; each block record is written by CalStatData
            // as 8 bytes, skewness then kurtosis.
            m_StatOperator.SetParam(m_SampleDataCollect, 4, GetInstantBlockSize(), GetSampleFreq(), 2, 0);
            m_StatOperator.OpenFile(strDir, m_FileName, m_strFileStatSuffix, bCreate, false, true);
            // A new file gets its header written; an existing file's header is read back into the
            // statistic outputs.
            if (bCreate)
            {//如果在创建文件状态，则将统计信号文件头保存
                SaveStatHeader(0);
            }
            else
            {
                ReadStatHeader();
            }
        }
        #region 获取信号
        /// <summary>
        /// 获取密度信号
        /// </summary>
        /// <returns></returns>
        private DensitySignal GetDensitySignal()
        {
            // Returns the first output of density type, or null when there is none or it is not a
            // DensitySignal.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() == SignalType.EnumDensity)
                {
                    return DesSignals[i] as DensitySignal;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取统计信号
        /// </summary>
        /// <param name="nStatType"></param>
        /// <returns></returns>
        private Signal GetStatSignal(int nStatType)
        {
            // Returns the first statistic output whose attribute holds the requested stat type, or
            // null if none matches.
            for (int i = 0; i < DesSignals.Count; i++)
            {
                if (DesSignals[i].GetSignalType() != SignalType.EnumDensityStat)
                {
                    continue;
                }
                DensityStatSignal signal = DesSignals[i] as DensityStatSignal;
                if (signal != null)
                {
                    if (signal.GetStatAttri().m_nStatType == nStatType)
                    {
                        return DesSignals[i];
                    }
                }
            }
            return null;
        }
        #endregion
        #region 信号的创建
        /// <summary>
        /// 创建输出信号
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            // Builds an output without a source, so no name or default axis range is set; a
            // statistic output is created with stat type 0. Unknown types return null.
            Signal signal = null;
            switch (_type)
            {
                case SignalType.EnumDensity:
                    {
                        signal = CreateDensityChnSignal(null);
                        break;
                    }
                case SignalType.EnumDensityStat:
                    {
                        signal = CreateDensityStatSignal(null,  0);
                        break;
                    }
                default:
                    return signal;
            }
            return signal;
        }
        /// <summary>
        /// 获取输出信号的名字
        /// </summary>
        /// <param name="_SignalType"></param>
        /// <param name="_sourceName"></param>
        /// <param name="_nStatType"></param>
        /// <returns></returns>
        private string GetSignalName(int _SignalType, string _sourceName, int _nStatType = 0)
        {
            // Appends a suffix to the source name: "ch1" becomes "ch1_density" for a density
            // output, "ch1_skewness" for the skewness statistic and "ch1_kurtosis" for any other
            // statistic type.
            string strName = _sourceName;

            if (_SignalType != SignalType.EnumDensityStat)
            {
                strName += "_density";
                return strName;
            }
            if (_nStatType == (int)DensityStatType.EnumSkewness)
            {
                strName += "_skewness";
            }
            else
            {
                strName += "_kurtosis";
            }
            return strName;
        }
        #endregion
        #region 打开密度文件时判断是统计密度信号还是密度信号
        /// <summary>
        /// 判断密度是否会存储
        /// </summary>
        /// <returns></returns>
        protected bool IsDensityStore()
        {
            // ChangeSaveFileStatus uses this to choose between recreating and deleting the density
            // file.
            Signal sgDensity = GetDensitySignal();
            if (sgDensity.IsStoreData())
            {
                return true;
            }
            return false;
        }

        #endregion
        #region  通知其余模块文件状态发生改变
        /// <summary>
        /// 改变算法对应文件输出状态
        /// </summary>
        /// <param name="lstSignalSerialNumber"></param>
        /// <param name="bSaveFile"></param>
        public override void ChangeSaveFileStatus(List<string> lstSignalSerialNumber, bool bSaveFile)
        {
            // Re-evaluates both files from the outputs' current store settings: a file whose
            // output stores data is recreated with a new header in m_AlgDir, and one whose output
            // does not is deleted.
            if (IsDensityStore())
            {
                CreateOrOpenDensityFile(m_AlgDir, true);
            }
            else
            {
                m_DataOperator.DelFile();
            }
            Signal first = this.GetStatSignal((int)DensityStatType.EnumSkewness);
            Signal second = this.GetStatSignal((int)DensityStatType.EnumKurtosis);
            // The statistics file is kept if either statistic output stores data, matching
            // IsStatStore.
            if ((first != null && first.IsStoreData()) || (second != null && second.IsStoreData()))
            {
                CreateOrOpenStatFile(m_AlgDir, true);
            }
            else
            {
                m_StatOperator.DelFile();
            }
        }
        #endregion
        #region 初始化密度特征和密度文件头
        /// <summary>
        /// 初始化参数属性
        /// </summary>
        /// <param name="signal"></param>
        protected override void InitAttriAndHeader(Signal signal)
        {
            DensitySignal signal1 = null;
            DensityHeader header;
            // Base initialisation runs first; density outputs then get their own clone of
            // m_AlgParam and a header filled from it, so later setters must update both the
            // attribute and m_AlgParam.
            base.InitAttriAndHeader(signal);
            if (signal.GetSignalType() == SignalType.EnumDensity)
            {
                signal1 = signal as DensitySignal;
                if (signal1 != null)
                {
                    signal1.GetDensityAttri().m_DensityAlgParam = m_AlgParam.Clone();
                    header = signal1.GetDensityHeader();
                    header.m_bAutoPickData = m_AlgParam.m_bAutoPickData;
                    // Header max comes from the upper bound and min from the lower bound.
                    header.m_fltMax = m_AlgParam.m_fltStatUp;
                    header.m_nBins = m_AlgParam.m_nBins;
                    header.m_fltMin = m_AlgParam.m_fltStatLow;
                }
            }
            // Every output, of either type, takes the current analysis block size.
            signal.SetAnalysisBlockSize(m_nAnalysisBlockSize);
        }
        #endregion

        #region 以下是创建信号的方法
        /// <summary>
        /// 创建密度输出通道
        /// </summary>
        private Signal CreateDensityChnSignal(Signal signalsource)
        {
            DensitySignal density = new DensitySignal();
            // Name, source initialisation and default axis range are applied only when a source is
            // given; CreateSignal passes null and skips them.
            if (signalsource != null)
            {
                string strName = GetSignalName(SignalType.EnumDensity, signalsource.GetName(), 0);
                density.ChangeSignalName(strName);
                density.InitSignal(signalsource);
                // bUpdate is false, so the range goes straight into the attribute's scale values
                // regardless of automatic scaling.
                SetDefaultCoordMaxMin(signalsource, density, m_AlgParam.m_nDensityType, false);
            }
            // Attributes and header are filled before the signal is added to DesSignals.
            InitAttriAndHeader(density);
            InitSignal(density);
            AddDesSignal(density);

            return density;
        }
        /// <summary>
        /// 创建统计输出通道
        /// </summary>
        private Signal CreateDensityStatSignal(Signal signalSource, int _nStatType = 0)
        {
            DensityStatSignal density = new DensityStatSignal();
            DensityStatAttri attri = density.GetAttri() as DensityStatAttri;
            if (signalSource != null)
            {
                string strName = GetSignalName(SignalType.EnumDensityStat, signalSource.GetName(), _nStatType);
                density.ChangeSignalName(strName);
                density.InitSignal(signalSource);
            }
            // The stat type is written before the signal is initialised and added; GetStatSignal
            // and AddOrDelSignal find the output by this value.
            attri.m_nStatType = _nStatType;
            //新建信号的特征值
            InitAttriAndHeader(density);
            InitSignal(density);
            AddDesSignal(density);
            return density;
        }
        #endregion


        #region 实现初始化方法
        private void initFun()
        {
            // Seven delegates indexed by DensityType values; CalDensityData calls the entry at
            // m_nDensityType to fill the output buffer with that kind of distribution.
            p_CalcOutputData = new CalcOutputData[7];
            p_CalcOutputData[(int)DensityType.EnumDensityTotalType] = new CalcOutputData(m_ProbabilityDensity.GetDensityTotal);
            p_CalcOutputData[(int)DensityType.EnumProbabilityStatType] = new CalcOutputData(m_ProbabilityDensity.GetProbabilityStat);
            p_CalcOutputData[(int)DensityType.EnumProbabilityStatPerType] = new CalcOutputData(m_ProbabilityDensity.GetProbabilityStatPercent);
            p_CalcOutputData[(int)DensityType.EnumProbalilityConsistType] = new CalcOutputData(m_ProbabilityDensity.GetProbalilityConsist);
            p_CalcOutputData[(int)DensityType.EnumProbalilityConsistPerType] = new CalcOutputData(m_ProbabilityDensity.GetProbalilityConsistPercent);
            p_CalcOutputData[(int)DensityType.EnumCumulateConsistType] = new CalcOutputData(m_ProbabilityDensity.GetCumulateConsist);
            p_CalcOutputData[(int)DensityType.EnumCumulateConsistPerType] = new CalcOutputData(m_ProbabilityDensity.GetCumulateConsistPercent);
        }
        #endregion

        #region 更新单协程中的数据源
        /// <summary>
        /// 获取分析算法需要的缓存大小
        /// </summary>
        /// <param name="nTmpBufferSize">固定数据缓存大小</param>
        /// <returns></returns>
        public override int NeedOneBlockBufferSize(ref int nTmpBufferSize)
        {
            // Uses the first output's block size, or 1024 when there are no outputs yet.
            int nChnSignalBlock = 0;
            if (m_DesSignals.Count == 0)
            {
                nChnSignalBlock = 1024;
            }
            else
            {
                nChnSignalBlock = m_DesSignals[0].GetAnalysisBlockSize();
            }
            // Adds 16 bytes per sample of one block: a block of 1024 adds 16384 bytes before the
            // base adds its own share.
            nTmpBufferSize += nChnSignalBlock * 4 * 4;//其中一份的数据块的大小为文件存储块大小，其余用于辅助数据大小信息，其中4表示float类型的字节数
            return base.NeedOneBlockBufferSize(ref nTmpBufferSize);
        }
        /// <summary>
        /// 更新数据源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            // Runs only when a source exists and the status check passes; otherwise new data is
            // ignored.
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }
            try
            {
                int nChnSignalBlock = DesSignals[0].GetAnalysisBlockSize();
                float fltSampleFreq = DesSignals[0].GetSampleFreq();
                int nInstantBlockSize = 0, nMultipledBaseDataLen;
                float[] fSourceDatas = null;
                List<DATAPOS> datapositions;
                long lTotalDataPos;
                bool bFlag, bHasBlock;
                //根据上层的通知获取新增的数据信号
                if (m_ProcessData.GetProcessData(SourceSignals[0], ref fSourceDatas, 0, out nInstantBlockSize
                    , out datapositions, out bFlag, false) == false)
                {
                    return;
                }
                // End position of the newest data is the last segment's start plus its count, e.g.
                // start 5000 and count 200 give 5200.
                lTotalDataPos = datapositions[datapositions.Count - 1].nTotalDataPos + datapositions[datapositions.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(nInstantBlockSize, lTotalDataPos);
                int nBlockIndex = 0;
                nMultipledBaseDataLen = 0;
                bHasBlock = false;
                for (int i = 0; i < datapositions.Count; i++)
                {
                    // Each segment's samples sit one after another in fSourceDatas, so
                    // nMultipledBaseDataLen gives its offset: segments of 300 and 500 samples
                    // start at indexes 0 and 300.
                    int nBlockCount = m_BlockData.FillData(datapositions[i].nTotalDataPos, fSourceDatas, (int)datapositions[i].nPerDataCount, nMultipledBaseDataLen);
                    nMultipledBaseDataLen += (int)datapositions[i].nPerDataCount;
                    if (nBlockCount == 0)
                    {
                        continue;
                    }
                    bHasBlock = true;
                    // Block indexes for this batch start where the splitter reports and count up
                    // by one per completed block.
                    nBlockIndex = m_BlockData.GetStartBlockIndex();
                    List<float[]> fdatablock = m_BlockData.GetProcessBlockData();
                    for (int j = 0; j < nBlockCount; j++)
                    {
                        float[] fdataOne = fdatablock[j];
                        // Statistics are computed before density for each block; both use the same
                        // block data and block index.
                        CalStatData(fdataOne, nBlockIndex, nInstantBlockSize, fltSampleFreq);
                        CalDensityData(fdataOne, nBlockIndex, nInstantBlockSize);
                        ++nBlockIndex;
                    }
                }
                // Outputs are notified once per call, and only if at least one complete block was
                // processed.
                if (bHasBlock)
                {
                    foreach (Signal sg in m_DesSignals)
                    {
                        sg.FireDataChangedEvent(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so the rest of this batch is dropped and
                // the next call proceeds.
                Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Error);
            }

        }
        /// <summary>
        /// 计算密度数据
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="nInstantIndex"></param>
        private void CalDensityData(float[] fdata, int nBlockIndex, int nInstantIndex)
        {
            int nStartIndex;
            DensitySignal signalDensity;
            float[] fBaseData;
            int nOptLen;

            //计算概率密度数据
            m_ProbabilityDensity.SetProbabilityData(fdata, m_nAnalysisBlockSize);
            // m_databuf is reused across blocks and reallocated only when the bin count changes.
            if (m_databuf == null)
            {
                m_databuf = new float[m_AlgParam.m_nBins + 2];
            }
            else if (m_databuf.Length != m_AlgParam.m_nBins + 2)
            {
                m_databuf = new float[m_AlgParam.m_nBins + 2];
            }
            // Fills the first m_nBins entries for the current density type; the delegate's bool
            // result is not checked.
            p_CalcOutputData[m_AlgParam.m_nDensityType](m_databuf);
            // Slots m_nBins and m_nBins + 1 hold the min and max reported by m_ProbabilityDensity;
            // with 10 bins they are indexes 10 and 11 of a 12-float buffer.
            m_databuf[m_AlgParam.m_nBins] = m_ProbabilityDensity.GetMin();
            m_databuf[m_AlgParam.m_nBins + 1] = m_ProbabilityDensity.GetMax();
            signalDensity = GetDensitySignal();
            if (signalDensity == null)
            {
                return;
            }
            // The record position comes from the signal, given the instant block and block index.
            nStartIndex = signalDensity.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
            fBaseData = new float[m_AlgParam.m_nBins + 2];
            // The x-axis values span the reported min to max over the bin count and are kept in
            // the signal's buffer together with the data.
            signalDensity.GetXData(m_ProbabilityDensity.GetMin(), m_ProbabilityDensity.GetMax(), m_AlgParam.m_nBins,
                0, m_AlgParam.m_nBins + 1, fBaseData);
            // The in-memory buffer is always updated; the file write below happens only when the
            // signal stores data.
            signalDensity.SaveBlockDataToBuffer(nStartIndex, m_AlgParam.m_nBins + 2, m_databuf, fBaseData, false, false);
            if (!signalDensity.IsStoreData())
            {
                return;
            }
            nOptLen = m_AlgParam.m_nBins + 2;
            SaveBlockData(nStartIndex, m_databuf, nOptLen);
        }
        /// <summary>
        /// 计算统计数据
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="nBlockIndex"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="fltSampleFreq"></param>
        private void CalStatData(float[] fdata, int nBlockIndex, int nInstantIndex, float fltSampleFreq)
        {
            Signal sgSkewness = GetStatSignal((int)DensityStatType.EnumSkewness);
            Signal sgKurotis = GetStatSignal((int)DensityStatType.EnumKurtosis);
            int nStartIndex;
            float fltTime;
            float fltValue;
            byte[] buffer = null;
            // Nothing is computed unless at least one statistic is selected.
            if (!m_bKurtosis && !m_bSkewness)
            {
                return;
            }
            // Both statistics are computed even when only one is selected, because the stored
            // record always holds both values.
            m_CalStatInfo.m_bValueSkewness = true;
            m_CalStatInfo.m_bValueKurtosis = true;
            m_CalStatInfo.CalStat(0, fdata.Length - 1, fdata);
            // Time stamp is the end of the block: block index 3 with a block of 1024 at 1024 Hz
            // gives (3 + 1) * 1024 / 1024 = 4 s.
            fltTime = (nBlockIndex + 1) * m_nAnalysisBlockSize / fltSampleFreq;
            // Starts as the raw block index; skewness and then kurtosis overwrite it, so the file
            // write uses kurtosis's index when that output exists, otherwise skewness's.
            nStartIndex = nBlockIndex;
            if (sgSkewness != null)
            {
                nStartIndex = sgSkewness.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                fltValue = m_CalStatInfo.m_fltValueSkewness;
                sgSkewness.SaveStatDataToBuffer(nInstantIndex, nStartIndex, fltValue, fltTime, null, false);
            }
            if (sgKurotis != null)
            {
                nStartIndex = sgKurotis.GetCurrentIndexBaseBlockIndex(nInstantIndex, nBlockIndex);
                fltValue = m_CalStatInfo.m_fltValueKurtosis;
                sgKurotis.SaveStatDataToBuffer(nInstantIndex, nStartIndex, fltValue, fltTime, null, false);
            }

            if (!IsStatStore())
            {
                return;
            }
            // The 8-byte record holds skewness then kurtosis as 4-byte floats, copied in the
            // machine's byte order, and is written as one entry at nStartIndex.
            buffer = new byte[8];
            float[] buf = new float[2];
            buf[0] = m_CalStatInfo.m_fltValueSkewness;
            buf[1] = m_CalStatInfo.m_fltValueKurtosis;
            System.Buffer.BlockCopy(buf, 0, buffer, 0, 8);
            SaveStatData(nStartIndex, 1, buffer);
        }
        /// <summary>
        /// 判断是否统计信号需要存储
        /// </summary>
        /// <returns></returns>
        protected bool IsStatStore()
        {
            // True when either statistic output stores data, kurtosis checked first.
            Signal sgSkewness = null;
            Signal sgKurtosis = null;
            sgKurtosis = GetStatSignal((int)DensityStatType.EnumKurtosis);
            if (sgKurtosis != null)
            {
                if (sgKurtosis.IsStoreData())
                {
                    return true;
                }
            }
            sgSkewness = GetStatSignal((int)DensityStatType.EnumSkewness);
            if (sgSkewness != null)
            {
                if (sgSkewness.IsStoreData())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 存储统计数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="nPerChnCount"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public long SaveStatData(int nBlockIndex, int nPerChnCount, byte[] buffer)
        {
            // Writes go to m_StatOperator of the algorithm chosen by GetSaveDataAlgorithm(false),
            // not necessarily this one; when that is not a DensityAlgorithm the data is dropped
            // and 0 returned.
            DensityAlgorithm densityAlgSave = GetSaveDataAlgorithm(false) as DensityAlgorithm;
            if (densityAlgSave == null)
            {
                return 0;
            }
            else
            {
                return densityAlgSave.m_StatOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
            }
        }
        /// <summary>
        /// 存储密度块数据
        /// </summary>
        /// <param name="nBlockIndex"></param>
        /// <param name="buffer"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public long SaveBlockData(int nBlockIndex, float[] buffer, int count)
        {
            // Same routing as SaveStatData, for density records through m_DataOperator; count is
            // bins + 2 floats per block.
            DensityAlgorithm densityAlgSave = GetSaveDataAlgorithm(false) as DensityAlgorithm;
            if (densityAlgSave == null)
            {
                return 0;
            }
            else
            {
                return densityAlgSave.m_DataOperator.SaveBlockData(nBlockIndex, buffer, count, 0);
            }
        }
        /// <summary>
        /// 关闭算法打开的文件
        /// </summary>
        public override void CloseFile()
        {
            // The base class closes its files first, then both result files are closed.
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
            if(m_StatOperator!=null)
            {
                m_StatOperator.CloseFile();
            }
        }
        /// <summary>
        /// 当信号修改坐标的autogetscale属性时
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="bAutoGetScale"></param>
        public override void ChangeGetCoordStatus(Signal signal, bool bAutoGetScale)
        {
            // Only affects this algorithm's own outputs; the flag is always stored, but a range is
            // recomputed only when turning automatic scaling on with a source present.
            if (!IsExistDesSignal(signal))
            {
                return;
            }
            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            if (!bAutoGetScale)
            {
                return;
            }
            if (SourceSignals.Count == 0)
            {
                return;
            }
            // Density outputs take their type's fixed range; other outputs take the source's max
            // and min, passed in that order.
            if (signal.GetSignalType() == SignalType.EnumDensity)
            {
                SetDefaultCoordMaxMin(SourceSignals[0], signal, m_AlgParam.m_nDensityType, true);
                return;
            }
            signal.ChangeMaxMinValue(SourceSignals[0].GetMaxCoordValue(), SourceSignals[0].GetMinCoordValue());
        }
        /// <summary>
        /// 设置密度最大最小值
        /// </summary>
        /// <param name="sourcesignal"></param>
        /// <param name="Dessignal"></param>
        /// <param name="nDensityType"></param>
        /// <param name="bUpdate"></param>
        private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, int nDensityType, bool bUpdate)
        {
            // Fixed axis ranges by density type: total count gives 0 to the block size,
            // probability types 0 to 1, percent types 0 to 100, and an unknown type 0 to 0.
            float fltMin;
            float fltMax;
            int nType;
            if (sourcesignal == null)
            {
                return;
            }
            // When updating, an output with automatic scaling off keeps whatever range it has.
            if (bUpdate && !Dessignal.IsAutoGetScale())
            {
                return;
            }
            fltMin = 0;
            fltMax = 0;
            nType = nDensityType;
            switch (nType)
            {
                case (int)DensityType.EnumDensityTotalType:
                    fltMin = 0;
                    fltMax = m_nAnalysisBlockSize;
                    break;
                case (int)DensityType.EnumProbabilityStatType:
                case (int)DensityType.EnumProbalilityConsistType:
                case (int)DensityType.EnumCumulateConsistType:
                    fltMin = 0;
                    fltMax = 1;
                    break;
                case (int)DensityType.EnumProbabilityStatPerType:
                case (int)DensityType.EnumProbalilityConsistPerType:
                case (int)DensityType.EnumCumulateConsistPerType:
                    fltMin = 0;
                    fltMax = 100;
                    break;
                default:
                    break;
            }
            // bUpdate true applies the range through the signal; false writes the attribute's
            // scale values directly, as during creation.
            if (bUpdate)
            {
                Dessignal.UpdateMaxMinCoordValue(fltMax, fltMin);
                return;
            }
            Dessignal.GetAttri().m_MinScaleValue = fltMin;
            Dessignal.GetAttri().m_MaxScaleValue = fltMax;

        }
        /// <summary>
        /// 将信号连接到此算法上
        /// </summary>
        /// <param name="sourcesignals"></param>
        /// <returns></returns>
        public override List<Signal> LinkSignal(params Signal[] sourcesignals)
        {
            // Null or empty input returns null with nothing changed; beyond the first source,
            // extra signals are ignored.
            if (sourcesignals == null || sourcesignals.Length == 0)
            {
                return null;
            }
            //连接信号时，原来存在的信号全部删除
            DelAlgorithm();
            AddSourceSignal(sourcesignals[0]);
            //如果还有输出信号添加到输出信号集中,当前算法将文件操作器交给主信号
            CreateDensityChnSignal(sourcesignals[0]);
            // Statistic outputs are created only for statistics already selected, so choices made
            // before linking take effect here.
            if (m_bSkewness)
            {
                CreateDensityStatSignal(sourcesignals[0], (int)DensityStatType.EnumSkewness);
            }
            if (m_bKurtosis)
            {
                CreateDensityStatSignal(sourcesignals[0], (int)DensityStatType.EnumKurtosis);
            }
            //再链接到此算法后才打开数据文件，因为文件操作器由源信号提供
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(1);
                // Offline, files are created anew only now, because file creation checks the
                // outputs just built.
                CreateOrOpenFile(m_AlgDir, true);

            }
            //重新设置自动采集状态
            SetAutoPickData(m_AlgParam.m_bAutoPickData);
            return m_DesSignals;
        }
        /// <summary>
        /// 准备采样
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // After the base preparation, both operators of the saving algorithm open fast saving
            // with the requested map size.
            base.PrepareSample(sampleinfo);
            DensityAlgorithm algorithm = GetSaveDataAlgorithm(false) as DensityAlgorithm;
            if (algorithm != null)
            {
                algorithm.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                algorithm.m_StatOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }
            // The block splitter is reset for the new sampling run.
            m_BlockData.ReSet();
        }
        /// <summary>
        /// 获取最小连续数据个数
        /// </summary>
        /// <param name="nBlockSize"></param>
        public override void GetMinContinueDataCount(ref int nBlockSize)
        {
            // Raises the requested count to at least one analysis block and never lowers it: 512
            // becomes 1024 with the default block size, while 4096 stays 4096.
            if (nBlockSize < m_nAnalysisBlockSize)
            {
                nBlockSize = m_nAnalysisBlockSize;
            }
        }
        #endregion

        /// <summary>
        /// Signature of the p_CalcOutputData entries: fill the given array with one kind of
        /// distribution; CalDensityData ignores the bool result.
        /// </summary>
        private delegate bool CalcOutputData(float[] fdata);
    }
}
