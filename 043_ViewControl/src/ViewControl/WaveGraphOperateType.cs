using Display;

namespace ViewControl
{
    /// <summary>
    /// 波形图功能发给坎贝尔图的命令号（Command/QueryCommand 的 m_OperateID）。
    /// 取基础视图(BaseControl/CommonControl)所发的号：锚点为黄线位置号，加入/删除信号为3/4，信号列表查询为0。
    /// </summary>
    public enum WaveGraphOperateType
    {
        AnchorPoint = OPERATE_ID.OPERATE_SET_YELLOWPOS,
        ADD_CHART = OPERATE_ID.OPERATE_ADD_LINE,
        DEL_CHART = OPERATE_ID.OPERATE_DELETE_LINE,
        GET_CHAT_SIGNALS = QUERY_ID.OPERATE_QUERY_SIGNAL,
    }
}
