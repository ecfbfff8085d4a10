using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 三向信号文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class ThreeDirectionHeader : SignalHeader
    {
    }
}
