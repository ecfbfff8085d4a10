namespace ViewControl
{
    /// <summary>
    /// 传递函数
    /// </summary>
    public class TransferCurve
    {
        /// <summary>
        /// 传递函数的名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// X 坐标
        /// </summary>
        public double[] X { get; set; }
        /// <summary>
        /// Y 坐标
        /// </summary>
        public double[] Y { get; set; }
        /// <summary>
        /// 实部
        /// </summary>
        internal double[] re { get; set; }
        /// <summary>
        /// 虚部
        /// </summary>
        internal double[] im { get; set; }

        /// <summary>
        /// The name joins input and output signal names, e.g. "A" and "B" give "A_B"; neither
        /// signal may be null.
        /// </summary>
        internal static string GetName(Algorithm.Signal sIn, Algorithm.Signal sOut)
        {
            return string.Format("{0}_{1}", sIn.GetName(), sOut.GetName());
        }
    }
}
