/*
 * Reads two system flags once from the hardware configuration INI into static read-only fields,
 * and holds the recorder plugin's display name ID constant.
 */
using System.Windows.Forms;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 人机交互模块，工具类
    /// </summary>
    public class RecorderHelper
    {
        public static readonly bool IsSYReport;
        public static readonly bool IsknockedDown;
        static RecorderHelper()
        {
            CommonIniFile ini = new CommonIniFile(ValteRio.HardWareCfgPath);
            // Each flag is true only when the key reads exactly 1; a missing key defaults to 0 and
            // so gives false.
            IsSYReport = ini.ReadInt("SystemParameter", "IsLANLAFENReport", 0) == 1;
            IsknockedDown = ini.ReadInt("SystemParameter", "IsknockedDown", 0) == 1;
            ini = null;
        }

        public RecorderHelper()
        {
        }
    }

    /// <summary>
    /// 协议模式自身属性
    /// </summary>
    public class RecorderDefine
    {
        /// <summary>
        /// 界面上的显示的名字
        /// </summary>
        public const int CHAT_NAMEID = 2622;
    }
}
