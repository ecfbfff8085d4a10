namespace ParamSetup
{
    /// <summary>
    /// 模拟通道设置参数编号(与 Channel.ParamShowDefine 一致)
    /// </summary>
    public enum I3000SetupParamID
    {
        满量程电压值 = Channel.ParamShowDefine.SHOW_CHANNEL_FULLVALUE,
        上限频率 = Channel.ParamShowDefine.SHOW_CHANNEL_UPFREQ,
        输入方式 = Channel.ParamShowDefine.SHOW_CHANNEL_INPUTMODE,
        幅值量程 = Channel.ParamShowDefine.SHOW_MEASURE_METERAGE,
        // No file records the ids of these three parameters; chosen outside ParamShowDefine's ids.
        工作电流参考值 = 9001,
        采样类型 = 9002,
        TEDS安时间平台 = 9003,
    }

    /// <summary>
    /// 仪器类型编号
    /// </summary>
    public enum IntrumentType
    {
        // No file records these instrument numbers; chosen above the numbers the files use.
        INSTRUMENT_NPIEZO = 9001,
        INSTRUMENT_MULTIPOINT = 9002,
    }
}
