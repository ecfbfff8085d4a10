namespace Algorithm
{
    /// <summary>
    /// 三向算法的计算项(与 ThreeDirectionOption 的各项对应)；值树中无处记载，选定
    /// </summary>
    public enum eSignalProcessType
    {
        ProcessNone = 0,
        ProcessPsp,     //峰峰值
        ProcessVir,     //有效值
        ProcessMax,     //最大值
        ProcessMin,     //最小值
        ProcessEffect,  //合成值
    }
}
