using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 一帧FlexRay数据（存盘时每帧前加8字节位置）。树中没有给出存盘格式，这里按FlexRay帧的组成排列：
    /// 帧ID、周期计数、通道、有效数据长度（字）、标志、帧头CRC，以及最长254字节的数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class FlexRay_Data
    {
        public ushort nFrameID;         //帧ID(11位)
        public byte nCycleCount;        //周期计数(0~63)
        public byte nChannel;           //通道A/B
        public byte nPayloadLength;     //有效数据长度(字，1字=2字节)
        public byte nFlags;             //帧头标志
        public ushort nHeaderCRC;       //帧头CRC
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 254)]
        public byte[] cData = new byte[254];
    }
}
