using System.Runtime.InteropServices;
namespace Algorithm
{
    /// <summary>
    /// 电缆频谱平均信号的文件头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class CableFFTHeader : FFTHeader
    {
    }
}
