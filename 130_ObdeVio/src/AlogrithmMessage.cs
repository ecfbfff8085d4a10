namespace ObdeVio
{
    /// <summary>
    /// 工程/运行提示的文字编号(见 config/语言/language.xml)；编号为本处所定
    /// </summary>
    public enum AlogrithmMessage
    {
        NO_ROOT_GROUP = 60411,                  //没有根组
        CANT_CREATE_PRJ_NOW,                    //现在不能创建工程
        PRJ_NAME_NULL,                          //工程名为空
        PRJ_NAME_EMPTY,                         //工程名为空串
        DISK_SPACE_LACKED,                      //磁盘空间不足
        NEW_RUN_PROTECT,                        //新建运行保护
    }
}
