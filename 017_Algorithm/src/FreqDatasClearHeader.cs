using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 频域数据清除信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FreqDatasClearHeader : SignalHeader
    {
    }
}
