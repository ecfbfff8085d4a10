namespace PelviFen
{
    public static class ModalDefine
    {
        /// <summary>
        /// 一个图形最多的线数
        /// </summary>
        public const int MAX_GRAPH_LINE_CNT = 16;

        /// <summary>
        /// 稳态图中极点的稳定状态(PolyMax计算结果Stable中的值；0为未稳定)，编号为本处所定
        /// </summary>
        public enum StableStatus
        {
            Stable = 1,
            FreqConvergence,
            DampingConvergence,
            AllConvergence,
        }
    }

    /// <summary>
    /// Y轴坐标方式，与菜单项的顺序一致
    /// </summary>
    public enum YTypeMode
    {
        LINEAR = 0,
        LOG,
        DB,
    }

    /// <summary>
    /// 稳态图菜单文字编号；RES_SET_DB_TYPE与FreqBaseControl的分贝参考值输入框同为4819，其余编号为本处所定
    /// </summary>
    public static class UIDefines
    {
        public const int RES_LINE_COORD = 60111;
        public const int RES_LOGCOORD = 60112;
        public const int RES_AUTOCOORD = 60113;
        public const int RES_SET_DB_TYPE = 4819;
    }

    /// <summary>
    /// 模态控件的文字编号，编号为本处所定
    /// </summary>
    public enum TextID
    {
        ModalTestNumber = 60101,
        ModalDirection,
        ModalAmplitude,
        ModalPhase,
        ModalAmplitudePhase,
        ModalShapeSaveTitleContent,
        ModalShapeExistMessage,
        ModalShapeSaveSuccess,
    }
}
