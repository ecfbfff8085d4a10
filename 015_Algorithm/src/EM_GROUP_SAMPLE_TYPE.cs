namespace Algorithm
{
    /// <summary>
    /// 保存文件头的标志(SaveFileHeader)：0正常保存，1停止(结束)时保存
    /// </summary>
    public enum EM_GROUP_SAMPLE_TYPE
    {
        SAVE_TYPE_NORMAL = 0,
        SAVE_TYPE_STOP = 1,
    }
}
