using Channel;

namespace MilaRix
{
    /// <summary>
    /// 测量视图工具条按钮的提示文字编号(language.xml)
    /// </summary>
    public enum MsgKey
    {
        FreqSetting = 62501,    //采样频率设置
        SignalSource = 62502,   //信号源
        ValrolorCount = 62503,  //Moog计数
        RS485 = 62504,          //RS485控制
    }

    /// <summary>
    /// Moog功能按钮：IHardWareCtrl.ChangeValrolorStatus的功能类型；编号为选定值(树中无记载)
    /// </summary>
    public enum ValrolorFunButton
    {
        Snap = 0,           //快照
        ContinuSnap = 1,    //连续快照
        HighStore = 2,      //高速存储
        Survey = 3,         //测量
        ZeroValue = 4,      //平衡清零
        ValrolorStore = 5,  //存储
    }

    /// <summary>
    /// 向视图查询的信息编号(Chat.Query)
    /// </summary>
    public enum InformationType
    {
        W_ExistJudge = 127, //静态标定视图是否正在自动取值(184 StaticChat.Query)
    }

    /// <summary>
    /// HardWareCfg.ini的节名
    /// </summary>
    public static class DHIniSectionName
    {
        public const string SystemParameter = "SystemParameter";
    }

    /// <summary>
    /// 按通道测量类型导出：动圈(速度)与电压通道
    /// </summary>
    public enum channelType
    {
        VibrationCoilV = MEASURE_TYPE.MEASURE_TYPE_SENSOR_BT,
        ElecV = MEASURE_TYPE.MEASURE_TYPE_SIN_DC,
    }

    /// <summary>
    /// 采样存储方式(GroupChannelManage.GetStoreType)中测量模块判断的一种；编号为选定值(树中无记载)
    /// </summary>
    public enum StoreType
    {
        HighStore = 5,      //高速存储
    }
}

namespace ParamCommonControl
{
    /// <summary>
    /// IMainController.IsExistDefInstrumentType所查的默认仪器类型；编号为选定值(树中无记载)
    /// </summary>
    public static class DHInstrumentType
    {
        public const int ConvergentCoefficient = 66; //收敛系数
    }
}
