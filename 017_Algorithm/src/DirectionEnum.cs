using System.Xml.Serialization;

namespace Algorithm
{
    /// <summary>
    /// 方向枚举
    /// </summary>
    public enum DirectionEnum
    {
         /// <summary>
        /// 非X\Y\Z轴
        /// </summary>
        None = -1,

        /// <summary>
        /// X轴
        /// </summary>
        X = 0,

        /// <summary>
        /// Y轴
        /// </summary>
        Y,

        /// <summary>
        /// Z轴
        /// </summary>
        Z
    }
}
