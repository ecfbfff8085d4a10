using Algorithm;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 二维图参数界面的查询/设置命令号，取QUERY_ID/OPERATE_ID中同义的值
    /// </summary>
    public enum EnumQueryCmdType
    {
        enumGetChatIndex = QUERY_ID.OPERATE_QUERY_SIGNAL,           //仅作查询命令的初始号，每次查询另设命令号
        enumGetSignalTypes = QUERY_ID.OPERATE_QUERY_SIGNAL,         //所有曲线的信号信息
        enumGetTranType = QUERY_ID.OPERATE_QUERY_YCALTYPE,          //变换方式(Y计算类型)
        enumSetTZBDAType = OPERATE_ID.OPERATE_YCALTYPE_CHANGE,      //设置变换方式
        enumGetOrderUpLimit = QUERY_ID.OPERATE_QUERY_ORDERUPLIMIT,
        enumGetOrderCycleCount = QUERY_ID.OPERATE_QUERY_ORDERCYCLECOUNT,
        enumGetAllTransferID = QUERY_ID.OPERATE_QUERY_ORDER,        //当前阶次索引
        enumGetIsShowDamageFreq = 160,                              //树中没有记载命令号，这里自定(未占用)；图形不应答时Y轴类型行保持原状
    }

    public enum EnumCommand
    {
        enumSetCurrentOrderRef = EChartWindowSubPorcess.Change_Sample_Freq, //设置阶次索引
    }

    /// <summary>
    /// 谱类型，取SIGNAL_TYPE中同义的信号类型
    /// </summary>
    public enum EnumSpectrumType
    {
        GL_ORDERSPECTRUM = SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT,           //阶次谱
        GL_FREQUENCY_DOMAIN_ORDER = SIGNAL_TYPE.SIGNAL_TYPE_BODE,       //频域阶次(bode图)
        GL_TIMECORSS_DOMAIN = SIGNAL_TYPE.SIGNAL_TYPE_CROSSCORRELATION1, //时域互相关
        GL_PHASORXY = SIGNAL_TYPE.SIGNAL_TYPE_CPSD,                     //互谱
        GL_TRANSFERFUNCTION = SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER,         //传递函数
    }

    /// <summary>
    /// Y轴类型下拉框的序号，与AXIS_Y_TYPE一致
    /// </summary>
    public enum YAxisType
    {
        Level = AXIS_Y_TYPE.AXIS_YTYPE_DB,
    }
}
