namespace Algorithm
{
    /// <summary>
    /// 疲劳结果文件的记录：每个统计值一条 float 记录(SaveStatData 按记录计数)，每个文件一个通道
    /// </summary>
    public enum DATATYPE
    {
        FLOAT = 1,
    }

    public enum CHANNELTYPE
    {
        SINGLE = 1,
    }

    /// <summary>
    /// 离线关联后输出信号的状态(SetAlgSignalStatus)，与其他算法相同
    /// </summary>
    public enum STATUS
    {
        READDATA = SignalAttri.SIGNAL_STATUS_OFFLINE,
    }

    /// <summary>
    /// 疲劳分析面板的文本编号(language.xml)；树中无处记载，取选定值
    /// </summary>
    public static class MultiLanguageString
    {
        public const int Src_AnalysisFatigueCtrl_Xaml = 64101;                      //X轴单位
        public const int Src_AnalysisFatigueCtrl_Xaml_P0 = 64102;                   //全选
        public const int Src_AnalysisFatigueCtrl_Xaml_S = 64103;                    //秒
        public const int Common_CalLinearAlg_CurrentGroup_YBH = 64104;              //应变花组
        public const int Common_CalLinearAlg_CurrentGroup_FilterCurve = 64105;      //滤波曲线组
        public const int Common_CalLinearAlg_CurrentGroup_AnalogVoltage = 64106;    //模拟电压组
    }
}
