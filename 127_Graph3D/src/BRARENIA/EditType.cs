namespace BRARENIA
{
    /// <summary>
    /// 坐标范围编辑框正在修改的界限
    /// </summary>
    public enum EditType
    {
        MinX,
        MaxX,
        MinY,
        MaxY,
        MinZ,
        MaxZ
    }
}
