namespace BRARENIA
{
    /// <summary>
    /// 轨迹球的预置观察方向(坐标轴顺序)
    /// </summary>
    public enum ObverseType
    {
        XYZ,
        YXZ,
        YZX,
        ZXY
    }
}
