using System.Collections.Generic;
using System.Linq;

namespace TallaVio
{
    /// <summary>
    /// 示波器数据系列。
    /// </summary>
    public class YOscilloscopeDataSeries : YCloudDataSeries
    {
        #region Property

        /// <summary>
        /// 获取最后一次点集增加的点。
        /// </summary>
        internal ID3DataPoint[] AddedPoints { get; set; }

        /// <summary>
        /// 获取最后一次点集删除的 X 数值量。
        /// </summary>
        internal int RemovedXCount { get; set; }
        #endregion

        #region PublicMethod
        /// <summary>
        /// 在集合后面追加点。
        /// </summary>
        /// <param name="points"></param>
        public void Append(IEnumerable<ID3DataPoint> points)
        {
            // A null argument leaves both Points and AddedPoints unchanged.
            if (points == null) return;
            Points.AddRange(points);
            // AddedPoints holds only the last appended batch, not the running total.
            AddedPoints = points.ToArray();
        }
        #endregion
    }
}
