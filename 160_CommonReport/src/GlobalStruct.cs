namespace ObdeVio
{
    /// <summary>
    /// 时间序列报警报告用到的全局编号(只有本程序集用到)。
    /// 编号未见记录：文本编号取未用的号，节点类型为触发时间信号(SIGNAL_TYPE_TRIG_TIME = 25)
    /// </summary>
    public static class GlobalStruct
    {
        public static class Define
        {
            public enum IBE_TREE_NODE_TYPE
            {
                PIP_PIPELINE = 25,
            }
        }

        public static class TXT
        {
            public const int TXT_PHENOMENON_NAME = 26410;
            public const int TXT_NOT_ENOUGH_FID = 26411;
        }

        public enum MenuType
        {
            MENU_TIME_TRIG_TIME = 26412,
            MENU_TIME_TRIG_DATA = 26413,
        }
    }
}
