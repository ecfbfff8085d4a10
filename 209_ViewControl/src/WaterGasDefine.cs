namespace ViewControl
{
    /// <summary>
    /// 开出触发的报警条件序号(OutTrigParam.m_lstAlarmInfo的下标)：
    /// 条件0为触发源，两路参考压力取条件1、2(同210的WaterPressChat)
    /// </summary>
    public enum AlarmCon
    {
        Falref = 1,
        UnFau = 2,
    }

    /// <summary>
    /// 参数配置对话框发给视图的命令号：信号名称已改，取OPERATE_ID未用的60-99段
    /// </summary>
    public enum ParamConfigDlgOperateID
    {
        UPDATESIGNALNAME = 63,
    }

    /// <summary>
    /// 参数配置对话框向视图的查询号：取视图的参数模型，即参数面板(WaterGasView.ReloadParam)所发的84(同210的WaterPressChat)
    /// </summary>
    public enum AnalysisQueryID
    {
        PARAMCONFIG = 84,
    }
}
