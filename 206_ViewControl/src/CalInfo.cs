using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// Buffer state of one channel: block positions, sample data and current buffer index.
    /// </summary>
    public class CalInfo
    {
        /// <summary>
        /// 某个通道的点位置
        /// </summary>
        public List<DATAPOS> DataPoses { get; set; }
        /// <summary>
        /// 某个通道的数据
        /// </summary>
        public float[] Data { get; set; }

        /// <summary>
        /// 某个通道的当前位置
        /// </summary>
        public int InstantIndex { get; set; }
    }
}
