/*
 * Holds the settings for a capture project and its runs: storage and parameter folders, project
 * and run names, rules for building run names from date, time and a sequence number, and a capture
 * stop limit. These settings are persisted as child elements of an XML element. Save writes one
 * element per setting, and Load reads them back through SetValue, then falls back to folders under
 * Utility.BaseDir when the stored folders no longer exist. Changing ProjectName or RunName through
 * their properties rescans the project folder for the next free sequence number, while SetValue
 * assigns fields directly so a load keeps the stored StartNum. GetNewRunNameAndChangeIndex builds
 * the run name that both the existence checks and the sequence scan depend on, and GetStopEndPos
 * and GetRate turn the stop and interval settings into sample points or seconds.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 采集项目参数
    /// </summary>
    public class ProjectRunParam
    {
        #region 定义常量
        /// <summary>
        /// 最近一次运行的参数文件名
        /// </summary>
        public const string LAST_PARAM_NAME = "lastParam.dhparam";
        /// <summary>
        /// 默认设置文件夹下，存储项目的文件夹名称
        /// </summary>
        public const string DEFAULT_PROJECTDIR = "Projects";
        /// <summary>
        /// 默认设置文件夹下，存储项目运行参数的文件夹名称
        /// </summary>
        public const string DEFAULT_PARAMDIR = "Params";

        /// <summary>
        /// 项目文件的后缀
        /// </summary>
        public const string PROJECT_SUFFIX = "dhsln";
        /// <summary>
        /// 项目下一次运行的后缀
        /// </summary>
        public const string RUN_SUFFIX = "dhprj";
        
        /// <summary>
        /// 根据数量控制时间方式时的控制数据类型
        /// </summary>
        public const int DATACOUNT_TYPE = 0;
        /// <summary>
        /// 时间方式存储为小时的类型
        /// </summary>
        public const int TIME_HOUR_TYPE = 1;
        /// <summary>
        /// 时间方式存储为分钟的类型
        /// </summary>
        public const int TIME_MINUTE_TYPE = 2;
        /// <summary>
        /// 时间方式存储为秒的类型
        /// </summary>
        public const int TIME_SECOND_TYPE = 3;
        /// <summary>
        /// 时间方式存储为次数的类型
        /// </summary>
        public const int TIME_POINT_TYPE = 4;
        #endregion

        #region 需要存储的属性
        /// <summary>
        /// Xml的默认参数节点名称
        /// </summary>
        protected const string DEFAULTPARAMDIR = "DefaultParamDir";
        /// <summary>
        /// Xml的使用的参数节点名称
        /// </summary>
        protected const string CREATEPARAMDIR = "CreateParamDir";
        /// <summary>
        /// Xml的创建Project节点名称
        /// </summary>
        protected const string XML_CREATEPROJECTDIR = "CreateProjectDir";
        /// <summary>
        /// Xml的默认Project节点名称
        /// </summary>
        protected const string DEFAULTPROJECTDIR = "DefaultProjectDir";
        /// <summary>
        /// Xml的RunName节点名称
        /// </summary>
        protected const string RUNNAME = "RunName";
        /// <summary>
        /// Xml的ProjectName节点名称
        /// </summary>
        protected const string XML_PROJECTNAME = "ProjectName";
        /// <summary>
        /// Xml是否周期创建run节点名称
        /// </summary>
        protected const string DATESTORING = "DateStoring";
        /// <summary>
        /// Xml周期创建run的年月日格式节点名称
        /// </summary>
        protected const string DATESTRFORMAT = "DateStrFormat";
        /// <summary>
        /// Xml周期创建run的时分秒节点名称
        /// </summary>
        protected const string TIMESTORING = "TimeStoring";
        /// <summary>
        /// Xml周期创建run的时间格式节点名称
        /// </summary>
        protected const string TIMESTRFORMAT = "TimeStrFormat";
        /// <summary>
        /// Xml周期创建run的数量编号节点名称
        /// </summary>
        protected const string NUMSTORING = "NumStoring";
        /// <summary>
        /// Xml周期创建run的起始编号节点名称
        /// </summary>
        protected const string STARTNUM = "StartNum";
        /// <summary>
        /// Xml周期创建run的默认长度节点名称
        /// </summary>
        protected const string NUMDEFAULTLENGTH = "NumDefaultLength";
        /// <summary>
        /// Xml周期创建run的采集限制节点名称
        /// </summary>
        protected const string SETSTOP = "SetStop";
        /// <summary>
        /// Xml周期创建run的采集限制值节点名称
        /// </summary>
        protected const string STOREVALUE = "StoreValue";
        /// <summary>
        /// Xml周期创建run的采集限制类型节点名称
        /// </summary>
        protected const string STORETYPE = "StoreType";
        /// <summary>
        /// Xml周期创建run的启用周期创建节点名称
        /// </summary>
        protected const string CYCCREATERUN = "CycCreateRun";
        /// <summary>
        /// Xml记录最近一次运行的参数文件全路径节点名称
        /// </summary>
        protected const string LASTPARAMPATH = "LastParamPath";
        /// <summary>
        /// 上一次设置的最小采样间隔节点名称
        /// </summary>
        private const string XML_SAMPLEINTERVALVALUE = "SampleIntervalValue";
        /// <summary>
        /// 上一次设置的最小采样间隔单位节点名称
        /// </summary>
        private const string XML_SAMPLEINTERVALTYPE = "SampleIntervalType";

        /// <summary>
        /// 是否需要在加载历史run数据时，进行自动生成
        /// </summary>
        protected const string XML_IsAutoGenerateRun = "IsAutoGenerateRun";
        /// <summary>
        /// 用户上一次选择的工程记录
        /// </summary>
        protected const string Xml_UserSelectProjectPath = "UserSelectProjectPath";
        /// <summary>
        /// 游标数据保存路径
        /// </summary>
        protected const string Xml_CursorDataSavePath = "CursorDataSavePath";



        /// <summary>
        /// 默认存储Project文件夹
        /// </summary>
        protected string m_DefaultProjectDir;
        /// <summary>
        /// 当前选择的存储Project文件夹
        /// </summary>
        protected string m_CreateProjectDir;
        /// <summary>
        /// 对应的项目名称
        /// </summary>
        protected string m_ProjectName;
        /// <summary>
        /// 对应的项目的Run名称
        /// </summary>
        protected string m_RunName;
        /// <summary>
        /// 标记用户是否更改过测试名称，用于参数自动设置测试名称
        /// </summary>
        protected bool m_IsUserChangeTestName;
        /// <summary>
        /// 标记用户是否更改过项目名称，用于参数自动设置测试名称
        /// </summary>
        protected bool m_IsUserChangeProjectName;
        /// <summary>
        /// 默认参数文件夹
        /// </summary>
        protected string m_DefaultParamDir;
        /// <summary>
        /// 当前选择的保存参数文件夹
        /// </summary>
        protected string m_CreateParamDir;
        /// <summary>
        /// 最近一次运行的参数文件路径
        /// </summary>
        protected string m_LastParamPath;
        /// <summary>
        /// 是否周期性创建Run
        /// </summary>
        protected bool m_IsDateStoring;
        /// <summary>
        /// 年月日显示格式
        /// </summary>
        protected string m_DateStrFormat;
        /// <summary>
        /// 是否根据时分秒周期控制
        /// </summary>
        protected bool m_IsTimeStoring;
        /// <summary>
        /// 时分秒字符串格式
        /// </summary>
        protected string m_TimeStrFormat;
        /// <summary>
        /// 是否自动进行编号
        /// </summary>
        protected bool m_IsNumStoring;
        /// <summary>
        /// 自动编号开始值
        /// </summary>
        protected int m_StartNum;
        /// <summary>
        /// 自动编号时，数字默认长度
        /// </summary>
        protected int m_NumDefaultLength;
        /// <summary>
        /// 是否设置采集限制
        /// </summary>
        protected bool m_IsSetStop;
        /// <summary>
        /// 采集值设置
        /// </summary>
        protected float m_StoreValue;
        /// <summary>
        /// 采集类型设置
        /// </summary>
        protected int m_StoreType;
        /// <summary>
        /// 是否启用自动生成并创建run
        /// </summary>
        protected bool m_IsAutoCreateRun;


        /// <summary>
        /// 上一次设置的最小采样间隔
        /// </summary>
        private float m_SampleIntervalValue;
        /// <summary>
        /// 上一次设置的最小采样间隔单位
        /// </summary>
        private int m_SampleIntervalType;
        /// <summary>
        /// 用户选择的项目工程
        /// </summary>
        private string m_UserSelectProjectPath;
        /// <summary>
        /// 游标数据保存路径
        /// </summary>
        private string m_CursorDataSavePath;

        /// <summary>
        /// 是否需要在加载历史run数据时，进行自动生成
        /// </summary>
        private bool m_IsAutoGenerateRun = false;
        #endregion

        /// <summary>
        /// 默认存储Project文件夹
        /// </summary>
        public string DefaultProjectDir
        {
            get { return m_DefaultProjectDir; }
            set
            {
                // Setting the default folder also resets the current selection to it, so when both
                // change, assign DefaultProjectDir first and CreateProjectDir second, or the
                // current choice is overwritten.
                string str = SystemGlobalOption.GetDir(value);
                m_DefaultProjectDir = str;
                m_CreateProjectDir = str;
            }
        }
        /// <summary>
        /// 当前选择的存储Project文件夹
        /// </summary>
        public string CreateProjectDir
        {
            get { return m_CreateProjectDir; }
            set
            {
                // SetStartNum and the existence checks join ProjectName straight onto this value
                // with no separator in between, so the stored text is expected to end with a path
                // separator.
                string str = SystemGlobalOption.GetDir(value);
                m_CreateProjectDir = str;
            }
        }
        /// <summary>
        /// 对应的项目名称
        /// </summary>
        public string ProjectName
        {
            get { return m_ProjectName; }
            set
            {
                // The rescan runs only on an actual change, so assigning the same name again keeps
                // a StartNum that GetNewRunNameAndChangeIndex(true) has already advanced.
                bool isChange = false;
                if (m_ProjectName != value)
                    isChange = true;    // 项目名称改变

                m_ProjectName = value;

                // SetStartNum reads CreateProjectDir and the run name, so set the folder before
                // the name; changing the folder alone does not trigger a rescan.
                if (isChange)
                    // 重新设置自动编号的开始值
                    SetStartNum();
            }
        }
        /// <summary>
        /// 对应的项目的Run名称
        /// </summary>
        public string RunName
        {
            get { return m_RunName; }
            set
            {
                bool isChange = false;
                if (m_RunName != value)
                    isChange = true;    // 运行名称改变

                m_RunName = value;

                // A new run name changes the prefix that SetStartNum matches folder names against,
                // so the next free number is recalculated here as well.
                if (isChange)
                    // 重新设置自动编号的开始值
                    SetStartNum();
            }
        }
        /// <summary>
        /// 设置标记用户是否更改过测试名称，用于参数自动设置测试名称
        /// </summary>
        public bool IsUserChangeTestName
        {
            get 
            {
                return m_IsUserChangeTestName; 
            }
            set
            {
                m_IsUserChangeTestName = value;
            }
        }
        /// <summary>
        /// 设置标记用户是否更改过项目名称，用于参数自动设置测试名称
        /// </summary>
        public bool IsUserChangeProjectName
        {
            get 
            {
                return m_IsUserChangeProjectName; 
            }
            set
            {
                m_IsUserChangeProjectName = value;
            }
        }
        /// <summary>
        /// 默认参数文件夹
        /// </summary>
        public string DefaultParamDir
        {
            get { return m_DefaultParamDir; }
            set
            {
                // Same pairing as DefaultProjectDir: the current parameter folder follows the
                // default whenever the default is assigned.
                string str = SystemGlobalOption.GetDir(value);
                m_DefaultParamDir = str;
                m_CreateParamDir = str;
            }
        }
        /// <summary>
        /// 当前选择的保存参数文件夹
        /// </summary>
        public string CreateParamDir
        {
            get { return m_CreateParamDir; }
            set
            {
                // Unlike DefaultParamDir, this leaves the default folder untouched.
                m_CreateParamDir = SystemGlobalOption.GetDir(value);
            }
        }
        /// <summary>
        /// 最近一次运行的参数文件路径
        /// </summary>
        public string LastParamPath
        {
            get { return m_LastParamPath; }
            set { m_LastParamPath = value; }
        }
        /// <summary>
        /// 是否周期性创建Run
        /// </summary>
        public bool IsDateStoring
        {
            get { return m_IsDateStoring; }
            set { m_IsDateStoring = value; }
        }
        /// <summary>
        /// 年月日显示格式
        /// </summary>
        public string DateStrFormat
        {
            get { return m_DateStrFormat; }
            set { m_DateStrFormat = value; }
        }
        /// <summary>
        /// 是否根据时分秒周期控制
        /// </summary>
        public bool IsTimeStoring
        {
            get { return m_IsTimeStoring; }
            set { m_IsTimeStoring = value; }
        }
        /// <summary>
        /// 时分秒字符串格式
        /// </summary>
        public string TimeStrFormat
        {
            get { return m_TimeStrFormat; }
            set { m_TimeStrFormat = value; }
        }
        /// <summary>
        /// 是否自动进行编号
        /// </summary>
        public bool IsNumStoring
        {
            // Numbering only affects names when IsAutoCreateRun is also true; otherwise
            // GetNewRunNameAndChangeIndex returns the bare RunName and SetStartNum skips its scan.
            get { return m_IsNumStoring; }
            set { m_IsNumStoring = value; }
        }
        /// <summary>
        /// 自动编号开始值
        /// </summary>
        public int StartNum
        {
            get { return m_StartNum; }
            // Assigning directly does not look at existing run folders; only SetStartNum derives
            // the value from them.
            set { m_StartNum = value; }
        }
        /// <summary>
        /// 自动编号时，数字默认长度
        /// </summary>
        public int NumDefaultLength
        {
            get { return m_NumDefaultLength; }
            // This is a minimum width, not a fixed one: with 3, number 5 shows as "005", but 1234
            // stays "1234" because PadLeft never truncates.
            set { m_NumDefaultLength = value; }
        }
        /// <summary>
        /// 是否设置采集限制
        /// </summary>
        public bool IsSetStop
        {
            get { return m_IsSetStop; }
            set { m_IsSetStop = value; }
        }
        /// <summary>
        /// 采集值设置
        /// </summary>
        public float StoreValue
        {
            get { return m_StoreValue; }
            // The unit depends on StoreType: megabytes for DATACOUNT_TYPE, hours, minutes or
            // seconds for 1 to 3, and sample points for 4, as converted in GetStopEndPos.
            set { m_StoreValue = value; }
        }
        /// <summary>
        /// 采集类型设置
        /// </summary>
        public int StoreType
        {
            get { return m_StoreType; }
            set { m_StoreType = value; }
        }
        /// <summary>
        /// 是否启用自动生成并创建run
        /// </summary>
        public bool IsAutoCreateRun
        {
            get { return m_IsAutoCreateRun; }
            set { m_IsAutoCreateRun = value; }
        }
        /// <summary>
        /// 是否需要在加载历史run数据时，进行自动生成
        /// </summary>
        public bool IsAutoGenerateRun
        {
            get { return m_IsAutoGenerateRun; }
            // Read by IsNeedUseDelRunData, which returns false whenever this is off.
            set { m_IsAutoGenerateRun = value; }
        }
        /// <summary>
        /// 上一次设置的最小采样间隔
        /// </summary>
        public float SampleIntervalValue
        {
            get { return m_SampleIntervalValue; }
            set { m_SampleIntervalValue = value; }
        }
        /// <summary>
        /// 上一次设置的最小采样间隔单位
        /// </summary>
        public int SampleIntervalType
        {
            get { return m_SampleIntervalType; }
            // IsNeedUseDelRunData adds one before passing this to GetRate, so 0 means hours, 1
            // minutes and 2 seconds.
            set { m_SampleIntervalType = value; }
        }
        /// <summary>
        /// 用户选择的项目工程
        /// </summary>
        public string UserSelectProjectPath
        {
            get { return m_UserSelectProjectPath; }
            set { m_UserSelectProjectPath = value; }
        }

        /// <summary>
        /// 游标数据保存路径
        /// </summary>
        public string CursorDataSavePath
        {
            get { return m_CursorDataSavePath; }
            set { m_CursorDataSavePath = value; }
        }

        /// <summary>
        /// 克隆当前对象
        /// </summary>
        /// <returns></returns>
        public ProjectRunParam Clone()
        {
            // Every field is a string or a value type and strings are immutable, so changing a
            // setting on the clone leaves the original unchanged.
            return (ProjectRunParam)this.MemberwiseClone();
        }

        /// <summary>
        /// 设置对应文件夹里面已有Run的最大编号 + 1，用于起始自动编号
        /// </summary>
        private void SetStartNum()
        {
            // The scan needs both numbering and automatic run creation; otherwise StartNum keeps
            // whatever value it already has.
            if (m_IsNumStoring && m_IsAutoCreateRun)
            {
                // The folder that holds this project's run folders, built by plain concatenation
                // of the current folder, the project name and a backslash.
                string str = string.Format("{0}{1}\\", CreateProjectDir,ProjectName);
                // num stays 0 when the folder is missing, no run folder matches, or listing fails
                // before any match, which gives StartNum 1.
                int num = 0;

                // 在设置运行名称的时候
                // 需要考虑自动编号的情况
                // 由于自动编号与日期等部分相关联，因此需要设置自动编号的开始编号
                // 需要遍历当前所有已有的Run文件，计算出起始的编号
                // 默认编号从1开始，如果之前有存储，那么在之前基础上追加自动编号
                if (Directory.Exists(str))
                {
                    // With numbering on, the last "_" segment of the preview name is the number,
                    // and it is cut off below to leave the prefix. Example: RunName "Test", no
                    // date or time part, width 3, StartNum 5 gives "Test_005" and prefix "Test".
                    // With date storing on, the prefix carries the current date text, so only
                    // folders with that same text match, and numbering restarts at 1 for a new
                    // date.
                    string showRunName = GetShowRunName();
                    // Errors while listing are swallowed; num then keeps the highest number found
                    // before the failure.
                    try
                    {
                        // 搜索目录里面已经有的运行保存文件
                        string[] strFiles = Directory.GetDirectories(str);

                        // 计算得到对应的编号
                        if (strFiles != null && strFiles.Length > 0 && showRunName.Contains("_"))
                        {
                            // 作为筛选条件的名字为当前设置的RunName去掉编号部分
                            string runName = showRunName.Substring(0, showRunName.LastIndexOf("_"));
                            bool isFound = false;

                            // 检查之前的编号
                            foreach (string strRunPath in strFiles)
                            {
                                // 提取Run文件夹的名字，不包含路径部分
                                string currRun = strRunPath.Substring(strRunPath.LastIndexOf("\\") + 1);

                                // 跳过编号检查
                                if (!currRun.Contains(runName))
                                    continue;

                                // 确保存在_,如果此Run文件夹名字不存在_，则跳过这个
                                if (!currRun.Contains("_"))
                                    continue;
                                // 提取编号部分
                                string strNum = currRun.Substring(currRun.LastIndexOf("_") + 1);
                                // A folder name ending in "_" has nothing after it and is skipped.
                                if (string.IsNullOrEmpty(strNum))
                                    continue;
                                // Matching uses Contains rather than a prefix test, so
                                // "MyTest_009" also counts for prefix "Test". Example: folders
                                // Test_002, Test_007 and Other_009 give 7, and StartNum becomes 8.
                                int currIndex = ObdeVio.ExtFun.ToInt(strNum);
                                // The first match is taken whatever its value and later ones only
                                // when larger, so num ends as the largest number among the
                                // matching folders.
                                if (!isFound || currIndex > num)
                                {
                                    isFound = true;
                                    num = currIndex;
                                }
                            }
                        }
                    }
                    catch { }
                }

                // 增加开始
                StartNum = num + 1;
            }
        }
        /// <summary>
        /// 根据数据计数时间类型来获取存储时间和数据量的转换比率
        /// </summary>
        /// <param name="timeType"></param>
        /// <returns></returns>
        public int GetRate(int timeType)
        {
            // Returns seconds per unit: 3600 for hours, 60 for minutes and 1 for seconds.
            // DATACOUNT_TYPE, TIME_POINT_TYPE and any unknown value fall to the default of 1. For
            // example, GetRate(TIME_MINUTE_TYPE) returns 60.
            int rate = 1;
            int index = timeType;
            switch (index)
            {
                // 根据数据量计数 
                default:
                    rate = 1;
                    break;
                // 根据时间计数，小时
                case TIME_HOUR_TYPE:
                    rate = 3600;
                    break;
                // 根据时间计数，分钟
                case TIME_MINUTE_TYPE:
                    rate = 60;
                    break;
                // 根据时间计数，秒
                case TIME_SECOND_TYPE:
                    rate = 1;
                    break;
            }

            return rate;
        }

        /// <summary>
        /// 根据设置获取对一个的Run名称
        /// </summary>
        /// <returns></returns>
        public string GetShowRunName()
        {
            // Preview only: StartNum is not consumed. SetStartNum and CheckRunFileNameExist both
            // use this form.
            return GetNewRunNameAndChangeIndex(false);
        }

        /// <summary>
        /// 根据设置生成一个新的名称，根据isChangeNum是否对自动编号进行递增
        /// </summary>
        /// <param name="isChangeNum">是否需要递增编号</param>
        /// <returns></returns>
        public string GetNewRunNameAndChangeIndex(bool isChangeNum)
        {
            // Date and time parts come from one clock reading, so they agree with each other; each
            // call reads the clock again, so calls made at different moments can return different
            // names.
            DateTime now = DateTime.Now;
            string name = m_RunName;
            // 未启用自动生成时，直接使用设置的名称
            if (!m_IsAutoCreateRun)
                return name;
            // Segments are appended in a fixed order (date, time, number), each preceded by "_".
            // With only numbering on, width 3 and StartNum 7, RunName "Run" becomes "Run_007".
            if (m_IsDateStoring)
            {
                name = name + "_" + now.ToString(m_DateStrFormat);
            }
            if (m_IsTimeStoring)
            {
                name = name + "_" + now.ToString(m_TimeStrFormat);
            }
            // 获得自动编号部分
            if (m_IsNumStoring)
            {
                // PadLeft pads the number with zeros up to NumDefaultLength and leaves longer
                // numbers as they are.
                name = name + "_" + m_StartNum.ToString().PadLeft(m_NumDefaultLength, '0');
                // With isChangeNum true, this call uses 7 and leaves StartNum at 8, so the next
                // call yields "Run_008". Nothing is incremented when numbering is off or
                // auto-creation is disabled.
                if (isChangeNum)
                    m_StartNum++;
            }

            return name;
        }
        /// <summary>
        /// 根据当前设置，检查对应的文件是否存在
        /// </summary>
        /// <returns></returns>
        public bool CheckRunFileNameExist()
        {
            // The initial value is always overwritten below.
            bool isExist = true;
            string strPath = CreateProjectDir;
            // 根据设置的自动编号规则，计算得到对应的编号
            // 检查之前的编号
            strPath = string.Format("{0}{1}\\{2}\\{2}.{3}", strPath, ProjectName, GetShowRunName(), ProjectRunParam.RUN_SUFFIX);
            // The path checked is folder + ProjectName\name\name.dhprj. For project "P" and name
            // "Run_005", that is "P\Run_005\Run_005.dhprj" under the current folder. A run folder
            // without this file counts as absent.
            if (System.IO.File.Exists(strPath))
            {
                isExist = true;
            }
            else
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// 根据当前设置，检查对应的项目工程文件是否存在
        /// </summary>
        /// <returns></returns>
        public bool CheckProjectFileNameExist()
        {
            // The path checked is folder + ProjectName\ProjectName.dhsln, so only a project file
            // inside its own same-named folder counts.
            bool isExist = false;
            string strPath = CreateProjectDir;
            // 根据设置的自动编号规则，计算得到对应的编号
            // 检查之前的编号
            strPath = string.Format("{0}{1}\\{1}.{2}", strPath, ProjectName, ProjectRunParam.PROJECT_SUFFIX);

            if(!System.IO.File.Exists(strPath))
                isExist = false;
            else
                isExist = true;

            return isExist;
        }

        /// <summary>
        /// 检测并设置默认存储Project文件夹
        /// </summary>
        public void CheckAndSetDefaultProjectDir()
        {
            // Fallback chain: ensure BaseDir\Projects exists, replace a missing default folder
            // with it, then replace a missing current folder with the default. Directory.Exists
            // returns false for null or empty text, so folders never loaded also fall back. Fields
            // are assigned directly, bypassing GetDir, and the built path already ends in a
            // backslash. Exceptions are swallowed, leaving the fields as they were at that point.
            try
            {
                // The literal "Projects" equals DEFAULT_PROJECTDIR.
                string projectDir = Path.Combine(ObdeVio.Utility.BaseDir, "Projects") + "\\";
                // 创建目录
                if (!Directory.Exists(projectDir))
                    Directory.CreateDirectory(projectDir);
                // 检测用户使用的默认存储路径是否可用
                if (!Directory.Exists(m_DefaultProjectDir))
                    m_DefaultProjectDir = projectDir;
                // 当前存储路径不可用时，设置为默认存储路径
                if (!Directory.Exists(CreateProjectDir))
                    m_CreateProjectDir = m_DefaultProjectDir;
            }
            catch { }
        }

        /// <summary>
        /// 检测并设置默认存储参数文件夹
        /// </summary>
        public void CheckAndSetDefaultParamDir()
        {
            try
            {
                // Same chain as the project folders, rooted at BaseDir\Params.
                string paramDir = Path.Combine(ObdeVio.Utility.BaseDir, DEFAULT_PARAMDIR) + "\\";
                // 创建目录
                if (!Directory.Exists(paramDir))
                    Directory.CreateDirectory(paramDir);
                // 检测用户使用的默认存储路径是否可用
                if (!Directory.Exists(m_DefaultParamDir))
                    m_DefaultParamDir = paramDir;
                // 当前参数路径不可用时，设置为默认参数路径
                if (!Directory.Exists(m_CreateParamDir))
                    m_CreateParamDir = m_DefaultParamDir;
            }
            catch { }
        }


        /// <summary>
        /// 根据采样频率，数据点字节数和所选择的采集限制获取截止位置
        /// </summary>
        /// <param name="sampleFreq"></param>
        /// <param name="oneTotalDataBytes"></param>
        /// <param name="endPos"></param>
        /// <returns>是否需要进行截止设置</returns>
        public bool GetStopEndPos(float sampleFreq, int oneTotalDataBytes, out long endPos)
        {
            // Returns false with endPos 0 when no stop limit is set. Otherwise endPos is rate
            // times StoreValue, measured in sample points.
            bool isNeedSet = false;

            // 默认不需要设置
            endPos = 0;
            // 判断是否设置为需要截止
            if (!IsSetStop)
                return false;
            // Set before the switch; only the default branch clears it again.
            isNeedSet = true;

            float rate = 0;
            // The labels DATACOUNT_TYPE + 1 to + 4 equal TIME_HOUR_TYPE, TIME_MINUTE_TYPE,
            // TIME_SECOND_TYPE and TIME_POINT_TYPE.
            switch (StoreType)
            {
                // 采集字节数
                case DATACOUNT_TYPE:
                    // StoreValue is in megabytes and rate is points per megabyte. With 8 bytes per
                    // point and 2 MB: rate 131072, endPos 262144.
                    rate = (1024f * 1024f) / oneTotalDataBytes;
                    break;
                // 采集时间，小时
                case DATACOUNT_TYPE + 1:
                    // With a sample frequency of 1000 and StoreValue 0.5 hours: rate 3,600,000,
                    // endPos 1,800,000.
                    rate = sampleFreq * 60 * 60;
                    break;
                // 采集时间，分钟
                case DATACOUNT_TYPE + 2:
                    rate = sampleFreq * 60;
                    break;
                // 采集时间，秒
                case DATACOUNT_TYPE + 3:
                    rate = sampleFreq;
                    break; 
                // 采集点数
                case DATACOUNT_TYPE + 4:
                    // StoreValue is already a point count; for example, 2500.7 gives endPos 2500
                    // after truncation.
                    rate = 1;
                    break;   
                // 未知类型，不进行截止设置
                default:
                    // An unknown type returns false, and since rate stays 0, endPos is 0.
                    isNeedSet = false;
                    break;
            }

            // The cast to long truncates toward zero.
            endPos = (long)((rate * StoreValue));

            return isNeedSet;
        }
                
        /// <summary>
        /// 把参数保存到XmlElement
        /// </summary>
        /// <param name="node"></param>
        public void Save(System.Xml.XmlElement node)
        {
            // New elements are appended and existing children are not removed, so saving twice
            // into the same node produces duplicates; Load applies them in order and the last one
            // wins.
            XmlElement xmlNew = null;

            // Element order does not matter to Load, which dispatches on element name.
            xmlNew = node.OwnerDocument.CreateElement(CREATEPARAMDIR);
            xmlNew.InnerText = m_CreateParamDir;
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(DEFAULTPARAMDIR);
            xmlNew.InnerText = m_DefaultParamDir;
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(XML_CREATEPROJECTDIR);
            xmlNew.InnerText = CreateProjectDir;
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(DEFAULTPROJECTDIR);
            xmlNew.InnerText = m_DefaultProjectDir;
            node.AppendChild(xmlNew);

            // 设置测试的名称
            xmlNew = node.OwnerDocument.CreateElement(RUNNAME);
            xmlNew.InnerText = m_RunName;
            node.AppendChild(xmlNew);

            // 设置项目的名称
            xmlNew = node.OwnerDocument.CreateElement(XML_PROJECTNAME);
            xmlNew.InnerText = m_ProjectName;
            node.AppendChild(xmlNew);

            // 时间戳
            xmlNew = node.OwnerDocument.CreateElement(DATESTORING);
            // bool.ToString writes "True" or "False", which bool.TryParse in SetValue reads back.
            xmlNew.InnerText = m_IsDateStoring.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(DATESTRFORMAT);
            xmlNew.InnerText = m_DateStrFormat;
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(TIMESTORING);
            xmlNew.InnerText = m_IsTimeStoring.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(TIMESTRFORMAT);
            xmlNew.InnerText = m_TimeStrFormat;
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(NUMSTORING);
            xmlNew.InnerText = m_IsNumStoring.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(STARTNUM);
            // The saved value may already have been advanced by GetNewRunNameAndChangeIndex(true),
            // so a reload continues numbering from there.
            xmlNew.InnerText = m_StartNum.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(NUMDEFAULTLENGTH);
            xmlNew.InnerText = m_NumDefaultLength.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(SETSTOP);
            xmlNew.InnerText = m_IsSetStop.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(STOREVALUE);
            xmlNew.InnerText = m_StoreValue.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(STORETYPE);
            xmlNew.InnerText = m_StoreType.ToString();
            node.AppendChild(xmlNew);
          
            //启用周期性创建Run
            xmlNew = node.OwnerDocument.CreateElement(CYCCREATERUN);
            xmlNew.InnerText = m_IsAutoCreateRun.ToString();
            node.AppendChild(xmlNew);
            //是否加载历史数据run并自动生成分析文件
            xmlNew = node.OwnerDocument.CreateElement(XML_IsAutoGenerateRun);
            xmlNew.InnerText = IsAutoGenerateRun.ToString();
            node.AppendChild(xmlNew);

            // 新增，运行参数中发布和存储最后的运行参数    
            xmlNew = node.OwnerDocument.CreateElement(LASTPARAMPATH);
            // The field m_LastParamPath is not written; the path saved is the default parameter
            // folder joined to LAST_PARAM_NAME with no separator, and Load puts that derived text
            // into LastParamPath.
            xmlNew.InnerText = m_DefaultParamDir + LAST_PARAM_NAME;
            node.AppendChild(xmlNew);

            // 采样间隔
            xmlNew = node.OwnerDocument.CreateElement(XML_SAMPLEINTERVALVALUE);
            xmlNew.InnerText = this.SampleIntervalValue.ToString();
            node.AppendChild(xmlNew);

            xmlNew = node.OwnerDocument.CreateElement(XML_SAMPLEINTERVALTYPE);
            xmlNew.InnerText = this.SampleIntervalType.ToString();
            node.AppendChild(xmlNew);

            // 用户上一次选择的工程项目路径
            xmlNew = node.OwnerDocument.CreateElement(Xml_UserSelectProjectPath);
            // An unset path is written as an empty element. The same applies to the cursor path below.
            xmlNew.InnerText = this.m_UserSelectProjectPath;
            node.AppendChild(xmlNew);

            // 游标数据保存路径
            xmlNew = node.OwnerDocument.CreateElement(Xml_CursorDataSavePath);
            xmlNew.InnerText = this.m_CursorDataSavePath;
            node.AppendChild(xmlNew);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="node"></param>
        public void Load(XmlNode node)
        {
            // Elements not present in the XML leave their fields unchanged, and unknown names are
            // ignored.
            for (int i = 0; i < node.ChildNodes.Count; i++)
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);

            // The folder checks run after every child is read, so they see the loaded folders
            // regardless of element order.
            CheckAndSetDefaultProjectDir();
            CheckAndSetDefaultParamDir();
        }

        /// <summary>
        /// 根据节点名称设置相应的值
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // A property cannot be passed as an out argument, so IsAutoGenerateRun is parsed into
            // this local first.
            bool isValue = false;
           
            switch (strName)
            {
                // Only this folder goes through its setter. The default folders are written to
                // fields directly, so loading DefaultProjectDir does not overwrite the current
                // folder the way the DefaultProjectDir setter would.
                case XML_CREATEPROJECTDIR:
                    CreateProjectDir = strValue;
                    break;
                case DEFAULTPROJECTDIR:
                    m_DefaultProjectDir = strValue;
                    break;
                case CREATEPARAMDIR:
                    m_CreateParamDir = strValue;
                    break;
                case DEFAULTPARAMDIR:
                    m_DefaultParamDir = strValue;
                    break;
                // The name fields are assigned directly, so the ProjectName and RunName setters
                // are not triggered, no rescan happens, and the StartNum read from the file is
                // kept.
                case RUNNAME:
                    m_RunName = strValue;
                    break;
                case XML_PROJECTNAME:
                    m_ProjectName = strValue;
                    break;
                case DATESTORING:
                    // On unparsable text, TryParse sets the out field to false or 0, so a
                    // malformed element resets its setting instead of keeping the previous value.
                    bool.TryParse(strValue, out m_IsDateStoring);
                    break;
                case DATESTRFORMAT:
                    m_DateStrFormat = strValue;
                    break;
                case TIMESTORING:
                    bool.TryParse(strValue, out m_IsTimeStoring);
                    break;
                case TIMESTRFORMAT:
                    m_TimeStrFormat = strValue;
                    break;
                case NUMSTORING:
                    bool.TryParse(strValue, out m_IsNumStoring);
                    break;
                case STARTNUM:
                    int.TryParse(strValue, out m_StartNum);
                    break;
                case NUMDEFAULTLENGTH:
                    int.TryParse(strValue, out m_NumDefaultLength);
                    break;
                case SETSTOP:
                    bool.TryParse(strValue, out m_IsSetStop);
                    break;
                case STOREVALUE:
                    float.TryParse(strValue, out m_StoreValue);
                    break;
                case STORETYPE:
                    int.TryParse(strValue, out m_StoreType);
                    break;
                case CYCCREATERUN:
                    bool.TryParse(strValue, out m_IsAutoCreateRun);
                    break;
                case XML_IsAutoGenerateRun:
                    bool.TryParse(strValue, out isValue);
                    IsAutoGenerateRun = isValue;
                    break;
                case LASTPARAMPATH:
                    m_LastParamPath = strValue;
                    break;
                // 采样间隔
                case XML_SAMPLEINTERVALVALUE:
                    float.TryParse(strValue, out m_SampleIntervalValue);
                    break;
                case XML_SAMPLEINTERVALTYPE:
                    int.TryParse(strValue, out m_SampleIntervalType);
                    break;
                case Xml_UserSelectProjectPath:
                    m_UserSelectProjectPath = strValue;
                    break;
                case Xml_CursorDataSavePath:
                    m_CursorDataSavePath = strValue;
                    break;
                // Unknown element names are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// 是否需要使用删除已经保存的运行数据
        /// </summary>
        /// <returns></returns>
        public bool IsNeedUseDelRunData()
        {
            bool isValue = false;

            // Returns true only when auto-generation is on and the configured sample interval is
            // zero.
            isValue = IsAutoGenerateRun;

            //首先判断是否设置了开启自动生成
            //如果没有启用自动生成分析文件的话，则自动存储Run所需数据的文件可以不用删除
            if (!isValue)
                return false;

            float rate = 0;
            // Adding one maps interval type 0, 1 and 2 onto hours, minutes and seconds in GetRate;
            // any other value gets a rate of 1.
            rate = GetRate(SampleIntervalType + 1);
            float SampleTime = SampleIntervalValue * rate;
            // GetRate never returns less than 1, so SampleTime is zero exactly when
            // SampleIntervalValue is zero. For example, 0.5 with type 1 gives 30 and returns
            // false, while 0 returns true.
            if (SampleTime != 0)
                return false;

            return true;
        }
    }
}
