using Display;

// 平面通道图所用、树中无别处持有的名字组(从调用处写出，只含调用到的成员)
namespace ViewControl
{
    public static partial class CommonDefine
    {
        /// <summary>
        /// 大项目(m_BigProjectIdx)，值同GetSmallProjectInfo与SaveLayOut的BigIdx：0左、1右、2双(Double)
        /// </summary>
        public enum BigProjectEnum
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        /// <summary>
        /// 小项目(m_SmallProjectIdx)，值为各大项目中8个小项目的Index，即表格控件的后缀_0.._7
        /// </summary>
        public enum SmallProjectEnum
        {
            Enum1 = 0,
            Enum2,
            Enum3,
            Enum4,
            Enum5,
            Enum6,
            Enum7,
            Enum8,
        }
    }

    /// <summary>
    /// 平面通道图(PlaneChannelChat)所收命令号与查询号：BaseControl发的加入信号(3，Signal与运行号)、删除信号(4)、
    /// 多信号(7，Dictionary与bool)与删除所有线(170)，以及信号列表查询(QUERY_ID 0)，取OPERATE_ID/QUERY_ID之值；
    /// 关闭、存配置两项与参数查询无人发送，取选定值
    /// </summary>
    public static class OPERATOR_ID
    {
        public const int OPERTOR_ADD_SIGNAL = OPERATE_ID.OPERATE_ADD_LINE;
        public const int OPERTOR_REMOVE_SIGNAL = OPERATE_ID.OPERATE_DELETE_LINE;
        public const int OPERTOR_REMOVE_ALL = OPERATE_ID.OPERATE_DEL_ALLLINE;
        public const int OPERTOR_MULTI_SIGNAL = OPERATE_ID.OPERATE_PROCESS_MORELINE;
        public const int OPERTOR_CLOSECONTROLER = 90;
        public const int OPERTOR_SAVECONFIG = OPERATE_ID.OPERATE_SAVE;
        public const int OPERTOR_QUERY_ADD_INFO = QUERY_ID.OPERATE_QUERY_SIGNAL;
        public const int OPERTOR_QUERY_PLANE_CHANNEL_PARAM = 702;
    }

    /// <summary>
    /// 详细数据图(ChartView中的CommonPreview)的设置命令号，取OPERATE_ID中同义项的值：
    /// 刻度类型111(wParam为SCALE_TYPE)、光标类型109、历史数据光标移动即黄线178(bool)、X轴最大最小值118(最小, 最大)；
    /// X轴最大最小范围方式树中无处记载，取选定值(图表不处理)
    /// </summary>
    public static class CmdExecuter
    {
        public enum ExecuterEvent
        {
            ESetScaleType = OPERATE_ID.OPERATE_SCALE_CHANGE,
            ESetCursorType = OPERATE_ID.OPERATE_CURSORTYPE_CHANGE,
            ESetXCoorMaxMinRangeMode = 91,
            ESetHistDataCursorMove = OPERATE_ID.OPERATE_SHOW_YELLOWLINE,
            ESetXCoorMaxMinValue = OPERATE_ID.OPERATE_COORDINATE_EDIT_X_MAXMIN,
        }
    }
}
