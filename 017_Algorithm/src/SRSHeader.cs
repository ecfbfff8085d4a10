using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 冲击响应谱信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SRSHeader : SignalHeader
    {
        /// <summary>加窗参数</summary>
        public WindowParam m_WindowParam = new WindowParam();
    }
}
