namespace Algorithm
{
    /// <summary>
    /// 转速数据的装置(仪器)类型：5923同Channel.INSTRUMENT_TYPE.INSTRUMENT_TYPE_5923(12)；
    /// 730、931F装置的编号树中无处记载，选定在Define.INSTRUMENTTYPE_IN之后
    /// </summary>
    public enum _tachotype
    {
        e5923Data = 12,
        e730Data = 205,
        e931FData = 206,
    }
}
