using Display;

namespace ViewControl
{
    /// <summary>
    /// 波形图功能发给坎贝尔图的命令号（Command/QueryCommand 的 m_OperateID）。
    /// 没有文件记下这些值：锚点沿用 OPERATE_ID 的黄线位置号，其余取自选的 600 段，不与 OPERATE_ID 重叠。
    /// </summary>
    public enum WaveGraphOperateType
    {
        AnchorPoint = OPERATE_ID.OPERATE_SET_YELLOWPOS,
        ADD_CHART = 600,
        DEL_CHART = 601,
        GET_CHAT_SIGNALS = 602,
    }
}
