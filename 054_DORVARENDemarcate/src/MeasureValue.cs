using System.Collections.Generic;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 用于保量假画测量
    /// 对测量到的数据进行保存
    /// </summary>
    public class MeasureValueBuffer
    {
        /// <summary>
        /// 测量值列表
        /// </summary>
        public List<float> MeasureValues;

        /// <summary>
        /// 平均值
        /// </summary>
        public float AverageValue;

        /// <summary>
        /// 测量点数
        /// </summary>
        public int MeasureCount;

        /// <summary>
        /// 数据采集点
        /// </summary>
        public int DataBufferEndPos;
    }

    /// <summary>
    /// A measuring range from Min to Max for one channel, identified by MachineId and ChannelId.
    /// </summary>
    public class DecmarcateStatPair
    {
        /// <summary>
        /// 测量范围
        /// </summary>
        public float Min;

        public float Max;

        /// <summary>
        /// 箱体ID
        /// </summary>
        public int MachineId;

        /// <summary>
        /// 通道ID
        /// </summary>
        public int ChannelId;
    }
}
