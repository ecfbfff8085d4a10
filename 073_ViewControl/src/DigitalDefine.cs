using Display;
using System.Windows.Forms;
using AnalysisInterface;
using Microsoft.Win32;

namespace ViewControl
{
    /// <summary>
    /// 系统状态图控件的常量定义
    /// 20140812新增
    /// </summary>
    public class DigitalDefine
    {
        /// <summary>
        /// Name ID the plug-in hands to the host as ChatNameID; keep it stable so the host can find
        /// this chart.
        /// </summary>
        public const int CHAT_NAMEID = 2551;
    }

    /// <summary>
    /// Statistic shown in a readout, the numbers DigitalChatView switches on (0 is the instant value).
    /// </summary>
    public enum ValueType
    {
        Instant = 0,
        Mean = 1,
        Max = 2,
        Min = 3,
        Rms = 4,
        VAL = 5,
    }

    /// <summary>
    /// Time formats kept in the decimal-count field, as DigitalChatView reads them.
    /// </summary>
    public enum E_T_Format
    {
        E_TFORMAT_HHMMSS = -2,
        E_TFORMAT_YYYYMMDD = -1,
    }

    /// <summary>
    /// NTP time channels' measure types (Algorithm.SignalAttri: 56 device time, 57 reference time).
    /// </summary>
    public enum MeasureType
    {
        EMT_NTP_CLIENT = Algorithm.SignalAttri.MEASURE_TYPE_NTP_MACTIME,
        EMT_NTP_SERVER = Algorithm.SignalAttri.MEASURE_TYPE_NTP_REFTIME,
    }

}
