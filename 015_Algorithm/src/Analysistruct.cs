using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 每个32块为一组块
	/// 每个块内存放32路GPS信号，BDS最多支持37颗卫星，则包含5个GPS信号块
    /// 每一个32个信号块结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DATAPOS
    {
        /// <summary>
        /// Total length of this memory segment, not the length of one channel.
        /// </summary>
        public Int64 nTotalDataPos;				/* 该内存段的实际总长度 */
        public Int64 nPerDataCount;				/* 每路信道存储的时间记录数 */
    }


    /// <summary>
    /// GNSS发送的单通道结构
    /// 每个通道一个时间戳记，为32位时标
    /// 每路信道由准数据、帧信号质量监视信息数据、帧同步状态信息组成。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GPS_CHANNEL
    {
        public Int32 nSatelliteID;				   /* ID是卫星伪随机码的标志ID */
        public Int32 nTrackType;					   /* 跟踪方式记忆跟踪 */
        public Int32 nSignalIntensity;         // 信噪比 ，分辨率为1db，范围为0到10
        public Int32 nIODE;                  /* IODE号 */

        /// <summary>
        /// The U1 marshalling makes each flag one byte in the native layout instead of the default
        /// four-byte BOOL, so field offsets depend on it.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool bExact;                    /* 精度标志 ctrl16b0:0为P 1为C */
        [MarshalAs(UnmanagedType.U1)]
        public bool bTimeApp;                    /* 时间近似标志 ctrl16b1:0为真 1为近似 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bCorrect;                    /* 纠错标志 ctrl16b4:0为出错 1为正确 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bDataMiss;                   /* 数据丢失标志 ctrl16b5:0为丢数 1为正常 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bParityCheck;                /* 校验标志 ctrl16b6:0为不检 1为校验 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bFix;                        /* 定位标志 ctrl16b7:0为否 1为定位 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bMomentumAlert;                /* 速度警告标志 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bAntiSpoof;                    /* 反电子行骗 */
        [MarshalAs(UnmanagedType.U1)]
        public bool bReportedUnhealthy;            /* 异常 */
        public Int32 nAccuracy;                  /* 准确度 */
    }

    /// <summary>
    /// 主数据结构
    /// </summary>
    ///     
    [StructLayout(LayoutKind.Sequential)]
    public struct GPS_POS
    {
        public float fltLAT;                    // 纬度数据，单位：度 北纬为正 
        public float fltLONG;                   // 经度数据，单位：度 东经为正
        public float fltGPSHeight;              // 椭球高，单位：米
        public float fltHeight;                 // 平均海平面高度，单位：米
    }
    /// <summary>
    /// 每1秒1路信道结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BLOCK_POS
    {
         /// <summary>
         /// Together with m_Pos, m_InstantIndex locates one second of one channel. BLOCK_POS_EX has
         /// the same fields with a timestamp added, so keep both layouts in step.
         /// </summary>
         public Int32            m_InstantIndex;    /* 信源索引 */
         /// <summary>
         /// This is an offset relative to the block start in the queue, not an absolute position.
         /// </summary>
         public Int64            m_Pos;             /* 队列中该块的首位置加上ptblock的位置则为真正的位置 */
         public Int64            m_RealIndex;       /* 队列1为0。。队列2为4000 如此计算 */
    }

     /// <summary>
     /// 每1秒1路信道扩展结构
     /// </summary>
    [StructLayout(LayoutKind.Sequential)]
     public struct BLOCK_POS_EX
     {
         public Int32 m_InstantIndex;    /* 信源索引 */
         public Int64 m_Pos;             /* 队列中该块的首位置加上ptblock的位置则为真正的位置 */
         public double m_Time;           /* 时间戳记 */
         public Int64 m_RealIndex;       /* 队列1为0。。队列2为4000 如此计算 */
     }

    /// <summary>
    /// 数据预览类型结构体
    /// </summary>
     [StructLayout(LayoutKind.Sequential)]
     public struct DPOS
     {
         public double x; /* 横坐标 */
         public double y; /* 纵坐标 */
     }

     /// <summary>
     /// Records a sample-status change. The field order and sizes must match the native record
     /// because of the sequential layout.
     /// </summary>
     [StructLayout(LayoutKind.Sequential)]
     public struct CMTSSampleStatus
     {
         /// <summary>
         /// Milliseconds since 1970-01-01; divide by 1000 for Unix seconds.
         /// </summary>
         public long m_Time;   /* 时间毫秒数从1970年1月1号开始 */
         /// <summary>
         /// Marshalled as a fixed 32-character inline buffer. Longer text is cut when marshalled
         /// and shorter text is padded.
         /// </summary>
         [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
         public String m_Status; /* 状态，为字符表示法 */
     };
}
