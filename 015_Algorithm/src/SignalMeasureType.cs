namespace Algorithm
{
    /// <summary>
    /// 扭转信号的工程量纲(SetMeasureType的量纲)：角速度35、角度36(Channel.MEASURE_METERAGE_DEGS/DEG)
    /// </summary>
    public enum SignalMeasureType
    {
        TYPE_TORSION_DEGREE = 35,
        TYPE_TORSION_ANGLE = 36,
    }
}
