namespace Algorithm
{
    /// <summary>
    /// 硬件数据组的类型(Group.GroupType)，值为TimeDefine中的组ID
    /// </summary>
    public static class Declaration
    {
        public const int Signal_Program = TimeDefine.TIME_GROUP;           //时域(模拟)组
        public const int Signal_OutData = TimeDefine.OUTDATA_GROUP;
        public const int Signal_ValrolorOutData = TimeDefine.VALROLOR_DATA_GROUP;
        public const int Signal_NIMOutData = TimeDefine.NI_DATA_GROUP;
        public const int Signal_EqIOData = TimeDefine.VALROLOR_IO_GROUP;
        public const int Signal_InData = TimeDefine.DIGITAL_GROUP;
    }
}
