namespace TallaVio
{
    /// <summary>
    /// 形状类型
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// Y折线
        /// </summary>
        YPolyline,
        /// <summary>
        /// Z折线
        /// </summary>
        ZPolyline,
        /// <summary>
        /// Z轴云图（3D）
        /// </summary>
        ZCloud,
        /// <summary>
        /// Z轴云图（2D）
        /// </summary>
        ZCloud2D,
        /// <summary>
        /// Y轴示波器
        /// </summary>
        YOscilloscope,
        /// <summary>
        /// 带有点的折线（带有点的线条）
        /// </summary>
        PointedLine,
        /// <summary>
        /// 折线
        /// </summary>
        Polyline,
        /// <summary>
        /// 散点（只画数据点）
        /// </summary>
        Point,
        /// <summary>
        /// 无形状（由绘制它的图表决定）
        /// </summary>
        None
    }
}
