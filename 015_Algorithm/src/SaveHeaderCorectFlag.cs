namespace Algorithm
{
    /// <summary>
    /// 保存文件头的标志(SaveFileHeader)：0正常保存，1结束时保存
    /// </summary>
    public enum SaveHeaderCorectFlag
    {
        Normal = 0,
        End = 1,
    }
}
