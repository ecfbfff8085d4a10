using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 静态工具的多语言文本号。树中无处记载这几个编号，在本插件其他文本号(30301-30350)之后选定未用的编号
    /// </summary>
    public static class LType
    {
        public enum LangStaticMainView
        {
            SerialNumber = 30351,       //导出的明细行(通道编号)的行头
            SPTextNotBalancel = 30352,  //未平衡
            TipLessThanZero = 30353,    //输入值须大于零
            TipPositiveInt = 30354,     //输入值须为正整数
        }
    }

    /// <summary>
    /// 静态工具所认的信号类型：模拟量即时域信号(同 SIGNAL_TYPE.SIGNAL_ANALOG)
    /// </summary>
    public static class SignalTypeDefine
    {
        public const int SIGNAL_TYPE_ANALOG = SIGNAL_TYPE.SIGNAL_ANALOG;
    }
}
