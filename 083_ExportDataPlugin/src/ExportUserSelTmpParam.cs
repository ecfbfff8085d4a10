/*
 * Holds the export options and intermediate results for one export: the cut time window, the
 * signals to save, channel names and units, analysis results, generated images, report rows, and
 * file-naming and tip settings. Its only behaviour is the constructor, which sets defaults. Every
 * other member is a public field or auto-property that callers fill and read, so each value means
 * whatever the setting code puts in it. Views such as WordView write their choices into an
 * instance through GetExportCondition.
 */
using System.Collections.Generic;
using System.Drawing;
using Algorithm;
using PreviewControl;
using ZalneBex;

namespace ExportDataPlugin
{
    /// <summary>
    /// This is a plain mutable holder, and nothing is checked on assignment. Relations such as
    /// m_dbBeginTime not exceeding m_dbEndTime hold only if the callers keep them.
    /// </summary>
    public class ExportUserSelTmpParam
    {
        public int m_nInstantIndex;       //报表信号在列表中的索引，用于报表导出sonar的名称
        public double m_dbYellowLine;
        public double m_dbBeginTime;      //截取开始时间
        public double m_dbEndTime;        //截取结束时间

        public List<Signal> m_SaveSignal;                 //要保存的信号
        public bool m_IsAutoExport;

        public float m_PcbThickness;                  //板厚 按照通道写
        public float m_StrainValue;                   //给定应变量程字段
        public float m_SampleFreq;                    //采样频率

        /// <summary>
        /// The inner dictionary is keyed by List&lt;Signal&gt; objects, and lists compare by
        /// reference. A lookup finds an entry only when given the same list instance that was
        /// stored, not a different list with equal contents.
        /// </summary>
        public Dictionary<int, Dictionary<List<Signal>, List<Signal>>> dicSourceDesSignal = new Dictionary<int, Dictionary<List<Signal>, List<Signal>>>();   //联合分析 查看所有信号的所有方向截取的时刻   例如：自由度1  Position中的信号1  0.9965
        public List<Dictionary<Signal, Signal>> lstDicDifferSourceDesSignal = new List<Dictionary<Signal, Signal>>();                                          //这个字段用于那些没有定义输入输出关系但是仍然进行分析的信号，所以不要运用的这些信号上

        /// <summary>
        /// The constructor leaves this field null. The same is true of lstWeiYiSignal, lstFileName,
        /// lstPCBHouDu, lstColumnName, dicValue, m_lstRunPath, m_ProjctStatSignals,
        /// m_lstRunStatName and the CommonChart property. Code reading any of them must assign it
        /// first or check for null.
        /// </summary>
        public List<Signal> lstLiSignal;           //在联合分析中要进行分析的信号  图表界面中所有的同名信号都在这里
        public List<Signal> lstWeiYiSignal;

        public List<string> lstFileName;
        public List<float> lstPCBHouDu;
        public string m_InstrumentName;
        public string PassOrFail = "";

        public List<string> lstForceCom;
        public string m_FroceComNo;
        public string m_ForceComDate;

        public List<string> lstColumnName;


        public Dictionary<Signal, List<List<string>>> dicValue;
        /// <summary>3D显示，前后多少时间范围</summary>
        public float m_BeforeSecond;
        /// <summary>3D显示，前后多少时间范围</summary>
        public float m_AfterSecond;

        /// <summary>3D显示，开始时间</summary>
        public double m_UserStartTime;

        /// <summary>3D显示，结束时间</summary>
        public double m_UserEndTime;

        /// <summary>通道名称</summary>
        public List<string> m_lstChannelName = new List<string>();

        /// <summary>通道单位</summary>
        public List<string> m_lstUnit = new List<string>();

        /// <summary>整周期结果</summary>
        public List<FullCycleResult> m_lstFullCycleResult = new List<FullCycleResult>();

        /// <summary>Bode结果</summary>
        public List<BodeResult> m_lstBodeResult = new List<BodeResult>();

        /// <summary>时间波形的图片</summary>
        public List<Bitmap> m_lstFullCycleImage = new List<Bitmap>();

        /// <summary>整周期谐波的图片</summary>
        public List<Bitmap> m_lstOrderImage = new List<Bitmap>();

        /// <summary>频谱图片</summary>
        public List<Bitmap> m_lstSerialImage = new List<Bitmap>();

        /// <summary>频谱特征值</summary>
        public List<List<string>> m_lstSerialFeatureResult = new List<List<string>>();

        /// <summary>循环域图片</summary>
        public List<Bitmap> m_lstCycleImage = new List<Bitmap>();

        /// <summary>报表记录信息</summary>
        public List<List<List<string>>> m_TableRecords = new List<List<List<string>>>();

        /// <summary>雨流矩阵</summary>
        public List<Signal> m_lstRainFlowSignal = new List<Signal>();

        /// <summary>报表用到的数据的位置</summary>
        public List<string> m_lstRunPath;

        public int OutPutType;

        /// <summary>时间波形中的时间是否是相对时间</summary>
        public bool m_IsRelativeTime;

        /// <summary>
        /// Declared as object and null by default, so a reader has to cast it back to whatever type
        /// the setter stored.
        /// </summary>
        public object m_LorravioParam = null;

        /// <summary>参与分析的信号中是否含有不能导出声源图谱的信号</summary>
        public bool m_IsContainNotCreateSoundSource = false;

        /// <summary>所有参与分析的实测信号</summary>
        public List<Signal> m_lstFenleNiaSource = new List<Signal>();

        /// <summary>声源图谱功能中需要叠权的信号</summary>
        public List<Signal> m_lstJiaQuan = new List<Signal>();

        /// <summary>声源图谱功能中不需要叠权的信号</summary>
        public List<Signal> m_lstNotJiaQuan = new List<Signal>();

        /// <summary>实测信号的FFT结果，用于声源图谱</summary>
        public List<Signal> m_lstFenleNiaFFT = new List<Signal>();

        /// <summary>叠权的信号的实测值的文件的路径</summary>
        public List<string> m_lstJiaQuanPath = new List<string>();

        /// <summary>不叠权的信号的实测值的文件的路径</summary>
        public List<string> m_lstNotJiaQuanPath = new List<string>();

        /// <summary>FFT结果的图片的路径</summary>
        public List<string> m_lstFFTImagePath = new List<string>();

        /// <summary>用于专门存储整数倍信号</summary>
        public List<Signal> m_DifferentSamplefreqSignallst = new List<Signal>();

        /// <summary>将工程中所有要分析的统概类型存储在一起，与前各通道中统概类型对应</summary>
        public List<List<Signal>> m_ProjctStatSignals;

        /// <summary>工程中明晰的统概类型的统计值</summary>
        public List<string> m_lstRunStatName;
        
        
        public CommonChart CommonChart { get; set; }

        /// <summary>标记是合并到一个文件还是分别保存到不同的文件中</summary>
        public bool IsSaveInOneFile { get; set; }

        /// <summary>是否显示联合分析中具体的某个数据，for mdi</summary>
        public Dictionary<Signal, string> m_DicSaveType = new Dictionary<Signal, string>();

        /// <summary>块数据大小</summary>
        public long m_nAllBlockSize;

        /// <summary>运行工况开始角度</summary>
        public float m_fStartAngle;

        /// <summary>所处数据的转速区域所占的百分比</summary>
        public double TotalCount { get; set; }

        /// <summary>在转速区域范围内所占的时间百分比</summary>
        public double TotalTime { get; set; }

        /// <summary>每个区域的面积</summary>
        public List<double> Area { get; set; }

        /// <summary>区域的名称</summary>
        public List<string> StrName { get; set; }

        /// <summary>Word报表中图像是否处理为图片</summary>
        public bool m_IsWordSaveAsPicture;

        public List<Start_End> m_lstStartEnd = new List<Start_End>();
        //给提资处理用的list
        //用来判断maindex的时间位置是在开始时间还是结束时间
        public List<string> m_lstCombineRun = new List<string>();

        /// <summary>是否导出外设试设定的数据文件的后缀名</summary>
        public bool m_IsExteriorSetFilter;

        /// <summary>外设试设定的数据文件的后缀名</summary>
        public int m_ExteriorSetFileFilter;

        /// <summary>是否导出名称，why:添加是为了区分重叠分析与概率分析中的文件保存</summary>
        public bool m_IsExteriorSetFileName;
        /// <summary>名称</summary>
        public string m_ExteriorSetFileName;

        /// <summary>是否显示导出完成的提示消息</summary>
        public bool m_IsShowTip;

        /// <summary>
        /// The field initializers already create most of the collections. The constructor adds
        /// empty lists for Area, StrName, lstForceCom and m_SaveSignal, turns both exterior
        /// file-suffix and file-name options off, and enables the completion tip.
        /// </summary>
        public ExportUserSelTmpParam()
        {
            // Area and StrName have public setters, so callers can still replace these lists,
            // including with null.
            Area = new List<double>();
            StrName = new List<string>();
            lstForceCom = new List<string>();
            m_SaveSignal = new List<Signal>();
            m_IsExteriorSetFilter = false;
            m_ExteriorSetFileFilter = 0;
            m_IsExteriorSetFileName = false;
            m_ExteriorSetFileName = "";
            m_IsShowTip = true;
        }
    }
}
