/*
 * Holds the settings for exporting recorded data and reports, along with the integer codes for
 * report kinds and export formats, and persists most settings as child elements of an XML node.
 * The constructor fills in defaults, resolves the default export directory under the application
 * base directory, and reads three flags from the hardware config ini file. Save writes one element
 * per persisted setting. Load walks the children of a node, routes each one by element name
 * through SetValue, and then re-checks the export directory, so a saved folder that no longer
 * exists falls back to the base Exports folder. DefaultExportDir and CreateExportDir share state:
 * assigning the former also resets the latter.
 */
namespace Algorithm
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Xml;
    using ObdeVio;

    /// <summary>
    /// Instances are mutable, and Clone returns a shallow copy, so a caller that wants independent
    /// settings has to copy before changing values.
    /// </summary>
    public class ExportParam
    {
        /// <summary>
        /// Folder name that CheckAndSetDefaultExportDir combines with Utility.BaseDir to build the
        /// fallback export directory.
        /// </summary>
        public const string DEFAULT_EXPORTDIR = "Exports";
        /// <summary>
        /// Report kind codes held in ReportType and persisted as a plain integer, so changing the
        /// number of an existing code changes what previously saved settings load as.
        /// </summary>
        public const int REPORT_TYPE_PCB = 0;
        public const int REPORT_TYPE_STRESSCOM = 1;
        public const int REPORT_TYPE_TIMESERIALCOMMON = 2;
        public const int REPORT_TYPE_TIMESERIALALARM = 3;
        public const int REPORT_TYPE_FFT = 4;
        public const int REPORT_TYPE_SRS = 5;
        //"贵州线上报告"
        public const int SYDELIASIGNLE = 6;
        //"贵州串口报告"
        public const int GUIZOUSERIAL = 7;
        ////"贵州历史归档报告"
        public const int SYDELIACYCLE = 8;
        ////"传感器报告"
        public const int SENSORCHECK = 9;
        public const int RainFlow = 10;
        /// <summary>
        /// 全通道报告
        /// </summary>
        public const int AllRun = 11;
        public const int VelsaTro = 12;
        public const int OctaveReport = 13;
        public const int DifferentSamplefreqReport = 14;
        public const int AllRunStat = 15;
        public const int LANLAFENReport = 16;
        public const int RalveRioPenYouQi = 17;
        // 应力计算的导出类型

        public const int EXPORT_EXCEL = 0;

        /// <summary>
        /// EXPORT_EXCEL, EXPORT_MATLAB and EXPORT_TXT take 0, 1 and 2, which matches the numbering
        /// given for OutputType; these export codes reuse the same numbers as the report codes
        /// above, so a value means nothing without knowing which set it belongs to.
        /// </summary>
        public const int EXPORT_MATLAB = 1;

        public const int EXPORT_TXT = 2;

        public const int EXPORT_UFF = 3;

        public const int EXPORT_WORD = 4;

        public const int EXPORT_BMP = 5;

        public const int CYTETRO = 6;

        public const int EXPORT_ACCESS = 7;

        public const int REPORT = 8;

        //"统计面积生成报告"  ‘字典的键
        public const int AREA = 9;

        public const int EXPORT_WAV = 10;

        public const int EXPORT_ASC = 11;

        /// <summary>
        /// 配置文件中的键，默认的导出路径
        /// </summary>
        protected const string DEFAULTEXPORTDIR = "DefaultExportDir";

        /// <summary>
        /// 键，是否保存数据。
        /// </summary>
        protected const string ISSAVEALLDATA = "IsSaveAllData";


        /// <summary>
        /// 是否导出采样相对时间
        /// </summary>
        protected const string ISRELATIVETIME = "IsRelativeTime";

        /// <summary>
        /// 采样GPS时间开关
        /// </summary>
        protected const string ISGPSTIME = "IsGPSTime";


        /// <summary>
        /// 采样计算器时间开关
        /// </summary>
        protected const string ISCOMPUTERTIME = "IsComputerTime";

        /// <summary>
        /// 键，是否导出采样通道号
        /// </summary>
        protected const string ISSAVECHANNELNUMBER = "IsSaveChannelNumber";

        /// <summary>
        /// 键，是否保存采样是否存在噪声。
        /// </summary>
        protected const string ISSAVEDETAIL = "IsSaveDetail";

        /// <summary>
        /// 键，是否保存采样采样频率。
        /// </summary>
        protected const string ISSAVESAMPLEFREQ = "IsSaveSampleFreq";

        /// <summary>
        /// 键，是否保存采样的采样日期。
        /// </summary>
        protected const string ISSAVESAMPLEDATE = "IsSaveSampleDate";

        /// <summary>
        /// 键，表示是否将n通道所有数据保存在一个文件中
        /// </summary>
        protected const string ISSAVEINONEFILE = "IsSaveInOneFile";

        /// <summary>
        /// 是否是右键导出，右键导出按降采样标准输出
        /// </summary>
        protected const string ISFORPOPMENU = "IsForPopMenu";

        /// <summary>
        /// 导出类型，0表示EXCEL，1表示MATLAB，2表示纯TEXT文本
        /// </summary>
        protected const string OUTPUTTYPE = "OutputType";


        //最大值 最小值文件头
        protected const string XML_ISSAVEMAXVALUE = "ISSAVEMAXVALUE";
        /// <summary>
        /// Like every other key, these strings are the element names Save writes and SetValue
        /// matches, so renaming one makes values saved under the old name be ignored on Load.
        /// </summary>
        protected const string XML_ISSAVEMINVALUE = "ISSAVEMINVALUE";
        protected const string XML_ISSAVETOPVALUE = "ISSAVETOPVALUE";
        protected const string XML_ISSAVELOWVALUE = "ISSAVELOWVALUE";

        /// <summary>
        /// Each name must stay identical between its Save block and its case in SetValue, since
        /// Load silently skips any element whose name matches no case.
        /// </summary>
        private const string XML_ISCHOUDIAN = "IsChouDian";
        private const string XML_CHOUDIANCOUNT = "ChouDianCount";
        private const string XML_DIGITALCOUNT = "DigitalCount";
        private const string XML_RUNACTION = "RunAction";
        private const string XML_ISOUTERINTERCEPT = "IsOuterIntercept";
        private const string XML_SAMPLEFREQ = "SampleFreq";
        private const string XML_ISOUTPUTCHOUDIANAVE = "IsOutPutChouDianAve";
        private const string XML_ISSAVEJUNFANG = "IsSaveJunFang";
        private const string XML_ISSAVEPINGJUN = "IsSavePingJun";
        private const string XML_ISSAVEPIANDU = "IsSavePianDu";
        private const string XML_ISSAVEFENGDU = "IsSaveFengDu";
        private const string XML_ISSAVEBIAOZHUN = "IsSaveBiaoZhun";
        private const string XML_ISSAVEFENGFENG = "IsSaveFengFeng";

        /// <summary>
        /// 是否保存时间
        /// </summary>
        private const string XMl_SAVETIME = "SaveTime";
        private const string XML_REPORT_TYPE = "ReportType";
        private const string XML_BLANKLINE = "Blankline";
        private const string XML_LASTMEASURETYPE = "LastMeasureType";
        private const string XML_ISOUTPUTSOURCEDATA = "IsOutPutSourceData";
        private const string XML_ISHORIZIONEXPORT = "IsHorizionExport";
        private const string XML_ISONLYDATA = "IsOnlyData";
        /// <summary>
        /// 保存最大峰值点
        /// </summary>
        private const string XML_ISSAVEPEAKLIST = "IsSavePeakList";
        private const string XML_ISSAVEVALLEYLIST = "IsSaveValleyList";
        private const string XML_ISSAVEMARK = "IsSaveMark";
        private const string XML_SECONDAMPPARAMFILEFOLDER = "SecondAmpParamFileFolder";

        /// <summary>
        /// 默认的导出文件夹
        /// </summary>
        protected string m_DefaultExportDir;

        /// <summary>
        /// Working export directory; it is reset to the default whenever DefaultExportDir is
        /// assigned or CheckAndSetDefaultExportDir runs, and can be changed on its own through
        /// CreateExportDir.
        /// </summary>
        protected string m_CreateExportDir;

        /// <summary>
        /// Raised only by the DefaultExportDir setter, and only when the normalized value differs
        /// from the stored one; the constructor, Load and CheckAndSetDefaultExportDir write the
        /// field directly and never raise it.
        /// </summary>
        public event Action CreateExportDirChanged;

        public string DefaultExportDir
        {
            get { return this.m_DefaultExportDir; }
            set
            {
                // The incoming path goes through SystemGlobalOption.GetDir first, so both the
                // comparison and the stored value use its result rather than the raw value.
                string strValue = SystemGlobalOption.GetDir(value);

                // Assigning the same directory again raises no event.
                if (this.m_DefaultExportDir != strValue)
                {
                    this.m_DefaultExportDir = strValue;

                    // Handlers run before m_CreateExportDir is updated below, so a handler that
                    // reads CreateExportDir still sees the previous working directory.
                    if (CreateExportDirChanged != null)
                    {
                        CreateExportDirChanged();
                    }
                }

                // Runs whether or not the default changed, so any assignment to DefaultExportDir
                // discards a CreateExportDir set earlier.
                this.m_CreateExportDir = strValue;
            }
        }

        public string CreateExportDir
        {
            get { return this.m_CreateExportDir; }
            set
            {
                // Normalized the same way as DefaultExportDir, but this setter leaves the default
                // directory alone and raises no event.
                string strValue = SystemGlobalOption.GetDir(value);
                this.m_CreateExportDir = strValue;
            }
        }

        /// <summary>
        /// 采样时，若前面是增通模式，这里有妙采所有数据还是只保留不降采样数据
        /// </summary>
        public bool IsSaveAllData { get; set; }

        public bool IsRelativeTime { get; set; }

        /// <summary>
        /// 开启GPS时间插入
        /// </summary>
        private bool m_bIsGPSTime;
        public bool IsGPSTime { get { return m_bIsGPSTime; } set { m_bIsGPSTime = value; } }
        /// <summary>
        /// 采样计算器时间开关
        /// </summary>
        public bool IsComputerTime { get; set; }
        /// <summary>
        /// 是否输出采样通道号
        /// </summary>
        public bool IsSaveChannelNumber { get; set; }

        /// <summary>
        /// 采样时是否保存采样噪声
        /// </summary>
        public bool IsSaveDetail { get; set; }

        /// <summary>
        /// 采样时是否保存采样频率
        /// </summary>
        public bool IsSaveSampleFreq { get; set; }

        /// <summary>
        /// 采样时是否保存采用日期
        /// </summary>
        public bool IsSaveSampleDate { get; set; }

        /// <summary>
        /// n通道时，是否将所有通道的数据都保存在一个文件中
        /// </summary>
        public bool IsSaveInOneFile { get; set; }

        /// <summary>
        /// 统计分析数据，有时候可能数据中断，导致数据之间存在空行
        /// </summary>
        public bool IsTrigExistBlankLine { get; set; }

        /// <summary>
        /// 导出的类型，0：EXCEL 1：Matlab 2：Text
        /// </summary>
        public int OutputType { get; set; }

        /// <summary>
        /// 只输出数据
        /// </summary>
        public bool IsOnlyData { get; set; }

        //是否保存最大值
        private bool m_IsSaveMaxValue;
        public bool IsSaveMaxValue { get { return m_IsSaveMaxValue; } set { m_IsSaveMaxValue = value; } }
        //是否保存最小值
        private bool m_IsSaveMinValue;
        public bool IsSaveMinValue { get { return m_IsSaveMinValue; } set { m_IsSaveMinValue = value; } }

        //是否保存最大峰值
        private bool m_IsSaveTopValue;
        public bool IsSaveTopValue { get { return m_IsSaveTopValue; } set { m_IsSaveTopValue = value; } }

        //是否保存最小峰值
        private bool m_IsSaveLowValue;
        public bool IsSaveLowValue { get { return m_IsSaveLowValue; } set { m_IsSaveLowValue = value; } }

        //是否抽点
        private bool m_IsChouDian;
        public bool IsChouDian { get { return m_IsChouDian; } set { m_IsChouDian = value; } }

        //抽点个数
        private int m_ChouDianCount;
        /// <summary>
        /// Defaults to 1000 in the constructor; a saved value that does not parse loads as 0,
        /// because int.TryParse writes 0 on failure.
        /// </summary>
        public int ChouDianCount { get { return m_ChouDianCount; } set { m_ChouDianCount = value; } }

        // 如果是右键导出, 则进行减少数据输出Excel.
        private bool m_IsForPopMenu;
        public bool IsForPopMenu { get { return m_IsForPopMenu; } set { m_IsForPopMenu = value; } }

        //是否输出抽点平均值
        private bool m_IsOutPutChouDianAve;
        public bool IsOutPutChouDianAve { get { return m_IsOutPutChouDianAve; } set { m_IsOutPutChouDianAve = value; } }

        //报告类型
        private int m_ReportType;
        public int ReportType { get { return m_ReportType; } set { m_ReportType = value; } }

        //是否保存均方
        private bool m_IsSaveJunFang;
        public bool IsSaveJunFang { get { return m_IsSaveJunFang; } set { m_IsSaveJunFang = value; } }

        // 是否保存平均.
        private bool m_IsSavePingJun;
        public bool IsSavePingJun { get { return m_IsSavePingJun; } set { m_IsSavePingJun = value; } }

        // 是否保存偏度.
        private bool m_IsSavePianDu;
        public bool IsSavePianDu { get { return m_IsSavePianDu; } set { m_IsSavePianDu = value; } }
        //是否保存峰度
        private bool m_IsSaveFengDu;
        public bool IsSaveFengDu { get { return m_IsSaveFengDu; } set { m_IsSaveFengDu = value; } }

        // 是否保存标准差.
        private bool m_IsSaveBiaoZhun;
        public bool IsSaveBiaoZhun { get { return m_IsSaveBiaoZhun; } set { m_IsSaveBiaoZhun = value; } }

        //是否保存裕度相对裕度
        private bool m_IsSaveFengFeng;
        public bool IsSaveFengFeng { get { return m_IsSaveFengFeng; } set { m_IsSaveFengFeng = value; } }

        //保存几位数字
        private int m_DigitalCount;
        /// <summary>
        /// Defaults to 5 and, like ChouDianCount, becomes 0 if the saved text does not parse.
        /// </summary>
        public int DigitalCount { get { return m_DigitalCount; } set { m_DigitalCount = value; } }

        public bool IsOuterIntercept { get { return m_IsOuterIntercept; } set { m_IsOuterIntercept = value; } }
        private bool m_IsOuterIntercept;
        /// <summary>
        /// Reachable both as this public field and through RunAction, which reads and writes it
        /// directly; persisted as the enum's integer value.
        /// </summary>
        public RunOperator m_RunAction = RunOperator.ReSample;

        public RunOperator RunAction
        {
            get
            {
                return m_RunAction;
            }
            set
            {
                m_RunAction = value;
            }
        }
        /// <summary>
        /// 是否全块导出
        /// </summary>
        public bool IsAllBlock { get; set; }

        /// <summary>
        /// SetValue writes the backing field through bool.TryParse, so this setter is bypassed
        /// during Load.
        /// </summary>
        public bool IsSaveTime { get { return m_IsSaveTime; } set { m_IsSaveTime = value; } }
        private bool m_IsSaveTime;

        /// <summary>
        /// Defaults to 1000; stored with float.ToString and read back with float.TryParse, which
        /// both use the current culture, and text that fails to parse loads as 0.
        /// </summary>
        public float SampleFreq { get { return m_SampleFreq; } set { m_SampleFreq = value; } }

        private float m_SampleFreq;

        /// <summary>
        /// 是否考虑数据块开始结束时间的影响范围（用于报告统计）
        /// </summary>
        public bool m_IsConsiderBlockDataTime = false;

        /// <summary>
        /// This time range (default 0 to 1) and m_IsConsiderBlockDataTime are neither written by
        /// Save nor read by Load, so a freshly loaded object keeps the constructor values.
        /// </summary>
        public double m_BlockDataStartTime = 0;

        public double m_BlockDataEndTime = 1;

        /// <summary>
        /// 导出上次测量类型
        /// </summary>
        public int m_LastMeasureType = -1;

        /// <summary>
        /// 导出源数据
        /// </summary>
        public bool m_IsOutPutSourceData = true;
        /// <summary>
        /// Persisted under IsHorizionExport; a value that is not parsable as a boolean loads as
        /// false.
        /// </summary>
        public bool m_IsHorizionExport = false;

        /// <summary>
        /// 保存最大峰值点
        /// </summary>
        private bool m_IsSavePeakList;
        public bool IsSavePeakList { get { return m_IsSavePeakList; } set { m_IsSavePeakList = value; } }

        /// <summary>
        /// 保存最小峰值点
        /// </summary>
        private bool m_IsSaveValleyList;
        public bool IsSaveValleyList { get { return m_IsSaveValleyList; } set { m_IsSaveValleyList = value; } }

        /// <summary>
        /// CanSplitTime is not persisted and not set in the constructor, so it starts at 0;
        /// IsCanSplitTime is taken from the IsAllCANCombine key of the ini file at construction.
        /// </summary>
        private float m_CanSplitTIme;
        public float CanSplitTime { get { return m_CanSplitTIme; } set { m_CanSplitTIme = value; } }
        private bool m_IsCanSplitTime;
        public bool IsCanSplitTime { get { return m_IsCanSplitTime; } set { m_IsCanSplitTime = value; } }


        // 导出时，是否导出记录中的标记点。
        public bool m_IsSaveMark;


        /// <summary>
        /// Read from the ini file in the constructor, where only the value 1 counts as true; Save
        /// and Load cover neither this field nor IsShowAllTime, IsAllBlock or IsSaveSuperTime.
        /// </summary>
        public bool IsUseRunnameAsExportName;

        /// <summary>
        /// 导出时，是否显示所有通道统计值的时间
        /// </summary>
        public bool IsShowAllTime;

        /// <summary>
        /// 二次放大文件夹
        /// </summary>
        public string SecondAmpParamFileFolder { get; set; }

        /// <summary>
        /// 导出绝对时间时是否按叠加采样(SUPERADD)信息换算；树中没有记载缺省值，这里自定为是
        /// </summary>
        public bool IsSaveSuperTime { get; set; } = true;

        /// <summary>
        /// Fields not assigned here keep their C# defaults or initializers: OutputType starts at 0,
        /// IsSaveAllData and IsOnlyData at false, and IsSaveSuperTime at true.
        /// </summary>
        public ExportParam()
        {
            CommonIniFile objIni;

            m_IsSaveTime = true;
            m_SampleFreq = 1000;

            IsSaveInOneFile = true;
            IsSaveChannelNumber = true;
            IsForPopMenu = false;

            m_DefaultExportDir = "";
            m_ReportType = REPORT_TYPE_PCB;

            m_IsSaveMaxValue = false;
            m_IsSaveMinValue = false;
            IsSaveTopValue = false;
            IsSaveLowValue = false;
            IsChouDian = false;
            IsSavePeakList = false;
            IsSaveValleyList = false;
            m_ChouDianCount = 1000;
            DigitalCount = 5;

            m_RunAction = RunOperator.ReSample;
            IsOuterIntercept = false;
            IsOutPutChouDianAve = false;
            IsAllBlock = true;
            IsSaveTime = true;

            m_IsConsiderBlockDataTime = false;
            m_BlockDataStartTime = 0;
            m_BlockDataEndTime = 1;
            m_LastMeasureType = -1;

            //是否输出全部正常的采样点
            m_IsOutPutSourceData = true;
            m_IsHorizionExport = false;
            m_IsSaveMark = false;

            SecondAmpParamFileFolder = "";

            // Must come after m_DefaultExportDir is set to empty: Directory.Exists fails for the
            // empty path, so the default becomes the base Exports folder and the working directory
            // follows it.
            CheckAndSetDefaultExportDir();
            // The ini file is read on every construction; each key defaults to 0, so a missing key
            // or section reads as false.
            objIni = new CommonIniFile(ValteRio.HardWareCfgPath);
            IsUseRunnameAsExportName = (objIni.ReadInt("SystemParameter", "IsUseRunnameAsExportName", 0) == 1);
            IsShowAllTime = (objIni.ReadInt("SystemParameter", "IsShowAllTime", 0) == 1);
            IsCanSplitTime = (objIni.ReadInt("SystemParameter", "IsAllCANCombine", 0) == 1);
        }

        /// <summary>
        /// 克隆一个对象
        /// </summary>
        /// <returns></returns>
        public ExportParam Clone()
        {
            // MemberwiseClone copies fields one level deep. Value fields and string references are
            // copied, and so is the CreateExportDirChanged delegate field, so the clone notifies
            // the same subscribers as the original.
            return (ExportParam)this.MemberwiseClone();
        }

        /// <summary>
        /// Ensures the base Exports folder exists, replaces a default directory that does not exist
        /// (the empty string included) with that folder, then sets the working directory to the
        /// default.
        /// </summary>
        public void CheckAndSetDefaultExportDir()
        {
            // Any exception, for example from CreateDirectory, is swallowed; the fields then keep
            // whatever values they held when it was thrown, and m_CreateExportDir may be left
            // unchanged.
            try
            {
                // The appended backslash makes the fallback end with a separator, so a base
                // directory BaseDir gives BaseDir\Exports\ as the stored path.
                string strBaseDir = Path.Combine(Utility.BaseDir, DEFAULT_EXPORTDIR) + @"\";
                if (!Directory.Exists(strBaseDir))
                {
                    Directory.CreateDirectory(strBaseDir);
                }

                // An existing folder is kept as it is. The field is written directly rather than
                // through the DefaultExportDir setter, so GetDir is not applied and no event is
                // raised.
                if (!Directory.Exists(m_DefaultExportDir))
                {
                    this.m_DefaultExportDir = strBaseDir;
                }

                this.m_CreateExportDir = this.m_DefaultExportDir;
            }
            catch
            {

            }
        }


        /// <summary>
        /// 保存配置到节点
        /// </summary>
        /// <param name="node">保存的节点</param>
        public void Save(XmlElement node)
        {
            // Appends to node without clearing it first, so saving twice into the same node leaves
            // duplicate elements; Load would then apply them in document order, and the later copy
            // wins.
            XmlElement e = null;
            e = node.OwnerDocument.CreateElement(DEFAULTEXPORTDIR);
            e.InnerText = m_DefaultExportDir;
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISSAVEALLDATA);
            // bool.ToString writes True or False, which bool.TryParse accepts case-insensitively
            // when reading back.
            e.InnerText = IsSaveAllData.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISRELATIVETIME);
            e.InnerText = IsRelativeTime.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISGPSTIME);
            e.InnerText = IsGPSTime.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISCOMPUTERTIME);
            e.InnerText = IsComputerTime.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISSAVECHANNELNUMBER);
            e.InnerText = IsSaveChannelNumber.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISSAVEDETAIL);
            e.InnerText = IsSaveDetail.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISSAVESAMPLEFREQ);
            e.InnerText = IsSaveSampleFreq.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISSAVESAMPLEDATE);
            e.InnerText = IsSaveSampleDate.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISSAVEINONEFILE);
            e.InnerText = IsSaveInOneFile.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(OUTPUTTYPE);
            e.InnerText = OutputType.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEMAXVALUE);
            e.InnerText = IsSaveMaxValue.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEMINVALUE);
            e.InnerText = IsSaveMinValue.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVETOPVALUE);
            e.InnerText = IsSaveTopValue.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVELOWVALUE);
            e.InnerText = IsSaveLowValue.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISCHOUDIAN);
            e.InnerText = IsChouDian.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_CHOUDIANCOUNT);
            e.InnerText = ChouDianCount.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_DIGITALCOUNT);
            e.InnerText = DigitalCount.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(ISFORPOPMENU);
            e.InnerText = IsForPopMenu.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_RUNACTION);
            // The enum is stored as its integer, so reordering or renumbering RunOperator members
            // changes what existing settings load as.
            e.InnerText = ((int)m_RunAction).ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISOUTERINTERCEPT);
            e.InnerText = IsOuterIntercept.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_SAMPLEFREQ);
            // Written with the current culture's decimal separator, which float.TryParse in
            // SetValue expects when reading back.
            e.InnerText = SampleFreq.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISOUTPUTCHOUDIANAVE);
            e.InnerText = IsOutPutChouDianAve.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEJUNFANG);
            e.InnerText = IsSaveJunFang.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEPINGJUN);
            e.InnerText = IsSavePingJun.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEPIANDU);
            e.InnerText = IsSavePianDu.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEFENGDU);
            e.InnerText = IsSaveFengDu.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEBIAOZHUN);
            e.InnerText = IsSaveBiaoZhun.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEFENGFENG);
            e.InnerText = IsSaveFengFeng.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XMl_SAVETIME);
            e.InnerText = IsSaveTime.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_REPORT_TYPE);
            // The numeric report code, one of the REPORT_TYPE or other report constants above.
            e.InnerText = m_ReportType.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_BLANKLINE);
            e.InnerText = IsTrigExistBlankLine.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_LASTMEASURETYPE);
            // Starts at -1 from the constructor and is saved as that number until another value is
            // assigned.
            e.InnerText = this.m_LastMeasureType.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISOUTPUTSOURCEDATA);
            e.InnerText = this.m_IsOutPutSourceData.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISHORIZIONEXPORT);
            e.InnerText = m_IsHorizionExport.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISONLYDATA);
            e.InnerText = IsOnlyData.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEPEAKLIST);
            e.InnerText = IsSavePeakList.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEVALLEYLIST);
            e.InnerText = IsSaveValleyList.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_ISSAVEMARK);
            e.InnerText = this.m_IsSaveMark.ToString();
            node.AppendChild(e);

            e = node.OwnerDocument.CreateElement(XML_SECONDAMPPARAMFILEFOLDER);
            e.InnerText = this.SecondAmpParamFileFolder.ToString();
            node.AppendChild(e);
        }


        /// <summary>
        /// 从节点加载配置
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            // Each child is passed to SetValue in document order. Elements with unknown names are
            // skipped, and settings with no element keep their current values.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

            // Runs after all children are applied so that a loaded DefaultExportDir is checked: a
            // folder that no longer exists is replaced by the base Exports folder, and
            // CreateExportDir is reset to the result.
            CheckAndSetDefaultExportDir();
        }

        /// <summary>
        /// Maps one element name to its setting. Cases that pass a field as the out argument of
        /// bool.TryParse, int.TryParse or float.TryParse overwrite that field with false or 0 when
        /// the text does not parse, rather than keeping the previous value; the other cases convert
        /// through ExtFun.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            bool value = false;
            switch (strName)
            {
                case ISSAVEALLDATA:
                    IsSaveAllData = ObdeVio.ExtFun.ToBool(strValue);
                    break;
                case ISRELATIVETIME:
                    IsRelativeTime = ObdeVio.ExtFun.ToBool(strValue);
                    break;
                case ISGPSTIME:
                    IsGPSTime = ObdeVio.ExtFun.ToBool(strValue);
                    break;
                case ISCOMPUTERTIME:
                    IsComputerTime = ObdeVio.ExtFun.ToBool(strValue);
                    break;
                case ISSAVECHANNELNUMBER:
                    IsSaveChannelNumber = ObdeVio.ExtFun.ToBool(strValue);
                    break;
                case ISSAVEDETAIL:
                    IsSaveDetail = ObdeVio.ExtFun.ToBool(strValue);
                    break;
                case ISSAVESAMPLEFREQ:
                    IsSaveSampleFreq = ExtFun.ToBool(strValue);
                    break;
                case ISSAVESAMPLEDATE:
                    IsSaveSampleDate = ExtFun.ToBool(strValue);
                    break;
                case ISSAVEINONEFILE:
                    IsSaveInOneFile = ExtFun.ToBool(strValue);
                    break;
                case ISFORPOPMENU:
                    IsForPopMenu = ExtFun.ToBool(strValue);
                    break;
                case DEFAULTEXPORTDIR:
                    // Written straight to the field, bypassing the DefaultExportDir setter, so
                    // neither GetDir nor the change event applies here; the
                    // CheckAndSetDefaultExportDir call at the end of Load still validates the
                    // folder.
                    m_DefaultExportDir = strValue;
                    break;
                case OUTPUTTYPE:
                    OutputType = ExtFun.ToInt(strValue);
                    break;
                case XMl_SAVETIME:
                    // True or true gives true, while text such as 1 or an empty element gives
                    // false.
                    bool.TryParse(strValue, out m_IsSaveTime);
                    break;
                case XML_REPORT_TYPE:
                    int.TryParse(strValue, out m_ReportType);
                    break;
                case XML_BLANKLINE:
                    // A property cannot be passed as an out argument, so the result goes through
                    // this local before being assigned to IsTrigExistBlankLine.
                    bool.TryParse(strValue, out value);
                    IsTrigExistBlankLine = value;
                    break;
                case XML_ISSAVEMAXVALUE:
                    bool.TryParse(strValue, out m_IsSaveMaxValue);
                    break;
                case XML_ISSAVEMINVALUE:
                    bool.TryParse(strValue, out m_IsSaveMinValue);
                    break;
                case XML_ISSAVETOPVALUE:
                    bool.TryParse(strValue, out m_IsSaveTopValue);
                    break;
                case XML_ISSAVELOWVALUE:
                    bool.TryParse(strValue, out m_IsSaveLowValue);
                    break;
                case XML_ISSAVEPEAKLIST:
                    bool.TryParse(strValue, out m_IsSavePeakList);
                    break;
                case XML_ISSAVEVALLEYLIST:
                    bool.TryParse(strValue, out m_IsSaveValleyList);
                    break;
                case XML_ISCHOUDIAN:
                    bool.TryParse(strValue, out m_IsChouDian);
                    break;
                case XML_CHOUDIANCOUNT:
                    // An element holding text such as abc sets the count to 0, not back to the
                    // constructor default of 1000.
                    int.TryParse(strValue, out m_ChouDianCount);
                    break;
                case XML_ISONLYDATA:
                    IsOnlyData = ExtFun.ToBool(strValue);
                    break;
                case XML_DIGITALCOUNT:
                    int.TryParse(strValue, out m_DigitalCount);
                    break;
                case XML_RUNACTION:
                    // TryParse produces an int, so a local is needed before the cast. A failed
                    // parse leaves 0 and gives (RunOperator)0, and an integer with no matching
                    // member is cast without any check.
                    var runName = 0;
                    int.TryParse(strValue, out runName);
                    m_RunAction = (RunOperator)runName;
                    break;
                case XML_ISOUTERINTERCEPT:
                    bool.TryParse(strValue, out m_IsOuterIntercept);
                    break;
                case XML_SAMPLEFREQ:
                    // A value saved under a culture with a different decimal separator may fail
                    // here and set the frequency to 0.
                    float.TryParse(strValue, out m_SampleFreq);
                    break;
                case XML_ISOUTPUTCHOUDIANAVE:
                    bool.TryParse(strValue, out m_IsOutPutChouDianAve);
                    break;
                case XML_ISSAVEJUNFANG:
                    bool.TryParse(strValue, out m_IsSaveJunFang);
                    break;
                case XML_ISSAVEPINGJUN:
                    bool.TryParse(strValue, out m_IsSavePingJun);
                    break;
                case XML_ISSAVEPIANDU:
                    bool.TryParse(strValue, out m_IsSavePianDu);
                    break;
                case XML_ISSAVEFENGDU:
                    bool.TryParse(strValue, out m_IsSaveFengDu);
                    break;
                case XML_ISSAVEBIAOZHUN:
                    bool.TryParse(strValue, out m_IsSaveBiaoZhun);
                    break;
                case XML_ISSAVEFENGFENG:
                    bool.TryParse(strValue, out m_IsSaveFengFeng);
                    break;
                case XML_LASTMEASURETYPE:
                    // A failed parse replaces the default of -1 with 0.
                    int.TryParse(strValue, out m_LastMeasureType);
                    break;
                case XML_ISHORIZIONEXPORT:
                    bool.TryParse(strValue, out m_IsHorizionExport);
                    break;
                case XML_ISOUTPUTSOURCEDATA:
                    bool.TryParse(strValue, out m_IsOutPutSourceData);
                    break;
                case XML_ISSAVEMARK:
                    bool.TryParse(strValue, out m_IsSaveMark);
                    break;
                case XML_SECONDAMPPARAMFILEFOLDER:
                    // Stored as given, so an empty element yields an empty string.
                    SecondAmpParamFileFolder = strValue;
                    break;

            }
        }
    }
}
