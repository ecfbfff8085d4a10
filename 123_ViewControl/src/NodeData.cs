using ObdeVio;
using System;

namespace ViewControl
{
    /// <summary>
    /// 节点数据
    /// </summary>
    public class NodeData : ICloneable
    {
        /// <summary>
        /// 测点名称
        /// </summary>
        public int TestNo;
        /// <summary>
        /// 测点坐标系
        /// </summary>
        public CoordSystem Coord;
        /// <summary>
        /// X坐标
        /// </summary>
        public double X;
        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y;
        /// <summary>
        /// Z坐标
        /// </summary>
        public double Z;
        /// <summary>
        /// 浅克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
