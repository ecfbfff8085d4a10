namespace MilaRix
{
    //rs485 控制选择类型
    public enum RS485CHANNEL_TYPE
    {
        TYPE_INVALID = 0,//无效通道
        TYPE_JUFU_TEMPRETURATE = 1,//温度箱
        TYPE_SANMU_TEMPRETURATE = 2, //. S（-800-200）-P 	山木温度箱控制
        TYPE_ADG_1000_51_POWER_CONTROL = 3,  //C模块ADG-1000C-51E/1000C-51P                   85~132 & 170~264	47~63	三相四线(可允许/1000:带零线和私有线)
        TYPE_CHROMA_62000H_POWER_CONTROL = 4, //6200-400H/P
        TYPE_COOL_WATER=5, //水冷机控制
        TYPE_JUFU_SALTFOG = 6,
    }
    //RS485  通用参数数据类型
    public enum RS485OPERATEPARAM
    { 
        /// <summary>
        /// Values are explicit, so inserting a new command does not renumber the others.
        /// </summary>
        CMD_CTRL_DOWNLOAD_PARAM = 0,//参数下达
        CMD_CTRL_START = 1,//开始
        CMD_CTRL_STOP  = 2,//停止
        CMD_CTRL_PAUSE = 3,//暂停
        CMD_CTRL_JUMP  = 4,//跳转
        CMD_CTRL_HOLD = 5,//HOLD
        CMD_CTRL_CANCEL_HOLD = 6//取消HOLD
    }
    public enum TSL_SIGNAL_MODE
    {
        /// <summary>
        /// Numbering starts at 1, so default(TSL_SIGNAL_MODE), which is 0, is not a named mode.
        /// </summary>
        TSL_TMP_HUMINITY = 1, /* 温度，湿度信号 */
        TSL_TMP_2 = 2,  /* RTD2 */
        TSL_TMP_1 = 3   /* RTD1 */
    };
}
