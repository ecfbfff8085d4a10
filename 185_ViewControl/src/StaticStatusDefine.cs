// 静态状态图所用、树中无别处持有的编号组(从调用处写出，只含调用到的成员)
namespace ViewControl
{
    /// <summary>
    /// 样本状态管理窗口的提示文字编号，同081 SampleStatusMgrWindow所用的38769-38771
    /// </summary>
    public static class StringIDLoad
    {
        public enum iID
        {
            SampleStatusParamNull = 38769,      //样本状态为空
            SampleStatusIsNotSelect = 38770,    //未选中样本状态
            SampleStatusParamExist = 38771,     //样本状态已存在
        }
    }

    /// <summary>
    /// 静态状态图的查询号：信号列表同图形的QUERY_ID.OPERATE_QUERY_SIGNAL；其余两项无人发送，取QUERY_ID之外的选定值
    /// </summary>
    public enum QueryStaticCmd
    {
        GetShowSignalInfos = Display.QUERY_ID.OPERATE_QUERY_SIGNAL,
        GetCollectRange = 700,
        GetOnlineStatus = 701,
    }

    /// <summary>
    /// IMainController.GetCSControlMode的取值：0为多客户端下的非主服务器(客户端)方式(MainControl读MainServer，144中只读)
    /// </summary>
    public static class CSControlID
    {
        public const int CSControlID_Zenvonia = 0;
    }

    /// <summary>
    /// WpfUtil.SaveFile的文件类型过滤文字编号；CSV过滤文字不在任何语言文件中，取040所选的4076
    /// </summary>
    public static class FileType
    {
        public const int Csv = 4076;
    }

    /// <summary>
    /// 信号测量类型(Signal.GetMeasureType，即通道Channel.MEASURE_TYPE的编号)的范围，MTSParamInfo.ini中每类一节；
    /// 成员树中无处记载：从0起，到MEASURE_TYPE最大编号(195)之后
    /// </summary>
    public enum MTSMeasureType
    {
        MT_None = 0,
        MT_Count = 196,
    }

    /// <summary>
    /// YL表的列：第2列为实时值(同TimeTable与YBHTable)
    /// </summary>
    public enum E_YLTableColumn
    {
        RealValueColumn = 2,
    }
}
