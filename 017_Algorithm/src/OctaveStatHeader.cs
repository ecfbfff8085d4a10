using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 倍频程统计信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class OctaveStatHeader : SignalHeader
    {
    }
}
