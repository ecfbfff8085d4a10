using System.Xml.Serialization;

namespace Algorithm
{
    /// <summary>
    /// Dot is 0 and Second is 1 by declaration order; reordering changes any stored value.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 点数据
        /// </summary>
        Dot,

        /// <summary>
        /// 秒数据
        /// </summary>
        Second,
    }
}
