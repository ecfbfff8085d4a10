namespace Algorithm
{
    /// <summary>
    /// 数据所在的机器：本机数据存放在第0个缓冲(块)
    /// </summary>
    public enum MACHINETYPE
    {
        LOCAL = 0,
    }
}
