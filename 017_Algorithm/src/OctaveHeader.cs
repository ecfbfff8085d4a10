using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 倍频程信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class OctaveHeader : SignalHeader
    {
    }
}
