using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 扭矩信号文件头：轴的弹性模量、内外径和泊松比
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class TorqueHeader : SignalHeader
    {
        public float fltElasticity;
        public float fltInsideDia;
        public float fltOutsideDia;
        public float fltPosion;
    }
}
