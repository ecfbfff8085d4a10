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
}
