using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 印痕线XY图(XYPackageControl)发给XYChat的命令号，取OPERATE_ID中同义项的值
    /// </summary>
    internal enum eOperateID
    {
        O_AddSingleLine = OPERATE_ID.OPERATE_ADD_LINE,                          //加一条线(AddLineInfo)
        O_RemoveSingleLine = OPERATE_ID.OPERATE_DELETE_LINE_DOUBLEINFO,         //删X、Y信号对应的线(SignalInfo, SignalInfo)
        O_AddLine = OPERATE_ID.OPERATE_XY_ADD_LINES,                            //加多条线(List<AddLineInfo>)
        O_RemoveLine = OPERATE_ID.OPERATE_CLEAR_LINE,                           //删含所列信号的线(List<SignalInfo>)
        O_AllSingleLineController_Clear_Signal = OPERATE_ID.OPERATE_DEL_ALLLINE,//删所有线
        O_Delete_Signal = OPERATE_ID.OPERATE_DELETE_LINE_EX,                    //删指定信号(SignalInfo)
        O_CorrectOfflineView = OPERATE_ID.OPERATE_XY_SHOWALLDATA,               //显示全部数据(bool, ChatMaxMinEventArgs)
        O_XYDataCount = OPERATE_ID.OPERATE_XYRECORDER_SCREENDATACOUNT,          //实时每屏点数(int)
        O_PopMenu_CursorType = 10003,                                           //右键菜单：光标类型(文字编号)
        O_PopMenu_Export = 10005,                                               //右键菜单：导出(文字编号)
        G_LAST_ID = -1,                                                         //命令的线序号：不指定线
    }

    /// <summary>
    /// 印痕线XY图向XYChat的查询号，取QUERY_ID中同义项的值
    /// </summary>
    internal enum eQueryID
    {
        G_AllSingleLineController_Real_Signal = QUERY_ID.OPERATE_QUERY_XY_SIGNALINFO,  //XY信号表与块信号表
        G_AllSingleLineController_KeyGraph = QUERY_ID.OPERATE_QUERY_SHOW_ALLXYBUFFER,  //是否显示全部数据
        G_Freeze = QUERY_ID.OPERATE_QUERY_SIGNAL,                                      //各线的信号(List<SignalInfo>)
        G_DRAW_SIGNAL_CENTER_POS = QUERY_ID.OPERATE_QUERY_POSITION,                    //当前线的位置(Position)
        G_AllSingleLineController_Data_Max_Scale = QUERY_ID.OPERATE_QUERY_XY_MAXSCALE, //X、Y轴最大值
        G_AllSingleLineController_Data_Min_Scale = QUERY_ID.OPERATE_QUERY_XY_MINSCALE, //X、Y轴最小值
    }

    /// <summary>
    /// 印痕线XY图分别处理的通道类型与数据类型
    /// </summary>
    internal static class CParaDefine
    {
        /// <summary>
        /// 通道信号类型(SignalInfo.SignalType)。程序的信号类型(Algorithm.SIGNAL_TYPE)中没有功率、星座图通道，
        /// 取其未用的号，普通通道不会被当作这两类
        /// </summary>
        public enum ADCHANNEL_TYPE
        {
            POWER = 901,
            STAR = 902,
        }

        /// <summary>
        /// 信号的数据类型(Signal.GetDataType)：块数据，与自身成对画
        /// </summary>
        public enum SAMPLE_DATA_TYPE
        {
            BINARY = DataBuffer.BLOCK_DATA,
        }
    }
}

namespace ObdeVio
{
    /// <summary>
    /// 印痕线XY图的文字编号(config/语言/language.xml)，编号为本处所定
    /// </summary>
    internal enum eFromResource
    {
        X坐标_就要调用Xsignal数据或者Y坐标就要调用Ysignal数据 = 30612,   //显示点数超过{0}，只显示前{0}点
    }
}
