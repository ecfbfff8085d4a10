/*
 * Derives four ride-stability outputs from one data channel and one speed channel (pulse or GPS
 * speed), one value set per fixed-length block: run speed, W, Amax and Aw. LinkSourceSignal
 * attaches the sources and creates one StableSignal per output, each tagged with a STABLE_TYPE
 * slot index. SetStableParam sets the block length to the data channel's sample rate times the
 * interval and configures the block buffer and the calculator. UpdateDataSource then feeds new
 * samples into m_StableBlockData, evaluates each completed block through m_StableResult, and puts
 * the results in the shared m_DataBuf record. From there each value goes to its output's stat
 * buffer and, when any output stores data, to one file that all outputs share. Parameter setters
 * either push the value into every output or call AllParamSignalFileReset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.InteropServices;
using Algorithm;

namespace AnalysisStable
{
    /// <summary>
    /// Where the run speed comes from: a rennelia pulse channel or a GPS speed channel. SetSpeedSignal
    /// picks the mode from the type of the signal passed in.
    /// </summary>
    public enum SPEED_MODE : int
    {
        SPEED_CHANNEL = 0,
        SPEED_GPS = 1
    }
    /// <summary>
    /// Kept in m_StableSpecialParam and passed to the calculator in SetStableParam, so SetDirection
    /// triggers a full reset.
    /// </summary>
    public enum MEASURE_DIRECTION : int
    {
        MEASURE_TYPE_VERTICAL = 0, //铅垂
        MEASURE_TYPE_HORIZONTAL = 1 //横向

    }

    /// <summary>
    /// Kept in m_StableParam and passed to SetStableCalParam with the direction, so SetTrainSort
    /// triggers a full reset.
    /// </summary>
    public enum TRAIN_SORT : int
    {
        TRAIN_TYPE_JICHE = 0,
        TRAIN_TYPE_KECHE = 1,
        TRAIN_TYPE_HUOCHE = 2
    }

    /// <summary>
    /// Kept in m_StableParam and pushed into every output by SetAxesStyle; it is not passed to the
    /// calculator in this class.
    /// </summary>
    public enum AXES_STYLE : int
    {
        AXES_TYPE_BOBO = 0,  //一轴
        AXES_TYPE_COCO = 1,	//二轴
        AXES_TYPE_COCOCO = 2 //三轴
    }

    public class StableAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Algorithm parameters saved under the StableAlgParam XML element; InitAttriAndHeader
        /// gives each output its own clone of them.
        /// </summary>
        public StableAlgParam m_StableParam = new StableAlgParam();
		public StableSpecialParam m_StableSpecialParam = new StableSpecialParam();//反映当前样本的一些值

        /// <summary>
        /// Number of STABLE_TYPE slots: the size of m_DataBuf and the number of float values
        /// written per saved record.
        /// </summary>
        protected const int MAX_STABLE_COUNT = 4;
        /// <summary>
        /// Collects incoming samples into blocks of m_nBlockSize; its wrap settings are rebuilt on
        /// every SetStableParam call.
        /// </summary>
        private OverlapBlockData m_StableBlockData;
        /// <summary>
        /// Samples per evaluation block, equal to sample rate times m_StableParam.m_nInterval. With
        /// 1000 Hz and an interval of 5 this is 5000. It also converts a block index into a time
        /// window.
        /// </summary>
        private int m_nBlockSize;
        /// <summary>
        /// Calculator that gets its speed mode, unit, wheel diameter, train sort and direction in
        /// SetStableParam, and holds the W, Amax and Aw of the last block.
        /// </summary>
        private StableResult m_StableResult;
        /// <summary>
        /// One result record indexed by STABLE_TYPE; it is overwritten for every block before being
        /// copied to the outputs and the file.
        /// </summary>
        private float[] m_DataBuf;

        public StableAlgorithm()
        {
            m_AlgorithmType = DHEnum.DHALGORITHMTYPE.DHALGORITHMTYPE_SINGLE;
            m_ExistSignalTypes.Add(DHEnum.SIGNALTYPE.SIGNALTYPE_CUSTOMDATA_STABLE);
            // A fresh GUID gives each new instance its own data file name; LoadDHAlgorithm and
            // Clone replace it with the stored or copied name.
            m_FileName = Guid.NewGuid().ToString();
            m_FileSuffix = ".stb";

            m_StableBlockData = new OverlapBlockData();
            m_StableResult = new StableResult();
            // Placeholder only; SetStableParam replaces it with the value derived from the sample
            // rate.
            m_nBlockSize = 1024;

            m_DataBuf = new float[MAX_STABLE_COUNT];
        }

        /// <summary>
        /// Neither input may be null; if one is, the current outputs come back unchanged and
        /// nothing is reset. The data channel is added before the rennelia channel. InitAttriAndHeader
        /// and ChangeGetCoordStatus read m_SourceSignals[0], so they see the data channel.
        /// </summary>
        public List<Signal> LinkSourceSignal(Signal Sourcesignal, Signal RenneliaSignal, Boolean bInside = false)
        {
            if (Sourcesignal == null || RenneliaSignal == null)
            {
                return m_DesSignals;
            }
            DelAlgorithm();
            AddSourceSignal(Sourcesignal);
            AddSourceSignal(RenneliaSignal);

            // 创建固定的输出通道
            CreateStableSignal(RenneliaSignal, 0, bInside);
            // Indices 1 to 3 are W, Amax and Aw, named after the data channel. Index 0 is speed,
            // named after the rennelia. Each index must match its STABLE_TYPE slot in m_DataBuf.
            CreateStableSignal(Sourcesignal, 1);
            CreateStableSignal(Sourcesignal, 2);
            CreateStableSignal(Sourcesignal, 3);

            // Runs after the outputs exist and keeps existing file data, so SetStableParam sees
            // the newly linked data and speed channels.
            PrepareAlgModule(false, true);
            // Offline the file is created at once; online, CreateOrOpenFile would return without
            // doing anything.
            if (!m_IsOnLineStatus)
            {
                SetAlgSignalStatus(DHEnum.DHALGORITHMDATASTATUS.DHALGORITHMDATASTATUS_LOADED);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return m_DesSignals;
        }

        /// <summary>
        /// Builds one output whose m_nDataType is the STABLE_TYPE slot. That slot later selects the
        /// value from m_DataBuf, the default coordinate range and the unit. With a null input, as
        /// CreateSignal passes, naming and coordinates are skipped and slot 0 (speed) is used.
        /// </summary>
        private Signal CreateStableSignal(Signal inputSignal, int index = 0, Boolean bInside = false)
        {
            Signal signal = new StableSignal(); /*声明一个输出通道类*/
            (signal as StableSignal).GetStableAttri().m_nDataType = index;/*设置输出类型*/
            (signal as StableSignal).GetStableAttri().m_IsInside = bInside;/*是否是车内侧速度*/

            if (inputSignal != null)
            {
                signal.ChangeSignalName(GetSignalName(inputSignal.GetName(), index));
                signal.InitSignal(inputSignal);        /*用源通道的相关信息初始化新建的信号通道*/
            }
            // Runs after InitSignal(inputSignal), so the output ends up with fresh clones of the
            // current parameters and a block size from the first source.
            InitAttriAndHeader(signal);

            if (inputSignal != null)
            {
                // 设置输出通道坐标
                SetDefaultCoordMaxMin(inputSignal, signal, index, false);
            }
            // 设置输出通道单位
            SetOutputSignalUnit(signal, index);

            InitSignal(signal);
            AddDesSignal(signal);

            return signal;
        }

        /*设置输出通道单位*/
        private void SetOutputSignalUnit(Signal signal, int index = 0)
        {
            switch (index)
            {
                case 0:
                    signal.SetUnit("km/h");
                    break;
                case 1:
                    signal.SetUnit("");
                    break;
                case 2:
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the stable output type produces a signal, built with no source, so it gets no name
        /// prefix and no coordinate range; any other type returns null.
        /// </summary>
        public override Signal CreateSignal(int _type)
        {
            Signal signal = null;
            switch (_type)
            {
                case DHEnum.SIGNALTYPE.SIGNALTYPE_CUSTOMDATA_STABLE:
                    signal = CreateStableSignal(null);/*0表示速度*/
                    break;
                default:
                    break;
            }
            return signal;
        }

        /*输出通道的通道名*/
        private string GetSignalName(string signalname, int outindex)
        {
            string strname = "";
            switch (outindex)
            {
                case 0:
                    return "Run_Speed";/*速度*/
                case 1:
                    strname = "W";/*平稳性试验评定指标*/
                    break;
                case 2:
                    strname = "Amax";/* 输出加速度最大值*/
                    break;
                case 3:
                    strname = "Aw";/*Aw*/
                    break;
                default:
                    strname = "";
                    break;
            }
            return signalname + "_" + strname;
        }

        private void RemoveSourceSignal(int signalType)
        {
            // FindAll builds a separate list first, so deleting sources in the loop does not alter
            // the collection being iterated.
            List<Signal> signal = m_SourceSignals.FindAll(item => item.GetSignalType() == signalType);

            for (int i = 0; i < signal.Count; i++)
            {
                DeleteSourceSignal(signal[i]);
            }
        }

        /// <summary>
        /// Returns the first source of GPS speed or pulse type, or null when neither is linked.
        /// </summary>
        private Signal GetSpeedSignal()
        {
            for (int i = 0; i<m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_GPSSPEED
                    || m_SourceSignals[i].GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_PULSE)
                {
                    return m_SourceSignals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Any source type other than GPS speed or pulse qualifies, so when several such sources
        /// exist, their order in m_SourceSignals decides which one is used.
        /// </summary>
        private Signal GetDataSignal()
        {
            for (int i = 0; i < m_SourceSignals.Count; i++)
            {
                if (m_SourceSignals[i].GetSignalType() != DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_GPSSPEED
                    && m_SourceSignals[i].GetSignalType() != DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_PULSE)
                {
                    return m_SourceSignals[i];
                }
            }

            return null;
        }

        /*设置车速源通道*/
        internal void SetSpeedSignal(Signal signal)
        {
            // Only pulse and GPS speed signals are accepted; null or any other type leaves sources
            // and mode unchanged.
            int nType = (signal != null) ? signal.GetSignalType() : 0;
            if (signal != null && (nType == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_PULSE
                 || nType == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_GPSSPEED))
            {
                // Both speed kinds are removed before adding, so at most one speed source exists
                // afterwards and GetSpeedSignal finds the new one.
                RemoveSourceSignal(DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_GPSSPEED);
                RemoveSourceSignal(DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_PULSE);

                if (nType == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_PULSE)
                {
                    m_StableParam.m_nSpeedMode = SPEED_MODE.SPEED_CHANNEL;
                }
                else if (nType == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_GPSSPEED)
                {
                    m_StableParam.m_nSpeedMode = SPEED_MODE.SPEED_GPS;
                }

                AddSourceSignal(signal);
                // Runs after the new source is added and the mode is set, so the reset sees the
                // new speed configuration.
                AllParamSignalFileReset();
            }
        }

        /// <summary>
        /// Returns the first output tagged with slot 0 (run speed).
        /// </summary>
        private Signal GetDesSpeedSignal()
        {
            for (int i = 0; i<m_DesSignals.Count; i++)
            {
                StableSignal signal = m_DesSignals[i] as StableSignal;
                if (signal.GetStableAttri().m_nDataType == 0)
                {
                    return m_DesSignals[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Changes only the speed output's inside flag, with no reset; if no speed output exists,
        /// nothing happens.
        /// </summary>
        public void SetRenneliaSignalInside(Boolean bRenneliaInside)
        {
            Signal signal = GetDesSpeedSignal();
            if (signal == null)
            {
                return;
            }

            (signal as StableSignal).GetStableAttri().m_IsInside = bRenneliaInside;
        }

        /// <summary>
        /// Element names here must match those read in LoadDHAlgorithm; the base class writes its
        /// own part after these.
        /// </summary>
        public override void SaveAlgorithm(XmlElement node)
        {
            XmlElement xmlElement;

            xmlElement = node.OwnerDocument.CreateElement("FileName");
            xmlElement.InnerText = m_FileName;
            node.AppendChild(xmlElement);

            xmlElement = node.OwnerDocument.CreateElement("FileSuffix");
            xmlElement.InnerText = m_FileSuffix;
            node.AppendChild(xmlElement);

            //平稳性参数
            xmlElement = node.OwnerDocument.CreateElement("StableAlgParam");
            m_StableParam.SaveAlgParam(xmlElement);
            node.AppendChild(xmlElement);

            //特殊设置
            xmlElement = node.OwnerDocument.CreateElement("StableSpecialParam");
            m_StableSpecialParam.SaveAlgParam(xmlElement);
            node.AppendChild(xmlElement);

            base.SaveAlgorithm(node);
        }

        /// <summary>
        /// Each missing element leaves the current value in place. The stable parameters are loaded
        /// before the base class load runs.
        /// </summary>
        public override void LoadDHAlgorithm(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            XmlNode xmlNode;
            xmlNode = node.SelectSingleNode("FileName");
            if (xmlNode != null)
            {
                m_FileName = xmlNode.InnerText;
            }
            xmlNode = node.SelectSingleNode("FileSuffix");
            if (xmlNode != null)
            {
                m_FileSuffix = xmlNode.InnerText;
            }

            //算法参数
            xmlNode = node.SelectSingleNode("StableAlgParam");
            if (xmlNode != null)
            {
                m_StableParam.ReadAlgParam(xmlNode);
            }

            //特殊配置
            xmlNode = node.SelectSingleNode("StableSpecialParam");
            if (xmlNode != null)
            {
                m_StableSpecialParam.ReadAlgParam(xmlNode);
            }

            base.LoadDHAlgorithm(node, strDirectory, bNew, bOnLine);
        }

        /// <summary>
        /// Parameters are deep-copied so setters on the copy do not change this instance. The file
        /// name is shared, so the copy opens the same data file. PrepareAlgModule runs before
        /// CreateOrOpenFile so the block settings follow the copied parameters.
        /// </summary>
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            StableAlgorithm alg = (StableAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);

            alg.m_StableParam = m_StableParam.Clone();
			alg.m_StableSpecialParam = m_StableSpecialParam.Clone();
            alg.m_FileName = m_FileName;
            alg.m_FileSuffix = m_FileSuffix;
            alg.PrepareAlgModule(false, true);
            alg.CreateOrOpenFile(strDirectory, bNew);

            return alg;
        }
      

        /// <summary>
        /// Each output receives its own clones of both parameter objects, so later parameter edits
        /// reach an output only through a setter that pushes them or through re-initialisation.
        /// </summary>
        protected override void InitAttriAndHeader(Signal signal)
        {
            if (signal == null)
            {
                return;
            }

            base.InitAttriAndHeader(signal);

            StableSignal stableSignal = signal as StableSignal;
            if (stableSignal == null)
            {
                return;
            }

            StableAttri attri = stableSignal.GetStableAttri();
            StableHeader header = stableSignal.GetStableHeader();

            if (attri == null || header == null)
            {
                return;
            }

            attri.m_StableAlgParam = m_StableParam.Clone();
            attri.m_StableSpecialParam = m_StableSpecialParam.Clone();

            // With no source, the block size of the output is left as it is.
            if (m_SourceSignals.Count == 0)
            {
                return;
            }

            // The block size is truncated from rate times interval, for example 2000 Hz times 2.5
            // gives 5000. It uses the first source, while SetStableParam uses GetDataSignal; both
            // see the data channel when it was linked first, as LinkSourceSignal does.
            float sampleFreq = m_SourceSignals[0].GetSampleFreq();
            Int32 nBlockSize = (Int32)(sampleFreq * m_StableParam.m_nInterval);
            signal.SetAnalysisBlockSize(nBlockSize);
        }



        /// <summary>
        /// A block-size change on any watched signal resets parameters, signals and files together.
        /// </summary>
        protected override void signal_EventAnalysisBlockSizeChanged(object sender, SignalEventArgs e)
        {
            AllParamSignalFileReset();
        }

        /// <summary>
        /// The saving algorithm maps its file for the announced byte count. Block and calculator
        /// settings are then rebuilt before data arrives. When the sample is kept, earlier stat
        /// points are reloaded into the output buffers.
        /// </summary>
        public override void PrepareSample(Sample_Info sampleinfo)
        {
            base.PrepareSample(sampleinfo);

            //样本文件
            StableAlgorithm saveDh = GetSaveDataAlgorithm(false) as StableAlgorithm;
            if (saveDh != null)
            {
                saveDh.m_DataOperator.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
            }

            SetStableParam();

            if (sampleinfo.m_IsKeepSample)
            {
                GetKeepSampleStatData();
            }
        }


        /// <summary>
        /// Rewrites the header with flag 1 (creation writes 0) and fixes the file length before the
        /// base class stops sampling.
        /// </summary>
        public override void StopSample()
        {
            StableAlgorithm saveDh = GetSaveDataAlgorithm(false) as StableAlgorithm;

            if (saveDh != null)
            {
                saveDh.SaveFileHeader(1);
                saveDh.m_DataOperator.ModifyFileLength();
            }

            base.StopSample();
        }

        /// <summary>
        /// File data is cleared only when requested. Block and calculator settings are refreshed
        /// before the base class prepares the module.
        /// </summary>
        protected override void PrepareAlgModule(bool bDelFileData, bool bResetSignal)
        {
            if (bDelFileData)
            {
                m_DataOperator.ClearData();
            }

            SetStableParam();

            base.PrepareAlgModule(bDelFileData, bResetSignal);
        }
       

        /// <summary>
        /// Rebuilds block length, wrap settings and calculator parameters from the current sources
        /// and parameters; with no data channel it assumes 1000 Hz.
        /// </summary>
        private void SetStableParam()
        {
            try
            {               
                float sampleFreq = 1000f;
                Signal dataSignal = GetDataSignal();
                if (dataSignal != null)
                {
                    sampleFreq = dataSignal.GetSampleFreq();
                }
                //设置块长
                m_nBlockSize = Convert.ToInt32(sampleFreq * m_StableParam.m_nInterval);
                if (m_IsOnLineStatus)
                {
                    // The online and offline configurations differ only in the last wrap argument:
                    // 10 online, 0 offline.
                    m_StableBlockData.SetWrapInfo(m_nBlockSize, 0, 10);
                }
                else
                {
                    m_StableBlockData.SetWrapInfo(m_nBlockSize, 0, 0);
                }
                m_StableBlockData.ReSet();

                //设置算法参数;
                m_StableResult.m_fltSampleFreq = sampleFreq;
                bool bUseGPSSpeed = false;
                // Only SPEED_GPS sets the GPS flag; the pulse mode passes false together with the
                // wheel diameter.
                switch (m_StableParam.m_nSpeedMode)
                {
                    case (SPEED_MODE.SPEED_GPS):
                    {
                            bUseGPSSpeed = true;
                    } break;
                }

                float wheel_diameter = 20;
                wheel_diameter = m_StableParam.m_fltWheelDiameter;


                // The calculator gets the speed channel's own unit, and km/h only when no speed
                // channel is linked.
                string strSpeedUnit = "km/h";
                Signal SpeedSignal = GetSpeedSignal();
                if (SpeedSignal != null)
                {
                    strSpeedUnit = SpeedSignal.GetUnit();
                }
                m_StableResult.SetStableCalParam(bUseGPSSpeed, strSpeedUnit, wheel_diameter,
                    m_StableParam.m_nTrainSort, m_StableSpecialParam.m_nDirection);
            }
            catch
            {
            }
        }

        /// <summary>
        /// For each output, reads stat points from the file starting at 0, up to 24 hours at the
        /// output's rate (1 Hz gives 86400), and replays each one into the stat buffer. Any
        /// exception ends the loop silently.
        /// </summary>
        private void GetKeepSampleStatData()
        {
            try
            {
                for(int i = 0;i <m_DesSignals.Count;++i)
                {
                    StableSignal signal = (StableSignal)m_DesSignals[i];
                    float[] aidData;
                    float[] xAxisTime;
                    List<float[]> min = null;
                    Int64 start = 0;
                    Int64 count = (Int64)(signal.GetSampleFreq() * 24 * 3600);
                    if (signal.ReadStatDataFromFile(0, start, count, out xAxisTime, out aidData, out min) > 0)
                    {
                        for (int j = 0; j < aidData.Length; ++j)
                        {
                            signal.SaveStatDataToBuffer(0, 0, xAxisTime[j], aidData[j], null);
                        }                       
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs per data update: fetches new samples of the data channel, places them into blocks,
        /// evaluates every completed block, writes the four values to each output and optionally to
        /// the file, and notifies outputs once at the end.
        /// </summary>
        public override void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
            if (!IsExistSourceSignal() || !IsExistStatusOn())
            {
                return;
            }

            try
            {
                Signal dataSignal = GetDataSignal();
                Signal speedSignal = GetSpeedSignal();
                if (dataSignal == null || speedSignal == null)
                {
                    return;
                }

                // Fallback speed for blocks whose time window holds no speed points in the speed
                // buffer.
                float fltSpeed = speedSignal.GetLastStatBufferValue();

                //通道数据
                Int32 chn_number = 0;
                float[] allValue = null;
                List<DATAPOS> datapos = null;
                bool bDataFlag;
                bool result = false;
                result = m_ProcessData.GetProcessData(dataSignal, ref allValue, 0, out chn_number, out datapos, out bDataFlag, false);
                if (!result)
                {
                    return;
                }

                // The position after the last segment, for example start 10000 plus 512 samples
                // gives 10512; it is recorded as processed before the blocks are evaluated.
                long nCurrentPosition = datapos[datapos.Count - 1].nTotalDataPos + datapos[datapos.Count - 1].nPerDataCount;
                m_ProcessData.SetPosCount(chn_number, nCurrentPosition);

                int nDataIndex = 0;
                
                bool bRefreshedData = false;
                for (int index = 0; index < datapos.Count; index++)
                {
                    // Each segment is placed at its absolute sample position. nDataIndex is its
                    // offset inside allValue, and the return value is the number of blocks
                    // completed by this segment.
                    int nNumDataSize = m_StableBlockData.FillData(datapos[index].nTotalDataPos, allValue,
                        datapos[index].nPerDataCount, nDataIndex);
                    nDataIndex = nDataIndex + (int)(datapos[index].nPerDataCount);

                    if (nNumDataSize != 0)
                    {
                        int nBlockStart = m_StableBlockData.GetStartBlockIndex();

                        List<float[]> ProcessBlockData = m_StableBlockData.GetProcessBlockData();
                        bRefreshedData = true;

                        float[] speedmax = null, speedmin = null;
                        List<float[]> speedMinMax = null;
                        // Completed blocks are consecutive, so the block index starts at
                        // GetStartBlockIndex and increases by one per block.
                        for (int i = 0; i < nNumDataSize; ++i)
                        {
                            // Window of block n is n times block size divided by rate. With block
                            // size 1000 at 500 Hz, block 3 spans 6 s to 8 s.
                            float fltStartTime = nBlockStart * m_nBlockSize / dataSignal.GetSampleFreq();
                            float fltStopTime = fltStartTime + (m_nBlockSize / dataSignal.GetSampleFreq());
                            // 获取车速
                            int result_speed = speedSignal.ReadStatDataFromBuffer(chn_number, fltStartTime, fltStopTime,
                                out speedmax, out speedmin, out speedMinMax);
                            if (result_speed > 0)
                            {
                                double speedTemp = 0;
                                // Speed is the mean of the maximum values in the window; for
                                // maxima 80, 82 and 84 it is 82.
                                for (int j = 0; j < speedmax.Length; ++j)
                                {
                                    speedTemp += speedmax[j];
                                }
                                fltSpeed = (float)(speedTemp / speedmax.Length);
                            }

                            float[] data = ProcessBlockData[i];
                          
                            //计算
                            m_StableResult.CalcStableStat(0, data.Length - 1, data);
                            m_DataBuf[(int)(STABLE_TYPE.STABLE_TYPE_CAR_SPEED)] = m_StableResult.CalcStableSpeed(fltSpeed);
                            m_DataBuf[(int)(STABLE_TYPE.STABLE_TYPE_EVALUATE)] = m_StableResult.m_fltStableW;
                            m_DataBuf[(int)(STABLE_TYPE.STABLE_TYPE_AMAX)] = m_StableResult.m_fltStableAmax;
                            m_DataBuf[(int)(STABLE_TYPE.STABLE_TYPE_AW)] = m_StableResult.m_fltStableAw;
                            
                            
                            // Starts as the block index and takes each output's frame index in
                            // turn, so the last output's frame index becomes the record index for
                            // the file.
                            int nFinalFrameIndex = nBlockStart;
                            for (int Index = 0; Index < m_DesSignals.Count; ++Index)
                            {
                                StableSignal stableSignal = (StableSignal)m_DesSignals[Index];
                                StableAttri attri = stableSignal.GetStableAttri();
                                float[] XData;
                                // The x value for the block comes from each output and is stored
                                // with the value chosen by that output's slot.
                                int result1 = stableSignal.GetXData(nBlockStart, 1,out XData);

                                nFinalFrameIndex = stableSignal.GetCurrentIndexBaseBlockIndex(chn_number, nBlockStart);
                                (m_DesSignals[Index] as StableSignal).SaveStatDataToBuffer(chn_number, nFinalFrameIndex,
                                     m_DataBuf[attri.m_nDataType], XData[0], null);

                            }

                            //保存计算出来的数据
                            if (IsStore())
                            {
                                // All four slots are written as one record, whichever outputs have
                                // storing turned on.
                                byte[] buffer = ConvertfloatTobyte(m_DataBuf, m_DataBuf.Length);
                                SaveData(nFinalFrameIndex, 1, buffer);
                            }
                            //递增
                            nBlockStart++;
                        }
                    }
                }

                // Change events fire once per call, and only when at least one block was
                // evaluated.
                if (bRefreshedData)
                {
                    for (int index = 0; index < m_DesSignals.Count; index++)
                    {
                        m_DesSignals[index].FireDataChangedEvent();
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        public override void CloseFile()
        {
            base.CloseFile();
            if (m_DataOperator != null)
            {
                m_DataOperator.CloseFile();
            }
        }

        /// <summary>
        /// Deletes only through the data operator; the base class is not called.
        /// </summary>
        public override void DelAllFile()
        {
            if (m_DataOperator != null)
            {
                m_DataOperator.DelFile();
            }
        }

        /// <summary>
        /// Online no file is used. All outputs share one data operator, and the file is opened only
        /// if at least one output stores data. It holds MAX_STABLE_COUNT channels. A new file gets
        /// a header with flag 0, while an existing file has its header read back.
        /// </summary>
        protected override void CreateOrOpenFile(String strDir, Boolean bCreate)
        {
            if (m_IsOnLineStatus)
            {
                return;
            }

            if (m_DesSignals == null || m_DesSignals.Count == 0)
            {
                return;
            }

            //设置信号文件句柄
            int nDes = 0;
            for (nDes = 0; nDes < m_DesSignals.Count; nDes++)
            {
                m_DesSignals[nDes].SetDataOperator(m_DataOperator);
            }

            if (!IsStore())
            {
                return;
            }

            int nSignalNumber = MAX_STABLE_COUNT;
            m_DataOperator.SetParam(m_SampleDataCollect, nSignalNumber, GetInstantBlockSize(),
                GetSampleFreq(), MAX_STABLE_COUNT);

            m_DataOperator.OpenFile(strDir, m_FileName, m_FileSuffix, bCreate, false, true);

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
        /// Writes the file info at offset 0 and then one signal header taken from the first output
        /// right after it; one header stands for all outputs.
        /// </summary>
        protected override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_DesSignals == null || m_DesSignals.Count == 0)
            {
                return;
            }

            Signal signal = m_DesSignals[0];
            FileHeadInfo info = new FileHeadInfo();
            info.SetSignalHeaderSize(1, Marshal.SizeOf(signal.GetHeaderType()), bCorectSaveFlag);

            // 写文件头
            byte[] buffer = ObjectBytesMutualConvert.ObjectToBytes(info);
            m_DataOperator.WriteHeadData(0, buffer, 0, buffer.Length);
            // 写通道头
            byte[] dataBuffer = ObjectBytesMutualConvert.ObjectToBytes(signal.GetHeader());
            m_DataOperator.WriteHeadData(buffer.Length, dataBuffer, 0, dataBuffer.Length);
        }

        /// <summary>
        /// Reads the fixed-size file info and stops on a short read or a flag check failure. It
        /// then reads the signal header at GetHeadInfoSize and gives each output its own clone.
        /// </summary>
        private void ReadFileHeader()
        {
            if (m_DesSignals == null || m_DesSignals.Count == 0)
            {
                return;
            }

            Signal signal = m_DesSignals[0];
            FileHeadInfo info = new FileHeadInfo();
            int nFileHeadSize = Marshal.SizeOf(typeof(FileHeadInfo));

            byte[] buffer = new byte[nFileHeadSize];
            int length = m_DataOperator.ReadHeadData(buffer, 0, buffer.Length);

            if (length != nFileHeadSize)
            {
                return;
            }

            info = ObjectBytesMutualConvert.BytesToObject(buffer, 0, buffer.Length, info.GetType()) as FileHeadInfo;
            if (info != null && info.IsFlagCorrect())
            {
                byte[] dataBuffer = new byte[info.GetSignalHeaderSize()];
                length = m_DataOperator.ReadHeadData(dataBuffer, info.GetHeadInfoSize(), dataBuffer.Length);

                if (length != dataBuffer.Length)
                {
                    return;
                }

                SignalHeader header = ObjectBytesMutualConvert.BytesToObject(dataBuffer, 0, dataBuffer.Length,
                    signal.GetHeaderType()) as SignalHeader;

                for (int nIndex = 0; nIndex < m_DesSignals.Count; ++nIndex)
                {
                    m_DesSignals[nIndex].SetHeader(header.Clone());
                }
            }

        }

        /// <summary>
        /// True as soon as any output stores data; false when there are no outputs.
        /// </summary>
        private Boolean IsStore()
        {
            for (int nIndex = 0; nIndex < m_DesSignals.Count; ++nIndex)
            {
                bool bIsStore = m_DesSignals[nIndex].IsStoreData();
                if (bIsStore)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Writes through the operator of the algorithm returned by GetSaveDataAlgorithm and
        /// returns its result, or 0 when there is none.
        /// </summary>
        public Int64 SaveData(int nBlockIndex, int nPerChnCount, Byte[] buffer)
        {
            StableAlgorithm saveDataAlg = GetSaveDataAlgorithm(false) as StableAlgorithm;
            if (saveDataAlg == null)
            {
                return 0;
            }

            return saveDataAlg.m_DataOperator.SaveStatData(nBlockIndex, nPerChnCount, buffer);
        }

        public string GetCarNumber()
        {
            return m_StableSpecialParam.m_strCarNumber;
        }

        /// <summary>
        /// An unchanged value returns early. The new number is pushed into every output without a
        /// reset, and the foreach casts each output to StableSignal.
        /// </summary>
        public void SetCarNumber(string carNumber)
        {
            if (m_StableSpecialParam.m_strCarNumber == carNumber)
            {
                return;
            }

            m_StableSpecialParam.m_strCarNumber = carNumber;
            if (m_DesSignals != null && m_DesSignals.Count > 0)
            {
                foreach (StableSignal rDes in m_DesSignals)
                {
                    if (rDes != null)
                    {
                        rDes.SetCarNumber(carNumber);
                    }
                }
            }
        }

          public MEASURE_DIRECTION GetDirection()
        {
            return m_StableSpecialParam.m_nDirection;
        }

        /// <summary>
        /// Direction feeds SetStableCalParam, so a change resets parameters, signals and files.
        /// </summary>
        public void SetDirection(MEASURE_DIRECTION direction)
        {
            if (m_StableSpecialParam.m_nDirection == direction)
            {
                return;
            }

            m_StableSpecialParam.m_nDirection = direction;
            AllParamSignalFileReset();
        }

        /// <summary>
        /// First linked source of time type, or null.
        /// </summary>
        private Signal GetTimeSourceSignal()
        {
            Signal signal = null;
            if (m_SourceSignals != null && m_SourceSignals.Count > 0)
            {
                signal = m_SourceSignals.Where(s => s.GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_TIME).
                    FirstOrDefault();
            }
            return signal;
        }

        /// <summary>
        /// Returns 0 when no time source is linked; SetAlarmValue then does nothing.
        /// </summary>
        public float GetAlarmValue()
        {
            float alarmValue = 0;
            Signal timeSignal = GetTimeSourceSignal();
            if (timeSignal != null)
            {
                alarmValue = timeSignal.GetAlarmValue1();
            }
            return alarmValue;
        }

        public void SetAlarmValue(float _AlarmValue)
        {
            Signal timeSignal = GetTimeSourceSignal();
            if (timeSignal != null)
            {
                timeSignal.SetAlarmValue1(_AlarmValue);
            }
        }

        public TRAIN_SORT GetTrainSort()
        {
            return m_StableParam.m_nTrainSort;
        }

        /// <summary>
        /// Train sort feeds the calculator, so a change triggers a full reset.
        /// </summary>
        public void SetTrainSort(TRAIN_SORT sortTrain)
        {
            if (m_StableParam.m_nTrainSort == sortTrain)
            {
                return;
            }

            m_StableParam.m_nTrainSort = sortTrain;
            AllParamSignalFileReset();
        }

        public float GetAxesWeight()
        {
            return m_StableParam.m_fltAxesWeight;
        }

        /// <summary>
        /// Pushed into every output with no reset; SetStableParam does not pass this value to the
        /// calculator.
        /// </summary>
        public void SetAxesWeight(float AxesWeight)
        {
            if (m_StableParam.m_fltAxesWeight == AxesWeight)
            {
                return;
            }

            m_StableParam.m_fltAxesWeight = AxesWeight;
            foreach (StableSignal signal in m_DesSignals)
            {
                signal.SetAxesWeight(AxesWeight);
            }
        }

        public Int32 GetMaxTestSpeed()
        {
            return m_StableParam.m_nMaxTestSpeed;
        }

        /// <summary>
        /// Besides pushing the value into outputs, the speed output's range becomes 0 to the new
        /// maximum, for example 0 to 160, but only when its auto-scale is on.
        /// </summary>
        public void SetMaxTestSpeed(Int32 maxTestSpeed)
        {
            if (m_StableParam.m_nMaxTestSpeed == maxTestSpeed)
            {
                return;
            }

            m_StableParam.m_nMaxTestSpeed = maxTestSpeed;
            foreach (StableSignal signal in m_DesSignals)
            {
                signal.SetMaxTestSpeed(maxTestSpeed);
            }
            Signal dataSignal = GetDataSignal();
            if (dataSignal != null)
            {
                for (int nIndex = 0; nIndex < m_DesSignals.Count; ++nIndex)
                {
                    if (m_DesSignals[nIndex].GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_CUSTOMDATA_STABLE)
                    {
                        StableSignal signal = m_DesSignals[nIndex] as StableSignal;
                        if ((signal != null) && (signal.GetStableAttri().m_nDataType == (int)STABLE_TYPE.STABLE_TYPE_CAR_SPEED))
                        {
                            SetDefaultCoordMaxMin(dataSignal, m_DesSignals[nIndex], signal.GetStableAttri().m_nDataType, true);
                        }
                    }
                }
            }
        }

        public float GetWheelbase()
        {
            return m_StableParam.m_fltWheelbase;
        }

        public void SetWheelbase(float Wheelbase)
        {
            if (m_StableParam.m_fltWheelbase == Wheelbase)
            {
                return;
            }

            m_StableParam.m_fltWheelbase = Wheelbase;
            foreach (StableSignal signal in m_DesSignals)
            {
                signal.SetWheelbase(Wheelbase);
            }

        }

        public Int32 GetSpeedLevel()
        {
            return m_StableParam.m_nSpeedLevel;
        }

        /// <summary>
        /// Pushed into every output with no reset; SetStableParam does not pass it to the
        /// calculator.
        /// </summary>
        public void SetSpeedLevel(Int32 SpeedLevel)
        {
            if (m_StableParam.m_nSpeedLevel == SpeedLevel)
            {
                return;
            }

            m_StableParam.m_nSpeedLevel = SpeedLevel;
            foreach (StableSignal signal in m_DesSignals)
            {
                signal.SetSpeedLevel(SpeedLevel);
            }
        }

        public AXES_STYLE GetAxesStyle()
        {
            return m_StableParam.m_nAxesStyle;
        }

        public void SetAxesStyle(AXES_STYLE AxesStyle)
        {
            if (m_StableParam.m_nAxesStyle == AxesStyle)
            {
                return;
            }

            m_StableParam.m_nAxesStyle = AxesStyle;
            foreach (StableSignal signal in m_DesSignals)
            {
                signal.SetAxesStyle(AxesStyle);
            }
        }

        public float GetWheelDiameter()
        {
            return m_StableParam.m_fltWheelDiameter;
        }

        /// <summary>
        /// The stored float is compared with the double argument, and the value is stored as float.
        /// The diameter is passed to the calculator, so a change triggers a full reset.
        /// </summary>
        public void SetWheelDiameter(double dbWheelDiameter)
        {
            if(m_StableParam.m_fltWheelDiameter == dbWheelDiameter)
            {
                return;
            }

            m_StableParam.m_fltWheelDiameter = (float)dbWheelDiameter;
           AllParamSignalFileReset();
        }

        /// <summary>
        /// Decided by whether a GPS speed source is linked, not by m_nSpeedMode.
        /// </summary>
        public bool IsUseGpsSpeed()
        {
            bool bGpsSpeed = false;
            
            if (m_SourceSignals != null && m_SourceSignals.Count > 0)
            {
                Signal gpsSignal = m_SourceSignals.Where(
                    s => s.GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_GPSSPEED).FirstOrDefault();
                if (gpsSignal != null)
                {
                    bGpsSpeed = true;
                }
            }
            
            return bGpsSpeed;
        }

        /// <summary>
        /// Gives back the first pulse source through renneliaSignal, or null with false.
        /// </summary>
        public bool IsUseRennelia(out Signal renneliaSignal)
        {
            renneliaSignal = null;
            bool bRennelia = false;

            if (m_SourceSignals != null && m_SourceSignals.Count > 0)
            {
                renneliaSignal = m_SourceSignals.Where(
                    s => s.GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_DATA_PULSE).
                    FirstOrDefault();
                if (renneliaSignal != null)
                {
                    bRennelia = true;
                }
            }

            return bRennelia;
        }

        /// <summary>
        /// Default ranges are 0 to the maximum test speed for speed, 0 to 5 for W, the source's own
        /// range for Amax and Aw, and 0 to 0 for any other slot. With bUpdate true, outputs without
        /// auto-scale are skipped and UpdateMaxMinCoordValue is used; with false, ChangeMaxMinValue
        /// is forced.
        /// </summary>
        private void SetDefaultCoordMaxMin(Signal sourcesignal, Signal Dessignal, int nType, bool bUpdate)
        {
            if (sourcesignal == null)
            {
                return;
            }

            if (bUpdate)
            {
                if (!Dessignal.IsAutoGetScale())
                {
                    return;
                }
            }

            double dMin = 0;
            double dMax = 0;
            switch (nType)
            {
                case (int)STABLE_TYPE.STABLE_TYPE_CAR_SPEED:
                    dMin = 0;
                    dMax = m_StableParam.m_nMaxTestSpeed;
                    break;
                case (int)STABLE_TYPE.STABLE_TYPE_EVALUATE:
                    dMin = 0;
                    dMax = 5;
                    break;	
                case (int)STABLE_TYPE.STABLE_TYPE_AMAX:
                case (int)STABLE_TYPE.STABLE_TYPE_AW:
                    dMin = sourcesignal.GetMinCoordValue();
                    dMax = sourcesignal.GetMaxCoordValue();
                    break;
                default:
                    break;
            }

            if (bUpdate)
            {
                Dessignal.UpdateMaxMinCoordValue(dMax, dMin);
            }
            else
            {
                Dessignal.ChangeMaxMinValue(dMax, dMin);
            }
        }

        /// <summary>
        /// Stores the flag and then recalculates the range. Because bUpdate is true, only turning
        /// auto-scale on changes the range. Amax and Aw take their range from m_SourceSignals[0].
        /// </summary>
        public override void ChangeGetCoordStatus(Signal signal, Boolean bAutoGetScale)
        {
            if (!IsExistDesSignal(signal))
            {
                return;
            }

            signal.GetAttri().m_IsAutoGetScale = bAutoGetScale;
            if ((m_SourceSignals.Count != 0) && (signal.GetSignalType() == 
                DHEnum.SIGNALTYPE.SIGNALTYPE_CUSTOMDATA_STABLE))
            {
                StableSignal dessignal = signal as StableSignal;
                SetDefaultCoordMaxMin(m_SourceSignals[0], dessignal, 
                     dessignal.GetStableAttri().m_nDataType, true);
            }
        }

        /// <summary>
        /// Reacts only to time-channel changes. Amax and Aw outputs then take the time channel's
        /// range, and only outputs with auto-scale on are updated.
        /// </summary>
        protected override void signal_CoordinateChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal == null)
            {
                return;
            }

            // 通道类型不是时间
            if (e.datachangesignal.GetSignalType() != DHEnum.SIGNALTYPE.SIGNALTYPE_TIME)
            {
                return;
            }

            for (int nIndex = 0; nIndex < m_DesSignals.Count; ++nIndex)
            {
                if (m_DesSignals[nIndex].GetSignalType() == DHEnum.SIGNALTYPE.SIGNALTYPE_CUSTOMDATA_STABLE)
                {
                    StableSignal signal = m_DesSignals[nIndex] as StableSignal;
                    if (signal != null)
                    {
                        SetDefaultCoordMaxMin(e.datachangesignal, m_DesSignals[nIndex],
                            signal.GetStableAttri().m_nDataType, true);
                    }
                }
            }
        }
    }
}
