namespace Algorithm
{
    /// <summary>
    /// 频谱报警的算法类型：组只建这一种算法
    /// </summary>
    public enum ALG_TYPE_FFTALARM
    {
        ALG_TYPE_FFTALARM = 0,
    }

    /// <summary>
    /// 频谱报警的组类型：分析只建这一种组
    /// </summary>
    public static class GROUP_TYPE
    {
        public const int GRP_DEFAULT_TYPE = 0;
    }
}
