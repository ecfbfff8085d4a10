/*
 * Holds the settings that tie one chart axis to its signal data: run and signal identity, display
 * name and color, sampling and coordinate-range values, resampling parameters, sampling anomaly
 * records and notes. Save writes them into an XML element. Public fields are filled from outside
 * and read back by Save, and the constructor creates the four record lists that Save walks. Save
 * always writes the scalar settings, but writes the event, no-data, sample-change and note lists
 * only when its bWordSave flag is set. For an online run with replacement requested, Save writes
 * the active run serial number and the serial numbers of associated signals instead of the stored
 * ones.
 */
using Algorithm;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 坐标轴对应的数据设置。
    /// 视图将会储存在文档里。
    /// </summary>
    public partial class AxisDataCondition
    {
        /// <summary>
        /// Public tag-name strings for other code to use; Save itself uses only the protected
        /// constants below as child tag names.
        /// </summary>
        public const string AXISDATACONDITION = "AxisDataCondition";

        public const string LineSourceDataX = "LineSourceDataX";

        public const string LineSourceDataY = "LineSourceDataY";

        public const string LineJumpData = "LineJumpData";

        /// <summary>
        /// Child tag names that Save writes; renaming any of them changes the element names stored
        /// in saved documents.
        /// </summary>
        protected const string RUNSERIALNUMUBER = "RunSerialNumber"; //信号所在运行的流水号
        protected const string RUNNAME = "RunName"; //信号所在运行的名称     

        protected const string SOURCESIGNALTYPE = "SourceSignalType"; //转换为的信号类型,AT,SP等。
        protected const string SOURCESIGNALNUMBER = "SourceSignalSerialNumber";//转换为的信号的流水号
        protected const string SIGNALTYPE = "SignalType";//信号类型,AT,SP等。
        protected const string SERIALNUMBER = "SerialNumber";
        protected const string SECSIGNALTYPE = "SecondSignalType";
        protected const string SECSERIALNUMBER = "SecondSerialNumber";
        protected const string SIGNALNAME = "SignalName";//信号的名称，在"创建显示图形"对话框里设置
        protected const string SIGNALDETAIL = "SignalDetail";//信号的详细信息
        protected const string COLOR = "Color";
        protected const string SAMPLEFREQ = "SampleFreq";//信号采样的频率
        protected const string XUNIT = "XUnit";//信号X轴单位
        protected const string UNIT = "Unit";//信号单位
        protected const string CONTINUESAMPLE = "ContinueSample";//信号是否为连续采样
        protected const string MAXCOORDVALUE = "MaxCoordValue";//坐标轴定义范围的最大值，对于坐标轴不是完全由数据决定的，如FRF的测量，可以自由设置频率范围的情况
        protected const string MINCOORDVALUE = "MinCoordValue";//坐标轴定义范围的最小值，对于坐标轴不是完全由数据决定的，如FRF的测量，可以自由设置频率范围的情况
        protected const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";//坐标轴对应信号数据用来分析计算的数据块大小
        protected const string SAMPLETIME = "SampleTime";//起始时间
        protected const string SAMPLEEVENT = "SampleEvent";//采样更改事件
        protected const string SAMPLENODATAINFO = "SampleNoDataInfo";//采样失败记录
        protected const string DATABUFFER = "DataBuffer";//历史保存记录
        protected const string BUFFERREAD = "BufferRead";//是否有读取过历史记录
        protected const string SERIALDATACOUNT = "SerialDataCount"; //总序列最大数据数目。
        protected const string STATDATACOUNT = "StatDataCount"; //统计量最大数据数目。
        protected const string RESAMPLEDELTA = "ResampleDelta";//创建显示图时等间隔采样时，前一个后一个数据的间隔。
        protected const string SAMPLERATE = "SampleRate";//创建显示图时等间隔采样时，前一个后一个数据的终点系数。
        protected const string MEASURETYPE = "MeasureType";//标记是独立计算还是重叠计算
        protected const string CLOCKMODE = "ClockMode";//信号分析方式（1：UTC；0：局部时钟）

        /// <summary>
        /// Signal objects for the axis; Save never reads them and identifies signals only through
        /// the type and serial-number fields further down.
        /// </summary>
        protected Signal m_ChatSignal;
        protected Signal m_ChatSecSignal;
        /// <summary>
        /// Save does not use this query object; it looks signals up through replaceInfo.SignalQuery
        /// instead.
        /// </summary>
        protected ISignalInfoQuery m_SignalQuery;
        protected DataBuffer m_DataBuffer;

        #region 信号设置信息，由用户指定或通过创建显示图形对话框的设置
        public Signal ChatSignal
        {
            // NoInlining keeps the JIT from inlining these accessors, so every get and set stays a
            // real method call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ChatSignal; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ChatSignal = value; }
        }
        public Signal ChatSecondSignal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ChatSecSignal; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ChatSecSignal = value; }
        }
        public ISignalInfoQuery SignalQuery
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_SignalQuery; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_SignalQuery = value; }
        }


        /// <summary>
        /// Run serial number; when it equals the literal "OnLineRunSerialNumber", Save may write
        /// the active run's serial number in its place.
        /// </summary>
        public string m_strRunSerialNumber; //信号所在运行的流水号
        public string m_strRunName; //信号所在运行的名称


        //下面描述信号的对象为：m_nSignalType,m_strSignalName,m_strSerialNumber

        #region 输入信号
        //输入信号类型
        public int m_nSourceSignalType; //转换为的信号类型,AT,SP等。
        //输入信号的名称       
        public string m_strSourceSignalSerialNumber;//转换为的信号的流水号
        #endregion

        #region 输出信号
        /// <summary>
        /// A signal is located by run serial number plus type plus serial number, as in the
        /// FindSignal calls in Save; the second type and serial pair identify an optional second
        /// signal in the same way.
        /// </summary>
        public int m_nSignalType;//信号类型,AT,SP等。
        public string m_strSerialNumber;
        public int m_nSecondSignalType;
        public string m_strSecondSerialNumber;
        public string m_strName;//信号的名称，在"创建显示图形"对话框里设置
        public string m_strDetail;//信号的详细信息
        #endregion
        

        //信号的颜色
        public int m_nColor;//信号的颜色
        //采样率
        public float m_fltSampleFreq;//信号采样的频率
        //信号的单位
        public string m_strXUnit;//信号X轴单位
        public string m_strUnit;//信号单位
        //是否连续采样的信号
        public bool m_bContinueSample;//信号是否为连续采样
        //坐标轴的定义坐标范围
        public double m_dbMaxCoordValue;
        public double m_dbMinCoordValue;
        //分析需求
        public int m_nAnalysisBlockSize;//坐标轴对应信号数据用来分析计算的数据块大小

 

        //创建显示图的一些参数
        public int m_nMeasureType;//标记是独立计算还是重叠计算
        /// <summary>
        /// Start time, written under SampleTime; it is protected, so only this class or a subclass
        /// sets it.
        /// </summary>
        protected long m_nSampleTime;//起始时间
        public int m_ClockMode;//信号分析方式（1：UTC；0：局部时钟）
        #endregion

        #region 采样过程时间上的异常记录
        /// <summary>
        /// Records of sampling changes, sampling gaps and sampling-parameter changes; Save writes
        /// them only when bWordSave is true.
        /// </summary>
        protected List<SampleEvent> m_lstSampleEvent;//采样更改事件
        
        protected List<DATAPOS> m_lstSampleNoDataInfo;//采样失败记录
        protected List<SUPERADD_SAMPLEPOS> m_lstSuperAddInfo;//对于文件导致的采样参数改变如改采样
        /// <summary>
        /// Equal-interval resampling settings, written by Save under ResampleDelta and SampleRate.
        /// </summary>
        protected float m_fltResampleDelta;
        protected int m_nSampleRate;
        #endregion

        public System.Tuple<bool, int, int> m_SmoothType;
        public bool m_bDatabuffer;//是否保存了历史数据
        public bool m_bBufferRead;//历史数据是否已经被读取
        public bool m_bDataFromFile;//数据是否从文件读取
        public string m_strFilePath;
        public long m_nFileOffset;

        public long m_FileStartPos;//由设计界面决定 有时LastStartPos是调整显示时光标位置 范围是完整数据 max-file.Lenth  begin-0
        public long m_FileDataCount;//要求读取数据字节数

        //冻结数据。true时，数据不会进行重读。
        //这在频谱之类的与时间无关的分析中使用。
        public bool m_bFreeze = false;
        


        //最大数据数目
        public int m_nMaxGetSerialRealDataCount; //总序列最大数据数目。
        public int m_nMaxGetStatRealDataCount; //统计量最大数据数目。


        #region 注释信息
        protected List<NoteMark> m_lstNote;
        #endregion

        protected bool m_bGetAbSampleInfo;//在获取数据的时候，获取采样信息。

        /// <summary>
        /// 创建采样事件、采样失败、采样参数改变和注释的记录列表
        /// </summary>
        public AxisDataCondition()
        {
            // Save reads Count on each of these lists whenever bWordSave is true, so they must
            // exist before the first save.
            m_lstSampleEvent = new List<SampleEvent>();
            m_lstSampleNoDataInfo = new List<DATAPOS>();
            m_lstSuperAddInfo = new List<SUPERADD_SAMPLEPOS>();
            m_lstNote = new List<NoteMark>();
        }

        #region 保存和读取相关
        /// <summary>
        /// Appends every setting as a child of node; replaceInfo decides whether online signal
        /// references are rewritten, and bWordSave adds the event, gap, parameter-change and note
        /// lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave)
        {
            node.AddChild(RUNNAME, m_strRunName);
            Signal oSignal;
            //如果是在线运行且需要替换，那么保存替换后的运行流水号和关联信号。
            //这个关系到在线的计算。
            #region 确定信号情况
            if (replaceInfo.NeedSaveAssicateSignalInfo && m_strRunSerialNumber == "OnLineRunSerialNumber")
            {
                // Reached only when replaceInfo asks for associated signal info and the run is the
                // online placeholder. Example: with ActiveRunSerialNumber "R7", the element holds
                // "R7", and each serial number below becomes the associated signal's serial
                // number.
                node.AddChild(RUNSERIALNUMUBER, replaceInfo.ActiveRunSerialNumber);
                node.AddChild(SIGNALTYPE, m_nSignalType);
                // The lookup uses the original online run serial number, not
                // replaceInfo.ActiveRunSerialNumber, since the signal is found in the online run and
                // only its associated recorded signal's serial number is written out.
                oSignal = replaceInfo.SignalQuery.FindSignal(m_strRunSerialNumber, m_nSignalType, m_strSerialNumber);
                // Falls back to the stored serial number when no signal is found or it has no
                // associated signal, so a serial number is always written.
                if (oSignal != null && oSignal.AssicateSignal != null)
                {
                    node.AddChild(SERIALNUMBER, oSignal.AssicateSignal.GetSerialNumber());
                }
                else
                    node.AddChild(SERIALNUMBER, m_strSerialNumber);

                // The source signal follows the same lookup-and-fallback pattern, still searched
                // under the online run serial number; in this branch SignalType comes before
                // SourceSignalType, which is the reverse of the else branch.
                node.AddChild(SOURCESIGNALTYPE, m_nSourceSignalType);
                Signal oSourceSig = replaceInfo.SignalQuery.FindSignal(m_strRunSerialNumber, m_nSourceSignalType, m_strSourceSignalSerialNumber);
                if (oSourceSig != null && oSourceSig.AssicateSignal != null)
                {
                    node.AddChild(SOURCESIGNALNUMBER, oSourceSig.AssicateSignal.GetSerialNumber());
                }
                else
                    node.AddChild(SOURCESIGNALNUMBER, m_strSourceSignalSerialNumber);

                // The second signal uses the same pattern as the main and source signals; its type
                // is written unchanged and only the serial number may be replaced.
                ObdeVio.ExtFun.AddChild(node, SECSIGNALTYPE, m_nSecondSignalType);
                Signal oSecSignal = replaceInfo.SignalQuery.FindSignal(m_strRunSerialNumber, m_nSecondSignalType, m_strSecondSerialNumber);
                if (oSecSignal != null && oSecSignal.AssicateSignal != null)
                {
                    node.AddChild(SECSERIALNUMBER, oSecSignal.AssicateSignal.GetSerialNumber());
                }
                else
                    node.AddChild(SECSERIALNUMBER, m_strSecondSerialNumber);
            }
            else
            {
                // Ordinary runs, or saves without replacement, write the stored run and signal
                // identifiers exactly as held, with no lookups.
                node.AddChild(RUNSERIALNUMUBER, m_strRunSerialNumber);
                node.AddChild(SOURCESIGNALTYPE, m_nSourceSignalType);
                node.AddChild(SOURCESIGNALNUMBER, m_strSourceSignalSerialNumber);
                node.AddChild(SIGNALTYPE, m_nSignalType);
                node.AddChild(SERIALNUMBER, m_strSerialNumber);
                node.AddChild(SECSIGNALTYPE, m_nSecondSignalType);
                node.AddChild(SECSERIALNUMBER, m_strSecondSerialNumber);
            }

            #endregion


            // From here on both branches write the same tags in the same order.
            node.AddChild(SIGNALNAME, m_strName);
            node.AddChild(SIGNALDETAIL, m_strDetail);
            node.AddChild(COLOR, m_nColor);

            #region 保存通道的其他采样信息（包括通道的速率）
            node.AddChild(SAMPLEFREQ, m_fltSampleFreq);
            node.AddChild(XUNIT, m_strXUnit);
            ObdeVio.ExtFun.AddChild(node, UNIT, m_strUnit);
            #endregion

            #region 采样事件保存
            // Continuous-sampling flag and the user-defined coordinate range; these are written as
            // stored even when the data would define a different range.
            ObdeVio.ExtFun.AddChild(node, CONTINUESAMPLE, m_bContinueSample);
            node.AddChild(MAXCOORDVALUE, m_dbMaxCoordValue);
            node.AddChild(MINCOORDVALUE, m_dbMinCoordValue);

            node.AddChild(ANALYSISBLOCKSIZE, m_nAnalysisBlockSize);
            // Start time in the same long units as m_nSampleTime.
            node.AddChild(SAMPLETIME, m_nSampleTime);//记录下起始时间

            #region 保存等间隔采样设置
            node.AddChild(RESAMPLEDELTA, m_fltResampleDelta);
            node.AddChild(SAMPLERATE, m_nSampleRate);
            ObdeVio.ExtFun.AddChild(node, MEASURETYPE, m_nMeasureType);
            node.AddChild(CLOCKMODE, m_ClockMode);
            #endregion

            XmlElement nodeItem;
            // Without bWordSave, none of the SampleEvent, SampleNoDataInfo or SuperAddInfo
            // elements are created, not even empty ones.
            if (bWordSave)
            {
                #region 保存采样事件
                // Each sample event writes itself into its own "item" element via
                // SampleEvent.Save, and the items keep list order.
                XmlElement nodeEvents = node.OwnerDocument.CreateElement(SAMPLEEVENT);
                for (int i = 0; i < m_lstSampleEvent.Count; i++)
                {
                    nodeItem = node.OwnerDocument.CreateElement("item");
                    m_lstSampleEvent[i].Save(nodeItem);
                    nodeEvents.AppendChild(nodeItem);
                }
                node.AppendChild(nodeEvents);
                #endregion

                #region 保存采样丢失事件
                XmlElement nodeSampleNoData = node.OwnerDocument.CreateElement(SAMPLENODATAINFO);
                for (int i = 0; i < m_lstSampleNoDataInfo.Count; i++)
                {
                    nodeItem = node.OwnerDocument.CreateElement("item");
                    // Each sampling gap becomes an "item" whose attributes StartPos and Count hold
                    // nTotalDataPos and nPerDataCount as text.
                    nodeItem.SetAttribute("StartPos", m_lstSampleNoDataInfo[i].nTotalDataPos.ToString());
                    nodeItem.SetAttribute("Count", m_lstSampleNoDataInfo[i].nPerDataCount.ToString());
                    nodeSampleNoData.AppendChild(nodeItem);
                }
                node.AppendChild(nodeSampleNoData);
                #endregion

                // Each sampling-parameter change becomes an "item" carrying its time, total data
                // position and new sample frequency as attributes.
                XmlElement nodeSupperAddInfo = node.OwnerDocument.CreateElement("SuperAddInfo");
                for (int i = 0; i < m_lstSuperAddInfo.Count; i++)
                {
                    nodeItem = node.OwnerDocument.CreateElement("item");
                    nodeItem.SetAttribute("SupperAddTime", m_lstSuperAddInfo[i].nAbstractTime.ToString());
                    nodeItem.SetAttribute("SupperAddPos", m_lstSuperAddInfo[i].nTotalDataPos.ToString());
                    nodeItem.SetAttribute("SupperFreq", m_lstSuperAddInfo[i].fltSampleFreq.ToString());
                    nodeSupperAddInfo.AppendChild(nodeItem);
                }
                node.AppendChild(nodeSupperAddInfo);
            }
            // BufferRead is written whatever bWordSave is, unlike the lists around it.
            node.AddChild(BUFFERREAD, m_bBufferRead);
            #endregion

            #region 保存数据的最大点数
            // Maximum point counts for the full series and for statistics; they are written for
            // every save.
            node.AddChild(SERIALDATACOUNT, m_nMaxGetSerialRealDataCount);
            node.AddChild(STATDATACOUNT, m_nMaxGetStatRealDataCount);
            #endregion

            #region 保存注释信息
            if (bWordSave)
            {
                // Notes go under a "NotMarks" element, one "NotMark" child per note in list order,
                // each filled by NoteMark.Save; they are written only when bWordSave is true.
                XmlElement nodeNote = node.OwnerDocument.CreateElement("NotMarks");
                XmlElement notMarkNode;
                for (int i = 0; i < m_lstNote.Count; i++)
                {
                    notMarkNode = node.OwnerDocument.CreateElement("NotMark");
                    m_lstNote[i].Save(notMarkNode);
                    nodeNote.AppendChild(notMarkNode);
                }

                node.AppendChild(nodeNote);
            }
            #endregion
        }
        #endregion
    }
}
