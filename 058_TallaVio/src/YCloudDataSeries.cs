namespace TallaVio
{
    /// <summary>
    /// 与Y轴有联系的云图类型。
    /// </summary>
    public class YCloudDataSeries : D3DataSeries
    {
        #region Property


        /// <summary>
        /// 数据点列数。
        /// </summary>
        public int Columns
        {
            // Number of points per mesh row; points are laid out row by row with this many
            // columns.
            get;
            set;
        }

        /// <summary>
        /// Y轴方向数值中处于中间的计算值，用于覆盖区域取色计算。
        /// </summary>
        public double YBaseValue
        {
            // Colour value zero sits at this Y; colours spread by distance from it relative to
            // YMax - YMin.
            get;
            set;
        }

        /// <summary>
        /// Y轴方向最大值，用于覆盖区域取色计算。
        /// </summary>
        public double YMax
        {
            get;
            set;
        }

        /// <summary>
        /// Y轴方向最小值，用于覆盖区域取色计算。
        /// </summary>
        public double YMin
        {
            get;
            set;
        }
        #endregion
    }
}
