/*
 * Holds the per-channel description of an acquired signal and moves it to and from XML. This
 * covers the channel's identity in the acquisition device, its sampling settings, scaling
 * coefficients, display range and color, modal and alarm parameters, and a list of note marks.
 * SaveSignalAttri writes name, type and serial number as attributes and the rest as child
 * elements, skipping many fields that sit at their constructor defaults. LoadSignalAttri reads the
 * attributes back and hands each child element to SetValue, which parses it by element name into
 * the matching field. Elements that were skipped on save are not visited on load, so the
 * constructor defaults and the save-time skip rules must stay in step. Clone and CopyData
 * duplicate an instance under a fresh serial number, and the note-mark methods edit the same list
 * that SaveSignalAttri writes and GetNoteMark returns.
 */
using System.Collections.Generic;
using System.Xml;
using System;

namespace Algorithm
{
    /// <summary>
    /// 通道属性
    /// </summary>
    public class SignalAttri
    {
        /// <summary>
        /// NTP时间：设备时间
        /// </summary>
        public const int MEASURE_TYPE_NTP_MACTIME = 56;
        /// <summary>
        /// NTP时间：参考时间
        /// </summary>
        public const int MEASURE_TYPE_NTP_REFTIME = 57;
        /// <summary>
        /// NTP微秒时间：设备
        /// </summary>
        public const int MEASURE_TYPE_NTP_MAC_MICROTIME = 58;
        /// <summary>
        /// NTP微秒时间：参考
        /// </summary>
        public const int MEASURE_TYPE_NTP_REF_MICROTIME = 59;

        /// <summary>
        /// 通道组号范围，配合数采通道组1~500
        /// </summary>
        public const int MAX_GROUPID = 500;
        /// <summary>
        /// 样本模式-实时
        /// </summary>
        public const int SAMPLE_MODE_INSTANT = 1;
        /// <summary>
        /// 样本模式-连续
        /// </summary>
        public const int SAMPLE_MODE_CONTINUAL = 2;
        /// <summary>
        /// 样本模式-触发连续
        /// </summary>
        public const int SAMPLE_MODE_TRIGCONTINUAL = 3;

        /// <summary>
        /// 状态-正常
        /// </summary>
        public const int SIGNAL_STATUS_ON = 0;
        /// <summary>
        /// 离线
        /// </summary>
        public const int SIGNAL_STATUS_OFFLINE = 1;
        /// <summary>
        /// 状态-关闭
        /// </summary>
        public const int SIGNAL_STATUS_OFF = 2;

        /// <summary>
        /// 通道数据是否有效-数据可用
        /// </summary>
        public const int SIGNAL_VALID_NORMAL = 0;
        /// <summary>
        /// 通道数据是否有效-应变折回
        /// </summary>
        public const int SIGNAL_VALID_CIRCLE = 1;
        /// <summary>
        /// 通道数据是否有效-信号丢失
        /// </summary>
        public const int SIGNAL_VALID_LOSTINPUT = 2;
        /// <summary>
        /// 通道数据是否有效-信号有错误
        /// </summary>
        public const int SIGNAL_VALID_ERROR = 3;

        /// <summary>
        /// 显示信号名称
        /// </summary>
        public const string SIGNALNAME = "SignalName";
        /// <summary>
        /// 显示信号类型
        /// </summary>
        public const string SIGNALTYPE = "SignalType";
        /// <summary>
        /// 显示信号序列号
        /// </summary>
        public const string SIGNALSERIALNUMBER = "SerialNumber";
        /// <summary>
        /// 设备IP
        /// </summary>
        public const string MACHINEIP = "MachineIP";
        /// <summary>
        /// 伴随
        /// </summary>
        public const string XML_ASSICATE = "AssicateInstr";
        /// <summary>
        /// 通道分辨率，采样精度，4KHz~U12~375Hz~3125Hz~12200Hz~61
        /// </summary>
        public const string XML_SAMPLERATE = "SampleRate";
        /// <summary>
        /// 备注
        /// </summary>
        public const string TAG = "Tag";
        /// <summary>
        /// 自动设置刻度线
        /// </summary>
        public const string AUTOGETSCALE = "AutoGetScale";
        /// <summary>
        /// 通道显示的坐标最大值
        /// </summary>
        public const string MAXSCALEVALUE = "MaxScaleValue";
        /// <summary>
        /// 通道显示的坐标最小值
        /// </summary>
        public const string MINSCALEVALUE = "MinScaleValue";
        /// <summary>
        /// 通道显示的颜色
        /// </summary>
        public const string COLOR = "Color";
        /// <summary>
        /// 设备中的组号，从1开始，1~500
        /// </summary>
        public const string GROUPCHANNELID = "GroupChannelID";
        /// <summary>
        /// 机箱ID
        /// </summary>
        public const string MACCELLID = "MacCellID";
        /// <summary>
        /// 通道计数，重新计数，从0开始
        /// </summary>
        public const string CHNID = "ChannelID";
        /// <summary>
        /// 单位
        /// </summary>
        public const string UNIT = "Unit";

        /// <summary>
        /// 测量类型
        /// </summary>
        protected const string MEASURETYPE = "MeasureType";
        /// <summary>
        /// 测量器类型，数采Driver专用
        /// </summary>
        protected const string METERAGETYPE = "MeterageType";
        /// <summary>
        /// 版本
        /// </summary>
        protected const string VERSION = "Version";
        /// <summary>
        /// 通道的显示形式，参见 ConstDefine
        /// </summary>
        protected const string SHOWTYPE = "ShowType";
        /// <summary>
        /// 通道的数据是否为实时数据
        /// </summary>
        protected const string REALTIME = "RealTime";
        /// <summary>
        /// 通道是否为内部信号
        /// </summary>
        protected const string INSIDE = "Inside";
        /// <summary>
        /// 通道测量状态
        /// </summary>
        protected const string STATUS = "Status";
        /// <summary>
        /// 通道数据是否保存
        /// </summary>
        protected const string STOREDATA = "StoreData";
        /// <summary>
        /// 通道数据有效性
        /// </summary>
        protected const string VALID = "Valid";
        /// <summary>
        /// 索引
        /// </summary>
        protected const string INDEX = "Index";
        /// <summary>
        /// 文件路径
        /// </summary>
        protected const string FILEPATH = "FilePath";
        /// <summary>
        /// 分析块长度
        /// </summary>
        protected const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        /// <summary>
        /// 重叠率
        /// </summary>
        protected const string OVERLAP = "Overlap";
        /// <summary>
        /// 采样块长度
        /// </summary>
        protected const string SAMPLEBLOCKSIZE = "SampleBlockSize";
        /// <summary>
        /// 采样频率
        /// </summary>
        protected const string SAMPLEFREQ = "SampleFrequency";
        /// <summary>
        /// 采样模式
        /// </summary>
        protected const string SAMPLEMODE = "SampleMode";
        /// <summary>
        /// 触发模式
        /// </summary>
        protected const string TRIGMODE = "TrigMode";
        /// <summary>
        /// 采样开始时间
        /// </summary>
        protected const string SAMPLETIME = "SampleStartTime";
        /// <summary>
        /// 采样数据总长度
        /// </summary>
        protected const string TOTALDATACOUNT = "TotoalDataCount";
        /// <summary>
        /// 线性比例系数
        /// </summary>
        protected const string CORRECTION = "Correction";
        /// <summary>
        /// 线性比例系数的系数a
        /// </summary>
        protected const string ACOIEF = "ACoief";
        /// <summary>
        /// 线性比例系数的系数b
        /// </summary>
        protected const string BCOIEF = "OffsetCoief";
        /// <summary>
        /// 是否有负延时
        /// </summary>
        protected const string NEGATIVEDELAY = "Positive";
        /// <summary>
        /// 负延时的深度
        /// </summary>
        protected const string DELAYDEPTH = "DelayDepth";
        /// <summary>
        /// 机箱ID
        /// </summary>
        protected const string MACHINEID = "MachineID";
        /// <summary>
        /// 设备中的通道ID(设备的总通道ID)
        /// </summary>
        protected const string MACCHNID = "MacChnID";
        /// <summary>
        /// 通道使用状态
        /// </summary>
        protected const string SIGNAL_USE = "UseStatus";
        /// <summary>
        /// ClockMode,内外时钟标志,
        /// </summary>
        protected const string CLOCK_MODE = "ClockMode";
        /// <summary>
        /// Version5916B中的标志
        /// </summary>
        protected const string NEWVERSION5916B = "NewVersion5916B";
        /// <summary>
        /// 采集设备型号
        /// </summary>
        protected const string XML_INSTRUTYPE = "InstrumentType";
        /// <summary>
        /// 采集设备接口类型, e.g 以太网PCIE
        /// </summary>
        protected const string XML_INTERFACETYPE = "InterfaceType";

        /// <summary>
        /// togle keyphase显隐
        /// </summary>
        public static bool g_bRenneliaKeyPhaseHide   = true;
        /// <summary>
        /// 是否保存触发事件
        /// </summary>
        public static bool g_bSaveTrigEvent = true;
        /// <summary>
        /// 名字
        /// </summary>
        private string m_SignalName;
        /// <summary>
        /// 通道类型
        /// </summary>
        public int m_SignalType = 0;
        /// <summary>
        /// 通道序列号，创建的时候生成
        /// </summary>
        public string m_SerialNumber;
        /// <summary>
        /// 是否具有实时属性
        /// </summary>
        public bool m_IsRealTime;
        /// <summary>
        /// 是否为内部通道
        /// </summary>
        public bool m_IsInside;
        /// <summary>
        /// 通道是否在线
        /// </summary>
        public bool m_IsSignalUse;
        /// <summary>
        /// 通道状态
        /// </summary>
        public byte m_Status;
        /// <summary>
        /// 通道是否保存数据
        /// </summary>
        public bool m_IsStoreData;
        /// <summary>
        /// 业务板通道数据有效性
        /// </summary>
        public byte m_StateValid = SignalAttri.SIGNAL_VALID_ERROR;
        /// <summary>
        /// 通道数据文件路径
        /// </summary>
        public string m_Path = "";
        /// <summary>
        /// 采集设备型号
        /// </summary>
        public ushort m_nInstrumentType;
        /// <summary>
        /// 采集设备接口类型
        /// </summary>
        public byte m_nInterfaceType = 0;
        /// <summary>
        /// 测量类型
        /// </summary>
        public UInt16 m_MeasureType;
        /// <summary>
        /// 测量器类型，数采Driver专属标志
        /// </summary>
        public UInt16 m_MeterageType;

        /// <summary>
        /// 采集设备IP，新框架需求，伴随设备应该有自己的IP地址等信息，类似于文件路径
        /// </summary>
        public string m_MachineIP;
        /// <summary>
        /// 采集设备通道组和通道信息
        /// </summary>
        public int m_nChannelGroupID;
        /// <summary>
        /// 关联的通道组数据库ID，由InitSignal从源信号复制
        /// </summary>
        public int m_LinkGroupDBID;

        /// <summary>
        /// 采集设备ID，根据xml进行重建用
        /// </summary>
        public int m_MachineID;
        /// <summary>
        /// 通道ID，在组内的通道id
        /// </summary>
        public UInt16 m_nChnID;
        /// <summary>
        /// 通道ID，在整个设备内的绝对id
        /// </summary>
        public UInt16 m_MacChnID;
        /// <summary>
        /// 采集设备机箱ID
        /// </summary>
        public byte m_MacCellID;

        /// <summary>
        /// 是否为伴随设备
        /// </summary>
        public bool m_IsAssicate = true;
        /// <summary>
        /// 给显示计算中频调置用的
        /// </summary>
        public bool m_IsSetMaxScreenSize;
        /// <summary>
        /// 通道显示窗口最大长度，单位像素。
        /// </summary>
        public int m_MaxScreenSize;
        /// <summary>
        /// 分析块长度，5937B这类伴随设备无效。
        /// </summary>
        public int m_AnalysisBlockSize;
        /// <summary>
        /// 采样块长度，注意和分析块进行区分。
        /// </summary>
        public int m_SampleBlockSize;
        /// <summary>
        /// 采样频率
        /// </summary>
        protected float m_SampleFrequency;
        /// <summary>
        /// 采样精度
        /// </summary>
        public int m_SampleRate;

        /// <summary>
        /// 是否更换了5916B版本的Driver
        /// </summary>
        public bool m_bDisNewVersion;
        /// <summary>
        /// 通道的采样模式，实时，触发，连续
        /// </summary>
        public byte m_SampleMode;
        /// <summary>
        /// 通道的触发模式
        /// </summary>
        public byte m_TrigMode;
        /// <summary>
        /// 负延时标志
        /// </summary>
        public bool m_IsPositive;
        /// <summary>
        /// 负延时深度
        /// </summary>
        public int m_DelayDepth;
        /// <summary>
        /// 内外时钟切换
        /// </summary>
        public byte m_ClockMode = 0;
        /// <summary>
        /// 采样开始时间
        /// </summary>
        public Int64 m_SampleStartTime;
        /// <summary>
        /// 采样点个数，应该和分析块进行对应，填写8192/16384这类数据
        /// </summary>
        public Int64 m_TotalDataCount;
        /// <summary>
        /// 线性比例系数
        /// </summary>
        public float m_ACoief;

        /// <summary>
        /// 偏移量系数，curdata*m_ACoief + m_OffsetCoief
        /// </summary>
        public float m_OffsetCoief;
        /// <summary>
        /// 是否返回绝对时间数据
        /// </summary>
        public bool m_IsRebackData = true;
        /// <summary>
        /// 最小连续的数据长度，每采集这么一段数据之后会返回曲线
        /// </summary>
        public int m_MinContinueDataCount;
        /// <summary>
        /// 单位
        /// </summary>
        public string m_DataUnit = "";
        /// <summary>
        /// 通道的X轴单位
        /// </summary>
        public string m_XUnit;
        /// <summary>
        /// 通道显示的备注，可手动指定。
        /// </summary>
        public string m_Tag;
        /// <summary>
        /// 自动调整刻度线
        /// </summary>
        public bool m_IsAutoGetScale;
        /// <summary>
        /// 显示坐标范围
        /// </summary>
        public double m_MaxScaleValue;
        /// <summary>
        /// 显示坐标范围
        /// </summary>
        public double m_MinScaleValue;
        /// <summary>
        /// 通道显示颜色
        /// </summary>
        public int m_Color;
        /// <summary>
        /// 模态分析相关参数。
        /// </summary>
        public ModalParam m_ModalParam;
        /// <summary>
        /// 报警参数
        /// </summary>
        public AlarmParam m_AlarmParam;

        /// <summary>
        /// 数据模式
        /// </summary>
        public bool m_bSetReadType;

        /// <summary>
        /// 设置数据是否返回到缓存
        /// </summary>
        public bool m_bReadFromBuffer;

        /// <summary>
        /// 打点信息
        /// </summary>
        protected List<NoteMark> m_lstNote;

        /// <summary>
        /// 是否刚刚重新计算过数据文件，电风扇修复不同模态下频率相同问题引入。
        /// </summary>
        public bool m_IsReCalData = false;

        // 混淆器生成的初始化辅助方法（原程序集中缺失，AnalysisMath 的 StatAttri 调用），这里不做任何事
        protected void StartTimeMode() { }

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public SignalAttri()
        {
            // The name starts as an empty string rather than null, so GetSignalName and the name
            // attribute written by SaveSignalAttri always have a string.
            m_SignalName = "";
            // Each instance gets its own GUID as serial number. LoadSignalAttri replaces it with
            // the stored one, and Clone and CopyData replace it again with a new one, so a copy
            // carries a different serial number from its source.
            m_SerialNumber = Guid.NewGuid().ToString();

            //基本属性
            m_IsRealTime = false;
            m_IsInside = false;
            // StoreData, SignalUse and Assicate default to true, and SaveSignalAttri writes each
            // of them only when it is false. A file loaded into a new instance therefore gets true
            // back for any of them that was not written.
            m_IsStoreData = true;
            m_IsSignalUse = true;
            m_MachineIP = "";
            m_Path = "";
            // Group id 0 lies outside the 1~500 range described by MAX_GROUPID.
            m_nChannelGroupID = 0;
            m_IsAssicate = true;

            //显示
            m_SampleFrequency = 1000;
            // With frequency 1000 and rate divisor 1, GetSampleFreq returns 1000 / 1 = 1000 until
            // either value changes.
            m_SampleRate = 1;
            // Both block sizes default to 1024, the same value SaveSignalAttri treats as default
            // and leaves out of the XML; changing the default here needs the matching change
            // there.
            m_AnalysisBlockSize = 1024;
            m_SampleBlockSize = 1024;

            //时间
            m_SampleBlockSize = 1024;
            // Offset 0 together with the coefficient 1 set further down makes the scaling
            // curdata*m_ACoief + m_OffsetCoief leave values unchanged, e.g. 3.5*1+0 = 3.5.
            m_OffsetCoief = 0;

            //通道处理
            m_IsRebackData = true;
            m_MinContinueDataCount = 1024;

            //单位
            m_DataUnit = "";
            // The data unit starts empty, so GetUnit returns an empty string and SaveSignalAttri
            // omits the Unit element. The X axis unit defaults to seconds.
            m_XUnit = "s";

            // An empty tag is likewise not written by SaveSignalAttri.
            m_Tag = "";

            m_IsReCalData = false;

            //坐标
            m_IsAutoGetScale = true;

            // The initial display range is symmetric, -5000 to 5000. SaveSignalAttri writes both
            // values unconditionally, so a loaded file always replaces them.
            m_MaxScaleValue = 5000;
            m_MinScaleValue = -5000;

            // -1 falls outside the fixed palette for ids 0 to 16, so every new instance gets a
            // random color from GetRandomColor. A loaded Color element later replaces it.
            m_Color = SignalAttri.GetDefaultColor(-1);
            // The note list must exist before LoadSignalAttri runs, because SetValue appends
            // loaded marks to it instead of creating a new list.
            m_lstNote = new List<NoteMark>();

            //数据源
            m_bSetReadType = false;
            m_bReadFromBuffer = true;

            // Clock mode 0, the continuous sample mode and the on status are exactly the values
            // SaveSignalAttri skips, so a freshly built instance writes none of these three
            // elements.
            m_ClockMode = 0;
            m_SampleMode = SAMPLE_MODE_CONTINUAL;
            m_Status = SIGNAL_STATUS_ON;
            // Validity starts in the error state. SetValue ignores the Valid element and
            // SaveSignalAttri does not write it, so loading from XML does not change this value.
            m_StateValid = SignalAttri.SIGNAL_VALID_ERROR;
            m_SampleRate = 1;
            // A coefficient of 1 scales raw data by one unless a file supplies ACoief.
            m_ACoief = 1;

            // Modal and alarm parameters are created here because SaveSignalAttri, SetValue,
            // Clone, CopyData and IsRefSignal all dereference them without a null check.
            m_ModalParam = new ModalParam();
            m_AlarmParam = new AlarmParam();
        }

        /// <summary>
        /// 获取X轴单位
        /// </summary>
        /// <returns></returns>
        public string GetUnit()
        {
            // Turns the caret form of a square into the superscript character, e.g. "m/s^2"
            // becomes "m/s²". This check runs first and returns, so a unit already written with ^2
            // never reaches the s2 rule below.
            if (m_DataUnit.Contains("^2"))
            {
                return m_DataUnit.Replace("^2", "²");
            }

            // Handles a unit written without a caret: "m/s2" becomes "m/s^2" and then "m/s²". Any
            // other occurrence of the letters s2 in the unit is rewritten the same way.
            if (m_DataUnit.Contains("s2"))
            {
                return m_DataUnit.Replace("s2", "^2").Replace("^2", "²");
            }

            // Units matching neither pattern, including the empty default, come back unchanged.
            return m_DataUnit;
        }
        /// <summary>
        /// 得到采样频率
        /// </summary>
        /// <returns></returns>
        public float GetSampleFreq()
        {
            // A zero or negative divisor would mean dividing by zero or producing a negative
            // frequency, so the hardware frequency is returned as is; e.g. rate 0 with 1000 Hz
            // gives 1000.
            if (m_SampleRate <= 0)
            {
                return m_SampleFrequency;
            }

            // The effective frequency is the hardware frequency divided by the rate divisor, e.g.
            // 12800 / 4 = 3200; GetHardSampleFreq returns the undivided value.
            return m_SampleFrequency/m_SampleRate;
        }

        /// <summary>
        /// 判断当前信号是否与目标信号相同(MachineIP，MachineID，MacChnID，MacCellID相同)
        /// </summary>
        /// <param name="attri"></param>
        /// <returns></returns>
        public bool IsSameChnDes(SignalAttri attri)
        {
            // A channel's identity here is the combination of IP, cell id, machine id and absolute
            // channel id. Group id and in-group channel id are not compared. The IP strings are
            // compared ordinally and case-sensitively, and a null argument throws
            // NullReferenceException at this first access.
            if (attri.m_MachineIP != this.m_MachineIP)
            {
                return false;
            }

            if (attri.m_MacCellID != this.m_MacCellID)
            {
                return false;
            }

            if (attri.m_MachineID != this.m_MachineID)
            {
                return false;
            }

            if (attri.m_MacChnID != this.m_MacChnID)
            {
                return false;
            }

            // Reached only when all four identifying fields match.
            return true;
        }

        /// <summary>
        /// 获取原始采样频率，内外时钟按照同一通道资源规划不影响
        /// </summary>
        /// <returns></returns>
        public float GetHardSampleFreq()
        {
            // Returns the stored frequency without dividing by m_SampleRate, e.g. 12800 even when
            // the divisor is 4.
            return m_SampleFrequency;
        }

        /// <summary>
        /// && 设置采样频率
        /// </summary>
        /// <param name="sampleFreq"></param>
        public void SetSampleFreq(float sampleFreq)
        {
            if (m_SampleFrequency != sampleFreq)
            {
                m_SampleFrequency = sampleFreq;
            }
        }

        /// <summary>
        /// 得到信号名
        /// </summary>
        /// <returns></returns>
        public string GetSignalName()
        {
            return m_SignalName;
        }

        /// <summary>
        /// 设置信号名字
        /// </summary>
        /// <param name="signalName"></param>
        public void SetSignalName(string signalName)
        {
            m_SignalName = signalName;
        }

        /// <summary>
        /// 载入通道属性
        /// </summary>
        /// <param name="node"></param>
        public virtual void LoadSignalAttri(XmlNode node)
        {
            XmlNode qXmlNode;

            // Name and serial number are read from attributes, not child elements. If either
            // attribute is missing, the current value is kept, such as the constructor's GUID.
            qXmlNode = node.Attributes.GetNamedItem(SIGNALNAME);
            if (qXmlNode != null)
            {
                m_SignalName = qXmlNode.Value;
            }

            qXmlNode = node.Attributes.GetNamedItem(SIGNALSERIALNUMBER);
            if (qXmlNode != null)
            {
                m_SerialNumber = qXmlNode.Value;
            }

            // Every child element is offered to SetValue under its tag name. Its bool result is
            // not used, so unknown elements are skipped, and fields whose elements are absent keep
            // the values they already hold.
            for (int i = 0;i<node.ChildNodes.Count;i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }            
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodeName"></param>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        protected bool SetValue(XmlNode node, string nodeName, string nodeValue)
        {
            // Each case parses one known element into its field. TryParse sets its out value to
            // zero or false when the text does not parse, so a malformed entry overwrites the
            // field rather than leaving it unchanged.
            switch (nodeName)
            {
                case CHNID:
                    ushort.TryParse(nodeValue, out m_nChnID);
                    break;
                case XML_INSTRUTYPE:
                    ushort.TryParse(nodeValue, out m_nInstrumentType);
                    break;
                case XML_INTERFACETYPE:
                    byte.TryParse(nodeValue, out m_nInterfaceType);
                    break;
                case GROUPCHANNELID:
                    // The group id is stored as read; the 1~500 range of MAX_GROUPID is not
                    // checked here.
                    int.TryParse(nodeValue, out m_nChannelGroupID);
                    break;
                case NEWVERSION5916B:
                    // Only the exact integer 1 sets the flag. 0, any other number and unparsable
                    // text all clear it.
                    int actualValue = 0;
                    int.TryParse(nodeValue, out actualValue);
                    m_bDisNewVersion = actualValue == 1 ? true: false;
                    break;
                // Note marks are appended to the existing list, so loading the same node twice
                // into one instance leaves each mark in the list twice.
                case "NotMarks":
                    // Only direct NotMark children of this element are selected, and each becomes
                    // a new NoteMark filled by its own Load.
                    XmlNodeList xl = node.SelectNodes("NotMark");
                    foreach (XmlNode xNode in xl)
                    {
                        var note = new NoteMark();
                        note.Load(xNode);
                        m_lstNote.Add(note);
                    }
                    break;
                case CLOCK_MODE:
                    byte.TryParse(nodeValue, out m_ClockMode);
                    break;
                case FILEPATH:
                    m_Path = nodeValue;
                    break;
                case XML_SAMPLERATE:
                    // This is the divisor used by GetSampleFreq; a parsed value of 0 or less makes
                    // that method return the hardware frequency.
                    int.TryParse(nodeValue, out m_SampleRate);
                    break;
                // This flag and UseStatus are stored as the text of a bool, e.g. "False" from
                // SaveSignalAttri, which bool.TryParse reads without regard to case. The other
                // flags in this switch are stored as 0/1 integers, so keep each element's format
                // matched between save and load.
                case XML_ASSICATE:
                    bool.TryParse(nodeValue, out m_IsAssicate);
                    break;
                case MACHINEIP:
                    m_MachineIP = nodeValue;
                    break;
                case SIGNAL_USE:
                    bool.TryParse(nodeValue, out m_IsSignalUse);
                    break;
                case MACHINEID:
                    int.TryParse(nodeValue, out m_MachineID);
                    break;
                case MACCHNID:
                    ushort.TryParse(nodeValue, out m_MacChnID);
                    break;
                case MACCELLID:
                    byte.TryParse(nodeValue, out m_MacCellID);
                    break;
                case METERAGETYPE:
                    ushort.TryParse(nodeValue, out m_MeterageType);
                    break;
                case MEASURETYPE:
                    ushort.TryParse(nodeValue, out m_MeasureType);
                    break;
                case DELAYDEPTH:
                    int.TryParse(nodeValue, out m_DelayDepth);
                    break;
                // Only 1 sets m_IsPositive. This matches SaveSignalAttri, which writes this
                // element as 1 when the flag is set and omits it otherwise.
                case NEGATIVEDELAY:
                    int nIsPositice = 0;
                    int.TryParse(nodeValue, out nIsPositice);
                    m_IsPositive = nIsPositice == 1;
                    break;
                case INSIDE:
                    int nInside = 0;
                    // Inside uses the same 0/1 form; when the element is missing, the field keeps
                    // its current value, false after construction.
                    int.TryParse(nodeValue, out nInside);

                    m_IsInside = (nInside == 1);
                    break;
                case STATUS:
                    byte.TryParse(nodeValue, out m_Status);
                    break;
                case STOREDATA:
                    int bStore = 0;
                    int.TryParse(nodeValue, out bStore);
                    m_IsStoreData = (bStore==1);
                    break;
                // The Valid element is accepted but ignored, so m_StateValid is not restored from
                // XML.
                case VALID:
                    break;
                case ANALYSISBLOCKSIZE:
                    int.TryParse(nodeValue, out m_AnalysisBlockSize);
                    break;
                case SAMPLEBLOCKSIZE:
                    int.TryParse(nodeValue, out m_SampleBlockSize);
                    break;
                case SAMPLEFREQ:
                    // Parsed with the current culture, just as SaveSignalAttri formats it with
                    // ToString. A fractional frequency such as 2560.5 is therefore read back
                    // correctly only where the decimal separator is the same.
                    float.TryParse(nodeValue, out m_SampleFrequency);
                    break;
                case SAMPLEMODE:
                    byte.TryParse(nodeValue, out m_SampleMode);
                    break;
                case TRIGMODE:
                    byte.TryParse(nodeValue, out m_TrigMode);
                    break;
                case SAMPLETIME:
                    long.TryParse(nodeValue, out m_SampleStartTime);
                    break;
                case TOTALDATACOUNT:
                    long.TryParse(nodeValue, out m_TotalDataCount);
                    break;
                case ACOIEF:
                    float.TryParse(nodeValue, out m_ACoief);
                    break;
                case BCOIEF:
                    float.TryParse(nodeValue, out m_OffsetCoief);
                    break;
                case UNIT:
                    m_DataUnit = nodeValue;
                    break;
                case TAG:
                    m_Tag = nodeValue;
                    break;
                case AUTOGETSCALE:
                    int autoGetScale = 0;
                    int.TryParse(nodeValue, out autoGetScale);
                    m_IsAutoGetScale = autoGetScale == 1;
                    break;
                case MAXSCALEVALUE:
                    double.TryParse(nodeValue, out m_MaxScaleValue);
                    break;
                case MINSCALEVALUE:
                    double.TryParse(nodeValue, out m_MinScaleValue);
                    break;
                case COLOR:
                    int.TryParse(nodeValue, out m_Color);
                    break;
                // These elements are reported as handled, but nothing is stored. Name and serial
                // number come from attributes in LoadSignalAttri, while signal type, show type,
                // real-time, index and version are not read back.
                case INDEX:
                case VERSION:
                case SIGNALNAME:
                case SIGNALTYPE:
                case SIGNALSERIALNUMBER:
                case SHOWTYPE:
                case REALTIME:
                    break;
                case "ModalParam":
                    // The whole ModalParam element is handed to the nested object's own Load;
                    // AlarmParam below is handled the same way.
                    m_ModalParam.Load(node);
                    break;
                case "AlarmParam":
                    m_AlarmParam.Load(node);
                    break;
                default:
                    // Unrecognized names return false, which lets a caller tell whether the
                    // element was handled here; LoadSignalAttri ignores this result.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// && 保存
        /// </summary>
        /// <param name="node"></param>
        public virtual void SaveSignalAttri(XmlElement node)
        {
            XmlElement qXmlSer;
            int i;
            // bFlags holds the 0/1 integer written for several flags below.
            int bFlags = 0;

            // Name, type and serial number go out as attributes. LoadSignalAttri reads back only
            // name and serial number.
            node.SetAttribute(SIGNALNAME, m_SignalName);
            node.SetAttribute(SIGNALTYPE, m_SignalType.ToString());
            node.SetAttribute(SIGNALSERIALNUMBER, m_SerialNumber);

            // The measure, meterage, instrument and interface types and the device identity fields
            // through MacCellID are written unconditionally. As a result, the four values that
            // IsSameChnDes compares are present in every saved node.
            qXmlSer = node.OwnerDocument.CreateElement(MEASURETYPE);
            qXmlSer.InnerText = m_MeasureType.ToString();
            node.AppendChild(qXmlSer);
            
            qXmlSer = node.OwnerDocument.CreateElement(METERAGETYPE);
            qXmlSer.InnerText = m_MeterageType.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(XML_INSTRUTYPE);
            qXmlSer.InnerText = m_nInstrumentType.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(XML_INTERFACETYPE);
            qXmlSer.InnerText = m_nInterfaceType.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(MACHINEIP);
            qXmlSer.InnerText = m_MachineIP;
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(GROUPCHANNELID);
            qXmlSer.InnerText = m_nChannelGroupID.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(CHNID);
            qXmlSer.InnerText = m_nChnID.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(MACHINEID);
            qXmlSer.InnerText = m_MachineID.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(MACCHNID);//通道ID
            qXmlSer.InnerText = m_MacChnID.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(MACCELLID);//机箱ID
            qXmlSer.InnerText = m_MacCellID.ToString();
            node.AppendChild(qXmlSer);

            // From here on, most elements are written only when their field differs from the
            // constructor default. On load, an absent element leaves the field as it is, which is
            // the constructor value for a new instance. This flag is written as bool text
            // ("False").
            if (!m_IsAssicate)
            {
                qXmlSer = node.OwnerDocument.CreateElement(XML_ASSICATE);
                qXmlSer.InnerText = m_IsAssicate.ToString();
                node.AppendChild(qXmlSer);
            }

            if (m_DelayDepth != 0)
            {
                qXmlSer = node.OwnerDocument.CreateElement(DELAYDEPTH);
                qXmlSer.InnerText = m_DelayDepth.ToString();
                node.AppendChild(qXmlSer);
            }

            // The element named by NEGATIVEDELAY is written as 1 only when m_IsPositive is set; a
            // false flag is expressed by leaving the element out.
            if (m_IsPositive)
            {
                qXmlSer = node.OwnerDocument.CreateElement(NEGATIVEDELAY);
                bFlags = 0;
                if (m_IsPositive)
                    bFlags = 1;
                qXmlSer.InnerText = bFlags.ToString();
                node.AppendChild(qXmlSer);
            }

            if (m_IsInside)
            {
                qXmlSer = node.OwnerDocument.CreateElement(INSIDE);
                bFlags = 0;
                if (m_IsInside)
                    bFlags = 1;
                qXmlSer.InnerText = bFlags.ToString();
                node.AppendChild(qXmlSer);
            }

            // Status is written only when it is not SIGNAL_STATUS_ON, e.g. 1 for offline.
            if (m_Status != SIGNAL_STATUS_ON)
            {
                qXmlSer = node.OwnerDocument.CreateElement(STATUS);
                qXmlSer.InnerText = m_Status.ToString();
                node.AppendChild(qXmlSer);
            }

            if (!m_IsStoreData)
            {
                qXmlSer = node.OwnerDocument.CreateElement(STOREDATA);
                if (!m_IsStoreData)
                    bFlags = 0;
                else
                    bFlags = 1;
                qXmlSer.InnerText = bFlags.ToString();
                node.AppendChild(qXmlSer);
            }

            if (m_bDisNewVersion)
            {
                qXmlSer = node.OwnerDocument.CreateElement(NEWVERSION5916B);
                bFlags = m_bDisNewVersion ? 1 : 0;
                qXmlSer.InnerText = bFlags.ToString();
                node.AppendChild(qXmlSer);
            }

            if (!m_IsSignalUse)
            {
                qXmlSer = node.OwnerDocument.CreateElement(SIGNAL_USE);
                qXmlSer.InnerText = m_IsSignalUse.ToString();
                node.AppendChild(qXmlSer);
            }

            // The file path is skipped when empty, which is also its constructor value.
            if (m_Path != "")
            {
                qXmlSer = node.OwnerDocument.CreateElement(FILEPATH);
                qXmlSer.InnerText = m_Path;
                node.AppendChild(qXmlSer);
            }

            // 1024 matches the constructor default for both block sizes; e.g. 2048 is written,
            // 1024 is not.
            if (m_AnalysisBlockSize != 1024)
            {
                qXmlSer = node.OwnerDocument.CreateElement(ANALYSISBLOCKSIZE);
                qXmlSer.InnerText = m_AnalysisBlockSize.ToString();
                node.AppendChild(qXmlSer);
            }

            if (m_SampleBlockSize != 1024)
            {
                qXmlSer = node.OwnerDocument.CreateElement(SAMPLEBLOCKSIZE);
                qXmlSer.InnerText = m_SampleBlockSize.ToString();
                node.AppendChild(qXmlSer);
            }

            // Sample frequency, start time and total data count are always written.
            qXmlSer = node.OwnerDocument.CreateElement(SAMPLEFREQ);
            qXmlSer.InnerText = m_SampleFrequency.ToString();
            node.AppendChild(qXmlSer);

            // Clock mode is written only when it is not 0.
            if (m_ClockMode != 0)
            {
                qXmlSer = node.OwnerDocument.CreateElement(CLOCK_MODE);
                qXmlSer.InnerText = m_ClockMode.ToString();
                node.AppendChild(qXmlSer);
            }

            // The divisor is written only when it is not 1; e.g. a saved 4 makes GetSampleFreq
            // return a quarter of the hardware frequency after reload.
            if (m_SampleRate != 1)
            {
                qXmlSer = node.OwnerDocument.CreateElement(XML_SAMPLERATE);
                qXmlSer.InnerText = m_SampleRate.ToString();
                node.AppendChild(qXmlSer);
            }

            // The sample mode is omitted when it is SAMPLE_MODE_CONTINUAL, the constructor value.
            // Instant (1) or triggered continuous (3) are written.
            if (m_SampleMode != SAMPLE_MODE_CONTINUAL)
            {
                qXmlSer = node.OwnerDocument.CreateElement(SAMPLEMODE);
                qXmlSer.InnerText = m_SampleMode.ToString();
                node.AppendChild(qXmlSer);
            }

            if (m_TrigMode != 0)
            {
                qXmlSer = node.OwnerDocument.CreateElement(TRIGMODE);
                qXmlSer.InnerText = m_TrigMode.ToString();
                node.AppendChild(qXmlSer);
            }

            qXmlSer = node.OwnerDocument.CreateElement(SAMPLETIME);
            qXmlSer.InnerText = m_SampleStartTime.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(TOTALDATACOUNT);
            qXmlSer.InnerText = m_TotalDataCount.ToString();
            node.AppendChild(qXmlSer);

            // && 信号指定的偏移量
            if (0 != m_OffsetCoief)
            {
                // The offset is omitted when it is 0, its constructor default.
                qXmlSer = node.OwnerDocument.CreateElement(BCOIEF);
                qXmlSer.InnerText = m_OffsetCoief.ToString();
                node.AppendChild(qXmlSer);
            }

            if (0 != m_ACoief)
            {
                qXmlSer = node.OwnerDocument.CreateElement(ACOIEF);
                qXmlSer.InnerText = m_ACoief.ToString();
                node.AppendChild(qXmlSer);
            }

            if (m_DataUnit != "")
            {
                qXmlSer = node.OwnerDocument.CreateElement(UNIT);
                qXmlSer.InnerText = m_DataUnit;
                node.AppendChild(qXmlSer);
            }

            if (m_Tag != "")
            {
                qXmlSer = node.OwnerDocument.CreateElement(TAG);
                qXmlSer.InnerText = m_Tag;
                node.AppendChild(qXmlSer);
            }

            if (!m_IsAutoGetScale)
            {
                // Auto-scale is written only when it is off, as 0. When it is on, the element is
                // absent and a new instance keeps true.
                qXmlSer = node.OwnerDocument.CreateElement(AUTOGETSCALE);
                bFlags = 0;
                if (m_IsAutoGetScale)
                    bFlags = 1;
                qXmlSer.InnerText = bFlags.ToString();
                node.AppendChild(qXmlSer);
            }

            // Scale range and color are always written, so a loaded color replaces the random one
            // the constructor picked.
            qXmlSer = node.OwnerDocument.CreateElement(MAXSCALEVALUE);
            qXmlSer.InnerText = m_MaxScaleValue.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(MINSCALEVALUE);
            qXmlSer.InnerText = m_MinScaleValue.ToString();
            node.AppendChild(qXmlSer);

            qXmlSer = node.OwnerDocument.CreateElement(COLOR);
            qXmlSer.InnerText = m_Color.ToString();
            node.AppendChild(qXmlSer);

            // Nested parameter blocks are written only when IsDefaultParam reports false. On load,
            // SetValue passes the element back to the same object's Load.
            if (!m_ModalParam.IsDefaultParam())
            {
                qXmlSer = node.OwnerDocument.CreateElement("ModalParam");
                m_ModalParam.Save(qXmlSer);
                node.AppendChild(qXmlSer);
            }

            if (!m_AlarmParam.IsDefaultParam())
            {
                qXmlSer = node.OwnerDocument.CreateElement("AlarmParam");
                m_AlarmParam.Save(qXmlSer);
                node.AppendChild(qXmlSer);
            }

            // The NotMarks container is always written, even with no marks. Each mark becomes a
            // NotMark child, which are the names SetValue looks for on load.
            qXmlSer = node.OwnerDocument.CreateElement("NotMarks");
            XmlElement noteChildXmlElemnt;
            for (i = 0; i < this.m_lstNote.Count; i++)
            {
                noteChildXmlElemnt = node.OwnerDocument.CreateElement("NotMark");
                m_lstNote[i].Save(noteChildXmlElemnt);
                qXmlSer.AppendChild(noteChildXmlElemnt);
            }
            node.AppendChild(qXmlSer);
        }

        /// <summary>
        /// && 复制通道属性，只克隆基础属性，Reader可能见一个新的Attribu
        /// </summary>
        /// <returns></returns>
        public virtual SignalAttri Clone()
        {
            SignalAttri attri;

            // MemberwiseClone copies every field, so reference fields start out shared with the
            // source. The nested parameter objects are then replaced with their Clone results, and
            // the note list with an empty one, so marks are not carried over to the copy.
            attri = (SignalAttri)MemberwiseClone();

            attri.m_ModalParam = m_ModalParam.Clone();
            attri.m_AlarmParam = m_AlarmParam.Clone();
            attri.m_lstNote = new List<NoteMark>();

            // Gives the copy a new GUID serial number and clears its real-time flag.
            InitCloneAttri(attri);

            return attri;
        }

        /// <summary>
        /// 拷贝数据
        /// </summary>
        /// <returns></returns>
        public SignalAttri CopyData()
        {
            SignalAttri attri;

            // Unlike Clone, the note list is not replaced, so the copy and the source share one
            // List<NoteMark>. A mark added, removed or cleared through either one is seen by both.
            attri = (SignalAttri)MemberwiseClone();

            attri.m_ModalParam = m_ModalParam.Clone();
            attri.m_AlarmParam = m_AlarmParam.Clone();

            InitCloneAttri(attri);

            return attri;
        }

        /// <summary>
        /// && 克隆通道
        /// </summary>
        /// <param name="attri"></param>
        private void InitCloneAttri(SignalAttri attri)
        {
            // A new GUID gives each copy a serial number different from its source, whereas
            // LoadSignalAttri takes the serial number from the file.
            attri.m_SerialNumber = Guid.NewGuid().ToString();

            //基本属性
            attri.m_IsRealTime = false;
        }

        /// <summary>
        /// 获取默认颜色
        /// </summary>
        /// <param name="channelID"></param>
        /// <returns></returns>
        public static int GetDefaultColor(int channelID)
        {
            System.Drawing.Color qColor;

            // Channel ids 0 to 16 map to a fixed palette of seventeen distinct colors that repeat
            // on every call. Any other id, including negative ones, falls through to a random
            // color.
            switch (channelID)
            {
                case 0:
                    qColor = System.Drawing.Color.FromArgb(255, 0, 0); //red1
                    break;
                case 1:
                    qColor = System.Drawing.Color.FromArgb(0, 0, 255);
                    break;
                case 2:
                    qColor = System.Drawing.Color.FromArgb(0, 255, 0);
                    break;
                case 3:
                    qColor = System.Drawing.Color.FromArgb(255, 0, 255);
                    break;
                case 4:
                    qColor = System.Drawing.Color.FromArgb(0, 122, 255);
                    break;
                case 5:
                    qColor = System.Drawing.Color.FromArgb(0, 128, 128);
                    break;
                case 6:
                    qColor = System.Drawing.Color.FromArgb(128, 128, 0);
                    break;
                case 7:
                    qColor = System.Drawing.Color.FromArgb(0, 128, 0);
                    break;
                case 8:
                    qColor = System.Drawing.Color.FromArgb(128, 128, 255);
                    break;
                case 9:
                    qColor = System.Drawing.Color.FromArgb(255, 128, 255);
                    break;
                case 10:
                    qColor = System.Drawing.Color.FromArgb(0, 255, 128);
                    break;
                case 11:
                    qColor = System.Drawing.Color.FromArgb(128, 255, 255);
                    break;
                case 12:
                    qColor = System.Drawing.Color.FromArgb(214, 218, 214);
                    break;
                case 13:
                    qColor = System.Drawing.Color.FromArgb(177, 171, 129);
                    break;
                case 14:
                    qColor = System.Drawing.Color.FromArgb(199, 99, 207);
                    break;
                case 15:
                    qColor = System.Drawing.Color.FromArgb(146, 205, 101);
                    break;
                case 16:
                    qColor = System.Drawing.Color.FromArgb(239, 231, 67);
                    break;
                default:
                    return GetRandomColor();
            }

            // FromArgb with three components sets alpha to 255, so the returned int packs an
            // opaque color; e.g. pure red becomes 0xFFFF0000.
            return qColor.ToArgb();
        }

        /// <summary>
        /// 获取随机颜色
        /// </summary>
        /// <returns></returns>
        public static int GetRandomColor()
        {
            //随即颜色
            System.Random qColorChoice;
	        int r;
			int g; 
			int b;

            // Each call seeds a new generator from the hash code of a newly created object; no
            // generator state is kept between calls.
            qColorChoice = new Random(new object().GetHashCode());

            // Next excludes its upper bound, so red falls in 127–254 and green and blue in 1–254.
            // Red is therefore at least 127, and no component is exactly 0 or 255.
            r = qColorChoice.Next(127, 255);
            g = qColorChoice.Next(1, 255);
            b = qColorChoice.Next(1, 255);

            System.Drawing.Color qChoice1 = System.Drawing.Color.FromArgb(r, g, b);

            return qChoice1.ToArgb();
        }

        /// <summary>
        /// 判断当前通道是否为基准信号
        /// </summary>
        /// <returns></returns>
        public  bool IsRefSignal()
        {
            // Relies on m_ModalParam being non-null, which the constructor and both copy methods
            // ensure.
            return m_ModalParam.IsRef;
        }
        #region NoteMark
        /// <summary>
        /// 获得当前通道的打点信息。
        /// </summary>
        public List<NoteMark> GetNoteMark()
        {
            // Returns the live list, not a copy, so callers that edit it change what
            // SaveSignalAttri writes.
            return m_lstNote;
        }

        /// <summary>
        /// && 插入标点
        /// </summary>
        /// <param name="index"></param>
        /// <param name="noteMark"></param>
        public void InsertNoteMark(int index, NoteMark noteMark)
        {
            // index must lie between 0 and Count inclusive, otherwise List.Insert throws
            // ArgumentOutOfRangeException; passing Count appends the mark.
            m_lstNote.Insert(index, noteMark);
        }

        /// <summary>
        /// && 移除标点
        /// </summary>
        /// <param name="index"></param>
        public void RemoveNoteMark(int index)
        {
            // index must be from 0 to Count-1, otherwise ArgumentOutOfRangeException is thrown.
            m_lstNote.RemoveAt(index);
        }

        /// <summary>
        /// && 清除打点
        /// </summary>
        public void ClearNoteMark()
        {
            // Empties the list in place, so an instance made by CopyData that shares this list
            // loses its marks too.
            m_lstNote.Clear();
        }

        /// <summary>
        /// 删除所有点
        /// </summary>
        public void DelAllPosNote()
        {
            // Matches are gathered first and removed in a second pass, because removing from
            // m_lstNote inside its own foreach would throw InvalidOperationException.
            List<NoteMark> lstDel = new List<NoteMark>();
            foreach (NoteMark note in m_lstNote)
            {
                // Only NOTE_POS marks are selected; marks of any other type stay in the list.
                if (note.m_NoteType != NOTE_TYPE.NOTE_POS)
                {
                    continue;
                }
                lstDel.Add(note);
            }
            foreach (NoteMark del in lstDel)
            {
                m_lstNote.Remove(del);
            }
        }

        /// <summary>
        /// Uses the same two-pass removal as DelAllPosNote, here for NOTE_LABEL marks only;
        /// position marks and any other types remain.
        /// </summary>
        public void DelAllLabelNote()
        {
            List<NoteMark> lstDel = new List<NoteMark>();
            foreach (NoteMark note in m_lstNote)
            {
                if (note.m_NoteType != NOTE_TYPE.NOTE_LABEL)
                {
                    continue;
                }
                lstDel.Add(note);
            }
            foreach (NoteMark del in lstDel)
            {
                m_lstNote.Remove(del);
            }
        }
        #endregion

        #region Common
        /// <summary>
        /// && 两个浮点数是否相等
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static bool IsValueEqual(float value1, float value2)
        {
            // Uses a fixed absolute tolerance of 1e-5, not a relative one. 1.000001 and 1.000009
            // differ by 8e-6 and count as equal. Near 1000, neighbouring float values are already
            // about 6.1e-5 apart, so at that size only identical values compare equal.
            if (Math.Abs(value1-value2) < 0.00001)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// && 两个浮点数是否相等
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public static bool IsValueEqual(double value1, double value2)
        {
            // Uses the same 1e-5 absolute tolerance for doubles; e.g. 0.1+0.2 and 0.3 differ by
            // about 5.6e-17 and count as equal.
            if (Math.Abs(value1 - value2) < 0.00001)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
