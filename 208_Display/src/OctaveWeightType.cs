namespace Display
{
    /// <summary>
    /// 倍频程计权类型；前13项的次序与倍频程设置界面的计权下拉框一致(SelectedIndex即枚举值).
    /// </summary>
    public enum OctaveWeightType
    {
        Wk = 0,         //生物力学
        Wd,             //垂直运动及横摇
        Wf,             //铅垂振动全身舒适
        Wc,             //水平运动及横摇
        We,             //垂直及横摇振动昏厥虚脱易感性
        A,              //A计权
        B,              //B计权
        C,              //C计权
        Unweighted,     //Z计权（线性）
        D,              //D计权
        On,             //无加权
        Wj,             //垂直全身静态位于弹性平面上
        Wm,             //人：根均方值法
        Wb,             //铅垂振动安全和健康
        WA,             //声振公度方向计权
        WV,             //声振分析根方位计权
        WK,             //声振分析基于ΔL计权
        W02,            //建筑：铅垂方向
        SHOCK_WX_2,     //铅锤向冲击及振动计权
        SHOCK_WD_2      //水平向冲击及振动计权
    }

    /// <summary>
    /// 倍频程曲线的信号类别(与Condition.m_YSignalType比较)
    /// </summary>
    public enum _SignalType
    {
        Sound = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE_SOUND,     //音频模块中的倍频程
        Power = Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_SOUNDPOWER_OCT,   //1/1倍频程声功率
        Vibration = -1                                              //振动倍频程：树中没有对应的信号代码
    }
}
