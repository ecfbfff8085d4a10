namespace Algorithm
{
    /// <summary>
    /// 数据组提示的文本编号(选定，见Msg)
    /// </summary>
    public enum TextStrIndex
    {
        IDS_OPEN = 30005,                       //打开
        IDS_NEW = 30006,                        //新建
        IDS_OPENORCREATE_FILE_FAILEDEX = 30007, //{0}文件{1}失败
        IDS_GROUP_DELETE_MSG1 = 30008,          //正在删除第
        IDS_GROUP_DELETE_MSG2 = 30009,          //组数据
        IDS_HARDDATADEL3 = 30010,               //正在删除数据
    }
}
