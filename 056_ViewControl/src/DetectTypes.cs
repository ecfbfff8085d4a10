/*
 * Holds integer code tables for detection function, curve data source, curve data type and
 * time-statistic type, together with plain parameter holders. The DetectFuncID and SignalType
 * setters of AirconditionParam copy each new value into m_CtrlAttri when it exists, keeping the
 * two objects in step. A value set while m_CtrlAttri is null is not copied into it later by these
 * setters.
 */
using Display;
using Algorithm;
namespace ViewControl
{
    public class DETECT_FUNC_ID
    {
        public const int DETECT_FUNC_PARAM_SETTING = 0x0;  //参数设置
        public const int DETECT_FUNC_CURVE_STRAIN = 0x1;

        public const int DETECT_FUNC_CURVE_A = 0x2;
        public const int DETECT_FUNC_CURVE_V = 0x3;
        public const int DETECT_FUNC_CURVE_D = 0x4;
    }
    public class DETECT_CURVE_SIGNAL_TYPE
    {
        public const int DETECT_CURVE_SIGNAL_TIME = 0; //曲线数据来源于时域
        public const int DETECT_CURVE_SIGNAL_FFT = 1; //曲线数据来源于频域
    }

    /// <summary>
    /// 针对光的分块插值算法相关参数
    /// </summary>
    public class SetupParam
    {
        //分块插值的精度
        public int m_nPrecision = 1;

        //分块插值的采样点数
        public int m_nAnalysisPoints = 1024;

        /// <summary>
        /// 进行诊断时提取的峰值数目（5~9）
        /// </summary>
        public int m_nRankCount = 2;
        
        /// <summary>
        /// 高通滤波的下截频率
        /// </summary>
        public float m_fltDownFreq = 3.0f;
    }
    
    public class DETECT_CURVE_DATA_TYPE
    {
        public const int DETECT_CURVE_ORIGINAL_DATA = 0; //原始数据
        public const int DETECT_CURVE_FILTERED_DATA = 1; //滤波数据
    }

    public class DETECT_CURVE_STAT_TYPE
    {
        /// <summary>
        /// This count matches the six statistic indices 0 to 5 that follow. DataView loops over
        /// exactly six entries of m_bStat and m_nStatCol using these positions.
        /// </summary>
        public const int DETECT_CURVE_COUNT = 6; //时域统计类型个数
        public const int DETECT_STAT_TOTAL = 0; //总值
        public const int DETECT_STAT_PSP = 1;  //均值
        public const int DETECT_STAT_VIR = 2; //峰峰值
        public const int DETECT_STAT_PEAK = 3; //峰值
        public const int DETECT_STAT_MAX = 4; //最大值
        public const int DETECT_STAT_MIN = 5; //最小值
    }
    public class DetectCtrlAttri
    {
        /// <summary>
        /// This default matches the default of AirconditionParam.m_nDetectFuncID below.
        /// </summary>
        public int m_nDetectFuncID = DETECT_FUNC_ID.DETECT_FUNC_CURVE_STRAIN;  //左边主界面显示类型
        public int m_nSignalType;

        //曲线数据类型
        public int m_nCurveDataType;
        /// <summary>
        /// One flag per statistic index; a false entry hides the matching time-domain table column.
        /// It is not allocated here, so it must hold at least six entries before DataView builds
        /// its columns.
        /// </summary>
        public bool[] m_bStat;
        /// <summary>
        /// 各个类型对应的数据对应的列，在datagrid中，通过ClearColumns方法清除列，通过
        /// 这个数组找到对应的列数
        /// </summary>
        public int[] m_nStatCol;
        public int m_nTotalStatSel;
    }
    public partial class AirconditionParam
    {
        public SetupParam m_SetupParam;

        private int m_nDetectFuncID = DETECT_FUNC_ID.DETECT_FUNC_CURVE_STRAIN;
        /// <summary>
        /// The backing field is always set, and the mirror copy in m_CtrlAttri is updated only when
        /// m_CtrlAttri is not null.
        /// </summary>
        public int DetectFuncID 
        { 
            get 
            { 
                return m_nDetectFuncID;
            } 
            set 
            { 
                m_nDetectFuncID = value;

                if (m_CtrlAttri != null)
                {
                    m_CtrlAttri.m_nDetectFuncID = value;
                }
            }
        }

        private int m_nSignalType;
        /// <summary>
        /// DataView compares this value with AIRCONDITION_SIGNAL_TYPE values to choose between
        /// time-domain and frequency-domain curves and columns.
        /// </summary>
        public int SignalType 
        { 
            get 
            { 
                return m_nSignalType; 
            } 
            set 
            { 
                m_nSignalType = value;

                if (m_CtrlAttri != null)
                {
                    m_CtrlAttri.m_nSignalType = value;
                }
            } 
        }
        public int m_nWorkType;
        public string m_strWorkTypeName = "";
        public int m_nLabIndex;
        public int m_nLabCount = 5;

        /// <summary>
        /// 新增数据
        /// </summary>
        public DetectCtrlAttri m_CtrlAttri;

        /// <summary>
        /// 保存检测界面下时域统计X轴范围
        /// </summary>
        public double m_dbTimeScreenMinX;
        /// <summary>
        /// These defaults give a 0 to 1.0 range until a range is saved from the curve; the stored
        /// range is pushed back to the chat's X axis in time mode.
        /// </summary>
        public double m_dbTimeScreenMaxX = 1.0;
    }
}
