using Algorithm;
using Display;

namespace Display
{
    /// <summary>
    /// 指针图参数界面(MeterView)与Word控件(MeterControlAx)所用的命令号、查询号，取指针图所收的Command.OperateID、QueryCommand.OperateID
    /// </summary>
    public class Def
    {
        public enum Cmd
        {
            CHAT_RESIZE = Command.OperateID.ResizeBound,
            METER_SET_MAXMIN_COORD = Command.OperateID.SetMaxMinCoord,
            METER_ENABLE_MAXMIN_COORD = Command.OperateID.SetMaxMinCoordType,
            SET_METER_TYPE = Command.OperateID.SetMeterType,
            METER_SHOW_MAX_MIN = Command.OperateID.SetShowMaxMinValue,
        }

        public enum QCmd
        {
            QUERY_METER_GET_MAXMIN_VALUE = QueryCommand.OperateID.RequestMaxMinCoord,
            QUERY_METER_SHOW_MAX_MIN = QueryCommand.OperateID.RequestShowMaxMinValue,
            QUERY_GET_METER_TYPE = QueryCommand.OperateID.RequestMeterType,
        }

        /// <summary>
        /// 仪表样式，即布局单选框bMeterType1~4的序号(同右键菜单的METERTYPE)
        /// </summary>
        public enum METER_TYPE
        {
            NORMAL = ViewControl.METERTYPE.METER_ANGLE_90,
            KNOB = ViewControl.METERTYPE.METER_ANGLE_180,
            FORK_METER = ViewControl.METERTYPE.METER_ANGLE_270,
            NORMAL_2 = ViewControl.METERTYPE.METER_ANGLE_360,
        }
    }
}

namespace ViewControl
{
    /// <summary>
    /// 新指针图(NewMeterChatView)收发的命令号与查询号，与旧指针图(MeterChatView)同名项一一对应
    /// </summary>
    class DefaultGlobalValue
    {
        public enum CommandID
        {
            CHANGECHATSIZE = Command.OperateID.ResizeBound,
            CHANGECHATSHAPE = Command.OperateID.SetLute,
            ADD = Command.OperateID.AddSignal,
            DELETE = Command.OperateID.RemoveSignal,
            SHOWANALYSISCHAT = Command.OperateID.AnchorMove,
            ADDALLLINECHART = Command.OperateID.ShowAllSignal,
            APOSCHATANALYSIS = Command.OperateID.SendOffLineDataPos,
            SETMAXMINLIMITVALUE = Command.OperateID.SetMaxMinCoord,
            ANALYSISGETDATA = Command.OperateID.SetStatType,
            SHOWCHATMAXMINVALUE = Command.OperateID.SetMaxMinCoordType,
            CHANGEMETERTYPE = Command.OperateID.SetMeterType,
            METERCHATCAPVISIBLE = Command.OperateID.SetUnitShow,
            SHOWMAXMINVALUE = Command.OperateID.SetShowMaxMinValue,
            ANALYSISGETDATAByTLPART = Command.OperateID.SetStatTL,
            SHOWUPALARM1 = Command.OperateID.OverstepBoundaryParam1235,
            SETUP1COLOR = Command.OperateID.Boundary1312,
            SHOWUPALARM2 = Command.OperateID.OverstepBoundaryParam1234,
            SETUP2COLOR = Command.OperateID.Boundary1311,
            SETLINECOLOR = Command.OperateID.NormalParam1216,
            SHOWLOW2ALARM = Command.OperateID.OverstepBoundaryParam1236,
            SETLOW2COLOR = Command.OperateID.Boundary1313,
            SHOWLOW1ALARM = Command.OperateID.OverstepBoundaryParam1237,
            SETLOW1COLOR = Command.OperateID.Boundary1314,
            // 指针图收到后不做处理的几项
            INITCHATDATA = OPERATE_ID.OPERATE_CHAT_RESET,
            ADJUSTING_CURVEDIRECTION = OPERATE_ID.OPERATE_YTYPE_CHANGE,
            ADJUSTING_Y_RANGE = OPERATE_ID.OPERATE_COORDINATE_EDIT_Y_MAXMIN,
            SET_CONTROLLERCOLOR = OPERATE_ID.OPERATE_CHANGE_LINECOLOR,
        }

        public enum QueryCommandID
        {
            GETADDEDSIGNAL = QueryCommand.OperateID.RequestAllSignalInfo,
            CHANGECHATSHAPE = QueryCommand.OperateID.RequestRowAndCloumn,
            SHOWCIRCLECHATBORDER = QueryCommand.OperateID.ShowShortcutTab,
            SHOWCHATMAXMINVALUE = QueryCommand.OperateID.RequestMaxMinCoord,
            METERCHATCAPVISIBLE = QueryCommand.OperateID.RequestShowUnit,
            SHOWMAXMINVALUE = QueryCommand.OperateID.RequestShowMaxMinValue,
            GETMETERCHATTYPE = QueryCommand.OperateID.RequestMeterType,
            GETLINECHATCUTDOWN = QueryCommand.OperateID.RequestStatType,
            TL = QueryCommand.OperateID.RequestStatTL,
            GETUP1 = QueryCommand.OperateID.OverstepBoundaryParam1235,
            GETUP1CLR = QueryCommand.OperateID.Boundary1312,
            GETUP2 = QueryCommand.OperateID.OverstepBoundaryParam1234,
            GETUP2CLR = QueryCommand.OperateID.Boundary1311,
            GETLINECLR = QueryCommand.OperateID.NormalParam1216,
            GETLOW2 = QueryCommand.OperateID.OverstepBoundaryParam1236,
            GETLOW2CLR = QueryCommand.OperateID.Boundary1313,
            GETLOW1 = QueryCommand.OperateID.OverstepBoundaryParam1237,
            GETLOW1CLR = QueryCommand.OperateID.Boundary1314,
            // 指针图不作答的几项
            GETCHARTINFO = QUERY_ID.OPERATE_QUERY_AREA,
            SETSAMPLEINGINFO = QUERY_ID.OPERATE_QUERY_FREQ,
            SAVEANALYSISIVALUE = QUERY_ID.OPERATE_QUERY_EXPORT_STATINFO,
        }

        /// <summary>
        /// 表盘张角：1为1/4圆、2半圆、3为3/4圆、4整圆(同METERTYPE)
        /// </summary>
        public enum MeterKind
        {
            QUARTERR = METERTYPE.METER_ANGLE_90,
            HALFR = METERTYPE.METER_ANGLE_180,
            THREEQUARTERR = METERTYPE.METER_ANGLE_270,
            ALLR = METERTYPE.METER_ANGLE_360,
        }
    }

    /// <summary>
    /// 统计方式，值同QueryCommand.KeySidUnsid
    /// </summary>
    enum StatType
    {
        INSTANT = QueryCommand.KeySidUnsid.NotSelectOnly,
        AVE = QueryCommand.KeySidUnsid.Numerical,
        MAX = QueryCommand.KeySidUnsid.Max,
        MIN = QueryCommand.KeySidUnsid.Min,
    }

    /// <summary>
    /// 右键菜单的文字号：导出为图片(子项号减10500即ExportParam.EXPORT_BMP)
    /// </summary>
    enum PUBLIC_MENU
    {
        EXPORT_BMP = 10500 + ExportParam.EXPORT_BMP,
    }
}
