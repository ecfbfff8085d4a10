namespace Algorithm
{
    /// <summary>
    /// 转换系数
    /// </summary>
    public class TypeRatio
    {
        /// <summary>
        /// 模量Type1
        /// </summary>
        public static float Type1 = 1.5f;
        /// <summary>
        /// 模量Type2
        /// </summary>
        public static float Type2 = 1.6f;
        /// <summary>
        /// 模量Type3
        /// </summary>
        public static float Type3 = 1.7f;
        /// <summary>
        /// 模量Type4
        /// </summary>
        public static float Type4 = 1.8f;
        /// <summary>
        /// 模量Type5
        /// </summary>
        public static float Type5 = 1.9f;
        /// <summary>
        /// 模量Type6
        /// </summary>
        public static float Type6 = 2;
        /// <summary>
        /// 模量Type7
        /// </summary>
        public static float Type7 = 2.1f;


    }
}
