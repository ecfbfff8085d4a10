using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 脉冲计数一帧的解码结果（方向、位置计数、脉冲计数），按此布局存盘
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class PulsData
    {
        public int nCircleDirection;    //0正向，1反向
        public int nPosCounter;         //位置计数
        public int nPulseCounter;       //脉冲计数
    }
}
