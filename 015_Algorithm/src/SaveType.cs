namespace Algorithm
{
    /// <summary>
    /// 保存文件头的标志(SaveFileHeader)：计算完成后按结束方式(1)保存
    /// </summary>
    public enum SaveType
    {
        SAVEFILE_TYPE_CALCDATA = 1,
    }
}
