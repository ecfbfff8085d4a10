namespace Display
{
    /// <summary>
    /// 线条数据的类型，与DataBuffer的数据类型一致
    /// </summary>
    public enum LINE_DATA_TYPE
    {
        LINETYPEW = 0,          //时间序列数据(带跳变数据)
        LINETYPEConnect = 1,    //块数据
        LINETYPESegment = 2     //统计数据(点段)
    }
}
