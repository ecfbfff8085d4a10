/*
 * Holds one 3D data series as a settable list of points, together with the shape type, color and
 * legend text that chart code reads from it. Shape type, color and legend keep their type defaults
 * until they are assigned.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace TallaVio
{
    /// <summary>
    /// 三维数据系列类型。
    /// </summary>
    public class D3DataSeries : ID3DataSeries
    {
        #region Constructor

        /// <summary>
        /// 构造函数。
        /// </summary>
        public D3DataSeries()
        {
            // Starts as an empty list, so callers can enumerate or append right away without a
            // null check.
            Points = new List<ID3DataPoint>();
        } 

        #endregion

        #region Method

        /// <summary>
        /// 数据点集合。
        /// </summary>
        public List<ID3DataPoint> Points
        {
            get;
            set;
        }

        /// <summary>
        /// 形状类型。
        /// </summary>
        public ShapeType ShapeType
        {
            get;
            set;
        }

        /// <summary>
        /// 颜色。
        /// </summary>
        public Color Color
        {
            get;
            set;
        }

        /// <summary>
        /// 图例。
        /// </summary>
        public string Legend
        {
            get;
            set;
        }

        #endregion
    }
}
