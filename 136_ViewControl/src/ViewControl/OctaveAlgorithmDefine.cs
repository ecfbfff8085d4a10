namespace ViewControl
{
    // The ids and codes OctaveAlgorithmControl and its view name; the values are the ones the octave
    // chart's twin (137's OctaveControl and OctaveView) writes out as numbers.

    /// <summary>
    /// 右键菜单的父菜单号(光标、统计、导出)
    /// </summary>
    enum MenuEmun
    {
        POP_CURSOR = 10003,
        POP_STATIST = 10004,
        POP_EXPORT = 10005,
    }

    /// <summary>
    /// 图表延时处理的命令：信号变了，重新取信号
    /// </summary>
    enum WM_TRAN
    {
        WM_RESET_SIGNAL = 141,
    }

    /// <summary>
    /// 计权方式：参数页计权下拉框的序号(Wk, Wd, Wf, Wc, We, A, B, C, 线性, D, 线性1, Wj, Wm)
    /// </summary>
    enum AVERAGE_WEIGHT
    {
        WEIGHTTYPE_A = 5,
        WEIGHTTYPE_B = 6,
        WEIGHTTYPE_C = 7,
        WEIGHTTYPE_LINEAR = 8,
        WEIGHTTYPE_D = 9,
        WEIGHTTYPE_LINEAR_ONE = 10,
    }
}
