using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 一帧CAN数据（硬件收发及存盘的格式）：帧头、帧类型、帧结构、4字节ID、数据长度、8字节数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class Can_Data
    {
        public int cheadSignature;      //帧头标志
        public int nType;               //0标准帧，其它扩展帧
        public int nStruct;             //帧结构
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ID = new byte[4];
        public int nDataCount;          //数据长度(字节)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] cData = new byte[8];

        /// <summary>
        /// 标准帧取前两字节高11位，扩展帧取四字节高29位
        /// </summary>
        public int GetCanMsgID()
        {
            if (nType == 0)
            {
                return ((ID[0] & 0xFF) << 3) | ((ID[1] & 0xFF) >> 5);
            }
            return ((ID[0] & 0xFF) << 21) | ((ID[1] & 0xFF) << 13) | ((ID[2] & 0xFF) << 5) | ((ID[3] & 0xFF) >> 3);
        }
    }
}
