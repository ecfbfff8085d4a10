using System.Windows;

namespace FlowDesigner
{
    /// <summary>
    /// 元素的位置
    /// </summary>
    public struct Location
    {
        /// <summary>
        /// 左位置
        /// </summary>
        public double Left { get; set; }
        /// <summary>
        /// 上位置
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// The call to this() is required so the auto-property backing fields are assigned before
        /// the setters run.
        /// </summary>
        public Location(double left, double top)
            : this()
        {
            Left = left;
            Top = top;
        }
    }
}
