using System.Collections.Generic;

namespace ViewControl
{
    /// <summary>
    /// 切面三维数据接口
    /// </summary>
    public interface ISectionData3D
    {
        /// <summary>
        /// 切面编号
        /// </summary>
        int ID
        { get; }

        /// <summary>
        /// 切面曲线上的点(X、Y、Z)
        /// </summary>
        IList<float[]> Curve
        { get; }

        /// <summary>
        /// 中心点
        /// </summary>
        float[] Center
        { get; }

        /// <summary>
        /// 包络点
        /// </summary>
        float[] Start
        { get; }
    }
}
