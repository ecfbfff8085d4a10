namespace Algorithm
{
    /// <summary>
    /// 主节点类型
    /// </summary>
    public class ALGORITHM_TYPE
    {
        /// <summary>
        /// 应变砌片
        /// </summary>
        public const int YBH_ALGORITHM = 0;            // 应变砌片算法类型

        /// <summary>
        /// 微分积分
        /// </summary>
        public const int DIFFERENTIAL_ALGORITHM = 1;    // 微分积分算法类型
    }
    /// <summary>
    /// 组的类型
    /// </summary>
    public class GROUP_TYPE
    {
        /// <summary>
        /// 托盘组合
        /// </summary>
        public const int PCB_GROUP = 0;
    }
}
