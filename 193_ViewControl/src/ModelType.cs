namespace ViewControl
{
    /// <summary>
    /// 表格数据模型的种类(BaseModel.GetModelType)，决定表格按哪种布局取数据
    /// </summary>
    public enum ModelType
    {
        Non,
        SerialData,         //时间序列数据
        TimeSignalData,     //时域信号数据
        CommonStat,         //统计量
        ShakeFeeling,       //振动感觉统计量
        Bode,               //波德图
        Tunnel,             //隧道
        StrengthMap,        //强度图
    }
}
