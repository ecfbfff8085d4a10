namespace ModalAnalysis
{
    /// <summary>
    /// 同一个控件用于不同操作时，以此判断不同作用下的右键菜单
    /// </summary>
    internal enum ControlPurpose
    {
        /// <summary>
        /// 数据处理
        /// </summary>
        DataDeal,
        /// <summary>
        /// 模态验证
        /// </summary>
        ModeValidate,
        /// <summary>
        /// 显示相位
        /// </summary>
        ShowPhase,
        /// <summary>
        /// 选择数据
        /// </summary>
        SelectData,
        // the magnitude chart of a frequency-response pair with (ShowMagnitude) and without (ShowData) peak selection,
        // and a chart whose menu holds only the axis submenu (ShowFunction)
        ShowMagnitude,
        ShowData,
        ShowFunction
    }
}
